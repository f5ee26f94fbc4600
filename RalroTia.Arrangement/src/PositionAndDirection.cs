/*
 * Represents a point with a unit direction, tagged by a type, and gives such points an order
 * around the origin. The sort key is the point where the ray from Position along Direction leaves
 * a circle of radius 10000 about the origin. CompareTo orders by that point's polar angle and
 * breaks ties by the direction's own angle.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;

namespace RalroTia.Arrangement
{
    class PositionAndDirection : IPositionAndDirection, IComparable<IPositionAndDirection>
    {
        public List<IPositionAndDirectionToken> Tokens { get; } = new List<IPositionAndDirectionToken>();

        public int maxAnchorCount { get; internal set; } = -1;

        public PositionAndDirection(Vector2D position, double directionDegree)
        {
            // Position is copied here, while the second constructor shares the caller's Position
            // and Direction objects, so later edits through either instance affect both.
            this.Position = new Vector2D(position.X, position.Y);
            this.Direction = new UnitVector2D(1, 0);
            this.Direction.Rotate(directionDegree);

            this.IsTypeOf = EPositionAndDirection.MainRail;
        }

        public PositionAndDirection(IPositionAndDirection positionAndDirection, EPositionAndDirection isTypeOf)
        {
            this.Position = positionAndDirection.Position;
            this.Direction = positionAndDirection.Direction;

            this.IsTypeOf = isTypeOf;
        }
        /// <summary>
        /// Leaves Position and Direction null; the fields are filled in afterwards, as Rail does
        /// when loading from XML.
        /// </summary>
        internal PositionAndDirection()
        {

        }

        public Vector2D Position { get; internal set; }

        public UnitVector2D Direction { get; internal set; }

        public EPositionAndDirection IsTypeOf { get; internal set; }

        public int SubCategory { get; internal set; }

        /// <summary>
        /// 鉄骨柱と端部との間(補強外)かどうか(単純マルチ用)。
        /// </summary>
        public bool IsBetweenEdgeAndColumn { get; internal set; }

        public Vector2D SortPoint
        {
            get
            {
                SetSortPoint();
                return m_SortPoint;
            }
        }


        Vector2D m_SortPoint;
        void SetSortPoint()
        {
            // Solves |Position + t·Direction|² = 10000² (10000*100*100 = 1e8) for t and takes the
            // larger root, which assumes Direction has unit length. From (0,0) facing (1,0): l2 =
            // 0, l1 = -1e8, dd = 10000, giving the sort point (10000, 0).
            var l2 = 2 * this.Direction.X * this.Position.X + 2 * this.Direction.Y * this.Position.Y;
            var l1 = this.Position.X * this.Position.X + this.Position.Y * this.Position.Y - 10000 * 100 * 100;

            var dd = -(l2) / 2 + Math.Sqrt(l2 * l2 / 4 - l1);
            m_SortPoint = this.Position + dd * this.Direction;
        }
        public int CompareTo(IPositionAndDirection other)
        {
            // 同一の参照なら0を返す
            if (other == this)
            {
                return 0;
            }
            var thisSortPoiint = this.SortPoint;
            // The other item must be a PositionAndDirection; any other implementation makes the
            // cast throw.
            var otherSortPoiint = ((PositionAndDirection)other).SortPoint;

            // Angles are rounded to five decimals and shifted into 0–360, so -90 becomes 270.
            // Points whose sort angles differ by under 1E-4 are ordered by Direction angle
            // instead.
            var checkAngle = Math.Round(thisSortPoiint.Angle, 5);
            if (checkAngle < 0)
            {
                checkAngle = (checkAngle + 360) % 360;
            }

            var otherCheckAngle = Math.Round(otherSortPoiint.Angle, 5);
            if (otherCheckAngle < 0)
            {
                otherCheckAngle = (otherCheckAngle + 360) % 360;
            }
            if (Math.Abs(checkAngle - otherCheckAngle) < 1E-4)
            {
                checkAngle = this.Direction != null ? this.Direction.Angle : 0;
                otherCheckAngle = other.Direction != null ? other.Direction.Angle : 0;
            }

            return checkAngle.CompareTo(otherCheckAngle);
        }

        public override string ToString()
        {
            return $"{this.Position} : {this.Direction.Angle}° : {IsTypeOf}";
        }
    }
}
