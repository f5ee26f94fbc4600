/*
 * Builds the plan outline of a rectangular slab around a column centred at the origin.
 * CreateGeometry first sets the four edge distances, then joins the sides bottom, right, top and
 * left into one polygon running counter-clockwise, and finally asks SetEdgeLine for a polyline
 * along the free edges. A side facing a free edge is drawn straight; any other side is a jagged
 * cut line whose inner points are pushed outward by random amounts, so the contour differs between
 * calls. The side builders read the edge-distance fields, so they give meaningful points only
 * after CreateGeometry has set them.
 */
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
  internal class SlabRectangleStrategy : SlabBaseStrategy
  {
    /// <summary>
    /// Distance from each column face to the slab border on that side, either a free edge's r or
    /// the m_dm_x_6 default; written by CreateGeometry.
    /// </summary>
    protected double edgeDistanceLeft;
    protected double edgeDistanceRight;
    protected double edgeDistanceTop;
    protected double edgeDistanceBottom;
    public SlabRectangleStrategy(IGeometryModel geometryModel)
      : base(geometryModel)
    {
    }

    protected override ISlabPlanGeometry CreateGeometry()
    {
      var geometry = new SlabPlanGeometry();

      // A free edge replaces the default extent m_dm_x_6 on the side it faces, so each distance is
      // measured from the column face. EdgeY with Direction Negative sits on the left side and EdgeX
      // with Direction Positive sits on the top.
      edgeDistanceLeft = m_GeometryModel.EdgeY != null && m_GeometryModel.EdgeY.Direction == EMathDirection.Negative ? m_GeometryModel.EdgeY.r : m_dm_x_6;
      edgeDistanceRight = m_GeometryModel.EdgeY != null && m_GeometryModel.EdgeY.Direction == EMathDirection.Positive ? m_GeometryModel.EdgeY.r : m_dm_x_6;
      edgeDistanceTop = m_GeometryModel.EdgeX != null && m_GeometryModel.EdgeX.Direction == EMathDirection.Positive ? m_GeometryModel.EdgeX.r : m_dm_x_6;
      edgeDistanceBottom = m_GeometryModel.EdgeX != null && m_GeometryModel.EdgeX.Direction == EMathDirection.Negative ? m_GeometryModel.EdgeX.r : m_dm_x_6;

      var polygon = new Polygon();

      // Each side leaves out the corner its neighbour already supplies, so each corner appears
      // once, except that a jagged left side ends on the bottom-left corner the bottom side starts
      // with.
      IEnumerable<Vector2D> edgePoints = getEdgePointsBottom();
      edgePoints = edgePoints.Concat(getEdgePointsRight());
      edgePoints = edgePoints.Concat(getEdgePointsTop());
      edgePoints = edgePoints.Concat(getEdgePointsLeft());
      polygon.Points.AddRange(edgePoints.ToList());

      geometry.Contour = polygon;
      // Edges is null when the model has no free edge.
      geometry.Edges = SetEdgeLine();
      return geometry;
    }

    protected List<Vector2D> getEdgePointsBottom()
    {
      // y is the bottom border; a free bottom edge (EdgeX Negative) gives a straight side from the
      // bottom-left to the bottom-right corner.
      double y = -edgeDistanceBottom - m_GeometryModel.ColumnBounds.Height / 2f;
      if (m_GeometryModel.EdgeX != null && m_GeometryModel.EdgeX.Direction == EMathDirection.Negative)
      {
        return new List<Vector2D>()
        {
          new Vector2D(-edgeDistanceLeft - m_GeometryModel.ColumnBounds.Width / 2, y),
          new Vector2D(edgeDistanceRight + m_GeometryModel.ColumnBounds.Width / 2, y)
        };
      }
      else
      {
        double bloechengesamtlaenge = edgeDistanceLeft + m_GeometryModel.ColumnBounds.Width + edgeDistanceRight;
        // The side is split into n = (int)(length / _slicesLength) equal steps; length 1600 and
        // slice length 500 give n 3, step 533.3 and two inner points. With n 0 or 1 there are no
        // inner points, and n 0 makes the double step infinite without throwing.
        int anzahlbloecke = (int)(bloechengesamtlaenge / _slicesLength);
        var ZufallsGenerator = new System.Random();
        double bloechenAbstand = bloechengesamtlaenge / anzahlbloecke;
        var tmpPoints = new List<Vector2D>();
        tmpPoints.Add(new Vector2D(-edgeDistanceLeft - m_GeometryModel.ColumnBounds.Width / 2, y));
        for (int i = 1; i <= anzahlbloecke - 1; i++)
        {
          var vorher = tmpPoints[i - 1];
          var newPoint = new Vector2D();
          newPoint.X = vorher.X + bloechenAbstand;
          // Random.Next excludes its upper bound, so each inner point drops below y by _minHeight
          // up to _maxHeight − 1, while X steps evenly from the left corner.
          var randomHeight = ZufallsGenerator.Next(_minHeight, _maxHeight);
          newPoint.Y = y - randomHeight;
          tmpPoints.Add(newPoint);
        }
        // The last point is the bottom-right corner, which the right side then skips.
        tmpPoints.Add(new Vector2D(edgeDistanceRight + m_GeometryModel.ColumnBounds.Width / 2, y));
        return tmpPoints;
      }
    }

    protected List<Vector2D> getEdgePointsRight()
    {
      // A free right edge adds nothing: its two corners come from the bottom and top sides.
      if (m_GeometryModel.EdgeY != null && m_GeometryModel.EdgeY.Direction == EMathDirection.Positive)
      {
        return new List<Vector2D>();
      }
      double bloechengesamtlaenge = edgeDistanceBottom + m_GeometryModel.ColumnBounds.Height + edgeDistanceTop;
      int anzahlbloecke = (int)(bloechengesamtlaenge / _slicesLength);

      var ZufallsGenerator = new System.Random();
      double bloechenAbstand = bloechengesamtlaenge / anzahlbloecke;

      var tmpPoints = new List<Vector2D>();
      double x = edgeDistanceRight + m_GeometryModel.ColumnBounds.Width / 2f;
      // The bottom-right start point only anchors the first step and is removed below; inner
      // points step upward and are pushed right by the random offset.
      tmpPoints.Add(new Vector2D(x, -edgeDistanceBottom - m_GeometryModel.ColumnBounds.Height / 2f));

      for (int i = 1; i <= anzahlbloecke - 1; i++)
      {
        var vorher = tmpPoints[i - 1];
        var newPoint = new Vector2D();
        newPoint.Y = vorher.Y + bloechenAbstand;

        var randomHeight = ZufallsGenerator.Next(_minHeight, _maxHeight);
        newPoint.X = x + randomHeight;
        tmpPoints.Add(newPoint);
      }


      tmpPoints.RemoveAt(0);

      return tmpPoints;
    }

    /// <summary>
    /// Mirrors the bottom side, running right to left along the top border with offsets added
    /// upward; a free top edge (EdgeX Positive) yields just the two top corners.
    /// </summary>
    protected List<Vector2D> getEdgePointsTop()
    {
      double y = edgeDistanceTop + m_GeometryModel.ColumnBounds.Height / 2f;
      if (m_GeometryModel.EdgeX != null && m_GeometryModel.EdgeX.Direction == EMathDirection.Positive)
      {
        return new List<Vector2D>()
        {
          new Vector2D(edgeDistanceRight + m_GeometryModel.ColumnBounds.Width / 2f, y),
          new Vector2D(-edgeDistanceLeft - m_GeometryModel.ColumnBounds.Width / 2f, y)
        };
      }
      double bloechengesamtlaenge = edgeDistanceLeft + m_GeometryModel.ColumnBounds.Width + edgeDistanceRight;
      int anzahlbloecke = (int)(bloechengesamtlaenge / _slicesLength);
      var ZufallsGenerator = new System.Random();
      double bloechenAbstand = bloechengesamtlaenge / anzahlbloecke;
      var tmpPoints = new List<Vector2D>();
      tmpPoints.Add(new Vector2D(m_GeometryModel.ColumnBounds.Width / 2 + edgeDistanceRight, y));

      for (int i = 1; i <= anzahlbloecke - 1; i++)
      {
        var vorher = tmpPoints[i - 1];
        var newPoint = new Vector2D();
        newPoint.X = vorher.X - bloechenAbstand;
        var randomHeight = ZufallsGenerator.Next(_minHeight, _maxHeight);
        newPoint.Y = y + randomHeight;
        tmpPoints.Add(newPoint);
      }

      tmpPoints.Add(new Vector2D(-edgeDistanceLeft - m_GeometryModel.ColumnBounds.Width / 2, y));
      return tmpPoints;
    }

    protected List<Vector2D> getEdgePointsLeft()
    {
      // A free left edge adds nothing, since the top side ends at top-left and the bottom side
      // starts at bottom-left.
      if (m_GeometryModel.EdgeY != null && m_GeometryModel.EdgeY.Direction == EMathDirection.Negative)
      {
        return new List<Vector2D>() { };
      }

      double bloechengesamtlaenge = edgeDistanceBottom + m_GeometryModel.ColumnBounds.Height + edgeDistanceTop;
      int anzahlbloecke = (int)(bloechengesamtlaenge / _slicesLength);

      var ZufallsGenerator = new System.Random();
      double bloechenAbstand = bloechengesamtlaenge / anzahlbloecke;

      var tmpPoints = new List<Vector2D>();
      double x = -edgeDistanceLeft - m_GeometryModel.ColumnBounds.Width / 2f;

      // Starts from the top-left corner, removed after the loop; inner points step downward and
      // are pushed left.
      tmpPoints.Add(new Vector2D(x, m_GeometryModel.ColumnBounds.Height / 2d + edgeDistanceTop));
      for (int i = 1; i <= anzahlbloecke - 1; i++)
      {
        var vorher = tmpPoints[i - 1];
        var newPoint = new Vector2D();
        newPoint.Y = vorher.Y - bloechenAbstand;

        var randomHeight = ZufallsGenerator.Next(_minHeight, _maxHeight);
        newPoint.X = x - randomHeight;
        tmpPoints.Add(newPoint);
      }
      tmpPoints.RemoveAt(0);
      // Closes at the bottom-left corner, the same point the bottom side began with.
      tmpPoints.Add(new Vector2D(x, - edgeDistanceBottom - m_GeometryModel.ColumnBounds.Height / 2f));
      return tmpPoints;
    }
    private IPolyline SetEdgeLine()
    {
      // No free edge means no edge line; callers get null.
      if (m_GeometryModel.EdgeX == null && m_GeometryModel.EdgeY == null)
      {
        return null;
      }
      var polyLine = new Polyline();

      // Exactly one free edge gives a straight two-point segment along that side, ordered in the
      // same direction as the contour.
      if ((m_GeometryModel.EdgeX != null && m_GeometryModel.EdgeY == null) || (m_GeometryModel.EdgeX == null && m_GeometryModel.EdgeY != null))
      {
        if (m_GeometryModel.EdgeX != null && m_GeometryModel.EdgeX.Direction == EMathDirection.Positive)
        {
          double y = this.edgeDistanceTop + m_GeometryModel.ColumnBounds.Height / 2;
          polyLine.Points.Add(new Vector2D(this.edgeDistanceRight + m_GeometryModel.ColumnBounds.Width / 2, y));
          polyLine.Points.Add(new Vector2D(-edgeDistanceLeft - m_GeometryModel.ColumnBounds.Width / 2, y));
          return polyLine;
        }
        else if (m_GeometryModel.EdgeX != null && m_GeometryModel.EdgeX.Direction == EMathDirection.Negative)
        {
          double y = -edgeDistanceBottom - m_GeometryModel.ColumnBounds.Height / 2;
          polyLine.Points.Add(new Vector2D(-edgeDistanceLeft - m_GeometryModel.ColumnBounds.Width / 2, y));
          polyLine.Points.Add(new Vector2D(edgeDistanceRight + m_GeometryModel.ColumnBounds.Width / 2, y));
          return polyLine;
        }
        else if (m_GeometryModel.EdgeY != null && m_GeometryModel.EdgeY.Direction == EMathDirection.Negative)
        {
          double x = -edgeDistanceLeft - m_GeometryModel.ColumnBounds.Width / 2;

          polyLine.Points.Add(new Vector2D(x, edgeDistanceTop + m_GeometryModel.ColumnBounds.Height / 2));
          polyLine.Points.Add(new Vector2D(x, -edgeDistanceBottom - m_GeometryModel.ColumnBounds.Height / 2));
          return polyLine;
        }
        else if (m_GeometryModel.EdgeY != null && m_GeometryModel.EdgeY.Direction == EMathDirection.Positive)
        {
          double x = edgeDistanceRight + m_GeometryModel.ColumnBounds.Width / 2;

          polyLine.Points.Add(new Vector2D(x, -edgeDistanceBottom - m_GeometryModel.ColumnBounds.Height / 2));
          polyLine.Points.Add(new Vector2D(x, edgeDistanceTop + m_GeometryModel.ColumnBounds.Height / 2));
          return polyLine;
        }
      }

      // at least 2 helplines:
      if (m_GeometryModel.EdgeX != null && m_GeometryModel.EdgeX.Direction == EMathDirection.Positive)
      {
        double y = edgeDistanceTop + m_GeometryModel.ColumnBounds.Height / 2;
        if (m_GeometryModel.EdgeY != null && m_GeometryModel.EdgeY.Direction == EMathDirection.Positive)
        {
          double x = edgeDistanceRight + m_GeometryModel.ColumnBounds.Width / 2;
          polyLine.Points.Add(new Vector2D(x, -edgeDistanceBottom - m_GeometryModel.ColumnBounds.Height / 2));
        }
        polyLine.Points.Add(new Vector2D(edgeDistanceRight + m_GeometryModel.ColumnBounds.Width / 2, y));
        polyLine.Points.Add(new Vector2D(-edgeDistanceLeft - m_GeometryModel.ColumnBounds.Width / 2, y));
        if (m_GeometryModel.EdgeY != null && m_GeometryModel.EdgeY.Direction == EMathDirection.Negative)
        {
          double x = -edgeDistanceLeft - m_GeometryModel.ColumnBounds.Width / 2;
          polyLine.Points.Add(new Vector2D(x, -edgeDistanceBottom - m_GeometryModel.ColumnBounds.Height / 2));
        }
        return polyLine;
      }
      else
      {
        // Otherwise the bottom side is used, left to right, with the top-left corner before it for
        // a free left edge or the top-right corner after it for a free right edge.
        double y = -edgeDistanceBottom - m_GeometryModel.ColumnBounds.Height / 2;
        if (m_GeometryModel.EdgeY != null && m_GeometryModel.EdgeY.Direction == EMathDirection.Negative)
        {
          double x = -edgeDistanceLeft - m_GeometryModel.ColumnBounds.Width / 2;
          polyLine.Points.Add(new Vector2D(x, edgeDistanceTop + m_GeometryModel.ColumnBounds.Height / 2));
        }
        
        polyLine.Points.Add(new Vector2D(-edgeDistanceLeft - m_GeometryModel.ColumnBounds.Width / 2, y));
        polyLine.Points.Add(new Vector2D(edgeDistanceRight + m_GeometryModel.ColumnBounds.Width / 2, y));
        if (m_GeometryModel.EdgeY != null && m_GeometryModel.EdgeY.Direction == EMathDirection.Positive)
        {
          double x = edgeDistanceRight + m_GeometryModel.ColumnBounds.Width / 2;
          polyLine.Points.Add(new Vector2D(x, edgeDistanceTop + m_GeometryModel.ColumnBounds.Height / 2));
        }
        return polyLine;
      }
    }
  }
}
