using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MetroFramework;
using MetroFramework.Forms;

namespace QuameTix.Protocols.DALI.External
{
    /// <summary>
    /// Edits the binary inputs of a port, one row each: working mode, what a switch recalls
    /// (level or scene), the dimmer step and its time, the target (broadcast, a group or a unit)
    /// and the cyclic sending. BinaryInputs holds the result once the dialog closes with OK.
    /// </summary>
    public partial class frmDaliBinaryInputs : MetroForm
    {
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
        public const int MAX_TIME = 2000;

        private static readonly string[] ModeTexts = { "Disabled", "Switching", "Dimmer" };
        private static readonly string[] SwitchModeTexts = { "Level", "Scene" };
        private static readonly string[] DimmerModeTexts = { "Step Down", "Step Up" };
        private static readonly string[] TargetTexts = { "Broadcast", "Group", "Short Address" };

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
            dgv_inputs.EndEdit();
            List<DaliBinaryInput> edited = new List<DaliBinaryInput>();
            for (int i = 0; i < _binaryInputs.Count; i++)
            {
                DataGridViewCellCollection cells = dgv_inputs.Rows[i].Cells;
                DaliBinaryInput bi = new DaliBinaryInput(_binaryInputs[i]);

                if (!double.TryParse(Convert.ToString(cells[COL_LEVEL].Value), out double level) || level < 0 || level > 100)
                    return false;
                if (!int.TryParse(Convert.ToString(cells[COL_TIME].Value), out int time) || time < MIN_TIME || time > MAX_TIME)
                    return false;
                if (!int.TryParse(Convert.ToString(cells[COL_CYCLIC_TIME].Value), out int cyclicTime) || cyclicTime < 1 || cyclicTime > ushort.MaxValue)
                    return false;

                bi.workingMode = (DaliBiMode)Array.IndexOf(ModeTexts, Convert.ToString(cells[COL_MODE].Value));
                bi.switchMode = (DaliBiSwitchMode)Array.IndexOf(SwitchModeTexts, Convert.ToString(cells[COL_SWITCH_MODE].Value));
                bi.dimmerMode = (DaliBiDimmerMode)Array.IndexOf(DimmerModeTexts, Convert.ToString(cells[COL_DIMMER_MODE].Value));
                bi.targetMode = (DaliBiTarget)Array.IndexOf(TargetTexts, Convert.ToString(cells[COL_TARGET].Value));
                bi.level = level;
                bi.time = time;
                bi.scene = Convert.ToInt32(cells[COL_SCENE].Value);
                bi.groupIndex = Convert.ToInt32(cells[COL_GROUP].Value);
                bi.shortAddress = Convert.ToInt32(cells[COL_ADDRESS].Value);
                bi.cyclicSending = Convert.ToBoolean(cells[COL_CYCLIC].Value);
                bi.cyclicTime = cyclicTime;
                edited.Add(bi);
            }
            _binaryInputs.Clear();
            _binaryInputs.AddRange(edited);
            return true;
        }

        private void b_save_Click(object sender, EventArgs e)
        {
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
    }
}
