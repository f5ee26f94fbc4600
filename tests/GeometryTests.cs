using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.Project;
using RalroTia.Services;
using SellaVia.Math;
using SellaVia.Measurement;
using Xunit;

namespace RalroTia.Tests
{
    /// <summary>
    /// Control perimeters and rail layouts, taken from the services the way the EC2 calculation
    /// takes them. Every position is a 300 (x) × 400 (y) rectangular column under a 250 mm slab
    /// with 30 mm top cover and two 12 mm layers, so d = round(((250 − 30 − 6) + (250 − 30 − 12 − 6)) / 2)
    /// = round((214 + 202) / 2) = 208 and u1 lies at 2d = 416. The blade limits min(4·300, 3d = 624)
    /// leave the column unreduced.
    /// </summary>
    public class GeometryTests
    {
        private const double TwoPiTwoD = 2 * Math.PI * 416; // the four corner arcs of u1

        internal static (ServiceContainer, Position) Column(EColumnLocation location, EColumnEdge edge = EColumnEdge.None, double horizontal = 0, double vertical = 0)
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.UnitedKingdom);
            Position position = ProjectTests.Current(services);
            position.Column.Location = location;
            position.Column.Edge.EdgePosition = edge;
            position.Column.Edge.Horizontal[Linear.mm] = horizontal;
            position.Column.Edge.Vertical[Linear.mm] = vertical;
            var dimensions = (RectangularColumnDimensions)position.Column.Dimensions;
            dimensions.Width[Linear.mm] = 300;
            dimensions.Height[Linear.mm] = 400;
            position.Slab.Thickness.Constant[Linear.mm] = 250;
            position.Slab.TopConcreteCover[Linear.mm] = 30;
            var layers = ((ReinforcementInputLayers)position.Reinforcement.Input).Layers;
            foreach (EReinforcementLayerDirection direction in new[] { EReinforcementLayerDirection.Horizontal, EReinforcementLayerDirection.Vertical })
            {
                ReinforcementLayer layer = layers.AddNew();
                layer.Direction = direction;
                layer.BarDiameter[Linear.mm] = 12;
                layer.Spacing[Linear.mm] = 150;
            }
            return (services, position);
        }

        internal static IGeometryModel Model(ServiceContainer services, Position position)
        {
            return services.GetService<IGeometryService>().CreateGeometryModel(position);
        }

        /// <summary>u1 as CalculationStrategy_Base.Init takes it: the minimum perimeter at 2d.</summary>
        internal static IPerimeter U1(ServiceContainer services, IGeometryModel model)
        {
            return services.GetService<IPerimeterService>().Get_u1(model, 2 * model.dm, true, true);
        }

        /// <summary>min x, max x, min y, max y of the ends of the perimeter's sections.</summary>
        private static double[] Extent(IPerimeter perimeter)
        {
            var ends = perimeter.Sections.SelectMany(s => s is ILineSection l ? new[] { l.StartVector, l.EndVector } : new[] { ((IArcSection)s).StartVector, ((IArcSection)s).EndVector }).ToList();
            return new[] { ends.Min(v => v.X), ends.Max(v => v.X), ends.Min(v => v.Y), ends.Max(v => v.Y) }.Select(v => Math.Round(v, 2)).ToArray();
        }

        [Fact]
        public void InternalColumnU0IsTheColumnOutlineAndU1Lies2dAway()
        {
            (ServiceContainer services, Position position) = Column(EColumnLocation.Internal);
            IGeometryModel model = Model(services, position);

            Assert.Equal(208, model.dm, 6);
            // u0 = 2(300 + 400) = 1400; u1 = 1400 + 2π·416 = 4013.805.
            Assert.Equal(1400, services.GetService<IPerimeterService>().Get_u0(model).length, 6);
            Assert.Equal(1400 + TwoPiTwoD, U1(services, model).length, 6);
            // Rails of which none is a main rail give no outer perimeter.
            IPositionAndDirection secondary = services.GetService<IArrangementService>().Get_PositionAndDirection(new Vector2D(150, 0), new Vector2D(1, 0), EPositionAndDirection.SecondaryRail, 0);
            Assert.Null(services.GetService<IPerimeterService>().Get_uOut_Angular(model, 416, new[] { secondary }));
        }

        /// <summary>
        /// Near the edge u1 runs from the slab edge around the column (EC2 fig. 6.20): the closed
        /// face, two runs of the column side plus the edge distance (Horizontal for Left/Right,
        /// Vertical for Up/Down), and two quarter arcs: Right 400 + 2(300 + 100) + π·416 = 2506.90,
        /// Up 300 + 2(400 + 60) + π·416 = 2526.90. Far from the edge (1000 mm, still under 6d =
        /// 1248) the edge-shaped u1 (400 + 2·1300 + π·416 = 4306.9) is longer than the internal one,
        /// so the edge becomes a 100 mm strip 1150..1250 mm left of the centre, |y| ≤ 200 + 6d =
        /// 1448, and the internal u1 loses the part between the tangents from the centre to the
        /// strip's corner (−1150, ±1448): the face x = −566 (400) and on each left arc (centre
        /// (−150, ±200), R 416) the part up to where the tangent meets it, (−414.10, ±521.41), an
        /// angle of 50.590° = 0.88296 rad: u1 = 4013.805 − 400 − 2·416·0.88296 = 2879.18.
        /// </summary>
        [Theory]
        [InlineData(EColumnEdge.Right, 100, 60, 2506.90, -566, 250, -616, 616)]
        [InlineData(EColumnEdge.Up, 100, 60, 2526.90, -566, 566, -616, 260)]
        [InlineData(EColumnEdge.Left, 1000, 60, 2879.18, -414.10, 566, -616, 616)]
        public void EdgeColumnU1IsCutOnTheSideOfTheSlabEdge(EColumnEdge edge, double horizontal, double vertical, double length, double minX, double maxX, double minY, double maxY)
        {
            (ServiceContainer services, Position position) = Column(EColumnLocation.Edge, edge, horizontal, vertical);

            IPerimeter u1 = U1(services, Model(services, position));

            Assert.Equal(length, u1.length, 2);
            Assert.Equal(new[] { minX, maxX, minY, maxY }, Extent(u1));
        }

        /// <summary>
        /// EC2 6.4.2(3): a 200 × 100 opening centred at (383, 0) has its near corners at (283, ±50);
        /// the tangents y = ±50x/283 cross the face of u1 at x = 150 + 416 = 566 at y = ±100, so
        /// 200 mm of u1 is ineffective: 4013.805 − 200.
        /// </summary>
        [Fact]
        public void OpeningBesideAnInternalColumnTakesThePartBetweenItsTangentsOutOfU1()
        {
            (ServiceContainer services, Position position) = Column(EColumnLocation.Internal);
            RectangularOpening opening = position.Openings.RectangularOpenings.AddNew();
            opening.Center.X[Linear.mm] = 383;
            opening.Center.Y[Linear.mm] = 0;
            opening.Width[Linear.mm] = 200;
            opening.Height[Linear.mm] = 100;

            Assert.Equal(1400 + TwoPiTwoD - 200, U1(services, Model(services, position)).length, 6);
        }

        /// <summary>
        /// A 140 × 145 opening centred at (550, −27.5), grown by the larger cover 30 to x 450..650,
        /// y −130..75, beside a rail along +x from (150, 100) with studs every 150 from 250 to 1150:
        /// its 37 wide strip (y ≥ 81.5) and the Ø20 stud heads (y ≥ 90) clear the opening, only the
        /// stud zone (1.5·20 = 30 beside the studs) reaches it. The last stud lies between the
        /// tangents from the centre to (480, −100) and (480, 45), so the rail stays, as a secondary rail.
        /// </summary>
        [Fact]
        public void RailBesideAnOpeningStaysWhenItsStripAndStudsClearIt()
        {
            (ServiceContainer services, Position position) = Column(EColumnLocation.Internal);
            RectangularOpening opening = position.Openings.RectangularOpenings.AddNew();
            opening.Center.X[Linear.mm] = 550;
            opening.Center.Y[Linear.mm] = -27.5;
            opening.Width[Linear.mm] = 140;
            opening.Height[Linear.mm] = 145;
            IArrangementService service = services.GetService<IArrangementService>();
            IPositionAndDirection rail = service.Get_PositionAndDirection(new Vector2D(150, 100), new Vector2D(1, 0), EPositionAndDirection.MainRail, 0);

            IArrangement arrangement = service.Get_Arrangement(Model(services, position), new[] { rail }, new List<double> { 0, 100, 150, 150, 150, 150, 150, 150 }, null, 20);

            Assert.Equal(EPositionAndDirection.SecondaryRail, Assert.Single(arrangement.Rails).IsTypeOf);
        }

        /// <summary>
        /// The rail model of ArrangementStrategy_Radial/_Cruciform: sr0 = ⌊0.5 d⌋ = 104, sr = ⌊0.75 d⌋ = 156.
        /// </summary>
        private class RailModel : IEC2ArrangementModel
        {
            public RailModel(IGeometryModel model, EArrangementType type) { GeometryModel = model; ArrangementType = type; }
            public IGeometryModel GeometryModel { get; }
            public EArrangementType ArrangementType { get; }
            public double dA => 0;
            public double sr0 => Math.Floor(GeometryModel.sr0_Factor * GeometryModel.dm);
            public double sr => Math.Floor(0.75 * GeometryModel.dm);
        }

        /// <summary>Direction angle → number of rails of that type, the angles rounded to whole degrees.</summary>
        private static Dictionary<int, int> Directions(IEnumerable<IPositionAndDirection> rails, EPositionAndDirection type)
        {
            return rails.Where(r => r.IsTypeOf == type).GroupBy(r => (int)Math.Round(r.Direction.AngleMod360) % 360).OrderBy(g => g.Key).ToDictionary(g => g.Key, g => g.Count());
        }

        private static IList<IPositionAndDirection> Rails(ServiceContainer services, Position position, EArrangementType type)
        {
            return services.GetService<IArrangementService>().Get_PositionAndDirection(new RailModel(Model(services, position), type));
        }

        /// <summary>
        /// Radial 30°: the corner offset c = min(150, 200, 0.75d = 156) = 150 leaves 100 mm of the
        /// 400 face, under 0.75d, so each face has one rail at its middle and each corner the rays
        /// at 30° and 60°: 12 main rails, one every 30°, all starting on the column outline.
        /// Cruciform: x + 2sr0 = 508 takes ⌊507.9 / 312⌋ + 2 = 3 rails on each 300 face and y + 2sr0
        /// = 608 takes max(1, ⌊607.9 / 312⌋) = 1 on each 400 face; the secondary rails beside that
        /// one, at ±(200 + 104) and, as 2√2·156 = 441 > 2d, also 156 further out, run parallel to it.
        /// </summary>
        [Fact]
        public void InternalColumnRailsRunRadiallyOrAlongTwoAxes()
        {
            (ServiceContainer services, Position position) = Column(EColumnLocation.Internal);

            IList<IPositionAndDirection> radial = Rails(services, position, EArrangementType.Radial_30_Degree);
            Assert.Equal(Enumerable.Range(0, 12).ToDictionary(i => 30 * i, i => 1), Directions(radial, EPositionAndDirection.MainRail));
            Assert.All(radial, r => Assert.True(Math.Abs(Math.Abs(r.Position.X) - 150) < 1e-6 && Math.Abs(r.Position.Y) <= 200 + 1e-6 || Math.Abs(Math.Abs(r.Position.Y) - 200) < 1e-6 && Math.Abs(r.Position.X) <= 150 + 1e-6));

            IList<IPositionAndDirection> cruciform = Rails(services, position, EArrangementType.Cruciform);
            Assert.Equal(new Dictionary<int, int> { [0] = 1, [90] = 3, [180] = 1, [270] = 3 }, Directions(cruciform, EPositionAndDirection.MainRail));
            Assert.Equal(new Dictionary<int, int> { [0] = 4, [180] = 4 }, Directions(cruciform, EPositionAndDirection.SecondaryRail));
        }

        /// <summary>
        /// A 200 × 940 column under a 320 slab: d = ((320 − 36) + (320 − 48)) / 2 = 278, sr0 = 139,
        /// and of each long face only y1 = min(4·200, 3d) = 800 counts, 400 from either end.
        /// Cruciform: y + 2sr0 = 1218 takes ⌊1217.9 / 417⌋ = 2 rails on each long face, 406 apart at
        /// y = ±203, both within 400 of an end (|y| ≥ 470 − 400 = 70): main rails.
        /// </summary>
        [Fact]
        public void LongColumnFaceKeepsItsCruciformMainRailsNearItsEnds()
        {
            (ServiceContainer services, Position position) = Column(EColumnLocation.Internal);
            var dimensions = (RectangularColumnDimensions)position.Column.Dimensions;
            dimensions.Width[Linear.mm] = 200;
            dimensions.Height[Linear.mm] = 940;
            position.Slab.Thickness.Constant[Linear.mm] = 320;

            IList<IPositionAndDirection> cruciform = Rails(services, position, EArrangementType.Cruciform);

            Assert.Equal(new double[] { -203, -203, 203, 203 }, cruciform.Where(r => r.IsTypeOf == EPositionAndDirection.MainRail && Math.Round(r.Direction.AngleMod360) % 180 == 0).Select(r => Math.Round(r.Position.Y)).OrderBy(y => y));
        }

        /// <summary>
        /// Corner with the slab edges above (Up, 100 mm away) and left (Left, 6 mm away). u1 (EC2
        /// fig. 6.20) runs from the left edge along the bottom, round the bottom right corner and up
        /// to the top edge: (300 + 6) + (400 + 100) + π/2·416 = 1459.45. Radial 30° rails, with the
        /// corner offset c = 150: the rays at 300° and 330° from the bottom right corner (0, −50)
        /// at 150/cos 30°; down from the bottom face the room 300 − c + 6 − 0.75d is exactly 0, so
        /// one rail at its start (0, −200); right from the right face the room 400 − c + 100 − 156
        /// = 194 is one step, so rails at (150, −50) and (150, 144). None points up or left.
        /// </summary>
        [Fact]
        public void CornerColumnU1IsCutAtBothEdgesAndItsRailsPointAwayFromThem()
        {
            (ServiceContainer services, Position position) = Column(EColumnLocation.Corner, EColumnEdge.UpLeft, 6, 100);

            IPerimeter u1 = U1(services, Model(services, position));
            Assert.Equal(806 + TwoPiTwoD / 4, u1.length, 6);
            Assert.Equal(new double[] { -156, 566, -616, 300 }, Extent(u1));
            IEnumerable<string> rails = Rails(services, position, EArrangementType.Radial_30_Degree).Where(r => r.IsTypeOf == EPositionAndDirection.MainRail)
                .Select(r => FormattableString.Invariant($"{r.Position.X:F1} {r.Position.Y:F1} {Math.Round(r.Direction.AngleMod360) % 360}"));
            Assert.Equal(new[] { "0.0 -200.0 270", "150.0 -136.6 330", "150.0 -50.0 0", "150.0 144.0 0", "86.6 -200.0 300" }, rails.OrderBy(r => r, StringComparer.Ordinal));
        }

        /// <summary>
        /// A 300 × 100 corner column 20 mm below the upper edge and 300 mm right of the left one:
        /// above, 20 + 100 + sr0 − 0.75d = 68 leaves no second row, so the cruciform rails all
        /// run down from the bottom face, along which 300 + 104 + 300 − 156 = 548 takes ⌊547.9 / 312⌋ + 2 = 3.
        /// </summary>
        [Fact]
        public void CornerColumnNearOneEdgeHasItsCruciformRailsAlongTheFaceThatHasRoom()
        {
            (ServiceContainer services, Position position) = Column(EColumnLocation.Corner, EColumnEdge.UpLeft, 300, 20);
            ((RectangularColumnDimensions)position.Column.Dimensions).Height[Linear.mm] = 100;

            IList<IPositionAndDirection> cruciform = Rails(services, position, EArrangementType.Cruciform);

            Assert.Equal(new Dictionary<int, int> { [270] = 3 }, Directions(cruciform, EPositionAndDirection.MainRail));
        }
    }
}
