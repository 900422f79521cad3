/*
 * Three values, Quit, SignOut and ViewSettings, numbered 0 to 2.
 */
namespace RenveDex.ViewModels
{
    public enum PasswordRequiredTypeEnum
    {
        Quit,
        SignOut,
        ViewSettings
    }
}
