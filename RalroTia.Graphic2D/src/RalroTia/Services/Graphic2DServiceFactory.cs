/*
 * Creates a new Graphic2DService each time the service container asks for one.
 */
using SellaVia.Common;

namespace RalroTia.Services
{
	public class Graphic2DServiceFactory : IServiceFactory
	{

		public IService CreateService()
		{
			return new Graphic2DService();
		}
	}
}
