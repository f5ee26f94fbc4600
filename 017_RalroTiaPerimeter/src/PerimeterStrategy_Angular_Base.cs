namespace RalroTia.Perimeter
{
    using SellaVia.Math;
    using RalroTia.Contracts;
    using System.Collections.Generic;

    internal abstract class PerimeterStrategy_Angular_Base
    {
        /// <remarks>
        /// Create the perimeter about an stirrup anchter row.
        /// </remarks>
        public abstract IPerimeter CreatePerimeter(IGeometryModel model, double ls
            , IList<IPositionAndDirection> positionAndDirection);

        #region protected methods

        /// <summary>
        /// Keeps the part of each section on one side of the trim line; sections the call reports
        /// as untouched are copied as they are.
        /// </summary>
        protected Perimeter TrimPerimeterOnEdge(IPerimeter perimeter, Vector2D trimLineStartVector
            , Vector2D trimLineDirection)
        {
            var perimeterNew = new Perimeter();
            foreach (ISection section in perimeter.Sections)
            {
                if (section is IArcSection)
                {
                    var arcSection = section as IArcSection;
                    var tResult = new Vector2D[4];
                    if (VectorGeo.ArcTrimLeftOrDelete(arcSection.CenterVector
                        , arcSection.StartVector, arcSection.EndVector, trimLineStartVector
                        , trimLineDirection, ref tResult))
                    {
                        // An arc may be split into two pieces; a null pair means that piece was
                        // removed.
                        if (tResult[0] != null && tResult[1] != null)
                            perimeterNew.Sections.Add(new ArcSection(arcSection.CenterVector, tResult[0], tResult[1], arcSection.Radius));
                        if (tResult[2] != null && tResult[3] != null)
                            perimeterNew.Sections.Add(new ArcSection(arcSection.CenterVector, tResult[2], tResult[3], arcSection.Radius));
                    }
                    else
                        perimeterNew.Sections.Add(section);
                }
                else
                {
                    // Every non-arc section is treated as a line section.
                    var lineSection = section as ILineSection;
                    var tResult = new Vector2D[2];
                    if (VectorGeo.LineTrimLeftOrDelete(lineSection.StartVector
                        , lineSection.EndVector, trimLineStartVector, trimLineDirection
                        , ref tResult))
                    {
                        if (tResult[0] != null && tResult[1] != null)
                            perimeterNew.Sections.Add(new LineSection(tResult[0], tResult[1]));
                    }
                    else
                        perimeterNew.Sections.Add(section);
                }
            }
            return perimeterNew;
        }

        /// <summary>
        /// Trimmen an einer 45-Grad Geraden mit Resultanten.
        /// </summary>
        /// <param name="perimeter">Das orthogonale Resultat.</param>
        /// <param name="nullVector">Der Nullpunkt der Röhre (X, Y &lt;- M).</param>
        /// <param name="nP1">Umgelegter Punkt von M aus.</param>
        /// <param name="nP2">Umgelegter Punkt von M aus.</param>
        protected Perimeter Trim(Perimeter perimeter, Vector2D nullVector
            , Vector2D nP1, Vector2D nP2)
        {
            var perimeterNeu = new Perimeter();
            Vector2D vD = nP1 - nullVector;
            Vector2D vN = nP2 - nullVector;
            // Ray length is twice the length of vD, so both rays use that length.
            double lR = vD.Length + vD.Length;
            foreach (ISection section in perimeter.Sections)
            {
                ILineSection lSec = section as ILineSection;
                var rR = new Vector2D[4];
                if (lSec != null && VectorGeo.LineTrimMidOrDelete(lSec.StartVector, lSec.EndVector, nullVector
                    , vD, lR, nullVector, vN, lR, ref rR))
                {
                    if (rR[0] != null && rR[1] != null)
                        perimeterNeu.Sections.Add(new LineSection(rR[0], rR[1]));
                    if (rR[2] != null && rR[3] != null)
                        perimeterNeu.Sections.Add(new LineSection(rR[2], rR[3]));
                }
                else
                    perimeterNeu.Sections.Add(section);
            }
            return perimeterNeu;
        }

        /// <remarks>
        /// Berechnung der Eckpunkte vom Schleifenstab-Abstand.
        /// </remarks>
        protected Vector2D CutPoint(IPositionAndDirection preRail, IPositionAndDirection currentRail
            , IPositionAndDirection postRail, double lA, double kd)
        {
            Vector2D lastCenterAnchor = currentRail.Position + (Vector2D)currentRail.Direction * lA;
            Vector2D lastOrigAnchorPre = preRail.Position + (Vector2D)preRail.Direction * lA;
            // Coinciding anchors would give a zero direction; the neighbour is shifted by the rail
            // normal to keep a usable direction.
            if ((lastCenterAnchor - lastOrigAnchorPre).Length < 0.0001)
            {
                var normalDirection = ((Vector2D)preRail.Direction).Normal;
                lastOrigAnchorPre += (Vector2D)normalDirection;
            }

            Vector2D lastOrigAnchorPost = postRail.Position + (Vector2D)postRail.Direction * lA;
            if ((lastCenterAnchor - lastOrigAnchorPost).Length < 0.0001)
            {
                var normalDirection = ((Vector2D)postRail.Direction).Normal;
                lastOrigAnchorPost -= (Vector2D)normalDirection;
            }

            return CutPoint(lastOrigAnchorPre, lastCenterAnchor, lastOrigAnchorPost, kd);
        }

        /// <remarks>
        /// Berechnung der Eckpunkte vom Schleifenstab-Abstand bei innerliegendem Anchor.
        /// </remarks>
        protected Vector2D CutPoint(Vector2D preLastAnchor, IPositionAndDirection currentRail
            , IPositionAndDirection postRail, double lA, double kd)
        {
            Vector2D lastCenterAnchor = currentRail.Position + (Vector2D)currentRail.Direction * lA;
            if ((lastCenterAnchor - preLastAnchor).Length < 0.0001)
            {
                var normalDirection = ((Vector2D)currentRail.Direction).Normal;
                preLastAnchor += (Vector2D)normalDirection;
            }
            Vector2D lastOrigAnchorPost = postRail.Position + (Vector2D)postRail.Direction * lA;
            if ((lastCenterAnchor - lastOrigAnchorPost).Length < 0.0001)
            {
                var normalDirection = ((Vector2D)postRail.Direction).Normal;
                lastOrigAnchorPost -= (Vector2D)normalDirection;
            }
            return CutPoint(preLastAnchor, lastCenterAnchor, lastOrigAnchorPost, kd);
        }

        /// <remarks>
        /// Berechnung der Eckpunkte vom Schleifenstab-Abstand bei innerliegendem Anchor.
        /// </remarks>
        protected Vector2D CutPoint(IPositionAndDirection preRail, IPositionAndDirection currentRail
            , Vector2D postLastAnchor, double lA, double kd)
        {
            Vector2D lastCenterAnchor = currentRail.Position + (Vector2D)currentRail.Direction * lA;
            Vector2D lastOrigAnchorPre = preRail.Position + (Vector2D)preRail.Direction * lA;
            if ((lastCenterAnchor - lastOrigAnchorPre).Length < 0.0001)
            {
                var normalDirection = ((Vector2D)preRail.Direction).Normal;
                lastOrigAnchorPre += (Vector2D)normalDirection;
            }
            if ((lastCenterAnchor - postLastAnchor).Length < 0.0001)
            {
                var normalDirection = ((Vector2D)currentRail.Direction).Normal;
                postLastAnchor -= (Vector2D)normalDirection;
            }
            return CutPoint(lastOrigAnchorPre, lastCenterAnchor, postLastAnchor, kd);
        }

        /// <remarks>
        /// Berechnung der Eckpunkte vom Schleifenstab-Abstand bei innerliegendem Anchor.
        /// </remarks>
        protected Vector2D CutPoint(Vector2D preLastAnchor, Vector2D currentLastAnchor
            , Vector2D postLastAnchor, double kd)
        {
            // Each of the two anchor segments is moved sideways by kd along its normal and the
            // corner is where the moved lines meet.
            var preDirection = currentLastAnchor - preLastAnchor;
            var postDirection = postLastAnchor - currentLastAnchor;
            var preNomalisedDirection = (Vector2D)preDirection.Normal;
            var preMovement = preNomalisedDirection * kd;
            var postNomalisedDirection = (Vector2D)postDirection.Normal;
            var postMovement = postNomalisedDirection * kd;
            var preLAnchor = preLastAnchor + preMovement; // Geraden müssen sich nicht schneiden
            var currentLAnchor = currentLastAnchor + preMovement;
            var currentLAnchor2 = currentLastAnchor + postMovement;
            var postLAnchor = postLastAnchor + postMovement;
            Vector2D cutPoint = VectorGeo.IntersectionLineLine(preLAnchor, currentLAnchor, currentLAnchor2, postLAnchor);
            // Parallel moved lines have no intersection, so the moved current anchor on the second
            // line is used instead.
            if (cutPoint == null)
                cutPoint = currentLAnchor2;
            return cutPoint;
        }

        #endregion protected methods
    }
}
