using System;

namespace SellaVia.Data
{
    /// <summary>
    /// Root of the project tree elements (project header, components and positions).
    /// </summary>
    [Serializable]
    public abstract class DataElement
    {
        private string m_text = string.Empty;

        /// <summary>
        /// Display name of the element (never null; null is stored as an empty text).
        /// </summary>
        public string Text
        {
            get
            {
                return this.m_text;
            }

            set
            {
                string text = value ?? string.Empty;
                if (!string.Equals(this.m_text, text, StringComparison.Ordinal))
                {
                    this.m_text = text;
                    this.OnTextChanged();
                }
            }
        }

        /// <summary>
        /// Called after <see cref="Text"/> changed.
        /// </summary>
        protected virtual void OnTextChanged()
        {
        }

        /// <summary>
        /// Returns the text of the element.
        /// </summary>
        public override string ToString()
        {
            return this.m_text;
        }
    }
}
