using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace SellaVia.Data
{
    /// <summary>
    /// Names and helpers of the XML layout of project files and tree elements.
    /// </summary>
    /// <remarks>
    /// <code>
    /// &lt;StructureData FormatVersion="1" [Application=".."] [Version=".."]&gt;
    ///   &lt;Project Text=".."&gt;&lt;BP0/&gt;&lt;BP1/&gt;&lt;BP2/&gt;&lt;Adr0/&gt;&lt;Adr1/&gt;&lt;PrNr/&gt;&lt;/Project&gt;
    ///   &lt;Component Type=".." Text=""&gt;                  root component
    ///     &lt;Position Type="Ns.Position, Assembly" Text=".."&gt;&lt;Values&gt;..GetXMLValues()..&lt;/Values&gt;&lt;/Position&gt;
    ///     &lt;Component Type=".." Text=".."&gt; ..children.. &lt;/Component&gt;
    ///   &lt;/Component&gt;
    ///   ..AppendXMLString()..
    /// &lt;/StructureData&gt;
    /// </code>
    /// </remarks>
    internal static class StructureXml
    {
        public const string DocumentElementName = "StructureData";
        public const string ProjectElementName = "Project";
        public const string ComponentElementName = "Component";
        public const string PositionElementName = "Position";
        public const string ElementElementName = "Element";
        public const string ValuesElementName = "Values";
        public const string TypeAttributeName = "Type";
        public const string TextAttributeName = "Text";
        public const string FormatVersionAttributeName = "FormatVersion";
        public const string ApplicationAttributeName = "Application";
        public const string VersionAttributeName = "Version";
        public const int FormatVersion = 1;

        private static readonly object s_lock = new object();
        private static readonly List<Assembly> s_assemblies = new List<Assembly>();
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>(StringComparer.Ordinal);

        /// <summary>
        /// Registers an assembly searched first when element types are resolved.
        /// </summary>
        public static void RegisterAssembly(Assembly assembly)
        {
            if (assembly == null)
            {
                return;
            }

            lock (s_lock)
            {
                if (!s_assemblies.Contains(assembly))
                {
                    s_assemblies.Add(assembly);
                }
            }
        }

        /// <summary>
        /// Name written to the Type attribute: full type name and simple assembly name.
        /// </summary>
        public static string GetTypeName(Type type)
        {
            return type.FullName + ", " + type.Assembly.GetName().Name;
        }

        /// <summary>
        /// Resolves a name written by <see cref="GetTypeName"/>; null when the type is unknown.
        /// </summary>
        public static Type ResolveType(string typeName)
        {
            if (string.IsNullOrWhiteSpace(typeName))
            {
                return null;
            }

            lock (s_lock)
            {
                Type cached;
                if (s_types.TryGetValue(typeName, out cached))
                {
                    return cached;
                }
            }

            string fullName = typeName;
            string assemblyName = null;
            int comma = typeName.IndexOf(',');
            if (comma >= 0)
            {
                fullName = typeName.Substring(0, comma).Trim();
                assemblyName = typeName.Substring(comma + 1).Trim();
            }

            Type type = null;
            List<Assembly> candidates = new List<Assembly>();
            lock (s_lock)
            {
                candidates.AddRange(s_assemblies);
            }

            candidates.Add(typeof(StructureXml).Assembly);
            candidates.AddRange(AppDomain.CurrentDomain.GetAssemblies());
            foreach (Assembly assembly in candidates)
            {
                if (assemblyName != null && !string.Equals(assembly.GetName().Name, assemblyName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                type = assembly.GetType(fullName, false);
                if (type != null)
                {
                    break;
                }
            }

            if (type == null)
            {
                try
                {
                    // Loads the assembly from the application folder when it is not loaded yet.
                    type = Type.GetType(typeName, false);
                }
                catch (Exception ex) when (ex is IOException || ex is BadImageFormatException || ex is ArgumentException || ex is TypeLoadException)
                {
                    type = null;
                }
            }

            if (type != null)
            {
                lock (s_lock)
                {
                    s_types[typeName] = type;
                }
            }

            return type;
        }

        /// <summary>
        /// Creates an instance of <paramref name="type"/> through its parameterless constructor when
        /// it is a concrete <typeparamref name="T"/>; otherwise null.
        /// </summary>
        public static T CreateInstance<T>(Type type) where T : class
        {
            if (type == null || type.IsAbstract || !typeof(T).IsAssignableFrom(type))
            {
                return null;
            }

            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }

            return (T)Activator.CreateInstance(type, true);
        }

        /// <summary>
        /// Creates the tree element described by <paramref name="element"/> (without reading it), or
        /// null when the XML element is no tree element. A position whose type is unknown is created
        /// as clone of <see cref="StructureComponent.SpecificationForNewPosition"/>.
        /// </summary>
        /// <exception cref="InvalidDataException">A position cannot be created.</exception>
        public static StructureElement CreateElement(XmlElement element)
        {
            Type type = ResolveType(element.GetAttribute(TypeAttributeName));
            switch (element.Name)
            {
                case ComponentElementName:
                    return CreateInstance<StructureComponent>(type) ?? new StructureComponent();

                case PositionElementName:
                    StructurePosition position = CreateInstance<StructurePosition>(type);
                    if (position == null && StructureComponent.SpecificationForNewPosition != null)
                    {
                        position = StructureComponent.SpecificationForNewPosition.Clone() as StructurePosition;
                    }

                    if (position == null)
                    {
                        throw new InvalidDataException(string.Format("The position type '{0}' is unknown.", element.GetAttribute(TypeAttributeName)));
                    }

                    return position;

                case ElementElementName:
                    return CreateInstance<StructureElement>(type);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Creates and reads all tree elements below <paramref name="parent"/>; other XML elements
        /// (Values, unknown names) are skipped.
        /// </summary>
        public static List<StructureElement> ReadChildren(XmlElement parent)
        {
            List<StructureElement> children = new List<StructureElement>();
            foreach (XmlNode node in parent.ChildNodes)
            {
                XmlElement childElement = node as XmlElement;
                if (childElement == null || childElement.Name == ValuesElementName)
                {
                    continue;
                }

                StructureElement child = CreateElement(childElement);
                if (child != null)
                {
                    child.ReadXml(childElement);
                    children.Add(child);
                }
            }

            return children;
        }

        /// <summary>
        /// Returns the first child element named <paramref name="name"/>, or null.
        /// </summary>
        public static XmlElement GetChildElement(XmlElement parent, string name)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null && element.Name == name)
                {
                    return element;
                }
            }

            return null;
        }

        /// <summary>
        /// Parses a values fragment into a detached Values element.
        /// </summary>
        public static XmlElement CreateValuesElement(string values)
        {
            XmlDocument document = CreateDocument();
            XmlElement element = document.CreateElement(ValuesElementName);
            document.AppendChild(element);
            AppendFragment(element, values);
            return element;
        }

        /// <summary>
        /// Parses the XML fragment <paramref name="xml"/> (any number of elements) and appends its
        /// nodes to <paramref name="parent"/>. Whitespace between elements is dropped, so the
        /// result is the same as after reading the saved file.
        /// </summary>
        /// <exception cref="XmlException">The fragment is not well-formed.</exception>
        public static void AppendFragment(XmlNode parent, string xml)
        {
            XmlDocument document = parent as XmlDocument ?? parent.OwnerDocument;
            XmlReaderSettings settings = new XmlReaderSettings
            {
                ConformanceLevel = ConformanceLevel.Fragment,
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null,
                IgnoreWhitespace = true
            };
            using (StringReader stringReader = new StringReader(xml))
            using (XmlReader reader = XmlReader.Create(stringReader, settings))
            {
                reader.MoveToContent();
                while (!reader.EOF)
                {
                    XmlNode node = document.ReadNode(reader);
                    if (node == null)
                    {
                        break;
                    }

                    parent.AppendChild(node);
                    reader.MoveToContent();
                }
            }
        }

        /// <summary>
        /// Creates an empty document that does not keep whitespace-only text.
        /// </summary>
        public static XmlDocument CreateDocument()
        {
            XmlDocument document = new XmlDocument();
            document.PreserveWhitespace = false;
            document.XmlResolver = null;
            return document;
        }

        /// <summary>
        /// Loads an XML file without DTD processing.
        /// </summary>
        /// <exception cref="InvalidDataException">The file is no well-formed XML.</exception>
        public static XmlDocument LoadFile(string fileName)
        {
            XmlDocument document = CreateDocument();
            XmlReaderSettings settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null,
                IgnoreWhitespace = true
            };
            try
            {
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (XmlReader reader = XmlReader.Create(stream, settings))
                {
                    document.Load(reader);
                }
            }
            catch (XmlException ex)
            {
                throw new InvalidDataException(string.Format("The file '{0}' is not a project file: {1}", fileName, ex.Message), ex);
            }

            return document;
        }

        /// <summary>
        /// Serializes the document indented, with or without XML declaration.
        /// </summary>
        public static string ToXmlString(XmlDocument document, bool omitXmlDeclaration)
        {
            StringBuilder builder = new StringBuilder();
            using (StringWriter writer = new StringWriter(builder))
            using (XmlWriter xmlWriter = XmlWriter.Create(writer, CreateWriterSettings(omitXmlDeclaration)))
            {
                document.Save(xmlWriter);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Serializes the document as UTF-8 (without byte order mark) with XML declaration.
        /// </summary>
        public static byte[] ToUtf8Bytes(XmlDocument document)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlWriterSettings settings = CreateWriterSettings(false);
                settings.Encoding = new UTF8Encoding(false);
                using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
                {
                    document.Save(xmlWriter);
                }

                return stream.ToArray();
            }
        }

        private static XmlWriterSettings CreateWriterSettings(bool omitXmlDeclaration)
        {
            return new XmlWriterSettings
            {
                Indent = true,
                IndentChars = "  ",
                OmitXmlDeclaration = omitXmlDeclaration
            };
        }
    }
}
