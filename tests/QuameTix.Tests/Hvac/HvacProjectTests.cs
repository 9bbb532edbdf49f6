using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Projects;
using QuameTix.Protocols.SM;
using Xunit;

namespace QuameTix.Tests.Hvac
{
    /// <summary>
    /// A project of each HVAC bus made from its template, its units edited in the bus form that
    /// frmMain embeds, checked, saved and opened again.
    /// </summary>
    [Collection("WinForms")]
    public class HvacProjectTests
    {
        private static readonly string Templates = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates");

        // Opened the way frmMain opens a project: read, then the signals of the version rebuilt.
        private static JalvirixProject Open(string path)
        {
            ProjectParser parser = new ProjectParser();
            Project_Error error;
            Assert.True(parser.InitializeProject(path, out error, false));
            JalvirixProject project = parser.Project;
            project.UpdateSignalsGridView += (s, e) => { };
            project.UpdateThisSignalGridView += (s, e) => { };
            project.UpdateNeedSave += (s, e) => { };
            project.StopUpdateSignalsGridView += (s, e) => { };
            if (project.NeedRecreateSignals(project.HeaderVersion))
                project.RecreateSignals(project.HeaderVersion);
            return project;
        }

        private static XmlDocument Save(JalvirixProject project, string templatePath)
        {
            XmlDocument saved = new XmlDocument();
            saved.Load(templatePath);
            XmlElement root = saved.DocumentElement;
            XmlElement internalNode = saved.CreateElement("InternalProtocol");
            internalNode.SetAttribute("ProtocolType", project.GetInternalTabName());
            project.GetInternalXMLNode(ref internalNode, saved);
            root.ReplaceChild(internalNode, root.SelectSingleNode("InternalProtocol"));
            XmlElement externalNode = saved.CreateElement("ExternalProtocol");
            externalNode.SetAttribute("ProtocolType", project.GetExternalTabName());
            project.GetExternalXMLNode(ref externalNode, saved);
            root.ReplaceChild(externalNode, root.SelectSingleNode("ExternalProtocol"));
            return saved;
        }

        private static void AssertChecked(JalvirixProject project)
        {
            int firstError = -1;
            ErrorCheckProject checkError;
            string message;
            Assert.True(project.CheckProject(ref firstError, false, out checkError, out message), message);
        }

        /// <summary>Saves, opens the file again and saves that: both files are the same.</summary>
        private static T SaveAndOpenAgain<T>(T project, string template) where T : JalvirixProject
        {
            string path = Path.Combine(Path.GetTempPath(), "hvacproject-" + Guid.NewGuid().ToString("N") + ".ibmaps");
            try
            {
                XmlDocument saved = Save(project, template);
                // Saved by this version: opening it rebuilds no signals.
                ((XmlElement)saved.SelectSingleNode("/Project/Header")).SetAttribute("Version", QuameTix.JalvirixUtils.VersioningUtils.GetSWVersion());
                saved.Save(path);
                T reopened = Assert.IsType<T>(Open(path));
                Assert.Equal(saved.OuterXml, Save(reopened, path).OuterXml);
                return reopened;
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>Types a value into a cell of the grid as a user does, then leaves the cell.</summary>
        private static void Type(DataGridView grid, int column, int row, string text, int nextColumn)
        {
            grid.CurrentCell = grid[column, row];
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            grid.CurrentCell = grid[nextColumn, row];
        }

        [Fact]
        public void Knx_samsung_unit_typed_in_the_form_gets_its_signals_and_is_saved_and_opened_again()
        {
            string template = Path.Combine(Templates, "KNX - Samsung NASA.tmpl");
            JalvirixProjectKnxSm project = Assert.IsType<JalvirixProjectKnxSm>(Open(template));
            int broadcast = project.mInternal._knxObjects.Count;

            using (Form form = project.LoadExternalForm())
            {
                project.LoadExternalConfigOptions(form);
                form.Show();
                DataGridView grid = (DataGridView)form.Controls.Find("dgv_units", true).Single();
                grid[0, 1].Value = true;
                grid.CurrentCell = grid[0, 1];
                Type(grid, 2, 1, "5", 5);
                // Each typed value reaches the project as the cell is left.
                Assert.Equal(5, project.mExternal._unitList[1].indoorUnit);
                Type(grid, 5, 1, "Hall", 1);
                Assert.Equal("Hall", project.mExternal._unitList[1].description);
            }

            Assert.True(project.mExternal._unitList[1].enabled);
            Assert.True(project.mInternal._knxObjects.Count > broadcast);
            Assert.Equal(project.mInternal._knxObjects.Count, project.mExternal._smObjects.Count);
            AssertChecked(project);

            JalvirixProjectKnxSm reopened = SaveAndOpenAgain(project, template);
            Assert.Equal("Hall", reopened.mExternal._unitList[1].description);
            Assert.Equal(project.mInternal._knxObjects.Select(x => x.AllowedValues), reopened.mInternal._knxObjects.Select(x => x.AllowedValues));
        }
    }
}
