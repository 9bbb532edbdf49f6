/*
 * A Windows Forms editor for the ECGs and groups on one or two DALI ports. Each port appears as
 * one root in a tri-state tree, and the selected item's details show in a panel beside it. The
 * host sets the form up through its internal methods: InitializeInternalProtocol before
 * InitializeComms, and InitializePortArray before FillECGTreeView, which builds the tree from a
 * private copy of the ports. Selecting a node loads either a port summary or one ECG's details.
 * Checking a node updates the copied ECG and reports it through EnableECG, after StopUpdate has
 * been raised. The detail panels share two screen positions and are switched by visibility alone.
 */
using QuameTix.JalvirixUtils;
using SelroTor;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using QuameTix.Properties;
using MetroFramework.Components;

namespace QuameTix.Protocols.DALI.External
{
    public partial class frmExternalDali : Form
    {
        /// <summary>
        /// Private working copy of the ports built by InitializePortArray. Index 0 is shown under
        /// root 0 and index 1 under root 1, and every check change writes into it.
        /// </summary>
        List<DaliPort> _portList;

        /// <summary>
        /// Comm object given by InitializeComms; it is not yet set when the constructor builds
        /// _daliComm.
        /// </summary>
        V6CommObject _mComm;

        /// <summary>
        /// DALI command helper created once in the constructor for port A, then wired to the comm
        /// object and the internal protocol by InitializeComms.
        /// </summary>
        DaliComm _daliComm;

        /// <summary>
        /// Limits stored by InitializeLicense. _portsCount is also set by the constructor, and only
        /// a value above 1 makes FillECGTreeView fill the second root instead of removing it.
        /// </summary>
        int _maxECG;
        int _maxPorts;
        int _portsCount;

        /// <summary>
        /// When true, CheckECG and CheckGroup ignore every check change. Check marks can then be
        /// set without raising EnableECG or EnableGroup and without touching the counter.
        /// </summary>
        public bool autoCheckNode;
        /// <summary>
        /// Counts child check changes that arrive without a direct click, so CheckECG and
        /// CheckGroup can tell which one completes a parent's cascade.
        /// </summary>
        int updateNodeCounter = 0;

        // Internal protocol
        Internal_Protocol _internalProtocol;

        /// <summary>
        /// Brand color read from JalvirixOem once, when the form is created.
        /// </summary>
        System.Drawing.Color jalvirixGreen = JalvirixOem.CorporativeColor;

        /// <summary>
        /// Positions of the port roots in tv_devices.Nodes. With one port the B root is removed and
        /// only index 0 remains.
        /// </summary>
        private const int NODE_ECGS_A = 0;
        private const int NODE_ECGS_B = 1;

        // MAX ECGs for each DALI port
        private const int MAX_ECG = 64;

        private const int MAX_GROUPS = 16;

        // To store the seleccted node
        public TreeNode previousSelectedNode = null;

        /// <summary>
        /// Notifications to the host. In the code here, EnableECG and EnableGroup pass the updated
        /// item as sender with MyEventArgs(port index, list index, flag), and StopUpdate is raised
        /// with empty arguments before each check change is handled.
        /// </summary>
        public event EventHandler<MyEventArgs> ModifyECGUpdate;
        public event EventHandler<MyEventArgs> CreateECG;
        public event EventHandler<MyEventArgs> RemoveECG;
        public event EventHandler<MyEventArgs> EnableECG;
        public event EventHandler<MyEventArgs> EnableGroup;
        public event EventHandler InitializePorts;
        public event EventHandler<MyEventArgs> InitializeSinglePort;
        public event EventHandler<MyEventArgs> FailSignalModeChanged;
        public event EventHandler<MyEventArgs> CloneECG;
        public event EventHandler<MyEventArgs> ModifyECG;
        public event EventHandler<MyEventArgs> ModifyPort;
        public event EventHandler<MyEventArgs> StopUpdate;

        /// <summary>
        /// Moves the panels that replace each other onto two shared spots, so switching between
        /// them needs only Visible. It then sets tab order, records the screen view and applies
        /// tooltips.
        /// </summary>
        private void frmExternalDALI_Load(object sender, EventArgs e)
        {
            // Control panel locations on load
            p_fluorescent.Location = p_ledModules.Location;
            p_emergLights.Location = p_ledModules.Location;
            // Device, group and port panels all sit on the empty-devices panel's spot; ECG type
            // panels sit on the LED panel's spot.
            p_device.Location = p_devicesEmpty.Location;
            p_group.Location = p_devicesEmpty.Location;
            p_port.Location = p_devicesEmpty.Location;

            // Tab order is computed here, after InitializeComponent has created and placed the
            // controls.
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder();

            JalvirixAnalytics.TrackScreen(this.Name);

            // Sets custom tooltips text
            SetCustomTooltips();

            // The binary inputs panel stays hidden unless the OEM settings enable that feature.
            if (!JalvirixOem.DALIBinaryInputsEnabled)
            {
                p_binaryInputs.Visible = false;
            }
        }

