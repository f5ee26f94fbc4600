using System;
using System.Windows;
using System.Windows.Data;

namespace RalroTia.Windows.Controls.ProjectExplorer
{
    /// <summary>
    /// Built-in type safe converter, passing through only values of the specified type.
    /// </summary>
    internal class TypeSafeConverter : IValueConverter
    {
        #region Constructors

        public TypeSafeConverter() { }

        #endregion

        #region Methods

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Without a Type as ConverterParameter every value is rejected, null included.
            if (parameter is Type type)
            {
                // Pass through if input is null or if assignable to the parameter type
                if (value == null || type.IsAssignableFrom(value.GetType()))
                {
                    // Null passes through even when the parameter type is a non-nullable value
                    // type.
                    return value;
                }
            }

            // Otherwise, reject binding
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // No type check applies in this direction; the target value is returned unchanged.
            return value;
        }
        #endregion

        #endregion
    }
}
