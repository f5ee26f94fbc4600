using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace SellaVia.WPF.Controlls.Behaviors
{
    /// <summary>
    /// Lets a text box take only text of its ValueType: typed and pasted text that would make the
    /// content unfit is refused. Text on the way to a number ("-", "1.") is let through.
    /// </summary>
    public class TextBoxValueTypeOfBehavior : Behavior<TextBox>
    {
        public TextBoxValueTypeOfBehavior()
        {
            HandlePreviewKeyDown = true;
            ValueType = ValueTypeOf.Alphanum;
        }

        /// <summary>
        /// Whether the space key, which raises no text input, is checked too.
        /// </summary>
        public bool HandlePreviewKeyDown { get; set; }

        public ValueTypeOf ValueType { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewTextInput += OnPreviewTextInput;
            AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
            DataObject.AddPastingHandler(AssociatedObject, OnPasting);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewTextInput -= OnPreviewTextInput;
            AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
            DataObject.RemovePastingHandler(AssociatedObject, OnPasting);
            base.OnDetaching();
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsValid(ValueType, ProposedText(e.Text));
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (HandlePreviewKeyDown && e.Key == Key.Space)
            {
                e.Handled = !IsValid(ValueType, ProposedText(" "));
            }
        }

        private void OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            if (!e.DataObject.GetDataPresent(DataFormats.Text)
                || !IsValid(ValueType, ProposedText(Convert.ToString(e.DataObject.GetData(DataFormats.Text)))))
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// The content as it would be with the input in place of the selection.
        /// </summary>
        private string ProposedText(string input)
        {
            var textBox = AssociatedObject;
            return textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, input);
        }

        /// <summary>
        /// Whether the text fits the value type or may still become a fitting number; the decimal
        /// separator is the current culture's.
        /// </summary>
        public static bool IsValid(ValueTypeOf valueType, string text)
        {
            string separator = Regex.Escape(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            switch (valueType)
            {
                case ValueTypeOf.Alphanum:
                    return Regex.IsMatch(text, @"^[\p{L}\p{N}]*$");
                case ValueTypeOf.Int:
                    return Regex.IsMatch(text, @"^-?\d*$");
                case ValueTypeOf.IntPossitive:
                    return Regex.IsMatch(text, @"^\d*$");
                case ValueTypeOf.Double:
                case ValueTypeOf.Real:
                    return Regex.IsMatch(text, @"^-?\d*(" + separator + @"\d*)?$");
                case ValueTypeOf.DoublePositive:
                case ValueTypeOf.Length:
                    return Regex.IsMatch(text, @"^\d*(" + separator + @"\d*)?$");
                default:
                    return true;
            }
        }
    }
}
