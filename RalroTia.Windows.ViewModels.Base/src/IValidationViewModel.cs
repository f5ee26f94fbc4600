/*
 * Declares a view model contract with change notification and INotifyDataErrorInfo, plus methods
 * to add, remove or clear errors per property.
 */
using FentaVan.WPF.Controls;
using System.ComponentModel;

namespace RalroTia.Windows.ViewModels
{
	public interface IValidationViewModel : IViewModel, INotifyPropertyChanged, INotifyDataErrorInfo
	{
		void AddError(DataErrorsChangedEventArgs propertyArgs, object message);
		void RemoveError(DataErrorsChangedEventArgs propertyArgs, object message);
		void ClearError(DataErrorsChangedEventArgs propertyArgs);
	}
}
