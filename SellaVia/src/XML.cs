using System;
using System.Text;
using System.Xml;

namespace SellaVia
{
    /// <summary>
    /// Helpers that write and read small XML fragments: one element per value, the value held in
    /// attributes.
    /// </summary>
    public static class XML
    {
        /// <summary>
        /// Name of the attribute written by <see cref="ValueString(string, string)"/>.
        /// </summary>
        private const string ValueAttributeName = "value";

        /// <summary>
        /// Returns one element <c>&lt;elementName value="..."/&gt;</c> (no XML declaration); the
        /// value is escaped, null is written as an empty text.
        /// </summary>
        public static string ValueString(string elementName, string value)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append('<').Append(CheckName(elementName, nameof(elementName)));
            AppendAttribute(builder, ValueAttributeName, value);
            builder.Append("/>");
            return builder.ToString();
        }

        /// <summary>
        /// Returns one element with two attributes, e.g. <c>&lt;Position x="1" y="2"/&gt;</c>.
        /// </summary>
        public static string ValueString(string elementName, string attribute1, string value1, string attribute2, string value2)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append('<').Append(CheckName(elementName, nameof(elementName)));
            AppendAttribute(builder, CheckName(attribute1, nameof(attribute1)), value1);
            AppendAttribute(builder, CheckName(attribute2, nameof(attribute2)), value2);
            builder.Append("/>");
            return builder.ToString();
        }

        /// <summary>
        /// Reads attribute <paramref name="attributeName"/> of <paramref name="node"/> converted to
        /// <typeparamref name="T"/>. Returns <paramref name="defaultValue"/> when the node is null,
        /// the attribute is missing or its text cannot be converted. Numbers are read with the
        /// invariant culture, then with the current culture.
        /// </summary>
        public static T GetAttributes<T>(XmlNode node, string attributeName, T defaultValue)
        {
            string text = GetAttributeText(node, attributeName);
            T value;
            if (text != null && TextValueConverter.TryConvert(text, out value))
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Reads attribute <paramref name="attributeName"/> of <paramref name="node"/> as the name of
        /// a member of the enum <typeparamref name="T"/>. Returns <paramref name="defaultValue"/> when
        /// the node is null, the attribute is missing or names no member.
        /// </summary>
        /// <exception cref="ArgumentException"><typeparamref name="T"/> is not an enum.</exception>
        public static T ParseEnum<T>(XmlNode node, string attributeName, T defaultValue) where T : struct
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException(string.Format("{0} is not an enum type.", typeof(T).FullName));
            }

            string text = GetAttributeText(node, attributeName);
            object value;
            if (text != null && TextValueConverter.TryParseEnum(text, typeof(T), out value))
            {
                return (T)value;
            }

            return defaultValue;
        }

        private static string GetAttributeText(XmlNode node, string attributeName)
        {
            if (node == null || node.Attributes == null || string.IsNullOrEmpty(attributeName))
            {
                return null;
            }

            XmlAttribute attribute = node.Attributes[attributeName];
            return attribute == null ? null : attribute.Value;
        }

        private static void AppendAttribute(StringBuilder builder, string name, string value)
        {
            builder.Append(' ').Append(name).Append("=\"").Append(Escape(value)).Append('"');
        }

        private static string CheckName(string name, string parameterName)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("An XML name must not be empty.", parameterName);
            }

            try
            {
                return XmlConvert.VerifyName(name);
            }
            catch (XmlException ex)
            {
                throw new ArgumentException(string.Format("'{0}' is not a valid XML name.", name), parameterName, ex);
            }
        }

        private static string Escape(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder(value.Length + 8);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '&':
                        builder.Append("&amp;");
                        break;
                    case '<':
                        builder.Append("&lt;");
                        break;
                    case '>':
                        builder.Append("&gt;");
                        break;
                    case '"':
                        builder.Append("&quot;");
                        break;
                    case '\'':
                        builder.Append("&apos;");
                        break;
                    case '\t':
                        builder.Append("&#x9;");
                        break;
                    case '\n':
                        builder.Append("&#xA;");
                        break;
                    case '\r':
                        builder.Append("&#xD;");
                        break;
                    default:
                        builder.Append(c);
                        break;
                }
            }

            return builder.ToString();
        }
    }
}
