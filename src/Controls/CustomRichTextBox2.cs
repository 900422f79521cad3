/*
 * A RichTextBox that supplies a GenericAutomationPeer to UI Automation instead of the default
 * peer.
 */
using System.Windows.Controls;
using System.Windows.Automation.Peers;

namespace RenveDex.Controls
{
    public class CustomRichTextBox2:RichTextBox
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new GenericAutomationPeer(this);
        }
    }
}
