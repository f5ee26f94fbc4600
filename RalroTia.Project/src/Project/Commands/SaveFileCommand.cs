/*
 * Saves the shared data root to the given path and, once that succeeds, marks it unchanged,
 * refreshes the XML snapshot held by the compare service and records the path as the project's
 * file name. Execute resolves the two services it checks and delegates to SaveFile.
 */
using System;
using SellaVia;
using SellaVia.Data;
using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.Services;

namespace RalroTia.Project.Commands
{
    class SaveFileCommand : AbstractServiceProviderCommand<string>
    {
        public SaveFileCommand()
            : base()
        {
        }

        public override bool CanExecute(string parameter)
        {
            if (this.Services == null)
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

            IDataElementService dataElementService = this.Services.GetService<IDataElementService>();
            if (dataElementService == null)
                throw (new InvalidOperationException());

            IXmlCompareService xmlCompareService = this.Services.GetService<IXmlCompareService>();
            if (xmlCompareService == null)
                throw (new InvalidOperationException());

            this.SaveFile(parameter, dataElementService, xmlCompareService);
        }

        /// <summary>
        /// The three follow-up steps run only if Save returns normally, so a failed save leaves the
        /// change flag, the snapshot and the stored file name as they were.
        /// </summary>
        bool SaveFile(string fileName, IDataElementService dataElementService, IXmlCompareService xmlCompareService)
        {
            try
            {
                StructureData root = dataElementService.Root;
                root.Save(fileName);
                root.Changed = false;

                if (root is IXmlProvider)
                    xmlCompareService.Xml = (root as IXmlProvider).GetXml();

                // Unlike the load path, this always stores the given name, so a project started
                // from a template gets its file name here on its first save.
                this.Services.GetService<IValueProviderService>().FileName = fileName;

                return true;
            }
            catch (Exception ex)
            {
                // A failed save is logged and handed on, so the caller does not take it for saved
                // (the unsaved-changes question then cancels the close).
                Console.Error.WriteLine(ex.Message);
                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }
        }
    }
}
