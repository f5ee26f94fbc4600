/*
 * Picks the choices a view offers for a region: which design codes may be used and which stud
 * location values are listed. Any region other than the two handled makes both methods throw.
 */
namespace RalroTia.Windows.ViewModels
{
    using RalroTia.Contracts;
    using RalroTia.Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class Filters
    {
        public static IEnumerable<IDesignCode> DesignCodesByRegion(IDesignCodeService service, ERegion region)
        {
            switch (region)
            {
                case ERegion.Switzerland:
                    // Switzerland gets every code the service enumerates, unfiltered.
                    return service;
                case ERegion.Germany:
                    // Germany is narrowed to the MC2010 code alone; the filter is lazy, so it runs
                    // again each time the result is enumerated.
                    return service.Where(d => d.Id == EDesignCode.MC2010);
                default:
                    throw new ArgumentException("Invalid region", nameof(region));
            }
        }

        public static IEnumerable<double> GetStudLocationsByRegion(ERegion region)
        {
            switch (region)
            {
                case ERegion.Switzerland:
                    return new[] { 0.35, 0.40, 0.45, 0.50 };
                case ERegion.Germany:
                    return new[] { 0.30, 0.50 };
                default:
                    throw new ArgumentException("Invalid region", nameof(region));
            }
        }
    }
}
