// Stand-in for the gateway device: the TCP (telnet-like) and UDP (discovery) listeners and what
// the device holds (files, values, bus devices).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GatewayDevice
{
    public class Device : IDisposable
    {
        public DeviceSettings Settings { get; private set; }
        public BusDevices Bus { get; private set; }
        public DaliBus Dali { get; private set; }
        /// <summary>The TCP port really bound (Port=0 picks a free one).</summary>
        public int Port { get; private set; }
        public int UdpPort { get; private set; }

        /// <summary>Signal values by "0XX:0000000A", as last written or 0.</summary>
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        public readonly object Sync = new object();

        private readonly DateTime _started = DateTime.Now;
        private TcpListener _listener;
        private UdpClient _udp;
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private volatile bool _stopping;

        public Device(DeviceSettings settings)
        {
            Settings = settings;
            Bus = BusDevices.Load(settings["BusDevices"]);
            Dali = new DaliBus(Bus);
            Directory.CreateDirectory(settings["DataFolder"]);
        }

        public void Start()
        {
            IPAddress address = IPAddress.Parse(Settings["Address"]);
            _listener = new TcpListener(address, Settings.GetInt("Port"));
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "GatewayDevice.tcp" }.Start();

            if (Settings.GetInt("UdpPort") >= 0)
            {
                _udp = new UdpClient(new IPEndPoint(address, Settings.GetInt("UdpPort")));
                UdpPort = ((IPEndPoint)_udp.Client.LocalEndPoint).Port;
                new Thread(UdpLoop) { IsBackground = true, Name = "GatewayDevice.udp" }.Start();
            }
        }

        private void AcceptLoop()
        {
            while (!_stopping)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                lock (_clients)
                    _clients.Add(client);
                var session = new Session(this, client);
                new Thread(() =>
                {
                    session.Run();
                    lock (_clients)
                        _clients.Remove(client);
                }) { IsBackground = true, Name = "GatewayDevice.session" }.Start();
            }
        }

        /// <summary>Discovery: a datagram "INFO?" is answered with the INFO block in one datagram.</summary>
        private void UdpLoop()
        {
            while (!_stopping)
            {
                try
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] data = _udp.Receive(ref from);
                    if (Encoding.UTF8.GetString(data).Trim() == "INFO?")
                    {
                        byte[] reply = Encoding.ASCII.GetBytes(string.Join("", InfoLines().Select(l => l + "\r\n")));
                        _udp.Send(reply, reply.Length, from);
                    }
                }
                catch (Exception)
                {
                    if (_stopping)
                        return;
                }
            }
        }

        /// <summary>The answer to INFO?, from the settings and what the device holds.</summary>
        public List<string> InfoLines()
        {
            var lines = new List<string>();
            foreach (string key in new[] { "GWNAME", "SN", "APPNAME", "APPLIC", "APPVERSION" })
                lines.Add("INFO:" + key + ":" + Settings[key]);
            string cfg = StoredPath("config.xbl");
            lines.Add("INFO:CFGFILEDATE:" + (File.Exists(cfg) ? File.GetLastWriteTime(cfg).ToString("dd/MM/yyyy HH:mm:ss") : "-"));
            lines.Add("INFO:CFGERRORS:" + Settings["CFGERRORS"]);
            lines.Add("INFO:ETHMAC:" + Settings["ETHMAC"]);
            lines.Add("INFO:NETIP:" + Settings["Address"]);
            foreach (string key in new[] { "NETMASK", "NETGW", "NETDHCP", "CPUID", "COMPID", "PCBID", "RTCBATTERY" })
                lines.Add("INFO:" + key + ":" + Settings[key]);
            lines.Add("INFO:UPTIME:" + (int)(DateTime.Now - _started).TotalSeconds);
            lines.Add("INFO:DATETIME:" + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
            lines.Add("INFO:STATUS:RUNNING");
            lines.Add("INFO:END");
            return lines;
        }

        public string StoredPath(string name)
        {
            return Path.Combine(Settings["DataFolder"], name);
        }

        public byte[] ReadStored(string name)
        {
            string path = StoredPath(name);
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        public void Store(string name, byte[] data)
        {
            File.WriteAllBytes(StoredPath(name), data);
        }

        public void Dispose()
        {
            _stopping = true;
            if (_listener != null)
                _listener.Stop();
            if (_udp != null)
                _udp.Close();
            lock (_clients)
            {
                foreach (TcpClient c in _clients)
                    c.Close();
                _clients.Clear();
            }
        }
    }
}
