/*
 * Copies a data element through the IDataElementService found in the service provider passed as
 * the command parameter. The command is enabled only when the provider and the service are both
 * present.
 */
using System;
using FentaVan.Extensions;
using SellaVia.Common;
using RalroTia.Services;

namespace RalroTia.Windows.Commands
{
    public class NewPositionCommand : AbstractCommand<IServiceProvider>
    {
        public NewPositionCommand()
        {
            // Every WPF requery notification raises this command's CanExecuteChanged, so bound
            // controls check CanExecute again.
            System.Windows.Input.CommandManager.RequerySuggested += OnRequerySuggested;
        }

        public override bool CanExecute(IServiceProvider parameter)
        {
            return null != parameter &&
                   null != parameter.GetService<IDataElementService>();
        }

        public override void Execute(IServiceProvider parameter)
        {
            parameter.GetService<IDataElementService>().CopyDataElement();
        }

        private void OnRequerySuggested(object sender, EventArgs e)
        {
            fireCanExecuteChanged();
        }
    }
}
