/*
 * Converts between the numbered text labels shown in grid combo cells and the ASCII read/write and
 * analog/digital settings, and builds signal viewer lines. Labels have the form number, colon,
 * text; GetIndexFromString reads the number back, and the combo fillers add the same labels the
 * converters return. The GetV4 methods read a separate short code form.
 * CreateSignalViewerLineNoPrefix formats the register id and leaves value checking to
 * GetAsciiValueLine.
 */
using System;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// The JalvirixASCII class provides helper methods for the ASCII signals
    /// of an JalvirixBox unit.
    /// </summary>
    static class JalvirixASCII
    {
        #region Methods

        /// <summary>Gets the index based on an ASCII R/W string.</summary>
        public static Int16 GetIndexFromString(String s)
        {
            try
            {
                // Null input throws at Split. Text before the first colon that isn't an integer,
                // or lies outside -32768 to 32767, throws at the conversion. All these cases are
                // logged and give -1, the same as "-". For "16: Signed 64 bit integer" the part
                // before the colon is "16", giving 16; text without a colon is converted whole.
                if (s == "-") { return -1; }
                return Convert.ToInt16(s.Split(':')[0]);
            }
            catch (Exception exc)
            {
                JalvirixLog.WriteError("Unable to GetIndexFromString: " + exc.Message);
                return -1;
            }
        }// GetIndexFromString

        /// <summary>
        /// The labels match AddRWModeToCombo's items character for character, so the returned text
        /// can select an existing combo item.
        /// </summary>
        public static String GetRWStringFromIndex(ASCIIReadWrite type)
        {
            switch (type)
            {
                case ASCIIReadWrite.READ:       { return "0: Read"; }
                case ASCIIReadWrite.WRITE:      { return "1: Write"; }
                case ASCIIReadWrite.READ_WRITE: { return "2: Read / Write"; }
                default:                        { return "-"; }
            }
        }// GetRWStringFromIndex

        /// <summary>
        /// Returns a DataGridViewComboBoxCell filled with the available choices for an ASCII Analog / Digital value.
        /// </summary>
        internal static DataGridViewComboBoxCell AddASCIIADToCombo(DataGridViewComboBoxCell cellCombo)
        {
            // The items are built through ConvertADToString, so they always match what that method
            // returns for each mode.
            cellCombo.Items.Add(ConvertADToString(ASCIIADMode.ANALOG));
            cellCombo.Items.Add(ConvertADToString(ASCIIADMode.DIGITAL));
            return cellCombo;
        } // AddASCIIADToCombo

        /// <summary>
        /// Converts an ASCII Analog / Digital value to a string equivalent.
        /// </summary>
        /// <param name="adMode">The ASCII Analog / Digital value to be converted.</param>
        /// <returns>String representation of an ASCII Analog / Digital value.</returns>
        internal static object ConvertADToString(ASCIIADMode adMode)
        {
            switch (adMode)
            {
                case ASCIIADMode.ANALOG:  { return "0: Analog"; }
                case ASCIIADMode.DIGITAL: { return "1: Digital"; }
                default                 : { return "-"; }
            }
        } // ConvertADToString

        /// <summary>
        /// Returns a DataGridViewComboBoxCell filled with the available choices for an ASCII R/W value.
        /// </summary>
        internal static DataGridViewComboBoxCell AddRWModeToCombo(DataGridViewComboBoxCell cellCombo)
        {
            // These are literals rather than calls to GetRWStringFromIndex, so keep them identical
            // to its labels whenever either one changes.
            cellCombo.Items.Add("0: Read");
            cellCombo.Items.Add("1: Write");
            cellCombo.Items.Add("2: Read / Write");
            return cellCombo;
        } // AddRWModeToCombo


        public static String CreateSignalViewerLineNoPrefix(ASCIIObject asciiObject, Int32 index, String valueString)
        {
            try
            {
                // The index becomes 8 uppercase hex digits; for example, 26 gives 0000001A. Any
                // exception, such as from a null asciiObject or non-numeric digital text, yields
                // an empty string, just as a rejected value does.
                return GetAsciiValueLine(index.ToString("X").PadLeft(8, '0'), asciiObject.adMode, valueString);
            }
            catch
            {
                return "";
            }
        }

        private static String GetAsciiValueLine(String regID, ASCIIADMode adMode, String valueString)
        {
            String result = "";
            switch (adMode)
            {
                case ASCIIADMode.ANALOG:
                    {
                        Single floatValue;
                        // Parsing and Convert.ToString both use the current culture, so the
                        // decimal separator follows it; "3.5" with index 26 gives 0000001A=3.5;.
                        if (!Single.TryParse(valueString, out floatValue))
                        {
                            MetroFramework.MetroMessageBox.Show(
                                                Application.OpenForms[0],
                                                Properties.Resources.message_modbus_invalidHalfFloat,
                                                "",
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                            return "";
                        }

                        result = regID + "=" + Convert.ToString(floatValue) + ";";
                        break;
                    }
                case ASCIIADMode.DIGITAL:
                    {
                        // Text that isn't an integer throws here with no message box, and the
                        // caller turns that into an empty string; only 0 and 1 pass the check
                        // below.
                        Int32 boolValue = Convert.ToInt32(valueString);

                        if (boolValue != 1 && boolValue != 0)
                        {
                            MetroFramework.MetroMessageBox.Show(
                                                Application.OpenForms[0],
                                                Properties.Resources.message_modbus_invalidBool,
                                                "",
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                            return "";
                        }

                        result = regID + "=" + boolValue.ToString() + ";";
                        break;
                    }
            }

            // A mode other than analog or digital matches no case and returns the empty result.
            return result;
        } // GetAsciiValueLine

        internal static ASCIIReadWrite GetV4ReadWrite(String v)
        {
            switch (v)
            {
                // Matching is exact and case-sensitive; any other text, null included, falls back
                // to READ.
                case "0-R":   { return ASCIIReadWrite.READ; }
                case "1-W":   { return ASCIIReadWrite.WRITE; }
                case "2-R/W": { return ASCIIReadWrite.READ_WRITE; }
                default: { return ASCIIReadWrite.READ; }
            }
        }

        internal static ASCIIADMode GetV4AnalogDigital(String v)
        {
            switch (v)
            {
                case "0-Ana": { return ASCIIADMode.ANALOG; }
                case "1-Dig": { return ASCIIADMode.DIGITAL; }
                // Unknown codes fall back to DIGITAL here, unlike the read/write lookup, which
                // falls back to its first value.
                default: { return ASCIIADMode.DIGITAL; }
            }
        }

        internal static String GetAutoASCIIString(Int32 objectIndex)
        {
            // The index is padded to at least four digits: 7 gives D0007, and 12345 gives D12345.
            return "D" + objectIndex.ToString().PadLeft(4,'0');
        }

        #endregion
    } // JalvirixASCII
}
