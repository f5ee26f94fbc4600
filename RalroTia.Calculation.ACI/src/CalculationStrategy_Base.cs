/*
 * Runs a punching shear check of a slab around a rectangular or circular column, in N, mm and MPa,
 * and reports the outcome as ACI318Results labelled ACI 318-19. Start drives the run: Init reads
 * loads, concrete strength and precompression from the position, builds the critical perimeter and
 * its section values, lists the allowed stud diameters, and makes geometry-model variants
 * (internal, X edge, Y edge, corner, re-entrant corner), each with its own perimeter factory. The
 * derived class's Calculation then uses the protected helpers for concrete and stud capacities,
 * shear stresses on the critical and outer perimeters and the outer-perimeter search, which may
 * switch m_GeometryModel and arrangementFactoryStrategy to the variant giving the shortest
 * perimeter. The factories call back into Check_Arrangement_sufficient to judge stud layouts, and
 * that check overwrites the shared stud fields that ApplyResults finally copies into the result
 * model.
 */
using FentaVan.Extensions;
using SellaVia.Math;
using SellaVia.Measurement;
using RalroTia.Contracts;
using RalroTia.Contracts.Results;
using RalroTia.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

namespace RalroTia.Calculation.ACI
{
    /// <summary>
    /// Base for the ACI punching strategies; a derived class supplies Calculation and relies on
    /// Start having run Init, so every protected field below reflects the current position. All
    /// intermediate values live in fields that each Start overwrites, so they describe one position
    /// only until the next Start.
    /// </summary>
    internal abstract class CalculationStrategy_Base : ICalculationStrategy
    {
        /// <summary>
        /// The services are optional: with a null container or an unregistered service the field
        /// stays null, and the ?. calls that use it later yield null instead of throwing.
        /// </summary>
        protected IServiceProvider m_ServiceProvider;
        protected IGeometryService m_GeometryService =
            null;
        protected IPerimeterService m_PerimeterService =
            null;
        protected IArrangementService m_ArrangementService =
            null;
        protected IValueProviderService m_ValueProviderService =
            null;

        /// <summary>
        /// m_GeometryModel starts as the model built from the position, but GetMin_u_out can
        /// replace it with one of the variant models below; m_GeometryModel_Original is the clone
        /// taken before any such swap.
        /// </summary>
        protected IGeometryModel m_GeometryModel;
        protected IGeometryModel m_GeometryModel_Original;
        protected IGeometryModel m_GeometryModel_Internal = null;
        protected IGeometryModel m_GeometryModel_EdgeX = null;
        protected IGeometryModel m_GeometryModel_EdgeY = null;
        protected IGeometryModel m_GeometryModel_Corner = null;
        protected IGeometryModel m_GeometryModel_ReentrantCorner = null;

        /// <summary>
        /// One perimeter factory per non-null variant model; a null factory means that variant is
        /// left out of the search for the shortest outer perimeter.
        /// </summary>
        protected PerimeterFactoryPerGeometryModel m_PerimeterFactory_Internal = null;
        protected PerimeterFactoryPerGeometryModel m_PerimeterFactory_EdgeX = null;
        protected PerimeterFactoryPerGeometryModel m_PerimeterFactory_EdgeY = null;
        protected PerimeterFactoryPerGeometryModel m_PerimeterFactory_Corner = null;
        protected PerimeterFactoryPerGeometryModel m_PerimeterFactory_ReentrantCorner = null;

        /// <summary>
        /// Holds the last error recorded during the run; later steps overwrite earlier ones, and
        /// ApplyResults marks the result successful only while it is None.
        /// </summary>
        protected EErrorID ErrorID = EErrorID.None;

        /// <summary>
        /// h and d are in mm; d is taken from the model's dm value in Init.
        /// </summary>
        protected double h;
        protected double d;
        protected double fc_; //[MPa] (N/mm²)
        protected double Vu; //[N]
        protected double Mx; //[N/mm]
        protected double My; //[N/mm]

        /// <summary>
        /// vu is the governing shear stress on the critical perimeter; Calculate_vmax and
        /// Check_Arrangement_sufficient read it, so it must be set before they run.
        /// </summary>
        protected double vu; //[MPa] (N/mm²)
        protected double vu_out; //[MPa] (N/mm²)
        protected double vc; //[MPa] (N/mm²)
        protected double vc_017; //[MPa] (N/mm²)
        protected double vc_0083; //[MPa] (N/mm²)
        protected double vc_033; //[MPa] (N/mm²)
        protected double vc_029; //[MPa] (N/mm²)

        /// <summary>
        /// Concrete share used once studs are needed, with its three candidates kept for the
        /// report.
        /// </summary>
        protected double vcs; //[MPa] (N/mm²)
        protected double vcs_025; //[MPa] (N/mm²)
        protected double vcs_017; //[MPa] (N/mm²)
        protected double vcs_0083; //[MPa] (N/mm²)

        protected double vs; //[MPa] (N/mm²)
        protected double vc_out; //[MPa] (N/mm²)
        protected double vn; //[MPa] (N/mm²)
        protected double vmax; //[MPa] (N/mm²)
        protected double fpc; //[MPa] (N/mm²)
        protected double Vp; //[N]
        protected double ax, ay; //[mm]
        /// <summary>
        /// b0 is the length of the critical perimeter u_crit, set in Init; u_out_prov and u_out
        /// hold the outer perimeter found later.
        /// </summary>
        protected double b0; //[mm]
        protected IPerimeter u_crit;

        protected double u_out_prov = 0;
        protected IPerimeter u_out;

        /// <summary>
        /// lambda is fixed at 1, lambda_s depends on d, beta is the column side ratio and alpha_s
        /// depends on the column location; all are set in Init.
        /// </summary>
        protected double lambda;
        protected double lambda_s;
        protected double beta;
        protected double alpha_s;

        protected double phi;

        /// <summary>
        /// Copied unchanged into the results by ApplyResults; Init does not reset it.
        /// </summary>
        protected bool shearreinforcement_necessary = false;
        protected double maxRailSpacing = 0.0;
        protected double railHeight = 0;
        /// <summary>
        /// Candidate stud diameters in mm, rebuilt by Init from the position and the slab
        /// thickness; this same list instance is handed to every perimeter factory.
        /// </summary>
        protected List<int> anchorDiameters = new List<int>();
        /// <summary>
        /// Stud data keyed by diameter; Init clears it before adding the four entries, because
        /// Dictionary.Add throws on a key that already exists.
        /// </summary>
        protected Dictionary<int, StudProperties> studProperties = new Dictionary<int, StudProperties>();
        protected double minStudClearance;
        /// <summary>
        /// Yield strength in MPa used for vs and for the minimum Av/s.
        /// </summary>
        protected double fyt = 500.0;
        int solutionFoundAtPeripheralLine = 0;
        /// <summary>
        /// Number of stud lines behind the outer perimeter, set by either Calculation_u_out
        /// overload.
        /// </summary>
        protected int min_Stud_count_from_uout = 0;
        /// <summary>
        /// Distance used to place the outer perimeter; both Calculation_u_out overloads add 0.5·d
        /// for the perimeter search and remove it again at the end.
        /// </summary>
        protected double ls = 0;
        /// <summary>
        /// area_studs, s, vs, min_Av_Div_s and Av_Div_s are overwritten by every call of
        /// Check_Arrangement_sufficient, so ApplyResults reports the values of the last arrangement
        /// checked.
        /// </summary>
        protected double area_studs = 0;
        protected double s = 0;
        protected double min_Av_Div_s;




        protected double Av_Div_s;
        /// <summary>
        /// Either 0.50 or 0.67, chosen in Calculate_vmax.
        /// </summary>
        protected double vmax_Factor;
        /// <summary>
        /// Chosen stud layout; Clear resets it, and ApplyResults fills the stud and outer-perimeter
        /// results only when it is not null.
        /// </summary>
        protected IArrangement Arrangement = null;
        /// <summary>
        /// Active arrangement strategy: picked by column location in Init, then switched by
        /// GetMin_u_out to the variant with the shortest outer perimeter.
        /// </summary>
        protected ArrangementFactoryStrategy_Base arrangementFactoryStrategy = null;

        // Für die Beschreibung des Volleffektes
        protected CentreOfGravity perimeter_centroid_crit = null;
        /// <summary>
        /// The _0 centroid is the negated centroid, used to move the column moments onto the
        /// perimeter centroid; the _12 centroid is the centroid expressed in the principal axes.
        /// </summary>
        protected CentreOfGravity perimeter_centroid_crit_0 = null;
        CentreOfGravity perimeter_centroid_crit_12 = null;
        double Ix_crit;
        double Iy_crit;
        double Ixy_crit;
        /// <summary>
        /// Principal second moments of the critical perimeter, computed with d in
        /// Calculation_I_crit and used as Ix and Iy in the stress calculation.
        /// </summary>
        protected double I1_crit;
        protected double I2_crit;
        double theta_crit_DEG;
        protected double theta1_crit_DEG;
        /// <summary>
        /// Bounds of the critical perimeter in its principal-axis frame; Width and Height become
        /// lx_crit and ly_crit.
        /// </summary>
        protected Rect bounds_crit = new Rect();
        protected double Mux_crit;
        protected double Muy_crit;
        protected double Mu1_crit;
        protected double Mu2_crit;
        protected double lx_crit;
        protected double ly_crit;
        protected double gamma_vx_crit;
        protected double gamma_vy_crit;

