using System.Collections.Generic;
using System.ComponentModel;

namespace RalroTia.Contracts
{
    /// <summary>
    /// beinhaltet die Geometrien für die Schnitt-Ansicht der Platte
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface ISlabSectionGeometry
    {        
        /// <summary>
        /// Several polylines, since the section may be made of more than one outline.
        /// </summary>
        List<IPolyline> Contour { get; }


        /// <summary>
        /// Dimension lines of the slab section.
        /// </summary>
        List<IDimensionLineGeometry> DimensionLines { get; }

        // Hilfslinien
        List<IPolyline> HelpLines { get; }
    }

}
