namespace QuameTix.Forms.Controls.DatePicker
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;
    using global::DatePicker;

    /// <summary>
    /// Text box holding a date as "day/month/year/weekday", where any part may be "*" as a
    /// wildcard; the button edits it through a popup.
    /// </summary>
    public class AdvancedDatePicker : System.Windows.Forms.TextBox
    {
        private PopupWindowHelper popupHelper;
        private System.Windows.Forms.DateTimePicker dtp;

        [Category("DatePicker"), Description("Establish this control as bacnet for allow months 13 and 14 and 32 days"), Browsable(true)]
        public bool IsBacnet { get; set; }

        [Description("Color of the DatePicker header"), Browsable(true), Category("DatePicker")]
        public System.Drawing.Color HeaderColor { get; set; }

        [Category("DatePicker"), Description("Determines if user can select checkboxes on the picker"), Browsable(true)]
        public bool AllowCheckboxes { get; set; }

        /// <summary>
        /// bacnet sets IsBacnet, which is passed on to the popup form.
        /// </summary>
        public AdvancedDatePicker(bool bacnet = false)
        {
            IsBacnet = bacnet;
            this.popupHelper = new PopupWindowHelper();
            this.dtp = new System.Windows.Forms.DateTimePicker();
            System.Windows.Forms.Button button1 = new System.Windows.Forms.Button();
            button1.Dock = System.Windows.Forms.DockStyle.Right;
            button1.Image = Properties.Resources.datePicker;
            button1.Width = 28;
            this.Controls.Add(button1);
            button1.Click += new System.EventHandler(this.btn_Click);
        }

        private void btn_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Button button2 = sender as System.Windows.Forms.Button;
            System.Windows.Forms.Form form1 = this.FindForm();
            frmDatePicker datepicker = new frmDatePicker(this.HeaderColor, this.AllowCheckboxes, this.IsBacnet);
            datepicker.FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnPopupClosed);

            datepicker.cmb_Cal = new System.Windows.Forms.DateTimePicker();
            datepicker.cmb_Cal.Value = ParseDateTimeFromAdvancedText(this.Text);

            // The text must have four '/'-separated parts (day/month/year/weekday); with fewer,
            // indexing ans[3] throws before the popup opens.
            string[] ans;
            ans = this.Text.Split('/');

            if (ans[0] == "*")
                datepicker.daysEnabled = false;

            if (ans[1] == "*")
                datepicker.monthsEnabled = false;

            if (ans[2] == "*")
                datepicker.yearsEnabled = false;

            if (ans[3] == "*")
                datepicker.weekDayEnabled = false;

            // The split is the same as ans above; this pass copies the numeric parts into the
            // picker, while the previous one only switched parts off.
            string[] value = this.Text.Split('/');

            if (value[0] != "*")
                datepicker.day = Convert.ToInt32 (value[0]);

            if (value[1] != "*")
                datepicker.month = Convert.ToInt32(value[1]);

            if (value[2] != "*")
                datepicker.year = Convert.ToInt32(value[2]);

            // Year, month and day are applied in that order on top of now, so each step keeps the
            // parts already set. The month step limits the day to the length of that month.
            datepicker.CurrentDate = System.DateTime.Now;

            if (datepicker.year != 0)
            {
                datepicker.CurrentDate = new DateTime (datepicker.year, datepicker.CurrentDate.Month, datepicker.CurrentDate.Day);
            }

            if (datepicker.month != 0)
            {
                datepicker.CurrentDate = new DateTime(datepicker.CurrentDate.Year, datepicker.month, Math.Min(datepicker.CurrentDate.Day, DateTime.DaysInMonth(datepicker.CurrentDate.Year, datepicker.month)));
            }

            if (datepicker.day != 0)
            {
                datepicker.CurrentDate = new DateTime(datepicker.CurrentDate.Year, datepicker.CurrentDate.Month, datepicker.day);
            }

            
            // Aligns the popup's right edge with the button's right edge and places it just below
            // the button, in screen coordinates.
            System.Drawing.Point point2 = this.PointToScreen(new System.Drawing.Point(button2.Left - this.Width + button2.Width, button2.Bottom));
            this.popupHelper.ShowPopup(form1, datepicker, point2);
        }

        /// <summary>
        /// Expects at least three '/'-separated parts in "day/month/year" order; fewer parts throw
        /// IndexOutOfRangeException and non-numeric parts throw FormatException.
        /// </summary>
        private System.DateTime ParseDateTimeFromAdvancedText(string text)
        {
            string[] value = text.Split('/');
            DateTime actualDate = System.DateTime.Now;

            DateTime actual;
            if (value[0] == "*" && value[1] == "*" && value[2] == "*")
            {
                actual = actualDate;
            }
            else if (value[0] == "*" && value[1] == "*")
            {
                // Building a DateTime from a fixed year and today's month and day can throw
                // ArgumentOutOfRangeException, for example year 2023 with today being 29 February.
                actual = new DateTime (System.Convert.ToInt32 (value[2]), actualDate.Month, actualDate.Day);
            }
            else if (value[0] == "*" && value[2] == "*")
            {
                int month = System.Convert.ToInt32(value[1]);
                actual = new DateTime(actualDate.Year, month, Math.Min(actualDate.Day, DateTime.DaysInMonth(actualDate.Year, month)));
            }
            else if (value[1] == "*" && value[2] == "*")
            {
                actual = new DateTime(actualDate.Year, actualDate.Month , System.Convert.ToInt32(value[0]));
            }
            else if (value[0] == "*")
            {
                int year = System.Convert.ToInt32(value[2]);
                int month = System.Convert.ToInt32(value[1]);
                actual = new DateTime(year, month, Math.Min(actualDate.Day, DateTime.DaysInMonth(year, month)));
            }
            else if (value[1] == "*")
            {
                actual = new DateTime(System.Convert.ToInt32(value[2]), actualDate.Month, System.Convert.ToInt32(value[0]));
            }
            else if (value[2] == "*")
            {
                actual = new DateTime(actualDate.Year,System.Convert.ToInt32(value[1]), System.Convert.ToInt32(value[0]));
            }
            else
            {
                actual = new DateTime(System.Convert.ToInt32(value[2]), System.Convert.ToInt32(value[1]), System.Convert.ToInt32(value[0]));
            }

            return actual;
        }

        private void OnPopupClosed(object sender, System.EventArgs e)
        {
            // The sender is always the frmDatePicker created in btn_Click, so the cast holds.
            frmDatePicker cal = (frmDatePicker)sender;
   
            if (cal.saveChanges)
            {
                // The flag is reset so a later close without saving does not rewrite the text.
                cal.saveChanges = false;
                if (!cal.daysEnabled && !cal.monthsEnabled && !cal.yearsEnabled)
                {
                    this.Text = "*/*/*";
                }
                else if (!cal.daysEnabled && !cal.monthsEnabled)
                {
                    this.Text = "*/*/" + cal.cmb_Cal.Value.Year;
                }
                else if (!cal.daysEnabled && !cal.yearsEnabled)
                {
                    this.Text = "*/" + cal.cmb_Cal.Value.Month + "/*";
                }
                else if (!cal.monthsEnabled && !cal.yearsEnabled)
                {
                    this.Text = cal.cmb_Cal.Value.Day + "/*/*";
                }
                else if (!cal.daysEnabled)
                {
                    this.Text = "*/" + cal.cmb_Cal.Value.Month + "/" + cal.cmb_Cal.Value.Year;
                }
                else if (!cal.monthsEnabled)
                {
                    this.Text = cal.cmb_Cal.Value.Day + "/*/" + cal.cmb_Cal.Value.Year;
                }
                else if (!cal.yearsEnabled)
                {
                    this.Text = cal.cmb_Cal.Value.Day + "/" + cal.cmb_Cal.Value.Month + "/*";
                }
                else
                {
                    this.Text = cal.cmb_Cal.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                }

                // The weekday is always appended as a fourth part, so the text keeps the four-part
                // layout that btn_Click relies on.
                if (!cal.weekDayEnabled)
                {
                    this.Text = this.Text + "/*";
                }
                else
                {
                    this.Text = this.Text + "/" + cal.cmb_weekDays.Text;
                }
            }
        }

    }
}
namespace QuameTix.Forms.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Read-only log box using Consolas 9 with both scroll bars always shown.
    /// </summary>
    public class RichTextiBox : System.Windows.Forms.RichTextBox
    {
        private bool _autoscroll = true;
        private const bool scrollAlwaysVisible = true;
        private const int SB_HORZ = 0;
        private const int SB_VERT = 1;
        private const int WM_HSCROLL = 276;
        private const int WM_VSCROLL = 277;
        private const int SB_THUMBPOSITION = 4;

        [Description("if this control need to autoScrollbar to the last position automaticly"), EditorBrowsable(EditorBrowsableState.Always), Browsable(true)]
        public bool AutoScroll
        {
            get
            {
                return this._autoscroll;
            }
            set
            {
                this._autoscroll = value;
                // Hiding the selection is turned off while autoscrolling so the caret at the end
                // stays in effect, and the caret is moved to the end immediately.
                this.HideSelection = !this.AutoScroll;
                this.SelectionStart = this.TextLength;
            }
        }

        public RichTextiBox()
        {
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.Name = "tb_Info";
            this.ReadOnly = true;
            this.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedBoth;
            this.VScroll += new System.EventHandler(this.tb_verticalScrolling);
            base.Font = new System.Drawing.Font("Consolas", 9f);
        }

        internal void tb_verticalScrolling(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Moves the caret to the end and recreates the native handle so the scroll bars are
        /// redrawn; this only happens while AutoScroll is on.
        /// </summary>
        public void FixScrollbars()
        {
            if (this.AutoScroll)
            {
                this.SelectionStart = this.TextLength;
                // RecreateHandle destroys and rebuilds the native window, so any handle read
                // earlier is no longer valid.
                this.RecreateHandle();
            }
        }

        internal int HScrollPos
        {
            private get
            {
                // The handle is narrowed to int for the native call; bar 0 is SB_HORZ.
                return QuameTix.Forms.Controls.RichTextiBox.NativeMethods.GetScrollPos((int)this.Handle, 0);
            }
            set
            {
                QuameTix.Forms.Controls.RichTextiBox.NativeMethods.SetScrollPos(this.Handle, 0, value, true);
                // The scroll message wParam packs SB_THUMBPOSITION (4) in the low word and the
                // position in the high word. Example: position 3 gives 4 + 65536*3 = 196612.
                QuameTix.Forms.Controls.RichTextiBox.NativeMethods.PostMessageA(this.Handle, 276, 4 + 65536 * value, 0);
            }
        }

        internal int VScrollPos
        {
            private get
            {
                // Bar 1 is SB_VERT.
                return QuameTix.Forms.Controls.RichTextiBox.NativeMethods.GetScrollPos((int)this.Handle, 1);
            }
            set
            {
                QuameTix.Forms.Controls.RichTextiBox.NativeMethods.SetScrollPos(this.Handle, 1, value, true);
                QuameTix.Forms.Controls.RichTextiBox.NativeMethods.PostMessageA(this.Handle, 277, 4 + 65536 * value, 0);
            }
        }

        /// <summary>
        /// Thin public wrappers around user32 scroll functions.
        /// </summary>
        public static class NativeMethods
        {
            [DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint="GetScrollPos")]
            private static extern int _GetScrollPos(int hWnd, int nBar);
            [DllImport("user32.dll", EntryPoint="SetScrollPos")]
            private static extern int _SetScrollPos(IntPtr hWnd, int nBar, int nPos, bool bRedraw);
            [DllImport("user32.dll", EntryPoint="PostMessageA")]
            private static extern bool _PostMessageA(IntPtr hWnd, int nBar, int wParam, int lParam);
            public static int GetScrollPos(int hWnd, int nBar)
            {
                return _GetScrollPos(hWnd, nBar);
            }

            public static int SetScrollPos(IntPtr hWnd, int nBar, int nPos, bool bRedraw)
            {
                return _SetScrollPos(hWnd, nBar, nPos, bRedraw);
            }

            public static bool PostMessageA(IntPtr hWnd, int nBar, int wParam, int lParam)
            {
                return _PostMessageA(hWnd, nBar, wParam, lParam);
            }
        }
    }
}
namespace QuameTix.Protocols.BAC
{
    using QuameTix.Protocols.BAC.Internal;
    using System;
    using System.Collections.Generic;

