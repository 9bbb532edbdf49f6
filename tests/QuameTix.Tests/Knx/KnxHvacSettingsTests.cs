/*
 * frmInternalKNX_HVAC passes its operating mode and fan speed choices out as the sender of
 * UpdateOpMode and UpdateFanSpeed. These tests check those objects, their ToXML round trip, the
 * older DPT attributes, and Hitachi template projects saved with the temperature sensor enabled or
 * a large physical address.
 */
using System;
using System.IO;
using System.Xml;
using QuameTix.Projects;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.Internal.HVAC;
using Xunit;

namespace QuameTix.Tests.Knx
{
    /// <summary>
    /// xUnit does not run test classes in the same collection in parallel, so these forms never run
    /// alongside the other WinForms tests.
    /// </summary>
    [Collection("WinForms")]
    public class KnxHvacSettingsTests
    {
        [Fact]
        public void Hvac_form_choices_reach_the_project_and_survive_saving_and_loading()
        {
            OperatingMode opMode = null;
            FanSpeed fanSpeed = null;
            using (frmInternalKNX_HVAC form = new frmInternalKNX_HVAC())
            {
                // Each handler keeps the object the form sends as its sender. The cast throws if
                // the form sends anything other than an OperatingMode or a FanSpeed.
                form.UpdateOpMode += (s, e) => opMode = (OperatingMode)s;
                form.UpdateFanSpeed += (s, e) => fanSpeed = (FanSpeed)s;
                // Index 1 of the base DPT box gives DPT_5X, and index 1 of the fan speed box gives
                // DPT_5001, as the assertions below show.
                form.cb_opModeBaseDPT.SelectedIndex = 1;
                form.cb_fanSpeedDPT.SelectedIndex = 1;
                form.cb_opModeSetback.Checked = true;
                form.cb_fanSpeedBitControl.Checked = true;
            }
            // These assertions run after the form is disposed and see the last object each event
            // carried.
            Assert.Equal(Base_Dpt_Hvac.DPT_5X, opMode.OpmodeDpt);
            Assert.True(opMode.EnableSetback);
            Assert.Equal(DptFanSpeed.DPT_5001, fanSpeed.DptValue);
            Assert.True(fanSpeed.BitControlEnabled);

            // MedLowEnabled is set directly, not through the form, so only its XML round trip is
            // tested.
            fanSpeed.MedLowEnabled = true;
            XmlDocument doc = new XmlDocument();
            // Both elements are created by the same document, and each constructor reads its
            // values back from the element alone.
            OperatingMode loadedOpMode = new OperatingMode(opMode.ToXML(doc));
            FanSpeed loadedFanSpeed = new FanSpeed(fanSpeed.ToXML(doc));
            Assert.Equal(Base_Dpt_Hvac.DPT_5X, loadedOpMode.OpmodeDpt);
            Assert.True(loadedOpMode.EnableSetback);
            Assert.Equal(DptFanSpeed.DPT_5001, loadedFanSpeed.DptValue);
            Assert.True(loadedFanSpeed.BitControlEnabled);
            Assert.True(loadedFanSpeed.MedLowEnabled);
        }

        [Fact]
        public void Older_files_with_the_legacy_dpt_flags_load_as_the_matching_operating_mode_dpt()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("OperatingMode");
            node.SetAttribute("SelectedDPT", "2");
            node.SetAttribute("DPT20105", "True");
            // With DPT20105 set to "True", the element loads as DPT_HVAC_CONTRMODE.
            Assert.Equal(DptOpmode.DPT_HVAC_CONTRMODE, new OperatingMode(node).OpmodeDpt);

            // The same element is reused, so DPT20105 must be turned off here for DPT5010 alone to
            // decide the result, which is DPT_5X.
            node.SetAttribute("DPT20105", "False");
            node.SetAttribute("DPT5010", "True");
            Assert.Equal(Base_Dpt_Hvac.DPT_5X, new OperatingMode(node).OpmodeDpt);
        }

        [Fact]
        public void A_project_saved_with_the_temperature_sensor_enabled_opens_with_it_enabled()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "KNX - Hitachi.tmpl");
            JalvirixProject project = TestSupport.OpenProject(path);
            using (frmInternalKNX_HVAC form = (frmInternalKNX_HVAC)project.LoadInternalForm())
            {
                // The project's settings go into the form first, so the checkbox change below is
                // made on top of the template's values.
                project.LoadInternalConfigOptions(form);
                form.cb_tempSensorEnabled.Checked = true;
            }
            XmlDocument read = new XmlDocument();
            read.Load(path);
            string saved = Path.Combine(Path.GetTempPath(), "knxhvac-" + Guid.NewGuid().ToString("N") + ".ibmaps");
            // The project is saved into the template's document and written to a unique temp file,
            // which is then opened as a new project.
            TestSupport.SaveProject(project, read).Save(saved);
            JalvirixProject reopened = TestSupport.OpenProject(saved);
            File.Delete(saved);
            using (frmInternalKNX_HVAC form = (frmInternalKNX_HVAC)reopened.LoadInternalForm())
            {
                // Loading the reopened project into a fresh form must show the sensor checked
                // again.
                reopened.LoadInternalConfigOptions(form);
                Assert.True(form.cb_tempSensorEnabled.Checked);
            }
        }
    
        [Fact]
        public void A_physical_address_typed_as_one_number_above_32767_is_saved_as_typed()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "KNX - Hitachi.tmpl");
            JalvirixProject project = TestSupport.OpenProject(path);
            using (frmInternalKNX_HVAC form = (frmInternalKNX_HVAC)project.LoadInternalForm())
            {
                project.LoadInternalConfigOptions(form);
                // 40000 is above 32767, the largest signed 16-bit value. ValidateChildren runs the
                // text box's validation so the value reaches the project before the form is
                // disposed.
                form.tb_physicalAddress.Text = "40000";
                form.ValidateChildren();
            }
            XmlDocument read = new XmlDocument();
            read.Load(path);
            // The IndAddress element must hold the number exactly as typed.
            Assert.Equal("40000", TestSupport.SaveProject(project, read).SelectSingleNode("/Project/InternalProtocol/IndAddress").InnerText);
        }
}
}
