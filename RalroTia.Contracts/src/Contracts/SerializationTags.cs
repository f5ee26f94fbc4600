/*
 * Holds string constants used as serialization tags, each equal to its own field name. Because
 * they are const, the values are compiled into any assembly that uses them, so a changed value
 * takes effect there only after that assembly is rebuilt.
 */
using System;

namespace RalroTia.Contracts
{
    /// <summary>
    /// the class is readonly and has no supporting classes
    /// </summary>
#pragma warning disable CA1716 // Identifiers should not match keywords
    public static class SerializationTags
#pragma warning restore CA1716 // Identifiers should not match keywords
    {
        public const string View2D = "View2D";
        public const string View3D = "View3D";

        [Obsolete]
        public const string ViewResults = "ViewResults";

        public const string ProjektExplorer = "ProjektExplorer";
        public const string Input = "Input";

        public const string InfoValidation = "InfoValidation";
        public const string InfoResults = "InfoResults";
    }
}
