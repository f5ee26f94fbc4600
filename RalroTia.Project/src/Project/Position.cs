/*
 * Holds one calculation case: a design code, a region and seven sub-objects (column, slab,
 * openings, reinforcement, loading, RalroTia settings and results), each owned as a separate
 * instance. Changes to Name, DesignCode, Region or any sub-object reference raise PropertyChanged.
 * Changes inside every sub-object except Results are forwarded through OnNestedPropertyChanged,
 * which each sub-object setter attaches and detaches. The same state can be saved as a binary
 * object graph (GetObjectData with the matching constructor) or as an XML fragment (GetXMLValues
 * and SetXMLValues), and Clone goes through the copy constructor. Every constructor ends with
 * attachTextChanged so base Text edits are reported as Name changes.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using FentaVan.Extensions;
using SellaVia;
using SellaVia.Data;
using RalroTia.Contracts;
using SellaVia.Common;

namespace RalroTia.Project
{
    /// <summary>
    /// Position
    /// </summary>
    [Serializable]
    [XmlRoot("RalroTia_CALCULATION")]
    public sealed class Position : StructurePosition, IPosition, ISerializable
    {
        //--- Constructors ----------------------------------------------

        public Position()
        {
            DesignCode = EDesignCode.EC2UK;
            ERegion region;
            // The stored setting falls back to UnitedKingdom. If its text does not parse as ERegion,
            // Region keeps its field default.
            if (Enum.TryParse(Setting.GetValue("SplashScreen", "Region", ERegion.UnitedKingdom.ToString()).ToString(), out region))
                Region = region;

            // Assigning through the properties rather than the fields is what subscribes
            // OnNestedPropertyChanged to each new sub-object. Nothing can be subscribed to
            // PropertyChanged yet, so the events these setters raise reach no one.
            Column = new Column();
            Slab = new Slab();
            Openings = new Openings();
            Reinforcement = new Reinforcement();
            Loading = new Loading();
            RalroTia = new RalroTia();
            Results = new PositionResults();

            // Each constructor ends here, so every Position is attached once to its base
            // TextEvent. If TextEvent is null, base Text changes are not reported as Name changes.
            attachTextChanged();
        }

        /// <summary>
        /// Binary deserialization constructor, paired with GetObjectData; the key strings must
        /// match exactly. Each deserialized sub-object is replaced by its Clone(), so this Position
        /// holds its own instances rather than the objects from the graph.
        /// </summary>
        public Position(SerializationInfo information, StreamingContext context)
        {
            Name = information.GetString("Name");
            DesignCode = (EDesignCode)information.GetValue("DesignCode", typeof(EDesignCode));
            Region = (ERegion)information.GetValue("Region", typeof(ERegion));
            Column = ((Column)information.GetValue("Column", typeof(Column))).Clone();
            Slab = ((Slab)information.GetValue("Slab", typeof(Slab))).Clone();
            Openings = ((Openings)information.GetValue("Openings", typeof(Openings))).Clone();
            Reinforcement = ((Reinforcement)information.GetValue("Reinforcement", typeof(Reinforcement))).Clone();
            Loading = ((Loading)information.GetValue("Loading", typeof(Loading))).Clone();
            RalroTia = ((RalroTia)information.GetValue("RalroTia", typeof(RalroTia))).Clone();
            Results = ((PositionResults)information.GetValue("Results", typeof(PositionResults))).Clone();

            attachTextChanged();
        }

        /// <summary>
        /// Copy constructor used by Clone. Name, DesignCode and Region are copied by value, while
        /// every sub-object, Results included, is taken through its Clone() instead of being shared
        /// with the source.
        /// </summary>
        public Position(Position position)
        {
            position.ThrowIfNull(nameof(position));
            Name = position.Name;
            DesignCode = position.DesignCode;
            Region = position.Region;
            Column = position.Column.Clone();
            Slab = position.Slab.Clone();
            Openings = position.Openings.Clone();
            Reinforcement = position.Reinforcement.Clone();
            Loading = position.Loading.Clone();
            RalroTia = position.RalroTia.Clone();
            Results = position.Results.Clone();

            attachTextChanged();
        }

        //--- IPosition implementation -------------------------------------

        //--- Properties ---

        [XmlIgnore]
        public string Name { get { return Text; } set { if (!Equals(Text, value)) { Text = value; firePropertyChangedEvent(m_nameArgs); } } }

        /// <summary>
        /// Keeps subscribers out of binary serialization; a deserialized or copied Position starts
        /// with no listeners.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when the value differs, so setting the current code again is
        /// silent.
        /// </summary>
        public EDesignCode DesignCode
        {
            get { return m_designCode; }
            set { if (!Equals(m_designCode, value)) { m_designCode = value; firePropertyChangedEvent(m_designCodeArgs); } }
        }

        public ERegion Region
        {
            get { return m_region; }
            set { if (!Equals(m_region, value)) { m_region = value; firePropertyChangedEvent(m_regionArgs); } }
        }

        /// <summary>
        /// Explicit implementations hand out the sub-objects through their interfaces with getters
        /// only. XmlIgnore keeps them out of XmlSerializer, which already sees the concrete public
        /// properties.
        /// </summary>
        [XmlIgnore]
        IColumn IPosition.Column { get { return Column; } }

        [XmlIgnore]
        ISlab IPosition.Slab { get { return Slab; } }

        [XmlIgnore]
        IOpenings IPosition.Openings { get { return Openings; } }

        [XmlIgnore]
        IReinforcement IPosition.Reinforcement { get { return Reinforcement; } }

        [XmlIgnore]
        ILoading IPosition.Loading { get { return Loading; } }

        [XmlIgnore]
        IRalroTiaConfiguartion IPosition.RalroTia { get { return RalroTia; } }

        [XmlIgnore]
        IPositionResults IPosition.Results { get { return Results; } }
        //--- MemberData ---------------------------------------------------

        /// <summary>
        /// General Data
        /// </summary>
        /// <remarks>
        /// Member 'ID', 'Name' and 'Description' are in the StructurePosition.
        /// </remarks>

        private bool m_attachedToOwnTextEvent;

        /// <summary>
        /// Cached, shared argument objects built once per type from property lambdas, so the
        /// reported property names follow the expressions.
        /// </summary>
        public static readonly PropertyChangedEventArgs m_nameArgs = EventExtensions.CreatePropertyChangedArgs<Position>(o => o.Name);

        private EDesignCode m_designCode;

        public static readonly PropertyChangedEventArgs m_designCodeArgs = EventExtensions.CreatePropertyChangedArgs<Position>(o => o.DesignCode);

        private ERegion m_region;

        public static readonly PropertyChangedEventArgs m_regionArgs = EventExtensions.CreatePropertyChangedArgs<Position>(o => o.Region);

        /// <summary>
        /// Column
        /// </summary>

        private Column m_column;

        public static readonly PropertyChangedEventArgs m_columnArgs = EventExtensions.CreatePropertyChangedArgs<Position>(o => o.Column);

        /// <summary>
        /// Slab
        /// </summary>

        private Slab m_slab;

        public static readonly PropertyChangedEventArgs m_slabArgs = EventExtensions.CreatePropertyChangedArgs<Position>(o => o.Slab);

        /// <summary>
        /// Openings
        /// </summary>
        private Openings m_openings;

        public static readonly PropertyChangedEventArgs m_openingsArgs = EventExtensions.CreatePropertyChangedArgs<Position>(o => o.Openings);

        /// <summary>
        /// Reinforcement
        /// </summary>

        private Reinforcement m_reinforcement;

        public static readonly PropertyChangedEventArgs m_reinforcementArgs = EventExtensions.CreatePropertyChangedArgs<Position>(o => o.Reinforcement);

        /// <summary>
        /// Loading
        /// </summary>

        private Loading m_loading;

        public static readonly PropertyChangedEventArgs m_loadingArgs = EventExtensions.CreatePropertyChangedArgs<Position>(o => o.Loading);

        /// <summary>
        /// RalroTia
        /// </summary>

        private RalroTia m_ralroTia;

        public static readonly PropertyChangedEventArgs m_ralroTiaArgs = EventExtensions.CreatePropertyChangedArgs<Position>(o => o.RalroTia);

        /// <summary>
        /// Results
        /// </summary>

        private PositionResults m_results;

        public static readonly PropertyChangedEventArgs m_resultsArgs = EventExtensions.CreatePropertyChangedArgs<Position>(o => o.Results);

        //--- Properties ---

        public Column Column
        {
            get { return m_column; }
            // Same-reference assignments do nothing. Otherwise the handler is removed from the old
            // column, so a replaced column no longer forwards changes, and added to the new one.
            // Null is accepted and still raises the change event. The other sub-object setters
            // below follow the same pattern.
            set { if (!ReferenceEquals(m_column, value)) { if (m_column != null) { m_column.RemoveHandler(OnNestedPropertyChanged); } m_column = value; if (m_column != null) { m_column.AddHandler(OnNestedPropertyChanged); } firePropertyChangedEvent(m_columnArgs); } }
        }

        public Slab Slab
        {
            get { return m_slab; }
            set { if (!ReferenceEquals(m_slab, value)) { if (m_slab != null) { m_slab.RemoveHandler(OnNestedPropertyChanged); } m_slab = value; if (m_slab != null) { m_slab.AddHandler(OnNestedPropertyChanged); } firePropertyChangedEvent(m_slabArgs); } }
        }

        public Openings Openings
        {
            get { return m_openings; }
            set { if (!ReferenceEquals(m_openings, value)) { if (m_openings != null) { m_openings.RemoveHandler(OnNestedPropertyChanged); } m_openings = value; if (m_openings != null) { m_openings.AddHandler(OnNestedPropertyChanged); } firePropertyChangedEvent(m_openingsArgs); } }
        }

        public Reinforcement Reinforcement
        {
            get { return m_reinforcement; }
            set { if (!ReferenceEquals(m_reinforcement, value)) { if (m_reinforcement != null) { m_reinforcement.RemoveHandler(OnNestedPropertyChanged); } m_reinforcement = value; if (m_reinforcement != null) { m_reinforcement.AddHandler(OnNestedPropertyChanged); } firePropertyChangedEvent(m_reinforcementArgs); } }
        }

        public Loading Loading
        {
            get { return m_loading; }
            set { if (!ReferenceEquals(m_loading, value)) { if (m_loading != null) { m_loading.RemoveHandler(OnNestedPropertyChanged); } m_loading = value; if (m_loading != null) { m_loading.AddHandler(OnNestedPropertyChanged); } firePropertyChangedEvent(m_loadingArgs); } }
        }

        public RalroTia RalroTia
        {
            get { return m_ralroTia; }
            set { if (!ReferenceEquals(m_ralroTia, value)) { if (m_ralroTia != null) { m_ralroTia.RemoveHandler(OnNestedPropertyChanged); } m_ralroTia = value; if (m_ralroTia != null) { m_ralroTia.AddHandler(OnNestedPropertyChanged); } firePropertyChangedEvent(m_ralroTiaArgs); } }
        }

        public PositionResults Results
        {
            get { return m_results; }
            // Unlike the other sub-objects, no nested handler is attached here, so only replacing
            // the Results reference raises an event.
            set { if (!ReferenceEquals(m_results, value)) { m_results = value; firePropertyChangedEvent(m_resultsArgs); } }
        }

        //--- ISerializable implementation ----------------------------------

        /// <summary>
        /// Populates a SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The SerializationInfo to populate with data.</param>
        /// <param name="context">The destination (see StreamingContext) for this serialization.</param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Keys and types must stay in step with the deserialization constructor, which reads
            // every one of these and fails on a missing key.
            info.AddValue("Name", Name);
            info.AddValue("DesignCode", DesignCode);
            info.AddValue("Region", Region);
            info.AddValue("Column", Column);
            info.AddValue("Slab", Slab);
            info.AddValue("Openings", Openings);
            info.AddValue("Reinforcement", Reinforcement);
            info.AddValue("Loading", Loading);
            info.AddValue("RalroTia", RalroTia);
            info.AddValue("Results", Results);
        }

        //--- Methods ---

        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // A change inside a sub-object is passed, with its sender and arguments, to the
            // forwarder together with this object's raising method, so listeners on Position hear
            // about it.
            NestedPropertyChangedForwarder.ConcatPropertyChanged<IPosition>(this, firePropertyChangedEvent, sender, args);
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            // A change of the inherited Text is reported under the Name property, since Name reads
            // and writes Text.
            firePropertyChangedEvent(m_nameArgs);
        }

        /// <summary>
        /// Builds a newline-separated XML fragment: value elements for DesignCode and Region, then
        /// each sub-object serialized indented, with the empty-namespace set and no XML
        /// declaration. Name is not written here. SetXMLValues reads the same element names back.
        /// </summary>
        public override string GetXMLValues()
        {
            StringBuilder s = new StringBuilder();
            // An empty qualified name stops the serializer from adding its default xsi and xsd
            // namespace declarations to each element.
            XmlSerializerNamespaces nameSpace = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true };
            s.AppendLine(XML.ValueString("DesignCode", DesignCode.ToString()));
            s.AppendLine(XML.ValueString("Region", Region.ToString()));
            s.AppendLine(XmlSerializer<Column>.Serialize(Column, nameSpace, settings));
            s.AppendLine(XmlSerializer<Slab>.Serialize(Slab, nameSpace, settings));
            s.AppendLine(XmlSerializer<Openings>.Serialize(Openings, nameSpace, settings));
            s.AppendLine(XmlSerializer<Reinforcement>.Serialize(Reinforcement, nameSpace, settings));
            s.AppendLine(XmlSerializer<Loading>.Serialize(Loading, nameSpace, settings));
            s.AppendLine(XmlSerializer<RalroTia>.Serialize(RalroTia, nameSpace, settings));
            s.AppendLine(XmlSerializer<PositionResults>.Serialize(Results, nameSpace, settings));
            return s.ToString();
        }

        public override void SetXMLValues(XmlNode xmlNode)
        {
            // Each element is looked up by name among the child nodes, so order in the fragment
            // does not matter. A missing element leaves the current value unchanged, and the
            // current value is also the fallback passed to ParseEnum.
            XmlNode node = xmlNode.SelectSingleNode("DesignCode");
            if (node != null)
                DesignCode = XML.ParseEnum(node, "value", DesignCode);

            node = xmlNode.SelectSingleNode("Region");
            if (node != null)
                Region = XML.ParseEnum(node, "value", Region);

            // Deserialized objects are assigned through the properties, so handlers are moved to
            // the new instance and a change event is raised for each element present.
            node = xmlNode.SelectSingleNode("Column");
            if (node != null)
                Column = XmlSerializer<Column>.Deserialize(node.OuterXml);

            node = xmlNode.SelectSingleNode("Slab");
            if (node != null)
                Slab = XmlSerializer<Slab>.Deserialize(node.OuterXml);

            node = xmlNode.SelectSingleNode("Openings");
            if (node != null)
                Openings = XmlSerializer<Openings>.Deserialize(node.OuterXml);

            node = xmlNode.SelectSingleNode("Reinforcement");
            if (node != null)
                Reinforcement = XmlSerializer<Reinforcement>.Deserialize(node.OuterXml);

            node = xmlNode.SelectSingleNode("Loading");
            if (node != null)
                Loading = XmlSerializer<Loading>.Deserialize(node.OuterXml);

            node = xmlNode.SelectSingleNode("RalroTia");
            if (node != null)
                RalroTia = XmlSerializer<RalroTia>.Deserialize(node.OuterXml);

            node = xmlNode.SelectSingleNode("Results");
            if (node != null)
                Results = XmlSerializer<PositionResults>.Deserialize(node.OuterXml);
        }

        /// <summary>
        /// Returns a separate Position with its own sub-object copies, made by the copy
        /// constructor.
        /// </summary>
        public override StructureElement Clone()
        {
            return new Position(this);
        }

        //--- Helpers ---

        private void attachTextChanged()
        {
            // The flag stops a second call from subscribing OnTextChanged twice, which would raise
            // each Name change twice.
            if (TextEvent != null && !m_attachedToOwnTextEvent)
            {
                TextEvent.TextChanged += OnTextChanged;
                m_attachedToOwnTextEvent = true;
            }
        }

        private void firePropertyChangedEvent(PropertyChangedEventArgs args)
        {
            // Copying the delegate to a local first means an unsubscribe between the null check
            // and the call cannot make the invocation fail.
            var handler = PropertyChanged;
            handler?.Invoke(this, args);
        }
    }
}
