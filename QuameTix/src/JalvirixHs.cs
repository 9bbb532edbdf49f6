/*
 * Turns Hitachi and Hisense signal objects into integer external IDs and "ID=value" viewer lines,
 * and supplies the texts and lookups that the signal grids show. Two unit index arguments choose
 * among three signal sets throughout. Both -1 means a common Hitachi signal; otherwise the set is
 * outdoor or indoor, depending on which index is set. ConstructHSExternalID packs the set, unit
 * and signal index into the ID, and CreateSignalViewerLineNoPrefix prints that ID as 8 hex digits,
 * checks the value against the signal's range and appends it. The signal index constants are
 * shared by the ID builder, the value checks, the allowed-value texts and the node numbers, so
 * renumbering one constant changes all four. The unit type, brand name and group name helpers are
 * plain text lookups with no shared state.
 */
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;
using QuameTix.Protocols.HS;

namespace QuameTix
{
    /// <summary>
    /// Static helpers for Hitachi (HI) and Hisense (HS) signals: external IDs, value checks,
    /// allowed value texts, unit types and node numbers.
    /// </summary>
    static class JalvirixHs
    {
        #region Hitachi & Hisense signals
        /// <summary>
        /// Indoor signal indexes run from 0 to 30. Each value is used as the low six bits of an
        /// indoor external ID, as the switch label in the value check and the allowed-value text,
        /// and as the key of the node number. The values must therefore stay unique within this set
        /// and below 64.
        /// </summary>
        public const int SIGNAL_ONOFF = 0;
        public const int SIGNAL_OPMODE = 1;
        public const int SIGNAL_SETTEMP = 2;
        public const int SIGNAL_FANSPEED = 3;
        public const int SIGNAL_VANEPOSITION = 4;
        public const int SIGNAL_REMOTETEMP = 5;
        public const int SIGNAL_INLET_TEMP = 6;
        public const int SIGNAL_OUTLET_TEMP = 7; 
        public const int SIGNAL_GASPIPE_TEMP = 8;
        public const int SIGNAL_LIQUIDPIPE_TEMP = 9;
        public const int SIGNAL_ERRORCODE = 10;
        public const int SIGNAL_FILTERALARM = 11;
        public const int SIGNAL_FILTERALARM_RST = 12;
        public const int SIGNAL_COMMSTATUS = 13; 
        public const int SIGNAL_ALLOW_ONOFF = 14;
        public const int SIGNAL_ALLOW_MODE = 15;
        public const int SIGNAL_ALLOW_SETPOINT = 16;
        public const int SIGNAL_ALLOW_FAN = 17;
        /// <summary>
        /// SIGNAL_TYPE takes 0..5 in the value check, and its allowed-value text names the same
        /// unit types that GetTypeTextFromIndex prints.
        /// </summary>
        public const int SIGNAL_TYPE = 18;
        public const int SIGNAL_ADDRESS = 19;
        public const int SIGNAL_SYSADDRESS = 20;
        public const int SIGNAL_DEHUM = 21;
        public const int SIGNAL_DEHUM_CORRECT = 22;
        public const int SIGNAL_COMP_STOPCAUSE = 23;
        public const int SIGNAL_EXP_VALVEOPEN = 24;
        public const int SIGNAL_OPCONDITION = 25;
        public const int SIGNAL_RC_SW_TEMP = 26;
        public const int SIGNAL_RC_SW_CONFIG = 27;
        public const int SIGNAL_REF_TEMP = 28;
        /// <summary>
        /// The last three indoor signals have allowed-value texts and node numbers but no case in
        /// CreateSignalViewerLineNoPrefix, so no viewer line is built for them.
        /// </summary>
        public const int SIGNAL_HEATMODE_AND_ON = 29;
        public const int SIGNAL_COOLMODE_AND_ON = 30;
        //Hitachi only signal indexes
        public const int SIGNAL_ALL_ONOFF = 0;
        /// <summary>
        /// Common Hitachi signals reuse the values 0..4, which are also the first indoor and
        /// outdoor indexes. Only the unit index arguments, both -1, tell a common signal apart from
        /// the others.
        /// </summary>
        public const int SIGNAL_ALL_OPMODE = 1;
        public const int SIGNAL_ALL_FANSPEED = 2;
        public const int SIGNAL_ALL_VANEPOSITION = 3;
        public const int SIGNAL_ALL_SETPOINT = 4;

