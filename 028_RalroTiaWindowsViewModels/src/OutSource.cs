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
        /// <summary>
        /// Tries the target type's converter first, then the source type's; throws when neither can
        /// convert.
        /// </summary>
        public static TargetType DefaultConverter<SourceType, TargetType>(SourceType source)
        {
            TypeConverter targetConverter = TypeDescriptor.GetConverter(typeof(TargetType));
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

        /// <summary>
        /// Unparsable or null text yields 0, so bad input cannot be told apart from a typed zero.
        /// </summary>
        public static int TextToIntegerConverter(string text)
        {
            var value = 0;
            int.TryParse(text, out value);
            return value;
        }

        /// <summary>
        /// Parsing follows the current culture; unparsable or null text yields 0.0.
        /// </summary>
        public static double TextToDoubleConverter(string text)
        {
            var value = 0.0;
            double.TryParse(text, out value);
            return value;
        }

        /// <summary>
        /// Swiss input accepts decimals, German input only integers; onlyPositive picks the
        /// positive-only variant.
        /// </summary>
        public static ValueTypeOf RegionToNumberTypeConverter(ERegion region, bool onlyPositive)
        {
            switch (region)
            {
                case ERegion.Switzerland:
                    return onlyPositive ? ValueTypeOf.DoublePositive : ValueTypeOf.Double;
                case ERegion.Germany:
                    return onlyPositive ? ValueTypeOf.IntPossitive : ValueTypeOf.Int;
                default:
                    throw new ArgumentException("Invalid region", nameof(region));
            }
        }

        /// <summary>
        /// Swiss values must be digits only across the whole text; the German pattern, like C30/37,
        /// is unanchored and may match inside longer text.
        /// </summary>
        public static Regex GetConcreteValuePattern(ERegion region)
        {
            switch (region)
            {
                case ERegion.Switzerland:
                    return new Regex(@"\A(\d+)\Z", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                case ERegion.Germany:
                    return new Regex(@"(C)(\d+)(\/)(\d+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                default:
                    // Unknown regions return null rather than throwing, unlike the other region
                    // switches, so callers must handle null.
                    return null;
            }
        }
    }
}
