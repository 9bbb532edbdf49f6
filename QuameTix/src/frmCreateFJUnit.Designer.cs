namespace QuameTix
{
    partial class frmCreateFJUnit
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCreateFJUnit));
            this.p_createUnit = new System.Windows.Forms.Panel();
            this.nb_unitNo = new QuameTix.NumericBoxEx();
            this.nb_refrigNo = new QuameTix.NumericBoxEx();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.rb_typeOutdoor = new MetroFramework.Controls.MetroRadioButton();
            this.rb_typeIndoor = new MetroFramework.Controls.MetroRadioButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.label17 = new MetroFramework.Controls.MetroLabel();
            this.l_devID = new MetroFramework.Controls.MetroLabel();
            this.label12 = new MetroFramework.Controls.MetroLabel();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.tb_unitDescription = new MetroFramework.Controls.MetroTextBox();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.tt_newUnit = new MetroFramework.Components.MetroToolTip();
            this.p_createUnit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_unitNo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_refrigNo)).BeginInit();
            this.SuspendLayout();
            // 
            // p_createUnit
            // 
            resources.ApplyResources(this.p_createUnit, "p_createUnit");
            this.p_createUnit.Controls.Add(this.nb_unitNo);
            this.p_createUnit.Controls.Add(this.nb_refrigNo);
            this.p_createUnit.Controls.Add(this.b_save);
            this.p_createUnit.Controls.Add(this.rb_typeOutdoor);
            this.p_createUnit.Controls.Add(this.rb_typeIndoor);
            this.p_createUnit.Controls.Add(this.b_cancel);
            this.p_createUnit.Controls.Add(this.label17);
            this.p_createUnit.Controls.Add(this.l_devID);
            this.p_createUnit.Controls.Add(this.label12);
            this.p_createUnit.Controls.Add(this.label10);
            this.p_createUnit.Controls.Add(this.tb_unitDescription);
            this.p_createUnit.Controls.Add(this.label9);
            this.p_createUnit.Controls.Add(this.label11);
            this.p_createUnit.Name = "p_createUnit";
            // 
            // nb_unitNo
            // 
            resources.ApplyResources(this.nb_unitNo, "nb_unitNo");
            this.nb_unitNo.Name = "nb_unitNo";
            // 
            // nb_refrigNo
            // 
            resources.ApplyResources(this.nb_refrigNo, "nb_refrigNo");
            this.nb_refrigNo.Name = "nb_refrigNo";
            // 
            // b_save
            // 
            resources.ApplyResources(this.b_save, "b_save");
            this.b_save.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_save.ForeColor = System.Drawing.Color.DimGray;
            this.b_save.Name = "b_save";
            this.b_save.UseSelectable = true;
            this.b_save.Click += new System.EventHandler(this.b_save_Click);
            // 
            // rb_typeOutdoor
            // 
            resources.ApplyResources(this.rb_typeOutdoor, "rb_typeOutdoor");
            this.rb_typeOutdoor.ForeColor = System.Drawing.Color.Black;
            this.rb_typeOutdoor.Name = "rb_typeOutdoor";
            this.rb_typeOutdoor.Style = MetroFramework.MetroColorStyle.Teal;
            this.rb_typeOutdoor.UseCustomForeColor = false;
            this.rb_typeOutdoor.UseSelectable = true;
            this.rb_typeOutdoor.CheckedChanged += new System.EventHandler(this.rb_typeOutdoor_CheckedChanged);
            // 
            // rb_typeIndoor
            // 
            resources.ApplyResources(this.rb_typeIndoor, "rb_typeIndoor");
            this.rb_typeIndoor.Checked = true;
            this.rb_typeIndoor.ForeColor = System.Drawing.Color.Black;
            this.rb_typeIndoor.Name = "rb_typeIndoor";
            this.rb_typeIndoor.Style = MetroFramework.MetroColorStyle.Teal;
            this.rb_typeIndoor.TabStop = true;
            this.rb_typeIndoor.UseCustomForeColor = false;
            this.rb_typeIndoor.UseSelectable = true;
            // 
            // b_cancel
            // 
            resources.ApplyResources(this.b_cancel, "b_cancel");
            this.b_cancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_cancel.ForeColor = System.Drawing.Color.DimGray;
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.ForeColor = System.Drawing.Color.Black;
            this.label17.Name = "label17";
            // 
            // l_devID
            // 
            resources.ApplyResources(this.l_devID, "l_devID");
            this.l_devID.ForeColor = System.Drawing.Color.Black;
            this.l_devID.Name = "l_devID";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Name = "label12";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Name = "label10";
            // 
            // tb_unitDescription
            // 
            this.tb_unitDescription.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_unitDescription.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_unitDescription.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_unitDescription.CustomButton.Name = "";
            this.tb_unitDescription.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_unitDescription.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_unitDescription.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_unitDescription.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_unitDescription.CustomButton.UseSelectable = true;
            this.tb_unitDescription.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_unitDescription.ForeColor = System.Drawing.Color.DimGray;
            this.tb_unitDescription.Lines = new string[0];
            resources.ApplyResources(this.tb_unitDescription, "tb_unitDescription");
            this.tb_unitDescription.MaxLength = 32767;
            this.tb_unitDescription.Name = "tb_unitDescription";
            this.tb_unitDescription.PasswordChar = '\0';
            this.tb_unitDescription.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_unitDescription.SelectedText = "";
            this.tb_unitDescription.SelectionLength = 0;
            this.tb_unitDescription.SelectionStart = 0;
            this.tb_unitDescription.ShortcutsEnabled = true;
            this.tb_unitDescription.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_unitDescription.UseSelectable = true;
            this.tb_unitDescription.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_unitDescription.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Name = "label11";
            // 
            // tt_newUnit
            // 
            this.tt_newUnit.Style = MetroFramework.MetroColorStyle.Blue;
            this.tt_newUnit.StyleManager = null;
            this.tt_newUnit.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // frmCreateUnit
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ControlBox = false;
            this.Controls.Add(this.p_createUnit);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCreateUnit";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.p_createUnit.ResumeLayout(false);
            this.p_createUnit.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_unitNo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_refrigNo)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel p_createUnit;
        private NumericBoxEx nb_unitNo;
        private NumericBoxEx nb_refrigNo;
        private MetroFramework.Controls.MetroButton b_save;
        public MetroFramework.Controls.MetroRadioButton rb_typeOutdoor;
        public MetroFramework.Controls.MetroRadioButton rb_typeIndoor;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroLabel label17;
        private MetroFramework.Controls.MetroLabel l_devID;
        private MetroFramework.Controls.MetroLabel label12;
        private MetroFramework.Controls.MetroLabel label10;
        public MetroFramework.Controls.MetroTextBox tb_unitDescription;
        private MetroFramework.Controls.MetroLabel label9;
        private MetroFramework.Controls.MetroLabel label11;
        private MetroFramework.Components.MetroToolTip tt_newUnit;
    }
}
