/*
 * Covers the internal Modbus slave and a Modbus-to-DALI project. A save/open round trip of two
 * slave signals goes through GetXMLProtocol and ParseProtocolXML. The grid cell rules of
 * CheckAllowedValue are tested at their boundaries. A private method that receives binary inputs
 * from the DALI form is called by reflection to show that replacing the list also drops the
 * signals of inputs no longer present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using QuameTix.Projects;
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.DALI.External;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MB.Internal;
using Xunit;

namespace QuameTix.Tests.Modbus
{
    [Collection("WinForms")]
    public class ModbusSlaveTests
    {
        [Fact]
        public void Signals_and_settings_saved_in_the_project_file_come_back_when_it_is_opened()
        {
            // The writer and the reader are built with different first arguments, and the reader's
            // Media and AddressMode values are checked after parsing, so those values must come
            // from the saved node.
            InternalMbs slave = new InternalMbs(true, false);
            slave.CreateMBSObject(0, 0, "Setpoint", true, 16, (int)MbmObjectType.SIGNED_C2, 40, -1, (int)MbsReadWrite.READWRITE);
            // The second signal has bit 3 where the first has -1, so the round trip covers both a
            // whole-register signal and a single-bit signal.
            slave.CreateMBSObject(1, 1, "Alarm", true, 16, (int)MbmObjectType.UNSIGNED, 41, 3, (int)MbsReadWrite.READ);
            XmlDocument xDoc = new XmlDocument();
            XmlElement node = xDoc.CreateElement("InternalProtocol");
            xDoc.AppendChild(node);
            slave.GetXMLProtocol(node, xDoc);

            InternalMbs opened = new InternalMbs(false, false);
            opened.ParseProtocolXML(node);

            // Order matters here: objects are read back by list position, so ParseProtocolXML must
            // keep the order they were written in.
            Assert.Equal(2, opened.MbsObjects.Count);
            Assert.Equal("Setpoint", opened.MbsObjects[0].description);
            Assert.Equal(MbmObjectType.SIGNED_C2, opened.MbsObjects[0].format);
            Assert.Equal(MbsReadWrite.READWRITE, opened.MbsObjects[0].readWrite);
            Assert.Equal(41, opened.MbsObjects[1].address);
            Assert.Equal(3, opened.MbsObjects[1].bit);
            Assert.Equal(1, opened.Media);
            Assert.Equal(MBSAddressMode.FIXED, opened.AddressMode);
        }

        [Fact]
        public void Address_length_and_format_of_a_slave_signal_are_checked()
        {
            InternalMbs slave = new InternalMbs(true, false);
            RowValidation error;
            string message;

            // 20000 is the highest address accepted; 20001 fails with ERROR_FORMAT, and a negative
            // value is also refused.
            Assert.True(slave.CheckAllowedValue(InternalMbs._COL_ADDRESS, "20000", out message, out error));
            Assert.False(slave.CheckAllowedValue(InternalMbs._COL_ADDRESS, "20001", out message, out error));
            Assert.Equal(RowValidation.ERROR_FORMAT, error);
            Assert.False(slave.CheckAllowedValue(InternalMbs._COL_ADDRESS, "-1", out message, out error));

            // A length of 32 bits is accepted but 8 is not, so lengths below a full register are
            // refused.
            Assert.True(slave.CheckAllowedValue(InternalMbs._COL_LENBITS, "32", out message, out error));
            Assert.False(slave.CheckAllowedValue(InternalMbs._COL_LENBITS, "8", out message, out error));

            // The format cell is matched against its full "number: name" text, so a known number
            // with the wrong name still fails.
            Assert.True(slave.CheckAllowedValue(InternalMbs._COL_FORMAT, "3: Float", out message, out error));
            Assert.False(slave.CheckAllowedValue(InternalMbs._COL_FORMAT, "3: Double", out message, out error));

            // Bit positions run from 0 to 15, the sixteen bits of one register; 16 is out of
            // range.
            Assert.True(slave.CheckAllowedValue(InternalMbs._COL_BIT, "15", out message, out error));
            Assert.False(slave.CheckAllowedValue(InternalMbs._COL_BIT, "16", out message, out error));
        }

        [Fact]
        public void Binary_input_removed_from_a_dali_port_takes_its_signals_with_it()
        {
            JalvirixProjectMbsDali project = Assert.IsType<JalvirixProjectMbsDali>(
                TestSupport.OpenProject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "Modbus Slave - DALI.tmpl")));
            // mExternal is private, so the DALI side is read by reflection to count its objects
            // directly.
            ExternalDali dali = (ExternalDali)typeof(JalvirixProjectMbsDali).GetField("mExternal", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(project);
            // As the binary inputs form of port 0 passes its inputs on to the project.
            MethodInfo setInputs = typeof(JalvirixProjectMbsDali).GetMethod("InitializeBinaryInputs", BindingFlags.Instance | BindingFlags.NonPublic);
            // The count is taken before any input is set, so the final check measures only what
            // the two calls left behind.
            int before = dali._dlObjects.Count;

            setInputs.Invoke(project, new object[] { new List<DaliBinaryInput> { new DaliBinaryInput { index = 0 }, new DaliBinaryInput { index = 1 } }, new MyEventArgs(0) });
            // The second call passes only input 0 for the same port, so the signals created for
            // input 1 by the first call must be removed, not kept beside the new list.
            setInputs.Invoke(project, new object[] { new List<DaliBinaryInput> { new DaliBinaryInput { index = 0 } }, new MyEventArgs(0) });

            // Only input 0 keeps its 19 signals.
            Assert.Equal(before + 19, dali._dlObjects.Count);
            Assert.DoesNotContain(dali._dlObjects, x => x.biIndex == 1);
        }
    }
}
