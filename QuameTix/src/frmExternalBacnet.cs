/*
 * Edits a list of external BACnet devices and the BACnet IP or MS/TP settings, keeping a tree of
 * device nodes and a working copy of the device list in step. Callers pass in the comms link,
 * protocol, maximum-device count and device list through the Initialize methods, then fill the
 * tree. Selecting a node loads that device into the editor panel, and each editor's Validated
 * event writes only its own field back to every selected device and raises an event for
 * subscribers. Adding, scanning, deleting and checking devices change the list and the tree
 * together and report through CreateDevice, RemoveDevice, IntializeAllDevices and
 * ModifyDeviceUpdate. All of this rests on one rule: the Index of each child of the first root
 * equals that device's position in the list and its index field.
 */
using QuameTix.Properties;
using MetroFramework;
using MetroFramework.Components;
using MetroFramework.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace QuameTix
{
    public partial class frmExternalBacnet : Form
    {
        /// <summary>
        /// Working copy of the devices. Entry i must match the i-th child of the first tree root
        /// and carry index i, because every lookup goes through TreeNode.Index.
        /// </summary>
        List<BACnetDevice> _devices;
        /// <summary>
        /// Checked before a scan; it stays null until InitializeComms is called.
        /// </summary>
        SelroTor _mComm;
        INTERNAL_PROTOCOLS _internalProtocol;
        int _maxDevices;

        /// <summary>
        /// Set true while the tree is rebuilt in code, so CheckDevice ignores the AfterCheck events
        /// that SetChecked causes.
        /// </summary>
        public bool autoCheckNode;
        /// <summary>
        /// Counts cascaded child checks since the last definite check of a root node; see
        /// CheckDevice.
        /// </summary>
        int updateNodeCounter;
        /// <summary>
        /// Position of the root whose children are the device nodes.
        /// </summary>
        const int NODE_DEVICES = 0;
        /// <summary>
        /// Hard cap that b_addDevice_Click applies to the total device count.
        /// </summary>
        const int MAX_DEVICES = 256;

        /// <summary>
        /// These events are invoked without a null check, so a handler must be attached before any
        /// control that raises them validates or is clicked.
        /// </summary>
        public event EventHandler UpdateInfo;
        public event EventHandler<MyEventArgs> ModifyDeviceUpdate;
        public event EventHandler<MyEventArgs> CreateDevice;
        public event EventHandler<MyEventArgs> RemoveDevice;
        public event EventHandler<MyEventArgs> AddObjects;
        public event EventHandler<MyEventArgs> IntializeAllDevices;
        public event EventHandler ModifyDevice;
        public event EventHandler<MyEventArgs> StopUpdate;

        /// <summary>
        /// Written by tv_devices_Validating with the node that was selected when the tree lost
        /// focus.
        /// </summary>
        public TreeNode previousSelectedNode;

        Color jalvirixGreen = JalvirixOEM.CorporativeColor;

        /// <summary>
        /// Builds the controls, then sets tab order across first, applies the corporate selection
        /// color and tooltips, and reports the screen name to analytics.
        /// </summary>
        public frmExternalBacnet()
        {
            InitializeComponent();

            TabOrderManager tabManager = new TabOrderManager(this);
            tabManager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);

            SetOEMResources();
            SetCustomToolTips();

            JalvirixAnalytics.TrackScreen(this.Name);

            // DataGridView.DoubleBuffered is protected, so reflection switches it on to reduce
            // flicker while the grid redraws.
            dgv_bdt.GetType()
            .GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(dgv_bdt, true, null);
        }

        /// <summary>
        /// Selected grid rows use the OEM corporate color instead of the fixed color set in the
        /// designer.
        /// </summary>
        private void SetOEMResources()
        {
            dgv_bdt.RowsDefaultCellStyle.SelectionBackColor = JalvirixOEM.CorporativeColor;
            dgv_bdt.DefaultCellStyle.SelectionBackColor = JalvirixOEM.CorporativeColor;
        }

        private void SetCustomToolTips()
        {
            tt_internal.SetToolTip(tb_deviceName, Resources.tooltip_tb_deviceName);
            tt_internal.SetToolTip(nb_devInstance, Resources.tooltip_tb_devInstance);
            tt_internal.SetToolTip(tb_pwd, Resources.tooltip_tb_pwd);
            tt_internal.SetToolTip(rb_IP, Resources.tooltip_rb_IP);
            tt_internal.SetToolTip(rb_MSTP, Resources.tooltip_rb_IP);
            tt_internal.SetToolTip(tb_udpPort, Resources.tooltip_tb_udpPort);
            tt_internal.SetToolTip(cb_networkRole, Resources.tooltip_cb_networkRole);
            tt_internal.SetToolTip(tb_bbmdIP, Resources.tooltip_tb_bbmdIP);
            tt_internal.SetToolTip(tb_registrationTTL, Resources.tb_registrationTTL);
            tt_internal.SetToolTip(tb_maxMasters, Resources.tooltip_tb_maxMasters);
            tt_internal.SetToolTip(tb_maxInfoFrames, Resources.tooltip_tb_maxInfoFrames);
            tt_internal.SetToolTip(cb_baudrate, Resources.tooltip_cb_baudrate);
            tt_internal.SetToolTip(nb_MAC, Resources.tooltip_tb_mac);
            tt_internal.SetToolTip(cb_seqComms, Resources.tooltip_bc_seqComms);
            tt_internal.SetToolTip(b_addDevice, Resources.tooltip_bc_b_addDevice);
            tt_internal.SetToolTip(cb_addTemplate, Resources.tooltip_bc_cb_addTemplate);
            tt_internal.SetToolTip(b_deleteDevice, Resources.tooltip_bc_b_deleteDevice);
            tt_internal.SetToolTip(tb_devDescription, Resources.tooltip_bc_tb_devDescription);
            // This second tooltip for cb_networkRole replaces the one set above, because
            // SetToolTip keeps one text per control.
            tt_internal.SetToolTip(cb_networkRole, Resources.tooltip_bc_cb_networkRole);
            tt_internal.SetToolTip(nb_devNetNumber, Resources.tooltip_bc_nb_devNetNumber);
            tt_internal.SetToolTip(nb_destMACAddress, Resources.tooltip_bc_nb_destMACAddress);
            tt_internal.SetToolTip(tb_destOtherAddress, "");
            tt_internal.SetToolTip(nb_devObjInstance, Resources.tooltip_bc_nb_devObjInstance);
            tt_internal.SetToolTip(tb_destIPPort, Resources.tooltip_bc_tb_destIPPort);
            tt_internal.SetToolTip(nb_destPort, Resources.tooltip_bc_nb_destPort);
            tt_internal.SetToolTip(cb_devReadType, Resources.tooltip_bc_cb_devReadType);
            tt_internal.SetToolTip(cb_devWritePriority, Resources.tooltip_bc_cb_devWritePriority);
            tt_internal.SetToolTip(nb_devCOVPriority, Resources.tooltip_bc_nb_devCOVPriority);
            tt_internal.SetToolTip(nb_devKeepAlive, Resources.tooltip_bc_nb_devKeepAlive);
            tt_internal.SetToolTip(nb_devTimeInterframe, Resources.tooltip_bc_nb_devTimeInterframe);

            // Tooltips appear even when the form is not the active window.
            tt_internal.ShowAlways = true;
        }

        /// <summary>
        /// Must be set before a scan; b_scanDevices_Click treats null as not connected.
        /// </summary>
        internal void InitializeComms(SelroTor mComm)
        {
            _mComm = mComm;
        }

        internal void InitializeInternalProtocol(INTERNAL_PROTOCOLS internalProtocol)
        {
            _internalProtocol = internalProtocol;
        }

        internal void InitializeLicense(int maxDevices)
        {
            _maxDevices = maxDevices;
        }

        /// <summary>
        /// ToList makes a new list, so adds and removals here leave the caller's list unchanged;
        /// callers learn of changes only through the events.
        /// </summary>
        internal void InitializeUnitsArray(List<BACnetDevice> devices)
        {
            _devices = devices.ToList();
        }

        /// <summary>
        /// Name records the index at creation time only. Later deletions renumber devices but not
        /// this Name, so devices are always found by node position, never by Name.
        /// </summary>
        private TreeNode GetDeviceTreeNode(BACnetDevice device)
        {
            TreeNode node = new TreeNode()
            {
                Name = "Device " + device.index,
                Text = device.name,
                Checked = device.enabled
            };

            return node;
        }

        private void tv_devices_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // The designer sets OwnerDrawAll; asking for default drawing lets the system paint
            // every node.
            e.DrawDefault = true;
        }

        private void tv_devices_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                // Delete starts disabled and only LoadDeviceInformation turns it back on, so it
                // stays off while the root is selected.
                b_deleteDevice.Enabled = false;

                // A device node is a direct child of the first root. With no selection, this line
                // throws and the catch only logs.
                if (tv_devices.SelectedNode.Parent == tv_devices.Nodes[NODE_DEVICES])
                {
                    var node = tv_devices.SelectedNode;
                    // SelectedNodes comes from the multi-select tree and lets the editor show
                    // common values across a group.
                    LoadDeviceInformation(node, tv_devices.SelectedNodes);
                }
                else
                {
                    if (tv_devices.SelectedNode == tv_devices.Nodes[NODE_DEVICES])
                    {
                        p_device.Visible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteLog("Error Loading ECG params: " + ex.ToString());
            }
        }

        /// <summary>
        /// Sends checks on the first root and on its direct children to CheckDevice; nodes under
        /// any other root, or deeper, are ignored.
        /// </summary>
        private void tv_devices_AfterCheck(object sender, TreeViewEventArgs e)
        {
            try
            {
                if (e.Node.Parent != null)
                {
                    if (e.Node.Parent.Index == 0)
                    {
                        CheckDevice(e.Node);
                    }
                }
                else
                {
                    if (e.Node.Index == 0)
                    {
                        CheckDevice(e.Node);
                    }
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteLog("Error Checking Node: " + ex.ToString());
            }
        }

        /// <summary>
        /// When the tree loses focus, the selected node is painted with highlight colors by hand so
        /// the selection stays visible; with no selection the exception is logged.
        /// </summary>
        private void tv_devices_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                tv_devices.SelectedNode.BackColor = System.Drawing.SystemColors.Highlight; ;
                tv_devices.SelectedNode.ForeColor = System.Drawing.Color.White;
                previousSelectedNode = tv_devices.SelectedNode;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
            }
        }

        /// <summary>
        /// A node colored GrayText is treated as disabled: it cannot expand here, and BeforeSelect
        /// below stops it from being selected.
        /// </summary>
        private void tv_devices_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (System.Drawing.SystemColors.GrayText == e.Node.ForeColor)
            {
                e.Cancel = true;
            }
        }

        private void tv_devices_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (System.Drawing.SystemColors.GrayText == e.Node.ForeColor)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Shared Validated handler for the general settings; it passes the control that changed to
        /// UpdateInfo.
        /// </summary>
        private void control_Leave(object sender, EventArgs e)
        {
            UpdateInfo(sender, e);
        }

        /// <summary>
        /// Only the checked case acts; unchecking rb_IP is handled by rb_MSTP_CheckedChanged.
        /// </summary>
        private void rb_IP_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_IP.Checked)
            {
                p_IP.Visible = true;
                p_MSTP.Visible = false;
            }
        }

        private void tb_bbmdIP_Validating(object sender, CancelEventArgs e)
        {
            IPAddress ipAddr;
            MetroTextBox ip = (MetroTextBox)sender;

            if (!IPAddress.TryParse(ip.Text, out ipAddr) || HasPaddingZeros(ip.Text))
            {
                MetroMessageBox.Show(this.TopLevelControl, Resources.message_ipNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Parsing as int first means Convert.ToInt32 below cannot throw; the next check then
        /// rejects values above 65535, such as 70000.
        /// </summary>
        private void tb_udpPort_Validating(object sender, CancelEventArgs e)
        {
            int value = 0;
            MetroTextBox tb = (MetroTextBox)sender;
            if (!int.TryParse(tb.Text, out value))
            {
                MetroMessageBox.Show(this.TopLevelControl, Resources.message_portNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }

            if (Convert.ToInt32(tb.Text) > 65535)
            {
                MetroMessageBox.Show(this.TopLevelControl, Resources.message_portNOKMax, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        private void tb_devInstance_Validating(object sender, CancelEventArgs e)
        {
            int value = 0;
            MetroTextBox tb = (MetroTextBox)sender;
            if (!int.TryParse(tb.Text, out value))
            {
                MetroMessageBox.Show(this.TopLevelControl, Resources.message_validNumber, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }

            if (value < 0 || value > 4194302)
            {
                MetroMessageBox.Show(this, Resources.message_rangeBacInstance, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Index 0 hides the BBMD address, the TTL and the BDT grid; index 1 shows the address and
        /// TTL; any other index, including -1, shows only the grid.
        /// </summary>
        private void cb_networkRole_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cb_networkRole.SelectedIndex == 0)
            {
                tb_bbmdIP.Visible = false;
                tb_registrationTTL.Visible = false;
                l_bbmdIP.Visible = false;
                l_registrationTTL.Visible = false;

                dgv_bdt.Visible = false;
            }
            else if (cb_networkRole.SelectedIndex == 1)
            {
                tb_bbmdIP.Visible = true;
                tb_registrationTTL.Visible = true;
                l_bbmdIP.Visible = true;
                l_registrationTTL.Visible = true;

                dgv_bdt.Visible = false;
            }
            else
            {
                tb_bbmdIP.Visible = false;
                tb_registrationTTL.Visible = false;
                l_bbmdIP.Visible = false;
                l_registrationTTL.Visible = false;

                dgv_bdt.Visible = true;
            }
        }

        /// <summary>
        /// Empty cells pass. Columns 1 and 3 (col_IP, col_mask) must parse as IP addresses, and
        /// column 2 (col_port) must parse as an int no larger than 65535. Columns 0 and 4 are not
        /// checked.
        /// </summary>
        private void dgv_bdt_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (e.FormattedValue != null && e.FormattedValue.ToString() != "")
            {
                if (e.ColumnIndex == 1 || e.ColumnIndex == 3)
                {
                    //IP fields
                    IPAddress ipAddr;

                    if (!IPAddress.TryParse(e.FormattedValue.ToString(), out ipAddr))
                    {
                        MetroMessageBox.Show(this.TopLevelControl, Resources.message_ipNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                    }
                }
                else if (e.ColumnIndex == 2)
                {
                    //Port fields
                    int value = 0;
                    // On a parse failure value stays 0, so the range check below cannot raise a
                    // second message.
                    if (!int.TryParse(e.FormattedValue.ToString(), out value))
                    {
                        MetroMessageBox.Show(this.TopLevelControl, Resources.message_portNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                    }

                    if (value > 65535)
                    {
                        MetroMessageBox.Show(this.TopLevelControl, Resources.message_portNOKMax, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                    }
                }
            }
        }

        private void rb_MSTP_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_MSTP.Checked)
            {
                p_MSTP.Visible = true;
                p_IP.Visible = false;
                // Moves p_MSTP onto p_IP's position so the two panels share one place on the form.
                p_MSTP.Location = p_IP.Location;
            }
        }

        /// <summary>
        /// After UpdateInfo runs, the new port is copied into the port cell of the first grid row,
        /// so that row follows the UDP port box.
        /// </summary>
        private void tb_udpPort_Validated(object sender, EventArgs e)
        {
            UpdateInfo(sender, e);
            if (dgv_bdt.Rows.Count > 0)
            {
                dgv_bdt.Rows[0].Cells[2].Value = tb_udpPort.Text;
            }
        }

        private void frmInternalBacnet_MouseClick(object sender, MouseEventArgs e)
        {
            this.Focus();
        }

        /// <summary>
        /// Shows the address panels for the chosen recipient type. Index 0 shows the object
        /// instance only; 1 shows network number with IP and port; 2 shows network number with MAC;
        /// 3 shows network number with the hex address. For -1, which is set when a multi-selection
        /// disagrees, visibility stays as it was.
        /// </summary>
        private void cb_destType_SelectedIndexChanged(object sender, EventArgs e)
        {
            p_device.Visible = true;
            if (cb_destType.SelectedIndex == 0)
            {
                p_netNumber.Visible = false;
                p_macAddress.Visible = false;
                p_ipPort.Visible = false;
                p_objInstance.Visible = true;
                p_otherAddress.Visible = false;
            }
            else if (cb_destType.SelectedIndex == 1)
            {
                p_netNumber.Visible = true;
                p_ipPort.Visible = true;
                p_macAddress.Visible = false;
                p_objInstance.Visible = false;
                p_otherAddress.Visible = false;
            }
            else if (cb_destType.SelectedIndex == 2)
            {
                p_netNumber.Visible = true;
                p_ipPort.Visible = false;
                p_macAddress.Visible = true;
                p_objInstance.Visible = false;
                p_otherAddress.Visible = false;
            }
            else if (cb_destType.SelectedIndex == 3)
            {
                p_netNumber.Visible = true;
                p_ipPort.Visible = false;
                p_macAddress.Visible = false;
                p_objInstance.Visible = false;
                p_otherAddress.Visible = true;
            }
        }

        private void b_scanDevices_Click(object sender, EventArgs e)
        {
            if (_mComm == null || !_mComm.Connected)
            {
                MetroMessageBox.Show(this, "Not connected!", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // The discovery dialog gets the current device count along with the comms link and
            // protocol.
            using (frmDiscoverBacnet discoverBacnetForm = new frmDiscoverBacnet(_mComm, _internalProtocol, _devices.Count))
            {
                if (discoverBacnetForm.ShowDialog() == DialogResult.OK)
                {
                    // LIST replaces the working list with the discovered devices and ADD appends
                    // them. Any other mode leaves the list as it is, but the tree is still
                    // rebuilt.
                    switch (discoverBacnetForm.ImportMode)
                    {
                        case BACnetDiscoverImportMode.LIST:
                            _devices = discoverBacnetForm.DiscoveredDevices;
                            break;
                        case BACnetDiscoverImportMode.ADD:
                            _devices.AddRange(discoverBacnetForm.DiscoveredDevices);
                            break;
                    }


                    // autoCheckNode stays true for the whole rebuild, so the SetChecked calls
                    // inside do not reach CheckDevice as user clicks and raise ModifyDeviceUpdate.
                    autoCheckNode = true;
                    FillDevicesTreeView();
                    autoCheckNode = false;

                    if (discoverBacnetForm.NeedInitializeSignals)
                    {
                        // The whole list and the discovered objects go out in one event instead of
                        // one CreateDevice per device.
                        IntializeAllDevices(_devices, new MyEventArgs(discoverBacnetForm.DiscoveredObjects, discoverBacnetForm.ImportMode));
                    }
                }
            }
        }

        private void b_addDevice_Click(object sender, EventArgs e)
        {
            // The limit is MAX_DEVICES. With 250 devices, adding 6 reaches 256 and is allowed;
            // adding 7 is refused.
            if (_devices.Count + nb_devToAdd.Value > MAX_DEVICES)
            {
                MetroMessageBox.Show(Application.OpenForms[0], "Max Devices", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            bool importTemplate = false;
            string templatePath = "";
            if (cb_addTemplate.Checked)
            {
                importTemplate = true;
            }

            // The template is imported once as a check: a failed read or an index of -1 stops
            // before anything is added.
            if (importTemplate)
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "BACnet EDE file (*.xlsx)|*.xlsx";
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    templatePath = openFileDialog.FileName;
                }
                else
                {
                    return;
                }

                BACnetDevice device;
                try
                {
                    device = JalvirixBACnet.ImportDeviceFromEDE(templatePath);
                }
                catch (Exception ex)
                {
                    JalvirixLog.WriteError(ex);
                    MetroMessageBox.Show(Application.OpenForms[0], "Error importing ETS project. Please, ensure this is a valid *.ede file", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                if (device.index == -1)
                {
                    return;
                }
            }

            for (int i = 0; i < nb_devToAdd.Value; i++)
            {
                BACnetDevice newDevice = new BACnetDevice();

                // Each pass imports the template again, so every new device comes from a fresh
                // read of the file.
                if (importTemplate)
                {
                    newDevice = JalvirixBACnet.ImportDeviceFromEDE(templatePath);
                }
                else
                {
                    newDevice = JalvirixBACnet.CreateDefaultDevice(_devices.Count);
                }

                // Appending at position Count and giving the device that same number as index
                // keeps the node-position rule.
                newDevice.index = _devices.Count;

                TreeNode node;
                if (importTemplate)
                {
                    List<EDEObject> edeObjects;
                    try
                    {
                        // Objects are extracted with the device's new position and its recipient
                        // instance. If this throws, break ends the loop, and devices added in
                        // earlier passes stay in the list and the tree.
                        edeObjects = JalvirixBACnet.ExtractObjectsFromEDEFile(templatePath, _devices.Count, newDevice.recipientInstance, newDevice.index);
                    }
                    catch (Exception ex)
                    {
                        JalvirixLog.WriteError(ex);
                        MetroMessageBox.Show(Application.OpenForms[0], "Error importing ETS project. Please, ensure this is a valid *.ede file", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        break;
                    }
                    _devices.Add(newDevice);

                    // AddObjects receives the count after the add, which is one more than the new
                    // device's index.
                    AddObjects(edeObjects, new MyEventArgs(_devices.Count));
                }
                else
                {
                    _devices.Add(newDevice);
                }

                node = GetDeviceTreeNode(newDevice);
                tv_devices.Nodes[0].Nodes.Add(node);
                // SetChecked copies enabled into the tri-state tree.
                if (node.Checked)
                {
                    tv_devices.SetChecked(node, TriStateTreeView.CheckState.Checked);
                }
                else
                {
                    tv_devices.SetChecked(node, TriStateTreeView.CheckState.Unchecked);
                }

                // Only the last device of a batch raises CreateDevice with true. With 3 devices,
                // passes 0 and 1 send false and pass 2 sends true.
                if (i == nb_devToAdd.Value - 1)
                {
                    CreateDevice(_devices.Last(), new MyEventArgs(true));
                }
                else
                {
                    CreateDevice(_devices.Last(), new MyEventArgs(false));
                }
            }
        }

        private void b_deleteDevice_Click(object sender, EventArgs e)
        {
            DialogResult deleteDevices = MetroMessageBox.Show(this, Resources.message_deleteMBMDev, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (deleteDevices == DialogResult.No || deleteDevices == DialogResult.Cancel)
            {
                return;
            }

            // The loop iterates a copy, so it does not depend on the tree's own selection list
            // while nodes are removed.
            List<TreeNode> selectedNodes = tv_devices.SelectedNodes.ToList();

            // If a root node is among the selected nodes, nothing is deleted.
            foreach (TreeNode node in selectedNodes)
            {
                if (node.Parent == null)
                {
                    return;
                }
            }

            for (int i = 0; i < selectedNodes.Count; i++)
            {
                // Indices are read again on each pass. Each removal shifts the tree and the list
                // by the same amount, so they keep matching. Example: with devices 0-4 and nodes 1
                // and 3 selected, removing 1 makes old node 3 index 2, and _devices[2] is then
                // that same device, renumbered to 2.
                BACnetDevice deletedDevice = _devices[selectedNodes[i].Index];
                RemoveDeviceFromList(deletedDevice);
                tv_devices.Nodes[0].Nodes.Remove(selectedNodes[i]);

                // Only the last removal raises RemoveDevice with true.
                if (i == selectedNodes.Count - 1)
                {
                    RemoveDevice(deletedDevice, new MyEventArgs(true));
                }
                else
                {
                    RemoveDevice(deletedDevice, new MyEventArgs(false));
                }
            }

            tv_devices.SelectedNodes.Clear();

            // An empty tree swaps the editor for the empty-list panel. Otherwise the first device
            // is selected, which reloads the editor through AfterSelect.
            if (tv_devices.Nodes[0].Nodes.Count == 0)
            {
                p_device.Visible = false;
                p_devicesEmpty.Visible = true;
            }
            else
            {
                tv_devices.SelectedNode = tv_devices.Nodes[NODE_DEVICES].Nodes[0];
            }
        }

        /// <summary>
        /// Depends on index matching list position. Example: with indices 0, 1, 2, 3 and device 1
        /// removed, RemoveAt(1) leaves 0, 2, 3, which are renumbered to 0, 1, 2.
        /// </summary>
        private void RemoveDeviceFromList(BACnetDevice deletedDevice)
        {
            _devices.RemoveAt(deletedDevice.index);

            for (int i = 0; i < _devices.Count; i++)
            {
                if (_devices[i].index > deletedDevice.index)
                {
                    // The entry is copied out, changed and stored back, so the list holds the new
                    // index.
                    BACnetDevice modifyDevice = _devices[i];
                    modifyDevice.index--;
                    _devices[i] = modifyDevice;
                }
            }
        }

        /// <summary>
        /// Uses the cursor position to tell a direct user click from a cascaded one. The node's
        /// bounds are turned into screen coordinates and widened by 50 pixels on each side. If the
        /// cursor is inside, the user clicked this node, and the change goes out at once with true.
        /// </summary>
        private void CheckDevice(TreeNode selectedNode)
        {
            var modifyEvent = ModifyDeviceUpdate;
            var cancelUpdate = StopUpdate;

            Point screenPoint = tv_devices.PointToScreen(new Point(0, 0));
            screenPoint.X = screenPoint.X + selectedNode.Bounds.X;
            screenPoint.Y = screenPoint.Y + selectedNode.Bounds.Y;

            Rectangle rect = new System.Drawing.Rectangle(screenPoint.X, screenPoint.Y, selectedNode.Bounds.Width, selectedNode.Bounds.Height);
            rect.Inflate(50, 0);

            // With autoCheckNode set, no device is touched in any branch.
            if (rect.Contains(Cursor.Position) && selectedNode.Parent != null && !autoCheckNode)
            {
                int i = selectedNode.Index;
                BACnetDevice device = _devices[i];
                // Only a fully Checked state enables the device; Unchecked and Indeterminate both
                // disable it.
                device.enabled = tv_devices.GetChecked(selectedNode) == TriStateTreeView.CheckState.Checked;
                _devices[i] = device;

                modifyEvent(_devices[i], new MyEventArgs(i, true));
            }
            else if (selectedNode.Parent != null && !autoCheckNode)
            {
                // A cascaded check counts each child. The flag is true only when the counter
                // reaches the child count. Example: with 4 children, the fourth counted
                // child raises true and the others raise false.
                updateNodeCounter++;
                int i = selectedNode.Index;
                BACnetDevice device = _devices[i];
                device.enabled = tv_devices.GetChecked(selectedNode) == TriStateTreeView.CheckState.Checked;
                _devices[i] = device;

                if (updateNodeCounter == selectedNode.Parent.Nodes.Count)
                {
                    modifyEvent(_devices[i], new MyEventArgs(i, true));
                }
                else
                {
                    modifyEvent(_devices[i], new MyEventArgs(i, false));
                }
            }
            else if (selectedNode.Parent == null && !autoCheckNode && tv_devices.GetChecked(selectedNode) != TriStateTreeView.CheckState.Indeterminate)
            {
                // A root check with a definite state resets the counter, so the next cascade
                // starts counting from zero.
                updateNodeCounter = 0;
            }
        }

        /// <summary>
        /// Fills the editor from the focused node's device. Setting the SelectedIndex of
        /// cb_destType and cb_devReadType fires their SelectedIndexChanged handlers, which choose
        /// the visible address and COV panels.
        /// </summary>
        private void LoadDeviceInformation(TreeNode selectedNode, List<TreeNode> selectedNodes)
        {
            b_deleteDevice.Enabled = true;
            p_devicesEmpty.Visible = false;
            p_device.Visible = true;
            // The editor takes the empty panel's position, so the two never show side by side.
            p_device.Location = p_devicesEmpty.Location;
            int index = selectedNode.Index;

            tb_devDescription.Text = _devices[index].name;
            cb_destType.SelectedIndex = (int)_devices[index].recipientType;
            nb_devNetNumber.Value = _devices[index].recipientNetworkNumber;
            nb_destMACAddress.Value = _devices[index].recipientAddressMSTP;
            nb_devObjInstance.Value = _devices[index].recipientInstance;
            tb_destIPPort.Text = _devices[index].recipientAddressIP;
            nb_destPort.Value = _devices[index].recipientAddressPort;
            tb_destOtherAddress.Text = JalvirixUtils.ByteArrayToString(_devices[index].recipientOtherAddress);
            cb_devReadType.SelectedIndex = (int)_devices[index].readType;
            cb_devWritePriority.SelectedIndex = _devices[index].writePriority;
            nb_devCOVPriority.Value = _devices[index].lifeTimeCOV;
            nb_devKeepAlive.Value = _devices[index].keepAliveCOV;
            nb_devTimeInterframe.Value = _devices[index].timeInterFrame;

            // With several nodes selected, the name cannot be edited and shows "-", and
            // SetCommonDevValues blanks every field that differs. Fields that agree keep the
            // focused device's value.
            if (selectedNodes.Count > 1)
            {
                tb_devDescription.Enabled = false;
                tb_devDescription.Text = "-";

                List<BACnetDevice> devices = new List<BACnetDevice>();
                foreach (TreeNode node in selectedNodes)
                {
                    devices.Add(_devices[node.Index]);
                }

                SetCommonDevValues(devices);
            }
            else
            {
                tb_devDescription.Enabled = true;
            }
        }

        /// <summary>
        /// Compares every device with the first, and any mismatch blanks that editor. Example:
        /// ports 47808, 47808, 47809 leave the port box empty. Blanking changes only the display;
        /// nothing is saved until that control validates.
        /// </summary>
        private void SetCommonDevValues(List<BACnetDevice> devices)
        {
            for (int i = 1; i < devices.Count; i++)
            {
                if (devices[i].recipientType != devices[0].recipientType)
                {
                    cb_destType.SelectedItem = null;
                }
                if (devices[i].recipientNetworkNumber != devices[0].recipientNetworkNumber)
                {
                    nb_devNetNumber.Text = "";
                }
                if (devices[i].recipientInstance != devices[0].recipientInstance)
                {
                    nb_devObjInstance.Text = "";
                }
                if (devices[i].recipientAddressMSTP != devices[0].recipientAddressMSTP)
                {
                    nb_destMACAddress.Text = "";
                }
                if (devices[i].recipientAddressIP != devices[0].recipientAddressIP)
                {
                    tb_destIPPort.Text = "";
                }
                if (devices[i].recipientOtherAddress != devices[0].recipientOtherAddress)
                {
                    tb_destOtherAddress.Text = "";
                }
                if (devices[i].recipientAddressPort != devices[0].recipientAddressPort)
                {
                    nb_destPort.Text = "";
                }
                if (devices[i].readType != devices[0].readType)
                {
                    cb_devReadType.SelectedItem = null;
                }
                if (devices[i].writePriority != devices[0].writePriority)
                {
                    cb_devWritePriority.SelectedItem = null;
                }
                if (devices[i].lifeTimeCOV != devices[0].lifeTimeCOV)
                {
                    nb_devCOVPriority.Text = "";
                }
                if (devices[i].keepAliveCOV != devices[0].keepAliveCOV)
                {
                    nb_devKeepAlive.Text = "";
                }
                if (devices[i].timeInterFrame != devices[0].timeInterFrame)
                {
                    nb_devTimeInterframe.Text = "";
                }
            }
        }

        private bool HasPaddingZeros(string text)
        {
            if (text.StartsWith("0"))
            {
                return true;
            }

            for (Match match = Regex.Match(text, @"\d+"); match.Success; match = match.NextMatch())
            {
                if (match.Value.StartsWith("0") && match.Value.Length != 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shared by the TTL, max-masters and max-info-frames boxes. It checks only that the text
        /// parses as an int, with no range.
        /// </summary>
        void integerValidation(object sender, CancelEventArgs e)
        {
            int value = 0;
            MetroTextBox tb = (MetroTextBox)sender;
            if (!int.TryParse(tb.Text, out value))
            {
                MetroMessageBox.Show(this.TopLevelControl, Resources.message_validNumber, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Rebuilds the device nodes from the list, so node i always holds device i, and selects
        /// the first device when there is one. It does not set autoCheckNode itself; callers that
        /// need AfterCheck ignored set it around the call, as b_scanDevices_Click does.
        /// </summary>
        internal void FillDevicesTreeView()
        {
            tv_devices.Nodes[NODE_DEVICES].Nodes.Clear();

            for (int i = 0; i < _devices.Count; i++)
            {
                TreeNode node = GetDeviceTreeNode(_devices[i]);
                tv_devices.Nodes[NODE_DEVICES].Nodes.Add(node);
                if (node.Checked)
                {
                    tv_devices.SetChecked(node, TriStateTreeView.CheckState.Checked);
                }
                else
                {
                    tv_devices.SetChecked(node, TriStateTreeView.CheckState.Unchecked);
                }
            }

            // Select first item
            if (_devices.Count > 0)
            {
                tv_devices.SelectedNode = tv_devices.Nodes[NODE_DEVICES].Nodes[0];
            }

            // Focus moves to the tree, so a later focus change raises its Validating, which
            // repaints the selection.
            tv_devices.Focus();
        }

        /// <summary>
        /// Applies the edit from the sending control to every selected device through
        /// SaveDeviceInformation, and raises ModifyDevice once per device with its index. Fields
        /// shown blank for a mixed selection stay untouched, because only the sender's field is
        /// copied.
        /// </summary>
        private void UpdateDeviceNoRefresh(object sender, EventArgs e)
        {
            if (tv_devices.SelectedNode != null)
            {
                List<TreeNode> selectedNodes = tv_devices.SelectedNodes;
                foreach (TreeNode node in selectedNodes)
                {
                    int index = node.Index;
                    SaveDeviceInformation(index, (Control)sender);
                    ModifyDevice(_devices[index], new MyEventArgs(index));
                }
            }
        }

        /// <summary>
        /// A name change affects only the focused node, not the whole selection. An unchanged name
        /// returns early so no event is raised; otherwise the node text is refreshed and
        /// ModifyDeviceUpdate is raised with true.
        /// </summary>
        private void ChangeDeviceName(object sender, EventArgs e)
        {
            if (tv_devices.SelectedNode != null)
            {
                int selectedDevice = tv_devices.SelectedNode.Index;

                if (tb_devDescription.Text == _devices[selectedDevice].name)
                {
                    return;
                }

                SaveDeviceInformation(selectedDevice, (Control)sender);
                string text = _devices[selectedDevice].name;
                UpdateDeviceTreeView(selectedDevice, tv_devices.SelectedNode.Parent.Index, text, _devices[selectedDevice].enabled);
                ModifyDeviceUpdate(_devices[selectedDevice], new MyEventArgs(selectedDevice, true));
            }
        }

        /// <summary>
        /// The device node at position selectedDevice under the first root gets the new text and
        /// check state.
        /// </summary>
        void UpdateDeviceTreeView(int selectedDevice, int index, string text, bool checkState)
        {
            TreeNode node = tv_devices.Nodes[NODE_DEVICES].Nodes[selectedDevice];
            node.Text = text;
            node.Checked = checkState;
        }

        /// <summary>
        /// Picks the field to copy by the sender's Name, so these cases must match the designer's
        /// control names. A name with no case stores the device back unchanged.
        /// </summary>
        void SaveDeviceInformation(int selectedIndex, Control ctrl)
        {
            BACnetDevice device = _devices[selectedIndex];
            switch (ctrl.Name)
            {
                case "tb_devDescription":
                    device.name = tb_devDescription.Text;
                    break;
                case "cb_destType":
                    // The combo position is cast straight to the enum, so the item order in the
                    // resources must follow the enum order.
                    device.recipientType = (BACRecipientType)cb_destType.SelectedIndex;
                    break;
                case "nb_devNetNumber":
                    device.recipientNetworkNumber = (int)nb_devNetNumber.Value;
                    break;
                case "nb_devObjInstance":
                    device.recipientInstance = (int)nb_devObjInstance.Value;
                    break;
                case "nb_destMACAddress":
                    device.recipientAddressMSTP = (int)nb_destMACAddress.Value;
                    break;
                case "tb_destOtherAddress":
                    device.recipientOtherAddress = JalvirixUtils.StringToByteArray(tb_destOtherAddress.Text);
                    break;
                case "tb_destIPPort":
                    device.recipientAddressIP = tb_destIPPort.Text;
                    break;
                case "nb_destPort":
                    device.recipientAddressPort = (int)nb_destPort.Value;
                    break;
                case "cb_devReadType":
                    device.readType = (BACDeviceReadType)cb_devReadType.SelectedIndex;
                    break;
                case "cb_devWritePriority":
                    // The list position itself is stored as the priority value.
                    device.writePriority = cb_devWritePriority.SelectedIndex;
                    break;
                case "nb_devCOVPriority":
                    device.lifeTimeCOV = (int)nb_devCOVPriority.Value;
                    break;
                case "nb_devKeepAlive":
                    device.keepAliveCOV = (int)nb_devKeepAlive.Value;
                    break;
                case "nb_devTimeInterframe":
                    device.timeInterFrame = (int)nb_devTimeInterframe.Value;
                    break;
            }

            _devices[selectedIndex] = device;
        }

        /// <summary>
        /// Read types 1 and 2 show the panel with the COV lifetime and keep-alive boxes; every
        /// other type hides it.
        /// </summary>
        private void cb_devReadType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cb_devReadType.SelectedIndex == 1 || cb_devReadType.SelectedIndex == 2)
            {
                p_lifePriority.Visible = true;
            }
            else
            {
                p_lifePriority.Visible = false;
            }
        }

        /// <summary>
        /// Allows at most 12 characters and only text that IsValidHexByteArray accepts. Cancelling
        /// keeps focus in the box, so UpdateDeviceNoRefresh does not save the value.
        /// </summary>
        private void tb_destOtherAddress_Validating(object sender, CancelEventArgs e)
        {
            if (tb_destOtherAddress.Text.Length > 12 || !JalvirixUtils.IsValidHexByteArray(tb_destOtherAddress.Text))
            {
                MetroMessageBox.Show(this, "Please, insert a valid HEX String", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }
    }
}
