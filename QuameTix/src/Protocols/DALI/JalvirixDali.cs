using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace QuameTix.Protocols.DALI
{
    /// <summary>
    /// DALI helpers shared by the DALI form, the discovery dialog, the bus commands and the three
    /// DALI projects: signal numbers, names, the bus command texts and their replies, the external
    /// IDs of the live values and the per-type sections of a unit in the project file.
    /// </summary>
    public static class JalvirixDali
    {
        #region Signal indexes

        // Signal indexes of a unit (signalSpecIndex of the BACnet - DALI project).
        public const int STATUS_INDEX = 0;
        public const int UPDATE_CONTROLGEAR_STATUS_INDEX = 1;
        public const int ACTUAL_LEVEL_INDEX = 3;
        public const int PHYSICAL_MIN_LEVEL_INDEX = 5;
        public const int MIN_LEVEL_INDEX = 6;
        public const int MAX_LEVEL_INDEX = 7;
        public const int POWER_ON_LEVEL_INDEX = 8;
        public const int SYSTEM_FAILURE_LEVEL_INDEX = 9;
        public const int FADE_TIME_INDEX = 10;
        public const int FADE_RATE_INDEX = 11;
        public const int ARC_POWER_LEVEL_INDEX = 12;
        public const int ARC_POWER_ONOFF_INDEX = 13;
        public const int STEP_UP_DOWN_INDEX = 14;
        public const int RECALL_MIN_LEVEL_INDEX = 15;
        public const int RECALL_MAX_LEVEL_INDEX = 16;
        public const int GOTO_SCENE_INDEX = 17;
        public const int STORE_CURRLEVEL_ASSCENE_INDEX = 18;
        public const int CLEAR_REMOVE_SCENE_INDEX = 19;
        public const int SET_FADE_TIME_INDEX = 20;
        public const int SET_FADE_RATE_INDEX = 21;
        public const int SET_MIN_LEVEL_INDEX = 22;
        public const int SET_MAX_LEVEL_INDEX = 23;
        public const int SET_POWER_ON_LEVEL_INDEX = 24;
        public const int SET_SYSFAILURE_LEVEL_INDEX = 25;
        public const int BURN_IN_PERIOD_INDEX = 26;
        public const int EMG_FAILURE_STATUS_INDEX = 27;
        public const int EMG_MODE_INDEX = 28;
        public const int EMG_STATUS_INDEX = 29;
        public const int EMG_BATT_CHARGE_INDEX = 30;
        public const int EMG_NEXT_FUNCTEST_TIMING_INDEX = 31;
        public const int EMG_NEXT_DURTEST_TIMING_INDEX = 32;
        public const int EMG_FUNCTEST_PERIOD_INDEX = 33;
        public const int EMG_DURTEST_PERIOD_INDEX = 34;
        public const int EMG_EXECUTION_TIMEOUT_INDEX = 35;
        public const int EMG_PROLONG_TIME_INDEX = 36;
        public const int EMG_DURTEST_RESULT_INDEX = 37;
        public const int LAMP_TOTAL_OPERATION_TIME_INDEX = 38;
        public const int EMG_EMERGENCY_LEVEL_INDEX = 39;
        public const int EMG_EMERGENCY_MIN_LEVEL_INDEX = 40;
        public const int EMG_EMERGENCY_MAX_LEVEL_INDEX = 41;
        public const int EMG_RATED_DURATION_INDEX = 42;
        public const int EMG_FEATURES_INDEX = 43;
        public const int LAMP_EMERGENCY_TIME_INDEX = 44;
        public const int ADD_ECG_TO_GROUP_INDEX = 105;
        public const int REM_ECG_FROM_GROUP_INDEX = 106;

        #endregion

        #region Limits and defaults

        /// <summary>
        /// Short addresses on a DALI line run from 0 to 63.
        /// </summary>
        public const int MAX_SHORT_ADDRESS = 63;

        /// <summary>
        /// A scanned unit without short address reports 255 (FF).
        /// </summary>
        public const int NO_SHORT_ADDRESS = 255;

        /// <summary>
        /// Text of a unit without short address; the discovery table accepts it to unassign one.
        /// </summary>
        public const string NO_ADDRESS_TEXT = "na";

        /// <summary>
        /// Binary inputs of a port.
        /// </summary>
        public const int BINARY_INPUTS_COUNT = 4;

        /// <summary>
        /// Scene level that marks a scene the unit does not take part in (bus replies).
        /// </summary>
        private const int SCENE_NOT_SET = 0xFF;

        #endregion

        #region Names and texts

        /// <summary>
        /// Channel letter of a port: A, B... Used in the bus commands and in every label.
        /// </summary>
        public static string GetPortTypeString(DaliPortType port)
        {
            if ((int)port < 0)
            {
                return "-";
            }
            return ((char)('A' + (int)port)).ToString();
        }

        /// <summary>
        /// Short text of a unit type, shown after the unit name in the tree.
        /// </summary>
        public static string GetECGTypePrefix(DaliTypeEcg type)
        {
            switch (type)
            {
                case DaliTypeEcg.FLUORESCENT: return "FLU";
                case DaliTypeEcg.EMERGENCY: return "EMG";
                case DaliTypeEcg.LED: return "LED";
                case DaliTypeEcg.OTHER: return "OTH";
                default: return "?";
            }
        }

        /// <summary>
        /// Text of a unit type for the discovery tables.
        /// </summary>
        public static string GetStringFromECGType(DaliTypeEcg type)
        {
            switch (type)
            {
                case DaliTypeEcg.FLUORESCENT: return "Fluorescent";
                case DaliTypeEcg.EMERGENCY: return "Emergency";
                case DaliTypeEcg.LED: return "LED";
                case DaliTypeEcg.OTHER: return "Other";
                default: return "Unknown";
            }
        }

        /// <summary>
        /// Unit type of a DALI device type number (0 fluorescent, 1 emergency, 6 LED). 255 is no
        /// answer.
        /// </summary>
        public static DaliTypeEcg GetRealTypeFromIndex(int deviceType)
        {
            switch (deviceType)
            {
                case 0: return DaliTypeEcg.FLUORESCENT;
                case 1: return DaliTypeEcg.EMERGENCY;
                case 6: return DaliTypeEcg.LED;
                case 0xFF: return DaliTypeEcg.UNKNOWN;
                default: return DaliTypeEcg.OTHER;
            }
        }

        /// <summary>
        /// The plain number of an assigned short address, "na" for none (-1).
        /// </summary>
        public static string GetStringFromShortAddress(int shortAddress)
        {
            if (shortAddress < 0 || shortAddress > MAX_SHORT_ADDRESS)
            {
                return NO_ADDRESS_TEXT;
            }
            return shortAddress.ToString();
        }

        /// <summary>
        /// Inverse of GetStringFromShortAddress: -1 for any text that is no short address.
        /// </summary>
        public static int GetShortAddressFromString(string text)
        {
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int shortAddress)
                && shortAddress >= 0 && shortAddress <= MAX_SHORT_ADDRESS)
            {
                return shortAddress;
            }
            return -1;
        }

        /// <summary>
        /// Random (search) address of a scanned unit: 24 bits, six hex digits.
        /// </summary>
        public static string GetStringFromRndAddress(int randomAddress)
        {
            return randomAddress.ToString("X").PadLeft(6, '0');
        }

        /// <summary>
        /// Name of a unit in the signals table: "U" and its index with two digits, then its
        /// description. GetIndexFromECGName reads the index back.
        /// </summary>
        public static string GetECGNameFromIndex(int ecgIndex, List<DaliEcg> ecgList)
        {
            string name = "U" + ecgIndex.ToString().PadLeft(2, '0');
            DaliEcg ecg = ecgList?.Find(x => x.idx == ecgIndex);
            if (ecg != null && !string.IsNullOrEmpty(ecg.description))
            {
                name += " - " + ecg.description;
            }
            return name;
        }

        /// <summary>
        /// Index of the unit named by GetECGNameFromIndex; -1 for any other text.
        /// </summary>
        public static int GetIndexFromECGName(string name)
        {
            if (string.IsNullOrEmpty(name) || name[0] != 'U')
            {
                return -1;
            }
            string digits = new string(name.Skip(1).TakeWhile(char.IsDigit).ToArray());
            if (int.TryParse(digits, out int index))
            {
                return index;
            }
            return -1;
        }

        /// <summary>
        /// Name of a group in the signals table: "G" and its index, then its description.
        /// </summary>
        public static string GetGroupNameFromIndex(int groupIndex, List<DaliGroup> groupList)
        {
            string name = "G" + groupIndex.ToString().PadLeft(2, '0');
            DaliGroup group = groupList?.Find(x => x.index == groupIndex);
            if (group != null && !string.IsNullOrEmpty(group.description))
            {
                name += " - " + group.description;
            }
            return name;
        }

        /// <summary>
        /// Name of a binary input in the signals table: "BI" and its number from 1.
        /// </summary>
        public static string GetBINameFromIndex(int biIndex, List<DaliBinaryInput> binaryInputs)
        {
            return "BI" + (biIndex + 1).ToString();
        }

        /// <summary>
        /// Text of a read type in the trigger column; GetReadTypeFromString reads it back.
        /// </summary>
        public static string GetStringFromReadType(DaliReadType readType)
        {
            switch (readType)
            {
                case DaliReadType.TRIGGER: return "Trigger";
                case DaliReadType.TRIGGER_POLL: return "Trigger/Poll";
                default: return "-";
            }
        }

        public static DaliReadType GetReadTypeFromString(string text)
        {
            switch ((text ?? "").Trim())
            {
                case "Trigger": return DaliReadType.TRIGGER;
                case "Trigger/Poll": return DaliReadType.TRIGGER_POLL;
                default: return DaliReadType.NONE;
            }
        }

        /// <summary>
        /// Groups of a unit as saved in the project file: "0,3,15".
        /// </summary>
        public static string GetStringFromGroups(List<int> groups)
        {
            if (groups == null)
            {
                return "";
            }
            return string.Join(",", groups.Select(x => x.ToString()));
        }

        public static List<int> GetGroupsFromString(string text)
        {
            List<int> groups = new List<int>();
            if (string.IsNullOrEmpty(text))
            {
                return groups;
            }
            foreach (string item in text.Split(','))
            {
                if (int.TryParse(item.Trim(), out int group))
                {
                    groups.Add(group);
                }
            }
            return groups;
        }

        #endregion

        #region Units

        /// <summary>
        /// A new unit with the default settings, placed at the end of the port's list (idx is its
        /// position). It starts disabled, so it has no signals until it is checked. An empty
        /// description gives "ECG n".
        /// </summary>
        public static DaliEcg CreateDefaultECG(List<DaliEcg> ecgList, int shortAddress, string description)
        {
            int idx = ecgList == null ? 0 : ecgList.Count;
            return new DaliEcg
            {
                idx = idx,
                description = string.IsNullOrEmpty(description) ? "ECG " + idx.ToString() : description,
                enabled = false,
                type = DaliTypeEcg.FLUORESCENT,
                addr = shortAddress,
                portType = DaliPortType.A,
                physicalMin = 0.1,
                minLevel = 0.1,
                maxLevel = 100,
                powerDisabled = false,
                powerLevel = 100,
                failDisabled = false,
                failLevel = 100,
                fadeRate = DaliEcgFadeRate.RATE_7,
                fadeTime = DaliEcgFadeTime.EXTENDED,
                burnInTime = 0,
                autoBurnIn = false,
                prolongMinutes = 0,
                weeksDurationTest = 52,
                daysFunctionTest = 7,
                toutExecutionTest = 7,
                testAvailable = true,
                emLevelAvailable = false,
                emergencyLevel = 100,
                minEmergencyLevel = 0.1,
                maxEmergencyLevel = 100,
                dimmingCurve = DimmingCurve.LINEAR,
                fadeTimeRange = 0,
                minFastFadeTime = 0,
                groups = new List<int>(),
                scenes = new List<DaliScene>()
            };
        }

        /// <summary>
        /// A copy of a unit with its own group and scene lists, placed at the end of the port's
        /// list. The copy has no short address (two units can't share one) and starts disabled.
        /// </summary>
        public static DaliEcg CloneECG(DaliEcg original, List<DaliEcg> ecgList, string description)
        {
            DaliEcg clone = new DaliEcg(original);
            clone.idx = ecgList == null ? 0 : ecgList.Count;
            clone.addr = -1;
            clone.enabled = false;
            clone.description = description;
            clone.groups = original.groups == null ? new List<int>() : original.groups.ToList();
            clone.scenes = original.scenes == null ? new List<DaliScene>() : original.scenes.Select(x => x.CopyTo()).ToList();
            return clone;
        }

        /// <summary>
        /// Lowest short address from minAddress on that no scanned unit uses; 64 when none is
        /// free.
        /// </summary>
        public static int GetMinAddress(List<DaliScannedEcg> scannedEcgs, int minAddress)
        {
            int address = Math.Max(minAddress, 0);
            while (address <= MAX_SHORT_ADDRESS && scannedEcgs.Any(x => x.shortAddr == address))
            {
                address++;
            }
            return address;
        }

        /// <summary>
        /// A short address can be given to the scanned unit at rowIndex when it lies in 0..63
        /// and no other scanned unit has it.
        /// </summary>
        public static bool CheckIfValidAddress(List<DaliScannedEcg> scannedEcgs, int newAddress, int rowIndex)
        {
            if (newAddress < 0 || newAddress > MAX_SHORT_ADDRESS)
            {
                return false;
            }
            for (int i = 0; i < scannedEcgs.Count; i++)
            {
                if (i != rowIndex && scannedEcgs[i].shortAddr == newAddress)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The binary inputs of a new port: all disabled, switching the whole line to 100 %.
        /// </summary>
        public static List<DaliBinaryInput> GetDefaultBinaryInputs()
        {
            List<DaliBinaryInput> binaryInputs = new List<DaliBinaryInput>();
            for (int i = 0; i < BINARY_INPUTS_COUNT; i++)
            {
                binaryInputs.Add(new DaliBinaryInput
                {
                    index = i,
                    portIndex = 0,
                    workingMode = DaliBiMode.DISABLED,
                    targetMode = DaliBiTarget.BROADCAST,
                    level = 100,
                    scene = 0,
                    switchMode = DaliBiSwitchMode.LEVEL,
                    cyclicSending = false,
                    cyclicTime = 10,
                    time = 500,
                    dimmerMode = DaliBiDimmerMode.STEP_UP,
                    shortAddress = 0,
                    groupIndex = 0
                });
            }
            return binaryInputs;
        }

        /// <summary>
        /// Configuration block of a binary input in the binary configuration: mode at 0, switch
        /// mode at 1, level at 2..5 (float), scene at 6, cyclic flag at 7, cyclic time at 8..9,
        /// dimmer mode at 10, time at 11..12, target at 13, group at 14, short address at 15.
        /// ExternalDali.UpdateBIConfigFromXBL reads the same layout back.
        /// </summary>
        public static byte[] GetBinaryConfigXBLArray(DaliBinaryInput binaryInput)
        {
            byte[] config = new byte[16];
            config[0] = (byte)binaryInput.workingMode;
            config[1] = (byte)binaryInput.switchMode;
            Buffer.BlockCopy(BitConverter.GetBytes((float)binaryInput.level), 0, config, 2, 4);
            config[6] = (byte)binaryInput.scene;
            config[7] = (byte)(binaryInput.cyclicSending ? 1 : 0);
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)binaryInput.cyclicTime), 0, config, 8, 2);
            config[10] = (byte)binaryInput.dimmerMode;
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)binaryInput.time), 0, config, 11, 2);
            config[13] = (byte)binaryInput.targetMode;
            config[14] = (byte)binaryInput.groupIndex;
            config[15] = (byte)binaryInput.shortAddress;
            return config;
        }

        #endregion

        #region Signals

        /// <summary>
        /// Tag of a signal's node in the binary configuration: the signal index plus one, as tag 0
        /// means no node.
        /// </summary>
        public static int GetSignalNodeNumber(int signalIndex)
        {
            return signalIndex + 1;
        }

        /// <summary>
        /// Signals of the unit at ecgIndex of a port (its own signals and its error signal).
        /// </summary>
        public static List<DaliObject> GetSignalsInUnit(int portIndex, List<DaliObject> objects, int ecgIndex)
        {
            return objects.Where(x => x.portIndex == portIndex && x.ecgIndex == ecgIndex && x.groupIndex == -1
                && (x.type == DaliSignalType.ECG || x.type == DaliSignalType.ERROR || x.type == DaliSignalType.INDIVIDUAL)).ToList();
        }

        /// <summary>
        /// Signals of the binary input at biIndex of a port.
        /// </summary>
        public static List<DaliObject> GetSignalsBinInput(int portIndex, List<DaliObject> objects, int biIndex)
        {
            return objects.Where(x => x.portIndex == portIndex && x.biIndex == biIndex && x.type == DaliSignalType.BININPUTS).ToList();
        }

        /// <summary>
        /// ID of a signal's live value between the program and the gateway ("1DL:&lt;ID as 8 hex
        /// digits&gt;"): bits 24..31 channel, bits 16..23 signal type, bits 8..15 unit (unit,
        /// group or binary input index; 0 for broadcast and port signals), bits 0..7 signal index.
        /// </summary>
        public static int ConstructDaliExternalID(DaliObject daliObject, int channelID)
        {
            int unit;
            switch (daliObject.type)
            {
                case DaliSignalType.ECG:
                case DaliSignalType.ERROR:
                    unit = daliObject.ecgIndex;
                    break;
                case DaliSignalType.GROUP:
                    unit = daliObject.groupIndex;
                    break;
                case DaliSignalType.BININPUTS:
                    unit = daliObject.biIndex;
                    break;
                default:
                    unit = 0;
                    break;
            }
            if (unit < 0)
            {
                unit = 0;
            }
            return ((channelID & 0xFF) << 24) | (((int)daliObject.type & 0xFF) << 16) | ((unit & 0xFF) << 8) | (daliObject.signalIndex & 0xFF);
        }

        /// <summary>
        /// Value line to write a signal, without the "1DL:" prefix: "&lt;ID&gt;=&lt;value&gt;". Empty when
        /// the value is no number.
        /// </summary>
        public static string CreateSignalViewerLineNoPrefix(DaliObject daliObject, int channelID, string value)
        {
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
            {
                return "";
            }
            string id = ConstructDaliExternalID(daliObject, channelID).ToString("X").PadLeft(8, '0');
            return id + "=" + number.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a value line of the gateway ("1DL:&lt;ID&gt;=&lt;value&gt;[;]") into the config ID of its
        /// signal and the value. False when the line is no value line or no enabled signal has
        /// that ID.
        /// </summary>
        public static bool ParseCOV(string line, ref int id, ref double value, List<DaliObject> enabledObjects, List<DaliPort> ports)
        {
            if (string.IsNullOrEmpty(line) || enabledObjects == null || ports == null)
            {
                return false;
            }
            string[] parts = line.Split('=');
            if (parts.Length != 2)
            {
                return false;
            }
            string idText = parts[0].Substring(parts[0].LastIndexOf(':') + 1);
            if (!int.TryParse(idText, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int externalID))
            {
                return false;
            }
            string valueText = parts[1].Split(';')[0].Trim();
            if (!double.TryParse(valueText, NumberStyles.Float, CultureInfo.InvariantCulture, out double parsedValue))
            {
                return false;
            }
            foreach (DaliObject daliObject in enabledObjects)
            {
                if (daliObject.portIndex < 0 || daliObject.portIndex >= ports.Count)
                {
                    continue;
                }
                if (ConstructDaliExternalID(daliObject, ports[daliObject.portIndex].channelID) == externalID)
                {
                    id = daliObject.configID;
                    value = parsedValue;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Allowed values of a signal, shown as the diagnostic tooltip, from its signal index:
        /// unit values 0..11, emergency values 12..29, LED values 30..39, commands from 128.
        /// </summary>
        public static string GetSignalAllowedValues(int signalIndex, DaliSignalType type)
        {
            int specIndex;
            if (type == DaliSignalType.BININPUTS)
            {
                return "";
            }
            if (signalIndex >= 0 && signalIndex <= 11)
            {
                specIndex = signalIndex;
            }
            else if (signalIndex >= 12 && signalIndex <= 29)
            {
                specIndex = signalIndex + 15;
            }
            else if (signalIndex >= 30 && signalIndex <= 39)
            {
                specIndex = signalIndex + 29;
            }
            else if (signalIndex >= 128 && signalIndex <= 141)
            {
                specIndex = signalIndex - 116;
            }
            else if (signalIndex >= 142 && signalIndex <= 155)
            {
                specIndex = signalIndex - 97;
            }
            else if (signalIndex >= 156 && signalIndex <= 159)
            {
                specIndex = signalIndex - 87;
            }
            else if (signalIndex == 160 || signalIndex == 161)
            {
                specIndex = signalIndex - 55;
            }
            else
            {
                return "";
            }

            switch (specIndex)
            {
                case STATUS_INDEX: return "[0-OK, 1-Error]";
                case UPDATE_CONTROLGEAR_STATUS_INDEX: return "[0-Update Finished, 1-Trigger Update]";
                case 2: return "[b7-PwrCycle, b6-MissShAdd, b5-ResetSt, b4-FadeRun, b3-BallLimErr, b2-LampPwrOn, b1-LampFail, b0-BallFail]";
                case 4: return "[0-Fluorescent, 1-Emergency, 2 Discharge, 3-Halogen, 4-Incandescent, 5-Digital signal, 6-LED, 7-Switching, 8-Colour Control]";
                case FADE_TIME_INDEX:
                case SET_FADE_TIME_INDEX:
                case GOTO_SCENE_INDEX:
                case STORE_CURRLEVEL_ASSCENE_INDEX:
                case CLEAR_REMOVE_SCENE_INDEX:
                case ADD_ECG_TO_GROUP_INDEX:
                case REM_ECG_FROM_GROUP_INDEX:
                    return "[0 to 15]";
                case FADE_RATE_INDEX:
                case SET_FADE_RATE_INDEX:
                    return "[1 to 15]";
                case ARC_POWER_ONOFF_INDEX: return "[0-Off; 1-100 %]";
                case STEP_UP_DOWN_INDEX: return "[0-Step Down, 1-Step Up]";
                case RECALL_MIN_LEVEL_INDEX: return "[1-Recall Min Level]";
                case RECALL_MAX_LEVEL_INDEX: return "[1-Recall Max Level]";
                case BURN_IN_PERIOD_INDEX: return "[1 to 254 hours]";
                case EMG_FAILURE_STATUS_INDEX: return "[b7-FunctFail, b6-DurFail, b5-DurTestDelay, b4-FunctTestDelay, b3-EmLampFail, b2-BattFail, b1-BattDurFail, b0-CircFail]";
                case EMG_MODE_INDEX: return "[b7-HardSwOn, b6-HardInhibit, b5-DurTestProg, b4-FunctTestProg, b3-ExtdEmMode, b2-EmMode, b1-NormMode, b0-RestMode]";
                case EMG_STATUS_INDEX: return "[b7-PhysicSel, b6-Ident, b5-DurTestPend, b4-FunctTestPend, b3-BattFull, b2-DurTestDone, b1-FunctTestDone, b0-InhibitMode]";
                case EMG_NEXT_FUNCTEST_TIMING_INDEX:
                case EMG_NEXT_DURTEST_TIMING_INDEX:
                    return "[0 to 16384 hours]";
                case EMG_FUNCTEST_PERIOD_INDEX:
                case 56:
                    return "[0-Disabled, 1 to 255 days]";
                case EMG_DURTEST_PERIOD_INDEX:
                case 57:
                    return "[0-Disabled, 1 to 97 weeks]";
                case EMG_EXECUTION_TIMEOUT_INDEX:
                case 54:
                    return "[0 to 255 days]";
                case EMG_PROLONG_TIME_INDEX:
                case 55:
                    return "[0 to 127,5 minutes]";
                case EMG_DURTEST_RESULT_INDEX:
                case EMG_RATED_DURATION_INDEX:
                    return "[0 to 510 minutes]";
                case LAMP_TOTAL_OPERATION_TIME_INDEX: return "[0 to 1016 hours]";
                case EMG_FEATURES_INDEX: return "[b7-RelightRestSup, b6-PhysicSelSup, b5-HardInSup, b4-AdjsEmLvl, b3-AutoTestCap, b2-SwitchMainCG, b1-MainCG, b0-IntegralEmCG]";
                case LAMP_EMERGENCY_TIME_INDEX: return "[0 to 254 hours]";
                case 45: return "[1-Extinguish Lamp]";
                case 46: return "[1-Start Inhibit mode]";
                case 47: return "[1-Cancel Inhibit Mode]";
                case 48: return "[1-Start Function Test]";
                case 49: return "[1-Start Duration Test]";
                case 50: return "[1-Stop Function/Duration Test]";
                case 51: return "[1-Reset Function Flag]";
                case 52: return "[1-Reset Duration Flag]";
                case 53: return "[1-Lamp Emergency Time Reset]";
                case 59: return "[b7-RefMeasurFail, b6-ThermLightLvl, b5-ThermShut, b4-CurrProtAct, b3-LoadInc, b2-LoadDec, b1-OpenC, b0-ShortC]";
                case 60: return "[b3-dcSuppPoss, b2-acSuppPoss, b1-LEDModInt, b0-LEDPowerSInt]";
                case 61:
                case 71:
                    return "[0-Standard Logarithmic Dim Curve, 1-Linear Dim Curve]";
                case 62: return "[b3-HighCurrPulMod, b2-OutCurrContr, b1-AMModePoss, b0-PWMModePoss]";
                case 63: return "[b7-PhysicSelSupp, b6-LightLvlRedReq, b5-ThermShutReq, b4-CurrProtActReq, b3-LoadIncReq, b2-LoadDecReq, b1-OpenCQ, b0-ShortCQ]";
                case 64: return "[0-No, 1-Yes]";
                case 65: return "[0-Disabled, 1-Enabled]";
                case 66: return "[b4-NonLogDimCurveAct, b3-HighCurrPulModeAct, b2-OutCurrContr, b1-AMModeAct, b0-PWMModeAct]";
                case 67:
                case 68:
                case 72:
                    return "[0 to 27]";
                case 69: return "[1-Trigger DALI Power Referencing]";
                case 70: return "[0-Disable, 1-Enable]";
                default:
                    // Levels: actual, physical minimum, min, max, power-on, system failure, arc
                    // power and their set commands, battery charge and the emergency levels.
                    return "[0 to 100 %]";
            }
        }

        #endregion

        #region Bus commands and replies

        private static string GetShortAddressParam(int shortAddress)
        {
            return "SA[" + shortAddress.ToString("X2") + "]";
        }

        /// <summary>
        /// Arguments of GETCFG that ask a unit's type: "SA[03];T".
        /// </summary>
        public static string GetAskTypeString(DaliScannedEcg ecg)
        {
            return GetAskTypeString(ecg.shortAddr);
        }

        public static string GetAskTypeString(int shortAddress)
        {
            return GetShortAddressParam(shortAddress) + ";T";
        }

        /// <summary>
        /// Arguments of GETCFG that ask a unit's ballast and lamp state: "SA[01];LB;LS".
        /// </summary>
        public static string GetAskStatusString(DaliEcg ecg)
        {
            return GetShortAddressParam(ecg.addr) + ";LB;LS";
        }

        /// <summary>
        /// Arguments of GETCFG that ask a unit's parameters, groups and scenes: "SA[00];P;G;S".
        /// </summary>
        public static string GetAskParamsString(DaliEcg ecg)
        {
            return GetShortAddressParam(ecg.addr) + ";P;G;S";
        }

        /// <summary>
        /// Arguments of SETCFG with a unit's whole configuration, in the layout of the GETCFG
        /// reply: "SA[00];P:MIN=0.1,MAX=100,PON=100,SF=NC,FT=0,FR=7;G:00,03;S:0=64,1=FF,...".
        /// Levels are percent; PON/SF are NC when disabled; fade time and rate are their DALI
        /// numbers; groups are hex; each of the 16 scenes has its level in hex percent, FF when
        /// the unit is not in it.
        /// </summary>
        public static string GetAllParamsString(DaliEcg ecg)
        {
            StringBuilder text = new StringBuilder();
            text.Append(GetShortAddressParam(ecg.addr));
            text.Append(";P:MIN=").Append(ecg.minLevel.ToString(CultureInfo.InvariantCulture));
            text.Append(",MAX=").Append(ecg.maxLevel.ToString(CultureInfo.InvariantCulture));
            text.Append(",PON=").Append(ecg.powerDisabled ? "NC" : ecg.powerLevel.ToString(CultureInfo.InvariantCulture));
            text.Append(",SF=").Append(ecg.failDisabled ? "NC" : ecg.failLevel.ToString(CultureInfo.InvariantCulture));
            text.Append(",FT=").Append(((int)ecg.fadeTime).ToString());
            text.Append(",FR=").Append(((int)ecg.fadeRate + 1).ToString());
            text.Append(";G:");
            if (ecg.groups != null)
            {
                text.Append(string.Join(",", ecg.groups.Select(x => x.ToString("X2"))));
            }
            text.Append(";S:");
            List<string> scenes = new List<string>();
            for (int i = 0; i < 16; i++)
            {
                DaliScene scene = ecg.scenes?.Find(x => x.sceneIndex == i);
                scenes.Add(i.ToString() + "=" + (scene == null ? SCENE_NOT_SET : scene.percent).ToString("X2"));
            }
            text.Append(string.Join(",", scenes));
            return text.ToString();
        }

        /// <summary>
        /// Applies the "P:" field of a GETCFG reply (see GetAllParamsString); PHM is the physical
        /// minimum. Unknown keys and values that don't parse are left as they are.
        /// </summary>
        public static DaliEcg UpdateECGConfigWithParam(DaliEcg ecg, string field)
        {
            string content = field.Trim();
            content = content.Substring(content.IndexOf(':') + 1);
            foreach (string pair in content.Split(','))
            {
                string[] keyValue = pair.Split('=');
                if (keyValue.Length != 2)
                {
                    continue;
                }
                string key = keyValue[0].Trim();
                string valueText = keyValue[1].Trim();
                bool notChanged = valueText == "NC" || valueText == "<NC>";
                bool isNumber = double.TryParse(valueText, NumberStyles.Float, CultureInfo.InvariantCulture, out double value);
                switch (key)
                {
                    case "MIN":
                        if (isNumber) ecg.minLevel = value;
                        break;
                    case "MAX":
                        if (isNumber) ecg.maxLevel = value;
                        break;
                    case "PHM":
                        if (isNumber) ecg.physicalMin = value;
                        break;
                    case "PON":
                        if (notChanged) ecg.powerDisabled = true;
                        else if (isNumber) { ecg.powerDisabled = false; ecg.powerLevel = value; }
                        break;
                    case "SF":
                        if (notChanged) ecg.failDisabled = true;
                        else if (isNumber) { ecg.failDisabled = false; ecg.failLevel = value; }
                        break;
                    case "FT":
                        if (isNumber && value >= 0 && value <= 15) ecg.fadeTime = (DaliEcgFadeTime)(int)value;
                        break;
                    case "FR":
                        if (isNumber && value >= 1 && value <= 15) ecg.fadeRate = (DaliEcgFadeRate)((int)value - 1);
                        break;
                }
            }
            return ecg;
        }

        /// <summary>
        /// Applies the "G:" field of a GETCFG reply: the unit's groups in hex ("G:01,02").
        /// </summary>
        public static DaliEcg UpdateECGConfigWithGroup(DaliEcg ecg, string field)
        {
            string content = field.Trim();
            content = content.Substring(content.IndexOf(':') + 1);
            List<int> groups = new List<int>();
            foreach (string item in content.Split(','))
            {
                if (int.TryParse(item.Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int group) && group >= 0 && group <= 15)
                {
                    groups.Add(group);
                }
            }
            ecg.groups = groups;
            return ecg;
        }

        /// <summary>
        /// Applies the "S:" field of a GETCFG reply: "S:0=10,1=&lt;NC&gt;,2=0C,3=FF"; each scene's
        /// level in hex percent. FF or NC: the unit is not in that scene.
        /// </summary>
        public static DaliEcg UpdateECGConfigWithScene(DaliEcg ecg, string field)
        {
            string content = field.Trim();
            content = content.Substring(content.IndexOf(':') + 1);
            List<DaliScene> scenes = new List<DaliScene>();
            foreach (string item in content.Split(','))
            {
                string[] keyValue = item.Split('=');
                if (keyValue.Length != 2
                    || !int.TryParse(keyValue[0].Trim(), out int sceneIndex)
                    || !int.TryParse(keyValue[1].Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int percent)
                    || percent == SCENE_NOT_SET || percent > 100 || sceneIndex < 0 || sceneIndex > 15)
                {
                    continue;
                }
                scenes.Add(new DaliScene { sceneIndex = sceneIndex, percent = percent, port = ecg.portType });
            }
            ecg.scenes = scenes;
            return ecg;
        }

        /// <summary>
        /// State from the field after the address of a status reply, " LB[FF],LS![FE]": a "!"
        /// after LB marks a ballast failure, after LS a lamp failure. Without LB and LS the state
        /// is not available.
        /// </summary>
        public static DaliStatusCode ParseStatusString(string field)
        {
            string text = (field ?? "").Trim();
            bool hasBallast = text.Contains("LB");
            bool hasLamp = text.Contains("LS");
            if (!hasBallast && !hasLamp)
            {
                return DaliStatusCode.NOT_AVAILABLE;
            }
            bool ballastFail = text.Contains("LB!");
            bool lampFail = text.Contains("LS!");
            if (ballastFail && lampFail)
            {
                return DaliStatusCode.ALL_FAIL;
            }
            if (ballastFail)
            {
                return DaliStatusCode.BALLAST_FAIL;
            }
            if (lampFail)
            {
                return DaliStatusCode.LAMP_FAIL;
            }
            return DaliStatusCode.OK;
        }

        /// <summary>
        /// Unit type from the field after the address of a type reply, "T[06]" (hex DALI device
        /// type). UNKNOWN when it doesn't parse.
        /// </summary>
        public static DaliTypeEcg ParseTypeString(string field)
        {
            string text = (field ?? "").Trim();
            int open = text.IndexOf('[');
            int close = text.IndexOf(']');
            if (!text.StartsWith("T") || open < 0 || close <= open)
            {
                return DaliTypeEcg.UNKNOWN;
            }
            if (!int.TryParse(text.Substring(open + 1, close - open - 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int deviceType))
            {
                return DaliTypeEcg.UNKNOWN;
            }
            return GetRealTypeFromIndex(deviceType);
        }

        #endregion

        #region Project file

        /// <summary>
        /// Scenes of a unit as a "Scenes" element with one "Scene" per scene; null when the unit
        /// has none.
        /// </summary>
        public static XmlNode GetScenesXMLNode(List<DaliScene> scenes, XmlDocument xDoc)
        {
            if (scenes == null || scenes.Count == 0)
            {
                return null;
            }
            XmlElement scenesNode = xDoc.CreateElement("Scenes");
            foreach (DaliScene scene in scenes)
            {
                XmlElement sceneNode = xDoc.CreateElement("Scene");
                sceneNode.SetAttribute("Index", scene.sceneIndex.ToString());
                sceneNode.SetAttribute("Percent", scene.percent.ToString());
                sceneNode.SetAttribute("Port", ((int)scene.port).ToString());
                scenesNode.AppendChild(sceneNode);
            }
            return scenesNode;
        }

        /// <summary>
        /// Scenes of a unit element (GetScenesXMLNode); an empty list when it has none.
        /// </summary>
        public static List<DaliScene> ParseScenesFromXML(XmlNode ecgNode)
        {
            List<DaliScene> scenes = new List<DaliScene>();
            XmlNode scenesNode = ecgNode.SelectSingleNode("Scenes");
            if (scenesNode == null)
            {
                return scenes;
            }
            foreach (XmlNode sceneNode in scenesNode.SelectNodes("Scene"))
            {
                scenes.Add(new DaliScene
                {
                    sceneIndex = Convert.ToInt32(sceneNode.Attributes["Index"].Value),
                    percent = Convert.ToInt32(sceneNode.Attributes["Percent"].Value),
                    port = (DaliPortType)Convert.ToInt32(ReadAttribute(sceneNode, "Port", "0"))
                });
            }
            return scenes;
        }

        private static string ReadAttribute(XmlNode node, string name, string defaultValue)
        {
            if (node == null || node.Attributes == null || node.Attributes[name] == null)
            {
                return defaultValue;
            }
            return node.Attributes[name].Value;
        }

        /// <summary>
        /// Fluorescent section of a unit (burn-in). A missing node or attribute keeps the unit's
        /// value.
        /// </summary>
        public static DaliEcg XMLReadConfigFluorescent(DaliEcg ecg, XmlNode node)
        {
            ecg.burnInTime = Convert.ToInt32(ReadAttribute(node, "BurnInTime", ecg.burnInTime.ToString()));
            ecg.autoBurnIn = Convert.ToBoolean(ReadAttribute(node, "AutoBurnIn", ecg.autoBurnIn.ToString()));
            return ecg;
        }

        public static XmlElement XMLWriteConfigFluorescent(DaliEcg ecg, XmlDocument xDoc)
        {
            XmlElement node = xDoc.CreateElement("Fluorescent");
            node.SetAttribute("BurnInTime", ecg.burnInTime.ToString());
            node.SetAttribute("AutoBurnIn", ecg.autoBurnIn.ToString());
            return node;
        }

        public static bool ConfigFluorescentDefault(DaliEcg defaultEcg, DaliEcg ecg)
        {
            return defaultEcg.burnInTime == ecg.burnInTime && defaultEcg.autoBurnIn == ecg.autoBurnIn;
        }

        /// <summary>
        /// Emergency light section of a unit (tests, prolong time, emergency levels). A missing
        /// node or attribute keeps the unit's value.
        /// </summary>
        public static DaliEcg XMLReadConfigEmergency(DaliEcg ecg, XmlNode node)
        {
            ecg.prolongMinutes = Convert.ToInt32(ReadAttribute(node, "ProlongMinutes", ecg.prolongMinutes.ToString()));
            ecg.weeksDurationTest = Convert.ToInt32(ReadAttribute(node, "WeeksDurationTest", ecg.weeksDurationTest.ToString()));
            ecg.daysFunctionTest = Convert.ToInt32(ReadAttribute(node, "DaysFunctionTest", ecg.daysFunctionTest.ToString()));
            ecg.toutExecutionTest = Convert.ToInt32(ReadAttribute(node, "ToutExecutionTest", ecg.toutExecutionTest.ToString()));
            ecg.testAvailable = Convert.ToBoolean(ReadAttribute(node, "TestAvailable", ecg.testAvailable.ToString()));
            ecg.emLevelAvailable = Convert.ToBoolean(ReadAttribute(node, "EmLevelAvailable", ecg.emLevelAvailable.ToString()));
            ecg.emergencyLevel = Convert.ToDouble(ReadAttribute(node, "EmergencyLevel", ecg.emergencyLevel.ToString()));
            ecg.minEmergencyLevel = Convert.ToDouble(ReadAttribute(node, "MinEmergencyLevel", ecg.minEmergencyLevel.ToString()));
            ecg.maxEmergencyLevel = Convert.ToDouble(ReadAttribute(node, "MaxEmergencyLevel", ecg.maxEmergencyLevel.ToString()));
            return ecg;
        }

        public static XmlElement XMLWriteConfigEmergency(DaliEcg ecg, XmlDocument xDoc)
        {
            XmlElement node = xDoc.CreateElement("EmergencyLight");
            node.SetAttribute("ProlongMinutes", ecg.prolongMinutes.ToString());
            node.SetAttribute("WeeksDurationTest", ecg.weeksDurationTest.ToString());
            node.SetAttribute("DaysFunctionTest", ecg.daysFunctionTest.ToString());
            node.SetAttribute("ToutExecutionTest", ecg.toutExecutionTest.ToString());
            node.SetAttribute("TestAvailable", ecg.testAvailable.ToString());
            node.SetAttribute("EmLevelAvailable", ecg.emLevelAvailable.ToString());
            node.SetAttribute("EmergencyLevel", ecg.emergencyLevel.ToString());
            node.SetAttribute("MinEmergencyLevel", ecg.minEmergencyLevel.ToString());
            node.SetAttribute("MaxEmergencyLevel", ecg.maxEmergencyLevel.ToString());
            return node;
        }

        public static bool ConfigEmergencyDefault(DaliEcg defaultEcg, DaliEcg ecg)
        {
            return defaultEcg.prolongMinutes == ecg.prolongMinutes
                && defaultEcg.weeksDurationTest == ecg.weeksDurationTest
                && defaultEcg.daysFunctionTest == ecg.daysFunctionTest
                && defaultEcg.toutExecutionTest == ecg.toutExecutionTest
                && defaultEcg.testAvailable == ecg.testAvailable
                && defaultEcg.emLevelAvailable == ecg.emLevelAvailable
                && defaultEcg.emergencyLevel == ecg.emergencyLevel
                && defaultEcg.minEmergencyLevel == ecg.minEmergencyLevel
                && defaultEcg.maxEmergencyLevel == ecg.maxEmergencyLevel;
        }

        /// <summary>
        /// LED section of a unit (dimming curve, fast fade). A missing node or attribute keeps the
        /// unit's value.
        /// </summary>
        public static DaliEcg XMLReadConfigLED(DaliEcg ecg, XmlNode node)
        {
            ecg.dimmingCurve = (DimmingCurve)Convert.ToInt32(ReadAttribute(node, "DimmingCurve", ((int)ecg.dimmingCurve).ToString()));
            ecg.fadeTimeRange = Convert.ToInt32(ReadAttribute(node, "FadeTimeRange", ecg.fadeTimeRange.ToString()));
            ecg.minFastFadeTime = Convert.ToInt32(ReadAttribute(node, "MinFastFadeTime", ecg.minFastFadeTime.ToString()));
            return ecg;
        }

        public static XmlElement XMLWriteConfigLED(DaliEcg ecg, XmlDocument xDoc)
        {
            XmlElement node = xDoc.CreateElement("LED");
            node.SetAttribute("DimmingCurve", ((int)ecg.dimmingCurve).ToString());
            node.SetAttribute("FadeTimeRange", ecg.fadeTimeRange.ToString());
            node.SetAttribute("MinFastFadeTime", ecg.minFastFadeTime.ToString());
            return node;
        }

        public static bool ConfigLEDDefault(DaliEcg defaultEcg, DaliEcg ecg)
        {
            return defaultEcg.dimmingCurve == ecg.dimmingCurve
                && defaultEcg.fadeTimeRange == ecg.fadeTimeRange
                && defaultEcg.minFastFadeTime == ecg.minFastFadeTime;
        }

        #endregion
    }
}
