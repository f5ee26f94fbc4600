using RalroTia.Contracts;
using System.Collections.Generic;

namespace RalroTia.Services
{
    /// <summary>
    /// Defines the <see cref="IPlugInService" />
    /// </summary>
    public interface IPlugInService
    {
        /// <summary>
        /// Gets the PlugIns
        /// </summary>
        List<IPlugInProxy> PlugIns { get; }
    }
}
