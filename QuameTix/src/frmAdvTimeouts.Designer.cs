namespace QuameTix
{
    partial class frmAdvTimeouts
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAdvTimeouts));
            this.p_discover = new System.Windows.Forms.Panel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.nb_timeInterframe = new QuameTix.NumericBoxEx();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.nb_9600ToutUser = new QuameTix.NumericBoxEx();
            this.nb_4800ToutUser = new QuameTix.NumericBoxEx();
            this.nb_2400ToutUser = new QuameTix.NumericBoxEx();
            this.nb_1200ToutUser = new QuameTix.NumericBoxEx();
            this.nb_600ToutUser = new QuameTix.NumericBoxEx();
            this.nb_300ToutUser = new QuameTix.NumericBoxEx();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.nb_9600ToutReset = new QuameTix.NumericBoxEx();
            this.nb_4800ToutReset = new QuameTix.NumericBoxEx();
            this.nb_2400ToutReset = new QuameTix.NumericBoxEx();
            this.nb_1200ToutReset = new QuameTix.NumericBoxEx();
            this.nb_600ToutReset = new QuameTix.NumericBoxEx();
            this.nb_300ToutReset = new QuameTix.NumericBoxEx();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.cb_autoSelectUnits = new MetroFramework.Controls.MetroCheckBox();
            this.tt_MBUStimeouts = new MetroFramework.Components.MetroToolTip();
            this.p_discover.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_timeInterframe)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_9600ToutUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_4800ToutUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_2400ToutUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_1200ToutUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_600ToutUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_300ToutUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_9600ToutReset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_4800ToutReset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_2400ToutReset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_1200ToutReset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_600ToutReset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_300ToutReset)).BeginInit();
            this.SuspendLayout();
            // 
            // p_discover
            // 
            resources.ApplyResources(this.p_discover, "p_discover");
            this.p_discover.Controls.Add(this.label11);
            this.p_discover.Controls.Add(this.panel4);
            this.p_discover.Controls.Add(this.nb_timeInterframe);
            this.p_discover.Controls.Add(this.label10);
            this.p_discover.Controls.Add(this.label9);
            this.p_discover.Controls.Add(this.label1);
            this.p_discover.Controls.Add(this.nb_9600ToutUser);
            this.p_discover.Controls.Add(this.nb_4800ToutUser);
            this.p_discover.Controls.Add(this.nb_2400ToutUser);
            this.p_discover.Controls.Add(this.nb_1200ToutUser);
            this.p_discover.Controls.Add(this.nb_600ToutUser);
            this.p_discover.Controls.Add(this.nb_300ToutUser);
            this.p_discover.Controls.Add(this.label8);
            this.p_discover.Controls.Add(this.label7);
            this.p_discover.Controls.Add(this.label6);
            this.p_discover.Controls.Add(this.label5);
            this.p_discover.Controls.Add(this.label4);
            this.p_discover.Controls.Add(this.label3);
            this.p_discover.Controls.Add(this.label2);
            this.p_discover.Controls.Add(this.nb_9600ToutReset);
            this.p_discover.Controls.Add(this.nb_4800ToutReset);
            this.p_discover.Controls.Add(this.nb_2400ToutReset);
            this.p_discover.Controls.Add(this.nb_1200ToutReset);
            this.p_discover.Controls.Add(this.nb_600ToutReset);
            this.p_discover.Controls.Add(this.nb_300ToutReset);
            this.p_discover.Controls.Add(this.b_cancel);
            this.p_discover.Controls.Add(this.b_save);
            this.p_discover.Controls.Add(this.cb_autoSelectUnits);
            this.p_discover.Name = "p_discover";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Name = "label11";
            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.BackColor = System.Drawing.Color.LightGray;
            this.panel4.Name = "panel4";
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
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Name = "label10";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // nb_9600ToutUser
            // 
            resources.ApplyResources(this.nb_9600ToutUser, "nb_9600ToutUser");
            this.nb_9600ToutUser.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_9600ToutUser.Name = "nb_9600ToutUser";
            this.nb_9600ToutUser.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            // 
            // nb_4800ToutUser
            // 
            resources.ApplyResources(this.nb_4800ToutUser, "nb_4800ToutUser");
            this.nb_4800ToutUser.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_4800ToutUser.Name = "nb_4800ToutUser";
            this.nb_4800ToutUser.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            // 
            // nb_2400ToutUser
            // 
            resources.ApplyResources(this.nb_2400ToutUser, "nb_2400ToutUser");
            this.nb_2400ToutUser.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_2400ToutUser.Name = "nb_2400ToutUser";
            this.nb_2400ToutUser.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            // 
            // nb_1200ToutUser
            // 
            resources.ApplyResources(this.nb_1200ToutUser, "nb_1200ToutUser");
            this.nb_1200ToutUser.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_1200ToutUser.Name = "nb_1200ToutUser";
            this.nb_1200ToutUser.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            // 
            // nb_600ToutUser
            // 
            resources.ApplyResources(this.nb_600ToutUser, "nb_600ToutUser");
            this.nb_600ToutUser.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_600ToutUser.Name = "nb_600ToutUser";
            this.nb_600ToutUser.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            // 
            // nb_300ToutUser
            // 
            resources.ApplyResources(this.nb_300ToutUser, "nb_300ToutUser");
            this.nb_300ToutUser.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_300ToutUser.Name = "nb_300ToutUser";
            this.nb_300ToutUser.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // nb_9600ToutReset
            // 
            resources.ApplyResources(this.nb_9600ToutReset, "nb_9600ToutReset");
            this.nb_9600ToutReset.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_9600ToutReset.Name = "nb_9600ToutReset";
            this.nb_9600ToutReset.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            // 
            // nb_4800ToutReset
            // 
            resources.ApplyResources(this.nb_4800ToutReset, "nb_4800ToutReset");
            this.nb_4800ToutReset.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_4800ToutReset.Name = "nb_4800ToutReset";
            this.nb_4800ToutReset.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            // 
            // nb_2400ToutReset
            // 
            resources.ApplyResources(this.nb_2400ToutReset, "nb_2400ToutReset");
            this.nb_2400ToutReset.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_2400ToutReset.Name = "nb_2400ToutReset";
            this.nb_2400ToutReset.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            // 
            // nb_1200ToutReset
            // 
            resources.ApplyResources(this.nb_1200ToutReset, "nb_1200ToutReset");
            this.nb_1200ToutReset.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_1200ToutReset.Name = "nb_1200ToutReset";
            this.nb_1200ToutReset.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            // 
            // nb_600ToutReset
            // 
            resources.ApplyResources(this.nb_600ToutReset, "nb_600ToutReset");
            this.nb_600ToutReset.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_600ToutReset.Name = "nb_600ToutReset";
            this.nb_600ToutReset.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
            // 
            // nb_300ToutReset
            // 
            resources.ApplyResources(this.nb_300ToutReset, "nb_300ToutReset");
            this.nb_300ToutReset.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.nb_300ToutReset.Name = "nb_300ToutReset";
            this.nb_300ToutReset.Value = new decimal(new int[] {
            254,
            0,
            0,
            0});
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
            // tt_MBUStimeouts
            // 
            this.tt_MBUStimeouts.Style = MetroFramework.MetroColorStyle.Blue;
            this.tt_MBUStimeouts.StyleManager = null;
            this.tt_MBUStimeouts.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // frmAdvTimeouts
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.p_discover);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAdvTimeouts";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.p_discover.ResumeLayout(false);
            this.p_discover.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_timeInterframe)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_9600ToutUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_4800ToutUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_2400ToutUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_1200ToutUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_600ToutUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_300ToutUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_9600ToutReset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_4800ToutReset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_2400ToutReset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_1200ToutReset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_600ToutReset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_300ToutReset)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel p_discover;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroButton b_save;
        public MetroFramework.Controls.MetroCheckBox cb_autoSelectUnits;
        private MetroFramework.Controls.MetroLabel label7;
        private MetroFramework.Controls.MetroLabel label6;
        private MetroFramework.Controls.MetroLabel label5;
        private MetroFramework.Controls.MetroLabel label4;
        private MetroFramework.Controls.MetroLabel label3;
        private MetroFramework.Controls.MetroLabel label2;
        private NumericBoxEx nb_9600ToutReset;
        private NumericBoxEx nb_4800ToutReset;
        private NumericBoxEx nb_2400ToutReset;
        private NumericBoxEx nb_1200ToutReset;
        private NumericBoxEx nb_600ToutReset;
        private NumericBoxEx nb_300ToutReset;
        private MetroFramework.Controls.MetroLabel label8;
        private NumericBoxEx nb_9600ToutUser;
        private NumericBoxEx nb_4800ToutUser;
        private NumericBoxEx nb_2400ToutUser;
        private NumericBoxEx nb_1200ToutUser;
        private NumericBoxEx nb_600ToutUser;
        private NumericBoxEx nb_300ToutUser;
        private MetroFramework.Controls.MetroLabel label9;
        private MetroFramework.Controls.MetroLabel label1;
        private System.Windows.Forms.Panel panel4;
        private NumericBoxEx nb_timeInterframe;
        private MetroFramework.Controls.MetroLabel label10;
        private MetroFramework.Controls.MetroLabel label11;
        private MetroFramework.Components.MetroToolTip tt_MBUStimeouts;
    }
}
