/*
 * Adds VmaxFactor and a HasChanges flag; Clone is redeclared with new to return this type.
 */
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface INationalAnnexParametersAs3600 : INationalAnnexParameters
    {
        double VmaxFactor { get; set; }

        bool HasChanges { get; }

        new INationalAnnexParametersAs3600 Clone();
    }
}
