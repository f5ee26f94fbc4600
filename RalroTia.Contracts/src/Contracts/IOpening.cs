/*
 * Base opening input: a read-only shape and a centre point.
 */
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IOpening : INotifyPropertyChanged
    {
        EOpeningShape Shape { get; }

        ILinearPoint Center { get; }
    }
}
