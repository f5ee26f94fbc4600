using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace RalroTia
{
    /// <summary>
    /// Writes an object to XML text and reads it back through CustomXmlSerializer, so that a loaded
    /// object gets its OnXmlDeserialization call.
    /// </summary>
    public static class XmlSerializer<T>
    {
        private static readonly CustomXmlSerializer m_serializer = new CustomXmlSerializer(typeof(T));

        public static string Serialize(T value)
        {
            return Serialize(value, null, new XmlWriterSettings());
        }

        public static string Serialize(T value, XmlSerializerNamespaces namespaces, XmlWriterSettings settings)
        {
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, settings))
            {
                m_serializer.Serialize(writer, value, namespaces);
            }
            return text.ToString();
        }

        public static T Deserialize(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)m_serializer.Deserialize(reader);
            }
        }
    }
}
