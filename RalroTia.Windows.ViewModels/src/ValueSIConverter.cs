namespace RalroTia.Windows.ViewModels
{
    using SellaVia.Measurement;
    using System;

    class ValueSIConverter
    {
        public ValueSIConverter()
        {
            // Rounding to 5 decimals hides floating-point noise from unit conversion, e.g.
            // 0.30000000000000004 becomes 0.3.
            RoundDigit = 5;
        }

        public int RoundDigit { get; set; }

        /// <summary>
        /// Converts an SI value into the given unit, rounded to RoundDigit decimals.
        /// </summary>
        public double FromValueSI<MeasurementType>(double value, MeasurementUnit<MeasurementType> unit)
            where MeasurementType : MeasurementBase<MeasurementType, MeasurementUnit<MeasurementType>>, new()
        {
            MeasurementType mBase = new MeasurementType();
            mBase.ValueSI = value;

            return Math.Round(mBase.Value(unit), RoundDigit);
        }

        /// <summary>
        /// Converts a value in the given unit to SI; the SI result is not rounded, so very
        /// small SI results keep their precision.
        /// </summary>
        public double ToValueSI<MeasurementType>(double value, MeasurementUnit<MeasurementType> unit)
            where MeasurementType : MeasurementBase<MeasurementType, MeasurementUnit<MeasurementType>>, new()
        {
            MeasurementType mBase = new MeasurementType();
            mBase.Value(unit, value);

            return mBase.ValueSI;
        }
    }
}
