/*
 * Tests that the KNX projects built on the SM and ME external protocols keep their internal KNX
 * object list and their external object list in step while signals are created. Open loads a
 * template through ProjectParser and asserts the exact project type. Each test then sets
 * operating-mode options on the project's internal config and creates signals. The SM theory
 * checks that configIDs on both sides run 0, 1, … in list order after one unit's signals are
 * inserted ahead of another's. The ME theory checks that GetSignalsToAdd predicts exactly how many
 * signals CreateGroupSignals adds to each side.
 */
using System;
using System.IO;
using System.Linq;
using QuameTix.Projects;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.ME;
using QuameTix.Protocols.SM;
using Xunit;

namespace QuameTix.Tests.Hvac
{
    /// <summary>
    /// The KNX projects of the Samsung and Mitsubishi buses shift the IDs of the signals that follow
    /// a unit or group by the count GetSignalsToAdd gives, then create the signals: the two must
    /// agree, or IDs are left with gaps or given twice.
    /// </summary>
    [Collection("WinForms")]
    public class KnxSignalCountTests
    {
        /// <summary>
        /// Reads the template from the templates folder under the test output directory, with false
        /// as the third InitializeProject argument. It asserts both a successful parse and the
        /// requested project type. It gives UpdateSignalsGridView and UpdateNeedSave empty
        /// handlers, so nothing outside the test reacts when signal creation raises them.
        /// </summary>
        private static T Open<T>(string template) where T : JalvirixProject
        {
            ProjectParser parser = new ProjectParser();
            Project_Error error;
            Assert.True(parser.InitializeProject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", template), out error, false));
            T project = Assert.IsType<T>(parser.Project);
            project.UpdateSignalsGridView += (s, e) => { };
            project.UpdateNeedSave += (s, e) => { };
            return project;
        }

        /// <summary>
        /// The theory runs once per InlineData row: three of the four bit-control and bit-status
        /// combinations, with both off left out.
        /// </summary>
        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        [InlineData(true, true)]
        public void Samsung_unit_signals_inserted_before_the_others_keep_the_ids_consecutive_and_paired(bool bitControl, bool bitStatus)
        {
            // A fresh project is opened for every SmUnitType value, so signals made for one type
            // never shift the IDs checked for the next.
            foreach (SmUnitType type in Enum.GetValues(typeof(SmUnitType)))
            {
                JalvirixProjectKnxSm project = Open<JalvirixProjectKnxSm>("KNX - Samsung NASA.tmpl");
                OperatingMode opMode = project.mInternal.operatingModeConfig;
                opMode.Dpt5001Enabled = true;
                opMode.BitControlEnabled = bitControl;
                opMode.BitStatusEnabled = bitStatus;
                // DPT 5.001 and the fan speed DPT are fixed, so only the two bit options vary
                // between theory rows.
                project.mInternal.fanSpeedConfig.DptValue = DptFanSpeed.DPT_5001;
                // The second unit's signals come first; the first unit's go before them.
                project.CreateUnitSignals(new SMUnit { idx = 1, type = type, tempSensor = SmTempSensor.ENABLED, description = "" });
                project.CreateUnitSignals(new SMUnit { idx = 0, type = type, tempSensor = SmTempSensor.ENABLED, description = "" });

                // The expected list is 0 to count-1 with count taken from the internal side. A
                // gap, a duplicate, or an external list of a different length then fails one of
                // the two comparisons. For example, if unit 0 added 10 signals but unit 1's were
                // shifted by 9, ID 9 would appear twice.
                int count = project.mInternal._knxObjects.Count;
                Assert.Equal(Enumerable.Range(0, count), project.mInternal._knxObjects.Select(x => (int)x.ConfigID));
                Assert.Equal(Enumerable.Range(0, count), project.mExternal._smObjects.Select(x => x.configID));
            }
        }

        /// <summary>
        /// Both bits on is not among the cases here.
        /// </summary>
        [Theory]
        [InlineData(false, false)]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void Mitsubishi_group_count_is_what_the_group_gets_on_both_sides(bool bitControl, bool bitStatus)
        {
            // Only these four group types are tried, not every MEGroupType value.
            foreach (MEGroupType type in new[] { MEGroupType.AC, MEGroupType.LC, MEGroupType.FU, MEGroupType.BU })
            {
                JalvirixProjectKnxMe project = Open<JalvirixProjectKnxMe>("KNX - Mitsubishi Electric.tmpl");
                OperatingMode opMode = project.mInternal.operatingModeConfig;
                opMode.BitControlEnabled = bitControl;
                opMode.BitStatusEnabled = bitStatus;
                MeGroup group = new MeGroup { idx = 0, description = "", enabled = true, mnetAddr = 1, type = type, fanSpeed = 3 };
                MeController controller = new MeController { enabled = true, description = "", IP = "127.0.0.1", model = ControllerModel.AE_200, groups = new[] { group }.ToList() };
                // Clearing the template's controllers makes the test controller the only entry, at
                // position 0, the index passed to CreateControllerSignals and CreateGroupSignals.
                project.mExternal._g50List.Clear();
                project.mExternal._g50List.Add(controller);
                project.CreateControllerSignals(controller, 0);
                // Counted after the controller's own signals, so the differences checked below
                // measure only what the group adds.
                int internalBefore = project.mInternal._knxObjects.Count, externalBefore = project.mExternal._meObjects.Count;

                // The prediction is taken before CreateGroupSignals runs, with the same
                // operating-mode, fan-speed, temperature-sensor and vane-position configs the
                // project holds.
                int expected = project.GetSignalsToAdd(0, controller.model, controller.compatibility, group, opMode,
                    project.mInternal.fanSpeedConfig, project.mInternal.tempSensorConfig, project.mInternal.vanePositionConfig);
                project.CreateGroupSignals(controller, 0, 1);

                // Both sides must grow by exactly the predicted count. If they grow by more or
                // less, the IDs shifted by that count end up with gaps or repeats.
                Assert.Equal(expected, project.mInternal._knxObjects.Count - internalBefore);
                Assert.Equal(expected, project.mExternal._meObjects.Count - externalBefore);
            }
        }
    }
}
