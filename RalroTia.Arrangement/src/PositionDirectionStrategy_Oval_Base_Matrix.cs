/*
 * Shared base for matrix-driven oval column strategies: it holds the 3×3 count matrix that
 * subclasses fill and the model cast to the matrix arrangement interface.
 * CreatePositionAndDirectionFromTangente maps a line to a GapPoint where the line meets the column
 * outline, choosing a circle, portrait or landscape test by comparing x and y.
 * CreateGrapPointForOpenings appends positions generated from the model's openings to a caller's
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;

namespace RalroTia.Arrangement
{
    internal abstract class PositionDirectionStrategy_Oval_Base_Matrix : PositionDirectionStrategy_Oval_Base
    {
        /// <summary>
        /// Not set here; subclass constructors fill it, after this base constructor has set
        /// matrixArrangementModel.
        /// </summary>
        protected int[,] arrangementMatrix;
        protected Contracts.IEC2MatrixArrangementModel matrixArrangementModel;

        public PositionDirectionStrategy_Oval_Base_Matrix(Contracts.IArrangementModel model, double angle, int secondaryRailCount) : base(model, angle, secondaryRailCount)
        {
            // The "as" cast yields null when the model does not implement the matrix interface;
            // subclasses read OrthoMatrix and the anchor data from it.
            matrixArrangementModel = m_ArrangementModel as Contracts.IEC2MatrixArrangementModel;
        }

        protected double minAxialdistanceOfRailFromEdge = 50.0D;
        protected double bL = ArrangementElementsThickOfHexLinesInMM;

        protected override PositionAndDirection CreatePositionAndDirectionFromTangente(Contracts.ILineSection line)
        {
            var column = (m_model as Contracts.IColumnOvalModel);
            // x and y equal within 0.001 are treated as a plain circle.
            if (Math.Abs(column.x - column.y) < 0.001)
            {
                return CreatePositionAndDirectionFromTangenteForCircle(line);
            }

            // dY is the end-arc radius and dX the offset of each arc centre from the middle, for
            // the landscape case.
            double dY = column.y / 2;
            double dX = (column.x - column.y) / 2;
            if (column.x < column.y)
            {
                return CreatePositionAndDirectionFromTangente_90DEG(line);
            }

            // Landscape outline, tested in order: right arc (range 270..90, wrapping through 0),
            // top edge, left arc, bottom edge. The first hit is returned as a GapPoint carrying
            // the line's direction angle, and null means no part was crossed.
            Vector2D result = VectorGeo.IntersectionLineCircle(new Vector2D(dX, 0.0D), dY, line.StartVector, line.EndVector, 270.0D, 90.0D, true);
            if (result != null)
            {
                return new PositionAndDirection(result, ((Vector2D)line.DirectionVector).Angle)
                {
                    IsTypeOf = Contracts.EPositionAndDirection.GapPoint,
                };
            }

            Vector2D p1 = new Vector2D(dX, dY);
            Vector2D p2 = new Vector2D(-dX, dY);
            result = VectorGeo.IntersectionLineLine(p1, p2, line.StartVector, line.EndVector, true, true);
            if (result != null)
            {
                return new PositionAndDirection(result, ((Vector2D)line.DirectionVector).Angle)
                {
                    IsTypeOf = Contracts.EPositionAndDirection.GapPoint,
                };
            }

            result = VectorGeo.IntersectionLineCircle(new Vector2D(-dX, 0.0D), dY, line.StartVector, line.EndVector, 90, 270, true);
            if (result != null)
            {
                return new PositionAndDirection(result, ((Vector2D)line.DirectionVector).Angle)
                {
                    IsTypeOf = Contracts.EPositionAndDirection.GapPoint,
                };
            }

            p1 = new Vector2D(-dX, -dY);
            p2 = new Vector2D(dX, -dY);
            result = VectorGeo.IntersectionLineLine(p1, p2, line.StartVector, line.EndVector, true, true);
            if (result != null)
            {
                return new PositionAndDirection(result, ((Vector2D)line.DirectionVector).Angle)
                {
                    IsTypeOf = Contracts.EPositionAndDirection.GapPoint,
                };
            }
            return null;
        }

        /// <summary>
        /// Portrait outline: vertical straight sides at x=±r1 and arcs centred at (0,±rw_y), tested
        /// in the order right edge, top arc (0..180), left edge, bottom arc (180..360). Example
        /// x=200, y=600: r1=100, rw_y=200.
        /// </summary>
        private PositionAndDirection CreatePositionAndDirectionFromTangente_90DEG(Contracts.ILineSection line)
        {
            Contracts.IColumnOvalModel column = m_model as Contracts.IColumnOvalModel;
            double r1 = column.x / 2;
            double rw_y = (column.y - column.x) / 2;
            Vector2D p1 = new Vector2D(r1, -rw_y);
            Vector2D p2 = new Vector2D(r1, rw_y);
            Vector2D result = VectorGeo.IntersectionLineLine(p1, p2, line.StartVector, line.EndVector, true, true);
            if (result != null)
            {
                return new PositionAndDirection(result, ((Vector2D)line.DirectionVector).Angle)
                {
                    IsTypeOf = Contracts.EPositionAndDirection.GapPoint,
                };
            }
            result = VectorGeo.IntersectionLineCircle(new Vector2D(0.0D, rw_y), r1, line.StartVector, line.EndVector, 0.0D, 180.0D, true);
            if (result != null)
            {
                return new PositionAndDirection(result, ((Vector2D)line.DirectionVector).Angle)
                {
                    IsTypeOf = Contracts.EPositionAndDirection.GapPoint,
                };
            }
            p1 = new Vector2D(-r1, rw_y);
            p2 = new Vector2D(-r1, -rw_y);
            result = VectorGeo.IntersectionLineLine(p1, p2, line.StartVector, line.EndVector, true, true);
            if (result != null)
            {
                return new PositionAndDirection(result, ((Vector2D)line.DirectionVector).Angle)
                {
                    IsTypeOf = Contracts.EPositionAndDirection.GapPoint,
                };
            }
            result = VectorGeo.IntersectionLineCircle(new Vector2D(0.0D, -rw_y), r1, line.StartVector, line.EndVector, 180.0D, 360.0D, true);
            if (result != null)
            {
                return new PositionAndDirection(result, ((Vector2D)line.DirectionVector).Angle)
                {
                    IsTypeOf = Contracts.EPositionAndDirection.GapPoint,
                };
            }
            return null;
        }

        /// <summary>
        /// Uses only the line's direction, not its position. The result is the point at radius x/2
        /// along that angle, e.g. x=400 gives a point 200 from the centre.
        /// </summary>
        private PositionAndDirection CreatePositionAndDirectionFromTangenteForCircle(Contracts.ILineSection line)
        {
            Contracts.IColumnOvalModel oval = m_model as Contracts.IColumnOvalModel;
            var v1 = new Vector2D(oval.x / 2, 0);
            v1.Rotate(((Vector2D)line.DirectionVector).Angle);
            return new PositionAndDirection(v1, ((Vector2D)line.DirectionVector).Angle)
            {
                IsTypeOf = Contracts.EPositionAndDirection.GapPoint,
            };

        }

        /// <summary>
        /// Anlegen des Grapppunkte  von den Öffnungen (SC4 / EMU)
        /// </summary>
        protected virtual void CreateGrapPointForOpenings(List<Contracts.IPositionAndDirection> list)
        {
            // Adds nothing when there are no openings or the generator returns none; otherwise the
            // results are appended to the caller's list in place.
            if (m_model.Openings.Count > 0)
            {
                var l1 = CreatePositionAndDirectionFromOpenings();
                if (l1.Count() > 0)
                {
                    list.AddRange(l1);
                }
            }
        }
    }
}
