/*
 * Edits a Modbus master's slave devices in a tree view and reports each change to the host through
 * events, which carry the changed objects. Devices live in two lists: RTU slaves under tree root
 * 0, and TCP nodes under roots 1 to n, each node with its own slave list. The host must call
 * InitializeDevicesArray before the tree raises events, and the tree must keep lining up with the
 * lists: root k is tcpNodes[k - 1], and a device's child position matches its list position and
 * its Index field. Selecting a node fills the RTU, TCP or device panel from the lists. Validated
 * handlers copy the panel back into the lists, raise ModifyDevice or ModifyTCPNode and refresh the
 * node text. Add, clone, template and delete handlers change the list and the tree together, and a
 * batch passes true in MyEventArgs only with its last item.
 */
using QuameTix.JalvirixUtils;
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

namespace QuameTix.Protocols.MB.External
{
    public partial class frmExternalMBM : Form
    {
        private Color jalvirixGreen = JalvirixOem.CorporativeColor;
        /// <summary>
        /// RTU slaves in tree order: element i is shown as child i of root 0, and RemoveSlave and
        /// the create methods keep its Index field equal to i.
        /// </summary>
        private List<MbmDevice> rtuDevicesList;
        /// <summary>
        /// TCP nodes in tree order: element k sits at tree root k + 1, and its devices carry
        /// NodeIndex k + 1, so every lookup from a tree index subtracts one.
        /// </summary>
        private List<MbmTcpNode> tcpNodes;
        /// <summary>
        /// Set by InitializeInternalProtocol and read only when a template dialog opens. Any value
        /// other than KNX takes the BACNET branch there.
        /// </summary>
        private Internal_Protocol _internalProtocol;
        /// <summary>
        /// True while UpdateDevicesTreeView sets Checked from code, so tv_devices_AfterCheck
        /// ignores those changes instead of treating them as user edits and raising ModifyDevice
        /// again.
        /// </summary>
        public bool autoCheckNode = false;
        /// <summary>
        /// Gate for the add handlers: each add click returns at once while this is false and clears
        /// it when it proceeds. Only the KeyUp and MouseClick handlers wired to the add buttons set
        /// it back to true.
        /// </summary>
        public bool allowCreate = true;
        /// <summary>
        /// Checked only in b_addTCPNode_Click; nodes loaded through InitializeDevicesArray are not
        /// counted against it here.
        /// </summary>
        private const int MAX_TCPNODES = 5;
        /// <summary>
        /// Limit on the RTU list and on each TCP node's device list for adds, clones and templates.
        /// It is also the upper bound of the RTU slave address box and of the clone count dialog.
        /// </summary>
        private const int MAX_DEVICES_NODE = 254;
        /// <summary>
        /// Counts child check changes that arrive as part of a cascade from a root node, so that
        /// only the last sibling's event carries the batch-finished flag; see
        /// tv_devices_AfterCheck.
        /// </summary>
        private int updateNodeCounter = 0;

        /// <summary>
        /// Raised for bus-wide settings, from control_Leave and from the poll-records checkbox,
        /// with the changed control as sender. The form stores none of these settings itself.
        /// </summary>
        public event EventHandler UpdateInfo;

        /// <summary>
        /// Sender is the newly created MbmDevice; the MyEventArgs flag is true only for the last
        /// device of a batch.
        /// </summary>
        public event EventHandler<MyEventArgs> AddDevice;

        /// <summary>
        /// Sender is the chosen ModbusTemplate; the arguments carry the device built from it after
        /// its Index is set.
        /// </summary>
        public event EventHandler<MyEventArgs> AddTemplate;

        public event EventHandler<MyEventArgs> CreateTemplate;

        /// <summary>
        /// Sender is a copy of the edited device, made after the change has been stored in the
        /// list.
        /// </summary>
        public event EventHandler<MyEventArgs> ModifyDevice;

        /// <summary>
        /// Sender is a copy of the device taken before removal, so it still holds the old Index and
        /// NodeIndex.
        /// </summary>
        public event EventHandler<MyEventArgs> RemoveDevice;

        /// <summary>
        /// Sender is the new device; the arguments carry the last-of-batch flag and the source
        /// device it was cloned from.
        /// </summary>
        public event EventHandler<MyEventArgs> CloneDevice;

        /// <summary>
        /// Sender is a fresh list made with ToList from tcpNodes, so subscribers can keep or change
        /// that list without touching the form's own list.
        /// </summary>
        public event EventHandler ModifyTCPNode;

        /// <summary>
        /// Sender is the boxed zero-based position the node had in tcpNodes before removal.
        /// </summary>
        public event EventHandler DeleteTCPNode;

        public event EventHandler AddTCPNode;

        public event EventHandler ManagePollRecords;

        /// <summary>
        /// Sender is a boxed int from SelectMBMType: 0 for RTU only, 1 for TCP only, 2 for both.
        /// </summary>
        public event EventHandler ModifyMedia;

        #region Initialization

        public frmExternalMBM()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the tab order, attaches tooltips, and reports the screen by the form's Name when
        /// the form first loads.
        /// </summary>
        private void frmExternalMBM_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder();
            SetCustomTooltips();
            JalvirixAnalytics.TrackScreen(this.Name);
        }

        /// <summary>
        /// Every tooltip text comes from the resources. The text set here for nb_devIndex is
        /// replaced with a formatted range each time LoadSlaveInformation runs.
        /// </summary>
        private void SetCustomTooltips()
        {
            #region General
            tt_mbm.SetToolTip(rb_typeRTU, Properties.Resources.tooltip_mbm_type);
            tt_mbm.SetToolTip(rb_typeTCP, Properties.Resources.tooltip_mbm_type);
            tt_mbm.SetToolTip(rb_typeBoth, Properties.Resources.tooltip_mbm_type);
            tt_mbm.SetToolTip(nb_deadband, Properties.Resources.tooltip_nb_deadband);
            #endregion
            #region RTU
            tt_mbm.SetToolTip(cb_baudrate, Properties.Resources.tooltip_mbm_cb_baudrate);
            tt_mbm.SetToolTip(cb_dataType, Properties.Resources.tooltip_mbm_cb_dataType);
            tt_mbm.SetToolTip(nb_timeInterFrame, Properties.Resources.tooltip_mbm_tb_interframe);
            tt_mbm.SetToolTip(nb_RTUdevToAdd, Properties.Resources.tooltip_mbm_nb_RTUdevToAdd);
            tt_mbm.SetToolTip(b_templateRTU, Properties.Resources.tooltip_mbm_b_templateRTU);
            #endregion
            #region TCP
            tt_mbm.SetToolTip(tb_tcpName, Properties.Resources.tooltip_mbm_tb_tcpName);
            tt_mbm.SetToolTip(tb_tcpIP, Properties.Resources.tooltip_mbm_tb_tcpIP);
            tt_mbm.SetToolTip(nb_tcpPort, Properties.Resources.tooltip_mbm_nb_tcpPort);
            tt_mbm.SetToolTip(nb_TCPdevToAdd, Properties.Resources.tooltip_mbm_nb_TCPdevToAdd);
            tt_mbm.SetToolTip(nb_tcpTimeInterFrame, Properties.Resources.tooltip_mbm_nb_tcpTimeInterFrame);
            tt_mbm.SetToolTip(nb_tcpRetryTimeout, Properties.Resources.tooltip_mbm_nb_tcpRetryTimeout);
            tt_mbm.SetToolTip(nb_tcpConnTimeout, Properties.Resources.tooltip_mbm_nb_tcpConnTimeout);
            tt_mbm.SetToolTip(nb_tcpTimeInterFrameSlave, Properties.Resources.tooltip_mbm_nb_tcpTimeInterFrameSlave);
            tt_mbm.SetToolTip(nb_tcpRxTimeout, Properties.Resources.tooltip_mbm_nb_tcpTxTimeout);
            tt_mbm.SetToolTip(b_addTCPNode, Properties.Resources.tooltip_mbm_b_addTCPNode);
            tt_mbm.SetToolTip(b_deleteTCPNode, Properties.Resources.tooltip_mbm_b_deleteTCPNode);
            tt_mbm.SetToolTip(b_templateTCP, Properties.Resources.tooltip_mbm_b_templateRTU);
            #endregion
            #region Device
            tt_mbm.SetToolTip(tb_devName, Properties.Resources.tooltip_mbm_tb_devName);
            tt_mbm.SetToolTip(nb_devIndex, Properties.Resources.tooltip_mbm_nb_devIndex);
            tt_mbm.SetToolTip(b_deviceDelete, Properties.Resources.tooltip_mbm_b_deviceDelete);
            tt_mbm.SetToolTip(nb_devTimeout, Properties.Resources.tooltip_mbm_nb_devTimeout);
            tt_mbm.SetToolTip(b_devExportTemplate, Properties.Resources.tooltip_mbm_b_devExportTemplate);
            tt_mbm.SetToolTip(b_devClone, Properties.Resources.tooltip_mbm_b_devClone);
            tt_mbm.SetToolTip(b_deviceDelete, Properties.Resources.tooltip_mbm_b_deviceDelete);
            tt_mbm.SetToolTip(cb_enablePollRecords, Properties.Resources.tooltip_mbm_cb_enablePollRecords);
            tt_mbm.SetToolTip(b_pollRecords, Properties.Resources.tooltip_mbm_b_pollRecords);
            #endregion
        }

