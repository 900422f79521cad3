/*
 * Plain message, not an EvmevoBaseEvent, naming the resized window. The nested enum has exactly
 * one value.
 */
namespace RenveDex.Events
{
    public class ResizeWindowActionEvent
    {
        public enum ResizedWindow
        {
            ScreenClientWindow
        }

        #region Public Properties

        public ResizedWindow Window { get; set; }

        #endregion Public Properties
    }
}
