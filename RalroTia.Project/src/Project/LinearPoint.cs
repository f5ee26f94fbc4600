/*
 * A three-coordinate point whose X, Y and Z are linear measurement properties, each watched for
 * internal changes that are re-reported as changes of the point. The constructor creates all
 * three, and each setter keeps exactly one subscription on whichever instance is current. Clone
 * builds a new point whose coordinates hold copied values rather than the same measurement
 * objects.
 */
using System;
using FentaVan.Extensions;
using System.Diagnostics;
using System.ComponentModel;
using SellaVia.Measurement;
using RalroTia.Contracts;
using LinearMeasurementPropertyType = RalroTia.Contracts.MeasurementProperty<SellaVia.Measurement.Linear>;

namespace RalroTia.Project
{
    [Serializable]
    [TypeConverter(typeof (ExpandableObjectConverter))]
    [DebuggerDisplay("X = {X[Linear.m]} m Y = {Y[Linear.m]} m Z = {Z[Linear.m]} m")]
    public class LinearPoint : AbstractNotifyPropertyChanged, ILinearPoint, ICloneable
    {
        #region Constructors

        public LinearPoint()
        {
            X = new LinearMeasurementPropertyType();
            Y = new LinearMeasurementPropertyType();
            Z = new LinearMeasurementPropertyType();
        }

        /// <summary>
        /// The explicit ILinearPoint members hand out the same measurement objects as the public
        /// properties, typed as IMeasurementProperty&lt;Linear&gt;.
        /// </summary>
        IMeasurementProperty<Linear> ILinearPoint.X
            {
            get { return X; }
            }

        IMeasurementProperty<Linear> ILinearPoint.Y
            {
            get { return Y; }
            }

        IMeasurementProperty<Linear> ILinearPoint.Z
            {
            get { return Z; }
            }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Created once per type and reused for every X notification, so raising the event
        /// allocates no new arguments; Y and Z do the same.
        /// </summary>
        static readonly PropertyChangedEventArgs m_xArgs = EventExtensions.CreatePropertyChangedArgs<LinearPoint> (o => o.X);

        public LinearMeasurementPropertyType X
            {
            get { return m_x; }
            set
                {
                // Order matters: unsubscribe from the old coordinate, store the new one, subscribe
                // to it, then notify. Y and Z follow the same steps. Setting null leaves the
                // coordinate unwatched, and Clone would then throw when it reads that coordinate's
                // Value.
                if (m_x != value)
                    {
                    if (m_x != null)
                        m_x.RemoveHandler (OnNestedPropertyChanged);
                    m_x = value;
                    if (m_x != null)
                        m_x.AddHandler (OnNestedPropertyChanged);
                    firePropertyChangedEvent (m_xArgs);
                    }
                }
            }

        static readonly PropertyChangedEventArgs m_yArgs = EventExtensions.CreatePropertyChangedArgs<LinearPoint> (o => o.Y);

        public LinearMeasurementPropertyType Y
            {
            get { return m_y; }
            set
                {
                if (m_y != value)
                    {
                    if (m_y != null)
                        m_y.RemoveHandler (OnNestedPropertyChanged);
                    m_y = value;
                    if (m_y != null)
                        m_y.AddHandler (OnNestedPropertyChanged);
                    firePropertyChangedEvent (m_yArgs);
                    }
                }
            }

        static readonly PropertyChangedEventArgs m_zArgs = EventExtensions.CreatePropertyChangedArgs<LinearPoint> (o => o.Z);

        public LinearMeasurementPropertyType Z
            {
            get { return m_z; }
            set
                {
                if (m_z != value)
                    {
                    if (m_z != null)
                        m_z.RemoveHandler (OnNestedPropertyChanged);
                    m_z = value;
                    if (m_z != null)
                        m_z.AddHandler (OnNestedPropertyChanged);
                    firePropertyChangedEvent (m_zArgs);
                    }
                }
            }

        #endregion Properties

        #region ICloneable

        object ICloneable.Clone()
            {
            return Clone ();
            }

        /// <summary>
        /// This one handler serves all three coordinates. It passes the sender and arguments,
        /// together with this point and its raise method, to NestedPropertyChangedForwarder so the
        /// nested change can be raised again on this point.
        /// </summary>
        void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args)
            {
            NestedPropertyChangedForwarder.ConcatPropertyChanged (this, firePropertyChangedEvent, sender, args);
            }

        #endregion ICloneable

        #region Clone

        /// <summary>
        /// The constructor has already created fresh X, Y and Z. The nested initializers only
        /// assign Value on those new objects, so the clone shares no measurement object with the
        /// source and its subscriptions are already in place. All three source coordinates must be
        /// non-null.
        /// </summary>
        public LinearPoint Clone()
            {
            return new LinearPoint
                {
                    X = {Value = X.Value},
                    Y = {Value = Y.Value},
                    Z = {Value = Z.Value}
                };
            }

        #endregion
        
        #region Fields

        private LinearMeasurementPropertyType m_x;
        private LinearMeasurementPropertyType m_y;
        private LinearMeasurementPropertyType m_z;

        #endregion Fields
        }
}
