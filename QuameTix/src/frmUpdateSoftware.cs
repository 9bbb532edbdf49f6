using System;
using System.Globalization;
using System.Windows.Forms;
using MetroFramework.Forms;
using Microsoft.Win32;

namespace QuameTix
{
    /// <summary>
    /// Tells the user that a newer version of the tool is on the server (JalvirixUpdater holds
    /// the versions and the change log) and offers to download it now, to skip this version, or
    /// to be reminded later. Skip and remind-later are kept in the same registry key that
    /// JalvirixUpdater reads before each check.
    /// </summary>
    public partial class frmUpdateSoftware : MetroForm
    {
        private readonly bool _remindLater;

        /// <summary>
        /// With remindLater true the form does not ask: it schedules the next reminder and
        /// closes as soon as it is shown.
        /// </summary>
        public frmUpdateSoftware(bool remindLater)
        {
            _remindLater = remindLater;
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }

        private void frmUpdateSoftware_Load(object sender, EventArgs e)
        {
            if (_remindLater)
            {
                SetRemindLater(JalvirixUpdater.RemindLaterAt, JalvirixUpdater.RemindLaterTimeSpan);
                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }

            l_title.Text = string.Format("A new version of {0} is available", JalvirixUpdater.AppTitle);
            l_versions.Text = string.Format("Version {0} is available. You have version {1}.",
                JalvirixUpdater.CurrentVersion, JalvirixUpdater.InstalledVersion);
            // The box shows the change log's text, fetched from its address on the web service;
            // without it the offer still shows, with the box empty.
            try
            {
                using (JalvirixWebClient client = new JalvirixWebClient { Timeout = 10000 })
                    tb_changelog.Text = client.DownloadString(JalvirixUpdater.ChangeLogURL);
            }
            catch (Exception)
            {
                tb_changelog.Text = "";
            }

            cb_remindLater.Items.Clear();
            cb_remindLater.Items.Add("In 1 hour");
            cb_remindLater.Items.Add("In 1 day");
            cb_remindLater.Items.Add(string.Format("In {0} {1}", JalvirixUpdater.RemindLaterAt, JalvirixUpdater.RemindLaterTimeSpan.ToString().ToLower()));
            cb_remindLater.SelectedIndex = 2;
            cb_remindLater.Visible = JalvirixUpdater.LetUserSelectRemindLater;
        }

        private void b_update_Click(object sender, EventArgs e)
        {
            // The download dialog starts the installer, which needs this program closed.
            if (JalvirixUpdater.DownloadUpdate())
            {
                DialogResult = DialogResult.OK;
                Close();
                Application.Exit();
            }
        }

        private void b_skip_Click(object sender, EventArgs e)
        {
            RegistryKey updateKey = Registry.CurrentUser.CreateSubKey(JalvirixUpdater.RegistryLocation);
            if (updateKey != null)
            {
                updateKey.SetValue("version", JalvirixUpdater.CurrentVersion.ToString());
                updateKey.SetValue("skip", 1);
                updateKey.Close();
            }
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void b_remindLater_Click(object sender, EventArgs e)
        {
            switch (cb_remindLater.SelectedIndex)
            {
                case 0: SetRemindLater(1, RemindLaterFormat.Hours); break;
                case 1: SetRemindLater(1, RemindLaterFormat.Days); break;
                default: SetRemindLater(JalvirixUpdater.RemindLaterAt, JalvirixUpdater.RemindLaterTimeSpan); break;
            }
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Stores the time of the next reminder. It is written with en-US rules, the way
        /// JalvirixUpdater reads it back.
        /// </summary>
        private static void SetRemindLater(int amount, RemindLaterFormat format)
        {
            DateTime remindLater;
            switch (format)
            {
                case RemindLaterFormat.Minutes: remindLater = DateTime.Now.AddMinutes(amount); break;
                case RemindLaterFormat.Hours: remindLater = DateTime.Now.AddHours(amount); break;
                default: remindLater = DateTime.Now.AddDays(amount); break;
            }

            RegistryKey updateKey = Registry.CurrentUser.CreateSubKey(JalvirixUpdater.RegistryLocation);
            if (updateKey != null)
            {
                updateKey.SetValue("version", JalvirixUpdater.CurrentVersion.ToString());
                updateKey.SetValue("skip", 0);
                updateKey.SetValue("remindlater", remindLater.ToString(CultureInfo.CreateSpecificCulture("en-US").DateTimeFormat));
                updateKey.Close();
            }
        }
    }
}
