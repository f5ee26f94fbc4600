/*
 * Draws one stud rail in plan as a contour polygon, a circle for each anchor and an optional
 * marking text, and lets the user drag the rail with the mouse. IsMouseOver hit-tests the
 * children, records the grab pose and highlights the contour. OnMouseMove asks the arrangement to
 * move or rotate the model rail, then shifts or turns the drawing by the change in the rail's
 * pose. release restores the colours and commits the final pose through the rail's Modify. The
 * calls must run in that order, because release uses the pose that IsMouseOver saved.
 */
using FentaVan.ViewGraphic;
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RalroTia.Graphic2D
{
    internal class PlanStudRail : vp_PartPicture, IDragable
    {
        /// <summary>
        /// The model rail and its arrangement, which carry out the actual moves; the drawing only
        /// mirrors their pose.
        /// </summary>
        private readonly IRail rail;
        private readonly IArrangement arrangement;
        /// <summary>
        /// Offset of the grab point from the rail position at grab time, in physical units, set in
        /// IsMouseOver.
        /// </summary>
        private double dx;
        private double dy;
        private UnitVector2D grabDirection;
        private Vector2D grabPosition = new Vector2D();

        /// <summary>
        /// Reused point that holds the rail position as the pivot passed to Drive, so no new point
        /// is made on each move.
        /// </summary>
        private vp_Point _instertPoint = new vp_Point();


        public PlanStudRail(vp_Viewport viewport, IRailPlanGeometry rail, bool markRails)
        {
            // The viewport is assigned here instead of being passed to a base constructor.
            Viewport = viewport;
            this.rail = rail.Rail;
            arrangement = rail.Arrangement;

            vp_Polygon polygon = new vp_Polygon();
            // The contour polygon is the first child added, so it is the one IsMouseOver and
            // release find as the first vp_Polygon in Collection.
            Add(polygon);

            // Rail types other than these three keep the polygon's default colours.
            switch (rail.IsTypeOf)
            {
                case EPositionAndDirection.MainRail:
                    polygon.LineColor = RalroTiaColor.MainRailLineColor;
                    polygon.FillColor = RalroTiaColor.MainRailFillColor;
                    break;
                case EPositionAndDirection.SecondaryRail:
                    polygon.LineColor = RalroTiaColor.SecondaryRailLineColor;
                    polygon.FillColor = RalroTiaColor.SecondaryRailFillColor;
                    break;
                case EPositionAndDirection.ConstructiveRail:
                    polygon.LineColor = RalroTiaColor.ConstructiveRailLineColor;
                    polygon.FillColor = RalroTiaColor.ConstructiveRailFillColor;
                    break;
            }

            foreach (var vector in rail.Contour.Points) 
                polygon.NewPoint(vector.X, vector.Y);

            foreach (var vector in rail.AnchorPositions)
            {
                // Dornmarkierung
                vp_Circle vp_Circle = new vp_Circle();
                Add(vp_Circle);
                vp_Circle.LineColor = RalroTiaColor.AnchorLineColor;
                vp_Circle.FillColor = RalroTiaColor.AnchorFillColor;
                // The radius is half of AnchorDiameter; each anchor position becomes one circle.
                vp_Circle.SetValue(vector.X, vector.Y, rail.AnchorDiameter / 2.0);
            }

            if (markRails)
            {
                vp_Text vp_Text = new vp_Text();
                Add(vp_Text);
                vp_Text.VerticalAlignment = StringAlignment.Center;
                vp_Text.HorizontalAlignment = StringAlignment.Center;
                // The marking sits 50 units past the rail's end point, along the start-to-end
                // direction. Start (0,0) and end (200,0) give direction (1,0) and a text position
                // of (250,0), centred in both directions.
                Vector2D pos = rail.Rail.EndPoint - rail.Rail.StartPoint;
                pos.Normalize();
                pos *= 50.0;
                pos += rail.Rail.EndPoint;
                vp_Text.SetValue(pos.X, pos.Y, rail.Rail.Marking);
            }

            Reset();
        }

        public bool IsMouseOver(MouseEventArgs e)
        {
            if (MouseOver(e))
            {
                // The grab offset from the rail position is kept in dx and dy. grabPosition and
                // grabDirection start at the current pose, so a release with no move writes the
                // pose back unchanged.
                dx = Viewport.get_X_phys(e.X);
                dy = Viewport.get_Y_phys(e.Y);

                dx -= rail.Position.X;
                dy -= rail.Position.Y;
                grabPosition.X = rail.Position.X;
                grabPosition.Y = rail.Position.Y;
                grabDirection = new UnitVector2D(rail.Direction);

                ((vp_Polygon)Collection.OfType<vp_Polygon>().FirstOrDefault()).FillColor = Color.LightBlue;
                return true;
            }

            return false;
        }

        public void OnMouseMove(object sender, MouseDragArgs e)
        {
            // Step values handed to the arrangement: 5 by default, and 1 while Alt alone is held.
            double aleft = 5;
            double aright = 5;
            var oldX = rail.Position.X;
            var oldY = rail.Position.Y;
            // The pose is read before the arrangement call, so the change that call makes can be
            // applied to the drawing afterwards.
            var oldAngle = rail.Direction.Angle;

            // The comparison is exact, so Control held together with another modifier falls
            // through to the move branch.
            if (Control.ModifierKeys == Keys.Control)
            {
                if (arrangement.RotateStudRail(rail, aleft, aright, new Vector2D(Viewport.get_X_phys(e.X), Viewport.get_Y_phys(e.Y))))
                {
                    var dRotation = rail.Direction.Angle - oldAngle;
                    // These locals hide the dx and dy fields; they hold only this step's change of
                    // position.
                    var dx = rail.Position.X - oldX;
                    var dy = rail.Position.Y - oldY;

                    // The drawing is shifted first and then turned about the rail's new position,
                    // so the pivot matches where the rail now is.
                    Move(dx, dy);

                    // Angle changes of 0.0001 or less are skipped, so a plain move does not call
                    // Drive.
                    if (Math.Abs(dRotation) > 0.0001)
                    {
                        _instertPoint.X = rail.Position.X;
                        _instertPoint.Y = rail.Position.Y;
                        Drive(_instertPoint, dRotation);
                    }

                    Viewport.Refresh();
                }
            }
            else
            {
                if (Control.ModifierKeys == Keys.Alt)
                {
                    aleft = 1;
                    aright = 1;
                }

                // A false result means the arrangement made no change, and nothing is redrawn.
                if (arrangement.MoveStudRail(rail, aleft, aright, new Vector2D(Viewport.get_X_phys(e.X), Viewport.get_Y_phys(e.Y))))
                {
                    var dx = rail.Position.X - oldX;
                    var dy = rail.Position.Y - oldY;
                    var dRotation = rail.Direction.Angle - oldAngle;

                    Move(dx, dy);

                    if (Math.Abs(dRotation) > 0.0001)
                    {
                        _instertPoint.X = rail.Position.X;
                        _instertPoint.Y = rail.Position.Y;
                        Drive(_instertPoint, dRotation);
                    }

                    Viewport.Refresh();
                }
            }
        }

        public void release()
        {
            // A picture with no rail has nothing to restore or commit.
            if (rail == null) return;

            // Uses the same per-type colours as the constructor, which undoes the highlight set in
            // IsMouseOver.
            vp_Polygon polygon = (vp_Polygon)Collection.OfType<vp_Polygon>().FirstOrDefault();
            switch (rail.IsTypeOf)
            {
                case EPositionAndDirection.MainRail:
                    polygon.LineColor = RalroTiaColor.MainRailLineColor;
                    polygon.FillColor = RalroTiaColor.MainRailFillColor;
                    break;
                case EPositionAndDirection.SecondaryRail:
                    polygon.LineColor = RalroTiaColor.SecondaryRailLineColor;
                    polygon.FillColor = RalroTiaColor.SecondaryRailFillColor;
                    break;
                case EPositionAndDirection.ConstructiveRail:
                    polygon.LineColor = RalroTiaColor.ConstructiveRailLineColor;
                    polygon.FillColor = RalroTiaColor.ConstructiveRailFillColor;
                    break;
            }
            // Modify moves the anchors from the rail's pose to the one it is given, but the drag
            // has already moved the pose: the grab-time pose (grabPosition and grabDirection, set in
            // IsMouseOver) is put back for the call and the new pose after it.
            var position = new Vector2D(rail.Position);
            var direction = new UnitVector2D(rail.Direction);
            rail.Position.X = grabPosition.X;
            rail.Position.Y = grabPosition.Y;
            rail.Direction.X = grabDirection.X;
            rail.Direction.Y = grabDirection.Y;
            rail.Modify(position, direction);
            rail.Position.X = position.X;
            rail.Position.Y = position.Y;
            rail.Direction.X = direction.X;
            rail.Direction.Y = direction.Y;
            Viewport.Refresh();
        }

        /// <summary>
        /// Returns true as soon as any child reports the mouse over it; children are tested in the
        /// order they were added.
        /// </summary>
        private bool MouseOver(MouseEventArgs e)
        {
            for (int j = 0; j <= Collection.Count - 1; j++)
            {
                if (Collection[j].IsMouseOver(ref e)) return true;
            }

            return false;
        }
    }
}
