/*
 * Limits what can be typed or pasted into an editable ComboBox to text that matches
 * RegularExpression, ignoring case, and is no longer than MaxLength. Typed input is checked by
 * building the text as it would read after the keystroke and cancelling the input if that text
 * fails. Pastes are checked on the pasted text alone, and pastes without text are cancelled. When
 * EmptyValue is set, a Backspace or Delete that would leave the box empty puts EmptyValue there
 * instead. Caret and selection are read from the template part PART_EditableTextBox, so the
 * ComboBox's template must already be applied.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace RalroTia.Windows.Behaviors
{
    public sealed class RegexComboBoxBehavior : Behavior<ComboBox>
    {
        /// <summary>
        /// The default ".*" matches any text, including empty text.
        /// </summary>
        public static readonly DependencyProperty RegularExpressionProperty =
            DependencyProperty.Register("RegularExpression", typeof(string),
            typeof(RegexComboBoxBehavior),
            new FrameworkPropertyMetadata(".*"));
        public string RegularExpression
        {
            get { return (string)GetValue(RegularExpressionProperty); }
            set { SetValue(RegularExpressionProperty, value); }
        }

        /// <summary>
        /// int.MinValue means no limit. Any other value is compared directly, so a value such as -1
        /// rejects all text.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength", typeof(int),
            typeof(RegexComboBoxBehavior),
            new FrameworkPropertyMetadata(int.MinValue));
        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        /// <summary>
        /// The default is null, which turns off the Backspace and Delete handling.
        /// </summary>
        public static readonly DependencyProperty EmptyValueProperty =
            DependencyProperty.Register("EmptyValue", typeof(string),
            typeof(RegexComboBoxBehavior),
            null);
        public string EmptyValue
        {
            get { return (string)GetValue(EmptyValueProperty); }
            set { SetValue(EmptyValueProperty, value); }
        }

        /// <summary>
        /// Looked up in the template again on every access.
        /// </summary>
        public TextBox AssociatedTextBox
        {
            get
            {
                return (TextBox)AssociatedObject.Template.FindName("PART_EditableTextBox", AssociatedObject);
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewTextInput += OnPreviewTextInput;
            AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
            DataObject.AddPastingHandler(AssociatedObject, PastingHandler);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewTextInput -= OnPreviewTextInput;
            AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
            DataObject.RemovePastingHandler(AssociatedObject, PastingHandler);
        }

        /// <summary>
        /// Builds the text as it would read after the input. For example, "ab" with the caret at 1
        /// and input "x" gives "axb". "abcd" with "bc" selected (start 1, length 2) and input "x"
        /// gives "ad", then "axd". A caret past the end validates the current text unchanged.
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string fullText;
            if (AssociatedObject.Text.Length < AssociatedTextBox.CaretIndex)
                fullText = AssociatedObject.Text;
            else
            {
                string selectedText;
                if (TreatSelectedText(out selectedText))
                    fullText = selectedText.Insert(AssociatedTextBox.SelectionStart, e.Text);
                else
                    fullText = AssociatedObject.Text.Insert(AssociatedTextBox.CaretIndex, e.Text);
            }
            e.Handled = !ValidateText(fullText);
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Without an EmptyValue, every key is left to the ComboBox.
            if (string.IsNullOrEmpty(EmptyValue))
                return;

            // Stays null for keys other than Backspace and Delete, and when nothing would be
            // removed, so the empty check below does not fire.
            string fullText = null;
            if (e.Key == Key.Back)
            {
                if (TreatSelectedText(out fullText) == false)
                {
                    // If the caret is after the first character of the item content
                    if (AssociatedTextBox.SelectionStart > 0)
                    {
                        string newComboEditableText = AssociatedObject.Text.Remove(AssociatedTextBox.SelectionStart - 1, 1);
                        fullText = newComboEditableText;
                    }
                }
            }
            else if (e.Key == Key.Delete)
            {
                if (TreatSelectedText(out fullText) == false)
                {
                    // If the caret is before the last character of the item content
                    if (AssociatedObject.Text.Length > AssociatedTextBox.SelectionStart)
                    {
                        string newComboEditableText = AssociatedObject.Text.Remove(AssociatedTextBox.SelectionStart, 1);
                        fullText = newComboEditableText;
                    }
                }
            }

            // Example: text "5" with the caret at 1 and Backspace gives Remove(0, 1), which is "".
            // The text becomes EmptyValue and the key is marked handled so the box does not also
            // delete.
            if (fullText == string.Empty)
            {
                AssociatedObject.Text = EmptyValue;
                if (e.Key == Key.Back)
                    AssociatedTextBox.SelectionStart++;
                e.Handled = true;
            }
        }

        private void PastingHandler(object sender, DataObjectPastingEventArgs e)
        {
            // Only the pasted text is validated, not the text it will produce when combined with
            // the existing content.
            if (e.DataObject.GetDataPresent(DataFormats.Text))
            {
                string text = Convert.ToString(e.DataObject.GetData(DataFormats.Text));
                if (ValidateText(text) == false)
                    e.CancelCommand();
            }
            else
            {
                e.CancelCommand();
            }
        }

        private bool ValidateText(string text)
        {
            // A new Regex is built on each call. IsMatch succeeds on a match anywhere in the text
            // unless the pattern is anchored, so "[0-9]+" accepts "a1".
            return (new Regex(RegularExpression, RegexOptions.IgnoreCase).IsMatch(text)
                && (MaxLength == int.MinValue || text.Length <= MaxLength));
        }

        /// <summary>
        /// Returns false when nothing is selected. Returns true with text still null when the
        /// selection starts at or past the end. Otherwise it clamps SelectionLength to the end of
        /// the text, writing that back to the text box, and returns the text with the selection
        /// removed. For example, "abcd" with start 2 and length 5 is clamped to length 2 and gives
        /// "ab".
        /// </summary>
        private bool TreatSelectedText(out string text)
        {
            text = null;
            if (AssociatedTextBox.SelectionLength <= 0)
                return false;

            var length = AssociatedObject.Text.Length;
            if (AssociatedTextBox.SelectionStart >= length)
                return true;

            if (AssociatedTextBox.SelectionStart + AssociatedTextBox.SelectionLength >= length)
                AssociatedTextBox.SelectionLength = length - AssociatedTextBox.SelectionStart;

            text = AssociatedObject.Text.Remove(AssociatedTextBox.SelectionStart, AssociatedTextBox.SelectionLength);
            return true;
        }

    }
}
