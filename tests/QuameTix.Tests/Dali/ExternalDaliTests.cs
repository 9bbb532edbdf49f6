/*
 * Exercises ExternalDali directly: the external protocol of the BACnet server - DALI template is
 * parsed, units and DALI objects are added, and the result is written with GetXMLProtocol and
 * parsed into a new instance for comparison. The second test builds the text lines sent to the
 * gateway and read from it for the objects in the enabled list.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.DALI.External;
using Xunit;

namespace QuameTix.Tests.Dali
{
    // The DALI part of a project: saved to the project file and opened again, and the live
    // values asked and read through the gateway lines.
    public class ExternalDaliTests
    {
        private static ExternalDali OpenTemplate()
        {
            XmlDocument template = new XmlDocument();
            template.Load(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "templates", "BACnet Server - DALI.tmpl"));
            ExternalDali dali = new ExternalDali(Internal_Protocol.BACNET, false);
            dali.ParseProtocolXML(template.SelectSingleNode("Project/ExternalProtocol"));
            return dali;
        }

        /// <summary>
        /// Writing and parsing use separate instances, so anything that is held in memory but never
        /// written to the XML is lost and shows up as a failed assertion.
        /// </summary>
        private static ExternalDali SaveAndOpen(ExternalDali dali)
        {
            XmlDocument xDoc = new XmlDocument();
            XmlElement node = dali.GetXMLProtocol(xDoc.CreateElement("ExternalProtocol"), xDoc);
            ExternalDali opened = new ExternalDali(Internal_Protocol.BACNET, false);
            opened.ParseProtocolXML(node);
            return opened;
        }

        [Fact]
        public void UnitsGroupsAndSignalsSurviveSaveAndOpen()
        {
            ExternalDali dali = OpenTemplate();
            Assert.Equal(16, dali._portsList[0].groupList.Count);

            DaliEcg led = JalvirixDali.CreateDefaultECG(dali._portsList[0].ecgList, 7, "Office");
            led.type = DaliTypeEcg.LED;
            led.enabled = true;
            led.dimmingCurve = DimmingCurve.LOGARITHMIC;
            led.groups.Add(3);
            led.scenes.Add(new DaliScene { sceneIndex = 1, percent = 60 });
            dali._portsList[0].ecgList.Add(led);
            // One ECG signal with trigger-poll reading is created for the new unit; after
            // reopening it must be the only object, with signal index 3.
            dali.CreateDaliObject(0, 0, led.idx, -1, -1, false, true, true, 3, 3, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL);

            ExternalDali opened = SaveAndOpen(dali);

            // Assert.Single requires the added unit to be the only unit read back.
            DaliEcg read = Assert.Single(opened._portsList[0].ecgList);
            Assert.Equal("Office", read.description);
            Assert.Equal(7, read.addr);
            Assert.Equal(DaliTypeEcg.LED, read.type);
            Assert.True(read.enabled);
            Assert.Equal(DimmingCurve.LOGARITHMIC, read.dimmingCurve);
            Assert.Equal(new[] { 3 }, read.groups);
            Assert.Equal(60, Assert.Single(read.scenes).percent);
            DaliObject signal = Assert.Single(opened._dlObjects);
            Assert.Equal(DaliSignalType.ECG, signal.type);
            Assert.Equal(DaliReadType.TRIGGER_POLL, signal.triggerPoll);
            Assert.Equal(3, signal.signalIndex);
        }

        [Fact]
        public void LiveValueIsAskedAndReadBackForItsSignal()
        {
            ExternalDali dali = OpenTemplate();
            dali._portsList[0].ecgList.Add(JalvirixDali.CreateDefaultECG(dali._portsList[0].ecgList, 0, ""));
            dali.CreateDaliObject(0, 0, 0, -1, -1, false, true, true, 3, 3, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL);
            dali.CreateDaliObject(1, 0, 0, -1, -1, false, true, false, 128, 12, DaliSignalType.ECG);
            dali._enabledDlbjects = new List<DaliObject>(dali._dlObjects);

            // The number in a line is written as eight hex digits, so 3 gives 00000003 and 128
            // gives 00000080, followed by ? to ask for a value or by = and the value to write one.
            string ask = dali.CreateExternalAskValueLine(0);
            Assert.Equal("1DL:00000003?", ask);
            // Commands are written, not asked.
            Assert.Equal("", dali.CreateExternalAskValueLine(1));
            Assert.Equal("1DL:00000080=50", dali.CreateExternalUpdateValueLine("50", 1));

            double value = 0;
            int id = 0;
            // An incoming line is matched to its object by that number, so 00000003 gives object
            // 0, and the trailing CR LF does not stop 42.5 from being read.
            dali.ParseExternalChangeOfValue("1DL:00000003=42.5\r\n", ref value, ref id);
            Assert.Equal(0, id);
            Assert.Equal(42.5, value);

            // 00000099 matches no object, so id is set to -1.
            dali.ParseExternalChangeOfValue("1DL:00000099=1", ref value, ref id);
            Assert.Equal(-1, id);
        }
    }
}
