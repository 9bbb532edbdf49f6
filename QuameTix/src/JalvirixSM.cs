/*
 * Turns a signal and a raw value into the text lines and helper values for a signal viewer.
 * ConstructSMExternalID packs a signal index with an optional indoor-unit (IU) or outdoor-unit
 * (OU) position into one integer ID. CreateSignalViewerLineNoPrefix writes that ID as eight hex
 * digits and appends "=value" only when the value passes the range check for that signal.
 * GetSignalAllowedValues gives the matching human-readable range text. Both methods read the same
 * signal constants, whose meaning depends on which unit index is -1. The rest maps unit types and
 * temperature-sensor settings to and from combo-box text, compares units and finds a unit's
 * position in the enabled-unit lists.
 */
using System;
using System.Globalization;

namespace QuameTix
{
    /* 
     * Static class providing the functions to create the answer for the 'Signal Viewer' 
     * JalvirixBox GET.IOS message
     */
    internal static class JalvirixSM
    {

        /* 
         * The following signal ndx's describe all the possible signals
         */

        //Definition of general signals of IUs
        public const int SIGNAL_ONOFF = 0;
        public const int SIGNAL_OPMODE = 1;
        public const int SIGNAL_SETTEMP = 2;
        public const int SIGNAL_FANSPEED = 3;
        public const int SIGNAL_AIRDIRECTION = 4;
        public const int SIGNAL_ROOMTEMP = 5;
        public const int SIGNAL_DISCH_SETPOINT_COOL = 6;
        public const int SIGNAL_DISCH_SETPOINT_HEAT = 7;
        public const int SIGNAL_DISCH_CURRTEMP = 8;
        public const int SIGNAL_UNIT_ERRORCODE = 9;
        public const int SIGNAL_ERROR_SLAVE_CHILLER = 10;
        public const int SIGNAL_CHILLER_UNIT_INERROR = 11;
        public const int SIGNAL_FILTERALARM = 12;
        public const int SIGNAL_FILTERALARM_RESET = 13;
        public const int SIGNAL_COMMSTATUS = 14;
        public const int SIGNAL_RC_RESTRICTION = 15;
        public const int SIGNAL_BUZZERSOUND = 16;
        public const int SIGNAL_UNIT_TYPE = 17;
        public const int SIGNAL_HOTWATER_ONOFF = 18;
        public const int SIGNAL_HOTWATER_OPMODE = 19;
        public const int SIGNAL_HOTWATER_SETTEMP = 20;
        public const int SIGNAL_HOTWATER_CURRTEMP = 21;
        public const int SIGNAL_WATERIN_TEMP = 22;
        public const int SIGNAL_WATEROUT_TEMP = 23;
        public const int SIGNAL_WATEROUT_SETTEMP = 24;
        public const int SIGNAL_WATEROUT_AVGTEMP = 25;

        public const int SIGNAL_VENT_ONOFF = 26;
        public const int SIGNAL_VENT_MODE = 27;
        public const int SIGNAL_VENT_FANSPEED = 28;

        public const int SIGNAL_HEAT_MODEON = 29;
        public const int SIGNAL_COOL_MODEON = 30;

        public const int SIGNAL_REF_TEMP = 31;

        //Definition of all signals for an OU
        public const int SIGNAL_OU_COMMERROR = 0;
        //Definition of signals applying to all units
        public const int SIGNAL_ALL_OU_ADDRERROR = 0;
        /// <summary>
        /// All-unit indices run from 0 to 7. CreateSignalViewerLineNoPrefix uses
        /// SIGNAL_ALL_HOTWATER_ONOFF (7) as the upper limit when deciding whether a signal is
        /// handled as an all-unit signal.
        /// </summary>
        public const int SIGNAL_ALL_ONOFF = 1;
        public const int SIGNAL_ALL_OPMODE = 2;
        public const int SIGNAL_ALL_FANSPEED = 3;
        public const int SIGNAL_ALL_AIRDIRECTION = 4;
        public const int SIGNAL_ALL_SETTEMP = 5;
        public const int SIGNAL_ALL_VENT_ONOFF = 6;
        public const int SIGNAL_ALL_HOTWATER_ONOFF = 7;