        /// <summary>
        /// Only the port count is taken here; comms, license limits and ports arrive later through
        /// the internal Initialize methods.
        /// </summary>
        public frmExternalDali(int portsCount)
        {
            _portsCount = portsCount;

            // Built before InitializeComponent and before any comm object is stored.
            // InitializeComms later hands this same instance the real comm object.
            _daliComm = new DaliComm(_mComm, DaliPortType.A);

            InitializeComponent();
        }

        /// <summary>
        /// Shows or hides the failsafe operation panel as the caller asks.
        /// </summary>
        internal void SetFailsafeEnabled(bool enabled)
        {
            p_failSafeOperation.Visible = enabled;
        }

        /// <summary>
        /// Assigns help text from resources to each editable control. The auto test radio pair
        /// shares one text, and so does the emergency level pair.
        /// </summary>
        private void SetCustomTooltips()
        {
            tt_externalDALI.SetToolTip(b_scanDALI, Properties.Resources.tooltip_dl_b_scanDALI);

            tt_externalDALI.SetToolTip(tb_ecgName, Properties.Resources.tooltip_dl_tb_ecgName);
            tt_externalDALI.SetToolTip(cb_ecgType, Properties.Resources.tooltip_dl_cb_ecgType);
            tt_externalDALI.SetToolTip(tb_ecgPhysMinLvl, Properties.Resources.tooltip_dl_tb_ecgPhysMinLvl);
            tt_externalDALI.SetToolTip(nb_ecgMinLevel, Properties.Resources.tooltip_dl_nb_ecgMinLevel);
            tt_externalDALI.SetToolTip(nb_ecgMaxLevel, Properties.Resources.tooltip_dl_nb_ecgMaxLevel);
            tt_externalDALI.SetToolTip(nb_ecgPowerLevel, Properties.Resources.tooltip_dl_nb_ecgPowerLevel);
            tt_externalDALI.SetToolTip(nb_ecgSysFail, Properties.Resources.tooltip_dl_nb_ecgSysFail);
            tt_externalDALI.SetToolTip(cb_ecgFadeTime, Properties.Resources.tooltip_dl_cb_ecgFadeTime);
            tt_externalDALI.SetToolTip(cb_ecgFadeRate, Properties.Resources.tooltip_dl_cb_ecgFadeRate);
            tt_externalDALI.SetToolTip(b_ecgGroups, Properties.Resources.tooltip_dl_b_ecgGroups);
            tt_externalDALI.SetToolTip(b_ecgScenes, Properties.Resources.tooltip_dl_b_ecgScenes);
            tt_externalDALI.SetToolTip(nb_ecgProlongTime, Properties.Resources.tooltip_dl_nb_ecgProlongTime);
            tt_externalDALI.SetToolTip(nb_ecgTestExecutionTout, Properties.Resources.tooltip_dl_nb_ecgTestExecutionTout);
            tt_externalDALI.SetToolTip(rb_ecgAutoTestEnabled, Properties.Resources.tooltip_dl_rb_ecgAutoTestEnabled);
            tt_externalDALI.SetToolTip(rb_ecgAutoTestDisabled, Properties.Resources.tooltip_dl_rb_ecgAutoTestEnabled);
            tt_externalDALI.SetToolTip(nb_ecgDurationTest, Properties.Resources.tooltip_dl_nb_ecgDurationTest);
            tt_externalDALI.SetToolTip(nb_ecgFunctionTest, Properties.Resources.tooltip_dl_nb_ecgFunctionTest);
            tt_externalDALI.SetToolTip(rb_emgLevelYes, Properties.Resources.tooltip_dl_rb_emgLevelYes);
            tt_externalDALI.SetToolTip(rb_emgLevelNo, Properties.Resources.tooltip_dl_rb_emgLevelYes);
            tt_externalDALI.SetToolTip(tb_ecgMinEmgLvl, Properties.Resources.tooltip_dl_tb_ecgMinEmgLvl);
            tt_externalDALI.SetToolTip(tb_ecgMaxEmgLvl, Properties.Resources.tooltip_dl_tb_ecgMaxEmgLvl);
            tt_externalDALI.SetToolTip(nb_ecgEmergLevel, Properties.Resources.tooltip_dl_nb_ecgEmergLevel);
            tt_externalDALI.SetToolTip(cb_ecgDimmingCurve, Properties.Resources.tooltip_dl_cb_ecgDimmingCurve);
            tt_externalDALI.SetToolTip(nb_ecgFastFadeTRange, Properties.Resources.tooltip_dl_nb_ecgFastFadeTRange);
            tt_externalDALI.SetToolTip(tb_ecgMinFastFadeTime, Properties.Resources.tooltip_dl_tb_ecgMinFastFadeTime);
            tt_externalDALI.SetToolTip(b_addECG, Properties.Resources.tooltip_dl_b_addECG);
            tt_externalDALI.SetToolTip(b_ecgDelete, Properties.Resources.tooltip_dl_b_ecgDelete);
            tt_externalDALI.SetToolTip(nb_ecgToAdd, Properties.Resources.tooltip_dl_nb_ecgToAdd);
            tt_externalDALI.SetToolTip(b_manageGroups, Properties.Resources.tooltip_dl_b_manageGroups);
            tt_externalDALI.SetToolTip(b_manageScenes, Properties.Resources.tooltip_dl_b_manageScenes);
            tt_externalDALI.SetToolTip(cb_updateOnInit, Properties.Resources.tooltip_dl_cb_updateOnInit);
            tt_externalDALI.SetToolTip(cb_enableFailsafe, Resources.tooltip_cb_enableFailsafe);
            tt_externalDALI.SetToolTip(nb_failsafeLevel, Resources.tooltip_nb_failsafeLevel);

        }

