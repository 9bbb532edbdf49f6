/*
 * Opens the popup of an advancedDatePicker on a host form with a day/month/year/weekday pattern,
 * where a star stands for any value. Each test checks which fields the popup enables and what text
 * is written back on save. Every test goes through EditAndSave, which runs on the calling thread
 * and returns the picker's text once the popup's accept button has been clicked.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DatePicker;
using Xunit;

namespace QuameTix.Tests.DatePicker
{
    [Collection("WinForms")]
    public class AdvancedDatePickerTests
    {
        // Presses the control's button, hands the opened popup to check, then saves it.
        private static string EditAndSave(string pattern, Action<frmDatePicker> check)
        {
            using (Form host = new Form())
            {
                advancedDatePicker picker = new advancedDatePicker { AllowCheckboxes = true, Text = pattern };
                host.Controls.Add(picker);
                host.Show();
                // The picker must hold exactly one Button, since Single throws otherwise.
                Button button = picker.Controls.OfType<Button>().Single();
                button.PerformClick();

                // The popup is looked up among the host form's owned forms, and Single requires
                // exactly one of them to be open.
                frmDatePicker popup = host.OwnedForms.OfType<frmDatePicker>().Single();
                check(popup);
                popup.AcceptButton.PerformClick();
                return picker.Text;
            }
        }

        [Fact]
        public void Full_date_opens_on_that_date_and_saves_back()
        {
            // A month of 31 days, so the control's step through today's day never meets a missing date.
            string text = EditAndSave("15/12/2024/Sunday", popup =>
            {
                Assert.Equal(new DateTime(2024, 12, 15), popup.cmb_Cal.Value.Date);
                Assert.True(popup.daysEnabled && popup.monthsEnabled && popup.yearsEnabled && popup.weekDayEnabled);
            });
            // With all four fields enabled, the date and the weekday name come back exactly as
            // given.
            Assert.Equal("15/12/2024/Sunday", text);
        }

        [Fact]
        public void Star_fields_stay_any_and_the_given_month_is_kept()
        {
            string text = EditAndSave("*/12/*/*", popup =>
            {
                Assert.False(popup.daysEnabled);
                Assert.True(popup.monthsEnabled);
                Assert.False(popup.yearsEnabled);
                Assert.False(popup.weekDayEnabled);
                Assert.Equal(12, popup.cmb_Cal.Value.Month);
            });
            Assert.Equal("*/12/*/*", text);
        }

        [Fact]
        public void Empty_text_opens_with_every_field_any_and_saves_them_as_stars()
        {
            string text = EditAndSave("", popup =>
            {
                Assert.False(popup.daysEnabled || popup.monthsEnabled || popup.yearsEnabled || popup.weekDayEnabled);
            });
            Assert.Equal("*/*/*/*", text);
        }

        [Fact]
        public void Full_date_saved_under_a_culture_with_dots_keeps_the_slashes()
        {
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The de-DE culture separates dates with dots, yet the saved text must keep its
            // slashes; the culture is restored in finally so that later code on this thread is
            // unaffected.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal("15/12/2024/Sunday", EditAndSave("15/12/2024/Sunday", popup => { }));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
