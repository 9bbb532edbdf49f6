/*
 * Supplies the KNX and M-NET side of a project: display texts for signal spec indices, a version
 * check that decides when signal objects must be rebuilt, the rebuild itself, the conversion and
 * remapping tables it needs, and helpers for the configuration grid. A rebuild runs in a fixed
 * order. Conversions are recreated, then the current KNX and M-NET object lists are copied, then
 * the controller configuration is refreshed, and finally the copied user settings are written back
 * onto matching new entries. mInternal._knxObjects and mExternal._meObjects are treated as
 * parallel lists, so a position found in one is used directly in the other. Grid cells are routed
 * by column number, with internal columns first and external ones after them.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using QuameTix.IntPro;
using QuameTix.MIE;
using Ookii.Dialogs;
using MetroFramework;

namespace QuameTix
{
    partial class JalvirixProjectKNXME:JalvirixProject
    {

        //Translates the KNX or M-NET signal Spec into a descriptive text
        private string GetSignalName(int signalSpecIndex, bool isGeneral = false)
        {
            // When isGeneral is set, indices 0–14 are looked up in a separate, shorter table. This
            // branch returns in every case, so the lookup further down runs only when isGeneral is
            // false.
            if (isGeneral)
            {
                // Indices 3, 4 and 5 all yield the same text, so a returned name cannot be turned
                // back into a single index.
                switch (signalSpecIndex)
                {
                    case 0:
                        return "Centralized controller communication error ";
                    case 1:
                        return "Reset errors for all the groups";
                    case 2:
                        return "On/Off (all the groups)";
                    case 3:
                        return "Operation Mode (all the IC groups)";
                    case 4:
                        return "Operation Mode (all the IC groups)";
                    case 5:
                        return "Operation Mode (all the IC groups)";
                    case 6:
                        return "Operation Mode (all the LOSSNAY groups)";
                    case 7:
                        return "Operation Mode (all the ATW & HWHP groups)";
                    case 8:
                        return "Fan Speed (all the IC groups)";
                    case 9:
                        return "Fan Speed (all the LOSSNAY groups)";
                    case 10:
                        return "Fan Speed AUTO (all the IC groups)";
                    case 11:
                        return "Vane position (all the groups)";
                    case 12:
                        return "Vane position AUTO (all the groups)";
                    case 13:
                        return "Vane position Swing (all the groups)";
                    case 14:
                        return "Individual Temperature Setpoint (ºC) (all the groups)";
                    // Any index outside 0–14, including a negative one, gives an empty string
                    // rather than an exception.
                    default:
                        return "";
                        
                }
            }
                // Per-object table for indices 0–133. Most entries come in Control_/Status_ pairs
                // on an even and then an odd index, but the pattern does not hold throughout: 22
                // and 23 are both Status_, and 93 is Control_ after a lone Status_ at 92. Read the
                // prefix from the text; don't infer it from parity.
                switch (signalSpecIndex)
                {
                    // Identical texts also recur at different indices (2, 4 and 6; 3, 5 and 7; 88
                    // and 90; 89 and 91), so the returned name is not a unique key for a signal.
                    case 0:
                        return "Control_On/Off";
                    case 1:
                        return "Status_On/Off";
                    case 2:
                        return "Control_Operation mode IC";
                    case 3:
                        return "Status_Operation mode IC";
                    case 4:
                        return "Control_Operation mode IC";
                    case 5:
                        return "Status_Operation mode IC";
                    case 6:
                        return "Control_Operation mode IC";
                    case 7:
                        return "Status_Operation mode IC";
                    case 8:
                        return "Control_Mode Cool/Heat IC";
                    case 9:
                        return "Status_Mode Cool/Heat IC";
                    case 10:
                        return "Control_Heat mode&ON IC";
                    case 11:
                        return "Control_Cool mode&ON IC";
                    case 12:
                        return "Control_Auto mode IC";
                    case 13:
                        return "Status_Auto mode IC";
                    case 14:
                        return "Control_Heat mode IC";
                    case 15:
                        return "Status_Heat mode IC";
                    case 16:
                        return "Control_Cool mode IC";
                    case 17:
                        return "Status_Cool mode IC";
                    case 18:
                        return "Control_Fan mode IC";
                    case 19:
                        return "Status_Fan mode IC";
                    case 20:
                        return "Control_Dry mode IC";
                    case 21:
                        return "Status_Dry mode IC";
                    case 22:
                        return "Status_Auto heat mode IC";
                    case 23:
                        return "Status_Auto cool mode IC";
            
                    case 24:
                        return "Control_Setback mode IC";
                    case 25:
                        return "Status_Setback mode IC";
                    case 26:
                        return "Status_Setbackheat mode IC";
                    case 27:
                        return "Status_Setbackcool mode IC";
                    case 28:
                        return "Control_Operation mode LOSSNAY";
                    case 29:
                        return "Status_Operation mode LOSSNAY";
                    case 30:
                        return "Control_LC_auto mode LOSSNAY";
                    case 31:
                        return "Status_LC_auto mode LOSSNAY";
                    case 32:
                        return "Control_Heat recovery mode LOSSNAY";
                    case 33:
                        return "Status_Heat recovery mode LOSSNAY";
                    case 34:
                        return "Control_Bypass mode LOSSNAY";
                    case 35:
                        return "Status_Bypass mode LOSSNAY";
                    case 36:
                        return "Control_Operation mode ATW & HWHP";
                    case 37:
                        return "Status_Operation mode ATW & HWHP";
                    case 38:
                        return "Control_Hot water mode ATW & HWHP";
                    case 39:
                        return "Status_Hot water mode ATW & HWHP";
                    case 40:
                        return "Control_Heating mode ATW & HWHP";
                    case 41:
                        return "Status_Heating mode ATW & HWHP";
                    case 42:
                        return "Control_Cooling mode ATW & HWHP";
                    case 43:
                        return "Status_Cooling mode ATW & HWHP";
                    case 44:
                        return "Control_Heating_Eco mode ATW & HWHP";
                    case 45:
                        return "Status_Heating_Eco mode ATW & HWHP";
                    case 46:
                        return "Control_Anti_Freeze mode ATW & HWHP";
                    case 47:
                        return "Status_Anti_Freeze mode ATW & HWHP";
                    case 48:
                        return "Control_Fan Speed enumerated (4stages)";
                    case 49:
                        return "Status_Fan Speed enumerated (4stages)";
                    case 50:
                        return "Control_Fan Speed enumerated (3stages)";
                    case 51:
                        return "Status_Fan Speed enumerated (3stages)";
                    case 52:
                        return "Control_Fan Speed enumerated (2stages)";
                    case 53:
                        return "Status_Fan Speed enumerated (2stages)";
                    case 54:
                        return "Control_Fan Speed scaling (4stages)";
                    case 55:
                        return "Status_Fan Speed scaling (4stages)";
                    case 56:
                        return "Control_Fan Speed scaling (3stages)";
                    case 57:
                        return "Status_Fan Speed scaling (3stages)";
                    case 58:
                        return "Control_Fan Speed scaling (2stages)";
                    case 59:
                        return "Status_Fan Speed scaling (2stages)";
                    case 60:
                        return "Control_Fan speed 1";
                    case 61:
                        return "Status_Fan speed 1";
                    case 62:
                        return "Control_Fan speed 2";
                    case 63:
                        return "Status_Fan speed 2";
                    case 64:
                        return "Control_Fan speed 3";
                    case 65:
                        return "Status_Fan speed 3";
                    case 66:
                        return "Control_Fan speed 4";
                    case 67:
                        return "Status_Fan speed 4";
                    case 68:
                        return "Control_Fan speed Man/Auto";
                    case 69:
                        return "Status_Fan speed Man/Auto";
                    case 70:
                        return "Control_Vane position enumerated";
                    case 71:
                        return "Status_Vane position enumerated";
                    case 72:
                        return "Control_Vane position scaling";
                    case 73:
                        return "Status_Vane position scaling";
                    case 74:
                        return "Control_Vane position auto";
                    case 75:
                        return "Status_Vane position auto";
                    case 76:
                        return "Control_Vane position horizontal";
                    case 77:
                        return "Status_Vane position horizontal";
                    case 78:
                        return "Control_Vane position-2";
                    case 79:
                        return "Status_Vane position-2";
                    case 80:
                        return "Control_Vane position-3";
                    case 81:
                        return "Status_Vane position-3";
                    case 82:
                        return "Control_Vane position-4";
                    case 83:
                        return "Status_Vane position-4";
                    case 84:
                        return "Control_Vane position vertical";
                    case 85:
                        return "Status_Vane position vertical";
                    case 86:
                        return "Control_Vane position swing";
                    case 87:
                        return "Status_Vane position swing";
                    case 88:
                        return "Control_Temperature Setpoint (ºC)";
                    case 89:
                        return "Status_Temperature Setpoint (ºC)";
                    case 90:
                        return "Control_Temperature Setpoint (ºC)";
                    case 91:
                        return "Status_Temperature Setpoint (ºC)";
                    case 92:
                        return "Status_AC Ambient Temperature (ºC)";
                    case 93:
                        return "Control_KNX ambient Temperature (ºC)";
                    case 94:
                        return "Control_Operational Status for Lossnay or OA";
                    case 95:
                        return "Status_Operational Status for Lossnay or OA";
                    case 96:
                        return "Control_On/Off control disablement";
                    case 97:
                        return "Status_On/Off control disablement";
                    case 98:
                        return "Control_operating mode control disablement";
                    case 99:
                        return "Status_operating mode control disablement";
                    case 100:
                        return "Control_set point control disablement";
                    case 101:
                        return "Status_set point control disablement";
                    case 102:
                        return "Control_filter reset control disablement";
                    case 103:
                        return "Status_filter reset control disablement";
                    case 104:
                        return "Status_Group operation time (hours)";
                    case 105:
                        return "Status_group error";
                    case 106:
                        return "Status_group error code";
                    case 107:
                        return "Control_group error reset";
                    case 108:
                        return "Status_group model";
                    case 109:
                        return "Control_Setback";
                    case 110:
                        return "Status_Setback";
                    case 111:
                        return "Control_Cool/dry/auto(upper) dual temperature setpoint (ºC)";
                    case 112:
                        return "Status_Cool/dry/auto(upper) dual temperature setpoint (ºC)";
                    case 113:
                        return "Control_Heating ATW temperature setpoint (ºC)";
                    case 114:
                        return "Status_Heating ATW temperature setpoint (ºC)";
                    case 115:
                        return "Control_Heat/auto(lower) dual temperature setpoint (ºC)";
                    case 116:
                        return "Status_Heat/auto(lower) dual temperature setpoint (ºC)";
                    case 117:
                        return "Control_Heating ECO ATW temperature setpoint (ºC)";
                    case 118:
                        return "Status_Heating ECO ATW temperature setpoint (ºC)";
                    case 119:
                        return "Control_Auto single temperature setpoint (ºC)";
                    case 120:
                        return "Status_Auto single temperature setpoint (ºC)";
                    case 121:
                        return "Control_Hot water ATW temperature setpoint (ºC)";
                    case 122:
                        return "Status_Hot water ATW temperature setpoint (ºC)";
                    case 123:
                        return "Control_Setback upper temperature setpoint (ºC)";
                    case 124:
                        return "Status_Setback upper temperature setpoint (ºC)";
                    case 125:
                        return "Control_Anti-Freeze ATW temperature setpoint (ºC)";
                    case 126:
                        return "Status_Anti-Freeze ATW temperature setpoint (ºC)";
                    case 127:
                        return "Control_Setback lower temperature setpoint (ºC)";
                    case 128:
                        return "Status_Setback lower temperature setpoint (ºC)";
                    case 129:
                        return "Control_Cooling ATW temperature setpoint  (ºC)";
                    case 130:
                        return "Status_Cooling ATW temperature setpoint  (ºC)";
                    case 131:
                        return "Status_Outdoor temperature";
                    case 132:
                        return "Status_Filter";
                    case 133:
                        return "Control_Dirty filter indication reset";
                    // Indices above 133 or below 0 fall through to an empty string, the same
                    // result as the general table's default.
                    default:
                        return "";
                }
        }

        //Checks if the project needs to create all the KNX and M-NET objects and mappings

        public override bool NeedRecreateSignals(Version projVersion)
        {   
            if(projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion))
            {
                return true;
            }
            return false;
        }

        //Creates all the KNX and M-NET objects and mappings

        public override void RecreateSignals(Version projVersion)
        {
            // InitializeConversions empties and refills the operation and remapping lists, so
            // running a rebuild again replaces them instead of appending to them.
            InitializeConversions(); //Remappings are required when creating signals
            // The live objects are copied into new lists before the configuration refresh, so the
            // user's values are still at hand for RestoreUserConfig afterwards. Copies taken after
            // InitializeControllersConfig would hold the lists as the refresh left them.
            var UserKNXObjects = mInternal._knxObjects.ToList();
            var UserMEObjects = mExternal._meObjects.ToList();
            // Whatever this refresh sets on the live KNX objects is kept, except for the six
            // fields that RestoreUserConfig writes back on entries it can match.
            InitializeControllersConfig(); //refresh configuration
            // The two copies must be passed as taken, because RestoreUserConfig pairs them by
            // position.
            RestoreUserConfig(UserKNXObjects,UserMEObjects);
        }

        //Configuration of KNX and M-NET will be preserved
        private void RestoreUserConfig(List<KNXComObject> _userKNXObjects, List<MEObject> _userMEObjects)
        {
            // Walks the saved KNX list by position and reads the saved M-NET entry at the same
            // position. Both copies must therefore be index-aligned, and the M-NET copy must be at
            // least as long, or indexing it throws ArgumentOutOfRangeException.
            for(int i=0; i<_userKNXObjects.Count;i++)
            {
                // A saved entry is recognised in the rebuilt M-NET list only when groupID,
                // signalIndex, signalSpecIndex and g50ID all match. FindIndex returns the first
                // match, so if two new entries share all four keys only the earlier one gets the
                // settings. Example: a saved entry with group 5, signal 2, spec 7 and g50ID 1,
                // found at new position 10, hands its KNX settings to KNX object 10.
                int index = mExternal._meObjects.FindIndex(x => x.groupID == _userMEObjects[i].groupID && x.signalIndex == _userMEObjects[i].signalIndex && x.signalSpecIndex == _userMEObjects[i].signalSpecIndex && x.g50ID == _userMEObjects[i].g50ID);
                // A result of -1 means the signal no longer exists after the refresh. Its saved
                // settings are dropped, and signals that are new keep whatever the refresh gave
                // them.
                if (index!=-1)
                {
                    // The position found in the M-NET list is used directly as a position in the
                    // KNX list, which relies on the rebuilt lists also being parallel.
                    var KNXEntry = mInternal._knxObjects[index];
                    // Only the communication enable flag, the sending and listening addresses, and
                    // Ri, U and T are carried over. Every other field of the new KNX object stays
                    // as rebuilt.
                    KNXEntry.commEnabled = _userKNXObjects[i].commEnabled;
                    KNXEntry.sendingAddress = _userKNXObjects[i].sendingAddress;
                    KNXEntry.listeningAddresses = _userKNXObjects[i].listeningAddresses;
                    KNXEntry.Ri = _userKNXObjects[i].Ri;
                    KNXEntry.U = _userKNXObjects[i].U;
                    KNXEntry.T = _userKNXObjects[i].T;
                    // The edited copy is stored back by index. If the element type is a struct,
                    // the changes above exist only in the local variable until this assignment.
                    mInternal._knxObjects[index] = KNXEntry;
                }
            }
        }

        //Initializes the Conversions to be used
        private void InitializeConversions()
        {
            // Both lists are emptied before refilling, so each call leaves exactly the entries
            // added below rather than adding to earlier ones. mFilters is only cleared here;
            // nothing in this method adds to it.
            mOperations.Clear();
            mFilters.Clear();

            // In the first fifteen calls the first argument runs 0–14 and the third argument
            // repeats it. The same numbers 0–14 are the first arguments of the first fifteen
            // CreateRemapping calls below, so these numbers line up across both tables.
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.LUT_REMAP, 0, 0, 0, 0));//Centralized controller communication error - Remap Name: C_ERROR
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.LUT_REMAP, 1, 0, 0, 0));//Reset errors for all the groups - Remap Name: C_RESEt
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.LUT_REMAP, 2, 0, 0, 0));//On/Off (all the groups) - Remap Name: C_ONOFF
            mOperations.Add(JalvirixConversion.CreateConversion(3, ConversionType.LUT_REMAP, 3, 4, 0, 0));//Operation Mode (CC8/CC12) - Remap Name: C_O_MODE_CC
            mOperations.Add(JalvirixConversion.CreateConversion(4, ConversionType.LUT_REMAP, 4, 4, 0, 0));//Operation Mode (BC25) - Remap Name: C_O_MODE
            mOperations.Add(JalvirixConversion.CreateConversion(5, ConversionType.LUT_REMAP, 5, 0, 0, 0));//Operation Mode (PLC-0, PLC-1) - Remap Name: C_O_MODE_
            mOperations.Add(JalvirixConversion.CreateConversion(6, ConversionType.LUT_REMAP, 6, 4, 0, 0));//Operation Mode (LOSSNAY) - Remap Name: C_O_MODE_LS
            mOperations.Add(JalvirixConversion.CreateConversion(7, ConversionType.LUT_REMAP, 7, 4, 0, 0));//Operation Mode (ATW & HWHP) - Remap Name: C_O_MODE_ATW
            mOperations.Add(JalvirixConversion.CreateConversion(8, ConversionType.LUT_REMAP, 8, 4, 0, 0));//Fan Speed (CC8/CC12) - Remap Name: C_FAN_CC
            mOperations.Add(JalvirixConversion.CreateConversion(9, ConversionType.LUT_REMAP, 9, 4, 0, 0));//Fan Speed (BC25) - Remap Name: C_FAN
            mOperations.Add(JalvirixConversion.CreateConversion(10, ConversionType.LUT_REMAP, 10, 4, 0, 0));//Fan Speed (LOSSNAY) - Remap Name: C_FAN_LS
            mOperations.Add(JalvirixConversion.CreateConversion(11, ConversionType.LUT_REMAP, 11, 2, 0, 0));//Vane position (CC8/CC12) - Remap Name: C_VANE_CC
            mOperations.Add(JalvirixConversion.CreateConversion(12, ConversionType.LUT_REMAP, 12, 2, 0, 0));//Vane position (BC25) - Remap Name: C_VANE
            mOperations.Add(JalvirixConversion.CreateConversion(13, ConversionType.LUT_REMAP, 13, 4, 0, 0));//Individual Temperature Setpoint (ºC) (CC8/CC12) - Remap Name: C_SIN_SP
            mOperations.Add(JalvirixConversion.CreateConversion(14, ConversionType.LUT_REMAP, 14, 4, 0, 0));//Individual Temperature Setpoint (ºC) (BC25) - Remap Name: C_SIN_SP_
            // From here on, the first argument is a named signal constant instead of a literal.
            // The third argument of the LUT_REMAP entries continues in order from 15 up to 31.
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_HEATMODE_IC, ConversionType.LUT_REMAP, 15, 4, 0, 0));// Remap Name: SIG_KNX_ME_S_HEATMODE_IC
            
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_C_COOLMODE_IC, ConversionType.LUT_REMAP, 16, 1, 0, 0));// Remap Name: SIG_KNX_ME_C_COOLMODE_IC
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_COOLMODE_IC, ConversionType.LUT_REMAP, 17, 0, 0, 0));// Remap Name: SIG_KNX_ME_S_COOLMODE_IC

            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_C_FANMODE_IC, ConversionType.LUT_REMAP, 18, 1, 0, 0));// Remap Name: SIG_KNX_ME_C_FANMODE_IC
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_FANMODE_IC, ConversionType.LUT_REMAP, 19, 0, 0, 0));// Remap Name: SIG_KNX_ME_S_FANMODE_IC

            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_C_DRYMODE_IC, ConversionType.LUT_REMAP, 20, 1, 0, 0));// Remap Name: SIG_KNX_ME_C_DRYMODE_IC
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_DRYMODE_IC, ConversionType.LUT_REMAP, 21, 0, 0, 0));// Remap Name: SIG_KNX_ME_S_DRYMODE_IC

            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_AUTOHEATMODE_IC, ConversionType.LUT_REMAP, 22, 1, 0, 0));// Remap Name: SIG_KNX_ME_S_AUTOHEATMODE_IC
            
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_AUTOCOOLMODE_IC, ConversionType.LUT_REMAP, 23, 0, 0, 0));// Remap Name: SIG_KNX_ME_S_AUTOCOOLMODE_IC

            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_C_SBACKMODE_IC, ConversionType.LUT_REMAP, 24, 4, 0, 0));// Remap Name: SIG_KNX_ME_C_SBACKMODE_IC
            
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_SBACKMODE_IC, ConversionType.LUT_REMAP, 25, 2, 0, 0));// Remap Name: SIG_KNX_ME_S_SBACKMODE_IC
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_SBACK_HEATMODE_IC, ConversionType.LUT_REMAP, 26, 2, 0, 0));// Remap Name: SIG_KNX_ME_S_SBACK_HEATMODE_IC
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_SBACK_COOLMODE_IC, ConversionType.LUT_REMAP, 27, 0, 0, 0));// Remap Name: SIG_KNX_ME_S_SBACK_COOLMODE_IC

            
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_C_MODE_LS, ConversionType.LUT_REMAP, 28, 0, 0, 0));// Remap Name: SIG_KNX_ME_C_MODE_LS
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_MODE_LS, ConversionType.LUT_REMAP, 29, 0, 0, 0));// Remap Name: SIG_KNX_ME_S_MODE_LS
            // This is the only ARITH conversion in the list. Its third and fourth arguments are 0
            // and 3600 rather than a next number in the run, and the run resumes at 30 on the
            // following entry.
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_C_AUTOMODE_LS, ConversionType.ARITH, 0, 3600, 0, 0));//Auto (1-5h) data visualization TI definition for boc_ls
            //Auto mode remap control boc_ls
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_S_AUTOMODE_LS, ConversionType.LUT_REMAP, 30, 0, 0, 0));// Remap Name: SIG_KNX_ME_S_AUTOMODE_LS
            mOperations.Add(JalvirixConversion.CreateConversion(SIG_KNX_ME_C_RECOVMODE_LS, ConversionType.LUT_REMAP, 31, 0, 0, 0));//Heat Recovery boc_ls

            #region CreateRemappings

            // Cleared before refilling for the same reason as mOperations. In every call below,
            // the second argument equals the length of each of the two arrays, and the third and
            // fourth arguments are 0. Example: 5 goes with { 0, 1, 3, 9, 14 } and { 0, 1, 4, 3, 2
            // }. Editing a table means changing the count together with both arrays.
            mRemappings.Clear();
            // The arrays are paired by position: here 0 sits with 0, 1 with 1, 3 with 4, 9 with 3
            // and 14 with 2. No first array below repeats a value, but second arrays can (the vane
            // tables pair both 5 and 1 with 1). Going from first to second is therefore
            // unambiguous, while the reverse is not.
            mRemappings.Add(JalvirixConversion.CreateRemapping(0, 5, 0, 0, new float[] { 0, 1, 3, 9, 14 }, new float[] { 0, 1, 4, 3, 2 }));//Centralized controller communication error - Remap Name: C_ERROR - 
            mRemappings.Add(JalvirixConversion.CreateRemapping(1, 4, 0, 0, new float[] { 1, 2, 3, 4 }, new float[] { 1, 2, 3, 4 }));//Reset errors for all the groups - Remap Name: C_RESET - 
            mRemappings.Add(JalvirixConversion.CreateRemapping(2, 5, 0, 0, new float[] { 1, 2, 3, 4,5 }, new float[] { 1, 2, 3, 4,5 }));//On/Off (all the groups) - Remap Name: C_ONOFF - 
            mRemappings.Add(JalvirixConversion.CreateRemapping(3, 2, 0, 0, new float[] { 1, 0 }, new float[] { 0, 1 }));//Operation Mode (CC8/CC12) - Remap Name: C_O_MODE_CC - 
            mRemappings.Add(JalvirixConversion.CreateRemapping(4, 2, 0, 0, new float[] { 1, 0 }, new float[] { 6, 1 }));//Operation Mode (BC25) - Remap Name: C_O_MODE - 
            mRemappings.Add(JalvirixConversion.CreateRemapping(5, 2, 0, 0, new float[] { 0, 1 }, new float[] { 4, 1 }));//Operation Mode (PLC-0, PLC-1) - Remap Name: C_O_MODE_ - 
            mRemappings.Add(JalvirixConversion.CreateRemapping(6, 1, 0, 0, new float[] { 1 }, new float[] { 0 }));//Operation Mode (LOSSNAY) - Remap Name: C_O_MODE_LS - 
            mRemappings.Add(JalvirixConversion.CreateRemapping(7, 1, 0, 0, new float[] { 1 }, new float[] { 1 }));//Operation Mode (ATW & HWHP) - Remap Name: C_O_MODE_ATW - 
            mRemappings.Add(JalvirixConversion.CreateRemapping(8, 1, 0, 0, new float[] { 1 }, new float[] { 4 }));//Fan Speed (CC8/CC12) - Remap Name: C_FAN_CC - 
            mRemappings.Add(JalvirixConversion.CreateRemapping(9, 1, 0, 0, new float[] { 1 }, new float[] { 3 }));//Fan Speed (BC25) - Remap Name: C_FAN - 
            mRemappings.Add(JalvirixConversion.CreateRemapping(10, 1, 0, 0, new float[] { 1 }, new float[] { 2 }));//Fan Speed (LOSSNAY) - Remap Name: C_FAN_LS - 
            mRemappings.Add(JalvirixConversion.CreateRemapping(11, 2, 0, 0, new float[] { 5, 1 }, new float[] { 1, 1 }));//Vane position (CC8/CC12) - Remap Name: C_VANE_CC - 
            mRemappings.Add(JalvirixConversion.CreateRemapping(12, 2, 0, 0, new float[] { 6, 4 }, new float[] { 1, 1 }));//Vane position (BC25) - Remap Name: C_VANE - 
            mRemappings.Add(JalvirixConversion.CreateRemapping(13, 1, 0, 0, new float[] { 1 }, new float[] { 7 }));//Individual Temperature Setpoint (ºC) (CC8/CC12) - Remap Name: C_SIN_SP - 
            mRemappings.Add(JalvirixConversion.CreateRemapping(14, 1, 0, 0, new float[] { 1 }, new float[] { 8 }));//Individual Temperature Setpoint (ºC) (BC25) - Remap Name: C_SIN_SP_ - 
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_HEATMODE_IC, 1, 0, 0, new float[] { 1 }, new float[] { 9 }));// Remap Name: SIG_KNX_ME_S_HEATMODE_IC
            // From here several tables come in pairs. One lists rising values ending at 100
            // against 1..n (37, 62, 87, 100 with 1–4). The next lists 1..n against evenly spaced
            // values ending at 100 (25, 50, 75, 100). The same shape recurs with 3, 2 and 5
            // entries.
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_C_COOLMODE_IC, 4, 0, 0, new float[] {37,62,87,100}, new float[] { 1,2,3,4 }));// Remap Name: SIG_KNX_ME_C_COOLMODE_IC
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_COOLMODE_IC, 4, 0, 0, new float[] { 1,2,3,4 }, new float[] {25,50,75,100}));// Remap Name: SIG_KNX_ME_S_COOLMODE_IC
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_C_FANMODE_IC, 3, 0, 0, new float[] { 49,82,100 }, new float[] { 1, 2, 3}));// Remap Name: SIG_KNX_ME_C_FANMODE_IC
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_FANMODE_IC, 3, 0, 0, new float[] { 1, 2, 3 }, new float[] { 33,67,100 }));// Remap Name: SIG_KNX_ME_S_FANMODE_IC
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_C_DRYMODE_IC, 2, 0, 0, new float[] { 74,100 }, new float[] { 1 ,2}));// Remap Name: SIG_KNX_ME_C_DRYMODE_IC
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_DRYMODE_IC, 2, 0, 0, new float[] { 1, 2 }, new float[] { 50 ,100}));// Remap Name: SIG_KNX_ME_S_DRYMODE_IC
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_AUTOHEATMODE_IC, 5, 0, 0, new float[] { 30,50,70,90,100 }, new float[] { 1,2,3,4,5 }));// Remap Name: SIG_KNX_ME_S_AUTOHEATMODE_IC
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_AUTOCOOLMODE_IC, 5, 0, 0, new float[] { 1, 2,3,4,5 }, new float[] {20,40,60,80,100}));// Remap Name: SIG_KNX_ME_S_AUTOCOOLMODE_IC
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_C_SBACKMODE_IC, 1, 0, 0, new float[] { 1}, new float[] {5}));// Remap Name: SIG_KNX_ME_C_SBACKMODE_IC
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_SBACKMODE_IC, 3, 0, 0, new float[] { 0,5,6 }, new float[] {1,1,1}));// Remap Name: SIG_KNX_ME_S_SBACKMODE_IC

            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_SBACK_HEATMODE_IC, 3, 0, 0, new float[] { 7,8,9}, new float[] { 1, 1, 1 }));// Remap Name: SIG_KNX_ME_S_SBACK_HEATMODE_IC
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_SBACK_COOLMODE_IC, 6, 0, 0, new float[] {0,1,2,3,4,5}, new float[] { 0,1,2,3,4,7}));// Remap Name: SIG_KNX_ME_S_SBACK_COOLMODE_IC
            
            // Ten first values collapse onto six second values here: 0, 5 and 6 all pair with 0,
            // and 7, 8 and 9 all pair with 5. The SIG_KNX_ME_S_AUTOMODE_LS table at the end uses
            // the same first array in the same order.
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_C_MODE_LS, 10, 0, 0, new float[] {0,5,6,1,2,3,4,7,8,9}, new float[] { 0,0,0,1, 2,3,4,5,5,5}));//Operation Mode (LOSSNAY) - Remap Name: C_O_MODE_LS - 
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_MODE_LS, 7, 0, 0, new float[] { 0, 5, 6,1,4,3,2 }, new float[] {0,0,0,1,3,9,14}));//Heat Recovery - 
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_C_AUTOMODE_LS, 6, 0, 0, new float[] { 0,1,2,3,4,5 }, new float[] {4,2,3,1,0,7}));//Auto (1-5h) data visualization TI definition for boc_ls
            //Auto mode remap control boc_ls
            mRemappings.Add(JalvirixConversion.CreateRemapping(SIG_KNX_ME_S_AUTOMODE_LS, 10, 0, 0, new float[] {0,5,6,1,2,3,4,7,8,9}, new float[] { 4, 4,4,3,1,2,0,5,5,5}));
            #endregion
        }

        /// <summary>
        /// Include border over number of Group
        /// </summary>
        /// <param name="cfgID">Index in configuration tabke</param>
        /// <param name="lastIndex">Last Added index</param>
        /// <returns></returns>
        public override bool IncludeTableBorder(int cfgID,int lastIndex)
        {
            // A border is wanted between rows whose M-NET entries differ in g50ID or groupID.
            // Example: a lastIndex entry with g50ID 1 and group 2 against a cfgID entry with g50ID
            // 1 and group 3 gives true. The same g50ID and group give false.
            try
            {
                // A cfgID equal to the list count means there is no next row, so no border is
                // drawn. Any other out-of-range index throws on the lookup below and lands in the
                // catch.
                if (cfgID == mExternal._meObjects.Count)
                    return false;
                if (mExternal._meObjects[cfgID].g50ID != mExternal._meObjects[lastIndex].g50ID || (mExternal._meObjects[cfgID].groupID != mExternal._meObjects[lastIndex].groupID))
                    return true;
                else return false;
            }
            catch (Exception e)
            {
                // Errors are logged and answered with false, so a bad index draws no border and
                // does not reach the grid as an exception.
                JalvirixLog.WriteError(e);
                return false;
            }
        }

        /// <summary>
        /// Row checking is handed whole to the internal side. isCorrect is passed by reference, so
        /// whatever that check sets reaches the caller.
        /// </summary>
        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        /// <summary>
        /// Same hand-off for the external side, which also receives enabledRow.
        /// </summary>
        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect,bool enabledRow)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect,enabledRow);
        }

        /// <summary>
        /// Column numbers are global to the grid: the first mInternal.columnsCount columns belong
        /// to the internal side and the next mExternal.columnsCount to the external side. Example:
        /// with 6 internal and 4 external columns, column 7 goes to external column 1, and column
        /// 10 or higher skips both checks.
        /// </summary>
        public override bool ValidateCell(int colIndex,object formattedValue, out string errorMessage)
        {
            // Set up front so the out parameter is assigned on the fall-through path, which checks
            // nothing.
            errorMessage = "";
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage);
            }
            else if(colIndex >= mInternal.columnsCount && colIndex < (mInternal.columnsCount+mExternal.columnsCount))
            {
                // The internal column count is subtracted so the external side sees its own
                // 0-based column index.
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);
            }
            // Columns past both sides are accepted without any check.
            return true;
        }


        /// <summary>
        /// Bundles a group address string with controller, group and signal indices in one value.
        /// </summary>
        struct UserGroupAddress
        {
            public string groupAddress;
            public int controllerIdx;
            public int groupIdx;
            public int signalIdx;
        };
    }
}
