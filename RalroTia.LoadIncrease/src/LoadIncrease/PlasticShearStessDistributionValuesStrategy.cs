/*
 * Computes, for an outline made of line and arc sections, its length-weighted centroid and two
 * first moments of length about horizontal and vertical axes through that centroid. Calculation
 * creates the result object and fills xs and ys first, then W1x and W1y; the moment step reads xs
 * and ys back from that same object, so the order matters. Each section is reduced to its own
 * centroid point and weighted by its length: the midpoint for a line, a point on the angle
 * bisector for an arc. Sections that cross an axis are split, so each piece adds its own absolute
 * distance.
 */
using System;

using SellaVia.Measurement;
using RalroTia.Contracts;
using FentaVan.Extensions;
using SellaVia.Math;

namespace RalroTia.LoadIncrease
{
    /// <summary>
    /// 塑性化板件纵向抗剪强度优化选形
    /// </summary>
    internal class PlasticShearStessDistributionValuesStrategy
    {
        /// <summary>
        /// 进行计算
        /// </summary>
        /// <param name="perimeter"></param>
        /// <returns></returns>
        public PlasticShearStessDistributionValues Calculation(IPerimeter perimeter)
        {
            PlasticShearStessDistributionValues values = new PlasticShearStessDistributionValues();

            // Must run before Calculation_ModulusOfSection, whose lambdas and fallback branches
            // subtract results.xs and results.ys.
            Calculation_Centroid(perimeter, values);

            Calculation_ModulusOfSection(perimeter, values);

            return values;
        }

        /// <summary>
        /// 计算图心
        /// </summary>
        /// <param name="perimeter"></param>
        /// <returns></returns>
        private void Calculation_Centroid(IPerimeter perimeter, PlasticShearStessDistributionValues results)
        {
            // Running sums of length times section centroid coordinate; dividing by
            // perimeter.length gives a length-weighted average, which is the outline centroid when
            // that length equals the sum of the section lengths.
            double sum_len_x = 0;
            double sum_len_y = 0;
            foreach (var section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    var temp = section as ILineSection;
                    // A straight segment's centroid is its midpoint; for example (0,0)-(4,2) gives
                    // (2,1), weighted by the segment length.
                    var tempv = temp.StartVector + ((temp.EndVector - temp.StartVector) / 2);
                    sum_len_x += temp.length * tempv.X;
                    sum_len_y += temp.length * tempv.Y;
                }
                else
                {
                    // Any section that is not an ILineSection is handled as an arc here.
                    var temp = section as IArcSection;
                    // Distance from centre to arc centroid, 2r²·sin(θ/2)/L with θ converted from
                    // degrees; with L = rθ this is r·sin(θ/2)/(θ/2). Quarter circle, r = 1: 2·sin
                    // 45° / (π/2) ≈ 1.414/1.571 ≈ 0.900.
                    double t = ((2 * Math.Pow(temp.Radius, 2) * Math.Sin(temp.Angle / 2 * Math.PI / 180)) / temp.length);
                    // The arc centroid lies on the bisector of the two radius vectors, so the unit
                    // bisector is scaled by that distance and added to the centre.
                    Vector2D tc = VectorGeo.BisectorsOfAnAngle(temp.StartVector - temp.CenterVector, temp.EndVector - temp.CenterVector);
                    tc.Normalize();
                    tc *= t;
                    var tempv = temp.CenterVector + tc;
                    sum_len_x += temp.length * tempv.X;
                    sum_len_y += temp.length * tempv.Y;
                }
            }
            results.xs = sum_len_x / perimeter.length;
            results.ys = sum_len_y / perimeter.length;
        }

