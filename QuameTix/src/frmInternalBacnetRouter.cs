/*
 * Drives a borderless settings form with a device section, an IP section (UDP port, network
 * number, network role and the dgv_bdt grid) and an MS/TP section (network number, MAC address,
 * max frames, max masters, baud rate). Nearly every edit control sends its Validated event to
 * control_Leave, which raises UpdateInfo so the host can read the public controls after each
 * committed edit. Two validators block focus from leaving on bad input: the device instance box
 * and the grid cells. The network role combo shows or hides the grid, and the object info button
 * raises ShowObjectsInfo for the host to handle.
 */
using System;
using System.Windows.Forms;
using MetroFramework;
using MetroFramework.Controls;
using System.Net;
using CSharpAnalytics;

namespace QuameTix
{
    public partial class frmInternalBacnetRouter : Form
    {
        /// <summary>
        /// Raised by control_Leave after a control passes validation; the host is expected to
        /// subscribe before the user edits anything.
        /// </summary>
        public event EventHandler UpdateInfo;
        public event EventHandler ManageNotificationClass;
        public event EventHandler ManageMultistateValues;
        public event EventHandler ManageBinaryValues;
        public event EventHandler ManageCalendars;
        public event EventHandler ManageSchedulers;
        public event EventHandler ManageTrendLogs;
        /// <summary>
        /// Raised only by b_objInfo_Click in this form.
        /// </summary>
        public event EventHandler ShowObjectsInfo;

        public bool enabled_NC = true;
        public bool enabled_stateManager = true;
        public bool enabled_calendars = true;
        public bool enabled_schedules = true;
        public bool enabled_trendLogs = true;
        public bool enabled_length64Chars = true;

        public frmInternalBacnetRouter()
        {
            // Must run first, since every control field is null until the designer code builds it.
            InitializeComponent();
            var tabOrder = new TabOrderManager(this);
            tabOrder.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);

            SetOEMResources();
            SetCustomToolTips();

            // JALVIRIX ANALYTICS - Log screen name. No interaction tracking needed in config form.
            JalvirixAnalytics.TrackScreen(this.Name);

            //DoubleBuffered of dgv_bdt
            dgv_bdt.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(dgv_bdt, true, null);
        }

        /// <summary>
        /// Overrides the selection colour set in the designer, so selected grid rows use the
        /// corporate colour instead.
        /// </summary>
        private void SetOEMResources()
        {
            dgv_bdt.RowsDefaultCellStyle.SelectionBackColor = JalvirixOEM.CorporativeColor;
            dgv_bdt.DefaultCellStyle.SelectionBackColor = JalvirixOEM.CorporativeColor;
        }

        private void SetCustomToolTips()
        {
            tt_internal.SetToolTip(tb_deviceName, Properties.Resources.tooltip_tb_deviceName);
            tt_internal.SetToolTip(tb_devInstance, Properties.Resources.tooltip_tb_devInstance);
            tt_internal.SetToolTip(tb_pwd, Properties.Resources.tooltip_tb_pwd);
            tt_internal.SetToolTip(nb_udpPort, Properties.Resources.tooltip_tb_udpPort);
            tt_internal.SetToolTip(cb_networkRole, Properties.Resources.tooltip_cb_networkRole);
            tt_internal.SetToolTip(nb_maxMasters, Properties.Resources.tooltip_tb_maxMasters);
            tt_internal.SetToolTip(nb_maxFrames, Properties.Resources.tooltip_tb_maxInfoFrames);
            tt_internal.SetToolTip(cb_baudrate, Properties.Resources.tooltip_cb_baudrate);
            tt_internal.SetToolTip(nb_macAddress, Properties.Resources.tooltip_tb_mac);
            tt_internal.ShowAlways = true;
        }

        private void control_Leave(object sender, EventArgs e)
        {
            // Runs from Validated, which fires only after Validating was not cancelled, so the
            // host never sees a value the validators rejected.
            UpdateInfo(sender, e);
        }

        private void tb_devInstance_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Accepts 0 to 4194302 inclusive; for example "4194303" or "-1" is rejected and "abc"
            // fails parsing, each cancelling so focus stays in the box.
            int auxInt;
            if (!int.TryParse(((MetroTextBox)sender).Text, out auxInt))
            {
                MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_validNumber, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }
            if (auxInt < 0 || auxInt > 4194302)
            {
                MetroMessageBox.Show(this, Properties.Resources.message_rangeBacInstance, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }
        }

        private void cb_networkRole_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Index 0 hides the grid and index 1 shows it; because the grid sits in a flow layout
            // panel, hiding it moves the MS/TP panel up. Any other index leaves visibility
            // unchanged.
            if (cb_networkRole.SelectedIndex == 0)
            {
                dgv_bdt.Visible = false;
            }
            else if (cb_networkRole.SelectedIndex == 1)
            {
                dgv_bdt.Visible = true;
            }
        }

        private void dgv_bdt_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Empty cells skip every check, so a row may be left partly blank. Column indexes
            // follow the designer order: 1 is col_IP, 2 is col_port, 3 is col_mask.
            if (e.FormattedValue != null && e.FormattedValue.ToString() != "")
            {
                switch (e.ColumnIndex)
                {
                    case 1://Local IP
                        IPAddress auxIp;
                        if (IPAddress.TryParse(e.FormattedValue.ToString(), out auxIp) == false)
                        {
                            MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_ipNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            e.Cancel = true;
                        }
                        break;
                    case 2://Port
                        int auxPort;
                        // When parsing fails auxPort is 0, so the maximum check below cannot also
                        // fire and only one message appears.
                        if (int.TryParse(e.FormattedValue.ToString(), out auxPort) == false)
                        {
                            MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_portNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            e.Cancel = true;
                        }

                        if (auxPort > 65535)
                        {
                            MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_portNOKMax, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            e.Cancel = true;
                        }
                        break;
                    case 3://Mask
                        if (System.Net.IPAddress.TryParse(e.FormattedValue.ToString(), out auxIp) == false)
                        {
                            MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_ipNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            e.Cancel = true;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private void b_objInfo_Click(object sender, EventArgs e)
        {
            ShowObjectsInfo(sender, e);
        }

        /// <summary>
        /// Clicking empty form area moves focus off the active edit control, which runs its
        /// validation and so commits the edit through control_Leave.
        /// </summary>
        private void frmInternalBacnet_MouseClick(object sender, MouseEventArgs e)
        {
            this.Focus();
        }
    }
}