        protected CentreOfGravity perimeter_centroid_out = null;
        protected CentreOfGravity perimeter_centroid_out_0 = null;
        CentreOfGravity perimeter_centroid_out_12 = null;
        double Ix_out;
        double Iy_out;
        double Ixy_out;
        double theta_out_DEG;
        double theta1_out_DEG;
        double I1_out;
        double I2_out;
        protected Rect bounds_out = new Rect();
        protected double Mux_out;
        protected double Muy_out;
        protected double Mu1_out;
        protected double Mu2_out;
        protected double lx_out;
        protected double ly_out;
        protected double gamma_vx_out;
        protected double gamma_vy_out;
        /// <summary>
        /// LaTeX of the gamma formula actually used, set together with each gamma value so the
        /// report shows the branch that was taken.
        /// </summary>
        protected string gamma_vx_LaTeXFormula_crit = string.Empty;
        protected string gamma_vy_LaTeXFormula_crit = string.Empty;
        protected string gamma_vx_LaTeXFormula_out = string.Empty;
        protected string gamma_vy_LaTeXFormula_out = string.Empty;

        /// <summary>
        /// Point-wise stress results; the outer one is built only when Calculation_vu_out is called
        /// with true.
        /// </summary>
        ACI318ShearstressResults shearstressResults_crit = null;
        ACI318ShearstressResults shearstressResults_out = null;

        /// <summary>
        /// True only when the clamped precompression fpc exceeds 0.001 MPa; it selects the formula
        /// set in Calculate_vc.
        /// </summary>
        protected bool IsCalculationWithPreCompression = false;

        public CalculationStrategy_Base(IServiceProvider container)
        {
            m_ServiceProvider = container;
            m_GeometryService =
                m_ServiceProvider?.GetService<IGeometryService>();
            m_PerimeterService =
                m_ServiceProvider?.GetService<IPerimeterService>();
            m_ArrangementService =
                m_ServiceProvider?.GetService<IArrangementService>();
            m_ValueProviderService =
                m_ServiceProvider?.GetService<IValueProviderService>();
        }

        /// <summary>
        /// Runs the actual check in the derived class; ApplyResults then reports vu, vc, vmax,
        /// Arrangement and the stud fields as this method leaves them.
        /// </summary>
        public abstract void Calculation();

        /// <summary>
        /// ErgebnisModel
        /// </summary>
        public IResults Results { get; protected set; }

        /// <summary>
        /// Resets only the outcome fields; the intermediate values stay from the previous run until
        /// Init recalculates them.
        /// </summary>
        public void Clear()
        {
            Arrangement = null;
            ErrorID = EErrorID.None;
            Results = null;
        }

        /// <summary>
        /// Only rectangular or circular columns at an internal, edge, corner or
        /// re-entrant corner location are calculated. For any other case Results stays null,
        /// because Init has already called Clear.
        /// </summary>
        public void Start(IPosition position)
        {
            // Init runs before the shape and location check, so the fields are refreshed for every
            // position even when no calculation follows.
            Init(position);
            if ((m_GeometryModel.ColumnType == EColumnShape.Rectangular) ||
                (m_GeometryModel.ColumnType == EColumnShape.Circular))
            {
                if ((m_GeometryModel.EdgeType == EColumnLocation.Internal) ||
                    (m_GeometryModel.EdgeType == EColumnLocation.Edge) ||
                    (m_GeometryModel.EdgeType == EColumnLocation.Corner) ||
                    (m_GeometryModel.EdgeType == EColumnLocation.ReentrantCorner))
                {
                    Calculation();
                    ApplyResults(position);
                }
            }
        }


        /// <summary>
        /// Prepares every input for Calculation in a fixed order: loads and material,
        /// precompression, depths, factors, the critical perimeter and its section values, stud
        /// diameters, then variant models, factories and the starting strategy. Later steps need
        /// earlier ones, e.g. ax, ay and the perimeter properties need d, and the factories need
        /// the diameter list.
        /// </summary>
        private void Init(IPosition position)
        {
            Clear();
            // Both collections are refilled below, so they are emptied first so that nothing from
            // the previous position remains.
            anchorDiameters.Clear();
            studProperties.Clear();
            m_GeometryModel = m_GeometryService?.CreateGeometryModel(position);
            // Set on the main model before InitGeometryModels clones it, so every variant inherits
            // this setting.
            m_GeometryModel.ArrangementAdditionalProperties.IsRailsToEdgeAllowed = false;
            // fc_ must be known before the precompression cap below can lower it.
            SetConcreteValues(position);

            // Loads are read in N and N·mm through the unit indexers.
            Vu = position.Loading.ShearLoad[Pointload.N];
            Mx = position.Loading.MomentHorizontal[PointMoment.Nmm];
            My = position.Loading.MomentVertical[PointMoment.Nmm];

            Vp = position.Slab.PreCompression.PreCompressionV[Pointload.N];
            // Split precompression uses the mean of both directions, e.g. 1.2 and 2.0 MPa give fpc
            // = 1.6 MPa.
            if (position.Slab.PreCompression.IsSplitted)
            {
                fpc = (position.Slab.PreCompression.PreCompressionX[Distributedload.N_mm2]
                        + position.Slab.PreCompression.PreCompressionY[Distributedload.N_mm2]) / 2.0;
            }
            else
            {
                fpc = position.Slab.PreCompression.PreCompression[Distributedload.N_mm2];
            }


            // Any non-zero fpc is clamped: below 0.9 MPa, negative values included, it is dropped
            // to 0, and above 3.5 MPa it is capped at 3.5.
            if (Math.Abs(fpc) > 0.001)
            {
                if ((fpc < 0.9))
                {
                    fpc = 0;
                }
                else if (fpc > 3.5)
                {
                    fpc = 3.5;
                }


                // With usable precompression √fc_ is capped at 5.8, i.e. fc_ at 33.64 MPa; for fc_
                // = 40, √40 ≈ 6.32, so fc_ becomes 33.64.
                if ((Math.Abs(fpc) > 0.001) && (Math.Sqrt(fc_) > 5.8))
                {
                    fc_ = Math.Pow(5.8, 2);
                }
            }

            IsCalculationWithPreCompression = fpc > 0.001;


            if (m_GeometryModel != null)
            {
                // d comes from dm and is used from here on; ax, ay and the section moments below
                // depend on it.
                d = m_GeometryModel.dm;
                h = m_GeometryModel.h;
            } 
            Calculate_aX();
            Calculate_aY();

            // Ratio of the long to the short column side, e.g. 400 × 200 mm gives 2; equal bounds,
            // as for a circular column, give 1.
            beta = Math.Max(m_GeometryModel.ColumnBounds.Width, m_GeometryModel.ColumnBounds.Height)
                    / Math.Min(m_GeometryModel.ColumnBounds.Width, m_GeometryModel.ColumnBounds.Height);

            lambda = 1;
            // Size factor capped at 1: d = 254 mm gives exactly 1, d = 500 mm gives √(2/2.968) ≈
            // 0.82.
            lambda_s = Math.Min(1, Math.Sqrt(2 / (1 + d / 254.0)));
            alpha_s = getAlpa_s();
            // Reduction factor applied to every capacity before it is compared with vu or vu_out.
            phi = 0.75;

            #region Umfangslängen, Stahleinlagen, Profillängen
            // Umfangslänge
            IPerimeter perimeter = Get_b0(true);
            // u_crit keeps the perimeter for the stress calculation; if it is null, b0 keeps its
            // previous value.
            u_crit = perimeter;
            if (perimeter != null)
            {
                b0 = perimeter.length;
            }
            // Centroid, principal moments and rotated bounds of u_crit, needed later by
            // Calculation_vu_crit and ApplyResults.
            Calculation_I_crit(perimeter);

            double diameter = position.RalroTia.RalrotiaStudDiameter[Linear.mm];
            // A diameter below 1 mm means none was chosen, so all four stock sizes are offered;
            // otherwise only the given size, truncated to an integer.
            if (diameter < 1)
            {
                anchorDiameters.Add(12);
                anchorDiameters.Add(16);
                anchorDiameters.Add(20);
                anchorDiameters.Add(24);
            }
            else
            {
                anchorDiameters.Add((int)diameter);
            }

            // Sizes that need a thicker slab are removed: 24 needs h ≥ 410 mm, 20 needs 180 mm, 16
            // and 12 need 140 mm; h = 200 mm with automatic choice leaves 12, 16 and 20.
            if (anchorDiameters.Contains(24) && h < 409.999)
            {
                anchorDiameters.Remove(24);
            }
            if (anchorDiameters.Contains(20) && h < 179.999)
            {
                anchorDiameters.Remove(20);
            }
            if (anchorDiameters.Contains(16) && h < 139.999)
            {
                anchorDiameters.Remove(16);
            }
            if (anchorDiameters.Contains(12) && h < 139.999)
            {
                anchorDiameters.Remove(12);
            }
            // If no size is left the error is recorded, but 12 is still added so later code always
            // has at least one diameter.
            if (anchorDiameters.Count == 0)
            {
                ErrorID = EErrorID.ACI318_NoAnchordiameterAvailable;
                anchorDiameters.Add(12);
            };

            // The second argument is the bar area π·d²/4, e.g. 113.1 mm² for 12 mm; the other
            // arguments are passed as given.
            studProperties.Add(12, new StudProperties(12, 12.0 * 12.0 * Math.PI / 4.0, 38, 100, 0.946, 2.40));
            studProperties.Add(16, new StudProperties(16, 16.0 * 16.0 * Math.PI / 4.0, 50, 100, 1.682, 2.85));
            studProperties.Add(20, new StudProperties(20, 20.0 * 20.0 * Math.PI / 4.0, 63, 140, 2.629, 3.59));
            studProperties.Add(24, new StudProperties(24, 24.0 * 24.0 * Math.PI / 4.0, 76, 370, 3.786, 4.40));
            #endregion

            // The limit is 600 mm or the slab thickness, whichever is smaller, so h = 250 gives
            // 250.
            maxRailSpacing = Calculate_maxRailSpacing();
            // h minus co and cu, rounded to an integer.
            railHeight = MathPlus.Round<int>(m_GeometryModel.h - m_GeometryModel.co - m_GeometryModel.cu);

            // Fixed values, reset for each position.
            minStudClearance = 50;
            solutionFoundAtPeripheralLine = 0;

            // Order matters: the factories are built from the variant models, and the starting
            // strategy is taken from one of the factories.
            InitGeometryModels();
            InitPerimeterFactory();
            InitArrangementFactoryStrategy();
        }

