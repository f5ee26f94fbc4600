using SellaVia.Math;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FentaVan.Extensions;

namespace RalroTia.Contracts
{
    #region PositionAndDirection

    /// <summary>
    /// The expandable converter lets a property grid open this object and show its members.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IPositionAndDirection : IComparable<IPositionAndDirection>
    {        
        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        EPositionAndDirection IsTypeOf { get; }

        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        Vector2D Position { get; }

        /// <summary>
        /// Gets the direction.
        /// </summary>
        /// <value>
        /// The direction.
        /// </value>
        UnitVector2D Direction { get; }

        /// <summary>
        /// Refines IsTypeOf. The meaning of each value depends on that type.
        /// </summary>
        int SubCategory { get; }

        /// <summary>
        /// Gets the tokens.
        /// </summary>
        /// <value>
        /// The tokens.
        /// </value>
        List<IPositionAndDirectionToken> Tokens { get; }

        /// <summary>
        /// Upper limit on the number of anchors a rail placed here may carry.
        /// </summary>
        int maxAnchorCount { get; }

        /// <summary>
        /// True when this position lies between the slab edge and the column face.
        /// </summary>
        bool IsBetweenEdgeAndColumn { get; }

    }

    #endregion


    /// <summary>
    /// Result side of a position. The arrangement is settable so a calculation can replace it.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IPositionResults
    {
        IArrangement Arrangement { get; set; }
    }
}
