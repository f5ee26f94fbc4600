/*
 * A 3D area given by a contour polygon, a height and a z offset.
 */
using SellaVia.Math;
using System.ComponentModel;

namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface ISubtractionArea3D
    {
        IPolygon Contour { get; }
        double Height { get; }
        double OffsetZ { get; }
    }
}