        private void InitGeometryModels()
        {
            // Clone of the unchanged model, kept because GetMin_u_out may later swap
            // m_GeometryModel for a variant.
            m_GeometryModel_Original = (IGeometryModel)m_GeometryModel.Clone();

            // Reset first, so variants from a previous position never survive when the new
            // location does not need them.
            m_GeometryModel_Internal = null;
            m_GeometryModel_EdgeX = null;
            m_GeometryModel_EdgeY = null;
            m_GeometryModel_Corner = null;
            m_GeometryModel_ReentrantCorner = null;

            // Edge and corner locations get all four plain variants so the outer-perimeter search
            // can compare them; each SetGeometryModel method leaves its variant null when the
            // edges it needs are missing.
            switch (m_GeometryModel.EdgeType)
            {
                case EColumnLocation.Internal:
                    SetGeometryModel_Internal();
                    break;
                case EColumnLocation.Edge:
                case EColumnLocation.Corner:
                    SetGeometryModel_Internal();
                    SetGeometryModel_EdgeX();
                    SetGeometryModel_EdgeY();
                    SetGeometryModel_Corner();
                    break;
                case EColumnLocation.ReentrantCorner:
                    SetGeometryModel_Internal();
                    SetGeometryModel_ReentrantCorner();
                    break;
            }
        }

        private void SetGeometryModel_Internal()
        {
            // The internal variant removes both edges from the model and from its inner perimeter
            // properties, so the perimeter runs all around the column.
            m_GeometryModel_Internal = (IGeometryModel)m_GeometryModel.Clone();

            m_GeometryModel_Internal.EdgeType = EColumnLocation.Internal;
            m_GeometryModel_Internal.EdgeTypeForArrangement = EColumnLocation.Internal;
            m_GeometryModel_Internal.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Internal;

            m_GeometryModel_Internal.EdgeX = null;
            m_GeometryModel_Internal.EdgeY = null;
            m_GeometryModel_Internal.InnerPerimeterAdditionalProperties.EdgeX = null;
            m_GeometryModel_Internal.InnerPerimeterAdditionalProperties.EdgeY = null;
        }

        private void SetGeometryModel_EdgeX()
        {
            // Without an X edge there is no X-edge variant; otherwise the clone keeps EdgeX and
            // drops EdgeY.
            if (m_GeometryModel.EdgeX == null)
            {
                m_GeometryModel_EdgeX = null;
                return;
            }
            m_GeometryModel_EdgeX = (IGeometryModel)m_GeometryModel.Clone();

            m_GeometryModel_EdgeX.EdgeType = EColumnLocation.Edge;
            m_GeometryModel_EdgeX.EdgeTypeForArrangement = EColumnLocation.Edge;
            m_GeometryModel_EdgeX.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Edge;

            m_GeometryModel_EdgeX.EdgeY = null;
            m_GeometryModel_EdgeX.InnerPerimeterAdditionalProperties.EdgeX = m_GeometryModel_EdgeX.EdgeX;
            m_GeometryModel_EdgeX.InnerPerimeterAdditionalProperties.EdgeY = null;
        }

        /// <summary>
        /// The Y-edge variant is labelled Edge like the X-edge variant but keeps only its EdgeY.
        /// </summary>
        private void SetGeometryModel_EdgeY()
        {
            if (m_GeometryModel.EdgeY == null)
            {
                m_GeometryModel_EdgeY = null;
                return;
            }
            m_GeometryModel_EdgeY = (IGeometryModel)m_GeometryModel.Clone();

            m_GeometryModel_EdgeY.EdgeType = EColumnLocation.Edge;
            m_GeometryModel_EdgeY.EdgeTypeForArrangement = EColumnLocation.Edge;
            m_GeometryModel_EdgeY.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Edge;

            m_GeometryModel_EdgeY.EdgeX = null;
            m_GeometryModel_EdgeY.InnerPerimeterAdditionalProperties.EdgeX = null;
            m_GeometryModel_EdgeY.InnerPerimeterAdditionalProperties.EdgeY = m_GeometryModel_EdgeY.EdgeY;
        }

        private void SetGeometryModel_Corner()
        {
            // Needs both edges; the clone keeps EdgeX and EdgeY and only relabels the location.
            if ((m_GeometryModel.EdgeX == null) ||
                (m_GeometryModel.EdgeY == null))
            {
                m_GeometryModel_Corner = null;
                return;
            }
            m_GeometryModel_Corner = (IGeometryModel)m_GeometryModel.Clone();

            m_GeometryModel_Corner.EdgeType = EColumnLocation.Corner;
            m_GeometryModel_Corner.EdgeTypeForArrangement = EColumnLocation.Corner;
            m_GeometryModel_Corner.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Corner;
        }

        private void SetGeometryModel_ReentrantCorner()
        {
            // Only a re-entrant corner location yields this variant, which is a relabelled clone.
            if (m_GeometryModel.EdgeType != EColumnLocation.ReentrantCorner)
            {
                m_GeometryModel_ReentrantCorner = null;
                return;
            }
            m_GeometryModel_ReentrantCorner = (IGeometryModel)m_GeometryModel.Clone();

            m_GeometryModel_ReentrantCorner.EdgeType = EColumnLocation.ReentrantCorner;
            m_GeometryModel_ReentrantCorner.EdgeTypeForArrangement = EColumnLocation.ReentrantCorner;
            m_GeometryModel_ReentrantCorner.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.ReentrantCorner;
        }

        private void InitPerimeterFactory()
        {
            // Every factory gets this instance's Check_Arrangement_sufficient as callback, plus
            // the shared diameter list and stud data, so each stud check works on this class's
            // current fields.
            m_PerimeterFactory_Internal = m_GeometryModel_Internal == null ? null :
                new PerimeterFactoryPerGeometryModel(m_ServiceProvider,
                                                    m_GeometryModel_Internal,
                                                    Check_Arrangement_sufficient,
                                                    anchorDiameters,
                                                    studProperties);
            m_PerimeterFactory_EdgeX = m_GeometryModel_EdgeX == null ? null :
                new PerimeterFactoryPerGeometryModel(m_ServiceProvider,
                                                    m_GeometryModel_EdgeX,
                                                    Check_Arrangement_sufficient,
                                                    anchorDiameters,
                                                    studProperties);
            m_PerimeterFactory_EdgeY = m_GeometryModel_EdgeY == null ? null :
                new PerimeterFactoryPerGeometryModel(m_ServiceProvider,
                                                    m_GeometryModel_EdgeY,
                                                    Check_Arrangement_sufficient,
                                                    anchorDiameters,
                                                    studProperties);
            m_PerimeterFactory_Corner = m_GeometryModel_Corner == null ? null :
                new PerimeterFactoryPerGeometryModel(m_ServiceProvider,
                                                    m_GeometryModel_Corner,
                                                    Check_Arrangement_sufficient,
                                                    anchorDiameters,
                                                    studProperties);
            m_PerimeterFactory_ReentrantCorner = m_GeometryModel_ReentrantCorner == null ? null :
                new PerimeterFactoryPerGeometryModel(m_ServiceProvider,
                                                    m_GeometryModel_ReentrantCorner,
                                                    Check_Arrangement_sufficient,
                                                    anchorDiameters,
                                                    studProperties);
        }

