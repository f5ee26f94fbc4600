/*
 * Extends a calculation strategy with a list of arrangement variants and a settable selected
 * variant.
 */
namespace RalroTia.Contracts
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Lets property grids show this strategy's members as expandable entries.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface ICalculationStrategy_UK : ICalculationStrategy
    {
        List<IArrangementVariant> ArrangementVariants { get; }
        IArrangementVariant SelectedVariant { get; set; }
    }
}
