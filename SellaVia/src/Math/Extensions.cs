using System.Windows.Media;

namespace SellaVia.Math
{
    /// <summary>
    /// Extension methods joining WPF matrices and Vector2D.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Applies the affine matrix to the vector in place, with WPF's row-vector convention:
        /// x' = x·M11 + y·M21 + OffsetX, y' = x·M12 + y·M22 + OffsetY.
        /// </summary>
        public static void TransformVector2D(this Matrix m, Vector2D v)
        {
            if (v == null)
            {
                return;
            }
            double x = v.X * m.M11 + v.Y * m.M21 + m.OffsetX;
            double y = v.X * m.M12 + v.Y * m.M22 + m.OffsetY;
            v.X = x;
            v.Y = y;
        }

        /// <summary>
        /// Applies the affine matrix to the vector in place (see the Matrix overload).
        /// </summary>
        public static void TransformVector2D(this Vector2D v, Matrix m)
        {
            m.TransformVector2D(v);
        }
    }
}
