/*
 * Tests the static JalvirixMb helpers that turn a typed value into a "register=value;" line after
 * a range check for the format and length, and that map 1-based register text to 0-based indices.
 * One test switches the thread culture to check that fractional floats are written in invariant
 * form.
 */
using QuameTix.Protocols.MB;
using Xunit;

namespace QuameTix.Tests.Modbus
{
    /// <summary>
    /// Values typed for a Modbus register are checked against its format and length, and grid
    /// register numbers are 1-based.
    /// </summary>
    public class ModbusValueTests
    {
        [Fact]
        public void A_value_is_written_only_inside_the_range_of_its_format_and_length()
        {
            string line, error;
            // 65535 is the largest 16-bit unsigned value; the leading zero is dropped in the
            // written line.
            Assert.True(JalvirixMb.GetModbusValueLine("4", MbmObjectType.UNSIGNED, 16, "065535", out line, out error));
            Assert.Equal("4=65535;", line);

            // 65536 is one past that maximum, so the call fails, leaves the line empty and fills
            // in an error text.
            Assert.False(JalvirixMb.GetModbusValueLine("4", MbmObjectType.UNSIGNED, 16, "65536", out line, out error));
            Assert.Equal("", line);
            Assert.NotEqual("", error);

            // -32769 is one below the signed 16-bit minimum of -32768, but it fits in 32 bits, so
            // only the longer length accepts it.
            Assert.False(JalvirixMb.GetModbusValueLine("4", MbmObjectType.SIGNED_C2, 16, "-32769", out line, out error));
            Assert.True(JalvirixMb.GetModbusValueLine("4", MbmObjectType.SIGNED_C2, 32, "-32769", out line, out error));
        }

        [Fact]
        public void Register_numbers_in_the_grid_and_in_V4_files_start_at_one()
        {
            // Register "1" is index 0, and "-" (no register) gives -1.
            Assert.Equal(0, JalvirixMb.GetIndexFromRegister("1"));
            Assert.Equal(-1, JalvirixMb.GetIndexFromRegister("-"));
            // "10" is address 9; text that does not parse gives 0, not -1.
            Assert.Equal(9, JalvirixMb.GetV4Address("10"));
            Assert.Equal(0, JalvirixMb.GetV4Address("x"));
        }

        [Fact]
        public void A_fractional_float_typed_by_a_german_user_is_written_with_a_point()
        {
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            // de-DE uses a comma as decimal separator, so "21,5" must be read with the current
            // culture and then written with a point.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                string line, error;
                Assert.True(JalvirixMb.GetModbusValueLine("4", MbmObjectType.FLOAT, 32, "21,5", out line, out error));
                Assert.Equal("4=21.5;", line);
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }
    }
}
