/*
 * Presents one opening of the model for editing, with its centre coordinates shown as text in a
 * chosen linear unit. The constructor registers bindings on the inherited m_bindings collection. A
 * two-way binding links each model centre value to its string property, converting with
 * ValueSIConverter and the current Unit. A one-way binding from Unit re-formats the same string
 * when only the unit changes. Derived row types add their own dimensions in the same pattern. Each
 * setter raises PropertyChanged only when the stored value really changes.
 */
using FentaVan.Extensions;
using SellaVia.Measurement;
using RalroTia.Contracts;
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace RalroTia.Windows.ViewModels.Input
{
    public class AbstractOpeningViewModel<OpeningType> : AbstractBindableViewModel where OpeningType : IOpening
    {
        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each OpeningType gets
        /// its own cached event args, built once and reused by every setter.
        /// </summary>
        protected static readonly PropertyChangedEventArgs m_modelArgs = EventExtensions.CreatePropertyChangedArgs<AbstractOpeningViewModel<OpeningType>>(o => o.Model);
        protected static readonly PropertyChangedEventArgs m_unitArgs = EventExtensions.CreatePropertyChangedArgs<AbstractOpeningViewModel<OpeningType>>(o => o.Unit);
        protected static readonly PropertyChangedEventArgs m_visualIndexArgs = EventExtensions.CreatePropertyChangedArgs<AbstractOpeningViewModel<OpeningType>>(o => o.VisualIndex);
        protected static readonly PropertyChangedEventArgs m_centerXArgs = EventExtensions.CreatePropertyChangedArgs<AbstractOpeningViewModel<OpeningType>>(o => o.CenterX);
        protected static readonly PropertyChangedEventArgs m_centerYArgs = EventExtensions.CreatePropertyChangedArgs<AbstractOpeningViewModel<OpeningType>>(o => o.CenterY);

        private OpeningType m_model;
        private MeasurementUnit<Linear> m_unit;
        private int m_visualIndex;
        private string m_centerX;
        private string m_centerY;
        public AbstractOpeningViewModel(OpeningType model)
        {
            // The model is checked before any binding below reads Model.Center, because every
            // converter dereferences it.
            m_model = model.ThrowIfNull("model");

            // The to-text converter ignores p and reads the model value again, so the text always
            // matches Model and Unit together; the back converter parses with double.Parse in the
            // current culture, so text such as "12,5" or "abc" fails to parse instead of reaching
            // the model.
            m_bindings.AddTwoWay(
                () => this.Model.Center.X.Value,
                () => CenterX,
                p => new ValueSIConverter().FromValueSI(Model.Center.X.Value, Unit).ToString(),
                p => new ValueSIConverter().ToValueSI(double.Parse(p), Unit));

            // Changing Unit leaves the SI value untouched, so the binding above would not fire;
            // this one re-formats CenterX, e.g. the same stored value gets new text when the unit
            // switches.
            m_bindings.AddOneWay(
                () => Unit,
                () => CenterX,
                p => new ValueSIConverter().FromValueSI(Model.Center.X.Value, Unit).ToString());

            m_bindings.AddTwoWay(
                () => this.Model.Center.Y.Value,
                () => CenterY,
                p => new ValueSIConverter().FromValueSI(Model.Center.Y.Value, Unit).ToString(),
                p => new ValueSIConverter().ToValueSI(double.Parse(p), Unit));

            m_bindings.AddOneWay(
                () => Unit,
                () => CenterY,
                p => new ValueSIConverter().FromValueSI(Model.Center.Y.Value, Unit).ToString());
        }

        public virtual OpeningType Model
        {
            get { return m_model; }
            set
            {
                // Compared as object references because == is not available on an unconstrained
                // generic type parameter; assigning the same instance raises no event.
                if ((object)m_model != (object)value)
                {
                    m_model = value;
                    firePropertyChangedEvent(m_modelArgs);
                }
            }
        }

        public virtual MeasurementUnit<Linear> Unit
        {
            get { return m_unit; }
            set
            {
                if (m_unit != value)
                {
                    m_unit = value;
                    firePropertyChangedEvent(m_unitArgs);
                }
            }
        }

        /// <summary>
        /// The row's number in its list, 1, 2, …; OpeningsViewModel renumbers the rows when an
        /// opening is added or removed.
        /// </summary>
        public int VisualIndex
        {
            get
            {
                return m_visualIndex;
            }
            set
            {
                if (m_visualIndex != value)
                {
                    m_visualIndex = value;
                    firePropertyChangedEvent(m_visualIndexArgs);
                }
            }
        }

        public string CenterX
        {
            get
            {
                return m_centerX;
            }
            set
            {
                // string.Equals is ordinal, so "1.0" replacing "1" still counts as a change and is
                // raised.
                if (!string.Equals(m_centerX, value))
                {
                    m_centerX = value;
                    firePropertyChangedEvent(m_centerXArgs);
                }
            }
        }

        public string CenterY { get => m_centerY; 
            set { if(!string.Equals(m_centerY,value)) { m_centerY = value; firePropertyChangedEvent(m_centerYArgs); } }
        }

        /// <summary>
        /// Lets code in the same assembly add bindings into this row's collection, e.g. to feed
        /// Unit from outside, without exposing m_bindings itself.
        /// </summary>
        internal void AddOneWayBinding<T>(Expression<Func<T>> source, Expression<Func<T>> target, T defaultValue = default)
        {
            m_bindings.AddOneWay(source, target, defaultValue);
        }
    }
}
