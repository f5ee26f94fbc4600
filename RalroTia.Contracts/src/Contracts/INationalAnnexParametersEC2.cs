/*
 * EC2 national annex factors: each is a settable double except the RailMinLengthFromColumnFace
 * flag, plus a read-only HasChanges. Clone is redeclared with new so it returns this type rather
 * than the base.
 */
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface INationalAnnexParametersEC2 : INationalAnnexParameters
    {

        double BetaCornerColumn { get; set; }

        double BetaEdgeColumn { get; set; }

        double BetaInternalColumn { get; set; }

        double CrdCFactor { get; set; }

        double VMinFactor { get; set; }

        double K1Factor { get; set; }

        double VRdMaxFactor { get; set; }

        double FactorOfDistance { get; set; }

        double KmaxVRdcFactor { get; set; }

        bool RailMinLengthFromColumnFace { get; set; }

        bool HasChanges { get; }

        new INationalAnnexParametersEC2 Clone();
    }
}
