/*
 * WPF visual-tree search helpers. One walks down breadth-first to the nearest descendant of a
 * type. The other walks up to the closest ancestor-or-self of a type.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace RenveDex.Helpers
{
    public static class VisualHelper
    {
        /// <summary>
        /// The root itself is never tested. A parent's children are checked from the highest index
        /// down, so the last matching sibling wins. Returns null when nothing in the tree matches.
        /// </summary>
        public static T FindChildOfType<T>(this DependencyObject root) where T : DependencyObject
        {
            var queue = new Queue<DependencyObject>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                var element = queue.Dequeue();
                if (element != null)
                {
                    for (var i = VisualTreeHelper.GetChildrenCount(element) - 1; i >= 0; i--)
                    {
                        var child = VisualTreeHelper.GetChild(element, i);
                        if (child is T) return (T)child;
                        else
                            queue.Enqueue(child);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the child search, root itself counts as a match; returns null once the walk
        /// passes the top of the tree.
        /// </summary>
        public static T FindParentOfType<T>(DependencyObject root) where T : DependencyObject
        {
            while (root != null && !(root is T)) root = VisualTreeHelper.GetParent(root);

            return (T)root;
        }
    }
}
