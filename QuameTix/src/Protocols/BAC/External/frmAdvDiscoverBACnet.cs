/*
 * Modal dialog that edits the BACnet discovery settings held in a BACNetExplorerConfig: instance
 * range, step and timeout for IP and MS/TP scans, plus an optional MAC-range scan for each. On
 * Load it sets tab order and tooltips, copies the config into the controls, hides the panel for
 * the mode not in use, and only then hooks change events so later edits mark the form modified.
 * Save copies every control back into the config and closes with OK; Cancel or Esc closes with
 * Cancel without writing, and Esc asks for confirmation first if anything was edited.
 */
using System;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;
using QuameTix.Properties;
using MetroFramework;
using MetroFramework.Forms;

namespace QuameTix.Protocols.BAC.External
{
    public partial class frmAdvDiscoverBACnet : MetroForm
    {
        /// <summary>
        /// Read by the Esc handler to decide whether to confirm before closing; cleared at the end
        /// of Load so only edits made after loading count.
        /// </summary>
        private bool formModified;

        /// <summary>
        /// The config passed to the constructor; SaveChanges writes into it and ExplorerConfig
        /// hands it back to the caller.
        /// </summary>
        private BACNetExplorerConfig _config;

        public BACNetExplorerConfig ExplorerConfig
        {
            get{return _config;}
        }
        
        /// <param name="isRouter">If router mode, then the title is different</param>
        public frmAdvDiscoverBACnet(BACNetExplorerConfig explorerConfig, bool isRouter = false)
        {
            Owner = Program.GetMainForm();
            _config = explorerConfig;
            InitializeComponent();
            
            // The router title is used only in MS/TP mode; in IP mode the MS/TP panel is hidden
            // anyway.
            if (_config.mode == BacnetExplorerMode.MSTP && isRouter)
            {
                 l_mstpTitle.Text = Resources.discoverAdv_routerTitle;
            }
        JalvirixAnalytics.TrackScreen(Name);
        }

        /// <summary>
        /// The parameter shadows the field of the same name; Load passes in that field.
        /// </summary>
        private void LoadConfigParameters(BACNetExplorerConfig _config)
        {
            nb_IPscanStart.Value = _config.IpStartInstance;
            nb_IPscanEnd.Value = _config.IpEndInstance;
            nb_IPstep.Value = _config.IpStep;
            nb_IPtimeout.Value = _config.IpTout;

            // Assigning Checked raises CheckedChanged when the value differs, and that handler
            // sets the visibility of the MAC-range sub-panel.
            cb_ipEnableMasters.Checked = _config.IpScanMSTPSlaves;
            nb_netNumber.Value = _config.IpMSTPnetNumber;
            nb_ipMACStart.Value = _config.IpSlavesStartMAC;
            nb_ipMACEnd.Value = _config.IpSlavesEndMAC;
            nb_ipMACTout.Value = _config.IpSlavesTout;

            nb_mstpStart.Value = _config.MstpStartInstance;
            nb_mstpEnd.Value = _config.MstpEndInstance;
            nb_mstpStep.Value = _config.MstpStep;
            nb_mstpTout.Value = _config.MstpTout;

            cb_mstpEnableSlaves.Checked = _config.MstpEnableSlaves;
            nb_mstpMACStart.Value = _config.MstpSlavesStartMAC;
            nb_mstpMACEnd.Value = _config.MstpSlavesEndMAC;
            nb_mstpSlaveTout.Value = _config.MstpSlavesTout;

            // Both panels sit stacked in the table layout, so the form shrinks by the height of
            // the hidden one to leave no empty gap; this runs once per Load.
            if (_config.mode == BacnetExplorerMode.IP)
            {
                p_mstp.Visible = false;
                Height = Height - p_mstp.Height;
            }
            else
            {
                p_ip.Visible = false;
                Height = Height - p_ip.Height;
            }
        }

