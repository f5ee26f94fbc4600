/*
 * Arc-shaped ISection for IPerimeter.Sections. Only the centre and radius are settable; the
 * angles, the end vectors and the rotation sign are read-only.
 */
using SellaVia.Math;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IArcSection : ISection
    {
        Vector2D CenterVector { get; set; }

        double Radius { get; set; }

        double StartAngle { get; }
        double EndAngle { get; }

        double Angle { get; }

        Vector2D StartVector { get; }

        Vector2D EndVector { get; }

        EMathDirection Rotation { get; }
    }
}
