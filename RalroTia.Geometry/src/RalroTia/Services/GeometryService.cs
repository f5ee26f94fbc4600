/*
 * Keeps the geometry model, plan view, section view and 3D scene in step with the view
 * controller's model and with calculation results, and announces rebuilds through property-changed
 * events. After OnContainerLoadFinished resolves its services and subscribes to calculation
 * events, ModelPropertyChanged rebuilds everything in order: geometry model, plan, section, then
 * the 3D bodies. Calculation events rebuild only the plan, the section and the 3D anchor
 * arrangement, and each display flag rebuilds only the plan. The 3D scene is one Geometry3D object
 * that is updated in place. The public Create* methods build separate geometry for a given
 * position without touching this state.
 */
using FentaVan.Extensions;
using SellaVia.Common;
using SellaVia.Math;
using SellaVia.Measurement;
using RalroTia.Contracts;
using RalroTia.Geometry;
using System;
using System.ComponentModel;
using System.Linq;

namespace RalroTia.Services
{
    internal class GeometryService : AbstractNotifyPropertyChanged, IGeometryService, IDelayLoadService, IView
    {
        #region · Fields ·

        /// <summary>
        /// Set in OnContainerLoadFinished and passed to every plan, section and graphic factory
        /// this service creates.
        /// </summary>
        private IServiceProvider m_serviceProvider;

        /// <summary>
        /// Model built from the view's position; plan, section and 3D geometry are all derived from
        /// it.
        /// </summary>
        private IGeometryModel m_GeometryModel;

        private IPlanGeometry m_Plan;
        private ISectionGeometry m_Section;
        /// <summary>
        /// Created once and afterwards only mutated by Create3D and Create3DArrangement, which cast
        /// it back to the concrete Geometry3D.
        /// </summary>
        private IGeometry3D m_Geometry3D = new RalroTia.Geometry.Geometry3D();
        /// <summary>
        /// Static event args, created once for the type and reused for every notification of the
        /// matching property.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_GeometryModelArgs = EventExtensions.CreatePropertyChangedArgs<GeometryService>(o => o.GeometryModel);
        private static readonly PropertyChangedEventArgs m_PlanArgs = EventExtensions.CreatePropertyChangedArgs<GeometryService>(o => o.Plan);
        private static readonly PropertyChangedEventArgs m_SectionArgs = EventExtensions.CreatePropertyChangedArgs<GeometryService>(o => o.Section);
        private static readonly PropertyChangedEventArgs m_Geometry2DArgs = EventExtensions.CreatePropertyChangedArgs<GeometryService>(o => o.Geometry2D);
        private static readonly PropertyChangedEventArgs m_Geometry3DArgs = EventExtensions.CreatePropertyChangedArgs<GeometryService>(o => o.Geometry3D);
        private IViewController m_viewController;
        private IPerimeterService m_PerimeterService;
        private ICalculationService m_CalculationService;
        private bool m_ShowRailPositionAndDirection;
        private bool m_ShowVirtualOpenings;
        private bool m_ShowU0; // Normative U0 (außen)-Strich
        private bool m_ShowU1Star; // Normative U1 (außen)-Strich
        private bool m_ShowAnchorPerimeterLines; // Kontrollierten-Außennachweisschnitt
        private bool m_ShowShearstress;
        /// <summary>
        /// Turns a position into the geometry model; its ServiceProvider is assigned in
        /// OnContainerLoadFinished.
        /// </summary>
        private RalroTia.Geometry.GeometryModelBaseStrategy m_GeometryModelStrategy = new RalroTia.Geometry.GeometryModelStrategy();
        /// <summary>
        /// Copied onto ArrangementAdditionalProperties of every geometry model this service builds.
        /// </summary>
        private bool m_UseOldArrangement;
        private static readonly PropertyChangedEventArgs m_UseOldArrangementArgs = EventExtensions.CreatePropertyChangedArgs<GeometryService>(o => o.UseOldArrangement);

        #endregion Fields

        #region · Constructors ·

        public GeometryService()
        {
        }

        #endregion Constructors

        #region · Properties ·

        /// <summary>
        /// Returns the full type name, so the service is named after its class.
        /// </summary>
        public string Name
        {
            get { return GetType().FullName; }
        }

