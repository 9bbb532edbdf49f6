// Stand-in for the gateway device that QuameTix configures. It is not the device's firmware: a
// small loopback program that answers what SelroTor's V6CommObject sends, from its settings and
// from what it is sent (see README of stubs/GatewayDevice for how to start it).
using System;
using System.Threading;

namespace GatewayDevice
{
    public static class Program
    {
        /// <summary>
        /// GatewayDevice.exe [--settings FILE] [--Key value ...]
        /// e.g. --Port 2323 --Password admin --APPNAME IBOX-KNX-DALI --BusDevices sample/busdevices.txt
        /// </summary>
        public static int Main(string[] args)
        {
            DeviceSettings settings = DeviceSettings.FromArgs(args);
            using (var device = new Device(settings))
            {
                device.Start();
                Console.WriteLine("Gateway device stand-in on {0} TCP {1}, UDP {2}, app {3}", settings["Address"], device.Port, device.UdpPort, settings["APPNAME"]);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