    public class BACScheduler
    {
        public string name;
        public string description;
        public int objectID;
        public BacnetType typeIndex;
        public int bacInstance;
        public int valueType;
        public int priority;
        public bool schedulerDefaultNull;
        public float schedulerDefault;
        public DateEntry effectiveFrom;
        public DateEntry effectiveTo;
        public List<ExceptionEvent> exceptionEventList;
        public List<int> objIds;
        public WeeklyScheduler weekSchedule;

        /// <summary>
        /// Shallow copy: the new object shares weekSchedule, the date entries, exceptionEventList
        /// and objIds with the source, so editing one changes the other.
        /// </summary>
        public BACScheduler CopyTo()
        {
            return new BACScheduler { 
                weekSchedule = this.weekSchedule, valueType = this.valueType, typeIndex = this.typeIndex, 
                schedulerDefaultNull = this.schedulerDefaultNull, schedulerDefault = this.schedulerDefault, priority = this.priority, 
                objIds = this.objIds, objectID = this.objectID, bacInstance = this.bacInstance, description = this.description, 
                effectiveFrom = this.effectiveFrom, effectiveTo = this.effectiveTo, exceptionEventList = this.exceptionEventList, name = this.name 
            };
        }

        /// <summary>
        /// Shallow as well: the list and reference fields end up shared with baseObject. A null
        /// baseObject throws NullReferenceException.
        /// </summary>
        public void CopyFrom(BACScheduler baseObject)
        {
            this.bacInstance = baseObject.bacInstance;
            this.description = baseObject.description;
            this.effectiveFrom = baseObject.effectiveFrom;
            this.effectiveTo = baseObject.effectiveTo;
            this.exceptionEventList = baseObject.exceptionEventList;
            this.name = baseObject.name;
            this.objectID = baseObject.objectID;
            this.objIds = baseObject.objIds;
            this.priority = baseObject.priority;
            this.schedulerDefault = baseObject.schedulerDefault;
            this.schedulerDefaultNull = baseObject.schedulerDefaultNull;
            this.typeIndex = baseObject.typeIndex;
            this.valueType = baseObject.valueType;
            this.weekSchedule = baseObject.weekSchedule;
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one creates no new week schedule or lists;
        /// every reference field is shared with baseObject.
        /// </summary>
        public BACScheduler(BACScheduler baseObject)
        {
            this.CopyFrom(baseObject);
        }

        /// <summary>
        /// Starts with empty containers. objIds is left null.
        /// </summary>
        public BACScheduler()
        {
            this.weekSchedule = new WeeklyScheduler();
            this.effectiveFrom = new DateEntry();
            this.effectiveTo = new DateEntry();
            this.exceptionEventList = new List<ExceptionEvent>();
        }
    }
}
namespace QuameTix.Protocols.BAC
{
    using System;
    public class BACTrendLog
    {
        public string name;
        public string description;
        public int objectID;
        public BacnetType typeIndex;
        public int bacInstance;
        public int trendMode;
        public bool enabled;
        public bool validAlways;
        public System.DateTime startTime;
        public System.DateTime stopTime;
        public int interval;
        public float COVIncrement;
        public bool stopFull;
        public System.Collections.Generic.List<int> objIds;