        #region Python Methods
        /// <summary>
        /// Stores the comm object and passes it, together with the current internal protocol, to
        /// _daliComm.
        /// </summary>
        internal void InitializeComms(V6CommObject mComm)
        {
            _mComm = mComm;
            _daliComm.InitializeComms(_mComm);
            // Reads _internalProtocol at this moment, so InitializeInternalProtocol must have run
            // first for DaliComm to receive a non-null protocol.
            _daliComm.InternalProtocol = _internalProtocol;
        }

        internal void InitializeInternalProtocol(Internal_Protocol internalProtocol)
        {
            _internalProtocol = internalProtocol;
        }

        /// <summary>
        /// Overwrites the port count given to the constructor, as well as the ECG and port limits.
        /// </summary>
        internal void InitializeLicense(int maxECGs, int portsCount, int maxPorts)
        {
            _maxECG =  maxECGs;
            _maxPorts = maxPorts;
            _portsCount = portsCount;
        }

        /// <summary>
        /// Builds _portList afresh from the given ports and replaces any earlier copy.
        /// </summary>
        internal void InitializePortArray(List<DaliPort> ports)
        {
            _portList = new List<DaliPort>();
            for (int i = 0; i < ports.Count; i++)
            {
                var port = new DaliPort(ports[i]);
                // ToList gives new list objects, so adding, removing or replacing entries in the
                // form's lists does not change the caller's lists.
                port.ecgList = ports[i].ecgList.ToList();
                port.groupList = ports[i].groupList.ToList();
                _portList.Add(new DaliPort(port));
            }
        }

