using devDept.Geometry;
using devDept.Graphics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using devDept.Eyeshot.Translators;
using devDept.Serialization;
using devDept.Eyeshot.Entities;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Color = System.Drawing.Color;
using WpfVisual = System.Windows.Media.Visual;
using WpfMatrix3D = System.Windows.Media.Media3D.Matrix3D;
using WpfPoint3D = System.Windows.Media.Media3D.Point3D;
using WpfVector3D = System.Windows.Media.Media3D.Vector3D;
using System.Windows.Media.Imaging;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Ink;
using Canvas = devDept.Graphics.Canvas;
#if (__EYESHOT_NET__)
using WinForm = System.Windows.Forms;
#endif

namespace devDept.Eyeshot
{
	public partial class ViewportLayout : ViewportLayoutBase
	{
        bool HasHiddenLinesViewport()
        {
            foreach (Viewport vp in Viewports)
            {
                if (vp.lhb == displayType.HiddenLines)
                {
                    return true;
                }
            }

            return false;
        }

        bool NeedsAccurateTransparency()
        {
            if (AccurateTransparency)
            {
                foreach (Viewport v in Viewports)
                {
                    if (((ViewportLayoutBase)this).lvd(v.DisplayMode))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #region ViewportBorder

        /// <summary>  
        /// Border settings.  
        /// </summary>  
        [Category("ViewportLayout"), Description("Border settings.")]
        public BorderSettings ViewportBorder
        {
            get { return (BorderSettings)GetValue(ViewportBorderProperty); }
            set { SetCurrentValue(ViewportBorderProperty, value); }
        }

        private static void OnViewportBorderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewportLayout x = (ViewportLayout)d;
            BorderSettings newValue = (BorderSettings)e.NewValue;
            x.borderSettings = newValue;

            if (e.OldValue != null) { x.RemoveLogicalChild(e.OldValue); }
            x.AddLogicalChild(e.NewValue);

            if (newValue != null)
            {
                newValue.PropertyChanged += HandleBorderPropertyChanged;

                x.lwm();
                x.UpdateViewportLayout();

                if (x.AutoRefresh)
                    x.Invalidate();
            }
        }

        private static void HandleBorderPropertyChanged(object sender, UIRoutedEventArgs e)
        {
            ViewportLayout source = (ViewportLayout)((RoutedEventArgs)e).Source;
            if (source != null)
                source.lvb(sender, e);
        }

        private bool IsBorderChanged() { return borderSettings.huw(); }
        internal void ResetViewportBorder() { borderSettings = new BorderSettings(); lwm(); UpdateViewportLayout(); }

        #endregion

        #region Backface

        /// <summary>  
        /// Backface color, shared by all viewports.  
        /// </summary>
        [Category("ViewportLayout"), Description("Backface color, shared by all viewports.")]
        public BackfaceSettings Backface
        {
            get { return ViewportLayout.SharedBackface; }
            set { ViewportLayout.SharedBackface = value; UpdateViewportLayout(); }
        }

        bool IsBackfaceNonDefault() { return SharedBackface.ColorMethod != backfaceColorMethodType.LighterColor || SharedBackface.Color != Color.LightGreen; }
        internal void ResetBackface() { SharedBackface = new BackfaceSettings(backfaceColorMethodType.LighterColor, Color.LightGreen); UpdateViewportLayout(); }

        #endregion

        #region SelectionColor

        /// <summary>  
        /// Color of selected entities, shared by all viewports.  
        /// </summary>
        [Category("ViewportLayout - Selection"), Description("Color of selected entities, shared by all viewports.")]
        public System.Drawing.Color SelectionColor
        {
            get { return (System.Drawing.Color)GetValue(SelectionColorProperty); }
            set { SetCurrentValue(SelectionColorProperty, value); }
        }

        private static void OnSelectionColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewportLayout x = (ViewportLayout)d;

            System.Drawing.Color newValue = (System.Drawing.Color)e.NewValue;
            x.selectionColorValue = newValue;

            if (x.selectionColorValue.A < 255)
                throw new EyeshotException(LocalizedStrings.ddq(-478880757));

            if (x.AutoRefresh)
                x.Invalidate();
        }

        bool IsSelectionColorNonDefault() { return selectionColorValue != Color.Gold; }
        internal void ResetSelectionColor() { selectionColorValue = System.Drawing.Color.Gold; }

        #endregion

        #region SelectionColorDynamic

        static System.Drawing.Color DefaultDynamicSelectionColor() { return Color.OrangeRed; }

        /// <summary>  
        /// Color of dynamic selection, shared by all viewports.  
        /// </summary>
        [Category("ViewportLayout - Selection"), Description("Color of dynamic selection, shared by all viewports.")]
        public System.Drawing.Color SelectionColorDynamic
        {
            get { return (System.Drawing.Color)GetValue(SelectionColorDynamicProperty); }
            set { SetCurrentValue(SelectionColorDynamicProperty, value); }
        }

        private static void OnSelectionColorDynamicChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewportLayout x = (ViewportLayout)d;

            System.Drawing.Color newValue = (System.Drawing.Color)e.NewValue;
            x.dynamicSelectionColorValue = newValue;

            if (x.dynamicSelectionColorValue.A < 255)
                throw new EyeshotException(LocalizedStrings.ddq(-478880687));

            if (x.AutoRefresh)
                x.Invalidate();
        }

