/*
 * Shows a picture on a PictureBox and works on it: every toolbar button and context-menu item runs
 * Execute with a command name, so buttons, menu and callers share one path. The mouse is routed by
 * shared state: a middle-button drag pans, the wheel zooms, and the Measure and ZoomWindow modes
 * take the left button until StopMode. With no mode, a left press goes to a registered draggable
 * object first; if none is hit, it goes to the viewport's click dispatch, which can open the
 * in-place edit of a dimension. Printing saves the zoom and pan, resets them, prints the whole
 * picture and restores them, so the screen keeps its view. Picture must be set first, because
 * Execute and the mouse handlers do nothing without it.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace FentaVan.ViewGraphic
{
    /// <summary>
    /// A window that shows a picture on its drawing surface (ViewBox) and works on it: zoom (all,
    /// in, out, window, mouse wheel, pan with the middle button), measure a distance, copy to the
    /// clipboard, preview, print, DXF, the font of the texts; dragging of the objects registered with
    /// the viewport, and in-place editing of editable dimensions through the EditController.
    /// The commands come from its toolbar, the surface's context menu, or Execute.
    /// </summary>
    public class frmViewEdit2D : Form
    {
        /// <summary>
        /// None lets a left press reach draggables and click observers; Measure and ZoomWindow keep
        /// the left button until StopMode.
        /// </summary>
        private enum EMouseMode { None, Measure, ZoomWindow }

        private vp_Picture m_Picture;
        private EMouseMode m_Mode;
        private IDragable m_Dragging;
        /// <summary>
        /// Device point of the first press in a mode; null until then. While it is set, Paint draws
        /// the dashed line or rectangle from it to m_LastPoint.
        /// </summary>
        private Point? m_PressPoint;
        /// <summary>
        /// Last mouse position, set on each press and move; panning moves by the difference from
        /// it, so the view follows the mouse one step at a time.
        /// </summary>
        private Point m_LastPoint;
        private bool m_Panning;
        /// <summary>
        /// The viewport's font when the picture was set; FontDefaultSize goes back to it.
        /// </summary>
        private Font m_DefaultFont;
        /// <summary>
        /// Kept so StartMode and StopMode can check it directly; the measure button is found by
        /// name through SetChecked.
        /// </summary>
        private ToolStripButton m_ZoomButton;

        public frmViewEdit2D()
        {
            ToolStripContainer1 = new ToolStripContainer();
            MainToolStrip = new ToolStrip();
            ViewBox = new PictureBox();

            ToolStripContainer1.Dock = DockStyle.Fill;
            ToolStripContainer1.TopToolStripPanel.Controls.Add(MainToolStrip);
            ToolStripContainer1.ContentPanel.Controls.Add(ViewBox);
            ViewBox.Dock = DockStyle.Fill;
            ViewBox.BackColor = Color.White;
            Controls.Add(ToolStripContainer1);

            AddButton("ZoomAllToolStripButton", "Zoom all", "ZoomAll");
            AddButton("ZoomPlusToolStripButton", "Zoom in", "ZoomPlus");
            AddButton("ZoomMinusToolStripButton", "Zoom out", "ZoomMinus");
            m_ZoomButton = AddButton("ZoomToolStripButton", "Zoom window", "Zoom");
            MainToolStrip.Items.Add(new ToolStripSeparator());
            AddButton("MeasureDistanceToolStripButton", "Measure distance", "MeasureDistance");
            AddButton("CopyToolStripButton", "Copy", "Copy");
            AddButton("PreViewToolStripButton", "Print preview", "PreView");
            AddButton("PrintToolStripButton", "Print", "Print");
            AddButton("DXFToolStripButton", "DXF", "DXF");
            AddButton("FontToolStripButton", "Font", "Font");

            ViewBox.Paint += ViewBox_Paint;
            ViewBox.Resize += (s, e) => ViewBox.Invalidate();
            ViewBox.MouseDown += ViewBox_MouseDown;
            ViewBox.MouseMove += ViewBox_MouseMove;
            ViewBox.MouseUp += ViewBox_MouseUp;
            ViewBox.MouseWheel += ViewBox_MouseWheel;
            // The form sees keys before the focused control, so Escape ends a mode while ViewBox
            // has the focus.
            KeyPreview = true;
            KeyDown += (s, e) =>
            {
                // Escape only matters during a mode; with none active it is ignored here.
                if (e.KeyCode == Keys.Escape && m_Mode != EMouseMode.None)
                {
                    StopMode();
                }
            };
        }

        /// <summary>
        /// The picture shown; setting it fills the surface's context menu.
        /// </summary>
        public vp_Picture Picture
        {
            get { return m_Picture; }
            set
            {
                // Unhooks the old picture's viewport, so its Refresh no longer invalidates this
                // surface.
                if (m_Picture != null)
                {
                    m_Picture.Viewport.Cover = null;
                }
                m_Picture = value;
                if (m_Picture == null)
                {
                    return;
                }
                m_Picture.Viewport.Cover = ViewBox;
                m_DefaultFont = m_Picture.Viewport.Font;
                ContextMenuStrip menu = m_Picture.ContextMenuProvider.ContextMenu;
                // Items are added only to an empty menu, so setting the same picture again adds no
                // duplicates, and a provider that already has items keeps them unchanged.
                if (menu.Items.Count == 0)
                {
                    AddMenuItem(menu, "ZoomAllToolStripMenuItem", "Zoom all", "ZoomAll");
                    AddMenuItem(menu, "CopyToolStripMenuItem", "Copy", "Copy");
                    AddMenuItem(menu, "PrintToolStripMenuItem", "Print", "Print");
                    AddMenuItem(menu, "DXFToolStripMenuItem", "DXF", "DXF");
                }
                ViewBox.ContextMenuStrip = menu;
                ViewBox.Invalidate();
            }
        }

        /// <summary>
        /// Edits the value of an editable dimension clicked on.
        /// </summary>
        public IEditController EditController { get; set; }

        public PictureBox ViewBox { get; }

        public ToolStrip MainToolStrip { get; }

        public ToolStripContainer ToolStripContainer1 { get; }

        /// <summary>
        /// Whether the surface takes the focus when the mouse moves over it.
        /// </summary>
        public bool AutoFocus { get; set; } = true;

        /// <summary>
        /// Shows the drawing surface only, without the window's own toolbar (the host has one).
        /// </summary>
        public bool ShowCoverOnly
        {
            get { return !ToolStripContainer1.TopToolStripPanelVisible; }
            set { ToolStripContainer1.TopToolStripPanelVisible = !value; }
        }

        /// <summary>
        /// The printer: a PrintDocument, or an object whose PrintDocument property gives one (the
        /// caller's printer settings); null prints on the default printer.
        /// </summary>
        public object Printer { get; set; }

        /// <summary>
        /// Runs a command by name: ZoomAll, ZoomPlus, ZoomMinus, Zoom, MeasureDistance, Copy, PreView,
        /// Print, DXF, Font, FontBiggerSize, FontDefaultSize, FontLesserSize. Other names do nothing.
        /// </summary>
        public virtual void Execute(object parameter)
        {
            if (parameter == null || m_Picture == null)
            {
                return;
            }
            vp_Viewport viewport = m_Picture.Viewport;
            switch (parameter.ToString())
            {
                case "ZoomAll":
                    // Reset does not refresh, so the surface is invalidated here; ZoomAt refreshes
                    // through Cover, which is ViewBox.
                    viewport.Reset();
                    ViewBox.Invalidate();
                    break;
                case "ZoomPlus":
                    // Zooms about the surface's centre. 0.8 is 1/1.25, so one step in and one out
                    // give back the same zoom and pan, up to rounding: the pan moves by (x −
                    // c)·(−0.25), then by 1.25·(x − c)·0.2, which cancels it.
                    viewport.ZoomAt(1.25, ViewBox.Width / 2f, ViewBox.Height / 2f);
                    break;
                case "ZoomMinus":
                    viewport.ZoomAt(0.8, ViewBox.Width / 2f, ViewBox.Height / 2f);
                    break;
                case "Zoom":
                    StartMode(EMouseMode.ZoomWindow);
                    break;
                case "MeasureDistance":
                    StartMode(EMouseMode.Measure);
                    break;
                case "Copy":
                    Copy();
                    break;
                case "PreView":
                    Print(true);
                    break;
                case "Print":
                    Print(false);
                    break;
                case "DXF":
                    ExportDXF();
                    break;
                case "Font":
                    // The dialog opens on the current font; the surface is repainted even when it
                    // is cancelled.
                    using (FontDialog dialog = new FontDialog { Font = viewport.Font })
                    {
                        if (dialog.ShowDialog(this) == DialogResult.OK)
                        {
                            viewport.Font = dialog.Font;
                        }
                    }
                    ViewBox.Invalidate();
                    break;
                case "FontBiggerSize":
                    // Grows one size unit per call, with no upper limit.
                    viewport.Font = new Font(viewport.Font.FontFamily, viewport.Font.Size + 1, viewport.Font.Style);
                    ViewBox.Invalidate();
                    break;
                case "FontLesserSize":
                    // Shrinks by one but not below 4: 8, 7, 6, 5, 4, then it stays at 4.
                    viewport.Font = new Font(viewport.Font.FontFamily, Math.Max(4, viewport.Font.Size - 1), viewport.Font.Style);
                    ViewBox.Invalidate();
                    break;
                case "FontDefaultSize":
                    // Arial 8, the viewport's own default, is used if no font was recorded.
                    viewport.Font = m_DefaultFont ?? new Font("Arial", 8);
                    ViewBox.Invalidate();
                    break;
            }
        }

        /// <summary>
        /// Called when measuring stops: after the second point, or when it is cancelled (then
        /// Picture.MeasureDistance.StartPoint is null).
        /// </summary>
        protected virtual void MeasureDistance_Stoped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The default name (without extension) of exported files.
        /// </summary>
        protected virtual string GetFileName()
        {
            // Both a missing GetFileName delegate and a null result from it give "Drawing".
            return m_Picture?.ContextMenuProvider.GetFileName?.Invoke() ?? "Drawing";
        }

        private ToolStripButton AddButton(string name, string text, string command)
        {
            ToolStripButton button = new ToolStripButton(text) { Name = name, DisplayStyle = ToolStripItemDisplayStyle.Text };
            button.Click += (s, e) => Execute(command);
            MainToolStrip.Items.Add(button);
            return button;
        }

        private void AddMenuItem(ContextMenuStrip menu, string name, string text, string command)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text) { Name = name };
            item.Click += (s, e) => Execute(command);
            menu.Items.Add(item);
        }

        private void StartMode(EMouseMode mode)
        {
            m_Mode = mode;
            // Drops any half-finished press, so a new mode starts with no rubber band.
            m_PressPoint = null;
            ViewBox.Cursor = Cursors.Cross;
            SetChecked("MeasureDistanceToolStripButton", mode == EMouseMode.Measure);
            m_ZoomButton.Checked = mode == EMouseMode.ZoomWindow;
            if (mode == EMouseMode.Measure)
            {
                // Clears the previous measurement so the measure line starts fresh.
                m_Picture.MeasureDistance.StartPoint = null;
                m_Picture.MeasureDistance.EndPoint = null;
            }
        }

        private void StopMode()
        {
            // The mode is copied before it is cleared, so the measuring cleanup below still runs.
            EMouseMode mode = m_Mode;
            m_Mode = EMouseMode.None;
            m_PressPoint = null;
            ViewBox.Cursor = Cursors.Default;
            m_ZoomButton.Checked = false;
            ViewBox.Invalidate();
            if (mode == EMouseMode.Measure)
            {
                // No end point means measuring was cancelled; clearing the start point is how
                // MeasureDistance_Stoped tells a cancel from a finished measurement.
                if (m_Picture.MeasureDistance.EndPoint == null)
                {
                    m_Picture.MeasureDistance.StartPoint = null;
                }
                MeasureDistance_Stoped(this, EventArgs.Empty);
                SetChecked("MeasureDistanceToolStripButton", false);
            }
        }

        private void SetChecked(string name, bool isChecked)
        {
            foreach (ToolStripItem item in MainToolStrip.Items)
            {
                if (item.Name == name && item is ToolStripButton button)
                {
                    button.Checked = isChecked;
                }
            }
        }

        private void ViewBox_Paint(object sender, PaintEventArgs e)
        {
            if (m_Picture == null)
            {
                return;
            }
            // The surface is drawn in screen units, even after a print.
            m_Picture.Viewport.Printing = false;
            // The target follows the client size on each paint; redraw is false because Size would
            // otherwise invalidate ViewBox from inside its own Paint and repaint without end.
            m_Picture.Viewport.Size(0, 0, ViewBox.ClientSize.Width, ViewBox.ClientSize.Height, false);
            m_Picture.DrawOnScreen(e.Graphics);
            // The rubber band is drawn after the picture, so it lies on top of it.
            if (m_PressPoint.HasValue)
            {
                using (Pen pen = new Pen(Color.Gray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                {
                    Point a = m_PressPoint.Value;
                    if (m_Mode == EMouseMode.Measure)
                    {
                        e.Graphics.DrawLine(pen, a, m_LastPoint);
                    }
                    else
                    {
                        // Min and max of both corners give a positive size even when the mouse
                        // moves up or left of the press.
                        e.Graphics.DrawRectangle(pen, Rectangle.FromLTRB(Math.Min(a.X, m_LastPoint.X), Math.Min(a.Y, m_LastPoint.Y),
                            Math.Max(a.X, m_LastPoint.X), Math.Max(a.Y, m_LastPoint.Y)));
                    }
                }
            }
        }

        private void ViewBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_Picture == null)
            {
                return;
            }
            // Set before any branch, so a pan's first move is measured from the press point.
            m_LastPoint = e.Location;
            if (e.Button == MouseButtons.Middle)
            {
                // Middle-button panning runs beside any mode and does not touch it.
                m_Panning = true;
                return;
            }
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            vp_Viewport viewport = m_Picture.Viewport;
            switch (m_Mode)
            {
                case EMouseMode.Measure:
                    // Converted through the transform of the last paint, so it gives the world
                    // point under the mouse as it is now shown.
                    vp_Point point = new vp_Point(viewport.get_X_phys(e.X), viewport.get_Y_phys(e.Y));
                    // The first press sets the start and shows the rubber line; the second sets
                    // the end and ends the mode.
                    if (!m_PressPoint.HasValue)
                    {
                        m_PressPoint = e.Location;
                        m_Picture.MeasureDistance.StartPoint = point;
                    }
                    else
                    {
                        m_Picture.MeasureDistance.EndPoint = point;
                        StopMode();
                    }
                    return;
                case EMouseMode.ZoomWindow:
                    m_PressPoint = e.Location;
                    return;
            }
            // Draggables come first; a press that hits one never reaches the click observers.
            m_Dragging = viewport.FindDragable(e);
            if (m_Dragging != null)
            {
                return;
            }
            // The observers are told of the click even when nothing is hit.
            object clicked = viewport.OnMouseClick(e);
            // Editing needs all of these: an editable, clickable dimension and an edit controller.
            // EditValue does not receive the dimension itself.
            if (clicked is vp_Dimensional_Line dimension && dimension.allowEdit && dimension.allowMouseClick && EditController != null)
            {
                EditValue();
            }
        }

        private void ViewBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_Picture == null)
            {
                return;
            }
            if (AutoFocus && !ViewBox.Focused)
            {
                ViewBox.Focus();
            }
            // The branch order means hover changes are not sent while panning, dragging or drawing
            // a rubber band. Example: moving from x 100 to 104 pans by 4.
            if (m_Panning)
            {
                m_Picture.Viewport.Pan(e.X - m_LastPoint.X, e.Y - m_LastPoint.Y);
            }
            else if (m_Dragging != null)
            {
                m_Dragging.OnMouseMove(this, new MouseDragArgs(e.X, e.Y));
            }
            else if (m_PressPoint.HasValue)
            {
                // Only repaints, so the rubber band follows the mouse.
                ViewBox.Invalidate();
            }
            else
            {
                m_Picture.Viewport.OnMouseMove(e);
            }
            m_LastPoint = e.Location;
        }

        private void ViewBox_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing any button ends panning.
            m_Panning = false;
            if (m_Dragging != null)
            {
                IDragable dragging = m_Dragging;
                // The field is cleared before release is called, then the surface is repainted at
                // the final position.
                m_Dragging = null;
                dragging.release();
                ViewBox.Invalidate();
                return;
            }
            if (m_Mode == EMouseMode.ZoomWindow && m_PressPoint.HasValue)
            {
                Point a = m_PressPoint.Value;
                // The window is taken before StopMode clears m_PressPoint. ZoomTo ignores
                // rectangles under 2 wide or high, so a plain click just ends the mode.
                RectangleF window = RectangleF.FromLTRB(Math.Min(a.X, e.X), Math.Min(a.Y, e.Y), Math.Max(a.X, e.X), Math.Max(a.Y, e.Y));
                StopMode();
                m_Picture.Viewport.ZoomTo(window);
            }
        }

        private void ViewBox_MouseWheel(object sender, MouseEventArgs e)
        {
            // Each wheel event is one step, whatever its size; a zero delta counts as zoom out.
            // The point under the mouse stays where it is.
            m_Picture?.Viewport.ZoomAt(e.Delta > 0 ? 1.25 : 0.8, e.X, e.Y);
        }

        /// <summary>
        /// Asks for the new value of the clicked dimension until the edit controller takes it or
        /// the user cancels.
        /// </summary>
        private void EditValue()
        {
            // Starts from the current value; after a rejected value the dialog shows the text last
            // typed, not the original.
            string value = EditController.GetValue();
            while (true)
            {
                value = ValueDialog.Ask(this, EditController.GetCaption(), value, EditController.GetUnitSymbol());
                if (value == null)
                {
                    return;
                }
                // A value is taken only if SetValue accepts it and no error is left; otherwise the
                // message is shown and the user is asked again.
                if (EditController.SetValue(value) && !EditController.HasError)
                {
                    ViewBox.Invalidate();
                    return;
                }
                MessageBox.Show(this, EditController.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void Copy()
        {
            // At least 1 pixel, because a Bitmap cannot be created with zero width or height, as
            // when the window is minimized.
            int width = Math.Max(1, ViewBox.ClientSize.Width);
            int height = Math.Max(1, ViewBox.ClientSize.Height);
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    // The bitmap has the client size, and the next Paint sets the target again
                    // anyway.
                    m_Picture.Viewport.Size(0, 0, width, height, false);
                    m_Picture.DrawOnScreen(g);
                }
                Clipboard.SetImage(bitmap);
            }
        }

        /// <summary>
        /// Prints the whole picture on one page, fitted into the page's margins.
        /// </summary>
        private void Print(bool preview)
        {
            // Tries a PrintDocument given directly, then one read through a public PrintDocument
            // property, then the default printer's document.
            PrintDocument document = Printer as PrintDocument
                ?? Printer?.GetType().GetProperty("PrintDocument")?.GetValue(Printer, null) as PrintDocument
                ?? new PrintDocument();
            document.DocumentName = GetFileName();
            vp_Viewport viewport = m_Picture.Viewport;
            // Runs for each page: the whole picture is drawn at zoom 1 with no pan and in printer
            // units. The finally restores the screen's zoom and pan even if drawing throws.
            PrintPageEventHandler handler = (s, e) =>
            {
                float[] view = viewport.SaveView();
                viewport.Reset();
                viewport.Printing = true;
                try
                {
                    m_Picture.Print(e);
                }
                finally
                {
                    viewport.Printing = false;
                    viewport.RestoreView(view);
                }
            };
            document.PrintPage += handler;
            try
            {
                if (preview)
                {
                    using (PrintPreviewDialog dialog = new PrintPreviewDialog { Document = document })
                    {
                        // The preview draws its pages through the same handler.
                        dialog.ShowDialog(this);
                    }
                }
                else
                {
                    using (PrintDialog dialog = new PrintDialog { Document = document, UseEXDialog = true })
                    {
                        if (dialog.ShowDialog(this) == DialogResult.OK)
                        {
                            // Prints only when the print dialog is confirmed.
                            document.Print();
                        }
                    }
                }
            }
            finally
            {
                // Removing the handler keeps a caller's own document from collecting handlers over
                // repeated prints.
                document.PrintPage -= handler;
                ViewBox.Invalidate();
            }
        }

        private void ExportDXF()
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "DXF (*.dxf)|*.dxf";
                dialog.DefaultExt = "dxf";
                // Suggests the exported file name with the DXF extension.
                dialog.FileName = GetFileName() + ".dxf";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    m_Picture.DXF(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// The small input window of the in-place edit: caption, value, unit, OK and Cancel.
        /// </summary>
        private static class ValueDialog
        {
            /// <summary>
            /// The text typed, or null when cancelled.
            /// </summary>
            public static string Ask(IWin32Window owner, string caption, string value, string unit)
            {
                using (Form form = new Form())
                {
                    // A fixed-size dialog centred on the edit window, without a taskbar entry.
                    form.FormBorderStyle = FormBorderStyle.FixedDialog;
                    form.StartPosition = FormStartPosition.CenterParent;
                    form.MinimizeBox = false;
                    form.MaximizeBox = false;
                    form.ShowInTaskbar = false;
                    form.ClientSize = new Size(300, 70);
                    Label label = new Label { Text = caption, Location = new Point(8, 12), AutoSize = true };
                    TextBox box = new TextBox { Text = value, Location = new Point(90, 8), Width = 140 };
                    Label unitLabel = new Label { Text = unit, Location = new Point(236, 12), AutoSize = true };
                    Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(134, 40) };
                    Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(216, 40) };
                    form.Controls.AddRange(new Control[] { label, box, unitLabel, ok, cancel });
                    // Enter presses OK and Escape presses Cancel.
                    form.AcceptButton = ok;
                    form.CancelButton = cancel;
                    // Closing by the title bar also yields Cancel, so it returns null and
                    // EditValue stops.
                    return form.ShowDialog(owner) == DialogResult.OK ? box.Text : null;
                }
            }
        }
    }
}