        /*
        *  Allowed Values List
        */
        internal static string GetSignalAllowedValues(int signalIndex, int ouIndex, int iuIndex)
        {
            // The IU index is tested first, so a call that gives both an IU and an OU index is
            // treated as an indoor-unit signal. ConstructSMExternalID follows the same precedence.
            if (iuIndex != -1)
            {
                switch (signalIndex)
                {
                    case SIGNAL_ONOFF:
                        return "0-Off,1-On";

                    case SIGNAL_OPMODE:
                        return "0-Auto or Auto Law, 1-Heating, 2-Dry, 3-Fan, 4-Cooling, 5-Cool Storage, 6-Heat Storage";

                    case SIGNAL_SETTEMP:
                        return "Cool (18…30 ºC), Heat (16…30 ºC)";

                    case SIGNAL_FANSPEED:
                        return "0-Auto, 1-Low, 2-Mid, 3-High";

                    case SIGNAL_AIRDIRECTION:
                        return "0-Swing Off, 1-Swing On";

                    case SIGNAL_ROOMTEMP:
                        return "-41…100 ºC";

                    case SIGNAL_DISCH_SETPOINT_COOL:
                        return "IU (8…18 ºC), AHU (8…25 ºC)";

                    case SIGNAL_DISCH_SETPOINT_HEAT:
                        return "IU (30…43 ºC), AHU (18…43 ºC)";

                    case SIGNAL_DISCH_CURRTEMP:
                        return "ºC";

                    case SIGNAL_UNIT_ERRORCODE:
                        return "0-No Error,X-Error (100..999)";

                    case SIGNAL_ERROR_SLAVE_CHILLER:
                        return "0-No Error, X-Error (100..999)";

                    case SIGNAL_CHILLER_UNIT_INERROR:
                        // Each bit X of the value flags unit X of the chiller group as being in
                        // error. This is why the line builder accepts values up to 999999 for this
                        // signal.
                        return "bX: 1-Error in Unit X";

                    case SIGNAL_FILTERALARM:
                        return "0-Normal, 1-Alarm";

                    case SIGNAL_FILTERALARM_RESET:
                        return "0-No reset, 1-Reset";

                    case SIGNAL_COMMSTATUS:
                        // Bits b0 to b3 are combined into one number. The line builder accepts 0
                        // to 1000 for this index.
                        return "b0-Exist, b1-Ready, b2-Data updated, b3-Type OK";

                    case SIGNAL_RC_RESTRICTION:
                        return "0-No restriction, 1-Restriction";

                    case SIGNAL_BUZZERSOUND:
                        return "0-Buzzer On, 1-Buzzer Off";

                    case SIGNAL_UNIT_TYPE:
                        return "0-Not Defined, 1-IU, 2-HE, 3-HT, 4-AHU, 5-ERV, 6-ERV+, 7-EHS, 8-CHILLER";

                    case SIGNAL_HOTWATER_ONOFF:
                        return "0-Off, 1-On";

                    case SIGNAL_HOTWATER_OPMODE:
                        return "HE/HT(0-Eco, 1-Standby, 2-Power); EHS(0-Eco, 1-Standby, 2-Power, 3-Force)";

                    case SIGNAL_HOTWATER_SETTEMP:
                        return "HE(30…75 ºC); HT(35…75 ºC); EHS(30…70ºC)";

                    case SIGNAL_HOTWATER_CURRTEMP:
                        return "ºC";

                    case SIGNAL_WATERIN_TEMP:
                        return "ºC";

                    case SIGNAL_WATEROUT_TEMP:
                        return "ºC";

                    case SIGNAL_WATEROUT_SETTEMP:
                        return "HE/EHS-Cool(5…25 ºC), CHILLER-Cool(-10…25 ºC), HE-Heat(15…50 ºC) EHS-Heat(15…55 ºC), HT(25…80 ºC), CHILLER(25…55ºC)";

                    case SIGNAL_WATEROUT_AVGTEMP:
                        return "ºC";

                    case SIGNAL_VENT_ONOFF:
                        return "0-Off, 1-On";

                    case SIGNAL_VENT_MODE:
                        return "0-Bypass, 1-HeatEx, 2-Sleep, 3-Auto";

                    case SIGNAL_VENT_FANSPEED:
                        return "0-Low, 1-High, 2-Turbo";

                    case SIGNAL_HEAT_MODEON:
                        return "0%-Off, 1%-100%-On+Heat";

                    case SIGNAL_COOL_MODEON:
                        return "0%-Off, 1%-100%-On+Cool";

                    case SIGNAL_REF_TEMP:
                        return "0..99 ºC";

                    default:
                        // Unknown indices return null rather than an empty string, so callers must
                        // handle null.
                        return null;
                }
            }
            else if (ouIndex != -1)
            {
                // Only index 0 is defined for an outdoor unit; any other index returns null.
                switch (signalIndex)
                {
                    case SIGNAL_OU_COMMERROR:
                        return "0-No Error, 1-Error";

                    default:
                        return null;
                }
            }
            else //allOU signals
            {
                // This branch is reached when both the IU and OU indices are -1, meaning the
                // signal applies to all units.
                switch (signalIndex)
                {
                    case SIGNAL_ALL_OU_ADDRERROR:
                        return "0-OU Addressing OK, 1-Manual Addressing in OU requiered";

                    case SIGNAL_ALL_ONOFF:
                        return "0-Off, 1-On";

                    case SIGNAL_ALL_OPMODE:
                        return "0-Auto or Auto Law, 1-Heating, 2-Dry, 3-Fan, 4-Cooling, 5-Cool Storage, 6-Heat Storage";

                    case SIGNAL_ALL_FANSPEED:
                        return "0-Auto, 1-Low, 2-Mid, 3-High";

                    case SIGNAL_ALL_AIRDIRECTION:
                        return "0-Swing Off, 1-Swing On";

                    case SIGNAL_ALL_SETTEMP:
                        return "Cool (18…30 ºC), Heat (16…30 ºC)";

                    case SIGNAL_ALL_VENT_ONOFF:
                        return "0-Off, 1-On";

                    case SIGNAL_ALL_HOTWATER_ONOFF:
                        return "0-Off, 1-On";

                    default:
                        return null;
                }
            }
        }


