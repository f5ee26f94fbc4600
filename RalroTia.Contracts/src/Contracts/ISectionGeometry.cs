/*
 * Groups the column, slab and arrangement section geometries, each read-only, so a property grid
 * can expand them.
 */
using System.ComponentModel;
using SellaVia.Math;

namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface ISectionGeometry 
    {
        IColumnSectionGeometry Column { get; }
        ISlabSectionGeometry Slab { get; }
        IArrangementSectionGeometry Arrangement { get; }
    }
}
