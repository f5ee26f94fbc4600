/*
 * Prints a results page for one position. The constructor picks a design-code-specific printing
 * object by the position's DesignCode and passes it the page frame, tab stop, service provider and
 * position. Draw then runs four steps in a fixed order: header and input, validation messages,
 * calculation, and graphics. Every step writes into the same PageFrame, whose current row moves
 * forward, so changing the order changes where each block lands.
 */
using FluentValidation.Results;
using SellaVia;
using SellaVia.Measurement;
using RalroTia.Contracts;
using RalroTia.Printing.Interfaces;
using RalroTia.Printing.Ressources;
using RalroTia.Printing.SpecificPrinting;
using RalroTia.Printing.Common;
using RalroTia.Services;
using RalroTia.Validation;
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace RalroTia.Printing.Common
{
    class PagePrintingResults
        : APrintingSubject
    {
        private IPosition _pos;

        private ISpecificPrinting _specificPrinting;

        private MeasurementUnit<Linear> _CurrentLinearUnit;
        /// <summary>
        /// This value is passed to the design-code printing object as its TabStop.
        /// </summary>
        private int _TabStop = 70;
        private int _Tabstop2 = 40;
        private string _slf = "";

        public PagePrintingResults(Print_PHYSICAL printer, PageFrame pageFrame, IServiceProvider serviceProvider, IPosition position)
            : base(printer, pageFrame, serviceProvider)
        {
            _pos = position;
            switch (position.DesignCode)
            {
                case EDesignCode.EC2UK:
                    _specificPrinting = new SpecificPrintingEC2();
                    break;
                case EDesignCode.AS3600:
                    _specificPrinting = new SpecificPrintingAS3600(serviceProvider);
                    break;
                case EDesignCode.ACI318:
                    _specificPrinting = new SpecificPrintingACI318(serviceProvider);
                    break;

            }

            // These assignments happen after the switch. They need one of the three handled design
            // codes to have set _specificPrinting.
            _specificPrinting.PageFrame = pageFrame;
            _specificPrinting.TabStop = _TabStop;
            _specificPrinting.ServiceProvider = serviceProvider;
            _specificPrinting.Position = position;
        }

        #region IPrintingSubject members

        internal override void Draw(Graphics g, int Page)
        {
            // Takes whatever Position the printing object holds right now, not the one passed at
            // construction.
            _pos = _specificPrinting.Position;   // Refresh Position

            DrawInput(g, Page);
            DrawValidation(g, Page);
            DrawCalculationResults(g, Page);
            DrawGraphics(g, Page);
        }

        #endregion

        private void DrawInput(Graphics g, int Page)
        {
            _specificPrinting.PrintHeader(g, Page);
            _specificPrinting.PrintInput(g, Page);
        }

        private void DrawCalculationResults(Graphics g, int Page)
        {
            _specificPrinting.PrintCalculation(g, Page);

            // When no graphic is shown, the method stops here and no page break is made.
            if (_specificPrinting != null && !_specificPrinting.IsShowGraphic)
                return;

            // If more than 8 rows of the current page are already used, the graphic starts on a
            // fresh page.
            if (PageFrame.RowOfPage > 8)
                PageFrame.NewPage();
        }

        private double MeasurementConverter(double value)
        {
            // Converts a value from centimetres into _CurrentLinearUnit.
            return MeasurementBase<Linear, MeasurementUnit<Linear>>.Convert(value, Linear.cm, _CurrentLinearUnit);
        }

        private string FormatConverter(double value)
        {
            return value.ToString(_slf);
        }

        private string UnitSymbol()
        {
            return this._CurrentLinearUnit.Symbol;
        }

        private void DrawGraphics(Graphics g, int Page)
        {
            // Skipped when the printing object says no graphic is shown. Any exception thrown
            // while drawing is caught and dropped.
            if (_specificPrinting != null && !_specificPrinting.IsShowGraphic)
                return;

            try
            {
                DrawGraphicsLong(g, Page);
            }
            catch (Exception)
            {
            }
        }

        private void DrawGraphicsLong(Graphics g, int Page)
        {
        }

        private void DrawValidation(Graphics g, int Page)
        {
            PageFrame pf = PageFrame;

            // Without a validation service there are no messages.
            ValidationResult result = this.m_ValidationService?.Result as ValidationResult;

            if (result != null && result.Errors.Count > 0)
            {
                // Adds a blank row before the messages; another blank row follows after them.
                pf.OutTextRow(false);
                foreach (ValidationFailure item in result.Errors)
                {
                    IValidationState state = item.CustomState as IValidationState;
                    // Every failure starts with the error icon. Only Warning and Hint states
                    // replace it.
                    Bitmap b = PrintingRessource.error;
                    switch (state.State)
                    {
                        case EValidationStatus.Warning:
                            b = PrintingRessource.warning;
                            break;
                        case EValidationStatus.Hint:
                            b = PrintingRessource.hint;
                            break;
                    }

                    float deltaY = 3;

                    float deltaX = 5;

                    // Draws a 3 mm square icon at the left edge. Its top sits half a millimetre
                    // (3/6) below the top of the current row.
                    pf.DrawImage(g, b, new RectangleF(pf.ClientBound.X, pf.Current.Y - pf.HeightRow + deltaY / 6, deltaY, deltaY), false);

                    RectangleF tmp = pf.ClientBound;
                    // pf and PageFrame are the same object. The right-hand side reads the old
                    // bounds, then shifts the text area 5 mm right: X 25 and width 175 become X 30
                    // and width 170. This lets wrapped text sit beside the icon.
                    pf.ClientBound = new RectangleF(PageFrame.ClientBound.X + deltaX, PageFrame.ClientBound.Y, PageFrame.ClientBound.Width - deltaX, PageFrame.ClientBound.Height);

                    pf.OutTextMultiRowf(g, item.ErrorMessage);

                    // Restores the full width before the next message or any later drawing.
                    pf.ClientBound = tmp;
                }
                pf.OutTextRow(false);
            }
        }
    }
}
