using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GatewayDevice;
using QuameTix.JalvirixUtils;
using QuameTix.Projects;
using SelroTor;
using SelroTor.Enums;
using Xunit;

namespace QuameTix.Tests.Gateway
{
    /// <summary>
    /// The jobs the program runs on a connected gateway, through V6CommObject and the program's
    /// own classes as frmMain calls them, against the gateway device stand-in on loopback.
    /// </summary>
    [Collection("Gateway link")]
    public class GatewayJobsTests : IDisposable
    {
        /// <summary>
        /// Every wait is limited to 30000 ms; WaitFor turns this into 300 polls of 100 ms.
        /// </summary>
        private const int Timeout = 30000;
        /// <summary>
        /// The KNX-DALI template is both the project that OpenKnxDali opens and the file that ZipOf
        /// packs for complete and project sends.
        /// </summary>
        private static readonly string Template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "KNX - DALI.tmpl");
        /// <summary>
        /// A new folder for each test instance, so device data left by one test is never seen by
        /// the next.
        /// </summary>
        private readonly string _dataFolder = Path.Combine(Path.GetTempPath(), "gwjobs-" + Guid.NewGuid().ToString("N"));
        private readonly Device _device;
        private readonly V6CommObject _comm = new V6CommObject();
        /// <summary>
        /// Lines arrive on the link's threads while the test thread reads and clears them, so every
        /// access here takes a lock on the list.
        /// </summary>
        private readonly List<string> _lines = new List<string>();
        /// <summary>
        /// Waited on as the end of an INFO answer, and reset before a fresh INFO? query so the next
        /// wait sees only the new answer.
        /// </summary>
        private readonly ManualResetEventSlim _infoEnd = new ManualResetEventSlim();

        public GatewayJobsTests()
        {
            // AdminPassword serves the admin-mode test, APPNAME and APPVERSION are what INFO
            // reports, and HwTests lists three tests of which BATTERY answers ERR.
            var settings = TestSupport.GatewaySettings("s3cret", _dataFolder);
            settings["AdminPassword"] = "adm1n";
            settings["APPNAME"] = "IBOX-KNX-DALI";
            settings["APPVERSION"] = "1.2.0.0";
            settings["HwTests"] = "RTC;BATTERY;RAM";
            settings["HwTestsFailing"] = "BATTERY";
            _device = TestSupport.StartGateway(settings);

            TestSupport.KeepLines(_comm, _lines, _infoEnd);
            _comm.ConnectionStablished += (s, e) => { };
            _comm.ConnectionRefused += (s, e) => { };
            _comm.ConnectionLoss += (s, e) => { };
            _comm.IncrementSendData += (s, e) => { };
            _comm.IncrementReceiveData += (s, e) => { };
            _comm.IncrementSendFirmware += (s, e) => { };

            TestSupport.Connect(_comm, _device, "s3cret");
            // The constructor returns only once the INFO answer has ended, so every test starts
            // with the device info already in _lines.
            Assert.True(_infoEnd.Wait(Timeout));
        }

        public void Dispose()
        {
            TestSupport.StopGateway(_comm, _device, _dataFolder);
        }

        /// <summary>
        /// Parses the template; a failed parse fails the test. The two UI update events get empty
        /// handlers because no grid or form is attached.
        /// </summary>
        private static JalvirixProject OpenKnxDali()
        {
            ProjectParser parser = new ProjectParser();
            Project_Error error;
            Assert.True(parser.InitializeProject(Template, out error, false));
            JalvirixProject project = parser.Project;
            project.UpdateSignalsGridView += (s, e) => { };
            project.UpdateNeedSave += (s, e) => { };
            return project;
        }

        /// <summary>
        /// Only lines starting with INFO: are joined, with CRLF, into the one text that
        /// ExtractRelevantInformation reads. The join is taken under the lock so lines arriving
        /// meanwhile cannot change the list while it is enumerated.
        /// </summary>
        private DiscoveredDevice ConnectedDevice()
        {
            var device = new DiscoveredDevice();
            string info;
            lock (_lines)
                info = string.Join("\r\n", _lines.Where(l => l.StartsWith("INFO:")));
            DeviceUtils.ExtractRelevantInformation(ref device, info);
            return device;
        }

        private bool WaitForLine(string line)
        {
            return WaitFor(l => l == line);
        }

