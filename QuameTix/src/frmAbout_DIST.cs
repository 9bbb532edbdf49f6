/*
 * MetroFramework dialog that shows a logo, a title label, the running software version and a close
 * button. The constructor sets Owner to the main form and builds the controls. It then records a
 * screen view under the form's Name. On load, the form sets its tab order and fills in the version
 * label.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;

namespace QuameTix
{
    public class frmAbout_DIST : MetroFramework.Forms.MetroForm
    {
        protected internal IContainer components;
        protected internal Panel panel1;
        protected internal PictureBox pb_logoJalvirix;
        protected internal TableLayoutPanel tableLayoutPanel1;
        private MetroFramework.Controls.MetroLabel label1;
        private MetroFramework.Controls.MetroLabel l_version;
        private MetroFramework.Controls.MetroButton b_close;

        //Constructor for the form
        public frmAbout_DIST()
        {
            Owner = Program.GetMainForm();
            InitializeComponent();

            // Name is "frmAbout_DIST" only after InitializeComponent has run, so this call must
            // stay after it to record that name.
            JalvirixAnalytics.TrackScreen(Name);
        }

        //########################################################################
        //#####      PRIVATE CLASS METHODS
        //########################################################################
        //Close event handler
        void b_close_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void frmAbout_Load(object sender, EventArgs e)
        {
            TabOrderManager tomOrder = new TabOrderManager(this);
            tomOrder.SetTabOrder();
            // The version shown comes from VersioningUtils.GetSWVersion and is read each time the
            // form loads.
            l_version.Text = string.Format("Version: {0}", VersioningUtils.GetSWVersion());
        }

        private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("https://www.controls-vendor.example/");
        }

        /// <summary>
        /// Designer components are disposed only when disposing is true, meaning an explicit
        /// Dispose rather than finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmAbout_DIST));
            panel1 = new Panel();
            tableLayoutPanel1 = new TableLayoutPanel();
            label1 = new MetroFramework.Controls.MetroLabel();
            l_version = new MetroFramework.Controls.MetroLabel();
            b_close = new MetroFramework.Controls.MetroButton();
            pb_logoJalvirix = new PictureBox();
            panel1.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)pb_logoJalvirix).BeginInit();
            SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(panel1, "panel1");
            panel1.Controls.Add(tableLayoutPanel1);
            panel1.Controls.Add(b_close);
            panel1.Controls.Add(pb_logoJalvirix);
            panel1.Name = "panel1";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(label1, 0, 0);
            tableLayoutPanel1.Controls.Add(l_version, 0, 1);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.FontSize = MetroFramework.MetroLabelSize.Tall;
            label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            label1.ForeColor = Color.DimGray;
            label1.Name = "label1";
            // 
            // l_version
            // 
            resources.ApplyResources(l_version, "l_version");
            l_version.FontSize = MetroFramework.MetroLabelSize.Tall;
            l_version.FontWeight = MetroFramework.MetroLabelWeight.Light;
            l_version.ForeColor = Color.DimGray;
            l_version.Name = "l_version";
            // 
            // b_close
            // 
            resources.ApplyResources(b_close, "b_close");
            b_close.BackColor = Color.FromArgb(224, 236, 224);
            b_close.ForeColor = Color.DimGray;
            b_close.Name = "b_close";
            b_close.UseSelectable = true;
            b_close.UseVisualStyleBackColor = false;
            b_close.Click += new EventHandler(b_close_Click);
            // 
            // pb_logoJalvirix
            // 
            pb_logoJalvirix.BackColor = Color.White;
            pb_logoJalvirix.BackgroundImage = Properties.Resources.Logo_Braretix;
            resources.ApplyResources(pb_logoJalvirix, "pb_logoJalvirix");
            pb_logoJalvirix.Name = "pb_logoJalvirix";
            pb_logoJalvirix.TabStop = false;
            // 
            // frmAbout_DIST
            // 
            AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            ControlBox = false;
            Controls.Add(panel1);
            Name = "frmAbout_DIST";
            Resizable = false;
            ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            Load += new EventHandler(frmAbout_Load);
            panel1.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)pb_logoJalvirix).EndInit();
            ResumeLayout(false);
        }
    }
}