        /// <summary>
        /// Rebuilds the tree from _portList. It clears each port root and adds one node per ECG in
        /// list order, so a node's index equals its ECG's list index. Each node is marked checked
        /// or unchecked from the ECG's enabled flag, then the first root is selected and the
        /// selection handler runs so the detail panel matches it.
        /// </summary>
        internal void FillECGTreeView()
        {
            // Port A ECGs
            tv_devices.Nodes[NODE_ECGS_A].Nodes.Clear();
            // Requires InitializePortArray to have run, since _portList[0] must exist. An empty
            // ecgList just leaves the root with no children.
            for (int i = 0; i < _portList[0].ecgList.Count; i++)
            {
                TreeNode node = GetECGsTreeNode(_portList[0].ecgList[i]);
                tv_devices.Nodes[NODE_ECGS_A].Nodes.Add(node);
                // The node's Checked value, taken from ecg.enabled, is passed on to the tri-state
                // view through SetChecked once the node is in the tree.
                if (node.Checked)
                {
                    tv_devices.SetChecked(node, TriStateTreeView.CheckState.Checked);
                }
                else
                {
                    tv_devices.SetChecked(node, TriStateTreeView.CheckState.Unchecked);
                }
            }
            // The root label comes from the port's channelID, not from the root's position.
            tv_devices.Nodes[NODE_ECGS_A].Text = "DALI Channel " 
                    + JalvirixDali.GetPortTypeString((DaliPortType)_portList[0].channelID);

            // Port B ECGs
            if (_portsCount > 1)
            {
                // Port B fills root 1; only the first two entries of _portList get roots here.
                tv_devices.Nodes[NODE_ECGS_B].Nodes.Clear();
                for (int i = 0; i < _portList[1].ecgList.Count; i++)
                {
                    TreeNode node = GetECGsTreeNode(_portList[1].ecgList[i]);
                    tv_devices.Nodes[NODE_ECGS_B].Nodes.Add(node);
                    if (node.Checked)
                    {
                        tv_devices.SetChecked(node, TriStateTreeView.CheckState.Checked);
                    }
                    else
                    {
                        tv_devices.SetChecked(node, TriStateTreeView.CheckState.Unchecked);
                    }
                }
            }
            else
            {
                // If we only have one port, we don't want to show the info on the second one
                if(tv_devices.Nodes.Count > 1)
                {
                    // With one port the B root is removed. The Count check stops a second call
                    // from removing anything, since only root 0 is left afterwards.
                    tv_devices.Nodes[NODE_ECGS_B].Remove();
                }
            }

            
            // Selection is reset to the first root in both SelectedNode and the multi-select
            // SelectedNodes list, so code reading either sees the same node.
            tv_devices.SelectedNodes.Clear();
            tv_devices.SelectedNode = tv_devices.Nodes[0];
            tv_devices.SelectedNodes.Add(tv_devices.Nodes[0]);

            // Called directly with null arguments. The handler reads only tv_devices, so the
            // detail panel loads without waiting for a real select event.
            tv_devices_AfterSelect(null, null);

            tv_devices.Focus();


        }

        /// <summary>
        /// Node Name is "ECG " plus idx. Text is the description, then " - " and the type prefix,
        /// then the short address in brackets when it is set. For example, description "Hall" with
        /// address 12 gives "Hall - " + prefix + " (12)", while an address of -1 leaves the bracket
        /// off.
        /// </summary>
        private TreeNode GetECGsTreeNode(DaliEcg ecg)
        {
            TreeNode node = new TreeNode();
            node.Name = "ECG " + ecg.idx;
            node.Text = ecg.description;
            node.Text = node.Text + " - " + JalvirixDali.GetECGTypePrefix(ecg.type);
            if (ecg.addr != -1)
            {
                node.Text = node.Text + " (" + ecg.addr.ToString() + ")";
            }
            node.Checked = ecg.enabled;
            return node;
        }

        /// <summary>
        /// Same pattern for groups, with neither type nor address in the text.
        /// </summary>
        private TreeNode GetGroupsTreeNode(DaliGroup group)
        {
            TreeNode nodeGroup = new TreeNode();
            nodeGroup.Name = "Group " + group.index;
            nodeGroup.Text = group.description;
            nodeGroup.Checked = group.enabled;
            return nodeGroup;
        }
        #endregion


        #region TreeViewMethods
        /// <summary>
        /// Owner-draw hook that hands every node back to default drawing.
        /// </summary>
        private void tv_devices_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// Finds the port the selected node belongs to by comparing it, and its parent, with the
        /// root at port.index, so port.index must equal that root's position. A child loads that
        /// ECG's details, passing the whole multi-selection, and ends the loop; a root loads that
        /// port's summary. Errors, such as a null selection or a missing root, are logged and not
        /// rethrown.
        /// </summary>
        private void tv_devices_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Exception ex = null;
            // Delete is disabled at the start of every selection change, before any details are
            // loaded.
            b_ecgDelete.Enabled = false;

            try
            {

                foreach (DaliPort port in _portList)
                {
                    if (tv_devices.SelectedNode.Parent == tv_devices.Nodes[port.index])
                    {
                        TreeNode node = tv_devices.SelectedNode;
                        LoadECGInformation(node, tv_devices.SelectedNodes, port.index);

                        break;
                    }
                    if (tv_devices.SelectedNode == tv_devices.Nodes[port.index])
                    {
                        LoadECGSummary(port.index);
                    }
                }
            }
            catch (Exception exception)
            {
                ex = exception;
            }

            if (ex != null)
            {
                JalvirixLog.WriteError("Loading ECG params", ex);
            }
        }

        /// <summary>
        /// Forwards each check change to CheckECG, then logs any error instead of letting it reach
        /// the tree.
        /// </summary>
        private void tv_devices_AfterCheck(object sender, TreeViewEventArgs e)
        {
            Exception ex = null;
            try
            {
                CheckECG(e.Node);
            }
            catch (Exception exception)
            {
                ex = exception;
            }

            if (ex != null)
            {
                JalvirixLog.WriteError("Checking Node", ex);
            }
        }

