using System;


namespace FentaVan.Formula
{
    /// <summary>
    /// Index is optional and may stay null; changing Name or Index raises no PropertyChanged.
    /// </summary>
    public class VarnameOperand : AOperandBase, IOperand
    {
        #region Constructors
        /// <summary>
        /// Default Constructor to initialize a VarnameOperand Object
        /// </summary>
        public VarnameOperand()
        {
        }
        #endregion Constructors

        #region Members

        /// <summary>
        /// Variable's Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// a variable may have index
        /// </summary>
        public string Index { get; set; }
        #endregion Members
    }
}