        /// <summary>
        /// Returns "XXXXXXXX=value", where the X's are the external ID in upper-case hex. It
        /// returns "" when the value fails its range check, when the index matches no case, or when
        /// anything throws. The read/write flag is not passed, so ConstructSMExternalID uses its
        /// default of false for indoor units.
        /// </summary>
        public static string CreateSignalViewerLineNoPrefix(SMObject smObject, string value, int sortedIUIndex, int sortedOUIndex)
        {
            // Any exception raised while building the line ends in the catch block below, which
            // returns "".
            try
            {
                string signalLine = "";
                float savedFloat = 0;
                int savedInt = 0;
                string TmpStr;

                // Example: for all-unit signal 5, the ID is 32768 + 5 = 32773. "X" formats that as
                // "8005", and PadLeft makes it "00008005".
                int newExtID = ConstructSMExternalID(smObject, sortedIUIndex, sortedOUIndex);
                TmpStr = newExtID.ToString("X");
                TmpStr = TmpStr.PadLeft(8, '0');

                /*
                *  Adequate value for JalvirixBox
                */
                if ((sortedIUIndex == -1) && (sortedOUIndex == -1) && (smObject.signalIndex <= SIGNAL_ALL_HOTWATER_ONOFF))
                {
                    // This path handles all-unit signals 0 to 7. Set temperature is accepted as a
                    // float from 16 to 30. Op mode is accepted as an integer up to 6, fan speed up
                    // to 3, and every other all-unit signal up to 1.
                    if (smObject.signalIndex == SIGNAL_ALL_SETTEMP)
                    {
                        if (JalvirixUtils.CheckFloat(value, out savedFloat, 16, 30))
                            signalLine = TmpStr + "=" + savedFloat.ToString(CultureInfo.InvariantCulture);
                    }
                    else if (JalvirixUtils.CheckInteger(value, out savedInt, 0, smObject.signalIndex == SIGNAL_ALL_OPMODE ? 6 : (smObject.signalIndex == SIGNAL_ALL_FANSPEED ? 3 : 1)))
                    {
                        signalLine = TmpStr + "=" + savedInt.ToString();
                    }
                    // The all-unit path returns here so that its indices, which overlap the IU
                    // numbers, never reach the IU switch below. All-unit indices above 7 skip this
                    // block and fall through to that switch.
                    return signalLine;
                }
                // This switch is keyed by the IU signal numbers, but OU calls also arrive here.
                // The OU comm-error index 0 shares case 0, which accepts 0 or 1.
                switch (smObject.signalIndex)
                {
                    // Each case calls CheckInteger or CheckFloat with that signal's lower and
                    // upper bounds. signalLine is filled only when the check passes, so a rejected
                    // value leaves it as "".
                    case 0:
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 1))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    // The range 0 to 6 covers the seven operating modes, Auto through Heat
                    // Storage.
                    case 1:
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 6))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    case 2:
                        if (JalvirixUtils.CheckFloat(value, out savedFloat, 16, 30))
                        {
                            // The float is written with the invariant culture, so the decimal
                            // separator is always a point.
                            signalLine = TmpStr + "=" + savedFloat.ToString(CultureInfo.InvariantCulture);
                        }
                        break;
                    case 3:
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 3))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    case 4:
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 1))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    case 5:
                        // Room temperature is the only IU float whose range starts below zero, at
                        // -41.
                        if (JalvirixUtils.CheckFloat(value, out savedFloat, -41, 100))
                        {
                            signalLine = TmpStr + "=" + savedFloat.ToString(CultureInfo.InvariantCulture);
                        }
                        break;
                    case 6:
                        // Bounds of 8 to 25 span both the IU range (8 to 18) and the AHU range (8
                        // to 25) from the allowed-values text. A single check therefore serves
                        // both unit types.
                        if (JalvirixUtils.CheckFloat(value, out savedFloat, 8, 25))
                        {
                            signalLine = TmpStr + "=" + savedFloat.ToString(CultureInfo.InvariantCulture);
                        }
                        break;
                    case 7:
                        // Bounds of 18 to 43 span both the IU range (30 to 43) and the AHU range
                        // (18 to 43) for the discharge heat set point.
                        if (JalvirixUtils.CheckFloat(value, out savedFloat, 18, 43))
                        {
                            signalLine = TmpStr + "=" + savedFloat.ToString(CultureInfo.InvariantCulture);
                        }
                        break;
                    case 8:
                        // The current discharge temperature has no range in its allowed-values
                        // text. The line builder accepts 0 to 100.
                        if (JalvirixUtils.CheckFloat(value, out savedFloat, 0, 100))
                        {
                            signalLine = TmpStr + "=" + savedFloat.ToString(CultureInfo.InvariantCulture);
                        }
                        break;
                    case 9:
                        // Error codes are accepted from 0 to 999. The allowed-values text lists 0
                        // as no error and 100 to 999 as error codes.
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 999))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    case 10:
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 999))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    case 11:
                        // The large upper bound is there because this value is a bit field with
                        // one bit per chiller unit, not a plain count.
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 999999))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    case 12:
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 1))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    case 13:
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 1))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    case 14:
                        // The comm-status bits b0 to b3 give at most 15 on their own. The check
                        // allows values up to 1000.
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 1000))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    case 15:
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 1))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    case 16:
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 1))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    case 17:
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 8))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    case 18:
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 1))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    case 19:
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 3))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    case 20:
                        // Bounds of 30 to 75 span the HE (30 to 75), HT (35 to 75) and EHS (30 to
                        // 70) hot-water set ranges.
                        if (JalvirixUtils.CheckFloat(value, out savedFloat, 30, 75))  
                        {
                            signalLine = TmpStr + "=" + savedFloat.ToString(CultureInfo.InvariantCulture);
                        }
                        break;
                    case 21:
                        // Hot-water and water-in temperatures start at 1 here, unlike the
                        // discharge and average readings, which start at 0.
                        if (JalvirixUtils.CheckFloat(value, out savedFloat, 1, 100))
                        {
                            signalLine = TmpStr + "=" + savedFloat.ToString(CultureInfo.InvariantCulture);
                        }
                        break;
                    case 22:
                        if (JalvirixUtils.CheckFloat(value, out savedFloat, 1, 100))
                        {
                            signalLine = TmpStr + "=" + savedFloat.ToString(CultureInfo.InvariantCulture);
                        }
                        break;
                    case 23:
                        if (JalvirixUtils.CheckFloat(value, out savedFloat, 1, 100))
                        {
                            signalLine = TmpStr + "=" + savedFloat.ToString(CultureInfo.InvariantCulture);
                        }
                        break;
                    case 24:
                        // Bounds of -10 to 80 span every water-out set range in the allowed-values
                        // text, from the chiller's cooling minimum to the HT maximum.
                        if (JalvirixUtils.CheckFloat(value, out savedFloat, -10, 80))
                        {
                            signalLine = TmpStr + "=" + savedFloat.ToString(CultureInfo.InvariantCulture);
                        }
                        break;
                    case 25:
                        if (JalvirixUtils.CheckFloat(value, out savedFloat, 0, 100))
                        {
                            signalLine = TmpStr + "=" + savedFloat.ToString(CultureInfo.InvariantCulture);
                        }
                        break;
                    case 26:
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 1))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    case 27:
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 3))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    case 28:
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 2))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    // Heat and cool mode share one case because both are percentages. 0 means off
                    // and 1 to 100 means on at that level.
                    case 29:
                    case 30:
                        if (JalvirixUtils.CheckInteger(value, out savedInt, 0, 100))
                        {
                            signalLine = TmpStr + "=" + savedInt.ToString();
                        }
                        break;
                    case 31:
                        // The reference temperature is accepted as a float from 0 to 99.
                        if (JalvirixUtils.CheckFloat(value, out savedFloat, 0, 99))
                        {
                            signalLine = TmpStr + "=" + savedFloat.ToString(CultureInfo.InvariantCulture);
                        }
                        break;
                }
                // The result is "" if the value failed its check or the index matched no case.
                return signalLine;
            }
            catch
            {
                // Returning "" here gives callers the same result as a rejected value, so they
                // need only one check.
                return "";
            }


        }


        /*
         * Converts a signal to the external id format used by JalvirixBox:
         *	Signals for all units: 0x8000 + signal index
         *	Outdoor Units: 0x2000 + OU*64 + signal index
         *	Indoor Units: read/write bit (bit 14) + IU*64 + signal index
         */
        public static int ConstructSMExternalID(SMObject relatedSMObject, int sortedIUIndex = -1, int sortedOUIndex = -1, bool isReadWrite = false)
        {
            //There isn't neither IU nor OU index -> signal for all units
            int localSMExternalid = 0;

            // All-unit IDs are 32768 (0x8000) plus the signal index. Example: index 2 gives 32770,
            // or 0x8002.
            if ((sortedIUIndex == -1) &&
                (sortedOUIndex == -1))
            {
                localSMExternalid = 32768;
                localSMExternalid += relatedSMObject.signalIndex;
            }
            else if ((sortedIUIndex == -1) &&
                     (sortedOUIndex != -1))
            {
                // OU IDs are 8192 (0x2000) plus the OU position times 64 plus the signal index.
                // Example: OU 2, signal 0 gives 8192 + 128 = 8320, or 0x2080. The six-bit shift
                // holds only while signal indices stay below 64.
                localSMExternalid = 8192;
                localSMExternalid += sortedOUIndex << 6;
                localSMExternalid += relatedSMObject.signalIndex;
            }
            else
            {
                // SIGNAL_COMMSTATUS (14) is used here only as the shift amount that places the
                // flag in bit 14. Without the read/write flag, the bit is set for non-status
                // objects. With it, the bit is set for status objects.
                if (!isReadWrite)
                    localSMExternalid = Convert.ToInt32(!relatedSMObject.isStatus) << SIGNAL_COMMSTATUS;
                else
                    localSMExternalid = Convert.ToInt32(relatedSMObject.isStatus) << SIGNAL_COMMSTATUS;

                // Example: a non-status object at IU position 3, signal 2, without the read/write
                // flag gives 16384 + 192 + 2 = 16578, or 0x40C2.
                localSMExternalid += sortedIUIndex << 6;
                localSMExternalid += relatedSMObject.signalIndex;
            }

            // The ID is 0 only if an IU signal 0 at position 0 has bit 14 clear.
            return localSMExternalid;
        }

        /*
         * Create type combo boxes 
         */
        public static System.Windows.Forms.DataGridViewComboBoxCell PopulateTypesComboBox(System.Windows.Forms.DataGridViewComboBoxCell cellCombo)
        {
            // Adds eight type names in the order IU, HE, HT, EHS, AHU, ERV, ERV+, CHILLER, and
            // returns the same cell it was given. OU is not offered.
            cellCombo.Items.Add(GetTypeTextFromIndex(SMUnitType.IU));
            cellCombo.Items.Add(GetTypeTextFromIndex(SMUnitType.HE));
            cellCombo.Items.Add(GetTypeTextFromIndex(SMUnitType.HT));
            cellCombo.Items.Add(GetTypeTextFromIndex(SMUnitType.EHS));
            cellCombo.Items.Add(GetTypeTextFromIndex(SMUnitType.AHU));
            cellCombo.Items.Add(GetTypeTextFromIndex(SMUnitType.ERV));
            cellCombo.Items.Add(GetTypeTextFromIndex(SMUnitType.ERV_PLUS));
            cellCombo.Items.Add(GetTypeTextFromIndex(SMUnitType.CHILLER));
            return cellCombo;
        }

        /*
         * Convert from SM enum types into strings for comboBox in form
         */
        public static string GetTypeTextFromIndex(SMUnitType type)
        {
            // Any type without a case, OU among them, falls through to the empty string below.
            switch (type)
            {
                case SMUnitType.IU:
                    return "IU";
                case SMUnitType.HE:
                    return "HE";
                case SMUnitType.HT:
                    return "HT";
                case SMUnitType.EHS:
                    return "EHS";
                case SMUnitType.AHU:
                    return "AHU";
                case SMUnitType.ERV:
                    return "ERV";
                case SMUnitType.ERV_PLUS:
                    return "ERV+";
                case SMUnitType.CHILLER:
                    return "CHILLER";
            }
            return "";
        }


        /*
         * Convert from a string into the proper SM enum type
         */
        public static SMUnitType GetTypeFromText(string text)
        {
            // The names produced by GetTypeTextFromIndex map back here. "IU" has no case of its
            // own, but it still maps to IU through the fallback. "ERV+" and "ERV_PLUS" both map to
            // ERV_PLUS.
            switch (text)
            {
                case "IU_FCU":
                    return SMUnitType.IU;
                case "HE":
                    return SMUnitType.HE;
                case "HT":
                    return SMUnitType.HT;
                case "EHS":
                    return SMUnitType.EHS;
                case "AHU":
                    return SMUnitType.AHU;
                case "ERV":
                    return SMUnitType.ERV;
                case "ERV+":
                    return SMUnitType.ERV_PLUS;
                case "ERV_PLUS":
                    return SMUnitType.ERV_PLUS;
                case "CHILLER":
                    return SMUnitType.CHILLER;
                case "OU":
                    return SMUnitType.OU;
            }
            // Unknown text, null or an empty string all become IU, so a failed lookup cannot be
            // told apart from a real IU.
            return SMUnitType.IU;
        }


        /*
         * Convert from a string into the proper SM enum type
         */
        internal static SMTempSensor GetTempSensorFromText(string text)
        {
            // This is the inverse of GetTempSensorTextFromIndex. Unknown text falls back to NA,
            // the same value that "-" gives.
            switch (text)
            {
                case "-":
                    return SMTempSensor.NA;
                case "Enabled":
                    return SMTempSensor.ENABLED;
                case "Disabled":
                    return SMTempSensor.DISABLED;
            }
            return SMTempSensor.NA;
        }

        /*
         * Create tempSensor combo boxes 
         */
        public static System.Windows.Forms.DataGridViewComboBoxCell PopulateTempSensorComboBox(System.Windows.Forms.DataGridViewComboBoxCell cellCombo)
        {
            // The order is NA, DISABLED, ENABLED. The texts come from GetTempSensorTextFromIndex,
            // so they map back through GetTempSensorFromText.
            cellCombo.Items.Add(JalvirixSM.GetTempSensorTextFromIndex(SMTempSensor.NA));
            cellCombo.Items.Add(JalvirixSM.GetTempSensorTextFromIndex(SMTempSensor.DISABLED));
            cellCombo.Items.Add(JalvirixSM.GetTempSensorTextFromIndex(SMTempSensor.ENABLED));
            return cellCombo;
        }

        /*
       * Convert from SM enum types into strings for comboBox in form
       */
        internal static object GetTempSensorTextFromIndex(SMTempSensor tempSensorValue)
        {
            // The result is typed object but is always one of three strings, so it can be added
            // straight to combo-box items.
            switch (tempSensorValue)
            {
                case SMTempSensor.NA:
                    return "-";
                case SMTempSensor.DISABLED:
                    return "Disabled";
                case SMTempSensor.ENABLED:
                    return "Enabled";
            }
            return "-";
        }

        internal static int GetSignalNodeNumber(int signalIndex)
        {
            // Node numbers are one-based. Example: signal 0 is node 1 and signal 31 is node 32.
            return signalIndex + 1;
        }

        /*
         * Compare unit fields
         */
        internal static bool SMUnitsEqual(SMUnit unit1, SMUnit unit2)
        {
            // Returns false at the first field that differs and true only when all seven compared
            // fields match.
            if (unit1.enabled != unit2.enabled)
                return false;
            if (unit1.description != unit2.description)
                return false;
            if (unit1.idx != unit2.idx)
                return false;
            if (unit1.indoorUnit != unit2.indoorUnit)
                return false;
            if (unit1.outdoorUnit != unit2.outdoorUnit)
                return false;
            if (unit1.type != unit2.type)
                return false;
            if (unit1.tempSensor != unit2.tempSensor)
                return false;
            return true;
        }

        internal static int GetRelativeIUIndex(SMObject relatedSMObject, System.Collections.Generic.List<SMUnit> _enabledUnits)
        {
            // Gives the position of the unit whose idx equals the object's unitID within the
            // enabled-unit list, or -1 if there is none. This -1 matches the "no IU" value that
            // ConstructSMExternalID and CreateSignalViewerLineNoPrefix expect.
            return _enabledUnits.FindIndex(x => x.idx == relatedSMObject.unitID);
        }

        internal static int GetRelativeOUIndex(SMObject relatedSMObject, System.Collections.Generic.List<SM_OUUnit> _enabledOUUnits)
        {
            // Finds the OU by matching its address against the object's OUid. A missing OU gives
            // -1, which the ID builder treats as "no OU index".
            return _enabledOUUnits.FindIndex(x => x.address == relatedSMObject.OUid);
        }

        internal static object GetDPTDescription(Base_DPT_HVAC dpt)
        {
            // Only DPT_5X_LEG_ME has a description; every other value returns an empty string.
            if (dpt == Base_DPT_HVAC.DPT_5X_LEG_ME)
            {
                return "Legacy 5.x - (0-Cool, 1-Heat, 2-Dry, 3-Fan, 4-Auto, 5-Cool Storage, 6-Heat Storage)";
            }

            return "";
        }
    }
}
