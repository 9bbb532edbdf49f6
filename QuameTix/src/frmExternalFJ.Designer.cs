namespace QuameTix
{
    partial class frmExternalFJ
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExternalFJ));
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.b_addUnit = new MetroFramework.Controls.MetroButton();
            this.b_discoverUnits = new MetroFramework.Controls.MetroButton();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.tt_external = new MetroFramework.Components.MetroToolTip();
            this.nb_sourceNumber = new NumericBoxEx();
            this.p_airUnitEmpty = new CustomPanel();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.cb_tempMode = new ComboBoxEx();
            this.p_airUnit = new CustomPanel();
            this.b_unitAdvanced = new MetroFramework.Controls.MetroButton();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.rb_typeOutdoor = new MetroFramework.Controls.MetroRadioButton();
            this.rb_typeIndoor = new MetroFramework.Controls.MetroRadioButton();
            this.b_applyDelete = new MetroFramework.Controls.MetroButton();
            this.l_deleteUnit = new MetroFramework.Controls.MetroLabel();
            this.tb_unitID = new MetroFramework.Controls.MetroTextBox();
            this.label17 = new MetroFramework.Controls.MetroLabel();
            this.l_devID = new MetroFramework.Controls.MetroLabel();
            this.label12 = new MetroFramework.Controls.MetroLabel();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.tb_unitDescription = new MetroFramework.Controls.MetroTextBox();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.tb_refID = new MetroFramework.Controls.MetroTextBox();
            this.tv_airUnits = new BufferedTreeView();
            ((System.ComponentModel.ISupportInitialize)(this.nb_sourceNumber)).BeginInit();
            this.p_airUnitEmpty.SuspendLayout();
            this.p_airUnit.SuspendLayout();
            this.SuspendLayout();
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
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // b_addUnit
            // 
            this.b_addUnit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_addUnit.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_addUnit, "b_addUnit");
            this.b_addUnit.Name = "b_addUnit";
            this.b_addUnit.UseSelectable = true;
            this.b_addUnit.Click += new System.EventHandler(this.b_addUnit_Click);
            // 
            // b_discoverUnits
            // 
            this.b_discoverUnits.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_discoverUnits.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_discoverUnits, "b_discoverUnits");
            this.b_discoverUnits.Name = "b_discoverUnits";
            this.b_discoverUnits.UseSelectable = true;
            this.b_discoverUnits.Click += new System.EventHandler(this.b_discoverUnits_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // tt_external
            // 
            this.tt_external.Style = MetroFramework.MetroColorStyle.Blue;
            this.tt_external.StyleManager = null;
            this.tt_external.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // nb_sourceNumber
            // 
            resources.ApplyResources(this.nb_sourceNumber, "nb_sourceNumber");
            this.nb_sourceNumber.Maximum = new decimal(new int[] {
            18,
            0,
            0,
            0});
            this.nb_sourceNumber.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.nb_sourceNumber.Name = "nb_sourceNumber";
            this.nb_sourceNumber.Value = new decimal(new int[] {
            18,
            0,
            0,
            0});
            this.nb_sourceNumber.Validated += new System.EventHandler(this.control_Leave);
            // 
            // p_airUnitEmpty
            // 
            this.p_airUnitEmpty.BorderColor = System.Drawing.Color.Transparent;
            this.p_airUnitEmpty.Controls.Add(this.label8);
            resources.ApplyResources(this.p_airUnitEmpty, "p_airUnitEmpty");
            this.p_airUnitEmpty.Name = "p_airUnitEmpty";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.DarkGray;
            this.label8.Name = "label8";
            // 
            // cb_tempMode
            // 
            this.cb_tempMode.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_tempMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_tempMode, "cb_tempMode");
            this.cb_tempMode.FormattingEnabled = true;
            this.cb_tempMode.Items.AddRange(new object[] {
            resources.GetString("cb_tempMode.Items"),
            resources.GetString("cb_tempMode.Items1")});
            this.cb_tempMode.Name = "cb_tempMode";
            this.cb_tempMode.Validated += new System.EventHandler(this.control_Leave);
            // 
            // p_airUnit
            // 
            this.p_airUnit.BorderColor = System.Drawing.Color.Transparent;
            this.p_airUnit.Controls.Add(this.b_unitAdvanced);
            this.p_airUnit.Controls.Add(this.label7);
            this.p_airUnit.Controls.Add(this.rb_typeOutdoor);
            this.p_airUnit.Controls.Add(this.rb_typeIndoor);
            this.p_airUnit.Controls.Add(this.b_applyDelete);
            this.p_airUnit.Controls.Add(this.l_deleteUnit);
            this.p_airUnit.Controls.Add(this.tb_unitID);
            this.p_airUnit.Controls.Add(this.label17);
            this.p_airUnit.Controls.Add(this.l_devID);
            this.p_airUnit.Controls.Add(this.label12);
            this.p_airUnit.Controls.Add(this.label10);
            this.p_airUnit.Controls.Add(this.tb_unitDescription);
            this.p_airUnit.Controls.Add(this.label9);
            this.p_airUnit.Controls.Add(this.label11);
            this.p_airUnit.Controls.Add(this.tb_refID);
            resources.ApplyResources(this.p_airUnit, "p_airUnit");
            this.p_airUnit.Name = "p_airUnit";
            // 
            // b_unitAdvanced
            // 
            this.b_unitAdvanced.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_unitAdvanced.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_unitAdvanced, "b_unitAdvanced");
            this.b_unitAdvanced.Name = "b_unitAdvanced";
            this.b_unitAdvanced.UseSelectable = true;
            this.b_unitAdvanced.Click += new System.EventHandler(this.b_unitAdvanced_Click);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // rb_typeOutdoor
            // 
            resources.ApplyResources(this.rb_typeOutdoor, "rb_typeOutdoor");
            this.rb_typeOutdoor.ForeColor = System.Drawing.Color.Black;
            this.rb_typeOutdoor.Name = "rb_typeOutdoor";
            this.rb_typeOutdoor.Style = MetroFramework.MetroColorStyle.Teal;
            this.rb_typeOutdoor.UseCustomForeColor = false;
            this.rb_typeOutdoor.UseSelectable = true;
            this.rb_typeOutdoor.CheckedChanged += new System.EventHandler(this.UnitTypeChanged);
            // 
            // rb_typeIndoor
            // 
            resources.ApplyResources(this.rb_typeIndoor, "rb_typeIndoor");
            this.rb_typeIndoor.ForeColor = System.Drawing.Color.Black;
            this.rb_typeIndoor.Name = "rb_typeIndoor";
            this.rb_typeIndoor.Style = MetroFramework.MetroColorStyle.Teal;
            this.rb_typeIndoor.UseCustomForeColor = false;
            this.rb_typeIndoor.UseSelectable = true;
            this.rb_typeIndoor.CheckedChanged += new System.EventHandler(this.UnitTypeChanged);
            // 
            // b_applyDelete
            // 
            this.b_applyDelete.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_applyDelete.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_applyDelete, "b_applyDelete");
            this.b_applyDelete.Name = "b_applyDelete";
            this.b_applyDelete.UseSelectable = true;
            this.b_applyDelete.Click += new System.EventHandler(this.b_applyDelete_Click);
            // 
            // l_deleteUnit
            // 
            resources.ApplyResources(this.l_deleteUnit, "l_deleteUnit");
            this.l_deleteUnit.ForeColor = System.Drawing.Color.Black;
            this.l_deleteUnit.Name = "l_deleteUnit";
            // 
            // tb_unitID
            // 
            // 
            // 
            // 
            this.tb_unitID.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_unitID.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_unitID.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_unitID.CustomButton.Name = "";
            this.tb_unitID.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_unitID.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_unitID.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_unitID.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_unitID.CustomButton.UseSelectable = true;
            this.tb_unitID.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            resources.ApplyResources(this.tb_unitID, "tb_unitID");
            this.tb_unitID.ForeColor = System.Drawing.Color.DimGray;
            this.tb_unitID.Lines = new string[0];
            this.tb_unitID.MaxLength = 32767;
            this.tb_unitID.Name = "tb_unitID";
            this.tb_unitID.PasswordChar = '\0';
            this.tb_unitID.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_unitID.SelectedText = "";
            this.tb_unitID.SelectionLength = 0;
            this.tb_unitID.SelectionStart = 0;
            this.tb_unitID.ShortcutsEnabled = true;
            this.tb_unitID.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_unitID.UseSelectable = true;
            this.tb_unitID.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_unitID.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_unitID.Validating += new System.ComponentModel.CancelEventHandler(this.tb_unitID_Validating);
            this.tb_unitID.Validated += new System.EventHandler(this.tb_unitID_Validated);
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
            // 
            // 
            // 
            this.tb_unitDescription.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image1")));
            this.tb_unitDescription.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode1")));
            this.tb_unitDescription.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location1")));
            this.tb_unitDescription.CustomButton.Name = "";
            this.tb_unitDescription.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size1")));
            this.tb_unitDescription.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_unitDescription.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex1")));
            this.tb_unitDescription.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_unitDescription.CustomButton.UseSelectable = true;
            this.tb_unitDescription.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible1")));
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
            this.tb_unitDescription.Validated += new System.EventHandler(this.tb_unitDescription_Validated);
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
            // tb_refID
            // 
            // 
            // 
            // 
            this.tb_refID.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image2")));
            this.tb_refID.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode2")));
            this.tb_refID.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location2")));
            this.tb_refID.CustomButton.Name = "";
            this.tb_refID.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size2")));
            this.tb_refID.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_refID.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex2")));
            this.tb_refID.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_refID.CustomButton.UseSelectable = true;
            this.tb_refID.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible2")));
            resources.ApplyResources(this.tb_refID, "tb_refID");
            this.tb_refID.ForeColor = System.Drawing.Color.DimGray;
            this.tb_refID.Lines = new string[0];
            this.tb_refID.MaxLength = 32767;
            this.tb_refID.Name = "tb_refID";
            this.tb_refID.PasswordChar = '\0';
            this.tb_refID.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_refID.SelectedText = "";
            this.tb_refID.SelectionLength = 0;
            this.tb_refID.SelectionStart = 0;
            this.tb_refID.ShortcutsEnabled = true;
            this.tb_refID.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_refID.UseSelectable = true;
            this.tb_refID.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_refID.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_refID.Validating += new System.ComponentModel.CancelEventHandler(this.tb_refID_Validating);
            this.tb_refID.Validated += new System.EventHandler(this.tb_refID_Validated);
            // 
            // tv_airUnits
            // 
            this.tv_airUnits.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tv_airUnits.CheckBoxes = true;
            this.tv_airUnits.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            resources.ApplyResources(this.tv_airUnits, "tv_airUnits");
            this.tv_airUnits.ItemHeight = 22;
            this.tv_airUnits.Name = "tv_airUnits";
            this.tv_airUnits.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("tv_airUnits.Nodes"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("tv_airUnits.Nodes1"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("tv_airUnits.Nodes2"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("tv_airUnits.Nodes3")))});
            this.tv_airUnits.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tv_airUnits_AfterSelect);
            this.tv_airUnits.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.tv_airUnits_DrawNode);
            this.tv_airUnits.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_airUnits_AfterSelect);
            this.tv_airUnits.Validating += new System.ComponentModel.CancelEventHandler(this.tv_airUnits_Validating);
            // 
            // frmExternalFJ
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.nb_sourceNumber);
            this.Controls.Add(this.p_airUnitEmpty);
            this.Controls.Add(this.cb_tempMode);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.p_airUnit);
            this.Controls.Add(this.b_discoverUnits);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.b_addUnit);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.tv_airUnits);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmExternalFJ";
            this.Load += new System.EventHandler(this.frmExternalFJ_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nb_sourceNumber)).EndInit();
            this.p_airUnitEmpty.ResumeLayout(false);
            this.p_airUnitEmpty.PerformLayout();
            this.p_airUnit.ResumeLayout(false);
            this.p_airUnit.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private MetroFramework.Controls.MetroLabel label1;
        private System.Windows.Forms.Panel panel2;
        private MetroFramework.Controls.MetroLabel label2;
        public BufferedTreeView tv_airUnits;
        private MetroFramework.Controls.MetroLabel label5;
        private MetroFramework.Controls.MetroButton b_addUnit;
        private MetroFramework.Controls.MetroButton b_discoverUnits;
        private MetroFramework.Controls.MetroLabel label3;
        private CustomPanel p_airUnit;
        private MetroFramework.Controls.MetroLabel label17;
        private MetroFramework.Controls.MetroLabel l_devID;
        private MetroFramework.Controls.MetroLabel label12;
        private MetroFramework.Controls.MetroLabel label10;
        public MetroFramework.Controls.MetroTextBox tb_unitDescription;
        private MetroFramework.Controls.MetroLabel label9;
        private MetroFramework.Controls.MetroLabel label11;
        public MetroFramework.Controls.MetroTextBox tb_refID;
        public MetroFramework.Controls.MetroTextBox tb_unitID;
        private MetroFramework.Controls.MetroButton b_applyDelete;
        private MetroFramework.Controls.MetroLabel l_deleteUnit;
        public MetroFramework.Controls.MetroRadioButton rb_typeOutdoor;
        public MetroFramework.Controls.MetroRadioButton rb_typeIndoor;
        private MetroFramework.Controls.MetroLabel label4;
        public ComboBoxEx cb_tempMode;
        private MetroFramework.Controls.MetroLabel label6;
        private CustomPanel p_airUnitEmpty;
        private MetroFramework.Controls.MetroLabel label8;
        private MetroFramework.Components.MetroToolTip tt_external;
        private MetroFramework.Controls.MetroButton b_unitAdvanced;
        private MetroFramework.Controls.MetroLabel label7;
        public NumericBoxEx nb_sourceNumber;
    }
}
