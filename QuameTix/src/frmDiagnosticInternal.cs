using MetroFramework.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using QuameTix.Common_classes.Models;
using QuameTix.Forms.Controls;
using static QuameTix.frmMain;

namespace QuameTix
{
    public partial class frmDiagnosticInternal : DockContent
    {


        #region PRIVATE CONSTANTS

        private const int MAX_LENGHT_MESSAGE = 800;

        private const int PAINTTHREAD_TOUT = 500;
        #endregion
        private static class NativeMethods
        {
            [DllImport("user32.dll")]
            public static extern int SendMessage(IntPtr hWnd, uint wMsg, UIntPtr wParam, IntPtr lParam);
        }

        /// <summary>
        /// Jalvirix color
        /// </summary>
        private Color jalvirixGreen = JalvirixOem.CorporativeColor;

        /// <summary>
        /// Method for set text in textbox. (Necessary method for access from a different thread that textbox was created)
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="text"></param>
        /// <param name="textColor"></param>
        private delegate void SetTextInTextBoxCallback(RichTextBox tb, string text, Color textColor);

        #region PUBLIC VARIABLES

        /// <summary>
        /// Is view in text box enabled (Layout)
        /// </summary>
        public bool viewEnabled = true;

        /// <summary>
        /// Is it possible write text in text box
        /// </summary>
        public bool autoScroll = true;

        /// <summary>
        /// Is it possible write text in text box (LOG)
        /// </summary>
        public bool logEnabled;

        /// <summary>
        /// Is COMMS enabled
        /// </summary>
        public bool commEnabled;



        /// <summary>
        /// Is it possible write text in text box (Jalvirix Comms)
        /// </summary>
        public bool writerEnabled = true;


        /// <summary>
        /// String builder class for append new text to the Internal Diagnostics DOCK
        /// </summary>
        private List<Tuple<string, MessageCategory>> sb = new List<Tuple<string, MessageCategory>>();

        /// <summary>
        /// Mutex for synchronize manage of the internal data string builder "sb"
        /// </summary>
        private Mutex _mutex = null;
        #endregion

        #region WINFORMS CONTROLS VARIABLES

        #region CHECKBOXES

        protected internal CheckBox cb_autoScroll;

        protected internal CheckBox cb_comms;

        protected internal CheckBox cb_debug;

        protected internal CheckBox cb_enabled;

        #endregion

        #region FLOW LAYOUT PANELS

        protected internal FlowLayoutPanel flowLayoutPanel1;

        #endregion

        #region BUTTONS
        private MetroFramework.Controls.MetroButton b_clear;

        protected internal Button b_log;
        #endregion

        #region PANELS

        protected internal Panel panel1;

        #endregion

        #region LISTBOX

        protected internal DiagnosticListBox lb_internalInfo;

        #endregion

        #endregion


        /// <summary>
        /// Jalvirix Comms log object for append log
        /// </summary>
        private SelroTorLog _mLog;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mLog">SelroTors Log</param>
        public frmDiagnosticInternal(SelroTorLog mLog)
        {
            _mLog = mLog;
            _mutex = new Mutex();

            InitializeComponent();
        }

        /// <summary>
        /// Method for set text in specific textbox, CORE CONTROL ACCESS METHOD
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="builder"></param>
        private void SetTextInTextBox(DiagnosticListBox tb, List<Tuple<string, MessageCategory>> builder)
        {
            // With the view off, the batch is skipped. The caller then clears sb, so messages
            // queued during that time are dropped rather than shown later.
            if (viewEnabled && writerEnabled)
            {
                _mutex.WaitOne();

                foreach (var message in builder)
                {
                    this.Invoke(new Action(() =>
                    {
                        // Auto-scroll is read from the checkbox each time a message is added.
                        lb_internalInfo.AddNewItemToListBox(message, cb_autoScroll.Checked);

                    }));
                }
                _mutex.ReleaseMutex();
            }
            // writerEnabled is reset after every pass, whether or not anything was written.
            writerEnabled = true;

        }

