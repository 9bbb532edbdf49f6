namespace QuameTix
{
    partial class frmInternalKNX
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInternalKNX));
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.tb_physicalAddress = new MetroFramework.Controls.MetroTextBox();
            this.tt_external = new MetroFramework.Components.MetroToolTip();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.cb_useExtAddresses = new MetroFramework.Controls.MetroCheckBox();
            this.SuspendLayout();
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // tb_physicalAddress
            // 
            // 
            // 
            // 
            this.tb_physicalAddress.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_physicalAddress.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_physicalAddress.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_physicalAddress.CustomButton.Name = "";
            this.tb_physicalAddress.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_physicalAddress.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_physicalAddress.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_physicalAddress.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_physicalAddress.CustomButton.UseSelectable = true;
            this.tb_physicalAddress.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_physicalAddress.ForeColor = System.Drawing.Color.DimGray;
            this.tb_physicalAddress.Lines = new string[0];
            resources.ApplyResources(this.tb_physicalAddress, "tb_physicalAddress");
            this.tb_physicalAddress.MaxLength = 32767;
            this.tb_physicalAddress.Name = "tb_physicalAddress";
            this.tb_physicalAddress.PasswordChar = '\0';
            this.tb_physicalAddress.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_physicalAddress.SelectedText = "";
            this.tb_physicalAddress.SelectionLength = 0;
            this.tb_physicalAddress.SelectionStart = 0;
            this.tb_physicalAddress.ShortcutsEnabled = true;
            this.tb_physicalAddress.Style = MetroFramework.MetroColorStyle.Teal;
            this.tt_external.SetToolTip(this.tb_physicalAddress, resources.GetString("tb_physicalAddress.ToolTip"));
            this.tb_physicalAddress.UseSelectable = true;
            this.tb_physicalAddress.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_physicalAddress.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_physicalAddress.Validating += new System.ComponentModel.CancelEventHandler(this.tb_physicalAddress_Validating);
            this.tb_physicalAddress.Validated += new System.EventHandler(this.UpdateFormInfo);
            // 
            // tt_external
            // 
            this.tt_external.Style = MetroFramework.MetroColorStyle.Blue;
            this.tt_external.StyleManager = null;
            this.tt_external.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // cb_useExtAddresses
            // 
            resources.ApplyResources(this.cb_useExtAddresses, "cb_useExtAddresses");
            this.cb_useExtAddresses.Name = "cb_useExtAddresses";
            this.cb_useExtAddresses.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_useExtAddresses.UseSelectable = true;
            this.cb_useExtAddresses.Validated += new System.EventHandler(this.UpdateFormInfo);
            // 
            // frmInternalKNX
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cb_useExtAddresses);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.tb_physicalAddress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmInternalKNX";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private MetroFramework.Controls.MetroLabel label5;
        private MetroFramework.Components.MetroToolTip tt_external;
        private System.Windows.Forms.Panel panel1;
        private MetroFramework.Controls.MetroLabel label1;
        private MetroFramework.Controls.MetroLabel label2;

        #region (Public) Variable declarations

        /// <summary>
        /// Physical Address custom field
        /// </summary>
        public MetroFramework.Controls.MetroTextBox tb_physicalAddress;
        public MetroFramework.Controls.MetroCheckBox cb_useExtAddresses;
        #endregion
    }
}
