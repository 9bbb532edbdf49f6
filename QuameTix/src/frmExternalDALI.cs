/*
 * Lets the user configure external DALI ports: it keeps a working copy of each port's ECG and
 * group lists, shows one top tree node per port with a child node per ECG, and swaps detail panels
 * to match the selection or the chosen ECG type. The host should call InitializeInternalProtocol
 * before InitializeComms, and InitializePortArray before FillECGTreeView, because each later call
 * reads state the earlier one stores. Check changes in the tree update the working copy and raise
 * StopUpdate and then EnableECG or EnableGroup. The autoCheckNode and updateNodeCounter fields
 * decide whether a check counts and which raised event carries the final flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuameTix.Properties;
using MetroFramework.Components;
using MetroFramework.Controls;

namespace QuameTix
{
    public partial class frmExternalDALI : Form
    {
        /// <summary>
        /// Working copy of the ports, indexed the same way as the top-level tree nodes; tree child
        /// positions are used directly as indexes into each port's ecgList or groupList.
        /// </summary>
        private List<DaliPort> _portList;
        private SelroTor _mComm;
        private DaliComm _daliComm;
        private int _maxECG;
        /// <summary>
        /// _maxECG and _maxPorts are set only through InitializeLicense; _portsCount comes from the
        /// constructor and may be replaced there too, and FillECGTreeView uses it to decide whether
        /// the second port node stays in the tree.
        /// </summary>
        private int _maxPorts;
        private int _portsCount;

        /// <summary>
        /// The check handlers below raise StopUpdate, EnableECG and EnableGroup, passing an
        /// argument array of port index, item index and a bool that marks the final event of a
        /// batch.
        /// </summary>
        public event EventHandler<MyEventArgs> ModifyECGUpdate;
        public event EventHandler<MyEventArgs> CreateECG;
        public event EventHandler<MyEventArgs> RemoveECG;
        public event EventHandler<MyEventArgs> EnableECG;
        public event EventHandler<MyEventArgs> EnableGroup;
        public event EventHandler InitializePorts;
        public event EventHandler<MyEventArgs> InitializeSinglePort;
        public event EventHandler<MyEventArgs> ModifyECG;
        public event EventHandler<MyEventArgs> ModifyPort;
        public event EventHandler<MyEventArgs> StopUpdate;

        private Color jalvirixGreen = JalvirixOEM.CorporativeColor;

        /// <summary>
        /// When true, CheckECG and CheckGroup still raise StopUpdate but change no ECG or group
        /// state and raise nothing else.
        /// </summary>
        public bool autoCheckNode;

        /// <summary>
        /// Counts check events on child nodes that arrive while the cursor is outside the node, so
        /// the last of a cascade can be flagged; a top-level node event resets it.
        /// </summary>
        private int updateNodeCounter;
        private INTERNAL_PROTOCOLS _internalProtocol;

        /// <summary>
        /// Positions of the two port nodes in tv_devices.Nodes; FillECGTreeView fills node A from
        /// _portList[0] and node B from _portList[1].
        /// </summary>
        private const int NODE_ECGS_A = 0;
        private const int NODE_ECGS_B = 1;

        private const int MAX_ECG = 64;
        private const int MAX_GROUPS = 16;

        /// <summary>
        /// Set by tv_devices_Validating to the node that was selected when the tree lost focus.
        /// </summary>
        public TreeNode previousSelectedNode;

        private IContainer components;
        private Panel panel2;
        private MetroLabel label11;
        private CustomPanel p_device;
        private MetroLabel label6;
        private MetroLabel label5;
        private NumericBoxEx nb_ecgSysFail;
        private MetroLabel label4;
        private NumericBoxEx nb_ecgPowerLevel;
        private MetroLabel label3;
        private NumericBoxEx nb_ecgMaxLevel;
        private MetroLabel label2;
        private NumericBoxEx nb_ecgMinLevel;
        private MetroLabel label1;
        private MetroLabel label21;
        private MetroLabel label15;
        public MetroTextBox tb_ecgName;
        private CustomPanel p_fluorescent;
        private MetroLabel label8;
        private NumericBoxEx nb_ecgBurnTime;
        private MetroLabel label7;
        public MetroRadioButton rb_autoBurnInOFF;
        public MetroRadioButton rb_autoBurnInON;
        private CustomPanel p_emergLights;
        public MetroRadioButton rb_ecgAutoTestDisabled;
        private NumericBoxEx nb_ecgEmergLevel;
        public MetroRadioButton rb_ecgAutoTestEnabled;
        private MetroLabel label19;
        private MetroLabel label18;
        private NumericBoxEx nb_ecgTestExecutionTout;
        private MetroLabel label17;
        private NumericBoxEx nb_ecgFunctionTest;
        private MetroLabel label13;
        private NumericBoxEx nb_ecgDurationTest;
        private MetroLabel label12;
        private NumericBoxEx nb_ecgProlongTime;
        private MetroLabel label10;
        private CustomPanel p_ledModules;
        private NumericBoxEx nb_ecgFastFadeTRange;
        private MetroLabel label9;
        private MetroLabel label20;
        private CustomPanel p_devicesEmpty;
        private MetroLabel label22;
        private MetroLabel label14;
        public ComboBoxEx cb_ecgType;
        private MetroLabel label23;
        private MetroLabel label24;
        private MetroLabel label25;
        private MetroLabel label26;
        public ComboBoxEx cb_ecgFadeTime;
        public ComboBoxEx cb_ecgFadeRate;
        public ComboBoxEx cb_ecgDimmingCurve;
        private MetroLabel label27;
        private CustomPanel p_ecgSummary;
        private MetroLabel label29;
        private MetroLabel label28;
        public MetroCheckBox cb_updateOnInit;
        private MetroButton b_addECG;
        private MetroButton b_scanDALI;
        private Panel p_group;
        private MetroLabel label35;
        private MetroButton b_ecgDelete;
        private MetroLabel label38;
        public MetroTextBox tb_groupName;
        private MetroLabel label37;
        private MetroLabel label36;
        private MetroButton b_groupRemoveECG;
        private MetroButton b_groupAddECG;
        public DataGridView dgv_groupContained;
        public DataGridView dgv_groupNonContained;
        private MetroButton metroButton2;
        private MetroLabel label39;
        private MetroButton b_ecgGroups;
        private MetroButton b_manageScenes;
        private MetroLabel label41;
        private MetroButton b_ecgScenes;
        private MetroLabel label43;
        private MetroLabel label44;
        public TriStateTreeView tv_devices;
        private MetroLabel l_shrtAddress;
        private DataGridViewTextBoxColumn ch_id2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        public MetroCheckBox cb_failLvlDisabled;
        public MetroCheckBox cb_pwrOnDisabled;
        public MetroRadioButton rb_emgLevelNo;
        public MetroRadioButton rb_emgLevelYes;
        private MetroLabel label30;
        private Panel p_emgTest;
        private DataGridViewTextBoxColumn ch_id;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private MetroLabel label31;
        private MetroButton b_manageGroups;
        private MetroLabel label32;
        private Panel panel4;
        private Panel panel3;
        private Panel panel7;
        private Panel panel8;
        private Panel panel6;
        private Panel panel9;
        private MetroLabel label33;
        public MetroTextBox tb_ecgPhysMinLvl;
        private MetroLabel label34;
        private MetroLabel label45;
        private MetroLabel label40;
        public MetroTextBox tb_ecgMaxEmgLvl;
        public MetroTextBox tb_ecgMinEmgLvl;
        public MetroTextBox tb_ecgMinFastFadeTime;
        private MetroLabel label46;
        private MetroLabel label47;
        private NumericBoxEx nb_ecgToAdd;
        private MetroLabel label48;
        private MetroLabel label55;
        private MetroLabel label54;
        private MetroLabel label53;
        private MetroLabel label52;
        private MetroLabel label51;
        private MetroLabel label50;
        private MetroLabel label49;
        private MetroLabel label63;
        private MetroLabel label62;
        private MetroLabel label61;
        private MetroLabel label58;
        private MetroLabel label57;
        private MetroLabel label60;
        private MetroLabel label59;
        private MetroLabel label56;
        private MetroToolTip tt_externalDALI;
        private Panel p_port;
        private Panel panel11;
        private MetroButton metroButton3;
        private MetroButton metroButton4;
        private MetroLabel label68;
        private MetroLabel l_dalicomissioning;
        private Panel panel10;
        private MetroLabel label69;
        private Panel panel12;
        private MetroLabel l_portDescription;
        private MetroLabel label42;
        private Panel p_binaryInputs;
        private MetroButton b_manageBI;
        private MetroLabel metroLabel2;
        private Panel panel5;
        private MetroLabel metroLabel1;
        private MetroLabel metroLabel3;
        public MetroCheckBox cb_powerBus;
        private Panel p_devParams;

        /// <summary>
        /// Builds the designer controls, then stacks the overlay panels so that visibility alone
        /// chooses which one shows. _mComm is still unset at this point; InitializeComms later
        /// supplies the link to the DaliComm object created here.
        /// </summary>
        public frmExternalDALI(int portsCount)
        {
            _portsCount = portsCount;
            InitializeComponent();

            // Fluorescent and emergency panels take the LED panel's place, and device, group and
            // port panels take the empty-state panel's place, so the type and selection handlers
            // only need to toggle Visible.
            p_fluorescent.Location = p_ledModules.Location;
            p_emergLights.Location = p_ledModules.Location;
            p_device.Location = p_devicesEmpty.Location;
            p_group.Location = p_devicesEmpty.Location;
            p_port.Location = p_devicesEmpty.Location;
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
            this.SetCustomTooltips();
            _daliComm = new DaliComm(_mComm, DALIPortType.A);
            JalvirixAnalytics.TrackScreen(Name);
            // The binary inputs panel stays visible unless the OEM setting turns that feature off.
            if (!JalvirixOEM.DALIBinaryInputsEnabled)
            {
                this.p_binaryInputs.Visible = false;
            }
        }

        /// <summary>
        /// Attaches resource text tooltips to the editable controls. Each radio button pair shares
        /// one text: the auto-test pair uses the enabled string and the emergency level pair uses
        /// the yes string.
        /// </summary>
        private void SetCustomTooltips()
        {
            this.tt_externalDALI.SetToolTip(this.b_scanDALI, (string)Resources.tooltip_dl_b_scanDALI);
            this.tt_externalDALI.SetToolTip(this.tb_ecgName, (string)Resources.tooltip_dl_tb_ecgName);
            this.tt_externalDALI.SetToolTip(this.cb_ecgType, (string)Resources.tooltip_dl_cb_ecgType);
            this.tt_externalDALI.SetToolTip(this.tb_ecgPhysMinLvl, (string)Resources.tooltip_dl_tb_ecgPhysMinLvl);
            this.tt_externalDALI.SetToolTip(this.nb_ecgMinLevel, (string)Resources.tooltip_dl_nb_ecgMinLevel);
            this.tt_externalDALI.SetToolTip(this.nb_ecgMaxLevel, (string)Resources.tooltip_dl_nb_ecgMaxLevel);
            this.tt_externalDALI.SetToolTip(this.nb_ecgPowerLevel, (string)Resources.tooltip_dl_nb_ecgPowerLevel);
            this.tt_externalDALI.SetToolTip(this.nb_ecgSysFail, (string)Resources.tooltip_dl_nb_ecgSysFail);
            this.tt_externalDALI.SetToolTip(this.cb_ecgFadeTime, (string)Resources.tooltip_dl_cb_ecgFadeTime);
            this.tt_externalDALI.SetToolTip(this.cb_ecgFadeRate, (string)Resources.tooltip_dl_cb_ecgFadeRate);
            this.tt_externalDALI.SetToolTip(this.b_ecgGroups, (string)Resources.tooltip_dl_b_ecgGroups);
            this.tt_externalDALI.SetToolTip(this.b_ecgScenes, (string)Resources.tooltip_dl_b_ecgScenes);
            this.tt_externalDALI.SetToolTip(this.nb_ecgProlongTime, (string)Resources.tooltip_dl_nb_ecgProlongTime);
            this.tt_externalDALI.SetToolTip(this.nb_ecgTestExecutionTout, (string)Resources.tooltip_dl_nb_ecgTestExecutionTout);
            this.tt_externalDALI.SetToolTip(this.rb_ecgAutoTestEnabled, (string)Resources.tooltip_dl_rb_ecgAutoTestEnabled);
            this.tt_externalDALI.SetToolTip(this.rb_ecgAutoTestDisabled, (string)Resources.tooltip_dl_rb_ecgAutoTestEnabled);
            this.tt_externalDALI.SetToolTip(this.nb_ecgDurationTest, (string)Resources.tooltip_dl_nb_ecgDurationTest);
            this.tt_externalDALI.SetToolTip(this.nb_ecgFunctionTest, (string)Resources.tooltip_dl_nb_ecgFunctionTest);
            this.tt_externalDALI.SetToolTip(this.rb_emgLevelYes, (string)Resources.tooltip_dl_rb_emgLevelYes);
            this.tt_externalDALI.SetToolTip(this.rb_emgLevelNo, (string)Resources.tooltip_dl_rb_emgLevelYes);
            this.tt_externalDALI.SetToolTip(this.tb_ecgMinEmgLvl, (string)Resources.tooltip_dl_tb_ecgMinEmgLvl);
            this.tt_externalDALI.SetToolTip(this.tb_ecgMaxEmgLvl, (string)Resources.tooltip_dl_tb_ecgMaxEmgLvl);
            this.tt_externalDALI.SetToolTip(this.nb_ecgEmergLevel, (string)Resources.tooltip_dl_nb_ecgEmergLevel);
            this.tt_externalDALI.SetToolTip(this.cb_ecgDimmingCurve, (string)Resources.tooltip_dl_cb_ecgDimmingCurve);
            this.tt_externalDALI.SetToolTip(this.nb_ecgFastFadeTRange, (string)Resources.tooltip_dl_nb_ecgFastFadeTRange);
            this.tt_externalDALI.SetToolTip(this.tb_ecgMinFastFadeTime, (string)Resources.tooltip_dl_tb_ecgMinFastFadeTime);
            this.tt_externalDALI.SetToolTip(this.b_addECG, (string)Resources.tooltip_dl_b_addECG);
            this.tt_externalDALI.SetToolTip(this.b_ecgDelete, (string)Resources.tooltip_dl_b_ecgDelete);
            this.tt_externalDALI.SetToolTip(this.nb_ecgToAdd, (string)Resources.tooltip_dl_nb_ecgToAdd);
            this.tt_externalDALI.SetToolTip(this.b_manageGroups, (string)Resources.tooltip_dl_b_manageGroups);
            this.tt_externalDALI.SetToolTip(this.b_manageScenes, (string)Resources.tooltip_dl_b_manageScenes);
            this.tt_externalDALI.SetToolTip(this.cb_updateOnInit, (string)Resources.tooltip_dl_cb_updateOnInit);
        }

        /// <summary>
        /// Stores the link and hands it to the DaliComm instance, then copies the protocol value
        /// saved by InitializeInternalProtocol; if that method has not run yet, the enum's default
        /// value is passed on.
        /// </summary>
        internal void InitializeComms(SelroTor mComm)
        {
            _mComm = mComm;
            _daliComm.InitializeComms(_mComm);
            _daliComm.InternalProtocol = _internalProtocol;
        }

        internal void InitializeInternalProtocol(INTERNAL_PROTOCOLS internalProtocol)
        {
            this._internalProtocol = internalProtocol;
        }

        /// <summary>
        /// Stores license limits. portsCount overwrites the value given to the constructor, so a
        /// later FillECGTreeView uses this count.
        /// </summary>
        internal void InitializeLicense(int maxECGs, int portsCount, int maxPorts)
        {
            this._maxECG = maxECGs;
            this._maxPorts = maxPorts;
            this._portsCount = portsCount;
        }

        /// <summary>
        /// Rebuilds _portList from the given ports. ToList creates new List instances, so ECGs and
        /// groups added or removed later act on these lists and not on the lists the ports held
        /// when passed in.
        /// </summary>
        internal void InitializePortArray(List<DaliPort> ports)
        {
            this._portList = new List<DaliPort>();
            for (int i = 0; i < ports.Count; i++)
            {
                DaliPort item = ports[i];
                item.ecgList = ports[i].ecgList.ToList<DaliECG>();
                item.groupList = ports[i].groupList.ToList<DaliGroup>();
                this._portList.Add(item);
            }
        }

        /// <summary>
        /// Rebuilds the children of each port node from _portList, mirroring each ECG's enabled
        /// flag into the tri-state check. _portList must hold at least one port, and two when
        /// _portsCount is above 1.
        /// </summary>
        internal void FillECGTreeView()
        {
            tv_devices.Nodes[NODE_ECGS_A].Nodes.Clear();
            for (int i = 0; i < _portList[0].ecgList.Count; i++)
            {
                TreeNode node = GetECGsTreeNode(_portList[0].ecgList[i]);
                tv_devices.Nodes[NODE_ECGS_A].Nodes.Add(node);
                // The node's plain Checked value from GetECGsTreeNode is converted into the tree's
                // own tri-state check state.
                if (node.Checked)
                {
                    tv_devices.SetChecked(node, TriStateTreeView.CheckState.Checked);
                }
                else
                {
                    tv_devices.SetChecked(node, TriStateTreeView.CheckState.Unchecked);
                }
            }
            tv_devices.Nodes[NODE_ECGS_A].Text = "DALI Channel " + JalvirixDALI.GetPortTypeString((DALIPortType)_portList[0].channelID);
            // With one port only, a second top node left in the tree is removed, so the tree holds
            // node A alone.
            if (this._portsCount > 1)
            {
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
            else if (tv_devices.Nodes.Count > 1)
            {
                tv_devices.Nodes[NODE_ECGS_B].Remove();
            }
            // Selection is reset to port A and the handler is called directly, so the summary
            // panel reloads for node A even if that node was already selected and no AfterSelect
            // event fires.
            tv_devices.SelectedNodes.Clear();
            tv_devices.SelectedNode = tv_devices.Nodes[NODE_ECGS_A];
            tv_devices.SelectedNodes.Add(tv_devices.Nodes[NODE_ECGS_A]);
            tv_devices_AfterSelect(null, null);
            tv_devices.Focus();
        }

        /// <summary>
        /// Builds the node label as description, " - ", type prefix and, when addr is not -1, the
        /// address in brackets; for example description "Hall" with addr 5 gives "Hall -
        /// &lt;prefix&gt; (5)", while addr -1 omits the brackets. Checked mirrors the ECG's enabled
        /// flag.
        /// </summary>
        private TreeNode GetECGsTreeNode(DaliECG ecg)
        {
            TreeNode treeNode = new TreeNode();
            treeNode.Name = "ECG " + ecg.idx;
            treeNode.Text = ecg.description;
            treeNode.Text += " - " + JalvirixDALI.GetECGTypePrefix(ecg.type);
            if (ecg.addr != -1)
                treeNode.Text += " (" + ecg.addr.ToString() + ")";
            treeNode.Checked = ecg.enabled;

            return treeNode;
        }

        /// <summary>
        /// Builds a group node named "Group " plus its index, labelled with the description and
        /// checked when the group is enabled.
        /// </summary>
        private TreeNode GetGroupsTreeNode(DaliGroup group)
        {
            return new TreeNode()
            {
                Name = "Group " + group.index,
                Text = group.description,
                Checked = group.enabled
            };
        }

        private void tv_devices_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// Disables Delete, then matches the selection against each port's top node by port.index.
        /// A child of a port node loads that ECG with the whole multi-selection and ends the loop;
        /// the port node itself loads the summary. Errors, such as a null selection or a port index
        /// with no matching node, are logged and not rethrown.
        /// </summary>
        private void tv_devices_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                b_ecgDelete.Enabled = false;
                foreach (DaliPort port in _portList)
                {
                    if (tv_devices.SelectedNode.Parent == tv_devices.Nodes[port.index])
                    {
                        TreeNode selectedNode = tv_devices.SelectedNode;
                        LoadECGInformation(selectedNode, tv_devices.SelectedNodes, port.index);
                        break;
                    }
                    else if (tv_devices.SelectedNode == tv_devices.Nodes[port.index])
                    {
                        LoadECGSummary(port.index);
                    }
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteLog("Error Loading ECG params: " + ex.ToString());
            }
        }

        private void tv_devices_AfterCheck(object sender, TreeViewEventArgs e)
        {
            try
            {
                CheckECG(e.Node);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteLog("Error Checking Node: " + ex.ToString());
            }
        }

        /// <summary>
        /// A check counts as a direct click when the cursor lies inside the node's bounds widened
        /// by 50 px on each side. For example, a tree at screen (200,100) and node bounds
        /// (20,40,80,16) give the area (170,140,180,16). A direct click stores the ECG's new
        /// enabled state and raises EnableECG with the flag set to true.
        /// </summary>
        private void CheckECG(TreeNode selectedNode)
        {
            EventHandler<MyEventArgs> enableECG = EnableECG;
            // StopUpdate is raised before any ECG state changes, even when autoCheckNode is set.
            this.StopUpdate(null, new MyEventArgs(new object[0]));

            Point nodeLocation = tv_devices.PointToScreen(new Point(0, 0));
            nodeLocation.X += selectedNode.Bounds.X;
            nodeLocation.Y += selectedNode.Bounds.Y;
            Rectangle nodeArea = new Rectangle(nodeLocation.X, nodeLocation.Y, selectedNode.Bounds.Width, selectedNode.Bounds.Height);
            nodeArea.Inflate(50, 0);

            // Only child nodes count as ECGs: the parent's index selects the port and the node's
            // own index selects the ECG, which relies on FillECGTreeView having added nodes in
            // ecgList order.
            if (nodeArea.Contains(Cursor.Position) && selectedNode.Parent != null && !autoCheckNode)
            {
                int portIndex = selectedNode.Parent.Index;
                int ecgIndex = selectedNode.Index;

                DaliECG tmpECG = _portList[portIndex].ecgList[ecgIndex];
                // Only a fully checked state enables the ECG; unchecked and indeterminate both
                // store false. The changed entry is written back into the list so the list keeps
                // the change.
                tmpECG.enabled = this.tv_devices.GetChecked(selectedNode) == TriStateTreeView.CheckState.Checked;
                _portList[portIndex].ecgList[ecgIndex] = tmpECG;

                enableECG(_portList[portIndex].ecgList[ecgIndex], new MyEventArgs(new object[] { portIndex, ecgIndex, true }));
            }
            else if (selectedNode.Parent != null && !autoCheckNode)
            {
                updateNodeCounter++;
                int portIndex = selectedNode.Parent.Index;
                int ecgIndex = selectedNode.Index;

                DaliECG tmpECG = _portList[portIndex].ecgList[ecgIndex];
                tmpECG.enabled = this.tv_devices.GetChecked(selectedNode) == TriStateTreeView.CheckState.Checked;
                _portList[portIndex].ecgList[ecgIndex] = tmpECG;

                if (updateNodeCounter == selectedNode.Parent.Nodes.Count)
                {
                    enableECG(_portList[portIndex].ecgList[ecgIndex], new MyEventArgs(new object[] { portIndex, ecgIndex, true }));
                }
                else
                {
                    enableECG(_portList[portIndex].ecgList[ecgIndex], new MyEventArgs(new object[] { portIndex, ecgIndex, false }));
                }
            }
            else if (selectedNode.Parent == null && !autoCheckNode && this.tv_devices.GetChecked(selectedNode) != TriStateTreeView.CheckState.Indeterminate)
            {
                updateNodeCounter = 0;
            }
        }

        /// <summary>
        /// Works like CheckECG but for groups: it updates groupList entries indexed by port node
        /// and child position, and raises EnableGroup.
        /// </summary>
        private void CheckGroup(TreeNode selectedNode)
        {
            EventHandler<MyEventArgs> enableGroup = EnableGroup;
            this.StopUpdate(null, new MyEventArgs(new object[0]));

            Point nodeLocation = tv_devices.PointToScreen(new Point(0, 0));
            nodeLocation.X += selectedNode.Bounds.X;
            nodeLocation.Y += selectedNode.Bounds.Y;
            Rectangle nodeArea = new Rectangle(nodeLocation.X, nodeLocation.Y, selectedNode.Bounds.Width, selectedNode.Bounds.Height);
            nodeArea.Inflate(50, 0);

            if (nodeArea.Contains(Cursor.Position) && selectedNode.Parent != null && !autoCheckNode)
            {
                int portIndex = selectedNode.Parent.Index;
                int groupIndex = selectedNode.Index;

                DaliGroup tmpGroup = _portList[portIndex].groupList[groupIndex];
                tmpGroup.enabled = this.tv_devices.GetChecked(selectedNode) == TriStateTreeView.CheckState.Checked;
                _portList[portIndex].groupList[groupIndex] = tmpGroup;

                enableGroup(_portList[portIndex].groupList[groupIndex], new MyEventArgs(new object[] { portIndex, groupIndex, true }));
            }
            else if (selectedNode.Parent != null && !autoCheckNode)
            {
                updateNodeCounter++;
                int portIndex = selectedNode.Parent.Index;
                int groupIndex = selectedNode.Index;

                DaliGroup tmpGroup = _portList[portIndex].groupList[groupIndex];
                tmpGroup.enabled = this.tv_devices.GetChecked(selectedNode) == TriStateTreeView.CheckState.Checked;
                _portList[portIndex].groupList[groupIndex] = tmpGroup;

                // This uses the same counter rule as CheckECG. The true flag goes only when the
                // counter equals the child count.
                if (updateNodeCounter == selectedNode.Parent.Nodes.Count)
                {
                    enableGroup(_portList[portIndex].groupList[groupIndex], new MyEventArgs(new object[] { portIndex, groupIndex, true }));
                }
                else
                {
                    enableGroup(_portList[portIndex].groupList[groupIndex], new MyEventArgs(new object[] { portIndex, groupIndex, false }));
                }
            }
            else if (selectedNode.Parent == null && !autoCheckNode && this.tv_devices.GetChecked(selectedNode) != TriStateTreeView.CheckState.Indeterminate)
            {
                updateNodeCounter = 0;
            }
        }

        /// <summary>
        /// Paints the selected node with the system highlight colors and remembers it when the tree
        /// loses focus, so the selection stays visible while other controls are edited. A null
        /// selection is logged.
        /// </summary>
        private void tv_devices_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                this.tv_devices.SelectedNode.BackColor = System.Drawing.SystemColors.Highlight;
                this.tv_devices.SelectedNode.ForeColor = System.Drawing.Color.White;
                this.previousSelectedNode = this.tv_devices.SelectedNode;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
            }
        }

        /// <summary>
        /// Nodes drawn in GrayText act as disabled: they can be neither expanded nor selected.
        /// </summary>
        private void tv_devices_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (SystemColors.GrayText == e.Node.ForeColor)
                e.Cancel = true;
        }

        private void tv_devices_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (SystemColors.GrayText == e.Node.ForeColor)
                e.Cancel = true;
        }

        private void b_scanDevices_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows the one type-specific panel that matches the selected ECG type. These panels share
        /// one location, set in the constructor. Any other index, including -1 when nothing is
        /// selected, hides all three.
        /// </summary>
        private void cb_ecgType_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch ((DALITypeECG)cb_ecgType.SelectedIndex)
            {
                case DALITypeECG.EMERGENCY:
                    p_emergLights.Visible = true;
                    p_ledModules.Visible = false;
                    p_fluorescent.Visible = false;
                    break;
                case DALITypeECG.FLUORESCENT:
                    p_emergLights.Visible = false;
                    p_ledModules.Visible = false;
                    p_fluorescent.Visible = true;
                    break;
                case DALITypeECG.LED:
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
    }
}