        /// <summary>
        /// Shallow copy; objIds is shared between both objects.
        /// </summary>
        public BACTrendLog CopyTo()
        {
            return new BACTrendLog { 
                validAlways = this.validAlways, typeIndex = this.typeIndex, 
                trendMode = this.trendMode, stopTime = this.stopTime, stopFull = this.stopFull, startTime = this.startTime, 
                objIds = this.objIds, objectID = this.objectID, bacInstance = this.bacInstance, 
                COVIncrement = this.COVIncrement, description = this.description, enabled = this.enabled, interval = this.interval, name = this.name 
            };
        }

        public void CopyFrom(BACTrendLog baseObject)
        {
            this.bacInstance = baseObject.bacInstance;
            this.COVIncrement = baseObject.COVIncrement;
            this.description = baseObject.description;
            this.enabled = baseObject.enabled;
            this.interval = baseObject.interval;
            this.name = baseObject.name;
            this.objectID = baseObject.objectID;
            this.objIds = baseObject.objIds;
            this.startTime = baseObject.startTime;
            this.stopFull = baseObject.stopFull;
            this.stopTime = baseObject.stopTime;
            this.trendMode = baseObject.trendMode;
            this.typeIndex = baseObject.typeIndex;
            this.validAlways = baseObject.validAlways;
        }