        //Outdoor signal indexes
        public const int SIGNAL_OU_AIRTEMP = 0;
        public const int SIGNAL_OU_COMPTEMP = 1;
        public const int SIGNAL_OU_DISCHPRESS = 2;
        public const int SIGNAL_OU_SUCTPRESS = 3;
        public const int SIGNAL_OU_FREQ = 4;
        public const int SIGNAL_OU_CURR = 5;
        public const int SIGNAL_OU_EXPVALVE = 6;
        /// <summary>
        /// SIGNAL_OU_COMMERROR is the only outdoor signal checked as an integer; the other seven
        /// outdoor signals take floats.
        /// </summary>
        public const int SIGNAL_OU_COMMERROR = 7;
        #endregion


        /// <summary>
        /// Creates the signal value change/update string wich can be used by Viewer.
        /// </summary>
        /// <param name="hiObject">Viewed HS/HI object</param>
        /// <param name="value">Value</param>
        /// <param name="sortedIUIndex">List index of the related Indoor unit</param>
        /// <param name="sortedOUIndex">List index of the related Outdoor unit</param>
        /// <returns>Viewer line format signal change</returns>
        public static string CreateSignalViewerLineNoPrefix(HsObject hiObject, string value, int sortedIUIndex = -1, int sortedOUIndex = -1)
        {

            // Any exception raised inside, whether by the ID builder or by a check, ends in the
            // catch below. The catch returns "" without logging, so the caller gets the same
            // result as for a rejected value.
            try
            {
                String _updateValueLine = "";
                float _val = 0;
                int _index = 0;
                int _result;
                string strId;

                // The ID is built before the value is checked, and isReadWrite is left false, so
                // indoor IDs here carry the inverted isStatus bit. Example: the common set with
                // signalIndex 4 gives 32768 + 4 = 32772, which prints as 00008004.
                _index = ConstructHSExternalID(hiObject, sortedIUIndex, sortedOUIndex);
                strId = _index.ToString("X");
                strId = strId.PadLeft(8, '0');
                // The branch order matters. Both indexes at -1 select the common set, then any
                // outdoor index selects the outdoor set, and only an indoor index with no outdoor
                // index reaches the indoor set.
                if (sortedIUIndex == -1 && sortedOUIndex == -1) //Hitachi signals
                {
                    switch (hiObject.signalIndex)
                    {
                        case SIGNAL_ALL_ONOFF:
                            // Each integer check receives its bounds as arguments, here 0 and 1.
                            // On a false result the method returns "" at once, and the out value
                            // is ignored.
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 1))
                            { return ""; }
                            // Integer lines are written from the checked _result, not from the raw
                            // text, so the line carries the parsed form of the value.
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_ALL_OPMODE:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 4))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_ALL_FANSPEED:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 4))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_ALL_VANEPOSITION:
                            // Vane position takes 0..7, which matches the eight texts Pos1 to Pos7
                            // and Auto in GetSignalAllowedValues.
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 7))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_ALL_SETPOINT:
                            // The set point is the only float in the common set. The range 17..30
                            // is the wider of the two ranges in its text (heat 17..30, cool
                            // 19..30), and the operating mode is not consulted.
                            if (!TypeUtils.CheckFloat(value, out _val, 17, 30))
                            { return ""; }
                            // Float values are written with the current culture's ToString, so
                            // unlike the FJ line a decimal comma is kept as it is.
                            _updateValueLine = strId + '=' + _val.ToString();
                            break;
                    }
                }
                else if (sortedOUIndex != -1)
                {
                    //Outdoor signals
                    switch (hiObject.signalIndex)
                    {
                        // Air temperature takes -50..99 as a float, the same range its
                        // allowed-value text gives.
                        case SIGNAL_OU_AIRTEMP:
                            if(!TypeUtils.CheckFloat(value, out _val, -50,99))
                            { return ""; }
                            _updateValueLine = strId + '=' + _val.ToString();
                            break;
                        case SIGNAL_OU_COMPTEMP:
                            if (!TypeUtils.CheckFloat(value, out _val, 0, 200))
                            { return ""; }
                            _updateValueLine = strId + '=' + _val.ToString();
                            break;
                        case SIGNAL_OU_DISCHPRESS:
                            // Pressure accepts -5..9.9, which differs from the "-50…99 MPa" text
                            // in GetSignalAllowedValues.
                            if (!TypeUtils.CheckFloat(value, out _val, -5, 9.9f))
                            { return ""; }
                            _updateValueLine = strId + '=' + _val.ToString();
                            break;
                        case SIGNAL_OU_SUCTPRESS:
                            if (!TypeUtils.CheckFloat(value, out _val, -5, 9.9f))
                            { return ""; }
                            _updateValueLine = strId + '=' + _val.ToString();
                            break;
                        case SIGNAL_OU_FREQ:
                            if (!TypeUtils.CheckFloat(value, out _val, 0, 255))
                            { return ""; }
                            _updateValueLine = strId + '=' + _val.ToString();
                            break;
                        case SIGNAL_OU_CURR:
                            if (!TypeUtils.CheckFloat(value, out _val, 0, 255))
                            { return ""; }
                            _updateValueLine = strId + '=' + _val.ToString();
                            break;
                        case SIGNAL_OU_EXPVALVE:
                            if (!TypeUtils.CheckFloat(value, out _val, 0, 100))
                            { return ""; }
                            _updateValueLine = strId + '=' + _val.ToString();
                            break;
                        // The communication error takes 0 or 1 and, like the other integer
                        // signals, is written from the parsed integer.
                        case SIGNAL_OU_COMMERROR:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 1))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                    }
                }
                else
                {
                    //Indoor signals
                    switch (hiObject.signalIndex)
                    {
                        // The indoor set is reached when sortedIUIndex is not -1 and sortedOUIndex
                        // is -1, because the both -1 case was taken first.
                        case SIGNAL_ONOFF:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 1))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_OPMODE:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 4))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_SETTEMP:
                            // The indoor set point uses the same 17..30 float range as the common
                            // set point.
                            if (!TypeUtils.CheckFloat(value, out _val, 17, 30))
                            { return ""; }
                            _updateValueLine = strId + '=' + _val.ToString();
                            break;
                        case SIGNAL_FANSPEED:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 4))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_VANEPOSITION:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 7))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;

                        //Only the read signals
                        case SIGNAL_REMOTETEMP:
                            // The five temperature readings, REMOTETEMP to LIQUIDPIPE_TEMP, all
                            // take -63..63 as floats, which matches the variable type range given
                            // in their texts.
                            if (!TypeUtils.CheckFloat(value, out _val, -63, 63))
                            { return ""; }
                            _updateValueLine = strId + '=' + _val.ToString();
                            break;
                        case SIGNAL_INLET_TEMP:
                            if (!TypeUtils.CheckFloat(value, out _val, -63, 63))
                            { return ""; }
                            _updateValueLine = strId + '=' + _val.ToString();
                            break;
                        case SIGNAL_OUTLET_TEMP:
                            if (!TypeUtils.CheckFloat(value, out _val, -63, 63))
                            { return ""; }
                            _updateValueLine = strId + '=' + _val.ToString();
                            break;
                        case SIGNAL_GASPIPE_TEMP:
                            if (!TypeUtils.CheckFloat(value, out _val, -63, 63))
                            { return ""; }
                            _updateValueLine = strId + '=' + _val.ToString();
                            break;
                        case SIGNAL_LIQUIDPIPE_TEMP:
                            if (!TypeUtils.CheckFloat(value, out _val, -63, 63))
                            { return ""; }
                            _updateValueLine = strId + '=' + _val.ToString();
                            break;
                        case SIGNAL_ERRORCODE:
                            // The error code takes 0..255 as an integer; in its allowed-value
                            // text, 0 means no error.
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 255))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_FILTERALARM:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 1))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_FILTERALARM_RST:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 1))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_COMMSTATUS:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 1))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_ALLOW_ONOFF:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 1))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_ALLOW_MODE:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 1))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_ALLOW_SETPOINT:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 1))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_ALLOW_FAN:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 1))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_TYPE:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 5))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        // Address and system address both take 1..64, so 0 is rejected for either
                        // one.
                        case SIGNAL_ADDRESS:
                            if (!TypeUtils.CheckInteger(value, out _result, 1, 64))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_SYSADDRESS:
                            if (!TypeUtils.CheckInteger(value, out _result, 1, 64))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_DEHUM:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 1))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_DEHUM_CORRECT:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 2))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        // The compressor stop cause spans the full byte 0..255, and in its text
                        // 255 means operation off.
                        case SIGNAL_COMP_STOPCAUSE:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 255))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        // The indoor expansion valve opening is checked as an integer percentage,
                        // while the outdoor expansion valve signal takes a float.
                        case SIGNAL_EXP_VALVEOPEN:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 100))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_OPCONDITION:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 3))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                        case SIGNAL_RC_SW_TEMP:
                            if (!TypeUtils.CheckFloat(value, out _val, -63, 63))
                            { return ""; }
                            _updateValueLine = strId + '=' + _val.ToString();
                            break;
                        case SIGNAL_RC_SW_CONFIG:
                            if (!TypeUtils.CheckInteger(value, out _result, 0, 1))
                            { return ""; }
                            _updateValueLine = strId + '=' + _result.ToString();
                            break;
                    }
                }
                
                // An index with no case in the chosen set leaves the line empty, so "" is returned
                // here just as for a rejected value. Examples are indexes 28..30 on the indoor
                // side and anything above 4 in the common set.
                return _updateValueLine;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Creates the external ID of the HS/HI signals. Used for subscriptions and reads and writes.
        /// </summary>
        /// <param name="relatedHIObject">Hiatchi/Hisense signal container object</param>
        /// <param name="sortedIUIndex">Sorted index among the related units list of the IU unit</param>
        /// <param name="sortedOUIndex">Sorted index among the related units list of the OU unit</param>
        /// <returns>HS/HI signal external ID</returns>
        public static int ConstructHSExternalID(HsObject relatedHIObject, int sortedIUIndex = -1, int sortedOUIndex = -1, bool isReadWrite = false)
        {
            int id = 0;
            
            //Hitachi signal
            if (sortedIUIndex == -1 && sortedOUIndex == -1)
            {
                // Bit 15 (32768) marks a common signal, and its 0..4 index sits in the low bits.
                // Example: SIGNAL_ALL_FANSPEED gives 32770.
                id = 32768;//External ID for common signals
                id += relatedHIObject.signalIndex;//0-4
            }
            //Outdoor signal
            else if (sortedIUIndex == -1 && sortedOUIndex != -1)
            {
                id = 8192;//External ID for outdoor signals
                // Once sortedOUIndex reaches 128 it adds 8192 and carries into the base bit, so
                // outdoor IDs stay unique only up to 128 units.
                id += sortedOUIndex << 6;//64
                // Outdoor signal indexes 0..7 fit within the six low bits, so they never spill
                // into the unit field that starts at bit 6.
                id += relatedHIObject.signalIndex;//0-7
            }
            //Indoor signal
            else
            {
                // SIGNAL_ALLOW_ONOFF is 14 and is used only as the shift count, giving 16384.
                // Read-only uses the inverted isStatus flag and read/write the direct one, so the
                // same object gets opposite bit 14 in each case.
                if (!isReadWrite)
                {
                    id = Convert.ToInt32(!relatedHIObject.isStatus) << SIGNAL_ALLOW_ONOFF;
                }
                else
                {
                    id = Convert.ToInt32(relatedHIObject.isStatus) << SIGNAL_ALLOW_ONOFF;
                }
                // Signal indexes go up to 30, under 64, so they never reach the unit field.
                // Example: IU 1, signal 2, bit set gives 16384 + 64 + 2 = 16450.
                id += sortedIUIndex << 6;//64
                // This branch runs only when sortedIUIndex is not -1, whatever sortedOUIndex
                // holds. Bits 6 to 13 can hold IU indexes 0..255 without touching bit 14.
                id += relatedHIObject.signalIndex;
            }

           
            return id;
        }


        /// <summary>
        /// Returns the human-readable form of the allowed values of the signal.
        /// </summary>
        /// <param name="signalIndex">Traversed signal index</param>
        /// <param name="ouIndex">Sorted index <see cref="AddressSpace.GetRelatedUnits(IList, IList, IList, IList, IList, List{OBJECT_THREAD_DATA})"/></param>
        /// <param name="iuIndex">Sorted index <see cref="AddressSpace.GetRelatedUnits(IList, IList, IList, IList, IList, List{OBJECT_THREAD_DATA})"/></param>
        /// <returns></returns>
        internal static string GetSignalAllowedValues(int signalIndex, int ouIndex, int iuIndex)
        {
            // The argument order here is (signalIndex, ouIndex, iuIndex), the reverse of the unit
            // pair taken by the ID and line builders. The indoor index is tested first, so when
            // both indexes are set the indoor texts are returned.
            if (iuIndex!=-1)
            {
                switch (signalIndex)
                {
                    case SIGNAL_ONOFF: return "0-Off, 1-On";
                    case SIGNAL_OPMODE: return "0-Heating, 1-Dry, 2-Fan, 3-Cooling, 4-Auto";
                    case SIGNAL_SETTEMP: return "Cool (19…30 ºC), Heat (17…30 ºC)";
                    case SIGNAL_FANSPEED: return "0-Low, 1-Mid, 2-High, 3-High+, 4-Auto";
                    case SIGNAL_VANEPOSITION: return "0-Pos1, 1-Pos2, 2-Pos3, 3-Pos4, 4-Pos5, 5-Pos6, 6-Pos7, 7-Auto";
                    case SIGNAL_REMOTETEMP: return "(Range by variable type: -63 ºC to 63 ºC)";
                    case SIGNAL_INLET_TEMP: return "(Range by variable type: -63 ºC to 63 ºC)";
                    case SIGNAL_OUTLET_TEMP: return "(Range by variable type: -63 ºC to 63 ºC)";
                    case SIGNAL_GASPIPE_TEMP: return "(Range by variable type: -63 ºC to 63 ºC)";
                    case SIGNAL_LIQUIDPIPE_TEMP: return "(Range by variable type: -63 ºC to 63 ºC)";
                    case SIGNAL_ERRORCODE: return "0-No Error,X-Error (1..255)";
                    case SIGNAL_FILTERALARM: return "0-Normal, 1-Alarm";
                    case SIGNAL_FILTERALARM_RST: return "1-Reset";
                    case SIGNAL_COMMSTATUS: return "0-Not exist, 1-Exist";
                    case SIGNAL_ALLOW_ONOFF: return "0-Allowed, 1-Not allowed";
                    case SIGNAL_ALLOW_MODE: return "0-Allowed, 1-Not allowed";
                    case SIGNAL_ALLOW_SETPOINT: return "0-Allowed, 1-Not allowed";
                    case SIGNAL_ALLOW_FAN: return "0-Allowed, 1-Not allowed";
                    case SIGNAL_TYPE: return "0-Not Defined, 1-SS, 2-FC, 3-VRF, 4-IU, 5-ES";
                    case SIGNAL_ADDRESS: return "1 to 64";
                    case SIGNAL_SYSADDRESS: return "1 to 64";
                    case SIGNAL_DEHUM: return "0-Disabled, 1-Enabled";
                    case SIGNAL_DEHUM_CORRECT: return "0-Standard correction, 1-correction -1 ºC, 2 correction -2 ºC";
                    case SIGNAL_COMP_STOPCAUSE: return "255-Operation Off, Other-see manual";
                    case SIGNAL_EXP_VALVEOPEN: return "0…100";
                    case SIGNAL_OPCONDITION: return "0-Off, 1-Thermo Off, 2-Thermo On, 3-Alarm";
                    case SIGNAL_RC_SW_TEMP: return "-63…63 ºC";
                    case SIGNAL_RC_SW_CONFIG: return "0-Without RCS, 1-With RCS";
                    case SIGNAL_REF_TEMP: return "17…30 ºC";
                    case SIGNAL_HEATMODE_AND_ON: return "0%-Off, (1-100)%-On and HEATING mode";
                    case SIGNAL_COOLMODE_AND_ON: return "0%-Off, (1-100)%-On and COOLING mode";
                }
            }
            else if(ouIndex !=-1)
            {
                // Each outdoor text states the unit and resolution of its reading, except index 7,
                // which reports whether communication exists.
                switch (signalIndex)
                {
                    case SIGNAL_OU_AIRTEMP: return "-50…99 ºC, resolution: 1 ºC";
                    case SIGNAL_OU_COMPTEMP: return "0…200 ºC, resolution: 1 ºC";
                    case SIGNAL_OU_DISCHPRESS: return "-50…99 MPa, resolution: 0.1 MPa";
                    case SIGNAL_OU_SUCTPRESS: return "-50…99 MPa, resolution: 0.1 MPa";
                    case SIGNAL_OU_FREQ: return "0…255 Hz, resolution 1 Hz";
                    case SIGNAL_OU_CURR: return "0…255 A, resolution 1 A";
                    case SIGNAL_OU_EXPVALVE: return "0…100 %, resolution 1 %";
                    case SIGNAL_OU_COMMERROR: return "0-Not exist, 1-Exist";
                }
            }
            else
            {
                // Both indexes -1 selects the common Hitachi signals 0..4.
                switch (signalIndex)
                {
                    case SIGNAL_ALL_ONOFF: return "0-Off, 1-On";
                    case SIGNAL_ALL_OPMODE: return "0-Heating, 1-Dry, 2-Fan, 3-Cooling, 4-Auto";
                    // Common fan speed lists 4 values (0-3) but the common value check takes 0..4.
                    case SIGNAL_ALL_FANSPEED: return "0-Low, 1-Mid, 2-High, 3-Auto";
                    case SIGNAL_ALL_VANEPOSITION: return "0-Pos1, 1-Pos2, 2-Pos3, 3-Pos4, 4-Pos5, 5-Pos6, 6-Pos7, 7-Auto";
                    case SIGNAL_ALL_SETPOINT: return "Cool (19…30 ºC), Heat (17…30 ºC)";
                }
            }
            // Any index without a case in its set returns null here, unlike the "" returned by the
            // value line builder.
            return null;
        }

        /// <summary>
        /// Converts <see cref="HsUnitType"/> <paramref name="type"/> to its translated form.
        /// </summary>
        /// <param name="type">Type to be converted</param>
        /// <returns></returns>
        public static string GetTypeTextFromIndex(HsUnitType type)
        {
            // Unknown enum values fall through to "". The seven texts match GetTypeFromText case
            // by case, so each text converts back to the same HsUnitType.
            switch (type)
            {
                case HsUnitType.ES:
                    return "ES";
                case HsUnitType.FC:
                    return "FC";
                case HsUnitType.IU:
                    return "IU";
                case HsUnitType.OU:
                    return "OU";
                case HsUnitType.SS:
                    return "SS";
                case HsUnitType.VRF:
                    return "VRF";
                case HsUnitType.NOT_DEF:
                    return "Not Defined";
            }
            return "";
        }

        /// <summary>
        /// Converts <paramref name="text"/> to an <see cref="HsUnitType"/>.
        /// </summary>
        /// <param name="text">Text to be converted</param>
        /// <returns></returns>
        public static HsUnitType GetTypeFromText(string text)
        {
            // Matching is exact and case-sensitive. Any other text, including null, gives NOT_DEF,
            // the same result as "Not Defined".
            switch (text)
            {
                case "ES":
                    return HsUnitType.ES;
                case "FC":
                    return HsUnitType.FC;
                case "IU":
                    return HsUnitType.IU;
                case "Not Defined":
                    return HsUnitType.NOT_DEF;
                case "OU":
                    return HsUnitType.OU;
                case "SS":
                    return HsUnitType.SS;
                case "VRF":
                    return HsUnitType.VRF;
            }
            return HsUnitType.NOT_DEF;
        }

        /// <summary>
        /// Node numbers are signal index + 1, except FILTERALARM_RST has no node (-1) and later
        /// indoor signals keep their index value, so from COMMSTATUS on node equals index. Unknown
        /// indexes give -1.
        /// </summary>
        internal static int GetSignalNodeNumber(int signalIndex, bool isIU)
        {
            // When isIU is false the outdoor table is used. Common Hitachi signals have no table
            // here, and an index missing from the chosen table falls through to -1. Example:
            // indoor SIGNAL_ERRORCODE (10) gives 11, and outdoor SIGNAL_OU_COMMERROR (7) gives 8.
            if (isIU)
            {
                switch (signalIndex)
                {
                    case SIGNAL_ONOFF:
                        return 1;
                    case SIGNAL_OPMODE:
                        return 2;
                    case SIGNAL_SETTEMP:
                        return 3;
                    case SIGNAL_FANSPEED:
                        return 4;
                    case SIGNAL_VANEPOSITION:
                        return 5;
                    case SIGNAL_REMOTETEMP:
                        return 6;
                    case SIGNAL_INLET_TEMP:
                        return 7;
                    case SIGNAL_OUTLET_TEMP:
                        return 8;
                    case SIGNAL_GASPIPE_TEMP:
                        return 9;
                    case SIGNAL_LIQUIDPIPE_TEMP:
                        return 10;
                    case SIGNAL_ERRORCODE:
                        return 11;
                    case SIGNAL_FILTERALARM:
                        return 12;
                    case SIGNAL_FILTERALARM_RST:
                        // The reset signal is write-only in the allowed texts ("1-Reset"), and
                        // gets no node here.
                        return -1;
                    case SIGNAL_COMMSTATUS:
                        return 13;
                    case SIGNAL_ALLOW_ONOFF:
                        return 14;
                    case SIGNAL_ALLOW_MODE:
                        return 15;
                    case SIGNAL_ALLOW_SETPOINT:
                        return 16;
                    case SIGNAL_ALLOW_FAN:
                        return 17;
                    case SIGNAL_TYPE:
                        return 18;
                    case SIGNAL_ADDRESS:
                        return 19;
                    case SIGNAL_SYSADDRESS:
                        return 20;
                    case SIGNAL_DEHUM:
                        return 21;
                    case SIGNAL_DEHUM_CORRECT:
                        return 22;
                    case SIGNAL_COMP_STOPCAUSE:
                        return 23;
                    case SIGNAL_EXP_VALVEOPEN:
                        return 24;
                    case SIGNAL_OPCONDITION:
                        return 25;
                    case SIGNAL_RC_SW_TEMP:
                        return 26;
                    case SIGNAL_RC_SW_CONFIG:
                        return 27;
                    case SIGNAL_REF_TEMP:
                        return 28;
                    case SIGNAL_HEATMODE_AND_ON:
                        return 29;
                    case SIGNAL_COOLMODE_AND_ON:
                        return 30;
                }
            }
            else
            {
                switch (signalIndex)
                {
                    case SIGNAL_OU_AIRTEMP:
                        return 1;
                    case SIGNAL_OU_COMPTEMP:
                        return 2;
                    case SIGNAL_OU_DISCHPRESS:
                        return 3;
                    case SIGNAL_OU_SUCTPRESS:
                        return 4;
                    case SIGNAL_OU_FREQ:
                        return 5;
                    case SIGNAL_OU_CURR:
                        return 6;
                    case SIGNAL_OU_EXPVALVE:
                        return 7;
                    case SIGNAL_OU_COMMERROR:
                        return 8;
                }
            }

            return -1;
        }

        /// <summary>
        /// Compares to <see cref="HsUnit"/> to eachother to determine whether they exactly match.
        /// Compared properties are <see cref="HsUnit.enabled"/>,<see cref="HsUnit.description"/>,
        /// <see cref="HsUnit.idx"/>,<see cref="HsUnit.indoorUnit"/>,<see cref="HsUnit.outdoorUnit"/> and <see cref="HsUnit.type"/>.
        /// </summary>
        /// <param name="unit1">First Unit to compare</param>
        /// <param name="unit2">Second Unit to compare</param>
        /// <returns></returns>
        internal static bool HSUnitsEqual(HsUnit unit1, HsUnit unit2)
        {
            // The checks stop at the first differing field and return false. Because every check
            // must pass to reach true, their order does not affect the result.
            if (unit1.enabled != unit2.enabled)
            {
                return false;
            }
            if (unit1.description != unit2.description)
            {
                return false;
            }
            if (unit1.idx != unit2.idx)
            {
                return false;
            }
            if (unit1.indoorUnit != unit2.indoorUnit)
            {
                return false;
            }
            if (unit1.outdoorUnit != unit2.outdoorUnit)
            {
                return false;
            }
            if (unit1.type != unit2.type)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Searches the index in <paramref name="_enabledUnits"/> with the same IU index as the <paramref name="relatedHSObject"/>.
        /// </summary>
        /// <param name="relatedHSObject">HS/HI container object</param>
        /// <param name="_enabledUnits">List of shortened <see cref="HsUnit"/>s which are enabled</param>
        /// <returns>RelativeIU index</returns>
        internal static int GetRelativeIUIndex(HsObject relatedHSObject, List<HsUnit> _enabledUnits)
        {
            // FindIndex returns the position of the first enabled unit whose idx equals unitID, or
            // -1 when none does. -1 is also the value that ConstructHSExternalID and
            // CreateSignalViewerLineNoPrefix read as no indoor unit.
            return _enabledUnits.FindIndex(x => x.idx == relatedHSObject.unitID);
        }

        /// <summary>
        /// Searches the index in <paramref name="_enabledOUUnits"/> with the same OU index as the <paramref name="relatedHSObject"/>.
        /// </summary>
        /// <param name="relatedHSObject">HS/HI container object</param>
        /// <param name="_enabledOUUnits">List of shortened <see cref="Hs_OuUnit"/>s which are enabled</param>
        /// <returns>RelativeOU index</returns>
        internal static int GetRelativeOUIndex(HsObject relatedHSObject, List<Hs_OuUnit> _enabledOUUnits)
        {
            // The outdoor unit is matched by comparing its address with OUid, not by list
            // position. A missing unit gives -1, the value the builders read as no outdoor unit.
            return _enabledOUUnits.FindIndex(x => x.address == relatedHSObject.OUid);
        }

        /// <summary>
        /// Returns the Hitachi or Hisense string depending on the <paramref name="_isHitachi"/> bool.
        /// </summary>
        /// <param name="_isHitachi">Whether the JSON brand structure is Hitachi</param>
        /// <returns></returns>
        internal static object GetHSHIName(bool _isHitachi)
        {
            if (_isHitachi)
            {
                // The name is returned as object, so a caller that needs a string has to cast it
                // or call ToString.
                return "Hitachi";
            }
            return "Hisense";
        }

        /// <summary>
        /// Returns the HI or HS string depending on the <paramref name="_isHitachi"/> bool.
        /// </summary>
        /// <param name="_isHitachi">Whether the JSON brand structure is Hitachi</param>
        /// <returns></returns>
        internal static object GetHSHIPrefix(bool _isHitachi)
        {
            // For the same flag, this two-letter prefix pairs with the name from GetHSHIName.
            if(_isHitachi)
            {
                return "HI";
            }
            return "HS";
        }

        /// <summary>
        /// Unit index from the unit column text "Unit N" or "Unit N - description" (N is 1-based),
        /// or -1 for "-".
        /// </summary>
        public static short GetIndexFromGroupName(String value)
        {
            // "-" keeps the -1 start value. Because the number is 1-based, "Unit 1" maps to 0 and
            // "Unit 0" maps to -1, the same as no unit.
            Int16 unitIndex = -1;
            // unitPrefix is 5, the length of "Unit ", and the number starts right after it.
            int unitPrefix = "Unit ".Length;
            if (value != "-")
            {
                // Without any '-', everything after the prefix is the number, so "Unit 3" gives 2.
                // With a '-', the number ends at the first " -": for "Unit 3 - Hall", IndexOf("
                // -") is 6 and Substring(5, 1) is "3", which again gives 2. A '-' with no space
                // before it makes the length negative, so Substring throws. A non-numeric or too
                // large number makes Convert.ToInt16 throw, and neither exception is caught here.
                if (!value.Contains("-")) unitIndex = (Int16)(System.Convert.ToInt16(value.Substring(unitPrefix)) - 1);
                else unitIndex = (Int16)(System.Convert.ToInt16(value.Substring(unitPrefix, value.IndexOf(" -") - unitPrefix)) - 1);
            }

            return unitIndex;
        }
    }
}
