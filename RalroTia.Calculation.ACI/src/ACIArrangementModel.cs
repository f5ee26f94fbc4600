/*
 * Mutable data holder for a cruciform rail layout: rail counts per axis, first and regular stud
 * spacing, rail spacing per axis, edge offsets and edge anchor limits. The arrangement factory
 * fills it and hands it to the arrangement service, which places the rails.
 */
using RalroTia.Contracts;

namespace RalroTia.Calculation.ACI
{
	internal class ACIArrangementModel : IACIArrangementModel, IAUSArrangementModel, IArrangementModel
	{
		/// <summary>
		/// Type and geometry are fixed at construction; every other value is set afterwards by the
		/// caller.
		/// </summary>
		public ACIArrangementModel(IGeometryModel geometryModel, EArrangementType arrangementType)
		{
			GeometryModel = geometryModel;
			ArrangementType = arrangementType;
		}

		public int nx { get; set; }
		public int ny { get; set; }
		public double sr0 { get; set; }
		public double sr { get; set; }
		public EArrangementType ArrangementType { get; private set; }
		public IGeometryModel GeometryModel { get; private set; }
		public double srX { get; set; }
		public double srY { get; set; }
		public double dA { get; set; }
		public double offsetX { get; set; }
		public double offsetY { get; set; }
		/// <summary>
		/// Stays 0 unless rails may run to the edge and the edge distance is large enough for extra
		/// anchors.
		/// </summary>
		public int maxAnchorCountToEdgeX { get; set; }
		public int maxAnchorCountToEdgeY { get; set; }
		public double MinRaildistanceToEdge { get; set; }
	}
}
