/*
 * Provides the shared calculations for strategies that lay out stud rails around a column. A
 * derived class implements Run and fills the result properties from these helpers. One helper
 * searches for the stud-zone length at which the outer perimeter reaches the required length.
 * Others measure the largest or smallest gap between neighbouring rails, choose a stud height on a
 * slab with two thicknesses, and check stud length against regional limits. All of them read the
 * model passed to the constructor. GetStudHeight depends on a border coordinate that
 * SetDistanceToBorderLineWithGreaterSlabthickness stores, so that method must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalroTia.Contracts;
using SellaVia.Measurement;
using SellaVia.Math;

namespace RalroTia.Calculation.EC2
{
    abstract class ArrangementStrategy_Base
    {
        #region Members

        /// <summary>
        /// Model supplying geometry, effective depth d, required outer perimeter u_out_req and the
        /// perimeter service; every helper reads from it.
        /// </summary>
        protected ArrangementStrategy_Model m_model;
        /// <summary>
        /// Coordinate of the slab-thickness border line relative to the column centre, shifted by a
        /// margin. It is written only by SetDistanceToBorderLineWithGreaterSlabthickness and read
        /// by GetStudHeight, and stays 0 until that method runs.
        /// </summary>
        protected double m_borderLineToGreaterThickness;
        #endregion

        #region Properties

        /// <summary>
        /// Starts as an empty list rather than null, so callers can add to it or enumerate it
        /// without a check.
        /// </summary>
        public List<IOpeningTangentLength> OpeningTangentLengths { get; protected set; } = new List<IOpeningTangentLength>();
        #endregion

        #region Ctor

        /// <summary>
        /// Only stores the model and type; no calculation happens until the derived Run is called.
        /// </summary>
        public ArrangementStrategy_Base(ArrangementStrategy_Model model, EArrangementType arrangementType)
        {
            m_model = model;
            ArrangementType = arrangementType;
        }
        
        #endregion

        #region Properties

        public EArrangementType ArrangementType { get; protected set; }

        /// <summary>
        /// The values below are results that derived classes set during Run; the base class itself
        /// sets only ErrorID and the two length-limit flags.
        /// </summary>
        public double ls_req { get; protected set; }
        public double req_SlabSize { get; protected set; }

        public double ls_prov { get; protected set; }

        public double u_out_prov { get; protected set; }

        public IArrangement Arrangement { get; protected set; }

        public IPerimeter u_out { get; protected set; }
        public double AsAnchorTotal { get; protected set; }
        public int AnchorCount { get; protected set; }

        public EErrorID ErrorID { get; protected set; }
        public double fyk { get; protected set; }
        public double vRd_cs { get; protected set; }

        /// <summary>
        /// Both flags are cleared and set only by IsStudLengthAllowed, and each call sets at most
        /// one of them.
        /// </summary>
        public bool MinimumAnchorlengthUndercut { get; protected set; }
        public bool MaximumAnchorlengthExceeded { get; protected set; }
        #endregion


        #region Methods

        /// <summary>
        /// Derived classes put their whole calculation here and publish it through the
        /// protected-set properties.
        /// </summary>
        public abstract void Run();
        #endregion

        #region Methods

        /// <summary>
        /// Finds the stud-zone length ls at which the angular outer perimeter, measured at distance
        /// ls + kd, just reaches u_out_req. It first steps outward in steps of 2d to bracket the
        /// answer, then halves the bracket. For example, with d = 200 the steps are 400, 800 and so
        /// on; if 400 is short and 800 suffices, bisection starts at 600 between 400 and 800.
        /// </summary>
        protected double Calculation_ls_req_radial(IList<IPositionAndDirection> positionAndDirection)
        {
            double ls0 = 0;
            double kd = m_model.GeometryModel.kd;
            double lsVorher = 0;
            double lsNachher = 10 * m_model.d;

            // A first probe at ls = 0: if the perimeter at kd already suffices, no stud zone is
            // needed and 0 is returned.
            var u_out_Vorher = m_model.PerimeterService.Get_uOut_Angular(m_model.GeometryModel, ls0 + kd, positionAndDirection);
            if (u_out_Vorher == null)
            {
                ErrorID = EErrorID.EC2_uOut_Angular_not_found;
                // A large value is returned together with ErrorID, so the caller can tell this
                // case apart from a real length.
                return 9999999;
            }
            if (u_out_Vorher.length >= m_model.u_out_req)
            {
                return 0;
            }
            // Coarse stepping: n counts steps of 2d, and the loop ends at the first step whose
            // perimeter reaches the requirement.
            int n = 0;
            do
            {
                n++;
                ls0 = n * 2 * m_model.d;
                u_out_Vorher = m_model.PerimeterService.Get_uOut_Angular(m_model.GeometryModel, ls0 + kd, positionAndDirection);
                if (u_out_Vorher.length >= m_model.u_out_req)
                {
                    // Brackets the answer between the previous step and this one; this replaces
                    // the initial upper bound of 10d.
                    lsVorher = (n - 1) * 2 * m_model.d;
                    lsNachher = ls0;
                    // If the perimeter hits the requirement within 0.0001, the step itself is the
                    // answer and bisection is skipped.
                    if (Math.Abs(u_out_Vorher.length - m_model.u_out_req) < 0.0001)
                    {
                        return ls0;
                    }
                }
            } while (u_out_Vorher.length < m_model.u_out_req); // u_out.length is greater than u_out_req interval found

            // Bisection starts at the midpoint of the bracket.
            ls0 = ((lsNachher - lsVorher) / 2) + lsVorher;
            // Runs until the bracket is narrower than 0.001, so the result is within that
            // tolerance of the crossing.
            while (System.Math.Abs(lsNachher - lsVorher) > 0.001)
            {
                var u_out = m_model.PerimeterService.Get_uOut_Angular(m_model.GeometryModel, ls0 + kd, positionAndDirection);
                // A perimeter longer than required moves the upper bound down; an equal or shorter
                // one moves the lower bound up.
                if (u_out.length > m_model.u_out_req)
                {
                    lsNachher = ls0;
                    ls0 -= (ls0 - lsVorher) / 2;
                }
                else
                {
                    lsVorher = ls0;
                    ls0 = ((lsNachher - ls0) / 2) + ls0;
                }
            }

            return ls0;
        }

        /// <summary>
        /// Returns the largest straight distance between consecutive positions taken in list order,
        /// including the pair from the last back to the first. Each point lies ri along its
        /// position's direction from that position.
        /// </summary>
        protected double Calculation_Distance(IList<IPositionAndDirection> positionAndDirection, double ri, bool secondaryRails = false)
        {
            // With fewer than two positions there is no pair, so 0 is returned.
            if (positionAndDirection == null || positionAndDirection.Count < 2)
            {
                return 0;
            }



            Vector2D pointN = new Vector2D(ri, 0);
            pointN.Rotate(((Vector2D)positionAndDirection[0].Direction).Angle);
            pointN += positionAndDirection[0].Position;
            int n = 0;
          
            double maxDistance = 0;
            // i runs up to Count and k wraps to 0, so with three positions the pairs are (0,1),
            // (1,2) and (2,0).
            for (int i = 1; i <= positionAndDirection.Count; ++i)
            {
                int k = i % positionAndDirection.Count;
                Vector2D pointK = new Vector2D(ri, 0);
                pointK.Rotate(((Vector2D)positionAndDirection[k].Direction).Angle);
                pointK += positionAndDirection[k].Position;
                // A position counts when it is a main rail, or a secondary rail while
                // secondaryRails is set, and its SubCategory is 0; a pair is measured only if both
                // ends count.
                bool bothAreAnchorPositins = (positionAndDirection[n].IsTypeOf == EPositionAndDirection.MainRail || positionAndDirection[n].IsTypeOf == EPositionAndDirection.SecondaryRail && secondaryRails) && positionAndDirection[n].SubCategory == 0;
                bool bothAreAnchorPositins2 = (positionAndDirection[k].IsTypeOf == EPositionAndDirection.MainRail || positionAndDirection[k].IsTypeOf == EPositionAndDirection.SecondaryRail && secondaryRails) && positionAndDirection[k].SubCategory == 0;
                if (bothAreAnchorPositins && bothAreAnchorPositins2)
                {
                    double currentDistance = VectorGeo.Distance(pointN, pointK);
                    maxDistance = Math.Max(maxDistance, currentDistance);
                }
                pointN = pointK;
                n = k;
            }
            return maxDistance;
        }

        /// <summary>
        /// Walks the rails and gaps of an arrangement, sorted, as a closed ring and measures anchor
        /// distances between neighbouring rails. It returns the largest distance, or the smallest
        /// when calculateSmallestDistance is set. Neighbours separated by a gap in the ring are
        /// never measured, because both ends must be rails.
        /// </summary>
        protected double Calculation_Distance(IArrangement arrangement, bool onlyParallelRails = false,
            bool calculateSmallestDistance = false, int anchorNumberOnRail = -1, bool ignoreSecondaryRails = false)
        {
            // Gaps join the ring so that they sit between rails after sorting; Union also drops
            // duplicates.
            var allPositionsType = arrangement?.Rails.OfType<IPositionAndDirection>();
            if (ignoreSecondaryRails)
            {
                allPositionsType = allPositionsType.Where(position => position.IsTypeOf != EPositionAndDirection.SecondaryRail);
            }
            if (arrangement?.Gaps.Count() > 0)
            {
                allPositionsType = allPositionsType.Union(arrangement?.Gaps);
            }

            // With fewer than two positions the neutral start value is returned: 0 for a maximum,
            // double.MaxValue for a minimum.
            if (allPositionsType == null || allPositionsType.Count() < 2)
            {
                if (!calculateSmallestDistance)
                {
                    return 0;
                }
                return double.MaxValue;
            }

            var z = allPositionsType.ToList();
            // Uses the positions' own comparison order, which sets who counts as a neighbour.
            z.Sort();

            double maxDistance = 0;
            if (calculateSmallestDistance)
            {
                maxDistance = double.MaxValue;
            }

            // The walk starts at the first main rail in sorted order. Without one, the neutral
            // start value is returned unchanged.
            var anchor = z.Where(position => position.IsTypeOf == EPositionAndDirection.MainRail).FirstOrDefault();

            if (anchor == null)
            {
                //No Stud found
                return maxDistance;
            }

            //Get Start Index with Anchor - should never be -1!
            var n = z.IndexOf(anchor);
            // Makes z.Count steps from the start index, so every neighbour pair, including the
            // wrap-around pair, is visited once.
            for (int i = 1; i <= z.Count; ++i)
            {
                n %= z.Count;
                int k = (n + 1) % (z.Count);
                bool bothAreAnchorPositins = z[n].IsTypeOf == EPositionAndDirection.MainRail || z[n].IsTypeOf == EPositionAndDirection.SecondaryRail;
                bool bothAreAnchorPositins3 = z[k].IsTypeOf == EPositionAndDirection.MainRail || z[k].IsTypeOf == EPositionAndDirection.SecondaryRail;
                if (bothAreAnchorPositins && bothAreAnchorPositins3)
                {
                    var anchorofRailN = z[n] as IRail;

                    var anchorofRailK = z[k] as IRail;

                    // With onlyParallelRails, pairs whose direction angles differ by more than
                    // 0.001 are skipped.
                    if (onlyParallelRails && Math.Abs(((Vector2D)anchorofRailN.Direction).AngleMod360 - ((Vector2D)anchorofRailK.Direction).AngleMod360) > 0.001)
                    {
                        n = k;
                        continue;
                    }

                    Vector2D preAnchor = anchorofRailN.AnchorPositions.Last();
                    Vector2D currentAnchor = anchorofRailK.AnchorPositions.Last();

                    double maxDistanceFromOrigin = Math.Max(preAnchor.Length, currentAnchor.Length);
                    // The pair is also skipped when any gap's ray crosses the segment between the
                    // two outermost anchors. The ray runs from the gap position along its
                    // direction for twice the larger distance of those anchors from the origin.
                    if (arrangement.Gaps.Count() != 0 && arrangement.Gaps.Any(m =>
                    {
                        var mLaser = m.Position + (Vector2D)m.Direction * maxDistanceFromOrigin * 2;
                        var crossPoint = VectorGeo.IntersectionLineLine(preAnchor, currentAnchor, m.Position, mLaser, true, true);
                        return crossPoint != null;
                    }))
                    {
                        n = k;
                        continue;
                    }

                    if (calculateSmallestDistance)
                    {
                        // anchorNumberOnRail is 1-based and clamped to the smaller anchor count of
                        // both rails; -1 or 0 picks the first anchor.
                        var startindex = Math.Min(Math.Max(1, anchorNumberOnRail), Math.Min(anchorofRailN.AnchorPositions.Count, anchorofRailK.AnchorPositions.Count)) - 1;
                        var currentDitanceAnchor = VectorGeo.Distance(anchorofRailN.AnchorPositions[startindex], anchorofRailK.AnchorPositions[startindex]);
                        maxDistance = Math.Min(maxDistance, currentDitanceAnchor);
                    }
                    else
                    {
                        double currentDitanceAnchor = 0;
                        // For the maximum, values of 1 or less compare the outermost anchors.
                        // Larger values compare the anchors at that 1-based index, clamped only to
                        // the first rail's anchor count.
                        if (anchorNumberOnRail <= 1)
                        {
                            currentDitanceAnchor = VectorGeo.Distance(anchorofRailN.AnchorPositions.Last(), anchorofRailK.AnchorPositions.Last());
                        }
                        else
                        {
                            var startindex = Math.Min(Math.Max(1, anchorNumberOnRail), anchorofRailN.AnchorPositions.Count) - 1;
                            currentDitanceAnchor = VectorGeo.Distance(anchorofRailN.AnchorPositions[startindex], anchorofRailK.AnchorPositions[startindex]);
                        }
                        maxDistance = Math.Max(maxDistance, currentDitanceAnchor);
                    }
                }

                n = k;
            }
            return maxDistance;
        }

        /// <summary>
        /// Stores the border coordinate that GetStudHeight compares anchors against. The base value
        /// is column half-height minus the border's distance from the column face for a horizontal
        /// split, and minus half-width plus that distance for a vertical split. The margin is then
        /// added or subtracted depending on which side is thicker.
        /// </summary>
        protected void SetDistanceToBorderLineWithGreaterSlabthickness(double dA)
        {
            m_borderLineToGreaterThickness = 0;
            // Example: dA = 10 gives a margin of 45. With a column height of 400, a distance of
            // 100 and Thickness1 greater, a horizontal split gives 200 - 100 + 45 = 145.
            double delta = 3.0 * dA / 2.0 + 30;
            switch (m_model.GeometryModel.Slab.Direction)
            {
                case ESlabThicknessSplitDirection.Horizontal:
                    m_borderLineToGreaterThickness = m_model.GeometryModel.ColumnBounds.Height / 2.0 - m_model.GeometryModel.Slab.DistanceToColumnFace;
                    if (m_model.GeometryModel.Slab.Thickness1 > m_model.GeometryModel.Slab.Thickness2)
                    {
                        m_borderLineToGreaterThickness += delta;
                    }
                    else
                    {
                        m_borderLineToGreaterThickness -= delta;
                    }
                    break;
                case ESlabThicknessSplitDirection.Vertical:
                    m_borderLineToGreaterThickness = -m_model.GeometryModel.ColumnBounds.Width / 2.0 + m_model.GeometryModel.Slab.DistanceToColumnFace;
                    if (m_model.GeometryModel.Slab.Thickness2 > m_model.GeometryModel.Slab.Thickness1)
                    {
                        m_borderLineToGreaterThickness += delta;
                    }
                    else
                    {
                        m_borderLineToGreaterThickness -= delta;
                    }
                    break;
                // Any other split direction leaves the coordinate at 0.
                default:
                    break;
            }

        }

        /// <summary>
        /// Returns the clear height h - co - cu for a uniform slab. For a stepped slab it returns
        /// the same difference computed from Thickness1 or Thickness2, depending on which side of
        /// the stored border line the rail's anchors lie.
        /// </summary>
        protected double GetStudHeight(IRail rail)
        {
            // Two thicknesses within 0.001 of each other are treated as a uniform slab.
            if (m_model.GeometryModel.Slab.IsConstant || Math.Abs(m_model.GeometryModel.Slab.Thickness1 - m_model.GeometryModel.Slab.Thickness2) < 0.001)
            {
                return MathPlus.Round<int>(m_model.GeometryModel.h - m_model.GeometryModel.co - m_model.GeometryModel.cu);
            }

            double heightThickness1 = MathPlus.Round<int>(m_model.GeometryModel.Slab.Thickness1 - m_model.GeometryModel.co - m_model.GeometryModel.cu);
            double heightThickness2 = MathPlus.Round<int>(m_model.GeometryModel.Slab.Thickness2 - m_model.GeometryModel.co - m_model.GeometryModel.cu);

            switch (m_model.GeometryModel.Slab.Direction)
            {
                case ESlabThicknessSplitDirection.Horizontal:

                    // If any single anchor lies on the far side of the border, the whole rail
                    // takes the height of that side. Only when every anchor stays on the near side
                    // does it get the near side's height.
                    if (m_model.GeometryModel.Slab.Thickness1 > m_model.GeometryModel.Slab.Thickness2)
                    {
                        foreach (Vector2D anchor in rail.AnchorPositions)
                        {
                            if (anchor.Y < m_borderLineToGreaterThickness)
                            {
                                return heightThickness2;
                            }
                        }
                        return heightThickness1;
                    }
                    else
                    {
                        foreach (Vector2D anchor in rail.AnchorPositions)
                        {
                            if (anchor.Y > m_borderLineToGreaterThickness)
                            {
                                return heightThickness1;
                            }
                        }
                        return heightThickness2;
                    }
                case ESlabThicknessSplitDirection.Vertical:
                    if (m_model.GeometryModel.Slab.Thickness1 > m_model.GeometryModel.Slab.Thickness2)
                    {
                        foreach (Vector2D anchor in rail.AnchorPositions)
                        {
                            if (anchor.X > m_borderLineToGreaterThickness)
                            {
                                return heightThickness2;
                            }
                        }
                        return heightThickness1;
                    }
                    else
                    {
                        foreach (Vector2D anchor in rail.AnchorPositions)
                        {
                            if (anchor.X < m_borderLineToGreaterThickness)
                            {
                                return heightThickness1;
                            }
                        }
                        return heightThickness2;
                    }
                default:
                    break;
            }
            // Reached for split directions other than horizontal or vertical; it falls back to the
            // uniform height.
            return MathPlus.Round<int>(m_model.GeometryModel.h - m_model.GeometryModel.co - m_model.GeometryModel.cu);
        }

        /// <summary>
        /// Checks a stud length against the limits for the model's region and records which limit
        /// failed. Regions other than Australia and the United Kingdom always pass.
        /// </summary>
        protected bool IsStudLengthAllowed(double studLength, double da)
        {
            // The flags are reset on every call, so they describe only the latest check.
            MinimumAnchorlengthUndercut = false;
            MaximumAnchorlengthExceeded = false;
            switch (m_model.GeometryModel.Region)
            {
                case ERegion.Australia:
                    if (studLength > 1500 + 0.0001)
                    {
                        MaximumAnchorlengthExceeded = true;
                        return false;
                    }
                    // The minimum depends on the band da falls in; the small tolerances let
                    // boundary values pass. For example, da = 16 falls in the first band, and da =
                    // 18 requires at least 135 minus the tolerance.
                    if (da < 16 + 0.001)
                    {
                        if (studLength < 95 - 0.001)
                        {
                            MinimumAnchorlengthUndercut = true;
                            return false;
                        }
                    }
                    else if (da < 20 + 0.001)
                    {
                        if (studLength < 135 - 0.001)
                        {
                            MinimumAnchorlengthUndercut = true;
                            return false;
                        }
                    }
                    else if (studLength < 365 - 0.001)
                    {
                        MinimumAnchorlengthUndercut = true;
                        return false;
                    }
                    break;
                case ERegion.UnitedKingdom:
                    double min = 130 - 0.001;
                    // da from just under 20 upward raises the minimum. For example, da = 20
                    // requires 170, and a length of exactly 170 passes.
                    if (da > 20 - 0.0001)
                    {
                        min = 170 - 0.001;
                    }
                    if (studLength < min)
                    {
                        MinimumAnchorlengthUndercut = true;
                        return false;
                    }
                    if (studLength > 1500 + 0.0001)
                    {
                        MaximumAnchorlengthExceeded = true;
                        return false;
                    }
                    break;
                default:
                    break;
            }
            return true;
        }
        #endregion
    }
}
