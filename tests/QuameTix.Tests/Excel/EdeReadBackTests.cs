/*
 * Round-trips a BACnet server setup through an EDE spreadsheet. An InternalBacNet with two objects
 * is exported by ExportBacNetEdeFile to a temp .xlsx, and EdeFileParser then reads the device
 * identity and the object list back from that same file. The device import has to succeed before
 * objects are extracted, and the file is deleted only if every assert before it passes.
 */
using System.IO;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.External;
using QuameTix.Protocols.BAC.Internal;
using Xunit;

namespace QuameTix.Tests.Excel
{
    [Collection("WinForms")]
    public class EdeReadBackTests
    {
        [Fact]
        public void The_EDE_file_a_BACnet_server_exports_is_read_back_by_the_BACnet_client_import()
        {
            InternalBacNet server = new InternalBacNet(false);
            server.devName = "Gateway";
            server.devInstance = 246;
            server.CreateBacNetObject("Temperature", BacnetType.AI, true, 62, 255, -1, -1, 0, 0, false, false, 7);
            server.CreateBacNetObject("Pump", BacnetType.BO, true, -1, 255, -1, -1, 1, 1, false, false, 3);
            // objectsCount is set to match the two CreateBacNetObject calls above, the same count
            // the import is checked against.
            server.objectsCount = 2;
            string file = Path.Combine(Path.GetTempPath(), "ede_readback_test.xlsx");
            Assert.True(new ExportBacNetEdeFile(server, file, "Project").Generate(out string message), message);

            EdeFileParser parser = new EdeFileParser();
            Assert.True(parser.ImportDeviceFromEDE(file, out EdeFileParserError err), err.ToString());
            Assert.Equal(246, parser.BacnetDevice.RecipientInstance);
            Assert.Equal("Gateway", parser.BacnetDevice.Name);
            Assert.True(parser.ExtractObjectsFromEDEFile(file, 0, out err), err.ToString());
            Assert.Equal(2, parser.EdeBacObjects.Count);
            // Index 1 is the second object created, Pump, so these asserts also show that the
            // export keeps the creation order.
            Assert.Equal("Pump", parser.EdeBacObjects[1].Name);
            Assert.Equal(BacnetType.BO, parser.EdeBacObjects[1].Type);
            Assert.Equal(3, parser.EdeBacObjects[1].Instance);
            File.Delete(file);
        }
    }
}
