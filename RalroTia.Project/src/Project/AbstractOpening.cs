/*
 * Base for openings that carry a shape and a center point and report changes through
 * property-change notifications. Setting Center moves the change subscription from the old point
 * to the new one, so edits made inside the current point also surface as changes of the opening.
 * Subclasses must supply Clone.
 */
using System;
using FentaVan.Extensions;
using System.ComponentModel;
using RalroTia.Contracts;

namespace RalroTia.Project
{
    [Serializable]
    [TypeConverter(typeof (ExpandableObjectConverter))]
    public abstract class AbstractOpening : AbstractNotifyPropertyChanged, IOpening
        {
        public abstract object Clone ();

        #region Constructors

        public AbstractOpening ()
            {
            // Every opening starts with a fresh LinearPoint assigned through the setter, so
            // changes inside it are forwarded from construction on.
            Center = new LinearPoint ();
            }

        #endregion Constructors

        static readonly PropertyChangedEventArgs m_shapeArgs = EventExtensions.CreatePropertyChangedArgs<AbstractOpening> (o => o.Shape);
        public EOpeningShape Shape
            {
            get { return m_shape; }
            set
                {
                // object.Equals compares the boxed enum values, so assigning the current shape
                // again raises no notification.
                if (!Equals (m_shape, value))
                    {
                    m_shape = value;
                    firePropertyChangedEvent (m_shapeArgs);
                    }
                }
            }
        
        ILinearPoint IOpening.Center
            {
            get { return Center; }
            }

        static readonly PropertyChangedEventArgs m_centerArgs = EventExtensions.CreatePropertyChangedArgs<AbstractOpening> (o => o.Center);
        public LinearPoint Center
            {
            get { return m_center; }
            set
                {
                // Detach from the old point before storing the new one, or the replaced point
                // would keep pushing its changes into this opening. Assigning null only detaches
                // and leaves Center empty.
                if (m_center != value)
                    {
                    if (m_center != null)
                        m_center.RemoveHandler (OnNestedPropertyChanged);
                    m_center = value;
                    if (m_center != null)
                        m_center.AddHandler (OnNestedPropertyChanged);
                    firePropertyChangedEvent (m_centerArgs);
                    }
                }
            }

        void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args)
            {
            NestedPropertyChangedForwarder.ConcatPropertyChanged (this, firePropertyChangedEvent, sender, args);
            }

        #region Fields

        private EOpeningShape m_shape;
        private LinearPoint m_center;

        #endregion Fields
        }
}
