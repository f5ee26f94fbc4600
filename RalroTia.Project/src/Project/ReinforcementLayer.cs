/*
 * One reinforcement layer: direction, bar diameter, spacing and a bar count per length. The two
 * lengths are MeasurementProperty objects whose changes are re-raised through
 * OnNestedPropertyChanged, while the two plain fields raise their own events. A new layer starts
 * with 8 mm bars spaced 150 mm apart. Clone yields a separate layer, which
 * ReinforcementInputLayers uses when copying its collection.
 */
using System;
using System.ComponentModel;
using FentaVan.Extensions;

using SellaVia.Measurement;
using RalroTia.Contracts;

namespace RalroTia.Project
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ReinforcementLayer : AbstractNotifyPropertyChanged, IReinforcementLayer, ICloneable
    {
        private static readonly PropertyChangedEventArgs m_directionArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementLayer>(o => o.Direction);
        private static readonly PropertyChangedEventArgs m_barDiameterArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementLayer>(o => o.BarDiameter);
        private static readonly PropertyChangedEventArgs m_spacingArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementLayer>(o => o.Spacing);
        private static readonly PropertyChangedEventArgs m_numbersOfBarsPerMeterArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementLayer>(o => o.NumberOfBarsPerMeter);

        /// <summary>
        /// Stays at the enum's default value until set.
        /// </summary>
        private EReinforcementLayerDirection m_direction;

        private MeasurementProperty<Linear> m_barDiameter;
        private MeasurementProperty<Linear> m_spacing;

        /// <summary>
        /// Starts at 0, since the constructor sets no default for it.
        /// </summary>
        private double m_numbersOfBarsPerMeter;

        public ReinforcementLayer()
        {
            // Both lengths are created through their setters, so the nested handler is attached
            // before the millimetre defaults are written.
            BarDiameter = new MeasurementProperty<Linear>();
            Spacing = new MeasurementProperty<Linear>();

            BarDiameter[Linear.mm] = 8;
            Spacing[Linear.mm] = 150;
        }

        /// <summary>
        /// Richtung der Bewehrung
        /// </summary>
        public EReinforcementLayerDirection Direction
        {
            get => m_direction; 
            set
            {
                // Static Equals on the enum values means reassigning the current direction raises
                // nothing.
                if (!Equals(m_direction, value))
                {
                    m_direction = value;
                    this.firePropertyChangedEvent(m_directionArgs);
                }
            }
        }

        /// <summary>
        /// Durchmesser des einzelnen Bewehrungsstabes
        /// </summary>
        IMeasurementProperty<Linear> IReinforcementLayer.BarDiameter => BarDiameter;

        /// <summary>
        /// (Dicke: Holz; Filz) Abstand zwischen zwei parallel verlöffenden Bewehrungsstäben
        /// (Dicke: Schichtholz) Abstand zwischen der Mittelachse eines Holzfurniers und der Nagelachse der Nagelplatte
        /// </summary>
        IMeasurementProperty<Linear> IReinforcementLayer.Spacing => Spacing;

        /// <summary>
        /// (Dicke: Schichtholz) Anzahl der Bewehrungsstäbe pro Fugenlänge
        /// </summary>
        public double NumberOfBarsPerMeter
        {
            get => m_numbersOfBarsPerMeter; 
            set
            {
                // Static Equals compares the boxed doubles by value, so a repeated value raises no
                // event.
                if (!Equals(m_numbersOfBarsPerMeter, value))
                {
                    m_numbersOfBarsPerMeter = value; 
                    this.firePropertyChangedEvent(m_numbersOfBarsPerMeterArgs);
                }
            } 
        }

        /// <summary>
        /// Durchmesser des einzelnen Bewehrungsstabes
        /// </summary>
        public MeasurementProperty<Linear> BarDiameter
        {
            get => m_barDiameter;
            set
            {
                // A different instance takes over the subscription from the old diameter, so edits
                // on the discarded object stop reaching this layer. Spacing follows the same
                // pattern.
                if (m_barDiameter != value)
                {
                    if (m_barDiameter != null) m_barDiameter.RemoveHandler(OnNestedPropertyChanged);
                    m_barDiameter = value;
                    if (m_barDiameter != null) m_barDiameter.AddHandler(OnNestedPropertyChanged);
                    this.firePropertyChangedEvent(m_barDiameterArgs);
                }
            }
        }

        /// <summary>
        /// (Dicke: Holz; Filz) Abstand zwischen zwei parallel verlöffenden Bewehrungsstäben
        /// (Dicke: Schichtholz) Abstand zwischen der Mittelachse eines Holzfurniers und der Nagelachse der Nagelplatte
        /// </summary>
        public MeasurementProperty<Linear> Spacing
        {
            get => m_spacing;
            set
            {
                if (m_spacing != value)
                {
                    if (m_spacing != null) m_spacing.RemoveHandler(OnNestedPropertyChanged);
                    m_spacing = value;
                    if (m_spacing != null) m_spacing.AddHandler(OnNestedPropertyChanged);
                    this.firePropertyChangedEvent(m_spacingArgs);
                }
            }
        }

        #region Implementation of ICloneable

        object ICloneable.Clone() => Clone();
        /// <summary>
        /// Common handler for both lengths. It relays the change through ConcatPropertyChanged,
        /// typed on IReinforcementLayer.
        /// </summary>
        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            this.ConcatPropertyChanged<IReinforcementLayer>(firePropertyChangedEvent, sender, args);
        }
        public ReinforcementLayer Clone()
        {
            // Direction and the bar count copy directly. The two lengths copy only their Value
            // into the new layer's own instances, replacing the 8 mm and 150 mm defaults.
            return new ReinforcementLayer()
            {
                Direction = Direction,
                NumberOfBarsPerMeter = NumberOfBarsPerMeter,
                BarDiameter = { Value = BarDiameter.Value },
                Spacing = { Value = Spacing.Value }
            };
        }

        #endregion

    }
}
