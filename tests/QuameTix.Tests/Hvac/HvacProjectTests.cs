/*
 * Each HVAC bus template, on the KNX or the BACnet Server side, is opened and its external form is
 * driven the way a user or a bus scan would drive it, and then the signals the project built are
 * checked. Raise calls the form's private event delegates through reflection, Type commits a grid
 * edit by leaving the cell, and ScanPanasonicLine fills a line the way a scan result does. Most
 * tests then run the project's own check and SaveAndOpenAgain, which writes a temp file stamped
 * with the current software version, opens it, saves it again and compares the two XML documents.
 * Many of the project assertions run after the form's using block has disposed it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Projects;
using QuameTix.Protocols.FJ;
using QuameTix.Protocols.ME;
using QuameTix.Protocols.PA;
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
        /// <summary>
        /// Every template path is built from this folder next to the test assembly, so the .tmpl
        /// files must be in the build output.
        /// </summary>
        private static readonly string Templates = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates");

        /// <summary>
        /// The document read from templatePath is what TestSupport.SaveProject saves into, so the
        /// result depends on both the project and that file.
        /// </summary>
        private static XmlDocument Save(JalvirixProject project, string templatePath)
        {
            // In SaveAndOpenAgain the second save passes the temp file here, so both saves start
            // from a file of the same bus.
            XmlDocument read = new XmlDocument();
            read.Load(templatePath);
            return TestSupport.SaveProject(project, read);
        }

        private static void AssertChecked(JalvirixProject project)
        {
            // firstError starts at -1, and CheckProject can change it through ref.
            int firstError = -1;
            ErrorCheckProject checkError;
            string message;
            // The message from CheckProject becomes the assertion text, so a failing check shows
            // the project's own reason.
            Assert.True(project.CheckProject(ref firstError, false, out checkError, out message), message);
        }

        /// <summary>Saves, opens the file again and saves that: both files are the same.</summary>
        private static T SaveAndOpenAgain<T>(T project, string template) where T : JalvirixProject
        {
            // The "N" format gives 32 hex digits with no hyphens, so each call gets its own
            // .ibmaps file and repeated runs never clash.
            string path = Path.Combine(Path.GetTempPath(), "hvacproject-" + Guid.NewGuid().ToString("N") + ".ibmaps");
            try
            {
                XmlDocument saved = Save(project, template);
                // Saved by this version: opening it rebuilds no signals.
                ((XmlElement)saved.SelectSingleNode("/Project/Header")).SetAttribute("Version", QuameTix.JalvirixUtils.VersioningUtils.GetSWVersion());
                // The stamped document is written to disk so that OpenProject reads it the same
                // way it reads a user's file.
                saved.Save(path);
                // IsType fails unless the file opens as the same project type T, and it returns
                // the project already typed for the caller.
                T reopened = Assert.IsType<T>(TestSupport.OpenProject(path));
                // The second save uses the reopened project and the temp file as its base. Equal
                // OuterXml means the round trip lost or changed nothing.
                Assert.Equal(saved.OuterXml, Save(reopened, path).OuterXml);
                return reopened;
            }
            finally
            {
                // The temp file is removed in finally, so it is deleted even when an assertion
                // above throws.
                File.Delete(path);
            }
        }

        /// <summary>Types a value into a cell of the grid as a user does, then leaves the cell.</summary>
        private static void Type(DataGridView grid, int column, int row, string text, int nextColumn)
        {
            // The cell is made current first, because BeginEdit only works on the current cell.
            grid.CurrentCell = grid[column, row];
            // BeginEdit(true) selects the cell's whole text, so the text set next replaces it and
            // does not add to it.
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            // Moving to another cell ends the edit and commits it. nextColumn must differ from
            // column, or the cell is never left and nothing is committed.
            grid.CurrentCell = grid[nextColumn, row];
        }

        /// <summary>Raises an event of the form as the form itself does after a bus scan.</summary>
        private static void Raise(Form form, string name, object sender, EventArgs args)
        {
            // A field-like C# event keeps its delegate in a private instance field of the same
            // name. GetField only searches the form's runtime type, and if no handler is attached
            // the value is null and DynamicInvoke throws NullReferenceException.
            Delegate handler = (Delegate)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
            // DynamicInvoke calls every handler in the invocation list with sender and args. An
            // exception from a handler arrives wrapped in TargetInvocationException.
            handler.DynamicInvoke(sender, args);
        }

        /// <summary>Fills the first Panasonic line with VRF units 0..count-1 (unit 0 the master), as a bus scan does.</summary>
        private static void ScanPanasonicLine(Form form, ExternalPA external, int count)
        {
            // The line is built from the first entry of the external's _linesList, so the template
            // must already hold at least one line.
            PALine line = new PALine(external._linesList[0]);
            // For count 2 this gives unit 0 (the master, indoor 0) and unit 1 (indoor 1). Every
            // unit is an enabled VRF unit on outdoor unit 0 with an empty description.
            line.unitsList = Enumerable.Range(0, count).Select(i => new PAUnit { idx = i, enabled = true, type = PAUnitType.VRF, outdoorUnit = 0, indoorUnit = i, isMaster = i == 0, description = "" }).ToList();
            ((frmExternalPA)form).InitializeLinesArray(new List<PALine> { line });
            ((frmExternalPA)form).FillLinesTreeView();
            // The lines array and the tree are filled first, and then InitializePALine is raised
            // with the new line as its sender.
            Raise(form, "InitializePALine", line, new MyEventArgs());
        }

        /// <summary>
        /// A scan delivers an outdoor master and an indoor unit, a third unit is added by hand, and
        /// the test then checks signals, the project check, the XBL output and the save round trip.
        /// </summary>
        [Fact]
        public void Knx_fujitsu_units_from_a_scan_and_one_added_after_get_their_signals_build_the_XBL_and_are_saved_once_and_opened_again()
        {
            string template = Path.Combine(Templates, "KNX - Fujitsu VRF.tmpl");
            JalvirixProjectKnxFj project = Assert.IsType<JalvirixProjectKnxFj>(TestSupport.OpenProject(template));
            // This holds the KNX objects the template has before any unit exists. The assertion
            // after the form closes requires that the units add to this count.
            int general = project.mInternal._knxObjects.Count;
            // Both scanned units are on refrigerant circuit 1: unit 0 is the outdoor master and
            // unit 3 is the indoor unit "Hall". Their extra parameters come from the template's
            // default air unit.
            List<FjAirUnit> units = new List<FjAirUnit>
            {
                new FjAirUnit { idx = 0, enabled = true, refrigID = 1, unitID = 0, isIndoor = false, isMaster = true, description = "0", extraParameters = project.mExternal.defAirUnit.LoadDefaultParams() },
                new FjAirUnit { idx = 1, enabled = true, refrigID = 1, unitID = 3, isIndoor = true, description = "Hall", extraParameters = project.mExternal.defAirUnit.LoadDefaultParams() },
            };

            using (Form form = project.LoadExternalForm())
            {
                // The project's external settings are loaded into the form before any event is
                // raised on it.
                project.LoadExternalConfigOptions(form);
                // InitializeUnits receives the list itself as its sender, so the form works with
                // the same list object that the test adds to afterwards.
                Raise(form, "InitializeUnits", units, EventArgs.Empty);
                // The form keeps the scanned list as its own and adds a new unit to it before it
                // hands the unit to the project, as Add unit does after Discover units.
                FjAirUnit added = new FjAirUnit { idx = 2, refrigID = 1, unitID = 2, isIndoor = true, isManual = true, description = "Meeting", extraParameters = project.mExternal.defAirUnit.LoadDefaultParams() };
                units.Add(added);
                Raise(form, "AddUnit", added, EventArgs.Empty);
            }

            Assert.True(project.mExternal._fjObjects.Count(x => x.airUnitID == 1) > 0);
            Assert.True(project.mExternal._fjObjects.Count(x => x.airUnitID == 0) > 0);
            // KNX objects and Fujitsu signals must be equal in number, so no unit has signals on
            // only one side.
            Assert.Equal(project.mInternal._knxObjects.Count, project.mExternal._fjObjects.Count);
            Assert.True(project.mInternal._knxObjects.Count > general);
            AssertChecked(project);
            // The XBL writer reads every unit's extra parameters, which come from the template's defaults.
            Assert.NotNull(JalvirixXBL.GenerateXBLFile(project));

            JalvirixProjectKnxFj reopened = SaveAndOpenAgain(project, template);
            Assert.Equal("Hall", reopened.mExternal._airUnits[1].description);
            // Three is the two scanned units plus the added one. Because the unit reaches both the
            // form's list and AddUnit, a count of four would mean it was stored twice.
            Assert.Equal(3, reopened.mExternal._airUnits.Count);
            // The number of KNX objects survives the round trip as well, so no signal is rebuilt
            // or dropped on opening.
            Assert.Equal(project.mInternal._knxObjects.Count, reopened.mInternal._knxObjects.Count);
        }

        /// <summary>
        /// Checking a group node in the Mitsubishi Electric controller tree must enable that group
        /// and create its signals, and the state must survive a save and reopen.
        /// </summary>
        [Fact]
        public void Knx_mitsubishi_group_checked_in_the_tree_gets_its_signals_and_is_saved_and_opened_again()
        {
            string template = Path.Combine(Templates, "KNX - Mitsubishi Electric.tmpl");
            JalvirixProjectKnxMe project = Assert.IsType<JalvirixProjectKnxMe>(TestSupport.OpenProject(template));

            using (Form form = project.LoadExternalForm())
            {
                project.LoadExternalConfigOptions(form);
                // Find searches nested controls because its second argument is true, and Single
                // throws unless exactly one control named tv_g50 exists.
                TriStateTreeView tree = (TriStateTreeView)form.Controls.Find("tv_g50", true).Single();
                // Nodes[0] is the first controller and its child Nodes[2] is the third group.
                // Checking that node is the only change the test makes.
                tree.SetChecked(tree.Nodes[0].Nodes[2], TriStateTreeView.CheckState.Checked);
            }

            // The controller's own signals and those of group 3.
            Assert.True(project.mExternal._g50List[0].groups[2].enabled);
            // The IDs match the tree indices used above: controller 0 and group index 2.
            Assert.Contains(project.mExternal._meObjects, x => x.g50ID == 0 && x.groupID == 2);
            Assert.Equal(project.mInternal._knxObjects.Count, project.mExternal._meObjects.Count);
            AssertChecked(project);

            JalvirixProjectKnxMe reopened = SaveAndOpenAgain(project, template);
            // The group's enabled flag is saved and reopened, and so is the number of Mitsubishi
            // Electric signals.
            Assert.True(reopened.mExternal._g50List[0].groups[2].enabled);
            Assert.Equal(project.mExternal._meObjects.Count, reopened.mExternal._meObjects.Count);
        }

        /// <summary>
        /// A scanned Panasonic line gives its units signals, a description set in the grid reaches
        /// the unit, and both survive a save and reopen.
        /// </summary>
        [Fact]
        public void Knx_panasonic_line_units_from_a_scan_get_their_signals_are_edited_and_saved_and_opened_again()
        {
            string template = Path.Combine(Templates, "KNX - Panasonic.tmpl");
            JalvirixProjectKnxPA project = Assert.IsType<JalvirixProjectKnxPA>(TestSupport.OpenProject(template));

            using (Form form = project.LoadExternalForm())
            {
                project.LoadExternalConfigOptions(form);
                // The form is shown so its controls have handles, as on screen, before the grid
                // and tree are filled.
                form.Show();
                // With count 2 the line holds master unit 0 and unit 1, and unit 1 is the one
                // edited next.
                ScanPanasonicLine(form, project.mExternal, 2);
                DataGridView grid = (DataGridView)form.Controls.Find("dgv_units", true).Single();
                // Column 5 of row 1 is the description cell of unit 1. Its Value is set directly,
                // without an editing control.
                grid.Rows[1].Cells[5].Value = "Office";
            }

            Assert.Equal("Office", project.mExternal._linesList[0].unitsList[1].description);
            Assert.Contains(project.mExternal._paObjects, x => x.lineIdx == 0 && x.unitID == 1);
            Assert.Equal(project.mInternal._knxObjects.Count, project.mExternal._paObjects.Count);
            AssertChecked(project);

            JalvirixProjectKnxPA reopened = SaveAndOpenAgain(project, template);
            Assert.Equal("Office", reopened.mExternal._linesList[0].unitsList[1].description);
            Assert.Equal(project.mExternal._paObjects.Count, reopened.mExternal._paObjects.Count);
        }

        /// <summary>
        /// Enabling a Samsung unit row and typing its IU number and description in the grid must
        /// create signals, and the values must survive a save and reopen.
        /// </summary>
        [Fact]
        public void Knx_samsung_unit_typed_in_the_form_gets_its_signals_and_is_saved_and_opened_again()
        {
            string template = Path.Combine(Templates, "KNX - Samsung NASA.tmpl");
            JalvirixProjectKnxSm project = Assert.IsType<JalvirixProjectKnxSm>(TestSupport.OpenProject(template));
            // This holds the KNX objects the template has before any unit row is enabled. The
            // project must end with more than this.
            int broadcast = project.mInternal._knxObjects.Count;

            using (Form form = project.LoadExternalForm())
            {
                project.LoadExternalConfigOptions(form);
                form.Show();
                DataGridView grid = (DataGridView)form.Controls.Find("dgv_units", true).Single();
                // Column 0 is the row's enable checkbox. Setting it turns unit 1 on, which the
                // assertion after the form closes confirms.
                grid[0, 1].Value = true;
                grid.CurrentCell = grid[0, 1];
                // Column 2 is the IU cell. Typing "5" and leaving for column 5 sets indoorUnit to
                // 5.
                Type(grid, 2, 1, "5", 5);
                // Each typed value reaches the project as the cell is left.
                Assert.Equal(5, project.mExternal._unitList[1].indoorUnit);
                // Column 5 holds the description, and leaving for column 1 commits "Hall".
                Type(grid, 5, 1, "Hall", 1);
                Assert.Equal("Hall", project.mExternal._unitList[1].description);
            }

            Assert.True(project.mExternal._unitList[1].enabled);
            Assert.True(project.mInternal._knxObjects.Count > broadcast);
            Assert.Equal(project.mInternal._knxObjects.Count, project.mExternal._smObjects.Count);
            AssertChecked(project);

            JalvirixProjectKnxSm reopened = SaveAndOpenAgain(project, template);
            Assert.Equal("Hall", reopened.mExternal._unitList[1].description);
            // Every KNX object's AllowedValues, compared in order, must be the same after
            // reopening.
            Assert.Equal(project.mInternal._knxObjects.Select(x => x.AllowedValues), reopened.mInternal._knxObjects.Select(x => x.AllowedValues));
        }

        [Fact]
        public void Samsung_iu_typed_over_several_selected_units_reaches_each_of_them_whole()
        {
            JalvirixProjectKnxSm project = Assert.IsType<JalvirixProjectKnxSm>(TestSupport.OpenProject(Path.Combine(Templates, "KNX - Samsung NASA.tmpl")));

            using (Form form = project.LoadExternalForm())
            {
                project.LoadExternalConfigOptions(form);
                form.Show();
                DataGridView grid = (DataGridView)form.Controls.Find("dgv_units", true).Single();
                // The IU cells of units 1 to 3 are selected, then the user clicks the second one
                // and types 12.
                grid.ClearSelection();
                // Rows 0 to 2 in column 2 hold the IU cells of the first three units.
                for (int row = 0; row < 3; row++)
                    grid[2, row].Selected = true;
                BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                // Calling the private mouse-down handler for column 2, row 1 with the left button
                // stands in for the click, which the form sees while all three cells are still
                // selected.
                typeof(frmExternalSM).GetMethod("dgv_units_CellMouseDown", flags)
                    .Invoke(form, new object[] { grid, new DataGridViewCellMouseEventArgs(2, 1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
                grid.CurrentCell = grid[2, 1];
                grid.BeginEdit(true);
                grid.EditingControl.Text = "1";
                // .NET's grid reports the cell dirty on this first key; Mono's reports nothing.
                typeof(frmExternalSM).GetMethod("dgv_units_CurrentCellDirtyStateChanged", flags).Invoke(form, new object[] { grid, EventArgs.Empty });
                // The whole value "12" replaces the first keystroke before the cell is left.
                grid.EditingControl.Text = "12";
                // Leaving the cell commits the edit. The assertion below requires all three
                // selected units to get 12 and not the "1" from the first keystroke.
                grid.CurrentCell = grid[5, 1];
            }

            Assert.Equal(new[] { 12, 12, 12 }, project.mExternal._unitList.Take(3).Select(x => x.indoorUnit));
        }

        /// <summary>
        /// One scanned indoor unit must get a horizontal airflow status whose state table equals
        /// that of its setting.
        /// </summary>
        [Fact]
        public void Bacnet_fujitsu_indoor_unit_from_a_scan_shows_its_horizontal_airflow_status_with_the_states_of_its_setting()
        {
            string template = Path.Combine(Templates, "BACnet Server - Fujitsu VRF.tmpl");
            JalvirixProjectBacnetFj project = Assert.IsType<JalvirixProjectBacnetFj>(TestSupport.OpenProject(template));
            // On the BACnet Fujitsu project mExternal is a non-public field, so it is read through
            // reflection.
            ExternalFj external = (ExternalFj)typeof(JalvirixProjectBacnetFj).GetField("mExternal", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(project);
            List<FjAirUnit> units = new List<FjAirUnit>
            {
                new FjAirUnit { idx = 0, enabled = true, refrigID = 1, unitID = 3, isIndoor = true, description = "Hall", extraParameters = external.defAirUnit.LoadDefaultParams() },
            };

            using (Form form = project.LoadExternalForm())
            {
                project.LoadExternalConfigOptions(form);
                Raise(form, "InitializeUnits", units, EventArgs.Empty);
            }

            AssertChecked(project);
            // The status reads back the positions the setting writes: both use the same state table.
            XmlDocument saved = Save(project, template);
            // The XPath picks the BACnetObject whose BACName child has this text and reads its LUT
            // child. If there is no match, SelectSingleNode returns null and the test fails with
            // NullReferenceException.
            string setting = saved.SelectSingleNode("//BACnetObject[BACName='IU_01_03_AirFlowDirHZ_Setting']/LUT").InnerText;
            Assert.Equal(setting, saved.SelectSingleNode("//BACnetObject[BACName='IU_01_03_AirFlowDirHZ_Status']/LUT").InnerText);
        }

        /// <summary>
        /// Enabling one Samsung unit row on the BACnet side must label the WindFree signal's binary
        /// states Off and On.
        /// </summary>
        [Fact]
        public void Bacnet_samsung_indoor_unit_shows_off_on_for_windfree()
        {
            string template = Path.Combine(Templates, "BACnet Server - Samsung NASA.tmpl");
            JalvirixProjectBacnetSm project = Assert.IsType<JalvirixProjectBacnetSm>(TestSupport.OpenProject(template));

            using (Form form = project.LoadExternalForm())
            {
                project.LoadExternalConfigOptions(form);
                form.Show();
                DataGridView grid = (DataGridView)form.Controls.Find("dgv_units", true).Single();
                // Checking column 0 enables unit 1. Making that cell current and then moving to
                // column 5 leaves the checkbox cell, which commits it.
                grid[0, 1].Value = true;
                grid.CurrentCell = grid[0, 1];
                grid.CurrentCell = grid[5, 1];
            }

            // First throws unless some BACnet object's name ends with "_WindFree_S", so a missing
            // signal fails the test here.
            var windFree = project.mInternal._bacObjects.First(x => x.Name.EndsWith("_WindFree_S"));
            // WindFree is 0-Disable, 1-Enable.
            Assert.Equal(new[] { "Off", "On" }, new[] { project.mInternal._binaryStateValues[windFree.LutIndex].InactiveText, project.mInternal._binaryStateValues[windFree.LutIndex].ActiveText });
            AssertChecked(project);
        }

        /// <summary>
        /// A one-unit Panasonic line on the BACnet side must label the "Allow On/Off from RC"
        /// signal's states "Not allow" and "Allow".
        /// </summary>
        [Fact]
        public void Bacnet_panasonic_unit_from_a_scan_shows_not_allow_for_0_on_its_allow_signals()
        {
            string template = Path.Combine(Templates, "BACnet Server - Panasonic.tmpl");
            JalvirixProjectBACnetPA project = Assert.IsType<JalvirixProjectBACnetPA>(TestSupport.OpenProject(template));

            using (Form form = project.LoadExternalForm())
            {
                project.LoadExternalConfigOptions(form);
                form.Show();
                // With count 1 the line holds only master unit 0.
                ScanPanasonicLine(form, project.mExternal, 1);
            }

            // Contains is used because only this part of the object's name is fixed.
            var allow = project.mInternal._bacObjects.First(x => x.Name.Contains("Allow On/Off from RC_S"));
            // 0 is "Not allow" and 1 "Allow", as the signal's allowed values say.
            Assert.Equal("Not allow", project.mInternal._binaryStateValues[allow.LutIndex].InactiveText);
            Assert.Equal("Allow", project.mInternal._binaryStateValues[allow.LutIndex].ActiveText);
            AssertChecked(project);
        }
    }
}
