/*
 * Edits a device's settings: name, instance and password, an IP or MS/TP transport, a network role
 * that picks between a foreign-device panel and a BDT grid, and an optional advanced section. Each
 * input is checked in a Validating handler. On failure the handler shows a message box and sets
 * e.Cancel, which keeps focus in the control. Once a control passes, its Validated handler raises
 * UpdateInfo so the subscriber can store the value. The buttons raise the Manage* and
 * ShowObjectsInfo events, so this form stores no project data itself.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Net;

namespace QuameTix
{
    public partial class frmInternalBacnet : Form
    {
        #region Variables y Propiedades



        /// <summary>
        /// SetAdvancedPanels reads these flags only when the advanced checkbox is toggled, so a
        /// change made while the section is open shows on the next toggle. enabled_stateManager
        /// drives both the binary and the multistate panels.
        /// </summary>
        public bool enabled_NC = true;
        public bool enabled_stateManager = true;
        public bool enabled_calendars = true;
        public bool enabled_schedules = true;
        public bool enabled_trendLogs = true;

        /// <summary>
        /// This is read once in the constructor; after that, EnableBACNameLength changes the combo
        /// box directly.
        /// </summary>
        public bool enabled_length64Chars = true;

        #endregion


        #region Constructor

        public frmInternalBacnet()
        {
            // This must run first, because the tab order, tooltips and grid settings below all use
            // the controls it creates.
            InitializeComponent();

            // The tab order is assigned only after every control exists, using the AcrossFirst
            // scheme.
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);

            SetOEMResources();
            SetCustomToolTips();

            JalvirixAnalytics.TrackScreen(this.Name);


            // DoubleBuffered is a protected property of Control, so it is set through reflection
            // with the NonPublic and Instance flags to turn on buffered painting for the grid.
            this.dgv_bdt.GetType().GetProperty("DoubleBuffered",
            System.Reflection.BindingFlags.Instance |
            System.Reflection.BindingFlags.NonPublic)
            .SetValue(dgv_bdt, true, null);

            
            // Field initializers run before the constructor body, so at this point the flag is
            // still its default true.
            cb_maxNameLength.Enabled = enabled_length64Chars;

        }


        private void SetOEMResources()
        {
            // Both the row style and the default style get the colour, because a row style
            // selection colour takes precedence over the default one; setting both replaces the
            // fixed blue from the designer.
            dgv_bdt.RowsDefaultCellStyle.SelectionBackColor = JalvirixOEM.CorporativeColor;
            dgv_bdt.DefaultCellStyle.SelectionBackColor = JalvirixOEM.CorporativeColor;
        }

        private void SetCustomToolTips()
        {
            tt_internal.SetToolTip(tb_deviceName, QuameTix.Properties.Resources.tooltip_tb_deviceName);
            tt_internal.SetToolTip(tb_devInstance, QuameTix.Properties.Resources.tooltip_tb_devInstance);
            tt_internal.SetToolTip(tb_pwd, QuameTix.Properties.Resources.tooltip_tb_pwd);
            tt_internal.SetToolTip(rb_IP, QuameTix.Properties.Resources.tooltip_rb_IP);
            tt_internal.SetToolTip(rb_MSTP, QuameTix.Properties.Resources.tooltip_rb_IP);
            tt_internal.SetToolTip(tb_udpPort, QuameTix.Properties.Resources.tooltip_tb_udpPort);
            tt_internal.SetToolTip(cb_networkRole, QuameTix.Properties.Resources.tooltip_cb_networkRole);
            tt_internal.SetToolTip(tb_bbmdIP, QuameTix.Properties.Resources.tooltip_tb_bbmdIP);
            tt_internal.SetToolTip(tb_registrationTTL, QuameTix.Properties.Resources.tb_registrationTTL);
            tt_internal.SetToolTip(tb_maxMasters, QuameTix.Properties.Resources.tooltip_tb_maxMasters);
            tt_internal.SetToolTip(tb_maxInfoFrames, QuameTix.Properties.Resources.tooltip_tb_maxInfoFrames);
            tt_internal.SetToolTip(cb_baudrate, QuameTix.Properties.Resources.tooltip_cb_baudrate);
            tt_internal.SetToolTip(tb_mac, QuameTix.Properties.Resources.tooltip_tb_mac);
            tt_internal.SetToolTip(b_notifClass, QuameTix.Properties.Resources.tooltip_b_notifClass);
            tt_internal.SetToolTip(b_binaryState, QuameTix.Properties.Resources.tooltip_b_binaryValues);
            tt_internal.SetToolTip(b_multiState, QuameTix.Properties.Resources.tooltip_b_multistateValues);
            tt_internal.SetToolTip(b_calendars, QuameTix.Properties.Resources.tooltip_b_calendars);
            tt_internal.SetToolTip(b_schedulers, QuameTix.Properties.Resources.tooltip_b_schedulers);
            tt_internal.SetToolTip(b_trendLogs, QuameTix.Properties.Resources.tooltip_b_trendLogs);

            // With ShowAlways, tooltips appear even when this form is not the active window.
            tt_internal.ShowAlways = true;
            
        }
        #endregion


        #region General Control EventHandlers
        /// <summary>
        /// This handler is necessary to update the project info.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void control_Leave(object sender, EventArgs e)
        {
            // The event is invoked directly with the changed control as sender, so a subscriber
            // must be attached before any control can validate.
            UpdateInfo(sender, e);
        }

        private void rb_IP_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged also fires when the button is unchecked; only the newly checked state
            // does anything. Replaying the role handler restores the foreign-device panel or the
            // grid that rb_MSTP_CheckedChanged hid.
            if (rb_IP.Checked)
            {
                p_IP.Visible = true;
                p_MSTP.Visible = false;
                cb_networkRole_SelectedIndexChanged(sender, e);
            }
        }
        #endregion

        #region Notification Class
        private void b_notifClass_Click(object sender, EventArgs e)
        {
            ManageNotificationClass(sender, e);
        }
        #endregion

        #region Calendars
        private void b_calendars_Click(object sender, EventArgs e)
        {
            ManageCalendars(sender, e);
        }
        #endregion

        #region IP Panel
        private void tb_bbmdIP_Validating(object sender, CancelEventArgs e)
        {
            IPAddress ipAddress;
            MetroFramework.Controls.MetroTextBox textbox = (MetroFramework.Controls.MetroTextBox)(sender);
            if (!IPAddress.TryParse(textbox.Text, out ipAddress) || HasPaddingZeros(textbox.Text))
            {
                MetroFramework.MetroMessageBox.Show(this.TopLevelControl, QuameTix.Properties.Resources.message_ipNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // Cancelling also suppresses Validated, so control_Leave never passes a refused
                // address to UpdateInfo.
                e.Cancel = true;
            }

        }

        private bool HasPaddingZeros(string text)
        {
            //First Character might be 0
            if (text.StartsWith("0"))
            {
                return true;
            }

            //Verify padding zeros in every block
            for (Match m = Regex.Match(text, @"\d+"); m.Success; m = m.NextMatch())
            {
                // A block that is exactly "0" is allowed; only a multi-digit block with a leading
                // zero counts as padding.
                if (m.Value.StartsWith("0") && m.Value.Length != 1)
                {
                    return true;
                }
            }
            return false;
        }
        private void tb_udpPort_Validating(object sender, CancelEventArgs e)
        {
            int temp;
            MetroFramework.Controls.MetroTextBox textbox = (MetroFramework.Controls.MetroTextBox)(sender);
            // Text such as "70000" parses as Int32 and so passes this step, but the check below
            // rejects it with its own maximum-port message.
            if (!int.TryParse(textbox.Text, out temp))
            {
                MetroFramework.MetroMessageBox.Show(this.TopLevelControl, QuameTix.Properties.Resources.message_portNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }
            if (Convert.ToInt32(textbox.Text) > 65535)
            {
                MetroFramework.MetroMessageBox.Show(this.TopLevelControl, QuameTix.Properties.Resources.message_portNOKMax, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Shared by the registration TTL, max masters and max info frames boxes; it checks only
        /// that the text parses as Int32, with no range.
        /// </summary>
        private void integerValidation(object sender, CancelEventArgs e)
        {
            int temp;
            MetroFramework.Controls.MetroTextBox textbox = (MetroFramework.Controls.MetroTextBox)(sender);
            if (!int.TryParse(textbox.Text, out temp))
            {
                MetroFramework.MetroMessageBox.Show(this.TopLevelControl, QuameTix.Properties.Resources.message_validNumber, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }
        }


        private void tb_devInstance_Validating(object sender, CancelEventArgs e)
        {
            int temp;
            MetroFramework.Controls.MetroTextBox textbox = (MetroFramework.Controls.MetroTextBox)(sender);
            if (!int.TryParse(textbox.Text, out temp))
            {
                MetroFramework.MetroMessageBox.Show(this.TopLevelControl, QuameTix.Properties.Resources.message_validNumber, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }

            // The accepted range is 0 to 4194302 inclusive, so 4194303 is rejected with the range
            // message instead of the number message.
            if (temp < 0 || temp > 4194302)
            {
                MetroFramework.MetroMessageBox.Show(this, QuameTix.Properties.Resources.message_rangeBacInstance, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }
        }

        private void cb_networkRole_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The three items come from resources. Index 0 hides both extras, index 1 shows the
            // foreign-device panel, and any other index, including -1 when nothing is selected,
            // shows the BDT grid.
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
        #endregion

        #region BDT Table
        /// <summary>
        /// Column 0 is the enabled checkbox and column 4 the description, and neither is checked.
        /// Columns 1 and 3 must parse as IP addresses, with no padding-zero test, and column 2 must
        /// be an Int32 no greater than 65535. An empty cell skips every check.
        /// </summary>
        private void dgv_bdt_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            //Ignore blank values
            if (e.FormattedValue != null && e.FormattedValue.ToString() != "")
            {
                //IP validation
                if (e.ColumnIndex == 1 || e.ColumnIndex == 3)
                {
                    IPAddress ipAddress;
                    if (!IPAddress.TryParse(e.FormattedValue.ToString(), out ipAddress))
                    {
                        MetroFramework.MetroMessageBox.Show(this.TopLevelControl, QuameTix.Properties.Resources.message_ipNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                    }
                }
                //Port validation
                else if (e.ColumnIndex == 2)
                {
                    int tempPort;
                    if (!int.TryParse(e.FormattedValue.ToString(), out tempPort))
                    {
                        MetroFramework.MetroMessageBox.Show(this.TopLevelControl, QuameTix.Properties.Resources.message_portNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                    }
                    else if (tempPort > 65535)
                    {
                        MetroFramework.MetroMessageBox.Show(this.TopLevelControl, QuameTix.Properties.Resources.message_portNOKMax, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                    }
                }
            }
        }


        #endregion

        #region Advanced Options
        #region 5.1.2 State manager EventHandler methods

        private void b_binaryState_Click(object sender, EventArgs e)
        {
            ManageBinaryValues(sender, e);
        }

        private void b_multiState_Click(object sender, EventArgs e)
        {
            ManageMultistateValues(sender, e);
        }

        #endregion

        #region 5.1.3 Schedulers EventHandler methods
        private void rb_MSTP_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_MSTP.Checked)
            {
                p_MSTP.Visible = true;
                p_IP.Visible = false;
                dgv_bdt.Visible = false;

                // The MS/TP panel takes over the spot of the now hidden IP panel.
                p_MSTP.Location = p_IP.Location;

                // These are hidden whatever the network role is; rb_IP_CheckedChanged brings back
                // the right one by replaying the role handler.
                p_foreignDev.Visible = false;
                dgv_bdt.Visible = false;
            }
        }

        private void b_schedulers_Click(object sender, EventArgs e)
        {
            ManageSchedulers(sender, e);
        }
        #endregion

        #region 5.1.4 Trend Logs EventHandler methods
        private void b_trendLogs_Click(object sender, EventArgs e)
        {
            ManageTrendLogs(sender, e);
        }
        #endregion

        #endregion

        private void cb_advancedConfig_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_advancedConfig.Checked)
            {
                this.SetAdvancedPanels(true);

                p_advanced.Visible = true;
                // A height of 300 makes room for the advanced panels; 20 in the else branch leaves
                // only the checkbox visible.
                p_extraParameters.Height = 300;
            }
            else
            {
                this.SetAdvancedPanels(false);

                p_advanced.Visible = false;
                p_extraParameters.Height = 20;
            }
        }

        private void SetAdvancedPanels(bool v)
        {
            // Each panel's visibility comes straight from its enabled_ flag. The panels stay
            // hidden anyway while p_advanced is hidden.
            this.p_advancedNC.Visible = enabled_NC;
            this.p_advancedBinary.Visible = enabled_stateManager;
            this.p_advancedMulti.Visible = enabled_stateManager;
            this.p_advancedCalendars.Visible = enabled_calendars;
            this.p_advancedSchedules.Visible = enabled_schedules;
            this.p_advancedTrendLogs.Visible = enabled_trendLogs;
        }

        private void tb_udpPort_Validated(object sender, EventArgs e)
        {
            // UpdateInfo is raised first. The port text is then copied into the port cell (column
            // 2) of the first grid row only, if any rows exist.
            UpdateInfo(sender, e);
            if (dgv_bdt.Rows.Count > 0)
            {
                dgv_bdt.Rows[0].Cells[2].Value = this.tb_udpPort.Text;
            }
        }

        #region Debug EventHandlers
        private void b_objInfo_Click(object sender, EventArgs e)
        {
            ShowObjectsInfo(sender, e);
        }
        #endregion

        private void tb_mac_Validating(object sender, CancelEventArgs e)
        {
            int tempMac = 0;
            // The MAC is accepted only when JalvirixUtils.CheckInteger passes it for the range 0
            // to 127.
            if (!JalvirixUtils.CheckInteger(tb_mac.Text, out tempMac, 0, 127))
            {
                MetroFramework.MetroMessageBox.Show(this.TopLevelControl, QuameTix.Properties.Resources.message_validNumber, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }
        }

        private void frmInternalBacnet_MouseClick(object sender, MouseEventArgs e)
        {
            // Taking focus here makes the control being left run its Validating and Validated
            // handlers, so a click on empty space commits or rejects the pending edit.
            this.Focus();
        }

        private void cb_maxNameLength_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 limits the name to 32 characters. A 40-character name is cut by
            // JalvirixUtils.TruncateString to that limit, and UpdateInfo is raised with
            // tb_deviceName as sender, because this programmatic change does not go through
            // Validated. Choosing 64 only raises the limit, so the text needs no change.
            if(cb_maxNameLength.SelectedIndex == 0)
            {
                //Truncates 32 chars if needed
                this.tb_deviceName.MaxLength = 32;
                this.tb_deviceName.Text = JalvirixUtils.TruncateString(this.tb_deviceName.Text, tb_deviceName.MaxLength);

                this.UpdateInfo(this.tb_deviceName, e);

            }
            else
            {
                this.tb_deviceName.MaxLength = 64;
            }
        }

        /// <summary>
        /// Lets the owner enable or disable the length choice after construction, instead of
        /// relying on enabled_length64Chars.
        /// </summary>
        internal void EnableBACNameLength(bool lengthEnabled)
        {
            cb_maxNameLength.Enabled = lengthEnabled;
        }

        #region Events and Event Raisers
        /// <summary>
        /// Raised by control_Leave, tb_udpPort_Validated and the name-length handler, with the
        /// changed control as sender.
        /// </summary>
        public event EventHandler UpdateInfo;

        /// <summary>
        /// Each Manage* event is raised by the matching button's Click handler with the button as
        /// sender; the subscriber does the actual editing.
        /// </summary>
        public event EventHandler ManageNotificationClass;
        public event EventHandler ManageMultistateValues;
        public event EventHandler ManageBinaryValues;
        public event EventHandler ManageCalendars;
        public event EventHandler ManageSchedulers;
        public event EventHandler ManageTrendLogs;

        /// <summary>
        /// Raised by the b_objInfo Click handler.
        /// </summary>
        public event EventHandler ShowObjectsInfo;

        #endregion
    }
}
