/*
 * Supplies the toolbar with its image sources, taken from the shared ImageSourceProvider instance,
 * and with a parallel array of localized tooltip texts.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using RalroTia.Windows.Controls.ProjectExplorer.Properties;

namespace RalroTia.Windows.Controls.ProjectExplorer
{
    internal class ToolBarViewModel
    {
        public ToolBarViewModel()
        {
        }

        public IList<string> ImageSources
        {
            get
            {
                return ImageSourceProvider.GetInstance().ToolBarImageSources;
            }
        }

        /// <summary>
        /// A new array of eight resource strings is built on each read, in this fixed order.
        /// </summary>
        public string[] ToolTipText { get => new string[] { Resources.NewComponent
                ,Resources.NewPosition
                ,Resources.Edit
                ,Resources.Cut
                ,Resources.Copy
                ,Resources.Paste
                ,Resources.Delete
                ,Resources.Import }; }
    }
}
