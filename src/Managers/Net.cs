namespace RenveDex.Managers
{
    public static class Net
    {
        /// <summary>
        /// The request methods of RestRequestManager.ExecuteDirect.
        /// </summary>
        public static class WebVerb
        {
            /// <summary>
            /// Has the same value as RestRequestManager.METHOD_POST.
            /// </summary>
            public const int POST = RestRequestManager.METHOD_POST;
        }
    }
}
