// Stand-in for the gateway device: the DALI units on its channels (A, B), which the DALI discovery
// dialog scans, addresses, reads, writes and winks. Loaded from the bus device file, kept while
// the device runs: an address or configuration set by the program shows in the next scan or read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace GatewayDevice
{
    /// <summary>
    /// File lines (prefix 1DL): "&lt;ch&gt;:BUSSCAN * SA[03];T[06];RA[00EA47]" is a unit on channel ch
    /// (SA[FF]: no short address yet); "&lt;ch&gt;:GETCFG SA[03] P:...;G:...;S:..." its parameters,
    /// groups and scenes, and "&lt;ch&gt;:GETCFG SA[03] LB[00],LS![FE]" its ballast and lamp state.
    /// </summary>
    public class DaliBus
    {
        public const string Prefix = "1DL";

        public class Unit
        {
            public string Channel;
            public int ShortAddress = 0xFF;
            public int Type;
            public int RandomAddress;
            public string Config = "P:MIN=1,MAX=100,PON=100,SF=100,FT=0,FR=7;G:;S:0=FF,1=FF,2=FF,3=FF,4=FF,5=FF,6=FF,7=FF,8=FF,9=FF,10=FF,11=FF,12=FF,13=FF,14=FF,15=FF";
            public string Status = "LB,LS";
        }

        private static readonly Regex Field = new Regex(@"^([A-Z!]+)\[([0-9A-Fa-f]+)\]$");
        private readonly List<Unit> _units = new List<Unit>();

        public DaliBus(BusDevices file)
        {
            foreach (BusDevices.Entry entry in file.Entries.Where(e => e.Prefix == Prefix && e.Command.EndsWith(":BUSSCAN")))
            {
                Dictionary<string, int> fields = Fields(entry.Record);
                _units.Add(new Unit
                {
                    Channel = entry.Command.Split(':')[0],
                    ShortAddress = fields.ContainsKey("SA") ? fields["SA"] : 0xFF,
                    Type = fields.ContainsKey("T") ? fields["T"] : 0,
                    RandomAddress = fields.ContainsKey("RA") ? fields["RA"] : 0,
                });
            }
            foreach (BusDevices.Entry entry in file.Entries.Where(e => e.Prefix == Prefix && e.Command.EndsWith(":GETCFG")))
            {
                Unit unit = Find(entry.Command.Split(':')[0], Fields(entry.Key));
                if (unit == null)
                    continue;
                if (entry.Record.StartsWith("LB") || entry.Record.StartsWith("LS"))
                    unit.Status = entry.Record;
                else
                    unit.Config = entry.Record;
            }
        }

        /// <summary>
        /// Answers "1DL:CMD:&lt;ch&gt;:&lt;command&gt;[:&lt;fields&gt;]"; false when the text is no DALI
        /// channel command (it then goes to the generic bus answer).
        /// </summary>
        public bool Answer(string text, Action<string> write)
        {
            string[] parts = text.Split(new[] { ':' }, 3);
            if (parts.Length < 2 || parts[0].Length != 1 || parts[0][0] < 'A' || parts[0][0] > 'Z')
                return false;
            string channel = parts[0];
            string command = parts[1];
            string arguments = parts.Length > 2 ? parts[2] : "";
            string reply = Prefix + ":CMD:" + channel + ":" + command + ":";
            Dictionary<string, int> fields = Fields(arguments.Split(';')[0]);
            if (arguments.Contains("NEWSA["))
                fields["NEWSA"] = Fields(arguments.Split(';').First(f => f.StartsWith("NEWSA[")))["NEWSA"];

            lock (_units)
            {
                Unit unit = Find(channel, fields);
                switch (command)
                {
                    case "BUSSCAN":
                        write(Prefix + ":CMD:OK");
                        foreach (Unit u in _units.Where(x => x.Channel == channel).OrderBy(x => x.ShortAddress))
                        {
                            System.Threading.Thread.Sleep(50);
                            write(reply + ScanRecord(u));
                        }
                        write(reply + "END");
                        return true;
                    case "STOPBUSSCAN":
                        write(Prefix + ":CMD:OK");
                        return true;
                    case "SETSA":
                        int newAddress = fields.ContainsKey("NEWSA") ? fields["NEWSA"] : -1;
                        if (unit == null || newAddress < 0 || newAddress > 63
                            || _units.Any(x => x != unit && x.Channel == channel && x.ShortAddress == newAddress))
                        {
                            write(Prefix + ":CMD:ERR");
                            return true;
                        }
                        unit.ShortAddress = newAddress;
                        write(Prefix + ":CMD:OK");
                        write(reply + "OK");
                        return true;
                    case "GETCFG":
                        if (unit == null)
                        {
                            write(Prefix + ":CMD:ERR");
                            return true;
                        }
                        write(Prefix + ":CMD:OK");
                        string asked = arguments.Substring(arguments.IndexOf(';') + 1);
                        if (asked == "T")
                            write(reply + Address(unit) + ";T[" + unit.Type.ToString("X2") + "]");
                        else if (asked.StartsWith("LB") || asked.StartsWith("LS"))
                            write(reply + Address(unit) + ";" + unit.Status);
                        else
                            write(reply + Address(unit) + ";" + unit.Config);
                        return true;
                    case "SETCFG":
                        if (unit == null || !arguments.Contains(";"))
                        {
                            write(Prefix + ":CMD:ERR");
                            return true;
                        }
                        unit.Config = arguments.Substring(arguments.IndexOf(';') + 1);
                        write(Prefix + ":CMD:OK");
                        write(reply + "OK");
                        return true;
                    case "WINK":
                        write(Prefix + ":CMD:OK");
                        System.Threading.Thread.Sleep(200);
                        write(reply + (unit == null ? "ERR" : "OK"));
                        return true;
                    default:
                        write(Prefix + ":CMD:ERR");
                        return true;
                }
            }
        }

        private static string Address(Unit unit)
        {
            return "SA[" + unit.ShortAddress.ToString("X2") + "]";
        }

        private static string ScanRecord(Unit unit)
        {
            return Address(unit) + ";T[" + unit.Type.ToString("X2") + "];RA[" + unit.RandomAddress.ToString("X6") + "]";
        }

        /// <summary>The unit addressed by SA[..] (short address) or RA[..] (random address).</summary>
        private Unit Find(string channel, Dictionary<string, int> fields)
        {
            if (fields.ContainsKey("SA"))
                return _units.FirstOrDefault(x => x.Channel == channel && x.ShortAddress == fields["SA"] && x.ShortAddress != 0xFF);
            if (fields.ContainsKey("RA"))
                return _units.FirstOrDefault(x => x.Channel == channel && x.RandomAddress == fields["RA"]);
            return null;
        }

        /// <summary>"SA[03];T[06];RA[00EA47]" as hex numbers by name.</summary>
        private static Dictionary<string, int> Fields(string text)
        {
            var fields = new Dictionary<string, int>();
            foreach (string part in text.Split(';'))
            {
                Match m = Field.Match(part.Trim());
                if (m.Success)
                    fields[m.Groups[1].Value] = int.Parse(m.Groups[2].Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return fields;
        }
    }
}
