/*
 * Runs frmDiscoverMbus against a gateway Device that TestSupport starts locally from canned bus
 * answers, then imports the meters found into a KNX - M-Bus project. The constructor writes the
 * answers: a scan finding meters at addresses 5 and 12, and discover replies giving them three and
 * two registers. Dispose stops the gateway and removes the folder. Tests in the "Gateway link"
 * collection do not run in parallel with each other.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using GatewayDevice;
using QuameTix.Projects;
using QuameTix.Protocols.MBUS.External;
using SelroTor;
using SelroTor.Enums;
using Xunit;

namespace QuameTix.Tests.Modbus
{
    /// <summary>
    /// The M-Bus scan through the gateway device stand-in on loopback, and the import of the
    /// meters it found into a KNX to M-Bus project.
    /// </summary>
    [Collection("Gateway link")]
    public class MbusDiscoveryTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own folder, gateway
        /// and connection.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "mbus-" + Guid.NewGuid().ToString("N"));
        private readonly Device _device;
        private readonly V6CommObject _comm = new V6CommObject();
        /// <summary>
        /// Set by ConnectionStablished; the test waits up to 30 s for it before opening the form.
        /// </summary>
        private readonly ManualResetEventSlim _connected = new ManualResetEventSlim();

        public MbusDiscoveryTests()
        {
            string bus = TestSupport.WriteBusDevices(_folder, new[]
            {
                "1MU BUSSCAN * TYPE[P]:ADDR[5]:ID[12345678]:MAN[ELS]:VER[30]:MED[04]",
                "1MU BUSSCAN * TYPE[P]:ADDR[12]:ID[87654321]:MAN[KAM]:VER[1A]:MED[07]",
                "1MU DISCOVER P,5 TYPE[P]:ADDR[5]:ID[12345678]:MAN[ELS]:VER[30]:MED[04]:NUM[0]:DESC[Energy]:SCALE[kWh]:UNITS[Wh]",
                "1MU DISCOVER P,5 TYPE[P]:ADDR[5]:ID[12345678]:MAN[ELS]:VER[30]:MED[04]:NUM[1]:DESC[Volume]:SCALE[m3]:UNITS[m3]",
                "1MU DISCOVER P,5 TYPE[P]:ADDR[5]:ID[12345678]:MAN[ELS]:VER[30]:MED[04]:NUM[2]:DESC[Power]:SCALE[INST]:UNITS[W]",
                "1MU DISCOVER P,12 TYPE[P]:ADDR[12]:ID[87654321]:MAN[KAM]:VER[1A]:MED[07]:NUM[0]:DESC[Volume]:SCALE[m3]:UNITS[m3]",
                "1MU DISCOVER P,12 TYPE[P]:ADDR[12]:ID[87654321]:MAN[KAM]:VER[1A]:MED[07]:NUM[1]:DESC[Flow]:SCALE[INST]:UNITS[m3/h]",
            });
            var settings = TestSupport.GatewaySettings("pw", _folder, bus);
            // The application name the gateway reports is set to the KNX to M-Bus one before the
            // gateway starts.
            settings["APPNAME"] = "IBOX-KNX-MBUS";
            _device = TestSupport.StartGateway(settings);
            _comm.ConnectionStablished += (s, e) => _connected.Set();
            _comm.ConnectionLoss += (s, e) => { };
        }

        public void Dispose()
        {
            TestSupport.StopGateway(_comm, _device, _folder);
        }

        private static void Click(frmDiscoverMbus form, string handler)
        {
            typeof(frmDiscoverMbus).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        [Fact]
        public void The_meters_a_scan_finds_are_imported_with_their_registers()
        {
            TestSupport.Connect(_comm, _device, "pw");
            Assert.True(_connected.Wait(30000));

            ProjectParser parser = new ProjectParser();
            Project_Error projectError;
            Assert.True(parser.InitializeProject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "KNX - M-Bus.tmpl"), out projectError, false));
            var project = Assert.IsType<JalvirixProjectKnxMbus>(parser.Project);
            project.UpdateSignalsGridView += (s, e) => { };
            project.UpdateNeedSave += (s, e) => { };
            // The project also gets an empty handler for StopUpdateSignalsGridView, besides the
            // two update events.
            project.StopUpdateSignalsGridView += (s, e) => { };

            using (frmDiscoverMbus form = new frmDiscoverMbus(_comm, 250, 250, 0, 0, project))
            {
                form.Show();
                // Starts the scan with the form shown, invoking the private click handler with a
                // null sender.
                Click(form, "b_scanStart_Click");
                Stopwatch watch = Stopwatch.StartNew();
                // Pumps the message queue every 20 ms until five registers, three plus two, have
                // arrived, or until 20 s pass. The counts asserted below then show what had
                // arrived.
                while ((form._tempRegisters == null || form._tempRegisters.Count < 5) && watch.ElapsedMilliseconds < 20000)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                // Past the scan's 500 ms answer watchdog, which must leave a finished scan alone.
                for (int i = 0; i < 50; i++) { Application.DoEvents(); Thread.Sleep(20); }

                Assert.Equal(2, form._scannedMeters.Count);
                // The first meter is shown with all three of its registers.
                Assert.Equal(3, form.dgv_registers.Rows.Count);

                Click(form, "b_save_Click");
                Assert.Equal(DialogResult.OK, form.DialogResult);
                // An exportMode of 0 after save; MyEventArgs below is built with true and the
                // saved registers.
                Assert.Equal(0, form.exportMode);

                // As the M-Bus form passes a "replace with signals" result on to the project.
                typeof(JalvirixProjectKnxMbus).GetMethod("InitializeDevices", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(project, new object[] { form._mbusDevices, new MyEventArgs(true, form._savedRegisters, 0) });
            }

            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("ExternalProtocol");
            project.GetExternalXMLNode(ref node, doc);
            // Devices keep the scan order, 5 then 12, and become device indexes 0 and 1 filtered
            // below.
            Assert.Equal(new[] { "5", "12" }, node.SelectNodes("Devices/Device/@Address").Cast<XmlNode>().Select(a => a.Value));
            // Each meter's measures read the registers the scan found on it.
            Assert.Equal(new[] { "0", "1", "2" }, node.SelectNodes("Objects/Object[Code='6' and DeviceIndex='0']/Register").Cast<XmlNode>().Select(r => r.InnerText));
            Assert.Equal(new[] { "0", "1" }, node.SelectNodes("Objects/Object[Code='6' and DeviceIndex='1']/Register").Cast<XmlNode>().Select(r => r.InnerText));
        }
    }
}
