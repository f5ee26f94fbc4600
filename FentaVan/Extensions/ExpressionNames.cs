using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace FentaVan.Extensions
{
    /// <summary>
    /// Reads member names out of lambda expressions such as <c>o =&gt; o.Header</c> or
    /// <c>() =&gt; value</c>.
    /// </summary>
    internal static class ExpressionNames
    {
        /// <summary>
        /// Removes the conversion nodes the compiler adds around a member access, for example the
        /// boxing Convert of <c>o =&gt; (object)o.IsChecked</c>.
        /// </summary>
        public static Expression StripConversions(Expression expression)
        {
            while (expression != null
                   && (expression.NodeType == ExpressionType.Convert
                       || expression.NodeType == ExpressionType.ConvertChecked
                       || expression.NodeType == ExpressionType.TypeAs))
            {
                expression = ((UnaryExpression)expression).Operand;
            }

            return expression;
        }

        /// <summary>
        /// Returns the property path of a lambda. A chain that starts at the lambda's parameter
        /// gives the dotted path below it (<c>o =&gt; o.Column.Location</c> gives
        /// "Column.Location"); any other chain gives the name of its last member.
        /// </summary>
        public static string GetPropertyPath(LambdaExpression lambda)
        {
            if (lambda == null)
            {
                throw new ArgumentNullException("lambda");
            }

            var member = StripConversions(lambda.Body) as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException(string.Format("The expression '{0}' does not access a property or field.", lambda), "lambda");
            }

            var names = new List<string>();
            Expression current = member;
            while (current is MemberExpression)
            {
                var step = (MemberExpression)current;
                names.Insert(0, step.Member.Name);
                current = StripConversions(step.Expression);
            }

            var parameter = current as ParameterExpression;
            if (parameter != null && lambda.Parameters.Contains(parameter))
            {
                return string.Join(".", names);
            }

            return member.Member.Name;
        }

        /// <summary>
        /// Returns the name of the member a lambda reads, or the lambda body's text when it reads
        /// no member. For a captured variable (<c>() =&gt; value</c>) this is the variable name.
        /// </summary>
        public static string GetMemberName(LambdaExpression lambda)
        {
            var member = StripConversions(lambda.Body) as MemberExpression;
            return member != null ? member.Member.Name : lambda.Body.ToString();
        }
    }
}
