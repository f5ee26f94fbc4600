using System;

namespace SellaVia.WPF.Controlls
{
    /// <summary>
    /// Command that runs a delegate. Without a predicate it can always execute. SellaVia's name for
    /// FentaVan's command, which does the work.
    /// </summary>
    public class DelegateCommand : FentaVan.WPF.Controls.DelegateCommand
    {
        /// <summary>
        /// Creates a command that can always execute.
        /// </summary>
        public DelegateCommand(Action<object> execute)
            : base(execute)
        {
        }

        /// <summary>
        /// Creates a command whose availability <paramref name="canExecute"/> decides.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="execute"/> is null.</exception>
        public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
            : base(execute, canExecute)
        {
        }
    }
}
