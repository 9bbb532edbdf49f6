using System;
using System.Drawing;
using System.Windows.Forms;

namespace DatePicker
{
    /// <summary>
    /// Popup of advancedDatePicker. The caller fills cmb_Cal, the *Enabled flags, day/month/year and
    /// CurrentDate before showing it, and reads cmb_Cal, the flags and cmb_weekDays back when it
    /// closes with saveChanges set. A field whose flag is off is written as "*".
    /// </summary>
    public partial class frmDatePicker : Form
    {
        /// <summary>
        /// The date being edited. The caller may replace it before the popup is shown; it is put on
        /// the form when the form loads.
        /// </summary>
        public DateTimePicker cmb_Cal;
        public bool daysEnabled = true;
        public bool monthsEnabled = true;
        public bool yearsEnabled = true;
        public bool weekDayEnabled = true;
        /// <summary>
        /// The fields of the text being edited; 0 when the field is "*".
        /// </summary>
        public int day, month, year;
        public DateTime CurrentDate { get; set; } = DateTime.Now;
        /// <summary>
        /// Set when the popup closes through Save.
        /// </summary>
        public bool saveChanges = false;

        private readonly bool _allowCheckboxes;

        /// <param name="isBacnet">BACnet control (months 13 and 14, day 32). The popup edits a real
        /// date in cmb_Cal, which holds none of these, so it shows the same in both cases.</param>
        public frmDatePicker(Color headerColor, bool allowCheckboxes, bool isBacnet = false)
        {
            InitializeComponent();
            pnl_header.BackColor = headerColor;
            _allowCheckboxes = allowCheckboxes;
            cmb_weekDays.Items.AddRange(new object[] { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" });
        }

        private void frmDatePicker_Load(object sender, EventArgs e)
        {
            if (cmb_Cal == null)
            {
                cmb_Cal = new DateTimePicker();
                cmb_Cal.Value = CurrentDate;
            }
            cmb_Cal.Format = DateTimePickerFormat.Custom;
            cmb_Cal.CustomFormat = "dd/MM/yyyy";
            cmb_Cal.Location = new Point(12, 40);
            cmb_Cal.Size = new Size(236, 20);
            cmb_Cal.TabIndex = 0;
            Controls.Add(cmb_Cal);

            // The list runs Monday to Sunday; DayOfWeek counts from Sunday.
            cmb_weekDays.SelectedIndex = ((int)cmb_Cal.Value.DayOfWeek + 6) % 7;

            chk_day.Checked = daysEnabled;
            chk_month.Checked = monthsEnabled;
            chk_year.Checked = yearsEnabled;
            chk_weekDay.Checked = weekDayEnabled;
            // Without checkboxes the fields keep the "*" they came with.
            chk_day.Visible = chk_month.Visible = chk_year.Visible = chk_weekDay.Visible = _allowCheckboxes;
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            daysEnabled = chk_day.Checked;
            monthsEnabled = chk_month.Checked;
            yearsEnabled = chk_year.Checked;
            weekDayEnabled = chk_weekDay.Checked;
            saveChanges = true;
            Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            saveChanges = false;
            Close();
        }
    }
}
