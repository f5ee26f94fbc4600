/*
 * Lets the user pick one of the given restoration files in a modal dialog. It returns null when
 * the list is empty or the dialog is not closed with a true result.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;

namespace RalroTia.Windows.Controls.ProjectExplorer.Restoration
{
    public class Restoration
    {
        public FileInfo GetRestorationFileInfo(List<FileInfo> restorationFiles)
        {
            FileInfo result = null;
            if (restorationFiles.Count > 0)
            {
                RestorationDialog restorationDialog = new RestorationDialog(restorationFiles);

                // The entry executable's associated icon is saved into memory and decoded as a WPF
                // BitmapFrame, because Window.Icon takes an ImageSource rather than a
                // System.Drawing icon.
                Icon icon = Icon.ExtractAssociatedIcon(Assembly.GetEntryAssembly().ManifestModule.FullyQualifiedName);

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    icon.Save(memoryStream);
                    // Rewinds the stream so the decoder reads the saved icon data from its start.
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    restorationDialog.Icon = BitmapFrame.Create(memoryStream);
                }

                if (restorationDialog.ShowDialog() == true)
                {
                    result = restorationDialog.RestoreFile;
                }
            }
            return result;
        }
    }
}
