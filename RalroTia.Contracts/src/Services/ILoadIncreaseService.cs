/*
 * Contract for a service whose only member exposes its load-increase results.
 */
using SellaVia.Common;
using RalroTia.Contracts;

namespace RalroTia.Services
{
    public interface ILoadIncreaseService : IService
    {
        ILoadIncreaseResults Results { get; }
    }
}
