/*
 * PrintingItem reads ColorBlackWhite when printing starts and reads PageCount after each Draw
 * call.
 */
using System.Drawing;

namespace RalroTia.Printing.Interfaces
{
    public interface IPrintingSubject
	{
		bool ColorBlackWhite { get; set; }

		bool OptimizedForFax { get; set; }

		int PageCount { get; }

		void Draw(Graphics g, int Page);
	}
}
