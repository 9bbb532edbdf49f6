using System;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// Asks for the password of a protected KNX project. OK keeps the typed text in pwd and closes
    /// with DialogResult.OK; Cancel or closing the window leaves another result.
    /// </summary>
    public partial class frmSetPwd : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// The password typed, set when the dialog closes with OK.
        /// </summary>
        public string pwd;

        public frmSetPwd()
        {
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }

        private void frmSetPwd_Shown(object sender, EventArgs e)
        {
            // Shown again after a wrong password: the box starts empty.
            tb_password.Text = "";
            tb_password.Focus();
        }

        private void b_ok_Click(object sender, EventArgs e)
        {
            pwd = tb_password.Text;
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
