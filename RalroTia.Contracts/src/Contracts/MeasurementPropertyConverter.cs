/*
 * Lets a TypeConverter show any IMeasurementProperty value as text through its ToString, and
 * leaves every other conversion to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace RalroTia.Contracts
{
    /// <summary>
    /// Shows a measurement property as its text.
    /// </summary>
    public class MeasurementPropertyConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only a string target with a measurement property value takes this path; a null value
            // or any other type falls through to the base conversion.
            if (destinationType == typeof(string) && value is IMeasurementProperty)
            {
                return value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
