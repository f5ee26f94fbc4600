using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace FentaVan.Extensions
{
    /// <summary>
    /// Helpers for property and collection change notification: cached event args built from
    /// lambdas, handler subscription and forwarding of nested changes.
    /// </summary>
    public static class EventExtensions
    {
        /// <summary>
        /// Builds the event args for the property the lambda reads, for example
        /// <c>CreatePropertyChangedArgs&lt;Foo&gt;(o =&gt; o.Header)</c> gives "Header". The boxing
        /// conversion of value-type properties is ignored; a nested path gives a dotted name.
        /// Not an extension method, so it can also be called through <c>using static</c>.
        /// </summary>
        public static PropertyChangedEventArgs CreatePropertyChangedArgs<T>(Expression<Func<T, object>> property)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            return new PropertyChangedEventArgs(ExpressionNames.GetPropertyPath(property));
        }

        /// <summary>
        /// Same as <see cref="CreatePropertyChangedArgs{T}"/> for an already typed lambda, for
        /// example <c>((Expression&lt;Func&lt;Foo, object&gt;&gt;)(o =&gt; o.Model)).CreatePropertyChangedArgs()</c>.
        /// </summary>
        public static PropertyChangedEventArgs CreatePropertyChangedArgs(this LambdaExpression property)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            return new PropertyChangedEventArgs(ExpressionNames.GetPropertyPath(property));
        }

        /// <summary>
        /// Subscribes the handler to every property change of the source.
        /// </summary>
        public static void AddHandler(this INotifyPropertyChanged source, PropertyChangedEventHandler handler)
        {
            GuardExtensions.ThrowIfNull(source, "source");
            GuardExtensions.ThrowIfNull(handler, "handler");
            source.PropertyChanged += handler;
        }

        /// <summary>
        /// Removes a handler added with <see cref="AddHandler(INotifyPropertyChanged, PropertyChangedEventHandler)"/>.
        /// </summary>
        public static void RemoveHandler(this INotifyPropertyChanged source, PropertyChangedEventHandler handler)
        {
            GuardExtensions.ThrowIfNull(source, "source");
            GuardExtensions.ThrowIfNull(handler, "handler");
            source.PropertyChanged -= handler;
        }

        /// <summary>
        /// Subscribes the handler to changes of one property. It also runs for a change with an
        /// empty name, which by convention means that all properties changed. The subscription
        /// lasts as long as the source.
        /// </summary>
        public static void AddHandler(this INotifyPropertyChanged source, PropertyChangedEventHandler handler, string propertyName)
        {
            GuardExtensions.ThrowIfNull(source, "source");
            GuardExtensions.ThrowIfNull(handler, "handler");
            source.PropertyChanged += (sender, args) =>
            {
                if (string.IsNullOrEmpty(args.PropertyName) || string.Equals(args.PropertyName, propertyName, StringComparison.Ordinal))
                {
                    handler(sender, args);
                }
            };
        }

        /// <summary>
        /// Same as <see cref="AddHandler(INotifyPropertyChanged, PropertyChangedEventHandler, string)"/>
        /// with the property name first.
        /// </summary>
        public static void AddHandler(this INotifyPropertyChanged source, string propertyName, PropertyChangedEventHandler handler)
        {
            AddHandler(source, handler, propertyName);
        }

        /// <summary>
        /// Subscribes the handler to the collection's changes.
        /// </summary>
        public static void AddHandler(this INotifyCollectionChanged source, NotifyCollectionChangedEventHandler handler)
        {
            GuardExtensions.ThrowIfNull(source, "source");
            GuardExtensions.ThrowIfNull(handler, "handler");
            source.CollectionChanged += handler;
        }

        /// <summary>
        /// Removes a handler added with <see cref="AddHandler(INotifyCollectionChanged, NotifyCollectionChangedEventHandler)"/>.
        /// </summary>
        public static void RemoveHandler(this INotifyCollectionChanged source, NotifyCollectionChangedEventHandler handler)
        {
            GuardExtensions.ThrowIfNull(source, "source");
            GuardExtensions.ThrowIfNull(handler, "handler");
            source.CollectionChanged -= handler;
        }

        /// <summary>
        /// Forwards a change raised by a nested object as a change of <paramref name="instance"/>.
        /// The public readable property of <typeparamref name="T"/> that currently holds
        /// <paramref name="sender"/> names the prefix, so a "Value" change of the object held in
        /// "Constant" is raised as "Constant.Value". When no property holds the sender the name
        /// starts with a bare dot; when two properties hold it an InvalidOperationException is
        /// thrown.
        /// </summary>
        public static void ConcatPropertyChanged<T>(this T instance, Action<PropertyChangedEventArgs> fireCallback, object sender, PropertyChangedEventArgs args)
        {
            GuardExtensions.ThrowIfNull(() => instance);
            GuardExtensions.ThrowIfNull(() => fireCallback);
            GuardExtensions.ThrowIfNull(() => sender);
            GuardExtensions.ThrowIfNull(() => args);

            var property = typeof(T)
                           .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                           .Where(p => p.CanRead && p.GetMethod != null)
                           .Where(p => p.GetIndexParameters().Length == 0)
                           .Where(p => p.PropertyType.IsAssignableFrom(sender.GetType()))
                           .Where(p => ReferenceEquals(p.GetValue(instance), sender))
                           .SingleOrDefault();

            var propertyName = property != null ? property.Name : string.Empty;
            fireCallback(new PropertyChangedEventArgs(string.Format("{0}.{1}", propertyName, args.PropertyName)));
        }
    }
}
