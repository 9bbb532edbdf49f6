// Stand-in for the gateway device: the devices on its field buses, read from a file the run
// gives it (setting BusDevices).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GatewayDevice
{
    /// <summary>
    /// One line per bus device answer: "&lt;prefix&gt; &lt;command&gt; &lt;key&gt; &lt;record&gt;", e.g.
    /// "1FV BUSSCAN * REFR[1]:OU[65]:M/S[MASTER]". The device answers "&lt;prefix&gt;:CMD:&lt;command&gt;..." with
    /// "&lt;prefix&gt;:CMD:&lt;command&gt;:&lt;record&gt;" for each line whose key is * or one of the command's
    /// arguments. A key with commas ("D,1001") matches the arguments by position instead, * matching
    /// any one. A command written "CABUSSCAN=BUSSCAN" is answered under the name after '='.
    /// Lines starting with # are comments.
    /// </summary>
    public class BusDevices
    {
        public class Entry
        {
            public string Prefix;
            public string Command;
            /// <summary>The command name of the answer lines (the command itself unless "X=Y").</summary>
            public string ReplyAs;
            public string Key;
            public string Record;
        }

        public readonly List<Entry> Entries = new List<Entry>();

        public static BusDevices Load(string path)
        {
            var bus = new BusDevices();
            if (string.IsNullOrEmpty(path))
                return bus;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                string[] parts = line.Split(new[] { ' ', '\t' }, 4, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 4)
                    continue;
                string[] command = parts[1].Split('=');
                bus.Entries.Add(new Entry { Prefix = parts[0], Command = command[0], ReplyAs = command[command.Length - 1], Key = parts[2], Record = parts[3] });
            }
            return bus;
        }

        /// <summary>
        /// The longest command of the file for this prefix that the command text starts with,
        /// followed by its end, ',' or ':'. Null when the file has none.
        /// </summary>
        public string FindCommand(string prefix, string commandText)
        {
            return Entries.Where(e => e.Prefix == prefix)
                .Select(e => e.Command).Distinct()
                .Where(c => commandText == c || commandText.StartsWith(c + ",") || commandText.StartsWith(c + ":"))
                .OrderByDescending(c => c.Length)
                .FirstOrDefault();
        }

        public List<string> Records(string prefix, string command, string[] arguments)
        {
            return Entries.Where(e => e.Prefix == prefix && e.Command == command && KeyMatches(e.Key, arguments))
                .Select(e => e.Record).ToList();
        }

        /// <summary>The command name the answer lines carry for this command.</summary>
        public string ReplyName(string prefix, string command)
        {
            Entry entry = Entries.FirstOrDefault(e => e.Prefix == prefix && e.Command == command);
            return entry == null ? command : entry.ReplyAs;
        }

        private static bool KeyMatches(string key, string[] arguments)
        {
            if (key == "*")
                return true;
            if (!key.Contains(","))
                return arguments.Contains(key);
            string[] pattern = key.Split(',');
            if (pattern.Length > arguments.Length)
                return false;
            for (int i = 0; i < pattern.Length; i++)
            {
                if (pattern[i] != "*" && !string.Equals(pattern[i], arguments[i], StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return true;
        }
    }
}
