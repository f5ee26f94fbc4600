using System;
using System.Linq;

namespace FentaVan.Project
{
    /// <summary>
    /// Builds file dialog filters for project files, e.g. "Project (*.rtp)|*.rtp".
    /// </summary>
    public static class ProjectFileFilter
    {
        /// <summary>
        /// Returns the filter for a description and one or more extensions given with or without
        /// the leading dot.
        /// </summary>
        public static string Create(string description, params string[] extensions)
        {
            if (string.IsNullOrEmpty(description))
            {
                throw new ArgumentException("A description is required.", "description");
            }

            if (extensions == null || extensions.Length == 0)
            {
                throw new ArgumentException("At least one extension is required.", "extensions");
            }

            var patterns = string.Join(";", extensions.Select(e => "*." + e.TrimStart('.')));
            return string.Format("{0} ({1})|{1}", description, patterns);
        }
    }
}
