/*
 * Maintains the air units of an external FJ setup: units appear in a tri-state tree with one root
 * node per refrigerant system, and selecting a unit fills a detail panel whose edits are written
 * back to the form's list. The host supplies the unit list, the defaults, the communication object
 * and the license limits through the Initialize methods, and it learns of each change through the
 * form's events. Units are added through a create dialog, deleted after confirmation, or brought
 * in by a discovery dialog that either replaces or merges the list. Add, delete and merge keep a
 * unit's list position, its idx and its tree node Tag equal, and the lookups by Tag depend on
 * that.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;
using SelroTor;
using QuameTix.Properties;
using MetroFramework;
using MetroFramework.Controls;

namespace QuameTix.Protocols.FJ
{
    public class frmExternalFj : Form
    {
        /// <summary>
        /// Prefix of every refrigerant root node's text, trailing space included. The same text is
        /// the lookup key in DrawUnitInTreeView, GetRefrigerantNodeIdx and GetRefNodeIndex, so
        /// changing it changes how units find their group.
        /// </summary>
        private const string REF_NODE_NAME = "Ref. System ";

        /// <summary>
        /// Invariant: each unit's idx equals its position in this list, and unit tree nodes store
        /// that idx in Tag.
        /// </summary>
        private List<FjAirUnit> _airUnits;

        private System.Drawing.Color jalvirixGreen = JalvirixOem.CorporativeColor;

        /// <summary>
        /// Defaults passed on to the create and discovery dialogs, and the source of default extra
        /// parameters in SetAirUnitDefaultParams.
        /// </summary>
        private DefaultAirUnit defAirUnit;
        /// <summary>
        /// Raised from control_Leave, with the edited control as sender.
        /// </summary>
        public event EventHandler UpdateInfo;
        /// <summary>
        /// Raised after a created unit is appended and drawn, with that unit as sender.
        /// </summary>
        public event EventHandler AddUnit;
        /// <summary>
        /// Raised after a deletion, with the removed list index as sender.
        /// </summary>
        public event EventHandler RemoveUnit;
        /// <summary>
        /// Raised from CheckNode with the unit as sender and its idx in the arguments.
        /// </summary>
        public event EventHandler<MyEventArgs> EnableUnit;
        /// <summary>
        /// Raised at the start of every CheckNode, before the unit is looked up.
        /// </summary>
        public event EventHandler<MyEventArgs> StopUpdate;
        /// <summary>
        /// Raised after a description edit is saved, with the edited unit and its index.
        /// </summary>
        public event EventHandler<MyEventArgs> ModifyUnit;
        /// <summary>
        /// Raised after discovery changes the list, with the whole list as sender.
        /// </summary>
        public event EventHandler InitializeUnits;

        /// <summary>
        /// While true, description edits are ignored by tb_unitDescription_Validated.
        /// </summary>
        private bool statusCreating;

        /// <summary>
        /// True only inside DeleteUnit, so that LoadUnitInformation does not read the list while
        /// the tree and the list disagree.
        /// </summary>
        private bool isRemoving;

        /// <summary>
        /// Needed by discovery; while it is null the discover button only reports that no
        /// connection exists.
        /// </summary>
        private V6CommObject _mComm;

        /// <summary>
        /// Indoor and outdoor license limits, passed only to the discovery dialog.
        /// </summary>
        private int maxIU;

        private int maxOU;

        /// <summary>
        /// Set only while discovered units are redrawn; see CheckNode.
        /// </summary>
        public bool autoCheckNode = false;

        /// <summary>
        /// Incremented in CheckNode for a unit node whose click the helper did not report as
        /// proper.
        /// </summary>
        private int updateNodeCounter;

        protected internal Panel panel1;
        protected internal MetroLabel label1;
        protected internal Panel panel2;
        protected internal MetroLabel label2;
        /// <summary>
        /// Root nodes are refrigerant groups; their children are units whose Tag holds the list
        /// index.
        /// </summary>
        public TriStateTreeView tv_airUnits;
        protected internal MetroLabel label5;
        protected internal MetroButton b_addUnit;
        protected internal MetroButton b_discoverUnits;
        protected internal MetroLabel label3;
        private CustomPanel p_airUnit;
        protected internal MetroLabel label17;
        protected internal MetroLabel l_devID;
        protected internal MetroLabel label12;
        protected internal MetroLabel label10;
        public MetroTextBox tb_unitDescription;
        protected internal MetroLabel label9;
        protected internal MetroLabel label11;
        public MetroTextBox tb_refID;
        public MetroTextBox tb_unitID;
        protected internal MetroButton b_applyDelete;
        protected internal MetroLabel l_deleteUnit;
        public MetroRadioButton rb_typeOutdoor;
        public MetroRadioButton rb_typeIndoor;
        protected internal MetroLabel label4;
        public ComboBoxEx cb_tempMode;
        protected internal MetroLabel label6;
        private CustomPanel p_airUnitEmpty;
        protected internal MetroLabel label8;
        protected internal MetroFramework.Components.MetroToolTip tt_external;
        protected internal MetroButton b_unitAdvanced;
        protected internal MetroLabel label7;
        /// <summary>
        /// The designer limits this from 3 to 18 and sets it to 18 at start.
        /// </summary>
        public NumericBoxEx nb_sourceNumber;
        private IContainer components;

        /// <summary>
        /// Only builds the controls; _airUnits stays null until InitializeUnitsArray runs, so the
        /// host must call it before drawing the tree or letting the user act.
        /// </summary>
        public frmExternalFj()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called once from the Load handler.
        /// </summary>
        private void SetCustomTooltips()
        {
            tt_external.SetToolTip(nb_sourceNumber, Resources.tooltip_cb_sourceNumber);
            tt_external.SetToolTip(cb_tempMode, Resources.tooltip_cb_tempMode);
            tt_external.SetToolTip(b_addUnit, Resources.tooltip_b_addUnit);
            tt_external.SetToolTip(b_discoverUnits, Resources.tooltip_b_discoverUnits);
            tt_external.SetToolTip(tb_unitDescription, Resources.tooltip_tb_unitDescription);
            tt_external.SetToolTip(rb_typeIndoor, Resources.tooltip_rb_typeIndoor);
            tt_external.SetToolTip(rb_typeOutdoor, Resources.tooltip_rb_typeIndoor);
            tt_external.SetToolTip(tb_refID, Resources.tooltip_tb_refID);
            tt_external.SetToolTip(tb_unitID, Resources.tooltip_tb_unitID);
            tt_external.SetToolTip(b_applyDelete, Resources.tooltip_b_applyDelete);
        }

        /// <summary>
        /// Each unit is rebuilt with new FjAirUnit(item), so the form's list holds its own
        /// instances rather than the caller's.
        /// </summary>
        internal void InitializeUnitsArray(List<FjAirUnit> _units, DefaultAirUnit _defAirUnit)
        {
            // The list is replaced, not merged, so units from an earlier call are dropped.
            _airUnits = new List<FjAirUnit>();
            foreach (FjAirUnit item in _units)
            {
                _airUnits.Add(new FjAirUnit(item));
            }
            defAirUnit = _defAirUnit;
        }

        /// <summary>
        /// Stored for the discovery dialog, which gets this object when it opens.
        /// </summary>
        internal void InitializeComms(V6CommObject mComm)
        {
            _mComm = mComm;
        }

        internal void InitializeLicense(int _maxIU, int _maxOU)
        {
            maxIU = _maxIU;
            maxOU = _maxOU;
        }

        private void tv_airUnits_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // The tree is owner-drawn, and this hands every node back to default drawing.
            e.DrawDefault = true;
        }

        /// <summary>
        /// Keeps the selected node highlighted after focus leaves the tree.
        /// </summary>
        private void tv_airUnits_Validating(object sender, CancelEventArgs e)
        {
            if (tv_airUnits != null && tv_airUnits.SelectedNode != null)
            {
                tv_airUnits.SelectedNode.BackColor = SystemColors.Highlight;
                tv_airUnits.SelectedNode.ForeColor = System.Drawing.Color.White;
            }
        }

        /// <summary>
        /// Only SelectedNode is read and e is ignored, so DeleteUnit can call this with null to
        /// refresh the panel after a removal.
        /// </summary>
        private void tv_airUnits_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if(tv_airUnits.SelectedNode != null)
            {
                TreeNode selectedNode = tv_airUnits.SelectedNode;
                // A unit node fills the detail panel, and a refrigerant node hides it.
                if (selectedNode.Parent != null)
                {
                    LoadUnitInformation(selectedNode);
                }
                else
                {
                    p_airUnit.Visible = false;
                }
            }
        }

        /// <summary>
        /// AfterCheck also fires when code sets a check state, which is why redraws set
        /// autoCheckNode first.
        /// </summary>
        private void tv_airUnits_AfterCheck(object sender, TreeViewEventArgs e)
        {
            try
            {
                CheckNode(e.Node);
            }
            catch (Exception ex)
            {
                // Any exception thrown by CheckNode is logged here and goes no further than this
                // handler.
                JalvirixLog.WriteError(ex);
            }
        }

        /// <summary>
        /// StopUpdate is raised before anything else. Only unit nodes (those with a parent) raise
        /// EnableUnit, and only while autoCheckNode is false; clicking a refrigerant node resets
        /// updateNodeCounter.
        /// </summary>
        private void CheckNode(TreeNode selectedNode)
        {
            EventHandler<MyEventArgs> enableUnit = EnableUnit;
            StopUpdate(null, new MyEventArgs());
            Boolean wasNodeClikedProperly = CommonUtils.TriStateTreeViewNodeClicked(this.tv_airUnits, selectedNode);
            bool spaceBarPressed = tv_airUnits.SpaceBarPressed;
            // A proper click on a unit node copies the tri-state check into the unit's enabled
            // flag and reports the unit through EnableUnit.
            if (wasNodeClikedProperly && (selectedNode.Parent != null && !autoCheckNode))
            {
                FjAirUnit unitFromTreeNode = GetUnitFromTreeNode(selectedNode);
                unitFromTreeNode.enabled = tv_airUnits.GetChecked(selectedNode) == TriStateTreeView.CheckState.Checked;
                enableUnit(unitFromTreeNode, new MyEventArgs(unitFromTreeNode.idx, true));
            }
            else
            {
                // Other checks on a unit node do the same update and also add one to
                // updateNodeCounter.
                if (selectedNode.Parent != null && !autoCheckNode)
                {
                    updateNodeCounter++;
                    FjAirUnit unitFromTreeNode = GetUnitFromTreeNode(selectedNode);
                    unitFromTreeNode.enabled = (tv_airUnits.GetChecked(selectedNode) == TriStateTreeView.CheckState.Checked);
                    enableUnit(unitFromTreeNode, new MyEventArgs(unitFromTreeNode.idx, true));
                }
                else
                {
                    if (selectedNode.Parent == null && !autoCheckNode)
                    {
                        updateNodeCounter = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Setting e.Cancel keeps focus in the box, so an invalid value must be fixed before the
        /// user can leave. For example "120" parses but fails the range check, and only the range
        /// message appears.
        /// </summary>
        private void tb_refID_Validating(object sender, CancelEventArgs e)
        {
            // Without a selected unit node there is nothing the value belongs to, so nothing is
            // checked.
            if (tv_airUnits.SelectedNode == null || tv_airUnits.SelectedNode.Parent == null) return;
            // When parsing fails, result is 0, which lies inside the range, so only the number
            // message is shown.
            if (!int.TryParse(((MetroTextBox)sender).Text, out var result))
            {
                MetroMessageBox.Show(this.TopLevelControl, Resources.message_validNumber, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
            // Refrigerant system numbers are accepted from 0 to 99.
            if (result < 0 || result > 99)
            {
                MetroMessageBox.Show(this.TopLevelControl, Resources.message_fjRefValidRange, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        private void tb_unitID_Validating(object sender, CancelEventArgs e)
        {
            if (tv_airUnits.SelectedNode == null || tv_airUnits.SelectedNode.Parent == null) return;
            // As with the refrigerant box, text that does not parse leaves result at 0, which
            // passes both range checks.
            if (!int.TryParse(((MetroTextBox)sender).Text, out var result))
            {
                MetroMessageBox.Show(this.TopLevelControl, Resources.message_validNumber, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
            // Indoor unit numbers are accepted from 0 to 63 and outdoor unit numbers from 0 to 3.
            if (rb_typeIndoor.Checked)
            {
                if (result < 0 || result > 63)
                {
                    MetroMessageBox.Show(this.TopLevelControl, Resources.message_fjunitValidRangeIU, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    e.Cancel = true;
                }
            }
            if (rb_typeOutdoor.Checked)
            {
                if (result < 0 || result > 3)
                {
                    MetroMessageBox.Show(this.TopLevelControl, Resources.message_fjunitValidRangeOU, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Validated fires only after validation passed. SaveThisDevice copies every field of the
        /// panel, so refrigerant number, unit number and type are committed here as well as the
        /// description.
        /// </summary>
        private void tb_unitDescription_Validated(object sender, EventArgs e)
        {
            if (statusCreating)
            {
                return;
            }
            // Only unit nodes carry a list index in their Tag; refrigerant nodes are skipped.
            if (this.tv_airUnits.SelectedNode != null && this.tv_airUnits.SelectedNode.Parent != null)
            {
                int unitIndex = (int)this.tv_airUnits.SelectedNode.Tag;
                // Nothing is saved or reported when the description is unchanged.
                if (tb_unitDescription.Text == this._airUnits[unitIndex].description)
                {
                    return;
                }
                int oldRefrigID = this._airUnits[unitIndex].refrigID;
                // The unit is saved before ModifyUnit so the handler receives the edited values.
                this.SaveThisDevice(unitIndex);
                this.ModifyUnit(this._airUnits[unitIndex], new MyEventArgs(unitIndex, true));
                // A new refrigerant number means the unit belongs under a different root, so the
                // whole tree is rebuilt from the list; autoCheckNode stops that redraw from
                // raising EnableUnit for every unit.
                if (oldRefrigID != this._airUnits[unitIndex].refrigID)
                {
                    autoCheckNode = true;
                    DrawUnitsTreeView();
                    autoCheckNode = false;
                    tv_airUnits.ExpandAll();
                    int refNodeIdx = GetRefNodeIndex(this._airUnits[unitIndex].refrigID);
                    // Selecting the moved unit in its new group raises AfterSelect, which refills
                    // the panel.
                    tv_airUnits.SelectedNode = tv_airUnits.Nodes[refNodeIdx].Nodes[GetUnitTreeNodeIdx(refNodeIdx, this._airUnits[unitIndex])];
                }
                else
                {
                    // The group is unchanged, so only the node's text and check state are
                    // refreshed in place.
                    this.UpdateUnitTreeView(unitIndex, this._airUnits[unitIndex].refrigID);
                }
            }
        }

        /// <summary>
        /// Sets the tab order, tooltips and analytics screen once the form loads.
        /// </summary>
        private void frmExternalFJ_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder();
            SetCustomTooltips();
            JalvirixAnalytics.TrackScreen(Name);
            // The unit panel is placed over the empty-state panel, so toggling visibility swaps
            // one for the other in place.
            p_airUnit.Location = p_airUnitEmpty.Location;
        }

        private void b_addUnit_Click(object sender, EventArgs e)
        {
            // The dialog receives the current list and the defaults, and its using block disposes
            // it after ShowDialog returns.
            using (frmCreateFjUnit frmCreateFjUnit = new frmCreateFjUnit(_airUnits, defAirUnit))
            {
                frmCreateFjUnit.ShowDialog();
                // An index of -1 means the dialog produced no unit.
                if (frmCreateFjUnit.unitIndex != -1)
                {
                    FjAirUnit newUnit = frmCreateFjUnit.newUnit;
                    // The new unit's idx is set to the current count, so after Add it equals its
                    // list position.
                    newUnit.idx = _airUnits.Count;

                    _airUnits.Add(newUnit);

                    // The unit is drawn into its group; the selection and the detail panel stay as
                    // they were.
                    DrawUnitInTreeView(newUnit);
                    AddUnit(newUnit, new EventArgs());
                    Convert.ToInt32(l_devID.Text);
                }
            }
        }

        private void b_applyDelete_Click(object sender, EventArgs e)
        {
            DialogResult dialogResult = MetroMessageBox.Show(this, Resources.message_deleteFJAirUnit, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // Anything other than Yes leaves the unit in place.
            if (dialogResult == DialogResult.No || dialogResult == DialogResult.Cancel)
            {
                return;
            }
            // Only unit nodes, which have a parent, can be deleted.
            if (tv_airUnits.SelectedNode != null && tv_airUnits.SelectedNode.Parent != null)
            {
                // Tag holds the list index of the selected unit.
                int unitIndex = (int)tv_airUnits.SelectedNode.Tag;
                DeleteUnit(unitIndex);
            }
        }

        /// <summary>
        /// Overwrites the unit's extraParameters with a new set from defAirUnit.LoadDefaultParams.
        /// </summary>
        private void SetAirUnitDefaultParams(FjAirUnit newAirUnit)
        {
            newAirUnit.extraParameters = defAirUnit.LoadDefaultParams();
        }

        /// <summary>
        /// The tree is updated first because DeleteUnitInTreeView finds the node by the unit's
        /// current idx and refrigID; after RemoveDeviceFromList that list slot holds a different
        /// unit.
        /// </summary>
        private void DeleteUnit(int unitIndex)
        {
            isRemoving = true;
            // The tree goes first because its lookup matches on idx and refrigID, which are only
            // right before the list shifts.
            DeleteUnitInTreeView(_airUnits[unitIndex]);
            RemoveDeviceFromList(_airUnits[unitIndex]);
            isRemoving = false;
            // Refreshes the detail panel from whatever node is selected after the removal.
            tv_airUnits_AfterSelect(tv_airUnits, null);
            RemoveUnit(unitIndex, new EventArgs());
        }

        /// <summary>
        /// Removes the unit at its idx and shifts every later idx down by one, so idx stays equal
        /// to list position. Example: deleting idx 2 from 0..4 turns 3 and 4 into 2 and 3.
        /// </summary>
        private void RemoveDeviceFromList(FjAirUnit unit)
        {
            // RemoveAt uses idx as the position, which holds only while idx matches the list
            // position.
            _airUnits.RemoveAt(unit.idx);
            for (int i = 0; i < _airUnits.Count; i++)
            {
                if (_airUnits[i].idx > unit.idx)
                {
                    FjAirUnit newAirUnit = _airUnits[i];
                    newAirUnit.idx--;
                    _airUnits[i] = newAirUnit;
                }
            }
        }

        /// <summary>
        /// Fills the detail panel from the unit whose index is in the node Tag. l_devID keeps that
        /// index for the advanced dialog. It does nothing while isRemoving is set.
        /// </summary>
        private void LoadUnitInformation(TreeNode selectedNode)
        {
            // The list index comes from Tag, so the panel always shows the entry at that position
            // of _airUnits.
            if (!isRemoving)
            {
                p_airUnit.Visible = true;
                p_airUnitEmpty.Visible = false;
                int unitIndex = (int)selectedNode.Tag;
                tb_unitDescription.Text = _airUnits[unitIndex].description;
                if (_airUnits[unitIndex].isIndoor)
                {
                    rb_typeIndoor.Checked = true;
                }
                else
                {
                    rb_typeOutdoor.Checked = true;
                }
                tb_refID.Text = _airUnits[unitIndex].refrigID.ToString();
                tb_unitID.Text = _airUnits[unitIndex].unitID.ToString();
                l_devID.Text = unitIndex.ToString();
            }
        }

        /// <summary>
        /// Reads every panel field back into the unit at index; the type follows the indoor radio
        /// button, and both numbers are parsed from the text boxes.
        /// </summary>
        private void SaveThisDevice(int index)
        {
            FjAirUnit fjAirUnit = _airUnits[index];
            fjAirUnit.description = tb_unitDescription.Text;
            fjAirUnit.refrigID = Convert.ToInt32(tb_refID.Text);
            fjAirUnit.unitID = Convert.ToInt32(tb_unitID.Text);
            if (rb_typeIndoor.Checked)
            {
                fjAirUnit.isIndoor = true;
            }
            else
            {
                fjAirUnit.isIndoor = false;
            }
            _airUnits[index] = fjAirUnit;
        }

        /// <summary>
        /// Rebuilds the tree in list order, so roots appear in the order each refrigerant number
        /// first occurs: units with refrigID 2, 1, 2 give "Ref. System 2" and then "Ref. System 1".
        /// Each SetChecked during the rebuild raises AfterCheck, so callers set autoCheckNode
        /// around it, and the tree is left collapsed.
        /// </summary>
        internal void DrawUnitsTreeView(int index = -1)
        {
            tv_airUnits.Nodes.Clear();
            for (int i = 0; i < _airUnits.Count; i++)
            {
                DrawUnitInTreeView(_airUnits[i]);
            }
        }

        /// <summary>
        /// Units are grouped under a root node whose text is the prefix plus refrigID; refrigID 5
        /// gives "Ref. System 5". An existing group is reused, so each system appears once.
        /// </summary>
        internal void DrawUnitInTreeView(FjAirUnit newUnit)
        {
            // A root is matched on its text, which is the prefix plus the refrigerant number.
            bool found = false;
            TreeNode treeNode = new TreeNode();
            foreach (TreeNode node in tv_airUnits.Nodes)
            {
                if (node.Text == REF_NODE_NAME + newUnit.refrigID)
                {
                    treeNode = node;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                treeNode = new TreeNode();
                treeNode.Text = REF_NODE_NAME + newUnit.refrigID;
                tv_airUnits.Nodes.Add(treeNode);
            }
            // The unit node carries idx in Tag and enabled in Checked.
            TreeNode unitTreeNode = GetUnitTreeNode(newUnit);
            treeNode.Nodes.Add(unitTreeNode);
            // The tri-state view keeps its own check state, so it is set from the node's Checked
            // value.
            if (unitTreeNode.Checked)
            {
                tv_airUnits.SetChecked(unitTreeNode, TriStateTreeView.CheckState.Checked);
            }
            else
            {
                tv_airUnits.SetChecked(unitTreeNode, TriStateTreeView.CheckState.Unchecked);
            }
        }

        /// <summary>
        /// Tree node Tags mirror list indexes, so every Tag above the removed one is decremented
        /// the same way the list is. A refrigerant node left with no children is removed, so no
        /// group stays empty.
        /// </summary>
        private void DeleteUnitInTreeView(FjAirUnit unit)
        {
            // Both positions are found by text and then by Tag, so idx and refrigID must still
            // describe the node being removed.
            int refrigerantNodeIdx = GetRefrigerantNodeIdx(unit);
            int unitTreeNodeIdx = GetUnitTreeNodeIdx(refrigerantNodeIdx, unit);
            // The removed Tag equals the unit's idx, the value every higher Tag is compared with.
            int removedIndex = (int)tv_airUnits.Nodes[refrigerantNodeIdx].Nodes[unitTreeNodeIdx].Tag;
            tv_airUnits.Nodes[refrigerantNodeIdx].Nodes.RemoveAt(unitTreeNodeIdx);
            if (tv_airUnits.Nodes[refrigerantNodeIdx].Nodes.Count == 0)
            {
                tv_airUnits.Nodes.RemoveAt(refrigerantNodeIdx);
            }
            // Example: Tags 0, 1, 3, 4 left after removing 2 become 0, 1, 2, 3, matching the
            // shifted list.
            foreach (TreeNode node in tv_airUnits.Nodes)
            {
                foreach (TreeNode unitNode in node.Nodes)
                {
                    if ((int)unitNode.Tag > removedIndex)
                    {
                        unitNode.Tag = (int)unitNode.Tag - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the root's position among the top-level nodes, or -1 when no root has that
        /// refrigerant number.
        /// </summary>
        private int GetRefrigerantNodeIdx(FjAirUnit unit)
        {
            foreach (TreeNode node in tv_airUnits.Nodes)
            {
                if (node.Text == REF_NODE_NAME + unit.refrigID)
                {
                    return node.Index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Node text is "IU_" or "OU_" plus the description, with " *" for manual units; an indoor
        /// manual unit "Hall" shows "IU_Hall *". Tag holds idx, and Checked holds the enabled flag.
        /// </summary>
        internal TreeNode GetUnitTreeNode(FjAirUnit unit)
        {
            TreeNode treeNode = new TreeNode();
            if (unit.isIndoor)
            {
                treeNode.Text = "IU_" + unit.description;
            }
            else
            {
                treeNode.Text = "OU_" + unit.description;
            }
            if (unit.isManual)
            {
                treeNode.Text += " *";
            }
            treeNode.Tag = unit.idx;
            treeNode.Checked = unit.enabled;
            return treeNode;
        }

        /// <summary>
        /// refrId is the position of the refrigerant node in the tree, not the refrigerant system
        /// number.
        /// </summary>
        internal int GetUnitTreeNodeIdx(int refrId, FjAirUnit unit)
        {
            // Returns -1 when no child of that root has the unit's idx.
            foreach (TreeNode node in tv_airUnits.Nodes[refrId].Nodes)
            {
                if ((int)node.Tag == unit.idx)
                {
                    return node.Index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns null for a refrigerant node, since its Tag is not an int and its Parent is null,
        /// and also when no unit has that idx.
        /// </summary>
        private FjAirUnit GetUnitFromTreeNode(TreeNode node)
        {
            try
            {
                // A refrigerant root has no int Tag, so this cast sends it to the catch.
                int idunit = (int)node.Tag;
                // The result is thrown away; for a root node Parent is null and this line throws,
                // which also leads to null.
                _ = node.Parent.Text;
                // The unit is found by its idx field, not by list position.
                return _airUnits.Find(x => x.idx == idunit);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// selectedID is used both as the list index and as the node Tag, which relies on idx
        /// matching list position.
        /// </summary>
        private void UpdateUnitTreeView(int selectedID, int refSystem)
        {
            // refSystem is the refrigerant number, turned here into the position of its root.
            int refNodeIndex = GetRefNodeIndex(refSystem);

            foreach (TreeNode node in tv_airUnits.Nodes[refNodeIndex].Nodes)
            {
                if (selectedID == (int)node.Tag)
                {
                    // The text is rebuilt with the same prefixes and manual marker as
                    // GetUnitTreeNode, so an edited node looks like a newly drawn one.
                    if (_airUnits[selectedID].isIndoor)
                    {
                        node.Text = "IU_" + _airUnits[selectedID].description;
                    }
                    else
                    {
                        node.Text = "OU_" + _airUnits[selectedID].description;
                    }
                    if (_airUnits[selectedID].isManual)
                    {
                        node.Text += " *";
                    }
                    // Checked is written only when it disagrees with the unit, because setting it
                    // raises AfterCheck, which runs CheckNode.
                    if ((tv_airUnits.GetChecked(node) == TriStateTreeView.CheckState.Checked) != _airUnits[selectedID].enabled)
                    {
                        node.Checked = _airUnits[selectedID].enabled;
                    }
                }
            }
        }

        private int GetRefNodeIndex(int refSystem)
        {
            foreach (TreeNode node in tv_airUnits.Nodes)
            {
                if (node.Text == REF_NODE_NAME + refSystem)
                {
                    return node.Index;
                }
            }
            return -1;
        }

        private void b_discoverUnits_Click(object sender, EventArgs e)
        {
            // Discovery cannot run without the communication object, so the error is logged and
            // the user is told there is no connection.
            if (_mComm == null)
            {
                JalvirixLog.WriteError(Resources.error_mCommNull);
                MetroMessageBox.Show(this, Resources.state_notConnected, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            List<FjAirUnit> unitList = _airUnits.ToList();
            // The dialog gets the communication object, the defaults and both license limits, and
            // is disposed when the block ends.
            using (frmDiscoverFj frmDiscoverFj = new frmDiscoverFj(_mComm, defAirUnit, maxIU, maxOU))
            {
                frmDiscoverFj.ShowDialog();
                // A null list from the dialog means nothing is applied and the tree stays as it
                // was.
                if (frmDiscoverFj._airUnits != null)
                {
                    // Redrawing calls SetChecked on every node, which raises AfterCheck; while
                    // this flag is set, CheckNode reports no unit through EnableUnit.
                    autoCheckNode = true;
                    switch (frmDiscoverFj.exportMode)
                    {
                        // Mode 0 replaces the whole list with the discovered units.
                        case 0:
                            // The form takes over the dialog's list object directly.
                            _airUnits = frmDiscoverFj._airUnits;
                            InitializeUnits(_airUnits, new EventArgs());
                            DrawUnitsTreeView();
                            break;
                        // Mode 1 merges: a discovered unit with the same refrigID, unitID and
                        // indoor/outdoor type overwrites the existing entry, and any other unit is
                        // appended.
                        case 1:
                            {
                                foreach (FjAirUnit item in frmDiscoverFj._airUnits)
                                {
                                    // Units match when refrigerant number, unit number and indoor
                                    // flag are all equal.
                                    int existingIndex = _airUnits.FindIndex(x => x.refrigID == item.refrigID && x.unitID == item.unitID && x.isIndoor == item.isIndoor);
                                    // With three units, a new match key gets idx 3 and is
                                    // appended, while a unit matching position 1 gets idx 1 and
                                    // replaces that entry, so idx stays equal to position.
                                    item.idx = existingIndex == -1 ? _airUnits.Count : existingIndex;
                                    if (existingIndex == -1)
                                    {
                                        _airUnits.Add(item);
                                    }
                                    else
                                    {
                                        _airUnits[existingIndex] = item;
                                    }
                                }
                                InitializeUnits(_airUnits, new EventArgs());
                                DrawUnitsTreeView();
                                break;
                            }
                        // Any other mode leaves the list and the tree unchanged.
                        default:
                            break;
                    }
                    autoCheckNode = false;
                    // Every refrigerant node is created only when a unit is drawn into it, so a
                    // non-empty list guarantees Nodes[0] has at least one child.
                    if (_airUnits.Count > 0)
                    {
                        p_airUnitEmpty.Visible = false;
                        tv_airUnits.ExpandAll();
                        // Selecting the first unit of the first group raises AfterSelect, which
                        // shows its details.
                        tv_airUnits.SelectedNode = tv_airUnits.Nodes[0].Nodes[0];
                    }
                }
            }
        }

        /// <summary>
        /// Wired to Validated of nb_sourceNumber and cb_tempMode, so each accepted change is
        /// reported to the host window through UpdateInfo.
        /// </summary>
        private void control_Leave(object sender, EventArgs e)
        {
            // The sender is the control that was left, so the host can tell which setting changed.
            UpdateInfo(sender, e);
        }

        private void b_unitAdvanced_Click(object sender, EventArgs e)
        {
            // l_devID holds the list index written by LoadUnitInformation.
            int idx = Convert.ToInt32(this.l_devID.Text);
            // The dialog receives the unit object held in the list at that index.
            using (frmAdvancedUnit frmAdvancedUnit = new frmAdvancedUnit(_airUnits[idx]))
            {
                frmAdvancedUnit.ShowDialog();
            }
        }

        /// <summary>
        /// Disposes the designer's component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and wires their handlers: Validated of nb_sourceNumber and
        /// cb_tempMode goes to control_Leave, Validating goes to the reference and unit number
        /// boxes, Validated to the description box, and the tree gets AfterCheck, DrawNode,
        /// AfterSelect and Validating. Most text, sizes and positions come from the form's resource
        /// file through ApplyResources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExternalFj));
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.b_addUnit = new MetroFramework.Controls.MetroButton();
            this.b_discoverUnits = new MetroFramework.Controls.MetroButton();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.tt_external = new MetroFramework.Components.MetroToolTip();
            this.nb_sourceNumber = new NumericBoxEx();
            this.p_airUnitEmpty = new CustomPanel();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.cb_tempMode = new ComboBoxEx();
            this.p_airUnit = new CustomPanel();
            this.b_unitAdvanced = new MetroFramework.Controls.MetroButton();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.rb_typeOutdoor = new MetroFramework.Controls.MetroRadioButton();
            this.rb_typeIndoor = new MetroFramework.Controls.MetroRadioButton();
            this.b_applyDelete = new MetroFramework.Controls.MetroButton();
            this.l_deleteUnit = new MetroFramework.Controls.MetroLabel();
            this.tb_unitID = new MetroFramework.Controls.MetroTextBox();
            this.label17 = new MetroFramework.Controls.MetroLabel();
            this.l_devID = new MetroFramework.Controls.MetroLabel();
            this.label12 = new MetroFramework.Controls.MetroLabel();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.tb_unitDescription = new MetroFramework.Controls.MetroTextBox();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.tb_refID = new MetroFramework.Controls.MetroTextBox();
            this.tv_airUnits = new TriStateTreeView();
            ((System.ComponentModel.ISupportInitialize)(this.nb_sourceNumber)).BeginInit();
            this.p_airUnitEmpty.SuspendLayout();
            this.p_airUnit.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // b_addUnit
            // 
            this.b_addUnit.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_addUnit.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_addUnit, "b_addUnit");
            this.b_addUnit.Name = "b_addUnit";
            this.b_addUnit.UseSelectable = true;
            this.b_addUnit.Click += new System.EventHandler(this.b_addUnit_Click);
            // 
            // b_discoverUnits
            // 
            this.b_discoverUnits.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_discoverUnits.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_discoverUnits, "b_discoverUnits");
            this.b_discoverUnits.Name = "b_discoverUnits";
            this.b_discoverUnits.UseSelectable = true;
            this.b_discoverUnits.Click += new System.EventHandler(this.b_discoverUnits_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // tt_external
            // 
            this.tt_external.StyleManager = null;
            // 
            // nb_sourceNumber
            // 
            resources.ApplyResources(this.nb_sourceNumber, "nb_sourceNumber");
            this.nb_sourceNumber.Maximum = new decimal(new int[] { 18, 0, 0, 0 });
            this.nb_sourceNumber.Minimum = new decimal(new int[] { 3, 0, 0, 0 });
            this.nb_sourceNumber.Name = "nb_sourceNumber";
            this.nb_sourceNumber.Value = new decimal(new int[] { 18, 0, 0, 0 });
            this.nb_sourceNumber.Validated += new System.EventHandler(this.control_Leave);
            // 
            // p_airUnitEmpty
            // 
            this.p_airUnitEmpty.BorderColor = System.Drawing.Color.Transparent;
            this.p_airUnitEmpty.Controls.Add(this.label8);
            resources.ApplyResources(this.p_airUnitEmpty, "p_airUnitEmpty");
            this.p_airUnitEmpty.Name = "p_airUnitEmpty";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.DarkGray;
            this.label8.Name = "label8";
            // 
            // cb_tempMode
            // 
            this.cb_tempMode.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_tempMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_tempMode, "cb_tempMode");
            this.cb_tempMode.FormattingEnabled = true;
            this.cb_tempMode.Items.AddRange(new object[] {
            resources.GetString("cb_tempMode.Items"),
            resources.GetString("cb_tempMode.Items1")});
            this.cb_tempMode.Name = "cb_tempMode";
            this.cb_tempMode.Validated += new System.EventHandler(this.control_Leave);
            // 
            // p_airUnit
            // 
            this.p_airUnit.BorderColor = System.Drawing.Color.Transparent;
            this.p_airUnit.Controls.Add(this.b_unitAdvanced);
            this.p_airUnit.Controls.Add(this.label7);
            this.p_airUnit.Controls.Add(this.rb_typeOutdoor);
            this.p_airUnit.Controls.Add(this.rb_typeIndoor);
            this.p_airUnit.Controls.Add(this.b_applyDelete);
            this.p_airUnit.Controls.Add(this.l_deleteUnit);
            this.p_airUnit.Controls.Add(this.tb_unitID);
            this.p_airUnit.Controls.Add(this.label17);
            this.p_airUnit.Controls.Add(this.l_devID);
            this.p_airUnit.Controls.Add(this.label12);
            this.p_airUnit.Controls.Add(this.label10);
            this.p_airUnit.Controls.Add(this.tb_unitDescription);
            this.p_airUnit.Controls.Add(this.label9);
            this.p_airUnit.Controls.Add(this.label11);
            this.p_airUnit.Controls.Add(this.tb_refID);
            resources.ApplyResources(this.p_airUnit, "p_airUnit");
            this.p_airUnit.Name = "p_airUnit";
            // 
            // b_unitAdvanced
            // 
            this.b_unitAdvanced.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_unitAdvanced.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_unitAdvanced, "b_unitAdvanced");
            this.b_unitAdvanced.Name = "b_unitAdvanced";
            this.b_unitAdvanced.UseSelectable = true;
            this.b_unitAdvanced.Click += new System.EventHandler(this.b_unitAdvanced_Click);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // rb_typeOutdoor
            // 
            resources.ApplyResources(this.rb_typeOutdoor, "rb_typeOutdoor");
            this.rb_typeOutdoor.ForeColor = System.Drawing.Color.Black;
            this.rb_typeOutdoor.Name = "rb_typeOutdoor";
            this.rb_typeOutdoor.UseSelectable = true;
            // 
            // rb_typeIndoor
            // 
            resources.ApplyResources(this.rb_typeIndoor, "rb_typeIndoor");
            this.rb_typeIndoor.ForeColor = System.Drawing.Color.Black;
            this.rb_typeIndoor.Name = "rb_typeIndoor";
            this.rb_typeIndoor.UseSelectable = true;
            // 
            // b_applyDelete
            // 
            this.b_applyDelete.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_applyDelete.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_applyDelete, "b_applyDelete");
            this.b_applyDelete.Name = "b_applyDelete";
            this.b_applyDelete.UseSelectable = true;
            this.b_applyDelete.Click += new System.EventHandler(this.b_applyDelete_Click);
            // 
            // l_deleteUnit
            // 
            resources.ApplyResources(this.l_deleteUnit, "l_deleteUnit");
            this.l_deleteUnit.ForeColor = System.Drawing.Color.Black;
            this.l_deleteUnit.Name = "l_deleteUnit";
            // 
            // tb_unitID
            // 
            this.tb_unitID.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_unitID.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_unitID.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_unitID.CustomButton.Name = "";
            this.tb_unitID.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_unitID.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_unitID.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_unitID.CustomButton.UseSelectable = true;
            this.tb_unitID.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            resources.ApplyResources(this.tb_unitID, "tb_unitID");
            this.tb_unitID.ForeColor = System.Drawing.Color.DimGray;
            this.tb_unitID.Lines = new string[0];
            this.tb_unitID.MaxLength = 32767;
            this.tb_unitID.Name = "tb_unitID";
            this.tb_unitID.PasswordChar = '\0';
            this.tb_unitID.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_unitID.SelectedText = "";
            this.tb_unitID.SelectionLength = 0;
            this.tb_unitID.SelectionStart = 0;
            this.tb_unitID.ShortcutsEnabled = true;
            this.tb_unitID.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_unitID.UseSelectable = true;
            this.tb_unitID.WaterMarkColor = System.Drawing.Color.FromArgb(109, 109, 109);
            this.tb_unitID.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_unitID.Validating += new System.ComponentModel.CancelEventHandler(this.tb_unitID_Validating);
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.ForeColor = System.Drawing.Color.Black;
            this.label17.Name = "label17";
            // 
            // l_devID
            // 
            resources.ApplyResources(this.l_devID, "l_devID");
            this.l_devID.ForeColor = System.Drawing.Color.Black;
            this.l_devID.Name = "l_devID";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Name = "label12";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Name = "label10";
            // 
            // tb_unitDescription
            // 
            this.tb_unitDescription.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image1")));
            this.tb_unitDescription.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode1")));
            this.tb_unitDescription.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location1")));
            this.tb_unitDescription.CustomButton.Name = "";
            this.tb_unitDescription.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size1")));
            this.tb_unitDescription.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_unitDescription.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex1")));
            this.tb_unitDescription.CustomButton.UseSelectable = true;
            this.tb_unitDescription.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible1")));
            this.tb_unitDescription.ForeColor = System.Drawing.Color.DimGray;
            this.tb_unitDescription.Lines = new string[0];
            resources.ApplyResources(this.tb_unitDescription, "tb_unitDescription");
            this.tb_unitDescription.MaxLength = 32767;
            this.tb_unitDescription.Name = "tb_unitDescription";
            this.tb_unitDescription.PasswordChar = '\0';
            this.tb_unitDescription.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_unitDescription.SelectedText = "";
            this.tb_unitDescription.SelectionLength = 0;
            this.tb_unitDescription.SelectionStart = 0;
            this.tb_unitDescription.ShortcutsEnabled = true;
            this.tb_unitDescription.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_unitDescription.UseSelectable = true;
            this.tb_unitDescription.WaterMarkColor = System.Drawing.Color.FromArgb(109, 109, 109);
            this.tb_unitDescription.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_unitDescription.Validated += new System.EventHandler(this.tb_unitDescription_Validated);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Name = "label11";
            // 
            // tb_refID
            // 
            this.tb_refID.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image2")));
            this.tb_refID.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode2")));
            this.tb_refID.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location2")));
            this.tb_refID.CustomButton.Name = "";
            this.tb_refID.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size2")));
            this.tb_refID.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_refID.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex2")));
            this.tb_refID.CustomButton.UseSelectable = true;
            this.tb_refID.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible2")));
            resources.ApplyResources(this.tb_refID, "tb_refID");
            this.tb_refID.ForeColor = System.Drawing.Color.DimGray;
            this.tb_refID.Lines = new string[0];
            this.tb_refID.MaxLength = 32767;
            this.tb_refID.Name = "tb_refID";
            this.tb_refID.PasswordChar = '\0';
            this.tb_refID.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_refID.SelectedText = "";
            this.tb_refID.SelectionLength = 0;
            this.tb_refID.SelectionStart = 0;
            this.tb_refID.ShortcutsEnabled = true;
            this.tb_refID.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_refID.UseSelectable = true;
            this.tb_refID.WaterMarkColor = System.Drawing.Color.FromArgb(109, 109, 109);
            this.tb_refID.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_refID.Validating += new System.ComponentModel.CancelEventHandler(this.tb_refID_Validating);
            // 
            // tv_airUnits
            // 
            this.tv_airUnits.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tv_airUnits.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            resources.ApplyResources(this.tv_airUnits, "tv_airUnits");
            this.tv_airUnits.ItemHeight = 22;
            this.tv_airUnits.Name = "tv_airUnits";
            this.tv_airUnits.SelectedNodes = ((System.Collections.Generic.List<System.Windows.Forms.TreeNode>)(resources.GetObject("tv_airUnits.SelectedNodes")));
            this.tv_airUnits.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tv_airUnits_AfterCheck);
            this.tv_airUnits.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.tv_airUnits_DrawNode);
            this.tv_airUnits.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_airUnits_AfterSelect);
            this.tv_airUnits.Validating += new System.ComponentModel.CancelEventHandler(this.tv_airUnits_Validating);
            // 
            // frmExternalFj
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.nb_sourceNumber);
            this.Controls.Add(this.p_airUnitEmpty);
            this.Controls.Add(this.cb_tempMode);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.p_airUnit);
            this.Controls.Add(this.b_discoverUnits);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.b_addUnit);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.tv_airUnits);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmExternalFj";
            this.Load += new System.EventHandler(this.frmExternalFJ_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nb_sourceNumber)).EndInit();
            this.p_airUnitEmpty.ResumeLayout(false);
            this.p_airUnitEmpty.PerformLayout();
            this.p_airUnit.ResumeLayout(false);
            this.p_airUnit.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
