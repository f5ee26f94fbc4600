using FentaVan.Extensions;
using FentaVan.ViewGraphic;
using RalroTia.Contracts;
using RalroTia.Windows;
using SellaVia.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace RalroTia.Services
{
    /// <summary>
    /// The DXF run (ribbon "DXF run"): the wizard picks the positions, and the DXF drawing of each
    /// (RalroTia.Graphic2D's Create2DGraphicForDXF: header, plan, section) is written, one file per position.
    /// </summary>
    internal class MergedDXFService : IMergedDXFService, IService, IDelayLoadService
    {
        private IServiceProvider m_container;

        public string Name { get { return GetType().FullName; } }

        public void OnContainerLoadFinished(IServiceProvider container)
        {
            m_container = container.ThrowIfNull(nameof(container));
        }

        /// <summary>
        /// Shows the wizard; once it is finished with positions ticked, asks for the folder of the
        /// files and writes them.
        /// </summary>
        public void Show()
        {
            List<IPosition> positions = Wizard.SelectPositions(m_container);
            if (positions == null || positions.Count == 0)
                return;

            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                    Write(positions, dialog.SelectedPath);
            }
        }

        /// <summary>
        /// Each position into "Position &lt;name&gt;.dxf" in the folder path, the name the 2D view
        /// gives its exports. Existing files are overwritten. Each position is made current and
        /// calculated first (the header names the rails of the calculation's results); at the end
        /// the position that was current is current again (RunSelection).
        /// </summary>
        internal void Write(IList<IPosition> positions, string path)
        {
            IGraphic2DService graphic2D = m_container.GetService<IGraphic2DService>();
            var run = new RunSelection(m_container);
            foreach (IPosition position in positions)
            {
                // The viewport of the 2D view's picture.
                var viewport = new vp_Viewport();
                viewport.PrinterMeasure = vp_Viewport.eLongMeasure.Millimeter;
                viewport.SecondaryLMeasure = vp_Viewport.eLongMeasure.Millimeter;
                viewport.TextPortrayal = vp_Viewport.eTextPortrayal.FontSize;
                viewport.DXFLayer = "RalroTia";
                var picture = new vp_Picture(viewport);
                run.Select(position);
                picture.Add(graphic2D.Create2DGraphicForDXF(position, picture.Viewport));
                picture.DXF(Path.Combine(path, $"Position {position.Name}.dxf"));
            }

            run.End();
        }
    }

    public class MergedDXFServiceFactory : IServiceFactory
    {
        public IService CreateService()
        {
            return new MergedDXFService();
        }
    }
}
