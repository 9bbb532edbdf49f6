/*
 * A text box holding a "day/month/year/weekday" pattern, where "*" marks a free field, with a
 * docked button that opens a date popup. A click reads the current text and fills a new
 * frmDatePicker with a calendar date, a flag per field and the numeric fields. It then shows the
 * popup under the box as an owned window. When the popup closes through Save, the text is rebuilt
 * from the popup's date, flags and weekday choice. Each click builds a fresh popup, so no popup
 * state carries over between clicks.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace DatePicker
{
    /// <summary>
    /// TextBox holding a date pattern "day/month/year/weekday", where any field may be "*" to stand
    /// for any value; the docked button opens a popup calendar to edit it.
    /// </summary>
    public class advancedDatePicker : TextBox
    {
        private PopupWindowHelper popupHelper;
        private DateTimePicker dtp;

        [Description("Color of the DatePicker header")]
        [Browsable(true)]
        [Category("DatePicker")]
        public Color HeaderColor { get; set; }

        [Description("Determines if user can select checkboxes on the picker")]
        [Browsable(true)]
        [Category("DatePicker")]
        public bool AllowCheckboxes { get; set; }

        public advancedDatePicker()
        {
            popupHelper = new PopupWindowHelper();
            dtp = new DateTimePicker();
            Button button = new Button();
            // Docked right, the button sits inside the text box's right edge, and the button click
            // position below relies on this.
            button.Dock = DockStyle.Right;
            button.Image = Properties.Resources.datePicker;
            button.Width = 28;
            Controls.Add(button);
            button.Click += new EventHandler(btn_Click);

        }

        void btn_Click(object sender, EventArgs e)
        {
            Button button = sender as Button;
            // This is null for a box on no form, and ShowPopup then shows the popup without an
            // owner.
            Form frm = this.FindForm();

            // HeaderColor and AllowCheckboxes are read at each click, so changes take effect on
            // the next popup.
            frmDatePicker content = new frmDatePicker(HeaderColor, AllowCheckboxes);
            // The handler is attached before the popup is shown. It fires on Save and on Cancel
            // alike.
            content.FormClosed += new FormClosedEventHandler(OnPopupClosed);
            // Because cmb_Cal is set here, the popup's load step uses this picker and its value
            // rather than creating one from CurrentDate.
            content.cmb_Cal = new DateTimePicker();
            // An empty box is treated as all fields free, so the popup opens on today.
            string text = this.Text.Length == 0 ? "*/*/*/*" : this.Text;
            content.cmb_Cal.Value = ParseDateTimeFromAdvancedText(text);
            // Text must have at least four slash-separated fields, or indexing parts[3] throws
            // IndexOutOfRangeException; numeric fields that fail Convert.ToInt32 throw
            // FormatException.
            string[] parts = text.Split('/');

            // A "*" clears the field's flag, and the popup shows that field's check box unticked.
            if (parts[0] == "*") { content.daysEnabled = false; }
            if (parts[1] == "*")
            {
                content.monthsEnabled = false;
            }
            if (parts[2] == "*")
            {
                content.yearsEnabled = false;
            }
            if (parts[3] == "*")
            {
                content.weekDayEnabled = false;
            }
            string[] activeval = text.Split('/');
            if (activeval[0] != "*")
            {
                // Fields left as "*" are not assigned here, and the checks below treat 0 as "no
                // value given".
                content.day = Convert.ToInt32(activeval[0]);
            }
            if (activeval[1] != "*")
            {
                content.month = Convert.ToInt32(activeval[1]);
            }
            if (activeval[2] != "*")
            {
                content.year = Convert.ToInt32(activeval[2]);
            }
            content.CurrentDate = DateTime.Now;
            // Given fields are applied onto today in the order year, month, day, each through a
            // new DateTime, with the day limited to the length of the resulting month.
            if (content.year != 0)
            {
                // For example, if today is 29 February 2024 and the year field is 2023, the day
                // becomes min(29, 28) = 28.
                content.CurrentDate = new DateTime(content.year, content.CurrentDate.Month, Math.Min(content.CurrentDate.Day, DateTime.DaysInMonth(content.year, content.CurrentDate.Month)));
            }
            if (content.month != 0)
            {
                content.CurrentDate = new DateTime(content.CurrentDate.Year, content.month, Math.Min(content.CurrentDate.Day, DateTime.DaysInMonth(content.CurrentDate.Year, content.month)));
            }
            if (content.day != 0)
            {
                // A day of 31 in a 30-day month is lowered to 30.
                content.CurrentDate = new DateTime(content.CurrentDate.Year, content.CurrentDate.Month, Math.Min(content.day, DateTime.DaysInMonth(content.CurrentDate.Year, content.CurrentDate.Month)));
            }
            // The button is docked right, so button.Left - Width + button.Width is the text box's
            // left edge. The popup opens there, just below the button.
            Point location = this.PointToScreen(new Point(button.Left - this.Width + button.Width, button.Bottom));
            popupHelper.ShowPopup(frm, content, location);
        }

        /// <summary>
        /// Builds a date from the first three fields, filling each "*" from today; the weekday
        /// field is never read. Branches that take the day from the text pass it unclamped, so
        /// 31/4/2024 makes the DateTime constructor throw ArgumentOutOfRangeException.
        /// </summary>
        private DateTime ParseDateTimeFromAdvancedText(string text)
        {
            string[] parts = text.Split('/');
            DateTime CurrDate = DateTime.Now;
            DateTime updatedDate;
            if (parts[0] == "*" && parts[1] == "*" && parts[2] == "*")
            {
                updatedDate = CurrDate;
            }
            else if (parts[0] == "*" && parts[1] == "*")
            {

                // Today's month and day are kept unclamped with the given year.
                updatedDate = new DateTime(Convert.ToInt32(parts[2]), CurrDate.Month, CurrDate.Day);
            }
            else if (parts[0] == "*" && parts[2] == "*")
            {
                // For example, month 2 read on the 31st of a 2023 month gives min(31, 28) = 28.
                updatedDate = new DateTime(CurrDate.Year, Convert.ToInt32(parts[1]), Math.Min(CurrDate.Day, DateTime.DaysInMonth(CurrDate.Year, Convert.ToInt32(parts[1]))));
            }
            else if (parts[1] == "*" && parts[2] == "*")
            {
                updatedDate = new DateTime(CurrDate.Year, CurrDate.Month, Convert.ToInt32(parts[0]));
            }
            else if (parts[0] == "*")
            {
                updatedDate = new DateTime(Convert.ToInt32(parts[2]), Convert.ToInt32(parts[1]), Math.Min(CurrDate.Day, DateTime.DaysInMonth(Convert.ToInt32(parts[2]), Convert.ToInt32(parts[1]))));
            }
            else if (parts[1] == "*")
            {
                updatedDate = new DateTime(Convert.ToInt32(parts[2]), CurrDate.Month, Convert.ToInt32(parts[0]));
            }
            else if (parts[2] == "*")
            {
                updatedDate = new DateTime(CurrDate.Year, Convert.ToInt32(parts[1]), Convert.ToInt32(parts[0]));
            }
            else
            {
                updatedDate = new DateTime(Convert.ToInt32(parts[2]), Convert.ToInt32(parts[1]), Convert.ToInt32(parts[0]));
            }
            return updatedDate;
        }

        void OnPopupClosed(object sender, EventArgs e)
        {
            frmDatePicker frmdate = (frmDatePicker)sender;
            // The flag is cleared so the text is only rewritten when the popup signals a save
            // again.
            if (frmdate.saveChanges == true)
            {
                frmdate.saveChanges = false;
                // Cases with three free fields are tested first, then two, then one, so each
                // combination reaches exactly one branch.
                if (!frmdate.daysEnabled && !frmdate.monthsEnabled && !frmdate.yearsEnabled)
                {
                    this.Text = "*/*/*";
                }
                else if (!frmdate.daysEnabled && !frmdate.monthsEnabled)
                {
                    this.Text = "*/*/" + frmdate.cmb_Cal.Value.Year;
                }
                else if (!frmdate.daysEnabled && !frmdate.yearsEnabled)
                {
                    this.Text = "*/" + frmdate.cmb_Cal.Value.Month + "/*";
                }
                else if (!frmdate.monthsEnabled && !frmdate.yearsEnabled)
                {
                    this.Text = frmdate.cmb_Cal.Value.Day + "/*/*";
                }
                else if (!frmdate.daysEnabled)
                {
                    this.Text = "*/" + frmdate.cmb_Cal.Value.Month + "/" + frmdate.cmb_Cal.Value.Year;
                }
                else if (!frmdate.monthsEnabled)
                {
                    this.Text = frmdate.cmb_Cal.Value.Day + "/*/" + frmdate.cmb_Cal.Value.Year;
                }
                else if (!frmdate.yearsEnabled)
                {
                    this.Text = frmdate.cmb_Cal.Value.Day + "/" + frmdate.cmb_Cal.Value.Month + "/*";
                }
                else
                {
                    // Only the fully given date is zero-padded, for example "05/03/2024", while
                    // partial forms write "5" and "3".
                    this.Text = frmdate.cmb_Cal.Value.ToString("dd'/'MM'/'yyyy");
                }
                // The weekday is always appended as a fourth field, keeping the four-field shape
                // that btn_Click expects.
                if (!frmdate.weekDayEnabled)
                {
                    this.Text += "/*";
                }
                else
                {
                    // The weekday is written as the list text, such as "Monday". btn_Click only
                    // checks whether this field is "*" and never parses the name.
                    this.Text += "/" + frmdate.cmb_weekDays.Text;
                }
            }
        }
    }
}
