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
        /// Each device's Index must equal its position in this list and in the child nodes under
        /// NODE_DEVICES, because every handler looks devices up with _devices[node.Index].
        /// </summary>
        private List<BACnetDevice> _devices;
        private SelroTor.V6CommObject _mComm;
        private int _maxDevices;
        /// <summary>
        /// Counts child AfterCheck events during a cascade started from the root node.
        /// </summary>
        private int updateNodeCounter;
        private Internal_Protocol _internalProtocol;
        /// <summary>
        /// While this is true, CheckDevice ignores AfterCheck events, so filling the tree from code
        /// does not raise ModifyDeviceUpdate for every node.
        /// </summary>
        public bool AutoCheckNode { get; set; }

        //nodes
        private const int NODE_DEVICES = 0;

        /// <summary>
        /// A fixed cap on the total device count, checked in b_addDevice_Click.
        /// </summary>
        private const int MAX_DEVICES = 256;
        public event EventHandler UpdateInfo;

        public event EventHandler<MyEventArgs> ModifyDeviceUpdate;

        public event EventHandler<MyEventArgs> CreateDevice;

        public event EventHandler<MyEventArgs> RemoveDevice;

        public event EventHandler<MyEventArgs> AddObjects;

        public event EventHandler<MyEventArgs> IntializeAllDevices;

        public event EventHandler ModifyDevice;

        #region Form Methods

        private void frmExternalBacnet_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrderManager = new TabOrderManager(this);

            tabOrderManager.SetTabOrder();
            SetOEMResources();
            SetCustomToolTips();

            // DoubleBuffered is not public on DataGridView, so it can only be set through
            // reflection; it cuts redraw flicker.
            dgv_bdt.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(dgv_bdt, true, null);
        }

        public frmExternalBacnet()
        {
            this.InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }

        private void SetOEMResources()
        {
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

            // ShowAlways shows tooltips even when the form is not the active window.
            tt_internal.ShowAlways = true;
        }

        #endregion Form Methods

        #region Initialitzations

        internal void InitializeComms(SelroTor.V6CommObject mComm)
        {
            this._mComm = mComm;
        }

        internal void InitializeInternalProtocol(Internal_Protocol internalProtocol)
        {
            _internalProtocol = internalProtocol;
        }

        internal void InitializeLicense(int maxDevices)
        {
            this._maxDevices = maxDevices;
        }

        internal void InitializeUnitsArray(List<BACnetDevice> devices)
        {
            // ToList makes a new list, so adding or removing devices here leaves the caller's list
            // unchanged.
            this._devices = devices.ToList<BACnetDevice>();
        }

        #endregion Initialitzations

        #region TreeView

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
            // The designer sets OwnerDrawAll; DrawDefault hands each node back to the standard
            // painting.
            e.DrawDefault = true;
        }

        private void tv_devices_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Exception exception = null;
            b_deleteDevice.Enabled = true;
            try
            {
                // Level 0 is the devices root and shows the add panel; level 1 is a device and
                // loads its settings.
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
                // Errors here are only logged; the user sees nothing.
                JalvirixLog.WriteError("Loading ECG params", exception);
            }
        }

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
        /// MSTP hides all IP panels whatever the role. Callers pass role index 1 as foreign device
        /// and index 2 as BBMD, so index 0 shows neither.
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
                    p_bbmd.Visible = isBBMD;
                    p_ipForeignDev.Visible = isForeignDevice;
                    break;
            }
        }

        private void tv_devices_AfterCheck(object sender, TreeViewEventArgs e)
        {
            Exception exception = null;

            try
            {
                // Device nodes under the root, and the root itself, both go to CheckDevice; the
                // root case only resets the cascade counter there.
                if (e.Node.Parent != null)
                {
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

        private void tv_devices_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                // The selected node is painted when the tree loses focus, so the selection stays
                // visible while a field is edited.
                tv_devices.SelectedNode.BackColor = SystemColors.Highlight;
                tv_devices.SelectedNode.ForeColor = Color.White;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
            }
        }

        private void tv_devices_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // A node painted in GrayText counts as disabled and cannot be expanded.
            if (SystemColors.GrayText == e.Node.ForeColor)
            {
                e.Cancel = true;
            }
        }

        private void tv_devices_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // A node painted in GrayText counts as disabled and cannot be selected.
            if (SystemColors.GrayText == e.Node.ForeColor)
            {
                e.Cancel = true;
            }
        }

        #endregion TreeView

        #region Panel General Generic

        private void control_Leave(object sender, EventArgs e)
        {
            // The owner must subscribe to UpdateInfo; the event is raised without a null check, so
            // an unsubscribed event throws here.
            UpdateInfo(sender, e);
        }

        #endregion Panel General Generic

        #region Panel BACnet Params

        private void rb_IP_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_IP.Checked)
            {
                // Both radio handlers read rb_IP, so whichever of them fires, the panels end up
                // the same.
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

        private void tb_bbmdIP_Validating(object sender, CancelEventArgs e)
        {
            IPAddress address;
            MetroFramework.Controls.MetroTextBox tb = (MetroFramework.Controls.MetroTextBox)sender;
            if (!IPAddress.TryParse(tb.Text, out address) || HasPaddingZeros(tb.Text))
            {
                MetroFramework.MetroMessageBox.Show(base.TopLevelControl, Properties.Resources.message_ipNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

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
            // TryParse has already accepted the text, so Convert cannot throw here; values above
            // 65535 are rejected.
            if (Convert.ToInt32(tb.Text) > 65535)
            {
                MetroFramework.MetroMessageBox.Show(base.TopLevelControl, Properties.Resources.message_portNOKMax, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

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
            // The range 0 to 4194302 matches the designer Maximum of nb_devInstance and
            // nb_devObjInstance.
            if (res < 0 || res > 4194302)
            {
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_rangeBacInstance, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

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

        private void dgv_bdt_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            bool cancel = false;
            if (e.FormattedValue != null)
            {
                string err;
                // Grid columns are 0 enabled, 1 IP, 2 port, 3 mask and 4 description. Column 0
                // must hold a bool value in every row, or this cast throws.
                bool _enabled = (bool)this.dgv_bdt.Rows[e.RowIndex].Cells[0].Value;

                // This is the new checkbox value, and it is only read when the edited cell is the
                // enabled column.
                bool _checked = (e.ColumnIndex == 0) && (bool)e.FormattedValue;
                bool _isRowSelected = ValidateRowSelected(e.RowIndex);

                JalvirixBACnet.ValidateCellsBBMD(e.ColumnIndex, _enabled, _checked, e.FormattedValue.ToString(), _isRowSelected, out cancel, out err);

                e.Cancel = cancel;
                if (err != "") MetroFramework.MetroMessageBox.Show(base.TopLevelControl, err, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // UpdateInfo is raised only for accepted edits, so a rejected cell value is never
            // reported.
            if (!e.Cancel)
            {
                this.UpdateInfo(sender, e);
            }
        }

        private bool ValidateRowSelected(int rowIndex)
        {
            // A row counts as filled only when the IP, port and mask cells are all non-empty.
            return dgv_bdt.Rows[rowIndex].Cells[1].FormattedValue.ToString() != "" && dgv_bdt.Rows[rowIndex].Cells[2].FormattedValue.ToString() != "" && dgv_bdt.Rows[rowIndex].Cells[3].FormattedValue.ToString() != "";
        }

        private void tb_udpPort_Validated(object sender, EventArgs e)
        {
            this.UpdateInfo(sender, e);
            if (dgv_bdt.Rows.Count > 0)
            {
                // The port cell in row 0 follows the local UDP port after every accepted change.
                this.dgv_bdt.Rows[0].Cells[2].Value = tb_udpPort.Text;
            }
        }

        private void frmInternalBacnet_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicking empty form space takes focus, which runs the focused control's Validating
            // and Validated handlers and so commits its edit.
            Focus();
        }

        #endregion Panel BACnet Params

        #region Panel Device General Confiugration

        /// <summary>
        /// Each recipient type shows only its own address fields. The index compare relies on the
        /// combo item order matching BacRecipientType.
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

        private void b_scanDevices_Click(object sender, EventArgs e)
        {
            // Discovery needs a connection; InitializeComms must have supplied one first.
            if (_mComm == null)
            {
                JalvirixLog.WriteError(Properties.Resources.error_mCommNull);
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.state_notConnected, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The dialog works on a copy of the list, so _devices changes only on OK and only
            // through the import mode below.
            using (frmDiscoverBacnet fdbac = new frmDiscoverBacnet(_mComm, _internalProtocol, this._devices.ToList<BACnetDevice>(), "1BC"))
            {
                if (fdbac.ShowDialog() == DialogResult.OK)
                {
                    // ADD appends the found devices, while REPLACE and ASSIGN swap the whole list
                    // for the dialog's list.
                    switch (fdbac.ImportMode)
                    {
                        case BacnetDiscoverImportMode.ADD:
                            _devices.AddRange(fdbac.DiscoveredDevices);
                            break;

                        case BacnetDiscoverImportMode.REPLACE:
                            _devices = fdbac.DiscoveredDevices;
                            break;

                        case BacnetDiscoverImportMode.ASSIGN:
                            _devices = fdbac.UserDevices;
                            break;
                    }

                    // The flag is held across the refill so that SetChecked on each rebuilt node
                    // is not treated as a user edit.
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

        private void b_addDevice_Click(object sender, EventArgs e)
        {
            // The check is on the total after adding, against MAX_DEVICES. For example, 250
            // existing plus 10 requested gives 260, which is over 256 and is rejected before
            // anything is added.
            if (((decimal)_devices.Count + nb_devToAdd.Value) > MAX_DEVICES)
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
        /// The file is parsed once to check it, then parsed again for each copy, and
        /// ede.BacnetDevice is read after each parse. err is CANCEL for an empty path,
        /// FILE_NOT_VALID for Index -1, and OK only when all copies were added. Devices added
        /// before a failure stay in _devices.
        /// </summary>
        private bool ImportDeviceFromEDEFile(out EdeFileParserError err)
        {
            String edeFile = "";
            EdeFileParser ede = null;

            edeFile = FileUtils.OpenFileDialog("", FileUtils.EDialogFilter.BacEdeFile, "Open file", false);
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

            for (int i = 0; (decimal)i < nb_devToAdd.Value; i++)
            {
                if (!ede.ImportDeviceFromEDE(edeFile, out err))
                {
                    err = EdeFileParserError.IMPORT_DEVICE;
                    return false;
                }

                BACnetDevice newDevice = ede.BacnetDevice;
                // Index is set to Count before Add, so it equals the new device's position.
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
                    // The handler receives _devices.Count after the Add, which is the new Index
                    // plus one. For example, into an empty list the device gets Index 0 and the
                    // handler gets 1.
                    onAdd(newDeviceObjs, new MyEventArgs(_devices.Count));
                }
                catch
                {
                    err = EdeFileParserError.HANDLER_OBJECT;
                    return false;
                }

                // The return value is ignored on this path.
                notifyEventHandler(newDevice, i);
            }
            err = EdeFileParserError.OK;
            return true;
        }

        private bool CreateDefaultDevices()
        {
            BACnetDevice newDevice = null;

            // If CreateDefaultDevice returns null, that iteration adds nothing and the loop moves
            // on. The method returns false as soon as a tree update fails or a handler throws.
            for (int i = 0; (decimal)i < nb_devToAdd.Value; i++)
            {
                newDevice = JalvirixBACnet.CreateDefaultDevice(_devices);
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

                    if (!isLastToAdd)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds the tree node, sets its tri-state to match Enabled, then raises CreateDevice with
        /// isLast true only on the final iteration. For example, with nb_devToAdd at 3, only i == 2
        /// is last. If the tree has no device root, nothing is added and the method still returns
        /// true.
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
                    // This is the only false return, so a false result from the caller's view
                    // means SetChecked threw.
                    return false;
                }

                bool isLast = (i == (nb_devToAdd.Value - 1));
                // The last element is the device that was just added before this call.
                CreateDevice(this._devices.Last<BACnetDevice>(), new MyEventArgs(isLast));
            }
            return true;
        }

        private void b_deleteDevice_Click(object sender, EventArgs e)
        {
            DialogResult res = MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_deleteDev, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (res == System.Windows.Forms.DialogResult.No || res == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            List<TreeNode> selectedNodes = null;
            BACnetDevice selectedDevice = null;

            if (tv_devices != null && tv_devices.SelectedNodes != null && tv_devices.SelectedNodes.Count > 0)
            {
                selectedNodes = tv_devices.SelectedNodes.ToList<TreeNode>();
                // If the root node is anywhere in the selection, the whole delete is abandoned.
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
                selectedDevice = _devices[selectedNode.Index];

                if (selectedDevice != null)
                {
                    RemoveDeviceFromList(selectedDevice);
                    tv_devices.Nodes[0].Nodes.Remove(selectedNode);
                }

                // isLast is true for the final removal so subscribers can act once per batch.
                bool isLast = i == selectedNodes.Count - 1;
                RemoveDevice(selectedDevice, new MyEventArgs(isLast));
            }
            // The selection is cleared and the first remaining device is selected, so the device
            // panel never shows a removed entry.
            tv_devices.SelectedNodes.Clear();

            if (tv_devices.Nodes[NODE_DEVICES].Nodes.Count != 0)
            {
                tv_devices.SelectedNode = tv_devices.Nodes[NODE_DEVICES].Nodes[0];
            }
        }

        private void RemoveDeviceFromList(BACnetDevice deletedDevice)
        {
            // Removing a device shifts every later device down by one so Index still matches
            // position. For example, deleting Index 2 from five devices turns devices 3 and 4 into
            // 2 and 3. The shifted entries are replaced by copies rather than changed in place.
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
        /// true only when updateNodeCounter equals the child count minus one.
        /// </summary>
        private void CheckDevice(TreeNode selectedNode)
        {
            EventHandler<MyEventArgs> onChange = this.ModifyDeviceUpdate;

            if (QuameTix.JalvirixUtils.CommonUtils.TriStateTreeViewNodeClicked(tv_devices, selectedNode) && selectedNode.Parent != null && !AutoCheckNode)
            {
                //Only for focus change
                int index = selectedNode.Index;
                BACnetDevice device = new BACnetDevice(_devices[index]);
                device.Enabled = tv_devices.GetChecked(selectedNode) == TriStateTreeView.CheckState.Checked ? true : false;
                _devices[index] = device;
                onChange(_devices[index], new MyEventArgs(index, true));
            }
            else
            {
                if (selectedNode.Parent != null && !AutoCheckNode)
                {
                    updateNodeCounter++;
                    int index = selectedNode.Index;

                    BACnetDevice device = new BACnetDevice(_devices[index]);
                    device.Enabled = tv_devices.GetChecked(selectedNode) == TriStateTreeView.CheckState.Checked ? true : false;
                    _devices[index] = device;

                    //change events
                    if (updateNodeCounter == selectedNode.Parent.Nodes.Count - 1)
                    {
                        onChange(_devices[index], new MyEventArgs(index, true));
                    }
                    else
                    {
                        onChange(_devices[index], new MyEventArgs(index, false));
                    }
                }
                else if (selectedNode.Parent == null && !AutoCheckNode)
                {
                    // An event for the root node resets the cascade counter for the next round of
                    // child events.
                    updateNodeCounter = 0; //Reset counter
                }
            }
        }

        private void LoadDeviceInformation(TreeNode selectedNode, List<TreeNode> selectedNodes)
        {
            // The panel is filled from the clicked node. With more than one node selected, any
            // field whose values differ is blanked. The name box is disabled and shows "-",
            // because names must stay unique.
            int index = selectedNode.Index;
            tb_devDescription.Text = _devices[index].Name;
            // These SelectedIndex casts rely on the combo items being in the same order as the
            // enum values.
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

        private void SetCommonDevValues(List<BACnetDevice> devices)
        {
            // Every device is compared with the first. A field is blanked if any device differs,
            // and fields that agree keep the first device's value.
            for (int i = 1; i < devices.Count; i++)
            {
                if (devices[i].RecipientType != devices[0].RecipientType)
                {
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

        internal void FillDevicesTreeView()
        {
            // The tree is rebuilt in list order, so node positions match device Index only while
            // Index equals list position.
            tv_devices.Nodes[0].Nodes.Clear();
            for (int i = 0; i < this._devices.Count; i++)
            {
                TreeNode newNode = GetDeviceTreeNode(_devices[i]);
                tv_devices.Nodes[0].Nodes.Add(newNode);

                if (newNode.Checked)
                {
                    tv_devices.SetChecked(newNode, TriStateTreeView.CheckState.Checked);
                }
                else
                {
                    tv_devices.SetChecked(newNode, TriStateTreeView.CheckState.Unchecked);
                }
            }

            // Selecting the first node fires AfterSelect, which loads its panel.
            if (this._devices.Count > 0)
            {
                this.tv_devices.SelectedNode = this.tv_devices.Nodes[0].Nodes[0];
            }

            this.tv_devices.Focus();
        }

        /// <summary>
        /// The edited field is applied to every selected device, with one ModifyDevice per device.
        /// Tree text is not refreshed, so fields shown in the node label go through
        /// ChangeDeviceName or nb_devObjInstance_Validated instead.
        /// </summary>
        private void UpdateDeviceNoRefresh(object sender, EventArgs e)
        {
            if (tv_devices.SelectedNode != null)
            {
                foreach (var node in tv_devices.SelectedNodes)
                {
                    int index = node.Index;
                    SaveDeviceInformation(index, (Control)sender);

                    ModifyDevice(this._devices[index], new MyEventArgs(index));
                }
            }
        }

        private void ChangeDeviceName(object sender, EventArgs e)
        {
            if (tv_devices.SelectedNode != null)
            {
                int index = tv_devices.SelectedNode.Index;
                // An unchanged name returns early, so no ModifyDeviceUpdate is raised.
                if (tb_devDescription.Text == this._devices[index].Name)
                    return;

                SaveDeviceInformation(index, (Control)sender);
                // The label format must match GetDeviceTreeNode so that nodes built either way
                // look the same.
                string s_device = this._devices[index].Name + " (" + this._devices[index].RecipientInstance + ")";
                UpdateDeviceTreeView(index, s_device, this._devices[index].Enabled);

                ModifyDeviceUpdate(this._devices[index], new MyEventArgs(index, true));
            }
        }

        private void UpdateDeviceTreeView(int selectedDevice, string text, bool checkState)
        {
            TreeNode node = tv_devices.Nodes[NODE_DEVICES].Nodes[selectedDevice];
            node.Text = text;
            node.Checked = checkState;
        }

        /// <summary>
        /// The field to save is chosen by the sender control's Name string. Renaming a designer
        /// control makes its edits stop being saved, with no error. The edited copy is written back
        /// into the same slot.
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

        private void cb_devReadType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The lifetime and keep-alive fields apply only to the COV and SCAN_CONDITIONAL_COV
            // read types.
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
            // Twelve hex characters is at most six bytes. This matches the box's MaxLength of 12,
            // which guards against pasted text too.
            if (tb_destOtherAddress.Text.Length > 12 || !TypeUtils.IsValidHexByteArray(tb_destOtherAddress.Text))
            {
                MetroFramework.MetroMessageBox.Show(this, Resources.invalid_HEX_String, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        private void tb_devDescription_Validating(object sender, CancelEventArgs e)
        {
            foreach (var device in _devices)
            {
                // Names must be unique. The device being edited is skipped by matching its Index
                // to the selected node's position, so this requires a selected node.
                if (device.Name == tb_devDescription.Text && device.Index != tv_devices.SelectedNode.Index)
                {
                    MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Resources.message_repeatedDevName, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    e.Cancel = true;
                    return;
                }
            }
        }

        private void nb_devObjInstance_Validated(object sender, EventArgs e)
        {
            if (tv_devices.SelectedNode != null)
            {
                int index = tv_devices.SelectedNode.Index;
                // An unchanged instance returns early, so no ModifyDeviceUpdate is raised.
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

namespace QuameTix.Protocols.BAC.External
{
    using QuameTix.JalvirixUtils;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Windows.Forms;
    using System.Xml;
    using MetroFramework;
    using ClosedXML.Excel;

    /// <summary>
    /// BACnet client on the external side: the gateway reads and writes objects of BACnet
    /// devices (IP or MS/TP). Each signal is one client object of one device; the devices list
    /// holds the address of each device, and each device also has a virtual signal for its
    /// communication error (instance "-").
    /// </summary>
    public class ExternalBacNet : ExternalProtocol
    {
        #region Constants

        public int COL_INDEX = 0;
        public int COL_DEVINDEX = 1;
        public int COL_TYPE = 2;
        public int COL_INSTANCE = 3;
        public int columnsCount = 4;

        private readonly string _myTabName = "BACnet Client";
        private readonly string _myPrefix = "BC";

        /// <summary>
        /// XBL tag of the BACnet client's node among the external protocols.
        /// </summary>
        private const int XBL_TAG_BACNET_CLIENT = 9;
        private const int MAX_LENGTH_NAME = 64;
        private const int MAX_LENGTH_PWD = 20;

        #endregion

        #region Attributes

        private frmExternalBacnet _myForm;
        private Internal_Protocol _internalProtocol;

        public List<BACnetDevice> _bacDevices;
        public List<BACnetDevice> _enabledBacDevices;
        public List<BACNetClientObject> _bacObjects;
        public List<BACNetClientObject> _enabledBacObjects;
        public List<BACNetClientObject> _enabledVirtualBacObjects;
        public List<BACNetClientObject> _bacObjectsForRestore;
        public int objectsCount;
        public int maxObjects = -1;
        public int maxDevices = 256;

        // Device of the gateway on the BACnet network
        public string devName = "JalvirixBox";
        public int devInstance = 246;
        public string password = "";
        public bool seqComms;
        /// <summary>
        /// true for BACnet/IP, false for MS/TP.
        /// </summary>
        public bool media = true;
        public ushort udpPort = (ushort)KnownUDPPorts.BACNET_PORT;
        public bool foreignDevice;
        public bool isBBMD;
        public string bbmdIP = "0.0.0.0";
        public short registrationTTL = 60;
        public List<BacBDTObject> _BDTTable;
        public int macAddress = 1;
        public short baudRate;
        public short maxMasters = 127;
        public short maxInfoFrames = 1;

        private DataGridViewColumn ch_index;
        private DataGridViewColumn ch_devIndex;
        private DataGridViewColumn ch_type;
        private DataGridViewColumn ch_instance;

        #endregion

        #region Events

        public event EventHandler UpdateObjectInDataGridView;
        public event EventHandler AutoEnumRegistersHandler;

        #endregion

        public ExternalBacNet(Internal_Protocol internalProtocol, bool initializeForm = true)
        {
            _internalProtocol = internalProtocol;
            if (initializeForm)
            {
                _myForm = new frmExternalBacnet();
                _myForm.InitializeInternalProtocol(internalProtocol);
            }

            _bacDevices = new List<BACnetDevice>();
            _enabledBacDevices = new List<BACnetDevice>();
            _bacObjects = new List<BACNetClientObject>();
            _enabledBacObjects = new List<BACNetClientObject>();
            _enabledVirtualBacObjects = new List<BACNetClientObject>();
            _bacObjectsForRestore = new List<BACNetClientObject>();
            _BDTTable = new List<BacBDTObject>();

            InitializeDataColumns();
        }

        #region Form and columns

        public override Form GetMyForm()
        {
            _myForm = new frmExternalBacnet();
            _myForm.InitializeInternalProtocol(_internalProtocol);
            _myForm.InitializeUnitsArray(_bacDevices);
            return _myForm;
        }

        public override List<DataGridViewColumn> GetExternalCols()
        {
            return new List<DataGridViewColumn> { ch_index, ch_devIndex, ch_type, ch_instance };
        }

        public void InitializeDataColumns()
        {
            DataGridViewCell textBoxCell = new DataGridViewTextBoxCell();
            DataGridViewCell comboCell = new DataGridViewComboBoxCell();

            ch_index = new DataGridViewColumn();
            ch_index.Name = Properties.Resources.bacClient_ch_index;
            ch_index.ReadOnly = true;
            ch_index.Width = 55;
            ch_index.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_index.Visible = false;
            ch_index.CellTemplate = textBoxCell;
            ch_index.ToolTipText = Properties.Resources.bacClient_ch_indexTooltip;

            ch_devIndex = new DataGridViewColumn();
            ch_devIndex.Name = Properties.Resources.bacClient_ch_devIndex;
            ch_devIndex.Width = 70;
            ch_devIndex.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_devIndex.CellTemplate = textBoxCell;
            ch_devIndex.ToolTipText = Properties.Resources.bacClient_ch_devIndexTooltip;

            ch_type = new DataGridViewColumn();
            ch_type.Name = Properties.Resources.bacClient_ch_type;
            ch_type.Width = 70;
            ch_type.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_type.CellTemplate = comboCell;
            ch_type.ToolTipText = Properties.Resources.bacClient_ch_typeTooltip;

            ch_instance = new DataGridViewColumn();
            ch_instance.Name = Properties.Resources.bacClient_ch_instance;
            ch_instance.Width = 80;
            ch_instance.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_instance.CellTemplate = textBoxCell;
            ch_instance.ToolTipText = Properties.Resources.bacClient_ch_instanceTooltip;
        }

        public override string GetTabName()
        {
            return _myTabName;
        }

        public override string GetPrefix()
        {
            return _myPrefix;
        }

        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            visibleCols.Add(COL_DEVINDEX + offset);
            visibleCols.Add(COL_TYPE + offset);
            visibleCols.Add(COL_INSTANCE + offset);
        }

        /// <summary>
        /// Loads the settings into the form: the gateway's device, its network, the devices.
        /// </summary>
        internal void LoadFormOptions(Form externalForm, SelroTor.V6CommObject mComm)
        {
            frmExternalBacnet form = (frmExternalBacnet)externalForm;
            form.InitializeComms(mComm);
            form.InitializeInternalProtocol(_internalProtocol);
            form.InitializeLicense(maxDevices);

            form.tb_deviceName.Text = devName;
            form.tb_pwd.Text = password;
            form.nb_devInstance.Value = devInstance;
            form.cb_seqComms.Checked = seqComms;
            form.tb_udpPort.Text = udpPort.ToString();
            // Foreign device wins over BBMD when both flags are set, as on the server.
            if (foreignDevice)
                form.cb_networkRole.SelectedIndex = 1;
            else if (isBBMD)
                form.cb_networkRole.SelectedIndex = 2;
            else
                form.cb_networkRole.SelectedIndex = 0;
            form.tb_bbmdIP.Text = bbmdIP;
            form.tb_registrationTTL.Text = registrationTTL.ToString();

            form.dgv_bdt.Rows.Clear();
            foreach (BacBDTObject bdt in _BDTTable)
            {
                form.dgv_bdt.Rows.Add(bdt.Enabled, bdt.Ip, bdt.Port.ToString(), bdt.Mask, bdt.Description);
            }

            form.nb_macAddress.Value = macAddress;
            form.cb_baudrate.SelectedIndex = baudRate;
            form.nb_maxMasters.Value = maxMasters;
            form.nb_maxFrames.Value = maxInfoFrames;

            form.rb_IP.Checked = media;
            form.rb_MSTP.Checked = !media;
            form.ArrangeGWModePanelsAfterSelect(media ? MediaType.IP : MediaType.MSTP, foreignDevice, isBBMD);

            form.InitializeUnitsArray(_bacDevices);
            form.AutoCheckNode = true;
            form.FillDevicesTreeView();
            form.AutoCheckNode = false;
        }

        /// <summary>
        /// Takes a changed control of the form into the settings. hasChanged tells the project it
        /// needs saving, needUpdateSignals that the signals grid must be drawn again.
        /// </summary>
        internal void UpdateInfoExternal(object sender, EventArgs e, ref bool hasChanged, ref bool needUpdateSignals)
        {
            if (!(sender is Control ctrl))
                return;

            switch (ctrl.Name)
            {
                case "tb_deviceName":
                    if (devName != ctrl.Text) hasChanged = true;
                    devName = ctrl.Text;
                    break;
                case "tb_pwd":
                    if (password != ctrl.Text) hasChanged = true;
                    password = ctrl.Text;
                    break;
                case "nb_devInstance":
                    int instance = (int)((NumericUpDown)ctrl).Value;
                    if (devInstance != instance) hasChanged = true;
                    devInstance = instance;
                    break;
                case "cb_seqComms":
                    bool seq = ((CheckBox)ctrl).Checked;
                    if (seqComms != seq) hasChanged = true;
                    seqComms = seq;
                    break;
                case "tb_udpPort":
                    ushort port = (ushort)Convert.ToInt32(ctrl.Text);
                    if (udpPort != port) hasChanged = true;
                    udpPort = port;
                    // The first BDT entry is this device, so it follows the port.
                    if (_BDTTable.Count > 0) _BDTTable[0].Port = udpPort;
                    break;
                case "tb_bbmdIP":
                    if (bbmdIP != ctrl.Text) hasChanged = true;
                    bbmdIP = ctrl.Text;
                    break;
                case "tb_registrationTTL":
                    short ttl = (short)Convert.ToInt32(ctrl.Text);
                    if (registrationTTL != ttl) hasChanged = true;
                    registrationTTL = ttl;
                    break;
                case "cb_networkRole":
                    int role = ((ComboBox)ctrl).SelectedIndex;
                    // 1 is foreign device, 2 is BBMD, anything else neither.
                    bool newFD = role == 1, newBBMD = role == 2;
                    if (newFD != foreignDevice || newBBMD != isBBMD) hasChanged = true;
                    foreignDevice = newFD;
                    isBBMD = newBBMD;
                    break;
                case "dgv_bdt":
                    UpdateBDTValues((DataGridView)ctrl);
                    hasChanged = true;
                    break;
                case "rb_IP":
                    if (media != ((RadioButton)ctrl).Checked) hasChanged = true;
                    media = ((RadioButton)ctrl).Checked;
                    break;
                case "rb_MSTP":
                    if (media != !((RadioButton)ctrl).Checked) hasChanged = true;
                    media = !((RadioButton)ctrl).Checked;
                    break;
                case "nb_macAddress":
                    int mac = (int)((NumericUpDown)ctrl).Value;
                    if (macAddress != mac) hasChanged = true;
                    macAddress = mac;
                    break;
                case "cb_baudrate":
                    short baud = (short)((ComboBox)ctrl).SelectedIndex;
                    if (baudRate != baud) hasChanged = true;
                    baudRate = baud;
                    break;
                case "nb_maxMasters":
                    short masters = (short)((NumericUpDown)ctrl).Value;
                    if (maxMasters != masters) hasChanged = true;
                    maxMasters = masters;
                    break;
                case "nb_maxFrames":
                    short frames = (short)((NumericUpDown)ctrl).Value;
                    if (maxInfoFrames != frames) hasChanged = true;
                    maxInfoFrames = frames;
                    break;
            }
        }

        private void UpdateBDTValues(DataGridView dgv)
        {
            _BDTTable.Clear();
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.IsNewRow) continue;
                BacBDTObject bdt = new BacBDTObject();
                bdt.Enabled = Convert.ToBoolean(row.Cells[0].Value);
                bdt.Ip = row.Cells[1].Value != null ? row.Cells[1].Value.ToString() : "";
                bdt.Port = Convert.ToInt32(row.Cells[2].Value != null ? row.Cells[2].Value.ToString() : "0");
                bdt.Mask = row.Cells[3].Value != null ? row.Cells[3].Value.ToString() : "";
                bdt.Description = row.Cells[4].Value != null ? row.Cells[4].Value.ToString() : "";
                // The first entry is always this device.
                if (_BDTTable.Count == 0) bdt.FixedBDT = true;
                _BDTTable.Add(bdt);
            }
        }

        /// <summary>
        /// The gateway's own IP is the first BDT entry.
        /// </summary>
        internal void UpdateBBMDIP(string ip)
        {
            if (_BDTTable.Count > 0) _BDTTable[0].Ip = ip;
        }

        /// <summary>
        /// A BBMD needs a fixed address, so BBMD with DHCP is refused.
        /// </summary>
        internal bool CheckBACnetParams(bool isDHCP)
        {
            if (isBBMD && isDHCP)
                return false;
            return true;
        }

        #endregion

        #region Devices

        internal bool IsEnabledDevice(BACNetClientObject bacObject)
        {
            BACnetDevice device = _bacDevices.FirstOrDefault(x => x.Index == bacObject.devIndex);
            return device != null && device.Enabled;
        }

        /// <summary>
        /// Removes a device and its objects' reference to it: the devices after it move down one
        /// index, and so do their objects.
        /// </summary>
        internal void DeleteDevice(BACnetDevice device)
        {
            int position = _bacDevices.FindIndex(x => x.Index == device.Index);
            if (position == -1)
                return;
            _bacDevices.RemoveAt(position);
            for (int i = position; i < _bacDevices.Count; i++)
            {
                _bacDevices[i].Index = i;
            }
            for (int i = 0; i < _bacObjects.Count; i++)
            {
                if (_bacObjects[i].devIndex > device.Index)
                {
                    BACNetClientObject obj = new BACNetClientObject(_bacObjects[i]);
                    obj.devIndex--;
                    _bacObjects[i] = obj;
                }
            }
        }

        /// <summary>
        /// The enabled devices, in index order, each with the position it has in the XBL list.
        /// </summary>
        internal void MountDevicesArray()
        {
            _enabledBacDevices = _bacDevices.Where(x => x.Enabled).OrderBy(x => x.Index).Select(x => new BACnetDevice(x)).ToList();
        }

        /// <summary>
        /// Orders the enabled objects by device (in the order of the enabled devices) and then by
        /// object id, so each device's objects stand together; each device then gets the first
        /// and last position of its objects (-1 when it has none).
        /// </summary>
        internal void SortBACObjectsArray()
        {
            _enabledBacObjects = _enabledBacObjects
                .OrderBy(x => _enabledBacDevices.FindIndex(d => d.Index == x.devIndex))
                .ThenBy(x => x.objectID)
                .ToList();

            foreach (BACnetDevice device in _enabledBacDevices)
            {
                device.IndexFirst = _enabledBacObjects.FindIndex(x => x.devIndex == device.Index);
                device.IndexLast = _enabledBacObjects.FindLastIndex(x => x.devIndex == device.Index);
            }
        }

        #endregion

        #region Objects

        /// <summary>
        /// Appends a client object. A device's error signal is virtual and fixed, with instance -1;
        /// a new empty row has no device (-1).
        /// </summary>
        public void CreateBACnetObject(int idxConfig, int idxExternal, int devIndex = -1, BacnetType type = BacnetType.AI, int bacInstance = -1,
            bool active = false, bool isVirtual = false, bool isFixed = false, bool isGeneral = false)
        {
            BACNetClientObject obj = new BACNetClientObject();
            obj.configID = (short)idxConfig;
            obj.externalID = idxExternal;
            obj.devIndex = devIndex;
            obj.typeIndex = type;
            obj.bacInstance = bacInstance;
            obj.objectID = bacInstance < 0 ? 0 : JalvirixBACnet.GetObjectID(type, bacInstance);
            obj.active = active;
            obj.description = "";
            obj.isVirtual = isVirtual;
            obj.isFixed = isFixed;
            obj.isGeneral = isGeneral;
            obj.conversionID = -1;
            obj.filterIDs = new List<ConversionId>();
            obj.operationIDs = new List<ConversionId>();
            _bacObjects.Add(obj);
        }

        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            for (int i = offset + 1; i < _bacObjects.Count; i++)
            {
                BACNetClientObject aux = new BACNetClientObject(_bacObjects[i]);
                aux.configID = (short)(aux.configID + increment);
                aux.externalID = aux.configID;
                _bacObjects[i] = aux;
            }
        }

        internal void MoveRowByOne(int index, SignalsMove move)
        {
            int other = move == SignalsMove.MOVE_DOWN ? index + 1 : index - 1;
            BACNetClientObject a = new BACNetClientObject(_bacObjects[index]);
            BACNetClientObject b = new BACNetClientObject(_bacObjects[other]);
            short configA = a.configID;
            a.configID = b.configID;
            a.externalID = a.configID;
            b.configID = configA;
            b.externalID = b.configID;
            _bacObjects[index] = b;
            _bacObjects[other] = a;
        }

        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            BACNetClientObject obj = _bacObjects[i];

            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
            cell.Value = (obj.configID + 1).ToString();
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            cell = new DataGridViewTextBoxCell();
            cell.Value = obj.devIndex.ToString();
            row.Cells.Add(cell);
            cell.ReadOnly = obj.isFixed;

            DataGridViewComboBoxCell typeCell = new DataGridViewComboBoxCell();
            typeCell = JalvirixBACnet.PopulateTypesComboBox(typeCell, true);
            typeCell.FlatStyle = FlatStyle.Flat;
            typeCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            typeCell.Value = JalvirixBACnet.ParseBacTypeString(obj.typeIndex);
            row.Cells.Add(typeCell);
            typeCell.ReadOnly = obj.isFixed || obj.isVirtual;

            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixBACnet.GetInstanceString(obj.bacInstance);
            row.Cells.Add(cell);
            cell.ReadOnly = obj.isFixed || obj.isVirtual;
        }

        /// <summary>
        /// A client object from the external cells of a signals row, which start at offsetColumn.
        /// An existing object (the device's error signal) keeps instance -1.
        /// </summary>
        internal BACNetClientObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn, int offsetCfgId, bool isExistingObject = false)
        {
            BACNetClientObject obj = new BACNetClientObject();
            obj.configID = (short)offsetCfgId;
            obj.externalID = offsetCfgId;
            obj.devIndex = Convert.ToInt32(row.Cells[COL_DEVINDEX + offsetColumn].Value.ToString());
            obj.typeIndex = (BacnetType)JalvirixBACnet.ParseBacType(row.Cells[COL_TYPE + offsetColumn].Value.ToString());
            obj.bacInstance = isExistingObject ? -1 : JalvirixBACnet.ParseBacInstance(row.Cells[COL_INSTANCE + offsetColumn].Value.ToString());
            obj.objectID = obj.bacInstance < 0 ? 0 : JalvirixBACnet.GetObjectID(obj.typeIndex, obj.bacInstance);
            obj.active = true;
            obj.description = "";
            obj.isVirtual = isExistingObject;
            obj.isFixed = isExistingObject;
            obj.conversionID = -1;
            obj.filterIDs = new List<ConversionId>();
            obj.operationIDs = new List<ConversionId>();
            return obj;
        }

        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect)
        {
            dataGridViewRow.Cells[COL_INDEX].ReadOnly = true;

            // The device must be one of the project's devices.
            int devIndex;
            if (!int.TryParse(Convert.ToString(dataGridViewRow.Cells[COL_DEVINDEX].Value), out devIndex) || !_bacDevices.Exists(x => x.Index == devIndex))
                isCorrect = false;

            // A device's error signal has no instance, and its type and instance stay fixed.
            if (Convert.ToString(dataGridViewRow.Cells[COL_INSTANCE].Value) == "-")
            {
                dataGridViewRow.Cells[COL_TYPE].ReadOnly = true;
                dataGridViewRow.Cells[COL_INSTANCE].ReadOnly = true;
            }
            return dataGridViewRow;
        }

        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            BACNetClientObject obj = new BACNetClientObject(_bacObjects[rowIndex]);
            obj.devIndex = Convert.ToInt32(tempDataRow.Cells[COL_DEVINDEX].Value.ToString());
            obj.typeIndex = (BacnetType)JalvirixBACnet.ParseBacType(tempDataRow.Cells[COL_TYPE].Value.ToString());
            obj.bacInstance = JalvirixBACnet.ParseBacInstance(tempDataRow.Cells[COL_INSTANCE].Value.ToString());
            obj.objectID = obj.bacInstance < 0 ? 0 : JalvirixBACnet.GetObjectID(obj.typeIndex, obj.bacInstance);
            _bacObjects[rowIndex] = obj;
        }

        /// <summary>
        /// Inputs can't be written; outputs and values can.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            return !JalvirixBACnet.ObjectIsInput(_bacObjects[index]);
        }

        public override bool SortByNumber(int index)
        {
            return index == COL_INDEX || index == COL_DEVINDEX || index == COL_INSTANCE;
        }

        internal bool CheckColumnMultiselect(int columnIndex)
        {
            return true;
        }

        /// <summary>
        /// A device's error signal keeps its type and instance in a multiple change.
        /// </summary>
        internal bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (columnIndex == COL_TYPE || columnIndex == COL_INSTANCE)
                return !_bacObjects[rowIndex].isVirtual;
            return true;
        }

        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation error, List<object> args = null)
        {
            errorMessage = "";
            error = RowValidation.OK;
            string text = Convert.ToString(value);

            if (columnIndex == COL_DEVINDEX)
            {
                int devIndex;
                if (!int.TryParse(text, out devIndex) || !_bacDevices.Exists(x => x.Index == devIndex))
                {
                    errorMessage = Properties.Resources.message_validDeviceIndex;
                    error = RowValidation.ERROR;
                    return false;
                }
            }
            else if (columnIndex == COL_TYPE)
            {
                BacnetType? type;
                if (!JalvirixBACnet.ValidTypeFromString(text, out type) || !JalvirixBACnet.TypeSupportedBACnetClient(type.Value))
                {
                    errorMessage = "Invalid BACnet type";
                    error = RowValidation.ERROR_FORMAT;
                    return false;
                }
            }
            else if (columnIndex == COL_INSTANCE)
            {
                int instance;
                if (text != "-" && (!int.TryParse(text, out instance) || instance < 0 || instance > JalvirixBACnet.MAX_BACINSTANCE))
                {
                    errorMessage = Properties.Resources.message_rangeBacInstance;
                    error = RowValidation.ERROR;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the external cells of an imported row, cell by cell.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            errorMessage = "";
            if (tempRow.Cells.Count != columnsCount)
                return RowValidation.ERROR;

            for (int i = 0; i < columnsCount; i++)
            {
                if (i == COL_INDEX) continue;
                RowValidation result;
                if (!CheckAllowedValue(i, tempRow.Cells[i].Value, out errorMessage, out result))
                    return result;
            }
            return RowValidation.OK;
        }

        /// <summary>
        /// "0" when the object is fine, else the fault; firstError gets its config id.
        /// </summary>
        internal string CheckProjectObjects(BACNetClientObject bacObject, ref int firstError)
        {
            if (!_bacDevices.Exists(x => x.Index == bacObject.devIndex))
            {
                firstError = bacObject.configID;
                return Properties.Resources.message_validDeviceIndex;
            }
            if (!bacObject.isVirtual && (bacObject.bacInstance < 0 || bacObject.bacInstance > JalvirixBACnet.MAX_BACINSTANCE))
            {
                firstError = bacObject.configID;
                return Properties.Resources.message_rangeBacInstance;
            }
            if (!bacObject.isVirtual && _bacObjects.Exists(x => x != bacObject && !x.isVirtual && x.devIndex == bacObject.devIndex
                && x.typeIndex == bacObject.typeIndex && x.bacInstance == bacObject.bacInstance && x.configID != bacObject.configID))
            {
                firstError = bacObject.configID;
                return Properties.Resources.message_bac_instanceDuplicated;
            }
            return "0";
        }

        /// <summary>
        /// Numbers the instances of the selected instance cells from startIndex by increment.
        /// </summary>
        internal bool AutoEnumRegisters(int startIndex, int increment, DataGridViewSelectedCellCollection cellCollection, int colOffset)
        {
            List<DataGridViewCell> cells = cellCollection.Cast<DataGridViewCell>()
                .Where(c => c.ColumnIndex == COL_INSTANCE + colOffset)
                .OrderBy(c => c.RowIndex).ToList();
            if (cells.Count == 0)
                return false;

            int instance = startIndex;
            foreach (DataGridViewCell cell in cells)
            {
                int cfgId = Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1;
                if (_bacObjects[cfgId].isVirtual)
                    continue;
                BACNetClientObject obj = new BACNetClientObject(_bacObjects[cfgId]);
                obj.bacInstance = instance;
                obj.objectID = JalvirixBACnet.GetObjectID(obj.typeIndex, obj.bacInstance);
                _bacObjects[cfgId] = obj;

                CellModificationModel model = new CellModificationModel();
                model.ColIndex = COL_INSTANCE + colOffset;
                model.ObjIndex = obj.configID;
                model.NewValue = instance.ToString();
                UpdateObjectInDataGridView?.Invoke(model, new EventArgs());
                instance += increment;
            }
            AutoEnumRegistersHandler?.Invoke(this, new EventArgs());
            return true;
        }

        internal IXLWorksheet GetExcelSheet(XLWorkbook wb)
        {
            IXLWorksheet ws = wb.Worksheets.Add("BACnet Devices");
            ws.Cell(1, 1).Value = "Index";
            ws.Cell(1, 2).Value = "Name";
            ws.Cell(1, 3).Value = "Instance";
            ws.Row(1).Style.Font.Bold = true;
            for (int i = 0; i < _bacDevices.Count; i++)
            {
                ws.Cell(i + 2, 1).Value = _bacDevices[i].Index;
                ws.Cell(i + 2, 2).Value = _bacDevices[i].Name;
                ws.Cell(i + 2, 3).Value = _bacDevices[i].RecipientInstance;
            }
            return ws;
        }

        /// <summary>
        /// Objects of a V4 signals list whose BACnet side is the client: column 0 the index,
        /// 1 the device (from 1), 2 the type ("n-Name"; "999" a device's error signal), 3 the
        /// instance. The header takes the first four lines.
        /// </summary>
        internal void ParseBACnetObjectsFromV4(string signalsFile, string externalName)
        {
            string[] lines = System.IO.File.ReadAllLines(signalsFile, System.Text.Encoding.Default);
            for (int i = 4; i < lines.Length; i++)
            {
                if (string.IsNullOrEmpty(lines[i].Replace('\t', ' ').Trim()))
                    break;
                string[] fields = lines[i].Split('\t');
                int devIndex = Convert.ToInt32(fields[1]) - 1;
                if (fields[2].StartsWith("999"))
                {
                    CreateBACnetObject(_bacObjects.Count, _bacObjects.Count, devIndex, BacnetType.BI, -1, true, true, true);
                }
                else
                {
                    BacnetType type = (BacnetType)Convert.ToInt32(fields[2].Split('-')[0]);
                    CreateBACnetObject(_bacObjects.Count, _bacObjects.Count, devIndex, type, JalvirixBACnet.ParseBACInstanceFromV4(fields[3]));
                }
                objectsCount++;
            }
        }

        #endregion

        #region Values (signals viewer)

        /// <summary>
        /// "1BC:IIIIIIII=value[;x;param]", the id in hex being the object's position among the
        /// enabled objects.
        /// </summary>
        internal void ParseExternalChangeOfValue(string line, ref double value, ref int id, ref int optParam1)
        {
            string[] tokens = line.Split('=');
            int idx = int.Parse(tokens[0].Split(':')[1], NumberStyles.HexNumber);
            if (idx >= 0 && idx < _enabledBacObjects.Count)
                id = _enabledBacObjects[idx].configID;

            if (tokens[1] == "f")
            {
                value = 255;
            }
            else
            {
                value = float.Parse(tokens[1].Split(';')[0], CultureInfo.InvariantCulture.NumberFormat);
            }
            if (tokens[1].Split(';').Length == 3)
            {
                optParam1 = Convert.ToInt32(tokens[1].Split(';')[2]);
            }
        }

        internal string CreateExternalUpdateValueLine(string value, int objConfigID, string priority)
        {
            int idx = _enabledBacObjects.FindIndex(x => x.configID == objConfigID);
            if (idx == -1)
                return "";
            string line = JalvirixBACnet.CreateSignalViewerLineNoPrefix(_enabledBacObjects[idx], idx, value, priority);
            if (line == "")
                return "";
            return "1" + _myPrefix + ":" + line;
        }

        internal string CreateExternalAskValueLine(int objConfigID)
        {
            int idx = _enabledBacObjects.FindIndex(x => x.configID == objConfigID);
            if (idx == -1)
                return "";
            return "1" + _myPrefix + ":" + idx.ToString("X").PadLeft(8, '0') + "?";
        }

        #endregion

        #region Project file (XML)

        internal void ParseProtocolXML(XmlNode node)
        {
            devName = JalvirixXML.GetInnerTextWithDefault(node, "DevName", devName);
            devInstance = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "DevInstance", devInstance.ToString()));
            password = JalvirixXML.GetInnerTextWithDefault(node, "Password", password);
            seqComms = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "SequentialComms", seqComms.ToString()));
            media = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "MediaIP", media.ToString()));

            XmlNode ipNode = node.SelectSingleNode("BACnetIP");
            if (ipNode != null)
            {
                udpPort = (ushort)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(ipNode, "UDPPort", udpPort.ToString()));
                foreignDevice = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(ipNode, "ForeignDevice", foreignDevice.ToString()));
                isBBMD = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(ipNode, "IsBBMD", isBBMD.ToString()));
                bbmdIP = JalvirixXML.GetInnerTextWithDefault(ipNode, "BBMDIP", bbmdIP);
                registrationTTL = (short)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(ipNode, "RegistrationTTL", registrationTTL.ToString()));
                _BDTTable.Clear();
                foreach (XmlNode bdtNode in ipNode.SelectNodes("BDT"))
                {
                    BacBDTObject bdt = new BacBDTObject();
                    bdt.Enabled = JalvirixXML.GetAttributeWithDefault(bdtNode, "Enabled", false);
                    bdt.Ip = JalvirixXML.GetAttributeWithDefault(bdtNode, "IP", "");
                    bdt.Port = JalvirixXML.GetAttributeWithDefault(bdtNode, "Port", KnownUDPPorts.BACNET_PORT);
                    bdt.Mask = JalvirixXML.GetAttributeWithDefault(bdtNode, "Mask", "");
                    bdt.Description = JalvirixXML.GetAttributeWithDefault(bdtNode, "Description", "");
                    bdt.FixedBDT = _BDTTable.Count == 0;
                    _BDTTable.Add(bdt);
                }
            }

            XmlNode mstpNode = node.SelectSingleNode("BACnetMSTP");
            if (mstpNode != null)
            {
                macAddress = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(mstpNode, "MACAddress", macAddress.ToString()));
                baudRate = (short)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(mstpNode, "BaudRate", baudRate.ToString()));
                maxMasters = (short)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(mstpNode, "MaxMasters", maxMasters.ToString()));
                maxInfoFrames = (short)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(mstpNode, "MaxInfoFrames", maxInfoFrames.ToString()));
            }

            _bacDevices.Clear();
            foreach (XmlNode devNode in node.SelectNodes("BACnetDevice"))
            {
                _bacDevices.Add(ParseDeviceXML(devNode));
            }

            _bacObjects.Clear();
            objectsCount = 0;
            foreach (XmlNode objNode in node.SelectNodes("BACnetObject"))
            {
                _bacObjects.Add(ParseObjectXML(objNode));
                objectsCount++;
            }
        }

        private BACnetDevice ParseDeviceXML(XmlNode devNode)
        {
            BACnetDevice dev = new BACnetDevice();
            dev.Index = JalvirixXML.GetAttributeWithDefault(devNode, "Index", 0);
            dev.Name = JalvirixXML.GetAttributeWithDefault(devNode, "Name", "");
            dev.Enabled = JalvirixXML.GetAttributeWithDefault(devNode, "Enabled", true);
            dev.ReadType = (BacDeviceReadType)JalvirixXML.GetAttributeWithDefault(devNode, "ReadType", 0);
            dev.WritePriority = JalvirixXML.GetAttributeWithDefault(devNode, "WritePriority", 0);
            dev.LifeTimeCOV = JalvirixXML.GetAttributeWithDefault(devNode, "LifeTimeCOV", 0);
            dev.KeepAliveCOV = JalvirixXML.GetAttributeWithDefault(devNode, "KeepAliveCOV", 0);
            dev.TimeInterFrame = JalvirixXML.GetAttributeWithDefault(devNode, "TimeInterFrame", 0);
            dev.RecipientType = (BacRecipientType)JalvirixXML.GetAttributeWithDefault(devNode, "RecipientType", 0);
            dev.RecipientNetworkNumber = JalvirixXML.GetAttributeWithDefault(devNode, "NetworkNumber", 0);
            dev.RecipientAddressIP = JalvirixXML.GetAttributeWithDefault(devNode, "IP", JalvirixBACnet.DefaultRecipientIP);
            dev.RecipientAddressPort = JalvirixXML.GetAttributeWithDefault(devNode, "Port", KnownUDPPorts.BACNET_PORT);
            dev.RecipientAddressMSTP = JalvirixXML.GetAttributeWithDefault(devNode, "MSTP", 0);
            dev.RecipientInstance = JalvirixXML.GetAttributeWithDefault(devNode, "Instance", 0);
            dev.RecipientOtherAddress = TypeUtils.StringToByteArray(JalvirixXML.GetAttributeWithDefault(devNode, "OtherAddress", "FF"));
            dev.IndexFirst = -1;
            dev.IndexLast = -1;
            dev.ErrExternalID = -1;
            return dev;
        }

        private BACNetClientObject ParseObjectXML(XmlNode objNode)
        {
            BACNetClientObject obj = new BACNetClientObject();
            obj.configID = (short)JalvirixXML.GetAttributeWithDefault(objNode, "ID", 0);
            obj.externalID = obj.configID;
            obj.devIndex = JalvirixXML.GetAttributeWithDefault(objNode, "Device", 0);
            obj.typeIndex = (BacnetType)JalvirixXML.GetAttributeWithDefault(objNode, "Type", 0);
            obj.bacInstance = JalvirixXML.GetAttributeWithDefault(objNode, "Instance", -1);
            obj.objectID = obj.bacInstance < 0 ? 0 : JalvirixBACnet.GetObjectID(obj.typeIndex, obj.bacInstance);
            obj.active = JalvirixXML.GetAttributeWithDefault(objNode, "Active", true);
            obj.description = JalvirixXML.GetAttributeWithDefault(objNode, "Description", "");
            obj.isVirtual = JalvirixXML.GetAttributeWithDefault(objNode, "Virtual", false);
            obj.isFixed = JalvirixXML.GetAttributeWithDefault(objNode, "Fixed", false);
            obj.isGeneral = JalvirixXML.GetAttributeWithDefault(objNode, "General", false);
            obj.conversionID = (short)JalvirixXML.GetAttributeWithDefault(objNode, "Conversion", -1);
            obj.filterIDs = JalvirixConversion.ParseConversionIDs(JalvirixXML.GetAttributeWithDefault(objNode, "IdxFilters", ""));
            obj.operationIDs = JalvirixConversion.ParseConversionIDs(JalvirixXML.GetAttributeWithDefault(objNode, "IdxOperations", ""));
            return obj;
        }

        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            JalvirixXML.CreateInnerTextElement(node, "DevName", devName, xDoc);
            JalvirixXML.CreateInnerTextElement(node, "DevInstance", devInstance.ToString(), xDoc);
            JalvirixXML.CreateInnerTextElement(node, "Password", password, xDoc);
            JalvirixXML.CreateInnerTextElement(node, "SequentialComms", seqComms.ToString(), xDoc);
            JalvirixXML.CreateInnerTextElement(node, "MediaIP", media.ToString(), xDoc);

            XmlElement ipNode = xDoc.CreateElement("BACnetIP");
            JalvirixXML.CreateInnerTextElement(ipNode, "UDPPort", udpPort.ToString(), xDoc);
            JalvirixXML.CreateInnerTextElement(ipNode, "ForeignDevice", foreignDevice.ToString(), xDoc);
            JalvirixXML.CreateInnerTextElement(ipNode, "IsBBMD", isBBMD.ToString(), xDoc);
            JalvirixXML.CreateInnerTextElement(ipNode, "BBMDIP", bbmdIP, xDoc);
            JalvirixXML.CreateInnerTextElement(ipNode, "RegistrationTTL", registrationTTL.ToString(), xDoc);
            foreach (BacBDTObject bdt in _BDTTable)
            {
                XmlElement bdtNode = xDoc.CreateElement("BDT");
                bdtNode.SetAttribute("Enabled", bdt.Enabled.ToString());
                bdtNode.SetAttribute("IP", bdt.Ip);
                bdtNode.SetAttribute("Port", bdt.Port.ToString());
                bdtNode.SetAttribute("Mask", bdt.Mask);
                bdtNode.SetAttribute("Description", bdt.Description);
                ipNode.AppendChild(bdtNode);
            }
            node.AppendChild(ipNode);

            XmlElement mstpNode = xDoc.CreateElement("BACnetMSTP");
            JalvirixXML.CreateInnerTextElement(mstpNode, "MACAddress", macAddress.ToString(), xDoc);
            JalvirixXML.CreateInnerTextElement(mstpNode, "BaudRate", baudRate.ToString(), xDoc);
            JalvirixXML.CreateInnerTextElement(mstpNode, "MaxMasters", maxMasters.ToString(), xDoc);
            JalvirixXML.CreateInnerTextElement(mstpNode, "MaxInfoFrames", maxInfoFrames.ToString(), xDoc);
            node.AppendChild(mstpNode);

            foreach (BACnetDevice dev in _bacDevices)
            {
                XmlElement devNode = xDoc.CreateElement("BACnetDevice");
                devNode.SetAttribute("Index", dev.Index.ToString());
                devNode.SetAttribute("Name", dev.Name);
                devNode.SetAttribute("Enabled", dev.Enabled.ToString());
                devNode.SetAttribute("ReadType", ((int)dev.ReadType).ToString());
                devNode.SetAttribute("WritePriority", dev.WritePriority.ToString());
                devNode.SetAttribute("LifeTimeCOV", dev.LifeTimeCOV.ToString());
                devNode.SetAttribute("KeepAliveCOV", dev.KeepAliveCOV.ToString());
                devNode.SetAttribute("TimeInterFrame", dev.TimeInterFrame.ToString());
                devNode.SetAttribute("RecipientType", ((int)dev.RecipientType).ToString());
                devNode.SetAttribute("NetworkNumber", dev.RecipientNetworkNumber.ToString());
                devNode.SetAttribute("IP", dev.RecipientAddressIP);
                devNode.SetAttribute("Port", dev.RecipientAddressPort.ToString());
                devNode.SetAttribute("MSTP", dev.RecipientAddressMSTP.ToString());
                devNode.SetAttribute("Instance", dev.RecipientInstance.ToString());
                devNode.SetAttribute("OtherAddress", TypeUtils.ByteArrayToString(dev.RecipientOtherAddress));
                node.AppendChild(devNode);
            }

            foreach (BACNetClientObject obj in _bacObjects)
            {
                XmlElement objNode = xDoc.CreateElement("BACnetObject");
                objNode.SetAttribute("ID", obj.configID.ToString());
                objNode.SetAttribute("Device", obj.devIndex.ToString());
                objNode.SetAttribute("Type", ((int)obj.typeIndex).ToString());
                objNode.SetAttribute("Instance", obj.bacInstance.ToString());
                objNode.SetAttribute("Active", obj.active.ToString());
                objNode.SetAttribute("Description", obj.description ?? "");
                objNode.SetAttribute("Virtual", obj.isVirtual.ToString());
                objNode.SetAttribute("Fixed", obj.isFixed.ToString());
                objNode.SetAttribute("General", obj.isGeneral.ToString());
                objNode.SetAttribute("Conversion", obj.conversionID.ToString());
                objNode.SetAttribute("IdxFilters", ConversionIDsToString(obj.filterIDs));
                objNode.SetAttribute("IdxOperations", ConversionIDsToString(obj.operationIDs));
                node.AppendChild(objNode);
            }
            return node;
        }

        /// <summary>
        /// "index,inverted;index,inverted", the form ParseConversionIDs reads.
        /// </summary>
        private static string ConversionIDsToString(List<ConversionId> ids)
        {
            if (ids == null) return "";
            return string.Join(";", ids.Select(x => x.ConversionIndex + "," + (x.IsInverted ? "1" : "0")));
        }

        #endregion

        #region Gateway file (XBL)

        /// <summary>
        /// The client's node: gateway device name (1), password (3), instance (4), BACnet/IP (5)
        /// and MS/TP (6) settings as the server writes them, then the devices (7) and the enabled
        /// objects (8). MountDevicesArray and SortBACObjectsArray must have run.
        /// </summary>
        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            messageError = "";
            try
            {
                externalNode = new XblNode(XBL_TAG_BACNET_CLIENT, 0, null, true);

                byte[] buffName = XBLParser.ConvertStringToByteArrayFixLen(devName, MAX_LENGTH_NAME, MAX_LENGTH_NAME + 1);
                externalNode.Items.Add(new XblNode(0x01, (uint)buffName.Length, buffName, false));
                byte[] buffPwd = XBLParser.ConvertStringToByteArrayNull(password, MAX_LENGTH_PWD, MAX_LENGTH_PWD + 1);
                externalNode.Items.Add(new XblNode(0x03, (uint)buffPwd.Length, buffPwd, false));
                externalNode.Items.Add(new XblNode(0x04, 4, BitConverter.GetBytes(XBLParser.ReverseBytes((uint)devInstance)), false));

                XblNode ipNode = new XblNode(0x05, 0, null, true);
                ipNode.Items.Add(new XblNode(0x01, 2, BitConverter.GetBytes(XBLParser.ReverseBytes(udpPort)), false));
                ipNode.Items.Add(new XblNode(0x02, 1, new byte[] { Convert.ToByte(foreignDevice) }, false));
                ipNode.Items.Add(new XblNode(0x03, 4, IPAddress.Parse(bbmdIP).GetAddressBytes(), false));
                ipNode.Items.Add(new XblNode(0x04, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)registrationTTL)), false));
                ipNode.Items.Add(new XblNode(0x05, 1, new byte[] { Convert.ToByte(isBBMD) }, false));
                if (isBBMD && _BDTTable.Count > 0)
                {
                    // Each entry is IPv4 address, big-endian port and IPv4 mask; a disabled entry
                    // stays zero.
                    byte[] buffBDT = new byte[_BDTTable.Count * 10];
                    for (int i = 0; i < _BDTTable.Count; i++)
                    {
                        if (!_BDTTable[i].Enabled) continue;
                        Buffer.BlockCopy(IPAddress.Parse(_BDTTable[i].Ip).GetAddressBytes(), 0, buffBDT, i * 10, 4);
                        Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_BDTTable[i].Port)), 0, buffBDT, i * 10 + 4, 2);
                        Buffer.BlockCopy(IPAddress.Parse(_BDTTable[i].Mask).GetAddressBytes(), 0, buffBDT, i * 10 + 6, 4);
                    }
                    ipNode.Items.Add(new XblNode(0x06, (uint)buffBDT.Length, buffBDT, false));
                }
                XBLParser.UpdateNodeLenghtAndData(ref ipNode);
                externalNode.Items.Add(ipNode);

                XblNode mstpNode = new XblNode(0x06, 0, null, true);
                mstpNode.Items.Add(new XblNode(0x01, 1, new byte[] { (byte)maxMasters }, false));
                mstpNode.Items.Add(new XblNode(0x02, 1, new byte[] { (byte)maxInfoFrames }, false));
                mstpNode.Items.Add(new XblNode(0x03, 1, new byte[] { (byte)macAddress }, false));
                mstpNode.Items.Add(new XblNode(0x04, 1, new byte[] { (byte)baudRate }, false));
                XBLParser.UpdateNodeLenghtAndData(ref mstpNode);
                externalNode.Items.Add(mstpNode);

                // Devices: one 24-byte entry each.
                const int DEV_LEN = 24;
                byte[] buffDev = new byte[_enabledBacDevices.Count * DEV_LEN];
                for (int i = 0; i < _enabledBacDevices.Count; i++)
                {
                    byte[] entry = DeviceToXBL(_enabledBacDevices[i]);
                    Buffer.BlockCopy(entry, 0, buffDev, i * DEV_LEN, DEV_LEN);
                }
                externalNode.Items.Add(new XblNode(0x07, (uint)buffDev.Length, buffDev, false));

                // Objects: device position (1 byte), big-endian object id (4 bytes).
                const int OBJ_LEN = 5;
                byte[] buffObj = new byte[_enabledBacObjects.Count * OBJ_LEN];
                for (int i = 0; i < _enabledBacObjects.Count; i++)
                {
                    buffObj[i * OBJ_LEN] = (byte)_enabledBacDevices.FindIndex(x => x.Index == _enabledBacObjects[i].devIndex);
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)_enabledBacObjects[i].objectID)), 0, buffObj, i * OBJ_LEN + 1, 4);
                }
                externalNode.Items.Add(new XblNode(0x08, (uint)buffObj.Length, buffObj, false));

                XBLParser.UpdateNodeLenghtAndData(ref externalNode);
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                externalNode = null;
                messageError = Properties.Resources.error_createExternalXBLNode;
                return false;
            }
        }

        /// <summary>
        /// A device entry: recipient type, read type, write priority (1 byte each), big-endian
        /// instance (4), network number (2), address length (1) and address (8), COV lifetime and
        /// keep alive (2 each), first and last object position (1 each), inter-frame time (1).
        /// </summary>
        private static byte[] DeviceToXBL(BACnetDevice dev)
        {
            byte[] entry = new byte[24];
            entry[0] = (byte)dev.RecipientType;
            entry[1] = (byte)dev.ReadType;
            entry[2] = (byte)dev.WritePriority;
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)dev.RecipientInstance)), 0, entry, 3, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)dev.RecipientNetworkNumber)), 0, entry, 7, 2);
            byte[] address;
            switch (dev.RecipientType)
            {
                case BacRecipientType.ADDRESS_IP:
                    address = TypeUtils.IpPortToByteArray(dev.RecipientAddressIP, dev.RecipientAddressPort);
                    break;
                case BacRecipientType.ADDRESS_MSTP:
                    address = new byte[] { (byte)dev.RecipientAddressMSTP };
                    break;
                case BacRecipientType.ADDRESS_OTHER:
                    address = dev.RecipientOtherAddress ?? new byte[0];
                    break;
                default:
                    address = new byte[0];
                    break;
            }
            entry[9] = (byte)Math.Min(address.Length, 8);
            Buffer.BlockCopy(address, 0, entry, 10, Math.Min(address.Length, 8));
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)dev.LifeTimeCOV)), 0, entry, 18, 2);
            entry[20] = (byte)dev.KeepAliveCOV;
            entry[21] = (byte)(dev.IndexFirst < 0 ? 0xFF : dev.IndexFirst);
            entry[22] = (byte)(dev.IndexLast < 0 ? 0xFF : dev.IndexLast);
            entry[23] = (byte)dev.TimeInterFrame;
            return entry;
        }

        /// <summary>
        /// Reads back the gateway device settings that CreateExternalXBLNode writes.
        /// </summary>
        internal void UpdateBACNetParametersFromXBL(XblNode bacXBL)
        {
            foreach (XblElement e in bacXBL.Items)
            {
                switch (e.tagId)
                {
                    case 1:
                        devName = XBLParser.ConvertByteArrayFixedToString(e.rawContent);
                        break;
                    case 4:
                        devInstance = (int)BitConverter.ToUInt32(new byte[] { e.rawContent[3], e.rawContent[2], e.rawContent[1], e.rawContent[0] }, 0);
                        break;
                    case 5:
                        foreach (XblElement p in ((XblNode)e).Items)
                        {
                            switch (p.tagId)
                            {
                                case 1: udpPort = BitConverter.ToUInt16(new byte[] { p.rawContent[1], p.rawContent[0] }, 0); break;
                                case 2: foreignDevice = p.rawContent[0] != 0; break;
                                case 3: bbmdIP = new IPAddress(p.rawContent).ToString(); break;
                                case 4: registrationTTL = BitConverter.ToInt16(new byte[] { p.rawContent[1], p.rawContent[0] }, 0); break;
                                case 5: isBBMD = p.rawContent[0] != 0; break;
                                case 6: _BDTTable = JalvirixBACnet.ExtractBDTInfoFromXBL(p.rawContent); break;
                            }
                        }
                        break;
                    case 6:
                        foreach (XblElement p in ((XblNode)e).Items)
                        {
                            switch (p.tagId)
                            {
                                case 1: maxMasters = p.rawContent[0]; break;
                                case 2: maxInfoFrames = p.rawContent[0]; break;
                                case 3: macAddress = p.rawContent[0]; break;
                                case 4: baudRate = p.rawContent[0]; break;
                            }
                        }
                        break;
                }
            }
        }

        #endregion
    }
}
