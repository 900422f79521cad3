/*
 * Four dialog kinds, numbered 0 to 3 in declared order.
 */
namespace RenveDex.ViewModels
{
    public enum DialogType
    {
        Call,
        InviteOthers,
        Message,
        Room
    }
}
