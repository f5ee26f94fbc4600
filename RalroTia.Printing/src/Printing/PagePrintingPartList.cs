/*
 * Prints a parts list onto the shared PageFrame in four stacked steps. These are a program and
 * project header, a per-location table of positions, a summary table of combinations, and the
 * footnote texts. Each step moves the frame's row cursor forward, so the steps must run in the
 * order Draw calls them. Both tables repeat their column headers whenever the cursor reaches the
 * first row of a new page. Column tabs are set for a reference width of 158 and scaled to the
 * frame's client width.
 */
using FentaVan.Extensions;
using SellaVia;
using RalroTia.Services;
using RalroTia.Printing.Common;
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using RalroTia.Printing.Ressources;
using RalroTia.Contracts;
using System.Diagnostics;
using System.Reflection;

namespace RalroTia.Printing
{
    /// <summary>
    /// Class for drawing partslist for a page
    /// </summary>
    internal class PagePrintingPartList : APrintingSubject
    {
        /// <summary>
        /// This reference is read once, in the constructor. If the manager later replaces its list,
        /// this object does not see the change.
        /// </summary>
        private IPartsLists _partsList;
        /// <summary>
        /// Used both as the raw tab for the right-hand header column and as the width of the
        /// project-name box, so the two never overlap.
        /// </summary>
        private int _tabStopHeader2 = 80;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="printer"><see cref="Print_PHYSICAL"/></param>
        /// <param name="pageFrame"><see cref="PageFrame"/></param>
        /// <param name="serviceProvider"><see cref="IServiceProvider"/></param>
        public PagePrintingPartList(Print_PHYSICAL printer, PageFrame pageFrame, IServiceProvider serviceProvider) : base(printer, pageFrame, serviceProvider)
        {
            // GetService returns the manager registered in the container. Its current parts list
            // becomes the data for every table printed by this instance.
            var serv = serviceProvider.GetService<IPartsListManager>();
            _partsList = serv.PartsListy;
        }

        /// <summary>
        /// Gets or sets the current partslist
        /// </summary>
        private IPartsLists PartsList
        {
            get
            {
                return _partsList;
            }
            set
            {
                _partsList = value;
            }
        }

