/*
 * Lets the user edit a BACnet discovery configuration in a dialog. The constructor takes the
 * config object and builds the controls. It then copies each config value into its matching box or
 * checkbox and shows only the IP or MS/TP section, depending on the config's mode. Save writes
 * every control back into the same config field and closes with OK. Cancel closes with Cancel and
 * writes nothing back. The caller reads the result through ExplorerConfig.
 */
using QuameTix.Properties;
using MetroFramework.Forms;
using System;
using System.Windows.Forms;

namespace QuameTix
{
    public partial class frmAdvDiscoverBACnet : MetroForm
    {
        /// <summary>
        /// The config being edited. It is read once when the form is built, and written to only by
        /// SaveChanges.
        /// </summary>
        private BACNetExplorerConfig _config;

        /// <summary>
        /// After Cancel this still holds exactly the values it had at construction, because
        /// SaveChanges never ran.
        /// </summary>
        public BACNetExplorerConfig ExplorerConfig
        {
            get
            {
                return _config;
            }
        }

        public frmAdvDiscoverBACnet(BACNetExplorerConfig explorerConfig)
        {
            _config = explorerConfig;

            // The controls must exist before tab order, tooltips and value loading touch them, so
            // this call has to come first.
            InitializeComponent();

            TabOrderManager tabsetup = new TabOrderManager(this);
            tabsetup.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
            SetCustomTooltips();
            LoadConfigParameters(_config);
        }

        /// <summary>
        /// The parameter shadows the field of the same name; both refer to the object passed to the
        /// constructor.
        /// </summary>
        private void LoadConfigParameters (BACNetExplorerConfig _config)
        {
            nb_IPscanStart.Value = _config.ipStartInstance;
            nb_IPscanEnd.Value = _config.ipEndInstance;
            nb_IPstep.Value = _config.ipStep;
            nb_IPtimeout.Value = _config.ipTout;
            // Setting Checked raises CheckedChanged when the state changes, so the handler shows
            // or hides the MAC sub-panel to match the loaded flag.
            cb_ipEnableMasters.Checked = _config.ipScanMSTPSlaves;
            nb_netNumber.Value = _config.ipMSTPnetNumber;
            nb_ipMACStart.Value = _config.ipSlavesStartMAC;
            nb_ipMACEnd.Value = _config.ipSlavesEndMAC;
            nb_ipMACTout.Value = _config.ipSlavesTout;

            nb_mstpStart.Value = _config.mstpStartInstance;
            nb_mstpEnd.Value = _config.mstpEndInstance;
            nb_mstpStep.Value = _config.mstpStep;
            nb_mstpTout.Value = _config.mstpTout;
            cb_mstpEnableSlaves.Checked = _config.mstpEnableSlaves;
            nb_mstpMACStart.Value = _config.mstpSlavesStartMAC;
            nb_mstpMACEnd.Value = _config.mstpSlavesEndMAC;
            nb_mstpSlaveTout.Value = _config.mstpSlavesTout;

            // Only the IP mode value keeps the IP section; every other mode keeps the MS/TP
            // section. The form's height shrinks by the hidden panel's height so no empty band is
            // left.
            if(_config.mode == BacAppModeEnum.IP)
            {
                p_mstp.Visible = false;
                this.Height -= p_mstp.Height;
            }
            else
            {
                p_ip.Visible = false;
                this.Height -= p_ip.Height;
            }
        }

