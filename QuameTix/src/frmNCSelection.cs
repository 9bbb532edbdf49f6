using MetroFramework.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace QuameTix
{
    public partial class frmNCSelection : MetroForm
    {
        /// <summary>
        /// Save and cancel write their result into this object, which ModifiedObject hands back. nc
        /// is set to -2 on cancel and to -1 when no notification class is chosen.
        /// </summary>
        private BACNetSrvObject _modifyObject;
        /// <summary>
        /// Item i of cb_nc is built from element i of this list, so cb_nc.SelectedIndex indexes
        /// straight into it when loading and saving. The order must not change while the dialog is
        /// open.
        /// </summary>
        private List<NotificationClassObject> currentNC;
        public List<int> deletedNC;
        /// <summary>
        /// Set by an event-enable menu click so that the Closing raised by that click is cancelled
        /// once and the menu stays open for further toggles.
        /// </summary>
        private bool hasChanged;

        public BACNetSrvObject ModifiedObject
        {
            get
            {
                return _modifyObject;
            }
        }

        public frmNCSelection(BACNetSrvObject bacObject, List<NotificationClassObject> ncObjects)
        {
            this._modifyObject = bacObject;
            this.currentNC = ncObjects;

            InitializeComponent();

            // Runs after InitializeComponent because it walks the controls that call creates.
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);

            SetCustomTooltips();

            // Analytics
            JalvirixAnalytics.TrackScreen(this.Name);
            
            ArrangeBacTypeControls(bacObject.typeIndex);

            // The combobox must be filled before LoadObjectInformation sets SelectedIndex, because
            // an index beyond the item count is out of range.
            FillNCComboBox();
            LoadObjectInformation();
        }

        /// <summary>
        /// Sets the Tooltips of this Form manually cause Metroframework's toolstips often report errors
        /// </summary>
        private void SetCustomTooltips()
        {
            tt_ncSelection.SetToolTip(cb_nc, Properties.Resources.tooltip_cb_nc);
            
            tt_ncSelection.SetToolTip(rb_alarm, Properties.Resources.tooltip_rb_alarm);
            tt_ncSelection.SetToolTip(rb_event, Properties.Resources.tooltip_rb_alarm);

            tt_ncSelection.SetToolTip(tb_timeDelay, Properties.Resources.tooltip_tb_timeDelay);
            tt_ncSelection.SetToolTip(tb_eventEnable, Properties.Resources.tooltip_tb_eventEnable);

            tt_ncSelection.SetToolTip(tb_highLimit, Properties.Resources.tooltip_tb_highLimit);
            tt_ncSelection.SetToolTip(tb_lowLimit, Properties.Resources.tooltip_tb_lowLimit);
            tt_ncSelection.SetToolTip(tb_deadband, Properties.Resources.tooltip_tb_deadband);

            tt_ncSelection.SetToolTip(rb_alarmValueActive, Properties.Resources.tooltip_rb_alarmValueActive);
            tt_ncSelection.SetToolTip(rb_alarmValueInactive, Properties.Resources.tooltip_rb_alarmValueActive);
            tt_ncSelection.SetToolTip(tb_alarmValueLUT, Properties.Resources.tooltip_tb_alarmValueLUT);

            tt_ncSelection.SetToolTip(tb_faultValue, Properties.Resources.tooltip_tb_faultValue);
            tt_ncSelection.SetToolTip(b_save, Properties.Resources.tooltip_b_save);
            tt_ncSelection.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
        }
        
        /// <summary>
        /// Loads the information of the selected object
        /// </summary>
        private void LoadObjectInformation()
        {
            // FindIndex gives -1 when no class has the stored instance, which leaves the combobox
            // with no selection. An nc of -1 means no notification class; checking cb_emptyNC
            // fires its CheckedChanged handler, which disables the other inputs.
            if (_modifyObject.nc != -1)
                cb_nc.SelectedIndex = this.currentNC.FindIndex(x => x.bacInstance == _modifyObject.nc);
            else
                cb_emptyNC.Checked = true;
            
            if (_modifyObject.isEvent)
                rb_event.Checked = true;
            else
                rb_alarm.Checked = true;

            tb_timeDelay.Text = this._modifyObject.timeDelay.ToString();
            tb_eventEnable.Text = this._modifyObject.eventEnable.ToString();
            SetEventEnableContextMenuElements(this._modifyObject.eventEnable);

            // The checkboxes are inverted: checked means the limit is disabled. This matches their
            // CheckedChanged handlers, which disable the text box, and the negation on save.
            cb_highLimitEnabled.Checked = !this._modifyObject.highLimitEnabled;
            cb_lowLimitEnabled.Checked = !this._modifyObject.lowLimitEnabled;
            tb_highLimit.Text = this._modifyObject.highLimit.ToString();
            tb_lowLimit.Text = this._modifyObject.lowLimit.ToString();
            tb_deadband.Text = this._modifyObject.deadBand.ToString();

            if (this._modifyObject.alarmValueActive)
                rb_alarmValueActive.Checked = true;
            else
                rb_alarmValueInactive.Checked = true;

            tb_alarmValueLUT.Text = GetStringFromAlarmValues(this._modifyObject.alarmValues);
            tb_faultValue.Text = GetStringFromAlarmValues(this._modifyObject.faultValues);

            tb_multiFeedbackValue.Text = this._modifyObject.feedbackValue.ToString();
        }

        /// <summary>
        /// Sets the right elements checked for the Context Menu of the Event Enable field
        /// </summary>
        /// <param name="eventEnable">The current <see cref="BACNetSrvObject"/>.eventEnable</param>
        private void SetEventEnableContextMenuElements(int eventEnable)
        {
            // Index 0 is the leftmost of eight digits, that is bit 7. For example, 224 gives
            // "11100000", which checks offNormal, fault and normal, while 32 gives "00100000" and
            // checks only normal. Values above 255 give more than eight digits, so index 0 then
            // refers to a higher bit.
            string binary = Convert.ToString(eventEnable, 2).PadLeft(8, '0');

            if (binary[0] == '1')
                tsmi_offNormal.Checked = true;
            else
                tsmi_offNormal.Checked = false;

            if (binary[1] == '1')
                tsmi_fault.Checked = true;
            else
                tsmi_fault.Checked = false;

            if (binary[2] == '1')
                tsmi_normal.Checked = true;
            else
                tsmi_normal.Checked = false;
        }

        /// <summary>
        /// Returns a string with the Alarm Values with a ';' as delimitier
        /// </summary>
        /// <param name="alarmValues"></param>
        /// <returns>The parsed string</returns>
        private string GetStringFromAlarmValues(List<int> alarmValues)
        {
            try
            {
                // An empty list yields "", which ParseAlarmValues turns back into an empty list.
                // For example, {1, 3, 5} gives "1;3;5". A null list throws inside the loop, is
                // logged, and null is returned.
                string result = "";
                bool first = true;

                foreach (int current in alarmValues)
                {
                    if (first)
                    {
                        result = current.ToString();
                        first = false;
                    }
                    else
                    {
                        result += ";" + current.ToString();
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return null;
            }
        }

        /// <summary>
        /// Arranges the BAC specific controls for the Parameter window
        /// </summary>
        /// <param name="type">The <see cref="BACNetType"/> to arrange</param>
        private void ArrangeBacTypeControls(BACNetType type)
        {
            if (type == BACNetType.AI || type == BACNetType.AO || type == BACNetType.AV)
            {
                p_analog.Visible = true;
            }
            else if (type == BACNetType.BI || type == BACNetType.BO || type == BACNetType.BV)
            {
                p_binary.Visible = true;
                // All type panels share p_analog's designer location, so only one may be visible.
                // Any type other than the analog ones, the binary ones and MO gets the multistate
                // panel.
                p_binary.Location = p_analog.Location;
                if (type == BACNetType.BO)
                    l_binaryAlValue.Text = Properties.Resources.bacnet_feedbackValue;
            }
            else if (type == BACNetType.MO)
            {
                p_multistateOutput.Visible = true;
                p_multistateOutput.Location = p_analog.Location;
            }
            else
            {
                p_multistate.Visible = true;
                p_multistate.Location = p_analog.Location;
            }
        }

        /// <summary>
        /// Fills the Notification Class combobox
        /// </summary>
       private void FillNCComboBox()
        {
            foreach(NotificationClassObject current in currentNC)
            {
                cb_nc.Items.Add(current.name + " (" + current.bacInstance + ")");
            }
        }

        /// <summary>
        /// Saves the parameters when the save button is clicked
        /// </summary>
        private void b_save_Click(object sender, EventArgs e)
        {
            SaveNCParameters();
        }

        /// <summary>
        /// Saves the current configuration to the BACNet Object this form was started on
        /// </summary>
        private void SaveNCParameters()
        {
            // With no notification class only nc is written; the other fields of the object keep
            // their previous values.
            if (cb_emptyNC.Checked)
            {
                _modifyObject.nc = -1;
            }
            else
            {
                // Relies on cb_nc items having the same order as currentNC. With no class chosen,
                // the stored nc is kept.
                if (cb_nc.SelectedIndex >= 0)
                    _modifyObject.nc = currentNC[cb_nc.SelectedIndex].bacInstance;

                _modifyObject.isEvent = rb_event.Checked;
                _modifyObject.eventEnable = Convert.ToInt32(tb_eventEnable.Text);
                _modifyObject.timeDelay = Convert.ToInt32(tb_timeDelay.Text);

                // The Validating handlers turn '.' into ',' and parse with the current culture.
                // Here ',' is turned back into '.' and parsed invariantly, so "1,5" is stored as
                // 1.5 whatever the culture.
                _modifyObject.highLimit = Convert.ToSingle(tb_highLimit.Text.Replace(',', '.'), CultureInfo.InvariantCulture);
                _modifyObject.lowLimit = Convert.ToSingle(tb_lowLimit.Text.Replace(',', '.'), CultureInfo.InvariantCulture);
                _modifyObject.highLimitEnabled = !cb_highLimitEnabled.Checked;
                _modifyObject.lowLimitEnabled = !cb_lowLimitEnabled.Checked;
                _modifyObject.deadBand = Convert.ToSingle(tb_deadband.Text.Replace(',', '.'), CultureInfo.InvariantCulture);

                _modifyObject.alarmValueActive = rb_alarmValueActive.Checked;
                _modifyObject.alarmValues = ParseAlarmValues(tb_alarmValueLUT.Text);
                _modifyObject.faultValues = ParseAlarmValues(tb_faultValue.Text);

                _modifyObject.feedbackValue = Convert.ToInt32(tb_multiFeedbackValue.Text);
            }

            this.Close();
        }

        /// <summary>
        /// Parses the Alarm Values from a string seperated by a ';'
        /// </summary>
        /// <param name="text">The text to parse</param>
        /// <returns>A list of Alarm Values</returns>
        private List<int> ParseAlarmValues(string text)
        {
            // Returns null for any invalid input; the Validating handlers treat null as the
            // rejection signal.
            List<int> result = new List<int>();

            try
            {
                // if nothing is entered, return as nothing has to be parsed
                if (text == "") return result;

                // if any comma is entered instead of a semicolon, replace it
                text = text.Replace(",", ";");

                string[] values = text.Split(';');

                foreach (string current in values)
                {
                    // The unsigned conversion makes a negative entry throw and a zero entry return
                    // null, so only values of 1 or more pass. For example, "1,3;5" gives {1, 3,
                    // 5}. "1;;2", a trailing ';' or a value above int.MaxValue throws and, through
                    // the catch, also returns null.
                    if (Convert.ToUInt32(current) > 0)
                        result.Add(Convert.ToInt32(current));
                    else
                        return null;
                }

                return result;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return null;
            }
        }

        /// <summary>
        /// Aborts any editings
        /// </summary>
        private void b_cancel_Click(object sender, EventArgs e)
        {
            // -2 marks a cancelled dialog, distinct from -1, which means no notification class.
            // None of the other fields are touched.
            _modifyObject.nc = -2;

            this.Close();
        }

        /// <summary>
        /// Enables or disables the text box field depending on the checkbox selection
        /// </summary>
        private void cb_highLimitEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_highLimitEnabled.Checked)
            {
                tb_highLimit.Enabled = false;
            }
            else
            {
                tb_highLimit.Enabled = true;
            }
        }

        /// <summary>
        /// Enables or disables the text box field depending on the checkbox selection
        /// </summary>
        private void cb_lowLimitEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_lowLimitEnabled.Checked)
            {
                tb_lowLimit.Enabled = false;
            }
            else
            {
                tb_lowLimit.Enabled = true;
            }
        }

        /// <summary>
        /// Disables all input controls if this checkbox is checked
        /// </summary>
        private void cb_emptyNC_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_emptyNC.Checked)
            {
                cb_nc.Enabled = false;
                rb_alarm.Enabled = false;
                rb_event.Enabled = false;
                tb_timeDelay.Enabled = false;
                tb_eventEnable.Enabled = false;
                p_binary.Enabled = false;
                p_analog.Enabled = false;
                p_multistate.Enabled = false;
                p_multistateOutput.Enabled = false;
            }
            else
            {
                // Unchecking is only possible when at least one notification class exists.
                if (cb_nc.Items.Count > 0)
                {
                    cb_nc.Enabled = true;
                    cb_nc.SelectedIndex = 0;   // Set the SelectedIndex so that every value is filled properly and overwritten after closing properly
                    cb_nc.Text = "";   // Reset it to an empty string so that its saved properly
                    // Stays -1 until save writes the selected instance; cancel later overwrites it
                    // with -2.
                    _modifyObject.nc = -1;
                    rb_alarm.Enabled = true;
                    rb_event.Enabled = true;
                    tb_timeDelay.Enabled = true;
                    tb_eventEnable.Enabled = true;
                    p_binary.Enabled = true;
                    p_analog.Enabled = true;
                    p_multistate.Enabled = true;
                    p_multistateOutput.Enabled = true;
                }
                else
                {
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_bac_ncEmpty, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // Setting Checked back re-enters this handler and runs the disabling branch,
                    // so the box cannot stay unchecked while the list is empty.
                    cb_emptyNC.Checked = true;
                }
            }
        }

        /// <summary>
        /// Shows the bit selection context window on click
        /// </summary>
        private void tb_eventEnable_Click(object sender, EventArgs e)
        {
            // tb_eventEnable is read-only, so this menu is the only way to change its value.
            this.mc_eventEnable.Show(Cursor.Position);
        }

        /// <summary>
        /// Calculates the new int of the checkable bits and sets the text to this new int value
        /// </summary>
        private void mc_eventEnable_ItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            tb_eventEnable.Text = "";
            hasChanged = true;

            // ItemClicked is raised before CheckOnClick flips the item, so the clicked item's
            // Checked still holds its old state, and !Checked means it is being switched on.
            System.Windows.Forms.ToolStripMenuItem clicked = (System.Windows.Forms.ToolStripMenuItem)e.ClickedItem;
            // Index 0 is the most significant of the eight digits, so offNormal is 128, fault is
            // 64 and normal is 32. This is the same layout SetEventEnableContextMenuElements
            // reads.
            char[] binaryEventEnable = new char[] { '0', '0', '0', '0', '0', '0', '0', '0' };  // Only the first 3 bits are used, rest is always 0.

            // Check which checkbox was clicked and if its checked, set the corresponding bit active
            if (tsmi_offNormal == clicked && !tsmi_offNormal.Checked)
            {
                binaryEventEnable[0] = '1';
            }
            // If one of them isn't clicked, but already checked, only set it to checked again
            else if (tsmi_offNormal != clicked && tsmi_offNormal.Checked)
            {
                binaryEventEnable[0] = '1';
            }

            if (tsmi_fault == clicked && !tsmi_fault.Checked)
            {
                binaryEventEnable[1] = '1';
            }
            else if(tsmi_fault != clicked && tsmi_fault.Checked)
            {
                binaryEventEnable[1] = '1';
            }

            if (tsmi_normal == clicked && !tsmi_normal.Checked)
            {
                binaryEventEnable[2] = '1';
            }
            else if (tsmi_normal != clicked && tsmi_normal.Checked)
            {
                binaryEventEnable[2] = '1';
            }
            
            // Convert the binary string to a decimal integer
            string binaryString = new string(binaryEventEnable);
            // For example, offNormal and normal set gives "10100000", which is 160.
            tb_eventEnable.Text = Convert.ToInt32(binaryString, 2).ToString();
        }

        /// <summary>
        /// Cancela the closing of the menu strip
        /// </summary>
        private void mc_eventEnable_Closing(object sender, System.Windows.Forms.ToolStripDropDownClosingEventArgs e)
        {
            // Only the close caused by an item click is cancelled. The flag is cleared so the next
            // close, such as a click outside the menu, goes through.
            if (hasChanged)
            {
                hasChanged = false;
                e.Cancel = true;  // Cancel the closing so it can change again
            }
        }
        #region TextBox Validating
        /// <summary>
        /// Check for valid input in the Time Delay textbox
        /// </summary>
        private void tb_timeDelay_Validating(object sender, CancelEventArgs e)
        {
            int val;

            if (!Int32.TryParse(((MetroFramework.Controls.MetroTextBox)sender).Text, out val))
            {
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_numericValue, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Cancelling Validating keeps the focus in the text box until its content parses.
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Check for valid input in the Alarm Value LUT textbox
        /// Only values > 0
        /// </summary>
        private void tb_alarmValueLUT_Validating(object sender, CancelEventArgs e)
        {
            if(ParseAlarmValues(tb_alarmValueLUT.Text) == null)
            {
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_numericValue, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Check for valid input in the Fault Value LUT textbox
        /// Only values > 0
        /// </summary>
        private void tb_faultValue_Validating(object sender, CancelEventArgs e)
        {
            if (ParseAlarmValues(tb_faultValue.Text) == null)
            {
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_numericValue, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Check for a valid input in the Limit textbox
        /// Only accepts floats
        /// </summary>
        private void tb_highLimit_Validating(object sender, CancelEventArgs e)
        {
            // Rewriting the text before parsing means the box shows ',' after leaving it;
            // SaveNCParameters converts it back before storing.
            tb_highLimit.Text = tb_highLimit.Text.Replace('.', ',');
            float result;

            if (!float.TryParse(tb_highLimit.Text, out result))
            {
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_numericValue, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Check for a valid input in the Limit textbox
        /// Only accepts floats
        /// </summary>
        private void tb_lowLimit_Validating(object sender, CancelEventArgs e)
        {
            tb_lowLimit.Text = tb_lowLimit.Text.Replace('.', ',');
            float result;

            if (!float.TryParse(tb_lowLimit.Text, out result))
            {
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_numericValue, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Check for valid input in the NotificationClass deadband textbox
        /// Only accepts floats
        /// </summary>
        private void tb_deadband_Validating(object sender, CancelEventArgs e)
        {
            tb_deadband.Text = tb_deadband.Text.Replace('.', ',');
            float result;

            if (!float.TryParse(tb_deadband.Text, out result))
            {
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_numericValue, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Check for valid input in the MultiStateOutput textbox
        /// Must be > 0
        /// </summary>
        private void tb_multiFeedbackValue_Validating(object sender, CancelEventArgs e)
        {
            uint result;

            // Zero is rejected explicitly because uint.TryParse accepts it; negative entries
            // already fail the unsigned parse.
            if (!uint.TryParse(tb_multiFeedbackValue.Text, out result) || result < 1)
            {
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_numericValue, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
                return;
            }
        }
        #endregion
    }
}
