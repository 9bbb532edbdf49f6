/*
 * Checks that a BACnet client scanning through a gateway on loopback reports the devices listed in
 * the gateway's bus file. The constructor writes the canned replies, starts the gateway and hooks
 * the connection event. The test then connects, waits for the link, asks the media, starts
 * listening and only then starts the scan. Scanned devices are collected until two arrive or the
 * scan fails. Dispose hands the comm object, device and temp folder to StopGateway.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GatewayDevice;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.External;
using SelroTor;
using SelroTor.Enums;
using Xunit;

namespace QuameTix.Tests.Bacnet
{
    /// <summary>
    /// BACnet client discovery through the gateway device stand-in on loopback, which answers the
    /// bus commands from a file of bus devices.
    /// </summary>
    [Collection("Gateway link")]
    public class BacnetDiscoveryTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance, so runs never share a bus file or gateway data folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "bacgw-" + Guid.NewGuid().ToString("N"));
        private readonly Device _device;
        private readonly V6CommObject _comm = new V6CommObject();
        private readonly ManualResetEventSlim _connected = new ManualResetEventSlim();

        public BacnetDiscoveryTests()
        {
            // Each line is one canned reply. The media query answers IP, and the two BUSSCAN
            // replies carry devices 1001 and 1002, which the test expects back in that order.
            string busFile = TestSupport.WriteBusDevices(_folder, new[]
            {
                "1BC MEDIA? * IP",
                "1BC BUSSCAN * DEVINST[1001]:MAC[7F000001BAC0]:NET[0]:VENDOR[Vendor 1]",
                "1BC BUSSCAN * DEVINST[1002]:MAC[7F000001BAC1]:NET[0]:VENDOR[Vendor 2]",
            });
            _device = TestSupport.StartGateway(TestSupport.GatewaySettings("admin", Path.Combine(_folder, "data"), busFile));
            // Hooked before Connect so the connection event cannot fire unobserved.
            _comm.ConnectionStablished += (s, e) => _connected.Set();
        }

        public void Dispose()
        {
            TestSupport.StopGateway(_comm, _device, _folder);
        }

        [Fact]
        public void Scan_through_the_gateway_finds_the_devices_on_its_BACnet_IP_network()
        {
            TestSupport.Connect(_comm, _device, "admin");
            Assert.True(_connected.Wait(30000));

            BacComm bacComm = new BacComm(_comm, "1BC");
            bacComm.InitializeComms();
            var found = new List<BACnetScannedDevice>();
            var scanEnd = new ManualResetEventSlim();
            // The event can arrive on another thread, so the list is locked; the wait is released
            // at the second device, matching the two BUSSCAN replies.
            bacComm.ScannedDevice += (s, e) => { lock (found) { found.Add((BACnetScannedDevice)s); if (found.Count == 2) scanEnd.Set(); } };
            // A failed scan also releases the wait, so the test does not sit out the full timeout.
            bacComm.ScanFailed += (s, e) => scanEnd.Set();

            Assert.True(bacComm.AskMedia(out BacnetExplorerMode mode));
            Assert.Equal(BacnetExplorerMode.IP, mode);
            Assert.True(bacComm.StartListening());
            // Gives the listener time to start before scan replies can come back.
            Thread.Sleep(500);
            Assert.True(bacComm.StartScan(JalvirixBACnet.InitDefaultExplorerConfig()));

            Assert.True(scanEnd.Wait(30000));
            bacComm.StopListening();
            // Order follows the order of the BUSSCAN lines in the bus file.
            Assert.Equal(new[] { 1001, 1002 }, new[] { found[0].DevInstance, found[1].DevInstance });
            Assert.Equal("7F000001BAC1", found[1].MacAddress);
        }
    }
}
