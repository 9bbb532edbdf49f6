/*
 * Tests the static KNX helpers in JalvirixKnx. Group address text converts to a ushort and back at
 * the three- and two-level formats, out-of-range or malformed addresses are refused, and
 * comma-separated listening lists are checked. DPT text maps to its value and back. A physical
 * address must come through XBL generation and UpdateProjectInfoFromXBL unchanged.
 */
using System;
using System.IO;
using System.Xml;
using QuameTix.Projects;
using QuameTix.Protocols.KNX;
using Xunit;

namespace QuameTix.Tests.Knx
{
    public class KnxAddressAndDptTests
    {
        [Fact]
        public void Group_addresses_read_in_every_level_and_out_of_range_parts_are_refused()
        {
            ushort address;
            Assert.True(JalvirixKnx.ConvertStringToKNXAddress("1/2/3", out address));
            // The main group takes bits 11 and up, the middle group three bits from bit 8, and the
            // sub group the low eight bits: 1<<11 | 2<<8 | 3 = 2048 + 512 + 3 = 2563.
            Assert.Equal(2563, address);
            Assert.Equal("1/2/3", JalvirixKnx.ConvertKNXAddressToString(address, 3));
            Assert.True(JalvirixKnx.ConvertStringToKNXAddress("1/5", out address));
            // The level argument chooses the text format. At level 2 the same bits read as
            // main/sub, here 1<<11 | 5 = 2053.
            Assert.Equal("1/5", JalvirixKnx.ConvertKNXAddressToString(address, 2));

            // Middle group above 7, sub group above 255, "0/0/0", a physical address, four parts.
            Assert.False(JalvirixKnx.ConvertStringToKNXAddress("1/8/0", out address));
            Assert.False(JalvirixKnx.ConvertStringToKNXAddress("1/2/256", out address));
            Assert.False(JalvirixKnx.ConvertStringToKNXAddress("0/0/0", out address));
            Assert.False(JalvirixKnx.ConvertStringToKNXAddress("1.1.1", out address));
            Assert.False(JalvirixKnx.ConvertStringToKNXAddress("1/2/3/4", out address));

            // A listening list is valid only if every entry is.
            Assert.True(JalvirixKnx.CheckKNXAddresses("1/2/3,1/2/4"));
            Assert.False(JalvirixKnx.CheckKNXAddresses("1/2/3,1/9/4"));
        }

        [Fact]
        public void The_physical_address_read_back_from_the_xbl_keeps_its_value()
        {
            // The template's physical address is 1.1.1 (4353), two different bytes.
            string template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "BACnet Server - KNX.tmpl");
            JalvirixProject project = TestSupport.OpenProject(template);
            // Generates the XBL bytes and reads them back into the same project through the ref
            // parameter.
            byte[] xbl = JalvirixXBL.GenerateXBLFile(project);

            JalvirixXBL.UpdateProjectInfoFromXBL(xbl, ref project);

            XmlDocument read = new XmlDocument();
            read.Load(template);
            // 4353 is 17 × 256 + 1: a high byte of 0x11 and a low byte of 0x01. With the bytes
            // swapped it would read back as 0x0111 = 273.
            Assert.Equal("4353", TestSupport.SaveProject(project, read).SelectSingleNode("/Project/ExternalProtocol/IndAddress").InnerText);
        }

        [Fact]
        public void Dpt_text_maps_to_its_value_and_back_and_malformed_dpts_are_refused()
        {
            DptObject dpt = JalvirixKnx.ConvertStringToDPTValue("9.001: temperature (ºC)");
            // A DPT value is main × 256 + sub, so 9.001 gives 2305.
            Assert.Equal(9 * 256 + 1, dpt.Value);
            Assert.Equal("9.001", JalvirixKnx.GetDPTValueStringFromValue(dpt.Value));
            // A sub type of "x" encodes as 255: 9 × 256 + 255 = 2559.
            Assert.Equal(9 * 256 + 255, JalvirixKnx.ConvertStringToDPTValue("9.x: (2-byte, Float Value)").Value);

            // Main 0 and sub 000 are both invalid. Text with no number in it is invalid and
            // converts to value 0.
            Assert.False(JalvirixKnx.IsValidDPT("0.001: none"));
            Assert.False(JalvirixKnx.IsValidDPT("9.000: none"));
            Assert.False(JalvirixKnx.IsValidDPT("switch"));
            Assert.Equal(0, JalvirixKnx.ConvertStringToDPTValue("switch").Value);
        }
    }
}
