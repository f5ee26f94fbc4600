/*
 * Bundles the page frame, position, service provider and tab stop used for printing, and declares
 * separate header, input, calculation and graphic info-text drawing steps, each taking a page
 * number.
 */
using System;
using System.Drawing;
using SellaVia;
using RalroTia.Contracts;

namespace RalroTia.Printing.Interfaces
{
    public interface ISpecificPrinting
	{
		PageFrame PageFrame { get; set; }

		IPosition Position { get; set; }

		int TabStop { get; set; }

		int GraphicInfoTextRowCount { get; }

		IServiceProvider ServiceProvider { get; set; }

		bool IsShowGraphic { get; }

		void PrintHeader(Graphics g, int Page);

		void PrintInput(Graphics g, int Page);

		void PrintCalculation(Graphics g, int Page);

		void PrintGraphicInfoText(Graphics g, int Page);

		void PrintGraphicCutInfoText(Graphics g, int Page);
	}
}
