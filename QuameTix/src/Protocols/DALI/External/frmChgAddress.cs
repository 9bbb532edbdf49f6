/*
 * Lets the user choose a new short address for one scanned unit. The constructor fills the
 * drop-down with the no-address entry, then every address up to MAX_SHORT_ADDRESS that no scanned
 * unit holds, and also the unit's own address; it then preselects the current address. OK turns
 * the selected text back into a number and stores it in newAddress. Cancel leaves newAddress at
 * the value the constructor gave it, so the caller should read it only after an OK result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix.Protocols.DALI.External
{
    /// <summary>
    /// Picks the new short address of a scanned unit. The list offers "na" (no address, given
    /// back as 255) and every address from 0 to 63 that no other scanned unit uses.
    /// </summary>
    public class frmChgAddress : MetroFramework.Forms.MetroForm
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
            // A current address of -1 is stored as NO_SHORT_ADDRESS, so newAddress has a valid
            // value even before OK is pressed.
            newAddress = currentAddress == -1 ? JalvirixDali.NO_SHORT_ADDRESS : currentAddress;

            l_currentAddress.Text = "Current short address: " + JalvirixDali.GetStringFromShortAddress(currentAddress);
            // A short address shared by several units is pointed out, so the user gives this one
            // another address.
            l_warning.Visible = needWarning;

            cb_newAddress.Items.Add(JalvirixDali.NO_ADDRESS_TEXT);
            for (int address = 0; address <= JalvirixDali.MAX_SHORT_ADDRESS; address++)
            {
                // The unit's own address is kept even though a scanned unit holds it, so that it
                // can be preselected. Example: current address 5, with scanned units at 3 and 5,
                // gives na, 0 to 2, 4, 5 and 6 to 63.
                if (address == currentAddress || !scannedEcgs.Any(x => x.shortAddr == address))
                {
                    cb_newAddress.Items.Add(address.ToString());
                }
            }
            // Items are strings, so the match is by text; if no item equals the string, nothing is
            // selected.
            cb_newAddress.SelectedItem = JalvirixDali.GetStringFromShortAddress(currentAddress);
        }

        private void b_ok_Click(object sender, EventArgs e)
        {
            int address = JalvirixDali.GetShortAddressFromString(cb_newAddress.SelectedItem as string);
            // This is the same -1 to NO_SHORT_ADDRESS mapping as in the constructor.
            newAddress = address == -1 ? JalvirixDali.NO_SHORT_ADDRESS : address;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.l_currentAddress = new MetroFramework.Controls.MetroLabel();
            this.l_warning = new MetroFramework.Controls.MetroLabel();
            this.l_newAddress = new MetroFramework.Controls.MetroLabel();
            this.cb_newAddress = new System.Windows.Forms.ComboBox();
            this.b_ok = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.SuspendLayout();
            // 
            // l_currentAddress
            // 
            this.l_currentAddress.Location = new System.Drawing.Point(23, 70);
            this.l_currentAddress.Name = "l_currentAddress";
            this.l_currentAddress.Size = new System.Drawing.Size(300, 23);
            this.l_currentAddress.Text = "Current short address:";
            // 
            // l_warning
            // 
            this.l_warning.ForeColor = System.Drawing.Color.DarkRed;
            this.l_warning.Location = new System.Drawing.Point(23, 96);
            this.l_warning.Name = "l_warning";
            this.l_warning.Size = new System.Drawing.Size(300, 23);
            this.l_warning.Text = "Several units have this short address.";
            // 
            // l_newAddress
            // 
            this.l_newAddress.Location = new System.Drawing.Point(23, 128);
            this.l_newAddress.Name = "l_newAddress";
            this.l_newAddress.Size = new System.Drawing.Size(140, 23);
            this.l_newAddress.Text = "New short address:";
            // 
            // cb_newAddress
            // 
            this.cb_newAddress.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_newAddress.Location = new System.Drawing.Point(170, 126);
            this.cb_newAddress.Name = "cb_newAddress";
            this.cb_newAddress.Size = new System.Drawing.Size(90, 23);
            this.cb_newAddress.TabIndex = 0;
            // 
            // b_ok
            // 
            this.b_ok.Location = new System.Drawing.Point(143, 170);
            this.b_ok.Name = "b_ok";
            this.b_ok.Size = new System.Drawing.Size(85, 28);
            this.b_ok.TabIndex = 1;
            this.b_ok.Text = "OK";
            this.b_ok.Click += new System.EventHandler(this.b_ok_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.Location = new System.Drawing.Point(238, 170);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(85, 28);
            this.b_cancel.TabIndex = 2;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmChgAddress
            // 
            this.ClientSize = new System.Drawing.Size(346, 220);
            this.Controls.Add(this.l_currentAddress);
            this.Controls.Add(this.l_warning);
            this.Controls.Add(this.l_newAddress);
            this.Controls.Add(this.cb_newAddress);
            this.Controls.Add(this.b_ok);
            this.Controls.Add(this.b_cancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmChgAddress";
            this.Resizable = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Change Short Address";
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel l_currentAddress;
        private MetroFramework.Controls.MetroLabel l_warning;
        private MetroFramework.Controls.MetroLabel l_newAddress;
        private System.Windows.Forms.ComboBox cb_newAddress;
        private MetroFramework.Controls.MetroButton b_ok;
        private MetroFramework.Controls.MetroButton b_cancel;
    }
}
