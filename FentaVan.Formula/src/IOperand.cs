namespace FentaVan.Formula
{
    /// <summary>
    /// Any part of a formula: a variable, a constant or an operation.
    /// </summary>
    public interface IOperand
    {
    }

    /// <summary>
    /// A constant operand.
    /// </summary>
    public interface IConstant : IOperand
    {
    }

    /// <summary>
    /// A named operand with an optional index.
    /// </summary>
    public interface IVarname : IOperand
    {
    }
}
