using System;

namespace SellaVia.Common
{
    /// <summary>
    /// Display name of a plug-in class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class PlugInNameAttribute : Attribute
    {
        /// <summary>
        /// Creates the attribute with the display name of the plug-in.
        /// </summary>
        public PlugInNameAttribute(string name)
        {
            this.Name = name ?? string.Empty;
        }

        /// <summary>
        /// Display name of the plug-in (never null).
        /// </summary>
        public string Name { get; }
    }
}
