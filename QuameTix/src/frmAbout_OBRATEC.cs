/*
 * About dialog: on construction it takes the main form as owner and records a screen view; on load
 * it sets tab order and shows the software version; its link opens a web page, and its button
 * closes the dialog.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using MetroFramework.Forms;
using Newtonsoft.Json.Linq;

namespace QuameTix
{
    public partial class frmAbout_OBRATEC : MetroForm
    {
        public frmAbout_OBRATEC()
        {
            Owner = Program.GetMainForm(null);
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }

        private void b_close_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void frmAbout_Load(object sender, EventArgs e)
        {
            // This runs on Load, after InitializeComponent has added every control that the tab
            // order covers.
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();

            l_version.Text = String.Format("Version {0}", JalvirixUtils.VersioningUtils.GetSWVersion());
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.shop.example/");
        }
    }
}