        public BACTrendLog(BACTrendLog baseObject)
        {
            this.CopyFrom(baseObject);
        }

        /// <summary>
        /// Leaves objIds null and the times at DateTime.MinValue.
        /// </summary>
        public BACTrendLog()
        {
        }
    }
}
namespace QuameTix.Protocols.BAC
{
    public class BDTObject
    {
        public bool fixedBDT;
        public string ipAddress;
        public int port;
        public string mask;
        public string description;
        public bool isEnabled;

        public BDTObject CopyTo()
        {
            return new BDTObject
            {
                mask = this.mask, port = this.port, isEnabled = this.isEnabled, 
                ipAddress = this.ipAddress, fixedBDT = this.fixedBDT, description = this.description
            };
        }

        public void CopyFrom(BDTObject baseObject)
        {
            this.description = baseObject.description;
            this.fixedBDT = baseObject.fixedBDT;
            this.ipAddress = baseObject.ipAddress;
            this.isEnabled = baseObject.isEnabled;
            this.mask = baseObject.mask;
            this.port = baseObject.port;
        }

        public BDTObject(BDTObject baseObject)
        {
            this.CopyFrom(baseObject);
        }

        public BDTObject()
        {
        }
    }
}
namespace QuameTix.Protocols.BAC
{
    using QuameTix.Protocols.BAC.Internal;
    using System;
    using System.Collections.Generic;
    public class ExceptionEvent
    {
        public string name;
        public int id;
        public ExceptionType type;
        public DateEntry date;
        public DateEntry dateFrom;
        public DateEntry dateTo;
        public int month;
        public int weekMonth;
        public int weekDay;
        public int calendarID;
        public List<TimeValue> timeValues;
        public int exceptionPriority;

