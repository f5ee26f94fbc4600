/*
 * Runs calculations with or without a given position, exposes the IResults, and signals clearing,
 * start and completion through events.
 */
using System;
using SellaVia.Common;
using RalroTia.Contracts;
namespace RalroTia.Services
{
    public interface ICalculationService : IService
    {
        void Clear();
        void Start();
        void Start(IPosition position);
        event EventHandler Cleared;
        event EventHandler CalculationStarted;
        event EventHandler Calculated;
        IResults Results { get; }
        bool Enabled { get; set; }
    }
}