        /// <summary>
        /// 计算截面模量
        /// </summary>
        /// <param name="perimeter"></param>
        /// <param name="results"></param>
        private void Calculation_ModulusOfSection(IPerimeter perimeter, PlasticShearStessDistributionValues results)
        {
            // Moment of one trimmed segment: newLines holds its two end points, the midpoint is
            // shifted into centroid coordinates, and length times |x| (flag true, for Wy) or |y|
            // (flag false, for Wx) is returned.
            Func<Vector2D[], bool, double> lineModulus = new Func<Vector2D[], bool, double>((newLines, isCenterXElseCenterY) =>
            {
                //适配布尔运算处理后的线解析过程
                var temp = newLines[1] - newLines[0];  //线段
                var tempc = newLines[0] + temp / 2;    //线段图形中心点
                tempc.Translate(-results.xs, -results.ys);
                return temp.Length * Math.Abs(isCenterXElseCenterY ? tempc.X : tempc.Y);
            });
            // Moment of a trimmed arc: newArcs holds up to two sub-arcs as end point pairs [0],[1]
            // and [2],[3]; a pair with a null end is skipped, so a split that yields one piece
            // adds one term.
            Func<Vector2D, double, Vector2D[], bool, double> arcModulus = new Func<Vector2D, double, Vector2D[], bool, double>((centerVector, radius, newArcs, isCenterXElseCenterY) =>
            {
                //适配布尔运算处理后的圆弧解析过程
                double temp_value = 0;
                if ((newArcs[0] != null) && (newArcs[1] != null))
                {
                    var temparc0 = new ArcSection(centerVector, newArcs[0], newArcs[1], radius);
                    var temparc0_c = Arc_Centroid(temparc0);
                    temparc0_c.Translate(-results.xs, -results.ys);
                    temp_value += temparc0.length * Math.Abs(isCenterXElseCenterY ? temparc0_c.X : temparc0_c.Y);
                }
                if ((newArcs[2] != null) && (newArcs[3] != null))
                {
                    var temparc0 = new ArcSection(centerVector, newArcs[2], newArcs[3], radius);
                    var temparc0_c = Arc_Centroid(temparc0);
                    temparc0_c.Translate(-results.xs, -results.ys);
                    temp_value += temparc0.length * Math.Abs(isCenterXElseCenterY ? temparc0_c.X : temparc0_c.Y);
                }
                return temp_value;
            });
            double W1x = 0, W1y = 0;
            // Each axis is given as a point plus a direction: a horizontal line at height ys for
            // W1x and a vertical line at x = xs for W1y, both through the centroid.
            Vector2D Vector_Line_s_cx1 = new Vector2D(-perimeter.length, results.ys);//计算Wx的分割线
            Vector2D Vector_Line_d_cx1 = new Vector2D(1, 0);
            //
            Vector2D Vector_Line_s_cy1 = new Vector2D(results.xs, -perimeter.length);//计算Wy的分割线
            Vector2D Vector_Line_d_cy1 = new Vector2D(0, 1);

            Vector2D[] newlines = new Vector2D[2];
            Vector2D[] newarcs = new Vector2D[4];
            //计算指定方向的截面模量
            foreach (var section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    var temp = section as ILineSection;
                    // On a crossing, each piece is weighted by its own midpoint distance; a
                    // segment (-2,1)-(2,1) with centroid (0,0) would give |X| = 0 from its whole
                    // midpoint, but 2·1 + 2·1 = 4 once split at x = 0.
                    if (VectorGeo.LineTrimRight(temp.StartVector, temp.EndVector, Vector_Line_s_cy1, Vector_Line_d_cy1, out newlines))
                    {
                        W1y += lineModulus(newlines, true);
                        // newlines is reassigned by this call, so the first piece has to be summed
                        // before it runs.
                        VectorGeo.LineTrimLeft(temp.StartVector, temp.EndVector, Vector_Line_s_cy1, Vector_Line_d_cy1, out newlines);
                        W1y += lineModulus(newlines, true);
                    }
                    else
                    {
                        // No crossing means the segment lies on one side of the axis, so its
                        // midpoint distance times its length is exact.
                        var tempmit = temp.StartVector + ((temp.EndVector - temp.StartVector) / 2);
                        tempmit.Translate(-results.xs, -results.ys);
                        W1y += temp.length * Math.Abs(tempmit.X);
                    }

                    // Same steps against the horizontal axis, taking |y| for W1x.
                    if (VectorGeo.LineTrimRight(temp.StartVector, temp.EndVector, Vector_Line_s_cx1, Vector_Line_d_cx1, out newlines))
                    {
                        W1x += lineModulus(newlines, false);
                        VectorGeo.LineTrimLeft(temp.StartVector, temp.EndVector, Vector_Line_s_cx1, Vector_Line_d_cx1, out newlines);
                        W1x += lineModulus(newlines, false);
                    }
                    else
                    {
                        var tempmit = temp.StartVector + ((temp.EndVector - temp.StartVector) / 2);
                        tempmit.Translate(-results.xs, -results.ys);
                        W1x += temp.length * Math.Abs(tempmit.Y);
                    }
                }
                else
                {
                    var temp = section as IArcSection;
                    // Arcs follow the same scheme, with the trim calls returning sub-arc end
                    // points and the whole-arc fallback using Arc_Centroid.
                    if (VectorGeo.ArcTrimRight(temp.CenterVector, temp.StartVector, temp.EndVector, Vector_Line_s_cy1, Vector_Line_d_cy1, out newarcs))
                    {
                        W1y += arcModulus(temp.CenterVector, temp.Radius, newarcs, true);
                        VectorGeo.ArcTrimLeft(temp.CenterVector, temp.StartVector, temp.EndVector, Vector_Line_s_cy1, Vector_Line_d_cy1, out newarcs);
                        W1y += arcModulus(temp.CenterVector, temp.Radius, newarcs, true);
                    }
                    else
                    {
                        var tempmit = Arc_Centroid(temp);
                        tempmit.Translate(-results.xs, -results.ys);
                        W1y += temp.length * Math.Abs(tempmit.X);
                    }

                    if (VectorGeo.ArcTrimRight(temp.CenterVector, temp.StartVector, temp.EndVector, Vector_Line_s_cx1, Vector_Line_d_cx1, out newarcs))
                    {
                        W1x += arcModulus(temp.CenterVector, temp.Radius, newarcs, false);
                        VectorGeo.ArcTrimLeft(temp.CenterVector, temp.StartVector, temp.EndVector, Vector_Line_s_cx1, Vector_Line_d_cx1, out newarcs);
                        W1x += arcModulus(temp.CenterVector, temp.Radius, newarcs, false);
                    }
                    else
                    {
                        var tempmit = Arc_Centroid(temp);
                        tempmit.Translate(-results.xs, -results.ys);
                        W1x += temp.length * Math.Abs(tempmit.Y);
                    }
                }
            }
            // Results are written only after every section is summed; an empty section list leaves
            // both at 0.
            results.W1x = W1x;
            results.W1y = W1y;
        }

        /// <summary>
        /// 计算圆弧的图形中心
        /// </summary>
        /// <param name="arc"></param>
        /// <returns></returns>
        private Vector2D Arc_Centroid(IArcSection arc)
        {
            // Same formula as in Calculation_Centroid; arc.Angle is read in degrees and arc.length
            // must be nonzero.
            double t = ((2 * Math.Pow(arc.Radius, 2) * Math.Sin(arc.Angle / 2 * Math.PI / 180)) / arc.length);
            Vector2D tc = VectorGeo.BisectorsOfAnAngle(arc.StartVector - arc.CenterVector, arc.EndVector - arc.CenterVector);
            tc.Normalize();
            tc *= t;
            return arc.CenterVector + tc;
        }
    }
}
