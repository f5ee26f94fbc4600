/*
 * Builds the WPF view model for a 2D drawing pane: it creates a drawing picture over a viewport
 * and embeds a Windows Forms edit window that shows it inside a WPF Grid, which is exposed for
 * binding. Toolbar actions arrive as string parameters through a single command. View
 * transformations go to the Graphic2DController, and every other action goes to the edit window.
 * Checkbox properties read and write display flags on the controller or the geometry service, and
 * use fixed defaults while those are absent. Setting ServiceProvider resolves the services and
 * attaches the view, after which ModelPropertyChanged recomputes which option buttons are shown
 * from the model's design code.
 */
using FentaVan.Extensions;
using FentaVan.ViewGraphic;
using FentaVan.WPF.Controls;
using SellaVia;
using SellaVia.Common;
using RalroTia.Contracts;
using RalroTia.Services;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;

namespace RalroTia.Graphic2D
{
    /// <summary>
    /// View model that implements IView, so a view controller can attach to it; PropertyChanged
    /// notifies WPF bindings of changes to its properties.
    /// </summary>
    internal class Graphic2DViewModel : INotifyPropertyChanged, SellaVia.Common.IView
    {
        #region Backing
        /// <summary>
        /// The viewport, picture and printer are created once in the constructor and handed to the
        /// edit window, so the window and this class share the same instances.
        /// </summary>
        vp_Viewport _Vp2D;
        vp_Picture _Picture;
        Print_PHYSICAL _Printer;

        /// <summary>
        /// Windows Forms window that does the drawing and handles every toolbar action not handled
        /// in ToolBarCommand_Execute.
        /// </summary>
        RalroTiaViewEditWindow ralroTiaViewEditWindow;

        /// <summary>
        /// Null until ServiceProvider is set; the getters below that read m_geometryService fall
        /// back to defaults until then.
        /// </summary>
        IServiceProvider m_serviceProvider;
        Graphic2DController m_Graphic2DController;
        IGeometryService m_geometryService;
        RalroTia.Services.IViewController m_ViewController;
        Visibility calculationInformation_Visibility = Visibility.Collapsed; 
        #endregion


        #region Constructor

        public Graphic2DViewModel()
        {
            // Every toolbar button binds to this one command and is told apart by its command
            // parameter.
            ToolBarCommand = new DelegateCommand(ToolBarCommand_Execute);
            _Printer = new Print_PHYSICAL();
            _Vp2D = new vp_Viewport();
            // The picture is built over the viewport, so _Picture.Viewport below configures the
            // same object as _Vp2D.
            _Picture = new vp_Picture(_Vp2D);

            // Millimeter units here match the "mm" returned by LinearUnitSymbol.
            _Picture.Viewport.PrinterMeasure = FentaVan.ViewGraphic.vp_Viewport.eLongMeasure.Millimeter;
            _Picture.Viewport.SecondaryLMeasure = FentaVan.ViewGraphic.vp_Viewport.eLongMeasure.Millimeter;

            _Vp2D.TextPortrayal = FentaVan.ViewGraphic.vp_Viewport.eTextPortrayal.FontSize;

            _Picture.Viewport.DXFLayer = "RalroTia";

            _Picture.Visible = true;

            // A Windows Forms form can only sit inside WindowsFormsHost as a child control if
            // TopLevel is false; with no border and Dock Fill, it fills the host area.
            WindowsFormsHost host = new WindowsFormsHost();
            ralroTiaViewEditWindow = new RalroTiaViewEditWindow();
            ralroTiaViewEditWindow.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            ralroTiaViewEditWindow.TopLevel = false;
            ralroTiaViewEditWindow.Dock = System.Windows.Forms.DockStyle.Fill;
            ralroTiaViewEditWindow.Picture = _Picture;
            ralroTiaViewEditWindow.Printer = _Printer;
            // The form is shown before it is attached to the host; the Grid wrapper becomes the
            // Graphic2D element that the WPF view binds to.
            ralroTiaViewEditWindow.Show();
            host.Child = ralroTiaViewEditWindow;
            Grid customControl = new Grid();
            customControl.Children.Add(host);

            this.Graphic2D = customControl;
        }

        #endregion

        #region Properties

