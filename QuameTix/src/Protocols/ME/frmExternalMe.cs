/*
 * Edits a list of centralized controllers and their groups, shown in tv_g50 as a two-level
 * tri-state tree. Root nodes are controllers and their children are groups, and each node's Index
 * is used directly as the position in _controllers and in that controller's groups list. The host
 * must call InitializeComms, InitializeLicense and InitializeUnitsArray before the user works with
 * the tree. Selecting a node fills either the controller panel or the group panel. Validated
 * handlers read the panel back through SaveThisController or SaveThisGroup, which report whether
 * anything changed, and only then raise events such as ModifyController, ModifyControllerNoUpdate
 * or ModifyGroupUpdate for the host. autoCheckNode stops AfterCheck from treating tree rebuilds
 * made in code as user edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;
using QuameTix.Properties;
using SelroTor;
using MetroFramework;
using MetroFramework.Controls;
using MetroFramework.Forms;
using System.Text.RegularExpressions;

namespace QuameTix.Protocols.ME
{
    public partial class frmExternalMe : Form
    {
        #region FIELD DEFINITIONS

        /** PRIVATE FIELDS **/
        
        // Communication Control
        private List<MeController> _controllers; // Devices array
        /// <summary>
        /// Communication object handed to the discovery dialog; it is null until InitializeComms
        /// runs, and scanning then shows a not-connected warning instead.
        /// </summary>
        private V6CommObject _mComm;

        /// <summary>
        /// Licence limits stored by InitializeLicense; the group limit is passed to the discovery
        /// dialog when groups are scanned.
        /// </summary>
        private int _maxGroups;
        private int _maxControllers;

        // Clicking Control
        public bool autoCheckNode = false;
        /// <summary>
        /// Counts group check changes that come from neither a click nor the space bar;
        /// tv_g50_AfterCheck explains how it is used and reset.
        /// </summary>
        private int updateNodeCounter = 0;
        /// <summary>
        /// Node that was selected when the tree last lost focus, recorded by tv_g50_Validating.
        /// </summary>
        public TreeNode previousSelectedNode = null;
        // Color
        private Color jalvirixGreen = JalvirixOem.CorporativeColor;

        /// <summary>
        /// Decides whether the URC panel may be shown. It is read on load and on every group load
        /// or group type change, and is changed through SetURCVisible.
        /// </summary>
        public bool enabled_URC = true;

        #endregion FIELD DEFINITIONS

        #region INITIALIZERS

        /// <summary>
        /// Only builds the controls; the controller list, comm object and limits stay unset until
        /// the host calls the Initialize methods.
        /// </summary>
        public frmExternalMe()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Tooltip texts come from resources, one for each editable control and the scan button.
        /// </summary>
        private void SetCustomTooltips()
        {
            tt_me.SetToolTip(tb_ip, Resources.tooltip_me_tb_ip);
            tt_me.SetToolTip(tb_gp50Description, Resources.tooltip_me_tb_gp50Description);
            tt_me.SetToolTip(cb_g50Type, Resources.tooltip_me_cb_g50Type);
            tt_me.SetToolTip(cb_g50Model, Resources.tooltip_me_cb_g50Model);
            tt_me.SetToolTip(cb_g50Compatibility, Resources.tooltip_me_cb_g50Compatibility);
            tt_me.SetToolTip(cb_g50Setpoint, Resources.tooltip_me_cb_g50Setpoint);
            tt_me.SetToolTip(cb_g50URC, Resources.tooltip_me_cb_g50URC);
            tt_me.SetToolTip(b_scanGroups, Resources.tooltip_me_b_scanGroups);
            tt_me.SetToolTip(tb_groupDescription, Resources.tooltip_me_tb_groupDescription);
            tt_me.SetToolTip(cb_groupType, Resources.tooltip_me_cb_groupType);
            tt_me.SetToolTip(cb_groupFanSpeed, Resources.tooltip_me_cb_groupFanSpeed);
            tt_me.SetToolTip(nb_pollPeriod, Resources.tooltip_me_nb_pollPeriod);
            tt_me.SetToolTip(nb_ansTout, Resources.tooltip_me_nb_ansTout);
            tt_me.SetToolTip(nb_conTout, Resources.tooltip_me_nb_conTout);
        }

        #endregion INITIALIZERS

        #region EXTERNAL METHODS

        //Used to initialize the communications object from the main form
        internal void InitializeComms(V6CommObject mComm)
        {
            // Stored as given; b_scanGroups_Click checks it for null before opening the discovery
            // dialog.
            _mComm = mComm;
        }

        internal void InitializeLicense(int maxControllers, int maxGroups)
        {
            _maxControllers = maxControllers;
            _maxGroups = maxGroups;
        }

        //Initalize the devices array from the main form
        internal void InitializeUnitsArray(List<MeController> g50Controllers)
        {
            // The list is kept by reference, so every save made by this form changes the same list
            // the caller holds.
            _controllers = g50Controllers;
          

        }

        #endregion EXTERNAL METHODS

        #region INTERNAL METHODS

        #region EVENTS
        private void frmExternalME_Load(object sender, EventArgs e)
        {
            // Tab order is rebuilt from the control layout before the form is used.
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();

            SetCustomTooltips();

            JalvirixAnalytics.TrackScreen(Name);

            // Applies the URC flag set before loading; later changes go through SetURCVisible.
            p_urc.Visible = this.enabled_URC;
        }

        private void tv_g50_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // The tree is set to OwnerDrawAll, but every node is still drawn by the system here.
            e.DrawDefault = true;
        }

        /// <summary>
        /// Chooses which editing panel to show from the current selection. Any exception, for
        /// example from indexing an unset controller list, is logged rather than thrown.
        /// </summary>
        private void tv_g50_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                // With several nodes selected there is no single item to edit, so both panels are
                // hidden.
                if (tv_g50.SelectedNodes.Count > 1)
                {
                    this.p_controller.Visible = false;
                    this.p_group.Visible = false;
                }
                else
                {
                    TreeNode selectedNode = tv_g50.SelectedNode;
                    // A node with no parent is a controller; any other node is a group under its
                    // parent controller.
                    if (selectedNode.Parent == null)
                    {
                        LoadControllerInformation(selectedNode);
                    }
                    else
                    {
                        LoadGroupInformation(selectedNode);
                    }
                }

               
            }
            catch (Exception ex)
            {

                JalvirixLog.WriteError(ex);
            }

        }

        /// <summary>
        /// Keeps each group's enabled flag in step with its check state and reports it through
        /// EnableGroup, with the controller as sender and {controller index, group index, flag} as
        /// arguments.
        /// </summary>
        private void tv_g50_AfterCheck(object sender, TreeViewEventArgs e)
        {
            EventHandler enableHandler = EnableGroup;
            // StopUpdate is raised on every check change, including those made while autoCheckNode
            // suppresses the rest of the handler.
            StopUpdate(null, new MyEventArgs(new object[0]));
            // These two flags decide whether the change is reported at once with true or goes
            // through the counter below.
            bool isCheckBoxClicked = CommonUtils.TriStateTreeViewNodeClicked(tv_g50, e.Node);
            bool isSpaceKeyPressed = tv_g50.SpaceBarPressed;

            if (autoCheckNode == false)
            {
                //Check if the checking node is Controller
                if (e.Node.Parent == null)
                {
                    // A controller node has no group entry to update, so after the counter rule it
                    // stops here.
                    if (tv_g50.GetChecked(e.Node) != TriStateTreeView.CheckState.Indeterminate)
                        updateNodeCounter = 0;
                    return;
                }

                // Parent index and node index map straight to list positions; this relies on the
                // tree order that RefreshTreeView builds from the list.
                int c = e.Node.Parent.Index;
                int g = e.Node.Index;
                MeGroup aux = _controllers[c].groups[g];
                // Only a fully Checked node enables the group; Unchecked and Indeterminate both
                // store false. The entry is read, changed and then stored back at the same
                // position.
                aux.enabled = (tv_g50.GetChecked(e.Node) == TriStateTreeView.CheckState.Checked);
                _controllers[c].groups[g] = aux;
                if (isCheckBoxClicked&&e.Node.Parent!=null)
                {
                    // A click on the box reports the change immediately with true.
                    enableHandler(_controllers[c],new MyEventArgs(new object[] { c, g, true}));
                }

                else if (isSpaceKeyPressed&&e.Node.Parent!=null)
                {
                    // Toggling with the space bar is reported the same way as a click.
                    enableHandler(_controllers[c], new MyEventArgs(new object[] { c, g, true }));
                }
                else
                {
                    if (e.Node.Parent != null)
                    {
                        updateNodeCounter++;
                        // Checks that come neither from a click nor from the space bar are
                        // counted, and only the count equal to the sibling count sends true; with
                        // 4 groups, the fourth counted check sends true and the others send false.
                        // The counter resets when a controller node's check changes, except when
                        // it turns indeterminate in the middle of a cascade.
                        if (updateNodeCounter == e.Node.Parent.Nodes.Count)
                        {
                            enableHandler(_controllers[c], new MyEventArgs(new object[] { c, g, true }));
                        }
                        else
                        {
                            enableHandler(_controllers[c], new MyEventArgs(new object[] { c, g, false }));
                        }
                    }
                }
            }
        }

        private void tv_g50_Validating(object sender, CancelEventArgs e)
        {
            // Nothing to mark when the tree has no selection.
            if (tv_g50 == null || tv_g50.SelectedNode == null) return;

            try
            {
                // Keeps the selected node painted in highlight colours after focus leaves the
                // tree, so the edited item stays visible.
                tv_g50.SelectedNode.BackColor = SystemColors.Highlight;
                tv_g50.SelectedNode.ForeColor = Color.White;
                previousSelectedNode = tv_g50.SelectedNode;
            }
            catch (Exception ex)
            {

                JalvirixLog.WriteError(ex);
            }
        }

        private void tv_g50_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // A node drawn in GrayText is treated as disabled: expanding it is cancelled.
            if (SystemColors.GrayText == e.Node.ForeColor)
                e.Cancel = true;
        }

        private void tv_g50_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // The same GrayText rule blocks selecting a disabled node.
            if (SystemColors.GrayText == e.Node.ForeColor)
                e.Cancel = true;
        }

        /// <summary>
        /// Shows the controller panel and copies the controller's stored fields into its controls.
        /// </summary>
        private void LoadControllerInformation(TreeNode selectedNode)
        {

            p_group.Visible = false;
            p_groupNotAllowed.Visible = false;
            p_controller.Visible = true;
            int controller = selectedNode.Index;
           
            tb_gp50Description.Text = _controllers[controller].description;

            // Combo indices mirror the stored values: type is used as an index directly, while
            // model and compatibility are enum values cast to int, so the enum order must match
            // the combo item order.
            cb_g50Type.SelectedIndex = _controllers[controller].type;
            // Setting the model fires cb_g50Model_SelectedIndexChanged, which forces a
            // compatibility value; compatibility is therefore set afterwards so the stored value
            // wins.
            cb_g50Model.SelectedIndex = (int) _controllers[controller].model;
            cb_g50Compatibility.SelectedIndex = (int) _controllers[controller].compatibility;

            // Port 80 is shown as the bare IP, and other ports are appended; port 8080 shows as
            // the IP followed by ":8080", which SaveThisController splits back.
            if (_controllers[controller].port == 80)
            {
                tb_ip.Text = _controllers[controller].IP;
            }
            else
            {
                tb_ip.Text = _controllers[controller].IP + ":" + _controllers[controller].port;
            }
        }

        private void LoadGroupInformation(TreeNode selectedNode)
        {
          
            // Both panels share one position on screen, so the group panel is moved onto the
            // controller panel's spot.
            p_group.Location = p_controller.Location;
            p_group.Visible = true;
            p_controller.Visible = false;

            int controller = selectedNode.Parent.Index;
            int group = selectedNode.Index;

            // System component groups get no unit options or URC; a notice panel is shown instead.
            if (_controllers[controller].groups[group].type == MEGroupType.SYS_COMPONENT)
            {
                p_unitOptions.Visible = false;
                p_urc.Visible = false;
                p_groupNotAllowed.Visible = true;
            }
            else
            {
                p_unitOptions.Visible = true;
                p_urc.Visible = this.enabled_URC;
                p_groupNotAllowed.Visible = false;
            }

            tb_groupDescription.Text = _controllers[controller].groups[group].description;
            // Setting the type fires cb_groupType_SelectedIndexChanged, which applies the same
            // visibility and fan-speed rules again.
            cb_groupType.SelectedIndex = (int)_controllers[controller].groups[group].type;

            MEGroupType groupType = _controllers[controller].groups[group].type;
            // BU, WH and CEH groups get the first fan-speed item and a locked combo; the stored
            // fan speed is then written to the combo's Text below.
            if (groupType == MEGroupType.BU || groupType == MEGroupType.WH || groupType == MEGroupType.CEH)
            { 
                cb_groupFanSpeed.SelectedIndex = 0;
                cb_groupFanSpeed.Enabled = false;
            }
            else
            {
                cb_groupFanSpeed.Enabled = true;
            }

            cb_groupFanSpeed.Text = _controllers[controller].groups[group].fanSpeed.ToString();

            // LC02 controllers lock both the dual setpoint and URC combos; SaveThisController
            // clears the matching flags for that model.
            if ((int)_controllers[controller].model == (int)ControllerModel.LC02)
            {
                cb_g50Setpoint.Enabled = false;
                cb_g50URC.Enabled = false;
            }
            else
            {
                cb_g50Setpoint.Enabled = true;
                cb_g50URC.Enabled = true;
            }

            // Old-model compatibility locks only the setpoint combo, matching the dual setpoint
            // clearing in SaveThisController.
            if (_controllers[controller].compatibility == CompatibilityMode.OLD_MODEL)
            {
                cb_g50Setpoint.Enabled = false;
            }


            // Booleans map to combo positions: false selects the first item and true the second.
            cb_g50Setpoint.SelectedIndex = Convert.ToInt32(_controllers[controller].groups[group].dualSetPoint);
            cb_g50URC.SelectedIndex = Convert.ToInt32(_controllers[controller].groups[group].urc);
        }

        /// <summary>
        /// Saves a changed group description and also renames the tree node, since the label
        /// includes the description.
        /// </summary>
        private void tb_groupDescription_Validated(object sender, EventArgs e)
        {
            // Only group nodes (those with a parent) carry this field.
            if (tv_g50.SelectedNode != null && tv_g50.SelectedNode.Parent != null)
            {
                int controller = tv_g50.SelectedNode.Parent.Index;
                int group = tv_g50.SelectedNode.Index;

                // An unchanged text leaves the list alone and raises no event.
                if (tb_groupDescription.Text == _controllers[controller].groups[group].description) return;

                if (SaveThisGroup(controller, group))
                {
                    // Raised with the saved group as sender and {controller index, group index} as
                    // arguments.
                    ModifyGroupUpdate(_controllers[controller].groups[group], new MyEventArgs(new object[] { controller, group }));
                    UpdateDeviceTreeView(controller, group);
                }
            }
        }

        /// <summary>
        /// Same save pattern for fan speed; the text is compared with the stored number's string
        /// form, so for example "2" matches a stored 2.
        /// </summary>
        private void cb_groupFanSpeed_Validated(object sender, EventArgs e)
        {
            if (tv_g50.SelectedNode != null && tv_g50.SelectedNode.Parent != null)
            {
                int controller = tv_g50.SelectedNode.Parent.Index;
                int group = tv_g50.SelectedNode.Index;


                if (cb_groupFanSpeed.Text == _controllers[controller].groups[group].fanSpeed.ToString()) return;

                if (SaveThisGroup(controller, group))
                {
                    ModifyGroupUpdate(_controllers[controller].groups[group], new MyEventArgs(new object[] { controller, group }));
                }
            }
        }

        /// <summary>
        /// Same save pattern for dual setpoint, comparing the combo position with the stored flag
        /// as 0 or 1.
        /// </summary>
        private void cb_g50Setpoint_Validated(object sender, EventArgs e)
        {
            if (tv_g50.SelectedNode != null && tv_g50.SelectedNode.Parent != null)
            {
                int controller = tv_g50.SelectedNode.Parent.Index;
                int group = tv_g50.SelectedNode.Index;

                if (cb_g50Setpoint.SelectedIndex == Convert.ToInt32(_controllers[controller].groups[group].dualSetPoint)) return;

                if (SaveThisGroup(controller, group))
                {
                    ModifyGroupUpdate(_controllers[controller].groups[group], new MyEventArgs(new object[] { controller, group }));
                }
            }
        }

        /// <summary>
        /// Same save pattern for the URC flag.
        /// </summary>
        private void cb_g50URC_Validated(object sender, EventArgs e)
        {
            if (tv_g50.SelectedNode != null && tv_g50.SelectedNode.Parent != null)
            {
                int controller = tv_g50.SelectedNode.Parent.Index;
                int group = tv_g50.SelectedNode.Index;

                if (cb_g50URC.SelectedIndex == Convert.ToInt32(_controllers[controller].groups[group].urc)) return;

                if (SaveThisGroup(controller, group))
                {
                    ModifyGroupUpdate(_controllers[controller].groups[group], new MyEventArgs(new object[] { controller, group }));
                }
            }
        }

        /// <summary>
        /// Same save pattern for group type, comparing the combo position with the enum value.
        /// </summary>
        private void cb_groupType_Validated(object sender, EventArgs e)
        {
            if (tv_g50.SelectedNode != null && tv_g50.SelectedNode.Parent != null)
            {
                int controller = tv_g50.SelectedNode.Parent.Index;
                int group = tv_g50.SelectedNode.Index;

                if (cb_groupType.SelectedIndex == (int)_controllers[controller].groups[group].type) return;

                if (SaveThisGroup(controller, group))
                {
                    ModifyGroupUpdate(_controllers[controller].groups[group], new MyEventArgs(new object[] { controller, group }));
                }
            }
        }

        #endregion EVENTS

        #region TASKS

        /// <summary>
        /// Rewrites one node's label from the list; -1 as the group index means the controller node
        /// itself.
        /// </summary>
        private void UpdateDeviceTreeView(int selectedController, int selectedGroup)
        {
            // Guards AfterCheck while the tree is changed in code.
            autoCheckNode = true;
            if (selectedGroup != -1)
            {
                MeGroup genericGroup = (_controllers[selectedController].groups[selectedGroup]);
                // Labels number groups from one; idx 2 with description "Hall" gives "G3 - Hall",
                // and an empty description gives "G3".
                if (genericGroup.description != "")
                    tv_g50.Nodes[selectedController].Nodes[selectedGroup].Text = "G" + (genericGroup.idx + 1) + " - " + genericGroup.description;
                else
                    tv_g50.Nodes[selectedController].Nodes[selectedGroup].Text = "G" + (genericGroup.idx + 1);
            }
            else
            {
                tv_g50.Nodes[selectedController].Text = "Centralized controller " + (selectedController + 1).ToString();
            }
            autoCheckNode = false;
        }


        /// <summary>
        /// Clears and rebuilds the whole tree from _controllers, with AfterCheck suppressed during
        /// the rebuild.
        /// </summary>
        private void RefreshTreeView()
        {
            autoCheckNode = true;
            tv_g50.Nodes.Clear();

            foreach (MeController unit in _controllers)
            {
                    tv_g50.Nodes.Add("Centralized controller " + (unit.index + 1));

                    foreach (MeGroup group in unit.groups)
                    {
                        TreeNode newGalicNode = GetGroupTreeNode(group);

                        // Finds the parent by unit.index, so each controller's index must equal
                        // its position in the list for groups to land under the right node.
                        tv_g50.Nodes[unit.index].Nodes.Add(newGalicNode);

                        // The plain Checked flag set from the group's enabled value is turned into
                        // the matching tri-state check.
                        if (newGalicNode.Checked)
                        {
                            tv_g50.SetChecked(newGalicNode, TriStateTreeView.CheckState.Checked);
                        }
                        else
                        {
                            tv_g50.SetChecked(newGalicNode, TriStateTreeView.CheckState.Unchecked);
                        }

                    }
                
            }

            autoCheckNode = false;
        }

        /// <summary>
        /// Builds an unattached node whose Name and Text are both the group label and whose check
        /// mirrors the enabled flag.
        /// </summary>
        private TreeNode GetGroupTreeNode(MeGroup group)
        {
            TreeNode newGroup = new TreeNode();

            if (group.description != "")
            {
                newGroup.Name = "G" + (group.idx + 1) + " - " + group.description;
                newGroup.Text = "G" + (group.idx + 1) + " - " + group.description;
            }
            else
            {
                newGroup.Name = "G" + (group.idx + 1);
                newGroup.Text = "G" + (group.idx + 1);
            }

            newGroup.Checked = group.enabled;

            return newGroup;
        }

        /// <summary>
        /// Reads the controller panel into the entry at this position and returns true only if the
        /// compared fields changed, storing the result in that case.
        /// </summary>
        private bool SaveThisController(int selectedController)
        {
            MeController controller = _controllers[selectedController];
            controller.description = tb_gp50Description.Text;
            controller.type = cb_g50Type.SelectedIndex;
            controller.model = (ControllerModel)cb_g50Model.SelectedIndex;
            controller.compatibility = (CompatibilityMode)cb_g50Compatibility.SelectedIndex;

            // LC02 groups cannot use URC or dual setpoint, so both flags are cleared in every
            // group.
            if (controller.model == ControllerModel.LC02)
            {
                for (int g = 0; g < controller.groups.Count; g++)
                {
                    MeGroup group = controller.groups[g];
                    group.urc = false;
                    group.dualSetPoint = false;
                    controller.groups[g] = group;
                }
            }

            // Old-model compatibility clears only the dual setpoint flag in every group.
            if (controller.compatibility == CompatibilityMode.OLD_MODEL)
            {
                for (int g = 0; g < controller.groups.Count; g++)
                {
                    MeGroup group = controller.groups[g];
                    group.dualSetPoint = false;
                    controller.groups[g] = group;
                }
            }

            controller.compatibility = (CompatibilityMode)cb_g50Compatibility.SelectedIndex;

            // Text splitting into exactly two parts is IP plus port: "host:8080" gives IP "host"
            // and port 8080; text with no colon or with several colons is stored whole with port
            // 80.
            if (tb_ip.Text.Split(':').Length != 2) //check if IP has a single ":" before the port
            {
                controller.IP = tb_ip.Text;
                controller.port = 80;
            }
            else
            {
                controller.IP = tb_ip.Text.Split(':')[0];
                controller.port = Convert.ToInt32(tb_ip.Text.Split(':')[1]);
            }

            // The comparison covers only the scalar fields listed in CheckControllerEqual, not the
            // groups.
            if (CheckControllerEqual(controller, _controllers[selectedController])) return false;

            _controllers[selectedController] = controller;

            return true;
        }

        /// <summary>
        /// True only when all ten listed fields match.
        /// </summary>
        private bool CheckControllerEqual(MeController controllerA, MeController controllerB)
        {
            if (controllerA.enabled == controllerB.enabled
                && controllerA.index == controllerB.index
                && controllerA.description == controllerB.description
                && controllerA.IP == controllerB.IP
                && controllerA.type == controllerB.type
                && controllerA.model == controllerB.model
                && controllerA.compatibility == controllerB.compatibility
                && controllerA.setPoint05Support == controllerB.setPoint05Support
                && controllerA.port == controllerB.port
                && controllerA.idxCommErr == controllerB.idxCommErr)
                return true;

            return false;
        }

        /// <summary>
        /// Reads the group panel into the group at this position and returns true only if a
        /// compared field changed.
        /// </summary>
        private bool SaveThisGroup(int selectedController, int selectedGroup)
        {
            MeGroup group = _controllers[selectedController].groups[selectedGroup];
            group.description = tb_groupDescription.Text;
            // Convert.ToInt32 throws if the combo text is not a number.
            group.fanSpeed = Convert.ToInt32(cb_groupFanSpeed.Text);
            group.type = (MEGroupType)cb_groupType.SelectedIndex;
            // Combo position 0 gives false and any other position gives true.
            group.dualSetPoint = Convert.ToBoolean(cb_g50Setpoint.SelectedIndex);
            group.urc = Convert.ToBoolean(cb_g50URC.SelectedIndex);

            if (CheckGroupEqual(group, _controllers[selectedController].groups[selectedGroup])) return false;

            _controllers[selectedController].groups[selectedGroup] = group;
            return true;
        }

        /// <summary>
        /// True only when all nine listed fields match.
        /// </summary>
        private bool CheckGroupEqual(MeGroup groupA, MeGroup groupB)
        {
            if (groupA.idx == groupB.idx
                && groupA.description == groupB.description
                && groupA.enabled == groupB.enabled
                && groupA.g50Iindex == groupB.g50Iindex
                && groupA.mnetAddr == groupB.mnetAddr
                && groupA.type == groupB.type
                && groupA.fanSpeed == groupB.fanSpeed
                && groupA.dualSetPoint == groupB.dualSetPoint
                && groupA.urc == groupB.urc)
                return true;

            return false;
        }

        #endregion TASKS

        #region BUTTON ACTIONS
        /// <summary>
        /// Opens the discovery dialog for the selected controller and, if the user saves, replaces
        /// that controller and reports it.
        /// </summary>
        private void b_scanGroups_Click(object sender, EventArgs e)
        {
            if (_mComm == null)
            {
                JalvirixLog.WriteError(Resources.error_mCommNull, 0);
                MetroMessageBox.Show(this, Resources.state_notConnected, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The scan button sits in the controller panel, so the selected node is taken to be a
            // controller.
            int idx = tv_g50.SelectedNode.Index;
            MeController controller = _controllers[idx];

            using (frmDiscoverMe discoverForm = new frmDiscoverMe(_mComm, controller, _maxGroups, true))
            {
                discoverForm.ShowDialog();

                if (discoverForm.saveChanges)
                {
                    _controllers[idx] = discoverForm.newController;

                    // Discovery can change the group list, so the whole tree is rebuilt.
                    RefreshTreeView();

                    // The rebuild cleared the selection; reselecting fires AfterSelect and reloads
                    // the controller panel.
                    tv_g50.SelectedNode = tv_g50.Nodes[idx];

                    // Raised with the updated controller as sender and {controller index} as
                    // arguments.
                    ModifyController(_controllers[idx], new MyEventArgs(new object[] { idx }));
                }
            }
        }

        #endregion BUTTON ACTIONS

        #region TEXTBOX ACTIONS
        /// <summary>
        /// Only checks the address while a controller node is selected. Plain IP text passes if no
        /// number in it has leading zeros; otherwise text of the form IP:number passes. Anything
        /// else shows a message, and cancelling keeps focus in the box and skips its Validated
        /// handler.
        /// </summary>
        private void tb_tcpIP_Validating(object sender, CancelEventArgs e)
        {
            if (tv_g50.SelectedNode == null || tv_g50.SelectedNode.Parent != null) return;
            IPAddress ip;
            int auxInt;
            MetroTextBox currentBox = (MetroTextBox) sender;

            if (!IPAddress.TryParse(currentBox.Text, out ip) || HasPaddingZeros(currentBox.Text))
            {
                // In the IP:port form, the IP part is parsed but not checked for leading zeros,
                // and the port only has to parse as an int.
                if (currentBox.Text.Contains(':') &&
                    IPAddress.TryParse(currentBox.Text.Split(':')[0], out ip) &&
                    int.TryParse(currentBox.Text.Split(':')[1], out auxInt))
                {
                    return;
                }

                MetroMessageBox.Show(this.TopLevelControl, Resources.message_ipNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// True if the text starts with 0 or any run of digits longer than one starts with 0; runs
        /// such as 10 and 0 pass, but 02 fails, and a lone "0" fails through the first check.
        /// </summary>
        private bool HasPaddingZeros(string text)
        {
            if (text.StartsWith("0")) return true;

            for (var match = Regex.Match(text, @"\d+"); match.Success; match = match.NextMatch())
            {
                if (match.Value.StartsWith("0") && match.Value.Length != 1)
                    return true;
            }

            return false;
        }

        #endregion TEXTBOX ACTIONS

        #region COMBO BOX ACTIONS

        /// <summary>
        /// Model and compatibility changes save the controller and raise ModifyController if
        /// anything changed.
        /// </summary>
        private void ControllerParam_Validated(object sender, EventArgs e)
        {
            if (tv_g50.SelectedNode != null && tv_g50.SelectedNode.Parent == null)
            {
                int selectedController = tv_g50.SelectedNode.Index;
                if (SaveThisController(selectedController))
                {
                    ModifyController(_controllers[selectedController], new MyEventArgs(new object[] { selectedController }));
                }
            }
        }
        #endregion COMBO BOX ACTIONS

        #region Other methods


        /// <summary>
        /// Description, type and IP changes save the controller the same way but raise
        /// ModifyControllerNoUpdate instead.
        /// </summary>
        private void NoUpdate_Validated(object sender, EventArgs e)
        {
            if (tv_g50.SelectedNode != null && tv_g50.SelectedNode.Parent == null)
            {
                int selectedController = tv_g50.SelectedNode.Index;
                if (SaveThisController(selectedController))
                {
                    ModifyControllerNoUpdate(_controllers[selectedController], new MyEventArgs(new object[] { selectedController }));
                }
            }
        }

        #endregion Other methods
        #endregion INTERNAL METHODS

        /// <summary>
        /// The three numeric boxes forward their Validated sender and arguments unchanged to
        /// UpdateInfo.
        /// </summary>
        private void control_leave(object sender, EventArgs e)
        {
            UpdateInfo(sender, e);
        }

       
        /// <summary>
        /// Model index 0 forces compatibility to the second item and locks it; any other model
        /// resets compatibility to the first item and unlocks it.
        /// </summary>
        private void cb_g50Model_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cb_g50Model.SelectedIndex == 0)
            {
                cb_g50Compatibility.SelectedIndex = 1;
                cb_g50Compatibility.Enabled = false;
            }
            else
            {
                cb_g50Compatibility.SelectedIndex = 0;
                cb_g50Compatibility.Enabled = true;
            }
        }

        /// <summary>
        /// Applies the group-type visibility and fan-speed rules as soon as the user picks a type,
        /// before anything is saved.
        /// </summary>
        private void cb_groupType_SelectedIndexChanged(object sender, EventArgs e)
        {
            MEGroupType type = (MEGroupType)cb_groupType.SelectedIndex;

            if (type == MEGroupType.SYS_COMPONENT)
            {
                p_unitOptions.Visible = false;
                p_urc.Visible = false;
                p_groupNotAllowed.Visible = true;
            }
            else
            {
                p_unitOptions.Visible = true;
                p_urc.Visible = this.enabled_URC;
                p_groupNotAllowed.Visible = false;
            }

            if (type == MEGroupType.BU || type == MEGroupType.WH || type == MEGroupType.CEH)
            {
                cb_groupFanSpeed.SelectedIndex = 0;
                cb_groupFanSpeed.Enabled = false;
            }
            else
            {
                cb_groupFanSpeed.Enabled = true;
            }
        }

        /// <summary>
        /// Stores the flag for later group loads and applies it at once; unlike a group load, this
        /// does not check for system component groups.
        /// </summary>
        internal void SetURCVisible(bool visible)
        {
            this.enabled_URC = visible;
            this.p_urc.Visible = visible;
        }

       
    }

}
