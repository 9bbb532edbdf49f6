/*
 * Edits the settings of a KNX HVAC node: physical address, operating mode, temperature sensor, fan
 * speed and vane or air louver position. InitializeComponent wires each group's checkboxes and DPT
 * combo to one shared handler. On any change, that handler reads every control in the group into a
 * new settings object and raises the group's event with that object as sender, so the host always
 * gets a full snapshot of the group. The four group handlers stay silent while autocheckNode is
 * true. The address box must pass validation before its Validated handler raises UpdateInfo.
 */
using System;
using System.Windows.Forms;

namespace QuameTix.Protocols.KNX.Internal.HVAC
{
    public partial class frmInternalKNX_HVAC : Form
    {
        /// <summary>
        /// Read by all four group handlers (OpMode, TempSensor, FanSpeed, VanePos). UpdateFormInfo
        /// does not read it, so address and external-address changes still report while it is set.
        /// </summary>
        public bool autocheckNode;
        /// <summary>
        /// Holds the visibility last applied by SetVanesPosition.
        /// </summary>
        public bool enabled_vanePosition;

        #region Events
        /// <summary>
        /// UpdateInfo passes on the original control as sender. The other four pass a settings
        /// object as sender. Each is raised with Invoke on the field, so the host must subscribe
        /// before the matching controls can change.
        /// </summary>
        public event EventHandler UpdateInfo;
        public event EventHandler UpdateOpMode;
        public event EventHandler UpdateTempSensor;
        public event EventHandler UpdateFanSpeed;
        public event EventHandler UpdateVanePos;
        #endregion

        /// <summary>
        /// Runs after InitializeComponent has added every control, so TabOrderManager can order the
        /// full set. TrackScreen receives the designer Name, frmInternalKNX_HVAC.
        /// </summary>
        private void frmInternalKNX_HVAC_Load(object sender, EventArgs e)
        {
            // Tab order management
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();
            JalvirixAnalytics.TrackScreen(Name);

            SetCustomTooltips();
        }

        public frmInternalKNX_HVAC()
		{
			this.InitializeComponent();
        }

        /// <summary>
        /// Every vane control is parented to p_vanesPosition in the designer, so this one Visible
        /// flag shows or hides the whole vane group.
        /// </summary>
        public void SetVanesPosition(bool enabled)
        {
            enabled_vanePosition = enabled;
            this.p_vanesPosition.Visible = enabled_vanePosition;
        }

        /// <summary>
        /// The first switch sets the caption of the auto-enabled vane checkbox (label16) for each
        /// of the eight modes. The second switch renames the title, DPT and bits labels for the
        /// four AIRLOUVER modes only. A later VANEPOS call leaves those three labels as they were;
        /// for example, AIRLOUVER_STOP then VANEPOS_AUTO keeps the air louver title.
        /// </summary>
        public void SetVanesPositionText(KNXVanePositionTextMode textMode)
        {
            switch (textMode)
            {
                case KNXVanePositionTextMode.VANEPOS_AUTO:      this.label16.Text = Internal_HVAC.Resources.l_vanePosAuto;         break;
                case KNXVanePositionTextMode.VANEPOS_STOP:      this.label16.Text = Internal_HVAC.Resources.l_vanePosStop;         break;
                case KNXVanePositionTextMode.VANEPOS_AUTOSWING: this.label16.Text = Internal_HVAC.Resources.l_vanePosAutoSwing;    break;
                case KNXVanePositionTextMode.VANEPOS_STOPSWING: this.label16.Text = Internal_HVAC.Resources.l_vanePosStopSwing;    break;
                case KNXVanePositionTextMode.AIRLOUVER_AUTO:    this.label16.Text = Internal_HVAC.Resources.l_airLouverAuto;       break;
                case KNXVanePositionTextMode.AIRLOUVER_STOP:    this.label16.Text = Internal_HVAC.Resources.l_airLouverStop;       break;
                case KNXVanePositionTextMode.AIRLOUVER_AUTOSWING: this.label16.Text = Internal_HVAC.Resources.l_airLouverAutoSwing; break;
                case KNXVanePositionTextMode.AIRLOUVER_STOPSWING: this.label16.Text = Internal_HVAC.Resources.l_airLouverStopSwing; break;
            }
            switch (textMode)
            {
                case KNXVanePositionTextMode.AIRLOUVER_AUTO:
                case KNXVanePositionTextMode.AIRLOUVER_STOP:
                case KNXVanePositionTextMode.AIRLOUVER_AUTOSWING:
                case KNXVanePositionTextMode.AIRLOUVER_STOPSWING:
                    this.label14.Text = Internal_HVAC.Resources.l_airLouverTitle;
                    this.label13.Text = Internal_HVAC.Resources.l_airLouverDPT;
                    this.label15.Text = Internal_HVAC.Resources.l_airLouverBits;
                    break;
            }
            return;
        }

