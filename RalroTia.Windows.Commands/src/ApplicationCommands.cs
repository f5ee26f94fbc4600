/*
 * Routes WPF's standard New, Open, Save, Save As, Close, Print and Print Preview commands to
 * application services. The constructor builds one binding per command and registers each as a
 * class binding on RadRibbonWindow, so every ribbon window reacts to them. Each handler looks up
 * its services from the provider when it runs rather than keeping them. New asks the load/save
 * service for confirmation, clears the file name and then runs the view controller's new-model
 * command. Print and Print Preview start the calculation service before printing the results.
 */
using System;
using System.Windows;
using System.Windows.Input;
using FentaVan.Extensions;
using FentaVan.IO;
using SellaVia.Common;
using RalroTia.Contracts;
using RalroTia.Services;
using Telerik.Windows.Controls;
using IViewController = RalroTia.Services.IViewController;

namespace RalroTia.Windows.Commands
{
	public class ApplicationCommands
	{
		private readonly IServiceProvider m_serviceProvider;

		/// <summary>
		/// Holds the bindings built in the constructor. Because they are registered for the
		/// RadRibbonWindow type, they apply to every ribbon window and not to one instance.
		/// </summary>
		private readonly CommandBindingCollection m_commandBindings;

		public ApplicationCommands(IServiceProvider serviceProvider) {
			m_serviceProvider = serviceProvider.ThrowIfNull("serviceProvider");
			m_commandBindings = new CommandBindingCollection {
				new CommandBinding(System.Windows.Input.ApplicationCommands.New, OnNewExecuted),
				new CommandBinding(System.Windows.Input.ApplicationCommands.Open, OnOpenExecuted),
				new CommandBinding(System.Windows.Input.ApplicationCommands.Save, OnSaveExecuted),
				new CommandBinding(System.Windows.Input.ApplicationCommands.SaveAs, OnSaveAsExecuted),
				new CommandBinding(System.Windows.Input.ApplicationCommands.Close, OnCloseExecuted),
				new CommandBinding(System.Windows.Input.ApplicationCommands.Print, OnPrintExecuted),
				new CommandBinding(System.Windows.Input.ApplicationCommands.PrintPreview, OnPrintPreviewExecuted)
			};
			foreach (CommandBinding commandBinding in m_commandBindings)
			{
				// A class binding covers all instances of the type, including windows created
				// later, so no window needs its own CommandBindings entry.
				CommandManager.RegisterClassCommandBinding(typeof(RadRibbonWindow), commandBinding);
			}
		}

		[Obsolete("Nur public als Workaround da eigene Commandbindings nicht funktionieren")]
		public void OnNewExecuted(object sender, ExecutedRoutedEventArgs e) {
			ILoadSaveService loadSaveService = m_serviceProvider.GetService<ILoadSaveService>();
			// If SecurityQuestion returns false, the method returns with the file name and the
			// current model left as they were.
			if (!loadSaveService.SecurityQuestion())
			{
				return;
			}
			// Clears the file name before the new model is requested. If the command below cannot
			// execute, the name stays cleared but no new model is created.
			loadSaveService.FileName = string.Empty; 
			AbstractCommand<object> newModelCommand = m_serviceProvider.GetService<IViewController>().NewModelCommand;
			// The command is called with a null parameter, so it runs only if CanExecute(null)
			// allows it.
			if (newModelCommand.CanExecute(null))
			{
				newModelCommand.Execute(null);
			}
		}

		[Obsolete("Nur public als Workaround da eigene Commandbindings nicht funktionieren")]
		public void OnOpenExecuted(object sender, ExecutedRoutedEventArgs e) {
			m_serviceProvider.GetService<ILoadSaveService>().Load();
		}

		[Obsolete("Nur public als Workaround da eigene Commandbindings nicht funktionieren")]
		public void OnSaveExecuted(object sender, ExecutedRoutedEventArgs e) {
			m_serviceProvider.GetService<ILoadSaveService>().Save();
		}

		[Obsolete("Nur public als Workaround da eigene Commandbindings nicht funktionieren")]
		public void OnSaveAsExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			m_serviceProvider.GetService<ILoadSaveService>().SaveAs();
		}

		[Obsolete("Nur public als Workaround da eigene Commandbindings nicht funktionieren")]
		public void OnCloseExecuted(object sender, ExecutedRoutedEventArgs e) {
			// Closes the application's main window, whichever window raised the command.
			m_serviceProvider.GetService<Application>().MainWindow.Close();
		}

		[Obsolete("Nur public als Workaround da eigene Commandbindings nicht funktionieren")]
		public void OnPrintExecuted(object sender, ExecutedRoutedEventArgs e) {
			// The calculation is started first, and only then are the results handed to the
			// printing service.
			m_serviceProvider.GetService<ICalculationService>().Start();
			m_serviceProvider.GetService<IPrintingService>().Print(EPrintSubject.PrintingResults);
		}

		[Obsolete("Nur public als Workaround da eigene Commandbindings nicht funktionieren")]
		public void OnPrintPreviewExecuted(object sender, ExecutedRoutedEventArgs e) {
			m_serviceProvider.GetService<ICalculationService>().Start();
			// Uses the same order as printing: start the calculation, then preview the
			// PrintingResults subject.
			m_serviceProvider.GetService<IPrintingService>().PreView(EPrintSubject.PrintingResults);
		}
    }
}
