/*
 * Typing start and stop events implementing IJuggernautAction, each carrying the Profile that is
 * typing.
 */
using RenveDex.Models.Attributes;
using RenveDex.Managers;
namespace RenveDex.Models
{
    public class TypingIndicatorOn : IJuggernautAction
    {
        public Profile From { get; set; }
    }
    public class TypingIndicatorOff : IJuggernautAction
    {
        public Profile From { get; set; }
    }
}
