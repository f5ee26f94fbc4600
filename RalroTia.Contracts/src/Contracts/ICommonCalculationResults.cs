/*
 * IResults extended with the required slab size, the opening tangent lengths, the arrangement and
 * the validation states. IEC2Results builds on it.
 */
using SellaVia.Measurement;
using RalroTia.Validation;
using System.Collections.Generic;

namespace RalroTia.Contracts
{
	public interface ICommonCalculationResults : IResults
    {
        Linear req_SlabSize { get; }

        List<IOpeningTangentLength> OpeningTangentLengths { get; set; }

        IArrangement Arrangement { get; }

        List<IValidationState> ValidationStates { get; }
    }
}
