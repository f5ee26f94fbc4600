/*
 * Finds the largest absolute punching shear stress around a perimeter and lists the stress at
 * points along each section. Callers set the input properties first; Calculate and CreateResults
 * both read them, and each recomputes the shared theta_RAD field from theta_DEG. Every point is
 * moved into main axes by subtracting (x0, y0) and rotating by theta_RAD. The stress at a point is
 * Vu/(b0·d) − gamma_vx·Mux·y/Ix + gamma_vy·Muy·x/Iy in those coordinates. Calculate keeps the peak
 * and its location in both axis systems, while CreateResults returns signed values per section and
 * point.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using RalroTia.Contracts.Results;
using System;

namespace RalroTia.Calculation.ACI
{
    internal class MaxShearstressStrategy
    {
        #region IN

        /// <summary>
        /// 主轴角度
        /// </summary>
        public double theta_DEG { get; set; }
        /// <summary>
        /// gamma_vx
        /// </summary>
        public double gamma_vx { get; set; }
        /// <summary>
        /// gamma_vy
        /// </summary>
        public double gamma_vy { get; set; }
        /// <summary>
        /// Mux
        /// </summary>
        public double Mux { get; set; }
        /// <summary>
        /// Muy
        /// </summary>
        public double Muy { get; set; }
        /// <summary>
        /// 几何矩Ix
        /// </summary>
        public double Ix { get; set; }
        /// <summary>
        /// 几何矩Iy
        /// </summary>
        public double Iy { get; set; }
        /// <summary>
        /// 剪力
        /// </summary>
        public double Vu { get; set; }
        /// <summary>
        /// 冲切周长
        /// </summary>
        public double b0 { get; set; }
        /// <summary>
        /// 冲切高度
        /// </summary>
        public double d { get; set; }
        /// <summary>
        /// x0
        /// </summary>
        public double x0 { get; set; }
        /// <summary>
        /// y0
        /// </summary>
        public double y0 { get; set; }
        /// <summary>
        /// perimeter
        /// </summary>
        public IPerimeter perimeter { get; set; }

        #endregion

        #region OUT

        /// <summary>
        /// vu max
        /// </summary>
        public double vu_max { get; private set; }
        /// <summary>
        /// xi max
        /// </summary>
        public double xi_max { get;private set; }
        /// <summary>
        /// yi max
        /// </summary>
        public double yi_max { get; private set; }
        /// <summary>
        /// Location of vu_max mapped back to the default axes, with the (x0, y0) offset added;
        /// xi_max and yi_max hold the same point in main axes.
        /// </summary>
        public double x0i_max { get; private set; }
        public double y0i_max { get; private set; }
        #endregion

        /// <summary>
        /// Set at the start of Calculate and CreateResults, and read by every coordinate transform
        /// in this class.
        /// </summary>
        private double theta_RAD;

        /// <summary>
        /// Create Instance
        /// </summary>
        public MaxShearstressStrategy() { }

        /// <summary>
        /// calculate the max shearstrss
        /// </summary>
        public void Calculate()
        {
            // Reset so that any point with a nonzero stress magnitude replaces it; the earlier
            // location outputs are not cleared.
            vu_max = 0;

            theta_RAD = theta_DEG * Math.PI / 180;

            // With both moments under 0.01 in magnitude the stress is uniform, Vu/(b0·d). No
            // points are visited, so the location outputs keep whatever they held before.
            if (Math.Abs(Mux) < 0.01 && Math.Abs(Muy) < 0.01)
            {
                vu_max = Vu / (b0 * d);
                return;
            }

            foreach (ISection section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    ILineSection line = section as ILineSection;

                    Vector2D p_start = new Vector2D(GetXonMainAxis(line.StartVector.X, line.StartVector.Y, theta_RAD),
                        GetYonMainAxis(line.StartVector.X, line.StartVector.Y, theta_RAD));

                    Vector2D p_end = new Vector2D(GetXonMainAxis(line.EndVector.X, line.EndVector.Y, theta_RAD),
                        GetYonMainAxis(line.EndVector.X, line.EndVector.Y, theta_RAD));

                    UnitVector2D unitVector = new UnitVector2D(p_end - p_start);
                    double Length = (p_end - p_start).Length;

                    Vector2D StartPoint = p_start;
                    Vector2D EndPoint = p_end;

                    // The stress is linear in x and y, so along a straight segment its largest
                    // magnitude is at an endpoint. For example, with Vu/(b0·d) = 1,
                    // gamma_vx·Mux/Ix = 0.1 and Muy = 0, the stress is 1.2 at y = -2 and 0.8 at y
                    // = 2.
                    double StartPoint_vu = Vu / (b0 * d) - gamma_vx * Mux * StartPoint.Y / Ix + gamma_vy * Muy * StartPoint.X / Iy;
                    double EndPoint_vu = Vu / (b0 * d) - gamma_vx * Mux * EndPoint.Y / Ix + gamma_vy * Muy * EndPoint.X / Iy;

                    var temp_vu = Math.Max(Math.Abs(StartPoint_vu), Math.Abs(EndPoint_vu));

                    if (temp_vu > vu_max)
                    {
                        vu_max = temp_vu;

                        // When the two magnitudes are equal the end point is taken. Across
                        // sections only a strictly larger value replaces the peak, so the first of
                        // several equal peaks is kept.
                        var tempVector = Math.Abs(StartPoint_vu)>Math.Abs(EndPoint_vu)? StartPoint: EndPoint;

                        xi_max = tempVector.X;
                        yi_max = tempVector.Y;

                        x0i_max = GetXonStandardAxis(tempVector.X, tempVector.Y, theta_RAD);
                        y0i_max = GetYonStandardAxis(tempVector.X, tempVector.Y, theta_RAD);
                    }
                }
                else
                {
                    IArcSection arc = section as IArcSection;

                    Vector2D ArcStartPoint = new Vector2D(GetXonMainAxis(arc.StartVector.X, arc.StartVector.Y, theta_RAD),
                        GetYonMainAxis(arc.StartVector.X, arc.StartVector.Y, theta_RAD));

                    Vector2D ArcCenterPoint = new Vector2D(GetXonMainAxis(arc.CenterVector.X, arc.CenterVector.Y, theta_RAD),
                        GetYonMainAxis(arc.CenterVector.X, arc.CenterVector.Y, theta_RAD));

                    // Samples floor(Angle/0.5)+1 points spaced Angle/step apart, starting at the
                    // arc start. Because the rotation follows each sample, the arc end itself is
                    // not evaluated. Angle = 90 gives 181 points about 0.497 degrees apart, the
                    // last at about 89.5 degrees.
                    int step = (int)(arc.Angle / 0.5) + 1;
                    double theta = arc.Angle / step;

                    for (int i = 0; i < step; i++)
                    {
                        // Absolute value, so negative stresses compete by magnitude.
                        double temp_vu = Math.Abs(Vu / (b0 * d) - gamma_vx * Mux * ArcStartPoint.Y / Ix + gamma_vy * Muy * ArcStartPoint.X / Iy);

                        if (temp_vu > vu_max)
                        {
                            vu_max = temp_vu;

                            var tempVector = ArcStartPoint;

                            xi_max = tempVector.X;
                            yi_max = tempVector.Y;

                            x0i_max = GetXonStandardAxis(tempVector.X, tempVector.Y, theta_RAD);
                            y0i_max = GetYonStandardAxis(tempVector.X, tempVector.Y, theta_RAD);
                        }

                        ArcStartPoint.RotateAt(theta, ArcCenterPoint);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one section result per perimeter section, in the same order; each point stores
        /// its signed stress with both main-axis and default-axis coordinates.
        /// </summary>
        public ACI318ShearstressResults CreateResults(double intervalSize)
        {
            ACI318ShearstressResults results = new ACI318ShearstressResults();

            theta_RAD = theta_DEG * Math.PI / 180;

            foreach (ISection section in perimeter.Sections)
            {
                ACI318ShearstressSectionResults shearstressSection = new ACI318ShearstressSectionResults()
                {
                    Section = section
                };

                results.ShearstressSections.Add(shearstressSection);

                if (section is ILineSection)
                {
                    ILineSection line = section as ILineSection;

                    Vector2D p_start = new Vector2D(GetXonMainAxis(line.StartVector.X, line.StartVector.Y, theta_RAD),
                        GetYonMainAxis(line.StartVector.X, line.StartVector.Y, theta_RAD));

                    Vector2D p_end = new Vector2D(GetXonMainAxis(line.EndVector.X, line.EndVector.Y, theta_RAD),
                        GetYonMainAxis(line.EndVector.X, line.EndVector.Y, theta_RAD));

                    UnitVector2D unitVector = new UnitVector2D(p_end - p_start);
                    double Length = (p_end - p_start).Length;

                    Vector2D StartPoint = p_start;

                    double vu = 0;

                    // The step equals the whole segment length, so a line yields its start and its
                    // end. For a length of 2, the start is recorded, the end passes the check (2 ≤
                    // 2.1), and the next step (4 > 2.1) stops the loop.
                    double intervalsize = Length;

                    while (true)
                    {
                        vu = Vu / (b0 * d) - gamma_vx * Mux * StartPoint.Y / Ix + gamma_vy * Muy * StartPoint.X / Iy;

                        ACI318ShearstressPointResults sp = new ACI318ShearstressPointResults();

                        shearstressSection.ShearstressPoints.Add(sp);

                        sp.MainAxisPoint = new Vector2D(StartPoint.X, StartPoint.Y);
                        sp.DefaultAxisPoint = new Vector2D(GetXonStandardAxis(StartPoint.X, StartPoint.Y, theta_RAD),
                            GetYonStandardAxis(StartPoint.X, StartPoint.Y, theta_RAD));

                        sp.vu = vu;

                        // 计算完成后退出
                        if ((StartPoint + (Vector2D)unitVector * intervalsize - p_start).Length > (Length+0.1))
                        {
                            break;
                        }

                        StartPoint = StartPoint + (Vector2D)unitVector * intervalsize;
                    }
                }
                else
                {
                    IArcSection arc = section as IArcSection;

                    Vector2D ArcStartPoint = new Vector2D(GetXonMainAxis(arc.StartVector.X, arc.StartVector.Y, theta_RAD),
                        GetYonMainAxis(arc.StartVector.X, arc.StartVector.Y, theta_RAD));

                    Vector2D ArcCenterPoint = new Vector2D(GetXonMainAxis(arc.CenterVector.X, arc.CenterVector.Y, theta_RAD),
                        GetYonMainAxis(arc.CenterVector.X, arc.CenterVector.Y, theta_RAD));

                    // Sampling is coarser than in Calculate: floor(Angle/5)+1 steps, and because
                    // the loop runs to i ≤ step, both arc ends are recorded. Angle = 90 gives 19
                    // steps of about 4.74 degrees and 20 points.
                    int step = (int)(arc.Angle / 5.0) + 1;
                    double theta = arc.Angle / step;
                 
                    for (int i = 0; i <= step; i++)
                    {
                        double vu = Vu / (b0 * d) - gamma_vx * Mux * ArcStartPoint.Y / Ix + gamma_vy * Muy * ArcStartPoint.X / Iy;

                        ACI318ShearstressPointResults sp = new ACI318ShearstressPointResults();

                        shearstressSection.ShearstressPoints.Add(sp);

                        sp.MainAxisPoint = new Vector2D(ArcStartPoint.X, ArcStartPoint.Y);
                        sp.DefaultAxisPoint = new Vector2D(GetXonStandardAxis(ArcStartPoint.X, ArcStartPoint.Y, theta_RAD),
                            GetYonStandardAxis(ArcStartPoint.X, ArcStartPoint.Y, theta_RAD));

                        sp.vu = vu;

                        ArcStartPoint.RotateAt(theta, ArcCenterPoint);
                    }
                }
            }

            return results;
        }

        #region private methods

        /// <summary>
        /// Translates by (x0, y0) before rotating into main axes; the two standard-axis methods
        /// undo this by rotating back and then adding the offset.
        /// </summary>
        private double GetXonMainAxis(double x, double y, double angle_RAD)
        {
            return (x - x0) * Math.Cos(angle_RAD) + (y - y0) * Math.Sin(angle_RAD);
        }
        /// <summary>
        /// With an angle of 90 degrees and zero offset, the main-axis point (0, -1) maps back to
        /// (1, 0), the inverse of the forward example.
        /// </summary>
        private double GetXonStandardAxis(double x, double y, double angle_RAD)
        {
            return x * Math.Cos(angle_RAD) - y * Math.Sin(angle_RAD) + x0;
        }
        private double GetYonMainAxis(double x, double y, double angle_RAD)
        {
            return -(x - x0) * Math.Sin(angle_RAD) + (y - y0) * Math.Cos(angle_RAD);
        }
        private double GetYonStandardAxis(double x, double y, double angle_RAD)
        {
            return x * Math.Sin(angle_RAD) + y * Math.Cos(angle_RAD) + y0;
        }

        #endregion
    }
}