        /// <summary>
        /// Shallow copy; the date entries and timeValues are shared with the source.
        /// </summary>
        public ExceptionEvent CopyTo()
        {
            return new ExceptionEvent { 
                weekMonth = this.weekMonth, weekDay = this.weekDay, type = this.type, 
                timeValues = this.timeValues, name = this.name, month = this.month, id = this.id, 
                exceptionPriority = this.exceptionPriority, calendarID = this.calendarID, 
                date = this.date, dateFrom = this.dateFrom, dateTo = this.dateTo 
            };
        }

        public void CopyFrom(ExceptionEvent baseObject)
        {
            this.calendarID = baseObject.calendarID;
            this.date = baseObject.date;
            this.dateFrom = baseObject.dateFrom;
            this.dateTo = baseObject.dateTo;
            this.exceptionPriority = baseObject.exceptionPriority;
            this.id = baseObject.id;
            this.month = baseObject.month;
            this.name = baseObject.name;
            this.timeValues = baseObject.timeValues;
            this.type = baseObject.type;
            this.weekDay = baseObject.weekDay;
            this.weekMonth = baseObject.weekMonth;
        }

        public ExceptionEvent(ExceptionEvent baseObject)
        {
            this.CopyFrom(baseObject);
        }

        public ExceptionEvent()
        {
        }
    }
}
namespace QuameTix.Protocols.BAC
{
    public class ShortTimeValue
    {
        public int type;
        public int startHour;
        public int startMinute;
        public float value;

        public ShortTimeValue CopyTo()
        {
            return new ShortTimeValue { 
                value = this.value, type = this.type, startMinute = this.startMinute, 
                startHour = this.startHour 
            };
        }

        public void CopyFrom(ShortTimeValue baseObject)
        {
            this.startHour = baseObject.startHour;
            this.startMinute = baseObject.startMinute;
            this.type = baseObject.type;
            this.value = baseObject.value;
        }

        public ShortTimeValue(ShortTimeValue baseObject)
        {
            this.CopyFrom(baseObject);
        }

