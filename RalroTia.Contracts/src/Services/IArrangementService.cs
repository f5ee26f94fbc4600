/*
 * Builds rail arrangements in two steps. Get_PositionAndDirection yields the positions and
 * directions, and Get_Arrangement turns that list, plus main and optional secondary anchor
 * distances, into an IArrangement. SetMovementCorridors then works on an existing arrangement
 * using a geometry model.
 */
using System.Collections.Generic;
using SellaVia.Common;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Services
{
    public interface IArrangementService : IService
    {
        /// <summary>
        /// A call with only a model binds to the one-parameter overload below, not to this one with
        /// secondaryRailCount defaulting to 0.
        /// </summary>
        IList<IPositionAndDirection> Get_PositionAndDirection(IArrangementModel model, int secondaryRailCount = 0);
        IList<IPositionAndDirection> Get_PositionAndDirection(IArrangementModel model);
        IPositionAndDirection Get_PositionAndDirection(Vector2D position, Vector2D direction, EPositionAndDirection isTypeOf, int subCategory);
        IArrangement Get_Arrangement(IGeometryModel model, IList<IPositionAndDirection> positionAndDirection, IList<double> mainRailAnchorDistances, IList<double> secondaryRailAnchorDistances = null, double dA = 0);
        IArrangement Get_Arrangement(IArrangementModel model, IList<IPositionAndDirection> positionAndDirection, IList<double> mainRailAnchorDistances, IList<double> secondaryRailAnchorDistances = null);
        void SetMovementCorridors(IGeometryModel model, IArrangement arrangement);
        /// <summary>
        /// Appends secondary rails to a cruciform matrix layout.
        /// </summary>
        void AddCruciformSecondaryRails(IArrangementModel model, IList<IPositionAndDirection> positionAndDirection, int secondaryRailCount, bool isAlternateSecondaryRails);
    }
}
