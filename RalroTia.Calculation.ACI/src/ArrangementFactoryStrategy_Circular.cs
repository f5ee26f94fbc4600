/*
 * Circular columns reuse the rectangular logic unchanged; the base helpers test the geometry type
 * themselves.
 */
using RalroTia.Contracts;
using System;

namespace RalroTia.Calculation.ACI
{
	internal class ArrangementFactoryStrategy_Circular : ArrangementFactoryStrategy_Rectangular
	{
		public ArrangementFactoryStrategy_Circular(IServiceProvider container, IGeometryModel geometryModel) : base(container, geometryModel)
		{
		}
	}
}
