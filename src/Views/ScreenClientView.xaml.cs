/*
 * Shows a shared screen in the screen image and forwards the viewer's key and mouse input to the
 * RosterViewModel of the window's ScreenClientViewModel. Before forwarding, mouse positions are
 * rescaled from the element's displayed size to the bitmap's pixel size.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using MahApps.Metro.Controls;
using RenveDex.ViewModels;

namespace RenveDex.Views
{
    public partial class ScreenClientView : MetroWindow
    {
        public ScreenClientView()
        {
            InitializeComponent();

            // The controller's keys and mouse go to the remote-control handlers (they send nothing unless controlling)
            KeyDown += (s, e) => ToRoster(roster => roster.HandleKeyDown(e.Key, Keyboard.Modifiers));
            KeyUp += (s, e) => ToRoster(roster => roster.HandleKeyUp(e.Key, Keyboard.Modifiers));
            // Keys are caught on the whole window, but mouse events only on the screen image, so
            // clicks elsewhere in the window are not forwarded.
            screen.MouseMove += (s, e) => ToRoster(roster => roster.HandleMouseMove(ScreenPoint(e)));
            screen.MouseLeftButtonDown += (s, e) => ToRoster(roster =>
            {
                // The second press of a double click goes to HandleMouseDoubleClick instead of
                // HandleMouseDown. The first press has already been sent as an ordinary press.
                if (e.ClickCount == 2) roster.HandleMouseDoubleClick(ScreenPoint(e));
                else roster.HandleMouseDown(ScreenPoint(e));
            });
            screen.MouseLeftButtonUp += (s, e) => ToRoster(roster => roster.HandleMouseUp(ScreenPoint(e)));
            screen.MouseRightButtonDown += (s, e) => ToRoster(roster => roster.HandleRightMouseDown(ScreenPoint(e)));
            screen.MouseRightButtonUp += (s, e) => ToRoster(roster => roster.HandleRightMouseUp(ScreenPoint(e)));
            screen.MouseWheel += (s, e) => ToRoster(roster => roster.HandleVScroll(ScreenPoint(e), e.Delta));
        }

        /// <summary>
        /// Input is dropped when the DataContext is not a ScreenClientViewModel or its RosterVM is
        /// null.
        /// </summary>
        private void ToRoster(Action<RosterViewModel> handle)
        {
            var viewModel = DataContext as ScreenClientViewModel;
            if (viewModel != null && viewModel.RosterVM != null)
            {
                handle(viewModel.RosterVM);
            }
        }

        // The mouse position in the shared screen's pixels
        private Point ScreenPoint(MouseEventArgs e)
        {
            Point point = e.GetPosition(screen);
            var bitmap = screen.Source as BitmapSource;
            // With no bitmap, or before layout has given the element a size, the raw position is
            // returned. This also avoids dividing by zero.
            if (bitmap == null || screen.ActualWidth == 0 || screen.ActualHeight == 0)
            {
                return point;
            }
            // For example, a 1920-pixel-wide bitmap shown 960 units wide maps X 100 to 200.
            return new Point(point.X * bitmap.PixelWidth / screen.ActualWidth, point.Y * bitmap.PixelHeight / screen.ActualHeight);
        }
    }
}
