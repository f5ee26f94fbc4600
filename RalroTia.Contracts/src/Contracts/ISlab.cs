/*
 * Describes the slab with nested thickness and precompression objects, top and bottom concrete
 * cover as linear measurements, and a settable concrete grade string.
 */
using System.ComponentModel;
using SellaVia.Common;
using SellaVia.Measurement;

namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface ISlab : INotifyPropertyChanged
    {
        IThicknessData Thickness { get; }
        string ConcreteGrade { get; set; }
        IMeasurementProperty<Linear> TopConcreteCover { get; }
        IMeasurementProperty<Linear> BottomConcreteCover { get; }
        IPreCompressionData PreCompression { get; }
    }
}
