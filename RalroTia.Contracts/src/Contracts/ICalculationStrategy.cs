/*
 * Start takes an IPosition and Results exposes the IResults; Clear is the only other member.
 */
using System.ComponentModel;
using RalroTia.Validation;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface ICalculationStrategy
    {
        IResults Results { get; }

        void Start(IPosition position);

        void Clear();
    }
}
