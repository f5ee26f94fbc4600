/*
 * Exposes one reinforcement layer to the view as a direction plus three text values: bar diameter,
 * spacing and bars per metre. The constructor keeps the model, copies its direction and registers
 * the bindings. Diameter and spacing are stored in the model as SI values and shown as text in the
 * current Unit. A one-way binding from Unit to each of these texts redraws it from the model's
 * stored value whenever Unit changes. Typed diameter text is clamped to a fixed range and written
 * back, while spacing and bars per metre pass through unclamped.
 */
using FentaVan.Bindings;
using FentaVan.Extensions;
using FentaVan.Windows.ViewModels;
using SellaVia.Measurement;
using RalroTia.Contracts;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RalroTia.Windows.ViewModels.Input
{
    public class ReinforcementLayerViewModel : AbstractBindableViewModel
    {
        #region Private Properties
        // Internal properties
        private readonly ValueSIConverter m_valueConverter;

        // Private properties
        private IReinforcementLayer m_model;
        /// <summary>
        /// Read by every diameter and spacing converter. The constructor does not set it, so it
        /// keeps its default until it is assigned through Unit.
        /// </summary>
        private MeasurementUnit<Linear> m_unit;
        private EReinforcementLayerDirection m_direction;

        private string m_barDiameter;
        private string m_spacing;
        private string m_numbersOfBarsPerMeter;
        #endregion

        #region Constructors
        /// <summary>
        /// Throws on a null model before any binding is registered, since every binding reads
        /// through Model.
        /// </summary>
        public ReinforcementLayerViewModel(IReinforcementLayer model) 
        {
            #region Internal properties

            m_valueConverter = new ValueSIConverter();

            #endregion

            #region Private properties

            // Model
            m_model = model.ThrowIfNull(nameof(model));

            // View model
            Direction = Model.Direction;

            #endregion

            #region Bindings

            // Model => View model
            m_bindings.AddTwoWay<EReinforcementLayerDirection>(
                source: () => Model.Direction,
                target: () => Direction);

            m_bindings.AddTwoWay<double, string>(
                source: () => Model.BarDiameter.Value,
                target: () => BarDiameter,
                convertToTarget: p => m_valueConverter.FromValueSI<Linear>(p, Unit).ToString(),
                convertToSource: p => 
                {
                    // double.Parse throws a FormatException on text that is not a number, so such
                    // text never reaches the model. The parsed number is read in the current Unit
                    // and turned into an SI value.
                    var valueSI = m_valueConverter.ToValueSI<Linear>(double.Parse(p), Unit);
                    // Together with the next line, clamps the value to between the SI values of 6
                    // mm and 50 mm. With Unit set to mm, typing 60 stores the SI value of 50 mm
                    // and rewrites the text to 50, and typing 4 gives 6.
                    valueSI = Math.Max(valueSI, MeasurementBase<Linear, MeasurementUnit<Linear>>.Create(6, Linear.mm).ValueSI);
                    valueSI = Math.Min(valueSI, MeasurementBase<Linear, MeasurementUnit<Linear>>.Create(50, Linear.mm).ValueSI);

                    // Update
                    BarDiameter = m_valueConverter.FromValueSI<Linear>(valueSI, Unit).ToString();

                    return valueSI;
                });

            // The converter ignores its argument and reads Model.BarDiameter.Value directly, so a
            // change of Unit re-renders the same stored diameter in the new unit.
            m_bindings.AddOneWay<MeasurementUnit<Linear>, string>(
                source: () => Unit,
                target: () => BarDiameter,
                convert: p => m_valueConverter.FromValueSI<Linear>(Model.BarDiameter.Value, Unit).ToString());

            // Unlike the diameter, spacing is neither clamped nor written back, so any parsed
            // number is stored as given.
            m_bindings.AddTwoWay<double, string>(
                source: () => Model.Spacing.Value,
                target: () => Spacing,
                convertToTarget: p => m_valueConverter.FromValueSI<Linear>(p, Unit).ToString(),
                convertToSource: p => m_valueConverter.ToValueSI<Linear>(double.Parse(p), Unit));

            m_bindings.AddOneWay<MeasurementUnit<Linear>, string>(
                source: () => Unit,
                target: () => Spacing,
                convert: p => m_valueConverter.FromValueSI<Linear>(Model.Spacing.Value, Unit).ToString());

            // Bars per metre is a plain number with no unit conversion. This is the only binding
            // on which the constructor calls ForceTargetUpdate.
            m_bindings.AddTwoWay<double, string>(
                source: () => Model.NumberOfBarsPerMeter,
                target: () => NumbersOfBarsPerMeter,
                convertToTarget: p => p.ToString(),
                convertToSource: p => double.Parse(p))
                .ForceTargetUpdate();

            #endregion
        }
        #endregion

        #region Public Properties
        // Model
        protected static readonly PropertyChangedEventArgs m_modelArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementLayerViewModel>(o => o.Model);
        public IReinforcementLayer Model
        {
            get => m_model;
            set
            {
                // Model and Unit compare by reference, so assigning an equal but distinct object
                // still raises the change event.
                if (!ReferenceEquals(m_model, value))
                {
                    m_model = value;
                    firePropertyChangedEvent(m_modelArgs);
                }
            }
        }

        // Unit
        protected static readonly PropertyChangedEventArgs m_unitArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementLayerViewModel>(o => o.Unit);
        public MeasurementUnit<Linear> Unit
        {
            get => m_unit;
            set
            {
                if (!ReferenceEquals(m_unit, value))
                {
                    m_unit = value;
                    firePropertyChangedEvent(m_unitArgs);
                }
            }
        }

        // Direction
        protected static readonly PropertyChangedEventArgs m_directionArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementLayerViewModel>(o => o.Direction);
        public EReinforcementLayerDirection Direction
        {
            get => m_direction;
            set
            {
                // Equals compares the boxed enum values, so only a different direction raises the
                // event.
                if (!Equals(m_direction, value))
                {
                    m_direction = value;
                    firePropertyChangedEvent(m_directionArgs);
                }
            }
        }

        // Diameter
        protected static readonly PropertyChangedEventArgs m_barDiameterArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementLayerViewModel>(o => o.BarDiameter);
        public string BarDiameter
        {
            get => m_barDiameter;
            set
            {
                // Text setters compare ordinally. Setting the same text raises no event, so the
                // diameter converter's write-back notifies only when the formatted clamped value
                // differs from the typed text.
                if (!string.Equals(m_barDiameter, value))
                {
                    m_barDiameter = value;
                    firePropertyChangedEvent(m_barDiameterArgs);
                }
            }
        }

        // Spacing
        protected static readonly PropertyChangedEventArgs m_spacingArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementLayerViewModel>(o => o.Spacing);
        public string Spacing
        {
            get => m_spacing;
            set
            {
                if (!string.Equals(m_spacing, value))
                {
                    m_spacing = value;
                    firePropertyChangedEvent(m_spacingArgs);
                }
            }
        }

        // NumbersOfBarsPerMeter
        protected static readonly PropertyChangedEventArgs m_numbersOfBarsPerMeterArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementLayerViewModel>(o => o.NumbersOfBarsPerMeter);
        public string NumbersOfBarsPerMeter
        {
            get => m_numbersOfBarsPerMeter;
            set
            {
                if (!string.Equals(m_numbersOfBarsPerMeter, value))
                {
                    m_numbersOfBarsPerMeter = value;
                    firePropertyChangedEvent(m_numbersOfBarsPerMeterArgs);
                }
            }
        }
        #endregion

        /// <summary>
        /// Lets code in the same assembly bind a source expression to a target expression through
        /// this view model's binding list. The default value is handed on to AddOneWay unchanged.
        /// </summary>
        internal void AddOneWayBinding<T>(System.Linq.Expressions.Expression<Func<T>> source, System.Linq.Expressions.Expression<Func<T>> target, T defaultValue = default(T))
        {
            m_bindings.AddOneWay<T>(source, target, defaultValue);
        }
    }
}
