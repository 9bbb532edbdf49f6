using System;
using System.IO;
using System.Windows.Forms;
using MetroFramework;
using MetroFramework.Forms;
using QuameTix.JalvirixUtils;
using QuameTix.Properties;
using SelroTor;
using SelroTor.Enums;

namespace QuameTix
{
    /// <summary>
    /// Creates a project from a gateway: it connects by IP or USB with the address and password
    /// typed here, receives the complete file (project and XBL), saves the project where the
    /// user chooses and raises CreateProject with the saved file's path as sender and
    /// MyEventArgs(applyDeviceConfiguration, xblBytes). The transfer runs on a comm object of
    /// its own, so the main form's handlers of received files stay out of it; the main form's
    /// comm object only gives the address last used, and is disconnected first because the new
    /// project replaces the open one.
    /// </summary>
    public partial class frmDiscover : MetroForm
    {
        /// <summary>
        /// Raised on the communication thread once the project file is saved.
        /// </summary>
        public event EventHandler CreateProject;

        private readonly V6CommObject _mainComm;
        private V6CommObject _mComm;

        public frmDiscover(V6CommObject mComm)
        {
            _mainComm = mComm;
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }

        private void frmDiscover_Load(object sender, EventArgs e)
        {
            if (_mainComm == null)
            {
                return;
            }
            if (_mainComm.ConnectionMode == ConnMode.Serial && !string.IsNullOrEmpty(_mainComm.portSerial))
            {
                rb_connectionUSB.Checked = true;
                tb_device.Text = _mainComm.portSerial;
            }
            else if (!string.IsNullOrEmpty(_mainComm.addressIP))
            {
                tb_device.Text = _mainComm.addressIP;
            }
        }

        private void rb_connectionUSB_CheckedChanged(object sender, EventArgs e)
        {
            l_device.Text = rb_connectionUSB.Checked ? "Serial port" : "IP address[:port]";
            tb_password.Enabled = !rb_connectionUSB.Checked;
        }

        private void b_create_Click(object sender, EventArgs e)
        {
            if (!Connect())
            {
                return;
            }

            b_create.Enabled = false;
            p_connection.Enabled = false;
            pb_receive.Value = 0;
            pb_receive.Visible = true;
            l_status.Text = "Receiving project...";

            // Removing first keeps one subscription when the user tries again.
            _mComm.IncrementReceiveData -= UpdateReceptionProgressBar;
            _mComm.CompleteReceivedOK -= CompleteReceivedOK;
            _mComm.CompleteReceivedNOK -= CompleteReceivedNOK;
            _mComm.IncrementReceiveData += UpdateReceptionProgressBar;
            _mComm.CompleteReceivedOK += CompleteReceivedOK;
            _mComm.CompleteReceivedNOK += CompleteReceivedNOK;
            _mComm.ReceiveCMPLTFile();
        }

        /// <summary>
        /// Opens the connection of this form. A gateway serves one client, so the main form's
        /// link is closed first.
        /// </summary>
        private bool Connect()
        {
            if (_mainComm != null && _mainComm.Connected)
            {
                _mainComm.Disconnect();
            }
            if (_mComm == null)
            {
                _mComm = new V6CommObject();
            }

            ConnectionError result;
            string error;
            Cursor.Current = Cursors.WaitCursor;
            if (rb_connectionUSB.Checked)
            {
                result = _mComm.ConnectSerial(tb_device.Text, out error);
            }
            else
            {
                string ip;
                int port;
                if (!TypeUtils.ConvertStringToIPPort(tb_device.Text, out ip, out port, 23))
                {
                    Cursor.Current = Cursors.Default;
                    MetroMessageBox.Show(this, Resources.message_unableConnectFormat, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                result = _mComm.ConnectIPTCP(ip, port, tb_password.Text, out error);
                // The login ends on the link's reader (LOGIN2 answered OK); the transfer needs it done.
                for (int i = 0; i < 100 && result == ConnectionError.None && !_mComm.Connected; i++)
                {
                    System.Threading.Thread.Sleep(100);
                }
                if (!_mComm.Connected)
                {
                    result = ConnectionError.NoDataFromIP;
                }
            }
            Cursor.Current = Cursors.Default;

            if (result != ConnectionError.None)
            {
                JalvirixLog.WriteError("frmDiscover: unable to connect to " + tb_device.Text + " " + error);
                _mComm.Disconnect();
                MetroMessageBox.Show(this, string.Format(Resources.message_unableConnectNoResponse, tb_device.Text), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            return true;
        }

        private void ReleaseConnection()
        {
            _mComm.IncrementReceiveData -= UpdateReceptionProgressBar;
            _mComm.CompleteReceivedOK -= CompleteReceivedOK;
            _mComm.CompleteReceivedNOK -= CompleteReceivedNOK;
            _mComm.Disconnect();
        }

        private void CompleteReceivedOK(object sender, EventArgs e)
        {
            // The sender carries the received bytes: the XBL followed by the zipped project.
            byte[] received = (byte[])sender;
            ReleaseConnection();

            RecProjectParser parser = new RecProjectParser();
            Project_Rec_Error error;
            if (!parser.InitializeProject(received, out error))
            {
                parser.ClearFiles();
                ShowResult(Resources.error_uncompressProject);
                return;
            }

            string savePath = null;
            bool applyConfiguration = false;
            Invoke(new Action(() =>
            {
                applyConfiguration = cb_applyConfiguration.Checked;
                savePath = FileUtils.SaveFileDialog(JalvirixPaths._PATH_SAVEPROJECT,
                    FileUtils.GetFilter(FileUtils.EDialogFilter.ProjectFile, new string[] { JalvirixOem.ProjectExtension }), "Save file", "new_project", true);
            }));

            if (string.IsNullOrEmpty(savePath))
            {
                parser.ClearFiles();
                ShowResult("");
                return;
            }

            // The file leaves the parser's temporary folder before ClearFiles removes it.
            parser.MoveProjectFile(savePath);
            byte[] xblData = parser.XBLData;
            parser.ClearFiles();
            JalvirixPaths._PATH_SAVEPROJECT = Path.GetDirectoryName(savePath);

            ShowResult("");
            CreateProject?.Invoke(savePath, new MyEventArgs(applyConfiguration, xblData));
        }

        private void CompleteReceivedNOK(object sender, EventArgs e)
        {
            ReleaseConnection();
            ShowResult(Resources.message_errorTransfer + Convert.ToString(sender));
        }

        private void UpdateReceptionProgressBar(object sender, EventArgs e)
        {
            // Progress arrives as "received;total".
            string[] parts = Convert.ToString(sender).Split(';');
            int received, total;
            if (parts.Length > 1 && int.TryParse(parts[0], out received) && int.TryParse(parts[1], out total) && total > 0)
            {
                int percent = Math.Min(100, received * 100 / total);
                BeginInvoke(new Action(() => { pb_receive.Value = percent; }));
            }
        }

        /// <summary>
        /// Restores the form on the UI thread and shows message when there is one.
        /// </summary>
        private void ShowResult(string message)
        {
            Invoke(new Action(() =>
            {
                pb_receive.Visible = false;
                l_status.Text = "";
                b_create.Enabled = true;
                p_connection.Enabled = true;
                if (!string.IsNullOrEmpty(message))
                {
                    MetroMessageBox.Show(this, message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }));
        }
    }
}
