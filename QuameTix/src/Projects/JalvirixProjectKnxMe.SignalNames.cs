/*
 * Provides the KnxMe project's signal display names, the check and rebuild that run when a project
 * comes from an older application version, the conversion and remapping tables, and the grid
 * helpers for table borders, cell validation and row visibility. NeedRecreateSignals decides
 * whether a rebuild is due. RecreateSignals then refills the conversion tables, snapshots the KNX
 * and ME object lists, rebuilds them with InitializeControllersConfig, and hands both snapshots to
 * RestoreUserConfig. That restore step and IncludeTableBorder assume mInternal._knxObjects and
 * mExternal._meObjects line up by index. ValidateCell treats the grid as the internal columns
 * followed by the external columns.
 */
using QuameTix.Enums;
using QuameTix.Properties;
using QuameTix.Protocols;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.Internal.HVAC;
using QuameTix.Protocols.ME;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix.Projects
{
    /// <summary>Project KnxMe specific class</summary>
    public partial class JalvirixProjectKnxMe : JalvirixProject
    {
        /// <summary>
        /// Gets the name of a signal using its signal specification index
        /// </summary>
        /// <param name="signalSpecIndex">Signal specification index</param>
        /// <param name="isGeneral">Check if its a general signal</param>
        /// <returns>Signal name</returns>
        private string GetSignalName(int signalSpecIndex, bool isGeneral = false)
        {
            // General signals use a separate, shorter table (indexes 0 to 14) whose names describe
            // actions on all groups at once, so the same index means a different signal depending
            // on isGeneral.
            if (isGeneral) {
                switch (signalSpecIndex) {
                    case 0: return "Centralized controller communication error ";
                    case 1: return "Reset errors for all the groups";
                    case 2: return "On/Off (all the groups)";
                    case 3: return "Operation Mode (all the IC groups)";
                    case 4: return "Operation Mode (all the IC groups)";
                    case 5: return "Operation Mode (all the IC groups)";
                    case 6: return "Operation Mode (all the LOSSNAY groups)";
                    case 7: return "Operation Mode (all the ATW & HWHP groups)";
                    case 8: return "Fan Speed (all the IC groups)";
                    case 9: return "Fan Speed (all the LOSSNAY groups)";
                    case 10: return "Fan Speed AUTO (all the IC groups)";
                    case 11: return "Vane position (all the groups)";
                    case 12: return "Vane position AUTO (all the groups)";
                    case 13: return "Vane position Swing (all the groups)";
                    case 14: return "Individual Temperature Setpoint (ºC) (all the groups)";
                    // Any general index outside 0 to 14, including a negative one, gives an empty
                    // string rather than an exception.
                    default: return "";
                }
            }
            // Per-group table for indexes 0 to 133. Every name here begins with Control_ or
            // Status_, and several indexes share the same text, so a name cannot be turned back
            // into a unique index. Any other index falls to the default and returns an empty
            // string.
            switch (signalSpecIndex) {
                case 0: return "Control_On/Off";
                case 1: return "Status_On/Off";
                case 2: return "Control_Operation mode IC";
                case 3: return "Status_Operation mode IC";
                case 4: return "Control_Operation mode IC";
                case 5: return "Status_Operation mode IC";
                case 6: return "Control_Operation mode IC";
                case 7: return "Status_Operation mode IC";
                case 8: return "Control_Mode Cool/Heat IC";
                case 9: return "Status_Mode Cool/Heat IC";
                case 10: return "Control_Heat mode&ON IC";
                case 11: return "Control_Cool mode&ON IC";
                case 12: return "Control_Auto mode IC";
                case 13: return "Status_Auto mode IC";
                case 14: return "Control_Heat mode IC";
                case 15: return "Status_Heat mode IC";
                case 16: return "Control_Cool mode IC";
                case 17: return "Status_Cool mode IC";
                case 18: return "Control_Fan mode IC";
                case 19: return "Status_Fan mode IC";
                case 20: return "Control_Dry mode IC";
                case 21: return "Status_Dry mode IC";
                case 22: return "Status_Auto heat mode IC";
                case 23: return "Status_Auto cool mode IC";
                case 24: return "Control_Setback mode IC";
                case 25: return "Status_Setback mode IC";
                case 26: return "Status_Setbackheat mode IC";
                case 27: return "Status_Setbackcool mode IC";
                case 28: return "Control_Operation mode LOSSNAY";
                case 29: return "Status_Operation mode LOSSNAY";
                case 30: return "Control_LC_auto mode LOSSNAY";
                case 31: return "Status_LC_auto mode LOSSNAY";
                case 32: return "Control_Heat recovery mode LOSSNAY";
                case 33: return "Status_Heat recovery mode LOSSNAY";
                case 34: return "Control_Bypass mode LOSSNAY";
                case 35: return "Status_Bypass mode LOSSNAY";
                case 36: return "Control_Operation mode ATW & HWHP";
                case 37: return "Status_Operation mode ATW & HWHP";
                case 38: return "Control_Hot water mode ATW & HWHP";
                case 39: return "Status_Hot water mode ATW & HWHP";
                case 40: return "Control_Heating mode ATW & HWHP";
                case 41: return "Status_Heating mode ATW & HWHP";
                case 42: return "Control_Cooling mode ATW & HWHP";
                case 43: return "Status_Cooling mode ATW & HWHP";
                case 44: return "Control_Heating_Eco mode ATW & HWHP";
                case 45: return "Status_Heating_Eco mode ATW & HWHP";
                case 46: return "Control_Anti_Freeze mode ATW & HWHP";
                case 47: return "Status_Anti_Freeze mode ATW & HWHP";
                case 48: return "Control_Fan Speed enumerated (4stages)";
                case 49: return "Status_Fan Speed enumerated (4stages)";
                case 50: return "Control_Fan Speed enumerated (3stages)";
                case 51: return "Status_Fan Speed enumerated (3stages)";
                case 52: return "Control_Fan Speed enumerated (2stages)";
                case 53: return "Status_Fan Speed enumerated (2stages)";
                case 54: return "Control_Fan Speed scaling (4stages)";
                case 55: return "Status_Fan Speed scaling (4stages)";
                case 56: return "Control_Fan Speed scaling (3stages)";
                case 57: return "Status_Fan Speed scaling (3stages)";
                case 58: return "Control_Fan Speed scaling (2stages)";
                case 59: return "Status_Fan Speed scaling (2stages)";
                case 60: return "Control_Fan speed 1";
                case 61: return "Status_Fan speed 1";
                case 62: return "Control_Fan speed 2";
                case 63: return "Status_Fan speed 2";
                case 64: return "Control_Fan speed 3";
                case 65: return "Status_Fan speed 3";
                case 66: return "Control_Fan speed 4";
                case 67: return "Status_Fan speed 4";
                case 68: return "Control_Fan speed Man/Auto";
                case 69: return "Status_Fan speed Man/Auto";
                case 70: return "Control_Vane position enumerated";
                case 71: return "Status_Vane position enumerated";
                case 72: return "Control_Vane position scaling";
                case 73: return "Status_Vane position scaling";
                case 74: return "Control_Vane position auto";
                case 75: return "Status_Vane position auto";
                case 76: return "Control_Vane position horizontal";
                case 77: return "Status_Vane position horizontal";
                case 78: return "Control_Vane position-2";
                case 79: return "Status_Vane position-2";
                case 80: return "Control_Vane position-3";
                case 81: return "Status_Vane position-3";
                case 82: return "Control_Vane position-4";
                case 83: return "Status_Vane position-4";
                case 84: return "Control_Vane position vertical";
                case 85: return "Status_Vane position vertical";
                case 86: return "Control_Vane position swing";
                case 87: return "Status_Vane position swing";
                case 88: return "Control_Temperature Setpoint (ºC)";
                case 89: return "Status_Temperature Setpoint (ºC)";
                case 90: return "Control_Temperature Setpoint (ºC)";
                case 91: return "Status_Temperature Setpoint (ºC)";
                case 92: return "Status_AC Ambient Temperature (ºC)";
                case 93: return "Control_KNX ambient Temperature (ºC)";
                case 94: return "Control_Operational Status for Lossnay or OA";
                case 95: return "Status_Operational Status for Lossnay or OA";
                case 96: return "Control_On/Off control disablement";
                case 97: return "Status_On/Off control disablement";
                case 98: return "Control_operating mode control disablement";
                case 99: return "Status_operating mode control disablement";
                case 100: return "Control_set point control disablement";
                case 101: return "Status_set point control disablement";
                case 102: return "Control_filter reset control disablement";
                case 103: return "Status_filter reset control disablement";
                case 104: return "Status_Group operation time (hours)";
                case 105: return "Status_group error";
                case 106: return "Status_group error code";
                case 107: return "Control_group error reset";
                case 108: return "Status_group model";
                case 109: return "Control_Setback";
                case 110: return "Status_Setback";
                case 111: return "Control_Cool/dry/auto(upper) dual temperature setpoint (ºC)";
                case 112: return "Status_Cool/dry/auto(upper) dual temperature setpoint (ºC)";
                case 113: return "Control_Heating ATW temperature setpoint (ºC)";
                case 114: return "Status_Heating ATW temperature setpoint (ºC)";
                case 115: return "Control_Heat/auto(lower) dual temperature setpoint (ºC)";
                case 116: return "Status_Heat/auto(lower) dual temperature setpoint (ºC)";
                case 117: return "Control_Heating ECO ATW temperature setpoint (ºC)";
                case 118: return "Status_Heating ECO ATW temperature setpoint (ºC)";
                case 119: return "Control_Auto single temperature setpoint (ºC)";
                case 120: return "Status_Auto single temperature setpoint (ºC)";
                case 121: return "Control_Hot water ATW temperature setpoint (ºC)";
                case 122: return "Status_Hot water ATW temperature setpoint (ºC)";
                case 123: return "Control_Setback upper temperature setpoint (ºC)";
                case 124: return "Status_Setback upper temperature setpoint (ºC)";
                case 125: return "Control_Anti-Freeze ATW temperature setpoint (ºC)";
                case 126: return "Status_Anti-Freeze ATW temperature setpoint (ºC)";
                case 127: return "Control_Setback lower temperature setpoint (ºC)";
                case 128: return "Status_Setback lower temperature setpoint (ºC)";
                case 129: return "Control_Cooling ATW temperature setpoint  (ºC)";
                case 130: return "Status_Cooling ATW temperature setpoint  (ºC)";
                case 131: return "Status_Outdoor temperature";
                case 132: return "Status_Filter";
                case 133: return "Control_Dirty filter indication reset";
                default: return "";
            }
        }

        /// <summary>
        /// Compares the current application version against the project previously loaded
        /// If versions don't match, creation of the objets and conversions is needed
        /// </summary>
        /// <param name="projVersion">Project version</param>
        /// <returns>True if recreation is needed, false otherwise</returns>
        public override bool NeedRecreateSignals(Version projVersion)
        {
            if (projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion)) { return true; }
            return false;
        }

        /// <summary>
        /// Creates signals using the current versions of KNX objets and conversions, then retrieves
        /// user-customized addresses
        /// </summary>
        /// <param name="projVersion">Project version</param>
        public override void RecreateSignals(Version projVersion)
        {
            //Set conversions
            InitializeConversions();

            //Store current user KNX group addresses
            List<KnxComObject> userKNXObjects = mInternal._knxObjects.ToList();
            // ToList copies both lists, not the objects in them, so the snapshots keep the
            // membership and order from before InitializeControllersConfig runs. RestoreUserConfig
            // pairs these two snapshots by position.
            List<MeObject> userMEObjects = mExternal._meObjects.ToList();

            //Initialize objects using new files
            InitializeControllersConfig();

            //Apply the group addresses stored before the bbdd upgrade
            RestoreUserConfig(userKNXObjects, userMEObjects);
           
        }

        /// <summary>
        /// Moves user-edited KNX settings onto the freshly built objects. Each old entry is located
        /// in the new ME list by four identifying fields, and the KNX object at the same index is
        /// updated. The method relies on the old KNX and ME lists matching each other position by
        /// position, and on the new lists doing the same.
        /// </summary>
        private void RestoreUserConfig(List<KnxComObject> _userKNXObjects, List<MeObject> _userMEObjects)
        {

            // The loop counts over the KNX snapshot but reads the ME snapshot at the same j, so
            // entry j of each list must describe the same signal.
            for (int j = 0; j < _userKNXObjects.Count; j++) {
                // A signal counts as the same one only if groupID, signalIndex, signalSpecIndex
                // and g50ID all match. FindIndex returns the first such match. For example, an old
                // entry with groupID 3, signalIndex 7, signalSpecIndex 12 and g50ID 1 that now
                // sits at position 40 in the new ME list updates _knxObjects[40].
                var index = mExternal._meObjects.FindIndex(x => (x.groupID == _userMEObjects[j].groupID) && (x.signalIndex == _userMEObjects[j].signalIndex) && (x.signalSpecIndex == _userMEObjects[j].signalSpecIndex) && (x.g50ID == _userMEObjects[j].g50ID));
                // When no new ME object matches, FindIndex gives -1 and that entry's user settings
                // are dropped without notice.
                if (index != -1) {
                    // The object is rebuilt from the new KnxComObject at that index through its
                    // constructor, then only Enabled, the sending and listening group addresses,
                    // Ri, U and T take the user's values. Every other member comes from the new
                    // definition.
                    var newObj = new KnxComObject(mInternal._knxObjects[index]) {
                        Enabled = _userKNXObjects[j].Enabled,
                        SendingGA = _userKNXObjects[j].SendingGA,
                        ListeningGAList = _userKNXObjects[j].ListeningGAList,
                        Ri = _userKNXObjects[j].Ri,
                        U = _userKNXObjects[j].U,
                        T = _userKNXObjects[j].T
                    };
                    // The list slot is replaced with a new instance, so any other reference to the
                    // previous object keeps its previous values.
                    mInternal._knxObjects[index] = newObj;
                }
            }
        }

        /// <summary>
        /// Creates conversion system and remapping list for KNX ME protocol
        /// </summary>
        private void InitializeConversions()
        {
            // Clearing first means a repeated call, as in every RecreateSignals, rebuilds the
            // tables rather than appending duplicates. mFilters is only emptied here and gets no
            // new entries.
            mOperations.Clear();
            mFilters.Clear();

            //Create remapping table
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.LUT_REMAP, 0));
            // Each entry pairs a conversion id, given as the first argument, with a conversion
            // type and its parameters. Ids 0 to 14 are literal numbers, and later ones use the
            // SIG_KNX_ME_ constants.
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.LUT_REMAP, 1));
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.LUT_REMAP, 2));
            // From here on most LUT_REMAP entries carry a fourth argument, which the first three
            // omit. The values used are 0, 1, 2 and 4.
            mOperations.Add(JalvirixConversion.CreateConversion(3, ConversionType.LUT_REMAP, 3, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(4, ConversionType.LUT_REMAP, 4, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(5, ConversionType.LUT_REMAP, 5, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(6, ConversionType.LUT_REMAP, 6, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(7, ConversionType.LUT_REMAP, 7, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(8, ConversionType.LUT_REMAP, 8, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(9, ConversionType.LUT_REMAP, 9, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(10, ConversionType.LUT_REMAP, 10, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(11, ConversionType.LUT_REMAP, 11, 2));
            mOperations.Add(JalvirixConversion.CreateConversion(12, ConversionType.LUT_REMAP, 12, 2));
            mOperations.Add(JalvirixConversion.CreateConversion(13, ConversionType.LUT_REMAP, 13, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(14, ConversionType.LUT_REMAP, 14, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_HEATMODE_IC, ConversionType.LUT_REMAP, 15, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_C_COOLMODE_IC, ConversionType.LUT_REMAP, 16, 1));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_COOLMODE_IC, ConversionType.LUT_REMAP, 17, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_C_FANMODE_IC, ConversionType.LUT_REMAP, 18, 1));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_FANMODE_IC, ConversionType.LUT_REMAP, 19, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_C_DRYMODE_IC, ConversionType.LUT_REMAP, 20, 1));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_DRYMODE_IC, ConversionType.LUT_REMAP, 21, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_AUTOHEATMODE_IC, ConversionType.LUT_REMAP, 22, 1));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_AUTOCOOLMODE_IC, ConversionType.LUT_REMAP, 23, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_C_SBACKMODE_IC, ConversionType.LUT_REMAP, 24, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_SBACKMODE_IC, ConversionType.LUT_REMAP, 25, 2));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_SBACK_HEATMODE_IC, ConversionType.LUT_REMAP, 26, 2));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_SBACK_COOLMODE_IC, ConversionType.LUT_REMAP, 27, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_C_MODE_LS, ConversionType.LUT_REMAP, 28, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_MODE_LS, ConversionType.LUT_REMAP, 29, 0));
            // This is the only ARITH conversion in the table. Its two parameters are 0 and 3600,
            // and it has no remapping index argument.
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_C_AUTOMODE_LS, ConversionType.ARITH, 0, 3600));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_AUTOMODE_LS, ConversionType.LUT_REMAP, 30, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_C_RECOVMODE_LS, ConversionType.LUT_REMAP, 31, 0));


            //Set Remapping sizes and contents
            mRemappings.Clear();
            // Remapping arguments are the id, the pair count, two zeros, and two arrays paired by
            // position. In every call the count equals the length of both arrays, and it must stay
            // in step with them when entries change. Here the pairs are 0 with 0, 1 with 1, 3 with
            // 4, 9 with 3 and 14 with 2. Those last four pairs are the reverse of the last four
            // pairs of the SIG_KNX_ME_S_MODE_LS table below.
            mRemappings.Add(JalvirixConversion.CreateRemapping(0, 5, 0, 0, new float[] { 0, 1, 3, 9, 14 }, new float[] { 0, 1, 4, 3, 2 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(1, 4, 0, 0, new float[] { 1, 2, 3, 4 }, new float[] { 1, 2, 3, 4 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(2, 5, 0, 0, new float[] { 1, 2, 3, 4, 5 }, new float[] { 1, 2, 3, 4, 5 }));
            // Two-entry table that swaps 1 and 0. The next table pairs 1 with 6 and 0 with 1.
            mRemappings.Add(JalvirixConversion.CreateRemapping(3, 2, 0, 0, new float[] { 1, 0 }, new float[] { 0, 1 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(4, 2, 0, 0, new float[] { 1, 0 }, new float[] { 6, 1 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(5, 2, 0, 0, new float[] { 0, 1 }, new float[] { 4, 1 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(6, 1, 0, 0, new float[] { 1 }, new float[] { 0 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(7, 1, 0, 0, new float[] { 1 }, new float[] { 1 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(8, 1, 0, 0, new float[] { 1 }, new float[] { 4 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(9, 1, 0, 0, new float[] { 1 }, new float[] { 3 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(10, 1, 0, 0, new float[] { 1 }, new float[] { 2 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(11, 2, 0, 0, new float[] { 5, 1 }, new float[] { 1, 1 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(12, 2, 0, 0, new float[] { 6, 4 }, new float[] { 1, 1 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(13, 1, 0, 0, new float[] { 1 }, new float[] { 7 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(14, 1, 0, 0, new float[] { 1 }, new float[] { 8 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_HEATMODE_IC, 1, 0, 0, new float[] { 1 }, new float[] { 9 }));
            // The first array rises in steps (37, 62, 87, 100) and pairs with 1 to 4. The next
            // table pairs 1 to 4 with 25, 50, 75 and 100.
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_C_COOLMODE_IC, 4, 0, 0, new float[] { 37, 62, 87, 100 }, new float[] { 1, 2, 3, 4 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_COOLMODE_IC, 4, 0, 0, new float[] { 1, 2, 3, 4 }, new float[] { 25, 50, 75, 100 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_C_FANMODE_IC, 3, 0, 0, new float[] { 49, 82, 100 }, new float[] { 1, 2, 3 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_FANMODE_IC, 3, 0, 0, new float[] { 1, 2, 3 }, new float[] { 33, 67, 100 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_C_DRYMODE_IC, 2, 0, 0, new float[] { 74, 100 }, new float[] { 1, 2 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_DRYMODE_IC, 2, 0, 0, new float[] { 1, 2 }, new float[] { 50, 100 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_AUTOHEATMODE_IC, 5, 0, 0, new float[] { 30, 50, 70, 90, 100 }, new float[] { 1, 2, 3, 4, 5 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_AUTOCOOLMODE_IC, 5, 0, 0, new float[] { 1, 2, 3, 4, 5 }, new float[] { 20, 40, 60, 80, 100 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_C_SBACKMODE_IC, 1, 0, 0, new float[] { 1 }, new float[] { 5 }));
            // Several source values can share one target. Here 0, 5 and 6 all pair with 1.
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_SBACKMODE_IC, 3, 0, 0, new float[] { 0, 5, 6 }, new float[] { 1, 1, 1 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_SBACK_HEATMODE_IC, 3, 0, 0, new float[] { 7, 8, 9 }, new float[] { 1, 1, 1 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_SBACK_COOLMODE_IC, 6, 0, 0, new float[] { 0, 1, 2, 3, 4, 5 }, new float[] { 0, 1, 2, 3, 4, 7 }));
            // Ten pairs in which 0, 5 and 6 all give 0, and 7, 8 and 9 all give 5.
            // SIG_KNX_ME_S_AUTOMODE_LS uses the same first array in the same order but different
            // targets.
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_C_MODE_LS, 10, 0, 0, new float[] { 0, 5, 6, 1, 2, 3, 4, 7, 8, 9 }, new float[] { 0, 0, 0, 1, 2, 3, 4, 5, 5, 5 }));
            // Seven pairs: 0, 5 and 6 give 0, 1 gives 1, 4 gives 3, 3 gives 9, and 2 gives 14.
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_MODE_LS, 7, 0, 0, new float[] { 0, 5, 6, 1, 4, 3, 2 }, new float[] { 0, 0, 0, 1, 3, 9, 14 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_C_AUTOMODE_LS, 6, 0, 0, new float[] { 0, 1, 2, 3, 4, 5 }, new float[] { 4, 2, 3, 1, 0, 7 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_AUTOMODE_LS, 10, 0, 0, new float[] { 0, 5, 6, 1, 2, 3, 4, 7, 8, 9 }, new float[] { 4, 4, 4, 3, 1, 2, 0, 5, 5, 5 }));
        }

        /// <summary>
        /// Checks if a table border should be shown after a row (ME or other groups of signals)
        /// </summary>
        /// <param name="cfgID">Index of the row being modified</param>
        /// <param name="lastIndex">Index of the last row</param>
        /// <returns>True if border should be shown</returns>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            // Any exception, such as a List index out of range when cfgID or lastIndex is negative
            // or beyond the list, is logged and treated as "no border".
            try {
                // cfgID equal to the ME list count means one past the last object, and no border
                // follows it.
                if (cfgID == mExternal._meObjects.Count) { return false; } //Last row
                // A border is drawn when the row belongs to a different g50ID or groupID than the
                // row at lastIndex. For example, a row with groupID 2 following a row with groupID
                // 1 under the same g50ID gives true.
                if ((mExternal._meObjects[cfgID].g50ID != mExternal._meObjects[lastIndex].g50ID) || (mExternal._meObjects[cfgID].groupID != mExternal._meObjects[lastIndex].groupID)) {
                    return true;
                }
                return false;
            }
            catch (Exception ex) {
                // Returning false after logging keeps grid drawing going even when the indexes do
                // not fit the object list.
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Includes logic to adapt row to possible changes in internal pageview
        /// </summary>
        /// <param name="tempDataRow">Row being checked</param>
        /// <param name="indexChanged">Index of row being checked</param>
        /// <param name="isCorrect">Initial row value</param>
        /// <returns>Corresponding row after being checked</returns>
        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            // The internal (KNX) view does the row checking, including any update of isCorrect.
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        /// <summary>
        /// Includes logic to adapt row to possible changes in external pageview
        /// </summary>
        /// <param name="tempDataRow">Row being checked</param>
        /// <param name="indexChanged">Index of row being checked</param>
        /// <param name="isCorrect">Initial row value</param>
        /// <returns>Corresponding row after being checked</returns>
        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            // The external (ME) view does the row checking, including any update of isCorrect.
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        /// <summary>
        /// Checks if current value in cell is permitted
        /// </summary>
        /// <param name="colIndex">Column index</param>
        /// <param name="formattedValue">Object containing the value</param>
        /// <param name="errorMessage">String which will contain the error message if needed</param>
        /// <returns>True if value is permitted</returns>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            // The out parameter is set up front because the final branch returns without calling
            // either view.
            errorMessage = "";
            RowValidation rowValidation;

            // Internal columns come first in the grid. With 6 internal and 4 external columns,
            // column 3 is checked by the internal view as its own column 3. A negative colIndex
            // also takes this branch.
            if (colIndex < mInternal.columnsCount) { return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out rowValidation); }
            // External columns follow the internal ones, so the offset is removed. With the same 6
            // and 4 columns, column 7 becomes external column 1. Column 10 and above are not
            // checked and are accepted. The rowValidation result from either view is discarded.
            if ((colIndex >= mInternal.columnsCount) && (colIndex < mInternal.columnsCount + mExternal.columnsCount)) {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out rowValidation);
            }
            else { return true; }
        }

        /// <summary>
        /// If HideDisabledRows = True in configuration, hide those ME objects that are disabled in the MEObject file
        /// </summary>
        /// <param name="row">Row of the table</param>
        /// <param name="objCfgId">ID of the object in MEObjects</param>
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            // With the option on, visibility follows whether the ME object's device is enabled.
            // With it off, every row is made visible again, which also restores rows hidden
            // earlier.
            if (HideDisabledRows) { row.Visible = mExternal.IsEnabledDevice(mExternal._meObjects[objCfgId]); }
            else { row.Visible = true; }
        }

        /// <summary>
        /// Groups a group address text with its controller, group and signal indexes. As a struct,
        /// it is copied on assignment.
        /// </summary>
        private struct UserGroupAddress
        {
            public string groupAddress;
            public int controllerIdx;
            public int groupIdx;
            public int signalIdx;
        }
    }
}
