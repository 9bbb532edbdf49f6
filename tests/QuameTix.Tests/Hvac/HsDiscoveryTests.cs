using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GatewayDevice;
using QuameTix.Protocols.HS;
using SelroTor;
using SelroTor.Enums;
using Xunit;

namespace QuameTix.Tests.Hvac
{
    /// <summary>
    /// The Hisense bus scan through the gateway device stand-in on loopback.
    /// </summary>
    [Collection("Gateway link")]
    public class HsDiscoveryTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "hvac-" + Guid.NewGuid().ToString("N"));
        private readonly Device _device;
        private readonly V6CommObject _comm = new V6CommObject();
        private readonly ManualResetEventSlim _connected = new ManualResetEventSlim();

        public HsDiscoveryTests()
        {
            string bus = TestSupport.WriteBusDevices(_folder, new[]
            {
                "1HS BUSSCAN * MODEL[OU]:OU[1]:IU[0]",
                "1HS BUSSCAN * MODEL[IU]:OU[1]:IU[3]",
                "1HS BUSSCAN * MODEL[IU]:OU[2]:IU[1]",
            });
            var settings = TestSupport.GatewaySettings("pw", _folder, bus);
            settings["APPNAME"] = "HS-AC-BAC";
            _device = TestSupport.StartGateway(settings);
            _comm.ConnectionStablished += (s, e) => _connected.Set();
            _comm.ConnectionLoss += (s, e) => { };
        }

        public void Dispose()
        {
            TestSupport.StopGateway(_comm, _device, _folder);
        }

        [Fact]
        public void A_scan_lists_the_indoor_units_the_bus_reports()
        {
            TestSupport.Connect(_comm, _device, "pw");

            Assert.True(_connected.Wait(30000));
            using (frmDiscoverHs form = new frmDiscoverHs(_comm, 64, false))
            {
                form.Show();
                typeof(frmDiscoverHs).GetMethod("b_scanStart_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
                Stopwatch watch = Stopwatch.StartNew();
                while (form._scannedUnits.Count < 2 && watch.ElapsedMilliseconds < 20000)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                // A little longer, so an outdoor unit wrongly listed would show in the count, and the
                // dialog's 500 ms watch of the scan's start ends before it is disposed.
                for (int i = 0; i < 60; i++) { Application.DoEvents(); Thread.Sleep(10); }

                // The outdoor unit is not listed; numbers come 1-based from the bus and are kept 0-based.
                Assert.Equal(2, form._scannedUnits.Count);
                Assert.Contains(form._scannedUnits, u => u.outdoorUnit == 0 && u.indoorUnit == 2 && u.type == HsUnitType.IU);
                Assert.Contains(form._scannedUnits, u => u.outdoorUnit == 1 && u.indoorUnit == 0);
            }
        }
    }
}
