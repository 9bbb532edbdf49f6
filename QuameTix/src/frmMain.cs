/*
 * Part of the main window class: it declares the window's connection, project, discovery,
 * diagnostic and designer-control fields, and a set of helpers that let worker threads update
 * controls. Each helper checks InvokeRequired. Off the UI thread it calls itself again through a
 * matching callback delegate passed to the form's Invoke; on the UI thread it sets the control
 * directly. Control.Invoke is synchronous, so a worker thread calling any helper blocks until the
 * UI thread has run the update. The rest of the code handles hover highlighting on the top and
 * left tab strips and reports tab selections to JalvirixAnalytics.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Runtime.Remoting;
using System.Threading;
using System.Windows.Forms;
using ClosedXML.Excel;
using QuameTix.JalvirixUtils;
using QuameTix.Projects;
using QuameTix.Properties;
using SelroTor;
using ListBox = System.Windows.Forms.ListBox;
using MessageBox = System.Windows.Forms.MessageBox;
using Timer = System.Windows.Forms.Timer;
using MetroFramework.Forms;
using MetroFramework.Controls;
using Newtonsoft.Json;
using DataFormats = System.Windows.Forms.DataFormats;

namespace QuameTix
{
    public partial class frmMain : MetroForm
    {
        private bool valueFormChanged;
        private const int MAX_ZIPLENGHT = 4194304;
        private const int CONNECTION_TIMEOUT_TCP = 12000;
        private const int CONNECTION_TIMEOUT_SERIAL = 4000;
        private const int MAX_LENGHT_CAPTION = 32;
        private AppMode appMode;
        private V6CommObject _mComm;
        private JalvirixServer mServer;
        private SelroTorLog mLog;
        private JalvirixConfig mConfig;
        private JalvirixProject mProject;
        private string templateProjectPath;
        private string saveProjectPath;
        private string saveFileName;
        private List<DiscoveredDevice> _discoveredDevices;
        private DiscoveredDevice connectedDevice;
        private Thread connectionTimeout;
        private Thread discoverThread;
        private frmDiagnosticConsole _frmDiagnosticConsole;
        private frmDiagnosticInternal _frmDiagnosticInternal;
        private frmDiagnosticExternal _frmDiagnosticExternal;
        private frmDiagnosticSignals _frmDiagnosticSignals;
        private frmDiagnosticBox _frmDiagnosticBox;
        private TabPage extraTabPage;
        private TabPage externalTabPage;
        private frmWizard _frmWizard;
        private frmDiscover _frmDiscover;
        private bool sendMutex;
        private List<XmlColumn> internalColumns;
        private List<XmlColumn> externalColumns;
        private List<XmlColumn> extraColumns;
        private bool forceStopUpdate;
        private int _threadsWaiting;
        private Mutex _loadSignalsMutex;
        private bool _hideDisabledSignals;
        private DataGridViewSelectedCellCollection selected;
        private CustomControlTabTop ct_mainControlTab;
        private TabPage tp_mainTab;
        private TabPage tp_configTab;
        private TabPage tp_diagnosticTab;
        protected internal ImageList imageList1;
        protected internal PictureBox pictureBox5;
        private WeifenLuo.WinFormsUI.Docking.DockPanel p_diagnostic;
        private CustomTabControlLeft ct_configControlTab;
        protected internal TabPage tabPage3;
        protected internal TabPage tabPage7;
        private MetroTextBox tb_configName;
        private MyMenuStrip ms_generalMenu;
        private ToolStripMenuItem lINKBOXToolStripMenuItem;
        private ToolStripMenuItem projectToolStripMenuItem;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private PictureBox pictureBox6;
        private ToolStripMenuItem ts_newProject;
        private ToolStripMenuItem ts_load;
        private ToolStripMenuItem ts_save;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem userGuideToolStripMenuItem;
        private MetroRadioButton rb_connectionUSB;
        private MetroRadioButton rb_connectionIP;
        private MetroButton b_connect;
        private MetroButton b_disconnect;
        private MetroTextBox tb_configTimeStamp;
        private MetroTextBox tb_configCompatibility;
        private MetroTextBox tb_configVersion;
        private CheckBox cb_configEndianness;
        private TabPage tp_uploadDownload;
        public Panel p_configInternal;
        public Panel p_configExternal;
        private PictureBox pb_logoJalvirix;
        private MetroProgressBar pb_transferXBL;
        private TransparentPanel p_welcomePanel;
        private LinkLabel link_LoadProject;
        private LinkLabel link_NewProject;
        private SplitContainer splitContainerMain;
        private WebBrowser wb_news;
        private LinkLabel link_news;
        private LinkLabel link_donwloadProject;
        private TabPage tp_signalsTab;
        private MetroButton b_Check;
        private NumericBoxEx n_rowsAdd;
        private MetroButton b_insertMultipleRows;
        private MetroButton b_insertRow;
        private MetroButton b_deleteRow;
        private DataGridView dgv_signals;
        private TransparentPanel p_connected;
        private ToolStripMenuItem ts_saveAs;
        public MetroFramework.Components.MetroToolTip tt_common;
        public DataGridView dgv_deviceInfo;
        private MetroButton b_Receive;
        private SignalsPanel p_signals;
        private MetroButton b_wizardNext;
        private MetroTextBox tb_connectionPwd;
        private MetroCheckBox cb_configDHCP;
        private Panel p_status;
        private PictureBox pb_checkSending;
        private PictureBox pb_checkGeneration;
        private PictureBox pb_checkProject;
        private PictureBox pb_checkConnected;
        private Button b_back;
        private MetroTextBox tb_configPwd;
        private MetroTextBox tb_projectDescription;
        private MetroTextBox tb_compatibleDevice;
        private MetroFramework.Components.MetroToolTip tt_signals;
        private TabPage tabPage2;
        private MetroButton b_moveDown;
        private MetroButton b_moveUp;
        private MetroProgressSpinner mps_loading;
        private TransparentPanel p_welcomePanel2;
        private Timer t_clock;
        private ToolStripMenuItem ts_import;
        private ToolStripMenuItem ts_export;
        private ToolStripMenuItem ts_close;
        private MetroButton b_import;
        private ToolStripMenuItem languageToolStripMenuItem;
        private ToolStripMenuItem englishToolStripMenuItem;
        private ToolStripMenuItem españolToolStripMenuItem;
        private MetroButton b_export;
        private PictureBox b_shrink;
        private ToolStripMenuItem ts_firmware;
        private PictureBox b_signalsFontSize;
        private MetroComboBox cb_configLicense;
        private PictureBox b_subConnect;
        private MetroRadioButton rb_receiveComplete;
        private MetroRadioButton rb_receiveProject;
        private MetroRadioButton rb_receiveXBL;
        private Panel p_receive;
        private MetroButton b_configFactory;
        private MetroButton b_configConversions;
        private Panel panel4;
        private Panel panel3;
        private Panel panel2;
        private FlickerFreeListBox lb_devices;
        private MetroButton b_refresh;
        private Panel panel7;
        private Panel panel6;
        private LinkLabel link_ImportV4;
        private Panel p_news;
        private Panel panel8;
        private MetroTextBox tb_connectionDevice;
        private LinkLabel link_recent5;
        private LinkLabel link_recent4;
        private LinkLabel link_recent3;
        private LinkLabel link_recent2;
        private LinkLabel link_recent1;
        private Panel p_rssNews;
        private MetroButton b_signalsConfig;
        private DataGridViewTextBoxColumn ch_description;
        private DataGridViewTextBoxColumn ch_value;
        private CustomTabControlLeft ct_sendReceiveTab;
        private TabPage tabPage1;
        private TabPage tabPage4;
        private Splitter splitter2;
        private FlowLayoutPanel flowLayoutPanel1;
        private Panel panel5;
        private Panel panel9;
        private FlowLayoutPanel fl_signals;
        private Panel p_conversions;
        private FlowLayoutPanel fl_specific_controls;
        private Panel p_send;
        private MetroButton b_loadXBL;
        private MetroRadioButton rb_sendComplete;
        private MetroRadioButton rb_sendXBL;
        private MetroButton b_saveXBL;
        private MetroRadioButton rb_sendProject;
        private MetroButton b_send;
        private Panel p_moduleImport;
        private Panel p_moduleRecent;
        private Panel p_moduleStart;
        private Panel p_moduleNews;
        private ToolStripMenuItem checkForUpdatesToolStripMenuItem;
        private ToolStripMenuItem chineseToolStripMenuItem;
        private ToolStripMenuItem rusoToolStripMenuItem;
        private ToolStripMenuItem francesToolStripMenuItem;
        private ToolStripMenuItem alemanToolStripMenuItem;
        private ToolStripMenuItem polacoToolStripMenuItem;
        private MetroTextBox tb_compatibilityID;
        private MetroButton b_usbSettings;
        private Panel p_usbHost;
        private Panel panel11;
        private FlowLayoutPanel flowLayoutPanel2;
        private LinkLabel link_ImportUSB;
        private FlowLayoutPanel flp_startMenu;
        private Panel p_internalExtra;
        private Panel panel12;
        private MetroButton b_internalExtra;
        private TabPage tabPage5;
        public Panel p_configExtra;
        private MetroButton b_internalExtraSummary;
        private TableLayoutPanel tableLayoutPanel1;
        private MetroLabel label10;
        private MetroLabel label9;
        private MetroLabel label4;
        private MetroLabel l_started;
        private MetroLabel l_news;
        private MetroLabel label19;
        private MetroLabel label14;
        private MetroLabel l_signalsCounter;
        private MetroLabel label16;
        private MetroLabel l_configFactory;
        private MetroLabel label21;
        private MetroLabel label22;
        private MetroLabel label15;
        private MetroLabel label23;
        private MetroLabel label24;
        private MetroLabel label27;
        private MetroLabel label31;
        private MetroLabel label28;
        private MetroLabel label32;
        private MetroLabel label11;
        private MetroLabel label26;
        private MetroLabel label35;
        private Panel p_configGeneral;
        private Panel panel1;
        private TableLayoutPanel tlp_connection;
        private MetroTextBox tb_projectName;
        private ToolStripMenuItem viewToolStripMenuItem;
        private MetroLabel label8;
        private MetroLabel label7;
        private MetroTextBox tb_configGateway;
        private MetroTextBox tb_configNetMask;
        private MetroTextBox tb_configIP;
        private MetroLabel label6;
        private MetroLabel label5;
        private MetroLabel l_connected;
        private MetroLabel l_bytesSent;
        private MetroLabel l_transfering;
        private MetroLabel l_connectionPwd;
        private MetroLabel l_checkSending;
        private MetroLabel l_checkGeneration;
        private MetroLabel l_checkProject;
        private MetroLabel l_checkConnected;
        private MetroLabel label12;
        private MetroLabel label13;
        private MetroLabel l_timeClock;
        private MetroLabel label3;
        private MetroLabel label18;
        private MetroLabel label20;
        private MetroLabel l_connectDevice;
        private MetroLabel label29;
        private MetroLabel label1;
        private MetroLabel l_subExternalName;
        private MetroLabel l_subInternalName;
        private MetroLabel label17;
        private MetroLabel label33;
        private MetroLabel label34;
        private MetroLabel label36;
        private MetroProgressBar mpb_loadProject;
        private ToolStripMenuItem ts_projFolder;
        private ToolStripMenuItem ts_openLogFldr;
        private MetroCheckBox cb_signalsHideDisabled;

        /// <summary>
        /// Static, so it can be called before any form exists. Both exception types are swallowed,
        /// so the call never fails; it just has no effect where the entry point is missing.
        /// </summary>
        public static void DisableProcessWindowsGhosting()
        {
            // Only Windows ghosts unresponsive windows; where user32 lacks the call there is
            // nothing to disable.
            try
            {
                NativeMethods._disableProcessWindowsGhosting();
            }
            catch (EntryPointNotFoundException) { }
            catch (DllNotFoundException) { }
        }

        public bool NeedSave { get; set; }
        public bool IsNewProject { get; set; }
        public bool Compressed { get; set; }

        /// <summary>
        /// DefaultValue only tells the designer and serializers what the default is. The property
        /// starts at 0 because it is an int, not because of the attribute.
        /// </summary>
        [DefaultValue(0)]
        public int TotalBytesForSend { get; set; }

        [DefaultValue(0)]
        public int TotalBytesRec { get; set; }

        /// <summary>
        /// Read by AddItemInListBox on every device. Once it is true, no further gateway names are
        /// appended to the list.
        /// </summary>
        public bool StopDiscover { get; set; }

        /// <summary>
        /// Marquee style makes the bar animate continuously instead of showing Value.
        /// MarqueeAnimationSpeed is the interval in milliseconds between animation steps. Enabled
        /// is set explicitly so the animation runs even if the bar had been disabled.
        /// </summary>
        public void StartMarqueeProgressBar(MetroProgressBar pb)
        {
            if (pb.InvokeRequired)
            {
                StartMarqueeProgressBarCallback d = StartMarqueeProgressBar;
                Invoke(d, new object[] { pb });
            }
            else
            {
                pb.Value = 20;
                pb.ProgressBarStyle = ProgressBarStyle.Marquee;
                pb.MarqueeAnimationSpeed = 300;
                pb.Enabled = true;
                pb.Update();
            }
        }

        /// <summary>
        /// Despite its name, this resumes drawing through DrawingControlNativeMethods rather than
        /// calling Control.ResumeLayout. It is the counterpart of SetSuspendLayout below.
        /// </summary>
        public void SetResumeLayout(Control ctrl)
        {
            if (ctrl.InvokeRequired)
            {
                ResumeLayoutCallback d = SetResumeLayout;
                Invoke(d, new object[] { ctrl });
            }
            else
            {
                DrawingControlNativeMethods.ResumeDrawing(ctrl);
            }
        }

        /// <summary>
        /// Suspends drawing of the control through DrawingControlNativeMethods, not through
        /// Control.SuspendLayout. Like the other helpers, it runs on the UI thread whatever thread
        /// calls it.
        /// </summary>
        public void SetSuspendLayout(Control ctrl)
        {
            if (ctrl.InvokeRequired)
            {
                SuspendLayoutCallback d = SetSuspendLayout;
                Invoke(d, new object[] { ctrl });
            }
            else
            {
                DrawingControlNativeMethods.SuspendDrawing(ctrl);
            }
        }

        /// <summary>
        /// Control.Update paints any invalidated area at once instead of waiting for the message
        /// loop. This makes a change visible while the UI thread is still busy.
        /// </summary>
        public void UpdateControl(Control ctrl)
        {

            if (ctrl.InvokeRequired)
            {
                UpdateControlCallback d = UpdateControl;
                Invoke(d, new object[] { ctrl });
            }
            else
            {
                ctrl.Update();
            }
        }

        /// <summary>
        /// Advances by the bar's own Step. For example, with Step 1 and Maximum 100, it takes 100
        /// calls to fill the bar from 0.
        /// </summary>
        public void IncrementProgressBar(MetroProgressBar pb)
        {
            if (pb.InvokeRequired)
            {
                IncrementProgressBarCallback d = IncrementProgressBar;
                Invoke(d, new object[] { pb });
            }
            else
            {
                pb.Increment(pb.Step);
                pb.Update();
            }
        }

        /// <summary>
        /// Lays out at most three news blocks, stacked vertically in the panel. The two locals
        /// carry the previous block's height and Y position from one item to the next. They are
        /// declared before the thread check, but only the UI-thread pass uses them.
        /// </summary>
        public void CreateRSSBlocks(Panel p_news, List<RssNews> info)
        {
            int lastBlockHeight = 0;
            int lastBlockLocation = 0;

            if (p_news.InvokeRequired)
            {
                // News that arrive after the window has closed are dropped.
                if (IsDisposed || !IsHandleCreated) return;
                CreateRSSBlocksCallback d = CreateRSSBlocks;
                // The array holds the original arguments, so the UI-thread call gets the same
                // panel and list and takes the else branch.
                Invoke(d, new object[] { p_news, info });
            }
            else
            {
                foreach (RssNews rss in info)
                {
                    // The cap is checked against the p_rssNews field on each item. Once three
                    // blocks are there, the remaining items are skipped while the loop runs on.
                    if (CountRSSBlocks(p_rssNews) < 3)
                    {
                        RssBlock rB = new RssBlock();

                        rB.tb_rssTitle.AutoSize = true;
                        // Trim with '\n' only strips line feeds at the ends. Spaces, carriage
                        // returns and inner newlines stay.
                        rB.tb_rssTitle.Text = rss.Title.Trim(new char[] { '\n' });
                        rB.l_rssDate.Text = rss.PublicationDate.ToString();
                        rB.tb_rssData.Text = rss.Description.Trim(new char[] { '\n' });
                        var ll = new LinkLabel.Link();
                        // The trimmed URL is kept as the link's LinkData, where a click handler on
                        // the read-more link can read it back.
                        ll.LinkData = rss.Link.Trim(new char[] { '\n' });
                        rB.link_readMore.Links.Add(ll);

                        // The first block is placed 5 pixels down and each later one 10 pixels
                        // below the previous block's bottom edge. For example, a first block of
                        // height 100 sits at (10, 5), and the second goes to (10, 10 + 100 + 5) =
                        // (10, 115).
                        int wP = 10;
                        int hP = 0;
                        if (lastBlockHeight == 0)
                        {
                            hP += 5;
                        }
                        else
                        {
                            hP += 10;
                        }
                        hP += lastBlockHeight + lastBlockLocation;

                        rB.Location = new Point(wP, hP);
                    
                        p_news.Controls.Add(rB);

                        // The block's height is its first child's height plus 20. It is set after
                        // the block joins the panel, and the next block's position is computed
                        // from it.
                        rB.Height = rB.Controls[0].Height + 20;

                        lastBlockHeight = rB.Height;
                        lastBlockLocation = rB.Location.Y;
                    }
                }
            }
        }

        /// <summary>
        /// Marshals to the UI thread so a worker can size the bar before calling
        /// IncrementProgressBar.
        /// </summary>
        public void SetMaximumProgressBar(MetroProgressBar pb, int max)
        {
            if (pb.InvokeRequired)
            {
                SetMaximumProgressBarCallback d = SetMaximumProgressBar;
                Invoke(d, new object[] { pb, max });
            }
            else
            {
                pb.Maximum = max;
                pb.Update();
            }
        }


        /// <summary>
        /// Appends each device's gatewayName and never clears the box, so repeated calls add to
        /// whatever is already listed. The empty catch drops any failure, such as a disposed list
        /// box, leaving whatever items were added up to that point.
        /// </summary>
        public void AddItemInListBox(ListBox lb, List<DiscoveredDevice> devices)
        {
            if (lb.InvokeRequired)
            {
                AddItemInListBoxCallback d = AddItemInListBox;
                Invoke(d, new object[] { lb, devices });
            }
            else
            {
                try
                {
                    foreach (DiscoveredDevice b in devices)
                    {
                        if (!StopDiscover)
                        {
                            lb.Items.Add(b.gatewayName);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The thread check and row selection use dgv, but clearing the selection and scrolling
        /// always act on the dgv_signals field. Called with dgv_signals, it selects only the given
        /// row and scrolls it to the top of the view. An index outside the grid's rows makes the
        /// Rows indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public void SetSelectedIndex(DataGridView dgv, int index)
        {
            if (dgv.InvokeRequired)
            {
                SetSelectedIndexCallback d = SetSelectedIndex;
                Invoke(d, new object[] { dgv, index });
            }
            else
            {
                dgv_signals.ClearSelection();
                dgv.Rows[index].Selected = true;
                dgv_signals.FirstDisplayedScrollingRowIndex = index;
            }
        }

        public void SetControlLocation(Control ctrl, Point location)
        {
            if (ctrl.InvokeRequired)
            {
                SetControlLocationCallback d = SetControlLocation;
                Invoke(d, new object[] { ctrl, location });
            }
            else
            {
                ctrl.Location = location;
            }
        }

        public void SetControlVisible(Control ctrl, bool visible)
        {

            if (ctrl.InvokeRequired || InvokeRequired) // Mono: a control without a handle says false on any thread
            {
                SetControlVisibleCallback d = SetControlVisible;
                Invoke(d, new object[] { ctrl, visible });
            }
            else
            {
                ctrl.Visible = visible;
            }
        }

        /// <summary>
        /// Invoke returns the delegate's result as object, so it is unboxed back to int. The
        /// calling worker waits until the UI thread has read the index.
        /// </summary>
        public int GetSelectedTab()
        {
            if (ct_mainControlTab.InvokeRequired)
            {
                GetSelectedTabCallback d = GetSelectedTab;
                return (int)Invoke(d);
            }
            else
            {
                int tab = ct_mainControlTab.SelectedIndex;
                return tab;
            }
        }

        /// <summary>
        /// Lets a worker thread add a prepared row to any grid; the add runs on the thread that
        /// owns the grid.
        /// </summary>
        public void AddRowInDataGridView(DataGridView dgv, DataGridViewRow dgvRow)
        {
            if (dgv.InvokeRequired)
            {
                AddRowInDataGridViewCallback d = AddRowInDataGridView;
                Invoke(d, new object[] { dgv, dgvRow });
            }
            else
            {
                dgv.Rows.Add(dgvRow);
            }
        }

        /// <summary>
        /// Tests the form's InvokeRequired rather than the grid's. The form and its designer
        /// controls share the UI thread, so both checks decide the same way for them.
        /// </summary>
        public void ClearRows(DataGridView dgv)
        {
            if (InvokeRequired)
            {
                ClearRowsCallback d = ClearRows;
                Invoke(d, new object[] { dgv });
            }
            else
            {
                dgv.Rows.Clear();
            }
        }

        /// <summary>
        /// Marshals the Enabled change so worker code can toggle buttons during connection or
        /// transfer work.
        /// </summary>
        private void Enablebutton(Button b, bool enabled)
        {
            if (b.InvokeRequired)
            {
                EnablebuttonCallback d = Enablebutton;
                Invoke(d, new object[] { b, enabled });
            }
            else
            {
                b.Enabled = enabled;
            }
        }

        /// <summary>
        /// Sets back color, enabled state and visibility in a single UI-thread call, so a worker
        /// needs only one Invoke instead of three.
        /// </summary>
        private void SetControlProperties(Control ctrl, Color backColor, bool enabled, bool visible)
        {
            if (ctrl.InvokeRequired)
            {
                SetControlPropertiesCallback d = SetControlProperties;
                Invoke(d, new object[] { ctrl, backColor, enabled, visible });
            }
            else
            {
                ctrl.BackColor = backColor;
                ctrl.Enabled = enabled;
                ctrl.Visible = visible;
            }
        }

        /// <summary>
        /// Sets BackgroundImage, not a PictureBox's Image property. Controls it is used on must
        /// draw their picture as a background.
        /// </summary>
        private void SetControlImage(Control ctrl, Image image)
        {
            if (ctrl.InvokeRequired)
            {
                SetControlImageCallback d = SetControlImage;
                Invoke(d, new object[] { ctrl, image });
            }
            else
            {
                ctrl.BackgroundImage = image;
            }
        }

        /// <summary>
        /// All tooltips go through the shared tt_common component. Passing null or an empty message
        /// removes the control's tooltip.
        /// </summary>
        private void SetControlTooltip(Control ctrl, string message)
        {
            if (ctrl.InvokeRequired)
            {
                SetControlTooltipCallback d = SetControlTooltip;
                Invoke(d, new object[] { ctrl, message });
            }
            else
            {
                tt_common.SetToolTip(ctrl, message);
            }
        }

        /// <summary>
        /// Font and color are applied before the text, so the new text never appears in the old
        /// style. The final Update paints it at once, even while the UI thread is still working.
        /// </summary>
        private void SetTextInLabel(Control ctrl, string text, Font f, Color c)
        {
            if (ctrl.InvokeRequired)
            {
                SetTextInLabelCallback d = SetTextInLabel;
                Invoke(d, new object[] { ctrl, text, f, c });
            }
            else
            {
                ctrl.Font = f;
                ctrl.ForeColor = c;
                ctrl.Text = text;
                ctrl.Update();
            }
        }

        /// <summary>
        /// Unlike SetTextInLabel, this does not call Update, so the new text and colors show at the
        /// next normal repaint.
        /// </summary>
        private void SetLabelProperties(Label l, string text, Color col, Color backColor)
        {
            if (l.InvokeRequired)
            {
                SetLabelPropertiesCallback d = SetLabelProperties;
                Invoke(d, new object[] { l, text, col, backColor });
            }
            else
            {
                l.Text = text;
                l.ForeColor = col;
                l.BackColor = backColor;
            }
        }

        /// <summary>
        /// Items are stored as their string form. Only the first item added sets the box's
        /// displayed text. For example, adding "A" and then "B" leaves the text "A". A null element
        /// throws when ToString is called.
        /// </summary>
        private void SetElementInComboBox(ComboBox cb, Object s)
        {
            if (cb.InvokeRequired)
            {
                SetElementInComboBoxCallback d = SetElementInComboBox;
                Invoke(d, new object[] { cb, s });
            }
            else
            {
                cb.Items.Add(s.ToString());
                if (cb.Items.Count <= 1)
                {
                    cb.Text = s.ToString();
                }
            }
        }

        /// <summary>
        /// Builds a 1×1 rectangle at the cursor and marks the first tab whose header rectangle
        /// contains it as hovered, repainting the strip. If the cursor is over no tab, MouseOverTab
        /// keeps its previous value until the leave handler resets it.
        /// </summary>
        private void customControlTabTop1_MouseEnter(object sender, MouseEventArgs e)
        {
            Rectangle re = new Rectangle(e.X, e.Y, 1, 1);
            for (int i = 0; i < ct_mainControlTab.TabCount; ++i)
            {
                if (ct_mainControlTab.GetTabRect(i).IntersectsWith(re))
                {
                    ct_mainControlTab.MouseOverTab = i;
                    ct_mainControlTab.Refresh();
                    break;
                }
            }
        }

        private void ct_mainControlTab_SelectedIndexChange(object sender, EventArgs e)
        {

            string tabName = null;
            // Maps the selected index to a fixed analytics name. Any other index, including -1,
            // sends nothing.
            switch (ct_mainControlTab.SelectedIndex)
            {
                case 0: tabName = "CONNECTION"; break;
                case 1: tabName = "CONFIGURATION"; break;
                case 2: tabName = "SIGNALS"; break;
                case 3: tabName = "SEND/RECEIVE"; break;
                case 4: tabName = "DIAGNOSTIC"; break;
            }
            if (!string.IsNullOrEmpty(tabName)) JalvirixAnalytics.TrackTabClicked(tabName);
        }

        private void customControlTabTop1_MouseLeave(object sender, EventArgs e)
        {
            // -1 means no tab is hovered, so the repaint drops the hover highlight.
            ct_mainControlTab.MouseOverTab = -1;
            ct_mainControlTab.Refresh();
        }

        /// <summary>
        /// Unlike the top strip handler, this sets no hover index. It only repaints the left strip
        /// when the cursor is over one of its tabs.
        /// </summary>
        private void customTabControlLeft1_MouseEnter(object sender, MouseEventArgs e)
        {
            Rectangle re = new Rectangle(e.X, e.Y, 1, 1);
            for (int i = 0; i < ct_configControlTab.TabCount; ++i)
            {
                if (ct_configControlTab.GetTabRect(i).IntersectsWith(re))
                {
                    ct_configControlTab.Refresh();
                    break;
                }
            }
        }

        private void ct_configControlTab_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Nothing is reported while no project is loaded. Otherwise it sends the selected
            // tab's caption text, not a fixed name like the other two tab handlers.
            if (mProject == null) return;
            if (!string.IsNullOrEmpty(ct_configControlTab.SelectedTab.Text))
                JalvirixAnalytics.TrackTabClicked(ct_configControlTab.SelectedTab.Text);
        }

        private void ct_sendReceiveTab_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is reported as SEND and index 1 as RECEIVE; any other index sends nothing.
            string tabName = null;
            switch (ct_sendReceiveTab.SelectedIndex)
            {
                case 0: tabName = "SEND"; break;
                case 1: tabName = "RECEIVE"; break;
            }
            if (!string.IsNullOrEmpty(tabName)) JalvirixAnalytics.TrackTabClicked(tabName);
        }

        private void customTabControlLeft1_MouseLeave(object sender, EventArgs e)
        {
            // The repaint runs whenever the cursor leaves the left strip, so the strip is redrawn
            // as it is drawn without the cursor on it.
            ct_configControlTab.Refresh();
        }
    }
}
