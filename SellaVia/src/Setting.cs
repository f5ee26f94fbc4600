/*
 * Keeps user settings as text in a case-insensitive map of sections to keys to values, mirrored in
 * an XML file under the local application data folder. Both GetValue and SetValue take one lock
 * and first reload the file if its last write time has changed, so values written by another
 * process are picked up. SetValue changes the map and then rewrites the whole file, sorted. Read
 * and write errors are only traced, so callers never see a failure from the file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;

namespace SellaVia
{
    /// <summary>
    /// Persisted user settings, addressed by section and key like an INI file. The values are kept
    /// as texts in %LOCALAPPDATA%\RalroTia\Settings.xml; every <see cref="SetValue"/> writes the
    /// file at once.
    /// </summary>
    public static class Setting
    {
        private const string FolderName = "RalroTia";
        private const string SettingsFileName = "Settings.xml";
        private const string RootElementName = "Settings";
        private const string SectionElementName = "Section";
        private const string EntryElementName = "Entry";
        private const string NameAttributeName = "name";
        private const string KeyAttributeName = "key";
        private const string ValueAttributeName = "value";

        /// <summary>
        /// Guards s_sections and s_fileWriteTimeUtc; every read or change of either happens inside
        /// this lock.
        /// </summary>
        private static readonly object s_lock = new object();
        /// <summary>
        /// Section name to key to text; both levels ignore case. RefreshFromFile replaces the whole
        /// map rather than merging into it.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> s_sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Last write time of the file as last read or written here, or null before either has
        /// happened; RefreshFromFile skips the reload when the file still has this time.
        /// </summary>
        private static DateTime? s_fileWriteTimeUtc;

        /// <summary>
        /// Full path of the settings file.
        /// </summary>
        internal static string FilePath
        {
            // Computed on every call, so the folder is never cached.
            get
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                return Path.Combine(Path.Combine(folder, FolderName), SettingsFileName);
            }
        }

        /// <summary>
        /// Reads the setting <paramref name="key"/> of <paramref name="section"/> converted to the
        /// type of <paramref name="defaultValue"/>. Returns <paramref name="defaultValue"/> when the
        /// setting is missing or its text cannot be converted (numbers invariant, enums by name,
        /// booleans as True/False).
        /// </summary>
        public static T GetValue<T>(string section, string key, T defaultValue)
        {
            // A null section or key cannot be looked up, so the default is returned without
            // touching the file.
            if (section == null || key == null)
            {
                return defaultValue;
            }

            string text;
            lock (s_lock)
            {
                RefreshFromFile();
                Dictionary<string, string> entries;
                if (!s_sections.TryGetValue(section, out entries) || !entries.TryGetValue(key, out text))
                {
                    return defaultValue;
                }
            }

            T value;
            // Only the copied text leaves the lock; the conversion runs outside it.
            if (TextValueConverter.TryConvert(text, out value))
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Stores <paramref name="value"/> (already converted to text by the caller) as setting
        /// <paramref name="key"/> of <paramref name="section"/> and writes the settings file. A null
        /// value removes the setting. When the file cannot be written the value is kept for the
        /// running session only.
        /// </summary>
        /// <exception cref="ArgumentException"><paramref name="section"/> or <paramref name="key"/> is null or empty.</exception>
        public static void SetValue(string section, string key, string value)
        {
            // Checked before taking the lock, so bad arguments throw without reading the file.
            if (string.IsNullOrEmpty(section))
            {
                throw new ArgumentException("The section must not be empty.", nameof(section));
            }

            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("The key must not be empty.", nameof(key));
            }

            lock (s_lock)
            {
                // Re-read first, so settings written by another instance in the meantime are kept.
                RefreshFromFile();

                Dictionary<string, string> entries;
                if (!s_sections.TryGetValue(section, out entries))
                {
                    // Removing a key from a section that does not exist changes nothing, so the
                    // file is not rewritten.
                    if (value == null)
                    {
                        return;
                    }

                    entries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    s_sections.Add(section, entries);
                }

                string oldValue;
                bool exists = entries.TryGetValue(key, out oldValue);
                if (value == null)
                {
                    if (!exists)
                    {
                        return;
                    }

                    entries.Remove(key);
                    // A section left with no keys is dropped, so no empty Section element is
                    // written.
                    if (entries.Count == 0)
                    {
                        s_sections.Remove(section);
                    }
                }
                else
                {
                    // Ordinal comparison: storing "1.5" over "1.5" writes nothing, but "true" over
                    // "True" counts as a change and rewrites the file.
                    if (exists && string.Equals(oldValue, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    entries[key] = value;
                }

                // The whole map is written, including values just reloaded from the file.
                WriteFile();
            }
        }

        /// <summary>
        /// Loads the file when it exists and was written since it was last read. An unreadable file
        /// leaves the values in memory unchanged.
        /// </summary>
        private static void RefreshFromFile()
        {
            string path = FilePath;
            try
            {
                // With no file, the map in memory is kept, so values from a failed write still
                // serve this session.
                if (!File.Exists(path))
                {
                    return;
                }

                DateTime writeTime = File.GetLastWriteTimeUtc(path);
                if (s_fileWriteTimeUtc.HasValue && s_fileWriteTimeUtc.Value == writeTime)
                {
                    return;
                }

                // The time is stored before parsing, so a file that fails to parse is not read
                // again until its write time changes; the map stays as it was.
                s_fileWriteTimeUtc = writeTime;
                s_sections = ReadFile(path);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is SecurityException || ex is XmlException)
            {
                Trace.WriteLine(string.Format("SellaVia.Setting: cannot read '{0}': {1}", path, ex.Message));
            }
        }

        private static Dictionary<string, Dictionary<string, string>> ReadFile(string path)
        {
            Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            // DTDs are refused and no resolver is set, so the file cannot pull in external
            // content.
            using (XmlReader reader = XmlReader.Create(path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                document.Load(reader);
            }

            XmlElement root = document.DocumentElement;
            // A wrong root throws XmlException, which RefreshFromFile catches like any unreadable
            // file.
            if (root == null || root.Name != RootElementName)
            {
                throw new XmlException("The file is not a settings file.");
            }

            foreach (XmlNode sectionNode in root.ChildNodes)
            {
                XmlElement sectionElement = sectionNode as XmlElement;
                // Text, comment and whitespace nodes, other elements and sections without a name
                // attribute are skipped.
                if (sectionElement == null || sectionElement.Name != SectionElementName || !sectionElement.HasAttribute(NameAttributeName))
                {
                    continue;
                }

                string sectionName = sectionElement.GetAttribute(NameAttributeName);
                Dictionary<string, string> entries;
                // Repeated sections whose names differ only in case are merged into one map.
                if (!sections.TryGetValue(sectionName, out entries))
                {
                    entries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    sections.Add(sectionName, entries);
                }

                foreach (XmlNode entryNode in sectionElement.ChildNodes)
                {
                    XmlElement entryElement = entryNode as XmlElement;
                    if (entryElement == null || entryElement.Name != EntryElementName || !entryElement.HasAttribute(KeyAttributeName))
                    {
                        continue;
                    }

                    // A repeated key keeps the last value; a missing value attribute is read as an
                    // empty string.
                    entries[entryElement.GetAttribute(KeyAttributeName)] = entryElement.GetAttribute(ValueAttributeName);
                }
            }

            return sections;
        }

        private static void WriteFile()
        {
            string path = FilePath;
            try
            {
                // Creates the folder on first write; nothing happens if it already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(path));

                // UTF-8 without byte order mark, indented.
                XmlWriterSettings settings = new XmlWriterSettings
                {
                    Indent = true,
                    Encoding = new UTF8Encoding(false)
                };
                using (XmlWriter writer = XmlWriter.Create(path, settings))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement(RootElementName);
                    // Sorting without regard to case gives the same file for the same settings,
                    // whatever order they were added in.
                    foreach (KeyValuePair<string, Dictionary<string, string>> section in s_sections.OrderBy(s => s.Key, StringComparer.OrdinalIgnoreCase))
                    {
                        writer.WriteStartElement(SectionElementName);
                        writer.WriteAttributeString(NameAttributeName, section.Key);
                        foreach (KeyValuePair<string, string> entry in section.Value.OrderBy(e => e.Key, StringComparer.OrdinalIgnoreCase))
                        {
                            writer.WriteStartElement(EntryElementName);
                            writer.WriteAttributeString(KeyAttributeName, entry.Key);
                            writer.WriteAttributeString(ValueAttributeName, entry.Value);
                            writer.WriteEndElement();
                        }

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }

                // Recording our own write time keeps the next RefreshFromFile from reloading the
                // file just written.
                s_fileWriteTimeUtc = File.GetLastWriteTimeUtc(path);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is SecurityException || ex is ArgumentException || ex is NotSupportedException)
            {
                // On failure the change stays in memory for this session only; no exception
                // reaches the caller.
                Trace.WriteLine(string.Format("SellaVia.Setting: cannot write '{0}': {1}", path, ex.Message));
            }
        }
    }
}
