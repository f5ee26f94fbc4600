/*
 * Sizes a cruciform stud-rail punching shear arrangement. Run derives the first and regular rail
 * spacings from the effective depth d, fetches rail positions and directions, computes the
 * required reinforcement area and the anchor gaps along each rail, then hands over to
 * FindArrangement. FindArrangement tries stud diameters from smallest to largest and keeps the
 * first one whose arrangement passes the outer perimeter, minimum area and stud length checks,
 * then labels each rail. Run must come first, since FindArrangement reads the fields it fills.
 * Failures are reported through ErrorID with Arrangement set to null.
 */
using FentaVan.Extensions;
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Calculation.EC2
{
    internal class ArrangementStrategy_Cruciform : ArrangementStrategy_Base
    {
        /// <summary>
        /// Filled once by Run and reused for every diameter tried in FindArrangement.
        /// </summary>
        IList<IPositionAndDirection> positionAndDirection;
        /// <summary>
        /// Gaps along a main rail: 0, sr0, then sr twice, which gives four entries; their sum
        /// becomes ls_prov.
        /// </summary>
        List<double> mainRailAnchorDistances;
        /// <summary>
        /// Same pattern with only one sr gap: 0, sr0, sr.
        /// </summary>
        List<double> secondaryRailAnchorDistances;

        double sr;// AnchorRailSpacing;
        double sr0;// DistanceToColumn;

        double Asw;//EN1992-1-1, 6.54N, c)
        double Asw_min;//EN1992-1-1, 9.11N
        double fywd_ef;//EN1992-1-1, 6.56N

        public ArrangementStrategy_Cruciform(ArrangementStrategy_Model model, EArrangementType arrangementType)
            : base(model, arrangementType)
        {
        }

        public override void Run()
        {
            // The first spacing scales with d through sr0_Factor and the regular spacing is fixed
            // at 0.75·d. Both are rounded down before they are copied into the model, so every
            // later length uses the rounded values.
            sr0 = m_model.sr0_Factor * m_model.d;
            sr = 0.75 * m_model.d;

            sr0 = MathPlus.RoundDownCommonFactor(sr0, 1);
            sr = MathPlus.RoundDownCommonFactor(sr, 1);
      

            var model = new EC2ArrangementModel(m_model.GeometryModel, ArrangementType);
            model.sr0 = sr0;
            model.sr = sr;

            positionAndDirection = m_model.ArrangementService.Get_PositionAndDirection(model);
            // Without positions no rails can be placed, so FindArrangement is skipped entirely.
            if (positionAndDirection == null || positionAndDirection.Count() == 0)
            {
                ErrorID = EErrorID.Another;
                return;
            }

            int railCount = 3; ;
            int secondaryRailCount = 2; ;

            List<double> ls = new List<double>();
            ls.Add(sr0);
            for (int i = 1; i < railCount; i++)
            {
                ls.Add(sr0 + i * sr);
            }

			var l_s_max = System.Math.Sqrt(8 * System.Math.Pow(sr, 2));

			// The design yield strength is 500/1.15 ≈ 434.8 and caps the effective value. For
			// example, d = 200 gives 300, while d = 800 gives 450, which is capped to 434.8.
			// FindArrangement reads fyk again for Asw_min.
			fyk = 500.0;
			var fywd = fyk / 1.15;
			fywd_ef = System.Math.Min(250.0 + 0.25 * m_model.d, fywd);

			// Total required area for one spacing: the part of vEd1 not carried by 0.75·vRdc,
			// times u1 and sr, over 1.5·fywd_ef. FindArrangement later divides it among the main
			// rails.
			Asw = (m_model.vEd1 - 0.75 * m_model.vRdc) * m_model.u1 * sr / (1.5 * fywd_ef);

            mainRailAnchorDistances = new List<double>() { 0, sr0 };
            for (int i = 1; i < railCount; i++)
            {
                mainRailAnchorDistances.Add(sr);
            }

            secondaryRailAnchorDistances = new List<double>() { 0, sr0 };
            for (int i = 1; i < secondaryRailCount; i++)
            {
                secondaryRailAnchorDistances.Add(sr);
            }

            // The provided length is sr0 + 2·sr; for example, sr0 = 100 and sr = 150 give 400.
            // FindArrangement also uses it to place the outer perimeter.
            ls_prov = mainRailAnchorDistances.Sum();

            req_SlabSize = 5 * m_model.d;

            FindArrangement(model);
        }

        void FindArrangement(EC2ArrangementModel arrangementModel)
        {
            List<double> studDiameters;
            // Candidates are in ascending order, so the first success in the loop is the smallest
            // feasible diameter.
            if(m_model.GeometryModel.Region != ERegion.UnitedKingdom)
            {
                studDiameters = new List<double>() { 12, 16, 20, 24 };
            }
            else
            {
                studDiameters = new List<double>() { 10, 12, 16, 20, 25 };
            }
            


            // A stud diameter set on the model replaces the whole list, so only that diameter is
            // tried.
            if (m_model.RalrotiaStudDiameter > 1e-3)
            {
                studDiameters.Clear();
                studDiameters.Add(m_model.RalrotiaStudDiameter);
            }

            // Stays -1 when no candidate is accepted; the block after the loop uses its sign to
            // choose between failure and success.
            double anchorDiameter = -1;

            int railCount = 0;

            for (int i = 0; i < studDiameters.Count; i++)
            {
                anchorDiameter = studDiameters[i];

                arrangementModel.dA = anchorDiameter;
                // The arrangement is requested again for each diameter, after dA is set on the
                // shared model.
                Arrangement = m_model.ArrangementService.Get_Arrangement(arrangementModel, positionAndDirection, mainRailAnchorDistances, secondaryRailAnchorDistances);

                // The spacing used for the minimum area is at least √2·sr; for example, sr = 150
                // gives about 212.1.
                double l_s_max = System.Math.Max(Calculation_Distance(Arrangement, true), System.Math.Sqrt(2) * sr);

                // None of these arguments depend on the diameter, so a perimeter that is too short
                // fails on the first pass.
                u_out = m_model.PerimeterService.Get_uOut_Cruciform(m_model.GeometryModel, ls_prov + m_model.GeometryModel.kd, positionAndDirection, sr0, ls_prov);
                u_out_prov = u_out.length;
                // Opening tangent lengths are copied only on the first pass, so the list gets no
                // duplicates across diameters.
                if (i == 0)
                {
                    foreach (var item in m_model.GeometryModel.Openings)
                    {
                        OpeningTangentLengths.Add(new OpeningTangentLength() { LengthOutTangent1 = item.LengthOutTangent1, LengthOutTangent2=item.LengthOutTangent2});
                    }
                }

                // This return skips the block after the loop, so AnchorCount and AsAnchorTotal
                // keep their earlier values and no movement corridors are set.
                if (u_out_prov < m_model.u_out_req)
                {
                    ErrorID = EErrorID.EC2_u_out_prov_LT_out_req;
                    Arrangement = null;
                    return;
                }

                // Only main rails share the required area; secondary rails are not counted.
                railCount = Arrangement.Rails.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail).Count();

                Asw_min = 0.08 * sr * l_s_max * System.Math.Sqrt(m_model.fck) / (1.5 * fyk);

                double Asw_Prov = System.Math.Max(Asw / railCount, Asw_min);

                // √(4·A/π) is the diameter of a circle with area A. For example, A = 150 gives
                // about 13.8, so 12 is rejected and 16 accepted. The 1e-5 margin stops an exact
                // match from failing on rounding.
                if (System.Math.Sqrt(4 * Asw_Prov / System.Math.PI) - 1e-5 > anchorDiameter)
                {
                    anchorDiameter = -1;
                }
                else
                {
                    // Stud height is the slab thickness minus both covers, rounded to a whole
                    // number; it is replaced per rail when the slab is not constant.
                    double studheight = (int)MathPlus.Round(m_model.GeometryModel.h - m_model.GeometryModel.co - m_model.GeometryModel.cu);

                    if (!IsStudLengthAllowed(studheight, anchorDiameter))
                    {
                        anchorDiameter = -1;
                    }

                    if (anchorDiameter > 0)
                    {
                        SetDistanceToBorderLineWithGreaterSlabthickness(anchorDiameter);

                        foreach (var rail in Arrangement.Rails)
                        {
                            if (!m_model.GeometryModel.Slab.IsConstant)
                            {
                                studheight = GetStudHeight(rail);
                            }
                            rail.AnchorDiameter = anchorDiameter;
                            rail.AnchorHeight = studheight;
                            // The code lists diameter, anchor count, height, rail length,
                            // Overhang_A, sr and Overhang_A again, each with no decimals.
                            rail.ConstructionCode = String.Format("{0:0}-{1}-{2:0}-{3:0}/{4:0}/{5:0}/{6:0}", new object[] { anchorDiameter, rail.AnchorPositions.Count, studheight, rail.Length, rail.Overhang_A, sr, rail.Overhang_A });

                            if (SystemReference.UseTheOldMethod)
                            {
                                // The gap between the first two anchor positions goes into the
                                // reference, so each rail needs at least two anchors here.
                                rail.SystemReference = SystemReference.GetSystemReference_Old(anchorDiameter.ToString(), rail.AnchorPositions.Count.ToString(), studheight.ToString(), rail.Length.ToString(), m_model.GeometryModel.Region, m_model.sr0_Factor, (rail.AnchorPositions[1] - rail.AnchorPositions[0]).Length).Reference;

                            }
                            else
                            {
                                rail.SystemReference = SystemReference.GetSystemReference((int)anchorDiameter, rail.AnchorPositions.Count, studheight, m_model.sr0_Factor *m_model.d, (rail.AnchorPositions[1] - rail.AnchorPositions[0]).Length).Reference;
                            }
                        }
                        break;
                    }
                }
            }

            // Reset here and refilled only on success.
            AnchorCount = 0;
            if (anchorDiameter < 0)
            {
                AsAnchorTotal = -1;
                Arrangement = null;

                // An error that is already set is kept. Otherwise the stud length flags are
                // reported before the generic no-arrangement error.
                if (ErrorID == EErrorID.None)
                {
                    if(MinimumAnchorlengthUndercut)
                    {
                        ErrorID = EErrorID.MinimumAnchorlengthUndercut;
                    }
                    else if(MaximumAnchorlengthExceeded)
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

                // One stud area per main rail; for example, dA = 16 with 4 main rails gives
                // 4·201.1 ≈ 804.2.
                AsAnchorTotal = (System.Math.PI / 4) * System.Math.Pow(anchorDiameter, 2) * railCount;
                // Resistance with reinforcement: 0.75·vRdc plus the stud contribution, scaled by
                // d/sr and spread over u1·d.
                vRd_cs = 0.75 * m_model.vRdc + 1.5 * (m_model.d / sr) * AsAnchorTotal * fywd_ef / (m_model.u1 * m_model.d);
            }
            // Movement corridors are set only for a found arrangement.
            if (anchorDiameter > 0)
            {
                m_model.ArrangementService.SetMovementCorridors(m_model.GeometryModel, Arrangement);
            }
        }
    }




}
