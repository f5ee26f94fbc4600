/*
 * Computation geometry of a column position: design code, region, column shape, edge situation,
 * openings, slab, arrangement switches and derived scalar values. It is ICloneable. The circle,
 * rectangle, oval, wall-end and internal corner models extend it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IGeometryModel : ICloneable
    {
        EDesignCode DesignCode { get; }

        ERegion Region { get; }

        ERalroTiaColumnType LargeAndElongatedColumns { get; set; }

        EColumnShape ColumnType { get; }

        EColumnLocation EdgeType { get; set; }

		/// <summary>
		/// A second edge location for the arrangement, settable apart from EdgeType.
		/// </summary>
		EColumnLocation EdgeTypeForArrangement { get; set; }

        IEdgeModel EdgeX { get; set; }

        IEdgeModel EdgeY { get; set; }

        /// <summary>
        /// Holds its own EdgeType, EdgeX and EdgeY, a second edge set kept apart from the model's
        /// own.
        /// </summary>
        IInnerPerimeterAdditionalProperties InnerPerimeterAdditionalProperties { get; }

        System.Drawing.RectangleF ColumnBounds { get; }

		[Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
		IList<IOpeningModel> Openings { get; }

		[Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
        IList<IOpeningModel> VirtualOpenings { get; }

        ISlabModel Slab { get; }

        double dm { get; }

        double ls_u1 { get; }

        double kd { get; set; }

        double h { get; }

        double co { get; }

        double cu { get; }

        double sr0_Factor { get; set; }

        bool IsAutoEffectiveLength { get; }

        IArrangementAdditionalProperties ArrangementAdditionalProperties { get; }
    }
}
