using System;


namespace FentaVan.Formula
{
    /// <summary>
    /// Setters are plain auto-properties and raise no PropertyChanged; nothing checks operands or
    /// operator for null.
    /// </summary>
    public class Operation : AOperandBase, IOperation
    {
        #region Constructors

        /// <summary>
        /// Default Constructor to initialize an Operation Object
        /// </summary>
        public Operation()
        {
        }
        #endregion Constructors

        #region Members
        /// <summary>
        ///   First operand of an operation
        /// </summary>
        public IOperand Operand1 { get; set; }

        /// <summary>
        /// Sign of the operator
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        ///   Second operand of an operation
        /// </summary>
        public IOperand Operand2 { get; set; }

        /// <summary>
        /// True when the operation is shown in brackets; not part of IOperation.
        /// </summary>
        public bool HasEnclosingMarks { get; set; }
        #endregion Members
    }
}
