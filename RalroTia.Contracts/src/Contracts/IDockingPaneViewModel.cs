/*
 * A docking pane view model with a header, a serialization tag and an untyped Tag.
 */
using FentaVan.Windows.ViewModels;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	public interface IDockingPaneViewModel : IControlViewModel, INotifyPropertyChanged
    {
        object Header { get; }

        string SerializationTag { get; }

        object Tag { get; }
    }
}
