/*
 * Holds arrangement data that strategies read and write: the geometry and arrangement type fixed
 * at construction, plus settable spacing values. The matrix variant adds a matrix, counts and
 * distance limits.
 */
using RalroTia.Contracts;

namespace RalroTia.Calculation.EC2
{
  internal class EC2ArrangementModel : IEC2ArrangementModel
  {
    /// <summary>
    /// sr0 and sr are read by InsertSupplementaryRailsStrategy to build the anchor distance list of
    /// inserted rails.
    /// </summary>
    public double sr0 { get; set; }
    public double sr { get; set; }
    public double dA { get; set; }
    public EArrangementType ArrangementType { get; private set; }
    public IGeometryModel GeometryModel { get; private set; }

    public EC2ArrangementModel(IGeometryModel geometryModel, EArrangementType arrangementType)
    {
      GeometryModel = geometryModel;
      ArrangementType = arrangementType;
    }
  }

  internal class EC2MatrixArrangementModel : EC2ArrangementModel, IEC2MatrixArrangementModel
  {

    public int[,] OrthoMatrix { get; set; }
    /// <summary>
    /// Both counts start at -1 until a caller assigns them.
    /// </summary>
    public int firstAnchorWithSecondaryRail { get; set; } = -1;
    public int MinimumNumberOfSecondaryRails { get; set; } = -1;
    public double maxAllowAnchorDistanceUpToThridAnchor { get; set; }
    public double maxAllowAnchorDistanceOverThridAnchor { get; set; }

    public EC2MatrixArrangementModel(IGeometryModel geometryModel, EArrangementType arrangementType) : base(geometryModel, arrangementType)
    {
    }

    public double[] AnchorDistancesToColumn { get; set; }
  }
}