        /// <summary>
        /// Raises the notification only when a different reference is assigned. A rebuilt model is
        /// a new object, so it still fires.
        /// </summary>
        public IGeometryModel GeometryModel
        {
            get
            {
                return m_GeometryModel;
            }
            set
            {
                if (m_GeometryModel != value)
                {
                    m_GeometryModel = value;

                    firePropertyChangedEvent(m_GeometryModelArgs);
                }
            }
        }

        /// <summary>
        /// Always returns null. Its name is raised after plan and section are rebuilt, so listeners
        /// learn of new Plan and Section values through this event rather than through their own.
        /// </summary>
        public object Geometry2D
        {
            get { return null; }
        }

        /// <summary>
        /// CreatePlan writes m_Plan directly, so rebuilds do not raise this property's event; only
        /// assignments through this setter do.
        /// </summary>
        public IPlanGeometry Plan
        {
            get
            {
                return m_Plan;
            }
            set
            {
                if (m_Plan != value)
                {
                    m_Plan = value;

                    firePropertyChangedEvent(m_PlanArgs);
                }
            }
        }

        /// <summary>
        /// CreateSection also writes the field directly, so this event fires only for assignments
        /// from outside.
        /// </summary>
        public ISectionGeometry Section
        {
            get
            {
                return m_Section;
            }
            set
            {
                if (m_Section != value)
                {
                    m_Section = value;

                    firePropertyChangedEvent(m_SectionArgs);
                }
            }
        }

        /// <summary>
        /// Create3D and Create3DArrangement cast the stored value to RalroTia.Geometry.Geometry3D,
        /// so anything assigned here has to be that type.
        /// </summary>
        public IGeometry3D Geometry3D
        {
            get
            {
                return m_Geometry3D;
            }
            set
            {
                if (m_Geometry3D != value)
                {
                    m_Geometry3D = value;

                    firePropertyChangedEvent(m_Geometry3DArgs);
                }
            }
        }

        /// <summary>
        /// Each display flag rebuilds only the plan, not the section or the 3D scene, and then
        /// raises Geometry2D.
        /// </summary>
        public bool ShowRailPositionAndDirection
        {
            get { return m_ShowRailPositionAndDirection; }
            set
            {
                if (m_ShowRailPositionAndDirection != value)
                {
                    m_ShowRailPositionAndDirection = value;

                    // Wichtig!
                    // Plan muss neu erzeugt werden, da
                    // Texten und Symbole einzelne Klassen darstellen
                    CreatePlan();
                    // Je nach ShowRailPositionAndDirection == true/false
                    // ergeben sich andere Schienenpositionen

                    firePropertyChangedEvent(m_Geometry2DArgs);
                }
            }
        }

        public bool ShowVirtualOpenings
        {
            get { return m_ShowVirtualOpenings; }
            set
            {
                if (m_ShowVirtualOpenings != value)
                {
                    m_ShowVirtualOpenings = value;

                    // Wichtig!
                    // Plan muss neu erzeugt werden, da
                    // Texten und Symbole einzelne Klassen darstellen
                    CreatePlan();

                    firePropertyChangedEvent(m_Geometry2DArgs);
                }
            }
        }

        public bool ShowU0
        {
            get => this.m_ShowU0;
            set
            {
                if (this.m_ShowU0 != value)
                {
                    this.m_ShowU0 = value;

                    // Wichtig!
                    // Plan muss neu erzeugt werden, da
                    // Texten und Symbole einzelne Klassen darstellen
                    CreatePlan();

                    firePropertyChangedEvent(m_Geometry2DArgs);
                }
            }
        }

        public bool ShowU1Star
        {
            get => this.m_ShowU1Star;
            set
            {
                if (this.m_ShowU1Star != value)
                {
                    this.m_ShowU1Star = value;

                    // Wichtig!
                    // Plan muss neu erzeugt werden, da
                    // Texten und Symbole einzelne Klassen darstellen
                    CreatePlan();

                    firePropertyChangedEvent(m_Geometry2DArgs);
                }
            }
        }

        public bool ShowAnchorPerimeterLines
        {
            get => this.m_ShowAnchorPerimeterLines;
            set
            {
                if (this.m_ShowAnchorPerimeterLines != value)
                {
                    this.m_ShowAnchorPerimeterLines = value;

                    // Wichtig!
                    // Plan muss neu erzeugt werden, da
                    // Texten und Symbole einzelne Klassen darstellen
                    CreatePlan();

                    firePropertyChangedEvent(m_Geometry2DArgs);
                }
            }
        }

