using QuameTix.Properties;
using QuameTix.JalvirixUtils;
using MetroFramework;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;

namespace QuameTix
{
    /// <summary>
    /// Checks the server for new software versions and shows the update dialogs.
    /// </summary>
    public static class JalvirixUpdater
    {
        /// <summary>
        /// The change log URL.
        /// </summary>
        internal static string ChangeLogURL;

        /// <summary>
        /// The download URL.
        /// </summary>
        internal static string DownloadURL;

        /// <summary>
        /// The registry location where settings for update will be stored.
        /// </summary>
        internal static string RegistryLocation;

        /// <summary>
        /// The application title.
        /// </summary>
        internal static string AppTitle;

        /// <summary>
        /// The current version.
        /// </summary>
        internal static Version CurrentVersion;

        /// <summary>
        /// The installed version.
        /// </summary>
        internal static Version InstalledVersion;

        /// <summary>
        /// True if the update check was started while a WinForms message loop was running.
        /// </summary>
        internal static bool IsWinFormsApplication;

        /// <summary>
        /// This bool variable should be turned on(true) if you want to forcefully prompt application user to update
        /// </summary>
        internal static bool ForceUpdate;

        /// <summary>
        /// The path of .XML file containing information about latest version, download URL of the update and change log.
        /// </summary>
        public static string AppCastURL;

        /// <summary>
        /// Whether the download page should be opened.
        /// </summary>
        public static bool OpenDownloadPage;

        /// <summary>
        /// Set a custom current culture for testing another language
        /// </summary>
        public static CultureInfo CurrentCulture;

        // Update check event handler
        public delegate void CheckForUpdateEventHandler(UpdateInfoEventArgs args);

        // Update check event. It is triggered when update check is complete, no matter what the result is.
        public static event CheckForUpdateEventHandler CheckForUpdateEvent;

        /// <summary>
        /// Starts the update check using the current AppCastURL.
        /// </summary>
        /// <param name="forceUpdate">forceUpdate should be turned on(true) if you want to forcefully prompt application user to update</param>
        public static void Start(bool forceUpdate)
        {
            Start(AppCastURL, forceUpdate);
        }