        public Graphic2DController Graphic2DController 
        {
            get { return m_Graphic2DController; }
            // The setter does not compare old and new values, so every assignment raises these
            // notifications.
            set 
            {
                m_Graphic2DController = value;

                // The five checkbox getters read from the controller, so without these
                // notifications bound checkboxes would keep the values they showed before the
                // controller was set or replaced.
                OnPropertyChanged(nameof(DimLineVisibility_IsChecked));
                OnPropertyChanged(nameof(PerimeterVisibility_IsChecked));
                OnPropertyChanged(nameof(PlanVisibility_IsChecked));
                OnPropertyChanged(nameof(SectionVisibility_IsChecked));
                OnPropertyChanged(nameof(CoordinateSystemVisibility_IsChecked));
            } 
        }
        public vp_Picture Picture { get { return _Picture; } }

        public FrameworkElement Graphic2D { get; private set; }
        public DelegateCommand ToolBarCommand { get; private set; }
        #endregion

        #region Properties

        public string LinearUnitSymbol { get { return "mm"; } }

        /// <summary>
        /// Fixed English tooltip and label texts for binding in the toolbar.
        /// </summary>
        public string ZoomAll_ToolTip { get { return "Zoom all"; } }
        public string ZoomPlus_ToolTip { get { return "Zoom +"; } }
        public string ZoomMinus_ToolTip { get { return "Zoom -"; } }
        public string Zoom_ToolTip { get { return "Zoom window"; } }
        public string MeasureDistance_ToolTip { get { return "Measuring"; } }


        public string Copy_ToolTip { get { return "Copy"; } }
        public string Preview_ToolTip { get { return "Preview"; } }
        public string Print_ToolTip { get { return "Print"; } }

        public string DXF_ToolTip { get { return "DXF"; } }


        public string Font_ToolTip { get { return "Font"; } }
        public string FontBiggerSize_ToolTip { get { return "Font size up"; } }
        public string FontDefaultSize_ToolTip { get { return "Font size default"; } }
        public string FontLesserSize_ToolTip { get { return "Font size down"; } }

        public string PlanView_ToolTip { get { return "Plan view"; } }
        public string SectionView_ToolTip { get { return "Section view"; } }

        public string Dimensions_ToolTip { get { return "Dimensions"; } }
        public string ControlPerimeters_ToolTip { get { return "Control perimeters"; } }

        public string CoordinateSystem_ToolTip { get { return "Coordinate system "; } }

        /// <summary>
        /// Starts as Collapsed; the private setter only raises PropertyChanged when the value
        /// actually changes.
        /// </summary>
        public Visibility CalculationInformation_Visibility
        {
            get { return calculationInformation_Visibility; }

            private set 
            {
                if (calculationInformation_Visibility != value)
                {
                    calculationInformation_Visibility = value;
                    OnPropertyChanged();
                }
            }
        }

        public string CalculationInformation_Description
        {
            get { return "Please make a new calculation."; }
        }

        public Visibility Transformation_Visibility
        {
            get
            {
                return Visibility.Collapsed;
            }
        }

        #endregion

        #region IView

        public IServiceProvider ServiceProvider
        {
            get { return m_serviceProvider; }
            // Order matters: the edit window gets the provider first, then both services are
            // resolved, and only then is this view attached, so the services already exist when
            // the view controller starts using it.
            set
            {
                m_serviceProvider = value;

                ralroTiaViewEditWindow.ServiceProvider = value;

                m_geometryService = m_serviceProvider.GetService<IGeometryService>();
                m_ViewController = m_serviceProvider.GetService<RalroTia.Services.IViewController>();
                m_ViewController.Attach(this);
            }
        }

        /// <summary>
        /// While no controller is set, the getter reports true so the checkbox shows as checked,
        /// and the setter drops the value. The same rule holds for the four checkbox properties
        /// that follow.
        /// </summary>
        public bool DimLineVisibility_IsChecked
        {
            get
            {
                if (this.Graphic2DController == null)
                    return true;
                return this.Graphic2DController.DimLineVisibility;
            }
            set
            {
                if (this.Graphic2DController != null)
                    this.Graphic2DController.DimLineVisibility = value;
            }
        }

        public bool PerimeterVisibility_IsChecked
        {
            get
            {
                if (this.Graphic2DController == null)
                    return true;
                return this.Graphic2DController.PerimeterVisibility;
            }
            set
            {
                if (this.Graphic2DController != null)
                    this.Graphic2DController.PerimeterVisibility = value;
            }
        }

        public bool CoordinateSystemVisibility_IsChecked
        {
            get
            {
                if (this.Graphic2DController == null)
                    return true;
                return this.Graphic2DController.CoordinateSystemVisibility;
            }
            set
            {
                if (this.Graphic2DController != null)
                    this.Graphic2DController.CoordinateSystemVisibility = value;
            }
        }

