namespace QuameTix.Protocols.DALI.External
{
    partial class frmExternalDali
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Nodo2");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("DALI Channel A", new System.Windows.Forms.TreeNode[] {
            treeNode1});
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("DALI Channel B");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExternalDali));
            this.panel2 = new System.Windows.Forms.Panel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.label28 = new MetroFramework.Controls.MetroLabel();
            this.label41 = new MetroFramework.Controls.MetroLabel();
            this.p_group = new System.Windows.Forms.Panel();
            this.metroButton2 = new MetroFramework.Controls.MetroButton();
            this.label39 = new MetroFramework.Controls.MetroLabel();
            this.label38 = new MetroFramework.Controls.MetroLabel();
            this.tb_groupName = new MetroFramework.Controls.MetroTextBox();
            this.label37 = new MetroFramework.Controls.MetroLabel();
            this.label36 = new MetroFramework.Controls.MetroLabel();
            this.b_groupRemoveECG = new MetroFramework.Controls.MetroButton();
            this.b_groupAddECG = new MetroFramework.Controls.MetroButton();
            this.dgv_groupContained = new System.Windows.Forms.DataGridView();
            this.ch_id2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgv_groupNonContained = new System.Windows.Forms.DataGridView();
            this.ch_id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label35 = new MetroFramework.Controls.MetroLabel();
            this.label31 = new MetroFramework.Controls.MetroLabel();
            this.b_manageScenes = new MetroFramework.Controls.MetroButton();
            this.b_scanDALI = new MetroFramework.Controls.MetroButton();
            this.b_addECG = new MetroFramework.Controls.MetroButton();
            this.cb_updateOnInit = new MetroFramework.Controls.MetroCheckBox();
            this.b_manageGroups = new MetroFramework.Controls.MetroButton();
            this.label32 = new MetroFramework.Controls.MetroLabel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.label33 = new MetroFramework.Controls.MetroLabel();
            this.label47 = new MetroFramework.Controls.MetroLabel();
            this.tt_externalDALI = new MetroFramework.Components.MetroToolTip();
            this.p_port = new System.Windows.Forms.Panel();
            this.cb_failSignalMode = new QuameTix.ComboBoxEx();
            this.metroLabel8 = new MetroFramework.Controls.MetroLabel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.p_failSafeOperation = new System.Windows.Forms.Panel();
            this.metroLabel7 = new MetroFramework.Controls.MetroLabel();
            this.nb_failsafeLevel = new QuameTix.NumericBoxEx();
            this.metroLabel6 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel4 = new MetroFramework.Controls.MetroLabel();
            this.cb_enableFailsafe = new MetroFramework.Controls.MetroCheckBox();
            this.panel13 = new System.Windows.Forms.Panel();
            this.metroLabel5 = new MetroFramework.Controls.MetroLabel();
            this.p_binaryInputs = new System.Windows.Forms.Panel();
            this.b_manageBI = new MetroFramework.Controls.MetroButton();
            this.metroLabel2 = new MetroFramework.Controls.MetroLabel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.metroLabel1 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel3 = new MetroFramework.Controls.MetroLabel();
            this.cb_powerBus = new MetroFramework.Controls.MetroCheckBox();
            this.l_portDescription = new MetroFramework.Controls.MetroLabel();
            this.label42 = new MetroFramework.Controls.MetroLabel();
            this.panel10 = new System.Windows.Forms.Panel();
            this.label69 = new MetroFramework.Controls.MetroLabel();
            this.nb_ecgToAdd = new QuameTix.NumericBoxEx();
            this.panel11 = new System.Windows.Forms.Panel();
            this.label68 = new MetroFramework.Controls.MetroLabel();
            this.l_dalicomissioning = new MetroFramework.Controls.MetroLabel();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.p_device = new QuameTix.CustomPanel();
            this.p_devParams = new System.Windows.Forms.Panel();
            this.b_ecgClone = new MetroFramework.Controls.MetroButton();
            this.metroLabel9 = new MetroFramework.Controls.MetroLabel();
            this.panel12 = new System.Windows.Forms.Panel();
            this.label55 = new MetroFramework.Controls.MetroLabel();
            this.label54 = new MetroFramework.Controls.MetroLabel();
            this.label53 = new MetroFramework.Controls.MetroLabel();
            this.label52 = new MetroFramework.Controls.MetroLabel();
            this.label48 = new MetroFramework.Controls.MetroLabel();
            this.label51 = new MetroFramework.Controls.MetroLabel();
            this.label50 = new MetroFramework.Controls.MetroLabel();
            this.label49 = new MetroFramework.Controls.MetroLabel();
            this.tb_ecgPhysMinLvl = new MetroFramework.Controls.MetroTextBox();
            this.label34 = new MetroFramework.Controls.MetroLabel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.cb_failLvlDisabled = new MetroFramework.Controls.MetroCheckBox();
            this.cb_pwrOnDisabled = new MetroFramework.Controls.MetroCheckBox();
            this.b_ecgDelete = new MetroFramework.Controls.MetroButton();
            this.label44 = new MetroFramework.Controls.MetroLabel();
            this.b_ecgScenes = new MetroFramework.Controls.MetroButton();
            this.label43 = new MetroFramework.Controls.MetroLabel();
            this.b_ecgGroups = new MetroFramework.Controls.MetroButton();
            this.label27 = new MetroFramework.Controls.MetroLabel();
            this.cb_ecgFadeTime = new QuameTix.ComboBoxEx();
            this.cb_ecgFadeRate = new QuameTix.ComboBoxEx();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.nb_ecgSysFail = new QuameTix.NumericBoxEx();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.nb_ecgPowerLevel = new QuameTix.NumericBoxEx();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.nb_ecgMaxLevel = new QuameTix.NumericBoxEx();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.nb_ecgMinLevel = new QuameTix.NumericBoxEx();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.p_emergLights = new QuameTix.CustomPanel();
            this.label63 = new MetroFramework.Controls.MetroLabel();
            this.label62 = new MetroFramework.Controls.MetroLabel();
            this.label61 = new MetroFramework.Controls.MetroLabel();
            this.label58 = new MetroFramework.Controls.MetroLabel();
            this.label57 = new MetroFramework.Controls.MetroLabel();
            this.label45 = new MetroFramework.Controls.MetroLabel();
            this.label40 = new MetroFramework.Controls.MetroLabel();
            this.tb_ecgMaxEmgLvl = new MetroFramework.Controls.MetroTextBox();
            this.tb_ecgMinEmgLvl = new MetroFramework.Controls.MetroTextBox();
            this.panel7 = new System.Windows.Forms.Panel();
            this.p_emgTest = new System.Windows.Forms.Panel();
            this.label60 = new MetroFramework.Controls.MetroLabel();
            this.label59 = new MetroFramework.Controls.MetroLabel();
            this.rb_ecgAutoTestDisabled = new MetroFramework.Controls.MetroRadioButton();
            this.rb_ecgAutoTestEnabled = new MetroFramework.Controls.MetroRadioButton();
            this.label18 = new MetroFramework.Controls.MetroLabel();
            this.nb_ecgFunctionTest = new QuameTix.NumericBoxEx();
            this.label13 = new MetroFramework.Controls.MetroLabel();
            this.nb_ecgDurationTest = new QuameTix.NumericBoxEx();
            this.label12 = new MetroFramework.Controls.MetroLabel();
            this.rb_emgLevelNo = new MetroFramework.Controls.MetroRadioButton();
            this.rb_emgLevelYes = new MetroFramework.Controls.MetroRadioButton();
            this.label30 = new MetroFramework.Controls.MetroLabel();
            this.label24 = new MetroFramework.Controls.MetroLabel();
            this.nb_ecgEmergLevel = new QuameTix.NumericBoxEx();
            this.nb_ecgTestExecutionTout = new QuameTix.NumericBoxEx();
            this.label19 = new MetroFramework.Controls.MetroLabel();
            this.label17 = new MetroFramework.Controls.MetroLabel();
            this.nb_ecgProlongTime = new QuameTix.NumericBoxEx();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.l_shrtAddress = new MetroFramework.Controls.MetroLabel();
            this.p_fluorescent = new QuameTix.CustomPanel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.label25 = new MetroFramework.Controls.MetroLabel();
            this.rb_autoBurnInOFF = new MetroFramework.Controls.MetroRadioButton();
            this.rb_autoBurnInON = new MetroFramework.Controls.MetroRadioButton();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.nb_ecgBurnTime = new QuameTix.NumericBoxEx();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.label26 = new MetroFramework.Controls.MetroLabel();
            this.p_ledModules = new QuameTix.CustomPanel();
            this.label56 = new MetroFramework.Controls.MetroLabel();
            this.tb_ecgMinFastFadeTime = new MetroFramework.Controls.MetroTextBox();
            this.label46 = new MetroFramework.Controls.MetroLabel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.cb_ecgDimmingCurve = new QuameTix.ComboBoxEx();
            this.label23 = new MetroFramework.Controls.MetroLabel();
            this.nb_ecgFastFadeTRange = new QuameTix.NumericBoxEx();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.label20 = new MetroFramework.Controls.MetroLabel();
            this.label14 = new MetroFramework.Controls.MetroLabel();
            this.cb_ecgType = new QuameTix.ComboBoxEx();
            this.label21 = new MetroFramework.Controls.MetroLabel();
            this.label15 = new MetroFramework.Controls.MetroLabel();
            this.tb_ecgName = new MetroFramework.Controls.MetroTextBox();
            this.tv_devices = new QuameTix.TriStateTreeView();
            this.p_devicesEmpty = new QuameTix.CustomPanel();
            this.label22 = new MetroFramework.Controls.MetroLabel();
            this.p_ecgSummary = new QuameTix.CustomPanel();
            this.label29 = new MetroFramework.Controls.MetroLabel();
            this.p_group.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_groupContained)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_groupNonContained)).BeginInit();
            this.p_port.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.p_failSafeOperation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_failsafeLevel)).BeginInit();
            this.p_binaryInputs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgToAdd)).BeginInit();
            this.p_device.SuspendLayout();
            this.p_devParams.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgSysFail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgPowerLevel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgMaxLevel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgMinLevel)).BeginInit();
            this.p_emergLights.SuspendLayout();
            this.p_emgTest.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgFunctionTest)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgDurationTest)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgEmergLevel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgTestExecutionTout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgProlongTime)).BeginInit();
            this.p_fluorescent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgBurnTime)).BeginInit();
            this.p_ledModules.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgFastFadeTRange)).BeginInit();
            this.p_devicesEmpty.SuspendLayout();
            this.p_ecgSummary.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.LightGray;
            this.panel2.Location = new System.Drawing.Point(20, 43);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(554, 1);
            this.panel2.TabIndex = 105;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label11.ForeColor = System.Drawing.Color.DimGray;
            this.label11.Location = new System.Drawing.Point(17, 20);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(169, 25);
            this.label11.TabIndex = 104;
            this.label11.Text = "DALI Commissioning";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.ForeColor = System.Drawing.Color.Black;
            this.label28.Location = new System.Drawing.Point(12, 117);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(131, 19);
            this.label28.TabIndex = 149;
            this.label28.Text = "Update values on Init";
            // 
            // label41
            // 
            this.label41.AutoSize = true;
            this.label41.ForeColor = System.Drawing.Color.Black;
            this.label41.Location = new System.Drawing.Point(12, 63);
            this.label41.Name = "label41";
            this.label41.Size = new System.Drawing.Size(130, 19);
            this.label41.TabIndex = 162;
            this.label41.Text = "Scenes Management";
            // 
            // p_group
            // 
            this.p_group.Controls.Add(this.metroButton2);
            this.p_group.Controls.Add(this.label39);
            this.p_group.Controls.Add(this.label38);
            this.p_group.Controls.Add(this.tb_groupName);
            this.p_group.Controls.Add(this.label37);
            this.p_group.Controls.Add(this.label36);
            this.p_group.Controls.Add(this.b_groupRemoveECG);
            this.p_group.Controls.Add(this.b_groupAddECG);
            this.p_group.Controls.Add(this.dgv_groupContained);
            this.p_group.Controls.Add(this.dgv_groupNonContained);
            this.p_group.Controls.Add(this.label35);
            this.p_group.Location = new System.Drawing.Point(652, 580);
            this.p_group.Name = "p_group";
            this.p_group.Size = new System.Drawing.Size(480, 388);
            this.p_group.TabIndex = 146;
            this.p_group.Visible = false;
            // 
            // metroButton2
            // 
            this.metroButton2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.metroButton2.ForeColor = System.Drawing.Color.DimGray;
            this.metroButton2.Location = new System.Drawing.Point(138, 62);
            this.metroButton2.Name = "metroButton2";
            this.metroButton2.Size = new System.Drawing.Size(72, 23);
            this.metroButton2.TabIndex = 165;
            this.metroButton2.Text = "Wink";
            this.metroButton2.UseSelectable = true;
            // 
            // label39
            // 
            this.label39.AutoSize = true;
            this.label39.ForeColor = System.Drawing.Color.Black;
            this.label39.Location = new System.Drawing.Point(13, 67);
            this.label39.Name = "label39";
            this.label39.Size = new System.Drawing.Size(79, 19);
            this.label39.TabIndex = 166;
            this.label39.Text = "Wink Group";
            // 
            // label38
            // 
            this.label38.AutoSize = true;
            this.label38.ForeColor = System.Drawing.Color.Black;
            this.label38.Location = new System.Drawing.Point(14, 37);
            this.label38.Name = "label38";
            this.label38.Size = new System.Drawing.Size(73, 19);
            this.label38.TabIndex = 164;
            this.label38.Text = "ECG Name";
            // 
            // tb_groupName
            // 
            // 
            // 
            // 
            this.tb_groupName.CustomButton.Image = null;
            this.tb_groupName.CustomButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.tb_groupName.CustomButton.Location = new System.Drawing.Point(145, 1);
            this.tb_groupName.CustomButton.Name = "";
            this.tb_groupName.CustomButton.Size = new System.Drawing.Size(21, 21);
            this.tb_groupName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_groupName.CustomButton.TabIndex = 1;
            this.tb_groupName.CustomButton.UseSelectable = true;
            this.tb_groupName.CustomButton.Visible = false;
            this.tb_groupName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_groupName.Lines = new string[0];
            this.tb_groupName.Location = new System.Drawing.Point(139, 33);
            this.tb_groupName.MaxLength = 16;
            this.tb_groupName.Name = "tb_groupName";
            this.tb_groupName.PasswordChar = '\0';
            this.tb_groupName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_groupName.SelectedText = "";
            this.tb_groupName.SelectionLength = 0;
            this.tb_groupName.SelectionStart = 0;
            this.tb_groupName.ShortcutsEnabled = true;
            this.tb_groupName.Size = new System.Drawing.Size(167, 23);
            this.tb_groupName.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_groupName.TabIndex = 163;
            this.tb_groupName.UseSelectable = true;
            this.tb_groupName.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_groupName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_groupName.Validated += new System.EventHandler(this.tb_groupName_Validated);
            // 
            // label37
            // 
            this.label37.AutoSize = true;
            this.label37.ForeColor = System.Drawing.Color.Black;
            this.label37.Location = new System.Drawing.Point(274, 99);
            this.label37.Name = "label37";
            this.label37.Size = new System.Drawing.Size(141, 19);
            this.label37.TabIndex = 162;
            this.label37.Text = "ECG included in Group";
            // 
            // label36
            // 
            this.label36.AutoSize = true;
            this.label36.ForeColor = System.Drawing.Color.Black;
            this.label36.Location = new System.Drawing.Point(11, 99);
            this.label36.Name = "label36";
            this.label36.Size = new System.Drawing.Size(112, 19);
            this.label36.TabIndex = 161;
            this.label36.Text = "Not included ECG";
            // 
            // b_groupRemoveECG
            // 
            this.b_groupRemoveECG.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_groupRemoveECG.ForeColor = System.Drawing.Color.DimGray;
            this.b_groupRemoveECG.Location = new System.Drawing.Point(216, 362);
            this.b_groupRemoveECG.Name = "b_groupRemoveECG";
            this.b_groupRemoveECG.Size = new System.Drawing.Size(55, 23);
            this.b_groupRemoveECG.TabIndex = 161;
            this.b_groupRemoveECG.Text = "<-";
            this.b_groupRemoveECG.UseSelectable = true;
            // 
            // b_groupAddECG
            // 
            this.b_groupAddECG.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_groupAddECG.ForeColor = System.Drawing.Color.DimGray;
            this.b_groupAddECG.Location = new System.Drawing.Point(216, 334);
            this.b_groupAddECG.Name = "b_groupAddECG";
            this.b_groupAddECG.Size = new System.Drawing.Size(55, 23);
            this.b_groupAddECG.TabIndex = 160;
            this.b_groupAddECG.Text = "->";
            this.b_groupAddECG.UseSelectable = true;
            // 
            // dgv_groupContained
            // 
            this.dgv_groupContained.AllowUserToAddRows = false;
            this.dgv_groupContained.AllowUserToDeleteRows = false;
            this.dgv_groupContained.AllowUserToResizeRows = false;
            this.dgv_groupContained.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgv_groupContained.BackgroundColor = System.Drawing.Color.White;
            this.dgv_groupContained.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgv_groupContained.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_groupContained.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_groupContained.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_groupContained.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ch_id2,
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn3});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(114)))), ((int)(((byte)(124)))));
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_groupContained.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgv_groupContained.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgv_groupContained.EnableHeadersVisualStyles = false;
            this.dgv_groupContained.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgv_groupContained.Location = new System.Drawing.Point(277, 117);
            this.dgv_groupContained.Name = "dgv_groupContained";
            this.dgv_groupContained.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_groupContained.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgv_groupContained.RowHeadersVisible = false;
            this.dgv_groupContained.RowHeadersWidth = 38;
            this.dgv_groupContained.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgv_groupContained.RowTemplate.Height = 25;
            this.dgv_groupContained.RowTemplate.ReadOnly = true;
            this.dgv_groupContained.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgv_groupContained.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv_groupContained.Size = new System.Drawing.Size(195, 268);
            this.dgv_groupContained.TabIndex = 144;
            // 
            // ch_id2
            // 
            this.ch_id2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ch_id2.HeaderText = "#";
            this.ch_id2.Name = "ch_id2";
            this.ch_id2.ReadOnly = true;
            this.ch_id2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ch_id2.Width = 25;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn1.HeaderText = "ECG Name";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.Width = 98;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn2.HeaderText = "Addr.";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn2.Width = 56;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn3.HeaderText = "Type";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn3.Width = 50;
            // 
            // dgv_groupNonContained
            // 
            this.dgv_groupNonContained.AllowUserToAddRows = false;
            this.dgv_groupNonContained.AllowUserToDeleteRows = false;
            this.dgv_groupNonContained.AllowUserToResizeRows = false;
            this.dgv_groupNonContained.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgv_groupNonContained.BackgroundColor = System.Drawing.Color.White;
            this.dgv_groupNonContained.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgv_groupNonContained.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_groupNonContained.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dgv_groupNonContained.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_groupNonContained.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ch_id,
            this.dataGridViewTextBoxColumn5,
            this.dataGridViewTextBoxColumn6,
            this.Column1});
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(17)))), ((int)(((byte)(17)))));
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(114)))), ((int)(((byte)(124)))));
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_groupNonContained.DefaultCellStyle = dataGridViewCellStyle5;
            this.dgv_groupNonContained.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgv_groupNonContained.EnableHeadersVisualStyles = false;
            this.dgv_groupNonContained.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgv_groupNonContained.Location = new System.Drawing.Point(15, 117);
            this.dgv_groupNonContained.Name = "dgv_groupNonContained";
            this.dgv_groupNonContained.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_groupNonContained.RowHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this.dgv_groupNonContained.RowHeadersVisible = false;
            this.dgv_groupNonContained.RowHeadersWidth = 24;
            this.dgv_groupNonContained.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgv_groupNonContained.RowTemplate.Height = 25;
            this.dgv_groupNonContained.RowTemplate.ReadOnly = true;
            this.dgv_groupNonContained.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgv_groupNonContained.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv_groupNonContained.Size = new System.Drawing.Size(195, 268);
            this.dgv_groupNonContained.TabIndex = 143;
            // 
            // ch_id
            // 
            this.ch_id.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ch_id.HeaderText = "#";
            this.ch_id.Name = "ch_id";
            this.ch_id.ReadOnly = true;
            this.ch_id.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ch_id.Width = 25;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn5.HeaderText = "ECG Name";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            this.dataGridViewTextBoxColumn5.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn5.Width = 98;
            // 
            // dataGridViewTextBoxColumn6
            // 
            this.dataGridViewTextBoxColumn6.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn6.HeaderText = "Addr.";
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ReadOnly = true;
            this.dataGridViewTextBoxColumn6.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn6.Width = 56;
            // 
            // Column1
            // 
            this.Column1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column1.HeaderText = "Type";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column1.Width = 50;
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label35.ForeColor = System.Drawing.Color.DimGray;
            this.label35.Location = new System.Drawing.Point(11, 2);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(169, 25);
            this.label35.TabIndex = 142;
            this.label35.Text = "Group Configuration";
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.ForeColor = System.Drawing.Color.Black;
            this.label31.Location = new System.Drawing.Point(365, 54);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(320, 19);
            this.label31.TabIndex = 163;
            this.label31.Text = "Note: DALI commissioning required to apply changes";
            // 
            // b_manageScenes
            // 
            this.b_manageScenes.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_manageScenes.ForeColor = System.Drawing.Color.DimGray;
            this.b_manageScenes.Location = new System.Drawing.Point(206, 59);
            this.b_manageScenes.Name = "b_manageScenes";
            this.b_manageScenes.Size = new System.Drawing.Size(72, 23);
            this.b_manageScenes.TabIndex = 100;
            this.b_manageScenes.Text = "Edit";
            this.b_manageScenes.UseSelectable = true;
            this.b_manageScenes.Click += new System.EventHandler(this.b_manageScenes_Click);
            // 
            // b_scanDALI
            // 
            this.b_scanDALI.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_scanDALI.ForeColor = System.Drawing.Color.DimGray;
            this.b_scanDALI.Location = new System.Drawing.Point(219, 50);
            this.b_scanDALI.Name = "b_scanDALI";
            this.b_scanDALI.Size = new System.Drawing.Size(134, 23);
            this.b_scanDALI.TabIndex = 1;
            this.b_scanDALI.Text = "Commissioning";
            this.b_scanDALI.UseSelectable = true;
            this.b_scanDALI.Click += new System.EventHandler(this.b_scanDALI_Click);
            // 
            // b_addECG
            // 
            this.b_addECG.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_addECG.ForeColor = System.Drawing.Color.DimGray;
            this.b_addECG.Location = new System.Drawing.Point(254, 237);
            this.b_addECG.Name = "b_addECG";
            this.b_addECG.Size = new System.Drawing.Size(39, 25);
            this.b_addECG.TabIndex = 155;
            this.b_addECG.Text = "Add";
            this.b_addECG.UseSelectable = true;
            this.b_addECG.Click += new System.EventHandler(this.b_addECG_Click);
            // 
            // cb_updateOnInit
            // 
            this.cb_updateOnInit.AutoSize = true;
            this.cb_updateOnInit.Checked = true;
            this.cb_updateOnInit.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_updateOnInit.Location = new System.Drawing.Point(206, 117);
            this.cb_updateOnInit.Name = "cb_updateOnInit";
            this.cb_updateOnInit.Size = new System.Drawing.Size(65, 15);
            this.cb_updateOnInit.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_updateOnInit.TabIndex = 102;
            this.cb_updateOnInit.Text = "Enabled";
            this.cb_updateOnInit.UseSelectable = true;
            this.cb_updateOnInit.Validated += new System.EventHandler(this.PortConfigurationChanged);
            // 
            // b_manageGroups
            // 
            this.b_manageGroups.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_manageGroups.ForeColor = System.Drawing.Color.DimGray;
            this.b_manageGroups.Location = new System.Drawing.Point(206, 86);
            this.b_manageGroups.Name = "b_manageGroups";
            this.b_manageGroups.Size = new System.Drawing.Size(72, 23);
            this.b_manageGroups.TabIndex = 101;
            this.b_manageGroups.Text = "Edit";
            this.b_manageGroups.UseSelectable = true;
            this.b_manageGroups.Click += new System.EventHandler(this.b_manageGroups_Click);
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.ForeColor = System.Drawing.Color.Black;
            this.label32.Location = new System.Drawing.Point(12, 90);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(133, 19);
            this.label32.TabIndex = 165;
            this.label32.Text = "Groups Management";
            // 
            // panel9
            // 
            this.panel9.BackColor = System.Drawing.Color.LightGray;
            this.panel9.Location = new System.Drawing.Point(20, 114);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(554, 1);
            this.panel9.TabIndex = 107;
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label33.ForeColor = System.Drawing.Color.DimGray;
            this.label33.Location = new System.Drawing.Point(17, 91);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(156, 25);
            this.label33.TabIndex = 106;
            this.label33.Text = "DALI Configuration";
            // 
            // label47
            // 
            this.label47.AutoSize = true;
            this.label47.ForeColor = System.Drawing.Color.Black;
            this.label47.Location = new System.Drawing.Point(12, 241);
            this.label47.Name = "label47";
            this.label47.Size = new System.Drawing.Size(75, 19);
            this.label47.TabIndex = 166;
            this.label47.Text = "Add ECG(s)";
            // 
            // tt_externalDALI
            // 
            this.tt_externalDALI.StyleManager = null;
            // 
            // p_port
            // 
            this.p_port.Controls.Add(this.cb_failSignalMode);
            this.p_port.Controls.Add(this.metroLabel8);
            this.p_port.Controls.Add(this.flowLayoutPanel1);
            this.p_port.Controls.Add(this.metroLabel3);
            this.p_port.Controls.Add(this.cb_powerBus);
            this.p_port.Controls.Add(this.l_portDescription);
            this.p_port.Controls.Add(this.label42);
            this.p_port.Controls.Add(this.panel10);
            this.p_port.Controls.Add(this.label69);
            this.p_port.Controls.Add(this.label47);
            this.p_port.Controls.Add(this.nb_ecgToAdd);
            this.p_port.Controls.Add(this.panel11);
            this.p_port.Controls.Add(this.b_manageGroups);
            this.p_port.Controls.Add(this.label28);
            this.p_port.Controls.Add(this.cb_updateOnInit);
            this.p_port.Controls.Add(this.label68);
            this.p_port.Controls.Add(this.label32);
            this.p_port.Controls.Add(this.b_addECG);
            this.p_port.Controls.Add(this.label41);
            this.p_port.Controls.Add(this.b_manageScenes);
            this.p_port.Location = new System.Drawing.Point(20, 642);
            this.p_port.Name = "p_port";
            this.p_port.Size = new System.Drawing.Size(504, 503);
            this.p_port.TabIndex = 167;
            this.p_port.Visible = false;
            // 
            // cb_failSignalMode
            // 
            this.cb_failSignalMode.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_failSignalMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_failSignalMode.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this.cb_failSignalMode.FormattingEnabled = true;
            this.cb_failSignalMode.Items.AddRange(new object[] {
            "\"DALI Comm. Error\", \"Ballast/Lamp Failure\"",
            "Only \"DALI Comm. Error\""});
            this.cb_failSignalMode.Location = new System.Drawing.Point(205, 167);
            this.cb_failSignalMode.Name = "cb_failSignalMode";
            this.cb_failSignalMode.Size = new System.Drawing.Size(261, 32);
            this.cb_failSignalMode.TabIndex = 184;
            this.cb_failSignalMode.Validated += new System.EventHandler(this.cb_enableFailsafe_Validated);
            // 
            // metroLabel8
            // 
            this.metroLabel8.AutoSize = true;
            this.metroLabel8.ForeColor = System.Drawing.Color.Black;
            this.metroLabel8.Location = new System.Drawing.Point(12, 171);
            this.metroLabel8.Name = "metroLabel8";
            this.metroLabel8.Size = new System.Drawing.Size(86, 19);
            this.metroLabel8.TabIndex = 183;
            this.metroLabel8.Text = "Failure Signal";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.p_failSafeOperation);
            this.flowLayoutPanel1.Controls.Add(this.p_binaryInputs);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 274);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(493, 179);
            this.flowLayoutPanel1.TabIndex = 181;
            // 
            // p_failSafeOperation
            // 
            this.p_failSafeOperation.Controls.Add(this.metroLabel7);
            this.p_failSafeOperation.Controls.Add(this.nb_failsafeLevel);
            this.p_failSafeOperation.Controls.Add(this.metroLabel6);
            this.p_failSafeOperation.Controls.Add(this.metroLabel4);
            this.p_failSafeOperation.Controls.Add(this.cb_enableFailsafe);
            this.p_failSafeOperation.Controls.Add(this.panel13);
            this.p_failSafeOperation.Controls.Add(this.metroLabel5);
            this.p_failSafeOperation.Location = new System.Drawing.Point(0, 0);
            this.p_failSafeOperation.Margin = new System.Windows.Forms.Padding(0);
            this.p_failSafeOperation.Name = "p_failSafeOperation";
            this.p_failSafeOperation.Size = new System.Drawing.Size(480, 97);
            this.p_failSafeOperation.TabIndex = 181;
            this.p_failSafeOperation.Visible = false;
            // 
            // metroLabel7
            // 
            this.metroLabel7.AutoSize = true;
            this.metroLabel7.ForeColor = System.Drawing.Color.Black;
            this.metroLabel7.Location = new System.Drawing.Point(283, 73);
            this.metroLabel7.Name = "metroLabel7";
            this.metroLabel7.Size = new System.Drawing.Size(20, 19);
            this.metroLabel7.TabIndex = 186;
            this.metroLabel7.Text = "%";
            // 
            // nb_failsafeLevel
            // 
            this.nb_failsafeLevel.DecimalPlaces = 2;
            this.nb_failsafeLevel.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this.nb_failsafeLevel.Location = new System.Drawing.Point(205, 69);
            this.nb_failsafeLevel.Name = "nb_failsafeLevel";
            this.nb_failsafeLevel.Size = new System.Drawing.Size(72, 31);
            this.nb_failsafeLevel.TabIndex = 182;
            this.nb_failsafeLevel.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_failsafeLevel.Validated += new System.EventHandler(this.PortConfigurationChanged);
            // 
            // metroLabel6
            // 
            this.metroLabel6.AutoSize = true;
            this.metroLabel6.ForeColor = System.Drawing.Color.Black;
            this.metroLabel6.Location = new System.Drawing.Point(12, 73);
            this.metroLabel6.Name = "metroLabel6";
            this.metroLabel6.Size = new System.Drawing.Size(125, 19);
            this.metroLabel6.TabIndex = 180;
            this.metroLabel6.Text = "Ballast Failsafe Level";
            // 
            // metroLabel4
            // 
            this.metroLabel4.AutoSize = true;
            this.metroLabel4.ForeColor = System.Drawing.Color.Black;
            this.metroLabel4.Location = new System.Drawing.Point(12, 46);
            this.metroLabel4.Name = "metroLabel4";
            this.metroLabel4.Size = new System.Drawing.Size(115, 19);
            this.metroLabel4.TabIndex = 179;
            this.metroLabel4.Text = "Failsafe Operation";
            // 
            // cb_enableFailsafe
            // 
            this.cb_enableFailsafe.AutoSize = true;
            this.cb_enableFailsafe.Checked = true;
            this.cb_enableFailsafe.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_enableFailsafe.Location = new System.Drawing.Point(206, 46);
            this.cb_enableFailsafe.Name = "cb_enableFailsafe";
            this.cb_enableFailsafe.Size = new System.Drawing.Size(65, 15);
            this.cb_enableFailsafe.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_enableFailsafe.TabIndex = 178;
            this.cb_enableFailsafe.Text = "Enabled";
            this.cb_enableFailsafe.UseSelectable = true;
            this.cb_enableFailsafe.CheckedChanged += new System.EventHandler(this.cb_enableFailsafe_CheckedChanged);
            this.cb_enableFailsafe.Validated += new System.EventHandler(this.PortConfigurationChanged);
            // 
            // panel13
            // 
            this.panel13.BackColor = System.Drawing.Color.LightGray;
            this.panel13.Location = new System.Drawing.Point(15, 35);
            this.panel13.Name = "panel13";
            this.panel13.Size = new System.Drawing.Size(451, 1);
            this.panel13.TabIndex = 177;
            // 
            // metroLabel5
            // 
            this.metroLabel5.AutoSize = true;
            this.metroLabel5.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.metroLabel5.ForeColor = System.Drawing.Color.DimGray;
            this.metroLabel5.Location = new System.Drawing.Point(10, 12);
            this.metroLabel5.Name = "metroLabel5";
            this.metroLabel5.Size = new System.Drawing.Size(175, 25);
            this.metroLabel5.TabIndex = 176;
            this.metroLabel5.Text = "Failsafe Configuration";
            // 
            // p_binaryInputs
            // 
            this.p_binaryInputs.Controls.Add(this.b_manageBI);
            this.p_binaryInputs.Controls.Add(this.metroLabel2);
            this.p_binaryInputs.Controls.Add(this.panel5);
            this.p_binaryInputs.Controls.Add(this.metroLabel1);
            this.p_binaryInputs.Location = new System.Drawing.Point(0, 97);
            this.p_binaryInputs.Margin = new System.Windows.Forms.Padding(0);
            this.p_binaryInputs.Name = "p_binaryInputs";
            this.p_binaryInputs.Size = new System.Drawing.Size(480, 92);
            this.p_binaryInputs.TabIndex = 178;
            // 
            // b_manageBI
            // 
            this.b_manageBI.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_manageBI.ForeColor = System.Drawing.Color.DimGray;
            this.b_manageBI.Location = new System.Drawing.Point(206, 42);
            this.b_manageBI.Name = "b_manageBI";
            this.b_manageBI.Size = new System.Drawing.Size(72, 23);
            this.b_manageBI.TabIndex = 179;
            this.b_manageBI.Text = "Edit";
            this.b_manageBI.UseSelectable = true;
            this.b_manageBI.Click += new System.EventHandler(this.b_manageBI_Click);
            // 
            // metroLabel2
            // 
            this.metroLabel2.AutoSize = true;
            this.metroLabel2.ForeColor = System.Drawing.Color.Black;
            this.metroLabel2.Location = new System.Drawing.Point(12, 46);
            this.metroLabel2.Name = "metroLabel2";
            this.metroLabel2.Size = new System.Drawing.Size(166, 19);
            this.metroLabel2.TabIndex = 180;
            this.metroLabel2.Text = "Binary Inputs Management";
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.LightGray;
            this.panel5.Location = new System.Drawing.Point(15, 35);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(451, 1);
            this.panel5.TabIndex = 177;
            // 
            // metroLabel1
            // 
            this.metroLabel1.AutoSize = true;
            this.metroLabel1.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.metroLabel1.ForeColor = System.Drawing.Color.DimGray;
            this.metroLabel1.Location = new System.Drawing.Point(10, 12);
            this.metroLabel1.Name = "metroLabel1";
            this.metroLabel1.Size = new System.Drawing.Size(220, 25);
            this.metroLabel1.TabIndex = 176;
            this.metroLabel1.Text = "Binary Inputs Configuration";
            // 
            // metroLabel3
            // 
            this.metroLabel3.AutoSize = true;
            this.metroLabel3.ForeColor = System.Drawing.Color.Black;
            this.metroLabel3.Location = new System.Drawing.Point(12, 144);
            this.metroLabel3.Name = "metroLabel3";
            this.metroLabel3.Size = new System.Drawing.Size(122, 19);
            this.metroLabel3.TabIndex = 180;
            this.metroLabel3.Text = "Power the DALI Bus";
            // 
            // cb_powerBus
            // 
            this.cb_powerBus.AutoSize = true;
            this.cb_powerBus.Checked = true;
            this.cb_powerBus.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_powerBus.Location = new System.Drawing.Point(206, 144);
            this.cb_powerBus.Name = "cb_powerBus";
            this.cb_powerBus.Size = new System.Drawing.Size(65, 15);
            this.cb_powerBus.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_powerBus.TabIndex = 179;
            this.cb_powerBus.Text = "Enabled";
            this.cb_powerBus.UseSelectable = true;
            this.cb_powerBus.Validated += new System.EventHandler(this.PortConfigurationChanged);
            // 
            // l_portDescription
            // 
            this.l_portDescription.AutoSize = true;
            this.l_portDescription.ForeColor = System.Drawing.Color.Black;
            this.l_portDescription.Location = new System.Drawing.Point(206, 36);
            this.l_portDescription.Name = "l_portDescription";
            this.l_portDescription.Size = new System.Drawing.Size(69, 19);
            this.l_portDescription.TabIndex = 177;
            this.l_portDescription.Text = "Channel A";
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.ForeColor = System.Drawing.Color.Black;
            this.label42.Location = new System.Drawing.Point(12, 36);
            this.label42.Name = "label42";
            this.label42.Size = new System.Drawing.Size(106, 19);
            this.label42.TabIndex = 176;
            this.label42.Text = "Channel number";
            // 
            // panel10
            // 
            this.panel10.BackColor = System.Drawing.Color.LightGray;
            this.panel10.Location = new System.Drawing.Point(15, 230);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(451, 1);
            this.panel10.TabIndex = 175;
            // 
            // label69
            // 
            this.label69.AutoSize = true;
            this.label69.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label69.ForeColor = System.Drawing.Color.DimGray;
            this.label69.Location = new System.Drawing.Point(10, 207);
            this.label69.Name = "label69";
            this.label69.Size = new System.Drawing.Size(179, 25);
            this.label69.TabIndex = 174;
            this.label69.Text = "Add ECGs on Channel";
            // 
            // nb_ecgToAdd
            // 
            this.nb_ecgToAdd.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.nb_ecgToAdd.Location = new System.Drawing.Point(206, 237);
            this.nb_ecgToAdd.Maximum = new decimal(new int[] {
            MAX_ECG,
            0,
            0,
            0});
            this.nb_ecgToAdd.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nb_ecgToAdd.Name = "nb_ecgToAdd";
            this.nb_ecgToAdd.Size = new System.Drawing.Size(42, 33);
            this.nb_ecgToAdd.TabIndex = 167;
            this.nb_ecgToAdd.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // panel11
            // 
            this.panel11.BackColor = System.Drawing.Color.LightGray;
            this.panel11.Location = new System.Drawing.Point(15, 25);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(451, 1);
            this.panel11.TabIndex = 173;
            // 
            // label68
            // 
            this.label68.AutoSize = true;
            this.label68.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label68.ForeColor = System.Drawing.Color.DimGray;
            this.label68.Location = new System.Drawing.Point(11, 2);
            this.label68.Name = "label68";
            this.label68.Size = new System.Drawing.Size(152, 25);
            this.label68.TabIndex = 142;
            this.label68.Text = "Port Configuration";
            // 
            // l_dalicomissioning
            // 
            this.l_dalicomissioning.AutoSize = true;
            this.l_dalicomissioning.ForeColor = System.Drawing.Color.Black;
            this.l_dalicomissioning.Location = new System.Drawing.Point(17, 54);
            this.l_dalicomissioning.Name = "l_dalicomissioning";
            this.l_dalicomissioning.Size = new System.Drawing.Size(130, 19);
            this.l_dalicomissioning.TabIndex = 171;
            this.l_dalicomissioning.Text = "DALI Commissioning";
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn4.HeaderText = "Type";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn7
            // 
            this.dataGridViewTextBoxColumn7.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn7.HeaderText = "Addr.";
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            this.dataGridViewTextBoxColumn7.ReadOnly = true;
            this.dataGridViewTextBoxColumn7.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn8
            // 
            this.dataGridViewTextBoxColumn8.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn8.HeaderText = "Type";
            this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            this.dataGridViewTextBoxColumn8.ReadOnly = true;
            this.dataGridViewTextBoxColumn8.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // p_device
            // 
            this.p_device.BorderColor = System.Drawing.Color.Transparent;
            this.p_device.Controls.Add(this.p_devParams);
            this.p_device.Controls.Add(this.panel3);
            this.p_device.Controls.Add(this.p_emergLights);
            this.p_device.Controls.Add(this.l_shrtAddress);
            this.p_device.Controls.Add(this.p_fluorescent);
            this.p_device.Controls.Add(this.label26);
            this.p_device.Controls.Add(this.p_ledModules);
            this.p_device.Controls.Add(this.label14);
            this.p_device.Controls.Add(this.cb_ecgType);
            this.p_device.Controls.Add(this.label21);
            this.p_device.Controls.Add(this.label15);
            this.p_device.Controls.Add(this.tb_ecgName);
            this.p_device.Location = new System.Drawing.Point(219, 131);
            this.p_device.Name = "p_device";
            this.p_device.Size = new System.Drawing.Size(756, 476);
            this.p_device.TabIndex = 123;
            this.p_device.Visible = false;
            this.p_device.MouseClick += new System.Windows.Forms.MouseEventHandler(this.p_device_MouseClick);
            // 
            // p_devParams
            // 
            this.p_devParams.Controls.Add(this.b_ecgClone);
            this.p_devParams.Controls.Add(this.metroLabel9);
            this.p_devParams.Controls.Add(this.panel12);
            this.p_devParams.Controls.Add(this.label55);
            this.p_devParams.Controls.Add(this.label54);
            this.p_devParams.Controls.Add(this.label53);
            this.p_devParams.Controls.Add(this.label52);
            this.p_devParams.Controls.Add(this.label48);
            this.p_devParams.Controls.Add(this.label51);
            this.p_devParams.Controls.Add(this.label50);
            this.p_devParams.Controls.Add(this.label49);
            this.p_devParams.Controls.Add(this.tb_ecgPhysMinLvl);
            this.p_devParams.Controls.Add(this.label34);
            this.p_devParams.Controls.Add(this.panel4);
            this.p_devParams.Controls.Add(this.cb_failLvlDisabled);
            this.p_devParams.Controls.Add(this.cb_pwrOnDisabled);
            this.p_devParams.Controls.Add(this.b_ecgDelete);
            this.p_devParams.Controls.Add(this.label44);
            this.p_devParams.Controls.Add(this.b_ecgScenes);
            this.p_devParams.Controls.Add(this.label43);
            this.p_devParams.Controls.Add(this.b_ecgGroups);
            this.p_devParams.Controls.Add(this.label27);
            this.p_devParams.Controls.Add(this.cb_ecgFadeTime);
            this.p_devParams.Controls.Add(this.cb_ecgFadeRate);
            this.p_devParams.Controls.Add(this.label5);
            this.p_devParams.Controls.Add(this.label6);
            this.p_devParams.Controls.Add(this.nb_ecgSysFail);
            this.p_devParams.Controls.Add(this.label4);
            this.p_devParams.Controls.Add(this.nb_ecgPowerLevel);
            this.p_devParams.Controls.Add(this.label3);
            this.p_devParams.Controls.Add(this.nb_ecgMaxLevel);
            this.p_devParams.Controls.Add(this.label2);
            this.p_devParams.Controls.Add(this.nb_ecgMinLevel);
            this.p_devParams.Controls.Add(this.label1);
            this.p_devParams.Location = new System.Drawing.Point(6, 93);
            this.p_devParams.Name = "p_devParams";
            this.p_devParams.Size = new System.Drawing.Size(308, 380);
            this.p_devParams.TabIndex = 184;
            // 
            // b_ecgClone
            // 
            this.b_ecgClone.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_ecgClone.ForeColor = System.Drawing.Color.DimGray;
            this.b_ecgClone.Location = new System.Drawing.Point(132, 313);
            this.b_ecgClone.Name = "b_ecgClone";
            this.b_ecgClone.Size = new System.Drawing.Size(73, 23);
            this.b_ecgClone.TabIndex = 184;
            this.b_ecgClone.Text = "Clone";
            this.b_ecgClone.UseSelectable = true;
            this.b_ecgClone.Click += new System.EventHandler(this.b_ecgClone_Click);
            // 
            // metroLabel9
            // 
            this.metroLabel9.AutoSize = true;
            this.metroLabel9.ForeColor = System.Drawing.Color.Black;
            this.metroLabel9.Location = new System.Drawing.Point(8, 317);
            this.metroLabel9.Name = "metroLabel9";
            this.metroLabel9.Size = new System.Drawing.Size(71, 19);
            this.metroLabel9.TabIndex = 185;
            this.metroLabel9.Text = "Clone ECG";
            // 
            // panel12
            // 
            this.panel12.BackColor = System.Drawing.Color.LightGray;
            this.panel12.Location = new System.Drawing.Point(11, 281);
            this.panel12.Name = "panel12";
            this.panel12.Size = new System.Drawing.Size(270, 1);
            this.panel12.TabIndex = 174;
            // 
            // label55
            // 
            this.label55.AutoSize = true;
            this.label55.ForeColor = System.Drawing.Color.Black;
            this.label55.Location = new System.Drawing.Point(211, 199);
            this.label55.Name = "label55";
            this.label55.Size = new System.Drawing.Size(38, 19);
            this.label55.TabIndex = 183;
            this.label55.Text = "steps";
            // 
            // label54
            // 
            this.label54.AutoSize = true;
            this.label54.ForeColor = System.Drawing.Color.Black;
            this.label54.Location = new System.Drawing.Point(211, 172);
            this.label54.Name = "label54";
            this.label54.Size = new System.Drawing.Size(14, 19);
            this.label54.TabIndex = 182;
            this.label54.Text = "s";
            // 
            // label53
            // 
            this.label53.AutoSize = true;
            this.label53.ForeColor = System.Drawing.Color.Black;
            this.label53.Location = new System.Drawing.Point(211, 145);
            this.label53.Name = "label53";
            this.label53.Size = new System.Drawing.Size(20, 19);
            this.label53.TabIndex = 181;
            this.label53.Text = "%";
            // 
            // label52
            // 
            this.label52.AutoSize = true;
            this.label52.ForeColor = System.Drawing.Color.Black;
            this.label52.Location = new System.Drawing.Point(211, 118);
            this.label52.Name = "label52";
            this.label52.Size = new System.Drawing.Size(20, 19);
            this.label52.TabIndex = 180;
            this.label52.Text = "%";
            // 
            // label48
            // 
            this.label48.AutoSize = true;
            this.label48.ForeColor = System.Drawing.Color.Black;
            this.label48.Location = new System.Drawing.Point(6, 290);
            this.label48.Name = "label48";
            this.label48.Size = new System.Drawing.Size(87, 19);
            this.label48.TabIndex = 168;
            this.label48.Text = "Delete ECG(s)";
            // 
            // label51
            // 
            this.label51.AutoSize = true;
            this.label51.ForeColor = System.Drawing.Color.Black;
            this.label51.Location = new System.Drawing.Point(211, 91);
            this.label51.Name = "label51";
            this.label51.Size = new System.Drawing.Size(20, 19);
            this.label51.TabIndex = 179;
            this.label51.Text = "%";
            // 
            // label50
            // 
            this.label50.AutoSize = true;
            this.label50.ForeColor = System.Drawing.Color.Black;
            this.label50.Location = new System.Drawing.Point(211, 64);
            this.label50.Name = "label50";
            this.label50.Size = new System.Drawing.Size(20, 19);
            this.label50.TabIndex = 178;
            this.label50.Text = "%";
            // 
            // label49
            // 
            this.label49.AutoSize = true;
            this.label49.ForeColor = System.Drawing.Color.Black;
            this.label49.Location = new System.Drawing.Point(211, 37);
            this.label49.Name = "label49";
            this.label49.Size = new System.Drawing.Size(20, 19);
            this.label49.TabIndex = 177;
            this.label49.Text = "%";
            // 
            // tb_ecgPhysMinLvl
            // 
            this.tb_ecgPhysMinLvl.Enabled = false;
            // 
            // 
            // 
            this.tb_ecgPhysMinLvl.CustomButton.Image = null;
            this.tb_ecgPhysMinLvl.CustomButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.tb_ecgPhysMinLvl.CustomButton.Location = new System.Drawing.Point(50, 1);
            this.tb_ecgPhysMinLvl.CustomButton.Name = "";
            this.tb_ecgPhysMinLvl.CustomButton.Size = new System.Drawing.Size(21, 21);
            this.tb_ecgPhysMinLvl.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_ecgPhysMinLvl.CustomButton.TabIndex = 1;
            this.tb_ecgPhysMinLvl.CustomButton.UseSelectable = true;
            this.tb_ecgPhysMinLvl.CustomButton.Visible = false;
            this.tb_ecgPhysMinLvl.ForeColor = System.Drawing.Color.DimGray;
            this.tb_ecgPhysMinLvl.Lines = new string[0];
            this.tb_ecgPhysMinLvl.Location = new System.Drawing.Point(133, 33);
            this.tb_ecgPhysMinLvl.MaxLength = 16;
            this.tb_ecgPhysMinLvl.Name = "tb_ecgPhysMinLvl";
            this.tb_ecgPhysMinLvl.PasswordChar = '\0';
            this.tb_ecgPhysMinLvl.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_ecgPhysMinLvl.SelectedText = "";
            this.tb_ecgPhysMinLvl.SelectionLength = 0;
            this.tb_ecgPhysMinLvl.SelectionStart = 0;
            this.tb_ecgPhysMinLvl.ShortcutsEnabled = true;
            this.tb_ecgPhysMinLvl.Size = new System.Drawing.Size(72, 23);
            this.tb_ecgPhysMinLvl.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_ecgPhysMinLvl.TabIndex = 13;
            this.tb_ecgPhysMinLvl.UseSelectable = true;
            this.tb_ecgPhysMinLvl.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_ecgPhysMinLvl.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.ForeColor = System.Drawing.Color.Black;
            this.label34.Location = new System.Drawing.Point(6, 37);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(97, 19);
            this.label34.TabIndex = 175;
            this.label34.Text = "Phys. Min Level";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.LightGray;
            this.panel4.Location = new System.Drawing.Point(11, 27);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(270, 1);
            this.panel4.TabIndex = 173;
            // 
            // cb_failLvlDisabled
            // 
            this.cb_failLvlDisabled.AutoSize = true;
            this.cb_failLvlDisabled.Location = new System.Drawing.Point(234, 145);
            this.cb_failLvlDisabled.Name = "cb_failLvlDisabled";
            this.cb_failLvlDisabled.Size = new System.Drawing.Size(68, 15);
            this.cb_failLvlDisabled.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_failLvlDisabled.TabIndex = 19;
            this.cb_failLvlDisabled.Text = "Disabled";
            this.cb_failLvlDisabled.UseSelectable = true;
            this.cb_failLvlDisabled.CheckedChanged += new System.EventHandler(this.cb_failLvlDisabled_CheckedChanged);
            this.cb_failLvlDisabled.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // cb_pwrOnDisabled
            // 
            this.cb_pwrOnDisabled.AutoSize = true;
            this.cb_pwrOnDisabled.Location = new System.Drawing.Point(234, 118);
            this.cb_pwrOnDisabled.Name = "cb_pwrOnDisabled";
            this.cb_pwrOnDisabled.Size = new System.Drawing.Size(68, 15);
            this.cb_pwrOnDisabled.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_pwrOnDisabled.TabIndex = 17;
            this.cb_pwrOnDisabled.Text = "Disabled";
            this.cb_pwrOnDisabled.UseSelectable = true;
            this.cb_pwrOnDisabled.CheckedChanged += new System.EventHandler(this.cb_pwrOnDisabled_CheckedChanged);
            this.cb_pwrOnDisabled.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // b_ecgDelete
            // 
            this.b_ecgDelete.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_ecgDelete.ForeColor = System.Drawing.Color.DimGray;
            this.b_ecgDelete.Location = new System.Drawing.Point(133, 286);
            this.b_ecgDelete.Name = "b_ecgDelete";
            this.b_ecgDelete.Size = new System.Drawing.Size(72, 23);
            this.b_ecgDelete.TabIndex = 24;
            this.b_ecgDelete.Text = "Delete ECG";
            this.b_ecgDelete.UseSelectable = true;
            this.b_ecgDelete.Click += new System.EventHandler(this.b_deleteECG_Click);
            // 
            // label44
            // 
            this.label44.AutoSize = true;
            this.label44.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label44.ForeColor = System.Drawing.Color.DimGray;
            this.label44.Location = new System.Drawing.Point(5, 2);
            this.label44.Name = "label44";
            this.label44.Size = new System.Drawing.Size(234, 25);
            this.label44.TabIndex = 165;
            this.label44.Text = "Committable ECG Parameters";
            // 
            // b_ecgScenes
            // 
            this.b_ecgScenes.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_ecgScenes.ForeColor = System.Drawing.Color.DimGray;
            this.b_ecgScenes.Location = new System.Drawing.Point(133, 249);
            this.b_ecgScenes.Name = "b_ecgScenes";
            this.b_ecgScenes.Size = new System.Drawing.Size(72, 23);
            this.b_ecgScenes.TabIndex = 23;
            this.b_ecgScenes.Text = "Scenes";
            this.b_ecgScenes.UseSelectable = true;
            this.b_ecgScenes.Click += new System.EventHandler(this.b_ecgScenes_Click);
            // 
            // label43
            // 
            this.label43.AutoSize = true;
            this.label43.ForeColor = System.Drawing.Color.Black;
            this.label43.Location = new System.Drawing.Point(6, 253);
            this.label43.Name = "label43";
            this.label43.Size = new System.Drawing.Size(132, 19);
            this.label43.TabIndex = 163;
            this.label43.Text = "Scenes Configuration";
            // 
            // b_ecgGroups
            // 
            this.b_ecgGroups.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_ecgGroups.ForeColor = System.Drawing.Color.DimGray;
            this.b_ecgGroups.Location = new System.Drawing.Point(133, 222);
            this.b_ecgGroups.Name = "b_ecgGroups";
            this.b_ecgGroups.Size = new System.Drawing.Size(72, 23);
            this.b_ecgGroups.TabIndex = 22;
            this.b_ecgGroups.Text = "Groups";
            this.b_ecgGroups.UseSelectable = true;
            this.b_ecgGroups.Click += new System.EventHandler(this.b_ecgGroups_Click);
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.ForeColor = System.Drawing.Color.Black;
            this.label27.Location = new System.Drawing.Point(6, 226);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(135, 19);
            this.label27.TabIndex = 145;
            this.label27.Text = "Groups Configuration";
            // 
            // cb_ecgFadeTime
            // 
            this.cb_ecgFadeTime.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_ecgFadeTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_ecgFadeTime.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this.cb_ecgFadeTime.FormattingEnabled = true;
            this.cb_ecgFadeTime.Items.AddRange(new object[] {
            "0: Extended",
            "1: 0.7",
            "2: 1.0",
            "3: 1.4",
            "4: 2.0",
            "5: 2.5",
            "6: 3.6",
            "7: 5.1",
            "8: 7.2",
            "9: 10.2",
            "10: 14.4",
            "11: 20.4",
            "12: 28.8",
            "13: 40.7",
            "14: 57.6",
            "15: 81.5"});
            this.cb_ecgFadeTime.Location = new System.Drawing.Point(133, 168);
            this.cb_ecgFadeTime.Name = "cb_ecgFadeTime";
            this.cb_ecgFadeTime.Size = new System.Drawing.Size(72, 32);
            this.cb_ecgFadeTime.TabIndex = 20;
            this.cb_ecgFadeTime.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // cb_ecgFadeRate
            // 
            this.cb_ecgFadeRate.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_ecgFadeRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_ecgFadeRate.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this.cb_ecgFadeRate.FormattingEnabled = true;
            this.cb_ecgFadeRate.Items.AddRange(new object[] {
            "1: 358",
            "2: 253",
            "3: 179",
            "4: 127",
            "5: 89.4",
            "6: 63.3",
            "7: 44.7",
            "8: 31.6",
            "9: 22.4",
            "10: 15.8",
            "11: 11.2",
            "12: 7.9",
            "13: 5.6",
            "14: 4.0",
            "15: 2.8"});
            this.cb_ecgFadeRate.Location = new System.Drawing.Point(133, 195);
            this.cb_ecgFadeRate.Name = "cb_ecgFadeRate";
            this.cb_ecgFadeRate.Size = new System.Drawing.Size(72, 32);
            this.cb_ecgFadeRate.TabIndex = 21;
            this.cb_ecgFadeRate.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Location = new System.Drawing.Point(6, 199);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(67, 19);
            this.label5.TabIndex = 135;
            this.label5.Text = "Fade Rate";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Location = new System.Drawing.Point(6, 172);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(70, 19);
            this.label6.TabIndex = 137;
            this.label6.Text = "Fade Time";
            // 
            // nb_ecgSysFail
            // 
            this.nb_ecgSysFail.DecimalPlaces = 2;
            this.nb_ecgSysFail.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this.nb_ecgSysFail.Location = new System.Drawing.Point(133, 141);
            this.nb_ecgSysFail.Name = "nb_ecgSysFail";
            this.nb_ecgSysFail.Size = new System.Drawing.Size(72, 31);
            this.nb_ecgSysFail.TabIndex = 18;
            this.nb_ecgSysFail.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_ecgSysFail.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(6, 145);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(106, 19);
            this.label4.TabIndex = 133;
            this.label4.Text = "System Fail Level";
            // 
            // nb_ecgPowerLevel
            // 
            this.nb_ecgPowerLevel.DecimalPlaces = 2;
            this.nb_ecgPowerLevel.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this.nb_ecgPowerLevel.Location = new System.Drawing.Point(133, 114);
            this.nb_ecgPowerLevel.Name = "nb_ecgPowerLevel";
            this.nb_ecgPowerLevel.Size = new System.Drawing.Size(72, 31);
            this.nb_ecgPowerLevel.TabIndex = 16;
            this.nb_ecgPowerLevel.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_ecgPowerLevel.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(6, 118);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 19);
            this.label3.TabIndex = 131;
            this.label3.Text = "Power On Level";
            // 
            // nb_ecgMaxLevel
            // 
            this.nb_ecgMaxLevel.DecimalPlaces = 2;
            this.nb_ecgMaxLevel.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this.nb_ecgMaxLevel.Location = new System.Drawing.Point(133, 87);
            this.nb_ecgMaxLevel.Name = "nb_ecgMaxLevel";
            this.nb_ecgMaxLevel.Size = new System.Drawing.Size(72, 31);
            this.nb_ecgMaxLevel.TabIndex = 15;
            this.nb_ecgMaxLevel.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_ecgMaxLevel.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(6, 91);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(67, 19);
            this.label2.TabIndex = 129;
            this.label2.Text = "Max Level";
            // 
            // nb_ecgMinLevel
            // 
            this.nb_ecgMinLevel.DecimalPlaces = 2;
            this.nb_ecgMinLevel.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this.nb_ecgMinLevel.Location = new System.Drawing.Point(133, 60);
            this.nb_ecgMinLevel.Name = "nb_ecgMinLevel";
            this.nb_ecgMinLevel.Size = new System.Drawing.Size(72, 31);
            this.nb_ecgMinLevel.TabIndex = 14;
            this.nb_ecgMinLevel.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_ecgMinLevel.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(6, 64);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 19);
            this.label1.TabIndex = 127;
            this.label1.Text = "Min Level";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.LightGray;
            this.panel3.Location = new System.Drawing.Point(15, 25);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(589, 1);
            this.panel3.TabIndex = 172;
            // 
            // p_emergLights
            // 
            this.p_emergLights.BorderColor = System.Drawing.Color.Transparent;
            this.p_emergLights.Controls.Add(this.label63);
            this.p_emergLights.Controls.Add(this.label62);
            this.p_emergLights.Controls.Add(this.label61);
            this.p_emergLights.Controls.Add(this.label58);
            this.p_emergLights.Controls.Add(this.label57);
            this.p_emergLights.Controls.Add(this.label45);
            this.p_emergLights.Controls.Add(this.label40);
            this.p_emergLights.Controls.Add(this.tb_ecgMaxEmgLvl);
            this.p_emergLights.Controls.Add(this.tb_ecgMinEmgLvl);
            this.p_emergLights.Controls.Add(this.panel7);
            this.p_emergLights.Controls.Add(this.p_emgTest);
            this.p_emergLights.Controls.Add(this.rb_emgLevelNo);
            this.p_emergLights.Controls.Add(this.rb_emgLevelYes);
            this.p_emergLights.Controls.Add(this.label30);
            this.p_emergLights.Controls.Add(this.label24);
            this.p_emergLights.Controls.Add(this.nb_ecgEmergLevel);
            this.p_emergLights.Controls.Add(this.nb_ecgTestExecutionTout);
            this.p_emergLights.Controls.Add(this.label19);
            this.p_emergLights.Controls.Add(this.label17);
            this.p_emergLights.Controls.Add(this.nb_ecgProlongTime);
            this.p_emergLights.Controls.Add(this.label10);
            this.p_emergLights.Location = new System.Drawing.Point(320, 229);
            this.p_emergLights.Name = "p_emergLights";
            this.p_emergLights.Size = new System.Drawing.Size(311, 304);
            this.p_emergLights.TabIndex = 26;
            this.p_emergLights.Visible = false;
            // 
            // label63
            // 
            this.label63.AutoSize = true;
            this.label63.ForeColor = System.Drawing.Color.Black;
            this.label63.Location = new System.Drawing.Point(226, 251);
            this.label63.Name = "label63";
            this.label63.Size = new System.Drawing.Size(20, 19);
            this.label63.TabIndex = 189;
            this.label63.Text = "%";
            // 
            // label62
            // 
            this.label62.AutoSize = true;
            this.label62.ForeColor = System.Drawing.Color.Black;
            this.label62.Location = new System.Drawing.Point(226, 224);
            this.label62.Name = "label62";
            this.label62.Size = new System.Drawing.Size(20, 19);
            this.label62.TabIndex = 188;
            this.label62.Text = "%";
            // 
            // label61
            // 
            this.label61.AutoSize = true;
            this.label61.ForeColor = System.Drawing.Color.Black;
            this.label61.Location = new System.Drawing.Point(226, 197);
            this.label61.Name = "label61";
            this.label61.Size = new System.Drawing.Size(20, 19);
            this.label61.TabIndex = 187;
            this.label61.Text = "%";
            // 
            // label58
            // 
            this.label58.AutoSize = true;
            this.label58.ForeColor = System.Drawing.Color.Black;
            this.label58.Location = new System.Drawing.Point(226, 61);
            this.label58.Name = "label58";
            this.label58.Size = new System.Drawing.Size(17, 19);
            this.label58.TabIndex = 186;
            this.label58.Text = "d";
            // 
            // label57
            // 
            this.label57.AutoSize = true;
            this.label57.ForeColor = System.Drawing.Color.Black;
            this.label57.Location = new System.Drawing.Point(226, 32);
            this.label57.Name = "label57";
            this.label57.Size = new System.Drawing.Size(31, 19);
            this.label57.TabIndex = 185;
            this.label57.Text = "min";
            // 
            // label45
            // 
            this.label45.AutoSize = true;
            this.label45.ForeColor = System.Drawing.Color.Black;
            this.label45.Location = new System.Drawing.Point(0, 224);
            this.label45.Name = "label45";
            this.label45.Size = new System.Drawing.Size(136, 19);
            this.label45.TabIndex = 180;
            this.label45.Text = "Emergency Max Level";
            // 
            // label40
            // 
            this.label40.AutoSize = true;
            this.label40.ForeColor = System.Drawing.Color.Black;
            this.label40.Location = new System.Drawing.Point(0, 197);
            this.label40.Name = "label40";
            this.label40.Size = new System.Drawing.Size(133, 19);
            this.label40.TabIndex = 179;
            this.label40.Text = "Emergency Min Level";
            // 
            // tb_ecgMaxEmgLvl
            // 
            this.tb_ecgMaxEmgLvl.Enabled = false;
            // 
            // 
            // 
            this.tb_ecgMaxEmgLvl.CustomButton.Image = null;
            this.tb_ecgMaxEmgLvl.CustomButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.tb_ecgMaxEmgLvl.CustomButton.Location = new System.Drawing.Point(50, 1);
            this.tb_ecgMaxEmgLvl.CustomButton.Name = "";
            this.tb_ecgMaxEmgLvl.CustomButton.Size = new System.Drawing.Size(21, 21);
            this.tb_ecgMaxEmgLvl.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_ecgMaxEmgLvl.CustomButton.TabIndex = 1;
            this.tb_ecgMaxEmgLvl.CustomButton.UseSelectable = true;
            this.tb_ecgMaxEmgLvl.CustomButton.Visible = false;
            this.tb_ecgMaxEmgLvl.ForeColor = System.Drawing.Color.DimGray;
            this.tb_ecgMaxEmgLvl.Lines = new string[0];
            this.tb_ecgMaxEmgLvl.Location = new System.Drawing.Point(148, 220);
            this.tb_ecgMaxEmgLvl.MaxLength = 16;
            this.tb_ecgMaxEmgLvl.Name = "tb_ecgMaxEmgLvl";
            this.tb_ecgMaxEmgLvl.PasswordChar = '\0';
            this.tb_ecgMaxEmgLvl.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_ecgMaxEmgLvl.SelectedText = "";
            this.tb_ecgMaxEmgLvl.SelectionLength = 0;
            this.tb_ecgMaxEmgLvl.SelectionStart = 0;
            this.tb_ecgMaxEmgLvl.ShortcutsEnabled = true;
            this.tb_ecgMaxEmgLvl.Size = new System.Drawing.Size(72, 23);
            this.tb_ecgMaxEmgLvl.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_ecgMaxEmgLvl.TabIndex = 178;
            this.tb_ecgMaxEmgLvl.UseSelectable = true;
            this.tb_ecgMaxEmgLvl.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_ecgMaxEmgLvl.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // tb_ecgMinEmgLvl
            // 
            this.tb_ecgMinEmgLvl.Enabled = false;
            // 
            // 
            // 
            this.tb_ecgMinEmgLvl.CustomButton.Image = null;
            this.tb_ecgMinEmgLvl.CustomButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.tb_ecgMinEmgLvl.CustomButton.Location = new System.Drawing.Point(50, 1);
            this.tb_ecgMinEmgLvl.CustomButton.Name = "";
            this.tb_ecgMinEmgLvl.CustomButton.Size = new System.Drawing.Size(21, 21);
            this.tb_ecgMinEmgLvl.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_ecgMinEmgLvl.CustomButton.TabIndex = 1;
            this.tb_ecgMinEmgLvl.CustomButton.UseSelectable = true;
            this.tb_ecgMinEmgLvl.CustomButton.Visible = false;
            this.tb_ecgMinEmgLvl.ForeColor = System.Drawing.Color.DimGray;
            this.tb_ecgMinEmgLvl.Lines = new string[0];
            this.tb_ecgMinEmgLvl.Location = new System.Drawing.Point(148, 193);
            this.tb_ecgMinEmgLvl.MaxLength = 16;
            this.tb_ecgMinEmgLvl.Name = "tb_ecgMinEmgLvl";
            this.tb_ecgMinEmgLvl.PasswordChar = '\0';
            this.tb_ecgMinEmgLvl.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_ecgMinEmgLvl.SelectedText = "";
            this.tb_ecgMinEmgLvl.SelectionLength = 0;
            this.tb_ecgMinEmgLvl.SelectionStart = 0;
            this.tb_ecgMinEmgLvl.ShortcutsEnabled = true;
            this.tb_ecgMinEmgLvl.Size = new System.Drawing.Size(72, 23);
            this.tb_ecgMinEmgLvl.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_ecgMinEmgLvl.TabIndex = 177;
            this.tb_ecgMinEmgLvl.UseSelectable = true;
            this.tb_ecgMinEmgLvl.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_ecgMinEmgLvl.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.LightGray;
            this.panel7.Location = new System.Drawing.Point(4, 25);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(280, 1);
            this.panel7.TabIndex = 175;
            // 
            // p_emgTest
            // 
            this.p_emgTest.Controls.Add(this.label60);
            this.p_emgTest.Controls.Add(this.label59);
            this.p_emgTest.Controls.Add(this.rb_ecgAutoTestDisabled);
            this.p_emgTest.Controls.Add(this.rb_ecgAutoTestEnabled);
            this.p_emgTest.Controls.Add(this.label18);
            this.p_emgTest.Controls.Add(this.nb_ecgFunctionTest);
            this.p_emgTest.Controls.Add(this.label13);
            this.p_emgTest.Controls.Add(this.nb_ecgDurationTest);
            this.p_emgTest.Controls.Add(this.label12);
            this.p_emgTest.Location = new System.Drawing.Point(0, 89);
            this.p_emgTest.Name = "p_emgTest";
            this.p_emgTest.Size = new System.Drawing.Size(265, 82);
            this.p_emgTest.TabIndex = 156;
            // 
            // label60
            // 
            this.label60.AutoSize = true;
            this.label60.ForeColor = System.Drawing.Color.Black;
            this.label60.Location = new System.Drawing.Point(226, 58);
            this.label60.Name = "label60";
            this.label60.Size = new System.Drawing.Size(17, 19);
            this.label60.TabIndex = 188;
            this.label60.Text = "d";
            // 
            // label59
            // 
            this.label59.AutoSize = true;
            this.label59.ForeColor = System.Drawing.Color.Black;
            this.label59.Location = new System.Drawing.Point(226, 29);
            this.label59.Name = "label59";
            this.label59.Size = new System.Drawing.Size(38, 19);
            this.label59.TabIndex = 187;
            this.label59.Text = "week";
            // 
            // rb_ecgAutoTestDisabled
            // 
            this.rb_ecgAutoTestDisabled.AutoSize = true;
            this.rb_ecgAutoTestDisabled.ForeColor = System.Drawing.Color.Black;
            this.rb_ecgAutoTestDisabled.Location = new System.Drawing.Point(195, 0);
            this.rb_ecgAutoTestDisabled.Name = "rb_ecgAutoTestDisabled";
            this.rb_ecgAutoTestDisabled.Size = new System.Drawing.Size(39, 15);
            this.rb_ecgAutoTestDisabled.TabIndex = 143;
            this.rb_ecgAutoTestDisabled.Text = "No";
            this.rb_ecgAutoTestDisabled.UseSelectable = true;
            this.rb_ecgAutoTestDisabled.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // rb_ecgAutoTestEnabled
            // 
            this.rb_ecgAutoTestEnabled.AutoSize = true;
            this.rb_ecgAutoTestEnabled.ForeColor = System.Drawing.Color.Black;
            this.rb_ecgAutoTestEnabled.Location = new System.Drawing.Point(148, 0);
            this.rb_ecgAutoTestEnabled.Name = "rb_ecgAutoTestEnabled";
            this.rb_ecgAutoTestEnabled.Size = new System.Drawing.Size(40, 15);
            this.rb_ecgAutoTestEnabled.TabIndex = 142;
            this.rb_ecgAutoTestEnabled.Text = "Yes";
            this.rb_ecgAutoTestEnabled.UseSelectable = true;
            this.rb_ecgAutoTestEnabled.CheckedChanged += new System.EventHandler(this.rb_ecgAutoTestEnabled_CheckedChanged);
            this.rb_ecgAutoTestEnabled.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.ForeColor = System.Drawing.Color.Black;
            this.label18.Location = new System.Drawing.Point(0, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(119, 19);
            this.label18.TabIndex = 149;
            this.label18.Text = "Auto Test Available";
            // 
            // nb_ecgFunctionTest
            // 
            this.nb_ecgFunctionTest.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this.nb_ecgFunctionTest.Location = new System.Drawing.Point(148, 50);
            this.nb_ecgFunctionTest.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nb_ecgFunctionTest.Name = "nb_ecgFunctionTest";
            this.nb_ecgFunctionTest.Size = new System.Drawing.Size(72, 31);
            this.nb_ecgFunctionTest.TabIndex = 144;
            this.nb_ecgFunctionTest.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_ecgFunctionTest.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Location = new System.Drawing.Point(0, 54);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(130, 19);
            this.label13.TabIndex = 145;
            this.label13.Text = "Function Test Interval";
            // 
            // nb_ecgDurationTest
            // 
            this.nb_ecgDurationTest.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this.nb_ecgDurationTest.Location = new System.Drawing.Point(148, 23);
            this.nb_ecgDurationTest.Maximum = new decimal(new int[] {
            97,
            0,
            0,
            0});
            this.nb_ecgDurationTest.Name = "nb_ecgDurationTest";
            this.nb_ecgDurationTest.Size = new System.Drawing.Size(72, 31);
            this.nb_ecgDurationTest.TabIndex = 142;
            this.nb_ecgDurationTest.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_ecgDurationTest.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Location = new System.Drawing.Point(0, 27);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(131, 19);
            this.label12.TabIndex = 143;
            this.label12.Text = "Duration Test Interval";
            // 
            // rb_emgLevelNo
            // 
            this.rb_emgLevelNo.AutoSize = true;
            this.rb_emgLevelNo.ForeColor = System.Drawing.Color.Black;
            this.rb_emgLevelNo.Location = new System.Drawing.Point(195, 170);
            this.rb_emgLevelNo.Name = "rb_emgLevelNo";
            this.rb_emgLevelNo.Size = new System.Drawing.Size(39, 15);
            this.rb_emgLevelNo.TabIndex = 154;
            this.rb_emgLevelNo.Text = "No";
            this.rb_emgLevelNo.UseSelectable = true;
            // 
            // rb_emgLevelYes
            // 
            this.rb_emgLevelYes.AutoSize = true;
            this.rb_emgLevelYes.ForeColor = System.Drawing.Color.Black;
            this.rb_emgLevelYes.Location = new System.Drawing.Point(148, 170);
            this.rb_emgLevelYes.Name = "rb_emgLevelYes";
            this.rb_emgLevelYes.Size = new System.Drawing.Size(40, 15);
            this.rb_emgLevelYes.TabIndex = 153;
            this.rb_emgLevelYes.Text = "Yes";
            this.rb_emgLevelYes.UseSelectable = true;
            this.rb_emgLevelYes.CheckedChanged += new System.EventHandler(this.rb_emgLevelYes_CheckedChanged);
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.ForeColor = System.Drawing.Color.Black;
            this.label30.Location = new System.Drawing.Point(0, 170);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(126, 19);
            this.label30.TabIndex = 155;
            this.label30.Text = "Emg Level Available";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label24.ForeColor = System.Drawing.Color.DimGray;
            this.label24.Location = new System.Drawing.Point(0, 0);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(143, 25);
            this.label24.TabIndex = 152;
            this.label24.Text = "Emergency Lamp";
            // 
            // nb_ecgEmergLevel
            // 
            this.nb_ecgEmergLevel.DecimalPlaces = 2;
            this.nb_ecgEmergLevel.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this.nb_ecgEmergLevel.Location = new System.Drawing.Point(148, 247);
            this.nb_ecgEmergLevel.Name = "nb_ecgEmergLevel";
            this.nb_ecgEmergLevel.Size = new System.Drawing.Size(72, 31);
            this.nb_ecgEmergLevel.TabIndex = 150;
            this.nb_ecgEmergLevel.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_ecgEmergLevel.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // nb_ecgTestExecutionTout
            // 
            this.nb_ecgTestExecutionTout.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this.nb_ecgTestExecutionTout.Location = new System.Drawing.Point(148, 59);
            this.nb_ecgTestExecutionTout.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nb_ecgTestExecutionTout.Name = "nb_ecgTestExecutionTout";
            this.nb_ecgTestExecutionTout.Size = new System.Drawing.Size(72, 31);
            this.nb_ecgTestExecutionTout.TabIndex = 44;
            this.nb_ecgTestExecutionTout.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_ecgTestExecutionTout.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.ForeColor = System.Drawing.Color.Black;
            this.label19.Location = new System.Drawing.Point(0, 251);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(107, 19);
            this.label19.TabIndex = 151;
            this.label19.Text = "Emergency Level";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.ForeColor = System.Drawing.Color.Black;
            this.label17.Location = new System.Drawing.Point(0, 62);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(141, 19);
            this.label17.TabIndex = 147;
            this.label17.Text = "Test Execution Timeout";
            // 
            // nb_ecgProlongTime
            // 
            this.nb_ecgProlongTime.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this.nb_ecgProlongTime.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.nb_ecgProlongTime.Location = new System.Drawing.Point(148, 30);
            this.nb_ecgProlongTime.Maximum = new decimal(new int[] {
            1275,
            0,
            0,
            65536});
            this.nb_ecgProlongTime.Name = "nb_ecgProlongTime";
            this.nb_ecgProlongTime.Size = new System.Drawing.Size(72, 31);
            this.nb_ecgProlongTime.TabIndex = 43;
            this.nb_ecgProlongTime.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_ecgProlongTime.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Location = new System.Drawing.Point(0, 35);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(89, 19);
            this.label10.TabIndex = 137;
            this.label10.Text = "Prolong Time";
            // 
            // l_shrtAddress
            // 
            this.l_shrtAddress.AutoSize = true;
            this.l_shrtAddress.ForeColor = System.Drawing.Color.Black;
            this.l_shrtAddress.Location = new System.Drawing.Point(138, 63);
            this.l_shrtAddress.Name = "l_shrtAddress";
            this.l_shrtAddress.Size = new System.Drawing.Size(15, 19);
            this.l_shrtAddress.TabIndex = 166;
            this.l_shrtAddress.Text = "-";
            // 
            // p_fluorescent
            // 
            this.p_fluorescent.BorderColor = System.Drawing.Color.Transparent;
            this.p_fluorescent.Controls.Add(this.panel8);
            this.p_fluorescent.Controls.Add(this.label25);
            this.p_fluorescent.Controls.Add(this.rb_autoBurnInOFF);
            this.p_fluorescent.Controls.Add(this.rb_autoBurnInON);
            this.p_fluorescent.Controls.Add(this.label8);
            this.p_fluorescent.Controls.Add(this.nb_ecgBurnTime);
            this.p_fluorescent.Controls.Add(this.label7);
            this.p_fluorescent.Location = new System.Drawing.Point(649, 243);
            this.p_fluorescent.Name = "p_fluorescent";
            this.p_fluorescent.Size = new System.Drawing.Size(238, 82);
            this.p_fluorescent.TabIndex = 27;
            this.p_fluorescent.Visible = false;
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.LightGray;
            this.panel8.Location = new System.Drawing.Point(4, 25);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(280, 1);
            this.panel8.TabIndex = 176;
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label25.ForeColor = System.Drawing.Color.DimGray;
            this.label25.Location = new System.Drawing.Point(0, 0);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(98, 25);
            this.label25.TabIndex = 142;
            this.label25.Text = "Fluorescent";
            // 
            // rb_autoBurnInOFF
            // 
            this.rb_autoBurnInOFF.AutoSize = true;
            this.rb_autoBurnInOFF.ForeColor = System.Drawing.Color.Black;
            this.rb_autoBurnInOFF.Location = new System.Drawing.Point(193, 61);
            this.rb_autoBurnInOFF.Name = "rb_autoBurnInOFF";
            this.rb_autoBurnInOFF.Size = new System.Drawing.Size(40, 15);
            this.rb_autoBurnInOFF.TabIndex = 141;
            this.rb_autoBurnInOFF.Text = "Off";
            this.rb_autoBurnInOFF.UseSelectable = true;
            this.rb_autoBurnInOFF.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // rb_autoBurnInON
            // 
            this.rb_autoBurnInON.AutoSize = true;
            this.rb_autoBurnInON.ForeColor = System.Drawing.Color.Black;
            this.rb_autoBurnInON.Location = new System.Drawing.Point(148, 61);
            this.rb_autoBurnInON.Name = "rb_autoBurnInON";
            this.rb_autoBurnInON.Size = new System.Drawing.Size(39, 15);
            this.rb_autoBurnInON.TabIndex = 140;
            this.rb_autoBurnInON.Text = "On";
            this.rb_autoBurnInON.UseSelectable = true;
            this.rb_autoBurnInON.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Location = new System.Drawing.Point(0, 61);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(116, 19);
            this.label8.TabIndex = 139;
            this.label8.Text = "Auto Burn-in-time";
            // 
            // nb_ecgBurnTime
            // 
            this.nb_ecgBurnTime.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this.nb_ecgBurnTime.Location = new System.Drawing.Point(148, 32);
            this.nb_ecgBurnTime.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nb_ecgBurnTime.Name = "nb_ecgBurnTime";
            this.nb_ecgBurnTime.Size = new System.Drawing.Size(72, 31);
            this.nb_ecgBurnTime.TabIndex = 136;
            this.nb_ecgBurnTime.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_ecgBurnTime.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Location = new System.Drawing.Point(0, 34);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(84, 19);
            this.label7.TabIndex = 137;
            this.label7.Text = "Burn-in-time";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label26.ForeColor = System.Drawing.Color.DimGray;
            this.label26.Location = new System.Drawing.Point(11, 2);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(208, 25);
            this.label26.TabIndex = 142;
            this.label26.Text = "Common ECG Parameters";
            // 
            // p_ledModules
            // 
            this.p_ledModules.BorderColor = System.Drawing.Color.Transparent;
            this.p_ledModules.Controls.Add(this.label56);
            this.p_ledModules.Controls.Add(this.tb_ecgMinFastFadeTime);
            this.p_ledModules.Controls.Add(this.label46);
            this.p_ledModules.Controls.Add(this.panel6);
            this.p_ledModules.Controls.Add(this.cb_ecgDimmingCurve);
            this.p_ledModules.Controls.Add(this.label23);
            this.p_ledModules.Controls.Add(this.nb_ecgFastFadeTRange);
            this.p_ledModules.Controls.Add(this.label9);
            this.p_ledModules.Controls.Add(this.label20);
            this.p_ledModules.Location = new System.Drawing.Point(320, 95);
            this.p_ledModules.Name = "p_ledModules";
            this.p_ledModules.Size = new System.Drawing.Size(374, 125);
            this.p_ledModules.TabIndex = 25;
            this.p_ledModules.Visible = false;
            // 
            // label56
            // 
            this.label56.AutoSize = true;
            this.label56.ForeColor = System.Drawing.Color.Black;
            this.label56.Location = new System.Drawing.Point(226, 89);
            this.label56.Name = "label56";
            this.label56.Size = new System.Drawing.Size(26, 19);
            this.label56.TabIndex = 184;
            this.label56.Text = "ms";
            // 
            // tb_ecgMinFastFadeTime
            // 
            this.tb_ecgMinFastFadeTime.Enabled = false;
            // 
            // 
            // 
            this.tb_ecgMinFastFadeTime.CustomButton.Image = null;
            this.tb_ecgMinFastFadeTime.CustomButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.tb_ecgMinFastFadeTime.CustomButton.Location = new System.Drawing.Point(50, 1);
            this.tb_ecgMinFastFadeTime.CustomButton.Name = "";
            this.tb_ecgMinFastFadeTime.CustomButton.Size = new System.Drawing.Size(21, 21);
            this.tb_ecgMinFastFadeTime.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_ecgMinFastFadeTime.CustomButton.TabIndex = 1;
            this.tb_ecgMinFastFadeTime.CustomButton.UseSelectable = true;
            this.tb_ecgMinFastFadeTime.CustomButton.Visible = false;
            this.tb_ecgMinFastFadeTime.ForeColor = System.Drawing.Color.DimGray;
            this.tb_ecgMinFastFadeTime.Lines = new string[0];
            this.tb_ecgMinFastFadeTime.Location = new System.Drawing.Point(148, 85);
            this.tb_ecgMinFastFadeTime.MaxLength = 16;
            this.tb_ecgMinFastFadeTime.Name = "tb_ecgMinFastFadeTime";
            this.tb_ecgMinFastFadeTime.PasswordChar = '\0';
            this.tb_ecgMinFastFadeTime.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_ecgMinFastFadeTime.SelectedText = "";
            this.tb_ecgMinFastFadeTime.SelectionLength = 0;
            this.tb_ecgMinFastFadeTime.SelectionStart = 0;
            this.tb_ecgMinFastFadeTime.ShortcutsEnabled = true;
            this.tb_ecgMinFastFadeTime.Size = new System.Drawing.Size(72, 23);
            this.tb_ecgMinFastFadeTime.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_ecgMinFastFadeTime.TabIndex = 42;
            this.tb_ecgMinFastFadeTime.UseSelectable = true;
            this.tb_ecgMinFastFadeTime.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_ecgMinFastFadeTime.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // label46
            // 
            this.label46.AutoSize = true;
            this.label46.ForeColor = System.Drawing.Color.Black;
            this.label46.Location = new System.Drawing.Point(0, 89);
            this.label46.Name = "label46";
            this.label46.Size = new System.Drawing.Size(122, 19);
            this.label46.TabIndex = 177;
            this.label46.Text = "Min Fast Fade Time";
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.LightGray;
            this.panel6.Location = new System.Drawing.Point(4, 25);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(280, 1);
            this.panel6.TabIndex = 174;
            // 
            // cb_ecgDimmingCurve
            // 
            this.cb_ecgDimmingCurve.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_ecgDimmingCurve.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_ecgDimmingCurve.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this.cb_ecgDimmingCurve.FormattingEnabled = true;
            this.cb_ecgDimmingCurve.Items.AddRange(new object[] {
            "Logarithmic",
            "Linear"});
            this.cb_ecgDimmingCurve.Location = new System.Drawing.Point(148, 32);
            this.cb_ecgDimmingCurve.Name = "cb_ecgDimmingCurve";
            this.cb_ecgDimmingCurve.Size = new System.Drawing.Size(136, 32);
            this.cb_ecgDimmingCurve.TabIndex = 40;
            this.cb_ecgDimmingCurve.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label23.ForeColor = System.Drawing.Color.DimGray;
            this.label23.Location = new System.Drawing.Point(0, 0);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(111, 25);
            this.label23.TabIndex = 141;
            this.label23.Text = "LED Modules";
            // 
            // nb_ecgFastFadeTRange
            // 
            this.nb_ecgFastFadeTRange.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this.nb_ecgFastFadeTRange.Location = new System.Drawing.Point(148, 58);
            this.nb_ecgFastFadeTRange.Maximum = new decimal(new int[] {
            27,
            0,
            0,
            0});
            this.nb_ecgFastFadeTRange.Name = "nb_ecgFastFadeTRange";
            this.nb_ecgFastFadeTRange.Size = new System.Drawing.Size(72, 31);
            this.nb_ecgFastFadeTRange.TabIndex = 41;
            this.nb_ecgFastFadeTRange.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_ecgFastFadeTRange.Validated += new System.EventHandler(this.EcgControlValidated);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Location = new System.Drawing.Point(0, 62);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(137, 19);
            this.label9.TabIndex = 139;
            this.label9.Text = "Fast Fade Time Range";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.ForeColor = System.Drawing.Color.Black;
            this.label20.Location = new System.Drawing.Point(0, 35);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(102, 19);
            this.label20.TabIndex = 137;
            this.label20.Text = "Dimming Curve";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.ForeColor = System.Drawing.Color.Black;
            this.label14.Location = new System.Drawing.Point(320, 36);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(78, 19);
            this.label14.TabIndex = 139;
            this.label14.Text = "Device Type";
            // 
            // cb_ecgType
            // 
            this.cb_ecgType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_ecgType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_ecgType.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this.cb_ecgType.FormattingEnabled = true;
            this.cb_ecgType.Items.AddRange(new object[] {
            "0: Fluorescent Light",
            "1: Emergency Lights",
            "6: LED Modules",
            "Other"});
            this.cb_ecgType.Location = new System.Drawing.Point(468, 32);
            this.cb_ecgType.Name = "cb_ecgType";
            this.cb_ecgType.Size = new System.Drawing.Size(136, 32);
            this.cb_ecgType.TabIndex = 12;
            this.cb_ecgType.SelectedIndexChanged += new System.EventHandler(this.cb_ecgType_SelectedIndexChanged);
            this.cb_ecgType.Validated += new System.EventHandler(this.cb_ecgType_Validated);
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.ForeColor = System.Drawing.Color.Black;
            this.label21.Location = new System.Drawing.Point(14, 63);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(92, 19);
            this.label21.TabIndex = 124;
            this.label21.Text = "Short Address";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.ForeColor = System.Drawing.Color.Black;
            this.label15.Location = new System.Drawing.Point(14, 36);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(73, 19);
            this.label15.TabIndex = 93;
            this.label15.Text = "ECG Name";
            // 
            // tb_ecgName
            // 
            // 
            // 
            // 
            this.tb_ecgName.CustomButton.Image = null;
            this.tb_ecgName.CustomButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.tb_ecgName.CustomButton.Location = new System.Drawing.Point(90, 1);
            this.tb_ecgName.CustomButton.Name = "";
            this.tb_ecgName.CustomButton.Size = new System.Drawing.Size(21, 21);
            this.tb_ecgName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_ecgName.CustomButton.TabIndex = 1;
            this.tb_ecgName.CustomButton.UseSelectable = true;
            this.tb_ecgName.CustomButton.Visible = false;
            this.tb_ecgName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_ecgName.Lines = new string[0];
            this.tb_ecgName.Location = new System.Drawing.Point(141, 32);
            this.tb_ecgName.MaxLength = 16;
            this.tb_ecgName.Name = "tb_ecgName";
            this.tb_ecgName.PasswordChar = '\0';
            this.tb_ecgName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_ecgName.SelectedText = "";
            this.tb_ecgName.SelectionLength = 0;
            this.tb_ecgName.SelectionStart = 0;
            this.tb_ecgName.ShortcutsEnabled = true;
            this.tb_ecgName.Size = new System.Drawing.Size(112, 23);
            this.tb_ecgName.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_ecgName.TabIndex = 11;
            this.tb_ecgName.UseSelectable = true;
            this.tb_ecgName.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_ecgName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_ecgName.Validating += new System.ComponentModel.CancelEventHandler(this.tb_ecgName_Validating);
            this.tb_ecgName.Validated += new System.EventHandler(this.tb_ecgName_Validated);
            // 
            // tv_devices
            // 
            this.tv_devices.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tv_devices.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            this.tv_devices.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this.tv_devices.ImageIndex = 1;
            this.tv_devices.ItemHeight = 22;
            this.tv_devices.Location = new System.Drawing.Point(20, 131);
            this.tv_devices.Name = "tv_devices";
            treeNode1.Name = "Nodo2";
            treeNode1.Text = "Nodo2";
            treeNode2.Checked = true;
            treeNode2.Name = "Nodo0";
            treeNode2.Text = "DALI Channel A";
            treeNode3.Name = "Nodo0";
            treeNode3.Text = "DALI Channel B";
            this.tv_devices.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode2,
            treeNode3});
            this.tv_devices.SelectedImageIndex = 1;
            this.tv_devices.SelectedNodes = ((System.Collections.Generic.List<System.Windows.Forms.TreeNode>)(resources.GetObject("tv_devices.SelectedNodes")));
            this.tv_devices.Size = new System.Drawing.Size(193, 473);
            this.tv_devices.TabIndex = 10;
            this.tv_devices.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tv_devices_AfterCheck);
            this.tv_devices.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tv_devices_BeforeExpand);
            this.tv_devices.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.tv_devices_DrawNode);
            this.tv_devices.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tv_devices_BeforeSelect);
            this.tv_devices.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_devices_AfterSelect);
            this.tv_devices.Validating += new System.ComponentModel.CancelEventHandler(this.tv_devices_Validating);
            // 
            // p_devicesEmpty
            // 
            this.p_devicesEmpty.BorderColor = System.Drawing.Color.Transparent;
            this.p_devicesEmpty.Controls.Add(this.label22);
            this.p_devicesEmpty.Location = new System.Drawing.Point(219, 131);
            this.p_devicesEmpty.Name = "p_devicesEmpty";
            this.p_devicesEmpty.Size = new System.Drawing.Size(253, 105);
            this.p_devicesEmpty.TabIndex = 143;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.ForeColor = System.Drawing.Color.DarkGray;
            this.label22.Location = new System.Drawing.Point(3, 5);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(172, 133);
            this.label22.TabIndex = 116;
            this.label22.Text = "(No ECG created)\r\n\r\n- Click on Add for adding\r\n a ECG manually\r\n- Click on SCAN to ex" +
    "plore \r\nthe Dali Network\r\n";
            // 
            // p_ecgSummary
            // 
            this.p_ecgSummary.BorderColor = System.Drawing.Color.Transparent;
            this.p_ecgSummary.Controls.Add(this.label29);
            this.p_ecgSummary.Location = new System.Drawing.Point(633, 131);
            this.p_ecgSummary.Name = "p_ecgSummary";
            this.p_ecgSummary.Size = new System.Drawing.Size(132, 228);
            this.p_ecgSummary.TabIndex = 145;
            this.p_ecgSummary.Visible = false;
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.ForeColor = System.Drawing.Color.DimGray;
            this.label29.Location = new System.Drawing.Point(11, 2);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(94, 19);
            this.label29.TabIndex = 142;
            this.label29.Text = "ECG Summary";
            // 
            // frmExternalDali
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(991, 1177);
            this.Controls.Add(this.l_dalicomissioning);
            this.Controls.Add(this.p_port);
            this.Controls.Add(this.panel9);
            this.Controls.Add(this.p_device);
            this.Controls.Add(this.label33);
            this.Controls.Add(this.label31);
            this.Controls.Add(this.p_group);
            this.Controls.Add(this.b_scanDALI);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.tv_devices);
            this.Controls.Add(this.p_devicesEmpty);
            this.Controls.Add(this.p_ecgSummary);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmExternalDali";
            this.Text = "frmExternalDALI";
            this.Load += new System.EventHandler(this.frmExternalDALI_Load);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.frmExternalDALI_MouseClick);
            this.p_group.ResumeLayout(false);
            this.p_group.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_groupContained)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_groupNonContained)).EndInit();
            this.p_port.ResumeLayout(false);
            this.p_port.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.p_failSafeOperation.ResumeLayout(false);
            this.p_failSafeOperation.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_failsafeLevel)).EndInit();
            this.p_binaryInputs.ResumeLayout(false);
            this.p_binaryInputs.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgToAdd)).EndInit();
            this.p_device.ResumeLayout(false);
            this.p_device.PerformLayout();
            this.p_devParams.ResumeLayout(false);
            this.p_devParams.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgSysFail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgPowerLevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgMaxLevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgMinLevel)).EndInit();
            this.p_emergLights.ResumeLayout(false);
            this.p_emergLights.PerformLayout();
            this.p_emgTest.ResumeLayout(false);
            this.p_emgTest.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgFunctionTest)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgDurationTest)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgEmergLevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgTestExecutionTout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgProlongTime)).EndInit();
            this.p_fluorescent.ResumeLayout(false);
            this.p_fluorescent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgBurnTime)).EndInit();
            this.p_ledModules.ResumeLayout(false);
            this.p_ledModules.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ecgFastFadeTRange)).EndInit();
            this.p_devicesEmpty.ResumeLayout(false);
            this.p_devicesEmpty.PerformLayout();
            this.p_ecgSummary.ResumeLayout(false);
            this.p_ecgSummary.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
