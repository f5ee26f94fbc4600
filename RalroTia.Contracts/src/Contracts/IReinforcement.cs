/*
 * Pairs a settable input mode with a read-only Input object that holds the reinforcement values.
 */
using SellaVia.Common;
using System.ComponentModel;
namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IReinforcement : INotifyPropertyChanged
    {
        EReinforcementInput InputMode { get; set; }
        IReinforcementInput Input { get; }
    }
}
