/*
 * Builds a 2D plan drawing of a column and writes it to a DXF file. ExportToDXF creates a
 * Graphic2D and then calls DXF on it. The Graphic2D constructor configures a viewport and picture,
 * adds one part picture (_Plan) that holds every shape, and then draws four things in order: the
 * column outline, the perimeter sections, the slab edges, and the openings with their tangent
 * lines. The order matters because CreateEdge sizes its lines from _Plan.Bounds as read after the
 * column and perimeter shapes have been added, and before any opening has been added.
 */
using FentaVan.ViewGraphic;
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Runtime.CompilerServices;

namespace RalroTia.Perimeter.Export
{
    public static class ExportFactory
    {
        /// <summary>
        /// The whole picture is built in the Graphic2D constructor, so the only work left here is
        /// writing it to fileName.
        /// </summary>
        public static void ExportToDXF(string fileName, IGeometryModel model, IPerimeter perimeter)
        {
            Graphic2D g = new Graphic2D(model, perimeter);
            g.DXF(fileName);
        }
    }

    /// <summary>
    /// Holds one drawing, set up by its constructor, that DXF writes out; every shape is drawn
    /// relative to the column centre at the origin.
    /// </summary>
    class Graphic2D
    {
        private vp_Viewport Vp2D = new vp_Viewport();
        private vp_Picture _Picture;
        /// <summary>
        /// The single part picture that CreateColumn, CreatePerimeter, CreateEdge and
        /// CreateOpenings all add their shapes to.
        /// </summary>
        private vp_PartPicture _Plan;

        public Graphic2D(IGeometryModel model,IPerimeter perimeter)
        {
            _Picture = new vp_Picture(Vp2D);
            _Picture.Viewport.DXFLayer = "Perimeter";
            Vp2D.PrinterMeasure = vp_Viewport.eLongMeasure.cm;
            Vp2D.SecondaryLMeasure = vp_Viewport.eLongMeasure.cm;
            Vp2D.TextPortrayal = vp_Viewport.eTextPortrayal.VARIABLE;
            Vp2D.ColorBlackWhite = false;
            Vp2D.OptimizedForFax = false;
            Vp2D.Font = new System.Drawing.Font("Arial", 7);
            Vp2D.SetMargin(1.0f, 1.0f);
            // _Plan has to exist and be added to the picture before the Create calls below,
            // because each of them adds its shapes to it.
            _Plan = new vp_PartPicture();
            _Picture.Add(_Plan);
            this.CreateColumn(model);
            this.CreatePerimeter(perimeter);
            this.CreateEdge(model, perimeter);
            this.CreateOpenings(model);
        }

        public void DXF(string fileName)
        {
            _Picture.DXF(fileName);
        }

