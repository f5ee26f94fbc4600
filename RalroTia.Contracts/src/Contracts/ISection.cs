/*
 * A section that exposes only a read-only length as a plain double.
 */
using System.ComponentModel;
namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface ISection
    {       
        double length { get; }
    }
}
