/*
 * Exposes a printer and a page frame from the SellaVia library, both read-only.
 */
using SellaVia;
namespace RalroTia.Printing
{
    public interface ISellaViaObjects
    {
        Print_PHYSICAL Printer { get; }
        PageFrame PageFrame { get; }
    }
}
