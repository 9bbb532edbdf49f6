using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using QuameTix.JalvirixUtils;
using Newtonsoft.Json;
using QuameTix.Properties;
using QuameTix.Protocols.KNX;

namespace QuameTix.Protocols.PA
{
    /// <summary>
    /// Provides the methods specific for the Panasonic protocol
    /// </summary>
    public static class JalvirixPA
    {
        /// <summary>
        /// Index of On/Off signal used by all units
        /// </summary>
        public const int SIGNAL_ALL_ONOFF = 0;
        /// <summary>
        /// Index of operation mode signal used by all units
        /// </summary>
        public const int SIGNAL_ALL_MODE = 1;
        /// <summary>
        /// Index of fan speed signal used by all units
        /// </summary>
        public const int SIGNAL_ALL_FANSPEED = 2;
        /// <summary>
        /// Index of vane position signal used by all units
        /// </summary>
        public const int SIGNAL_ALL_VANEPOS = 3;
        /// <summary>
        /// Index of setpoint signal used by all units
        /// </summary>
        public const int SIGNAL_ALL_SETPOINT = 4;
        /// <summary>
        /// Index of cooling occupied setpoint signal used by all units
        /// </summary>
        public const int SIGNAL_ALL_OCC_COOLSETP = 5;
        /// <summary>
        /// Index of heating occupied setpoint signal used by all units
        /// </summary>
        public const int SIGNAL_ALL_OCC_HEATSETP = 6;
        /// <summary>
        /// Index of cooling unoccupied setpoint signal used by all units
        /// </summary>
        public const int SIGNAL_ALL_UNOCC_COOLSETP = 7;
        /// <summary>
        /// Index of heating unoccupied setpoint signal used by all units
        /// </summary>
        public const int SIGNAL_ALL_UNOCC_HEATSETP = 8;
        /// <summary>
        /// Index of continuous check signal used by all units
        /// </summary>
        public const int SIGNAL_ALL_OCC_CONTCHECK = 9;
        /// <summary>
        /// Index of deadband signal used by all units
        /// </summary>
        public const int SIGNAL_ALL_OCC_DEADBAND = 10;

        /// <summary>
        /// Index of On/Off signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_ONOFF = 0;
        /// <summary>
        /// Index of mode signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_MODE = 1;
        /// <summary>
        /// Index of setpoint signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_SETPOINT = 2;
        /// <summary>
        /// Index of fanspeed signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_FANSPEED = 3;
        /// <summary>
        /// Index of vanepos signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_VANEPOS = 4;
        /// <summary>
        /// Index of roomtemp signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_ROOMTEMP = 5;
        /// <summary>
        /// Index of wired_rc signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_WIRED_RC = 6;
        /// <summary>
        /// Index of cooling discharge setpoint signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_DISCH_COOL_SETP = 7;
        /// <summary>
        /// Index of heating discharge setpoint signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_DISCH_HEAT_SETP = 8;
        /// <summary>
        /// Index of outlet temperature signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_OUTLET_TEMP = 9;
        /// <summary>
        /// Index of heat exchanger temperature signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_HEAT_TEMP_EXCHANGE = 10;
        /// <summary>
        /// Index of heat upper limit signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_HEAT_TEMP_UPLIMIT = 11;
        /// <summary>
        /// Index of heat lower limit signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_HEAT_TEMP_LOWLIMIT = 12;
        /// <summary>
        /// Index of cool upper limit signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_COOL_TEMP_UPLIMIT = 13;
        /// <summary>
        /// Index of cool lower limit signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_COOL_TEMP_LOWLIMIT = 14;
        /// <summary>
        /// Index of dry upper limit signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_DRY_TEMP_UPLIMIT = 15;
        /// <summary>
        /// Index of dry lower limit signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_DRY_TEMP_LOWLIMIT = 16;
        /// <summary>
        /// Index of auto upper limit signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_AUTO_TEMP_UPLIMIT = 17;
        /// <summary>
        /// Index of atuo lower limit signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_AUTO_TEMP_LOWLIMIT = 18;
        /// <summary>
        /// Index of error code signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_ERRORCODE = 19;
        /// <summary>
        /// Index of filter signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_FILTERSIGN = 20;
        /// <summary>
        /// Index of filterreset signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_FILTERRESET = 21;
        /// <summary>
        /// Index of allow rc On/Off signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_ALLOW_RC_ONOFF = 22;
        /// <summary>
        /// Index of allow rc mode signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_ALLOW_RC_MODE = 23;
        /// <summary>
        /// Index of allow RC setpoint signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_ALLOW_RC_SETPOINT = 24;
        /// <summary>
        /// Index of type signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_TYPE = 25;
        /// <summary>
        /// Index of commstatus signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_COMMSTATUS = 26;
        /// <summary>
        /// Index of occupancy signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_OCCUPANCY = 27;
        /// <summary>
        /// Index of refrigerant temperature signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_REF_TEMP = 28;
        /// <summary>
        /// Index of consumption today signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_CONSUMPTION_TODAY = 29;
        /// <summary>
        /// Index of consumption yesterday signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_CONSUMPTION_YTDAY = 30;
        /// <summary>
        /// Index of total consumption signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_CONSUMPTION_TOTAL = 31;
        /// <summary>
        /// Index of control signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_HEAT_ON = 32;
        /// <summary>
        /// Index of control signal used by indoor unit
        /// </summary>
        public const int SIGNAL_IU_COOL_ON = 33;

