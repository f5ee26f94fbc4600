/*
 * Reinforcement input given as a ratio plus an effective height. Changes to the height's
 * MeasurementProperty are re-raised from this object through OnNestedPropertyChanged. A new
 * instance starts at ratio 1.0 with a height of 220 mm.
 */
using System;
using System.ComponentModel;
using FentaVan.Extensions;
using SellaVia.Measurement;
using RalroTia.Contracts;

namespace RalroTia.Project
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ReinforcementInputRatioHeight : AbstractReinforcementInput, IReinforcementInputRatioHeight
    {
        private static readonly PropertyChangedEventArgs m_effectiveHeightArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementInputRatioHeight>(o => o.EffectiveHeight);

        private MeasurementProperty<Linear> m_effectiveHeight;

        public ReinforcementInputRatioHeight()
        {
            // Created through the setter first, so the subscription is in place before the
            // defaults below are written.
            EffectiveHeight = new MeasurementProperty<Linear>();
            ReinforcementRatio = 1.0;
            EffectiveHeight[Linear.mm] = 220;
            EffectiveHeight.DebugName = nameof(EffectiveHeight);
        }


        IMeasurementProperty<Linear> IReinforcementInputRatioHeight.EffectiveHeight => EffectiveHeight;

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
            // The nested initializer writes this Value over the 220 mm default on the copy's own
            // height instance, so no MeasurementProperty is shared. DebugName comes from the
            // copy's constructor.
            return new ReinforcementInputRatioHeight
            {
                ReinforcementRatio = ReinforcementRatio,
                EffectiveHeight = { Value = EffectiveHeight.Value }
            };
        }

        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            this.ConcatPropertyChanged<IReinforcementInputRatioHeight>(firePropertyChangedEvent, sender, args);
        }
    }
}
