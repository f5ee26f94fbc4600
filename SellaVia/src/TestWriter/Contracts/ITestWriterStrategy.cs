namespace SellaVia.TestWriter.Contracts
{
    /// <summary>
    /// Writes the source text of a unit test for the current position and its results.
    /// </summary>
    public interface ITestWriterStrategy
    {
        /// <summary>
        /// Returns the generated test source text.
        /// </summary>
        string GetTest();
    }
}
