/*
 * A radial arrangement for the inside of a rectangular column: it passes the angle and secondary
 * rail count to its base and builds its positions through the base overload with all four flags
 * set to true.
 */
using System.Collections.Generic;

using RalroTia.Contracts;

using SellaVia.Math;

namespace RalroTia.Arrangement
{
    class PositionDirectionStrategy_RectangularInternal_Radial
        : PositionDirectionStrategy_Rectangular_Base_Radial
    {

        public PositionDirectionStrategy_RectangularInternal_Radial(IArrangementModel model, double angle, int secondaryRailCount)
            : base(model, angle, secondaryRailCount)
        { }

        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            return CreatePositionAndDirection(true, true, true, true);
        }
    }
}
