using QuameTix.JalvirixUtils;

namespace QuameTix.Protocols.BAC.Internal
{
    partial class frmSchedulers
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSchedulers));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.Calendar.CalendarHighlightRange calendarHighlightRange1 = new System.Windows.Forms.Calendar.CalendarHighlightRange();
            System.Windows.Forms.Calendar.CalendarHighlightRange calendarHighlightRange2 = new System.Windows.Forms.Calendar.CalendarHighlightRange();
            System.Windows.Forms.Calendar.CalendarHighlightRange calendarHighlightRange3 = new System.Windows.Forms.Calendar.CalendarHighlightRange();
            System.Windows.Forms.Calendar.CalendarHighlightRange calendarHighlightRange4 = new System.Windows.Forms.Calendar.CalendarHighlightRange();
            System.Windows.Forms.Calendar.CalendarHighlightRange calendarHighlightRange5 = new System.Windows.Forms.Calendar.CalendarHighlightRange();
            this.cm_scheduler = new MetroFramework.Controls.MetroContextMenu(this.components);
            this.mi_createWeekSched = new System.Windows.Forms.ToolStripMenuItem();
            this.mi_createException = new System.Windows.Forms.ToolStripMenuItem();
            this.mi_itemSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mi_deleteEvent = new System.Windows.Forms.ToolStripMenuItem();
            this.tt_schedulers = new MetroFramework.Components.MetroToolTip();
            this.p_main = new TransparentPanel();
            this.tc_scheduler = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.nb_schInstance = new NumericBoxEx();
            this.label34 = new MetroFramework.Controls.MetroLabel();
            this.nb_schedPriority = new NumericBoxEx();
            this.nb_defValue = new NumericBoxEx();
            this.l_sched_general = new MetroFramework.Controls.MetroLabel();
            this.label20 = new MetroFramework.Controls.MetroLabel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.dtp_effPeriodFrom = new QuameTix.Forms.Controls.DatePicker.AdvancedDatePicker();
            this.tb_schName = new MetroFramework.Controls.MetroTextBox();
            this.dtp_effPeriodTo = new QuameTix.Forms.Controls.DatePicker.AdvancedDatePicker();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.cb_schType = new ComboBoxEx();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.l_schedType = new MetroFramework.Controls.MetroLabel();
            this.label36 = new MetroFramework.Controls.MetroLabel();
            this.lObjList = new MetroFramework.Controls.MetroLabel();
            this.b_deleteObject = new MetroFramework.Controls.MetroButton();
            this.b_addObjects = new MetroFramework.Controls.MetroButton();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.l_selectedObjectsCount = new MetroFramework.Controls.MetroLabel();
            this.dgv_BACObjects = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.lb_weekSchedTimeValues = new System.Windows.Forms.ListBox();
            this.b_addWeekTV = new MetroFramework.Controls.MetroButton();
            this.p_weekSchedTimeValue = new System.Windows.Forms.Panel();
            this.nb_weekTVValue = new NumericBoxEx();
            this.cb_weekSchedEndOfday = new MetroFramework.Controls.MetroCheckBox();
            this.label13 = new MetroFramework.Controls.MetroLabel();
            this.label12 = new MetroFramework.Controls.MetroLabel();
            this.l_valueSchedType = new MetroFramework.Controls.MetroLabel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.dtp_weekFromTime = new System.Windows.Forms.DateTimePicker();
            this.dtp_weekToTime = new System.Windows.Forms.DateTimePicker();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.b_deleteWeekTV = new MetroFramework.Controls.MetroButton();
            this.cb_weekSchedDay = new ComboBoxEx();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label33 = new MetroFramework.Controls.MetroLabel();
            this.lGenConfig = new MetroFramework.Controls.MetroLabel();
            this.p_exception = new System.Windows.Forms.Panel();
            this.label18 = new MetroFramework.Controls.MetroLabel();
            this.tb_excName = new MetroFramework.Controls.MetroTextBox();
            this.label32 = new MetroFramework.Controls.MetroLabel();
            this.lb_excTimeValues = new System.Windows.Forms.ListBox();
            this.b_addExcTV = new MetroFramework.Controls.MetroButton();
            this.b_removeExcTV = new MetroFramework.Controls.MetroButton();
            this.rb_excCalendarID = new MetroFramework.Controls.MetroRadioButton();
            this.p_excTimeValue = new System.Windows.Forms.Panel();
            this.nb_excTVValue = new NumericBoxEx();
            this.cb_excEndOfDay = new MetroFramework.Controls.MetroCheckBox();
            this.label14 = new MetroFramework.Controls.MetroLabel();
            this.label15 = new MetroFramework.Controls.MetroLabel();
            this.l_excTVType = new MetroFramework.Controls.MetroLabel();
            this.label21 = new MetroFramework.Controls.MetroLabel();
            this.label22 = new MetroFramework.Controls.MetroLabel();
            this.dtp_excTimeFrom = new System.Windows.Forms.DateTimePicker();
            this.dtp_excTimeTo = new System.Windows.Forms.DateTimePicker();
            this.p_calendarID = new System.Windows.Forms.Panel();
            this.cb_calendarID = new ComboBoxEx();
            this.label23 = new MetroFramework.Controls.MetroLabel();
            this.cb_priority = new ComboBoxEx();
            this.label24 = new MetroFramework.Controls.MetroLabel();
            this.rb_excDateRange = new MetroFramework.Controls.MetroRadioButton();
            this.rb_excWeekNDay = new MetroFramework.Controls.MetroRadioButton();
            this.p_date = new System.Windows.Forms.Panel();
            this.label25 = new MetroFramework.Controls.MetroLabel();
            this.dtp_excDate = new QuameTix.Forms.Controls.DatePicker.AdvancedDatePicker();
            this.rb_excDate = new MetroFramework.Controls.MetroRadioButton();
            this.p_dateRange = new System.Windows.Forms.Panel();
            this.dtp_rangeTo = new QuameTix.Forms.Controls.DatePicker.AdvancedDatePicker();
            this.dtp_rangeFrom = new QuameTix.Forms.Controls.DatePicker.AdvancedDatePicker();
            this.label26 = new MetroFramework.Controls.MetroLabel();
            this.label27 = new MetroFramework.Controls.MetroLabel();
            this.p_weekNDays = new System.Windows.Forms.Panel();
            this.label28 = new MetroFramework.Controls.MetroLabel();
            this.label29 = new MetroFramework.Controls.MetroLabel();
            this.cb_weekDay = new ComboBoxEx();
            this.cb_week = new ComboBoxEx();
            this.cb_month = new ComboBoxEx();
            this.label30 = new MetroFramework.Controls.MetroLabel();
            this.label31 = new MetroFramework.Controls.MetroLabel();
            this.b_removeException = new MetroFramework.Controls.MetroButton();
            this.b_addException = new MetroFramework.Controls.MetroButton();
            this.lb_exceptions = new System.Windows.Forms.ListBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.p_weekScheduler = new System.Windows.Forms.Panel();
            this.mps_loading = new MetroFramework.Controls.MetroProgressSpinner();
            this.monthView1 = new System.Windows.Forms.Calendar.MonthView();
            this.cal_weekSchedule = new System.Windows.Forms.Calendar.Calendar();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.b_removeScheduler = new MetroFramework.Controls.MetroButton();
            this.b_addScheduler = new MetroFramework.Controls.MetroButton();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.lb_schedulers = new System.Windows.Forms.ListBox();
            this.p_schedulersEmpty = new CustomPanel();
            this.label35 = new MetroFramework.Controls.MetroLabel();
            this.cm_scheduler.SuspendLayout();
            this.p_main.SuspendLayout();
            this.tc_scheduler.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_schInstance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_schedPriority)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_defValue)).BeginInit();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_BACObjects)).BeginInit();
            this.tabPage4.SuspendLayout();
            this.p_weekSchedTimeValue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_weekTVValue)).BeginInit();
            this.tabPage5.SuspendLayout();
            this.p_exception.SuspendLayout();
            this.p_excTimeValue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_excTVValue)).BeginInit();
            this.p_calendarID.SuspendLayout();
            this.p_date.SuspendLayout();
            this.p_dateRange.SuspendLayout();
            this.p_weekNDays.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.p_weekScheduler.SuspendLayout();
            this.p_schedulersEmpty.SuspendLayout();
            this.SuspendLayout();
            // 
            // cm_scheduler
            // 
            this.cm_scheduler.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.cm_scheduler.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mi_createWeekSched,
            this.mi_createException,
            this.mi_itemSettings,
            this.toolStripSeparator2,
            this.mi_deleteEvent});
            this.cm_scheduler.Name = "cm_scheduler";
            resources.ApplyResources(this.cm_scheduler, "cm_scheduler");
            this.cm_scheduler.Opening += new System.ComponentModel.CancelEventHandler(this.cm_scheduler_Opening);
            // 
            // mi_createWeekSched
            // 
            this.mi_createWeekSched.Name = "mi_createWeekSched";
            resources.ApplyResources(this.mi_createWeekSched, "mi_createWeekSched");
            this.mi_createWeekSched.Click += new System.EventHandler(this.mi_createWeekSched_Click);
            // 
            // mi_createException
            // 
            this.mi_createException.Name = "mi_createException";
            resources.ApplyResources(this.mi_createException, "mi_createException");
            this.mi_createException.Click += new System.EventHandler(this.mi_createEvent_Click);
            // 
            // mi_itemSettings
            // 
            this.mi_itemSettings.Name = "mi_itemSettings";
            resources.ApplyResources(this.mi_itemSettings, "mi_itemSettings");
            this.mi_itemSettings.Click += new System.EventHandler(this.mi_itemSettings_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // mi_deleteEvent
            // 
            this.mi_deleteEvent.Name = "mi_deleteEvent";
            resources.ApplyResources(this.mi_deleteEvent, "mi_deleteEvent");
            this.mi_deleteEvent.Click += new System.EventHandler(this.mi_deleteEvent_Click);
            // 
            // tt_schedulers
            // 
            this.tt_schedulers.StyleManager = null;
            // 
            // p_main
            // 
            resources.ApplyResources(this.p_main, "p_main");
            this.p_main.Controls.Add(this.tc_scheduler);
            this.p_main.Controls.Add(this.b_cancel);
            this.p_main.Controls.Add(this.b_save);
            this.p_main.Controls.Add(this.b_removeScheduler);
            this.p_main.Controls.Add(this.b_addScheduler);
            this.p_main.Controls.Add(this.label8);
            this.p_main.Controls.Add(this.lb_schedulers);
            this.p_main.Controls.Add(this.p_schedulersEmpty);
            this.p_main.Name = "p_main";
            // 
            // tc_scheduler
            // 
            resources.ApplyResources(this.tc_scheduler, "tc_scheduler");
            this.tc_scheduler.Controls.Add(this.tabPage1);
            this.tc_scheduler.Controls.Add(this.tabPage3);
            this.tc_scheduler.Controls.Add(this.tabPage4);
            this.tc_scheduler.Controls.Add(this.tabPage5);
            this.tc_scheduler.Controls.Add(this.tabPage2);
            this.tc_scheduler.Name = "tc_scheduler";
            this.tc_scheduler.SelectedIndex = 0;
            this.tc_scheduler.SelectedIndexChanged += new System.EventHandler(this.tc_scheduler_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.nb_schInstance);
            this.tabPage1.Controls.Add(this.label34);
            this.tabPage1.Controls.Add(this.nb_schedPriority);
            this.tabPage1.Controls.Add(this.nb_defValue);
            this.tabPage1.Controls.Add(this.l_sched_general);
            this.tabPage1.Controls.Add(this.label20);
            this.tabPage1.Controls.Add(this.panel8);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Controls.Add(this.label7);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.dtp_effPeriodFrom);
            this.tabPage1.Controls.Add(this.tb_schName);
            this.tabPage1.Controls.Add(this.dtp_effPeriodTo);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.cb_schType);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // nb_schInstance
            // 
            resources.ApplyResources(this.nb_schInstance, "nb_schInstance");
            this.nb_schInstance.Maximum = new decimal(new int[] {
            4194303,
            0,
            0,
            0});
            this.nb_schInstance.Name = "nb_schInstance";
            this.nb_schInstance.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_schInstance.Validating += new System.ComponentModel.CancelEventHandler(this.nb_schInstance_Validating);
            this.nb_schInstance.Validated += new System.EventHandler(this.nb_schInstance_Validated);
            // 
            // label34
            // 
            resources.ApplyResources(this.label34, "label34");
            this.label34.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label34.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label34.ForeColor = System.Drawing.Color.Black;
            this.label34.Name = "label34";
            // 
            // nb_schedPriority
            // 
            resources.ApplyResources(this.nb_schedPriority, "nb_schedPriority");
            this.nb_schedPriority.Maximum = new decimal(new int[] {
            16,
            0,
            0,
            0});
            this.nb_schedPriority.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nb_schedPriority.Name = "nb_schedPriority";
            this.nb_schedPriority.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nb_schedPriority.ValueChanged += new System.EventHandler(this.TextChangedScheduler);
            // 
            // nb_defValue
            // 
            this.nb_defValue.DecimalPlaces = 2;
            resources.ApplyResources(this.nb_defValue, "nb_defValue");
            this.nb_defValue.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nb_defValue.Minimum = new decimal(new int[] {
            10000,
            0,
            0,
            -2147483648});
            this.nb_defValue.Name = "nb_defValue";
            this.nb_defValue.ValueChanged += new System.EventHandler(this.TextChangedScheduler);
            this.nb_defValue.Validating += new System.ComponentModel.CancelEventHandler(this.nb_defValue_Validating);
            // 
            // l_sched_general
            // 
            resources.ApplyResources(this.l_sched_general, "l_sched_general");
            this.l_sched_general.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.l_sched_general.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_sched_general.ForeColor = System.Drawing.Color.DimGray;
            this.l_sched_general.Name = "l_sched_general";
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label20.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label20.ForeColor = System.Drawing.Color.Black;
            this.label20.Name = "label20";
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel8, "panel8");
            this.panel8.Name = "panel8";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label3.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label7.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // dtp_effPeriodFrom
            // 
            this.dtp_effPeriodFrom.AllowCheckboxes = false;
            resources.ApplyResources(this.dtp_effPeriodFrom, "dtp_effPeriodFrom");
            this.dtp_effPeriodFrom.HeaderColor = System.Drawing.Color.Empty;
            this.dtp_effPeriodFrom.Name = "dtp_effPeriodFrom";
            this.dtp_effPeriodFrom.ReadOnly = true;
            this.dtp_effPeriodFrom.TextChanged += new System.EventHandler(this.TextChangedScheduler);
            // 
            // tb_schName
            // 
            this.tb_schName.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_schName.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_schName.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_schName.CustomButton.Name = "";
            this.tb_schName.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_schName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_schName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_schName.CustomButton.UseSelectable = true;
            this.tb_schName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_schName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_schName.Lines = new string[0];
            resources.ApplyResources(this.tb_schName, "tb_schName");
            this.tb_schName.MaxLength = 32;
            this.tb_schName.Name = "tb_schName";
            this.tb_schName.PasswordChar = '\0';
            this.tb_schName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_schName.SelectedText = "";
            this.tb_schName.SelectionLength = 0;
            this.tb_schName.SelectionStart = 0;
            this.tb_schName.ShortcutsEnabled = true;
            this.tb_schName.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_schName.UseSelectable = true;
            this.tb_schName.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_schName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_schName.TextChanged += new System.EventHandler(this.TextChangedScheduler);
            this.tb_schName.Leave += new System.EventHandler(this.tb_schName_Leave);
            this.tb_schName.Validating += new System.ComponentModel.CancelEventHandler(this.tb_schName_Validating);
            // 
            // dtp_effPeriodTo
            // 
            this.dtp_effPeriodTo.AllowCheckboxes = false;
            resources.ApplyResources(this.dtp_effPeriodTo, "dtp_effPeriodTo");
            this.dtp_effPeriodTo.HeaderColor = System.Drawing.Color.Empty;
            this.dtp_effPeriodTo.Name = "dtp_effPeriodTo";
            this.dtp_effPeriodTo.ReadOnly = true;
            this.dtp_effPeriodTo.TextChanged += new System.EventHandler(this.TextChangedScheduler);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // cb_schType
            // 
            this.cb_schType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_schType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_schType, "cb_schType");
            this.cb_schType.FormattingEnabled = true;
            this.cb_schType.Items.AddRange(new object[] {
            resources.GetString("cb_schType.Items"),
            resources.GetString("cb_schType.Items1"),
            resources.GetString("cb_schType.Items2")});
            this.cb_schType.Name = "cb_schType";
            this.cb_schType.SelectedIndexChanged += new System.EventHandler(this.cb_schType_SelectedIndexChanged);
            this.cb_schType.TextChanged += new System.EventHandler(this.TextChangedScheduler);
            this.cb_schType.Validating += new System.ComponentModel.CancelEventHandler(this.cb_schType_Validating);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.panel1);
            this.tabPage3.Controls.Add(this.l_schedType);
            this.tabPage3.Controls.Add(this.label36);
            this.tabPage3.Controls.Add(this.lObjList);
            this.tabPage3.Controls.Add(this.b_deleteObject);
            this.tabPage3.Controls.Add(this.b_addObjects);
            this.tabPage3.Controls.Add(this.label5);
            this.tabPage3.Controls.Add(this.l_selectedObjectsCount);
            this.tabPage3.Controls.Add(this.dgv_BACObjects);
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // l_schedType
            // 
            resources.ApplyResources(this.l_schedType, "l_schedType");
            this.l_schedType.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_schedType.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_schedType.ForeColor = System.Drawing.Color.Black;
            this.l_schedType.Name = "l_schedType";
            // 
            // label36
            // 
            resources.ApplyResources(this.label36, "label36");
            this.label36.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label36.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label36.ForeColor = System.Drawing.Color.Black;
            this.label36.Name = "label36";
            // 
            // lObjList
            // 
            resources.ApplyResources(this.lObjList, "lObjList");
            this.lObjList.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.lObjList.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.lObjList.ForeColor = System.Drawing.Color.Black;
            this.lObjList.Name = "lObjList";
            // 
            // b_deleteObject
            // 
            resources.ApplyResources(this.b_deleteObject, "b_deleteObject");
            this.b_deleteObject.Name = "b_deleteObject";
            this.b_deleteObject.UseSelectable = true;
            this.b_deleteObject.Click += new System.EventHandler(this.b_deleteObject_Click);
            // 
            // b_addObjects
            // 
            resources.ApplyResources(this.b_addObjects, "b_addObjects");
            this.b_addObjects.Name = "b_addObjects";
            this.b_addObjects.UseSelectable = true;
            this.b_addObjects.Click += new System.EventHandler(this.b_addObjects_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label5.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label5.ForeColor = System.Drawing.Color.DimGray;
            this.label5.Name = "label5";
            // 
            // l_selectedObjectsCount
            // 
            resources.ApplyResources(this.l_selectedObjectsCount, "l_selectedObjectsCount");
            this.l_selectedObjectsCount.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_selectedObjectsCount.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_selectedObjectsCount.ForeColor = System.Drawing.Color.Black;
            this.l_selectedObjectsCount.Name = "l_selectedObjectsCount";
            this.l_selectedObjectsCount.Click += new System.EventHandler(this.label16_Click);
            // 
            // dgv_BACObjects
            // 
            this.dgv_BACObjects.AllowUserToAddRows = false;
            this.dgv_BACObjects.AllowUserToDeleteRows = false;
            this.dgv_BACObjects.AllowUserToResizeRows = false;
            this.dgv_BACObjects.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgv_BACObjects.BackgroundColor = System.Drawing.Color.White;
            this.dgv_BACObjects.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgv_BACObjects.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            resources.ApplyResources(this.dgv_BACObjects, "dgv_BACObjects");
            this.dgv_BACObjects.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_BACObjects.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn4,
            this.dataGridViewTextBoxColumn5,
            this.dataGridViewTextBoxColumn6,
            this.Column1});
            this.dgv_BACObjects.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgv_BACObjects.EnableHeadersVisualStyles = false;
            this.dgv_BACObjects.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgv_BACObjects.Name = "dgv_BACObjects";
            this.dgv_BACObjects.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_BACObjects.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_BACObjects.RowHeadersVisible = false;
            this.dgv_BACObjects.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgv_BACObjects.RowTemplate.Height = 25;
            this.dgv_BACObjects.RowTemplate.ReadOnly = true;
            this.dgv_BACObjects.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn6
            // 
            this.dataGridViewTextBoxColumn6.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn6, "dataGridViewTextBoxColumn6");
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ReadOnly = true;
            // 
            // Column1
            // 
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.panel3);
            this.tabPage4.Controls.Add(this.label4);
            this.tabPage4.Controls.Add(this.lb_weekSchedTimeValues);
            this.tabPage4.Controls.Add(this.b_addWeekTV);
            this.tabPage4.Controls.Add(this.p_weekSchedTimeValue);
            this.tabPage4.Controls.Add(this.label9);
            this.tabPage4.Controls.Add(this.label6);
            this.tabPage4.Controls.Add(this.b_deleteWeekTV);
            this.tabPage4.Controls.Add(this.cb_weekSchedDay);
            resources.ApplyResources(this.tabPage4, "tabPage4");
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label4.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label4.ForeColor = System.Drawing.Color.DimGray;
            this.label4.Name = "label4";
            // 
            // lb_weekSchedTimeValues
            // 
            this.lb_weekSchedTimeValues.FormattingEnabled = true;
            resources.ApplyResources(this.lb_weekSchedTimeValues, "lb_weekSchedTimeValues");
            this.lb_weekSchedTimeValues.Name = "lb_weekSchedTimeValues";
            this.lb_weekSchedTimeValues.SelectedIndexChanged += new System.EventHandler(this.lb_weekSchedTimeValues_SelectedIndexChanged);
            // 
            // b_addWeekTV
            // 
            resources.ApplyResources(this.b_addWeekTV, "b_addWeekTV");
            this.b_addWeekTV.Name = "b_addWeekTV";
            this.b_addWeekTV.UseSelectable = true;
            this.b_addWeekTV.Click += new System.EventHandler(this.b_addWeekTV_Click);
            // 
            // p_weekSchedTimeValue
            // 
            this.p_weekSchedTimeValue.Controls.Add(this.nb_weekTVValue);
            this.p_weekSchedTimeValue.Controls.Add(this.cb_weekSchedEndOfday);
            this.p_weekSchedTimeValue.Controls.Add(this.label13);
            this.p_weekSchedTimeValue.Controls.Add(this.label12);
            this.p_weekSchedTimeValue.Controls.Add(this.l_valueSchedType);
            this.p_weekSchedTimeValue.Controls.Add(this.label11);
            this.p_weekSchedTimeValue.Controls.Add(this.label10);
            this.p_weekSchedTimeValue.Controls.Add(this.dtp_weekFromTime);
            this.p_weekSchedTimeValue.Controls.Add(this.dtp_weekToTime);
            resources.ApplyResources(this.p_weekSchedTimeValue, "p_weekSchedTimeValue");
            this.p_weekSchedTimeValue.Name = "p_weekSchedTimeValue";
            // 
            // nb_weekTVValue
            // 
            this.nb_weekTVValue.DecimalPlaces = 2;
            resources.ApplyResources(this.nb_weekTVValue, "nb_weekTVValue");
            this.nb_weekTVValue.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nb_weekTVValue.Minimum = new decimal(new int[] {
            10000,
            0,
            0,
            -2147483648});
            this.nb_weekTVValue.Name = "nb_weekTVValue";
            this.nb_weekTVValue.ValueChanged += new System.EventHandler(this.nb_weekTVValue_ValueChanged);
            this.nb_weekTVValue.Validated += new System.EventHandler(this.WeekSchedValidated);
            // 
            // cb_weekSchedEndOfday
            // 
            resources.ApplyResources(this.cb_weekSchedEndOfday, "cb_weekSchedEndOfday");
            this.cb_weekSchedEndOfday.Checked = true;
            this.cb_weekSchedEndOfday.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_weekSchedEndOfday.Name = "cb_weekSchedEndOfday";
            this.cb_weekSchedEndOfday.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_weekSchedEndOfday.UseSelectable = true;
            this.cb_weekSchedEndOfday.CheckedChanged += new System.EventHandler(this.cb_weekSchedEndOfday_CheckedChanged);
            this.cb_weekSchedEndOfday.Validated += new System.EventHandler(this.WeekSchedValidated);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label13.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Name = "label13";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label12.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Name = "label12";
            // 
            // l_valueSchedType
            // 
            resources.ApplyResources(this.l_valueSchedType, "l_valueSchedType");
            this.l_valueSchedType.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_valueSchedType.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_valueSchedType.ForeColor = System.Drawing.Color.Black;
            this.l_valueSchedType.Name = "l_valueSchedType";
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
            // dtp_weekFromTime
            // 
            resources.ApplyResources(this.dtp_weekFromTime, "dtp_weekFromTime");
            this.dtp_weekFromTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtp_weekFromTime.Name = "dtp_weekFromTime";
            this.dtp_weekFromTime.ShowUpDown = true;
            this.dtp_weekFromTime.Validated += new System.EventHandler(this.WeekSchedValidated);
            // 
            // dtp_weekToTime
            // 
            resources.ApplyResources(this.dtp_weekToTime, "dtp_weekToTime");
            this.dtp_weekToTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtp_weekToTime.Name = "dtp_weekToTime";
            this.dtp_weekToTime.ShowUpDown = true;
            this.dtp_weekToTime.Validated += new System.EventHandler(this.WeekSchedValidated);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label9.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label6.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // b_deleteWeekTV
            // 
            resources.ApplyResources(this.b_deleteWeekTV, "b_deleteWeekTV");
            this.b_deleteWeekTV.Name = "b_deleteWeekTV";
            this.b_deleteWeekTV.UseSelectable = true;
            this.b_deleteWeekTV.Click += new System.EventHandler(this.b_deleteWeekTV_Click);
            // 
            // cb_weekSchedDay
            // 
            this.cb_weekSchedDay.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_weekSchedDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_weekSchedDay, "cb_weekSchedDay");
            this.cb_weekSchedDay.FormattingEnabled = true;
            this.cb_weekSchedDay.Items.AddRange(new object[] {
            resources.GetString("cb_weekSchedDay.Items"),
            resources.GetString("cb_weekSchedDay.Items1"),
            resources.GetString("cb_weekSchedDay.Items2"),
            resources.GetString("cb_weekSchedDay.Items3"),
            resources.GetString("cb_weekSchedDay.Items4"),
            resources.GetString("cb_weekSchedDay.Items5"),
            resources.GetString("cb_weekSchedDay.Items6")});
            this.cb_weekSchedDay.Name = "cb_weekSchedDay";
            this.cb_weekSchedDay.SelectedIndexChanged += new System.EventHandler(this.cb_weekSchedDay_SelectedIndexChanged);
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.panel2);
            this.tabPage5.Controls.Add(this.label33);
            this.tabPage5.Controls.Add(this.lGenConfig);
            this.tabPage5.Controls.Add(this.p_exception);
            this.tabPage5.Controls.Add(this.b_removeException);
            this.tabPage5.Controls.Add(this.b_addException);
            this.tabPage5.Controls.Add(this.lb_exceptions);
            resources.ApplyResources(this.tabPage5, "tabPage5");
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label33
            // 
            resources.ApplyResources(this.label33, "label33");
            this.label33.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label33.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label33.ForeColor = System.Drawing.Color.Black;
            this.label33.Name = "label33";
            // 
            // lGenConfig
            // 
            resources.ApplyResources(this.lGenConfig, "lGenConfig");
            this.lGenConfig.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.lGenConfig.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.lGenConfig.ForeColor = System.Drawing.Color.DimGray;
            this.lGenConfig.Name = "lGenConfig";
            // 
            // p_exception
            // 
            this.p_exception.Controls.Add(this.label18);
            this.p_exception.Controls.Add(this.tb_excName);
            this.p_exception.Controls.Add(this.label32);
            this.p_exception.Controls.Add(this.lb_excTimeValues);
            this.p_exception.Controls.Add(this.b_addExcTV);
            this.p_exception.Controls.Add(this.b_removeExcTV);
            this.p_exception.Controls.Add(this.rb_excCalendarID);
            this.p_exception.Controls.Add(this.p_excTimeValue);
            this.p_exception.Controls.Add(this.p_calendarID);
            this.p_exception.Controls.Add(this.cb_priority);
            this.p_exception.Controls.Add(this.label24);
            this.p_exception.Controls.Add(this.rb_excDateRange);
            this.p_exception.Controls.Add(this.rb_excWeekNDay);
            this.p_exception.Controls.Add(this.p_date);
            this.p_exception.Controls.Add(this.rb_excDate);
            this.p_exception.Controls.Add(this.p_dateRange);
            this.p_exception.Controls.Add(this.p_weekNDays);
            this.p_exception.Controls.Add(this.label31);
            resources.ApplyResources(this.p_exception, "p_exception");
            this.p_exception.Name = "p_exception";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label18.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label18.ForeColor = System.Drawing.Color.Black;
            this.label18.Name = "label18";
            // 
            // tb_excName
            // 
            this.tb_excName.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image1")));
            this.tb_excName.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode1")));
            this.tb_excName.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location1")));
            this.tb_excName.CustomButton.Name = "";
            this.tb_excName.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size1")));
            this.tb_excName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_excName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex1")));
            this.tb_excName.CustomButton.UseSelectable = true;
            this.tb_excName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible1")));
            this.tb_excName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_excName.Lines = new string[0];
            resources.ApplyResources(this.tb_excName, "tb_excName");
            this.tb_excName.MaxLength = 32;
            this.tb_excName.Name = "tb_excName";
            this.tb_excName.PasswordChar = '\0';
            this.tb_excName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_excName.SelectedText = "";
            this.tb_excName.SelectionLength = 0;
            this.tb_excName.SelectionStart = 0;
            this.tb_excName.ShortcutsEnabled = true;
            this.tb_excName.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_excName.UseSelectable = true;
            this.tb_excName.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_excName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_excName.TextChanged += new System.EventHandler(this.ValueChangedException);
            this.tb_excName.Leave += new System.EventHandler(this.tb_excName_MouseLeave);
            // 
            // label32
            // 
            resources.ApplyResources(this.label32, "label32");
            this.label32.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label32.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label32.ForeColor = System.Drawing.Color.Black;
            this.label32.Name = "label32";
            // 
            // lb_excTimeValues
            // 
            this.lb_excTimeValues.FormattingEnabled = true;
            resources.ApplyResources(this.lb_excTimeValues, "lb_excTimeValues");
            this.lb_excTimeValues.Name = "lb_excTimeValues";
            this.lb_excTimeValues.SelectedIndexChanged += new System.EventHandler(this.lb_excTimeValues_SelectedIndexChanged);
            // 
            // b_addExcTV
            // 
            resources.ApplyResources(this.b_addExcTV, "b_addExcTV");
            this.b_addExcTV.Name = "b_addExcTV";
            this.b_addExcTV.UseSelectable = true;
            this.b_addExcTV.Click += new System.EventHandler(this.b_addExcTV_Click);
            // 
            // b_removeExcTV
            // 
            resources.ApplyResources(this.b_removeExcTV, "b_removeExcTV");
            this.b_removeExcTV.Name = "b_removeExcTV";
            this.b_removeExcTV.UseSelectable = true;
            this.b_removeExcTV.Click += new System.EventHandler(this.b_removeExcTV_Click);
            // 
            // rb_excCalendarID
            // 
            resources.ApplyResources(this.rb_excCalendarID, "rb_excCalendarID");
            this.rb_excCalendarID.ForeColor = System.Drawing.Color.Black;
            this.rb_excCalendarID.Name = "rb_excCalendarID";
            this.rb_excCalendarID.UseSelectable = true;
            this.rb_excCalendarID.CheckedChanged += new System.EventHandler(this.ExceptionTypeChanged);
            this.rb_excCalendarID.Validating += new System.ComponentModel.CancelEventHandler(this.rb_excCalendarID_Validating);
            this.rb_excCalendarID.Validated += new System.EventHandler(this.ExceptionTypeValidated);
            // 
            // p_excTimeValue
            // 
            this.p_excTimeValue.Controls.Add(this.nb_excTVValue);
            this.p_excTimeValue.Controls.Add(this.cb_excEndOfDay);
            this.p_excTimeValue.Controls.Add(this.label14);
            this.p_excTimeValue.Controls.Add(this.label15);
            this.p_excTimeValue.Controls.Add(this.l_excTVType);
            this.p_excTimeValue.Controls.Add(this.label21);
            this.p_excTimeValue.Controls.Add(this.label22);
            this.p_excTimeValue.Controls.Add(this.dtp_excTimeFrom);
            this.p_excTimeValue.Controls.Add(this.dtp_excTimeTo);
            resources.ApplyResources(this.p_excTimeValue, "p_excTimeValue");
            this.p_excTimeValue.Name = "p_excTimeValue";
            // 
            // nb_excTVValue
            // 
            this.nb_excTVValue.DecimalPlaces = 2;
            resources.ApplyResources(this.nb_excTVValue, "nb_excTVValue");
            this.nb_excTVValue.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nb_excTVValue.Minimum = new decimal(new int[] {
            10000,
            0,
            0,
            -2147483648});
            this.nb_excTVValue.Name = "nb_excTVValue";
            this.nb_excTVValue.ValueChanged += new System.EventHandler(this.ValueChangedExcTV);
            this.nb_excTVValue.Leave += new System.EventHandler(this.UpdateExcTVName);
            // 
            // cb_excEndOfDay
            // 
            resources.ApplyResources(this.cb_excEndOfDay, "cb_excEndOfDay");
            this.cb_excEndOfDay.Checked = true;
            this.cb_excEndOfDay.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_excEndOfDay.Name = "cb_excEndOfDay";
            this.cb_excEndOfDay.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_excEndOfDay.UseSelectable = true;
            this.cb_excEndOfDay.CheckedChanged += new System.EventHandler(this.cb_excEndOfDay_CheckedChanged);
            this.cb_excEndOfDay.Leave += new System.EventHandler(this.UpdateExcTVName);
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label14.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label14.ForeColor = System.Drawing.Color.Black;
            this.label14.Name = "label14";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label15.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label15.ForeColor = System.Drawing.Color.Black;
            this.label15.Name = "label15";
            // 
            // l_excTVType
            // 
            resources.ApplyResources(this.l_excTVType, "l_excTVType");
            this.l_excTVType.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_excTVType.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_excTVType.ForeColor = System.Drawing.Color.Black;
            this.l_excTVType.Name = "l_excTVType";
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label21.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label21.ForeColor = System.Drawing.Color.Black;
            this.label21.Name = "label21";
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label22.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label22.ForeColor = System.Drawing.Color.Black;
            this.label22.Name = "label22";
            // 
            // dtp_excTimeFrom
            // 
            resources.ApplyResources(this.dtp_excTimeFrom, "dtp_excTimeFrom");
            this.dtp_excTimeFrom.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtp_excTimeFrom.Name = "dtp_excTimeFrom";
            this.dtp_excTimeFrom.ShowUpDown = true;
            this.dtp_excTimeFrom.ValueChanged += new System.EventHandler(this.ValueChangedExcTV);
            this.dtp_excTimeFrom.Leave += new System.EventHandler(this.UpdateExcTVName);
            // 
            // dtp_excTimeTo
            // 
            resources.ApplyResources(this.dtp_excTimeTo, "dtp_excTimeTo");
            this.dtp_excTimeTo.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtp_excTimeTo.Name = "dtp_excTimeTo";
            this.dtp_excTimeTo.ShowUpDown = true;
            this.dtp_excTimeTo.ValueChanged += new System.EventHandler(this.ValueChangedExcTV);
            this.dtp_excTimeTo.Leave += new System.EventHandler(this.UpdateExcTVName);
            // 
            // p_calendarID
            // 
            this.p_calendarID.Controls.Add(this.cb_calendarID);
            this.p_calendarID.Controls.Add(this.label23);
            resources.ApplyResources(this.p_calendarID, "p_calendarID");
            this.p_calendarID.Name = "p_calendarID";
            // 
            // cb_calendarID
            // 
            this.cb_calendarID.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_calendarID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_calendarID, "cb_calendarID");
            this.cb_calendarID.FormattingEnabled = true;
            this.cb_calendarID.Name = "cb_calendarID";
            this.cb_calendarID.TextChanged += new System.EventHandler(this.ValueChangedException);
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label23.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label23.ForeColor = System.Drawing.Color.Black;
            this.label23.Name = "label23";
            // 
            // cb_priority
            // 
            this.cb_priority.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_priority.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_priority, "cb_priority");
            this.cb_priority.FormattingEnabled = true;
            this.cb_priority.Items.AddRange(new object[] {
            resources.GetString("cb_priority.Items"),
            resources.GetString("cb_priority.Items1"),
            resources.GetString("cb_priority.Items2"),
            resources.GetString("cb_priority.Items3"),
            resources.GetString("cb_priority.Items4"),
            resources.GetString("cb_priority.Items5"),
            resources.GetString("cb_priority.Items6"),
            resources.GetString("cb_priority.Items7"),
            resources.GetString("cb_priority.Items8"),
            resources.GetString("cb_priority.Items9"),
            resources.GetString("cb_priority.Items10"),
            resources.GetString("cb_priority.Items11"),
            resources.GetString("cb_priority.Items12"),
            resources.GetString("cb_priority.Items13"),
            resources.GetString("cb_priority.Items14"),
            resources.GetString("cb_priority.Items15")});
            this.cb_priority.Name = "cb_priority";
            this.cb_priority.TextChanged += new System.EventHandler(this.ValueChangedException);
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label24.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label24.ForeColor = System.Drawing.Color.Black;
            this.label24.Name = "label24";
            // 
            // rb_excDateRange
            // 
            resources.ApplyResources(this.rb_excDateRange, "rb_excDateRange");
            this.rb_excDateRange.ForeColor = System.Drawing.Color.Black;
            this.rb_excDateRange.Name = "rb_excDateRange";
            this.rb_excDateRange.UseSelectable = true;
            this.rb_excDateRange.CheckedChanged += new System.EventHandler(this.ExceptionTypeChanged);
            this.rb_excDateRange.Validated += new System.EventHandler(this.ExceptionTypeValidated);
            // 
            // rb_excWeekNDay
            // 
            resources.ApplyResources(this.rb_excWeekNDay, "rb_excWeekNDay");
            this.rb_excWeekNDay.ForeColor = System.Drawing.Color.Black;
            this.rb_excWeekNDay.Name = "rb_excWeekNDay";
            this.rb_excWeekNDay.UseSelectable = true;
            this.rb_excWeekNDay.CheckedChanged += new System.EventHandler(this.ExceptionTypeChanged);
            this.rb_excWeekNDay.Validated += new System.EventHandler(this.ExceptionTypeValidated);
            // 
            // p_date
            // 
            this.p_date.Controls.Add(this.label25);
            this.p_date.Controls.Add(this.dtp_excDate);
            resources.ApplyResources(this.p_date, "p_date");
            this.p_date.Name = "p_date";
            // 
            // label25
            // 
            resources.ApplyResources(this.label25, "label25");
            this.label25.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label25.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label25.ForeColor = System.Drawing.Color.Black;
            this.label25.Name = "label25";
            // 
            // dtp_excDate
            // 
            this.dtp_excDate.AllowCheckboxes = true;
            resources.ApplyResources(this.dtp_excDate, "dtp_excDate");
            this.dtp_excDate.HeaderColor = System.Drawing.Color.Empty;
            this.dtp_excDate.Name = "dtp_excDate";
            this.dtp_excDate.ReadOnly = true;
            this.dtp_excDate.TextChanged += new System.EventHandler(this.ValueChangedException);
            // 
            // rb_excDate
            // 
            resources.ApplyResources(this.rb_excDate, "rb_excDate");
            this.rb_excDate.ForeColor = System.Drawing.Color.Black;
            this.rb_excDate.Name = "rb_excDate";
            this.rb_excDate.UseSelectable = true;
            this.rb_excDate.CheckedChanged += new System.EventHandler(this.ExceptionTypeChanged);
            this.rb_excDate.Validated += new System.EventHandler(this.ExceptionTypeValidated);
            // 
            // p_dateRange
            // 
            this.p_dateRange.Controls.Add(this.dtp_rangeTo);
            this.p_dateRange.Controls.Add(this.dtp_rangeFrom);
            this.p_dateRange.Controls.Add(this.label26);
            this.p_dateRange.Controls.Add(this.label27);
            resources.ApplyResources(this.p_dateRange, "p_dateRange");
            this.p_dateRange.Name = "p_dateRange";
            // 
            // dtp_rangeTo
            // 
            this.dtp_rangeTo.AllowCheckboxes = false;
            this.dtp_rangeTo.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.dtp_rangeTo, "dtp_rangeTo");
            this.dtp_rangeTo.HeaderColor = System.Drawing.Color.Empty;
            this.dtp_rangeTo.Name = "dtp_rangeTo";
            this.dtp_rangeTo.TextChanged += new System.EventHandler(this.ValueChangedException);
            // 
            // dtp_rangeFrom
            // 
            this.dtp_rangeFrom.AllowCheckboxes = false;
            this.dtp_rangeFrom.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.dtp_rangeFrom, "dtp_rangeFrom");
            this.dtp_rangeFrom.HeaderColor = System.Drawing.Color.Empty;
            this.dtp_rangeFrom.Name = "dtp_rangeFrom";
            this.dtp_rangeFrom.TextChanged += new System.EventHandler(this.ValueChangedException);
            // 
            // label26
            // 
            resources.ApplyResources(this.label26, "label26");
            this.label26.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label26.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label26.ForeColor = System.Drawing.Color.Black;
            this.label26.Name = "label26";
            // 
            // label27
            // 
            resources.ApplyResources(this.label27, "label27");
            this.label27.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label27.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label27.ForeColor = System.Drawing.Color.Black;
            this.label27.Name = "label27";
            // 
            // p_weekNDays
            // 
            this.p_weekNDays.Controls.Add(this.label28);
            this.p_weekNDays.Controls.Add(this.label29);
            this.p_weekNDays.Controls.Add(this.cb_weekDay);
            this.p_weekNDays.Controls.Add(this.cb_week);
            this.p_weekNDays.Controls.Add(this.cb_month);
            this.p_weekNDays.Controls.Add(this.label30);
            resources.ApplyResources(this.p_weekNDays, "p_weekNDays");
            this.p_weekNDays.Name = "p_weekNDays";
            // 
            // label28
            // 
            resources.ApplyResources(this.label28, "label28");
            this.label28.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label28.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label28.ForeColor = System.Drawing.Color.Black;
            this.label28.Name = "label28";
            // 
            // label29
            // 
            resources.ApplyResources(this.label29, "label29");
            this.label29.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label29.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label29.ForeColor = System.Drawing.Color.Black;
            this.label29.Name = "label29";
            // 
            // cb_weekDay
            // 
            this.cb_weekDay.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_weekDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_weekDay, "cb_weekDay");
            this.cb_weekDay.FormattingEnabled = true;
            this.cb_weekDay.Name = "cb_weekDay";
            this.cb_weekDay.TextChanged += new System.EventHandler(this.ValueChangedException);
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
            this.cb_week.TextChanged += new System.EventHandler(this.ValueChangedException);
            // 
            // cb_month
            // 
            this.cb_month.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_month.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_month, "cb_month");
            this.cb_month.FormattingEnabled = true;
            this.cb_month.Name = "cb_month";
            this.cb_month.TextChanged += new System.EventHandler(this.ValueChangedException);
            // 
            // label30
            // 
            resources.ApplyResources(this.label30, "label30");
            this.label30.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label30.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label30.ForeColor = System.Drawing.Color.Black;
            this.label30.Name = "label30";
            // 
            // label31
            // 
            resources.ApplyResources(this.label31, "label31");
            this.label31.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label31.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label31.ForeColor = System.Drawing.Color.Black;
            this.label31.Name = "label31";
            // 
            // b_removeException
            // 
            resources.ApplyResources(this.b_removeException, "b_removeException");
            this.b_removeException.Name = "b_removeException";
            this.b_removeException.UseSelectable = true;
            this.b_removeException.Click += new System.EventHandler(this.b_removeException_Click_1);
            // 
            // b_addException
            // 
            resources.ApplyResources(this.b_addException, "b_addException");
            this.b_addException.Name = "b_addException";
            this.b_addException.UseSelectable = true;
            this.b_addException.Click += new System.EventHandler(this.b_addException_Click_1);
            // 
            // lb_exceptions
            // 
            resources.ApplyResources(this.lb_exceptions, "lb_exceptions");
            this.lb_exceptions.FormattingEnabled = true;
            this.lb_exceptions.Name = "lb_exceptions";
            this.lb_exceptions.SelectedIndexChanged += new System.EventHandler(this.lb_exceptions_SelectedIndexChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.p_weekScheduler);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // p_weekScheduler
            // 
            resources.ApplyResources(this.p_weekScheduler, "p_weekScheduler");
            this.p_weekScheduler.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.p_weekScheduler.Controls.Add(this.mps_loading);
            this.p_weekScheduler.Controls.Add(this.monthView1);
            this.p_weekScheduler.Controls.Add(this.cal_weekSchedule);
            this.p_weekScheduler.Name = "p_weekScheduler";
            // 
            // mps_loading
            // 
            resources.ApplyResources(this.mps_loading, "mps_loading");
            this.mps_loading.Maximum = 100;
            this.mps_loading.Name = "mps_loading";
            this.mps_loading.UseSelectable = true;
            this.mps_loading.Value = 50;
            // 
            // monthView1
            // 
            resources.ApplyResources(this.monthView1, "monthView1");
            this.monthView1.ArrowsColor = System.Drawing.SystemColors.Window;
            this.monthView1.ArrowsSelectedColor = System.Drawing.Color.Gold;
            this.monthView1.DayBackgroundColor = System.Drawing.Color.Empty;
            this.monthView1.DayGrayedText = System.Drawing.SystemColors.GrayText;
            this.monthView1.DaySelectedBackgroundColor = System.Drawing.SystemColors.Highlight;
            this.monthView1.DaySelectedColor = System.Drawing.SystemColors.WindowText;
            this.monthView1.DaySelectedTextColor = System.Drawing.SystemColors.HighlightText;
            this.monthView1.ItemPadding = new System.Windows.Forms.Padding(2);
            this.monthView1.MonthTitleColor = System.Drawing.SystemColors.ActiveCaption;
            this.monthView1.MonthTitleColorInactive = System.Drawing.SystemColors.InactiveCaption;
            this.monthView1.MonthTitleTextColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.monthView1.MonthTitleTextColorInactive = System.Drawing.SystemColors.InactiveCaptionText;
            this.monthView1.Name = "monthView1";
            this.monthView1.SelectionMode = System.Windows.Forms.Calendar.MonthView.MonthViewSelection.Week;
            this.monthView1.TodayBorderColor = System.Drawing.Color.Maroon;
            this.monthView1.SelectionChanged += new System.EventHandler(this.monthView1_SelectionChanged);
            this.monthView1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.monthView1_Scroll);
            this.monthView1.Paint += new System.Windows.Forms.PaintEventHandler(this.monthView1_Paint);
            // 
            // cal_weekSchedule
            // 
            this.cal_weekSchedule.AllowItemEdit = false;
            this.cal_weekSchedule.AllowItemResize = false;
            this.cal_weekSchedule.AllowNew = false;
            resources.ApplyResources(this.cal_weekSchedule, "cal_weekSchedule");
            this.cal_weekSchedule.ContextMenuStrip = this.cm_scheduler;
            this.cal_weekSchedule.FirstDayOfWeek = System.DayOfWeek.Monday;
            calendarHighlightRange1.DayOfWeek = System.DayOfWeek.Monday;
            calendarHighlightRange1.EndTime = System.TimeSpan.Parse("17:00:00");
            calendarHighlightRange1.StartTime = System.TimeSpan.Parse("08:00:00");
            calendarHighlightRange2.DayOfWeek = System.DayOfWeek.Tuesday;
            calendarHighlightRange2.EndTime = System.TimeSpan.Parse("17:00:00");
            calendarHighlightRange2.StartTime = System.TimeSpan.Parse("08:00:00");
            calendarHighlightRange3.DayOfWeek = System.DayOfWeek.Wednesday;
            calendarHighlightRange3.EndTime = System.TimeSpan.Parse("17:00:00");
            calendarHighlightRange3.StartTime = System.TimeSpan.Parse("08:00:00");
            calendarHighlightRange4.DayOfWeek = System.DayOfWeek.Thursday;
            calendarHighlightRange4.EndTime = System.TimeSpan.Parse("17:00:00");
            calendarHighlightRange4.StartTime = System.TimeSpan.Parse("08:00:00");
            calendarHighlightRange5.DayOfWeek = System.DayOfWeek.Friday;
            calendarHighlightRange5.EndTime = System.TimeSpan.Parse("17:00:00");
            calendarHighlightRange5.StartTime = System.TimeSpan.Parse("08:00:00");
            this.cal_weekSchedule.HighlightRanges = new System.Windows.Forms.Calendar.CalendarHighlightRange[] {
            calendarHighlightRange1,
            calendarHighlightRange2,
            calendarHighlightRange3,
            calendarHighlightRange4,
            calendarHighlightRange5};
            this.cal_weekSchedule.Name = "cal_weekSchedule";
            this.cal_weekSchedule.LoadItems += new System.Windows.Forms.Calendar.Calendar.CalendarLoadEventHandler(this.cal_weekScheduler_LoadItems);
            this.cal_weekSchedule.DayHeaderClick += new System.Windows.Forms.Calendar.Calendar.CalendarDayEventHandler(this.calendar1_DayHeaderClick);
            this.cal_weekSchedule.ItemCreated += new System.Windows.Forms.Calendar.Calendar.CalendarItemCancelEventHandler(this.cal_weekScheduler_ItemCreated);
            this.cal_weekSchedule.ItemDeleted += new System.Windows.Forms.Calendar.Calendar.CalendarItemEventHandler(this.cal_weekScheduler_ItemDeleted);
            this.cal_weekSchedule.ItemDatesChanged += new System.Windows.Forms.Calendar.Calendar.CalendarItemEventHandler(this.cal_weekScheduler_ItemDatesChanged);
            this.cal_weekSchedule.ItemDoubleClick += new System.Windows.Forms.Calendar.Calendar.CalendarItemEventHandler(this.cal_weekScheduler_ItemDoubleClick);
            this.cal_weekSchedule.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cal_weekScheduler_KeyDown);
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
            // b_removeScheduler
            // 
            resources.ApplyResources(this.b_removeScheduler, "b_removeScheduler");
            this.b_removeScheduler.Name = "b_removeScheduler";
            this.b_removeScheduler.UseSelectable = true;
            this.b_removeScheduler.Click += new System.EventHandler(this.b_removeScheduler_Click);
            // 
            // b_addScheduler
            // 
            resources.ApplyResources(this.b_addScheduler, "b_addScheduler");
            this.b_addScheduler.Name = "b_addScheduler";
            this.b_addScheduler.UseSelectable = true;
            this.b_addScheduler.Click += new System.EventHandler(this.b_addScheduler_Click);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label8.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // lb_schedulers
            // 
            resources.ApplyResources(this.lb_schedulers, "lb_schedulers");
            this.lb_schedulers.FormattingEnabled = true;
            this.lb_schedulers.Name = "lb_schedulers";
            this.lb_schedulers.SelectedIndexChanged += new System.EventHandler(this.lb_schedulers_SelectedIndexChanged);
            // 
            // p_schedulersEmpty
            // 
            this.p_schedulersEmpty.BorderColor = System.Drawing.Color.Transparent;
            this.p_schedulersEmpty.Controls.Add(this.label35);
            resources.ApplyResources(this.p_schedulersEmpty, "p_schedulersEmpty");
            this.p_schedulersEmpty.Name = "p_schedulersEmpty";
            // 
            // label35
            // 
            resources.ApplyResources(this.label35, "label35");
            this.label35.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label35.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label35.ForeColor = System.Drawing.Color.DarkGray;
            this.label35.Name = "label35";
            // 
            // frmSchedulers
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.p_main);
            this.KeyPreview = true;
            this.Name = "frmSchedulers";
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.frmSchedulers_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmSchedulers_KeyDown);
            this.cm_scheduler.ResumeLayout(false);
            this.p_main.ResumeLayout(false);
            this.p_main.PerformLayout();
            this.tc_scheduler.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_schInstance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_schedPriority)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_defValue)).EndInit();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_BACObjects)).EndInit();
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            this.p_weekSchedTimeValue.ResumeLayout(false);
            this.p_weekSchedTimeValue.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_weekTVValue)).EndInit();
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            this.p_exception.ResumeLayout(false);
            this.p_exception.PerformLayout();
            this.p_excTimeValue.ResumeLayout(false);
            this.p_excTimeValue.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_excTVValue)).EndInit();
            this.p_calendarID.ResumeLayout(false);
            this.p_calendarID.PerformLayout();
            this.p_date.ResumeLayout(false);
            this.p_date.PerformLayout();
            this.p_dateRange.ResumeLayout(false);
            this.p_dateRange.PerformLayout();
            this.p_weekNDays.ResumeLayout(false);
            this.p_weekNDays.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.p_weekScheduler.ResumeLayout(false);
            this.p_schedulersEmpty.ResumeLayout(false);
            this.p_schedulersEmpty.PerformLayout();
            this.ResumeLayout(false);

        }

        protected internal TransparentPanel p_main;
        protected internal System.Windows.Forms.ListBox lb_schedulers;
        protected internal QuameTix.Forms.Controls.DatePicker.AdvancedDatePicker dtp_effPeriodTo;
        protected internal QuameTix.Forms.Controls.DatePicker.AdvancedDatePicker dtp_effPeriodFrom;
        protected internal ComboBoxEx cb_schType;
        protected internal System.Windows.Forms.TabControl tc_scheduler;
        protected internal System.Windows.Forms.TabPage tabPage1;
        protected internal System.Windows.Forms.TabPage tabPage2;
        protected internal System.Windows.Forms.TabPage tabPage3;
        protected internal System.Windows.Forms.Calendar.Calendar cal_weekSchedule;
        protected internal System.Windows.Forms.Panel p_weekScheduler;
        public System.Windows.Forms.DataGridView dgv_BACObjects;
        protected internal System.Windows.Forms.Calendar.MonthView monthView1;
        protected internal MetroFramework.Controls.MetroContextMenu cm_scheduler;
        protected internal System.Windows.Forms.ToolStripMenuItem mi_createException;
        protected internal System.Windows.Forms.ToolStripMenuItem mi_itemSettings;
        protected internal System.Windows.Forms.ToolStripMenuItem mi_deleteEvent;
        protected internal System.Windows.Forms.Panel panel8;
        protected internal MetroFramework.Components.MetroToolTip tt_schedulers;
        protected internal System.Windows.Forms.TabPage tabPage4;
        protected internal ComboBoxEx cb_weekSchedDay;
        protected internal System.Windows.Forms.TabPage tabPage5;
        protected internal System.Windows.Forms.ListBox lb_exceptions;
        protected internal System.Windows.Forms.ListBox lb_weekSchedTimeValues;
        protected internal System.Windows.Forms.Panel p_weekSchedTimeValue;
        protected internal System.Windows.Forms.DateTimePicker dtp_weekFromTime;
        protected internal System.Windows.Forms.DateTimePicker dtp_weekToTime;
        protected internal NumericBoxEx nb_weekTVValue;
        protected internal System.Windows.Forms.Panel p_excTimeValue;
        protected internal NumericBoxEx nb_excTVValue;
        protected internal System.Windows.Forms.DateTimePicker dtp_excTimeFrom;
        protected internal System.Windows.Forms.DateTimePicker dtp_excTimeTo;
        protected internal System.Windows.Forms.Panel p_exception;
        protected internal System.Windows.Forms.ListBox lb_excTimeValues;
        protected internal System.Windows.Forms.Panel p_calendarID;
        protected internal ComboBoxEx cb_calendarID;
        protected internal ComboBoxEx cb_priority;
        protected internal System.Windows.Forms.Panel p_date;
        protected internal QuameTix.Forms.Controls.DatePicker.AdvancedDatePicker dtp_excDate;
        protected internal System.Windows.Forms.Panel p_dateRange;
        protected internal QuameTix.Forms.Controls.DatePicker.AdvancedDatePicker dtp_rangeTo;
        protected internal QuameTix.Forms.Controls.DatePicker.AdvancedDatePicker dtp_rangeFrom;
        protected internal System.Windows.Forms.Panel p_weekNDays;
        protected internal ComboBoxEx cb_weekDay;
        protected internal ComboBoxEx cb_week;
        protected internal ComboBoxEx cb_month;
        protected internal System.Windows.Forms.ToolStripMenuItem mi_createWeekSched;
        protected internal System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        protected internal NumericBoxEx nb_defValue;
        protected internal NumericBoxEx nb_schedPriority;
        protected internal CustomPanel p_schedulersEmpty;
        protected internal NumericBoxEx nb_schInstance;
        protected internal System.Windows.Forms.Panel panel1;
        protected internal System.Windows.Forms.Panel panel2;
        protected internal System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private MetroFramework.Controls.MetroButton b_removeScheduler;
        private MetroFramework.Controls.MetroButton b_addScheduler;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroButton b_save;
        private MetroFramework.Controls.MetroButton b_removeException;
        private MetroFramework.Controls.MetroButton b_addException;
        private MetroFramework.Controls.MetroButton b_addWeekTV;
        private MetroFramework.Controls.MetroButton b_deleteWeekTV;
        private MetroFramework.Controls.MetroCheckBox cb_weekSchedEndOfday;
        private MetroFramework.Controls.MetroCheckBox cb_excEndOfDay;
        private MetroFramework.Controls.MetroButton b_addExcTV;
        private MetroFramework.Controls.MetroButton b_removeExcTV;
        private MetroFramework.Controls.MetroLabel l_sched_general;
        private MetroFramework.Controls.MetroLabel label5;
        private MetroFramework.Controls.MetroLabel label4;
        private MetroFramework.Controls.MetroLabel lGenConfig;
        private MetroFramework.Controls.MetroLabel label35;
        private MetroFramework.Controls.MetroButton b_deleteObject;
        private MetroFramework.Controls.MetroButton b_addObjects;
        private MetroFramework.Controls.MetroTextBox tb_schName;
        private MetroFramework.Controls.MetroRadioButton rb_excCalendarID;
        private MetroFramework.Controls.MetroRadioButton rb_excDateRange;
        private MetroFramework.Controls.MetroRadioButton rb_excWeekNDay;
        private MetroFramework.Controls.MetroRadioButton rb_excDate;
        private MetroFramework.Controls.MetroTextBox tb_excName;
        private MetroFramework.Controls.MetroProgressSpinner mps_loading;
        private MetroFramework.Controls.MetroLabel label8;
        private MetroFramework.Controls.MetroLabel label3;
        private MetroFramework.Controls.MetroLabel label7;
        private MetroFramework.Controls.MetroLabel label1;
        private MetroFramework.Controls.MetroLabel label2;
        private MetroFramework.Controls.MetroLabel l_selectedObjectsCount;
        private MetroFramework.Controls.MetroLabel label20;
        private MetroFramework.Controls.MetroLabel label9;
        private MetroFramework.Controls.MetroLabel label6;
        private MetroFramework.Controls.MetroLabel label13;
        private MetroFramework.Controls.MetroLabel label12;
        private MetroFramework.Controls.MetroLabel l_valueSchedType;
        private MetroFramework.Controls.MetroLabel label11;
        private MetroFramework.Controls.MetroLabel label10;
        private MetroFramework.Controls.MetroLabel label14;
        private MetroFramework.Controls.MetroLabel label15;
        private MetroFramework.Controls.MetroLabel l_excTVType;
        private MetroFramework.Controls.MetroLabel label21;
        private MetroFramework.Controls.MetroLabel label22;
        private MetroFramework.Controls.MetroLabel label23;
        private MetroFramework.Controls.MetroLabel label24;
        private MetroFramework.Controls.MetroLabel label25;
        private MetroFramework.Controls.MetroLabel label26;
        private MetroFramework.Controls.MetroLabel label27;
        private MetroFramework.Controls.MetroLabel label28;
        private MetroFramework.Controls.MetroLabel label29;
        private MetroFramework.Controls.MetroLabel label30;
        private MetroFramework.Controls.MetroLabel label31;
        private MetroFramework.Controls.MetroLabel label32;
        private MetroFramework.Controls.MetroLabel label18;
        private MetroFramework.Controls.MetroLabel label33;
        private MetroFramework.Controls.MetroLabel label34;
        private MetroFramework.Controls.MetroLabel l_schedType;
        private MetroFramework.Controls.MetroLabel label36;
        private MetroFramework.Controls.MetroLabel lObjList;
    }
}
