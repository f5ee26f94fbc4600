/*
 * Loads a project file into the shared data root while the view and the calculation are held off,
 * then records the loaded state as the unchanged baseline. Execute resolves four services and
 * passes them to LoadFile, which disables both, loads, restores a model if none was set,
 * re-enables and refreshes the view, clears the change flag, snapshots the XML and stores the file
 * name. The root's IsCreatingNewPosition flag, raised by the new-project command, blanks the
 * stored name and keeps the calculation from starting.
 */
using System;
using SellaVia;
using SellaVia.Common;
using SellaVia.Data;
using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.Services;
using IViewController = RalroTia.Services.IViewController;

namespace RalroTia.Project.Commands
{
    class LoadFileCommand : AbstractServiceProviderCommand<string>
    {
        public LoadFileCommand()
            : base()
        {
        }

        /// <summary>
        /// Checks three services; Execute also needs ICalculationService and throws
        /// InvalidOperationException when it cannot be resolved.
        /// </summary>
        public override bool CanExecute(string parameter)
        {
            if (this.Services == null)
                return false;

            if (this.Services.GetService<IViewController>() == null)
                return false;

            if (this.Services.GetService<IDataElementService>() == null)
                return false;

            if (this.Services.GetService<IXmlCompareService>() == null)
                return false;

            return true;
        }

        public override void Execute(string parameter)
        {
            if (this.Services == null)
                throw (new InvalidOperationException());

            IViewController viewController = this.Services.GetService<IViewController>();
            if (viewController == null)
                throw (new InvalidOperationException());

            IDataElementService dataElementService = this.Services.GetService<IDataElementService>();
            if (dataElementService == null)
                throw (new InvalidOperationException());

            ICalculationService calculationService = this.Services.GetService<ICalculationService>();
            if (calculationService == null)
                throw (new InvalidOperationException());

            IXmlCompareService xmlCompareService = this.Services.GetService<IXmlCompareService>();
            if (xmlCompareService == null)
                throw (new InvalidOperationException());

            // The bool from LoadFile is discarded; a failure reaches the caller only as the
            // rethrown exception.
            this.LoadFile(parameter, viewController, dataElementService, calculationService, xmlCompareService);
        }

        bool LoadFile(string fileName, IViewController viewController, IDataElementService dataElementService, ICalculationService calculationService, IXmlCompareService xmlCompareService)
        {
            // The calculation switch and the current model are captured before anything changes,
            // so both the success path and the catch block can put them back.
            bool backupEnabled = calculationService.Enabled;
            IModel backupModel = viewController.Model;
            try
            {
                calculationService.Enabled = false;
                {
                    StructureData root = dataElementService.Root;

                    viewController.Enabled = false;
                    // Clearing the model first lets the check after the load see whether a new
                    // model was assigned during it; if none was, the previous model is restored.
                    viewController.Model = null;

                    // A null or blank name skips the load but still refreshes the view and resets
                    // the change flag, XML snapshot and file name from the current root.
                    if (string.IsNullOrWhiteSpace(fileName) == false)
                        root.Load(fileName);

                    if (viewController.Model == null)
                        viewController.Model = backupModel;

                    viewController.Enabled = true;

                    viewController.Refresh();

                    // Reset after the refresh so that the freshly loaded content counts as
                    // unchanged.
                    root.Changed = false;

                    if (root is IXmlProvider)
                        xmlCompareService.Xml = (root as IXmlProvider).GetXml();

                    // A template loaded for a new design leaves the project without a file name.
                    this.Services.GetService<IValueProviderService>().FileName = root.IsCreatingNewPosition ? string.Empty : fileName;
                }
                calculationService.Enabled = backupEnabled;
                // Restores the captured switch rather than forcing it on: if calculation was off
                // before the load it stays off and Start is not called, and a template load never
                // starts it.
                if (calculationService.Enabled == true && dataElementService.Root.IsCreatingNewPosition == false)
                    calculationService.Start();

                return true;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                // A refused file leaves the project as it was: the previous model is put back and
                // the view and the calculation are enabled again. The caller learns of the refusal
                // (the open keeps the current file name, a new project falls back to a cleared one).
                if (viewController.Model == null)
                    viewController.Model = backupModel;
                viewController.Enabled = true;
                calculationService.Enabled = backupEnabled;
                // A bare throw passes the original exception on with its stack trace intact.
                throw;
            }
        }
    }
}
