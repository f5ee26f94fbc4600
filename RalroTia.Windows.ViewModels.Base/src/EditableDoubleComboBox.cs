/*
 * Editable combo box for numbers. A two-way binding keeps the typed Text and the numeric Value in
 * step, parsing text with double.Parse and writing numbers back with ToString. The constructor
 * makes it editable, sets MaxLength to five and starts the text at "0". Items and Pattern are only
 * stored and announced, and nothing in this class checks Text against them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using FentaVan.Extensions;

namespace RalroTia.Windows.ViewModels
{
    public sealed class EditableDoubleComboBox : AbstractBindableViewModel
    {
        public EditableDoubleComboBox()
        {
            IsEditable = true;
            // Both converters follow the current culture, so a text like "1.5" may read as a
            // different number depending on the locale. Text that double.Parse can't read, such as
            // an empty box, makes it throw FormatException.
            m_bindings.AddTwoWay(() => Text, () => Value,
                t => double.Parse(t),
                v => v.ToString(),
                0.0);
            MaxLength = 5;
            Text = "0";
        }

        public bool IsEditable
        {
            get
            {
                return m_isEditable;
            }
            set
            {
                if (!object.Equals(m_isEditable, value))
                {
                    m_isEditable = value;
                    firePropertyChangedEvent(m_isEditableArgs);
                }
            }
        }

        public IEnumerable<double> Items
        {
            get { return m_items; }
            set
            {
                // Compared by reference, so a new sequence with the same numbers still counts as a
                // change.
                if (m_items != value)
                {
                    m_items = value;
                    firePropertyChangedEvent(m_itemsArgs);
                }
            }
        }

        public string Pattern
        {
            get { return m_pattern; }
            set
            {
                if (!string.Equals(m_pattern, value))
                {
                    m_pattern = value;
                    firePropertyChangedEvent(m_patternArgs);
                }
            }
        }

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

        /// <summary>
        /// Nothing in this class enforces MaxLength on Text; the value is only stored and
        /// announced.
        /// </summary>
        public int MaxLength
        {
            get { return m_maxLength; }
            set
            {
                if (!object.Equals(m_maxLength, value))
                {
                    m_maxLength = value;
                    firePropertyChangedEvent(m_maxLengthArgs);
                }
            }
        }

        public double Value
        {
            get { return m_value; }
            set
            {
                // object.Equals counts NaN as equal to NaN, so assigning NaN twice raises one
                // notification. It also treats 0.0 and -0.0 as equal, so switching between them
                // raises none.
                if (!object.Equals(m_value, value))
                {
                    m_value = value;
                    firePropertyChangedEvent(m_valueArgs);
                }
            }
        }

        private static readonly PropertyChangedEventArgs m_isEditableArgs = EventExtensions.CreatePropertyChangedArgs<EditableDoubleComboBox>(o => o.IsEditable);
        private static readonly PropertyChangedEventArgs m_itemsArgs = EventExtensions.CreatePropertyChangedArgs<EditableDoubleComboBox>(o => o.Items);
        private static readonly PropertyChangedEventArgs m_textArgs = EventExtensions.CreatePropertyChangedArgs<EditableDoubleComboBox>(o => o.Text);
        private static readonly PropertyChangedEventArgs m_valueArgs = EventExtensions.CreatePropertyChangedArgs<EditableDoubleComboBox>(o => o.Value);
        private static readonly PropertyChangedEventArgs m_patternArgs = EventExtensions.CreatePropertyChangedArgs<EditableDoubleComboBox>(o => o.Pattern);
        private static readonly PropertyChangedEventArgs m_maxLengthArgs = EventExtensions.CreatePropertyChangedArgs<EditableDoubleComboBox>(o => o.MaxLength);
        
        private bool m_isEditable;
        private IEnumerable<double> m_items;
        private string m_text;
        public double m_value;
        private string m_pattern;
        private int m_maxLength;
    }
}