        bool IsSelectionColorDynamicNonDefault() { return dynamicSelectionColorValue != DefaultDynamicSelectionColor(); }
        internal void ResetSelectionColorDynamic() { dynamicSelectionColorValue = DefaultDynamicSelectionColor(); }

        #endregion

        #region SelectionLineWeightScaleFactor
        
        /// <summary>  
        /// Line weight scale factor for selected entities, shared by all viewports.  
        /// </summary>
        [Category("ViewportLayout - Selection"), Description("Line weight scale factor for selected entities, shared by all viewports.")]
        public float SelectionLineWeightScaleFactor
        {
            get { return (float)GetValue(SelectionLineWeightScaleFactorProperty); }
            set { SetCurrentValue(SelectionLineWeightScaleFactorProperty, value); }
        }

        private static void OnSelectionLineWeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewportLayout x = (ViewportLayout)d;

            float newValue = (float)e.NewValue;
            x.lineWeightScale = newValue;

            if (newValue <= 0f)
                throw new EyeshotException(LocalizedStrings.ddq(-478880665));

            if (x.AutoRefresh)
                x.Invalidate();
        }

        bool IsSelectionLineWeightNonDefault() { return lineWeightScale != 1f; }
        internal void ResetSelectionLineWeight() { lineWeightScale = 1f; }

        #endregion

        #region Analysis settings

        /// <summary>  
        /// The symbol color for ForceAtPoint.  
        /// </summary>
        public System.Drawing.Color ForceSymbolColor
        {
            get { return forceSymbolColorValue; }
            set { forceSymbolColorValue = value; }
        }

        bool IsForceSymbolColorNonDefault() { return forceSymbolColorValue != Color.Magenta; }
        internal void ResetForceSymbolColor() { forceSymbolColorValue = System.Drawing.Color.Magenta; }


        /// <summary>  
        /// The symbol color for PressureOnFace.  
        /// </summary>
        public System.Drawing.Color PressureSymbolColor
        {
            get { return pressureSymbolColorValue; }
            set { pressureSymbolColorValue = value; }
        }

        bool IsPressureSymbolColorNonDefault() { return pressureSymbolColorValue != Color.Cyan; }
        internal void ResetPressureSymbolColor() { pressureSymbolColorValue = System.Drawing.Color.Cyan; }


        /// <summary>  
        /// The symbol color for PunctualForce.  
        /// </summary>
        public System.Drawing.Color PunctualForceSymbolColor
        {
            get { return punctualForceSymbolColorValue; }
            set { punctualForceSymbolColorValue = value; }
        }

        bool IsPunctualForceSymbolColorNonDefault() { return punctualForceSymbolColorValue != Color.CornflowerBlue; }
        internal void ResetPunctualForceSymbolColor() { punctualForceSymbolColorValue = System.Drawing.Color.CornflowerBlue; }


        /// <summary>  
        /// The symbol color for Restraint.  
        /// </summary>
        public System.Drawing.Color RestraintSymbolColor
        {
            get { return restraintSymbolColorValue; }
            set { restraintSymbolColorValue = value; }
        }

        bool IsRestraintSymbolColorNonDefault() { return restraintSymbolColorValue != Color.Green; }
        internal void ResetRestraintSymbolColor() { restraintSymbolColorValue = System.Drawing.Color.Green; }

        #endregion

        #region Display Settings for Wireframe

        /// <summary>  
        /// Display Settings for Wireframe mode, shared by all viewports.  
        /// </summary>
        [Category("ViewportLayout - Display Settings"), Description("Display Settings for Wireframe mode, shared by all viewports.")]
        public DisplayModeSettings Wireframe
        {
            get { return WireframeSettings; }
            set { WireframeSettings = value; UpdateViewportLayout(); }
        }

