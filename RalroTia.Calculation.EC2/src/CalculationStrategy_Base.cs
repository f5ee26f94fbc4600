/*
 * Runs a punching-shear design for one position and turns it into EC2 results. Start clears the
 * previous run, Init reads the position into protected fields (geometry model, concrete strength,
 * shear load, pre-compression, perimeters, reinforcement ratio, load-increase factor, stud
 * settings), the derived Calculation fills the design values, and ApplyResults copies all fields
 * into an EC2Results object and writes the arrangement back to the position. FindArrangement picks
 * either a multi-variant search or an older single-pass search, keeps the cheapest usable
 * stud-rail arrangement and records the first error in ErrorID. Setting SelectedVariant later
 * swaps the arrangement and rebuilds the results against the position stored by Init, so Start has
 * to run first.
 */
using FentaVan.Extensions;
using SellaVia.Measurement;
using RalroTia.Contracts;
using RalroTia.Services;
using RalroTia.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace RalroTia.Calculation.EC2
{
    /// <summary>
    /// An instance carries the state of one position at a time in its fields. Derived classes
    /// supply Calculation and may override SetConcreteValues.
    /// </summary>
    abstract class CalculationStrategy_Base : ICalculationStrategy_UK
    {
        // Services
        protected IServiceProvider m_ServiceProvider;
        /// <summary>
        /// Each service is looked up once in the constructor and can be null. Init reaches the
        /// geometry and perimeter services through ?., so when one is missing the related values
        /// keep their earlier contents.
        /// </summary>
        protected IGeometryService m_GeometryService;
        protected IPerimeterService m_PerimeterService;
        protected IArrangementService m_ArrangementService;
        protected IValueProviderService m_ValueProviderService;

        /// <summary>
        /// Built per position in Init. FindArrangement and CheckStudRailHeight read its members
        /// directly, so they expect Init to have produced a model.
        /// </summary>
        protected IGeometryModel m_GeometryModel;

        // Contstructor
        public CalculationStrategy_Base( IServiceProvider container )
        {
            m_ServiceProvider = container;

            // With a null container, every service field stays null instead of throwing.
            m_GeometryService = m_ServiceProvider?.GetService<IGeometryService>();
            m_PerimeterService = m_ServiceProvider?.GetService<IPerimeterService>();
            m_ArrangementService = m_ServiceProvider?.GetService<IArrangementService>();
            m_ValueProviderService = m_ServiceProvider?.GetService<IValueProviderService>();
        }

        /// <summary>
        /// Replaced on each ApplyResults call and reset to null by Clear.
        /// </summary>
        public IResults Results { get; protected set; }

        /// <summary>
        /// Filled only by FindArrangement_NEW, from every one-of-many search it runs. The older
        /// search leaves it empty.
        /// </summary>
        public List<IArrangementVariant> ArrangementVariants { get; } = new List<IArrangementVariant>();

        /// <summary>
        /// Lets a caller switch designs after Start. The chosen variant becomes the active
        /// arrangement when it is an ArrangementStrategy_Base, and the results are rebuilt.
        /// </summary>
        public IArrangementVariant SelectedVariant
        {
            get => selectedVariant;
            set
            {
                selectedVariant = value;

                // A variant of any other type sets arrangementStrategy to null, so the rebuilt
                // results carry no rail data.
                arrangementStrategy = value as ArrangementStrategy_Base;

                // The variant's error is copied only when no error is recorded yet, so an earlier
                // error wins. Choosing an error-free variant does not clear an existing error.
                if( ErrorID == EErrorID.None && arrangementStrategy != null && arrangementStrategy.ErrorID != EErrorID.None )
                    ErrorID = arrangementStrategy.ErrorID;

                // Rail markings restart at 'A' (char 65), because ApplyResults hands out letters
                // again for the new arrangement.
                m_markerChar = 65;
                ApplyResults( currentPosition );
            }
        }

        /// <summary>
        /// Runs between Init and ApplyResults. ApplyResults reads vEd0, vEd1, vRdc, vRd_max and the
        /// other design fields afterwards, and CreateArrangementStrategy_Model passes vEd1, vRdc
        /// and u_out_req into the arrangement models. Those fields therefore get their values in
        /// this step or keep their earlier ones.
        /// </summary>
        public abstract void Calculation( );

        /// <summary>
        /// Resets the error, the arrangement searches, the variants and the marker. Numeric design
        /// fields such as vRdc or d are left as they are until they are written again.
        /// </summary>
        public void Clear( )
        {
            m_markerChar = 65;
            ErrorID = EErrorID.None;
            m_ArrangementStrategies.Clear( );
            ArrangementVariants.Clear( );
            arrangementStrategy = null;
            selectedVariant = null;

            Results = null;
        }

        /// <summary>
        /// The order matters. Init clears and reloads the inputs, Calculation uses them, and
        /// ApplyResults publishes the outcome even when ErrorID is set, so a failed run still
        /// yields Results with IsSuccessful false.
        /// </summary>
        public void Start( IPosition position )
        {
            Init( position );
            Calculation( );
            ApplyResults( position );
        }

        private void Init( IPosition position )
        {
            // Clearing comes first so that errors and arrangements from a previous position do not
            // carry into this one.
            Clear( );
            // Stored so the SelectedVariant setter can rebuild results without being given a
            // position.
            currentPosition = position;

            m_GeometryModel = m_GeometryService?.CreateGeometryModel( position );

            SetConcreteValues(position);

            VEd = position.Loading.ShearLoad[Pointload.N];

            // With split pre-compression the two directions are averaged. For example, 1.0 and 2.0
            // N/mm² give a sigmaCd of 1.5 N/mm².
            if( position.Slab.PreCompression.IsSplitted )
                sigmaCd = ((position.Slab.PreCompression.PreCompressionX[Distributedload.N_mm2] + position.Slab.PreCompression.PreCompressionY[Distributedload.N_mm2]) / 2.0);
            else
                sigmaCd = position.Slab.PreCompression.PreCompression[Distributedload.N_mm2];

            // Without a geometry model, d keeps its value from the previous run (0 on a new
            // instance).
            if( m_GeometryModel != null )
                d = m_GeometryModel.dm;

            // The basic control perimeter u1 is taken at a distance of 2 * d. With d = 200 mm, it
            // lies 400 mm out.
            var perimeter = m_PerimeterService?.Get_u1( m_GeometryModel, 2 * d, true, true );
            if( perimeter != null )
                u1 = perimeter.length;

            perimeter = m_PerimeterService?.Get_u0( m_GeometryModel );
            if( perimeter != null )
                u0 = perimeter.length;

            // A u0 below 0.0001 mm counts as zero and is flagged. Init still carries on, and the
            // error only appears through ErrorID in the results.
            if( u0 < 0.0001 )
                ErrorID = EErrorID.EC2_u0_EQ_0;

            // Both helpers throw NotImplementedException for an unknown input mode, and the
            // exception propagates out of Start.
            roh = GetReinforcementRatio(position);
            beta = GetLoadIncreaseFactor(position);

            ralrotiaLayout = position.RalroTia.RalrotiaLayout;
            ralrotiaStudDiameter = position.RalroTia.RalrotiaStudDiameter[Linear.mm];
            // Overrides the field default of 0.5 with the position's value before any arrangement
            // model is built.
            sr0_Factor = position.RalroTia.DistanceToFirstStud;
        }

        
        /// <summary>
        /// Used to compute fcd = alphaCC * fck / gammaC. With these defaults, fck 30 gives fcd 20
        /// N/mm².
        /// </summary>
        protected double alphaCC = 1.0;
        protected double gammaC = 1.5;
        protected virtual void SetConcreteValues(IPosition position)
        {
            fck = 0;
            // Matches grades written like "C30/37", with optional spaces, and takes the first
            // two-digit group as fck. "C30/37" yields fck 30.
            var r = new Regex("C *(\\d{2}) *\\/ *(\\d{2})");
            var m = r.Match(position.Slab.ConcreteGrade);
            if (m.Success)
            {
                fck = System.Convert.ToDouble(m.Groups[1].Value);
            }
            else
            {
                // A grade that does not match the pattern is read as a plain number. If that also
                // fails, TryParse leaves fck at 0, and fcd becomes 0 as well.
                double.TryParse(position.Slab.ConcreteGrade, out fck);
            }

            fcd = alphaCC * fck / gammaC;
        }

        /// <summary>
        /// Both input modes store the ratio as a percentage, and the method returns a fraction: 1.5
        /// becomes 0.015. An input object of the wrong type gives 0.
        /// </summary>
        private double GetReinforcementRatio( IPosition position )
        {
            switch( position.Reinforcement.InputMode )
            {
                case EReinforcementInput.RatioHeight:
                    {
                        var input = position.Reinforcement.Input as IReinforcementInputRatioHeight;
                        if( input == null )
                            return 0.0;

                        return input.ReinforcementRatio / 100.0;
                    }

                case EReinforcementInput.Layers:
                    {
                        var input = position.Reinforcement.Input as IReinforcementInputLayers;
                        if( input == null )
                            return 0.0;

                        return input.ReinforcementRatio / 100.0;
                    }

                default:
                    throw new NotImplementedException( string.Format( "ReinforcementInputMode \"{0}\" not found!", position.Reinforcement.InputMode ) );
            }
        }

        /// <summary>
        /// Every known mode returns the same stored factor. The mode only decides between returning
        /// that value and throwing.
        /// </summary>
        private double GetLoadIncreaseFactor( IPosition position )
        {
            switch( position.Loading.LoadIncreaseFactorInput )
            {
                case ELoadIncreaseFactor.Calculated:
                    return position.Loading.LoadIncreaseFactor;

                case ELoadIncreaseFactor.Default:
                    return position.Loading.LoadIncreaseFactor;

                case ELoadIncreaseFactor.Input:
                    return position.Loading.LoadIncreaseFactor;

                default:
                    throw new NotImplementedException( string.Format( "LoadIncreaseFactorInput \"{0}\" not found!", position.Loading.LoadIncreaseFactorInput ) );
            }
        }

        #region Find Arrangement 


        /// <summary>
        /// Search anchor arrangement.
        /// </summary>
        protected void FindArrangement( )
        {
            // The geometry's flag sends every shape and location to the older search.
            if( m_GeometryModel.ArrangementAdditionalProperties.UseOldArrangement )
            {
                FindArrangement_OLD( );
                return;
            }

            // Routes by column shape and location. The listed shape and location combinations use
            // the newer multi-variant search, and every other combination uses the older one.
            switch( m_GeometryModel.ColumnType )
            {
                case EColumnShape.Rectangular:
                    {
                        switch( m_GeometryModel.EdgeType )
                        {
                            case EColumnLocation.Internal:
                            case EColumnLocation.ReentrantCorner:
                            case EColumnLocation.Corner:
                                FindArrangement_NEW( );
                                break;

                            case EColumnLocation.WallEnd:
                            // Wall end and wall corner locations both follow this rule.
                            case EColumnLocation.WallCorner:
                                // At a wall end, a fixed cruciform layout goes through the older
                                // search and all other layouts through the newer one.
                                if( ralrotiaLayout == ERalrotiaLayout.Cruciform )
                                    FindArrangement_OLD( );
                                else
                                    FindArrangement_NEW( );
                                break;

                            case EColumnLocation.Edge:
                                FindArrangement_NEW( );
                                break;

                            default:
                                FindArrangement_OLD( );
                                break;
                        }
                    }
                    break;

                // Circular columns use the newer search at corner, internal, edge and re-entrant
                // corner locations. Any other location falls back to the older search.
                case EColumnShape.Circular:
                    {
                        var loc = m_GeometryModel.EdgeType;

                        if( loc == EColumnLocation.Corner || loc == EColumnLocation.Internal || loc == EColumnLocation.Edge  || loc == EColumnLocation.ReentrantCorner )
                            FindArrangement_NEW( );
                        else
                            FindArrangement_OLD( );
                    }
                    break;

                // Unlike circular columns, an oval column at an edge goes to the older search.
                case EColumnShape.Oval:
                    {
                        var loc = m_GeometryModel.EdgeType;

                        if( loc == EColumnLocation.Corner || loc == EColumnLocation.Internal || loc == EColumnLocation.ReentrantCorner )
                            FindArrangement_NEW( );
                        else
                            FindArrangement_OLD( );
                    }
                    break;

                // L-shaped columns run no arrangement search here, so arrangementStrategy stays null
                // unless it is set elsewhere.
                case EColumnShape.L:
                    break;

                default:
                    FindArrangement_OLD( );
                    break;
            }
        }

        /// <summary>
        /// Each call builds a fresh snapshot of the current fields, so d, vEd1, vRdc and u_out_req
        /// must already be set when FindArrangement runs. Only sr_Factor differs between models.
        /// The minimum anchor count is 3 when the national annex flag RailMinLengthFromColumnFace
        /// is set, and 2 otherwise.
        /// </summary>
        private ArrangementStrategy_Model CreateArrangementStrategy_Model( double sr_Factor = 0.75 )
        {
            return new ArrangementStrategy_Model( )
            {
                PerimeterService = m_PerimeterService,
                ArrangementService = m_ArrangementService,
                GeometryModel = m_GeometryModel,
                d = d,
                u_out_req = u_out_req,
                fck = fck,
                vEd1 = vEd1,
                vRdc = vRdc,
                u1 = u1,
                RalrotiaStudDiameter = ralrotiaStudDiameter,
                sr0_Factor = sr0_Factor,
                sr_Factor = sr_Factor,
                minimumAnchorCount = m_ValueProviderService.NationalAnnexParametersEc2.RailMinLengthFromColumnFace ? 3 : 2  // Minimum 1 Stud in lenght + 2 × Studdistance
            };
        }

        /// <summary>
        /// Search anchor arrangement.
        /// </summary>
        protected void FindArrangement_NEW( )
        {
            // Collects up to six searches, two per layout (sr factors 0.75 and 0.6), limited by
            // the chosen layout. Radial 30° and cruciform layouts are tried only for rectangular
            // columns.
            var arrangementStrategies = new List<ArrangementStrategy_OneOfMany_Base>( );

            // Find arrangement radial 30 degree
            if( m_GeometryModel.ColumnType == EColumnShape.Rectangular )
            {
                if( ralrotiaLayout == ERalrotiaLayout.auto || ralrotiaLayout == ERalrotiaLayout.Radial_30 )
                {
                    arrangementStrategies.Add( new ArrangementStrategy_Radial_OneOfMany( CreateArrangementStrategy_Model( 0.75 ), EArrangementType.Radial_30_Degree ) );
                    arrangementStrategies.Add( new ArrangementStrategy_Radial_OneOfMany( CreateArrangementStrategy_Model( 0.6 ), EArrangementType.Radial_30_Degree ) );
                }
            }

            // Find arrangement radial 45 degree
            if( ralrotiaLayout == ERalrotiaLayout.auto || ralrotiaLayout == ERalrotiaLayout.Radial_45 )
            {
                arrangementStrategies.Add( new ArrangementStrategy_Radial_OneOfMany( CreateArrangementStrategy_Model( 0.75 ), EArrangementType.Radial_45_Degree ) );
                arrangementStrategies.Add( new ArrangementStrategy_Radial_OneOfMany( CreateArrangementStrategy_Model( 0.6 ), EArrangementType.Radial_45_Degree ) );
            }

            // Find arrangement cruciform
            if( m_GeometryModel.ColumnType == EColumnShape.Rectangular )
            {
                if( ralrotiaLayout == ERalrotiaLayout.auto || ralrotiaLayout == ERalrotiaLayout.Cruciform )
                {
                    arrangementStrategies.Add( new ArrangementStrategy_Cruciform_OneOfMany( CreateArrangementStrategy_Model( 0.75 ), EArrangementType.Cruciform ) );
                    arrangementStrategies.Add( new ArrangementStrategy_Cruciform_OneOfMany( CreateArrangementStrategy_Model( 0.6 ), EArrangementType.Cruciform ) );
                }
            }

            // Every search runs, and all of its variants are gathered so a caller can later pick
            // one through SelectedVariant.
            foreach( var asoom in arrangementStrategies )
            {
                asoom.Run( );
                ArrangementVariants.AddRange( asoom.ArrangementVariants );
            }

            var errors = arrangementStrategies.Where( n => n.ErrorID != EErrorID.None ).Select( m => m.ErrorID );
            // An error is recorded only when every search failed. With an empty list, for example
            // a circular column with layout Cruciform, the else branch runs and ends in
            // Arrangement_no_arrangement_found.
            if( errors.Count( ) > 0 && errors.Count( ) == arrangementStrategies.Count( ) )
            {
                // When all searches failed, TopStudCountNotInWidth is preferred, then
                // SmearingLoadError, and otherwise the first error found.
                if( errors.Any( n => n == EErrorID.Arrangement_TopStudCountNotInWidth ) )
                    ErrorID = EErrorID.Arrangement_TopStudCountNotInWidth;
                else if( errors.Any( n => n == EErrorID.Arrangement_SmearingLoadError ) )
                    ErrorID = EErrorID.Arrangement_SmearingLoadError;
                else
                    ErrorID = errors.First( );
            }
            else
            {
                // Ranks successful searches by a cost: 100 per rail, plus the anchor count times
                // the cross-section area of the first rail's anchor diameter. For example, 8 rails
                // with 40 anchors of 10 mm score 800 + 40 × 78.54 ≈ 3942, so the rail count weighs
                // heavily.
                var most_economical_strategies = arrangementStrategies.OfType<ArrangementStrategy_OneOfMany_Base>( ).Where( n => n.MostEconomicalArrangementStrategy != null && n.MostEconomicalArrangementStrategy.ErrorID == EErrorID.None && n.MostEconomicalArrangementStrategy.AnchorCount > 0 )
                    .OrderBy( m => m.MostEconomicalArrangementStrategy.Arrangement.Rails.Count * 100 + m.MostEconomicalArrangementStrategy.AnchorCount * Math.PI / 4.0 * Math.Pow( m.MostEconomicalArrangementStrategy.Arrangement.Rails.First( ).AnchorDiameter, 2 ) )
                    .Select( n => n.MostEconomicalArrangementStrategy );

                arrangementStrategy = most_economical_strategies.FirstOrDefault( );

                if( arrangementStrategy == null )
                {
                    // When no search produced a usable result, the first search's best result is
                    // taken. That result may carry an error, which is then copied into ErrorID
                    // below.
                    arrangementStrategy = arrangementStrategies.FirstOrDefault( )?.MostEconomicalArrangementStrategy;

                    if( arrangementStrategy == null )
                    {
                        ErrorID = EErrorID.Arrangement_no_arrangement_found;
                        return;
                    }
                }

                // Re-enumerates the ranked results. If none uses anchors below 24.9 mm but some
                // use 25 mm ones, the design is rejected and no arrangement is kept.
                var anyarrangement_D_less_as_25mm = most_economical_strategies.OfType<IArrangementVariant>().Where( n => n.ErrorID == EErrorID.None && n.AnchorDiameter < 24.9 ).Count( );
                var anyarrangement_D_eq_25mm = most_economical_strategies.OfType<IArrangementVariant>().Where( n => n.ErrorID == EErrorID.None && Math.Abs( n.AnchorDiameter - 25.0 ) < 0.01 ).Count( );
                if( anyarrangement_D_less_as_25mm == 0 && anyarrangement_D_eq_25mm > 0 )
                {
                    ErrorID = EErrorID.Arrangement_no_design_proof_possible_with_diameter_smaller_25mm;
                    arrangementStrategy = null;
                    return;
                }

                // Written to the field directly so the setter does not rebuild results during the
                // search.
                selectedVariant = arrangementStrategy as IArrangementVariant;

                if( ErrorID == EErrorID.None && arrangementStrategy.ErrorID != EErrorID.None )
                    ErrorID = arrangementStrategy.ErrorID;

                // Set distanz 30 *and* 45 degree
                ls_req_30Degree = m_ArrangementStrategies.Where( n => n.ArrangementType == EArrangementType.Radial_30_Degree ).Any( ) ?
                    m_ArrangementStrategies.Where( n => n.ArrangementType == EArrangementType.Radial_30_Degree ).First( ).ls_req : -1.0;

                // Each required length is the ls_req of the first strategy of that type in
                // m_ArrangementStrategies, or -1.0 when there is no such strategy.
                ls_req_45Degree = m_ArrangementStrategies.Where( n => n.ArrangementType == EArrangementType.Radial_45_Degree ).Any( ) ?
                    m_ArrangementStrategies.Where( n => n.ArrangementType == EArrangementType.Radial_45_Degree ).First( ).ls_req : -1.0;
            }
        }

        /// <summary>
        /// Search anchor arrangement. Depricated.
        /// </summary>
        protected void FindArrangement_OLD( )
        {
            // One model with sr factor 0.75 is shared by all searches, which are appended to
            // m_ArrangementStrategies. Radial 30° and 45° are always tried; cruciform only for
            // rectangular columns.
            var model = CreateArrangementStrategy_Model( 0.75 );
            m_ArrangementStrategies.Add( new ArrangementStrategy_Radial( model, EArrangementType.Radial_30_Degree ) );
            m_ArrangementStrategies.Add( new ArrangementStrategy_Radial( model, EArrangementType.Radial_45_Degree ) );

            if( m_GeometryModel.ColumnType == EColumnShape.Rectangular )
                m_ArrangementStrategies.Add( new ArrangementStrategy_Cruciform( model, EArrangementType.Cruciform ) );

            foreach( var asb in m_ArrangementStrategies )
                asb.Run( );

            var errors = m_ArrangementStrategies.Where( n => n.ErrorID != EErrorID.None ).Select( m => m.ErrorID );
            // As in the newer search, an error is taken only when every search failed. Here it is
            // simply the first error.
            if( errors.Count( ) > 0 && errors.Count( ) == m_ArrangementStrategies.Count( ) )
                ErrorID = errors.First( );
            else
            {
                switch( ralrotiaLayout )
                {
                    // In auto mode, the successful search with the fewest anchors wins. If none
                    // succeeded, the first search is used and its error is reported below.
                    case ERalrotiaLayout.auto:
                        {
                            var arrangements = m_ArrangementStrategies.Where( n => n.ErrorID == EErrorID.None && n.AnchorCount > 0 )
                                .OrderBy( m => m.AnchorCount );

                            arrangementStrategy = arrangements.FirstOrDefault( );
                            if( arrangementStrategy == null )
                                arrangementStrategy = m_ArrangementStrategies.FirstOrDefault( );
                        }
                        break;

                    // A fixed layout takes its own search even when that search failed, so the
                    // search's error reaches ErrorID.
                    case ERalrotiaLayout.Radial_30:
                        arrangementStrategy = m_ArrangementStrategies.Where( n => n.ArrangementType == EArrangementType.Radial_30_Degree ).FirstOrDefault( );
                        break;

                    case ERalrotiaLayout.Radial_45:
                        arrangementStrategy = m_ArrangementStrategies.Where( n => n.ArrangementType == EArrangementType.Radial_45_Degree ).FirstOrDefault( );
                        break;

                    // A non-rectangular column has no cruciform search, so this yields null and
                    // the no-arrangement error below.
                    case ERalrotiaLayout.Cruciform:
                        arrangementStrategy = m_ArrangementStrategies.Where( n => n.ArrangementType == EArrangementType.Cruciform ).FirstOrDefault( );
                        break;
                }

                if( arrangementStrategy == null )
                {
                    if( ErrorID == EErrorID.None )
                        ErrorID = EErrorID.Arrangement_no_arrangement_found;
                }
                else if( ErrorID == EErrorID.None && arrangementStrategy.ErrorID != EErrorID.None )
                    ErrorID = arrangementStrategy.ErrorID;

                // Set distanz 30 *and* 45 degree
                ls_req_30Degree = m_ArrangementStrategies.Where( n => n.ArrangementType == EArrangementType.Radial_30_Degree ).First( ).ls_req;
                // Both radial searches are always added here, so First finds a match for each
                // type.
                ls_req_45Degree = m_ArrangementStrategies.Where( n => n.ArrangementType == EArrangementType.Radial_45_Degree ).First( ).ls_req;
            }
        }
   
        #endregion

        #region Results

        /// <summary>
        /// Aplay Results
        /// </summary>
        /// <param name="position"></param>
        public void ApplyResults( IPosition position )
        {
            // *****************
            // Create Result
            var r = new EC2Results( );

            // Results are built on every call, including after errors. IsSuccessful only mirrors
            // ErrorID.
            r.DesignCode = "BS EN 1992-1-1:2004 + UK NA";
            r.IsSuccessful = ErrorID == EErrorID.None;
            r.ErrorID = ErrorID;

            // Basic Data
            r.fck.set_Value(Distributedload.N_mm2, fck);
            r.d.set_Value(Linear.mm, d);

            // Reports roh1, not the input ratio roh that Init reads.
            r.Roh_L = roh1;

            // Perimeters
            r.u0.set_Value(Linear.mm, u0);
            r.u1.set_Value(Linear.mm, u1);

            // Shear stresses
            r.vEd0.set_Value(Distributedload.N_mm2, vEd0);       // Shear stress on basic control perimeter
            r.vEd1.set_Value(Distributedload.N_mm2, vEd1);       // Shear stress on control perimeter (eqiv. to maximal allowed shear queztion stress)

            r.vRdc.set_Value(Distributedload.N_mm2, vRdc);
            r.vRd_max.set_Value(Distributedload.N_mm2, vRd_max);
            r.vRdc_max.set_Value(Distributedload.N_mm2, vRdc_max);

            r.IsShearreinforcement_necessary = shearreinforcement_necessary;

            r.u_out_req.set_Value(Linear.mm, u_out_req);

            // Plastic shear distribution results are attached only when the load-increase factor
            // is calculated, and only if the load-increase service's results implement the EC2
            // interface. Otherwise this stays null.
            r.PlasticShearStessDistribution = position.Loading.LoadIncreaseFactorInput == ELoadIncreaseFactor.Calculated ? (m_ServiceProvider.GetService<ILoadIncreaseService>()?.Results as IEC2PlasticShearStessDistributionResults) : null;

            
            r.d_VEd0_EQ_VRd0max.set_Value(Linear.mm, d_VEd0_EQ_VRd0max);
            r.beta_x_VEd_VEd0_EQ_VRd0max.set_Value(Pointload.N, beta_x_VEd_VEd0_EQ_VRd0max);

            r.RohL_VEd_EQ_VRdmax = RohL_VEd_EQ_VRdmax;
            r.Concrete_VEd_EQ_VRdmax = Concrete_VEd_EQ_VRdmax;
            r.SigmaCp_VEd_EQ_VRdmax.set_Value(Distributedload.N_mm2, SigmaCp_VEd_EQ_VRdmax);
            r.beta_x_VEd_VEd_EQ_VRdmax.set_Value(Pointload.N, beta_x_VEd_VEd_EQ_VRdmax);

            // Values that depend on the arrangement are set only when an arrangement is active.
            // Otherwise those members are left as EC2Results creates them.
            if( arrangementStrategy != null )
            {
                r.fyk.set_Value(Distributedload.N_mm2, arrangementStrategy.fyk);
                r.u_out_prov.set_Value(Linear.mm, arrangementStrategy.u_out_prov);
                r.ls_req.set_Value(Linear.mm, arrangementStrategy.ls_req);
                r.req_SlabSize.set_Value(Linear.mm, arrangementStrategy.req_SlabSize);
                r.vRd_cs.set_Value(Distributedload.N_mm2, arrangementStrategy.vRd_cs);
                r.Arrangement = arrangementStrategy.Arrangement;
                r.u_out = arrangementStrategy.u_out;
                r.u_out_prov.set_Value(Linear.mm, arrangementStrategy.u_out_prov);
                r.OpeningTangentLengths = arrangementStrategy.OpeningTangentLengths;

                if( r.Arrangement != null )
                {
                    // Groups are built in this order, so marking letters run across main,
                    // secondary and constructive rails. With two main groups and one secondary
                    // group, the main rails get A and B and the secondary rails get C.
                    r.MainRails = CreateRailResults( r.Arrangement.Rails, EPositionAndDirection.MainRail );
                    r.SecondaryRails = CreateRailResults( r.Arrangement.Rails, EPositionAndDirection.SecondaryRail );
                    r.ConstructiveRails = CreateRailResults( r.Arrangement.Rails, EPositionAndDirection.ConstructiveRail );

                    // Adds a warning only in the UK region, and only when a main-rail stud exceeds
                    // its height limit.
                    var vMinHeight = CheckStudRailHeight();

                    if( vMinHeight != null )
                        r.ValidationStates.Add( vMinHeight );
                }
            }

            // *****************
            // Create Result
            Results = r;

            // Writes the arrangement back to the position. It is null when no arrangement is
            // active.
            position.Results.Arrangement = r.Arrangement;
        }

        /// <summary>
        /// Groups rails of one kind by SystemReference. Each group gives one result line, holding
        /// the number of rails that share the reference and data taken from the group's first rail.
        /// Returns null when there are no rails, or none of this kind.
        /// </summary>
        private List<IRailResults> CreateRailResults( IEnumerable<IRail> rails, EPositionAndDirection isTypeOf )
        {
            if( rails == null || rails.Count( ) == 0 )
                return null;

            // Filter
            var diffrails = rails.Where( n => n.IsTypeOf == isTypeOf ).Distinct( new DistinctRailComparer( ) );

            if( diffrails == null || diffrails.Count( ) == 0 )
                return null;

            // Create
            var r = new List<IRailResults>( );

            foreach( var diffRail in diffrails )
            {
                // Rails of this kind with the same SystemReference, including the distinct rail
                // itself. Lengths are not compared, so only the first rail's length is reported.
                var by_same_length = rails.Where( n => n.IsTypeOf == isTypeOf ).Where( n => n.SystemReference == diffRail.SystemReference );

                var rr = new StudResults( );
                rr.RailCount = by_same_length.Count( );

                var rail = by_same_length.First( );
                rr.RailLength.set_Value(Linear.mm, rail.Length);
                rr.StudCount = rail.AnchorPositions.Count;
                rr.StudDiameter.set_Value(Linear.mm, rail.AnchorDiameter);
                // Stud spacing is the distance between the first two anchor positions, so each
                // rail here needs at least two anchors.
                rr.StudDistance.set_Value(Linear.mm, (rail.AnchorPositions[1] - rail.AnchorPositions[0]).Length);
                rr.StudHeight.set_Value(Linear.mm, rail.AnchorHeight);
                rr.SystemReference = rail.SystemReference;
                // Each group takes the next letter from m_markerChar and stamps it on every rail
                // in the group, so the rails and the result line carry the same mark.
                rr.Marking = ((char)m_markerChar).ToString();

                r.Add( rr );

                rails.Where( n => n.IsTypeOf == isTypeOf && n.SystemReference == rail.SystemReference ).ToList( ).ForEach( n => { n.Marking = rr.Marking; } );

                // The counter keeps running across calls. Clear and the SelectedVariant setter
                // restart it at 'A'.
                m_markerChar++;
            }

            return r;
        }

        /// <summary>
        /// Check whether the stud height of the main rails exceeds the limit for the UK region
        /// </summary>
        /// <returns></returns>
        private IValidationState CheckStudRailHeight( )
        {
            // Null means no warning. It is returned outside the UK, without an arrangement, or
            // when no main rail has anchors.
            if( m_GeometryModel.Region != ERegion.UnitedKingdom )
                return null;

            if( arrangementStrategy.Arrangement == null )
                return null;

            var rail_main = arrangementStrategy.Arrangement.Rails.Where( n => n.IsTypeOf == EPositionAndDirection.MainRail && n.AnchorPositions.Count > 0 ).FirstOrDefault();
            if( rail_main == null )
                return null;

            var precission = 0.01;

            // Each listed diameter, matched within 0.01 mm, has its own height limit with a 0.001
            // mm margin. For example, a 12 mm stud of height 1146 exceeds 1145.001 and triggers
            // the warning. Other diameters never warn.
            if( ( Math.Abs( rail_main.AnchorDiameter - 10.0 ) < precission && rail_main.AnchorHeight > (1160- 10.0) + 0.001 ) ||
                ( Math.Abs( rail_main.AnchorDiameter - 12.0 ) < precission && rail_main.AnchorHeight > 1145.0 + 0.001 ) ||
                ( Math.Abs( rail_main.AnchorDiameter - 16.0 ) < precission && rail_main.AnchorHeight > 1130.0 + 0.001 ) || 
                ( Math.Abs( rail_main.AnchorDiameter - 20.0 ) < precission && rail_main.AnchorHeight > 1100.0 + 0.001 ) ||
                ( Math.Abs( rail_main.AnchorDiameter - 25.0 ) < precission && rail_main.AnchorHeight > 1095.0 + 0.001 ) )
            {
                return new ValidationState( ) 
                { 
                    ErrorId = 18,
                    State = EValidationStatus.Warning
                };
            }

            return null;
        }

        /// <summary>
        /// Distinct Comparer
        /// </summary>
        class DistinctRailComparer : IEqualityComparer<IRail>
        {
            /// <summary>
            /// Two rails are equal when their SystemReference matches. Null equals only null.
            /// </summary>
            public bool Equals( IRail x, IRail y )
            {
                if( Object.ReferenceEquals( x, y ) )
                    return true;

                if( Object.ReferenceEquals( x, null ) || Object.ReferenceEquals( y, null ) )
                    return false;

                return x.SystemReference == y.SystemReference;
            }

            /// <summary>
            /// Hashing by IsTypeOf keeps equal rails in the same bucket, because CreateRailResults
            /// only compares rails of one kind.
            /// </summary>
            public int GetHashCode( IRail obj )
            {
                // Hash without Length, cause rails can haven different lengts!
                return obj.IsTypeOf.GetHashCode( );
            }
        }

        #endregion

        #region Protected variables


        /// <summary>
        /// Current marking letter as a character code. It is 0 on a new instance until Clear sets
        /// it to 65 ('A').
        /// </summary>
        private int m_markerChar;

        /// <summary>
        /// Filled only by the older search, and emptied by Clear on each run.
        /// </summary>
        protected List<ArrangementStrategy_Base> m_ArrangementStrategies = new List<ArrangementStrategy_Base>();

        /// <summary>
        /// Default first-stud distance factor, replaced in Init by the position's value.
        /// </summary>
        private double sr0_Factor = 0.5;


        #endregion

        #region protected values

        protected double d;
        protected double fck;
        protected double fcd;
        protected double u0;
        protected double u1;

        protected double roh;//current input

        protected double roh1;	//0.02 max.
        protected double beta;	//current input

        protected double kappa;
        protected double CRdc;
        protected double vRdc_min;
        protected double vRdc;
        protected double vRdc_max;

        protected double d_VEd0_EQ_VRd0max;
        protected double beta_x_VEd_VEd0_EQ_VRd0max;

        protected double RohL_VEd_EQ_VRdmax;
        protected string Concrete_VEd_EQ_VRdmax;
        protected double SigmaCp_VEd_EQ_VRdmax;
        protected double beta_x_VEd_VEd_EQ_VRdmax;

        protected double VEd;

        protected double vEd0;
        protected double vEd1;                 // maximal allowed value for vEd (tangential shear)
        protected double vRd_max;

        protected double sigmaCd;              // stress

        protected double u_out_req;            // U_out_required [mm]
        protected double ls_req_30Degree, ls_req_45Degree;

        /// <summary>
        /// Several steps set it only while it is None, so an earlier error usually wins. The
        /// all-searches-failed branches and the 25 mm rejection overwrite it directly.
        /// </summary>
        protected EErrorID ErrorID;            // Holds the an error if occurs
        protected bool shearreinforcement_necessary;

        protected ERalrotiaLayout ralrotiaLayout;
        protected double ralrotiaStudDiameter;
        /// <summary>
        /// The active arrangement. It is set by FindArrangement or SelectedVariant and read by
        /// ApplyResults and CheckStudRailHeight.
        /// </summary>
        protected ArrangementStrategy_Base arrangementStrategy;

        private IArrangementVariant selectedVariant;
        private IPosition currentPosition;

        #endregion
    }
}
