/*
 * Holds a slab's thickness, concrete grade, top and bottom concrete cover and pre-compression. It
 * raises PropertyChanged for its own properties and, with a dotted name, for changes inside the
 * nested objects. Each nested-object setter detaches OnNestedPropertyChanged from the old object,
 * attaches it to the new one and then raises the change for the property itself.
 * OnNestedPropertyChanged hands the child event to NestedPropertyChangedForwarder, which finds the
 * child among the ISlab properties to build the name. Clone returns a copy whose nested objects
 * are new instances.
 */
using System;
using System.ComponentModel;
using RalroTia.Contracts;
using SellaVia.Measurement;
using FentaVan.Extensions;

namespace RalroTia.Project
{
    /// <summary>
    ///     Represents a default implementation of a <classref cref="ISlab" />.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Slab : AbstractNotifyPropertyChanged, ISlab, ICloneable
    {
        /// <summary>
        /// Event args are built once per type and reused for every notification of that property.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_thicknessArgs = EventExtensions.CreatePropertyChangedArgs<Slab>(o => o.Thickness);
        private static readonly PropertyChangedEventArgs m_concreteGradeArgs = EventExtensions.CreatePropertyChangedArgs<Slab>(o => o.ConcreteGrade);
        private static readonly PropertyChangedEventArgs m_topConcreteCoverArgs = EventExtensions.CreatePropertyChangedArgs<Slab>(o => o.TopConcreteCover);
        private static readonly PropertyChangedEventArgs m_bottomConcreteCoverArgs = EventExtensions.CreatePropertyChangedArgs<Slab>(o => o.BottomConcreteCover);
        private static readonly PropertyChangedEventArgs m_preCompressionArgs = EventExtensions.CreatePropertyChangedArgs<Slab>(o => o.PreCompression);

        private ThicknessData m_thickness;
        private string m_concreteGrade;
        private MeasurementProperty<Linear> m_topConcreteCover;
        private MeasurementProperty<Linear> m_bottomConcreteCover;
        private PreCompressionData m_preCompression;

        /// <summary>
        ///     Creates a new instance of the <classref cref="Slab" /> class.
        /// </summary>
        public Slab()
        {
            // Setters are used instead of fields so that the handler is attached to each new
            // nested object. The covers are set to 25 mm only after they are assigned, so those
            // value changes already pass through the nested handler.
            Thickness = new ThicknessData();
            ConcreteGrade = "C20/25";
            TopConcreteCover = new MeasurementProperty<Linear>();
            BottomConcreteCover = new MeasurementProperty<Linear>();
            PreCompression = new PreCompressionData();
            TopConcreteCover[Linear.mm] = 25;
            BottomConcreteCover[Linear.mm] = 25;
        }

        #region Implementation of ISlab

        /// <summary>
        /// The explicit ISlab members return the same instances as the public properties, which
        /// lets the forwarder, reflecting over ISlab, find a child by reference.
        /// </summary>
        IThicknessData ISlab.Thickness => Thickness;

        /// <summary>
        ///     Refs: XSC_RALROTIA Slab.ConcGrade
        /// </summary>
        public string ConcreteGrade
        {
            get => m_concreteGrade;

            set
            {
                // string.Equals is ordinal and case-sensitive: "c20/25" replacing "C20/25" raises
                // an event. Null is accepted and compared like any other value.
                if (!string.Equals(m_concreteGrade, value))
                {
                    m_concreteGrade = value;
                    firePropertyChangedEvent(m_concreteGradeArgs);
                }
            }
        }

        /// <summary>
        ///     Refs: XSC_RALROTIA Slab.TopConcCover
        /// </summary>
        IMeasurementProperty<Linear> ISlab.TopConcreteCover => TopConcreteCover;

        /// <summary>
        ///     Refs: XSC_RALROTIA Slab.BotConcCover
        /// </summary>
        IMeasurementProperty<Linear> ISlab.BottomConcreteCover => BottomConcreteCover;

        IPreCompressionData ISlab.PreCompression => PreCompression;

        #endregion

        /// <summary>
        ///     Gets or sets the <classref cref="ThicknessData" />.
        /// </summary>
        /// <seealso cref="ThicknessData" />
        /// <seealso cref="Slab" />
        /// <seealso cref="Position" />
        /// <remarks>
        ///     Refs: XSC_RALROTIA_POSITION Slab.Thickness
        /// </remarks>
        public ThicknessData Thickness
        {
            get => m_thickness;

            set
            {
                // Assigning the same instance does nothing. A new instance takes over the handler,
                // so the old object stops forwarding into this slab. Null is allowed and leaves no
                // handler attached.
                if (!ReferenceEquals(m_thickness, value))
                {
                    if (m_thickness != null) m_thickness.RemoveHandler(OnNestedPropertyChanged);
                    m_thickness = value;
                    if (m_thickness != null) m_thickness.AddHandler(OnNestedPropertyChanged);
                    firePropertyChangedEvent(m_thicknessArgs);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the <see cref="MeasurementProperty{T}" /> that represents the top concrete cover.
        /// </summary>
        /// <seealso cref="MeasurementProperty{T}" />
        /// <seealso cref="Linear" />
        /// <seealso cref="Slab" />
        /// <seealso cref="Position" />
        public MeasurementProperty<Linear> TopConcreteCover
        {
            get => m_topConcreteCover;

            set
            {
                // Same pattern as Thickness: the handler leaves the replaced cover before the new
                // one is subscribed, and then TopConcreteCover itself is announced.
                if (!ReferenceEquals(m_topConcreteCover, value))
                {
                    if (m_topConcreteCover != null) m_topConcreteCover.RemoveHandler(OnNestedPropertyChanged);
                    m_topConcreteCover = value;
                    if (m_topConcreteCover != null) m_topConcreteCover.AddHandler(OnNestedPropertyChanged);
                    firePropertyChangedEvent(m_topConcreteCoverArgs);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the <see cref="MeasurementProperty{T}" /> that represents the bottom concrete cover.
        /// </summary>
        /// <seealso cref="MeasurementProperty{T}" />
        /// <seealso cref="Linear" />
        /// <seealso cref="Slab" />
        /// <seealso cref="Position" />
        public MeasurementProperty<Linear> BottomConcreteCover
        {
            get => m_bottomConcreteCover;

            set
            {
                // The bottom cover follows the same detach, attach and notify order as the top
                // cover.
                if (!ReferenceEquals(m_bottomConcreteCover, value))
                {
                    if (m_bottomConcreteCover != null) m_bottomConcreteCover.RemoveHandler(OnNestedPropertyChanged);
                    m_bottomConcreteCover = value;
                    if (m_bottomConcreteCover != null) m_bottomConcreteCover.AddHandler(OnNestedPropertyChanged);
                    firePropertyChangedEvent(m_bottomConcreteCoverArgs);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the <classref cref="PreCompressionData" />.
        /// </summary>
        /// <seealso cref="PreCompressionData" />
        /// <seealso cref="Slab" />
        /// <seealso cref="Position" />
        public PreCompressionData PreCompression
        {
            get => m_preCompression;

            set
            {
                // Pre-compression changes are forwarded with the prefix "PreCompression." once the
                // new object is subscribed.
                if (!ReferenceEquals(m_preCompression, value))
                {
                    if (m_preCompression != null) m_preCompression.RemoveHandler(OnNestedPropertyChanged);
                    m_preCompression = value;
                    if (m_preCompression != null) m_preCompression.AddHandler(OnNestedPropertyChanged);
                    firePropertyChangedEvent(m_preCompressionArgs);
                }
            }
        }

        #region Implementation of ICloneable

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // ISlab is used as T, so the lookup sees the interface properties. A change P inside
            // the top cover arrives as "TopConcreteCover.P".
            NestedPropertyChangedForwarder.ConcatPropertyChanged<ISlab>(this, firePropertyChangedEvent, sender, args);
        }

        /// <inheritdoc />
        public Slab Clone()
        {
            // The new Slab's constructor creates its own cover objects, and the nested
            // initializers only copy Value into them, so the copy shares no cover with the source.
            // Thickness and PreCompression are copied through their own Clone.
            return new Slab
            {
                Thickness = Thickness.Clone(),
                ConcreteGrade = ConcreteGrade,
                TopConcreteCover =
                    {
                        Value = TopConcreteCover.Value
                    },
                BottomConcreteCover =
                    {
                        Value = BottomConcreteCover.Value
                    },
                PreCompression = PreCompression.Clone()
            };
        }
    }
}
