/*
 * A dockable console that collects text from any thread and shows it in a list box.
 * WriteInformation truncates each message, tags it as sent or received, optionally copies it to
 * the SelroTorLog, and appends it to the shared list sb under _mutex. A background thread started
 * from the Load handler takes whatever sb holds every 50 ms and hands the batch to the UI thread,
 * which adds each entry to lb_consoleInfo. The Send button and the Enter key both raise
 * SendInfoCallback with the combo box text, and the log button switches logging on and off through
 * the flags of the SelroTorLog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using QuameTix.Common_classes.Models;
using QuameTix.Forms.Controls;

namespace QuameTix
{
    public partial class frmDiagnosticConsole : DockContent
    {
        /// <summary>
        /// Longest message kept, in characters; longer text is cut to this length and then marked
        /// with a suffix.
        /// </summary>
        const int MAX_LENGHT_MESSAGE = 800;
        /// <summary>
        /// Pause in milliseconds between passes of the painter loop, so new text appears at most
        /// about 50 ms after it is queued.
        /// </summary>
        const int PAINTTHREAD_TOUT = 50;

        private SelroTorLog _mLog;

        /// <summary>
        /// General Jalvirix colour
        /// </summary>
        private System.Drawing.Color jalvirixGreen = JalvirixOem.CorporativeColor; 


        /// <summary>
        /// If true, logs in text file are created
        /// </summary>
        public bool logEnabled = false;

        /// <summary>
        /// Mutex. Very IMPORTANT to cross threads
        /// </summary>
        private Mutex _mutex;

        /// <summary>
        /// Represents thread. This thread will be responsible to 
        /// write inside Control [RichTextBox]
        /// </summary>
        public Thread paintTextBoxThread;

        // Some Flags
        public bool autoScroll = true;
        /// <summary>
        /// Checked once per pass by PaintTextBoxThread; setting it true ends the loop after the
        /// current batch and sleep.
        /// </summary>
        public bool stopThreadPaintBox = false;
        /// <summary>
        /// Set by the painter thread itself when its loop starts, and cleared when the loop ends.
        /// </summary>
        public bool paintThreadRunning = false;
        /// <summary>
        /// Mirrors the cb_enabled check box; while false, batches are still taken out of sb but are
        /// dropped instead of shown.
        /// </summary>
        public bool viewEnabled = true;
        public bool writerEnabled = true;
        private bool _fromInsideautoscrollchanged = false;

        /// <summary>
        /// Queue shared by the writer threads and the painter thread; every add and every take
        /// happens while holding _mutex.
        /// </summary>
        private List<Tuple<string, MessageCategory>> sb = new List<Tuple<string, MessageCategory>>();

        public event EventHandler SendInfoCallback;


        public frmDiagnosticConsole(SelroTorLog mLog)
        {
            this._mLog = mLog;
            _mutex = new Mutex();
            // The mutex must exist before any control event can reach WriteInformation.
            InitializeComponent();
            this.Text = "Console";
        }

        /// <summary>
        /// Controls visibility and BackColor. It is thread safe.
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="backColor"></param>
        /// <param name="enabled"></param>
        /// <param name="visible"></param>
        private void SetControlProperties(
            Control ctrl,
            Color backColor,
            Boolean enabled,
            Boolean visible)
        {
            // Off the UI thread the method calls itself again through Invoke, which waits until
            // the form's thread has applied the values.
            if (ctrl.InvokeRequired)
            {
                SetControlPropertiesCallback d = new SetControlPropertiesCallback(this.SetControlProperties);
                this.Invoke(d, ctrl, backColor, enabled, visible);
            }
            else
            {
                ctrl.BackColor = backColor;
                ctrl.Enabled = enabled;
                ctrl.Visible = visible;
            }
        }

        private delegate void SetControlPropertiesCallback(
            Control ctrl,
            Color backColor,
            Boolean enabled,
            Boolean visible);

        /// <summary>
        /// This thread controls the "painting" thread.
        /// </summary>
        private void PaintTextBoxThread()
        {
            paintThreadRunning = true;
            while (!stopThreadPaintBox)
            {
                try
                {
                    // Count is tested before locking so an idle pass costs no lock; the copy below
                    // is what is actually shown.
                    if (sb.Count > 0 && !stopThreadPaintBox)
                    {
                        // The batch is taken out of sb under the mutex, so messages added by
                        // WriteInformation meanwhile stay for the next pass.
                        _mutex.WaitOne();
                        var batch = new List<Tuple<string, MessageCategory>>(sb);
                        sb.Clear();
                        _mutex.ReleaseMutex();
                        // Invoke blocks this thread until the UI thread has added the batch, so
                        // batches reach the list box in the order they were queued.
                        this.Invoke(new Action(() =>

                        SetTextInTextBox(lb_consoleInfo, batch)

                      ));
                    }

                    Thread.Sleep(PAINTTHREAD_TOUT); // We sleep for x milliseconds.
                }
                catch (Exception e)
                {
                    // Errors are logged and the loop keeps running; a batch already taken out of
                    // sb when the error occurs is not queued again.
                    JalvirixLog.WriteError(e);
                }
            }
            paintThreadRunning = false;
        }


        private void SetTextInTextBox(DiagnosticListBox tb, List<Tuple<string, MessageCategory>> builder)
        {
            // With the view disabled, the batch handed in is discarded here, because it has
            // already been removed from sb.
            if (viewEnabled && writerEnabled)   // If enabled
            {
                // This runs on the UI thread, and a Mutex can be re-entered by its owning thread,
                // so a WriteInformation call from the UI thread does not block here.
                _mutex.WaitOne();
                try
                {
                foreach (Tuple<string, MessageCategory> message in builder)
                {
                    // Whether the list scrolls to the new item is read from the check box itself
                    // for every message, not from the autoScroll field.
                    this.Invoke(
                        new Action(() =>  { lb_consoleInfo.AddNewItemToListBox(message, cb_autoScroll.Checked);  }));
                }
                }
                finally { _mutex.ReleaseMutex(); } // a failed line no longer keeps the console's lock (the device's reader then waited for good)
            }

            // Set back to true after every batch, whether or not the batch was shown.
            writerEnabled = true;
        }

        private void frmDiagnosticConsole_Load(object sender, EventArgs e)
        {

            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder();


            panel1.BackColor = JalvirixOem.CorporativeColor;

            // DoubleBuffered is a protected Control property, so reflection is used to switch it
            // on and cut flicker as items are added.
            typeof(DiagnosticListBox).GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance |
            System.Reflection.BindingFlags.NonPublic).SetValue(lb_consoleInfo, true, null);

            this.Icon = JalvirixOem.Icon;
            // Alpha 0 makes the flat border of the log button invisible.
            b_log.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);

            // The painter thread starts only after the form has loaded, so its Invoke calls have a
            // window handle to target.
            StartTextBoxPrinter();
            lb_consoleInfo.BringToFront();
            lb_consoleInfo.Focus();

            lb_consoleInfo.DrawMode = DrawMode.OwnerDrawFixed;

        }

        private void lb_consoleInfo_DrawItem(object sender, DrawItemEventArgs e)
        {

        }

        private void b_send_Click(object sender, EventArgs e)
        {
            // The command text is passed as the sender argument, so a subscriber reads it from
            // sender. The event is invoked directly, so a handler must be attached before the user
            // can send.
            SendInfoCallback.Invoke(cb_consoleText.Text, e);
        }

        private void frmDiagnosticConsole_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set on the form, so Enter sends from whichever child control has
            // focus. Handled: else Mono's combo box hands the key on to its text box, whose
            // preview brings it here a second time.
            if (e.KeyCode == Keys.Enter)
            {
                SendInfoCallback.Invoke(cb_consoleText.Text, e);
                e.Handled = true;
            }
        }

        private void frmDiagnosticConsole_MouseMove(object sender, MouseEventArgs e)
        {
            this.BringToFront();
        }

        private void label1_MouseEnter(object sender, EventArgs e)
        {
            // While hovering, the button takes the look of the other state: with logging on it
            // shows the green look that it has when logging is off, which previews what a click
            // will do.
            if (logEnabled == true)
            {
                b_log.BackColor = jalvirixGreen;
                b_log.BackgroundImage = Properties.Resources.log_icon;

            }
            else
            {
                b_log.BackColor = System.Drawing.Color.White;
                b_log.BackgroundImage = Properties.Resources.log_icon_invert;
            }
            b_log.BackgroundImageLayout = ImageLayout.Stretch;
        }

        private void label1_Click(object sender, EventArgs e)
        {
            // Each click flips the current state, so two clicks leave logging as it was.
            EnableOrDisableLogs(!logEnabled);
        }

        private void EnableOrDisableLogs(bool enable)
        {
            this.logEnabled = enable;
            if (this.logEnabled == false)
            {
                // logEnabled is already false at this point, so this marker appears only in the
                // console and is not written to the log file.
                WriteInformation("----LOG DISABLED----", true);
                b_log.BackColor = jalvirixGreen;
                b_log.BackgroundImage = Properties.Resources.log_icon;
                this._mLog.stopLogThread = true;
            }
            else
            {
                // Display Text and Start Thread log
                WriteInformation("----LOG ENABLED----", true);
                b_log.BackColor = System.Drawing.Color.White;
                b_log.BackgroundImage = Properties.Resources.log_icon_invert;
                this._mLog.stopLogThread = false;
                this._mLog.autoLogInitialized = DateTime.Now;
                this._mLog.autoLogInitialized = DateTime.Now;
            }
            b_log.BackgroundImageLayout = ImageLayout.Stretch;
        }

        private void label1_MouseLeave(object sender, EventArgs e)
        {
            if (logEnabled == false)
            {
                b_log.BackColor = jalvirixGreen;
                b_log.BackgroundImage = Properties.Resources.log_icon;
            }
            else
            {
                b_log.BackColor = System.Drawing.Color.White;
                b_log.BackgroundImage = Properties.Resources.log_icon_invert;
            }

            b_log.BackgroundImageLayout = ImageLayout.Stretch;
        }

        private void b_clear_Click(object sender, EventArgs e)
        {
            lb_consoleInfo.ClearMessages();
        }

        private void cb_autoScroll_CheckedChanged(object sender, EventArgs e)
        {
                // Only clears the flag; the check box state itself is read directly when each
                // message is added.
                if (_fromInsideautoscrollchanged)
                {
                _fromInsideautoscrollchanged = false;
                   }
        }

        /// <summary>
        /// This function starts a thread.
        /// It contains a loop that paints in console TextBox.
        /// </summary>
        private void StartTextBoxPrinter()
        {
            // When a painter thread is running, only this field is cleared; the new thread started
            // below takes its place in the field.
            if (paintTextBoxThread != null && (paintTextBoxThread.ThreadState == ThreadState.Running))
            {
                paintTextBoxThread = null;
            }
            // Reset before starting; if it were left true from an earlier stop, the new loop would
            // exit at once.
            stopThreadPaintBox = false;
            paintTextBoxThread = new Thread(new ThreadStart(PaintTextBoxThread));
            // A background thread does not keep the process alive when the form and the
            // application close.
            paintTextBoxThread.IsBackground = true;
            paintTextBoxThread.Start();
        }
        public void DisableButtons()
        {
            // The current BackColor is passed back unchanged, so only Enabled changes, and the
            // control stays visible.
            SetControlProperties(b_send, b_send.BackColor, false, true);
            SetControlProperties(cb_consoleText, cb_consoleText.BackColor, false, true);

        }

        private void cb_enabled_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking hides new output from the next batch onward; messages already shown stay
            // in the list.
            viewEnabled = (cb_enabled.Checked == true) ? true : false;
        }

        /// <summary>
        /// Write messages in console
        /// </summary>
        /// <param name="s"></param>
        /// <param name="sendText">[ TRUE ] If text is RX message. [FALSE] If text is written in Sending. </param>
        public void WriteInformation(String s, Boolean sendText)
        {
            // The copy to the log file is made before truncation, so the file keeps the full text.
            if (logEnabled)
            {
                _mLog.AppendLog(s, LogType.CONSOLE, !sendText);
            }

            _mutex.WaitOne();

            if (s.Length > MAX_LENGHT_MESSAGE)
            {
                // Example: a 1000-character string keeps its first 800 characters plus " [...]",
                // 806 characters in all.
                s = s.Substring(0, MAX_LENGHT_MESSAGE); s += " [...]";
            }


            // true queues the text as MSG_TX and false as MSG_RX; the painter thread passes that
            // category on to the list box along with the text.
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

        public void EnableButtons()
        {
            SetControlProperties(b_send, b_send.BackColor, true, true);
            SetControlProperties(cb_consoleText, cb_consoleText.BackColor, true, true);
        }

        public void EnableLogs()
        {
            EnableOrDisableLogs(true);
        }

        public void DisableLogs()
        {
            EnableOrDisableLogs(false);
        }


        public void EnableLogButton()
        {
            // The view check box and the log button are shown and hidden together.
            this.cb_enabled.Visible = true;
            this.b_log.Visible = true;

        }

        public void DisableLogButton()
        {
            this.cb_enabled.Visible = false;
            this.b_log.Visible = false;
        }

        private void FilterContent(string text)
        {
        }

        private delegate void SetTextInTextBoxCallback(RichTextBox tb, String text, Color textColor);

        private void ApplyListBoxConfigChange(int property)
        {

        }

        #region My Pool Tests
        int aa = 0;

        private void button1_Click(object sender, EventArgs e)
        {
           

            // Cycles aa through 1, 2, 3 and back to 1 on each click before passing it on.
            aa++;
            if (aa > 3) { aa = 1; }

            ApplyListBoxConfigChange(aa);


        }
        #endregion

      
    }
}
