/*
 * Re-raises a PropertyChanged event from a child object as an event of its owner, prefixing the
 * child's property name with the name of the owner property that holds the child. The owner
 * property is found by reflection over T on every call. Example: a ThicknessData held in a Slab's
 * Thickness raises "P", and the Slab raises "Thickness.P".
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using FentaVan.Extensions;

namespace RalroTia.Project
{
    /// <summary>
    ///     Helper class to concat a nested property changed event.
    /// </summary>
    internal static class NestedPropertyChangedForwarder
    {
        /// <summary>
        /// sender is the child and fireCallback is the owner's raise method; all four arguments are
        /// checked before any reflection runs.
        /// </summary>
        public static void ConcatPropertyChanged<T>(T instance, Action<PropertyChangedEventArgs> fireCallback, object sender, PropertyChangedEventArgs args)
        {
            GuardExtensions.ThrowIfNull(() => instance);
            GuardExtensions.ThrowIfNull(() => fireCallback);
            GuardExtensions.ThrowIfNull(() => sender);
            GuardExtensions.ThrowIfNull(() => args);

            var propertyName = GetPropertyNameByReflection(instance, sender);
            var newArgs = new PropertyChangedEventArgs(string.Format(@"{0}.{1}", propertyName, args.PropertyName));
            fireCallback(newArgs);
        }

        private static string GetPropertyNameByReflection<T>(T instance, object value)
        {
            GuardExtensions.ThrowIfNull(() => instance);
            GuardExtensions.ThrowIfNull(() => value);

            // Matches a public readable instance property of T whose type can hold the sender and
            // whose current value is that very object; GetValue returns object, so == compares
            // references. SingleOrDefault throws InvalidOperationException if two properties hold
            // the same child.
            var result = typeof(T)
                         .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                         .Where(p => p.CanRead)
                         .Where(p => p.GetMethod != null)
                         .Where(p => p.PropertyType.IsAssignableFrom(value.GetType()))
                         .Where(p => p.GetValue(instance) == value)
                         .SingleOrDefault();

            // With no match the name is empty, and the forwarded name starts with a dot, for
            // example ".P".
            return result != null ? result.Name : string.Empty;
        }
    }
}
