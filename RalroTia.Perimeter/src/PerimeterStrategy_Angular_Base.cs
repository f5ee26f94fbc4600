/*
 * Computes the corner points of a perimeter that runs around the anchor ends of a cyclic list of
 * rails. Each corner is where two neighbouring connecting lines meet after both are moved by kd.
 * The three rail-based CutPoint overloads turn rails into anchor points at distance lA along their
 * directions; two of them accept a ready-made Vector2D in place of the preceding or following
 * rail. All three hand their points to the four-point CutPoint, which does the offset and the
 * intersection. Derived strategies supply CreatePerimeter and walk their rails, calling these
 * helpers once per corner.
 */
namespace RalroTia.Perimeter
{
    using SellaVia.Math;
    using RalroTia.Contracts;
    using System.Collections.Generic;

    internal abstract class PerimeterStrategy_Angular_Base : PerimeterStrategy_Trim_Base
    {
        /// <remarks>
        /// Create the perimeter about an stirrup anchter row.
        /// </remarks>
        public abstract IPerimeter CreatePerimeter(IGeometryModel model, double ls
            , IList<IPositionAndDirection> positionAndDirection);

        #region protected methods

        /// <remarks>
        /// Berechnung der Eckpunkte vom Schleifenstab-Abstand.
        /// </remarks>
        protected Vector2D CutPoint(IPositionAndDirection preRail, IPositionAndDirection currentRail
            , IPositionAndDirection postRail, double lA, double kd)
        {
            // A rail's anchor lies lA along its direction from its position. The neighbours'
            // anchors follow the same rule, so all three points are measured alike.
            Vector2D lastCenterAnchor = currentRail.Position + (Vector2D)currentRail.Direction * lA;
            Vector2D lastOrigAnchorPre = preRail.Position + (Vector2D)preRail.Direction * lA;
            // Two anchors closer than 0.0001 would give a zero-length direction in the four-point
            // CutPoint. The neighbour is therefore pushed off by the Normal of its own direction:
            // added on the preceding side, subtracted on the following side.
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
            // Here the preceding point is given directly, so a coincident point is shifted by the
            // Normal of the current rail's direction rather than a neighbour's.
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
            // A given following point that coincides with the centre anchor is moved back by the
            // current rail's Normal. This matches the subtraction used when the following point
            // comes from a rail.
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
            // Each of the two lines, pre to current and current to post, is shifted by kd along
            // the Normal of its own direction. The current point gets both shifts, which gives one
            // copy for each line.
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
            // The corner is where the two shifted lines meet.
            Vector2D cutPoint = VectorGeo.IntersectionLineLine(preLAnchor, currentLAnchor, currentLAnchor2, postLAnchor);
            // When IntersectionLineLine returns null, the current anchor moved with the following
            // line serves as the corner.
            if (cutPoint == null)
                cutPoint = currentLAnchor2;
            return cutPoint;
        }

        #endregion protected methods
    }
}
