using System.Globalization;
using SellaVia.Math.Mathematics;

namespace SellaVia.Math
{
    /// <summary>
    /// Mutable 2-D vector or point. Angles are degrees, counter-clockwise from +X.
    /// Methods such as Rotate or Translate change the instance; operators return new instances.
    /// </summary>
    public class Vector2D
    {
        /// <summary>
        /// Zero vector (0, 0).
        /// </summary>
        public Vector2D()
        {
        }

        /// <summary>
        /// Vector (x, y).
        /// </summary>
        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Independent copy of the given vector.
        /// </summary>
        public Vector2D(Vector2D v)
        {
            if (v == null)
            {
                throw new System.ArgumentNullException(nameof(v));
            }
            X = v.X;
            Y = v.Y;
        }

        /// <summary>
        /// X component.
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Y component.
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// Polar angle in degrees, counter-clockwise from +X, in [0, 360). 0 for the zero vector.
        /// </summary>
        public double Angle
        {
            get
            {
                if (X == 0 && Y == 0)
                {
                    return 0;
                }
                return AngleMath.Mod360(System.Math.Atan2(Y, X) * AngleMath.RadToDeg);
            }
        }

        /// <summary>
        /// Polar angle in degrees normalised to [0, 360); same value as <see cref="Angle"/>.
        /// </summary>
        public double AngleMod360
        {
            get { return Angle; }
        }

        /// <summary>
        /// Euclidean length.
        /// </summary>
        public double Length
        {
            get { return System.Math.Sqrt(X * X + Y * Y); }
        }

        /// <summary>
        /// Unit vector perpendicular to this one, turned 90° clockwise: (Y, -X) / Length.
        /// For a counter-clockwise outline this is the outward normal of an edge.
        /// </summary>
        public UnitVector2D Normal
        {
            get { return new UnitVector2D(Y, -X); }
        }

        /// <summary>
        /// Unit vector in the direction of this vector.
        /// </summary>
        public UnitVector2D Direction
        {
            get { return new UnitVector2D(X, Y); }
        }

        /// <summary>
        /// Flips the vector in place: X = -X, Y = -Y.
        /// </summary>
        public void Negate()
        {
            X = -X;
            Y = -Y;
        }

        /// <summary>
        /// Scales the vector in place to length 1. The zero vector stays unchanged.
        /// </summary>
        public void Normalize()
        {
            double length = Length;
            if (length > 0)
            {
                X /= length;
                Y /= length;
            }
        }

        /// <summary>
        /// Rotates the vector in place about the origin, counter-clockwise by the angle in degrees.
        /// </summary>
        public void Rotate(double angleDeg)
        {
            double rad = angleDeg * AngleMath.DegToRad;
            double cos = System.Math.Cos(rad);
            double sin = System.Math.Sin(rad);
            double x = X * cos - Y * sin;
            double y = X * sin + Y * cos;
            X = x;
            Y = y;
        }

        /// <summary>
        /// Rotates the point in place about the given centre, counter-clockwise by the angle in degrees.
        /// </summary>
        public void RotateAt(double angleDeg, Vector2D center)
        {
            double cx = center == null ? 0 : center.X;
            double cy = center == null ? 0 : center.Y;
            X -= cx;
            Y -= cy;
            Rotate(angleDeg);
            X += cx;
            Y += cy;
        }

        /// <summary>
        /// Scales the components in place: X *= sx, Y *= sy.
        /// </summary>
        public void ScaleTransform(double sx, double sy)
        {
            X *= sx;
            Y *= sy;
        }

        /// <summary>
        /// Moves the point in place: X += dx, Y += dy.
        /// </summary>
        public void Translate(double dx, double dy)
        {
            X += dx;
            Y += dy;
        }

        /// <summary>
        /// Component-wise sum as a new vector.
        /// </summary>
        public static Vector2D operator +(Vector2D a, Vector2D b)
        {
            return new Vector2D(a.X + b.X, a.Y + b.Y);
        }

        /// <summary>
        /// Component-wise difference as a new vector.
        /// </summary>
        public static Vector2D operator -(Vector2D a, Vector2D b)
        {
            return new Vector2D(a.X - b.X, a.Y - b.Y);
        }

        /// <summary>
        /// Scaled copy.
        /// </summary>
        public static Vector2D operator *(Vector2D a, double b)
        {
            return new Vector2D(a.X * b, a.Y * b);
        }

        /// <summary>
        /// Scaled copy, scalar on the left.
        /// </summary>
        public static Vector2D operator *(double b, Vector2D a)
        {
            return new Vector2D(a.X * b, a.Y * b);
        }

        /// <summary>
        /// Copy divided by a scalar.
        /// </summary>
        public static Vector2D operator /(Vector2D a, double b)
        {
            return new Vector2D(a.X / b, a.Y / b);
        }

        /// <summary>
        /// Identity comparison; null-safe. Two distinct instances with equal components are not equal.
        /// </summary>
        public static bool operator ==(Vector2D a, Vector2D b)
        {
            return ReferenceEquals(a, b);
        }

        /// <summary>
        /// Negation of ==; null-safe.
        /// </summary>
        public static bool operator !=(Vector2D a, Vector2D b)
        {
            return !ReferenceEquals(a, b);
        }

        /// <summary>
        /// Debug text "(X; Y)".
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0}; {1})", X, Y);
        }
    }

    /// <summary>
    /// Unit direction vector. The constructors normalise; X and Y stay settable as on Vector2D.
    /// </summary>
    public class UnitVector2D : Vector2D
    {
        /// <summary>
        /// Unit vector in the direction (x, y). (0, 0) stays the zero vector.
        /// </summary>
        public UnitVector2D(double x, double y)
            : base(x, y)
        {
            Normalize();
        }

        /// <summary>
        /// Normalised copy of the given vector.
        /// </summary>
        public UnitVector2D(Vector2D v)
            : base(v)
        {
            Normalize();
        }
    }
}
