/*
 * Builds rectangular rail-and-stud arrangements. The minimum, maximum and per-stud-size search
 * entry points each derive rail and stud spacings from the outer perimeter less the rail offsets.
 * All of them end in CreateArrangement, which fills an AUSArrangementModel, adds rails where a
 * rail spacing exceeds maxRailSpacing, returns null if a spacing falls below the minimum stud
 * spacing, and then asks the arrangement service for positions and the finished arrangement.
 */
using RalroTia.Contracts;
using System;
using SellaVia.Math;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Calculation.AUS
{
    internal class ArrangementFactoryStrategy_Rectangular : ArrangementFactoryStrategy_Base
    {
        public ArrangementFactoryStrategy_Rectangular(IServiceProvider container, IGeometryModel geometryModel)
            : base(container, geometryModel)
        {

        }

        /// <summary>
        /// dA carries the stud size and is truncated to int for the offset and spacing helpers; the
        /// nx and ny passed in are replaced whenever their spacing is too wide.
        /// </summary>
        public IArrangement CreateArrangement(int nx, int ny, double sr0, double sr, double srX, double srY, double dA, int studCount)
        {
            // Fixed 20 that raises the edge-distance threshold and is subtracted in the edge
            // anchor counts below.
            var a = 20;

            var arrangementModel = new AUSArrangementModel(m_GeometryModel, EArrangementType.Cruciform);
            arrangementModel.nx = nx;
            arrangementModel.ny = ny;
            arrangementModel.sr0 = sr0;
            arrangementModel.sr = sr;
            arrangementModel.srX = srX;
            arrangementModel.srY = srY;
            arrangementModel.offsetX = GetRailOffsetX((int)dA);
            arrangementModel.offsetY = GetRailOffsetY((int)dA);
            arrangementModel.MinRaildistanceToEdge = MinRaildistanceToEdge((int)dA);

            // Example: srX = 500 with maxRailSpacing = 200 gives nx = ceil(2.5) + 1 = 4 and srX =
            // 500 / 3 ≈ 166.7.
            if (arrangementModel.srX > maxRailSpacing)
            {
                arrangementModel.nx = MathPlus.RoundUp<int>((arrangementModel.srX / maxRailSpacing)) + 1;
                arrangementModel.srX = arrangementModel.srX / (arrangementModel.nx - 1);
            }
            if (arrangementModel.srY > maxRailSpacing)
            {
                arrangementModel.ny = MathPlus.RoundUp<int>((arrangementModel.srY / maxRailSpacing)) + 1;
                arrangementModel.srY = arrangementModel.srY / (arrangementModel.ny - 1);
            }
            //constructor issues
            var minStudSpacing = MinStudSpacing((int)dA);
            // Runs after the splitting above, so splitting alone can push a spacing below the
            // minimum; the null result is the caller's signal that no arrangement could be built.
            if (arrangementModel.srX < minStudSpacing || arrangementModel.srY < minStudSpacing)
            {
                return (null);
            }

            if (m_GeometryModel.ArrangementAdditionalProperties.IsRailsToEdgeAllowed == true)
            {
                if (m_GeometryModel.EdgeX != null && m_GeometryModel.EdgeX.r >= 2 * sr0 + sr + a + 0.1)
                {
                    // Example: r = 400, sr0 = 50, sr = 100 passes the threshold 270.1 and gives
                    // floor((400 − 100 − 20) / 100 + 1) = 3 anchors toward the edge.
                    arrangementModel.maxAnchorCountToEdgeX = MathPlus.RoundDown<int>((m_GeometryModel.EdgeX.r - 2 * sr0 - a) / sr + 1);
                }
                if (m_GeometryModel.EdgeY != null && m_GeometryModel.EdgeY.r >= 2 * sr0 + sr + a + 0.1)
                {
                    arrangementModel.maxAnchorCountToEdgeY = MathPlus.RoundDown<int>((m_GeometryModel.EdgeY.r - 2 * sr0 - a) / sr + 1);
                }
            }
            IList<IPositionAndDirection> list_Pad = m_ArrangementService.Get_PositionAndDirection(arrangementModel);

            // Spacing list starts with 0 and sr0, then studCount − 1 copies of sr, giving
            // studCount + 1 entries; for studCount = 3 it is {0, sr0, sr, sr}.
            var anchorSpacing = new List<double> { 0, arrangementModel.sr0 };
            IArrangement arrangement;
            for (int i = 1; i < studCount; i++)
            {
                anchorSpacing.Add(arrangementModel.sr);
            }

            arrangement = m_ArrangementService.Get_Arrangement(arrangementModel, list_Pad, anchorSpacing, null);
            SetRailPropertiesInArrangement(arrangement, dA);

            return (arrangement);
        }

        /// <summary>
        /// Uses the densest allowed layout for a stud size: studs and rails at the minimum stud
        /// spacing, with the stud run stretched to the length that stud_count studs cover at
        /// max_stud_spacing.
        /// </summary>
        public override IArrangement CreateMaximumArrangement(int studSize, int stud_count)
        {
            var sr0 = Calculate_sr0();
            var sr = max_stud_spacing;
            var srX = Calculate_srX_uOut() - GetRailOffsetX(studSize);
            var srY = Calculate_srY_uOut() - GetRailOffsetY(studSize);

            var m_ASHD = MinStudSpacing(studSize);

            // Example: max_stud_spacing 150, stud_count 3, minimum 80 gives length 300, studCount
            // = floor(3.75) + 1 = 4, sr = 100; because 100 > 80 the count becomes 5 and sr becomes
            // 80.
            var extendableLength = max_stud_spacing * (stud_count - 1);
            Int32 studCount = MathPlus.RoundDown<Int32>(extendableLength / m_ASHD) + 1;
            sr = extendableLength / (studCount - 1);

            if (sr > m_ASHD)
            {
                studCount += 1;
                sr = m_ASHD;
            }

            // Rails per axis fit at the minimum stud spacing across the available width; fewer
            // than two rails on either axis makes the layout impossible.
            var nxUout = MathPlus.RoundDown<Int32>(srX / m_ASHD) + 1;
            var nyUOut = MathPlus.RoundDown<Int32>(srY / m_ASHD) + 1;

            if (nxUout < 2 || nyUOut < 2)
            {
                return null;
            }

            srX = srX / (nxUout - 1);
            srY = srY / (nyUOut - 1);

            return CreateArrangement(nxUout, nyUOut, sr0, sr, srX, srY, studSize, studCount);
        }

        /// <summary>
        /// Starts from two rails per axis, so each rail spacing is the full available width;
        /// CreateArrangement then adds rails where that width exceeds maxRailSpacing.
        /// </summary>
        public override IArrangement CreateMinimumArrangement(int stud_count)
        {
            var studSize = AnchorDiameters.First();
            var sr0 = Calculate_sr0();
            var sr = max_stud_spacing;
            var srX = Calculate_srX_uOut() - GetRailOffsetX(studSize);
            var srY = Calculate_srY_uOut() - GetRailOffsetY(studSize);

            return CreateArrangement(2, 2, sr0, sr, srX, srY, studSize, stud_count);
        }

        /// <summary>
        /// Searches upward from the fewest rails and the given stud count, returning the first
        /// sufficient arrangement that has fewer than 51 anchor positions per rail. Returns null
        /// once the stud count can grow no further.
        /// </summary>
        public override IArrangement FindOptimalArrangementPerStudSize(int studSize, int min_Stud_count)
        {
            var minStudSpacing = MinStudSpacing(studSize);
            var maxStudSpacing = Calculate_max_stud_spacing();

            var sr = minStudSpacing;
            var srX = maxRailSpacing;

            var srX_cur = Calculate_srX_uOut() - GetRailOffsetX(studSize);
            var srY_cur = Calculate_srY_uOut() - GetRailOffsetY(studSize);

            // nX_min uses the widest allowed rail spacing and nX_max the minimum stud spacing,
            // bounding the rail count per axis.
            var nX_min = MathPlus.RoundUp<int>(srX_cur / srX) + 1;
            var nX_max = MathPlus.RoundDown<int>(srX_cur / sr) + 1;

            var nY_min = MathPlus.RoundUp<int>(srY_cur / srX) + 1;
            var nY_max = MathPlus.RoundDown<int>(srY_cur / sr) + 1;

            var extendableLength = maxStudSpacing * (min_Stud_count - 1);

            var studCount = min_Stud_count;
            // Example: length 300, minimum 80 gives floor(3.75) + 1 = 4; 300 / 3 = 100 > 80, so
            // the maximum becomes 5.
            Int32 studCount_max = MathPlus.RoundDown<Int32>(extendableLength / minStudSpacing) + 1;

            if (extendableLength / (studCount_max - 1) > minStudSpacing)
            {
                studCount_max += 1;
            }

            var nX = nX_min;
            var nY = nY_min;
            var studCount_cur = studCount;

            var sr0 = Calculate_sr0();

            do
            {
                // Example: length 300 gives sr_cur = 100 for 4 studs and 80 for 6 studs, since 60
                // is raised to the minimum.
                var sr_cur = Math.Max(minStudSpacing, extendableLength / (studCount_cur - 1));
                var srX_cur_Max = srX_cur / (nX - 1);
                var srY_cur_Max = srY_cur / (nY - 1);

                var arrangement = CreateArrangement(nX, nY, sr0, sr_cur, srX_cur_Max, srY_cur_Max, studSize, studCount_cur);

                if (Check_Arrangement_sufficient(arrangement, sr_cur))
                {
                    //Anzahl Ankerpositionen pro Schiene <51 erreicht
                    if (arrangement.Rails.Max(n => n.AnchorPositions.Count) < 51)
                    {
                        return arrangement;
                    }
                }

                // aktuelle Schienenanzahl kann weiter erhöht werden und Schienenabstand ist größer
                if (nX < nX_max)
                {
                    // A rail is added on the axis whose current spacing is wider; the other axis
                    // is chosen only when this one is at its maximum.
                    if ((srX_cur_Max >= srY_cur_Max) || nY == nY_max)
                    {
                        nX += 1;
                        continue;
                    }
                }
                if (nY < nY_max)
                {
                    if ((srY_cur_Max >= srX_cur_Max) || nX == nX_max)
                    {
                        nY += 1;
                        continue;
                    }
                }
                // Stud count grows only after both rail counts are exhausted or neither axis
                // qualifies for another rail.
                if (studCount_cur < studCount_max)
                {
                    studCount_cur += 1;
                }
                else
                {
                    return (null);
                }
            } while (studCount_cur <= studCount_max);

            return (null);
        }
    }
}
