/*
 * Backs the ribbon menu. It exposes label strings, bindable properties that notify only on real
 * changes, and button view models whose handlers resolve services from the provider on each press.
 * The service-provider constructor first chains to the parameterless one, which sets the version
 * and application name. It then creates the buttons and the three choice lists, and only after
 * that binds them to the current position. Position follows the view controller's model. The
 * design code, column location and column shape lists are bound two-way to that position, and the
 * shape list's items are refilled whenever the column location changes.
 */
using FentaVan.Extensions;
using FentaVan.Windows.ViewModels;
using SellaVia.Common;
using SellaVia.Design;
using RalroTia.Contracts;
using RalroTia.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace RalroTia.Windows.ViewModels.Host
{
	public class MenuViewModel :
		AbstractBindableViewModel
	{
		/// <summary>
		/// Kept so that each handler resolves its service at press time, not at construction.
		/// </summary>
		private readonly IServiceProvider m_serviceProvider;
		/// <summary>
		/// Read once from the entry assembly's description attribute and never changed afterwards.
		/// </summary>
		private readonly string m_version;
		private readonly ObservableCollection<MenuItem> m_plugInMenuItems;
		/// <summary>
		/// Set while the constructor runs; if no matching plug-in is found it stays null and the
		/// selector button does nothing.
		/// </summary>
		private IPlugInProxy calculationSelectorPlugIn;
		/// <summary>
		/// Static and built once, so all instances share these event args.
		/// </summary>
		private static readonly PropertyChangedEventArgs m_applicationNameArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.ApplicationName);
		private static readonly PropertyChangedEventArgs m_titleArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.Title);
		private static readonly PropertyChangedEventArgs m_isMinimizedArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.IsMinimized);
		private static readonly PropertyChangedEventArgs m_isBackstageOpenArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.IsBackstageOpen);
		private static readonly PropertyChangedEventArgs m_selectedTabIndexArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.SelectedTabIndex);
		private static readonly PropertyChangedEventArgs m_positionArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.Position);
		private static readonly PropertyChangedEventArgs m_designCodeArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.DesignCode);
		private static readonly PropertyChangedEventArgs m_columnLocationArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.ColumnLocation);
		private static readonly PropertyChangedEventArgs m_columnShapeArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.ColumnShape);
		private static readonly PropertyChangedEventArgs m_calculationButtonArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.CalculationButton);
		private static readonly PropertyChangedEventArgs m_printRunButtonArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.PrintRunButton);
		private static readonly PropertyChangedEventArgs m_saveLayoutArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.SaveLayout);
		private static readonly PropertyChangedEventArgs m_loadLayoutArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.LoadLayout);
		private static readonly PropertyChangedEventArgs m_loadDefaultLayoutArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.LoadDefaultLayout);
		private static readonly PropertyChangedEventArgs m_partsListButtonArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.PartsListButton);
		private static readonly PropertyChangedEventArgs m_websiteTextArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.WebsiteText);
		private static readonly PropertyChangedEventArgs m_websiteTextNo2Args =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.WebsiteTextNo2);
		private static readonly PropertyChangedEventArgs m_websiteUriArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.WebsiteUri);
		private static readonly PropertyChangedEventArgs m_websiteUriNo2Args =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.WebsiteUriNo2);
		private static readonly PropertyChangedEventArgs m_eMailTextArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.EmailText);
		private static readonly PropertyChangedEventArgs m_eMailUriArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.EmailUri);
		private static readonly PropertyChangedEventArgs m_dxfRunButtonArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.DXFRunButton);
		private static readonly PropertyChangedEventArgs m_websiteProgramUriArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.WebsiteProgramUri);
		private static readonly PropertyChangedEventArgs m_oldArrangementButtonArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.OldArrangementButton);
		private static readonly PropertyChangedEventArgs m_newArrangementButtonArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.NewArrangementButton);
		private static readonly PropertyChangedEventArgs m_CalculationSelectorButtonArgs =
			EventExtensions.CreatePropertyChangedArgs<MenuViewModel>(o => o.CalculationSelectorButton);
		private string m_applicationName = string.Empty;
		private string m_title = string.Empty;
		private bool m_isMinimized;
		private bool m_isBackstageOpen;
		private int m_selectedTabIndex;
		private IPosition m_position;
		private ComboBoxViewModel<IDesignCode> m_designCode;
		private ComboBoxViewModel<EColumnLocation> m_columnLocation;
		private ComboBoxViewModel<EColumnShape> m_columnShape;
		private ButtonViewModel m_calculationButton;
		private ButtonViewModel m_printRunButton;
		private ButtonViewModel m_saveLayout;
		private ButtonViewModel m_loadLayout;
		private ButtonViewModel m_loadDefaultLayout;
		private ButtonViewModel m_partsListButton;
		private string m_websiteText = string.Empty;
		private string m_websiteTextNo2 = string.Empty;
		private string m_websiteUri = string.Empty;
		private string m_websiteUriNo2 = string.Empty;
		private string m_eMailText = string.Empty;
		private string m_eMailUri = string.Empty;
		private ButtonViewModel m_dxfRunButton;
		private string m_websiteProgramUri = string.Empty;
		private ButtonViewModel m_oldArrangementButton;
		private ButtonViewModel m_newArrangementButton;
		private ButtonViewModel m_CalculationSelectorButton;

		/// <summary>
		/// These label getters read the Text members on every get and raise no change notification.
		/// </summary>
		public string Open
		{
			get
			{
				return Text.Open;
			}
		}
		public string Print
		{
			get
			{
				return Text.Print;
			}
		}
		public string PrintPreview
		{
			get
			{
				// Joins two texts with a slash, for example "Calculation" and "Preview" give
				// "Calculation / Preview".
				return Text.Calculation + " / " + Text.Preview;
			}
		}
		public string Save
		{
			get
			{
				return Text.Save;
			}
		}
		public string SaveAs
		{
			get
			{
				return Text.SaveAs;
			}
		}
		public string Recent
		{
			get
			{
				return Text.Recent;
			}
		}
		public string New
		{
			get
			{
				return Text.New;
			}
		}
		public string Help
		{
			get
			{
				return Text.Help;
			}
		}
		public string Exit
		{
			get
			{
				return Text.Exit;
			}
		}
		public string Info
		{
			get
			{
				return Text.Info;
			}
		}
		public string Tools
		{
			get
			{
				return Text.Tools;
			}
		}
		public string PlugIns
		{
			get
			{
				return Text.PlugIns;
			}
		}
		public string CalculationBase_Description
		{
			get
			{
				return Text.CalculationBase;
			}
		}
		public string Language_Description
		{
			get
			{
				return Text.Language;
			}
		}
		/// <summary>
		/// Unlike the labels above, these return fixed strings that do not come from Text; Edit
		/// returns "Design".
		/// </summary>
		public string Project
		{
			get
			{
				return "Project";
			}
		}
		public string Edit
		{
			get
			{
				return "Design";
			}
		}
		public string Contact
		{
			get
			{
				return "Contact";
			}
		}
		public string File
		{
			get
			{
				return "File";
			}
		}
		public System.Windows.Visibility PlugInMenuVisibility
		{
			// Dummy
			get
			{
				return System.Windows.Visibility.Collapsed;
			}
		}
		/// <summary>
		/// Read-only and raises no notification, because the value is fixed in the parameterless
		/// constructor.
		/// </summary>
		public string Version
		{
			get
			{
				return m_version;
			}
		}
		public string ApplicationName
		{
			get
			{
				return m_applicationName;
			}
			set
			{
				if (!string.Equals(m_applicationName, value))
				{
					m_applicationName = value;
					firePropertyChangedEvent(m_applicationNameArgs);
				}
			}
		}
		public string Title
		{
			get
			{
				return m_title;
			}
			set
			{
				if (!string.Equals(m_title, value))
				{
					m_title = value;
					firePropertyChangedEvent(m_titleArgs);
				}
			}
		}
		public bool IsMinimized
		{
			get
			{
				return m_isMinimized;
			}
			set
			{
				// Equals boxes both bools and compares their values, so setting the same state
				// again raises no event.
				if (!Equals(m_isMinimized, value))
				{
					m_isMinimized = value;
					firePropertyChangedEvent(m_isMinimizedArgs);
				}
			}
		}
		public bool IsBackstageOpen
		{
			get
			{
				return m_isBackstageOpen;
			}
			set
			{
				if (!Equals(m_isBackstageOpen, value))
				{
					m_isBackstageOpen = value;
					firePropertyChangedEvent(m_isBackstageOpenArgs);
				}
			}
		}
		public int SelectedTabIndex
		{
			get
			{
				return m_selectedTabIndex;
			}
			set
			{
				if (!Equals(m_selectedTabIndex, value))
				{
					m_selectedTabIndex = value;
					firePropertyChangedEvent(m_selectedTabIndexArgs);
				}
			}
		}
		/// <summary>
		/// Fed one-way from the view controller's model; all three choice lists read and write
		/// through it.
		/// </summary>
		public IPosition Position
		{
			get
			{
				return m_position;
			}
			set
			{
				// A model that is not an IPosition arrives here as null, so the change is still
				// raised whenever the previous position was not null.
				if (!ReferenceEquals(m_position, value))
				{
					m_position = value;
					firePropertyChangedEvent(m_positionArgs);
				}
			}
		}
		public ObservableCollection<MenuItem> PlugInMenuItems
		{
			get
			{
				return m_plugInMenuItems;
			}
		}
		/// <summary>
		/// The list holds design code objects, while the position stores only their Id; the binding
		/// converts between the two.
		/// </summary>
		public ComboBoxViewModel<IDesignCode> DesignCode
		{
			get
			{
				return m_designCode;
			}
			set
			{
				if (!ReferenceEquals(m_designCode, value))
				{
					m_designCode = value;
					firePropertyChangedEvent(m_designCodeArgs);
				}
			}
		}
		public ComboBoxViewModel<EColumnLocation> ColumnLocation
		{
			get
			{
				return m_columnLocation;
			}
			set
			{
				if (!ReferenceEquals(m_columnLocation, value))
				{
					m_columnLocation = value;
					firePropertyChangedEvent(m_columnLocationArgs);
				}
			}
		}
		/// <summary>
		/// The Items of this list are replaced whenever the position's column location changes.
		/// </summary>
		public ComboBoxViewModel<EColumnShape> ColumnShape
		{
			get
			{
				return m_columnShape;
			}
			set
			{
				if (!ReferenceEquals(m_columnShape, value))
				{
					m_columnShape = value;
					firePropertyChangedEvent(m_columnShapeArgs);
				}
			}
		}
		public ButtonViewModel CalculationButton
		{
			get
			{
				return m_calculationButton;
			}
			set
			{
				if (!ReferenceEquals(m_calculationButton, value))
				{
					m_calculationButton = value;
					firePropertyChangedEvent(m_calculationButtonArgs);
				}
			}
		}
		/// <summary>
		/// Assigned only in the constructor and raise no change notification, unlike the button
		/// properties with setters.
		/// </summary>
		public ButtonViewModel NationalAnnexParametersEc2Button { get; }
		public ButtonViewModel NationalAnnexParametersAs3600Button { get; }
		public ButtonViewModel PartsListButton
		{
			get
			{
				return m_partsListButton;
			}
			set
			{
				if (!ReferenceEquals(m_partsListButton, value))
				{
					m_partsListButton = value;
					firePropertyChangedEvent(m_partsListButtonArgs);
				}
			}
		}
		public ButtonViewModel DXFRunButton
		{
			get
			{
				return m_dxfRunButton;
			}
			set
			{
				if (!ReferenceEquals(m_dxfRunButton, value))
				{
					m_dxfRunButton = value;
					firePropertyChangedEvent(m_dxfRunButtonArgs);
				}
			}
		}
		public ButtonViewModel OldArrangementButton
		{
			get
			{
				return m_oldArrangementButton;
			}
			set
			{
				if (!ReferenceEquals(m_oldArrangementButton, value))
				{
					m_oldArrangementButton = value;
					firePropertyChangedEvent(m_oldArrangementButtonArgs);
				}
			}
		}
		public ButtonViewModel NewArrangementButton
		{
			get
			{
				return m_newArrangementButton;
			}
			set
			{
				if (!ReferenceEquals(m_newArrangementButton, value))
				{
					m_newArrangementButton = value;
					firePropertyChangedEvent(m_newArrangementButtonArgs);
				}
			}
		}
		public ButtonViewModel CalculationSelectorButton
		{
			get
			{
				return m_CalculationSelectorButton;
			}
			set
			{
				if (!ReferenceEquals(m_CalculationSelectorButton, value))
				{
					m_CalculationSelectorButton = value;
					firePropertyChangedEvent(m_CalculationSelectorButtonArgs);
				}
			}
		}
		public ButtonViewModel SaveLayout
		{
			get
			{
				return m_saveLayout;
			}
			set
			{
				if (!ReferenceEquals(m_saveLayout, value))
				{
					m_saveLayout = value;
					firePropertyChangedEvent(m_saveLayoutArgs);
				}
			}
		}
		public ButtonViewModel LoadLayout
		{
			get
			{
				return m_loadLayout;
			}
			set
			{
				if (!ReferenceEquals(m_loadLayout, value))
				{
					m_loadLayout = value;
					firePropertyChangedEvent(m_loadLayoutArgs);
				}
			}
		}
		public ButtonViewModel LoadDefaultLayout
		{
			get
			{
				return m_loadDefaultLayout;
			}
			set
			{
				if (!ReferenceEquals(m_loadDefaultLayout, value))
				{
					m_loadDefaultLayout = value;
					firePropertyChangedEvent(m_loadDefaultLayoutArgs);
				}
			}
		}
		public ButtonViewModel PrintRunButton
		{
			get
			{
				return m_printRunButton;
			}
			set
			{
				if (!ReferenceEquals(m_printRunButton, value))
				{
					m_printRunButton = value;
					firePropertyChangedEvent(m_printRunButtonArgs);
				}
			}
		}
		public string WebsiteText
		{
			get
			{
				return m_websiteText;
			}
			set
			{
				if (!string.Equals(m_websiteText, value))
				{
					m_websiteText = value;
					firePropertyChangedEvent(m_websiteTextArgs);
				}
			}
		}
		public string WebsiteTextNo2
		{
			get
			{
				return m_websiteTextNo2;
			}
			set
			{
				if (!string.Equals(m_websiteTextNo2, value))
				{
					m_websiteTextNo2 = value;
					firePropertyChangedEvent(m_websiteTextNo2Args);
				}
			}
		}
		public string WebsiteUri
		{
			get
			{
				return m_websiteUri;
			}
			set
			{
				if (!string.Equals(m_websiteUri, value))
				{
					m_websiteUri = value;
					firePropertyChangedEvent(m_websiteUriArgs);
				}
			}
		}
		public string WebsiteUriNo2
		{
			get
			{
				return m_websiteUriNo2;
			}
			set
			{
				if (!string.Equals(m_websiteUriNo2, value))
				{
					m_websiteUriNo2 = value;
					firePropertyChangedEvent(m_websiteUriNo2Args);
				}
			}
		}
		public string EmailText
		{
			get
			{
				return m_eMailText;
			}
			set
			{
				if (!string.Equals(m_eMailText, value))
				{
					m_eMailText = value;
					firePropertyChangedEvent(m_eMailTextArgs);
				}
			}
		}
		public string EmailUri
		{
			get
			{
				return m_eMailUri;
			}
			set
			{
				if (!string.Equals(m_eMailUri, value))
				{
					m_eMailUri = value;
					firePropertyChangedEvent(m_eMailUriArgs);
				}
			}
		}
		public string WebsiteProgramUri
		{
			get
			{
				return m_websiteProgramUri;
			}
			set
			{
				if (!string.Equals(m_websiteProgramUri, value))
				{
					m_websiteProgramUri = value;
					firePropertyChangedEvent(m_websiteProgramUriArgs);
				}
			}
		}
		public System.Windows.Visibility ExtraRibbonTabVisibility
		{
			// Dummy
			get
			{
				return System.Windows.Visibility.Collapsed;
			}
		}
		/// <summary>
		/// Creates the buttons with their handlers, builds the three choice lists, which write the
		/// choice into the current position, follows the view controller's model and finds the
		/// calculation selector among the plug-ins.
		/// </summary>
		public MenuViewModel(IServiceProvider serviceProvider) : this()
		{
			m_serviceProvider = serviceProvider.ThrowIfNull(nameof(serviceProvider));

			// The calculation service is resolved anew on each press, and Start is called on it.
			CalculationButton = createButton(Text.Calculation, p => m_serviceProvider.GetService<ICalculationService>().Start());
			// The dialogs edit the parameters the value provider holds when the button is pressed.
			NationalAnnexParametersEc2Button = createButton(Text.Ec2Parameters, p => showNationalAnnexParameters(m_serviceProvider.GetService<IValueProviderService>().NationalAnnexParametersEc2));
			NationalAnnexParametersAs3600Button = createButton(Text.As3600Parameters, p => showNationalAnnexParameters(m_serviceProvider.GetService<IValueProviderService>().NationalAnnexParametersAs3600));
			// These handlers take the command parameter but do not use it.
			PartsListButton = createButton(Text.PartsList, showPartsList);
			PrintRunButton = createButton(Text.PrintRun, showPrintRunWizard);
			DXFRunButton = createButton(Text.DXFRun, showDXFRunWizard);
			OldArrangementButton = createButton(Text.OldArrangement, setOldArrangement);
			NewArrangementButton = createButton(Text.NewArrangement, setNewArrangement);
			CalculationSelectorButton = createButton(Text.CalculationSelector, showCalculationSelector);
			// These three buttons resolve the docking service on each press; MainWindowViewModel
			// also calls SaveLayout when the window closes.
			SaveLayout = createButton(Text.SaveLayout, p => m_serviceProvider.GetService<IDockingService>().SaveLayout());
			LoadLayout = createButton(Text.LoadLayout, p => m_serviceProvider.GetService<IDockingService>().LoadLayout());
			LoadDefaultLayout = createButton(Text.DefaultLayout, p => m_serviceProvider.GetService<IDockingService>().ResetLayout());

			// Serves both as the source of the list and as the Id lookup in the design code
			// binding.
			var designCodes = m_serviceProvider.GetService<IDesignCodeService>();
			var positionValues = m_serviceProvider.GetService<IValueProviderService>().PositionValues;
			// Each design code is shown by its Name.
			DesignCode = ViewModelFactory.CreateComboBox(code => code.Name, designCodes.ToList());
			// None stands for no location and is not offered.
			ColumnLocation = ViewModelFactory.CreateComboBox(location => location.ToString(),
				Enum.GetValues(typeof(EColumnLocation)).Cast<EColumnLocation>().Where(location => location != EColumnLocation.None));
			// Starts with the shapes for an internal column; the binding below replaces them with
			// the shapes for the position's actual location.
			ColumnShape = ViewModelFactory.CreateComboBox(shape => shape.ToString(), positionValues.GetShapesForLocation(EColumnLocation.Internal));

			var viewController = m_serviceProvider.GetService<RalroTia.Services.IViewController>();
			// This binding must come first, because the bindings after it read members of
			// Position.
			m_bindings.AddOneWay(() => viewController.Model, () => Position, model => model as IPosition).ForceTargetUpdate();
			// The shapes offered follow the column's location; the lists write the choice into the
			// position and show the position's values.
			m_bindings.AddOneWay(() => Position.Column.Location, () => ColumnShape.Items, location => (IEnumerable<EColumnShape>)positionValues.GetShapesForLocation(location)).ForceTargetUpdate();
			// Going to the list, the position's stored code is looked up with designCodes[code];
			// going back, only the selected item's Id is written.
			m_bindings.AddTwoWay(() => Position.DesignCode, () => DesignCode.SelectedItem, code => designCodes[code], item => item.Id).ForceTargetUpdate();
			// Source and target share the enum type, so no converters are needed here or for the
			// shape.
			m_bindings.AddTwoWay(() => Position.Column.Location, () => ColumnLocation.SelectedItem).ForceTargetUpdate();
			m_bindings.AddTwoWay(() => Position.Column.Shape, () => ColumnShape.SelectedItem).ForceTargetUpdate();

			// The return value is ignored; the call is made so that calculationSelectorPlugIn gets
			// set.
			CreatePlugInMenuItems(m_serviceProvider.GetService<IPlugInService>(), m_serviceProvider.GetService<IApplicationServices>());

			// The contact links are the addresses of the region, as About gives them.
			var about = new AboutViewModel();
			// The chained assignment gives the shown text and the link the same address.
			WebsiteText = WebsiteUri = about.WebAdress;
			EmailText = about.EmailAdress;
			// The mailto prefix turns the plain address into a link that opens a mail client.
			EmailUri = "mailto:" + about.EmailAdress;
		}

		/// <summary>
		/// Wraps the handler in a DelegateCommand and gives the button its label, so every button
		/// is built the same way.
		/// </summary>
		private static ButtonViewModel createButton(string content, Action<object> handler)
		{
			return new ButtonViewModel { Content = content, Command = new FentaVan.WPF.Controls.DelegateCommand(handler) };
		}

		public MenuViewModel() : base()
		{
			// The entry assembly must carry an AssemblyDescription attribute, because the [0]
			// index throws on an empty array.
			m_version = ((System.Reflection.AssemblyDescriptionAttribute)System.Reflection.Assembly.
				GetEntryAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false)[0]).Description;
			// For example, a description of "2.1" gives "RalroTia 2.1".
			ApplicationName = string.Format("RalroTia {0}", Version);
		}
		/// <summary>
		/// Matches plug-ins by the text of their ToString, so any name containing
		/// CalculationSelector counts; when several match, LastOrDefault keeps the last, and when
		/// none match, the field becomes null.
		/// </summary>
		private ObservableCollection<MenuItem> CreatePlugInMenuItems(IPlugInService plugInService, IApplicationServices applicationServices)
		{
			if (plugInService is null)
				{ return null; }
			calculationSelectorPlugIn = plugInService.PlugIns.Where(n => n.PlugIn.ToString().Contains("CalculationSelector")).LastOrDefault(); 
			return null;
		}
		/// <summary>
		/// Turns a GDI bitmap into a WPF BitmapSource through its HBITMAP handle, using the full
		/// image with no size options.
		/// </summary>
		private static BitmapSource ToImageSource(Bitmap source)
		{
			return Imaging.CreateBitmapSourceFromHBitmap(source.GetHbitmap(), IntPtr.Zero, System.Windows.Int32Rect.Empty,
				System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
		}
		/// <summary>
		/// The type of the parameter picks the dialog. Both branches edit a clone, so a cancelled
		/// dialog leaves the value provider's object unchanged. Only a true result from ShowModal
		/// writes the edited copy back, because GetValueOrDefault treats null as false. A null
		/// parameter, or one of neither type, does nothing.
		/// </summary>
		private void showNationalAnnexParameters(object parameter)
		{
			if (!(parameter is null))
			{
				if (parameter is INationalAnnexParametersEC2 na2)
				{
					var dialogHelper = m_serviceProvider.GetService<IDialogHelper>();
					var valueProvider = FentaVan.Extensions.ServiceContainerExtensions.GetService<IValueProviderService>(m_serviceProvider);
					if (!(dialogHelper is null) && !(valueProvider is null))
					{
						// The dialog gets a clone, so its edits reach the provider only through
						// the assignment below.
						var viewModel = new NationalAnnexParametersEc2DialogViewModel(na2.Clone());
						if (dialogHelper.ShowModal(viewModel).GetValueOrDefault())
						{
							valueProvider.NationalAnnexParametersEc2 = viewModel.NationalAnnexParameters;
						}
					}
				}
				else if (parameter is INationalAnnexParametersAs3600 nas)
				{
					var dialogHelper = m_serviceProvider.GetService<IDialogHelper>();
					var valueProvider = FentaVan.Extensions.ServiceContainerExtensions.GetService<IValueProviderService>(m_serviceProvider);
					if (!(dialogHelper is null) && !(valueProvider is null))
					{
						var viewModel = new NationalAnnexParametersAs3600DialogViewModel(nas.Clone());
						if (dialogHelper.ShowModal(viewModel).GetValueOrDefault())
						{
							valueProvider.NationalAnnexParametersAs3600 = viewModel.NationalAnnexParameters;
						}
					}
				}
			}
		}
		private void showPartsList(object parameter)
		{
			// Resolves the service by type and casts it with as, then passes the provider itself
			// on to Show.
			var plService = m_serviceProvider.GetService(typeof(IPartsListManager)) as IPartsListManager;
			plService.Show(m_serviceProvider);
		}
		private void showPrintRunWizard(object parameter)
		{
			// When the service is not registered, the press does nothing; the DXF wizard works the
			// same way.
			var printService = m_serviceProvider.GetService<IMergedPrintingService>();
			if (!(printService is null))
				{ printService.Show(); }
		}
		private void showDXFRunWizard(object parameter)
		{
			var dxfService = m_serviceProvider.GetService<IMergedDXFService>();
			if (!(dxfService is null))
			{ dxfService.Show(); }
		}
		/// <summary>
		/// This button and the one below write the same flag, true here and false there, so the
		/// last press decides.
		/// </summary>
		private void setOldArrangement(object parameter)
		{
			var geometryService = m_serviceProvider.GetService<IGeometryService>();
			if (!(geometryService is null))
				{ geometryService.UseOldArrangement = true; }
		}
		private void setNewArrangement(object parameter)
		{
			var geometryService = m_serviceProvider.GetService<IGeometryService>();
			if (!(geometryService is null))
				{ geometryService.UseOldArrangement = false; }
		}
		/// <summary>
		/// Activates the plug-in found at construction and hands it the application services
		/// resolved at press time.
		/// </summary>
		private void showCalculationSelector(object parameter)
		{
			if (!(calculationSelectorPlugIn is null))
				{ calculationSelectorPlugIn.PlugIn.Activate(m_serviceProvider.GetService<IApplicationServices>()); }
		}
	}
}
