using System;
using System.Windows.Input;

namespace FentaVan.WPF.Controls
{
    /// <summary>
    /// Command that runs a delegate. Without a predicate it can always run. Its CanExecuteChanged
    /// is CommandManager.RequerySuggested, so WPF asks again after input and focus changes and
    /// buttons bound to it enable and disable themselves without the owner raising anything.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> m_execute;
        private readonly Predicate<object> m_canExecute;

        public DelegateCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            m_execute = execute;
            m_canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Returns the predicate's answer for the parameter, or true when there is no predicate.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return m_canExecute == null || m_canExecute(parameter);
        }

        /// <summary>
        /// Runs the action with the parameter.
        /// </summary>
        public void Execute(object parameter)
        {
            m_execute(parameter);
        }
    }
}
