using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SellaVia.Common;
using RalroTia.Contracts;

namespace RalroTia.Services
{
	/// <summary>
	/// The docking of the main window: the panes the services and the dock area add, the docking
	/// control the window hands over, and the layout, kept per pane (its serialization tag and
	/// whether it is shown) in the file Layout.xml of the user's RalroTia folder.
	/// </summary>
	internal class DockingService : IService, IDockingService
	{
		public DockingService()
		{
			this.m_manager = new DockingManager();
		}

		public string Name
		{
			get { return GetType().FullName; }
		}

		public IDockingManager Manager
		{
			get { return this.m_manager; }
		}

		/// <summary>
		/// The dock area wraps it as its DockElementLoadedCommand, which no view binds; it does
		/// nothing.
		/// </summary>
		public ICommand ElementLoadedCommand { get; } = new NoCommand();

		/// <summary>
		/// The docking control of the main window; once it is there, the saved layout is loaded.
		/// </summary>
		public object DockSource
		{
			get { return this.m_dockSource; }
			set
			{
				this.m_dockSource = value;
				if (value != null)
				{
					this.LoadLayout();
				}
			}
		}

		public static string LayoutFile
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RalroTia", "Layout.xml"); }
		}

		public void SaveLayout()
		{
			new XElement("Layout", this.m_manager.Panes.Select(pane => new XElement("Pane",
				new XAttribute("SerializationTag", pane.SerializationTag),
				new XAttribute("IsVisible", pane.IsVisible)))).Save(LayoutFile);
		}

		/// <summary>
		/// Without a saved layout the panes stay as they are.
		/// </summary>
		public void LoadLayout()
		{
			if (!File.Exists(LayoutFile))
			{
				return;
			}
			Dictionary<string, bool> layout = XElement.Load(LayoutFile).Elements("Pane")
				.ToDictionary(pane => (string)pane.Attribute("SerializationTag"), pane => (bool)pane.Attribute("IsVisible"));
			foreach (IDockingPaneViewModel pane in this.m_manager.Panes)
			{
				bool isVisible;
				if (pane.SerializationTag != null && layout.TryGetValue(pane.SerializationTag, out isVisible))
				{
					pane.IsVisible = isVisible;
				}
			}
		}

		/// <summary>
		/// The default layout shows every pane.
		/// </summary>
		public void ResetLayout()
		{
			foreach (IDockingPaneViewModel pane in this.m_manager.Panes)
			{
				pane.IsVisible = true;
			}
		}

		private readonly DockingManager m_manager;
		private object m_dockSource;

		private class DockingManager : IDockingManager
		{
			private readonly ObservableCollection<IDockingPaneViewModel> m_panes = new ObservableCollection<IDockingPaneViewModel>();

			public ObservableCollection<IDockingPaneViewModel> Panes
			{
				get { return this.m_panes; }
			}
		}

		private class NoCommand : AbstractCommand<object>
		{
			public override bool CanExecute(object parameter)
			{
				return false;
			}

			public override void Execute(object parameter)
			{
			}
		}
	}

	/// <summary>
	/// Creates the docking service. The program hands it to the composition with the factories of
	/// the views, so that the panes of the services that finish loading are added to it.
	/// </summary>
	public class DockingServiceFactory : IServiceFactory
	{
		public IService CreateService()
		{
			return new DockingService();
		}
	}
}
