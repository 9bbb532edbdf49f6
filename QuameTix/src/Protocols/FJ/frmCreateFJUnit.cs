/*
 * A dialog that builds one new air unit from the user's unit number, refrigerant ID, type and
 * description. It leaves the result in public fields for whoever opened it. The constructor takes
 * the caller's unit list and a default-unit template, and unitIndex starts at the list count. Save
 * rejects a unit that matches an existing one; otherwise it fills newUnit from the template plus
 * the chosen IDs and closes. Cancel or Escape sets unitIndex to -1 and closes without creating a
 * unit. Choosing outdoor caps the unit number at 3; choosing indoor restores a cap of 64.
 */
using MetroFramework;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuameTix.Protocols.FJ
{
    /// <summary>
    /// Pairs a unit list with the index of one unit in it.
    /// </summary>
    public class UnitModifiedEventArgs : EventArgs
    {
        public List<FjAirUnit> airUnits { get; set; }
        public int unitIndex { get; set; }
    }


    public partial class frmCreateFjUnit : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Stays null unless Save passes the duplicate check.
        /// </summary>
        public FjAirUnit newUnit;
        /// <summary>
        /// Starts as the list count, the index a new unit would take. Cancel sets it to -1, and
        /// Save leaves it unchanged.
        /// </summary>
        public int unitIndex;
        DefaultAirUnit defUnit;
        /// <summary>
        /// The caller's own list; this form only reads it, for the duplicate check and the default
        /// number and description.
        /// </summary>
        List<FjAirUnit> airUnits;

        protected internal IContainer components;
        protected internal Panel p_createUnit;
        NumericBoxEx nb_unitNo;
        NumericBoxEx nb_refrigNo;
        protected internal MetroFramework.Components.MetroToolTip tt_newUnit;
        MetroFramework.Controls.MetroButton b_save;
        MetroFramework.Controls.MetroRadioButton rb_typeOutdoor;
        MetroFramework.Controls.MetroRadioButton rb_typeIndoor;
        MetroFramework.Controls.MetroButton b_cancel;
        MetroFramework.Controls.MetroLabel label17;
        MetroFramework.Controls.MetroLabel l_devID;
        MetroFramework.Controls.MetroLabel label12;
        MetroFramework.Controls.MetroLabel label10;
        private MetroFramework.Controls.MetroTextBox tb_unitDescription;
        private MetroFramework.Controls.MetroLabel label9;
        private MetroFramework.Controls.MetroLabel label11;

        private void frmCreateFJUnit_Load(object sender, EventArgs e)
        {
            // Set tab order programmatically
            TabOrderManager tabOrder = new TabOrderManager(this);
            tabOrder.SetTabOrder();

            // Both defaults come from the current count; e.g. with 4 existing units the box shows
            // 4 and the description "Unit 4".
            nb_unitNo.Value = airUnits.Count;
            tb_unitDescription.Text = "Unit " + airUnits.Count.ToString();
            SetCustomTooltips();
        }

        public frmCreateFjUnit(List<FjAirUnit> _airUnits, DefaultAirUnit _defUnit)
        {
            Owner = Program.GetMainForm(null);
            airUnits = _airUnits;
            unitIndex = airUnits.Count;
            defUnit = _defUnit;
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }
        private void SetCustomTooltips()
        {
            tt_newUnit.SetToolTip(tb_unitDescription, QuameTix.Properties.Resources.tooltip_tb_unitDescription);
            tt_newUnit.SetToolTip(rb_typeIndoor, QuameTix.Properties.Resources.tooltip_rb_typeIndoor);
            tt_newUnit.SetToolTip(rb_typeOutdoor, QuameTix.Properties.Resources.tooltip_rb_typeIndoor);
            tt_newUnit.SetToolTip(nb_refrigNo, QuameTix.Properties.Resources.tooltip_tb_refID);
            tt_newUnit.SetToolTip(nb_unitNo, QuameTix.Properties.Resources.tooltip_tb_unitID);
            tt_newUnit.SetToolTip(b_save, QuameTix.Properties.Resources.tooltip_b_save);
            tt_newUnit.SetToolTip(b_cancel, QuameTix.Properties.Resources.tooltip_b_cancel);
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            // A clash needs all three of unit number, refrigerant ID and indoor flag to match. For
            // example, indoor unit 2 and outdoor unit 2 on refrigerant 1 can both exist.
            if (airUnits.FindIndex(x => x.unitID == nb_unitNo.Value && x.refrigID == nb_refrigNo.Value && x.isIndoor == rb_typeIndoor.Checked) != -1)
            {
                MetroMessageBox.Show(TopLevelControl, QuameTix.Properties.Resources.message_airUnitAlreadyExist, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Generate temp FjAirUnit class
            newUnit = new FjAirUnit();
            newUnit.description = tb_unitDescription.Text;
            newUnit.refrigID = (int)nb_refrigNo.Value;
            newUnit.unitID = (int)nb_unitNo.Value;
            newUnit.isIndoor = rb_typeIndoor.Checked;
            // New units start disabled and are marked manual.
            newUnit.enabled = false;
            // The template's default parameters are loaded first. The refrigerant and unit IDs are
            // then written into the RCG_REFR and RCG_UNIT entries, each call replacing the array.
            newUnit.extraParameters = defUnit.LoadDefaultParams();
            newUnit.extraParameters = defUnit.UpdateParamsArray(newUnit.extraParameters, "RCG_REFR", newUnit.refrigID);
            newUnit.extraParameters = defUnit.UpdateParamsArray(newUnit.extraParameters, "RCG_UNIT", newUnit.unitID);
            newUnit.isManual = true;
            Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            // -1 tells the opener that no unit was created.
            unitIndex = -1;
            Close();
        }

        private void frmCreateFJUnit_KeyDown(object sender, KeyEventArgs e)
        {
            // Exit button tied to ESC key
            if (e.KeyCode == Keys.Escape && e.Modifiers == 0)
                b_cancel_Click(null, null);
        }

        private void rb_typeOutdoor_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_typeOutdoor.Checked)
            {
                // The value is clamped before the maximum is lowered, so it is never left above
                // the new limit. Switching back to indoor raises the limit but keeps the clamped
                // value.
                if (nb_unitNo.Value > 3)
                {
                    nb_unitNo.Value = 3;
                }
                nb_unitNo.Maximum = 3;
            }
            else
            {
                nb_unitNo.Maximum = 64;
            }
        }
    }
}