        public ShortTimeValue()
        {
        }
    }
}
namespace QuameTix.Protocols.BAC
{
    public class TimeValue
    {
        public string name;
        public int startHour;
        public int startMinute;
        public int startSecond;
        public bool hasEndTime;
        public int endHour;
        public int endMinute;
        public int endSecond;
        public float value;
        public int weekDay;
        public System.Windows.Controls.Primitives.CalendarItem calItem;

        /// <summary>
        /// calItem keeps pointing at the same WPF calendar item.
        /// </summary>
        public TimeValue CopyTo()
        {
            return new TimeValue { 
                weekDay = this.weekDay, value = this.value, startSecond = this.startSecond, 
                startMinute = this.startMinute, startHour = this.startHour, name = this.name, 
                hasEndTime = this.hasEndTime, endSecond = this.endSecond, calItem = this.calItem, 
                endHour = this.endHour, endMinute = this.endMinute 
            };
        }

        public void CopyFrom(TimeValue baseObject)
        {
            this.calItem = baseObject.calItem;
            this.endHour = baseObject.endHour;
            this.endMinute = baseObject.endMinute;
            this.endSecond = baseObject.endSecond;
            this.hasEndTime = baseObject.hasEndTime;
            this.name = baseObject.name;
            this.startHour = baseObject.startHour;
            this.startMinute = baseObject.startMinute;
            this.startSecond = baseObject.startSecond;
            this.value = baseObject.value;
            this.weekDay = baseObject.weekDay;
        }

        public TimeValue(TimeValue baseObject)
        {
            this.CopyFrom(baseObject);
        }

        public TimeValue()
        {
        }
    }
}
namespace QuameTix.Protocols.BAC
{
    using System;
    using System.Collections.Generic;

    public class WeeklyScheduler
    {
        public List<List<TimeValue>> weekTimeValues;

        public WeeklyScheduler CopyTo()
        {
            // The outer list is shared, not duplicated, so changes to the days show up in both
            // objects.
            return new WeeklyScheduler { weekTimeValues = this.weekTimeValues };
        }

        public void CopyFrom(WeeklyScheduler baseObject)
        {
            this.weekTimeValues = baseObject.weekTimeValues;
        }

        public WeeklyScheduler(WeeklyScheduler baseObject)
        {
            this.CopyFrom(baseObject);
        }

        public WeeklyScheduler()
        {
            this.weekTimeValues = new List<List<TimeValue>>();
        }
    }
}
namespace QuameTix.Protocols.KNX
{
    public class Dpt
    {
        public short value;
        public string description;

        public Dpt CopyTo()
        {
            return new Dpt { 
                description = this.description, value = this.value 
            };
        }

        public void CopyFrom(Dpt baseObject)
        {
            this.description = baseObject.description;
            this.value = baseObject.value;
        }

        public Dpt(Dpt baseObject)
        {
            this.CopyFrom(baseObject);
        }

        public Dpt()
        {
        }
    }
}
namespace QuameTix.Protocols.MB.External
{
    using System.Collections.Generic;
    public class ManufacturerListResult
    {
        public List<ManufacturerResult> manufacturers { get; set; }
    }
}
namespace QuameTix.Protocols.MB.External
{
    public class ManufacturerResult
    {
        public int id { get; set; }
        public string name { get; set; }
    }
}
namespace QuameTix.Protocols.MB.External
{
    public class ModelResult
    {
        public int id { get; set; }
        public string name { get; set; }
        public string version { get; set; }
    }
}
namespace QuameTix.Protocols.MB.External
{
    public class ProtocolResult
    {
        public int id { get; set; }
        public string name { get; set; }
    }
}
namespace QuameTix.Protocols.MB.External
{
    public class TemplateResult
    {
        public int id { get; set; }
        public ManufacturerResult manufacturer { get; set; }
        public ModelResult model { get; set; }
        public ProtocolResult protocolInternal { get; set; }
        public ProtocolResult protocolExternal { get; set; }
        public string file { get; set; }
        public string version { get; set; }
    }
}
namespace QuameTix.Protocols.MB.External
{
    using System.Collections.Generic;
    public class TemplatesListResult
    {
        public List<TemplateResult> templates { get; set; }
    }
}
namespace QuameTix
{
    using System;
    using System.IO.Ports;
    using System.Management;

