using System.Collections.Generic;
using System.Threading;

namespace Ralrotia.PartsList.Class
{
	/// <summary>
	/// provides the image source for the tree view icons
	/// </summary>
	class ImageSourceProvider
	{
		/// <summary>
		/// Static and shared by all instances, although nothing shown here uses it.
		/// </summary>
		static Mutex locMutex = new Mutex();

		private IList<string> treeViewImageSources;

		/// <summary>
		/// init ImageSourceProvider
		/// </summary>
		public ImageSourceProvider()
		{
			// Order matters: folder, component, selected component, position, selected position.
			// Consumers presumably pick images by index.
			treeViewImageSources = new List<string>();

			treeViewImageSources.Add("/Ralrotia.PartsList;component/Images/Folder_open.ico");
			treeViewImageSources.Add("/Ralrotia.PartsList;component/Images/Component.ico");
			treeViewImageSources.Add("/Ralrotia.PartsList;component/Images/Component_Select.ico");
			treeViewImageSources.Add("/Ralrotia.PartsList;component/Images/Position.ico");
			treeViewImageSources.Add("/Ralrotia.PartsList;component/Images/Position_Select.ico");
		}

		/// <summary>
		/// Property of the TreeViewImageSources
		/// </summary>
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
