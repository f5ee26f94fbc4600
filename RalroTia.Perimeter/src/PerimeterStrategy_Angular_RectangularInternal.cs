/*
 * Builds a closed perimeter around an internal rectangular column. It computes one offset corner
 * per main rail and joins consecutive corners in list order with line sections. The result is then
 * trimmed along X when the column's x differs from x1, and along Y when y differs from y1.
 */
namespace RalroTia.Perimeter
{
    using SellaVia.Math;
    using RalroTia.Contracts;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <remarks>
    /// Umfahrung von <see cref="EColumnLocation.Internal"/>.
    /// </remarks>
    internal class PerimeterStrategy_Angular_RectangularInternal : PerimeterStrategy_Angular_Rectangular_Base
    {
        #region public methods

        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls
            , IList<IPositionAndDirection> positionAndDirection)
        {
            var cModel = model as IColumnRectangleModel;
            // A model that is not a rectangle column, or an empty rail list, gives null. After
            // filtering to main rails, an empty list also gives null.
            if (cModel == null || positionAndDirection.Count == 0)
                return null;
            var result = new Perimeter();

            var trimX = Math.Abs(cModel.x - cModel.x1) >= 0.0001;
            var trimY = Math.Abs(cModel.y - cModel.y1) >= 0.0001;
            var positionAndDirections = positionAndDirection.Where(n
                => n.IsTypeOf == EPositionAndDirection.MainRail).ToList();
            if (positionAndDirections.Count == 0)
                return null;

            // Anfangs Wert holen, damit letzter einen Anhaltspunkt hat
            var orientation = (Vector2D)positionAndDirections[0].Direction * ls;
            var anchor = positionAndDirections[0].Position + orientation;
            // Anchor distance passed to CutPoint, which then shifts the connecting lines by kd.
            var lA = ls - model.kd;
            int i = 0;
            LineSection lSec;

            // Abschlusskante
            int iA0 = (i - 1 + positionAndDirections.Count) % positionAndDirections.Count;
            int iA1 = i % positionAndDirections.Count;
            int iA2 = (i + 1) % positionAndDirections.Count;
            // The corner of rail 0 takes the last rail and rail 1 as its neighbours, so the first
            // section has a start point.
            anchor = CutPoint(positionAndDirections[iA0], positionAndDirections[iA1], positionAndDirections[iA2], lA, model.kd);

            // Normale Punkte
            for (i = 1; i <= positionAndDirections.Count; i++)
            {
                iA0 = (i - 1 + positionAndDirections.Count) % positionAndDirections.Count;
                iA1 = i % positionAndDirections.Count;
                iA2 = (i + 1) % positionAndDirections.Count;
                var p = CutPoint(positionAndDirections[iA0], positionAndDirections[iA1], positionAndDirections[iA2], lA, model.kd);
                lSec = new LineSection(anchor.X, anchor.Y, p.X, p.Y);
                result.Sections.Add(lSec);
                anchor = p;
            }

            // Beschnitte Durchmesser
            if (trimX)
                result = TrimBladeColumnX(cModel, ls, result);
            if (trimY)
                result = TrimBladeColumnY(cModel, ls, result);
            return result;
        }

        #endregion public methods
    }
}
