/*
 * Holds a free-form Text and a derived Value for a text input. The base constructor binds Text one
 * way into Value through ConvertTextToValue, so typing updates Value but setting Value does not
 * change Text. TwoWayTextViewModel<T> replaces that binding with a two-way one built from
 * caller-supplied converters, and it picks ValueType from T.
 */
using System;
using System.Linq.Expressions;
using FentaVan.Bindings;
using FentaVan.Extensions;
using FentaVan.WPF.Controls;
using SellaVia.WPF.Controlls;

namespace RalroTia.Windows.ViewModels
{
    public class TextViewModel : AbstractValidationViewModel
    {
        public TextViewModel()
        {
            // The converter takes a string, so Text is the source and Value the target: Text "  "
            // gives Value null, and "42" gives "42".
            m_bindings.AddOneWay(() => Text, () => Value, ConvertTextToValue);
        }

        #region Value

        private object m_value;
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_valueArgs = EventExtensions.CreatePropertyChangedArgs<TextViewModel>(o => o.Value);

        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        public virtual object Value
        {
            get { return m_value; }
            set
            {
                DebugOutput( $"entry Value.set (current={m_value}; value={value})" );

                // This compares object references, so two separately boxed ints of 5 count as
                // different and the change still fires.
                if (value != m_value)
                {
                    DebugOutput( "set Value.set" );
                    m_value = value;
                    firePropertyChangedEvent(m_valueArgs);
                    DebugOutput( "PropertyChanged Value.set" );
                }
            }
        }

        #endregion

        #region Text

        private string m_text;
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_textArgs = EventExtensions.CreatePropertyChangedArgs<TextViewModel>(o => o.Text);

        /// <summary>
        /// Gets or sets the Text.
        /// </summary>
        public string Text
        {
            get { return m_text; }
            set
            {
                if (!string.Equals(m_text, value))
                {
                    m_text = value;
                    firePropertyChangedEvent(m_textArgs);
                }
            }
        }

        #endregion   
     
        #region ValueType

        private ValueTypeOf m_valueType;
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_valueTypeArgs = EventExtensions.CreatePropertyChangedArgs<TextViewModel>(o => o.ValueType);

        /// <summary>
        /// Gets or sets the type of the value (used to ignore a key pressed - e.g. a character, while the value is only a numeric.
        /// </summary>
        public ValueTypeOf ValueType
        {
            get { return m_valueType; }
            set
            {
                if (!object.Equals(m_valueType, value))
                {
                    m_valueType = value;
                    firePropertyChangedEvent(m_valueTypeArgs);
                }
            }
        }

        #endregion

        public string DebugName { get; set; }

        /// <summary>
        /// Null, empty or whitespace text maps to null; any other text passes through unchanged.
        /// Subclasses override this to parse text into typed values.
        /// </summary>
        protected virtual object ConvertTextToValue(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;

            return text;
        }

        protected void DebugOutput( string message )
        {
            if( string.IsNullOrEmpty(DebugName) )
                return;
        }
    }

    public class TwoWayTextViewModel<T> : TextViewModel
    {
        /// <summary>
        /// Maps T to ValueType: int gives Int and double gives Double. int? and float are not
        /// matched by either check, so they fall back to String.
        /// </summary>
        protected TwoWayTextViewModel()
        {
            if (typeof (int).IsAssignableFrom(typeof (T)))
                ValueType = ValueTypeOf.Int;
            else if (typeof (double).IsAssignableFrom(typeof (T)))
                ValueType = ValueTypeOf.Double;
            else
                ValueType = ValueTypeOf.String;
        }

        /// <summary>
        /// Only this constructor is public, and it runs the ValueType mapping through this() first.
        /// </summary>
        public TwoWayTextViewModel(Func<string, T> forwardConverter, Func<T, string> reverseConverter) : this()
        {
            // Seeds Value with default(T), for example 0 for int, so that the T getter's cast does
            // not unbox null for value types.
            Value = (T)default(T);

            // Drops the one-way Text-to-Value binding added by the base constructor, so that only
            // the two-way binding updates Value. Each node must implement IDisposable, or the cast
            // throws.
            foreach (IBindingNode binding in m_bindings)
                ((IDisposable)binding).Dispose();
            m_bindings.Clear();

            // forwardConverter turns Text into T, and reverseConverter turns Value back into Text.
            m_bindings.AddTwoWay(() => Text, () => Value, forwardConverter, reverseConverter, default(T));
        }

        #region Value

        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        new public T Value
        {
            get
            {
                // The cast throws if the stored object is not a T, or if it is null and T is a
                // value type.
                return (T) base.Value;
            }
            set
            {
                base.Value = value;
            }
        }

        #endregion
    }
}
