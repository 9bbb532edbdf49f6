using MetroFramework;
using System;
using System.Windows.Forms;

namespace QuameTix.Protocols.ASCII
{
    public static class JalvirixAscii
    {
        #region --Combo Strings--
        #region --Generic Options--
        /// <summary>
        /// Gets the index from a text in the 'index: text' format
        /// </summary>
        public static Int16 GetIndexFromString(string s)
        {
            // "3: Write" gives 3, and "-" gives -1. Any text whose part before ':' is not a 16-bit
            // integer is logged and also gives -1, so callers cannot tell "-" from bad input.
            try
            {
                if (s == "-")
                    return -1;
                else
                    return Convert.ToInt16((s.Split(':'))[0]);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to GetIndexFromString: " + ex.Message, 0);
                return -1;
            }
        }
        #endregion

        #region --R/W--
        /// <summary>
        /// Get R/W mode string from index
        /// </summary>
        /// <param name="type">R/W mode</param>
        /// <returns>Text shown for the R/W mode</returns>
        public static string GetRWStringFromIndex(AsciiReadWrite type)
        {
            // These strings must keep the "index: text" form and the same wording as the items in
            // AddRWModeToCombo, so that a cell value matches a combo item and GetIndexFromString
            // can recover the enum index.
            switch (type)
            {
                case AsciiReadWrite.READ:
                    return "0: Read";

                case AsciiReadWrite.WRITE:
                    return "1: Write";

                case AsciiReadWrite.READ_WRITE:
                    return "2: Read / Write";

                default:
                    return "-";
            }
        }
        #endregion

        #region --Analog/Digital--
        /// <summary>
        /// Add ASCII AD to the grid combobox
        /// </summary>
        /// <param name="cellCombo">Cell to add the options</param>
        /// <returns>Returns the combobox with AD options</returns>
        public static DataGridViewComboBoxCell AddASCIIADToCombo(DataGridViewComboBoxCell cellCombo)
        {
            //Clean combobox if it has any item
            if (cellCombo.Items.Count > 0)
                cellCombo.Items.Clear();

            // The item order gives each item a position equal to the number before ':' (0 Analog,
            // 1 Digital).
            if (!cellCombo.Equals(null))
            {
                cellCombo.Items.Add(ConvertADToString(AsciiAdMode.ANALOG));     //0
                cellCombo.Items.Add(ConvertADToString(AsciiAdMode.DIGITAL));    //1
            }

            return cellCombo;
        }

        /// <summary>
        /// Convert A/D mode into string value
        /// </summary>
        public static object ConvertADToString(AsciiAdMode adMode)
        {
            switch (adMode)
            {
                case AsciiAdMode.ANALOG:
                    return "0: Analog";

                case AsciiAdMode.DIGITAL:
                    return "1: Digital";

                default:
                    return "-";
            }
        }
        #endregion

        #region --ASCII--
        /// <summary>
        /// Add R/W mode to grid combobox
        /// </summary>
        /// <param name="cellCombo">Cell to add the options</param>
        /// <returns>Returns the combobox with R/W options</returns>
        public static DataGridViewComboBoxCell AddRWModeToCombo(DataGridViewComboBoxCell cellCombo)
        {
            //Clean combobox if it has any item
            if (cellCombo.Items.Count > 0)
                cellCombo.Items.Clear();

            // Position 0, 1 or 2 matches the prefix number and the strings from
            // GetRWStringFromIndex.
            if (!cellCombo.Equals(null))
            {
                cellCombo.Items.Add("0: Read");          //0
                cellCombo.Items.Add("1: Write");         //1
                cellCombo.Items.Add("2: Read / Write");  //2
            }

            return cellCombo;
        }
        #endregion
        #endregion

        #region --Signal Viewer--

