using RalroTia.Contracts;
using System.Collections.Generic;
using System.Configuration;

namespace RalroTia.Services
{
    using SellaVia.Common;

    /// <summary>
    ///     簡易 IPlugInService Class 實作 (PlugInservice.cs)
    /// </summary>
    internal class PlugInService : IPlugInService, IService
    {
        private readonly List<IPlugInProxy> m_plugIns;

        /// <summary>
        ///     建構子
        /// </summary>
        public PlugInService()
        {
            // The cast requires the "PlugIns" section to be handled by PlugInConfigHandler, which
            // returns a List<IPlugInProxy>; a missing section leaves the list null.
            m_plugIns = (List<IPlugInProxy>)ConfigurationManager.GetSection("PlugIns");
        }

        /// <summary>
        ///     服務物件名稱（IPlugInService）
        /// </summary>
        public string Name => GetType().FullName;

        /// <summary>
        ///     外掛列表
        /// </summary>
        public List<IPlugInProxy> PlugIns => m_plugIns;
    }
}