        /// <summary>
        /// Sets a tooltip on each editable control; labels get none.
        /// </summary>
        private void SetCustomTooltips()
        {
            this.tt_external.SetToolTip(this.tb_physicalAddress,        Properties.Resources.tooltip_knxhvac_tb_physicalAddress);
            this.tt_external.SetToolTip(this.cb_useExtAddresses,        Properties.Resources.tooltip_knxhvac_cb_useExtAddresses);
            this.tt_external.SetToolTip(this.cb_opModeBaseDPT,          Properties.Resources.tooltip_knxhvac_cb_opModeBaseDPT);
            this.tt_external.SetToolTip(this.cb_opModeDPT1001,         Properties.Resources.tooltip_knxhvac_cb_opModeDPT1001);
            this.tt_external.SetToolTip(this.cb_opModeDPT5001,         Properties.Resources.tooltip_knxhvac_cb_opModeDPT5001);
            this.tt_external.SetToolTip(this.cb_opModeSetback,         Properties.Resources.tooltip_knxhvac_cb_opModeSetback);
            this.tt_external.SetToolTip(this.cb_opModeBitControl,      Properties.Resources.tooltip_knxhvac_cb_opModeBitControl);
            this.tt_external.SetToolTip(this.cb_opModeBitStatus,       Properties.Resources.tooltip_knxhvac_cb_opModeBitStatus);
            this.tt_external.SetToolTip(this.cb_tempSensorEnabled,     Properties.Resources.tooltip_knxhvac_cb_tempSensorEnabled);
            this.tt_external.SetToolTip(this.cb_fanSpeedAutoEnabled,   Properties.Resources.tooltip_knxhvac_cb_fanSpeedAutoEnabled);
            this.tt_external.SetToolTip(this.cb_fanSpeedDPT,           Properties.Resources.tooltip_knxhvac_cb_fanSpeedDPT);
            this.tt_external.SetToolTip(this.cb_fanSpeedBitControl,    Properties.Resources.tooltip_knxhvac_cb_fanSpeedBitControl);
            this.tt_external.SetToolTip(this.cb_fanSpeedBitStatus,     Properties.Resources.tooltip_knxhvac_cb_fanSpeedBitStatus);
            this.tt_external.SetToolTip(this.cb_vanePosAutoEnabled,    Properties.Resources.tooltip_knxhvac_cb_vanePosAutoEnabled);
            this.tt_external.SetToolTip(this.cb_vanePositionDPT,       Properties.Resources.tooltip_knxhvac_cb_vanePositionDPT);
            this.tt_external.SetToolTip(this.cb_vanePositionBitControl,Properties.Resources.tooltip_knxhvac_cb_vanePositionBitControl);
            this.tt_external.SetToolTip(this.cb_vanePositionBitStatus, Properties.Resources.tooltip_knxhvac_cb_vanePositionBitStatus);
        }

        /// <summary>
        /// Handles Validated for tb_physicalAddress and cb_useExtAddresses, and forwards their
        /// sender and args unchanged.
        /// </summary>
        private void UpdateFormInfo(Object sender, EventArgs e)
        {
            UpdateInfo.Invoke(sender, e);
        }