        /// <summary>
        /// Handles one check change. A click on a device node sends EnableECG right away with the
        /// flag true. Child changes that come from checking their parent are counted, and only the
        /// call where the counter equals the child count gets true, so with 8 children that is
        /// the 8th call. A root event resets the counter, except the root turning indeterminate
        /// in the middle of a cascade.
        /// </summary>
        private void CheckECG(TreeNode selectedNode)
        {
            var handler = EnableECG;
            // Raised first on every call, even when autoCheckNode makes the rest of the method do
            // nothing.
            StopUpdate(null, new MyEventArgs());

            // A direct click on a child is sent at once with the flag true and leaves the counter
            // alone.
            if (CommonUtils.TriStateTreeViewNodeClicked(tv_devices, selectedNode) && selectedNode.Parent != null && !autoCheckNode)
            {
                int i = selectedNode.Parent.Index;
                int j = selectedNode.Index;
                // Parent.Index picks the port and Index picks the ECG, which relies on
                // FillECGTreeView adding nodes in list order.
                DaliEcg ecg = new DaliEcg(_portList[i].ecgList[j]);

                ecg.enabled = tv_devices.GetChecked(selectedNode) == TriStateTreeView.CheckState.Checked;
                // The list entry is replaced by a new DaliEcg instead of being edited in place,
                // and the event carries that new entry.
                _portList[i].ecgList[j] = ecg;
                handler(_portList[i].ecgList[j], new MyEventArgs(i, j, true));
            }
            else if (selectedNode.Parent != null && !autoCheckNode)
            {
                updateNodeCounter++;
                int i = selectedNode.Parent.Index;
                int j = selectedNode.Index;
                DaliEcg ecg = new DaliEcg(_portList[i].ecgList[j]);

                ecg.enabled = tv_devices.GetChecked(selectedNode) == TriStateTreeView.CheckState.Checked;
                _portList[i].ecgList[j] = ecg;
                // The counter is not reset in this branch. Checking a root with 3 children takes
                // it to 1, 2 and 3, and only the third sends true; it then stays at 3 until a
                // determinate root event sets it back to 0.
                if (updateNodeCounter == selectedNode.Parent.Nodes.Count)
                {
                    handler(_portList[i].ecgList[j], new MyEventArgs(i, j, true));
                }
                else
                {
                    handler(_portList[i].ecgList[j], new MyEventArgs(i, j, false));
                }

            }
            else if (selectedNode.Parent == null && !autoCheckNode && tv_devices.GetChecked(selectedNode) != TriStateTreeView.CheckState.Indeterminate)
            {
                updateNodeCounter = 0;
            }

        }

        /// <summary>
        /// Same flow as CheckECG, but for groups. It indexes _portList[i].groupList by the node's
        /// position, raises EnableGroup, and shares updateNodeCounter and autoCheckNode with
        /// CheckECG.
        /// </summary>
        private void CheckGroup(TreeNode selectedNode)
        {
            var handler = EnableGroup;

            StopUpdate(null, new MyEventArgs());

            if (CommonUtils.TriStateTreeViewNodeClicked(tv_devices, selectedNode) && selectedNode.Parent != null && !autoCheckNode)
            {
                int i = selectedNode.Parent.Index;
                int j = selectedNode.Index;
                // A new DaliGroup replaces the list entry, as CheckECG does for ECGs.
                DaliGroup group = new DaliGroup(_portList[i].groupList[j]);

                group.enabled = tv_devices.GetChecked(selectedNode) == TriStateTreeView.CheckState.Checked;
                _portList[i].groupList[j] = group;
                handler(_portList[i].groupList[j], new MyEventArgs(i, j, true));
            }
            else if (selectedNode.Parent != null && !autoCheckNode)
            {
                updateNodeCounter++;
                int i = selectedNode.Parent.Index;
                int j = selectedNode.Index;
                DaliGroup group = new DaliGroup(_portList[i].groupList[j]);

                group.enabled = tv_devices.GetChecked(selectedNode) == TriStateTreeView.CheckState.Checked;
                _portList[i].groupList[j] = group;
                if (updateNodeCounter == selectedNode.Parent.Nodes.Count)
                {
                    handler(_portList[i].groupList[j], new MyEventArgs(i, j, true));
                }
                else
                {
                    handler(_portList[i].groupList[j], new MyEventArgs(i, j, false));
                }

            }
            else if (selectedNode.Parent == null && !autoCheckNode && tv_devices.GetChecked(selectedNode) != TriStateTreeView.CheckState.Indeterminate)
            {
                updateNodeCounter = 0;
            }

        }

