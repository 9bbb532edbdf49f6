/*
 * Opens the KNX - Modbus Master template with one RTU device added. It then checks that two new
 * signal rows come back unchanged after their protocol sections are written, parsed into a freshly
 * opened project and written again. OpenTemplate is internal so KnxEnumAndRowColourTests can build
 * its grid rows on the same project.
 */
using System;
using System.IO;
using System.Xml;
using QuameTix.Projects;
using Xunit;

namespace QuameTix.Tests.Knx
{
    [Collection("WinForms")]
    public class KnxMbmProjectTests
    {
        internal static JalvirixProject OpenTemplate()
        {
            string template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "KNX - Modbus Master.tmpl");
            // A new signal row points at the first RTU device, so the project gets one first, as a
            // user adds the slave device before its signals.
            XmlDocument doc = new XmlDocument();
            doc.Load(template);
            // Index 0, slave 1, a 1000 timeout and Enabled make up the device element.
            // SelectSingleNode returns null if the template has no RTUDevices node, and the append
            // would then throw.
            XmlElement device = doc.CreateElement("Device");
            device.SetAttribute("Index", "0");
            device.SetAttribute("Name", "Device 1");
            device.SetAttribute("SlaveNum", "1");
            device.SetAttribute("Timeout", "1000");
            device.SetAttribute("Enabled", "True");
            doc.SelectSingleNode("Project/ExternalProtocol/RTUDevices").AppendChild(device);
            // The modified template goes to a uniquely named temp file. The file is deleted as
            // soon as InitializeProject has returned.
            string path = Path.Combine(Path.GetTempPath(), "knxmbm_" + Guid.NewGuid().ToString("N") + ".tmpl");
            doc.Save(path);
            ProjectParser parser = new ProjectParser();
            Project_Error error;
            Assert.True(parser.InitializeProject(path, out error, false));
            File.Delete(path);
            return parser.Project;
        }

        /// <summary>
        /// Serialises both protocol sections under a Project element not attached to the document,
        /// and returns the XML text for comparison.
        /// </summary>
        private static string SaveProtocols(JalvirixProject project)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Project");
            XmlElement internalNode = doc.CreateElement("InternalProtocol");
            root.AppendChild(project.GetInternalXMLNode(ref internalNode, doc));
            XmlElement externalNode = doc.CreateElement("ExternalProtocol");
            root.AppendChild(project.GetExternalXMLNode(ref externalNode, doc));
            return root.OuterXml;
        }

        [Fact]
        public void Knx_to_modbus_master_signals_are_saved_and_read_back_unchanged()
        {
            JalvirixProject project = OpenTemplate();
            Assert.IsType<JalvirixProjectKnxMbm>(project);
            project.CreateNewRow();
            project.CreateNewRow();
            string saved = SaveProtocols(project);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(saved);
            // Each CreateNewRow adds one KNXObject to the internal section.
            Assert.Equal(2, doc.SelectNodes("/Project/InternalProtocol/KNXObject").Count);

            // The reopened project starts from the same template with the device, so only the
            // parsed sections differ. Equal strings mean parsing then saving changes nothing.
            JalvirixProject reopened = OpenTemplate();
            reopened.ParseInternalProtocol(doc.SelectSingleNode("/Project/InternalProtocol"));
            reopened.ParseExternalProtocol(doc.SelectSingleNode("/Project/ExternalProtocol"));
            Assert.Equal(saved, SaveProtocols(reopened));
        }
    }
}
