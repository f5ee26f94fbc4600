/*
 * Builds the rail and gap-point positions around a rectangular column for matrix-type anchor
 * arrangements. Each corner method reads a rail count from a corner cell of arrangementMatrix and
 * fans that many rails out of the column corner at even angles. Between each neighbouring pair it
 * calls InsertSecondaryRails, which adds extra rails where the utility reports the anchor spacing
 * as too wide. All methods append to the caller's list, and the corner methods look up edge rails
 * already in it, so those rails must be added first.
 */
using FentaVan.Extensions;
using RalroTia.Contracts;
using SellaVia.Math;
using System;
using System.Collections.Generic;
using System.Linq;


namespace RalroTia.Arrangement
{
    /// <inheritdoc />
    /// <seealso cref="RalroTia.Arrangement.PositionDirectionStrategy_Rectangular_Base_Radial" />
    internal abstract class PositionDirectionStrategy_Rectangular_Base_Matrix_Radial : PositionDirectionStrategy_Rectangular_Base_Radial
    {
        /// <summary>
        /// Only the corner cells [0,0], [0,2], [2,0] and [2,2] are read here, each giving the
        /// number of angled rails at that corner, zero meaning none; it is not assigned in this
        /// class, so it must be filled before any corner method runs.
        /// </summary>
        protected int[,] arrangementMatrix;
        protected IEC2MatrixArrangementModel matrixArrangementModel;

        protected double minAxialdistanceOfRailFromEdge = 50;
        protected double bL = ArrangementElementsThickOfHexLinesInMM;
        
        /// <inheritdoc />
        /// <summary>
        /// Initializes a new instance of the <see cref="PositionDirectionStrategy_Rectangular_Base_Matrix_Radial" /> class.
        /// </summary>
        public PositionDirectionStrategy_Rectangular_Base_Matrix_Radial(IArrangementModel  model,double angle,int secondaryRailCount) : base(model,angle, secondaryRailCount)
        {
            // The as cast leaves this null for other model types; SecondaryRailsCount then returns
            // 0, so no secondary rails are ever inserted.
            matrixArrangementModel = m_ArrangementModel as IEC2MatrixArrangementModel;
        }

        /// <summary>
        /// Each new rail starts at a base point between the two rail positions and points toward a
        /// matching point between the anchors at index firstAnchorWithSecondaryRail on those rails,
        /// so the rails fan across the gap; a null rail yields none.
        /// </summary>
        protected void InsertSecondaryRails(List<IPositionAndDirection> list, IPositionAndDirection preRail, 
            IPositionAndDirection currentRail, Vector2D edgePoint,  int subCategory = 0)
        {
            // This call must come before the index is read below: it updates
            // firstAnchorWithSecondaryRail, and a count above zero guarantees that index is
            // non-negative.
            int count = PositionDirectionStrategy_Utility_Matrix.SecondaryRailsCount(matrixArrangementModel, preRail, currentRail);
            if (count > 0)
            {
                Vector2D p1 = (Vector2D)preRail.Direction * matrixArrangementModel.AnchorDistancesToColumn[matrixArrangementModel.firstAnchorWithSecondaryRail] + preRail.Position;
                Vector2D p2 = (Vector2D)currentRail.Direction * matrixArrangementModel.AnchorDistancesToColumn[matrixArrangementModel.firstAnchorWithSecondaryRail];
                p2 += currentRail.Position;
                var posl = VectorGeo.EvenDistributionBetWeenVectors(p1, p2, count);
                List<SellaVia.Math.Vector2D> posl1;
                // Rails that share a start point, as corner rails sharing the column corner do,
                // leave no segment to spread bases along, so every base is put at edgePoint.
                if ((preRail.Position - currentRail.Position).Length < 0.01)
                {
                    posl1 = posl.Select(n => new Vector2D(edgePoint)).ToList();
                }
                else {
                    posl1 = VectorGeo.EvenDistributionBetWeenVectors(preRail.Position, currentRail.Position, count);
                }
                // posl and posl1 are built from the same count, so index i pairs each base with
                // its anchor-side point, and the rail's angle runs from base to that point.
                for (int i = 0; i < posl.Count; i++)
                {
                    double angle = (posl[i] - posl1[i]).AngleMod360;
                    var pna = new PositionAndDirection(posl1[i], angle) { IsTypeOf = EPositionAndDirection.SecondaryRail,SubCategory=subCategory };
                    list.Add(pna);
                }
            }

        }


