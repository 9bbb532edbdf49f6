/*
 * Covers the DALI port dialogs and a project change event. The group, scene and binary-input
 * dialogs fill their tables from the lists they are given, and SaveConfiguration checks the tables
 * and builds the dialog's result lists. A changed unit or input comes back as a new object, so the
 * caller's lists keep their values until the caller takes the results. An unchanged unit stays the
 * same instance. The address dialog offers the addresses free among the scanned units, and the
 * last test checks that enabling a channel in the DALI form marks the project as changed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.DALI.External;
using Xunit;

namespace QuameTix.Tests.Dali
{
    // The port's groups and scenes edited in their tables, and the new short address picked for
    // a scanned unit.
    [Collection("WinForms")]
    public class DaliFormsTests
    {
        /// <summary>
        /// Unit A at address 0 with no groups or scenes, and unit B at address 1 in group 4 with
        /// scene 0 at 30.
        /// </summary>
        private static List<DaliEcg> TwoUnits()
        {
            List<DaliEcg> ecgs = new List<DaliEcg>();
            ecgs.Add(JalvirixDali.CreateDefaultECG(ecgs, 0, "A"));
            ecgs.Add(JalvirixDali.CreateDefaultECG(ecgs, 1, "B"));
            ecgs[1].groups.Add(4);
            ecgs[1].scenes.Add(new DaliScene { sceneIndex = 0, percent = 30 });
            return ecgs;
        }

        [Fact]
        public void GroupMembershipEditedInTheTableChangesOnlyThatUnit()
        {
            List<DaliEcg> ecgs = TwoUnits();
            // Sixteen groups, numbered 0 to 15.
            List<DaliGroup> groups = Enumerable.Range(0, 16).Select(i => new DaliGroup { index = i, description = "Group " + i }).ToList();

            using (frmDaliGroups form = new frmDaliGroups(ecgs, groups))
            {
                // Column 0 is not a group, so group 15 is column 16; this puts unit A in group 15.
                form.dgv_members.Rows[0].Cells[1 + 15].Value = true;
                // Column 1 of a group's row is its enabled flag.
                form.dgv_groups.Rows[15].Cells[1].Value = true;
                form.SaveConfiguration();

                Assert.Equal(new[] { 15 }, form.ecgList[0].groups);
                // Unit B was not changed, so it is the very object passed in.
                Assert.Same(ecgs[1], form.ecgList[1]);
                Assert.True(form.groups[15].enabled);
                Assert.Same(groups[0], form.groups[0]);
                // The port's own unit is untouched until the caller takes the result.
                Assert.Empty(ecgs[0].groups);
            }
        }

        [Fact]
        public void SceneLevelsOutsidePercentAreRefused()
        {
            List<DaliEcg> ecgs = TwoUnits();
            using (frmDaliScenes form = new frmDaliScenes(ecgs))
            {
                // Unit B's scene 0 at 30 is shown in column 1, so scene n is in column 1 + n.
                Assert.Equal("30", form.dgv_scenes.Rows[1].Cells[1].Value);
                // Unit A gets scene 3 at 75.
                form.dgv_scenes.Rows[0].Cells[1 + 3].Value = "75";
                // An empty cell removes unit B's scene 0.
                form.dgv_scenes.Rows[1].Cells[1].Value = "";
                Assert.True(form.SaveConfiguration());

                DaliScene scene = Assert.Single(form.ecgList[0].scenes);
                Assert.Equal(3, scene.sceneIndex);
                Assert.Equal(75, scene.percent);
                Assert.Empty(form.ecgList[1].scenes);
                // The caller's unit B still has its scene; only the dialog's result lost it.
                Assert.Single(ecgs[1].scenes);

                // 101 is above 100 percent, so saving is refused.
                form.dgv_scenes.Rows[0].Cells[1].Value = "101";
                Assert.False(form.SaveConfiguration());
            }
        }

        [Fact]
        public void NewShortAddressIsOneNoOtherUnitHas()
        {
            List<DaliScannedEcg> scanned = new List<DaliScannedEcg>
            {
                new DaliScannedEcg { shortAddr = 0 },
                new DaliScannedEcg { shortAddr = 1 },
                new DaliScannedEcg { shortAddr = -1, randomAddr = 0xEA47 }
            };
            using (frmChgAddress form = new frmChgAddress(1, scanned, false))
            {
                ComboBox addresses = form.Controls.OfType<ComboBox>().Single();
                List<string> offered = addresses.Items.Cast<string>().ToList();
                // "na" is followed by addresses up to 63, 64 items in all: 0 is left out because a
                // scanned unit holds it, while 1 is offered although a scanned unit also holds it.
                Assert.Equal("na", offered[0]);
                Assert.DoesNotContain("0", offered);
                Assert.Contains("1", offered);
                Assert.Equal("63", offered.Last());
                Assert.Equal(64, offered.Count);

                // PerformClick only clicks a button that can be selected, and that needs the form
                // shown.
                form.Show();
                addresses.SelectedItem = "na";
                form.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
                // Choosing "na" gives 255.
                Assert.Equal(255, form.newAddress);
            }
        }

        [Fact]
        public void BinaryInputEditedInTheTableIsTakenAndABadStepTimeRefused()
        {
            // One input with a time of 500, so a change to 800 can be seen.
            List<DaliBinaryInput> inputs = new List<DaliBinaryInput> { new DaliBinaryInput { index = 0, time = 500, cyclicTime = 10, level = 100 } };
            List<DaliGroup> groups = Enumerable.Range(0, 16).Select(i => new DaliGroup { index = i }).ToList();
            using (frmDaliBinaryInputs form = new frmDaliBinaryInputs(inputs, TwoUnits(), groups))
            {
                // Columns used: 1 mode, 5 dimmer mode, 6 time, 7 target, 8 group index.
                DataGridViewCellCollection cells = form.dgv_inputs.Rows[0].Cells;
                cells[1].Value = "Dimmer";
                cells[5].Value = "Step Up";
                cells[6].Value = "800";
                cells[7].Value = "Group";
                cells[8].Value = "7";
                Assert.True(form.SaveConfiguration());

                DaliBinaryInput bi = Assert.Single(form.BinaryInputs);
                Assert.Equal(DaliBiMode.DIMMER, bi.workingMode);
                Assert.Equal(DaliBiDimmerMode.STEP_UP, bi.dimmerMode);
                Assert.Equal(800, bi.time);
                Assert.Equal(DaliBiTarget.GROUP, bi.targetMode);
                Assert.Equal(7, bi.groupIndex);
                // The port's own input is untouched until the caller takes the result.
                Assert.Equal(DaliBiMode.DISABLED, inputs[0].workingMode);

                // 2500 is refused as a step time.
                cells[6].Value = "2500";
                Assert.False(form.SaveConfiguration());
                // A refused save keeps the result of the last accepted one.
                Assert.Equal(800, form.BinaryInputs[0].time);
            }
        }

        [Fact]
        public void Checking_a_channel_root_marks_the_project_as_changed()
        {
            // A new project from the DALI server template.
            QuameTix.Projects.JalvirixProject project = ProjectFiles.New("BACnet Server - DALI");
            bool changed = false;
            project.UpdateNeedSave += (s, e) => changed = true;
            // Empty handlers for the grid events, so only the need-save event is observed.
            project.StopUpdateSignalsGridView += (s, e) => { };
            project.UpdateSignalsGridView += (s, e) => { };
            frmExternalDali form = (frmExternalDali)project.LoadExternalForm();
            project.LoadExternalConfigOptions(form);
            // The first root node is the channel, selected so the add button puts the units under
            // it.
            TreeNode channel = form.tv_devices.Nodes[0];
            form.tv_devices.SelectedNode = channel;
            // Three units added through the form's add handler, called with a null sender.
            for (int i = 0; i < 3; i++)
                typeof(frmExternalDali).GetMethod("b_addECG_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, new object[] { null, System.EventArgs.Empty });
            // Reset after the adds, so only the check below can set the flag.
            changed = false;

            // Enables the channel's three units at once; the last one tells the project.
            form.tv_devices.SetChecked(channel, QuameTix.TriStateTreeView.CheckState.Checked);

            Assert.True(changed);
        }
    }
}