        /// <summary>
        /// Index of the demand ratio signal used by the outdoor unit
        /// </summary>
        public const int SIGNAL_OU_DEMAND_RATIO = 0;
        /// <summary>
        /// Index of high pressure signal used by the outdoor unit
        /// </summary>
        public const int SIGNAL_OU_HIGHPRESSURE = 1;
        /// <summary>
        /// Index of low pressure signal used by the outdoor unit
        /// </summary>
        public const int SIGNAL_OU_LOWPRESSURE = 2;
        /// <summary>
        /// Index of working time1 signal used by the outdoor unit
        /// </summary>
        public const int SIGNAL_OU_WORKINGTIME1 = 3;
        /// <summary>
        /// Index of comm status signal used by the outdoor unit
        /// </summary>
        public const int SIGNAL_OU_COMMSTATUS = 4;
        /// <summary>
        /// Index of working time2 signal used by the outdoor unit
        /// </summary>
        public const int SIGNAL_OU_WORKINGTIME2 = 5;
        /// <summary>
        /// Index of working time3 signal used by the outdoor unit
        /// </summary>
        public const int SIGNAL_OU_WORKINGTIME3 = 6;


        /// <summary>
        /// Value of slave address, when it is invalid.
        /// </summary>
        public const int INVALID_SLAVE_ADRR = 0xFEFE;

