using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using FentaVan.Extensions;
using SellaVia.Common;
using SellaVia.Data;
using RalroTia.Contracts;
using RalroTia.Project;

namespace RalroTia.Services
{
	/// <summary>
	/// 设计代码服务。
	/// </summary>
	internal class DesignCodeService : IService, IDesignCodeService, IDelayLoadService
	{
		#region 构造函数
		/// <summary>
		/// 初始化 DesignCodeService 类的新实例。
		/// </summary>
		public DesignCodeService()
		{
			this.m_designCodeDictionary = new Dictionary<EDesignCode, IDesignCode>();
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
		/// 获取设计代码。
		/// </summary>
		/// <param name="designCode">设计代码。</param>
		/// <returns></returns>
		public IDesignCode this[EDesignCode designCode]
		{
			get
			{
				IDesignCode result = null;
				// An unknown code gives null rather than throwing.
				this.m_designCodeDictionary.TryGetValue(designCode, out result);
				return result;
			}
		}
		#endregion

		#region 方法
		/// <summary>
		/// 返回循环访问集合的枚举器。
		/// </summary>
		/// <remarks>用于实现 System.Collections.IEnumerable。</remarks>
		/// <returns>
		/// 可用于循环访问集合的 <see cref="System.Collections.IEnumerator"/> 对象。
		/// </returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// 返回循环访问集合的枚举数。
		/// </summary>
		/// <returns>
		/// 元素类型为 <see cref="IDesignCode"/> 的 <see cref="IEnumerator{T}"/>，
		/// 可用于循环访问集合。
		/// </returns>
		public IEnumerator<IDesignCode> GetEnumerator()
		{
			// Enumeration follows the dictionary, so the order is not guaranteed to match the
			// creation list.
			return this.m_designCodeDictionary.Values.GetEnumerator();
		}

		void IDelayLoadService.OnContainerLoadFinished(IServiceProvider container)
		{
			this.m_serviceProvider = container.ThrowIfNull("container");
			// The dictionary is filled only here. Before the container finishes loading, the
			// indexer always returns null, and a second call would throw on duplicate Ids.
			foreach (IDesignCode designCode in this.CreateDesignCodes())
			{
				this.m_designCodeDictionary.Add(designCode.Id, designCode);
			}
		}

		/// <summary>
		/// 创建多个设计代码。
		/// </summary>
		/// <returns></returns>
		private IEnumerable<IDesignCode> CreateDesignCodes()
		{
			// Each Id must be unique, because Dictionary.Add throws on a duplicate key.
			return new List<IDesignCode>
			{
				new DesignCode(EDesignCode.AS3600, "AS 3600 + L&R", 61),
				new DesignCode(EDesignCode.ACI318, "ACI318", 1),
				new DesignCode(EDesignCode.EC2UK, "EC2 + UK", 44)
			};
		}
		#endregion

		#region 字段
		private readonly Dictionary<EDesignCode, IDesignCode> m_designCodeDictionary;
		private IServiceProvider m_serviceProvider;
		#endregion
	}

	/// <summary>
	/// 设计代码服务工厂。
	/// </summary>
	public class DesignCodeServiceFactory : IServiceFactory
	{
		#region IServiceFactory 成员
		/// <summary>
		/// 创建服务。
		/// </summary>
		/// <returns></returns>
		public IService CreateService()
		{
			return new DesignCodeService();
		}
		#endregion
	}
}
