/*
 * Prints a punching shear design report into a shared PageFrame. It has three parts: a page
 * header, an input section and a design solution section. The solution section holds result
 * graphics, stud counts, warnings and the chain of capacity checks. Every Print method reads its
 * services from ServiceProvider and its column data from Position at call time, so PageFrame,
 * Position and ServiceProvider must be set first. Text, tables and graphics all advance the same
 * row cursor. Content is drawn only when the current row lies on the page being rendered, but the
 * cursor still moves, so pagination comes out the same whether or not anything is drawn.
 */
namespace RalroTia.Printing.SpecificPrinting
{
    using FentaVan.Extensions;
    using FentaVan.Printing.Table;
    using FentaVan.Printing.Table.TableCells;
    using SellaVia.Math;
    using RalroTia.Printing.Common;
    using RalroTia.Printing.Interfaces;
    using RalroTia.Printing.Ressources;
    using RalroTia.Services;
    using RalroTia.Validation;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    using Contracts;

    using SellaVia;

    using Linear = SellaVia.Measurement.Linear;
    using Surface = SellaVia.Measurement.Surface;
    using Distributedload = SellaVia.Measurement.Distributedload;

    /// <summary>
    /// Builds the report only from IEC2Results and the Position's loading, reinforcement and
    /// openings; the tab stops below set the horizontal alignment of labels, symbols and values.
    /// </summary>
    internal class SpecificPrintingEC2 : ISpecificPrinting
    {
        private PageFrame _pageFrame;

        private IPosition _position;

        private IServiceProvider _serviceProvider;

        /// <summary>
        /// Start of the right-hand header column (file name, date, author); it is also the width of
        /// the rectangle that PrintProject draws into on the left.
        /// </summary>
        private int _tabStopHeader2 = 80;
        /// <summary>
        /// Tab positions passed to _format.Tab: symbol columns, value columns, the formula column
        /// and the result column that the printed numbers line up on.
        /// </summary>
        private int _tabStopInputSymbol = 40;
        private int _tabStopInputValue = 60;
        private int _tabStopCalulationSymbol = 100;
        private int _tabStopCalculationtValue = 120;
        /// <summary>
        /// Left indent of the reinforcement and opening tables; the same amount is taken off the
        /// table width so the tables stay inside the client area.
        /// </summary>
        private int _tabStopOpeningTable = 40;
        private int _tabStopFormula = 90;
        private int _tabStopFormulaDescription = 10;
        private int _tabStopFormulaResult = 120;
        private int _tabStopFormulaResult0 = 50;
        private int _tabStopFormulaStatus = 110;

        /// <summary>
        /// Builds the inline markup (bold, tab, symbol, subscripted variable, superscript) that
        /// PageFrame's OutTextRowf/OutTextMultiRowf calls lay out.
        /// </summary>
        protected IPageFrameFormatProvider _format = new PageFrameFormatProvider();

        private int _tabStop;

        /// <summary>
        /// Header height and row height for every table this class draws.
        /// </summary>
        private const float tableRowHeight = 5;

        private string _linearUnitSymbol = "(mm)";
        /// <summary>
        /// Static, so every instance shares it; table cells print values in this unit with the unit
        /// suffix turned off, because the column header already carries the mm symbol.
        /// </summary>
        internal static SellaVia.Measurement.MeasurementUnit<Linear> _linearUnit = SellaVia.Measurement.Linear.mm;
        internal static SellaVia.Measurement.MeasurementUnit<Surface> _surfaceUnit = SellaVia.Measurement.Surface.mm2;

        /// <summary>
        /// Middle dot used as the multiplication sign in the national annex formulas.
        /// </summary>
        protected string Dot
        {
            get;
        } = '·'.ToString();
    
        /// <summary>
        /// No extra info text rows are reserved and no separate graphic is requested; this class
        /// draws its own graphics inside PrintInput and PrintCalculation.
        /// </summary>
        public int GraphicInfoTextRowCount => 0;

        public bool IsShowGraphic => false;

        public PageFrame PageFrame
        {
            get { return _pageFrame; }
            set { _pageFrame = value; }
        }

        public IPosition Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public IServiceProvider ServiceProvider
        {
            get { return _serviceProvider; }
            set { _serviceProvider = value; }
        }

        public int TabStop
        {
            get { return _tabStop; }
            set { _tabStop = value; }
        }

        public SpecificPrintingEC2() { }

