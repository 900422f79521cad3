using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RenveDex.Controls
{
    /// <summary>
    /// Zooms and pans the shared screen it holds. The screen view's and the meeting's zoom commands reach it
    /// through zoomborder; while the screen is remote controlled (IsRemoting) the mouse is not used for panning.
    /// </summary>
    public class PanAndZoomBorder : Border
    {
        /// <summary>
        /// Points at the most recently loaded instance. It is cleared on unload only while it still
        /// refers to that instance, so unloading an older border never drops a newer one.
        /// </summary>
        public static PanAndZoomBorder zoomborder;

        private const double SCALE_STEP = 0.25;
        private const double MIN_SCALE = 1;
        private const double MAX_SCALE = 4;

        private readonly ScaleTransform scaleTransform = new ScaleTransform();
        private readonly TranslateTransform translateTransform = new TranslateTransform();
        private Point panStart;
        private Point panOrigin;

        public bool IsRemoting { get; set; }

        public PanAndZoomBorder()
        {
            ClipToBounds = true;
            Loaded += (s, e) => zoomborder = this;
            Unloaded += (s, e) =>
            {
                if (zoomborder == this)
                {
                    zoomborder = null;
                }
            };
        }

        public override UIElement Child
        {
            get { return base.Child; }
            set
            {
                // The transforms are attached before the child is handed to the base. A null child
                // clears the content without them.
                if (value != null)
                {
                    var transforms = new TransformGroup();
                    transforms.Children.Add(scaleTransform);
                    // Scale comes before translate, so pan offsets stay in screen pixels and are
                    // not multiplied by the zoom. The 0.5, 0.5 origin scales around the child's
                    // centre.
                    transforms.Children.Add(translateTransform);
                    value.RenderTransform = transforms;
                    value.RenderTransformOrigin = new Point(0.5, 0.5);
                }
                base.Child = value;
            }
        }

        public void IncreaseScale()
        {
            SetScale(scaleTransform.ScaleX + SCALE_STEP);
        }

        public void DecreaseScale()
        {
            SetScale(scaleTransform.ScaleX - SCALE_STEP);
        }

        public void Reset()
        {
            SetScale(MIN_SCALE);
        }

        private void SetScale(double scale)
        {
            // Scale stays within 1 to 4. Eight 0.25 steps take it from 1 to 4, and further
            // increases stay at 4.
            scale = System.Math.Max(MIN_SCALE, System.Math.Min(MAX_SCALE, scale));
            scaleTransform.ScaleX = scale;
            scaleTransform.ScaleY = scale;
            // Back at scale 1 the pan offset is dropped, so the unzoomed child sits centred again.
            if (scale == MIN_SCALE)
            {
                translateTransform.X = 0;
                translateTransform.Y = 0;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Panning starts only when zoomed in and not remoting. Capturing the mouse keeps move
            // events arriving after the pointer leaves the border.
            if (Child != null && !IsRemoting && scaleTransform.ScaleX > MIN_SCALE)
            {
                panStart = e.GetPosition(this);
                panOrigin = new Point(translateTransform.X, translateTransform.Y);
                CaptureMouse();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsMouseCaptured)
            {
                // The new offset is the offset at press time plus the mouse travel since the
                // press. Pressing at (100,100) with offset (20,0) and moving to (130,90) gives
                // offset (50,-10).
                Vector moved = e.GetPosition(this) - panStart;
                translateTransform.X = panOrigin.X + moved.X;
                translateTransform.Y = panOrigin.Y + moved.Y;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            ReleaseMouseCapture();
        }
    }
}
