/*
 * Reinforcement input given as a collection of layers, an effective height and a layer input mode.
 * Changes arrive from three sources: the height and the collection through
 * OnNestedPropertyChanged, and each layer's own edits through a collection listener.
 * OnLayersChanged turns the listener's events into indexed property names such as
 * Layers[1].Spacing. Clone rebuilds the collection from per-layer copies.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using FentaVan.Extensions;

using SellaVia.Measurement;
using RalroTia.Contracts;

namespace RalroTia.Project
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ReinforcementInputLayers : AbstractReinforcementInput, IReinforcementInputLayers
    {
        private static readonly PropertyChangedEventArgs m_inputModeArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementInputLayers>(o => o.InputMode);
        private static readonly PropertyChangedEventArgs m_layersArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementInputLayers>(o => o.Layers);
        private static readonly PropertyChangedEventArgs m_effectiveHeightArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementInputLayers>(o => o.EffectiveHeight);

        private EReinforcementLayerInputMode m_inputMode;

        private ReinforcementLayerCollection m_layers;
        private ObservableCollectionPropertyChangedListener<ReinforcementLayer> m_layersListener;

        private MeasurementProperty<Linear> m_effectiveHeight;

        public ReinforcementInputLayers()
        {
            Layers = new ReinforcementLayerCollection();
            EffectiveHeight = new MeasurementProperty<Linear>();
            // A new instance starts in Spacing mode.
            InputMode = EReinforcementLayerInputMode.Spacing;
        }

        IReinforcementLayerCollection IReinforcementInputLayers.Layers => m_layers;
        public EReinforcementLayerInputMode InputMode { get => m_inputMode; 
            set
            {
                if (!Equals(m_inputMode, value))
                {
                    m_inputMode = value;
                    this.firePropertyChangedEvent(m_inputModeArgs);
                }
            }
        }

        IMeasurementProperty<Linear> IReinforcementInputLayers.EffectiveHeight => EffectiveHeight;

        public ReinforcementLayerCollection Layers
        {
            get => m_layers;
            set
            {
                if (m_layers != value)
                {
                    if (m_layers != null) m_layers.RemoveHandler(OnNestedPropertyChanged);
                    m_layers = value;
                    // A non-null collection gets the nested-change handler and a fresh listener.
                    // The listener goes through LayerListener so the previous listener is
                    // unhooked.
                    if (m_layers != null)
                    {
                        m_layers.AddHandler(OnNestedPropertyChanged);
                        LayerListener = new ObservableCollectionPropertyChangedListener<ReinforcementLayer>(value, "");
                    }
                    this.firePropertyChangedEvent(m_layersArgs);
                }
            }
        }

        private ObservableCollectionPropertyChangedListener<ReinforcementLayer> LayerListener
        {
            get => m_layersListener;
            set
            {
                if (m_layersListener != value)
                {
                    // Unhooking the old listener before the swap keeps edits to a replaced
                    // collection's layers from still reaching this object.
                    if (m_layersListener != null) m_layersListener.PropertyChanged -= OnLayersChanged;

                    m_layersListener = value;

                    if (m_layersListener != null) m_layersListener.PropertyChanged += OnLayersChanged;
                }
            }
        }

        /// <summary>
        /// Not written to XML, so a deserialized instance carries the height its constructor
        /// created.
        /// </summary>
        [XmlIgnore]
        public MeasurementProperty<Linear> EffectiveHeight
        {
            get => m_effectiveHeight;
            set
            {
                if (m_effectiveHeight != value)
                {
                    if (m_effectiveHeight != null) m_effectiveHeight.RemoveHandler(OnNestedPropertyChanged);
                    m_effectiveHeight = value;
                    if (m_effectiveHeight != null) m_effectiveHeight.AddHandler(OnNestedPropertyChanged);
                    this.firePropertyChangedEvent(m_effectiveHeightArgs);
                }
            }
        }

        public override object Clone()
        {
            // The constructor already made an empty collection and a height instance. Values are
            // copied into them rather than sharing the original's objects.
            var clone = new ReinforcementInputLayers();
            clone.InputMode = InputMode;
            clone.ReinforcementRatio = ReinforcementRatio;

            clone.EffectiveHeight.Value = EffectiveHeight.Value;
            // Each layer is copied with ReinforcementLayer.Clone, so the two inputs share no layer
            // object and editing a layer in one leaves the other untouched.
            foreach (ReinforcementLayer layer in Layers)
            {
                clone.Layers.Add(layer.Clone());
            }

            return clone;
        }

        /// <summary>
        /// The sender must be a ReinforcementLayer or the cast throws. Its position in Layers forms
        /// the path with the name from m_layersArgs: a BarDiameter change on the second layer gives
        /// "Layers[1].BarDiameter".
        /// </summary>
        protected void OnLayersChanged(object sender, PropertyChangedEventArgs args)
        {
            var layer = (ReinforcementLayer)sender;
            var index = Layers.IndexOf(layer);
            var propertyName = $"{m_layersArgs.PropertyName}[{index}].{args.PropertyName}";
            this.firePropertyChangedEvent(new PropertyChangedEventArgs(propertyName));
        }

        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            this.ConcatPropertyChanged<IReinforcementInputLayers>(firePropertyChangedEvent, sender, args);
        }
    }
}
