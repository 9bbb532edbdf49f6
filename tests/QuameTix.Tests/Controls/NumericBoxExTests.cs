/*
 * Checks that NumericBoxEx with range 0 to 254 and no decimals clamps typed numbers to its limits
 * and keeps its value when text is no number.
 */
using QuameTix;
using Xunit;

namespace QuameTix.Tests.Controls
{
    [Collection("WinForms")]
    public class NumericBoxExTests
    {
        [Fact]
        public void Typed_number_out_of_range_stops_at_the_limit_and_text_that_is_no_number_is_refused()
        {
            using (NumericBoxEx box = new NumericBoxEx { Minimum = 0, Maximum = 254, DecimalPlaces = 0 })
            {
                box.Value = 10;

                // 300 is above the maximum, so value and text both become 254.
                box.Text = "300";
                Assert.Equal(254m, box.Value);
                Assert.Equal("254", box.Text);

                box.Text = "abc";
                // Text that is no number leaves the last value in place.
                Assert.Equal(254m, box.Value);
            }
        }
    }
}