        #region --Signal Viewer Update--
        /// <summary>
        /// Create the signal without the net number prefix for the viewer
        /// </summary>
        /// <param name="asciiObject">Signal object</param>
        /// <param name="index">Signal Number</param>
        /// <param name="valueString">Desired value</param>
        /// <returns>ID=Value line, or empty if the value is not valid</returns>
        public static string CreateSignalViewerLineNoPrefix(AsciiObject asciiObject, int index, string valueString)
        {
            // Any exception, including a failed digital parse in GetAsciiValueLine, gives an empty
            // string, the same result as rejected input.
            try
            {
                // Index 26 becomes "0000001A". Values that need more than 8 hex digits are not
                // cut.
                string regID = index.ToString("X").PadLeft(8, '0');//Convert decimal to hexadecimal

                return GetAsciiValueLine(regID, asciiObject.adMode, valueString);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Gets the value for each signal in ASCII format
        /// </summary>
        /// <param name="regID">Signal ID</param>
        /// <param name="adMode">Signal type</param>
        /// <param name="valueString">Value for the point</param>
        /// <returns>ID=Value</returns>
        public static string GetAsciiValueLine(string regID, AsciiAdMode adMode, string valueString)
        {
            // An adMode other than ANALOG or DIGITAL falls through and returns an empty string.
            string valueLine = "";
            switch (adMode)
            {
                case AsciiAdMode.ANALOG:
                    //Check if the input is valid (A float number)
                    float value;
                    // float.TryParse uses the current culture and value.ToString the invariant one.
                    // With regID "0000001A", an input of 21.5 gives "0000001A=21.5;".
                    if (!float.TryParse(valueString, out value))
                    {
                        // Application.OpenForms[0] needs at least one open form to own the message
                        // box.
                        MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_modbus_invalidHalfFloat, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return "";
                    }
                    valueLine = regID + "=" + value.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
                    break;

                case AsciiAdMode.DIGITAL:
                    //Invalid input(not 1 or 0)
                    int valueInt = Convert.ToInt32(valueString);
                    // Only 0 or 1 is accepted. Non-numeric text makes Convert.ToInt32 throw before
                    // this check, and that exception reaches the caller.
                    if ((valueInt != 1) && (valueInt != 0))
                    {
                        MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_modbus_invalidBool, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return "";
                    }
                    valueLine = regID + "=" + valueInt.ToString() + ";";
                    break;
            }
            return valueLine;
        }
        #endregion

        #region --V4 ASCII--
        /// <summary>
        /// Get R/W from a V4 ASCII conversion line
        /// </summary>
        public static AsciiReadWrite GetV4ReadWrite(string readWriteText)
        {
            // Any unrecognised text is read as READ.
            switch (readWriteText)
            {
                case "0-R":
                    return AsciiReadWrite.READ; //Read

                case "1-W":
                    return AsciiReadWrite.WRITE; //Write

                case "2-R/W":
                    return AsciiReadWrite.READ_WRITE; //Read/Write

                default:
                    return AsciiReadWrite.READ; //Read
            }
        }

        /// <summary>
        /// Get A/D from a V4 ASCII conversion line
        /// </summary>
        public static AsciiAdMode GetV4AnalogDigital(string analogDigitalText)
        {
            // Any unrecognised text is read as DIGITAL.
            switch (analogDigitalText)
            {
                case "0-Ana":
                    return AsciiAdMode.ANALOG;

                case "1-Dig":
                    return AsciiAdMode.DIGITAL;

                default:
                    return AsciiAdMode.DIGITAL;
            }
        }
        #endregion

        /// <summary>
        /// 7 gives "D0007". PadLeft never cuts, so 12345 gives "D12345".
        /// </summary>
        public static string GetAutoASCIIString(int objectIndex)
        {
            return "D" + objectIndex.ToString().PadLeft(4, '0');
        }

        #endregion --Signal Viewer--

        #region --Auto generation--
        /// <summary>
        /// BACnet input types map to READ and output types to WRITE. Every other type becomes
        /// READ_WRITE.
        /// </summary>
        internal static AsciiReadWrite GetRWModeFromBACnetClient(BAC.BacnetType typeIndex)
        {
            if (BAC.JalvirixBACnet.TypeIsInput(typeIndex))
                return AsciiReadWrite.READ;
            else if (BAC.JalvirixBACnet.TypeIsOutput(typeIndex))
                return AsciiReadWrite.WRITE;
            else
                return AsciiReadWrite.READ_WRITE;
        }
        #endregion
    }
}
