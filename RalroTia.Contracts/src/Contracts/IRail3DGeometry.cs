using System.Collections.Generic;
using SellaVia.Math;
using System.ComponentModel;

namespace RalroTia.Contracts
{
    /// <summary>
    /// Die enthält die nötigen Werte von IRail, welche in die 3DGeometry nötig sind
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IRail3DGeometry // rein über Eigentschaften wegen Auflistung im PropGrid
    {
        /// <summary>
        /// Gets the SheetContour1.
        /// </summary>
        /// <value>
        /// The SheetContour1.
        /// </value>
        IPolygon SheetContour1 { get; }

        /// <summary>
        /// Gets the SheetContour2.
        /// </summary>
        /// <value>
        /// The SheetContour2.
        /// </value>
        IPolygon SheetContour2 { get; }


        /// <summary>
        /// Gets the SheetThickness.
        /// </summary>
        /// <value>
        /// The SheetThickness.
        /// </value>
        double SheetThickness { get; }




        /// <summary>
        /// Gets the SheetOffsetZ.
        /// </summary>
        /// <value>
        /// The SheetOffsetZ.
        /// </value>
        double SheetOffsetZ { get; }


           /// <summary>
        /// Gets the position of anchors.
        /// </summary>
        /// <value>
        /// The position of anchors.
        /// </value>
        List<Vector2D> AnchorPositions { get; }


        /// <summary>
        /// Type of the rail, so the 3D view can pick its geometry without holding the full rail.
        /// </summary>
        EPositionAndDirection IsTypeOf { get; }

        /// <summary>
        /// One entry per anchor, kept in the same order as AnchorPositions.
        /// </summary>
        List<int> AnchorGeometries { get; }


        /// <summary>
        ///  die z-achse, wo jeder Anker beginnen soll
        /// </summary>
        /// <value>
        /// The AnchorOffsetZ.
        /// </value>
        double AnchorOffsetZ { get; }

    }
}