        /// <summary>
        /// Handled like the other flags: a fresh plan is built and Geometry2D is raised, while
        /// section and 3D stay untouched.
        /// </summary>
        public bool ShowShearstress
        {
            get => this.m_ShowShearstress;
            set
            {
                if (this.m_ShowShearstress != value)
                {
                    this.m_ShowShearstress = value;

                    CreatePlan();

                    firePropertyChangedEvent(m_Geometry2DArgs);
                }
            }
        }

        /// <summary>
        /// Gibt an, ob die vorherige Anordnung angewendet wird.
        /// </summary>
        public bool UseOldArrangement
        {
            get { return this.m_UseOldArrangement; }
            // A change only raises this property's event. The value reaches a geometry model the
            // next time one is built, for example on the next ModelPropertyChanged.
            set
            {
                if (this.m_UseOldArrangement != value)
                {
                    this.m_UseOldArrangement = value;

                    firePropertyChangedEvent(m_UseOldArrangementArgs);
                }
            }
        }
        #endregion Properties

        #region · Methods ·
        /// <summary>
        /// Diese Methode wird wenn alle Dienste geladen wurden aufgerufen
        /// </summary>
        public void OnContainerLoadFinished(IServiceProvider container)
        {
            // Has to run before any event handler or public Create* method, because those read the
            // service provider and the strategy set here.
            this.m_serviceProvider = container.ThrowIfNull(nameof(container));
            m_viewController = m_serviceProvider.GetService<IViewController>();
            // The view controller is optional; without it Attach is skipped and later rebuilds see
            // no position.
            m_viewController?.Attach(this);

            // The strategy receives the provider before any geometry model is built through it.
            this.m_GeometryModelStrategy.ServiceProvider = this.m_serviceProvider;
            this.m_PerimeterService = m_serviceProvider.GetService<IPerimeterService>();

            // Unlike the view controller, the calculation service is dereferenced directly, so it
            // has to be registered.
            m_CalculationService = m_serviceProvider.GetService<ICalculationService>();
            // From here on, each Cleared or Calculated event rebuilds the plan, the section and
            // the 3D arrangement.
            m_CalculationService.Cleared += CalculationService_Cleared;
            m_CalculationService.Calculated += CalculationService_Calculated;
        }

        public void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every property name falls to the default branch, so any model change triggers a full
            // rebuild.
            switch (e.PropertyName)
            {
                default:
                    // Order matters: plan and section read GeometryModel, and Create3D reads the
                    // slab, column and opening contours from the freshly built m_Plan.
                    CreateGeometryModel();
                    CreatePlan();
                    CreateSection();

                    firePropertyChangedEvent(m_Geometry2DArgs);

                    // Runs after Geometry2D is raised and drops the anchor arrangement, which only
                    // a later calculation event restores.
                    Create3D();
                    break;
            }
        }

        /// <summary>
        /// Results change plan, section and anchor arrangement but not the slab or column bodies,
        /// so neither the geometry model nor Create3D is rerun.
        /// </summary>
        private void CalculationService_Calculated(object sender, EventArgs e)
        {
            CreatePlan();
            CreateSection();

            firePropertyChangedEvent(m_Geometry2DArgs);

            this.Create3DArrangement();
        }

        /// <summary>
        /// Same rebuild as Calculated; whether an arrangement is shown afterwards depends only on
        /// the current Results.
        /// </summary>
        private void CalculationService_Cleared(object sender, EventArgs e)
        {
            CreatePlan();
            CreateSection();

            firePropertyChangedEvent(m_Geometry2DArgs);

            this.Create3DArrangement();
        }

        private void CreateGeometryModel()
        {
            // With no view controller, or a model that is not an IPosition, null is passed to the
            // strategy.
            var geometryModel = this.m_GeometryModelStrategy?.CreateGeometryModel(this.m_viewController?.Model as IPosition);
            if (geometryModel?.ArrangementAdditionalProperties != null)
            {
                // The flag is copied, so later changes to UseOldArrangement apply only after the
                // next rebuild.
                geometryModel.ArrangementAdditionalProperties.UseOldArrangement = this.UseOldArrangement;
            }
            // Goes through the setter so GeometryModel listeners are notified when the reference
            // changes.
            this.GeometryModel = geometryModel;
        }