        /// <summary>
        /// Creates a line of a device viewer registered signal, using the appropriate format.
        /// </summary>
        public static string CreateSignalViewerLineNoPrefix(PAObject paObject, string value, int sortedIUIndex = -1, int sortedOUIndex = -1)
        {
            // Any exception while building the line, including from the external ID, yields an
            // empty string, just as an out-of-range value does.
            try
            {
                string line = "";
                int intVal;
                float floatVal;
                string strExtID;

                // The ID depends on which index is given. Neither index selects an "all units"
                // signal, an OU index alone selects an OU signal, and an IU index selects an IU
                // signal even when an OU index is also passed.
                int theExternalID = ConstructPAExternalID(paObject, sortedIUIndex, sortedOUIndex);
                // The ID is written as uppercase hex padded to 8 digits. For example, 0x8004
                // becomes "00008004".
                strExtID = theExternalID.ToString("X");
                strExtID = strExtID.PadLeft(8, '0');
                // 8-digit external id

                if (sortedIUIndex == -1 && sortedOUIndex == -1)
                {
                    // Each case accepts only the listed range. A value that fails the check leaves
                    // the line empty instead of clamping it.
                    switch (paObject.signalIndex)
                    {
                        case SIGNAL_ALL_ONOFF:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 1))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_ALL_MODE:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 4))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_ALL_FANSPEED:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 5))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_ALL_VANEPOS:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 6))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_ALL_SETPOINT:
                            // Setpoints are range-checked as floats and written with
                            // float.ToString() in the current culture.
                            if (TypeUtils.CheckFloat(value, out floatVal, -50, 300))
                                line = strExtID + "=" + floatVal.ToString();
                            break;
                        case SIGNAL_ALL_OCC_COOLSETP:
                        case SIGNAL_ALL_OCC_HEATSETP:
                        case SIGNAL_ALL_UNOCC_COOLSETP:
                        case SIGNAL_ALL_UNOCC_HEATSETP:
                            // These four setpoints share one range, -15..140, wide enough for both
                            // Celsius and Fahrenheit input.
                            if (TypeUtils.CheckFloat(value, out floatVal, -15, 140))
                                line = strExtID + "=" + floatVal.ToString();
                            break;
                        case SIGNAL_ALL_OCC_CONTCHECK:
                        case SIGNAL_ALL_OCC_DEADBAND:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 1))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                    }
                }
                else if (sortedIUIndex == -1 && sortedOUIndex != -1)
                {
                    // OU signals that have no case here, such as any index above 6, return an
                    // empty line.
                    switch (paObject.signalIndex)
                    {
                        case SIGNAL_OU_COMMSTATUS:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 1))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_OU_DEMAND_RATIO:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 255))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_OU_HIGHPRESSURE:
                            // Pressures are integers with a range of -128000..127000, in steps of
                            // 1000 as listed in the allowed-values text.
                            if (TypeUtils.CheckInteger(value, out intVal, -128000, 127000))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_OU_LOWPRESSURE:
                            if (TypeUtils.CheckInteger(value, out intVal, -128000, 127000))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_OU_WORKINGTIME1:
                            // The upper bound 16777215 is 0xFFFFFF, the largest 24-bit value.
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 16777215))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_OU_WORKINGTIME2:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 16777215))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_OU_WORKINGTIME3:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 16777215))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                    }
                }
                else
                {
                    // IU signals with no case here, such as the consumption signals, always
                    // produce an empty line.
                    switch (paObject.signalIndex)
                    {
                        case SIGNAL_IU_ONOFF:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 1))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_IU_MODE:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 6))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_IU_SETPOINT:
                            if (TypeUtils.CheckFloat(value, out floatVal, -50, 300))
                                line = strExtID + "=" + floatVal.ToString();
                            break;
                        case SIGNAL_IU_FANSPEED:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 5))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_IU_VANEPOS:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 6))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_IU_ROOMTEMP:
                        case SIGNAL_IU_REF_TEMP:
                            if (TypeUtils.CheckFloat(value, out floatVal, -35, 200))
                                line = strExtID + "=" + floatVal.ToString();
                            break;
                        case SIGNAL_IU_WIRED_RC:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 1))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_IU_DISCH_COOL_SETP:
                        case SIGNAL_IU_DISCH_HEAT_SETP:
                            if (TypeUtils.CheckFloat(value, out floatVal, -10, 50))
                                line = strExtID + "=" + floatVal.ToString();
                            break;
                        case SIGNAL_IU_OUTLET_TEMP:
                            if (TypeUtils.CheckFloat(value, out floatVal, -35, 200))
                                line = strExtID + "=" + floatVal.ToString();
                            break;
                        case SIGNAL_IU_HEAT_TEMP_EXCHANGE:
                            // The heat exchanger value is checked as an integer with a range of
                            // -1..26, not as a float like the other temperatures.
                            if (TypeUtils.CheckInteger(value, out intVal, -1, 26))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_IU_HEAT_TEMP_UPLIMIT:
                        case SIGNAL_IU_HEAT_TEMP_LOWLIMIT:
                        case SIGNAL_IU_COOL_TEMP_UPLIMIT:
                        case SIGNAL_IU_COOL_TEMP_LOWLIMIT:
                        case SIGNAL_IU_DRY_TEMP_UPLIMIT:
                        case SIGNAL_IU_DRY_TEMP_LOWLIMIT:
                        case SIGNAL_IU_AUTO_TEMP_UPLIMIT:
                        case SIGNAL_IU_AUTO_TEMP_LOWLIMIT:
                            if (TypeUtils.CheckFloat(value, out floatVal, -35, 200))
                                line = strExtID + "=" + floatVal.ToString();
                            break;
                        case SIGNAL_IU_ERRORCODE:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 255))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_IU_FILTERSIGN:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 1))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_IU_FILTERRESET:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 1))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_IU_ALLOW_RC_ONOFF:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 1))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_IU_ALLOW_RC_MODE:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 1))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_IU_ALLOW_RC_SETPOINT:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 1))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_IU_TYPE:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 4))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_IU_COMMSTATUS:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 1))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_IU_OCCUPANCY:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 2))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_IU_HEAT_ON:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 1))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                        case SIGNAL_IU_COOL_ON:
                            if (TypeUtils.CheckInteger(value, out intVal, 0, 1))
                                line = strExtID + "=" + intVal.ToString();
                            break;
                    }
                }

                return line;
            }
            catch
            {
                return "";
            }
        }

        #region Methods to generate different sending structures

        /// <summary>
        /// Converts an address int to a XBL address formatted byte array.
        /// </summary>
        /// <param name="address">OU address</param>
        /// <returns>Byte array containing the OU address formatted for MAPS</returns>
        internal static byte[] GetOUXBLAddress(int address)
        {
            // The OU address is offset by 128 and then truncated to one byte. For example, 5 gives
            // 133, and addresses above 127 wrap around.
            int ouAddress = address + 128;

            return new byte[] { (byte)ouAddress };
        }

        /// <summary>
        /// Converts an int into the hexadecimal byte representation of it.
        /// </summary>
        internal static byte[] GetGWAddressByte(int gwLineIdx)
        {
            // Only gateway lines 0 and 1 have an address. Any other index returns an empty array,
            // so callers get zero bytes instead of an exception.
            switch (gwLineIdx)
            {
                case 0:
                    return new byte[] { 1, 0x5C };
                case 1:
                    return new byte[] { 1, 0x5D };
                default:
                    return new byte[0];
            }
        }

        /// <summary>
        /// Creates the external ID for integration corresponding to the targeted signal.
        /// </summary>
        public static int ConstructPAExternalID(PAObject relatedPAObject, int sortedIUIndex = -1, int sortedOUIndex = -1, bool isReadWrite = false)
        {
            // The ID fields only stay separate while the signal index is below 64 and the sorted
            // index is below 64, because they occupy bits 0-5 and 6-11.
            int extID = 0;

            if (sortedIUIndex == -1 && sortedOUIndex == -1)
            {
                // All signal id. | 15 | 14 | ...
                extID = 0x8000;
                // For example, SIGNAL_ALL_SETPOINT (4) gives 0x8004.
                extID += relatedPAObject.signalIndex;
            }
            else if (sortedIUIndex == -1 && sortedOUIndex != -1)
            {
                // OU signal id: bit 13 set; gw line index from bit 12; sorted OU index from bit 6; signal index in the low bits
                extID = 0x2000;
                // For example, lineIdx 1, OU index 2 and signal 1 give 0x2000 + 0x1000 + 0x80 + 1
                // = 0x3081.
                extID += relatedPAObject.lineIdx << 12;
                extID += sortedOUIndex << 6;
                extID += relatedPAObject.signalIndex;
            }
            else
            {
                // Read-only IDs set bit 14 for non-status objects, while read/write IDs set it for
                // status objects. The same object therefore gets different IDs depending on
                // isReadWrite.
                if (!isReadWrite)
                {
                    // For read signals status bit is inverted.
                    extID = Convert.ToInt32(!relatedPAObject.isStatus) << 14;
                }
                else
                {
                    extID = Convert.ToInt32(relatedPAObject.isStatus) << 14;
                }

                // Status bit at 14; gw line index from bit 12; sorted IU index from bit 6; signal index in the low bits
                extID += relatedPAObject.lineIdx << 12;
                // For example, a read ID with isStatus false, lineIdx 0, IU index 3 and signal 5
                // gives 0x4000 + 0xC0 + 5 = 0x40C5.
                extID += sortedIUIndex << 6;
                extID += relatedPAObject.signalIndex;
            }

            return extID;
        }
        #endregion

        #region Parser Methods

        /// <summary>
        /// Shows the hex CC address in decimal, or "-" when it is absent. For example, "4A" gives
        /// "74". Text that is not hex throws.
        /// </summary>
        internal static string GetCCAddressText(string ccAddress)
        {
            if (string.IsNullOrEmpty(ccAddress)) return "-";

            // int.Parse with HexNumber accepts no "0x" prefix.
            return int.Parse(ccAddress, NumberStyles.HexNumber).ToString();
        }

        internal static Object GetMasterSlaveText(bool isMaster)
        {
            if (isMaster) return "Master";

            return "Slave";
        }

        /// <summary>
        /// The IU index takes priority over the OU index. When both are -1, the "all units" texts
        /// are used.
        /// </summary>
        internal static string GetSignalAllowedValues(int signalIndex, int ouIndex, int iuIndex, PATemperatureMode tempMode)
        {
            if (iuIndex != -1)
            {
                switch (signalIndex)
                {
                    case SIGNAL_IU_ONOFF:
                        return "0-Off, 1-On";

                    case SIGNAL_IU_MODE:
                        return "Read: 0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Autoheat, 6-Autocool; Write: 0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool";

                    case SIGNAL_IU_SETPOINT:
                        return "Float resolution 0.5. Ranges depends on set limits";

                    case SIGNAL_IU_FANSPEED:
                        return "Read: 0-Auto, 1-Low, 2-Low+, 3-Med, 4-Med+, 5-High; Write: 0-Auto, 1-Low, 3-Med, 5-High";

                    case SIGNAL_IU_VANEPOS:
                        return "0-Stop, 1-Swing, 2-Pos1, 3-Pos2, 4-Pos3, 5-Pos4, 6-Pos5";

                    case SIGNAL_IU_ROOMTEMP:
                        // If tempMode is neither Celsius nor Fahrenheit, control falls through to
                        // the final empty string.
                        switch (tempMode)
                        {
                            case PATemperatureMode.CELSIUS:
                                return "-35 ºC to 92.5 ºC, resolution 0.5";
                            case PATemperatureMode.FAHRENHEIT:
                                return "-31..198,5 ºF";
                        }
                        break;

                    case SIGNAL_IU_WIRED_RC:
                        return "0-Body sensor, 1-Remote control sensor";

                    case SIGNAL_IU_DISCH_COOL_SETP:
                        return "-10 ºC to 10ºC, resolution 1";

                    case SIGNAL_IU_DISCH_HEAT_SETP:
                        switch (tempMode)
                        {
                            case PATemperatureMode.CELSIUS:
                                return "-10 ºC to 10ºC, resolution 1";
                            case PATemperatureMode.FAHRENHEIT:
                                return "13..50 ºF, resolution 1";
                        }
                        break;

                    case SIGNAL_IU_OUTLET_TEMP:
                        switch (tempMode)
                        {
                            case PATemperatureMode.CELSIUS:
                                return "-35 ºC to 92.5 ºC, resolution 0.5";
                            case PATemperatureMode.FAHRENHEIT:
                                return "-31..198,5 ºF, resolution 1";
                        }
                        break;

                    case SIGNAL_IU_HEAT_TEMP_EXCHANGE:
                        switch (tempMode)
                        {
                            case PATemperatureMode.CELSIUS:
                                return "-1 ºC to 26 ºC, resolution 1";
                            case PATemperatureMode.FAHRENHEIT:
                                return "30..79 ºF, resolution 1";
                        }
                        break;

                    case SIGNAL_IU_HEAT_TEMP_UPLIMIT:
                    case SIGNAL_IU_HEAT_TEMP_LOWLIMIT:
                    case SIGNAL_IU_COOL_TEMP_UPLIMIT:
                    case SIGNAL_IU_COOL_TEMP_LOWLIMIT:
                    case SIGNAL_IU_DRY_TEMP_UPLIMIT:
                    case SIGNAL_IU_DRY_TEMP_LOWLIMIT:
                    case SIGNAL_IU_AUTO_TEMP_UPLIMIT:
                    case SIGNAL_IU_AUTO_TEMP_LOWLIMIT:
                        switch (tempMode)
                        {
                            case PATemperatureMode.CELSIUS:
                                return "-35 ºC to 92.5 ºC, resolution 0.5";
                            case PATemperatureMode.FAHRENHEIT:
                                return "-31..198,5 ºF, resolution 1";
                        }
                        break;

                    case SIGNAL_IU_ERRORCODE:
                        return "0-No Error,X-Error (1..255)";

                    case SIGNAL_IU_FILTERSIGN:
                        return "0-Normal, 1-Alarm";

                    case SIGNAL_IU_FILTERRESET:
                        return "0-No reset, 1-Reset";

                    case SIGNAL_IU_ALLOW_RC_ONOFF:
                        return "0-Not allowed, 1-Allowed";

                    case SIGNAL_IU_ALLOW_RC_MODE:
                        return "0-Not allowed, 1-Allowed";

                    case SIGNAL_IU_ALLOW_RC_SETPOINT:
                        return "0-Not allowed, 1-Allowed";

                    case SIGNAL_IU_TYPE:
                        return "0-Unknown, 1-TBD, 2-GHP, 3-PAC, 4-VRF";

                    case SIGNAL_IU_COMMSTATUS:
                        return "0-Not exist, 1-Exist";

                    case SIGNAL_IU_OCCUPANCY:
                        return "0-Disable, 1-Occupied, 2-Unoccupied";

                    case SIGNAL_IU_REF_TEMP:
                        return "-35 ºC to 92.5 ºC, resolution 0.5";
                    case SIGNAL_IU_CONSUMPTION_TODAY:
                        return "wh or sub/super multiples";
                    case SIGNAL_IU_CONSUMPTION_YTDAY:
                        return "wh or sub/super multiples";
                    case SIGNAL_IU_CONSUMPTION_TOTAL:
                        return "wh or sub/super multiples";

                    case SIGNAL_IU_HEAT_ON:
                        return "1-Trigger";

                    case SIGNAL_IU_COOL_ON:
                        return "1-Trigger";
                }
            }
            else if (ouIndex != -1)
            {
                // Working time 2 and 3 have no text here and return null, unlike the unmatched IU
                // cases, which return an empty string.
                switch (signalIndex)
                {
                    case SIGNAL_OU_DEMAND_RATIO:
                        return "0..200% or 255 (no limit), resolution: 1";

                    case SIGNAL_OU_HIGHPRESSURE:
                        return "-128000.. 127000, resolution: 1000";

                    case SIGNAL_OU_LOWPRESSURE:
                        return "-128000.. 127000, resolution: 1000";

                    case SIGNAL_OU_WORKINGTIME1:
                        return "0 .. 16777215 hours, resolution: 1";

                    case SIGNAL_OU_COMMSTATUS:
                        return "0-Not exist, 1-Exist";

                    default:
                        return null;
                }
            }
            else
            {
                switch (signalIndex)
                {
                    case SIGNAL_ALL_ONOFF:
                        return "0-Off, 1-On";

                    case SIGNAL_ALL_MODE:
                        return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool";

                    case SIGNAL_ALL_FANSPEED:
                        return "Write: 0-Auto, 1-Low, 3-Med, 5-High";

                    case SIGNAL_ALL_VANEPOS:
                        return "0-Stop, 1-Swing, 2-Pos1, 3-Pos2, 4-Pos3, 5-Pos4, 6-Pos5";

                    case SIGNAL_ALL_SETPOINT:
                        return "Float resolution 0.5. Ranges depends on set limits";

                    case SIGNAL_ALL_OCC_COOLSETP:
                    case SIGNAL_ALL_OCC_HEATSETP:
                    case SIGNAL_ALL_UNOCC_COOLSETP:
                    case SIGNAL_ALL_UNOCC_HEATSETP:
                        switch (tempMode)
                        {
                            case PATemperatureMode.CELSIUS:
                                return "-15..60 ºC";
                            case PATemperatureMode.FAHRENHEIT:
                                return "4..140 ºF";
                        }
                        break;

                    case SIGNAL_ALL_OCC_CONTCHECK:
                        return "0-Disabled, 1-Enabled";

                    case SIGNAL_ALL_OCC_DEADBAND:
                        return "0-Off, 1-Current mode";

                    default:
                        return null;
                }
            }

            // This is reached only by IU signals without a case and by temperature cases whose
            // mode did not match.
            return "";
        }

        /// <summary>
        /// This is the inverse of GetTypeFromText. An undefined enum value gives an empty string.
        /// </summary>
        public static String GetTypeTextFromIndex(PAUnitType type)
        {
            switch (type)
            {
                case PAUnitType.TBD:
                    return "TBD";

                case PAUnitType.GHP:
                    return "GHP";

                case PAUnitType.PAC:
                    return "PAC";

                case PAUnitType.VRF:
                    return "VRF";

                case PAUnitType.NOT_DEF:
                    return "Not Defined";
            }

            return "";
        }

        /// <summary>
        /// Converts the specified module type text into a enum representation of it.
        /// </summary>
        /// <param name="text">The text</param>
        public static PAUnitType GetTypeFromText(string text)
        {
            // The match is case-sensitive and exact. Any unknown text maps to NOT_DEF.
            switch (text)
            {
                case "TBD":
                    return PAUnitType.TBD;

                case "GHP":
                    return PAUnitType.GHP;

                case "PAC":
                    return PAUnitType.PAC;

                case "VRF":
                    return PAUnitType.VRF;

                case "Not Defined":
                    return PAUnitType.NOT_DEF;
            }

            return PAUnitType.NOT_DEF;
        }

        /// <summary>
        /// Gets the node number of the specified signal based on its index in the signal collection.
        /// </summary>
        /// <param name="signalIndex">Index of the specified signal in the signal collection</param>
        /// <param name="isIU">True if it is an Indoor module signal, False otherwise</param>
        /// <returns>Node number of the specified signal</returns>
        internal static int GetSignalNodeNumber(int signalIndex, bool isIU)
        {
            // Node numbers are 1-based, one per signal index. isIU does not change the result.
            return signalIndex + 1;
        }

        /// <summary>
        /// Checks if the two specified PA units are identical.
        /// And used so because the PAUnit class it's not a IEquatable implementation.
        /// </summary>
        internal static bool PAUnitsEqual(PAUnit unit1, PAUnit unit2)
        {
            // Only these six fields are compared, so units that differ only in isMaster or
            // ccAddress count as equal. A null unit throws.
            if (unit1.enabled != unit2.enabled) return false;
            if (unit1.description != unit2.description) return false;
            if (unit1.idx != unit2.idx) return false;
            if (unit1.indoorUnit != unit2.indoorUnit) return false;
            if (unit1.outdoorUnit != unit2.outdoorUnit) return false;
            if (unit1.type != unit2.type) return false;

            return true;
        }

        /// <summary>
        /// Generates the array to pass to the scan method parameters.
        /// </summary>
        internal static string GetOUArrayForScan(List<int> ouList)
        {
            string strList = "";

            try
            {
                // A null list gives an empty string, while an empty list gives "OU:" with no
                // entries.
                if (ouList != null)
                {
                    strList = "OU:";

                    for (int i = 0; i < ouList.Count; i++)
                    {
                        // The entries are decimal and comma-separated, for example "OU:1,2,5".
                        strList += ouList[i];

                        if (i != ouList.Count - 1)
                            strList += ",";
                    }
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                strList = "";
            }

            return (strList);
        }

        /// <summary>
        /// Get the relative position of the IU module related to this object into the list of enabled units.
        /// </summary>
        internal static int GetRelativeIUIndex(PAObject relatedPAObject, List<PAUnit> _enabledUnits)
        {
            // Returns -1 when no enabled unit has this unitID.
            return _enabledUnits.FindIndex(x => x.idx == relatedPAObject.unitID);
        }

        /// <summary>
        /// Gets the relative position of the OU module related to this object into the list of enabled OU units.
        /// </summary>
        internal static int GetRelativeOUIndex(PAObject relatedPAObject, List<PA_OUUnit> _enabledOUUnits)
        {
            // Returns -1 when no enabled OU has this ouID.
            return _enabledOUUnits.FindIndex(x => x.address == relatedPAObject.ouID);
        }

        /// <summary>
        /// Converts the 2 values of IU index and OU index into the byte sequence with the correct respective bits.
        /// </summary>
        internal static byte[] ConvertIUOUIndexesToRaw(int iuIndex, int ouIndex)
        {
            try
            {
                // Bits 0-5 hold the IU index, bits 6-10 the OU index, and bit 11 is always set.
                // For example, IU 3 and OU 2 give 3 | 128 | 2048 = 0x883.
                int formula = iuIndex | (ouIndex << 6) | 2048;
                // BitConverter orders the two bytes by machine endianness, which is low byte first
                // on little-endian hosts.
                return BitConverter.GetBytes((short)formula);
            }
            catch
            {
                // The fallback {8, 0} is only the bit-11 flag with both indexes set to zero.
                return new byte[] { 8, 0 };
            }
        }

        /// <summary>
        /// Gets the wanted IU index from the read word.
        /// Ignoring the OU index.
        /// </summary>
        internal static int ConvertRawToIUIndex(int val)
        {
            // The low 6 bits hold the IU index. For example, 0x883 gives 3.
            return val & 0x3F;
        }

        /// <summary>
        /// Gets the wanted OU index from the read word.
        /// Ignoring the IU index.
        /// </summary>
        internal static int ConvertRawToOUIndex(int val)
        {
            // Bits 6-10 hold the OU index, and bit 11 is discarded. For example, 0x883 gives 2.
            return (val >> 6) & 0x1F;
        }

        /// <summary>
        /// Parses the slave list read from the device into a parsed usable data structure.
        /// </summary>
        internal static List<int> ParseSlaveListFromScan(string slaveList)
        {
            // Every entry must be hex. A single bad entry, or a null input, discards the whole
            // list and returns an empty one.
            try
            {
                List<int> returnValue = new List<int>();
                string[] sections = slaveList.Split(',');

                foreach (var section in sections)
                {
                    returnValue.Add(Convert.ToInt32(section, 16));
                }

                return returnValue;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return new List<int>();
            }
        }

        #endregion

        #region Temperature conversion methods

        /// <summary>
        /// Converts the specified temperature in Fahrenheit into a temperature in Celsius.
        /// </summary>
        internal static double ConvertFahrenheitToCelsius(double degF)
        {
            // The table covers 4..99 °F. Outside that range the exact formula is used, for example
            // 212 °F gives 100 °C.
            double result;

            if (degF > 99 || degF < 4)
            {
                result = (degF - 32) * 5 / 9;
            }
            else
            {
                // The fraction is truncated before indexing, so 4 °F maps to entry 0 and 99 °F to
                // entry 95. Values such as 99.5 fall outside the table and use the formula.
                result = FahToCel[(int)degF - 4];
            }

            return result;
        }

        /// <summary>
        /// This table is indexed by whole °F minus 4. Its entries are rounded to 0.5 °C, not exact
        /// conversions.
        /// </summary>
        private static double[] FahToCel = { -15,        -14.5,        -14,        -13.5,        -13,        -12.5,        -12,        -11.5,        -11,        -10,        -9.5,        -9,        -8.5,        -8,        -7.5,        -7,        -6.5,        -6,        -5,        -4.5,        -4,        -3.5,        -3,        -2.5,        -2,        -1.5,        -1,        -0.5,        0,        1,        1.5,        2,        2.5,        3,        3.5,        4,        4.5,        5,        6,        6.5,        7,        7.5,        8,        8.5,        9,        9.5,        10,        11,        11.5,        12,        12.5,        13,        13.5,        14,        14.5,        15,        16,        16.5,        17,        17.5,        18,        18.5,        19,        19.5,        20,        21,        21.5,        22,        22.5,        23,        23.5,        24,        24.5,        25,        26,        26.5,        27,        27.5,        28,        28.5,        29,        29.5,        30,        31,        31.5,        32,        32.5,        33,        33.5,        34,        34.5,        35,        36,        36.5,        37,        38 };

        /// <summary>
        /// Converts the specified temperature in Celsius into a temperature in Fahrenheit.
        /// </summary>
        internal static double ConvertCelsiusToFahrenheit(double degC)
        {
            double result;

            // The table covers -15..38 °C. Outside that range the exact formula is used, for
            // example 100 °C gives 212 °F.
            if (degC > 38 || degC < -15)
            {
                result = degC * 9 / 5 + 32;
            }
            else
            {
                // The index steps by 0.5 °C from -15, so -15 gives 0, 20 gives 70 and 38 gives
                // 106. Between those steps, the cast truncates toward zero.
                result = CelToFah[(int)(degC * 2 + 30)];
            }

            return result;
        }

        /// <summary>
        /// This table is indexed by (°C * 2 + 30). Its entries are whole °F values, so some
        /// neighbouring half-degree entries repeat.
        /// </summary>
        private static double[] CelToFah = { 4,        5,        6,        7,        8,        9,        10,        11,        12,        12,        13,        14,        15,        16,        17,        18,        19,        20,        21,        21,        22,        23,        24,        25,        26,        27,        28,        29,        30,        31,        32,        32,        33,        34,        35,        36,        37,        38,        39,        40,        41,        41,        42,        43,        44,        45,        46,        47,        48,        49,        50,        50,        51,        52,        53,        54,        55,        56,        57,        58,        59,        59,        60,        61,        62,        63,        64,        65,        66,        67,        68,        68,        69,        70,        71,        72,        73,        74,        75,        76,        77,        77,        78,        79,        80,        81,        82,        83,        84,        85,        86,        86,        87,        88,        89,        90,        91,        92,        93,        94,        95,        95,        96,        97,        98,        98,        99 };
        #endregion

        #region Device parsing methods

        /// <summary>
        /// Parse text description from KNX Dpt5.
        /// </summary>
        internal static object GetDPTDescription(Base_Dpt_Hvac dpt)
        {
            // Only the legacy 5.x mode DPT has a description. All other values give an empty
            // string.
            if (dpt == Base_Dpt_Hvac.DPT_5X_LEG_ME)
            {
                return "Legacy 5.x - (0-Cool, 1-Heat, 2-Dry, 3-Fan, 4-Auto, 5-Cool Storage, 6-Heat Storage)";
            }

            return "";
        }

        /// <summary>
        /// Processes a line of a scan response and adds the IU units found in it.
        /// </summary>
        public static bool ParseScannedIUUnit(string line, List<PAUnit> _scannedUnits)
        {
            try
            {
                // The line is validated before any field is read, so the Split indexes below exist
                // and the address fields are known to be hex.
                if (!ValidateStringLine(line))
                {
                    JalvirixLog.WriteError(String.Format(Properties.Resources.error_parseScannedIUUnit, line), 0);

                    return false;
                }

                // Fields are colon-separated. Field 4 is the type text, 5 the CC address, 6 the
                // packed IU/OU word, and 7 the slave list.
                String[] subString = line.Split(':');
                PAUnit newUnit = new PAUnit();
                // The index is the unit's position in the list when it is added. Masters and their
                // slaves share one running sequence.
                newUnit.idx = _scannedUnits.Count;
                newUnit.type = GetTypeFromText(TypeUtils.ParseParameter(subString[4]));
                newUnit.outdoorUnit = ConvertRawToOUIndex(Convert.ToInt32(TypeUtils.ParseParameter(subString[6]), 16));
                newUnit.indoorUnit = ConvertRawToIUIndex(Convert.ToInt32(TypeUtils.ParseParameter(subString[6]), 16));
                newUnit.description = "";
                newUnit.enabled = true;
                // The unit from the line itself is the master, and only the master keeps the CC
                // address.
                newUnit.isMaster = true;
                newUnit.ccAddress = TypeUtils.ParseParameter(subString[5]);
                _scannedUnits.Add(newUnit);

                List<int> tempList = ParseSlaveListFromScan(TypeUtils.ParseParameter(subString[7]));

                foreach (int aSlave in tempList)
                {
                    // Slave slots holding 0xFEFE are empty and are skipped. The remaining slaves
                    // inherit the master's type.
                    if (aSlave != INVALID_SLAVE_ADRR)
                    {
                        PAUnit aUnit = new PAUnit();
                        aUnit.idx = _scannedUnits.Count;
                        aUnit.type = newUnit.type;
                        aUnit.outdoorUnit = ConvertRawToOUIndex(aSlave);
                        aUnit.indoorUnit = ConvertRawToIUIndex(aSlave);
                        aUnit.description = "";
                        aUnit.enabled = true;
                        aUnit.isMaster = false;
                        aUnit.ccAddress = null;
                        _scannedUnits.Add(aUnit);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(String.Format(Properties.Resources.error_parseScannedIUUnit, line), ex);
                return false;
            }
        }

        /// <summary>
        /// Validates some of the values in the raw scan response line of the device.
        /// </summary>
        private static bool ValidateStringLine(string line)
        {
            try
            {
                if (String.IsNullOrEmpty(line)) return false;

                String[] sections = line.Split(':');

                // At least 8 fields are required so that fields 3 to 7 can be read.
                if (sections.Count() < 8) return false;

                if (!int.TryParse(TypeUtils.ParseParameter(sections[6]), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out int result)) return false;
                // The packed word must have bit 11 set and an OU index of at most 30:
                // 0x800..0xFBF.
                if (result < 0x800 || result > 0x0FBF) return false;

                if (!int.TryParse(TypeUtils.ParseParameter(sections[5]), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out result)) return false;
                // The CC address must be in the range 0x40..0x7F.
                if (result < 0x40 || result > 0x7F) return false;

                // The slave list must contain exactly 7 hex entries, including the 0xFEFE
                // placeholders.
                if (ParseSlaveListFromScan(TypeUtils.ParseParameter(sections[7])).Count != 7) return false;

                // Field 3 must be a decimal 0 or 1.
                if (!int.TryParse(TypeUtils.ParseParameter(sections[3]), out result)) return false;
                if (result < 0 || result > 1) return false;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Processes a response of the query OU? command
        /// </summary>
        public static bool ParseScannedOUUnit(string line, List<int> _scannedOUUnits)
        {
            try
            {
                String[] subString = line.Split(':');

                // Field 4 is read as a decimal 16-bit number. A missing field or non-numeric text
                // logs the error and returns false.
                int ouAddress = Convert.ToInt16(TypeUtils.ParseParameter(subString[4]));

                // Duplicate OU addresses are ignored, so repeated replies do not grow the list.
                if (!_scannedOUUnits.Contains(ouAddress))
                    _scannedOUUnits.Add(ouAddress);

                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        #endregion

    }

    /// <summary>
    /// Class containing the information about a OU unit within a PA protocol type installation.
    /// </summary>
    public class PA_OUUnit
    {
        /// <summary>
        /// The OU identifier
        /// </summary>
        public int address;

        /// <summary>
        /// Despite its name, this returns a new copy of this unit instead of writing into another
        /// one.
        /// </summary>
        public PA_OUUnit CopyTo()
        {
            PA_OUUnit obj = new PA_OUUnit();

            obj.address = this.address;

            return obj;
        }

        public void CopyFrom(PA_OUUnit baseObject)
        {
            this.address = baseObject.address;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public PA_OUUnit(PA_OUUnit baseObject)
        {
            // A null base object throws.
            this.CopyFrom(baseObject);
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PA_OUUnit()
        {
        }
    }
}
