/*
 * Loads and saves the open model and tells whether it has unsaved changes, fetching the needed
 * services from the provider on every call. Load and save run the view controller's commands with
 * the file name held by the load/save service, write any exception to standard error and report
 * success as a bool.
 */
namespace RalroTia.Windows.ViewModels
{
    using FentaVan.Extensions;
    using FentaVan.IO;
    using SellaVia.Common;
    using SellaVia.Data;
    using RalroTia.Contracts;
    using RalroTia.Services;
    using IViewController = RalroTia.Services.IViewController;
    using RalroTia.Windows.ViewModels.Host;
    using System;

    public class LoadSaveDocument : ILoadSaveDocument
    {
        private readonly IServiceProvider m_serviceProvider;

        public LoadSaveDocument(IServiceProvider serviceProvider)
        {
            m_serviceProvider = serviceProvider.ThrowIfNull(nameof(serviceProvider));
        }

        private StructureData Data => m_serviceProvider.GetService<IDataElementService>().Root;

        public bool DataChanged()
        {
            // A change is reported when the root's flag is set or when the XML comparison fails,
            // so a root with a cleared flag but differing content still counts as changed.
            return m_serviceProvider.GetService<IDataElementService>().Root.Changed || !CheckXml();
        }

        public bool LoadFile()
        {
            // The command and file name are fetched outside the try, so a failure there propagates
            // instead of returning false.
            AbstractCommand<string> loadModelCommand = m_serviceProvider.GetService<IViewController>().LoadModelCommand;

            var fileName = m_serviceProvider.GetService<ILoadSaveService>().FileName;

            try
            {
                // A blank or whitespace name skips the load, but the backstage is still closed and
                // the call returns true.
                if (!string.IsNullOrWhiteSpace(fileName))
                {
                    loadModelCommand.Execute(fileName);
                }
                m_serviceProvider.GetService<MainWindowViewModel>().Content.MainMenu.IsBackstageOpen = false;
                return true;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
            return false;
        }

        public bool SaveFile()
        {
            AbstractCommand<string> saveModelCommand = m_serviceProvider.GetService<IViewController>().SaveModelCommand;

            var fileName = m_serviceProvider.GetService<ILoadSaveService>().FileName;

            try
            {
                saveModelCommand.Execute(fileName);
                return true;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
            return false;
        }

        private bool CheckXml()
        {
            StructureData model = m_serviceProvider.GetService<IDataElementService>().Root;
            IXmlCompareService xmlCompareService = m_serviceProvider.GetService<IXmlCompareService>();

            // With no stored XML there is nothing to compare against, so the model counts as
            // matching.
            if (string.IsNullOrEmpty(xmlCompareService.Xml))
            {
                return true;
            }

            // A root that does not provide XML is treated as not matching, which makes DataChanged
            // report a change.
            return model is IXmlProvider && xmlCompareService.Check((IXmlProvider)model);
        }
    }
}
