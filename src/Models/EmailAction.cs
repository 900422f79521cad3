/*
 * Names email actions; primary is the only one, at value 0.
 */
namespace RenveDex.Models
{
    public enum EmailAction
    {
        primary
    }
}
