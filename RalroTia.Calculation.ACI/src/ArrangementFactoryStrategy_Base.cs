/*
 * Base strategy that turns the geometry model into stud rail layouts. The constructor resolves the
 * arrangement service from the container and then runs Init, which derives the maximum rail
 * spacing (2·dm), the maximum stud spacing, the rail height and a fixed clearance. Derived
 * strategies use these fields with the spacing and offset helpers to build minimum, maximum and
 * optimal layouts. StudProperties must be assigned before any helper that reaches MinStudSpacing,
 * because that helper looks up the head diameter by stud size. SetRailPropertiesInArrangement then
 * labels every rail of a finished layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalroTia.Contracts;
using FentaVan.Extensions;
using SellaVia.Math;
using RalroTia.Services;

namespace RalroTia.Calculation.ACI
{
	internal abstract class ArrangementFactoryStrategy_Base
	{
		/// <summary>
		/// MaxValue means no cap, so the first spacing computed in Init comes from 0.75·dm alone.
		/// </summary>
		protected double max_stud_spacing_for_vmax = double.MaxValue;

		public ArrangementFactoryStrategy_Base(IServiceProvider container, IGeometryModel geometryModel)
		{
			m_ServiceProvider = container;
			// With a null container the service stays null.
			m_ArrangementService = m_ServiceProvider?.GetService<IArrangementService>();
			m_GeometryModel = geometryModel;

			// Init reads m_GeometryModel, so the model has to be assigned before this call.
			Init();
		}

		#region Property

		/// <summary>
		/// Called with a candidate layout and its stud spacing, so it must be set before the
		/// optimal search runs.
		/// </summary>
		public Func<IArrangement, double, bool> Check_Arrangement_sufficient { get; set; }

		public List<int> AnchorDiameters { get; set; }

		public Dictionary<int, StudProperties> StudProperties { get; set; }
		#endregion

		#region Field

		protected IGeometryModel m_GeometryModel;
		protected IServiceProvider m_ServiceProvider;
		protected IArrangementService m_ArrangementService;

		protected double maxRailSpacing; // max Schienenspacing
		protected double railHeight; // Schienenhöhe = h - co - cu
		protected double minStudClearance; // den lichten Abstand zwischen den Kopfbolzen muss mindestens 50mm betragen
		protected IPosition m_position;
		protected double max_stud_spacing;
		#endregion

		/// <summary>
		/// Anfangs initialierung.
		/// </summary>
		private void Init()
		{
			maxRailSpacing = Calculate_maxRailSpacing();
			max_stud_spacing = Calculate_max_stud_spacing();
			// Example: h=250, co=30, cu=25 gives a rail height of 195.
			railHeight = (m_GeometryModel.h - m_GeometryModel.co - m_GeometryModel.cu).Round<int>();
			minStudClearance = 50;
		}

		public void SetMax_stud_spacing_for_vmax(double spacing)
		{
			max_stud_spacing_for_vmax = spacing;
			// Init computed max_stud_spacing with the earlier cap, so it must be recomputed here.
			// maxRailSpacing and railHeight are not affected.
			max_stud_spacing = Calculate_max_stud_spacing();
		}

		/// <summary>
		/// Gibt den mindest Abstand zwischen den Kopfbolzen zurück.
		/// </summary>
		/// <param name="dA"></param>
		/// <returns></returns>
		protected double MinStudSpacing(int dA)
		{
			// The dictionary indexer throws KeyNotFoundException for an unknown size. Example:
			// head diameter 20 gives 70.
			return StudProperties[dA].HeadDiameter + minStudClearance;
		}

		#region Calculation

		/// <summary>
		/// Berechnung für max Schienenspacing
		/// </summary>
		/// <returns></returns>
		protected double Calculate_maxRailSpacing()
		{
			// Example: dm=200 allows rails up to 400 apart.
			return 2 * m_GeometryModel.dm;
		}

		protected void SetRailPropertiesInArrangement(IArrangement arrangement, double dA)
		{
			if (arrangement == null)
				return;

			if (arrangement != null)
			{
				double railheight = railHeight;
				// The span between the first two anchors of the first rail is used for every rail.
				// This needs at least one rail with two anchors, because First throws on an empty
				// list.
				var firstrail = arrangement.Rails.First();
				var spanlength = VectorGeo.Distance(firstrail.AnchorPositions[0], firstrail.AnchorPositions[1]);
				foreach (var rail in arrangement.Rails)
				{
					// Beschriftung Schiene
					/*
					 *	dA
					 *	ns
					 *	h
					 *	lr
					 *	ax
					 *	l in Feld
					 *	ax
					 */
					rail.AnchorDiameter = dA;
					rail.AnchorHeight = railheight;
					// Every number is printed without decimals, in the order diameter, anchor
					// count, height, length, then overhang and span values.
					rail.ConstructionCode = $"{dA:0}-{rail.AnchorPositions.Count}-{railheight:0}-{rail.Length:0}/{rail.Overhang_A:0}/{spanlength:0}/{rail.Overhang_A:0}";
					// The reference is built for the Australia region, and it uses the distance
					// between this rail's own first two anchors.
					rail.SystemReference = SystemReference.GetSystemReference_Old(dA.ToString(), rail.AnchorPositions.Count.ToString(), railheight.ToString(), rail.Length.ToString(), ERegion.Australia, m_GeometryModel.sr0_Factor, (rail.AnchorPositions[1] - rail.AnchorPositions[0]).Length).Reference;
				}
			}
		}

		/// <summary>
		///  Offset X des Bolzenabstandes für links und Rechts
		/// </summary>
		/// <returns></returns>
		protected double GetRailOffsetX(int studSize)
		{
			// A non-zero offset arises only for edge or corner columns that have an EdgeY. It
			// equals max(0, MinRaildistanceToEdge − EdgeY.r), so a minimum of 70 with r=40 gives
			// 30. Circular columns also subtract 0.4·radius. All other cases return 0.
			switch (m_GeometryModel.ColumnType)
			{
				case EColumnShape.Rectangular:
					switch (m_GeometryModel.EdgeTypeForArrangement)
					{
						case EColumnLocation.Internal:
							return 0;
						case EColumnLocation.Edge:
						case EColumnLocation.Corner:
							if (m_GeometryModel.EdgeY != null)
								return Math.Max(0, MinRaildistanceToEdge(studSize) - m_GeometryModel.EdgeY.r);
							break;
						case EColumnLocation.ReentrantCorner:
							return 0;
					}
					break;
				case EColumnShape.Circular:
					switch (m_GeometryModel.EdgeTypeForArrangement)
					{
						case EColumnLocation.Internal:
							return 0;
						case EColumnLocation.Edge:
						case EColumnLocation.Corner:
							if (m_GeometryModel.EdgeY != null)
								return Math.Max(0, MinRaildistanceToEdge(studSize) - m_GeometryModel.EdgeY.r - 0.4 * (m_GeometryModel as IColumnCircleModel).Radius);
							break;
						case EColumnLocation.ReentrantCorner:
							return 0;
					}
					break;
			}
			return 0;
		}

		/// <summary>
		///  Offset Y des Bolzenabstandes für oben und unten
		/// </summary>
		/// <returns></returns>
		protected double GetRailOffsetY(int studSize)
		{
			// Mirrors GetRailOffsetX, but tests EdgeX instead of EdgeY.
			switch (m_GeometryModel.ColumnType)
			{
				case EColumnShape.Rectangular:
					switch (m_GeometryModel.EdgeTypeForArrangement)
					{
						case EColumnLocation.Internal:
							return 0;
						case EColumnLocation.Edge:
						case EColumnLocation.Corner:
							if (m_GeometryModel.EdgeX != null)
								return Math.Max(0, MinRaildistanceToEdge(studSize) - m_GeometryModel.EdgeX.r);
							break;
						case EColumnLocation.ReentrantCorner:
							return 0;
					}
					break;
				case EColumnShape.Circular:
					switch (m_GeometryModel.EdgeTypeForArrangement)
					{
						case EColumnLocation.Internal:
							return 0;
						case EColumnLocation.Edge:
						case EColumnLocation.Corner:
							if (m_GeometryModel.EdgeX != null)
								return Math.Max(0, MinRaildistanceToEdge(studSize) - m_GeometryModel.EdgeX.r - 0.4 * (m_GeometryModel as IColumnCircleModel).Radius);
							break;
						case EColumnLocation.ReentrantCorner:
							return 0;
					}
					break;
			}
			return 0;
		}


		protected double MinRaildistanceToEdge(int studSize)
		{
			// Never less than 50, even when the rounded head spacing comes out smaller.
			return Math.Max(50, MinStudSpacing(studSize).RoundUpCommonFactor<int>(5));
		}


		/// <summary>
		/// Berechnung für sr0
		/// </summary>
		/// <returns></returns>
		public double Calculate_sr0()
		{
			// Example: a factor of 0.5 with dm=200 gives sr0=100.
			return m_GeometryModel.sr0_Factor * m_GeometryModel.dm;
		}


		/// <summary>
		/// Berechnung für srX beim uOut gesehen
		/// </summary>
		/// <returns></returns>
		protected double Calculate_srX_uOut()
		{
			// A rectangle uses its x side and a circle uses 1.2·radius; any other geometry gives
			// 0.
			if (m_GeometryModel is IColumnRectangleModel rect)
			{
				return rect.x;
			}
			else if (m_GeometryModel is IColumnCircleModel circle)
			{
				return 1.2 * circle.Radius;
			}
			return 0;
		}

		/// <summary>
		/// Berechnung für srY beim uOut gesehen
		/// </summary>
		/// <returns></returns>
		protected double Calculate_srY_uOut()
		{
			if (m_GeometryModel is IColumnRectangleModel rect)
			{
				return rect.y;
			}
			else if (m_GeometryModel is IColumnCircleModel circle)
			{
				return 1.2 * circle.Radius;
			}
			return 0;
		}

		/// <summary>
		/// Berechnung für sr
		/// </summary>
		/// <returns></returns>
		public double Calculate_max_stud_spacing()
		{
			// Example: dm=200 gives 150 with no vmax cap; dm=800 gives 600, which is capped to
			// 500.
			return Math.Min(
				Math.Min(0.75 * m_GeometryModel.dm, max_stud_spacing_for_vmax).RoundDownCommonFactor<double>(5),
			500);
		}

		#endregion

		#region abstrakte Methoden

		/// <summary>
		/// Berechnung für minimale Anordnung.
		/// </summary>
		/// <param name="stud_count"></param>
		/// <returns></returns>
		public abstract IArrangement CreateMinimumArrangement(int stud_count);

		/// <summary>
		/// Berechnung für maximale Anordnung.
		/// </summary>
		/// <param name="studSize"></param>
		/// <param name="stud_count"></param>
		/// <returns></returns>
		public abstract IArrangement CreateMaximumArrangement(int studSize, int stud_count);

		/// <summary>
		/// Berechnung für eine optimale Anordnnung per studSize.
		/// </summary>
		/// <param name="studSize"></param>
		/// <param name="stud_count"></param>
		/// <returns></returns>
		public abstract IArrangement FindOptimalArrangementPerStudSize(int studSize, int stud_count);
		#endregion
	}
}
