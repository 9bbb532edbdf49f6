using System;
using System.Diagnostics;
using System.Windows.Forms;
using MetroFramework.Forms;
using QuameTix.JalvirixUtils;

namespace QuameTix
{
    /// <summary>
    /// About box of the tool, opened through JalvirixOem.About. Shows the logo, the name and the
    /// version, and a link to the web page.
    /// </summary>
    public partial class frmAbout_IBOX : MetroForm
    {
        public frmAbout_IBOX()
        {
            // An owned form stays above its owner and is minimized and closed with it.
            Owner = Program.GetMainForm();
            InitializeComponent();
            // Must follow InitializeComponent, which sets Name to the form's tracking key.
            JalvirixAnalytics.TrackScreen(Name);
        }

        private void b_close_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void frmAbout_Load(object sender, EventArgs e)
        {
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();

            pb_logoJalvirix.BackgroundImage = JalvirixOem.GetLogo;
            pb_logoJalvirix.Size = JalvirixOem.GetLogoSize;
            label1.Text = JalvirixOem.ApplicationName;
            l_version.Text = String.Format("Version {0}", VersioningUtils.GetSWVersion());
            linkLabel1.Text = JalvirixOem.NewsURL;
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the link with the shell's default handler.
            Process.Start(JalvirixOem.NewsURL);
        }
    }
}
