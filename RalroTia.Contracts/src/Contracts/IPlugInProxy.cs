/*
 * Wraps a plug-in with its id, name and image.
 */
using System.Drawing;
using SellaVia.Common;

namespace RalroTia.Contracts
{
	public interface IPlugInProxy
	{
		IPlugIn PlugIn { get; }

		string Id { get; }

		string Name { get; }

		Image Image { get; }
	}
}
