using System;
using System.Xml;

namespace SellaVia.Data
{
    /// <summary>
    /// Project header: three description rows, two author rows and the project number. It is also
    /// the project node of the tree.
    /// </summary>
    [Serializable]
    public class StructureProject : DataElement, IStructureProject
    {
        private const string BP0ElementName = "BP0";
        private const string BP1ElementName = "BP1";
        private const string BP2ElementName = "BP2";
        private const string Adr0ElementName = "Adr0";
        private const string Adr1ElementName = "Adr1";
        private const string PrNrElementName = "PrNr";

        private string m_bp0 = string.Empty;
        private string m_bp1 = string.Empty;
        private string m_bp2 = string.Empty;
        private string m_adr0 = string.Empty;
        private string m_adr1 = string.Empty;
        private string m_prNr = string.Empty;

        /// <summary>
        /// Project description row 1 (never null).
        /// </summary>
        public string BP0
        {
            get { return this.m_bp0; }
            set { this.m_bp0 = value ?? string.Empty; }
        }

        /// <summary>
        /// Project description row 2 (never null).
        /// </summary>
        public string BP1
        {
            get { return this.m_bp1; }
            set { this.m_bp1 = value ?? string.Empty; }
        }

        /// <summary>
        /// Project description row 3 (never null).
        /// </summary>
        public string BP2
        {
            get { return this.m_bp2; }
            set { this.m_bp2 = value ?? string.Empty; }
        }

        /// <summary>
        /// Author row 1 (never null).
        /// </summary>
        public string Adr0
        {
            get { return this.m_adr0; }
            set { this.m_adr0 = value ?? string.Empty; }
        }

        /// <summary>
        /// Author row 2 (never null).
        /// </summary>
        public string Adr1
        {
            get { return this.m_adr1; }
            set { this.m_adr1 = value ?? string.Empty; }
        }

        /// <summary>
        /// Project number (never null).
        /// </summary>
        public string PrNr
        {
            get { return this.m_prNr; }
            set { this.m_prNr = value ?? string.Empty; }
        }

        /// <summary>
        /// Project description row <paramref name="index"/>: 0 = <see cref="BP0"/>, 1 = <see cref="BP1"/>, 2 = <see cref="BP2"/>.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is not 0..2.</exception>
        public string get_BP(int index)
        {
            switch (index)
            {
                case 0:
                    return this.BP0;
                case 1:
                    return this.BP1;
                case 2:
                    return this.BP2;
                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, "The project description has the rows 0 to 2.");
            }
        }

        /// <summary>
        /// Author row <paramref name="index"/>: 0 = <see cref="Adr0"/>, 1 = <see cref="Adr1"/>.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is not 0..1.</exception>
        public string get_Adr(int index)
        {
            switch (index)
            {
                case 0:
                    return this.Adr0;
                case 1:
                    return this.Adr1;
                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, "The author has the rows 0 and 1.");
            }
        }

        /// <summary>
        /// Empties all header fields.
        /// </summary>
        internal void Clear()
        {
            this.Text = string.Empty;
            this.BP0 = string.Empty;
            this.BP1 = string.Empty;
            this.BP2 = string.Empty;
            this.Adr0 = string.Empty;
            this.Adr1 = string.Empty;
            this.PrNr = string.Empty;
        }

        /// <summary>
        /// Creates the Project element: <c>&lt;Project Text=".."&gt;&lt;BP0/&gt;..&lt;PrNr/&gt;&lt;/Project&gt;</c>.
        /// </summary>
        internal XmlElement WriteXml(XmlDocument document)
        {
            XmlElement element = document.CreateElement(StructureXml.ProjectElementName);
            element.SetAttribute(StructureXml.TextAttributeName, this.Text);
            AppendValue(document, element, BP0ElementName, this.BP0);
            AppendValue(document, element, BP1ElementName, this.BP1);
            AppendValue(document, element, BP2ElementName, this.BP2);
            AppendValue(document, element, Adr0ElementName, this.Adr0);
            AppendValue(document, element, Adr1ElementName, this.Adr1);
            AppendValue(document, element, PrNrElementName, this.PrNr);
            return element;
        }

        /// <summary>
        /// Reads the Project element; missing fields are read as empty texts.
        /// </summary>
        internal void ReadXml(XmlElement element)
        {
            this.Text = element.GetAttribute(StructureXml.TextAttributeName);
            this.BP0 = ReadValue(element, BP0ElementName);
            this.BP1 = ReadValue(element, BP1ElementName);
            this.BP2 = ReadValue(element, BP2ElementName);
            this.Adr0 = ReadValue(element, Adr0ElementName);
            this.Adr1 = ReadValue(element, Adr1ElementName);
            this.PrNr = ReadValue(element, PrNrElementName);
        }

        /// <summary>
        /// Copies all header fields from <paramref name="source"/>.
        /// </summary>
        internal void CopyFrom(StructureProject source)
        {
            this.Text = source.Text;
            this.BP0 = source.BP0;
            this.BP1 = source.BP1;
            this.BP2 = source.BP2;
            this.Adr0 = source.Adr0;
            this.Adr1 = source.Adr1;
            this.PrNr = source.PrNr;
        }

        private static void AppendValue(XmlDocument document, XmlElement parent, string name, string value)
        {
            XmlElement element = document.CreateElement(name);
            element.InnerText = value;
            parent.AppendChild(element);
        }

        private static string ReadValue(XmlElement parent, string name)
        {
            XmlElement element = StructureXml.GetChildElement(parent, name);
            return element != null ? element.InnerText : string.Empty;
        }
    }
}
