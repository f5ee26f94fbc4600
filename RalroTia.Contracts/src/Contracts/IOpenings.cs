/*
 * Opening input split by shape into two typed collections, one rectangular and one circular.
 */
using System.ComponentModel;

namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IOpenings
    {
        IOpeningCollection<IRectangularOpening> RectangularOpenings { get; }

        IOpeningCollection<ICircularOpening> CircularOpenings { get; }
    }
}
