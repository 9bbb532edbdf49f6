/*
 * Edits the list of external LON devices and the network settings shown beside it, keeping the
 * device tree and an in-memory device list in step and reporting each change to the owner through
 * events. The owner supplies the list with InitializeDevicesArray and the protocol with
 * InitializeInternalProtocol. The child nodes of the device root (tv_devices.Nodes[0]) are matched
 * to the list by position. Selecting a device loads it into the detail panel, and validating a
 * detail field writes a replacement device back and raises ModifyDevice. Add, clone, XIF import
 * and delete change the list and the tree together; in a batch, only the last event carries true.
 */
using QuameTix.JalvirixUtils;
using QuameTix.Projects;
using QuameTix.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace QuameTix.Protocols.LON.External
{
    public partial class frmExternalLon : Form
    {
        /// <summary>
        /// Devices in tree order: the child node with Index i is shown from and saved to entry i.
        /// CreateDevice, RemoveDeviceFromList and the XIF import keep each entry's index field
        /// equal to its position. Entries are replaced with new LonDevice copies rather than edited
        /// in place.
        /// </summary>
        public List<LonDevice> _devicesList;
        Internal_Protocol _internalProtocol;
        /// <summary>
        /// While true, tv_devices_AfterCheck changes no device and raises no ModifyDevice, so check
        /// states can be set from code without being reported back; StopUpdate is still raised.
        /// </summary>
        public bool autoCheckNode;
        /// <summary>
        /// Upper bound on _devicesList.Count, checked by add, clone and XIF import.
        /// </summary>
        const int MAX_DEVICES = 128;

        //Public stuff
        public TreeNode previousSelectedNode;



        #region == Form load ==

        public frmExternalLon()
        {
            InitializeComponent();
        }

        public bool allowCreate = true;
        /// <summary>
        /// Counts device AfterCheck events that arrive without a direct click. It is compared with
        /// the number of sibling nodes to find the last one, and reset when the root's own event
        /// arrives.
        /// </summary>
        private int updateNodeCounter = 0;
        
        private void frmExternalLON_Load(object sender, EventArgs e)
        {
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();

            SetCustomTooltips();

            JalvirixAnalytics.TrackScreen(this.Name);

            // The import panel takes the same spot as the device detail panel;
            // tv_devices_AfterSelect shows one or the other depending on whether a root or a
            // device is selected.
            p_importXIF.Location = p_devInfo.Location;
        }
        
        /// <summary>
        /// Raised when a network setting control is validated or when the domain text is resized,
        /// with that control as sender.
        /// </summary>
        public event EventHandler UpdateInfo;
        /// <summary>
        /// Device events carry the LonDevice as sender; in a batch, MyEventArgs(true) marks the
        /// last event and false marks the ones before it.
        /// </summary>
        public event EventHandler<MyEventArgs> AddDevice;
        public event EventHandler<MyEventArgs> AddXIFFile;

        /// <summary> Tell MainForm flag up the number of expected update events </summary>
        public event EventHandler<MyEventArgs> ModifyDevice;
        public event EventHandler<MyEventArgs> RemoveDevice;
        public event EventHandler<MyEventArgs> CloneDevice;
        public event EventHandler<MyEventArgs> StopUpdate;
        public event EventHandler ManageUNVT;

        System.Drawing.Color jalvirixGreen = JalvirixOem.CorporativeColor;                        

        private void SetCustomTooltips()
        {
            //External parameters
            tt_externalLON.SetToolTip(tb_domain, Resources.tooltip_tb_domain);
            tt_externalLON.SetToolTip(cb_domainLength, Resources.tooltip_cb_domainLength);
            tt_externalLON.SetToolTip(nb_subnet, Resources.tooltip_nb_subnet);
            tt_externalLON.SetToolTip(nb_pollPeriod, Resources.tooltip_nb_pollPeriod);
            tt_externalLON.SetToolTip(nb_node, Resources.tooltip_nb_node);
            tt_externalLON.SetToolTip(rb_typeNeuronID, Resources.tooltip_rb_typeNeuronID);
            tt_externalLON.SetToolTip(rb_typeSubnet, Resources.tooltip_rb_typeNeuronID);

            //Devices buttons
            tt_externalLON.SetToolTip(b_importXIF, Resources.tooltip_b_importXIF);
            tt_externalLON.SetToolTip(b_addDevice, Resources.tooltip_b_addDevice);
            tt_externalLON.SetToolTip(b_deleteDevice, Resources.tooltip_b_deleteDevice);
            tt_externalLON.SetToolTip(b_editUNVT, Resources.tooltip_b_editUNVT);

            //Devices information
            tt_externalLON.SetToolTip(tb_devName, Resources.tooltip_tb_devName);
            tt_externalLON.SetToolTip(tb_devNeuronID, Resources.tooltip_tb_devNeuronID);
            tt_externalLON.SetToolTip(nb_devSubnet, Resources.tooltip_nb_devSubnet);
            tt_externalLON.SetToolTip(nb_devNode, Resources.tooltip_nb_devNode);
            tt_externalLON.SetToolTip(b_devClone, Resources.tooltip_b_devClone);
        }

        /// <summary>
        /// Copies the caller's list into a new list, so adding or removing devices here does not
        /// change the caller's list; the owner learns of changes only through the events.
        /// </summary>
        internal void InitializeDevicesArray(List<LonDevice> devices)
        {
            _devicesList = new List<LonDevice>(devices.ToList());
        }

        /// <summary>
        /// The stored protocol decides which project type b_importXIF_Click passes to the template
        /// dialog.
        /// </summary>
        internal void InitializeInternalProtocol(Internal_Protocol internalProtocol)
        {
            _internalProtocol = internalProtocol;
        }
        #endregion

        #region == TreeView Management ==
        private void tv_devices_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // The designer sets the tree to owner-draw everything, but every node is still drawn
            // by the default renderer.
            e.DrawDefault = true;
        }
        private void tv_devices_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try {
                //Revert changes of the previous selected node
                if (previousSelectedNode != null)
                {
                    previousSelectedNode.BackColor = tv_devices.BackColor;
                    previousSelectedNode.ForeColor = tv_devices.ForeColor;
                }

                // With several nodes selected there is no single device to show, so both side
                // panels are hidden.
                if (tv_devices.SelectedNodes.Count > 1)
                {
                    //Disable device information, it has nothing to show
                    p_devInfo.Visible = false;
                    p_importXIF.Visible = false;

                    //Always enable the delete button, to allow removing node incrementally
                    b_deleteDevice.Enabled = true;
                }
                else
                {
                    // With one node selected, a node that has a parent is a device and fills the
                    // detail panel. A node without a parent is a root: it shows the XIF import
                    // panel instead, and delete is turned off because roots cannot be removed.
                    TreeNode selectedNode = tv_devices.SelectedNode;
                    if (selectedNode.Parent != null)
                    {
                        p_importXIF.Visible = false;
                        //Enable device information for selected device
                        LoadDeviceInformation(selectedNode);

                        //If its a device and user deletes it, its going to get it right.
                        b_deleteDevice.Enabled = true;
                    }
                    else
                    {
                        //Disable device info
                        p_devInfo.Visible = false;
                        p_importXIF.Visible = true;

                        b_deleteDevice.Enabled = false;
                    }
                }
            }
            catch (Exception ex) {
                // Any failure here, such as no node being selected when SelectedNode is read, is
                // logged and leaves delete disabled.
                JalvirixLog.WriteError(ex);
                b_deleteDevice.Enabled = false;
            }
        }
        private void LoadDeviceInformation(TreeNode selectedNode)
        {
            p_devInfo.Visible = true;

            // The node's position among its siblings is its list index: the third device under the
            // root has Index 2 and is read from _devicesList[2].
            int selectedID = selectedNode.Index;

            tb_devName.Text = _devicesList[selectedID].name;
            // The Neuron ID bytes are shown as text; SaveThisDevice converts the text back with
            // TypeUtils.StringToByteArray.
            tb_devNeuronID.Text = TypeUtils.ByteArrayToString(_devicesList[selectedID].neuronID);
            nb_devNode.Value = _devicesList[selectedID].node;
            nb_devSubnet.Value = _devicesList[selectedID].subnet;
        }
        /// <summary>
        /// Wired to Validated on the Neuron ID, node and subnet fields, so it runs only after their
        /// validation passes. It saves all four detail fields, not only the one that changed, and
        /// reports the device with true.
        /// </summary>
        private void UpdateThisDevice(object sender, EventArgs e)
        {
            if (tv_devices.SelectedNode != null && tv_devices.SelectedNode.Parent != null)
            {
                int selectedID = tv_devices.SelectedNode.Index;
                SaveThisDevice(selectedID);
                ModifyDevice(_devicesList[selectedID], new MyEventArgs(true));
            }
        }
        /// <summary>
        /// Refreshes the name and check mark of the device root's child at selectedID; it is called
        /// after a rename.
        /// </summary>
        void UpdateDeviceTreeView(int selectedID)
        {
            foreach (TreeNode node in tv_devices.Nodes[0].Nodes)
            {
                if (selectedID == node.Index)
                {
                    node.Text = _devicesList[selectedID].name;
                    node.Checked = _devicesList[selectedID].enabled;
                }
            }
        }

        /// <summary>
        /// Builds a node that is not yet in the tree. Name and Text both take the device name, and
        /// the check mark mirrors enabled.
        /// </summary>
        public TreeNode GetDeviceTreeNode(LonDevice dev)
        {
            var devNode = new TreeNode()
            {
                Name = dev.name,
                Text = dev.name,
                Checked = dev.enabled
            };
            return devNode;
        }

        /// <summary> Read Device Properties tab and store the new values </summary>
        /// <param name="selectedID"> Device index </param>
        void SaveThisDevice(int selectedID)
        {
            // Starts from a copy of the stored device so fields not shown in the panel keep their
            // values; the copy then replaces the list entry.
            LonDevice dev = new LonDevice(_devicesList[selectedID]);

            dev.name = tb_devName.Text;
            dev.neuronID = TypeUtils.StringToByteArray(tb_devNeuronID.Text);
            // The numeric boxes hold decimals; the designer caps subnet at 255 and node at 127, so
            // the casts fit in an int.
            dev.subnet = (int)nb_devSubnet.Value;
            dev.node = (int)nb_devNode.Value;

            _devicesList[selectedID] = dev;
        }

        /// <summary>
        /// A check changed by a direct click on a device is reported at once with true. Device
        /// changes that arrive without a click are counted, and only the one that reaches the
        /// number of siblings is reported with true, so the owner can finish its work once.
        /// </summary>
        private void tv_devices_AfterCheck(object sender, TreeViewEventArgs e)
        {
            EventHandler<MyEventArgs> modifyMeh = this.ModifyDevice;
            // Raised first on every call, even when autoCheckNode is set or the node is a root.
            StopUpdate(null, new MyEventArgs());
            // On a direct click on a device, when not in automatic mode, its enabled flag follows
            // the new check state; only Checked counts as enabled, so Indeterminate gives false.
            if (CommonUtils.TriStateTreeViewNodeClicked(tv_devices, e.Node) && e.Node.Parent != null && !autoCheckNode)
            {
                //Clicked on a device
                LonDevice dev = new LonDevice(_devicesList[e.Node.Index]);
                dev.enabled = tv_devices.GetChecked(e.Node) == TriStateTreeView.CheckState.Checked;
                
                _devicesList[e.Node.Index] = dev;
                modifyMeh(dev, new MyEventArgs(true));
            }
            else
            {
                // Device nodes changed without a direct click are counted here.
                if (e.Node.Parent != null && !autoCheckNode)
                {
                    updateNodeCounter += 1;

                    // With 5 devices under the root, the call that brings the counter to 5 sends
                    // true and the other calls send false.
                    if (updateNodeCounter == e.Node.Parent.Nodes.Count)
                    {
                        //Execute update at last device
                        LonDevice dev = new LonDevice(_devicesList[e.Node.Index]);
                        dev.enabled = tv_devices.GetChecked(e.Node) == TriStateTreeView.CheckState.Checked;
                        _devicesList[e.Node.Index] = dev;

                        modifyMeh(dev, new MyEventArgs(true));
                    }
                    else
                    {
                        //Do not execute update event after each node modifies
                        LonDevice dev = new LonDevice(_devicesList[e.Node.Index]);
                        dev.enabled = tv_devices.GetChecked(e.Node) == TriStateTreeView.CheckState.Checked;
                        _devicesList[e.Node.Index] = dev;

                        modifyMeh(dev, new MyEventArgs(false));
                    }


                }
                else
                {
                    if (e.Node.Parent == null && !autoCheckNode && tv_devices.GetChecked(e.Node) != TriStateTreeView.CheckState.Indeterminate)
                    {
                        // The root's own AfterCheck clears the counter, so the next cascade starts
                        // counting from zero; the root turning indeterminate in the middle of a
                        // cascade does not.
                        updateNodeCounter = 0;
                    }
                }


            }

        }

        private void tv_devices_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Nodes drawn in the gray-text colour act as disabled: this stops them from being
            // selected, and BeforeExpand stops them from expanding.
            if (SystemColors.GrayText == e.Node.ForeColor)
                e.Cancel = true;
        }

        private void tv_devices_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (SystemColors.GrayText == e.Node.ForeColor)
                e.Cancel = true;
        }

        private void tb_tcpIP_Validating(object sender, CancelEventArgs e)
        {
            IPAddress p;
            MetroFramework.Controls.MetroTextBox tb = (MetroFramework.Controls.MetroTextBox)sender;
            // Rejects text that IPAddress.TryParse refuses, and also any text with a zero-padded
            // number, whatever the parse result.
            if (!IPAddress.TryParse(tb.Text, out p) || HasPaddingZeros(tb.Text))
            {
                MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_ipNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        bool HasPaddingZeros(string text)
        {
            var startswith = text.StartsWith("0");
            if (startswith) return true;

            for (Match match = Regex.Match(text, "\\d+"); match.Success; match = match.NextMatch())
            {
                startswith = match.Value.StartsWith("0");
                if (startswith && match.Value.Length != 1) return true; //disallow if startswith is true and its length != 1 (a single 0 is allowed)
            }
            return false;
        }

        private void b_devClone_Click(object sender, EventArgs e)
        {
            using (var formCLoneCount = new frmCloneCount(MAX_DEVICES))
            {
                formCLoneCount.ShowDialog();

                if (formCLoneCount.DialogResult == DialogResult.Cancel) return;

                int numOfDevicestToClone = formCLoneCount.NumOfDevices;
                // The whole request is refused if it would pass the limit: with 126 devices,
                // cloning 3 gives 129, so nothing is added.
                if (_devicesList.Count + numOfDevicestToClone > MAX_DEVICES)
                {
                    MetroFramework.MetroMessageBox.Show(this, string.Format("Unable to Add LON Devices. Max = {0}",
                        MAX_DEVICES.ToString()), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                for (int i = 0; i < numOfDevicestToClone; i++)
                {
                    // The source is re-read from the selected node on every pass; new nodes are
                    // appended after it, so its Index does not move.
                    var sourceDev = new LonDevice(_devicesList[tv_devices.SelectedNode.Index]);
                    // The clone is a default device carrying only the derived name, such as
                    // "Pump_0", "Pump_1"; the source device travels in the event args for the
                    // owner.
                    CreateDevice(sourceDev.name + "_" + i.ToString());
                    tv_devices.SelectedNode.Parent.Nodes.Add(GetDeviceTreeNode(_devicesList[_devicesList.Count - 1]));
                    if (i == (numOfDevicestToClone - 1))
                        CloneDevice(_devicesList.Last(), new MyEventArgs(true, sourceDev));
                    else
                        CloneDevice(_devicesList.Last(), new MyEventArgs(false, sourceDev));
                }
            }
        }

        void CreateDevice(string devName = "")
        {
            // The default device is created with the current count, and index is then set to that
            // count, which is the position the device takes in the list.
            var dev = JalvirixLon.CreateDefaultDevice(_devicesList.Count);
            dev.name = devName;
            dev.index = _devicesList.Count;
            _devicesList.Add(dev);
        }

        private void tb_devName_Validating(object sender, CancelEventArgs e)
        {
            // A root has no device name to check.
            if (tv_devices.SelectedNode.Parent == null) return;

            var tbValue = tb_devName.Text;
            foreach (var device in _devicesList.ToList())
            {
                // Names must be unique. A match on another device cancels validation, which keeps
                // focus in the box. The selected device's own entry is skipped by comparing its
                // index with the node's Index.
                if (device.name == tbValue && device.index != tv_devices.SelectedNode.Index)
                {
                    MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_MBMDeviceNameInvalid, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    e.Cancel = true;
                    return;
                }
            }
        }

        private void control_Leave(object sender, EventArgs e)
        {
            UpdateInfo(sender, e);
        }

        private void b_deleteDevice_Click(object sender, EventArgs e)
        {
            DialogResult dresult = MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_deleteDev, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // Only an explicit Yes continues.
            if (dresult == DialogResult.No || dresult == DialogResult.Cancel) return;

            tv_devices.SelectedNodes = tv_devices.SelectedNodes.OrderBy(x => x.Index).ToList();//Order the list in ascending order of Index prop
            List<TreeNode> tempList = new List<TreeNode>(tv_devices.SelectedNodes.ToList());
            foreach (TreeNode treeNode in tempList)
            {
                // If a root is among the selected nodes, nothing is deleted.
                if (treeNode.Parent == null) return;
            }

            //Remove device from list
            for (int i = 0; i < tempList.Count; i++)
            {
                // Index is read after earlier removals, so it is the node's current position.
                // Deleting devices 1 and 3 out of 5 first removes entry 1; the old device 3 then
                // sits at position 2 in both the tree and the list, so it is read from
                // _devicesList[2].
                LonDevice deletedDev = _devicesList[tempList[i].Index];

                RemoveDeviceFromList(deletedDev);

                tv_devices.Nodes[0].Nodes.Remove(tempList[i]);
                if (i == tempList.Count - 1)
                    RemoveDevice(deletedDev, new MyEventArgs(true));
                else
                    RemoveDevice(deletedDev, new MyEventArgs(false));
            }

            tv_devices.SelectedNodes.Clear();

            // With no devices left, the import panel returns; otherwise the first device becomes
            // the selection in both SelectedNode and SelectedNodes.
            if (tv_devices.Nodes[0].Nodes.Count == 0)
            {
                //Hide device info and show XIF import button
                p_importXIF.Visible = true;
                p_devInfo.Visible = false;
            }
            else
            {
                tv_devices.SelectedNode = tv_devices.Nodes[0].Nodes[0];
                tv_devices.SelectedNodes.Add(tv_devices.Nodes[0].Nodes[0]);
            }
        }

        void RemoveDeviceFromList(LonDevice deletedDevice)
        {
            // Relies on index matching the list position. Every later device shifts down one
            // place, so its index is lowered by one: removing index 2 from five devices turns
            // indices 3 and 4 into 2 and 3.
            _devicesList.RemoveAt(deletedDevice.index);

            for (int i = 0; i < _devicesList.Count; i++)
            {
                if (_devicesList[i].index > deletedDevice.index)
                {
                    LonDevice device = new LonDevice(_devicesList[i]);
                    device.index = device.index - 1;
                    _devicesList[i] = device;
                }
            }
        }

        private void b_addDevice_Click(object sender, EventArgs e)
        {
            try
            {
                // The designer limits nb_devToAdd to the range 1 to 128.
                for (int i = 0; i < nb_devToAdd.Value; i++)
                {
                    // Reaching the limit shows a message and stops the loop; devices already added
                    // in this click stay.
                    if (_devicesList.Count == MAX_DEVICES)
                    {
                        MetroFramework.MetroMessageBox.Show(this.TopLevelControl, string.Format(Properties.Resources.message_lon_maxDevices,
                            MAX_DEVICES.ToString()), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        break;
                    }

                    LonDevice newDev = new LonDevice();
                    newDev = JalvirixLon.CreateDefaultDevice(_devicesList.Count);
                    _devicesList.Add(newDev);

                    // The node is appended to the device root, matching the list entry just added
                    // at the end.
                    tv_devices.Nodes[0].Nodes.Add(GetDeviceTreeNode(_devicesList[_devicesList.Count - 1]));
                    // Only the last device added (the last requested one, or the one reaching the
                    // limit) sends true; the earlier ones send false.
                    if (i == (nb_devToAdd.Value - 1) || _devicesList.Count == MAX_DEVICES)
                    {
                        //Update safeguard variable count
                        AddDevice(_devicesList.Last(), new MyEventArgs(true));
                    }
                    else
                    {
                        //Update safeguard variable count
                        AddDevice(_devicesList.Last(), new MyEventArgs(false));
                    }
                }
            }
            catch (Exception err)
            {
                // Any exception ends the loop and is only logged.
                JalvirixLog.WriteError("Unable to create LON device: " + err.Message, 0);
            }
        }

        /// <summary>
        /// Wired to Validated on the network setting controls and radio buttons; passing the
        /// control as sender lets the owner tell which setting changed.
        /// </summary>
        private void Control_Leave(object sender, EventArgs e)
        {
            UpdateInfo(sender, e);
        }

        private void tb_devName_Validated(object sender, EventArgs e)
        {
            if (tv_devices.SelectedNode != null && tv_devices.SelectedNode.Parent != null)
            {
                var selectedID = tv_devices.SelectedNode.Index;
                // An unchanged name does nothing, so leaving the box alone raises no ModifyDevice.
                if (tb_devName.Text == _devicesList[selectedID].name)
                {
                    return;
                }
                SaveThisDevice(selectedID);
                ModifyDevice(_devicesList[selectedID], new MyEventArgs(true));
                // Only this path updates the tree, since the node text shows the name.
                UpdateDeviceTreeView(selectedID);
            }
        }
        
        /// <summary>
        /// Both radio buttons use this handler. Neuron ID mode allows editing only the Neuron ID;
        /// subnet mode allows editing only the subnet and node.
        /// </summary>
        private void rb_typeNeuronID_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_typeNeuronID.Checked)
            {
                tb_devNeuronID.Enabled = true;
                nb_devNode.Enabled = false;
                nb_devSubnet.Enabled = false;
            }
            else
            {
                tb_devNeuronID.Enabled = false;
                nb_devNode.Enabled = true;
                nb_devSubnet.Enabled = true;
            }
        }

        private void cb_advancedConfig_CheckedChanged(object sender, EventArgs e)
        {
            p_advanced.Visible = cb_advancedConfig.Checked;
        }

        private void tb_devNeuronID_Validating(object sender, CancelEventArgs e)
        {
            if (tv_devices.SelectedNode == null || tv_devices.SelectedNode.Parent == null) return;
            // Six bytes as hex need exactly 12 characters, which matches MaxLength 12 in the
            // designer.
            if ((!TypeUtils.OnlyHexInString(tb_devNeuronID.Text)) || (tb_devNeuronID.Text.Length != 12))
            {
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], "Please, ensure NeuronID is a valid 6 bytes HEX string", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        private void tb_domain_Validating(object sender, CancelEventArgs e)
        {
            // The domain length chosen in the combo is in bytes, and the hex text needs two
            // characters per byte. For example, length 3 needs 6 characters, and length 0 none.
            if ((tb_domain.Text != "" && !TypeUtils.OnlyHexInString(tb_domain.Text)) || (tb_domain.Text.Length != Convert.ToInt32(cb_domainLength.Text) * 2))
            {
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], "Please, ensure domain is a valid string", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        private void cb_domainLength_SelectedIndexChanged(object sender, EventArgs e)
        {
            var domLength = Convert.ToInt32(cb_domainLength.Text);
            // Resizes the domain text to two characters per byte: longer text keeps its rightmost
            // characters, and shorter text is left-padded with zeros. "A1B2C3" with length 1
            // becomes "C3"; "1F" with length 3 becomes "00001F".
            if (tb_domain.Text.Length > domLength * 2)
            {
                tb_domain.Text = tb_domain.Text.Substring(tb_domain.Text.Length - domLength * 2);
                // Setting Text here does not pass through Validated, so the change is reported to
                // UpdateInfo directly, with tb_domain as sender.
                Control_Leave(tb_domain, e);
            }
            else if (tb_domain.Text.Length < domLength * 2)
            {
                tb_domain.Text = tb_domain.Text.PadLeft(domLength * 2, '0');
                Control_Leave(tb_domain, e);
            }
        }

        private void b_editUNVT_Click(object sender, EventArgs e)
        {
            ManageUNVT(sender, e);
        }

        #endregion

        private void b_importXIF_Click(object sender, EventArgs e)
        {
            // Each import adds one device, so only room for one more is needed.
            if (_devicesList.Count + 1 > MAX_DEVICES)
            {
                MetroFramework.MetroMessageBox.Show(this, string.Format("Unable to Add LON Devices. Max = {0}",
                    MAX_DEVICES.ToString()), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            frmXifTemplates formXifTemplates;
            // Picks the project passed to the template dialog. BACNET and any unlisted value use
            // the BACnet project. KNX uses the KNX project, and MBS also uses the KNX project,
            // with KNX given as the protocol.
            switch (_internalProtocol)
            {
                case Internal_Protocol.BACNET:
                    {
                        formXifTemplates = new frmXifTemplates(new JalvirixProjectBacnetMbm(Internal_Protocol.BACNET, External_Protocol.MBM, true), _devicesList, Internal_Protocol.BACNET);


                    } break;
                case Internal_Protocol.KNX:
                    {
                        formXifTemplates = new frmXifTemplates(new JalvirixProjectKnxMbm(Internal_Protocol.KNX, External_Protocol.MBM, true), _devicesList, Internal_Protocol.KNX);


                    } break;
                case Internal_Protocol.MBS:
                    {
                        formXifTemplates = new frmXifTemplates(new JalvirixProjectKnxMbm(Internal_Protocol.KNX, External_Protocol.MBM, true), _devicesList, Internal_Protocol.KNX);
                    } break;
                default:
                    {
                        formXifTemplates = new frmXifTemplates(new JalvirixProjectBacnetMbm(Internal_Protocol.BACNET, External_Protocol.MBM, true), _devicesList, Internal_Protocol.BACNET);
                    } break;
            }

            formXifTemplates.ShowDialog();

            if (formXifTemplates.DialogResult == DialogResult.OK)
            {
                var template = formXifTemplates.InitializedTemplate;
                // The template's device is copied and given the next list position as its index.
                var xifDevice = new LonDevice(template.LONDevice);
                xifDevice.index = _devicesList.Count;
                _devicesList.Add(xifDevice);

                TreeNode devNode = GetDeviceTreeNode(_devicesList.Last());

                // AfterSelect shows the import panel when a root is selected; the new node is
                // added under the selected node, which is then expanded.
                tv_devices.SelectedNode.Nodes.Add(devNode);
                tv_devices.SelectedNode.Expand();

                // AddXIFFile carries the template as sender and the new device in MyEventArgs.
                AddXIFFile(template, new MyEventArgs(xifDevice));
                
                //Node is custom drawn, need this for dynamically adding devices
                if (devNode.Checked)
                {
                    tv_devices.SetChecked(devNode, TriStateTreeView.CheckState.Checked);
                }
            }
        }
    }
}
