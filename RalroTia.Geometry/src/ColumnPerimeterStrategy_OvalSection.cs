/*
 * Sets u0 values for an oval column: L1_u0, a length capped by max − min, 3·min and 1.5·dm, and
 * Angle_u0 in degrees of a circle of diameter min; the model must implement IColumnOvalModel.
 */
using RalroTia.Contracts;
using System;

namespace RalroTia.Geometry
{

  internal class GeometryModelStrategy_OvalCorner_u0 : GeometryModelStrategy_Base_u0
  {
    public GeometryModelStrategy_OvalCorner_u0()
        : base() { }

    public override void SetPerimeterValues_u0(IPosition position, ColumnBaseModel model)
    {
      var ovalModel = model as IColumnOvalModel;
      double max = Math.Max(ovalModel.x, ovalModel.y);
      double min = Math.Min(ovalModel.x,  ovalModel.y);
      // x 600, y 300 and dm 200 give min(300, min(900, 300)) = 300.
      ovalModel.L1_u0 = Math.Min( max - min , Math.Min(3 * min, 1.5 * model.dm));
      double m1 = Math.Min((Math.PI / 4) * min, 1.5 * model.dm);
      // m1 = min(235.6, 300) = 235.6, so the angle is 360·(117.8 + 235.6)/942.5 = 135°.
      ovalModel.Angle_u0 = 360 * ((Math.PI / 8) * min + m1) / (Math.PI * min);
    }
  }

  internal class GeometryModelStrategy_OvalEdge_u0 : GeometryModelStrategy_Base_u0
  {
    public GeometryModelStrategy_OvalEdge_u0()
      : base() { }
    public override void SetPerimeterValues_u0(IPosition position, ColumnBaseModel model)
    {
      var ovalModel = model as IColumnOvalModel;
      double max = Math.Max(ovalModel.x, ovalModel.y);
      double min = Math.Min(ovalModel.x, ovalModel.y);
      ovalModel.L1_u0 = Math.Min(max - min, Math.Min(3 * min, 1.5 * model.dm));
      double m1 = Math.Min((Math.PI / 4) * min, 1.5 * model.dm);
      // Same values as the corner strategy.
      ovalModel.Angle_u0 = 360 * ((Math.PI / 8) * min + m1) / (Math.PI * min);
    }
  }

}
