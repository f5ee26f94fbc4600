/*
 * Holds one shared instance with two ordered lists of pack URI strings: ten toolbar icons and
 * seven tree view icons. GetInstance creates the instance on first use under a static Mutex, so
 * concurrent first calls still yield a single object. The properties hand out the live lists, and
 * their setters can replace them. Because the instance is shared, such changes are seen by every
 * later caller of GetInstance.
 */
using System.Collections.Generic;
using System.Threading;

namespace RalroTia.Windows.Controls.ProjectExplorer
{
    class ImageSourceProvider
    {
        /// <summary>
        /// Null until the first GetInstance call, and never reset afterwards.
        /// </summary>
        private static ImageSourceProvider locImageSourceProvider = null;
        /// <summary>
        /// An unnamed Mutex, so it only serializes threads within this process around the null
        /// check and creation.
        /// </summary>
        private static Mutex locMutex = new Mutex();
        private IList<string> toolBarImageSources = null;
        private IList<string> treeViewImageSources = null;

        public static ImageSourceProvider GetInstance()
        {
            locMutex.WaitOne();

            try
            {
                if (locImageSourceProvider == null)
                {
                    locImageSourceProvider = new ImageSourceProvider();
                }
            }
            finally
            {
                // Released in finally so a throwing constructor cannot leave the mutex held. A
                // Mutex must be released by the thread that acquired it, which holds here.
                locMutex.ReleaseMutex();
            }

            // Read after the lock is released. Since the field is never set back to null, this
            // returns the instance created under the lock.
            return locImageSourceProvider;
        }

        /// <summary>
        /// Being public, the constructor also allows instances other than the shared one, each
        /// filling its own separate lists.
        /// </summary>
        public ImageSourceProvider()
        {
            toolBarImageSources = new List<string>();
            // Relative pack URIs into this assembly's Images folder. Order matters, as the entries
            // are identified only by position in the list.
            toolBarImageSources.Add("/RalroTia.Windows.Controls.ProjectExplorer;component/Images/NewComponent.ico");
            toolBarImageSources.Add("/RalroTia.Windows.Controls.ProjectExplorer;component/Images/NewPosition.ico");
            toolBarImageSources.Add("/RalroTia.Windows.Controls.ProjectExplorer;component/Images/Delete.ico");
            toolBarImageSources.Add("/RalroTia.Windows.Controls.ProjectExplorer;component/Images/Cut.ico");
            toolBarImageSources.Add("/RalroTia.Windows.Controls.ProjectExplorer;component/Images/Copy.ico");
            toolBarImageSources.Add("/RalroTia.Windows.Controls.ProjectExplorer;component/Images/Insert.ico");
            toolBarImageSources.Add("/RalroTia.Windows.Controls.ProjectExplorer;component/Images/Edit.ico");
            toolBarImageSources.Add("/RalroTia.Windows.Controls.ProjectExplorer;component/Images/LeftArrowShort.png");
            toolBarImageSources.Add("/RalroTia.Windows.Controls.ProjectExplorer;component/Images/RightArrowShort.png");
            toolBarImageSources.Add("/RalroTia.Windows.Controls.ProjectExplorer;component/Images/Import.png");

            treeViewImageSources = new List<string>();
            treeViewImageSources.Add("/RalroTia.Windows.Controls.ProjectExplorer;component/Images/Folder_open.ico");
            treeViewImageSources.Add("/RalroTia.Windows.Controls.ProjectExplorer;component/Images/Project.ico");
            treeViewImageSources.Add("/RalroTia.Windows.Controls.ProjectExplorer;component/Images/Positions.ico");
            treeViewImageSources.Add("/RalroTia.Windows.Controls.ProjectExplorer;component/Images/Component.ico");
            treeViewImageSources.Add("/RalroTia.Windows.Controls.ProjectExplorer;component/Images/Component_Select.ico");
            treeViewImageSources.Add("/RalroTia.Windows.Controls.ProjectExplorer;component/Images/Position.ico");
            treeViewImageSources.Add("/RalroTia.Windows.Controls.ProjectExplorer;component/Images/Position_Select.ico");
        }

        /// <summary>
        /// Returns the stored list itself, not a copy. Items a caller adds or removes show up for
        /// every user of the shared instance.
        /// </summary>
        public IList<string> ToolBarImageSources
        {
            get
            {
                return toolBarImageSources;
            }
            set
            {
                toolBarImageSources = value;
            }
        }

        public IList<string> TreeViewImageSources
        {
            get
            {
                return treeViewImageSources;
            }
            set
            {
                treeViewImageSources = value;
            }
        }
    }
}
