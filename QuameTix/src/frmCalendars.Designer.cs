namespace QuameTix
{
    partial class frmCalendars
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCalendars));
            this.p_main = new System.Windows.Forms.Panel();
            this.label12 = new MetroFramework.Controls.MetroLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.b_removeCalendar = new MetroFramework.Controls.MetroButton();
            this.b_addCalendar = new MetroFramework.Controls.MetroButton();
            this.p_calendar = new System.Windows.Forms.Panel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.tb_deviceName = new MetroFramework.Controls.MetroTextBox();
            this.lb_calEntries = new System.Windows.Forms.ListBox();
            this.p_calEntry = new System.Windows.Forms.Panel();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.p_dateRange = new System.Windows.Forms.Panel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.dtp_dateRangeTo = new DatePicker.advancedDatePicker();
            this.dtp_dateRangeFrom = new DatePicker.advancedDatePicker();
            this.p_weekNDays = new System.Windows.Forms.Panel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.rb_date = new MetroFramework.Controls.MetroRadioButton();
            this.p_date = new System.Windows.Forms.Panel();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.dtp_date = new DatePicker.advancedDatePicker();
            this.rb_weekNDays = new MetroFramework.Controls.MetroRadioButton();
            this.rb_dateRange = new MetroFramework.Controls.MetroRadioButton();
            this.b_removeEntry = new MetroFramework.Controls.MetroButton();
            this.b_addEntry = new MetroFramework.Controls.MetroButton();
            this.lb_calendars = new System.Windows.Forms.ListBox();
            this.tt_calendars = new MetroFramework.Components.MetroToolTip();
            this.metroLabel1 = new MetroFramework.Controls.MetroLabel();
            this.tb_entryName = new MetroFramework.Controls.MetroTextBox();
            this.p_calendarsEmpty = new CustomPanel();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.label35 = new MetroFramework.Controls.MetroLabel();
            this.nb_devInstance = new NumericBoxEx();
            this.cb_weekDay = new ComboBoxEx();
            this.cb_week = new ComboBoxEx();
            this.cb_month = new ComboBoxEx();
            this.p_main.SuspendLayout();
            this.p_calendar.SuspendLayout();
            this.p_calEntry.SuspendLayout();
            this.p_dateRange.SuspendLayout();
            this.p_weekNDays.SuspendLayout();
            this.p_date.SuspendLayout();
            this.p_calendarsEmpty.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devInstance)).BeginInit();
            this.SuspendLayout();
            // 
            // p_main
            // 
            resources.ApplyResources(this.p_main, "p_main");
            this.p_main.Controls.Add(this.label12);
            this.p_main.Controls.Add(this.panel1);
            this.p_main.Controls.Add(this.p_calendarsEmpty);
            this.p_main.Controls.Add(this.b_cancel);
            this.p_main.Controls.Add(this.b_save);
            this.p_main.Controls.Add(this.b_removeCalendar);
            this.p_main.Controls.Add(this.b_addCalendar);
            this.p_main.Controls.Add(this.p_calendar);
            this.p_main.Controls.Add(this.lb_calendars);
            this.p_main.Name = "p_main";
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
            // b_removeCalendar
            // 
            resources.ApplyResources(this.b_removeCalendar, "b_removeCalendar");
            this.b_removeCalendar.Name = "b_removeCalendar";
            this.b_removeCalendar.UseSelectable = true;
            this.b_removeCalendar.Click += new System.EventHandler(this.b_removeCalendar_Click);
            // 
            // b_addCalendar
            // 
            resources.ApplyResources(this.b_addCalendar, "b_addCalendar");
            this.b_addCalendar.Name = "b_addCalendar";
            this.b_addCalendar.UseSelectable = true;
            this.b_addCalendar.Click += new System.EventHandler(this.b_addCalendar_Click);
            // 
            // p_calendar
            // 
            this.p_calendar.Controls.Add(this.nb_devInstance);
            this.p_calendar.Controls.Add(this.label7);
            this.p_calendar.Controls.Add(this.label6);
            this.p_calendar.Controls.Add(this.label3);
            this.p_calendar.Controls.Add(this.tb_deviceName);
            this.p_calendar.Controls.Add(this.lb_calEntries);
            this.p_calendar.Controls.Add(this.p_calEntry);
            this.p_calendar.Controls.Add(this.b_removeEntry);
            this.p_calendar.Controls.Add(this.b_addEntry);
            resources.ApplyResources(this.p_calendar, "p_calendar");
            this.p_calendar.Name = "p_calendar";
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
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label3.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // tb_deviceName
            // 
            this.tb_deviceName.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_deviceName.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_deviceName.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_deviceName.CustomButton.Name = "";
            this.tb_deviceName.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_deviceName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_deviceName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_deviceName.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_deviceName.CustomButton.UseSelectable = true;
            this.tb_deviceName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_deviceName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_deviceName.Lines = new string[0];
            resources.ApplyResources(this.tb_deviceName, "tb_deviceName");
            this.tb_deviceName.MaxLength = 32;
            this.tb_deviceName.Name = "tb_deviceName";
            this.tb_deviceName.PasswordChar = '\0';
            this.tb_deviceName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_deviceName.SelectedText = "";
            this.tb_deviceName.SelectionLength = 0;
            this.tb_deviceName.SelectionStart = 0;
            this.tb_deviceName.ShortcutsEnabled = true;
            this.tb_deviceName.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_deviceName.UseSelectable = true;
            this.tb_deviceName.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_deviceName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_deviceName.TextChanged += new System.EventHandler(this.ControlTextChanged);
            this.tb_deviceName.Leave += new System.EventHandler(this.tb_NCName_Leave);
            this.tb_deviceName.Validating += new System.ComponentModel.CancelEventHandler(this.tb_deviceName_Validating);
            // 
            // lb_calEntries
            // 
            resources.ApplyResources(this.lb_calEntries, "lb_calEntries");
            this.lb_calEntries.FormattingEnabled = true;
            this.lb_calEntries.Name = "lb_calEntries";
            this.lb_calEntries.SelectedIndexChanged += new System.EventHandler(this.lb_calEntries_SelectedIndexChanged);
            // 
            // p_calEntry
            // 
            this.p_calEntry.Controls.Add(this.metroLabel1);
            this.p_calEntry.Controls.Add(this.label4);
            this.p_calEntry.Controls.Add(this.tb_entryName);
            this.p_calEntry.Controls.Add(this.p_dateRange);
            this.p_calEntry.Controls.Add(this.p_weekNDays);
            this.p_calEntry.Controls.Add(this.rb_date);
            this.p_calEntry.Controls.Add(this.p_date);
            this.p_calEntry.Controls.Add(this.rb_weekNDays);
            this.p_calEntry.Controls.Add(this.rb_dateRange);
            resources.ApplyResources(this.p_calEntry, "p_calEntry");
            this.p_calEntry.Name = "p_calEntry";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label4.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // p_dateRange
            // 
            this.p_dateRange.Controls.Add(this.label2);
            this.p_dateRange.Controls.Add(this.label1);
            this.p_dateRange.Controls.Add(this.dtp_dateRangeTo);
            this.p_dateRange.Controls.Add(this.dtp_dateRangeFrom);
            resources.ApplyResources(this.p_dateRange, "p_dateRange");
            this.p_dateRange.Name = "p_dateRange";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // dtp_dateRangeTo
            // 
            this.dtp_dateRangeTo.AllowCheckboxes = false;
            resources.ApplyResources(this.dtp_dateRangeTo, "dtp_dateRangeTo");
            this.dtp_dateRangeTo.HeaderColor = System.Drawing.Color.Empty;
            this.dtp_dateRangeTo.Name = "dtp_dateRangeTo";
            this.dtp_dateRangeTo.ReadOnly = true;
            this.dtp_dateRangeTo.TextChanged += new System.EventHandler(this.TextChangedEntry);
            // 
            // dtp_dateRangeFrom
            // 
            this.dtp_dateRangeFrom.AllowCheckboxes = false;
            resources.ApplyResources(this.dtp_dateRangeFrom, "dtp_dateRangeFrom");
            this.dtp_dateRangeFrom.HeaderColor = System.Drawing.Color.Empty;
            this.dtp_dateRangeFrom.Name = "dtp_dateRangeFrom";
            this.dtp_dateRangeFrom.ReadOnly = true;
            this.dtp_dateRangeFrom.TextChanged += new System.EventHandler(this.TextChangedEntry);
            // 
            // p_weekNDays
            // 
            this.p_weekNDays.Controls.Add(this.label11);
            this.p_weekNDays.Controls.Add(this.label10);
            this.p_weekNDays.Controls.Add(this.cb_weekDay);
            this.p_weekNDays.Controls.Add(this.cb_week);
            this.p_weekNDays.Controls.Add(this.cb_month);
            this.p_weekNDays.Controls.Add(this.label9);
            resources.ApplyResources(this.p_weekNDays, "p_weekNDays");
            this.p_weekNDays.Name = "p_weekNDays";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label11.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Name = "label11";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label10.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Name = "label10";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label9.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // rb_date
            // 
            resources.ApplyResources(this.rb_date, "rb_date");
            this.rb_date.ForeColor = System.Drawing.Color.Black;
            this.rb_date.Name = "rb_date";
            this.rb_date.Style = MetroFramework.MetroColorStyle.Teal;
            this.rb_date.UseSelectable = true;
            this.rb_date.CheckedChanged += new System.EventHandler(this.CalEntryTypeChanged);
            // 
            // p_date
            // 
            this.p_date.Controls.Add(this.label5);
            this.p_date.Controls.Add(this.dtp_date);
            resources.ApplyResources(this.p_date, "p_date");
            this.p_date.Name = "p_date";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label5.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // dtp_date
            // 
            this.dtp_date.AllowCheckboxes = true;
            resources.ApplyResources(this.dtp_date, "dtp_date");
            this.dtp_date.HeaderColor = System.Drawing.Color.Empty;
            this.dtp_date.Name = "dtp_date";
            this.dtp_date.ReadOnly = true;
            this.dtp_date.TextChanged += new System.EventHandler(this.TextChangedEntry);
            // 
            // rb_weekNDays
            // 
            resources.ApplyResources(this.rb_weekNDays, "rb_weekNDays");
            this.rb_weekNDays.ForeColor = System.Drawing.Color.Black;
            this.rb_weekNDays.Name = "rb_weekNDays";
            this.rb_weekNDays.Style = MetroFramework.MetroColorStyle.Teal;
            this.rb_weekNDays.UseSelectable = true;
            this.rb_weekNDays.CheckedChanged += new System.EventHandler(this.CalEntryTypeChanged);
            // 
            // rb_dateRange
            // 
            resources.ApplyResources(this.rb_dateRange, "rb_dateRange");
            this.rb_dateRange.ForeColor = System.Drawing.Color.Black;
            this.rb_dateRange.Name = "rb_dateRange";
            this.rb_dateRange.Style = MetroFramework.MetroColorStyle.Teal;
            this.rb_dateRange.UseSelectable = true;
            this.rb_dateRange.CheckedChanged += new System.EventHandler(this.CalEntryTypeChanged);
            // 
            // b_removeEntry
            // 
            resources.ApplyResources(this.b_removeEntry, "b_removeEntry");
            this.b_removeEntry.Name = "b_removeEntry";
            this.b_removeEntry.UseSelectable = true;
            this.b_removeEntry.Click += new System.EventHandler(this.b_removeEntry_Click);
            // 
            // b_addEntry
            // 
            resources.ApplyResources(this.b_addEntry, "b_addEntry");
            this.b_addEntry.Name = "b_addEntry";
            this.b_addEntry.UseSelectable = true;
            this.b_addEntry.Click += new System.EventHandler(this.b_addEntry_Click);
            // 
            // lb_calendars
            // 
            resources.ApplyResources(this.lb_calendars, "lb_calendars");
            this.lb_calendars.FormattingEnabled = true;
            this.lb_calendars.Name = "lb_calendars";
            this.lb_calendars.SelectedIndexChanged += new System.EventHandler(this.lb_calendars_SelectedIndexChanged);
            // 
            // tt_calendars
            // 
            this.tt_calendars.Style = MetroFramework.MetroColorStyle.Blue;
            this.tt_calendars.StyleManager = null;
            this.tt_calendars.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // metroLabel1
            // 
            resources.ApplyResources(this.metroLabel1, "metroLabel1");
            this.metroLabel1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.metroLabel1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.metroLabel1.ForeColor = System.Drawing.Color.Black;
            this.metroLabel1.Name = "metroLabel1";
            // 
            // tb_entryName
            // 
            this.tb_entryName.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image1")));
            this.tb_entryName.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode1")));
            this.tb_entryName.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location1")));
            this.tb_entryName.CustomButton.Name = "";
            this.tb_entryName.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size1")));
            this.tb_entryName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_entryName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex1")));
            this.tb_entryName.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_entryName.CustomButton.UseSelectable = true;
            this.tb_entryName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible1")));
            this.tb_entryName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_entryName.Lines = new string[0];
            resources.ApplyResources(this.tb_entryName, "tb_entryName");
            this.tb_entryName.MaxLength = 32;
            this.tb_entryName.Name = "tb_entryName";
            this.tb_entryName.PasswordChar = '\0';
            this.tb_entryName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_entryName.SelectedText = "";
            this.tb_entryName.SelectionLength = 0;
            this.tb_entryName.SelectionStart = 0;
            this.tb_entryName.ShortcutsEnabled = true;
            this.tb_entryName.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_entryName.UseSelectable = true;
            this.tb_entryName.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_entryName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_entryName.TextChanged += new System.EventHandler(this.TextChangedEntry);
            this.tb_entryName.Leave += new System.EventHandler(this.tb_entryName_Leave);
            // 
            // p_calendarsEmpty
            // 
            this.p_calendarsEmpty.BorderColor = System.Drawing.Color.Transparent;
            this.p_calendarsEmpty.Controls.Add(this.label8);
            this.p_calendarsEmpty.Controls.Add(this.label35);
            resources.ApplyResources(this.p_calendarsEmpty, "p_calendarsEmpty");
            this.p_calendarsEmpty.Name = "p_calendarsEmpty";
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
            // nb_devInstance
            // 
            resources.ApplyResources(this.nb_devInstance, "nb_devInstance");
            this.nb_devInstance.Maximum = new decimal(new int[] {
            4194303,
            0,
            0,
            0});
            this.nb_devInstance.Name = "nb_devInstance";
            this.nb_devInstance.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_devInstance.ValueChanged += new System.EventHandler(this.nb_devInstance_ValueChanged);
            this.nb_devInstance.Validating += new System.ComponentModel.CancelEventHandler(this.tb_calInstance_Validating);
            // 
            // cb_weekDay
            // 
            this.cb_weekDay.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_weekDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_weekDay, "cb_weekDay");
            this.cb_weekDay.FormattingEnabled = true;
            this.cb_weekDay.Name = "cb_weekDay";
            this.cb_weekDay.TextChanged += new System.EventHandler(this.TextChangedEntry);
            // 
            // cb_week
            // 
            this.cb_week.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_week.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_week, "cb_week");
            this.cb_week.FormattingEnabled = true;
            this.cb_week.Items.AddRange(new object[] {
            resources.GetString("cb_week.Items"),
            resources.GetString("cb_week.Items1"),
            resources.GetString("cb_week.Items2"),
            resources.GetString("cb_week.Items3"),
            resources.GetString("cb_week.Items4"),
            resources.GetString("cb_week.Items5")});
            this.cb_week.Name = "cb_week";
            this.cb_week.SelectedIndexChanged += new System.EventHandler(this.cb_week_SelectedIndexChanged);
            this.cb_week.TextChanged += new System.EventHandler(this.TextChangedEntry);
            // 
            // cb_month
            // 
            this.cb_month.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_month.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_month, "cb_month");
            this.cb_month.FormattingEnabled = true;
            this.cb_month.Name = "cb_month";
            this.cb_month.TextChanged += new System.EventHandler(this.TextChangedEntry);
            // 
            // frmCalendars
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.p_main);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCalendars";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.frmCalendars_Load);
            this.p_main.ResumeLayout(false);
            this.p_main.PerformLayout();
            this.p_calendar.ResumeLayout(false);
            this.p_calendar.PerformLayout();
            this.p_calEntry.ResumeLayout(false);
            this.p_calEntry.PerformLayout();
            this.p_dateRange.ResumeLayout(false);
            this.p_dateRange.PerformLayout();
            this.p_weekNDays.ResumeLayout(false);
            this.p_weekNDays.PerformLayout();
            this.p_date.ResumeLayout(false);
            this.p_date.PerformLayout();
            this.p_calendarsEmpty.ResumeLayout(false);
            this.p_calendarsEmpty.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devInstance)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel p_main;
        private System.Windows.Forms.ListBox lb_calendars;
        private System.Windows.Forms.ListBox lb_calEntries;
        public MetroFramework.Controls.MetroRadioButton rb_weekNDays;
        public MetroFramework.Controls.MetroRadioButton rb_dateRange;
        public MetroFramework.Controls.MetroRadioButton rb_date;
        private System.Windows.Forms.Panel p_date;
        private DatePicker.advancedDatePicker dtp_date;
        private System.Windows.Forms.Panel p_dateRange;
        private DatePicker.advancedDatePicker dtp_dateRangeFrom;
        private DatePicker.advancedDatePicker dtp_dateRangeTo;
        private System.Windows.Forms.Panel p_weekNDays;
        public MetroFramework.Controls.MetroTextBox tb_deviceName;
        private System.Windows.Forms.Panel p_calendar;
        private System.Windows.Forms.Panel p_calEntry;
        private MetroFramework.Controls.MetroButton b_removeCalendar;
        private MetroFramework.Controls.MetroButton b_addCalendar;
        private MetroFramework.Controls.MetroButton b_removeEntry;
        private MetroFramework.Controls.MetroButton b_addEntry;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroButton b_save;
        private ComboBoxEx cb_weekDay;
        private ComboBoxEx cb_week;
        private ComboBoxEx cb_month;
        private MetroFramework.Components.MetroToolTip tt_calendars;
        private CustomPanel p_calendarsEmpty;
        private MetroFramework.Controls.MetroLabel label35;
        public NumericBoxEx nb_devInstance;
        private MetroFramework.Controls.MetroLabel label8;
        private MetroFramework.Controls.MetroLabel label12;
        private System.Windows.Forms.Panel panel1;
        public MetroFramework.Controls.MetroLabel label2;
        public MetroFramework.Controls.MetroLabel label1;
        public MetroFramework.Controls.MetroLabel label5;
        public MetroFramework.Controls.MetroLabel label4;
        public MetroFramework.Controls.MetroLabel label3;
        public MetroFramework.Controls.MetroLabel label6;
        public MetroFramework.Controls.MetroLabel label7;
        public MetroFramework.Controls.MetroLabel label11;
        public MetroFramework.Controls.MetroLabel label10;
        public MetroFramework.Controls.MetroLabel label9;
        public MetroFramework.Controls.MetroLabel metroLabel1;
        public MetroFramework.Controls.MetroTextBox tb_entryName;
    }
}
