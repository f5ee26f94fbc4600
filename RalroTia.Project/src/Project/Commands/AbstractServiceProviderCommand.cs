/*
 * Declares a generic command base that leaves CanExecute and Execute abstract and adds a settable
 * IServiceProvider that subclasses can resolve services from.
 */
using System;
using SellaVia.Common;

namespace RalroTia.Project.Commands
{
    public abstract class AbstractServiceProviderCommand<T> : AbstractCommand<T>
    {
        #region public members

        public abstract override bool CanExecute(T parameter);

        public abstract override void Execute(T parameter);

        public AbstractServiceProviderCommand()
        {
        }

        public IServiceProvider Services
        {
            get; set;
        }

        #endregion public members
    }
}
