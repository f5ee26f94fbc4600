/*
 * Models a structural column: its reference, floor level, count, location and shape, an edge, and
 * one active dimensions object picked by location and shape from four per-shape dimension objects
 * the column keeps. Each setter raises a change event only when the value really differs. For
 * nested objects, the setter moves the change handler from the old instance to the new one, so
 * changes in dimensions, edges and measurement properties bubble up through
 * NestedPropertyChangedForwarder. XML serialization writes only the active dimensions, and
 * OnXmlDeserialization copies the loaded object back into its per-shape slot. Clone methods copy
 * values into fresh instances, while Component copies itself by an XML round-trip.
 */
using FentaVan.FormulaExtensions;
using FentaVan.Extensions;
using FentaVan.Formula.Core.Output;
using FentaVan.Project;
using SellaVia.Common;
using SellaVia.Data;
using SellaVia.Extensions;
using SellaVia.Formula;
using SellaVia.Measurement.Unit.Formatting;
using RalroTia.Contracts;
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using IColumnDimensions = RalroTia.Contracts.IColumnDimensions;
using System.Reflection.Emit;
using SellaVia.Measurement;

namespace RalroTia.Project
{
    /// <summary>
    /// Baseclass for all column types
    /// </summary>
    [Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
    public class Column : AbstractNotifyPropertyChanged, IColumn, ICloneable, IXmlDeserializationCallback
    {
        #region ctor

        public Column()
        {
            // All four per-shape objects are created up front so every location and shape pair
            // that GetCurrentDimensions can match already has an object with default values to
            // return.
            RectangularDimensions = new RectangularColumnDimensions();
            CircularDimensions = new CircularColumnDimensions();
            OvalDimensions = new OvalColumnDimensions();
            WallDimensions = new WallColumnDimensions();
            // Must come after the four assignments above, because GetCurrentDimensions returns one
            // of those properties; for a pair it does not match it returns null and Dimensions
            // stays null.
            Dimensions = GetCurrentDimensions();
            // Going through the setter, not the field, attaches OnNestedPropertyChanged so edge
            // changes are reported by this column.
            Edge = new ColumnEdge();
        }
        #endregion

        #region Properties

        /// <summary>
        /// ID for the column regarding to floor layout. 
        /// </summary>
        /// <value>A or B or 1 or 2 ..</value>
        public string ColumnReference
        {
            get { return m_columnReference; }
            set
            {
                // The static string.Equals accepts nulls on either side, so assigning null over
                // null, or the same text again, raises no event.
                if (!string.Equals(m_columnReference, value))
                {
                    m_columnReference = value;
                    firePropertyChangedEvent(m_columnReferenceArgs);
                }
            }
        }
        
        /// <summary>
        /// ID for the floor level regarding to floor layout. 
        /// </summary>
        /// <value>A or B or 1 or 2 ..</value>
        public string FloorLevel
        {
            get { return m_floorLevel; }
            set
            {
                if (!string.Equals(m_floorLevel, value))
                {
                    m_floorLevel = value;
                    firePropertyChangedEvent(m_floorLevelArgs);
                }
            }
        }
        /// <summary>
        /// The count of columns/walls.
        /// </summary>
        /// <value>e.g. 4</value>
        public int ColumnCount
        {
            get { return m_columnCount; }
            set
            {
                // Equal counts skip the event; only a real change, for example 1 to 4, notifies
                // listeners.
                if (!object.Equals(m_columnCount, value))
                {
                    m_columnCount = value;
                    firePropertyChangedEvent(m_columnCountArgs);
                }
            }
        }

        /// <summary>
        /// The location of the column in the floor layout. On wall columns the projection direction is important
        /// </summary>
        public EColumnLocation Location
        {
            get { return m_location; }
            set
            {
                if (!object.Equals(m_location, value))
                {
                    m_location = value;
                    firePropertyChangedEvent(m_locationArgs);
                }
            }
        }

        /// <summary>
        /// The shape of the column
        /// </summary>
        public EColumnShape Shape
        {
            get { return m_shape; }
            set
            {
                if (!object.Equals(m_shape, value))
                {
                    m_shape = value;
                    firePropertyChangedEvent(m_shapeArgs);
                }
            }
        }

        /// <summary>
        /// Explicit interface members expose the concrete Dimensions and Edge under interface
        /// types; XmlIgnore keeps the serializer from writing them a second time.
        /// </summary>
        [XmlIgnore]
        IColumnDimensions IColumn.Dimensions { get { return this.Dimensions; } }
        [XmlIgnore]
        IColumnEdge IColumn.Edge { get { return this.Edge; } }

        /// <summary>
        /// The specific column dimensions depending on the shape
        /// </summary>
        [XmlElement("Rectangular", typeof(RectangularColumnDimensions)), XmlElement("Circular", typeof(CircularColumnDimensions)), XmlElement("Oval", typeof(OvalColumnDimensions)), XmlElement("Wall", typeof(WallColumnDimensions))]
        public AbstractColumnDimensions Dimensions
        {
            // The XmlElement attributes map each concrete dimensions type to its own element name,
            // so the written element records which shape type was stored and the deserializer can
            // create that type and assign it through this setter.
            get { return m_dimensions; }
            set
            {
                // Reference comparison: setting the same instance again does nothing. Setting a
                // different instance detaches the handler from the old one, so its later changes
                // no longer reach this column's listeners.
                if (m_dimensions != value)
                {
                    // Null is allowed here because GetCurrentDimensions can return null, so both
                    // handler calls are guarded.
                    if (m_dimensions != null)
                        m_dimensions.RemoveHandler(OnNestedPropertyChanged);
                    m_dimensions = value;
                    if (m_dimensions != null)
                        m_dimensions.AddHandler(OnNestedPropertyChanged);
                    firePropertyChangedEvent(m_dimensionsArgs);
                }
            }
        }

        /// <summary>
        /// Data structure for column edge and projection direction.
        /// </summary>
        public ColumnEdge Edge
        {
            get { return m_edge; }
            set
            {
                // Same handler handover as Dimensions: only the edge currently assigned forwards
                // its changes through this column.
                if (m_edge != value)
                {
                    if (m_edge != null)
                        m_edge.RemoveHandler(OnNestedPropertyChanged);
                    m_edge = value;
                    if (m_edge != null)
                        m_edge.AddHandler(OnNestedPropertyChanged);
                    firePropertyChangedEvent(m_edgeArgs);
                }
            }
        }

        /// <summary>
        /// The per-shape objects stay alive while another shape is active, so switching back finds
        /// the earlier values; XmlIgnore leaves them out of the XML, where only Dimensions appears.
        /// </summary>
        [XmlIgnore]
        internal RectangularColumnDimensions RectangularDimensions { get; set; }
        [XmlIgnore]
        internal CircularColumnDimensions CircularDimensions { get; set; }
        [XmlIgnore]
        internal OvalColumnDimensions OvalDimensions { get; set; }
        [XmlIgnore]
        internal WallColumnDimensions WallDimensions { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Clones the column including its edge and all shape dimensions
        /// </summary>
        /// <returns></returns>
        public Column Clone()
        {
            // Object-initializer assignments run through the setters in order, so each copied
            // scalar and the cloned Edge raise change events on the new column. The clone gets its
            // own Edge and per-shape objects rather than sharing this column's instances.
            var clone = new Column
            {
                ColumnReference = this.ColumnReference,
                FloorLevel = this.FloorLevel,
                ColumnCount = ColumnCount,
                Edge = this.Edge.Clone(),
                Location = this.Location,
                Shape = this.Shape,
                RectangularDimensions = (RectangularColumnDimensions)RectangularDimensions.Clone(),
                CircularDimensions = (CircularColumnDimensions)CircularDimensions.Clone(),
                OvalDimensions = (OvalColumnDimensions)OvalDimensions.Clone(),
                WallDimensions = (WallColumnDimensions)WallDimensions.Clone()
            };

            // The constructor of the clone already set Dimensions to its own default per-shape
            // object; once the cloned per-shape objects replace those, Dimensions has to be picked
            // again from the clone's Location and Shape, or it would keep pointing at the default
            // object.
            clone.Dimensions = clone.GetCurrentDimensions();

            return clone;
        }

        /// <summary>
        /// This method is intern to avoid breaks in xml-serialization. Returns the current dimensions depend on <see cref="Location"/> and <see cref="Shape"/>
        /// </summary>
        /// <returns></returns>
        internal AbstractColumnDimensions GetCurrentDimensions()
        {
            // Location is checked before Shape. A wall location (WallEnd or WallCorner) maps
            // only a rectangular shape, to the wall dimensions. Any other shape at a wall
            // location falls through to null.
            switch (m_location)
            {
                case EColumnLocation.WallEnd:
                case EColumnLocation.WallCorner:
                    switch (m_shape)
                    {
                        case EColumnShape.Rectangular:
                            return WallDimensions;
                    }
                    break;
                default:
                    // For a location other than the two wall values, Shape Oval returns
                    // OvalDimensions and Circular returns CircularDimensions; a Shape value other
                    // than the three listed reaches the final return and yields null.
                    switch (m_shape)
                    {
                        case EColumnShape.Circular:
                            return CircularDimensions;
                        case EColumnShape.Rectangular:
                            return RectangularDimensions;
                        case EColumnShape.Oval:
                            return OvalDimensions;
                    }
                    break;
            }
            return null;
        }

        #endregion

        /// <summary>
        /// The event-args objects are static and built once per type, so every change notification
        /// for a property reuses the same instance instead of allocating.
        /// </summary>
        static readonly PropertyChangedEventArgs m_columnReferenceArgs = EventExtensions.CreatePropertyChangedArgs<Column>(o => o.ColumnReference);
        private string m_columnReference;
        
        static readonly PropertyChangedEventArgs m_floorLevelArgs = EventExtensions.CreatePropertyChangedArgs<Column>(o => o.FloorLevel);
        private string m_floorLevel;

        /// <summary>
        /// The field initializer sets the default count of 1 without going through the setter, so
        /// no event is raised for it.
        /// </summary>
        private int m_columnCount = 1;
        static readonly PropertyChangedEventArgs m_columnCountArgs = EventExtensions.CreatePropertyChangedArgs<Column>(o => o.ColumnCount);

        static readonly PropertyChangedEventArgs m_locationArgs = EventExtensions.CreatePropertyChangedArgs<Column>(o => o.Location);
        private EColumnLocation m_location;

        static readonly PropertyChangedEventArgs m_shapeArgs = EventExtensions.CreatePropertyChangedArgs<Column>(o => o.Shape);
        private EColumnShape m_shape;

        static readonly PropertyChangedEventArgs m_dimensionsArgs = EventExtensions.CreatePropertyChangedArgs<Column>(o => o.Dimensions);
        private AbstractColumnDimensions m_dimensions;

        static readonly PropertyChangedEventArgs m_edgeArgs = EventExtensions.CreatePropertyChangedArgs<Column>(o => o.Edge);
        private ColumnEdge m_edge;

        /// <inheritdoc cref="ICloneable.Clone"/>
        object ICloneable.Clone()
        {
            // Returns the strongly typed clone through the non-generic ICloneable contract.
            return Clone();
        }

        /// <summary>
        /// Shared handler for Dimensions and Edge; it passes this column, its own
        /// firePropertyChangedEvent, and the nested sender and args to
        /// NestedPropertyChangedForwarder, typed against IColumn.
        /// </summary>
        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args) { NestedPropertyChangedForwarder.ConcatPropertyChanged<IColumn>(this, firePropertyChangedEvent, sender, args); }

        /// <summary>
        /// The serializer builds the column through the parameterless constructor and then sets
        /// Dimensions from the XML element. This callback stores that loaded object in the matching
        /// per-shape slot so GetCurrentDimensions and Clone use the loaded values; the other slots
        /// keep their constructor defaults.
        /// </summary>
        public void OnXmlDeserialization(object sender)
        {
            // Exact type comparison rather than an is-check: an OvalColumnDimensions, which
            // derives from CircularColumnDimensions, fails the circular test and lands only in the
            // oval branch.
            if (Dimensions.GetType() == typeof(RectangularColumnDimensions))
            {
                RectangularDimensions = Dimensions as RectangularColumnDimensions;
            }
            else if (Dimensions.GetType() == typeof(CircularColumnDimensions))
            {
                CircularDimensions = Dimensions as CircularColumnDimensions;
            }
            else if (Dimensions.GetType() == typeof(OvalColumnDimensions))
            {
                OvalDimensions = Dimensions as OvalColumnDimensions;
            }
            else if (Dimensions.GetType() == typeof(WallColumnDimensions))
            {
                WallDimensions = Dimensions as WallColumnDimensions;
            }
        }

    }
    
    /// <summary>
    /// Abstract class for column dimension depending on the column shape
    /// </summary>
    [Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class AbstractColumnDimensions : AbstractNotifyPropertyChanged, IColumnDimensions, ICloneable
    {
        /// <summary>
        /// Each concrete dimensions type builds a new instance of itself and copies its measurement
        /// values into it.
        /// </summary>
        public abstract object Clone();
    }
    
    /// <summary>
    /// Linear and squared content data
    /// </summary>
    [Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
    public class RectangularColumnDimensions : AbstractColumnDimensions, IRectangularColumnDimensions
    {
        /// <summary>
        /// ctor
        /// </summary>
        public RectangularColumnDimensions()
        {
            // The properties are created before the indexer writes below, which would otherwise
            // have no object to write into; the setter also subscribes this object to their
            // changes.
            Width = new MeasurementProperty<Linear>();
            Height = new MeasurementProperty<Linear>();

            // The defaults are written through the millimetre indexer: 500 for width and 300 for
            // height.
            Width[Linear.mm] = 500.0;
            Height[Linear.mm] = 300.0;
        }

        /// <summary>
        /// Explicit interface members hand out the concrete MeasurementProperty objects typed as
        /// IMeasurementProperty.
        /// </summary>
        IMeasurementProperty<Linear> IRectangularColumnDimensions.Width { get { return this.Width; } }
        IMeasurementProperty<Linear> IRectangularColumnDimensions.Height { get { return this.Height; } }

        /// <summary>
        /// The width of the rectangular column
        /// </summary>
        public MeasurementProperty<Linear> Width
        {
            get { return m_width; }
            set
            {
                // Reference comparison with handler handover: replacing the MeasurementProperty
                // detaches this object from the old one so its edits stop raising events here.
                if (m_width != value)
                {
                    if (m_width != null)
                        m_width.RemoveHandler(OnNestedPropertyChanged);
                    m_width = value;
                    if (m_width != null)
                        m_width.AddHandler(OnNestedPropertyChanged);
                    firePropertyChangedEvent(m_widthArgs);
                }
            }
        }
        private MeasurementProperty<Linear> m_width;
        static readonly PropertyChangedEventArgs m_widthArgs = EventExtensions.CreatePropertyChangedArgs<RectangularColumnDimensions>(o => o.Width);

        /// <summary>
        /// The Height of the rectangular column
        /// </summary>
        public MeasurementProperty<Linear> Height
        {
            get { return m_height; }
            set
            {
                if (m_height != value)
                {
                    if (m_height != null)
                        m_height.RemoveHandler(OnNestedPropertyChanged);
                    m_height = value;
                    if (m_height != null)
                        m_height.AddHandler(OnNestedPropertyChanged);
                    firePropertyChangedEvent(m_heightArgs);
                }
            }
        }
        private MeasurementProperty<Linear> m_height;
        static readonly PropertyChangedEventArgs m_heightArgs = EventExtensions.CreatePropertyChangedArgs<RectangularColumnDimensions>(o => o.Height);

        /// <inheritdoc cref="AbstractColumnDimensions"/>
        public override object Clone() { return new RectangularColumnDimensions() { Height = { Value = this.Height.Value }, Width = { Value = this.Width.Value } }; }
        /// <summary>
        /// Forwards a change in Width or Height to this object's listeners, typed against
        /// IRectangularColumnDimensions.
        /// </summary>
        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args) { NestedPropertyChangedForwarder.ConcatPropertyChanged<IRectangularColumnDimensions>(this, firePropertyChangedEvent, sender, args); }
    }
    
    /// <summary>
    /// Circular content data
    /// </summary>
    [Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
    public class CircularColumnDimensions : AbstractColumnDimensions, ICircularColumnDimensions
    {
        /// <summary>
        /// ctor
        /// </summary>
        public CircularColumnDimensions()
        {
            // Created through the setter so the handler is attached before the default diameter of
            // 500 millimetres is written.
            Diameter = new MeasurementProperty<Linear>();

            Diameter[Linear.mm] = 500.0;
        }

        IMeasurementProperty<Linear> ICircularColumnDimensions.Diameter { get { return this.Diameter; } }

        /// <summary>
        /// The Diameter of the circular column
        /// </summary>
        public MeasurementProperty<Linear> Diameter
        {
            get { return m_diameter; }
            set
            {
                if (m_diameter != value)
                {
                    if (m_diameter != null)
                        m_diameter.RemoveHandler(OnNestedPropertyChanged);
                    m_diameter = value;
                    if (m_diameter != null)
                        m_diameter.AddHandler(OnNestedPropertyChanged);
                    firePropertyChangedEvent(m_diameterArgs);
                }
            }
        }
        private MeasurementProperty<Linear> m_diameter;
        static readonly PropertyChangedEventArgs m_diameterArgs = EventExtensions.CreatePropertyChangedArgs<CircularColumnDimensions>(o => o.Diameter);

        /// <inheritdoc cref="AbstractColumnDimensions"/>
        public override object Clone() { return new CircularColumnDimensions() { Diameter = { Value = this.Diameter.Value } }; }
        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args) { NestedPropertyChangedForwarder.ConcatPropertyChanged<ICircularColumnDimensions>(this, firePropertyChangedEvent, sender, args); }
    }

    /// <summary>
    /// Oval content data
    /// </summary>
    [Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
    public class OvalColumnDimensions : CircularColumnDimensions, IOvalColumnDimensions
    {
        /// <summary>
        /// ctor
        /// </summary>
        public OvalColumnDimensions()
        {
            // The base CircularColumnDimensions constructor has already run, so Diameter exists
            // and holds 500 millimetres; only Length needs creating here.
            Length = new MeasurementProperty<Linear>();

            // Writes the same 500 millimetres the base constructor already set; Length then gets
            // its default of 300 millimetres.
            Diameter[Linear.mm] = 500.0;
            Length[Linear.mm] = 300.0;
        }

        IMeasurementProperty<Linear> IOvalColumnDimensions.Length { get { return this.Length; } }

        /// <summary>
        /// The Length of the oval column
        /// </summary>
        public MeasurementProperty<Linear> Length
        {
            get { return m_length; }
            set
            {
                if (m_length != value)
                {
                    if (m_length != null)
                        m_length.RemoveHandler(OnNestedPropertyChanged);
                    m_length = value;
                    if (m_length != null)
                        m_length.AddHandler(OnNestedPropertyChanged);
                    // Only Length is handled in this class; Diameter keeps its setter and handler
                    // from CircularColumnDimensions.
                    firePropertyChangedEvent(m_lengthArgs);
                }

            }
        }
        private MeasurementProperty<Linear> m_length;
        static readonly PropertyChangedEventArgs m_lengthArgs = EventExtensions.CreatePropertyChangedArgs<OvalColumnDimensions>(o => o.Length);

        /// <inheritdoc cref="AbstractColumnDimensions"/>
        public override object Clone() { return new OvalColumnDimensions() { Diameter = { Value = this.Diameter.Value }, Length = { Value = this.Length.Value } }; }
        /// <summary>
        /// Private handler for Length only; Diameter stays attached to the base class's own private
        /// handler, which the base setter refers to. Both handlers forward typed against
        /// ICircularColumnDimensions.
        /// </summary>
        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args) { NestedPropertyChangedForwarder.ConcatPropertyChanged<ICircularColumnDimensions>(this, firePropertyChangedEvent, sender, args); }
    }

    /// <summary>
    /// L-Shaped content data
    /// </summary>
    [Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
    [Obsolete("Wird momentan nicht unterstützt")]
    public class LColumnDimensions : RectangularColumnDimensions, ILColumnDimensions
    {
        /// <summary>
        /// ctor
        /// </summary>
        public LColumnDimensions() { }
        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args) { NestedPropertyChangedForwarder.ConcatPropertyChanged<ILColumnDimensions>(this, firePropertyChangedEvent, sender, args); }
    }

    /// <summary>
    /// Wall content data
    /// </summary>
    [Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
    public class WallColumnDimensions : AbstractColumnDimensions, IWallColumnDimensions
    {
        /// <summary>
        /// ctor
        /// </summary>
        public WallColumnDimensions()
        {
            // Both properties are created through their setters so changes in them are forwarded;
            // EffectiveLength gets no default value here, unlike Thickness.
            Thickness = new MeasurementProperty<Linear>();
            EffectiveLength = new MeasurementProperty<Linear>();

            // Default wall thickness of 250 millimetres through the millimetre indexer.
            Thickness[Linear.mm] = 250.0;
            // The bool field starts false, so setting true passes the equality check and raises a
            // change event during construction.
            IsAutoEffectiveLength = true;
        }

        /// <summary>
        /// Explicit interface members expose the concrete thickness and effective-length properties
        /// under the interface type.
        /// </summary>
        IMeasurementProperty<Linear> IWallColumnDimensions.Thickness { get { return this.Thickness; } }

        /// <summary>
        /// Specifies wheather the <see cref="EffectiveLength"/> will calculate from <see cref="ColumnEdge.Vertical"/> Length or not.
        /// </summary>
        public bool IsAutoEffectiveLength
        {
            get { return m_isAutoEffectiveLength; }
            set
            {
                // Only an actual toggle raises an event; assigning the current value again is
                // ignored.
                if (!object.Equals(m_isAutoEffectiveLength, value))
                {
                    m_isAutoEffectiveLength = value;
                    firePropertyChangedEvent(m_isAutoEffectiveLengthArgs);
                }
            }
        }
        private bool m_isAutoEffectiveLength;
        static readonly PropertyChangedEventArgs m_isAutoEffectiveLengthArgs = EventExtensions.CreatePropertyChangedArgs<WallColumnDimensions>(o => o.IsAutoEffectiveLength);

        IMeasurementProperty<Linear> IWallColumnDimensions.EffectiveLength { get { return this.EffectiveLength; } }

        /// <summary>
        /// The thickness of the wall column
        /// </summary>
        public MeasurementProperty<Linear> Thickness
        {
            get { return m_thickness; }
            set
            {
                // Same handover pattern as the other measurement setters: the old instance loses
                // the handler and the new one gains it before the event fires.
                if (m_thickness != value)
                {
                    if (m_thickness != null)
                        m_thickness.RemoveHandler(OnNestedPropertyChanged);
                    m_thickness = value;
                    if (m_thickness != null)
                        m_thickness.AddHandler(OnNestedPropertyChanged);
                    firePropertyChangedEvent(m_thicknessArgs);
                }
            }
        }
        private MeasurementProperty<Linear> m_thickness;
        static readonly PropertyChangedEventArgs m_thicknessArgs = EventExtensions.CreatePropertyChangedArgs<WallColumnDimensions>(o => o.Thickness);

        /// <summary>
        /// The effictive length for calculation
        /// </summary>
        public MeasurementProperty<Linear> EffectiveLength
        {
            get { return m_effectiveLength; }
            set
            {
                // Replacing EffectiveLength moves the handler, so only the assigned instance
                // reports changes through this object.
                if (m_effectiveLength != value)
                {
                    if (m_effectiveLength != null)
                        m_effectiveLength.RemoveHandler(OnNestedPropertyChanged);
                    m_effectiveLength = value;
                    if (m_effectiveLength != null)
                        m_effectiveLength.AddHandler(OnNestedPropertyChanged);
                    firePropertyChangedEvent(m_effectiveLengthArgs);
                }
            }
        }
        private MeasurementProperty<Linear> m_effectiveLength;
        static readonly PropertyChangedEventArgs m_effectiveLengthArgs = EventExtensions.CreatePropertyChangedArgs<WallColumnDimensions>(o => o.EffectiveLength);

        /// <inheritdoc cref="AbstractColumnDimensions"/>
        public override object Clone() { return new WallColumnDimensions() { Thickness = { Value = Thickness.Value }, IsAutoEffectiveLength = IsAutoEffectiveLength, EffectiveLength = { Value = EffectiveLength.Value } }; }
        /// <summary>
        /// Forwards changes from Thickness or EffectiveLength, typed against IWallColumnDimensions;
        /// the IsAutoEffectiveLength setter raises its own event directly.
        /// </summary>
        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args) { NestedPropertyChangedForwarder.ConcatPropertyChanged<IWallColumnDimensions>(this, firePropertyChangedEvent, sender, args); }
    }

    /// <summary>
    /// The edge and projection direction of a column
    /// </summary>
    [Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
    public class ColumnEdge : AbstractNotifyPropertyChanged, IColumnEdge, ICloneable
    {
        /// <summary>
        /// Horizontal and Vertical are created empty through their setters so edits are forwarded;
        /// EdgePosition keeps its enum default.
        /// </summary>
        public ColumnEdge()
        {
            Horizontal = new MeasurementProperty<Linear>();
            Vertical = new MeasurementProperty<Linear>();
        }

        /// <summary>
        /// The projection Direction of the column
        /// </summary>
        public EColumnEdge EdgePosition
        {
            get { return m_edgePosition; }
            set
            {
                // Enum values are compared with object.Equals, so re-setting the same position
                // raises nothing.
                if (!object.Equals(m_edgePosition, value))
                {
                    m_edgePosition = value;
                    firePropertyChangedEvent(m_edgePositionArgs);
                }
            }
        }

        IMeasurementProperty<Linear> IColumnEdge.Horizontal { get { return this.Horizontal; } }
        IMeasurementProperty<Linear> IColumnEdge.Vertical { get { return this.Vertical; } }

        /// <summary>
        /// The horizontal edge of a column
        /// </summary>
        public MeasurementProperty<Linear> Horizontal
        {
            get { return m_horizontal; }
            set
            {
                // Reference comparison with handler handover, as in the other nested measurement
                // setters.
                if (m_horizontal != value)
                {
                    if (m_horizontal != null)
                        m_horizontal.RemoveHandler(OnNestedPropertyChanged);
                    m_horizontal = value;
                    if (m_horizontal != null)
                        m_horizontal.AddHandler(OnNestedPropertyChanged);
                    firePropertyChangedEvent(m_horizontalArgs);
                }
            }
        }

        /// <summary>
        /// The vertical edge of a column.
        /// </summary>
        public MeasurementProperty<Linear> Vertical
        {
            get { return m_vertical; }
            set
            {
                if (m_vertical != value)
                {
                    if (m_vertical != null)
                        m_vertical.RemoveHandler(OnNestedPropertyChanged);
                    m_vertical = value;
                    if (m_vertical != null)
                        m_vertical.AddHandler(OnNestedPropertyChanged);
                    firePropertyChangedEvent(m_verticalArgs);
                }
            }
        }

        /// <summary>
        /// Static event args are created once for the type and reused on each notification.
        /// </summary>
        static readonly PropertyChangedEventArgs m_edgePositionArgs = EventExtensions.CreatePropertyChangedArgs<ColumnEdge>(o => o.EdgePosition);
        private EColumnEdge m_edgePosition;

        static readonly PropertyChangedEventArgs m_horizontalArgs = EventExtensions.CreatePropertyChangedArgs<ColumnEdge>(o => o.Horizontal);
        static readonly PropertyChangedEventArgs m_verticalArgs = EventExtensions.CreatePropertyChangedArgs<ColumnEdge>(o => o.Vertical);
        private MeasurementProperty<Linear> m_horizontal;
        private MeasurementProperty<Linear> m_vertical;

        /// <summary>
        /// The ICloneable form returns the typed Clone below as an object.
        /// </summary>
        object ICloneable.Clone() { return Clone(); }
        /// <summary>
        /// Forwards changes from Horizontal or Vertical, typed against IColumnEdge.
        /// </summary>
        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args) { NestedPropertyChangedForwarder.ConcatPropertyChanged<IColumnEdge>(this, firePropertyChangedEvent, sender, args); }

        public ColumnEdge Clone()
        {
            // The nested initializers such as Horizontal = { Value = ... } do not call the
            // Horizontal setter. They assign Value on the MeasurementProperty the new edge's
            // constructor created, so the clone keeps its own instances with handlers already
            // attached. The dimension Clone methods copy values the same way.
            return new ColumnEdge()
            {
                EdgePosition = this.EdgePosition,
                Horizontal = { Value = this.Horizontal.Value },
                Vertical = { Value = this.Vertical.Value }
            };
        }
    }
    
    /// <summary>
    /// A serializable component whose only own behaviour is cloning; all other state and logic come
    /// from StructureComponent.
    /// </summary>
    [Serializable]
    public class Component : SellaVia.Data.StructureComponent
    {
        #region ctor
        
        public Component()
        {

        }

        #endregion

        /// <inheritdoc cref="ICloneable.Clone"/>
        public override StructureElement Clone()
        {
            // Clones by an XML round-trip: GetXML renders this component, the text is parsed into
            // a document, and a new Component loads from the document's first child. The copy
            // therefore holds whatever state GetXML writes and Load reads back.
            var xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.LoadXml(GetXML());

            Component clone = new Component();
            clone.Load(xmlDoc.FirstChild);
            return clone;
        }
    }
}
