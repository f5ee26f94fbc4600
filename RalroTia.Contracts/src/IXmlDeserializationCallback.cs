namespace RalroTia
{
    /// <summary>
    /// Implemented by objects that rebuild state not stored in the XML once CustomXmlSerializer
    /// has loaded them.
    /// </summary>
    public interface IXmlDeserializationCallback
    {
        void OnXmlDeserialization(object sender);
    }
}