        /// <summary>
        /// Prints the design solution only when the calculation service holds IEC2Results; for any
        /// other result type, or none, nothing is printed. Order: heading, plan graphic, section
        /// graphic, rail and stud summary, warnings, then the capacity checks.
        /// </summary>
        public void PrintCalculation(Graphics g, int Page)
        {
            ICalculationService calculationService = _serviceProvider
                .GetService<ICalculationService>();

            if (calculationService.Results != null && calculationService.Results is IEC2Results)
            {
                var results = (calculationService.Results as IEC2Results);
                // When shear at the column face exceeds the maximum capacity there is no valid
                // solution, so the whole section is left out, heading included.
                if (results.ErrorID == Contracts.EErrorID.EC2_vEd0_GT_vRd_max)
                {
                    return;
                }

                // Asks for 28 free rows before the heading so the heading is not stranded at the
                // bottom of a page apart from the graphics that follow.
                this.CheckPagination(28);
                this._pageFrame.OutTextRowf(g, $"{_format.Bold(PrintingRessource.DesignSolution)}:");

                // Each graphic call moves the row cursor below its own rectangle, so the section
                // graphic lands under the plan graphic.
                this.PrintPlanResultGraphic(g, Page, results);
                this.PrintSectionResultGraphic(g, Page, results);

                // The per-rail summary and the total stud count appear only when main rails exist;
                // secondary and constructive rails never get their own block.
                if (results.MainRails != null && results.MainRails.Count > 0)
                {
                    string pattern = "";
                    int sums = 0;
                    int sumsExtra = 0;

                    foreach (var mainRail in results.MainRails)
                    {
                        // One-based number shown in the "main rail type" heading.
                        int mainRailNo = results.MainRails.IndexOf(mainRail) + 1;

                        // With a single main rail type the numbered heading is left out and its
                        // values follow the design solution heading directly.
                        if (results.MainRails.Count > 1)
                        {
                            this._pageFrame.OutTextRowf(g, $"{_format.Bold(PrintingRessource.MainRailType)} {_format.Bold(mainRailNo.ToString())}"); this._pageFrame.OutTextRow(false);
                        }
                        this._pageFrame.OutTextRowf(g, $"{PrintingRessource.TotalNumberOfMainRails} {_format.Tab(_tabStopCalculationtValue)}= {mainRail.RailCount}");
                        this._pageFrame.OutTextRowf(g, $"{PrintingRessource.StudBarDiameter} {_format.Tab(_tabStopCalculationtValue)}= {mainRail.StudDiameter.ToString(Linear.mm, true)}");
                        this._pageFrame.OutTextRowf(g, $"{PrintingRessource.MainRailLength} {_format.Tab(_tabStopCalculationtValue)}= {mainRail.RailLength.ToString(Linear.mm, true)}");
                        this._pageFrame.OutTextRowf(g, $"{PrintingRessource.NumberOfStudsPerMainRail} {_format.Tab(_tabStopCalculationtValue)}= {mainRail.StudCount}");
                        this._pageFrame.OutTextRowf(g, $"{PrintingRessource.StudSpacing} {_format.Tab(_tabStopCalculationtValue)}= {mainRail.StudDistance.ToString(Linear.mm, true)}");
                        // Studs for this type are rails times studs per rail: RailCount 4 and
                        // StudCount 6 print "4x6 = 24".
                        this._pageFrame.OutTextRowf(g, $"{PrintingRessource.NumberOfStuds} {mainRail.RailCount}x{mainRail.StudCount}{_format.Tab(_tabStopCalculationtValue)}= {(mainRail.RailCount * mainRail.StudCount)}");
                        // The pattern gathers one "RxS " entry per type with a trailing space.
                        // Types 4x6 and 2x8 give pattern "4x6 2x8 " and sums 24 + 16 = 40.
                        pattern += $"{mainRail.RailCount}x{mainRail.StudCount} ";
                        sums += mainRail.RailCount * mainRail.StudCount;

                        this._pageFrame.OutTextRowf(g, $"{PrintingRessource.StudHeight} {_format.Tab(_tabStopCalculationtValue)}= {mainRail.StudHeight.ToString(Linear.mm, true)}");
                        this._pageFrame.OutTextRow(false);
                    }

                    // Secondary and constructive rails only add to the "extra" count; each adds
                    // RailCount × StudCount.
                    sumsExtra = 0;
                    if (results.SecondaryRails != null && results.SecondaryRails.Count > 0)
                    {
                        foreach (var item in results.SecondaryRails)
                        {
                            sumsExtra += item.RailCount * item.StudCount;
                        }
                    }
                    if (results.ConstructiveRails != null && results.ConstructiveRails.Count > 0)
                    {
                        foreach (var item in results.ConstructiveRails)
                        {
                            sumsExtra += item.RailCount * item.StudCount;
                        }
                    }

                    // Example: main rails 4x6 and 2x8 plus 6 extra studs print "4x6 2x8  + 6 extra
                    // = 46", with the total in bold; the multi-row call lets a long pattern wrap.
                    this._pageFrame.OutTextMultiRowf(g, $"{_format.Bold(PrintingRessource.TotalNumberOfStuds)} {pattern} + {sumsExtra} extra{_format.Tab(_tabStopCalculationtValue)}= {_format.Bold((sums + sumsExtra).ToString())}");
                    this._pageFrame.OutTextRow(false);
                }

                // Only states marked Warning are shown. Any warning prints the underlined
                // "Warning" heading, but only the no-shear-reinforcement message adds explanatory
                // text below it.
                IEnumerable<IValidationState> warnings = results.ValidationStates.Where(n => n.State == EValidationStatus.Warning);
                if (warnings.Any())
                {
                    this._pageFrame.OutTextRowf(g, $"</UNL/Warning/>");
                    foreach (var item in warnings)
                    {
                        if (item.ErrorId == SellaVia.Messages.EMessage.Punching_NoShearReinforcement)
                        {
                            this._pageFrame.OutTextMultiRowf(g, "The required stud length cannot be manufactured by Meldator within the UK but may be possible at a Meldator facility outside of the UK. Please contact Meldator for more information: info@supplier.example");
                        }
                    }
                    this._pageFrame.OutTextRow(false);

                }
                this._pageFrame.OutTextRow(false);

                // The formulas come last; they stop at the first check that decides the result.
                this.PrintFormulas(g, Page, results);
                return;
            }
        }

