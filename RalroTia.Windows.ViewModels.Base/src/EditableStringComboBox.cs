/*
 * Editable string combo box that keeps its text within a pattern. Whenever Text, Items or
 * ValuePattern changes, CheckForTextUpdate tests the current text. Matching text is announced
 * again, and text that doesn't match is replaced by the first item. The check is skipped while
 * Items or the pattern is null, or while the text is null or empty.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using FentaVan.Extensions;
using FentaVan.Windows.ViewModels;

namespace RalroTia.Windows.ViewModels
{
    public class EditableStringComboBox : AbstractControlViewModel
    {
        public EditableStringComboBox()
        {
            IsEditable = true;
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

        public ObservableCollection<string> Items
        {
            get { return m_items; }
            set
            {
                if (m_items != value)
                {
                    m_items = value;
                    firePropertyChangedEvent(m_itemsArgs);
                    // Re-checks the current text against the new items, since the fallback value
                    // comes from them.
                    CheckForTextUpdate();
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
                    // Stores and announces the value before checking it, so listeners can briefly
                    // see a text that is then replaced.
                    forceTextUpdate(value);
                    CheckForTextUpdate();
                }
            }
        }

        public Regex ValuePattern
        {
            get { return m_valuePattern; }
            set
            {
                if (!object.Equals(m_valuePattern, value))
                {
                    m_valuePattern = value;
                    firePropertyChangedEvent(m_valuePatternArgs);
                    CheckForTextUpdate();
                }
            }
        }

        protected virtual void CheckForTextUpdate()
        {
            if (Items != null && ValuePattern != null && !string.IsNullOrEmpty(Text))
            {
                if (ValuePattern.IsMatch(Text))
                {
                    firePropertyChangedEvent(m_textArgs);
                }
                else
                {
                    // Example: with pattern ^\d+$, items "10" and "20" and text "abc", there is no
                    // match, so the text becomes "10". An empty Items list sets the text to null,
                    // and the replacement itself isn't tested against the pattern.
                    forceTextUpdate(Items.FirstOrDefault());
                }
            }
        }
        
        /// <summary>
        /// Sets the text without an equality check, so the notification fires even when the value
        /// is unchanged.
        /// </summary>
        protected void forceTextUpdate(string value)
        {
            m_text = value;
            firePropertyChangedEvent(m_textArgs);
        }
        
        private static readonly PropertyChangedEventArgs m_isEditableArgs = EventExtensions.CreatePropertyChangedArgs<EditableStringComboBox>(o => o.IsEditable);
        private static readonly PropertyChangedEventArgs m_itemsArgs = EventExtensions.CreatePropertyChangedArgs<EditableStringComboBox>(o => o.Items);
        private static readonly PropertyChangedEventArgs m_textArgs = EventExtensions.CreatePropertyChangedArgs<EditableStringComboBox>(o => o.Text);
        private static readonly PropertyChangedEventArgs m_valuePatternArgs = EventExtensions.CreatePropertyChangedArgs<EditableStringComboBox>(o => o.ValuePattern);
        
        private bool m_isEditable;
        private ObservableCollection<string> m_items;
        private string m_text;
        private Regex m_valuePattern;
    }
}
