using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

using FentaVan.Bindings;
using FentaVan.Bindings.Managers;
using FentaVan.Extensions;
using FentaVan.WPF.Controls;

using RalroTia.Contracts;

namespace RalroTia.Windows.ViewModels.Input
{
    /// <summary>
    /// Mirrors the reinforcement input of the position held by PositionManager; setting
    /// PositionManager.Source switches every bound property to that position.
    /// </summary>
    public sealed class ReinforcementProxy : AbstractViewModel
    {
        /// <summary>
        /// Source manager of the position bindings
        /// </summary>
        private class PositionSourceManager : BindingSourceManager<IPosition>
        {
            /// <summary>Inner source</summary>
            private IPosition m_source;

            /// <summary>Source data of underlying bindings</summary>
            public override IPosition Source {
                // May be null until a position is assigned.
                get { return m_source; }
                set
                {
                    // Assigning the same position again must not re-run the sleep and refresh
                    // cycle below.
                    if (m_source != value)
                    {
                        // Notify' source changing
                        firePropertyChangingEvent(m_sourceChangingArgs);
                        // suspend targets updates
                        foreach (var b in Bindings.OfType<IAdvancedBindingNode>())
                        { b.Mode = FentaVan.Bindings.BindingMode.Sleep; }

                        // Change source
                        m_source = value;

                        // resume targets updates
                        foreach (var b in Bindings.OfType<IAdvancedBindingNode>())
                        {
                            // Pushes the new position's values into this proxy before the mode
                            // goes back to TargetToSource. The order matters: while in
                            // TargetToSource mode, proxy changes flow back into the model, so the
                            // refresh has to happen while the node is still asleep, or old proxy
                            // values could be written onto the new position.
                            b.ForceTargetUpdate();
                            b.Mode = FentaVan.Bindings.BindingMode.TargetToSource;
                        }
                        // Notify' source changed
                        firePropertyChangedEvent(m_sourceChangedArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Owns the bindings between the current position and this proxy; assign its Source to
        /// select a position.
        /// </summary>
        public BindingSourceManager<IPosition> PositionManager { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReinforcementProxy"/> class.
        /// </summary>
        public ReinforcementProxy()
        {
            // Auto maintain layer0 and layer1 properties
            this.AddHandler((o, e) =>
            {
                // Runs for changes of Layers and of its layer list, so Layer0 and Layer1 always
                // follow the current layer list. A null list or a missing entry gives a null layer.
                if (Layers == null)
                { Layer0 = null; Layer1 = null; }
                else
                {
                    // Only the first two layers are exposed; any further layers have no proxy
                    // property.
                    Layer0 = (Layers.Layers.Count > 0) ? (IReinforcementLayer)Layers.Layers[0] : null;
                    Layer1 = (Layers.Layers.Count > 1) ? (IReinforcementLayer)Layers.Layers[1] : null;
                }
            }, "Layers");

            // Create position manager
            PositionManager = new PositionSourceManager();
            // The same Input value feeds both Layers and RatioHeight; the cast leaves null in
            // whichever one does not match its type, so at most one of them is set.
            PositionManager.AddOneWay(p => p.Reinforcement.Input, () => Layers, modelData => modelData as IReinforcementInputLayers, null);
            // One way only: replacing RatioHeight on the proxy does not change the position's
            // input object.
            PositionManager.AddOneWay(p => p.Reinforcement.Input, () => RatioHeight, modelData => modelData as IReinforcementInputRatioHeight, null);
            // Two way: toggling the flag writes RatioHeight (effective height typed in) or Layers
            // back into the position. The final argument is the value used when there is no
            // position.
            PositionManager.AddTwoWay(p => p.Reinforcement.InputMode, () => IsEffectiveHeightManual,
                modelData => modelData == EReinforcementInput.RatioHeight,
                (viewmodelData) => viewmodelData == true ? EReinforcementInput.RatioHeight : EReinforcementInput.Layers,
                false
                );
        }

        #region LAYERS
        /// <see cref="Layers"/>
        private IReinforcementInputLayers m_layers;

        /// <summary>
        /// Layered reinforcement input of the position
        /// </summary>
        public IReinforcementInputLayers Layers
        {
            get { return m_layers; }
            // Changing Layers, or adding or removing one of its layers, triggers the handler in the
            // constructor, which refreshes Layer0 and Layer1.
            set { if (m_layers != value) { m_layers?.Layers.RemoveHandler(OnLayersChanged); m_layers = value; m_layers?.Layers.AddHandler(OnLayersChanged); firePropertyChangedEvent(m_layersArgs); } }
        }

        private void OnLayersChanged(object sender, NotifyCollectionChangedEventArgs e) => firePropertyChangedEvent(m_layersArgs);

        /// <see cref="Layers"/>
        private static readonly PropertyChangedEventArgs m_layersArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementProxy>(o => o.Layers);
        #endregion

        #region RATIOHEIGHT
        /// <see cref="RatioHeight"/>
        private IReinforcementInputRatioHeight m_ratioHeight;

        /// <summary>
        /// Ratio and height reinforcement input of the position
        /// </summary>
        public IReinforcementInputRatioHeight RatioHeight
        {
            get { return m_ratioHeight; }
            set { if (m_ratioHeight != value) { m_ratioHeight = value; firePropertyChangedEvent(m_ratioHeightArgs); } }
        }

        /// <see cref="RatioHeight"/>
        private static readonly PropertyChangedEventArgs m_ratioHeightArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementProxy>(o => o.RatioHeight);
        #endregion

        #region LAYER0
        /// <see cref="Layer0"/>
        private IReinforcementLayer m_layer0;

        /// <summary>
        /// First reinforcement layer
        /// </summary>
        public IReinforcementLayer Layer0
        {
            get { return m_layer0; }
            set { if (m_layer0 != value) { m_layer0 = value; firePropertyChangedEvent(m_layer0Args); } }
        }

        /// <see cref="Layer0"/>
        private static readonly PropertyChangedEventArgs m_layer0Args = EventExtensions.CreatePropertyChangedArgs<ReinforcementProxy>(o => o.Layer0);
        #endregion

        #region LAYER1
        /// <see cref="Layer1"/>
        private IReinforcementLayer m_layer1;

        /// <summary>
        /// Second reinforcement layer
        /// </summary>
        public IReinforcementLayer Layer1
        {
            get { return m_layer1; }
            set { if (m_layer1 != value) { m_layer1 = value; firePropertyChangedEvent(m_layer1Args); } }
        }

        /// <see cref="Layer1"/>
        private static readonly PropertyChangedEventArgs m_layer1Args = EventExtensions.CreatePropertyChangedArgs<ReinforcementProxy>(o => o.Layer1);
        #endregion

        #region ISEFFECTIVEHEIGHTMANUAL
        /// <see cref="IsEffectiveHeightManual"/>
        private bool m_isEffectiveHeightManual;

        /// <summary>
        /// Whether the effective height is entered manually
        /// </summary>
        public bool IsEffectiveHeightManual
        {
            get { return m_isEffectiveHeightManual; }
            // Raises the event only on an actual change, so writing back the same mode does not
            // fire a new notification.
            set { if (!object.Equals(m_isEffectiveHeightManual, value)) { m_isEffectiveHeightManual = value; firePropertyChangedEvent(m_isEffectiveHeightManualArgs); } }
        }

        /// <see cref="IsEffectiveHeightManual"/>
        private static readonly PropertyChangedEventArgs m_isEffectiveHeightManualArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementProxy>(o => o.IsEffectiveHeightManual);
        #endregion
    }
}