        /// <summary>
        /// k:角度方向旋转90度方向；
        /// b:长度方向旋转0度方向；
        /// </summary>
        /// <param name="list"></param>
        protected virtual void AddConerElements_TopRight(List<IPositionAndDirection> list)
        {
            // Cell [0,2] holds the top-right count; for count = 2 the step a is 30, giving rails
            // at 30 and 60 degrees and leaving 0 and 90 degrees to the edge rails.
            var count = arrangementMatrix[0, 2];
            if (count == 0)
            {
                return;
            }
            var model = m_model as IColumnRectangleModel;
            var p1 = new Vector2D(model.x / 2, model.y / 2);

            //角度摆放
            var a = 90.0 / (count + 1);

            var eps = 10;
            // n1 is the topmost rail facing +X near the right face and n2 the rightmost rail
            // facing +Y near the top face, each within 10 of the face; when one is null, that gap
            // gets no secondary rails.
            var n1 = list.Where(n => n.Position.X > model.x / 2 - eps && (n.Direction as Vector2D).X > 0 && Math.Abs((n.Direction as Vector2D).Y) < 0.001).OrderByDescending(n => n.Position.Y).FirstOrDefault();
            var n2 = list.Where(n => n.Position.Y > model.y / 2 - eps && Math.Abs((n.Direction as Vector2D).X) < 0.001 && (n.Direction as Vector2D).Y > 0).OrderByDescending(n => n.Position.X).FirstOrDefault();
            //k方向
            for (int i = 1; i <= count; i++)
            {
                var p = new PositionAndDirection(new Vector2D(p1), a * i);
                list.Add(p);
                // Each corner rail is appended first, then the gap behind it is filled, and it
                // becomes the previous rail, so gaps are filled in order from the 0 degree side to
                // the 90 degree side.
                InsertSecondaryRails(list, n1, p, p1);
                n1 = p;
            }
            //处理k方向上的次轨
            InsertSecondaryRails(list, n1, n2, p1);
        }

        protected virtual void AddConerElements_TopLeft(List<IPositionAndDirection> list)
        {
            // The same sweep turned by 90 degrees, running from 90 plus a toward 180: it starts at
            // the leftmost rail facing +Y near the top face and ends at the highest rail facing
            // -X.
            var count = arrangementMatrix[0, 0];
            if (count == 0)
            {
                return;
            }
            var model = m_model as IColumnRectangleModel;
            var p1 = new Vector2D(-model.x / 2, model.y / 2);

            //角度摆放
            var a = 90.0 / (count + 1);

            var eps = 10;
            var n1 = list.Where(n => n.Position.Y > model.y / 2 - eps && Math.Abs((n.Direction as Vector2D).X) < 0.001 && (n.Direction as Vector2D).Y > 0).OrderBy(n => n.Position.X).FirstOrDefault();
            var n2 = list.Where(n => n.Position.X < model.x / 2 + eps && (n.Direction as Vector2D).X < 0 && Math.Abs((n.Direction as Vector2D).Y) < 0.001).OrderByDescending(n => n.Position.Y).FirstOrDefault();
            //k方向
            for (int i = 1; i <= count; i++)
            {
                var p = new PositionAndDirection(p1, 90 + a * i);
                list.Add(p);
                InsertSecondaryRails(list, n1, p, p1);
                n1 = p;
            }
            //处理k方向上的次轨
            InsertSecondaryRails(list, n1, n2, p1);
        }

        protected virtual void AddConerElements_BottomLeft(List<IPositionAndDirection> list)
        {
            // Angles run from 180 plus a toward 270, from the lowest rail facing -X near the left
            // face to the leftmost rail facing -Y near the bottom face.
            var count = arrangementMatrix[2, 0];
            if (count == 0)
            {
                return;
            }
            var model = m_model as IColumnRectangleModel;
            var p1 = new Vector2D(-model.x / 2, -model.y / 2);

            //角度摆放
            var a = 90.0 / (count + 1);

            var eps = 10;
            var n1 = list.Where(n => n.Position.X < -model.x / 2 + eps && (n.Direction as Vector2D).X < 0 && Math.Abs((n.Direction as Vector2D).Y) < 0.001).OrderBy(n => n.Position.Y).FirstOrDefault();
            var n2 = list.Where(n => n.Position.Y < -model.y / 2 + eps && Math.Abs((n.Direction as Vector2D).X) < 0.001 && (n.Direction as Vector2D).Y < 0).OrderBy(n => n.Position.X).FirstOrDefault();
            //k方向
            for (int i = 1; i <= count; i++)
            {
                var p = new PositionAndDirection(p1, 180 + a * i);
                list.Add(p);
                InsertSecondaryRails(list, n1, p, p1);
                n1 = p;
            }
            //处理k方向上的次轨
            InsertSecondaryRails(list, n1, n2, p1);
        }


