/*
 * Shows one checkbox per group, ticked when that group's index is in the list passed in, and hands
 * the choice back through that same list. Load builds the boxes in the order of the group list,
 * stacking each below the last, and then hooks change tracking. Save overwrites selectedGroups
 * with the panel positions of the ticked boxes and closes with OK. Cancel or Escape closes with
 * Cancel and leaves the list unchanged, but Escape asks for confirmation first once any input has
 * changed.
 */
using QuameTix.JalvirixUtils;
using QuameTix.Properties;
using MetroFramework;
using MetroFramework.Controls;
using MetroFramework.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuameTix.Protocols.DALI.External
{
    public partial class frmEcgGroups : MetroForm
    {
        #region VARIABLES       
        private bool formModified = false;
        private List<DaliGroup> _groups;        
        /// <summary>
        /// This is the caller's own list, not a copy, so SaveConfiguration changes it in place and
        /// the caller sees the result through its own reference.
        /// </summary>
        public List<Int32> selectedGroups;
        #endregion

        public frmEcgGroups(List<Int32> groupsInECG, List<DaliGroup> groups)
        {
            Owner = Program.GetMainForm(null);
            this._groups = groups;
            this.selectedGroups = groupsInECG;
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }

        private void frmECGGroups_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder();

            foreach (DaliGroup group in _groups)
            {
                if (selectedGroups.Contains(group.index))
                {
                    AddGroupToPanel(group.description, true);
                }
                else
                {
                    AddGroupToPanel(group.description, false);
                }
            }

            QuameTix.JalvirixUtils.CommonUtils.EventsChangedOnForm(this, InputControls_OnChange);

            // Cleared last so that a freshly opened dialog closes on Escape without asking.
            formModified = false;
        }

        private void InputControls_OnChange(object sender, EventArgs e)
        {
            formModified = true;
        }

        private void AddGroupToPanel(string description, bool isChecked)
        {
            var metroCheckBox = new MetroCheckBox();
            metroCheckBox.Text = description;
            metroCheckBox.Checked = isChecked;
            metroCheckBox.Location = GetNextLocation(p_groups);
            // Tab order follows creation order, so the first box gets 0.
            metroCheckBox.TabIndex = p_groups.Controls.Count;

            p_groups.Controls.Add(metroCheckBox);
        }

        /// <summary>
        /// Places a control at x 10, one 23-pixel row below the lowest existing top edge. An empty
        /// panel gives (10, 0), and boxes at 0 and 23 give (10, 46).
        /// </summary>
        private Point GetNextLocation(Panel p_external)
        {
            int x = 10;
            int y = 0;

            foreach (Control c in p_external.Controls)
            {
                if (y < c.Location.Y)
                {
                    y = c.Location.Y;
                }
            }

            if (p_external.Controls.Count == 0)
            { y = y + 0; }
            else
            { y = y + 23; }

            return new Point(x, y);
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            SaveConfiguration();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void SaveConfiguration()
        {
            selectedGroups.Clear();
            // Stores each ticked box's position in the panel, which matches its group's position
            // in the list given to the constructor. Every control in the panel must be a
            // MetroCheckBox, or the cast throws.
            for (int i=0; i< p_groups.Controls.Count; i++)
            {
                if (((MetroCheckBox)p_groups.Controls[i]).Checked)
                {
                    selectedGroups.Add(i);
                }
            }
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        private void frmEcgGroups_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape && e.Modifiers == 0)
            {
                if (formModified)
                {
                    if (MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_closeForm, string.Empty, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                    {
                        b_cancel_Click(null, null);
                    }
                }
                else
                {
                    b_cancel_Click(null, null);
                }
            }
        }
    }
}
