/*
 * Checks that an M-Bus external side written into an XML element by GetXMLProtocol is rebuilt by
 * ParseProtocolXML on a second, empty ExternalMbus. One secondary-addressed meter and one MEASURE
 * register are built and serialized, and the reopened instance must then hold exactly one of each
 * with the same identifying fields and the same NKE timeouts.
 */
using System.Xml;
using QuameTix.Protocols.MBUS;
using QuameTix.Protocols.MBUS.External;
using Xunit;

namespace QuameTix.Tests.Modbus
{
    [Collection("WinForms")]
    public class MbusTests
    {
        [Fact]
        public void Meters_and_their_registers_saved_in_the_project_file_come_back_when_it_is_opened()
        {
            ExternalMbus mbus = new ExternalMbus(null, false);
            // Both timeout sets are filled with the defaults before saving, so the final check on
            // timeoutsNKE only passes if saved timeouts are parsed back equal to the defaults.
            mbus.timeoutsNKE = JalvirixMbus.GetDefaultTimeouts();
            mbus.timeoutsUD1 = JalvirixMbus.GetDefaultTimeouts();
            mbus._mbusDevices.Add(new MbusDevice { Index = 0, Name = "Heat meter", Enabled = true, IsPrimary = false,
                Identifier = "12345678", Manufacturer = "ELS", SoftVersion = 0x30, Medium = 4, Address = 5 });
            mbus.CreateMBUSObject(0, 0, 0, MbusCode.MEASURE, 3);
            XmlDocument xDoc = new XmlDocument();
            XmlElement node = xDoc.CreateElement("ExternalProtocol");
            xDoc.AppendChild(node);
            mbus.GetXMLProtocol(node, xDoc);

            // The reader is a fresh instance, so everything it ends up holding came from the XML
            // node and not from the writer's state.
            ExternalMbus opened = new ExternalMbus(null, false);
            opened.ParseProtocolXML(node);

            MbusDevice meter = Assert.Single(opened._mbusDevices);
            Assert.False(meter.IsPrimary);
            Assert.Equal("12345678", meter.Identifier);
            Assert.Equal("ELS", meter.Manufacturer);
            Assert.Equal(0x30, meter.SoftVersion);
            MbusObject register = Assert.Single(opened._mbusObjects);
            Assert.Equal(MbusCode.MEASURE, register.Code);
            Assert.Equal(3, register.Register);
            Assert.Equal(JalvirixMbus.GetDefaultTimeouts(), opened.timeoutsNKE);
        }
    }
}
