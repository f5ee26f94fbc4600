using System;

namespace FentaVan.Extensions
{
    /// <summary>
    /// Fluent helpers for any object.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// Runs the action on the object and returns the object, so that set-up steps can be
        /// chained: <c>Create().Do(o =&gt; o.IsVisible = false)</c>.
        /// </summary>
        public static T Do<T>(this T obj, Action<T> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            action(obj);
            return obj;
        }
    }
}
