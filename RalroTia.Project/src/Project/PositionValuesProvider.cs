/*
 * Supplies the option lists and default values that a position editor offers: shapes per column
 * location, concrete grades and stud diameters per region, layouts per shape, and load-increase
 * modes with a default factor per location. It also keeps dependent values inside the current
 * Position in step. Two binding sets do the work. Service bindings are created once in the
 * constructor; they read the model held by the PositionProvider and push results into this
 * object's notifying properties, including Position itself. Position bindings watch fields of the
 * current Position and write derived values back into it, and they are torn down and rebuilt
 * whenever Position is replaced. The parameterless constructor only creates the empty binding
 * sets, so nothing is bound until the two-argument constructor runs initBindings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using FentaVan.Bindings;
using FentaVan.Bindings.Storage;
using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.Services;

namespace RalroTia.Project
{
    internal class PositionValuesProvider : AbstractNotifyPropertyChanged, IPositionValuesProvider
    {
        private readonly PositionProvider m_modelProvider;
        private readonly IGeometryService m_geometryService;
        /// <summary>
        /// Bindings that read from the model provider; they are created once in initServiceBindings
        /// and never removed in this class.
        /// </summary>
        private readonly BindingCollection m_serviceBindings;
        /// <summary>
        /// Bindings into the current Position; the Position setter disposes and removes these
        /// before building a new set for the new value.
        /// </summary>
        private readonly BindingCollection m_positionBindings;

        #region private members

        private Position m_position;
        /// <summary>
        /// Each event args instance is built once per type, and its setter reuses it every time it
        /// raises a change.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_shapesArgs = EventExtensions.CreatePropertyChangedArgs<IPositionValuesProvider>(o => o.Shapes);
        private static readonly PropertyChangedEventArgs m_concretesArgs = EventExtensions.CreatePropertyChangedArgs<IPositionValuesProvider>(o => o.Concretes);
        private static readonly PropertyChangedEventArgs m_ralrotiaStudDiametersArgs = EventExtensions.CreatePropertyChangedArgs<IPositionValuesProvider>(o => o.RalrotiaStudDiameters);
        private static readonly PropertyChangedEventArgs m_defaultLoadIncreaseFactorArgs = EventExtensions.CreatePropertyChangedArgs<IPositionValuesProvider>(o => o.DefaultLoadIncreaseFactor);
        private static readonly PropertyChangedEventArgs m_ralrotiaLayoutsArgs = EventExtensions.CreatePropertyChangedArgs<IPositionValuesProvider>(o => o.RalrotiaLayouts);
        private static readonly PropertyChangedEventArgs m_loadIncreaseFactorModesArgs = EventExtensions.CreatePropertyChangedArgs<IPositionValuesProvider>(o => o.LoadIncreaseFactorModes);

        private ObservableCollection<EColumnShape> m_shapes;
        private ObservableCollection<string> m_concretes;
        private ObservableCollection<double> m_ralrotiaStudDiameters;
        private ObservableCollection<ERalrotiaLayout> m_ralrotiaLayouts;
        private ObservableCollection<ELoadIncreaseFactor> m_loadIncreaseFactorModes;
        /// <summary>
        /// Holds 0 until a binding assigns it, since a double field starts at zero.
        /// </summary>
        private double m_defaultLoadIncreaseFactor;

        #endregion private members

        /// <summary>
        /// Creates only the two binding collections and leaves m_modelProvider and
        /// m_geometryService null, so no binding exists after this constructor alone.
        /// </summary>
        public PositionValuesProvider()
        {
            this.m_serviceBindings = new BindingCollection();
            this.m_positionBindings = new BindingCollection();
        }

        public PositionValuesProvider(PositionProvider modelProvider, IGeometryService geometryService)
            : this()
        {
            // The geometry service is not null-checked here, yet GetRalroTiaLayouts reads it for
            // round and square columns.
            this.m_modelProvider = modelProvider.ThrowIfNull("modelProvider");
            this.m_geometryService = geometryService;
            // m_modelProvider must be assigned before this call, because every service binding
            // reads its Model.
            this.initBindings();
        }

        #region public members

        public PositionProvider ModelProvider
        {
            get { return this.m_modelProvider; }
        }

        public ObservableCollection<EColumnShape> Shapes
        {
            get { return this.m_shapes; }
            set
            {
                // This compares references, and each provider method below returns a new
                // collection, so every binding update raises a change even when the items are the
                // same.
                if (this.m_shapes != value)
                {
                    this.m_shapes = value;
                    this.firePropertyChangedEvent(m_shapesArgs);
                }
            }
        }

        public ObservableCollection<string> Concretes
        {
            get { return this.m_concretes; }
            set
            {
                if (this.m_concretes != value)
                {
                    this.m_concretes = value;
                    this.firePropertyChangedEvent(m_concretesArgs);
                }
            }
        }

        public ObservableCollection<double> RalrotiaStudDiameters
        {
            get { return this.m_ralrotiaStudDiameters; }
            set
            {
                if (this.m_ralrotiaStudDiameters != value)
                {
                    this.m_ralrotiaStudDiameters = value;
                    this.firePropertyChangedEvent(m_ralrotiaStudDiametersArgs);
                }
            }
        }

        public ObservableCollection<ERalrotiaLayout> RalrotiaLayouts
        {
            get { return this.m_ralrotiaLayouts; }
            set
            {
                if (this.m_ralrotiaLayouts != value)
                {
                    this.m_ralrotiaLayouts = value;
                    this.firePropertyChangedEvent(m_ralrotiaLayoutsArgs);
                }
            }
        }

        public ObservableCollection<ELoadIncreaseFactor> LoadIncreaseFactorModes
        {
            get { return this.m_loadIncreaseFactorModes; }
            set
            {
                if (this.m_loadIncreaseFactorModes != value)
                {
                    this.m_loadIncreaseFactorModes = value;
                    this.firePropertyChangedEvent(m_loadIncreaseFactorModesArgs);
                }
            }
        }

        public double DefaultLoadIncreaseFactor
        {
            get { return this.m_defaultLoadIncreaseFactor; }
            set
            {
                // double.Equals treats two NaN values as equal, unlike !=, so assigning NaN a
                // second time raises no further change event.
                if (!this.m_defaultLoadIncreaseFactor.Equals(value))
                {
                    this.m_defaultLoadIncreaseFactor = value;
                    this.firePropertyChangedEvent(m_defaultLoadIncreaseFactorArgs);
                }
            }
        }

        public Position Position
        {
            get { return this.m_position; }
            set
            {
                if (this.m_position != value)
                {
                    // ToList takes a snapshot first, because removing items from
                    // m_positionBindings while enumerating it directly would break the loop.
                    foreach (var disposable in this.m_positionBindings.OfType<IDisposable>().ToList())
                    {
                        disposable.Dispose();
                        this.m_positionBindings.Remove((IBindingNode)disposable);
                    }

                    // The new value is stored before initPositionBindings runs, because the
                    // position binding expressions read the m_position field.
                    this.m_position = value;

                    this.initPositionBindings();
                }
            }
        }

        #region public bindings

        /// <summary>
        /// Every location gets the full shape list, except that the Australia region drops Oval; a
        /// null Position is treated as not Australian.
        /// </summary>
        public ObservableCollection<EColumnShape> GetShapesForLocation(EColumnLocation location)
        {
            switch (location)
            {
                default:
                    if (this.Position != null && this.Position.Region == ERegion.Australia)
                    {
                        return new ObservableCollection<EColumnShape> { EColumnShape.Rectangular, EColumnShape.Circular };
                    }

                    return new ObservableCollection<EColumnShape> { EColumnShape.Rectangular, EColumnShape.Circular, EColumnShape.Oval };
            }
        }

        /// <summary>
        /// For example, Internal yields Input, Default and Calculated, while a location other than
        /// Internal, Edge or Corner yields only Input and Calculated.
        /// </summary>
        public ObservableCollection<ELoadIncreaseFactor> GetDefaultLoadIncreaseFactorModes(EColumnLocation location)
        {
            // Default is offered only where the location has a default factor.
            if (double.IsNaN(this.GetDefaultLoadIncreaseFactor(location)))
            {
                return new ObservableCollection<ELoadIncreaseFactor> { ELoadIncreaseFactor.Input, ELoadIncreaseFactor.Calculated };
            }

            return new ObservableCollection<ELoadIncreaseFactor> { ELoadIncreaseFactor.Input, ELoadIncreaseFactor.Default, ELoadIncreaseFactor.Calculated };
        }

        /// <summary>
        /// NaN means the location has no default factor, and callers test for it with double.IsNaN;
        /// for example Internal gives 1.15 and Corner gives 1.5.
        /// </summary>
        public double GetDefaultLoadIncreaseFactor(EColumnLocation location)
        {
            switch (location)
            {
                case EColumnLocation.Internal:
                    return 1.15d;
                case EColumnLocation.Edge:
                    return 1.4d;
                case EColumnLocation.Corner:
                    return 1.5d;
                default:
                    return double.NaN;
            }
        }

        /// <summary>
        /// Rectangular is the only shape offered Cruciform, and every shape is offered auto.
        /// </summary>
        public ObservableCollection<ERalrotiaLayout> GetRalroTiaLayouts(EColumnShape shape)
        {
            switch (shape)
            {
                case EColumnShape.Rectangular:
                    {
                        return new ObservableCollection<ERalrotiaLayout>
                        {
                            ERalrotiaLayout.auto,
                            ERalrotiaLayout.Radial_30,
                            ERalrotiaLayout.Radial_45,
                            ERalrotiaLayout.Cruciform
                        };
                    }
                case EColumnShape.Circular:
                case EColumnShape.Oval:
                    // For an EC2 design with the newer arrangement, circular and oval columns may
                    // only use auto; this dereferences both m_position and m_geometryService.
                    if (this.m_position.DesignCode == EDesignCode.EC2UK && !this.m_geometryService.UseOldArrangement)
                    {
                        return new ObservableCollection<ERalrotiaLayout>
                        {
                            ERalrotiaLayout.auto
                        };
                    }

                    return new ObservableCollection<ERalrotiaLayout>
                    {
                        ERalrotiaLayout.auto,
                        ERalrotiaLayout.Radial_30,
                        ERalrotiaLayout.Radial_45
                    };
                // Any other shape gets the same three layouts as a circular column outside the EC2
                // case, without reading the position or the geometry service.
                default:
                    return new ObservableCollection<ERalrotiaLayout>
                    {
                        ERalrotiaLayout.auto,
                        ERalrotiaLayout.Radial_30,
                        ERalrotiaLayout.Radial_45
                    };
            }
        }

        #endregion public bindings

        #endregion public members

        #region private methods

        /// <summary>
        /// Called only from the two-argument constructor; service bindings are added first, then
        /// position bindings against whatever m_position holds.
        /// </summary>
        private void initBindings()
        {
            this.initServiceBindings();
            this.initPositionBindings();
        }

        private void initServiceBindings()
        {
            // Each call pairs a source expression, a target property and a converter from source
            // value to target value; for example, the column location feeds GetShapesForLocation,
            // whose list goes into Shapes.
            this.m_serviceBindings.AddOneWay(() => this.m_modelProvider.Model.Column.Location, () => this.Shapes, this.GetShapesForLocation);
            this.m_serviceBindings.AddOneWay(() => this.m_modelProvider.Model.Region, () => this.Concretes, this.GetConcretesForRegion);
            this.m_serviceBindings.AddOneWay(() => this.m_modelProvider.Model.Region, () => this.RalrotiaStudDiameters, this.GetRalrotiaStudDiametersForRegion);
            // Position follows the model itself, cast from IPosition to Position; the cast throws
            // if the model is a different IPosition implementation, and assigning Position
            // rebuilds the position bindings.
            this.m_serviceBindings.AddOneWay(() => this.m_modelProvider.Model, () => this.Position, (IPosition modelData) => (Position)modelData);
            this.m_serviceBindings.AddOneWay(() => this.m_modelProvider.Model.Column.Location, () => this.LoadIncreaseFactorModes, this.GetDefaultLoadIncreaseFactorModes);
            // The location also drives the default factor that the Default load-increase mode
            // copies into the position's loading.
            this.m_serviceBindings.AddOneWay(() => this.m_modelProvider.Model.Column.Location, () => this.DefaultLoadIncreaseFactor, this.GetDefaultLoadIncreaseFactor, 0d);
            // The only source here is the column shape, although GetRalroTiaLayouts also reads the
            // design code from Position and the geometry service's arrangement flag.
            this.m_serviceBindings.AddOneWay(() => this.m_modelProvider.Model.Column.Shape, () => this.RalrotiaLayouts, this.GetRalroTiaLayouts);
        }

        private void initPositionBindings()
        {
            // A change of shape or of location recomputes Dimensions through GetCurrentDimensions;
            // the converter ignores its input and reads the column directly.
            this.m_positionBindings.AddOneWay(() => this.m_position.Column.Shape, () => this.m_position.Column.Dimensions, modelData => this.m_position.Column.GetCurrentDimensions());
            this.m_positionBindings.AddOneWay(() => this.m_position.Column.Location, () => this.m_position.Column.Dimensions, modelData => this.m_position.Column.GetCurrentDimensions());
            // A location change rewrites EdgePosition from the new location and the current edge
            // flags, through GetEdgePositionByLocation.
            this.m_positionBindings.AddOneWay(() => this.m_position.Column.Location, () => this.m_position.Column.Edge.EdgePosition, modelData => this.GetEdgePositionByLocation(modelData, this.m_position.Column.Edge.EdgePosition));

            // Switching the reinforcement input mode replaces Input with what GetInputByMode
            // returns for the position's reinforcement.
            this.m_positionBindings.AddOneWay(() => this.m_position.Reinforcement.InputMode, () => this.m_position.Reinforcement.Input,
                (EReinforcementInput modelData) => this.m_position.Reinforcement.GetInputByMode());

            this.m_positionBindings.AddOneWay(() => this.m_position.Reinforcement.InputMode, () => this.m_position.Reinforcement.Input,
                (EReinforcementInput modelData) => this.m_position.Reinforcement.GetInputByMode());

            // PreCompression is the mean of the X and Y values, and it is bound from both so that
            // a change to either recomputes it; for example, X 2 and Y 4 give 3.
            this.m_positionBindings.AddOneWay(() => this.m_position.Slab.PreCompression.PreCompressionX.Value, () => this.m_position.Slab.PreCompression.PreCompression.Value, modelData => (this.m_position.Slab.PreCompression.PreCompressionX.Value + this.m_position.Slab.PreCompression.PreCompressionY.Value) / 2d);
            this.m_positionBindings.AddOneWay(() => this.m_position.Slab.PreCompression.PreCompressionY.Value, () => this.m_position.Slab.PreCompression.PreCompression.Value, modelData => (this.m_position.Slab.PreCompression.PreCompressionX.Value + this.m_position.Slab.PreCompression.PreCompressionY.Value) / 2d);
            // Switching the mode to Default copies DefaultLoadIncreaseFactor into
            // LoadIncreaseFactor; Input and Calculated return the current factor, which leaves it
            // as it is.
            this.m_positionBindings.AddOneWay(() => this.m_position.Loading.LoadIncreaseFactorInput, () => this.m_position.Loading.LoadIncreaseFactor, (ELoadIncreaseFactor modelData) => modelData == ELoadIncreaseFactor.Default ? this.DefaultLoadIncreaseFactor : this.m_position.Loading.LoadIncreaseFactor, 0d);
            // On a location change, Calculated or Default mode takes the new location's default,
            // so moving to Corner gives 1.5; Input mode, or a location whose default is NaN, keeps
            // the current factor.
            this.m_positionBindings.AddOneWay(() => this.m_position.Column.Location, () => this.m_position.Loading.LoadIncreaseFactor, modelData =>
                {
                    var defaultLoadIncreaseFactor = this.GetDefaultLoadIncreaseFactor(modelData);
                    var loadIncreaseFactor = this.m_position.Loading.LoadIncreaseFactor;
                    if (this.m_position.Loading.LoadIncreaseFactorInput == ELoadIncreaseFactor.Calculated || this.m_position.Loading.LoadIncreaseFactorInput == ELoadIncreaseFactor.Default)
                    {
                        if (!double.IsNaN(defaultLoadIncreaseFactor))
                        {
                            return defaultLoadIncreaseFactor;
                        }

                        return loadIncreaseFactor;
                    }

                    return loadIncreaseFactor;
                }, 0d);
        }

        /// <summary>
        /// Builds the flags for the new location from scratch, so flags from the other axis are
        /// dropped; for example, Edge with current Right|Up gives Right only.
        /// </summary>
        protected EColumnEdge GetEdgePositionByLocation(EColumnLocation location, EColumnEdge current)
        {
            // Internal and any unlisted location yield None, so no edge flags are set.
            var result = EColumnEdge.None;

            switch (location)
            {
                case EColumnLocation.Internal:
                    result = EColumnEdge.None;
                    break;
                case EColumnLocation.Edge:
                    // XOR is true only when exactly one of the two sides is set; none set or both
                    // set is ambiguous, so Left is used.
                    if (current.HasFlag(EColumnEdge.Left) ^ current.HasFlag(EColumnEdge.Right))
                    {
                        result |= current.HasFlag(EColumnEdge.Left) ? EColumnEdge.Left : EColumnEdge.Right;
                    }
                    else
                    {
                        result |= EColumnEdge.Left;
                    }

                    break;
                // The side flag follows the Edge rule here too; for example, current Right|Up
                // stays Right|Up, and None becomes Left|Down.
                case EColumnLocation.Corner:
                    if (current.HasFlag(EColumnEdge.Left) ^ current.HasFlag(EColumnEdge.Right))
                    {
                        result |= current.HasFlag(EColumnEdge.Left) ? EColumnEdge.Left : EColumnEdge.Right;
                    }
                    else
                    {
                        result |= EColumnEdge.Left;
                    }

                    // A corner location also needs one slab edge, chosen by the same
                    // rule as the side, with Down as the fallback.
                    if (current.HasFlag(EColumnEdge.Down) ^ current.HasFlag(EColumnEdge.Up))
                    {
                        result |= current.HasFlag(EColumnEdge.Down) ? EColumnEdge.Down : EColumnEdge.Up;
                    }
                    else
                    {
                        result |= EColumnEdge.Down;
                    }

                    break;
            }

            return result;
        }

        /// <summary>
        /// Australia and the United Kingdom each get their own grade labels, and any other region
        /// gets an empty list, so Concretes is empty rather than null.
        /// </summary>
        protected ObservableCollection<string> GetConcretesForRegion(ERegion region)
        {
            switch (region)
            {
                case ERegion.Australia:
                    return new ObservableCollection<string>() { "20", "25", "32", "40", "50" };
                case ERegion.UnitedKingdom:
                    return new ObservableCollection<string>() { "C20/25", "C25/30", "C28/35", "C30/37", "C32/40", "C35/45", "C40/50", "C45/55", "C50/60" };
            }

            return new ObservableCollection<string>();
        }

        /// <summary>
        /// Each list starts with 0, and any other region gets only 0, so the returned list is never
        /// empty.
        /// </summary>
        protected ObservableCollection<double> GetRalrotiaStudDiametersForRegion(ERegion region)
        {
            switch (region)
            {
                case ERegion.Australia:
                    return new ObservableCollection<double>() { 0, 12, 16, 20, 24 };
                case ERegion.UnitedKingdom:
                    return new ObservableCollection<double>() { 0, 10, 12, 16, 20 };
            }

            return new ObservableCollection<double>() { 0 };
        }

        #endregion private methods

    }
}