        /// <summary>
        /// The starting strategy follows the actual column location. For Edge with no EdgeX edge,
        /// the EdgeY factory is used instead, which requires SetGeometryModel_EdgeY to have
        /// produced a model.
        /// </summary>
        private void InitArrangementFactoryStrategy()
        {
            switch (m_GeometryModel.EdgeType)
            {
                case EColumnLocation.Internal:
                    arrangementFactoryStrategy = m_PerimeterFactory_Internal.ArrangementFactoryStrategy;
                    break;
                case EColumnLocation.Edge:
                    if (m_GeometryModel.EdgeX != null)
                    {
                        arrangementFactoryStrategy = m_PerimeterFactory_EdgeX.ArrangementFactoryStrategy;
                        break;
                    }
                    arrangementFactoryStrategy = m_PerimeterFactory_EdgeY.ArrangementFactoryStrategy;
                    break;
                case EColumnLocation.Corner:
                    // The corner factory exists only when both EdgeX and EdgeY are set.
                    arrangementFactoryStrategy = m_PerimeterFactory_Corner.ArrangementFactoryStrategy;
                    break;
                case EColumnLocation.ReentrantCorner:
                    arrangementFactoryStrategy = m_PerimeterFactory_ReentrantCorner.ArrangementFactoryStrategy;
                    break;
            }
        }

        /// <summary>
        /// Reads fc_ in MPa from the concrete grade text: a grade written as C, number, slash,
        /// number gives its first number; anything else is parsed as a plain number.
        /// </summary>
        protected virtual void SetConcreteValues(IPosition position)
        {
            fc_ = 0;
            // Spaces are allowed around the slash, but each number must have exactly two digits;
            // "C30/37" gives 30 and "C 25 / 30" gives 25.
            string pattern = "C *(\\d{2}) *\\/ *(\\d{2})";
            Match matchResult = Regex.Match(position.Slab.ConcreteGrade, pattern);

            if (matchResult.Success)
            {
                fc_ = Convert.ToDouble(matchResult.Groups[1].Value);
                return;
            }

            // If parsing also fails, TryParse leaves fc_ at 0.
            double.TryParse(position.Slab.ConcreteGrade, out fc_);
        }

        /// <summary>
        /// α_s berechnen lt. [ACI318 Text 22.6.9.1 3]
        /// </summary>
        private double getAlpa_s()
        {
            // alpha_s is 40 for internal and re-entrant corner columns, 30 for edges and 20 for
            // corners. Other locations also fall back to 20.
            switch (m_GeometryModel.EdgeType)
            {
                case EColumnLocation.Internal:
                    return 40;
                case EColumnLocation.Edge:
                    return 30;
                case EColumnLocation.Corner:
                    return 20;
                case EColumnLocation.ReentrantCorner:
                    return 40;
                default:
                    return 20;
            }
        }

        private void Calculation_I_crit(IPerimeter perimeter)
        {
            // Section values of a perimeter with d passed to each moment calculation: centroid,
            // Ix, Iy and Ixy about it, the principal angle, I1 and I2, and bounds in the rotated
            // frame; Calculation_I_out repeats these steps for the outer perimeter.
            GeometricalMomentAndCentroidStrategy geometryMomentStrategy = new GeometricalMomentAndCentroidStrategy();
            perimeter_centroid_crit = geometryMomentStrategy.Calculation_Centroid(perimeter);
            // Negated centroid, used by the stress methods as the lever arm that moves Vu to the
            // centroid.
            perimeter_centroid_crit_0 = new CentreOfGravity(-perimeter_centroid_crit.ex, -perimeter_centroid_crit.ey);
            Ix_crit = geometryMomentStrategy.Calculation_Ix(perimeter, perimeter_centroid_crit, d);
            Iy_crit = geometryMomentStrategy.Calculation_Iy(perimeter, perimeter_centroid_crit, d);
            Ixy_crit = geometryMomentStrategy.Calculation_Ixy(perimeter, perimeter_centroid_crit, d);
            theta_crit_DEG = geometryMomentStrategy.Calculation_Theta_DEG(Ix_crit, Iy_crit, Ixy_crit);
            theta1_crit_DEG = geometryMomentStrategy.Calculation_Theta1_DEG(Ix_crit, Iy_crit, Ixy_crit);

            // Centroid coordinates turned by theta into the principal frame, reported as e1 and
            // e2.
            perimeter_centroid_crit_12 = geometryMomentStrategy.Calculation_Centroid(perimeter_centroid_crit, theta_crit_DEG);

            I1_crit = geometryMomentStrategy.Calculation_I1(Ix_crit, Iy_crit, Ixy_crit);
            I2_crit = geometryMomentStrategy.Calculation_I2(Ix_crit, Iy_crit, Ixy_crit);
            bounds_crit = geometryMomentStrategy.Calculation_Bounds(perimeter, theta_crit_DEG);
        }

        private void Calculation_I_out(IPerimeter perimeter)
        {
            // Same steps as Calculation_I_crit, writing the _out fields used by Calculation_vu_out
            // and ApplyResults.
            GeometricalMomentAndCentroidStrategy geometryMomentStrategy = new GeometricalMomentAndCentroidStrategy();
            perimeter_centroid_out = geometryMomentStrategy.Calculation_Centroid(perimeter);
            perimeter_centroid_out_0 = new CentreOfGravity(-perimeter_centroid_out.ex, -perimeter_centroid_out.ey);
            Ix_out = geometryMomentStrategy.Calculation_Ix(perimeter, perimeter_centroid_out, d);
            Iy_out = geometryMomentStrategy.Calculation_Iy(perimeter, perimeter_centroid_out, d);
            Ixy_out = geometryMomentStrategy.Calculation_Ixy(perimeter, perimeter_centroid_out, d);
            theta_out_DEG = geometryMomentStrategy.Calculation_Theta_DEG(Ix_out, Iy_out, Ixy_out);
            theta1_out_DEG = geometryMomentStrategy.Calculation_Theta1_DEG(Ix_out, Iy_out, Ixy_out);

            perimeter_centroid_out_12 = geometryMomentStrategy.Calculation_Centroid(perimeter_centroid_out, theta_out_DEG);

            I1_out = geometryMomentStrategy.Calculation_I1(Ix_out, Iy_out, Ixy_out);
            I2_out = geometryMomentStrategy.Calculation_I2(Ix_out, Iy_out, Ixy_out);
            bounds_out = geometryMomentStrategy.Calculation_Bounds(perimeter, theta_out_DEG);
        }

        private void Calculate_aX()
        {
            // Width plus d for internal and re-entrant corner columns, or for edge and corner
            // columns without EdgeY; with EdgeY the part beyond d/2 is limited by EdgeY.r, e.g.
            // width 400, d 200 and r 50 give 400 + 100 + 50 = 550, while r = 300 gives 600.
            if (m_GeometryModel.EdgeType == EColumnLocation.Edge || m_GeometryModel.EdgeType == EColumnLocation.Corner)
            {
                if (m_GeometryModel.EdgeY != null)
                {
                    ax = m_GeometryModel.ColumnBounds.Width + d / 2.0 + Math.Min(d / 2.0, m_GeometryModel.EdgeY.r);
                }
                else
                {
                    ax = m_GeometryModel.ColumnBounds.Width + d;
                }
            }
            else
            {
                ax = m_GeometryModel.ColumnBounds.Width + d;
            }
        }

        private void Calculate_aY()
        {
            // Mirror of Calculate_aX for the height, limited by EdgeX.r instead.
            if (m_GeometryModel.EdgeType == EColumnLocation.Edge || m_GeometryModel.EdgeType == EColumnLocation.Corner)
            {
                if (m_GeometryModel.EdgeX != null)
                {
                    ay = m_GeometryModel.ColumnBounds.Height + d / 2.0 + Math.Min(d / 2.0, m_GeometryModel.EdgeX.r);
                }
                else
                {
                    ay = m_GeometryModel.ColumnBounds.Height + d;
                }
            }
            else
            {
                ay = m_GeometryModel.ColumnBounds.Height + d;
            }
        }

        protected double Calculate_vc()
        {
            // Returns the smallest candidate; the local vc hides the field of the same name, so
            // the field changes only where the caller assigns the result.
            double vc = 0;

            // With precompression the other formula set applies, and vc_017 and vc_033 keep
            // whatever values they had.
            if (IsCalculationWithPreCompression)
            {
                // Both precompression candidates add 0.30·fpc and Vp spread over b0·d.
                vc_029 = 0.29 * lambda * Math.Sqrt(fc_) + 0.30 * fpc + Vp / (b0 * d);
                vc_0083 = 0.083 * (1.5 + alpha_s * d / b0) * lambda * Math.Sqrt(fc_) + 0.30 * fpc + Vp / (b0 * d);
                vc = Math.Min(vc_029, vc_0083);
            }
            else
            {
                // Example with fc_ = 30, β = 1, α_s = 40, d = 200, b0 = 2400 and λ = λs = 1: the
                // three candidates are 2.79, 2.42 and 1.81 MPa, so vc = 1.81.
                vc_017 = 0.17 * (1 + 2 / beta) * lambda_s * lambda * Math.Sqrt(fc_);
                vc_0083 = 0.083 * (2 + alpha_s * d / b0) * lambda_s * lambda * Math.Sqrt(fc_);
                vc_033 = 0.33 * lambda_s * lambda * Math.Sqrt(fc_);
                vc = Math.Min(Math.Min(vc_017, vc_0083), vc_033);
            }
            return vc;
        }

