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
			this.m_elementLoadedCommand = new PaneLoadedCommand(this);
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
		/// Run when the view of a pane has loaded (parameter: the pane): a pane that comes after the
		/// layout was loaded is shown as the layout says.
		/// </summary>
		public ICommand ElementLoadedCommand
		{
			get { return this.m_elementLoadedCommand; }
		}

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
			this.m_layout = XElement.Load(LayoutFile).Elements("Pane")
				.ToDictionary(pane => (string)pane.Attribute("SerializationTag"), pane => (bool)pane.Attribute("IsVisible"));
			foreach (IDockingPaneViewModel pane in this.m_manager.Panes)
			{
				this.ApplyLayout(pane);
			}
		}

		/// <summary>
		/// The default layout shows every pane.
		/// </summary>
		public void ResetLayout()
		{
			this.m_layout.Clear();
			foreach (IDockingPaneViewModel pane in this.m_manager.Panes)
			{
				pane.IsVisible = true;
			}
		}

		private void ApplyLayout(IDockingPaneViewModel pane)
		{
			bool isVisible;
			if (pane.SerializationTag != null && this.m_layout.TryGetValue(pane.SerializationTag, out isVisible))
			{
				pane.IsVisible = isVisible;
			}
		}

		private readonly DockingManager m_manager;
		private readonly PaneLoadedCommand m_elementLoadedCommand;
		private object m_dockSource;
		private Dictionary<string, bool> m_layout = new Dictionary<string, bool>();

		private class DockingManager : IDockingManager
		{
			private readonly ObservableCollection<IDockingPaneViewModel> m_panes = new ObservableCollection<IDockingPaneViewModel>();

			public ObservableCollection<IDockingPaneViewModel> Panes
			{
				get { return this.m_panes; }
			}
		}

		private class PaneLoadedCommand : AbstractCommand<IDockingPaneViewModel>
		{
			private readonly DockingService m_service;

			public PaneLoadedCommand(DockingService service)
			{
				this.m_service = service;
			}

			public override bool CanExecute(IDockingPaneViewModel parameter)
			{
				return parameter != null;
			}

			public override void Execute(IDockingPaneViewModel parameter)
			{
				this.m_service.ApplyLayout(parameter);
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
