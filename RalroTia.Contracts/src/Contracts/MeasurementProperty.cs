using SellaVia.Measurement;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RalroTia.Contracts
{
    /// <summary>
    /// A model value of one kind of measurement, held in SI units and read or written in any unit
    /// of its kind. Setting a different value raises PropertyChanged for Value.
    /// </summary>
    [Serializable]
    public class MeasurementProperty<MeasurementType> : IMeasurementProperty<MeasurementType> where MeasurementType : MeasurementBase, new()
    {
        private double m_value;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The value in SI units, for example metres for a length.
        /// </summary>
        public double Value
        {
            get { return m_value; }
            set
            {
                if (m_value != value)
                {
                    m_value = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
                }
            }
        }

        /// <summary>
        /// A name that tells the property apart when debugging.
        /// </summary>
        [XmlIgnore]
        public string DebugName { get; set; }

        public double this[MeasurementUnit<MeasurementType> unit]
        {
            get { return unit.FromSI(Value); }
            set { Value = unit.ToSI(value); }
        }

        public string ToString(MeasurementUnit<MeasurementType> unit)
        {
            return ToString(unit, true);
        }

        public string ToString(MeasurementUnit<MeasurementType> unit, bool isUnitVisible)
        {
            return unit.ToString(Value, isUnitVisible);
        }
    }
}
