namespace QuameTix
{
	partial class Signals_Tab_Utils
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

		#region Component Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Signals_Tab_Utils));
			this.b_autoEnumBacInstance = new MetroFramework.Controls.MetroButton();
			this.cb_autoBacName = new MetroFramework.Controls.MetroCheckBox();
			this.tt_signals = new MetroFramework.Components.MetroToolTip();
			this.b_enum = new MetroFramework.Controls.MetroButton();
			this.b_knxEnum = new MetroFramework.Controls.MetroButton();
			this.cb_autoASCIIString = new MetroFramework.Controls.MetroCheckBox();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.l_prtInputBlob = new MetroFramework.Controls.MetroLabel();
			this.l_prtOutputBlob = new MetroFramework.Controls.MetroLabel();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// b_autoEnumBacInstance
			// 
			resources.ApplyResources(this.b_autoEnumBacInstance, "b_autoEnumBacInstance");
			this.b_autoEnumBacInstance.Name = "b_autoEnumBacInstance";
			this.tt_signals.SetToolTip(this.b_autoEnumBacInstance, resources.GetString("b_autoEnumBacInstance.ToolTip"));
			this.b_autoEnumBacInstance.UseSelectable = true;
			this.b_autoEnumBacInstance.Click += new System.EventHandler(this.b_autoEnumBacInstance_Click);
			// 
			// cb_autoBacName
			// 
			resources.ApplyResources(this.cb_autoBacName, "cb_autoBacName");
			this.cb_autoBacName.Checked = true;
			this.cb_autoBacName.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cb_autoBacName.Name = "cb_autoBacName";
			this.cb_autoBacName.Style = MetroFramework.MetroColorStyle.Teal;
			this.tt_signals.SetToolTip(this.cb_autoBacName, resources.GetString("cb_autoBacName.ToolTip"));
			this.cb_autoBacName.UseSelectable = true;
			this.cb_autoBacName.CheckedChanged += new System.EventHandler(this.cb_autoBacName_CheckedChanged);
			// 
			// tt_signals
			// 
			this.tt_signals.StyleManager = null;
			// 
			// b_enum
			// 
			resources.ApplyResources(this.b_enum, "b_enum");
			this.b_enum.Name = "b_enum";
			this.tt_signals.SetToolTip(this.b_enum, resources.GetString("b_enum.ToolTip"));
			this.b_enum.UseSelectable = true;
			this.b_enum.Click += new System.EventHandler(this.b_enum_Click);
			// 
			// b_knxEnum
			// 
			resources.ApplyResources(this.b_knxEnum, "b_knxEnum");
			this.b_knxEnum.Name = "b_knxEnum";
			this.tt_signals.SetToolTip(this.b_knxEnum, resources.GetString("b_knxEnum.ToolTip"));
			this.b_knxEnum.UseSelectable = true;
			this.b_knxEnum.Click += new System.EventHandler(this.b_knxEnum_Click);
			// 
			// cb_autoASCIIString
			// 
			resources.ApplyResources(this.cb_autoASCIIString, "cb_autoASCIIString");
			this.cb_autoASCIIString.Checked = true;
			this.cb_autoASCIIString.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cb_autoASCIIString.Name = "cb_autoASCIIString";
			this.tt_signals.SetToolTip(this.cb_autoASCIIString, resources.GetString("cb_autoASCIIString.ToolTip"));
			this.cb_autoASCIIString.UseSelectable = true;
			// 
			// flowLayoutPanel1
			// 
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.BackColor = System.Drawing.Color.White;
			this.flowLayoutPanel1.Controls.Add(this.cb_autoBacName);
			this.flowLayoutPanel1.Controls.Add(this.b_autoEnumBacInstance);
			this.flowLayoutPanel1.Controls.Add(this.b_enum);
			this.flowLayoutPanel1.Controls.Add(this.b_knxEnum);
			this.flowLayoutPanel1.Controls.Add(this.cb_autoASCIIString);
			this.flowLayoutPanel1.Controls.Add(this.l_prtInputBlob);
			this.flowLayoutPanel1.Controls.Add(this.l_prtOutputBlob);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// l_prtInputBlob
			// 
			resources.ApplyResources(this.l_prtInputBlob, "l_prtInputBlob");
			this.l_prtInputBlob.ForeColor = System.Drawing.Color.Black;
			this.l_prtInputBlob.Name = "l_prtInputBlob";
			// 
			// l_prtOutputBlob
			// 
			resources.ApplyResources(this.l_prtOutputBlob, "l_prtOutputBlob");
			this.l_prtOutputBlob.ForeColor = System.Drawing.Color.Black;
			this.l_prtOutputBlob.Name = "l_prtOutputBlob";
			// 
			// Signals_Tab_Utils
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.flowLayoutPanel1);
			this.Name = "Signals_Tab_Utils";
			this.Load += new System.EventHandler(this.Signals_Tab_Utils_Load);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		public MetroFramework.Controls.MetroCheckBox cb_autoBacName;
		public MetroFramework.Controls.MetroButton b_autoEnumBacInstance;
		private MetroFramework.Components.MetroToolTip tt_signals;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		public MetroFramework.Controls.MetroButton b_enum;
		public MetroFramework.Controls.MetroButton b_knxEnum;
		public MetroFramework.Controls.MetroCheckBox cb_autoASCIIString;
		public MetroFramework.Controls.MetroLabel l_prtInputBlob;
		public MetroFramework.Controls.MetroLabel l_prtOutputBlob;
	}
}