        /// <summary>
        /// IsValidKNXPhysicalAddress returns the failure text in reason. The message box is owned
        /// by Application.OpenForms[0]. Setting e.Cancel keeps focus in the box and blocks
        /// Validated, so UpdateInfo fires only for an address that passes.
        /// </summary>
        private void tb_physicalAddress_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string reason;
            if (!JalvirixKnx.IsValidKNXPhysicalAddress(((MetroFramework.Controls.MetroTextBox)sender).Text, out reason))
            {
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], reason, "", MessageBoxButtons.OK, MessageBoxIcon.Information); ;
                e.Cancel = true;
            }
        }

        private void OpMode_Validated(object sender, EventArgs e)
        {
            // While autocheckNode is set, programmatic changes to the boxes raise CheckedChanged
            // (SelectedIndexChanged for the DPT combos) without reporting to the host; the host
            // sets the flag around bulk loads, so only a user's change reports.
            if (!autocheckNode)
            {
                // The combo's SelectedIndex is cast straight to Base_Dpt_Hvac. The order of its
                // two items must therefore match the enum values, e.g. index 1 maps to the enum
                // member with value 1. With no selection, the index is -1 and is cast as is.
                OperatingMode opMode = new OperatingMode();
                opMode.OpmodeDpt        = (Base_Dpt_Hvac)cb_opModeBaseDPT.SelectedIndex;
                opMode.Dpt5001Enabled   = cb_opModeDPT5001.Checked;
                opMode.Dpt1100Enabled   = cb_opModeDPT1001.Checked;
                opMode.BitControlEnabled= cb_opModeBitControl.Checked;
                opMode.BitStatusEnabled = cb_opModeBitStatus.Checked;
                opMode.EnableSetback    = cb_opModeSetback.Checked;
                // opMode is the sender, so handlers read the settings from sender rather than from
                // the checkbox that changed.
                UpdateOpMode.Invoke(opMode, new EventArgs());
            }
        }

        private void TempSensor_Validated(object sender, EventArgs e)
        {
            // Same gate as OpMode_Validated; the snapshot carries a single flag.
            if (!autocheckNode)
            {
                KnxTempSensor tempSensor = new KnxTempSensor();
                tempSensor.Enabled = cb_tempSensorEnabled.Checked;
                UpdateTempSensor.Invoke(tempSensor, new EventArgs());
            }
        }

        private void FanSpeed_Validated(object sender, EventArgs e)
        {
            if (!autocheckNode)
            {
                FanSpeed fanSpeed = new FanSpeed();
                fanSpeed.AutoEnabled    = cb_fanSpeedAutoEnabled.Checked;
                fanSpeed.BitControlEnabled= cb_fanSpeedBitControl.Checked;
                fanSpeed.BitStatusEnabled = cb_fanSpeedBitStatus.Checked;
                // As with the operating mode, the cast needs the fan speed combo items in
                // DptFanSpeed value order.
                fanSpeed.DptValue       = (DptFanSpeed)cb_fanSpeedDPT.SelectedIndex;
                UpdateFanSpeed.Invoke(fanSpeed, new EventArgs());
            }
        }
        private void VanePos_Validated(object sender, EventArgs e)
        {
            if (!autocheckNode)
            {
                VanePosition vanePosition = new VanePosition();
                vanePosition.AutoEnabled        = cb_vanePosAutoEnabled.Checked;
                vanePosition.BitControlEnabled  = cb_vanePositionBitControl.Checked;
                vanePosition.BitStatusEnabled   = cb_vanePositionBitStatus.Checked;
                // Same index-to-enum cast; it needs the combo items in DptVanePosition value
                // order. This handler also runs while the vane panel is hidden, if a control's
                // value changes in code.
                vanePosition.DptValue           = (DptVanePosition)cb_vanePositionDPT.SelectedIndex;
                UpdateVanePos.Invoke(vanePosition, new EventArgs());
            }
        }
    }
}
