namespace QuameTix
{
    partial class frmWeekSchedSettings
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmWeekSchedSettings));
            this.p_main = new System.Windows.Forms.Panel();
            this.p_tv = new System.Windows.Forms.Panel();
            this.nb_value = new NumericBoxEx();
            this.cb_isEndOfDay = new MetroFramework.Controls.MetroCheckBox();
            this.l_valueType = new MetroFramework.Controls.MetroLabel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.dtp_toTime = new System.Windows.Forms.DateTimePicker();
            this.dtp_fromTime = new System.Windows.Forms.DateTimePicker();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.cb_weekDay = new ComboBoxEx();
            this.b_addTV = new MetroFramework.Controls.MetroButton();
            this.lb_timeValues = new System.Windows.Forms.ListBox();
            this.b_deleteTV = new MetroFramework.Controls.MetroButton();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.tt_weekSched = new MetroFramework.Components.MetroToolTip();
            this.p_main.SuspendLayout();
            this.p_tv.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_value)).BeginInit();
            this.SuspendLayout();
            // 
            // p_main
            // 
            resources.ApplyResources(this.p_main, "p_main");
            this.p_main.Controls.Add(this.p_tv);
            this.p_main.Controls.Add(this.label1);
            this.p_main.Controls.Add(this.cb_weekDay);
            this.p_main.Controls.Add(this.b_addTV);
            this.p_main.Controls.Add(this.lb_timeValues);
            this.p_main.Controls.Add(this.b_deleteTV);
            this.p_main.Controls.Add(this.label3);
            this.p_main.Controls.Add(this.b_cancel);
            this.p_main.Controls.Add(this.b_save);
            this.p_main.Name = "p_main";
            // 
            // p_tv
            // 
            this.p_tv.Controls.Add(this.nb_value);
            this.p_tv.Controls.Add(this.cb_isEndOfDay);
            this.p_tv.Controls.Add(this.l_valueType);
            this.p_tv.Controls.Add(this.label6);
            this.p_tv.Controls.Add(this.dtp_toTime);
            this.p_tv.Controls.Add(this.dtp_fromTime);
            this.p_tv.Controls.Add(this.label5);
            this.p_tv.Controls.Add(this.label4);
            this.p_tv.Controls.Add(this.label2);
            resources.ApplyResources(this.p_tv, "p_tv");
            this.p_tv.Name = "p_tv";
            // 
            // nb_value
            // 
            this.nb_value.DecimalPlaces = 2;
            resources.ApplyResources(this.nb_value, "nb_value");
            this.nb_value.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nb_value.Minimum = new decimal(new int[] {
            10000,
            0,
            0,
            -2147483648});
            this.nb_value.Name = "nb_value";
            this.nb_value.ValueChanged += new System.EventHandler(this.ValueChanged);
            this.nb_value.Leave += new System.EventHandler(this.UpdateTVName);
            this.nb_value.Validating += new System.ComponentModel.CancelEventHandler(this.tb_Value_Validating);
            // 
            // cb_isEndOfDay
            // 
            resources.ApplyResources(this.cb_isEndOfDay, "cb_isEndOfDay");
            this.cb_isEndOfDay.Name = "cb_isEndOfDay";
            this.cb_isEndOfDay.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_isEndOfDay.UseSelectable = true;
            this.cb_isEndOfDay.CheckedChanged += new System.EventHandler(this.cb_excHasEndTV_CheckedChanged);
            this.cb_isEndOfDay.Leave += new System.EventHandler(this.UpdateTVName);
            // 
            // l_valueType
            // 
            resources.ApplyResources(this.l_valueType, "l_valueType");
            this.l_valueType.ForeColor = System.Drawing.Color.Black;
            this.l_valueType.Name = "l_valueType";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // dtp_toTime
            // 
            resources.ApplyResources(this.dtp_toTime, "dtp_toTime");
            this.dtp_toTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtp_toTime.Name = "dtp_toTime";
            this.dtp_toTime.ShowUpDown = true;
            this.dtp_toTime.ValueChanged += new System.EventHandler(this.ValueChanged);
            this.dtp_toTime.Leave += new System.EventHandler(this.UpdateTVName);
            // 
            // dtp_fromTime
            // 
            resources.ApplyResources(this.dtp_fromTime, "dtp_fromTime");
            this.dtp_fromTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtp_fromTime.Name = "dtp_fromTime";
            this.dtp_fromTime.ShowUpDown = true;
            this.dtp_fromTime.ValueChanged += new System.EventHandler(this.ValueChanged);
            this.dtp_fromTime.Leave += new System.EventHandler(this.UpdateTVName);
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
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // cb_weekDay
            // 
            this.cb_weekDay.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_weekDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_weekDay, "cb_weekDay");
            this.cb_weekDay.FormattingEnabled = true;
            this.cb_weekDay.Items.AddRange(new object[] {
            resources.GetString("cb_weekDay.Items"),
            resources.GetString("cb_weekDay.Items1"),
            resources.GetString("cb_weekDay.Items2"),
            resources.GetString("cb_weekDay.Items3"),
            resources.GetString("cb_weekDay.Items4"),
            resources.GetString("cb_weekDay.Items5"),
            resources.GetString("cb_weekDay.Items6")});
            this.cb_weekDay.Name = "cb_weekDay";
            this.cb_weekDay.SelectedIndexChanged += new System.EventHandler(this.cb_weekDay_SelectedIndexChanged);
            // 
            // b_addTV
            // 
            resources.ApplyResources(this.b_addTV, "b_addTV");
            this.b_addTV.Name = "b_addTV";
            this.b_addTV.UseSelectable = true;
            this.b_addTV.Click += new System.EventHandler(this.b_addTV_Click);
            // 
            // lb_timeValues
            // 
            resources.ApplyResources(this.lb_timeValues, "lb_timeValues");
            this.lb_timeValues.FormattingEnabled = true;
            this.lb_timeValues.Name = "lb_timeValues";
            this.lb_timeValues.SelectedIndexChanged += new System.EventHandler(this.lb_timeValues_SelectedIndexChanged);
            // 
            // b_deleteTV
            // 
            resources.ApplyResources(this.b_deleteTV, "b_deleteTV");
            this.b_deleteTV.Name = "b_deleteTV";
            this.b_deleteTV.UseSelectable = true;
            this.b_deleteTV.Click += new System.EventHandler(this.b_deleteTV_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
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
            // tt_weekSched
            // 
            this.tt_weekSched.Style = MetroFramework.MetroColorStyle.Blue;
            this.tt_weekSched.StyleManager = null;
            this.tt_weekSched.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // frmWeekSchedSettings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.p_main);
            this.Name = "frmWeekSchedSettings";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.Load += new System.EventHandler(this.frmCalItemSettings_Load);
            this.p_main.ResumeLayout(false);
            this.p_main.PerformLayout();
            this.p_tv.ResumeLayout(false);
            this.p_tv.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_value)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel p_main;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroButton b_save;
        private System.Windows.Forms.DateTimePicker dtp_toTime;
        private System.Windows.Forms.DateTimePicker dtp_fromTime;
        private System.Windows.Forms.ListBox lb_timeValues;
        private MetroFramework.Controls.MetroButton b_deleteTV;
        private MetroFramework.Controls.MetroButton b_addTV;
        private MetroFramework.Controls.MetroCheckBox cb_isEndOfDay;
        private ComboBoxEx cb_weekDay;
        private NumericBoxEx nb_value;
        private System.Windows.Forms.Panel p_tv;
        private MetroFramework.Components.MetroToolTip tt_weekSched;
        public MetroFramework.Controls.MetroLabel label3;
        public MetroFramework.Controls.MetroLabel label2;
        public MetroFramework.Controls.MetroLabel label4;
        public MetroFramework.Controls.MetroLabel label6;
        public MetroFramework.Controls.MetroLabel label5;
        public MetroFramework.Controls.MetroLabel l_valueType;
        public MetroFramework.Controls.MetroLabel label1;
    }
}
