using SellaVia.Common;
using SellaVia.Data;

namespace SellaVia.Services
{
    /// <summary>
    /// Service that gives access to the project tree. It is a service of the container, so it
    /// extends <see cref="IService"/>.
    /// </summary>
    public interface IDataElementService : IService
    {
        /// <summary>
        /// The project document.
        /// </summary>
        StructureData Root { get; }
    }
}
