/*
 * Holds a project's rectangular and circular openings in two typed collections and turns edits
 * anywhere below them into PropertyChanged events on this object. Each collection is hooked twice:
 * directly, for changes forwarded through OnNestedPropertyChanged, and through a per-collection
 * listener whose item events are renamed with the collection name and item index. Custom
 * serialization stores each collection as an array of concrete openings under fixed keys, and the
 * deserializing constructor rebuilds them from copies. Items the collections create get default
 * dimensions from CreateRectangular and CreateCircular.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using RalroTia.Contracts;
using SellaVia.Common;
using SellaVia.Measurement;
using FentaVan.Extensions;

namespace RalroTia.Project
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Openings : AbstractNotifyPropertyChanged,
        IOpenings, ICloneable, ISerializable
    {
        #region Constructors

        public Openings()
        {
            // The factory methods are passed in as item generators, so items the collections
            // create themselves start with the default dimensions defined below.
            RectangularOpenings = new OpeningCollection<RectangularOpening, IRectangularOpening>(CreateRectangular);
            CircularOpenings = new OpeningCollection<CircularOpening, ICircularOpening>(CreateCircular);
        }

        /// <summary>
        /// Chaining to the parameterless constructor first creates and hooks both empty
        /// collections; the keys read here must match the ones written by GetObjectData.
        /// </summary>
        public Openings(SerializationInfo information, StreamingContext context)
            : this()
        {
            // Each stored opening is cloned before it is added, so the collection holds fresh
            // instances whose measurements were built and hooked by their own constructors.
            foreach (RectangularOpening item in (RectangularOpening[])information.GetValue("RectangularOpenings", typeof(RectangularOpening[])))
            {
                RectangularOpenings.Add((RectangularOpening)item.Clone());
            }

            foreach (CircularOpening item in (CircularOpening[])information.GetValue("CircularOpenings", typeof(CircularOpening[])))
            {
                CircularOpenings.Add((CircularOpening)item.Clone());
            }
        }

        #endregion

        #region IOpenings Members

        IOpeningCollection<IRectangularOpening> IOpenings.RectangularOpenings { get { return RectangularOpenings; } }
        IOpeningCollection<ICircularOpening> IOpenings.CircularOpenings { get { return CircularOpenings; } }

        #endregion

        #region Properties

        private static readonly System.ComponentModel.PropertyChangedEventArgs m_rectangularOpeningsArgs =
          EventExtensions.CreatePropertyChangedArgs<Openings>(o => o.RectangularOpenings);
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_circularOpeningsArgs =
          EventExtensions.CreatePropertyChangedArgs<Openings>(o => o.CircularOpenings);

        private OpeningCollection<RectangularOpening, IRectangularOpening> m_rectangularOpenings;

        public OpeningCollection<RectangularOpening, IRectangularOpening> RectangularOpenings
        {
            get { return m_rectangularOpenings; }
            set
            {
                // Reassigning the same collection does nothing. Otherwise the old collection is
                // unhooked first so it no longer forwards changes, and the new one gets a handler
                // and a fresh item listener before the change is announced.
                if (m_rectangularOpenings != value)
                {
                    if (m_rectangularOpenings != null) m_rectangularOpenings.RemoveHandler(OnNestedPropertyChanged);
                    m_rectangularOpenings = value;
                    if (m_rectangularOpenings != null)
                    {
                        m_rectangularOpenings.AddHandler(OnNestedPropertyChanged);
                        RectangularOpeningsListener = new ObservableCollectionPropertyChangedListener<RectangularOpening>(value, "");
                    }
                    firePropertyChangedEvent(m_rectangularOpeningsArgs);
                }
            }
        }

        private OpeningCollection<CircularOpening, ICircularOpening> m_circularOpenings;

        public OpeningCollection<CircularOpening, ICircularOpening> CircularOpenings
        {
            get { return m_circularOpenings; }
            set
            {
                if (m_circularOpenings != value)
                {
                    if (m_circularOpenings != null) { m_circularOpenings.RemoveHandler(OnNestedPropertyChanged); }
                    m_circularOpenings = value;
                    if (m_circularOpenings != null)
                    {
                        m_circularOpenings.AddHandler(OnNestedPropertyChanged);
                        CircularOpeningsListener = new ObservableCollectionPropertyChangedListener<CircularOpening>(value, "");
                    }
                    firePropertyChangedEvent(m_circularOpeningsArgs);
                }
            }
        }

        private ObservableCollectionPropertyChangedListener<RectangularOpening> m_rectangularOpeningsListener;

        /// <summary>
        /// This property is private, so only the collection setter replaces it. Swapping the
        /// listener moves the item-change subscription from the old listener to the new one, which
        /// leaves at most one active subscription.
        /// </summary>
        private ObservableCollectionPropertyChangedListener<RectangularOpening> RectangularOpeningsListener
        {
            get { return m_rectangularOpeningsListener; }
            set
            {
                if (m_rectangularOpeningsListener != value)
                {
                    if (m_rectangularOpeningsListener != null) { m_rectangularOpeningsListener.PropertyChanged -= OnRectangularOpeningsChanged; }
                    m_rectangularOpeningsListener = value;
                    if (m_rectangularOpeningsListener != null) { m_rectangularOpeningsListener.PropertyChanged += OnRectangularOpeningsChanged; }
                }
            }
        }

        private ObservableCollectionPropertyChangedListener<CircularOpening> m_circularOpeningsListener;

        private ObservableCollectionPropertyChangedListener<CircularOpening> CircularOpeningsListener
        {
            get { return m_circularOpeningsListener; }
            set
            {
                if (m_circularOpeningsListener != value)
                {
                    if (m_circularOpeningsListener != null) { m_circularOpeningsListener.PropertyChanged -= OnCircularOpeningsChanged; }
                    m_circularOpeningsListener = value;
                    if (m_circularOpeningsListener != null) { m_circularOpeningsListener.PropertyChanged += OnCircularOpeningsChanged; }
                }
            }
        }

        #endregion

        #region Protected Methods 

        protected void OnRectangularOpeningsChanged(object sender, PropertyChangedEventArgs args)
        {
            // Rewrites an item's change into a path that names its position: if Width changes on
            // the opening at index 2, the name is built as the collection name, then [2], then
            // .Width. The index is looked up when the event fires, so it reflects the item's
            // current position.
            RectangularOpening item = (RectangularOpening)sender;
            int index = RectangularOpenings.IndexOf(item);
            string strPropertyName = string.Format("{0}[{1}].{2}", m_rectangularOpeningsArgs.PropertyName, index, args.PropertyName);
            firePropertyChangedEvent(new PropertyChangedEventArgs(strPropertyName));
        }

        protected void OnCircularOpeningsChanged(object sender, PropertyChangedEventArgs args)
        {
            CircularOpening item = (CircularOpening)sender;
            int index = CircularOpenings.IndexOf(item);
            string strPropertyName = string.Format("{0}[{1}].{2}", m_circularOpeningsArgs.PropertyName, index, args.PropertyName);
            firePropertyChangedEvent(new PropertyChangedEventArgs(strPropertyName));
        }

        #endregion // Protected Methods 

        #region Overrides

        /// <summary>
        /// Explicit ICloneable implementation that returns the strongly typed copy.
        /// </summary>
        object ICloneable.Clone() { return Clone(); }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // OfType materializes the concrete items into an array, which is the form the
            // deserializing constructor reads back under the same key.
            info.AddValue("RectangularOpenings", RectangularOpenings.OfType<RectangularOpening>().ToArray());
            info.AddValue("CircularOpenings", CircularOpenings.OfType<CircularOpening>().ToArray());
        }

        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Forwards property changes raised by either collection itself, reported against the
            // IOpenings contract.
            NestedPropertyChangedForwarder.ConcatPropertyChanged<IOpenings>(this, firePropertyChangedEvent, sender, args);
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Builds a new Openings, whose constructor supplies its own collections and listeners,
        /// then adds a clone of each opening in order so that edits to the copy never touch the
        /// source's openings.
        /// </summary>
        public Openings Clone()

        {
            var obj = new Openings();

            foreach (RectangularOpening item in RectangularOpenings)
            {
                obj.RectangularOpenings.Add((RectangularOpening)item.Clone());
            }

            foreach (CircularOpening item in CircularOpenings)
            {
                obj.CircularOpenings.Add((CircularOpening)item.Clone());
            }
            return obj;
        }

        #endregion // ICloneable Members

        #region Protected Members

        /// <summary>
        /// Default rectangle: centered at 500 mm by 500 mm, 400 mm wide and 600 mm high. The
        /// indexer assignments set each measurement in millimetres on the instances the
        /// constructors created.
        /// </summary>
        protected RectangularOpening CreateRectangular()
        {
            var item = new RectangularOpening()
            {
                Center =
                {
                    X = {[Linear.mm] = 500},
                    Y = {[Linear.mm] = 500}
                },
                Width = {[Linear.mm] = 400},
                Height = {[Linear.mm] = 600}

            };
            return item;
        }

        /// <summary>
        /// Default circle: centered at 500 mm by 500 mm with a 500 mm diameter.
        /// </summary>
        protected CircularOpening CreateCircular()
        {
            var item = new CircularOpening()
            {
                Center =
                {
                    X = {[Linear.mm] = 500},
                    Y = {[Linear.mm] = 500}
                },
                Diameter = {[Linear.mm] = 500},
            };
            return item;
        }

        #endregion // Protected Members
    }
}
