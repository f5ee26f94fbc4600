/*
 * Inputs shared by the rectangular matrix providers: arrangement type, horizontal and vertical
 * column lengths, static height and anchor diameter.
 */
using RalroTia.Contracts;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    public class InternalRectangularMatrixParameter
    {
        public EArrangementType ArrangementType { get; set; }

        public double ColumnLengthHorizontal { get; set; }

        public double ColumnLengthVertical { get; set; }

        public double StaticHeight { get; set; }

        public int DiameterAnchor { get; set; }
    }
}
