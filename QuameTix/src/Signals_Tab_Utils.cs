/*
 * A toolbar of enumeration controls for a signals grid. Each button or checkbox opens a dialog or
 * asks for confirmation, then raises one of the public events so the hosting code does the
 * renumbering. The grid passed to the constructor supplies its selected cells, wrapped in
 * MyEventArgs, and after a completed dialog the parent control takes focus back.
 */
using System;
using System.Windows.Forms;
using QuameTix.Common;

namespace QuameTix
{
	public partial class Signals_Tab_Utils : UserControl
	{
		#region Class variables
		/// <summary>
		/// The grid whose current SelectedCells travel with each enumeration event; it is set once
		/// by the constructor.
		/// </summary>
		private DataGridView _dgv;
		#endregion

		#region Public events
		public event EventHandler AutoBacNameEnabledChanged;
		public event EventHandler AutoEnumBacInstance;		
		public event EventHandler<MyEventArgs> AutoEnumKNX;
		public event EventHandler<MyEventArgs> AutoEnumRegister;
		public event EventHandler<MyEventArgs> AutoEnumASCII;
		#endregion

		#region Initialization
		private void Signals_Tab_Utils_Load(object sender, EventArgs e)
		{
			TabOrderManager tabOrman = new TabOrderManager(this);
			tabOrman.SetTabOrder();
		}

		public Signals_Tab_Utils(DataGridView dgv)
		{
			this.InitializeComponent();
			this._dgv = dgv;
		}
		#endregion

		#region Checkboxes handlers
		private void cb_autoBacName_CheckedChanged(object sender, EventArgs e)
		{
			// Forwards the checkbox as sender, so handlers can read its checked state from there.
			AutoBacNameEnabledChanged(sender, e);
		}
		#endregion

		#region Buttons Handlers
		private void b_autoEnumBacInstance_Click(object sender, EventArgs e)
		{
			if (MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_bacInstance, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;

			AutoEnumStruct autoEnumBacInstance = new AutoEnumStruct();
			autoEnumBacInstance.StartIndex = 0;
			autoEnumBacInstance.Increment = 1;
			// The struct with start 0 and step 1 is passed as the sender, so handlers have to cast
			// sender to read it.
			AutoEnumBacInstance(autoEnumBacInstance, e);			
			cb_autoBacName.Focus();
		}

		private void b_enum_Click(object sender, EventArgs e)
		{
			AutoEnumStruct autoEnumStruct = new AutoEnumStruct();
			autoEnumStruct.StartIndex = 0;
			autoEnumStruct.Increment = 1;

			ApplyAutoEnum(autoEnumStruct);
		}

		private void b_knxEnum_Click(object sender, EventArgs e)
		{
			ApplyKnxEnum(1);
		}
		#endregion

		#region Auxiliar Functions
		public void ApplyAutoEnum(AutoEnumStruct autoEnumStruct)
		{
			using (frmAutoEnum frm = new frmAutoEnum(autoEnumStruct))
			{
				frm.ShowDialog();
				// A StartIndex of -1 marks a cancelled dialog; returning inside the using block
				// also skips refocusing the parent.
				if (frm.AutoEnumResult.StartIndex == -1) return;				
				AutoEnumRegister(frm.AutoEnumResult, new MyEventArgs(_dgv.SelectedCells));
			}
			this.Parent.Focus();
		}

		public void ApplyAutoEnumASCII()
		{
			using (frmAutoEnumASCII frm = new frmAutoEnumASCII())
			{
				frm.ShowDialog();
				// Uses the same -1 cancel marker, read from the dialog's Increment result.
				if (frm.Increment.StartIndex == -1) return;
				AutoEnumASCII(frm.Increment, new MyEventArgs(_dgv.SelectedCells));
			}
			this.Parent.Focus();
		}

        /// <summary>
		/// Apply the KNX autoenum function
		/// </summary>		
		public void ApplyKnxEnum(int objectsCount)
		{
            var frm_knx = new frmAutoEnumKNX(objectsCount);

            // Short-circuit order matters: the event fires only after OK, with at least one
            // subscriber, and when both the dialog result and the grid selection pass the checks.
            if (frm_knx.ShowDialog() == DialogResult.OK && AutoEnumKNX != null && CheckKnxAutoEnum(frm_knx))            
                AutoEnumKNX(frm_knx.AutoEnumResult, new MyEventArgs(_dgv.SelectedCells));           

			this.Parent.Focus();
		}

        /// <summary>
        /// Check if all data input is valid to autoenum
        /// </summary>
        private bool CheckKnxAutoEnum(frmAutoEnumKNX frm_knx)
        {
            return CheckFrmKnx(frm_knx) && CheckDgvIsValid();
        }

        /// <summary>
        /// Check data input from AutoEnum Dialog
        /// </summary>
        private bool CheckFrmKnx(frmAutoEnumKNX frm_knx)
        {
            // A StartAddress of -1 means the dialog produced no usable start.
            return frm_knx.AutoEnumResult != null && frm_knx.AutoEnumResult.StartAddress != -1;
        }

        /// <summary>
        /// Check if selected cell on data grid view is valid
        /// </summary>
        private bool CheckDgvIsValid()
        {
            return _dgv != null && _dgv.SelectedCells != null;
        }
        #endregion
    }
}
