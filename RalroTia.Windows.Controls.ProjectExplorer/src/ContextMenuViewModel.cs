/*
 * Binding source for a context menu. ImageSources passes through the toolbar icon path list of the
 * shared ImageSourceProvider, and ImageText supplies seven localized command labels.
 */
using RalroTia.Windows.Controls.ProjectExplorer.Properties;
using System.Collections.Generic;

namespace RalroTia.Windows.Controls.ProjectExplorer
{
    class ContextMenuViewModel
    {
        #region Construction
        public ContextMenuViewModel()
        {
        }
        #endregion
        #region Binding Properties
        public IList<string> ImageSources
        {
            get
            {
                return ImageSourceProvider.GetInstance().ToolBarImageSources;
            }
        }

        public string[] ImageText
        {
            get
            {
                // A new array is built on every read, so changing one caller's copy affects no
                // other binding.
                return new string[]
                {
                    Resources.NewComponent,
                    Resources.NewPosition,
                    Resources.Edit,
                    Resources.Cut,
                    Resources.Copy,
                    Resources.Paste,
                    Resources.Delete,
                };
            }
        }
        #endregion
    }
}
