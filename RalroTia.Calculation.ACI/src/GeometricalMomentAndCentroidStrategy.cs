/*
 * Computes properties of a thin-walled perimeter built from line and arc sections: a
 * length-weighted centroid, second moments Ix, Iy and Ixy about a given centroid and scaled by a
 * thickness, the principal-axis angle and principal moments, and a bounding rectangle in rotated
 * axes. Line sections are integrated exactly from their endpoints. Arcs get a closed-form centroid
 * but are split into chords of about 0.5 degrees for moments and bounds. The moment methods take a
 * centroid as input, and the angle and principal-moment methods take the moments, so the centroid
 * is computed first. The class keeps no state between calls.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Windows;

namespace RalroTia.Calculation.ACI
{
    internal class GeometricalMomentAndCentroidStrategy
    {
        /// <summary>
        /// CreateInstance
        /// </summary>
        public GeometricalMomentAndCentroidStrategy() { }

        /// <summary>
        /// Calculate the coordination of Centroid
        /// </summary>
        /// <param name="perimeter">Perimeter </param>
        /// <returns>Coordination of Centroid in the default system</returns>
        public CentreOfGravity Calculation_Centroid(IPerimeter perimeter)
        {
            // Running sums of length times section centroid; dividing by total length gives the
            // centroid of the perimeter as a line, not of an enclosed area.
            double tempSum_X = 0;
            double tempSum_Y = 0;

            CentreOfGravity cof = new CentreOfGravity();

            foreach (ISection section in perimeter.Sections)
            {
                // Any section that is not an ILineSection is cast to IArcSection, so these are the
                // only two kinds handled.
                if (section is ILineSection)
                {
                    ILineSection line = section as ILineSection;

                    // A straight segment's centroid is its midpoint, weighted by its length; for
                    // example (0,0)-(4,2) gives (2,1).
                    Vector2D MidPoint = line.StartVector + (line.EndVector- line.StartVector) / 2.0;

                    tempSum_X += line.length * MidPoint.X;
                    tempSum_Y += line.length * MidPoint.Y;

                }
                else
                {
                    IArcSection arc = section as IArcSection;

                    // Distance from the arc centre to the arc's centroid is 2r²·sin(α/2)/L, which
                    // is radius times chord over arc length, with Angle in degrees. For a
                    // semicircle with r = 1, α = 180 and L = π this gives 2/π ≈ 0.637.
                    double distance2Center = 2 * Math.Pow(arc.Radius, 2) * Math.Sin((arc.Angle / 2) * Math.PI / 180) / arc.length;

                    // The arc's centroid lies on the bisector of the angle between the two radius
                    // vectors; normalising and then scaling keeps only the bisector's direction.
                    Vector2D BisectorVector = VectorGeo.BisectorsOfAnAngle(arc.StartVector - arc.CenterVector,arc.EndVector - arc.CenterVector);

                    BisectorVector.Normalize();

                    BisectorVector *= distance2Center;

                    Vector2D CenterOfArc = arc.CenterVector + BisectorVector;

                    tempSum_X += arc.length * CenterOfArc.X;
                    tempSum_Y += arc.length * CenterOfArc.Y;
                }
            }

            // Dividing by perimeter.length gives the length-weighted mean only when that length
            // equals the sum of the section lengths; a zero length gives non-finite coordinates.
            cof.ex = tempSum_X / perimeter.length;
            cof.ey = tempSum_Y / perimeter.length;

            // Return Value
            return cof;
        }
        /// <summary>
        /// Coordination transformation of centroid
        /// </summary>
        /// <param name="centroid">centroid in default system </param>
        /// <param name="theta_DEG">Theta for main axis system</param>
        /// <returns>centroid in main axis system </returns>
        public CentreOfGravity Calculation_Centroid(CentreOfGravity centroid, double theta_DEG)
        {
            // Uses the same origin-centred axis rotation as the bounds; rounding to 10 decimals
            // turns sine and cosine residues such as 6e-17 into exactly 0.
            CentreOfGravity newCentroid = new CentreOfGravity();

            double theta_RAD = theta_DEG / 180 * Math.PI;

            newCentroid.ex = Math.Round(GetXonMainAxis(centroid.ex, centroid.ey, theta_RAD),10);
            newCentroid.ey = Math.Round(GetYonMainAxis(centroid.ex, centroid.ey, theta_RAD),10);

            return newCentroid;
        }
        /// <summary>
        /// Calculation the Bounds
        /// </summary>
        /// <param name="perimeter">Perimeter</param>
        /// <param name="theta_DEG">Theta for main axis system</param>
        /// <returns>Bounds in main axis system</returns>
        public Rect Calculation_Bounds(IPerimeter perimeter, double theta_DEG)
        {
            Rect rect = new Rect();

            // Minimum starts at MaxValue and maximum at MinValue, so the first point examined
            // always replaces both.
            Point MinPoint = new Point(double.MaxValue, double.MaxValue);
            Point MaxPint = new Point(double.MinValue, double.MinValue);

            // The rotation is about the origin of the default system, not about the centroid, so
            // the box is expressed in axes through that origin.
            var theta_RAD = theta_DEG / 180 * Math.PI;

            foreach (ISection section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    ILineSection line = section as ILineSection;

                    // A straight segment's extremes lie at its endpoints, so transforming the two
                    // endpoints is enough.
                    var StartPoint_X = GetXonMainAxis(line.StartVector.X, line.StartVector.Y, theta_RAD);
                    var StartPoint_Y = GetYonMainAxis(line.StartVector.X, line.StartVector.Y, theta_RAD);

                    var EndPoint_X = GetXonMainAxis(line.EndVector.X, line.EndVector.Y, theta_RAD);
                    var EndPoint_Y = GetYonMainAxis(line.EndVector.X, line.EndVector.Y, theta_RAD);

                    double Max_X = Math.Max(StartPoint_X, EndPoint_X);
                    double Min_X = Math.Min(StartPoint_X, EndPoint_X);

                    double Max_Y = Math.Max(StartPoint_Y, EndPoint_Y);
                    double Min_Y = Math.Min(StartPoint_Y, EndPoint_Y);

                    MinPoint.X = Math.Min(MinPoint.X, Min_X);
                    MinPoint.Y = Math.Min(MinPoint.Y, Min_Y);

                    MaxPint.X = Math.Max(MaxPint.X, Max_X);
                    MaxPint.Y = Math.Max(MaxPint.Y, Max_Y);
                }
                else
                {
                    IArcSection arc = section as IArcSection;

                    // The arc start is counted directly and the rest of the arc is sampled, so the
                    // box encloses the sampled points and can sit slightly inside the true curve.
                    var StartPoint_X = GetXonMainAxis(arc.StartVector.X, arc.StartVector.Y, theta_RAD);
                    var StartPoint_Y = GetYonMainAxis(arc.StartVector.X, arc.StartVector.Y, theta_RAD);

                    MinPoint.X = Math.Min(MinPoint.X, StartPoint_X);
                    MinPoint.Y = Math.Min(MinPoint.Y, StartPoint_Y);

                    MaxPint.X = Math.Max(MaxPint.X, StartPoint_X);
                    MaxPint.Y = Math.Max(MaxPint.Y, StartPoint_Y);

                    // 圆弧的取值
                    Vector2D NewArcStartPoint = new Vector2D(StartPoint_X, StartPoint_Y);
                    // The step count is floor(Angle / 0.5) and the angle is spread evenly over it;
                    // Angle = 90 gives 180 steps of 0.5 degrees, and an arc under 0.5 degrees
                    // gives a count of zero.
                    int stepCount = (int) (arc.Angle / 0.5);
                    var theta = arc.Angle / stepCount;

                    // The start point has already been rotated into main-axis coordinates, so the
                    // arc centre is rotated into the same system.
                    Vector2D MainAxisCenter = new Vector2D(GetXonMainAxis(arc.CenterVector.X, arc.CenterVector.Y, theta_RAD), GetYonMainAxis(arc.CenterVector.X, arc.CenterVector.Y, theta_RAD));
                    // The point is advanced once before the loop, so iteration i records the point
                    // i+1 steps along and the last recorded point is the arc end; the final
                    // rotation inside the loop is never recorded.
                    NewArcStartPoint.RotateAt(theta, MainAxisCenter);
                    {
                        for (int i = 0; i < stepCount; i++)
                        {
                            MinPoint.X = Math.Min(MinPoint.X, NewArcStartPoint.X);
                            MinPoint.Y = Math.Min(MinPoint.Y, NewArcStartPoint.Y);

                            MaxPint.X = Math.Max(MaxPint.X, NewArcStartPoint.X);
                            MaxPint.Y = Math.Max(MaxPint.Y, NewArcStartPoint.Y);

                            NewArcStartPoint.RotateAt(theta, MainAxisCenter);
                        }
                    }
                }
            }

            // Rect takes the minimum corner plus a size; x from -1 to 3 gives X = -1 and Width =
            // 4.
            rect.X = MinPoint.X;
            rect.Y = MinPoint.Y;

            rect.Width = MaxPint.X - MinPoint.X;
            rect.Height = MaxPint.Y - MinPoint.Y;

            return rect;
        }
        /// <summary>
        /// Calculate the geometrical moment of Ix
        /// </summary>
        /// <param name="perimeter">Perimeter</param>
        /// <param name="centroid">Centroid</param>
        /// <param name="thickness">Thickness</param>
        /// <returns>Ix</returns>
        public double Calculation_Ix(IPerimeter perimeter, CentreOfGravity centroid, double thickness)
        {
            // Accumulates the integral of y² ds measured from centroid.ey; multiplying by
            // thickness once at the end gives the thin-wall second moment about the centroidal x
            // axis.
            double Ix = 0;

            foreach (ISection section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    ILineSection line = section as ILineSection;

                    double StartPoint_Y = line.StartVector.Y - centroid.ey;
                    double EndPoint_Y = line.EndVector.Y - centroid.ey;

                    // Exact integral of y² over a segment whose y varies linearly: L/3·(y1² +
                    // y1·y2 + y2²). For y1 = 0, y2 = 3 and L = 3 this gives 9, which matches the
                    // integral of y² from 0 to 3.
                    Ix += line.length / 3 * (StartPoint_Y * StartPoint_Y + StartPoint_Y * EndPoint_Y + EndPoint_Y * EndPoint_Y);
                }
                else
                {
                    IArcSection arc = section as IArcSection;

                    // The arc is replaced by stepCount chords. The two points move together one
                    // step apart, and each chord uses the line formula with its own chord length.
                    Vector2D ArcStartPoint = new Vector2D(arc.StartVector);
                    Vector2D NewArcStartPoint = new Vector2D(arc.StartVector);

                    int stepCount = (int)(arc.Angle / 0.5);
                    var theta = arc.Angle / stepCount;

                    // NewArcStartPoint leads by one step, so the first chord runs from the arc
                    // start to the first sampled point and the last chord ends at the arc end.
                    NewArcStartPoint.RotateAt(theta, arc.CenterVector);

                    double tempLth = 0;

                    for (int i = 0; i < stepCount; i++)
                    {
                        var length = (NewArcStartPoint - ArcStartPoint).Length;

                        var StartPoint_Y = ArcStartPoint.Y - centroid.ey;
                        var EndPoint_Y = NewArcStartPoint.Y - centroid.ey;

                        Ix += length / 3 * (StartPoint_Y * StartPoint_Y + StartPoint_Y * EndPoint_Y + EndPoint_Y * EndPoint_Y);

                        ArcStartPoint.RotateAt(theta, arc.CenterVector);
                        NewArcStartPoint.RotateAt(theta, arc.CenterVector);
                        tempLth += length;
                    }
                }
            }

            return Ix * thickness;
        }
        /// <summary>
        /// Calculate the geometrical moment of Iy
        /// </summary>
        /// <param name="perimeter">Perimeter</param>
        /// <param name="centroid">Centroid</param>
        /// <param name="thickness">Thickness</param>
        /// <returns>Iy</returns>
        public double Calculation_Iy(IPerimeter perimeter, CentreOfGravity centroid, double thickness)
        {
            // Uses the same chord scheme as Calculation_Ix, but integrates x² measured from
            // centroid.ex.
            double Iy = 0;

            foreach (ISection section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    ILineSection line = section as ILineSection;

                    double StartPoint_X = line.StartVector.X - centroid.ex;
                    double EndPoint_X = line.EndVector.X - centroid.ex;

                    Iy += line.length / 3 * (StartPoint_X * StartPoint_X + StartPoint_X * EndPoint_X + EndPoint_X * EndPoint_X);
                }
                else
                {
                    IArcSection arc = section as IArcSection;

                    Vector2D ArcStartPoint = new Vector2D(arc.StartVector);
                    Vector2D NewArcStartPoint = new Vector2D(arc.StartVector);

                    int stepCount = (int)(arc.Angle / 0.5);
                    var theta = arc.Angle / stepCount;

                    NewArcStartPoint.RotateAt(theta, arc.CenterVector);

                    double tempLth = 0;

                    for (int i = 0; i < stepCount; i++)
                    {
                        var length = (NewArcStartPoint - ArcStartPoint).Length;

                        var StartPoint_X = ArcStartPoint.X - centroid.ex;
                        var EndPoint_X = NewArcStartPoint.X - centroid.ex;

                        Iy += length / 3 * (StartPoint_X * StartPoint_X + StartPoint_X * EndPoint_X + EndPoint_X * EndPoint_X);

                        ArcStartPoint.RotateAt(theta, arc.CenterVector);
                        NewArcStartPoint.RotateAt(theta, arc.CenterVector);
                        tempLth += length;
                    }
                }
            }

            return Iy * thickness;
        }
        /// <summary>
        /// Calculate the geometrical moment of Ixy
        /// </summary>
        /// <param name="perimeter">Perimeter</param>
        /// <param name="centroid">Centroid</param>
        /// <param name="thickness">Thickness</param>
        /// <returns>Ixy</returns>
        public double Calculation_Ixy(IPerimeter perimeter, CentreOfGravity centroid, double thickness)
        {
            // Product moment, the integral of x·y ds about the centroid, using the same chord
            // scheme for arcs.
            double Ixy = 0;

            foreach (ISection section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    ILineSection line = section as ILineSection;

                    double StartPoint_X = line.StartVector.X - centroid.ex;
                    double EndPoint_X = line.EndVector.X - centroid.ex;

                    double StartPoint_Y = line.StartVector.Y - centroid.ey;
                    double EndPoint_Y = line.EndVector.Y - centroid.ey;

                    // Exact integral of x·y where both vary linearly: L/6·(2x1y1 + x1y2 + x2y1 +
                    // 2x2y2). For (0,0)-(2,2) with L = 2√2 this gives 8L/6 ≈ 3.77.
                    Ixy += line.length / 6 * (2 * StartPoint_X * StartPoint_Y 
                        + StartPoint_X * EndPoint_Y 
                        + EndPoint_X * StartPoint_Y 
                        + 2 * EndPoint_X * EndPoint_Y);
                }
                else
                {
                    IArcSection arc = section as IArcSection;

                    Vector2D ArcStartPoint = new Vector2D(arc.StartVector);
                    Vector2D NewArcStartPoint = new Vector2D(arc.StartVector);

                    int stepCount = (int)(arc.Angle / 0.5);
                    var theta = arc.Angle / stepCount;

                    NewArcStartPoint.RotateAt(theta, arc.CenterVector);

                    double tempLth = 0;

                    for (int i = 0; i < stepCount; i++)
                    {
                        var length = (NewArcStartPoint - ArcStartPoint).Length;

                        var StartPoint_X = ArcStartPoint.X - centroid.ex;
                        var EndPoint_X = NewArcStartPoint.X - centroid.ex;

                        var StartPoint_Y = ArcStartPoint.Y - centroid.ey;
                        var EndPoint_Y = NewArcStartPoint.Y - centroid.ey;

                        Ixy += length / 6 * (2 * StartPoint_X * StartPoint_Y
                        + StartPoint_X * EndPoint_Y
                        + EndPoint_X * StartPoint_Y
                        + 2 * EndPoint_X * EndPoint_Y);

                        ArcStartPoint.RotateAt(theta, arc.CenterVector);
                        NewArcStartPoint.RotateAt(theta, arc.CenterVector);
                        tempLth += length;
                    }
                }
            }

            // Unlike Ix and Iy, the result is rounded to two decimals, so a product moment below
            // 0.005 in magnitude comes out as exactly 0.
            return Math.Round(Ixy * thickness,2);
        }
        /// <summary>
        /// Calculation of angle between X axis and main axis.
        /// </summary>
        /// <param name="Ix">Ix</param>
        /// <param name="Iy">Iy</param>
        /// <param name="Ixy">Ixy</param>
        /// <returns>Angle in degrees</returns>
        public double Calculation_Theta_DEG(double Ix, double Iy, double Ixy)
        {
            // When Ix and Iy are within 0.1, the ratio below is near-singular, so ±45 is returned
            // directly: -45 when Ixy is positive, and 45 when Ixy is zero or negative.
            if (Math.Abs(Ix - Iy) < 0.1)
            {
                return (-2 * Ixy < 0 ? -45 : 45);
            }

            // Angle from tan 2θ = -2Ixy/(Ix − Iy), converted to degrees; Math.Atan keeps 2θ in
            // (-90, 90), so θ is in (-45, 45). For Ix = 10, Iy = 4 and Ixy = 3 this gives
            // atan(-1)/2 = -22.5.
            double theta_X = Math.Atan(Math.Round((-2 * Ixy) / (Ix - Iy),10)) / 2 * 180 / Math.PI;//角度制

            // 验证 主轴X 与 X轴角度
            double h = 0.0001;

            // With the axis rotation used here, the atan angle makes the rotated x axis carry the
            // smaller moment whenever Iy exceeds Ix. Shifting by 90 degrees away from zero gives
            // it the larger moment instead, with results in [90, 135) or (-135, -90).
            if (Iy > Ix + h)
            {
                theta_X = theta_X >= 0 ? theta_X + 90 : theta_X - 90;
            }

            return theta_X;
        }
        /// <summary>
        /// Calculation of angle between X axis and main axis with boundary
        /// </summary>
        /// <param name="Ix">Ix</param>
        /// <param name="Iy">Iy</param>
        /// <param name="Ixy">Ixy</param>
        /// <returns>Angle in degrees</returns>
        public double Calculation_Theta1_DEG(double Ix, double Iy, double Ixy)
        {
            // Shifts the angle by 90 degrees depending on the sign of Ixy. For negative Ixy a
            // negative angle gains 90; for zero or positive Ixy a non-negative angle gains 90.
            // With Ixy = 3, -22.5 stays -22.5 and 22.5 becomes 112.5.
            double theta_X = Calculation_Theta_DEG(Ix, Iy, Ixy);

            if (Ixy < 0)
            {
                return (theta_X >= 0 ? theta_X : theta_X + 90);
            }
            else
            {
                return (theta_X >= 0 ? theta_X + 90 : theta_X);
            }
        }
        /// <summary>
        /// Calculation the max geometrical moment
        /// </summary>
        /// <param name="Ix">Ix</param>
        /// <param name="Iy">Iy</param>
        /// <param name="Ixy">Ixy</param>
        /// <returns>I1</returns>
        public double Calculation_I1(double Ix, double Iy, double Ixy)
        {
            // The mean of Ix and Iy plus the Mohr's-circle radius sqrt(((Ix − Iy)/2)² + Ixy²). For
            // Ix = 10, Iy = 4 and Ixy = 3 the radius is √18 ≈ 4.243, so I1 ≈ 11.243.
            return (0.5 * (Ix + Iy) + Math.Sqrt(Math.Pow((Ix - Iy) / 2, 2) + Math.Pow(Ixy, 2)));
        }
        /// <summary>
        /// Calculation the min geometrical moment
        /// </summary>
        /// <param name="Ix">Ix</param>
        /// <param name="Iy">Iy</param>
        /// <param name="Ixy">Ixy</param>
        /// <returns>I2</returns>
        public double Calculation_I2(double Ix, double Iy, double Ixy)
        {
            // Same radius subtracted; the earlier inputs give I2 ≈ 2.757, and I1 + I2 always
            // equals Ix + Iy.
            return (0.5 * (Ix + Iy) - Math.Sqrt(Math.Pow((Ix - Iy) / 2, 2) + Math.Pow(Ixy, 2)));
        }

        #region private Methods

        /// <summary>
        /// x coordinate in axes turned counter-clockwise by angle_RAD about the origin. At 90
        /// degrees the point (1, 0) maps to (0, -1).
        /// </summary>
        private double GetXonMainAxis(double x, double y, double angle_RAD)
        {
            return x * Math.Cos(angle_RAD) + y * Math.Sin(angle_RAD);
        }
        /// <summary>
        /// Second row of the same axis rotation, y' = −x·sinθ + y·cosθ.
        /// </summary>
        private double GetYonMainAxis(double x, double y, double angle_RAD)
        {
            return -x * Math.Sin(angle_RAD) + y * Math.Cos(angle_RAD);
        }

        #endregion
    }
}
