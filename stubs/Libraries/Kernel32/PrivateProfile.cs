// Stand-in for the Windows profile functions of kernel32 (GetPrivateProfileString and
// WritePrivateProfileString), which Mono has no library for. JalvirixIni calls these when the
// kernel32 import is missing. They read and write the INI file themselves, with the Windows
// rules: sections and keys without case, '\' as a folder separator, a null key or section to
// list the names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Kernel32
{
    public static class PrivateProfile
    {
        /// <summary>
        /// Copies the value of key in section (or def when there is none) into retVal, cut to
        /// size - 1 characters, and returns the number of characters copied.
        /// </summary>
        public static int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath)
        {
            string value = FindValue(ReadLines(filePath), section, key) ?? (def ?? "");
            if (size <= 0)
            {
                return 0;
            }
            if (value.Length > size - 1)
            {
                value = value.Substring(0, size - 1);
            }
            retVal.Length = 0;
            retVal.Append(value);
            return value.Length;
        }

        /// <summary>
        /// With no key (null), lists the keys of section; with no section (null), lists the
        /// sections. The names go into result each ended by a 0 byte, with one more 0 at the end.
        /// Returns the bytes written without the last 0, or size - 2 when the list was cut.
        /// </summary>
        public static int GetPrivateProfileNames(string section, string def, byte[] result, int size, string filePath)
        {
            List<string> lines = ReadLines(filePath);
            List<string> names = section == null ? SectionNames(lines) : KeyNames(lines, section);
            if (names.Count == 0 && !string.IsNullOrEmpty(def))
            {
                names.Add(def);
            }

            var bytes = new List<byte>();
            foreach (string name in names)
            {
                bytes.AddRange(Encoding.UTF8.GetBytes(name));
                bytes.Add(0);
            }

            if (size < 2)
            {
                return 0;
            }
            if (bytes.Count + 1 > size)
            {
                // Cut to the buffer, ending in two 0 bytes as Windows does.
                bytes.RemoveRange(size - 2, bytes.Count - (size - 2));
                bytes.Add(0);
                bytes.CopyTo(0, result, 0, bytes.Count);
                result[size - 1] = 0;
                return size - 2;
            }
            bytes.CopyTo(0, result, 0, bytes.Count);
            result[bytes.Count] = 0;
            return bytes.Count;
        }

        /// <summary>
        /// Sets key in section to val, adding the section or the key when missing. A null val
        /// deletes the key and a null key deletes the whole section. Returns 1, or 0 when the file
        /// can't be written.
        /// </summary>
        public static long WritePrivateProfileString(string section, string key, string val, string filePath)
        {
            if (section == null)
            {
                return 0;
            }
            List<string> lines = ReadLines(filePath);
            int start = FindSection(lines, section);
            if (start < 0)
            {
                if (key == null || val == null)
                {
                    return 1;
                }
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + val);
            }
            else
            {
                int end = SectionEnd(lines, start);
                if (key == null)
                {
                    lines.RemoveRange(start, end - start);
                }
                else
                {
                    int keyLine = FindKey(lines, start, end, key);
                    if (val == null)
                    {
                        if (keyLine >= 0)
                        {
                            lines.RemoveAt(keyLine);
                        }
                    }
                    else if (keyLine >= 0)
                    {
                        lines[keyLine] = key + "=" + val;
                    }
                    else
                    {
                        // After the section's last entry, before any blank lines that end it.
                        int insertAt = end;
                        while (insertAt > start + 1 && lines[insertAt - 1].Trim().Length == 0)
                        {
                            insertAt--;
                        }
                        lines.Insert(insertAt, key + "=" + val);
                    }
                }
            }

            try
            {
                string path = LocalPath(filePath);
                string folder = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                File.WriteAllLines(path, lines.ToArray(), Encoding.Default);
                return 1;
            }
            catch (IOException)
            {
                return 0;
            }
            catch (UnauthorizedAccessException)
            {
                return 0;
            }
        }

        private static string LocalPath(string filePath)
        {
            return Path.DirectorySeparatorChar == '\\' ? filePath : filePath.Replace('\\', Path.DirectorySeparatorChar);
        }

        private static List<string> ReadLines(string filePath)
        {
            string path = LocalPath(filePath ?? "");
            if (!File.Exists(path))
            {
                return new List<string>();
            }
            return new List<string>(File.ReadAllLines(path, Encoding.Default));
        }

        private static bool IsSectionLine(string line, out string name)
        {
            string t = line.Trim();
            if (t.StartsWith("[") && t.IndexOf(']') > 0)
            {
                name = t.Substring(1, t.IndexOf(']') - 1).Trim();
                return true;
            }
            name = null;
            return false;
        }

        private static int FindSection(List<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                string name;
                if (IsSectionLine(lines[i], out name) && string.Equals(name, section.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The line after the section's last line: the next section header or the end.
        /// </summary>
        private static int SectionEnd(List<string> lines, int start)
        {
            string name;
            int i = start + 1;
            while (i < lines.Count && !IsSectionLine(lines[i], out name))
            {
                i++;
            }
            return i;
        }

        private static bool IsKeyLine(string line, out string key, out string value)
        {
            key = null;
            value = null;
            string t = line.Trim();
            if (t.Length == 0 || t.StartsWith(";"))
            {
                return false;
            }
            int eq = t.IndexOf('=');
            if (eq < 0)
            {
                key = t;
                value = "";
                return true;
            }
            key = t.Substring(0, eq).Trim();
            value = t.Substring(eq + 1).Trim();
            // One pair of quotes around the whole value is dropped.
            if (value.Length >= 2 && ((value[0] == '"' && value[value.Length - 1] == '"') || (value[0] == '\'' && value[value.Length - 1] == '\'')))
            {
                value = value.Substring(1, value.Length - 2);
            }
            return true;
        }

        private static int FindKey(List<string> lines, int start, int end, string key)
        {
            for (int i = start + 1; i < end; i++)
            {
                string k, v;
                if (IsKeyLine(lines[i], out k, out v) && string.Equals(k, key.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        private static string FindValue(List<string> lines, string section, string key)
        {
            if (section == null || key == null)
            {
                return null;
            }
            int start = FindSection(lines, section);
            if (start < 0)
            {
                return null;
            }
            int keyLine = FindKey(lines, start, SectionEnd(lines, start), key);
            if (keyLine < 0)
            {
                return null;
            }
            string k, v;
            IsKeyLine(lines[keyLine], out k, out v);
            return v;
        }

        private static List<string> SectionNames(List<string> lines)
        {
            var names = new List<string>();
            foreach (string line in lines)
            {
                string name;
                if (IsSectionLine(line, out name))
                {
                    names.Add(name);
                }
            }
            return names;
        }

        private static List<string> KeyNames(List<string> lines, string section)
        {
            var names = new List<string>();
            int start = FindSection(lines, section);
            if (start < 0)
            {
                return names;
            }
            int end = SectionEnd(lines, start);
            for (int i = start + 1; i < end; i++)
            {
                string k, v;
                if (IsKeyLine(lines[i], out k, out v))
                {
                    names.Add(k);
                }
            }
            return names;
        }
    }
}
