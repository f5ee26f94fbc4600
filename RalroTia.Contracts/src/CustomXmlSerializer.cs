/*
 * Deserializes XML as XmlSerializer does. When the resulting object implements
 * IXmlDeserializationCallback, it then calls that object's OnXmlDeserialization, passing this
 * serializer, before returning the object.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace RalroTia
{
    public class CustomXmlSerializer : XmlSerializer
    {
        public CustomXmlSerializer(Type type) : base(type) { }

        protected override object Deserialize(XmlSerializationReader reader)
        {
            var result = base.Deserialize(reader);

            var callback = result as IXmlDeserializationCallback;
            if (null != callback)
            {
                callback.OnXmlDeserialization(this);
            }

            return result;
        }

        /// <summary>
        /// These overloads hide the base ones with new rather than overriding them. The callback
        /// step therefore runs only when the call is made through a CustomXmlSerializer-typed
        /// reference. Through an XmlSerializer reference, the base methods run without it.
        /// </summary>
        public new object Deserialize(StringReader reader)
        {
            object result = base.Deserialize(reader);
            CallBack(result);
            return result;
        }

        public new object Deserialize(TextReader reader)
        {
            object result = base.Deserialize(reader);
            CallBack(result);
            return result;
        }

        public new object Deserialize(XmlReader reader)
        {
            object result = base.Deserialize(reader);
            CallBack(result);
            return result;
        }

        public new object Deserialize(Stream stream)
        {
            object result = base.Deserialize(stream);
            CallBack(result);
            return result;
        }

        /// <summary>
        /// A null result, or a result of any type that does not implement the interface, is
        /// returned without a call.
        /// </summary>
        private void CallBack(object result)
        {
            var callback = result as IXmlDeserializationCallback;
            if (null != callback)
            {
                callback.OnXmlDeserialization(this);
            }
        }
    }
}
