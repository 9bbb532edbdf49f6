/*
 * Dialog that builds a new AirUnit from user input and rejects any unit number, refrigerant number
 * and indoor/outdoor combination already in the list. The caller passes the existing list and a
 * DefaultAirUnit, shows the form, then reads the public newUnit and unitIndex after it closes. The
 * form never adds to the list itself. A cancel leaves newUnit null and sets unitIndex to -1.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuameTix
{
    public partial class frmCreateFJUnit : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Assigned only by a successful save, so it stays null after cancel or after a rejected
        /// save followed by cancel.
        /// </summary>
        public AirUnit newUnit;
        /// <summary>
        /// Starts as the count of existing units, the index just past the last one, and becomes -1
        /// on cancel.
        /// </summary>
        public int unitIndex;

        private DefaultAirUnit defUnit;
        private List<AirUnit> airUnits;


        /* Constructor */
        public frmCreateFJUnit(List<AirUnit> _airUnits, DefaultAirUnit _defUnit)
        {
            InitializeComponent();

            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);

            airUnits = _airUnits;
            unitIndex = airUnits.Count;
            defUnit = _defUnit;

            // Defaults come from the current count: with 3 units the number box shows 3 and the
            // description is "Unit 3".
            nb_unitNo.Value = airUnits.Count;
            tb_unitDescription.Text = "Unit " + airUnits.Count.ToString();

            SetCustomTooltips();
            JalvirixAnalytics.TrackScreen(this.Name);
        }

        private void SetCustomTooltips()
        {
            tt_newUnit.SetToolTip(tb_unitDescription, Properties.Resources.tooltip_tb_unitDescription);
            tt_newUnit.SetToolTip(rb_typeIndoor, Properties.Resources.tooltip_rb_typeIndoor);
            tt_newUnit.SetToolTip(rb_typeOutdoor, Properties.Resources.tooltip_rb_typeIndoor);
            tt_newUnit.SetToolTip(nb_refrigNo, Properties.Resources.tooltip_tb_refID);
            tt_newUnit.SetToolTip(nb_unitNo, Properties.Resources.tooltip_tb_unitID);

            tt_newUnit.SetToolTip(b_save, Properties.Resources.tooltip_b_save);
            tt_newUnit.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
        }


        /* Button events */
        private void b_save_Click(object sender, EventArgs e)
        {
            // A unit counts as a duplicate only if all three fields match. The same unit and
            // refrigerant numbers with the opposite type are allowed, and FindIndex returns -1
            // when there is no match.
            int repeatedIndex = airUnits.FindIndex(x => x.unitID == nb_unitNo.Value &&
                                                       x.refrigID == nb_refrigNo.Value &&
                                                       x.isIndoor == rb_typeIndoor.Checked);

            if (repeatedIndex != -1)
            {
                MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_airUnitAlreadyExist, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                newUnit = new AirUnit();
                newUnit.description = tb_unitDescription.Text;
                newUnit.refrigID = (int)nb_refrigNo.Value;
                newUnit.unitID = (int)nb_unitNo.Value;
                newUnit.isIndoor = rb_typeIndoor.Checked;
                newUnit.enabled = true;

                // The array starts from the default parameters. The RCG_REFR and RCG_UNIT entries
                // are then overwritten with the chosen IDs, and each returned array is stored back
                // before the next update.
                newUnit.extraParameters = defUnit.LoadDefaultParams();
                newUnit.extraParameters = defUnit.UpdateParamsArray(newUnit.extraParameters, "RCG_REFR", newUnit.refrigID);
                newUnit.extraParameters = defUnit.UpdateParamsArray(newUnit.extraParameters, "RCG_UNIT", newUnit.unitID);
                newUnit.isManual = true;

                this.Close();
            }
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            // -1 tells the caller the dialog was cancelled.
            unitIndex = -1;
            this.Close();
        }


        /* Other events */
        private void rb_typeOutdoor_CheckedChanged(object sender, EventArgs e)
        {
            // For outdoor units the value is clamped before the maximum is lowered, so 10 becomes
            // 3 and never exceeds the new limit. Switching back to indoor raises the maximum to 64
            // but leaves the value as it is.
            if (rb_typeOutdoor.Checked)
            {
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
