/*
 * Names two axis directions, X and Y, as an internal enum.
 */
using RalroTia.Validation;
using HExtension = FentaVan.Extensions.HDExtensions;
using HMeasurement = SellaVia.Measurement;

namespace RalroTia.Calculation.AUS
{
    internal enum EAxisDirection
    {
        X,
        Y
    }
}
