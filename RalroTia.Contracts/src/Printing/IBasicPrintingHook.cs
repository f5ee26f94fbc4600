/*
 * Draw and DrawLayout each receive the print event arguments and a page number.
 */
using System.Drawing.Printing;

namespace RalroTia.Printing
{
    public interface IBasicPrintingHook
    {
        void Draw(PrintPageEventArgs args, int page);
        void DrawLayout(PrintPageEventArgs args, int page);
    }
}
