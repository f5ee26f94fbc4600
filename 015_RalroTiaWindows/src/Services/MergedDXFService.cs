using FentaVan.Extensions;
using FentaVan.ViewGraphic;
using RalroTia.Contracts;
using RalroTia.Windows;
using SellaVia;
using SellaVia.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace RalroTia.Services
{
    /// <summary>
    /// The DXF run (ribbon "DXF run"): the wizard picks the positions, and the DXF drawing of each
    /// (012's Create2DGraphicForDXF: header, plan, section) is written, one file per position or,
    /// with the setting DXFRun/Output Single, all in one file.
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
        /// files (Multiple) or for the one file (Single) and writes them.
        /// </summary>
        public void Show()
        {
            List<IPosition> positions = Wizard.SelectPositions(m_container);
            if (positions == null || positions.Count == 0)
                return;

            EDXFRunOutput output = Setting.GetValue("DXFRun", "Output", EDXFRunOutput.Multiple);
            if (output == EDXFRunOutput.Single)
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.Filter = "DXF (*.dxf)|*.dxf";
                    dialog.DefaultExt = "dxf";
                    dialog.FileName = "Positions.dxf";
                    if (dialog.ShowDialog() == DialogResult.OK)
                        Write(positions, dialog.FileName, output);
                }
            }
            else
            {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                        Write(positions, dialog.SelectedPath, output);
                }
            }
        }

        /// <summary>
        /// Multiple: each position into "Position &lt;name&gt;.dxf" in the folder path, the name the 2D
        /// view gives its exports. Single: all positions into the file path, side by side from left
        /// to right, 500 apart. Existing files are overwritten. Each position is calculated first
        /// (the header names the rails of the calculation's results); at the end the current
        /// position is calculated again if it was calculated before.
        /// </summary>
        internal void Write(IList<IPosition> positions, string path, EDXFRunOutput output)
        {
            ICalculationService calculation = m_container.GetService<ICalculationService>();
            IGraphic2DService graphic2D = m_container.GetService<IGraphic2DService>();
            bool calculated = calculation.Results != null;
            vp_Picture picture = null;
            float right = 0;
            foreach (IPosition position in positions)
            {
                if (picture == null || output == EDXFRunOutput.Multiple)
                {
                    // The viewport of the 2D view's picture.
                    var viewport = new vp_Viewport();
                    viewport.PrinterMeasure = vp_Viewport.eLongMeasure.Millimeter;
                    viewport.SecondaryLMeasure = vp_Viewport.eLongMeasure.Millimeter;
                    viewport.TextPortrayal = vp_Viewport.eTextPortrayal.FontSize;
                    viewport.DXFLayer = "RalroTia";
                    picture = new vp_Picture(viewport);
                }
                calculation.Start(position);
                vp_PartPicture drawing = graphic2D.Create2DGraphicForDXF(position, picture.Viewport);
                if (picture.Collection.Count > 0)
                {
                    drawing.Move(right + 500 - drawing.Bounds.Left, 0);
                    drawing.Reset();
                }
                right = drawing.Bounds.Right;
                picture.Add(drawing);
                if (output == EDXFRunOutput.Multiple)
                    picture.DXF(Path.Combine(path, $"Position {position.Name}.dxf"));
            }
            if (output == EDXFRunOutput.Single)
                picture.DXF(path);

            if (calculated)
                calculation.Start();
            else
                calculation.Clear();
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
