using System;
using System.Windows.Forms;

namespace FentaVan.ViewGraphic
{
    /// <summary>
    /// Line width of an object: Screen in pixels, Printer in the units of the page (mm on the report).
    /// </summary>
    public class cLineWith
    {
        public float Screen { get; set; } = 1f;

        public float Printer { get; set; } = 0.1f;
    }

    /// <summary>
    /// A plain pair of world coordinates.
    /// </summary>
    public class PointD
    {
        public PointD()
        {
        }

        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }

    public static class Geo
    {
        public static double Distance(vp_Point a, vp_Point b)
        {
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            return System.Math.Sqrt(dx * dx + dy * dy);
        }
    }

    /// <summary>
    /// An object the user can drag with the mouse: the viewport asks each registered one whether the
    /// press hits it, sends it the mouse moves while the button is down and releases it on mouse-up.
    /// </summary>
    public interface IDragable
    {
        bool IsMouseOver(MouseEventArgs e);

        void OnMouseMove(object sender, MouseDragArgs e);

        void release();
    }

    /// <summary>
    /// Mouse position (pixels of the drawing surface) during a drag.
    /// </summary>
    public class MouseDragArgs : EventArgs
    {
        public MouseDragArgs(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; }

        public int Y { get; }
    }

    /// <summary>
    /// Marks a picture object whose value the user can edit in place (a dimension line).
    /// </summary>
    public interface IEditable
    {
    }

    /// <summary>
    /// The application's side of the in-place edit: caption, unit and value of the edited object,
    /// and the value the user typed.
    /// </summary>
    public interface IEditController
    {
        bool HasError { get; }

        string Message { get; }

        string GetCaption();

        string GetUnitSymbol();

        string GetValue();

        bool SetValue(string value);
    }

    public interface IMouseOverObserver
    {
        void MouseOverChanged(object sender, MouseOverEventArgs e);
    }

    public interface IMouseClickObserver
    {
        void MouseClick(object sender, MouseClickEventArgs e);
    }

    public interface IMouseOverHandler
    {
        void Attach(IMouseOverObserver observer);

        void Detach(IMouseOverObserver observer);
    }

    public interface IMouseClickHandler
    {
        void Attach(IMouseClickObserver observer);

        void Detach(IMouseClickObserver observer);
    }

    public class MouseOverEventArgs : EventArgs
    {
        public MouseOverEventArgs(object mouseOverObject)
        {
            MouseOverObject = mouseOverObject;
        }

        /// <summary>
        /// The object under the mouse that reacts to it; null over nothing.
        /// </summary>
        public object MouseOverObject { get; }
    }

    public class MouseClickEventArgs : EventArgs
    {
        public MouseClickEventArgs(object clickedObject, int x, int y)
        {
            ClickedObject = clickedObject;
            X = x;
            Y = y;
        }

        public object ClickedObject { get; }

        public int X { get; }

        public int Y { get; }
    }
}
