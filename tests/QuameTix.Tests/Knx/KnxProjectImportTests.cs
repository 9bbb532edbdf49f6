/*
 * Each test builds a small .knxproj zip in a temp "knxtest" folder and runs
 * ExternalKnx.ExtractRowsFromKnxProj on it. The archive holds knx_master.xml, the M-0083 catalog
 * and the P-0001 project part, which is stored either as plain files or as a password-protected
 * inner zip made with DotNetZip. Variants come from string replacements in the project data. The
 * tests then check the grid rows the import returns: their count, their cells, and the empty
 * result on failure.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows.Forms;
using QuameTix.Protocols.KNX.External;
using Xunit;

namespace QuameTix.Tests.Knx
{
    /// <summary>
    /// Imports of KNX project archives (.knxproj): the project part "P-0001" with its data file
    /// 0.xml and Project.xml, and the catalog "M-0083" that defines the communication objects.
    /// </summary>
    [Collection("WinForms")]
    public class KnxProjectImportTests
    {
        /// <summary>
        /// Each ComObjectInstanceRef RefId starts with a catalog ComObject Id, and that is how the
        /// first row gets the name "Switch". The addresses use three-level encoding: 2305 = 1×2048
        /// + 1×256 + 1 gives 1/1/1, so 2306 and 2307 give 1/1/2 and 1/1/3.
        /// </summary>
        private const string ProjectData =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<KNX><Project Id=\"P-0001\"><Installations><Installation Name=\"\">" +
            "<Topology><Area Address=\"1\"><Line Address=\"1\">" +
            "<DeviceInstance Id=\"P-0001-0_DI-1\" Address=\"1\"><ComObjectInstanceRefs>" +
            // A switch: its type comes from the project, it sends on 1/1/1 and listens to 1/1/2.
            "<ComObjectInstanceRef RefId=\"M-0083_A-0001_O-1_R-1\" DatapointType=\"DPST-1-1\"><Connectors>" +
            "<Send GroupAddressRefId=\"P-0001-0_GA-1\" /><Receive GroupAddressRefId=\"P-0001-0_GA-2\" /></Connectors></ComObjectInstanceRef>" +
            // No type anywhere but on its group address, which gives 9.001.
            "<ComObjectInstanceRef RefId=\"M-0083_A-0001_O-2_R-2\"><Connectors>" +
            "<Send GroupAddressRefId=\"P-0001-0_GA-3\" /></Connectors></ComObjectInstanceRef>" +
            // A 14-byte object with no type: not importable, left out.
            "<ComObjectInstanceRef RefId=\"M-0083_A-0001_O-3_R-3\"><Connectors>" +
            "<Send GroupAddressRefId=\"P-0001-0_GA-4\" /></Connectors></ComObjectInstanceRef>" +
            // Linked to no group address: skipped.
            "<ComObjectInstanceRef RefId=\"M-0083_A-0001_O-1_R-4\" />" +
            "</ComObjectInstanceRefs></DeviceInstance></Line></Area></Topology>" +
            "<GroupAddresses><GroupRanges><GroupRange Name=\"Lighting\"><GroupRange Name=\"Ground floor\">" +
            "<GroupAddress Id=\"P-0001-0_GA-1\" Address=\"2305\" Name=\"Light\" />" +
            "<GroupAddress Id=\"P-0001-0_GA-2\" Address=\"2306\" Name=\"Light status\" />" +
            "<GroupAddress Id=\"P-0001-0_GA-3\" Address=\"2307\" Name=\"Room temperature\" DatapointType=\"DPST-9-1\" />" +
            "<GroupAddress Id=\"P-0001-0_GA-4\" Address=\"2308\" Name=\"Display text\" />" +
            "</GroupRange></GroupRange></GroupRanges></GroupAddresses>" +
            "</Installation></Installations></Project></KNX>";

        /// <summary>
        /// The ThreeLevel style makes the rows show addresses as main/middle/sub.
        /// </summary>
        private const string ProjectInfo =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<KNX><Project Id=\"P-0001\"><ProjectInformation Name=\"Test\" GroupAddressStyle=\"ThreeLevel\" /></Project></KNX>";

        /// <summary>
        /// In the switch's catalog entry, Transmit and Write are enabled and Read and Update are
        /// disabled. This gives the " ", "T", " ", "W", " " flag cells asserted below.
        /// </summary>
        private const string Catalog =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<KNX><ManufacturerData><Manufacturer RefId=\"M-0083\"><ApplicationPrograms><ApplicationProgram Id=\"M-0083_A-0001\"><Static><ComObjectTable>" +
            "<ComObject Id=\"M-0083_A-0001_O-1\" Name=\"Switch\" ObjectSize=\"1 Bit\" ReadFlag=\"Disabled\" WriteFlag=\"Enabled\" CommunicationFlag=\"Enabled\" TransmitFlag=\"Enabled\" UpdateFlag=\"Disabled\" ReadOnInitFlag=\"Disabled\" />" +
            "<ComObject Id=\"M-0083_A-0001_O-2\" Name=\"Temperature\" ObjectSize=\"2 Bytes\" ReadFlag=\"Enabled\" WriteFlag=\"Disabled\" CommunicationFlag=\"Enabled\" TransmitFlag=\"Enabled\" UpdateFlag=\"Disabled\" ReadOnInitFlag=\"Disabled\" />" +
            "<ComObject Id=\"M-0083_A-0001_O-3\" Name=\"Text\" ObjectSize=\"14 Bytes\" ReadFlag=\"Enabled\" WriteFlag=\"Enabled\" CommunicationFlag=\"Enabled\" TransmitFlag=\"Enabled\" UpdateFlag=\"Disabled\" ReadOnInitFlag=\"Disabled\" />" +
            "</ComObjectTable></Static></ApplicationProgram></ApplicationPrograms></Manufacturer></ManufacturerData></KNX>";

        private static void AddEntry(ZipArchive zip, string name, string text)
        {
            // UTF8Encoding(false) writes no byte-order mark. Disposing the writer flushes it and
            // closes the entry stream before the next entry is created.
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
            {
                writer.Write(text);
            }
        }

        private static string MakeProject(string fileName, string password)
        {
            // Not in the temp folder itself: the import extracts into a temp folder named after
            // the file.
            string folder = Path.Combine(Path.GetTempPath(), "knxtest");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, fileName);
            // File.Delete does not throw when the file is absent. ZipArchiveMode.Create fails if
            // the file already exists, so an archive from an earlier run is removed first.
            File.Delete(path);
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                AddEntry(zip, "knx_master.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><KNX />");
                AddEntry(zip, "M-0083/M-0083_A-0001.xml", Catalog);
                if (password == null)
                {
                    AddEntry(zip, "P-0001/0.xml", ProjectData);
                    AddEntry(zip, "P-0001/Project.xml", ProjectInfo);
                }
                else
                {
                    // A protected project part is a zip of its own inside the archive.
                    using (MemoryStream inner = new MemoryStream())
                    {
                        // DotNetZip encrypts the entries added after Password is set, so both
                        // files in the inner zip are protected.
                        using (Ionic.Zip.ZipFile part = new Ionic.Zip.ZipFile())
                        {
                            part.Password = password;
                            part.AddEntry("0.xml", ProjectData, Encoding.UTF8);
                            part.AddEntry("Project.xml", ProjectInfo, Encoding.UTF8);
                            part.Save(inner);
                        }
                        using (Stream entry = zip.CreateEntry("P-0001.zip").Open())
                        {
                            // ToArray copies the whole inner stream, which becomes the bytes of
                            // the entry P-0001.zip.
                            entry.Write(inner.ToArray(), 0, (int)inner.Length);
                        }
                    }
                }
            }
            return path;
        }

        [Fact]
        public void Project_objects_become_import_rows_with_names_addresses_dpt_and_flags()
        {
            string path = MakeProject("knxtest-open.knxproj", null);
            ExternalKnx knx = new ExternalKnx(false);
            List<DataGridViewRow> rows = null;

            Assert.True(knx.ExtractRowsFromKnxProj(path, "MS", ref rows));

            // Two rows result: the 14-byte object with no type is left out, and the ref with no
            // connectors is skipped.
            Assert.Equal(2, rows.Count);
            DataGridViewRow row = rows[0];
            Assert.Equal("Lighting", row.Cells[1].Value);
            Assert.Equal("Ground floor", row.Cells[2].Value);
            Assert.Equal("Light", row.Cells[3].Value);
            Assert.Equal("Switch", row.Cells[4].Value);
            Assert.Equal("1/1/1", row.Cells[5].Value);
            Assert.Equal("1.001: switch", row.Cells[6].Value);
            Assert.Equal("1/1/2", row.Cells[7].Value);
            // U, T, Ri, W, R after the Modbus column.
            Assert.Equal(new object[] { " ", "T", " ", "W", " " }, new[] { row.Cells[9].Value, row.Cells[10].Value, row.Cells[11].Value, row.Cells[12].Value, row.Cells[13].Value });
            Assert.True((bool)row.Cells[0].Value);

            // The second row is the temperature object on 2307, or 1/1/3. Its DPT comes from the
            // group address's DPST-9-1 because the object itself has no type.
            Assert.Equal("1/1/3", rows[1].Cells[5].Value);
            Assert.StartsWith("9.001: ", (string)rows[1].Cells[6].Value);
        }

        [Fact]
        public void Protected_project_reads_with_its_password_and_not_with_a_wrong_one()
        {
            string path = MakeProject("knxtest-protected.knxproj", "secret");
            List<DataGridViewRow> rows = null;

            // The wrong password makes the import return false. rows is still set to an empty
            // list, not null, because Assert.Empty would throw on null.
            Assert.False(new ExternalKnx(false).ExtractRowsFromKnxProj(path, "MS", ref rows, "wrong"));
            Assert.Empty(rows);

            // The same rows variable is passed again and ends with exactly two rows, so nothing
            // from the failed call is carried over.
            Assert.True(new ExternalKnx(false).ExtractRowsFromKnxProj(path, "MS", ref rows, "secret"));
            Assert.Equal(2, rows.Count);
        }

        [Fact]
        public void A_file_that_is_no_project_archive_gives_no_rows()
        {
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "knxtest"));
            string path = Path.Combine(Path.GetTempPath(), "knxtest", "knxtest-bad.knxproj");
            // Plain text is not a zip archive, so the import must fail without throwing.
            File.WriteAllText(path, "not a zip");
            List<DataGridViewRow> rows = null;

            Assert.False(new ExternalKnx(false).ExtractRowsFromKnxProj(path, "MS", ref rows));
            Assert.Empty(rows);
        }

        [Fact]
        public void A_flag_that_the_project_turns_off_on_an_object_is_imported_off()
        {
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "knxtest"));
            string path = Path.Combine(Path.GetTempPath(), "knxtest", "knxtest-flags.knxproj");
            File.Delete(path);
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                AddEntry(zip, "knx_master.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><KNX />");
                AddEntry(zip, "M-0083/M-0083_A-0001.xml", Catalog);
                // The catalog enables the switch's write flag; the project turns it off.
                AddEntry(zip, "P-0001/0.xml", ProjectData.Replace("DatapointType=\"DPST-1-1\"", "DatapointType=\"DPST-1-1\" WriteFlag=\"Disabled\""));
                AddEntry(zip, "P-0001/Project.xml", ProjectInfo);
            }
            List<DataGridViewRow> rows = null;

            Assert.True(new ExternalKnx(false).ExtractRowsFromKnxProj(path, "MS", ref rows));

            Assert.Equal("Switch", rows[0].Cells[4].Value);
            // W is now blank, while T still comes from the catalog's enabled transmit flag.
            Assert.Equal(new object[] { " ", "T", " ", " ", " " }, new[] { rows[0].Cells[9].Value, rows[0].Cells[10].Value, rows[0].Cells[11].Value, rows[0].Cells[12].Value, rows[0].Cells[13].Value });
        }

        [Fact]
        public void A_group_address_in_main_group_16_or_higher_is_imported()
        {
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "knxtest"));
            string path = Path.Combine(Path.GetTempPath(), "knxtest", "knxtest-high.knxproj");
            File.Delete(path);
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                AddEntry(zip, "knx_master.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><KNX />");
                AddEntry(zip, "M-0083/M-0083_A-0001.xml", Catalog);
                // 33537 is 16/3/1.
                AddEntry(zip, "P-0001/0.xml", ProjectData.Replace("Address=\"2307\"", "Address=\"33537\""));
                AddEntry(zip, "P-0001/Project.xml", ProjectInfo);
            }
            List<DataGridViewRow> rows = null;

            Assert.True(new ExternalKnx(false).ExtractRowsFromKnxProj(path, "MS", ref rows));

            // The other addresses still come through; without extended addresses the program
            // shows no address above 15/7/255.
            Assert.Equal(2, rows.Count);
            // The first row keeps its low address 1/1/1.
            Assert.Equal("1/1/1", rows[0].Cells[5].Value);
            // The second row is the temperature object that now sits on the high address.
            Assert.Equal("Temperature", rows[1].Cells[4].Value);
        }
    }
}
