/*
 * Static helpers for the M-Bus settings with no shared state. They map codes to display labels and
 * to external index values, map baud rates to list positions and default timeouts, validate
 * entered values into "reg=value;" lines, and encode the reset sub-code. They also find a repeated
 * scanned meter and renumber conversion references across object lists. GetBaudrateIndex,
 * GetBaudrateFromIndex and GetDefaultTimeouts all use the same six-rate order, 300 up to 9600, so
 * a position in one lines up with the others. Only CreateSignalViewerLineNoPrefix touches the UI,
 * and only UpdateConversionIdxObjects changes its arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix.Protocols.MBUS
{
    public static class JalvirixMbus
    {
        /// <summary>
        /// Each label starts with the same number that GetMBUSCodeFromV4 maps from, e.g. DEV_STATUS
        /// gives "5: M-BUS Status". Any code outside the seven cases gets the Measure label, which
        /// matches GetMBUSCodeFromV4's fallback.
        /// </summary>
        public static string GetCodeDescription(MbusCode code)
        {
            switch (code)
            {
                case MbusCode.COMM_ERR:
                    return "0: Comm Error";
                case MbusCode.FORCE_BUS_READ:
                    return "1: Force bus reading";
                case MbusCode.CONT_POLLING:
                    return "2: Continuous Polling";
                case MbusCode.BUS_ACTIVITY:
                    return "3: Bus Activity";
                case MbusCode.DEV_FORCE_READ:
                    return "4: Force Device reading";
                case MbusCode.DEV_STATUS:
                    return "5: M-BUS Status";
                case MbusCode.MEASURE:
                    return "6: Measure";
                default:
                    return "6: Measure";
            }
        }

        /// <summary>
        /// Only the six rates known to GetBaudrateIndex have a timeout; any other rate returns 0.
        /// For example, 2400 gives 1500 and 19200 gives 0.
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
            // The element order matches GetBaudrateIndex positions, so
            // GetDefaultTimeouts()[GetBaudrateIndex(1200)] is element 2, which is 3000.
            return new List<int> { GetDefaultTimeout(300), GetDefaultTimeout(600), GetDefaultTimeout(1200), GetDefaultTimeout(2400), GetDefaultTimeout(4800), GetDefaultTimeout(9600) };
        }

        /// <summary>
        /// Bus-wide codes get fixed values in the 0x8000 block. Device codes get a slot base of
        /// 0xC000 plus deviceIndex times 64, and the low bits pick the item: 0 for comm error, 1
        /// for force reading, 2 for status. MEASURE and any unlisted code return -1.
        /// </summary>
        public static int GetExternalIdx(MbusCode code, int deviceIndex)
        {
            int tempRetVal = 0;

            switch (code)
            {
                case MbusCode.COMM_ERR:
                    // A deviceIndex of -1 selects the bus-level comm error value instead of a
                    // device slot.
                    if (deviceIndex == -1)
                    {
                        tempRetVal = 32768; //0x8000;
                    }
                    else
                    {
                        // Shifting by 6 gives each device a block of 64 values. For example,
                        // deviceIndex 3 gives 49152 + 192 = 49344 (0xC0C0). Indices 0–255 keep the
                        // result within 0xC000–0xFFFF.
                        tempRetVal = 49152 + ((deviceIndex) << 6); //0xc000;
                    }
                    break;

                case MbusCode.FORCE_BUS_READ:
                    tempRetVal = 32769; //0x8001;
                    break;

                case MbusCode.CONT_POLLING:
                    tempRetVal = 32770; //0x8002;
                    break;

                case MbusCode.BUS_ACTIVITY:
                    tempRetVal = 32771; //0x8003;
                    break;

                case MbusCode.DEV_FORCE_READ:
                    // The OR acts as an addition because the slot base always has its low six bits
                    // clear, so deviceIndex 3 gives 49345.
                    tempRetVal = ((49152 + ((deviceIndex) << 6)) | 1); // 0xc000 | 0x1;
                    break;

                case MbusCode.DEV_STATUS:
                    // Same slot base with low bits 2, so deviceIndex 3 gives 49346.
                    tempRetVal = ((49152 + ((deviceIndex) << 6)) | 2); //0xc000 | 0x2
                    break;

                default:
                    tempRetVal = -1;
                    break;
            }

            return tempRetVal;
        }

        /// <summary>
        /// Validates valueString against the range allowed for the object's code and returns
        /// "regID=value;". For example, regID "R1" with a boolean-type code and "1" gives "R1=1;".
        /// On a rejected value it shows a message box owned by the first open form and returns "".
        /// A code with no case here returns the initial empty string.
        /// </summary>
        public static string CreateSignalViewerLineNoPrefix(MbusObject mbusObject, string regID, string valueString)
        {
            try
            {
                string retLine = "";
                int intVal;
                switch (mbusObject.Code)
                {
                    case MbusCode.COMM_ERR:
                        // The first five codes accept only the integers 0 and 1, so "2" and "true"
                        // are both rejected with the boolean message.
                        if (!int.TryParse(valueString, out intVal) || (intVal != 0 && intVal != 1))
                        {
                            MetroFramework.MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_mbus_invalidBool, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        retLine = regID + "=" + intVal.ToString() + ";";
                        break;

                    case MbusCode.FORCE_BUS_READ:
                        if (!int.TryParse(valueString, out intVal) || (intVal != 0 && intVal != 1))
                        {
                            MetroFramework.MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_mbus_invalidBool, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        retLine = regID + "=" + intVal.ToString() + ";";
                        break;

                    case MbusCode.CONT_POLLING:
                        if (!int.TryParse(valueString, out intVal) || (intVal != 0 && intVal != 1))
                        {
                            MetroFramework.MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_mbus_invalidBool, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        retLine = regID + "=" + intVal.ToString() + ";";
                        break;

                    case MbusCode.BUS_ACTIVITY:
                        if (!int.TryParse(valueString, out intVal) || (intVal != 0 && intVal != 1))
                        {
                            MetroFramework.MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_mbus_invalidBool, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        retLine = regID + "=" + intVal.ToString() + ";";
                        break;

                    case MbusCode.DEV_FORCE_READ:
                        if (!int.TryParse(valueString, out intVal) || (intVal != 0 && intVal != 1))
                        {
                            MetroFramework.MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_mbus_invalidBool, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        retLine = regID + "=" + intVal.ToString() + ";";
                        break;

                    case MbusCode.DEV_STATUS:
                        // DEV_STATUS accepts 0 through 255 inclusive, so "256" or "-1" is rejected
                        // with the integer message.
                        if (!int.TryParse(valueString, out intVal) || intVal < 0 || intVal > 255)
                        {
                            MetroFramework.MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_mbus_invalidInteger, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        retLine = regID + "=" + intVal.ToString() + ";";
                        break;

                    case MbusCode.MEASURE:
                        float floatVal = 0;
                        // Parsing and the later ToString both follow the current culture's decimal
                        // separator. The value is re-formatted rather than copied, so "1.50" comes
                        // out as "1.5" under a culture that uses '.'.
                        if (!float.TryParse(valueString, out floatVal))
                        {
                            MetroFramework.MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_mbus_invalidFloat, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        retLine = regID + "=" + floatVal.ToString() + ";";
                        break;
                }
                return retLine;
            }
            catch
            {
                // Any exception raised while validating or showing the message gives the same
                // empty result as a rejected value.
                return "";
            }
        }

        internal static string GetRegisterString(MbusObject mbusObject)
        {
            // Fixed objects show "-" instead of a register. Others show Register one higher, so
            // register 0 displays as "1".
            if (mbusObject.IsFixed)
            {
                return "-";
            }
            else
            {
                return (mbusObject.Register + 1).ToString();
            }
        }

        /// <summary>
        /// Returns the position of the first meter equal on medium, version, manufacturer and
        /// identifier; address, name and baud rates are not compared. String equality is ordinal
        /// and case-sensitive, so "abc" and "ABC" differ. A null list or null meter, or no match,
        /// returns -1.
        /// </summary>
        public static int RepeatedMeter(List<MbusScannedMeter> _scannedMeters, MbusScannedMeter meter)
        {
            int retVal = -1;
            if (_scannedMeters == null || meter == null)
            {
                return retVal;
            }
            // Testing retVal in the loop condition stops at the first match, so the earliest
            // duplicate is returned.
            for (int i = 0; i < _scannedMeters.Count && retVal == -1; i++)
            {
                if (_scannedMeters[i].medium == meter.medium &&
                    _scannedMeters[i].version == meter.version &&
                    _scannedMeters[i].man == meter.man &&
                    _scannedMeters[i].identifier == meter.identifier
                    )
                {
                    retVal = i;
                }
            }
            return retVal;
        }

        /// <summary>
        /// This is the inverse of GetBaudrateFromIndex for the six supported rates. Any other rate
        /// returns -1.
        /// </summary>
        internal static int GetBaudrateIndex(int baudrate)
        {
            switch (baudrate)
            {
                case 300: return 0;
                case 600: return 1;
                case 1200: return 2;
                case 2400: return 3;
                case 4800: return 4;
                case 9600: return 5;
                default: return -1;
            }
        }

        internal static int GetBaudrateFromIndex(int index)
        {
            switch (index)
            {
                case 0: return 300;
                case 1: return 600;
                case 2: return 1200;
                case 3: return 2400;
                case 4: return 4800;
                case 5: return 9600;
                // Any index outside 0–5, including the -1 from GetBaudrateIndex, becomes 9600. A
                // round trip of an unsupported rate therefore yields 9600.
                default: return 9600;
            }
        }

        internal static byte[] GetResetSubCodeBytes(bool enableResetSubcode, bool useDefault, int resetSubCode)
        {
            // This two-byte array is replaced in every branch below, so the result is always
            // exactly two bytes.
            byte[] param = new byte[2];

            if (!enableResetSubcode)
            {
                param = new byte[] { 255, 255 };
            }
            else if (useDefault)
            {
                param = new byte[] { 255, 254 };
            }
            else
            {
                // Array.Reverse turns BitConverter's little-endian bytes into big-endian on a
                // little-endian host, e.g. 258 (0x0102) gives {0x01, 0x02}. The UInt16 cast wraps
                // in the default unchecked context, so 70000 gives 4464 and -1 gives 65535.
                param = BitConverter.GetBytes((UInt16)resetSubCode);
                Array.Reverse(param);
            }

            return param;
        }
        /// <summary>
        /// The values 0–6 map in enum order; any other number falls back to MEASURE.
        /// </summary>
        internal static MbusCode GetMBUSCodeFromV4(int v4MBUSCode)
        {
            switch (v4MBUSCode)
            {
                case 0:
                    return MbusCode.COMM_ERR;
                case 1:
                    return MbusCode.FORCE_BUS_READ;
                case 2:
                    return MbusCode.CONT_POLLING;
                case 3:
                    return MbusCode.BUS_ACTIVITY;
                case 4:
                    return MbusCode.DEV_FORCE_READ;
                case 5:
                    return MbusCode.DEV_STATUS;
                case 6:
                    return MbusCode.MEASURE;
                default:
                    return MbusCode.MEASURE;
            }
        }
        /// <summary>
        /// Rewrites every conversion reference equal to oldIndex as newIndex, in either the filter
        /// lists or the operation lists. Objects whose ConfigID is already in changedObjects are
        /// skipped, and each changed object's ConfigID is added. When two calls share one list,
        /// e.g. 2→5 then 5→2 to swap, an object moved to 5 by the first call keeps 5.
        /// </summary>
        internal static void UpdateConversionIdxObjects(int oldIndex, int newIndex, List<MbusObject> tempMbusObjects, List<int> changedObjects, bool isFilter)
        {
            for (int i = 0; i < tempMbusObjects.Count; i++)
            {
                // The skip test is per object, so within one object every matching entry is
                // changed in the same pass.
                if (!(changedObjects.Contains(tempMbusObjects[i].ConfigID)))
                {
                    if (isFilter)
                    {
                        for (int j = 0; j < tempMbusObjects[i].FilterIDs.Count; j++)
                        {
                            if (tempMbusObjects[i].FilterIDs[j].ConversionIndex == oldIndex)
                            {
                                // The entry is read into a local, edited and stored back, which
                                // keeps the change in the list even if ConversionId is a value
                                // type.
                                ConversionId cId = tempMbusObjects[i].FilterIDs[j];
                                // The cast to short truncates newIndex values outside the short
                                // range.
                                cId.ConversionIndex = (short)newIndex;
                                tempMbusObjects[i].FilterIDs[j] = cId;
                                // A ConfigID can be added more than once when several entries
                                // match; only its presence matters to the Contains check.
                                changedObjects.Add(tempMbusObjects[i].ConfigID);
                            }
                        }
                    }
                    else
                    {
                        for (int j = 0; j < tempMbusObjects[i].OperationIDs.Count; j++)
                        {
                            if (tempMbusObjects[i].OperationIDs[j].ConversionIndex == oldIndex)
                            {
                                ConversionId cId = tempMbusObjects[i].OperationIDs[j];
                                cId.ConversionIndex = (short)newIndex;
                                tempMbusObjects[i].OperationIDs[j] = cId;
                                changedObjects.Add(tempMbusObjects[i].ConfigID);
                            }
                        }
                    }
                }
            }
        }
    }
}
