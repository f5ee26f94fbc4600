using RalroTia.Contracts;
using SellaVia.Data;
using System.Xml;

namespace RalroTia
{
    /// <summary>
    /// Moves an arrangement in and out of the XML of a position's results: its rails are held in
    /// one element, which the results write as their Arrangement element.
    /// </summary>
    public static class XmlFactory
    {
        public static XmlNode[] GetXmlValuesAsArray(IDataXMLValues values)
        {
            var document = new XmlDocument();
            XmlElement element = document.CreateElement("Arrangement");
            element.InnerXml = values.GetXMLValues();
            return new XmlNode[] { element };
        }

        /// <summary>
        /// Gathers the children of all nodes under one element.
        /// </summary>
        public static XmlNode Concat(XmlNode[] nodes)
        {
            var document = new XmlDocument();
            XmlElement element = document.CreateElement("Arrangement");
            foreach (XmlNode node in nodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    element.AppendChild(document.ImportNode(child, true));
                }
            }
            return element;
        }

        public static IArrangement CreateArrangement(XmlNode xmlNode)
        {
            var arrangement = new Arrangement.Arrangement();
            arrangement.SetXMLValues(xmlNode);
            return arrangement;
        }
    }
}
