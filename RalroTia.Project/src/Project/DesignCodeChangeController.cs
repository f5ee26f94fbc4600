/*
 * Watches the current position for a change of its design code and, when the new code is AS3600,
 * resets the reinforcement layers and concrete grade. The position comes from a PositionProvider
 * whose Model is bound one-way to Position. The Position setter moves the PropertyChanged
 * subscription from the old position to the new one and records the new position's code in
 * OldDesignCode. On each DesignCode change the handler runs the per-code processing first and only
 * then stores the new code, so OldDesignCode still holds the previous code while processing runs.
 */
using System.ComponentModel;
using FentaVan.Bindings.Storage;
using System.Linq.Expressions;
using RalroTia.Contracts;
using SellaVia.Measurement;
using FentaVan.Extensions;

namespace RalroTia.Project
{
    internal sealed class DesignCodeChangeController
    {
        /// <summary>
        /// Compared by ordinal string equality with PropertyChangedEventArgs.PropertyName, so a
        /// dotted name such as "Slab.ConcreteGrade" never matches; only a direct DesignCode change
        /// triggers processing.
        /// </summary>
        private const string DesignCodePropertyName = @"DesignCode";

        private readonly BindingCollection m_bindings;
        private IPosition m_position;

        public DesignCodeChangeController()
        {
            // The provider constructor chains here, so m_bindings exists before the binding is
            // added to it.
            m_bindings = new BindingCollection();
        }

        public DesignCodeChangeController(PositionProvider modelProvider) : this()
        {
            ModelProvider = modelProvider.ThrowIfNull(nameof(modelProvider));
            // Position follows modelProvider.Model through a one-way binding kept in m_bindings,
            // so replacing the model goes through the Position setter below.
            m_bindings.AddOneWay(() => modelProvider.Model, () => Position).ForceTargetUpdate();
        }

        private PositionProvider ModelProvider { get; }

        public IPosition Position
        {
            get => m_position;
            set
            {
                // Reassigning the same instance returns early, so the handler is never attached
                // twice to one position.
                if (ReferenceEquals(m_position, value)) return;
                if (m_position != null)
                {
                    // The old subscription is removed before the switch.
                    m_position.PropertyChanged -= OnDesignCodeChanged;
                }
                m_position = value;
                if (m_position != null)
                {
                    m_position.PropertyChanged += OnDesignCodeChanged;
                    // Seeds OldDesignCode from the newly attached position; assigning null leaves
                    // the last recorded code in place.
                    OldDesignCode = Position.DesignCode;
                }
            }
        }

        public EDesignCode OldDesignCode { get; set; }

        private void OnDesignCodeChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != DesignCodePropertyName) return;
            ProcessDesignCodeChange();
            // Runs after processing, so code inside ProcessDesignCodeChange can still read the
            // previous code from OldDesignCode.
            OldDesignCode = Position.DesignCode;
        }

        private void ProcessDesignCodeChange()
        {
            // Only AS3600 has processing; any other code leaves reinforcement and slab unchanged.
            switch (Position.DesignCode)
            {
                case EDesignCode.AS3600:
                    InvalidateReinforcementAustralia();
                    InvalidateConcreteAustralia();
                    break;
                default:
                    break;
            }
        }

        private void InvalidateReinforcementAustralia()
        {
            // The cast throws InvalidCastException when the position's reinforcement is not a
            // Reinforcement instance.
            var reinforcement = (Reinforcement) Position.Reinforcement;

            // A list of exactly two layers is kept with its directions and diameters; any other
            // count is cleared so the block below rebuilds it. Example: three layers are cleared
            // and replaced by one horizontal and one vertical 16 mm layer.
            if (reinforcement.InputLayers.Layers.Count != 2)
            {
                reinforcement.InputLayers.Layers.Clear();
            }

            if (reinforcement.InputLayers.Layers.Count == 0)
            {
                var layer = new ReinforcementLayer
                {
                    Direction = EReinforcementLayerDirection.Horizontal
                };

                layer.BarDiameter[Linear.mm] = 16;

                reinforcement.InputLayers.Layers.Add(
                                                     layer);

                layer = new ReinforcementLayer
                {
                    Direction = EReinforcementLayerDirection.Vertical
                };
                
                layer.BarDiameter[Linear.mm] = 16;
                
                reinforcement.InputLayers.Layers.Add(
                                                     layer);

            }
        }

        private void InvalidateConcreteAustralia()
        {
            int x;
            // A grade that does not parse as an int, such as the Slab default "C20/25", is
            // replaced with "32"; an integer grade such as "40" is kept. x is not used afterwards.
            if (!int.TryParse(Position.Slab.ConcreteGrade, out x))
            {
                Position.Slab.ConcreteGrade = 32.ToString();
            }
        }
    }
}
