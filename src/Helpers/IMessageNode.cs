/*
 * Lets each message piece append its own WPF inline elements to a shared InlineCollection.
 */
using System.Windows.Documents;

namespace RenveDex.Helpers
{
    public interface IMessageNode
    {
        void AddToInlines(InlineCollection inlines);
    }
}
