/*
 * Code-behind of a borderless form that edits HVAC settings for a KNX device and reports every
 * edit to its owner through events. The designer wires each group of controls (operating mode,
 * temperature sensor, fan speed, vane position) to one handler, which reads all controls of that
 * group, packs them into a new settings object and raises the matching event with that object as
 * sender. Code that fills the controls should set autocheckNode to true first, so the resulting
 * CheckedChanged calls raise nothing, and reset it afterwards so user edits are reported again.
 * The physical address is checked in Validating before Validated forwards it through UpdateInfo.
 */
using MetroFramework;
using MetroFramework.Components;
using MetroFramework.Controls;
using System;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// Internal KNX configuration for HVAC devices
    /// </summary>
    public partial class frmInternalKNX_HVAC : Form
    {
        // Event handler definitions
        public event EventHandler UpdateInfo;
        /// <summary>
        /// These events pass the freshly built settings object as sender, not the control, so
        /// subscribers cast sender to OperatingMode, KNXTempSensor, FanSpeed or VanePosition.
        /// </summary>
        public event EventHandler UpdateOpMode;
        public event EventHandler UpdateTempSensor;
        public event EventHandler UpdateFanSpeed;
        public event EventHandler UpdateVanePos;

        /// <summary>
        /// While true, every *_Validated handler returns without building or raising anything.
        /// </summary>
        public bool autocheckNode = false;
        /// <summary>
        /// Kept in step with the visibility of the vane position panel by SetVanesPosition.
        /// </summary>
        public bool enabled_vanePosition = false;

        public frmInternalKNX_HVAC()
        {
            InitializeComponent();

            // Order form fields
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            // Runs after InitializeComponent because the tab order is computed over controls that
            // must already exist on the form.
            tabOrderManager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);

            SetCustomTooltips();

            JalvirixAnalytics.TrackScreen(this.Name);
        }

        /// <summary>
        /// Sets if the Vanes Position feature is enabled or not
        /// </summary>
        /// <param name="enabled">Vanes position enabled</param>
        public void SetVanesPosition(bool enabled)
        {
            enabled_vanePosition = enabled;
            // Hiding the container hides all vane controls and their labels at once; their values
            // are kept.
            p_vanesPosition.Visible = enabled_vanePosition;
        }

        /// <summary>
        /// Sets custom controls tooltips
        /// </summary>
        private void SetCustomTooltips()
        {
            // Physical Address
            tt_external.SetToolTip(tb_physicalAddress, Properties.Resources.tooltip_knxhvac_tb_physicalAddress);
            // Use external KNX mapping addresses
            tt_external.SetToolTip(cb_useExtAddresses, Properties.Resources.tooltip_knxhvac_cb_useExtAddresses);
            // Operating mode
            tt_external.SetToolTip(cb_opModeBaseDPT, Properties.Resources.tooltip_knxhvac_cb_opModeBaseDPT);
            tt_external.SetToolTip(cb_opModeDPT1001, Properties.Resources.tooltip_knxhvac_cb_opModeDPT1001);
            tt_external.SetToolTip(cb_opModeDPT5001, Properties.Resources.tooltip_knxhvac_cb_opModeDPT5001);
            tt_external.SetToolTip(cb_opModeSetback, Properties.Resources.tooltip_knxhvac_cb_opModeSetback);
            tt_external.SetToolTip(cb_opModeBitControl, Properties.Resources.tooltip_knxhvac_cb_opModeBitControl);
            tt_external.SetToolTip(cb_opModeBitStatus, Properties.Resources.tooltip_knxhvac_cb_opModeBitStatus);
            // Temperature sensor
            tt_external.SetToolTip(cb_tempSensorEnabled, Properties.Resources.tooltip_knxhvac_cb_tempSensorEnabled);
            // Fan Speed
            tt_external.SetToolTip(cb_fanSpeedAutoEnabled, Properties.Resources.tooltip_knxhvac_cb_fanSpeedAutoEnabled);
            tt_external.SetToolTip(cb_fanSpeedDPT, Properties.Resources.tooltip_knxhvac_cb_fanSpeedDPT);
            tt_external.SetToolTip(cb_fanSpeedBitControl, Properties.Resources.tooltip_knxhvac_cb_fanSpeedBitControl);
            tt_external.SetToolTip(cb_fanSpeedBitStatus, Properties.Resources.tooltip_knxhvac_cb_fanSpeedBitStatus);
            // Vane position
            tt_external.SetToolTip(cb_vanePosAutoEnabled, Properties.Resources.tooltip_knxhvac_cb_vanePosAutoEnabled);
            tt_external.SetToolTip(cb_vanePositionDPT, Properties.Resources.tooltip_knxhvac_cb_vanePositionDPT);
            tt_external.SetToolTip(cb_vanePositionBitControl, Properties.Resources.tooltip_knxhvac_cb_vanePositionBitControl);
            tt_external.SetToolTip(cb_vanePositionBitStatus, Properties.Resources.tooltip_knxhvac_cb_vanePositionBitStatus);
        }

        /// <summary>
        /// Raises the update event with the changes done on the form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateFormInfo(object sender, EventArgs e)
        {
            // Passes the original sender through, which is either the address box or the
            // external-address check box.
            this.UpdateInfo(sender, e);
        }

        #region Validation events

        /// <summary>
        /// Physical address input validation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tb_physicalAddress_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!JalvirixKNX.IsValidKNXPhysicalAddress(((MetroTextBox)sender).Text))
            {
                // Cancelling keeps focus in the box and skips its Validated event, so UpdateInfo
                // is never raised for an address that fails the check.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Called by CheckedChanged of five check boxes and by Validated of the base DPT combo, and
        /// always sends a full snapshot of the group rather than the single changed value.
        /// </summary>
        private void OpMode_Validated(object sender, EventArgs e)
        {
            if (!this.autocheckNode)
            {
                OperatingMode opMode = new OperatingMode();
                // The combo's index is cast straight to the enum: its two items give 0 and 1, and
                // no selection gives -1.
                opMode.selDPT = (Base_DPT_HVAC)cb_opModeBaseDPT.SelectedIndex;
                opMode.dpt5001Enabled = cb_opModeDPT5001.Checked;
                opMode.dpt1100Enabled = cb_opModeDPT1001.Checked;
                opMode.bitControl = cb_opModeBitControl.Checked;
                opMode.bitStatus = cb_opModeBitStatus.Checked;
                opMode.enableSetback = cb_opModeSetback.Checked;
                this.UpdateOpMode(opMode, new EventArgs());
            }
        }

        /// <summary>
        /// Attached to both CheckedChanged and Validated, so a click followed by leaving the check
        /// box can raise UpdateTempSensor twice with the same value.
        /// </summary>
        private void TempSensor_Validated(object sender, EventArgs e)
        {
            if (!this.autocheckNode)
            {
                KNXTempSensor tempSensor = new KNXTempSensor();
                tempSensor.enabled = cb_tempSensorEnabled.Checked;
                this.UpdateTempSensor(tempSensor, new EventArgs());
            }
        }

        private void FanSpeed_Validated(object sender, EventArgs e)
        {
            if (!this.autocheckNode)
            {
                FanSpeed fanSpeed = new FanSpeed();
                fanSpeed.autoEnabled = this.cb_fanSpeedAutoEnabled.Checked;
                fanSpeed.bitControl = this.cb_fanSpeedBitControl.Checked;
                fanSpeed.bitStatus = this.cb_fanSpeedBitStatus.Checked;
                // Same index-to-enum cast as the operating mode DPT, so item order in the combo
                // must match the enum order.
                fanSpeed.dpt = (DPTFanSpeed)this.cb_fanSpeedDPT.SelectedIndex;
                this.UpdateFanSpeed(fanSpeed, new EventArgs());
            }
        }

        /// <summary>
        /// Builds and sends the vane settings whenever one of its controls changes, whether or not
        /// the panel is currently visible.
        /// </summary>
        private void VanePos_Validated(object sender, EventArgs e)
        {
            if (!this.autocheckNode)
            {
                VanePosition vanePosition = new VanePosition();
                vanePosition.autoEnabled = this.cb_vanePosAutoEnabled.Checked;
                vanePosition.bitControl = this.cb_vanePositionBitControl.Checked;
                vanePosition.bitStatus = this.cb_vanePositionBitStatus.Checked;
                vanePosition.dpt = (DPTVanePosition)this.cb_vanePositionDPT.SelectedIndex;
                this.UpdateVanePos(vanePosition, new EventArgs());
            }
        }
        #endregion
    }
}
