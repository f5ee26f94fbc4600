using System.Xml;

namespace SellaVia.Data
{
    /// <summary>
    /// An object that stores its state as an XML fragment.
    /// </summary>
    public interface IDataXMLValues
    {
        /// <summary>
        /// Returns the state as XML fragment (one or more elements, no XML declaration).
        /// </summary>
        string GetXMLValues();

        /// <summary>
        /// Restores the state from the node that contains the fragment written by
        /// <see cref="GetXMLValues"/>.
        /// </summary>
        void SetXMLValues(XmlNode xmlNode);
    }
}
