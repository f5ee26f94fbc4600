/*
 * Movement corridor between StartVector and EndVector, listed in IArrangement.MovementCorridors.
 * GetPlumbPointOnSection takes a point and also writes a vector through its ref argument.
 */
using SellaVia.Math;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	public interface ICorridor
    {
        [TypeConverter(typeof(ExpandableObjectConverter))]
        Vector2D StartVector { get; set; }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        Vector2D EndVector { get; set; }

        Vector2D GetPlumbPointOnSection(Vector2D p, ref Vector2D studRailDirectionPlumbPointToP);
    }
}