        /// <summary>
        /// Copies the outer lists, so adds and removes made here do not change the caller's lists.
        /// Each TCP node is also rebuilt with a new ContainedDevices list so device lists are not
        /// shared with the caller. Later edits replace devices with new MbmDevice copies rather
        /// than changing them in place.
        /// </summary>
        internal void InitializeDevicesArray(List<MbmDevice> _rtuDevices, List<MbmTcpNode> _nodes)
        {
            rtuDevicesList = new List<MbmDevice>(_rtuDevices.ToList());
            tcpNodes = new List<MbmTcpNode>(_nodes.ToList());

            for (int i = 0; i < tcpNodes.Count; i++)
            {
                MbmTcpNode newMbmTcpNode = new MbmTcpNode(tcpNodes[i]);
                // Reads from _nodes[i] rather than the new node, so the copy takes its device list
                // from the caller's entry at the same position.
                newMbmTcpNode.ContainedDevices = _nodes[i].ContainedDevices.ToList();

                tcpNodes[i] = newMbmTcpNode;
            }
        }

        internal void InitializeInternalProtocol(Internal_Protocol internalProtocol)
        {
            _internalProtocol = internalProtocol;
        }

        #endregion

        /// <summary>
        /// The designer sets the tree to OwnerDrawAll, but this handler hands every node back to
        /// the default renderer.
        /// </summary>
        private void tv_devices_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// With more than one node selected, both the device and multi-delete panels are hidden.
        /// The multi-delete panel then reappears only when every selected node is a device. With
        /// one node, root 0 loads the RTU panel, any other root loads its TCP node, and a child
        /// loads its device. An exception from any branch, such as a null SelectedNode when the
        /// count is not above one, is caught and ignored, leaving the panels unchanged.
        /// </summary>
        private void tv_devices_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                if (tv_devices.SelectedNodes.Count > 1)
                {
                    p_slaveInfo.Visible = false;
                    p_devDeleteMultiple.Visible = false;

                    if (!tv_devices.SelectedNodes.Exists(x => x.Parent == null))
                    {
                        // The multi-delete panel takes the RTU panel's position, so every panel
                        // opens at the same spot.
                        p_devDeleteMultiple.Location = p_rtuConfig.Location;
                        p_devDeleteMultiple.Visible = true;
                    }
                }
                else
                {
                    p_devDeleteMultiple.Visible = false;

                    TreeNode selectedNode = tv_devices.SelectedNode;

                    // For example, selecting root 2 loads tcpNodes[1], while selecting child 3 of
                    // root 2 loads tcpNodes[1].ContainedDevices[3].
                    if (selectedNode.Parent == null && selectedNode.Index == 0)
                        LoadRTUInformation(selectedNode);
                    else if (selectedNode.Parent == null && selectedNode.Index > 0)
                        LoadTCPInformation(selectedNode);
                    else
                        LoadSlaveInformation(selectedNode);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Shows only the RTU panel and disables the TCP node delete button, so root 0 cannot be
        /// passed to DeleteNode.
        /// </summary>
        private void LoadRTUInformation(TreeNode selectedNode)
        {
            if (selectedNode.Index == 0)
            {
                p_rtuConfig.Visible = true;
                p_tcpConfig.Visible = false;
                p_slaveInfo.Visible = false;
                b_deleteTCPNode.Enabled = false;
                p_devDeleteMultiple.Visible = false;
            }
        }

        /// <summary>
        /// Moves the TCP panel onto the RTU panel's position and fills it from tcpNodes[Index - 1];
        /// root 1, for example, shows tcpNodes[0]. Setting Text and Value from code does not raise
        /// Validated, so loading does not write anything back to the list.
        /// </summary>
        private void LoadTCPInformation(TreeNode selectedNode)
        {
            p_tcpConfig.Visible = true;
            p_rtuConfig.Visible = false;
            p_slaveInfo.Visible = false;
            p_devDeleteMultiple.Visible = false;

            p_tcpConfig.Location = p_rtuConfig.Location;
            b_deleteTCPNode.Enabled = true;

            tb_tcpIP.Text = tcpNodes[selectedNode.Index - 1].IPAddress.ToString();
            tb_tcpName.Text = tcpNodes[selectedNode.Index - 1].Description;
            nb_tcpPort.Value = tcpNodes[selectedNode.Index - 1].Port;
            nb_tcpTimeInterFrameSlave.Value = tcpNodes[selectedNode.Index - 1].TimeInterFrameOnSlvChg;
            nb_tcpRetryTimeout.Value = tcpNodes[selectedNode.Index - 1].TimeoutRetry;
            nb_tcpConnTimeout.Value = tcpNodes[selectedNode.Index - 1].TimeoutConn;
            nb_tcpRxTimeout.Value = tcpNodes[selectedNode.Index - 1].TimeoutRx;
            nb_tcpTimeInterFrame.Value = tcpNodes[selectedNode.Index - 1].TimeInterFrame;
        }

        /// <summary>
        /// Chooses the address range and panel layout by the parent root, then fills the fields.
        /// RTU devices allow addresses 1 to 254 and show the timeout box. TCP devices allow 0 to
        /// 255 and hide the timeout box. l_devID receives the device's list position, which
        /// UpdateThisDevice later parses back to find the entry to save.
        /// </summary>
        private void LoadSlaveInformation(TreeNode selectedNode)
        {
            p_rtuConfig.Visible = false;
            p_tcpConfig.Visible = false;
            p_slaveInfo.Visible = true;

            p_devDeleteMultiple.Visible = false;
            p_slaveInfo.Location = p_rtuConfig.Location;
            b_deleteTCPNode.Enabled = false;

            int _NodeIndex = selectedNode.Parent.Index;

            if (_NodeIndex == 0)
            {
                // The tooltip resource takes the lower and upper bound as format items 0 and 1;
                // this builds the text for the 1 to 254 range.
                tt_mbm.SetToolTip(nb_devIndex, string.Format(Properties.Resources.tooltip_mbm_nb_devIndex, 1, MAX_DEVICES_NODE));
                // The range is set before Value so that the stored address lies inside the bounds
                // when it is assigned.
                nb_devIndex.Minimum = 1;
                nb_devIndex.Maximum = MAX_DEVICES_NODE;

                p_devAdvanced.Visible = true;

                l_devID.Text = selectedNode.Index.ToString();
                tb_devName.Text = rtuDevicesList[selectedNode.Index].Name;
                tb_devManufacturer.Text = rtuDevicesList[selectedNode.Index].Manufacturer;
                nb_devIndex.Value = rtuDevicesList[selectedNode.Index].SlaveIndex;
                nb_devTimeout.Value = rtuDevicesList[selectedNode.Index].Timeout;
            }
            else
            {
                tt_mbm.SetToolTip(nb_devIndex, string.Format(Properties.Resources.tooltip_mbm_nb_devIndex, 0, 255));
                p_devAdvanced.Visible = false;
                //In the standard this index can vary between 0 and 255
                nb_devIndex.Minimum = 0;
                nb_devIndex.Maximum = 255;

                // The child's tree position is used directly as the list position, which relies on
                // the two staying in step.
                MbmDevice device = tcpNodes[_NodeIndex - 1].ContainedDevices[selectedNode.Index];

                l_devID.Text = tcpNodes[_NodeIndex - 1].ContainedDevices.IndexOf(device).ToString();
                tb_devName.Text = device.Name;
                tb_devManufacturer.Text = device.Manufacturer;
                nb_devIndex.Value = device.SlaveIndex;
            }
        }

        /// <summary>
        /// device.Index is the list position removed. Every remaining device with a larger Index is
        /// replaced by a copy whose Index is one lower. For example, removing 1 from Index values
        /// 0,1,2,3 leaves 0,2,3, which become 0,1,2 and match the child positions once the tree
        /// node is removed.
        /// </summary>
        private void RemoveSlave(MbmDevice device)
        {
            if (device.NodeIndex == 0)
            {
                rtuDevicesList.RemoveAt(device.Index);

                for (int i = 0; i < rtuDevicesList.Count; i++)
                {
                    if (rtuDevicesList[i].Index > device.Index)
                    {
                        MbmDevice modifyDevice = new MbmDevice(rtuDevicesList[i]);
                        modifyDevice.Index--;
                        rtuDevicesList[i] = modifyDevice;
                    }
                }
            }
            else
            {
                // NodeIndex is one-based for TCP devices, so NodeIndex 2 addresses tcpNodes[1].
                tcpNodes[device.NodeIndex - 1].ContainedDevices.RemoveAt(device.Index);

                for (int i = 0; i < tcpNodes[device.NodeIndex - 1].ContainedDevices.Count; i++)
                {
                    if (tcpNodes[device.NodeIndex - 1].ContainedDevices[i].Index > device.Index)
                    {
                        MbmDevice modifyDevice = new MbmDevice(tcpNodes[device.NodeIndex - 1].ContainedDevices[i]);
                        modifyDevice.Index--;
                        tcpNodes[device.NodeIndex - 1].ContainedDevices[i] = modifyDevice;
                    }
                }
            }
        }

        /// <summary>
        /// Appends a disabled RTU slave at position Count, with the first free address from 1 and a
        /// free name built from "Device" and that address. A non-empty name or manufacturer
        /// argument replaces the generated value. The caller must add the matching tree node and
        /// raise the event.
        /// </summary>
        private void CreateRTUSlave(string name = "", string manufacturer = "")
        {
            MbmDevice rtuDevice = new MbmDevice();
            rtuDevice.Index = rtuDevicesList.Count;
            rtuDevice.Enabled = false;
            rtuDevice.SlaveIndex = JalvirixMb.GetFirstFreeAddress(rtuDevicesList, 1);
            rtuDevice.Name = JalvirixMb.GetFirstFreeDeviceName("Device", rtuDevicesList, rtuDevice.SlaveIndex);
            rtuDevice.Timeout = 1000;
            rtuDevice.NodeIndex = 0;
            rtuDevice.ErrExternalID = -1;
            rtuDevice.Manufacturer = "";

            if (name != "")
                rtuDevice.Name = name;

            if (manufacturer != "")
                rtuDevice.Manufacturer = manufacturer;

            rtuDevicesList.Add(rtuDevice);
        }

        /// <summary>
        /// nodeIndex is the zero-based position in tcpNodes. The new device is stored with
        /// NodeIndex nodeIndex + 1, the tree root it sits under. The free address and name are
        /// computed only within that node's own list, so two nodes can each hold a device with the
        /// same address and name.
        /// </summary>
        private void CreateTCPSlave(int nodeIndex, string name = "", string manufacturer = "")
        {
            MbmDevice tcpDevice = new MbmDevice();
            tcpDevice.Index = tcpNodes[nodeIndex].ContainedDevices.Count;
            tcpDevice.Enabled = false;
            tcpDevice.SlaveIndex = JalvirixMb.GetFirstFreeAddress(tcpNodes[nodeIndex].ContainedDevices, 1);
            tcpDevice.Name = JalvirixMb.GetFirstFreeDeviceName("Device", tcpNodes[nodeIndex].ContainedDevices, tcpDevice.SlaveIndex);
            tcpDevice.Timeout = 1000;
            tcpDevice.NodeIndex = nodeIndex + 1;
            tcpDevice.ErrExternalID = -1;
            tcpDevice.Manufacturer = "";

            if (name != "" && name != "")
                tcpDevice.Name = name;

            if (manufacturer != "")
                tcpDevice.Manufacturer = manufacturer;

            tcpNodes[nodeIndex].ContainedDevices.Add(tcpDevice);
        }

        /// <summary>
        /// Appends a node at position Count with a free name built from "Node", the address from
        /// GetMyIP, fixed port and timing defaults, and an empty device list. The caller adds the
        /// tree root, which then lands at index Count as well.
        /// </summary>
        private void CreateTCPNode()
        {
            MbmTcpNode tcpNode = new MbmTcpNode();
            tcpNode.ContainedDevices = new List<MbmDevice>();
            tcpNode.Description = JalvirixMb.GetFirstFreeTCPNodeName("Node", tcpNodes, 0);
            tcpNode.Index = tcpNodes.Count;
            tcpNode.IPAddress = GetMyIP();
            tcpNode.Port = 502;
            tcpNode.TimeInterFrameOnSlvChg = 100;
            tcpNode.TimeoutRetry = 5000;
            tcpNode.TimeoutConn = 10000;
            tcpNode.TimeoutRx = 5000;
            tcpNode.TimeInterFrame = 10;

            tcpNodes.Add(tcpNode);
        }

        /// <summary>
        /// Forwards the validated bus-setting control as sender to UpdateInfo subscribers, who read
        /// its value from the public controls.
        /// </summary>
        private void control_Leave(object sender, EventArgs e)
        {
            UpdateInfo?.Invoke(sender, e);
        }

        /// <summary>
        /// Runs on Validated of the name, manufacturer, address and timeout boxes. It does nothing
        /// while a root is selected. Otherwise it saves the panel into the entry given by l_devID,
        /// raises ModifyDevice with a copy of the stored device, and rewrites the node's text and
        /// check. For a TCP device the hidden timeout box is still copied into Timeout.
        /// </summary>
        private void UpdateThisDevice(object sender, EventArgs e)
        {
            if (tv_devices.SelectedNode.Parent == null)
                return;

            int parentNodeIndex = tv_devices.SelectedNode.Parent.Index;

            SaveThisDevice(Convert.ToInt32(l_devID.Text), parentNodeIndex);

            // The copy is found through the tree node's index, while the save used l_devID; both
            // point to the same entry as long as positions and Index values stay in step.
            MbmDevice newDevice = (tv_devices.SelectedNode.Parent.Index == 0 ? new MbmDevice(rtuDevicesList[tv_devices.SelectedNode.Index]) : new MbmDevice(tcpNodes[tv_devices.SelectedNode.Parent.Index - 1].ContainedDevices[tv_devices.SelectedNode.Index]));

            ModifyDevice?.Invoke(newDevice, new MyEventArgs(true));

            UpdateDevicesTreeView(Convert.ToInt32(l_devID.Text), parentNodeIndex);
        }

        /// <summary>
        /// The TCP node fields hold a node only while a TCP root is selected. Mono validates every
        /// control on close, these fields too when no TCP node is selected.
        /// </summary>
        private bool IsTCPNodeSelected => tv_devices.SelectedNode != null && tv_devices.SelectedNode.Parent == null && tv_devices.SelectedNode.Index > 0;

        /// <summary>
        /// Used for the name, address and port, which all appear in the root text, so the text is
        /// refreshed after the save. The whole list is sent to ModifyTCPNode rather than only the
        /// changed node.
        /// </summary>
        private void UpdateTCPNode(object sender, EventArgs e)
        {
            if (!IsTCPNodeSelected)
                return;

            SaveThisTCPNode(Convert.ToInt32(tv_devices.SelectedNode.Index - 1));

            ModifyTCPNode?.Invoke(tcpNodes.ToList(), e);

            UpdateTCPNodesTreeView(tv_devices.SelectedNode.Index);
        }

        /// <summary>
        /// Used for the timing boxes, which do not appear in the root text, so no tree refresh
        /// follows the save.
        /// </summary>
        private void UpdateTCPNodeNoRefresh(object sender, EventArgs e)
        {
            if (!IsTCPNodeSelected)
                return;

            SaveThisTCPNode(Convert.ToInt32(tv_devices.SelectedNode.Index - 1));

            ModifyTCPNode?.Invoke(tcpNodes.ToList(), e);
        }

        /// <summary>
        /// Writes the text as "Name (address)", so a device named Pump at address 3 shows "Pump
        /// (3)", and copies Enabled into the check. autoCheckNode stays true during the update so
        /// that tv_devices_AfterCheck skips the Checked change made here.
        /// </summary>
        private void UpdateDevicesTreeView(int index, int parentNodeIndex)
        {
            autoCheckNode = true;
            if (parentNodeIndex == 0)
            {
                tv_devices.Nodes[0].Nodes[index].Text = rtuDevicesList[index].Name + " (" + rtuDevicesList[index].SlaveIndex + ")";
                tv_devices.Nodes[parentNodeIndex].Nodes[index].Checked = rtuDevicesList[index].Enabled;
            }
            else
            {
                tv_devices.Nodes[parentNodeIndex].Nodes[index].Text = tcpNodes[parentNodeIndex - 1].ContainedDevices[index].Name + " (" + tcpNodes[parentNodeIndex - 1].ContainedDevices[index].SlaveIndex + ")";
                tv_devices.Nodes[parentNodeIndex].Nodes[index].Checked = tcpNodes[parentNodeIndex - 1].ContainedDevices[index].Enabled;
            }
            autoCheckNode = false;
        }

        /// <summary>
        /// index is the tree root index, not the tcpNodes position. Descriptions longer than 10
        /// characters are cut: "BoilerRoomNorth" becomes "BoilerRoom..." before " (address:port)"
        /// is added. GetTCPNodeTreeNode, by contrast, shows the full description.
        /// </summary>
        private void UpdateTCPNodesTreeView(int index)
        {
            string text = tcpNodes[index - 1].Description;

            if (text.Length > 10)
                text = text.Substring(0, 10) + "...";

            tv_devices.Nodes[index].Text = text + " (" + tcpNodes[index - 1].IPAddress.ToString() + ":" + tcpNodes[index - 1].Port + ")";
        }

        /// <summary>
        /// The node's Name is the bare device name, its Text adds the slave address, and its
        /// Checked state mirrors Enabled.
        /// </summary>
        private TreeNode GetDeviceTreeNode(MbmDevice dev)
        {
            TreeNode treeNode = new TreeNode();
            treeNode.Name = dev.Name;
            treeNode.Text = dev.Name + " (" + dev.SlaveIndex + ")";
            treeNode.Checked = dev.Enabled;
            return treeNode;
        }

        /// <summary>
        /// A new node root always starts checked and drawn in black, whatever the current media
        /// type is.
        /// </summary>
        public TreeNode GetTCPNodeTreeNode(MbmTcpNode tcpNode)
        {
            TreeNode treeNode = new TreeNode();
            treeNode.Name = tcpNode.Description + " (" + tcpNode.IPAddress.ToString() + ":" + tcpNode.Port + ")";
            treeNode.Text = tcpNode.Description + " (" + tcpNode.IPAddress.ToString() + ":" + tcpNode.Port + ")";
            treeNode.Checked = true;
            treeNode.ForeColor = Color.Black;
            return treeNode;
        }

        /// <summary>
        /// Builds a copy of the stored device, overwrites name, manufacturer, address and timeout
        /// from the panel, and stores the copy at the same position. Enabled, Index and NodeIndex
        /// are taken unchanged from the stored device.
        /// </summary>
        private void SaveThisDevice(int index, int parentNodeIndex)
        {
            if (parentNodeIndex == 0)
            {
                MbmDevice newDevice = new MbmDevice(rtuDevicesList[index]);
                newDevice.Name = tb_devName.Text;
                newDevice.Manufacturer = tb_devManufacturer.Text;
                newDevice.SlaveIndex = (int)nb_devIndex.Value;
                newDevice.Timeout = (int)nb_devTimeout.Value;
                rtuDevicesList[index] = newDevice;
            }
            else
            {
                MbmDevice newDevice = new MbmDevice(tcpNodes[parentNodeIndex - 1].ContainedDevices[index]);
                newDevice.Name = tb_devName.Text;
                newDevice.Manufacturer = tb_devManufacturer.Text;
                newDevice.SlaveIndex = (int)nb_devIndex.Value;
                newDevice.Timeout = (int)nb_devTimeout.Value;
                tcpNodes[parentNodeIndex - 1].ContainedDevices[index] = newDevice;
            }
        }

        /// <summary>
        /// IPAddress.Parse throws on text it cannot read. Text reaching this method has passed
        /// tb_tcpIP_Validating, because a cancelled Validating keeps focus in the IP box. The
        /// element is written back at the end, which is required when MbmTcpNode is a value type
        /// and harmless when it is a class.
        /// </summary>
        private void SaveThisTCPNode(int index)
        {
            MbmTcpNode modifyNode = tcpNodes[index];

            modifyNode.Description = tb_tcpName.Text;
            modifyNode.IPAddress = IPAddress.Parse(tb_tcpIP.Text);
            modifyNode.Port = (int)nb_tcpPort.Value;
            modifyNode.TimeInterFrameOnSlvChg = (int)nb_tcpTimeInterFrameSlave.Value;
            modifyNode.TimeoutRetry = (int)nb_tcpRetryTimeout.Value;
            modifyNode.TimeoutConn = (int)nb_tcpConnTimeout.Value;
            modifyNode.TimeoutRx = (int)nb_tcpRxTimeout.Value;
            modifyNode.TimeInterFrame = (int)nb_tcpTimeInterFrame.Value;

            tcpNodes[index] = modifyNode;
        }

        /// <summary>
        /// Keeps each device's Enabled field in line with its tri-state check. When
        /// CommonUtils.TriStateTreeViewNodeClicked accepts a device node, the change is stored and
        /// sent at once with the flag set. Otherwise a device change is counted as part of a
        /// cascade from its root, and a root change resets the counter. Nothing happens while
        /// autoCheckNode is set.
        /// </summary>
        private void tv_devices_AfterCheck(object sender, TreeViewEventArgs e)
        {
            var handler = ModifyDevice;
            if (CommonUtils.TriStateTreeViewNodeClicked(tv_devices, e.Node) && e.Node.Parent != null && !autoCheckNode)
            {
                int _NodeIndex = e.Node.Parent.Index;

                if (_NodeIndex == 0)
                {
                    MbmDevice modifyDevice = new MbmDevice(rtuDevicesList[e.Node.Index]);
                    // Only a full Checked state enables the device; Indeterminate and Unchecked
                    // both leave Enabled false.
                    modifyDevice.Enabled = tv_devices.GetChecked(e.Node) == TriStateTreeView.CheckState.Checked;
                    rtuDevicesList[e.Node.Index] = modifyDevice;
                    handler(modifyDevice, new MyEventArgs(true));
                }
                else
                {
                    MbmDevice modifyDevice = new MbmDevice(tcpNodes[_NodeIndex - 1].ContainedDevices[e.Node.Index]);
                    modifyDevice.Enabled = tv_devices.GetChecked(e.Node) == TriStateTreeView.CheckState.Checked;
                    tcpNodes[_NodeIndex - 1].ContainedDevices[e.Node.Index] = modifyDevice;
                    handler(modifyDevice, new MyEventArgs(true));
                }
            }
            else
            {
                if (e.Node.Parent != null && !autoCheckNode)
                {
                    // For example, checking a root with three children gives counts 1, 2 and 3, so
                    // only the third child's ModifyDevice carries true. The counter is not reset
                    // if a later cascade starts without a root change.
                    updateNodeCounter++;

                    int _NodeIndex = e.Node.Parent.Index;

                    if (_NodeIndex == 0)
                    {
                        MbmDevice modifyDevice = new MbmDevice(rtuDevicesList[e.Node.Index]);
                        modifyDevice.Enabled = tv_devices.GetChecked(e.Node) == TriStateTreeView.CheckState.Checked;
                        rtuDevicesList[e.Node.Index] = modifyDevice;

                        // The batch is treated as finished when the counter reaches the number of
                        // siblings, so only that call passes true and the earlier ones pass false.
                        // The counter is reset to zero when a root node's check changes, except
                        // when the root turns indeterminate in the middle of a cascade.
                        if (updateNodeCounter == e.Node.Parent.Nodes.Count)
                            handler(modifyDevice, new MyEventArgs(true));
                        else
                            handler(modifyDevice, new MyEventArgs(false));
                    }
                    else
                    {
                        MbmDevice modifyDevice = new MbmDevice(tcpNodes[_NodeIndex - 1].ContainedDevices[e.Node.Index]);
                        modifyDevice.Enabled = tv_devices.GetChecked(e.Node) == TriStateTreeView.CheckState.Checked;
                        tcpNodes[_NodeIndex - 1].ContainedDevices[e.Node.Index] = modifyDevice;

                        if (updateNodeCounter == e.Node.Parent.Nodes.Count)
                            handler(modifyDevice, new MyEventArgs(true));
                        else
                            handler(modifyDevice, new MyEventArgs(false));
                    }
                }
                else if (e.Node.Parent == null && !autoCheckNode && tv_devices.GetChecked(e.Node) != TriStateTreeView.CheckState.Indeterminate)
                    updateNodeCounter = 0;
            }
        }

        /// <summary>
        /// Returns while allowCreate is false and clears it before anything else. The limit is
        /// checked before any device is made: with 250 devices, asking for 5 gives 255, which is
        /// above 254, so only the message is shown. Each pass creates a slave, adds and expands its
        /// tree node, and raises AddDevice.
        /// </summary>
        private void b_addRTUDevice_Click(object sender, EventArgs e)
        {
            if (!allowCreate)
                return;

            allowCreate = false;
            int nbDevToAdd = (int)nb_RTUdevToAdd.Value;

            if ((rtuDevicesList.Count + nbDevToAdd) > MAX_DEVICES_NODE)
            {
                MetroMessageBox.Show(this, Properties.Resources.message_maxMBMDevices, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            for (int i = 0; i < nbDevToAdd; i++)
            {
                // The button sits on the RTU panel, which is shown while root 0 is selected, so
                // new children go under that root.
                if (tv_devices.SelectedNode.Index == 0)
                {
                    CreateRTUSlave();

                    tv_devices.SelectedNode.Nodes.Add(GetDeviceTreeNode(rtuDevicesList[rtuDevicesList.Count - 1]));
                    tv_devices.SelectedNode.Expand();

                    // For a request of 3, the flags sent are false, false, true.
                    if (i == nbDevToAdd - 1)
                        AddDevice?.Invoke(rtuDevicesList.Last(), new MyEventArgs(true));
                    else
                        AddDevice?.Invoke(rtuDevicesList.Last(), new MyEventArgs(false));
                }
            }
        }

        /// <summary>
        /// The device copy is taken before RemoveSlave, so the event reports its old Index. The
        /// list is shifted before the tree node goes, and both then hold the same positions for the
        /// remaining children.
        /// </summary>
        private void b_deviceDelete_Click(object sender, EventArgs e)
        {
            DialogResult result = MetroMessageBox.Show(this, Properties.Resources.message_deleteDev, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            // A Yes/No box returns only Yes or No; Cancel is tested as well and is handled the
            // same way.
            if (result == DialogResult.Cancel || result == DialogResult.No)
                return;

            MbmDevice device = (tv_devices.SelectedNode.Parent.Index == 0 ? new MbmDevice(rtuDevicesList[tv_devices.SelectedNode.Index]) : new MbmDevice(tcpNodes[tv_devices.SelectedNode.Parent.Index - 1].ContainedDevices[tv_devices.SelectedNode.Index]));

            RemoveSlave(device);

            tv_devices.Nodes.Remove(tv_devices.SelectedNode);

            RemoveDevice?.Invoke(device, new MyEventArgs(true));
        }

        /// <summary>
        /// Deletes the selected devices in ascending tree order. It stops without change if any
        /// root is selected or if the devices come from more than one parent. Every lookup uses the
        /// parent of tv_devices.SelectedNode.
        /// </summary>
        private void b_deviceDeleteMultiple_Click(object sender, EventArgs e)
        {
            DialogResult result = MetroMessageBox.Show(this, Properties.Resources.message_deleteDev, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result == DialogResult.Cancel || result == DialogResult.No)
                return;

            int lastParent = 0;
            tv_devices.SelectedNodes = tv_devices.SelectedNodes.OrderBy(x => x.Index).ToList();

            List<TreeNode> deleteNodes = new List<TreeNode>(tv_devices.SelectedNodes.ToList());
            List<int> ParentIndexes = new List<int>();

            #region NodesFromTheSameParent
            foreach (TreeNode node in deleteNodes)
            {
                if (node.Parent == null)
                    return;
                else
                {
                    if (!ParentIndexes.Contains(node.Parent.Index))
                        ParentIndexes.Add(node.Parent.Index);
                }
            }

            if (ParentIndexes.Count > 1)
                return;
            #endregion

            // Each node's Index is read after the earlier removals, and RemoveSlave shifts the
            // list the same way, so the two stay matched. For example, deleting children 1 and 3
            // of 0,1,2,3: after the first removal the old child 3 has Index 2, and
            // rtuDevicesList[2] is that same device.
            for (int i = 0; i < deleteNodes.Count; i++)
            {
                MbmDevice device = (tv_devices.SelectedNode.Parent.Index == 0 ? new MbmDevice(rtuDevicesList[deleteNodes[i].Index]) : new MbmDevice(tcpNodes[tv_devices.SelectedNode.Parent.Index - 1].ContainedDevices[deleteNodes[i].Index]));

                // NodeIndex equals the tree root index, so it can be used directly on
                // tv_devices.Nodes afterwards.
                lastParent = device.NodeIndex;

                RemoveSlave(device);

                tv_devices.Nodes.Remove(deleteNodes[i]);

                if (i == deleteNodes.Count - 1)
                    RemoveDevice?.Invoke(device, new MyEventArgs(true));
                else
                    RemoveDevice?.Invoke(device, new MyEventArgs(false));
            }

            tv_devices.SelectedNodes.Clear();

            // When the parent has no children left, the device panels are hidden and the RTU panel
            // is shown.
            if (tv_devices.Nodes[lastParent].Nodes.Count == 0)
            {
                p_slaveInfo.Visible = false;
                p_devDeleteMultiple.Visible = false;
                p_rtuConfig.Visible = true;
            }
        }

        /// <summary>
        /// The node is created, added as a tree root and announced even when allowCreate is false;
        /// only its first device depends on the gate. When allowed, exactly one device is added to
        /// the new node.
        /// </summary>
        private void b_addTCPNode_Click(object sender, EventArgs e)
        {
            if (tcpNodes.Count < MAX_TCPNODES)
            {
                CreateTCPNode();

                tv_devices.Nodes.Add(GetTCPNodeTreeNode(tcpNodes.Last()));

                this.AddTCPNode?.Invoke(tcpNodes.Last(), e);

                if (!allowCreate)
                    return;

                allowCreate = false;
                int nbDevToAdd = (int)nb_TCPdevToAdd.Value;

                // The new node is the last element, so its tree root is parentNode + 1.
                int parentNode = tcpNodes.Count - 1;

                CreateTCPSlave(parentNode);

                tv_devices.Nodes[parentNode + 1].Nodes.Add(GetDeviceTreeNode(tcpNodes[parentNode].ContainedDevices.Last()));
                tv_devices.Nodes[parentNode + 1].Expand();
                AddDevice?.Invoke(tcpNodes[parentNode].ContainedDevices.Last(), new MyEventArgs(true));
            }
            else
            {
                MetroMessageBox.Show(this, Properties.Resources.message_maxTCPNodes, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Acts only for a single selected node. The button is enabled only from
        /// LoadTCPInformation, which runs when a TCP root is selected.
        /// </summary>
        private void b_deleteTCPNode_Click(object sender, EventArgs e)
        {
            if (tv_devices.SelectedNode == null || tv_devices.SelectedNodes.Count > 1)
                return;

            DeleteNode();
        }

        /// <summary>
        /// Returns a fixed address that CreateTCPNode uses as the default for every new node.
        /// </summary>
        IPAddress GetMyIP()
        {
            return IPAddress.Parse("192.168.100.10");
        }

        /// <summary>
        /// index is the zero-based tcpNodes position of the selected root. After removal, every
        /// node whose Index was above it gets Index minus one, and each of its devices gets
        /// NodeIndex minus one. For example, deleting node 1 of 0,1,2 turns node 2 into node 1 and
        /// its devices' NodeIndex from 3 to 2, matching the tree roots once the root is removed.
        /// </summary>
        private void DeleteNode()
        {
            DialogResult result = MetroMessageBox.Show(this, Properties.Resources.message_deleteMBMTCPNode, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result == DialogResult.Cancel || result == DialogResult.No)
                return;

            int index = tv_devices.SelectedNode.Index - 1;
            tcpNodes.RemoveAt(index);
            for (int i = 0; i < tcpNodes.Count; i++)
            {
                if (tcpNodes[i].Index > index)
                {
                    for (int j = 0; j < tcpNodes[i].ContainedDevices.Count; j++)
                    {
                        MbmDevice modifyDevice = new MbmDevice(tcpNodes[i].ContainedDevices[j]);
                        modifyDevice.NodeIndex--;
                        tcpNodes[i].ContainedDevices[j] = modifyDevice;
                    }

                    MbmTcpNode modifyNode = tcpNodes[i];
                    modifyNode.Index--;
                    tcpNodes[i] = modifyNode;
                }
            }

            tv_devices.Nodes.Remove(tv_devices.SelectedNode);

            DeleteTCPNode?.Invoke(index, new EventArgs());
        }

        /// <summary>
        /// Same gate and limit as the RTU add, applied to the selected node's device list at
        /// tcpNodes[selected root index - 1]. Each device is added under the selected root, and the
        /// flag is true only for the last.
        /// </summary>
        private void b_addTCPDevice_Click(object sender, EventArgs e)
        {
            if (!allowCreate)
                return;

            allowCreate = false;
            int nbDevToAdd = (int)nb_TCPdevToAdd.Value;
            int parentNode = tv_devices.SelectedNode.Index - 1;

            if ((tcpNodes[parentNode].ContainedDevices.Count + nbDevToAdd) > MAX_DEVICES_NODE)
            {
                MetroMessageBox.Show(this, Properties.Resources.message_maxMBMDevices, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            for (int i = 0; i < nbDevToAdd; i++)
            {
                if (tv_devices.SelectedNode.Index != 0)
                {
                    CreateTCPSlave(parentNode);

                    tv_devices.SelectedNode.Nodes.Add(GetDeviceTreeNode(tcpNodes[parentNode].ContainedDevices.Last()));
                    tv_devices.SelectedNode.Expand();

                    if (i == nbDevToAdd - 1)
                        AddDevice?.Invoke(tcpNodes[parentNode].ContainedDevices.Last(), new MyEventArgs(true));
                    else
                        AddDevice?.Invoke(tcpNodes[parentNode].ContainedDevices.Last(), new MyEventArgs(false));
                }
            }
        }

        /// <summary>
        /// The designer starts the checkbox checked, so the advanced TCP panel is visible until it
        /// is cleared.
        /// </summary>
        private void cb_tcpAdvanced_CheckedChanged(object sender, EventArgs e)
        {
            ShowTCPAdvancedOptions(cb_tcpAdvanced.Checked);
        }

        private void ShowTCPAdvancedOptions(bool showAdvanced)
        {
            if (showAdvanced)
            {
                p_tcpAdvanced.Visible = true;
            }
            else
            {
                p_tcpAdvanced.Visible = false;
            }
        }

        /// <summary>
        /// Clicking one radio button unchecks another, and both raise CheckedChanged. Only the
        /// button under the mouse pointer passes this test, so SelectMBMType runs once per click,
        /// and changes made from code with the pointer elsewhere do not call it.
        /// </summary>
        private void rb_typeTCP_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_typeTCP.ClientRectangle.Contains(rb_typeTCP.PointToClient(Cursor.Position)))
            {
                SelectMBMType();
            }
        }

        private void rb_typeRTU_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_typeRTU.ClientRectangle.Contains(rb_typeRTU.PointToClient(Cursor.Position)))
            {
                SelectMBMType();
            }
        }

        private void rb_typeBoth_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_typeBoth.ClientRectangle.Contains(rb_typeBoth.PointToClient(Cursor.Position)))
            {
                SelectMBMType();
            }
        }

        /// <summary>
        /// Restyles the tree for the chosen media type and raises ModifyMedia with 0, 1 or 2. A
        /// branch that is turned off is drawn in GrayText and collapsed; tv_devices_BeforeSelect
        /// and tv_devices_BeforeExpand read that colour to block it. The public method lets the
        /// host apply the radio state set from code.
        /// </summary>
        public void SelectMBMType()
        {
            int newIndex = 2;
            if (rb_typeBoth.Checked)
            {
                l_devicestitle.Text = Resources.l_devices_BOTH;
                for (int i = 0; i < tv_devices.Nodes.Count; i++)
                {
                    if (tv_devices.Nodes[i].Index != 0)
                    {
                        tv_devices.Nodes[i].ForeColor = Color.Black;
                    }
                }
                tv_devices.Nodes[0].ForeColor = Color.Black;

                b_addTCPNode.Visible = true;
                b_deleteTCPNode.Visible = true;

                newIndex = 2;
            }
            else if (rb_typeRTU.Checked)
            {
                l_devicestitle.Text = Resources.l_devices_RTU;

                List<TreeNode> list = new List<TreeNode>();
                list.Add(tv_devices.Nodes[0]);

                // Replaces SelectedNodes with a one-element list, so the multi-selection matches
                // the single SelectedNode.
                tv_devices.SelectedNode = tv_devices.Nodes[0];
                tv_devices.SelectedNodes = list;

                for (int i = 0; i < tv_devices.Nodes.Count; i++)
                {
                    if (tv_devices.Nodes[i].Index != 0)
                    {
                        tv_devices.Nodes[i].ForeColor = SystemColors.GrayText;
                        tv_devices.Nodes[i].Collapse();
                    }
                }

                b_addTCPNode.Visible = false;
                b_deleteTCPNode.Visible = false;

                tv_devices.Nodes[0].ForeColor = Color.Black;
                tv_devices.Nodes[0].Expand();

                newIndex = 0;
            }
            else if (rb_typeTCP.Checked)
            {
                l_devicestitle.Text = Resources.l_devices_TCP;

                // With no TCP node the selection is cleared and the RTU and device panels are
                // hidden, so no panel shows data from the greyed RTU branch.
                if (tv_devices.Nodes.Count > 1)
                {
                    List<TreeNode> list = new List<TreeNode>();
                    list.Add(tv_devices.Nodes[1]);

                    tv_devices.SelectedNode = tv_devices.Nodes[1];
                    tv_devices.SelectedNodes = list;
                }
                else
                {
                    tv_devices.SelectedNode = null;
                    tv_devices.SelectedNodes = new List<TreeNode>();
                    p_rtuConfig.Visible = false;
                    p_slaveInfo.Visible = false;
                }

                for (int i = 0; i < tv_devices.Nodes.Count; i++)
                {
                    if (tv_devices.Nodes[i].Index != 0)
                    {
                        tv_devices.Nodes[i].ForeColor = Color.Black;
                        tv_devices.Nodes[i].Expand();
                    }
                }

                b_addTCPNode.Visible = true;
                b_deleteTCPNode.Visible = true;

                tv_devices.Nodes[0].ForeColor = SystemColors.GrayText;
                tv_devices.Nodes[0].Collapse();

                newIndex = 1;
            }

            // Tells the host which media type was chosen, 0, 1 or 2, even when the other branches
            // did not run and the value stays at 2.
            ModifyMedia(newIndex, new EventArgs());
        }

        /// <summary>
        /// The GrayText colour set by SelectMBMType is the only marker of a disabled branch; any
        /// node drawn in that colour cannot be selected.
        /// </summary>
        private void tv_devices_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (SystemColors.GrayText == e.Node.ForeColor)
                e.Cancel = true;
        }

        /// <summary>
        /// The same colour test also keeps a greyed branch collapsed.
        /// </summary>
        private void tv_devices_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (SystemColors.GrayText == e.Node.ForeColor)
                e.Cancel = true;
        }

        /// <summary>
        /// Rejects text that IPAddress.TryParse refuses or that HasPaddingZeros flags. Setting
        /// Cancel keeps focus in the box and stops Validated, so UpdateTCPNode and IPAddress.Parse
        /// never see the bad text. The check is skipped when no TCP root is selected.
        /// </summary>
        private void tb_tcpIP_Validating(object sender, CancelEventArgs e)
        {
            if (!IsTCPNodeSelected)
                return;

            MetroTextBox tb = (MetroTextBox)sender;
            IPAddress ipAddress;
            if (!IPAddress.TryParse(tb.Text, out ipAddress) || HasPaddingZeros(tb.Text))
            {
                MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_ipNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        private bool HasPaddingZeros(string text)
        {
            //OS IP validation fails if "X" is in format "00X" => "192.168.000.008" // Solved = "192.168.0.8"
            if (text.StartsWith("0"))
                return true;

            Regex r = new Regex(@"\d+");
            for (Match m = r.Match(text); m.Success; m = m.NextMatch())
            {
                if (m.Value.StartsWith("0") && m.Value.Length != 1)
                {
                    return true;
                }
            }
            return false;
        }

        private void cb_dataType_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Forwards the click to ManagePollRecords with its original sender and arguments.
        /// </summary>
        private void b_pollRecords_Click(object sender, EventArgs e)
        {
            ManagePollRecords(sender, e);
        }

        /// <summary>
        /// The records button is enabled only while polling records is enabled, and UpdateInfo then
        /// tells the host about the change.
        /// </summary>
        private void cb_enablePollRecords_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_enablePollRecords.Checked)
            {
                b_pollRecords.Enabled = true;
            }
            else
            {
                b_pollRecords.Enabled = false;
            }
            UpdateInfo.Invoke(sender, e);
        }

        private void b_addRTUDevice_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Wired to both add-device buttons in the designer, so a key release on either one lets
        /// the next add proceed.
        /// </summary>
        private void b_addRTUDevice_KeyUp(object sender, KeyEventArgs e)
        {
            allowCreate = true;
        }

        /// <summary>
        /// Also shared by both add-device buttons; a mouse click sets the gate again after the
        /// Click handler has cleared it.
        /// </summary>
        private void b_addRTUDevice_MouseClick(object sender, MouseEventArgs e)
        {
            allowCreate = true;
        }

        private void b_addTCPNode_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Lets the next TCP node add create its first device again after a key press on the
        /// button.
        /// </summary>
        private void b_addTCPNode_KeyUp(object sender, KeyEventArgs e)
        {
            allowCreate = true;
        }

        /// <summary>
        /// Sets the gate again after a mouse click on the TCP node add button.
        /// </summary>
        private void b_addTCPNode_MouseClick(object sender, MouseEventArgs e)
        {
            allowCreate = true;
        }

        /// <summary>
        /// Checks that one more RTU device fits and opens the template dialog for the current
        /// protocol. On OK, a copy of the template's device is given Index Count, appended to the
        /// list and added under the selected root, then AddTemplate is raised. When the new node
        /// starts checked, the tree view's tri-state check is set too, since tv_devices_AfterCheck
        /// reads that state through GetChecked.
        /// </summary>
        private void b_template_Click(object sender, EventArgs e)
        {
            if ((rtuDevicesList.Count + 1) > MAX_DEVICES_NODE)
            {
                MetroMessageBox.Show(this, Properties.Resources.message_maxMBMDevices, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            frmMbmTemplates formTemplates;

            switch (_internalProtocol)
            {
                case Internal_Protocol.BACNET:
                    formTemplates = new frmMbmTemplates(new Projects.JalvirixProjectBacnetMbm(Internal_Protocol.BACNET, External_Protocol.MBM, true), rtuDevicesList, Internal_Protocol.BACNET);
                    break;
                case Internal_Protocol.KNX:
                    formTemplates = new frmMbmTemplates(new Projects.JalvirixProjectKnxMbm(Internal_Protocol.KNX, External_Protocol.MBM, true), rtuDevicesList, Internal_Protocol.KNX);
                    break;
                default:
                    formTemplates = new frmMbmTemplates(new Projects.JalvirixProjectBacnetMbm(Internal_Protocol.BACNET, External_Protocol.MBM, true), rtuDevicesList, Internal_Protocol.BACNET);
                    break;
            }
            formTemplates.ShowDialog();

            if (formTemplates.DialogResult == DialogResult.OK)
            {
                ModbusTemplate selectedTemplate = formTemplates.InitializedTemplate;
                MbmDevice newMbmDevice = new MbmDevice(selectedTemplate.MBMDevice);
                newMbmDevice.Index = rtuDevicesList.Count;
                rtuDevicesList.Add(newMbmDevice);

                TreeNode deviceTreeNode = GetDeviceTreeNode(rtuDevicesList[rtuDevicesList.Count - 1]);
                tv_devices.SelectedNode.Nodes.Add(deviceTreeNode);
                tv_devices.SelectedNode.Expand();

                AddTemplate?.Invoke(selectedTemplate, new MyEventArgs(newMbmDevice));

                if (deviceTreeNode.Checked)
                    tv_devices.SetChecked(deviceTreeNode, TriStateTreeView.CheckState.Checked);
            }
        }

        /// <summary>
        /// Works like b_template_Click for the selected TCP root. The limit is checked against that
        /// node's device list, and the new device's Port and NodeIndex are both set to the root
        /// index, parentNode + 1.
        /// </summary>
        private void b_templateTCP_Click(object sender, EventArgs e)
        {
            int nodeIndex = tv_devices.SelectedNode.Index - 1;
            if ((tcpNodes[nodeIndex].ContainedDevices.Count + 1) > MAX_DEVICES_NODE)
            {
                MetroMessageBox.Show(this, Properties.Resources.message_maxMBMDevices, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (tv_devices.SelectedNode.Index != 0)
            {
                frmMbmTemplates formTemplates;

                switch (_internalProtocol)
                {
                    case Internal_Protocol.BACNET:
                        formTemplates = new frmMbmTemplates(new Projects.JalvirixProjectBacnetMbm(Internal_Protocol.BACNET, External_Protocol.MBM, true), rtuDevicesList, Internal_Protocol.BACNET);
                        break;
                    case Internal_Protocol.KNX:
                        formTemplates = new frmMbmTemplates(new Projects.JalvirixProjectKnxMbm(Internal_Protocol.KNX, External_Protocol.MBM, true), rtuDevicesList, Internal_Protocol.KNX);
                        break;
                    default:
                        formTemplates = new frmMbmTemplates(new Projects.JalvirixProjectBacnetMbm(Internal_Protocol.BACNET, External_Protocol.MBM, true), rtuDevicesList, Internal_Protocol.BACNET);
                        break;
                }
                formTemplates.ShowDialog();

                if (formTemplates.DialogResult == DialogResult.OK)
                {
                    int parentNode = tv_devices.SelectedNode.Index - 1;
                    ModbusTemplate selectedTemplate = formTemplates.InitializedTemplate;
                    MbmDevice newMbmDevice = new MbmDevice(selectedTemplate.MBMDevice);
                    newMbmDevice.Index = tcpNodes[parentNode].ContainedDevices.Count;
                    newMbmDevice.Port = parentNode + 1;
                    newMbmDevice.NodeIndex = parentNode + 1;
                    tcpNodes[parentNode].ContainedDevices.Add(newMbmDevice);

                    TreeNode deviceTreeNode = GetDeviceTreeNode(tcpNodes[parentNode].ContainedDevices.Last());
                    tv_devices.SelectedNode.Nodes.Add(deviceTreeNode);
                    tv_devices.SelectedNode.Expand();

                    AddTemplate?.Invoke(selectedTemplate, new MyEventArgs(newMbmDevice));

                    if (deviceTreeNode.Checked)
                        tv_devices.SetChecked(deviceTreeNode, TriStateTreeView.CheckState.Checked);
                }
            }
        }

        /// <summary>
        /// Sends a copy of the selected device to CreateTemplate. The button sits on the device
        /// panel, which is shown only for child nodes, so Parent is set.
        /// </summary>
        private void b_devExportTemplate_Click(object sender, EventArgs e)
        {
            MbmDevice mbmDevice = (tv_devices.SelectedNode.Parent.Index == 0 ? new MbmDevice(rtuDevicesList[tv_devices.SelectedNode.Index]) : new MbmDevice(tcpNodes[tv_devices.SelectedNode.Parent.Index - 1].ContainedDevices[tv_devices.SelectedNode.Index]));

            CreateTemplate?.Invoke(mbmDevice, new MyEventArgs());
        }

        /// <summary>
        /// Asks for a count, checks the limit for the parent's list, and then creates each clone as
        /// a new slave under the same parent. A clone gets the source name with "_" and its loop
        /// number, so Pump gives Pump_0 and Pump_1, and it takes its own free address. Only RTU
        /// clones take the source manufacturer. The source device travels in MyEventArgs next to
        /// each new device.
        /// </summary>
        private void b_devClone_Click(object sender, EventArgs e)
        {
            using (frmCloneCount formClone = new frmCloneCount(MAX_DEVICES_NODE))
            {
                formClone.ShowDialog();
                if (formClone.DialogResult == DialogResult.Cancel)
                    return;

                int nbDevicesToClone = formClone.NumOfDevices;

                // The parent root decides the list: root 0 is the RTU list and any other root k is
                // tcpNodes[k - 1].
                if (tv_devices.SelectedNode.Parent.Index == 0)
                {
                    if ((rtuDevicesList.Count + nbDevicesToClone) > MAX_DEVICES_NODE)
                    {
                        MetroMessageBox.Show(this, Properties.Resources.message_maxMBMDevices, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    for (int j = 0; j < nbDevicesToClone; j++)
                    {
                        MbmDevice clonedDevice = new MbmDevice(rtuDevicesList[tv_devices.SelectedNode.Index]);

                        CreateRTUSlave(clonedDevice.Name + "_" + j, clonedDevice.Manufacturer);
                        tv_devices.SelectedNode.Parent.Nodes.Add(GetDeviceTreeNode(rtuDevicesList[rtuDevicesList.Count - 1]));

                        if (j == nbDevicesToClone - 1)
                            CloneDevice?.Invoke(rtuDevicesList.Last(), new MyEventArgs(true, clonedDevice));
                        else
                            CloneDevice?.Invoke(rtuDevicesList.Last(), new MyEventArgs(false, clonedDevice));
                    }
                }
                else
                {
                    int nodeIndex = tv_devices.SelectedNode.Parent.Index - 1;
                    if ((tcpNodes[nodeIndex].ContainedDevices.Count + nbDevicesToClone) > MAX_DEVICES_NODE)
                    {
                        MetroMessageBox.Show(this, Properties.Resources.message_maxMBMDevices, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    for (int i = 0; i < nbDevicesToClone; i++)
                    {
                        if (tv_devices.SelectedNode.Parent.Index != 0)
                        {
                            int parentNode = tv_devices.SelectedNode.Parent.Index - 1;

                            MbmDevice clonedDevice = new MbmDevice(tcpNodes[parentNode].ContainedDevices[tv_devices.SelectedNode.Index]);
                            CreateTCPSlave(parentNode, clonedDevice.Name + "_" + i);
                            tv_devices.SelectedNode.Parent.Nodes.Add(GetDeviceTreeNode(tcpNodes[parentNode].ContainedDevices.Last()));

                            if (i == nbDevicesToClone - 1)
                                CloneDevice?.Invoke(tcpNodes[parentNode].ContainedDevices.Last(), new MyEventArgs(true, clonedDevice));
                            else
                                CloneDevice?.Invoke(tcpNodes[parentNode].ContainedDevices.Last(), new MyEventArgs(false, clonedDevice));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rejects the reserved name "Broadcast" and any name already used in the same list. An
        /// entry whose Index equals the selected child's position is skipped, so a device can keep
        /// its own name. The comparison is ordinal and case-sensitive, so "broadcast" passes.
        /// </summary>
        private void tb_devName_Validating(object sender, CancelEventArgs e)
        {
            if (tv_devices.SelectedNode.Parent == null)
                return;

            int parentNodeIndex = tv_devices.SelectedNode.Parent.Index;
            string currentName = tb_devName.Text;

            if (currentName == "Broadcast")
            {
                MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_MBMDeviceNameInvalid, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
                return;
            }

            if (parentNodeIndex == 0)
            {
                foreach (MbmDevice dev in rtuDevicesList)
                {
                    // The check covers only the device's own list, so the same name may appear
                    // under another TCP node or under the RTU root.
                    if (dev.Name == currentName && dev.Index != tv_devices.SelectedNode.Index)
                    {
                        MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_MBMDeviceNameInvalid, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        e.Cancel = true;
                        break;
                    }
                }
            }
            else
            {
                int nodeIndex = parentNodeIndex - 1;
                foreach (MbmDevice dev in tcpNodes[nodeIndex].ContainedDevices)
                {
                    if (dev.Name == currentName && dev.Index != tv_devices.SelectedNode.Index)
                    {
                        MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_MBMDeviceNameInvalid, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        e.Cancel = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Rejects a description already used by any other TCP node. The node whose Index equals
        /// the selected root index minus one is skipped, which is the node being edited.
        /// </summary>
        private void tb_tcpName_Validating(object sender, CancelEventArgs e)
        {
            if (!IsTCPNodeSelected)
                return;

            int tcpNodeIndex = tv_devices.SelectedNode.Index;
            string currentName = tb_tcpName.Text;

            foreach (MbmTcpNode node in tcpNodes)
            {
                if (node.Description == currentName && node.Index != tv_devices.SelectedNode.Index - 1)
                {
                    MetroMessageBox.Show(this.TopLevelControl, Resources.message_repeatedTCPName, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    e.Cancel = true;
                    break;
                }
            }
        }

        private void cb_addReadSignal_CheckedChanged(object sender, EventArgs e)
        {

        }
    }
}
