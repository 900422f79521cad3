/*
 * Names the account creation stages in declaration order, from Login through to Complete.
 */
namespace RenveDex.Events
{
    public enum CreateAccountStep
    {
        Login,
        Create,
        VerifyEmail,
        Invite,
        Complete
    }
}
