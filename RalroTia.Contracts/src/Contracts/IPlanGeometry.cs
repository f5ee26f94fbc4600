/*
 * Full plan drawing of a position: column, slab, perimeters, positions and directions,
 * arrangement, raster, coordinate system and shear stress. It holds every member of
 * IInputGraphicGeometry and IPlanResultGraphicGeometry. Only PositionAndDirection has a collection
 * editor.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IPlanGeometry
    {
        IColumnPlanGeometry Column { get; }

        ISlabPlanGeometry Slab { get; }

        IPerimeterPlanGeometry Perimeter { get; }

		[Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
		IList<IPositionAndDirection> PositionAndDirection { get; }

        IArrangementPlanGeometry Arrangement { get; }

        IRasterPlanGeometry Raster { get; }

        ICoordinateSystemGeometry CoordinateSystem { get; }

        IShearstressPlanGeometry Shearstress { get; }
    }
}
