/*
 * Turns an IPlanGeometry into drawable picture elements and holds the 2D transformation (mirror,
 * rotation) applied to the whole plan. Refresh clears the picture and rebuilds it in a fixed
 * order: slab, column, openings and raster geometry, then their dimension lines, then perimeters,
 * stud rail arrangement, shear stress, position markers and the coordinate system. Three
 * visibility flags are stored in fields and reapplied after every rebuild, so they act on the
 * elements present in Collection at that point. Every change to the transformation goes through
 * SetTransformBoundsToBasePoint, which moves the transformed Bounds back so their minimum corner
 * stays at the Bounds origin. Reset and CreateCoordinateSystem depend on Bounds read between
 * base.Reset calls.
 */
using FentaVan.ViewGraphic;
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace RalroTia.Graphic2D
{
    class Plan : vp_PartPicture
    {
        /// <summary>
        /// Child picture that holds the axis lines and labels, so their visibility can be switched
        /// as one unit; it stays null until a non-null coordinate system has been built.
        /// </summary>
        vp_PartPicture
            m_CoordinateSystem;

        /// <summary>
        /// These flags start true and are kept across Refresh, which reapplies each one after the
        /// elements are rebuilt.
        /// </summary>
        bool
            m_DimLineVisibility = true;

        bool
            m_PerimeterVisibility = true;

        bool
            m_CoordinateSystemVisibility = true;

        /// <summary>
        /// The getter hands out one shared vector that CreateCoordinateSystem changes in place;
        /// only X gets a non-zero value, and Y is set to 0 on every build.
        /// </summary>
        public Vector2D
            CoordinateSystemOffSet { get; } = new Vector2D();

        /// <summary>
        /// Starts with an identity transformation, so the plan is drawn unchanged until it is
        /// mirrored or rotated.
        /// </summary>
        public Plan(vp_Viewport viewport) 
            : base(viewport)
        {
            // Registers this picture in the viewport's SubTransformationAeras list.
            viewport.SubTransformationAeras.Add(this);
            Transformation = new Matrix();
        }
        /// <summary>
        /// Setting the value applies it at once to the dimension lines already built, and Refresh
        /// applies it again to the ones it creates later.
        /// </summary>
        public bool
            DimLineVisibility
        {
            get { return m_DimLineVisibility; }
            set
            {
                m_DimLineVisibility = value;
                SetDimLineVisibility();
            }
        }

        public bool
            PerimeterVisibility
        {
            get { return m_PerimeterVisibility; }
            set
            {
                m_PerimeterVisibility = value;
                SetPerimeterVisibility();
            }
        }

        public bool
            CoordinateSystemVisibility
        {
            get { return m_CoordinateSystemVisibility; }
            set
            {
                m_CoordinateSystemVisibility = value;
                SetCoordinateSystemVisibility();
            }
        }

        /// <summary>
        /// A null plan, or a null part, passes null to the matching Create step, and every Create
        /// step returns early on null without adding anything.
        /// </summary>
        public void Refresh(IPlanGeometry plan)
        {
            // Elements are only ever added, so the old content has to be cleared first or it would
            // pile up with each refresh.
            Clear();

            CreateSlab(plan?.Slab);

            CreateColumn(plan?.Column);

            CreateOpenings(plan?.Slab);

            CreateRaster(plan?.Raster);


            CreateSlabDimensionLines(plan?.Slab);

            CreateColumnDimensionLines(plan?.Column);

            CreateOpeningsDimensionLines(plan?.Slab);

            CreateRasterDimensionLines(plan?.Raster);

            CreatePerimeter(plan?.Perimeter);

            CreateArrangement(plan?.Arrangement);

            CreateShearstress(plan?.Shearstress);

            CreatePositionAndDirection(plan?.PositionAndDirection);

            CreateCoordinateSystem(plan?.CoordinateSystem);


            // The Set methods only act on items found in Collection when they run, so they come
            // after every Create step.
            SetDimLineVisibility();

            SetPerimeterVisibility();

            SetCoordinateSystemVisibility();
        }

        /// <summary>
        /// Draws the slab contour as a dashed filled polygon; the edge line and the slab depth
        /// change line are each optional and drawn only when not null.
        /// </summary>
        void CreateSlab(ISlabPlanGeometry slab)
        {
            if (slab == null || slab.Contour == null)
                return;

            vp_Polygon
                p = new vp_Polygon();

            Add(p);

            p.LineColor = RalroTiaColor.SlabLineColor;
            p.FillColor = RalroTiaColor.SlabFillColor;

            p.LineDashPattern = new float[] { 5, 5 };

            foreach (Vector2D point in slab.Contour.Points)
                p.NewPoint(point.X, point.Y);

            // Solid edge polyline, width 2, with the same edge colour that the column help lines
            // use.
            if (slab.Edges != null)
            {

                vp_PolyLine
                    pl = new vp_PolyLine();


                Add(pl);
                pl.LineColor = RalroTiaColor.EdgeLineColor;
                pl.SetLineWidth(2, 1);

                foreach (Vector2D point in slab.Edges.Points)
                    pl.NewPoint(point.X, point.Y);
            }

            // Dashed, thinner line with width 1, so it can be told apart from the solid slab
            // edges.
            if(slab.ChangeInSlabDepthLine!=null)
            {

                vp_PolyLine
                    pl = new vp_PolyLine();


                Add(pl);
                pl.LineColor = RalroTiaColor.EdgeLineColor;
                pl.SetLineWidth(1, 1);

                pl.LineDashPattern = new float[] { 5, 5 };

                foreach (Vector2D point in slab.ChangeInSlabDepthLine.Points)
                    pl.NewPoint(point.X, point.Y);
            }

        }
        /// <summary>
        /// Slab dimension lines get an empty label and none of the edit, mouse, ID or Tag fields
        /// that column and opening lines set.
        /// </summary>
        void CreateSlabDimensionLines(ISlabPlanGeometry slab)
        {
            if (slab == null || slab.DimensionLines == null)
                return;

            // The Dimensional_Line constructor takes the viewport by ref, which cannot be done
            // with a property, so it is copied into a local first.
            var     viewport = Viewport;

            foreach(var l in slab.DimensionLines)
            {
                var d = new Dimensional_Line(ref viewport);
                Add(d);

                d.Distance = l.Distance;
                d.SetValue(l.Start.X, l.Start.Y, l.End.X, l.End.Y, string.Empty);
                d.LineColor = RalroTiaColor.DimLineColor;
            }
        }

        /// <summary>
        /// Draws the column as a filled polygon, then each of its help lines as a dashed polyline
        /// with width 2.
        /// </summary>
        void CreateColumn(IColumnPlanGeometry column)
        {
            if (column == null || column.Contour == null)
                return;

            vp_Polygon
                p = new vp_Polygon();

            Add(p);

            p.LineColor = RalroTiaColor.ColumnLineColor;
            p.FillColor = RalroTiaColor.ColumnFillColor;

            foreach (Vector2D point in column.Contour.Points)
                p.NewPoint(point.X, point.Y);

            foreach (var line in column.HelpLines)
            {

                vp_PolyLine
                    pl = new vp_PolyLine();

                Add(pl);
                pl.LineColor = RalroTiaColor.EdgeLineColor;
                pl.SetLineWidth(2, 1);
                pl.LineDashPattern = new float[] { 5, 5 };

                foreach (Vector2D point in line.Points)
                    pl.NewPoint(point.X, point.Y);
            }
        }
        /// <summary>
        /// Unlike slab lines, column dimension lines can be made editable and carry an ID.
        /// </summary>
        void CreateColumnDimensionLines(IColumnPlanGeometry column)
        {
            if (column == null || column.DimensionLines == null)
                return;

            var viewport = Viewport;

            foreach (var l in column.DimensionLines)
            {
                var d = new Dimensional_Line(ref viewport);
                Add(d);

                d.Distance = l.Distance;
                d.SetValue(l.Start.X, l.Start.Y, l.End.X, l.End.Y, string.Empty);
                d.LineColor = RalroTiaColor.DimLineColor;

                // The one IsEditable value sets editing, mouse-over and mouse-click together, so a
                // line is either fully interactive or not at all.
                d.allowEdit=l.IsEditable;

                d.allowMouseOver = l.IsEditable;

                d.allowMouseClick = l.IsEditable;

                // The ID is stored as a string, presumably so an edited line can be matched back
                // to its source.
                d.ID = l.ID.ToString();
            }
        }

        /// <summary>
        /// Walks every opening and creates its dimension lines; each line also copies the source
        /// Tag.
        /// </summary>
        void CreateOpeningsDimensionLines(ISlabPlanGeometry slab)
        {
            if ( slab == null || slab.Openings == null ||
                slab.Openings.Count()==0)
                return;

            var viewport = Viewport;

            foreach(var opening in slab.Openings)
            {
                foreach (var l in opening.DimensionLines)
                {
                    var d = new Dimensional_Line(ref viewport);
                    Add(d);

                    d.Distance = l.Distance;
                    d.SetValue(l.Start.X, l.Start.Y, l.End.X, l.End.Y, string.Empty);
                    d.LineColor = RalroTiaColor.DimLineColor;

                    d.allowEdit = l.IsEditable;

                    d.allowMouseOver = l.IsEditable;

                    d.allowMouseClick = l.IsEditable;

                    d.ID = l.ID.ToString();

                    d.Tag = l.Tag;
                }
            }
        }

        /// <summary>
        /// Each perimeter picks its colour, dash and width from its ID; the u0 and uOut cases are
        /// dashed and any other ID is drawn solid.
        /// </summary>
        void CreatePerimeter(IPerimeterPlanGeometry perimeter)
        {
            if (perimeter == null || perimeter.Perimeters == null ||
                perimeter.Perimeters.Count==0)
                return;

            // Set again in every switch branch, so the value from one perimeter never carries over
            // to the next.
            float
                lineThickness = 1;

            foreach(var p in perimeter.Perimeters)
            {
                Color
                    colo = RalroTiaColor.Perimeteru1LineColor;

                float[]
                    dash = null;

                // Default case: the u1 line colour set above, no dash and thickness 1.
                switch (p.ID)
                {
                    case EIdentifier.u0:
                        colo = RalroTiaColor.Perimeteru0LineColor;
                        dash = new float[] { 5, 5 };
                        lineThickness = 2;
                        break;

                    case EIdentifier.uOut:
                        colo = RalroTiaColor.PerimeteruOutLineColor;
                        dash = new float[] { 5, 5 };
                        lineThickness = 1;
                        break;

                    default:
                        lineThickness = 1;
                        break;
                }

                foreach (var line in p.Lines)
                {
                    vp_PolyLine
                        pl = new vp_PolyLine();

                    Add(pl);

                    // SetPerimeterVisibility finds these lines by this exact Tag text, so the two
                    // strings must match.
                    pl.Tag = "Perimeter";

                    pl.LineColor = colo;
                    // The second argument is 0.25 divided by the thickness: 0.125 for u0 with
                    // thickness 2, and 0.25 for thickness 1.
                    pl.SetLineWidth(lineThickness, 1 / lineThickness * 0.25f);

                    if (dash != null)
                        pl.LineDashPattern = dash;

                    foreach (Vector2D point in line.Points)
                        pl.NewPoint(point.X, point.Y);

                }
            }

        }

        /// <summary>
        /// For each entry it draws a dot at the position, a line along the direction and the
        /// entry's list index as a label beyond the line end.
        /// </summary>
        void CreatePositionAndDirection(IList<IPositionAndDirection> positionAndDirection)
        {
            if (positionAndDirection == null)
                return;

            for (int i = 0; i < positionAndDirection.Count; i++)
            {
                // Main rail markers are blue, and every other type is red.
                Color
                    c = positionAndDirection[i].IsTypeOf == EPositionAndDirection.MainRail ? Color.Blue : Color.Red;




                vp_Circle
                    p = new vp_Circle();

                Add(p);

                // Dot of size 2 at the position, outline and fill both in the marker colour.
                p.SetValue(positionAndDirection[i].Position.X, positionAndDirection[i].Position.Y, 2d);
                p.LineColor = c;
                p.FillColor = c;
                p.SetLineWidth(2, 0.25f);


                vp_Line
                    pl = new vp_Line();

                Add(pl);

                // The line runs 100 direction units from the position: position (10, 20) and
                // direction (1, 0) end at (110, 20).
                Vector2D
                    end = positionAndDirection[i].Position + (Vector2D)positionAndDirection[i].Direction * 100;

                pl.SetValue(positionAndDirection[i].Position.X, positionAndDirection[i].Position.Y, end.X, end.Y);
                pl.LineColor = c;

                pl.SetLineWidth(2, 0.25f);


                vp_Text
                    t = new vp_Text();

                Add(t);

                // The label sits 150 units out, past the line end: with the same example it is
                // centred at (160, 20).
                end = positionAndDirection[i].Position + (Vector2D)positionAndDirection[i].Direction * 150;

                t.Color = Color.BlueViolet;

                // The label is the zero-based index into the list, so the first entry shows "0".
                t.SetValue(end.X, end.Y, i.ToString());

                t.HorizontalAlignment = StringAlignment.Center;
                t.VerticalAlignment = StringAlignment.Center;

            }
        }

        /// <summary>
        /// Adds one PlanStudRail per rail, then the anchor-row perimeter lines, then the
        /// arrangement dimension lines.
        /// </summary>
        void CreateArrangement(IArrangementPlanGeometry arrangement)
        {
            if (arrangement == null)
                return;

            foreach (var rail in arrangement.Rails)
            {
                // Every rail gets the same MarkRails value from the arrangement.
                PlanStudRail
                    rl = new PlanStudRail(base.Viewport, rail, arrangement.MarkRails);

                Add(rl);
            }

            // These dashed lines have no "Perimeter" Tag, so PerimeterVisibility does not hide
            // them.
            if(arrangement.PerimeterLines!=null && arrangement.PerimeterLines.Count>0)
            {
                foreach(var line in arrangement.PerimeterLines)
                {
                    vp_PolyLine
                        pl = new vp_PolyLine();

                    Add(pl);

                    pl.LineColor = RalroTiaColor.PerimeterRowOfAnchorsLineColor;
                    pl.SetLineWidth(2, 1);
                    pl.LineDashPattern = new float[] { 5, 5 };

                    foreach (Vector2D point in line.Points)
                        pl.NewPoint(point.X, point.Y);
                }
            }

            CreateArrangementDimensionLines(arrangement);
        }

        /// <summary>
        /// Plain dimension lines with an empty label, as with the slab; an empty list returns
        /// early.
        /// </summary>
        void CreateArrangementDimensionLines(IArrangementPlanGeometry arrangement)
        {
            if (   arrangement == null ||
                arrangement.DimensionLines == null || 
                arrangement.DimensionLines.Count == 0)
                return;

            var viewport = Viewport;

            foreach (var l in arrangement.DimensionLines)
            {
                var d = new Dimensional_Line(ref viewport);
                Add(d);

                d.Distance = l.Distance;
                d.SetValue(l.Start.X, l.Start.Y, l.End.X, l.End.Y, string.Empty);
                d.LineColor = RalroTiaColor.DimLineColor;
            }

        }


        /// <summary>
        /// Each opening becomes its own PlanOpening element, which RefreshValidationState later
        /// finds by type.
        /// </summary>
        void CreateOpenings(ISlabPlanGeometry slab)
        {
            if (slab==null || slab.Openings == null || slab.Openings.Count == 0)
                return;

            foreach(var opening in slab.Openings)
            {
                var opLayer = new PlanOpening(Viewport, opening);
                Add(opLayer);

                // Tangent lines are drawn only when both tangents are present; if either is null,
                // neither is drawn.
                if(opening.Tangente1!=null && opening.Tangente2 != null)
                {
                    var l = new vp_Line();
                    l.LineColor = RalroTiaColor.TangenteLineColor;
                    Add(l);

                    // With exactly three points the middle one is skipped and the line joins
                    // points 0 and 2; any other count joins points 0 and 1.
                    if(opening.Tangente1.Points.Count() == 3)
                    {
                        l.SetValue(opening.Tangente1.Points[0].X, opening.Tangente1.Points[0].Y, opening.Tangente1.Points[2].X, opening.Tangente1.Points[2].Y);
                    }
                    else
                    {
                        l.SetValue(opening.Tangente1.Points[0].X, opening.Tangente1.Points[0].Y, opening.Tangente1.Points[1].X, opening.Tangente1.Points[1].Y);
                    }

                    l = new vp_Line();
                    l.LineColor = RalroTiaColor.TangenteLineColor;
                    Add(l);
                    if (opening.Tangente2.Points.Count() == 3)
                    {
                        l.SetValue(opening.Tangente2.Points[0].X, opening.Tangente2.Points[0].Y, opening.Tangente2.Points[2].X, opening.Tangente2.Points[2].Y);
                    }
                    else
                    {
                        l.SetValue(opening.Tangente2.Points[0].X, opening.Tangente2.Points[0].Y, opening.Tangente2.Points[1].X, opening.Tangente2.Points[1].Y);
                    }
                }
            }
        }
        /// <summary>
        /// Each raster line is a dashed polyline with width 2.
        /// </summary>
        void CreateRaster(IRasterPlanGeometry raster)
        {
            if (raster == null)
                return;


            foreach (var line in raster.RasterLines)
            {

                vp_PolyLine
                    pl = new vp_PolyLine();

                Add(pl);
                pl.LineColor = RalroTiaColor.RasterLineColor;
                pl.SetLineWidth(2, 1);
                pl.LineDashPattern = new float[] { 5, 5 };

                foreach (Vector2D point in line.Points)
                    pl.NewPoint(point.X, point.Y);
            }
        }
        /// <summary>
        /// Raster dimension lines are not editable and carry a direction label, unlike the empty
        /// labels on slab lines.
        /// </summary>
        void CreateRasterDimensionLines(IRasterPlanGeometry raster)
        {
            if (raster == null || raster.DimensionLines == null)
                return;

            var viewport = Viewport;

            foreach (var l in raster.DimensionLines)
            {
                var d = new Dimensional_Line(ref viewport);
                Add(d);

                d.Distance = l.Distance;
                // The grid spacing label depends on the direction: ax uses "ax=" and every other
                // ID uses "ay=".
                d.SetValue(l.Start.X, l.Start.Y, l.End.X, l.End.Y, l.ID==EIdentifier.ax ? "ax=": "ay=");
                d.LineColor = RalroTiaColor.DimLineColor;
            }
        }
        /// <summary>
        /// For each perimeter it draws each section's gray help lines, a red stress line and
        /// rotated labels, then marks the perimeter's maximum value.
        /// </summary>
        void CreateShearstress(IShearstressPlanGeometry shearstress)
        {
            if (shearstress == null)
                return;

            foreach (var perimeter in shearstress.Perimeters)
            {
                foreach (var section in perimeter.Sections)
                {
                    foreach (var helpline in section.Helplines)
                    {
                        vp_PolyLine
                            pl = new vp_PolyLine();

                        Add(pl);
                        pl.LineColor = Color.Gray;
                        pl.SetLineWidth(2, 1);

                        foreach (Vector2D point in helpline.Points)
                            pl.NewPoint(point.X, point.Y);
                    }

                    vp_PolyLine
                        sl = new vp_PolyLine();

                    Add(sl);
                    sl.LineColor = Color.Red;
                    sl.SetLineWidth(2, 1);

                    foreach (Vector2D point in section.StressLine.Points)
                        sl.NewPoint(point.X, point.Y);

                    foreach (var label in section.Labels)
                    {
                        vp_Text
                            t = new vp_Text();

                        Add(t);

                        t.SetValue(label.Point.X, label.Point.Y ,label.Text);

                        // The label is turned to the direction's angle, reduced modulo 360.
                        t.Angle_DEG = ((Vector2D)label.Direction).AngleMod360;

                        t.VerticalAlignment = StringAlignment.Center;

                        // Angles between 90.1 and 269.9 would draw upside-down text, so they are
                        // turned by 180 and aligned Far: 135 becomes 315 and 200 becomes 20;
                        // exactly 90 or 270 is left as it is.
                        if (t.Angle_DEG > 90.1 && t.Angle_DEG < 269.9)
                        {
                            t.Angle_DEG = (t.Angle_DEG + 180) % 360;
                            t.HorizontalAlignment = StringAlignment.Far;
                        }
                    }
                }


                // Maximum marker: a red filled circle of size 10 inside a red ring of size 15,
                // both at the same point.
                vp_Circle
                    c = new vp_Circle();

                Add(c);

                c.SetValue(perimeter.MaxValue.Point.X, perimeter.MaxValue.Point.Y, 10.0);
                c.FillColor = Color.Red;

                c = new vp_Circle();

                Add(c);

                c.SetValue(perimeter.MaxValue.Point.X, perimeter.MaxValue.Point.Y, 15.0);
                c.LineColor = Color.Red;


                vp_Text
                    maxText = new vp_Text();

                Add(maxText);

                maxText.SetValue(perimeter.MaxValue.Point.X, perimeter.MaxValue.Point.Y, perimeter.MaxValue.Text);

                // The maximum text uses the direction angle as it is, without the upside-down flip
                // used for section labels.
                maxText.Angle_DEG = ((Vector2D)perimeter.MaxValue.Direction).AngleMod360;
            }
        }


        /// <summary>
        /// Builds the axis and moment symbols into the m_CoordinateSystem child picture and records
        /// in CoordinateSystemOffSet.X how far Bounds.X moved because of them.
        /// </summary>
        void CreateCoordinateSystem(ICoordinateSystemGeometry coordinateSystem)
        {
            // Zeroed before the null check, so a plan with no coordinate system leaves a zero
            // offset rather than the value from an earlier refresh.
            CoordinateSystemOffSet.X = 0;
            CoordinateSystemOffSet.Y = 0;

            if (coordinateSystem == null)
                return;

            // Bounds.X is read after a Reset and before the axes are added, as the reference for
            // the offset.
            Reset();

            var
                offset = Bounds.X;


            m_CoordinateSystem = new vp_PartPicture();
            Add(m_CoordinateSystem);

            // The stored flag is applied at creation, since SetCoordinateSystemVisibility runs
            // only later in Refresh.
            m_CoordinateSystem.Visible = m_CoordinateSystemVisibility;

            // Draws an axis as polylines plus one label centred on its insert point in the
            // viewport font.
            Action<IAxxisGeometry>
                addAxxis = axxis =>
                {
                    foreach (var line in axxis.Lines)
                    {
                        vp_PolyLine
                            l = new vp_PolyLine();

                        m_CoordinateSystem.Add(l);
                        l.LineColor = RalroTiaColor.CoordinateSystemLineColor;
                        l.SetLineWidth(2, 1);

                        foreach (Vector2D point in line.Points)
                            l.NewPoint(point.X, point.Y);

                    }

                    var
                        t= new vp_Text();

                    m_CoordinateSystem.Add(t);

                    t.Font = Viewport.Font;
                    t.SetValue(axxis.TestInsertPoint.X, axxis.TestInsertPoint.Y, axxis.Text);
                    t.VerticalAlignment= StringAlignment.Center;
                    t.HorizontalAlignment = StringAlignment.Center;

                };

            addAxxis(coordinateSystem.XAxxis);

            addAxxis(coordinateSystem.YAxxis);

            // Like addAxxis, but the moment axis label is left-aligned, with an index text beside
            // it.
            Action<IAxxisMomentGeometry>
                addMAxxis = axxis =>
                {
                    foreach (var line in axxis.Lines)
                    {
                        vp_PolyLine
                            l = new vp_PolyLine();

                        m_CoordinateSystem.Add(l);
                        l.LineColor = RalroTiaColor.CoordinateSystemLineColor;
                        l.SetLineWidth(2, 1);

                        foreach (Vector2D point in line.Points)
                            l.NewPoint(point.X, point.Y);

                    }

                    // Without an insert point only the lines are drawn and both texts are skipped.
                    if (axxis.TestInsertPoint == null)
                        return;

                    var
                        t = new vp_Text();

                    m_CoordinateSystem.Add(t);

                    t.Font = Viewport.Font;
                    t.SetValue(axxis.TestInsertPoint.X, axxis.TestInsertPoint.Y, axxis.Text);
                    t.VerticalAlignment = StringAlignment.Center;
                    t.HorizontalAlignment = StringAlignment.Near;

                    // The index text shares the insert point; on screen four leading spaces push
                    // it right, its DXFText has one space, and its vertical alignment is Near
                    // rather than Center.
                    t = new vp_Text();

                    m_CoordinateSystem.Add(t);
                    t.SetValue(axxis.TestInsertPoint.X, axxis.TestInsertPoint.Y, "    "+ axxis.IndexText);
                    t.DXFText = " " + axxis.IndexText;
                    t.VerticalAlignment = StringAlignment.Near;
                    t.HorizontalAlignment = StringAlignment.Near;

                };

            addMAxxis(coordinateSystem.Mx);

            addMAxxis(coordinateSystem.My);

            // The offset is the old Bounds.X minus the new one: if Bounds.X moves from 0 to -50
            // once the axes are in, CoordinateSystemOffSet.X becomes 50.
            Reset();

            CoordinateSystemOffSet.X = offset - Bounds.X;
        }

        /// <summary>
        /// Runs base.Reset twice: first with no viewport transformation and MinMaxXYLocked on, then
        /// with this plan's Transformation on the viewport and the lock off.
        /// </summary>
        public override void Reset()
        {
            Viewport.Transformation =null;

            Viewport.MinMaxXYLocked = true;

            base.Reset();

            // Re-anchors the current transformation using the Bounds read after the first pass,
            // before the viewport uses it in the second pass.
            SetTransformBoundsToBasePoint(Transformation);

            Viewport.Transformation = Transformation;

            Viewport.MinMaxXYLocked = false;

            base.Reset();

            // The viewport holds this transformation only while the second base.Reset runs.
            Viewport.Transformation = null;
        }

        /// <summary>
        /// Passes the call on to every PlanOpening in the picture; other elements are not touched.
        /// </summary>
        public void RefreshValidationState()
        {
            foreach(var opening in Collection.OfType<PlanOpening>())
            {
                opening.RefreshValidationState();
            }
        }

        /// <summary>
        /// Drops all mirroring and rotation by going back to the identity matrix.
        /// </summary>
        public void SetBaseTransformation()
        {
            Transformation = new Matrix();
        }

        /// <summary>
        /// Negates X about the vertical line through the Bounds centre and applies this after the
        /// existing transformation.
        /// </summary>
        public void MirrorOn_X_Axis()
        {
            Matrix
                msp = new Matrix(-1, 0, 0, 1, 0, 0);

            Matrix
                m = new Matrix(1, 0, 0, 1, 0, 0);

            float
                midx = Bounds.X + Bounds.Width / 2;
            float
                midy = Bounds.Y + Bounds.Height / 2;

            m.Translate(midx, midy);
            m.Multiply(msp);

            m.Translate(-midx, -midy);
            // Multiply and Translate use the prepend order by default, so a point goes through
            // Transformation first, then the shift by minus the centre, the mirror, and the shift
            // back.
            m.Multiply(Transformation);

            SetTransformBoundsToBasePoint(m);
        }

        /// <summary>
        /// Same structure as MirrorOn_X_Axis, but the matrix negates Y about the horizontal line
        /// through the Bounds centre.
        /// </summary>
        public void MirrorOn_Y_Axis()
        {
            Matrix
                msp = new Matrix(1, 0, 0, -1, 0, 0);

            Matrix
                m = new Matrix(1, 0, 0, 1, 0, 0);

            float
                midx = Bounds.X + Bounds.Width / 2;
            float
                midy = Bounds.Y + Bounds.Height / 2;

            m.Translate(midx, midy);
            m.Multiply(msp);

            m.Translate(-midx, -midy);
            m.Multiply(Transformation);

            SetTransformBoundsToBasePoint(m);
        }

        /// <summary>
        /// Rotates by angle_DEG about the Bounds centre, after the existing transformation;
        /// Matrix.Rotate takes degrees, so no conversion to radians is needed.
        /// </summary>
        public void Rotation(double angle_DEG)
        {
            Matrix
                 m = new Matrix();

            m.Rotate(Convert.ToSingle(angle_DEG));

            Matrix
                m1 = new Matrix();

            float
                midx = Bounds.X + Bounds.Width / 2;
            float
                midy = Bounds.Y + Bounds.Height / 2;

            m1.Translate(midx, midy);
            m1.Multiply(m);

            m1.Translate(-midx, -midy);

            m1.Multiply(Transformation);

            SetTransformBoundsToBasePoint(m1);
        }

        /// <summary>
        /// Maps the four Bounds corners through the transform and adds a translation that moves
        /// their minimum X and Y back to Bounds.X and Bounds.Y. For example, Bounds (0, 0, 100, 50)
        /// rotated 90 degrees about its centre spans x 25..75 and y -25..75, so it is shifted by
        /// (-25, 25).
        /// </summary>
        private void SetTransformBoundsToBasePoint(Matrix transform)
        {
            PointF[]
                p = new PointF[4];

            p[0] = new PointF(Bounds.X, Bounds.Y);
            p[1] = new PointF(Bounds.X + Bounds.Width, Bounds.Y);
            p[2] = new PointF(Bounds.X + Bounds.Width, Bounds.Y + Bounds.Height);
            p[3] = new PointF(Bounds.X, Bounds.Y + Bounds.Height);

            transform.TransformPoints(p);

            float
                minx = p.Min(n => n.X);
            float
                miny = p.Min(n => n.Y);

            Matrix
                m = new Matrix();

            m.Translate(Bounds.X - minx, Bounds.Y - miny);
            // Prepending the transform means it runs first and the correcting translation second.
            m.Multiply(transform);

            Transformation = m;
        }


        /// <summary>
        /// Lines whose start and end are no more than 0.001 apart are skipped, so zero-length
        /// dimension lines keep their current visibility.
        /// </summary>
        private void SetDimLineVisibility()
        {
            Collection.OfType<Dimensional_Line>().ToList().ForEach(n =>
            {
                if (Geo.Distance(n.StartPoint, n.EndPoint) > 0.001)
                    n.Visible = m_DimLineVisibility;
            });
        }

        /// <summary>
        /// Only polylines tagged "Perimeter" by CreatePerimeter are affected.
        /// </summary>
        private void SetPerimeterVisibility()
        {
            Collection.OfType<vp_PolyLine>()
                .Where(n => n != null && n.Tag != null && n.Tag.ToString().Equals("Perimeter"))
                .ToList()
                .ForEach(n => n.Visible = m_PerimeterVisibility);
        }

        /// <summary>
        /// Does nothing until a coordinate system has been built; the flag is still stored and
        /// applied when it is created.
        /// </summary>
        private void SetCoordinateSystemVisibility()
        {
            if(m_CoordinateSystem != null)
                m_CoordinateSystem.Visible = m_CoordinateSystemVisibility;
        }


    }
}
