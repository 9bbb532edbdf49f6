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
        private static JalvirixProject OpenTemplate()
        {
            string template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "KNX - Modbus Master.tmpl");
            ProjectParser parser = new ProjectParser();
            Project_Error error;
            Assert.True(parser.InitializeProject(template, out error, false));
            return parser.Project;
        }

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
            Assert.Equal(2, doc.SelectNodes("/Project/InternalProtocol/KNXObject").Count);

            JalvirixProject reopened = OpenTemplate();
            reopened.ParseInternalProtocol(doc.SelectSingleNode("/Project/InternalProtocol"));
            reopened.ParseExternalProtocol(doc.SelectSingleNode("/Project/ExternalProtocol"));
            Assert.Equal(saved, SaveProtocols(reopened));
        }
    }
}
