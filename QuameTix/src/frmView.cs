using System;
using System.IO;
using System.Windows.Forms;
using MetroFramework.Forms;

namespace QuameTix
{
    /// <summary>
    /// Lets the user choose one of the diagnostic layouts (layouts\*.xml beside the executable).
    /// On OK, DiagLayout holds the chosen file name, which frmMain passes to SetDiagnosticLayout.
    /// </summary>
    public partial class frmView : MetroForm
    {
        /// <summary>
        /// File name of the chosen layout, e.g. "layout_2.xml". Empty until the user chooses one.
        /// </summary>
        public string DiagLayout { get; private set; } = "";

        public frmView()
        {
            Owner = Program.GetMainForm();
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }

        private void frmView_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrder = new TabOrderManager(this);
            tabOrder.SetTabOrder();

            lb_layouts.Items.Clear();
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "layouts");
            if (Directory.Exists(folder))
            {
                string[] files = Directory.GetFiles(folder, "*.xml");
                Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                foreach (string file in files)
                {
                    lb_layouts.Items.Add(Path.GetFileName(file));
                }
            }
            if (lb_layouts.Items.Count > 0)
            {
                lb_layouts.SelectedIndex = 0;
            }
            b_ok.Enabled = lb_layouts.SelectedIndex >= 0;
        }

        private void lb_layouts_SelectedIndexChanged(object sender, EventArgs e)
        {
            b_ok.Enabled = lb_layouts.SelectedIndex >= 0;
        }

        private void b_ok_Click(object sender, EventArgs e)
        {
            if (lb_layouts.SelectedItem == null)
            {
                return;
            }
            DiagLayout = lb_layouts.SelectedItem.ToString();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void lb_layouts_DoubleClick(object sender, EventArgs e)
        {
            b_ok_Click(sender, e);
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
