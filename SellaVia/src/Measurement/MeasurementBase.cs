using System;
using SellaVia.Measurement.Unit.Formatting;

namespace SellaVia.Measurement
{
    /// <summary>
    /// Base of all measurement values: one double in SI base units.
    /// </summary>
    public abstract class MeasurementBase
    {
        /// <summary>
        /// The stored value in SI base units (Linear: metre).
        /// </summary>
        public double ValueSI { get; set; }
    }

    /// <summary>
    /// Typed measurement value; every access converts between ValueSI and the given unit.
    /// </summary>
    public abstract class MeasurementBase<TMeasurement, TUnit> : MeasurementBase
        where TMeasurement : MeasurementBase<TMeasurement, TUnit>, new()
        where TUnit : MeasurementUnit<TMeasurement>
    {
        /// <summary>
        /// The value in the given unit.
        /// </summary>
        public double this[TUnit unit]
        {
            get { return Value(unit); }
            set { Value(unit, value); }
        }

        /// <summary>
        /// Getter under the VB accessor name: the value in the given unit.
        /// </summary>
        public double get_Value(TUnit unit)
        {
            return Value(unit);
        }

        /// <summary>
        /// Setter under the VB accessor name: sets the value given in unit.
        /// </summary>
        public void set_Value(TUnit unit, double value)
        {
            Value(unit, value);
        }

        /// <summary>
        /// The value in the given unit.
        /// </summary>
        public double Value(TUnit unit)
        {
            CheckUnit(unit);
            return unit.FromSI(ValueSI);
        }

        /// <summary>
        /// Sets the value given in unit.
        /// </summary>
        public void Value(TUnit unit, double value)
        {
            CheckUnit(unit);
            ValueSI = unit.ToSI(value);
        }

        /// <summary>
        /// The value in unit with the unit's default format, followed by " " + symbol if withUnit.
        /// </summary>
        public string ToString(TUnit unit, bool withUnit)
        {
            CheckUnit(unit);
            return ToString(unit, unit.Format, withUnit);
        }

        /// <summary>
        /// The value in unit with the numeric format string, without unit symbol.
        /// </summary>
        public string ToString(TUnit unit, string format)
        {
            return ToString(unit, format, false);
        }

        /// <summary>
        /// The value in unit with the numeric format string, followed by " " + symbol if withUnit.
        /// </summary>
        public string ToString(TUnit unit, string format, bool withUnit)
        {
            CheckUnit(unit);
            return UnitFormatter.Format(unit.FromSI(ValueSI), format, unit.Symbol, withUnit);
        }

        /// <summary>
        /// New measurement with value 0.
        /// </summary>
        public static TMeasurement Create()
        {
            return new TMeasurement();
        }

        /// <summary>
        /// New measurement holding value given in unit.
        /// </summary>
        public static TMeasurement Create(double value, TUnit unit)
        {
            TMeasurement measurement = new TMeasurement();
            measurement.Value(unit, value);
            return measurement;
        }

        /// <summary>
        /// Converts value from one unit to another.
        /// </summary>
        public static double Convert(double value, TUnit from, TUnit to)
        {
            CheckUnit(from);
            CheckUnit(to);
            if (ReferenceEquals(from, to))
            {
                return value;
            }
            return to.FromSI(from.ToSI(value));
        }

        private static void CheckUnit(TUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException(nameof(unit));
            }
        }
    }
}