        protected double Calculate_vc_if_reinforcement_necessary()
        {
            // Concrete share when studs are used, the smallest of three terms; with the numbers
            // from Calculate_vc the 0.25 term governs at 0.25·√30 ≈ 1.37 MPa.
            vcs_025 = 0.25 * lambda_s * lambda * Math.Sqrt(fc_);
            vcs_017 = 0.17 * (1 + 2 / beta) * lambda_s * lambda * Math.Sqrt(fc_);
            vcs_0083 = 0.083 * (2 + alpha_s * d / b0) * lambda_s * lambda * Math.Sqrt(fc_);

            return Math.Min(Math.Min(vcs_025, vcs_0083), vcs_017);
        }

        protected double Calculate_vmax()
        {
            // Upper stress limit that depends on vu, which must already be set: if φ·0.5·√fc_
            // covers vu, the factor is 0.50 and studs may be up to 0.75·dm apart, otherwise 0.67
            // and 0.5·dm. With fc_ = 30, φ·0.5·√30 ≈ 2.05 MPa, so vu = 1.8 takes the first branch;
            // arrangementFactoryStrategy must be set.
            double v01 = 0.5 * Math.Sqrt(fc_);
            double v02 = 0.67 * Math.Sqrt(fc_);

            if (phi * v01 >= vu)
            {
                vmax_Factor = 0.50;
                arrangementFactoryStrategy.SetMax_stud_spacing_for_vmax(0.750 * m_GeometryModel.dm);
                return v01;
            }
            else
            {
                vmax_Factor = 0.67;
                arrangementFactoryStrategy.SetMax_stud_spacing_for_vmax(0.50 * m_GeometryModel.dm);
                return v02;
            }
        }


        protected IPerimeter Get_b0(bool takeOpeningsIntoAccount = true)
        {
            // Fetches the critical perimeter at the model's ls_u1 distance, then copies the
            // model's location and edges into InnerPerimeterAdditionalProperties and
            // EdgeTypeForArrangement of whichever model is current.
            IPerimeter perimeter = m_PerimeterService?.Get_u1(m_GeometryModel, m_GeometryModel.ls_u1, true, takeOpeningsIntoAccount);

            m_GeometryModel.InnerPerimeterAdditionalProperties.EdgeType = m_GeometryModel.EdgeType;
            m_GeometryModel.InnerPerimeterAdditionalProperties.EdgeX = m_GeometryModel.EdgeX;
            m_GeometryModel.InnerPerimeterAdditionalProperties.EdgeY = m_GeometryModel.EdgeY;
            m_GeometryModel.EdgeTypeForArrangement = m_GeometryModel.EdgeType;

            return perimeter;
        }


        protected double Calculate_maxRailSpacing()
        {
            return Math.Min(600.0, m_GeometryModel.h);
        }


        protected void Calculation_u_out()
        {
            // Searches outward for an outer perimeter with vu_out ≤ φ·vc_out, adding one stud
            // spacing per pass; sr0 and the spacing come from the strategy active now and stay
            // fixed even if GetMin_u_out switches the strategy inside the loop.
            double sr0 = arrangementFactoryStrategy.Calculate_sr0();
            double max_stud_spacing = arrangementFactoryStrategy.Calculate_max_stud_spacing();
            vc_out = 0.17 * lambda_s * lambda * Math.Sqrt(fc_);
            // Starts at 1 and is raised before the first probe, so after k passes it equals k + 1.
            min_Stud_count_from_uout = 1;
            // Umfangslinie für den Schubbewehrungsbereich ermöglichen
            ls = sr0 + 0.5 * d;
            int iteration = 0;

            do
            {
                iteration++;
                min_Stud_count_from_uout++;

                // The first probe lies at sr0 + 0.5·d + spacing; sr0 = 80, d = 200 and spacing 150
                // probe 330 mm, then 480 mm.
                ls += max_stud_spacing;
                IPerimeter umax = GetMin_u_out(ls);

                // Each probe refreshes the outer section values; vu_out is then computed without
                // building point results, which are made only for the reported perimeter in the
                // other overload.
                if (umax != null)
                {
                    u_out_prov = umax.length;
                    u_out = umax;
                    Calculation_I_out(umax);
                }
                else
                {
                    // With no comparable perimeter at this distance the search ends, and ls keeps
                    // the 0.5·d offset.
                    ErrorID = EErrorID.EC2_uOut_Angular_not_found;
                    return;
                }

                // Hier muss false sein
                vu_out = Calculation_vu_out(false);
            }
            while (vu_out > phi * vc_out && iteration < 201);

            // The loop stops after 201 passes at the latest, and only then is this error set.
            if (iteration > 200)
            {
                ErrorID = EErrorID.ACI318_vu_out_GT_Phi_x_vc_out;
            }

            // Removing 0.5·d leaves sr0 + k·spacing; in the example, success at 480 leaves 380 mm.
            ls -= 0.5 * d;
        }

        /// <summary>
        /// Berechnet und erstellt das Perimeter an der Lage der Anordnung
        /// </summary>
        protected void Calculation_u_out(IArrangement arrangement)
        {
            // A null arrangement leaves all outer-perimeter fields unchanged.
            if (arrangement == null)
            {
                return;
            }


            // Only rails not lying between edge and column shape the outer perimeter.
            List<IPositionAndDirection> positions = arrangement.Rails.OfType<IPositionAndDirection>().Where(n => !n.IsBetweenEdgeAndColumn).ToList();
            // The longest rail sets the distance: from its start point to its last anchor, plus
            // 0.5·d; at least one rail is expected.
            IRail rail = arrangement.Rails.OrderByDescending(n => n.Length).FirstOrDefault();
            double a = VectorGeo.Distance(rail.StartPoint, rail.AnchorPositions.Last());
            ls = a + 0.5 * d;
            min_Stud_count_from_uout = rail.AnchorPositions.Count();
            solutionFoundAtPeripheralLine = min_Stud_count_from_uout + 1;
            IPerimeter newU_out = m_PerimeterService?.Get_uOut_Angular(m_GeometryModel, ls, positions);

            if (newU_out != null)
            {
                u_out_prov = newU_out.length;
                u_out = newU_out;
                Calculation_I_out(newU_out);
            }
            else
            {
                ErrorID = EErrorID.EC2_uOut_Angular_not_found;
                return;
            }

            // True here, so the point results of the reported outer perimeter are stored.
            vu_out = Calculation_vu_out(true);


            // vc_out comes from the search overload, which therefore has to run before this one.
            if (vu_out > (phi * vc_out))
            {
                ErrorID = EErrorID.ACI318_vu_out_GT_Phi_x_vc_out;
            }

            ls -= 0.5 * d;
        }

