/*
 * Tests reading and writing of the project file. WriteProject fills an OEM code and a header
 * version into the sample XML and writes it to a uniquely named temporary file. Read parses that
 * file and asserts success. TestSupport.SaveProject rebuilds the protocol nodes the way the
 * program saves them, so a read followed by a save can be compared node by node. Further tests
 * check that a foreign OEM code and a newer version are refused with their own errors, and that a
 * v4 project folder of INI and .dat files imports into the same project class.
 */
using System;
using System.IO;
using System.Xml;
using QuameTix.Projects;
using Xunit;

namespace QuameTix.Tests.Spine
{
    public class ProjectFileTests
    {
        // A KNX to Modbus Master project file as the program writes it, with settings away from
        // the defaults.
        private const string ProjectXml =
@"<?xml version=""1.0"" encoding=""UTF-8""?>
<Project CreatedBy=""QuameTix"" OEMCode=""{OEM}"" ProjectName=""plant_room"" ProjectDescription=""Plant room"" DeviceOrderCode=""IBOX-KNX-MBM"" InternalProtocol=""KNX"" ExternalProtocol=""Modbus Master"">
  <Connection Pwd=""secret"" isUSB=""False"" Device=""127.0.0.1"" Port=""2323"" />
  <Header Description=""Plant room"" Version=""{VERSION}"" CompatibilityVersion=""1.0.0.0"" CreationVersion=""1.0.0.0"" TimeStamp=""-1"" Endianess=""False"" LicenseMode=""0"" CompatibilityID=""4"" />
  <IBOX Name=""RoomGW"" IP=""127.0.0.1"" NetMask=""255.255.255.0"" Gateway=""0.0.0.0"" DHCP=""False"" Pwd=""secret"" ExtraProtocol=""0"">
    <USBConfig GetLogs=""True"" GetProject=""True"" SaveProject=""True"" SaveFirm=""True"" SponsEnabled=""False"" CommsEnabled=""False"" DebugLevel=""0"" VerboseLevel=""0"" />
    <Conversions />
    <RemapLUTs />
  </IBOX>
  <InternalProtocol ProtocolType=""KNX"">
    <IndAddress>4372</IndAddress>
    <Keys Key1=""0A0B"" Key2=""FFFF"" Key3=""1234"" />
    <UseExtendedAddresses>True</UseExtendedAddresses>
  </InternalProtocol>
  <ExternalProtocol ProtocolType=""Modbus Master"">
    <Media>0</Media>
    <Baudrate>19200</Baudrate>
    <DataBits>8</DataBits>
    <Parity>2</Parity>
    <StopBits>1</StopBits>
    <TimeInterFrame>150</TimeInterFrame>
    <Deadband>0</Deadband>
    <PollAfterWrite>True</PollAfterWrite>
    <PollReadSignal>False</PollReadSignal>
    <PollRecords Enabled=""False"" UseMissingReg=""False"" MaxRegisters=""100"" />
    <RTUDevices />
    <TCPNodes />
    <Signals />
  </ExternalProtocol>
</Project>";

        private static string WriteProject(string oem, string version)
        {
            // The GUID in the name keeps each run from reusing or overwriting a file left by an
            // earlier run.
            string path = Path.Combine(Path.GetTempPath(), "spine_" + Guid.NewGuid().ToString("N") + ".ibmaps");
            // Only the two placeholders change, so every test starts from the same non-default
            // settings.
            File.WriteAllText(path, ProjectXml.Replace("{OEM}", oem).Replace("{VERSION}", version));
            return path;
        }

        private static JalvirixProject Read(string path)
        {
            ProjectParser parser = new ProjectParser();
            Project_Error error;
            // A refusal shows in both the return value and the error code, as the refusal tests
            // below check, so both are asserted here.
            Assert.True(parser.InitializeProject(path, out error, false));
            Assert.Equal(Project_Error.OK, error);
            return parser.Project;
        }

        [Fact]
        public void ProjectReadAndSavedAgainIsTheSameProject()
        {
            string path = WriteProject("0", "1.0.0.0");
            XmlDocument read = new XmlDocument();
            read.Load(path);

            JalvirixProject project = Read(path);
            Assert.IsType<JalvirixProjectKnxMbm>(project);
            Assert.Equal("plant_room", project.ProjectName);
            Assert.Equal("RoomGW", project.ConfigName);

            // The read document is the base of the save, so only the two protocol nodes can
            // differ; the comparisons below check that they were written back unchanged.
            XmlDocument saved = TestSupport.SaveProject(project, read);
            Assert.Equal(read.DocumentElement.SelectSingleNode("InternalProtocol").OuterXml, saved.DocumentElement.SelectSingleNode("InternalProtocol").OuterXml);
            Assert.Equal(read.DocumentElement.SelectSingleNode("ExternalProtocol").OuterXml, saved.DocumentElement.SelectSingleNode("ExternalProtocol").OuterXml);

            // The saved file reads back to the same project again.
            string again = Path.ChangeExtension(path, ".again.ibmaps");
            // The first save is written to a second file and read again. Saving that result must
            // give the same XML text as the first save, which shows the writer's output reads back
            // and stays stable.
            saved.Save(again);
            XmlDocument savedAgain = TestSupport.SaveProject(Read(again), saved);
            Assert.Equal(saved.OuterXml, savedAgain.OuterXml);
        }

