/*
 * Base for the two reinforcement input variants. It holds the ratio ρ and raises a change event
 * through the inherited firePropertyChangedEvent. Each subclass supplies its own Clone, so a
 * Reinforcement can copy whichever variant it holds.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

using FentaVan.Extensions;
using RalroTia.Contracts;

namespace RalroTia.Project
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class AbstractReinforcementInput : AbstractNotifyPropertyChanged, IReinforcementInput, ICloneable
    {
        private static readonly PropertyChangedEventArgs m_reinforcementRatioArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementInputRatioHeight>(o => o.ReinforcementRatio);

        private double m_reinforcementRatio;

        /// <summary>
        /// Mechanischer Bewehrungsgrad ρ (0..1)
        /// </summary>
        public double ReinforcementRatio
        {
            get => m_reinforcementRatio; 
            set
            {
                // Static Equals compares the boxed doubles by value, so assigning the same number
                // again (even NaN) raises no event. The setter itself enforces no range.
                if (!Equals(m_reinforcementRatio, value))
                {
                    m_reinforcementRatio = value; 
                    this.firePropertyChangedEvent(m_reinforcementRatioArgs);
                }
            }
        }

        public abstract object Clone();
    }
}
