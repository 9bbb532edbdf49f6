/*
 * Shows a read-only grid of a unit's extra parameters, keeping only those whose indoor flag
 * matches the unit's own, with a label reading INDOOR or OUTDOOR. The constructor fills everything
 * once, and the Close button just closes the form.
 */
using System.Windows.Forms;

namespace QuameTix
{
    public partial class frmAdvancedUnit : MetroFramework.Forms.MetroForm
    {
        private AirUnit _airUnit;


        /* Constructor */
        public frmAdvancedUnit(AirUnit selectedUnit)
        {
            // The unit must be non-null, since isIndoor and extraParameters are read below without
            // checks.
            _airUnit = selectedUnit;
            InitializeComponent();

            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);

            if (_airUnit.isIndoor)
            {
                l_type.Text = "INDOOR";
            }
            else
            {
                l_type.Text = "OUTDOOR";
            }

            // Parameters for the other side are skipped, so an indoor unit lists only indoor
            // parameters. Each row gets the name cell first and the value cell second, matching
            // the order of Column1 and Column2.
            foreach (var param in _airUnit.extraParameters)
            {
                if (param.isIndoor == _airUnit.isIndoor)
                {
                    DataGridViewRow row = new DataGridViewRow();

                    DataGridViewCell propertyName = new DataGridViewTextBoxCell();
                    propertyName = new DataGridViewTextBoxCell();
                    propertyName.Value = param.paramName;
                    row.Cells.Add(propertyName);

                    DataGridViewCell value = new DataGridViewTextBoxCell();
                    value = new DataGridViewTextBoxCell();
                    value.Value = param.value;
                    row.Cells.Add(value);

                    dgv_airUnits.Rows.Add(row);
                }
            }

            JalvirixAnalytics.TrackScreen(this.Name);
        }


        /* Button events */
        private void b_close_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
    }
}
