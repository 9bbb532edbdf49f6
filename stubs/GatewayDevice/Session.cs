// Stand-in for the gateway device: one TCP client, the device side of what SelroTor's
// V6CommObject sends (login, INFO?, files by XMODEM, admin mode, console, values, HWTEST, bus
// commands).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using SelroTor.Encrypt;
using SelroTor.XModem;

namespace GatewayDevice
{
    public class Session
    {
        private readonly Device _device;
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly object _writeLock = new object();

        private BigInteger _p, _b, _clientSemikey;
        private bool _loggedIn;
        private string _adminKey;
        private bool _adminMode;

        private static readonly Regex ValueAsk = new Regex(@"^([01][A-Z0-9]{2}):([0-9A-Fa-f]{8})\?$");
        private static readonly Regex ValueSet = new Regex(@"^([01][A-Z0-9]{2}):([0-9A-Fa-f]{8})=(.*)$");
        private static readonly Regex ConsoleFlag = new Regex(@"^([01][A-Z0-9]{2}):(COMMS|DEBUG|SPONS)=(\d+)$");
        private static readonly Regex BusCommand = new Regex(@"^([01][A-Z0-9]{2}):CMD:(.+)$");

        public Session(Device device, TcpClient client)
        {
            _device = device;
            _client = client;
            _client.NoDelay = true;
            _stream = client.GetStream();
        }