        /// <summary>
        /// Each control's hover text comes from the application resources, so the wording can
        /// change without touching this code.
        /// </summary>
        private void SetCustomTooltips()
        {
            tt_advDiscoverBACnet.SetToolTip(nb_IPscanStart, Resources.tooltip_bacdisc_nb_IPscanStart);
            tt_advDiscoverBACnet.SetToolTip(nb_IPscanEnd, Resources.tooltip_bacdisc_nb_IPscanEnd);
            tt_advDiscoverBACnet.SetToolTip(nb_IPstep, Resources.tooltip_bacdisc_nb_IPstep);
            tt_advDiscoverBACnet.SetToolTip(nb_IPtimeout, Resources.tooltip_bacdisc_nb_IPtimeout);
            tt_advDiscoverBACnet.SetToolTip(cb_ipEnableMasters, Resources.tooltip_bacdisc_cb_ipEnableMasters);
            tt_advDiscoverBACnet.SetToolTip(nb_netNumber, Resources.tooltip_bacdisc_nb_netNumber);
            tt_advDiscoverBACnet.SetToolTip(nb_ipMACStart, Resources.tooltip_bacdisc_nb_ipMACStart);
            tt_advDiscoverBACnet.SetToolTip(nb_ipMACEnd, Resources.tooltip_bacdisc_nb_ipMACEnd);
            tt_advDiscoverBACnet.SetToolTip(nb_ipMACTout, Resources.tooltip_bacdisc_nb_ipMACTout);

            tt_advDiscoverBACnet.SetToolTip(nb_mstpStart, Resources.tooltip_bacdisc_nb_IP_nb_mstpStart);
            tt_advDiscoverBACnet.SetToolTip(nb_mstpEnd, Resources.tooltip_bacdisc_nb_IP_nb_mstpEnd);
            tt_advDiscoverBACnet.SetToolTip(nb_mstpStep, Resources.tooltip_bacdisc_nb_IP_nb_mstpStep);
            tt_advDiscoverBACnet.SetToolTip(nb_mstpTout, Resources.tooltip_bacdisc_nb_IP_nb_mstpTout);
            tt_advDiscoverBACnet.SetToolTip(cb_mstpEnableSlaves, Resources.tooltip_bacdisc_nb_IP_cb_mstpEnableSlaves);
            tt_advDiscoverBACnet.SetToolTip(nb_mstpMACStart, Resources.tooltip_bacdisc_nb_IP_nb_mstpMACStart);
            tt_advDiscoverBACnet.SetToolTip(nb_mstpMACEnd, Resources.tooltip_bacdisc_nb_IP_nb_mstpMACEnd);
            tt_advDiscoverBACnet.SetToolTip(nb_mstpSlaveTout, Resources.tooltip_bacdisc_nb_IP_nb_mstpSlaveTout);

            tt_advDiscoverBACnet.SetToolTip(b_save, Resources.tooltip_b_save);
            tt_advDiscoverBACnet.SetToolTip(b_cancel, Resources.tooltip_b_cancel);
        }

        /// <summary>
        /// Both sections are written back whatever the mode, so fields of the hidden section are
        /// rewritten with the values loaded into them. Each decimal is cast to int, which drops any
        /// fraction.
        /// </summary>
        private void SaveChanges ()
        {
            _config.ipStartInstance = (int)nb_IPscanStart.Value;
            _config.ipEndInstance = (int)nb_IPscanEnd.Value;
            _config.ipStep = (int)nb_IPstep.Value;
            _config.ipTout = (int)nb_IPtimeout.Value;
            _config.ipScanMSTPSlaves = cb_ipEnableMasters.Checked;
            _config.ipMSTPnetNumber = (int)nb_netNumber.Value;
            _config.ipSlavesStartMAC = (int)nb_ipMACStart.Value;
            _config.ipSlavesEndMAC = (int)nb_ipMACEnd.Value;
            _config.ipSlavesTout = (int)nb_ipMACTout.Value;

            _config.mstpStartInstance = (int)nb_mstpStart.Value;
            _config.mstpEndInstance = (int)nb_mstpEnd.Value;
            _config.mstpStep = (int)nb_mstpStep.Value;
            _config.mstpTout = (int)nb_mstpTout.Value;
            _config.mstpEnableSlaves = cb_mstpEnableSlaves.Checked;
            _config.mstpSlavesStartMAC = (int)nb_mstpMACStart.Value;
            _config.mstpSlavesEndMAC = (int)nb_mstpMACEnd.Value;
            _config.mstpSlavesTout = (int)nb_mstpSlaveTout.Value;
        }
    
        /// <summary>
        /// Saving runs before DialogResult is set, so a caller that checks for OK then reads
        /// ExplorerConfig sees the new values.
        /// </summary>
        private void b_save_Click(object sender, EventArgs e)
        {
            SaveChanges();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// This keeps the MAC range and timeout panel visible only while the checkbox is ticked.
        /// </summary>
        private void cb_ipEnableMasters_CheckedChanged(object sender, EventArgs e)
        {
            p_ipMSTPMasters.Visible = cb_ipEnableMasters.Checked;
        }

        /// <summary>
        /// This is the same rule as the IP section, applied to the MS/TP slave range panel.
        /// </summary>
        private void cb_mstpEnableSlaves_CheckedChanged(object sender, EventArgs e)
        {
            p_mstpSlaves.Visible = cb_mstpEnableSlaves.Checked;
        }
    }
}
