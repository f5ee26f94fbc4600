/*
 * Sets x1_u0 and y1_u0 of a rectangular column by position, each a length along one side capped at
 * 1.5·dm, with the long side also capped by a multiple of the short side.
 */
using System;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{

  internal class GeometryModelStrategy_RectangularCorner_u0 : GeometryModelStrategy_Base_u0
  {
    public GeometryModelStrategy_RectangularCorner_u0()
      : base() { }

    public override void SetPerimeterValues_u0(IPosition position, ColumnBaseModel model)
    {
      var rectangularModel = model as ColumnRectangleModel;
      var x = rectangularModel.x;
      var y = rectangularModel.y;
      // A square (x == y) takes the else branch; both branches cap the long side at min(max,
      // 4·min, 1.5·dm) and the short side at min(min, 1.5·dm), so x 600, y 300, dm 200 give 300
      // and 300.
      if (x >= y)
      {
        var max = x; 
        var min = y;
        double x1 = Math.Min(Math.Min(max, 4 * min), 1.5 * model.dm);
        double y1 = Math.Min(min, 1.5 * model.dm);
       
        rectangularModel.x1_u0 = x1;
        rectangularModel.y1_u0 = y1;
      }
      else
      {
        var max = y;
        var min = x;
        double y1 = Math.Min(Math.Min(max, 4 * min), 1.5 * model.dm);
        double x1 = Math.Min(min, 1.5 * model.dm);
        
        rectangularModel.y1_u0 = y1;
        rectangularModel.x1_u0 = x1;
      }
    }
  }

  internal class GeometryModelStrategy_RectangularEdge_u0 : GeometryModelStrategy_Base_u0
  {
    public GeometryModelStrategy_RectangularEdge_u0()
      : base() { }

    public override void SetPerimeterValues_u0(IPosition position, ColumnBaseModel model)
    {
      var rectangularModel = model as ColumnRectangleModel;
      // EdgeY is checked first and only x1_u0 is written; with both edges set the EdgeX branch
      // never runs, and y1_u0 keeps whatever value it had.
      if (model.EdgeY != null)
      {
        if (rectangularModel.x > rectangularModel.y)
        {
          var max = rectangularModel.x;
          var min = rectangularModel.y;
          double x1 = Math.Min(Math.Min(max, 4 * min), 1.5 * model.dm);
          
          rectangularModel.x1_u0 = x1;
          
        }
        else
        {
          
          // When x is not longer than y, x1_u0 is just x capped at 1.5·dm.
          var y1 = Math.Min(rectangularModel.x, 1.5 * model.dm);
          rectangularModel.x1_u0 = y1;
          
        }
      }
      else if (model.EdgeX != null)
      {

        if (rectangularModel.y > rectangularModel.x)
        {
          var max = rectangularModel.y;
          var min = rectangularModel.x;
          double y1 = Math.Min(Math.Min(max, 4 * min), 1.5 * model.dm);
         
          rectangularModel.y1_u0 = y1;
        }
        else
        {
          var x1 = Math.Min(rectangularModel.y, 1.5 * model.dm);
          rectangularModel.y1_u0 = x1;
          
        }
      }
    }
  }

  internal class GeometryModelStrategy_RectangularReentrantCorner_u0 : GeometryModelStrategy_Base_u0
  {
    public GeometryModelStrategy_RectangularReentrantCorner_u0()
        : base() { }


    public override void SetPerimeterValues_u0(IPosition position, ColumnBaseModel model)
    {
      // Needs both edges; otherwise the model is left unchanged.
      if (model?.EdgeX == null || model?.EdgeY == null)
        return;

      var rectangularModel = model as IColumnRectangleModel;

      double max, min, r1, r2;

      // r1 and max go with the longer dimension, r2 and min with the shorter; a tie counts y as
      // longer.
      if (rectangularModel.x > rectangularModel.y)
      {
        r1 = model.EdgeY.r;
        r2 = model.EdgeX.r;
        max = rectangularModel.x;
        min = rectangularModel.y;
      }
      else
      {
        r1 = model.EdgeX.r;
        r2 = model.EdgeY.r;
        max = rectangularModel.y;
        min = rectangularModel.x;
      }

      double xOrY1;
      double minMin;

      if (r1 >= 0 && r2 >= 0)
      {
        xOrY1 = Math.Min(Math.Min(max, 4 * min), 1.5 * model.dm);
        minMin = Math.Min(min, 1.5 * model.dm);
      }
      else
      if (r1 >= 0 && r2 < 0)
      {
        xOrY1 = Math.Min(Math.Min(max, 4 * min), 1.5 * model.dm);

        // A negative r2 shortens the short side, clamped at 0.
        minMin = Math.Max(0, Math.Min(min + r2, 1.5 * model.dm));
      }
      else
      {
        // A negative r1 shortens the long side and tightens the 4·min cap to 2·min, clamped at 0;
        // x 600, y 300, dm 400, r1 −100, r2 −50 give 500 and 250.
        xOrY1 = Math.Max(0,Math.Min(Math.Min(max + r1, 2 * min), 1.5 * model.dm));
        minMin = Math.Max(0, Math.Min(min + Math.Min(r2, 0), 1.5 * model.dm));
      }

      // Maps the long and short results back onto x1_u0 and y1_u0 with the same test as above.
      if (rectangularModel.x > rectangularModel.y)
      {
        rectangularModel.x1_u0 = xOrY1;
        rectangularModel.y1_u0 = minMin;
      }
      else
      {
        rectangularModel.x1_u0 = minMin;
        rectangularModel.y1_u0 = xOrY1;
      }


    }

  }
}
