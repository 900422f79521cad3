/*
 * Plain message, not an EvmevoBaseEvent, carrying whether the call button is enabled.
 */
namespace RenveDex.Events
{
    public class RefreshCallButtonStatusEvent
    {
        #region Public Properties

        public bool IsEnabled { get; set; }

        #endregion Public Properties
    }
}
