/*
 * Holds conversion helpers: a generic converter built on component-model type converters, which
 * the view model factory uses as its default text-to-value conversion, and two lenient number
 * parsers.
 */
namespace RalroTia.Windows.ViewModels
{
    using RalroTia.Contracts;
    using System;
    using System.ComponentModel;
    using System.Text.RegularExpressions;
    using System.Windows.Media.Effects;
    using SellaVia.WPF.Controlls;
    using RalroTia.Services;
    using System.Windows;

    internal static class OutSource
    {
        public static TargetType DefaultConverter<SourceType, TargetType>(SourceType source)
        {
            TypeConverter targetConverter = TypeDescriptor.GetConverter(typeof(TargetType));
            // The target type's converter is tried first; only if it cannot read the source type
            // is the source's converter asked to write the target type, and if neither can, the
            // call throws.
            if (targetConverter.CanConvertFrom(typeof(SourceType)))
            {
                return (TargetType)targetConverter.ConvertFrom(source);
            }

            TypeConverter sourceConverter = TypeDescriptor.GetConverter(typeof(SourceType));
            if (sourceConverter.CanConvertTo(typeof(TargetType)))
            {
                return (TargetType)sourceConverter.ConvertTo(source, typeof(TargetType));
            }

            throw new ArgumentException("Standardkonvertierung kann nicht durchgeführt werden.", nameof(source));
        }

        public static int TextToIntegerConverter(string text)
        {
            var value = 0;
            // TryParse leaves 0 on failure, so null, empty or text like "12a" all yield 0; parsing
            // follows the current culture.
            int.TryParse(text, out value);
            return value;
        }

        public static double TextToDoubleConverter(string text)
        {
            var value = 0.0;
            // Unparsable text likewise yields 0.0, and the decimal separator follows the current
            // culture.
            double.TryParse(text, out value);
            return value;
        }
    }
}
