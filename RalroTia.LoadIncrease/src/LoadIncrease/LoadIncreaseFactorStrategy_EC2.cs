/*
 * Computes the punching-shear load increase factor β for a position and writes it, rounded to
 * three decimals, to the position's loading. Run first takes the plastic shear-stress route, which
 * gets the basic perimeter u1 from the perimeter service, moves the moments onto the centroid of
 * u1, sets kx and ky, and stores W1, the moments and β as Results. It then applies a formula
 * chosen by column location (internal, edge or corner) and keeps the larger of the two β values.
 * The formula methods read the fields and Results that the plastic step leaves behind, so that
 * step must run first.
 */
using RalroTia.Contracts;
using System;
using System.Linq;
using System.Windows;

using SellaVia.Common;
using SellaVia.Measurement;
using SellaVia.Math;

namespace RalroTia.LoadIncrease
{
    class LoadIncreaseFactorStrategy_EC2 : LoadIncreaseFactorStrategy_Base
    {
        /// <summary>
        /// kx（ky）的合理取值可能会因嘉墨不同来越区别
        /// kx(k ty)的保守数值。推荐用于来越易得的h x(h y)的轉用值。
        /// 在局要求：
        /// c1/c2≤1：k=0．6+(c1／c2ー1)×o．3，且需k≥0．45
        /// c1/c2＞1：k=0．6＋(c1／c2－1)×o．工，且需k≤o．8
        /// </summary>
        double _kx;
        double _ky;
        /// <summary>
        /// Length of u1 from the plastic step, reused in the moment term of the edge formula.
        /// </summary>
        double _u1;
        /// <summary>
        /// _MEdx and _MEdy start as the loading moments in kNm and, after the plastic step, hold
        /// them moved to the centroid of u1; the edge and corner formulas test their signs.
        /// </summary>
        double _MEdx;
        double _MEdy;
        PlasticShearStessDistributionValuesStrategy m_plasticShearStessDistributionValuesStrategy = new PlasticShearStessDistributionValuesStrategy();
        /// <summary>
        /// Floor for the plastic β, and its value when no u1 is returned; because Run keeps the
        /// larger β, the final factor is at least this whenever the plastic route completes.
        /// </summary>
        public double MinBetaLimit { get; set; } = 1;

        public override void Run()
        {
            // Results is cleared first so a run that stops early, or finds no u1, keeps no results
            // from an earlier run; the edge and corner formulas then return 0.
            Results = null;
            // Without geometry or position nothing is computed, and LoadIncreaseFactor keeps its
            // previous value.
            if (GeometryModel == null || Position == null) { return; }
            var beta_Plastic = Calculation_PlasticShearStessDistribution();
            // Order matters: this call reads _MEdx, _MEdy, _u1 and Results, which the line above
            // sets.
            var beta_formular = Calculation_Formular_643ff();

            // Example: a plastic β of 1.1734 and a formula β of 1.175 give a factor of 1.175.
            Position.Loading.LoadIncreaseFactor = Math.Round(Math.Max(beta_Plastic, beta_formular), 3);
        }

        private double Calculation_PlasticShearStessDistribution()
        {
            // u1 is taken at twice dm; the edge and corner formulas use the same distance for u1*.
            double u1Perimeter_distance = 2 * GeometryModel.dm;
            double load = Position.Loading.ShearLoad[Pointload.kN];
            _MEdx = Position.Loading.MomentHorizontal[PointMoment.kNm];
            _MEdy = Position.Loading.MomentVertical[PointMoment.kNm];

            Point point = default(Point);
            point.X = _MEdy / load;
            point.Y = _MEdx / load;

       
            var u1 = PerimeterService.Get_u1(GeometryModel, u1Perimeter_distance, true, false);
            // Returning here leaves Results null, so the edge and corner formulas also give 0 and
            // Run keeps this floor.
            if (u1 == null) { return MinBetaLimit; }
            var results = m_plasticShearStessDistributionValuesStrategy.Calculation(u1);

            // kx and ky depend only on column shape and location, not on u1.
            Set_kx_ky();
            this._u1 = u1.length;
            double xs = results.xs;
            double ys = results.ys;
            double W1x = results.W1x;
            double W1y = results.W1y;


            // The centroid offsets are scaled by 1/1000 so that kN times offset adds in kNm, which
            // moves the moments from the column axis to the centroid of u1; for example, a load of
            // 500 kN and ys 40 add 20 kNm to _MEdx.
            _MEdx += load * (ys / 1000);
            _MEdy -= load * (xs / 1000);


            // β = 1 + u1·√((kx·ex/W1x)² + (ky·ey/W1y)²), where each eccentricity is M·1000/load.
            // Example: u1 5000, kx 0.6, MEdx 20 kNm, load 500 kN, W1x 4e6 and MEdy 0 give
            // 0.6·40/4e6 = 6e-6, so β = 1 + 5000·6e-6 = 1.03.
            double beta = 1 + _u1 * Math.Sqrt(Math.Pow(_kx * _MEdx * 1000 / load / W1x, 2)
                + Math.Pow(_ky * _MEdy * 1000 / load / W1y, 2));
            beta = Math.Max(beta, MinBetaLimit);
            //=============== Result
            var pResults = new PlasticShearStessDistributionResults();
            // The stored moments are the centroid-shifted values, not the loading input.
            pResults.M_Edx[PointMoment.kNm] = _MEdx;
            pResults.M_Edy[PointMoment.kNm] = _MEdy;
            pResults.kx = _kx;
            pResults.ky = _ky;
            pResults.W1x[Surface.mm2] = W1x;
            pResults.W1y[Surface.mm2] = W1y;

            pResults.Beta = beta;

            // The edge and corner formulas need Results to be non-null, and the edge formula reads
            // W1x or W1y back from it.
            this.Results = pResults;

            return beta;
        }  

