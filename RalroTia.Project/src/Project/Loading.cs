/*
 * Holds a load case: a shear point load, horizontal and vertical point moments, a load increase
 * factor with an input mode, and a flag for minimum moments. The loading owns each measurement
 * property and subscribes to it, so value changes inside it are re-raised as changes of the
 * loading. The scalar setters raise their own notification only when the value actually differs.
 * Clone copies every setting into a new instance built by the constructor.
 */
using System;
using System.ComponentModel;
using FentaVan.Extensions;
using SellaVia.Measurement;
using RalroTia.Contracts;
using MomentMeasurementPropertyType = RalroTia.Contracts.MeasurementProperty<SellaVia.Measurement.PointMoment>;
using ShearMeasurementPropertyType = RalroTia.Contracts.MeasurementProperty<SellaVia.Measurement.Pointload>;

namespace RalroTia.Project
{
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Loading : AbstractNotifyPropertyChanged, ILoading, ICloneable
		{
		/// <summary>
		/// A new loading gets freshly constructed measurement properties for both moments and a
		/// shear load set to 500 kN. LoadIncreaseFactor starts at 1.15 from its field initializer,
		/// the input mode at the enum's default value, and ApplyMinimumMoments at false.
		/// </summary>
		public Loading ()
            {
            ShearLoad = new ShearMeasurementPropertyType ();
            MomentHorizontal = new MomentMeasurementPropertyType();
            MomentVertical = new MomentMeasurementPropertyType();
            // This is set after ShearLoad is assigned, so it writes to the instance the loading
            // owns.
            ShearLoad [Pointload.kN] = 500;
			}

        static readonly PropertyChangedEventArgs m_loadIncreaseFactorArgs = EventExtensions.CreatePropertyChangedArgs<Loading> (o => o.LoadIncreaseFactor);
        public double LoadIncreaseFactor
            {
            get { return m_loadIncreaseFactor; }
            set
                {
                // object.Equals compares the boxed doubles, so NaN counts as equal to NaN and
                // reassigning it raises nothing. 0.0 and -0.0 also count as equal.
                if (!Equals (m_loadIncreaseFactor, value))
                    {
                    m_loadIncreaseFactor = value;
                    firePropertyChangedEvent (m_loadIncreaseFactorArgs);
                    }
                }
            }

        static readonly PropertyChangedEventArgs m_loadIncreaseFactorInputArgs = EventExtensions.CreatePropertyChangedArgs<Loading> (o => o.LoadIncreaseFactorInput);
        public ELoadIncreaseFactor LoadIncreaseFactorInput
            {
            get { return m_loadIncreaseFactorInput; }
            set
                {
                if (!Equals (m_loadIncreaseFactorInput, value))
                    {
                    m_loadIncreaseFactorInput = value;
                    firePropertyChangedEvent (m_loadIncreaseFactorInputArgs);
                    }
                }
            }

        /// <summary>
        /// The three explicit ILoading members expose the same instances as the public properties,
        /// typed through IMeasurementProperty.
        /// </summary>
        IMeasurementProperty<PointMoment> ILoading.MomentHorizontal
            {
            get { return MomentHorizontal; }
            }

        IMeasurementProperty<PointMoment> ILoading.MomentVertical
            {
            get { return MomentVertical; }
            }

        IMeasurementProperty<Pointload> ILoading.ShearLoad
            {
            get { return ShearLoad; }
            }

        static readonly PropertyChangedEventArgs m_applyMinimumMomentsArgs = EventExtensions.CreatePropertyChangedArgs<Loading> (o => o.ApplyMinimumMoments);
        public bool ApplyMinimumMoments
            {
            get { return m_applyMinimumMoments; }
            set
                {
                if (!Equals (m_applyMinimumMoments, value))
                    {
                    m_applyMinimumMoments = value;
                    firePropertyChangedEvent (m_applyMinimumMomentsArgs);
                    }
                }
            }

        static readonly PropertyChangedEventArgs m_momentHorizontalArgs = EventExtensions.CreatePropertyChangedArgs<Loading> (o => o.MomentHorizontal);
        public MomentMeasurementPropertyType MomentHorizontal
            {
            get { return m_momentHorizontal; }
            set
                {
                // This follows the same detach, store, attach, notify sequence as MomentVertical
                // and ShearLoad. Skipping the detach would let a replaced moment keep reporting
                // into this loading.
                if (m_momentHorizontal != value)
                    {
                    if (m_momentHorizontal != null)
                        m_momentHorizontal.RemoveHandler (OnNestedPropertyChanged);
                    m_momentHorizontal = value;
                    if (m_momentHorizontal != null)
                        m_momentHorizontal.AddHandler (OnNestedPropertyChanged);
                    firePropertyChangedEvent (m_momentHorizontalArgs);
                    }
                }
            }

        static readonly PropertyChangedEventArgs m_momentVerticalArgs = EventExtensions.CreatePropertyChangedArgs<Loading> (o => o.MomentVertical);
        public MomentMeasurementPropertyType MomentVertical
            {
            get { return m_momentVertical; }
            set
                {
                if (m_momentVertical != value)
                    {
                    if (m_momentVertical != null)
                        m_momentVertical.RemoveHandler (OnNestedPropertyChanged);
                    m_momentVertical = value;
                    if (m_momentVertical != null)
                        m_momentVertical.AddHandler (OnNestedPropertyChanged);
                    firePropertyChangedEvent (m_momentVerticalArgs);
                    }
                }
            }

        static readonly PropertyChangedEventArgs m_shearLoadArgs = EventExtensions.CreatePropertyChangedArgs<Loading> (o => o.ShearLoad);
        public ShearMeasurementPropertyType ShearLoad
			{	
			get{return m_shearLoad;}
			set
				{
				if(m_shearLoad!=value)
					{
                    if (m_shearLoad != null)
                        m_shearLoad.RemoveHandler (OnNestedPropertyChanged);
					m_shearLoad=value;
                    if (m_shearLoad != null)
                        m_shearLoad.AddHandler (OnNestedPropertyChanged);
					firePropertyChangedEvent (m_shearLoadArgs);
					}
				}
			}
	
        object ICloneable.Clone()
            {
            return Clone ();
            }
        
        /// <summary>
        /// One handler serves all three measurement properties. The forwarder receives this loading
        /// and its raise method so the inner change can be reported from here.
        /// </summary>
        void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args)
            {
            NestedPropertyChangedForwarder.ConcatPropertyChanged (this, firePropertyChangedEvent, sender, args);
            }

