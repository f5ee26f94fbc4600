/*
 * Returns the ISpecificPrinting to use for a given position.
 */
using RalroTia.Contracts;

namespace RalroTia.Printing.Interfaces
{
    public interface ISpecificPrintingFactory
	{
		ISpecificPrinting GetSpecificPrinting(IPosition pos);
	}
}
