/*
 * Designs one cruciform stud-rail layout for punching shear at a column, following the Eurocode 2
 * expressions. Run derives the first-stud distance sr0 and the stud spacing sr from d, sizes the
 * studs per main rail from the required length ls_req, and calls the arrangement service twice:
 * once to measure, and once again with anchor distances and gap limits set. It then computes the
 * required stud area Asw, adds cruciform secondary rails and calls FindArrangement.
 * FindArrangement tries candidate diameters from smallest to largest and keeps the first that
 * passes the area and stud-length checks. It then fills the result properties or sets an error ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Calculation.EC2
{
    internal class ArrangementStrategy_Cruciform_Single : ArrangementStrategy_Base, IArrangementVariant
    {
        /// <summary>
        /// Rail positions and directions; Run replaces the first service result with the second
        /// one, and FindArrangement lays out that second list.
        /// </summary>
        IList<IPositionAndDirection> positionAndDirection;
        List<double> mainRailAnchorDistances;
        List<double> secondaryRailAnchorDistances;
        /// <summary>
        /// Spacing between successive studs along a rail, from sr_Factor times d; it feeds Asw, the
        /// main-rail gaps, Asw_min and vRd_cs.
        /// </summary>
        double sr;
        /// <summary>
        /// Distance of the first stud from the column, from sr0_Factor times d; FindArrangement
        /// counts the studs at this distance to get m.
        /// </summary>
        double sr0;
        double Asw;
        double Asw_min;
        /// <summary>
        /// Effective stud design strength, set in Run and reused by FindArrangement for vRd_cs.
        /// </summary>
        double fywd_ef;



        int[,] orthoMatrix;
        /// <summary>
        /// Passed unchanged into the matrix arrangement model; -1 is the constructor default.
        /// </summary>
        int m_MinimumNumberOfSecondaryRails;

        DeleteUnnecessaryRailsStrategy deleteUnnecessaryRailsStrategy = new DeleteUnnecessaryRailsStrategy();
        InsertSupplementaryRailsStrategy insertSupplementaryRailsStrategy = new InsertSupplementaryRailsStrategy();
        DistanceCalculationStrategy distanceCalculationStrategy = new DistanceCalculationStrategy();
        bool IsAlternateSecondaryRails;

        public ArrangementStrategy_Cruciform_Single(ArrangementStrategy_Model model, EArrangementType arrangementType, int[,] orthoMatrix, bool isAlternateSecondaryRails, int minimumNumberOfSecondaryRails = -1) : base(model, arrangementType)
        {
            this.orthoMatrix = orthoMatrix;
            m_MinimumNumberOfSecondaryRails  = minimumNumberOfSecondaryRails;
            IsAlternateSecondaryRails = isAlternateSecondaryRails;
        }

        public bool IsSuccess => ErrorID == EErrorID.None;
        public double AnchorDistance { get; protected set; }
        public double AnchorDiameter { get; protected set; }
        public double AnchorAreaTotal { get; protected set; }
        public int RailCount { get; protected set; }


        public override void Run()
        {
            
            // Arrangement3.4.1
            // ermittel die anderen Abmessungen
            EC2MatrixArrangementModel arrangementModel = new EC2MatrixArrangementModel(m_model.GeometryModel, ArrangementType) { MinimumNumberOfSecondaryRails = m_MinimumNumberOfSecondaryRails };
            arrangementModel.OrthoMatrix = orthoMatrix;

            sr = MathPlus.RoundDownCommonFactor(m_model.sr_Factor * m_model.d, 1);
            arrangementModel.sr = sr;
            sr0 = MathPlus.RoundDownCommonFactor(m_model.sr0_Factor * m_model.d, 1);
            arrangementModel.sr0 = sr0;

            // First layout pass, made before any anchor distances are known, used only to measure
            // ls_req; req_SlabSize adds 3d beyond it.
            positionAndDirection = m_model.ArrangementService.Get_PositionAndDirection(arrangementModel);
            ls_req = Calculation_ls_req_radial(positionAndDirection);
            req_SlabSize = ls_req + 3*m_model.d;

            // Stops if the length calculation or an earlier step has set an error, so no layout is
            // built.
            if (ErrorID != EErrorID.None) return;
            //EC2 arrangement
            int n = Math.Max(m_model.minimumAnchorCount, MathPlus.RoundUp<int>((ls_req - sr0) / sr + 1));
            // n, computed just above, is the stud count per main rail and never falls below
            // minimumAnchorCount: with ls_req = 600, sr0 = 100 and sr = 150, (600 − 100) / 150 + 1
            // ≈ 4.33 becomes 5.
            var anchorDistances = new List<double>();

            // Absolute distances from the column are sr0, then sr0 + i·sr, so the example gives
            // 100, 250, 400, 550, 700.
            anchorDistances.Add(sr0);
            for (int i = 1; i < n; i++) anchorDistances.Add(sr0 + i * sr);

            arrangementModel.AnchorDistancesToColumn = anchorDistances.ToArray();
            arrangementModel.maxAllowAnchorDistanceUpToThridAnchor = 1.5 * m_model.d;
            arrangementModel.maxAllowAnchorDistanceOverThridAnchor = 2 * m_model.d;

            // Second layout pass; it must come after the assignments above so the service sees the
            // anchor distances and gap limits, and supplementary rails are then inserted into this
            // result.
            positionAndDirection = m_model.ArrangementService.Get_PositionAndDirection(arrangementModel);
            insertSupplementaryRailsStrategy.Insert(m_model, arrangementModel, positionAndDirection, n, m_model.d, anchorDistances);
            arrangementModel.AnchorDistancesToColumn.Last();

            // With fyk = 500, fywd = 434.8; for d = 200, fywd_ef = min(300, 434.8) = 300.
            fyk = 500.0;
            double fywd = fyk / 1.15;
            fywd_ef = Math.Min(250 + 0.25 * m_model.d, fywd);
            // This is the vRd_cs expression at the end of FindArrangement solved for vEd1, giving
            // the stud area needed per perimeter; FindArrangement divides it by m.
            Asw = (m_model.vEd1 - 0.75 * m_model.vRdc) * m_model.u1 * sr / (1.5 * fywd_ef); //Cruciform (EC2 supplement book - 5.4.2)

            // Gaps along a main rail: 0 for the rail start, then sr0, then n − 1 times sr. So
            // ls_prov = sr0 + (n − 1)·sr, the last anchor distance (700 in the example).
            mainRailAnchorDistances = new List<double>() { 0, sr0 };
            for (int i = 1; i < n; i++) mainRailAnchorDistances.Add(sr);
            ls_prov = mainRailAnchorDistances.Sum();

            // Secondary rails are added only after n and the main-rail gaps are fixed, and the
            // alternate-layout flag is passed through.
            m_model.ArrangementService.AddCruciformSecondaryRails(arrangementModel, positionAndDirection, n, IsAlternateSecondaryRails);

            // Must come last, because it reads sr, sr0, Asw, fywd_ef and the gap lists set above.
            FindArrangement();
        }

        /// <summary>
        /// Check all possible anchor diameters to find the lowest usage and all other possible checks to find a valid arrangement. 
        /// </summary>
        private void FindArrangement()
        {

            // Candidates are tried in ascending order, so the first one that passes is the
            // smallest workable diameter.
            var possibleDiameters = (m_model.GeometryModel.Region == ERegion.UnitedKingdom) ?
                                     new List<double> { 10, 12, 16, 20, 25 } :
                                     new List<double> { 12, 16, 20, 24 };

            //In case the ralrotia tool provide user inputs with a shear stud diameter, use this diameter for a manual calculation
            if(m_model.RalrotiaStudDiameter > 0.001)
            {
                // A user diameter above 0.001 replaces the whole list, so only that one value is
                // checked.
                possibleDiameters.Clear();
                possibleDiameters.Add(m_model.RalrotiaStudDiameter);
            }

            // Stays at −1 when the last candidate fails, which later selects the error branch.
            double usedDiameter = -1;
            int m = 0;

            for (int i = 0; i < possibleDiameters.Count; i++)
            {
                usedDiameter = possibleDiameters[i];

                // Anordnung
                Arrangement = m_model.ArrangementService.Get_Arrangement(m_model.GeometryModel, positionAndDirection, mainRailAnchorDistances, secondaryRailAnchorDistances, usedDiameter);

                // Check: a_out <= 1.5*d
                distanceCalculationStrategy.CruciformAnchorDistance_Max_sx_sy(Arrangement, m_model.GeometryModel.ColumnBounds, out double sx, out double sy);

                // Stud gaps in both directions are raised to at least sr before they enter
                // Asw_min.
                sx = Math.Max(sx, sr);
                sy = Math.Max(sy, sr);

                // Outer perimeter taken at ls_prov plus kd.
                u_out = m_model.PerimeterService.Get_uOut_Angular(m_model.GeometryModel, ls_prov + m_model.GeometryModel.kd, positionAndDirection);
                u_out_prov = u_out.length;

                // get uOut intersections into tangent 1 and tangent 2 for the openings.
                if (i == 0)
                foreach (var opening in m_model.GeometryModel.Openings)
                {
                    // One entry is added for each opening, on the first diameter tried only.
                    OpeningTangentLengths.Add(new OpeningTangentLength() { LengthOutTangent1 = opening.LengthOutTangent1, LengthOutTangent2 = opening.LengthOutTangent2 });
                }

                // m counts the studs at distance sr0, the first perimeter, among which Asw is
                // shared.
                m = Arrangement.Get_AnchorCountAtDistance(sr0);
                // The larger of Asw / m and this minimum sets the area each stud needs.
                Asw_min = 0.08 * sx * sy * Math.Sqrt(m_model.fck) / (1.5 * fyk);
                double Asw_req_anchor = Math.Max(Asw / m, Asw_min);
                double usedDiameter_calc = Math.Sqrt(4 * Asw_req_anchor / Math.PI);
                //calc ^ 2 * pi / 4 = Asw_req_anchor
                //calc^2 = 4 * Asw_req_anchor / pi
                // calc = Sqrt(4 * Asw_req_anchor / pi)

                const double tolerance = 0.00001;
                // A candidate fails if the needed diameter exceeds it by more than the tolerance:
                // 120 mm² needs about 12.36 mm, so 12 fails and 16 is tried next.
                if (usedDiameter_calc - tolerance > usedDiameter)
                {
                    usedDiameter = -1;
                }
                else
                {
                    // verify stud length
                    double newStudHeight = MathPlus.Round<int>(m_model.GeometryModel.h - m_model.GeometryModel.co - m_model.GeometryModel.cu);
                    // A height that IsStudLengthAllowed rejects also rejects this diameter.
                    if (!IsStudLengthAllowed(newStudHeight, usedDiameter))
                    {
                        usedDiameter = -1;
                    }

                    if (usedDiameter > 0)
                    {
                        // Runs only for an accepted diameter, before any rail data is written.
                        SetDistanceToBorderLineWithGreaterSlabthickness(usedDiameter);

                        // set final parameters
                        foreach (var rail in Arrangement.Rails)
                        {
                            // stud height may change per rail (slab can be sloping so different heights may occur)
                            if (!m_model.GeometryModel.Slab.IsConstant)
                            {
                                newStudHeight = GetStudHeight(rail);
                            }

                            rail.AnchorDiameter = usedDiameter;
                            rail.AnchorHeight = newStudHeight;

                            // Numeric fields are written with no decimals.
                            rail.ConstructionCode = string.Format("{0:0}-{1}-{2:0}-{3:0}/{4:0}/{5:0}/{6:0}", usedDiameter, rail.AnchorPositions.Count, newStudHeight, rail.Length, rail.Overhang_A, sr, rail.Overhang_A);
                            // Both branches read the gap between the first two studs, so every
                            // rail needs at least two anchor positions here.
                            if (SystemReference.UseTheOldMethod)
                            {

                                rail.SystemReference = SystemReference.GetSystemReference_Old(usedDiameter.ToString(),
                                                                                  rail.AnchorPositions.Count.ToString(),
                                                                                  newStudHeight.ToString(),
                                                                                  rail.Length.ToString(),
                                                                                  m_model.GeometryModel.Region,
                                                                                  m_model.sr0_Factor,
                                                                                  (rail.AnchorPositions[1] - rail.AnchorPositions[0]).Length).Reference;
                            }
                            else
                            {
                                rail.SystemReference = SystemReference.GetSystemReference((int)usedDiameter, rail.AnchorPositions.Count, newStudHeight,
                                                                                         m_model.sr0_Factor*m_model.d, (rail.AnchorPositions[1] - rail.AnchorPositions[0]).Length).Reference;
                            }

                        }

                        break; // den ersten, passenden Durchmesser übernehmen
                    }
                }
            }

            // Reset even on failure, so a failed run reports zero studs.
            AnchorCount = 0;
            AnchorDiameter = usedDiameter;

            if (usedDiameter < 0)
            {
                AsAnchorTotal = -1;
                Arrangement = null;

                // An error already set elsewhere is kept; otherwise a too-short stud takes
                // precedence over a too-long one, and the general no-arrangement error is the
                // fallback.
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
                // Totals run over every rail, main and secondary.
                foreach (var rail in Arrangement.Rails) AnchorCount += rail.AnchorPositions.Count();
                RailCount = Arrangement.Rails.Count;

                // The stud spacing is read from the first main rail. If there is
                // none, AnchorDistance keeps its earlier value.
                var railToDetermineDistance = Arrangement.Rails.Where(n => ((IPositionAndDirection)n).IsTypeOf ==EPositionAndDirection.MainRail).FirstOrDefault();
                if (railToDetermineDistance != null && railToDetermineDistance.AnchorPositions.Count > 1)
                    AnchorDistance = (railToDetermineDistance.AnchorPositions[1] - railToDetermineDistance.AnchorPositions[0]).Length;

                AsAnchorTotal = 0.25 * Math.PI * Math.Pow(usedDiameter, 2) * m; //Aswp (Anzahl der Bewehrungselemente auf dem Umfang)
                // AsAnchorTotal counts only the m studs on the first perimeter, while this counts
                // every stud; vRd_cs below uses AsAnchorTotal with no angle factor.
                AnchorAreaTotal = 0.25 * Math.PI * Math.Pow(usedDiameter, 2) * AnchorCount;

                // PhiD page 251
                vRd_cs = 0.75 * m_model.vRdc + 1.5 * (m_model.d / sr) * AsAnchorTotal * fywd_ef / (m_model.u1 * m_model.d);
            }

            // Corridors are set only for a found arrangement, because on failure Arrangement is
            // null.
            if (usedDiameter > 0)
            {
                m_model.ArrangementService.SetMovementCorridors(m_model.GeometryModel, Arrangement);
            }
        }
    }
}
