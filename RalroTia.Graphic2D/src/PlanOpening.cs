/*
 * Shows one slab opening in the plan as a contour polygon coloured by the model's validation
 * result, plus a filled inner shadow, and lets the user drag it with the mouse. IsMouseOver
 * hit-tests the picture and records the grab offset. OnMouseMove moves the picture on a 10-unit
 * grid while dragging. release writes the new centre back to the opening in millimetres. The
 * fields dx, dy and newCenter carry state from one of these calls to the next.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FentaVan.Formula.Core;
using FentaVan.ViewGraphic;
using SellaVia.Math;
using SellaVia.Measurement;
using RalroTia.Contracts;

namespace RalroTia.Graphic2D
{
    class PlanOpening : vp_PartPicture, IDragable
    {
        double dx, dy;
        PointD newCenter = new PointD();
        private IOpening opening;
        private vp_Polygon polygon;
        private IOpeningModel model;

        public PlanOpening(vp_Viewport viewport, IOpeningPlanGeometry opening)
        {
            this.Viewport = viewport;
            this.opening = opening.Opening;
            this.model = opening.Model;
            

            polygon = new vp_Polygon();
            this.Add(polygon);
            // Error colours are used when validation failed; RefreshValidationState applies the
            // same choice again.
            polygon.LineColor = this.model.Validation.IsSuccessful
                ? RalroTiaColor.OpeningLineColor
                : RalroTiaColor.ErrorLineColor;

            polygon.FillColor = this.model.Validation.IsSuccessful
                ? RalroTiaColor.OpeningFillColor
                : RalroTiaColor.ErrorFillColor;

            foreach (var vector in opening.Contour.Points)
            {
                polygon.NewPoint(vector.X, vector.Y);
            }

            var innerPolygon = new vp_Polygon();
            this.Add(innerPolygon);
            innerPolygon.LineColor = RalroTiaColor.OpeningLineColor;
            innerPolygon.FillColor = RalroTiaColor.OpeningLineColor;

            foreach (var vector in opening.InnerShadow.Points)
            {
                innerPolygon.NewPoint(vector.X, vector.Y);
            }

            this.Reset();
            // The picture is registered for dragging only when the geometry carries an opening.
            if (this.opening != null)
                this.Viewport.MouseDragAdd(this);
        }

        public bool IsMouseOver(MouseEventArgs e)
        {
            dx = this.Viewport.get_X_phys(e.X);
            dy = this.Viewport.get_Y_phys(e.Y);
            // The hit test uses the picture's bounding rectangle in physical coordinates, not the
            // polygon's own outline.
            bool blnRel = dx >= Bounds.Left
                && dx <= Bounds.Right
                && dy >= Bounds.Top
                && dy <= Bounds.Bottom;

            if (blnRel)
            {
                SetBounds();
                // From here on, dx and dy hold the grab offset from the bounds origin, which
                // OnMouseMove uses to keep the grabbed point under the cursor.
                dx = dx - Bounds.X;
                dy = dy - Bounds.Y;
                // A release without a move writes the opening's own centre back.
                newCenter.X = opening.Center.X[Linear.mm];
                newCenter.Y = opening.Center.Y[Linear.mm];
                // Highlights the contour polygon, which is the first polygon added;
                // RefreshValidationState sets its fill back.
                this.Collection.OfType<vp_Polygon>().FirstOrDefault().FillColor = Color.LightBlue;
            }
            return blnRel;
        }

        double marginStep = 10;
        public void OnMouseMove(object sender, MouseDragArgs e)
        {
            SetBounds();
            double x = (this.Viewport.get_X_phys(e.X));
            double y = (this.Viewport.get_Y_phys(e.Y));

            // Snaps to the grid by cutting off the remainder, which rounds toward zero: 123.7
            // becomes 120 and -23 becomes -20.
            x = x - x % marginStep;
            y = y - y % marginStep;

            // Only Shift alone or Control alone has an effect. Shift keeps the current X so the
            // move is vertical; Control keeps the current Y so the move is horizontal.
            if (Control.ModifierKeys == Keys.Shift)
            {
                x = Bounds.Left + dx;
            }
            else if (Control.ModifierKeys == Keys.Control)
            {
                y = Bounds.Top + dy;
            }

            this.MoveTo(Convert.ToInt32(x - dx), Convert.ToInt32(y - dy));
            // The new centre is the rounded top-left corner plus half the bounds size.
            newCenter.X = Convert.ToInt32(x - dx) + Bounds.Width / 2.0;
            newCenter.Y = Convert.ToInt32(y - dy) + Bounds.Height / 2.0;
            Viewport.Refresh();
        }

        /// <summary>
        /// Commits the centre that IsMouseOver or OnMouseMove set last, treating viewport physical
        /// units as millimetres.
        /// </summary>
        public void release()
        {
            if (opening != null)
            {
                opening.Center.X[Linear.mm] = this.newCenter.X;
                opening.Center.Y[Linear.mm] = this.newCenter.Y;
            }
        }

        public void RefreshValidationState()
        {
            polygon.LineColor = this.model.Validation.IsSuccessful
               ? RalroTiaColor.OpeningLineColor
               : RalroTiaColor.ErrorLineColor;

            polygon.FillColor = this.model.Validation.IsSuccessful
                ? RalroTiaColor.OpeningFillColor
                : RalroTiaColor.ErrorFillColor;
        }
    }
}
