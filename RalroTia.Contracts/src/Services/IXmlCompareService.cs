using RalroTia.Contracts;

namespace RalroTia.Services
{
    /// <summary>
    /// Defines the <see cref="IXmlCompareService" />
    /// </summary>
    public interface IXmlCompareService
    {
        /// <summary>
        /// Gets or sets the Xml
        /// </summary>
        string Xml { get; set; }

        /// <summary>
        /// The Check
        /// </summary>
        /// <param name="xml">The xml<see cref="string" /></param>
        /// <returns>The <see cref="bool" /></returns>
        bool Check(string xml);

        /// <summary>
        /// The Check
        /// </summary>
        /// <param name="provider">The provider<see cref="IXmlProvider" /></param>
        /// <returns>The <see cref="bool" /></returns>
        bool Check(IXmlProvider provider);
    }
}
