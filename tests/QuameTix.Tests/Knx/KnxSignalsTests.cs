/*
 * Tests of the KNX signal handling: cell values checked by their column, sending group addresses
 * numbered over a grid selection, the KNX rows paired with broadcast DALI commands in a KNX to
 * DALI template, and the enabled flag read from a V4 signal file. The first two tests build an
 * InternalKnx and a bare DataGridView directly. The DALI test opens the template from the test
 * output folder and reads the external DALI list through a private field. The V4 test writes its
 * own tab-separated file to a temporary path and deletes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QuameTix.Projects;
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.DALI.External;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.External;
using QuameTix.Protocols.KNX.Internal;
using Xunit;

namespace QuameTix.Tests.Knx
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so these never overlap the other
    /// tests in the WinForms collection.
    /// </summary>
    [Collection("WinForms")]
    public class KnxSignalsTests
    {
        [Fact]
        public void Edited_cells_are_checked_by_column()
        {
            InternalKnx knx = new InternalKnx(false);
            string message;
            RowValidation result;

            // A DPT is accepted in the "number: name" form the grid shows; a bare name is refused,
            // and the result names the fault as ERROR_FORMAT.
            Assert.True(knx.CheckAllowedValue(InternalKnx._COL_DPT, "9.001: temperature (ºC)", out message, out result));
            Assert.False(knx.CheckAllowedValue(InternalKnx._COL_DPT, "temperature", out message, out result));
            Assert.Equal(RowValidation.ERROR_FORMAT, result);

            // An empty sending address is accepted and given one later; a wrong one is not.
            Assert.True(knx.CheckAllowedValue(InternalKnx._COL_SENDING, "", out message, out result));
            // An empty sending address passes the check, but a malformed one fails it.
            Assert.False(knx.CheckAllowedValue(InternalKnx._COL_SENDING, "1/8/1", out message, out result));
            // A listening list is refused when any one of its comma-separated addresses is wrong,
            // here only the second.
            Assert.False(knx.CheckAllowedValue(InternalKnx._COL_LISTENING, "1/1/1,32/0/0", out message, out result));
        }

        [Fact]
        public void Auto_enumeration_numbers_the_selected_sending_addresses_from_top_to_bottom()
        {
            InternalKnx knx = new InternalKnx(false);
            // Three switch objects at indexes 0 to 2, described "Signal 0" to "Signal 2".
            for (int i = 0; i < 3; i++)
            {
                knx.CreateKNXObject(i, i, "1.001: switch", "Signal " + i, true, false, false, true, false, true, 3, 0, "", "", false, false);
            }
            List<string> shown = new List<string>();
            // Records, in order, the new value that each cell change reports; this is the text the
            // main window would write into the grid.
            knx.UpdateObjectInDataGridView += (s, e) => shown.Add((string)((CellModificationModel)s).NewValue);

            using (DataGridView grid = new DataGridView())
            {
                // Columns are only needed up to the sending column, so that this cell index exists
                // in every row.
                for (int c = 0; c <= InternalKnx._COL_SENDING; c++)
                {
                    grid.Columns.Add("c" + c, "c" + c);
                }
                for (int i = 0; i < 3; i++)
                {
                    // The first cell of each row holds its 1-based row number, 1 to 3.
                    grid.Rows.Add((i + 1).ToString());
                }
                grid.ClearSelection();
                // Row 2 is selected before row 0, so the order checked below follows the rows and
                // not the order of selection; row 1 stays unselected.
                grid.Rows[2].Cells[InternalKnx._COL_SENDING].Selected = true;
                grid.Rows[0].Cells[InternalKnx._COL_SENDING].Selected = true;

                // Numbering starts at 2563, which the first selected row then shows as "1/2/3";
                // the next selected row, row 2, gets "1/2/5", and the two reports arrive in that
                // row order.
                Assert.True(knx.AutoEnumGroupAddresses(2563, 2, 3, grid.SelectedCells, 0));

                Assert.Equal("1/2/3", knx._knxObjects[0].SendingGA.AddressString);
                Assert.Equal("1/2/5", knx._knxObjects[2].SendingGA.AddressString);
                Assert.Equal(new[] { "1/2/3", "1/2/5" }, shown);

                // A selection reaching outside the sending column changes nothing.
                grid.Rows[1].Cells[InternalKnx._COL_DPT].Selected = true;
                // With one selected cell outside the sending column, the call returns false and
                // the first object keeps the address it got above.
                Assert.False(knx.AutoEnumGroupAddresses(1, 1, 3, grid.SelectedCells, 0));
                Assert.Equal("1/2/3", knx._knxObjects[0].SendingGA.AddressString);
            }
        }

        [Fact]
        public void Broadcast_fade_time_and_fade_rate_of_a_dali_port_reach_their_own_dali_commands()
        {
            // IsType fails the test unless the template opens as the KNX to DALI project class.
            JalvirixProjectKnxDali project = Assert.IsType<JalvirixProjectKnxDali>(
                TestSupport.OpenProject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "KNX - DALI.tmpl")));
            // Rebuilding the signals for the header version fills both the KNX list and the DALI
            // list read below.
            project.RecreateSignals(project.HeaderVersion);
            List<KnxComObject> knx = ((InternalKnx)project.GetInternalProtocol())._knxObjects;
            // The DALI side is reached only through the project's private mExternal field.
            List<DaliObject> dali = ((ExternalDali)typeof(JalvirixProjectKnxDali).GetField("mExternal", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(project))._dlObjects;

            // DALI command 136 stores the fade time and 137 the fade rate, as for a gear and a group.
            int fadeTime = dali.FindIndex(x => x.type == DaliSignalType.BDCAST && x.signalIndex == 136);
            // The two lists are paired by position, so the index found in the DALI list also picks
            // the KNX object for that command.
            int fadeRate = dali.FindIndex(x => x.type == DaliSignalType.BDCAST && x.signalIndex == 137);
            Assert.StartsWith("Set Fade Time", knx[fadeTime].Description);
            Assert.StartsWith("Set Fade Rate", knx[fadeRate].Description);
        }

        [Fact]
        public void A_v4_signal_row_with_its_enabled_column_cleared_is_imported_disabled()
        {
            // GetTempFileName creates the file empty; the finally block deletes it even when an
            // assertion fails.
            string file = Path.GetTempFileName();
            try
            {
                // The two rows differ only in their first field, their address (1/0/1 and 1/0/2)
                // and their last field, 1 on this row and 0 on the next.
                string on = string.Join("\t", new[] { "2", "1", "", "1-Switch", "1/0/1", "", "R", "W", "", "", "", "", "", "1" });
                string off = string.Join("\t", new[] { "3", "1", "", "1-Switch", "1/0/2", "", "R", "W", "", "", "", "", "", "0" });
                // Before the rows come two empty lines, the count line with 2, and one more empty
                // line.
                File.WriteAllLines(file, new[] { "", "", "Count=2", "", on, off });
                ExternalKnx knx = new ExternalKnx(false);
                knx.ParseKNXObjectsFromBACV4(file);

                // The objects come out in file order, so the enabled flags read true, then false.
                Assert.Equal(new[] { true, false }, knx._knxObjects.Select(x => x.Enabled));
            }
            finally { File.Delete(file); }
        }
    }
}
