using System;
using System.ComponentModel.Design;
using FentaVan.Extensions;
using SellaVia.Common;
using RalroTia.Contracts;

namespace RalroTia.Services
{
	/// <summary>
	/// 保存Xml对比服务类
	/// </summary>
	internal class XmlCompareService : IService, IXmlCompareService
	{
		#region 构造函数
		/// <summary>
		/// 默认构造函数
		/// </summary>
		public XmlCompareService()
		{
		}
		#endregion

		#region 属性
		/// <summary>
		/// 获取该系统服务的名称。
		/// </summary>
		public string Name
		{
			get { return GetType().FullName; }
		}

		/// <summary>
		/// 获取或设置存储标记的 Xml 字串。
		/// </summary>
		public string Xml
		{
			get { return this.m_xml; }
			set { this.m_xml = value; }
		}
		#endregion

		#region 方法
		/// <summary>
		/// 查核。
		/// </summary>
		/// <param name="xml"></param>
		/// <returns></returns>
		public bool Check(string xml)
		{
			// The comparison ignores case, so XML that differs only in letter case counts as
			// unchanged. Null equals only null.
			return string.Equals(Xml, xml, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// 查核。
		/// </summary>
		/// <param name="provider"></param>
		/// <exception cref="ArgumentNullException"><paramref name="provider"/> 是 null。</exception>
		/// <returns></returns>
		public bool Check(IXmlProvider provider)
		{
			provider.ThrowIfNull("provider");
			// The stored Xml is the reference snapshot. It is never set here, so until a caller
			// assigns it, only a null string matches.
			return this.Check(provider.GetXml());
		}
		#endregion

		#region 字段
		private string m_xml;
		#endregion
	}

	/// <summary>
	/// 查核Xml工厂。
	/// </summary>
	public class XmlCompareServiceFactory : IServiceFactory
	{
		#region IServiceFactory 成员
		/// <summary>
		/// 创建服务。
		/// </summary>
		/// <returns></returns>
		public IService CreateService()
		{
			return new XmlCompareService();
		}
		#endregion
	}
}
