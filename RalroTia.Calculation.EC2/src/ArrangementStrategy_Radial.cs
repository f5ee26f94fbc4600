/*
 * Computes a radial stud-rail layout. Run derives the required rail length, the anchor spacings
 * sr0 and sr and the anchor count, then checks each anchor's distance to openings to decide
 * whether supplementary radial rails are needed. It also builds the spacing lists for main and
 * secondary rails. FindArrangement then tries candidate stud diameters in order and keeps the
 * first whose cross-section covers the required area per row and whose stud length is allowed; it
 * then stamps diameter, height and codes onto every rail. The private fields carry values from Run
 * into FindArrangement, so Run must set them first, and the results go to inherited members such
 * as Arrangement, ErrorID and vRd_cs.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using static RalroTia.SystemReference;
using static RalroTia.Contracts.EArrangementType;
using static RalroTia.Services.IPerimeterService;

namespace RalroTia.Calculation.EC2
{
    class ArrangementStrategy_Radial : ArrangementStrategy_Base
    {

        private DeleteUnnecessaryRailsStrategy deleteUnnecessaryRailsStrategy = new DeleteUnnecessaryRailsStrategy();

        private InsertSupplementaryRailsStrategy insertSupplementaryRailsStrategy = new InsertSupplementaryRailsStrategy();


        /// <summary>
        /// Rail positions and directions from the arrangement service; Run may replace and prune
        /// this list before FindArrangement uses it.
        /// </summary>
        private IList<IPositionAndDirection> positionAndDirection;

        /// <summary>
        /// Spacing increments along a main rail, not absolute positions: {0, sr0, sr, sr, ...}.
        /// </summary>
        private List<double> mainRailAnchorDistances;

        private List<double> secondaryRailAnchorDistances;

        private double sr;

        private double sr0;

        private double Asw;

        private double Asw_min;

        private double fywd_ef;


        public ArrangementStrategy_Radial(ArrangementStrategy_Model model, EArrangementType arrangementType) : base(model, arrangementType)
        {

        }


        public override void Run()
        {
            //- 1b) Perimeter length and tangent length of arrangement
            var arrangementModel = new EC2ArrangementModel(m_model.GeometryModel, ArrangementType);
            positionAndDirection = m_model.ArrangementService.Get_PositionAndDirection(arrangementModel);

            ls_req = Calculation_ls_req_radial(positionAndDirection);
            req_SlabSize = ls_req + 3.0 * m_model.d;
            // ls_req and req_SlabSize are assigned before this check, so they hold values even
            // when the run stops on an error that is already set.
            if (ErrorID != EErrorID.None) { return; }


            //- 3) Choose primary distance between anchors
            sr = MathPlus.RoundDownCommonFactor(0.75 * m_model.d, 1);
            arrangementModel.sr = sr;

            sr0 = MathPlus.RoundDownCommonFactor(m_model.sr0_Factor * m_model.d, 1);
            arrangementModel.sr0 = sr0;


            // At least minimumAnchorCount anchors are kept. For example, ls_req = 600, sr0 = 100
            // and sr = 150 give (600 - 100) / 150 + 1 = 4.33, which rounds up to 5 anchors.
            var n_anchors_1 = System.Math.Max(m_model.minimumAnchorCount, MathPlus.RoundUp<int>((ls_req - sr0) / sr + 1.0));


            //- 4) Choose minimum distance of anchors

            var anchorDistances = new List<double>() { sr0 };
            // Absolute anchor distances from the start: sr0, sr0 + sr, and so on. With the example
            // above this gives 100, 250, 400, 550, 700.
            for (int i = 1; i < n_anchors_1; i++)
            {
                anchorDistances.Add(sr0 + i * sr);
            }


            var distanceToOpenings = new List<double>(n_anchors_1);
            for (int i = 0; i < n_anchors_1; i++)
            {
                distanceToOpenings.Add(Calculation_Distance(positionAndDirection, anchorDistances[i], false));
            }

            var limitDistance1 = 1.5 * m_model.d;
            var limitDistance2 = 2.0 * m_model.d;
            var s0_out_max_index = -1;
            // Finds the first anchor whose distance to openings exceeds its limit by more than
            // 1e-3. The first three anchors use 1.5d and later ones 2d. The index stays -1 if no
            // anchor exceeds its limit.
            for (var i = 0; i < n_anchors_1; i++)
            {
                var limit = i < 3 ? limitDistance1 : limitDistance2;
                if (distanceToOpenings[i] - limit > 1e-3)
                {
                    s0_out_max_index = i;
                    break;
                }
            }

            // in case of a radial arrangement only
            var targetAnchorCount = 0;
            var n_radial_supp = 0;
            if (s0_out_max_index >= 0)
            {
                // Anchors from the first exceeding one to the end need supplementary rails. For
                // example, 5 anchors with the index at 3 give 2. A single anchor is raised to 2,
                // and the start index moves back by one so that the count still reaches the end.
                targetAnchorCount = n_anchors_1 - s0_out_max_index;
                if (targetAnchorCount < 2)
                {
                    targetAnchorCount = 2;
                    s0_out_max_index = System.Math.Max(0, s0_out_max_index - 1);
                }
                // The corner count uses the third anchor, or the last one when fewer exist,
                // divided by 1.5d. The non-corner count uses the last anchor divided by 2d, and
                // only when there are at least 4 anchors. The larger count wins.
                var n_corner = MathPlus.RoundDown<int>(distanceToOpenings[System.Math.Min(2, distanceToOpenings.Count - 1)] / limitDistance1);
                var n_non_corner = n_anchors_1 < 4 ? 0 : MathPlus.RoundDown<int>(distanceToOpenings[n_anchors_1 - 1] / limitDistance2);

                n_radial_supp = System.Math.Max(n_corner, n_non_corner);
                // The secondary-rail entries are captured before the list is fetched again with
                // n_radial_supp, so Remove can compare the old positions with the new layout.
                var supplementalPositions1 = positionAndDirection.Where(n => n.IsTypeOf == EPositionAndDirection.SecondaryRail).ToList();

                positionAndDirection = m_model.ArrangementService.Get_PositionAndDirection(arrangementModel, n_radial_supp);

                deleteUnnecessaryRailsStrategy.Remove(positionAndDirection, n_anchors_1, m_model.d, anchorDistances, supplementalPositions1);
            }

            insertSupplementaryRailsStrategy.Insert(m_model, arrangementModel, positionAndDirection, n_anchors_1, m_model.d, anchorDistances);

            //- 6a) Estimation of actual anchor strength 
            //- 6b) Strength check of anchors
            var s0_out_delta = distanceToOpenings.Last();

            // The design strength is fyk divided by the partial factor gammaS, and it is capped by
            // 250 + 0.25d for the effective value used in Asw and vRd_cs.
            fyk = 500; // in MPa
            var gammaS = 1.15;
            var fywd = fyk / gammaS;
            fywd_ef = System.Math.Min(250.0 + 0.25 * m_model.d, fywd); // in MPa
            Asw = (m_model.vEd1 - 0.75 * m_model.vRdc) * m_model.u1 * sr / (1.5 * fywd_ef);


            // The increments sum to sr0 + (n_anchors_1 - 1) * sr. For example, 100 + 4 * 150 =
            // 700, which becomes ls_prov.
            mainRailAnchorDistances = new List<double> { 0, sr0 };
            for (int i = 1; i < n_anchors_1; i++)
            {
                mainRailAnchorDistances.Add(sr);
            }

            // Secondary rails start s0_out_max_index * sr out, then follow with sr0 and
            // targetAnchorCount - 1 steps of sr. The list stays null when no supplementary rails
            // are needed.
            secondaryRailAnchorDistances = n_radial_supp <= 0
           ? null
           : new List<double> { s0_out_max_index * sr, sr0 };

            if (n_radial_supp > 0)
            {
                for (int i = 1; i < targetAnchorCount; i++)
                {
                    secondaryRailAnchorDistances.Add(sr);
                }
            }

            ls_prov = mainRailAnchorDistances.Sum();

            FindArrangement();
        }

        private void FindArrangement()
        {
            var anchorDiameterList = new List<double>
            {
                10,
                12,
                16,
                20,
                25
            };

            // The Australia region has its own diameter list. A positive RalrotiaStudDiameter
            // replaces either list with that single value.
            if (m_model.GeometryModel.Region == Contracts.ERegion.Australia)
            {
                anchorDiameterList = new List<double>
                {
                    12,
                    16,
                    20,
                    24
                };
            }

            if (m_model.RalrotiaStudDiameter > 0.001)
            {
                anchorDiameterList.Clear();
                anchorDiameterList.Add(m_model.RalrotiaStudDiameter);
            }

            // Starts at -1 so that the code after the loop can tell when no diameter was accepted.
            var inner_diameter = -1.0;
            var inner_anchorsPerRow = 0;
            for (int i_anchorDiameter = 0; i_anchorDiameter < anchorDiameterList.Count; i_anchorDiameter++)
            {
                inner_diameter = anchorDiameterList[i_anchorDiameter];

                Arrangement = m_model.ArrangementService.Get_Arrangement(m_model.GeometryModel, positionAndDirection, mainRailAnchorDistances, secondaryRailAnchorDistances, inner_diameter);

                var ls01 = Calculation_Distance(Arrangement, false);
                u_out = m_model.PerimeterService.Get_uOut_Angular(m_model.GeometryModel, ls_prov + m_model.GeometryModel.kd, positionAndDirection);
                u_out_prov = u_out.length;
                // Tangent lengths are appended on the first pass through the diameter loop only, so
                // a run that tries several diameters adds each opening once.
                if (i_anchorDiameter == 0)
                foreach (var opening in m_model.GeometryModel.Openings)
                {
                    OpeningTangentLengths.Add(new OpeningTangentLength()
                    {
                        LengthOutTangent1 = opening.LengthOutTangent1,
                        LengthOutTangent2 = opening.LengthOutTangent2
                    });
                }

                //- 6a) Estimation of actual anchor strength 
                //- 6b) Strength check of anchors
                inner_anchorsPerRow = Arrangement.Get_AnchorCountAtDistance(sr0);
                // The minimum area per anchor scales with sr, the rail distance ls01 and
                // sqrt(fck). The required area per anchor divides Asw among the anchors in the row
                // at sr0.
                Asw_min = 0.08 * sr * ls01 * System.Math.Sqrt(m_model.fck) / (1.5 * fyk);

                var internalAsw = System.Math.Max(Asw / inner_anchorsPerRow, Asw_min);

                // Rejects the diameter if the diameter needed for internalAsw is larger. For
                // example, 113 mm² needs sqrt(452 / π) ≈ 12.0, so 12 passes, within the 1e-5
                // tolerance, and 10 does not.
                if (System.Math.Sqrt((4 * internalAsw) / System.Math.PI) - 1e-5 > inner_diameter)
                {
                    inner_diameter = -1.0;
                    continue;
                }


                // The default stud height is the slab thickness minus both covers, rounded. Slabs
                // that are not constant take a per-rail height from GetStudHeight instead.
                double iStudLength = MathPlus.Round<int>(m_model.GeometryModel.h - m_model.GeometryModel.co - m_model.GeometryModel.cu);

                // check if anchordiameter is valid
                if (IsStudLengthAllowed(iStudLength, inner_diameter) == false)
                {
                    inner_diameter = -1.0;
                }

                if (inner_diameter > 0)
                {
                    SetDistanceToBorderLineWithGreaterSlabthickness(inner_diameter);

                    foreach (var rail in Arrangement.Rails)
                    {
                        if (m_model.GeometryModel.Slab.IsConstant == false)
                        {
                            iStudLength = GetStudHeight(rail);
                        }

                        rail.AnchorDiameter = inner_diameter;
                        rail.AnchorHeight = iStudLength;
                        // Both reference builders read the spacing between the first two anchors,
                        // so each rail is expected to hold at least two anchor positions.
                        rail.ConstructionCode = string.Format("{0:0}-{1}-{2:0}-{3:0}/{4:0}/{5:0}/{6:0}", inner_diameter, rail.AnchorPositions.Count, iStudLength, rail.Length, rail.Overhang_A, sr, rail.Overhang_A);
                        if (SystemReference.UseTheOldMethod)
                        {
                            rail.SystemReference = GetSystemReference_Old(inner_diameter.ToString(), rail.AnchorPositions.Count.ToString(), iStudLength.ToString(), rail.Length.ToString(), m_model.GeometryModel.Region, m_model.sr0_Factor,
                                (rail.AnchorPositions[1] - rail.AnchorPositions[0]).Length).Reference;
                        }
                        else
                        {
                            rail.SystemReference = GetSystemReference((int)inner_diameter, rail.AnchorPositions.Count, iStudLength, m_model.sr0_Factor * m_model.d, (rail.AnchorPositions[1] - rail.AnchorPositions[0]).Length).Reference;
                        }
                    }
                    // The first diameter that passes both checks ends the search, so the list
                    // order sets which diameter is preferred.
                    break;
                }
            }
            AnchorCount = 0;
            if (inner_diameter < 0)
            {
                AsAnchorTotal = -1;
                Arrangement = null;
                // An error that is already set is kept. Otherwise an anchor-length undercut takes
                // priority over an exceeded maximum, and the generic NoStudArrangementFound
                // applies last.
                if (ErrorID == EErrorID.None)
                {
                    if (MinimumAnchorlengthUndercut)
                    {
                        ErrorID = EErrorID.MinimumAnchorlengthUndercut;
                    }
                    else if (MaximumAnchorlengthExceeded)
                    {
                        ErrorID = EErrorID.MaximumAnchorlengthExceeded;
                    }
                    else
                    {
                        ErrorID = EErrorID.NoStudArrangementFound;
                    }
                }

            }
            else
            {
                foreach (var rail in Arrangement.Rails)
                {
                    AnchorCount += rail.AnchorPositions.Count();
                }

                // Total stud area counts only the anchors in the row at sr0, times the area of one
                // stud of the chosen diameter.
                AsAnchorTotal = (System.Math.PI * System.Math.Pow(inner_diameter, 2) / 4) * inner_anchorsPerRow;

                vRd_cs = 0.75 * m_model.vRdc + 1.5 * (m_model.d / sr) * AsAnchorTotal * fywd_ef / (m_model.u1 * m_model.d);

            }

            if (inner_diameter > 0)
            {
                // Movement corridors are set only when an arrangement was found, because
                // Arrangement is null on failure.
                m_model.ArrangementService.SetMovementCorridors(m_model.GeometryModel, Arrangement);
            }
        }
    }
}
