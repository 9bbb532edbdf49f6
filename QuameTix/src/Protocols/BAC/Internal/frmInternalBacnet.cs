/*
 * Code-behind for the internal BACnet device settings form: device identity, IP or MS/TP
 * transport, the IP network role with its foreign-device fields or BDT grid, and buttons that open
 * the advanced object editors. The form stores no settings itself. Once an input passes its
 * validation it raises UpdateInfo so the host can read the controls again, and each advanced
 * button raises its own Manage event for the host to handle. Visibility is chained: checking IP
 * reapplies the network-role choice, checking MS/TP hides everything tied to IP, and the advanced
 * checkbox shows the sub-panels allowed by the enabled_* flags. The host sets isLoadingParams and
 * _instanceMode around programmatic loads so the instance-mode confirmation only appears for user
 * changes.
 */
using QuameTix.Protocols.BAC.Internal;
using Ookii.Dialogs;
using System;
using System.ComponentModel;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class frmInternalBacnet : Form
    {
        /// <summary>
        /// Read only by SetAdvancedPanels, which runs when the advanced checkbox changes, so a flag
        /// changed later takes effect at the next toggle.
        /// </summary>
        public bool enabled_NC = true;
        public bool enabled_stateManager = true;
        public bool enabled_calendars = true;
        public bool enabled_schedules = true;
        public bool enabled_trendLogs = true;

        /// <summary>
        /// Last accepted index of the instance-mode combo; it is restored when the user declines
        /// the change.
        /// </summary>
        public int _instanceMode;
        /// <summary>
        /// While true, the instance-mode handler does nothing; the host sets it while filling
        /// controls, and the handler sets it itself so its own revert does not prompt again.
        /// </summary>
        public bool isLoadingParams;

        public frmInternalBacnet()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the setup steps once the controls exist; the tooltips are attached after the tab
        /// order and OEM colors are applied.
        /// </summary>
        private void frmInternalBacnet_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder();
            SetOEMResources();
            JalvirixAnalytics.TrackScreen(Name);
            SetCustomToolTips();

            // DoubleBuffered is protected on DataGridView, so it is set on this grid instance
            // through reflection with NonPublic binding.
            dgv_bdt.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(dgv_bdt, true, null);

        }

        private void SetOEMResources()
        {
            // RowsDefaultCellStyle overrides DefaultCellStyle, so both get the OEM color to keep
            // the selection color the same either way.
            dgv_bdt.RowsDefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            dgv_bdt.DefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
        }

        private void SetCustomToolTips()
        {
            tt_internal.SetToolTip(tb_deviceName, Properties.Resources.tooltip_tb_deviceName);
            tt_internal.SetToolTip(tb_devInstance, Properties.Resources.tooltip_tb_devInstance);
            tt_internal.SetToolTip(tb_pwd, Properties.Resources.tooltip_tb_pwd);
            tt_internal.SetToolTip(rb_IP, Properties.Resources.tooltip_rb_IP);
            tt_internal.SetToolTip(rb_MSTP, Properties.Resources.tooltip_rb_IP);
            tt_internal.SetToolTip(tb_udpPort, Properties.Resources.tooltip_tb_udpPort);
            tt_internal.SetToolTip(cb_networkRole, Properties.Resources.tooltip_cb_networkRole);
            tt_internal.SetToolTip(tb_bbmdIP, Properties.Resources.tooltip_tb_bbmdIP);
            tt_internal.SetToolTip(tb_registrationTTL, Properties.Resources.tb_registrationTTL);
            tt_internal.SetToolTip(nb_maxMasters, Properties.Resources.tooltip_tb_maxMasters);
            tt_internal.SetToolTip(nb_maxFrames, Properties.Resources.tooltip_tb_maxInfoFrames);
            tt_internal.SetToolTip(cb_baudrate, Properties.Resources.tooltip_cb_baudrate);
            tt_internal.SetToolTip(nb_macAddress, Properties.Resources.tooltip_tb_mac);
            tt_internal.SetToolTip(b_notifClass, Properties.Resources.tooltip_b_notifClass);
            tt_internal.SetToolTip(b_binaryState, Properties.Resources.tooltip_b_binaryValues);
            tt_internal.SetToolTip(b_multiState, Properties.Resources.tooltip_b_multistateValues);
            tt_internal.SetToolTip(b_calendars, Properties.Resources.tooltip_b_calendars);
            tt_internal.SetToolTip(b_schedulers, Properties.Resources.tooltip_b_schedulers);
            tt_internal.SetToolTip(b_trendLogs, Properties.Resources.tooltip_b_trendLogs);
            tt_internal.ShowAlways = true;
        }

        #region Common Controls Functions
        /// <summary>
        /// Attached to the Validated event of most inputs, so UpdateInfo fires only after a value
        /// has passed its Validating handler.
        /// </summary>
        private void control_Leave(object sender, EventArgs e)
        {
            // Mono validates the BDT grid on close before it takes the value still being edited:
            // the edit is ended (its cell checked) first, as the DALI tables do before they are read.
            if (sender == dgv_bdt) dgv_bdt.EndEdit();
            UpdateInfo(sender, e);
        }

        /// <summary>
        /// Rerunning the network-role handler brings back the foreign-device panel or BDT grid that
        /// the MS/TP handler hid, matching the current combo choice.
        /// </summary>
        private void rb_IP_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_IP.Checked)
            {
                p_IP.Visible = true;
                p_MSTP.Visible = false;
                cb_networkRole_SelectedIndexChanged(sender, e);
            }
        }
        #endregion

        #region Events Raising
        /// <summary>
        /// Each raise calls the delegate directly, so the host must subscribe to every event before
        /// the matching control can fire it.
        /// </summary>
        public event EventHandler UpdateInfo;
        public event EventHandler ManageNotificationClass;
        public event EventHandler ManageMultistateValues;
        public event EventHandler ManageBinaryValues;
        public event EventHandler ManageCalendars;
        public event EventHandler ManageSchedulers;
        public event EventHandler ManageTrendLogs;
        public event EventHandler ShowObjectsInfo;
        /// <summary>
        /// Raised with the newly selected index, boxed, as the sender instead of the control.
        /// </summary>
        public event EventHandler InstanceModeChanged;
        #endregion

        #region Buttons Click
        private void b_notifClass_Click(object sender, EventArgs e)
        {
            ManageNotificationClass(sender, e);
        }

        private void b_calendars_Click(object sender, EventArgs e)
        {
            ManageCalendars(sender, e);
        }
        #endregion

        #region Text Boxes Validation
        private void tb_bbmdIP_Validating(object sender, CancelEventArgs e)
        {
            IPAddress ip;
            var textBox = (MetroFramework.Controls.MetroTextBox)sender;
            string txt = textBox.Text;

            bool valid = IPAddress.TryParse(txt, out ip);
            if (!valid || HasPaddingZeros(txt))
            {
                MetroFramework.MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_ipNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        private bool HasPaddingZeros(string text)
        {
            if (text.StartsWith("0"))
            {
                return true;
            }

            for (Match match = Regex.Match(text, @"\d+"); match.Success; match = match.NextMatch())
            {
                if (match.Value.StartsWith("0") && match.Value.Length != 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Validate it's a integer, not a char, string, negative number or zero between 1 - 65535
        /// </summary>
        private void tb_udpPort_ValueChanged(object sender, EventArgs e)
        {
            // Does not cancel anything. A bad entry shows a message and the text is reset to
            // 47808, the same default the designer sets; checks run in order: not an integer or ≤
            // 0, above 65535, then exactly 23.
            int val;
            bool wrongValue = false;
            var tb = (NumericBoxEx)sender;

            if (!int.TryParse(tb.Text, out val) || val <= 0)
            {
                MetroFramework.MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_portNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                wrongValue = true;
            }
            else if (Convert.ToInt32(tb.Text) > 65535)
            {
                MetroFramework.MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_portNOKMax, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                wrongValue = true;
            }
            else if (Convert.ToInt32(tb.Text) == 23)
            {
                MetroFramework.MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_portReserved, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                wrongValue = true;
            }

            if (wrongValue)
            {
                val = 47808;
            }

            // Writing the parsed value back also normalises valid text, e.g. "0080" becomes "80".
            tb.Text = val.ToString();
        }

        /// <summary>
        /// Used for the registration TTL; only integer parsing is checked, so negatives and zero
        /// pass.
        /// </summary>
        private void integerValidation(object sender, CancelEventArgs e)
        {
            int val;
            var tb = (MetroFramework.Controls.MetroTextBox)sender;

            if (!int.TryParse(tb.Text, out val))
            {
                MetroFramework.MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_validNumber, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Parsing comes first so the range check always sees a number. The valid range is 0 to
        /// 4194302 inclusive, so 4194303 is rejected and 0 is accepted.
        /// </summary>
        private void tb_devInstance_Validating(object sender, CancelEventArgs e)
        {
            int val;
            var tb = (MetroFramework.Controls.MetroTextBox)sender;

            if (!int.TryParse(tb.Text, out val))
            {
                MetroFramework.MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_validNumber, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }

            if (val < 0 || val > 4194302)
            {
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_rangeBacInstance, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }
        }
        #endregion

        #region Network role buttons
        /// <summary>
        /// Index 0 hides both extras, index 1 shows the foreign-device panel, and any other index,
        /// including -1 when nothing is selected, shows the BDT grid.
        /// </summary>
        private void cb_networkRole_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cb_networkRole.SelectedIndex == 0)
            {
                p_foreignDev.Visible = false;
                dgv_bdt.Visible = false;
            }
            else if (cb_networkRole.SelectedIndex == 1)
            {
                p_foreignDev.Visible = true;
                dgv_bdt.Visible = false;
            }
            else
            {
                p_foreignDev.Visible = false;
                dgv_bdt.Visible = true;
            }
        }

        private void dgv_bdt_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            bool cancel = false;
            // A null FormattedValue skips validation, and UpdateInfo then still fires because
            // nothing was cancelled.
            if (e.FormattedValue != null) // In case at least one cell has been filled by the user
            {
                string messageError;
                // enabled is the row's stored check state; enabling is true only when this edit is
                // ticking the enabled column itself.
                bool enabled = (bool) dgv_bdt.Rows[e.RowIndex].Cells[0].Value;
                bool enabling = e.ColumnIndex == 0 && (bool) e.FormattedValue;
                bool fullRow = ValidateRowSelected(e.RowIndex);

                // The shared BBMD cell validator decides cancel and the message; an empty message
                // means nothing is shown.
                JalvirixBACnet.ValidateCellsBBMD(e.ColumnIndex, enabled, enabling, e.FormattedValue.ToString(), fullRow, out cancel, out messageError);
                e.Cancel = cancel;

                if (messageError != "")
                {
                    MetroFramework.MetroMessageBox.Show(TopLevelControl, messageError, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }

            if (!e.Cancel)
            {
                UpdateInfo(sender, e);
            }
        }

        /// <summary>
        /// Columns 1 to 3 are IP, port and mask in the designer's column order; the description
        /// column is not required for a full row.
        /// </summary>
        private bool ValidateRowSelected(int rowIndex)
        {
            return dgv_bdt.Rows[rowIndex].Cells[1].FormattedValue.ToString() != "" &&
                   dgv_bdt.Rows[rowIndex].Cells[2].FormattedValue.ToString() != "" &&
                   dgv_bdt.Rows[rowIndex].Cells[3].FormattedValue.ToString() != "";
        }
        #endregion

        #region State Manager
        private void b_binaryState_Click(object sender, EventArgs e)
        {
            ManageBinaryValues(sender, e);
        }

        private void b_multiState_Click(object sender, EventArgs e)
        {
            ManageMultistateValues(sender, e);
        }

        #endregion

        #region IP/IO/MSTP
        /// <summary>
        /// The MS/TP panel takes the IP panel's location, and the foreign-device panel and BDT grid
        /// are hidden because they only apply to IP.
        /// </summary>
        private void rb_MSTP_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_MSTP.Checked)
            {
                p_MSTP.Visible = true;
                p_IP.Visible = false;
                dgv_bdt.Visible = false;
                p_MSTP.Location = p_IP.Location;

                p_foreignDev.Visible = false;
                dgv_bdt.Visible = false;
            }
        }
        #endregion
        private void b_schedulers_Click(object sender, EventArgs e)
        {
            ManageSchedulers(sender, e);
        }

        private void b_trendLogs_Click(object sender, EventArgs e)
        {
            ManageTrendLogs(sender, e);
        }

        /// <summary>
        /// The extra-parameters container grows to 300 so the flow layout has room for the advanced
        /// sections, and shrinks back to 20 for just the checkbox.
        /// </summary>
        private void cb_advancedConfig_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_advancedConfig.Checked)
            {
                SetAdvancedPanels(true);
                p_advanced.Visible = true;
                p_extraParameters.Height = 300;
            }
            else
            {
                SetAdvancedPanels(false);
                p_advanced.Visible = false;
                p_extraParameters.Height = 20;
            }
        }

        private void SetAdvancedPanels(bool v)
        {
            // Binary and multistate panels share enabled_stateManager; the other sections each
            // have their own flag.
            p_advancedNC.Visible = enabled_NC;
            p_advancedBinary.Visible = enabled_stateManager;
            p_advancedMulti.Visible = enabled_stateManager;
            p_advancedCalendars.Visible = enabled_calendars;
            p_advancedSchedules.Visible = enabled_schedules;
            p_advancedTrendLogs.Visible = enabled_trendLogs;
        }
        
        /// <summary>
        /// Fires only after ValueChanged has normalised the text, so the port copied here is always
        /// a number.
        /// </summary>
        private void tb_udpPort_Validated(object sender, EventArgs e)
        {
            UpdateInfo(sender, e);

            //Update first row of bdt widget
            if (dgv_bdt.Rows.Count > 0)
            {
                dgv_bdt.Rows[0].Cells[2].Value = tb_udpPort.Text;
            }
        }

        private void b_objInfo_Click(object sender, EventArgs e)
        {
            ShowObjectsInfo(sender, e);
        }

        /// <summary>
        /// Pulls focus onto the form when empty space is clicked, moving it off the control being
        /// edited.
        /// </summary>
        private void frmInternalBacnet_MouseClick(object sender, MouseEventArgs e)
        {
            Focus();
        }

        private void cb_isntanceMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!isLoadingParams)
            {
                // Set before the dialog because reverting SelectedIndex below raises this handler
                // again, and the guard stops a second prompt.
                isLoadingParams = true;
                DialogResult dr = MetroFramework.MetroMessageBox.Show(this, Resources.warning_instanceModeChanged, "",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr != DialogResult.Yes) {
                    cb_isntanceMode.SelectedIndex = _instanceMode;
                }
                else
                {
                    InstanceModeChanged(cb_isntanceMode.SelectedIndex, e);
                }

                // Runs after either answer: after a revert it stores the old index again, after
                // Yes it stores the new one.
                _instanceMode = cb_isntanceMode.SelectedIndex;
                isLoadingParams = false;
            }
        }

        /// <summary>
        /// Lets the host hide the whole instance-mode row, label and combo together.
        /// </summary>
        internal void SetInstanceModeEnabled(bool enabled)
        {
            p_instanceMode.Visible = enabled;
        }
    }
}
