using System;
using System.Windows.Forms;
using MetroFramework;
using MetroFramework.Forms;
using SelroTor;
using SelroTor.Enums;

namespace QuameTix
{
    /// <summary>
    /// Asks for the administrator password of the connected gateway. It shows the device's
    /// serial number and the key the device gave for this session (V6CommObject.AskAdminModeKey),
    /// which support needs to hand out the password. OK sends the password line "PWD=&lt;password&gt;"
    /// through V6CommObject.EnterAdminMode; the device answers PWD:OK or PWD:ERR, and on PWD:OK
    /// the comm object is in admin mode when the form closes.
    /// </summary>
    public partial class frmAdminMode : MetroForm
    {
        private readonly V6CommObject _mComm;

        public frmAdminMode(string serialNumber, string adminModeKey, V6CommObject mComm)
        {
            Owner = Program.GetMainForm();
            _mComm = mComm;
            InitializeComponent();
            tb_serialNumber.Text = serialNumber;
            tb_key.Text = adminModeKey;
            JalvirixAnalytics.TrackScreen(Name);
        }

        private void frmAdminMode_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrder = new TabOrderManager(this);
            tabOrder.SetTabOrder();
            tb_password.Focus();
        }

        private void b_ok_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(tb_password.Text))
            {
                return;
            }

            Cursor.Current = Cursors.WaitCursor;
            AdminModeResult result;
            _mComm.EnterAdminMode("PWD=" + tb_password.Text, out result);
            Cursor.Current = Cursors.Default;

            // EnterAdminMode reports OK only on PWD:OK, which puts the comm object in admin mode.
            if (result == AdminModeResult.OK && _mComm.AdminMode)
            {
                JalvirixLog.WriteAction(ActionKind.OnlyLog, ActionType.Communication, new string[] { "Admin mode entered", tb_serialNumber.Text }, " ");
                DialogResult = DialogResult.OK;
                Close();
                return;
            }

            string message;
            switch (result)
            {
                case AdminModeResult.NOT_CONNECTED: message = "The device is not connected."; break;
                case AdminModeResult.NO_RESPONSE: message = "The device did not answer."; break;
                default: message = "Invalid password."; break;
            }
            MetroMessageBox.Show(this, message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            tb_password.SelectAll();
            tb_password.Focus();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void tb_password_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                b_ok_Click(sender, e);
            }
        }
    }
}
