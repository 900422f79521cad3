/*
 * Paints a snapshot of the element it adorns as a drag preview. Setting Position moves the
 * snapshot, drawn at Position minus Vector.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace RenveDex.Controls
{
    public class DragDropAdorner : Adorner
    {
        /// <summary>
        /// Every change to Position calls InvalidateVisual, so OnRender redraws the snapshot at its
        /// new spot.
        /// </summary>
        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register("Position", typeof(Point), typeof(DragDropAdorner), new PropertyMetadata((sender, e) => { (sender as DragDropAdorner).InvalidateVisual(); }));

        public Point Position
        {
            get { return (Point)this.GetValue(PositionProperty); }
            set { this.SetValue(PositionProperty, value); }
        }

        public Vector Vector
        {
            get;
            private set;
        }

        public Point StartPoint
        {
            get;
            private set;
        }

        /// <summary>
        /// Position starts at startPoint. Hit testing is off, so the preview does not take mouse
        /// input.
        /// </summary>
        public DragDropAdorner(UIElement element, Point startPoint, Vector vector = default(Vector))
            : base(element)
        {
            this.StartPoint = startPoint;
            this.Vector = vector;
            this.Position = startPoint;
            this.IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // With Position (100,50) and Vector (10,5), the snapshot's top-left corner lands at
            // (90,45).
            drawingContext.DrawRectangle(new VisualBrush(this.AdornedElement), null, new Rect(this.Position - this.Vector, this.RenderSize));
        }
    }
}
