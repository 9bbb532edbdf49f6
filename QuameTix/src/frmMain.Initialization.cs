/*
 * Builds and prepares the main window, loads a project file into its controls, and decides whether
 * the window may close. The constructor reads the saved language first, because the designer-built
 * controls take their texts from resources in the current UI culture. It then applies OEM colours
 * and visibility, sets up the grids, menus and clock, and opens a project passed on the command
 * line once the window is shown. InitializeProject parses a project file and fills the project,
 * connection, header and device fields in a fixed order, stopping at the first step that fails.
 * The FormClosing handler cancels the close unless a running transfer is stopped, the project is
 * saved and the device is disconnected, in that order.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using MetroFramework.Components;
using MetroFramework.Forms;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.IO;
using ClosedXML.Excel;
using System.Reflection;
using System.Linq;
using System.Threading;
using System.Timers;
using WeifenLuo.WinFormsUI.Docking;
using QuameTix.JalvirixUtils;
using MetroFramework;
using System.Xml.Serialization;
using QuameTix.Common;
using System.Globalization;
using CSharpAnalytics;
using Microsoft.VisualBasic;
using System.Management;
using System.Resources;

namespace QuameTix
{
    public partial class frmMain : MetroForm
    {
        private string deviceInfo = "";
        private bool isLoading = true;
        private bool isReadyForUpdate = true;
        /// <summary>
        /// Reflection is used because OnValidating and OnValidated are protected members of
        /// Control. Invoking these MethodInfo objects on a control raises that control's Validating
        /// or Validated event.
        /// </summary>
        private MethodInfo onValidating = typeof(Control).GetMethod("OnValidating", BindingFlags.Instance | BindingFlags.NonPublic);
        private MethodInfo onValidated = typeof(Control).GetMethod("OnValidated", BindingFlags.Instance | BindingFlags.NonPublic);

        #region Init

        /// <summary>
        /// args[0] is taken as a project path. args[1], when present, is parsed as a boolean
        /// relaunch flag.
        /// </summary>
        public frmMain(string[] args)
        {
            Graphics g = CreateGraphics();

            // First of all, check configuration file
            ProjectUtils.CheckConfigFile();

            // The mode is set to IDLE before anything else runs. InitializeProject sets it to IDLE
            // again after a successful load.
            appMode = AppMode.IDLE;
            _loadSignalsMutex = new System.Threading.Mutex();

            // Load configuration
            mConfig = new JalvirixConfig();

            // Must run after mConfig is created, since it reads the saved language from it. Must
            // also run before InitializeComponent, so that the controls it builds take their texts
            // in the chosen culture.
            LoadLanguageOnInit();

            InitializeComponent();
            // These three lists stay empty until InitializeProject replaces them with the parser's
            // column lists.
            internalColumns = new List<XmlColumn>();
            externalColumns = new List<XmlColumn>();
            extraColumns = new List<XmlColumn>();
            // The pages are captured by position right after InitializeComponent. This depends on
            // the designer's tab order: index 3 is kept as the extra page and index 2 as the
            // external page.
            extraTabPage = ct_configControlTab.TabPages[3];
            externalTabPage = ct_configControlTab.TabPages[2];

            // Set required resources for the specific OEM
            SetOEMResources();

            // Set the required properties for the specific OEM
            SetOEMProperties();

            // Set window's title
            Text = JalvirixOem.ApplicationName + " - " + VersioningUtils.GetSWVersion();

            // Set window's border style to none
            BorderStyle = MetroFormBorderStyle.None;
            // Called after the border style is set to None, so the change to the property takes
            // effect.
            ApplyBorderStyle();

            // Setting up analytics
            InitializeAnalytics();

            ms_generalMenu.Renderer = new MyToolStripProfessionalRenderer();

            // The log-folder entry is hidden and disabled, and the drop-down is shrunk by that
            // entry's height. AutoSize is then switched off so the drop-down keeps the reduced
            // height.
            projectToolStripMenuItem.DropDownItems["ts_openLogFldr"].Visible = false;
            projectToolStripMenuItem.DropDownItems["ts_openLogFldr"].Enabled = false;
            projectToolStripMenuItem.DropDown.Height -= projectToolStripMenuItem.DropDownItems["ts_openLogFldr"].Height;
            projectToolStripMenuItem.DropDown.AutoSize = false;
            // Set languages
            SetLanguages();
            // Falls back to "en" when no language is saved in section "SW". This is the same key
            // and default that LoadLanguageOnInit and ChangeLanguage use.
            SetLanguageCheck(mConfig.GetConfigParam("Language", "en", "SW"));

            // DoubleBuffered is protected on Control, so it can only be set through reflection.
            // Turning it on makes the grid paint off-screen, which reduces flicker while many rows
            // are redrawn.
            dgv_signals.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(dgv_signals, true, null);

            dgv_deviceInfo.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(dgv_deviceInfo, true, null);

            isMaximized = 2;
            WindowState = FormWindowState.Maximized;

            SetCustomToolTips();

            // Start timer to show local time
            StartTimer();

            ms_generalMenu.Visible = false;
            tp_mainTab.ImageIndex = 0;
            tp_configTab.ImageIndex = 2;
            tp_signalsTab.ImageIndex = 4;
            tp_uploadDownload.ImageIndex = 1;
            tp_diagnosticTab.ImageIndex = 3;

            // Avoid window freeze
            DisableProcessWindowsGhosting();

            // Set DataGrid height for 'Filters' row
            dgv_signals.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            // Doubling the fixed header height, and aligning the header text to the bottom, leaves
            // the upper half of each header cell free for the filter row.
            dgv_signals.ColumnHeadersHeight = dgv_signals.ColumnHeadersHeight * 2;
            dgv_signals.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.BottomCenter;

            // With no arguments, the window starts empty and no project is opened.
            if (args.Length != 0)
            {
                //Check if relaunch with new version
                bool shouldCheckNewVersion = false;
                if (args.Length > 1)
                {
                    // Convert.ToBoolean accepts only "true" or "false", in any letter case. Any
                    // other text throws here, inside the constructor.
                    shouldCheckNewVersion = Convert.ToBoolean(args[1]);
                }
                // You are supposed to open an existent file
                if (System.IO.File.Exists(args[0]) && args[0].ToString().ToLower().EndsWith(PROJECT_EXTENSION))
                {
                    // The signals load on worker threads that hand their rows to the grid through Invoke, which needs the window's handle: open once it is shown.
                    Shown += (sender, e) => LoadProjectOnInit(args[0], shouldCheckNewVersion);
                }
                // You aren't
                else
                {
                    // Reached when the path does not exist or does not end with the project
                    // extension. The path is lowercased before the extension check, so "A.EXT"
                    // matches just as "a.ext" does.
                    JalvirixLog.WriteWarning(string.Format("Failed to open {0}", args[0]), ActionType.Project);
                    // When a relaunch was asked for and the file can't be opened, the window
                    // closes as soon as it is shown. Close is deferred to Shown because the window
                    // is not yet displayed during construction.
                    if (shouldCheckNewVersion)
                    {
                        // Cleared so the close that follows does not find unsaved work to handle.
                        NeedSave = false;
                        Shown += (s, e) => Close();
                    }
                }
            }

            LoadConfigParams();

            // Load if user has personalized analytics info collection
            JalvirixAnalytics.LoadUserEnabledAnalytics(mConfig);

            //Starting tabOrderManager
            var tabOrderManager = new TabOrderManager(this);
            // Built last, after every control has been created and configured, so the tab order
            // covers all of them.
            tabOrderManager.SetTabOrder();
        }

        /// <summary>
        /// LanguagesSupported is a ';'-separated list of item positions in the language menu, and
        /// each listed item is made visible. For example, "0;3" shows the first and the fourth
        /// entries. A non-numeric part throws FormatException, and a position past the last item
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private void SetLanguages()
        {
            // Setting languages from OEM obtained languages
            string[] languages = JalvirixOem.LanguagesSupported.Split(';');
            foreach (string language in languages)
            {
                int i = Convert.ToInt32(language);
                languageToolStripMenuItem.DropDownItems[i].Visible = true;
            }

        }

        /// <summary>
        /// Puts the check image on the menu item matching the language code. An unknown code marks
        /// English, which matches the "en" fallback in LoadLanguageOnInit. No other item's image is
        /// cleared, so the method relies on being called once, on a fresh menu.
        /// </summary>
        private void SetLanguageCheck(string language)
        {
            switch (language)
            {
                case "es":
                    españolToolStripMenuItem.Image = JalvirixOem.CheckLanguageImage;
                    break;

                case "en":
                    englishToolStripMenuItem.Image = JalvirixOem.CheckLanguageImage;
                    break;

                case "zh":
                    chineseToolStripMenuItem.Image = JalvirixOem.CheckLanguageImage;
                    break;

                case "ru":
                    rusoToolStripMenuItem.Image = JalvirixOem.CheckLanguageImage;
                    break;

                case "de":
                    alemanToolStripMenuItem.Image = JalvirixOem.CheckLanguageImage;
                    break;

                case "fr":
                    francesToolStripMenuItem.Image = JalvirixOem.CheckLanguageImage;
                    break;

                case "pl":
                    polacoToolStripMenuItem.Image = JalvirixOem.CheckLanguageImage;
                    break;

                default:
                    englishToolStripMenuItem.Image = JalvirixOem.CheckLanguageImage;
                    break;
            }

        }

        /// <summary>
        /// Does nothing when the chosen code equals the saved one. Otherwise it switches the
        /// culture, saves the code and tells the user a restart is needed, because controls that
        /// are already built keep their current texts.
        /// </summary>
        private void ChangeLanguage(string language)
        {
            try
            {
                if (language != mConfig.GetConfigParam("Language", "en", "SW"))
                {
                    switch (language)
                    {
                        // Only the seven listed codes get their own culture, and any other code
                        // becomes "en". Either way, the raw code is what gets saved below, and at
                        // the next start LoadLanguageOnInit maps an unknown code to "en" again.
                        case "es": System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("es"); break;

                        case "en": System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("en"); break;

                        case "zh": System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh"); break;

                        case "ru": System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru"); break;

                        case "de": System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("de"); break;

                        case "fr": System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr"); break;

                        case "pl": System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("pl"); break;

                        default: System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("en"); break;
                    }



                    // The defaults cover threads created later, for example the worker threads.
                    // The formatting culture is also set to the UI language, so with "de" a number
                    // such as 1.5 formats as "1,5" on those threads.
                    CultureInfo.DefaultThreadCurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                    CultureInfo.DefaultThreadCurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                    mConfig.SaveConfigParam("Language", language, "SW");
                    MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_restartRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception e)
            {
                // A failure is only logged, with no rollback: if the culture was already switched
                // but saving failed, the session keeps the new culture and the old saved value.
                JalvirixLog.WriteError("Unable to change language. Error info: " + e.Message, ActionType.None);
            }
        }

        /// <summary>
        /// Applies the saved language to the UI thread and sets it as the default for new threads.
        /// It duplicates the mapping in ChangeLanguage, but it neither compares nor saves nor
        /// prompts.
        /// </summary>
        private void LoadLanguageOnInit()
        {
            try
            {
                switch (mConfig.GetConfigParam("Language", "en", "SW"))
                {
                    case "es": System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("es"); break;

                    case "en": System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("en"); break;

                    case "zh": System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh"); break;

                    case "ru": System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru"); break;

                    case "de": System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("de"); break;

                    case "fr": System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr"); break;

                    case "pl": System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("pl"); break;

                    default: System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("en"); break;
                }

                CultureInfo.DefaultThreadCurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                CultureInfo.DefaultThreadCurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to set language. Error info: " + e.Message, ActionType.None);
                // The fallback sets only the current thread's UI culture to English. The thread
                // defaults keep whatever value they had.
                System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
            }
        }

        /// <summary>
        /// Sends a raw string to the device, then echoes it with a "&lt; " prefix to the diagnostic
        /// view that matches its first character. For example, "1ABC" appears as "&lt; 1ABC" in the
        /// external view.
        /// </summary>
        private void SendStringToDevice(string s)
        {
            Exception exceptionSending = null;
            try
            {
                _mComm.SendString(s, false);
                string infoToSend = "< " + s;

                // A leading "0" routes the echo to the internal view and a leading "1" to the
                // external view; anything else goes to the console view.
                if (s.StartsWith("0"))
                {
                    _frmDiagnosticInternal.WriteInformation(infoToSend, true);
                }
                else
                {
                    if (s.StartsWith("1"))
                    {
                        _frmDiagnosticExternal.WriteInformation(infoToSend, true);
                    }
                    else
                    {
                        _frmDiagnosticConsole.WriteInformation(infoToSend, true);
                    }
                }
            }
            catch (Exception e)
            {
                // An exception from the send or from the echo is kept and logged after the try
                // block. It is not rethrown, so the caller cannot tell whether the send failed. If
                // the send itself throws, nothing is echoed.
                exceptionSending = e;
            }

            if (exceptionSending != null)
            {
                JalvirixLog.WriteError(string.Format("Unable to send string '{0}' to device ", s), exceptionSending);
            }
        }

        /// <summary>
        /// Applies the OEM corporate colour to the menu, the shrink button and the signal grid's
        /// selection highlight, and applies the OEM window icon.
        /// </summary>
        private void SetOEMResources()
        {
            ms_generalMenu.BackColor = JalvirixOem.CorporativeColor;
            b_shrink.BackColor = JalvirixOem.CorporativeColor;
            dgv_signals.DefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            dgv_signals.RowsDefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            this.Icon = JalvirixOem.Icon;
        }

        /// <summary>
        /// Adapts the start page to the OEM options. It hides modules the OEM does not offer and,
        /// when the news module is absent, closes the gap it leaves.
        /// </summary>
        private void SetOEMProperties()
        {
            // If there is no news module, move upwards the rest of the modules and hide the news panel
            if (!JalvirixOem.NewsAvailable)
            {
                p_moduleNews.Visible = false;
                p_news.Visible = false;
                // Each of the three remaining module panels moves up by 70 pixels and keeps its X
                // position; for example, a panel at Y=250 ends at Y=180.
                p_moduleStart.Location = new Point(p_moduleStart.Location.X, p_moduleStart.Location.Y - 70);
                p_moduleRecent.Location = new Point(p_moduleRecent.Location.X, p_moduleRecent.Location.Y - 70);
                p_moduleImport.Location = new Point(p_moduleImport.Location.X, p_moduleImport.Location.Y - 70);

                // If there is internet connection, navigate to OEM's url. Hide otherwise
                if (CommonUtils.CheckConnection(JalvirixOem.NewsURL))
                {
                    wb_news.Visible = true;
                    wb_news.Url = new Uri(JalvirixOem.NewsURL);
                }
                else
                {
                    wb_news.Visible = false;
                }
            }

            // If there is no import option, then hide it
            if (!JalvirixOem.ImportAvailable)
            {
                p_moduleImport.Visible = false;
            }

            // If there are no updates available, then hide the corresponding option
            if (!JalvirixOem.CheckForUpdateAvailable)
            {
                checkForUpdatesToolStripMenuItem.Visible = false;
            }
        }

        /// <summary>
        /// Ticks once per second. The handler is attached each time the method runs, and the
        /// constructor calls it exactly once.
        /// </summary>
        private void StartTimer()
        {
            t_clock.Interval = 1000; // Time in ms
            t_clock.Tick += new EventHandler(t_Tick);
            t_clock.Enabled = true;
        }

        private void t_Tick(object sender, EventArgs e)
        {
            // In a custom format string, "/" and ":" are replaced by the current culture's date
            // and time separators, so the text can vary with the chosen language.
            l_timeClock.Text = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
        }

        /// <summary>
        /// Every text comes from Properties.Resources, so it is looked up in the UI culture that
        /// LoadLanguageOnInit set before this call. tt_signals is replaced with a new, empty
        /// tooltip.
        /// </summary>
        private void SetCustomToolTips()
        {
            tt_signals = new MetroToolTip();

            tt_common.SetToolTip(b_subConnect, Properties.Resources.tooltip_b_connect);
            tt_common.SetToolTip(b_connect, Properties.Resources.tooltip_b_connect);
            tt_common.SetToolTip(b_moveDown, Properties.Resources.tooltip_b_moveDown);
            tt_common.SetToolTip(b_moveUp, Properties.Resources.tooltip_b_moveUp);
            tt_common.SetToolTip(b_Check, Properties.Resources.tooltip_b_check);
            tt_common.SetToolTip(b_insertMultipleRows, Properties.Resources.tooltip_b_insertMultipleRows);
            tt_common.SetToolTip(b_insertRow, Properties.Resources.tooltip_b_inertRow);
            tt_common.SetToolTip(b_deleteRow, Properties.Resources.tooltip_b_deleteRow);
            tt_common.SetToolTip(b_import, Properties.Resources.tooltip_b_import);
            tt_common.SetToolTip(b_export, Properties.Resources.tooltip_b_export);
            tt_common.SetToolTip(b_signalsConfig, Properties.Resources.tooltip_b_signalsConfig);

            tt_common.SetToolTip(b_Receive, Properties.Resources.tooltip_b_projectReceive);
            tt_common.SetToolTip(b_send, Properties.Resources.tooltip_b_XBLGenerate);
            tt_common.SetToolTip(b_signalsFontSize, Properties.Resources.tooltip_b_signalsFontSize);

            tt_common.SetToolTip(tb_projectName, Properties.Resources.tooltip_tb_projectName);
            tt_common.SetToolTip(tb_connectionPwd, Properties.Resources.tooltip_tb_connectionPwd);
            tt_common.SetToolTip(tb_configName, Properties.Resources.tooltip_tb_configDescription);
            tt_common.SetToolTip(tb_configPwd, Properties.Resources.tooltip_tb_configPwd);
            tt_common.SetToolTip(tb_configGateway, Properties.Resources.tooltip_tb_configGateway);
            tt_common.SetToolTip(tb_configNetMask, Properties.Resources.tooltip_tb_configNetMask);
            tt_common.SetToolTip(tb_configIP, Properties.Resources.tooltip_tb_configIP);
            tt_common.SetToolTip(cb_configDHCP, Properties.Resources.tooltip_cb_configDHCP);
            tt_common.SetToolTip(b_disconnect, Properties.Resources.tooltip_b_disconnect);

            tt_common.SetToolTip(tb_projectDescription, Properties.Resources.tooltip_tb_projectDescription);

            tt_common.SetToolTip(b_refresh, Properties.Resources.tooltip_b_refresh);
            tt_common.SetToolTip(b_refresh, Properties.Resources.tooltip_b_refresh);
            tt_common.SetToolTip(b_configConversions, Properties.Resources.tooltip_b_configConversions);

        }
        #endregion

        #region Functions

        #region Closing events

        /// <summary>
        /// FormClosing handler. Setting Cancel keeps the window open whenever any step before
        /// closing refuses.
        /// </summary>
        private void onClose(object sender, FormClosingEventArgs e)
        {
            if (!BeforeCloseActions())
            {

                e.Cancel = true;
            }
        }

        /// <summary>
        /// Returns true only when the window may close. The order matters: the transfer is handled
        /// first, then saving, and only after a successful save are the device disconnected and the
        /// window position stored. Because of this, a close that is cancelled leaves the connection
        /// untouched.
        /// </summary>
        private bool BeforeCloseActions()
        {
            
            if (_mComm != null && _mComm.IsTransfering())
            {
                DialogResult ret = MetroMessageBox.Show(this, Properties.Resources.message_transferInProgress, "", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Both No and Cancel keep the window open and leave the transfer running.
                if (ret == DialogResult.Cancel || ret == DialogResult.No)
                {
                    return false;
                }
                else if (ret == DialogResult.Yes)
                {
                    // The connection-loss handler is detached before the forced stop. This keeps a
                    // loss raised while stopping from reaching CommLossConnection during the
                    // close.
                    _mComm.ConnectionLoss -= CommLossConnection;
                    _mComm.ForceStopTransfering();
                }
            }
            // When saving does not complete, the close is refused and nothing further is done.
            if (!SaveProject())
            {
                return false;
            }
         
            DisconnectFromDevice();
            StoreLocationAndSize();
            return true;
        }
        #endregion

        #region Project

        /// <summary>
        /// Writes only the project file name into Text. The application name and version go into
        /// AppName instead, replacing the title that the constructor set.
        /// </summary>
        private void SetCaptionText(string projectFilename = "")

        {
            IsMainForm = true;
            AppName = string.Format("{0} - {1}", JalvirixOem.ApplicationName, QuameTix.JalvirixUtils.VersioningUtils.GetSWVersion());

            if (string.IsNullOrEmpty(projectFilename))
            {
                // The argument falls back to saveFileName. If that is empty too, a single-space
                // placeholder is used.
                projectFilename = saveFileName;
            }

            if (string.IsNullOrEmpty(projectFilename))
            {
                projectFilename = " ";
            }

            string caption = "";
            // Names of one character or less, including the " " placeholder, give an empty
            // caption. For example, with no argument and no saveFileName, Text becomes "".
            if (projectFilename.Length > 1)
            {
                caption = projectFilename;
            }
            this.Text = caption;

        }

        /// <summary>
        /// Returns true only when the file parses and every setup step succeeds. On success,
        /// mProject, the three column lists and the form fields reflect the new project.
        /// </summary>
        private bool InitializeProject(string filename)
        {
            // Parse the project and if is valid, then set up the View
            ProjectParser mParser = new ProjectParser();
            Project_Error mError;
            string extraInformation = "";

            if (!mParser.InitializeProject(filename, out mError))
            {
                IWin32Window mDialogOwner = null;
                MessageBoxButtons mButtons = MessageBoxButtons.OK;
                Action mDelegate = null;

                // Each parser error chooses a dialog owner and a message. Only VERSION offers
                // Yes/No, and answering Yes starts the updater against the OEM update URL. The
                // method returns false whatever the answer.
                switch (mError)
                {
                    case Project_Error.INVALID_PROJECT:
                        mDialogOwner = TopLevelControl;
                        extraInformation = Properties.Resources.message_errorInvalidProject;
                        break;

                    case Project_Error.NOT_RELEASE:
                        mDialogOwner = TopLevelControl;
                        extraInformation = Properties.Resources.message_projectNotInRelease;
                        break;

                    case Project_Error.OEM_REJECT:
                        mDialogOwner = this;
                        extraInformation = Properties.Resources.message_OEM_reject;
                        break;

                    case Project_Error.VERSION:
                        mDialogOwner = TopLevelControl;
                        extraInformation = Properties.Resources.message_newerMapsVersion;
                        mButtons = MessageBoxButtons.YesNo;
                        mDelegate = () =>
                        {
                            JalvirixUpdater.Start(JalvirixOem.UpdateURL, true);
                        };
                        break;
                }

                if (MetroMessageBox.Show(mDialogOwner, extraInformation, "", mButtons, MessageBoxIcon.Asterisk) == DialogResult.Yes && mDelegate != null)
                {
                    mDelegate();
                }

                return false;

            }
            else
            {
                // The fields below may be filled from a worker thread. Where InvokeRequired is
                // true, each assignment is marshalled to the UI thread with Invoke, which blocks
                // until it has run.
                mProject = mParser.Project;

                // SET CAPTION
                if (tb_projectName != null)
                {
                    if (tb_projectName.InvokeRequired)
                    {
                        this.Invoke(new Action(() =>
                        {
                            tb_projectName.Text = mProject.ProjectName;
                        }));
                    }
                    else
                    {
                        tb_projectName.Text = mProject.ProjectName;
                    }
                }

                if (tb_projectDescription != null)
                {
                    if (tb_projectDescription.InvokeRequired)
                    {
                        this.Invoke(new Action(() =>
                        {
                            tb_projectDescription.Text = mProject.ProjectDescription;
                        }));
                    }
                    else
                    {
                        tb_projectDescription.Text = mProject.ProjectDescription;
                    }
                }
                if (tb_compatibleDevice != null)
                {
                    if (tb_compatibleDevice.InvokeRequired)
                    {
                        this.Invoke(new Action(() =>
                        {
                            tb_compatibleDevice.Text = mProject.OrderCode;
                        }));
                    }
                    else
                    {
                        tb_compatibleDevice.Text = mProject.OrderCode;
                    }
                }


                // Called with no argument, so the caption falls back to saveFileName.
                SetCaptionText();

                if (pb_logoJalvirix != null)
                {
                    if (pb_logoJalvirix.InvokeRequired)
                    {
                        this.Invoke(new Action(() =>
                        {
                            pb_logoJalvirix.BackgroundImage = JalvirixOem.GetLogo;
                            pb_logoJalvirix.Size = JalvirixOem.GetLogoSize;
                        }));
                    }
                    else
                    {
                        pb_logoJalvirix.BackgroundImage = JalvirixOem.GetLogo;
                        pb_logoJalvirix.Size = JalvirixOem.GetLogoSize;
                    }
                }

                Invalidate();

                // Each call attaches these handlers to the newly parsed Project object, so the
                // handlers are not doubled on any one project.
                mProject.UpdateSignalsGridView += UpdateSignalsGridView;
                mProject.UpdateThisSignalGridView += UpdateThisSignalGridView;
                mProject.UpdateNeedSave += UpdateNeedSave;
                mProject.AutoEnumKNXColMainHandler += AutoEnumKNXColMainHandler;
                mProject.AutoEnumColMainHandler += AutoEnumColMainHandler;
                mProject.StopUpdateSignalsGridView += StopUpdateSignalsGridView;
                mProject.AutoEnumASCIIColMainHandler += AutoEnumASCIIColMainHandler;

                // Set up Connection
                bool mConnectionSetup = false;
                // SetConnectionControls always returns true when it completes. An exception is
                // swallowed, so a false result or an exception leads to the same invalid-project
                // message and a false return.
                try
                {
                    mConnectionSetup = SetConnectionControls();
                }
                catch
                {
                }
                if (!mConnectionSetup)
                {
                    MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_errorInvalidProject, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                // Set Up header files 
                GC.Collect(4, GCCollectionMode.Optimized);
                bool mHeaderSetUp = false;
                try
                {
                    // The same pattern applies to the header step; for example, an out-of-range
                    // license index is reported here as an invalid project.
                    mHeaderSetUp = SetHeaderControls();
                }
                catch
                {
                }
                if (!mHeaderSetUp)
                {
                    MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_errorInvalidProject, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                // Set up IBOX controls
                bool mConfigSetup = false;
                try
                {
                    mConfigSetup = SetIBOXControls();
                }
                catch
                {
                }
                if (!mConfigSetup)
                {
                    MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_errorInvalidProject, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                // If everything went fine, init project
                bool mInitProject = false;

                Exception mException = null;
                try
                {
                    // The need-save flag of the selected tab is cleared because the project was
                    // just loaded. The empty column lists created in the constructor are replaced
                    // by the parser's lists.
                    appMode = AppMode.IDLE;
                    UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, false);

                    internalColumns = mParser.InternalColumns;
                    externalColumns = mParser.ExternalColumns;
                    extraColumns = mParser.ExtraColumns;

                    mInitProject = true;
                }
                catch (Exception e)
                {
                    mException = e;
                }

                // Only this last step resets mProject to null on failure. It also logs the
                // exception before showing the message.
                if (mException != null)
                {
                    JalvirixLog.WriteError(Properties.Resources.message_errorInvalidProject, mException);
                    MetroMessageBox.Show(this, Properties.Resources.message_errorInvalidProject, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    mProject = null;
                    mInitProject = false;
                }

                return mInitProject;
            }
        }

        /// <summary>
        /// For a USB project the device name is shown as stored. For an IP project the address and
        /// port are combined into one text, and an empty address leaves the field blank.
        /// </summary>
        private bool SetConnectionControls()
        {
            tb_connectionPwd.Text = mProject.ConnectionPwd;

            //configuramos para compatibilidad con versiones viejas
            if (mProject.ConnectionUSB)
            {
                rb_connectionIP.Checked = false;
                rb_connectionUSB.Checked = true;
                tb_connectionDevice.Text = mProject.ConnectionDevice;
            }
            else
            {
                rb_connectionIP.Checked = true;
                rb_connectionUSB.Checked = false;
                if (!string.IsNullOrEmpty(mProject.ConnectionDevice))
                    tb_connectionDevice.Text = TypeUtils.ConvertIPPortToString(mProject.ConnectionDevice, mProject.ConnectionPort);
                else
                    tb_connectionDevice.Text = "";
            }
            return true;
        }

        /// <summary>
        /// Empty IP and net mask values are replaced with defaults on the project object itself,
        /// not only in the text boxes, so the defaults become part of the project. Any exception
        /// here reaches InitializeProject, which reports the project as invalid.
        /// </summary>
        private bool SetIBOXControls()
        {
            // assign default values
            if (String.IsNullOrEmpty(mProject.ConfigIP))
                mProject.ConfigIP = "192.168.100.246";

            if (String.IsNullOrEmpty(mProject.ConfigNetMask))
                mProject.ConfigNetMask = "255.255.255.0";


            tb_configName.Text = mProject.ConfigName;
            tb_configIP.Text = mProject.ConfigIP;
            tb_configNetMask.Text = mProject.ConfigNetMask;
            tb_configGateway.Text = mProject.ConfigGateway;
            cb_configDHCP.Checked = Convert.ToBoolean(mProject.ConfigDHCP);
            tb_configPwd.Text = mProject.ConfigPwd;


            return true;
        }

        /// <summary>
        /// Raised by the project whenever its data changes. It marks the currently selected main
        /// tab as needing a save.
        /// </summary>
        private void UpdateNeedSave(object sender, EventArgs e)
        {
            UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);
        }

        /// <summary>
        /// The sender must be an AutoEnumStruct, or the cast throws. The handler finds the first
        /// Signals_Tab_Utils among the specific controls, sets the object count to the number of
        /// selected grid cells and applies the enumeration. When no such control is present,
        /// nothing happens.
        /// </summary>
        private void AutoEnumColMainHandler(object sender, EventArgs e)
        {
            var autoEnumStruct = (AutoEnumStruct)sender;
            foreach (Control c in fl_specific_controls.Controls)
            {
                var control = c as Signals_Tab_Utils;
                if (control != null)
                {
                    autoEnumStruct.ObjectCount = dgv_signals.SelectedCells.Count;
                    control.ApplyAutoEnum(autoEnumStruct);
                    break;
                }
            }
        }

        /// <summary>
        /// Same search as AutoEnumColMainHandler, but only the selected-cell count is passed, and
        /// only the first matching control is used.
        /// </summary>
        private void AutoEnumKNXColMainHandler(object sender, EventArgs e)
        {
            foreach (Control c in fl_specific_controls.Controls)
            {
                var control = c as Signals_Tab_Utils;
                if (control != null)
                {
                    control.ApplyKnxEnum(dgv_signals.SelectedCells.Count);
                    break;
                }
            }
        }
        /// <summary>
        /// Same search again; the first matching control applies the ASCII enumeration with no
        /// arguments.
        /// </summary>
        private void AutoEnumASCIIColMainHandler(object sender, EventArgs e)
        {
            foreach (Control c in fl_specific_controls.Controls)
            {
                var control = c as Signals_Tab_Utils;
                if (control != null)
                {
                    control.ApplyAutoEnumASCII();
                    break;
                }
            }
        }

        /// <summary>
        /// Copies the header values into their controls. SelectedIndex accepts only -1 or a valid
        /// item index, so any other license mode throws. InitializeProject catches that and reports
        /// the project as invalid.
        /// </summary>
        private bool SetHeaderControls()
        {
            tb_projectDescription.Text = mProject.HeaderDescription;
            tb_configVersion.Text = mProject.HeaderVersion.ToString();
            tb_configCompatibility.Text = mProject.HeaderCompVersion.ToString();
            tb_configTimeStamp.Text = mProject.HeaderTimestamp;

            cb_configEndianness.Checked = mProject.HeaderEndianess;
            cb_configLicense.SelectedIndex = mProject.HeaderLicenseMode;
            tb_compatibilityID.Text = mProject.HeaderCompatibilityID;
            return true;
        }

        #endregion



        #endregion
    }
}
