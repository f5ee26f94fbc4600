/*
 * Builds the drawing geometry of a coordinate-system symbol for a slab plan: an x and a y axis
 * with arrowheads and labels, plus a curved moment arrow at each axis tip labelled M with index x
 * or y. Each part is first drawn around the local origin by rotating and translating Vector2D
 * points in place. The whole symbol is then shifted to sit left of the lower-left corner of the
 * slab contour's bounding box. Create reads the slab contour only at its end, and each call builds
 * a new geometry.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System.Linq;


namespace RalroTia.Geometry
{
	internal class CoordinateSystemStrategy
	{
		private ISlabPlanGeometry m_Slab;
		private IGeometryModel m_model;

		private double m_axxislength;
		private double m_distanceText;
		private double m_arrowlength;
		private double m_MomentRadius;
		private double m_MomentAngle;
		private double m_MomentTextdeltaAngle;



		public CoordinateSystemStrategy(IGeometryModel model, ISlabPlanGeometry slab)
		{
			m_Slab = slab;
			m_model = model;

			// All sizes derive from the axis length. With 500, the text gap and the arrow barbs
			// are 50 and the moment arc radius is 200; the arc spans 60 and its label sits a
			// further 2 along it.
			m_axxislength = 500;
			m_distanceText = m_axxislength / 10;
			m_arrowlength = m_axxislength / 10;
			m_MomentRadius = .4 * m_axxislength;
			m_MomentAngle = 60;
			m_MomentTextdeltaAngle = 2;
		}

		public ICoordinateSystemGeometry Create()
		{
			CoordinateSystemGeometry geom = new CoordinateSystemGeometry();

			#region XAxxis
			{
				AxxisGeometry axeGeom = geom.XAxxis as AxxisGeometry;
				Polyline pLine = new Polyline();
				pLine.Points.Add(new Vector2D());
				pLine.Points.Add(new Vector2D(m_axxislength, 0));
				axeGeom.Lines.Add(pLine);

				pLine = new Polyline();

				// The arrowhead is two barbs of length m_arrowlength, turned by -45 and 45 about
				// the tip and then moved with the tip to the axis end.
				Vector2D pt1 = new Vector2D(-m_arrowlength, 0), pt2 = new Vector2D(), pt3 = new Vector2D(-m_arrowlength, 0);
				pt1.Rotate(-45);
				pt3.Rotate(45);
				pt1.Translate(m_axxislength, 0);
				pt2.Translate(m_axxislength, 0);
				pt3.Translate(m_axxislength, 0);
				pLine.Points.Add(pt1);
				pLine.Points.Add(pt2);
				pLine.Points.Add(pt3);

				axeGeom.Lines.Add(pLine);
				axeGeom.Text = "x";
				axeGeom.TestInsertPoint = new Vector2D(m_axxislength + m_distanceText, 0);
			}
			#endregion
			#region Mx
			{
				AxxisMomentGeometry mGeom = geom.Mx as AxxisMomentGeometry;
				Polyline pLine = new Polyline();
				int count = 4;
				double da = m_MomentAngle / (double)count;
				double a_start = 180 - m_MomentAngle / 2;
				// The bound is da, which is 15 here, so 15 points are made at steps of count (4),
				// at angles 150 up to 206 about the local origin.
				for (int i = 0; i < (double)da; i++)
				{
					Vector2D pt = new Vector2D(m_MomentRadius, 0);
					pt.Rotate(a_start);
					pt.Rotate(count * i);
					pLine.Points.Add(pt);
				}
				// endpt is read before the final shift, so the arrow is placed in the arc's local
				// frame and then moves with the arc in the loop below.
				Vector2D endpt = pLine.Points.Last();
				mGeom.Lines.Add(pLine);
				//Arrow
				pLine = new Polyline();
				Vector2D pt1 = new Vector2D(-m_arrowlength, 0), pt2 = new Vector2D(), pt3 = new Vector2D(-m_arrowlength, 0);
				pt1.Rotate(-45);
				pt3.Rotate(45);
				pLine.Points.Add(pt1);
				pLine.Points.Add(pt2);
				pLine.Points.Add(pt3);
				foreach (Vector2D pt in pLine.Points)
				{
					// Turns the barbs by -60 so the arrowhead follows the end of the arc, then
					// puts its tip on endpt.
					pt.Rotate(-(90 - m_MomentAngle / 2));
					pt.Translate(endpt.X, endpt.Y);
				}
				// The label point is not in Lines, so it is shifted on its own: angle 150+60+2 =
				// 212 at radius 200, then moved 500 along x.
				mGeom.TestInsertPoint = new Vector2D(m_MomentRadius, 0);
				mGeom.TestInsertPoint.Rotate(a_start + m_MomentAngle + m_MomentTextdeltaAngle);
				mGeom.TestInsertPoint.Translate(m_axxislength, 0);

				mGeom.Text = "M";
				mGeom.IndexText = "x";

				mGeom.Lines.Add(pLine);
				// Centres the arc and its arrow on the x-axis tip.
				foreach (IPolyline pL in mGeom.Lines)
				{
					foreach (Vector2D pt in pL.Points)
					{
						pt.Translate(m_axxislength, 0);
					}
				}

			}
			#endregion

			#region YAxxis
			{
				AxxisGeometry axeGeom = geom.YAxxis as AxxisGeometry;
				Polyline pLine = new Polyline();
				pLine.Points.Add(new Vector2D());
				pLine.Points.Add(new Vector2D(m_axxislength, 0));
				axeGeom.Lines.Add(pLine);

				pLine = new Polyline();

				Vector2D pt1 = new Vector2D(-m_arrowlength, 0), pt2 = new Vector2D(), pt3 = new Vector2D(-m_arrowlength, 0);
				pt1.Rotate(-45);
				pt3.Rotate(45);
				pt1.Translate(m_axxislength, 0);
				pt2.Translate(m_axxislength, 0);
				pt3.Translate(m_axxislength, 0);
				pLine.Points.Add(pt1);
				pLine.Points.Add(pt2);
				pLine.Points.Add(pt3);

				axeGeom.Lines.Add(pLine);
				// The y axis is built like the x axis and then every point is turned by 90 about
				// the origin; the label point is turned separately below.
				foreach (IPolyline pL in axeGeom.Lines)
				{
					foreach (Vector2D pt in pL.Points)
					{
						pt.Rotate(90);
					}
				}
				axeGeom.Text = "y";
				axeGeom.TestInsertPoint = new Vector2D(m_axxislength + m_distanceText, 0);
				axeGeom.TestInsertPoint.Rotate(90);
			}
			#endregion
			#region My
			{
				AxxisMomentGeometry mGeom = geom.My as AxxisMomentGeometry;
				Polyline pLine = new Polyline();
				int count = 4;
				double da = m_MomentAngle / (double)count;
				double a_start = 180 - m_MomentAngle / 2;
				for (int i = 0; i < (double)da; i++)
				{
					Vector2D pt = new Vector2D(m_MomentRadius, 0);
					pt.Rotate(a_start);
					pt.Rotate(count * i);
					pLine.Points.Add(pt);
				}
				Vector2D endpt = pLine.Points.Last();
				mGeom.Lines.Add(pLine);
				//Arrow
				pLine = new Polyline();
				Vector2D pt1 = new Vector2D(-m_arrowlength, 0), pt2 = new Vector2D(), pt3 = new Vector2D(-m_arrowlength, 0);
				pt1.Rotate(-45);
				pt3.Rotate(45);
				pLine.Points.Add(pt1);
				pLine.Points.Add(pt2);
				pLine.Points.Add(pt3);
				foreach (Vector2D pt in pLine.Points)
				{
					pt.Rotate(-(90 - m_MomentAngle / 2));
					pt.Translate(endpt.X, endpt.Y);
				}
				mGeom.TestInsertPoint = new Vector2D(m_MomentRadius, 0);
				mGeom.TestInsertPoint.Rotate(a_start + m_MomentAngle + m_MomentTextdeltaAngle);
				mGeom.TestInsertPoint.Translate(m_axxislength, 0);

				mGeom.Text = "M";
				mGeom.IndexText = "y";
				// Order matters here: points are first shifted to the x-axis tip and then turned
				// by 90, which carries the moment arrow to the y-axis tip.
				mGeom.TestInsertPoint.Rotate(90);
				mGeom.Lines.Add(pLine);
				foreach (IPolyline pL in mGeom.Lines)
				{
					foreach (Vector2D pt in pL.Points)
					{
						pt.Translate(m_axxislength, 0);
						pt.Rotate(90);
					}
				}

			}
			#endregion

			// Takes the smallest X and smallest Y of the contour points; an empty contour makes
			// Min throw InvalidOperationException.
			Vector2D orginPt = new Vector2D(m_Slab.Contour.Points.Min(n => n.X), m_Slab.Contour.Points.Min(n => n.Y));

			// With the defaults, dx is minX - 650, which leaves room for the x axis and its label
			// left of the slab; the symbol's origin sits at the contour's lowest Y.
			double dx = orginPt.X - (m_axxislength + 3 * m_distanceText);
			double dy = orginPt.Y;
			geom.Translate(dx, dy);
			return geom;
		}

	}
}
