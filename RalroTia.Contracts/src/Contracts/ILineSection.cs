/*
 * Straight ISection from StartVector to EndVector. Both ends are settable, while DirectionVector
 * is a read-only UnitVector2D.
 */
using SellaVia.Math;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface ILineSection : ISection
    {
        [TypeConverter(typeof(ExpandableObjectConverter))]
        Vector2D StartVector { get; set; }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        Vector2D EndVector { get; set; }

        UnitVector2D DirectionVector { get; }
    }
}
