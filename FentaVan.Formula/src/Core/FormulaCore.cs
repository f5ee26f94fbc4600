namespace FentaVan.Formula.Core
{
    /// <summary>
    /// The operators a formula operation may carry.
    /// </summary>
    public static class Operators
    {
        public const string Plus = "+";
        public const string Minus = "-";
        public const string Multiply = "*";
        public const string Divide = "/";
    }
}