        protected double Calculation_vu_crit()
        {
            // Peak shear stress on u_crit from Vu and the moments moved to the perimeter centroid,
            // worked in the principal axes; Calculation_I_crit has to run first.
            double theta_crit_RAD = theta_crit_DEG * Math.PI / 180.0;
            // With the centroid at (ex, ey) this is Mx + Vu·ey and My − Vu·ex, because the _0
            // point is the negated centroid.
            Mux_crit = Mx - Vu * perimeter_centroid_crit_0.ey;
            Muy_crit = My + Vu * perimeter_centroid_crit_0.ex;

            // Moments turned by theta into the principal axes, to pair with I1 and I2.
            Mu1_crit = Mux_crit * Math.Cos(theta_crit_RAD) + Muy_crit * Math.Sin(theta_crit_RAD);
            Mu2_crit = -Mux_crit * Math.Sin(theta_crit_RAD) + Muy_crit * Math.Cos(theta_crit_RAD);

            lx_crit = bounds_crit.Width;
            ly_crit = bounds_crit.Height;

            // A zero width or height would divide by zero in the gamma terms, so the method
            // returns NaN with an error instead.
            if (lx_crit < 0.001)
            {
                ErrorID = EErrorID.ACI318_NoLength_lx1;
                return double.NaN;
            }
            if (ly_crit < 0.001)
            {
                ErrorID = EErrorID.ACI318_NoLength_ly1;
                return double.NaN;
            }

            // Fraction of moment carried by eccentric shear; for an internal column with lx = ly
            // it is 1 − 1/(1 + 2/3) = 0.4 in both directions.
            switch (m_GeometryModel.EdgeType)
            {
                case EColumnLocation.Internal:
                case EColumnLocation.ReentrantCorner:
                    gamma_vx_crit = 1 - 1 / (1 + 2.0 / 3.0 * Math.Sqrt(ly_crit / lx_crit));
                    gamma_vy_crit = 1 - 1 / (1 + 2.0 / 3.0 * Math.Sqrt(lx_crit / ly_crit));
                    gamma_vx_LaTeXFormula_crit = "\\gamma_{vx} = 1-\\frac{1}{1+\\frac{2}{3}\\sqrt{l_{y1}/l_{x1}}}";
                    gamma_vy_LaTeXFormula_crit = "\\gamma_{vy} = 1-\\frac{1}{1+\\frac{2}{3}\\sqrt{l_{x1}/l_{y1}}}";
                    break;
                // At an edge γvy drops to 0 when lx/ly < 0.2; lx = ly gives 1 − 1/(1 + 2/3·√0.8) ≈
                // 0.37.
                case EColumnLocation.Edge:
                    gamma_vx_crit = 1 - 1 / (1 + 2.0 / 3.0 * Math.Sqrt(ly_crit / lx_crit));
                    gamma_vx_LaTeXFormula_crit = "\\gamma_{vx} = 1-\\frac{1}{1+\\frac{2}{3}\\sqrt{l_{y1}/l_{x1}}}";
                    gamma_vy_crit = lx_crit / ly_crit < 0.2 ? 0.0 : 1 - 1 / (1 + 2.0 / 3.0 * Math.Sqrt(lx_crit / ly_crit - 0.2));
                    gamma_vy_LaTeXFormula_crit = lx_crit / ly_crit < 0.2 ? "\\gamma_{vy} = " : "\\gamma_{vy} = 1-\\frac{1}{1+\\frac{2}{3}\\sqrt{l_{x1}/l_{y1} - 0.2}}";
                    break;
                // At a corner γvx is fixed at 0.4 and γvy follows the edge rule.
                case EColumnLocation.Corner:
                    gamma_vx_crit = 0.4;
                    gamma_vx_LaTeXFormula_crit = "\\gamma_{vx}";
                    gamma_vy_crit = lx_crit / ly_crit < 0.2 ? 0.0 : 1 - 1 / (1 + 2.0 / 3.0 * Math.Sqrt(lx_crit / ly_crit - 0.2));
                    gamma_vy_LaTeXFormula_crit = lx_crit / ly_crit < 0.2 ? "\\gamma_{vy} = " : "\\gamma_{vy} = 1-\\frac{1}{1+\\frac{2}{3}\\sqrt{l_{x1}/l_{y1} - 0.2}}";
                    break;
                // Other locations throw; Start already filters them out.
                default:
                    throw new NotImplementedException($"The EdgeType \"{m_GeometryModel.EdgeType}\" is not supported.");
            }

            // The principal moments and inertias are passed in place of the x and y values, with
            // the perimeter and its centroid for locating the peak point.
            MaxShearstressStrategy msStrategy = new MaxShearstressStrategy();
            msStrategy.theta_DEG = theta_crit_DEG;
            msStrategy.gamma_vx = gamma_vx_crit;
            msStrategy.gamma_vy = gamma_vy_crit;
            msStrategy.Mux = Mu1_crit;
            msStrategy.Muy = Mu2_crit;
            msStrategy.Ix = I1_crit;
            msStrategy.Iy = I2_crit;
            msStrategy.Vu = Vu;
            msStrategy.b0 = b0;
            msStrategy.d = d;
            msStrategy.x0 = perimeter_centroid_crit.ex;
            msStrategy.y0 = perimeter_centroid_crit.ey;
            msStrategy.perimeter = u_crit;
            msStrategy.Calculate();

            #region Results
            // Stores the peak point in both default and principal coordinates for the report.
            shearstressResults_crit = msStrategy.CreateResults(10);
            shearstressResults_crit.MaxPoint = new ACI318ShearstressPointResults();
            (shearstressResults_crit.MaxPoint as ACI318ShearstressPointResults).DefaultAxisPoint = new Vector2D(msStrategy.x0i_max, msStrategy.y0i_max);
            (shearstressResults_crit.MaxPoint as ACI318ShearstressPointResults).MainAxisPoint = new Vector2D(msStrategy.xi_max, msStrategy.yi_max);
            (shearstressResults_crit.MaxPoint as ACI318ShearstressPointResults).vu = msStrategy.vu_max;
            #endregion

            return msStrategy.vu_max;
        }

        protected double Calculation_vu_out(bool is_u_out_prov = false)
        {
            // Same procedure as Calculation_vu_crit for u_out, with u_out_prov as length and the
            // outer section values from Calculation_I_out; the switch uses the location of the
            // current model, which GetMin_u_out may have swapped.
            double theta_out_RAD = theta_out_DEG * Math.PI / 180.0;
            Mux_out = Mx - Vu * perimeter_centroid_out_0.ey;
            Muy_out = My + Vu * perimeter_centroid_out_0.ex;

            Mu1_out = Mux_out * Math.Cos(theta_out_RAD) + Muy_out * Math.Sin(theta_out_RAD);
            Mu2_out = -Mux_out * Math.Sin(theta_out_RAD) + Muy_out * Math.Cos(theta_out_RAD);

            lx_out = bounds_out.Width;
            ly_out = bounds_out.Height;

            switch (m_GeometryModel.EdgeType)
            {
                case EColumnLocation.Internal:
                case EColumnLocation.ReentrantCorner:
                    gamma_vx_out = 1 - 1 / (1 + 2.0 / 3.0 * Math.Sqrt(ly_out / lx_out));
                    gamma_vy_out = 1 - 1 / (1 + 2.0 / 3.0 * Math.Sqrt(lx_out / ly_out));
                    gamma_vx_LaTeXFormula_out = "\\gamma_{vx} = 1-\\frac{1}{1+\\frac{2}{3}\\sqrt{l_{y2}/l_{x2}}}";
                    gamma_vy_LaTeXFormula_out = "\\gamma_{vy} = 1-\\frac{1}{1+\\frac{2}{3}\\sqrt{l_{x2}/l_{y2}}}";
                    break;
                case EColumnLocation.Edge:
                    gamma_vx_out = 1 - 1 / (1 + 2.0 / 3.0 * Math.Sqrt(ly_out / lx_out));
                    gamma_vx_LaTeXFormula_out = "\\gamma_{vx} = 1-\\frac{1}{1+\\frac{2}{3}\\sqrt{l_{y2}/l_{x2}}}";
                    gamma_vy_out = lx_out / ly_out < 0.2 ? 0.0 : 1 - 1 / (1 + 2.0 / 3.0 * Math.Sqrt(lx_out / ly_out - 0.2));
                    gamma_vy_LaTeXFormula_out = lx_out / ly_out < 0.2 ? "\\gamma_{vy} = " : "\\gamma_{vy} = 1-\\frac{1}{1+\\frac{2}{3}\\sqrt{l_{x2}/l_{y2} - 0.2}}";
                    break;
                case EColumnLocation.Corner:
                    gamma_vx_out = 0.4;
                    gamma_vx_LaTeXFormula_out = "\\gamma_{vx}";
                    gamma_vy_out = lx_out / ly_out < 0.2 ? 0.0 : 1 - 1 / (1 + 2.0 / 3.0 * Math.Sqrt(lx_out / ly_out - 0.2));
                    gamma_vy_LaTeXFormula_out = lx_out / ly_out < 0.2 ? "\\gamma_{vy} = " : "\\gamma_{vy} = 1-\\frac{1}{1+\\frac{2}{3}\\sqrt{l_{x2}/l_{y2} - 0.2}}";
                    break;
                default:
                    throw new NotImplementedException($"The EdgeType \"{m_GeometryModel.EdgeType}\" is not supported.");
            }

            MaxShearstressStrategy msStrategy = new MaxShearstressStrategy();
            msStrategy.theta_DEG = theta_out_DEG;
            msStrategy.gamma_vx = gamma_vx_out;
            msStrategy.gamma_vy = gamma_vy_out;
            msStrategy.Mux = Mu1_out;
            msStrategy.Muy = Mu2_out;
            msStrategy.Ix = I1_out;
            msStrategy.Iy = I2_out;
            msStrategy.Vu = Vu;
            msStrategy.b0 = u_out_prov;
            msStrategy.d = d;
            msStrategy.x0 = perimeter_centroid_out.ex;
            msStrategy.y0 = perimeter_centroid_out.ey;
            msStrategy.perimeter = u_out;
            msStrategy.Calculate();

            // Point results are built only for the reported perimeter, not for each search probe.
            if (is_u_out_prov)
            {
                #region Results
                shearstressResults_out = msStrategy.CreateResults(10);
                shearstressResults_out.MaxPoint = new ACI318ShearstressPointResults();
                (shearstressResults_out.MaxPoint as ACI318ShearstressPointResults).DefaultAxisPoint = new Vector2D(msStrategy.x0i_max, msStrategy.y0i_max);
                (shearstressResults_out.MaxPoint as ACI318ShearstressPointResults).MainAxisPoint = new Vector2D(msStrategy.xi_max, msStrategy.yi_max);
                (shearstressResults_out.MaxPoint as ACI318ShearstressPointResults).vu = msStrategy.vu_max;
                #endregion
            }

            return msStrategy.vu_max;
        }

