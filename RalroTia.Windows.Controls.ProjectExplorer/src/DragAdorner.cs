using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RalroTia.Windows.Controls.ProjectExplorer
{
    /// <summary>
    /// Picture of the dragged item that follows the mouse over the adorned element.
    /// </summary>
    internal class DragAdorner : Adorner
    {
        private readonly Rectangle m_child;
        private double m_left;
        private double m_top;

        /// <param name="adornedElement">Element whose adorner layer shows the picture.</param>
        /// <param name="size">Size of the picture.</param>
        /// <param name="brush">The picture, usually a VisualBrush of the dragged item.</param>
        public DragAdorner(UIElement adornedElement, Size size, Brush brush)
            : base(adornedElement)
        {
            this.m_child = new Rectangle { Width = size.Width, Height = size.Height, Fill = brush, IsHitTestVisible = false };
            this.IsHitTestVisible = false;
            this.AddVisualChild(this.m_child);
        }

        /// <summary>
        /// Moves the picture's top left corner to (<paramref name="left"/>, <paramref name="top"/>)
        /// in the coordinates of the adorned element.
        /// </summary>
        public void SetOffsets(double left, double top)
        {
            this.m_left = left;
            this.m_top = top;
            var layer = this.Parent as AdornerLayer;
            if (layer != null)
            {
                layer.Update(this.AdornedElement);
            }
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return this.m_child;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            this.m_child.Measure(constraint);
            return this.m_child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            this.m_child.Arrange(new Rect(finalSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(this.m_left, this.m_top));
            return result;
        }
    }
}
