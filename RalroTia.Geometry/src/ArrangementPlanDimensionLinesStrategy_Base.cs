using System.Collections.Generic;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Builds the plan dimension lines between the column and the rails of an arrangement.
    /// </summary>
    internal abstract class ArrangementPlanDimensionLinesStrategy_Base
    {
        protected IGeometryModel m_Model;
        protected IArrangement m_Arrangement;

        public ArrangementPlanDimensionLinesStrategy_Base(IGeometryModel model, IArrangement arrangement)
        {
            m_Model = model;
            m_Arrangement = arrangement;
        }

        public abstract List<IDimensionLineGeometry> Create();
    }
}
