/*
 * Turns an expression selecting an IPosition member into a formula operand.
 */
using System;
using System.Linq.Expressions;
using FentaVan.Formula;

namespace RalroTia.Contracts
{
    public interface IOperandProvider
    {
        IOperand GetOperand(Expression<Func<IPosition, object>> memberSelector, IPosition state);
    }
}
