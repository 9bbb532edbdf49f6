/*
 * A dockable diagnostic toolbar that turns clicks on its buttons and menu items into events for
 * the hosting code, passing the command text, layout file name or flag as the event's sender
 * argument rather than in the EventArgs. The host subscribes to these events and calls the
 * internal methods back to mirror state on the bar: highlight colours, log check marks, and
 * whether the bar is enabled. The SupportMode and AdminMode flags are set from outside and decide
 * which hidden Ctrl+Alt shortcuts can show the support and admin buttons. The toolbar switches
 * between a horizontal and a vertical layout to match the window's shape.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuameTix.Properties;
using WeifenLuo.WinFormsUI.Docking;

namespace QuameTix
{
    public partial class frmDiagnosticBox : DockContent
    {
        /// <summary>
        /// Each of these events is raised directly, so the host must subscribe to every one it can
        /// trigger before the matching item is clicked.
        /// </summary>
        public event EventHandler EnableConsoleLogs;
        public event EventHandler DisableConsoleLogs;
        public event EventHandler SendCommandRequest;
        public event EventHandler SendCommandRequestWithPrefix;
        public event EventHandler EnableDisableAdminMode;
        public event EventHandler EnableSupportMode;
        public event EventHandler PerformHardwareTest;
        public event EventHandler SetDiagnosticLayout;
        /// <summary>
        /// Read and written only in the logs menu click handler; the visible check mark is driven
        /// separately by EnableLogs and DisableLogs.
        /// </summary>
        private bool _autoLogsEnabled;
        private bool _isSupportMode;
        private bool _isAdminMode;

        /// <summary>
        /// Matches SetControlProperties so the call can be re-posted through Invoke when made from
        /// a non-UI thread.
        /// </summary>
        private delegate void SetControlPropertiesCallback(Control ctrl, Color backColor, bool enabled, bool visible);

        public bool SupportMode
        {
            get
            {
                return _isSupportMode;
            }
            set
            {
                _isSupportMode = value;
            }
        }

        public bool AdminMode
        {
            get
            {
                return _isAdminMode;
            }
            set
            {
                _isAdminMode = value;
            }
        }

        /// <summary>
        /// Sets the three properties on the UI thread: when called from another thread it invokes
        /// itself on the form's thread and then takes the else branch there.
        /// </summary>
        private void SetControlProperties(Control ctrl, Color backColor, bool enabled, bool visible)
        {
            if (ctrl.InvokeRequired)
            {
                SetControlPropertiesCallback d = SetControlProperties;
                Invoke(d, ctrl, backColor, enabled, visible);
            }
            else
            {
                ctrl.BackColor = backColor;
                ctrl.Enabled = enabled;
                ctrl.Visible = visible;
            }
        }

        /// <summary>
        /// Fixes the tab order, applies the OEM window icon, and replaces the designer images with
        /// OEM ones before recording the screen view.
        /// </summary>
        private void frmDiagnosticBox_Load(object sender, EventArgs e)
        {
            var mgr = new TabOrderManager(this);
            mgr.SetTabOrder();

            Icon = JalvirixOem.Icon;
            SetOEMIcons();
            JalvirixAnalytics.TrackScreen(this.Name);
        }

        public frmDiagnosticBox()
        {
            InitializeComponent();
        }

        private void SetOEMIcons()
        {
            b_autoLogs.Image = JalvirixOem.DiagnosticLogImage;

            b_adminMode.Image = JalvirixOem.DiagnosticAdminImage;
            b_supportMode.Image = JalvirixOem.DiagnosticSupportImage;
            b_testHW.Image = JalvirixOem.DiagnosticHWImage;
            b_sendCMD.Image = JalvirixOem.DiagnosticCMDImage;

            b_preset.Image = JalvirixOem.DiagnosticPanelsImage;
            b_preset1.Image = JalvirixOem.DiagnosticPanelsImage1;
            b_preset2.Image = JalvirixOem.DiagnosticPanelsImage2;
            b_preset3.Image = JalvirixOem.DiagnosticPanelsImage3;
            b_preset4.Image = JalvirixOem.DiagnosticPanelsImage4;
            b_preset5.Image = JalvirixOem.DiagnosticPanelsImage5;
        }

        private void StartLogs()
        {
            // The sender is null here, while StopLogs passes the boxed value true, so handlers can
            // tell the two calls apart by sender.
            EnableConsoleLogs(null, new EventArgs());
        }

        private void StopLogs()
        {
            DisableConsoleLogs(true, new EventArgs());
        }

        /// <summary>
        /// Docks the toolbar to fit the window's shape: at 400x100 it goes to the top and flows
        /// left to right; at 100x400, or any square size, it docks left as a vertical stack.
        /// </summary>
        private void frmDiagnosticBox_SizeChanged(object sender, EventArgs e)
        {
            if (Width > Height)
            {
                ts_barMenu.Dock = DockStyle.Top;
                ts_barMenu.LayoutStyle = ToolStripLayoutStyle.Flow;
            }
            else
            {
                ts_barMenu.Dock = DockStyle.Left;
                ts_barMenu.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            }
            // Processes pending messages so the new dock and layout are drawn right away.
            Application.DoEvents();
        }

        /// <summary>
        /// The item has no CheckOnClick, so Checked still holds the state from before the click:
        /// unchecked starts logs, checked stops them. The check mark itself changes only when
        /// EnableLogs or DisableLogs runs.
        /// </summary>
        private void enableLogsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _autoLogsEnabled = !enableLogsToolStripMenuItem.Checked;
            if (_autoLogsEnabled)
            {
                StartLogs();
            }
            else
            {
                StopLogs();
            }
        }

        /// <summary>
        /// Toggles the check mark by hand because the item has no CheckOnClick; it starts checked
        /// in the designer.
        /// </summary>
        private void saveProjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (saveProjectToolStripMenuItem.Checked)
            {
                saveProjectToolStripMenuItem.Checked = false;
            }
            else
            {
                saveProjectToolStripMenuItem.Checked = true;
            }
        }

        private void b_testHW_Click(object sender, EventArgs e)
        {
            PerformHardwareTest("", e);
        }

        private void b_sendInfo_Click(object sender, EventArgs e)
        {
            SendCommandRequest("INFO?", new EventArgs());
        }

        private void b_sendReset_Click(object sender, EventArgs e)
        {
            SendCommandRequest("RESET!", new EventArgs());
        }

        private void b_adminMode_Click(object sender, EventArgs e)
        {
            EnableDisableAdminMode("", new EventArgs());
        }

        private void b_supportMode_Click(object sender, EventArgs e)
        {
            EnableSupportMode("", new EventArgs());
        }

        private void frmDiagnosticBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Alt+D works only while neither mode is active. Hiding the support button also
            // hides the admin button, but showing it leaves the admin button hidden.
            if (e.Control && e.Alt && e.KeyCode == Keys.D && !_isAdminMode && !_isSupportMode)
            {
                if (b_supportMode.Visible)
                {
                    b_supportMode.Visible = false;
                    b_adminMode.Visible = false;
                }
                else
                {
                    b_supportMode.Visible = true;
                }
            }
            else if (e.Control && e.Alt && e.KeyCode == Keys.I && _isSupportMode)
            {
                if (b_adminMode.Visible)
                {
                    b_adminMode.Visible = false;
                }
                else
                {
                    b_adminMode.Visible = true;
                }
            }
        }

        internal void EnableGodButton()
        {
            // Light blue marks the support button as active; DisableGodButton restores the
            // standard 240 grey.
            b_supportMode.BackColor = Color.FromArgb(190, 190, 255);
        }

        internal void EnableLogs()
        {
            enableLogsToolStripMenuItem.Checked = true;
            enableCOMMSToolStripMenuItem.Checked = true;
            enableDEBUGToolStripMenuItem.Checked = true;
        }

        /// <summary>
        /// Always marshals to the UI thread through Invoke, so the form's handle must already
        /// exist. COMMS stays checked when commsEnabled is true, and DEBUG stays checked for any
        /// non-zero debugLevel.
        /// </summary>
        internal void DisableLogs(bool commsEnabled, int debugLevel)
        {
            Invoke(new Action(() =>
            {
                b_autoLogs.BackColor = Color.FromArgb(240, 240, 240);
                enableLogsToolStripMenuItem.Checked = false;

                if (!commsEnabled)
                {
                    enableCOMMSToolStripMenuItem.Checked = false;
                }
                if (debugLevel == 0)
                {
                    enableDEBUGToolStripMenuItem.Checked = false;
                }
            }));
        }

        internal void DisableGodButton()
        {
            b_supportMode.BackColor = Color.FromArgb(240, 240, 240);
            // Leaving support mode also hides the admin button, matching the Ctrl+Alt+D behaviour.
            b_adminMode.Visible = false;
        }

        internal void ActiveGodButton()
        {
            b_adminMode.BackColor = Color.FromArgb(190, 190, 255);
        }

        internal void InactiveGodButton()
        {
            b_adminMode.BackColor = Color.FromArgb(240, 240, 240);
        }

        private void sendINFOToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SendCommandRequest("INFO?", new EventArgs());
        }

        private void sendRESETToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SendCommandRequest("RESET!", new EventArgs());
        }

        /// <summary>
        /// CheckOnClick has already flipped Checked by the time Click fires, so the value sent
        /// reflects the new state: checked sends COMMS=1.
        /// </summary>
        private void enableCOMMSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (enableCOMMSToolStripMenuItem.Checked)
            {
                SendCommandRequestWithPrefix("COMMS=1", new EventArgs());
            }
            else
            {
                SendCommandRequestWithPrefix("COMMS=0", new EventArgs());
            }
        }

        /// <summary>
        /// Works like the COMMS item: the already toggled check state selects DEBUG=1 or DEBUG=0.
        /// </summary>
        private void enableDEBUGToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (enableDEBUGToolStripMenuItem.Checked)
            {
                SendCommandRequestWithPrefix("DEBUG=1", new EventArgs());
            }
            else
            {
                SendCommandRequestWithPrefix("DEBUG=0", new EventArgs());
            }
        }

        private void disableDEBUGToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SendCommandRequestWithPrefix("DEBUG=0", new EventArgs());
        }

        /// <summary>
        /// Keeps the current background colour and visibility and changes only Enabled, so the bar
        /// stays shown but greyed when disabled.
        /// </summary>
        internal void EnableBar()
        {
            SetControlProperties(ts_barMenu, ts_barMenu.BackColor, true, true);
        }

        internal void DisableBar()
        {
            SetControlProperties(ts_barMenu, ts_barMenu.BackColor, false, true);
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Each preset item sends the file name of its layout as the sender; the handler does
            // the loading.
            SetDiagnosticLayout("layout_1.xml", new EventArgs());
        }

        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            SetDiagnosticLayout("layout_2.xml", new EventArgs());
        }

        private void toolStripMenuItem3_Click(object sender, EventArgs e)
        {
            SetDiagnosticLayout("layout_3.xml", new EventArgs());
        }

        private void toolStripMenuItem4_Click(object sender, EventArgs e)
        {
            SetDiagnosticLayout("layout_4.xml", new EventArgs());
        }

        private void toolStripMenuItem5_Click(object sender, EventArgs e)
        {
            SetDiagnosticLayout("layout_5.xml", new EventArgs());
        }
    }
}
