using System;
using System.Drawing;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// End of a wall of thickness Wallthickness, counted over LengthOfInfluence. The reduced values
    /// start at the full ones. The wall lies along Y, or along X when EdgeY is set, as in the plan.
    /// </summary>
    [Serializable]
    public class ColumnWallendModel : ColumnBaseModel, IColumnWallendModel
    {
        public ColumnWallendModel(double wallthickness, double lengthOfInfluence)
        {
            Wallthickness = wallthickness;
            LengthOfInfluence = lengthOfInfluence;
            ReducedWallthickness = wallthickness;
            ReducedLengthOfInfluence = lengthOfInfluence;
            ReducedLengthOfInfluence_u0 = lengthOfInfluence;
        }

        public override EColumnShape ColumnType => EColumnShape.Rectangular;

        public override RectangleF ColumnBounds => EdgeY != null
            ? new RectangleF((float)(-LengthOfInfluence / 2), (float)(-Wallthickness / 2), (float)LengthOfInfluence, (float)Wallthickness)
            : new RectangleF((float)(-Wallthickness / 2), (float)(-LengthOfInfluence / 2), (float)Wallthickness, (float)LengthOfInfluence);

        public double LengthOfInfluence { get; set; }

        public double Wallthickness { get; set; }

        public double ReducedWallthickness { get; set; }

        public double ReducedLengthOfInfluence { get; set; }

        public double ReducedLengthOfInfluence_u0 { get; set; }
    }
}
