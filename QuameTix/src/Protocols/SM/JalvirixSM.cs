/*
 * Turns a signal of one indoor unit, one outdoor unit or the whole group into an integer ID and
 * then, after a per-signal range check, into an "ID=value" line for the signal viewer.
 * ConstructSMExternalID packs the group flag, unit position and signal index, and
 * CreateSignalViewerLineNoPrefix prints that ID as eight hex digits. Callers get unit positions
 * from GetRelativeIUIndex or GetRelativeOUIndex, where -1 means that kind of unit is absent, so
 * the pair (-1, -1) selects the group-wide signal list. The remaining methods convert unit types
 * and temperature-sensor states to and from the texts shown in grid combo boxes, describe the
 * allowed values of each signal, and read a zero-based index back out of a tree group name.
 */
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.SM;
using QuameTix.JalvirixUtils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace QuameTix.Protocols.SM
{
    /// <summary>
    /// Stateless helpers: every member is static and reads only its arguments and the constants
    /// declared here.
    /// </summary>
    internal static class JalvirixSM
    {
        // This parameters is type ID of the signal, used to identify the signal in the Signals view and ExtendedProtocols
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
        public const int SIGNAL_AIR_CLEAN = 32;
        public const int SIGNAL_WINDFREE = 33;
        /// <summary>
        /// Per-unit indexes are added into bits 0..5 of the external ID, so they stay apart from
        /// the unit position only while they are below 64.
        /// </summary>
        public const int SIGNAL_360CST_AF_DIR = 34;

        // Signal indexes of the outdoor units
        public const int SIGNAL_OU_COMMERROR = 0;

        // Signal indexes for all units together
        public const int SIGNAL_ALL_OU_ADDRERROR = 0;
        /// <summary>
        /// The group-wide indexes reuse the numbers 0..7 of the per-unit list, so an index means
        /// something different depending on whether a unit position is given. In the external ID,
        /// bit 15 keeps the two lists apart.
        /// </summary>
        public const int SIGNAL_ALL_ONOFF = 1;
        public const int SIGNAL_ALL_OPMODE = 2;
        public const int SIGNAL_ALL_FANSPEED = 3;
        public const int SIGNAL_ALL_AIRDIRECTION = 4;
        public const int SIGNAL_ALL_SETTEMP = 5;
        public const int SIGNAL_ALL_VENT_ONOFF = 6;
        public const int SIGNAL_ALL_HOTWATER_ONOFF = 7;

        // Name of the unit group in treeview
        public const string NAME_UNIT = "Unit ";

        /// <summary>
        /// Builds "IIIIIIII=value", where the left side is the external ID from
        /// ConstructSMExternalID in upper-case hex padded to eight digits. The right side is value
        /// after a range check chosen by signal index. Returns an empty string when the value fails
        /// its check, when the index has no case, or when anything throws. Example: room
        /// temperature (5) of the unit at position 2, a status object, with value "22.5" gives ID
        /// 0x85 and "00000085=22.5".
        /// </summary>
        public static string CreateSignalViewerLineNoPrefix(SMObject smObject, string value, int sortedIUIndex, int sortedOUIndex)
        {
            try
            {
                // Stays empty unless a case below accepts the value, which is why unknown signals
                // and rejected values both produce an empty line.
                string SMandValue = "";
                float floatValue = 0;
                int intValue = 0;
                string BACnet_Object = "";

                // isReadWrite is left at false here, so IU status objects get bit 14 clear and
                // command objects get it set.
                int SMExternalID = ConstructSMExternalID(smObject, sortedIUIndex, sortedOUIndex);
                // "X" gives upper-case hex without leading zeros; the padding below then fixes the
                // width, so 0x8005 becomes "00008005".
                BACnet_Object = SMExternalID.ToString("X");
                BACnet_Object = BACnet_Object.PadLeft(8, '0');
                // Signals for all units together use their own index list
                if (sortedIUIndex == -1 && sortedOUIndex == -1)
                {
                    // Both positions being -1 means a group-wide signal, which must be checked
                    // against this separate switch. For example, index 1 here is group on/off, not
                    // operating mode.
                    switch (smObject.signalIndex)
                    {
                        case JalvirixSM.SIGNAL_ALL_OU_ADDRERROR:
                        case JalvirixSM.SIGNAL_ALL_ONOFF:
                        case JalvirixSM.SIGNAL_ALL_AIRDIRECTION:
                        case JalvirixSM.SIGNAL_ALL_VENT_ONOFF:
                        case JalvirixSM.SIGNAL_ALL_HOTWATER_ONOFF:
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 1)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                            break;

                        case JalvirixSM.SIGNAL_ALL_OPMODE:
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 6)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                            break;

                        case JalvirixSM.SIGNAL_ALL_FANSPEED:
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 3)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                            break;

                        case JalvirixSM.SIGNAL_ALL_SETTEMP:
                            // Floats are printed with the invariant culture, so 22.5 becomes
                            // "22.5" whatever the regional decimal separator is.
                            if (TypeUtils.CheckFloat(value, out floatValue, 16, 30)) SMandValue = BACnet_Object + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                            break;
                    }

                    // Returning here keeps a group-wide index from falling into the per-unit
                    // switch, where the same number names another signal.
                    return SMandValue;
                }
                //Depending on Signal Index, i need to check the format of supplied dest_Value
                switch (smObject.signalIndex)
                {
                    // This case is also reached with an OU position and IU -1. An OU object with
                    // signal index 0 (the same value as SIGNAL_OU_COMMERROR) lands here and is
                    // checked as 0 or 1.
                    case JalvirixSM.SIGNAL_ONOFF:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 1)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_OPMODE:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 24)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_SETTEMP:
                        if (TypeUtils.CheckFloat(value, out floatValue, 16, 30)) SMandValue = BACnet_Object + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                        break;

                    case JalvirixSM.SIGNAL_FANSPEED:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 3)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_AIRDIRECTION:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 1)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_ROOMTEMP:
                        if (TypeUtils.CheckFloat(value, out floatValue, -41, 100)) SMandValue = BACnet_Object + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                        break;

                    case JalvirixSM.SIGNAL_DISCH_SETPOINT_COOL:
                        if (TypeUtils.CheckFloat(value, out floatValue, 8, 25)) SMandValue = BACnet_Object + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                        break;

                    case JalvirixSM.SIGNAL_DISCH_SETPOINT_HEAT:
                        if (TypeUtils.CheckFloat(value, out floatValue, 18, 43)) SMandValue = BACnet_Object + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                        break;

                    case JalvirixSM.SIGNAL_DISCH_CURRTEMP:
                        if (TypeUtils.CheckFloat(value, out floatValue, 0, 100)) SMandValue = BACnet_Object + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                        break;

                    case JalvirixSM.SIGNAL_UNIT_ERRORCODE:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 999)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_ERROR_SLAVE_CHILLER:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 999)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_CHILLER_UNIT_INERROR:
                        // The allowed-values text describes this signal as one bit per unit, which
                        // is why its range is wider than that of the error codes above.
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 999999)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_FILTERALARM:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 1)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_FILTERALARM_RESET:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 1)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_COMMSTATUS:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 1000)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_RC_RESTRICTION:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 1)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_BUZZERSOUND:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 1)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_UNIT_TYPE:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 8)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_HOTWATER_ONOFF:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 1)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_HOTWATER_OPMODE:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 3)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_HOTWATER_SETTEMP:
                        if (TypeUtils.CheckFloat(value, out floatValue, 30, 75)) SMandValue = BACnet_Object + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                        break;

                    case JalvirixSM.SIGNAL_HOTWATER_CURRTEMP:
                        if (TypeUtils.CheckFloat(value, out floatValue, 1, 100)) SMandValue = BACnet_Object + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                        break;

                    case JalvirixSM.SIGNAL_WATERIN_TEMP:
                        if (TypeUtils.CheckFloat(value, out floatValue, 1, 100)) SMandValue = BACnet_Object + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                        break;

                    case JalvirixSM.SIGNAL_WATEROUT_TEMP:
                        if (TypeUtils.CheckFloat(value, out floatValue, 1, 100)) SMandValue = BACnet_Object + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                        break;

                    case JalvirixSM.SIGNAL_WATEROUT_SETTEMP:
                        if (TypeUtils.CheckFloat(value, out floatValue, -10, 80)) SMandValue = BACnet_Object + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                        break;

                    case JalvirixSM.SIGNAL_WATEROUT_AVGTEMP:
                        if (TypeUtils.CheckFloat(value, out floatValue, 0.0f, 100)) SMandValue = BACnet_Object + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                        break;

                    case JalvirixSM.SIGNAL_VENT_ONOFF:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 1)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_VENT_MODE:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 3)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_VENT_FANSPEED:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 2)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_360CST_AF_DIR:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 3)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_AIR_CLEAN:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 1)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_WINDFREE:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 1)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    // Heat and cool mode-on share one 0..100 check. The allowed-values text reads
                    // these as percentages, with 0 meaning off.
                    case JalvirixSM.SIGNAL_HEAT_MODEON:
                    case JalvirixSM.SIGNAL_COOL_MODEON:
                        if (TypeUtils.CheckInteger(value, out intValue, 0, 100)) SMandValue = BACnet_Object + "=" + intValue.ToString();
                        break;

                    case JalvirixSM.SIGNAL_REF_TEMP:
                        if (TypeUtils.CheckFloat(value, out floatValue, 0, 99)) SMandValue = BACnet_Object + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                        break;
                }

                return SMandValue;
            }
            catch (Exception)
            {
                // Any exception, such as a null smObject reaching ConstructSMExternalID, gives the
                // same empty line as a rejected value, so callers cannot tell the two apart.
                return "";
            }
        }

        /// <summary>
        /// Packs a signal's target into one integer: bit 15 marks group-wide, bit 13 outdoor units,
        /// bit 14 the indoor access flag; the unit position sits from bit 6 up and the signal index
        /// in bits 0..5. The branch depends only on which positions are -1, and an IU position wins
        /// over an OU position when both are set. Examples: group signal 5 gives 0x8005; OU
        /// position 1 with signal 0 gives 0x2000 + 64 = 0x2040.
        /// </summary>
        public static int ConstructSMExternalID(SMObject relatedSMObject, int sortedIUIndex = -1, int sortedOUIndex = -1, bool isReadWrite = false)
        {
            int SMExternalID = 0;

            // Bit15 = All Units
            // Bit14 = Access flag of the IU datapoint
            // Bit13 = OU Units
            // Bit6.. = Unit index
            // Bit0..Bit5 = SignalIndex
            if (sortedIUIndex == -1 && sortedOUIndex == -1)
            {
                SMExternalID = 0x8000; // All Units
                // Group IDs carry no unit position, only the signal index in the low bits.
                SMExternalID = SMExternalID + relatedSMObject.signalIndex;
            }
            else if (sortedIUIndex == -1 && sortedOUIndex != -1)
            {
                SMExternalID = 0x2000; //OU Units
                // Shifting by six leaves bits 0..5 free for the signal index, so position 1 adds
                // 64 and position 3 adds 192.
                SMExternalID = SMExternalID + (sortedOUIndex << 6);
                SMExternalID = SMExternalID + relatedSMObject.signalIndex;
            }
            else
            {
                // IU Units
                if (isReadWrite == false) SMExternalID = (!relatedSMObject.isStatus ? 1 : 0) << 14;
                else SMExternalID = (relatedSMObject.isStatus ? 1 : 0) << 14;
                // With isReadWrite false, a status object gets 0 in bit 14 and a command object
                // gets 1; isReadWrite true flips that. Example: position 2, signal 5, command
                // object, isReadWrite false gives 0x4000 + 128 + 5 = 0x4085.
                SMExternalID = SMExternalID + (sortedIUIndex << 6);
                SMExternalID = SMExternalID + relatedSMObject.signalIndex;
            }

            return SMExternalID;
        }

        /// <summary>
        /// Returns which values are allowed for a certain Signal/Node
        /// </summary>
        /// <param name="signalIndex">Which is the Signal you want to know.</param>
        /// <returns>Returns the string representing the allowed values for an specific signal/node.</returns>
        internal static string GetSignalAllowedValues(int signalIndex, int ouIndex, int iuIndex)
        {
            // The IU position takes precedence, then the OU position, and only when both are -1 is
            // the group-wide list used, the same order as in ConstructSMExternalID. Each branch
            // returns null for an index it does not list.
            if (iuIndex != -1)
                switch (signalIndex)
                {
                    case JalvirixSM.SIGNAL_ONOFF:
                        return "0-Off,1-On";
                    case JalvirixSM.SIGNAL_OPMODE:
                        return "0-Auto or Auto Law, 1-Heating, 2-Dry, 3-Fan, 4-Cooling, 5-Cool Storage, 6-Heat Storage";
                    case JalvirixSM.SIGNAL_SETTEMP:
                        return "Cool (18…30 ºC), Heat (16…30 ºC)";
                    case JalvirixSM.SIGNAL_FANSPEED:
                        return "0-Auto, 1-Low, 2-Mid, 3-High";
                    case JalvirixSM.SIGNAL_AIRDIRECTION:
                        return "0-Swing Off, 1-Swing On";
                    case JalvirixSM.SIGNAL_WINDFREE:
                        return "0-Disable, 1-Enable";
                    case JalvirixSM.SIGNAL_AIR_CLEAN:
                        return  "0-Disable, 1-Enable";
                    case JalvirixSM.SIGNAL_360CST_AF_DIR:
                        return  "0-Spot, 1-Mid, 2-Wide, 3-Swing";
                    case JalvirixSM.SIGNAL_ROOMTEMP:
                        return "-41…100 ºC";
                    case JalvirixSM.SIGNAL_DISCH_SETPOINT_COOL:
                        return "IU (8…18 ºC), AHU (8…25 ºC)";
                    case JalvirixSM.SIGNAL_DISCH_SETPOINT_HEAT:
                        return "IU (30…43 ºC), AHU (18…43 ºC)";
                    case JalvirixSM.SIGNAL_DISCH_CURRTEMP:
                        return "ºC";
                    case JalvirixSM.SIGNAL_UNIT_ERRORCODE:
                        return "0-No Error,X-Error (100..999)";
                    case JalvirixSM.SIGNAL_ERROR_SLAVE_CHILLER:
                        return "0-No Error, X-Error (100..999)";
                    case JalvirixSM.SIGNAL_CHILLER_UNIT_INERROR:
                        return "bX: 1-Error in Unit X";
                    case JalvirixSM.SIGNAL_FILTERALARM:
                        return "0-Normal, 1-Alarm";
                    case JalvirixSM.SIGNAL_FILTERALARM_RESET:
                        return "0-No reset, 1-Reset";
                    case JalvirixSM.SIGNAL_COMMSTATUS:
                        return "b0-Exist, b1-Ready, b2-Data updated, b3-Type OK";
                    case JalvirixSM.SIGNAL_RC_RESTRICTION:
                        return "0-No restriction, 1-Restriction";
                    case JalvirixSM.SIGNAL_BUZZERSOUND:
                        return "0-Buzzer On, 1-Buzzer Off";
                    case JalvirixSM.SIGNAL_UNIT_TYPE:
                        return "0-Not Defined, 1-IU, 2-HE, 3-HT, 4-AHU, 5-ERV, 6-ERV+, 7-EHS, 8-CHILLER";
                    case JalvirixSM.SIGNAL_HOTWATER_ONOFF:
                        return "0-Off, 1-On";
                    case JalvirixSM.SIGNAL_HOTWATER_OPMODE:
                        return "HE/HT(0-Eco, 1-Standby, 2-Power); EHS(0-Eco, 1-Standby, 2-Power, 3-Force)";
                    case JalvirixSM.SIGNAL_HOTWATER_SETTEMP:
                        return "HE(30…75 ºC); HT(35…75 ºC); EHS(30…70ºC)";
                    case JalvirixSM.SIGNAL_HOTWATER_CURRTEMP:
                        return "ºC";
                    case JalvirixSM.SIGNAL_WATERIN_TEMP:
                        return "ºC";
                    case JalvirixSM.SIGNAL_WATEROUT_TEMP:
                        return "ºC";
                    case JalvirixSM.SIGNAL_WATEROUT_SETTEMP:
                        return "HE/EHS-Cool(5…25 ºC), CHILLER-Cool(-10…25 ºC), HE-Heat(15…50 ºC) EHS-Heat(15…55 ºC), HT(25…80 ºC), CHILLER(25…55ºC)";
                    case JalvirixSM.SIGNAL_WATEROUT_AVGTEMP:
                        return "ºC";
                    case JalvirixSM.SIGNAL_VENT_ONOFF:
                        return "0-Off, 1-On";
                    case JalvirixSM.SIGNAL_VENT_MODE:
                        return "0-Bypass, 1-HeatEx, 2-Sleep, 3-Auto";
                    case JalvirixSM.SIGNAL_VENT_FANSPEED:
                        return "0-Low, 1-High, 2-Turbo";
                    case JalvirixSM.SIGNAL_HEAT_MODEON:
                        return "0%-Off, 1%-100%-On+Heat";
                    case JalvirixSM.SIGNAL_COOL_MODEON:
                        return "0%-Off, 1%-100%-On+Cool";
                    case JalvirixSM.SIGNAL_REF_TEMP:
                        return "0..99 ºC";
                    default:
                        return null;
                }

            else if (ouIndex != -1)
                switch (signalIndex)
                {
                    // Matches index 0, the same value as SIGNAL_OU_COMMERROR, which is the only
                    // outdoor-unit signal given a description.
                    case JalvirixSM.SIGNAL_ONOFF:
                        return "0-No Error, 1-Error";
                    default:
                        return null;
                }

            else
                switch (signalIndex)
                {
                    // These cases use SIGNAL_ALL_* numbers, so index 1 here describes group
                    // on/off, although in the IU branch it means operating mode.
                    case JalvirixSM.SIGNAL_ALL_OU_ADDRERROR:
                        return "0-OU Addressing OK, 1-Manual Addressing in OU requiered";
                    case JalvirixSM.SIGNAL_ALL_ONOFF:
                        return "0-Off, 1-On";
                    case JalvirixSM.SIGNAL_ALL_OPMODE:
                        return "0-Auto or Auto Law, 1-Heating, 2-Dry, 3-Fan, 4-Cooling, 5-Cool Storage, 6-Heat Storage";
                    case JalvirixSM.SIGNAL_ALL_FANSPEED:
                        return "0-Auto, 1-Low, 2-Mid, 3-High";
                    case JalvirixSM.SIGNAL_ALL_AIRDIRECTION:
                        return "0-Swing Off, 1-Swing On";
                    case JalvirixSM.SIGNAL_ALL_SETTEMP:
                        return "Cool (18…30 ºC), Heat (16…30 ºC)";
                    case JalvirixSM.SIGNAL_ALL_VENT_ONOFF:
                        return "0-Off, 1-On";
                    case JalvirixSM.SIGNAL_ALL_HOTWATER_ONOFF:
                        return "0-Off, 1-On";
                    default:
                        return null;
                }
        }

        /// <summary>
        /// Appends the eight unit-type texts in a fixed display order (EHS before AHU) and returns
        /// the same cell, so calling it twice on one cell lists every type twice. OU gets no entry.
        /// </summary>
        public static DataGridViewComboBoxCell PopulateTypesComboBox(DataGridViewComboBoxCell cellCombo)
        {
            cellCombo.Items.Add(JalvirixSM.GetTypeTextFromIndex(SmUnitType.IU));
            cellCombo.Items.Add(JalvirixSM.GetTypeTextFromIndex(SmUnitType.HE));
            cellCombo.Items.Add(JalvirixSM.GetTypeTextFromIndex(SmUnitType.HT));
            cellCombo.Items.Add(JalvirixSM.GetTypeTextFromIndex(SmUnitType.EHS));
            cellCombo.Items.Add(JalvirixSM.GetTypeTextFromIndex(SmUnitType.AHU));
            cellCombo.Items.Add(JalvirixSM.GetTypeTextFromIndex(SmUnitType.ERV));
            cellCombo.Items.Add(JalvirixSM.GetTypeTextFromIndex(SmUnitType.ERV_PLUS));
            cellCombo.Items.Add(JalvirixSM.GetTypeTextFromIndex(SmUnitType.CHILLER));
            return cellCombo;
        }

        /// <summary>
        /// Gives the text shown in the type combo box; any other value, OU included, yields an
        /// empty string.
        /// </summary>
        public static string GetTypeTextFromIndex(SmUnitType type) 
        {
            switch (type)
            {
                case SmUnitType.IU: return "IU";
                case SmUnitType.HE: return "HE";
                case SmUnitType.HT: return "HT";
                case SmUnitType.EHS: return "EHS";
                case SmUnitType.AHU: return "AHU";
                case SmUnitType.ERV: return "ERV";
                case SmUnitType.ERV_PLUS: return "ERV+";
                case SmUnitType.CHILLER: return "CHILLER";
                default: return "";
            }
        }

        /// <summary>
        /// Maps stored or displayed type text back to the enum. Both "ERV+" and "ERV_PLUS" are
        /// accepted, and indoor units are matched as "IU_FCU". The plain "IU" text from
        /// GetTypeTextFromIndex still yields IU through the default, as do unknown, empty and null
        /// texts. Matching is case-sensitive.
        /// </summary>
        public static SmUnitType GetTypeFromText(String text) 
        {
            switch (text)
            {
                case "IU_FCU": return SmUnitType.IU;
                case "HE": return SmUnitType.HE;
                case "HT": return SmUnitType.HT;
                case "EHS": return SmUnitType.EHS;
                case "AHU": return SmUnitType.AHU;
                case "ERV": return SmUnitType.ERV;
                case "ERV+": return SmUnitType.ERV_PLUS;
                case "ERV_PLUS": return SmUnitType.ERV_PLUS;
                case "CHILLER": return SmUnitType.CHILLER;
                case "OU": return SmUnitType.OU;
                default: return SmUnitType.IU;
            }
        }
 
        /// <summary>
        /// Reverses GetTempSensorTextFromIndex. Any unrecognized text maps to NA, just as "-" does,
        /// and matching is case-sensitive.
        /// </summary>
        internal static SmTempSensor GetTempSensorFromText(String text)
        {
            switch (text)
            {
                case "-": return SmTempSensor.NA;
                case "Enabled": return SmTempSensor.ENABLED;
                case "Disabled": return SmTempSensor.DISABLED;
                default: return SmTempSensor.NA;
            }
        }
        /// <summary>
        /// Appends the three sensor texts in the order NA, Disabled, Enabled and returns the same
        /// cell.
        /// </summary>
        public static DataGridViewComboBoxCell PopulateTempSensorComboBox(DataGridViewComboBoxCell cellCombo)
        {
            cellCombo.Items.Add(JalvirixSM.GetTempSensorTextFromIndex(SmTempSensor.NA));
            cellCombo.Items.Add(JalvirixSM.GetTempSensorTextFromIndex(SmTempSensor.DISABLED));
            cellCombo.Items.Add(JalvirixSM.GetTempSensorTextFromIndex(SmTempSensor.ENABLED));
            return cellCombo;
        }

        /// <summary>
        /// Returns the text as object so it can be added straight to a combo-box item list. Unknown
        /// values fall back to "-", the NA text, so the round trip through GetTempSensorFromText
        /// gives NA.
        /// </summary>
        internal static object GetTempSensorTextFromIndex(SmTempSensor tempSensorValue)
        {

            switch (tempSensorValue)
            {
                case SmTempSensor.NA:       return "-";
                case SmTempSensor.DISABLED: return "Disabled";
                case SmTempSensor.ENABLED:  return "Enabled";
                default:                    return "-";
               
            }
        }

        /// <summary>
        /// Example: SIGNAL_360CST_AF_DIR (34) becomes node 35.
        /// </summary>
        internal static Int32 GetSignalNodeNumber(Int32 signalIndex)
        {
            return signalIndex + 1; //This is because in the list of signals index 0 is OnOff and has nodeIndex 1 (in ListBox, because the 0 is reserved for no-node)...
        }

        /// <summary>
        /// Compares seven fields one by one and returns false at the first difference; description
        /// is compared by string value. Both units must be non-null, since the first check reads
        /// their fields.
        /// </summary>
        internal static Boolean SMUnitsEqual(SMUnit unit1, SMUnit unit2)
        {
            if (unit1.enabled != unit2.enabled) return false;
            if (unit1.description != unit2.description) return false;
            if (unit1.idx != unit2.idx) return false;
            if (unit1.indoorUnit != unit2.indoorUnit) return false;
            if (unit1.outdoorUnit != unit2.outdoorUnit) return false;
            if (unit1.type != unit2.type) return false;
            if (unit1.tempSensor != unit2.tempSensor) return false;
            return true;
        }

        /// <summary>
        /// Method for obtaining the sorted index of the SM_IU from the subunit matching the subunitIndex.
        /// </summary>
        internal static Int32 GetRelativeIUIndex(SMObject relatedSMObject, List<SMUnit> _enabledUnits)
        {
            // Returns the position of the first enabled unit whose idx equals the object's unitID,
            // or -1 when none matches. ConstructSMExternalID and GetSignalAllowedValues read -1 as
            // "not an indoor unit", and the list order directly sets the position bits of the
            // external ID.
            return _enabledUnits.FindIndex(x => x.idx == relatedSMObject.unitID);
        }

        /// <summary>
        /// Method for obtaining the sorted index of the SM_OUUnit from the OU matching the OUIndex.
        /// </summary>
        internal static Int32 GetRelativeOUIndex(SMObject relatedSMObject, List<SM_OUUnit> _enabledOUUnits)
        {
            // Matches on the outdoor unit's address rather than its list position. The returned
            // position, or -1, fills the bits from 6 up of an OU external ID.
            return _enabledOUUnits.FindIndex(x => x.address == relatedSMObject.OUid);
        }
        internal static Object GetDPTDescription(Base_Dpt_Hvac dpt)
        {
            // Only the legacy 5.x DPT has a description; every other value yields an empty string.
            if (dpt == Base_Dpt_Hvac.DPT_5X_LEG_ME)
            {
                return "Legacy 5.x - (0-Cool, 1-Heat, 2-Dry, 3-Fan, 4-Auto, 5-Cool Storage, 6-Heat Storage)";
            }
            return "";
        }
        /// <summary>
        /// Reads a zero-based unit index from a tree group name that starts with NAME_UNIT, which
        /// is five characters long. "Unit 3" gives 3 - 1 = 2, and "Unit 3 - Room" takes the text
        /// between the prefix and the first " -", again giving 2. The name "-" returns -1.
        /// Non-numeric text makes Convert.ToInt16 throw, and nothing here catches it.
        /// </summary>
        public static short GetIndexFromGroupName(String value)
        {
            Int16 unitIndex = -1;
            int unitPrefix = JalvirixSM.NAME_UNIT.Length;
            if (value != "-")
            {
                // Names containing a hyphen are cut at " -", so the number must be followed by a
                // space before the hyphen.
                if (!value.Contains("-")) unitIndex = (Int16)(System.Convert.ToInt16(value.Substring(unitPrefix)) - 1);
                else unitIndex = (Int16)(System.Convert.ToInt16(value.Substring(unitPrefix, value.IndexOf(" -") - unitPrefix)) - 1);
            }

            return unitIndex;
        }

    }
}
