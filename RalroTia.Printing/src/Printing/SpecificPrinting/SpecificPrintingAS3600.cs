/*
 * Renders the AS3600 punching-shear design report for one column position onto a paged Graphics
 * surface: a header, the input data with a 2D input graphic, the result graphics with a rail
 * summary, and the step-by-step verification formulas. Results come from the calculation service
 * as an IAS3600Results reference taken once in the constructor; when it is absent,
 * PrintCalculation prints only its heading and the input section leaves out the torsion-strip
 * moments. All output goes through the base class's shared page frame, which tracks the current
 * row; text rows, formulas, graphics and tables each move it forward. Graphics and tables check
 * the room left on the page before placing themselves, draw only when the current row lies on the
 * frame's current page, and still advance the row otherwise, so the layout stays the same on every
 * pass. The three proof sections run in a fixed order, and the two later ones return early when
 * their own preconditions on the results fail.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using FentaVan.Extensions;
using FentaVan.Printing.Table;
using SellaVia;
using SellaVia.Data.Elements;
using SellaVia.Math;
using SellaVia.Measurement;
using RalroTia.Contracts;
using RalroTia.Contracts.Results;
using RalroTia.Printing.Common;
using RalroTia.Printing.Interfaces;
using RalroTia.Printing.Ressources;
using RalroTia.Services;
using RalroTia.Validation;
using TableCells = FentaVan.Printing.Table.TableCells;

namespace RalroTia.Printing.SpecificPrinting
{
    /// <summary>
    /// Implements ISpecificPrinting for the AS3600 design code. Position must be set before
    /// PrintHeader, PrintInput or PrintCalculation are called, because each of them reads _position
    /// without a null check.
    /// </summary>
    internal class SpecificPrintingAS3600 : SpecificPrintingBase, ISpecificPrinting
    {
        /// <summary>
        /// The position being printed; it supplies the column, slab, loading, opening and stud
        /// inputs that PrintInput and PrintHeader write out, and it is handed to the graphic
        /// service to build each drawing.
        /// </summary>
        private IPosition _position;
        private IServiceProvider _serviceProvider;

        private int _tabStop;
        /// <summary>
        /// Horizontal tab stops in page-frame units, all set in the constructor. _tabStopLeft
        /// indents labels. _tabStopLeftFormula places proof formulas one unit further right.
        /// _tabStopInputValue is the column for input values. _tabStopHeader2 starts the right-hand
        /// header column and also limits the width of the project line.
        /// </summary>
        private int _tabStopLeft;
        private int _tabStopLeftFormula;
        private int _tabStopHeader2;
        private int _tabStopInputValue;
        /// <summary>
        /// Column at which the rail summary in PrintCalculation aligns its "= value" parts, so the
        /// values line up under each other whatever the label length.
        /// </summary>
        private int _tabStopCalculationtValue;
        /// <summary>
        /// Left offset of the opening tables; the table widths are reduced by the same amount so
        /// the tables still end at the right page edge.
        /// </summary>
        private int _tabStopOpeningTable;
        private int _tabStopFormula;
        /// <summary>
        /// Produces the inline bold and tab markers that are embedded in strings passed to
        /// OutTextRowf, alongside the literal tag strings used elsewhere in this class.
        /// </summary>
        protected IPageFrameFormatProvider _format;
        /// <summary>
        /// Snapshot of the AS3600 results; it stays null when the calculation service has no
        /// results or holds results of another type, and the result printing checks for that.
        /// </summary>
        private IAS3600Results m_results;

        /// <summary>
        /// Units used for the cell values of the opening tables; the numbers are written without
        /// unit symbols because the headers already carry the mm symbol.
        /// </summary>
        internal static MeasurementUnit<Linear> _linearUnit = Linear.mm;
        internal static MeasurementUnit<Surface> _surfaceUnit = Surface.mm2;
        protected String Dot { get; }
        /// <summary>
        /// Height used for both the header row and the data rows of the opening tables.
        /// </summary>
        private const float tableRowHeight = 5F;

        /// <summary>
        /// Sets the fixed tab stops and the formatter, then reads the calculation results once;
        /// results that the calculation service produces later are not seen by this instance.
        /// </summary>
        public SpecificPrintingAS3600(IServiceProvider serviceProvider)
        {
            _tabStopLeft = 12;
            _tabStopLeftFormula = 13;
            _tabStopHeader2 = 80;
            _tabStopInputValue = 60;
            _tabStopCalculationtValue = 100;
            _tabStopOpeningTable = 40;
            _tabStopFormula = 90;

            _format = new PageFrameFormatProvider();

            Dot = '\u00B7'.ToString();

            this._serviceProvider = serviceProvider;
            var calcService = _serviceProvider.GetService<ICalculationService>();
            // The type test keeps m_results null for any result object that is not IAS3600Results,
            // so every later use of m_results can rely on the AS3600 members being present.
            if (calcService.Results != null && calcService.Results is IAS3600Results)
            {
                m_results = calcService.Results as IAS3600Results;
            }
        }

        #region ISpecificPrinting

        public IPosition Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public int TabStop
        {
            get { return _tabStop; }
            set { _tabStop = value; }
        }

        public IServiceProvider ServiceProvider
        {
            get { return _serviceProvider; }
            set { _serviceProvider = value; }
        }

        /// <summary>
        /// Always false, so callers that consult this flag see no graphic section for this design
        /// code; the graphics this class draws are placed inline by PrintInput and PrintCalculation
        /// instead.
        /// </summary>
        public bool IsShowGraphic
        {
            get { return false; }
        }

        /// <summary>
        /// PrintGraphicInfoText writes nothing, so it takes no rows.
        /// </summary>
        public int GraphicInfoTextRowCount => 0;

        /// <summary>
        /// Prints the design solution: the heading, then the plan and section result graphics, a
        /// per-rail-type summary, the validation warnings and finally the proofs. With no AS3600
        /// results, only the heading is written.
        /// </summary>
        public void PrintCalculation(Graphics g, int Page)
        {
            // Keeps 28 rows together with the heading, so the heading is not left alone at the
            // bottom of a page above the graphics that follow.
            CheckPagination(28);

            _pageFrame.OutTextRowf(g, $"</BOLD+UNL/{PrintingRessource.DesignSolution}: (AS3600:2018 + Lim & Rangan Method)/>", true);
            var calcService = _serviceProvider.GetService<ICalculationService>();
            if (this.m_results != null && this.m_results != null)
            {
                // Plan first, then section: each graphic sets the row below itself, so the section
                // graphic starts under the plan graphic.
                this.PrintPlanResultGraphic(g, Page, this.m_results);
                this.PrintSectionResultGraphic(g, Page, this.m_results);

                // The rail summary is skipped when there are no main rails or the list is empty,
                // and the total-studs line is skipped with it.
                if (this.m_results.MainRails != null && this.m_results.MainRails.Count > 0)
                {
                    String stud_str = "";
                    int studCount = 0;

                    foreach (var mainRail in this.m_results.MainRails)
                    {
                        // One-based number of this rail type, found by its position in the list;
                        // it is only shown when there is more than one rail type.
                        int n = this.m_results.MainRails.IndexOf(mainRail) + 1;
                        // With a single rail type the numbered bold heading is left out and the
                        // values are printed directly.
                        if (this.m_results.MainRails.Count > 1)
                        {
                            this._pageFrame.OutTextRowf(g, $"{_format.Bold(PrintingRessource.MainRailType)} {_format.Bold(n.ToString())}",
                                true);
                            this._pageFrame.OutTextRow(false);
                        }

                        this._pageFrame.OutTextRowf(g,
                            $"{PrintingRessource.TotalNumberOfMainRails} {_format.Tab(_tabStopCalculationtValue)}= {mainRail.RailCount}",
                            true);
                        this._pageFrame.OutTextRowf(g,
                            $"{PrintingRessource.StudBarDiameter} {_format.Tab(_tabStopCalculationtValue)}= {mainRail.StudDiameter.ToString(Linear.mm, true)}",
                            true);
                        this._pageFrame.OutTextRowf(g,
                            $"{PrintingRessource.MainRailLength} {_format.Tab(_tabStopCalculationtValue)}= {mainRail.RailLength.ToString(Linear.mm, true)}",
                            true);
                        this._pageFrame.OutTextRowf(g,
                            $"{PrintingRessource.NumberOfStudsPerMainRail} {_format.Tab(_tabStopCalculationtValue)}= {mainRail.StudCount}",
                            true);
                        this._pageFrame.OutTextRowf(g,
                            $"{PrintingRessource.StudSpacing} {_format.Tab(_tabStopCalculationtValue)}= {mainRail.StudDistance.ToString(Linear.mm, true)}",
                            true);

                        // Collects a "count x studs" token for each rail type; for example, 4
                        // rails of 6 studs and 8 rails of 5 studs give "4x6 8x5 " and a stud total
                        // of 4·6 + 8·5 = 64.
                        stud_str +=
                            $"{mainRail.RailCount}x{mainRail.StudCount} ";

                        studCount += mainRail.RailCount * mainRail.StudCount;
                        this._pageFrame.OutTextRowf(g,
                            $"{PrintingRessource.StudHeight} {_format.Tab(_tabStopCalculationtValue)}= {mainRail.StudHeight.ToString(Linear.mm, true)}",
                            true);
                        this._pageFrame.OutTextRow(false);
                    }

                    int shear_studCount = 0;
                    // Writes the breakdown after the bold label and the bold total at the value
                    // column, e.g. "… 4x6 8x5 = 64"; the multi-row output lets a long breakdown
                    // wrap.
                    this._pageFrame.OutTextMultiRowf(g,
                        $"{_format.Bold(PrintingRessource.TotalNumberOfStuds)} {stud_str} {_format.Tab(_tabStopCalculationtValue)}= {_format.Bold((studCount + shear_studCount).ToString())}");
                    this._pageFrame.OutTextRow(false);
                }

                // Only validation states with Warning status are printed here; errors and other
                // states are not listed.
                var warnings = this.m_results.ValidationStates.Where(n => n.State == EValidationStatus.Warning);
                // The underlined "Warning" heading appears whenever any warning exists, but the
                // loop below prints a message only for warnings with ErrorId 19, so other warnings
                // leave just the heading.
                if (warnings.Any())
                {
                    _pageFrame.OutTextRowf(g, "</UNL/Warning/>");
                    foreach (var validationWarining in warnings)
                    {
                        if (validationWarining.ErrorId.Value == 19)
                        {
                            _pageFrame.OutTextMultiRowf(g,
                                $"This design exceeds normal manufacturing limits. Please speak to Meldator.");
                        }
                    }
                }

                // A blank row separates the warnings or rail summary from the verification
                // section.
                this._pageFrame.OutTextRow(false);
                this.PrintProofs(g, Page, this.m_results);
            }
        }

        public void PrintGraphicCutInfoText(Graphics g, int Page)
        {
        }

        public void PrintGraphicInfoText(Graphics g, int Page)
        {
        }

        /// <summary>
        /// Writes the page header: program name with the file version, the design code, a rule
        /// line, then two columns of project data (project, column name and floor level on the
        /// left; file name, date and author at _tabStopHeader2), closed by another rule line.
        /// </summary>
        public void PrintHeader(Graphics g, int Page)
        {
            // Takes the version from the entry assembly, or from this assembly when there is no
            // entry assembly, e.g. when hosted by a process without a managed entry point.
            String fileVersion = FileVersionInfo.GetVersionInfo((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location).FileVersion;
            var calcService = _serviceProvider.GetService<ICalculationService>();
            var valueProviderService = _serviceProvider.GetService<IValueProviderService>();
            var project = _serviceProvider.GetService<IDataElementService>().Root.Project;

            _pageFrame.OutTextRowf(g,
                $"{"Ralrotia"} - {PrintingRessource.PunchingShearReinforcementDesignProgram}, {fileVersion}");
            // Uses the design code reported by the results when they exist, otherwise the design
            // code set on the position.
            var designCode = this.m_results != null ? this.m_results.DesignCode : this._position.DesignCode.ToString();
            _pageFrame.OutTextRowf(g, $"{PrintingRessource.Standard}: {designCode}");

            _pageFrame.LineRow(g);

            // The project line is drawn into the current row, and the file name written next at
            // _tabStopHeader2 shares that row, which is why the project rectangle is only
            // _tabStopHeader2 wide.
            this.PrintProject(g, Page, project);

            _pageFrame.OutTextRowf(g,
                $"</TAB/{this._tabStopHeader2}/>{PrintingRessource.FileName}: {(valueProviderService.FileName != null ? valueProviderService.FileName : string.Empty)}",
                true);

            // Passing false keeps the cursor on this row, so the date written next at
            // _tabStopHeader2 appears on the same line; the floor level and author lines below are
            // paired the same way.
            _pageFrame.OutTextRowf(g, $"{PrintingRessource.ColumnName}: {this._position.Name}", false);

            _pageFrame.OutTextRowf(g,
                $"</TAB/{this._tabStopHeader2}/>{PrintingRessource.Date}: {DateTime.Now.ToShortDateString()}", true);

            _pageFrame.OutTextRowf(g, $"{PrintingRessource.FloorLevel}: {this._position.Column.FloorLevel}", false);

            // The author is built from the first two address entries of the project, separated by
            // a space.
            _pageFrame.OutTextRowf(g,
                $"</TAB/{this._tabStopHeader2}/>{PrintingRessource.Author}: {project.get_Adr((byte) 0)} {project.get_Adr((byte) 1)}",
                true);

            _pageFrame.LineRow(g);
        }

        /// <summary>
        /// Draws the project name line directly with Graphics into the left part of the current
        /// row. The text is not written through the row output, so it does not advance the cursor
        /// itself.
        /// </summary>
        private void PrintProject(Graphics g, int Page, IStructureProject project)
        {
            // Draws only when the current row lies on the page being rendered; on other pages the
            // call does nothing.
            if (this._pageFrame.Page != this._pageFrame.get_PageOfRow(this._pageFrame.Row))
            {
                return;
            }

            var line = $"{PrintingRessource.ProjectName}:";
            // Each part is appended with a leading space only when it is non-empty, so empty parts
            // leave no double spaces; e.g. parts "Tower", "", "B" and number "42" give "<label>:
            // Tower B 42".
            line += (line.Length > 0 && project.get_BP((byte) 0).Length > 0 ? " " : String.Empty) +
                    project.get_BP((byte) 0);
            line += (line.Length > 0 && project.get_BP((byte) 1).Length > 0 ? " " : String.Empty) +
                    project.get_BP((byte) 1);
            line += (line.Length > 0 && project.get_BP((byte) 2).Length > 0 ? " " : String.Empty) +
                    project.get_BP((byte) 2);

            line += (line.Length > 0 && project.PrNr.Length > 0 ? " " : String.Empty) + project.PrNr;

            // The box spans one row height plus one, ending at the current Y, and is
            // _tabStopHeader2 wide; DrawString wraps text inside it and cuts off what does not
            // fit, so long project names cannot run into the file name column.
            Rectangle rect = new Rectangle((int) this._pageFrame.ClientBound.Left,
                (int) (this._pageFrame.Current.Y - this._pageFrame.HeightRow + 1),
                this._tabStopHeader2, (int) this._pageFrame.HeightRow + 1);
            g.DrawString(line, this._pageFrame.Font, Brushes.Black, rect);
        }

        /// <summary>
        /// Prints the input section: a title, the input graphic, then dimensions, loading and
        /// reinforcement blocks, and finally the opening tables when openings exist. Each value
        /// line is a plain-text label at _tabStopLeft followed by a formula at _tabStopInputValue
        /// on the same row.
        /// </summary>
        public void PrintInput(Graphics g, int Page)
        {
            this._pageFrame.OutTextRowf(g, $"{_format.Bold(PrintingRessource.Input)}:", true);

            // The graphic is placed before the text so the dimension values appear below the
            // drawing that they describe.
            this.PrintInputGraphic(g, Page);

            this._pageFrame.OutTextRowf(g, "</BOLD+UNL/Dimensions/>");

            _pageFrame.OutTextRow(g, "Column:");
            // The label is written with false so that the formula written next at
            // _tabStopInputValue lands on the same row.
            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Shape:", false);

            this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                @"\text{" + this._position.Column.Shape.ToString() + "}");

            // Circular columns print one diameter, rectangular columns print x and y; any other
            // dimension type prints no dimension lines.
            if (this.Position.Column.Dimensions is ICircularColumnDimensions dimensions)
            {
                _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Dimensions:", false);
                this._pageFrame.Formulas.OutTextRow(g, _tabStopInputValue,
                    @"\text{Ø}=\text{" + dimensions.Diameter.ToString(Linear.mm, true) + "}");
            }
            else if (this.Position.Column.Dimensions is IRectangularColumnDimensions dimensionsRectangle)
            {
                _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Dimensions:", false);
                this._pageFrame.Formulas.OutTextRow(g, _tabStopInputValue,
                    "x=\\text{" + dimensionsRectangle.Width.ToString(Linear.mm, true) + "}");
                this._pageFrame.Formulas.OutTextRow(g, _tabStopInputValue,
                    "y=\\text{" + dimensionsRectangle.Height.ToString(Linear.mm, true) + "}");
            }

            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Location:", false);
            this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                @"\text{" + this.GetColumnLocation(this._position.Column.Location) + "}");

            // Edge distances depend on the location: an edge column prints a_y for Up or Down
            // edges and a_x for Left or Right edges, corners and re-entrant corners print both,
            // and internal or wall locations print none. An edge column with another edge position
            // prints nothing here.
            switch (this._position.Column.Location)
            {
                case EColumnLocation.Edge:
                    switch (this._position.Column.Edge.EdgePosition)
                    {
                        case EColumnEdge.Up:
                        case EColumnEdge.Down:
                            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Edge distance:", false);
                            this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                                "a_y = \\text{" + this._position.Column.Edge.Vertical.ToString(Linear.mm, true) +
                                "}");
                            break;
                        case EColumnEdge.Left:
                        case EColumnEdge.Right:
                            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Edge distance:", false);
                            this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                                "a_x = \\text{" + this._position.Column.Edge.Horizontal.ToString(Linear.mm, true) +
                                "}");
                            break;
                    }

                    break;

                case EColumnLocation.Corner:
                case EColumnLocation.ReentrantCorner:
                    _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Edge distance:", false);
                    this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                        "a_x = \\text{" + this._position.Column.Edge.Horizontal.ToString(Linear.mm, true) + "}");
                    this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                        "a_y = \\text{" + this._position.Column.Edge.Vertical.ToString(Linear.mm, true) + "}");
                    break;
            }

            _pageFrame.OutTextRow(false);

            _pageFrame.OutTextRow(g, "Slab:");
            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Depth:", false);
            this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                "h=\\text{" + this._position.Slab.Thickness.Constant.ToString(Linear.mm, true) + "}");

            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Top cover:", false);
            this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                "c_{nom,t}= \\text{" + this._position.Slab.TopConcreteCover.ToString(Linear.mm, true) + "}");

            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Bottom cover:", false);
            this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                "c_{nom,b}= \\text{" + this._position.Slab.BottomConcreteCover.ToString(Linear.mm, true) + "}");

            // Bar diameters are listed only for layered reinforcement input with at least one
            // layer; other input types print no layer lines.
            if (this._position.Reinforcement.Input is IReinforcementInputLayers layersInput &&
                layersInput.Layers.Count() > 0)
            {
                foreach (var layer in layersInput.Layers)
                {
                    // One-based layer number used in the subscript; the doubled braces in the
                    // interpolated string produce single braces, e.g. layer 1 gives "d_{s1} =
                    // \text{12 mm}".
                    var index = layersInput.Layers.IndexOf(layer) + 1;

                    _pageFrame.OutTextRowf(g, $"{_format.Tab(_tabStopLeft)}Top reinforcement - layer {index}:", false);
                    this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                        $"d_{{s{index}}} = \\text{{{layer.BarDiameter.ToString(Linear.mm, true)}}}");
                }
            }

            // The effective depth comes from the geometry model, not from the slab input, so it
            // reflects the geometry computed for this position.
            IGeometryModel geometryModel = _serviceProvider.GetService<IGeometryService>()?.GeometryModel;

            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Effective depth:", false);
            // dm is written with plain ToString(), so the " mm" unit is appended as separate text
            // instead of coming from a unit formatter.
            this._pageFrame.Formulas.OutTextRow(g, _tabStopInputValue,
                @"d_{0m}= \text{" + geometryModel.dm.ToString() + "}\\text{ mm}");

            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Concrete strength:", false);
            this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                "f^,_{c}= \\text{" + this._position.Slab.ConcreteGrade + "}\\text{ MPa}");

            this._pageFrame.OutTextRow(false);

            this._pageFrame.OutTextRowf(g, "</BOLD+UNL/Loading/>");
            _pageFrame.OutTextRow(g, "Pre-compression:");

            // The x and y pre-compression components are shown only when the input is split; the
            // combined sigma_cp line below is always printed.
            if (this._position.Slab.PreCompression.IsSplitted)
            {
                _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Pre-compression stresses:", false);
                this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                    "\\sigma_{cx}= \\text{" + this._position.Slab.PreCompression.PreCompressionX.ToString(
                        Distributedload.MPa, true) + "}");
                this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                    "\\sigma_{cy}= \\text{" + this._position.Slab.PreCompression.PreCompressionY.ToString(
                        Distributedload.MPa, true) + "}");
            }

            this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                "\\sigma_{cp}= \\text{" + this._position.Slab.PreCompression.PreCompression.ToString(
                    Distributedload.MPa, true) + "}");

            _pageFrame.OutTextRow(false);

            this._pageFrame.OutTextRow(g, "Design loads:");
            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Shear force:", false);
            this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                "V^*_{u}= \\text{" + this._position.Loading.ShearLoad.ToString(Pointload.kN, true) + "}");
            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Moments at column:", false);
            this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                "M^*_{v,col,x}= \\text{" + this._position.Loading.MomentHorizontal.ToString(PointMoment.kNm, true) +
                "}");
            this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                "M^*_{v,col,y}= \\text{" + this._position.Loading.MomentVertical.ToString(PointMoment.kNm, true) +
                "}");

            // The moments at the torsion strip are computed results, so they appear only when
            // AS3600 results exist; the column moments above come straight from the input.
            if (this.m_results != null)
            {
                _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Moments at torsion strip:", false);
                this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                    "M^*_{v,x}= \\text{" + this.m_results.MStar_v_x.ToString(PointMoment.kNm, true) + "}");
                this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                    "M^*_{v,y}= \\text{" + this.m_results.MStar_v_y.ToString(PointMoment.kNm, true) + "}");

            }

            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Apply min moment, 0.05D:", false);
            this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                "\\text{" + this._position.Loading.ApplyMinimumMoments.ToString() + "}");

            _pageFrame.OutTextRow(false);

            // Keeps the reinforcement title together with its first lines at the top of a new page
            // when fewer rows are left.
            this.CheckPagination(5);

            this._pageFrame.OutTextRowf(g, "</BOLD+UNL/Reinforcement/>");
            _pageFrame.OutTextRow(g, "Ralrotia:");

            // A stud diameter below 0.1 mm, such as 0, is printed as "auto" instead of a numeric
            // diameter.
            if (this._position.RalroTia.RalrotiaStudDiameter[Linear.mm] < 0.1)
            {
                _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Ralrotia stud diameter:", false);
                this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                    @"\text{Ø} = \text{auto}");
            }
            else
            {
                _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Ralrotia stud diameter:", false);
                this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                    @"\text{Ø} = \text{" + this._position.RalroTia.RalrotiaStudDiameter.ToString(
                        Linear.mm, true) + "}");
            }

            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "First stud location:", false);
            // The first stud distance is printed as a plain number with a literal "d" suffix, e.g.
            // 0.5 becomes "0.5d".
            this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                @"s_{r0}=\text{" + this._position.RalroTia.DistanceToFirstStud.ToString() + "d}");

            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Stud yield capacity:", false);
            this._pageFrame.Formulas.OutTextRow(g, this._tabStopInputValue,
                @"f_{sy,f}=\text{" + this._position.RalroTia.StudYieldCapacity.ToString() + " MPa}");

            // The openings heading and tables are printed only when at least one rectangular or
            // circular opening exists.
            if (this._position.Openings.RectangularOpenings.Count() > 0 ||
                this._position.Openings.CircularOpenings.Count() > 0)
            {
                this._pageFrame.OutTextRow(false);
                this._pageFrame.OutTextRowf(g, "Openings:");
                this.PrintOpenings(g, Page);
            }

            this._pageFrame.OutTextRow(false);
        }

        /// <summary>
        /// Places the input graphic in a fixed 100 by 80 box at the left edge, one unit below the
        /// current Y, with a thin frame around it.
        /// </summary>
        private void PrintInputGraphic(Graphics g, int Page)
        {
            Rectangle rect = new Rectangle(
                (int) this._pageFrame.ClientBound.Left + 1,
                (int) this._pageFrame.Current.Y + 1,
                100, 80);

            // Converts the box height into rows and starts a new page when fewer rows remain; e.g.
            // a height of 80 with a row height of 5 needs 16 rows.
            var countRows = MathPlus.RoundUp<int>(rect.Height / PageFrame.HeightRow);
            if (PageFrame.RowDistanceToPageEnd() < countRows)
            {
                PageFrame.NewPage();
                // After a page break the box is moved to the new page's current Y, otherwise it
                // would keep the Y position from the previous page.
                rect.Y = (int) this._pageFrame.Current.Y + 1;
            }

            var yOld = this._pageFrame.Current.Y;
            // Drawing happens only when the current row is on the page being rendered; on other
            // passes the graphic service is not even asked for a graphic.
            if (PageFrame.Page == PageFrame.get_PageOfRow(PageFrame.Row))
            {
                var contraService = this._serviceProvider.GetService<IGraphic2DService>();
                IGraphicForGraphics graphicService = contraService.CreateInputGraphic(this._position);
                graphicService.Draw(g, rect);

                using (var pen = new Pen(Brushes.Black, 0.2f))
                {
                    g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
                }
            }

            // Moves the cursor past the box plus one row, whether or not anything was drawn, so
            // the rows that follow land at the same place on every pass.
            this._pageFrame.SetRowAtCurrentY(yOld + rect.Height + this._pageFrame.HeightRow);
            this._pageFrame.OutTextRow(false);
        }

        /// <summary>
        /// Draws the plan result graphic on the left and, when main rails exist, a framed box to
        /// its right that lists the system references used for ordering.
        /// </summary>
        private void PrintPlanResultGraphic(Graphics g, int Page, IAS3600Results results)
        {
            IGraphicForGraphics graphic = this._serviceProvider.GetService<IGraphic2DService>()
                .CreatePlanResultGraphic(this._position);

            // With main rails the plan takes 55 % of the client width to leave room for the
            // reference box; without them it takes 75 %.
            double planWidthQuote = results.MainRails != null ? 55.0 / 100d : 75.0 / 100d;

            int plus = 11;
            // Width left for the reference box: the client width minus the plan width, minus an
            // 11-unit gap allowance plus 2, minus 10 more. For example, width 180 with quote 0.55
            // gives 180 − (99 − 2 + 11) − 10 = 62.
            int systemRefWidth = (int) (this._pageFrame.ClientBound.Width - (this._pageFrame.ClientBound.Width *
                                                                             planWidthQuote - 2 + plus)) - 10;

            // The height scales the graphic's own height-to-width ratio to the plan width; e.g.
            // bounds of 200 by 100 at client width 180 and quote 0.55 give 180·100/200·0.55 =
            // 49.5, truncated to 49.
            Rectangle rect = new Rectangle(
                (int) this._pageFrame.ClientBound.Left + 1,
                (int) this._pageFrame.Current.Y + 1,
                (int) (this._pageFrame.ClientBound.Width * planWidthQuote) - 2,
                (int) (this._pageFrame.ClientBound.Width * graphic.Bounds.Height / graphic.Bounds.Width *
                       planWidthQuote));
            // Without main rails the graphic's aspect ratio is replaced by a fixed 0.8 ratio; e.g.
            // width 180 gives a side of 133 and a height of 106.
            if (results.MainRails == null) // momentary fix
            {
                int size = (int) (this._pageFrame.ClientBound.Width * planWidthQuote) - 2;
                rect = new Rectangle(
                    (int) this._pageFrame.ClientBound.Left + 1,
                    (int) this._pageFrame.Current.Y + 1,
                    size, (int) (size * 0.8));
            }

            // Base height of the reference box; with rails, 5 units are added for every wrapped
            // text row that the list needs.
            int h = 15;
            if (results.MainRails != null)
            {
                // Counts the wrapped rows of the rail list by measuring each "count No. reference"
                // string in Arial 10, adding 10 as padding and dividing by the box width rounded
                // up. For example, widths of 50 and 120 in a 62-wide box give 1 + 3 = 4 rows, so
                // 20 units and a box height of 35.
                Func<List<IRailResults>, int> CalcLength = (rails) =>
                {
                    if (rails == null || rails.Count() == 0)
                    {
                        return 0;
                    }

                    int row = 0;
                    foreach (var rail in rails)
                    {
                        var stringText =
                            $"{rail.RailCount} No. {rail.SystemReference}";
                        double breite = g.MeasureString(stringText,
                                                new Font("Arial", 10f))
                                            .Width +
                                        10;
                        row += MathPlus.RoundUp<int>(breite / systemRefWidth);
                    }

                    return (row) * 5;
                };

                h = 15 + CalcLength(results.MainRails);
            }

            // The reference box starts 10 units right of the plan box and shares its top.
            Rectangle rect_plan = new Rectangle(
                (int) this._pageFrame.ClientBound.Left + 1 + rect.Width + 10,
                (int) this._pageFrame.Current.Y + 1,
                systemRefWidth,
                h);

            // The page-break test uses only the plan graphic's height; when a break happens, both
            // boxes are moved to the new page's top.
            var countRows = MathPlus.RoundUp<int>(rect.Height / PageFrame.HeightRow);
            if (PageFrame.RowDistanceToPageEnd() < countRows)
            {
                PageFrame.NewPage();
                rect.Y = (int) this._pageFrame.Current.Y + 1;
                rect_plan.Y = (int) this._pageFrame.Current.Y + 1;
            }

            var yOld = this._pageFrame.Current.Y;
            if (PageFrame.Page == PageFrame.get_PageOfRow(PageFrame.Row))
            {
                graphic.Draw(g, rect);

                using (var pen = new Pen(Brushes.Black, 0.2f))
                {
                    g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
                }

                if (results.MainRails != null) // momentary fix
                {
                    using (var pen = new Pen(Brushes.Black, 0.2f))
                    {
                        g.DrawRectangle(pen, rect_plan.X, rect_plan.Y, rect_plan.Width, rect_plan.Height);

                        var valueProviderService = _serviceProvider.GetService<IValueProviderService>();
                        Rectangle rectPoint = new Rectangle(rect_plan.X + 2, rect_plan.Y + 2, rect_plan.Width - 4,
                            rect_plan.Height - 4);

                        // The box text is the ordering heading, a blank line, then one line per
                        // rail type; it is drawn inside a rectangle inset by 2 units, so
                        // DrawString wraps it within the frame.
                        var stringBuilder = new StringBuilder();
                        stringBuilder.AppendLine(PrintingRessource.SystemReferenceForSpecificationAndOrdering);
                        stringBuilder.AppendLine("");

                        foreach (var rail in results.MainRails)
                        {
                            stringBuilder.AppendLine($"{rail.RailCount} No. {rail.SystemReference}");
                        }

                        g.DrawString(stringBuilder.ToString(),
                            new Font("Arial", 10f), Brushes.Black,
                            rectPoint);
                    }
                }
            }

            // Advances the cursor below the plan graphic plus one row; the reference box sits
            // beside the graphic and does not add rows of its own.
            this._pageFrame.SetRowAtCurrentY(yOld + rect.Height + this._pageFrame.HeightRow);
        }

        /// <summary>
        /// Draws the section result graphic below the plan with the same width ratio, so both
        /// graphics line up on the left and have equal widths.
        /// </summary>
        private void PrintSectionResultGraphic(Graphics g, int Page, IAS3600Results results)
        {
            IGraphicForGraphics graphic = this._serviceProvider.GetService<IGraphic2DService>()
                .CreateSectionResultGraphic(this._position);

            double planWidthQuote =
                (results.MainRails != null ? 55.0 / 100d : 75.0 / 100d); // momentary fix
            Rectangle rect = new Rectangle(
                (int) this._pageFrame.ClientBound.Left + 1,
                (int) this._pageFrame.Current.Y + 1,
                (int) (this._pageFrame.ClientBound.Width * planWidthQuote) - 2,
                (int) (this._pageFrame.ClientBound.Width * graphic.Bounds.Height / graphic.Bounds.Width *
                       planWidthQuote));

            var countRows = MathPlus.RoundUp<int>(rect.Height / PageFrame.HeightRow);
            if (PageFrame.RowDistanceToPageEnd() < countRows)
            {
                PageFrame.NewPage();
                rect.Y = (int) this._pageFrame.Current.Y + 1;
            }

            var yOld = this._pageFrame.Current.Y;
            if (PageFrame.Page == PageFrame.get_PageOfRow(PageFrame.Row))
            {
                graphic.Draw(g, rect);

                using (var pen = new Pen(Brushes.Black, 0.2f))
                {
                    g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
                }
            }

            this._pageFrame.SetRowAtCurrentY(yOld + rect.Height + this._pageFrame.HeightRow);
            this._pageFrame.OutTextRow(false);
        }

        /// <summary>
        /// Prints the verification heading, then the internal perimeter, shear reinforcement and
        /// outer perimeter proofs in that order; the last two decide themselves whether anything is
        /// printed.
        /// </summary>
        private void PrintProofs(Graphics g, int page, IAS3600Results results)
        {
            this._pageFrame.OutTextRowf(g, "</BOLD+UNL/Verifications/>", true);
            this.PageFrame.OutTextRow(false);

            this.PrintProofsInternalCriticalShearPerimeter(g, page, m_results);
            this.PrintProofsShearReinforcement(g, page, m_results);
            this.PrintProofsOuterCriticalShearPerimeter(g, page, m_results);

        }

        /// <summary>
        /// Prints the checks at the internal critical perimeter: perimeter length and dimensions,
        /// eccentricities, moments at the torsion strip, the capacity factor, beta_h, f_cv, V_u0,
        /// the x and y capacities and phi·V_u,z. When no shear reinforcement is required, it ends
        /// with that conclusion.
        /// </summary>
        private void PrintProofsInternalCriticalShearPerimeter(Graphics g, int page, IAS3600Results results)
        {
            this._pageFrame.OutTextRowf(g, $"{_format.Bold("At the internal critical shear perimeter")}:", true);
            this.PageFrame.OutTextRow(false);

            this.PageFrame.OutTextRowf(g, $"{"General"}:", true);
            this._pageFrame.OutTextRowf(g, $"{_format.Tab(_tabStopLeft)}Length of the critical shear perimeter: (AS 3600 9.3.1.3)",
                true);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                "u=\\text{" + this.m_results.u1.ToString(Linear.mm, true) + "}");
            this._pageFrame.OutTextRowf(g, $"{_format.Tab(_tabStopLeft)}Dimension of the critical shear perimeter:",
                true);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                "a_x = \\text{" + this.m_results.ax.ToString(Linear.mm, true) + "}");
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                "a_y = \\text{" + this.m_results.ay.ToString(Linear.mm, true) + "}");
            PageFrame.OutTextRow(false);

            this.PageFrame.OutTextRowf(g,
                $"{_format.Tab(_tabStopLeft)}Eccentricity between the centre of the column and the centre of the torsion strip:",
                true);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                "\\Delta e_x = \\text{" + this.m_results.delta_ex.ToString(Linear.mm, true) + "}");
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                "\\Delta e_y = \\text{" + this.m_results.delta_ey.ToString(Linear.mm, true) + "}");
            PageFrame.OutTextRow(false);
            this.PageFrame.OutTextRowf(g, $"{_format.Tab(_tabStopLeft)}Moments at the torsion strip:", true);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                "M^*_{v,x}=|M^*_{v,col,x}+\\Delta e_y \\cdot V^*|=\\text{" +
                this.m_results.MStar_v_x.ToString(PointMoment.kNm, true) + "}");
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                "M^*_{v,y}=|M^*_{v,col,y}-\\Delta e_x \\cdot V^*|=\\text{" +
                this.m_results.MStar_v_y.ToString(PointMoment.kNm, true) + "}");
            PageFrame.OutTextRow(false);

            this.PageFrame.OutTextRowf(g,
                $"{_format.Tab(_tabStopLeft)}Capacity reduction factor (AS3600 table 2.2.2 (e)(ii)):", true);
            // The capacity reduction factor is printed as the fixed text 0.7 formatted to one
            // decimal place, not read from the results.
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                "\\varphi= \\text{" + 0.7.ToString("0.0") + "}", true);
            PageFrame.OutTextRow(false);

            this.PageFrame.OutTextRowf(g,
                $"Ultimate shear strength where M*v is zero and where there is no shear head: (AS 3600:2018 9.3.3 (a))",
                true);
            this.PageFrame.OutTextRowf(g, $"{_format.Tab(_tabStopLeft)}Ratio of the longest overall dimension:", true);
            this.PageFrame.OutTextRowf(g,
                $"{_format.Tab(_tabStopLeft)}</SYM/b/></BOT/h/> = ratio of the longest overall dimension of the effective loaded area, Y, to the overall dimension,",
                true);
            this.PageFrame.OutTextRowf(g, $"{_format.Tab(_tabStopLeft)}X, measured perpendicular to Y.", true);
            this.CheckPaginationAndAddBlanklines(2, 1);
            // After String.Format the doubled braces collapse, e.g. Bh = 1.5 gives
            // "\beta_h=\frac{max\{X;Y\}}{min\{X;Y\}}=\text{1.50}"; the "0.00#" format shows two or
            // three decimals.
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                String.Format(@"\beta_h=\frac{{max\{{X;Y\}}}}{{min\{{X;Y\}}}}=\text{{{0}}}", m_results.Bh.ToString("0.00#")));
            PageFrame.OutTextRow(false);

            PageFrame.OutTextRow(false);
            // Starts a new page when fewer than two rows remain, so the concrete strength label is
            // not separated from its formula.
            if (this._pageFrame.RowDistanceToPageEnd() < 2)
            {
                this._pageFrame.NewPage();
            }

            // When the cursor is on the first row of a page, an empty row is written first, so the
            // label does not start on the first row.
            if (this._pageFrame.RowOfPage == 1)
            {
                _pageFrame.OutTextRow(g, string.Empty);
            }

            this.PageFrame.OutTextRowf(g, $"{_format.Tab(_tabStopLeft)}Concrete shear strength:", true);
            this.CheckPaginationAndAddBlanklines(2, 1);
            // f_cv is shown in N/mm² with two or three decimals, matching the beta_h precision
            // above.
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                String.Format("f_{{cv}}=0.17\\left(1+\\frac{{2}}{{\\beta_h}}\\right)\\sqrt{{f^,_c}}\\le 0.34\\sqrt{{f^,_c}} = \\text{{{0}}}", m_results.fcv.ToString(Distributedload.N_mm2, "0.00#", true)));
            PageFrame.OutTextRow(false);

            this.PageFrame.OutTextRowf(g, $"{_format.Tab(_tabStopLeft)}Shear capacity of the slab:", true);
            PageFrame.OutTextRow(false);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                "V_{u0} = ud(f_{cv}+0.3\\sigma_{cp,i}) = \\text{" + m_results.Vu0.ToFormatString(Pointload.kN, true) + "}");
            PageFrame.OutTextRow(false);

            this.PageFrame.OutTextRowf(g,
                $"{"Ultimate shear strength where M*v is not zero and there is no shear reinforcement"}: (AS 3600 9.3.4 (a))",
                true);
            this.CheckPaginationAndAddBlanklines(2, 1);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                "V_{u,xz}=\\frac{V_{u0}}{1.0+\\frac{uM^*_{v,x}}{8V\\cdot a_y d_{0m}}} = \\text{" +
                this.m_results.Vu_x.ToFormatString(Pointload.kN, true) + "}");
            PageFrame.OutTextRow(false);
            this.CheckPaginationAndAddBlanklines(2, 1);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeft,
                "V_{u,yz}=\\frac{V_{u0}}{1.0+\\frac{uM^*_{v,y}}{8V\\cdot a_x d_{0m}}} = \\text{" +
                this.m_results.Vu_y.ToFormatString(Pointload.kN, true) + "}");
            PageFrame.OutTextRow(false);

            this.PageFrame.OutTextRowf(g, $"{_format.Tab(_tabStopLeft)}Shear load capacity without shear reinforcement",
                true);
            PageFrame.OutTextRow(false);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                "\\phi \\cdot V_{u,z}=\\phi \\cdot min\\{V_{u,xz}; V_{u,yz}\\}=\\text{" +
                this.m_results.Phi_x_Vu.ToFormatString(Pointload.kN, true) + "}");
            PageFrame.OutTextRow(false);

            // The "not required" conclusion appears only in this case; when reinforcement is
            // required, PrintProofsShearReinforcement prints the opposite inequality.
            if (this.m_results.IsShearreinforcement_necessary == false)
            {
                this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                    @"V^* \le \phi \cdot V_{u,z}", true);
                this.PageFrame.OutTextRowf(g,
                    $"{_format.Tab(this._tabStopLeft)}Therefore shear reinforcement not required", false);
            }
        }

        /// <summary>
        /// Prints the shear reinforcement proof: stud spacing and its governing limit, rail counts
        /// along both torsion strips, V_u,min, V_u,max and, unless the load exceeds phi·V_u,max,
        /// the capacity of the governing stud row.
        /// </summary>
        private void PrintProofsShearReinforcement(Graphics g, int page, IAS3600Results results)
        {
            // Returns without output unless reinforcement is required and an arrangement result
            // exists; all the values below come from ArrangementResults.
            if (!(this.m_results.IsShearreinforcement_necessary &&
                  this.m_results.ArrangementResults != null))
            {
                return;
            }

            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                @"V^* > \phi \cdot V_{u,z}", true);
            this.PageFrame.OutTextRowf(g,
                $"{_format.Tab(this._tabStopLeft)}Therefore shear reinforcement required");
            PageFrame.OutTextRow(false);

            this.PageFrame.OutTextRowf(g,
                @"</BOLD/Stud spacing:/> (Ralrotia Design Manual to AS 3600, 'Spacing and Detailing of the Shear Reinforcement')",
                true);

            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                @"s = min (0.75\:h, 0.7\:stud\:height, 500\:mm)");
            // Adds one line naming the governing limit; a criterion outside these three cases adds
            // no line.
            switch (this.m_results.ArrangementResults.MaxStudSpacingCriterion)
            {
                case EAS3600MaxStudSpacing.ThreeQuartetToHeight:
                    this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula, @"=0.75\:h");
                    break;

                case EAS3600MaxStudSpacing.SevenTenThsOfHeadHeight:
                    this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula, @"=0.7\:stud\:height");
                    break;

                case EAS3600MaxStudSpacing.BS8110:
                    this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula, @"=500\:mm");
                    break;
            }

            // The printed stud spacing is the distance between the first two anchor positions of
            // the first rail, rounded to whole millimetres; this needs at least one rail with two
            // anchor positions.
            var anchorRail = this.m_results.Arrangement.Rails.First();
            var spA3 = (anchorRail.AnchorPositionsLocal[1] - anchorRail.AnchorPositionsLocal[0]).Length;
            PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula, @"s_x=s_y=\text{" + spA3.ToString("0") + " mm}");
            PageFrame.OutTextRow(false);

            this.PageFrame.OutTextRowf(g,
                @"</BOLD/Rail spacing:/> (Ralrotia Design Manual to AS 3600, 'Spacing and Detailing of the Shear Reinforcement')",
                true);

            IGeometryModel geometryModel = this._serviceProvider.GetService<IGeometryService>()?.GeometryModel;
            var valueProviderService = this._serviceProvider.GetService<IValueProviderService>();

            // The rail spacing limit is the smaller of 600 and the slab depth h, and the same
            // limit is used for the y strip below.
            var maxShearReinfSpacingX = Math.Min(600, geometryModel.h);
            // Rails along x are the column width divided by the limit, rounded up, plus one,
            // spread evenly over the width. For example, width 500 with h = 300 gives ceil(1.67) +
            // 1 = 3 rails at 250 spacing, and width 250 gives 2 rails at 250.
            var numRailsX = MathPlus.RoundUp<int>(geometryModel.ColumnBounds.Width / maxShearReinfSpacingX) + 1;
            var numRailsX_spacing = geometryModel.ColumnBounds.Width / (numRailsX - 1);
            this.PageFrame.OutTextRowf(g, $"{numRailsX.ToString()} rails required along a</BOT/x/> torsion strip:",
                true);
            PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                $@"r_x = x / ({numRailsX.ToString()}-1)");
            // The spacing is printed with plain ToString(), so it shows all digits of the division
            // rather than a fixed number of decimals.
            PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula, $@"=\text{{{numRailsX_spacing.ToString()} mm}}");
            PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula, @"\le h");
            PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula, @"\le 600\:mm");
            PageFrame.OutTextRow(false);

            // Same rule as for x, applied to the column height; e.g. height 700 with a limit of
            // 300 gives ceil(2.33) + 1 = 4 rails at about 233.3.
            var numRailsY = MathPlus.RoundUp<int>(geometryModel.ColumnBounds.Height / maxShearReinfSpacingX) + 1;
            var numRailsY_spacing = geometryModel.ColumnBounds.Height / (numRailsY - 1);
            this.PageFrame.OutTextRowf(g, $"{numRailsY.ToString()} rails required along a</BOT/y/> torsion strip:",
                true);
            PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                $@"r_y = y / ({numRailsY.ToString()}-1)");
            PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula, $@"=\text{{{numRailsY_spacing.ToString()} mm}}");
            PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula, @"\le h");
            PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula, @"\le 600\:mm");
            PageFrame.OutTextRow(false);

            this.PageFrame.OutTextRowf(g,
                "Ultimate shear strength where M*v is not zero and there is minimum quantity of shear reinforcement (AS 3600 9.3.4 (b))");
            this.CheckPaginationAndAddBlanklines(2, 1);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                @"V_{u,min,x}=\frac{1.2 \cdot V_{u0}}{1.0+\frac{uM^*_{v,x}}{2V \cdot a^2_y  }}=\text{" +
                this.m_results.Vu_min_x.ToFormatString(Pointload.kN, true) + "}");
            PageFrame.OutTextRow(false);
            this.CheckPaginationAndAddBlanklines(2, 1);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                @"V_{u,min,y}=\frac{1.2  \cdot V_{u0}}{1.0+\frac{uM^*_{v,y}}{2V \cdot a^2_x  }}=\text{" +
                this.m_results.Vu_min_y.ToFormatString(Pointload.kN, true) + "}");
            PageFrame.OutTextRow(false);
            PageFrame.OutTextRow(false);

            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                @"V_{u,min}=min\{V_{u,min,x};V_{u,min,y}\}=\text{" + this.m_results.Vu_min.ToFormatString(Pointload.kN, true) +
                "}");
            PageFrame.OutTextRow(false);

            this.PageFrame.OutTextRowf(g,
                $"Maximal shear strength (AS 3600 9.3.4(5))");
            PageFrame.OutTextRow(false);

            // The factor comes from the national annex parameters, and the "0.##" format drops
            // trailing zeros, e.g. 2 prints as "2" and 1.5 as "1.5".
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                $"V_{{u,max,x}} factor ={valueProviderService.NationalAnnexParametersAs3600.VmaxFactor.ToString("0.##")}");


            this.CheckPaginationAndAddBlanklines(2, 1);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                @"V_{u,max,x}=" + valueProviderService.NationalAnnexParametersAs3600.VmaxFactor.ToString("0.##") +
                @" \cdot V_{u,min,x} \cdot \sqrt { \frac{min\{a_y ;h\}} { max\{a_y;h\}}}=\text{" +
                this.m_results.Vu_max_x.ToFormatString(Pointload.kN, true) + "}");

            PageFrame.OutTextRow(false);
            this.CheckPaginationAndAddBlanklines(2, 1);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                @"V_{u,max,y}=" + valueProviderService.NationalAnnexParametersAs3600.VmaxFactor.ToString("0.##") +
                @" \cdot V_{u,min,y} \cdot \sqrt { \frac{min\{a_x ;h\}} { max\{a_x;h\}}}=\text{" +
                this.m_results.Vu_max_y.ToFormatString(Pointload.kN, true) + "}");

            PageFrame.OutTextRow(false);
            PageFrame.OutTextRow(false);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                @"\phi \cdot V_{u,max}=\phi \cdot min\{V_{u,max,x};V_{u,max,y}\}=\text{" +
                this.m_results.Phi_x_Vu_max.ToFormatString(Pointload.kN, true) + "}");
            PageFrame.OutTextRow(false);

            // When V* reaches or exceeds phi·V_u,max, only "Load is too high" is printed and the
            // row check below is skipped.
            if (this.m_results.VStar.get_Value(Pointload.kN) >= this.m_results.Phi_x_Vu_max.get_Value(Pointload.kN))
            {
                this.PageFrame.OutTextRowf(g, $"Load is too high", false);
                return;
            }

            // MaxUtilizationRow is zero-based, so it is shown plus one; e.g. index 2 appears as
            // "row #3". The same index selects the row values used in every formula below.
            this.PageFrame.OutTextRowf(g,
                $"Ultimate shear strength for the selected shear reinforcement (row #{m_results.ArrangementResults.MaxUtilizationRow + 1}) (L&R (15) and (16))",
                true);
            this.CheckPaginationAndAddBlanklines(2, 1);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                @"k_x=\frac{1}{V_{u0}} \cdot A_{v,x} \cdot f_{sy,f} \cdot \frac{d_{0m}}{s_x} \cdot \frac{u}{a_y}=\text{" +
                this.m_results.ArrangementResults.RowResults[this.m_results.ArrangementResults.MaxUtilizationRow].kx
                    .ToString("0.00#") + "}");
            this.CheckPaginationAndAddBlanklines(2, 2);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                @"k_y=\frac{1}{V_{u0}} \cdot A_{v,y} \cdot f_{sy,f} \cdot \frac{d_{0m}}{s_y} \cdot \frac{u}{a_x}=\text{" +
                this.m_results.ArrangementResults.RowResults[this.m_results.ArrangementResults.MaxUtilizationRow].ky
                    .ToString("0.00#") + "}");
            PageFrame.OutTextRow(false);

            this.CheckPaginationAndAddBlanklines(2, 2);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                @"V_{u,xz}=\frac{V_{u0}}{\frac{1}{0.75+k_x}+\frac{u \cdot M^*_{x}}{8 \cdot V^* \cdot a_y \cdot d_{0m}}}=\text{" +
                this.m_results.ArrangementResults.RowResults[this.m_results.ArrangementResults.MaxUtilizationRow]
                    .Vu_x.ToFormatString(Pointload.kN, true) +
                "}");

            this.CheckPaginationAndAddBlanklines(2, 2);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                @"V_{u,yz}=\frac{V_{u0}}{\frac{1}{0.75+k_y}+\frac{u \cdot M^*_{y}}{8 \cdot V^* \cdot a_x \cdot d_{0m}}}=\text{" +
                this.m_results.ArrangementResults.RowResults[this.m_results.ArrangementResults.MaxUtilizationRow]
                    .Vu_y.ToFormatString(Pointload.kN, true) +
                "}");

            this.CheckPaginationAndAddBlanklines(2, 2);
            // The relation sign is chosen by comparing V* with the governing row's phi·V_u,z in
            // kN, so the line reads e.g. "V* = 250 kN < φ·V_u,z = …".
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                $@"V^*=\text{{{this.m_results.VStar.ToFormatString(Pointload.kN, true)}}} {this.GetRelationalOperator(this.m_results.VStar.get_Value(Pointload.kN), this.m_results.ArrangementResults.RowResults[this.m_results.ArrangementResults.MaxUtilizationRow].Phi_x_Vu.get_Value(Pointload.kN))} \phi \cdot V_{{u,z}}=\phi \cdot min\{{V_{{u,xz}};V_{{u,yz}}\}}=\text{{{this.m_results.ArrangementResults.RowResults[this.m_results.ArrangementResults.MaxUtilizationRow].Phi_x_Vu.ToFormatString(Pointload.kN, true)}}}");

            PageFrame.OutTextRow(false);
        }

        /// <summary>
        /// Prints the checks at the outer critical perimeter: its length, V_u0,out, the x and y
        /// capacities, and the comparison of V* with phi·V_u,o,z.
        /// </summary>
        private void PrintProofsOuterCriticalShearPerimeter(Graphics g, int page, IAS3600Results results)
        {
            // Skips the section when no reinforcement is required, when V* is above phi·V_u,max,
            // or when no arrangement result exists.
            if (this.m_results.IsShearreinforcement_necessary == false ||
                this.m_results.VStar.get_Value(Pointload.kN) > this.m_results.Phi_x_Vu_max.get_Value(Pointload.kN) ||
                this.m_results.ArrangementResults == null)
            {
                return;
            }
            // Keeps the section heading together with its first lines on the same page.
            CheckPagination(4);

            this.PageFrame.OutTextRowf(g,
                $"{_format.Bold("At the outer critical shear perimeter")}: (AS 3600 9.3.3 and 9.3.4 adapted)", true);
            this.PageFrame.OutTextRow(false);

            this.PageFrame.OutTextRowf(g, $"{_format.Tab(this._tabStopLeft)}Length of the critical shear perimeter",
                true);
            this.PageFrame.OutTextRow(false);

            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                @"u_{out}=\text{" + this.m_results.u_out_prov.ToString(Linear.mm, true) + "}");

            CheckPaginationAndAddBlanklines(2, 1);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                @"V_{u0,out}=u_{out} \cdot d_{0m} \cdot (0.17 \cdot \sqrt f_c+0.3 \sigma_{cp,i})=\text{" +
                this.m_results.Vu0_out.ToFormatString(Pointload.kN, true) + "}");
            CheckPaginationAndAddBlanklines(2, 1);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                @"V_{u,out,xz}=\frac{V_{u0,out}}{1+\frac{u_{out} M^*_{v,x}}{8V \cdot a_y d_{0m}}}=\text{" +
                this.m_results.Vu_outx.ToFormatString(Pointload.kN, true) + "}");
            PageFrame.OutTextRow(false);
            CheckPaginationAndAddBlanklines(2, 1);
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                @"V_{u,out,yz}=\frac{V_{u0,out}}{1+\frac{u_{out} M^*_{v,y}}{8V \cdot a_x d_{0m}}}=\text{" +
                this.m_results.Vu_outy.ToFormatString(Pointload.kN, true) + "}");
            CheckPaginationAndAddBlanklines(2, 1);
            // The sign between V* and phi·V_u,o,z comes from GetRelationalOperator on their kN
            // values.
            this.PageFrame.Formulas.OutTextRow(g, this._tabStopLeftFormula,
                $@"V^*= \text{{{this.m_results.VStar.ToFormatString(Pointload.kN, true)}}}{this.GetRelationalOperator(this.m_results.VStar.get_Value(Pointload.kN), this.m_results.Phi_x_Vu_out.get_Value(Pointload.kN))} \phi \cdot V_{{u,o,z}} = \phi \cdot min\{{V_{{u,o,xz;}};V_{{u,o,yz}}\}}=\text{{{this.m_results.Phi_x_Vu_out.ToFormatString(Pointload.kN, true)}}}");
        }


        /// <summary>
        /// Prints a table of rectangular openings and a table of circular openings, each only when
        /// such openings exist, to the right of its label.
        /// </summary>
        private void PrintOpenings(Graphics g, int Page)
        {
            if (this._position.Openings.RectangularOpenings.Count() > 0)
            {
                // The label is written one row down without advancing the cursor, then the cursor
                // is moved back two rows, one row above where it started. The table placed next
                // therefore starts higher, and its rows sit beside the label, which lies left of
                // _tabStopOpeningTable.
                ++PageFrame.Row;
                this._pageFrame.OutTextRowf(g, $"{PrintingRessource.RectangularOpenings}:", false);
                PageFrame.Row -= 2;

                CheckPagination(5);

                // The columns use fixed shares of the width right of the tab stop: 12, 16, 12, 12
                // and 12 %. For example, client width 180 gives rest = 138 and widths of about
                // 16.6, 22.1, 16.6, 16.6 and 16.6.
                double rest = (PageFrame.ClientBound.Width - 2) - this._tabStopOpeningTable;
                double[] colWidth = new double[]
                {
                    (0.12 * rest),
                    (0.16 * rest),
                    (0.12 * rest),
                    (0.12 * rest),
                    (0.12 * rest)
                };

                // The table starts 1.5 units above the current Y and has one data row per opening.
                Table table = new Table(PageFrame.ClientBound.Left + this._tabStopOpeningTable,
                    PageFrame.Current.Y - 1.5, PageFrame.ClientBound.Width - 2 - this._tabStopOpeningTable,
                    this._position.Openings.RectangularOpenings.Count(), colWidth);
                table.EmptyLinesUnderTheTable = 1;
                // Cell frames are switched off for every data cell; only the bottom lines of the
                // header cells set below are drawn as frames.
                for (int j = 0; j < table.Colums; j++)
                {
                    for (int i = 0; i < this._position.Openings.RectangularOpenings.Count(); i++)
                    {
                        table.Cells[i, j].IsDrawCellFrame = false;
                    }
                }

                table.HeaderHeight = SpecificPrintingAS3600.tableRowHeight;
                table.RowHeight = SpecificPrintingAS3600.tableRowHeight;

                // Headers and cell contents are filled only when the current row is on the page
                // being rendered; Draw below runs in either case.
                if (PageFrame.Page == PageFrame.get_PageOfRow(PageFrame.Row))
                {
                    table.HeaderCells[0].Content = new TableCells.FormatCell("n", PageFrame.Font)
                    {
                        FrameCell = TableCells.EFrameCell.Bottom
                    };

                    table.HeaderCells[1].Content = new TableCells.FormatCell(
                        $"y" + $" ({Linear.mm.Symbol})",
                        PageFrame.Font)
                    {
                        FrameCell = TableCells.EFrameCell.Bottom
                    };
                    table.HeaderCells[2].Content = new TableCells.FormatCell(
                        $"z" + $" ({Linear.mm.Symbol})",
                        PageFrame.Font)
                    {
                        FrameCell = TableCells.EFrameCell.Bottom
                    };
                    table.HeaderCells[3].Content = new TableCells.FormatCell(
                        $"width" + $" ({Linear.mm.Symbol})",
                        PageFrame.Font)
                    {
                        FrameCell = TableCells.EFrameCell.Bottom
                    };
                    table.HeaderCells[4].Content = new TableCells.FormatCell(
                        $"height" + $" ({Linear.mm.Symbol})",
                        PageFrame.Font)
                    {
                        FrameCell = TableCells.EFrameCell.Bottom
                    };

                    table.HeaderCells.ToList().ForEach(n => n.IsDrawCellFrame = false);

                    // The row index is the opening's position in the list, and it is shown
                    // one-based in the first column. Center.X goes under the "y" header and
                    // Center.Y under "z".
                    foreach (var curOpening in this._position.Openings.RectangularOpenings)
                    {
                        var index = this._position.Openings.RectangularOpenings.IndexOf(curOpening);
                        table.Cells[index, 0].Content = new TableCells.TextCell($"{index + 1}", PageFrame.Font);
                        table.Cells[index, 1].Content =
                            new TableCells.TextCell($"{curOpening.Center.X.ToString(_linearUnit, false)}",
                                PageFrame.Font);
                        table.Cells[index, 2].Content =
                            new TableCells.TextCell($"{curOpening.Center.Y.ToString(_linearUnit, false)}",
                                PageFrame.Font);
                        table.Cells[index, 3].Content =
                            new TableCells.TextCell($"{curOpening.Width.ToString(_linearUnit, false)}", PageFrame.Font);
                        table.Cells[index, 4].Content =
                            new TableCells.TextCell($"{curOpening.Height.ToString(_linearUnit, false)}", PageFrame.Font);
                    }
                }

                table.Draw(g, PageFrame);
            }

            // Built like the rectangular table, but only four headers are filled, with the
            // diameter in the fourth column; the fifth column width is kept and stays empty.
            if (this._position.Openings.CircularOpenings.Count() > 0)
            {
                ++PageFrame.Row;
                this._pageFrame.OutTextRowf(g, $"{PrintingRessource.CircularOpenings}:", false);
                PageFrame.Row -= 2;

                CheckPagination(5);

                double rest = (PageFrame.ClientBound.Width - 2) - this._tabStopOpeningTable;
                double[] colWidth = new double[]
                {
                    (0.12 * rest),
                    (0.16 * rest),
                    (0.12 * rest),
                    (0.12 * rest),
                    (0.12 * rest)
                };

                Table table = new Table(PageFrame.ClientBound.Left + 1 + this._tabStopOpeningTable,
                    PageFrame.Current.Y - 1.5,
                    PageFrame.ClientBound.Width - 2 - this._tabStopOpeningTable,
                    this._position.Openings.CircularOpenings.Count(), colWidth);
                table.EmptyLinesUnderTheTable = 1;
                for (int j = 0; j < table.Colums; j++)
                {
                    for (int i = 0; i < this._position.Openings.CircularOpenings.Count(); i++)
                    {
                        table.Cells[i, j].IsDrawCellFrame = false;
                    }
                }

                table.HeaderHeight = SpecificPrintingAS3600.tableRowHeight;
                table.RowHeight = SpecificPrintingAS3600.tableRowHeight;

                if (PageFrame.Page == PageFrame.get_PageOfRow(PageFrame.Row))
                {
                    table.HeaderCells[0].Content = new TableCells.FormatCell("n", PageFrame.Font)
                    {
                        FrameCell = TableCells.EFrameCell.Bottom
                    };

                    table.HeaderCells[1].Content = new TableCells.FormatCell(
                        $"y" + $" ({Linear.mm.Symbol})",
                        PageFrame.Font)
                    {
                        FrameCell = TableCells.EFrameCell.Bottom
                    };
                    table.HeaderCells[2].Content = new TableCells.FormatCell(
                        $"z" + $" ({Linear.mm.Symbol})",
                        PageFrame.Font)
                    {
                        FrameCell = TableCells.EFrameCell.Bottom
                    };
                    table.HeaderCells[3].Content = new TableCells.FormatCell(
                        $"Ø" + $" ({Linear.mm.Symbol})",
                        PageFrame.Font)
                    {
                        FrameCell = TableCells.EFrameCell.Bottom
                    };

                    table.HeaderCells.ToList().ForEach(n => n.IsDrawCellFrame = false);


                    foreach (var curOpening in this._position.Openings.CircularOpenings)
                    {
                        var index = this._position.Openings.CircularOpenings.IndexOf(curOpening);
                        table.Cells[index, 0].Content = new TableCells.TextCell($"{index + 1}", PageFrame.Font);
                        table.Cells[index, 1].Content =
                            new TableCells.TextCell($"{curOpening.Center.X.ToString(_linearUnit, false)}",
                                PageFrame.Font);
                        table.Cells[index, 2].Content =
                            new TableCells.TextCell($"{curOpening.Center.Y.ToString(_linearUnit, false)}",
                                PageFrame.Font);
                        table.Cells[index, 3].Content =
                            new TableCells.TextCell($"{curOpening.Diameter.ToString(_linearUnit, false)}",
                                PageFrame.Font);
                    }
                }

                table.Draw(g, PageFrame);
            }
        }

        /// <summary>
        /// Maps a column location to its localized display text; a location without a case gives an
        /// empty string.
        /// </summary>
        protected string GetColumnLocation(EColumnLocation columnLocation)
        {
            switch (columnLocation)
            {
                case EColumnLocation.Internal:
                    return PrintingRessource.Internal;
                case EColumnLocation.Edge:
                    return PrintingRessource.Edge;
                case EColumnLocation.Corner:
                    return PrintingRessource.Corner;
                case EColumnLocation.ReentrantCorner:
                    return PrintingRessource.ReEntrantCorner;
                case EColumnLocation.WallCorner:
                    return PrintingRessource.WallCorner;
                case EColumnLocation.WallEnd:
                    return PrintingRessource.WallEnd;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Maps an edge position to a fixed English word; a value without a case gives an empty
        /// string.
        /// </summary>
        protected string GetEdgePosition(EColumnEdge edgePosition)
        {
            switch (edgePosition)
            {
                case EColumnEdge.None:
                    return "None";
                case EColumnEdge.Up:
                    return "Up";
                case EColumnEdge.Down:
                    return "Down";
                case EColumnEdge.Left:
                    return "Left";
                case EColumnEdge.Right:
                    return "Right";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns the sign that relates val1 to val2 for a printed comparison; e.g. 250 and 300
        /// give "&lt;". The values are compared exactly with no tolerance, and if either value is
        /// NaN both tests fail, so "=" is returned.
        /// </summary>
        private string GetRelationalOperator(double val1, double val2)
        {
            if (val1 > val2)
            {
                return ">";
            }

            if (val1 < val2)
            {
                return "<";
            }
            return "=";
        }

        /// <summary>
        /// Draws a formula bitmap at the current X, scaled to the given width with the bitmap's
        /// aspect ratio kept, and centred on the current row. For example, width 40 and a 200 by 50
        /// bitmap give height 10; with a row height of 5 the image moves up by a further 2.5.
        /// </summary>
        private void DrawFormulaImage(Graphics g, Bitmap bmp, float width)
        {
            RectangleF rectBmp = new RectangleF(PageFrame.Current.X, this.PageFrame.Current.Y - this.PageFrame.HeightRow,
                width, width * bmp.Height / bmp.Width);
            // Center vertical
            rectBmp.Y -= (rectBmp.Height - this.PageFrame.HeightRow) / 2;
            this._pageFrame.DrawImage(g, bmp, rectBmp, false);
        }

        #endregion ISpecificPrinting
    }
}
