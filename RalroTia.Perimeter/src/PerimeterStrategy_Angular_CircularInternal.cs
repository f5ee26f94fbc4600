namespace RalroTia.Perimeter
{
    using RalroTia.Contracts;
    using System.Collections.Generic;
    using System.Linq;

    /// <remarks>
    /// Umfahrung von <see cref="EColumnLocation.Internal"/> bei runder Stütze.
    /// </remarks>
    internal class PerimeterStrategy_Angular_CircularInternal : PerimeterStrategy_Angular_Base
    {
        #region public methods

        /// <summary>
        /// A closed loop around all main rails at kd outside the lines through their outermost
        /// anchors, as for a rectangular interior column; a round column has no reduced sides to
        /// trim.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls
            , IList<IPositionAndDirection> positionAndDirection)
        {
            if (!(model is IColumnCircleModel) || positionAndDirection.Count == 0)
                return null;
            var positionAndDirections = positionAndDirection.Where(n
                => n.IsTypeOf == EPositionAndDirection.MainRail).ToList();
            if (positionAndDirections.Count == 0)
                return null;
            var result = new Perimeter();
            var lA = ls - model.kd;

            // The first corner is computed before the loop so the first section has a start point.
            int count = positionAndDirections.Count;
            var anchor = CutPoint(positionAndDirections[count - 1], positionAndDirections[0], positionAndDirections[1 % count], lA, model.kd);
            for (int i = 1; i <= count; i++)
            {
                var p = CutPoint(positionAndDirections[(i - 1) % count], positionAndDirections[i % count], positionAndDirections[(i + 1) % count], lA, model.kd);
                result.Sections.Add(new LineSection(anchor.X, anchor.Y, p.X, p.Y));
                anchor = p;
            }
            return result;
        }

        #endregion public methods
    }
}
