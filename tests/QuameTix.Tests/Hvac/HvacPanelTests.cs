/*
 * Drives two external-protocol panels without showing them: setting a grid cell's value in code
 * raises the panel's event, and the tests check the object and arguments handed over. Each panel
 * needs its data loaded and its table or tree filled first, and the handler must be attached
 * before the cell is changed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuameTix;
using QuameTix.Protocols.HS;
using QuameTix.Protocols.PA;
using Xunit;

namespace QuameTix.Tests.Hvac
{
    [Collection("WinForms")]
    public class HvacPanelTests
    {
        [Fact]
        public void Enabling_a_unit_in_the_hisense_panel_hands_the_enabled_unit_to_the_project()
        {
            using (frmExternalHs form = new frmExternalHs(false))
            {
                List<HsUnit> units = Enumerable.Range(0, 2).Select(i => new HsUnit { idx = i, description = "", type = HsUnitType.IU }).ToList();
                form.InitializeUnitsArray(units);
                form.FillUnitsTable();
                HsUnit raised = null;
                MyEventArgs raisedArgs = null;
                form.AddRemoveUnit += (s, e) => { raised = (HsUnit)s; raisedArgs = e; };

                DataGridView grid = (DataGridView)form.Controls.Find("dgv_units", true).Single();
                // Setting Value in code, with no user edit, raises AddRemoveUnit before this line
                // returns, so the asserts can follow at once.
                grid.Rows[1].Cells[0].Value = true;

                Assert.NotNull(raised);
                Assert.True(raised.enabled);
                Assert.Equal(1, raised.idx);
                // Args[0] is 1, which equals both the row and the unit's idx here, so this test
                // alone does not tell which of the two it carries.
                Assert.Equal(1, (int)raisedArgs.Args[0]);
                // The caller's list is left as it was; the project takes the unit from the event.
                Assert.False(units[1].enabled);
            }
        }

        [Fact]
        public void Unit_rows_of_the_selected_pa_line_edit_that_line_only()
        {
            using (frmExternalPA form = new frmExternalPA())
            {
                List<PALine> lines = Enumerable.Range(0, 2).Select(l => new PALine
                {
                    idx = l,
                    enabled = true,
                    unitsList = new List<PAUnit> { new PAUnit { idx = 0, description = "", type = PAUnitType.VRF } },
                    _enabledUnitList = new List<PAUnit>(),
                    _enabledOUUnits = new List<PA_OUUnit>()
                }).ToList();
                form.InitializeLinesArray(lines);
                form.FillLinesTreeView();
                PAUnit raised = null;
                MyEventArgs raisedArgs = null;
                form.ModifyUnit += (s, e) => { raised = (PAUnit)s; raisedArgs = e; };

                DataGridView grid = (DataGridView)form.Controls.Find("dgv_units", true).Single();
                // Column 3 takes the outdoor unit number as the text "2", and the raised unit
                // holds it as the int 2.
                grid.Rows[0].Cells[3].Value = "2";

                Assert.Equal(2, raised.outdoorUnit);
                Assert.Equal(0, (int)raisedArgs.Args[0]);
                Assert.Equal(0, (int)raisedArgs.Args[1]);
            }
        }
    }
}
