/*
 * Computes rail positions and outward directions around an oval or stadium-shaped column whose
 * perimeter lies on an edge, for one of four edge sides. CreatePositionAndDirection reads the
 * model's edge properties and dispatches. The top layout is built directly, and the bottom one by
 * point-reflecting the top result. The left and right ones temporarily swap the model's x/y
 * dimensions and edge, build the top layout, restore the model and rotate the result. The top
 * layout uses a wide variant with two semicircular ends and a straight bottom when x exceeds y,
 * and a tall variant with one lower semicircle otherwise; both mix main, secondary and
 * constructive rails with gap markers, append opening rails, sort, and empty the list when fewer
 * than two main or secondary rails remain.
 */
using SellaVia.Data;
using SellaVia.Math;
using RalroTia.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// Relies on the base class for m_model, m_angle, m_secondaryRailCount and
    /// CreatePositionAndDirectionFromOpenings; the left and right layouts change m_model during a
    /// call, so one model must not be shared by concurrent calls.
    /// </summary>
    internal class PositionDirectionStrategy_OvalEdge_Radial : PositionDirectionStrategy_Oval_Base
    {
        /// <summary>
        /// angle is in degrees, as the Sin conversions and Rotate calls below treat it;
        /// secondaryRailCount sets how many secondary rails fall between two main rails, since the
        /// step is angle / (secondaryRailCount + 1).
        /// </summary>
        public PositionDirectionStrategy_OvalEdge_Radial(IArrangementModel model, double angle, int secondaryRailCount)
   : base(model, angle, secondaryRailCount) { }

        /// <summary>
        /// Returns null, not an empty list, when the model is missing, is not an edge type, or has
        /// both or neither of EdgeX and EdgeY set; an empty list instead means the geometry fits no
        /// rails.
        /// </summary>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            if (m_model == null || m_model.InnerPerimeterAdditionalProperties.EdgeType != EColumnLocation.Edge)
            {
                return null;
            }

            // EdgeX with direction Positive selects the top layout, and EdgeX with Negative selects its
            // point mirror. EdgeY with Negative maps to the left side and EdgeY with Positive maps to the
            // right side.
            if (m_model.InnerPerimeterAdditionalProperties.EdgeX != null &&
               m_model.InnerPerimeterAdditionalProperties.EdgeY == null &&
               m_model.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_EdgeTop();
            }

            if (m_model.InnerPerimeterAdditionalProperties.EdgeX != null &&
                 m_model.InnerPerimeterAdditionalProperties.EdgeY == null &&
                 m_model.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
            {
                return CreatePositionAndDirection_EdgeBottom();
            }

            if (m_model.InnerPerimeterAdditionalProperties.EdgeY != null &&
               m_model.InnerPerimeterAdditionalProperties.EdgeX == null &&
               m_model.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePositionAndDirection_EdgeLeft();
            }

            if (m_model.InnerPerimeterAdditionalProperties.EdgeY != null &&
            m_model.InnerPerimeterAdditionalProperties.EdgeX == null &&
            m_model.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_EdgeRight();
            }

            return null;
        }

        /// <summary>
        /// Works in a frame with its origin at the oval's centre and x along the long side. When x
        /// exceeds y the shape is read as two semicircles of radius y/2 centred at (±D, 0), joined
        /// by straight sides at y = ±r; rails go on the lower half, with edge rails rising from y =
        /// 0 at x = ±a.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeTop()
        {
            var model = m_model as IColumnOvalModel;
            // Equal sides also take the tall variant.
            if (model.x <= model.y)
            {
                return CreatePositionAndDirectionForB_GT_A();
            }

            var retList = new List<IPositionAndDirection>();
            // tol absorbs floating error in the comparisons against 0.75 * dm and against the hole
            // bounds.
            var tol = 0.00001;

            // Case 1: Compute if at least one rail can be arranged
            // If edge.r > 0.75 * dm - x_max * sin(2 * angle) + x_max/2
            var y = (model.y / 2 + model.sr0_Factor * model.dm) * System.Math.Sin(m_angle * 2 / 180 * System.Math.PI) - model.y / 2;
            // Example: with an angle of 45 the sine term is sin(90°) = 1, so y reduces to
            // sr0_Factor * dm and the exit fires when model.y + EdgeX.r + sr0_Factor * dm falls
            // below 0.75 * dm; it returns an empty list, not null.
            if (model.y + model.EdgeX.r + y < 0.75 * model.dm - tol)
            {
                return retList;
            }
            // a and b are the half extents; r equals b because each end is a semicircle spanning
            // the full height, and D = a - r is how far each arc centre sits from the origin.
            var a = model.x / 2;
            var b = model.y / 2;
            var r = model.y / 2;
            var D = (model.x - model.y) / 2;
            // d is the hole width along x and c half the inner length; the hole occupies |X| < a -
            // c, which equals d/2 when x1 < x. Example: x = 1000 and x1 = 600 give d = 400 and a
            // hole over -200 < X < 200.
            var d = System.Math.Abs(model.x - model.x1);
            var c = model.x1 / 2;
            // this has to be considered, only if arrangement is inside
            bool bHasHole = d > 0.0001;

            // angle between 2 rails
            var dAngle = m_angle / (m_secondaryRailCount + 1);

            // rails numbers
            int n1 = 0;
            // n2 counts dAngle steps in a quarter turn; Convert.ToInt32 rounds to nearest, so 90 /
            // dAngle need not be whole. Example: angle 30 with 2 secondary rails gives dAngle 10
            // and n2 9, so the first arc loop runs k = 0..8 and the second, with n4 = 10, runs k =
            // 1..9.
            int n2 = System.Convert.ToInt32(90 / dAngle);
            int n3 = 1;
            int n4 = n2 + 1;

            // rail distance for inner rail
            #region Inner rail distance
            // rail distance for inner rail
            double d1 = 1.5 * model.dm;
            int n = MathPlus.RoundDown<int>(D / d1);

            // limit is the 0.75 * dm clearance compared with the height from the centre line to
            // the edge; upper rails exist only when b plus the edge distance r exceeds it.
            double limit = 0.75 * model.dm;
            // subtract top rail
            bool bUpperRailRequired = (b + model.EdgeX.r + tol) > limit;

            // subtract top rail if needed, compute new rail number
            if(!bUpperRailRequired)
            {
                // Without upper rails the arc ranges are trimmed near the horizontal ends: the
                // first loop stops secondaryRailCount steps earlier and the second starts at index
                // secondaryRailCount + 1. Example: with dAngle 10 and 2 secondary rails, n2 drops
                // from 9 to 7 and n3 rises from 1 to 3.
                int N_SecondaryRail_Between_StartEndVector = m_secondaryRailCount + 1; //top rail is always required
                n3 = N_SecondaryRail_Between_StartEndVector;
                n2 = n2 - (N_SecondaryRail_Between_StartEndVector - 1);
            }
            // case 2: 2d / d1 + 1 >= n  := come with rails on top
            if (2 * D < 0.75 * model.dm)
            {
                // When the straight side is shorter than 0.75 * dm, one bottom rail is placed at x
                // = 0, since d_inner_k becomes D and -D + D = 0, and both arc loops drop the
                // secondaryRailCount + 1 positions next to the bottom point.
                n = 1;
                n1 = 1 + m_secondaryRailCount; // add 1
                n4 = n4 - (1 + m_secondaryRailCount); // subtract 1
            }
            else
            {
                // compute rails position
                n = MathPlus.RoundUp<int>(2 * D / d1) - 1;
            }

            #endregion

           
            #region Add side rail
            #region left rail
            // Walks the arc centred at (D, 0) from its bottom point (D, -r) in dAngle steps, with
            // direction 270 + dAngle_k following the point's angle around that centre. A step
            // whose angle is a multiple of m_angle is main: with m_angle 30 and dAngle 10, k = 3
            // gives 30 (main) and k = 4 gives 40 % 30 = 10 (secondary).
            for (int k = n1; k < n2; k++)
            {
                var dAngle_k = dAngle * k;
                var p1 = new Vector2D(0, -r);
                p1.Rotate(dAngle_k);
                p1.Translate(D, 0);
                retList.Add(new PositionAndDirection(p1, 270 + dAngle_k)
                {
                    IsTypeOf = ((dAngle_k % m_angle) < 0.01) ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail
                });
            }
            #endregion


            #region bottom rail

            // Bottom rails split the straight segment of length 2D into n + 1 equal gaps, so none
            // sits on the arc joints at ±D. Example: D = 300 and dm = 100 give 2D / d1 = 4, n = 3
            // and gaps of 150, so rails sit at x = -150, 0 and 150.
            var d_inner_k = 2 * D / (n + 1); // distance between different rail
            for (int k = 0; k < n; k++)
            {
                Vector2D p = new Vector2D(0, -r);
                p.Translate(-D + d_inner_k * ( k + 1), 0);

                // With a hole, only rails outside the hole's x-range stay Primary. Rails over the
                // hole are kept as ConstructiveRail only when further rails are allowed, and are dropped
                // otherwise.
                if (bHasHole)
                {
                    // A rail stays main only at or beyond the hole ends ±(a - c), with tol
                    // widening each bound, so a rail exactly at a hole end counts as outside.
                    if (p.X <=0 +tol && p.X <= -a + c + tol ||  
                        p.X >= 0 - tol && p.X >= a - c -tol)
                    {
                        retList.Add(new PositionAndDirection(p, 270)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail
                        });
                    }
                    else
                    {
                        if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            retList.Add(new PositionAndDirection(p, 270)
                            {
                                IsTypeOf = EPositionAndDirection.ConstructiveRail
                            });
                        }
                    }
                }
                else
                {
                    retList.Add(new PositionAndDirection(p, 270)
                    {
                        IsTypeOf = EPositionAndDirection.MainRail
                    });
                }



            }
            #endregion



            #region right rail
            // Covers the arc centred at (-D, 0): starting from (0, r) and adding 90 to the angle
            // places k = 9 with dAngle 10 at angle 180, the bottom point (-D, -r), while smaller k
            // climb toward the left end.
            for (int k = n3; k < n4; k++)
            {
                var dAngle_k = (dAngle * k +90) % 360;
                Vector2D p = new Vector2D(0, r);
                p.Rotate(dAngle_k);
                p.Translate(-D, 0);
                retList.Add(new PositionAndDirection(p, 90 + dAngle_k)
                {
                    IsTypeOf = (dAngle_k % m_angle < 0.01) ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail
                });
            }
            #endregion


            #region Right and wrong direction => Special case
            // Applies only when the straight side is too short, so the arc loops skipped positions
            // near the bottom, and secondary rails exist; it fills those secondaryRailCount slots
            // with rails computed on the upper-right quarter and reflected below the centre line.
            if (2 * D < 0.75 * model.dm
                && m_secondaryRailCount > 0
                )
            {
                Vector2D v0 = new Vector2D(0, r);
                Vector2D v0_ = new Vector2D(0, r);
                v0_.Rotate(-m_angle);
                v0_.Translate(D, 0);

                Vector2D v1 = new Vector2D(0, r);
                Vector2D v1_ = new Vector2D(v1);
                v1_.Translate(D, 0); // now we need to know intersection points, possible, that one is not valid
                // Reference points come from VectorGeo.EvenDistributionBetWeenVectors between v0_,
                // the top point turned by -m_angle and shifted onto the right centre, and v0 = (0,
                // r); they are read by index 0..secondaryRailCount - 1.
                var intersectionPoints = VectorGeo.EvenDistributionBetWeenVectors(v0_, v0, m_secondaryRailCount);

                var newAngle = (m_angle / (m_secondaryRailCount + 1));
                var rotationTransformYAxis = new System.Windows.Media.Matrix(-1, 0, 0, 1, 0, 0);
                var rotationTransX = new System.Windows.Media.Matrix(1, 0, 0, -1, 0, 0);

                for (int i = 0; i < m_secondaryRailCount; i++)
                {
                    // Ray angles step up from 90 - m_angle by newAngle; with m_angle 30 and 2
                    // secondary rails, newAngle is 10, so i = 0 and 1 give 70 and 80.
                    var tmpAngle = 90 - m_angle + newAngle * (i + 1);
                    Vector2D v = intersectionPoints[i];
                    Vector2D vDir = new Vector2D(1, 0);
                    vDir.Rotate(tmpAngle);
                    vDir *= r;
                    vDir += intersectionPoints[i];

                    // The ray from v is first cut against the top side between (0, r) and (D, r);
                    // failing that, against the right arc centred at (D, 0) limited to 0..90
                    // degrees; failing both, the reference point itself is used.
                    var intersection = VectorGeo.IntersectionLineLine(v1, v1_, v, vDir, true, false);
                    // no intersection found, this could happen, if a line [v,vDir] is above the one defined by [v1,v1_]
                    // this test ensure that we compute the intersection with the arc, a line from middle-point and defined by [v,vDir]
                    if (intersection == null)
                    {
                        intersection = VectorGeo.IntersectionLineCircle(new Vector2D(D, 0),
                            r,
                            v,
                            vDir,
                            0, 90, true);
                        if (intersection == null)
                        {
                            intersection = intersectionPoints[i];
                        }
                    }

                    var p = new PositionAndDirection(intersection, tmpAngle)
                    {
                        IsTypeOf = EPositionAndDirection.SecondaryRail
                    };

                    // add rail in second quadrant
                    rotationTransformYAxis.TransformVector2D(p.Position);
                    rotationTransformYAxis.TransformVector2D((Vector2D)p.Direction);

                    // Mirroring across the y axis and then the x axis negates both coordinates, so
                    // this copy lands at (-x, -y), with its direction turned by 180 degrees.
                    rotationTransX.TransformVector2D(p.Position);
                    rotationTransX.TransformVector2D((Vector2D)p.Direction);

                    retList.Add(p);

                    // rail is symmetric on x axis
                    p = new PositionAndDirection(intersection, tmpAngle)
                    {
                        IsTypeOf = EPositionAndDirection.SecondaryRail
                    };


                    // push to 4 quadrant
                    rotationTransX.TransformVector2D(p.Position);
                    rotationTransX.TransformVector2D((Vector2D)p.Direction);

                    // This second copy is only mirrored across the x axis and lands at (x, -y), so
                    // each slot yields a pair of rails below the centre line, one on each side.
                    retList.Add(p);
                }
            }
            #endregion

            #endregion

            #region Add upper and lower ownRail
            // The GapPoint entries mark the hole ends on the bottom side and the top point. They
            // are not counted as main or secondary rails in the final check.
            if (bHasHole)
            {
                // Hole ends on the bottom side sit at x = ±d/2, matching the bounds used for the
                // bottom rails above.
                retList.Add(new PositionAndDirection(new Vector2D(-d / 2, -r), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
                retList.Add(new PositionAndDirection(new Vector2D(d / 2, -r), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
            }
            // The top point is always added, so even a hole-free result holds one GapPoint unless
            // the final check clears the list.
            var uPAD = new PositionAndDirection(new Vector2D(0, r), 90) { IsTypeOf = EPositionAndDirection.GapPoint };
            retList.Add(uPAD);
            #endregion

            #region edge Rail
            // p2 stays the zero vector, so the edge rails below sit exactly on the side ends at x
            // = ±a.
            Vector2D p2 = new Vector2D();

            double conLocation = 1.5;
            #region top/bottom
            if (bUpperRailRequired)
            {
                // N_edgeRail + 1 rails per side run from y = 0 up to b + EdgeX.r - limit in equal
                // steps. Example: b = 200, EdgeX.r = 100 and dm = 100 give limit 75, a span of
                // 225, N_edgeRail = 2 and edge_add 112.5, so rails sit at y = 0, 112.5 and 225 on
                // both sides.
                var N_edgeRail = MathPlus.RoundDown<int>((b + model.EdgeX.r - limit -tol) / (conLocation * model.dm)) + 1;
                var edge_add = (b + model.EdgeX.r - limit) / N_edgeRail;
                for (int i = 0; i <= N_edgeRail; i++)
                {
                    Vector2D p1 = new Vector2D(-a, 0);
                    p1 += p2;
                    p1.Y += i * edge_add;

                    // Direction 180 faces out of the left end; the matching loop below uses 0 for
                    // the right end.
                    retList.Add(new PositionAndDirection(p1, 180));
                }

                for (int i = 0; i <= N_edgeRail; i++)
                {
                    Vector2D p1 = new Vector2D(a, 0);
                    p1 += p2;
                    p1.Y += i * edge_add;

                    retList.Add(new PositionAndDirection(p1, 0));
                }
            }
            else
            {
                // Without upper rails, one extra secondary rail per side is placed at height b +
                // EdgeX.r - limit on the ends. It is added only if it is not below v, the tip of
                // the lowest-angle main rail extended by sr0_Factor * dm.
                if (bUpperRailRequired == false)
                {
                    // this rail can be a copy of secondary rail with index = m_secondaryrailCount * 2
                    // it will have the same position 

                    var  edgeRail = retList.Where(rail => rail.IsTypeOf == EPositionAndDirection.MainRail).OrderBy(rail => ((Vector2D)rail.Direction).Angle).FirstOrDefault();

                    var v = edgeRail.Position + (Vector2D)edgeRail.Direction * model.sr0_Factor * model.dm;


                    // -r - D equals -a, so v1 lies on the left end; the same tip v is tested for
                    // both sides, and SubCategory 1 marks these rails.
                    var v1 = new Vector2D(-r, 0);
                    v1.Translate(-D, 0);
                    v1.Y +=b + model.EdgeX.r - limit;

                    if(v.Y <= v1.Y)
                    retList.Add(new PositionAndDirection(v1, 180) { IsTypeOf = EPositionAndDirection.SecondaryRail, SubCategory = 1 });

                    v1 = new Vector2D(r, 0);
                    v1.Translate(D, 0);
                    v1.Y += b + model.EdgeX.r - limit;

                    if(v.Y <= v1.Y)
                    retList.Add(new PositionAndDirection(v1, 0) { IsTypeOf = EPositionAndDirection.SecondaryRail, SubCategory = 1 });
                }
            }
            #endregion
            #endregion
            #region openings
            // Opening rails join the list before the final check, so they are sorted with the rest
            // and transformed along with it by the bottom, left and right layouts.
            if (m_model.Openings.Count > 0)
            {
                var wall_rail_opening = CreatePositionAndDirectionFromOpenings();
                if (wall_rail_opening.Count() > 0)
                {
                    retList.AddRange(wall_rail_opening);
                }
            }
            #endregion

            #region correct if arrangement contains only one element
            // this could happen if edge width is too small, or angle creates asymmetric distribution
            retList.Sort();
            // Only main and secondary rails count, and gap points and constructive rails do not,
            // so a list with one rail plus markers is emptied and the caller gets an empty list,
            // not null.
            var nElements = retList.Count((rail) =>
                                          rail.IsTypeOf == EPositionAndDirection.MainRail ||
                                          rail.IsTypeOf == EPositionAndDirection.SecondaryRail);
            if (nElements < 2)
            {
                retList.Clear();
            }
            #endregion

            return retList;
        }

        /// <summary>
        /// Builds the top layout and negates both coordinates of every position and direction, a
        /// 180-degree turn about the centre; a null from the top layout passes through as null.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeBottom()
        {
            List<IPositionAndDirection> positionAndDirection_EdgeTop = CreatePositionAndDirection_EdgeTop();
            var matirx = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0);

            if (positionAndDirection_EdgeTop == null)
            {
                return null;
            }

            foreach (var n in positionAndDirection_EdgeTop)
            {
                matirx.TransformVector2D(n.Position);
                matirx.TransformVector2D((Vector2D)n.Direction);
            }
            // the elements are not more sorted
            positionAndDirection_EdgeTop.Sort();

            return positionAndDirection_EdgeTop;
        }

        /// <summary>
        /// Reuses the top layout by swapping the model's axes: EdgeY becomes EdgeX, and x/x1 swap
        /// with y/y1, so the edge appears at the top of a frame whose x axis is the model's y. Only
        /// the edge's r is read there, not its Direction. Nothing may return between the swap and
        /// the restore, or the model stays changed.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeLeft()
        {
            var model = m_model as IColumnRectangleModel;

            // Temporary change geometry model
            var EdgeY = model.EdgeY;
            model.EdgeX = EdgeY;
            model.EdgeY = null;

            var t_y = model.x;
            var t_y1 = model.x1;

            model.x = model.y;
            model.x1 = model.y1;

            model.y = t_y;
            model.y1 = t_y1;

            var positionAndDirection_EdgeTop = CreatePositionAndDirection_EdgeTop();

            //recover
            model.EdgeX = null;
            model.EdgeY = EdgeY;
            // Restoring reads model.x and model.x1, which still hold the old y and y1 after the
            // swap, before x and x1 are reset from the saved t_y and t_y1; reordering these lines
            // would lose a value.
            model.y = model.x;
            model.y1 = model.x1;

            model.x = t_y;
            model.x1 = t_y1;
            var matirx = System.Windows.Media.Matrix.Identity;
            // WPF Matrix.Rotate(90) maps (x, y) to (-y, x), so the top point (0, r) of the
            // computed layout ends up on the left at (-r, 0).
            matirx.Rotate(90);


            if (positionAndDirection_EdgeTop == null)
            {
                return null;
            }

            foreach (var n in positionAndDirection_EdgeTop)
            {
                matirx.TransformVector2D(n.Position);
                matirx.TransformVector2D((Vector2D)n.Direction);
            }
            // the elements are not more sorted
            positionAndDirection_EdgeTop.Sort();

            return positionAndDirection_EdgeTop;
        }

        /// <summary>
        /// Uses the same swap and restore as the left layout; only the final transform differs.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeRight()
        {
            var model = m_model as IColumnRectangleModel;

            // Temporary change geometry model
            var EdgeY = model.EdgeY;
            model.EdgeX = EdgeY;
            model.EdgeY = null;

            var t_y = model.x;
            var t_y1 = model.x1;

            model.x = model.y;
            model.x1 = model.y1;

            model.y = t_y;
            model.y1 = t_y1;

            var positionAndDirection_EdgeTop = CreatePositionAndDirection_EdgeTop();

            //recover
            model.EdgeX = null;
            model.EdgeY = EdgeY;

            model.y = model.x;
            model.y1 = model.x1;

            model.x = t_y;
            model.x1 = t_y1;

            var matirx = System.Windows.Media.Matrix.Identity;
            matirx.Rotate(90);
            // Combining the point reflection with the 90-degree rotation maps (x, y) to (y, -x),
            // so the top point (0, r) ends up on the right at (r, 0).
            matirx = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0) * matirx;


            if (positionAndDirection_EdgeTop == null)
            {
                return null;
            }

            foreach (var n in positionAndDirection_EdgeTop)
            {
                matirx.TransformVector2D(n.Position);
                matirx.TransformVector2D((Vector2D)n.Direction);
            }
            // the elements are not more sorted
            positionAndDirection_EdgeTop.Sort();

            return positionAndDirection_EdgeTop;
        }
        /// <summary>
        /// Tall variant for x &lt;= y: one lower semicircle of radius x/2 centred at c below the
        /// origin carries the fanned rails, and straight-side rails at x = ±a rise toward the edge
        /// at the top.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirectionForB_GT_A()
        {
            var model = m_model as IColumnOvalModel;

            var retList = new List<IPositionAndDirection>();
            var tol = 0.00001;

            // Case 1: Compute if at least one rail can be arranged
            // If edge.r > 0.75 * dm - x_max * sin(2 * angle) + x_max/2
            var y = (model.x / 2 + model.sr0_Factor * model.dm) * System.Math.Sin(m_angle * 2 / 180 * System.Math.PI) - model.x / 2;
            // Same early exit as the wide variant, but the sine term is built from the short side
            // x, since the arc radius is now x/2.
            if (model.y + model.EdgeX.r + y < 0.75 * model.dm - tol)
            {
                return retList;
            }
            var a = model.x / 2;
            var b = model.y / 2;
            // With x <= y, r is x/2.
            var r = System.Math.Min(model.x, model.y) / 2;

            var dAngle = m_angle / (m_secondaryRailCount + 1);
            // n counts dAngle steps in a half turn; m_angle 30 with 2 secondary rails gives dAngle
            // 10 and n 18.
            int n = System.Convert.ToInt32(180 / dAngle);
            // c is the lower semicircle's centre; with x = 400 and y = 1000 it lies at (0, -300),
            // where the arc meets the straight sides.
            Vector2D c = new Vector2D(0, -(model.y - model.x) / 2);

            var h1 = System.Math.Abs(model.y - model.y1);
            bool bHasHole = h1 > 0.0001;

            // define location
            var costLocation = 0.75;

            double limit = costLocation * model.dm;

            // b1 is the distance from c to the top side; with x = 400 and y = 1000 it is 500 + 300
            // = 800.
            var b1 = model.y / 2 - c.Y;
            // subtract top rail
            bool bUpperRailRequired = (b1 + model.EdgeX.r + tol) > limit;


            int nStart = 0;
            int nEnd = n;
            // Without upper rails, secondaryRailCount + 1 steps are trimmed from each end, so with
            // n 18 and 2 secondary rails the loop runs k = 3..15 instead of 0..18.
            if(bUpperRailRequired == false)
            {
                int N_SecondaryRail_Between_StartEndVector = m_secondaryRailCount + 1; //top rail is always required
                nStart = N_SecondaryRail_Between_StartEndVector;
                nEnd = n - N_SecondaryRail_Between_StartEndVector;
            }

            // Angles start at 180 and grow by dAngle, becoming 0 when dAngle * k reaches 180; each
            // point is c plus r along that angle and faces radially out, so k = 0 lands at (-r,
            // c.Y). An angle that is a multiple of m_angle marks a main rail.
            for (int k = nStart; k <= nEnd; k++)
            {
                var tmpAngle = (dAngle * k + 180) % 360;
                Vector2D v = new Vector2D(r, 0);
                v.Rotate(tmpAngle);
                v += c;
                retList.Add(new PositionAndDirection(v, tmpAngle)
                {
                    IsTypeOf = (tmpAngle % m_angle < 0.01) ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail

                });
            }

            #region Add upper and lower ownRail
            // Top point marker at (0, y/2).
            var vA = new Vector2D(0, model.y / 2);
            PositionAndDirection pad = new PositionAndDirection(vA, 90)
            {
                IsTypeOf = EPositionAndDirection.GapPoint
            };

            retList.Add(pad);

            if (bHasHole)
            {
                // With a hole, GapPoint marks are placed at both hole ends on each long side. Here
                // h1 is the difference between y and y1.
                retList.Add(new PositionAndDirection(new Vector2D(-a, -h1 / 2), 180)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                });
                retList.Add(new PositionAndDirection(new Vector2D(-a, h1 / 2), 180)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                });

                retList.Add(new PositionAndDirection(new Vector2D(a, -h1 / 2), 0)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                });
                retList.Add(new PositionAndDirection(new Vector2D(a, h1 / 2), 0)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                });
            }
            // a1 is half the inner height, so b - a1 = h1/2 when y1 < y, the same bound as the
            // hole-end markers.
            var a1 = model.y1 / 2.0;
            #endregion

            #region edge Rail
            double conceptLocation = 1.5;

            #region top/bottom
            // Side rails appear only when b1 + EdgeX.r exceeds 1.5 * dm, a higher bar than the
            // 0.75 * dm used for bUpperRailRequired.
            if (b1 + model.EdgeX.r - costLocation * model.dm + tol > costLocation * model.dm)
            {
                // Example: x = 400, y = 1000, EdgeX.r = 0 and dm = 100 give b1 = 800, a span of
                // 725, N_edgeRail = 5 and edge_add 145; starting at i = 1 from c.Y = -300, rails
                // sit at y = -155, -10, 135, 280 and 425, with none at the arc joint.
                var N_edgeRail = MathPlus.RoundDown<int>((b1 + model.EdgeX.r - costLocation * model.dm -tol) / (conceptLocation * model.dm)) + 1;
                var edge_add = (b1 + model.EdgeX.r - costLocation * model.dm) / N_edgeRail;
                for (int i = 1; i <= N_edgeRail; i++)
                {
                    Vector2D p = new Vector2D(-a, 0);
                    p += c;
                    p.Y += i * edge_add;


                    // With y1 = 800 the hole covers |Y| < 100, so in the example above the rail at
                    // -10 becomes constructive or is dropped.
                    if (bHasHole)
                    {
                        // Side rails that lie within the hole's y-range become ConstructiveRail, or are
                        // dropped, in the same way as the bottom rails of the wide case.
                        if (p.Y <= 0 +tol && p.Y <= - b + a1 +tol || 
                            p.Y >= 0 -tol && p.Y >= b - a1 - tol)
                        {
                            retList.Add(new PositionAndDirection(p, 180)
                            {
                                IsTypeOf = EPositionAndDirection.MainRail
                            });
                        }
                        else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            retList.Add(new PositionAndDirection(p, 180)
                            {
                                IsTypeOf = EPositionAndDirection.ConstructiveRail
                            });
                        }
                    }
                    else
                    {
                        retList.Add(new PositionAndDirection(p, 180)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail
                        });
                    }

                }

                // The right side repeats the same heights and hole rule at x = a with direction 0.
                for (int i = 1; i <= N_edgeRail; i++)
                {
                    Vector2D p = new Vector2D(a, 0);
                    p += c;
                    p.Y += i * edge_add;

                    if (bHasHole)
                    {
                        if (p.Y <= 0 +tol && p.Y <= - b + a1 +tol || 
                            p.Y >= 0 -tol && p.Y >= b - a1 - tol)
                        {
                            retList.Add(new PositionAndDirection(p, 0)
                            {
                                IsTypeOf = EPositionAndDirection.MainRail
                            });
                        }
                        else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            retList.Add(new PositionAndDirection(p, 0)
                            {
                                IsTypeOf = EPositionAndDirection.ConstructiveRail
                            });
                        }
                    }
                    else
                    {
                        retList.Add(new PositionAndDirection(p, 0)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail
                        });
                    }

                }
            }
            else
            {
                // Only without upper rails, one secondary rail per side is added at height b +
                // EdgeX.r - 0.75 * dm, measured from the origin, when it is no lower than the tip
                // of the lowest-angle main rail extended by sr0_Factor * dm. When upper rails are
                // required but the 1.5 * dm bar is missed, no side rail is added.
                if(bUpperRailRequired == false)
                {
                    // this rail can be a copy of secondary rail with index = m_secondaryrailCount * 2
                    // it will have the same position 

                    var edgeRail = retList.Where(rail => rail.IsTypeOf == EPositionAndDirection.MainRail).OrderBy(rail => ((Vector2D)rail.Direction).Angle).FirstOrDefault();

                    var v = edgeRail.Position + (Vector2D)edgeRail.Direction * model.sr0_Factor * model.dm;


                    // Here r equals a, so x = ±r puts these rails on the straight sides.
                    var v1 = new Vector2D( -r, 0);
                    v1.Y += b + model.EdgeX.r - costLocation * model.dm;

                    if(v.Y <= v1.Y)
                    retList.Add(new PositionAndDirection(v1, 180) { IsTypeOf = EPositionAndDirection.SecondaryRail, SubCategory = 1 });

                    v1 = new Vector2D(r, 0);
                    v1.Y += b + model.EdgeX.r - costLocation * model.dm;

                    if(v.Y <= v1.Y)
                    retList.Add(new PositionAndDirection(v1, 0) { IsTypeOf = EPositionAndDirection.SecondaryRail, SubCategory = 1 });

                }
            }
            #endregion

            #endregion
            #region openings
            // Openings join the list before the final check, so they are sorted with the rest and
            // transformed by the other edge layouts.
            if (m_model.Openings.Count > 0)
            {
                var wall_rail_opening = CreatePositionAndDirectionFromOpenings();
                if (wall_rail_opening.Count() > 0)
                {
                    retList.AddRange(wall_rail_opening);
                }
            }
            #endregion

            #region correct if arrangement contains only one element
            // this could happen if edge width is too small, or angle creates asymmetric distribution
            retList.Sort();
            // Same final rule as the wide variant: fewer than two main or secondary rails empties
            // the list.
            var nElements = retList.Count((nL) =>
                                          nL.IsTypeOf == EPositionAndDirection.MainRail ||
                                          nL.IsTypeOf == EPositionAndDirection.SecondaryRail);
            if(nElements < 2)
            {
                retList.Clear();
            }
            #endregion

            return retList;
        }
    }
}
