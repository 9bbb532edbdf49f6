/*
 * Runs each discovery dialog's bus scan against a gateway Device started by TestSupport from
 * settings whose bus file holds canned BUSSCAN replies, and checks what each dialog keeps after
 * Save. The constructor writes those replies, starts the device, connects a V6CommObject and
 * blocks for up to 30 s on ConnectionStablished. Dispose stops the link, the device and the temp
 * folder, and xUnit builds a new instance per test, so each test gets its own connection.
 * ScanAndSave drives a dialog by invoking its private handlers through reflection while pumping
 * the message loop. The last test reaches the PA dialog through the project's external form
 * instead.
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
using QuameTix.Protocols.FJ;
using QuameTix.Protocols.HS;
using QuameTix.Protocols.ME;
using QuameTix.Protocols.PA;
using QuameTix.Protocols.SM;
using SelroTor;
using SelroTor.Enums;
using Xunit;

namespace QuameTix.Tests.Hvac
{
    /// <summary>
    /// The bus scans of the Fujitsu, Mitsubishi, Samsung and Panasonic discovery dialogs through the
    /// gateway device stand-in on loopback, and what each dialog hands back on Save.
    /// </summary>
    [Collection("Gateway link")]
    public class BusDiscoveryTests : IDisposable
    {
        /// <summary>
        /// A unique temp folder per instance keeps one test's bus file and gateway settings apart
        /// from another's.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "hvacbus-" + Guid.NewGuid().ToString("N"));
        private readonly Device _device;
        private readonly V6CommObject _comm = new V6CommObject();
        /// <summary>
        /// Set by the ConnectionStablished handler and awaited in the constructor, so no test
        /// starts before the link is up.
        /// </summary>
        private readonly ManualResetEventSlim _connected = new ManualResetEventSlim();

        public BusDiscoveryTests()
        {
            // One bus file holds the scan replies for every dialog in this class; each test's
            // expected counts follow from the lines that dialog reads.
            string bus = TestSupport.WriteBusDevices(_folder, new[]
            {
                "1FV BUSSCAN * REFR[2]:OU[65]:M/S[MASTER]:SYSTEM_TYPE[0]",
                "1FV BUSSCAN * REFR[2]:IU[4]:DISPLAY_ICON[0]:CAPACITY[28]",
                "1ME BUSSCAN * GROUP[3]:ADDRESS[5]:MODEL[IC]:FANSPEEDSW[3STAGES]:FANAUTOSW[ENABLE]:FANEXLOWSW[DISABLE]",
                "1ME BUSSCAN * GROUP[3]:ADDRESS[101]:MODEL[URC]",
                "1SM BUSSCAN * MODEL[OU]:OU[0]:IU[0]",
                "1SM BUSSCAN * MODEL[EHS]:OU[1]:IU[2]:OPT[RoomTS]",
                "1HS BUSSCAN * MODEL[IU]:OU[1]:IU[1]",
                "1PA CABUSSCAN=BUSSCAN * LNK[0]:TYPE[VRF]:CC[40]:ADDR[842]:SLAVES[843,FEFE,FEFE,FEFE,FEFE,FEFE,FEFE]",
            });
            _device = TestSupport.StartGateway(TestSupport.GatewaySettings("pw", _folder, bus));
            _comm.ConnectionStablished += (s, e) => _connected.Set();
            _comm.ConnectionLoss += (s, e) => { };

            TestSupport.Connect(_comm, _device, "pw");
            // A failed wait fails construction, so the test body never runs without a link.
            Assert.True(_connected.Wait(30000));
        }

        public void Dispose()
        {
            TestSupport.StopGateway(_comm, _device, _folder);
        }

        /// <summary>
        /// Clicks Scan start, waits until the scan's rows are in the grid, then clicks Save. A
        /// timer closes the "scan finished" message some dialogs show.
        /// </summary>
        private static void ScanAndSave(Form form, string scanHandler, string grid, int rows)
        {
            // A Windows Forms timer ticks on the UI thread, which here runs only while DoEvents
            // pumps below; every 100 ms it closes any modal form other than the dialog itself.
            using (System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                closer.Tick += (s, e) =>
                {
                    // ToList copies the open forms first, because closing a form while enumerating
                    // Application.OpenForms would change the collection mid-loop.
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f != form).ToList())
                        open.Close();
                };
                closer.Start();
                // Shown modeless, so that the loop here, and not ShowDialog, pumps the dialog's
                // messages.
                form.Show();
                Invoke(form, scanHandler);
                DataGridView view = (DataGridView)form.Controls.Find(grid, true).Single();
                Stopwatch watch = Stopwatch.StartNew();
                // Waits for both the expected row count and an enabled b_save, for up to 20 s; on
                // timeout it falls through and the row-count assert reports the failure.
                while ((view.Rows.Count < rows || !form.Controls.Find("b_save", true).Single().Enabled) && watch.ElapsedMilliseconds < 20000)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                // The dialog's 500 ms watch of the scan's start ends before it is saved and disposed.
                for (int i = 0; i < 60; i++) { Application.DoEvents(); Thread.Sleep(10); }
                Assert.Equal(rows, view.Rows.Count);
                Invoke(form, "b_save_Click");
            }
        }

        private static void Invoke(Form form, string handler)
        {
            // Private instance handlers are looked up by name and called with a null sender and
            // EventArgs.Empty.
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        [Fact]
        public void Fujitsu_scan_hands_back_the_outdoor_master_and_its_indoor_unit()
        {
            using (frmDiscoverFj form = new frmDiscoverFj(_comm, new DefaultAirUnit(), 64, 16))
            {
                ScanAndSave(form, "b_scan_Click", "dgv_airUnits", 2);

                // The outdoor number comes offset by 65 on the bus.
                Assert.Equal(2, form._airUnits.Count);
                // The bus reports OU[65], so taking off the 65 offset gives unitID 0 for the
                // outdoor master, while the indoor IU[4] stays 4; both keep REFR[2] as refrigID 2.
                Assert.Contains(form._airUnits, u => !u.isIndoor && u.isMaster && u.refrigID == 2 && u.unitID == 0);
                Assert.Contains(form._airUnits, u => u.isIndoor && u.refrigID == 2 && u.unitID == 4);
            }
        }

        [Fact]
        public void Mitsubishi_scan_hands_back_the_group_with_its_remote_controller()
        {
            // The group list starts empty; after Save, newController holds 50 groups, matching the
            // 50 passed to the dialog.
            MeController controller = new MeController { index = 0, IP = "127.0.0.1", port = 0, groups = new System.Collections.Generic.List<MeGroup>() };
            using (frmDiscoverMe form = new frmDiscoverMe(_comm, controller, 50))
            {
                ScanAndSave(form, "b_scanStart_Click", "dgv_groups", 1);

                // 50 group slots; only the scanned one (group 3, slot 2) is enabled, with its fan stages.
                Assert.True(form.saveChanges);
                Assert.Equal(50, form.newController.groups.Count);
                MeGroup group = form.newController.groups.Single(g => g.enabled);
                Assert.Equal(2, group.idx);
                // FANSPEEDSW[3STAGES] shows up as fanSpeed 3, and the ADDRESS[101] URC reply sets
                // urc on the same group rather than taking a slot of its own.
                Assert.Equal(3, group.fanSpeed);
                Assert.True(group.urc);
            }
        }

        [Fact]
        public void Samsung_scan_hands_back_the_indoor_units_but_not_the_outdoor_one()
        {
            using (frmDiscoverSM form = new frmDiscoverSM(_comm, 16))
            {
                // Only one row is awaited even though two SM replies are on the bus, because the
                // MODEL[OU] reply is not listed.
                ScanAndSave(form, "b_scanStart_Click", "dgv_units", 1);

                SMUnit unit = form._scannedUnits.Single();
                Assert.Equal(SmUnitType.EHS, unit.type);
                Assert.Equal(1, unit.outdoorUnit);
                Assert.Equal(2, unit.indoorUnit);
                // OPT[RoomTS] in the EHS reply becomes SmTempSensor.ENABLED, and OU[1] and IU[2]
                // are kept as 1 and 2.
                Assert.Equal(SmTempSensor.ENABLED, unit.tempSensor);
            }
        }

        [Fact]
        public void Hisense_scan_without_a_licence_limit_hands_back_what_it_found()
        {
            // A project whose licence gives no unit count passes -1: no limit, as the project check reads it.
            using (frmDiscoverHs form = new frmDiscoverHs(_comm, -1, false))
            {
                ScanAndSave(form, "b_scanStart_Click", "dgv_units", 1);

                Assert.True(form.saveChanges);
                HsUnit unit = form._scannedUnits.Single();
                // HS numbers come 1-based from the bus, so the reply OU[1]:IU[1] is stored as 0
                // and 0.
                Assert.Equal(0, unit.outdoorUnit);
                Assert.Equal(0, unit.indoorUnit);
            }
        }

        [Fact]
        public void Panasonic_scan_hands_back_the_master_and_its_slave()
        {
            using (frmDiscoverPA form = new frmDiscoverPA(_comm, 64, 0))
            {
                ScanAndSave(form, "b_scanStart_Click", "dgv_units", 2);

                // Word 0x842: outdoor unit 1 (bits 6-10), indoor unit 2 (bits 0-5); the slave 0x843 is indoor unit 3.
                Assert.Equal(2, form._scannedUnits.Count);
                // CC[40] from the reply is kept as the string "40", and ADDR[842] splits into
                // outdoor unit 1 and indoor unit 2.
                Assert.Contains(form._scannedUnits, u => u.isMaster && u.ccAddress == "40" && u.outdoorUnit == 1 && u.indoorUnit == 2);
                Assert.Contains(form._scannedUnits, u => !u.isMaster && u.outdoorUnit == 1 && u.indoorUnit == 3);
            }
        }

        [Fact]
        public void Panasonic_units_imported_from_the_scan_keep_the_cc_address_in_the_saved_project()
        {
            string template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "KNX - Panasonic.tmpl");
            JalvirixProjectKnxPA project = Assert.IsType<JalvirixProjectKnxPA>(TestSupport.OpenProject(template));
            // The external form and the timer are disposed before the project is saved, so the
            // save reads only what the closed scan dialog handed to the project.
            using (Form form = project.LoadExternalForm())
            using (System.Windows.Forms.Timer opener = new System.Windows.Forms.Timer { Interval = 100 })
            {
                project.LoadExternalConfigOptions(form);
                // On connect frmMain sets the device's licence, then hands the link to the form.
                project.UpdateProjectLicense("64");
                project.InitializeExternalComms(_comm, form);
                form.Show();
                // Discover units opens the scan dialog modal; it is scanned and saved once it shows.
                opener.Tick += (s, e) =>
                {
                    // SingleOrDefault stays null until the modal dialog is open, and each tick
                    // before then returns without acting.
                    frmDiscoverPA discover = Application.OpenForms.OfType<frmDiscoverPA>().SingleOrDefault();
                    if (discover == null)
                        return;
                    // Stopped before scanning, because ScanAndSave pumps messages itself and a
                    // further tick would start a second scan on the same dialog.
                    opener.Stop();
                    ScanAndSave(discover, "b_scanStart_Click", "dgv_units", 2);
                };
                opener.Start();
                // The dialog is modal, so this call returns only once it closes, after the timer
                // has run the scan and the save inside its message loop.
                Invoke(form, "b_discoverUnits_Click");
            }

            XmlDocument read = new XmlDocument();
            read.Load(template);
            // SaveProject writes the project into the template's document; the master unit's
            // CCAddress must keep the 40 from the CC[40] reply.
            XmlElement master = (XmlElement)TestSupport.SaveProject(project, read).SelectSingleNode("//Unit[@IsMaster='True']");
            Assert.Equal("40", master.GetAttribute("CCAddress"));
        }
    }
}
