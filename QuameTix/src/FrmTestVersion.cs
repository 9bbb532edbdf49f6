/*
 * Shows a fixed-size notice, with no control box, that the running build is a test version. The
 * constructor sets the owner to the main form before building the controls and records the screen
 * view. The Load handler then fills in the version label, the warning texts, the logo and the link
 * from the OEM settings, and a click on the link passes the news address to Process.Start.
 */
using MetroFramework.Forms;
using System.Diagnostics;
using System;

using QuameTix.Properties;
using QuameTix.JalvirixUtils;

namespace QuameTix
{
    public partial class frmTestVersion : MetroForm
    {
        public frmTestVersion()
        {
            Owner = Program.GetMainForm();

            InitializeComponent();

            JalvirixAnalytics.TrackScreen(this.Name);     
        }

        private void b_close_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void frmTestVersion_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder();

            l_version.Text = string.Format("Test Version {0}", VersioningUtils.GetSWVersion());
            // The warning_testMessage resource is a format string whose {0} receives the
            // application name.
            l_warnTestVersion.Text = string.Format(Resources.warning_testMessage, JalvirixOem.ApplicationName);
            l_warnUpdate.Text = Resources.warning_updateMessage;

            pb_logoJalvirix.Size = JalvirixOem.GetLogoSize;
            pb_logoJalvirix.BackgroundImage = JalvirixOem.GetLogo;
            linkLabel1.Text = JalvirixOem.NewsURL;
            linkLabel1.LinkColor = JalvirixOem.CorporativeColor;
        }

        private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(JalvirixOem.NewsURL);
        }
    }
}