        private void CreatePlan()
        {
            // A new PlanGeometry is built on every call from the current GeometryModel, with all
            // six display flags.
            var plan = new RalroTia.Geometry.PlanGeometry(this.GeometryModel, this.m_serviceProvider)
            {
                ShowRailPositionAndDirection = this.m_ShowRailPositionAndDirection,
                ShowVirtualOpenings = this.m_ShowVirtualOpenings,
                ShowU0 = this.m_ShowU0,
                ShowU1Star = this.m_ShowU1Star,
                ShowAnchorPerimeterLines = this.m_ShowAnchorPerimeterLines,
                ShowShearstress = this.m_ShowShearstress,
            };
            plan.Create();
            // Assigned to the field, bypassing the Plan setter; callers raise Geometry2D instead.
            this.m_Plan = plan;
        }

        private void CreateSection()
        {
            // Rail placing comes from the view's position and falls back to Bottom when there is
            // none.
            var section = new RalroTia.Geometry.SectionGeometry(this.GeometryModel, this.m_serviceProvider, (this.m_viewController?.Model as IPosition)?.RalroTia.RailPlacing ?? ERailPlacing.Bottom);
            section.Create();
            this.m_Section = section;
        }

        /// <summary>
        /// Fills the shared Geometry3D with the slab, openings and column, and adds subtraction
        /// areas when the slab has two differing thicknesses.
        /// </summary>
        private void Create3D()
        {
            var position = this.m_viewController?.Model as IPosition;
            // Without a position or a model the method returns before any update, so the previous
            // 3D data stays and no event is raised.
            if (position == null || this.GeometryModel == null)
                return;

            var geo3D = this.m_Geometry3D as RalroTia.Geometry.Geometry3D;
            geo3D.SlabContour = this.m_Plan?.Slab?.Contour;
            // Starts from the constant thickness; a stepped slab overrides it below.
            geo3D.SlabHeight = position.Slab.Thickness.Constant[Linear.mm];
            // Reset first so a subtraction area from an earlier stepped slab does not survive a
            // switch to constant thickness.
            geo3D.SlabSubtractionArea = null;
            geo3D.OpeningContours = this.m_Plan?.Slab?.Openings?.Select(n => (IPolygon)n.Contour).ToList();

            if (!position.Slab.Thickness.IsConstant)
            {
                var minStep = 100d;           // Breite eines Flachstahl

                // Thickness1 and Thickness2 may come in either order, so min and max are taken
                // explicitly.
                var minThickness = Math.Min(position.Slab.Thickness.Thickness1[Linear.mm], position.Slab.Thickness.Thickness2[Linear.mm]);
                var maxThickness = Math.Max(position.Slab.Thickness.Thickness1[Linear.mm], position.Slab.Thickness.Thickness2[Linear.mm]);

                // Da die Deckenhöhe mit dem kleinsten Wert der Blöcke beginnt, muss die
                // Deckenhaut nach oben auf den maximale Dicke verschoben werden.
                geo3D.SlabHeight = maxThickness;
                var subFlatSteel = new SubtractionArea3D();
                // Height spans the full maximum thickness, and OffsetZ works out to -minThickness
                // for a bottom step and +minThickness for a top step.
                subFlatSteel.Height = maxThickness;
                // For example, thicknesses of 200 and 300 give SlabHeight 300; a step in the bottom
                // surface gives OffsetZ -300 + 100 = -200, and a step in the top 300 - 100 = 200.
                subFlatSteel.OffsetZ = position.Slab.Thickness.StepSurface == ESlabThicknessSplitStepSurface.Bottom
                    ? -subFlatSteel.Height + (geo3D.SlabHeight - minThickness)
                    : geo3D.SlabHeight - (maxThickness - minThickness);

                // Axis-aligned bounding box of the slab contour. The contour must be non-null and
                // non-empty, because Min and Max throw on an empty sequence.
                var topLeft = new Vector2D();
                var bottomRight = new Vector2D();
                topLeft.X = geo3D.SlabContour.Points.Min(n => n.X);
                topLeft.Y = geo3D.SlabContour.Points.Min(n => n.Y);
                bottomRight.X = geo3D.SlabContour.Points.Max(n => n.X);
                bottomRight.Y = geo3D.SlabContour.Points.Max(n => n.Y);

                // For any Direction other than Horizontal or Vertical no case matches and Contour
                // stays null.
                switch (position.Slab.Thickness.Direction)
                {
                    case ESlabThicknessSplitDirection.Horizontal:
                        // The step line sits at ColumnBounds.Bottom minus DistanceCeiling; for
                        // example, 500 and 200 put it at y = 300.
                        var stepLineY = this.m_GeometryModel.ColumnBounds.Bottom - position.Slab.Thickness.DistanceCeiling[Linear.mm];

                        var contourSteel2 = new Polygon();
                        subFlatSteel.Contour = contourSteel2;

                        if (position.Slab.Thickness.Thickness1[Linear.mm] < position.Slab.Thickness.Thickness2[Linear.mm])
                        {
                            contourSteel2.Points.Add(new Vector2D(topLeft.X - minStep, stepLineY));
                            contourSteel2.Points.Add(new Vector2D(bottomRight.X + minStep, stepLineY));
                            contourSteel2.Points.Add(new Vector2D(bottomRight.X + minStep, bottomRight.Y + minStep));
                            contourSteel2.Points.Add(new Vector2D(topLeft.X - minStep, bottomRight.Y + minStep));
                        }
                        else
                        {
                            contourSteel2.Points.Add(new Vector2D(topLeft.X - minStep, stepLineY));
                            contourSteel2.Points.Add(new Vector2D(topLeft.X - minStep, topLeft.Y - minStep));
                            contourSteel2.Points.Add(new Vector2D(bottomRight.X + minStep, topLeft.Y - minStep));
                            contourSteel2.Points.Add(new Vector2D(bottomRight.X + minStep, stepLineY));
                        }

                        break;
                    case ESlabThicknessSplitDirection.Vertical:
                        // The vertical step line is ColumnBounds.Left plus DistanceCeiling.
                        var stepLineX = this.m_GeometryModel.ColumnBounds.Left + position.Slab.Thickness.DistanceCeiling[Linear.mm];

                        var contourSteel3 = new Polygon();
                        subFlatSteel.Contour = contourSteel3;

                        // If Thickness1 is thinner, the area takes the smaller-x side, from 100
                        // before the box to the step line; otherwise it runs from the step line to
                        // 100 past the largest x.
                        if (position.Slab.Thickness.Thickness1[Linear.mm] < position.Slab.Thickness.Thickness2[Linear.mm])
                        {
                            contourSteel3.Points.Add(new Vector2D(topLeft.X - minStep, topLeft.Y - minStep));
                            contourSteel3.Points.Add(new Vector2D(stepLineX, topLeft.Y - minStep));
                            contourSteel3.Points.Add(new Vector2D(stepLineX, bottomRight.Y + minStep));
                            contourSteel3.Points.Add(new Vector2D(topLeft.X - minStep, bottomRight.Y + minStep));
                        }
                        else
                        {
                            contourSteel3.Points.Add(new Vector2D(stepLineX, topLeft.Y - minStep));
                            contourSteel3.Points.Add(new Vector2D(bottomRight.X + minStep, topLeft.Y - minStep));
                            contourSteel3.Points.Add(new Vector2D(bottomRight.X + minStep, bottomRight.Y + minStep));
                            contourSteel3.Points.Add(new Vector2D(stepLineX, bottomRight.Y + minStep));
                        }

                        break;
                }

                // Thicknesses within 0.1 mm count as equal: no area is attached, although
                // SlabHeight already holds the maximum.
                if (Math.Abs(position.Slab.Thickness.Thickness1[Linear.mm] - position.Slab.Thickness.Thickness2[Linear.mm]) > 0.1)
                    geo3D.SlabSubtractionArea = subFlatSteel;
            }

            // Column values are reset on every run so an earlier step does not linger; the base
            // column height is a fixed 500.
            geo3D.ColumnContour = this.m_Plan?.Column?.Contour;
            geo3D.ColumnHeight = 500d;
            geo3D.ColumnAddHeight = 0;
            geo3D.ColumnSubtractionArea = null;

            // Only a step in the bottom surface raises the slab soffit on one side, so the column is
            // lengthened by the step height and then trimmed on the lower side.
            if (!position.Slab.Thickness.IsConstant && position.Slab.Thickness.StepSurface == ESlabThicknessSplitStepSurface.Bottom
                && (Math.Abs(position.Slab.Thickness.Thickness1[Linear.mm] - position.Slab.Thickness.Thickness2[Linear.mm]) > 0.1))
            {
                var minThickness = Math.Min(position.Slab.Thickness.Thickness1[Linear.mm], position.Slab.Thickness.Thickness2[Linear.mm]);
                var maxThickness = Math.Max(position.Slab.Thickness.Thickness1[Linear.mm], position.Slab.Thickness.Thickness2[Linear.mm]);

                // The column gains the thickness difference; for example, 300 and 200 give 100.
                geo3D.ColumnAddHeight = maxThickness - minThickness;

                // Trimming body of that extra height, starting at OffsetZ 0.
                var subRest = new SubtractionArea3D();
                subRest.Height = geo3D.ColumnAddHeight;
                subRest.OffsetZ = 0;

                var topLeft = new Vector2D();
                var bottomRight = new Vector2D();
                // Bounding box of the column contour, which must be non-null and non-empty for Min
                // and Max.
                topLeft.X = geo3D.ColumnContour.Points.Min(n => n.X);
                topLeft.Y = geo3D.ColumnContour.Points.Min(n => n.Y);
                bottomRight.X = geo3D.ColumnContour.Points.Max(n => n.X);
                bottomRight.Y = geo3D.ColumnContour.Points.Max(n => n.Y);
                var minStep = 100d; // Breite eines Flachstahls
                switch (position.Slab.Thickness.Direction)
                {
                    case ESlabThicknessSplitDirection.Horizontal:
                        var stepLineY = this.m_GeometryModel.ColumnBounds.Bottom - position.Slab.Thickness.DistanceCeiling[Linear.mm];

                        var contourSteel2 = new Polygon();
                        subRest.Contour = contourSteel2;

                        if (position.Slab.Thickness.Thickness1[Linear.mm] < position.Slab.Thickness.Thickness2[Linear.mm])
                        {
                            contourSteel2.Points.Add(new Vector2D(topLeft.X - minStep, stepLineY));
                            contourSteel2.Points.Add(new Vector2D(topLeft.X - minStep, Math.Min(topLeft.Y - minStep, stepLineY - minStep)));
                            contourSteel2.Points.Add(new Vector2D(bottomRight.X + minStep, Math.Min(topLeft.Y - minStep, stepLineY - minStep)));
                            contourSteel2.Points.Add(new Vector2D(bottomRight.X + minStep, stepLineY));
                        }
                        else
                        {
                            // Otherwise it extends toward larger y, at least 100 past the step
                            // line.
                            contourSteel2.Points.Add(new Vector2D(topLeft.X - minStep, stepLineY));
                            contourSteel2.Points.Add(new Vector2D(bottomRight.X + minStep, stepLineY));
                            contourSteel2.Points.Add(new Vector2D(bottomRight.X + minStep, Math.Max(bottomRight.Y + minStep, stepLineY + minStep)));
                            contourSteel2.Points.Add(new Vector2D(topLeft.X - minStep, Math.Max(bottomRight.Y + minStep, stepLineY + minStep)));
                        }

                        break;
                    case ESlabThicknessSplitDirection.Vertical:
                        var stepLineX = this.m_GeometryModel.ColumnBounds.Left + position.Slab.Thickness.DistanceCeiling[Linear.mm];

                        var contourSteel3 = new Polygon();
                        subRest.Contour = contourSteel3;

                        // Here too the trim takes the side opposite the slab's area, the greater-x
                        // side when Thickness1 is thinner. Math.Max and Math.Min keep it at least
                        // 100 wide.
                        if (position.Slab.Thickness.Thickness1[Linear.mm] < position.Slab.Thickness.Thickness2[Linear.mm])
                        {
                            contourSteel3.Points.Add(new Vector2D(stepLineX, topLeft.Y - minStep));
                            contourSteel3.Points.Add(new Vector2D(Math.Max(bottomRight.X + minStep, stepLineX + minStep), topLeft.Y - minStep));
                            contourSteel3.Points.Add(new Vector2D(Math.Max(bottomRight.X + minStep, stepLineX + minStep), bottomRight.Y + minStep));
                            contourSteel3.Points.Add(new Vector2D(stepLineX, bottomRight.Y + minStep));
                        }
                        else
                        {
                            contourSteel3.Points.Add(new Vector2D(Math.Min(topLeft.X - minStep, stepLineX - minStep), topLeft.Y - minStep));
                            contourSteel3.Points.Add(new Vector2D(stepLineX, topLeft.Y - minStep));
                            contourSteel3.Points.Add(new Vector2D(stepLineX, bottomRight.Y + minStep));
                            contourSteel3.Points.Add(new Vector2D(Math.Min(topLeft.X - minStep, stepLineX - minStep), bottomRight.Y + minStep));
                        }

                        break;
                }

                geo3D.ColumnSubtractionArea = subRest;
            }

            // Any arrangement from earlier results is dropped after a model change; only
            // Create3DArrangement sets it again.
            geo3D.Arrangement = null;

            firePropertyChangedEvent(m_Geometry3DArgs);
        }

