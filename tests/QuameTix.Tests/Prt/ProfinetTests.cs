/*
 * Covers the PROFINET external side. A BACnet/PROFINET project goes through a save and reopen,
 * byte and bit offsets are laid out for bits, words and floats, and the Excel report, the PLC tag
 * sheet and the GSDML file are generated and read back. SmallProfinetSide builds one fixed set of
 * four objects that several tests share, and Names gives their signal names in the same order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ClosedXML.Excel;
using QuameTix.Projects;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Protocols.PRT;
using QuameTix.Protocols.PRT.External;
using Xunit;

namespace QuameTix.Tests.Prt
{
    [Collection("WinForms")]
    public class ProfinetTests
    {
        /// <summary>Two bits and a word read by the PLC, a float written by it, all cyclic and enabled.</summary>
        private static ExternalPrt SmallProfinetSide()
        {
            // Objects are created with enabled set, offsets are computed, and then the enabled
            // list is copied; the report and file generators read offsets from these objects.
            ExternalPrt prt = new ExternalPrt(false);
            prt.CreatePRTObject(0, 0, AbDataType.ABP_BIT1, PrtDirection.INPUT, 0, 1, 0, true, false, false, false);
            prt.CreatePRTObject(1, 1, AbDataType.ABP_BIT1, PrtDirection.INPUT, 0, 1, 0, true, false, false, false);
            prt.CreatePRTObject(2, 2, AbDataType.ABP_UINT16, PrtDirection.INPUT, 0, 100, 0, true, false, false, false);
            prt.CreatePRTObject(3, 3, AbDataType.ABP_FLOAT, PrtDirection.OUTPUT, 0, 100, 0, true, false, false, false);
            prt._prtObjects.ForEach(o => o.isEnabled = true);
            // NOT_ALIGNMENT packs values without padding, so the word sits right after the byte
            // holding the two bits; the area sizes are not needed here.
            JalvirixPrt.CalculateOffsets(prt._prtObjects, PrtOffsetMode.NOT_ALIGNMENT, out _, out _);
            prt._enabledPRTObjects = prt._prtObjects.ToList();
            return prt;
        }

        /// <summary>
        /// Names are matched to objects by position: Alarm and Run are the bits, Level the word and
        /// Setpoint the float.
        /// </summary>
        private static readonly List<string> Names = new List<string> { "Alarm", "Run", "Level", "Setpoint" };

        [Fact]
        public void Bacnet_profinet_project_is_saved_opened_again_and_checked()
        {
            JalvirixProject project = ProjectFiles.New("BACnet Server - PROFINET");
            Assert.IsType<JalvirixProjectBacnetPrt>(project);
            // Two rows are added but only the second is made active and named, so the reopened
            // project must show two rows and one active signal.
            project.CreateNewRow();
            project.CreateNewRow();
            InternalBacNet server = (InternalBacNet)project.GetInternalProtocol();
            server._bacObjects[1].Active = true;
            server._bacObjects[1].Name = "Pump";

            // The save helper writes both protocol nodes into a copy of the template file, so the
            // opened project must be rebuilt only from what was saved.
            JalvirixProject opened = ProjectFiles.SaveAndOpen(project, "BACnet Server - PROFINET");
            Form external = opened.LoadExternalForm();
            // The config options are loaded into the external form before the grid is populated
            // and the project is checked.
            opened.LoadExternalConfigOptions(external);
            Assert.IsType<frmExternalPrt>(external);

            Assert.True(opened.PopulateSignalsGridView(out List<DataGridViewRow> rows, out string message), message);
            Assert.Equal(2, rows.Count);
            Assert.Equal(1, opened.GetActiveSignals());
            int firstError = -1;
            Assert.True(opened.CheckProject(ref firstError, false, out ErrorCheckProject error, out message), message);
            Assert.Equal(ErrorCheckProject.NO_ERROR, error);
        }

        [Fact]
        public void Bits_share_a_byte_and_the_word_after_them_starts_on_the_next_byte()
        {
            ExternalPrt prt = SmallProfinetSide();

            // The two bits take bits 0 and 1 of byte 0, and the word follows at byte 1 with no
            // padding.
            Assert.Equal(new[] { 0, 0, 1 }, prt._prtObjects.Take(3).Select(o => o.inputByteOffset));
            Assert.Equal(new[] { 0, 1 }, prt._prtObjects.Take(2).Select(o => o.inputBitOffset));
            Assert.Equal(0, prt._prtObjects[3].outputByteOffset);
            // The float is an output, so it starts the output area at byte 0 and has -1 as its
            // input offset.
            Assert.Equal(-1, prt._prtObjects[3].inputByteOffset);
        }

        [Fact]
        public void Report_and_plc_tag_file_give_each_signal_its_address()
        {
            ExternalPrt prt = SmallProfinetSide();
            string report = Path.Combine(Path.GetTempPath(), "prt_report_test.xlsx");
            string tags = Path.Combine(Path.GetTempPath(), "prt_tags_test.xlsx");

            Assert.True(new ProfinetReport(prt, Names).GenerateReport(report, out PrtReport_Error reportError));
            Assert.Equal(PrtReport_Error.NO_ERROR, reportError);
            Assert.True(new ProfinetTagGenerator(prt, Names).GenerateFile(tags, out PrtTagGeneratorError tagError));
            Assert.Equal(PrtTagGeneratorError.NO_ERROR, tagError);

            using (XLWorkbook wb = new XLWorkbook(report))
            {
                IXLWorksheet inputs = wb.Worksheet("Input Cyclic data");
                // Row 3 holds the second input, Run, at address "0.1" (byte 0, bit 1); the word in
                // row 4 is addressed by byte alone, as "1".
                Assert.Equal("Run", inputs.Cell(3, 1).GetString());
                Assert.Equal("0.1", inputs.Cell(3, 3).GetString());
                Assert.Equal("1", inputs.Cell(4, 3).GetString());
                Assert.Equal("Setpoint", wb.Worksheet("Output Cyclic data").Cell(2, 1).GetString());
            }
            using (XLWorkbook wb = new XLWorkbook(tags))
            {
                IXLWorksheet ws = wb.Worksheet("PLC Tags");
                // Tags follow the offsets: Run is bit %I0.1, the word is %IW1 at byte 1, and the
                // float output is the double word %QD0.
                Assert.Equal("%I0.1", ws.Cell(3, 4).GetString());
                Assert.Equal("%IW1", ws.Cell(4, 4).GetString());
                Assert.Equal("Tag_Setpoint", ws.Cell(5, 1).GetString());
                Assert.Equal("%QD0", ws.Cell(5, 4).GetString());
            }
            File.Delete(report);
            File.Delete(tags);
        }

        [Fact]
        public void Gsdml_file_describes_the_gateway_and_io_modules_within_its_data_areas()
        {
            string file = Path.Combine(Path.GetTempPath(), "prt_gsdml_test.xml");
            GsdCreator creator = new GsdCreator(SmallProfinetSide(), Internal_Protocol.BACNET, file);
            Assert.True(creator.GenerateGSDFile(out GsdError error));
            Assert.Equal(GsdError.NO_ERROR, error);

            XmlDocument written = new XmlDocument();
            written.Load(file);
            XmlDocument exported = new XmlDocument();
            // The generated file and the GSDML embedded as a resource are compared on the same
            // identity fields.
            exported.LoadXml(QuameTix.Protocols.PRT.External.Resources.GSDML_V2_33_TORRELIO_JalvirixBox9_20180523);
            XmlNamespaceManager ns = new XmlNamespaceManager(exported.NameTable);
            // XPath queries with a prefix need the GSDML namespace registered; the identity checks
            // use local-name() and do not.
            ns.AddNamespace("g", "http://www.profibus.com/GSDML/2003/11/DeviceProfile");

            foreach (XmlDocument doc in new[] { written, exported })
            {
                Assert.Equal("ISO15745Profile", doc.DocumentElement.LocalName);
                Assert.Equal("PROFINET Device Profile", doc.SelectSingleNode("//*[local-name()='ProfileIdentification']").InnerText);
                XmlElement identity = (XmlElement)doc.SelectSingleNode("//*[local-name()='DeviceIdentity']");
                Assert.Equal("0x010C", identity.GetAttribute("VendorID"));
                Assert.Equal("0x001D", identity.GetAttribute("DeviceID"));
            }
            // Each module fits the gateway's input and output areas.
            ExternalPrt prt = new ExternalPrt(false);
            XmlNodeList inputs = exported.SelectNodes("//g:ModuleItem//g:Input/g:DataItem", ns);
            XmlNodeList outputs = exported.SelectNodes("//g:ModuleItem//g:Output/g:DataItem", ns);
            Assert.NotEmpty(inputs.Cast<XmlElement>());
            Assert.NotEmpty(outputs.Cast<XmlElement>());
            // Every module data item in the resource must have a length of at least one byte that
            // fits the gateway's maximum input or output area.
            Assert.All(inputs.Cast<XmlElement>(), d => Assert.InRange(int.Parse(d.GetAttribute("Length")), 1, prt.MAX_INPUT_BLOB_VALUE));
            Assert.All(outputs.Cast<XmlElement>(), d => Assert.InRange(int.Parse(d.GetAttribute("Length")), 1, prt.MAX_OUTPUT_BLOB_VALUE));
            File.Delete(file);

            // A null output path makes generation fail before writing, with MISSING_PARAMS.
            Assert.False(new GsdCreator(prt, Internal_Protocol.BACNET, null).GenerateGSDFile(out error));
            Assert.Equal(GsdError.MISSING_PARAMS, error);
        }

        [Fact]
        public void Bits_at_the_end_of_the_data_count_the_byte_they_share_in_the_area_size()
        {
            // The word comes first, then three bits; on the output side a float is followed by one
            // bit. This is the layout traced in the comment below.
            ExternalPrt prt = new ExternalPrt(false);
            prt.CreatePRTObject(0, 0, AbDataType.ABP_UINT16, PrtDirection.INPUT, 0, 100, 0, true, false, false, false);
            for (int i = 1; i < 4; i++)
                prt.CreatePRTObject(i, i, AbDataType.ABP_BIT1, PrtDirection.INPUT, 0, 1, 0, true, false, false, false);
            prt.CreatePRTObject(4, 4, AbDataType.ABP_FLOAT, PrtDirection.OUTPUT, 0, 100, 0, true, false, false, false);
            prt.CreatePRTObject(5, 5, AbDataType.ABP_BIT1, PrtDirection.OUTPUT, 0, 1, 0, true, false, false, false);
            prt._prtObjects.ForEach(o => o.isEnabled = true);

            JalvirixPrt.CalculateOffsets(prt._prtObjects, PrtOffsetMode.NOT_ALIGNMENT, out int inputBlob, out int outputBlob);

            // The word takes bytes 0 and 1, the three bits byte 2; the float bytes 0 to 3, the bit byte 4.
            Assert.Equal(2, prt._prtObjects[3].inputByteOffset);
            // The input area is 3 bytes: two for the word plus one shared by the three bits,
            // counted even though it is only partly used.
            Assert.Equal(3, inputBlob);
            Assert.Equal(4, prt._prtObjects[5].outputByteOffset);
            // The output area is the 4 float bytes plus the byte holding the bit, 5 in total.
            Assert.Equal(5, outputBlob);
        }
    }
}