        /// <summary>
        /// Bestimmung des min_u_out
        /// </summary>
        /// <param name="current_ls">u1+0,5d</param>
        protected IPerimeter GetMin_u_out(double current_ls)
        {
            IPerimeter min_u_out = null;

            // Every existing factory is asked for a perimeter at the same distance; absent
            // factories give null through ?.
            IPerimeter u_out_Internal = m_PerimeterFactory_Internal?.Get_uOut_Angular(current_ls);
            IPerimeter u_out_EdgeX = m_PerimeterFactory_EdgeX?.Get_uOut_Angular(current_ls);
            IPerimeter u_out_EdgeY = m_PerimeterFactory_EdgeY?.Get_uOut_Angular(current_ls);
            IPerimeter u_out_Corner = m_PerimeterFactory_Corner?.Get_uOut_Angular(current_ls);
            IPerimeter u_out_ReentrantCorner = m_PerimeterFactory_ReentrantCorner?.Get_uOut_Angular(current_ls);

            List<IPerimeter> itemsToCheck = new List<IPerimeter>();

            // If any existing factory fails to produce a perimeter, the whole step returns null
            // rather than comparing an incomplete set.
            if (m_PerimeterFactory_Internal != null)
            {
                if (u_out_Internal != null)
                {
                    itemsToCheck.Add(u_out_Internal);
                }
                else
                {
                    return null;
                }
            }
            if (m_PerimeterFactory_EdgeX != null)
            {
                if (u_out_EdgeX != null)
                {
                    itemsToCheck.Add(u_out_EdgeX);
                }
                else
                {
                    return null;
                }
            }
            if (m_PerimeterFactory_EdgeY != null)
            {
                if (u_out_EdgeY != null)
                {
                    itemsToCheck.Add(u_out_EdgeY);
                }
                else
                {
                    return null;
                }
            }
            if (m_PerimeterFactory_Corner != null)
            {
                if (u_out_Corner != null)
                {
                    itemsToCheck.Add(u_out_Corner);
                }
                else
                {
                    return null;
                }
            }
            if (m_PerimeterFactory_ReentrantCorner != null)
            {
                if (u_out_ReentrantCorner != null)
                {
                    itemsToCheck.Add(u_out_ReentrantCorner);
                }
                else
                {
                    return null;
                }
            }
            // Reached only when there are no factories at all.
            if (itemsToCheck.Count == 0)
            {
                return null;
            }



            // The shortest length wins within 0.0001 mm; on a tie the first in the order internal,
            // X edge, Y edge, corner, re-entrant corner is taken.
            double minLength = itemsToCheck.Min(n => n.length);
            min_u_out = itemsToCheck.Where(n => Math.Abs(n.length - minLength) < 0.0001).FirstOrDefault();

            // The winner's model and strategy become current, so later stress, gamma and stud
            // checks follow that variant; lengths 3000, 2100, 2300 and 1800 select the corner
            // variant. Matching is by reference.
            if (min_u_out == u_out_Internal)
            {
                arrangementFactoryStrategy = m_PerimeterFactory_Internal.ArrangementFactoryStrategy;
                m_GeometryModel = m_PerimeterFactory_Internal.GeometryModel;
            }
            else if (min_u_out == u_out_EdgeX)
            {
                arrangementFactoryStrategy = m_PerimeterFactory_EdgeX.ArrangementFactoryStrategy;
                m_GeometryModel = m_PerimeterFactory_EdgeX.GeometryModel;
            }
            else if (min_u_out == u_out_EdgeY)
            {
                arrangementFactoryStrategy = m_PerimeterFactory_EdgeY.ArrangementFactoryStrategy;
                m_GeometryModel = m_PerimeterFactory_EdgeY.GeometryModel;
            }
            else if (min_u_out == u_out_Corner)
            {
                arrangementFactoryStrategy = m_PerimeterFactory_Corner.ArrangementFactoryStrategy;
                m_GeometryModel = m_PerimeterFactory_Corner.GeometryModel;
            }
            else if (min_u_out == u_out_ReentrantCorner)
            {
                arrangementFactoryStrategy = m_PerimeterFactory_ReentrantCorner.ArrangementFactoryStrategy;
                m_GeometryModel = m_PerimeterFactory_ReentrantCorner.GeometryModel;
            }
            return min_u_out;
        }

        protected bool Check_Arrangement_sufficient(IArrangement arrangement, double stud_spacing)
        {
            // Callback for the perimeter factories: judges whether an arrangement at the given
            // stud spacing carries vu, and leaves its stud values in fields for the report.
            if (arrangement == null)
            {
                return false;
            }

            // The diameter is read from the first rail holding the most anchors.
            int maxAnchorPerRailCount = arrangement.Rails.Max(n => n.AnchorPositions.Count);
            IRail rail = arrangement.Rails.Where(n => n.AnchorPositions.Count == maxAnchorPerRailCount).First();
            List<IPositionAndDirection> positions = arrangement.Rails.OfType<IPositionAndDirection>().ToList();
            double anchorDiameter = rail.AnchorDiameter;

            double area_studs_provided = Math.PI * Math.Pow(anchorDiameter, 2) / 4.0;
            bool isAnUeber = true;

            // kd is zeroed for the duration of the check and restored before returning.
            double kd = m_GeometryModel.kd;
            m_GeometryModel.kd = 0;

            vcs = Calculate_vc_if_reinforcement_necessary();

            // Only the first stud line counts: one stud per rail outside openings and not between
            // edge and column.
            int studs = this.GetEffective_studs(arrangement, 1);
            area_studs = studs * area_studs_provided;

            // Stud share vs = Av·fyt/(b0·s); 8 studs of 12 mm (904.8 mm²) at s = 100 with b0 =
            // 2400 give 1.89 MPa.
            vs = area_studs * fyt / (b0 * stud_spacing);
            s = stud_spacing;

            // Minimum Av/s is 0.17·√fc_·b0/fyt; fc_ = 30 and b0 = 2400 give 4.47, against 9.05 in
            // the example.
            min_Av_Div_s = 0.17 * Math.Sqrt(fc_) * b0 / fyt;
            Av_Div_s = area_studs / s;

            // Insufficient if vu exceeds φ·(vcs + vs) or Av/s is below the minimum; in the example
            // φ·(1.37 + 1.89) ≈ 2.44 MPa covers vu = 1.8.
            if (vu > phi * (vcs + vs) || Av_Div_s < min_Av_Div_s)
            {
                isAnUeber = false;
            }
            m_GeometryModel.kd = kd;

            return isAnUeber;
        }

