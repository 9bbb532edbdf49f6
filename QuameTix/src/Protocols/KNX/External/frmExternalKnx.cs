using System;
using System.Windows.Forms;

namespace QuameTix.Protocols.KNX.External
{
    /// <summary>
    /// Settings of the external KNX side, embedded in the main window: the gateway's physical
    /// address and the use of extended group addresses. Each accepted change is reported through
    /// UpdateInfo with the control as sender; the projects tell the fields apart by control name.
    /// </summary>
    public partial class frmExternalKnx : MetroFramework.Forms.MetroForm
    {
        public event EventHandler UpdateInfo;

        public frmExternalKnx()
        {
            InitializeComponent();
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();

            JalvirixAnalytics.TrackScreen(Name);
        }

        /// <summary>
        /// Reached from Validated only, so it reports accepted input alone.
        /// </summary>
        private void UpdateFormInfo(object sender, EventArgs e)
        {
            UpdateInfo?.Invoke(sender, e);
        }

        private void tb_physicalAddress_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string reason;
            // Cancelling keeps the focus in the box until the address is valid.
            if (!JalvirixKnx.IsValidKNXPhysicalAddress(((MetroFramework.Controls.MetroTextBox)sender).Text, out reason))
            {
                MetroFramework.MetroMessageBox.Show(this, reason, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }
    }
}
