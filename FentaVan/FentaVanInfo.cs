using System;

namespace FentaVan
{
    /// <summary>
    /// Name and version of the FentaVan framework assembly.
    /// </summary>
    public static class FentaVanInfo
    {
        /// <summary>
        /// Name of the framework.
        /// </summary>
        public const string Name = "FentaVan";

        /// <summary>
        /// Version of the loaded FentaVan assembly.
        /// </summary>
        public static Version Version
        {
            get { return typeof(FentaVanInfo).Assembly.GetName().Version; }
        }
    }
}
