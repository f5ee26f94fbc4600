using FentaVan.Extensions;
using RalroTia.Contracts;
using SellaVia.Common;
using SellaVia.Data;
using System;

namespace RalroTia.Services
{
    /// <summary>
    /// The current position during a print or DXF run. Made when the run begins: it notes what is
    /// current and switches the calculation on selection off, as the run calculates each position
    /// itself. Select makes a position current as the project tree selects it, so that the
    /// validation (which the calculation and the report read) is its own, and calculates it. End
    /// makes the position that was current current again, calculated again if it was calculated
    /// before, so that the results on show are its own.
    /// </summary>
    internal class RunSelection
    {
        private readonly ICalculationService m_calculation;
        private readonly IViewController m_viewController;
        private readonly StructureData m_root;
        private readonly bool m_calculated;
        private readonly bool m_enabled;
        private readonly IModel m_current;
        private readonly DataElement m_selected;

        public RunSelection(IServiceProvider container)
        {
            m_calculation = container.GetService<ICalculationService>();
            m_viewController = container.GetService<IViewController>();
            m_root = container.GetService<IDataElementService>().Root;
            m_calculated = m_calculation.Results != null;
            m_current = m_viewController.Model;
            m_selected = m_root.SelectedElement;
            m_enabled = m_calculation.Enabled;
            m_calculation.Enabled = false;
        }

        public void Select(IPosition position)
        {
            m_root.SelectedElement = (DataElement)position;
            m_calculation.Start(position);
        }

        public void End()
        {
            m_root.SelectedElement = m_selected;
            m_viewController.Model = m_current;
            m_calculation.Enabled = m_enabled;
            if (m_calculated)
                m_calculation.Start();
            else
                m_calculation.Clear();
        }
    }
}
