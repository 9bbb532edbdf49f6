/*
 * Runs the KNX signal import through frmImport with the data files in the Data folder beside this
 * source file. Each test opens a fresh Modbus Slave - KNX template and inspects the XML the
 * project writes. Import hooks the form's Shown event to build the grid, set the options and press
 * OK, so ShowDialog returns once that handler has run. It then passes the grid and the form's
 * chosen options to PopulateProjectFromKNXDataGridView. The second test imports the ESF file and
 * then the KNX project file with replace on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Projects;
using QuameTix.Protocols.KNX.External;
using Xunit;

namespace QuameTix.Tests.Knx
{
    /// <summary>
    /// The import of KNX signals as frmMain runs it: frmImport is shown as a dialog, reads the file
    /// into its grid (the steps of its Open file button after the file dialog), OK takes the
    /// options, and the project takes the grid. The files are Data/house.esf and
    /// Data/house.knxproj.
    /// </summary>
    [Collection("WinForms")]
    public class KnxImportFormTests
    {
        /// <summary>
        /// CallerFilePath fills source with this file's path at compile time. Data is therefore
        /// found beside the source, not under the output directory, and exists only where that
        /// source tree does.
        /// </summary>
        private static string DataFile(string name, [CallerFilePath] string source = "")
        {
            return Path.Combine(Path.GetDirectoryName(source), "Data", name);
        }

        /// <summary>
        /// Finds only non-public instance methods declared on the target's own runtime type. If no
        /// method matches, GetMethod returns null and the Invoke call throws.
        /// </summary>
        private static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        private static JalvirixProject OpenTemplate()
        {
            ProjectParser parser = new ProjectParser();
            Project_Error error;
            Assert.True(parser.InitializeProject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "Modbus Slave - KNX.tmpl"), out error, false));
            return parser.Project;
        }

        /// <summary>
        /// Runs the import dialog on one file and hands its grid to the project as frmMain does.
        /// </summary>
        private static void Import(JalvirixProject project, string file, bool replaceSameAddress)
        {
            // The case-sensitive extension check decides which grid, column set and reader are
            // used.
            bool isEsf = file.EndsWith(".esf");
            using (DataGridView signals = new DataGridView())
            using (frmImport form = new frmImport(signals, project.GetInternalPrefix(), project.GetExternalPrefix(), project))
            {
                DataGridView grid = isEsf ? form.dgv_knxESF : form.dgv_knxPROJ;
                // ShowDialog blocks in its modal loop. Shown runs inside that loop, and the OK
                // handler at its end is what lets ShowDialog return the DialogResult.OK asserted
                // below.
                form.Shown += (sender, e) =>
                {
                    Call(form, "CreateKnxColumns", grid, !isEsf);
                    List<DataGridViewRow> rows = new List<DataGridViewRow>();
                    if (isEsf)
                    {
                        rows = (List<DataGridViewRow>)Call(form, "ExtractRowsFromESF", file);
                    }
                    else
                    {
                        // The .knxproj rows come from a separate ExternalKnx using the project's
                        // internal prefix, and are appended to rows through ref.
                        Assert.True(new ExternalKnx(false).ExtractRowsFromKnxProj(file, project.GetInternalPrefix(), ref rows));
                    }
                    grid.Rows.AddRange(rows.ToArray());

                    ((RadioButton)form.Controls.Find("rb_knxReplaceGA", true)[0]).Checked = replaceSameAddress;
                    ((CheckBox)form.Controls.Find("cb_useGPName", true)[0]).Checked = true;
                    Call(form, "b_ok_Click", null, EventArgs.Empty);
                };
                Assert.Equal(DialogResult.OK, form.ShowDialog());

                // This is still inside the using block, so the form's fields and the grid are
                // alive when the project reads them.
                project.PopulateProjectFromKNXDataGridView(grid, form.exportMode, form.useGPName, form.useGSName,
                                                           form.useGAName, form.useObjectName, form.separator, isEsf);
            }
        }

        /// <summary>
        /// Builds a Project element holding both protocol nodes. It is never appended to doc, so
        /// only XPath relative to the returned element is used.
        /// </summary>
        private static XmlElement Saved(JalvirixProject project)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Project");
            XmlElement internalNode = doc.CreateElement("InternalProtocol");
            root.AppendChild(project.GetInternalXMLNode(ref internalNode, doc));
            XmlElement externalNode = doc.CreateElement("ExternalProtocol");
            root.AppendChild(project.GetExternalXMLNode(ref externalNode, doc));
            return root;
        }

        [Fact]
        public void Esf_file_imported_through_the_import_form_lands_in_the_project()
        {
            JalvirixProject project = OpenTemplate();
            Import(project, DataFile("house.esf"), false);

            XmlElement saved = Saved(project);
            // The 14-byte text has no DPT: its row is locked out of the import.
            Assert.Equal(new[] { "1/1/1", "1/1/2", "2/1/1" },
                saved.SelectNodes("ExternalProtocol/KNXObject/SendingAddress").Cast<XmlElement>().Select(x => x.GetAttribute("String")));
            // cb_useGPName was checked in Import, and the internal protocol XML contains a name
            // that includes the ESF group text.
            Assert.Contains("Lighting_Light status", saved.SelectSingleNode("InternalProtocol").InnerXml);
        }

        [Fact]
        public void Knx_project_import_replaces_the_signal_of_an_address_already_there_and_adds_the_others()
        {
            JalvirixProject project = OpenTemplate();
            Import(project, DataFile("house.esf"), false);
            Import(project, DataFile("house.knxproj"), true);

            XmlElement[] objects = Saved(project).SelectNodes("ExternalProtocol/KNXObject").Cast<XmlElement>().ToArray();
            // The three addresses from the first import keep their positions, and the one address
            // new in the project file is appended at the end.
            Assert.Equal(new[] { "1/1/1", "1/1/2", "2/1/1", "1/1/3" },
                objects.Select(x => ((XmlElement)x.SelectSingleNode("SendingAddress")).GetAttribute("String")));
            // 1/1/1 now carries the project's switch type (1.001) and listens to 1/1/2.
            Assert.Equal("257", ((XmlElement)objects[0].SelectSingleNode("DPT")).GetAttribute("Value"));
            Assert.Equal("1/1/2", ((XmlElement)objects[0].SelectSingleNode("ListeningAddresses/Address")).GetAttribute("String"));
        }
    }
}
