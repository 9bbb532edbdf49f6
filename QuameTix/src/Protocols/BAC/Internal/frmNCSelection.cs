/*
 * Modal dialog that edits the notification-class and alarm settings of one BACNetSrvObject in
 * place. The constructor keeps the object and the notification-class list. Load then lays out the
 * panel for the object's type, fills the combo box, copies the object's values into the controls
 * and only then starts tracking changes. Save writes the controls back into the same object,
 * checks the result and closes with OK. Cancel and Escape close with Cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class frmNCSelection : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Set by any input change once Load has finished. Escape asks for confirmation only while
        /// this is true.
        /// </summary>
        private bool formModified = false;
        /// <summary>
        /// The object passed to the constructor. Save edits it directly, and ModifiedObject returns
        /// this same reference.
        /// </summary>
        private BACNetSrvObject _modifyObject;
        /// <summary>
        /// Combo box items are added one per entry in this list's order, so cb_nc.SelectedIndex
        /// doubles as an index into this list when saving.
        /// </summary>
        private System.Collections.Generic.List<NotificationClassObject> currentNC;
        public List<int> deletedNC;
        /// <summary>
        /// Set by a context-menu item click and consumed by the menu's Closing handler, which keeps
        /// the menu open after that click.
        /// </summary>
        private bool hasChanged;

        public BACNetSrvObject ModifiedObject
        {
            get { return _modifyObject; }
        }

        /// <summary>
        /// The order matters here. Tooltips come before ArrangeBacTypeControls because the BO
        /// branch overrides two of them. Limits are set before values are loaded so the feedback
        /// value is clamped first. The combo box is filled before LoadObjectInformation selects an
        /// item in it. Change handlers are hooked last so that loading values does not count as a
        /// user edit.
        /// </summary>
        private void frmNCSelection_Load(object sender, EventArgs e)
        {
            TabOrderManager _tabOrderManager = new TabOrderManager(this);
            _tabOrderManager.SetTabOrder();

            SetCustomTooltips();
            ArrangeBacTypeControls(_modifyObject.TypeIndex);
            SetControlsLimits();
            FillNCComboBox();
            LoadObjectInformation();

            CommonUtils.EventsChangedOnForm(this, InputControls_OnChange);
            formModified = false;
        }

        /// <summary>
        /// Widens the analog fields to the full decimal range and bounds the feedback value to
        /// 1..StatesCount. If the stored FeedbackValue is above StatesCount, the object itself is
        /// lowered: StatesCount 3 with FeedbackValue 5 becomes 3.
        /// </summary>
        private void SetControlsLimits()
        {
            nb_timeDelay.Minimum = 0;
            nb_timeDelay.Maximum = 65535;
            nb_highLimit.Minimum = decimal.MinValue;
            nb_highLimit.Maximum = decimal.MaxValue;
            nb_lowLimit.Minimum = decimal.MinValue;
            nb_lowLimit.Maximum = decimal.MaxValue;
            nb_deadband.Minimum = decimal.MinValue;
            nb_deadband.Maximum = decimal.MaxValue;
            nb_multiFeedbackValue.Minimum = 1;
            nb_multiFeedbackValue.Maximum = _modifyObject.StatesCount;
            if (_modifyObject.FeedbackValue > nb_multiFeedbackValue.Maximum)
            {
                _modifyObject.FeedbackValue =(int) nb_multiFeedbackValue.Maximum;
            }
        }

        /// <summary>
        /// The fields are stored before InitializeComponent, and Load reads them later.
        /// </summary>
        public frmNCSelection(BACNetSrvObject bacObject, System.Collections.Generic.List<NotificationClassObject> ncObjects)
        {
            Owner = Program.GetMainForm(null);
            _modifyObject = bacObject;
            currentNC = ncObjects;
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }

        /// <summary>
        /// rb_event reuses rb_alarm's text, and both alarm-value radio buttons share one text.
        /// </summary>
        private void SetCustomTooltips()
        {
            tt_ncSelection.SetToolTip(cb_nc, Resources.tt_NCSel_cb_nc);
            tt_ncSelection.SetToolTip(rb_alarm, Resources.tt_NCSel_rb_alarm);
            tt_ncSelection.SetToolTip(rb_event, Resources.tt_NCSel_rb_alarm);
            tt_ncSelection.SetToolTip(nb_timeDelay, Resources.tt_NCSel_nb_timeDelay);
            tt_ncSelection.SetToolTip(tb_eventEnable, Resources.tt_NCSel_tb_eventEnable);

            tt_ncSelection.SetToolTip(nb_highLimit, Resources.tt_NCSel_nb_highLimit);
            tt_ncSelection.SetToolTip(nb_lowLimit, Resources.tt_NCSel_nb_lowLimit);
            tt_ncSelection.SetToolTip(nb_deadband, Resources.tt_NCSel_nb_deadband);

            tt_ncSelection.SetToolTip(nb_multiFeedbackValue, Resources.tt_NCSel_nb_multiFeedbackValue);
            tt_ncSelection.SetToolTip(rb_alarmValueActive, Resources.tt_NCSel_rb_alarmValueActive);
            tt_ncSelection.SetToolTip(rb_alarmValueInactive, Resources.tt_NCSel_rb_alarmValueActive);
            tt_ncSelection.SetToolTip(tb_alarmValueLUT, Resources.tt_NCSel_tb_alarmValueLUT);
            tt_ncSelection.SetToolTip(tb_faultValue, Resources.tt_NCSel_tb_faultValueLUT);

            tt_ncSelection.SetToolTip(b_save, QuameTix.Properties.Resources.tooltip_b_save);
            tt_ncSelection.SetToolTip(b_cancel, QuameTix.Properties.Resources.tooltip_b_cancel);
        }

        /// <summary>
        /// A NotificationIndex of -1 means no notification class. Checking cb_emptyNC runs its
        /// CheckedChanged handler, which disables the NC controls. If no list entry has that
        /// instance, FindIndex gives -1 and nothing is selected.
        /// </summary>
        private void LoadObjectInformation()
        {
            if (_modifyObject.NotificationIndex != -1)
            {
                cb_nc.SelectedIndex = currentNC.FindIndex(x => x.bacInstance == _modifyObject.NotificationIndex);
            }
            else
            {
                cb_emptyNC.Checked = true;
            }

            rb_event.Checked = _modifyObject.IsEvent;
            nb_timeDelay.Value = _modifyObject.NotificationTimeDelay;
            // The text box holds the event-enable integer itself. The menu check marks are derived
            // from its bits.
            tb_eventEnable.Text = _modifyObject.EventEnabled.ToString();
            SetEventEnableContextMenuElements(_modifyObject.EventEnabled);

            // The limit checkboxes are inverted: checked means the limit is off. For example,
            // HighLimitEnabled true leaves the box unchecked and nb_highLimit enabled.
            // SaveNCParameters applies the same inversion.
            cb_highLimitEnabled.Checked = !_modifyObject.HighLimitEnabled;
            cb_lowLimitEnabled.Checked = !_modifyObject.LowLimitEnabled;

            nb_highLimit.Value = (decimal)_modifyObject.HighLimit;
            nb_lowLimit.Value = (decimal)_modifyObject.LowLimit;
            nb_deadband.Value = (decimal)_modifyObject.DeadBand;

            if (_modifyObject.AlarmValueActive)
                rb_alarmValueActive.Checked = true;
            else
                rb_alarmValueInactive.Checked = true;

            tb_alarmValueLUT.Text = GetStringFromAlarmValues(_modifyObject.AlarmValues);
            tb_faultValue.Text = GetStringFromAlarmValues(_modifyObject.FaultValues);

            nb_multiFeedbackValue.Value = _modifyObject.FeedbackValue;
        }

        /// <summary>
        /// Formats the value in binary padded to eight characters. Index 0 is bit value 128
        /// (offNormal), index 1 is 64 (fault) and index 2 is 32 (normal). For example, 160 becomes
        /// "10100000", which checks offNormal and normal. Values above 255 give longer strings, so
        /// the indexes then fall on higher bits; 256 gives "100000000" and checks offNormal.
        /// </summary>
        void SetEventEnableContextMenuElements(int eventEnable)
        {
            string bitStr = Convert.ToString(eventEnable, 2).PadLeft(8, '0');
            if (bitStr[0] == '1')
                tsmi_offNormal.Checked = true;
            else
                tsmi_offNormal.Checked = false;

            if (bitStr[1] == '1')
                tsmi_fault.Checked = true;
            else
                tsmi_fault.Checked = false;

            if (bitStr[2] == '1')
                tsmi_normal.Checked = true;
            else
                tsmi_normal.Checked = false;
        }

        /// <summary>
        /// Joins the values with ';', so [1, 3, 5] gives "1;3;5" and an empty list gives "". A null
        /// list throws inside the loop; the exception is logged and null is returned.
        /// </summary>
        string GetStringFromAlarmValues(List<int> alarmValues)
        {
            try
            {
                string result = "";
                bool first = true;
                foreach (var item in alarmValues)
                {
                    if (first)
                    {
                        result = item.ToString();
                        first = false;
                    }
                    else
                    {
                        result += ";" + item;
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return null;
            }
        }

        /// <summary>
        /// Analog types use p_analog where it stands. Every other panel is moved to p_analog's
        /// location so they all share the same slot. Any type that is not analog, binary or MO
        /// falls through to the multistate panel.
        /// </summary>
        private void ArrangeBacTypeControls(BacnetType type)
        {
            if (type == BacnetType.AI || type == BacnetType.AO || type == BacnetType.AV)
            {
                p_analog.Visible = true;
            }
            else if (type == BacnetType.BI || type == BacnetType.BO || type == BacnetType.BV)
            {
                p_binary.Visible = true;
                p_binary.Location = p_analog.Location;

                if (type == BacnetType.BO)
                {
                    // For BO, the binary panel's label and radio tooltips switch to feedback-value
                    // wording.
                    l_binaryAlValue.Text = QuameTix.Properties.Resources.bacnet_feedbackValue;
                    tt_ncSelection.SetToolTip(rb_alarmValueActive, Resources.tt_NCSel_rb_binaryFeedbackValue);
                    tt_ncSelection.SetToolTip(rb_alarmValueInactive, Resources.tt_NCSel_rb_binaryFeedbackValue);
                }
            }
            else if (type == BacnetType.MO)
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
        /// Each item reads "name (instance)", for example "Zone (3)".
        /// </summary>
        private void FillNCComboBox()
        {
            foreach (var nc in currentNC)
                cb_nc.Items.Add(nc.name + " (" + nc.bacInstance.ToString() + ")");
        }

        private void InputControls_OnChange(object sender, EventArgs e)
        {
            formModified = true;
        }
        /// <summary>
        /// SaveNCParameters runs before the check. When the check fails, the object already holds
        /// the new values and the dialog stays open.
        /// </summary>
        private void b_save_Click(object sender, EventArgs e)
        {
            SaveNCParameters();

            string checkMessage = "";

            if(!CheckNCConfiguration(out checkMessage))
            {
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], checkMessage, "",
                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Only MI and MV are checked, and they need at least one alarm value. It reads the
        /// object's AlarmValues, which SaveNCParameters replaces only when the text parsed.
        /// </summary>
        private bool CheckNCConfiguration(out string checkMessage)
        {
            BacnetType type = _modifyObject.TypeIndex;
            if (type == BacnetType.MI || type == BacnetType.MV)
            {
                if (_modifyObject.AlarmValues.Count == 0)
                {
                    checkMessage = "Alarm Value LUT must be filled with at least 1 value";
                    return false;
                }
            }

            checkMessage = "";
            return true;
        }

        /// <summary>
        /// With the empty-NC box checked, only NotificationIndex is written and every other field
        /// keeps its previous value. With no combo selection, NotificationIndex is left unchanged.
        /// </summary>
        private void SaveNCParameters()
        {
            if (cb_emptyNC.Checked)
            {
                _modifyObject.NotificationIndex = -1;
                return;
            }

            if (cb_nc.SelectedIndex >= 0)
                _modifyObject.NotificationIndex = currentNC[cb_nc.SelectedIndex].bacInstance;
            _modifyObject.IsEvent = rb_event.Checked;
            // The text box is read-only and filled from the menu as a decimal integer, so it
            // parses directly.
            _modifyObject.EventEnabled = Convert.ToInt32(tb_eventEnable.Text);
            _modifyObject.NotificationTimeDelay = (int)nb_timeDelay.Value;

            _modifyObject.HighLimit = (float)nb_highLimit.Value;
            _modifyObject.LowLimit = (float)nb_lowLimit.Value;
            _modifyObject.HighLimitEnabled = !cb_highLimitEnabled.Checked;
            _modifyObject.LowLimitEnabled = !cb_lowLimitEnabled.Checked;
            _modifyObject.DeadBand = (float)nb_deadband.Value;

            _modifyObject.AlarmValueActive = rb_alarmValueActive.Checked;

            List<int> alarmValues;
            // If a list fails to parse, the object's previous list is kept.
            if(JalvirixBACnet.ParseAlarmValuesFromString(tb_alarmValueLUT.Text, out alarmValues))
            {
                _modifyObject.AlarmValues = alarmValues;
            }

            List<int> faultValues;
            if (JalvirixBACnet.ParseAlarmValuesFromString(tb_faultValue.Text, out faultValues))
            {
                _modifyObject.FaultValues = faultValues;
            }

            _modifyObject.FeedbackValue = (int)nb_multiFeedbackValue.Value;
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {

            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Checked disables the matching numeric box, following the inverted meaning used on load
        /// and save.
        /// </summary>
        private void cb_highLimitEnabled_CheckedChanged(object sender, EventArgs e)
        {
            nb_highLimit.Enabled = !cb_highLimitEnabled.Checked;
        }

        private void cb_lowLimitEnabled_CheckedChanged(object sender, EventArgs e)
        {
            nb_lowLimit.Enabled = !cb_lowLimitEnabled.Checked;
        }

        /// <summary>
        /// Unchecking needs at least one notification class. It selects the first item and resets
        /// the object's NotificationIndex to -1 until Save. With no classes, a message is shown and
        /// the box is re-checked, which re-enters this handler and disables the controls again.
        /// </summary>
        private void cb_emptyNC_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_emptyNC.Checked)
            {
                cb_nc.Enabled = false;
                rb_alarm.Enabled = false;
                rb_event.Enabled = false;
                nb_timeDelay.Enabled = false;
                tb_eventEnable.Enabled = false;

                p_binary.Enabled = false;
                p_analog.Enabled = false;
                p_multistate.Enabled = false;
                p_multistateOutput.Enabled = false;
            }
            else
            {
                if (cb_nc.Items.Count > 0)
                {
                    cb_nc.Enabled = true;
                    cb_nc.SelectedIndex = 0;
                    cb_nc.Text = "";
                    _modifyObject.NotificationIndex = -1;

                    rb_alarm.Enabled = true;
                    rb_event.Enabled = true;
                    nb_timeDelay.Enabled = true;
                    tb_eventEnable.Enabled = true;

                    p_binary.Enabled = true;
                    p_analog.Enabled = true;
                    p_multistate.Enabled = true;
                    p_multistateOutput.Enabled = true;
                }
                else
                {
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_bac_ncEmpty, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    cb_emptyNC.Checked = true;
                }
            }
        }

        private void tb_eventEnable_Click(object sender, EventArgs e)
        {
            // Opens the bit menu at the mouse position.
            mc_eventEnable.Show(Cursor.Position);
        }

        /// <summary>
        /// The clicked item's Checked is read as its state before it toggles, so its bit is written
        /// inverted while the other items keep theirs. For example, with only fault set (64),
        /// clicking offNormal gives "11000000", which is 192. The bit positions match
        /// SetEventEnableContextMenuElements.
        /// </summary>
        private void mc_eventEnable_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            tb_eventEnable.Text = "";
            hasChanged = true;
            ToolStripMenuItem tsmi = (ToolStripMenuItem)e.ClickedItem;

            char[] newBitStr = new char[] { '0', '0', '0', '0', '0', '0', '0', '0' };

            if (tsmi_offNormal == tsmi && !tsmi_offNormal.Checked)
                newBitStr[0] = '1';
            else if (tsmi_offNormal != tsmi && tsmi_offNormal.Checked)
                newBitStr[0] = '1';

            if (tsmi_fault == tsmi && !tsmi_fault.Checked)
                newBitStr[1] = '1';
            else if (tsmi_fault != tsmi && tsmi_fault.Checked)
                newBitStr[1] = '1';

            if (tsmi_normal == tsmi && !tsmi_normal.Checked)
                newBitStr[2] = '1';
            else if (tsmi_normal != tsmi && tsmi_normal.Checked)
                newBitStr[2] = '1';

            string bitStr = new string(newBitStr);
            tb_eventEnable.Text = Convert.ToInt32(bitStr, 2).ToString();
        }

        /// <summary>
        /// Cancels the close once after each item click so several bits can be toggled in one
        /// opening. Any other close goes ahead.
        /// </summary>
        private void mc_eventEnable_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (hasChanged)
            {
                hasChanged = false;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A parse failure shows a message and cancels validation, which keeps focus in the box
        /// until the text parses.
        /// </summary>
        private void tb_alarmValueLUT_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            List<int> alarmValues;

            if (!JalvirixBACnet.ParseAlarmValuesFromString(tb_alarmValueLUT.Text, out alarmValues))
            {
                MetroFramework.MetroMessageBox.Show(this, QuameTix.Properties.Resources.message_numericValue, "",
                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                e.Cancel = true;
            }
        }

        /// <summary>
        /// The same check as the alarm LUT, applied to the fault values.
        /// </summary>
        private void tb_faultValue_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            List<int> faultValues;

            if (!JalvirixBACnet.ParseAlarmValuesFromString(tb_faultValue.Text, out faultValues))
            {
                MetroFramework.MetroMessageBox.Show(this, QuameTix.Properties.Resources.message_numericValue, "",
                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                e.Cancel = true;
            }
        }

        /// <summary>
        /// Only a plain Escape with no modifiers is handled. Unsaved edits ask for confirmation
        /// first; otherwise the form cancels at once. The cancel handler ignores its null
        /// arguments.
        /// </summary>
        private void frmNCSelection_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                if (e.Modifiers == 0)
                {
                    if (formModified)
                    {
                        if (MetroFramework.MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_closeForm, "",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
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
}
