/*
 * Holds one arrangement result and lets XmlSerializer store it as raw XML. Arrangement is left out
 * of serialization, while ArrangementXml turns it into an array of nodes when writing and rebuilds
 * it through XmlFactory when reading. Clone makes a new holder that points at the same arrangement
 * object.
 */
using RalroTia.Contracts;

using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using RalroTia.Contracts;

namespace RalroTia.Project {

	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[XmlRoot("Results")]
	public class PositionResults : global::RalroTia.Contracts.IPositionResults, ICloneable
	{
		#region Fields

		private IArrangement m_arrangement;
		#endregion


		#region Constructor
		public PositionResults()
		{
		}

		[XmlElement("Arrangement")]
		public XmlNode[] ArrangementXml
		{
			get
			{
				return Arrangement == null ? null : XmlFactory.GetXmlValuesAsArray((SellaVia.Data.IDataXMLValues)Arrangement);
			}
			set
			{
				IArrangement arrangement = null;

				// A null or empty node array, or a concatenation that yields null, leaves
				// Arrangement set to null.
				if (value != null && value.Length > 0)
				{
					XmlNode concatenatedXml = XmlFactory.Concat(value);
					if (concatenatedXml != null)
					{
						arrangement = XmlFactory.CreateArrangement(concatenatedXml);
					}
				}

				Arrangement = arrangement;
			}
		}

		[XmlIgnore]
		public IArrangement Arrangement
		{
			get
			{
				return m_arrangement;
			}
			set
			{
				if (m_arrangement != value)
				{
					m_arrangement = value;
				}
			}
		}
		#endregion

		#region ICloneable Member

		object ICloneable.Clone()
		{
			return Clone();
		}

		public PositionResults Clone()
		{
			return new PositionResults { Arrangement = Arrangement };
		}

		#endregion
	}
}
