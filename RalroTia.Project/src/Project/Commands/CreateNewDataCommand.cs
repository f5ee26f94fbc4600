/*
 * Starts a new project by loading a region-specific template into the shared data root, and clears
 * the root when no template can be loaded. Execute raises the root's IsCreatingNewPosition flag
 * around the whole attempt, so code run during the load can tell a template from a file the user
 * opened. LoadTemplate first refreshes the template on disk from an embedded resource through
 * CopyTemplateFile, then hands its path to the view controller's load command.
 */
using System;
using System.IO;
using System.Reflection;
using SellaVia;
using SellaVia.Common;
using SellaVia.Data;
using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.Services;
using IViewController = RalroTia.Services.IViewController;

namespace RalroTia.Project.Commands
{
    class CreateNewDataCommand : AbstractServiceProviderCommand<object>
    {
        public CreateNewDataCommand()
            : base()
        {
        }

        /// <summary>
        /// Reports only whether the two services Execute needs can be resolved; it does not check
        /// for a template, because Execute clears the root when none loads.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (this.Services == null)
                return false;

            if (this.Services.GetService<IViewController>() == null)
                return false;

            if (this.Services.GetService<IDataElementService>() == null)
                return false;

            return true;
        }

        public override void Execute(object parameter)
        {
            if (this.Services == null)
                throw (new InvalidOperationException());

            IViewController viewController = this.Services.GetService<IViewController>();
            if (viewController == null)
                throw (new InvalidOperationException());

            IDataElementService dataElementService = this.Services.GetService<IDataElementService>();
            if (dataElementService == null)
                throw (new InvalidOperationException());

            StructureData root = dataElementService.Root;

            // Raised before loading and lowered in the finally block, so the flag is reset even
            // when the template copy or the load throws.
            root.IsCreatingNewPosition = true;
            try
            {
                // A false result covers an unlisted region, a missing file, a load command that
                // refuses the path and a load that threw; each of these ends with the root
                // cleared.
                if (this.LoadTemplate(viewController) == false)
                    root.Clear();
            }
            finally
            {
                root.IsCreatingNewPosition = false;
            }
        }

        /// <summary>
        /// Returns true only when the load command ran without throwing; exceptions from the file
        /// copy are not caught here and pass up through Execute.
        /// </summary>
        bool LoadTemplate(IViewController viewController)
        {
            string filename = string.Empty;

            // A stored region name that is not an ERegion member makes Enum.Parse throw here; a
            // missing setting defaults to UnitedKingdom.
            ERegion region = (ERegion)Enum.Parse(typeof(ERegion), Setting.GetValue("SplashScreen", "Region", ERegion.UnitedKingdom.ToString()));
            // Any region other than these two leaves filename empty, so File.Exists fails below
            // and the method returns false.
            if (region == ERegion.UnitedKingdom)
            {
                string templateFileName = "Template.asfx";

                filename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RalroTia", templateFileName);
                // The resource name is the project namespace joined to the file name, for example
                // "RalroTia.Project.Template.asfx".
                this.CopyTemplateFile("RalroTia.Project." + templateFileName, filename, new DateTime(2018, 8, 3));
            }
            else if (region == ERegion.Australia)
            {
                string templateFileName = "Template.Australia.asfx";

                filename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RalroTia", templateFileName);
                this.CopyTemplateFile("RalroTia.Project." + templateFileName, filename, new DateTime(2021, 2, 16));
            }

            if (File.Exists(filename) == true)
            {
                AbstractCommand<string> loadModelCommand = viewController.LoadModelCommand;
                if (loadModelCommand.CanExecute(filename) == true)
                {
                    try
                    {
                        loadModelCommand.Execute(filename);

                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Only the message is written to standard error; the caller sees nothing
                        // but the false result.
                        Console.Error.WriteLine(ex.Message);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Copies only when the file is missing or was last written before lastWriteTime; the
        /// rewritten file then carries the current time, so later calls skip the copy while the
        /// file stays on disk.
        /// </summary>
        void CopyTemplateFile(string resourceName, string filePath, DateTime lastWriteTime)
        {
            if (File.Exists(filePath) == false || File.GetLastWriteTime(filePath) < lastWriteTime)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();

                string contents = string.Empty;
                // The resource is read whole into a string and written back as text; StreamWriter
                // overwrites an existing file, and the folder under local application data must
                // already exist for it to open the path.
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                using (StreamReader sr = new StreamReader(stream))
                {
                    contents = sr.ReadToEnd();
                }
                using (StreamWriter tw = new StreamWriter(filePath))
                {
                    tw.Write(contents);
                }
            }
        }
    }
}
