/*
 * Event carrying the current account-creation step, plus an email, a password and an optional
 * email id, which stays null unless set.
 */
namespace RenveDex.Events
{
    public class CreateAccountProcessEvent : EvmevoBaseEvent
    {
        #region Public Properties

        public CreateAccountStep CreateAccountStep { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }

        public long? EmailId { get; set; }

        #endregion Public Properties
    }
}
