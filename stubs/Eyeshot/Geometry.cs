// Stand-in for devDept Eyeshot (devDept.Geometry), third party that can't be had, written from RalroTia.Graphic3D's
// callers: only what they use. The 3D viewport of this stand-in shows nothing.
using System;
using System.Collections.Generic;

namespace devDept.Geometry
{
    /// <summary>
    /// A point in space.
    /// </summary>
    public class Point3D
    {
        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }
    }

    /// <summary>
    /// A plane; RalroTia.Graphic3D uses only the XY plane, the plane its outlines lie in.
    /// </summary>
    public class Plane
    {
        public static Plane XY => new Plane();
    }

    /// <summary>
    /// The area of a closed outline, projected onto the XY plane (shoelace formula; a repeated
    /// closing point adds nothing).
    /// </summary>
    public class AreaProperties
    {
        public AreaProperties(IList<Point3D> points)
        {
            double twiceArea = 0;
            for (int i = 0; i < points.Count; i++)
            {
                Point3D p = points[i];
                Point3D q = points[(i + 1) % points.Count];
                twiceArea += p.X * q.Y - q.X * p.Y;
            }

            Area = Math.Abs(twiceArea) / 2;
        }

        public double Area { get; }
    }
}