        /// <summary>
        /// Thread for print text in Dock Diagnostics, you can set text from any thread in all text boxes
        /// </summary>
        private void PaintTextBoxThread()
        {
            paintThreadRunning = true;

            // The loop ends only when stopThreadPaintBox is set. paintThreadRunning stays true
            // until then.
            while (!stopThreadPaintBox)
            {
                try
                {
                    if (sb.Count > 0 && !stopThreadPaintBox)
                    {
                        // The batch is taken out of sb under the mutex and then handed to the UI
                        // thread, so messages queued meanwhile stay for the next pass.
                        _mutex.WaitOne();
                        var batch = new List<Tuple<string, MessageCategory>>(sb);
                        sb.Clear();
                        _mutex.ReleaseMutex();
                        this.Invoke(new Action(() =>
                        {
                            SetTextInTextBox(lb_internalInfo, batch);
                        }));
                    }
                    // The thread polls every PAINTTHREAD_TOUT ms (500). Messages arriving within
                    // that half second appear together.
                    Thread.Sleep(PAINTTHREAD_TOUT);
                }
                catch(Exception ex)
                {
                    // Errors are logged and the loop keeps running, so one failed pass does not
                    // stop the display.
                    JalvirixLog.WriteError(ex);
                }
            }
            paintThreadRunning = false;
        }

        #region EVENTS

        private void frmDiagnosticInternal_Paint(object sender, PaintEventArgs e)
        {
            Rectangle rc = this.ClientRectangle;
            // DrawRectangle with a 1-pixel pen covers Width+1 by Height+1 pixels. The size is
            // reduced so the right and bottom edges stay inside the client area.
            rc.Height -= 1;
            rc.Width -= 2;
            e.Graphics.DrawRectangle(new Pen(Color.FromArgb(10, 108, 20), 1.0f), rc);
        }

        private void frmDiagnosticInternal_MouseMove(object sender, MouseEventArgs e)
        {
            this.BringToFront();
        }

        private void frmDiagnosticInternal_Load(object sender, EventArgs e)
        {
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();

            Icon = JalvirixOem.Icon;

            panel1.BackColor = JalvirixOem.CorporativeColor;

            // DoubleBuffered is a non-public Control property, so reflection with NonPublic is
            // needed to set it on the list box.
            lb_internalInfo.GetType().GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(lb_internalInfo, true, null);
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            // An alpha of 0 makes the flat border invisible.
            b_log.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);

            paintTextBoxThread = new Thread(new ThreadStart(PaintTextBoxThread));
            paintTextBoxThread.Priority = ThreadPriority.Lowest;
            paintTextBoxThread.IsBackground = true;

            lb_internalInfo.BringToFront();
            lb_internalInfo.Focus();
        }



        /// <summary>
        /// Event when press log button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_log_Click(object sender, EventArgs e)
        {
            EnableOrDisableLogs(!logEnabled);
        }
        #endregion

        #region AUXILIARES METHODS FOR LOG FORM

        public bool stopThreadPaintBox = false;
        public bool paintThreadRunning;
        public Thread paintTextBoxThread = null;

