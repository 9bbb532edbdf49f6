using System.Reflection;
using ClosedXML.Excel;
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
                sheet.Cell(1, 2).Value = "'0/0/1";

                Assert.Equal("1.50", read.Invoke(null, new object[] { sheet.Cell(1, 1) }));
                Assert.Equal("0/0/1", read.Invoke(null, new object[] { sheet.Cell(1, 2) }));
            }
        }
    }
}
