using System;

namespace SellaVia.Common
{
    /// <summary>
    /// Base of a command with a typed parameter. The untyped <see cref="ICommand"/> members cast
    /// the parameter to <typeparamref name="T"/> and forward to the typed members.
    /// </summary>
    /// <typeparam name="T">Type of the command parameter.</typeparam>
    public abstract class AbstractCommand<T> : ICommand
    {
        /// <summary>
        /// Creates the command.
        /// </summary>
        protected AbstractCommand()
        {
        }

        /// <summary>
        /// Raised by <see cref="fireCanExecuteChanged"/>.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Whether the command can run with the given parameter.
        /// </summary>
        public abstract bool CanExecute(T parameter);

        /// <summary>
        /// Runs the command.
        /// </summary>
        public abstract void Execute(T parameter);

        /// <summary>
        /// A parameter that is not a <typeparamref name="T"/> cannot execute.
        /// </summary>
        bool ICommand.CanExecute(object parameter)
        {
            T value;
            return TryConvert(parameter, out value) && this.CanExecute(value);
        }

        /// <summary>
        /// A parameter that is not a <typeparamref name="T"/> throws <see cref="ArgumentException"/>.
        /// </summary>
        void ICommand.Execute(object parameter)
        {
            T value;
            if (!TryConvert(parameter, out value))
            {
                throw new ArgumentException(string.Format("The command parameter must be of type {0}.", typeof(T).FullName), nameof(parameter));
            }

            this.Execute(value);
        }

        /// <summary>
        /// Raises <see cref="CanExecuteChanged"/>.
        /// </summary>
        protected void fireCanExecuteChanged()
        {
            EventHandler handler = this.CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private static bool TryConvert(object parameter, out T value)
        {
            if (parameter is T)
            {
                value = (T)parameter;
                return true;
            }

            value = default(T);
            // null is accepted for reference types and nullable value types.
            return parameter == null && (object)value == null;
        }
    }
}
