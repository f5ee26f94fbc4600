/*
 * Contract for producing candidate anchor count matrices from a typed parameter object.
 */
using System.Collections.Generic;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    public interface IArrangementMatrixProvider<in TParameter>
    {
        IEnumerable<int[,]> GetMatrix(TParameter parameter);
    }
}
