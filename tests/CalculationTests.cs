using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using FentaVan.Documents.Model;
using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.Contracts.Results;
using RalroTia.Project;
using RalroTia.Services;
using RalroTia.Windows.ViewModels;
using RalroTia.Windows.ViewModels.DockPanels;
using RalroTia.Windows.ViewModels.Host;
using SellaVia.Measurement;
using SellaVia.TestWriter.Contracts;
using Xunit;

namespace RalroTia.Tests
{
    /// <summary>
    /// The punching-shear calculation through the container the program builds, against values
    /// worked out by hand from each code's formulas. All positions: 400 × 400 column, slab h = 250,
    /// covers 25/25, d = 200, ρl = 1.0 % (units N, mm, MPa unless named).
    /// </summary>
    public class CalculationTests
    {
        internal static Position NewPosition(ServiceContainer services, EColumnLocation location, string concrete, double shearKN)
        {
            Position position = ProjectTests.Current(services);
            IPosition p = position;
            p.Column.Location = location;
            p.Column.Shape = EColumnShape.Rectangular;
            var column = (IRectangularColumnDimensions)p.Column.Dimensions;
            column.Width[Linear.mm] = 400;
            column.Height[Linear.mm] = 400;
            position.Slab.ConcreteGrade = concrete;
            position.Slab.Thickness.IsConstant = true;
            position.Slab.Thickness.Constant[Linear.mm] = 250;
            position.Reinforcement.InputMode = EReinforcementInput.RatioHeight;
            var reinforcement = (IReinforcementInputRatioHeight)p.Reinforcement.Input;
            reinforcement.EffectiveHeight[Linear.mm] = 200;
            reinforcement.ReinforcementRatio = 1.0;
            position.Loading.LoadIncreaseFactorInput = ELoadIncreaseFactor.Input;
            position.Loading.LoadIncreaseFactor = 1.15;
            position.Loading.ShearLoad[Pointload.kN] = shearKN;
            return position;
        }

        private static T Calculate<T>(ServiceContainer services, Position position)
        {
            ICalculationService calculation = services.GetService<ICalculationService>();
            calculation.Start(position);
            return (T)calculation.Results;
        }

        /// <summary>
        /// Every rail of the arrangement has the same studs: first at sr0, then every sr.
        /// </summary>
        private static void AssertRails(Position position, int rails, int studs, double diameter, double sr0, double sr)
        {
            IArrangement arrangement = ((IPosition)position).Results.Arrangement;
            Assert.Equal(rails, arrangement.Rails.Count);
            Assert.All(arrangement.Rails, rail =>
            {
                Assert.Equal(studs, rail.AnchorPositions.Count);
                Assert.Equal(diameter, rail.AnchorDiameter);
                Assert.Equal(sr0, rail.AnchorPositionsLocal[0].Length, 6);
                Assert.Equal(sr, (rail.AnchorPositionsLocal[1] - rail.AnchorPositionsLocal[0]).Length, 6);
            });
        }

        private static Position Ec2InternalColumn(out ServiceContainer services)
        {
            services = ProjectTests.StartNewProject(ERegion.UnitedKingdom);
            return NewPosition(services, EColumnLocation.Internal, "C30/37", 800);
        }

        [Fact]
        public void Ec2InternalColumnGetsStudRails()
        {
            Position position = Ec2InternalColumn(out ServiceContainer services);

            var results = Calculate<IEC2Results>(services, position);

            // u0 = 4·400 = 1600; u1 = 1600 + 2π·2d = 4113.27; β = 1.15, VEd = 800 kN
            // vEd0 = β·VEd/(u0·d) = 2.875 <= vRd,max = 0.5·0.6(1 - 30/250)·30/1.5 = 5.28
            // vEd1 = β·VEd/(u1·d) = 1.11833
            // vRd,c = 0.18/1.5·k·(100ρ·fck)^(1/3), k = 1 + √(200/d) = 2: 0.12·2·30^(1/3) = 0.74574
            //   (above vmin = 0.035·k^1.5·√fck = 0.542); vRd,c < vEd1 <= 2·vRd,c: studs
            Assert.True(results.IsSuccessful);
            Assert.True(results.IsShearreinforcement_necessary);
            Assert.Equal(1600 + 800 * Math.PI, results.u1[Linear.mm], 6);
            Assert.Equal(2.875, results.vEd0[Distributedload.N_mm2], 6);
            Assert.Equal(5.28, results.vRd_max[Distributedload.N_mm2], 6);
            Assert.Equal(1.118331, results.vEd1[Distributedload.N_mm2], 6);
            Assert.Equal(0.745736, results.vRdc[Distributedload.N_mm2], 6);
            // Radial 45°: rails at 0°, 45° and 90° at each corner, and one at the middle of each
            // face, since the 400 between corner rails exceeds 1.5d = 300 -> 16 rails.
            // u_out,req = β·VEd/(vRd,c·d) = 6168.40; with kd = 1.5d the outer perimeter at ls from
            // the face is 1600 + 16·sin(22.5°)·ls + 2π·kd, so ls = 438.26 and with sr0 = 0.5d = 100,
            // sr = 0.6d = 120 (0.75d puts the outer studs 421 > 2d apart): n = ⌈(438.26 - 100)/120 + 1⌉ = 4.
            // Asw = (vEd1 - 0.75·vRd,c)·u1·sr/(1.5·fywd,ef), fywd,ef = 250 + 0.25d = 300: 613.2 mm² on
            // 16 studs = 38.3 mm² each (Ø7.0) -> Ø10, the smallest size.
            // vRd,cs = 0.75·vRd,c + 1.5·(d/sr)·16·78.54·300/(u1·d) = 1.70496
            Assert.Equal(1.704956, results.vRd_cs[Distributedload.N_mm2], 6);
            AssertRails(position, 16, 4, 10, 100, 120);
        }

