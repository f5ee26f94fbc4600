/*
 * Builds plan geometry for a wall-end column: a Wallthickness by LengthOfInfluence rectangle, two
 * 200-long help-line stubs at one end, size dimensions and edge-distance dimensions. The help
 * lines are laid out for a wall running along y and then rotated by the edge directions. The
 * contour is instead laid along x whenever EdgeY is present. ColumnBaseStrategy.Create mirrors
 * only the dimension lines afterwards.
 */
using System;
using System.Linq;
using SellaVia.Math;

namespace RalroTia.Geometry
{
    using System.Windows;
    using System.Windows.Media;
    using RalroTia.Contracts;

    class ColumnWallendStrategy : ColumnBaseStrategy
    {
        public ColumnWallendStrategy(IGeometryModel geometryModel) : base(geometryModel) { }

        protected override IColumnPlanGeometry CreateGeometry()
        {
            IColumnWallendModel model = this.m_GeometryModel as IColumnWallendModel;
            ColumnPlanGeometry geo = new ColumnPlanGeometry();
            if(model == null)
            { return null; }

            // Wallthickness 200 and LengthOfInfluence 1000 give x = 100 and y = 500, so the stubs
            // rise from (-100,500) and (100,500) to y = 700.
            double x = model.Wallthickness / 2;
            double y = model.LengthOfInfluence / 2;

            Polyline helpline = new Polyline();
            helpline.Points.Add(new Vector2D(-x, y));
            helpline.Points.Add(new Vector2D(-x, y + 200));
            geo.HelpLines.Add(helpline);
            helpline = new Polyline();
            helpline.Points.Add(new Vector2D(x, y));
            helpline.Points.Add(new Vector2D(x, y + 200));
            geo.HelpLines.Add(helpline);

            // Edge priority: a Negative EdgeX wins and gives 180. Otherwise EdgeY gives 90 for
            // Negative and -90 for Positive. Only the help lines are rotated.
            double rotateAngle = 0;
            if(model.EdgeX != null && model.EdgeX.Direction == EMathDirection.Negative)
            {
                rotateAngle = 180;
            }
            else if(model.EdgeY != null && model.EdgeY.Direction == EMathDirection.Negative)
            {
                rotateAngle = 90;
            }
            else if(model.EdgeY != null && model.EdgeY.Direction == EMathDirection.Positive)
            {
                rotateAngle = -90;
            }

            // A 180 turn maps (-100, 500) to (100, -500), which moves the stubs to the opposite
            // end.
            if(rotateAngle != 0)
            {
                foreach(Polyline line in geo.HelpLines)
                {
                    foreach(Vector2D v in line.Points)
                    {
                        v.Rotate(rotateAngle);
                    }
                }
            }

            Polygon contour = new Polygon();
            // With EdgeY present the halves swap, so the same sizes give corners (-500,-100),
            // (500,-100), (500,100), (-500,100). Without EdgeY the long side stays along y.
            if(model.EdgeY != null)
            {
                x = model.LengthOfInfluence / 2;
                y = model.Wallthickness / 2;
            }
            contour.Points.Add(new Vector2D(-x, -y));
            contour.Points.Add(new Vector2D(x, -y));
            contour.Points.Add(new Vector2D(x, y));
            contour.Points.Add(new Vector2D(-x, y));
            geo.Contour = contour;

            DimensionLine dim = new DimensionLine(EIdentifier.ColumnWidth);
            dim.Start = new Vector2D(contour.Points[0]);
            dim.End = new Vector2D(contour.Points[1]);
            dim.Distance = 100;
            dim.IsEditable = true;
            geo.DimensionLines.Add(dim);

            // Edge 1→2 is the side along y. It is locked when IsAutoEffectiveLength is set,
            // whichever way the rectangle was laid.
            dim = new DimensionLine(EIdentifier.ColumnHeight);
            dim.Start = new Vector2D(contour.Points[1]);
            dim.End = new Vector2D(contour.Points[2]);
            dim.Distance = 100;
            dim.IsEditable = !m_GeometryModel.IsAutoEffectiveLength;
            geo.DimensionLines.Add(dim);

            if(model.EdgeY != null)
            {
                dim = new DimensionLine(EIdentifier.EdgeDistanceHorizontal);
                dim.Start = new Vector2D(contour.Points[0]);
                dim.End = new Vector2D(contour.Points[0]);
                // The start moves r in -x from corner 0 whatever the sign of r, so r = 50 gives a
                // 50-long line.
                dim.Start.Translate(-model.EdgeY.r, 0);
                dim.Distance = 100;
                dim.IsEditable = true;
                geo.DimensionLines.Add(dim);
            }
            if(model.EdgeX != null)
            {
                dim = new DimensionLine(EIdentifier.EdgeDistanceVertical);
                dim.Start = new Vector2D(contour.Points[2]);
                dim.End = new Vector2D(contour.Points[2]);
                // The end moves r in +y from corner 2. For example, r = 80 with EdgeY present
                // gives (500,100) to (500,180).
                dim.End.Translate(0, model.EdgeX.r);
                dim.Distance = 100;
                dim.IsEditable = true;
                geo.DimensionLines.Add(dim);
            }

            return geo;
        }
    }
}
