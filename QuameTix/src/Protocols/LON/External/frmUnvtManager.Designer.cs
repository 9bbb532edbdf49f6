using QuameTix.JalvirixUtils;

namespace QuameTix.Protocols.LON.External
{
    partial class frmUnvtManager
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        protected internal System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmUnvtManager));
            this.p_main = new System.Windows.Forms.Panel();
            this.p_unvtInfo = new System.Windows.Forms.Panel();
            this.metroLabel7 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel6 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel5 = new MetroFramework.Controls.MetroLabel();
            this.nb_unvtBitLength = new NumericBoxEx();
            this.nb_unvtBitOffset = new NumericBoxEx();
            this.nb_unvtFilter = new NumericBoxEx();
            this.metroLabel4 = new MetroFramework.Controls.MetroLabel();
            this.nb_unvtC = new NumericBoxEx();
            this.metroLabel3 = new MetroFramework.Controls.MetroLabel();
            this.cb_unvtType = new ComboBoxEx();
            this.nb_unvtB = new NumericBoxEx();
            this.metroLabel2 = new MetroFramework.Controls.MetroLabel();
            this.nb_unvtA = new NumericBoxEx();
            this.metroLabel1 = new MetroFramework.Controls.MetroLabel();
            this.nb_unvtOffset = new NumericBoxEx();
            this.label21 = new MetroFramework.Controls.MetroLabel();
            this.tb_unvtName = new MetroFramework.Controls.MetroTextBox();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.label12 = new MetroFramework.Controls.MetroLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.p_unvtEmpty = new CustomPanel();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.label35 = new MetroFramework.Controls.MetroLabel();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.b_removeUNVT = new MetroFramework.Controls.MetroButton();
            this.b_addUNVT = new MetroFramework.Controls.MetroButton();
            this.lb_unvts = new System.Windows.Forms.ListBox();
            this.tt_calendars = new MetroFramework.Components.MetroToolTip();
            this.p_main.SuspendLayout();
            this.p_unvtInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_unvtBitLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_unvtBitOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_unvtFilter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_unvtC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_unvtB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_unvtA)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_unvtOffset)).BeginInit();
            this.p_unvtEmpty.SuspendLayout();
            this.SuspendLayout();
            // 
            // p_main
            // 
            resources.ApplyResources(this.p_main, "p_main");
            this.p_main.Controls.Add(this.p_unvtInfo);
            this.p_main.Controls.Add(this.label12);
            this.p_main.Controls.Add(this.panel1);
            this.p_main.Controls.Add(this.p_unvtEmpty);
            this.p_main.Controls.Add(this.b_cancel);
            this.p_main.Controls.Add(this.b_save);
            this.p_main.Controls.Add(this.b_removeUNVT);
            this.p_main.Controls.Add(this.b_addUNVT);
            this.p_main.Controls.Add(this.lb_unvts);
            this.p_main.Name = "p_main";
            // 
            // p_unvtInfo
            // 
            this.p_unvtInfo.Controls.Add(this.metroLabel7);
            this.p_unvtInfo.Controls.Add(this.metroLabel6);
            this.p_unvtInfo.Controls.Add(this.metroLabel5);
            this.p_unvtInfo.Controls.Add(this.nb_unvtBitLength);
            this.p_unvtInfo.Controls.Add(this.nb_unvtBitOffset);
            this.p_unvtInfo.Controls.Add(this.nb_unvtFilter);
            this.p_unvtInfo.Controls.Add(this.metroLabel4);
            this.p_unvtInfo.Controls.Add(this.nb_unvtC);
            this.p_unvtInfo.Controls.Add(this.metroLabel3);
            this.p_unvtInfo.Controls.Add(this.cb_unvtType);
            this.p_unvtInfo.Controls.Add(this.nb_unvtB);
            this.p_unvtInfo.Controls.Add(this.metroLabel2);
            this.p_unvtInfo.Controls.Add(this.nb_unvtA);
            this.p_unvtInfo.Controls.Add(this.metroLabel1);
            this.p_unvtInfo.Controls.Add(this.nb_unvtOffset);
            this.p_unvtInfo.Controls.Add(this.label21);
            this.p_unvtInfo.Controls.Add(this.tb_unvtName);
            this.p_unvtInfo.Controls.Add(this.label4);
            resources.ApplyResources(this.p_unvtInfo, "p_unvtInfo");
            this.p_unvtInfo.Name = "p_unvtInfo";
            // 
            // metroLabel7
            // 
            resources.ApplyResources(this.metroLabel7, "metroLabel7");
            this.metroLabel7.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.metroLabel7.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.metroLabel7.ForeColor = System.Drawing.Color.Black;
            this.metroLabel7.Name = "metroLabel7";
            // 
            // metroLabel6
            // 
            resources.ApplyResources(this.metroLabel6, "metroLabel6");
            this.metroLabel6.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.metroLabel6.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.metroLabel6.ForeColor = System.Drawing.Color.Black;
            this.metroLabel6.Name = "metroLabel6";
            // 
            // metroLabel5
            // 
            resources.ApplyResources(this.metroLabel5, "metroLabel5");
            this.metroLabel5.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.metroLabel5.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.metroLabel5.ForeColor = System.Drawing.Color.Black;
            this.metroLabel5.Name = "metroLabel5";
            // 
            // nb_unvtBitLength
            // 
            resources.ApplyResources(this.nb_unvtBitLength, "nb_unvtBitLength");
            this.nb_unvtBitLength.Maximum = new decimal(new int[] { 8, 0, 0, 0 });
            this.nb_unvtBitLength.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nb_unvtBitLength.Name = "nb_unvtBitLength";
            this.nb_unvtBitLength.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.nb_unvtBitLength.Validated += new System.EventHandler(this.Control_Leave);
            // 
            // nb_unvtBitOffset
            // 
            resources.ApplyResources(this.nb_unvtBitOffset, "nb_unvtBitOffset");
            this.nb_unvtBitOffset.Maximum = new decimal(new int[] { 7, 0, 0, 0 });
            this.nb_unvtBitOffset.Name = "nb_unvtBitOffset";
            this.nb_unvtBitOffset.Validated += new System.EventHandler(this.Control_Leave);
            // 
            // nb_unvtFilter
            // 
            resources.ApplyResources(this.nb_unvtFilter, "nb_unvtFilter");
            this.nb_unvtFilter.Maximum = new decimal(new int[] { 6, 0, 0, 0 });
            this.nb_unvtFilter.Name = "nb_unvtFilter";
            this.nb_unvtFilter.Validated += new System.EventHandler(this.Control_Leave);
            // 
            // metroLabel4
            // 
            resources.ApplyResources(this.metroLabel4, "metroLabel4");
            this.metroLabel4.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.metroLabel4.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.metroLabel4.ForeColor = System.Drawing.Color.Black;
            this.metroLabel4.Name = "metroLabel4";
            // 
            // nb_unvtC
            // 
            resources.ApplyResources(this.nb_unvtC, "nb_unvtC");
            this.nb_unvtC.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.nb_unvtC.Name = "nb_unvtC";
            this.nb_unvtC.Validated += new System.EventHandler(this.Control_Leave);
            // 
            // metroLabel3
            // 
            resources.ApplyResources(this.metroLabel3, "metroLabel3");
            this.metroLabel3.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.metroLabel3.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.metroLabel3.ForeColor = System.Drawing.Color.Black;
            this.metroLabel3.Name = "metroLabel3";
            // 
            // cb_unvtType
            // 
            this.cb_unvtType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_unvtType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_unvtType, "cb_unvtType");
            this.cb_unvtType.FormattingEnabled = true;
            this.cb_unvtType.Items.AddRange(new object[] {
            resources.GetString("cb_unvtType.Items"),
            resources.GetString("cb_unvtType.Items1"),
            resources.GetString("cb_unvtType.Items2")});
            this.cb_unvtType.Name = "cb_unvtType";
            this.cb_unvtType.SelectedIndexChanged += new System.EventHandler(this.cb_unvtType_SelectedIndexChanged);
            this.cb_unvtType.Validated += new System.EventHandler(this.Control_Leave);
            // 
            // nb_unvtB
            // 
            resources.ApplyResources(this.nb_unvtB, "nb_unvtB");
            this.nb_unvtB.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.nb_unvtB.Name = "nb_unvtB";
            this.nb_unvtB.Validated += new System.EventHandler(this.Control_Leave);
            // 
            // metroLabel2
            // 
            resources.ApplyResources(this.metroLabel2, "metroLabel2");
            this.metroLabel2.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.metroLabel2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.metroLabel2.ForeColor = System.Drawing.Color.Black;
            this.metroLabel2.Name = "metroLabel2";
            // 
            // nb_unvtA
            // 
            resources.ApplyResources(this.nb_unvtA, "nb_unvtA");
            this.nb_unvtA.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.nb_unvtA.Name = "nb_unvtA";
            this.nb_unvtA.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.nb_unvtA.Validated += new System.EventHandler(this.Control_Leave);
            // 
            // metroLabel1
            // 
            resources.ApplyResources(this.metroLabel1, "metroLabel1");
            this.metroLabel1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.metroLabel1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.metroLabel1.ForeColor = System.Drawing.Color.Black;
            this.metroLabel1.Name = "metroLabel1";
            // 
            // nb_unvtOffset
            // 
            resources.ApplyResources(this.nb_unvtOffset, "nb_unvtOffset");
            this.nb_unvtOffset.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.nb_unvtOffset.Name = "nb_unvtOffset";
            this.nb_unvtOffset.Validated += new System.EventHandler(this.Control_Leave);
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label21.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label21.ForeColor = System.Drawing.Color.Black;
            this.label21.Name = "label21";
            // 
            // tb_unvtName
            // 
            this.tb_unvtName.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_unvtName.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_unvtName.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_unvtName.CustomButton.Name = "";
            this.tb_unvtName.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_unvtName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_unvtName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_unvtName.CustomButton.UseSelectable = true;
            this.tb_unvtName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_unvtName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_unvtName.Lines = new string[0];
            resources.ApplyResources(this.tb_unvtName, "tb_unvtName");
            this.tb_unvtName.MaxLength = 32767;
            this.tb_unvtName.Name = "tb_unvtName";
            this.tb_unvtName.PasswordChar = '\0';
            this.tb_unvtName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_unvtName.SelectedText = "";
            this.tb_unvtName.SelectionLength = 0;
            this.tb_unvtName.SelectionStart = 0;
            this.tb_unvtName.ShortcutsEnabled = true;
            this.tb_unvtName.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_unvtName.UseSelectable = true;
            this.tb_unvtName.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_unvtName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_unvtName.TextChanged += new System.EventHandler(this.tb_unvtName_TextChanged);
            this.tb_unvtName.Validated += new System.EventHandler(this.Control_Leave);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label4.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label12.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label12.ForeColor = System.Drawing.Color.DimGray;
            this.label12.Name = "label12";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // p_unvtEmpty
            // 
            this.p_unvtEmpty.BorderColor = System.Drawing.Color.Transparent;
            this.p_unvtEmpty.Controls.Add(this.label8);
            this.p_unvtEmpty.Controls.Add(this.label35);
            resources.ApplyResources(this.p_unvtEmpty, "p_unvtEmpty");
            this.p_unvtEmpty.Name = "p_unvtEmpty";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label8.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label8.ForeColor = System.Drawing.Color.DimGray;
            this.label8.Name = "label8";
            // 
            // label35
            // 
            resources.ApplyResources(this.label35, "label35");
            this.label35.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label35.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label35.ForeColor = System.Drawing.Color.DarkGray;
            this.label35.Name = "label35";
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
            // b_removeUNVT
            // 
            resources.ApplyResources(this.b_removeUNVT, "b_removeUNVT");
            this.b_removeUNVT.Name = "b_removeUNVT";
            this.b_removeUNVT.UseSelectable = true;
            this.b_removeUNVT.Click += new System.EventHandler(this.b_removeUNVT_Click);
            // 
            // b_addUNVT
            // 
            resources.ApplyResources(this.b_addUNVT, "b_addUNVT");
            this.b_addUNVT.Name = "b_addUNVT";
            this.b_addUNVT.UseSelectable = true;
            this.b_addUNVT.Click += new System.EventHandler(this.b_addUNVT_Click);
            // 
            // lb_unvts
            // 
            resources.ApplyResources(this.lb_unvts, "lb_unvts");
            this.lb_unvts.FormattingEnabled = true;
            this.lb_unvts.Name = "lb_unvts";
            this.lb_unvts.SelectedIndexChanged += new System.EventHandler(this.lb_unvts_SelectedIndexChanged);
            // 
            // tt_calendars
            // 
            this.tt_calendars.StyleManager = null;
            // 
            // frmUnvtManager
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.p_main);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmUnvtManager";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.frmUNVTManager_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmUnvtManager_KeyDown);
            this.p_main.ResumeLayout(false);
            this.p_main.PerformLayout();
            this.p_unvtInfo.ResumeLayout(false);
            this.p_unvtInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_unvtBitLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_unvtBitOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_unvtFilter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_unvtC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_unvtB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_unvtA)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_unvtOffset)).EndInit();
            this.p_unvtEmpty.ResumeLayout(false);
            this.p_unvtEmpty.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        protected internal System.Windows.Forms.Panel p_main;
        protected internal System.Windows.Forms.ListBox lb_unvts;
        protected internal System.Windows.Forms.Panel p_unvtInfo;
        private MetroFramework.Controls.MetroButton b_removeUNVT;
        private MetroFramework.Controls.MetroButton b_addUNVT;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroButton b_save;
        protected internal MetroFramework.Components.MetroToolTip tt_calendars;
        private CustomPanel p_unvtEmpty;
        private MetroFramework.Controls.MetroLabel label35;
        private MetroFramework.Controls.MetroLabel label8;
        private MetroFramework.Controls.MetroLabel label12;
        protected internal System.Windows.Forms.Panel panel1;
        private MetroFramework.Controls.MetroTextBox tb_unvtName;
        private MetroFramework.Controls.MetroLabel label4;
        private NumericBoxEx nb_unvtB;
        private MetroFramework.Controls.MetroLabel metroLabel2;
        private NumericBoxEx nb_unvtA;
        private MetroFramework.Controls.MetroLabel metroLabel1;
        private NumericBoxEx nb_unvtOffset;
        private MetroFramework.Controls.MetroLabel label21;
        private NumericBoxEx nb_unvtC;
        private MetroFramework.Controls.MetroLabel metroLabel3;
        private MetroFramework.Controls.MetroLabel metroLabel4;
        public ComboBoxEx cb_unvtType;
        private MetroFramework.Controls.MetroLabel metroLabel7;
        private MetroFramework.Controls.MetroLabel metroLabel6;
        private MetroFramework.Controls.MetroLabel metroLabel5;
        private NumericBoxEx nb_unvtBitLength;
        private NumericBoxEx nb_unvtBitOffset;
        private NumericBoxEx nb_unvtFilter;
    }
}
