/*
 * Stud rail arrangement: the rails, the gap points and the movement corridors, each list editable
 * through a collection editor in a property grid. It also offers a query for the anchor count at a
 * distance from the column and two edits that move or rotate a rail. Both edits take the rail, dx,
 * dy and a point, and report with a bool.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using SellaVia.Math;
using SellaVia.Data;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IArrangement : IDataXMLValues
    {
		[Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
		IList<IRail> Rails { get; }

		[Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
		IList<IPositionAndDirection> Gaps { get; }

		int Get_AnchorCountAtDistance(double distanceFromColumn);

		[Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
		IList<ICorridor> MovementCorridors { get; }

        bool MoveStudRail(IRail studRail, double dx, double dy, Vector2D movePoint);

        bool RotateStudRail(IRail studRail, double dx, double dy, Vector2D movePoint);
    }
}
