/*
 * Shows the settings panel for a slave device reached over a serial (RTU) link, TCP or both, and
 * reports edits to its owner through events instead of storing the settings itself. Most inputs
 * pass through control_Leave into UpdateInfo. The summary button raises ViewSummary, and an
 * address-mode change the user confirms raises AddressModeChanged. The owner shows or hides the
 * optional sections with the Set... methods and ApplyExtraOptions after construction. Picking a
 * media index switches which of the RTU and TCP sections are visible.
 */
using System;
using System.Windows.Forms;
using QuameTix.Properties;
using MetroFramework;

namespace QuameTix.Protocols.MB.Internal
{
    public partial class frmInternalMBS : Form
    {
        /// <summary>
        /// Raised with the changed control as sender and with no null check, so a subscriber must
        /// be attached before any bound control validates or a radio button toggles.
        /// </summary>
        public event EventHandler UpdateInfo;
        public event EventHandler ViewSummary;

        /// <summary>
        /// The sender is the newly chosen address-mode index as a boxed int, not a control.
        /// </summary>
        public event EventHandler AddressModeChanged;

        private void frmInternalMBS_Load(object sender, EventArgs e)
        {
            // Builds the tab order and reports the form name to analytics each time the form
            // loads.
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();

            JalvirixAnalytics.TrackScreen(Name);
        }

        /// <summary>
        /// These flags are read only by the constructor body, which runs after the field
        /// initializers, so changing them later has no effect; use the Set... methods instead.
        /// </summary>
        public bool enabled_ByteOrder = true;
        public bool enabled_updateMode = true;
        public bool enabled_addressMode = false;
        public bool enabled_commLossTout = false;
        /// <summary>
        /// Last accepted address-mode index, used to restore the combo box when the user declines a
        /// change.
        /// </summary>
        public int _addressMode;

        /// <summary>
        /// While true, cb_addressMode_SelectedIndexChanged does nothing. The owner sets it around
        /// programmatic loads, and the handler sets it so that its own revert does not prompt
        /// again.
        /// </summary>
        public bool isLoadingParams = false;// Avoid multiple calls of addressmodeChanged.
        public frmInternalMBS()
        {
            InitializeComponent();
            SetCustomTooltips();
            

            p_byteOrder.Visible = enabled_ByteOrder;
            p_notification.Visible = enabled_updateMode;
            p_addressMode.Visible = enabled_addressMode;
            p_commLossTout.Visible = enabled_commLossTout;
        }

        internal void SetByteOrderEnabled(bool enabled)
        {
            p_byteOrder.Visible = enabled;
        }

        internal void SetUpdateModeEnabled(bool enabled)
        {
            p_notification.Visible = enabled;
        }

        /// <summary>
        /// With legacy mode off, the third address-mode entry is removed. A second call would
        /// remove whatever is then at index 2, and RemoveAt throws if fewer than three items
        /// remain.
        /// </summary>
        internal void SetAddressModeEnabled(bool enabled, bool enableLegacyMode = true)
        {
            p_addressMode.Visible = enabled;

            if (enableLegacyMode == false)
            {
                cb_addressMode.Items.RemoveAt(2);
            }
        }

        internal void SetCommLossEnabled(bool enabled)
        {
            p_commLossTout.Visible = enabled;
        }

        /// <summary>
        /// A forcedType of -1 leaves the media choice editable; any other value selects that media
        /// index and locks it. The summary panel is always shown, and formatExtra picks the analog
        /// format index.
        /// </summary>
        internal void ApplyExtraOptions(int forcedType, int formatExtra)
        {
            if (forcedType != -1)
            {
                cb_media.SelectedIndex = forcedType;
                cb_media.Enabled = false;
            }

            p_mbsSummary.Visible = true;

            cb_analogFormat.SelectedIndex = formatExtra;
        }

