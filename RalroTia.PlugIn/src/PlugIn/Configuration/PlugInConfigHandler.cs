/*
 * Builds the plug-in list from the configuration section. Each child element names a class and an
 * assembly file in the directory of this handler's own assembly. LoadPlugIn loads that file, and
 * each IPlugIn class whose simple name matches is wrapped in a PlugInProxy, with a display name
 * from PlugInNameAttribute and an optional icon from a manifest resource. Create returns the
 * List<IPlugInProxy>. An element that fails is written to Trace and skipped, so the other elements
 * still load.
 */
namespace RalroTia.PlugIn.Configuration
{
    using SellaVia.Common;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Xml;
    using SellaVia;
    using RalroTia.Contracts;

    /// <summary>
    /// Config ConfigurationSectionHandler 實作 (PlugInConfigSectionHandler.cs)
    /// </summary>
    public class PlugInConfigHandler : IConfigurationSectionHandler
    {
        /// <summary>
        /// Running counter for proxy ids, kept on the instance across all elements, so the first
        /// plug-in matched gets "1" and the next gets "2".
        /// </summary>
        private int ID;

        /// <summary>
        /// Constructor
        /// </summary>
        public PlugInConfigHandler()
        {
        }


        /// <summary>
        /// 初始化時, 讀取外掛..
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="configContext"></param>
        /// <param name="section"></param>
        /// <returns></returns>
        public object Create(object parent, object configContext, XmlNode section)
        {
            List<IPlugInProxy> plugInList = new List<IPlugInProxy>();
            foreach (XmlNode node in section.ChildNodes)
            {
                LoadPlugIn(node, plugInList);
            }
            return plugInList;
        }

        private void LoadPlugIn(XmlNode refNode, List<IPlugInProxy> PlugInList)
        {

            string TypeStr = string.Empty;
            string AssemblyStr = null;
            bool IsAutoInstance = false;

            try
            {
                // A comment node's OuterXml starts with "<!--", so commented-out entries add
                // nothing.
                if (refNode.OuterXml.Contains("<!--") || refNode.OuterXml.Contains("--&gt"))
                    return;

                TypeStr = XML.GetAttributes<string>(refNode, "type", "");
                AssemblyStr = XML.GetAttributes<string>(refNode, "assembly", "");
                IsAutoInstance = XML.GetAttributes<bool>(refNode, "AutoInstance", false);

                AssemblyStr = AssemblyStr.Trim();
                // A relative name such as "Foo.dll" becomes "\Foo.dll".
                if (AssemblyStr.IndexOf('\\') != 0)
                {
                    AssemblyStr = @"\" + AssemblyStr;
                }

                // CodeBase is a URI; LocalPath turns it into a file path, and its directory is
                // used as the base for plug-in assemblies.
                var uri = new Uri(typeof(PlugInConfigHandler).Assembly.CodeBase);
                string codeBase = uri.LocalPath;
                FileInfo fileInfo = new FileInfo(codeBase);
                codeBase = fileInfo.DirectoryName;
                if (codeBase[codeBase.Length - 1].ToString() != @"\")
                    codeBase = codeBase + @"\";

                codeBase = codeBase + AssemblyStr;

                // A missing assembly file returns quietly, with no trace entry.
                if (!File.Exists(codeBase))
                    return;

                Assembly asmbl = Assembly.LoadFrom(codeBase);
                foreach (Type type in asmbl.GetTypes())
                {
                    // The name test uses the simple type name, so matching classes in different
                    // namespaces each become a proxy.
                    if (
                        (type.IsClass == true) &&
                         (type.GetInterface(typeof(IPlugIn).Name) != null) == true
                         && (type.Name == TypeStr)
                        )
                    {
                        //取得PlugIn 顯示Plug名稱使用的
                        Object[] obj = type.GetCustomAttributes(typeof(PlugInNameAttribute), false);
                        string PlugInShowName = type.Name;
                        if (obj.Length > 0)
                        {
                            PlugInShowName = ((PlugInNameAttribute)obj[0]).Name;
                        }
                        ID++;
                        // Substring search: TypeStr "Editor" looks for "Editor.ico", which would
                        // also match "MyEditor.ico". The first hit in resource order is used.
                        string ResName = GetResName(asmbl, string.Format("{0}.{1}", TypeStr, "ico"));
                        if (ResName.Length > 0)
                        {
                            Image image = Image.FromStream(asmbl.GetManifestResourceStream(ResName));
                            PlugInList.Add(new PlugInProxy(ID.ToString(), PlugInShowName, type, IsAutoInstance, image));
                        }
                        else
                        {
                            PlugInList.Add(new PlugInProxy(ID.ToString(), PlugInShowName, type, IsAutoInstance, null));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This also catches exceptions from a plug-in's constructor, because PlugInProxy
                // builds the instance right away when AutoInstance is true.
                Trace.WriteLine(string.Format("{0}: {1}", TypeStr, ex.Message), "LoadPlugIn");
            }
        }

        private string GetResName(Assembly asmbl, string SearchIconResString)
        {
            string[] ResNames = asmbl.GetManifestResourceNames();

            for (int i = 0; i <= ResNames.Length - 1; i++)
            {
                if (ResNames[i].IndexOf(SearchIconResString) >= 0)
                {
                    return ResNames[i];
                }
            }
            return string.Empty;
        }
    }
}
