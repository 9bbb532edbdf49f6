using System;
using System.Windows.Forms;
using QuameTix.Protocols.KNX;

namespace QuameTix
{
    /// <summary>
    /// Asks for the first group address and the increment used to number the selected KNX
    /// sending addresses. The address is typed as "main/middle/sub", "main/sub" or a plain
    /// number, and the form it is typed in gives the level the numbered addresses are shown in.
    /// OK with a valid address closes with DialogResult.OK and AutoEnumResult filled.
    /// </summary>
    public partial class frmAutoEnumKNX : MetroFramework.Forms.MetroForm
    {
        private readonly int _objectsCount;

        /// <summary>
        /// The choice made. StartAddress is -1 until OK is pressed with a valid address.
        /// </summary>
        public KnxAutoEnumStruct AutoEnumResult { get; private set; }

        public frmAutoEnumKNX(int objectsCount)
        {
            _objectsCount = objectsCount;
            // Owned by the main window and centred on it; shown unowned it opened at the top left.
            Owner = Program.GetMainForm();
            InitializeComponent();
            AutoEnumResult = new KnxAutoEnumStruct { StartAddress = -1, Increment = 1, Level = 3, ObjectCount = objectsCount };
            JalvirixAnalytics.TrackScreen(Name);
        }

        private void frmAutoEnumKNX_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrder = new TabOrderManager(this);
            tabOrder.SetTabOrder();
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            ushort address;
            string text = tb_startAddress.Text.Trim();
            if (!JalvirixKnx.ConvertStringToKNXAddress(text, out address))
            {
                MetroFramework.MetroMessageBox.Show(this, "Invalid group address: " + text, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            AutoEnumResult = new KnxAutoEnumStruct
            {
                StartAddress = address,
                Increment = (int)nb_increment.Value,
                // "1/2/3" is three-level, "1/2" two-level and a plain number one-level.
                Level = text.Split('/').Length,
                ObjectCount = _objectsCount
            };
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