        /// <summary>
        /// The poll returns true for any matching line, including one that was there before the
        /// call, so callers clear _lines when an older line could match.
        /// </summary>
        private bool WaitFor(Func<string, bool> match)
        {
            for (int i = 0; i < Timeout / 100; i++)
            {
                lock (_lines)
                {
                    if (_lines.Any(match))
                        return true;
                }
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>
        /// The archive is created with leaveOpen true and disposed before ToArray, because
        /// disposing it writes the zip's central directory into ms and the stream must still be
        /// readable after that.
        /// </summary>
        private static byte[] ZipOf(string file)
        {
            using (var ms = new MemoryStream())
            {
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                using (Stream entry = zip.CreateEntry(Path.GetFileName(file)).Open())
                {
                    byte[] data = File.ReadAllBytes(file);
                    entry.Write(data, 0, data.Length);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// The configuration is read back with ReceiveCFGFile only after XBLSentOK. The bytes
        /// returned must equal those sent, and are then fed back into the project.
        /// </summary>
        [Fact]
        public void XblOfTheProjectGoesToTheDeviceAndComesBackIntoTheProject()
        {
            JalvirixProject project = OpenKnxDali();
            byte[] xbl = JalvirixXBL.GenerateXBLFile(project, ConnectedDevice());
            Assert.NotEmpty(xbl);
            var sent = new ManualResetEventSlim();
            byte[] received = null;
            var receivedEvent = new ManualResetEventSlim();
            _comm.XBLSentOK += (s, e) => sent.Set();
            _comm.XBLSentNOK += (s, e) => { };
            _comm.XBLReceivedOK += (s, e) => { received = (byte[])s; receivedEvent.Set(); };

            _comm.SendXBLFile(xbl);
            Assert.True(sent.Wait(Timeout));
            _comm.ReceiveCFGFile();

            Assert.True(receivedEvent.Wait(Timeout));
            Assert.Equal(xbl, received);
            JalvirixXBL.UpdateProjectInfoFromXBL(received, ref project);
        }

        /// <summary>
        /// The payload is the XBL bytes with the zipped template appended. RecProjectParser must
        /// split the returned file into the same XBL and a project file whose text equals the
        /// template.
        /// </summary>
        [Fact]
        public void CompleteFileComesBackAndOpensAsTheProjectSent()
        {
            JalvirixProject project = OpenKnxDali();
            byte[] xbl = JalvirixXBL.GenerateXBLFile(project, ConnectedDevice());
            byte[] zip = ZipOf(Template);
            var sent = new ManualResetEventSlim();
            byte[] received = null;
            var receivedEvent = new ManualResetEventSlim();
            _comm.CompleteSentOK += (s, e) => sent.Set();
            _comm.CompleteSentNOK += (s, e) => { };
            _comm.CompleteReceivedOK += (s, e) => { received = (byte[])s; receivedEvent.Set(); };

            _comm.SendCompleteFile(xbl.Concat(zip).ToArray(), "knxdali.ibmaps", "comments", zip.Length);
            Assert.True(sent.Wait(Timeout));
            _comm.ReceiveCMPLTFile();
            Assert.True(receivedEvent.Wait(Timeout));

            var parser = new RecProjectParser();
            Project_Rec_Error error;
            Assert.True(parser.InitializeProject(received, out error));
            try
            {
                Assert.Equal(xbl, parser.XBLData);
                Assert.Equal(File.ReadAllText(Template), File.ReadAllText(parser.ProjectPath));
            }
            finally
            {
                // Runs even when an assertion throws, so files the parser wrote are cleared either
                // way.
                parser.ClearFiles();
            }
        }

        /// <summary>
        /// No configuration has been sent to this fresh device, so the request must end in
        /// XBLReceivedNOK with ReceivedActualProject as its sender.
        /// </summary>
        [Fact]
        public void NothingHeldIsNoFileToReceive()
        {
            object error = null;
            var failed = new ManualResetEventSlim();
            _comm.XBLReceivedOK += (s, e) => { };
            _comm.XBLReceivedNOK += (s, e) => { error = s; failed.Set(); };

            _comm.ReceiveCFGFile();

            Assert.True(failed.Wait(Timeout));
            Assert.Equal(DataReceptionError.ReceivedActualProject, error);
        }

        [Fact]
        public void FirmwareFromAFileIsTakenAndTheDeviceRunsItsVersion()
        {
            byte[] firmware = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site", "firmware", "IBOX-KNX-DALI_1.3.0.0.bin"));
            var sent = new ManualResetEventSlim();
            _comm.FirmwareSentOK += (s, e) => sent.Set();
            _comm.FirmwareSentNOK += (s, e) => { };

            _comm.SendFWFile(firmware);

            Assert.True(sent.Wait(Timeout));
            Assert.True(WaitForLine("INFO:STATUS:RUNNING"));
            lock (_lines)
                _lines.Clear();
            _infoEnd.Reset();
            _comm.SendString("INFO?");
            Assert.True(_infoEnd.Wait(Timeout));
            Assert.Equal("1.3.0.0", ConnectedDevice().appVersion);
        }

        [Fact]
        public void FirmwareWithoutAValidHeaderIsRefused()
        {
            object error = null;
            var failed = new ManualResetEventSlim();
            _comm.FirmwareSentOK += (s, e) => { };
            _comm.FirmwareSentNOK += (s, e) => { error = s; failed.Set(); };

            // A header whose CRC-16 is not 0.
            _comm.SendFWFile(Enumerable.Range(1, 2048).Select(i => (byte)i).ToArray());

            // The cast wraps, so the bytes run 1 to 255, then 0, 1, and so on. The link must
            // report ReconnectMessageNotReceived, and the device must answer FWFILE:ERR.
            Assert.True(failed.Wait(Timeout));
            Assert.Equal(DataSentError.ReconnectMessageNotReceived, error);
            lock (_lines)
                Assert.Contains("FWFILE:ERR", _lines);
        }

        [Fact]
        public void FirmwareDeclinedAtTheCautionKeepsTheKeepAliveRunning()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site", "firmware", "IBOX-KNX-DALI_1.3.0.0.bin");
            // Program.mainForm is a static field. The finally block disposes whatever form it
            // holds and clears it, so no form is carried into the next test.
            FieldInfo mainForm = typeof(Program).GetField("mainForm", BindingFlags.Static | BindingFlags.NonPublic);
            try
            {
                using (frmFirmware form = new frmFirmware(_comm, ConnectedDevice()))
                using (new Start.MainJobsTests.Dialogs { Answer = DialogResult.No })
                {
                    form.Show();
                    // SendFirmware is private and is called by reflection while Dialogs answers No
                    // to the caution prompt.
                    typeof(frmFirmware).GetMethod("SendFirmware", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { file });
                }
                // A stopped monitor leaves within one 1.6 s sleep.
                Thread.Sleep(2500);

                // The keep-alive thread is read by reflection and must still be running after the
                // declined send.
                var monitor = (Thread)typeof(V6CommObject).GetField("_keepAliveMonitor", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_comm);
                Assert.True(monitor.IsAlive);
            }
            finally
            {
                ((Form)mainForm.GetValue(null))?.Dispose();
                mainForm.SetValue(null, null);
            }
        }

        [Fact]
        public void FirmwareFileThatIsMissingIsShownAsInvalid()
        {
            FieldInfo mainForm = typeof(Program).GetField("mainForm", BindingFlags.Static | BindingFlags.NonPublic);
            try
            {
                // The file path points to a file that does not exist in the test's data folder.
                // Showing the form must raise exactly one message, and that message must contain
                // the invalid-file text.
                using (frmFirmware form = new frmFirmware(_comm, ConnectedDevice(), Path.Combine(_dataFolder, "missing.bin"), false))
                using (var dialogs = new Start.MainJobsTests.Dialogs())
                {
                    form.Show();
                    Assert.Contains(Properties.Resources.message_fwInvalidFile, Assert.Single(dialogs.Messages));
                }
            }
            finally
            {
                ((Form)mainForm.GetValue(null))?.Dispose();
                mainForm.SetValue(null, null);
            }
        }

        [Fact]
        public void ProjectNameWithACommaKeepsTheFieldsOfTheSendCommand()
        {
            string command = null;
            var sent = new ManualResetEventSlim();
            // Only the console line that starts the SENDPROJ command is kept.
            _comm.ShowConsole += (s, e) => { if (((string)s).StartsWith("SENDPROJ,")) command = (string)s; };
            _comm.ProjectSentOK += (s, e) => sent.Set();
            _comm.ProjectSentNOK += (s, e) => { };

            _comm.SendProjectFile(ZipOf(Template), "site, floor 2.ibmaps", "comments", -1);

            Assert.True(sent.Wait(Timeout));
            // With five comma-separated fields expected, the comma inside "site, floor 2.ibmaps"
            // must not add a sixth.
            Assert.Equal(5, command.Split(',').Length);
        }

        [Fact]
        public void AdminModeOpensWithItsPasswordAndClosesWithPwdoff()
        {
            AdminModeResult result = AdminModeResult.OK;

            Assert.True(_comm.AskAdminModeKey());
            // adm1n matches the AdminPassword given to the device in the constructor.
            _comm.EnterAdminMode("PWD=adm1n", out result);
            Assert.True(_comm.AdminMode);
            _comm.ExitAdminMode(ref result);

            Assert.False(_comm.AdminMode);
            Assert.True(WaitForLine("PWDOFF:OK"));
        }

        [Fact]
        public void HardwareTestReportsEachTestOfTheDevice()
        {
            _comm.SendString("HWTEST:START");

            // RAM is last in HwTests, so the test waits for its line and then expects the RTC and
            // BATTERY lines to be there already.
            Assert.True(WaitFor(l => l.StartsWith("HWTEST:RAM=OK")));
            lock (_lines)
            {
                Assert.Contains(_lines, l => l.StartsWith("HWTEST:RTC=OK"));
                Assert.Contains(_lines, l => l.StartsWith("HWTEST:BATTERY=ERR"));
            }
        }

        [Fact]
        public void RawCommandSetsALiveValueThatTheProjectReads()
        {
            JalvirixProject project = OpenKnxDali();
            // The internal prefix is given a leading "0" to form the prefix of raw value lines.
            string prefix = "0" + project.GetInternalPrefix();
            // The template's broadcast signals; a value line numbers the objects of the
            // configuration sent to the device.
            project.RecreateSignals(project.HeaderVersion);
            Assert.NotEmpty(JalvirixXBL.GenerateXBLFile(project, ConnectedDevice()));

            _comm.SendString(prefix + ":00010000=55");
            Assert.True(WaitForLine(prefix + ":00010000=55"));
            // Clearing between the set and the query makes the second wait match only the device's
            // answer to the query, not the echo of the set.
            lock (_lines)
                _lines.Clear();
            _comm.SendString(prefix + ":00010000?");
            Assert.True(WaitForLine(prefix + ":00010000=55"));

            int id = 0;
            double value = 0;
            int flag = -1;
            // Parsing the answered line must yield the value 55 that was set.
            project.ParseChangeOfValue(prefix + ":00010000=55", ref id, ref value, 0, ref flag);
            Assert.Equal(55, value);
        }

        [Fact]
        public void AppNameOfTheDeviceMustFitTheProject()
        {
            JalvirixProject project = OpenKnxDali();
            var devices = new List<DiscoveredDevice> { ConnectedDevice() };
            devices[0].ip = "127.0.0.1";

            // The connected device reports IBOX-KNX-DALI, which fits the project. With appName
            // changed, the check must fail even when the address is given as host:port.
            Assert.True(project.CheckDeviceMatches(devices, ConnMode.TCP, "127.0.0.1"));
            devices[0].appName = "IBOX-MBS-KNX";
            Assert.False(project.CheckDeviceMatches(devices, ConnMode.TCP, "127.0.0.1:" + _device.Port));
        }

        [Fact]
        public void HardwareTestGoRunsTheTestOfItsRowAfterAHeaderClick()
        {
            JalvirixProject project = OpenKnxDali();
            using (frmHardwareTest form = new frmHardwareTest(_comm, project._internalProtocol, project._externalProtocol))
            {
                form.Show();
                DataGridView grid = form.dgv_tests;
                // Three rows are expected, one for each test the device was started with.
                Assert.Equal(3, grid.Rows.Count);

                // The user clicks the header of the test names, then Go on the first row shown.
                typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(grid, new object[] { new DataGridViewCellMouseEventArgs(1, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)) });
                string name = (string)grid.Rows[0].Cells[1].Value;
                typeof(frmHardwareTest).GetMethod("dgv_tests_CellContentClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { grid, new DataGridViewCellEventArgs(0, 0) });

                // The code is looked up from the name shown in row 0 after the header click. The
                // device must answer for that code, which shows that Go acted on the row as
                // displayed.
                string code = new JalvirixHwTest(project._internalProtocol, project._externalProtocol).AllTests.Single(t => t.description == name).code;
                Assert.True(WaitFor(l => l.StartsWith("HWTEST:") && l.Contains("=")));
                lock (_lines)
                    Assert.Contains(_lines, l => l.StartsWith("HWTEST:" + code + "="));
            }
        }

        [Fact]
        public void HardwareTestNamesTheModbusSlaveTestsApartFromTheMasterTests()
        {
            JalvirixProject project = OpenKnxDali();
            _device.Settings["HwTests"] = "MBMRS485;MBSRS485;MBMRS232;MBSRS232";
            using (frmHardwareTest form = new frmHardwareTest(_comm, project._internalProtocol, project._externalProtocol))
            {
                form.Show();
                List<string> names = form.dgv_tests.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value).ToList();
                // The four Modbus tests, master and slave on RS485 and RS232, must get four
                // different names.
                Assert.Equal(4, names.Distinct().Count());
            }
        }
    }
}