        private void SetCustomTooltips()
        {
            tt_internalMBS.SetToolTip(cb_byteOrder, Resources.tooltip_mbs_cb_byteOrder);
            tt_internalMBS.SetToolTip(cb_media, Resources.tooltip_mbs_cb_media);
            tt_internalMBS.SetToolTip(rb_updateAlways, Resources.tooltip_mbs_rb_updateAlways);
            tt_internalMBS.SetToolTip(rb_updateCOV, Resources.tooltip_mbs_rb_updateAlways);
            tt_internalMBS.SetToolTip(nb_commLossTout, Resources.tooltip_nb_commLossTout);


            tt_internalMBS.SetToolTip(cb_conType, Resources.tooltip_mbs_cb_conType);
            tt_internalMBS.SetToolTip(cb_baudrate, Resources.tooltip_mbs_cb_baudrate);
            tt_internalMBS.SetToolTip(cb_dataType, Resources.tooltip_mbs_cb_dataType);
            tt_internalMBS.SetToolTip(nb_slaveNumber, Resources.tooltip_mbs_nb_slaveNumber);

            tt_internalMBS.SetToolTip(nb_tcpPort, Resources.tooltip_mbs_nb_tcpPort);
            tt_internalMBS.SetToolTip(nb_keepAlive, Resources.tooltip_mbs_nb_keepAlive);
        }

        private void control_Leave(object sender, EventArgs e)
        {
            UpdateInfo(sender, e);
        }

        private void cb_addressMode_Validated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Asks for confirmation. On No, the index is reset to _addressMode; that re-enters this
        /// handler but is skipped by the flag. In both cases _addressMode ends up holding the index
        /// now shown.
        /// </summary>
        private void cb_addressMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!isLoadingParams) // Do not execute the event when we are loading params from the unit
            {
                isLoadingParams = true;
                if (MetroMessageBox.Show(this, Resources.warning_addressModeChanged, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    cb_addressMode.SelectedIndex = _addressMode; // Set the combobox value as if no changed was done
                }
                else
                {
                    AddressModeChanged(cb_addressMode.SelectedIndex, e);
                }

                _addressMode = cb_addressMode.SelectedIndex;
                isLoadingParams = false;
            }
        }

        private void cb_addressMode_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Index 0 shows RTU only, and 1 shows TCP in the RTU panel's place. Any other index shows
        /// both, with TCP 3 pixels below RTU; e.g. RTU at Y 100 with height 150 puts TCP at Y 253.
        /// </summary>
        private void cb_media_SelectedIndexChanged(object sender, EventArgs e)
        {
            // RTU
            if (cb_media.SelectedIndex == 0)
            {
                p_RTUConfig.Visible = true;
                p_TCPConfig.Visible = false;
            }
            // TCP
            else if (cb_media.SelectedIndex == 1)
            {
                p_RTUConfig.Visible = false;
                p_TCPConfig.Location = p_RTUConfig.Location;
                p_TCPConfig.Visible = true;
            }
            // TCPandRTU
            else
            {
                p_RTUConfig.Visible = true;
                p_TCPConfig.Location = p_RTUConfig.Location;
                p_TCPConfig.Location = new System.Drawing.Point(p_TCPConfig.Location.X, p_TCPConfig.Location.Y + p_RTUConfig.Height + 3);
                p_TCPConfig.Visible = true;
            }
        }

        private void rb_updateAlways_CheckedChanged(object sender, EventArgs e)
        {
            UpdateInfo(sender, e);
        }

        private void rb_updateCOV_CheckedChanged(object sender, EventArgs e)
        {
            UpdateInfo(sender, e);
        }

        private void b_summary_Click(object sender, EventArgs e)
        {
            ViewSummary(sender, e);
        }

        private void cb_dataType_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Rewrites the box text with a checked port. Text that does not parse, exceeds 65535 or
        /// equals 23 shows a message and is replaced by 47808; e.g. entering 23 leaves 47808.
        /// </summary>
        private void nb_tcpPort_ValueChanged(object sender, EventArgs e)
        {
            int port;
            bool error = false;
            NumericBoxEx nb = (NumericBoxEx)sender;

            if (!int.TryParse(nb.Text, out port))
            {
                MetroMessageBox.Show(TopLevelControl, Resources.message_portNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                error = true;
            }
            else if (Convert.ToInt32(nb.Text) > 65535)
            {
                MetroMessageBox.Show(TopLevelControl, Resources.message_portNOKMax, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                error = true;
            }
            else if (Convert.ToInt32(nb.Text) == 23)
            {
                MetroMessageBox.Show(TopLevelControl, Resources.message_portReserved, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                error = true;
            }

            // This also covers the failed-parse case, where TryParse left port at 0.
            if (error) port = 47808;

            nb.Text = port.ToString();
        }
    }
}
