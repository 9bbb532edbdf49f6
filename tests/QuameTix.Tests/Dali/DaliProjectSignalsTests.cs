/*
 * Loads the Modbus slave - DALI template, adds five units (one each of four control gear types,
 * plus a disabled LED unit) and fills a JalvirixProjectMbsDali: internal protocol parsed, then
 * external, then signals rebuilt for version 1.0. The external protocol is then written back to
 * XML, and the Signal elements are counted for each unit index.
 */
using System;
using System.IO;
using System.Xml;
using QuameTix.Projects;
using Xunit;

namespace QuameTix.Tests.Dali
{
    // Signals a Modbus slave - DALI project generates for each control gear type.
    public class DaliProjectSignalsTests
    {
        /// <summary>
        /// Appends an ECG element whose short address equals its index, with no groups and fixed
        /// levels and fades; only the type and the enabled flag differ between calls.
        /// </summary>
        private static void AddUnit(XmlDocument doc, XmlNode ecgList, int index, int type, bool enabled)
        {
            XmlElement ecg = doc.CreateElement("ECG");
            ecg.SetAttribute("Index", index.ToString());
            ecg.SetAttribute("Description", "ECG " + index);
            ecg.SetAttribute("Enabled", enabled.ToString());
            ecg.SetAttribute("Type", type.ToString());
            ecg.SetAttribute("Port", "0");
            ecg.SetAttribute("ShortAddress", index.ToString());
            ecg.SetAttribute("Groups", "");
            ecg.SetAttribute("PhysicalMin", "1");
            ecg.SetAttribute("MinLevel", "1");
            ecg.SetAttribute("MaxLevel", "100");
            ecg.SetAttribute("PowerDisabled", "False");
            ecg.SetAttribute("PowerLevel", "100");
            ecg.SetAttribute("FailDisabled", "False");
            ecg.SetAttribute("FailLevel", "100");
            ecg.SetAttribute("FadeRate", "6");
            ecg.SetAttribute("FadeTime", "0");
            ecgList.AppendChild(ecg);
        }

        [Fact]
        public void EachGearTypeGetsItsSignals()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "Modbus Slave - DALI.tmpl"));
            XmlNode ecgList = doc.SelectSingleNode("Project/ExternalProtocol/PortList/Port/ECGList");
            AddUnit(doc, ecgList, 0, 0, true);  // fluorescent
            AddUnit(doc, ecgList, 1, 1, true);  // emergency
            AddUnit(doc, ecgList, 2, 2, true);  // LED
            AddUnit(doc, ecgList, 3, 3, true);  // other
            AddUnit(doc, ecgList, 4, 2, false); // disabled: no signals

            JalvirixProjectMbsDali project = new JalvirixProjectMbsDali(Internal_Protocol.MBS, External_Protocol.DALI, false);
            // The main window always subscribes to these before a project is filled.
            project.UpdateSignalsGridView += (s, e) => { };
            project.UpdateNeedSave += (s, e) => { };
            project.StopUpdateSignalsGridView += (s, e) => { };
            project.ParseInternalProtocol(doc.SelectSingleNode("Project/InternalProtocol"));
            project.ParseExternalProtocol(doc.SelectSingleNode("Project/ExternalProtocol"));
            // Both parse calls come first, so the five units are already in the project when its
            // signals are rebuilt.
            project.RecreateSignals(new Version(1, 0));

            XmlDocument saved = new XmlDocument();
            XmlElement node = saved.CreateElement("ExternalProtocol");
            // GetExternalXMLNode fills the element passed by ref, and the local Signals function
            // counts its Signal children by their ECGIndex child element.
            project.GetExternalXMLNode(ref node, saved);
            int Signals(int ecgIndex) => node.SelectNodes("Signals/Signal[ECGIndex='" + ecgIndex + "']").Count;

            // Every enabled unit gets a base of 29 signals; the emergency unit adds 32, the LED
            // unit adds 14, the other type adds nothing, and the disabled unit gets none at all.
            Assert.Equal(29, Signals(0));
            Assert.Equal(29 + 32, Signals(1));
            Assert.Equal(29 + 14, Signals(2));
            Assert.Equal(29, Signals(3));
            Assert.Equal(0, Signals(4));
        }
    }
}
