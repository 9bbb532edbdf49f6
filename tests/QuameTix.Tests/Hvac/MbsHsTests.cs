/*
 * Tests the Modbus slave project over the HS external protocol. TemplateWithUnits prepares a
 * template whose first two unit slots are marked as indoor units, and each test writes it to a
 * uniquely named temp file and opens it with TestSupport.OpenProject. A unit is enabled by setting
 * the first cell of a dgv_units row on frmExternalHs after LoadExternalConfigOptions has filled
 * the form. That single cell change creates the signals, as the counts show. The tests then check
 * the signal counts and addresses, CheckProject, a save and reopen round trip, a custom address
 * kept across a rebuild, and distinct external IDs after PreXBLActions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Projects;
using QuameTix.Protocols.HS;
using QuameTix.Protocols.MB;
using Xunit;

namespace QuameTix.Tests.Hvac
{
    [Collection("WinForms")]
    public class MbsHsTests
    {
        // The Modbus Slave - Hisense template's disabled unit slots; the first two are indoor units
        // 0 and 1 of outdoor unit 0.
        private static XmlDocument TemplateWithUnits()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "Modbus Slave - Hisense.tmpl"));
            XmlNode units = doc.SelectSingleNode("Project/ExternalProtocol/UnitsList");
            for (int i = 0; i < 2; i++)
            {
                // The cast assumes the first two child nodes of UnitsList are elements; a comment
                // or text node there would throw InvalidCastException.
                XmlElement unit = (XmlElement)units.ChildNodes[i];
                // Fails early if the template's first two slots are not of the indoor-unit type
                // this test relies on.
                Assert.Equal(((int)HsUnitType.IU).ToString(), unit.GetAttribute("Type"));
                unit.SetAttribute("IndoorUnit", i.ToString());
            }
            return doc;
        }

        [Fact]
        public void Unit_enabled_in_the_hisense_form_gets_its_signals_which_are_saved_and_opened_again()
        {
            XmlDocument template = TemplateWithUnits();
            // The GUID in "N" format gives 32 hex digits without hyphens, so each test writes its
            // own file.
            string path = Path.Combine(Path.GetTempPath(), "mbshs_" + Guid.NewGuid().ToString("N") + ".ibmaps");
            template.Save(path);

            // OpenProject chooses the project class from the file, and IsType fails if it is not
            // the HS Modbus slave project.
            JalvirixProjectMbsHs project = Assert.IsType<JalvirixProjectMbsHs>(TestSupport.OpenProject(path));
            Assert.Equal(CompId.HS_AC_MBS, project.CompatibilityID);
            // The five broadcast signals come first.
            Assert.Equal(5, project.mInternal.MbsObjects.Count);

            // The form is disposed when the using block ends. The signals it created stay in the
            // project for the checks that follow.
            using (frmExternalHs form = (frmExternalHs)project.LoadExternalForm())
            {
                project.LoadExternalConfigOptions(form);
                DataGridView grid = (DataGridView)form.Controls.Find("dgv_units", true).Single();
                // Row 1 is the second unit slot. Setting the cell directly, without showing the
                // form, is enough to create the unit's signals.
                grid.Rows[1].Cells[0].Value = true;
            }

            // Outdoor unit 0 gets its 8 signals and the indoor unit its 38, each paired with a
            // Hisense object of the same configID and a register in the unit's block of 100.
            Assert.Equal(5 + 8 + 38, project.mInternal.MbsObjects.Count);
            // One HS object per Modbus signal, counting the five broadcast signals as well.
            Assert.Equal(project.mInternal.MbsObjects.Count, project.mExternal._hiObjects.Count);
            Assert.Equal(38, project.mExternal._hiObjects.Count(x => x.unitID == 1));
            // 200 is the address at which the last test finds the On/Off status register of this
            // unit.
            Assert.Contains(project.mInternal.MbsObjects, x => x.address == 200);

            int firstError = -1;
            ErrorCheckProject checkError;
            string message;
            // firstError starts at -1. The returned message becomes the assertion text, so a
            // failed check shows why.
            Assert.True(project.CheckProject(ref firstError, false, out checkError, out message), message);

            // The second save uses the first save as its base document. Identical OuterXml shows
            // that reopening neither loses nor adds anything.
            XmlDocument saved = TestSupport.SaveProject(project, template);
            string again = Path.ChangeExtension(path, ".again.ibmaps");
            saved.Save(again);
            XmlDocument savedAgain = TestSupport.SaveProject(TestSupport.OpenProject(again), saved);
            Assert.Equal(saved.OuterXml, savedAgain.OuterXml);
        }

        [Fact]
        public void Register_set_in_custom_mode_is_kept_when_the_unit_signals_are_rebuilt()
        {
            string path = Path.Combine(Path.GetTempPath(), "mbshs_" + Guid.NewGuid().ToString("N") + ".ibmaps");
            TemplateWithUnits().Save(path);
            JalvirixProjectMbsHs project = (JalvirixProjectMbsHs)TestSupport.OpenProject(path);
            using (frmExternalHs form = (frmExternalHs)project.LoadExternalForm())
            {
                project.LoadExternalConfigOptions(form);
                DataGridView units = (DataGridView)form.Controls.Find("dgv_units", true).Single();
                units.Rows[1].Cells[0].Value = true;

                // Custom mode is switched on before the edit, so the address typed into the grid
                // is taken as a custom value.
                project.mInternal.AddressMode = MBSAddressMode.CUSTOM;
                // The index from the external list is used below on both the grid rows and
                // MbsObjects, which relies on the three lists being in the same order.
                int onOff = project.mExternal._hiObjects.FindIndex(x => x.unitID == 1 && x.signalSpecIndex == 0);
                List<DataGridViewRow> rows;
                string message;
                Assert.True(project.PopulateSignalsGridView(out rows, out message), message);
                rows[onOff].Cells[project.mInternal.COL_ADDRESS].Value = "5000";
                // Copies the edited row back into the objects at the same index. Without this
                // call, the grid edit alone would not reach MbsObjects.
                project.UpdateObjectsFromRowInfo(rows[onOff], onOff);

                // Disabling and enabling the unit again deletes and recreates its signals.
                units.Rows[1].Cells[0].Value = false;
                Assert.Equal(5, project.mInternal.MbsObjects.Count);
                units.Rows[1].Cells[0].Value = true;
            }

            // The index is looked up again because the signals were deleted and recreated.
            int rebuilt = project.mExternal._hiObjects.FindIndex(x => x.unitID == 1 && x.signalSpecIndex == 0);
            Assert.Equal(5000, project.mInternal.MbsObjects[rebuilt].address);
            // The next signal, the On/Off command, keeps its automatic 201. The custom 5000
            // therefore stays on its own signal and does not move the others.
            Assert.Equal(201, project.mInternal.MbsObjects[rebuilt + 1].address);
        }

        [Fact]
        public void Command_register_and_its_status_register_reach_different_hisense_signals()
        {
            string path = Path.Combine(Path.GetTempPath(), "mbshs_" + Guid.NewGuid().ToString("N") + ".ibmaps");
            TemplateWithUnits().Save(path);
            JalvirixProjectMbsHs project = (JalvirixProjectMbsHs)TestSupport.OpenProject(path);
            using (frmExternalHs form = (frmExternalHs)project.LoadExternalForm())
            {
                project.LoadExternalConfigOptions(form);
                ((DataGridView)form.Controls.Find("dgv_units", true).Single()).Rows[1].Cells[0].Value = true;
            }

            string message;
            // Runs the steps done before XBL generation; the externalID values are read only after
            // it succeeds.
            Assert.True(project.PreXBLActions(out message), message);
            // On/Off status (read) at 200 and On/Off command (read-write) at 201.
            int status = project.mInternal.EnabledMbsObjects.Single(x => x.address == 200).externalID;
            int command = project.mInternal.EnabledMbsObjects.Single(x => x.address == 201).externalID;
            Assert.NotEqual(status, command);
            // The count of distinct externalIDs equals the count of enabled objects, so no two
            // enabled registers share an external signal.
            Assert.Equal(project.mInternal.EnabledMbsObjects.Count, project.mInternal.EnabledMbsObjects.Select(x => x.externalID).Distinct().Count());
        }
    }
}
