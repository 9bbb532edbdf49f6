using QuameTix.JalvirixUtils;

namespace QuameTix.Protocols.MBUS.External
{
    partial class frmAdvDiscoverMbus
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        protected internal System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAdvDiscoverMbus));
            this.p_discover = new System.Windows.Forms.Panel();
            this.cb_resetSubcode = new MetroFramework.Controls.MetroCheckBox();
            this.cb_deepScan = new MetroFramework.Controls.MetroCheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.nb_9600Tout = new NumericBoxEx();
            this.nb_4800Tout = new NumericBoxEx();
            this.nb_2400Tout = new NumericBoxEx();
            this.nb_1200Tout = new NumericBoxEx();
            this.nb_600Tout = new NumericBoxEx();
            this.nb_300Tout = new NumericBoxEx();
            this.nb_timeInterframe = new NumericBoxEx();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.cb_autoSelectUnits = new MetroFramework.Controls.MetroCheckBox();
            this.tt_MBUSTimeouts = new MetroFramework.Components.MetroToolTip();
            this.p_discover.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_9600Tout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_4800Tout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_2400Tout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_1200Tout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_600Tout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_300Tout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_timeInterframe)).BeginInit();
            this.SuspendLayout();
            // 
            // p_discover
            // 
            resources.ApplyResources(this.p_discover, "p_discover");
            this.p_discover.Controls.Add(this.cb_resetSubcode);
            this.p_discover.Controls.Add(this.cb_deepScan);
            this.p_discover.Controls.Add(this.panel1);
            this.p_discover.Controls.Add(this.label8);
            this.p_discover.Controls.Add(this.panel4);
            this.p_discover.Controls.Add(this.label7);
            this.p_discover.Controls.Add(this.label6);
            this.p_discover.Controls.Add(this.label5);
            this.p_discover.Controls.Add(this.label4);
            this.p_discover.Controls.Add(this.label3);
            this.p_discover.Controls.Add(this.label2);
            this.p_discover.Controls.Add(this.nb_9600Tout);
            this.p_discover.Controls.Add(this.nb_4800Tout);
            this.p_discover.Controls.Add(this.nb_2400Tout);
            this.p_discover.Controls.Add(this.nb_1200Tout);
            this.p_discover.Controls.Add(this.nb_600Tout);
            this.p_discover.Controls.Add(this.nb_300Tout);
            this.p_discover.Controls.Add(this.nb_timeInterframe);
            this.p_discover.Controls.Add(this.label1);
            this.p_discover.Controls.Add(this.b_cancel);
            this.p_discover.Controls.Add(this.b_save);
            this.p_discover.Controls.Add(this.cb_autoSelectUnits);
            this.p_discover.Name = "p_discover";
            // 
            // cb_resetSubcode
            // 
            resources.ApplyResources(this.cb_resetSubcode, "cb_resetSubcode");
            this.cb_resetSubcode.Checked = true;
            this.cb_resetSubcode.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_resetSubcode.Name = "cb_resetSubcode";
            this.cb_resetSubcode.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_resetSubcode.UseSelectable = true;
            // 
            // cb_deepScan
            // 
            resources.ApplyResources(this.cb_deepScan, "cb_deepScan");
            this.cb_deepScan.Checked = true;
            this.cb_deepScan.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_deepScan.Name = "cb_deepScan";
            this.cb_deepScan.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_deepScan.UseSelectable = true;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            this.panel1.Name = "panel1";
            // 
            // label8
            // 
            this.label8.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label8.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label8.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            this.label8.WrapToLine = true;
            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.BackColor = System.Drawing.Color.LightGray;
            this.panel4.Name = "panel4";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label7.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label6.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label5.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label4.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label3.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // nb_9600Tout
            // 
            resources.ApplyResources(this.nb_9600Tout, "nb_9600Tout");
            this.nb_9600Tout.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_9600Tout.Name = "nb_9600Tout";
            this.nb_9600Tout.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            // 
            // nb_4800Tout
            // 
            resources.ApplyResources(this.nb_4800Tout, "nb_4800Tout");
            this.nb_4800Tout.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_4800Tout.Name = "nb_4800Tout";
            this.nb_4800Tout.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            // 
            // nb_2400Tout
            // 
            resources.ApplyResources(this.nb_2400Tout, "nb_2400Tout");
            this.nb_2400Tout.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_2400Tout.Name = "nb_2400Tout";
            this.nb_2400Tout.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            // 
            // nb_1200Tout
            // 
            resources.ApplyResources(this.nb_1200Tout, "nb_1200Tout");
            this.nb_1200Tout.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_1200Tout.Name = "nb_1200Tout";
            this.nb_1200Tout.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            // 
            // nb_600Tout
            // 
            resources.ApplyResources(this.nb_600Tout, "nb_600Tout");
            this.nb_600Tout.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_600Tout.Name = "nb_600Tout";
            this.nb_600Tout.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            // 
            // nb_300Tout
            // 
            resources.ApplyResources(this.nb_300Tout, "nb_300Tout");
            this.nb_300Tout.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_300Tout.Name = "nb_300Tout";
            this.nb_300Tout.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            // 
            // nb_timeInterframe
            // 
            resources.ApplyResources(this.nb_timeInterframe, "nb_timeInterframe");
            this.nb_timeInterframe.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_timeInterframe.Name = "nb_timeInterframe";
            this.nb_timeInterframe.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // b_cancel
            // 
            resources.ApplyResources(this.b_cancel, "b_cancel");
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // b_save
            // 
            resources.ApplyResources(this.b_save, "b_save");
            this.b_save.Name = "b_save";
            this.b_save.UseSelectable = true;
            this.b_save.Click += new System.EventHandler(this.b_save_Click);
            // 
            // cb_autoSelectUnits
            // 
            resources.ApplyResources(this.cb_autoSelectUnits, "cb_autoSelectUnits");
            this.cb_autoSelectUnits.Checked = true;
            this.cb_autoSelectUnits.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_autoSelectUnits.Name = "cb_autoSelectUnits";
            this.cb_autoSelectUnits.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_autoSelectUnits.UseSelectable = true;
            // 
            // tt_MBUSTimeouts
            // 
            this.tt_MBUSTimeouts.StyleManager = null;
            // 
            // frmAdvDiscoverMbus
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.p_discover);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAdvDiscoverMbus";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmAdvDiscoverMBUS_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmAdvDiscoverMbus_KeyDown);
            this.p_discover.ResumeLayout(false);
            this.p_discover.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_9600Tout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_4800Tout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_2400Tout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_1200Tout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_600Tout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_300Tout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_timeInterframe)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        protected internal System.Windows.Forms.Panel p_discover;
        private MetroFramework.Controls.MetroLabel label1;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroButton b_save;
        private MetroFramework.Controls.MetroCheckBox cb_autoSelectUnits;
        private NumericBoxEx nb_timeInterframe;
        private MetroFramework.Controls.MetroLabel label7;
        private MetroFramework.Controls.MetroLabel label6;
        private MetroFramework.Controls.MetroLabel label5;
        private MetroFramework.Controls.MetroLabel label4;
        private MetroFramework.Controls.MetroLabel label3;
        private MetroFramework.Controls.MetroLabel label2;
        private NumericBoxEx nb_9600Tout;
        private NumericBoxEx nb_4800Tout;
        private NumericBoxEx nb_2400Tout;
        private NumericBoxEx nb_1200Tout;
        private NumericBoxEx nb_600Tout;
        private NumericBoxEx nb_300Tout;
        protected internal System.Windows.Forms.Panel panel4;
        private MetroFramework.Controls.MetroLabel label8;
        protected internal MetroFramework.Components.MetroToolTip tt_MBUSTimeouts;
        protected internal System.Windows.Forms.Panel panel1;
        private MetroFramework.Controls.MetroCheckBox cb_deepScan;
        private MetroFramework.Controls.MetroCheckBox cb_resetSubcode;
    }
}