        /// <summary>
        /// Picks the outline from ColumnType and then EdgeType, and casts the model to the
        /// interface for that shape; if the cast gives null, the method returns and no column is
        /// drawn.
        /// </summary>
        void CreateColumn(IGeometryModel model)
        {
            switch (model.ColumnType)
            {
                case EColumnShape.Rectangular:
                    switch (model.EdgeType)
                    {
                        case EColumnLocation.WallCorner:
                            IColumnInternalCornerModel icicm = model as IColumnInternalCornerModel;
                            if (icicm == null) return;
                            // L-shaped outline with leg length L and wall thickness t, traced from
                            // (-L/2, -L/2); for L = 100 and t = 20 the points are (-50,-50),
                            // (50,-50), (50,50), (30,50), (30,-30), (-50,-30).
                            vp_Polygon korner = new vp_Polygon();
                            _Plan.Add(korner);
                            korner.DXFColor = 5;
                            korner.NewPoint(new vp_Point(-icicm.LengthOfInfluence / 2, -icicm.LengthOfInfluence / 2));
                            korner.NewPointDelta(icicm.LengthOfInfluence, 0);
                            korner.NewPointDelta(0, icicm.LengthOfInfluence);
                            korner.NewPointDelta(-icicm.Wallthickness, 0);
                            korner.NewPointDelta(0, -icicm.LengthOfInfluence + icicm.Wallthickness);
                            korner.NewPointDelta(-icicm.LengthOfInfluence + icicm.Wallthickness, 0);
                            // The L is rotated to face the slab edges; the combination positive X
                            // with negative Y keeps the unrotated orientation.
                            if (icicm.EdgeX.Direction == EMathDirection.Negative && icicm.EdgeY.Direction == EMathDirection.Negative)
                            {
                                // Drive rotates the shape about the origin, which is the column
                                // centre, so the L stays centred while it turns.
                                korner.Drive(new vp_Point(), 90);
                                break;
                            }
                            else if (icicm.EdgeX.Direction == EMathDirection.Negative && icicm.EdgeY.Direction == EMathDirection.Positive)
                            {
                                korner.Drive(new vp_Point(), 180);
                                break;
                            }
                            else if (icicm.EdgeX.Direction == EMathDirection.Positive && icicm.EdgeY.Direction == EMathDirection.Positive)
                            {
                                korner.Drive(new vp_Point(), 270);
                                break;
                            }
                            break;
                        case EColumnLocation.WallEnd:
                            IColumnWallendModel wem = model as IColumnWallendModel;
                            if (wem == null) return;
                            // A wall end is drawn as a thickness-by-length rectangle centred on
                            // the origin; thickness 20 and length 100 give the arguments -10, -50,
                            // 20, 100.
                            vp_Rectangle rectangone = new vp_Rectangle();
                            _Plan.Add(rectangone);
                            rectangone.SetValueC(-wem.Wallthickness / 2, -wem.LengthOfInfluence / 2, wem.Wallthickness, wem.LengthOfInfluence);
                            rectangone.DXFColor = 5;
                            // EdgeX is tested first, so when both edges are set a negative EdgeX
                            // wins and gives 180 degrees; a positive EdgeX, or no edge at all,
                            // leaves the rectangle unrotated.
                            if (wem.EdgeX != null && wem.EdgeX.Direction == EMathDirection.Negative)
                            {
                                rectangone.Drive(new vp_Point(), 180);
                                break;
                            }
                            else if (wem.EdgeY != null && wem.EdgeY.Direction == EMathDirection.Negative)
                            {
                                rectangone.Drive(new vp_Point(), 90);
                                break;
                            }
                            else if (wem.EdgeY != null && wem.EdgeY.Direction == EMathDirection.Positive)
                            {
                                rectangone.Drive(new vp_Point(), -90);
                                break;
                            }
                            break;
                        default:
                            // An ordinary rectangular column is x by y, centred on the origin.
                            IColumnRectangleModel irecm = model as IColumnRectangleModel;
                            if (irecm == null) { return; }
                            vp_Rectangle rectang = new vp_Rectangle();
                            _Plan.Add(rectang);
                            rectang.SetValueC(-irecm.x / 2, -irecm.y / 2, irecm.x, irecm.y);
                            rectang.DXFColor = 5;
                            break;
                    }
                    break;
                case EColumnShape.Circular:
                    IColumnCircleModel ircm = model as IColumnCircleModel;
                    if (ircm == null) { return; }
                    vp_Circle circle = new vp_Circle();
                    _Plan.Add(circle);
                    // Circular columns are centred on the origin with the model's radius.
                    circle.SetValue(0, 0, ircm.Radius);
                    circle.DXFColor = 5;
                    break;
                case EColumnShape.Oval:
                    // Builds a stadium shape from two straight pieces and two 180-degree curves of
                    // 64 segments each; the long side is first laid along X and turned later if
                    // needed.
                    vp_Polygon oval = new vp_Polygon();
                    IColumnOvalModel irom = model as IColumnOvalModel;

                    double dxo = irom.x;
                    double dyo = irom.y;

                    // Swaps the sides so that dxo is always the longer one and dyo the shorter.
                    if (dyo > dxo)
                    {
                        dxo = irom.y;
                        dyo = irom.x;
                    }
                    _Plan.Add(oval);
                    // dyio is the length of each straight side and hdyo is half the width; x = 100
                    // and y = 40 give straights of 60 and a start point of (0, 20).
                    double dyio = dxo - dyo;
                    double hdyo = dyo / 2;
                    oval.NewPoint(0, hdyo);
                    // When x equals y, dyio is 0, so both straight pieces are skipped and only the
                    // two curves are drawn.
                    if(dyio > 0)
                        oval.NewPointDelta(-dyio/2, 0);
                   oval.CreateCurve(0,-hdyo,180, 64);
                    if(dyio > 0 )
                        oval.NewPointDelta(dyio, 0);
                    oval.CreateCurve(0, hdyo, 180, 64);
                    // Uses the model's original sides, so an oval taller than it is wide is turned
                    // 90 degrees to put its long side back along Y.
                    if (irom.y > irom.x)
                    {
                        oval.Drive(new vp_Point(), 90);
                    }
                    oval.DXFColor = 5;
                    break;
            }
        }
        /// <summary>
        /// Draws each perimeter section as a line or an arc; a section of any other type adds
        /// nothing.
        /// </summary>
        void CreatePerimeter(IPerimeter perimeter)
        {
            perimeter.Sections.ForEach(n =>
            {
                if (n is ILineSection)
                {
                    ILineSection ls = n as ILineSection;
                    vp_Line line = new vp_Line();
                    _Plan.Add(line);
                    line.SetValue(ls.StartVector.X, ls.StartVector.Y, ls.EndVector.X, ls.EndVector.Y);
                    line.DXFColor = 1;
                }
                else if (n is IArcSection)
                {
                    IArcSection _as = n as IArcSection;
                    vp_Arc varc = new vp_Arc();
                    _Plan.Add(varc);
                    // An arc is placed by its centre, radius, and start and end angles.
                    varc.SetValue(_as.CenterVector.X, _as.CenterVector.Y, _as.Radius, _as.StartAngle, _as.EndAngle);
                    varc.DXFColor = 1;
                }
            });
        }
        /// <summary>
        /// Draws the slab edges as lines offset from the column by half its bounds plus the edge
        /// distance r. Which lines are drawn depends on whether EdgeX, EdgeY or both are set.
        /// </summary>
        void CreateEdge(IGeometryModel model, IPerimeter perimeter)
        {
            Action horizontalEdge = () =>
            {
                vp_Line hel = new vp_Line();
                _Plan.Add(hel);
                // The line runs along y = 0 across the current plan bounds, with 500 added on each
                // side. It is rotated about the origin by the edge angle first and only then
                // shifted in Y.
                hel.SetValue(_Plan.Bounds.X - 500, 0, _Plan.Bounds.X + _Plan.Bounds.Width + 500, 0);
                hel.Drive(new vp_Point(), model.EdgeX.Angle);
                // A positive edge direction puts the edge on the positive Y side; the offset is
                // half the column height plus the edge distance r, e.g. height 40 and r 30 give
                // 50.
                double yydis = (model.EdgeX.Direction == EMathDirection.Positive) ? model.ColumnBounds.Height / 2 + model.EdgeX.r : -(model.ColumnBounds.Height / 2 + model.EdgeX.r);
                hel.Move(0, yydis);
            };
            Action verticalEdge = () =>
            {
                vp_Line vel = new vp_Line();
                _Plan.Add(vel);
                vel.SetValue(0, _Plan.Bounds.Y - 500, 0, _Plan.Bounds.Y + _Plan.Bounds.Height + 500);
                vel.Drive(new vp_Point(), model.EdgeY.Angle);
                // Same rule as the horizontal edge on the X axis: half the column width plus r,
                // with the sign flipped for a negative direction.
                double xxdis = (model.EdgeY.Direction == EMathDirection.Positive) ? model.ColumnBounds.Width / 2 + model.EdgeY.r : -(model.ColumnBounds.Width / 2 + model.EdgeY.r);
                vel.Move(xxdis, 0);
            };
            // With both edges set, the corner is the intersection of the X edge, which passes
            // through (0, yydis) along (1,0) turned by EdgeX.Angle, and the Y edge, which passes
            // through (xxdis, 0) along (0,1) turned by EdgeY.Angle. If there is no intersection,
            // nothing is drawn.
            Action twoEdge = () =>
            {
                double xxdis = (model.EdgeY.Direction == EMathDirection.Positive) ? model.ColumnBounds.Width / 2 + model.EdgeY.r : -(model.ColumnBounds.Width / 2 + model.EdgeY.r);
                double yydis = (model.EdgeX.Direction == EMathDirection.Positive) ? model.ColumnBounds.Height / 2 + model.EdgeX.r : -(model.ColumnBounds.Height / 2 + model.EdgeX.r);
                Vector2D cp = new Vector2D(0, yydis);
                Vector2D vx = new Vector2D(1, 0);
                vx.Rotate(model.EdgeX.Angle);
                Vector2D iv1 = new Vector2D(xxdis, 0);
                Vector2D vy = new Vector2D(0, 1);
                vy.Rotate(model.EdgeY.Angle);
                Vector2D sp = SellaVia.Math.VectorGeo.GetPointOfIntersectionOfTwoLines(cp, vx, iv1, vy);
                if(sp == null) { return; }
                // Makes a box from the plan bounds and grows it to include the corner point, so
                // the edge lines reach past both the shapes and the corner.
                Vector2D min = new Vector2D((double)_Plan.Bounds.X, (double)_Plan.Bounds.Y);
                Vector2D max = new Vector2D((double)_Plan.Bounds.X + (double)_Plan.Bounds.Width, (double)_Plan.Bounds.Y + (double)_Plan.Bounds.Height);
                min.X = System.Math.Min(min.X, sp.X);
                min.Y = System.Math.Min(min.Y, sp.Y);
                max.X = System.Math.Max(max.X, sp.X);
                max.Y = System.Math.Max(max.Y, sp.Y);

                // Each edge length is the box span plus 100, divided by the cosine of the edge
                // angle so that the tilted line still covers the span; a span of 400 at 60 degrees
                // gives 500 / 0.5 = 1000.
                double lx = (max.X - min.X + 100 /*Margin*/);
                lx = lx / System.Math.Cos(model.EdgeX.Angle * Math.PI / 180.0);
                double ly = (max.Y - min.Y + 100/*Margin*/);
                ly = ly / System.Math.Cos(model.EdgeY.Angle * Math.PI / 180.0);
                /// x edge
                vp_Line cel = new vp_Line();
                _Plan.Add(cel);
                // The X edge starts at the corner and points towards cp, so it extends only from
                // the corner onwards and not on both sides.
                vx = cp - sp;
                vx.Normalize();
                vx = vx * lx;
                Vector2D fp = sp + vx;
                cel.SetValue(sp.X, sp.Y, fp.X, fp.Y);
                /// Y edge
                cel = new vp_Line();
                _Plan.Add(cel);
                // The Y edge is built the same way, from the corner towards iv1, with length ly.
                vy = iv1 - sp;
                vy.Normalize();
                vy = vy * ly;
                fp = sp + vy;
                cel.SetValue(sp.X, sp.Y, fp.X, fp.Y);
            };
            // Reset is called before the lambdas read _Plan.Bounds.
            this._Plan.Reset();
            // A wall corner gets no edge lines, because its L outline already faces the edges.
            if (model.EdgeType == EColumnLocation.WallCorner) { return; }
            if (model.EdgeX != null && model.EdgeY == null)
                horizontalEdge();
            else if (model.EdgeY != null && model.EdgeX == null)
                verticalEdge();
            else if (model.EdgeY != null && model.EdgeX != null)
                twoEdge();
        }

