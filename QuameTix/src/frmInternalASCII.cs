/*
 * Holds the settings form for an ASCII link, and its designer part lays out notification, TCP and
 * serial panels inside one flow panel. The media combo decides which of the TCP and serial panels
 * are visible, and ApplyExtraOptions can fix that choice and lock it. Most input controls route
 * their Validated event, and the two update-mode radios their CheckedChanged event, into
 * UpdateInfo, so the subscriber can reread the public controls after each edit. The custom read
 * and write command boxes must pass NotNumericValidation before Validated, and so UpdateInfo,
 * fires for them.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using MetroFramework;
using Newtonsoft.Json.Linq;

namespace QuameTix
{
    public partial class frmInternalAscii : Form
    {
        #region EVENT HANDLERS
        /// <summary>
        /// Raised with the edited control as sender, not with this form.
        /// </summary>
        public event EventHandler UpdateInfo;
        public event EventHandler ViewSummary;
        #endregion

        #region CONSTRUCTORS
        public bool enabled_ByteOrder = true;
        public bool enabled_updateMode = true;
        public frmInternalAscii()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the tab order is built from the final control
            // tree.
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
            SetCustomTooltips();

            JalvirixAnalytics.TrackScreen(this.Name);
        }
        #endregion

        #region INIT
        /// <summary>
        /// A forcedType of -1 leaves media free; any other value is used as a combo index, for
        /// example 1 selects TCP, and setting SelectedIndex raises cb_media_SelectedIndexChanged,
        /// so the panels follow before the combo is disabled.
        /// </summary>
        internal void ApplyExtraOptions(int forcedType, int formatExtra)
        {
            // -1 is disabled
            if (forcedType != -1)
            {
                cb_media.SelectedIndex = forcedType;
                cb_media.Enabled = false;
            }
        }
        #endregion

        #region CUSTOM TOOLTIPS OVERRIDE
        // This method will change tooltips components on Designer
        // to these fields values.
        private void SetCustomTooltips()
        {
            tt_internalMBS.SetToolTip(cb_media, QuameTix.Properties.Resources.tooltip_ascii_cb_media);
            tt_internalMBS.SetToolTip(rb_updateAlways, QuameTix.Properties.Resources.tooltip_ascii_rb_updateAlways);
            tt_internalMBS.SetToolTip(rb_updateCOV, QuameTix.Properties.Resources.tooltip_ascii_rb_updateAlways);
            tt_internalMBS.SetToolTip(cb_ansRequired, QuameTix.Properties.Resources.tooltip_ascii_cb_ansRequired);
            tt_internalMBS.SetToolTip(tb_readCmd, QuameTix.Properties.Resources.tooltip_ascii_tb_readCmd);
            tt_internalMBS.SetToolTip(tb_writeCmd, QuameTix.Properties.Resources.tooltip_ascii_tb_writeCmd);
            tt_internalMBS.SetToolTip(cb_conType, QuameTix.Properties.Resources.tooltip_ascii_cb_conType);
            tt_internalMBS.SetToolTip(cb_baudrate, QuameTix.Properties.Resources.tooltip_ascii_cb_baudrate);
            tt_internalMBS.SetToolTip(cb_dataType, QuameTix.Properties.Resources.tooltip_ascii_cb_dataType);
            tt_internalMBS.SetToolTip(nb_tcpPort, QuameTix.Properties.Resources.tooltip_ascii_nb_tcpPort);
            tt_internalMBS.SetToolTip(nb_keepAlive, QuameTix.Properties.Resources.tooltip_ascii_nb_keepAlive);
        }
        #endregion

        #region EVENT FUNCTIONS

        #region CONTROL LEAVE
        private void control_Leave(object sender, EventArgs e)
        {
            UpdateInfo(sender, e);   // Must be always executed after any control Leave event
        }
        #endregion

        #region COMBOBOX SELECTED INDEX CHANGED
        /// <summary>
        /// Index 0 shows only the serial panel and 1 only the TCP panel, while any other index,
        /// including -1, falls to the last branch and shows both.
        /// </summary>
        private void cb_media_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cb_media.SelectedIndex == 0)    // RTU
            {
                p_RTUConfig.Visible = true;
                p_TCPConfig.Visible = false;
            }
            else if (cb_media.SelectedIndex == 1)   // TCP
            {
                p_RTUConfig.Visible = false;
                p_TCPConfig.Visible = true;
            }
            else // Serial+TCP
            {
                p_RTUConfig.Visible = true;
                p_TCPConfig.Visible = true;
            }
        }
        #endregion

        #region RADIO BUTTONS CHECKED CHANGED (UTILS)
        /// <summary>
        /// Moving the selection between the two radios changes the Checked state of both, so
        /// UpdateInfo is raised once for each of them.
        /// </summary>
        private void rb_updateAlways_CheckedChanged(object sender, EventArgs e)
        {
            UpdateInfo(sender, e);
        }

        private void rb_updateCOV_CheckedChanged(object sender, EventArgs e)
        {
            UpdateInfo(sender, e);
        }
        #endregion
        #endregion

        #region UTILS METHODS
        private void b_summary_Click(object sender, EventArgs e)
        {

            ViewSummary(sender, e);
        }
        #endregion

        #region NOTIFICATION
        private void cb_useCustomStrings_CheckedChanged(object sender, EventArgs e)
        {
            // Disabling the container also disables both command boxes inside it.
            p_customStrings.Enabled = cb_useCustomStrings.Checked;
        }

        /// <summary>
        /// Both checks run on every call: empty text shows only the first message, since Any is
        /// false on an empty string, while text such as "R1" fails only the second; a cancelled
        /// Validating keeps focus in the box and skips the Validated event that leads to
        /// UpdateInfo.
        /// </summary>
        private void NotNumericValidation(object sender, CancelEventArgs e)
        {
            Control ctrl = (Control)sender;
            if (ctrl.Text == "")
            {
                MetroMessageBox.Show(Application.OpenForms[0], "Please, insert a valid not blank string", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
            if (ctrl.Text.Any(x => char.IsDigit(x)))
            {
                MetroMessageBox.Show(Application.OpenForms[0], "Please, ensure string does not contain numeric values", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }
        #endregion
    }
}
