/*
 * Dimension line from Start to End with its Distance, an EIdentifier, an IsEditable flag and an
 * untyped Tag.
 */
using SellaVia.Math;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IDimensionLineGeometry
    {
        EIdentifier ID { get; }

        bool IsEditable { get; }

        Vector2D Start { get; }

        Vector2D End { get; }

        double Distance { get; }

        object Tag { get; }
    }
}