        private void SetCustomTooltips()
        {
            tt_advDiscoverBACnet.SetToolTip(nb_IPscanStart, Properties.Resources.tooltip_bacdisc_nb_IPscanStart);
            tt_advDiscoverBACnet.SetToolTip(nb_IPscanEnd, Properties.Resources.tooltip_bacdisc_nb_IPscanEnd);
            tt_advDiscoverBACnet.SetToolTip(nb_IPstep, Properties.Resources.tooltip_bacdisc_nb_IPstep);
            tt_advDiscoverBACnet.SetToolTip(nb_IPtimeout, Properties.Resources.tooltip_bacdisc_nb_IPtimeout);

            tt_advDiscoverBACnet.SetToolTip(cb_ipEnableMasters, Properties.Resources.tooltip_bacdisc_cb_ipEnableMasters);
            tt_advDiscoverBACnet.SetToolTip(nb_netNumber, Properties.Resources.tooltip_bacdisc_nb_netNumber);
            tt_advDiscoverBACnet.SetToolTip(nb_ipMACStart, Properties.Resources.tooltip_bacdisc_nb_ipMACStart);
            tt_advDiscoverBACnet.SetToolTip(nb_ipMACEnd, Properties.Resources.tooltip_bacdisc_nb_ipMACEnd);
            tt_advDiscoverBACnet.SetToolTip(nb_ipMACTout, Properties.Resources.tooltip_bacdisc_nb_ipMACTout);

            tt_advDiscoverBACnet.SetToolTip(nb_mstpStart, Properties.Resources.tooltip_bacdisc_nb_IP_nb_mstpStart);
            tt_advDiscoverBACnet.SetToolTip(nb_mstpEnd, Properties.Resources.tooltip_bacdisc_nb_IP_nb_mstpEnd);
            tt_advDiscoverBACnet.SetToolTip(nb_mstpStep, Properties.Resources.tooltip_bacdisc_nb_IP_nb_mstpStep);
            tt_advDiscoverBACnet.SetToolTip(nb_mstpTout, Properties.Resources.tooltip_bacdisc_nb_IP_nb_mstpTout);

            tt_advDiscoverBACnet.SetToolTip(cb_mstpEnableSlaves, Properties.Resources.tooltip_bacdisc_nb_IP_cb_mstpEnableSlaves);
            tt_advDiscoverBACnet.SetToolTip(nb_mstpMACStart, Properties.Resources.tooltip_bacdisc_nb_IP_nb_mstpMACStart);
            tt_advDiscoverBACnet.SetToolTip(nb_mstpMACEnd, Properties.Resources.tooltip_bacdisc_nb_IP_nb_mstpMACEnd);
            tt_advDiscoverBACnet.SetToolTip(nb_mstpSlaveTout, Properties.Resources.tooltip_bacdisc_nb_IP_nb_mstpSlaveTout);

            tt_advDiscoverBACnet.SetToolTip(b_save, Properties.Resources.tooltip_b_save);
            tt_advDiscoverBACnet.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
        }

        /// <summary>
        /// Each decimal is cast to int, with the range already held to each box's Minimum and
        /// Maximum, such as 0 to 4194302 for instances. Fields for both modes are written whatever
        /// the mode, so values on the hidden panel return to the config as they were loaded.
        /// </summary>
        private void SaveChanges()
        {
            _config.IpStartInstance   = (int)nb_IPscanStart.Value;
            _config.IpEndInstance        = (int)nb_IPscanEnd.Value;
            _config.IpStep            = (int)nb_IPstep.Value;
            _config.IpTout            = (int)nb_IPtimeout.Value;

            _config.IpScanMSTPSlaves=     cb_ipEnableMasters.Checked;     
            _config.IpMSTPnetNumber=     (int)nb_netNumber.Value;        
            _config.IpSlavesStartMAC=     (int)nb_ipMACStart.Value;       
            _config.IpSlavesEndMAC=     (int)nb_ipMACEnd.Value;       
            _config.IpSlavesTout=     (int)nb_ipMACTout.Value; 

            _config.MstpStartInstance = (int)nb_mstpStart.Value;
            _config.MstpEndInstance      = (int)nb_mstpEnd.Value;
            _config.MstpStep          = (int)nb_mstpStep.Value;
            _config.MstpTout          = (int)nb_mstpTout.Value;

            _config.MstpEnableSlaves=     cb_mstpEnableSlaves.Checked;     
            _config.MstpSlavesStartMAC=     (int)nb_mstpMACStart.Value;       
            _config.MstpSlavesEndMAC=     (int)nb_mstpMACEnd.Value;       
            _config.MstpSlavesTout=     (int)nb_mstpSlaveTout.Value; 
        }

        /// <summary>
        /// The config is written before DialogResult is set, so a caller that sees OK finds the new
        /// values in place.
        /// </summary>
        private void b_save_Click(object sender, EventArgs e)
        {
            SaveChanges();
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Nothing is written back here, so the config keeps its loaded values.
        /// </summary>
        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Attached to the input controls by EventsChangedOnForm in Load.
        /// </summary>
        private void InputControls_OnChange(object sender, EventArgs e)
        {
            formModified = true;
        }


       private void cb_ipEnableMasters_CheckedChanged(object sender, EventArgs e)
        {
            p_ipMSTPMasters.Visible = cb_ipEnableMasters.Checked;
        }

        private void cb_mstpEnableSlaves_CheckedChanged(object sender, EventArgs e)
        {
            p_mstpSlaves.Visible = cb_mstpEnableSlaves.Checked;
        }
        
       
        private void frmAdvDiscoverBACnet_Load(object sender, EventArgs e)
        {
            // Tab order is set before the values are loaded and before change events are hooked.
            var tom = new TabOrderManager(this);
            tom.SetTabOrder();

            SetCustomTooltips();

            LoadConfigParameters(_config);

            // Hooked after LoadConfigParameters, so filling the controls from the config does not
            // raise this handler.
            JalvirixUtils.CommonUtils.EventsChangedOnForm(this, InputControls_OnChange);
            formModified = false;
        }

        private void frmAdvDiscoverBACnet_KeyDown(object sender, KeyEventArgs e)
        {
            
            // KeyPreview is on, so the form receives Esc even when a child control has focus; Esc
            // with any modifier held is ignored.
            if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None) //handle ESC
            {
                if (formModified)
                {
                    if (MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_closeForm, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                    {
                        // The null sender and arguments are fine because b_cancel_Click does not
                        // read them.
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
