/*
 * Builds a KNX-to-HS project from the shipped template, enables one unit, regenerates the signals,
 * checks the project, then saves it, reopens it and saves again. Open parses a file through
 * ProjectParser and attaches empty handlers to the project's two events. Save loads the template
 * document and swaps its InternalProtocol and ExternalProtocol nodes for the project's current
 * ones, keeping the rest of the template.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using QuameTix.Projects;
using Xunit;

namespace QuameTix.Tests.Hvac
{
    [Collection("WinForms")]
    public class KnxHsTests
    {
        private static readonly string Template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "KNX - Hisense.tmpl");

        private static JalvirixProjectKnxHs Open(string file)
        {
            ProjectParser parser = new ProjectParser();
            Project_Error error;
            Assert.True(parser.InitializeProject(file, out error, false));
            JalvirixProjectKnxHs project = Assert.IsType<JalvirixProjectKnxHs>(parser.Project);
            project.UpdateSignalsGridView += (s, e) => { };
            project.UpdateNeedSave += (s, e) => { };
            return project;
        }

        private static XmlDocument Save(JalvirixProject project)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Template);
            XmlNode root = doc.SelectSingleNode("/Project");
            XmlElement internalNode = doc.CreateElement("InternalProtocol");
            // GetInternalXMLNode takes the fresh element by ref, and the node it returns replaces
            // the template's own; GetExternalXMLNode below does the same for the external side.
            root.ReplaceChild(project.GetInternalXMLNode(ref internalNode, doc), root.SelectSingleNode("InternalProtocol"));
            XmlElement externalNode = doc.CreateElement("ExternalProtocol");
            root.ReplaceChild(project.GetExternalXMLNode(ref externalNode, doc), root.SelectSingleNode("ExternalProtocol"));
            return doc;
        }

        [Fact]
        public void Knx_to_hisense_project_from_the_template_gets_unit_signals_is_checked_saved_and_opened_again()
        {
            JalvirixProjectKnxHs project = Open(Template);
            // The template holds 64 disabled units. With the first one enabled (outdoor unit 0) the
            // signals are generated as on opening a project of an older version.
            Assert.Equal(64, project.mExternal._unitList.Count);
            project.mExternal._unitList[0].enabled = true;
            project.RecreateSignals(project.HeaderVersion);

            // 5 broadcast, 8 outdoor unit and 38 indoor unit signals, paired one to one.
            Assert.Equal(51, project.mInternal._knxObjects.Count);
            Assert.Equal(51, project.mExternal._hiObjects.Count);
            // Of the 51, 38 belong to unitID 0; the remaining 13 are the 5 broadcast plus the 8
            // outdoor unit signals.
            Assert.Equal(38, project.mExternal._hiObjects.Count(x => x.unitID == 0));

            int firstError = -1;
            ErrorCheckProject checkError;
            string message;
            Assert.True(project.CheckProject(ref firstError, false, out checkError, out message), message);

            // A GUID in the name keeps repeated runs from sharing the file, and finally removes it
            // even when an assert fails.
            string file = Path.Combine(Path.GetTempPath(), "knxhs-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                XmlDocument saved = Save(project);
                saved.Save(file);
                JalvirixProjectKnxHs reopened = Open(file);
                Assert.Equal(51, reopened.mInternal._knxObjects.Count);
                // Comparing the whole OuterXml of the first and second saves shows that reopening
                // neither drops nor adds anything the save writes, beyond the object count checked
                // above.
                Assert.Equal(saved.OuterXml, Save(reopened).OuterXml);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