        /// <summary>
        /// Rebuilds only the anchor arrangement of the shared 3D geometry from the latest
        /// successful results, or clears it.
        /// </summary>
        private void Create3DArrangement()
        {
            var geo3D = this.m_Geometry3D as RalroTia.Geometry.Geometry3D;

            // Results must be ICommonCalculationResults and successful. A missing calculation
            // service, another result type or a failed run all clear the arrangement.
            if (this.m_CalculationService?.Results is ICommonCalculationResults && this.m_CalculationService.Results.IsSuccessful)
            {
                var position = this.m_viewController?.Model as IPosition;
                if (position == null || this.GeometryModel == null)
                {
                    geo3D.Arrangement = null;
                }
                else
                {
                    // A new strategy on each call converts the calculated arrangement for the
                    // current position.
                    var arrangementStrategy = new Arrangement3DStrategy();
                    geo3D.Arrangement = arrangementStrategy.Create((this.m_CalculationService.Results
                        as ICommonCalculationResults).Arrangement, position);
                }
            }
            else
            {
                geo3D.Arrangement = null;
            }

            // Raised in every branch, even when the arrangement was null and stays null.
            firePropertyChangedEvent(m_Geometry3DArgs);
        }

        /// <summary>
        /// Builds a separate model for the given position without storing it or raising events;
        /// UseOldArrangement is copied the same way as for the service's own model.
        /// </summary>
        public IGeometryModel CreateGeometryModel(IPosition position)
        {
            var geometryModel = this.m_GeometryModelStrategy?.CreateGeometryModel(position);
            if (geometryModel?.ArrangementAdditionalProperties != null)
            {
                geometryModel.ArrangementAdditionalProperties.UseOldArrangement = this.UseOldArrangement;
            }
            return geometryModel;
        }

