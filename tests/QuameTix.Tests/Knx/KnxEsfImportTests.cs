using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace QuameTix.Tests.Knx
{
    /// <summary>
    /// ESF files (the OPC export of a KNX project): a project name line, then one line per group
    /// address, "Main.Middle.Address", name, EIS type and priority separated by tabs.
    /// </summary>
    [Collection("WinForms")]
    public class KnxEsfImportTests
    {
        private static List<DataGridViewRow> ReadEsf(string path)
        {
            using (frmImport frm = new frmImport(null, "MS", "KX", null))
            {
                MethodInfo read = typeof(frmImport).GetMethod("ExtractRowsFromESF", BindingFlags.Instance | BindingFlags.NonPublic);
                return (List<DataGridViewRow>)read.Invoke(frm, new object[] { path });
            }
        }

        [Fact]
        public void Esf_lines_become_rows_and_unreadable_lines_are_left_out()
        {
            string path = Path.Combine(Path.GetTempPath(), "knxtest.esf");
            File.WriteAllLines(path, new[]
            {
                "Test project",
                "Lighting.Ground floor.1/1/1\tLight\tEIS 1 'Switching' (1 Bit)\tLow\t",
                "Lighting.Ground floor.1/9/1\tBad middle group\tEIS 1 'Switching' (1 Bit)\tLow\t",
                "Lighting.Ground floor.1/1/2\tNo type",
                "Lighting.Ground floor.1/1/3\tText\tEIS 15 'Character String' (14 Byte)\tLow\t",
            });

            List<DataGridViewRow> rows = ReadEsf(path);

            Assert.Equal(2, rows.Count);
            Assert.Equal("Lighting", rows[0].Cells[1].Value);
            Assert.Equal("Ground floor", rows[0].Cells[2].Value);
            Assert.Equal("Light", rows[0].Cells[3].Value);
            Assert.Equal("1/1/1", rows[0].Cells[4].Value);
            Assert.Equal("1.x: (1-bit)", rows[0].Cells[5].Value);
            Assert.True((bool)rows[0].Cells[0].Value);

            // An EIS type with no DPT is shown but cannot be imported.
            Assert.Null(rows[1].Cells[5].Value);
            Assert.False((bool)rows[1].Cells[0].Value);
            Assert.True(rows[1].ReadOnly);
        }

        [Fact]
        public void A_missing_esf_file_gives_no_rows()
        {
            Assert.Null(ReadEsf(Path.Combine(Path.GetTempPath(), "knxtest-missing.esf")));
        }
    }
}
