/*
 * Holds the pre-compression forces that enter the joint element: three distributed loads, one
 * point load, and a flag for whether the shear joint is split evenly along its length. Each force
 * is a MeasurementProperty, and its setter subscribes to that object's own change events and
 * passes them on through OnNestedPropertyChanged. Listeners on this object therefore also hear
 * about value edits made inside a force. The constructor fills every force with a fresh instance
 * through those setters, so the subscriptions exist from the start. Clone builds an independent
 * copy by moving values into the copy's own instances.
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
    public class PreCompressionData : AbstractNotifyPropertyChanged, IPreCompressionData, ICloneable
    {
        private static readonly PropertyChangedEventArgs m_isSplittedArgs = EventExtensions.CreatePropertyChangedArgs<PreCompressionData>(o => o.IsSplitted);
        private static readonly PropertyChangedEventArgs m_preCompressionArgs = EventExtensions.CreatePropertyChangedArgs<PreCompressionData>(o => o.PreCompression);
        private static readonly PropertyChangedEventArgs m_preCompressionXArgs = EventExtensions.CreatePropertyChangedArgs<PreCompressionData>(o => o.PreCompressionX);
        private static readonly PropertyChangedEventArgs m_preCompressionYArgs = EventExtensions.CreatePropertyChangedArgs<PreCompressionData>(o => o.PreCompressionY);
        private static readonly PropertyChangedEventArgs m_preCompressionVArgs = EventExtensions.CreatePropertyChangedArgs<PreCompressionData>(o => o.PreCompressionV);

        private bool m_isSplitted;

        private MeasurementProperty<Distributedload> m_preCompression;
        private MeasurementProperty<Distributedload> m_preCompressionX;
        private MeasurementProperty<Distributedload> m_preCompressionY;
        private MeasurementProperty<Pointload> m_preCompressionV;

        /// <summary>
        /// Assigning through the setters rather than the fields is what attaches
        /// OnNestedPropertyChanged to each new instance. Each assignment also raises its change
        /// event here, before any outside listener can be attached.
        /// </summary>
        public PreCompressionData()
        {
            PreCompression = new MeasurementProperty<Distributedload>();
            PreCompressionX = new MeasurementProperty<Distributedload>();
            PreCompressionY = new MeasurementProperty<Distributedload>();
            PreCompressionV = new MeasurementProperty<Pointload>();
        }

        /// <summary>
        /// Ist Schubfuge über die Länge gleichförmig aufgeteilt?
        /// </summary>
        public bool IsSplitted
        {
            get => m_isSplitted; 
            set
            {
                // The event fires only on an actual change, so setting true twice raises one
                // notification.
                if (!Equals(m_isSplitted, value))
                {
                    m_isSplitted = value; 
                    this.firePropertyChangedEvent(m_isSplittedArgs);
                }  
            }
        }
        /// <summary>
        /// The interface exposes the same instances as the public properties. A value changed
        /// through IPreCompressionData is seen here and bubbles up the same way.
        /// </summary>
        IMeasurementProperty<Distributedload> IPreCompressionData.PreCompression => PreCompression;
        IMeasurementProperty<Distributedload> IPreCompressionData.PreCompressionX => PreCompressionX;
        IMeasurementProperty<Distributedload> IPreCompressionData.PreCompressionY => PreCompressionY;
        IMeasurementProperty<Pointload> IPreCompressionData.PreCompressionV => PreCompressionV;
        /// <summary>
        /// In das Element eintretende Normalkraft parallel zur Fuge bei Biegung (je mm Fugenbreite)
        /// </summary>
        public MeasurementProperty<Distributedload> PreCompression
        {
            get => m_preCompression;
            set
            {
                // Replacement is decided by != on the instances. A different object detaches the
                // handler from the old one first, so edits to a discarded instance no longer reach
                // this object's listeners. Null is accepted and leaves the force unsubscribed.
                if (m_preCompression != value)
                {
                    if (m_preCompression != null) m_preCompression.RemoveHandler(OnNestedPropertyChanged);
                    m_preCompression = value;
                    if (m_preCompression != null) m_preCompression.AddHandler(OnNestedPropertyChanged);
                    this.firePropertyChangedEvent(m_preCompressionArgs);
                }
            }
        }
        /// <summary>
        /// In das Element eintretende Kraft in eingeprägter Kraftrichtung parallel zur Fuge bei Scheibenschub
        /// </summary>
        public MeasurementProperty<Distributedload> PreCompressionX
        {
            get => m_preCompressionX;
            set
            {
                if (m_preCompressionX != value)
                {
                    if (m_preCompressionX != null) m_preCompressionX.RemoveHandler(OnNestedPropertyChanged);
                    m_preCompressionX = value;
                    if (m_preCompressionX != null) m_preCompressionX.AddHandler(OnNestedPropertyChanged);
                    this.firePropertyChangedEvent(m_preCompressionXArgs);
                }
            }
        }
        /// <summary>
        /// In das Element eintretende Kraft parallel zur Fuge bei Scheibenschub senkrecht zur eingeprägten Kraftrichtung
        /// </summary>
        public MeasurementProperty<Distributedload> PreCompressionY
        {
            get => m_preCompressionY;
            set
            {
                if (m_preCompressionY != value)
                {
                    if (m_preCompressionY != null) m_preCompressionY.RemoveHandler(OnNestedPropertyChanged);
                    m_preCompressionY = value;
                    if (m_preCompressionY != null) m_preCompressionY.AddHandler(OnNestedPropertyChanged);
                    this.firePropertyChangedEvent(m_preCompressionYArgs);
                }
            }
        }
        /// <summary>
        /// In das Element eintretende Punktkraft senkrecht zur Fuge
        /// </summary>
        public MeasurementProperty<Pointload> PreCompressionV
        {
            get => m_preCompressionV;
            set
            {
                if (m_preCompressionV != value)
                {
                    if (m_preCompressionV != null) m_preCompressionV.RemoveHandler(OnNestedPropertyChanged);
                    m_preCompressionV = value;
                    if (m_preCompressionV != null) m_preCompressionV.AddHandler(OnNestedPropertyChanged);
                    this.firePropertyChangedEvent(m_preCompressionVArgs);
                }
            }
        }

        /// <summary>
        /// Non-generic ICloneable entry point; it returns the strongly typed copy from Clone below.
        /// </summary>
        object ICloneable.Clone() => Clone();
        /// <summary>
        /// Shared handler for all four forces. It hands the sender, its args and
        /// firePropertyChangedEvent to ConcatPropertyChanged, typed on IPreCompressionData, to
        /// relay a nested change from this object.
        /// </summary>
        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            this.ConcatPropertyChanged<IPreCompressionData>(firePropertyChangedEvent, sender, args);
        }
        public PreCompressionData Clone()
        {
            // Nested initializers such as PreCompression = { Value = ... } do not replace the new
            // object's instances. They set Value on the instances its constructor created and
            // subscribed, so the copy shares no MeasurementProperty with the original. Only
            // IsSplitted and each force's Value are copied.
            var clone = new PreCompressionData
            {
                IsSplitted = IsSplitted,
                PreCompression = { Value = PreCompression.Value },
                PreCompressionX = { Value = PreCompressionX.Value },
                PreCompressionY = { Value = PreCompressionY.Value },
                PreCompressionV = { Value = PreCompressionV.Value }
            };
            return clone;
        }

    }
}
