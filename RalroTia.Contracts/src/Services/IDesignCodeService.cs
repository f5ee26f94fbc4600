using RalroTia.Contracts;
using System.Collections.Generic;

namespace RalroTia.Services
{
    /// <summary>
    /// Defines the <see cref="IDesignCodeService"
    /// />.
    /// </summary>
    public interface IDesignCodeService : IEnumerable<IDesignCode>
    {
        /// <summary>
        /// Gets the <see cref="IDesignCode"/>.
        /// </summary>
        /// <param name="designCode">The <see cref="IDesignCode"/>.</param>
        IDesignCode this[EDesignCode designCode] { get; }
    }
}