    public static class ComExtensionMethods
    {
        /// <summary>
        /// Reports only whether the port name is currently listed by the system, not whether the
        /// port is open. The name comparison is case-sensitive. Any failure is logged and treated
        /// as not connected.
        /// </summary>
        public static bool IsConnected(this SerialPort serialPort)
        {
            try
            {
                string[] portNames = SerialPort.GetPortNames();
                foreach (string str in portNames)
                {
                    if (serialPort.PortName == str) return true;
                }
                return false;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
        }
    }
}
namespace QuameTix
{
    using QuameTix.Common.Exceptions;
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;

    public static class TcpExtensionMethods
    {
        /// <summary>
        /// Looks up this client's connection by local endpoint and pings the remote address. It
        /// returns Established only on a successful ping and Unknown otherwise; exceptions are
        /// caught and never thrown to the caller.
        /// </summary>
        public static TcpState GetState(this TcpClient tcpClient)
        {
            Ping ping = new Ping();
            IPGlobalProperties iPGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            TcpConnectionInformation[] source = null;
            // Only the last error captured is logged; each later failure overwrites the one
            // before.
            JalvirixException error = null;
            if (iPGlobalProperties != null)
            {
                try
                {
                    source = iPGlobalProperties.GetActiveTcpConnections();
                }
                catch (NetworkInformationException ex)
                {
                    error = new JalvirixException("NetworkInformationException retrieving active tcp connections", ex);
                }
            }
            EndPoint localEP;
            localEP = null;
            // Nothing is looked up when the connection list could not be read, so every later step
            // is skipped and the result is Unknown.
            if (source != null && tcpClient != null && tcpClient.Client != null)
            {
                try
                {
                    localEP = tcpClient.Client.LocalEndPoint;
                }
                catch (SocketException ex2)
                {
                    error = new JalvirixException("SocketException retrieving tcpClient Local EndPoint", ex2);
                }
                catch (ObjectDisposedException ex3)
                {
                    error = new JalvirixException("ObjectDisposedException retrieving tcpClient Local EndPoint", ex3);
                }
            }
            TcpConnectionInformation tcpConnectionInformation;
            tcpConnectionInformation = null;
            if (localEP != null)
            {
                try
                {
                    tcpConnectionInformation = source.FirstOrDefault((TcpConnectionInformation x) => x.LocalEndPoint.Equals(localEP));
                }
                catch (ArgumentNullException ex4)
                {
                    error = new JalvirixException("ArgumentNullException retrieving tcp connection by local endpoint", ex4);
                }
            }
            PingReply pingReply;
            pingReply = null;
            if (tcpConnectionInformation != null && tcpConnectionInformation.RemoteEndPoint != null)
            {
                IPAddress address = tcpConnectionInformation.RemoteEndPoint.Address;
                if (address != null)
                {
                    try
                    {
                        // Ping.Send blocks the calling thread until a reply arrives or the default
                        // timeout expires.
                        pingReply = ping.Send(address);
                    }
                    catch (PingException ex5)
                    {
                        error = new JalvirixException("PingException sending ping", ex5);
                    }
                    catch (NotSupportedException ex6)
                    {
                        error = new JalvirixException("NotSupportedException sending ping", ex6);
                    }
                    catch (ArgumentNullException ex7)
                    {
                        error = new JalvirixException("ArgumentNullException sending ping", ex7);
                    }
                    catch (ObjectDisposedException ex8)
                    {
                        error = new JalvirixException("ObjectDisposedException sending ping", ex8);
                    }
                    catch (InvalidOperationException ex9)
                    {
                        error = new JalvirixException("InvalidOperationException sending ping", ex9);
                    }
                }
            }
            if (error != null)
            {
                JalvirixLog.WriteError("Making ping with GetState", error);
            }
            // A host that is reachable but blocks ICMP also yields Unknown.
            if (pingReply != null && pingReply.Status.Equals(IPStatus.Success))
            {
                return TcpState.Established;
            }
            else
            {
                return TcpState.Unknown;
            }
        }
    }
}
