/*
 * Chooses how the joint reinforcement is entered, either as ratio and height or as a list of
 * layers, and exposes the chosen input object. One instance of each input kind is kept side by
 * side, so switching modes keeps the other kind's data. GetInputByMode picks between them, and the
 * Input setter subscribes to the picked one so its changes are re-raised here. After XML reading,
 * OnXmlDeserialization puts the input that was read back into its slot.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using FentaVan.Extensions;
using RalroTia.Contracts;

namespace RalroTia.Project
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Reinforcement : AbstractNotifyPropertyChanged, IReinforcement, ICloneable, IXmlDeserializationCallback
    {

        private static readonly PropertyChangedEventArgs m_inputModeArgs = EventExtensions.CreatePropertyChangedArgs<Reinforcement>(o => o.InputMode);
        private static readonly PropertyChangedEventArgs m_inputArgs = EventExtensions.CreatePropertyChangedArgs<Reinforcement>(o => o.Input);

        /// <summary>
        /// Defaults to Layers, so a new object starts with the layer-list input selected.
        /// </summary>
        private EReinforcementInput m_inputMode = EReinforcementInput.Layers;

        private AbstractReinforcementInput m_input;
        /// <summary>
        /// One slot per input kind, indexed by the EReinforcementInput value cast to int.
        /// </summary>
        private AbstractReinforcementInput[] m_inputInstances;

        public Reinforcement()
        {
            // InputRatioHeight, InputLayers, Clone and OnXmlDeserialization index this array by
            // (int)EReinforcementInput. This order must line up with those enum values, or the
            // casts in the internal accessors throw.
            m_inputInstances = new AbstractReinforcementInput[] {new ReinforcementInputRatioHeight(), new ReinforcementInputLayers()};
            Input = GetInputByMode();
        }

        /// <summary>
        /// Wie soll die Bewehrung definiert werden
        /// </summary>
        public EReinforcementInput InputMode
        {
            get => m_inputMode; 
            set
            {
                // Setting the mode only raises the event. Input keeps its current instance until
                // GetInputByMode() is assigned to it, as the constructor and Clone do.
                if (!Equals(m_inputMode, value))
                {
                    m_inputMode = value; 
                    this.firePropertyChangedEvent(m_inputModeArgs);

                }
            }
        }
        IReinforcementInput IReinforcement.Input => Input;

        /// <summary>
        /// Bemessung des Fugenquerschnittes
        /// </summary>
        [XmlElement("RatioHeight", typeof(ReinforcementInputRatioHeight))]
        [XmlElement("Layers", typeof(ReinforcementInputLayers))]
        public AbstractReinforcementInput Input
        {
            get => m_input;
            set
            {
                // The XmlElement attributes write the input as a RatioHeight or a Layers element
                // according to its concrete type. A new instance takes over the subscription from
                // the old input.
                if (m_input != value)
                {
                    if (m_input != null) m_input.RemoveHandler(OnNestedPropertyChanged);
                    m_input = value;
                    if (m_input != null) m_input.AddHandler(OnNestedPropertyChanged);
                    this.firePropertyChangedEvent(m_inputArgs);
                }
            }
        }

        [XmlIgnore]
        internal ReinforcementInputRatioHeight InputRatioHeight => (ReinforcementInputRatioHeight) m_inputInstances[(int) EReinforcementInput.RatioHeight];
        [XmlIgnore]
        internal ReinforcementInputLayers InputLayers => (ReinforcementInputLayers) m_inputInstances[(int) EReinforcementInput.Layers];

        #region Implementation of ICloneable

        object ICloneable.Clone() => Clone();
        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            this.ConcatPropertyChanged<IReinforcement>(firePropertyChangedEvent, sender, args);
        }
        public Reinforcement Clone()
        {
            var clone = new Reinforcement();
            // The mode is copied before GetInputByMode runs, so the copy selects the same kind.
            // The cloned instances replace the defaults built by the copy's constructor, and
            // assigning Input then detaches the copy from its default Layers instance.
            clone.InputMode = InputMode;
            clone.m_inputInstances = new AbstractReinforcementInput[] { (AbstractReinforcementInput)m_inputInstances[(int)EReinforcementInput.RatioHeight].Clone(), (AbstractReinforcementInput)m_inputInstances[(int)EReinforcementInput.Layers].Clone() };
            clone.Input = clone.GetInputByMode();
            return clone;
        }

        #endregion

        internal AbstractReinforcementInput GetInputByMode()
        {
            switch (m_inputMode)
            {
                case EReinforcementInput.RatioHeight:
                    // Selection is by exact runtime type, and Single throws unless exactly one
                    // slot matches. An enum value outside the two cases yields null.
                    return m_inputInstances.Single(d => d.GetType() == typeof(ReinforcementInputRatioHeight));
                case EReinforcementInput.Layers:
                    return m_inputInstances.Single(d => d.GetType() == typeof(ReinforcementInputLayers));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Rekonstruiert den neuen Arbeitspfad-Input, da die Serialisierung die Referenz auf die Input-Instanz verliert.
        /// </summary>
        /// <param name="sender"></param>
        public void OnXmlDeserialization(object sender)
        {
            // XmlSerializer builds Input as a fresh object while the constructor's instances stay
            // in the array. The instance that was read is therefore written into its kind's slot,
            // and the other slot keeps its constructor default.
            if (Input is ReinforcementInputLayers layers)
            {
                m_inputInstances[(int)EReinforcementInput.Layers] = Input as ReinforcementInputLayers;
            }
            else if (Input is ReinforcementInputRatioHeight ratio)
            {
                m_inputInstances[(int) EReinforcementInput.RatioHeight] = Input as ReinforcementInputRatioHeight;
            }
        }
    }
}
