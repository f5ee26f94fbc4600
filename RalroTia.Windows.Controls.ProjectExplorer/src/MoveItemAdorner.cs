/*
 * Draws a drag outline over a TreeViewItem. It is a rectangle the size of the item's desired size,
 * with a small circle on each corner, shifted by how far the mouse has moved since the adorner was
 * created.
 */
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using RalroTia.Windows.Controls.ProjectExplorer;

namespace RalroTia.Windows.Controls.ProjectExplorer
{
	internal class MoveItemAdorner : Adorner
	{
		public MoveItemAdorner(TreeView treeView, TreeViewItem adornedElement)
			: base(adornedElement)
		{
			// The starting point comes from the Win32 cursor position, converted into the tree
			// view's coordinates. SetOffset arguments must use the same coordinate space.
			Point p = MouseUtilities.GetMousePosition(treeView);
			this.mouseLeft = p.X;
			this.mouseTop = p.Y;
			this.treeView = treeView;
		}

		public void SetOffset(double left, double top)
		{
			// For example, a start of (40,10) and SetOffset(55,30) give an offset of (15,20). The
			// outline is then drawn 15 right and 20 down from the item's origin.
			offsetX = left - this.mouseLeft;
			offsetY = top - this.mouseTop;
			this.UpdateLocation();
		}


		protected override void OnRender(DrawingContext drawingContext)
		{
			Rect rect = new Rect(this.AdornedElement.DesiredSize);
			rect.X += offsetX;
			rect.Y += offsetY;


			Brush transparentBrush = new SolidColorBrush(Colors.Transparent);
			Pen borderPen = new Pen(new SolidColorBrush(Colors.Black), 1.0);

			double dotSize = 3.0;
			drawingContext.DrawEllipse(transparentBrush, borderPen, rect.TopLeft, dotSize, dotSize);
			drawingContext.DrawEllipse(transparentBrush, borderPen, rect.TopRight, dotSize, dotSize);
			drawingContext.DrawEllipse(transparentBrush, borderPen, rect.BottomLeft, dotSize, dotSize);
			drawingContext.DrawEllipse(transparentBrush, borderPen, rect.BottomRight, dotSize, dotSize);
			drawingContext.DrawRectangle(transparentBrush, borderPen, rect);
		}

		private void UpdateLocation()
		{
			// Re-rendering is only requested inside an AdornerLayer. Otherwise the offset is just
			// stored and applies at the next render.
			AdornerLayer adornerLayer = this.Parent as AdornerLayer;
			if (adornerLayer != null)
			{
				adornerLayer.Update(this.AdornedElement);
			}
		}

		private double mouseLeft;
		private double mouseTop;
		private TreeView treeView;
		private double offsetX;
		private double offsetY;

	}
}