        public void Run()
        {
            try
            {
                string line;
                while ((line = ReadLine()) != null)
                {
                    if (line.Length == 0)
                        continue;
                    if (!Handle(line))
                        break;
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            _client.Close();
        }

        /// <summary>Reads one line byte by byte, so nothing of an XMODEM transfer is read ahead.</summary>
        private string ReadLine()
        {
            var bytes = new List<byte>();
            while (true)
            {
                int b = _stream.ReadByte();
                if (b < 0)
                    return bytes.Count > 0 ? Encoding.ASCII.GetString(bytes.ToArray()) : null;
                if (b == '\n')
                    return Encoding.ASCII.GetString(bytes.ToArray()).TrimEnd('\r');
                bytes.Add((byte)b);
            }
        }

        private void Write(string line)
        {
            byte[] data = Encoding.ASCII.GetBytes(line + "\r\n");
            lock (_writeLock)
                _stream.Write(data, 0, data.Length);
        }

        /// <returns>false to close the connection</returns>
        private bool Handle(string line)
        {
            if (line.StartsWith("LOGIN0="))
                return Login0(line.Substring(7));
            if (line.StartsWith("LOGIN2="))
                return Login2(line.Substring(7));
            // Nothing but the login is answered before it.
            if (!_loggedIn)
                return true;

            Match m;
            if (line == "INFO?")
                _device.InfoLines().ForEach(Write);
            else if (line == "APPINFO?")
            {
                foreach (string key in new[] { "APPNAME", "APPLIC", "APPVERSION", "COMPID" })
                    Write("APPINFO:" + key + ":" + _device.Settings[key]);
                Write("INFO:END");
            }
            else if (line == "CFGERRORS?")
                Write("CFGERRORS:" + _device.Settings["CFGERRORS"]);
            else if (line.StartsWith("SENDPROJ,"))
                ReceiveProject(line);
            else if (line.StartsWith("SENDCMPLT,"))
                ReceiveComplete(line);
            else if (line == "SENDCFG")
                ReceiveConfig();
            else if (line.StartsWith("SENDFW,"))
                ReceiveFirmware(line);
            else if (line == "RECVPROJ")
                SendStored("RECVPROJ", _device.ReadStored("project.zip"));
            else if (line == "RECVCFG")
                SendStored("RECVCFG", _device.ReadStored("config.xbl"));
            else if (line == "RECVCMPLT")
            {
                byte[] cfg = _device.ReadStored("config.xbl");
                byte[] proj = _device.ReadStored("project.zip");
                SendStored("RECVCMPLT", cfg == null || proj == null ? null : cfg.Concat(proj).ToArray());
            }
            else if (line == "KEY?")
            {
                _adminKey = new Random().Next(0x10000000, int.MaxValue).ToString("X8");
                Write("KEY=" + _adminKey);
            }
            else if (line.StartsWith("PWD=") && _adminKey != null)
            {
                _adminMode = line.Substring(4) == _device.Settings["AdminPassword"];
                // The key stays good for another try until the password is right.
                if (_adminMode)
                    _adminKey = null;
                Write(_adminMode ? "PWD:OK" : "PWD:ERR");
            }
            else if (line == "PWDKEEPALIVE")
                Write(_adminMode ? "PWDKEEPALIVE:OK" : "PWDKEEPALIVE:ERR");
            else if (line == "PWDOFF")
            {
                _adminMode = false;
                Write("PWDOFF:OK");
            }
            else if (line == "HWTEST?")
                Write("HWTEST:" + _device.Settings["HwTests"]);
            else if (line == "HWTEST:START")
            {
                foreach (string test in _device.Settings["HwTests"].Split(';').Where(t => t.Length > 0))
                    HwTest(test);
            }
            else if ((m = Regex.Match(line, @"^HWTEST:([A-Z0-9]+):START$")).Success)
                HwTest(m.Groups[1].Value);
            else if (line.ToUpper() == "RESET!")
            {
                Write("INFO:STATUS:STARTING");
                return false;
            }
            else if ((m = ValueAsk.Match(line)).Success)
                Write(m.Groups[1].Value + ":" + m.Groups[2].Value.ToUpper() + "=" + GetValue(m.Groups[1].Value, m.Groups[2].Value));
            else if ((m = ValueSet.Match(line)).Success)
            {
                string value = m.Groups[3].Value.Split(';', ',')[0];
                string key = m.Groups[1].Value + ":" + m.Groups[2].Value.ToUpper();
                lock (_device.Sync)
                    _device.Values[key] = value;
                Write(key + "=" + value);
            }
            else if ((m = ConsoleFlag.Match(line)).Success)
            {
                Write(line);
                // A subscription is answered with the values the side holds.
                if (m.Groups[2].Value == "SPONS" && m.Groups[3].Value == "1")
                {
                    List<KeyValuePair<string, string>> values;
                    lock (_device.Sync)
                        values = _device.Values.Where(v => v.Key.StartsWith(m.Groups[1].Value + ":")).ToList();
                    foreach (var v in values)
                        Write(v.Key + "=" + v.Value);
                }
            }
            else if ((m = BusCommand.Match(line)).Success)
                Bus(m.Groups[1].Value, m.Groups[2].Value);
            else
                Write("ERROR:UNKNOWN COMMAND:" + line);
            return true;
        }

        private string GetValue(string prefix, string id)
        {
            string value;
            lock (_device.Sync)
                return _device.Values.TryGetValue(prefix + ":" + id.ToUpper(), out value) ? value : "0";
        }

        #region Login

        private static BigInteger FromBase64(string text)
        {
            byte[] bytes = Convert.FromBase64String(text);
            Array.Reverse(bytes);
            return new BigInteger(bytes.Concat(new byte[] { 0 }).ToArray());
        }

        private static string ToBase64(BigInteger value)
        {
            byte[] bytes = value.ToByteArray();
            Array.Reverse(bytes);
            return Convert.ToBase64String(bytes);
        }

        /// <summary>LOGIN0=admin;g;p;B: answers LOGIN1 with A = g^b mod p.</summary>
        private bool Login0(string text)
        {
            string[] parts = text.Split(';');
            if (parts.Length != 4 || parts[0] != "admin")
            {
                Write("Client disconnected");
                return false;
            }
            BigInteger g = FromBase64(parts[1]);
            _p = FromBase64(parts[2]);
            _clientSemikey = FromBase64(parts[3]);
            string a = ToBase64(DiffieHellman.getDHSemikey(g, _p, ref _b));
            Write("LOGIN1=" + a);
            return true;
        }

        /// <summary>
        /// LOGIN2: the session parameters, XXTEA-CBC with the key made of the shared secret and the
        /// password. Only the right password gives them back.
        /// </summary>
        private bool Login2(string text)
        {
            byte[] bytes = DiffieHellman.getCompleteKey(_clientSemikey, _b, _p).ToByteArray();
            Array.Reverse(bytes);
            if (bytes[0] == 0 && bytes[1] >= 0x80)
                bytes = bytes.Skip(1).ToArray();

            SHA1Managed sha = new SHA1Managed();
            byte[] pwdBytes = Encoding.UTF8.GetBytes(_device.Settings["Password"]);
            byte[] pwSha = sha.ComputeHash(pwdBytes, 0, pwdBytes.Length);
            pwSha[0] ^= pwSha[16];
            pwSha[4] ^= pwSha[17];
            pwSha[8] ^= pwSha[18];
            pwSha[12] ^= pwSha[19];
            byte[] keySha = sha.ComputeHash(bytes, 0, bytes.Length);
            keySha[1] ^= keySha[16];
            keySha[5] ^= keySha[17];
            keySha[9] ^= keySha[18];
            keySha[13] ^= keySha[19];
            byte[] key = new byte[16];
            for (int i = 0; i < 16; i++)
                key[i] = (byte)(pwSha[i] ^ keySha[i]);
            byte[] iv = new byte[16];
            Array.Copy(bytes, 0, iv, 0, 16);

            string session = "";
            try
            {
                byte[] data = Convert.FromBase64String(text);
                if (data.Length > 0 && data.Length % 16 == 0)
                    session = Encoding.UTF8.GetString(XxTea.xxtea128DecryptCBC(key, data, iv)).TrimEnd('\0');
            }
            catch (FormatException)
            {
            }
            if (!session.StartsWith("{\"sessionParams\""))
            {
                Write("Client disconnected");
                return false;
            }
            _loggedIn = true;
            Write("LOGIN2:OK");
            return true;
        }

        #endregion

        #region Files

        private static int LastField(string line)
        {
            return int.Parse(line.Substring(line.LastIndexOf(',') + 1));
        }

        /// <summary>Answers READY and receives the file by XMODEM-1K. Null when the transfer failed.</summary>
        private byte[] ReceiveFile(string ready)
        {
            // What is left of the command line (the client ends it with one more newline).
            Thread.Sleep(50);
            while (_stream.DataAvailable)
                _stream.ReadByte();
            Write(ready);
            // Lets the client's line reader step aside before the first 'C'.
            Thread.Sleep(500);
            return new XModem(_stream, null, _client).XModemReceive(true, 0);
        }

        private bool Fits(byte[] data)
        {
            return data.Length <= _device.Settings.GetInt("StoreSize");
        }

        private static bool IsZip(byte[] data)
        {
            return data.Length >= 4 && data[0] == 'P' && data[1] == 'K' && data[2] == 3 && data[3] == 4;
        }

        /// <summary>XBL length: 4 bytes (big endian) N, then N + 4 more bytes.</summary>
        private static int XblLength(byte[] data)
        {
            if (data.Length < 8)
                return -1;
            return ((data[0] << 24) | (data[1] << 16) | (data[2] << 8) | data[3]) + 8;
        }

        private void ReceiveProject(string line)
        {
            int length = LastField(line);
            byte[] data = ReceiveFile("PROJFILE:READY");
            if (data == null)
                return;
            if (data.Length < length || !Fits(data.Take(length).ToArray()) || !IsZip(data))
            {
                Write("PROJFILE:ERR");
                return;
            }
            _device.Store("project.zip", data.Take(length).ToArray());
            Thread.Sleep(200);
            Write("PROJFILE:OK");
        }

        private void ReceiveConfig()
        {
            byte[] data = ReceiveFile("CFGFILE:READY");
            if (data == null)
                return;
            int length = XblLength(data);
            if (length < 8 || data.Length < length || !Fits(data.Take(length).ToArray()))
            {
                Write("CFGFILE:ERR");
                return;
            }
            _device.Store("config.xbl", data.Take(length).ToArray());
            Thread.Sleep(200);
            Write("CFGFILE:OK");
        }

        /// <summary>The complete file is the XBL followed by the project zip of the given length.</summary>
        private void ReceiveComplete(string line)
        {
            int zipLength = LastField(line);
            byte[] data = ReceiveFile("CMPLTFILE:READY");
            if (data == null)
                return;
            int xblLength = XblLength(data);
            if (xblLength < 8 || data.Length < xblLength + zipLength || !Fits(data.Take(xblLength + zipLength).ToArray())
                || !IsZip(data.Skip(xblLength).ToArray()))
            {
                Write("CMPLTFILE:ERR");
                return;
            }
            _device.Store("config.xbl", data.Take(xblLength).ToArray());
            _device.Store("project.zip", data.Skip(xblLength).Take(zipLength).ToArray());
            Thread.Sleep(200);
            Write("CMPLTFILE:OK");
        }

        /// <summary>
        /// Firmware image: a 128-byte header whose CRC-16/CCITT is 0, model name at 16 (32 bytes),
        /// version at 48 (4 bytes, last part first). The device takes the new app name and version
        /// and restarts.
        /// </summary>
        private void ReceiveFirmware(string line)
        {
            int length = LastField(line);
            byte[] data = ReceiveFile("FWFILE:READY");
            if (data == null)
                return;
            if (data.Length < length || length < 128 || Crc16Ccitt(data, 128) != 0 || !Fits(data.Take(length).ToArray()))
            {
                Write("FWFILE:ERR");
                return;
            }
            _device.Store("firmware.bin", data.Take(length).ToArray());
            _device.Settings["APPNAME"] = Encoding.ASCII.GetString(data, 16, 32).Trim('\0');
            _device.Settings["APPVERSION"] = data[51] + "." + data[50] + "." + data[49] + "." + data[48];
            Thread.Sleep(200);
            Write("FWFILE:OK");
            Write("INFO:STATUS:STARTING");
            Thread.Sleep(1000);
            Write("INFO:STATUS:RUNNING");
        }

        private static ushort Crc16Ccitt(byte[] data, int count)
        {
            ushort crc = 0;
            for (int i = 0; i < count; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }

        /// <summary>RECV*: "READY,&lt;n&gt;", the file by XMODEM-1K, then ":OK"; ":INVALID" when nothing is held.</summary>
        private void SendStored(string command, byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                Write(command + ":INVALID");
                return;
            }
            Write(command + ":READY," + data.Length);
            XmodemResult result;
            if (new XModem(_stream, null, _client).XmodemTransmit(data, data.Length, true, out result) < 0)
                return;
            Thread.Sleep(200);
            Write(command + ":OK");
        }

        #endregion

        private void HwTest(string code)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            bool known = _device.Settings["HwTests"].Split(';').Contains(code);
            bool failing = _device.Settings["HwTestsFailing"].Split(';').Contains(code);
            Thread.Sleep(100);
            Write("HWTEST:" + code + "=" + (known && !failing ? "OK" : "ERR") + ";" + watch.ElapsedMilliseconds + " ms");
        }

        /// <summary>
        /// "&lt;prefix&gt;:CMD:&lt;command&gt;[,args]": OK, then the bus devices of the file for this
        /// command (with the progress of a scan), then END for a scan or discover.
        /// </summary>
        private void Bus(string prefix, string text)
        {
            if (prefix == DaliBus.Prefix && _device.Dali.Answer(text, Write))
                return;
            string command = _device.Bus.FindCommand(prefix, text) ?? text.Split(',')[0];
            string[] arguments = text.Substring(command.Length).Split(new[] { ',', ':', ';' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> records = _device.Bus.Records(prefix, command, arguments);
            bool scan = command.Contains("SCAN") && !command.Contains("STOP");
            bool ends = scan || (command.Contains("DISCOVER") && !command.Contains("STOP"));
            string reply = _device.Bus.ReplyName(prefix, command);

            Write(prefix + ":CMD:OK");
            for (int i = 0; i < records.Count; i++)
            {
                Thread.Sleep(50);
                Write(prefix + ":CMD:" + reply + ":" + records[i]);
                if (scan)
                    Write(prefix + ":CMD:" + reply + ":STATUS=" + ((i + 1) * 100 / records.Count).ToString(CultureInfo.InvariantCulture) + "%");
            }
            if (ends)
                Write(prefix + ":CMD:" + reply + ":END");
        }
    }
}
