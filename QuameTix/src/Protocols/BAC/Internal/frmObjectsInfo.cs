using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MetroFramework.Forms;

namespace QuameTix.Protocols.BAC.Internal
{
    /// <summary>
    /// Summary of the BACnet server objects of the project: how many objects of each BACnet type
    /// there are (all and active), and how many calendars, schedules, trend logs and notification
    /// classes.
    /// </summary>
    public partial class frmObjectsInfo : MetroForm
    {
        public frmObjectsInfo(InternalBacNet internalBacnet)
            : this(internalBacnet._bacObjects, internalBacnet._calendars.Count, internalBacnet._schedules.Count,
                   internalBacnet._trendLogs.Count, internalBacnet._NCList.Count)
        {
        }

        public frmObjectsInfo(InternalBacNetRouter internalBacnetRouter)
            : this(internalBacnetRouter._bacObjects, internalBacnetRouter._calendars.Count, internalBacnetRouter._schedulers.Count,
                   internalBacnetRouter._trendLogs.Count, internalBacnetRouter._NCList.Count)
        {
        }

        private frmObjectsInfo(List<BACNetSrvObject> bacObjects, int calendars, int schedules, int trendLogs, int notificationClasses)
        {
            Owner = Program.GetMainForm();
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
            FillObjectsInfo(bacObjects, calendars, schedules, trendLogs, notificationClasses);
        }

        private void FillObjectsInfo(List<BACNetSrvObject> bacObjects, int calendars, int schedules, int trendLogs, int notificationClasses)
        {
            dgv_objectsInfo.Rows.Clear();

            // One row per BACnet type that the project uses, in the order of the type values.
            foreach (var group in bacObjects.GroupBy(o => o.TypeIndex).OrderBy(g => g.Key))
            {
                dgv_objectsInfo.Rows.Add(JalvirixBACnet.ParseBacTypeString(group.Key), group.Count(), group.Count(o => o.Active));
            }

            dgv_objectsInfo.Rows.Add("Calendars", calendars, calendars);
            dgv_objectsInfo.Rows.Add("Schedules", schedules, schedules);
            dgv_objectsInfo.Rows.Add("Trend logs", trendLogs, trendLogs);
            dgv_objectsInfo.Rows.Add("Notification classes", notificationClasses, notificationClasses);

            l_total.Text = String.Format("Total objects: {0} ({1} active)", bacObjects.Count, bacObjects.Count(o => o.Active));
        }

        private void b_close_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
