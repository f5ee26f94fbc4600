namespace RalroTia.PlugIn
{
   using System;
   using System.Drawing;
   using SellaVia.Common;

    /// <summary>
    /// IPlugInProxy 實作 (PlugInProxy.cs)
    /// </summary>
    internal class PlugInProxy : RalroTia.Contracts.IPlugInProxy
    {
        private string m_id;
        private string m_name;
        private Lazy<IPlugIn> m_plugIn;
        private Image m_image;

        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="id">外掛代碼</param>
        /// <param name="name">外掛名稱</param>
        /// <param name="plugInType">外掛類別</param>
        /// <param name="autoInstance">是否要自動產生實例?</param>
        /// <param name="image">Icon Image</param>
        public PlugInProxy(string id, string name, Type plugInType, bool autoInstance = false, Image image = null)
        {
            m_id = id;
            m_name = name;
            m_image = image;
            // The instance is created only on first access to PlugIn, once per proxy; the type
            // needs a public parameterless constructor.
            m_plugIn = new Lazy<IPlugIn>(() => (IPlugIn)Activator.CreateInstance(plugInType));

            if (autoInstance)
            {
                // Reading PlugIn here forces the Lazy to build the instance now, during
                // configuration loading, instead of on first use.
                Console.WriteLine("PlugIn AutoInstance:\t{0}", this.PlugIn);
            }
        }

        /// <summary>
        /// 代碼
        /// </summary>
        public string Id => m_id;

        /// <summary>
        /// 名稱
        /// </summary>
        public string Name => m_name;

        /// <summary>
        /// 提供真實 PlugIn 物件
        /// </summary>
        public IPlugIn PlugIn => m_plugIn.Value;

        /// <summary>
        /// Icon Image
        /// </summary>
        public Image Image => m_image;
    }
}
