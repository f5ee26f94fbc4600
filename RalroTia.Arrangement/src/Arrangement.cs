/*
 * Holds a layout of rails, gap points and movement corridors, and edits it interactively.
 * Get_AnchorCountAtDistance queries the rail list. MoveStudRail and RotateStudRail change a given
 * rail's Position and Direction in place from a pointer location, snapping to the nearest
 * corridor. GetXMLValues and SetXMLValues write and read only the rail list and leave each rail's
 * content to Rail; gaps and corridors are not serialised here.
 */
using SellaVia.Data;
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Xml;

namespace RalroTia.Arrangement
{
    class Arrangement : IArrangement, IDataXMLValues
    {
        public List<IRail> Rails { get; private set; } = new List<IRail>();

        public List<IPositionAndDirection> Gaps { get; private set; } = new List<IPositionAndDirection>();

        public List<ICorridor> MovementCorridors { get; private set; } = new List<ICorridor>();

        /// <summary>
        /// The explicit interface members hand out the same list instances, so changes made through
        /// IArrangement show up in the public properties.
        /// </summary>
        IList<IRail> IArrangement.Rails => Rails;

        IList<IPositionAndDirection> IArrangement.Gaps => Gaps;

        IList<ICorridor> IArrangement.MovementCorridors => MovementCorridors;

        /// <summary>
        /// 現在の状態で、指定した定距離に位置するアンカーの総数を求めます。
        /// </summary>
        /// <param name="distanceFromColumn"></param>
        /// <returns></returns>
        public int Get_AnchorCountAtDistance(double distanceFromColumn)
        {
            // Counts rails, not anchors. A MainRail counts once if any of its anchors lies within
            // 1E-4 of the given distance from the rail's StartPoint: with distance 80, an anchor
            // at 80.00005 matches and one at 80.001 does not. Rails of other types are ignored.
            return Rails
                .Where(rail => rail.IsTypeOf == EPositionAndDirection.MainRail
                    && rail.AnchorPositions.Where(anchorPosition =>
                        Math.Abs(VectorGeo.Distance(rail.StartPoint, anchorPosition) - distanceFromColumn) < 1E-4).Any())
                .Count();
        }

        public bool MoveStudRail(IRail studRail, double dx, double dy, Vector2D movePoint)
        {
            // First pass: among corridors that return a perpendicular foot for movePoint, keep the
            // nearest foot, that corridor's direction and whether it is a translate corridor.
            double minDistance = double.MaxValue;
            Vector2D projectedPoint = null;
            Vector2D corridorDirection = null;
            bool isTranslateCorridor = false;

            for (int index = 0; index <= MovementCorridors.Count - 1; index++)
            {
                Vector2D line = null;
                Vector2D plumbPoint = MovementCorridors[index].GetPlumbPointOnSection(movePoint, ref line);

                if (plumbPoint != null)
                {
                    double distance = (plumbPoint - movePoint).Length;

                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        projectedPoint = plumbPoint;
                        corridorDirection = line;
                        isTranslateCorridor = MovementCorridors[index] is ITranslateCorridor;
                    }
                }
            }

            if (projectedPoint != null)
            {
                // On a translate corridor with a positive step dx, the move from the rail's
                // current position toward the foot is cut down to whole steps: distance 23.7 with
                // dx 5 gives Truncate(4.74)*5 = 20.
                if (isTranslateCorridor && dx >0.001)
                {
                    var distance = (projectedPoint - studRail.Position).Length;
                    projectedPoint = VectorGeo.GetPointOnLineWithDistance(studRail.Position, projectedPoint,
                                                                            Math.Truncate(distance / dx) * dx);
                }
                studRail.Position.X = projectedPoint.X;
                studRail.Position.Y = projectedPoint.Y;
                // Holding Shift moves the rail without turning it; otherwise it takes the
                // corridor's direction.
                if (Keyboard.Modifiers != ModifierKeys.Shift)
                {
                    studRail.Direction.X = corridorDirection.X;
                    studRail.Direction.Y = corridorDirection.Y;
                }
            }
            else
            {
                // Fallback when no corridor has a foot for movePoint: snap to the nearest corridor
                // start or end point and, unless Shift is held, point the rail from that point
                // toward movePoint. With no corridors at all the rail is left unchanged.
                minDistance = double.MaxValue;
                Vector2D nearestPoint = null;
                for (int index = 0; index <= MovementCorridors.Count - 1; index++)
                {
                    var pointDistance = (MovementCorridors[index].StartVector - movePoint).Length;
                    if (pointDistance < minDistance)
                    {
                        nearestPoint = MovementCorridors[index].StartVector;
                        minDistance = pointDistance;
                    }
                    pointDistance = (MovementCorridors[index].EndVector - movePoint).Length;
                    if (pointDistance < minDistance)
                    {
                        nearestPoint = MovementCorridors[index].EndVector;
                        minDistance = pointDistance;
                    }
                }
                if (nearestPoint != null)
                {
                    studRail.Position.X = nearestPoint.X;
                    studRail.Position.Y = nearestPoint.Y;
                    if (Keyboard.Modifiers != ModifierKeys.Shift)
                    {
                        var direction = movePoint - nearestPoint;
                        direction.Normalize();
                        studRail.Direction.X = direction.X;
                        studRail.Direction.Y = direction.Y;
                    }
                }
            }
            // The result is true on every path, including when nothing moved.
            return true;
        }

        public bool RotateStudRail(IRail studRail, double dx, double dy, Vector2D movePoint)
        {
            // Turns the rail about its current position so it points toward movePoint; dx and dy
            // do not enter the result. A rail with a null Position is left as is.
            Vector2D position = studRail.Position;
            Vector2D direction = null;
            if (position != null)
            {
                studRail.Position.X = position.X;
                studRail.Position.Y = position.Y;


                direction = movePoint - position;
                direction.Normalize();
                studRail.Direction.X = direction.X;
                studRail.Direction.Y = direction.Y;
            }
            return true;
        }

        #region Data変換

        /// <summary>
        /// データ値の文字列取得
        /// </summary>
        /// <returns>文字列</returns>
        public string GetXMLValues()
        {
            StringBuilder value = new StringBuilder();

            // Rail fragments are concatenated with no enclosing element; each rail must implement
            // IDataXMLValues or the cast throws.
            for (int index = 0; index < Rails.Count; index++)
            {
                value.Append(((IDataXMLValues)Rails[index]).GetXMLValues());
            }

            return value.ToString();
        }

        /// <summary>
        /// データ値に文字列を設定
        /// </summary>
        /// <param name="xmlNode">読み込んだ値</param>
        public void SetXMLValues(XmlNode xmlNode)
        {
            if (xmlNode == null)
            {
                return;
            }

            // Each child node becomes a new Rail appended after any rails already in the list, so
            // loading into a non-empty arrangement keeps the old rails.
            foreach (XmlNode railNode in xmlNode.ChildNodes)
            {
                Rail rail = new Rail();
                rail.SetXMLValues(railNode);
                Rails.Add(rail);
            }
        }
        #endregion
    }
}
