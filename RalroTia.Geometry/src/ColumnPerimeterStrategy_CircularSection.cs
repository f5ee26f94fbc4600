/*
 * Sets the u0 angle of a circular column by its position (corner, edge, reentrant corner), giving
 * a length as a share of the circumference π·d in degrees; the model must implement
 * IColumnCircleModel.
 */
using RalroTia.Contracts;

namespace RalroTia.Geometry
{

  internal class GeometryModelStrategy_CircularCorner_u0 : GeometryModelStrategy_Base_u0
  {
    public GeometryModelStrategy_CircularCorner_u0()
      : base() { }
    public override void SetPerimeterValues_u0(IPosition position, ColumnBaseModel model)
    {
      var circularModel = model as IColumnCircleModel;
      
      // m1 caps a quarter of the circumference at 1.5·dm; d 400 and dm 200 give min(314.2, 300) =
      // 300 and an angle of 360·600/1256.6 ≈ 171.9°.
      double m1 = System.Math.Min((System.Math.PI / 4) * circularModel.d, 1.5 * model.dm);
      circularModel.Angle_u0 = 360 * (2 * m1) / (System.Math.PI * circularModel.d);
    }
  }

  internal class GeometryModelStrategy_CircularEdge_u0 : GeometryModelStrategy_Base_u0
  {
    public GeometryModelStrategy_CircularEdge_u0()
      : base() { }

    public override void SetPerimeterValues_u0(IPosition position, ColumnBaseModel model)
    {
      var circularModel = model as IColumnCircleModel;
      

      double m1 = System.Math.Min((System.Math.PI / 4) * circularModel.d, 1.5 * model.dm);
      // Adds a quarter circumference; with the same numbers (314.2 + 600)/1256.6·360 ≈ 261.9°.
      circularModel.Angle_u0 = 360 * ((System.Math.PI / 4) * circularModel.d + 2 * m1) / (System.Math.PI * circularModel.d);
    }
  }

  internal class GeometryModelStrategy_CircularReentrantCorner_u0 : GeometryModelStrategy_Base_u0
  {
    public GeometryModelStrategy_CircularReentrantCorner_u0()
      : base() { }

    public override void SetPerimeterValues_u0(IPosition position, ColumnBaseModel model)
    {
      var circularModel = model as IColumnCircleModel;
      double m1 = System.Math.Min((System.Math.PI / 4) * circularModel.d, 1.5 * model.dm);
      // Adds half the circumference: (628.3 + 600)/1256.6·360 ≈ 351.9°.
      circularModel.Angle_u0 = 360 * (((System.Math.PI / 2) * circularModel.d) + 2 * m1) / (System.Math.PI * circularModel.d);
    }
  }
}