        public bool PlanVisibility_IsChecked
        {
            get
            {
                if (this.Graphic2DController == null)
                    return true;
                return this.Graphic2DController.PlanVisibility;
            }
            set
            {
                if (this.Graphic2DController != null)
                    this.Graphic2DController.PlanVisibility = value;
            }
        }

        public bool SectionVisibility_IsChecked
        {
            get
            {
                if (this.Graphic2DController == null)
                    return true;
                return this.Graphic2DController.SectionVisibility;
            }
            set
            {
                if (this.Graphic2DController != null)
                    this.Graphic2DController.SectionVisibility = value;
            }
        }

        /// <summary>
        /// These six options are backed by the geometry service. Until ServiceProvider is set they
        /// read as false and writes are ignored, and nothing raises PropertyChanged for them once
        /// the service arrives.
        /// </summary>
        public bool ShowRailPositionAndDirection_IsChecked
        {
            get
            {
                if (m_geometryService == null)
                    return false;
                return m_geometryService.ShowRailPositionAndDirection;
            }
            set
            {
                if (m_geometryService != null)
                    m_geometryService.ShowRailPositionAndDirection = value;
            }
        }

        public bool ShowU0_IsChecked
        {
            get
            {
                if (m_geometryService == null)
                    return false;
                return m_geometryService.ShowU0;
            }
            set
            {
                if (m_geometryService != null)
                    m_geometryService.ShowU0 = value;
            }
        }

        public bool ShowU1Star_IsChecked
        {
            get
            {
                if (m_geometryService == null)
                    return false;
                return m_geometryService.ShowU1Star;
            }
            set
            {
                if (m_geometryService != null)
                    m_geometryService.ShowU1Star = value;
            }
        }

        public bool ShowAnchorPerimeterLines_IsChecked
        {
            get
            {
                if (m_geometryService == null)
                    return false;
                return m_geometryService.ShowAnchorPerimeterLines;
            }
            set
            {
                if (m_geometryService != null)
                    m_geometryService.ShowAnchorPerimeterLines = value;
            }
        }

        public bool ShowShearstress_IsChecked
        {
            get
            {
                if (m_geometryService == null)
                    return false;
                return m_geometryService.ShowShearstress;
            }
            set
            {
                if (m_geometryService != null)
                    m_geometryService.ShowShearstress = value;
            }
        }

        public bool ShowVirtualOpenings_IsChecked
        {
            get
            {
                if (m_geometryService == null)
                    return false;
                return m_geometryService.ShowVirtualOpenings;
            }
            set
            {
                if (m_geometryService != null)
                    m_geometryService.ShowVirtualOpenings = value;
            }
        }

        /// <summary>
        /// Both return Collapsed for every state, so elements bound to them stay hidden.
        /// </summary>
        public Visibility ForTestPurposesOnlyVisibility
        {
            get { return Visibility.Collapsed; }
        }

        public Visibility DXFVisibility
        {
            get { return Visibility.Collapsed; }
        }
        #endregion

        #region Visibilities

        /// <summary>
        /// The default Visibility value is Visible, so all five option buttons start visible until
        /// SetButtonVisibility first runs.
        /// </summary>
        Visibility m_ShowU1Star_Visibility;
        public Visibility ShowU1Star_Visibility
        {
            get
            {
                return m_ShowU1Star_Visibility;
            }
            // The equality check means PropertyChanged fires only on a real change;
            // CallerMemberName fills in the property name. The other four visibility setters
            // follow the same pattern.
            set
            {
                if (m_ShowU1Star_Visibility != value)
                {
                    m_ShowU1Star_Visibility = value;
                    OnPropertyChanged();
                }
            }
        }

        Visibility m_ShowU0_Visibility;
        public Visibility ShowU0_Visibility
        {
            get
            {
                return m_ShowU0_Visibility;
            }
            set
            {
                if (m_ShowU0_Visibility != value)
                {
                    m_ShowU0_Visibility = value;
                    OnPropertyChanged();
                }
            }
        }

        Visibility m_ShowVirtualOpenings_Visibility;
        public Visibility ShowVirtualOpenings_Visibility
        {
            get
            {
                return m_ShowVirtualOpenings_Visibility;
            }
            set
            {
                if (m_ShowVirtualOpenings_Visibility != value)
                {
                    m_ShowVirtualOpenings_Visibility = value;
                    OnPropertyChanged();
                }
            }
        }