        public static void Start(String appCast, bool forceUpdate)
        {
            // Read here, on the calling thread, because the background worker that runs the check
            // has no message loop of its own.
            IsWinFormsApplication = Application.MessageLoop;
            AppCastURL = appCast;     
            ForceUpdate = forceUpdate;
            // The check runs on a background worker so the network call and registry reads do not
            // block the caller.
            var updateXmlWorker = new BackgroundWorker();
            updateXmlWorker.DoWork += BackgroundWorkerDoWork;
            updateXmlWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs off the UI thread. Every dialog it raises is started on a separate STA thread and
        /// then invoked onto the first open form.
        /// </summary>
        private static void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            ServerError error;

            // Assembly details
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            // The company and title attributes choose the registry path. Without a company the
            // path becomes Software\<title>\AutoUpdater.
            var companyAttribute = (AssemblyCompanyAttribute)GetAttribute(entryAssembly, typeof(AssemblyCompanyAttribute));
            var titleAttribute = (AssemblyTitleAttribute)GetAttribute(entryAssembly, typeof(AssemblyTitleAttribute));
            // Falls back to the assembly name when no title attribute is present.
            AppTitle = titleAttribute != null ? titleAttribute.Title : entryAssembly.GetName().Name;
            String appCompany = companyAttribute != null ? companyAttribute.Company : String.Empty;
            RegistryLocation = !String.IsNullOrEmpty(appCompany)
                ? string.Format(@"Software\{0}\{1}\AutoUpdater", appCompany, AppTitle) : string.Format(@"Software\{0}\AutoUpdater", AppTitle);

            // Check registry
            RegistryKey updateKey = Registry.CurrentUser.OpenSubKey(RegistryLocation);
            if (updateKey != null)
            {
                // check remindlater
                object remindLaterDateTime = updateKey.GetValue("remindlater");
                // A forced check ignores the remind-later date. The stored value is always parsed
                // with en-US rules, so it reads back the same whatever the machine culture is.
                if (remindLaterDateTime != null && !ForceUpdate)
                {
                    DateTime remindLater = Convert.ToDateTime(remindLaterDateTime.ToString(), CultureInfo.CreateSpecificCulture("en-US"));
                    // Returns before the reminder time without raising CheckForUpdateEvent, so
                    // subscribers get no call in this case.
                    if (DateTime.Compare(DateTime.Now, remindLater) < 0)
                    {
                        return;
                    }
                }
            }

            // -----------------------

            InstalledVersion = entryAssembly.GetName().Version;

            // Get software last version
            SoftwareResult lastSoftware = JalvirixServer.GetSoftwareLastVersion("MAPS", out error);
            // Server fields are stored only on success. On failure CurrentVersion keeps whatever
            // an earlier check set.
            if (error == ServerError.NONE && lastSoftware != null)
            {
                CurrentVersion = new Version(lastSoftware.version);
                ChangeLogURL = lastSoftware.changelog;
                DownloadURL = lastSoftware.url;
            }
            else if (ForceUpdate)
            {
                // Error dialogs need an STA thread, and only a forced check reports a server
                // error. A normal check fails silently.
                var thread = new Thread(() => { ShowNOkMessage(error); });
                thread.CurrentUICulture = thread.CurrentCulture = CurrentCulture ?? Application.CurrentCulture;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                return;
            }

            // Without a known server version there is nothing to compare, so the method returns
            // and no event is raised.
            if (CurrentVersion == null)
            {
                return;
            }

            // Reload registry
            if (updateKey != null)
            {
                // The skip data is read only when the key already existed when the check began.
                object skipValue = updateKey.GetValue("skip");
                object version = updateKey.GetValue("version");
                if (skipValue != null && version != null)
                {
                    var skip = skipValue.ToString();
                    var skipVersion = new Version(version.ToString());

                    // The user skipped this version or a later one. A forced check still goes on.
                    if (skip.Equals("1") && CurrentVersion <= skipVersion && !ForceUpdate)
                    {
                        return;
                    }

                    // A release newer than the skipped one clears the skip flag and records the
                    // new version, so the user is asked again.
                    if (CurrentVersion > skipVersion)
                    {
                        RegistryKey updateCheckKey = Registry.CurrentUser.CreateSubKey(RegistryLocation);
                        if (updateCheckKey != null)
                        {
                            updateCheckKey.SetValue("version", CurrentVersion.ToString());
                            updateCheckKey.SetValue("skip", 0);
                        }
                    }
                }

                // Close the key
                updateKey.Close();
            }

            // -----------------------

            var args = new UpdateInfoEventArgs
                {
                    DownloadURL = DownloadURL,
                    ChangelogURL = ChangeLogURL,
                    CurrentVersion = CurrentVersion,
                    InstalledVersion = InstalledVersion,
                    IsUpdateAvailable = false
                };

            // Check
            if (CurrentVersion > InstalledVersion && VersioningUtils.IsOfficialVersion(CurrentVersion.ToString()))
            {
                args.IsUpdateAvailable = true;  

                // With a subscriber attached, the built-in dialog is not shown and the subscriber
                // decides what to do.
                if (CheckForUpdateEvent == null)
                {
                    var thread = new Thread(() => { ShowUI(); });
                    thread.CurrentUICulture = thread.CurrentCulture = CurrentCulture ?? Application.CurrentCulture;
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                }
            }
            else if (ForceUpdate)
            {
                var thread = new Thread(() => { ShowOkMessage(); });
                thread.CurrentUICulture = thread.CurrentCulture = CurrentCulture ?? Application.CurrentCulture;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }

            // Raised on every path that reaches this point, including when no update is available.
            if (CheckForUpdateEvent != null)
            {
                CheckForUpdateEvent(args);
            }
        }

        /// <summary>
        /// Centers a box inside bounds. Example: X=100, Width=800, width=400 gives 100 + 400 - 200
        /// = 300.
        /// </summary>
        private static Point GetCenterLocation(Rectangle bounds, int width, int height)
        {
            int x = bounds.X + (bounds.Width / 2) - width / 2;
            int y = bounds.Y + (bounds.Height / 2) - height / 2;

            return new Point(x, y);
        }

