/*
 * Prints the ACI 318 punching-shear report for one column position, using the page frame inherited
 * from SpecificPrintingBase. The constructor reads the calculation results once from the
 * calculation service, and only an IACI318Results result is kept. PrintHeader, PrintInput and
 * PrintCalculation then each write their section by advancing the shared row cursor of _pageFrame.
 * Graphics, tables and project text are drawn only when the cursor's row lies on the page
 * currently being rendered, but the cursor advances by the same amount either way.
 * PrintCalculation goes on to the verification chain, in which each later check returns early
 * unless the earlier results call for it.
 */
using FentaVan.Extensions;
using FentaVan.Printing;
using FentaVan.Utilities;
using SellaVia;
using SellaVia.Math;
using SellaVia.Measurement;
using SellaVia.Printing;
using SellaVia.Structure;
using RalroTia.Contracts;
using RalroTia.Printing.Common;
using RalroTia.Services;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using Table = FentaVan.Printing.Table;

namespace RalroTia.Printing.SpecificPrinting
{
    /// <seealso cref="RalroTia.Printing.SpecificPrinting.SpecificPrintingBase" />
    /// <seealso cref="RalroTia.Printing.Interfaces.ISpecificPrinting" />
    internal class SpecificPrintingACI318 : SpecificPrintingBase, Interfaces.ISpecificPrinting
    {
        /// <summary>
        /// Column position being printed. PrintHeader and PrintInput dereference it without a null
        /// check, so Position must be set before they run.
        /// </summary>
        private IPosition _position;
        private IServiceProvider _serviceProvider;
        private int _tabStop;
        /// <summary>
        /// Horizontal tab stops passed to _format.Tab, to Formulas.OutTextRow or used as a
        /// rectangle width. They are all in the same units as the page frame's ClientBound and
        /// Current coordinates.
        /// </summary>
        private int _tabStopLeft = 12;
        /// <summary>
        /// Start of the second header column. PrintProject also uses it as the width of the
        /// project-name box, so the project text stays left of this column.
        /// </summary>
        private int _tabStopHeader2 = 80;
        private int _tabStopInputValue = 60;
        private int _tabStopCalculationtValue = 120;
        /// <summary>
        /// Left indent of the openings tables, measured from ClientBound.Left.
        /// </summary>
        private int _tabStopOpeningTable = 40;
        private int _tabStopFormula = 60;
        /// <summary>
        /// Builds the inline markup (bold, tab) that OutTextRowf interprets.
        /// </summary>
        protected Interfaces.IPageFrameFormatProvider _format = new PageFrameFormatProvider();
        /// <summary>
        /// Header and row height for both openings tables, in page-frame units.
        /// </summary>
        private const float tableRowHeight = 5;
        /// <summary>
        /// Format for the second moments of area: one to five decimals and an exponent with an
        /// explicit sign and at least two digits. For example, 1234567890 mm⁴ prints as 1.23457e+09
        /// and 2500000000 as 2.5e+09.
        /// </summary>
        private string _InertiaFormat="0.0####e+00";
        /// <summary>
        /// Results shown by the calculation and proof sections. They stay null when the calculation
        /// service holds no result or a result of another type, and PrintCalculation then prints
        /// only its heading.
        /// </summary>
        private Contracts.Results.IACI318Results m_results;
        /// <summary>
        /// Takes the service provider that is used afterwards for every service lookup:
        /// calculation, values, data elements, geometry and 2D graphics.
        /// </summary>
        public SpecificPrintingACI318(IServiceProvider serviceProvider)
        {
            // Builds the one-character Dot string from the given code point.
            this.Dot = Convert.ToChar(0xB7).ToString();
            _serviceProvider = serviceProvider;

            // The results are fetched only here, so a result produced after construction is not
            // picked up by this instance.
            var calcSvc = _serviceProvider.GetService<ICalculationService>();
            // The type test also rejects null, so m_results is assigned only for an ACI 318
            // result.
            if (calcSvc.Results != null && calcSvc.Results is Contracts.Results.IACI318Results)
            {
                m_results = calcSvc.Results as Contracts.Results.IACI318Results;
            }

        }
        /// <summary>
        /// Plain setter. Nothing is recomputed when the position changes; m_results still belongs
        /// to the results read at construction.
        /// </summary>
        public IPosition Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
            }
        }
        public int TabStop
        {
            get
            {
                return _tabStop;
            }
            set
            {
                _tabStop = value;
            }
        }
        public int GraphicInfoTextRowCount
        {
            get
            {
                throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Replacing the provider affects later lookups only; m_results keeps the results from the
        /// constructor's provider.
        /// </summary>
        public IServiceProvider ServiceProvider
        {
            get
            {
                return _serviceProvider;
            }
            set
            {
                _serviceProvider = value;
            }
        }
        /// <summary>
        /// Always false, so this printer reports that it has no graphic of its own to show.
        /// </summary>
        public bool IsShowGraphic
        {
            get
            {
                return false;
            }
        }
        protected string Dot { get; }
        #region Calculation
        /// <summary>
        /// Writes the design-solution section. It draws the plan and section result graphics, then
        /// one data block per main rail type, then the stud total, and finally the verifications.
        /// When m_results is null only the heading is written.
        /// </summary>
        public void PrintCalculation(Graphics g, int Page)
        {
            // Passes 28 rows to the base pagination check before the heading, so the heading and
            // the start of the section are checked together.
            CheckPagination(28);
            _pageFrame.OutTextRowf(g, $"{_format.Bold(Ressources.PrintingRessource.DesignSolution)}:", true);

            var results = _serviceProvider.GetService<ICalculationService>();

            if (m_results!=null && m_results != null)
            {
                // Graphics
                PrintPlanResultGraphic(g, Page, m_results);
                PrintSectionResultGraphic(g, Page, m_results);

                // Main Rails
                if (m_results.MainRails != null && m_results.MainRails.Count > 0)
                {
                    string systemReference = "";
                    int railCount = 0;

                    // The index comes from IndexOf, so a rail object listed twice gets the number
                    // of its first occurrence.
                    foreach (var rail in m_results.MainRails)
                    {
                        int index = m_results.MainRails.IndexOf(rail) + 1;
                        // wenn mehr als eine Railtype gibt
                        if (m_results.MainRails.Count > 1)
                        {
                            _pageFrame.OutTextRowf(g, $"{_format.Bold(Ressources.PrintingRessource.MainRailType)} {_format.Bold(index.ToString())}", true);
                            _pageFrame.OutTextRow(false);
                        }

                        _pageFrame.OutTextRowf(g, $"{Ressources.PrintingRessource.TotalNumberOfMainRails} {_format.Tab(_tabStopCalculationtValue)}= {rail.RailCount}", true);
                        _pageFrame.OutTextRowf(g, $"{Ressources.PrintingRessource.StudBarDiameter} {_format.Tab(_tabStopCalculationtValue)}= {rail.StudDiameter.ToString(Linear.mm,true)}", true);
                        _pageFrame.OutTextRowf(g, $"{Ressources.PrintingRessource.MainRailLength} {_format.Tab(_tabStopCalculationtValue)}= {rail.RailLength.ToString(Linear.mm,true)}", true);
                        _pageFrame.OutTextRowf(g, $"{Ressources.PrintingRessource.NumberOfStudsPerMainRail} {_format.Tab(_tabStopCalculationtValue)}= {rail.StudCount}", true);
                        _pageFrame.OutTextRowf(g, $"{Ressources.PrintingRessource.StudSpacing} {_format.Tab(_tabStopCalculationtValue)}= {rail.StudDistance.ToString(Linear.mm,true)}", true);
                        // Collects "RailCount x StudCount" per type and the running product sum.
                        // For rails 4×3 and 2×5 this gives "4x3 2x5 " and 12 + 10 = 22 studs.
                        systemReference += $"{rail.RailCount}x{rail.StudCount} ";
                        railCount += rail.RailCount * rail.StudCount;
                        _pageFrame.OutTextRowf(g, $"{Ressources.PrintingRessource.StudHeight} {_format.Tab(_tabStopCalculationtValue)}= {rail.StudHeight.ToString(Linear.mm, true)}", true);
                        _pageFrame.OutTextRow(false);
                    }

                    int corner = 0;
                    // OutTextMultiRowf is used here because the system reference grows with each
                    // rail type and may need more than one row.
                    _pageFrame.OutTextMultiRowf(g, $"{_format.Bold(Ressources.PrintingRessource.TotalNumberOfStuds)} {systemReference} {_format.Tab(_tabStopCalculationtValue)}= {_format.Bold((railCount + corner).ToString())}");
                    _pageFrame.OutTextRow(false);
                }
                _pageFrame.OutTextRow(false);
                PrintProofs(g, Page, m_results);
            }
        }

        #endregion

        #region Header / PrintHeader
        /// <summary>
        /// Writes nothing for this design code.
        /// </summary>
        public void PrintGraphicCutInfoText(Graphics g, int Page)
        {
        }
        /// <summary>
        /// Writes nothing for this design code.
        /// </summary>
        public void PrintGraphicInfoText(Graphics g, int Page)
        {
        }
        /// <summary>
        /// Writes the page header: program line with file version, design code, a rule, then the
        /// project name and four header fields in two columns, and another rule.
        /// </summary>
        public void PrintHeader(Graphics g, int Page)
        {
            // GetEntryAssembly can return null, for example when the code runs inside a host that
            // is not .NET. The executing assembly is then used as the source of the file version.
            var _version = FileVersionInfo.GetVersionInfo((System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetExecutingAssembly()).Location).FileVersion;

            var results = _serviceProvider.GetService<ICalculationService>();
            var iValue = (IValueProviderService)_serviceProvider.GetService<IValueProviderService>();
            var project = _serviceProvider.GetService<IDataElementService>().Root.Project;

             _pageFrame.OutTextRowf(g, $"{"Ralrotia"} - {Ressources.PrintingRessource.PunchingShearReinforcementDesignProgram}, {_version}");

            // The design code comes from the results when they exist and from the position
            // otherwise, so a header can be printed before any calculation.
            var codeName = m_results !=null ? m_results.DesignCode : _position.DesignCode.ToString();
            _pageFrame.OutTextRowf(g, $"{Ressources.PrintingRessource.Standard}: {codeName}");

            // Line
            _pageFrame.LineRow(g);

            // Project name
            PrintProject(g, Page, project);

            // Rows written with true start at the second header column through the </TAB/…/>
            // markup. Rows written with false hold the left column, and the project name drawn by
            // PrintProject sits in the left column too.
            _pageFrame.OutTextRowf(g, $"</TAB/{_tabStopHeader2}/>{Ressources.PrintingRessource.FileName}: {(iValue.FileName != null ? iValue.FileName : string.Empty)}", true);
            _pageFrame.OutTextRowf(g, $"{Ressources.PrintingRessource.ColumnName}: {_position.Name}", false);
            _pageFrame.OutTextRowf(g, $"</TAB/{_tabStopHeader2}/>{Ressources.PrintingRessource.Date}: {DateTime.Now.ToShortDateString()}", true);
            _pageFrame.OutTextRowf(g, $"{Ressources.PrintingRessource.FloorLevel}: {_position.Column.FloorLevel}", false);
            // The author line joins the first two project address entries with a single space.
            _pageFrame.OutTextRowf(g, $"</TAB/{_tabStopHeader2}/>{Ressources.PrintingRessource.Author}: {project.get_Adr(0)} {project.get_Adr(1)}", true);

            // Line
            _pageFrame.LineRow(g);
        }

        /// <summary>
        /// Draws the project line (label, up to three project descriptors and the project number)
        /// into a box one row high at the left margin, only on the page that holds the current row.
        /// </summary>
        private void PrintProject(Graphics g, int Page, IStructureProject project)
        {
            // Returns without drawing on every other page, so the text is not painted onto a page
            // it does not belong to.
            if (_pageFrame.Page != _pageFrame.get_PageOfRow(_pageFrame.Row)) return;

            // The label always ends in ":", so the string is never empty. A separating space is
            // therefore added exactly when the next part is non-empty.
            string sProjectDaten = Ressources.PrintingRessource.ProjectName + ":";
            // For parts "Tower", "" and "Block A" with number "17", this gives "<label>: Tower
            // Block A 17", with no double space for the empty part.
            sProjectDaten += (sProjectDaten.Length > 0 && project.get_BP(0).Length > 0 ? " " : string.Empty) + project.get_BP(0);
            sProjectDaten += (sProjectDaten.Length > 0 && project.get_BP(1).Length > 0 ? " " : string.Empty) + project.get_BP(1);
            sProjectDaten += (sProjectDaten.Length > 0 && project.get_BP(2).Length > 0 ? " " : string.Empty) + project.get_BP(2);
            sProjectDaten += (sProjectDaten.Length > 0 && project.PrNr.Length > 0 ? " " : string.Empty) + project.PrNr;

            // The box starts one row height above Current.Y and is _tabStopHeader2 wide.
            // DrawString wraps and confines the text to this box, so long project data cannot run
            // into the second column.
            Rectangle rec = new Rectangle((int)_pageFrame.ClientBound.Left, (int)(_pageFrame.Current.Y - _pageFrame.HeightRow + 1), _tabStopHeader2, (int)_pageFrame.HeightRow + 1);
            g.DrawString(sProjectDaten, _pageFrame.Font, Brushes.Black, rec);
        }
        #endregion
        #region Input
        /// <summary>
        /// Writes the input section. It draws the input graphic, then the column, slab,
        /// reinforcement, material, pre-compression, loads, φ and stud settings, and openings when
        /// there are any. Values go through Formulas.OutTextRow as LaTeX, with units appended by
        /// the unit-aware ToString.
        /// </summary>
        public void PrintInput(Graphics g, int Page)
        {
            _pageFrame.OutTextRowf(g, $"{_format.Bold(Ressources.PrintingRessource.Input)}:", true);

           // The graphic comes first because PrintInputGraphic moves the row cursor below the
           // picture, and the text rows follow from there.
           PrintInputGraphic(g, Page);

            _pageFrame.OutTextRow(g, "Column:");
            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Shape:", false);
            // The column shape's enum name is shown as LaTeX text.
            _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"\text{" + _position.Column.Shape.ToString() + "}");

            // Only circular and rectangular dimensions are printed. A dimensions object of any
            // other type produces no dimensions row.
            if (Position.Column.Dimensions is ICircularColumnDimensions)
            {
                _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Dimensions:", false);
                _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"\text{Ø}=\text{" + ((ICircularColumnDimensions)_position.Column.Dimensions).Diameter.ToString(Linear.mm, true) + "}");
            }
            else if (Position.Column.Dimensions is IRectangularColumnDimensions)
            {
                _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Dimensions:", false);
                _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"x=\text{" + ((IRectangularColumnDimensions)_position.Column.Dimensions).Width.ToString(Linear.mm, true) + "}");
                _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"y=\text{" + ((IRectangularColumnDimensions)_position.Column.Dimensions).Height.ToString(Linear.mm, true) + "}");
            }
            // GetColumnLocation maps the location to a resource string, and an unlisted location
            // gives an empty text.
            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Location:", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"\text{" + GetColumnLocation(_position.Column.Location) + "}");


            // Which edge distances are printed depends on the location. Internal prints none. Edge
            // prints one distance, chosen by side. Corner and re-entrant corner print both. Wall
            // corner and wall end are not cases here, so they also print none.
            switch (_position.Column.Location)
            {
                case EColumnLocation.Internal:
                    break;

                case EColumnLocation.Edge:
                    var edgePosition = _position.Column.Edge.EdgePosition;

                    // For the upper and lower edges the distance is measured vertically (a_y), and
                    // for the left and right edges horizontally (a_x).
                    if (edgePosition == EColumnEdge.Up || edgePosition == EColumnEdge.Down)
                    {
                        _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Edge distance:", false);
                        _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"a_y = \text{" + _position.Column.Edge.Vertical.ToString(Linear.mm, true) + "}");
                        break;
                    }
                    else if (edgePosition == EColumnEdge.Left || edgePosition == EColumnEdge.Right)
                    {
                        _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Edge distance:", false);
                        _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"a_x = \text{" + _position.Column.Edge.Horizontal.ToString(Linear.mm, true) + "}");
                        break;
                    }
                    // Any other edge position, such as None, prints no edge distance.
                    break;

                case EColumnLocation.Corner:
                case EColumnLocation.ReentrantCorner:
                    _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Edge distance:", false);
                    _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"a_x = \text{" + _position.Column.Edge.Horizontal.ToString(Linear.mm, true) + "}");
                    _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"a_y = \text{" + _position.Column.Edge.Vertical.ToString(Linear.mm, true) + "}");
                    break;
            }

            _pageFrame.OutTextRow(false);
            _pageFrame.OutTextRow(g, "Slab:");
            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Depth:", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"h = \text{" + _position.Slab.Thickness.Constant.ToString(Linear.mm, true) + "}");
            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Top cover:", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"c_{nom,t}= \text{" + _position.Slab.TopConcreteCover.ToString(Linear.mm, true) + "}");
            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Bottom cover:", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"c_{nom,b}= \text{" + _position.Slab.BottomConcreteCover.ToString(Linear.mm, true) + "}");


            // Top-reinforcement rows appear only when the reinforcement input is a layer list with
            // at least one layer.
            var layers = _position.Reinforcement.Input as IReinforcementInputLayers;

            if (layers != null && layers.Layers.Count() > 0)
                foreach (var layer in layers.Layers)
                {
                    // Layers are numbered from 1 by IndexOf, so d_s1 is the first layer. A layer
                    // object listed twice shows the number of its first occurrence.
                    var layerNumber = layers.Layers.IndexOf(layer) + 1;
                    _pageFrame.OutTextRowf(g, $"{_format.Tab(_tabStopLeft)}Top reinforcement - layer {layerNumber}:", false);
                    _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"d_{s" + layerNumber.ToString() + "} = \\text{" + layer.BarDiameter.ToString(Linear.mm, true) + "}");
                }

            // The effective depth d comes from the geometry model rather than from the slab data,
            // and the "{0:0}" format shows it in whole millimetres (212.6 prints as 213).
            IGeometryModel model = _serviceProvider.GetService<IGeometryService>()?.GeometryModel;
            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Effective depth:", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"d = \text{" + string.Format("{0:0}", model.dm) + " mm}");

            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Concrete strength:", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"f^,_{c}= \text{" + _position.Slab.ConcreteGrade + " MPa}");
            // Pre-compression
            _pageFrame.OutTextRow(false);
            _pageFrame.OutTextRow(g, "Pre-compression:");

            // When pre-compression is split, the x and y components are listed first. The combined
            // σ_cp row below is always printed.
            if (_position.Slab.PreCompression.IsSplitted)
            {
                _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Pre-compression:", false);
                _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"\sigma_{cx}= \text{" + _position.Slab.PreCompression.PreCompressionX.ToString(Distributedload.MPa, true) + "}");
                _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Pre-compression:", false);
                _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"\sigma_{cy}= \text{" + _position.Slab.PreCompression.PreCompressionY.ToString(Distributedload.MPa, true) + "}");
            }
            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Pre-compression:", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"\sigma_{cp}= \text{" + _position.Slab.PreCompression.PreCompression.ToString(Distributedload.MPa, true) + "}");
            // Design load
            _pageFrame.OutTextRow(false);
            _pageFrame.OutTextRow(g, "Design loads:");
            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Shear force:", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"V_{u}= \text{" + _position.Loading.ShearLoad.ToString(Pointload.kN, true) + "}");
            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Moment (at column centre):", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"M_{u0\bar{x}}= \text{" + _position.Loading.MomentHorizontal.ToString(PointMoment.kNm, true) + "}");
            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Moment (at column centre):", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"M_{u0\bar{y}}= \text{" + _position.Loading.MomentVertical.ToString(PointMoment.kNm, true) + "}");
            _pageFrame.OutTextRow(false);
            _pageFrame.OutTextRow(g, "Strength reduction factor:", false);
            // Prints the constant 0.75 as φ through interpolation, so the decimal separator
            // follows the current culture. It does not read any value from the results.
            _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, $"\\phi= \\text{{{0.75}}}");

            _pageFrame.OutTextRow(false);
            // Passes 5 rows to the base pagination check before the stud block.
            CheckPagination(5);
            _pageFrame.OutTextRow(g, "Ralrotia:");

            // A stud diameter below 0.1 mm is shown as "auto". Any larger value is printed in
            // millimetres.
            if (_position.RalroTia.RalrotiaStudDiameter[Linear.mm] < 0.1)
                _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Ralrotia stud diameter:" + _format.Tab(_tabStopInputValue) + "Ø = auto");
            else
                _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Ralrotia stud diameter:" + _format.Tab(_tabStopInputValue) + "Ø = " + _position.RalroTia.RalrotiaStudDiameter.ToString(Linear.mm, true));

            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "First stud location:", false);
            // The first-stud distance is shown as a multiple of d, printed raw with " d" appended.
            _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"s_{r0}=\text{" + _position.RalroTia.DistanceToFirstStud.ToString() + " d}");
            _pageFrame.OutTextRowf(g, _format.Tab(_tabStopLeft) + "Stud yield capacity:", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopInputValue, @"f_{sy,f}=\text{" + _position.RalroTia.StudYieldCapacity.ToString() + " MPa}");

            // The openings heading and tables appear only when at least one rectangular or
            // circular opening exists.
            if (_position.Openings.RectangularOpenings.Count() > 0 || _position.Openings.CircularOpenings.Count() > 0)
            {
                _pageFrame.OutTextRow(false);
                _pageFrame.OutTextRowf(g, "Openings:");
                PrintOpenings(g, Page);
            }
            _pageFrame.OutTextRow(false);
        }


        /// <summary>
        /// Draws the input graphic in a fixed 100 × 80 box at the left margin, framed with a thin
        /// line, and moves the row cursor below it.
        /// </summary>
        private void PrintInputGraphic(Graphics g, int Page)
        {
            Rectangle rec = new Rectangle((int)_pageFrame.ClientBound.Left+1, (int)_pageFrame.Current.Y+1, 100, 80);
            // The box height is converted into the number of rows it covers, using
            // MathPlus.RoundUp on height divided by row height.
            int RowDown = MathPlus.RoundUp<int>((double)rec.Height / PageFrame.HeightRow);

            // Starts a new page when fewer rows than that remain, so the graphic is never split
            // across a page break. The box is then moved to the new cursor.
            if (PageFrame.RowDistanceToPageEnd() < RowDown)
            {
                PageFrame.NewPage();
                rec.Y = (int)_pageFrame.Current.Y+1;
            }

            // The start Y is saved before drawing, so the cursor below is set from the same base
            // whether or not this page draws the picture.
            double y = _pageFrame.Current.Y;
            // Only the page that holds the current row renders the picture. Other pages skip
            // drawing but still advance the cursor.
            if (PageFrame.Page == PageFrame.get_PageOfRow(PageFrame.Row))
            {
                var ig = _serviceProvider.GetService<IGraphic2DService>();
                ig.CreateInputGraphic(_position).Draw(g, rec);

                using (Pen pen = new Pen(Brushes.Black, 0.2f))
                {
                    g.DrawRectangle(pen, rec.X, rec.Y, rec.Width, rec.Height);
                }
            }

            // Moves the cursor to the box's bottom plus one row height, leaving a gap under the
            // graphic.
            _pageFrame.SetRowAtCurrentY(y + rec.Height + _pageFrame.HeightRow);
            _pageFrame.OutTextRow(false);
        }

        #endregion
        #region Results
        /// <summary>
        /// Draws the plan result graphic on the left. When main rails exist, it also draws a framed
        /// box to its right listing "RailCount No. SystemReference" for each rail type. It then
        /// moves the cursor below the graphic.
        /// </summary>
        private void PrintPlanResultGraphic(Graphics g, int Page, Contracts.Results.IACI318Results results)
        {
            var ig = _serviceProvider.GetService<IGraphic2DService>();
            var planGraphics = ig.CreatePlanResultGraphic(_position);
            // The graphic takes 55% of the page width when a rail list must fit beside it, and 75%
            // otherwise.
            double factor = results.MainRails != null ? 0.55 : 0.75;

            // Width left for the rail box, W·(1−factor) − 19. For W = 180 and factor 0.55: 180 −
            // (99 − 2 + 11) = 72, minus 10 gives 62.
            int systemRefWidth = (int)(_pageFrame.ClientBound.Width - (_pageFrame.ClientBound.Width * factor - 2 + 11)) - 10;
            // Estimates the rail box height. Each entry is measured in Arial 10 plus 10 units of
            // padding, divided by the box width and passed through MathPlus.RoundUp to get its
            // line count. The total is then multiplied by 5 units per line.
            Func<List<IRailResults>, int> CalcHeight = (List<IRailResults> rails) =>
            {
                // A null or empty rail list adds no height.
                if (rails == null || rails.Count() == 0) return 0;

                int erg = 0;
                foreach (var r in rails)
                {
                    var text = $"{r.RailCount} No. {r.SystemReference}";
                    // This measures with the same font that the box text is drawn with further
                    // down, so the estimate matches the drawing.
                    float size = g.MeasureString(text, new Font("Arial", 10)).Width + 10;
                    erg += (MathPlus.RoundUp<int>(size / (double)systemRefWidth));
                }
                // For example, an entry measuring 100 becomes 110 / 62 ≈ 1.77 before rounding, and
                // each counted line adds 5 units.
                return erg * 5;
            };

            // The height keeps the graphic's aspect ratio at the chosen width. For W = 180, factor
            // 0.55 and bounds of 400 × 300, the height is 180 · 300 / 400 · 0.55 = 74.25, which
            // becomes 74.
            Rectangle rec = new Rectangle((int)_pageFrame.ClientBound.Left + 1, (int)_pageFrame.Current.Y + 1, (int)(_pageFrame.ClientBound.Width * factor) - 2, (int)(_pageFrame.ClientBound.Width * planGraphics.Bounds.Height / planGraphics.Bounds.Width * factor));

            // Without rails the plan's bounds are ignored, and a fixed 0.8 height-to-width ratio
            // is used. For W = 180 this gives width 133 and height 106.
            if (results.MainRails == null)
            {
                int w = (int)(_pageFrame.ClientBound.Width * factor) - 2;
                rec = new Rectangle((int)_pageFrame.ClientBound.Left + 1, (int)_pageFrame.Current.Y + 1, w, (int)(w * 0.8));
            }

            // 15 units of base height are reserved for the heading and blank line of the rail box.
            // CalcHeight adds the rail lines to this.
            int heightSystemRef = 15;
            if (results.MainRails != null) heightSystemRef += CalcHeight(results.MainRails);
            // The rail box starts 10 units right of the graphic box and aligns with its top.
            Rectangle sysRefRec = new Rectangle((int)_pageFrame.ClientBound.Left + 1 + rec.Width + 10, (int)_pageFrame.Current.Y + 1, systemRefWidth, heightSystemRef);


            // Only the graphic's height decides the page break. The rail box's own height is not
            // part of this row count.
            int RowDown = MathPlus.RoundUp<int>((double)rec.Height / PageFrame.HeightRow);

            if (PageFrame.RowDistanceToPageEnd() < RowDown)
            {
                PageFrame.NewPage();
                rec.Y = (int)_pageFrame.Current.Y + 1;
                sysRefRec.Y = rec.Y;
            }
            

            // The start Y is saved before drawing, so the cursor advance below is identical on
            // pages that do not draw.
            double y = _pageFrame.Current.Y;
            if (PageFrame.Page == PageFrame.get_PageOfRow(PageFrame.Row))
            {
                planGraphics.Draw(g, rec);

                using (Pen pen = new Pen(Brushes.Black, 0.2f))
                {
                    g.DrawRectangle(pen, rec.X, rec.Y, rec.Width, rec.Height);
                    // The rail box frame and text are drawn only when rails exist. The box is
                    // sized by heightSystemRef, and the DrawString text is confined to the box
                    // with 2 units of inset.
                    if (results.MainRails != null)
                    {
                        using (Pen s_pen = new Pen(Brushes.Black, 0.2f))
                        {
                            g.DrawRectangle(s_pen, sysRefRec.X, sysRefRec.Y, sysRefRec.Width, sysRefRec.Height);

                            var iValue = _serviceProvider.GetService<IValueProviderService>();

                            Rectangle textRec = new Rectangle(sysRefRec.X + 2, sysRefRec.Y + 2, sysRefRec.Width - 4, sysRefRec.Height - 4);
                            StringBuilder sb = new StringBuilder();
                            // The text is a resource heading, an empty line, then one line per
                            // rail type.
                            sb.AppendLine(Ressources.PrintingRessource.SystemReferenceForSpecificationAndOrdering);
                            sb.AppendLine("");
                            foreach (var rail in results.MainRails)
                            {
                                sb.AppendLine($"{rail.RailCount} No. {rail.SystemReference}");
                            }
                            // A new Arial 10 font is used here, the same one CalcHeight measured
                            // with.
                            g.DrawString(sb.ToString(), new Font("Arial", 10), Brushes.Black, textRec);
                        }
                    }
                }
            }
            // The cursor moves below the graphic box only. The rail box does not move the cursor,
            // even if it is taller.
            _pageFrame.SetRowAtCurrentY(y + rec.Height + _pageFrame.HeightRow);

        }

        /// <summary>
        /// Draws the section result graphic, sized with the same 55% or 75% width rule and aspect
        /// ratio as the plan graphic. It moves to a new page if it does not fit, and then sets the
        /// cursor below it plus one blank row.
        /// </summary>
        private void PrintSectionResultGraphic(Graphics g, int Page, Contracts.Results.IACI318Results results)
        {
            var ig = _serviceProvider.GetService<IGraphic2DService>();
            var sectionGraphics = ig.CreateSectionResultGraphic(_position);
            var factor = results.MainRails != null ? 0.55 : 0.75;

            // The width and height follow the same formula as the plan graphic, so both pictures
            // share a width when they are printed one after the other.
            Rectangle rec = new Rectangle((int)_pageFrame.ClientBound.Left + 1, (int)_pageFrame.Current.Y + 1, (int)(_pageFrame.ClientBound.Width * factor) - 2, (int)(_pageFrame.ClientBound.Width * sectionGraphics.Bounds.Height / sectionGraphics.Bounds.Width * factor));
            int RowDown = MathPlus.RoundUp<int>((double)rec.Height / PageFrame.HeightRow);

            if (PageFrame.RowDistanceToPageEnd() < RowDown)
            {
                PageFrame.NewPage();
                rec.Y = (int)_pageFrame.Current.Y+1;
            }


            double y = _pageFrame.Current.Y;
            if (PageFrame.Page == PageFrame.get_PageOfRow(PageFrame.Row))
            {
                sectionGraphics.Draw(g, rec);
                using (Pen pen = new Pen(Brushes.Black, 0.2f))
                {
                    g.DrawRectangle(pen, rec.X, rec.Y, rec.Width, rec.Height);
                }
            }

            _pageFrame.SetRowAtCurrentY(y + rec.Height + _pageFrame.HeightRow);
            _pageFrame.OutTextRow(false);

        }

        /// <summary>
        /// Prints the verifications in a fixed order: without reinforcement, then with
        /// reinforcement, then the outer perimeter. The last two decide from m_results whether they
        /// print anything.
        /// </summary>
        private void PrintProofs(Graphics g, int page, Contracts.Results.IACI318Results results)
        {
            _pageFrame.OutTextRowf(g, $"{_format.Bold("Verifications")}:", true);
            _pageFrame.OutTextRow(false);
            PrintProofsInternalCriticalShearPerimeter(g, page, m_results);
            PrintProofsShearReinforcement(g, page, m_results);
            PrintProofsOuterCriticalShearPerimeter(g, page, m_results);
        }
        /// <summary>
        /// Prints the critical-perimeter parameters, the axis properties and the stress check
        /// without shear reinforcement. It states whether reinforcement is required from
        /// IsShearreinforcement_necessary rather than from the comparison it prints.
        /// </summary>
        private void PrintProofsInternalCriticalShearPerimeter(Graphics g, int page, Contracts.Results.IACI318Results results)
        {
            _pageFrame.OutTextRowf(g, $"{_format.Bold("Principal parameters")}:", true);
            _pageFrame.OutTextRow(false);
            // In interpolated strings, doubled braces produce single LaTeX braces. For example,
            // "\\text{{{x}}}" becomes \text{value}. The rows that use $@ keep their backslashes
            // single.
            _pageFrame.Formulas.OutTextRow(g, $"b_0=\\text{{{m_results.b0.ToString(Linear.mm, true)}}}");
            _pageFrame.Formulas.OutTextRow(g, $"\\alpha_s=\\text{{{ m_results.Alpha_s.ToString()}}}");
            // β prints with one or two decimals (1 → "1.0", 1.333 → "1.33"). The λ values print
            // with at most two decimals and no trailing zeros (1 → "1", 0.75 → "0.75").
            _pageFrame.Formulas.OutTextRow(g, $"\\beta=\\text{{{m_results.Beta.ToString("0.0#")}}}");
            _pageFrame.Formulas.OutTextRow(g, $"\\lambda=\\text{{{m_results.lambda.ToString("0.##")}}}");
            _pageFrame.Formulas.OutTextRow(g, $"\\lambda_s=\\text{{{m_results.lambda_s.ToString("0.##")}}}");
            _pageFrame.OutTextRow(false);
            // Prints the properties of the critical perimeter from Results_crit. The outer
            // perimeter has a separate method that reads Results_out.
            PrintAxisProperties_crit(g, page, results);
            _pageFrame.OutTextRow(false);
            CheckPagination(6);
            _pageFrame.OutTextRowf(g, $"{_format.Bold("Without shear reinforcement")}:", true);
            _pageFrame.OutTextRow(false);
            _pageFrame.OutTextRow(g, "Shear stress at control perimeter");
            _pageFrame.OutTextRow(false);
            // The first value of each pair is written with false, and the next one at
            // _tabStopFormula, so the two appear side by side.
            _pageFrame.Formulas.OutTextRow(g, $"x_{{vu,max}}=\\text{{{m_results.Results_crit.xvu_max.ToString(Linear.mm, true)}}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopFormula, $"y_{{vu,max}}=\\text{{{m_results.Results_crit.yvu_max.ToString(Linear.mm, true)}}}");
            _pageFrame.OutTextRow(false);
            // The formula is text only. The value after the equals sign is vu from the results;
            // nothing is computed here.
            _pageFrame.Formulas.OutTextRow(g, $"v_u=\\frac{{V_u}}{{b_0d}}-\\frac{{\\gamma_{{vx}} M_{{ux}} y_{{vu,max}}}}{{J_x}}+\\frac{{\\gamma_{{vy}} M_{{uy}} x_{{vu,max}}}}{{J_y}}=\\text{{{DistributedloadExtensions.ToFormatString(m_results.vu, Distributedload.MPa, true)}}}");
            _pageFrame.OutTextRow(false);
            _pageFrame.OutTextRow(g, "Shear strength");
            _pageFrame.OutTextRow(false);
            // The required/not-required line follows the result flag and not the relational
            // operator printed further down, so the two always come from the calculation.
            if (!m_results.IsShearreinforcement_necessary)
                _pageFrame.OutTextRowf(g, $"No punching shear reinforcement required");
            else
                _pageFrame.OutTextRowf(g, $"Punching shear reinforcement required");

            _pageFrame.OutTextRow(false);

            // With pre-compression, two capacity expressions are printed and their minimum is
            // taken. Without it, three expressions are printed. In both cases vc and φvc come from
            // the results, and only the labels differ.
            if (results.IsCalculationWithPreCompression)
            {
                _pageFrame.Formulas.OutTextRow(g, $"v_c=0.29\\lambda\\sqrt {{f'_c}} + 0.3f_{{pc}}+\\frac{{V_p}}{{b_0 d}} = \\text{{{DistributedloadExtensions.ToFormatString(m_results.vc_029, Distributedload.MPa, true)}}}");
                _pageFrame.OutTextRow(false);
                _pageFrame.Formulas.OutTextRow(g, $"v_c=0.083\\left(1.5+\\frac{{\\alpha_sd}}{{b_0}}\\right)\\lambda\\sqrt {{f'_c}} + 0.3f_{{pc}}+\\frac{{V_p}}{{b_0 d}} = \\text{{{DistributedloadExtensions.ToFormatString(m_results.vc_0083, Distributedload.MPa, true)}}}");
                _pageFrame.OutTextRow(false);
                // The braces around the min list are escaped as \{ and \} so they print as set
                // braces rather than LaTeX grouping.
                _pageFrame.Formulas.OutTextRow(g, $"v_c=min\\{{\\text{{{DistributedloadExtensions.ToFormatString(m_results.vc_029, Distributedload.MPa, true)}}};\\text{{{DistributedloadExtensions.ToFormatString(m_results.vc_0083, Distributedload.MPa, true)}}}\\}}=\\text{{{DistributedloadExtensions.ToFormatString(m_results.vc, Distributedload.MPa, true)}}}");
                // GetRelationalOperator compares the MPa values of vu and φvc, so the line shows
                // the actual relation, for example "0.95 MPa < 1.02 MPa".
                _pageFrame.Formulas.OutTextRow(g, $@"v_u = \text{{{DistributedloadExtensions.ToFormatString(m_results.vu, Distributedload.MPa, true)} {GetRelationalOperator(m_results.vu.get_Value(Distributedload.MPa), m_results.phi_x_vc.get_Value(Distributedload.MPa))} {DistributedloadExtensions.ToFormatString(m_results.phi_x_vc, Distributedload.MPa, true)}}} = \phi v_c");
            }
            else
            {
                // The 2/β fraction is written as \frac2\beta without braces, which LaTeX accepts
                // for single tokens.
                _pageFrame.Formulas.OutTextRow(g, $"v_c=0.17\\left(1+\\frac2\\beta\\right)\\lambda_s\\lambda\\sqrt {{f'_c}} = \\text{{{DistributedloadExtensions.ToFormatString(m_results.vc_017, Distributedload.MPa, true)}}}");
                _pageFrame.OutTextRow(false);
                _pageFrame.Formulas.OutTextRow(g, $"v_c=0.083\\left(2+\\frac{{\\alpha_sd}}{{b_0}}\\right)\\lambda_s\\lambda\\sqrt {{f'_c}} = \\text{{{DistributedloadExtensions.ToFormatString(m_results.vc_0083, Distributedload.MPa, true)}}}");
                _pageFrame.OutTextRow(false);
                _pageFrame.Formulas.OutTextRow(g, $"v_c=0.33\\lambda_s\\lambda\\sqrt {{f'_c}} = \\text{{{DistributedloadExtensions.ToFormatString(m_results.vc_033, Distributedload.MPa, true)}}}");
                _pageFrame.OutTextRow(false);
                _pageFrame.Formulas.OutTextRow(g, $"v_c=min\\{{\\text{{{DistributedloadExtensions.ToFormatString(m_results.vc_017, Distributedload.MPa, true)}}};\\text{{{DistributedloadExtensions.ToFormatString(m_results.vc_0083, Distributedload.MPa, true)}}} ;\\text{{{DistributedloadExtensions.ToFormatString(m_results.vc_033, Distributedload.MPa, true)}}}\\}}=\\text{{{DistributedloadExtensions.ToFormatString(m_results.vc, Distributedload.MPa, true)}}}");
                _pageFrame.Formulas.OutTextRow(g, $@"v_u = \text{{{DistributedloadExtensions.ToFormatString(m_results.vu, Distributedload.MPa, true)} {GetRelationalOperator(m_results.vu.get_Value(Distributedload.MPa), m_results.phi_x_vc.get_Value(Distributedload.MPa))} {DistributedloadExtensions.ToFormatString(m_results.phi_x_vc, Distributedload.MPa, true)}}} = \phi v_c");
            }
            _pageFrame.OutTextRow(false);
            _pageFrame.OutTextRow(false);

            // This repeats the verdict after the comparison, only when no reinforcement is needed.
            if (!m_results.IsShearreinforcement_necessary)
                _pageFrame.OutTextRowf(g, $"No shear reinforcement required", false);
        }

        /// <summary>
        /// Prints centroid offsets, second moments about the default and principal axes, the axis
        /// angle, the moments about both axis systems, the side lengths and the γ_v factors of the
        /// critical perimeter.
        /// </summary>
        private void PrintAxisProperties_crit(Graphics g, int page, Contracts.Results.IACI318Results results)
        {
            // The x̄0 and ȳ0 offsets are printed as a pair on one row.
            _pageFrame.Formulas.OutTextRow(g, $"{{\\bar{{x}}}}_0=\\text{{{m_results.Results_crit.DefaultAxisProperties.ex.ToString(Linear.mm, true)}}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopFormula, $"{{\\bar{{y}}}}_0=\\text{{{m_results.Results_crit.DefaultAxisProperties.ey.ToString(Linear.mm, true)}}}");

            // Three values share a row here: J_x̄, J_ȳ at _tabStopFormula, and J_x̄ȳ at
            // _tabStopCalculationtValue. All are in mm⁴ and formatted with _InertiaFormat.
            _pageFrame.Formulas.OutTextRow(g, $"J_{{\\bar{{x}}}}=\\text{{{m_results.Results_crit.DefaultAxisProperties.Ix.get_Value(Inertia.mm4).ToString(_InertiaFormat)} mm⁴}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopFormula, $"J_{{\\bar{{y}}}}=\\text{{{m_results.Results_crit.DefaultAxisProperties.Iy.get_Value(Inertia.mm4).ToString(_InertiaFormat)} mm⁴}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopCalculationtValue, $"J_{{\\bar{{xy}}}}=\\text{{{m_results.Results_crit.DefaultAxisProperties.Ixy.get_Value(Inertia.mm4).ToString(_InertiaFormat)} mm⁴}}");
            _pageFrame.OutTextRow(false);
            // I1 and I2 are printed as J_x and J_y, so the principal axes are the x and y used in
            // the stress formula.
            _pageFrame.Formulas.OutTextRow(g, $"J_x=\\text{{{m_results.Results_crit.MainAxisProperties.I1.get_Value(Inertia.mm4).ToString(_InertiaFormat)} mm⁴}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopFormula, $"J_y=\\text{{{m_results.Results_crit.MainAxisProperties.I2.get_Value(Inertia.mm4).ToString(_InertiaFormat)} mm⁴}}", false);
            // The angle θ is in degrees with one to three decimals, for example 12.5 → "12.5" and
            // 0.12345 → "0.123".
            _pageFrame.Formulas.OutTextRow(g, _tabStopCalculationtValue, $"\\theta=\\text{{{m_results.Results_crit.MainAxisProperties.Theta.ToString(Degree.DEG,"0.0##")}}}");


            _pageFrame.OutTextRow(false);
            // Moments about the default axes (x̄, ȳ) come first, then about the principal axes,
            // matching the J rows above.
            _pageFrame.Formulas.OutTextRow(g, $"M_{{u\\bar{{x}}}}=\\text{{{m_results.Results_crit.Mux.ToString(PointMoment.kNm,true)}}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopFormula, $"M_{{u\\bar{{y}}}}=\\text{{{m_results.Results_crit.Muy.ToString(PointMoment.kNm, true)}}}");
            _pageFrame.Formulas.OutTextRow(g, $"M_{{ux}}=\\text{{{m_results.Results_crit.Mu1.ToString(PointMoment.kNm, true)}}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopFormula, $"M_{{uy}}=\\text{{{m_results.Results_crit.Mu2.ToString(PointMoment.kNm, true)}}}");
            _pageFrame.Formulas.OutTextRow(g, $"l_{{x1}}=\\text{{{m_results.Results_crit.lx.ToString(Linear.mm, true)}}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopFormula, $"l_{{y1}}=\\text{{{m_results.Results_crit.ly.ToString(Linear.mm, true)}}}");
            CheckPaginationAndAddBlanklines(2, 1);
            // The γ_v labels are LaTeX supplied by the results, and the values print with one to
            // four decimals (0.4 → "0.4", 0.61234 → "0.6123").
            _pageFrame.Formulas.OutTextRow(g, $"{m_results.Results_crit.Gamma_vX_LaTeXFormula}=\\text{{{m_results.Results_crit.Gamma_vX.ToString("0.0###")}}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopFormula, $"{m_results.Results_crit.Gamma_vY_LaTeXFormula}=\\text{{{m_results.Results_crit.Gamma_vY.ToString("0.0###")}}}", false);

            _pageFrame.OutTextRow(2);
        }
        /// <summary>
        /// Prints the checks with shear reinforcement: maximum strength, then the capacity of the
        /// reinforced zone and the minimum reinforcement. It runs only when reinforcement is
        /// required.
        /// </summary>
        private void PrintProofsShearReinforcement(Graphics g, int page, Contracts.Results.IACI318Results results)
        {
            // Without required reinforcement nothing from this block is printed, and the
            // outer-perimeter check also returns early.
            if(!m_results.IsShearreinforcement_necessary)
                return;

            _pageFrame.OutTextRowf(g, $"{_format.Bold("With punching shear reinforcement")}:", true);
            _pageFrame.OutTextRow(false);
            _pageFrame.OutTextRowf(g, "Maximum punching shear strength");
            _pageFrame.OutTextRow(false);
            // vmax_Factor is inserted as the raw number before √f'c. vMax and φ·vcMax are read
            // from the results.
            _pageFrame.Formulas.OutTextRow(g, $"v_{{max}}=\\text{{{m_results.vmax_Factor}}} \\sqrt {{f'_c}} = \\text{{{DistributedloadExtensions.ToFormatString(m_results.vMax, Distributedload.MPa, true)}}}");
            _pageFrame.Formulas.OutTextRow(g, $@"v_u = \text{{{DistributedloadExtensions.ToFormatString(m_results.vu, Distributedload.MPa, true)} {GetRelationalOperator(m_results.vu.get_Value(Distributedload.MPa), m_results.phi_x_vcMax.get_Value(Distributedload.MPa))} {DistributedloadExtensions.ToFormatString(m_results.phi_x_vcMax, Distributedload.MPa, true)}}} = \phi V_{{c,max}}");
            _pageFrame.OutTextRow(false);

            // Without a stud arrangement the report stops after the vmax check, and the
            // reinforced-zone capacity is not shown.
            if (m_results.Arrangement == null)
                return;

            _pageFrame.OutTextRow(false);
            _pageFrame.OutTextRowf(g, "Shear strength of shear-reinforced area");
            _pageFrame.OutTextRow(false);
            _pageFrame.OutTextRow(false);
            _pageFrame.OutTextRow(false);
            // The vcs formula is a LaTeX \cases block listing three candidates. Only the final vcs
            // value comes from the results.
            _pageFrame.Formulas.OutTextRow(g, $@"v_{{cs}} =min \cases{{0.25\lambda_s\lambda\sqrt {{f'_c}} \cr 0.17 \left (1+\frac 2 \beta\right)\lambda_s\lambda\sqrt {{f'_c}} \cr 0.083 \left(2+\frac{{\alpha_sd}}{{b_0}}\right)\lambda_s\lambda\sqrt {{f'_c}}\cr}}=\text{{{DistributedloadExtensions.ToFormatString(m_results.vcs, Distributedload.MPa, true)}}}");
            _pageFrame.OutTextRow(false);
            _pageFrame.OutTextRow(false);
            _pageFrame.OutTextRow(false);
            _pageFrame.Formulas.OutTextRow(g, $@"v_s=\frac{{A_v f_{{yt}}}}{{b_0s}}=\text{{{DistributedloadExtensions.ToFormatString(m_results.vs, Distributedload.MPa, true)}}}");
            _pageFrame.OutTextRow(false);
            // The capacity here is φ(vcs + vs), and it is compared against vu in MPa.
            _pageFrame.Formulas.OutTextRow(g, $@"v_u = \text{{{DistributedloadExtensions.ToFormatString(m_results.vu, Distributedload.MPa, true)} {GetRelationalOperator(m_results.vu.get_Value(Distributedload.MPa), m_results.phi_x_vc_Add_vs.get_Value(Distributedload.MPa))} {DistributedloadExtensions.ToFormatString(m_results.phi_x_vc_Add_vs, Distributedload.MPa, true)}}} = \phi(v_{{cs}}+v_s)");
            _pageFrame.OutTextRow(false);
            _pageFrame.OutTextRow(false);
            CheckPagination(3);
            _pageFrame.OutTextRowf(g, "Minimal shear reinforcement required");
            _pageFrame.OutTextRow(false);
            // Av/s and its minimum are compared in millimetre units, and the operator sits between
            // the two values.
            _pageFrame.Formulas.OutTextRow(g, $@"\frac{{A_v}}{{s}} = \text{{{m_results.Av_Div_s.ToString(Linear.mm, true)}}} \text{{ {GetRelationalOperator(m_results.Av_Div_s.get_Value(Linear.mm), m_results.min_Av_Div_s.get_Value(Linear.mm))} }} \text{{{m_results.min_Av_Div_s.ToString(Linear.mm, true)}}} = \frac{{0.17\sqrt {{f'_c}} b_0}}{{f_{{yt}}}}");
            _pageFrame.OutTextRow(false);
            _pageFrame.OutTextRow(false);
        }

        /// <summary>
        /// Prints the stress check on the perimeter outside the reinforced zone, using Results_out.
        /// </summary>
        private void PrintProofsOuterCriticalShearPerimeter(Graphics g, int page, Contracts.Results.IACI318Results results)
        {
            // Skipped when no reinforcement is required, when vu already exceeds φ·vcMax, or when
            // no arrangement exists. In each of these cases the outer perimeter has no reinforced
            // zone to lie outside of.
            if (!m_results.IsShearreinforcement_necessary || m_results.vu.get_Value(Distributedload.MPa) > m_results.phi_x_vcMax.get_Value(Distributedload.MPa) || m_results.Arrangement==null)
                return;

            _pageFrame.OutTextRowf(g, "Shear stress outside the shear-reinforced area");
            _pageFrame.OutTextRow(false);
            PrintAxisProperties_out(g, page, results);
            _pageFrame.OutTextRow(false);
            // The explicit cast requires Results_out to implement IACI318Results_crit; otherwise
            // an InvalidCastException is thrown.
            _pageFrame.Formulas.OutTextRow(g, $"x_{{vu,max}}=\\text{{{((Contracts.Results.IACI318Results_crit)m_results.Results_out).xvu_max.ToString(Linear.mm, true)}}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopFormula, $"y_{{vu,max}}=\\text{{{((Contracts.Results.IACI318Results_crit)m_results.Results_out).yvu_max.ToString(Linear.mm, true)}}}");
            CheckPaginationAndAddBlanklines(2, 1);
            // The outer stress formula uses b_out in place of b_0. Its value vu_out comes from the
            // results.
            _pageFrame.Formulas.OutTextRow(g, $"v_{{u,out}}=\\frac{{V_u}}{{b_{{out}}d}}-\\frac{{\\gamma_{{vx}} M_{{ux}} y_{{vu,max}}}}{{J_x}}+\\frac{{\\gamma_{{vy}} M_{{uy}} x_{{vu,max}}}}{{J_y}}=\\text{{{DistributedloadExtensions.ToFormatString(m_results.vu_out, Distributedload.MPa, true)}}}");
            _pageFrame.OutTextRow(false);
            _pageFrame.Formulas.OutTextRow(g, $"v_{{c,out}}=0.17\\lambda_s\\lambda\\sqrt {{f'_c}}=\\text{{{DistributedloadExtensions.ToFormatString(m_results.vc_out, Distributedload.MPa, true)}}}");
            _pageFrame.OutTextRow(false);
            // Compares vu_out with φ·vc_out in MPa and shows the matching operator.
            _pageFrame.Formulas.OutTextRow(g, $"v_{{u,out}}=\\text{{{DistributedloadExtensions.ToFormatString(m_results.vu_out, Distributedload.MPa, true)}}} \\text{{ {GetRelationalOperator(m_results.vu_out.get_Value(Distributedload.MPa), m_results.phi_x_vc_out.get_Value(Distributedload.MPa))} }} \\text{{{DistributedloadExtensions.ToFormatString(m_results.phi_x_vc_out, Distributedload.MPa, true)}}}=\\phi v_{{c,out}}");
            _pageFrame.OutTextRow(false);
        }
        /// <summary>
        /// Prints the same property block as PrintAxisProperties_crit, read from Results_out, with
        /// the side lengths labelled l_x2 and l_y2.
        /// </summary>
        private void PrintAxisProperties_out(Graphics g, int page, Contracts.Results.IACI318Results results)
        {
            // Each value casts Results_out to IACI318Results_crit again, and the same
            // InvalidCastException rule applies to each cast.
            _pageFrame.Formulas.OutTextRow(g, $"{{\\bar{{x}}}}_0=\\text{{{((Contracts.Results.IACI318Results_crit)m_results.Results_out).DefaultAxisProperties.ex.ToString(Linear.mm, true)}}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopFormula, $"{{\\bar{{y}}}}_0=\\text{{{((Contracts.Results.IACI318Results_crit)m_results.Results_out).DefaultAxisProperties.ey.ToString(Linear.mm, true)}}}");

            _pageFrame.Formulas.OutTextRow(g, $"J_{{\\bar{{x}}}}=\\text{{{((Contracts.Results.IACI318Results_crit)m_results.Results_out).DefaultAxisProperties.Ix.get_Value(Inertia.mm4).ToString(_InertiaFormat)} mm⁴}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopFormula, $"J_{{\\bar{{y}}}}=\\text{{{((Contracts.Results.IACI318Results_crit)m_results.Results_out).DefaultAxisProperties.Iy.get_Value(Inertia.mm4).ToString(_InertiaFormat)} mm⁴}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopCalculationtValue, $"J_{{\\bar{{xy}}}}=\\text{{{((Contracts.Results.IACI318Results_crit)m_results.Results_out).DefaultAxisProperties.Ixy.get_Value(Inertia.mm4).ToString(_InertiaFormat)} mm⁴}}");
            _pageFrame.OutTextRow(false);
            _pageFrame.Formulas.OutTextRow(g, $"J_x=\\text{{{((Contracts.Results.IACI318Results_crit)m_results.Results_out).MainAxisProperties.I1.get_Value(Inertia.mm4).ToString(_InertiaFormat)} mm⁴}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopFormula, $"J_y=\\text{{{((Contracts.Results.IACI318Results_crit)m_results.Results_out).MainAxisProperties.I2.get_Value(Inertia.mm4).ToString(_InertiaFormat)} mm⁴}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopCalculationtValue, $"\\theta=\\text{{{((Contracts.Results.IACI318Results_crit)m_results.Results_out).MainAxisProperties.Theta.ToString(Degree.DEG, "0.0##")}}}");


            _pageFrame.OutTextRow(false);
            _pageFrame.Formulas.OutTextRow(g, $"M_{{u\\bar{{x}}}}=\\text{{{((Contracts.Results.IACI318Results_crit)m_results.Results_out).Mux.ToString(PointMoment.kNm, true)}}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopFormula, $"M_{{u\\bar{{y}}}}=\\text{{{((Contracts.Results.IACI318Results_crit)m_results.Results_out).Muy.ToString(PointMoment.kNm, true)}}}");
            _pageFrame.Formulas.OutTextRow(g, $"M_{{ux}}=\\text{{{((Contracts.Results.IACI318Results_crit)m_results.Results_out).Mu1.ToString(PointMoment.kNm, true)}}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopFormula, $"M_{{uy}}=\\text{{{((Contracts.Results.IACI318Results_crit)m_results.Results_out).Mu2.ToString(PointMoment.kNm, true)}}}");
            _pageFrame.Formulas.OutTextRow(g, $"l_{{x2}}=\\text{{{((Contracts.Results.IACI318Results_crit)m_results.Results_out).lx.ToString(Linear.mm, true)}}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopFormula, $"l_{{y2}}=\\text{{{((Contracts.Results.IACI318Results_crit)m_results.Results_out).ly.ToString(Linear.mm, true)}}}");
            CheckPaginationAndAddBlanklines(2, 1);
            _pageFrame.Formulas.OutTextRow(g, $"{((Contracts.Results.IACI318Results_crit)m_results.Results_out).Gamma_vX_LaTeXFormula}=\\text{{{((Contracts.Results.IACI318Results_crit)m_results.Results_out).Gamma_vX.ToString("0.0###")}}}", false);
            _pageFrame.Formulas.OutTextRow(g, _tabStopFormula, $"{((Contracts.Results.IACI318Results_crit)m_results.Results_out).Gamma_vY_LaTeXFormula}=\\text{{{((Contracts.Results.IACI318Results_crit)m_results.Results_out).Gamma_vY.ToString("0.0###")}}}", false);

            _pageFrame.OutTextRow(2);
        }
        #endregion
        #region Other
        /// <summary>
        /// Prints the rectangular and circular openings as two borderless tables: number, centre y
        /// and z, and then width and height or diameter, all in millimetres.
        /// </summary>
        private void PrintOpenings(Graphics g, int Page)
        {
            if (_position.Openings.RectangularOpenings.Count() > 0)
            {
                // Row is raised by one before the label and lowered by two after it. The table is
                // then placed from the resulting Current.Y, so changing either step shifts the
                // table relative to its label.
                _pageFrame.Row++;
                _pageFrame.OutTextRowf(g, $"{Ressources.PrintingRessource.RectangularOpenings}:", false);
                _pageFrame.Row -= 2;
                CheckPagination(5);

                // The table width is the client width less 2 units and the left indent.
                double tableWidh = (_pageFrame.ClientBound.Width - 2) - _tabStopOpeningTable;
                // Column shares 0.12, 0.16, 0.12, 0.12, 0.12 fill 64% of the table width. For a
                // table width of 140 this gives 16.8, 22.4, 16.8, 16.8 and 16.8.
                double[] tableColumnWidth = new double[] { 0.12 * tableWidh, 0.16 * tableWidh, 0.12 * tableWidh, 0.12 * tableWidh, 0.12 * tableWidh };
                int Row = _pageFrame.Row;
                // One body row per opening. The top sits 1.5 units above Current.Y.
                Table.Table table = new Table.Table(_pageFrame.ClientBound.Left + _tabStopOpeningTable, _pageFrame.Current.Y - 1.5, _pageFrame.ClientBound.Width - 2 - _tabStopOpeningTable, _position.Openings.RectangularOpenings.Count(), tableColumnWidth);

                table.EmptyLinesUnderTheTable = 1;
                // Turns off the frame of every body cell. The header cells are turned off after
                // their content is set.
                for (int column = 0; column < table.Colums; column++)
                    for (int row = 0; row < _position.Openings.RectangularOpenings.Count(); row++)
                        table.Cells[row, column].IsDrawCellFrame = false;

                table.HeaderHeight = tableRowHeight;
                table.RowHeight = tableRowHeight;

                // Cell contents are filled only on the page that holds the current row, but Draw
                // below runs on every page.
                if (_pageFrame.Page == _pageFrame.get_PageOfRow(_pageFrame.Row))
                {
                    table.HeaderCells[0].Content = new Table.TableCells.FormatCell("n", _pageFrame.Font) { FrameCell = Table.TableCells.EFrameCell.Left | Table.TableCells.EFrameCell.LeftDouble };
                    table.HeaderCells[1].Content = new Table.TableCells.FormatCell($"y" + $" ({Linear.mm.Symbol})", _pageFrame.Font) { FrameCell = Table.TableCells.EFrameCell.Left | Table.TableCells.EFrameCell.LeftDouble };
                    table.HeaderCells[2].Content = new Table.TableCells.FormatCell($"z" + $" ({Linear.mm.Symbol})", _pageFrame.Font) { FrameCell = Table.TableCells.EFrameCell.Left | Table.TableCells.EFrameCell.LeftDouble };
                    table.HeaderCells[3].Content = new Table.TableCells.FormatCell($"width" + $" ({Linear.mm.Symbol})", _pageFrame.Font) { FrameCell = Table.TableCells.EFrameCell.Left | Table.TableCells.EFrameCell.LeftDouble };
                    table.HeaderCells[4].Content = new Table.TableCells.FormatCell($"height" + $" ({Linear.mm.Symbol})", _pageFrame.Font) { FrameCell = Table.TableCells.EFrameCell.Left | Table.TableCells.EFrameCell.LeftDouble };
                    table.HeaderCells.ToList().ForEach(n => n.IsDrawCellFrame = false);


                    // Coordinates and sizes print without units because the headers already carry
                    // the mm symbol.
                    foreach (var setout in _position.Openings.RectangularOpenings)
                    {
                        // The row comes from IndexOf, so an opening object listed twice writes
                        // into the row of its first occurrence.
                        int index = _position.Openings.RectangularOpenings.IndexOf(setout);
                        table.Cells[index, 0].Content = new Table.TableCells.TextCell($"{(index + 1)}", _pageFrame.Font);
                        table.Cells[index, 1].Content = new Table.TableCells.TextCell(setout.Center.X.ToString(_linearUnit, false), _pageFrame.Font);
                        table.Cells[index, 2].Content = new Table.TableCells.TextCell(setout.Center.Y.ToString(_linearUnit, false), _pageFrame.Font);
                        table.Cells[index, 3].Content = new Table.TableCells.TextCell(setout.Width.ToString(_linearUnit, false), _pageFrame.Font);
                        table.Cells[index, 4].Content = new Table.TableCells.TextCell(setout.Height.ToString(_linearUnit, false), _pageFrame.Font);
                    }
                }
                // Draw runs whether or not this page filled the cells.
                table.Draw(g, _pageFrame);
            }

            // Uses the same layout as the rectangular table, with the diameter in column 3.
            if (_position.Openings.CircularOpenings.Count() > 0)
            {
                _pageFrame.Row++;
                _pageFrame.OutTextRowf(g, $"{Ressources.PrintingRessource.CircularOpenings}:", false);
                _pageFrame.Row -= 2;
                CheckPagination(5);

                double tableWidh = (_pageFrame.ClientBound.Width - 2) - _tabStopOpeningTable;
                double[] tableColumnWidth = new double[] { 0.12 * tableWidh, 0.16 * tableWidh, 0.12 * tableWidh, 0.12 * tableWidh, 0.12 * tableWidh };
                int Row = _pageFrame.Row;
                Table.Table table = new Table.Table(_pageFrame.ClientBound.Left + 1 + _tabStopOpeningTable, _pageFrame.Current.Y - 1.5, _pageFrame.ClientBound.Width - 2 - _tabStopOpeningTable,_position.Openings.CircularOpenings.Count(),tableColumnWidth);

                table.EmptyLinesUnderTheTable = 1;
                for (int column = 0; column < table.Colums; column++)
                    for (int row = 0; row < _position.Openings.CircularOpenings.Count(); row++)
                        table.Cells[row, column].IsDrawCellFrame = false;

                table.HeaderHeight = tableRowHeight;
                table.RowHeight = tableRowHeight;

                if (_pageFrame.Page == _pageFrame.get_PageOfRow(_pageFrame.Row))
                {
                    table.HeaderCells[0].Content = new Table.TableCells.FormatCell("n", _pageFrame.Font) { FrameCell = Table.TableCells.EFrameCell.Left | Table.TableCells.EFrameCell.LeftDouble };
                    table.HeaderCells[1].Content = new Table.TableCells.FormatCell($"y" + $" ({Linear.mm.Symbol})", _pageFrame.Font) { FrameCell = Table.TableCells.EFrameCell.Left | Table.TableCells.EFrameCell.LeftDouble };
                    table.HeaderCells[2].Content = new Table.TableCells.FormatCell($"z" + $" ({Linear.mm.Symbol})", _pageFrame.Font) { FrameCell = Table.TableCells.EFrameCell.Left | Table.TableCells.EFrameCell.LeftDouble };
                    table.HeaderCells[3].Content = new Table.TableCells.FormatCell($"Ø" + $" ({Linear.mm.Symbol})", _pageFrame.Font) { FrameCell = Table.TableCells.EFrameCell.Left | Table.TableCells.EFrameCell.LeftDouble };
                    table.HeaderCells.ToList().ForEach(n => n.IsDrawCellFrame = false);

                    foreach (var spacing in _position.Openings.CircularOpenings)
                    {
                        int index = _position.Openings.CircularOpenings.IndexOf(spacing);
                        table.Cells[index, 0].Content = new Table.TableCells.TextCell($"{(index + 1)}", _pageFrame.Font);
                        table.Cells[index, 1].Content = new Table.TableCells.TextCell(spacing.Center.X.ToString(_linearUnit, false), _pageFrame.Font);
                        table.Cells[index, 2].Content = new Table.TableCells.TextCell(spacing.Center.Y.ToString(_linearUnit, false), _pageFrame.Font);
                        table.Cells[index, 3].Content = new Table.TableCells.TextCell(spacing.Diameter.ToString(_linearUnit, false), _pageFrame.Font);
                    }
                }
                table.Draw(g, _pageFrame);
            }
        }

        #endregion

        #region Converter
        /// <summary>
        /// Maps a column location to its localised display name. Any value not listed returns an
        /// empty string.
        /// </summary>
        protected string GetColumnLocation(EColumnLocation columnLocation)
        {
            switch (columnLocation)
            {
                case EColumnLocation.Internal:
                    return Ressources.PrintingRessource.Internal;
                case EColumnLocation.Edge:
                    return Ressources.PrintingRessource.Edge;
                case EColumnLocation.Corner:
                    return Ressources.PrintingRessource.Corner;
                case EColumnLocation.ReentrantCorner:
                    return Ressources.PrintingRessource.ReEntrantCorner;
                case EColumnLocation.WallCorner:
                    return Ressources.PrintingRessource.WallCorner;
                case EColumnLocation.WallEnd:
                    return Ressources.PrintingRessource.WallEnd;
            }
            return "";
        }

        /// <summary>
        /// Maps an edge side to a fixed English word. Any value not listed returns an empty string.
        /// </summary>
        protected string GetEdgePosition(EColumnEdge edgePosition)
        {
            switch (edgePosition)
            {
                case EColumnEdge.None: return "None";
                case EColumnEdge.Up: return "Up";
                case EColumnEdge.Down: return "Down";
                case EColumnEdge.Left: return "Left";
                case EColumnEdge.Right: return "Right";
            }
            return "";
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Returns the relation of val1 to val2 as text, using exact double comparison. For
        /// example, 1.21 against 1.2 gives "&gt;" and 1.2 against 1.2 gives "=".
        /// </summary>
        private string GetRelationalOperator(double val1, double val2)
        {
            if (val1 > val2) return ">";
            if (val1 < val2) return "<";
            return "=";
        }
        /// <summary>
        /// Draws a bitmap at the cursor, scaled to the given width with its aspect ratio kept and
        /// centred vertically on the current row.
        /// </summary>
        private void DrawFormulaImage(Graphics g, Bitmap bmp, float width)
        {
            // The height follows the bitmap ratio. A width of 60 and a 300 × 50 bitmap give a
            // height of 10.
            RectangleF recFormula = new RectangleF(_pageFrame.Current.X, _pageFrame.Current.Y - _pageFrame.HeightRow, width, width * bmp.Height / bmp.Width);
            // Moves the image up by half of its extra height over one row. With a height of 10 and
            // a row height of 4, Y moves up by 3, so the image is centred on the row.
            recFormula.Y -= (recFormula.Height - _pageFrame.HeightRow) / 2;
            _pageFrame.DrawImage(g, bmp, recFormula, false);
        }
        #endregion
        #region Static Methods
        /// <summary>
        /// Millimetres are the unit used for the coordinate and size cells in the openings tables.
        /// </summary>
        internal static readonly SellaVia.Measurement.MeasurementUnit<SellaVia.Measurement.Linear> _linearUnit = SellaVia.Measurement.Linear.mm;
        internal static readonly SellaVia.Measurement.MeasurementUnit<SellaVia.Measurement.Surface> _surfaceUnit = SellaVia.Measurement.Surface.mm2;

        #endregion
    }
}
