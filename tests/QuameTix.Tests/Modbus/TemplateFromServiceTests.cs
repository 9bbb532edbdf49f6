/*
 * Device templates fetched from a local template service are loaded and added to new projects, and
 * the project check runs on the result. One test also clicks the template explorer's download with
 * the service running and then stopped. xUnit makes a new instance for each test, so each test
 * starts its own listener on port 18765, serving the site folder, and gets its own temporary file;
 * Dispose closes and deletes both. Fetch asks TemplateServer for the single template of a protocol
 * pair and downloads it into that file, NewProject opens a template project with no window, and
 * AssertChecks runs the project check.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Projects;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MB.External;
using QuameTix.Protocols.MBUS;
using QuameTix.Protocols.MBUS.External;
using QuameTix.Tests.Start;
using Xunit;

namespace QuameTix.Tests.Modbus
{
    /// <summary>
    /// A device template listed by the template service stand-in (tests App.config:
    /// TemplateServerAddress) is fetched, loaded and added to a new project, as the template
    /// manager does.
    /// </summary>
    [Collection("WinForms")]
    public class TemplateFromServiceTests : IDisposable
    {
        /// <summary>
        /// The folder beside the test binaries whose files the service hands out.
        /// </summary>
        private static readonly string Site = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site");
        /// <summary>
        /// Started as a field initializer, so the listener is up before each test body runs; the
        /// port is fixed, so only one instance can listen at a time.
        /// </summary>
        private readonly HttpListener _service = WebService.Program.Start(18765, Site);
        /// <summary>
        /// GetTempFileName creates an empty file; each download overwrites it.
        /// </summary>
        private readonly string _file = Path.GetTempFileName();

        public void Dispose()
        {
            // The explorer test has already closed the listener in its second pass; this closes it
            // in every other case.
            _service.Close();
            File.Delete(_file);
        }

        private string Fetch(Internal_Protocol internalProtocol, External_Protocol externalProtocol)
        {
            ServerError error;
            // Single fails unless the service lists exactly one template for the protocol pair,
            // and the error must come back as NO_ERROR.
            TemplateResult listed = Assert.Single(new TemplateServer(internalProtocol, externalProtocol).GetTemplatesList(out error));
            Assert.Equal(ServerError.NO_ERROR, error);
            // The listed file's address is downloaded over the temporary file, so every call
            // returns the same path.
            using (WebClient client = new WebClient())
                client.DownloadFile(listed.file, _file);
            return _file;
        }

        private static JalvirixProject NewProject(string template)
        {
            ProjectParser parser = new ProjectParser();
            Project_Error error;
            // The template is opened as a project, as a new project is made from it.
            Assert.True(parser.InitializeProject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", template), out error, false));
            // No main window is shown here, so the project's grid and save events get handlers
            // that do nothing.
            parser.Project.UpdateSignalsGridView += (s, e) => { };
            parser.Project.UpdateNeedSave += (s, e) => { };
            parser.Project.StopUpdateSignalsGridView += (s, e) => { };
            return parser.Project;
        }

        private static void AssertChecks(JalvirixProject project)
        {
            int firstError = -1;
            ErrorCheckProject result;
            string message;
            // firstError starts at -1, and the check's own message becomes the failure text if the
            // project fails.
            Assert.True(project.CheckProject(ref firstError, false, out result, out message), message);
        }

        [Fact]
        public void A_modbus_master_template_from_the_service_adds_its_device_and_signals_and_the_project_checks()
        {
            Modbus_Template_Error err;
            ModbusTemplate template = new ModbusTemplate();
            // The template is loaded for a BACnet server internal protocol, matching the project
            // opened next.
            Assert.True(template.Load(Fetch(Internal_Protocol.BACNET, External_Protocol.MBM), Internal_Protocol.BACNET, out err));
            JalvirixProject project = NewProject("BACnet Server - Modbus Master.tmpl");

            // The template's device is copied and given index 0, the first device of the new
            // project, then handed to AddTemplate with the template.
            MbmDevice device = new MbmDevice(template.MBMDevice) { Index = 0 };
            project.AddTemplate(template, new MyEventArgs(device));

            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("ExternalProtocol");
            project.GetExternalXMLNode(ref node, doc);
            // The device name comes from the template the service served.
            Assert.Equal("PM100", node.SelectSingleNode("RTUDevices/Device").Attributes["Name"].Value);
            // The device's comm error signal, then the meter's three registers.
            Assert.Equal(4, node.SelectNodes("Signals/Signal").Count);
            // The whole project, with the added device and signals, must pass the check.
            AssertChecks(project);
        }

        [Fact]
        public void The_template_explorer_hands_back_a_template_only_when_its_download_succeeds()
        {
            // The download dialog is left to finish; its error message is answered.
            using (new MainJobsTests.Dialogs().On<frmDownloadUpdateDlg>(f => { }))
            {
                // Two passes: the service answers in the first; in the second it is closed before
                // the click, so the download fails.
                foreach (bool serviceUp in new[] { true, false })
                {
                    using (frmTemplateExplorer explorer = new frmTemplateExplorer(Internal_Protocol.BACNET, External_Protocol.MBM))
                    {
                        explorer.Show();
                        if (!serviceUp)
                            _service.Close();
                        // The save button starts the download; the download dialog is left to run
                        // to its end.
                        MainJobsTests.Click(explorer, "b_save_Click");

                        // DialogResult is OK only in the pass where the service answered.
                        Assert.Equal(serviceUp, explorer.DialogResult == DialogResult.OK);
                        if (serviceUp)
                        {
                            // The file the explorer reports exists after a good download, and is
                            // removed so it does not stay behind.
                            Assert.True(File.Exists(explorer.FilePath));
                            File.Delete(explorer.FilePath);
                        }
                    }
                }
            }
        }

        [Fact]
        public void An_mbus_template_from_the_service_adds_its_meter_and_measures_and_the_project_checks()
        {
            JalvirixProject project = NewProject("KNX - M-Bus.tmpl");
            MbusTemplateError err;
            MbusTemplate template = new MbusTemplate();
            // The M-Bus template is loaded against the project it will be added to.
            Assert.True(template.Load(Fetch(Internal_Protocol.KNX, External_Protocol.MBUS), Internal_Protocol.KNX, project, out err, true));

            // The meter is copied from the template and given index 0, the first device of the
            // project.
            MbusDevice meter = new MbusDevice(template.MBUSDevice) { Index = 0 };
            project.AddTemplate(template, new MyEventArgs(meter));

            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("ExternalProtocol");
            project.GetExternalXMLNode(ref node, doc);
            // The meter identifier comes from the template the service served.
            Assert.Equal("12345678", node.SelectSingleNode("Devices/Device").Attributes["Identifier"].Value);
            // The meter's three measures (code 6) read its registers 0 to 2, all on the new meter.
            Assert.Equal(new[] { "0", "1", "2" }, node.SelectNodes("Objects/Object[Code='6']/Register").Cast<XmlNode>().Select(r => r.InnerText));
            // No object refers to a device other than the new meter, index 0.
            Assert.Empty(node.SelectNodes("Objects/Object[DeviceIndex!='0']").Cast<XmlNode>());
            AssertChecks(project);
        }
    }
}
