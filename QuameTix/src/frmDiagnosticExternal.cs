/*
 * Shows transmitted and received messages in a dockable panel. WriteInformation can be called from
 * any thread: it appends each message to the shared queue sb under _mutex. A background loop
 * started by StartTextBoxPrinter empties that queue every 500 ms and hands each batch to the UI
 * thread, which adds the messages to the DiagnosticListBox. The check boxes pause the view,
 * control auto-scroll and send COMMS/DEBUG commands through SendCommandRequestWithPrefix. The log
 * button switches file logging on the SelroTorLog instance.
 */
using QuameTix.Common_classes.Models;
using QuameTix.Forms.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace QuameTix
{
    public partial class frmDiagnosticExternal : DockContent
    {
        /// <summary>
        /// Longer messages are cut to this many characters and get " [...]" appended, so a stored
        /// message can be up to 806 characters.
        /// </summary>
        private const int MAX_LENGHT_MESSAGE = 800;
        /// <summary>
        /// Pause in milliseconds between passes of the drawing loop. It is also the longest wait
        /// before a stop request is noticed.
        /// </summary>
        private const int PAINTTHREAD_TOUT = 500;
        private Color jalvirixGreen = JalvirixOem.CorporativeColor;
        /// <summary>
        /// SetTextInTextBox sets writerEnabled back to true after every batch, so clearing it
        /// suppresses at most the next batch drawn.
        /// </summary>
        public bool viewEnabled = true;
        public bool autoScroll = true;
        public bool writerEnabled = true;

        private delegate void SetTextInTextBoxCallback(RichTextBox tb, string text);

        /// <summary>
        /// When true, WriteInformation also sends each message to _mLog.
        /// </summary>
        public bool logEnabled;
        public bool commEnabled;

        private static class NativeMethods
        {
            [System.Runtime.InteropServices.DllImport("user32.dll")]
            public static extern int SendMessage(IntPtr hWnd, UInt32 wMsg, UIntPtr wParam, IntPtr lParam);
        }

        /// <summary>
        /// Messages waiting to be drawn, as text plus MSG_TX or MSG_RX. Both WriteInformation and
        /// the drawing loop change it, so every access is made while holding _mutex.
        /// </summary>
        private List<Tuple<string, MessageCategory>> sb = new List<Tuple<string, MessageCategory>>();
        /// <summary>
        /// A Mutex belongs to the thread that acquired it, so each WaitOne here is released on the
        /// same thread. It can be taken again by a thread that already holds it.
        /// </summary>
        private Mutex _mutex;
        private SelroTorLog _mLog;
        public Thread paintTextBoxThread;
        /// <summary>
        /// Setting this ends PaintTextBoxThread after its current pass. paintThreadRunning is true
        /// only while that loop runs.
        /// </summary>
        public bool stopThreadPaintBox;
        public bool paintThreadRunning;

        /// <summary>
        /// Runs on the UI thread. While it holds _mutex to add the batch, WriteInformation calls
        /// from other threads block until the whole batch has been drawn.
        /// </summary>
        private void SetTextInTextBox(DiagnosticListBox tb, List<Tuple<string, MessageCategory>> builder)
        {
            if (viewEnabled && writerEnabled)
            {
                _mutex.WaitOne();
                foreach (var message in builder)
                {
                    // This already runs on the UI thread, so Invoke calls the delegate right away,
                    // one message at a time. Auto-scroll follows the check box, not the autoScroll
                    // field.
                    this.Invoke((Action)(() =>
                   {
                       lb_externalInfo.AddNewItemToListBox(message, cb_autoScroll.Checked);
                   }));
                }
                _mutex.ReleaseMutex();
            }
            writerEnabled = true;
        }
        
        public event frmMain.SendCommandEventHandler SendCommandRequestWithPrefix;

        /// <summary>
        /// The mutex must exist before any WriteInformation call. The drawing loop starts only when
        /// StartTextBoxPrinter is called.
        /// </summary>
        public frmDiagnosticExternal(SelroTorLog mLog)
        {
            _mLog = mLog;
            _mutex = new Mutex();
            InitializeComponent();
        }

        private void PaintTextBoxThread()
        {
            paintThreadRunning = true;
            while (!stopThreadPaintBox)
            {
                try
                {
                    if (sb.Count > 0 && !stopThreadPaintBox)
                    {
                        // The batch is taken out of sb here even when SetTextInTextBox then skips it
                        // because the view was paused. Pausing discards messages; it does not buffer them.
                        _mutex.WaitOne();
                        // Copying and then clearing the queue lets the lock be released before
                        // drawing, so writers are not held up by the UI.
                        var batch = new List<Tuple<string, MessageCategory>>(sb);
                        sb.Clear();
                        _mutex.ReleaseMutex();
                        // Invoke blocks this thread until the UI thread has drawn the batch, so
                        // two batches are never drawn at the same time.
                        this.Invoke((Action)(() =>
                        {
                            SetTextInTextBox(lb_externalInfo, batch);
                        }));
                    }
                    Thread.Sleep(PAINTTHREAD_TOUT);
                }
                catch (Exception ex)
                {
                    // Any exception is logged, and the loop goes on until stopThreadPaintBox is
                    // set.
                    JalvirixLog.WriteError(ex);
                }
            }
            paintThreadRunning = false;
        }
        private void frmDiagnosticExternal_Paint(object sender, PaintEventArgs e)
        {
            Rectangle rectangle = this.ClientRectangle;
            // Drawing one pixel in from the right edge and two from the bottom keeps the border
            // inside the client area. The parsed literals give RGB 10, 108, 20.
            rectangle.Height = this.ClientRectangle.Height - 2;
            rectangle.Width = rectangle.Width - 1;
            e.Graphics.DrawRectangle(new Pen(Color.FromArgb(Int32.Parse("10"), Int32.Parse("108"), Int32.Parse("20")), 1), rectangle);
        }

        private void b_dock_MouseEnter(object sender, EventArgs e)
        {
            // While hovered, the button is shown inverted. MouseLeave restores the normal look.
            b_dock.BackColor = Color.White;
            b_dock.BackgroundImage = Properties.Resources.Undock_black;
            b_dock.BackgroundImageLayout = ImageLayout.Stretch;
        }

        private void b_dock_MouseLeave(object sender, EventArgs e)
        {
            b_dock.BackColor = jalvirixGreen;
            b_dock.BackgroundImage = Properties.Resources.Undock;
            b_dock.BackgroundImageLayout = ImageLayout.Stretch;
        }

        private void frmDiagnosticExternal_MouseMove(object sender, MouseEventArgs e)
        {
            // Brings the panel above overlapping windows whenever the mouse moves over it.
            this.BringToFront();
        }

        private void frmDiagnosticExternal_Load(object sender, EventArgs e)
        {
            var tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder();
            this.Icon = JalvirixOem.Icon;
            this.panel1.BackColor = jalvirixGreen;
            // DoubleBuffered is protected on Control, so it is set through reflection to reduce
            // list box flicker.
            this.lb_externalInfo.GetType().GetProperty("DoubleBuffered",
          System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(lb_externalInfo, true, null);
            base.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            // Alpha 0 makes the flat border invisible.
            b_log.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
            // This thread is created but never started. StartTextBoxPrinter replaces it with a new
            // thread, so its Lowest priority does not apply to the loop that runs.
            paintTextBoxThread = new Thread(PaintTextBoxThread);
            paintTextBoxThread.Priority = System.Threading.ThreadPriority.Lowest;
            paintTextBoxThread.IsBackground = true;
            
            b_dock.TabStop = false;
            b_dock.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
            lb_externalInfo.BringToFront();
            lb_externalInfo.Focus();
        }

        private void b_log_Click(object sender, EventArgs e)
        {
            this.EnableOrDisableLogs(!logEnabled);
        }

        /// <summary>
        /// The order matters. When disabling, logEnabled is already false before the marker is
        /// written, so "----LOG DISABLED----" goes only to the view. When enabling, it is true
        /// first, so "----LOG ENABLED----" is also written to the log. Both markers are queued as
        /// MSG_TX.
        /// </summary>
        private void EnableOrDisableLogs(bool enable)
        {
            logEnabled = enable;
            if (!logEnabled)
            {
                WriteInformation("----LOG DISABLED----", true);
                b_log.BackColor = jalvirixGreen;
                b_log.BackgroundImage = Properties.Resources.log_icon;
                _mLog.stopLogThread = true;
            }
            else
            {
                WriteInformation("----LOG ENABLED----", true);
                b_log.BackColor = Color.White;
                b_log.BackgroundImage = Properties.Resources.log_icon_invert;
                _mLog.stopLogThread = false;
            }
            b_log.BackgroundImageLayout = ImageLayout.Stretch;
        }

        private void b_log_MouseEnter(object sender, EventArgs e)
        {
            // Hovering previews the opposite state. If logging is on, the button shows the off
            // look, and MouseLeave restores the look for the current state.
            if (logEnabled)
            {
                b_log.BackColor = jalvirixGreen;
                b_log.BackgroundImage = Properties.Resources.log_icon;
            }
            else
            {
                b_log.BackColor = Color.White;
                b_log.BackgroundImage = Properties.Resources.log_icon_invert;
            }
            b_log.BackgroundImageLayout = ImageLayout.Stretch;
        }

        private void b_log_MouseLeave(object sender, EventArgs e)
        {
            if (!logEnabled)
            {
                b_log.BackColor = jalvirixGreen;
                b_log.BackgroundImage = Properties.Resources.log_icon;
            }
            else
            {
                b_log.BackColor = Color.White;
                b_log.BackgroundImage = Properties.Resources.log_icon_invert;
            }
            b_log.BackgroundImageLayout = ImageLayout.Stretch;
        }

        private void b_clear_Click(object sender, EventArgs e)
        {
            lb_externalInfo.ClearMessages();
        }

        private void cb_enabled_CheckedChanged(object sender, EventArgs e)
        {
            // When unchecked, SetTextInTextBox skips each batch it is given, and those messages
            // are lost.
            if (cb_enabled.Checked)
            {
                viewEnabled = true;
            }
            else
            {
                viewEnabled = false;
            }
        }

        private void cb_autoScroll_CheckedChanged(object sender, EventArgs e)
        {
            // This field only mirrors the box. SetTextInTextBox reads cb_autoScroll.Checked
            // directly.
            if (cb_autoScroll.Checked)
            {
                this.autoScroll = true;
            }
            else
            {
                this.autoScroll = false;
            }
        }

        /// <summary>
        /// AutoCheck is off for this box, so a click does not toggle it. Example: the box is
        /// unchecked, so "COMMS=1" is sent. A true result checks the box, and a false result leaves
        /// it unchecked.
        /// </summary>
        private void cb_comms_Click(object sender, EventArgs e)
        {
            bool ret = false;
            string command = !cb_comms.Checked ? "COMMS=1" : "COMMS=0";
            ret = this.SendCommandRequestWithPrefix(command, new SendCommandEventArgs());
            cb_comms.Checked = ret ? !cb_comms.Checked : cb_comms.Checked; 
        }

        /// <summary>
        /// Same pattern as cb_comms_Click. The box changes only when the handler returns true.
        /// </summary>
        private void cb_debug_Click(object sender, EventArgs e)
        {
            bool ret = false;
            string command = !cb_debug.Checked ? "DEBUG=1" : "DEBUG=0";
            ret = this.SendCommandRequestWithPrefix(command, new SendCommandEventArgs());
            cb_debug.Checked = ret ? !cb_debug.Checked : cb_debug.Checked;
        }

        private void cb_comms_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void cb_debug_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The full text goes to the log before it is shortened. Example: a 1000-character message
        /// is stored as its first 800 characters plus " [...]". sendText true queues MSG_TX, and
        /// false queues MSG_RX.
        /// </summary>
        public void WriteInformation(string s, bool sendText)
        {
            if (logEnabled)
            {
                _mLog.AppendLog(s, LogType.EXTERNAL, !sendText);
            }
            _mutex.WaitOne();
            if (s.Length > MAX_LENGHT_MESSAGE)
            {
                s = s.Substring(0, MAX_LENGHT_MESSAGE);
                s += " [...]";
            }
            if (sendText)
            {
                sb.Add(new Tuple<string, MessageCategory>(s, MessageCategory.MSG_TX));
            }else
            {
                sb.Add(new Tuple<string, Common_classes.Models.MessageCategory>(s, MessageCategory.MSG_RX));
            }
            _mutex.ReleaseMutex();
        }

        /// <summary>
        /// Setting Checked from code does not send COMMS or DEBUG commands, because those are sent
        /// only from the Click handlers.
        /// </summary>
        public void EnableLogs()
        {
            cb_comms.Checked = true;
            cb_debug.Checked = true;
            EnableOrDisableLogs(true);
        }

        public void DisableLogs(bool commsEnabled, int debugLevel)
        {
            cb_comms.Checked = commsEnabled == true ? true : false;
            // Any debugLevel other than 0 leaves the debug box checked.
            cb_debug.Checked = debugLevel == 0 ? false : true;
            EnableOrDisableLogs(false);
        }

        public void EnableLogButton()
        {
            cb_enabled.Visible = true;
            b_log.Visible = true;
        }

        internal void DisableLogButton()
        {
            cb_enabled.Visible = false;
            b_log.Visible = false;
        }

        /// <summary>
        /// Dropping the old Thread reference does not end its loop; only stopThreadPaintBox does.
        /// Each call clears that flag and starts a new background thread.
        /// </summary>
        internal void StartTextBoxPrinter()
        {
            if (paintTextBoxThread != null && paintTextBoxThread.ThreadState == ThreadState.Running)
            {
                paintTextBoxThread = null;
            }
            stopThreadPaintBox = false;
            paintTextBoxThread = new Thread(PaintTextBoxThread);
            paintTextBoxThread.IsBackground = true;
            paintTextBoxThread.Start();
        }

    }
}
