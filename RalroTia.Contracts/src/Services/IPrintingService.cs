using SellaVia.Common;
using RalroTia.Contracts;

namespace RalroTia.Services
{
    /// <summary>
    /// Defines the <see cref="IPrintingService" />
    /// </summary>
    public interface IPrintingService : IService
    {
        /// <summary>
        /// The Print
        /// </summary>
        /// <param name="subject">The subject<see cref="EPrintSubject" /></param>
        void Print(EPrintSubject subject);

        /// <summary>
        /// The PreView
        /// </summary>
        /// <param name="subject">The subject<see cref="EPrintSubject" /></param>
        void PreView(EPrintSubject subject);
    }
}
