/*
 * Runs a punching shear check of a slab around a column with stud rails, labelled in its results
 * as AS 3600:2018 with the Lim & Rangan method. Start calls Init, which reads loads, concrete
 * grade and precompression from the position. Init then derives the depth, the column-to-perimeter
 * distances ax/ay, the eccentric design moments, the control perimeter u05 and the permitted stud
 * diameters. It also clones the geometry model into internal, edge, corner or re-entrant variants,
 * each with its own perimeter factory. A derived class's Calculation then uses the protected
 * fields and helpers here: the row-by-row check passed to the factories as a callback,
 * Vu_min/Vu_max and two outer-perimeter searches. These write back into shared fields and may
 * switch the active geometry model and arrangement strategy to the variant with the shortest outer
 * perimeter. ApplyResults finally copies the fields into an AS3600Results on Results and on the
 * position.
 */
#nullable enable

using FentaVan.Extensions;
using SellaVia.Measurement;
using SellaVia.Math;
using RalroTia.Contracts;
using RalroTia.Contracts.Results;
using RalroTia.Services;
using RalroTia.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace RalroTia.Calculation.AUS
{
    /// <summary>
    /// Derived classes supply Calculation and may override SetConcreteValues; all other steps pass
    /// data through the protected fields below, which Init overwrites at the start of every Start
    /// call.
    /// </summary>
    internal abstract class CalculationStrategy_Base : ICalculationStrategy
    {
        /// <summary>
        /// Resolved once in the constructor through the null-conditional operator, so all four stay
        /// null when the container is null.
        /// </summary>
        protected IServiceProvider m_ServiceProvider;
        protected IGeometryService m_GeometryService;
        protected IPerimeterService m_PerimeterService;
        protected IArrangementService m_ArrangementService;
        protected IValueProviderService m_ValueProviderService;

        /// <summary>
        /// m_GeometryModel is the active model, which GetMin_u_out can replace with one of the
        /// variant models below. m_GeometryModel_Original keeps the clone taken in
        /// InitGeometryModels before any such switch.
        /// </summary>
        protected IGeometryModel m_GeometryModel;
        protected IGeometryModel m_GeometryModel_Original;
        protected IGeometryModel m_GeometryModel_Internal;
        protected IGeometryModel m_GeometryModel_EdgeX;
        protected IGeometryModel m_GeometryModel_EdgeY;
        protected IGeometryModel m_GeometryModel_Corner;
        protected IGeometryModel m_GeometryModel_ReentrantCorner;

        /// <summary>
        /// One factory per non-null geometry variant, built in InitPerimeterFactory. A null factory
        /// means that variant takes no part in GetMin_u_out.
        /// </summary>
        protected PerimeterFactoryPerGeometryModel m_PerimeterFactory_Internal = null;
        protected PerimeterFactoryPerGeometryModel m_PerimeterFactory_EdgeX = null;
        protected PerimeterFactoryPerGeometryModel m_PerimeterFactory_EdgeY = null;
        protected PerimeterFactoryPerGeometryModel m_PerimeterFactory_Corner = null;
        protected PerimeterFactoryPerGeometryModel m_PerimeterFactory_ReentrantCorner = null;

        /// <summary>
        /// ApplyResults treats EErrorID.None as success. Later steps overwrite this with the most
        /// recent error they hit.
        /// </summary>
        protected EErrorID ErrorID;

        /// <summary>
        /// Copied in Init from the geometry model's h and dm. h limits the stud diameters, the rail
        /// spacing and Vu_max_x/y, and d enters every capacity formula.
        /// </summary>
        protected double h;
        protected double d;
        /// <summary>
        /// VEd is the shear load in N and the moments are in Nmm. M_col_x/M_col_y keep the input
        /// moments, while Init replaces Mx/My with the eccentricity-adjusted absolute values.
        /// </summary>
        protected double VEd, Mx, My, M_col_x, M_col_y;

        /// <summary>
        /// fc_ is parsed from the concrete grade string and sigmaCd comes from the slab
        /// precompression in N/mm2. fcv is read by the row check and reported in the results.
        /// </summary>
        protected double fc_, fcv, sigmaCd;

        /// <summary>
        /// Every capacity, Vu and Vu_out alike, is multiplied by Phi before it is compared with
        /// VEd.
        /// </summary>
        protected double Phi = 0.7;
        /// <summary>
        /// Length of the perimeter returned by Get_u05 in Init. It is used as u in k, in the row
        /// capacities, in Vu_min, Vu_max and in the outer moment terms.
        /// </summary>
        protected double u05;
        protected double u_out_prov;
        protected IPerimeter? u_out;
        /// <summary>
        /// The _out values are written by the Calculation_u_out overloads. The Phi_x_ values are
        /// the capacities after applying Phi.
        /// </summary>
        protected double Vu0, Vu0_out;
        protected double Vu_max, Vu_max_x, Vu_max_y, Phi_x_Vu_max, Vu_x, Vu_y, Vu_outx, Vu_outy;
        protected double Phi_x_Vu_outx, Phi_x_Vu_outy, Phi_x_Vu0, Phi_x_Vu_x, Phi_x_Vu_y;

        /// <summary>
        /// ls is the outer distance left by Calculation_u_out after 0.5*d is removed. Vu_min_x/y
        /// are written by Calculation_Vu_min and must exist before Calculation_Vu_max runs.
        /// </summary>
        protected double ls, Vu_min_x, Vu_min_y;

        /// <summary>
        /// Only read here by ApplyResults, which copies them into the results.
        /// </summary>
        protected bool shearreinforcement_necessary_x, shearreinforcement_necessary_y;
        /// <summary>
        /// Enters k as the product of stud area and this strength.
        /// </summary>
        protected double fvy = 500.0;          //stud reinforcement strength (N/mm2)
        /// <summary>
        /// Filled in Init. The same list instance is handed to every perimeter factory.
        /// </summary>
        protected List<int> anchorDiameters = new List<int>();
        /// <summary>
        /// Keyed by diameter. After Init it always holds the entries for 12, 16, 20 and 24,
        /// whatever diameters anchorDiameters allows.
        /// </summary>
        protected Dictionary<int, StudProperties> studProperties = new Dictionary<int, StudProperties>();
        /// <summary>
        /// ax/ay come from Calculate_aX/aY. The Calculation_u_out overloads copy them unchanged
        /// into a_out_x/a_out_y.
        /// </summary>
        protected double ax, ay, a_out_x, a_out_y;
        protected IArrangement? Arrangement;
        protected IAS3600ArrangementResults? ArrangementResults;
        protected double concSafetyFactor = 0.7;
        protected double m_borderLineToGreaterThickness;

        /// <summary>
        /// Number of stud lines that the outer perimeter search settled on.
        /// </summary>
        protected int min_Stud_count_from_uout;

        protected double maxRailSpacing;

        protected double railHeight;     //max verfügbare Höhe für Bolzenschubverstärkung
        protected double minStudClearance;
        int solutionFoundAtPeripheralLine;   //Die Anzahl der Linien, in denen die Lösung gefunden wurde.

        /// <summary>
        /// Set by InitArrangementFactoryStrategy and switched by GetMin_u_out to the factory of the
        /// shortest outer perimeter. Calculation_u_out() and ApplyResults read it.
        /// </summary>
        protected ArrangementFactoryStrategy_Base? arrangementFactoryStrategy;

        /// <summary>
        /// Written by Calculation_Centroid and used in Init to shift the design moments.
        /// </summary>
        double delta_ex;
        double delta_ey;

        protected double Bh;

        /// <summary>
        /// Only resolves services. All calculation state is set later by Init.
        /// </summary>
        public CalculationStrategy_Base(IServiceProvider container)
        {
            m_ServiceProvider = container;
            m_GeometryService = m_ServiceProvider?.GetService<IGeometryService>();
            m_PerimeterService = m_ServiceProvider?.GetService<IPerimeterService>();
            m_ArrangementService = m_ServiceProvider?.GetService<IArrangementService>();
            m_ValueProviderService = m_ServiceProvider?.GetService<IValueProviderService>();
        }

        /// <summary>
        /// Cleared by Clear and filled only by ApplyResults, so it stays null when Start stops
        /// early for an unsupported shape or location.
        /// </summary>
        public IResults Results { get; protected set; }

        /// <summary>
        /// Resets only the arrangement, its results, the error and Results. The numeric fields keep
        /// their old values until Init or later steps overwrite them.
        /// </summary>
        public void Clear()
        {
            Arrangement = default;
            ArrangementResults = default;
            ErrorID = EErrorID.None;
            Results = default;
        }
        public abstract void Calculation();

        /// <summary>
        /// Fixed order: Init must run first because Calculation relies on the fields and factories
        /// it sets up, and ApplyResults reads what Calculation leaves behind.
        /// </summary>
        public void Start(IPosition position)
        {
            Init(position);

            // A shape without an arrangement strategy here (oval or L) ends the run without
            // calling Calculation or ApplyResults, and Results stays as cleared.
            if (m_GeometryModel.ColumnType == EColumnShape.Oval || m_GeometryModel.ColumnType == EColumnShape.L)
            {
                return;
            }

            // Wall ends and wall corners also stop here. Init has already run, so the fields are
            // filled, but no result is produced.
            if (m_GeometryModel.EdgeType == EColumnLocation.WallEnd || m_GeometryModel.EdgeType == EColumnLocation.WallCorner)
            {
                return;
            }

            // Abstract step from the derived class, which decides which helpers run and sets
            // Arrangement, ErrorID and the result fields.
            Calculation();
            ApplyResults(position);
        }

        /// <summary>
        /// Order matters throughout: d and h must be known before ax/ay, ax/ay before the
        /// eccentricities, and the eccentricities before the design moments. The geometry variants
        /// are cloned only after Get_u05 has synced the edge properties, and the factories and
        /// arrangement strategy come last because they need the variants and the diameter lists.
        /// </summary>
        private void Init(IPosition position)
        {
            Clear();

            // The model is used straight away to set IsRailsToEdgeAllowed to false, so every later
            // clone inherits that setting.
            m_GeometryModel = m_GeometryService?.CreateGeometryModel(position);
            m_GeometryModel.ArrangementAdditionalProperties.IsRailsToEdgeAllowed = false;

            SetConcreteValues(position);
            // Loads are read in N, and moments below in Nmm.
            VEd = position.Loading.ShearLoad[Pointload.N];

            Mx = position.Loading.MomentHorizontal[PointMoment.Nmm];
            My = position.Loading.MomentVertical[PointMoment.Nmm];
            M_col_x = Mx;
            M_col_y = My;

            // With split precompression, the average of both directions is used. For example, X =
            // 1.0 and Y = 2.0 N/mm2 give sigmaCd = 1.5.
            if (position.Slab.PreCompression.IsSplitted == true)
            {
                sigmaCd = (position.Slab.PreCompression.PreCompressionX[Distributedload.N_mm2] +
                           position.Slab.PreCompression.PreCompressionY[Distributedload.N_mm2]) / 2.0;
            }
            else
            {
                sigmaCd = position.Slab.PreCompression.PreCompression[Distributedload.N_mm2];
            }

            if (m_GeometryModel is not null)
            {
                d = m_GeometryModel.dm;
                h = m_GeometryModel.h;
            }

            // Both distances read d, so they must follow the assignment above.
            // Calculation_Centroid in turn needs ax and ay.
            Calculate_aX();
            Calculate_aY();
            Calculation_Centroid();

            // The eccentricity shifts the column moments to the perimeter centroid. For example,
            // M_col_x = 10e6 Nmm, delta_ey = -25 mm and VEd = 100000 N give Mx = |10e6 - 2.5e6| =
            // 7.5e6 Nmm; abs keeps both moments non-negative.
            Mx = Math.Abs(M_col_x + delta_ey * VEd);
            My = Math.Abs(M_col_y - delta_ex * VEd);

            // Applied after the shift. With a column height of 400 mm and VEd = 100000 N, Mx is at
            // least 0.05*400*100000 = 2e6 Nmm.
            if(position.Loading.ApplyMinimumMoments)
            {
                Mx = Math.Max(Mx, 0.05 * m_GeometryModel.ColumnBounds.Height * VEd);
                My = Math.Max(My, 0.05 * m_GeometryModel.ColumnBounds.Width * VEd);
            }

            // Get_u05 also resyncs the model's inner perimeter edge properties, which the clones
            // made in InitGeometryModels rely on. If it returns null, u05 keeps its previous
            // value.
            IPerimeter? perimeter = Get_u05(true);
            if (perimeter is not null)
            {
                u05 = perimeter.length;
            }

            anchorDiameters.Clear();
            studProperties.Clear();
            // A configured diameter below 1 mm means no preset, so all four sizes are candidates.
            // Otherwise only the configured size, truncated to int, is tried.
            double standardStudDiameter = position.RalroTia.RalrotiaStudDiameter[Linear.mm];
            if (standardStudDiameter < 1.0)
            {
                anchorDiameters.Add(12);
                anchorDiameters.Add(16);
                anchorDiameters.Add(20);
                anchorDiameters.Add(24);
            }
            else
            {
                anchorDiameters.Add((int)standardStudDiameter);
            }

            // Diameters are dropped by slab thickness. With h = 200 the list 12/16/20/24 becomes
            // 12/16/20, and with h = 120 every size is removed.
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

            if(anchorDiameters.Contains(12) && h < 139.999)
            {
                anchorDiameters.Remove(12);
            }

            // When nothing fits, the error is recorded but 12 is still added, so the factories and
            // the row check always receive at least one diameter.
            if (anchorDiameters.Count == 0)
            {
                ErrorID = EErrorID.AS3600_NoAnchordiameterAvailable;
                anchorDiameters.Add (12);
            }
            
            // The second argument is the bar area pi/4*d^2, for example about 113.1 mm2 for 12 mm.
            // The other arguments are passed on as they stand.
            studProperties.Add(12, new StudProperties(12, Math.PI / 4.0 * Math.Pow(12, 2), 38, 100, 0.946, 2.4));
            studProperties.Add(16, new StudProperties(16, Math.PI / 4.0 * Math.Pow(16, 2), 50, 100, 1.682, 2.85));
            studProperties.Add(20, new StudProperties(20, Math.PI / 4.0 * Math.Pow(20, 2), 63, 140, 2.629, 3.59));
            studProperties.Add(24, new StudProperties(24, Math.PI / 4.0 * Math.Pow(24, 2), 76, 370, 3.786, 4.4));

            // For example, h = 250 gives 250 and h = 800 gives 600.
            maxRailSpacing = Calculate_maxRailSpacing();
            // For example, h = 250 with both covers at 30 gives a rail height of 190 mm.
            railHeight = MathPlus.Round<int>(m_GeometryModel.h - m_GeometryModel.co - m_GeometryModel.cu);
            minStudClearance = 50;
            solutionFoundAtPeripheralLine = 0;

            // A fresh object on every run. Check_Arrangement_sufficient fills its row results and
            // ApplyResults publishes it.
            ArrangementResults = new AS3600ArrangementResults();

            InitGeometryModels();

            InitPerimeterFactory();

            InitArrangementFactoryStrategy();
        }

        /// <summary>
        /// All variants are clones of the active model taken after Init's Get_u05 call, so each
        /// starts with the same loads, depth and openings but gets its own edge settings.
        /// </summary>
        private void InitGeometryModels()
        {
            m_GeometryModel_Original = (IGeometryModel)m_GeometryModel.Clone();
            m_GeometryModel_Internal = null;
            m_GeometryModel_EdgeX = null;
            m_GeometryModel_EdgeY = null;
            m_GeometryModel_Corner = null;
            m_GeometryModel_ReentrantCorner = null;

            // Edge and Corner both try all four variants, and each is built only if its edges
            // exist. Re-entrant corners get internal plus re-entrant, and every other location
            // leaves every variant null.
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

                default:
                    break;
            }
        }

        /// <summary>
        /// Removing both edges from the model and its inner perimeter properties makes perimeters
        /// from this variant behave as if the column were internal.
        /// </summary>
        private void SetGeometryModel_Internal()
        {
            m_GeometryModel_Internal = (IGeometryModel)m_GeometryModel.Clone();
            m_GeometryModel_Internal.EdgeType = EColumnLocation.Internal;
            m_GeometryModel_Internal.EdgeTypeForArrangement = EColumnLocation.Internal;
            m_GeometryModel_Internal.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Internal;
            m_GeometryModel_Internal.EdgeX = null;
            m_GeometryModel_Internal.EdgeY = null;
            m_GeometryModel_Internal.InnerPerimeterAdditionalProperties.EdgeX = null;
            m_GeometryModel_Internal.InnerPerimeterAdditionalProperties.EdgeY = null;
        }

        /// <summary>
        /// Keeps only EdgeX, both on the model and on its inner perimeter properties. It is null
        /// when the original has no EdgeX.
        /// </summary>
        private void SetGeometryModel_EdgeX()
        {
            if (m_GeometryModel.EdgeX is null)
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
        /// Mirror of SetGeometryModel_EdgeX for EdgeY.
        /// </summary>
        private void SetGeometryModel_EdgeY()
        {
            if (m_GeometryModel.EdgeY is null)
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

        /// <summary>
        /// Needs both edges and keeps them as they were cloned, changing only the three location
        /// fields.
        /// </summary>
        private void SetGeometryModel_Corner()
        {
            if (m_GeometryModel.EdgeX is null || m_GeometryModel.EdgeY is null)
            {
                m_GeometryModel_Corner = null;
                return;
            }

            m_GeometryModel_Corner = (IGeometryModel)m_GeometryModel.Clone();
            m_GeometryModel_Corner.EdgeType = EColumnLocation.Corner;
            m_GeometryModel_Corner.EdgeTypeForArrangement = EColumnLocation.Corner;
            m_GeometryModel_Corner.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Corner;
        }

        /// <summary>
        /// The guard leaves the variant null for any other location type.
        /// </summary>
        private void SetGeometryModel_ReentrantCorner()
        {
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

        /// <summary>
        /// Each factory gets its own variant model but the same callback, the same anchorDiameters
        /// list and the same studProperties dictionary. The callback is bound to this instance, so
        /// the row check inside it reads this object's fields, such as u05, Mx and the active
        /// m_GeometryModel.
        /// </summary>
        private void InitPerimeterFactory()
        {
            m_PerimeterFactory_Internal =
                m_GeometryModel_Internal is null ? null :
                new PerimeterFactoryPerGeometryModel(
                    m_ServiceProvider,
                    m_GeometryModel_Internal,
                    Check_Arrangement_sufficient,
                    anchorDiameters,
                    studProperties
                );

            m_PerimeterFactory_EdgeX =
                m_GeometryModel_EdgeX is null ? null :
                new PerimeterFactoryPerGeometryModel(
                    m_ServiceProvider,
                    m_GeometryModel_EdgeX,
                    Check_Arrangement_sufficient,
                    anchorDiameters,
                    studProperties
                );

            m_PerimeterFactory_EdgeY =
                m_GeometryModel_EdgeY is null ? null :
                new PerimeterFactoryPerGeometryModel(
                    m_ServiceProvider,
                    m_GeometryModel_EdgeY,
                    Check_Arrangement_sufficient,                         
                    anchorDiameters,
                    studProperties
                );

            m_PerimeterFactory_Corner =
                m_GeometryModel_Corner is null ? null :
                new PerimeterFactoryPerGeometryModel(
                    m_ServiceProvider,
                    m_GeometryModel_Corner,
                    Check_Arrangement_sufficient,
                    anchorDiameters,
                    studProperties
                );

            m_PerimeterFactory_ReentrantCorner =
                m_GeometryModel_ReentrantCorner is null ? null :
                new PerimeterFactoryPerGeometryModel(
                    m_ServiceProvider,
                    m_GeometryModel_ReentrantCorner,
                    Check_Arrangement_sufficient,
                    anchorDiameters,
                    studProperties
                );
        }

        /// <summary>
        /// Chooses the starting strategy from the factory that matches the real location. For other
        /// location types the field is left as it was.
        /// </summary>
        private void InitArrangementFactoryStrategy()
        {
            switch (m_GeometryModel.EdgeType)
            {
                case EColumnLocation.Internal:
                    arrangementFactoryStrategy = m_PerimeterFactory_Internal.ArrangementFactoryStrategy;
                    break;

                // For an edge column, EdgeX wins when present. Otherwise the EdgeY factory is
                // used.
                case EColumnLocation.Edge:
                    if (m_GeometryModel.EdgeX is not null)
                    {
                        arrangementFactoryStrategy = m_PerimeterFactory_EdgeX.ArrangementFactoryStrategy;
                    }
                    else
                    {
                        arrangementFactoryStrategy = m_PerimeterFactory_EdgeY.ArrangementFactoryStrategy;
                    }
                    break;

                case EColumnLocation.Corner:
                    arrangementFactoryStrategy = m_PerimeterFactory_Corner.ArrangementFactoryStrategy;
                    break;

                case EColumnLocation.ReentrantCorner:
                    arrangementFactoryStrategy = m_PerimeterFactory_ReentrantCorner.ArrangementFactoryStrategy;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// For example, a 400 mm wide internal column with d = 200 has ax = 600, so delta_ex =
        /// (400+200-600)/2 = 0. At an edge with r = 50, ax = 550 gives delta_ex = 25.
        /// </summary>
        private void Calculation_Centroid()
        {
            delta_ex = (m_GeometryModel.ColumnBounds.Width + d - ax) / 2.0;         //Formel 7.1.4
            delta_ey = -(m_GeometryModel.ColumnBounds.Height + d - ay) / 2.0;       //Formel 7.1.5
        }


        /// <summary>
        /// For example, "C32/40" and "C 40 / 50" yield 32 and 40 from the first group. A plain "32"
        /// falls to TryParse, and an unparsable string leaves fc_ at 0, which is TryParse's default
        /// out value.
        /// </summary>
        protected virtual void SetConcreteValues(IPosition position)
        {
            //für die Fälle "C32/40" "C35/45"
            fc_ = 0;
            // The groups require exactly two digits on each side of the slash, with optional
            // spaces around it.
            string pattern = @"C *(\d{2}) *\/ *(\d{2})";
            Match match = Regex.Match(position.Slab.ConcreteGrade, pattern);
            if (match.Success)
            {
                fc_ = Convert.ToDouble(match.Groups[1].Value);
            }
            else
            {
                _ = double.TryParse(position.Slab.ConcreteGrade, out double fc);
                fc_ = fc;
            }
        }
        /// <summary>
        /// Depends on m_GeometryModel.h, so it must run after the model is created in Init.
        /// </summary>
        protected double Calculate_maxRailSpacing()
        {
            return Math.Min(600.0, m_GeometryModel.h);
        }
        /// <summary>
        /// Public so it can run on its own. It reads whatever the fields hold at that moment, and
        /// Start calls it after Calculation.
        /// </summary>
        public void ApplyResults(IPosition position)
        {
            // Combined values take the smaller, governing direction. For example, Phi_x_Vu is
            // min(Phi_x_Vu_x, Phi_x_Vu_y) and Vu_min is min(Vu_min_x, Vu_min_y).
            AS3600Results results = new()
            {
                DesignCode = "AS 3600:2018 + Lim & Rangan Method",
                IsSuccessful = ErrorID == EErrorID.None,
                ErrorID = ErrorID,
                Arrangement = Arrangement ?? default,

                d = { [Linear.mm] = d },
                u1 = { [Linear.mm] = u05 },
                ax = { [Linear.mm] = ax },
                ay = { [Linear.mm] = ay },
                delta_ex = { [Linear.mm] = delta_ex },
                delta_ey = { [Linear.mm] = delta_ey },
                VStar = { [Pointload.N] = VEd },
                Vu0 = { [Pointload.N] = Vu0 },
                Vu0_out = { [Pointload.N] = Vu0_out },
                Phi_x_Vu0 = { [Pointload.N] = Phi_x_Vu0 },
                Vu_x = { [Pointload.N] = Vu_x },
                Vu_y = { [Pointload.N] = Vu_y },
                Phi_x_Vu_x = { [Pointload.N] = Phi_x_Vu_x },
                Phi_x_Vu_y = { [Pointload.N] = Phi_x_Vu_y },
                Phi_x_Vu = { [Pointload.N] = Math.Min(Phi_x_Vu_x, Phi_x_Vu_y) },
                Vu_max = { [Pointload.N] = Vu_max },
                Vu_max_x = { [Pointload.N] = Vu_max_x },
                Vu_max_y = { [Pointload.N] = Vu_max_y },

                Phi_x_Vu_max = { [Pointload.N] = Phi_x_Vu_max },

                MStar_v_col_x = { [PointMoment.Nmm] = M_col_x },
                MStar_v_col_y = { [PointMoment.Nmm] = M_col_y },
                MStar_v_x = { [PointMoment.Nmm] = Mx },
                MStar_v_y = { [PointMoment.Nmm] = My },

                Vu_min_x = { [Pointload.N] = Vu_min_x },
                Vu_min_y = { [Pointload.N] = Vu_min_y },
                Vu_min = { [Pointload.N] = Math.Min(Vu_min_x, Vu_min_y) },

                Bh = Bh,

                fcv = { [Distributedload.MPa] = fcv },
                fsyf = { [Distributedload.MPa] = fvy },

                IsShearreinforcement_necessary_x = shearreinforcement_necessary_x,
                IsShearreinforcement_necessary_y = shearreinforcement_necessary_y
            };

            // Rail results, outer perimeter values, the row results and the stud count warning are
            // reported only when an arrangement exists. MaxStudSpacingCriterion comes from the
            // strategy that is current now, which GetMin_u_out may have switched.
            if (Arrangement is not null)
            {
                //Hauptebene
                results.MainRails = CreateRailResults(results.Arrangement.Rails, EPositionAndDirection.MainRail);
                results.u_out = u_out;

                results.u_out_prov[Linear.mm] = u_out_prov;
                results.Vu_outx[Pointload.N] = Vu_outx;
                results.Vu_outy[Pointload.N] = Vu_outy;
                results.Phi_x_Vu_outx[Pointload.N] = Phi_x_Vu_outx;
                results.Phi_x_Vu_outy[Pointload.N] = Phi_x_Vu_outy;
                results.Phi_x_Vu_out[Pointload.N] = Math.Min(Phi_x_Vu_outx, Phi_x_Vu_outy);

                results.SolutionFoundAtPeripheralLine = solutionFoundAtPeripheralLine;
                ((AS3600ArrangementResults)ArrangementResults).MaxStudSpacingCriterion = arrangementFactoryStrategy.MaxStudSpacingCriterion();
                results.ArrangementResults = ArrangementResults;

                //ValidationState
                IValidationState? validationState_CheckNumberOfStud = CheckNumberOfStud(results.Arrangement.Rails);
                if (validationState_CheckNumberOfStud is not null) { results.ValidationStates.Add(validationState_CheckNumberOfStud); }
            }

            // The arrangement is also written back to the position, so it is visible there even
            // when Results is read from this object.
            Results = results;
            position.Results.Arrangement = results.Arrangement;
        }
        /// <summary>
        /// lineNo is 1-based and selects the lineNo-th anchor of each rail. Rails with fewer
        /// anchors, or rails lying between edge and column, do not count.
        /// </summary>
        private int GetEffective_studs(IArrangement arrangement, int lineNo, EAxisDirection axisDirection)
        {
            switch (axisDirection)
            {
                // Directions match within 1 degree, so 179.5 counts as 180 and 359.5 counts as 0.
                // Only the more populated of the two opposite sides is returned: with two rails at
                // 180 and one at 0 holding a third anchor, row 3 gives 2.
                case EAxisDirection.X:
                    //Rechts vom Stütze:  Angle=180                                                                            
                    IEnumerable<Vector2D> anchors_x = arrangement.Rails.Where(n => Math.Abs(n.Direction.AngleMod360 - 180) < 1.0 && !n.IsBetweenEdgeAndColumn)
                        .Where(n => n.AnchorPositions.Count >= lineNo)
                        .Select(n => n.AnchorPositions[lineNo - 1]);

                    int rightSide_anchors_x = AnchorsOutsideFromOpenings(anchors_x).Count();

                    //Links vom Stütze: Angle=0 or Angle=360
                    anchors_x = arrangement.Rails.Where(n => (n.Direction.AngleMod360 < 1.0 || Math.Abs(n.Direction.AngleMod360-360) < 1.0) && !(n.AnchorPositions.Count < lineNo) && !n.IsBetweenEdgeAndColumn)
                        .Select(n => n.AnchorPositions[lineNo - 1]);

                    int leftSide_anchors_x = AnchorsOutsideFromOpenings(anchors_x).Count();

                    return Math.Max(rightSide_anchors_x, leftSide_anchors_x);

                case EAxisDirection.Y:
                    //Nach oben von Stütze: Angle=90                                                                             
                    IEnumerable<Vector2D> anchors_y = arrangement.Rails.Where(n => Math.Abs(n.Direction.AngleMod360 - 90.0) < 1.0 && !(n.AnchorPositions.Count < lineNo) && !n.IsBetweenEdgeAndColumn)
                        .Select(n => n.AnchorPositions[lineNo - 1]);

                    int upSide_anchors_y = AnchorsOutsideFromOpenings(anchors_y).Count();

                    //Nach unten von Stütze: Angle=270
                    anchors_y = arrangement.Rails.Where(n => Math.Abs(n.Direction.AngleMod360 - 270.0) < 1.0 && !(n.AnchorPositions.Count < lineNo) && !n.IsBetweenEdgeAndColumn)
                        .Select(n => n.AnchorPositions[lineNo - 1]);

                    int downSide_anchors_y = AnchorsOutsideFromOpenings(anchors_y).Count();

                    return Math.Max(upSide_anchors_y, downSide_anchors_y);

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Without openings the input is returned unchanged. Otherwise every anchor for which
        /// VectorGeo.PointOnPlane2D reports a position inside the area spanned by an opening's two
        /// tangents is removed.
        /// </summary>
        private IEnumerable<Vector2D> AnchorsOutsideFromOpenings(IEnumerable<Vector2D> anchorsOnLine)
        {
            if (m_GeometryModel.Openings.Count == 0)
            {
                return anchorsOnLine;
            }

            List<Vector2D> anchorsInsideFromOpenings = new();

            foreach (var opening in m_GeometryModel.Openings)
            {
                // Openings lacking either tangent remove no anchors.
                if (opening.Tangent1 is not null && opening.Tangent2 is not null)
                {
                    foreach (var anchor in anchorsOnLine)
                    {
                        if (VectorGeo.PointOnPlane2D(anchor, opening.Tangent1.StartVector, opening.Tangent1.EndVector, opening.Tangent2.EndVector))
                        {
                            anchorsInsideFromOpenings.Add(anchor);
                        }
                    }
                }
            }

            // Except compares Vector2D by equality and returns distinct elements, so two anchors
            // at identical coordinates count once.
            var anchorsOutSideOpenings = anchorsOnLine.Except(anchorsInsideFromOpenings);

            return anchorsOutSideOpenings;
        }

        /// <summary>
        /// Only edge and corner columns with an EdgeY get the reduced form. For example, width 400,
        /// d = 200 and r = 50 give 400+100+50 = 550, while r = 150 is capped at d/2 and gives 600.
        /// </summary>
        private void Calculate_aX()
        {
            if (m_GeometryModel.EdgeType is EColumnLocation.Edge or EColumnLocation.Corner)
            {
                if (m_GeometryModel.EdgeY is not null)
                {
                    //Abstand vom Stützenkern zu äußeren Rand in X-Richtung (Formel 4.7.7)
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
        /// <summary>
        /// Mirror of Calculate_aX, using Height and EdgeX.r instead.
        /// </summary>
        private void Calculate_aY()
        {
            if (m_GeometryModel.EdgeType is EColumnLocation.Edge or EColumnLocation.Corner)
            {
                if (m_GeometryModel.EdgeX is not null)
                {
                    //Abstand vom Stützenkern zu äußeren Rand in Y-Richtung (Formel 4.7.8)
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

        /// <summary>
        /// For example, u = 2000, d = 200, fcv = 1.2 and sigma_cp = 0 give 480000 N.
        /// </summary>
        private double Calculation_Vu0(double u, double d, double fcv, double sigma_cp)
        {
            return u * d * (fcv + 0.3 * sigma_cp);
        }

        /// <summary>
        /// Returns Av*fvy*d*u / (Vuo*s*a). A row with no effective studs gives k = 0.
        /// </summary>
        private double Calculate_k(double Vuo, double u, double Av, double fvy, double s, double a, double d)
        {
            return (1.0 / Vuo) * (Av * fvy) * (d * u) / (s * a);
        }

        /// <summary>
        /// With k = 0 the first term is 1/0.75, about 1.333. For example, Vuo = 480000, k = 0.25, u
        /// = 2000, m = 5e6, v = 1e5, a = 600 and d = 200 give 480000/(1.0+0.104), about 434800 N.
        /// </summary>
        protected double Calculate_Vu_stud(double Vuo, double u, double m, double v, double a, double d, double k)
        {
            return Vuo / ((1.0 / (0.75 + k)) + u * m / (8.0 * v * a * d));
        }

        /// <summary>
        /// Returns true only when every stud row satisfies VEd &lt;= Phi*Vu in both directions. All
        /// rows are still evaluated and recorded in ArrangementResults.RowResults, which is cleared
        /// first, so the list reflects the last arrangement checked.
        /// </summary>
        protected bool Check_Arrangement_sufficient(IArrangement arrangement, double stud_spacing)
        {
            if (arrangement is null)
            {
                return false;
            }

            //Die lange Anordnung ist immer es, das die maximale Anzahl der Stahlbolzen enthält.
            int maxAnchorPerRailCount = arrangement.Rails.Max(n => n.AnchorPositions.Count);
            // The first rail holding the most anchors is the reference: row distances and the stud
            // diameter come from it alone.
            IRail firstAnchorRail = arrangement.Rails.Where(n => n.AnchorPositions.Count == maxAnchorPerRailCount).First();

            List<IPositionAndDirection> rails = arrangement.Rails.OfType<IPositionAndDirection>().ToList();

            double anchorDiameter = firstAnchorRail.AnchorDiameter;
            double anchorArea = Math.PI / 4.0 * Math.Pow(anchorDiameter, 2);  //Die Querschnittsfläche des Stahlbolzens.

            bool allPerimetersIsOkay = true;    //Ob alle Perimeter ok sind.

            // kd is zeroed for the perimeter calls in the loop and restored after it.
            double kd = m_GeometryModel.kd;
            m_GeometryModel.kd = 0;
            ArrangementResults.RowResults.Clear();

            // Starting below any real utilization ensures the first row is always recorded as the
            // worst. MaxUtilizationRow stores the 0-based row index.
            double maxUtilization = -1.0;
            for (int anchorRow = 1; anchorRow <= maxAnchorPerRailCount; anchorRow++)
            {
                AS3600ArrangementRowOfAnchorsResults arrangementRowOfAnchorsResults = new();
                ArrangementResults.RowResults.Add(arrangementRowOfAnchorsResults);

                //Ein Anfangspunkt von der Stütze zur Reihe der Stäbe.
                //Das ist die Entfernung vom Stützenkern zur Bolzenreihe.
                double anchorColumnDistance = VectorGeo.Distance(firstAnchorRail.StartPoint, firstAnchorRail.AnchorPositions[anchorRow - 1]);


                //Umfang:
                IPerimeter? perimeter = null;
                double uLength = 0.0;
                double localAx = ax;
                double localAy = ay;
                // Row 1 reuses u05 but still calls Get_u05 to obtain the perimeter object, which
                // also resyncs the edge properties.
                if (anchorRow == 1)
                {
                    //Im ersten Durchlauf wurde die Längen des Umfangs u05 und seinen Perimeter bereits ermittelt.
                    perimeter = Get_u05(true);
                    uLength = u05;
                }
                else
                {
                    // Later rows use the service's minimal angular perimeter at that row's
                    // distance. If no perimeter is found, uLength stays 0.
                    perimeter = m_PerimeterService?.Get_MinPerimeterFromArrangement_Angular(
                        m_GeometryModel,
                        anchorColumnDistance,
                        arrangement,
                        anchorRow
                    );
                    if (perimeter is not null)
                    {
                        uLength = perimeter.length;
                    }
                }

                //Rechnerische Längskraft im kritischen Nachweisschnitt ohne Berücksichtigung des Biegemomentes und der Querkraft:
                double Vu0_local = Calculation_Vu0(uLength, d, fcv, sigmaCd);

                //Anzahl der Stahlbolzen:
                int anchor_pcs_x = GetEffective_studs(arrangement, anchorRow, EAxisDirection.X);
                // Both counts are the larger opposite side at this row, with anchors inside
                // openings removed.
                int anchor_pcs_y = GetEffective_studs(arrangement, anchorRow, EAxisDirection.Y);

                //Querschnittsfläche aller Stahlbolzen:
                double ASW_x = anchor_pcs_x * anchorArea;
                double ASW_y = anchor_pcs_y * anchorArea;

                //Bewehrungsgrad im kritischen Nachweisschnitt:
                double kx = Calculate_k(Vu0_local, u05, ASW_x, fvy, stud_spacing, localAy, d);
                // The x direction pairs with ay and Mx, and the y direction with ax and My. u05,
                // not this row's uLength, is passed as u, so uLength acts only through Vu0_local.
                double ky = Calculate_k(Vu0_local, u05, ASW_y, fvy, stud_spacing, localAx, d);

                //Rechnerische Schubtragfähigkeit:
                double Vu_x = Calculate_Vu_stud(Vu0_local, u05, Mx, VEd, localAy, d, kx);
                double Vu_y = Calculate_Vu_stud(Vu0_local, u05, My, VEd, localAx, d, ky);

                arrangementRowOfAnchorsResults.AnchorColumnDistance[Linear.mm] = anchorColumnDistance;
                arrangementRowOfAnchorsResults.AnchorRow = anchorRow;
                arrangementRowOfAnchorsResults.Area_Studs_x[Surface.mm2] = ASW_x;
                arrangementRowOfAnchorsResults.Area_Studs_y[Surface.mm2] = ASW_y;
                arrangementRowOfAnchorsResults.ax[Linear.mm] = localAx;
                arrangementRowOfAnchorsResults.ay[Linear.mm] = localAy;
                arrangementRowOfAnchorsResults.kx = kx;
                arrangementRowOfAnchorsResults.ky = ky;
                arrangementRowOfAnchorsResults.Perimeter = perimeter;

                arrangementRowOfAnchorsResults.Phi_x_Vu_x[Pointload.N] = Phi * Vu_x;
                arrangementRowOfAnchorsResults.Phi_x_Vu_y[Pointload.N] = Phi * Vu_y;
                arrangementRowOfAnchorsResults.Phi_x_Vu[Pointload.N] = Phi * Math.Min(Vu_x, Vu_y);
                arrangementRowOfAnchorsResults.studs_Count_x = anchor_pcs_x;
                arrangementRowOfAnchorsResults.studs_Count_y = anchor_pcs_y;
                arrangementRowOfAnchorsResults.uLength[Linear.mm] = uLength;
                arrangementRowOfAnchorsResults.Vu0[Pointload.N] = Vu0_local;
                arrangementRowOfAnchorsResults.Vu_x[Pointload.N] = Vu_x;
                arrangementRowOfAnchorsResults.Vu_y[Pointload.N] = Vu_y;
                // Utilization is VEd over the reduced capacity, so values above 1 mark a failing
                // direction.
                double utilization_x = VEd / (Phi * Vu_x);
                double utilization_y = VEd / (Phi * Vu_y);
                if (Math.Max(utilization_x, utilization_y) > maxUtilization)
                {
                    maxUtilization = Math.Max(utilization_x, utilization_y);
                    ((AS3600ArrangementResults)ArrangementResults).MaxUtilizationRow = anchorRow - 1;
                }

                if (VEd > Phi * Vu_x || VEd > Phi * Vu_y)
                {
                    allPerimetersIsOkay = false;
                }
            }

            // Restores the value saved before the loop.
            m_GeometryModel.kd = kd;

            return allPerimetersIsOkay;
        }

        /// <summary>
        /// For example, Vu0 = 480000, u05 = 2000, Mx = 5e6, VEd = 1e5 and ay = 600 give
        /// 1.2*480000/(1+0.139), about 505700 N. Vu0 must already be set by the caller.
        /// </summary>
        protected void Calculation_Vu_min()
        {
            Vu_min_x = 1.2 * Vu0 / (1 + u05 * Mx / (2 * VEd * Math.Pow(ay, 2)));
            Vu_min_y = 1.2 * Vu0 / (1 + u05 * My / (2 * VEd * Math.Pow(ax, 2)));
        }
        protected void Calculation_Vu_max()
        {
            // The overall cap is 0.2*u05*d*fc_, later reduced to the directional caps when those
            // are smaller.
            Vu_max = 0.2 * u05 * d * fc_;
            // sqrt(min/max) is at most 1. For example, ay = 600 and h = 250 give about 0.645 times
            // VmaxFactor*Vu_min_x. This relies on Calculation_Vu_min having run first.
            double a = Math.Min(ay, h);
            double b = Math.Max(ay, h);

            Vu_max_x = m_ValueProviderService.NationalAnnexParametersAs3600.VmaxFactor * Vu_min_x * Math.Sqrt(a / b);
            a = Math.Min(ax, h);
            b = Math.Max(ax, h);

            Vu_max_y = m_ValueProviderService.NationalAnnexParametersAs3600.VmaxFactor * Vu_min_y * Math.Sqrt(a / b);

            Vu_max = Math.Min(Vu_max, Math.Min(Vu_max_x, Vu_max_y));
            Phi_x_Vu_max = Phi * Vu_max;
        }

        /// <summary>
        /// Pushes the outer perimeter outward by one maximum stud spacing per pass until both
        /// reduced capacities reach VEd. For example, s1 = 100, d = 200 and smax = 150 start ls at
        /// 200, test 350 on the first pass and, if that passes, leave ls = 250 with
        /// min_Stud_count_from_uout = 2.
        /// </summary>
        protected void Calculation_u_out()
        {
            // Both values are taken from the strategy current before the loop, even though
            // GetMin_u_out may switch strategy inside it.
            double s1 = arrangementFactoryStrategy.Calculate_sr0();           //Abstand der ersten Reihe von dem letzten.
            double smax_uOut = arrangementFactoryStrategy.Calculate_max_stud_spacing();

            min_Stud_count_from_uout = 1;
            ls = s1 + 0.5 * d;
            do
            {
                min_Stud_count_from_uout += 1;
                ls += smax_uOut;

                // Each call can replace m_GeometryModel and arrangementFactoryStrategy with the
                // variant owning the shortest perimeter.
                IPerimeter? u_out = GetMin_u_out(ls);

                if (u_out is not null)
                {
                    u_out_prov = u_out.length;
                    this.u_out = u_out;
                }
                else
                {
                    // On this exit ls still includes the 0.5*d offset and the fields keep the last
                    // successful pass.
                    ErrorID = EErrorID.EC2_uOut_Angular_not_found;
                    return;
                }

                //Distanzen von Stützenmittel und außerhalb Rundschnitt in x und y Richtung:
                a_out_x = ax;
                a_out_y = ay;

                //Rechnerische Längskraft im kritischen Nachweisschnitt ohne Berücksichtigung des Biegemomentes und der Querkraft:
                Vu0_out = u_out_prov * d * (0.17 * Math.Sqrt(fc_) + 0.3 * sigmaCd);

                //Rechnerische Schubtragfähigkeit für die Umfangkontrolle außerhalb:
                Vu_outx = Vu0_out / (1 + (u05 * Mx) / (8 * VEd * a_out_y * d));
                Phi_x_Vu_outx = Phi * Vu_outx;

                Vu_outy = Vu0_out / (1 + (u05 * My) / (8 * VEd * a_out_x * d));
                Phi_x_Vu_outy = Phi * Vu_outy;

            } while (VEd > Phi_x_Vu_outx || VEd > Phi_x_Vu_outy);

            // Removing the 0.5*d offset turns ls back into a distance measured from the column
            // side.
            ls -= 0.5 * d;

        }
        /// <summary>
        /// Checks one fixed outer perimeter placed 0.5*d beyond the last stud of the longest rail,
        /// instead of searching. A failing capacity sets AS3600_VEd_GT_Phi_x_Vu0_out, but the
        /// computed values are kept.
        /// </summary>
        protected void Calculation_u_out(IArrangement arrangement)
        {
            if (arrangement is null)
            {
                return;
            }

            //=========================================================================
            List<IPositionAndDirection> rails = arrangement.Rails.OfType<IPositionAndDirection>().Where(n => !n.IsBetweenEdgeAndColumn).ToList();

            //Die lange Anordnung wird verwendet.
            IRail longestRail = arrangement.Rails.OrderByDescending(n => n.Length).FirstOrDefault();

            //Der Abstand der ersten Reihe vom letzten.
            double s1 = VectorGeo.Distance(longestRail.StartPoint, longestRail.AnchorPositions.Last()); //Entfernung vom Anfang der Anordnung zur letzten Bolzenreihe

            // ls is measured along the longest rail, which is picked by Length. Only rails not
            // lying between edge and column are passed to the perimeter search below.
            ls = s1 + 0.5 * d;          //Formel 7.1.8

            min_Stud_count_from_uout = longestRail.AnchorPositions.Count();

            // The outer perimeter counts as the line after the last stud row, so 8 studs give 9.
            solutionFoundAtPeripheralLine = min_Stud_count_from_uout + 1;

            IPerimeter? u_out = m_PerimeterService?.Get_uOut_Angular(m_GeometryModel, ls, rails);

            if (u_out is not null)
            {
                u_out_prov = u_out.length;
                this.u_out = u_out;
            } 
            else
            {
                ErrorID = EErrorID.EC2_uOut_Angular_not_found;
                return;
            }

            //Distanzen von Stützenmittel und außerhalb Rundschnitt in x und y Richtung:
            a_out_x = ax;
            a_out_y = ay;

            //Rechnerische Längskraft im kritischen Nachweisschnitt ohne Berücksichtigung des Biegemomentes und der Querkraft:
            
            Vu0_out = u_out_prov * d * (0.17 * Math.Sqrt(fc_) + 0.3 * sigmaCd);

            //Rechnerische Schubtragfähigkeit für die Umfangkontrolle außerhalb:
            Vu_outx = Vu0_out / (1 + (u05 * Mx) / (8 * VEd * a_out_y * d));
            Phi_x_Vu_outx = Phi * Vu_outx;

            Vu_outy = Vu0_out / (1 + (u05 * My) / (8 * VEd * a_out_x * d));
            Phi_x_Vu_outy = Phi * Vu_outy;
            //=========================================================================
            if (VEd > Phi_x_Vu_outx || VEd > Phi_x_Vu_outy)
            {
                // The capacities are left in the fields, so the results show by how much the check
                // failed.
                ErrorID = EErrorID.AS3600_VEd_GT_Phi_x_Vu0_out;
            }
            
            ls -= 0.5 * d;
        }
        /// <summary>
        /// The service call can alter the edge data on the model's inner perimeter properties, so
        /// every caller gets these four properties reset to the model's own EdgeType, EdgeX and
        /// EdgeY before using the model again.
        /// </summary>
        protected IPerimeter Get_u05(bool takeOpeningsIntoAccount = true)
        { 
            IPerimeter u_05 = m_PerimeterService?.Get_u1(m_GeometryModel, m_GeometryModel.ls_u1, true, takeOpeningsIntoAccount);


            //Weil die letzten EdgeX, EdgeY, EdgeType in der Funktion "m_PerimeterService.Get_u1(...)" kann geändert werden 
            m_GeometryModel.InnerPerimeterAdditionalProperties.EdgeType = m_GeometryModel.EdgeType;
            m_GeometryModel.InnerPerimeterAdditionalProperties.EdgeX = m_GeometryModel.EdgeX;
            m_GeometryModel.InnerPerimeterAdditionalProperties.EdgeY = m_GeometryModel.EdgeY;
            m_GeometryModel.EdgeTypeForArrangement = m_GeometryModel.EdgeType;

            return u_05;
        }
        /// <summary>
        /// Every existing factory must deliver a perimeter at current_ls; a single null result, or
        /// no factories at all, returns null. Among the results the shortest wins, with ties broken
        /// by the order internal, EdgeX, EdgeY, corner, re-entrant.
        /// </summary>
        protected IPerimeter? GetMin_u_out(double current_ls)
        {
            IPerimeter? u_out = null;

            IPerimeter? u_out_internal = m_PerimeterFactory_Internal?.Get_uOut_Angular(current_ls);
            IPerimeter? u_out_edgeX = m_PerimeterFactory_EdgeX?.Get_uOut_Angular(current_ls);
            IPerimeter? u_out_edgeY = m_PerimeterFactory_EdgeY?.Get_uOut_Angular(current_ls);
            IPerimeter? u_out_corner = m_PerimeterFactory_Corner?.Get_uOut_Angular(current_ls);
            IPerimeter? u_out_reentrantCorner = m_PerimeterFactory_ReentrantCorner?.Get_uOut_Angular(current_ls);

            List<IPerimeter> perimeters = new();

            if (m_PerimeterFactory_Internal != null)
            {
                if (u_out_internal is not null)
                {
                    perimeters.Add(u_out_internal);
                }
                else
                { 
                    return null;
                }
            }

            if (m_PerimeterFactory_EdgeX != null)
            {
                if (u_out_edgeX is not null)
                {
                    perimeters.Add(u_out_edgeX);
                }
                else
                { 
                    return null;
                }
            }

            if (m_PerimeterFactory_EdgeY != null)
            {
                if (u_out_edgeY is not null)
                {
                    perimeters.Add(u_out_edgeY);
                }
                else
                { 
                    return null;
                }
            }

            if (m_PerimeterFactory_Corner != null)
            {
                if (u_out_corner is not null)
                {
                    perimeters.Add(u_out_corner);
                }
                else
                { 
                    return null;
                }
            }

            if (m_PerimeterFactory_ReentrantCorner != null)
            {
                if (u_out_reentrantCorner is not null)
                {
                    perimeters.Add(u_out_reentrantCorner);
                }
                else
                {
                    return null;
                }
            }

            if (perimeters.Count == 0)
            { 
                return null; 
            }

            var minLength = perimeters.Min(n => n.length);
            // The tolerance guards against floating noise between perimeters of the same length.
            u_out = perimeters.Where(n => Math.Abs(n.length - minLength) < 0.0001).FirstOrDefault();

            // Comparisons are by reference on the interface type. The winner's factory becomes the
            // active strategy and its model the active m_GeometryModel, which every later step
            // then uses.
            if (u_out == u_out_internal)
            {
                arrangementFactoryStrategy = m_PerimeterFactory_Internal.ArrangementFactoryStrategy;
                m_GeometryModel = m_PerimeterFactory_Internal.GeometryModel;
            }
            else if (u_out == u_out_edgeX)
            {
                arrangementFactoryStrategy = m_PerimeterFactory_EdgeX.ArrangementFactoryStrategy;
                m_GeometryModel = m_PerimeterFactory_EdgeX.GeometryModel;
            }
            else if (u_out == u_out_edgeY)
            {
                arrangementFactoryStrategy = m_PerimeterFactory_EdgeY.ArrangementFactoryStrategy;
                m_GeometryModel = m_PerimeterFactory_EdgeY.GeometryModel;
            }
            else if (u_out == u_out_corner)
            {
                arrangementFactoryStrategy = m_PerimeterFactory_Corner.ArrangementFactoryStrategy;
                m_GeometryModel = m_PerimeterFactory_Corner.GeometryModel;
            }
            else if (u_out == u_out_reentrantCorner)
            {
                arrangementFactoryStrategy = m_PerimeterFactory_ReentrantCorner.ArrangementFactoryStrategy;
                m_GeometryModel = m_PerimeterFactory_ReentrantCorner.GeometryModel;
            }

            return u_out;
        }

        /// <summary>
        /// Two rails are equal when their SystemReference matches. The hash uses IsTypeOf, which
        /// within CreateRailResults is the same for every rail, so Equals alone decides the
        /// grouping.
        /// </summary>
        class DistinctRailComparer : IEqualityComparer<IRail>
        {
            public bool Equals(IRail? x, IRail? y)
            {
                if (x == y)
                {
                    return true;
                }

                if (x is null || y is null)
                {
                    return false;
                }

                return (x.SystemReference == y.SystemReference);
            }
            public int GetHashCode(IRail obj)
            {
                return obj.IsTypeOf.GetHashCode();
            }
        }
        /// <summary>
        /// Returns null for no rails or no rails of the requested type. Otherwise it gives one
        /// entry per SystemReference, for example 8 main rails under two references give two
        /// entries with RailCount 4 each.
        /// </summary>
        private List<IRailResults> CreateRailResults(IEnumerable<IRail> rails, EPositionAndDirection isTypeOf)
        {
            if(rails is null || rails.Count() == 0)
            {
                return null;
            }
            var result = rails.Where(n => n.IsTypeOf == isTypeOf).Distinct(new DistinctRailComparer()); 
            if (result is null || result.Count() == 0)
            {
                return null;
            }
            
            List<IRailResults> railsResults = new();
            foreach (var diffRail in result)
            {
                var samRails = rails.Where(n => n.IsTypeOf == isTypeOf)
                                    .Where(n => n.SystemReference == diffRail.SystemReference);

                // Length, stud count, diameter and height come from the first rail of the group.
                // StudDistance is the gap between its first two anchors.
                StudResults studResults = new()
                {
                    RailCount = samRails.Count(),
                    RailLength = { [Linear.mm] = samRails.First().Length },
                    StudCount = samRails.First().AnchorPositions.Count,
                    StudDiameter = { [Linear.mm] = samRails.First().AnchorDiameter },
                    StudDistance = { [Linear.mm] = (samRails.First().AnchorPositions[1] - samRails.First().AnchorPositions[0]).Length },
                    StudHeight = { [Linear.mm] = samRails.First().AnchorHeight },
                    SystemReference = samRails.First().SystemReference
                };

                railsResults.Add(studResults);
            }

            return railsResults;
        }
        /// <summary>
        /// Produces a warning only when some rail holds more than 12 anchors; exactly 12 passes
        /// without one.
        /// </summary>
        private IValidationState? CheckNumberOfStud(IEnumerable<IRail> rails)
        {
            if(rails is null || rails.Count() == 0)
            {
                return null;
            }

            int maxAnchorsOnLine = rails.Max(n => n.AnchorPositions.Count);
            if (maxAnchorsOnLine > 12)
            {
                return new ValidationState()
                {
                    ErrorId = (int)EErrorID.AS3600_NumberOfStud_Greater_12,
                    State = EValidationStatus.Warning
                };
            }

            return null;
        }
    }
}
