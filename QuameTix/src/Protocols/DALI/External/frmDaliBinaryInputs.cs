/*
 * Shows one grid row per binary input and writes the edited rows back into a private list. The
 * constructor builds that list from CopyTo of each passed input, so changes never reach the
 * caller's list. It fills the combo columns and adds the rows, clamping each stored value into its
 * column's range. SaveConfiguration checks the three free-text columns row by row and builds a new
 * DaliBinaryInput for every row. It replaces the list's contents only when every row passes. Row i
 * always matches list entry i, because users cannot add or delete rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MetroFramework;

namespace QuameTix.Protocols.DALI.External
{
    /// <summary>
    /// Edits the binary inputs of a port, one row each: working mode, what a switch recalls
    /// (level or scene), the dimmer step and its time, the target (broadcast, a group or a unit)
    /// and the cyclic sending. BinaryInputs holds the result once the dialog closes with OK.
    /// </summary>
    public class frmDaliBinaryInputs : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// These indices follow the column order in the Columns.AddRange call in
        /// InitializeComponent; the constructor's Rows.Add arguments use the same order.
        /// </summary>
        private const int COL_INPUT = 0;
        private const int COL_MODE = 1;
        private const int COL_SWITCH_MODE = 2;
        private const int COL_LEVEL = 3;
        private const int COL_SCENE = 4;
        private const int COL_DIMMER_MODE = 5;
        private const int COL_TIME = 6;
        private const int COL_TARGET = 7;
        private const int COL_GROUP = 8;
        private const int COL_ADDRESS = 9;
        private const int COL_CYCLIC = 10;
        private const int COL_CYCLIC_TIME = 11;

        /// <summary>
        /// Dimmer step time in milliseconds.
        /// </summary>
        public const int MIN_TIME = 500;
        /// <summary>
        /// Both limits are inclusive in SaveConfiguration.
        /// </summary>
        public const int MAX_TIME = 2000;

        /// <summary>
        /// An entry's position equals the numeric enum value. The constructor indexes with
        /// (int)enum, and SaveConfiguration casts the IndexOf result back, so reordering an array
        /// changes which mode is saved.
        /// </summary>
        private static readonly string[] ModeTexts = { "Disabled", "Switching", "Dimmer" };
        private static readonly string[] SwitchModeTexts = { "Level", "Scene" };
        private static readonly string[] DimmerModeTexts = { "Step Down", "Step Up" };
        private static readonly string[] TargetTexts = { "Broadcast", "Group", "Short Address" };

        /// <summary>
        /// This is the same list object that BinaryInputs returns, so a caller holding it sees the
        /// contents replaced by SaveConfiguration.
        /// </summary>
        private readonly List<DaliBinaryInput> _binaryInputs;

        public List<DaliBinaryInput> BinaryInputs
        {
            get { return _binaryInputs; }
        }

        public frmDaliBinaryInputs(List<DaliBinaryInput> binaryInputs, List<DaliEcg> ecgs, List<DaliGroup> groups)
        {
            InitializeComponent();

            _binaryInputs = binaryInputs.Select(x => x.CopyTo()).ToList();

            col_mode.Items.AddRange(ModeTexts);
            col_switchMode.Items.AddRange(SwitchModeTexts);
            col_dimmerMode.Items.AddRange(DimmerModeTexts);
            col_target.Items.AddRange(TargetTexts);
            for (int s = 0; s < 16; s++)
            {
                col_scene.Items.Add(s.ToString());
            }
            // Groups and units are offered by number; the port's groups 0..15 and the short
            // addresses of its units.
            foreach (DaliGroup group in groups)
            {
                col_group.Items.Add(group.index.ToString());
            }
            // The port's own groups come first, then each missing index up to 15. Example: groups
            // 2 and 5 give 2, 5, 0, 1, 3, 4, 6 and so on.
            for (int g = 0; g < 16; g++)
            {
                if (!col_group.Items.Contains(g.ToString()))
                {
                    col_group.Items.Add(g.ToString());
                }
            }
            for (int a = 0; a <= JalvirixDali.MAX_SHORT_ADDRESS; a++)
            {
                col_address.Items.Add(a.ToString());
            }

            foreach (DaliBinaryInput bi in _binaryInputs)
            {
                // A combo cell needs a value that is among its column's items. Clamp keeps the
                // mode, scene, group and address values inside the item lists built above. Level,
                // time and cyclic time are plain text cells.
                dgv_inputs.Rows.Add(
                    JalvirixDali.GetBINameFromIndex(bi.index, _binaryInputs),
                    ModeTexts[Clamp((int)bi.workingMode, ModeTexts.Length)],
                    SwitchModeTexts[Clamp((int)bi.switchMode, SwitchModeTexts.Length)],
                    bi.level.ToString(),
                    Clamp(bi.scene, 16).ToString(),
                    DimmerModeTexts[Clamp((int)bi.dimmerMode, DimmerModeTexts.Length)],
                    bi.time.ToString(),
                    TargetTexts[Clamp((int)bi.targetMode, TargetTexts.Length)],
                    Clamp(bi.groupIndex, 16).ToString(),
                    Clamp(bi.shortAddress, JalvirixDali.MAX_SHORT_ADDRESS + 1).ToString(),
                    bi.cyclicSending,
                    bi.cyclicTime.ToString());
            }
        }

        /// <summary>
        /// Forces value into 0 to count-1. Example: scene 20 with count 16 gives 15, and -3 gives
        /// 0. Count must be at least 1.
        /// </summary>
        private static int Clamp(int value, int count)
        {
            return value < 0 ? 0 : (value >= count ? count - 1 : value);
        }

        /// <summary>
        /// Takes the table into BinaryInputs; false (nothing taken) when a level is not 0..100,
        /// a time not 500..2000 ms or a cyclic time not a positive number of seconds.
        /// </summary>
        internal bool SaveConfiguration()
        {
            // Commits a cell that is still being edited, so its typed value is the one read below.
            dgv_inputs.EndEdit();
            List<DaliBinaryInput> edited = new List<DaliBinaryInput>();
            for (int i = 0; i < _binaryInputs.Count; i++)
            {
                DataGridViewCellCollection cells = dgv_inputs.Rows[i].Cells;
                // Starts from the stored input; every table column is then written over it.
                DaliBinaryInput bi = new DaliBinaryInput(_binaryInputs[i]);

                // Level accepts decimals such as 50.5, parsed with the current culture. The first
                // failing row returns before _binaryInputs is touched, so a failed save changes
                // nothing.
                if (!double.TryParse(Convert.ToString(cells[COL_LEVEL].Value), out double level) || level < 0 || level > 100)
                    return false;
                if (!int.TryParse(Convert.ToString(cells[COL_TIME].Value), out int time) || time < MIN_TIME || time > MAX_TIME)
                    return false;
                // Upper bound 65535 is ushort.MaxValue, the limit shown in the error message.
                if (!int.TryParse(Convert.ToString(cells[COL_CYCLIC_TIME].Value), out int cyclicTime) || cyclicTime < 1 || cyclicTime > ushort.MaxValue)
                    return false;

                bi.workingMode = (DaliBiMode)Array.IndexOf(ModeTexts, Convert.ToString(cells[COL_MODE].Value));
                bi.switchMode = (DaliBiSwitchMode)Array.IndexOf(SwitchModeTexts, Convert.ToString(cells[COL_SWITCH_MODE].Value));
                bi.dimmerMode = (DaliBiDimmerMode)Array.IndexOf(DimmerModeTexts, Convert.ToString(cells[COL_DIMMER_MODE].Value));
                bi.targetMode = (DaliBiTarget)Array.IndexOf(TargetTexts, Convert.ToString(cells[COL_TARGET].Value));
                bi.level = level;
                bi.time = time;
                // These cells hold the decimal strings added to the combo items, so
                // Convert.ToInt32 parses them back.
                bi.scene = Convert.ToInt32(cells[COL_SCENE].Value);
                bi.groupIndex = Convert.ToInt32(cells[COL_GROUP].Value);
                bi.shortAddress = Convert.ToInt32(cells[COL_ADDRESS].Value);
                // An unset checkbox cell holds null, which Convert.ToBoolean turns into false.
                bi.cyclicSending = Convert.ToBoolean(cells[COL_CYCLIC].Value);
                bi.cyclicTime = cyclicTime;
                edited.Add(bi);
            }
            // The list is refilled in place rather than replaced, so BinaryInputs keeps returning
            // the same object.
            _binaryInputs.Clear();
            _binaryInputs.AddRange(edited);
            return true;
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            // On a validation failure the dialog stays open and keeps the user's edits.
            if (!SaveConfiguration())
            {
                MetroMessageBox.Show(this, "Level: 0 to 100 %. Dimmer step time: 500 to 2000 ms. Cyclic time: 1 to 65535 s.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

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
            this.l_inputs = new MetroFramework.Controls.MetroLabel();
            this.dgv_inputs = new System.Windows.Forms.DataGridView();
            this.col_input = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_mode = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_switchMode = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_level = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_scene = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_dimmerMode = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_time = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_target = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_group = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_address = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_cyclic = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.col_cyclicTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_inputs)).BeginInit();
            this.SuspendLayout();
            // 
            // l_inputs
            // 
            this.l_inputs.Location = new System.Drawing.Point(23, 64);
            this.l_inputs.Name = "l_inputs";
            this.l_inputs.Size = new System.Drawing.Size(600, 23);
            this.l_inputs.Text = "Binary inputs of the channel";
            // 
            // dgv_inputs
            // 
            this.dgv_inputs.AllowUserToAddRows = false;
            this.dgv_inputs.AllowUserToDeleteRows = false;
            this.dgv_inputs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_input,
            this.col_mode,
            this.col_switchMode,
            this.col_level,
            this.col_scene,
            this.col_dimmerMode,
            this.col_time,
            this.col_target,
            this.col_group,
            this.col_address,
            this.col_cyclic,
            this.col_cyclicTime});
            this.dgv_inputs.Location = new System.Drawing.Point(23, 90);
            this.dgv_inputs.Name = "dgv_inputs";
            this.dgv_inputs.RowHeadersVisible = false;
            this.dgv_inputs.Size = new System.Drawing.Size(940, 200);
            this.dgv_inputs.TabIndex = 0;
            // 
            // columns
            // 
            this.col_input.HeaderText = "Input";
            this.col_input.Name = "col_input";
            this.col_input.ReadOnly = true;
            this.col_input.Width = 50;
            this.col_mode.HeaderText = "Mode";
            this.col_mode.Name = "col_mode";
            this.col_mode.Width = 90;
            this.col_switchMode.HeaderText = "Switch";
            this.col_switchMode.Name = "col_switchMode";
            this.col_switchMode.Width = 70;
            this.col_level.HeaderText = "Level (%)";
            this.col_level.Name = "col_level";
            this.col_level.Width = 70;
            this.col_scene.HeaderText = "Scene";
            this.col_scene.Name = "col_scene";
            this.col_scene.Width = 60;
            this.col_dimmerMode.HeaderText = "Dimmer";
            this.col_dimmerMode.Name = "col_dimmerMode";
            this.col_dimmerMode.Width = 90;
            this.col_time.HeaderText = "Step time (ms)";
            this.col_time.Name = "col_time";
            this.col_time.Width = 90;
            this.col_target.HeaderText = "Target";
            this.col_target.Name = "col_target";
            this.col_target.Width = 100;
            this.col_group.HeaderText = "Group";
            this.col_group.Name = "col_group";
            this.col_group.Width = 60;
            this.col_address.HeaderText = "Short address";
            this.col_address.Name = "col_address";
            this.col_address.Width = 80;
            this.col_cyclic.HeaderText = "Cyclic";
            this.col_cyclic.Name = "col_cyclic";
            this.col_cyclic.Width = 50;
            this.col_cyclicTime.HeaderText = "Cyclic time (s)";
            this.col_cyclicTime.Name = "col_cyclicTime";
            this.col_cyclicTime.Width = 90;
            // 
            // b_save
            // 
            this.b_save.Location = new System.Drawing.Point(783, 305);
            this.b_save.Name = "b_save";
            this.b_save.Size = new System.Drawing.Size(85, 28);
            this.b_save.TabIndex = 1;
            this.b_save.Text = "Save";
            this.b_save.Click += new System.EventHandler(this.b_save_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.Location = new System.Drawing.Point(878, 305);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(85, 28);
            this.b_cancel.TabIndex = 2;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmDaliBinaryInputs
            // 
            this.ClientSize = new System.Drawing.Size(986, 353);
            this.Controls.Add(this.l_inputs);
            this.Controls.Add(this.dgv_inputs);
            this.Controls.Add(this.b_save);
            this.Controls.Add(this.b_cancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDaliBinaryInputs";
            this.Resizable = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DALI Binary Inputs";
            ((System.ComponentModel.ISupportInitialize)(this.dgv_inputs)).EndInit();
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel l_inputs;
        internal System.Windows.Forms.DataGridView dgv_inputs;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_input;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_mode;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_switchMode;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_level;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_scene;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_dimmerMode;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_time;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_target;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_group;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_address;
        private System.Windows.Forms.DataGridViewCheckBoxColumn col_cyclic;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_cyclicTime;
        private MetroFramework.Controls.MetroButton b_save;
        private MetroFramework.Controls.MetroButton b_cancel;
    }
}
