/*
 * User control for the video area. It exposes ParentLayout as a dependency property so that XAML
 * can bind the element whose size it follows.
 */
using System.Windows;
using System.Windows.Controls;

namespace RenveDex.Views
{
    public partial class VideoClientView : UserControl
    {
        /// <summary>
        /// Registered without metadata, so its default is null and a change runs no callback.
        /// </summary>
        public static readonly DependencyProperty ParentLayoutProperty =
            DependencyProperty.Register("ParentLayout", typeof(FrameworkElement), typeof(VideoClientView));

        /// <summary>
        /// The element whose size the video grid (GrowableGrid) follows.
        /// </summary>
        public FrameworkElement ParentLayout
        {
            get { return (FrameworkElement)GetValue(ParentLayoutProperty); }
            set { SetValue(ParentLayoutProperty, value); }
        }

        public VideoClientView()
        {
            InitializeComponent();
        }
    }
}