        /// <summary>
        /// Method handler for the drawing process
        /// </summary>
        /// <param name="g">graphic</param>
        /// <param name="page">pagecount</param>
        internal override void Draw(System.Drawing.Graphics g, int page)
        {
            // Each call continues at the row where the previous one stopped, so this order fixes
            // the vertical layout of the page.
            this.PrintHeader(g, page);

            this.DrawPartsListOfPositions(g, page);

            this.DrawPartsListOfSum(g, page);

            this.DrawFootNotes(g, page);

        }
        /// <summary>
        /// Draws the shear reinforcement part for a page in pagePrintingResult class
        /// </summary>
        /// <param name="g">graphic</param>
        /// <param name="page">pagecount</param>
        private void DrawPartsListOfSum(System.Drawing.Graphics g, int page)
        {
            // The tab positions are given for a reference width of 158. Each one is multiplied by
            // ClientBound.Width / 158. With a client width of 316 the factor is 2, so tab 20
            // becomes 40.
            float[] _tabs = { 0, 20 };
            var _factor = this.PageFrame.ClientBound.Width / 158;

            for (int i = 0; i <= _tabs.Length - 1; i++)
            {
                _tabs[i] = _tabs[i] * _factor;
            }

            this.PageFrame.OutTextRow(3);
            // When RowDistanceToPageEnd reports fewer than 7 rows left, the title and table header
            // move to a new page.
            if (this.PageFrame.RowDistanceToPageEnd() < 7)
            {
                this.PageFrame.NewPage();
            }

            var _currentFont = this.PageFrame.Font;
            // The bold title font is swapped in only for this call. The frame font is restored
            // right after, so the table rows keep the original font.
            var _newFont = new Font("Arial", 16, FontStyle.Bold);

            this.PageFrame.Font = _newFont;
            PageFrame.OutTextMultiRowf(g,
                string.Format("{0}", PartsListRessource.WeltetorRalrotiaPartsListComposition));
            // rein
            this.PageFrame.Font = _currentFont;
            this.PageFrame.Row += 2;

            // The header is drawn before the null check, so a missing list still prints the title
            // and empty table header.
            this.DrawSumTableHeader(g, _tabs);
            if (_partsList == null)
            {
                return;
            }
            for (int i = 0; i <= _partsList.PartsListSumOfPositionsList.Count - 1; i++)
            {
                // RowOfPage 1 means the previous row pushed the cursor onto a fresh page, so the
                // column header is repeated there.
                if (this.PageFrame.RowOfPage == 1)
                {
                    this.DrawSumTableHeader(g, _tabs);
                }

                var _item = _partsList.PartsListSumOfPositionsList[i];

                // Each cell is placed at its column with the TAB markup. The scaled tab is
                // formatted without decimals, so 24.05 becomes 24.
                this.PageFrame.OutTextRowf(g,
                    string.Format("</TAB[{0:0}]/>{1}",
                    _tabs[0], _item.CombinationsSumTotal), false);

                this.PageFrame.OutTextRowf(g,
                   string.Format("</TAB[{0:0}]/>{1}",
                    _tabs[1], _item.Description), false);

                if (_item.Footnotes != null && _item.Footnotes.Any())
                {
                    // Each footnote value is cast to int, increased by one and cast back. The name
                    // of the resulting enum member, followed by ")", becomes the marker. A
                    // footnote whose value is 0 prints the name of the member whose value is 1.
                    var _footNotes = _item.Footnotes.Select(x => ((EPartslistFootnotes)((int)x + 1)).ToString() + ")");
                    foreach (var item in _footNotes)
                    {
                        // Markers go in superscript at the cursor's current X on the same row, so
                        // they follow the description text.
                        this.PageFrame.OutTextRowf(g, this.PageFrame.Current.X, this.PageFrame.Row, "</TOP/" + item + "/>", false);
                    }
                }

                this.PageFrame.OutTextRow(false);
            }
        }
        /// <summary>
        /// Method for drawing the table header for the sum of positions table
        /// </summary>
        /// <param name="g">graphic</param>
        /// <param name="tabs">tab indexers</param>
        private void DrawSumTableHeader(System.Drawing.Graphics g, float[] tabs)
        {
            // This header takes two rows. The first row holds the NoComp and Description labels.
            // The second row holds Total under the first column. A rule ends the header.
            this.PageFrame.OutTextRowf(g,
                string.Format("</TAB[{0:0}]/></BOLD/{1}/>",
                tabs[0], PartsListRessource.NoComp), false);
            this.PageFrame.OutTextRowf(g,
                string.Format("</TAB[{0:0}]/></BOLD/{1}/>", tabs[1], PartsListRessource.Description));

            this.PageFrame.OutTextRowf(g,
                   string.Format("</TAB[{0:0}]/></BOLD/{1}/>",
                   tabs[0], PartsListRessource.Total));

            this.PageFrame.LineRow(g);
        }

        /// <summary>
        /// Method for drawing the partslist for each position
        /// </summary>
        /// <param name="g">graphic</param>
        /// <param name="page">page count</param>
        private void DrawPartsListOfPositions(System.Drawing.Graphics g, int page)
        {
            // Tabs for the location, count, combinations-per-position, description and total
            // columns, scaled the same way as in the summary table.
            float[] _tabs = { 30, 50, 70, 140 };
            var _factor = this.PageFrame.ClientBound.Width / 158;

            for (int i = 0; i <= _tabs.Length - 1; i++)
            {
                _tabs[i] = _tabs[i] * _factor;
            }

            var _currentFont = this.PageFrame.Font;
            var _newFont = new Font("Arial", 16, FontStyle.Bold);

            this.PageFrame.Font = _newFont;
            this.PageFrame.OutTextRow(g,
                string.Format("{0}", PartsListRessource.WeltetorRalrotiaPartsList));
            // rein
            this.PageFrame.Font = _currentFont;
            this.PageFrame.Row += 2;

            this.DrawPositionsTableHeader(g, _tabs);

            // Tracks the location group being printed. Starting from an empty string means the
            // first item opens a group.
            string _currentLocation = string.Empty;
            // Starts true so that no dotted separator appears above the first group of the table
            // or of a page.
            bool _newPage = true;

            if (_partsList == null)
            {
                return;
            }
            for (int i = 0; i <= _partsList.PartsListSinglePositionsList.Count - 1; i++)
            {
                if (this.PageFrame.RowOfPage == 1)
                {
                    this.DrawPositionsTableHeader(g, _tabs);
                    _newPage = true;
                }

                var _item = _partsList.PartsListSinglePositionsList[i];

                // A change of Position starts a new group. The location name is printed once, on
                // its own row, above that group's items.
                if (!_currentLocation.Equals(_item.Position))
                {
                    if (!_newPage)
                    {
                        // Groups after the first one on a page are separated by a thin grey dotted
                        // line.
                        this.PageFrame.LineRow(g, (float)0.125, System.Drawing.Drawing2D.DashStyle.Dot, System.Drawing.Color.Gray);
                    }
                    this.PageFrame.OutTextRow(g, _item.Position, false);
                    _currentLocation = _item.Position;
                }

                // The +5 shifts the numbers to the right of where their header label starts.
                this.PageFrame.OutTextRowf(g,
                    string.Format("</TAB[{0:0}]/>{1}",
                    _tabs[0] + 5, _item.PositionCount), false);

                this.PageFrame.OutTextRowf(g,
                   string.Format("</TAB[{0:0}]/>{1}",
                    _tabs[1] + 5, _item.CombinationsPerPosition), false);

                this.PageFrame.OutTextRowf(g,
                   string.Format("</TAB[{0:0}]/>{1}",
                    _tabs[2], _item.Description), false);

                if (_item.Footnotes != null && _item.Footnotes.Any())
                {
                    var _footNotes = _item.Footnotes.Select(x => ((EPartslistFootnotes)((int)x + 1)).ToString() + ")");
                    foreach (var item in _footNotes)
                    {
                        this.PageFrame.OutTextRowf(g, this.PageFrame.Current.X, this.PageFrame.Row, "</TOP/" + item + "/>", false);
                    }
                }

                // This is the only cell here written without false, and it finishes the item's
                // row.
                this.PageFrame.OutTextRowf(g,
                   string.Format("</TAB[{0:0}]/>{1}",
                    _tabs[3] + 5, _item.CombinationsPerPositionTotal));

                // Later groups on this page now get a separator.
                _newPage = false;
            }
        }

