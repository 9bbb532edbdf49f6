/*
 * Edits an external BACnet setup: general identity fields, IP or MS/TP link settings with a BDT
 * grid, and a list of recipient devices shown as children of one root node in a tri-state tree.
 * The host passes in the comm object, protocol, license count and device list through the
 * Initialize methods before the form is used. The form then works on its own copy of the list,
 * where each device's Index must equal its node's position under the root. Validating handlers
 * cancel the focus move on bad input. Validated handlers write the accepted value into the list
 * and report it to the host through this form's events.
 */
using QuameTix.JalvirixUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace QuameTix.Protocols.BAC.External
{
    public partial class frmExternalBacnet : Form
    {
        /// <summary>
        /// Working list of recipient devices, in the same order as the child nodes of the tree's
        /// root. Entries are replaced by new BACnetDevice objects when edited, not changed in
        /// place.
        /// </summary>
        private List<BACnetDevice> _devices;
        /// <summary>
        /// Stays null until InitializeComms runs; while it is null, the scan button refuses to open
        /// discovery.
        /// </summary>
        private SelroTor.V6CommObject _mComm;
        /// <summary>
        /// Device limit passed in by InitializeLicense.
        /// </summary>
        private int _maxDevices;
        /// <summary>
        /// Counts child-node check events during one cascade from the root; CheckDevice compares it
        /// with the child count to flag the final event.
        /// </summary>
        private int updateNodeCounter;
        /// <summary>
        /// Handed to the discovery dialog together with the comm object.
        /// </summary>
        private Internal_Protocol _internalProtocol;
        /// <summary>
        /// While true, CheckDevice ignores check events, so a bulk rebuild of the tree does not
        /// report every device as changed.
        /// </summary>
        public bool AutoCheckNode { get; set; }

        //nodes
        private const int NODE_DEVICES = 0;

        /// <summary>
        /// Upper bound on the device count after an add: with 250 devices, adding 6 is allowed
        /// (256) and adding 7 is refused (257).
        /// </summary>
        private const int MAX_DEVICES = 256;
        /// <summary>
        /// Raised for general, link and BDT settings; the host reads the controls itself, since no
        /// values travel with the event.
        /// </summary>
        public event EventHandler UpdateInfo;

        /// <summary>
        /// Raised for a single device with its index and a bool that marks the final event of a
        /// batch.
        /// </summary>
        public event EventHandler<MyEventArgs> ModifyDeviceUpdate;

        /// <summary>
        /// Raised once per created device; the flag in the args is true only for the last device of
        /// the batch.
        /// </summary>
        public event EventHandler<MyEventArgs> CreateDevice;

        /// <summary>
        /// Raised once per deleted device, with the last one flagged.
        /// </summary>
        public event EventHandler<MyEventArgs> RemoveDevice;

        /// <summary>
        /// Carries the objects parsed from an EDE file for one imported device.
        /// </summary>
        public event EventHandler<MyEventArgs> AddObjects;

        /// <summary>
        /// Raised after discovery when the dialog asks for signals to be initialized; the sender is
        /// the whole device list.
        /// </summary>
        public event EventHandler<MyEventArgs> IntializeAllDevices;

        /// <summary>
        /// Raised per selected device for field edits that do not change the tree label.
        /// </summary>
        public event EventHandler ModifyDevice;

        #region Form Methods

        /// <summary>
        /// Runs once when the form first loads, after the constructor has built the controls.
        /// </summary>
        private void frmExternalBacnet_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrderManager = new TabOrderManager(this);

            // The tab order is rebuilt from the control layout rather than taken from the
            // designer's TabIndex values.
            tabOrderManager.SetTabOrder();
            SetOEMResources();
            SetCustomToolTips();

            // DoubleBuffered is a protected property of Control, so it is set through reflection
            // to cut flicker when the grid redraws.
            dgv_bdt.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(dgv_bdt, true, null);
        }

        public frmExternalBacnet()
        {
            // Controls must exist before anything else touches them; tracking uses the
            // designer-set Name.
            this.InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }

        private void SetOEMResources()
        {
            // Replaces the fixed selection colour from the designer with the OEM corporate colour
            // for both row and cell styles.
            dgv_bdt.RowsDefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            dgv_bdt.DefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
        }

        private void SetCustomToolTips()
        {
            //MC
            tt_internal.SetToolTip(this.tb_deviceName, Properties.Resources.tooltip_tb_deviceName);
            tt_internal.SetToolTip(this.nb_devInstance, Properties.Resources.tooltip_tb_devInstance);
            tt_internal.SetToolTip(this.tb_pwd, Properties.Resources.tooltip_tb_pwd);
            tt_internal.SetToolTip(this.rb_IP, Properties.Resources.tooltip_rb_IP);
            tt_internal.SetToolTip(this.rb_MSTP, Properties.Resources.tooltip_rb_IP);
            tt_internal.SetToolTip(this.tb_udpPort, Properties.Resources.tooltip_tb_udpPort);
            tt_internal.SetToolTip(this.cb_networkRole, Properties.Resources.tooltip_cb_networkRole);
            tt_internal.SetToolTip(this.tb_bbmdIP, Properties.Resources.tooltip_tb_bbmdIP);
            tt_internal.SetToolTip(this.tb_registrationTTL, Properties.Resources.tb_registrationTTL);
            tt_internal.SetToolTip(this.nb_maxMasters, Properties.Resources.tooltip_tb_maxMasters);
            tt_internal.SetToolTip(this.nb_maxFrames, Properties.Resources.tooltip_tb_maxInfoFrames);
            tt_internal.SetToolTip(this.cb_baudrate, Properties.Resources.tooltip_cb_baudrate);
            tt_internal.SetToolTip(this.nb_macAddress, Properties.Resources.tooltip_tb_mac);
            tt_internal.SetToolTip(this.cb_seqComms, Properties.Resources.tooltip_bc_seqComms);

            //devices
            tt_internal.SetToolTip(this.b_addDevice, Properties.Resources.tooltip_bc_b_addDevice);
            tt_internal.SetToolTip(this.cb_addTemplate, Properties.Resources.tooltip_bc_cb_addTemplate);
            tt_internal.SetToolTip(this.b_deleteDevice, Properties.Resources.tooltip_bc_b_deleteDevice);
            tt_internal.SetToolTip(this.tb_devDescription, Properties.Resources.tooltip_bc_tb_devDescription);
            tt_internal.SetToolTip(this.cb_networkRole, Properties.Resources.tooltip_bc_cb_networkRole);
            tt_internal.SetToolTip(this.nb_devNetNumber, Properties.Resources.tooltip_bc_nb_devNetNumber);
            tt_internal.SetToolTip(this.nb_destMACAddress, Properties.Resources.tooltip_bc_nb_destMACAddress);
            tt_internal.SetToolTip(this.tb_destOtherAddress, Properties.Resources.tooltip_tb_destOtherAddress);
            tt_internal.SetToolTip(nb_devObjInstance, Resources.tooltip_frmExternal_nb_devInstance);
            tt_internal.SetToolTip(this.tb_destIPPort, Properties.Resources.tooltip_bc_tb_destIPPort);
            tt_internal.SetToolTip(this.nb_destPort, Properties.Resources.tooltip_bc_nb_destPort);
            tt_internal.SetToolTip(this.cb_devReadType, Properties.Resources.tooltip_bc_cb_devReadType);
            tt_internal.SetToolTip(this.cb_devWritePriority, Properties.Resources.tooltip_bc_cb_devWritePriority);
            tt_internal.SetToolTip(this.nb_devCOVPriority, Properties.Resources.tooltip_bc_nb_devCOVPriority);
            tt_internal.SetToolTip(this.nb_devKeepAlive, Properties.Resources.tooltip_bc_nb_devKeepAlive);
            tt_internal.SetToolTip(this.nb_devTimeInterframe, Properties.Resources.tooltip_bc_nb_devTimeInterframe);

            // Tooltips then show even when this form is not the active window.
            tt_internal.ShowAlways = true;
        }

        #endregion Form Methods

        #region Initialitzations

        /// <summary>
        /// Must be called before a scan; otherwise the scan button only logs and warns.
        /// </summary>
        internal void InitializeComms(SelroTor.V6CommObject mComm)
        {
            this._mComm = mComm;
        }

        internal void InitializeInternalProtocol(Internal_Protocol internalProtocol)
        {
            _internalProtocol = internalProtocol;
        }

        /// <summary>
        /// Stores the license device count.
        /// </summary>
        internal void InitializeLicense(int maxDevices)
        {
            this._maxDevices = maxDevices;
        }

        /// <summary>
        /// ToList gives this form its own list, so adds and removals here do not change the
        /// caller's list.
        /// </summary>
        internal void InitializeUnitsArray(List<BACnetDevice> devices)
        {
            this._devices = devices.ToList<BACnetDevice>();
        }

        #endregion Initialitzations

        #region TreeView

        /// <summary>
        /// Builds a node whose Name is "Device " plus the Index and whose label is the name with
        /// the instance in brackets, e.g. "AHU1 (1001)". The check mark follows Enabled.
        /// </summary>
        private TreeNode GetDeviceTreeNode(BACnetDevice device)
        {
            TreeNode deviceNode = new TreeNode();
            deviceNode.Name = "Device " + device.Index;
            deviceNode.Text = device.Name + " (" + device.RecipientInstance + ")";
            deviceNode.Checked = device.Enabled;
            return deviceNode;
        }

        private void tv_devices_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // The tree is owner-drawn, but every node uses the default drawing.
            e.DrawDefault = true;
        }

        /// <summary>
        /// Switches the right-hand panel by tree level and, for a device node, loads its fields;
        /// any failure is logged instead of thrown to the UI.
        /// </summary>
        private void tv_devices_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Exception exception = null;
            // Enabled for every selection, including the root; the delete handler itself refuses
            // when the root is selected.
            b_deleteDevice.Enabled = true;
            try
            {
                // Level 0 is the root and shows the add panel; level 1 is a device and shows the
                // device editor.
                ArrangePanelsAfterSelectNode(tv_devices.SelectedNode.Level);
                int level = tv_devices.SelectedNode.Level;
                if (level != NODE_DEVICES)
                {
                    if (level == 1)
                    {//device
                        TreeNode selectedNode = this.tv_devices.SelectedNode;
                        LoadDeviceInformation(selectedNode, tv_devices.SelectedNodes);
                    }
                }
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            if (exception != null)
            {
                JalvirixLog.WriteError("Loading ECG params", exception);
            }
        }

        /// <summary>
        /// Only one of the two panels is visible at a time.
        /// </summary>
        private void ArrangePanelsAfterSelectNode(int level)
        {
            if (level == 0)
            {
                p_addDevices.Visible = true;
                p_device.Visible = false;
            }
            else
            {
                p_addDevices.Visible = false;
                p_device.Visible = true;
            }
        }

        /// <summary>
        /// MS/TP shows only its own parameters. IP shows the IP panel plus the foreign-device and
        /// BBMD panels as flagged. Any other media value leaves visibility unchanged.
        /// </summary>
        public void ArrangeGWModePanelsAfterSelect(MediaType media, bool isForeignDevice, bool isBBMD)
        {
            switch (media)
            {
                case MediaType.MSTP:
                    p_MSTPParams.Visible = true;
                    p_ipParams.Visible = false;
                    p_ipForeignDev.Visible = false;
                    p_bbmd.Visible = false;
                    break;

                case MediaType.IP:
                    p_MSTPParams.Visible = false;
                    p_ipParams.Visible = true;
                    // The BDT grid is shown only for the BBMD role, network-role index 2.
                    p_bbmd.Visible = isBBMD;
                    // The BBMD address and TTL fields are shown only for the foreign-device role,
                    // network-role index 1.
                    p_ipForeignDev.Visible = isForeignDevice;
                    break;
            }
        }

        /// <summary>
        /// Passes check changes on either the devices root or its children to CheckDevice; changes
        /// on nodes under any other root are ignored.
        /// </summary>
        private void tv_devices_AfterCheck(object sender, TreeViewEventArgs e)
        {
            Exception exception = null;

            try
            {
                if (e.Node.Parent != null)
                {
                    // A child whose parent sits at position 0 is a device node.
                    if (e.Node.Parent.Index == NODE_DEVICES)
                    {
                        this.CheckDevice(e.Node);
                    }
                }
                else
                {
                    if (e.Node.Index == NODE_DEVICES)
                    {
                        this.CheckDevice(e.Node);
                    }
                }
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            if (exception != null)
            {
                JalvirixLog.WriteError("Checking Node", exception);
            }
        }

        /// <summary>
        /// When focus leaves the tree, the selected node is painted as highlighted so the selection
        /// stays visible. With no selection the access throws and is only logged.
        /// </summary>
        private void tv_devices_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                tv_devices.SelectedNode.BackColor = SystemColors.Highlight;
                tv_devices.SelectedNode.ForeColor = Color.White;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
            }
        }

        /// <summary>
        /// A node painted in GrayText counts as disabled and cannot be expanded.
        /// </summary>
        private void tv_devices_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (SystemColors.GrayText == e.Node.ForeColor)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The same grey-text rule blocks selecting a disabled node.
        /// </summary>
        private void tv_devices_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (SystemColors.GrayText == e.Node.ForeColor)
            {
                e.Cancel = true;
            }
        }

        #endregion TreeView

        #region Panel General Generic

        private void control_Leave(object sender, EventArgs e)
        {
            // Mono validates the BDT grid on close before it takes the value still being edited:
            // the edit is ended (its cell checked) first, as the server and router pages do.
            if (sender == dgv_bdt) dgv_bdt.EndEdit();
            UpdateInfo(sender, e);
        }

        #endregion Panel General Generic

        #region Panel BACnet Params

        /// <summary>
        /// Both radio handlers read rb_IP.Checked, so whichever of the pair fires, the layout
        /// depends only on the final state.
        /// </summary>
        private void rb_IP_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_IP.Checked)
            {
                // Network-role index 1 is passed as foreign device and index 2 as BBMD.
                ArrangeGWModePanelsAfterSelect(MediaType.IP, cb_networkRole.SelectedIndex == 1, cb_networkRole.SelectedIndex == 2);
            }
            else
            {
                ArrangeGWModePanelsAfterSelect(MediaType.MSTP, cb_networkRole.SelectedIndex == 1, cb_networkRole.SelectedIndex == 2);
            }
        }

        private void rb_MSTP_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_IP.Checked)
            {
                ArrangeGWModePanelsAfterSelect(MediaType.IP, cb_networkRole.SelectedIndex == 1, cb_networkRole.SelectedIndex == 2);
            }
            else
            {
                ArrangeGWModePanelsAfterSelect(MediaType.MSTP, cb_networkRole.SelectedIndex == 1, cb_networkRole.SelectedIndex == 2);
            }
        }

        /// <summary>
        /// The BBMD address is checked only when the foreign-device role is selected; in other
        /// roles any text passes.
        /// </summary>
        private void tb_bbmdIP_Validating(object sender, CancelEventArgs e)
        {
            if (cb_networkRole.SelectedIndex != 1) return;
            IPAddress address;
            MetroFramework.Controls.MetroTextBox tb = (MetroFramework.Controls.MetroTextBox)sender;
            if (!IPAddress.TryParse(tb.Text, out address) || HasPaddingZeros(tb.Text))
            {
                MetroFramework.MetroMessageBox.Show(base.TopLevelControl, Properties.Resources.message_ipNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Text that is not an int, including values beyond the int range, gets the invalid-port
        /// message. Larger ints above 65535 get the maximum-port message.
        /// </summary>
        private void tb_udpPort_Validating(object sender, CancelEventArgs e)
        {
            int res;
            MetroFramework.Controls.MetroTextBox tb = (MetroFramework.Controls.MetroTextBox)sender;
            if (!int.TryParse(tb.Text, out res))
            {
                MetroFramework.MetroMessageBox.Show(base.TopLevelControl, Properties.Resources.message_portNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
                return;
            }
            // Reaching here means TryParse succeeded, so Convert.ToInt32 cannot throw.
            if (Convert.ToInt32(tb.Text) > 65535)
            {
                MetroFramework.MetroMessageBox.Show(base.TopLevelControl, Properties.Resources.message_portNOKMax, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Accepts 0 to 4194302 inclusive, the same range as the Maximum of nb_devInstance.
        /// </summary>
        private void tb_devInstance_Validating(object sender, CancelEventArgs e)
        {
            int res;
            MetroFramework.Controls.MetroTextBox tb = (MetroFramework.Controls.MetroTextBox)sender;
            if (!int.TryParse(tb.Text, out res))
            {
                MetroFramework.MetroMessageBox.Show(base.TopLevelControl, Properties.Resources.message_validNumber, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
                return;
            }
            if (res < 0 || res > 4194302)
            {
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_rangeBacInstance, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A role change re-runs the panel layout for the current media, so the foreign-device and
        /// BDT panels follow the new role at once.
        /// </summary>
        private void cb_networkRole_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rb_IP.Checked)
            {
                ArrangeGWModePanelsAfterSelect(MediaType.IP, cb_networkRole.SelectedIndex == 1, cb_networkRole.SelectedIndex == 2);
            }
            else
            {
                ArrangeGWModePanelsAfterSelect(MediaType.MSTP, cb_networkRole.SelectedIndex == 1, cb_networkRole.SelectedIndex == 2);
            }
        }

        /// <summary>
        /// Checks one BDT cell through a shared rule set; the edited row's current state and the
        /// pending value decide the outcome.
        /// </summary>
        private void dgv_bdt_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            bool cancel = false;
            if (e.FormattedValue != null)
            {
                string err;
                // The stored enabled flag, read before the edit is committed.
                bool _enabled = (bool)this.dgv_bdt.Rows[e.RowIndex].Cells[0].Value;

                // True only while editing the enabled column and the pending value is checked.
                bool _checked = (e.ColumnIndex == 0) && (bool)e.FormattedValue;
                bool _isRowSelected = ValidateRowSelected(e.RowIndex);

                JalvirixBACnet.ValidateCellsBBMD(e.ColumnIndex, _enabled, _checked, e.FormattedValue.ToString(), _isRowSelected, out cancel, out err);

                e.Cancel = cancel;
                // An empty error string means the rule set had nothing to report, so no box is
                // shown.
                if (err != "") MetroFramework.MetroMessageBox.Show(base.TopLevelControl, err, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // UpdateInfo is raised for every accepted cell, including when FormattedValue is null
            // and no rules ran.
            if (!e.Cancel)
            {
                this.UpdateInfo(sender, e);
            }
        }

        /// <summary>
        /// A row counts as complete when the IP, port and mask cells (columns 1 to 3) all have
        /// text; the enabled column is not checked.
        /// </summary>
        private bool ValidateRowSelected(int rowIndex)
        {
            return dgv_bdt.Rows[rowIndex].Cells[1].FormattedValue.ToString() != "" && dgv_bdt.Rows[rowIndex].Cells[2].FormattedValue.ToString() != "" && dgv_bdt.Rows[rowIndex].Cells[3].FormattedValue.ToString() != "";
        }

        private void tb_udpPort_Validated(object sender, EventArgs e)
        {
            this.UpdateInfo(sender, e);
            // The first BDT row's port column follows the local UDP port, so it is overwritten
            // after each accepted port edit.
            if (dgv_bdt.Rows.Count > 0)
            {
                this.dgv_bdt.Rows[0].Cells[2].Value = tb_udpPort.Text;
            }
        }

        /// <summary>
        /// A click on empty form area takes focus, which makes the control being left run its
        /// Validating and Validated handlers.
        /// </summary>
        private void frmInternalBacnet_MouseClick(object sender, MouseEventArgs e)
        {
            Focus();
        }

        #endregion Panel BACnet Params

        #region Panel Device General Confiugration

        /// <summary>
        /// Shows only the address fields that match the recipient type. Device instance needs no
        /// network number; IP, MS/TP and other each show the network number plus their own address
        /// field. A SelectedIndex of -1 (mixed selection) matches no branch and leaves the panels
        /// as they are.
        /// </summary>
        private void cb_destType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cb_destType.SelectedIndex == (int)BacRecipientType.DEVICE_INSTANCE)
            {
                p_netNumber.Visible = false;
                p_macAddress.Visible = false;
                p_ipPort.Visible = false;
                p_objInstance.Visible = true;
                p_otherAddress.Visible = false;
            }
            else if (cb_destType.SelectedIndex == (int)BacRecipientType.IP)
            {
                p_netNumber.Visible = true;
                p_ipPort.Visible = true;
                p_macAddress.Visible = false;
                p_objInstance.Visible = false;
                p_otherAddress.Visible = false;
            }
            else if (cb_destType.SelectedIndex == (int)BacRecipientType.MSTP)
            {
                p_netNumber.Visible = true;
                p_ipPort.Visible = false;
                p_macAddress.Visible = true;
                p_objInstance.Visible = false;
                p_otherAddress.Visible = false;
            }
            else if (cb_destType.SelectedIndex == (int)BacRecipientType.OTHER)
            {
                p_netNumber.Visible = true;
                p_ipPort.Visible = false;
                p_macAddress.Visible = false;
                p_objInstance.Visible = false;
                p_otherAddress.Visible = true;
            }
        }

        #endregion Panel Device General Confiugration

        #region Panel Manage Devices

        /// <summary>
        /// Opens discovery on a copy of the list, so the list here is unchanged if the dialog is
        /// cancelled.
        /// </summary>
        private void b_scanDevices_Click(object sender, EventArgs e)
        {
            if (_mComm == null)
            {
                JalvirixLog.WriteError(Properties.Resources.error_mCommNull);
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.state_notConnected, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            using (frmDiscoverBacnet fdbac = new frmDiscoverBacnet(_mComm, _internalProtocol, this._devices.ToList<BACnetDevice>(), "1BC"))
            {
                if (fdbac.ShowDialog() == DialogResult.OK)
                {
                    switch (fdbac.ImportMode)
                    {
                        // ADD appends the discovered devices to the current ones.
                        case BacnetDiscoverImportMode.ADD:
                            _devices.AddRange(fdbac.DiscoveredDevices);
                            break;

                        // REPLACE drops the current devices and keeps only the discovered ones.
                        case BacnetDiscoverImportMode.REPLACE:
                            _devices = fdbac.DiscoveredDevices;
                            break;

                        // ASSIGN takes the dialog's own edited list of devices.
                        case BacnetDiscoverImportMode.ASSIGN:
                            _devices = fdbac.UserDevices;
                            break;
                    }

                    // The tree is rebuilt with AutoCheckNode raised, so SetChecked during the
                    // rebuild is not reported as user changes.
                    AutoCheckNode = true;
                    FillDevicesTreeView();
                    AutoCheckNode = false;

                    if (fdbac.NeedInitializeSignals)
                    {
                        //Take loaded devices
                        IntializeAllDevices(this._devices, new MyEventArgs(fdbac.DiscoveredObjects, fdbac.ImportMode));
                    }
                }
            }
        }

        /// <summary>
        /// Adds nb_devToAdd devices either from an EDE template or as defaults; failures are only
        /// logged.
        /// </summary>
        private void b_addDevice_Click(object sender, EventArgs e)
        {
            // The count check happens before any device is made, so a batch is either within
            // MAX_DEVICES or refused whole.
            if ((_devices.Count + nb_devToAdd.Value) > MAX_DEVICES)
            {
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Resources.max_Devices, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            bool useTemplate = false;
            if (cb_addTemplate.Checked)
            {
                useTemplate = true;
            }

            if (useTemplate)
            {
                EdeFileParserError edeImportErr;
                if (!ImportDeviceFromEDEFile(out edeImportErr))
                {
                    JalvirixLog.WriteError("Unable to ImportDeviceFromEDEFIle. " + edeImportErr.ToString());
                    return;
                }
            }
            else
            {
                if (!CreateDefaultDevices())
                {
                    JalvirixLog.WriteError("Unable to CreateDefaultDevices. ");
                }
            }
        }

        /// <summary>
        /// Asks for an EDE file, checks it once, then parses it again for each device to add. Each
        /// device's objects are extracted and passed to the host, and the device is added to the
        /// tree.
        /// </summary>
        private bool ImportDeviceFromEDEFile(out EdeFileParserError err)
        {
            String edeFile = "";
            EdeFileParser ede = null;

            edeFile = FileUtils.OpenFileDialog("", FileUtils.EDialogFilter.BacEdeFile, "Open file", false);
            // An empty path from the dialog means the user cancelled.
            if (String.IsNullOrEmpty(edeFile))
            {
                //CANCEL
                err = EdeFileParserError.CANCEL;
                return false;
            }

            ede = new EdeFileParser();
            if (!ede.ImportDeviceFromEDE(edeFile, out err))
            {
                err = EdeFileParserError.IMPORT_DEVICE;
                return false;
            }

            //Check if is compatible legacy format
            if (ede.BacnetDevice.Index == -1)
            {
                err = EdeFileParserError.FILE_NOT_VALID;
                return false;
            }

            for (int i = 0; i < nb_devToAdd.Value; i++)
            {
                // The file is parsed again on each pass, so each added device comes from its own
                // parse.
                if (!ede.ImportDeviceFromEDE(edeFile, out err))
                {
                    err = EdeFileParserError.IMPORT_DEVICE;
                    return false;
                }

                BACnetDevice newDevice = ede.BacnetDevice;
                // The new device takes the next free position, e.g. with 3 devices it gets Index
                // 3, matching the node it will get.
                newDevice.Index = _devices.Count;

                if (!ede.ExtractObjectsFromEDEFile(edeFile, newDevice.Index, out err))
                {
                    err = EdeFileParserError.IMPORT_OBJECT;
                    return false;
                }
                List<EdeObject> newDeviceObjs = ede.EdeBacObjects;

                _devices.Add(newDevice);
                EventHandler<MyEventArgs> onAdd = this.AddObjects;
                try
                {
                    // The device is already in the list here, so the count passed is one more than
                    // its Index (4 in the example above).
                    onAdd(newDeviceObjs, new MyEventArgs(_devices.Count));
                }
                catch
                {
                    err = EdeFileParserError.HANDLER_OBJECT;
                    return false;
                }

                notifyEventHandler(newDevice, i);
            }
            err = EdeFileParserError.OK;
            return true;
        }

        /// <summary>
        /// Creates nb_devToAdd default devices, each added to the list and then to the tree.
        /// </summary>
        private bool CreateDefaultDevices()
        {
            BACnetDevice newDevice = null;

            for (int i = 0; i < nb_devToAdd.Value; i++)
            {
                newDevice = JalvirixBACnet.CreateDefaultDevice(_devices);
                // A null from the factory is skipped with no error, so fewer devices than asked
                // may be added.
                if (newDevice != null)
                {
                    newDevice.Index = _devices.Count;
                    _devices.Add(newDevice);

                    bool isLastToAdd = false;
                    try
                    {
                        isLastToAdd = notifyEventHandler(newDevice, i);
                    }
                    catch
                    {
                        return false;
                    }

                    // Creation stops at the first device that could not be added to the tree.
                    if (!isLastToAdd)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds the device's node under the root, sets its tri-state check from Enabled, and raises
        /// CreateDevice. Returns false only when setting the check throws. If the tree has no
        /// devices root, nothing is added, no event is raised, and the result is still true.
        /// </summary>
        private bool notifyEventHandler(BACnetDevice newDevice, int i)
        {
            TreeNode newNode = GetDeviceTreeNode(newDevice);
            TriStateTreeView.CheckState tri = TriStateTreeView.CheckState.Checked;

            if (tv_devices != null && tv_devices.Nodes != null && tv_devices.Nodes[NODE_DEVICES] != null && tv_devices.Nodes[NODE_DEVICES].Nodes != null)
            {
                tv_devices.Nodes[NODE_DEVICES].Nodes.Add(newNode);

                if (!newNode.Checked)
                {
                    tri = TriStateTreeView.CheckState.Unchecked;
                }
                try
                {
                    tv_devices.SetChecked(newNode, tri);
                }
                catch
                {
                    return false;
                }

                // With 3 devices to add, only pass i = 2 is flagged last.
                bool isLast = (i == (nb_devToAdd.Value - 1));
                // Last() relies on the caller having appended newDevice to the list just before
                // this call.
                CreateDevice(this._devices.Last<BACnetDevice>(), new MyEventArgs(isLast));
            }
            return true;
        }

        private void b_deleteDevice_Click(object sender, EventArgs e)
        {
            DialogResult res = MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_deleteDev, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // Only an explicit Yes goes on to delete.
            if (res == System.Windows.Forms.DialogResult.No || res == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            List<TreeNode> selectedNodes = null;
            BACnetDevice selectedDevice = null;

            if (tv_devices != null && tv_devices.SelectedNodes != null && tv_devices.SelectedNodes.Count > 0)
            {
                selectedNodes = tv_devices.SelectedNodes.ToList<TreeNode>();
                // The whole delete is refused if the root is among the selected nodes.
                if (selectedNodes.Where(node => node.Parent == null).Count() > 0)
                {
                    return;
                }
            }
            else
            {
                return;
            }

            for (int i = 0; i < selectedNodes.Count; i++)
            {
                TreeNode selectedNode = selectedNodes[i];
                // The node position is used as the list index, which relies on node order matching
                // Index.
                selectedDevice = _devices[selectedNode.Index];

                if (selectedDevice != null)
                {
                    RemoveDeviceFromList(selectedDevice);
                    tv_devices.Nodes[0].Nodes.Remove(selectedNode);
                }

                bool isLast = i == selectedNodes.Count - 1;
                RemoveDevice(selectedDevice, new MyEventArgs(isLast));
            }
            // The removed nodes are dropped from the multi-selection, and the first remaining
            // device is then selected so the editor shows something.
            tv_devices.SelectedNodes.Clear();

            if (tv_devices.Nodes[NODE_DEVICES].Nodes.Count != 0)
            {
                tv_devices.SelectedNode = tv_devices.Nodes[NODE_DEVICES].Nodes[0];
            }
        }

        /// <summary>
        /// Removes the device at its Index and moves every later device down by one, keeping Index
        /// equal to list position. Deleting Index 1 from 0,1,2,3 leaves 0,1,2.
        /// </summary>
        private void RemoveDeviceFromList(BACnetDevice deletedDevice)
        {
            _devices.RemoveAt(deletedDevice.Index);
            for (int i = 0; i < _devices.Count; i++)
            {
                if (_devices[i].Index > deletedDevice.Index)
                {
                    //Update index;
                    BACnetDevice device = new BACnetDevice(_devices[i]);
                    device.Index--;
                    _devices[i] = device;
                }
            }
        }

        /// <summary>
        /// There are two paths here. A click on one device node raises a single ModifyDeviceUpdate
        /// with the flag true. A cascade from the root raises one event per child, and the flag is
        /// true only when updateNodeCounter equals the child count.
        /// </summary>
        private void CheckDevice(TreeNode selectedNode)
        {
            EventHandler<MyEventArgs> onChange = this.ModifyDeviceUpdate;

            // The direct-click path runs only when the helper reports a click on this node, the
            // node is a device, and no bulk rebuild is running.
            if (QuameTix.JalvirixUtils.CommonUtils.TriStateTreeViewNodeClicked(tv_devices, selectedNode) && selectedNode.Parent != null && !AutoCheckNode)
            {
                //Only for focus change
                int index = selectedNode.Index;
                // The device is replaced by a new object with Enabled taken from the node's
                // tri-state check.
                BACnetDevice device = new BACnetDevice(_devices[index]);
                device.Enabled = tv_devices.GetChecked(selectedNode) == TriStateTreeView.CheckState.Checked ? true : false;
                _devices[index] = device;
                onChange(_devices[index], new MyEventArgs(index, true));
            }
            else
            {
                if (selectedNode.Parent != null && !AutoCheckNode)
                {
                    // Cascade path: with the counter at 0 and three children, the three events
                    // carry false, false, true.
                    updateNodeCounter++;
                    int index = selectedNode.Index;

                    BACnetDevice device = new BACnetDevice(_devices[index]);
                    device.Enabled = tv_devices.GetChecked(selectedNode) == TriStateTreeView.CheckState.Checked ? true : false;
                    _devices[index] = device;

                    //change events
                    if (updateNodeCounter == selectedNode.Parent.Nodes.Count)
                    {
                        onChange(_devices[index], new MyEventArgs(index, true));
                    }
                    else
                    {
                        onChange(_devices[index], new MyEventArgs(index, false));
                    }
                }
                else if (selectedNode.Parent == null && !AutoCheckNode && tv_devices.GetChecked(selectedNode) != TriStateTreeView.CheckState.Indeterminate)
                {
                    // An event for the root node resets the cascade counter for the next round of
                    // child events. The root turning indeterminate in the middle of a cascade does not.
                    updateNodeCounter = 0; //Reset counter
                }
            }
        }

        /// <summary>
        /// Fills the editor from the clicked device. With several devices selected, the name is
        /// locked and shown as "-", and fields that differ between them are blanked.
        /// </summary>
        private void LoadDeviceInformation(TreeNode selectedNode, List<TreeNode> selectedNodes)
        {
            int index = selectedNode.Index;
            tb_devDescription.Text = _devices[index].Name;
            // Setting these indices raises SelectedIndexChanged, which rearranges the address
            // panels and the COV panel to match.
            cb_destType.SelectedIndex = (int)_devices[index].RecipientType;
            nb_devNetNumber.Value = _devices[index].RecipientNetworkNumber;
            nb_destMACAddress.Value = _devices[index].RecipientAddressMSTP;
            nb_devObjInstance.Value = _devices[index].RecipientInstance;
            tb_destIPPort.Text = _devices[index].RecipientAddressIP;
            nb_destPort.Value = _devices[index].RecipientAddressPort;
            tb_destOtherAddress.Text = TypeUtils.ByteArrayToString(_devices[index].RecipientOtherAddress);
            cb_devReadType.SelectedIndex = (int)_devices[index].ReadType;
            cb_devWritePriority.SelectedIndex = _devices[index].WritePriority;
            nb_devCOVPriority.Value = _devices[index].LifeTimeCOV;
            nb_devKeepAlive.Value = _devices[index].KeepAliveCOV;
            nb_devTimeInterframe.Value = _devices[index].TimeInterFrame;

            if (selectedNodes.Count > 1)
            {
                tb_devDescription.Enabled = false;
                tb_devDescription.Text = "-";
                List<BACnetDevice> _selectedDevices = new List<BACnetDevice>();

                foreach (var node in selectedNodes)
                {
                    _selectedDevices.Add(_devices[node.Index]);
                }
                SetCommonDevValues(_selectedDevices);
            }
            else
            {
                tb_devDescription.Enabled = true;
            }
        }

        /// <summary>
        /// Compares each device with the first one and blanks any field whose value differs. For
        /// net numbers 5, 5, 7 the net-number box is left empty.
        /// </summary>
        private void SetCommonDevValues(List<BACnetDevice> devices)
        {
            for (int i = 1; i < devices.Count; i++)
            {
                if (devices[i].RecipientType != devices[0].RecipientType)
                {
                    // A null item leaves SelectedIndex at -1, which later handlers treat as no
                    // type.
                    cb_destType.SelectedItem = null;
                }

                if (devices[i].RecipientNetworkNumber != devices[0].RecipientNetworkNumber)
                {
                    nb_devNetNumber.Text = "";
                }

                if (devices[i].RecipientInstance != devices[0].RecipientInstance)
                {
                    nb_devObjInstance.Text = "";
                }

                if (devices[i].RecipientAddressMSTP != devices[0].RecipientAddressMSTP)
                {
                    nb_destMACAddress.Text = "";
                }

                if (devices[i].RecipientAddressIP != devices[0].RecipientAddressIP)
                {
                    tb_destIPPort.Text = "";
                }

                if (devices[i].RecipientOtherAddress != devices[0].RecipientOtherAddress)
                {
                    tb_destOtherAddress.Text = "";
                }

                if (devices[i].RecipientAddressPort != devices[0].RecipientAddressPort)
                {
                    nb_destPort.Text = "";
                }

                if (devices[i].ReadType != devices[0].ReadType)
                {
                    cb_devReadType.SelectedItem = null;
                }

                if (devices[i].WritePriority != devices[0].WritePriority)
                {
                    cb_devWritePriority.SelectedItem = null;
                }

                if (devices[i].LifeTimeCOV != devices[0].LifeTimeCOV)
                {
                    nb_devCOVPriority.Text = "";
                }

                if (devices[i].KeepAliveCOV != devices[0].KeepAliveCOV)
                {
                    nb_devKeepAlive.Text = "";
                }

                if (devices[i].TimeInterFrame != devices[0].TimeInterFrame)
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

            Regex regex = new Regex(@"\d+");
            Match match = regex.Match(text);
            while (match.Success)
            {
                if (match.Value.StartsWith("0") && match.Value.Length != 1)
                {
                    return true;
                }
                match = match.NextMatch();
            }
            return false;
        }

        /// <summary>
        /// Used for the registration TTL box: only whole numbers that fit in an int pass, with no
        /// range check.
        /// </summary>
        private void integerValidation(object sender, CancelEventArgs e)
        {
            int res;
            MetroFramework.Controls.MetroTextBox tb = (MetroFramework.Controls.MetroTextBox)sender;
            if (!int.TryParse(tb.Text, out res))
            {
                MetroFramework.MetroMessageBox.Show(base.TopLevelControl, Properties.Resources.message_validNumber, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Rebuilds the device nodes in list order, so node position equals list index again after
        /// any bulk change.
        /// </summary>
        internal void FillDevicesTreeView()
        {
            tv_devices.Nodes[0].Nodes.Clear();
            for (int i = 0; i < this._devices.Count; i++)
            {
                TreeNode newNode = GetDeviceTreeNode(_devices[i]);
                tv_devices.Nodes[0].Nodes.Add(newNode);

                // The tri-state control is set explicitly so its own state matches the node's
                // Checked flag.
                if (newNode.Checked)
                {
                    tv_devices.SetChecked(newNode, TriStateTreeView.CheckState.Checked);
                }
                else
                {
                    tv_devices.SetChecked(newNode, TriStateTreeView.CheckState.Unchecked);
                }
            }

            if (this._devices.Count > 0)
            {
                // Selecting the first device raises AfterSelect, which loads it into the editor.
                this.tv_devices.SelectedNode = this.tv_devices.Nodes[0].Nodes[0];
            }

            this.tv_devices.Focus();
        }

        /// <summary>
        /// Writes only the field that belongs to the sending control into every selected device and
        /// raises ModifyDevice for each. The tree labels are left as they are.
        /// </summary>
        private void UpdateDeviceNoRefresh(object sender, EventArgs e)
        {
            // Nothing is saved while the root or no node is selected.
            if (tv_devices.SelectedNode != null && tv_devices.SelectedNode.Parent != null)
            {
                foreach (var node in tv_devices.SelectedNodes)
                {
                    int index = node.Index;
                    SaveDeviceInformation(index, (Control)sender);

                    ModifyDevice(this._devices[index], new MyEventArgs(index));
                }
            }
        }

        /// <summary>
        /// Renaming applies to the single selected node; an unchanged name returns early so no
        /// event is raised.
        /// </summary>
        private void ChangeDeviceName(object sender, EventArgs e)
        {
            if (tv_devices.SelectedNode != null && tv_devices.SelectedNode.Parent != null)
            {
                int index = tv_devices.SelectedNode.Index;
                if (tb_devDescription.Text == this._devices[index].Name)
                    return;

                SaveDeviceInformation(index, (Control)sender);
                string s_device = this._devices[index].Name + " (" + this._devices[index].RecipientInstance + ")";
                // The label shows the name with the instance, so it is rebuilt after a rename.
                UpdateDeviceTreeView(index, s_device, this._devices[index].Enabled);

                ModifyDeviceUpdate(this._devices[index], new MyEventArgs(index, true));
            }
        }

        /// <summary>
        /// Finds the node by list index under the devices root and rewrites its label and check
        /// mark.
        /// </summary>
        private void UpdateDeviceTreeView(int selectedDevice, string text, bool checkState)
        {
            TreeNode node = tv_devices.Nodes[NODE_DEVICES].Nodes[selectedDevice];
            node.Text = text;
            node.Checked = checkState;
        }

        /// <summary>
        /// Chooses the property to update by the sending control's Name. The names must match the
        /// designer names exactly; a control with no matching case saves the device unchanged.
        /// </summary>
        private void SaveDeviceInformation(int selectedIndex, Control ctrl)
        {
            BACnetDevice selectedDevice = new BACnetDevice(this._devices[selectedIndex]);

            switch (ctrl.Name)
            {
                case "tb_devDescription":
                    selectedDevice.Name = tb_devDescription.Text;
                    break;

                case "cb_destType":
                    selectedDevice.RecipientType = (BacRecipientType)this.cb_destType.SelectedIndex;
                    break;

                case "nb_devNetNumber":
                    selectedDevice.RecipientNetworkNumber = (int)nb_devNetNumber.Value;
                    break;

                case "nb_devObjInstance":
                    selectedDevice.RecipientInstance = (int)nb_devObjInstance.Value;
                    break;

                case "nb_destMACAddress":
                    selectedDevice.RecipientAddressMSTP = (int)nb_destMACAddress.Value;
                    break;
                case "tb_destOtherAddress":
                    // The hex text in the box is turned back into the stored byte array.
                    selectedDevice.RecipientOtherAddress = TypeUtils.StringToByteArray(tb_destOtherAddress.Text);
                    break;

                case "tb_destIPPort":
                    selectedDevice.RecipientAddressIP = tb_destIPPort.Text;
                    break;

                case "nb_destPort":
                    selectedDevice.RecipientAddressPort = (int)nb_destPort.Value;
                    break;

                case "cb_devReadType":
                    selectedDevice.ReadType = (BacDeviceReadType)this.cb_devReadType.SelectedIndex;
                    break;

                case "cb_devWritePriority":
                    selectedDevice.WritePriority = this.cb_devWritePriority.SelectedIndex;
                    break;

                case "nb_devCOVPriority":
                    selectedDevice.LifeTimeCOV = (int)nb_devCOVPriority.Value;
                    break;

                case "nb_devKeepAlive":
                    selectedDevice.KeepAliveCOV = (int)nb_devKeepAlive.Value;
                    break;

                case "nb_devTimeInterframe":
                    selectedDevice.TimeInterFrame = (int)nb_devTimeInterframe.Value;
                    break;
            }
            this._devices[selectedIndex] = selectedDevice;
        }

        /// <summary>
        /// The COV lifetime and keep-alive panel is shown only for read types COV and
        /// SCAN_CONDITIONAL_COV.
        /// </summary>
        private void cb_devReadType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cb_devReadType.SelectedIndex == (int)BacDeviceReadType.COV || cb_devReadType.SelectedIndex == (int)BacDeviceReadType.SCAN_CONDITIONAL_COV)
            {
                p_lifePriority.Visible = true;
            }
            else
            {
                p_lifePriority.Visible = false;
            }
        }

        #endregion Panel Manage Devices

        #region Panel Device Params

        private void tb_destOtherAddress_Validating(object sender, CancelEventArgs e)
        {
            // Without a selected device, the address text is not checked.
            if (tv_devices.SelectedNode == null || tv_devices.SelectedNode.Parent == null) return;
            // Text longer than 12 characters, or text that is not valid hex bytes, is refused and
            // focus stays in the box.
            if (tb_destOtherAddress.Text.Length > 12 || !TypeUtils.IsValidHexByteArray(tb_destOtherAddress.Text))
            {
                MetroFramework.MetroMessageBox.Show(this, Resources.invalid_HEX_String, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Refuses a name already used by another device. The match is an exact, case-sensitive
        /// string compare, and the selected device is told apart by comparing its Index with the
        /// node position.
        /// </summary>
        private void tb_devDescription_Validating(object sender, CancelEventArgs e)
        {
            if (tv_devices.SelectedNode == null || tv_devices.SelectedNode.Parent == null) return;
            foreach (var device in _devices)
            {
                if (device.Name == tb_devDescription.Text && device.Index != tv_devices.SelectedNode.Index)
                {
                    MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Resources.message_repeatedDevName, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// The instance is part of the tree label, so a changed value also rewrites the label and
        /// raises ModifyDeviceUpdate; an unchanged value returns early.
        /// </summary>
        private void nb_devObjInstance_Validated(object sender, EventArgs e)
        {
            if (tv_devices.SelectedNode != null && tv_devices.SelectedNode.Parent != null)
            {
                int index = tv_devices.SelectedNode.Index;
                if (nb_devObjInstance.Value == this._devices[index].RecipientInstance)
                    return;

                SaveDeviceInformation(index, (Control)sender);
                string s_device = this._devices[index].Name + " (" + this._devices[index].RecipientInstance + ")";
                UpdateDeviceTreeView(index, s_device, this._devices[index].Enabled);

                ModifyDeviceUpdate(this._devices[index], new MyEventArgs(index, true));
            }
        }

        #endregion Panel Device Params
    }
}
