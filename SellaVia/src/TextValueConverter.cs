/*
 * Turns stored texts into typed values: nullable types, enums, booleans, floating-point numbers
 * and integers each go their own way, and any other type goes through its TypeConverter. The
 * public generic TryConvert unwraps Nullable and passes the type on to the private TryConvert.
 * That method chooses the parser by type and returns false on any text that cannot be read,
 * instead of throwing.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace SellaVia
{
    /// <summary>
    /// Converts stored texts (settings, XML attributes) to typed values.
    /// </summary>
    internal static class TextValueConverter
    {
        /// <summary>
        /// Converts <paramref name="text"/> to <typeparamref name="T"/>. Numbers are read with the
        /// invariant culture first and with the current culture as fallback (older files were
        /// written with the current culture); enums are read by member name. Returns false when
        /// the text cannot be converted.
        /// </summary>
        public static bool TryConvert<T>(string text, out T value)
        {
            value = default(T);
            Type type = typeof(T);
            // Strings and object get the text as it is, without trimming.
            if (type == typeof(string) || type == typeof(object))
            {
                if (text == null)
                {
                    return false;
                }

                value = (T)(object)text;
                return true;
            }

            if (text == null)
            {
                return false;
            }

            Type underlying = Nullable.GetUnderlyingType(type);
            // For int?, a text of "" or "  " succeeds and yields null, which is default(T).
            if (underlying != null && text.Trim().Length == 0)
            {
                // An empty text is the null value of a nullable type.
                return true;
            }

            object result;
            // A nullable type is converted as its underlying type, e.g. int? as int.
            if (!TryConvert(text, underlying ?? type, out result))
            {
                return false;
            }

            // A boxed int can be unboxed directly as int?, so this cast also serves nullable
            // types.
            value = (T)result;
            return true;
        }

        /// <summary>
        /// Parses the name of an enum member (case-insensitive). A number is only accepted when it
        /// is the value of a defined member.
        /// </summary>
        public static bool TryParseEnum(string text, Type enumType, out object value)
        {
            value = null;
            if (text == null)
            {
                return false;
            }

            string trimmed = text.Trim();
            if (trimmed.Length == 0)
            {
                return false;
            }

            try
            {
                object parsed = Enum.Parse(enumType, trimmed, true);
                // Enum.Parse also accepts numbers, so texts that start like a number are checked
                // against the defined members. Example: "7" for an enum with no member 7 is
                // refused, but a name list such as "A, B" starts with a letter and is not checked.
                bool isNumber = char.IsDigit(trimmed[0]) || trimmed[0] == '-' || trimmed[0] == '+';
                if (isNumber && !Enum.IsDefined(enumType, parsed))
                {
                    return false;
                }

                value = parsed;
                return true;
            }
            catch (ArgumentException)
            {
                // Thrown for an unknown name.
                return false;
            }
            catch (OverflowException)
            {
                // Thrown for a number outside the range of the enum's underlying type.
                return false;
            }
        }

        private static bool TryConvert(string text, Type type, out object value)
        {
            value = null;
            // Every parser below gets the trimmed text, except the TypeConverter fallback.
            string trimmed = text.Trim();

            if (type.IsEnum)
            {
                return TryParseEnum(trimmed, type, out value);
            }

            if (type == typeof(bool))
            {
                bool b;
                if (bool.TryParse(trimmed, out b))
                {
                    value = b;
                    return true;
                }

                // Besides "True" and "False" in any case, "1" and "0" are accepted.
                if (trimmed == "1" || trimmed == "0")
                {
                    value = trimmed == "1";
                    return true;
                }

                return false;
            }

            if (type == typeof(double) || type == typeof(float) || type == typeof(decimal))
            {
                return TryParseFloating(trimmed, type, out value);
            }

            // All eight integer type codes go to TryParseIntegral.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return TryParseIntegral(trimmed, type, out value);
            }

            try
            {
                // Fallback for any other type, e.g. Guid; it gets the untrimmed text.
                TypeConverter converter = TypeDescriptor.GetConverter(type);
                if (converter != null && converter.CanConvertFrom(typeof(string)))
                {
                    value = converter.ConvertFromInvariantString(text);
                    // A converter that returns null counts as a failure for value types, since
                    // null cannot become such a value.
                    return value != null || !type.IsValueType;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is NotSupportedException || ex is ArgumentException || ex is InvalidCastException || ex is OverflowException)
            {
            }

            value = null;
            return false;
        }

        private static bool TryParseFloating(string text, Type type, out object value)
        {
            value = null;
            decimal m;
            double d;
            if (type == typeof(decimal))
            {
                // The invariant culture is tried first, then the current culture.
                if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out m)
                    || decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out m))
                {
                    value = m;
                    return true;
                }

                return false;
            }

            // AllowThousands is left out on purpose: "1,5" must not be read as 15.
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                || double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out d))
            {
                if (type == typeof(float))
                {
                    // Float is parsed as double and then narrowed, so it loses precision.
                    value = (float)d;
                }
                else
                {
                    value = d;
                }

                return true;
            }

            return false;
        }

        private static bool TryParseIntegral(string text, Type type, out object value)
        {
            value = null;
            try
            {
                decimal number;
                // NumberStyles.Integer allows only a sign and surrounding whitespace, with no
                // decimal point or group separator, and only the invariant culture is tried.
                if (!decimal.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                {
                    return false;
                }

                // Parsing goes through decimal so that every integer type is covered; the range
                // check happens here. Example: "300" as byte throws OverflowException and returns
                // false.
                value = Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (OverflowException)
            {
                return false;
            }
        }
    }
}