        Visibility m_ShowAnchorPerimeterLines_Visibility;
        public Visibility ShowAnchorPerimeterLines_Visibility
        {
            get
            {
                return m_ShowAnchorPerimeterLines_Visibility;
            }
            set
            {
                if (m_ShowAnchorPerimeterLines_Visibility != value)
                {
                    m_ShowAnchorPerimeterLines_Visibility = value;
                    OnPropertyChanged();
                }
            }
        }

        Visibility m_ShowShearstress_Visibility;
        public Visibility ShowShearstress_Visibility
        {
            get
            {
                return m_ShowShearstress_Visibility;
            }
            set
            {
                if (m_ShowShearstress_Visibility != value)
                {
                    m_ShowShearstress_Visibility = value;
                    OnPropertyChanged();
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null)
                handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Methods

        /// <summary>
        /// parameter.ToString() selects the action. Transformation actions use ?., so they do
        /// nothing while no controller is set.
        /// </summary>
        private void ToolBarCommand_Execute(object parameter)
        {
            switch (parameter.ToString())
            {
                case "SetBaseTransformation": this.Graphic2DController?.SetBaseTransformation(); return;
                case "MirrorOn_X_Axis": this.Graphic2DController?.MirrorOn_X_Axis(); return;
                case "MirrorOn_Y_Axis": this.Graphic2DController?.MirrorOn_Y_Axis(); return;

                case "Rotation_Plus90":
                    // The Ctrl+Alt test must come before the Ctrl-only test, because the Ctrl-only
                    // test also matches when both keys are held. For example, Ctrl+Alt gives a
                    // step of 1, Ctrl gives 10, and no modifier (or Alt alone) gives 90.
                    if ((Keyboard.Modifiers & ModifierKeys.Alt) > 0 && (Keyboard.Modifiers & ModifierKeys.Control) > 0)
                        this.Graphic2DController?.Rotation(1);
                    else if ((Keyboard.Modifiers & ModifierKeys.Control) > 0)
                        this.Graphic2DController?.Rotation(10);
                    else
                        this.Graphic2DController?.Rotation(90);
                    return;

                case "Rotation_Minus90":
                    // Mirrors the branch above with negative steps: for example, holding Ctrl
                    // while pressing Rotation_Minus90 calls Rotation(-10).
                    if ((Keyboard.Modifiers & ModifierKeys.Alt) > 0 && (Keyboard.Modifiers & ModifierKeys.Control) > 0)
                        this.Graphic2DController?.Rotation(-1);
                    else if ((Keyboard.Modifiers & ModifierKeys.Control) > 0)
                        this.Graphic2DController?.Rotation(-10);
                    else
                        this.Graphic2DController?.Rotation(-90);
                    return;
                default:
                    // Any string not matched above passes the original parameter object unchanged
                    // to the edit window.
                    ralroTiaViewEditWindow.Execute(parameter); return;
            }
        }

        /// <summary>
        /// Recomputes the five option-button visibilities from the design code of the view
        /// controller's Model, cast to IPosition. Nothing happens before ServiceProvider has
        /// supplied a view controller.
        /// </summary>
        void SetButtonVisibility()
        {
            if (m_ViewController == null)
                return;
            IPosition position = m_ViewController.Model as IPosition;

            switch (position.DesignCode)
            {
                // With ACI318, only the U0 and virtual-openings buttons become Visible.
                case EDesignCode.ACI318:
                    ShowU1Star_Visibility = Visibility.Collapsed;
                    ShowU0_Visibility = Visibility.Visible;
                    ShowVirtualOpenings_Visibility = Visibility.Visible;
                    ShowAnchorPerimeterLines_Visibility = Visibility.Collapsed;
                    ShowShearstress_Visibility = Visibility.Collapsed;
                    break;
                // Every other code hides all five options. U1Star is hidden for every code.
                default:
                    ShowU1Star_Visibility = Visibility.Collapsed;
                    ShowU0_Visibility = Visibility.Collapsed;
                    ShowVirtualOpenings_Visibility = Visibility.Collapsed;
                    ShowAnchorPerimeterLines_Visibility = Visibility.Collapsed;
                    ShowShearstress_Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Matches the PropertyChangedEventHandler signature, so it can be subscribed to the
        /// model's notifications. Only changes to "Model" or "DesignCode" recompute the button
        /// visibilities, and all other property names are ignored.
        /// </summary>
        public void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Model":
                case "DesignCode":
                    SetButtonVisibility();
                    break;
                default:
                    break;
            }
        }
        #endregion

    }
}