        protected virtual void AddConerElements_BottomRight(List<IPositionAndDirection> list)
        {
            // Angles run from 270 plus a toward 360, from the rightmost rail facing -Y near the
            // bottom face to the lowest rail facing +X near the right face.
            var count = arrangementMatrix[2, 2];
            if (count == 0)
            {
                return;
            }
            var model = m_model as IColumnRectangleModel;
            var p1 = new Vector2D(model.x / 2, -model.y / 2);

            //角度摆放
            var a = 90.0 / (count + 1);

            var eps = 10;
            var n1 = list.Where(n => n.Position.Y < -model.y / 2 + eps && Math.Abs((n.Direction as Vector2D).X) < 0.001 && (n.Direction as Vector2D).Y < 0).OrderByDescending(n => n.Position.X).FirstOrDefault();
            var n2 = list.Where(n => n.Position.X > model.x / 2 - eps && (n.Direction as Vector2D).X > 0 && Math.Abs((n.Direction as Vector2D).Y) < 0.001).OrderBy(n => n.Position.Y).FirstOrDefault();
            //k方向
            for (int i = 1; i <= count; i++)
            {
                var p = new PositionAndDirection(p1, 270 + a * i);
                list.Add(p);
                InsertSecondaryRails(list, n1, p, p1);
                n1 = p;
            }
            //处理k方向上的次轨
            InsertSecondaryRails(list, n1, n2, p1);
        }


        /// <summary>
        /// 在柱边创建抓取点，并可选地为开孔创建抓取点。
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="rightTop">if set to <c>true</c> [right top].</param>
        /// <param name="leftTop">if set to <c>true</c> [left top].</param>
        /// <param name="leftBottom">if set to <c>true</c> [left bottom].</param>
        /// <param name="rightBottom">if set to <c>true</c> [right bottom].</param>
        protected virtual void CreateGrapPoint(List<IPositionAndDirection> list, bool rightTop, bool leftTop, bool leftBottom, bool rightBottom, bool withGrapPointsForOpenings)
        {
            var model = m_model as IColumnRectangleModel;
            //柱的半宽度
            var px = model.x / 2;
            //柱的半高度
            var py = model.y / 2;
            //牛腿的宽度
            var x = Math.Abs(model.x - model.x1);
            //牛腿的高度
            var y = Math.Abs(model.y - model.y1);


            // A face gets its pair of points when either bordering corner flag is set and its size
            // difference exceeds 0.0001; for x = 600 and x1 = 400 the top face gets (100, py) and
            // (-100, py), both facing 90 degrees.
            var haveX = x > 0.0001;
            var haveY = y > 0.0001;

            if (haveX && (rightTop || leftTop))
            {
                list.Add(new PositionAndDirection(new Vector2D(x / 2, py), 90) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(-x / 2, py), 90) { IsTypeOf = EPositionAndDirection.GapPoint });
            }
            if (haveY && (leftTop || leftBottom))
            {
                list.Add(new PositionAndDirection(new Vector2D(-px, y / 2), 180) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(-px, -y / 2), 180) { IsTypeOf = EPositionAndDirection.GapPoint });
            }
            if (haveX && (leftBottom || rightBottom))
            {
                list.Add(new PositionAndDirection(new Vector2D(-x / 2, -py), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(x / 2, -py), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
            }
            if (haveY && (rightBottom || rightTop))
            {
                // Each pair faces outward from its face: 90 for the top, 180 for the left, 270 for
                // the bottom and 0 for the right.
                list.Add(new PositionAndDirection(new Vector2D(px, -y / 2), 0) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(px, y / 2), 0) { IsTypeOf = EPositionAndDirection.GapPoint });
            }

            if (withGrapPointsForOpenings)
            {
                CreateGrapPointForOpenings(list);

            }
        }

        /// <summary>
        /// 为孔创建
        /// </summary>
        /// <param name="list">The list.</param>
        protected virtual void CreateGrapPointForOpenings(List<IPositionAndDirection> list)
        {

            // With no openings nothing is generated; otherwise the points built from the openings
            // are added only if there are any.
            if (m_model.Openings.Count > 0)
            {
                var t = CreatePositionAndDirectionFromOpenings();
                if (t.Count() > 0)
                {
                    list.AddRange(t);
                }
            }
        }
    }

}
