/*
 * Strategy for circular columns that reuses the rectangular strategy as it is and only passes its
 * constructor arguments on.
 */
using System;
using SellaVia.Math;
using RalroTia.Contracts;


namespace RalroTia.Calculation.AUS
{
    internal class ArrangementFactoryStrategy_Circular : ArrangementFactoryStrategy_Rectangular
    {
        public ArrangementFactoryStrategy_Circular(IServiceProvider container, IGeometryModel geometryModel) : base(container, geometryModel)
        {
        }
    }
}
