/*
 * A read-only dialog that shows one air unit's type and the extra parameters belonging to that
 * type. The constructor sets the main form as owner and stores the unit before building the
 * controls. On load, the type label reads INDOOR or OUTDOOR from the unit's flag. Each parameter
 * whose indoor flag equals the unit's becomes a name/value row in the grid. The Close button and a
 * bare Escape both just close the form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace QuameTix.Protocols.FJ
{
    public partial class frmAdvancedUnit : MetroFramework.Forms.MetroForm
    {
        FjAirUnit _airUnit;

        protected internal IContainer components;
        protected internal Panel p_createUnit;
        public DataGridView dgv_airUnits;
        protected internal DataGridViewTextBoxColumn Column1;
        protected internal DataGridViewTextBoxColumn Column2;
        MetroFramework.Controls.MetroButton b_close;
        MetroFramework.Controls.MetroLabel l_type;
        MetroFramework.Controls.MetroLabel label1;

        public frmAdvancedUnit(FjAirUnit selectedUnit)
        {
            Owner = Program.GetMainForm(null);
            // The unit must be set before the form loads, because the Load handler reads its
            // isIndoor flag and extraParameters list.
            _airUnit = selectedUnit;
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }

        private void b_close_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void frmAdvancedUnit_Load(object sender, EventArgs e)
        {
            // Set tab order programmatically
            TabOrderManager tabOrder = new TabOrderManager(this);
            tabOrder.SetTabOrder();

            if (_airUnit.isIndoor)
            {
                l_type.Text = "INDOOR";
            }
            else
            {
                l_type.Text = "OUTDOOR";
            }
            foreach (FJAirUnitParam param in _airUnit.extraParameters)
            {
                // Parameters for the other side are skipped; e.g. an outdoor unit whose list holds
                // two indoor and one outdoor parameter shows one row.
                if (param.isIndoor == _airUnit.isIndoor)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    DataGridViewCell cell = new DataGridViewTextBoxCell();

                    cell = new DataGridViewTextBoxCell();
                    cell.Value = param.paramName;
                    // Cells are added in column order, so the name lands under "Property Name" and
                    // the value under "Value".
                    row.Cells.Add(cell);

                    cell = new DataGridViewTextBoxCell();
                    cell.Value = param.value;
                    row.Cells.Add(cell);

                    dgv_airUnits.Rows.Add(row);
                }
            }
        }

        private void frmAdvancedUnit_KeyDown(object sender, KeyEventArgs e)
        {
            // Exit button tied to ESC key
            if (e.KeyCode == Keys.Escape && e.Modifiers == 0)
                b_close_Click(null, null);
        }
    }
}