        bool IsWireframeNonDefault() { return WireframeSettings.__nc1257be65aeae4f9aeb67cba(CreateDefaultWireframe()); }
        internal void ResetWireframe() { Wireframe = CreateDefaultWireframe(); UpdateViewportLayout(); }

        static DisplayModeSettings CreateDefaultWireframe() { return new DisplayModeSettings(); }

        #endregion

        #region Display Settings for Shaded

        static DisplayModeSettingsShaded CreateDefaultShaded() { return new DisplayModeSettingsShaded(); }
        
        /// <summary>  
        /// Display Settings for Shaded mode, shared by all viewports.  
        /// </summary>
        [Category("ViewportLayout - Display Settings"), Description("Display Settings for Shaded mode, shared by all viewports.")]
        public DisplayModeSettingsShaded Shaded
        {
            get { return ShadedSettings; }
            set { ShadedSettings = value; UpdateViewportLayout(); }
        }

        bool IsShadedNonDefault() { return ShadedSettings.__nc1257be65aeae4f9aeb67cba(CreateDefaultShaded()); }
        internal void ResetShaded() { Shaded = CreateDefaultShaded(); UpdateViewportLayout(); }

        #endregion

        #region Display Settings for Flat

        static DisplayModeSettingsFlat CreateDefaultFlat() { return new DisplayModeSettingsFlat(); }
        
        /// <summary>  
        /// Display Settings for Flat mode, shared by all viewports.  
        /// </summary>
        [Category("ViewportLayout - Display Settings"), Description("Display Settings for Flat mode, shared by all viewports.")]
        public DisplayModeSettingsFlat Flat
        {
            get { return FlatSettings; }
            set { FlatSettings = value; UpdateViewportLayout(); }
        }

        bool IsFlatNonDefault() { return FlatSettings.__nc1257be65aeae4f9aeb67cba(CreateDefaultFlat()); }
        internal void ResetFlat() { Flat = CreateDefaultFlat(); UpdateViewportLayout(); }

        #endregion 

        #region Display Settings for Rendered

        static DisplayModeSettingsRendered CreateDefaultRendered() { return new DisplayModeSettingsRendered(); }

        /// <summary>  
        /// Display Settings for Rendered mode, shared by all viewports.  
        /// </summary>
        [Category("ViewportLayout - Display Settings"), Description("Display Settings for Rendered mode, shared by all viewports.")]
        public DisplayModeSettingsRendered Rendered
        {
            get { return RenderedSettings; }
            set { RenderedSettings = value; UpdateViewportLayout(); }
        }

        bool IsRenderedNonDefault() { return Rendered.__nc1257be65aeae4f9aeb67cba(CreateDefaultRendered()); }
        internal void ResetRendered() { Rendered = CreateDefaultRendered(); UpdateViewportLayout(); }

        #endregion

        #region OrientationMode

        /// <summary>  
        /// Coordinate system orientation mode.  
        /// </summary>
        [Category("ViewportLayout"), Description("Coordinate system orientation mode.")] 
        public orientationType OrientationMode 
        { 
            get { return OrientationValue; }
            set
            {
                bool adjustViewports = OrientationValue != value;
                OrientationValue = value;
                if (Viewports.Count == 0) return;

                if (renderContext != null && renderContext.ShadersSupported)
                    UpdatePlanarReflections();

                if (IsDesignMode() && adjustViewports)
                {
                    Quaternion rotZUpIso;
                    if (OrientationValue == orientationType.YUp)
                        rotZUpIso = new Quaternion(Vector3D.AxisX, 90);
                    else
                        rotZUpIso = new Quaternion(Vector3D.AxisX, -90);

                    foreach (Viewport vp in Viewports)
                        vp.Camera.Rotation = rotZUpIso * vp.Camera.Rotation;
                }

                lyf();

                foreach (Viewport vp in Viewports)
                {
                    if (vp.lhq != null & adjustViewports && renderContext != null)
                        vp.lhq.__n70d48b92b53cd0a9ac518519(vp, new CompileParams(this), new RegenParams(EntityCollection), OrientationMode);
                }

                // Update the viewport layout AND redraw.
                if (IsDesignMode())
                    UpdateViewportLayout();
            } 
        }
        #endregion

        bool IsOrientationNonDefault() { return OrientationValue != orientationType.ZUp; }
        internal void ResetOrientation() { OrientationValue = orientationType.ZUp; lyf(); UpdateViewportLayout(); }
        