        /// <summary>
        /// When focus is about to leave the tree, the selected node is painted in highlight colors
        /// so the selection stays visible, and is saved in previousSelectedNode. With no selection,
        /// the null access is caught and logged.
        /// </summary>
        private void tv_devices_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {

                tv_devices.SelectedNode.BackColor = SystemColors.Highlight;
                tv_devices.SelectedNode.ForeColor = Color.White;

                // Store as previous selected node
                previousSelectedNode = tv_devices.SelectedNode;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
            }
        }

        /// <summary>
        /// Nodes drawn in GrayText count as disabled and cannot be expanded. The test compares the
        /// exact ForeColor, so any other gray would not block them.
        /// </summary>
        private void tv_devices_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (SystemColors.GrayText == e.Node.ForeColor)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The same GrayText rule blocks selection, which also keeps AfterSelect from loading
        /// details for such a node.
        /// </summary>
        private void tv_devices_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (SystemColors.GrayText == e.Node.ForeColor)
            {
                e.Cancel = true;
            }
        }
        #endregion


        private void b_scanDevices_Click(object sender, EventArgs e)
        {
        }



        /// <summary>
        /// Casts SelectedIndex straight to DaliTypeEcg, so the combo items must be in enum order.
        /// Emergency, fluorescent and LED each show their own panel. Any other value, including -1
        /// for no selection, hides all three.
        /// </summary>
        private void cb_ecgType_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch ((DaliTypeEcg)cb_ecgType.SelectedIndex)
            {
                case DaliTypeEcg.EMERGENCY:
                    p_emergLights.Visible = true;
                    p_ledModules.Visible = false;
                    p_fluorescent.Visible = false;
                    break;
                case DaliTypeEcg.FLUORESCENT:
                    p_emergLights.Visible = false;
                    p_ledModules.Visible = false;
                    p_fluorescent.Visible = true;
                    break;
                case DaliTypeEcg.LED:
                    p_emergLights.Visible = false;
                    p_ledModules.Visible = true;
                    p_fluorescent.Visible = false;
                    break;
                default:
                    p_emergLights.Visible = false;
                    p_ledModules.Visible = false;
                    p_fluorescent.Visible = false;
                    break;
            }
        }

        #region Controls
        /// <summary>
        /// Designer-created controls. The p_ panels are the detail views switched by visibility,
        /// and many tooltip resource keys embed these field names.
        /// </summary>
        protected internal System.Windows.Forms.Panel panel2;
        protected internal MetroFramework.Controls.MetroLabel label11;
        /// <summary>
        /// One of the panels moved onto p_devicesEmpty's spot at load.
        /// </summary>
        private CustomPanel p_device;
        protected internal MetroFramework.Controls.MetroLabel label6;
        protected internal MetroFramework.Controls.MetroLabel label5;
        private NumericBoxEx nb_ecgSysFail;
        protected internal MetroFramework.Controls.MetroLabel label4;
        private NumericBoxEx nb_ecgPowerLevel;
        protected internal MetroFramework.Controls.MetroLabel label3;
        private NumericBoxEx nb_ecgMaxLevel;
        protected internal MetroFramework.Controls.MetroLabel label2;
        private NumericBoxEx nb_ecgMinLevel;
        protected internal MetroFramework.Controls.MetroLabel label1;
        protected internal MetroFramework.Controls.MetroLabel label21;
        protected internal MetroFramework.Controls.MetroLabel label15;
        public MetroFramework.Controls.MetroTextBox tb_ecgName;
        private CustomPanel p_fluorescent;
        protected internal MetroFramework.Controls.MetroLabel label8;
        private NumericBoxEx nb_ecgBurnTime;
        protected internal MetroFramework.Controls.MetroLabel label7;
        public MetroFramework.Controls.MetroRadioButton rb_autoBurnInOFF;
        public MetroFramework.Controls.MetroRadioButton rb_autoBurnInON;
        private CustomPanel p_emergLights;
        public MetroFramework.Controls.MetroRadioButton rb_ecgAutoTestDisabled;
        private NumericBoxEx nb_ecgEmergLevel;
        public MetroFramework.Controls.MetroRadioButton rb_ecgAutoTestEnabled;
        protected internal MetroFramework.Controls.MetroLabel label19;
        protected internal MetroFramework.Controls.MetroLabel label18;
        private NumericBoxEx nb_ecgTestExecutionTout;
        protected internal MetroFramework.Controls.MetroLabel label17;
        private NumericBoxEx nb_ecgFunctionTest;
        protected internal MetroFramework.Controls.MetroLabel label13;
        private NumericBoxEx nb_ecgDurationTest;
        protected internal MetroFramework.Controls.MetroLabel label12;
        private NumericBoxEx nb_ecgProlongTime;
        protected internal MetroFramework.Controls.MetroLabel label10;
        /// <summary>
        /// Reference position for the fluorescent and emergency panels, which are moved onto it at
        /// load.
        /// </summary>
        private CustomPanel p_ledModules;
        private NumericBoxEx nb_ecgFastFadeTRange;
        protected internal MetroFramework.Controls.MetroLabel label9;
        protected internal MetroFramework.Controls.MetroLabel label20;
        /// <summary>
        /// Reference position for the device, group and port panels.
        /// </summary>
        private CustomPanel p_devicesEmpty;
        protected internal MetroFramework.Controls.MetroLabel label22;
        protected internal MetroFramework.Controls.MetroLabel label14;
        /// <summary>
        /// Its SelectedIndex is read as DaliTypeEcg to pick the type panel.
        /// </summary>
        public ComboBoxEx cb_ecgType;
        protected internal MetroFramework.Controls.MetroLabel label23;
        protected internal MetroFramework.Controls.MetroLabel label24;
        protected internal MetroFramework.Controls.MetroLabel label25;
        protected internal MetroFramework.Controls.MetroLabel label26;
        public ComboBoxEx cb_ecgFadeTime;
        public ComboBoxEx cb_ecgFadeRate;
        public ComboBoxEx cb_ecgDimmingCurve;
        protected internal MetroFramework.Controls.MetroLabel label27;
        private CustomPanel p_ecgSummary;
        protected internal MetroFramework.Controls.MetroLabel label29;
        protected internal MetroFramework.Controls.MetroLabel label28;
        public MetroFramework.Controls.MetroCheckBox cb_updateOnInit;
        protected internal MetroFramework.Controls.MetroButton b_addECG;
        protected internal MetroFramework.Controls.MetroButton b_scanDALI;
        protected internal System.Windows.Forms.Panel p_group;
        protected internal MetroFramework.Controls.MetroLabel label35;
        protected internal MetroFramework.Controls.MetroButton b_ecgDelete;
        protected internal MetroFramework.Controls.MetroLabel label38;
        public MetroFramework.Controls.MetroTextBox tb_groupName;
        protected internal MetroFramework.Controls.MetroLabel label37;
        protected internal MetroFramework.Controls.MetroLabel label36;
        protected internal MetroFramework.Controls.MetroButton b_groupRemoveECG;
        protected internal MetroFramework.Controls.MetroButton b_groupAddECG;
        public System.Windows.Forms.DataGridView dgv_groupContained;
        public System.Windows.Forms.DataGridView dgv_groupNonContained;
        protected internal MetroFramework.Controls.MetroButton metroButton2;
        protected internal MetroFramework.Controls.MetroLabel label39;
        protected internal MetroFramework.Controls.MetroButton b_ecgGroups;
        protected internal MetroFramework.Controls.MetroButton b_manageScenes;
        protected internal MetroFramework.Controls.MetroLabel label41;
        protected internal MetroFramework.Controls.MetroButton b_ecgScenes;
        protected internal MetroFramework.Controls.MetroLabel label43;
        protected internal MetroFramework.Controls.MetroLabel label44;
        /// <summary>
        /// Tri-state tree with one root per port and one child per ECG; node positions map straight
        /// to _portList indices.
        /// </summary>
        public TriStateTreeView tv_devices;
        protected internal MetroFramework.Controls.MetroLabel l_shrtAddress;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn ch_id2;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        public MetroFramework.Controls.MetroCheckBox cb_failLvlDisabled;
        public MetroFramework.Controls.MetroCheckBox cb_pwrOnDisabled;
        public MetroFramework.Controls.MetroRadioButton rb_emgLevelNo;
        public MetroFramework.Controls.MetroRadioButton rb_emgLevelYes;
        protected internal MetroFramework.Controls.MetroLabel label30;
        protected internal System.Windows.Forms.Panel p_emgTest;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn ch_id;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        protected internal MetroFramework.Controls.MetroLabel label31;
        protected internal MetroFramework.Controls.MetroButton b_manageGroups;
        protected internal MetroFramework.Controls.MetroLabel label32;
        protected internal System.Windows.Forms.Panel panel4;
        protected internal System.Windows.Forms.Panel panel3;
        protected internal System.Windows.Forms.Panel panel7;
        protected internal System.Windows.Forms.Panel panel8;
        protected internal System.Windows.Forms.Panel panel6;
        protected internal System.Windows.Forms.Panel panel9;
        protected internal MetroFramework.Controls.MetroLabel label33;
        public MetroFramework.Controls.MetroTextBox tb_ecgPhysMinLvl;
        protected internal MetroFramework.Controls.MetroLabel label34;
        protected internal MetroFramework.Controls.MetroLabel label45;
        protected internal MetroFramework.Controls.MetroLabel label40;
        public MetroFramework.Controls.MetroTextBox tb_ecgMaxEmgLvl;
        public MetroFramework.Controls.MetroTextBox tb_ecgMinEmgLvl;
        public MetroFramework.Controls.MetroTextBox tb_ecgMinFastFadeTime;
        protected internal MetroFramework.Controls.MetroLabel label46;
        protected internal MetroFramework.Controls.MetroLabel label47;
        private NumericBoxEx nb_ecgToAdd;
        protected internal MetroFramework.Controls.MetroLabel label48;
        protected internal MetroFramework.Controls.MetroLabel label55;
        protected internal MetroFramework.Controls.MetroLabel label54;
        protected internal MetroFramework.Controls.MetroLabel label53;
        protected internal MetroFramework.Controls.MetroLabel label52;
        protected internal MetroFramework.Controls.MetroLabel label51;
        protected internal MetroFramework.Controls.MetroLabel label50;
        protected internal MetroFramework.Controls.MetroLabel label49;
        protected internal MetroFramework.Controls.MetroLabel label63;
        protected internal MetroFramework.Controls.MetroLabel label62;
        protected internal MetroFramework.Controls.MetroLabel label61;
        protected internal MetroFramework.Controls.MetroLabel label58;
        protected internal MetroFramework.Controls.MetroLabel label57;
        protected internal MetroFramework.Controls.MetroLabel label60;
        protected internal MetroFramework.Controls.MetroLabel label59;
        protected internal MetroFramework.Controls.MetroLabel label56;
        /// <summary>
        /// Tooltip component filled by SetCustomTooltips at load.
        /// </summary>
        protected internal MetroFramework.Components.MetroToolTip tt_externalDALI;
        protected internal System.Windows.Forms.Panel p_port;
        protected internal System.Windows.Forms.Panel panel11;
        protected internal MetroFramework.Controls.MetroLabel label68;
        protected internal MetroFramework.Controls.MetroLabel l_dalicomissioning;
        protected internal System.Windows.Forms.Panel panel10;
        protected internal MetroFramework.Controls.MetroLabel label69;
        protected internal System.Windows.Forms.Panel panel12;
        protected internal MetroFramework.Controls.MetroLabel l_portDescription;
        protected internal MetroFramework.Controls.MetroLabel label42;
        /// <summary>
        /// Hidden at load unless binary inputs are enabled in the OEM settings.
        /// </summary>
        protected internal System.Windows.Forms.Panel p_binaryInputs;
        private MetroFramework.Controls.MetroButton b_manageBI;
        private MetroFramework.Controls.MetroLabel metroLabel2;
        protected internal System.Windows.Forms.Panel panel5;
        private MetroFramework.Controls.MetroLabel metroLabel1;
        private MetroFramework.Controls.MetroLabel metroLabel3;
        public MetroFramework.Controls.MetroCheckBox cb_powerBus;
        protected internal System.Windows.Forms.Panel p_devParams;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        /// <summary>
        /// Shown or hidden by SetFailsafeEnabled.
        /// </summary>
        protected internal System.Windows.Forms.Panel p_failSafeOperation;
        private NumericBoxEx nb_failsafeLevel;
        protected internal MetroFramework.Controls.MetroLabel metroLabel6;
        protected internal MetroFramework.Controls.MetroLabel metroLabel4;
        public MetroFramework.Controls.MetroCheckBox cb_enableFailsafe;
        protected internal System.Windows.Forms.Panel panel13;
        private MetroFramework.Controls.MetroLabel metroLabel5;
        protected internal MetroFramework.Controls.MetroLabel metroLabel7;
        private MetroFramework.Controls.MetroLabel metroLabel8;
        public ComboBoxEx cb_failSignalMode;
        protected internal MetroFramework.Controls.MetroButton b_ecgClone;
        protected internal MetroFramework.Controls.MetroLabel metroLabel9;
        #endregion

    }

}
