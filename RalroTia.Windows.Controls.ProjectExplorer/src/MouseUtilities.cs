using System;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows;

namespace RalroTia.Windows.Controls.ProjectExplorer
{
    public class MouseUtilities
    {
        /// <summary>
        /// Point structure borrowed from the WIN32 API.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct Win32Point
        {
            public int X;
            public int Y;
        };

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(ref Win32Point pt);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool ScreenToClient(IntPtr hwnd, ref Win32Point pt);

        /// <summary>
        /// Retrieves the mouse position relative to the visual element.
        /// </summary>
        /// <returns>Returns the mouse position.</returns>
        public static Point GetMousePosition(Visual relativeTo)
        {
            // GetCursorPos fills the point in screen pixels.
            Win32Point mouse = new Win32Point();
            GetCursorPos(ref mouse);
            // PointFromScreen turns screen pixels into the visual's own coordinates. It throws if
            // the visual is not connected to a presentation source.
            return relativeTo.PointFromScreen(new Point(mouse.X, mouse.Y));
        }
    }
}
