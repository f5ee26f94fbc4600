/*
 * 3D scene data: the slab and the column, each as a contour with an ISubtractionArea3D and
 * heights, plus the opening contours and the arrangement's rails and anchors as
 * IArrangement3DGeometry.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IGeometry3D
    {
        IPolygon SlabContour { get; }

        ISubtractionArea3D SlabSubtractionArea { get; }

        IPolygon ColumnContour { get; }

        ISubtractionArea3D ColumnSubtractionArea { get; }

        double SlabHeight { get; }

        double ColumnHeight { get; }

        double ColumnAddHeight { get; }

        List<IPolygon> OpeningContours { get; }

        IArrangement3DGeometry Arrangement { get; }
    }
}
