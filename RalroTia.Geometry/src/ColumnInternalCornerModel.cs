using System;
using System.Drawing;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Wall corner: two legs of thickness Wallthickness, each LengthOfInfluence long, set in a
    /// square of that side. The reduced lengths start at the full one.
    /// </summary>
    [Serializable]
    public class ColumnInternalCornerModel : ColumnBaseModel, IColumnInternalCornerModel
    {
        public ColumnInternalCornerModel(double wallthickness, double lengthOfInfluence)
        {
            Wallthickness = wallthickness;
            LengthOfInfluence = lengthOfInfluence;
            ReducedLengthOfInfluence = lengthOfInfluence;
            ReducedLengthOfInfluence_u0 = lengthOfInfluence;
        }

        public override EColumnShape ColumnType => EColumnShape.Rectangular;

        public override RectangleF ColumnBounds => new RectangleF((float)(-LengthOfInfluence / 2), (float)(-LengthOfInfluence / 2), (float)LengthOfInfluence, (float)LengthOfInfluence);

        public double LengthOfInfluence { get; private set; }

        public double Wallthickness { get; private set; }

        public double ReducedLengthOfInfluence { get; set; }

        public double ReducedLengthOfInfluence_u0 { get; set; }
    }
}