        /// <summary>
        /// Prints the capacity checks in order, each labelled with its equation number, and stops
        /// at the first one that decides the outcome. The face check always prints. The control
        /// perimeter checks follow only if vEd0 ≤ vRd_max. The reinforcement limit follows only if
        /// vEd1 ≥ vRdc. The outer perimeter and reinforced capacity follow only if vEd1 ≤ vRdc_max.
        /// The displayed expressions are fixed text; every number comes from results.
        /// </summary>
        private void PrintFormulas(Graphics g, int page, IEC2Results results)
        {
            // The "b" symbol is the one used for the load increase factor in
            // PrintLoadIncreaseFactor. The values are shown in MPa with format "0.00#", so 0.5
            // shows as 0.50 and 0.1234 as 0.123.
            this._pageFrame.OutTextRowf(g, $"({"6.53"}){_format.Tab(_tabStopFormulaDescription)} {PrintingRessource.DesignShearAtColumnFace}{_format.Tab(_tabStopFormula)}" +
                $"{_format.Var("v", "Ed,0")} = {_format.Var($"{_format.Symbol("b")}v", "Ed")}/({_format.Var("u", "0")} x d) {_format.Tab(_tabStopFormulaResult)}= {results.vEd0.ToString(Distributedload.MPa, "0.00#", true)}");

            this._pageFrame.OutTextRow(false);

            // The maximum capacity at the face is printed even when the following comparison
            // fails, so the reader sees both sides of that check.
            this._pageFrame.OutTextRowf(g, $"{_format.Tab(_tabStopFormulaDescription)} {PrintingRessource.MaximumShearCapacityAtColumnFace}{_format.Tab(_tabStopFormula)}{_format.Var("v", "Rd,max")} = 0.5 {_format.Var("vf", "cd")} {_format.Tab(_tabStopFormulaResult)}= {results.vRd_max.ToString(Distributedload.MPa, "0.00#", true)}");

            // Both values are read in MPa so the comparison does not depend on the units the
            // results were stored in.
            if (results.vEd0.get_Value(Distributedload.MPa) <= results.vRd_max.get_Value(Distributedload.MPa))
            {
                this._pageFrame.OutTextRow(false);
                // Same form as the face check but on the first control perimeter u1.
                this._pageFrame.OutTextRowf(g, $"({"6.38"}){_format.Tab(_tabStopFormulaDescription)} {PrintingRessource.DesignShearAtControlPerimeter}{_format.Tab(_tabStopFormula)}" +
                $"{_format.Var("v", "Ed,1")} = {_format.Var($"{_format.Symbol("b")}v", "Ed")}/({_format.Var("u", "1")} x d) {_format.Tab(_tabStopFormulaResult)}= {results.vEd1.ToString(Distributedload.MPa, "0.00#", true)}");
                this._pageFrame.OutTextRow(false);

                // The concrete capacity formula is long, so it is printed as a multi-row entry;
                // the next row prints its lower bound and the computed vRdc at the result tab.
                this._pageFrame.OutTextMultiRowf(g, $"({"6.47"}){_format.Tab(_tabStopFormulaDescription)} {PrintingRessource.ShearCapacityWithoutShearReinforcement}{_format.Tab(_tabStopFormula)}" +
                    $"{_format.Var("v", "Rd,c")} = {_format.Var("C", "Rd,c")}{"k"}({"100"}{_format.Var(_format.Symbol("r"), "l")}{_format.Var("f", "ck")}){_format.Top("1/3")} + {$"{_format.Var("k", "1")}{_format.Var(_format.Symbol("o"), "cp")}"}");
                this._pageFrame.OutTextRowf(g, $"{_format.Tab(_tabStopFormulaResult0)}≥ {$"0.035 k{_format.Top("3/2")}"}{$"{_format.Var("f", "ck")}{_format.Top("1/2")}"} + {$"{_format.Var("k", "1")}{_format.Var(_format.Symbol("o"), "cp")}"}{_format.Tab(_tabStopFormulaResult)}= {results.vRdc.ToString(Distributedload.MPa, "0.00#", true)}");

                // Equality counts as needing reinforcement: vRdc = 0.60 and vEd1 = 0.60 print the
                // "reinforcement required" line.
                if (results.vRdc.get_Value(Distributedload.MPa) <= results.vEd1.get_Value(Distributedload.MPa))
                {
                    this._pageFrame.OutTextRowf(g, $"{_format.Tab(_tabStopFormula)}{_format.Bold(PrintingRessource.PunchingShearReinforcementRequired)}");
                }
                else
                {
                    // The concrete alone carries the load, so no reinforcement limits are printed.
                    return;
                }

                this._pageFrame.OutTextRow(false);
                // The displayed factor is fixed text; the printed value is results.vRdc_max as
                // calculated elsewhere.
                this._pageFrame.OutTextRowf(g, $"({"6.4.5"}){_format.Tab(_tabStopFormulaDescription)} {PrintingRessource.LimitingValueOfPunchingShearCapacity}{_format.Tab(_tabStopFormula)}" +
                $"{_format.Var("v", "Rd,c,max")} = {_format.Var("2 xv", "Rd,c")} {_format.Tab(_tabStopFormulaResult)}= {results.vRdc_max.ToString(Distributedload.MPa, "0.00#", true)}");

                // If vEd1 exceeds vRdc_max the list ends after the limit row, without u_out or
                // vRd_cs.
                if (results.vEd1.get_Value(Distributedload.MPa) <= results.vRdc_max.get_Value(Distributedload.MPa))
                {
                    this._pageFrame.OutTextRow(false);
                    // Required outer perimeter, printed in mm from results.u_out_req.
                    this._pageFrame.OutTextMultiRowf(g, $"({"6.54"}){_format.Tab(_tabStopFormulaDescription)} {PrintingRessource.ControlPerimeterAtWhichShearReinforcementIsNotRequired}");
                    this._pageFrame.OutTextRowf(g, $"{_format.Tab(_tabStopFormulaResult0)}{_format.Var("u", "out")} = {_format.Var($"{_format.Symbol("b")}v", "Ed")}/({_format.Var("v", "Rd,c")} x d) {_format.Tab(_tabStopFormulaResult)}= {results.u_out_req.ToString(Linear.mm, true)}");

                    this._pageFrame.OutTextRow(false);
                    this._pageFrame.OutTextMultiRowf(g, $"({"6.52"}){_format.Tab(_tabStopFormulaDescription)} {PrintingRessource.ShearCapacityWithReinforcement}");
                    // Reinforced capacity vRd_cs, again taken from results and printed in MPa.
                    this._pageFrame.OutTextRowf(g, $"{_format.Tab(_tabStopFormulaResult0)}{_format.Var("v", "Rd,cs")} = {$"0.75{_format.Var("v", "Rd,c")}"} + 1.5({$"d/{_format.Var("s", "r")}"}){$"{_format.Var("A", "sw")}{_format.Var("f", "ywd,ef")}"}({$"1/{_format.Var("u", "1")}d"}){$"sin{_format.Symbol("a")}"}{_format.Tab(_tabStopFormulaResult)}= {results.vRd_cs.ToString(Distributedload.MPa, "0.00#", true)}");
                }
            }
        }

        /// <summary>
        /// Prints the input: the sketch of the column, the reinforcement layers, the openings,
        /// the load increase factor and the national annex parameters that differ from their
        /// defaults.
        /// </summary>
        public void PrintInput(Graphics g, int Page)
        {
            // Results may be null or of another type here; only PrintLoadIncreaseFactor checks for
            // null, and it then falls back to the stored factor.
            ICalculationService calculationService = _serviceProvider.GetService<ICalculationService>();
            IEC2Results results = calculationService.Results as IEC2Results;

            this._pageFrame.OutTextRowf(g, $"{_format.Bold(PrintingRessource.Input)}:", true);
            this.PrintInputGraphic(g, Page);
            this.PrintReinforcementTable(g, Page);
            this.PrintOpenings(g, Page);
            this.PrintLoadIncreaseFactor(g, Page, results);
            this.PrintNationalAnnexParameters(g, Page, results);
            this._pageFrame.OutTextRow(false);
        }

        public void PrintGraphicCutInfoText(Graphics g, int Page)
        {
        }

        public void PrintGraphicInfoText(Graphics g, int Page)
        {
        }

        public void PrintHeader(Graphics g, int Page)
        {
            // The version shown in the header is the file version of the entry assembly, not of
            // this library (this library's when there is no entry assembly, as in a test host).
            string version = FileVersionInfo.GetVersionInfo((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location).FileVersion;
            
            // All three services are fetched on every call, so the provider must be able to supply
            // them before the header is printed.
            ICalculationService calculationService = _serviceProvider
                .GetService<ICalculationService>();
            IValueProviderService valueProviderService = _serviceProvider
                .GetService<IValueProviderService>();
            IDataElementService dataElementService = _serviceProvider.GetService<IDataElementService>();

            IEC2Results results = null;
            // The project record comes from the data element root and is used without a null
            // check, for both the project line and the author line.
            IStructureProject project = dataElementService.Root.Project;

            if (calculationService.Results != null && calculationService.Results is IEC2Results)
            {
                results = (calculationService.Results as IEC2Results);
            }

            this._pageFrame.OutTextRowf(g, $"Ralrotia - {PrintingRessource.PunchingShearReinforcementDesignProgram}, {version}");
            // Before any EC2 result exists, the design code is taken from the Position instead.
            string designCode = results != null ? results.DesignCode : _position.DesignCode.ToString();
            this._pageFrame.OutTextRowf(g, $"{PrintingRessource.Standard}: {designCode}");
            this._pageFrame.LineRow(g);
            
            // The project text is drawn directly with Graphics into the left part of the row, up
            // to the width of _tabStopHeader2, while the file name on that row starts at that tab.
            this.PrintProject(g, Page, project);            
            // A null file name prints as an empty value after the label.
            this._pageFrame.OutTextRowf(g, $"</TAB/{this._tabStopHeader2}/>{PrintingRessource.FileName}: {(valueProviderService.FileName != null ? valueProviderService.FileName : string.Empty)}");
            // The false argument is used for rows that are paired with a following right-column
            // entry written at _tabStopHeader2.
            this._pageFrame.OutTextRowf(g, $"{PrintingRessource.ColumnName}: {_position.Name}", false);
            // The date is today's short date at print time, not the date of the calculation.
            this._pageFrame.OutTextRowf(g, $"</TAB/{this._tabStopHeader2}/>{PrintingRessource.Date}: {DateTime.Now.ToShortDateString()}");
            this._pageFrame.OutTextRowf(g, $"{PrintingRessource.FloorLevel}: {_position.Column.FloorLevel}", false);

            // The author line joins the first two address entries of the project, separated by a
            // space.
            this._pageFrame.OutTextRowf(g, $"</TAB/{this._tabStopHeader2}/>{PrintingRessource.Author}: {project.get_Adr(0)} {project.get_Adr(1)}");
            this._pageFrame.LineRow(g);

            
        }

        /// <summary>
        /// Draws the project line only when the current row is on the page being rendered. It does
        /// not move the row cursor; the caller's next OutTextRowf does that.
        /// </summary>
        private void PrintProject(Graphics g, int Page, IStructureProject project)
        {
            if (_pageFrame.Page != _pageFrame.get_PageOfRow(_pageFrame.Row))
            {
                return;
            }

            string outText = $"{PrintingRessource.ProjectName}:";
            // A space is added only before non-empty parts. With BP(0) "A", BP(1) "" and BP(2) "B"
            // the text becomes "label: A B". Each part must be non-null because its Length is
            // read.
            outText += (outText.Length > 0 && project.get_BP(0).Length > 0 ? " " : string.Empty) + project.get_BP(0);
            outText += (outText.Length > 0 && project.get_BP(1).Length > 0 ? " " : string.Empty) + project.get_BP(1);
            outText += (outText.Length > 0 && project.get_BP(2).Length > 0 ? " " : string.Empty) + project.get_BP(2);
            outText += (outText.Length > 0 && project.PrNr.Length > 0 ? " " : string.Empty) + project.PrNr;

            // The rectangle starts one row height above Current.Y and is _tabStopHeader2 wide, so
            // long project text wraps or is cut inside that area instead of running into the right
            // column.
            Rectangle r = new Rectangle((int)(_pageFrame.ClientBound.Left),
                (int)(_pageFrame.Current.Y - _pageFrame.HeightRow + 1), this._tabStopHeader2, (int)_pageFrame.HeightRow + 1);
            g.DrawString(outText, _pageFrame.Font, Brushes.Black, r);
        }

        private void PrintReinforcementTable(Graphics g, int Page)
        {
            // The table is printed only for layer-type reinforcement input that has at least one
            // layer; otherwise this section is left out entirely.
            IReinforcementInputLayers input = _position.Reinforcement.Input as IReinforcementInputLayers;
            if (input != null && input.Layers.Count() > 0)
            {
                this._pageFrame.OutTextRow(false);
                // The Row shifts around the label (+1, then −2) set where the label sits relative
                // to the table, which starts from the resulting Current.Y. Changing either step
                // moves the label against the table.
                this.PageFrame.Row += 1;
                this._pageFrame.OutTextRowf(g, $"{PrintingRessource.ReinforcementLayers}:", false);
                this.PageFrame.Row -= 2;

                // Requires five free rows before the table starts.
                this.CheckPagination(5);

                // Example: a client width of 180 gives 180 − 2 − 40 − 50 = 88, with columns of
                // 10.56, 14.08 and 10.56.
                double width = this.PageFrame.ClientBound.Width - 2 - this._tabStopOpeningTable - 50;
                double[] colWidths = new double[] { 0.12 * width, 0.16 * width, 0.12 * width};
                int row = this.PageFrame.Row;
                // One table row per layer. The top edge is set 1.5 above Current.Y to align with
                // the label row.
                var table = new Table(this.PageFrame.ClientBound.Left + this._tabStopOpeningTable, this.PageFrame.Current.Y - 1.5, width, input.Layers.Count(), colWidths);
                table.EmptyLinesUnderTheTable = 1;

                // Turns off the frames of all body cells; the header cells get the same treatment
                // below.
                for (int col = 0; col < table.Colums; col++)
                {
                    for (int rowC = 0; rowC < input.Layers.Count(); rowC++)
                    {
                        table.Cells[rowC, col].IsDrawCellFrame = false;
                    }
                }  

                table.HeaderHeight = tableRowHeight;
                table.RowHeight = tableRowHeight;

                // Cell contents are filled only when the table's row is on the page being
                // rendered; Draw is still called, so the layout steps are the same on every page.
                if (this.PageFrame.Page == this.PageFrame.get_PageOfRow(this.PageFrame.Row))
                {
                    table.HeaderCells[0].Content = new FormatCell($"{PrintingRessource.Diameter} ({Linear.mm.Symbol})", this.PageFrame.Font) { FrameCell = EFrameCell.Left | EFrameCell.Right };
                    table.HeaderCells[1].Content = new FormatCell($"{PrintingRessource.Distance} ({Linear.mm.Symbol})", this.PageFrame.Font) { FrameCell = EFrameCell.Left | EFrameCell.Right };
                    table.HeaderCells[2].Content = new FormatCell($"{PrintingRessource.Direction}", this.PageFrame.Font) { FrameCell = EFrameCell.Left | EFrameCell.Right };
                    table.HeaderCells.ToList().ForEach(n => n.IsDrawCellFrame = false);

                    foreach (var layer in input.Layers)
                    {
                        int rowLayer = input.Layers.IndexOf(layer);
                        table.Cells[rowLayer, 0].Content = new TextCell($"{layer.BarDiameter.ToString(_linearUnit, false)}", this.PageFrame.Font);
                        table.Cells[rowLayer, 1].Content = new TextCell($"{layer.Spacing.ToString(_linearUnit, false)}", this.PageFrame.Font);
                        // Horizontal layers print as "Y"; every other direction prints as "Z".
                        table.Cells[rowLayer, 2].Content = new TextCell($"{(layer.Direction.Equals(RalroTia.Contracts.EReinforcementLayerDirection.Horizontal) ? "Y" : "Z")}", this.PageFrame.Font);
                    }
                }

                table.Draw(g, this.PageFrame);
            }
        }

        private void PrintLoadIncreaseFactor(Graphics g, int Page, IEC2Results results)
        {
            // Shows the detailed u0, u1 and factor row only for a calculated factor with results
            // present. A calculated factor without results falls through to the single-line form.
            if (_position.Loading.LoadIncreaseFactorInput == ELoadIncreaseFactor.Calculated && results != null)
            {
                _pageFrame.OutTextRowf(g, $"{PrintingRessource.LoadIncreaseFactorDealingWithEccentricity}, {_format.Symbol("b")}:", true);
                // With no plastic stress distribution, only the heading row is printed and the
                // method stops after logging to standard error.
                if (results.PlasticShearStessDistribution == null)
                {
                    Console.Error.WriteLine("results.PlasticShearStessDistribution is null");
                    return;
                }
                // Perimeters are printed in mm with no decimals; the factor is printed from the
                // Position exactly as stored.
                _pageFrame.OutTextRowf(g, $"{_format.Var("u", "0")}= {results.u0.ToString(Linear.mm, "0", true)}" +
                    $"{_format.Tab(_tabStopInputSymbol)}{_format.Var("u", "1")}= {results.u1.ToString(Linear.mm, "0", true)}" +
                    $"{_format.Tab(_tabStopCalulationSymbol)}{_format.Symbol("b")}= {Position.Loading.LoadIncreaseFactor}", true);
            }
            else
            {
                // The factor is printed with two decimals, so 1.15 shows as 1.15 and 1 as 1.00.
                _pageFrame.OutTextRowf(g, $"{PrintingRessource.LoadIncreaseFactorDealingWithEccentricity},  {_format.Symbol("b")} = {_position.Loading.LoadIncreaseFactor.ToString("0.00")}", true);
            }
        }

        private void PrintNationalAnnexParameters(Graphics g, int Page, IEC2Results results)
        {
            // The national annex values come from the value provider, not from the results, so
            // they reflect the current settings.
            INationalAnnexParametersEC2 nA = _serviceProvider.GetService<IValueProviderService>().NationalAnnexParametersEc2;
            // Nothing is printed when no parameter has changed. Once any has, all seven rows are
            // printed.
            if (!nA.HasChanges)
            {
                return;
            }

            this._pageFrame.OutTextRow(false);
            this._pageFrame.OutTextRow(g, $"National Annex Parameters:");
            // The format " 0.0##" includes a leading space: 0.18 prints " 0.18", 1 prints " 1.0",
            // 0.12345 prints " 0.123".
            this._pageFrame.OutTextRowf(g, $"{ _format.Var("C", "Rdc")} = {nA.CrdCFactor: 0.0##} / {_format.Var(_format.Symbol("g"), "c")}");
            this._pageFrame.OutTextRowf(g, $"{_format.Var("v", "min")} = {nA.VMinFactor: 0.0##} {this.Dot} k{_format.Top("3/2")} {this.Dot} {_format.Var("f", "ck")}{_format.Top("1/2")}");
            this._pageFrame.OutTextRowf(g, $"{ _format.Var("k", "1")} = {nA.K1Factor: 0.0##}");
            this._pageFrame.OutTextRowf(g, $"{_format.Var("V", "Rd,max")} = {nA.VRdMaxFactor: 0.0##} { this.Dot} v { this.Dot} {_format.Var("f", "cd")}");
            this._pageFrame.OutTextRowf(g, $"{ _format.Var("k", "max")} {_format.Var("V", "Rd,c")} = {nA.KmaxVRdcFactor: 0.0##} {this.Dot} { _format.Var("V", "Rd,c")}");

            this._pageFrame.OutTextRowf(g, $"Factor of distance k = {nA.FactorOfDistance: 0.0##}");
            // The minimum rail length is printed with its default string form, without a format.
            this._pageFrame.OutTextRowf(g, $"Shear rail min’m length to 1.5d from column face = {nA.RailMinLengthFromColumnFace}");
        }

        private void PrintOpenings(Graphics g, int Page)
        {
            // The rectangular openings table is printed only when at least one rectangular opening
            // exists; the circular table below is handled the same way.
            if (_position.Openings.RectangularOpenings.Count() > 0)
            {
                this.PageFrame.Row += 1;
                this._pageFrame.OutTextRowf(g, $"{PrintingRessource.RectangularOpenings}:", false);
                this.PageFrame.Row -= 2;

                // Same five-row check as the reinforcement table, so the header and at least some
                // rows start on the same page.
                this.CheckPagination(5);

                // Example: a client width of 180 gives 180 − 2 − 40 = 138; the five columns are
                // 12%, 16%, 12%, 12% and 12% of it.
                double width = this.PageFrame.ClientBound.Width - 2 - this._tabStopOpeningTable;
                double[] colWidths = new double[] { 0.12 * width, 0.16 * width, 0.12 * width, 0.12 * width, 0.12 * width, };
                int row = this.PageFrame.Row;
                var table = new Table(this.PageFrame.ClientBound.Left + this._tabStopOpeningTable, this.PageFrame.Current.Y - 1.5, (this.PageFrame.ClientBound.Width - 2 - this._tabStopOpeningTable), _position.Openings.RectangularOpenings.Count(), colWidths);
                table.EmptyLinesUnderTheTable = 1;

                for (int col = 0; col < table.Colums; col++)
                {
                    for (int rowRC = 0; rowRC < _position.Openings.RectangularOpenings.Count(); rowRC++)
                    {
                        table.Cells[rowRC, col].IsDrawCellFrame = false;
                    }
                }  
                table.HeaderHeight = tableRowHeight;
                table.RowHeight = tableRowHeight;

                if (this.PageFrame.Page == this.PageFrame.get_PageOfRow(this.PageFrame.Row))
                {
                    table.HeaderCells[0].Content = new FormatCell($"n", this.PageFrame.Font) { FrameCell = EFrameCell.Left | EFrameCell.Right };
                    table.HeaderCells[1].Content = new FormatCell($"{_format.Var("l", "y")} ({Linear.mm.Symbol})", this.PageFrame.Font) { FrameCell = EFrameCell.Left | EFrameCell.Right };
                    table.HeaderCells[2].Content = new FormatCell($"{_format.Var("l", "z")} ({Linear.mm.Symbol})", this.PageFrame.Font) { FrameCell = EFrameCell.Left | EFrameCell.Right };
                    table.HeaderCells[3].Content = new FormatCell($"y{_format.Top("’")} ({Linear.mm.Symbol})", this.PageFrame.Font) { FrameCell = EFrameCell.Left | EFrameCell.Right };
                    table.HeaderCells[4].Content = new FormatCell($"z{_format.Top("’")} ({Linear.mm.Symbol})", this.PageFrame.Font) { FrameCell = EFrameCell.Left | EFrameCell.Right };
                    table.HeaderCells.ToList().ForEach(n => n.IsDrawCellFrame = false);

                    foreach (var reinforcementLayer in _position.Openings.RectangularOpenings)
                    {
                        // The row index gives the one-based number in column "n". The following
                        // cells take Center.X, Center.Y, Width and Height, in that order.
                        int row1 = _position.Openings.RectangularOpenings.IndexOf(reinforcementLayer);
                        table.Cells[row1, 0].Content = new TextCell($"{row1 + 1}", this.PageFrame.Font);
                        table.Cells[row1, 1].Content = new TextCell($"{reinforcementLayer.Center.X.ToString(_linearUnit, false)}", this.PageFrame.Font);
                        table.Cells[row1, 2].Content = new TextCell($"{reinforcementLayer.Center.Y.ToString(_linearUnit, false)}", this.PageFrame.Font);
                        table.Cells[row1, 3].Content = new TextCell($"{reinforcementLayer.Width.ToString(_linearUnit, false)}", this.PageFrame.Font);
                        table.Cells[row1, 4].Content = new TextCell($"{reinforcementLayer.Height.ToString(_linearUnit, false)}", this.PageFrame.Font);
                    }
                }

                table.Draw(g, this.PageFrame);
            }

            // Circular openings use the same five-width column layout, but only four header cells
            // are set: number, two centre coordinates and diameter.
            if (_position.Openings.CircularOpenings.Count() > 0)
            {
                this.PageFrame.Row += 1;
                this._pageFrame.OutTextRowf(g, $"{PrintingRessource.CircularOpenings}:", false);
                this.PageFrame.Row -= 2;

                this.CheckPagination(5);

                double width = this.PageFrame.ClientBound.Width - 2 - this._tabStopOpeningTable;
                double[] colWidths = new double[] { 0.12 * width, 0.16 * width, 0.12 * width, 0.12 * width, 0.12 * width, };
                int row = this.PageFrame.Row;
                // This table starts one unit further right than the rectangular one.
                var table = new Table(this.PageFrame.ClientBound.Left + 1 + this._tabStopOpeningTable, this.PageFrame.Current.Y - 1.5, (this.PageFrame.ClientBound.Width - 2 - this._tabStopOpeningTable), _position.Openings.CircularOpenings.Count(), colWidths);
                table.EmptyLinesUnderTheTable = 1;
                for (int col = 0; col < table.Colums; col++)
                {
                    for (int rowRC = 0; rowRC < _position.Openings.CircularOpenings.Count(); rowRC++)
                    {
                        table.Cells[rowRC, col].IsDrawCellFrame = false;
                    }
                }    

                table.HeaderHeight = tableRowHeight;
                table.RowHeight = tableRowHeight;

                if (this.PageFrame.Page == this.PageFrame.get_PageOfRow(this.PageFrame.Row))
                {
                    table.HeaderCells[0].Content = new FormatCell($"n", this.PageFrame.Font) { FrameCell = EFrameCell.Left | EFrameCell.Right };
                    table.HeaderCells[1].Content = new FormatCell($"{_format.Var("l", "y")} ({Linear.mm.Symbol})", this.PageFrame.Font) { FrameCell = EFrameCell.Left | EFrameCell.Right };
                    table.HeaderCells[2].Content = new FormatCell($"{_format.Var("l", "z")} ({Linear.mm.Symbol})", this.PageFrame.Font) { FrameCell = EFrameCell.Left | EFrameCell.Right };
                    table.HeaderCells[3].Content = new FormatCell($"Ø ({Linear.mm.Symbol})", this.PageFrame.Font) { FrameCell = EFrameCell.Left | EFrameCell.Right };
                    table.HeaderCells.ToList().ForEach(n => n.IsDrawCellFrame = false);

                    foreach (var reinforcementLayer in _position.Openings.CircularOpenings)
                    {
                        int row1 = _position.Openings.CircularOpenings.IndexOf(reinforcementLayer);
                        table.Cells[row1, 0].Content = new TextCell($"{row1 + 1}", this.PageFrame.Font);
                        table.Cells[row1, 1].Content = new TextCell($"{reinforcementLayer.Center.X.ToString(_linearUnit, false)}", this.PageFrame.Font);
                        table.Cells[row1, 2].Content = new TextCell($"{reinforcementLayer.Center.Y.ToString(_linearUnit, false)}", this.PageFrame.Font);
                        table.Cells[row1, 3].Content = new TextCell($"{reinforcementLayer.Diameter.ToString(_linearUnit, false)}", this.PageFrame.Font);
                    }
                }

                table.Draw(g, this.PageFrame);
            }
        }

        private void CheckPagination(int lines)
        {
            // Neue Seite wenn auf aktueller Seite nicht genügend Platz bis Seitenende vorhanden ist
            if (this.PageFrame.RowDistanceToPageEnd() < lines)
            {
                // Example: with 27 rows left, a request for 28 starts a new page; with exactly 28
                // left it does not.
                this.PageFrame.NewPage();
            }
        }

        /// <summary>
        /// Draws the input sketch from the graphic service in a fixed 100 × 80 box with a thin
        /// border. The row cursor is then moved below the box plus one row and a blank row is
        /// added.
        /// </summary>
        private void PrintInputGraphic(Graphics g, int Page)
        {
            // The box is offset by one unit from the client edge and from Current.Y, so its border
            // does not sit on the previous row.
            Rectangle r = new Rectangle((int)(_pageFrame.ClientBound.Left) + 1,
                (int)(_pageFrame.Current.Y ) + 1, 100, 80);
            // The box height is turned into whole rows; a row height of 4.5 gives 80 / 4.5 ≈ 17.8,
            // rounded up to 18. If fewer rows remain, a new page starts and the box is moved to
            // the top.
            int rows = MathPlus.RoundUp<int>(r.Height / PageFrame.HeightRow);
            if (PageFrame.RowDistanceToPageEnd() < rows)
            {
                PageFrame.NewPage();
                r.Y = (int)(_pageFrame.Current.Y) + 1;
            }

            // Current.Y is read after any page break, so the cursor advance below is measured from
            // where the box was actually placed.
            double y = _pageFrame.Current.Y;
            if (PageFrame.Page == PageFrame.get_PageOfRow(PageFrame.Row))
            {
                this._serviceProvider.GetService<IGraphic2DService>()
                .CreateInputGraphic(_position).Draw(g, r);

                using (Pen p = new Pen(Brushes.Black, 0.2f))
                {
                    g.DrawRectangle(p, r.X, r.Y, r.Width, r.Height);
                }
            }
            // The cursor moves whether or not the sketch was drawn on this page, which keeps the
            // following rows in the same place.
            _pageFrame.SetRowAtCurrentY((y + r.Height + _pageFrame.HeightRow));
            _pageFrame.OutTextRow(false);
        }

        /// <summary>
        /// Draws the plan result graphic on the left. When main rails exist, a box to its right
        /// lists each rail line for specification and ordering.
        /// </summary>
        private void PrintPlanResultGraphic(Graphics g, int Page, IEC2Results results)
        {
            var grf = this._serviceProvider.GetService<IGraphic2DService>()
                .CreatePlanResultGraphic(_position);
            // With main rails the graphic takes 55% of the width to leave room for the reference
            // box; without them it takes 75%.
            double percentRatio = results.MainRails != null ? 0.55 : 0.75;

            // Example: a client width of 180 gives 180 − (99 − 2 + 11) − 10 = 62 for the reference
            // box.
            int systemRefWidth = (int)(_pageFrame.ClientBound.Width - ((_pageFrame.ClientBound.Width * percentRatio) - 2 + 11)) - 10;
            // Estimates the box height. Each rail line is measured, 10 is added for padding, and
            // the result is divided by the box width and rounded up to count wrapped lines, at 5
            // units per line. A 130-wide line in a 62-wide box counts as 3 lines, so 15.
            Func<List<IRailResults>, int> getHeight = (List<IRailResults> rails) =>
               {
                   if (rails == null || rails.Count() == 0)
                   {
                       return 0;
                   }
                   int sum = 0;
                   foreach (var item in rails)
                   {
                       // Measures with the same font (Arial 10) as the DrawString call below, so
                       // the height estimate matches the drawn text.
                       float width = g.MeasureString($"{item.RailCount} No. {item.SystemReference}", new Font("Arial", 10)).Width + 10f;
                       sum += MathPlus.RoundUp<int>((double)width / systemRefWidth);
                   }
                   return sum * 5;
               };

            // The height keeps the graphic's aspect ratio: client width 180, bounds 400 × 300 and
            // ratio 0.55 give width 97 and height 180·300/400·0.55 ≈ 74.
            Rectangle r = new Rectangle((int)(_pageFrame.ClientBound.Left) + 1,
                (int)(_pageFrame.Current.Y) + 1, 
                (int)(_pageFrame.ClientBound.Width * percentRatio) - 2, 
                (int)(_pageFrame.ClientBound.Width * grf.Bounds.Height / grf.Bounds.Width * percentRatio));

            // Without main rails the graphic's own proportions are ignored and a fixed 0.8
            // height-to-width box is used: width 133 gives height 106.
            if (results.MainRails == null)
            {
                int width = (int)(_pageFrame.ClientBound.Width * percentRatio) - 2;
                r = new Rectangle((int)(_pageFrame.ClientBound.Left) + 1,
                (int)(_pageFrame.Current.Y) + 1, 
                width,
                (int)(width * 0.8));
            }


            // The base height of 15 holds the heading and blank line written into the box; each
            // rail list then adds its wrapped lines.
            int height = 15;
            if (results.MainRails != null) height += getHeight(results.MainRails);
            if (results.SecondaryRails != null) height += getHeight(results.SecondaryRails);
            if (results.ConstructiveRails != null) height += getHeight(results.ConstructiveRails);

            Rectangle systemRefInfo = new Rectangle((int)(_pageFrame.ClientBound.Left) + 1 + r.Width + 10,
                (int)(_pageFrame.Current.Y) + 1,
                systemRefWidth,
                height);
            // Only the graphic's height decides the page break and the cursor advance; the
            // reference box is placed beside the graphic at the same top edge.
            int rows = MathPlus.RoundUp<int>(r.Height / PageFrame.HeightRow);
            if (PageFrame.RowDistanceToPageEnd() < rows)
            {
                PageFrame.NewPage();
                r.Y = (int)(_pageFrame.Current.Y) + 1;
                systemRefInfo.Y = r.Y;
            }

            // Taken after the page break so the advance below starts from the graphic's final
            // position.
            double y = _pageFrame.Current.Y;
            if (PageFrame.Page == PageFrame.get_PageOfRow(PageFrame.Row))
            {
                grf.Draw(g, r);

                using (Pen p = new Pen(Brushes.Black, 0.2f))
                {
                    g.DrawRectangle(p, r.X, r.Y, r.Width, r.Height);
                }
                if (results.MainRails != null)
                {
                    using (Pen p = new Pen(Brushes.Black, 0.2f))
                    {
                        g.DrawRectangle(p, systemRefInfo.X, systemRefInfo.Y, systemRefInfo.Width, systemRefInfo.Height);
                        IValueProviderService valueProviderService = this._serviceProvider.GetService<IValueProviderService>();

                        // Text is inset 2 units on each side so it does not touch the box border.
                        Rectangle r2  = new Rectangle(systemRefInfo.X + 2, systemRefInfo.Y + 2, systemRefInfo.Width - 4, systemRefInfo.Height -4);

                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine(PrintingRessource.SystemReferenceForSpecificationAndOrdering);
                        sb.AppendLine("");
                        foreach (var item in results.MainRails)
                        {
                            sb.AppendLine($"{item.RailCount} No. {item.SystemReference}");
                        }
                        if (results.SecondaryRails != null)
                        {
                            foreach (var item in results.SecondaryRails)
                            {
                                sb.AppendLine($"{item.RailCount} No. {item.SystemReference}");
                            }
                        }
                        if (results.ConstructiveRails != null)
                        {
                            foreach (var item in results.ConstructiveRails)
                            {
                                sb.AppendLine($"{item.RailCount} No. {item.SystemReference}");
                            }
                        }

                        // Lists main, secondary and constructive rails in that order as "count No.
                        // reference", one per line, under a heading and an empty line.
                        g.DrawString(sb.ToString(), new Font("Arial", 10), Brushes.Black, r2);
                    }

                    
                }
            }
            // Moves the cursor one row past the graphic; unlike the section graphic, no blank row
            // is added here.
            _pageFrame.SetRowAtCurrentY((y + r.Height + _pageFrame.HeightRow));
        }

        /// <summary>
        /// Draws the section result graphic with the same width ratio and aspect scaling as the
        /// plan graphic, but without a reference box, then leaves a blank row.
        /// </summary>
        private void PrintSectionResultGraphic(Graphics g, int Page, IEC2Results results)
        {
            var grf = this._serviceProvider.GetService<IGraphic2DService>()
                .CreateSectionResultGraphic(_position);
            double percentRatio = results.MainRails != null ? 0.55 : 0.75;

            // Width follows the same 55%/75% choice as the plan graphic, so both graphics line up
            // on the left.
            Rectangle r = new Rectangle((int)(_pageFrame.ClientBound.Left) + 1,
                (int)(_pageFrame.Current.Y) + 1, 
                (int)(_pageFrame.ClientBound.Width * percentRatio) - 2, 
                (int)(_pageFrame.ClientBound.Width * grf.Bounds.Height / grf.Bounds.Width * percentRatio));
            int rows = MathPlus.RoundUp<int>(r.Height / PageFrame.HeightRow);
            if (PageFrame.RowDistanceToPageEnd() < rows)
            {
                PageFrame.NewPage();
                r.Y = (int)(_pageFrame.Current.Y) + 1;
            }

            double y = _pageFrame.Current.Y;
            if (PageFrame.Page == PageFrame.get_PageOfRow(PageFrame.Row))
            {
                grf.Draw(g, r);

                using (Pen p = new Pen(Brushes.Black, 0.2f))
                {
                    g.DrawRectangle(p, r.X, r.Y, r.Width, r.Height);
                }
            }
            _pageFrame.SetRowAtCurrentY((y + r.Height + _pageFrame.HeightRow));
            // The blank row separates the graphic from the rail summary that PrintCalculation
            // prints next.
            _pageFrame.OutTextRow(false);
        }

        /// <summary>
        /// Turns a column location into its localized label; any value not listed returns an empty
        /// string.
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

    }
}
