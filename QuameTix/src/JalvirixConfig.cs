using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace QuameTix
{
    /// <summary>
    /// User settings of the tool (language, window place, last folders...), kept across restarts
    /// in a plain INI-like text file beside the user's data (the recent list and dock layouts):
    /// &lt;ApplicationData&gt;\&lt;ApplicationName&gt;\config.ini. Each value lives under a
    /// section ("SW" for the tool itself) as "Key=Value".
    /// </summary>
    public class JalvirixConfig
    {
        private const string CONFIG_FILE_NAME = "config.ini";

        private readonly string _configPath;
        private readonly object _lock = new object();

        /// <summary>
        /// Section name, then key, then value. Keys and sections compare without case, as in INI
        /// files.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> _sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public JalvirixConfig()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), JalvirixOem.ApplicationName);
            _configPath = Path.Combine(folder, CONFIG_FILE_NAME);
            // The user's data beside the settings (dock layouts) is written there before the settings are, on a first run too.
            Directory.CreateDirectory(folder);
            Load();
        }

        /// <summary>
        /// Returns the stored value of key in section, or defaultValue when the file, the section
        /// or the key is missing.
        /// </summary>
        public string GetConfigParam(string key, string defaultValue, string section)
        {
            lock (_lock)
            {
                Dictionary<string, string> values;
                string value;
                if (_sections.TryGetValue(section, out values) && values.TryGetValue(key, out value))
                {
                    return value;
                }
                return defaultValue;
            }
        }

        /// <summary>
        /// Stores value under key in section and writes the whole file at once, so the value is
        /// there on the next start. Returns false when the file cannot be written.
        /// </summary>
        public bool SaveConfigParam(string key, string value, string section)
        {
            lock (_lock)
            {
                Dictionary<string, string> values;
                if (!_sections.TryGetValue(section, out values))
                {
                    values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    _sections[section] = values;
                }
                // Line breaks would split the entry in two lines of the file.
                values[key] = (value ?? "").Replace("\r", " ").Replace("\n", " ");
                return Save();
            }
        }

        private void Load()
        {
            _sections.Clear();
            if (!File.Exists(_configPath))
            {
                return;
            }
            try
            {
                Dictionary<string, string> current = null;
                foreach (string rawLine in File.ReadAllLines(_configPath, Encoding.UTF8))
                {
                    string line = rawLine.Trim();
                    if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                    {
                        continue;
                    }
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        string name = line.Substring(1, line.Length - 2).Trim();
                        if (!_sections.TryGetValue(name, out current))
                        {
                            current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                            _sections[name] = current;
                        }
                        continue;
                    }
                    int equal = line.IndexOf('=');
                    // Lines before any section or without '=' are not settings.
                    if (current == null || equal <= 0)
                    {
                        continue;
                    }
                    current[line.Substring(0, equal).Trim()] = line.Substring(equal + 1).Trim();
                }
            }
            catch (Exception ex)
            {
                // An unreadable file leaves every setting at its default.
                _sections.Clear();
                JalvirixLog.WriteError("Unable to read the configuration file " + _configPath, ex);
            }
        }

        private bool Save()
        {
            try
            {
                StringBuilder text = new StringBuilder();
                foreach (KeyValuePair<string, Dictionary<string, string>> section in _sections)
                {
                    text.AppendLine("[" + section.Key + "]");
                    foreach (KeyValuePair<string, string> entry in section.Value)
                    {
                        text.AppendLine(entry.Key + "=" + entry.Value);
                    }
                    text.AppendLine();
                }
                Directory.CreateDirectory(Path.GetDirectoryName(_configPath));
                // Written beside and then moved over the old file, so a failed write never leaves
                // half a file behind.
                string tempPath = _configPath + ".tmp";
                File.WriteAllText(tempPath, text.ToString(), Encoding.UTF8);
                if (File.Exists(_configPath))
                {
                    File.Delete(_configPath);
                }
                File.Move(tempPath, _configPath);
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to write the configuration file " + _configPath, ex);
                return false;
            }
        }
    }
}
