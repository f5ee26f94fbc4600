using RalroTia.Contracts;
using System;
using SellaVia;
using System.Drawing.Printing;
using SellaVia.Services;

namespace RalroTia.Printing
{
    /// <summary>
    /// jedes Seitenelement hat die Methoden init und print
    /// </summary>
    public interface IMergedPrintingItem
    {

        /// <summary>
        /// Gives access to services while a page is drawn.
        /// </summary>
        IServiceProvider ServiceProvider { get; set; }

        // hier kommt referenz auf pageFrame rein, damit hier DrawString draufgeht -Ungenauigkeit ist sonst zu groß
        void init(IPosition position, PageFrame pageFrame);
        /// <summary>
        /// Matches the PrintPage event handler signature.
        /// </summary>
        void print(object sender, PrintPageEventArgs e);
    }



}
