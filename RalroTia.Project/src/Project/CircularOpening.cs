/*
 * Models a circular opening whose size is a single linear Diameter measurement, with its position
 * taken from the Center inherited from AbstractOpening. Changes inside the Diameter object are
 * relayed through OnNestedPropertyChanged so that listeners on the opening see them. Clone
 * produces a separate copy with the same center and diameter value.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

using SellaVia.Common;

using SellaVia.Measurement;
using FentaVan.Extensions;

using RalroTia.Contracts;

namespace RalroTia.Project
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class CircularOpening : AbstractOpening, ICircularOpening
    {
        public CircularOpening()
        {
            Shape = Contracts.EOpeningShape.Circular;

            Diameter = new MeasurementProperty<Linear>
            {

            };
        }

        #region ICircularOpening members

        static readonly PropertyChangedEventArgs m_diameterArgs =
          EventExtensions.CreatePropertyChangedArgs<CircularOpening>(o => o.Diameter);

        IMeasurementProperty<Linear> ICircularOpening.Diameter { get { return Diameter; } }

        private MeasurementProperty<Linear> m_diameter;

        public MeasurementProperty<Linear> Diameter
        {
            get { return m_diameter; }
            set
            {
                // Assigning the same instance is ignored and fires no event; the old measurement
                // is unhooked before the swap so it stops forwarding changes into this opening.
                if (m_diameter != value)
                {
                    if (m_diameter != null) { m_diameter.RemoveHandler(OnNestedPropertyChanged); }
                    m_diameter = value;
                    if (m_diameter != null) { m_diameter.AddHandler(OnNestedPropertyChanged); }
                    firePropertyChangedEvent(m_diameterArgs);
                }
            }
        }

        #endregion

        #region AbstractOpening

        public override object Clone()
        {
            // The nested initializer sets Value on the Diameter that the constructor already
            // created and hooked, instead of sharing the source's measurement object.
            var unit = new CircularOpening()
            {
                Center = Center.Clone(),
                Diameter = { Value = Diameter.Value },

            };
            return unit;
        }

        #endregion

        #region PropertyChanged Handling

        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            NestedPropertyChangedForwarder.ConcatPropertyChanged<ICircularOpening>(this, firePropertyChangedEvent, sender, args);
        }

        #endregion
    }
}
