/*
 * Builds anchor positions for a rectangular column beside a single straight edge by computing the
 * top-edge layout and turning it for the other three sides. The bottom layout is a half turn of
 * the top one. For left and right, the code first swaps the paired x and y values on the shared
 * rectangle and arrangement models so that the side edge looks like a top edge. It then builds the
 * top layout, restores the swapped values, and rotates the result a quarter turn one way or the
 * other.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Arrangement
{
    class PositionDirectionStrategy_RectangularEdge_Cruciform_AUS : PositionDirectionStrategy_Base_Cruciform_AUS
    {
        public PositionDirectionStrategy_RectangularEdge_Cruciform_AUS(IArrangementModel model) : base(model)
        {

        }

        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {

            if (m_model == null || m_model.InnerPerimeterAdditionalProperties.EdgeType != EColumnLocation.Edge)
                return null;
            // Only one edge may be set: EdgeX alone picks top or bottom by its sign, and EdgeY
            // alone picks right or left; both set or both null returns null.
            if (m_model.InnerPerimeterAdditionalProperties.EdgeX != null && m_model.InnerPerimeterAdditionalProperties.EdgeY == null && m_model.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_EdgeTop();
            }
            else if (m_model.InnerPerimeterAdditionalProperties.EdgeX != null && m_model.InnerPerimeterAdditionalProperties.EdgeY == null && m_model.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
            {

                return CreatePositionAndDirection_EdgeBottom();
            }
            else if (m_model.InnerPerimeterAdditionalProperties.EdgeY != null && m_model.InnerPerimeterAdditionalProperties.EdgeX == null && m_model.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
            {

                return CreatePositionAndDirection_EdgeLeft();
            }
            else if (m_model.InnerPerimeterAdditionalProperties.EdgeY != null && m_model.InnerPerimeterAdditionalProperties.EdgeX == null && m_model.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
            {

                return CreatePositionAndDirection_EdgeRight();
            }
            return null;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeTop()
        {
            List<IPositionAndDirection> list = new List<IPositionAndDirection>();
            double x = (this.arrangementModel.nx - 1) * this.arrangementModel.srX / 2;
            double y = this.m_model.ColumnBounds.Height / 2;
            // The row facing 90 at +Height/2 lies between the column and the edge, so it is
            // emitted only when maxAnchorCountToEdgeX exceeds 1, and each point then carries that
            // count and IsBetweenEdgeAndColumn; the opposite row facing 270 is always emitted.
            if (this.arrangementModel.maxAnchorCountToEdgeX > 1)
            {
                for (int i = 0; i < this.arrangementModel.nx; i++)
                {
                    list.Add(new PositionAndDirection(new SellaVia.Math.Vector2D(x - this.arrangementModel.srX * i, y), 90) { maxAnchorCount = arrangementModel.maxAnchorCountToEdgeX, IsBetweenEdgeAndColumn = true });
                }
            }
            for (int i = 0; i < this.arrangementModel.nx; i++)
            {
                list.Add(new PositionAndDirection(new SellaVia.Math.Vector2D(x - this.arrangementModel.srX * i, -y), 270));
            }

            x = this.m_model.ColumnBounds.Width / 2;
            // The side columns are centred and then shifted by half of offsetY toward -y: for ny =
            // 3, srY = 80 and offsetY = 40, y = 60 and the points fall at 60, -20 and -100.
            y = (this.arrangementModel.ny - 1) * this.arrangementModel.srY / 2 - this.arrangementModel.offsetY / 2;
            for ( int i = 0; i < this.arrangementModel.ny; i++)
            {
                list.Add(new PositionAndDirection(new SellaVia.Math.Vector2D(x, y - this.arrangementModel.srY * i), 0));
                list.Add(new PositionAndDirection(new SellaVia.Math.Vector2D(-x, y - this.arrangementModel.srY * i), 180));
            }
            CreateGrapPoint(list);
            list.Sort();
            return list;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeBottom()
        {
            List<IPositionAndDirection> list = CreatePositionAndDirection_EdgeTop();

            // (-1, 0, 0, -1) maps (x, y) to (-x, -y), a half turn that moves the top layout's edge
            // row to the bottom.
            Matrix matrix = new Matrix(-1, 0,
                                        0, -1,
                                        0,  0);

            if (list == null)
                return null;

            foreach (IPositionAndDirection item in list)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }

            list.Sort();
            return list;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeLeft()
        {
            // Requires m_model to implement IColumnRectangleModel; otherwise the as-cast gives
            // null and the next line throws.
            IColumnRectangleModel rectModel = m_model as IColumnRectangleModel;
            IEdgeModel temp = rectModel.EdgeY;
            // The edge held in EdgeY moves into EdgeX and EdgeY is cleared, and the paired x/y
            // fields below are swapped, so the top builder treats this side edge as the top one.
            rectModel.EdgeX = temp;
            rectModel.EdgeY = null;
            double x_temp = rectModel.x;
            double x1_temp = rectModel.x1;
            rectModel.x = rectModel.y;
            rectModel.x1 = rectModel.y1;
            rectModel.y = x_temp;
            rectModel.y1 = x1_temp;
            int temp1 = arrangementModel.nx;
            arrangementModel.nx = arrangementModel.ny;
            arrangementModel.ny = temp1;
            double temp2 = arrangementModel.srX;
            arrangementModel.srX = arrangementModel.srY;
            arrangementModel.srY = temp2;
            double temp3 = arrangementModel.offsetX;
            arrangementModel.offsetX = arrangementModel.offsetY;
            arrangementModel.offsetY = temp3;
            int temp4 = arrangementModel.maxAnchorCountToEdgeX;
            arrangementModel.maxAnchorCountToEdgeX = arrangementModel.maxAnchorCountToEdgeY;
            arrangementModel.maxAnchorCountToEdgeY = temp4;


            List <IPositionAndDirection> list = CreatePositionAndDirection_EdgeTop();

            // Restoration reads each swapped field before overwriting it: ny takes back its own
            // value from nx, where it sat during the build, and only then does nx get temp1; srY,
            // offsetY and the anchor counts follow the same order.
            rectModel.EdgeX = null;
            rectModel.EdgeY = temp;
            rectModel.y = rectModel.x;
            rectModel.y1 = rectModel.x1;
            rectModel.x = x_temp;
            rectModel.x1 = x1_temp;
            arrangementModel.ny = arrangementModel.nx;
            arrangementModel.nx = temp1;
            arrangementModel.srY = arrangementModel.srX;
            arrangementModel.srX = temp2;
            arrangementModel.offsetY = arrangementModel.offsetX;
            arrangementModel.offsetX = temp3;
            arrangementModel.maxAnchorCountToEdgeY = arrangementModel.maxAnchorCountToEdgeX;
            arrangementModel.maxAnchorCountToEdgeX = temp4;
            // Matrix.Rotate(90) on the identity gives M11 = 0, M12 = 1, M21 = -1, M22 = 0, which
            // maps (x, y) to (-y, x), so the edge row built at +y is carried to -x.
            Matrix matrix = Matrix.Identity;
            matrix.Rotate(90);

            if (list == null)
                return null;
            foreach (IPositionAndDirection item in list)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }

            list.Sort();
            return list;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeRight()
        {


            IColumnRectangleModel rectModel = m_model as IColumnRectangleModel;
            IEdgeModel temp = rectModel.EdgeY;
            rectModel.EdgeX = temp;
            rectModel.EdgeY = null;
            double x_temp = rectModel.x;
            double x1_temp = rectModel.x1;
            rectModel.x = rectModel.y;
            rectModel.x1 = rectModel.y1;
            rectModel.y = x_temp;
            rectModel.y1 = x1_temp;

            int temp1 = arrangementModel.nx;
            arrangementModel.nx = arrangementModel.ny;
            arrangementModel.ny = temp1;
            double temp2 = arrangementModel.srX;
            arrangementModel.srX = arrangementModel.srY;
            arrangementModel.srY = temp2;
            double temp3 = arrangementModel.offsetX;
            arrangementModel.offsetX = arrangementModel.offsetY;
            arrangementModel.offsetY = temp3;

            int temp4 = arrangementModel.maxAnchorCountToEdgeX;
            arrangementModel.maxAnchorCountToEdgeX = arrangementModel.maxAnchorCountToEdgeY;
            arrangementModel.maxAnchorCountToEdgeY = temp4;

            
            List<IPositionAndDirection> list = CreatePositionAndDirection_EdgeTop();

            rectModel.EdgeX = null;
            rectModel.EdgeY = temp;
            rectModel.y = rectModel.x;
            rectModel.y1 = rectModel.x1;
            rectModel.x = x_temp;
            rectModel.x1 = x1_temp;
            arrangementModel.ny = arrangementModel.nx;
            arrangementModel.nx = temp1;
            arrangementModel.srY = arrangementModel.srX;
            arrangementModel.srX = temp2;
            arrangementModel.offsetY = arrangementModel.offsetX;
            arrangementModel.offsetX = temp3;
            arrangementModel.maxAnchorCountToEdgeY = arrangementModel.maxAnchorCountToEdgeX;
            arrangementModel.maxAnchorCountToEdgeX = temp4;

            Matrix matrix = Matrix.Identity;
            matrix.Rotate(90);
            // A WPF product A * B applies A first, so this matrix negates and then rotates by 90:
            // (x, y) goes to (-x, -y) and then to (y, -x), which carries the edge row built at +y
            // to +x.
            matrix = new Matrix(-1, 0,
                                 0, -1,
                                 0, 0) * matrix;


            if (list == null)
                return null;
            foreach (IPositionAndDirection item in list)
            {
              
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }

            

            list.Sort();
            return list;

        }
        /// <summary>
        /// Adds gap points where the rectangle's x differs from x1, or its y from y1, by more than
        /// 0.0001; the local x1 and y1 are half of model.x and model.y, not model.x1 and model.y1.
        /// </summary>
        private void CreateGrapPoint (List<IPositionAndDirection> list)
        {
            IColumnRectangleModel model = m_model as IColumnRectangleModel;
            double x1 = (model.x) / 2;
            double y1 = (model.y) / 2;
            double kcx1 = Math.Abs(model.x - model.x1);
            double kcy1 = Math.Abs(model.y - model.y1);

              
            bool genGrapPointX1 = kcx1 > 0.0001;
            bool genGrapPointY1 = kcy1 > 0.0001;
            
            if (genGrapPointX1)
            {
                // Two points facing 270 on the -y face sit either side of the centre at half the
                // difference: for x = 400 and x1 = 300, kcx1 = 100 and they are placed at x = -50
                // and 50.
                list.Add(new PositionAndDirection(new Vector2D(-kcx1 / 2, -y1), 270) { IsTypeOf = EPositionAndDirection.GapPoint }); 
                list.Add(new PositionAndDirection(new Vector2D(kcx1 / 2, -y1), 270) { IsTypeOf = EPositionAndDirection.GapPoint }); 
            }
            if (genGrapPointY1)
            {
                // Four points, two facing 180 at -x1 and two facing 0 at +x1, each at y = ±kcy1/2.
                list.Add(new PositionAndDirection(new Vector2D(-x1, -kcy1 / 2), 180) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(-x1, kcy1 / 2), 180) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(x1, -kcy1 / 2), 0) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(x1, kcy1 / 2), 0) { IsTypeOf = EPositionAndDirection.GapPoint });
                
            }

            // The opening-derived points join the gap points here, so they are sorted together
            // with the anchors by the caller.
            if (m_model.Openings.Count > 0)
            {
                List<IPositionAndDirection> tempList = CreatePositionAndDirectionFromOpenings();
                if(tempList.Count() > 0)
                    list.AddRange(tempList);

            }
           
            
        }

    }
}
