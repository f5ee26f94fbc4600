using System;
using System.Collections.Generic;
using System.Drawing;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Values every column model shares. GeometryModelStrategy fills them in, so several that the
    /// contract only reads are settable here.
    /// </summary>
    [Serializable]
    public abstract class ColumnBaseModel : IGeometryModel
    {
        public EDesignCode DesignCode { get; set; }

        public ERegion Region { get; set; }

        public ERalroTiaColumnType LargeAndElongatedColumns { get; set; }

        public abstract EColumnShape ColumnType { get; }

        public EColumnLocation EdgeType { get; set; }

        public EColumnLocation EdgeTypeForArrangement { get; set; }

        public IEdgeModel EdgeX { get; set; }

        public IEdgeModel EdgeY { get; set; }

        public IInnerPerimeterAdditionalProperties InnerPerimeterAdditionalProperties { get; private set; } = new InnerPerimeterAdditionalProperties();

        /// <summary>
        /// Outline bounds of the column, centred on the origin.
        /// </summary>
        public abstract RectangleF ColumnBounds { get; }

        public IList<IOpeningModel> Openings { get; private set; } = new List<IOpeningModel>();

        public IList<IOpeningModel> VirtualOpenings { get; private set; } = new List<IOpeningModel>();

        public ISlabModel Slab { get; private set; } = new SlabModel();

        public double dm { get; set; }

        public double ls_u1 { get; set; }

        public double kd { get; set; }

        public double h { get; set; }

        public double co { get; set; }

        public double cu { get; set; }

        public double sr0_Factor { get; set; }

        public bool IsAutoEffectiveLength { get; set; }

        public IArrangementAdditionalProperties ArrangementAdditionalProperties { get; private set; } = new ArrangementAdditionalProperties();

        /// <summary>
        /// The clone gets its own opening lists and additional properties, which callers change on
        /// the clone; edges, openings and the slab are shared.
        /// </summary>
        public object Clone()
        {
            var clone = (ColumnBaseModel)MemberwiseClone();
            clone.InnerPerimeterAdditionalProperties = new InnerPerimeterAdditionalProperties
            {
                EdgeType = InnerPerimeterAdditionalProperties.EdgeType,
                EdgeX = InnerPerimeterAdditionalProperties.EdgeX,
                EdgeY = InnerPerimeterAdditionalProperties.EdgeY
            };
            clone.ArrangementAdditionalProperties = new ArrangementAdditionalProperties
            {
                IsFutherRailsAllowed = ArrangementAdditionalProperties.IsFutherRailsAllowed,
                IsRailsToEdgeAllowed = ArrangementAdditionalProperties.IsRailsToEdgeAllowed,
                UseOldArrangement = ArrangementAdditionalProperties.UseOldArrangement
            };
            clone.Openings = new List<IOpeningModel>(Openings);
            clone.VirtualOpenings = new List<IOpeningModel>(VirtualOpenings);
            return clone;
        }
    }
}
