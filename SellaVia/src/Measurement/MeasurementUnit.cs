using SellaVia.Measurement.Unit.Formatting;

namespace SellaVia.Measurement
{
    /// <summary>
    /// Unit of a measurement: symbol, default number format and the conversion to SI.
    /// A value v in this unit is v · Multiplier / Divisor in SI.
    /// </summary>
    public abstract class MeasurementUnit
    {
        private readonly double _multiplier;
        private readonly double _divisor;

        internal MeasurementUnit(string symbol, double multiplier, double divisor, string format)
        {
            Symbol = symbol;
            _multiplier = multiplier;
            _divisor = divisor;
            Format = format;
        }

        /// <summary>
        /// Display symbol ("mm", "kN", "MPa", ...).
        /// </summary>
        public string Symbol { get; }

        /// <summary>
        /// Default numeric format used by ToString(unit, withUnit).
        /// </summary>
        internal string Format { get; }

        /// <summary>
        /// Converts a value in this unit to SI.
        /// </summary>
        public double ToSI(double value)
        {
            // Multiplying or dividing by an exact whole factor keeps conversion noise to one rounding.
            if (_divisor == 1)
            {
                return value * _multiplier;
            }
            if (_multiplier == 1)
            {
                return value / _divisor;
            }
            return value * _multiplier / _divisor;
        }

        /// <summary>
        /// Converts an SI value to this unit.
        /// </summary>
        public double FromSI(double valueSI)
        {
            if (_divisor == 1)
            {
                return valueSI / _multiplier;
            }
            if (_multiplier == 1)
            {
                return valueSI * _divisor;
            }
            return valueSI * _divisor / _multiplier;
        }

        /// <summary>
        /// The unit symbol.
        /// </summary>
        /// <summary>
        /// Formats a value held in SI units in this unit, with the unit's default format.
        /// </summary>
        public string ToString(double valueSI, bool withUnit)
        {
            return UnitFormatter.Format(FromSI(valueSI), Format, Symbol, withUnit);
        }

        public override string ToString()
        {
            return Symbol;
        }
    }

    /// <summary>
    /// Unit of the measurement type T. Instances are the static unit fields of the measurement
    /// classes (Linear.mm, Pointload.kN, ...).
    /// </summary>
    public class MeasurementUnit<T> : MeasurementUnit where T : MeasurementBase
    {
        internal MeasurementUnit(string symbol, double multiplier, double divisor, string format)
            : base(symbol, multiplier, divisor, format)
        {
        }
    }
}
