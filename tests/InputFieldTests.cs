/*
 * Checks that a field built from a parse function and a format function keeps its text and value
 * in step both ways, and that errors added and cleared through its validation interface show up in
 * its error state and events.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using RalroTia.Windows.ViewModels;
using Xunit;

namespace RalroTia.Tests
{
    /// <summary>
    /// The input field of the position's numbers (RalroTia.Windows.ViewModels.Base TwoWayTextViewModel): its text and value
    /// follow each other, and the validation marks it through IValidationViewModel.
    /// </summary>
    public class InputFieldTests
    {
        [Fact]
        public void FieldConvertsItsTextAndHoldsTheMessagesValidationDeploysToIt()
        {
            var field = new TwoWayTextViewModel<double>(t => double.Parse(t, CultureInfo.InvariantCulture),
                                                        v => v.ToString(CultureInfo.InvariantCulture));
            field.Text = "12.5";
            Assert.Equal(12.5, field.Value);
            field.Value = 250.0;
            // Invariant formatting writes 250.0 as "250", with no decimal point.
            Assert.Equal("250", field.Text);

            var changed = new List<string>();
            field.ErrorsChanged += (sender, args) => changed.Add(args.PropertyName);
            // The errors are added through the validation interface rather than through the
            // field's own type.
            IValidationViewModel target = field;
            var text = new DataErrorsChangedEventArgs("Text");
            target.AddError(text, "too thin");
            target.AddError(text, "too thick");

            Assert.True(field.HasErrors);
            // Both messages stay under "Text" in the order they were added.
            Assert.Equal(new object[] { "too thin", "too thick" }, field.GetErrors("Text").Cast<object>());
            // A property with no errors gives null, not an empty list.
            Assert.Null(field.GetErrors("Value"));

            target.ClearError(text);
            Assert.False(field.HasErrors);
            // Each of the two additions and the one clearing raises ErrorsChanged once, all for
            // "Text".
            Assert.Equal(new[] { "Text", "Text", "Text" }, changed);
        }
    }
}
