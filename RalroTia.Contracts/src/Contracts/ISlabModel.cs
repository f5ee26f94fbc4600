/*
 * Holds read-only slab values as plain doubles, with a constant flag, a split direction and a
 * validation result; none of them is settable.
 */
using System.ComponentModel;

namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface ISlabModel
    {
        bool IsConstant { get; }
        double Thickness1 { get; }
        double Thickness2 { get; }
        double DistanceToColumnFace { get; }
        ESlabThicknessSplitDirection Direction { get; }
        IValidationSlabModel Validation { get; }
    }
}
