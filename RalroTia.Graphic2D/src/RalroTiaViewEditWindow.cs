/*
 * A 2D edit window that lets the user click editable dimension lines and type new values. It
 * creates an EditController, passes its service provider on to it, and registers with the view
 * controller so model and design code changes relabel its coordinate system. Setting Picture moves
 * the mouse-over and click observers to the new picture's viewport. Clicks on editable dimension
 * lines reach EditController.SetDimensionLine, and hovering over editable objects switches the
 * cursor to a hand. A finished distance measurement is shown in a message box in viewport units.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FentaVan.Extensions;
using FentaVan.ViewGraphic;
using SellaVia.Common;
using RalroTia.Contracts;
using RalroTia.Services;

namespace RalroTia.Graphic2D
{
    public class RalroTiaViewEditWindow : frmViewEdit2D, IView, IMouseOverObserver, IMouseClickObserver
    {
        private IServiceProvider m_serviceProvider;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The axis labels start as "z" and "y" and are replaced on model or design code changes;
        /// the resize handler moves the insert point with the view box.
        /// </summary>
        private CoordinateSystem coordinateSystem = new CoordinateSystem(new Point(0, 0), new Point(50, 50), 2, "z", "y", RalroTiaColor.CoordinateSystemColor);

        public vp_Picture Picture
        {
            get { return base.Picture; }
            set
            {
                // Assigning the same picture again does nothing, so observers are not attached
                // twice.
                if (!ReferenceEquals(base.Picture, value))
                {
                    // The old viewport loses both observers before the swap, so it no longer
                    // reports to this window.
                    if (base.Picture != null)
                    {
                        ((IMouseOverHandler)this.Picture.Viewport).Detach((IMouseOverObserver)this);
                        ((IMouseClickHandler)this.Picture.Viewport).Detach((IMouseClickObserver)this);
                    }

                    base.Picture = value;
                    // A null picture leaves the window with no observers.
                    if (value == null)
                        return;
                    ((IMouseOverHandler)this.Picture.Viewport).Attach((IMouseOverObserver)this);
                    ((IMouseClickHandler)this.Picture.Viewport).Attach((IMouseClickObserver)this);
                    // Export file names come from GetFileName.
                    Picture.ContextMenuProvider.GetFileName = GetFileName;

                    var contextMenu = Picture.ContextMenuProvider.ContextMenu;
                    // Only the first menu item whose name contains "DXF" is hidden; the loop
                    // returns right after it.
                    for (var i = 0; i < contextMenu.Items.Count; i++)
                    {
                        if (contextMenu.Items[i].Name.Contains("DXF"))
                        {
                            contextMenu.Items[i].Visible = false;
                            return;
                        }
                    }
                }
            }
        }


        public IServiceProvider ServiceProvider
        {
            get { return m_serviceProvider; }
            set
            {
                if (m_serviceProvider != null)
                    m_serviceProvider.GetService<RalroTia.Services.IViewController>()?.Detach(this);

                m_serviceProvider = value;
                (EditController as EditController).ServiceProvider = value;

                if (m_serviceProvider != null)
                    m_serviceProvider.GetService<RalroTia.Services.IViewController>()?.Attach(this);
            }
        }

        public RalroTiaViewEditWindow()
        {
            this.InitializeComponent();
            this.EditController = new EditController();

            this.ViewBox.Resize += (s, e) =>
            {
                // Keeps the coordinate system 20 from the left and 70 above the bottom of the view
                // box, whatever its size.
                coordinateSystem.InsertPoint = new Point(20, ViewBox.Height - 70);
            };
        }

        private void RalroTiaViewEditWindow_Load(object sender, System.EventArgs e)
        {
            this.AutoFocus = false;
            this.ShowCoverOnly = true;
        }

        public override void Execute(object parameter)
        {
            base.Execute(parameter);
        }

        public void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Model":
                case "DesignCode":
                    {
                        // Axis labels depend on the design code: every RalroTia code uses x/y.
                        var viewControllerService = m_serviceProvider.GetService<RalroTia.Services.IViewController>();
                        // Returns without a redraw when no model is loaded.
                        if (viewControllerService?.Model == null)
                            return;

                        var m_Position = viewControllerService.Model as IPosition;
                        switch (m_Position.DesignCode)
                        {
                            default:
                                coordinateSystem.DrawStringH = "x";
                                coordinateSystem.DrawStringV = "y";
                                break;
                        }

                        // Redraws so the new labels show at once.
                        ViewBox.Refresh();
                    }
                    break;
            }
        }

        protected override void MeasureDistance_Stoped(object sender, EventArgs e)
        {
            // Distance in unit
            if (Picture.MeasureDistance.StartPoint != null)
            {
                // Both components and the total are converted by the viewport's LConv and labelled
                // with its UnitSymbol.
                var distanceh = Picture.Viewport.LConv(Picture.MeasureDistance.EndPoint.X - Picture.MeasureDistance.StartPoint.X);
                var distancev = Picture.Viewport.LConv(Picture.MeasureDistance.EndPoint.Y - Picture.MeasureDistance.StartPoint.Y);
                // Angle in degrees from atan2; dx = 3 and dy = 4 give 53.13°.
                var distanceAngle = System.Math.Atan2(distancev, distanceh) * 180 / System.Math.PI;
                var ss = Picture.Viewport.UnitSymbol();
                var msg = $"The distance is {Picture.Viewport.LConv(Picture.MeasureDistance.Distance):0.0####} {ss}.{"\n\r"}{"\n\r"}d{coordinateSystem.DrawStringH} = {distanceh:0.0####} {ss}; d{coordinateSystem.DrawStringV} = {distancev:0.0####} {ss}; angle = {distanceAngle:0.0####}°";
                MessageBox.Show(msg, "Distance", MessageBoxButtons.OK);
            }
            
            // The tool button is unchecked whether or not a distance was shown.
            var toolStripButton = MainToolStrip.Items.OfType<ToolStripButton>().Where(n => n.Name == "MeasureDistanceToolStripButton")
                .FirstOrDefault();
            if (toolStripButton != null) toolStripButton.Checked = false;
        }

        public void MouseOverChanged(object sender, MouseOverEventArgs e)
        {
            // The cursor returns to the default only when nothing is under the mouse and it was a
            // hand; a non-editable object leaves it unchanged.
            if (e.MouseOverObject == null && ViewBox.Cursor == Cursors.Hand)
                ViewBox.Cursor = Cursors.Default;
            else if (e.MouseOverObject is IEditable)
                ViewBox.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Comes before the edit window asks for the value, so the edit controller has picked
        /// what the clicked dimension line measures by then.
        /// </summary>
        void IMouseClickObserver.MouseClick(object sender, MouseClickEventArgs e)
        {
            var dimensionLine = e.ClickedObject as vp_Dimensional_Line;
            EIdentifier id;
            // Only lines marked allowEdit whose ID parses as an EIdentifier are passed on, along
            // with the Tag that picks an opening.
            if (dimensionLine != null && dimensionLine.allowEdit && Enum.TryParse(dimensionLine.ID, out id))
                (EditController as EditController).SetDimensionLine(id, dimensionLine.Tag);
        }

        /// <summary>
        /// Returns "Position" plus the model's name, or just "Position" when the model is not an
        /// IPosition.
        /// </summary>
        protected override string GetFileName()
        {
            var viewControllerService = m_serviceProvider.GetService<RalroTia.Services.IViewController>();
            if (viewControllerService?.Model is IPosition)
            {
                var m_Position = viewControllerService.Model as IPosition;
                return $"Position {m_Position.Name}";
            }
            return "Position";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ToolStripContainer1.ContentPanel.SuspendLayout();
            this.ToolStripContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ViewBox)).BeginInit();
            this.SuspendLayout();
            // 
            // ToolStripContainer1.ContentPanel
            // 
            this.ToolStripContainer1.ContentPanel.Size = new System.Drawing.Size(810, 511);
            // 
            // ViewBox
            // 
            this.ViewBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            // 
            // RalroTiaViewEditWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(810, 583);
            this.Name = "RalroTiaViewEditWindow";
            this.Text = "RalroTiaViewEditWindow";
            this.Load += new System.EventHandler(this.RalroTiaViewEditWindow_Load);
            this.ToolStripContainer1.ContentPanel.ResumeLayout(false);
            this.ToolStripContainer1.ResumeLayout(false);
            this.ToolStripContainer1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ViewBox)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