        #region ShowFps

        /// <summary>  
        /// Frame per second rate text visibility status.  
        /// </summary>
        [Category("ViewportLayout"), Description("Frame per second rate text visibility status.")] 
        public bool ShowFps 
        { 
            get { return FpsVisible; }
            set { FpsVisible = value; UpdateViewportLayout(); }
        }

        bool IsShowFpsEnabled() { return FpsVisible; }
        internal void ResetShowFps() { FpsVisible = false; UpdateViewportLayout(); }

        #endregion

        #region Units

        /// <summary>  
        /// Measurement units.  
        /// </summary>
        public linearUnitsType Units
        {
            get { return (linearUnitsType)GetValue(UnitsProperty); }
            set { SetCurrentValue(UnitsProperty, value); }
        }

        private static object CoerceUnits(DependencyObject d, object value)
        {
            linearUnitsType test = (linearUnitsType)value;
            if (test == linearUnitsType.Pixel)
                return linearUnitsType.Undefined;
            else
                return test;
        }

        private static void OnUnitsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewportLayout x = (ViewportLayout)d;

            linearUnitsType value = (linearUnitsType)e.NewValue;
            x.unitsValue = value;
        }

        bool IsUnitsNonDefault() { return unitsValue != DefaultUnits; }
        internal void ResetUnits() { unitsValue = DefaultUnits; }

        #endregion

        #region WaitCursorMode

        /// <summary>
        /// Wait cursor mode. Controls if and when the wait cursor is displayed.
        /// </summary>
        [Category("ViewportLayout"), Description("Wait cursor mode. Controls if and when the wait cursor is displayed.")]
        public waitCursorType WaitCursorMode
        {
            get { return WaitCursorValue; }
            set { WaitCursorValue = value; }
        }

        bool IsWaitCursorNonDefault() { return WaitCursorValue != waitCursorType.RegenAndBoundingBox; }
        internal void ResetWaitCursor() { WaitCursorValue = waitCursorType.RegenAndBoundingBox; }
        
        #endregion
        
        #region AskForHardwareAcceleration

        bool IsHardwareAccelerationNonDefault() { return controlData.askForHwAcc != IsHardwareAccelerationAllowed(); }
        internal void ResetHardwareAcceleration() { controlData.askForHwAcc = IsHardwareAccelerationAllowed(); }

        static bool IsHardwareAccelerationAllowed() { return !ControlData.IsVirtualMachine(); }

        #endregion

        #region Direct3DFeatureLevel

        /// <summary>  
        /// Asks for the Direct3D feature level 9_3.  
        /// </summary>
        [Category("ViewportLayout - Initialization"), Description("Asks for the Direct3D feature level 9_3.")]
        public bool AskForDirect3DLevel9_3
        {
            get { return controlData.askForLevel9_3; }
            set { controlData.askForLevel9_3 = value; }
        }

        bool IsLevel9_3NonDefault() { return controlData.askForLevel9_3; }
        internal void ResetLevel9_3() { controlData.askForLevel9_3 = false; }

        #endregion

        #region AskForAntiAliasing

        /// <summary>  
        /// If true, Full Screen Anti-Aliasing modes are requested during viewport initialization. The number of samples can be set with the <i>AntiAliasingSamples</i> property.
        /// </summary>
        [Category("ViewportLayout - Initialization"), Description("If true, Full Screen Anti-Aliasing modes are requested during viewport initialization. The number of samples can be set with the AntiAliasingSamples property.")]
        public bool AskForAntiAliasing
        {
            get { return controlData.askForAntiAliasing; }
            set { controlData.askForAntiAliasing = value; }
        }

        bool IsAskForAntiAliasingNonDefault() { return controlData.askForAntiAliasing; }
        internal void ResetAskForAntiAliasing() { controlData.askForAntiAliasing = false; }

        #endregion

        #region AntiAliasing

        /// <summary>  
        /// Gets or sets a value indicating if full screen anti-aliasing is enabled. Available only if <b>AskForAntiAliasing</b> property is set to true in the constructor.  
        /// </summary>
        [Category("ViewportLayout"), Description("Gets or sets a value indicating if full screen anti-aliasing is enabled. Available only if AskForAntiAliasing property is set to true in the constructor.")]
        public bool AntiAliasing
        {
            get { return controlData.AntiAliasing; }
            set 
            {
                controlData.AntiAliasing = value;
                if (renderContext != null)
                {
                    renderContext.UpdateAntialiasing();
                    mli();
                }
                UpdateViewportLayout();
            }
        }

        bool IsAntiAliasingNonDefault() { return AntiAliasing != false; }
        internal void ResetAntiAliasing() { AntiAliasing = false; UpdateViewportLayout(); }

        #endregion

        #region AntiAliasingSamples

        /// <summary>  
        /// Gets or sets the number of desired samples for Full Screen Anti-Aliasing.  
        /// The Full Screen Anti-alasing can be set with the <i>AskForAntiAliasing</i> property.  
        /// </summary>
        [Category("ViewportLayout - Initialization"), Description("Gets or sets the number of desired samples for Full Screen Anti-Aliasing. The Full Screen Anti-alasing can be set with the AskForAntiAliasing property.")]
        public antialiasingSamplesNumberType AntiAliasingSamples
        {
            get { return controlData.antialiasingSamples; }
            set { controlData.antialiasingSamples = value; }
        }

        bool IsAntiAliasingSamplesNonDefault() { return AntiAliasingSamples != antialiasingSamplesNumberType.Four; }
        void ResetAntiAliasingSamples() { AntiAliasingSamples = antialiasingSamplesNumberType.Four; }

        #endregion

        #region MaxTextureSize

        /// <summary>  
        /// The maximum texture size allowed on current OpenGL implementation (in pixel).  
        /// </summary>
        [Category("ViewportLayout - Graphics"), Description("The maximum texture size allowed on current OpenGL implementation (in pixel).")]
        public int MaxTextureSize { get { return renderContext.MaxTextureSize(); } }

        #endregion
        
        #region RendererName

        /// <summary>  
        /// Name of the renderer. This name is typically specific to a particular configuration of a hardware platform. It does not change from release to release.
        /// </summary>
        [Category("ViewportLayout - Graphics"), Description("Name of the renderer. This name is typically specific to a particular configuration of a hardware platform. It does not change from release to release.")]
        public string RendererName { get { return renderContext.RendererName.TrimEnd('\0'); } }

        #endregion

        #region RendererVersion

        /// <summary>  
        /// Renderer version.  
        /// </summary>
        [Category("ViewportLayout - Graphics"), Description("Renderer version.")]
        public Version RendererVersion { get { return renderContext.RendererVersion; } }

        #endregion

        #region HideSmall

        /// <summary>  
        /// If true, entities with a size on screen less than <b>SmallSize</b> are not drawn.  
        /// </summary>
        [Category("ViewportLayout - Performance"), Description("If true, entities with a size on screen less than SmallSize are not drawn.")]
        public bool HideSmall
        {
            get { return smallEntitiesHidden; }
            set { smallEntitiesHidden = value; }
        }

        bool IsHideSmallEnabled() { return smallEntitiesHidden; }
        internal void ResetHideSmall() { smallEntitiesHidden = false; }

        #endregion

        #region MinimumFramerate

        /// <summary>  
        /// The minium acceptable framerate for dynamic movements.  
        /// </summary>
        [Category("ViewportLayout - Performance"), Description("The minium acceptable framerate for dynamic movements.")]
        public int MinimumFramerate
        {
            get { return minimumFramerateValue; }
            set { minimumFramerateValue = value; UpdateFrameInterval(); }
        }

        private void UpdateFrameInterval() { frameIntervalMs = (minimumFramerateValue == 0 ? double.MaxValue : (1000d / MinimumFramerate)); }

        bool IsMinimumFramerateNonDefault() { return MinimumFramerate != DefaultMinimumFramerate(); }
        internal void ResetMinimumFramerate() { MinimumFramerate = DefaultMinimumFramerate(); }

        static int DefaultMinimumFramerate() { return 10; }

        #endregion

        #region MaxPatternRepetitions

        /// <summary>  
        /// Gets or sets the maximum number of pattern repetitions allowed between two vertices of a curve.  
        /// </summary>
        [Category("ViewportLayout - Performance"), Description("Gets or sets the maximum number of pattern repetitions allowed between two vertices of a curve.")]
        public int MaxPatternRepetitions
        {
            get { return maxPatternRepetitionsValue; }
            set { maxPatternRepetitionsValue = value; }
        }

        bool IsMaxPatternRepetitionsNonDefault() { return MaxPatternRepetitions != DefaultMaxPatternRepetitions(); }
        internal void ResetMaxPatternRepetitions() { MaxPatternRepetitions = DefaultMaxPatternRepetitions(); }

        static int DefaultMaxPatternRepetitions() { return 1000; }

        #endregion

        #region SmallSize

        /// <summary>  
        /// Gets or sets the size (in pixel) of small entities.  
        /// </summary>
        [Category("ViewportLayout - Performance"), Description("Gets or sets the size (in pixel) of small entities.")]
        public int SmallSize
        {
            get { return smallSizeValue; }
            set { smallSizeValue = value; }
        }

        bool IsSmallSizeNonDefault() { return smallSizeValue != 10; }
        internal void ResetSmallSize() { smallSizeValue = 10; }

        #endregion

        #region IsInFrustumMode

        /// <summary>  
        /// Gets or sets the modality used by <i>IsInFrustum()</i> method.  
        /// </summary>
        [Category("ViewportLayout - Performance"), Description("Gets or sets the modality used by IsInFrustum() method.")]
        public Camera.perspectiveFitType IsInFrustumMode
        {
            get { return fitMode; }
            set { fitMode = value; }
        }

        bool IsInFrustumModeNonDefault() { return fitMode != Camera.perspectiveFitType.Quick; }
        internal void ResetInFrustumMode() { fitMode = Camera.perspectiveFitType.Quick; }

        #endregion

        /// <summary>  
        /// Hidden Lines Settings.  
        /// </summary>
        [Category("ViewportLayout - Display Settings"), Description("Hidden Lines settings.")] 
        public HiddenLinesSettings HiddenLines
        {
            get { return HiddenLinesConfig; }
            set
            {
                HiddenLinesConfig = value;
                if (renderContext != null)
                    CompileUserInterfaceElements();
                UpdateViewportLayout();
            }
        }

        bool IsHiddenLinesNonDefault() { return HiddenLinesConfig.__nc1257be65aeae4f9aeb67cba(CreateDefaultHiddenLines()); }
        internal void ResetHiddenLines() { HiddenLinesConfig = CreateDefaultHiddenLines(); CompileUserInterfaceElements(); UpdateViewportLayout(); }

        static HiddenLinesSettings CreateDefaultHiddenLines() { return new HiddenLinesSettings(); }

        #region ToolBar

        internal void OnToolBarButtonClick(object sender, EventArgs e)
        {
            ToolBarActionActive = true;

            bool setAction = false;
            actionType action = actionType.None;
            ToolBarButton button = (ToolBarButton)sender;
            bool pushed = button.kpr() == ToolBarButton.ButtonState.Pushed;

            if (button is ZoomWindowToolBarButton)
            {
                if (pushed)
                    action = actionType.ZoomWindow;
                setAction = true;
            }
            else if (button is MagnifyingGlassToolBarButton)
            {
                if (pushed)
                    action = actionType.MagnifyingGlass;
                setAction = true;
            }
            else if (button is ZoomToolBarButton)
            {
                if (Zoom.Enabled)
                {
                    if (pushed)
                        action = actionType.Zoom;
                    setAction = true;
                }
            }
            else if (button is PanToolBarButton)
            {
                if (Pan.Enabled)
                {
                    if (pushed)
                        action = actionType.Pan;
                    setAction = true;
                }
            }
            else if (button is RotateToolBarButton)
            {
                if (Rotate.Enabled)
                {
                    if (pushed)
                        action = actionType.Rotate;
                    setAction = true;
                }
            }
            else if (button is ZoomFitToolBarButton)
            {
                if (pushed)
                {
                    ZoomFit();
                    button.kou.kny(this);
                }
            }
            else if (button is HomeToolBarButton && pushed)
            {
                SetView(Viewports[ActiveViewport].InitialView, true, AnimateCamera);
                button.kou.kny(this);
            }

            if (setAction)
            {
                if (pushed)
                    ActionMode = action;
                else
                    button.kou.kny(this);
            }

            ToolBarActionActive = false;
        }

        #endregion

        #region ProgressBar

        /// <summary>  
        /// Progress bar properties.  
        /// </summary>
        [Category("ViewportLayout - User Interface"), Description("Progress bar settings.")]
        public ProgressBar ProgressBar
        {
            get { return progressBarControl; }
            set
            {
                if (progressBarControl != null)
                    this.RemoveLogicalChild(progressBarControl);

                this.AddLogicalChild(value);
                progressBarControl = value;
                progressBarControl.__n4ffa483c0eb5abba9d6b32c7(this, null);
                UpdateViewportLayout();
            }
        }

        bool IsProgressBarNonDefault() { return progressBarControl.kjd(); }
        internal void ResetProgressBar() { progressBarControl = new ProgressBar(); UpdateViewportLayout(); }

        #endregion
        
        /// <summary>  
        /// If true the normals for every mesh are drawn (Selected entities only).  
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowNormals
        {
            get { return NormalsVisible; }
            set { NormalsVisible = value; }
        }

        /// <summary>  
        /// Frame Per Second value in current modality.  
        /// </summary>
        [Browsable(false)]
        public float FramesPerSecond { get { return fps; } }

        #region GL

        internal void RefreshScene() { Invalidate(); BeginFullRedraw(); }

        /// <summary>  
        /// Invalidates the entire surface of the control and causes the control to be redrawn.  
        /// </summary>
        public void Invalidate()
        {
            RedrawRequested = true;
            LastInvalidatedViewport = -1;
            base.Invalidate();
        }

        internal void RedrawActiveViewport() { RedrawViewport(ActiveViewport); }

        internal void RedrawViewport(int viewportIndex)
        {
            if (RedrawRequested)
                RedrawOtherViewports(viewportIndex);

            LastInvalidatedViewport = viewportIndex;
            RedrawRequested = false;
            base.Invalidate();
        }

        private void RedrawOtherViewports(int viewportIndex)
        {
            if (viewportList.Count == 0 || renderContext == null) return;
            renderContext.MakeCurrent();

            lvm();
            if (!IsErrorInPaint())
            {
                // Do not render the selected top yet.
                for (int vprtIndex = 0; vprtIndex < Viewports.Count; ++vprtIndex)
                {
                    if (vprtIndex != viewportIndex)
                    {
                        Viewports[vprtIndex].Camera.InvalidateZRange(true);
                        DrawSceneInternal(Viewports[vprtIndex], 1, 1, new System.Drawing.RectangleF(), false, false, false, true, false, null);
                    }
                }
            }

            ReadRenderSurface(true);
            RedrawRequested = false;
        }

        internal void BeginFullRedraw()
        {
            if (viewportList.Count == 0 || renderContext == null) return;
            renderContext.MakeCurrent();
            // Fill the rendering surface with background color
            ((D3DRenderContext)renderContext).BeginDraw();
            renderContext.ClearColor(Color.White);
            RenderViewportContent(-1);
            RedrawRequested = false;
        }

        internal void RenderViewport(int viewportIndex)
        {
            ((D3DRenderContext)renderContext).BeginDraw();
            if (viewportIndex != -1 && Viewports.Count > 1) { PaintBackBuffer2(); }
            RedrawRequested = false;
            RenderViewportContent(viewportIndex);
            LastInvalidatedViewport = -1;
        }

        private void RenderViewportContent(int viewportIndex)
        {
            if (Size.Width < 2 || Size.Height < 2) return;

            lvm();

            if (viewportIndex == -1)
            {
                for (int i = 0; i < Viewports.Count; ++i)
                    Viewports[i].Camera.InvalidateZRange(true);
            }
            else
            {
                Viewport view = Viewports[viewportIndex];
                if (view == null) return;
                view.Camera.InvalidateZRange(true);
            }

            if (!IsErrorInPaint())
            {
                DrawSceneInternal(viewportIndex == -1 ? null : Viewports[viewportIndex], 1, 1, new System.Drawing.RectangleF(), false, false, false, true, false, null);
            }

            ReadRenderSurface(true);

            if (renderContext.NeedsToCaptureDepth())
            {
                renderContext.BeginDrawForDepth();

                Viewport v = Viewports[ActiveViewport];
                v.Camera.useProjectionMatrixForSelected = false;
                DrawSceneInternal(v, 1, 1, new System.Drawing.RectangleF(), false, false, false, true, true, null);
                v.Camera.useProjectionMatrixForSelected = true;

                renderContext.EndDrawForDepth();
            }
        }

        private void ReadRenderSurface(bool flag)
        {
            if (lvv() <= 0 || lvu() <= 0) return;
            System.Drawing.Size size = Viewports[ActiveViewport].Size;
            if (size.Width <= 0 || size.Height <= 0) return;

            // Save the rendered surface to buffer.
            renderContext.ReadSurface(Size, flag, controlData.IsAntiAliasingEnabled());
        }

        internal void RenderEntityPass(Viewport viewport, IList<Entity> entityList)
        {
            if (renderContext != null)
                renderContext.MakeCurrent();

            renderContext.SetState(blendStateType.Normal);
            renderContext.LockBlendState(true);

            DrawSceneInternal(viewport, 1, 1, System.Drawing.RectangleF.Empty, false, false, false, false, true, entityList);

            renderContext.LockBlendState(false);
            renderContext.SetState(blendStateType.ConstantBlendFactor);
        }

        internal void PaintBackBuffer2()
        {
            if (lvv() <= 0 || lvu() <= 0 || IsErrorInPaint()) return;

            renderContext.SetState(blendStateType.ConstantBlendFactor);
            renderContext.PaintBackBuffer(Size, Camera, controlData.IsAntiAliasingEnabled());
        }

        // For Design Time
        protected void DrawScene(Viewport viewport, float drawScale, float lineWeightFactor, System.Drawing.RectangleF zoomRect, bool drawOverlay, bool swapBuffer, bool designTime)
        {
            DrawSceneInternal(viewport, drawScale, lineWeightFactor, zoomRect, drawOverlay, swapBuffer, designTime, false, false, null);
        }

        internal void DrawSceneInternal(Viewport viewport, float drawScale, float lineWeightFactor, System.Drawing.RectangleF zoomRect, bool drawOverlay, bool swapBuffer, bool designTime, bool repaint, bool zBufferOnly, IList<Entity> entityList)
        {
            IList<Entity> entitiesArray = entityList;
            IDictionary<string, Block> blocksDictionary = lvx();

            // change the order of the first entity, to avoid a (possible) apply because of state change.
            if (entityList == null) { entitiesArray = Entities.jhe(); }
            if (FrontEntityIndex < entitiesArray.Count && FrontEntityIndex >= 0)
            {
                var v = entitiesArray[FrontEntityIndex];
                entitiesArray[FrontEntityIndex] = entitiesArray[0];
                entitiesArray[0] = v;
            }

            var p = new DrawSceneParams { Viewport = viewport, DrawScale = drawScale, LineWeightFactor = lineWeightFactor, ZoomRect = zoomRect,
                DrawOverlay = drawOverlay, Redraw = swapBuffer, Design = designTime, Repaint = repaint, ZBufferOnly = zBufferOnly, Entities = entitiesArray };

            p.miv(blocksDictionary);
            p.RenderContext = renderContext;
            ExecuteDrawScene(p);
        }

        internal void ExecuteDrawScene(object param)
        {
            if (IsErrorInPaint()) 
                return;

            DrawSceneParams p = (DrawSceneParams)param;

            renderContext.MakeCurrent();
            if (IsErrorInPaint()) 
                return;

            ((D3DRenderContext)p.RenderContext).BeginDraw();

            lyb();

            renderContext.UpdateActiveLights(LightSettingsList);
            
            p.Simplify = Moving || SimplifyDraw;
            if (p.Repaint == false && p.ZBufferOnly == false)
            {
                drawStopwatch = new System.Diagnostics.Stopwatch();
            }

            p.RenderContext.CheckShadersAndLights(StandardShaders, Rendered.RealisticShadowQuality, GetBackground());

            // Drawing the background only when not rendering the viewports individually.
            if (p.Viewport == null)
            {
                DrawBackground();
            }

            if (Viewports.Count > 0)
            {
                if (p.Viewport == null || (RedrawRequested && p.Redraw))
                {
                    if (p.Design)
                    {
                        lvo(p);
                    }
                    else
                    {
                        drawStopwatch.Stop(); drawStopwatch.Reset(); drawStopwatch.Start();

                        for (int vprtIndex = 0; vprtIndex < Viewports.Count; ++vprtIndex)
                        {
                            if (vprtIndex != ActiveViewport)
                            {
                                p.Viewport = Viewports[vprtIndex];
                                DrawViewport(p);
                            }
                        }

                        p.Viewport = Viewports[ActiveViewport];
                        DrawViewport(p);
                    }
                }
                else
                {
                    if (Viewports.Count > 1 && p.Repaint == false && p.Redraw)
                    {
                        // Fill the rendering surface with the last rendered content.
                        PaintBackBuffer2();
                    }

                    drawStopwatch.Reset(); drawStopwatch.Start();
                    DrawViewport(p);
                }
            }

            FinishDrawScene(p);
        }

        protected internal virtual void DrawBackground()
        {
            Color alphaColor = ParentBackColor();
            renderContext.ClearColor(Color.FromArgb(255, alphaColor));
        }

        private void FinishDrawScene(DrawSceneParams s)
        {
            if (IsErrorInPaint()) return;

            // Draw the overlay elements without changing the matrices: keep the last viewport ones.
            if (s.DrawOverlay) { lvm(s); }

            // Swap the back and front buffer.
            renderContext.EndDraw(s.Redraw);
        }

        #endregion
    }
}
