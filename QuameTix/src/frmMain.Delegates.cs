/*
 * Extends the main form with the project extension read from JalvirixOem, a set of delegate types,
 * and a user32 import. Most of the callback delegates take the control or list they act on first
 * and the values to apply after it. Only GetSectionNames-style lookups are absent here; the file
 * holds declarations and no method bodies.
 */
using System.Collections.Generic;
using System.IO.Compression;
using System.Management;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Timers;
using System.Windows.Forms;
using ClosedXML.Excel;
using QuameTix;
using QuameTix.Projects;
using QuameTix.Properties;
using SelroTor;
using MetroFramework;
using MetroFramework.Controls;
using MetroFramework.Forms;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using Newtonsoft.Json;
using Ookii.Dialogs;
using WeifenLuo.WinFormsUI.Docking;
using Cell = ClosedXML.Excel.IXLCell;
using CF = System.Windows.Forms;
using Font = System.Drawing.Font;
using Point = System.Drawing.Point;
using IWorkbook = ClosedXML.Excel.IXLWorkbook;
using System.Drawing;

namespace QuameTix
{
    public partial class frmMain : MetroForm
    {
        /// <summary>
        /// Read from JalvirixOem once, when the form type is first used, so branding stays the
        /// single place to change it. The value has no leading dot.
        /// </summary>
        static string PROJECT_EXTENSION = JalvirixOem.ProjectExtension;

        #region DElegates

        private delegate void AddItemInListBoxCallback(ListBox lb, List<DiscoveredDevice> device);
        private delegate void AddRowInDataGridViewCallback(DataGridView dgv, DataGridViewRow dgvRow);
        private delegate void ClearRowsCallback(DataGridView dgv);
        private delegate void CreateRSSBlocksCallback(Panel p_rssNews, List<RssNews> info);

        private delegate void EnablebuttonCallback(Button b, bool enabled);
        /// <summary>
        /// This is the only callback with no parameters and a result, an int.
        /// </summary>
        private delegate int GetSelectedTabCallback();
        private delegate void IncrementProgressBarCallback(MetroProgressBar pb);
        private delegate void ResumeLayoutCallback(Control ctrl);
        /// <summary>
        /// It is public and returns bool, unlike the private callbacks. If several handlers
        /// subscribe, invoking the event returns only the last handler's result.
        /// </summary>
        public delegate bool SendCommandEventHandler(object sender, SendCommandEventArgs e);
        private delegate void SetControlImageCallback(Control ctrl, Image image);
        private delegate void SetControlLocationCallback(Control ctrl, Point location);
        /// <summary>
        /// The colour, enabled and visible values are all set through one call, so a single
        /// delegate instance carries all three.
        /// </summary>
        private delegate void SetControlPropertiesCallback(Control ctrl, Color backColor, bool enabled, bool visible);

        private delegate void SetControlTooltipCallback(Control ctrl, string message);
        private delegate void SetControlVisibleCallback(Control ctrl, bool visible);
        private delegate void SetElementInComboBoxCallback(ComboBox cb, object s);
        private delegate void SetLabelPropertiesCallback(Label l, string text, Color col, Color backColor);
        private delegate void SetMaximumProgressBarCallback(MetroProgressBar pb, int max);
        private delegate void SetSelectedIndexCallback(DataGridView dgv, int index);
        /// <summary>
        /// It takes Control rather than Label, so any control can be passed along with text, font
        /// and colour.
        /// </summary>
        private delegate void SetTextInLabelCallback(Control l, string text, Font f, Color c);
        private delegate void SetTextInTextBoxCallback(TextBox tb, string text);
        private delegate void StartMarqueeProgressBarCallback(MetroProgressBar pb);

        private delegate void SuspendLayoutCallback(Control ctrl);
        private delegate void UpdateControlCallback(Control ctrl);

        #endregion

        private static class NativeMethods
        {
            /// <summary>
            /// DisableProcessWindowsGhosting takes no arguments. Once called, Windows stops
            /// replacing this process's unresponsive windows with ghost windows for the rest of the
            /// process's life.
            /// </summary>
            [DllImport("user32.dll", EntryPoint = "DisableProcessWindowsGhosting")]
            public static extern void _disableProcessWindowsGhosting();
        }
    }
}