        /// <summary>
        /// The object initializer runs after the constructor, so the 500 kN default shear is
        /// overwritten with the source's shear value. The measurement members use nested
        /// initializers that only copy Value into the new loading's own instances, which keeps its
        /// subscriptions intact. Example: a source with ShearLoad at 320 kN yields a clone whose
        /// ShearLoad reads 320 kN but is a different object. All three source measurements must be
        /// non-null.
        /// </summary>
        public Loading Clone()
            {
            return new Loading
                {
                LoadIncreaseFactor      = LoadIncreaseFactor,
                LoadIncreaseFactorInput = LoadIncreaseFactorInput,
                MomentHorizontal        = {Value = MomentHorizontal.Value},
                MomentVertical          = {Value = MomentVertical.Value},
                ShearLoad               = {Value = ShearLoad.Value},
                ApplyMinimumMoments     = ApplyMinimumMoments
                };
            }

        #region Fields

        /// <summary>
        /// The starting value of 1.15 applies only to newly constructed instances; Clone copies
        /// whatever the source holds.
        /// </summary>
        private double m_loadIncreaseFactor = 1.15;
        private ELoadIncreaseFactor m_loadIncreaseFactorInput;
        private MomentMeasurementPropertyType m_momentHorizontal;
        private MomentMeasurementPropertyType m_momentVertical;
        private ShearMeasurementPropertyType m_shearLoad;
        private bool m_applyMinimumMoments;

        #endregion Fields
        }
}