        [Fact]
        public void ProjectOfAnotherOemCodeIsRefused()
        {
            Project_Error error;
            // The numeric value of OemCode.DALLETRO is written into the file, and the parser
            // rejects it with OEM_REJECT.
            Assert.False(new ProjectParser().InitializeProject(WriteProject(((int)OemCode.DALLETRO).ToString(), "1.0.0.0"), out error, false));
            Assert.Equal(Project_Error.OEM_REJECT, error);
        }

        [Fact]
        public void ProjectOfANewerVersionIsReported()
        {
            Project_Error error;
            Assert.False(new ProjectParser().InitializeProject(WriteProject("0", "99.0.0.0"), out error, false));
            Assert.Equal(Project_Error.VERSION, error);
        }

        [Fact]
        public void V4ProjectFolderImports()
        {
            // A LinkBox v4 project folder: the project INI names the external protocol, whose INI
            // also holds the internal protocol's section, and its .dat file holds the signals.
            string folder = Path.Combine(Path.GetTempPath(), "spine_v4_" + Guid.NewGuid().ToString("N"));
            // Each run uses its own folder, so no earlier project's files are picked up.
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Project.ini"),
                "[Project]\r\nDesc=Plant room\r\nModified=2015-03-20 10:11:12\r\nSent=-\r\nModifiedVersion=4.2\r\nProt=Modbus\r\n" +
                "[EIB]\r\nIP=127.0.0.1\r\nNetMask=255.255.255.0\r\nGateway=0.0.0.0\r\n");
            File.WriteAllText(Path.Combine(folder, "Modbus.ini"),
                "[Modbus]\r\nBaudios=Baud (9600)\r\nMSB_LSB=1\r\nAddModBus=0\r\nMaquinas=1\r\nM1-Activada=1\r\nM1-Num=5\r\nM1-Nom=Boiler\r\n" +
                "[EIB]\r\nPhyAdd=1.1.20\r\n");
            File.WriteAllText(Path.Combine(folder, "Modbus.dat"),
                "LinkBox signals\r\n\r\nObjetos=1\r\n\r\n" +
                "1\t1\t3-Read holding registers\t-\t10\t-\tBoiler temperature\t5-Float 2 bytes\t1/1/1\t\tR\tW\tT\t\t0\r\n");

            V4Project v4 = new V4Project();
            // The loader maps the v4 names onto the v6 protocol enums. The Prot entry Modbus
            // becomes MBM and the internal section EIB becomes KNX, while intV4Protocol keeps the
            // v4 name.
            Assert.True(JalvirixV4.LoadV4ProjectFromPath(ref v4, folder));
            Assert.Equal("EIB", v4.intV4Protocol);
            Assert.Equal(Internal_Protocol.KNX, v4.intV6Protocol);
            Assert.Equal(External_Protocol.MBM, v4.extV6Protocol);

            ProjectParserV4 parser = new ProjectParserV4();
            Project_Error_V4 error;
            // The second stage turns the loaded v4 data into a project object; the IP asserted
            // below is the one in the EIB section of Project.ini.
            Assert.True(parser.InitializeProjectV4(v4, out error, false));
            Assert.Equal(Project_Error_V4.OK, error);
            Assert.IsType<JalvirixProjectKnxMbm>(parser.mProject);
            Assert.Equal("127.0.0.1", parser.mProject.ConfigIP);

            XmlDocument doc = new XmlDocument();
            XmlElement internalNode = doc.CreateElement("InternalProtocol");
            // The signal described in Modbus.dat appears in the internal protocol node. The baud
            // text 'Baud (9600)' from Modbus.ini is written as the number 9600. The enabled
            // machine named Boiler becomes an RTU device.
            parser.mProject.GetInternalXMLNode(ref internalNode, doc);
            Assert.Contains("Boiler temperature", internalNode.OuterXml);
            XmlElement externalNode = doc.CreateElement("ExternalProtocol");
            parser.mProject.GetExternalXMLNode(ref externalNode, doc);
            Assert.Equal("9600", externalNode.SelectSingleNode("Baudrate").InnerText);
            Assert.Contains("Boiler", externalNode.SelectSingleNode("RTUDevices").OuterXml);
        }
    }
}
