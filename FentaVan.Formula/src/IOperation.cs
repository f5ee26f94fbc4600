namespace FentaVan.Formula
{
    /// <summary>
    /// Extends IOperand, so operations nest: in (a + b) * c, Operand1 is itself an operation.
    /// </summary>
    public interface IOperation : IOperand
    {
        #region Members
        /// <summary>
        ///   First operand of an operation
        /// </summary>
        IOperand Operand1 { get; set; }

        /// <summary>
        /// Sign of the operator
        /// </summary>
        string Operator { get; set; }

        /// <summary>
        ///   Second operand of an operation
        /// </summary>
        IOperand Operand2 { get; set; }
        #endregion Members
    }
}