        private double Calculation_Formular_643ff()
        {
            // The branch is chosen by the geometry's inner-perimeter edge type, while Set_kx_ky
            // switches on Position.Column.Location.
            var pos = this.GeometryModel.InnerPerimeterAdditionalProperties.EdgeType;
            switch (pos)
            {
                case EColumnLocation.Internal:
                    return Calculation_Formular_643_Internal();  //6.43
                case EColumnLocation.Edge:
                    return Calculation_Formular_644_Edge();   //6.44
                case EColumnLocation.Corner:
                    return Calculation_Formular_646_Corner(); //6.46
                case EColumnLocation.WallCorner:
                    return Calculation_Formular_646_Corner(); //使用clause6.4.3(6)外部角柱数据
                case EColumnLocation.WallEnd:
                    return Calculation_Formular_644_Edge();   //使用clause6.4.3(4)边柱数据
                // Any other type returns 0, which loses to the plastic β in Run.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Clause 6.4.3(3)
        /// </summary>
        /// <returns></returns>
        private double Calculation_Formular_643_Internal()
        {
            // If either shifted moment is below 0.001 in magnitude, the formula gives 0 and the
            // plastic β governs.
            if (Math.Abs(_MEdx) < 0.001 || Math.Abs(_MEdy) < 0.001)
            {
                return 0.0;
            }
            // c1 and c2 are each column side plus 2·dm on both sides, divided by 1000 to match the
            // eccentricities obtained from kNm/kN.
            double c1 = (GeometryModel.ColumnBounds.Width + 4 * GeometryModel.dm) / 1000;
            double c2 = (GeometryModel.ColumnBounds.Height + 4 * GeometryModel.dm) / 1000;
            double load = Position.Loading.ShearLoad[Pointload.kN];
            // Unlike the guard above, the formula uses the raw loading moments, not the
            // centroid-shifted fields.
            double MEdx = Position.Loading.MomentHorizontal[PointMoment.kNm];
            double MEdy = Position.Loading.MomentVertical[PointMoment.kNm];
            Point point = default(Point);
            point.X = MEdy / load;
            point.Y = MEdx / load;

            // Example: width and height 400 with dm 200 give c1 = c2 = 1.2; MEdy 50 kNm, MEdx 30
            // kNm and load 500 kN give 0.1 and 0.06, so β = 1 + 1.8·√(0.00694 + 0.0025) ≈ 1.175.
            return 1 + 1.8 * Math.Sqrt(Math.Pow(point.X / c2, 2) + Math.Pow(point.Y / c1, 2));
        }

        /// <summary>
        /// Clause 6.4.3(4)
        /// </summary>
        /// <returns></returns>
        private double Calculation_Formular_644_Edge()
        {
            // Results is null when the plastic step found no u1, so this returns 0 and that step's
            // floor governs.
            if (Results == null || GeometryModel == null) { return 0; }
            // k comes from the ratio c1/(2·c2), read against the table points (0.5, 0.45), (1,
            // 0.6), (2, 0.7) and (3, 0.8) and clamped to 0.45…0.8 outside them.
            Func<double, double, double> func_k = (double c1, double c2) =>
            {
                double x = c1 / (2.0 * c2);
                // Example: height 300 and width 400 give x = 300/800 = 0.375, so k = 0.45.
                if (x <= 0.5) { return 0.45; }
                else if (x <= 1) { return MathPlus.Interpolation(0.5, 0.45, 1.0, 0.6, x); }
                else if (x <= 2) { return MathPlus.Interpolation(1.0, 0.6, 2.0, 0.7, x); }
                else if (x <= 3) { return MathPlus.Interpolation(2.0, 0.7, 3.0, 0.8, x); }
                else return 0.8;
            };


            double load = Position.Loading.ShearLoad[Pointload.kN];
            double e = 0;
            double W1 = 0;
            double k = 0;
            double u1Star_distance = 2 * GeometryModel.dm;
            var u1Star = PerimeterService.Get_u1Star(GeometryModel, u1Star_distance, true); //6.45
            // A missing u1* gives length 0; the ratio is then skipped so the plastic result governs.
            double u1Star_length = u1Star?.length ?? 0;
            if (u1Star_length == 0) { return 0; }
            // Only one edge is used, and EdgeX takes precedence when both are set; with neither
            // edge the formula gives 0.
            if (GeometryModel.EdgeX != null)
            {
                if (GeometryModel.EdgeX.Direction == EMathDirection.Positive)
                {
                    // With EdgeX positive, only a positive _MEdx continues; with it negative, only
                    // a negative one; otherwise 0 is returned and the plastic β governs.
                    if (_MEdx <= 0.0) { return 0; }
                    else { e = Math.Abs(this._MEdy / load) * 1000; }
                }
                else
                {
                    if (_MEdx >= 0.0) { return 0; }
                    else { e = Math.Abs(this._MEdy / load) * 1000; }
                }
                // W1 is read from the plastic results (W1y for an X edge, W1x for a Y edge), and k
                // takes the column sides in the matching order.
                W1 = (Results as PlasticShearStessDistributionResults).W1y[Surface.mm2];
                k = func_k(GeometryModel.ColumnBounds.Height, GeometryModel.ColumnBounds.Width);
            }
            else if (GeometryModel.EdgeY != null)
            {
                if (GeometryModel.EdgeY.Direction == EMathDirection.Positive)
                {
                    // The signs are reversed for a Y edge: a positive EdgeY needs a negative
                    // _MEdy.
                    if (_MEdy >= 0.0) { return 0; }
                    else { e = Math.Abs(this._MEdx / load) * 1000; }
                }
                else
                {
                    if (_MEdy <= 0.0) { return 0; }
                    else { e = Math.Abs(this._MEdx / load) * 1000; }
                }
                W1 = (Results as PlasticShearStessDistributionResults).W1x[Surface.mm2];
                k = func_k(GeometryModel.ColumnBounds.Width, GeometryModel.ColumnBounds.Height);
            }
            else
            {
                return 0;
            }
            // The numerator comes from Get_u1 at the same distance, here with the last flag true,
            // unlike the plastic call.
            u1Star = PerimeterService.Get_u1(GeometryModel, u1Star_distance, true, true);


            // β = u1/u1* + k·u1·e/W1, where u1 in the moment term is _u1 from the plastic step.
            // Example: 4000/3000 + 0.6·5000/4e6·40 = 1.333 + 0.03 ≈ 1.363.
            return u1Star.length / u1Star_length + k * _u1 / W1 * e;
        }

        /// <summary>
        /// Clause 6.4.3(6)
        /// </summary>
        /// <returns></returns>
        private double Calculation_Formular_646_Corner()
        {
            // Same guard as the edge formula: without plastic results the corner formula gives 0.
            if (Results == null || GeometryModel == null) { return 0; }
            double u1Star_distance = 2 * GeometryModel.dm;
            var u1Star = PerimeterService.Get_u1Star(GeometryModel, u1Star_distance, true); //6.45
            double u1Star_length = u1Star?.length ?? 0;
            if (u1Star_length == 0) { return 0; }
            // Both edges are checked independently, and a moment with the wrong sign for either
            // one returns 0.
            if (GeometryModel.EdgeX != null)
            {
                if (GeometryModel.EdgeX.Direction == EMathDirection.Positive)
                {
                    if (_MEdx <= 0.0) { return 0; }
                }
                else
                {
                    if (_MEdx >= 0.0) { return 0; }
                }
            }
            if (GeometryModel.EdgeY != null)
            {
                if (GeometryModel.EdgeY.Direction == EMathDirection.Positive)
                {
                    if (_MEdy >= 0.0) { return 0; }
                }
                else
                {
                    if (_MEdy <= 0.0) { return 0; }
                }
            }

            u1Star = PerimeterService.Get_u1(GeometryModel, u1Star_distance, true, true);
            // The corner β has no moment term and is only the perimeter ratio, e.g. 3000/2000 =
            // 1.5.
            return u1Star.length / u1Star_length;
        }
        /// <summary>
        /// Above a ratio of 1, k rises by 0.1 per unit up to 0.8; below it, k falls by 0.3 per unit
        /// down to 0.45. Examples: 400/200 gives 0.7, 1200/200 gives 0.8 after capping, 300/400
        /// gives 0.525, and equal sides give 0.6.
        /// </summary>
        private double Getk(double c1, double c2)
        {
            if (c1 > c2)
            {
                return Math.Min(0.6 + (c1 / c2 - 1) * 0.1, 0.8);
            }
            else
            {
                return Math.Max(0.6 + (c1 / c2 - 1) * 0.3, 0.45);
            }
        }
        /// <summary>
        /// Fills _kx and _ky from the column's shape and location; the plastic β formula uses them.
        /// </summary>
        private void Set_kx_ky()
        {
            EColumnShape shape = this.Position.Column.Shape;
            switch (shape)
            {
                case EColumnShape.Rectangular:
                case EColumnShape.Oval:
                    var location = Position.Column.Location;
                    switch (location)
                    {
                        case EColumnLocation.Internal:
                        case EColumnLocation.Edge:
                        case EColumnLocation.Corner:
                        case EColumnLocation.ReentrantCorner:
                            // ky takes x over y, and kx takes the reverse.
                            IColumnRectangleModel md = this.GeometryModel as IColumnRectangleModel;
                            _ky = Getk(md.x, md.y);
                            _kx = Getk(md.y, md.x);
                            break;
                        case EColumnLocation.WallEnd:
                            IColumnWallendModel mw = this.GeometryModel as IColumnWallendModel;
                            // For a wall end, the roles of wall thickness and influence length
                            // swap depending on whether EdgeY is set.
                            if (mw.EdgeY == null)
                            {
                                _ky = Getk(mw.Wallthickness, mw.LengthOfInfluence);
                                _kx = Getk(mw.LengthOfInfluence, mw.Wallthickness);
                            }
                            else
                            {
                                _kx = Getk(mw.Wallthickness, mw.LengthOfInfluence);
                                _ky = Getk(mw.LengthOfInfluence, mw.Wallthickness);
                            }

                            break;
                        case EColumnLocation.WallCorner:
                            IColumnInternalCornerModel mi = this.GeometryModel as IColumnInternalCornerModel;
                            // Equal arguments make both factors 0.6.
                            _ky = Getk(mi.LengthOfInfluence, mi.LengthOfInfluence);
                            _kx = _ky;
                            break;
                        default: break;
                    }
                    break;
                case EColumnShape.Circular:
                    IColumnCircleModel mc = this.GeometryModel as IColumnCircleModel;
                    // A circle has a side ratio of 1, so both factors are 0.6.
                    _ky = Getk(mc.d, mc.d);
                    _kx = _ky;
                    break;
                // Other shapes or locations leave _kx and _ky unchanged, which is 0 on a new
                // strategy instance.
                default:
                    break;
            }
        }

        private double Getu1Star_Edge()
        {
            double u1Starx = 0;
            if (this.GeometryModel is IColumnWallendModel)
            {
                var model = this.GeometryModel as IColumnWallendModel;
                double wallThinckness = model.Wallthickness;
                double lenthOfInfluence = model.ReducedWallthickness;
                double b = model.LengthOfInfluence;
                u1Starx =
                        Math.Min(2 * b, Math.Min(2 * wallThinckness, 3 * model.dm)) +
                        lenthOfInfluence + 2 * Math.PI * model.dm;

                return u1Starx;
            }
            var shape = this.GeometryModel.ColumnType;
            switch (shape)
            {
                case EColumnShape.Rectangular:
                    IColumnRectangleModel md = this.GeometryModel as IColumnRectangleModel;
                    if (md.EdgeY != null)
                    {
                        var max = md.x;
                        var min = md.y;
                        var bb = md.y1;
                        if (md.x >= md.y)
                            u1Starx =
                        Math.Min(Math.Min(max, 4 * min), 3 * md.dm) +
                        bb + 2 * Math.PI * md.dm;
                        else
                            u1Starx =
                        bb +
                        Math.Min(md.x, 3 * md.dm) + 2 * Math.PI * md.dm;
                    }
                    else if (md.EdgeX != null)
                    {
                        var max = md.y;
                        var min = md.x;
                        var b = md.x1;

                        if (md.y >= md.x)
                            u1Starx =
                        Math.Min(Math.Min(max, 4 * min), 3 * md.dm) + b + 2 * Math.PI * md.dm;
                        else
                            u1Starx =
                        b + Math.Min(md.y, 3 * md.dm) + 2 * Math.PI * md.dm;
                    }
                    break;
                case EColumnShape.Circular:
                    IColumnCircleModel mc = this.GeometryModel as IColumnCircleModel;
                    u1Starx =
                        Math.PI / 4 * (mc.d + 4 * mc.dm) +
                        Math.Min(Math.PI / 4 * (mc.d + 4 * mc.dm), 3 * mc.dm);
                    break;
                case EColumnShape.Oval:
                    IColumnOvalModel mo = this.GeometryModel as IColumnOvalModel;
                    double cmin = Math.Min(mo.ColumnBounds.Width, mo.ColumnBounds.Height);
                    double cmax = Math.Max(mo.ColumnBounds.Width, mo.ColumnBounds.Height);
                    double a = Math.Min(Math.Min(cmax - cmin, 3 * cmin), 3 * mo.dm);
                    if (Position.RalroTia.LargeAndElongatedColumns == ERalroTiaColumnType.Ec2)
                    {
                        a = Math.Min(cmax - cmin, 3 * cmin);
                    }
                    if (mo.EdgeY != null)
                    {
                        if (mo.x >= mo.y)
                        {
                            u1Starx =
                            Math.Min(Math.Min(cmax - cmin, 3 * cmin), 3 * mo.dm) + Math.PI / 2 * (cmin + 4 * mo.dm);
                        }
                        else
                        {
                            double b = Math.Min(Math.PI / 4 * (cmin + 4 * mo.dm), 3 * mo.dm);
                            u1Starx = a + Math.PI / 4 * (cmin + 4 * mo.dm) + b;
                        }
                    }
                    else if (mo.EdgeX != null)
                    {
                        if (mo.y >= mo.x)
                        {
                            u1Starx =
                            Math.Min(Math.Min(cmax - cmin, 3 * cmin), 3 * mo.dm) + Math.PI / 2 * (cmin + 4 * mo.dm);
                        }
                        else
                        {
                            double b = Math.Min(Math.PI / 4 * (cmin + 4 * mo.dm), 3 * mo.dm);
                            u1Starx = a + Math.PI / 4 * (cmin + 4 * mo.dm) + b;
                        }
                    }
                    break;
                default:
                    break;
            }

            return u1Starx;
        }
        private double Getu1Star_Corner()
        {
            double u1Starx = 0;//U1star/u1Starx
            if (this.GeometryModel is IColumnInternalCornerModel)
            {
                var model = this.GeometryModel as IColumnInternalCornerModel;
                double wallThinckness = model.Wallthickness;
                double lenthOfInfluence = model.LengthOfInfluence;
                u1Starx =
                        Math.Min(2 * lenthOfInfluence, Math.Min(2 * wallThinckness, 3 * model.dm)) +
                        Math.PI * model.dm;

                return u1Starx;
            }
            var shape = this.GeometryModel.ColumnType;
            switch (shape)
            {
                case EColumnShape.Rectangular:
                    IColumnRectangleModel md = this.GeometryModel as IColumnRectangleModel;
                    double max = Math.Max(md.x, md.y);
                    double min = Math.Min(md.x, md.y);
                    double a = Math.Min(Math.Min(max, 4 * min), 3 * md.dm);
                    double b = Math.Min(min, 3 * md.dm);
                    u1Starx =
                        (a + b) / 2 +
                        Math.PI * md.dm;
                    break;
                case EColumnShape.Circular:
                    IColumnCircleModel mc = this.GeometryModel as IColumnCircleModel;
                    u1Starx =
                        Math.Min(Math.PI / 4 * (mc.d + 4 * mc.dm), 3 * mc.dm);
                    break;
                case EColumnShape.Oval:
                    IColumnOvalModel mo = this.GeometryModel as IColumnOvalModel;
                    double cmax = Math.Max(mo.ColumnBounds.Width, mo.ColumnBounds.Height);
                    double cmin = Math.Min(mo.ColumnBounds.Width, mo.ColumnBounds.Height);
                    double aa = Math.Min(Math.Min(cmax - cmin, 3 * cmin), 3 * mo.dm);
                    double bb = Math.Min(Math.PI / 4 * (cmin + 4 * mo.dm), 3 * mo.dm);
                    u1Starx = (aa + bb) / 2 + Math.PI / 8 * (cmin + 4 * mo.dm);
                    break;
                default:
                    break;
            }
            return u1Starx;
        }

    }
}
