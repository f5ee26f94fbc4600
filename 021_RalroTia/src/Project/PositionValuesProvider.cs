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
    /// <summary>
    /// Supplies the option lists for the position that the model provider currently holds, and
    /// keeps dependent position values in step through one-way bindings that recompute a target
    /// whenever its source changes.
    /// </summary>
    internal class PositionValuesProvider : AbstractNotifyPropertyChanged, IPositionValuesProvider
    {
        private readonly PositionProvider m_modelProvider;
        private readonly IGeometryService m_geometryService;
        /// <summary>
        /// These bindings follow the model provider and live as long as this object, while the
        /// position bindings below are rebuilt whenever the Position changes.
        /// </summary>
        private readonly BindingCollection m_serviceBindings;
        private readonly BindingCollection m_positionBindings;

        #region private members

        private Position m_position;
        private static readonly PropertyChangedEventArgs m_shapesArgs = ((IPositionValuesProvider o) => o.Shapes).CreatePropertyChangedArgs();
        private static readonly PropertyChangedEventArgs m_concretesArgs = ((IPositionValuesProvider o) => o.Concretes).CreatePropertyChangedArgs();
        private static readonly PropertyChangedEventArgs m_ralrotiaStudDiametersArgs = ((IPositionValuesProvider o) => o.RalrotiaStudDiameters).CreatePropertyChangedArgs();
        private static readonly PropertyChangedEventArgs m_defaultLoadIncreaseFactorArgs = ((IPositionValuesProvider o) => o.DefaultLoadIncreaseFactor).CreatePropertyChangedArgs();
        private static readonly PropertyChangedEventArgs m_ralrotiaLayoutsArgs = ((IPositionValuesProvider o) => o.RalrotiaLayouts).CreatePropertyChangedArgs();
        private static readonly PropertyChangedEventArgs m_loadIncreaseFactorModesArgs = ((IPositionValuesProvider o) => o.LoadIncreaseFactorModes).CreatePropertyChangedArgs();

        private ObservableCollection<EColumnShape> m_shapes;
        private ObservableCollection<string> m_concretes;
        private ObservableCollection<double> m_ralrotiaStudDiameters;
        private ObservableCollection<ERalrotiaLayout> m_ralrotiaLayouts;
        private ObservableCollection<ELoadIncreaseFactor> m_loadIncreaseFactorModes;
        private double m_defaultLoadIncreaseFactor;

        #endregion private members

        /// <summary>
        /// The parameterless constructor creates only the binding collections, so the model
        /// provider, the geometry service and every option list stay null and no bindings exist.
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
                // Equals is used rather than == so that assigning NaN a second time counts as no
                // change, because NaN == NaN is false while NaN.Equals(NaN) is true.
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
                    // Bindings tied to the previous position are disposed before the field is
                    // replaced, so they stop writing into a position that is no longer shown;
                    // ToList is needed because the loop removes items from the collection it
                    // walks.
                    foreach (var disposable in this.m_positionBindings.OfType<IDisposable>().ToList())
                    {
                        disposable.Dispose();
                        this.m_positionBindings.Remove((IBindingNode)disposable);
                    }

                    this.m_position = value;

                    // The bindings are rebuilt against the new value with no null check, so the
                    // lambdas passed to them must cope with a null position.
                    this.initPositionBindings();
                }
            }
        }

        #region public bindings

        /// <summary>
        /// Locations without a case of their own get the full shape list, except that the United
        /// States region drops Square; a null Position is treated as non-US.
        /// </summary>
        public ObservableCollection<EColumnShape> GetShapesForLocation(EColumnLocation location)
        {
            switch (location)
            {
                case EColumnLocation.SideConsoleWithEdgeBeam:
                    return new ObservableCollection<EColumnShape> { EColumnShape.Rectangular };
                case EColumnLocation.Line:
                    return new ObservableCollection<EColumnShape> { EColumnShape.Rectangular };
                case EColumnLocation.SideConsoleWithoutEdgeBeam:
                    return new ObservableCollection<EColumnShape> { EColumnShape.Rectangular, EColumnShape.Round };
                default:
                    if (this.Position != null && this.Position.Region == ERegion.UnitedStates)
                    {
                        return new ObservableCollection<EColumnShape> { EColumnShape.Rectangular, EColumnShape.Round };
                    }

                    return new ObservableCollection<EColumnShape> { EColumnShape.Rectangular, EColumnShape.Round, EColumnShape.Square };
            }
        }

        /// <summary>
        /// SideConsoleWithoutEdgeBeam leaves out the Default mode because
        /// GetDefaultLoadIncreaseFactor has no value for that location and returns NaN.
        /// </summary>
        public ObservableCollection<ELoadIncreaseFactor> GetDefaultLoadIncreaseFactorModes(EColumnLocation location)
        {
            if (location == EColumnLocation.SideConsoleWithoutEdgeBeam)
            {
                return new ObservableCollection<ELoadIncreaseFactor> { ELoadIncreaseFactor.Customizable, ELoadIncreaseFactor.Calculated };
            }

            return new ObservableCollection<ELoadIncreaseFactor> { ELoadIncreaseFactor.Customizable, ELoadIncreaseFactor.Default, ELoadIncreaseFactor.Calculated };
        }

        /// <summary>
        /// NaN means the location has no default factor, and callers test for it with double.IsNaN;
        /// for example Middle gives 1.15 and Corner gives 1.5.
        /// </summary>
        public double GetDefaultLoadIncreaseFactor(EColumnLocation location)
        {
            switch (location)
            {
                case EColumnLocation.Middle:
                    return 1.15d;
                case EColumnLocation.Free:
                    return 1.4d;
                case EColumnLocation.Corner:
                    return 1.5d;
                case EColumnLocation.SideConsoleWithEdgeBeam:
                    return 1.5;
                case EColumnLocation.Line:
                    return 1.4;
                default:
                    return double.NaN;
            }
        }

        public ObservableCollection<ERalrotiaLayout> GetRalroTiaLayouts(EColumnShape shape)
        {
            switch (shape)
            {
                case EColumnShape.Rectangular:
                    {
                        return new ObservableCollection<ERalrotiaLayout>
                        {
                            ERalrotiaLayout.Off,
                            ERalrotiaLayout.Perpendicular,
                            ERalrotiaLayout.Parallel,
                            ERalrotiaLayout.Arbitrary
                        };
                    }
                case EColumnShape.Round:
                case EColumnShape.Square:
                    // For a Eurocode2 design with the newer arrangement, round and square columns
                    // may only use Off; this dereferences both m_position and m_geometryService.
                    if (this.m_position.DesignCode == EDesignCode.Eurocode2 && !this.m_geometryService.UseOldArrangement)
                    {
                        return new ObservableCollection<ERalrotiaLayout>
                        {
                            ERalrotiaLayout.Off
                        };
                    }

                    return new ObservableCollection<ERalrotiaLayout>
                    {
                        ERalrotiaLayout.Off,
                        ERalrotiaLayout.Perpendicular,
                        ERalrotiaLayout.Parallel
                    };
                default:
                    return new ObservableCollection<ERalrotiaLayout>
                    {
                        ERalrotiaLayout.Off,
                        ERalrotiaLayout.Perpendicular,
                        ERalrotiaLayout.Parallel
                    };
            }
        }

        #endregion public bindings

        #endregion public members

        #region private methods

        private void initBindings()
        {
            // Service bindings come first because the Position binding inside them sets
            // m_position, which the position bindings then read.
            this.initServiceBindings();
            this.initPositionBindings();
        }

        private void initServiceBindings()
        {
            this.m_serviceBindings.AddOneWay(() => this.m_modelProvider.Model.Column.Location, () => this.Shapes, this.GetShapesForLocation);
            this.m_serviceBindings.AddOneWay(() => this.m_modelProvider.Model.Region, () => this.Concretes, this.GetConcretesForRegion);
            this.m_serviceBindings.AddOneWay(() => this.m_modelProvider.Model.Region, () => this.RalrotiaStudDiameters, this.GetRalrotiaStudDiametersForRegion);
            // This binding casts the model to the concrete Position type, so a model of any other
            // IPosition type throws here.
            this.m_serviceBindings.AddOneWay(() => this.m_modelProvider.Model, () => this.Position, (IPosition modelData) => (Position)modelData);
            this.m_serviceBindings.AddOneWay(() => this.m_modelProvider.Model.Column.Location, () => this.LoadIncreaseFactorModes, this.GetDefaultLoadIncreaseFactorModes);
            // The trailing 0d appears to be the fallback value used when the source cannot be
            // resolved.
            this.m_serviceBindings.AddOneWay(() => this.m_modelProvider.Model.Column.Location, () => this.DefaultLoadIncreaseFactor, this.GetDefaultLoadIncreaseFactor, 0d);
            this.m_serviceBindings.AddOneWay(() => this.m_modelProvider.Model.Column.Shape, () => this.RalrotiaLayouts, this.GetRalroTiaLayouts);
        }

        private void initPositionBindings()
        {
            // Changing either the shape or the location reloads the column dimensions, because
            // each of them decides which dimension set applies.
            this.m_positionBindings.AddOneWay(() => this.m_position.Column.Shape, () => this.m_position.Column.Dimensions, modelData => this.m_position.Column.GetCurrentDimensions());
            this.m_positionBindings.AddOneWay(() => this.m_position.Column.Location, () => this.m_position.Column.Dimensions, modelData => this.m_position.Column.GetCurrentDimensions());
            // The edge flags are reconciled with the new location, and the current flags are
            // passed in so that a valid side choice is kept.
            this.m_positionBindings.AddOneWay(() => this.m_position.Column.Location, () => this.m_position.Column.Edge.EdgePosition, modelData => this.GetEdgePositionByLocation(modelData, this.m_position.Column.Edge.EdgePosition));

            this.m_positionBindings.AddOneWay(() => this.m_position.Reinforcement.InputMode, () => this.m_position.Reinforcement.Input,
                (EReinforcementInput modelData) => this.m_position.Reinforcement.GetInputByMode());

            this.m_positionBindings.AddOneWay(() => this.m_position.Reinforcement.InputMode, () => this.m_position.Reinforcement.Input,
                (EReinforcementInput modelData) => this.m_position.Reinforcement.GetInputByMode());

            // The overall precompression is kept as the mean of X and Y, and it is recomputed when
            // either one changes; for example X = 2 and Y = 4 give 3.
            this.m_positionBindings.AddOneWay(() => this.m_position.Slab.PreCompression.PreCompressionX.Value, () => this.m_position.Slab.PreCompression.PreCompression.Value, modelData => (this.m_position.Slab.PreCompression.PreCompressionX.Value + this.m_position.Slab.PreCompression.PreCompressionY.Value) / 2d);
            this.m_positionBindings.AddOneWay(() => this.m_position.Slab.PreCompression.PreCompressionY.Value, () => this.m_position.Slab.PreCompression.PreCompression.Value, modelData => (this.m_position.Slab.PreCompression.PreCompressionX.Value + this.m_position.Slab.PreCompression.PreCompressionY.Value) / 2d);
            // Only the Default mode overwrites the factor, using the default for the location; in
            // any other mode the factor keeps its current value.
            this.m_positionBindings.AddOneWay(() => this.m_position.Loading.LoadIncreaseFactorInput, () => this.m_position.Loading.LoadIncreaseFactor, (ELoadIncreaseFactor modelData) => modelData == ELoadIncreaseFactor.Default ? this.DefaultLoadIncreaseFactor : this.m_position.Loading.LoadIncreaseFactor, 0d);
            // When the location changes, the Calculated and Default modes take that location's
            // default factor unless it is NaN, in which case the previous factor is kept; the
            // Customizable mode keeps the user's value.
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
        /// This maps a location to a valid combination of edge flags; it keeps a single side flag
        /// from current when exactly one is set and otherwise falls back to LeftEdge or
        /// FrontSlabEdge.
        /// </summary>
        protected EColumnEdge GetEdgePositionByLocation(EColumnLocation location, EColumnEdge current)
        {
            // Middle and any unlisted location yield None, so no edge flags are set.
            var result = EColumnEdge.None;

            switch (location)
            {
                case EColumnLocation.Middle:
                    result = EColumnEdge.None;
                    break;
                case EColumnLocation.Free:
                case EColumnLocation.Line:
                    // XOR is true only when exactly one of the two sides is set; none set or both
                    // set is ambiguous, so LeftEdge is used.
                    if (current.HasFlag(EColumnEdge.LeftEdge) ^ current.HasFlag(EColumnEdge.RightEdge))
                    {
                        result |= current.HasFlag(EColumnEdge.LeftEdge) ? EColumnEdge.LeftEdge : EColumnEdge.RightEdge;
                    }
                    else
                    {
                        result |= EColumnEdge.LeftEdge;
                    }

                    break;
                case EColumnLocation.Corner:
                case EColumnLocation.SideConsoleWithoutEdgeBeam:
                case EColumnLocation.SideConsoleWithEdgeBeam:
                    if (current.HasFlag(EColumnEdge.LeftEdge) ^ current.HasFlag(EColumnEdge.RightEdge))
                    {
                        result |= current.HasFlag(EColumnEdge.LeftEdge) ? EColumnEdge.LeftEdge : EColumnEdge.RightEdge;
                    }
                    else
                    {
                        result |= EColumnEdge.LeftEdge;
                    }

                    // Corner and console locations also need one slab edge, chosen by the same
                    // rule as the side, with FrontSlabEdge as the fallback.
                    if (current.HasFlag(EColumnEdge.FrontSlabEdge) ^ current.HasFlag(EColumnEdge.BackSlabEdge))
                    {
                        result |= current.HasFlag(EColumnEdge.FrontSlabEdge) ? EColumnEdge.FrontSlabEdge : EColumnEdge.BackSlabEdge;
                    }
                    else
                    {
                        result |= EColumnEdge.FrontSlabEdge;
                    }

                    break;
            }

            return result;
        }

        /// <summary>
        /// Other regions get an empty list, so no grade can be offered.
        /// </summary>
        protected ObservableCollection<string> GetConcretesForRegion(ERegion region)
        {
            switch (region)
            {
                case ERegion.UnitedStates:
                    return new ObservableCollection<string>() { "20", "25", "32", "40", "50" };
                case ERegion.Europe:
                    return new ObservableCollection<string>() { "C20/25", "C25/30", "C28/35", "C30/37", "C32/40", "C35/45", "C40/50", "C45/55", "C50/60" };
            }

            return new ObservableCollection<string>();
        }

        protected ObservableCollection<double> GetRalrotiaStudDiametersForRegion(ERegion region)
        {
            switch (region)
            {
                case ERegion.UnitedStates:
                    // The list begins with 0 in every region, including the fallback list.
                    return new ObservableCollection<double>() { 0, 12, 16, 20, 24 };
                case ERegion.Europe:
                    return new ObservableCollection<double>() { 0, 10, 12, 16, 20 };
            }

            return new ObservableCollection<double>() { 0 };
        }

        #endregion private methods

    }
}
