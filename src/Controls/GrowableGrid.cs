/*
 * Sizes a UniformGrid for MemberCount cells from the shape of a parent layout: the ParentLayout of
 * an enclosing VideoClientView, or otherwise the enclosing Window. The rows and columns are
 * recomputed when that parent resizes and when MemberCount changes. A MemberCount change is also
 * logged and broadcast as a MemberCountChangedEvent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Views;

namespace RenveDex.Controls
{
	public class GrowableGrid : UniformGrid
        {
            private FrameworkElement parentLayout;

            public static readonly DependencyProperty ColumnMaxCountProperty =
                                    DependencyProperty.Register("ColumnMaxCount", typeof(int), typeof(GrowableGrid),
                                                                new PropertyMetadata(4));

            public int ColumnMaxCount
            {
                get { return (int)GetValue(ColumnMaxCountProperty); }
                set { SetValue(ColumnMaxCountProperty, value); }
            }

            /// <summary>
            /// Defaults to 1; every change calls MemberCountChanged with the old and new counts.
            /// </summary>
            public static readonly DependencyProperty MemberCountProperty =
                                    DependencyProperty.Register("MemberCount", typeof(int), typeof(GrowableGrid),
                                                                new PropertyMetadata(1,
                                                                    (o, e) => ((GrowableGrid)o).MemberCountChanged((int)e.OldValue, (int)e.NewValue)));

            public int MemberCount
            {
                get { return (int)GetValue(MemberCountProperty); }
                set { SetValue(MemberCountProperty, value); }
            }

            protected override void OnInitialized(EventArgs e)
            {
                base.OnInitialized(e);

                // Only the nearest UserControl ancestor is checked. If it is a VideoClientView
                // whose ParentLayout is null, no layout is tracked and the Window isn't used
                // either. Without a parent layout, ResetGridLayout returns at once and Rows and
                // Columns keep their values.
                var videoClientView = VisualHelper.FindParentOfType<UserControl>(this) as VideoClientView;

                if (videoClientView != null)
                {
                    parentLayout = videoClientView.ParentLayout;
                    if (parentLayout != null)
                        parentLayout.SizeChanged += parentLayout_SizeChanged;
                }                
                else
                {
                    parentLayout = VisualHelper.FindParentOfType<Window>(this);                    
                    if(parentLayout != null)
                     parentLayout.SizeChanged += parentLayout_SizeChanged;
                   
                }
                
                ResetGridLayout(MemberCount);
            }         
            
            private void parentLayout_SizeChanged(object sender, EventArgs e) 
            {
                ResetGridLayout(MemberCount);
            }

            private void MemberCountChanged(int oldValue, int newValue)
            {
                ResetGridLayout(newValue);
                LogManager.Instance.LogInfo(string.Format("GrowableGrid({0}): Sending MemberCountChanged event", GetHashCode()));
                // Qualified as Managers.EventManager to tell it apart from
                // System.Windows.EventManager, which is also in scope.
                Managers.EventManager.Instance.Send(new MemberCountChangedEvent { OldValue = oldValue, NewValue = newValue });
            }

            private void ResetGridLayout(int memberCount)
            {
                if (parentLayout == null)
                {
                    return;
                }

                // Starts from the current Columns, so a count with no matching range below, such
                // as 17 or more, keeps the existing column count.
                var columnCount = Columns;
                // A layout wider than tall uses more columns for the same count. Landscape gives 1
                // column below 2 members, 2 up to 4, 3 up to 9 and 4 up to 16. A square or
                // portrait layout gives 1 up to 2, 2 up to 8, 3 up to 15 and 4 at exactly 16.
                if (parentLayout.ActualWidth > parentLayout.ActualHeight)
                {
                    if (memberCount < 2)
                    {
                        columnCount = 1;
                    }
                    else if (memberCount >= 2 && memberCount <= 4)
                    {
                        columnCount = 2;
                    }
                    else if (memberCount >= 5 && memberCount <= 9)
                    {
                        columnCount = 3;
                    }
                    else if (memberCount >= 10 && memberCount <= 16)
                    {
                        columnCount = 4;
                    }
                }
                else
                {
                    if (memberCount <= 2)
                    {
                        columnCount = 1;
                    }
                    else if (memberCount >= 3 && memberCount <= 8)
                    {
                        columnCount = 2;
                    }
                    else if (memberCount >= 9 && memberCount <= 15)
                    {
                        columnCount = 3;
                    }
                    else if (memberCount == 16)
                    {
                        columnCount = 4;
                    }
                }

                // Guards the division below: UniformGrid's Columns defaults to 0, so a count
                // outside the ranges with no column count yet set stops here.
                if (columnCount < 1)
                {
                    return;
                }

                int rem;
                // Rows is the member count divided by the column count, rounded up. For example, 7
                // members in landscape gives 3 columns and 7 / 3 = 2 remainder 1, so 3 rows. In
                // portrait the same count gives 2 columns and 4 rows.
                var rowCount = Math.DivRem(memberCount, columnCount, out rem);

                rowCount = rowCount + (rem > 0 ? 1 : 0);

                Rows = rowCount;
                Columns = columnCount;
            }
        }
}
