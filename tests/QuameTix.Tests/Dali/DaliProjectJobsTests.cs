/*
 * Builds DALI projects from the BACnet server, KNX and Modbus slave templates by adding ECG
 * elements to the template XML, opens each through a temporary project file, and checks the
 * project check, the generated signals and save-and-reopen round trips. The project tests build on
 * shared helpers: Template loads the XML, AddUnit edits it, Open turns it into a project, and
 * Signals counts the output of TestSupport.SaveProject. Two tests work differently: one drives the
 * unit scenes form, and another calls a non-public type change handler through reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using QuameTix.Projects;
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.DALI.External;
using Xunit;

namespace QuameTix.Tests.Dali
{
    // The DALI projects made from their templates: units, groups and scenes edited, signals
    // generated and checked, the project saved and opened again.
    [Collection("WinForms")]
    public class DaliProjectJobsTests
    {
        /// <summary>
        /// Appends an ECG element with a fixed set of attributes; groups is written as given, so an
        /// empty string means no groups. A scene element holding level as its percent is added only
        /// when scene is zero or more, so the default of -1 gives a unit without scenes.
        /// </summary>
        private static void AddUnit(XmlDocument doc, int index, DaliTypeEcg type, int shortAddress, string groups, int scene = -1, int level = 0)
        {
            XmlElement ecg = doc.CreateElement("ECG");
            foreach (var a in new[] { ("Index", index.ToString()), ("Description", "Lamp " + index), ("Enabled", "True"), ("Type", ((int)type).ToString()),
                ("Port", "0"), ("ShortAddress", shortAddress.ToString()), ("Groups", groups), ("PhysicalMin", "1"), ("MinLevel", "1"), ("MaxLevel", "100"),
                ("PowerDisabled", "False"), ("PowerLevel", "100"), ("FailDisabled", "False"), ("FailLevel", "100"), ("FadeRate", "6"), ("FadeTime", "0") })
                ecg.SetAttribute(a.Item1, a.Item2);
            if (scene >= 0)
            {
                XmlElement scenes = doc.CreateElement("Scenes");
                XmlElement s = doc.CreateElement("Scene");
                s.SetAttribute("Index", scene.ToString());
                s.SetAttribute("Percent", level.ToString());
                s.SetAttribute("Port", "0");
                scenes.AppendChild(s);
                ecg.AppendChild(scenes);
            }
            // SelectSingleNode returns only the first match, so with several ports only the first
            // port's list gets the unit; if the path is missing, the result is null and
            // AppendChild throws.
            doc.SelectSingleNode("Project/ExternalProtocol/PortList/Port/ECGList").AppendChild(ecg);
        }

        private static XmlDocument Template(string name)
        {
            XmlDocument doc = new XmlDocument();
            // Templates are read from a templates folder under the test's base directory and carry
            // the .tmpl extension.
            doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", name + ".tmpl"));
            return doc;
        }

        // Opened as frmMain opens a project file: read, then the signals rebuilt for its version.
        private static JalvirixProject Open(XmlDocument doc)
        {
            string path = Path.Combine(Path.GetTempPath(), "dali_" + Guid.NewGuid().ToString("N") + ".ibmaps");
            // The file has a unique name in the temp folder and is deleted as soon as the project
            // is opened.
            doc.Save(path);
            JalvirixProject project = TestSupport.OpenProject(path);
            File.Delete(path);
            return project;
        }

        /// <summary>
        /// Counts Signal elements whose ECGIndex child element equals the given index, so any
        /// integer can be asked for, -1 included.
        /// </summary>
        private static int Signals(XmlDocument doc, int ecgIndex) =>
            doc.SelectNodes("Project/ExternalProtocol/Signals/Signal[ECGIndex='" + ecgIndex + "']").Count;

        [Fact]
        public void BacnetDaliUnitsGroupsAndScenesGiveCheckedSignalsThatAreSavedAndOpenedAgain()
        {
            XmlDocument template = Template("BACnet Server - DALI");
            AddUnit(template, 0, DaliTypeEcg.FLUORESCENT, 3, "1", 2, 40);
            AddUnit(template, 1, DaliTypeEcg.LED, 5, "");
            ((XmlElement)template.SelectSingleNode("//GroupList/Group[@Index='1']")).SetAttribute("Enabled", "True");

            JalvirixProject project = Assert.IsType<JalvirixProjectBacnetDali>(Open(template));
            int firstError = -1;
            // firstError and message are read only to make a failed check readable in the
            // assertion output.
            Assert.True(project.CheckProject(ref firstError, false, out ErrorCheckProject error, out string message), message + " " + firstError);

            XmlDocument saved = TestSupport.SaveProject(project, template);
            // Fluorescent unit 0 gets 28 signals and LED unit 1 gets 14 more, 42 in all; enabled
            // group 1 adds signals of its own.
            Assert.Equal(28, Signals(saved, 0));
            Assert.Equal(28 + 14, Signals(saved, 1));
            Assert.True(saved.SelectNodes("Project/ExternalProtocol/Signals/Signal[GroupIndex='1']").Count > 0);
            // Each unit's objects carry its own name and instance.
            var names = saved.SelectNodes("//BACnetObject/BACName").Cast<XmlNode>().Select(n => n.InnerText).ToList();
            Assert.Equal(names.Count, names.Distinct().Count());
            Assert.Contains("UA01_Actual Level", names);

            // Saving again after reopening must reproduce the external protocol XML exactly, with
            // the BACnet names in the same order.
            XmlDocument reopened = TestSupport.SaveProject(Open(saved), saved);
            Assert.Equal(saved.SelectSingleNode("Project/ExternalProtocol").OuterXml, reopened.SelectSingleNode("Project/ExternalProtocol").OuterXml);
            Assert.Equal(names, reopened.SelectNodes("//BACnetObject/BACName").Cast<XmlNode>().Select(n => n.InnerText).ToList());
            XmlElement unit = (XmlElement)reopened.SelectSingleNode("//ECGList/ECG[@Index='0']");
            Assert.Equal("3", unit.GetAttribute("ShortAddress"));
            Assert.Equal("1", unit.GetAttribute("Groups"));
            Assert.Equal("40", ((XmlElement)unit.SelectSingleNode("Scenes/Scene[@Index='2']")).GetAttribute("Percent"));
        }

        [Fact]
        public void KnxDaliUnitsAndTheirSignalsAreSavedAndOpenedAgain()
        {
            XmlDocument template = Template("KNX - DALI");
            // Unit 0 is an emergency unit at short address 0 in group 0, with scene 0 at 100
            // percent; unit 1 is fluorescent with no groups or scenes.
            AddUnit(template, 0, DaliTypeEcg.EMERGENCY, 0, "0", 0, 100);
            AddUnit(template, 1, DaliTypeEcg.FLUORESCENT, 1, "");

            JalvirixProject project = Assert.IsType<JalvirixProjectKnxDali>(Open(template));
            int firstError = -1;
            Assert.True(project.CheckProject(ref firstError, false, out ErrorCheckProject error, out string message), message + " " + firstError);

            XmlDocument saved = TestSupport.SaveProject(project, template);
            Assert.True(Signals(saved, 0) > Signals(saved, 1));
            Assert.True(Signals(saved, 1) > 0);
            // Here the whole saved document, not only the external protocol, must come back
            // unchanged after opening and saving again.
            Assert.Equal(saved.OuterXml, TestSupport.SaveProject(Open(saved), saved).OuterXml);
        }

        [Fact]
        public void MbsDaliTypeChangeOfAUnitKeepsTheOtherSignals()
        {
            XmlDocument template = Template("Modbus Slave - DALI");
            AddUnit(template, 0, DaliTypeEcg.FLUORESCENT, 0, "");
            AddUnit(template, 1, DaliTypeEcg.FLUORESCENT, 1, "");
            ((XmlElement)template.SelectSingleNode("//GroupList/Group[@Index='4']")).SetAttribute("Enabled", "True");
            JalvirixProjectMbsDali project = Assert.IsType<JalvirixProjectMbsDali>(Open(template));
            XmlDocument before = TestSupport.SaveProject(project, template);

            // The handler of the DALI form's type change (ModifyECGUpdate), with unit 1 made LED.
            DaliEcg led = JalvirixDali.CreateDefaultECG(new System.Collections.Generic.List<DaliEcg>(), 1, "Lamp 1");
            led.idx = 1;
            led.addr = 1;
            led.enabled = true;
            led.type = DaliTypeEcg.LED;
            // The handler is non-public, so it is found by name with instance and non-public
            // binding flags and invoked with the LED unit and a MyEventArgs(0, 1).
            typeof(JalvirixProjectMbsDali).GetMethod("ModifyDeviceUpdate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(project, new object[] { led, new MyEventArgs(0, 1) });

            XmlDocument after = TestSupport.SaveProject(project, template);
            Assert.Equal(Signals(before, 0), Signals(after, 0));
            Assert.Equal(Signals(before, -1), Signals(after, -1));
            // Only unit 1 changes, gaining 14 signals; unit 0, the signals with ECGIndex -1 and
            // those of enabled group 4 all stay.
            Assert.Equal(Signals(before, 1) + 14, Signals(after, 1));
            Assert.True(after.SelectNodes("Project/ExternalProtocol/Signals/Signal[GroupIndex='4']").Count > 0);
        }

        [Fact]
        public void UnitScenesFormSavesOnlyTheTickedScenes()
        {
            var scenes = new System.Collections.Generic.List<DaliScene> { new DaliScene { sceneIndex = 2, percent = 40 } };
            // The assertions read the list that was passed to the form, so after the save its
            // single scene, index 2 at 40 percent, must still be there on its own.
            using (frmEcgScenes form = new frmEcgScenes(scenes))
            {
                form.Show();
                ((System.Windows.Forms.Button)form.Controls.Find("b_save", true).Single()).PerformClick();
            }
            DaliScene kept = Assert.Single(scenes);
            Assert.Equal(2, kept.sceneIndex);
            Assert.Equal(40, kept.percent);
        }

        [Fact]
        public void BacnetDaliBroadcastFadeTimeAndFadeRatePointsDriveTheirOwnDaliCommands()
        {
            XmlDocument template = Template("BACnet Server - DALI");
            AddUnit(template, 0, DaliTypeEcg.LED, 0, "");
            XmlDocument saved = TestSupport.SaveProject(Assert.IsType<JalvirixProjectBacnetDali>(Open(template)), template);

            // The broadcast commands of the DALI line: 136 stores the fade time, 137 the fade rate.
            foreach (var (name, command) in new[] { ("Set Fade Time", "136"), ("Set Fade Rate", "137") })
            {
                // Single throws unless exactly one BACnet object has a name that starts with B and
                // ends with the command's name; the object finds its signal through the shared
                // idxConfig value.
                XmlNode point = saved.SelectNodes("//BACnetObject").Cast<XmlNode>().Single(n => n["BACName"].InnerText.StartsWith("B") && n["BACName"].InnerText.EndsWith(name));
                XmlNode signal = saved.SelectSingleNode("Project/ExternalProtocol/Signals/Signal[idxConfig='" + point["idxConfig"].InnerText + "']");
                Assert.Equal(command, signal["SignalIndex"].InnerText);
            }
        }
    }
}
