/*
 * Stores the stud-rail configuration values and raises PropertyChanged whenever one of them
 * actually changes. Each setter compares the new value with its field and fires a cached event
 * args object only when they differ. The stud diameter is a nested notifying object: its setter
 * moves the change subscription to the new instance, and OnNestedPropertyChanged passes that
 * object's changes on through NestedPropertyChangedForwarder. Clone builds a fresh instance with
 * the constructor and copies every value into it.
 */
using System;
using System.ComponentModel;
using FentaVan.Extensions;
using RalroTia.Contracts;
using Expression = System.Linq.Expressions.Expression;
using SellaVia.Measurement;

namespace RalroTia.Project {
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class RalroTia : AbstractNotifyPropertyChanged, IRalroTiaConfiguartion, INotifyPropertyChanged, ICloneable {
		#region Private Static

		/// <summary>
		/// The event args are built once per type from an expression naming the property, so
		/// setters reuse them instead of allocating a new object on each change.
		/// </summary>
		private static readonly PropertyChangedEventArgs m_ralrotiaStudDiameterArgs = EventExtensions.CreatePropertyChangedArgs<RalroTia>(o => o.RalrotiaStudDiameter);
		private static readonly PropertyChangedEventArgs m_ralrotiaLayoutArgs = EventExtensions.CreatePropertyChangedArgs<RalroTia>(o => o.RalrotiaLayout);
		private static readonly PropertyChangedEventArgs m_railPlacingArgs = EventExtensions.CreatePropertyChangedArgs<RalroTia>(o => o.RailPlacing);
		private static readonly PropertyChangedEventArgs m_distanceToFirstStudArgs = EventExtensions.CreatePropertyChangedArgs<RalroTia>(o => o.DistanceToFirstStud);
		private static readonly PropertyChangedEventArgs m_largeAndEnlongatedColumnsArgs = EventExtensions.CreatePropertyChangedArgs<RalroTia>(o => o.LargeAndElongatedColumns);
		private static readonly PropertyChangedEventArgs m_includeDistributionRailsArgs = EventExtensions.CreatePropertyChangedArgs<RalroTia>(o => o.IncludeDistributionRails);
		private static readonly PropertyChangedEventArgs m_studYieldCapacityArgs = EventExtensions.CreatePropertyChangedArgs<RalroTia>(o => o.StudYieldCapacity);
		#endregion

		#region Fields

		private MeasurementProperty<Linear> m_ralrotiaStudDiameter;
		private ERalrotiaLayout m_ralrotiaLayout;
		private ERailPlacing m_railPlacing;
		private double m_distanceToFirstStud;
		private ERalroTiaColumnType m_largeAndEnlongatedColumns;
		private bool m_includeDistributionRails;
		/// <summary>
		/// The 500 default comes from the field initializer, not the constructor, so it is set
		/// without raising an event.
		/// </summary>
		private double m_studYieldCapacity = 500;
		#endregion

		#region Constructor
		/// <summary>
		/// CTOR
		/// </summary>
		public RalroTia() {
			// The constructor goes through the setters, so the new diameter object is subscribed
			// to at once; RalrotiaLayout and RailPlacing keep their enum defaults.
			RalrotiaStudDiameter = new MeasurementProperty<Linear>();
			DistanceToFirstStud = 0.5;
			LargeAndElongatedColumns = ERalroTiaColumnType.BestPractice;
			IncludeDistributionRails = true;
		}
		#endregion
		/// <summary>
		/// Explicit interface member that hands out the same concrete diameter object through the
		/// interface type.
		/// </summary>
		IMeasurementProperty<Linear> IRalroTiaConfiguartion.RalrotiaStudDiameter => RalrotiaStudDiameter;
		#region Properties
		public ERalrotiaLayout RalrotiaLayout {
            set {
                if (!Equals(m_ralrotiaLayout, value)) {
                    m_ralrotiaLayout = value;
                    firePropertyChangedEvent(m_ralrotiaLayoutArgs);
                }
            }
            get { return m_ralrotiaLayout; }
        }

		public ERalroTiaColumnType LargeAndElongatedColumns {
			set {
				if (!Equals(m_largeAndEnlongatedColumns, value)) {
					m_largeAndEnlongatedColumns = value;
					firePropertyChangedEvent(m_largeAndEnlongatedColumnsArgs);
				}
			}
			get { return m_largeAndEnlongatedColumns; }
		}

		public bool IncludeDistributionRails {
			set {
				if (!Equals(m_includeDistributionRails, value)) {
					m_includeDistributionRails = value;
					firePropertyChangedEvent(m_includeDistributionRailsArgs);
				}
			}
			get { return m_includeDistributionRails; }
		}

		public MeasurementProperty<SellaVia.Measurement.Linear> RalrotiaStudDiameter {
            set {
                // Compares by reference: assigning the same instance does nothing, while a
                // different instance holding an equal value is still swapped in and raises the
                // event.
                if (!ReferenceEquals(m_ralrotiaStudDiameter, value)) {
					// The handler leaves the old object first so its later changes no longer reach
					// this configuration; null is allowed on either side.
					if(m_ralrotiaStudDiameter != null) {
						((INotifyPropertyChanged)m_ralrotiaStudDiameter).RemoveHandler(OnNestedPropertyChanged);
					}
					m_ralrotiaStudDiameter = value;

					if (m_ralrotiaStudDiameter != null) {
						((INotifyPropertyChanged)m_ralrotiaStudDiameter).AddHandler(OnNestedPropertyChanged);
					}

					firePropertyChangedEvent(m_ralrotiaStudDiameterArgs);
                }
            }
            get { return m_ralrotiaStudDiameter; }
        }

        public ERailPlacing RailPlacing {
            set {
                if (!Equals(m_railPlacing, value)) {
                    m_railPlacing = value;
                    firePropertyChangedEvent(m_railPlacingArgs);
                }
            }
            get { return m_railPlacing; }
        }

		public double DistanceToFirstStud {
			set {
				// Equals on doubles treats two NaN values as equal, so assigning NaN twice raises
				// the event only once.
				if (!Equals(m_distanceToFirstStud, value)) {
					m_distanceToFirstStud = value;
					firePropertyChangedEvent(m_distanceToFirstStudArgs);
				}
			}
			get { return m_distanceToFirstStud; }
		}

		public double StudYieldCapacity {
			set {
				if (!Equals(m_studYieldCapacity, value)) {
					m_studYieldCapacity = value;
					firePropertyChangedEvent(m_studYieldCapacityArgs);
				}
			}
			get { return m_studYieldCapacity; }
		}
        #endregion

        #region ICloneable Member
        object ICloneable.Clone() {
            return Clone();
        }

        /// <summary>
        /// Receives changes from the diameter object and hands them, together with this instance
        /// and its event-raising method, to the forwarder that re-raises them here.
        /// </summary>
        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args) {
            NestedPropertyChangedForwarder.ConcatPropertyChanged<IRalroTiaConfiguartion>(this, firePropertyChangedEvent, sender, args);
        }

		public RalroTia Clone() {
			// The diameter's Value is copied into the instance the constructor creates, so the
			// copy has its own subscribed object.
			return new RalroTia { RalrotiaStudDiameter = { Value = RalrotiaStudDiameter.Value }, RalrotiaLayout = RalrotiaLayout, LargeAndElongatedColumns = LargeAndElongatedColumns, IncludeDistributionRails = IncludeDistributionRails, RailPlacing = RailPlacing, DistanceToFirstStud = DistanceToFirstStud, StudYieldCapacity = StudYieldCapacity };
		}
		#endregion
	}
}
