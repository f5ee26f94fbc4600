using System;
using SellaVia.Common;

namespace SellaVia.TestWriter.Contracts
{
    /// <summary>
    /// Service that writes unit tests from calculations.
    /// </summary>
    public interface ITestWriterService : IService, IDisposable
    {
        /// <summary>
        /// Raised when a new test text is available (after a calculation).
        /// </summary>
        event EventHandler WriteTest;

        /// <summary>
        /// Returns the generated test source text.
        /// </summary>
        string GetTest();
    }
}