        /// <summary>
        /// Method for drawing the table header of the position parts
        /// </summary>
        /// <param name="g">graphic</param>
        /// <param name="tabs">tab indexers</param>
        private void DrawPositionsTableHeader(System.Drawing.Graphics g, float[] tabs)
        {
            // This header takes two rows. The first row holds Location, No, CombPer, Description
            // and NoComp. The second row holds three more labels at tabs 0, 1 and 3. A rule
            // follows.
            this.PageFrame.OutTextRowf(g,
               string.Format("</BOLD/{0}/>", PartsListRessource.Location), false);

            this.PageFrame.OutTextRowf(g,
                string.Format("</TAB[{0:0}]/></BOLD/{1}/>",
                tabs[0], PartsListRessource.No), false);
            
            this.PageFrame.OutTextRowf(g,
                string.Format("</TAB[{0:0}]/></BOLD/{1}/>",
                tabs[1], PartsListRessource.CombPer), false);

            this.PageFrame.OutTextRowf(g,
                string.Format("</TAB[{0:0}]/></BOLD/{1}/>", tabs[2], PartsListRessource.Description), false);

            this.PageFrame.OutTextRowf(g,
                string.Format("</TAB[{0:0}]/></BOLD/{1}/>",
                tabs[3], PartsListRessource.NoComp));
          


            this.PageFrame.OutTextRowf(g,
                string.Format("</TAB[{0:0}]/></BOLD/{1}/>",
                tabs[0], PartsListRessource.Location), false);
            this.PageFrame.OutTextRowf(g,
                string.Format("</TAB[{0:0}]/></BOLD/{1}/>", tabs[1], PartsListRessource.Location), false);

            this.PageFrame.OutTextRowf(g,
                   string.Format("</TAB[{0:0}]/></BOLD/{1}/>",
                   tabs[3], PartsListRessource.Total));

            this.PageFrame.LineRow(g);
        }

