namespace QuameTix.Protocols.BAC.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Picks BACnet server objects for a trend log or a schedule. It lists the objects that are
    /// not chosen yet and whose type is not filtered out; OK gives their object IDs in
    /// SelectedPoints, as many as still fit under the maximum.
    /// </summary>
    public partial class frmTrendLogObjectSelect : MetroFramework.Forms.MetroForm
    {
        private readonly List<BACNetSrvObject> _objects;
        private readonly int _freePoints;

        /// <summary>
        /// Object IDs picked, or null when the dialog was cancelled.
        /// </summary>
        public List<int> SelectedPoints { get; private set; }

        /// <param name="objects">The server's objects.</param>
        /// <param name="currentPoints">Object IDs already chosen; they are not listed again.</param>
        /// <param name="ownerType">Type of the object the points are for; names the dialog.</param>
        /// <param name="maxPoints">Most points the owner can hold, the current ones included.</param>
        /// <param name="excludedTypes">Object type numbers that can't be chosen.</param>
        public frmTrendLogObjectSelect(List<BACNetSrvObject> objects, List<int> currentPoints, BacnetType ownerType, int maxPoints, List<int> excludedTypes)
        {
            InitializeComponent();

            List<int> chosen = currentPoints ?? new List<int>();
            _objects = objects.Where(o => !chosen.Contains(o.ObjectID) && !excludedTypes.Contains((int)o.TypeIndex)).ToList();
            _freePoints = Math.Max(0, maxPoints - chosen.Count);

            Text = JalvirixBACnet.ParseFullBacTypeName(ownerType);
            foreach (BACNetSrvObject bo in _objects)
            {
                dgv_objects.Rows.Add(false, bo.ConfigID + 1, bo.Name, (int)bo.TypeIndex + "-" + JalvirixBACnet.GetStringFromBacType(bo.TypeIndex), bo.BacInstance.ToString());
            }
            UpdateCount();

            JalvirixAnalytics.TrackScreen(Name);
        }

        private List<int> CheckedPoints()
        {
            List<int> points = new List<int>();
            for (int i = 0; i < dgv_objects.Rows.Count; i++)
            {
                if (Convert.ToBoolean(dgv_objects.Rows[i].Cells[0].Value))
                    points.Add(_objects[i].ObjectID);
            }
            return points;
        }

        private void UpdateCount()
        {
            l_count.Text = CheckedPoints().Count + " / " + _freePoints;
            b_ok.Enabled = CheckedPoints().Count <= _freePoints;
        }

        private void dgv_objects_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // The check box value is committed at once, so the count follows each click.
            if (dgv_objects.IsCurrentCellDirty)
                dgv_objects.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void dgv_objects_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            UpdateCount();
        }

        private void b_ok_Click(object sender, EventArgs e)
        {
            SelectedPoints = CheckedPoints();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            SelectedPoints = null;
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
