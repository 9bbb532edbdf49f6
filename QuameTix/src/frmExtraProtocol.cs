/*
 * A picker for an Extra_Protocol value. The constructor stores the incoming value as an int, and
 * Load applies it as the combo box's selected index. The ExtraProtocol property casts the selected
 * index back to the enum, so enum values must match item positions. Save returns OK; Cancel or a
 * bare Escape returns Cancel.
 */
using System;
using System.Windows.Forms;
using SelroTor;
using QuameTix.Properties;
using MetroFramework.Forms;

namespace QuameTix
{
    public partial class frmExtraProtocol : MetroForm
    {
        int _extra;
        
        /// <summary>
        /// When nothing is selected, SelectedIndex is -1 and that cast value is returned.
        /// </summary>
        public Extra_Protocol ExtraProtocol {get { return (Extra_Protocol)cb_extraType.SelectedIndex; } }

        public frmExtraProtocol(Extra_Protocol extraProtocol)
        {
            Owner = Program.GetMainForm(null);
            InitializeComponent();
            _extra = (int)extraProtocol;
            JalvirixAnalytics.TrackScreen(this.Name);
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void frmExtraProtocol_Load(object sender, EventArgs e)
        {
            TabOrderManager _tabOrderManager = new TabOrderManager(this);
            _tabOrderManager.SetTabOrder();
            cb_extraType.SelectedIndex = _extra;
        }

        private void frmExtraProtocol_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None)
                b_cancel_Click(null, null);
        }
    }
}
