/*
 * Describes the slab's precompression input, with IsSplitted as the only settable member; the X, Y
 * and plain values are distributed loads and the V value is a point load.
 */
using System.ComponentModel;
using SellaVia.Measurement;
using SellaVia.Common;

namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IPreCompressionData
    {
        bool IsSplitted { get; set; }
        IMeasurementProperty<Distributedload> PreCompression { get; }
        IMeasurementProperty<Distributedload> PreCompressionX { get; }
        IMeasurementProperty<Distributedload> PreCompressionY { get; }
        IMeasurementProperty<Pointload> PreCompressionV { get; }
    }
}
