/*
 * A text box that holds a date pattern of slash-separated parts, day/month/year/weekday, where "*"
 * marks a wildcard part, and edits it through a popup picker. A button docked inside the box opens
 * the popup on click. The click parses the text into a starting date and per-part enabled flags
 * and hands them to a frmDatePicker shown through PopupWindowHelper. When the popup closes, its
 * FormClosed handler writes the chosen parts back as text in the same order, so the next click can
 * read them again.
 */
namespace QuameTix.Forms.Controls.DatePicker
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;
    using global::DatePicker;

    public class AdvancedDatePicker : System.Windows.Forms.TextBox
    {
        /// <summary>
        /// Shows the picker form as a popup at a screen point computed from the button.
        /// </summary>
        private PopupWindowHelper popupHelper;
        private System.Windows.Forms.DateTimePicker dtp;

        [Category("DatePicker"), Description("Establish this control as bacnet for allow months 13 and 14 and 32 days"), Browsable(true)]
        public bool IsBacnet { get; set; }

        [Description("Color of the DatePicker header"), Browsable(true), Category("DatePicker")]
        public System.Drawing.Color HeaderColor { get; set; }

        [Category("DatePicker"), Description("Determines if user can select checkboxes on the picker"), Browsable(true)]
        public bool AllowCheckboxes { get; set; }

        /// <summary>
        /// The three DatePicker properties are only read on each click, so changing them affects
        /// the next popup that opens.
        /// </summary>
        public AdvancedDatePicker(bool bacnet = false)
        {
            IsBacnet = bacnet;
            this.popupHelper = new PopupWindowHelper();
            this.dtp = new System.Windows.Forms.DateTimePicker();
            // Docked right inside the text box, 28 pixels wide; its click handler is the only path
            // that opens the picker.
            System.Windows.Forms.Button button = new System.Windows.Forms.Button();
            button.Dock = System.Windows.Forms.DockStyle.Right;
            button.Image = Properties.Resources.datePicker;
            button.Width = 28;
            this.Controls.Add(button);
            button.Click += new System.EventHandler(this.btn_Click);
        }

        private void btn_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Button button = sender as System.Windows.Forms.Button;
            System.Windows.Forms.Form form = this.FindForm();
            frmDatePicker datepicker = new frmDatePicker(this.HeaderColor, this.AllowCheckboxes, this.IsBacnet);
            datepicker.FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnPopupClosed);

            // The picker gets a fresh DateTimePicker seeded from the text; OnPopupClosed later
            // reads the chosen date from its Value.
            datepicker.cmb_Cal = new System.Windows.Forms.DateTimePicker();
            datepicker.cmb_Cal.Value = ParseDateTimeFromAdvancedText(this.Text);

            string[] ans;
            // Indexes 0 to 3 are read, so the text must hold at least four slash-separated parts
            // before a click, or the index goes out of range.
            ans = this.Text.Split('/');

            // A "*" part disables that part in the picker; OnPopupClosed turns each disabled part
            // back into "*".
            if (ans[0] == "*")
                datepicker.daysEnabled = false;

            if (ans[1] == "*")
                datepicker.monthsEnabled = false;

            if (ans[2] == "*")
                datepicker.yearsEnabled = false;

            if (ans[3] == "*")
                datepicker.weekDayEnabled = false;

            string[] value = this.Text.Split('/');

            // Non-numeric parts make Convert.ToInt32 throw a FormatException.
            if (value[0] != "*")
                datepicker.day = Convert.ToInt32 (value[0]);

            if (value[1] != "*")
                datepicker.month = Convert.ToInt32(value[1]);

            if (value[2] != "*")
                datepicker.year = Convert.ToInt32(value[2]);

            // Year, month and day are applied in that order on top of now, so each step keeps the
            // parts already set. The month step limits the day to the length of that month.
            datepicker.CurrentDate = System.DateTime.Now;

            // A zero field is treated as not set and leaves that part of now in place.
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
                // The day is not limited to the month's length, so a day such as 31 in a 30-day
                // month throws ArgumentOutOfRangeException.
                datepicker.CurrentDate = new DateTime(datepicker.CurrentDate.Year, datepicker.CurrentDate.Month, datepicker.day);
            }

            
            // With the button docked right, its Left plus Width is about the client width, so
            // subtracting this.Width puts x near the box's left edge, and Bottom puts the popup
            // just below the box.
            System.Drawing.Point location = this.PointToScreen(new System.Drawing.Point(button.Left - this.Width + button.Width, button.Bottom));
            this.popupHelper.ShowPopup(form, datepicker, location);
        }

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
            frmDatePicker cal = (frmDatePicker)sender;
   
            // Text is only rewritten when the picker sets saveChanges; otherwise the old pattern
            // stays.
            if (cal.saveChanges)
            {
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
                    // Only when all three parts are enabled is the date written zero-padded with
                    // the invariant culture, such as "05/03/2024".
                    this.Text = cal.cmb_Cal.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                }

                // The weekday is always appended as a fourth part, which keeps the text valid for
                // the four-part read on the next click.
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