        /// <summary>
        /// Method for drawing footnotes
        /// </summary>
        /// <param name="g">graphic</param>
        /// <param name="page">pagecount</param>
        private void DrawFootNotes(System.Drawing.Graphics g, int page)
        {
            if (_partsList == null)
            {
                return;
            }

            // Footnotes are gathered from the summary list only. A null footnote list counts as
            // empty. Distinct makes each footnote text print once, even when many items share it.
            var _footNotes = _partsList.PartsListSumOfPositionsList.SelectMany(x => x.Footnotes ?? Enumerable.Empty<EPartslistFootnotes>()).Distinct();

            if (_footNotes.Any())
            {
                // The spacing before the footnote block is added only when there is at least one
                // footnote.
                this.PageFrame.OutTextRow(2);
            }

            foreach (EPartslistFootnotes item in _footNotes)
            {
                switch (item)
                {
                    // Only the stud-length mark has a warning text; other marks print nothing here.
                    case EPartslistFootnotes.The_required_stud_length_cannot_be_manufactured_by_Meldator_within_the_UK:
                        {
                            // The marker uses the same +1 shift as the table markers, so the note
                            // lines up with the marks printed in the rows.
                            this.PageFrame.OutTextRowf(g, string.Format("</TOP/{0})/>", (EPartslistFootnotes)((int)item + 1)));
                            this.PageFrame.OutTextRowf(g, "</UNL/Warning/>");
                            this.PageFrame.OutTextMultiRowf(g, "The required stud length cannot be manufactured by Example Fixings within the UK but may be possible at a Example Fixings facility outside of the UK. Please contact Example Fixings for more information: info@examplefixings.example");
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Schreibt den Kopf für die Materialmengentabellen.
        /// </summary>
        private void PrintHeader(System.Drawing.Graphics g, int Page)
        {
            // Reads the file version of the entry assembly. It falls back to this assembly when
            // there is no entry assembly.
            var _version = FileVersionInfo.GetVersionInfo((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location).FileVersion;

           
            var _item = this.ServiceProvider.GetService<ICalculationService>();
            var _value = this.ServiceProvider.GetService<IValueProviderService>();
            // The project whose name parts and author fields fill the header is taken from the
            // root data element.
            var _project = this.ServiceProvider.GetService<IDataElementService>().Root.Project;


            // First header row: program name, design-program title and version.
            this.PageFrame.OutTextRowf(g, string.Format("{0} - {1}, {2}",
                "Ralrotia", PrintingRessource.PunchingShearReinforcementDesignProgram, _version));


            this.PageFrame.OutTextRow(false);

            // The project name is drawn just after this rule, in the left box. The file name, date
            // and author go in the right-hand column at the unscaled tab 80.
            this.PageFrame.LineRow(g);
            PrintProject(g, Page, _project);
            // Tage oben rechts
            this.PageFrame.OutTextRowf(g, string.Format("</TAB/{0}/>{1}: {2}",
                _tabStopHeader2,
               PrintingRessource.FileName, (_value.FileName != null ? _value.FileName : string.Empty)), true);
            this.PageFrame.OutTextRowf(g, string.Format("</TAB/{0}/>{1}: {2}",
                _tabStopHeader2,
               PrintingRessource.Date, DateTime.Now.ToShortDateString()), true);
            // The author line joins the project's first two Adr entries with a space.
            this.PageFrame.OutTextRowf(g, string.Format("</TAB/{0}/>{1}: {2} {3}",
                _tabStopHeader2,
                PrintingRessource.Author, _project.get_Adr(0), _project.get_Adr(1)), true);


            this.PageFrame.LineRow(g);
        }

   

		/// <summary>
		/// Prints the project base
		/// </summary>
        private void PrintProject(System.Drawing.Graphics g, int Page, SellaVia.IStructureProject project)
		{
			// print before page header only 
			if (this.PageFrame.Page != this.PageFrame.get_PageOfRow(this.PageFrame.Row))
			{ return; }

			// Builds the project label by appending BP(0), BP(1), BP(2) and PrNr, adding a space
			// only before a non-empty part. With parts "Tower", "", "B" and "42" the result is
			// label + ": Tower B 42", with no double space.
			string _String = string.Concat(PrintingRessource.ProjectName, ":");
			_String = string.Concat(_String, (_String.Length > 0) && (project.get_BP(0).Length > 0) ? " " : string.Empty, project.get_BP(0));
			_String = string.Concat(_String, (_String.Length > 0) && (project.get_BP(1).Length > 0) ? " " : string.Empty, project.get_BP(1));
			_String = string.Concat(_String, (_String.Length > 0) && (project.get_BP(2).Length > 0) ? " " : string.Empty, project.get_BP(2));
			_String = string.Concat(_String, (_String.Length > 0) && (project.PrNr.Length > 0) ? " " : string.Empty, project.PrNr);

			// The box spans from the left client edge up one row from the current Y and is
			// _tabStopHeader2 wide. The name wraps inside it instead of running into the
			// right-hand column.
			var rect = new Rectangle((int)this.PageFrame.ClientBound.Left, (int)(this.PageFrame.Current.Y - this.PageFrame.HeightRow + 1), this._tabStopHeader2, (int)this.PageFrame.HeightRow + 1);

			g.DrawString(_String, this.PageFrame.Font, Brushes.Black, (RectangleF)rect);
		}
    }
}
