/*
 * Borderless form for a KNX physical address and an extended-addresses checkbox; an invalid
 * address keeps focus in its box, and each validated control is reported through UpdateInfo.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuameTix
{
    public partial class frmInternalKNX : Form
    {
        #region (Public) Events

        public event EventHandler UpdateInfo;
        /// <summary>
        /// Invoked without a null check, so a subscriber must be attached before either control
        /// validates.
        /// </summary>
        private void UpdateFormInfo(object sender, EventArgs e) { UpdateInfo(sender, e); }
        #endregion Events

        #region Constructors

        public frmInternalKNX()
        {
            InitializeComponent();
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);

            JalvirixAnalytics.TrackScreen(Name);
        }

        #endregion Constructors

        #region Main Form Functions

        /// <summary>
        /// Validate the Physical Address Field
        /// </summary>
        private void tb_physicalAddress_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The parsed address is discarded; only validity decides whether focus may leave.
            if (!Protocols.KNX.JalvirixKnx.IsValidKNXPhysicalAddress(((MetroFramework.Controls.MetroTextBox)sender).Text, out _)) e.Cancel = true;
        }

        #endregion Functions

    }
}
