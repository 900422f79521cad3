using System;

namespace RenveDex.ApplicationServices
{
    /// <summary>
    /// The method Windows Error Reporting calls back to recover the application, and the state handed to it.
    /// </summary>
    public class RecoveryData
    {
        /// <summary>
        /// Callback receives State, and its int result becomes the recovery callback's return
        /// value, cast to uint.
        /// </summary>
        public RecoveryData(Func<object, int> callback, object state)
        {
            Callback = callback;
            State = state;
        }

        public Func<object, int> Callback { get; private set; }

        public object State { get; private set; }

        public int Invoke()
        {
            return Callback(State);
        }
    }
}
