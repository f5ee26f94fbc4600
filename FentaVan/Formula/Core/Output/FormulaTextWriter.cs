using System.Text;
using FentaVan.Formula;

namespace FentaVan.Formula.Core.Output
{
    /// <summary>
    /// Writes a formula operand tree as plain text, e.g. "(a + b_1) * c".
    /// </summary>
    public static class FormulaTextWriter
    {
        /// <summary>
        /// Returns the text of the operand. A variable is written as its name, followed by
        /// "_" and the index when it has one; an operation as its operands around the operator,
        /// in brackets when it has enclosing marks. A missing operand is written as "?".
        /// </summary>
        public static string ToText(IOperand operand)
        {
            var text = new StringBuilder();
            Write(text, operand);
            return text.ToString();
        }

        private static void Write(StringBuilder text, IOperand operand)
        {
            if (operand == null)
            {
                text.Append('?');
                return;
            }

            var variable = operand as VarnameOperand;
            if (variable != null)
            {
                text.Append(variable.Name);
                if (!string.IsNullOrEmpty(variable.Index))
                {
                    text.Append('_').Append(variable.Index);
                }

                return;
            }

            var operation = operand as IOperation;
            if (operation == null)
            {
                text.Append(operand);
                return;
            }

            var enclosed = operation is Operation && ((Operation)operation).HasEnclosingMarks;
            if (enclosed)
            {
                text.Append('(');
            }

            Write(text, operation.Operand1);
            text.Append(' ').Append(operation.Operator).Append(' ');
            Write(text, operation.Operand2);

            if (enclosed)
            {
                text.Append(')');
            }
        }
    }
}
