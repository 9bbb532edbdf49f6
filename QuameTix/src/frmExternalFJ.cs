/*
 * Lets the user edit a list of air units shown in a tree that groups them under "Ref. System N"
 * nodes. Each unit node's Tag is that unit's index in the shared list, and the index of the unit
 * being edited is kept as text in l_devID. Selecting a unit node copies its fields into the edit
 * panel. When a field is validated, the panel values are written back into the list, one of the
 * events is raised for the owner, and the tree is redrawn or renamed. Adding, deleting and
 * discovery change the list first, notify listeners, then rebuild or renumber the tree so the tags
 * still match list positions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using MetroFramework;
using MetroFramework.Controls;
using QuameTix.Properties;

namespace QuameTix
{
    public partial class frmExternalFJ : Form
    {
        /// <summary>
        /// Shared with the owner by InitializeUnitsArray, so Add and RemoveAt here act on the
        /// owner's list. Discovery in replace mode assigns a new list, which is why it raises
        /// InitializeUnits with the new reference.
        /// </summary>
        private List<AirUnit> airUnits;
        /// <summary>
        /// Passed on to the create and discover dialogs, and its LoadDefaultParams supplies
        /// extraParameters for new units.
        /// </summary>
        private DefaultAirUnit defAirUnit;
        /// <summary>
        /// While true, the Validated handlers and UnitTypeChanged return without saving anything.
        /// </summary>
        private bool statusCreating;
        /// <summary>
        /// Set only during DeleteUnit so that selection changes caused by removing nodes do not
        /// load a unit through tags that are not yet renumbered.
        /// </summary>
        private bool isRemoving = false;
        /// <summary>
        /// Link used by discovery. Discovery refuses to run unless it is set and Connected.
        /// </summary>
        private SelroTor _mComm;
        /// <summary>
        /// Unit limits given by InitializeLicense. They are passed only to the discovery dialog.
        /// </summary>
        private int maxIU = 0;
        private int maxOU = 0;

        /// <summary>
        /// Raised from control_Leave with the source-number or temperature-mode control as sender.
        /// </summary>
        public event EventHandler UpdateInfo;
        /// <summary>
        /// Raised with the newly created unit as sender, after it has been appended to the list.
        /// </summary>
        public event EventHandler AddUnit;
        /// <summary>
        /// Raised with the unit list as sender after a description change.
        /// </summary>
        public event EventHandler UpdateUnits;
        /// <summary>
        /// Raised with the removed list index, boxed as the sender.
        /// </summary>
        public event EventHandler RemoveUnit;
        /// <summary>
        /// Raised after a reference-system or unit ID change. The args carry the list and the
        /// changed index.
        /// </summary>
        public event EventHandler<UnitModifiedEventArgs> ModifyUnit;
        public event EventHandler<UnitModifiedEventArgs> ModifyUnitType;
        /// <summary>
        /// Raised with the current list as sender after discovery has replaced or merged units.
        /// </summary>
        public event EventHandler InitializeUnits;

        System.Drawing.Color jalvirixGreen = JalvirixOEM.CorporativeColor;
        /// <summary>
        /// Node highlighted by tv_airUnits_Validating. The next AfterSelect restores its colors to
        /// the tree defaults.
        /// </summary>
        public TreeNode previousSelectedNode;

        public frmExternalFJ()
        {
            // The edit panel is moved onto the placeholder panel's position so the two overlap,
            // and only their Visible flags decide which one shows.
            InitializeComponent();
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);

            SetCustomTooltips();

            // Reports this screen by the form's Name to analytics.
            JalvirixAnalytics.TrackScreen(Name);

            p_airUnit.Location = p_airUnitEmpty.Location;
        }

        /// <summary>
        /// Sets all the tooltips to this windows form
        /// </summary>
        private void SetCustomTooltips()
        {
            tt_external.SetToolTip(nb_sourceNumber, Properties.Resources.tooltip_cb_sourceNumber);
            tt_external.SetToolTip(cb_tempMode, Properties.Resources.tooltip_cb_tempMode);
            tt_external.SetToolTip(b_addUnit, Properties.Resources.tooltip_b_addUnit);
            tt_external.SetToolTip(b_discoverUnits, Properties.Resources.tooltip_b_discoverUnits);
            tt_external.SetToolTip(tb_unitDescription, Properties.Resources.tooltip_tb_unitDescription);
            tt_external.SetToolTip(rb_typeIndoor, Properties.Resources.tooltip_rb_typeIndoor);
            tt_external.SetToolTip(rb_typeOutdoor, Properties.Resources.tooltip_rb_typeIndoor);
            tt_external.SetToolTip(tb_refID, Properties.Resources.tooltip_tb_refID);
            tt_external.SetToolTip(tb_unitID, Properties.Resources.tooltip_tb_unitID);
            tt_external.SetToolTip(b_applyDelete, Properties.Resources.tooltip_b_applyDelete);
        }

        /// <summary>
        /// Creates a link between the generated units and this class
        /// </summary>
        /// <param name="_airUnits">Array of air units provided</param>
        /// <param name="_defAirUnit">Default Air units configuration</param>
        internal void InitializeUnitsArray(List<AirUnit> _airUnits, DefaultAirUnit _defAirUnit)
        {
            airUnits = _airUnits;
            defAirUnit = _defAirUnit;
        }

        /// <summary>
        /// Creates a link between the commmunication class that is connected to the unit
        /// </summary>
        /// <param name="mComm"></param>
        internal void InitializeComms(SelroTor mComm)
        {
            _mComm = mComm;
        }

        /// <summary>
        /// Stores the indoor and outdoor unit limits that b_discoverUnits_Click forwards to the
        /// discovery dialog.
        /// </summary>
        internal void InitializeLicense(int _maxIU, int _maxOU)
        {
            maxIU = _maxIU;
            maxOU = _maxOU;
        }

        /// <summary>
        /// Set of following events responds to draw the treeview in a more custom way, showing [extern.desc] 
        /// name followed by a checkbox and the respective node number
        /// </summary>
        #region customTreeView
        /// <summary>
        /// Overrides treeview draw nods functions to create custom nodes for tv_airUnits
        /// </summary>
        private void tv_airUnits_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Root nodes are drawn in dim gray while the tree is disabled, and in the tree's
            // ForeColor otherwise.
            System.Drawing.Color actualColor;
            if (tv_airUnits.Enabled) actualColor = tv_airUnits.ForeColor;
            else actualColor = System.Drawing.Color.DimGray;

            // Only group nodes are painted by hand. Unit nodes fall through to default drawing
            // with a status color.
            if (e.Node.Parent == null)
            {
                // The expander box is inset by 20% of the row height on each side. With ItemHeight
                // 22, size is (int)4.4 = 4, so the box is 14 by 14 pixels at left margin plus 4
                // and row top plus 4.
                int size = (int)(0.2 * e.Bounds.Height);

                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(size + tv_airUnits.Margin.Left, size + e.Bounds.Top, e.Bounds.Height - size * 2, e.Bounds.Height - size * 2);
                e.Graphics.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control)), rect);

                e.Graphics.DrawRectangle(System.Drawing.Pens.Silver, rect);

                System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat();
                stringFormat.LineAlignment = System.Drawing.StringAlignment.Center;
                stringFormat.Alignment = System.Drawing.StringAlignment.Center;
                System.Drawing.Rectangle rect2 = rect;
                // The glyph rectangle is raised by one pixel so the "+" or "-" sits centered in
                // the box.
                rect2.Y -= 1;
                e.Graphics.DrawString(e.Node.IsExpanded ? "-" : "+", tv_airUnits.Font, new System.Drawing.SolidBrush(jalvirixGreen), rect2, stringFormat);

                using (System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.Color.Black))
                {
                    p.DashStyle = DashStyle.Dot;
                    // Short dotted connector from 4 to 8 pixels right of the box, at its vertical
                    // middle, so the label starts where the line ends.
                    e.Graphics.DrawLine(p, new System.Drawing.Point(rect.Right + 4, rect.Top + rect.Height / 2), new System.Drawing.Point(rect.Right + 8, rect.Top + rect.Height / 2));
                }

                stringFormat.Alignment = System.Drawing.StringAlignment.Near;
                // The label area starts 8 pixels past the box's right edge and takes the rest of
                // the row width.
                System.Drawing.Rectangle rect3 = new System.Drawing.Rectangle(e.Bounds.Left + rect.Right + 8, e.Bounds.Top, e.Bounds.Width - rect.Right - 8, e.Bounds.Height);
                if (e.Node.IsSelected)
                {
                    // The highlight is only as wide as the measured text, not the full row.
                    System.Drawing.SizeF sizeText = e.Graphics.MeasureString(e.Node.Text, tv_airUnits.Font);
                    e.Graphics.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.SystemColors.Highlight), new System.Drawing.RectangleF(rect3.Left, rect3.Top, sizeText.Width, rect3.Height));
                    e.Graphics.DrawString(e.Node.Text, tv_airUnits.Font, new System.Drawing.SolidBrush(System.Drawing.Color.White), rect3, stringFormat);
                }
                else
                    e.Graphics.DrawString(e.Node.Text, tv_airUnits.Font, new System.Drawing.SolidBrush(actualColor), rect3, stringFormat);
            }
            else
            {
                // GetUnitTreeNode and UpdateUnitTreeView append " *" for manual units, so those
                // show red and the others forest green.
                if (e.Node.Text.Contains("*"))
                    e.Node.ForeColor = System.Drawing.Color.Red;
                else
                    e.Node.ForeColor = System.Drawing.Color.ForestGreen;

                // The rest of the nodes to default value
                e.DrawDefault = true;
            }
        }

        /// <summary>
        /// Highlights the selected node of the treeview and remembers it
        /// </summary>
        private void tv_airUnits_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // SelectedNode is dereferenced directly. With no selection, the exception is caught
            // and logged, and nothing is highlighted.
            try
            {
                tv_airUnits.SelectedNode.BackColor = System.Drawing.SystemColors.Highlight;
                tv_airUnits.SelectedNode.ForeColor = System.Drawing.Color.White;
                // Remembered so AfterSelect can restore this node's colors when the selection
                // moves.
                previousSelectedNode = tv_airUnits.SelectedNode;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
            }
        }

        /// <summary>
        /// When branch or sheet selected on the treeview panel (tv_airUnits), calls LoadUnitInformation with the corresponding 
        /// values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tv_airUnits_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Wired to both AfterSelect and AfterCheck, so ticking a unit's checkbox also reloads
            // the selected unit.
            if (tv_airUnits.SelectedNode != null) {
                TreeNode selectedNode = tv_airUnits.SelectedNode;
                if (previousSelectedNode != null)
                {
                    previousSelectedNode.BackColor = tv_airUnits.BackColor;
                    previousSelectedNode.ForeColor = tv_airUnits.ForeColor;
                }
                // A unit node loads its data into the edit panel. A group node hides the panel
                // instead.
                if (selectedNode.Parent != null)
                {
                    LoadUnitInformation(selectedNode);
                }
                else p_airUnit.Visible = false;
            }
        }

        #endregion

        /// <summary>
        /// Validates validaters
        /// </summary>
        private void tb_refID_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // When parsing fails, ret is 0, so only the invalid-number message shows and the range
            // check passes. Cancelling keeps focus in the box and stops Validated from running.
            bool validNumber = int.TryParse(((MetroTextBox)sender).Text, out int ret);
            if (!validNumber)
            {
                MetroMessageBox.Show(TopLevelControl, QuameTix.Properties.Resources.message_validNumber, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
            // Reference system numbers must be 0 to 99 inclusive.
            if (ret < 0 || ret > 99)
            {
                MetroMessageBox.Show(TopLevelControl, QuameTix.Properties.Resources.message_fjRefValidRange, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        private void tb_unitID_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Same parsing rule as tb_refID_Validating. The allowed range depends on the unit type
            // currently selected in the radio buttons.
            bool validNumber = int.TryParse(((MetroTextBox)sender).Text, out int ret);
            if (!validNumber)
            {
                MetroMessageBox.Show(TopLevelControl, QuameTix.Properties.Resources.message_validNumber, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
            if (rb_typeIndoor.Checked)
            {
                // Indoor unit IDs range from 0 to 63.
                if (ret < 0 || ret > 63)
                {
                    MetroMessageBox.Show(TopLevelControl, QuameTix.Properties.Resources.message_fjunitValidRangeIU, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    e.Cancel = true;
                }
            }
            if (rb_typeOutdoor.Checked)
            {
                // Outdoor unit IDs range from 0 to 3.
                if (ret < 0 || ret > 3)
                {
                    MetroMessageBox.Show(TopLevelControl, QuameTix.Properties.Resources.message_fjunitValidRangeOU, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Runs only after tb_refID_Validating accepted the text, which is why Convert.ToInt32 is
        /// not guarded here.
        /// </summary>
        private void tb_refID_Validated(object sender, EventArgs e)
        {
            // Only a unit node (one with a parent) maps to a list entry, so group selections are
            // ignored.
            if (!statusCreating && tv_airUnits.SelectedNode != null && tv_airUnits.SelectedNode.Parent != null)
            {
                // l_devID holds the list index written by the last LoadUnitInformation.
                int selectedID = Convert.ToInt32(l_devID.Text);

                // Save data onto axc structure linked to the unit
                int refSystem = Convert.ToInt32(tb_refID.Text);

                // An unchanged value returns early, so leaving the box without editing raises no
                // event and keeps the tree as it is.
                if (refSystem == airUnits[selectedID].refrigID) return;

                // SaveThisDevice copies every panel field, not only the reference system.
                SaveThisDevice(selectedID);

                UnitModifiedEventArgs ev = new UnitModifiedEventArgs();
                ev.airUnits = airUnits;
                ev.unitIndex = selectedID;
                ModifyUnit.Invoke(this, ev);

                // A full rebuild is needed because a new reference system moves the unit under a
                // different group node. Passing the index reselects it.
                DrawUnitsTreeView(selectedID);
            }
        }

        /// <summary>
        /// Saves unit description to axc structure
        /// </summary>
        private void tb_unitDescription_Validated(object sender, EventArgs e)
        {
            // Same guards as tb_refID_Validated.
            if (!statusCreating && tv_airUnits.SelectedNode != null && tv_airUnits.SelectedNode.Parent != null)
            {

                int selectedID = Convert.ToInt32(l_devID.Text);
                // Save data onto axc structure linked to the unit
                string description = tb_unitDescription.Text;

                if (description == airUnits[selectedID].description) return;

                SaveThisDevice(selectedID);
                // Called directly with the list as sender, not through Invoke.
                UpdateUnits(airUnits, e);

                // Only the node text changes, so the node is renamed in place under its current
                // group instead of rebuilding the tree.
                UpdateUnitTreeView(selectedID, airUnits[selectedID].refrigID);
            }
        }

        /// <summary>
        /// Saves unitID to axc structure
        /// </summary>
        private void tb_unitID_Validated(object sender, EventArgs e)
        {
            if (!statusCreating && tv_airUnits.SelectedNode != null && tv_airUnits.SelectedNode.Parent != null)
            {
                int selectedID = Convert.ToInt32(l_devID.Text);

                // Save data onto axc structure linked to the unit
                int unitID = Convert.ToInt32(tb_unitID.Text);

                // Skips saving and the ModifyUnit event when the ID matches the stored one.
                if (unitID == airUnits[selectedID].unitID) return;

                SaveThisDevice(selectedID);

                UnitModifiedEventArgs ev = new UnitModifiedEventArgs();
                ev.airUnits = airUnits;
                ev.unitIndex = selectedID;
                ModifyUnit.Invoke(this, ev);

                // Rebuilt like the reference-system case, reselecting the same index.
                DrawUnitsTreeView(selectedID);
            }
        }

        /// <summary>
        /// Saves if the device is indoor or not
        /// </summary>
        private void UnitTypeChanged(object sender, EventArgs e)
        {
            // True only while the mouse pointer is over one of the two radio buttons. Programmatic
            // Checked changes from LoadUnitInformation, made while the pointer is elsewhere,
            // therefore do not save.
            bool validRadButton = rb_typeIndoor.ClientRectangle.Contains(rb_typeIndoor.PointToClient(Cursor.Position)) || rb_typeOutdoor.ClientRectangle.Contains(rb_typeOutdoor.PointToClient(Cursor.Position));
            if (!statusCreating && tv_airUnits.SelectedNode != null && tv_airUnits.SelectedNode.Parent != null && validRadButton)
            {

                int selectedID = Convert.ToInt32(l_devID.Text);

                // Both radio buttons raise CheckedChanged on one click. The first call saves the
                // new type, and the second then finds Checked equal to isIndoor and returns, so
                // ModifyUnitType is raised once.
                if (rb_typeIndoor.Checked == airUnits[selectedID].isIndoor) return;

                SaveThisDevice(selectedID);

                UnitModifiedEventArgs ev = new UnitModifiedEventArgs();
                ev.airUnits = airUnits;
                ev.unitIndex = selectedID;
                ModifyUnitType.Invoke(this, ev);

                // The prefix switches between IU_ and OU_ in place. The group stays the same
                // because refrigID is unchanged.
                UpdateUnitTreeView(selectedID, airUnits[selectedID].refrigID);
            }
        }

        private void frmExternalFJ_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens frmCreateFJUnit to add a new unit to the list
        /// </summary>
        private void b_addUnit_Click(object sender, EventArgs e)
        {
            // The dialog receives the current list and defaults. unitIndex stays -1 when no unit
            // was created.
            using (frmCreateFJUnit frmCreateFJU = new frmCreateFJUnit(airUnits, defAirUnit))
            {
                frmCreateFJU.ShowDialog();
                if (frmCreateFJU.unitIndex != -1)
                {

                    // Appended last, so its index is airUnits.Count - 1.
                    airUnits.Add(frmCreateFJU.newUnit);
                    AddUnit.Invoke(frmCreateFJU.newUnit, new EventArgs());

                    // Redraws and reselects the unit that was being edited before the dialog, not
                    // the new one.
                    int selectedID = Convert.ToInt32(l_devID.Text);
                    DrawUnitsTreeView(selectedID);
                }
            }
        }

        /// <summary>
        /// Event to delete selected units from axc structure and form
        /// </summary>
        private void b_applyDelete_Click(object sender, EventArgs e)
        {
            // Ask to confirm removing the corresponding device
            DialogResult answer = MetroMessageBox.Show(this, QuameTix.Properties.Resources.message_deleteFJAirUnit, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // With YesNo buttons, anything but Yes stops here.
            if (answer == DialogResult.No || answer == DialogResult.Cancel) return;

            // Group nodes cannot be deleted. Only a selected unit node leads to DeleteUnit.
            if (tv_airUnits.SelectedNode != null && tv_airUnits.SelectedNode.Parent != null)
            {
                int selectedID = Convert.ToInt32(l_devID.Text);
                DeleteUnit(selectedID);
            }
        }

        /// <summary>
        /// Sets to the newly created airUnit ALL default parameters
        /// </summary>
        /// <param name="newAirUnit">Generated airUnit</param>
        private void SetAirUnitDefaultParams(AirUnit newAirUnit)
        {
            // Replaces the unit's extraParameters with a fresh set from the defaults object.
            newAirUnit.extraParameters = defAirUnit.LoadDefaultParams();
        }

        /// <summary>
        /// Deletes unit selected in the metrotreeview and empties all the fields
        /// </summary>
        /// <param name="selectedID">Node index to clear</param>
        private void DeleteUnit(int selectedID)
        {
            // The list entry goes first, and listeners get the same index through RemoveUnit.
            airUnits.RemoveAt(selectedID);
            RemoveUnit.Invoke(Convert.ToInt32(l_devID.Text), new EventArgs());
            // Removing the selected node moves the selection and fires AfterSelect. This flag
            // makes LoadUnitInformation ignore it while tags still hold old indices.
            isRemoving = true;

            // The group node is captured before its child is removed, so it can be dropped when it
            // becomes empty.
            TreeNode extNode = tv_airUnits.SelectedNode.Parent;
            tv_airUnits.Nodes.Remove(tv_airUnits.SelectedNode);

            if (extNode != null)
            {//numero de nodes
                if (extNode.Nodes.Count == 0)
                {
                    tv_airUnits.Nodes.Remove(extNode);
                }
            }

            // Tags above the removed index are shifted down to keep matching list positions. For
            // example, removing index 2 of five units turns tags 3 and 4 into 2 and 3.
            foreach (TreeNode refNode in tv_airUnits.Nodes)
            {
                foreach (TreeNode unit in refNode.Nodes)
                {
                    if ((int)unit.Tag > selectedID) unit.Tag = (int)unit.Tag - 1;
                }
            }
            // With no units left, the empty placeholder replaces the edit panel.
            if (airUnits.Count < 1)
            {
                p_airUnit.Visible = false;
                p_airUnitEmpty.Visible = true;
            }
            // Cleared before reselecting, so the following LoadUnitInformation call takes effect.
            isRemoving = false;

            // Load another unit (if existing) on the textboxes
            if (airUnits.Count > 0)
            {
                //Indeed load the previous one
                if (selectedID > 0) selectedID--;
                // Selects the unit just before the deleted one, or index 0 when the first was
                // deleted. It then highlights that unit and loads its fields.
                foreach (TreeNode refNode in tv_airUnits.Nodes)
                {
                    foreach (TreeNode unit in refNode.Nodes)
                    {
                        // A null Tag is skipped before unboxing.
                        if (unit.Tag != null && (int)unit.Tag == selectedID)
                        {
                            tv_airUnits.SelectedNode = unit;
                            tv_airUnits_Validating("", new System.ComponentModel.CancelEventArgs());
                            LoadUnitInformation(unit);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads all the information for a given node (treeview)
        /// </summary>
        private void LoadUnitInformation(TreeNode selectedNode)
        {
            // Does nothing during deletion, see isRemoving.
            if (!isRemoving)
            {
                p_airUnit.Visible = true;
                p_airUnitEmpty.Visible = false;

                // The tag is the index into airUnits assigned by DrawUnitsTreeView and kept
                // current by DeleteUnit.
                int curTag = (int)selectedNode.Tag;

                tb_unitDescription.Text = airUnits[curTag].description;
                if (airUnits[curTag].isIndoor) rb_typeIndoor.Checked = true;
                else rb_typeOutdoor.Checked = true;
                tb_refID.Text = airUnits[curTag].refrigID.ToString();
                tb_unitID.Text = airUnits[curTag].unitID.ToString();

                // Stored last, and read later by every handler that needs the current index.
                l_devID.Text = curTag.ToString();
            }
        }

        /// <summary>
        /// Reads all four panel fields into the entry at index and writes it back to that list
        /// slot. It relies on tb_refID and tb_unitID holding integers, as their Validating handlers
        /// and LoadUnitInformation ensure.
        /// </summary>
        private void SaveThisDevice(int index)
        {
            AirUnit newAirUnit = airUnits[index];

            newAirUnit.description = tb_unitDescription.Text;
            newAirUnit.refrigID = Convert.ToInt32(tb_refID.Text);
            newAirUnit.unitID = Convert.ToInt32(tb_unitID.Text);
            if (rb_typeIndoor.Checked) newAirUnit.isIndoor = true;
            else newAirUnit.isIndoor = false;

            airUnits[index] = newAirUnit;
        }

        /// <summary>
        /// Rebuilds the whole tree from the list. With the default -1, no node is selected
        /// afterwards.
        /// </summary>
        internal void DrawUnitsTreeView (int index = -1)
        {
            tv_airUnits.Nodes.Clear();

            // Groups appear in the order their reference systems first occur. For example,
            // refrigIDs [2, 0, 2] give "Ref. System 2" with tags 0 and 2, then "Ref. System 0"
            // with tag 1.
            for (int i = 0; i < airUnits.Count; i++)
            {
                bool refrigerantExists = false;
                TreeNode refNode = new TreeNode();

                foreach (TreeNode node in tv_airUnits.Nodes)
                {
                    // Groups are matched by their visible text, so this format must stay the same
                    // as the one built below and in GetRefNodeIndex.
                    if (node.Text == "Ref. System " + airUnits[i].refrigID.ToString())
                    {
                        refNode = node;
                        refrigerantExists = true;
                        break;
                    }
                }

                if (!refrigerantExists)
                {
                    refNode = new TreeNode();
                    refNode.Text = "Ref. System " + airUnits[i].refrigID;

                    tv_airUnits.Nodes.Add(refNode);
                }

                TreeNode newAirUnitNode = GetUnitTreeNode(airUnits[i]);
                // The tag is the list position, which the handlers use as the unit's index.
                newAirUnitNode.Tag = i;
                refNode.Nodes.Add(newAirUnitNode);

                if (i == index)
                {
                    tv_airUnits.SelectedNode = newAirUnitNode;
                    // Highlights the reselected node the same way as when the tree loses focus.
                    tv_airUnits_Validating(this, new CancelEventArgs());
                }
            }
        }

        /// <summary>
        /// Node text is IU_ or OU_ plus the description, with " *" for manual units. The checkbox
        /// mirrors enabled. UpdateUnitTreeView repeats these rules for existing nodes.
        /// </summary>
        internal TreeNode GetUnitTreeNode(AirUnit unit)
        {
            TreeNode newAirUnitNode = new TreeNode();
            
            if (unit.isIndoor) newAirUnitNode.Text = "IU_" + unit.description;
            else newAirUnitNode.Text = "OU_" + unit.description;
            if (unit.isManual) newAirUnitNode.Text += " *";
            newAirUnitNode.Checked = unit.enabled;
            return newAirUnitNode;
        }

        /// <summary>
        /// Get index in axc structure and information of the selected unit on the treeview panel
        /// </summary>
        private AirUnit GetUnitFromTreeNode(TreeNode node)
        {
            // Matches by node Name and by a parent Name of the form "Refrigerant N", and returns
            // the first unit with the same description and system. When nothing matches it returns
            // the first list entry.
            string unitName = node.Name;
            string refrigerant = node.Parent.Name;

            foreach (AirUnit unit in airUnits)
            {
                if (unit.description == unitName && refrigerant == "Refrigerant " + unit.refrigID) return unit;
            }
            return airUnits[0];
        }

        /// <summary>
        /// Updates the name in the info panel of the corresponding unit
        /// </summary>
        private void UpdateUnitTreeView(int selectedID, int refSystem)
        {
            // Finds the group for refSystem, then updates the child whose tag equals selectedID.
            int refNodeIndex = GetRefNodeIndex(refSystem);
            foreach (TreeNode unitNode in tv_airUnits.Nodes[refNodeIndex].Nodes)
            {
                if (selectedID == (int)unitNode.Tag)
                {
                    if (airUnits[selectedID].isIndoor)
                    {
                        unitNode.Text = "IU_" + airUnits[selectedID].description;
                    }
                    else
                    {
                        unitNode.Text = "OU_" + airUnits[selectedID].description;
                    }
                    if (airUnits[selectedID].isManual) unitNode.Text += " *";
                    unitNode.Checked = airUnits[selectedID].enabled;
                }
            }
        }

        /// <summary>
        /// Gets the index of a 'Ref. System x' node on the treeview panel, where x = refSystem
        /// </summary>
        /// <param name="refSystem">Number for the ref. system</param>
        /// <returns></returns>
        private int GetRefNodeIndex(int refSystem)
        {
            // Groups are matched by their exact "Ref. System N" text. It returns -1 when no group
            // has that number.
            foreach (TreeNode refNode in tv_airUnits.Nodes)
            {
                if (refNode.Text == "Ref. System " + refSystem) return refNode.Index;
            }
            return -1;
        }

        private void b_discoverUnits_Click(object sender, EventArgs e)
        {
            //New unit discovery
            if (_mComm == null || !_mComm.Connected)
            {
                MetroMessageBox.Show(this, "Not connected!", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The discovery dialog gets the connection, the defaults and the license limits. A
            // null _airUnits afterwards means nothing to import.
            using (frmDiscoverFJ frmDF = new frmDiscoverFJ(_mComm, defAirUnit, maxIU, maxOU))
            {
                frmDF.ShowDialog();

                if (frmDF._airUnits != null)
                {
                    switch (frmDF.exportMode)
                    {
                        // Mode 0 replaces the whole list with the discovered one.
                        case 0:
                            airUnits = frmDF._airUnits;
                            InitializeUnits.Invoke(airUnits, new EventArgs());
                            DrawUnitsTreeView();
                            break;
                        case 1:
                            // Mode 1 merges, keyed by reference system, unit ID and indoor flag.
                            // For example, a discovered indoor unit 5 on system 1 overwrites an
                            // existing indoor 5 on system 1, and is appended otherwise.
                            foreach (AirUnit unit in frmDF._airUnits)
                            {
                                int index = airUnits.FindIndex(x => x.refrigID == unit.refrigID && x.unitID == unit.unitID && x.isIndoor == unit.isIndoor);
                                if (index == -1) airUnits.Add(unit);
                                else airUnits[index] = unit;
                            }
                            InitializeUnits.Invoke(airUnits, new EventArgs());
                            DrawUnitsTreeView();
                            break;
                    }

                    // Selecting the first unit of the first group fires AfterSelect, which shows
                    // and fills the edit panel.
                    if (airUnits.Count > 0)
                    {
                        p_airUnitEmpty.Visible = false;

                        tv_airUnits.ExpandAll();
                        tv_airUnits.SelectedNode = tv_airUnits.Nodes[0].Nodes[0];
                    }
                }
            }
        }

        /// <summary>
        /// Wired to the Validated events of nb_sourceNumber and cb_tempMode, and forwards them to
        /// UpdateInfo unchanged.
        /// </summary>
        private void control_Leave(object sender, EventArgs e)
        {
            // Save extra information in axc structure (selectors) if data fields are fulfilled and there's a selected device
            UpdateInfo.Invoke(sender, e);
        }

        private void b_unitAdvanced_Click(object sender, EventArgs e)
        {
            // Opens the advanced dialog on the list entry at the index shown in l_devID.
            int selectedID = Convert.ToInt32(l_devID.Text);
            using (frmAdvancedUnit advancedUnit = new frmAdvancedUnit(airUnits[selectedID]))
            {
                advancedUnit.ShowDialog();
            }
        }
    }
}
