/*
 * Static helpers for M-BUS settings that share no state. They map MBUSCode values to labels, to
 * external register indexes and from v4 integer codes, and convert between baud rates, list
 * positions and default timeouts. They also check values typed by the user and turn them into
 * "regID=value;" lines, find duplicate scanned meters and build a two-byte reset subcode. The baud
 * order 300, 600, 1200, 2400, 4800, 9600 is used as positions 0 to 5 by GetBaudrateIndex,
 * GetBaudrateFromIndex and GetDefaultTimeouts, so these three must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MetroFramework;

namespace QuameTix
{
    internal static class JalvirixMBUS
    {
        /// <summary>
        /// The numbers in the labels, 0 to 6, are the same integers that GetMBUSCodeFromV4 turns
        /// back into codes. Any code not listed gets the Measure label.
        /// </summary>
        public static string GetCodeDescription(MBUSCode code)
        {
            switch (code)
            {
                case MBUSCode.COMM_ERR:
                    return "0: Comm Error";
                case MBUSCode.FORCE_BUS_READ:
                    return "1: Force bus reading";
                case MBUSCode.CONT_POLLING:
                    return "2: Continuous Polling";
                case MBUSCode.BUS_ACTIVITY:
                    return "3: Bus Activity";
                case MBUSCode.DEV_FORCE_READ:
                    return "4: Force Device reading";
                case MBUSCode.DEV_STATUS:
                    return "5: M-BUS Status";
                case MBUSCode.MEASURE:
                    return "6: Measure";
                default:
                    return "6: Measure";
            }
        }
        /// <summary>
        /// The timeout roughly halves each time the baud rate doubles, for example 1200 gives 3000
        /// and 2400 gives 1500. A baud rate not in the list gives 0.
        /// </summary>
        internal static int GetDefaultTimeout(int baudrate)
        {
            switch (baudrate)
            {
                case 300:
                    return 10500;
                case 600:
                    return 5500;
                case 1200:
                    return 3000;
                case 2400:
                    return 1500;
                case 4800:
                    return 1000;
                case 9600:
                    return 500;
                default:
                    return 0;
            }
        }
        internal static List<int> GetDefaultTimeouts()
        {
            // List positions follow GetBaudrateIndex, so defaultTimeouts[GetBaudrateIndex(b)]
            // equals GetDefaultTimeout(b). For example, position 3 holds 1500 for 2400 baud.
            List<int> defaultTimeouts = new List<int>()
            {
                GetDefaultTimeout(300),  // 0
                GetDefaultTimeout(600),  // 1
                GetDefaultTimeout(1200),  // 2
                GetDefaultTimeout(2400),  // 3
                GetDefaultTimeout(4800),  // 4
                GetDefaultTimeout(9600)  // 5
            };
            return defaultTimeouts;
        }
        /// <summary>
        /// Bus-level codes get fixed indexes 0x8000 to 0x8003. Device codes get 0xC000 plus the
        /// device index shifted left by 6, so each device has a block of 64, plus an offset of 0, 1
        /// or 2. For example, DEV_STATUS with device index 2 gives 0xC000 + 0x80 + 2 = 0xC082.
        /// MEASURE and any other code give -1.
        /// </summary>
        public static int GetExternalIdx(MBUSCode code, int deviceIndex)
        {
            //if DEV_XX_XX b8-> device index is already +1.
            int extIndex = -1;
            switch (code)
            {
                case MBUSCode.COMM_ERR:
                    // A device index of -1 turns the comm error into the bus-level index 0x8000
                    // instead of an index in a device block.
                    if (deviceIndex == -1)
                    {
                        extIndex = 0x8000; //No connection to HEADER!
                    }
                    else
                    {
                        extIndex = 0xC000 + (deviceIndex << 6);
                    }
                    break;
                case MBUSCode.FORCE_BUS_READ:
                    extIndex = 0x8001;
                    break;
                case MBUSCode.CONT_POLLING:
                    extIndex = 0x8002;
                    break;
                case MBUSCode.BUS_ACTIVITY:
                    extIndex = 0x8003;
                    break;
                case MBUSCode.DEV_FORCE_READ:
                    extIndex = 0xC000 + (deviceIndex << 6) + 1;
                    break;
                case MBUSCode.DEV_STATUS:
                    extIndex = 0xC000 + (deviceIndex << 6) + 2;
                    break;
                default:
                    extIndex = -1;
                    break;
            }
            return extIndex;
        }

        /// <summary>
        /// Checks valueString against the range allowed for the object's code and returns
        /// "regID=value;". The five flag codes accept only 0 or 1, DEV_STATUS accepts 0 to 255 and
        /// MEASURE accepts any float. On bad input it shows a message box owned by the first open
        /// form and returns "". The value is written from the parsed number, not from the raw text,
        /// so "07" becomes "7".
        /// </summary>
        public static string CreateSignalViewerLineNoPrefix(MBUSObject mbusObject, string regID, string valueString)
        {
            try
            {
                string sigviewermessage = "";
                switch (mbusObject.code)
                {
                    case MBUSCode.COMM_ERR:
                        int codeVal;
                        // Fails if the text is not an integer or is any value other than 0 or 1.
                        // Either case shows the same message.
                        if (!Int32.TryParse(valueString, out codeVal) || (codeVal != 0 && codeVal != 1))
                        {
                            MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_mbus_invalidBool, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        sigviewermessage = regID + "=" + codeVal.ToString()+";";
                        break;
                    case MBUSCode.FORCE_BUS_READ:
                        int forceVal;
                        if (!Int32.TryParse(valueString, out forceVal) || (forceVal != 0 && forceVal != 1))
                        {
                            MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_mbus_invalidBool, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        sigviewermessage = regID + "=" + forceVal.ToString()+";";
                        break;
                    case MBUSCode.CONT_POLLING:
                        int contVal;
                        if (!Int32.TryParse(valueString, out contVal) || (contVal != 0 && contVal != 1))
                        {
                            MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_mbus_invalidBool, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        sigviewermessage = regID + "=" + contVal.ToString()+";";
                        break;
                    case MBUSCode.BUS_ACTIVITY:
                        int busVal;
                        if (!Int32.TryParse(valueString, out busVal) || (busVal != 0 && busVal != 1))
                        {
                            MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_mbus_invalidBool, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        sigviewermessage = regID + "=" + busVal.ToString()+";";
                        break;
                    case MBUSCode.DEV_FORCE_READ:
                        int devVal;
                        if (!Int32.TryParse(valueString, out devVal) || (devVal != 0 && devVal != 1))
                        {
                            MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_mbus_invalidBool, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        sigviewermessage = regID + "=" + devVal.ToString()+";";
                        break;
                    case MBUSCode.DEV_STATUS:
                        int statVal;
                        // Unlike the flag codes, the status code takes any value that fits in one
                        // byte, 0 to 255 inclusive.
                        if (!Int32.TryParse(valueString, out statVal) || (statVal < 0 || statVal > 255))
                        {
                            MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_mbus_invalidInteger, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        sigviewermessage = regID + "=" + statVal.ToString() + ";";
                        break;
                    case MBUSCode.MEASURE:
                        float measVal = 0f;
                        // Both parsing and ToString use the current culture, so the decimal
                        // separator in the output follows the machine's settings.
                        if (!float.TryParse(valueString, out measVal))
                        {
                            MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_mbus_invalidFloat, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        sigviewermessage = regID + "=" + measVal.ToString()+";";
                        break;
                    // A code with no case here leaves the message empty, so the caller gets ""
                    // just as it does for rejected input.
                    default:
                        break;
                }
                return (sigviewermessage);
            }
            catch
            {
                // Any exception, such as indexing OpenForms when no form is open, also ends in "".
                // Callers cannot tell this apart from rejected input.
                return ("");
            }
        }
        /// <summary>
        /// Fixed objects show "-" in place of a register. Otherwise the stored register is shown
        /// counting from 1, so register 0 shows as "1".
        /// </summary>
        internal static string GetRegisterString(MBUSObject mbusObject)
        {
            if (mbusObject.isFixed)
            {
                return "-";
            }
            else
            {
                return (mbusObject.register + 1).ToString();
            }
        }
        /// <summary>
        /// Linear search that treats two meters as the same when medium, version, man and
        /// identifier all match. The loop condition stops at the first match and returns its index.
        /// It returns -1 when nothing matches or the list is empty.
        /// </summary>
        internal static int RepeatedMeter(List<MBUSScannedMeter> _scannedMeters, MBUSScannedMeter meter)
        {
            int exits = -1;
            for (int i = 0; i < _scannedMeters.Count && exits == -1; i++)
            {
                if (_scannedMeters[i].medium == meter.medium && _scannedMeters[i].version == meter.version && _scannedMeters[i].man == meter.man && _scannedMeters[i].identifier == meter.identifier)
                {
                    exits = i;
                }
            }
            return exits;
        }
        /// <summary>
        /// Returns the position of a supported baud rate, or -1 for any other rate.
        /// </summary>
        internal static int GetBaudrateIndex(int baudrate)
        {
            switch (baudrate)
            {
                case 300:
                    return 0;
                case 600:
                    return 1;
                case 1200:
                    return 2;
                case 2400:
                    return 3;
                case 4800:
                    return 4;
                case 9600:
                    return 5;
                default:
                    return -1;
            }
        }
        /// <summary>
        /// Inverse of GetBaudrateIndex, except that an unknown index falls back to 9600. So passing
        /// -1 from GetBaudrateIndex yields 9600.
        /// </summary>
        internal static int GetBaudrateFromIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return 300;
                case 1:
                    return 600;
                case 2:
                    return 1200;
                case 3:
                    return 2400;
                case 4:
                    return 4800;
                case 5:
                    return 9600;
                default:
                    return 9600;

            }
        }
        /// <summary>
        /// Gives true for every project. Reading CompatibilityID still needs _myProject to be
        /// non-null.
        /// </summary>
        internal static bool DeppScanAvailable(JalvirixProject _myProject)
        {
            int compatibilityID = _myProject.CompatibilityID;
            return true;
        }
        /// <summary>
        /// Builds two bytes for the reset subcode. When the subcode is disabled it returns FF FF,
        /// and when useDefault is set it returns FF FE. Otherwise it takes the low 16 bits of
        /// resetSubCode, so 0x12345 becomes 0x2345.
        /// </summary>
        internal static byte[] GetResetSubCodeBytes(bool enableResetSubcode, bool useDefault, int resetSubCode)
        {
            byte[] subcode = new byte[2];
            if (!enableResetSubcode)
            {
                subcode = new byte[] { 0xFF, 0xFF }; //DEFAULT
            }
            else if (useDefault)
            {
                subcode = new byte[] { 0xFF, 0xFE }; //USE OLD VERSION
            }
            else
            {
                // BitConverter uses the machine's byte order. The reverse puts the high byte first
                // on a little-endian machine, so 0x1234 gives { 0x12, 0x34 }.
                subcode = BitConverter.GetBytes((UInt16)resetSubCode);
                Array.Reverse(subcode);
            }
            return subcode;
        }
        /// <summary>
        /// Turns the integers 0 to 6 back into codes in the order of the numbered labels. Any value
        /// outside that range becomes MEASURE.
        /// </summary>
        internal static MBUSCode GetMBUSCodeFromV4(int v4MBUSCode)
        {
            switch (v4MBUSCode)
            {
                case 0:
                    return MBUSCode.COMM_ERR;
                case 1:
                    return MBUSCode.FORCE_BUS_READ;
                case 2:
                    return MBUSCode.CONT_POLLING;
                case 3:
                    return MBUSCode.BUS_ACTIVITY;
                case 4:
                    return MBUSCode.DEV_FORCE_READ;
                case 5:
                    return MBUSCode.DEV_STATUS;
                case 6:
                    return MBUSCode.MEASURE;
                default:
                    return MBUSCode.MEASURE;
            }
        }
    }
}
