/*
 * Chooses horizontal window placement for IWindowManager; Default is 0 and the parameter default.
 */
namespace RenveDex.Managers
{
    public enum HorizontalPosition
    {
        Default,
        Center,
        Right
    }
}
