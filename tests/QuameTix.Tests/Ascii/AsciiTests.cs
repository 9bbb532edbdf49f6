/*
 * Tests the ASCII internal protocol three ways: a new ASCII - BACnet Client project gets three
 * rows whose ASCII strings are enumerated over grid cells, then is saved, reopened and shown in
 * its internal form; single objects and imported rows are validated for length, characters and
 * read/write mode; and a version 4 KNX export is imported only up to its blank row. Each test
 * builds its own project or InternalAscii.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuameTix.Projects;
using QuameTix.Protocols.ASCII;
using QuameTix.Protocols.ASCII.Internal;
using Xunit;

namespace QuameTix.Tests.Ascii
{
    [Collection("WinForms")]
    public class AsciiTests
    {
        [Fact]
        public void Ascii_project_signals_are_auto_enumerated_saved_and_opened_again()
        {
            JalvirixProject project = ProjectFiles.New("ASCII - BACnet Client");
            Assert.IsType<JalvirixProjectAsciiBacnet>(project);
            project.UpdateThisSignalGridView += (s, e) => { };
            project.UpdateNeedSave += (s, e) => { };
            for (int i = 0; i < 3; i++)
                project.CreateNewRow();
            InternalAscii ascii = (InternalAscii)project.GetInternalProtocol();

            using (Form form = new Form())
            using (DataGridView dgv = new DataGridView { AllowUserToAddRows = false, MultiSelect = true, SelectionMode = DataGridViewSelectionMode.CellSelect })
            {
                form.Controls.Add(dgv);
                dgv.Columns.AddRange(project.GetInternalColumnHeaders().Concat(project.GetExternalColumnHeaders())
                    .Concat(project.GetSpecificColumnHeaders()).ToArray());
                Assert.True(project.PopulateSignalsGridView(out List<DataGridViewRow> rows, out string message), message);
                dgv.Rows.AddRange(rows.ToArray());
                // The selection is cleared first so only the ASCII string cells reach
                // AutoASCIIString.
                dgv.ClearSelection();
                foreach (DataGridViewRow row in dgv.Rows)
                    row.Cells[ascii.COL_ASCIISTRING].Selected = true;

                // What the dialog's start value 10 and increment 5 do to the selected cells.
                Assert.True(ascii.AutoASCIIString(10, 5, dgv.SelectedCells, 0));
            }

            // Start 10 and increment 5 over three cells give 10, 15 and 20, which must survive
            // saving and reopening as D0010, D0015 and D0020.
            JalvirixProject opened = ProjectFiles.SaveAndOpen(project, "ASCII - BACnet Client");
            InternalAscii reopened = (InternalAscii)opened.GetInternalProtocol();
            Assert.Equal(new[] { "D0010", "D0015", "D0020" }, reopened._asciiObjects.Select(o => o.asciiString));
            Form internalForm = opened.LoadInternalForm();
            opened.LoadInternalConfigOptions(internalForm);
            Assert.IsType<frmInternalAscii>(internalForm);
        }

        [Theory]
        [InlineData("D0001", "0")]
        [InlineData("D00000000000000000000000000000001", "ASCII String is too long")]
        [InlineData("D\u01000001", "ASCII String contains non valid characters")]
        public void Ascii_string_must_fit_32_one_byte_characters(string asciiString, string expected)
        {
            InternalAscii ascii = new InternalAscii(false, false);
            ascii.CreateASCIIObject(4, 4, "Level", true, asciiString);
            int firstError = -1;

            // CheckProjectObjects answers "0" when the object passes, otherwise the message, and
            // then sets firstError to 4, the number the object was created with; the third case
            // fails on U+0100, just past one byte.
            Assert.Equal(expected, ascii.CheckProjectObjects(ascii._asciiObjects[0], ref firstError));
            Assert.Equal(expected == "0" ? -1 : 4, firstError);
        }

        [Theory]
        [InlineData("D0001", "1: Write", RowValidation.OK)]
        [InlineData("D0001", "Write", RowValidation.ERROR)]
        [InlineData("D000000000000000000000000000000001", "1: Write", RowValidation.WARNING)]
        public void Imported_ascii_row_is_checked_for_string_length_and_mode(string asciiString, string readWrite, RowValidation expected)
        {
            InternalAscii ascii = new InternalAscii(false, false);
            DataGridViewRow row = new DataGridViewRow();
            foreach (object value in new object[] { "1", "True", "Level", asciiString, readWrite, "False", "0: Analog" })
                row.Cells.Add(new DataGridViewTextBoxCell { Value = value });

            // Unlike CheckProjectObjects, an overlong string here gives only WARNING, while a mode
            // without its number prefix, "Write", gives ERROR; the message is discarded.
            Assert.Equal(expected, ascii.CheckThisExcelRow(row, out _));
        }

        [Fact]
        public void V4_knx_signal_rows_after_the_blank_row_are_not_imported()
        {
            string file = System.IO.Path.GetTempFileName();
            try
            {
                string row = string.Join("\t", new[] { "0", "1", "", "1-W", "0-A", "1", "Light", "12", "", "", "", "", "", "", "1" });
                // Two blank lines, a Count line and a blank line come before the rows; the row of
                // bare tabs ends the list, so the second copy is skipped though Count says 2.
                System.IO.File.WriteAllLines(file, new[] { "", "", "Count=2", "", row, "\t\t\t", row });
                InternalAscii ascii = new InternalAscii(false, false);
                ascii.ParseASCIIObjectsFromV4(file, "KNX");

                AsciiObject imported = ascii._asciiObjects.Single();
                // The row holds 12 and 1-W, which come back as D0012 and WRITE.
                Assert.Equal("D0012", imported.asciiString);
                Assert.Equal(AsciiReadWrite.WRITE, imported.rwMode);
            }
            finally { System.IO.File.Delete(file); }
        }
    }
}
