/*
 * Exercises the BACnet client side: parsing of the gateway's bus-scan and discover replies, the
 * XML round trip of client devices and objects, and the client page's BDT grid and device tree
 * shown inside a real form. The page tests open the KNX - BACnet Client template through
 * TestSupport, show the page through ShowBbmdPage and drive its controls as a user would; one
 * saves a BDT entry into a temporary copy and reopens it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Projects;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.External;
using Xunit;

namespace QuameTix.Tests.Bacnet
{
    [Collection("WinForms")]
    public class BacnetClientTests
    {
        [Fact]
        public void Bus_scan_and_discover_replies_of_the_gateway_give_the_device_and_its_objects()
        {
            BacComm comm = new BacComm(null, "1BC");

            // The MAC is kept as the reply's hex text, while DEVINST and NET become numbers.
            Assert.True(comm.ParseScannedDevice("1BC:CMD:BUSSCAN:DEVINST[1001]:MAC[7F000001BAC0]:NET[0]:VENDOR[Vendor 1]", BacnetExplorerMode.IP, out BACnetScannedDevice device));
            Assert.Equal(1001, device.DevInstance);
            Assert.Equal("7F000001BAC0", device.MacAddress);
            Assert.Equal(0, device.NetNumber);

            // Object id 0x00C00005 is type 3 (BI), instance 5.
            Assert.True(comm.ParseDiscoveredObject("1BC:CMD:DISCOVER:DEVINST[1001]:OBJ[00C00005]", out int devIndex, out BACNetClientObject obj));
            // devIndex carries the DEVINST value, 1001, not a position in a device list.
            Assert.Equal(1001, devIndex);
            // In a BACnet object identifier the type sits in the top 10 bits and the instance in
            // the low 22: 0x00C00005 >> 22 = 3.
            Assert.Equal(BacnetType.BI, obj.typeIndex);
            Assert.Equal(5, obj.bacInstance);
        }

        [Fact]
        public void Client_devices_and_objects_saved_in_the_project_file_come_back_when_it_is_opened()
        {
            ExternalBacNet client = new ExternalBacNet(Internal_Protocol.KNX, false);
            BACnetDevice device = JalvirixBACnet.CreateDefaultDevice(client._bacDevices);
            device.RecipientType = BacRecipientType.ADDRESS_IP;
            // The default device is only put in the list here; the round trip below expects
            // exactly this one device.
            client._bacDevices.Add(device);
            client.CreateBACnetObject(0, 0, device.Index, BacnetType.AV, 12);
            // The second object takes instance -1 and three flags; the test checks only that it
            // comes back virtual.
            client.CreateBACnetObject(1, 1, device.Index, BacnetType.BI, -1, true, true, true);

            XmlDocument xDoc = new XmlDocument();
            // The element is created by and appended to xDoc, the document GetXMLProtocol writes
            // into.
            XmlElement node = xDoc.CreateElement("ExternalProtocol");
            xDoc.AppendChild(node);
            client.GetXMLProtocol(node, xDoc);

            ExternalBacNet opened = new ExternalBacNet(Internal_Protocol.KNX, false);
            opened.ParseProtocolXML(node);

            Assert.Single(opened._bacDevices);
            Assert.Equal(BacRecipientType.ADDRESS_IP, opened._bacDevices[0].RecipientType);
            // The test never sets this address, so it comes from the default device through the
            // round trip.
            Assert.Equal("127.0.0.1", opened._bacDevices[0].RecipientAddressIP);
            Assert.Equal(2, opened._bacObjects.Count);
            Assert.Equal(JalvirixBACnet.GetObjectID(BacnetType.AV, 12), opened._bacObjects[0].objectID);
            Assert.True(opened._bacObjects[1].isVirtual);
        }

        [Fact]
        public void A_BDT_entry_typed_into_the_grid_of_a_new_client_project_is_saved_in_the_project_file_and_read_back()
        {
            // A uniquely named copy of the template, so saving leaves the shipped template
            // unchanged.
            string path = Path.Combine(Path.GetTempPath(), "bdt_" + Guid.NewGuid().ToString("N") + ".ibmaps");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "KNX - BACnet Client.tmpl"), path);
            JalvirixProject project = TestSupport.OpenProject(path);
            using (Form window = new Form())
            {
                TestSupport.TypeBdtEntryAndClose(window, ShowBbmdPage(project, window).dgv_bdt);
            }
            XmlDocument read = new XmlDocument();
            read.Load(path);
            // The project is written into the XML read from the copy, and that XML is saved over
            // it before reopening.
            TestSupport.SaveProject(project, read).Save(path);

            JalvirixProject reopened = TestSupport.OpenProject(path);
            using (Form form = reopened.LoadExternalForm())
            {
                reopened.LoadExternalConfigOptions(form);
                // Row 1 is the typed entry; row 0 holds the gateway's own entry.
                DataGridViewRow entry = ((frmExternalBacnet)form).dgv_bdt.Rows[1];
                Assert.Equal(new object[] { true, "10.0.0.7", "47808", "255.255.255.255", "Peer BBMD" }, entry.Cells.Cast<DataGridViewCell>().Select(x => x.Value));
            }
            File.Delete(path);
        }

        [Fact]
        public void The_gateways_own_BDT_entry_of_a_shown_client_page_filled_again_stays_ticked_and_read_only_and_a_free_row_is_not()
        {
            JalvirixProject project = TestSupport.OpenProject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "KNX - BACnet Client.tmpl"));
            using (Form window = new Form())
            {
                frmExternalBacnet page = ShowBbmdPage(project, window);
                Application.DoEvents();
                // Filled again on the shown grid, as Receive XBL does, then another cell is clicked.
                project.LoadExternalConfigOptions(page);
                // The indexer takes column first: this makes column 1 of row 2 current, as a click
                // would.
                page.dgv_bdt.CurrentCell = page.dgv_bdt[1, 2];
                Assert.Equal(true, page.dgv_bdt[0, 0].Value);
                DataGridViewRowCollection rows = page.dgv_bdt.Rows;
                // Only the first three cells of the gateway's own row are read only.
                Assert.Equal(new[] { true, true, true, false, false }, rows[0].Cells.Cast<DataGridViewCell>().Select(x => x.ReadOnly));
                Assert.DoesNotContain(rows[1].Cells.Cast<DataGridViewCell>(), x => x.ReadOnly);
            }
        }

        /// <summary>The project's client page, shown in the window, with the network role BBMD.</summary>
        private static frmExternalBacnet ShowBbmdPage(JalvirixProject project, Form window)
        {
            frmExternalBacnet page = (frmExternalBacnet)project.LoadExternalForm();
            window.Controls.Add(page);
            window.Show();
            page.Show();
            project.LoadExternalConfigOptions(page);
            // Set after LoadExternalConfigOptions fills the page, so this role is the one the page
            // keeps.
            page.cb_networkRole.SelectedIndex = 2;
            return page;
        }

        [Fact]
        public void Ticking_or_unticking_the_devices_root_marks_the_client_project_as_changed_once_the_last_device_is_set()
        {
            JalvirixProject project = TestSupport.OpenProject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "KNX - BACnet Client.tmpl"));
            using (Form window = new Form())
            {
                frmExternalBacnet page = ShowBbmdPage(project, window);
                // Searched by name through all nested child controls.
                Button add = (Button)page.Controls.Find("b_addDevice", true)[0];
                page.nb_devToAdd.Value = 1;
                add.PerformClick();
                // Counted only from here, so adding the first device is not counted.
                int changes = 0;
                project.UpdateNeedSave += (sender, e) => changes++;

                page.tv_devices.SetChecked(page.tv_devices.Nodes[0], TriStateTreeView.CheckState.Unchecked);
                Assert.Equal(1, changes);

                page.nb_devToAdd.Value = 2;
                add.PerformClick();
                // Ticked again before counting restarts, so the next untick is a real change.
                page.tv_devices.SetChecked(page.tv_devices.Nodes[0], TriStateTreeView.CheckState.Checked);
                changes = 0;
                page.tv_devices.SetChecked(page.tv_devices.Nodes[0], TriStateTreeView.CheckState.Unchecked);
                // One notice for the whole untick, not one per device.
                Assert.Equal(1, changes);
                // One device added first plus two more gives 3 children of the root.
                Assert.Equal(3, page.tv_devices.Nodes[0].Nodes.Count);
            }
        }
    }
}
