/*
 * Builds the KNX communication objects that pair with each SM unit signal, and carries user
 * settings across a project upgrade. CreateKNXSMObject gathers what one object needs from the
 * helpers below. Address, flags and extra data come from AddressesStorer, with defaults when
 * nothing is stored. The name and allowed-values text are chosen by unit, OU and signal index, and
 * everything is handed to mInternal.CreateKNXObject. When NeedRecreateSignals reports an older
 * project, RecreateSignals resets the conversion tables, snapshots the current KNX and SM lists,
 * rebuilds the units and copies the user's per-signal choices back. The KNX list in mInternal and
 * the SM list in mExternal are treated as parallel, position for position.
 */
using QuameTix.Enums;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.Internal.HVAC;
using QuameTix.Protocols.SM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectKnxSm : JalvirixProject
    {
        #region CREATE KNX + SMObjects

        /// <summary>
        /// Assembles one KNX object for a signal and registers it through
        /// mInternal.CreateKNXObject. As GetSignalName reads the indices, idxUnit -1 with ouIndex
        /// -1 is a general signal, idxUnit -1 with another ouIndex is an OU signal, and any other
        /// idxUnit is an IU signal. isStatus only changes the name prefix and the default flags.
        /// The same idx is passed as both of the first two arguments of CreateKNXObject.
        /// </summary>
        private void CreateKNXSMObject(int idxUnit, int ouIndex, int idxSignal, int idx, bool isStatus, bool enabled, int updateGA, bool isVirtual, bool isGeneral, int conversionID = -1, bool conversionInverted = false)
        {
            // Active state comes from AddressesStorer for this exact signal, unit and OU
            // combination, with the caller's enabled value handed in alongside the indices.
            bool stubs = AddressesStorer.GetActiveFromUnit(enabled, idxSignal, idxUnit, ouIndex);
            // DPT and name are looked up by the same three indices, so they always describe the
            // same signal as the address data below.
            string dpt = GetDPTString(idxUnit, ouIndex, idxSignal);
            string name = GetSignalName(idxUnit, ouIndex, idxSignal, isStatus);

            // The stored address for this signal if AddressesStorer has one, otherwise the
            // computed default; see GetSendingGAFromSMUnit.
            string sendGA = GetSendingGAFromSMUnit(idxUnit, idxSignal, ouIndex);
            // Extra address data kept by AddressesStorer for this signal, passed to
            // CreateKNXObject unchanged.
            string extra = AddressesStorer.GetAddressExtraFromUnit("", idxSignal, idxUnit, ouIndex);

            // Human-readable list of accepted values; an empty string for indices the table does
            // not cover.
            var allowedValues = GetAllowedValues(idxUnit, ouIndex, idxSignal);

            bool r;
            bool t;
            bool ri;
            bool w;
            bool u;

            // Stored flags take priority; with none stored, the defaults depend on isStatus. The
            // out arguments are given as u, t, ri, w, r, which is also the order CreateKNXObject
            // takes them in, not the declaration order above.
            SetFlagsFromSMUnit(isStatus, idxUnit, idxSignal, ouIndex, out u, out t, out ri, out w, out r);

            // updateGA, isVirtual, isGeneral, conversionID and conversionInverted pass through
            // untouched. The last two default to -1 and false when the caller omits them.
            mInternal.CreateKNXObject(idx, idx, dpt, name, u, t, ri, w, r, stubs, 3, 0, updateGA, sendGA, extra, true, isVirtual, isGeneral, allowedValues, conversionID, conversionInverted);
        }

        #endregion

        #region CREATE KNX+SM SIGNALS

        /// <summary>
        /// Returns the GA this signal sends on. Contains is checked first, so GetAddress is only
        /// called for a signal with a stored entry; otherwise GetDefaultGAValue computes one from
        /// the same indices. ouIndex defaults to -1, the value GetAllowedValues treats as not an OU
        /// signal.
        /// </summary>
        private string GetSendingGAFromSMUnit(int iuIndex, int signalIdx, int ouIndex = -1)
        {
            string ga;
            if (AddressesStorer.Contains(signalIdx, iuIndex, ouIndex))
                ga = AddressesStorer.GetAddress(signalIdx, iuIndex, ouIndex);
            else
                ga = GetDefaultGAValue(iuIndex, ouIndex, signalIdx);

            return ga;
        }

        /// <summary>
        /// Resolves the five KNX flags for a signal. A non-empty stored flag string is parsed by
        /// JalvirixKnx.GetFlagsFromString. A missing entry and an empty string both fall back to
        /// the defaults below.
        /// </summary>
        private void SetFlagsFromSMUnit(bool isStatus, int iuIndex, int signalIdx, int ouIndex, out bool u, out bool t, out bool ri, out bool w, out bool r)
        {
            // Stays null unless the signal has a stored entry, so the single IsNullOrEmpty test
            // covers both not stored and stored but empty.
            string flagsStr = null;
            if (AddressesStorer.Contains(signalIdx, iuIndex, ouIndex))
                flagsStr = AddressesStorer.GetAddressFlags(signalIdx, iuIndex, ouIndex);

            // Defaults: a status signal gets t and r set and w cleared; a control signal gets w
            // set and t and r cleared; u and ri are cleared either way. For example, isStatus true
            // gives u=false, t=true, ri=false, w=false, r=true, and isStatus false gives u=false,
            // t=false, ri=false, w=true, r=false.
            if (string.IsNullOrEmpty(flagsStr))
            {
                u = false;
                t = isStatus;
                ri = false;
                w = !isStatus;
                r = isStatus;
            }
            else JalvirixKnx.GetFlagsFromString(flagsStr, out u, out t, out ri, out w, out r);
        }

        /// <summary>
        /// Returns a text describing the values a signal accepts. The first branch needs both
        /// iuIndex and ouIndex to be -1. Any other ouIndex returns the OU error text whatever the
        /// signal index or iuIndex. Everything else uses the IU table. Unknown indices give an
        /// empty string rather than an exception.
        /// </summary>
        private string GetAllowedValues(int iuIndex, int ouIndex, int signalIndex)
        {
            // OU ADDRESSING V2 SIGNALS
            if (iuIndex == -1 && ouIndex == -1)
            {
                // General signals 0 to 10 reuse the wording of their IU counterparts, so a change
                // to an IU text may need the same change here.
                switch (signalIndex)
                {
                    case 0: return "0-OU Addressing OK; 1-Manual Addr in OU required";
                    case 1: return "0-Off, 1-On";
                    // The same setting is offered in three encodings, each as its own signal.
                    // Signal 2 uses 0, 1, 3, 9, 14. Signals 3 and 4 both use 0 to 6, with Auto and
                    // Cool swapped between them.
                    case 2: return "0-Auto, 1-Heat, 3-Cool, 9-Fan, 14-Dry";
                    case 3: return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Cool Storage, 6-Heat Storage";
                    case 4: return "0-Cool, 1-Heat, 2-Dry, 3-Fan, 4-Auto, 5-Cool Storage, 6-Heat Storage";
                    case 5: return "1-Low, 2-Mid, 3-High";
                    case 6: return "1-Set auto fan; 0-Stop auto fan";
                    case 7: return "0-Swing Off, 1-Swing On";
                    // The setpoint range differs by mode: 18 to 30 for cool and 16 to 30 for heat.
                    case 8: return "Cool:18..30 ºC; Heat:16..30 ºC";
                    case 9: return "0-Off, 1-On";
                    case 10: return "0-Off, 1-On";
                    default: return "";
                }
            }

            // OU SIGNALS
            if (ouIndex != -1) return "0-No error, 1-Error";

            // IU SIGNALS
            switch (signalIndex)
            {
                // IU signals mostly come in consecutive pairs with the same text, such as 0 and 1
                // or 40 and 41. GetSignalName gives a pair the same base name; the Status_ or
                // Control_ prefix comes from isStatus, not from the index.
                case 0: return "0-Off, 1-On";
                case 1: return "0-Off, 1-On";
                case 2: return "0-Auto, 1-Heat, 3-Cool, 9-Fan, 14-Dry";
                case 3: return "0-Auto, 1-Heat, 3-Cool, 9-Fan, 14-Dry";
                case 4: return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Cool Storage, 6-Heat Storage";
                case 5: return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Cool Storage, 6-Heat Storage";
                case 6: return "0-Cool, 1-Heat, 2-Dry, 3-Fan, 4-Auto, 5-Cool Storage, 6-Heat Storage";
                case 7: return "0-Cool, 1-Heat, 2-Dry, 3-Fan, 4-Auto, 5-Cool Storage, 6-Heat Storage";
                case 8: return "0-Cool, 1-Heat";
                case 9: return "0-Cool, 1-Heat";
                case 10: return "0%-Off, 1%-100%-On+Heat";
                case 11: return "0%-Off, 1%-100%-On+Cool";
                // From 12 to 25 the indices alternate between a command text ("1-Set ... mode")
                // and a state text ("... active, 0-... not active"), one pair per mode.
                case 12: return "1-Set auto mode";
                case 13: return "1-Auto mode active, 0-Auto mode not active";
                case 14: return "1-Set heat mode";
                case 15: return "1-Heat mode active, 0-Heat mode not active";
                case 16: return "1-Set cool mode";
                case 17: return "1-Cool mode active, 0-Cool mode not active";
                case 18: return "1-Set fan mode";
                case 19: return "1-Fan mode active, 0-Fan mode not active";
                case 20: return "1-Set dry mode";
                case 21: return "1-Dry mode active, 0-Dry mode not active";
                case 22: return "1-Set cool storage mode";
                case 23: return "1-Cool storage mode active, 0-Cool storage mode not active";
                case 24: return "1-Set heat storage mode";
                case 25: return "1-Heat storage mode active, 0-Heat storage mode not active";
                case 26: return "1-Low, 2-Mid, 3-High";
                case 27: return "1-Low, 2-Mid, 3-High";
                // Two fan-speed scaling texts: three percentage bands at 28 and three fixed
                // percentages at 29. The same pattern repeats for ventilation at 109 and 110.
                case 28: return "Thresholds (0..49%, 50..82%, 83..100%)";
                case 29: return "Thresholds (33%, 67%, 100%)";
                case 30: return "1-Set fan speed low";
                case 31: return "1-Speed low active, 0-Speed low not active";
                case 32: return "1-Set fan speed mid";
                case 33: return "1-Speed mid active, 0-Speed mid not active";
                case 34: return "1-Set fan speed high";
                case 35: return "1-Speed high active, 0-Speed high not active";
                case 36: return "0-Manual; 1-Auto";
                case 37: return "0-Manual; 1-Auto";
                case 38: return "0-Swing Off, 1-Swing On ";
                case 39: return "0-Swing Off, 1-Swing On ";
                case 40: return "Cool:18..30 ºC; Heat:16..30 ºC";
                case 41: return "Cool:18..30 ºC; Heat:16..30 ºC";
                case 42: return "-41..100 ºC";
                // 42 carries a range, while 43 and 52 only name the unit.
                case 43: return "ºC";
                case 44: return "8..18 ºC";
                case 45: return "8..18 ºC";
                case 46: return "8..25 ºC";
                case 47: return "8..25 ºC";
                case 48: return "30..43 ºC";
                case 49: return "30..43 ºC";
                case 50: return "18..43 ºC";
                case 51: return "18..43 ºC";
                case 52: return "ºC";
                // Error code signals; 55 is read as a bit field with one bit per unit, b0 to b15.
                case 53: return "0-No Error, X-Error (100..999)";
                case 54: return "0-No error, X-Error (100 to 999)";
                case 55: return "bX: 1-Error in Unit X (b15..b0)";
                case 56: return "0-Normal, 1-Alarm";
                case 57: return "0-No reset, 1-Reset";
                case 58: return "b0-Exist, b1-Ready, b2-Data updated, b3-Type OK";
                // 58 is also a bit field, with bits 0 to 3 each carrying a separate status.
                case 59: return "0-No disabled, 1-Disabled";
                case 60: return "0-No disabled, 1-Disabled";
                case 61: return "0-Buzzer On, 1-Buzzer Off";
                // The unit type list jumps from 8 to 13, and 13 is listed as not defined.
                case 62: return "1-IU, 2-HE, 3-HT, 4-AHU, 5-ERV, 6-ERV+, 7-EHS, 8-CHILLER, 13:Not Defined";
                case 63: return "0-Off, 1-On";
                case 64: return "0-Off, 1-On";
                case 65: return "0-Eco; 1-Standby; 2-Power";
                case 66: return "0-Eco; 1-Standby; 2-Power";
                case 67: return "0-Eco; 1-Standby; 2-Power; 3-Force";
                case 68: return "0-Eco; 1-Standby; 2-Power; 3-Force";
                case 69: return "1-Set eco mode";
                case 70: return "1-Eco mode active, 0-Eco mode not active";
                case 71: return "1-Set standby mode";
                case 72: return "1-Standby mode active, 0-Standby mode not active";
                case 73: return "1-Set power mode";
                case 74: return "1-Power mode active, 0-Power mode not active";
                case 75: return "1-Set force mode";
                case 76: return "1-Force mode active, 0-Force mode not active";
                case 77: return "30..75 ºC";
                case 78: return "30..75 ºC";
                case 79: return "35..75 ºC";
                case 80: return "35..75 ºC";
                case 81: return "30..70ºC";
                case 82: return "30..70ºC";
                case 83: return "ºC";
                case 84: return "ºC";
                case 85: return "ºC";
                case 86: return "Cool (5..25 ºC) Heat(15..50 ºC)";
                case 87: return "Cool (5..25 ºC) Heat(15..50 ºC)";
                case 88: return "25..80 ºC";
                case 89: return "25..80 ºC";
                case 90: return "Cool(5..25 ºC) Heat(15..55ºC) ";
                case 91: return "Cool(5..25 ºC) Heat(15..55ºC) ";
                case 92: return "CHILLER-Cool/Cool Storage (-10..25ºC) CHILLER-Heat/Hot Water (25..55ºC)";
                case 93: return "CHILLER-Cool/Cool Storage (-10..25ºC) CHILLER-Heat/Hot Water (25..55ºC)";
                case 94: return "ºC";
                case 95: return "0-Off, 1-On";
                case 96: return "0-Off, 1-On";
                case 97: return "1-Bypass, 2-HeatEx, 3-Sleep, 4-Auto";
                case 98: return "1-Bypass, 2-HeatEx, 3-Sleep, 4-Auto";
                case 99: return "1-Set Vent. Bypass mode";
                case 100: return "1-Vent. Bypass mode active, 0-Vent. Bypass mode not active";
                case 101: return "1-Set Vent. HeatEx mode";
                case 102: return "1-Vent. HeatEx mode active, 0-Vent. HeatEx mode not active";
                case 103: return "1-Set Vent. Sleep mode";
                case 104: return "1-Vent. Sleep mode active, 0-Vent. Sleep mode not active";
                case 105: return "1-Set Vent. Auto mode";
                case 106: return "1-Vent. Auto mode active, 0-Vent. Auto mode not active";
                case 107: return "1-Low, 2-High, 3-Turbo";
                case 108: return "1-Low, 2-High, 3-Turbo";
                case 109: return "Thresholds (0..49%, 50..82%, 83..100%)";
                case 110: return "Thresholds (33%, 67%, 100%)";
                case 111: return "1-Set Vent. Fan speed low";
                case 112: return "1-Vent. Fan speed low active, 0-Vent. Fan speed low not active";
                case 113: return "1-Set Vent. Fan speed high";
                case 114: return "1-Vent. Fan speed high active, 0-Vent. Fan speed high not active";
                case 115: return "1-Set Vent. Fan speed turbo";
                case 116: return "1-Vent. Fan speed turbo active, 0-Vent. Fan speed turbo not active";
                case 117: return "0-Off,1-On";
                case 118: return "0-Off,1-On";
                case 119: return "0-Off,1-On";
                case 120: return "0-Off,1-On";
                case 121: return "0-Spot,1-Mid,2-Wide,3-Swing";
                case 122: return "0-Spot,1-Mid,2-Wide,3-Swing";

                // Any index above 122 ends here with an empty string, as does a negative one.
                default: return "";
            }
        }

        /// <summary>
        /// Builds a signal's display name from three nested switches. iuIndex -1 with ouIndex -1
        /// gives the general names, iuIndex -1 with any other ouIndex gives OU names, and any other
        /// iuIndex gives IU names. isStatus is used only in the IU branch; general and OU names
        /// have fixed wording. An index outside a table returns an empty string.
        /// </summary>
        private string GetSignalName(int iuIndex, int ouIndex, int signalSpecIndex, bool isStatus)
        {
            switch (iuIndex)
            {
                case -1:
                    {
                        switch (ouIndex)
                        {
                            case -1:
                                {
                                    // Names 2, 3 and 4 are identical although GetAllowedValues
                                    // gives them different mode encodings, so the name alone does
                                    // not tell them apart.
                                    switch (signalSpecIndex)
                                    {
                                        case 0: return "Status_OU Addressing Error";
                                        case 1: return "On/Off (all units)";
                                        case 2: return "Operating Mode (all units)";
                                        case 3: return "Operating Mode (all units)";
                                        case 4: return "Operating Mode (all units)";
                                        case 5: return "Fan Speed (all units)";
                                        case 6: return "Fan Speed AUTO (all units)";
                                        case 7: return "Vane position swing (all units)";
                                        case 8: return "Temperature Setpoint (ºC) (all units)";
                                        case 9: return "Vent. On/Off (all units)";
                                        case 10: return "Hot Water On/Off (all units)";
                                        default: return "";
                                    }
                                }
                            default:
                                {
                                    // Only signal 0 exists per OU, and its name embeds the OU
                                    // number: ouIndex 2 gives "Status_OU2_Communication Error OU".
                                    // Every other signal index returns an empty name.
                                    if (signalSpecIndex == 0) return "Status_OU" + ouIndex.ToString() + "_Communication Error OU";
                                    return "";
                                }
                        }
                    }
                default:
                    {
                        // Prefix by direction: signal 40 gives "Control_Temperature Setpoint (ºC)"
                        // with isStatus false and "Status_Temperature Setpoint (ºC)" with isStatus
                        // true.
                        string signalType = isStatus ? "Status_" : "Control_";
                        switch (signalSpecIndex)
                        {
                            // Indices match GetAllowedValues one for one, so both tables must be
                            // extended together when a signal is added.
                            case 0: return signalType + "On/Off";
                            case 1: return signalType + "On/Off";
                            case 2: return signalType + "Operation mode";
                            case 3: return signalType + "Operation mode";
                            case 4: return signalType + "Operation mode";
                            case 5: return signalType + "Operation mode";
                            case 6: return signalType + "Operation mode";
                            case 7: return signalType + "Operation mode";
                            case 8: return signalType + "Mode Cool/Heat";
                            case 9: return signalType + "Mode Cool/Heat";
                            case 10: return signalType + "Heat mode&ON";
                            case 11: return signalType + "Cool mode&ON";
                            case 12: return signalType + "Auto mode";
                            case 13: return signalType + "Auto mode";
                            case 14: return signalType + "Heat mode";
                            case 15: return signalType + "Heat mode";
                            case 16: return signalType + "Cool mode";
                            case 17: return signalType + "Cool mode";
                            case 18: return signalType + "Fan mode";
                            case 19: return signalType + "Fan mode";
                            case 20: return signalType + "Dry mode";
                            case 21: return signalType + "Dry mode";
                            case 22: return signalType + "Cool storage mode";
                            case 23: return signalType + "Cool storage mode";
                            case 24: return signalType + "Heat storage mode";
                            case 25: return signalType + "Heat storage mode";
                            case 26: return signalType + "Fan speed enumerated";
                            case 27: return signalType + "Fan speed enumerated";
                            case 28: return signalType + "Fan speed scaling";
                            case 29: return signalType + "Fan speed scaling";
                            case 30: return signalType + "Fan speed low";
                            case 31: return signalType + "Fan speed low";
                            case 32: return signalType + "Fan speed mid";
                            case 33: return signalType + "Fan speed mid";
                            case 34: return signalType + "Fan speed high";
                            case 35: return signalType + "Fan speed high";
                            case 36: return signalType + "Fan speed Man/Auto";
                            case 37: return signalType + "Fan speed Man/Auto";
                            case 38: return signalType + "Vane position swing";
                            case 39: return signalType + "Vane position swing";
                            case 40: return signalType + "Temperature Setpoint (ºC)";
                            case 41: return signalType + "Temperature Setpoint (ºC)";
                            case 42: return signalType + "AC Ambient Temperature (ºC)";
                            case 43: return signalType + "KNX ambient Temperature (ºC)";
                            case 44: return signalType + "Disch.Setpoint Cool IU";
                            case 45: return signalType + "Disch.Setpoint Cool IU";
                            case 46: return signalType + "Disch.Setpoint Cool AHU";
                            case 47: return signalType + "Disch.Setpoint Cool AHU";
                            case 48: return signalType + "Disch.Setpoint Heat IU";
                            case 49: return signalType + "Disch.Setpoint Heat IU";
                            case 50: return signalType + "Disch.Setpoint Heat AHU";
                            case 51: return signalType + "Disch.Setpoint Heat AHU";
                            case 52: return signalType + "Disch. Current Temp. ";
                            case 53: return signalType + "Unit error code";
                            case 54: return signalType + "Error slave chiller unit";
                            case 55: return signalType + "Slave chiller in error";
                            case 56: return signalType + "FilterSign";
                            case 57: return signalType + "FilterReset";
                            case 58: return signalType + "Communication status";
                            case 59: return signalType + "Remote controll disablement";
                            case 60: return signalType + "Remote controll disablement";
                            case 61: return signalType + "Buzzer Sound";
                            case 62: return signalType + "Unit type";
                            case 63: return signalType + "HotWater On/Off";
                            case 64: return signalType + "HotWater On/Off";
                            case 65: return signalType + "HotWater Mode HE/HT";
                            case 66: return signalType + "HotWater Mode HE/HT";
                            case 67: return signalType + "HotWater Mode EHS";
                            case 68: return signalType + "HotWater Mode EHS";
                            case 69: return signalType + "HotWater Eco Mode";
                            case 70: return signalType + "HotWater Eco Mode";
                            case 71: return signalType + "HotWater Standby Mode";
                            case 72: return signalType + "HotWater Standby Mode";
                            case 73: return signalType + "HotWater Power Mode";
                            case 74: return signalType + "HotWater Power Mode";
                            case 75: return signalType + "HotWater Force Mode";
                            case 76: return signalType + "HotWater Force Mode";
                            case 77: return signalType + "HotWater Setpoint HE";
                            case 78: return signalType + "HotWater Setpoint HE";
                            case 79: return signalType + "HotWater Setpoint HT";
                            case 80: return signalType + "HotWater Setpoint HT";
                            case 81: return signalType + "HotWater Setpoint EHS";
                            case 82: return signalType + "HotWater Setpoint EHS";
                            case 83: return signalType + "HotWater Current Temperature";
                            case 84: return signalType + "WaterIn Temperature";
                            case 85: return signalType + "WaterOut Temperature";
                            case 86: return signalType + "WaterOut Setpoint HE";
                            case 87: return signalType + "WaterOut Setpoint HE";
                            case 88: return signalType + "WaterOut Setpoint HT";
                            case 89: return signalType + "WaterOut Setpoint HT";
                            case 90: return signalType + "WaterOut Setpoint EHS";
                            case 91: return signalType + "WaterOut Setpoint EHS";
                            case 92: return signalType + "WaterOut Setpoint CHILLER";
                            case 93: return signalType + "WaterOut Setpoint CHILLER";
                            case 94: return signalType + "Water Out Average Temp.";
                            case 95: return signalType + "Vent. On/Off";
                            case 96: return signalType + "Vent. On/Off";
                            case 97: return signalType + "Vent. Operation mode";
                            case 98: return signalType + "Vent. Operation mode";
                            case 99: return signalType + "Vent. Bypass mode";
                            case 100: return signalType + "Vent. Bypass mode";
                            case 101: return signalType + "Vent. HeatEx mode";
                            case 102: return signalType + "Vent. HeatEx mode";
                            case 103: return signalType + "Vent. Sleep mode";
                            case 104: return signalType + "Vent. Sleep mode";
                            case 105: return signalType + "Vent. Auto mode";
                            case 106: return signalType + "Vent. Auto mode";
                            case 107: return signalType + "Vent. Fan speed enumerated";
                            case 108: return signalType + "Vent. Fan speed enumerated";
                            case 109: return signalType + "Vent. Fan speed scaling";
                            case 110: return signalType + "Vent. Fan speed scaling";
                            case 111: return signalType + "Vent. fan speed low";
                            case 112: return signalType + "Vent. fan speed low";
                            case 113: return signalType + "Vent. fan speed high";
                            case 114: return signalType + "Vent. fan speed high";
                            case 115: return signalType + "Vent. fan speed turbo";
                            case 116: return signalType + "Vent. fan speed turbo";
                            case 117: return signalType + "WindFree";
                            case 118: return signalType + "WindFree";
                            case 119: return signalType + "Air clean";
                            case 120: return signalType + "Air clean";
                            case 121: return signalType + "360 CST air flow direction";
                            case 122: return signalType + "360 CST air flow direction";
                            default: return "";
                        }
                    }
            }
        }

        #endregion

        #region UPDATE KNXObjects

        public override bool NeedRecreateSignals(Version projVersion)
        {
            if (projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Rebuilds every signal for the current version while keeping the user's per-signal
        /// settings. The steps run in a fixed order: reset conversions, snapshot the old lists,
        /// recreate units, then merge the snapshot back. Merging before InitializeUnitsConfig would
        /// write into lists about to be rebuilt.
        /// </summary>
        public override void RecreateSignals(Version projVersion)
        {
            // Init lists to avoid problems when updating
            InitializeConversions();

            // Keep previous values
            var lastKNXObjects = mInternal._knxObjects.ToList();
            // ToList makes new lists before InitializeUnitsConfig rebuilds the live ones, so the
            // snapshot keeps the old entries even if the live lists are cleared or replaced.
            var lastSMObjects = mExternal._smObjects.ToList();

            // Re-create objects
            InitializeUnitsConfig();

            // Restore user config
            RestoreUserConfig(lastKNXObjects, lastSMObjects);
        }

        /// <summary>
        /// Copies user choices from old objects onto rebuilt ones. Each old SM entry is found in
        /// the new SM list by unitID, OUid, signalSpecIndex and signalIndex. That position is then
        /// used directly in the new KNX list, so KNX and SM lists must stay aligned index for
        /// index, and the old SM list must be at least as long as the old KNX list. With duplicate
        /// keys, FindIndex takes the first match.
        /// </summary>
        private void RestoreUserConfig(List<KnxComObject> _userKNXObjects, List<SMObject> _userSMObjects)
        {
            // Update user config from previous one
            for (int i = 0; i < _userKNXObjects.Count; i++)
            {
                // search in current
                int sIndex = mExternal._smObjects.FindIndex(x => x.unitID == _userSMObjects[i].unitID && x.OUid == _userSMObjects[i].OUid && x.signalSpecIndex == _userSMObjects[i].signalSpecIndex && x.signalIndex == _userSMObjects[i].signalIndex);
                // -1 means the signal no longer exists in the rebuilt layout, so its old settings
                // are dropped. New signals with no old counterpart keep their freshly built
                // values.
                if (sIndex != -1)
                {
                    // assign the relevant data...

                    var knxInternalObj = new KnxComObject(mInternal._knxObjects[sIndex]);
                    // Only Enabled, the sending and listening GAs and the Ri, U and T flags are
                    // carried over. W, R, name, DPT and allowed values come from the rebuilt
                    // object, so a new version's changes to those take effect.
                    knxInternalObj.Enabled = _userKNXObjects[i].Enabled;
                    knxInternalObj.SendingGA = _userKNXObjects[i].SendingGA;
                    knxInternalObj.ListeningGAList = _userKNXObjects[i].ListeningGAList;
                    knxInternalObj.Ri = _userKNXObjects[i].Ri;
                    knxInternalObj.U = _userKNXObjects[i].U;
                    knxInternalObj.T = _userKNXObjects[i].T;

                    // The modified copy replaces the entry at the same position in the new KNX
                    // list.
                    mInternal._knxObjects[sIndex] = knxInternalObj;
                }
            }
        }

        /// <summary>
        /// Resets the conversion tables and refills them with a fixed set. mOperations and
        /// mRemappings get the same sequence of first arguments: 0 to 10, then six SIG_KNX_SM_IU_
        /// constants in the same order. That gives seventeen entries in each, one remapping per
        /// operation, in matching order. mFilters is only cleared here.
        /// </summary>
        private void InitializeConversions()
        {
            mOperations.Clear();
            mFilters.Clear();

            // Every operation is LUT_REMAP, and the third argument counts up from 0 to 16 across
            // the seventeen calls.
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.LUT_REMAP, 0, 0));

            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.LUT_REMAP, 1, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.LUT_REMAP, 2, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(3, ConversionType.LUT_REMAP, 3, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(4, ConversionType.LUT_REMAP, 4, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(5, ConversionType.LUT_REMAP, 5, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(6, ConversionType.LUT_REMAP, 6, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(7, ConversionType.LUT_REMAP, 7, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(8, ConversionType.LUT_REMAP, 8, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(9, ConversionType.LUT_REMAP, 9, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(10, ConversionType.LUT_REMAP, 10, 1));

            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_SM_IU_C_MODEON_COOL, ConversionType.LUT_REMAP, 11, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_SM_IU_C_MODE_AUTO, ConversionType.LUT_REMAP, 12, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_SM_IU_S_MODE_AUTO, ConversionType.LUT_REMAP, 13, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_SM_IU_C_MODE_HEAT, ConversionType.LUT_REMAP, 14, 1));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_SM_IU_S_MODE_HEAT, ConversionType.LUT_REMAP, 15, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_SM_IU_C_MODE_COOL, ConversionType.LUT_REMAP, 16, 0));

            mRemappings.Clear();

            // Each remapping gives its entry count, then a source array and a target array of that
            // length. Here 0, 1, 3, 9, 14 map to 0, 1, 4, 3, 2. Read against GetAllowedValues,
            // this turns the "0-Auto, 1-Heat, 3-Cool, 9-Fan, 14-Dry" encoding into the "0-Auto,
            // 1-Heat, 2-Dry, 3-Fan, 4-Cool" one: 9 becomes 3 and 14 becomes 2.
            mRemappings.Add(JalvirixConversion.CreateRemapping(0, 5, 0, 0, new float[] { 0, 1, 3, 9, 14 }, new float[] { 0, 1, 4, 3, 2 }));

            // Inverts a binary value: 1 becomes 0 and 0 becomes 1. The next table maps 0 to 4 and
            // 1 to 1.
            mRemappings.Add(JalvirixConversion.CreateRemapping(1, 2, 0, 0, new float[] { 1, 0 }, new float[] { 0, 1 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(2, 2, 0, 0, new float[] { 0, 1 }, new float[] { 4, 1 }));
            // These single-entry tables each turn a 1 into one number: 0, 1, 4, 3, 2, 5, 6 in
            // turn. Read against the "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Cool Storage, 6-Heat
            // Storage" list, that is Auto, Heat, Cool, Fan, Dry, Cool Storage and Heat Storage.
            mRemappings.Add(JalvirixConversion.CreateRemapping(3, 1, 0, 0, new float[] { 1 }, new float[] { 0 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(4, 1, 0, 0, new float[] { 1 }, new float[] { 1 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(5, 1, 0, 0, new float[] { 1 }, new float[] { 4 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(6, 1, 0, 0, new float[] { 1 }, new float[] { 3 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(7, 1, 0, 0, new float[] { 1 }, new float[] { 2 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(8, 1, 0, 0, new float[] { 1 }, new float[] { 5 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(9, 1, 0, 0, new float[] { 1 }, new float[] { 6 }));
            // Three-entry tables pair limits with step numbers, here 48, 82 and 100 with 1, 2 and
            // 3. How a value between two limits is placed is decided by JalvirixConversion, not
            // here.
            mRemappings.Add(JalvirixConversion.CreateRemapping(10, 3, 0, 0, new float[] { 48, 82, 100 }, new float[] { 1, 2, 3 }));

            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_SM_IU_C_MODEON_COOL, 3, 0, 0, new float[] { 33, 67, 100 }, new float[] { 1, 2, 3 }));
            // Shifts 1 to 4 down by one, to 0 to 3; the next table does the same for 1 to 3.
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_SM_IU_C_MODE_AUTO, 4, 0, 0, new float[] { 1, 2, 3, 4 }, new float[] { 0, 1, 2, 3 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_SM_IU_S_MODE_AUTO, 3, 0, 0, new float[] { 1, 2, 3 }, new float[] { 0, 1, 2 }));
            // Same limit-to-step form as above, but the steps here and in the next table start at
            // 0 instead of 1.
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_SM_IU_C_MODE_HEAT, 3, 0, 0, new float[] { 49, 82, 100 }, new float[] { 0, 1, 2 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_SM_IU_S_MODE_HEAT, 3, 0, 0, new float[] { 33, 67, 100 }, new float[] { 0, 1, 2 }));
            // Swaps 0 and 4 and leaves 1, 2, 3, 5 and 6 unchanged. This converts between the two
            // 0-to-6 mode lists in GetAllowedValues, which differ only in where Auto and Cool sit.
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_SM_IU_C_MODE_COOL, 7, 0, 0, new float[] { 0, 1, 2, 3, 4, 5, 6 }, new float[] { 4, 1, 2, 3, 0, 5, 6 }));
        }

        #endregion
    }
}
