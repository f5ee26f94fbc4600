using System;
using System.Linq.Expressions;
using System.Reflection;

namespace FentaVan.Extensions
{
    /// <summary>
    /// Argument checks that return the checked value, so they can be assigned or chained.
    /// </summary>
    public static class GuardExtensions
    {
        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> for <paramref name="paramName"/> when the value
        /// is null, otherwise returns the value.
        /// </summary>
        public static T ThrowIfNull<T>(this T value, string paramName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(paramName);
            }

            return value;
        }

        /// <summary>
        /// Evaluates the lambda and throws <see cref="ArgumentNullException"/> when its value is
        /// null; the parameter name is the member the lambda reads, so
        /// <c>ThrowIfNull(() =&gt; provider)</c> reports "provider". Returns the value.
        /// </summary>
        public static T ThrowIfNull<T>(Expression<Func<T>> expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }

            var value = Evaluate(expression);
            if (value == null)
            {
                throw new ArgumentNullException(ExpressionNames.GetMemberName(expression));
            }

            return value;
        }

        /// <summary>
        /// Reads a captured variable or field directly and compiles only other lambdas.
        /// </summary>
        private static T Evaluate<T>(Expression<Func<T>> expression)
        {
            var member = expression.Body as MemberExpression;
            var field = member != null ? member.Member as FieldInfo : null;
            if (field != null)
            {
                if (field.IsStatic)
                {
                    return (T)field.GetValue(null);
                }

                var owner = member.Expression as ConstantExpression;
                if (owner != null && owner.Value != null)
                {
                    return (T)field.GetValue(owner.Value);
                }
            }

            return expression.Compile()();
        }
    }
}
