/*
 * Checks two ways spreadsheet data comes back into a project. The first calls the private static
 * frmImport.ReadExcelText by reflection on ClosedXML cells, expecting the text a spreadsheet
 * shows. The second drives a BACnet server project's grid through MainJobsTests helpers: it
 * inserts a row, changes its type, exports it and imports the export into a copy of the same
 * project file.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ClosedXML.Excel;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Tests.Start;
using Xunit;

namespace QuameTix.Tests.Excel
{
    [Collection("WinForms")]
    public class ExcelImportTextTests
    {
        [Fact]
        public void The_signals_import_reads_a_cell_edited_in_a_spreadsheet_as_the_spreadsheet_shows_it()
        {
            MethodInfo read = typeof(frmImport).GetMethod("ReadExcelText", BindingFlags.NonPublic | BindingFlags.Static);
            using (XLWorkbook workbook = new XLWorkbook())
            {
                IXLWorksheet sheet = workbook.AddWorksheet("Signals");
                // ClosedXML formats the cell through ExcelNumberFormat; with a version lacking the
                // method it calls, it falls back to the stored value ("1.5").
                sheet.Cell(1, 1).Value = 1.5;
                sheet.Cell(1, 1).Style.NumberFormat.Format = "0.00";
                // The leading apostrophe makes the cell text in a spreadsheet, and the read must
                // drop it, giving 0/0/1 rather than a date or number.
                sheet.Cell(1, 2).Value = "'0/0/1";

                Assert.Equal("1.50", read.Invoke(null, new object[] { sheet.Cell(1, 1) }));
                Assert.Equal("0/0/1", read.Invoke(null, new object[] { sheet.Cell(1, 2) }));
            }
        }

        [Fact]
        public void A_BACnet_object_changed_from_BI_to_BO_in_the_grid_is_exported_and_imported_back()
        {
            using (MainJobsTests jobs = new MainJobsTests())
            {
                string path = jobs.FromTemplate("BACnet Server - KNX");
                // The copy is taken before the original is opened and edited, so it is the
                // unedited project that the export is imported into.
                string other = Path.ChangeExtension(path, ".2.ibmaps");
                File.Copy(path, other);
                frmMain main = jobs.Open(path);
                MainJobsTests.Click(main, "b_insertRow_Click");
                MainJobsTests.Pump(() => MainJobsTests.Grid(main).Rows.Count == 1);
                MainJobsTests.WaitSignals(main);
                DataGridView grid = MainJobsTests.Grid(main);
                InternalBacNet server = (InternalBacNet)MainJobsTests.Project(main).GetInternalProtocol();
                // The type chosen in the row's combo, then the next cell entered, as a user does.
                grid.CurrentCell = grid[server.COL_BACTYPE, 0];
                grid.BeginEdit(true);
                ((ComboBox)grid.EditingControl).SelectedItem = "4: BO";
                // Moving the current cell ends the combo edit and commits 4: BO, as leaving the
                // cell does for a user; the relinquish default read right after must be 0.
                grid.CurrentCell = grid[server.COL_BACID, 0];
                Assert.Equal("0", Convert.ToString(grid[server.COL_RELDEFAULT, 0].Value));

                frmMain imported = jobs.ImportExported(grid, MainJobsTests.Project(main), other, 1);
                BACNetSrvObject back = ((InternalBacNet)MainJobsTests.Project(imported).GetInternalProtocol())._bacObjects[0];
                Assert.Equal(BacnetType.BO, back.TypeIndex);
                Assert.Equal(0f, back.RelinquishDefault);
            }
        }
    }
}
