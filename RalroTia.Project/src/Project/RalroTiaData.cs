/*
 * Holds a structure's data together with two national-annex parameter sets, one for EC2 and one
 * for AS3600, and carries them through the base class's XML read and write. The constructor
 * assigns GetNationalAnnexXml to AppendXMLString, which serializes both sets into AnnexEc2 and
 * AnnexAs3600 elements. It assigns ReadNationalAnnexXml to ReadAppendXMLString, which finds those
 * elements under the document root and deserializes them back into the properties.
 */
using System.ComponentModel;
using System.Xml;
using FentaVan.Extensions;
using SellaVia.Data;
using RalroTia.Contracts;
using System.Xml.Serialization;

namespace RalroTia.Project
{
    public class RalroTiaData : StructureData, IXmlProvider
    {
        #region private members

        /// <summary>
        /// Both sets start as new default instances, so a document without annex elements leaves
        /// these defaults in place.
        /// </summary>
        private INationalAnnexParametersEC2 m_nationalAnnexParametersEc2 = new NationalAnnexParametersEC2();
        private INationalAnnexParametersAs3600 m_nationalAnnexParametersAs3600 = new NationalAnnexParametersAs3600();
        private static readonly PropertyChangedEventArgs m_nationalAnnexParametersEc2Args = EventExtensions.CreatePropertyChangedArgs<RalroTiaData>(o => o.NationalAnnexParametersEc2);
        private static readonly PropertyChangedEventArgs m_nationalAnnexParametersAs3600Args = EventExtensions.CreatePropertyChangedArgs<RalroTiaData>(o => o.NationalAnnexParametersAs3600);

        #endregion private members

        public RalroTiaData()
            : base(typeof(RalroTiaData).Assembly, string.Empty)
        {
	        this.ReadAppendXMLString = this.ReadNationalAnnexXml;
			this.AppendXMLString = this.GetNationalAnnexXml;
        }

        public INationalAnnexParametersEC2 NationalAnnexParametersEc2
        {
            get { return this.m_nationalAnnexParametersEc2; }
            // Replacement is by reference, and a change is raised only when a different object is
            // assigned; edits inside the same object raise nothing here.
            set
            {
                if (this.m_nationalAnnexParametersEc2 != value)
                {
                    this.m_nationalAnnexParametersEc2 = value;
                    this.OnPropertyChanged(m_nationalAnnexParametersEc2Args.PropertyName);
                }
            }
        }

        public INationalAnnexParametersAs3600 NationalAnnexParametersAs3600
        {
	        get { return this.m_nationalAnnexParametersAs3600; }
	        set
	        {
		        if (this.m_nationalAnnexParametersAs3600 != value)
		        {
			        this.m_nationalAnnexParametersAs3600 = value;
			        this.OnPropertyChanged(m_nationalAnnexParametersAs3600Args.PropertyName);
		        }
	        }
        }

	    /// <summary>
	    /// An explicit interface member that forwards to the base's GetXML; it is reachable only
	    /// through an IXmlProvider reference.
	    /// </summary>
	    string IXmlProvider.GetXml()
        {
            return this.GetXML();
        }

        /// <summary>
        /// Lets code inside this assembly call the base class's OnAddNewElement with the same
        /// arguments.
        /// </summary>
        internal void OnAddNewElement(StructureElement element, bool doSelect)
        {
            base.OnAddNewElement(element, doSelect);
        }

        private string GetNationalAnnexXml()
        {
	        // An empty namespace set and an omitted declaration keep each fragment free of xmlns
	        // attributes and an XML header, so it can sit inside a wrapper element.
	        var namespaces = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });
			var settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true };
	        // These casts require the properties to hold the concrete NationalAnnexParametersEC2
	        // and NationalAnnexParametersAs3600 classes; any other implementation throws
	        // InvalidCastException.
	        var nationalAnnexParametersEc2 = XmlSerializer<NationalAnnexParametersEC2>.Serialize((NationalAnnexParametersEC2)this.NationalAnnexParametersEc2, namespaces, settings);
			var nationalAnnexParametersAs3600 = XmlSerializer<NationalAnnexParametersAs3600>.Serialize((NationalAnnexParametersAs3600)this.NationalAnnexParametersAs3600, namespaces, settings);

			// The two wrapped fragments are concatenated with no shared root, giving
			// <AnnexEc2>…</AnnexEc2><AnnexAs3600>…</AnnexAs3600>.
			var result =
                string.Format("<{0}>{1}</{0}>", "AnnexEc2", nationalAnnexParametersEc2)+
                string.Format("<{0}>{1}</{0}>", "AnnexAs3600", nationalAnnexParametersAs3600);
            return result;
        }

        private void ReadNationalAnnexXml(XmlDocument document)
        {
            // A bare name in SelectSingleNode matches only a direct child of the root element; a
            // missing node or a null deserialization result keeps the current parameters.
            var ec2Node = document.DocumentElement.SelectSingleNode("AnnexEc2");
            if (ec2Node != null)
            {
                var annexParameters = XmlSerializer<NationalAnnexParametersEC2>.Deserialize(ec2Node.InnerXml);
                if (annexParameters != null)
                {
                    this.NationalAnnexParametersEc2 = annexParameters;
                }
            }
            var as3600Node = document.DocumentElement.SelectSingleNode("AnnexAs3600");
            if (as3600Node != null)
            {
	            var annexParameters = XmlSerializer<NationalAnnexParametersAs3600>.Deserialize(as3600Node.InnerXml);
	            if (annexParameters != null)
	            {
		            this.NationalAnnexParametersAs3600 = annexParameters;
	            }
            }
        }
    }
}
