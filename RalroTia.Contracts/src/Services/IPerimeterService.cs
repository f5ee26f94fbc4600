using SellaVia.Common;
using RalroTia.Contracts;
using System.Collections.Generic;

namespace RalroTia.Services
{
    /// <summary>
    /// Defines the <see cref="IPerimeterService" />
    /// </summary>
    public interface IPerimeterService : IService
    {
        /// <summary>
        /// The Get_u0
        /// </summary>
        /// <param name="model">The model<see cref="IGeometryModel" /></param>
        /// <returns>The <see cref="IPerimeter" /></returns>
        IPerimeter Get_u0(IGeometryModel model);

        /// <summary>
        /// The Get_u1
        /// </summary>
        /// <param name="model">The model<see cref="IGeometryModel" /></param>
        /// <param name="ls">The ls<see cref="double" /></param>
        /// <returns>The <see cref="IPerimeter" /></returns>
        IPerimeter Get_u1(IGeometryModel model, double ls, bool minimum = true,
            bool takeOpeningsIntoAccount = true);

        /// <summary>
        /// The Get_u1Star
        /// </summary>
        /// <param name="model">The model<see cref="IGeometryModel" /></param>
        /// <returns>The <see cref="IPerimeter" /></returns>
        IPerimeter Get_u1Star(IGeometryModel model, double ls, bool takeOpeningsIntoAccount = true);

        /// <summary>
        /// The Get_uOut_Angular
        /// </summary>
        /// <param name="model">The model<see cref="IGeometryModel" /></param>
        /// <param name="ls">The ls<see cref="double" /></param>
        /// <returns>The <see cref="IPerimeter" /></returns>
        IPerimeter Get_uOut_Angular(IGeometryModel model, double ls,
            IList<IPositionAndDirection> positionAndDirection);

        /// <summary>
        /// Like Get_uOut_Angular but for a cruciform arrangement, with sr0 and the provided spacing
        /// ls_prov as extra inputs.
        /// </summary>
        IPerimeter Get_uOut_Cruciform(IGeometryModel model, double ls,
            IList<IPositionAndDirection> positionAndDirection, double sr0,
            double ls_prov);

        /// <summary>
        /// Minimum perimeter taken from a given arrangement at the given anchor row.
        /// </summary>
        IPerimeter Get_MinPerimeterFromArrangement_Angular(IGeometryModel model, double ls, IArrangement arrangement,
            int anchorRow);
    }
}
