/*
 * Designs one radial stud-rail layout for punching shear at a column, following the Eurocode 2
 * expressions. Run derives sr0 and sr from d and sizes the studs per main rail from ls_req. It
 * calls the arrangement service once to measure and again with anchor distances set, then computes
 * Asw and the gap lists for main and secondary rails. FindArrangement tries candidate diameters in
 * ascending order and applies area, stud-length and edge-gap checks. The first diameter that
 * passes is written onto every rail; if none passes, an error ID is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Calculation.EC2
{
    internal class ArrangementStrategy_Radial_Single : ArrangementStrategy_Base, IArrangementVariant
    {
        /// <summary>
        /// Holds the second service result after Run, and FindArrangement builds the rails from it.
        /// </summary>
        IList<IPositionAndDirection> positionAndDirection;
        List<double> mainRailAnchorDistances;
        /// <summary>
        /// Gaps for rails that begin further out; null when the model reports no secondary rails.
        /// </summary>
        List<double> secondaryRailAnchorDistances;
        double sr;
        double sr0;
        double Asw;
        double Asw_min;
        /// <summary>
        /// Effective stud design strength from Run, reused for vRd_cs.
        /// </summary>
        double fywd_ef;

        

        int[,] orthoMatrix; 
        int m_MinimumNumberOfSecondaryRails;

        DeleteUnnecessaryRailsStrategy deleteUnnecessaryRailsStrategy = new DeleteUnnecessaryRailsStrategy();
        InsertSupplementaryRailsStrategy insertSupplementaryRailsStrategy = new InsertSupplementaryRailsStrategy();
        /// <summary>
        /// Unlike the cruciform variant, this one takes no alternate-secondary-rail flag and adds
        /// no cruciform secondary rails.
        /// </summary>
        public ArrangementStrategy_Radial_Single(ArrangementStrategy_Model model, EArrangementType arrangementType, int[,] orthoMatrix, int minimumNumberOfSecondaryRails = -1) : base(model, arrangementType)
        {
            this.orthoMatrix = orthoMatrix;       
            m_MinimumNumberOfSecondaryRails = minimumNumberOfSecondaryRails;
        }

        public bool IsSuccess => ErrorID == EErrorID.None;
        public double AnchorDistance { get; protected set; }
        public double AnchorDiameter { get; protected set; }
        public double AnchorAreaTotal { get; protected set; }
        public int RailCount { get; protected set; }


        public override void Run()
        {
            // EC2 Arrangement 3.4.2
            EC2MatrixArrangementModel arrangementModel = new EC2MatrixArrangementModel(m_model.GeometryModel, ArrangementType) { MinimumNumberOfSecondaryRails = m_MinimumNumberOfSecondaryRails };
            arrangementModel.OrthoMatrix = orthoMatrix;

            sr = MathPlus.RoundDownCommonFactor(m_model.sr_Factor * m_model.d, 1);
            arrangementModel.sr = sr;
            sr0 = MathPlus.RoundDownCommonFactor(m_model.sr0_Factor * m_model.d, 1);
            arrangementModel.sr0 = sr0;
            

            // First layout pass, made only to find ls_req before any anchor distances exist.
            positionAndDirection = m_model.ArrangementService.Get_PositionAndDirection(arrangementModel);
            ls_req = Calculation_ls_req_radial(positionAndDirection);
            req_SlabSize = ls_req + 3*m_model.d;

            // Leaves Run if the length calculation has set an error.
            if (ErrorID != EErrorID.None) return;
            //EC2 arrangement
            int n = Math.Max(m_model.minimumAnchorCount, MathPlus.RoundUp<int>((ls_req - sr0) / sr + 1));
            // n, computed just above, never drops below minimumAnchorCount: ls_req = 600, sr0 =
            // 100 and sr = 150 give about 4.33, which becomes 5.
            var anchorDistances = new List<double>();

            anchorDistances.Add(sr0);
            for (int i = 1; i < n; i++) anchorDistances.Add(sr0 + i * sr);

            arrangementModel.AnchorDistancesToColumn = anchorDistances.ToArray();
            arrangementModel.maxAllowAnchorDistanceUpToThridAnchor = 1.5 * m_model.d;
            arrangementModel.maxAllowAnchorDistanceOverThridAnchor = 2 * m_model.d;

            // Must come after the assignments above so the layout uses the anchor distances and
            // gap limits.
            positionAndDirection = m_model.ArrangementService.Get_PositionAndDirection(arrangementModel);
            insertSupplementaryRailsStrategy.Insert(m_model, arrangementModel, positionAndDirection, n, m_model.d, anchorDistances);
            arrangementModel.AnchorDistancesToColumn.Last();

            fyk = 500.0;
            double fywd = fyk / 1.15;
            fywd_ef = Math.Min(250 + 0.25 * m_model.d, fywd);
            // Asw is the vRd_cs expression from FindArrangement solved for vEd1, giving the stud
            // area per perimeter.
            Asw = (m_model.vEd1 - 0.75 * m_model.vRdc) * m_model.u1 * sr / (1.5 * fywd_ef); //Cruciform (EC2 supplement book - 5.4.2)

            // Main-rail gaps are 0, sr0, then n − 1 times sr, so ls_prov is the last anchor
            // distance.
            mainRailAnchorDistances = new List<double>() { 0, sr0 };
            for (int i = 1; i < n; i++) mainRailAnchorDistances.Add(sr);
            // With firstAnchorWithSecondaryRail = 2, sr = 150 and sr0 = 100, the list starts as
            // {300, 100}.
            secondaryRailAnchorDistances = (arrangementModel.firstAnchorWithSecondaryRail < 0) ? null : new List<double> { arrangementModel.firstAnchorWithSecondaryRail * sr, sr0 };
            //Da der erste Anker einen Abstand von 0 zum Innenrand hat, ist dieser Abstand Position-Parameter der Schiene mit Parameterwert Ander == 1
            if (secondaryRailAnchorDistances != null) for (int i = arrangementModel.AnchorDistancesToColumn.Length - arrangementModel.firstAnchorWithSecondaryRail, j=1; j < i; j++) secondaryRailAnchorDistances.Add(sr);

            ls_prov = mainRailAnchorDistances.Sum();
            
            // Reads the fields Run has just set, so it must run last.
            FindArrangement();
            
        }

        /// <summary>
        /// Check all possible anchor diameters to find the lowest usage and all other possible checks to find a valid arrangement. 
        /// </summary>
        private void FindArrangement()
        {

            // Tried in ascending order, so the smallest passing diameter wins.
            var possibleDiameters = (m_model.GeometryModel.Region == ERegion.UnitedKingdom) ?
                                     new List<double> { 10, 12, 16, 20, 25 } :
                                     new List<double> { 12, 16, 20, 24 };

            //In case the ralrotia tool provide user inputs with a shear stud diameter, use this diameter for a manual calculation
            if(m_model.RalrotiaStudDiameter > 0.001)
            {
                // A user diameter above 0.001 becomes the only candidate.
                possibleDiameters.Clear();
                possibleDiameters.Add(m_model.RalrotiaStudDiameter);
            }

            // Remains −1 if the last candidate fails, which selects the error branch.
            double usedDiameter = -1;
            int m = 0;

            for (int i = 0; i < possibleDiameters.Count; i++)
            {
                usedDiameter = possibleDiameters[i];

                // Anordnung
                Arrangement = m_model.ArrangementService.Get_Arrangement(m_model.GeometryModel, positionAndDirection, mainRailAnchorDistances, secondaryRailAnchorDistances, usedDiameter);

                // Check: a_out <= 1.5*d
                
                double sx = Calculation_Distance(Arrangement, false, false);
                // sy feeds the free-border check further down.
                double sy = Calculation_Distance(Arrangement, false,  true, 2);
                // a_out feeds the check on the gap between the third and fourth studs.
                double a_out = Calculation_Distance(Arrangement, false, true, 1, true);

                // Outer perimeter taken at ls_prov plus kd.
                u_out = m_model.PerimeterService.Get_uOut_Angular(m_model.GeometryModel, ls_prov + m_model.GeometryModel.kd, positionAndDirection);
                u_out_prov = u_out.length;

                // get uOut intersections into tangent 1 and tangent 2 for the openings.
                if (i == 0) foreach (var opening in m_model.GeometryModel.Openings)
                {
                    // Added only on the first candidate, so each opening gets one entry per run.
                    OpeningTangentLengths.Add(new OpeningTangentLength() { LengthOutTangent1 = opening.LengthOutTangent1, LengthOutTangent2 = opening.LengthOutTangent2 });
                }

                // m counts the studs at distance sr0; Asw is shared among them.
                m = Arrangement.Get_AnchorCountAtDistance(sr0);
                // Unlike the cruciform variant, the minimum uses sr and sx rather than two
                // enlarged gaps.
                Asw_min = 0.08 * sr * sx * Math.Sqrt(m_model.fck) / (1.5 * fyk);
                double Asw_req_anchor = Math.Max(Asw / m, Asw_min);
                double usedDiameter_calc = Math.Sqrt(4 * Asw_req_anchor / Math.PI);

                const double tolerance = 0.00001;
                // Fails when the needed diameter exceeds the candidate by more than the tolerance:
                // 120 mm² needs about 12.36 mm, so 12 fails.
                if (usedDiameter_calc - tolerance > usedDiameter)
                {
                    usedDiameter = -1;
                }
                else
                {
                    // verify stud length
                    double newStudHeight = MathPlus.Round<int>(m_model.GeometryModel.h - m_model.GeometryModel.co - m_model.GeometryModel.cu);
                    // Height is slab depth minus both covers, and IsStudLengthAllowed can reject
                    // it.
                    if (!IsStudLengthAllowed(newStudHeight, usedDiameter))
                    {
                        usedDiameter = -1;
                    }


                    // check that at least 50 mm + 3 fist diameters from free border are free before first anchor
                    if(sy < 50 + 3 * usedDiameter)
                    {
                        // For a 12 mm stud, sy must be at least 86; any rejection here makes the
                        // next candidate be tried.
                        usedDiameter = -1;                        
                    }

                    // check that at least 3 * free diameters of anchors are between the 3. and 4. anchor
                    if (a_out < 3* usedDiameter)
                    {
                        // For a 12 mm stud, a_out must be at least 36.
                        usedDiameter = -1;
                    }



                    // Only a candidate that survives every check above reaches this point.
                    if (usedDiameter > 0)
                    {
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
                            // Both branches read the first two stud positions, so each rail needs
                            // at least two.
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

            // Reset before the branch, so a failed run reports zero studs.
            AnchorCount = 0;
            AnchorDiameter = usedDiameter;

            if (usedDiameter < 0)
            {
                AsAnchorTotal = -1;
                Arrangement = null;

                // Keeps an error set earlier; otherwise undercut takes precedence over exceeded,
                // with a general fallback.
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
                // Counts studs over all rails, main and secondary.
                foreach (var rail in Arrangement.Rails) AnchorCount += rail.AnchorPositions.Count();
                RailCount = Arrangement.Rails.Count;

                // AnchorDistance comes from the first main rail and keeps its earlier value if no
                // main rail with two studs exists.
                var railToDetermineDistance = Arrangement.Rails.Where(n => ((IPositionAndDirection)n).IsTypeOf ==EPositionAndDirection.MainRail).FirstOrDefault();
                if (railToDetermineDistance != null && railToDetermineDistance.AnchorPositions.Count > 1)
                    AnchorDistance = (railToDetermineDistance.AnchorPositions[1] - railToDetermineDistance.AnchorPositions[0]).Length;

                // Counts only the m first-perimeter studs, which vRd_cs below uses.
                AsAnchorTotal = 0.25 * Math.PI * Math.Pow(usedDiameter, 2) * m;
                AnchorAreaTotal = 0.25 * Math.PI * Math.Pow(usedDiameter, 2) * AnchorCount;
                
                // PhiD page 251
                vRd_cs = 0.75 * m_model.vRdc + 1.5 * (m_model.d/sr) * AsAnchorTotal * fywd_ef / (m_model.u1 * m_model.d);
            }

            // Arrangement is null on failure, so corridors are set only for a found layout.
            if (usedDiameter > 0)
            {
                m_model.ArrangementService.SetMovementCorridors(m_model.GeometryModel, Arrangement);
            }
        }
    }
}
