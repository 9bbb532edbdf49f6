using System;
using System.Collections.Generic;
using System.Linq;
using QuameTix.Protocols.FJ;

namespace QuameTix
{
    /// <summary>
    /// Static helpers for FJ signals: external IDs, viewer value lines and air unit name/index
    /// conversion.
    /// </summary>
    static class JalvirixFj
    {
        /// <summary>
        /// Builds "IIIIIIII=value" where the ID is the external ID as 8 hex digits. Any float is
        /// accepted with no range check; on parse failure a message box is shown and "" is
        /// returned.
        /// </summary>
        public static string CreateSignalVieweLineNoPrefix(FJObject fjObject, string valueString, bool forceStatusSignal = false)
        {
            try
            {
                String _updateValueLine = "";
                float _val = 0;
                int _index = 0;
                String strId;

                // Example: indoor signal, air unit 3, signal index 5 gives 0x8000 | (3 << 6) | 5 =
                // 32965, written as 000080C5.
                _index = ConstructFJExternalID(fjObject, forceStatusSignal);
                strId = _index.ToString("X");
                strId = strId.PadLeft(8, '0');

                //Analog signals
                if (!float.TryParse(valueString, out _val))
                {
                    // Uses the first open form as owner, so at least one form must be open or the
                    // catch below logs and returns "".
                    MetroFramework.MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_bac_invalidAnalog, String.Empty, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return "";
                }                    
                // Commas become dots so locales with a decimal comma still give the gateway a dot
                // separator.
                _updateValueLine = strId + '=' + _val.ToString().Replace(",", ".");
                return _updateValueLine;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("CreateSignalVieweLineNoPrefix error while creating updatevalueline. Error: " + ex.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Creates the external ID of the FJ signals. Used for subscriptions and reads and writes.
        /// </summary>
        /// <param name="relatedFJObject">Fujitsu signal container object</param>
        /// <returns>FJ signal external ID</returns>
        public static int ConstructFJExternalID(FJObject relatedFJObject, bool forceStatusSignal = false)
        {
            int id = 0;
            // A control signal is asked and shown through the status signal of its pair.
            if (forceStatusSignal && !relatedFJObject.isVirtual)
                relatedFJObject.signalIndex = GetStatusSignalFromControl(relatedFJObject.signalIndex, relatedFJObject.airUnitID == -1 ? (bool?)null : relatedFJObject.isIndoorSignal);
            // Layout is 16 bits: bit 15 indoor flag, bits 14..6 air unit (0-511), bits 5..0 signal
            // (0-63). Higher air unit bits are masked off, so unit 512 gives the same ID as unit
            // 0.
            if (!relatedFJObject.isVirtual)
            {
                //Bit 15 is for indoor signals, bits 14 to 6 for the air unit, 5 to 0 for con.
                int reqTypeBits = (Convert.ToInt32(relatedFJObject.isIndoorSignal) << 15);
                int relUnitIndexBits = (relatedFJObject.airUnitID & 511) << 6;
                int conBits = (relatedFJObject.signalIndex & 0b111111);
                id = reqTypeBits | relUnitIndexBits | conBits;
            }
            else
            {
                // Virtual signals take the top 64 IDs, 0xFFC0..0xFFFF, whatever the isIndoorSignal
                // and airUnitID values.
                id = 65472 + (relatedFJObject.signalIndex & 0b111111);//65472 + signal index 0-63
            }

            return id;
        }

        /// <summary>
        /// Checks whether the air unit is enabled in Superviser
        /// </summary>
        /// <param name="airUnitID">Id of the traversed airunit in the JSON file</param>
        /// <param name="allUnits">All air units found in the JSON</param>
        /// <returns></returns>
        public static bool EnabledAirUnit(int airUnitID, List<FjAirUnit> allUnits)
        {
            // 255 and -1 both mean no unit assigned. A negative ID other than -1 would reach the
            // indexer below and throw.
            if (airUnitID == 255 || airUnitID == -1)
            {
                return false;
            }
            else if(airUnitID < allUnits.Count && allUnits[airUnitID].enabled){
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gives "index_description" for combo lists, or "-" when no unit is set or the index is
        /// out of range; GetAirUnitIndexFromString reads it back.
        /// </summary>
        internal static string GetStringFromAirUnitIndex(int airUnitID, List<FjAirUnit> _airUnits)
        {
            if (airUnitID != -1)
            {
                if (airUnitID < _airUnits.Count)
                {
                    return airUnitID.ToString() + "_" + _airUnits[Convert.ToInt32(airUnitID.ToString())].description;
                }
                return "-";
            }
            return "-";
        }

        internal static int GetAirUnitIndexFromString(string name, List<FjAirUnit> _airUnits)
        {
            if(name != "-")
            { 
                // Takes the digits before the first '_'. A name without '_' makes Substring throw;
                // the list argument is not used.
                return Convert.ToInt32(name.Substring(0, name.IndexOf('_')));
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Text of the unit column: "index_description", or "-" for a gateway signal.
        /// </summary>
        internal static string GetAirUnitDescription(int airUnitID, List<FjAirUnit> _airUnits)
        {
            return GetStringFromAirUnitIndex(airUnitID, _airUnits);
        }

        /// <summary>
        /// "IU" or "OU" as the discovery grid shows them, or "-" for a gateway signal or an index
        /// out of range.
        /// </summary>
        internal static string GetAirUnitTypeString(int airUnitID, List<FjAirUnit> _airUnits)
        {
            if (airUnitID < 0 || airUnitID >= _airUnits.Count)
                return "-";
            return _airUnits[airUnitID].isIndoor ? "IU" : "OU";
        }

        // Status signals of a unit in the order of their XBL tags: indoor from tag 3 to 23
        // (extra parameters follow at 24), outdoor from tag 3 to 7 (extra parameters at 8).
        private static readonly int[] IU_STATUS_SIGNALS = { 0, 2, 4, 6, 8, 10, 12, 13, 15, 17, 19, 20, 21, 22, 24, 26, 28, 30, 32, 34, 36 };
        private static readonly int[] OU_STATUS_SIGNALS = { 1, 3, 5, 6, 7 };
        // Control signals of a unit: each one is followed by the status signal it sets.
        private static readonly int[] IU_CONTROL_SIGNALS = { 1, 3, 5, 7, 9, 11, 14, 16, 18, 23, 25, 27, 29, 31, 33, 35 };
        private static readonly int[] OU_CONTROL_SIGNALS = { 0, 2, 4 };
        private const int GW_C_ENERGYSAVING = 0;

        /// <summary>
        /// XBL tag of a unit signal. A control signal shares the tag of its status signal, so a
        /// unit holds one ID per tag. Indexes that are no unit signal give -1.
        /// </summary>
        internal static int GetSignalNodeNumber(int signalIndex, bool isIndoor)
        {
            int[] statusSignals = isIndoor ? IU_STATUS_SIGNALS : OU_STATUS_SIGNALS;
            int[] controlSignals = isIndoor ? IU_CONTROL_SIGNALS : OU_CONTROL_SIGNALS;
            if (Array.IndexOf(controlSignals, signalIndex) != -1)
                signalIndex++;
            int position = Array.IndexOf(statusSignals, signalIndex);
            if (position == -1)
                return -1;
            return position + 3;
        }

        /// <summary>
        /// Control signal paired with a status signal the device reports, or -1 when the status
        /// has no control. The indoor, outdoor and gateway status indexes with a control don't
        /// overlap, so one table serves them all.
        /// </summary>
        internal static int GetControlSignalFromStatus(int statusSignal)
        {
            if (Array.IndexOf(IU_CONTROL_SIGNALS, statusSignal - 1) != -1 && Array.IndexOf(IU_STATUS_SIGNALS, statusSignal) != -1)
                return statusSignal - 1;
            if (Array.IndexOf(OU_CONTROL_SIGNALS, statusSignal - 1) != -1 && Array.IndexOf(OU_STATUS_SIGNALS, statusSignal) != -1)
                return statusSignal - 1;
            return -1;
        }

        /// <summary>
        /// Status signal paired with a control signal; any other index is returned as it is.
        /// isIndoor null means a gateway signal, whose only pair is the energy saving setting.
        /// </summary>
        internal static int GetStatusSignalFromControl(int signalIndex, bool? isIndoor)
        {
            if (isIndoor == null)
                return signalIndex == GW_C_ENERGYSAVING ? signalIndex + 1 : signalIndex;
            int[] controlSignals = isIndoor.Value ? IU_CONTROL_SIGNALS : OU_CONTROL_SIGNALS;
            if (Array.IndexOf(controlSignals, signalIndex) != -1)
                return signalIndex + 1;
            return signalIndex;
        }

        /// <summary>
        /// Values of an air-unit signal, shown as the tooltip of its row. indoorID and outdoorID
        /// are -1 for the side the signal is not on; both -1 means a gateway signal.
        /// </summary>
        internal static string GetSignalAllowedValues(int signalIndex, int indoorID, int outdoorID)
        {
            if (indoorID == -1 && outdoorID == -1)
            {
                switch (signalIndex)
                {
                    case 0:
                    case 1:
                        return "0-Disable energy saving, 1-Enable energy saving";
                    case 2:
                        return "0-No error, 1-Error";
                    case 3:
                        return "0-No error, X-Error";
                    case 4:
                        return "0-Off, 1-On";
                    case 5:
                        return "0-Auto,1-Heat,2-Dry,3-Fan,4-Cool";
                    case 6:
                        return "0-Auto,1-Quiet,2-Low,3-Med-Low,4-Med-High,5-High";
                    case 7:
                        return "10..30ºC/50..86ºF";
                    case 8:
                        return "0-Allow,1-Not allow";
                    default:
                        return "";
                }
            }
            if (outdoorID != -1)
            {
                switch (signalIndex)
                {
                    case 0:
                    case 1:
                        return "0-Not set, 1-100%,2-90%,3-80%,4-70%,5-60%,6-50%,7-40%";
                    case 2:
                    case 3:
                        return "0-Not forced, 1-Forced off";
                    case 4:
                    case 5:
                        return "0-Off, 1-Level 1, 2-Level 2, 3-Level 3";
                    case 6:
                        return "0-No error, 1-Error";
                    case 7:
                        return "0-No error, X-Error";
                    default:
                        return "";
                }
            }
            switch (signalIndex)
            {
                case 0:
                    return "0-Not present, 1-Present";
                case 1:
                case 2:
                    return "0-Off, 1-On";
                case 3:
                case 4:
                    return "0-Auto,1-Heat,2-Dry,3-Fan,4-Cool";
                case 5:
                case 6:
                    return "0-Auto,1-Quiet,2-Low,3-Med,4-High";
                case 7:
                case 8:
                    return "1-Pos1,2-Pos2,3-Pos3,4-Pos4,10-Swing";
                case 9:
                case 10:
                    return "1-Pos1,2-Pos2,3-Pos3,4-Pos4,5-Pos5,10-Swing";
                case 11:
                case 12:
                    return "x10ºC/ºF";
                case 13:
                    return "0..63.5ºC/32..147ºF";
                case 14:
                case 15:
                    return "0-Allow,1-Not allow";
                case 16:
                case 17:
                    return "0-Thermo Off,1-Thermo On";
                case 18:
                    return "1-Reset";
                case 19:
                    return "0-Normal,1-Alarm";
                case 20:
                    return "0-Off,1-On";
                case 21:
                    return "0-No error, 1-Error";
                case 22:
                    return "0-No Error,X-Error";
                case 23:
                case 24:
                    return "0-Invalid, 1-Valid";
                case 25:
                case 26:
                case 27:
                case 28:
                case 29:
                case 30:
                case 31:
                case 32:
                case 33:
                case 34:
                case 35:
                case 36:
                    return "10..30ºC/50..86ºF";
                default:
                    return "";
            }
        }

        /// <summary>
        /// True when the unit's fan has the six speeds with Med-Low and Med-High (extra parameter
        /// FAN_SPEED_MED set to 1), so its fan speed signal is the Med variant.
        /// </summary>
        internal static bool MedFlagEnabled(FjAirUnit unit)
        {
            if (unit.extraParameters == null)
                return false;
            int index = unit.extraParameters.FindIndex(x => x.paramName == "FAN_SPEED_MED");
            return index != -1 && unit.extraParameters[index].value == 1;
        }
    }
}
