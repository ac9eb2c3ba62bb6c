using System;
using System.Collections.Generic;
using System.IO;

namespace HardwareMonitor
{
    /// <summary>
    /// Reads and writes "key=value" lines under "[section]" headers of an INI file in the
    /// program's folder. Section and key names match without regard to case.
    /// </summary>
    public class SetupIni
    {
        /// <summary>
        /// Returns the value, or null when the file, the section or the key is missing.
        /// </summary>
        public string IniReadValue(string section, string key, string fileName)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            if (!File.Exists(path))
                return null;

            string[] lines = File.ReadAllLines(path);
            int insertAt;
            int index = FindKey(lines, section, key, out insertAt);
            if (index < 0)
                return null;

            return lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Replaces the key's line, or adds the key at the end of its section, or adds the section
        /// at the end of the file. Every other line stays as it was.
        /// </summary>
        public void IniWriteValue(string section, string key, string value, string fileName)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
            int insertAt;
            int index = FindKey(lines, section, key, out insertAt);

            if (index >= 0)
                lines[index] = key + "=" + value;
            else if (insertAt >= 0)
                lines.Insert(insertAt, key + "=" + value);
            else
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            File.WriteAllLines(path, lines);
        }

        /// <summary>
        /// Returns the line of the key in the section, or -1. insertAt is the line after the
        /// section's last non-blank line, or -1 when there is no such section.
        /// </summary>
        private static int FindKey(IList<string> lines, string section, string key, out int insertAt)
        {
            bool inSection = false;
            insertAt = -1;

            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                        insertAt = i + 1;
                }
                else if (inSection && line.Length > 0)
                {
                    insertAt = i + 1;
                    int equals = line.IndexOf('=');
                    if (equals > 0 && string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                        return i;
                }
            }
            return -1;
        }
    }
}
