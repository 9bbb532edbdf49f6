using System;
using System.Windows.Forms;
using MetroFramework.Forms;

namespace QuameTix.Forms.Modals
{
    /// <summary>
    /// Asks whether to download the firmware version that the server offers, showing its change
    /// log. OK downloads it; Cancel leaves the firmware as it is.
    /// </summary>
    public partial class frmFirmwareUpdate : MetroForm
    {
        public frmFirmwareUpdate(string changelog, string version)
        {
            InitializeComponent();
            l_version.Text = string.Format("Firmware version {0} is available. Download it?", version);
            // The server sends the change log with '\n' line ends; the text box needs "\r\n".
            tb_changelog.Text = (changelog ?? "").Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            JalvirixAnalytics.TrackScreen(Name);
        }

        private void b_download_Click(object sender, EventArgs e)
        {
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