        /// <summary>
        /// Builds a fresh geometry model for the position and leaves the service's own model, plan,
        /// section and 3D state unchanged.
        /// </summary>
        public IInputGraphicGeometry CreateInputGraphicGeometry(IPosition position)
        {
            var strategy = new InputGraphicFactory();
            var geometryModel = this.CreateGeometryModel(position);

            return strategy.CreateGeometry(geometryModel, this.m_serviceProvider);
        }

        public IPlanResultGraphicGeometry CreatePlanResultGraphicGeometry(IPosition position)
        {
            var strategy = new PlanResultGraphicFactory();
            var geometryModel = this.CreateGeometryModel(position);

            return strategy.CreatePlanGeometry(geometryModel, this.m_serviceProvider);
        }

        public ISectionResultGraphicGeometry CreateSectionResultGraphicGeometry(IPosition position)
        {
            var strategy = new SectionResultGraphicFactory();
            var geometryModel = this.CreateGeometryModel(position);

            // position must not be null here, since RailPlacing is read from it without a
            // fallback.
            return strategy.CreateSectionGeometry(geometryModel, this.m_serviceProvider, position.RalroTia.RailPlacing);
        }

        public IPlanGeometry CreatePlanGeometry(IPosition position)
        {
            // Only two of the six display flags are copied; the U0, U1Star, perimeter-line and
            // shear-stress flags keep PlanGeometry's initial values.
            var geometry = new RalroTia.Geometry.PlanGeometry(this.CreateGeometryModel(position), this.m_serviceProvider)
            {
                ShowRailPositionAndDirection = this.m_ShowRailPositionAndDirection,
                ShowVirtualOpenings = this.m_ShowVirtualOpenings
            };
            geometry.Create();
            return geometry;
        }

        public ISectionGeometry CreateSectionGeometry(IPosition position)
        {
            // Unlike CreateSection, there is no Bottom fallback here, so position must be
            // non-null.
            var geometry = new RalroTia.Geometry.SectionGeometry(this.CreateGeometryModel(position), this.m_serviceProvider, position.RalroTia.RailPlacing);
            geometry.Create();
            return geometry;
        }

        #endregion Methods
    }
}