        /// <summary>
        /// ApplyResult
        /// </summary>
        /// <param name="position"></param>
        public void ApplyResults(IPosition position)
        {
            // Copies the field state into a new ACI318Results; stud and outer-perimeter values are
            // added only with an arrangement, and the finished model replaces Results.
            var results = new ACI318Results();
            results.DesignCode = "ACI 318-19";
            results.IsSuccessful = ErrorID == EErrorID.None;
            results.ErrorID = ErrorID;
            results.Arrangement = Arrangement;

            // ACI
            results.d[Linear.mm] = d;
            results.b0[Linear.mm] = b0;
            results.ax[Linear.mm] = ax;
            results.ay[Linear.mm] = ay;

            results.Vu[Pointload.N] = Vu;
            results.Ms_x[PointMoment.Nmm] = Mx;
            results.Ms_y[PointMoment.Nmm] = My;
            results.vu[Distributedload.MPa] = vu;
            results.IsCalculationWithPreCompression = IsCalculationWithPreCompression;

            results.vc_017[Distributedload.MPa] = vc_017;
            results.vc_0083[Distributedload.MPa] = vc_0083;
            results.vc_033[Distributedload.MPa] = vc_033;
            results.vc_029[Distributedload.MPa] = vc_029;
            results.vc[Distributedload.MPa] = vc;
            results.phi_x_vc[Distributedload.MPa] = phi * vc;

            results.vMax[Distributedload.MPa] = vmax;
            results.phi_x_vcMax[Distributedload.MPa] = phi * vmax;
            results.vmax_Factor = vmax_Factor;

            results.Alpha_s = alpha_s;
            results.Beta = beta;
            results.lambda = lambda;
            results.lambda_s = lambda_s;

            results.Results_crit.b0[Linear.mm] = b0;
            // Critical section area is b0·d.
            results.Results_crit.Ac[Surface.mm2] = b0 * d;

            results.Results_crit.DefaultAxisProperties.ex[Linear.mm] = perimeter_centroid_crit.ex;
            results.Results_crit.DefaultAxisProperties.ey[Linear.mm] = perimeter_centroid_crit.ey;
            results.Results_crit.DefaultAxisProperties.Ix[Inertia.mm4] = Ix_crit;
            results.Results_crit.DefaultAxisProperties.Iy[Inertia.mm4] = Iy_crit;
            results.Results_crit.DefaultAxisProperties.Ixy[Inertia.mm4] = Ixy_crit;

            results.Results_crit.MainAxisProperties.e1[Linear.mm] = perimeter_centroid_crit_12.ex;
            results.Results_crit.MainAxisProperties.e2[Linear.mm] = perimeter_centroid_crit_12.ey;
            results.Results_crit.MainAxisProperties.I1[Inertia.mm4] = I1_crit;
            results.Results_crit.MainAxisProperties.I2[Inertia.mm4] = I2_crit;
            results.Results_crit.MainAxisProperties.Theta[Degree.DEG] = theta_crit_DEG;
            results.Results_crit.MainAxisProperties.Theta1[Degree.DEG] = theta1_crit_DEG;

            results.Results_crit.Mux[PointMoment.Nmm] = Mux_crit;
            results.Results_crit.Muy[PointMoment.Nmm] = Muy_crit;
            results.Results_crit.Mu1[PointMoment.Nmm] = Mu1_crit;
            results.Results_crit.Mu2[PointMoment.Nmm] = Mu2_crit;
            results.Results_crit.lx[Linear.mm] = lx_crit;
            results.Results_crit.ly[Linear.mm] = ly_crit;
            ((ACI318Results_crit)results.Results_crit).Gamma_vX = gamma_vx_crit;
            ((ACI318Results_crit)results.Results_crit).Gamma_vY = gamma_vy_crit;
            ((ACI318Results_crit)results.Results_crit).Gamma_vX_LaTeXFormula = gamma_vx_LaTeXFormula_crit;
            ((ACI318Results_crit)results.Results_crit).Gamma_vY_LaTeXFormula = gamma_vy_LaTeXFormula_crit;
            results.Results_crit.vu[Distributedload.MPa] = vu;

            if (shearstressResults_crit != null)
            {
                results.Results_crit.xvu_max[Linear.mm] = shearstressResults_crit.MaxPoint.MainAxisPoint.X;
                results.Results_crit.yvu_max[Linear.mm] = shearstressResults_crit.MaxPoint.MainAxisPoint.Y;
                ((ACI318Results_crit)results.Results_crit).ShearstressResults = shearstressResults_crit;
            }

            results.IsShearreinforcement_necessary = shearreinforcement_necessary;
            if (Arrangement != null)
            {
                // Main rails are grouped by SystemReference in CreateRailResults.
                results.MainRails = CreateRailResults(results.Arrangement.Rails, EPositionAndDirection.MainRail);

                results.vcs_025[Distributedload.MPa] = vcs_025;
                results.vcs_017[Distributedload.MPa] = vcs_017;
                results.vcs_0083[Distributedload.MPa] = vcs_0083;
                results.vcs[Distributedload.MPa] = vcs;
                results.vs[Distributedload.MPa] = vs;
                results.Av[Surface.mm2] = area_studs;

                results.s[Linear.mm] = s;            //mm
                results.min_Av_Div_s[Linear.mm] = min_Av_Div_s;       //mm
                results.Av_Div_s[Linear.mm] = Av_Div_s;           //mm

                results.u_out = u_out;
                results.u_out_prov[Linear.mm] = u_out_prov;

                results.vu_out[Distributedload.MPa] = vu_out;
                results.vc_out[Distributedload.MPa] = vc_out;
                results.phi_x_vc_out[Distributedload.MPa] = phi * vc_out;
                results.phi_x_vc_Add_vs[Distributedload.MPa] = phi * (vcs + vs);
                results.Results_out.b0[Linear.mm] = u_out_prov;
                results.Results_out.Ac[Surface.mm2] = u_out_prov * d;
                results.Results_out.DefaultAxisProperties.ex[Linear.mm] = perimeter_centroid_out.ex;
                results.Results_out.DefaultAxisProperties.ey[Linear.mm] = perimeter_centroid_out.ey;
                results.Results_out.DefaultAxisProperties.Ix[Inertia.mm4] = Ix_out;
                results.Results_out.DefaultAxisProperties.Iy[Inertia.mm4] = Iy_out;
                results.Results_out.DefaultAxisProperties.Ixy[Inertia.mm4] = Ixy_out;
                results.Results_out.MainAxisProperties.e1[Linear.mm] = perimeter_centroid_out_12.ex;
                results.Results_out.MainAxisProperties.e2[Linear.mm] = perimeter_centroid_out_12.ey;
                results.Results_out.MainAxisProperties.I1[Inertia.mm4] = I1_out;
                results.Results_out.MainAxisProperties.I2[Inertia.mm4] = I2_out;
                results.Results_out.MainAxisProperties.Theta[Degree.DEG] = theta_out_DEG;
                results.Results_out.MainAxisProperties.Theta1[Degree.DEG] = theta1_out_DEG;
                results.Results_out.Mux[PointMoment.Nmm] = Mux_out;
                results.Results_out.Muy[PointMoment.Nmm] = Muy_out;
                results.Results_out.Mu1[PointMoment.Nmm] = Mu1_out;
                results.Results_out.Mu2[PointMoment.Nmm] = Mu2_out;
                results.Results_out.lx[Linear.mm] = lx_out;
                results.Results_out.ly[Linear.mm] = ly_out;
                ((ACI318Results_crit)results.Results_out).Gamma_vX = gamma_vx_out;
                ((ACI318Results_crit)results.Results_out).Gamma_vY = gamma_vy_out;
                ((ACI318Results_crit)results.Results_out).Gamma_vX_LaTeXFormula = gamma_vx_LaTeXFormula_out;
                ((ACI318Results_crit)results.Results_out).Gamma_vY_LaTeXFormula = gamma_vy_LaTeXFormula_out;
                results.Results_out.vu[Distributedload.MPa] = vu_out;
                // Reads shearstressResults_out, which only Calculation_vu_out(true) builds, as
                // called by Calculation_u_out(arrangement).
                results.Results_out.xvu_max[Linear.mm] = shearstressResults_out.MaxPoint.MainAxisPoint.X;
                results.Results_out.yvu_max[Linear.mm] = shearstressResults_out.MaxPoint.MainAxisPoint.Y;
                ((ACI318Results_crit)results.Results_out).ShearstressResults = shearstressResults_out;
            }

            Results = results;
            // The arrangement is also written back to the position's own results.
            position.Results.Arrangement = results.Arrangement;

        }

        private int GetEffective_studs(IArrangement arrangement, int lineNo = 1)
        {
            // lineNo is 1-based: each qualifying rail contributes its anchor at index lineNo − 1,
            // provided it has that many anchors.
            var anchorsOnLine = arrangement.Rails
                                        .Where(n => n.AnchorPositions.Count >= lineNo && !((IPositionAndDirection)n).IsBetweenEdgeAndColumn)
                                        .Select(n => n.AnchorPositions[lineNo - 1]);
            return AnchorsOutsideFromOpenings(anchorsOnLine).Count();
        }

        private IEnumerable<Vector2D> AnchorsOutsideFromOpenings(IEnumerable<Vector2D> anchorsOnLine)
        {
            // Without openings the anchors pass unchanged.
            if (m_GeometryModel.Openings.Count == 0)
            {
                return anchorsOnLine;
            }

            List<Vector2D> anchorsInFromOpenings = new List<Vector2D>();
            foreach (IOpeningModel openingModel in m_GeometryModel.Openings)
            {
                // Only openings with both tangents can exclude anchors; an anchor counts as inside
                // when PointOnPlane2D is true for tangent1's start and end and tangent2's end.
                if ((openingModel.Tangent1 != null) && (openingModel.Tangent2 != null))
                {
                    foreach (Vector2D anchorPosition in anchorsOnLine)
                    {
                        if (VectorGeo.PointOnPlane2D(anchorPosition, openingModel.Tangent1.StartVector, openingModel.Tangent1.EndVector, openingModel.Tangent2.EndVector))
                        {
                            anchorsInFromOpenings.Add(anchorPosition);
                        }
                    }
                }
            }

            // Except also returns each remaining position once, by Vector2D equality, so
            // coinciding anchors count once.
            return anchorsOnLine.Except(anchorsInFromOpenings);
        }
        /// <summary>
        /// Rails count as the same when their SystemReference matches.
        /// </summary>
        class DistinctRailComparer : IEqualityComparer<IRail>
        {
            public bool Equals(IRail x, IRail y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }
                if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
                {
                    return false;
                }

                return x.SystemReference == y.SystemReference;
            }

            public int GetHashCode(IRail obj)
            {
                // The hash uses IsTypeOf, which is the same for all rails compared here because
                // CreateRailResults filters by one type first, so equal rails share a hash.
                return ((IPositionAndDirection)obj).IsTypeOf.GetHashCode();
            }
        }

        private List<IRailResults> CreateRailResults(IEnumerable<IRail> rails, EPositionAndDirection isTypeOf)
        {
            // Builds one StudResults per distinct SystemReference among rails of the given type;
            // null when there are no rails or none of that type.
            if (rails == null || rails.Count() == 0)
            {
                return null;
            }

            var separatedRails = rails.Where(n => ((IPositionAndDirection)n).IsTypeOf == isTypeOf);
            var diffRails = separatedRails.Distinct(new DistinctRailComparer());

            if (diffRails == null || diffRails.Count() == 0)
            {
                return null;
            }

            var result = new List<IRailResults>();
            foreach (var diffRail in diffRails)
            {
                // All rails of the group are counted; the first one supplies length, stud count,
                // diameter, spacing and height.
                var anyDiffResult = rails.Where(n => ((IPositionAndDirection)n).IsTypeOf == isTypeOf).Where(n => n.SystemReference == diffRail.SystemReference);

                var railResults = new StudResults();
                railResults.RailCount = anyDiffResult.Count();
                var anyRail = anyDiffResult.First();
                railResults.RailLength[Linear.mm] = anyRail.Length;
                railResults.StudCount = anyRail.AnchorPositions.Count;
                railResults.StudDiameter[Linear.mm] = anyRail.AnchorDiameter;
                // Spacing is the distance between the first two anchors, so each rail needs at
                // least two.
                railResults.StudDistance[Linear.mm] = (anyRail.AnchorPositions[1] - anyRail.AnchorPositions[0]).Length;
                railResults.StudHeight[Linear.mm] = anyRail.AnchorHeight;

                railResults.SystemReference = anyRail.SystemReference;
                result.Add(railResults);
            }

            return result;
        }
    }
}
