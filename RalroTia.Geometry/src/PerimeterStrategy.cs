/*
 * Builds drawable plan geometry for the control perimeters of the current model. Create asks the
 * perimeter service for u1, u0 or u1Star, depending on the design code and the display flags. It
 * then appends the outer perimeter taken from whichever results type the calculation service
 * currently holds. AddGeometryPerimeter turns each perimeter's sections into polylines: straight
 * sections become two points and arcs become sampled points. A null perimeter is skipped, so a
 * missing result just draws nothing.
 */
using SellaVia.Math;

using RalroTia.Contracts;
using RalroTia.Contracts.Results;
using RalroTia.Services;

using System;
using System.Linq;

namespace RalroTia.Geometry
{
    internal class PerimeterStrategy : PerimeterBaseStrategy
    {
        public PerimeterStrategy(IGeometryModel geometryModel, IPerimeterService perimeterService, ICalculationService calculationService) : base(geometryModel, perimeterService, calculationService)
        {
        }

        public override IPerimeterPlanGeometry Create()
        {
            var geometry = new PerimeterPlanGeometry();

            // u1 is drawn for every design code except EC2UK with ShowU1Star set; in that case
            // u1Star is drawn in its place further down.
            if (!ShowU1Star || m_GeometryModel.DesignCode != EDesignCode.EC2UK)
            {
                IPerimeter u1 = m_PerimeterService.Get_u1(m_GeometryModel, m_GeometryModel.ls_u1, true, true);
                AddGeometryPerimeter(geometry, u1, EIdentifier.u1);
            }

            if (m_GeometryModel.DesignCode == EDesignCode.EC2UK && ShowU0)
            {
                IPerimeter u0 = m_PerimeterService.Get_u0(m_GeometryModel);
                AddGeometryPerimeter(geometry, u0, EIdentifier.u0);
            }

            if (m_GeometryModel.DesignCode == EDesignCode.EC2UK && ShowU1Star)
            {
                IPerimeter ustar = m_PerimeterService.Get_u1Star(m_GeometryModel, m_GeometryModel.ls_u1, true);
                AddGeometryPerimeter(geometry, ustar, EIdentifier.u1Star);
            }

            var uout = geometry.Perimeters.Where(n => n.ID == EIdentifier.uOut).FirstOrDefault();

            // remove previously added outer perimeter_u3
            // Outer perimeter is different for each combination
            if (uout != null)
            {
                geometry.Perimeters.Remove(uout);
            }

            // EC2
            if (m_CalculationService?.Results as IEC2Results != null)
            {
                var results = m_CalculationService?.Results as IEC2Results;
                AddGeometryPerimeter(geometry, results.u_out, EIdentifier.uOut);
            }
            // AS3600
            else if (m_CalculationService?.Results as IAS3600Results != null)
            {
                var results = m_CalculationService?.Results as IAS3600Results;
                AddGeometryPerimeter(geometry, results.u_out, EIdentifier.uOut);
            }
            // ACI318
            else if (m_CalculationService?.Results as IACI318Results != null)
            {
                var results = m_CalculationService?.Results as IACI318Results;
                AddGeometryPerimeter(geometry, results.u_out, EIdentifier.uOut);
            }

            return geometry;
        }

        /// <summary>
        /// The entry is added to geo before its lines are filled. Each section becomes its own
        /// polyline, so sections are not joined into one line, and a section of any other type adds
        /// an empty polyline.
        /// </summary>
        private void AddGeometryPerimeter(IPerimeterPlanGeometry geo, IPerimeter perimeter, EIdentifier id)
        {
            if (perimeter == null)
            {
                return;
            }

            var pgeo = new PerimeterGeometry
            {
                ID = id
            };

            geo.Perimeters.Add(pgeo);

            foreach (var section in perimeter.Sections)
            {
                var line = new Polyline();

                if (section is ILineSection)
                {
                    var lsec = section as ILineSection;

                    line.Points.Add(new Vector2D(lsec.StartVector));
                    line.Points.Add(new Vector2D(lsec.EndVector));
                }
                else if (section is IArcSection)
                {
                    var asec = section as IArcSection;

                    // For example, a 90 degree arc gives count 22 (22.5 truncated) and a step of
                    // about 4.09, so 23 points. Any arc under 12 degrees still gets count 2, which
                    // gives three points.
                    var count = Math.Max(2, (int)(asec.Angle / 4.0)); // sections per every 4 Deg
                    var inter = asec.Angle / count;

                    // Using <= includes both ends, so the last point is the start rotated by the
                    // full Angle.
                    for (var i = 0; i <= count; i++)
                    {
                        // Each point is rotated from StartVector by the cumulative angle rather
                        // than from the previous point.
                        var vector = new Vector2D(asec.StartVector);
                        vector.RotateAt(i * inter, asec.CenterVector);

                        line.Points.Add(vector);
                    }
                }

                pgeo.Lines.Add(line);
            }
        }

    }
}
