using System.Collections.Generic;
using FentaVan.Formula;

namespace FentaVan.FormulaExtensions
{
    /// <summary>
    /// Queries on formula operand trees.
    /// </summary>
    public static class OperandExtensions
    {
        /// <summary>
        /// Returns the operands that are not operations, left to right; for (a + b) * c these
        /// are a, b and c. Missing operands of an operation are skipped.
        /// </summary>
        public static IEnumerable<IOperand> GetLeafOperands(this IOperand operand)
        {
            if (operand == null)
            {
                yield break;
            }

            var operation = operand as IOperation;
            if (operation == null)
            {
                yield return operand;
                yield break;
            }

            foreach (var leaf in GetLeafOperands(operation.Operand1))
            {
                yield return leaf;
            }

            foreach (var leaf in GetLeafOperands(operation.Operand2))
            {
                yield return leaf;
            }
        }
    }
}
