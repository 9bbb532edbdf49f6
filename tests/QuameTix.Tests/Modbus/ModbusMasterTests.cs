/*
 * Tests of the Modbus master protocol. They cover a device and a signal written to the protocol's
 * XML node and parsed back into a new instance, and a V4 signal file's 32-bit holding register and
 * the write function it gets. They also check the device index given to signals inserted while no
 * RTU device exists, and an Excel export of the signal grid imported into a second project. The
 * last test drives the main window through the helpers of MainJobsTests, whose Dispose closes its
 * windows and removes its folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Projects;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MB.External;
using QuameTix.Tests.Start;
using Xunit;

namespace QuameTix.Tests.Modbus
{
    [Collection("WinForms")]
    public class ModbusMasterTests
    {
        [Fact]
        public void Devices_and_signals_saved_in_the_project_file_come_back_when_it_is_opened()
        {
            ExternalMbm master = new ExternalMbm(Internal_Protocol.BACNET, false);
            // One enabled RTU device at index 0 with slave 5, so the signal created next can refer
            // to device 0.
            master._rtuDevices.Add(new MbmDevice { Index = 0, Name = "Meter", Manufacturer = "", SlaveIndex = 5, Timeout = 700, Enabled = true });
            // Among the arguments, the asserts below read back the read and write functions, the
            // FLOAT format, byte order 2 and address 100.
            master.CreateMBMObject(0, 0, 0, 0, (int)ModbusFunction.READ_HOLD_REGS, (int)ModbusFunction.WRITE_MULT_REGS,
                32, (int)MbmObjectType.FLOAT, 2, -1, 0, 100, false, false);
            XmlDocument xDoc = new XmlDocument();
            XmlElement node = xDoc.CreateElement("ExternalProtocol");
            xDoc.AppendChild(node);
            // The protocol writes its devices and signals as children of this node; the node is
            // never saved to disk and is parsed as it stands.
            master.GetXMLProtocol(node, xDoc);

            ExternalMbm opened = new ExternalMbm(Internal_Protocol.BACNET, false);
            // A fresh instance reads the node, so every value asserted below must have passed
            // through the XML.
            opened.ParseProtocolXML(node);

            MbmDevice device = Assert.Single(opened._rtuDevices);
            Assert.Equal("Meter", device.Name);
            Assert.Equal(5, device.SlaveIndex);
            MbmObject signal = Assert.Single(opened._mbmObjects);
            Assert.Equal(ModbusFunction.READ_HOLD_REGS, signal.readFunc);
            Assert.Equal(ModbusFunction.WRITE_MULT_REGS, signal.writeFunc);
            Assert.Equal(MbmObjectType.FLOAT, signal.format);
            Assert.Equal(2, signal.byteOrder);
            Assert.Equal(100, signal.address);
        }

        [Fact]
        public void A_32_bit_holding_register_of_a_v4_file_is_written_with_the_multiple_registers_function()
        {
            string file = Path.GetTempFileName();
            try
            {
                // A single V4 signal line: register 10, read with "3-Read holding registers" and
                // typed "5-Unsigned 32 bits"; the line names no write function.
                File.WriteAllText(file, "LinkBox signals\r\n\r\nObjetos=1\r\n\r\n" +
                    "1\t1\t3-Read holding registers\t5-Unsigned 32 bits\t10\t-\tMeter\t\t\t\tR\tW\t\t\r\n");
                ExternalMbm master = new ExternalMbm(Internal_Protocol.KNX, false);
                master.ParseMBM_RTUObjectsFromEIBV4(file, true, false);

                MbmObject signal = Assert.Single(master._mbmObjects);
                // The 32-bit type gives a data length of 32, and the write function comes out as
                // the multiple registers one.
                Assert.Equal(32, signal.dataLength);
                Assert.Equal(ModbusFunction.WRITE_MULT_REGS, signal.writeFunc);
            }
            finally { File.Delete(file); }
        }

        [Theory]
        [InlineData("KNX - Modbus Master")]
        [InlineData("BACnet Server - Modbus Master")]
        public void A_signal_inserted_before_any_rtu_device_exists_gets_no_device(string template)
        {
            // A new project from the template has no RTU devices yet.
            JalvirixProject project = ProjectFiles.New(template);
            // One signal is inserted at -1 and one at 0; neither can point at a device.
            project.CreateNewRow(-1);
            project.CreateNewRow(0);

            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("ExternalProtocol");
            project.GetExternalXMLNode(ref node, doc);
            // The wildcard step reads DeviceIndex from every signal element under Signals,
            // whatever that element is called.
            XmlNodeList indexes = node.SelectNodes("Signals/*/DeviceIndex");
            Assert.Equal(2, indexes.Count);
            // Both signals hold -1, the index meaning no device.
            Assert.All(indexes.Cast<XmlNode>(), n => Assert.Equal("-1", n.InnerText));
        }

        [Theory]
        [InlineData("KNX - Modbus Master")]
        [InlineData("BACnet Server - Modbus Master")]
        public void Signals_exported_to_Excel_are_imported_back_into_a_new_project(string template)
        {
            // MainJobsTests is used here only as a helper; disposing it closes its windows and
            // deletes its folder, both project files included.
            using (MainJobsTests jobs = new MainJobsTests())
            {
                string path = jobs.FromTemplate(template);
                // The copy is taken before any edit, e.g. "KNX-ModbusMaster.ibmaps" gives
                // "KNX-ModbusMaster.2.ibmaps", so the importing project starts as the bare
                // template.
                string other = Path.ChangeExtension(path, ".2.ibmaps");
                File.Copy(path, other);
                frmMain main = jobs.Open(path);
                // Two rows are inserted into the first window, then the test waits for both rows
                // and for the reloads they start.
                MainJobsTests.Click(main, "b_insertRow_Click");
                MainJobsTests.Click(main, "b_insertRow_Click");
                MainJobsTests.Pump(() => MainJobsTests.Grid(main).Rows.Count == 2);
                MainJobsTests.WaitSignals(main);

                // The first window's grid goes to Excel and comes back through the copy's Import
                // button, which returns once the copy shows 2 rows.
                frmMain imported = jobs.ImportExported(MainJobsTests.Grid(main), MainJobsTests.Project(main), other, 2);
                MainJobsTests.WaitSignals(imported);
                // Flattens every cell of every row to text, row by row, so the comparison covers
                // values and their order; Convert.ToString turns a null cell value into an empty
                // string.
                Func<DataGridView, string[]> texts = g => g.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value))).ToArray();
                Assert.Equal(texts(MainJobsTests.Grid(main)), texts(MainJobsTests.Grid(imported)));
            }
        }
    }
}
