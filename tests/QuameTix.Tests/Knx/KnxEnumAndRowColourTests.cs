/*
 * Tests the KNX numbering dialog and the row colours of the KNX to Modbus master grid. Enumerate
 * drives frmAutoEnumKNX without showing it: it fills the start address and increment, calls the
 * private save handler by reflection, asserts OK and returns AutoEnumResult. The colour test
 * builds rows on the project from KnxMbmProjectTests.OpenTemplate and reads the grid rows the
 * project produces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Projects;
using QuameTix.Protocols.KNX;
using Xunit;

namespace QuameTix.Tests.Knx
{
    [Collection("WinForms")]
    public class KnxEnumAndRowColourTests
    {
        private static KnxAutoEnumStruct Enumerate(string start, int increment)
        {
            // The constructor argument 3 comes back as ObjectCount 3 in the result.
            using (frmAutoEnumKNX form = new frmAutoEnumKNX(3))
            {
                form.Controls.Find("tb_startAddress", true)[0].Text = start;
                ((NumericUpDown)form.Controls.Find("nb_increment", true)[0]).Value = increment;
                // GetMethod with NonPublic finds the private handler, which is invoked with a null
                // sender.
                typeof(frmAutoEnumKNX).GetMethod("b_save_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.Equal(DialogResult.OK, form.DialogResult);
                return form.AutoEnumResult;
            }
        }

        [Fact]
        public void The_knx_numbering_dialog_keeps_the_address_level_it_was_typed_in()
        {
            KnxAutoEnumStruct three = Enumerate("2/1/10", 2);
            // A three-level address: 2<<11 | 1<<8 | 10 = 4096 + 256 + 10 = 4362.
            Assert.Equal((2 << 11) | (1 << 8) | 10, three.StartAddress);
            Assert.Equal(3, three.Level);
            Assert.Equal(2, three.Increment);
            Assert.Equal(3, three.ObjectCount);

            KnxAutoEnumStruct two = Enumerate("2/10", 1);
            // A two-level address has no middle field: 2<<11 | 10 = 4106.
            Assert.Equal((2 << 11) | 10, two.StartAddress);
            Assert.Equal(2, two.Level);
            Assert.Equal("2/10", JalvirixKnx.ConvertKNXAddressToString(two.StartAddress, two.Level));

            // A bare number is read as a one-level address.
            Assert.Equal(1, Enumerate("300", 1).Level);
        }

        [Fact]
        public void Knx_modbus_rows_on_no_device_are_drawn_in_a_visible_grey()
        {
            // That template has one RTU device, so a new row can point at it.
            JalvirixProject project = KnxMbmProjectTests.OpenTemplate();

            // The first row is on the device; the rows inserted after it are on none yet.
            project.CreateNewRow();
            project.CreateRows(2, 0);

            List<DataGridViewRow> rows;
            string message;
            Assert.True(project.PopulateSignalsGridView(out rows, out message));
            // The one new row plus the two inserted.
            Assert.Equal(3, rows.Count);
            // Column 2's fore colour tells rows on a device from rows on none.
            Assert.Equal(JalvirixColors.FORE_CELL_ENABLED, rows[0].Cells[2].Style.ForeColor);
            Assert.Equal(JalvirixColors.FORE_CELL_DISABLED, rows[1].Cells[2].Style.ForeColor);
            // Mono draws cell text with the colour's alpha: a transparent grey hid these rows.
            Assert.Equal(255, rows[1].Cells[2].Style.ForeColor.A);
        }
    }
}
