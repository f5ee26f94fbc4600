using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace FentaVan.Bindings.Nodes
{
    /// <summary>
    /// The member chain of a binding lambda such as <c>() =&gt; m_position.Column.Location</c>:
    /// a root (constant, captured closure or any other expression) followed by field and property
    /// steps. It reads and writes the last step null-safely and listens to PropertyChanged of
    /// every object the chain passes through. Each read or write walks the chain again and moves
    /// the listeners to the objects found, so re-pointed intermediate objects are followed.
    /// </summary>
    internal sealed class MemberPath : IDisposable
    {
        private readonly Func<object> m_root;
        private readonly Step[] m_steps;
        private readonly Func<object, object> m_resultConversion;
        private readonly Func<object, object> m_writeConversion;
        private readonly bool m_canWrite;
        private readonly Subscription[] m_subscriptions;
        private readonly Action<bool> m_changed;
        private readonly string m_text;
        private bool m_isDisposed;

        /// <summary>
        /// Parses the lambda. <paramref name="changed"/> is called with true when the last step
        /// changed and with false when an object on the way to it changed.
        /// </summary>
        public MemberPath(LambdaExpression lambda, Action<bool> changed)
        {
            if (lambda == null)
            {
                throw new ArgumentNullException("lambda");
            }

            if (lambda.Parameters.Count != 0)
            {
                throw new ArgumentException("A binding path lambda must not have parameters.", "lambda");
            }

            m_changed = changed;
            m_text = lambda.ToString();

            // Conversions around the whole chain, e.g. () => (double)Parameters.Factor.
            var outer = new List<UnaryExpression>();
            var body = PeelConversions(lambda.Body, outer);

            // The steps, from the one next to the root to the last member.
            var steps = new List<Step>();
            var current = body;
            while (current is MemberExpression)
            {
                var member = (MemberExpression)current;
                var ownerConversions = new List<UnaryExpression>();
                var inner = PeelConversions(member.Expression, ownerConversions);
                var ownerConversion = inner != null && ownerConversions.Count > 0
                                      ? CreateConversion(ownerConversions, inner.Type)
                                      : null;
                steps.Insert(0, new Step(member.Member, ownerConversion));
                current = inner;
            }

            m_steps = steps.ToArray();
            m_subscriptions = new Subscription[m_steps.Length];
            m_root = CreateRoot(current);
            m_resultConversion = outer.Count > 0 ? CreateConversion(outer, body.Type) : null;

            if (m_steps.Length > 0 && m_steps[m_steps.Length - 1].CanWrite)
            {
                m_writeConversion = CreateWriteConversion(lambda.ReturnType, body.Type, out m_canWrite);
            }
        }

        /// <summary>
        /// True when the lambda ends in a field or property access.
        /// </summary>
        public bool IsMemberPath
        {
            get { return m_steps.Length > 0; }
        }

        /// <summary>
        /// True when the last step is a writable field or property.
        /// </summary>
        public bool CanWrite
        {
            get { return m_canWrite; }
        }

        /// <summary>
        /// Walks the chain and listens to the objects on it, without reading the last step.
        /// </summary>
        public void Attach()
        {
            object owner;
            object value;
            Walk(false, out owner, out value);
        }

        /// <summary>
        /// Reads the value of the whole lambda. Returns false when the chain cannot be evaluated:
        /// an object on the way is null, or a getter or conversion throws.
        /// </summary>
        public bool TryRead(out object value)
        {
            object owner;
            return Walk(true, out owner, out value);
        }

        /// <summary>
        /// Writes the value into the last step. Returns false when the chain cannot be walked to
        /// the last owner or the last step cannot be written. Exceptions of the setter itself are
        /// passed on to the caller.
        /// </summary>
        public bool TryWrite(object value)
        {
            object owner;
            object unused;
            if (!Walk(false, out owner, out unused))
            {
                return false;
            }

            if (!m_canWrite)
            {
                Trace.TraceWarning("FentaVan binding: '{0}' cannot be written.", m_text);
                return false;
            }

            var converted = value;
            if (m_writeConversion != null)
            {
                try
                {
                    converted = m_writeConversion(value);
                }
                catch (Exception ex) when (!IsCritical(ex))
                {
                    Trace.TraceWarning("FentaVan binding: the value '{0}' cannot be written to '{1}': {2}", value, m_text, ex.Message);
                    return false;
                }
            }

            m_steps[m_steps.Length - 1].SetValue(owner, converted);
            return true;
        }

        /// <summary>
        /// Removes every listener.
        /// </summary>
        public void Dispose()
        {
            if (!m_isDisposed)
            {
                m_isDisposed = true;
                Detach(0);
            }
        }

        private bool Walk(bool readLast, out object lastOwner, out object value)
        {
            lastOwner = null;
            value = null;
            if (m_isDisposed)
            {
                return false;
            }

            // A lambda without member steps has nothing to listen to; it is only evaluated when
            // its value is needed.
            if (m_steps.Length == 0 && !readLast)
            {
                return true;
            }

            object current;
            try
            {
                current = m_root();
            }
            catch (Exception ex) when (!IsCritical(ex))
            {
                Detach(0);
                return Unresolved(ex);
            }

            for (var i = 0; i < m_steps.Length; i++)
            {
                var step = m_steps[i];
                object owner;
                try
                {
                    owner = step.ConvertOwner(current);
                }
                catch (Exception ex) when (!IsCritical(ex))
                {
                    Detach(i);
                    return Unresolved(ex);
                }

                if (owner == null && !step.IsStatic)
                {
                    Detach(i);
                    return false;
                }

                Subscribe(i, owner as INotifyPropertyChanged);

                if (i == m_steps.Length - 1)
                {
                    lastOwner = owner;
                    if (!readLast)
                    {
                        return true;
                    }
                }

                try
                {
                    current = step.GetValue(owner);
                }
                catch (Exception ex) when (!IsCritical(ex))
                {
                    Detach(i + 1);
                    return Unresolved(ex);
                }
            }

            if (!readLast)
            {
                return true;
            }

            try
            {
                value = m_resultConversion != null ? m_resultConversion(current) : current;
            }
            catch (Exception ex) when (!IsCritical(ex))
            {
                return Unresolved(ex);
            }

            return true;
        }

        private bool Unresolved(Exception ex)
        {
            var inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
            Trace.TraceWarning("FentaVan binding: '{0}' cannot be read: {1}", m_text, inner.Message);
            return false;
        }

        private void Subscribe(int index, INotifyPropertyChanged owner)
        {
            var existing = m_subscriptions[index];
            if (existing != null)
            {
                if (ReferenceEquals(existing.Owner, owner))
                {
                    return;
                }

                existing.Remove();
                m_subscriptions[index] = null;
            }

            if (owner != null)
            {
                var subscription = new Subscription(this, index, owner, m_steps[index].Name);
                m_subscriptions[index] = subscription;
                subscription.Add();
            }
        }

        private void Detach(int fromIndex)
        {
            for (var i = fromIndex; i < m_subscriptions.Length; i++)
            {
                if (m_subscriptions[i] != null)
                {
                    m_subscriptions[i].Remove();
                    m_subscriptions[i] = null;
                }
            }
        }

        private void OnOwnerChanged(Subscription subscription)
        {
            // A listener removed while its owner was raising the event may still be called once.
            if (m_isDisposed || m_subscriptions[subscription.Index] != subscription)
            {
                return;
            }

            if (m_changed != null)
            {
                m_changed(subscription.Index == m_steps.Length - 1);
            }
        }

        private static Expression PeelConversions(Expression expression, List<UnaryExpression> conversions)
        {
            while (expression != null
                   && (expression.NodeType == ExpressionType.Convert
                       || expression.NodeType == ExpressionType.ConvertChecked
                       || expression.NodeType == ExpressionType.TypeAs))
            {
                var unary = (UnaryExpression)expression;
                conversions.Add(unary);
                expression = unary.Operand;
            }

            return expression;
        }

        private static Func<object> CreateRoot(Expression root)
        {
            if (root == null)
            {
                // The first step is a static member.
                return () => null;
            }

            var constant = root as ConstantExpression;
            if (constant != null)
            {
                var value = constant.Value;
                return () => value;
            }

            return Expression.Lambda<Func<object>>(Expression.Convert(root, typeof(object))).Compile();
        }

        /// <summary>
        /// Compiles the conversions (outermost first) as a function on a boxed value of
        /// <paramref name="operandType"/>.
        /// </summary>
        private static Func<object, object> CreateConversion(List<UnaryExpression> conversions, Type operandType)
        {
            var parameter = Expression.Parameter(typeof(object), "value");
            Expression body = Expression.Convert(parameter, operandType);
            for (var i = conversions.Count - 1; i >= 0; i--)
            {
                var conversion = conversions[i];
                body = conversion.NodeType == ExpressionType.TypeAs
                       ? (Expression)Expression.TypeAs(body, conversion.Type)
                       : Expression.MakeUnary(conversion.NodeType, body, conversion.Type, conversion.Method);
            }

            body = Expression.Convert(body, typeof(object));
            return Expression.Lambda<Func<object, object>>(body, parameter).Compile();
        }

        /// <summary>
        /// Conversion from the lambda's type back to the type of the last member, for lambdas
        /// such as <c>() =&gt; (double)Item.Value</c> whose member has another type.
        /// </summary>
        private static Func<object, object> CreateWriteConversion(Type valueType, Type memberType, out bool canWrite)
        {
            canWrite = true;
            if (memberType.IsAssignableFrom(valueType))
            {
                return null;
            }

            try
            {
                var parameter = Expression.Parameter(typeof(object), "value");
                var body = Expression.Convert(Expression.Convert(Expression.Convert(parameter, valueType), memberType), typeof(object));
                return Expression.Lambda<Func<object, object>>(body, parameter).Compile();
            }
            catch (InvalidOperationException)
            {
                canWrite = false;
                return null;
            }
        }

        internal static bool IsCritical(Exception ex)
        {
            return ex is OutOfMemoryException || ex is StackOverflowException || ex is AccessViolationException;
        }

        /// <summary>
        /// One field or property step of the chain.
        /// </summary>
        private sealed class Step
        {
            private readonly FieldInfo m_field;
            private readonly MethodInfo m_getter;
            private readonly MethodInfo m_setter;
            private readonly Func<object, object> m_ownerConversion;

            public Step(MemberInfo member, Func<object, object> ownerConversion)
            {
                Name = member.Name;
                m_ownerConversion = ownerConversion;
                m_field = member as FieldInfo;
                if (m_field != null)
                {
                    IsStatic = m_field.IsStatic;
                    CanWrite = !m_field.IsInitOnly && !m_field.IsLiteral;
                    return;
                }

                var property = member as PropertyInfo;
                if (property == null)
                {
                    throw new ArgumentException(string.Format("'{0}' is neither a field nor a property.", member.Name));
                }

                m_getter = property.GetGetMethod(true);
                m_setter = property.GetSetMethod(true);
                var accessor = m_getter ?? m_setter;
                IsStatic = accessor != null && accessor.IsStatic;
                CanWrite = m_setter != null;
            }

            public string Name { get; private set; }

            public bool IsStatic { get; private set; }

            public bool CanWrite { get; private set; }

            public object ConvertOwner(object value)
            {
                return m_ownerConversion != null ? m_ownerConversion(value) : value;
            }

            public object GetValue(object owner)
            {
                if (m_field != null)
                {
                    return m_field.GetValue(owner);
                }

                if (m_getter == null)
                {
                    throw new InvalidOperationException(string.Format("The property '{0}' cannot be read.", Name));
                }

                return m_getter.Invoke(owner, null);
            }

            public void SetValue(object owner, object value)
            {
                try
                {
                    if (m_field != null)
                    {
                        m_field.SetValue(owner, value);
                    }
                    else
                    {
                        m_setter.Invoke(owner, new[] { value });
                    }
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    throw;
                }
            }
        }

        /// <summary>
        /// A PropertyChanged listener on the owner of one step.
        /// </summary>
        private sealed class Subscription
        {
            private readonly MemberPath m_path;
            private readonly string m_name;
            private readonly PropertyChangedEventHandler m_handler;

            public Subscription(MemberPath path, int index, INotifyPropertyChanged owner, string name)
            {
                m_path = path;
                m_name = name;
                Index = index;
                Owner = owner;
                m_handler = OnPropertyChanged;
            }

            public int Index { get; private set; }

            public INotifyPropertyChanged Owner { get; private set; }

            public void Add()
            {
                Owner.PropertyChanged += m_handler;
            }

            public void Remove()
            {
                Owner.PropertyChanged -= m_handler;
            }

            private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
            {
                // An empty name means that every property changed.
                if (string.IsNullOrEmpty(args.PropertyName) || string.Equals(args.PropertyName, m_name, StringComparison.Ordinal))
                {
                    m_path.OnOwnerChanged(this);
                }
            }
        }
    }
}