        [Fact]
        public void As3600InternalColumnGetsStudRails()
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.Australia);
            Position position = NewPosition(services, EColumnLocation.Internal, "32", 800);

            var results = Calculate<IAS3600Results>(services, position);

            // u = 4·(400 + d) = 2400 (at d/2); βh = 1: fcv = min(0.17(1 + 2/βh), 0.34)·√32 = 1.92333
            // φVuo = 0.7·u·d·fcv = 0.7·923.20 = 646.24 kN < V* = 800 kN: studs
            Assert.True(results.IsSuccessful);
            Assert.True(results.IsShearreinforcement_necessary);
            Assert.Equal(2400, results.u1[Linear.mm], 6);
            Assert.Equal(1.923330, results.fcv[Distributedload.N_mm2], 6);
            Assert.Equal(646.239029, results.Phi_x_Vu0[Pointload.kN], 6);
            // Rails at most min(600, h) = 250 apart: 3 per 400 face -> 12 rails, Ø12.
            // s = min(0.75d, 0.7·(h - covers), 500) = 140, sr0 = 0.5d = 100.
            // Outer perimeter: u_out >= V*/(φ·0.17√32·d) = 5942.1; with ls = sr0 + (n - 1)·s + d/2 and
            // kd = d/2 it joins the rail points at ls - kd, moved out by kd: u_out(n) = 1600 +
            // 4√2·(ls - kd) + 16·tan(22.5°)·kd: n = 4 gives 5204.3, n = 5 gives 5996.3 -> 5 studs.
            // Each row: k = Av·fvy/(fcv·s·a) = 3·113.1·500/(1.9233·140·600) = 1.050,
            // φVu = 0.7·Vuo·(0.75 + k) = 1163 kN >= 800 kN.
            Assert.Equal(5996.265504, results.u_out_prov[Linear.mm], 6);
            AssertRails(position, 12, 5, 12, 100, 140);
        }

        [Fact]
        public void Aci318InternalColumnGetsStudRails()
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.Australia);
            Position position = NewPosition(services, EColumnLocation.Internal, "32", 800);
            position.DesignCode = EDesignCode.ACI318;

            var results = Calculate<IACI318Results>(services, position);

            // b0 = 4·(400 + d) = 2400 (at d/2); vu = Vu/(b0·d) = 1.66667
            // vc = min(0.33, 0.17(1 + 2/β), 0.083(2 + αs·d/b0))·√32 = min(1.8668, 2.8850, 2.5041)
            // φvc = 0.75·1.8668 = 1.40007 < vu: studs; vu <= φ·0.5√32 = 2.12, so s <= 0.75d = 150
            Assert.True(results.IsSuccessful);
            Assert.True(results.IsShearreinforcement_necessary);
            Assert.Equal(2400, results.b0[Linear.mm], 6);
            Assert.Equal(1.666667, results.vu[Distributedload.N_mm2], 6);
            Assert.Equal(1.400071, results.phi_x_vc[Distributedload.N_mm2], 6);
            // Rails at most 2d = 400 apart: one at each end of a face -> 8 rails, Ø12.
            // Outer perimeter: b_out >= Vu/(φ·0.17√32·d) = 5545.9; b_out(n) = 1600 + 4√2·(ls - kd) +
            // 16·tan(22.5°)·kd, ls = sr0 + (n - 1)·s + d/2, sr0 = kd = 0.5d: n = 4 gives 5374.0,
            // n = 5 gives 6222.5 -> 5 studs.
            // vs = 8·113.1·500/(b0·s) = 1.25664; φ(0.25√32 + vs) = 2.00314 >= vu;
            // Av/s = 6.03 >= 0.17√32·b0/500 = 4.62.
            Assert.Equal(1.256637, results.vs[Distributedload.N_mm2], 6);
            Assert.Equal(6222.539674, results.u_out_prov[Linear.mm], 6);
            AssertRails(position, 8, 5, 12, 100, 150);
        }

        // V = 1600 kN: EC2 vEd0 = 1.15·1.6e6/(1600·200) = 5.75 > vRd,max = 5.28;
        // AS 3600 φVu,max = 0.7·min(0.2·u·d·f'c, 3·1.2·Vuo·√(h/ay)) = 0.7·3·1107.84·√(250/600)
        // = 1501.7 kN < 1600 kN; ACI vu = 3.333 > φ·0.5√32, so φvmax = 0.75·0.67√32 = 2.843 < vu.
        [Theory]
        [InlineData(ERegion.UnitedKingdom, EDesignCode.EC2UK, "C30/37", EErrorID.EC2_vEd0_GT_vRd_max)]
        [InlineData(ERegion.Australia, EDesignCode.AS3600, "32", EErrorID.AS3600_V_GT_PhiVu_max)]
        [InlineData(ERegion.Australia, EDesignCode.ACI318, "32", EErrorID.ACI318_vu_GT_vmax)]
        public void LoadAboveTheMaximumResistanceFails(ERegion region, EDesignCode code, string concrete, EErrorID error)
        {
            ServiceContainer services = ProjectTests.StartNewProject(region);
            Position position = NewPosition(services, EColumnLocation.Internal, concrete, 1600);
            position.DesignCode = code;

            IResults results = Calculate<IResults>(services, position);

            Assert.False(results.IsSuccessful);
            Assert.Equal(error, results switch
            {
                IEC2Results r => r.ErrorID,
                IAS3600Results r => r.ErrorID,
                IACI318Results r => r.ErrorID,
                _ => EErrorID.None,
            });
            Assert.Null(((IPosition)position).Results.Arrangement);
        }

        /// <summary>
        /// h = 140, d = 100: the rail height 140 - 25 - 25 = 90 is below the 100 that Ø12 and Ø16
        /// need (Ø20 and Ø24 need h >= 180). vu = 450 kN/(2000·100) = 2.25 lies between φvc = 1.40
        /// and φvmax = 2.84, and the minimum layout does not suffice.
        /// </summary>
        [Fact]
        public void Aci318FailsWhenNoStudFitsTheRailHeight()
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.Australia);
            Position position = NewPosition(services, EColumnLocation.Internal, "32", 450);
            position.DesignCode = EDesignCode.ACI318;
            position.Slab.Thickness.Constant[Linear.mm] = 140;
            ((IReinforcementInputRatioHeight)((IPosition)position).Reinforcement.Input).EffectiveHeight[Linear.mm] = 100;

            var results = Calculate<IACI318Results>(services, position);

            Assert.False(results.IsSuccessful);
            Assert.Equal(EErrorID.ACI318_NoAnchordiameterAvailable, results.ErrorID);
        }

        /// <summary>
        /// AS 3600 and ACI 318 calculate no oval column: the run ends without results.
        /// </summary>
        [Theory]
        [InlineData(EDesignCode.AS3600)]
        [InlineData(EDesignCode.ACI318)]
        public void OvalColumnEndsWithoutResults(EDesignCode code)
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.Australia);
            Position position = NewPosition(services, EColumnLocation.Internal, "32", 800);
            position.DesignCode = code;
            ((IPosition)position).Column.Shape = EColumnShape.Oval;

            Assert.Null(Calculate<IResults>(services, position));
        }

        [Fact]
        public void Ec2LoadIncreaseFactorOfAnEdgeColumnByFormula644()
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.UnitedKingdom);
            Position position = NewPosition(services, EColumnLocation.Edge, "C30/37", 400);
            IPosition p = position;
            p.Column.Edge.EdgePosition = EColumnEdge.Right;
            p.Column.Edge.Horizontal[Linear.mm] = 0;
            position.Loading.MomentHorizontal[PointMoment.kNm] = 150;
            position.Loading.MomentVertical[PointMoment.kNm] = -150;
            position.Loading.LoadIncreaseFactorInput = ELoadIncreaseFactor.Calculated;

            // Slab edge at the column's right face. u1 at 2d, open to the edge: 400 + 2·400 + π·400
            // = 2456.64; u1* (sides min(0.5c1, 1.5d) = 200) = 400 + 2·200 + π·400 = 2056.64.
            // Centroid of the u1 line: xs = -(400·600 + π·400·(200 + 800/π))/2456.64 = -330.26, so
            // about it MEdy = -150 + 400·0.33026 = -17.90 kNm, still towards the interior.
            // 6.44: β = u1/u1* + k·u1/W1·e with k = 0.45 (c1/2c2 = 0.5), e = MEdx/VEd = 375 and
            // W1 = ∫|y| dl = 2·100·200 + 2·400·600 + 2·(200·200π + 400²) = 1091327:
            // β = 1.19449 + 0.45·2456.64·375/1091327 = 1.57436 -> 1.574.
            // The plastic value (6.39, k = 0.6, W1 = ∫|x - xs| dl = 562660) is smaller:
            // 1 + 2456.64·√((0.6·375/1091327)² + (0.6·44.74/562660)²) = 1.51987.
            Assert.Equal(1.574, position.Loading.LoadIncreaseFactor);

            var results = Calculate<IEC2Results>(services, position);

            // vEd1 = β·VEd/(u1·d) = 1.574·400000/(2456.64·200)
            Assert.Equal(1.281427, results.vEd1[Distributedload.N_mm2], 6);
            Assert.Equal(1.519872, results.PlasticShearStessDistribution.Beta, 6);
        }

        [Fact]
        public void TestWriterWritesTheCalculatedPositionAsATest()
        {
            Position position = Ec2InternalColumn(out ServiceContainer services);
            Calculate<IEC2Results>(services, position);

            string source = services.GetService<ITestWriterService>().GetTest();

            Assert.Contains("public void EC2UK_Test_1()", source);
            Assert.Contains("position.DesignCode = EDesignCode.EC2UK;", source);
            Assert.Contains("dimensions.Width[Linear.mm] = 400;", source);
            Assert.Contains("position.Slab.ConcreteGrade = \"C30/37\";", source);
            Assert.Contains("inputRatioHeight.EffectiveHeight[Linear.mm] = 200;", source);
            Assert.Contains("position.Loading.ShearLoad[Pointload.kN] = 800;", source);
            Assert.Contains("calculationService.Start(position);", source);
            Assert.Contains("Assert.AreEqual(EErrorID.None, results.ErrorID);", source);
            Assert.Contains("Assert.AreEqual(2.875, results.vEd0[Distributedload.N_mm2], .0001);", source);
            Assert.Contains(FormattableString.Invariant($"Assert.AreEqual({1600 + 800 * Math.PI}, results.u1[Linear.mm], .0001);"), source);
        }

        /// <summary>
        /// With the old arrangement switched on, the next calculation tries sr = 0.75d = 150 only
        /// (the new search takes 0.6d: 16 radial rails of four Ø10, Ec2InternalColumnGetsStudRails)
        /// and picks a cruciform: 8 main rails of 3 studs and 8 secondary rails of 2, Ø12.
        /// </summary>
        [Fact]
        public void Ec2OldArrangementTakesTheOldSearch()
        {
            Position position = Ec2InternalColumn(out ServiceContainer services);
            services.GetService<IGeometryService>().UseOldArrangement = true;

            Assert.True(Calculate<IEC2Results>(services, position).IsSuccessful);
            IList<IRail> rails = ((IPosition)position).Results.Arrangement.Rails;
            Assert.Equal(16, rails.Count);
            Assert.Equal(8 * 3 + 8 * 2, rails.Sum(rail => rail.AnchorPositions.Count));
            Assert.All(rails, rail => Assert.Equal((0.0, 12.0, 150.0), (Math.Round(rail.Direction.Angle) % 90, rail.AnchorDiameter, Math.Round((rail.AnchorPositionsLocal[1] - rail.AnchorPositionsLocal[0]).Length, 6))));
        }

        /// <summary>
        /// The result pane shows the report document of each calculation, with the position's u1
        /// and vRd,c (Ec2InternalColumnGetsStudRails).
        /// </summary>
        [Fact]
        public void ResultPaneShowsTheReportOfTheCalculation()
        {
            Position position = Ec2InternalColumn(out ServiceContainer services);
            var pane = (DockingPaneViewModel)ViewModelFactory.CreateInfoResultDockingPane(services);

            services.GetService<ICalculationService>().Start(position);

            Document document = ((ResultDocumentContentViewModel)pane.Content).Document;
            string[] lines = string.Concat(document.Paragraphs.SelectMany(p => p.Elements).Select(e => (e as DocumentSpan)?.Text ?? "\n")).Split('\n');
            Assert.Contains("u1 = 4113.3 mm", lines);
            Assert.Contains("VRd,c = 0.75 MPa", lines);
        }
    }
}