        /// <summary>
        /// Draws each opening, plus two lines from the column centre to the tangent points that
        /// VectorGeo returns in vmin and vmax.
        /// </summary>
        void CreateOpenings(IGeometryModel model)
        {
            if (model.Openings.Count == 0) { return; }
            Vector2D vmin = null, vmax = null;
            foreach (var o in model.Openings)
            {
                // An opening with dy below 0.01 is treated as a circle of diameter dx; any other
                // opening is a dx-by-dy rectangle centred on Center.
                if (o.dy < 0.01)
                {
                    VectorGeo.TangentToCircle(new Vector2D(), o.Center, o.dx / 2, 100, ref vmin, ref vmax);
                    vp_Circle circle = new vp_Circle();
                    _Plan.Add(circle);
                    circle.SetValue( o.Center.X, o.Center.Y, o.dx / 2);
                    circle.DXFColor = 6;
                }
                else
                {
                    VectorGeo.TangentToRectangle(new Vector2D(), o.Center.X - o.dx / 2, o.Center.Y - o.dy / 2, o.dx, o.dy, 100, ref vmin, ref vmax);
                    vp_Rectangle rectangle = new vp_Rectangle();
                    _Plan.Add(rectangle);
                    rectangle.SetValueC(o.Center.X - o.dx / 2, o.Center.Y - o.dy / 2, o.dx, o.dy);
                    rectangle.DXFColor = 6;
                }
                // Swaps the two tangent points when IsPointOnRightSide is false, so each pair
                // comes out in the same order relative to the origin.
                if (!VectorGeo.IsPointOnRightSide(new Vector2D(), vmin, vmax))
                {
                    Vector2D vt = vmin;
                    vmin = vmax;
                    vmax = vt;
                }
                vp_Line line = new vp_Line();
                _Plan.Add(line);
                // The two tangent lines get different DXF colours, 1 for vmin and 3 for vmax, so
                // the two sides stay apart in the output.
                line.SetValue(0, 0, vmin.X, vmin.Y);
                line.DXFColor = 1;
                line = new vp_Line();
                _Plan.Add(line);
                line.SetValue(0, 0, vmax.X, vmax.Y);
                line.DXFColor = 3;
            }
        }
    }
}