        /// <summary>
        /// Private method for enable or disable internal logs
        /// </summary>
        /// <param name="enable"></param>
        private void EnableOrDisableLogs(bool enable)
        {
            // The flag is set before the marker line is written. WriteInformation sends to the
            // file log only while logEnabled is true, so "LOG ENABLED" reaches the file and "LOG
            // DISABLED" does not.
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
                b_log.BackColor = System.Drawing.Color.White;
                b_log.BackgroundImage = Properties.Resources.log_icon_invert;
                _mLog.stopLogThread = false;
            }
            b_log.BackgroundImageLayout = ImageLayout.Stretch;
        }

        /// <summary>
        /// Event when mouse enter in button log
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_log_MouseEnter(object sender, EventArgs e)
        {
            // On hover the button shows the look of the opposite state, previewing what a click
            // will do. MouseLeave restores the look of the current state.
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

        /// <summary>
        /// Event when mouse leave of button log
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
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

        /// <summary>
        /// Clear all of the internal information dock
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_clear_Click(object sender, EventArgs e)
        {
            lb_internalInfo.ClearMessages();
        }

        #endregion

        /// <summary>
        /// Event for enable/disable layouts logs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_enabled_CheckedChanged(object sender, EventArgs e)
        {
            // viewEnabled only gates display. File logging in WriteInformation does not depend on
            // it.
            if (cb_enabled.Checked)
            {
                viewEnabled = true;
            }
            else
            {
                viewEnabled = false;
            }
        }

        public event frmMain.SendCommandEventHandler SendCommandRequestWithPrefix;

        /// <summary>
        /// Event for enable/disable debug logs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_debug_Click(object sender, EventArgs e)
        {
            bool result = false;
            string commsCmd = "";
            // The designer sets AutoCheck to false, so clicking does not toggle the box. The
            // command asks for the opposite of the current state: an unchecked box sends
            // "DEBUG=1".
            commsCmd = !cb_debug.Checked ? "DEBUG=1" : "DEBUG=0";
            result = SendCommandRequestWithPrefix(commsCmd, new SendCommandEventArgs());
            // The box flips only when the command handler returns true, so it shows the state the
            // device accepted rather than the user's last click.
            cb_debug.Checked = result == true ? !cb_debug.Checked : cb_debug.Checked;
        }



        /// <summary>
        /// Event for enable/disable comm logs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_comms_Click(object sender, EventArgs e)
        {
            bool result = false;
            string commsCmd = "";
            // Same pattern as the debug box: an unchecked box sends "COMMS=1", a checked box sends
            // "COMMS=0".
            commsCmd = !cb_comms.Checked ? "COMMS=1" : "COMMS=0";
            result = SendCommandRequestWithPrefix(commsCmd, new SendCommandEventArgs());
            cb_comms.Checked = result == true ? !cb_comms.Checked : cb_comms.Checked;
        }

        private void cb_comms_CheckedChanged(object sender, EventArgs e)
        {
           
        }

        private void cb_debug_CheckedChanged(object sender, EventArgs e)
        {
           
        }
         


        /// <summary>
        /// Event for disable/enable the autoscroll while print logs in dock
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_autoScroll_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_autoScroll.Checked)
            {
                autoScroll = true;
            }
            else
            {
                autoScroll = false;
            }

        }

        /// <summary>
        /// Public method for write logs to the diagnostic dock
        /// </summary>
        /// <param name="s"></param>
        public void WriteInformation(string s, bool sendText)
        {
            if (logEnabled)
            {
                // The file log receives the full text, because it is appended before the
                // 800-character cut below.
                _mLog.AppendLog(s, LogType.INTERNAL, !sendText);
            }

            // sb is filled from any caller thread and drained by the paint thread. The mutex keeps
            // additions from interleaving with a pass over the list.
            _mutex.WaitOne();

            // Longer messages keep their first 800 characters plus " [...]". A 1000-character
            // message is shown as 806 characters.
            if (s.Length > MAX_LENGHT_MESSAGE)
            {
                s = s.Substring(0, MAX_LENGHT_MESSAGE);
                s += " [...]";
            }

            // sendText true marks the line as transmitted (MSG_TX). Otherwise it is marked as
            // received (MSG_RX).
            if (sendText)
            {
                sb.Add(new Tuple<string, MessageCategory>(s, MessageCategory.MSG_TX));               
            }
            else
            {
                sb.Add(new Tuple<string, MessageCategory>(s, MessageCategory.MSG_RX));                
            }
            _mutex.ReleaseMutex();
        }

        /// <summary>
        /// Programmatically enable internal logs
        /// </summary>
        public void EnableLogs()
        {
            // Setting Checked from code sends no command to the device. Commands go out only from
            // the Click handlers.
            cb_comms.Checked = true;
            cb_debug.Checked = true;

            EnableOrDisableLogs(true);
        }

        /// <summary>
        /// Programmatically disable internal logs
        /// </summary>
        public void DisableLogs(bool commsEnabled, int debugLevel)
        {
            cb_comms.Checked = false;
            cb_debug.Checked = false;

            EnableOrDisableLogs(false);
        }

        /// <summary>
        /// Programmatically enable log button
        /// </summary>
        public void EnableLogButton()
        {
            cb_enabled.Visible = true;
            b_log.Visible = true;
        }

        /// <summary>
        /// Programmatically disable log button
        /// </summary>
        public void DisableLogButton()
        {
            cb_enabled.Visible = false;
            b_log.Visible = false;
        }

        /// <summary>
        /// Start textbox printer
        /// </summary>
        public void StartTextBoxPrinter()
        {
            if (paintTextBoxThread != null)
            {
                if (paintTextBoxThread.ThreadState == ThreadState.Running)
                {
                    paintTextBoxThread = null;
                }
            }            

            // The stop flag must be cleared before starting, otherwise the new loop exits on its
            // first check.
            stopThreadPaintBox = false;
            paintTextBoxThread = new Thread(new ThreadStart(PaintTextBoxThread));
            paintTextBoxThread.IsBackground = true;
            paintTextBoxThread.Start();
        }
    }

    /// <summary>
    /// Event argument of the internal event to send a command query
    /// </summary>
    public class SendCommandEventArgs : EventArgs
    {
        public bool Result { get; set; }

        public SendCommandEventArgs(bool result)
        {
            this.Result = result;
        }

        public SendCommandEventArgs()
        {

        }
    }
}