        /// <summary>
        /// A relative URL in the node is resolved against baseUri. Absolute or malformed text is
        /// returned as it is, and a missing node gives an empty string.
        /// </summary>
        private static string GetURL(Uri baseUri, XmlNode xmlNode)
        {
            String url = xmlNode != null ? xmlNode.InnerText : String.Empty;

            if (!String.IsNullOrEmpty(url) && Uri.IsWellFormedUriString(url, UriKind.Relative))
            {
                var uri = new Uri(baseUri, url);
                if (uri.IsAbsoluteUri)
                {
                    url = uri.AbsoluteUri;
                }
            }

            return url;
        }

        /// <summary>
        /// Needs at least one open form, because Application.OpenForms[0] is both the invoke target
        /// and the centering reference.
        /// </summary>
        private static void ShowUI()
        {
            // The form is shown on the main thread.
            Application.OpenForms[0].Invoke(new Action(() =>
            {
                frmUpdateSoftware frm = new frmUpdateSoftware(false);
                var bounds = Application.OpenForms[0].Bounds;

                //center the form
                frm.StartPosition = FormStartPosition.Manual;
                frm.Location = GetCenterLocation(bounds, frm.Width, frm.Height);

                // Show only if no frmUpdateSoftware form is already open
                bool isAlreadyOpen = false;
                // Only one update dialog may be open at a time. A second request is dropped.
                foreach (Form form in Application.OpenForms)
                {
                    if (form.GetType() == typeof(frmUpdateSoftware))
                    {
                        isAlreadyOpen = true;
                    }
                }

                if (!isAlreadyOpen)
                {
                    frm.ShowDialog();
                }
            }));         
        }

        private static void ShowOkMessage()
        {
            Application.OpenForms[0].Invoke(new MethodInvoker(() => {
                MetroMessageBox.Show(Application.OpenForms[0], Resources.message_MAPSupToDate, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }));
        }

        private static void ShowNOkMessage(ServerError error)
        {
            string message;
            // Error codes without a mapped resource show an empty message.
            switch (error)
            {
                case ServerError.ERROR_CONNECTING: message = Resources.error_serverConnecting; break;
                case ServerError.ERROR_JSON: message = Resources.error_serverJson; break;
                case ServerError.ERROR_NOTFOUND: message = Resources.error_serverNotFound; break;
                case ServerError.ERROR_REQUEST: message = Resources.error_serverRequest; break;
                default: message = ""; break;
            }

            Application.OpenForms[0].Invoke(new MethodInvoker(() => {
                MetroMessageBox.Show(Application.OpenForms[0], message, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }));
        }

        /// <summary>
        /// Returns the first matching attribute, or null when the assembly has none.
        /// </summary>
        private static Attribute GetAttribute(Assembly assembly, Type attributeType)
        {
            object[] attributes = assembly.GetCustomAttributes(attributeType, false);
            if (attributes.Length == 0)
            {
                return null;
            }

            return (Attribute)attributes[0];
        }

        /// <summary>
        /// Starts downloading the update and opens the download dialog window for user.
        /// </summary>
        public static bool DownloadUpdate()
        {
            // The dialog downloads from the DownloadURL of the last successful check.
            frmDownloadUpdateDlg frm = new frmDownloadUpdateDlg(JalvirixUpdater.DownloadURL, true, "");

            try
            {
                frm.ShowDialog();
                // Returns false on Cancel or when the dialog throws TargetInvocationException, and
                // true otherwise.
                if (frm.DialogResult == DialogResult.Cancel)
                {
                    return false;
                }
                return true;
            }
            catch (TargetInvocationException)
            {
                return false;
            }

        }

        /// <summary>
        /// Whether the user may select the remind later time span.
        /// </summary>
        public static bool LetUserSelectRemindLater = true;

        /// <summary>
        /// RemindLaterAt and RemindLaterTimeSpan will schedule the next reminder for user after RemindLaterAt amount in RemindLaterFormat has passed 
        /// Basically in this example, it will remind user again in 2 days if he pressed remind later.
        /// </summary>
        public static int RemindLaterAt = 2;

        /// <summary>
        /// RemindLaterAt and RemindLaterTimeSpan will schedule the next reminder for user after RemindLaterAt amount in RemindLaterFormat has passed 
        /// Basically in this example, it will remind user again in 2 days if he pressed remind later.
        /// </summary>
        public static RemindLaterFormat RemindLaterTimeSpan = RemindLaterFormat.Days;

        internal static bool IsOpened = false;
    }
}
