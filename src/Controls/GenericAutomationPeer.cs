/*
 * Exposes an element's visual descendants to UI Automation. GetChildrenCore starts from the base
 * class's child peers and appends peers that GetChildPeers finds by walking the visual tree.
 * GetChildPeers recurses through elements that have no peer, so their descendants still appear.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Media;

namespace RenveDex.Controls
{
    public class GenericAutomationPeer : UIElementAutomationPeer
    {
        public GenericAutomationPeer(UIElement owner) : base(owner)
        {
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            try
            {
                var retVal = base.GetChildrenCore();

                // A null base list skips the visual-tree walk entirely and yields an empty list.
                if (retVal == null)
                {
                    return new List<AutomationPeer>();
                }

                foreach (var childPeer in GetChildPeers(this.Owner))
                {
                    // Prevents a peer from being listed twice when the base class already reported
                    // it.
                    if (!retVal.Contains(childPeer))
                    {
                        retVal.Add(childPeer);
                    }
                }
                return retVal;
            }
            catch (NullReferenceException)
            {
                // Any null reference during the merge yields an empty list rather than a partial
                // one.
                return new List<AutomationPeer>();
            }
        }

        private List<AutomationPeer> GetChildPeers(UIElement element)
        {
            var returnedVal = new List<AutomationPeer>();
            for (int childrenIndex = 0; childrenIndex < VisualTreeHelper.GetChildrenCount(element); childrenIndex++)
            {
                var child = VisualTreeHelper.GetChild(element, childrenIndex) as UIElement;
                if (child != null)
                {
                    // Descent stops at the first element that has a peer, which then reports its
                    // own children.
                    var automationPeer = CreatePeerForElement(child);
                    if (automationPeer != null)
                    {
                        returnedVal.Add(automationPeer);
                    }
                    else
                    {
                        // A Border with no peer that wraps a Button contributes the Button's peer
                        // directly.
                        returnedVal.AddRange(GetChildPeers(child));
                    }
                }
            }
            return returnedVal;
        }
    }
}
