/*
 * Backs the main window with a title, a title-visibility flag, the hosted content view model and a
 * command that runs when the window closes. Each setter raises PropertyChanged only when the
 * stored value really changes, and it reuses event args built once per type. The closing command
 * gets the window's CancelEventArgs. It asks the load/save service whether closing may go on, and
 * it saves the docking layout only if the close is not cancelled.
 */
using FentaVan.Extensions;
using FentaVan.IO;
using FentaVan.WPF.Controls;
using RalroTia.Services;
using System;
using System.ComponentModel;

namespace RalroTia.Windows.ViewModels.Host
{
	public class MainWindowViewModel :
		AbstractViewModel
	{
		/// <summary>
		/// Set only by the service-provider constructor; OnClosing resolves its services from it
		/// when the window closes.
		/// </summary>
		private readonly IServiceProvider m_serviceProvider;
		/// <summary>
		/// Built once from the property expression and reused for every notification, so no event
		/// args are created per change.
		/// </summary>
		private static readonly PropertyChangedEventArgs m_titleArgs =
			EventExtensions.CreatePropertyChangedArgs<MainWindowViewModel>(o => o.Title);
		private static readonly PropertyChangedEventArgs m_isTitleVisibleArgs =
			EventExtensions.CreatePropertyChangedArgs<MainWindowViewModel>(o => o.IsTitleVisible);
		private static readonly PropertyChangedEventArgs m_contentArgs =
			EventExtensions.CreatePropertyChangedArgs<MainWindowViewModel>(o => o.Content);
		private static readonly PropertyChangedEventArgs m_closingCommandArgs =
			EventExtensions.CreatePropertyChangedArgs<MainWindowViewModel>(o => o.ClosingCommand);
		private string m_title = string.Empty;
		private bool m_isTitleVisible;
		private HostContentViewModel m_content;
		private System.Windows.Input.ICommand m_closingCommand;

		public string Title
		{
			get
			{
				return m_title;
			}
			set
			{
				// Ordinal comparison: setting the same text again raises no event.
				if (!string.Equals(m_title, value))
				{
					m_title = value;
					firePropertyChangedEvent(m_titleArgs);
				}
			}
		}
		public bool IsTitleVisible
		{
			get
			{
				return m_isTitleVisible;
			}
			set
			{
				if (!Equals(m_isTitleVisible, value))
				{
					m_isTitleVisible = value;
					firePropertyChangedEvent(m_isTitleVisibleArgs);
				}
			}
		}
		public HostContentViewModel Content
		{
			get
			{
				return m_content;
			}
			set
			{
				// Reference comparison: assigning a different instance with equal content still
				// raises the event.
				if (!ReferenceEquals(m_content, value))
				{
					m_content = value;
					firePropertyChangedEvent(m_contentArgs);
				}
			}
		}
		public System.Windows.Input.ICommand ClosingCommand
		{
			get
			{
				return m_closingCommand;
			}
			set
			{
				if (!ReferenceEquals(m_closingCommand, value))
				{
					m_closingCommand = value;
					firePropertyChangedEvent(m_closingCommandArgs);
				}
			}
		}
		public MainWindowViewModel() :
			base()
		{
			Content = new HostContentViewModel();
			ClosingCommand = new DelegateCommand(OnClosing);
		}
		public MainWindowViewModel(IServiceProvider serviceProvider) :
			base()
		{
			m_serviceProvider = serviceProvider.ThrowIfNull(nameof(serviceProvider));
			Content = new HostContentViewModel(serviceProvider);
			ClosingCommand = new DelegateCommand(OnClosing);
		}
		/// <summary>
		/// The parameter is cast directly to CancelEventArgs, so the binding must pass the closing
		/// event args; any other type makes the cast throw.
		/// </summary>
		private void OnClosing(object parameter)
		{
			var e = (System.ComponentModel.CancelEventArgs)parameter;
			var loadSaveService = m_serviceProvider.GetService<ILoadSaveService>();
			// With no load/save service registered, Cancel keeps its incoming value; otherwise a
			// false answer cancels the close and a true answer clears Cancel.
			if (!(loadSaveService is null))
				{ e.Cancel = !loadSaveService.SecurityQuestion(); }
			// The layout is saved only when the window really closes.
			if (e.Cancel.IsFalse())
			{
				var dockingService = m_serviceProvider.GetService<IDockingService>(true);
				dockingService.SaveLayout();
			}
		}
	}
}
