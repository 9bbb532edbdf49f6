using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MetroFramework.Forms;

namespace QuameTix.Protocols.DALI.External
{
    /// <summary>
    /// Picks the new short address of a scanned unit. The list offers "na" (no address, given
    /// back as 255) and every address from 0 to 63 that no other scanned unit uses.
    /// </summary>
    public partial class frmChgAddress : MetroForm
    {
        /// <summary>
        /// The chosen address once the dialog closes with OK; 255 for no address.
        /// </summary>
        public int newAddress;

        private readonly int _currentAddress;

        public frmChgAddress(int currentAddress, List<DaliScannedEcg> scannedEcgs, bool needWarning)
        {
            InitializeComponent();

            _currentAddress = currentAddress;
            newAddress = currentAddress == -1 ? JalvirixDali.NO_SHORT_ADDRESS : currentAddress;

            l_currentAddress.Text = "Current short address: " + JalvirixDali.GetStringFromShortAddress(currentAddress);
            // A short address shared by several units is pointed out, so the user gives this one
            // another address.
            l_warning.Visible = needWarning;

            cb_newAddress.Items.Add(JalvirixDali.NO_ADDRESS_TEXT);
            for (int address = 0; address <= JalvirixDali.MAX_SHORT_ADDRESS; address++)
            {
                if (address == currentAddress || !scannedEcgs.Any(x => x.shortAddr == address))
                {
                    cb_newAddress.Items.Add(address.ToString());
                }
            }
            cb_newAddress.SelectedItem = JalvirixDali.GetStringFromShortAddress(currentAddress);
        }

        private void b_ok_Click(object sender, EventArgs e)
        {
            int address = JalvirixDali.GetShortAddressFromString(cb_newAddress.SelectedItem as string);
            newAddress = address == -1 ? JalvirixDali.NO_SHORT_ADDRESS : address;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
