/*
 * Declares an internal class with no fields, properties or methods, so on its own it holds no
 * state and runs no calculation.
 */
using System.Drawing;
using SellaVia.Math;
using RalroTia.Contracts;
using RalroTia.Contracts.Constructions;
using RalroTia.Contracts.Constructions.Charts;
using RalroTia.Contracts.Constructions.Holes;
using RalroTia.Contracts.Constructions.Rails;
using RalroTia.Contracts.DeflectionHoles;
using RalroTia.Contracts.Extensions;
using RalroTia.Contracts.Wrapper;
using Point = System.Drawing.Point;

namespace RalroTia.Calculation.EC2.Strategies
{
    internal class CalculationStrategy_Arrangement
    {
    }
}
