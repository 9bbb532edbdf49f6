/*
 * Maps DALI signals on a line to BACnet object instance numbers and object names, and builds the
 * paired BACnet and DALI objects for one DALI group. GetBACInstanceFromECG picks a base from the
 * port, the signal type and the ECG or group index, then adds a fixed offset chosen by the signal
 * index. GetBACNameFromIndex builds a prefix from the same kind of inputs and appends a label
 * chosen by the same signal indices. CreateSignalsWithParamsGroup creates fourteen BACnet objects
 * through CreateDALIBacNetObject and then fourteen DALI command objects through mExternal, passing
 * the same fourteen signal constants in the same order to both. Its running indices come either
 * from the current sizes of mInternal._bacObjects and mExternal._dlObjects or from a given
 * configID, so the order of those calls decides which index each object gets.
 */
using System;
using System.Linq;
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Protocols.DALI.External;
using QuameTix.Protocols.BAC;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectBacnetDali : JalvirixProject
    {       
        /// <summary>
        /// Get BACNet Instance Index needed for BACNet Objects from DALI params
        /// </summary>
        /// <param name="idxPort"> index port corresponds to portIndex in a ECG, or  DALI line</param>
        /// <param name="idxECGOrGroup"> Index ECG (ECG 1 - 64),  or index GROUP (Group 1- 32) </param>
        /// <param name="idxSignal"> Signal Index </param>
        /// <returns>BACNet Instance Index</returns>
        private int GetBACInstanceFromECG(int idxPort,int idxECGOrGroup, int idxSignal, DaliSignalType signalType)
        {
            // The instance is built as base plus offset: the if/else below picks the base from
            // idxPort and, for ERROR, INDIVIDUAL and GROUP, from idxECGOrGroup; the switch then
            // adds an offset picked by idxSignal. No argument is range-checked, and the int
            // arithmetic wraps on very large ports unless the build enables checked arithmetic.
            int bacId = 0;

            // ERROR and INDIVIDUAL share one layout: each port gets a block of 7000, and each ECG
            // index is multiplied by the constant SIG_BAC_DALI_BDCAST_SET_MAXLVL, which serves
            // here as the per-ECG stride. For example, port 1 with ECG 2 gives 7000 + 2 × that
            // constant.
            if (signalType == DaliSignalType.ERROR || signalType == DaliSignalType.INDIVIDUAL)
            {
                // The multiplication uses idxECGOrGroup as given, so ECG index 0 gives the bare
                // port block and the order of ECGs follows their numeric index.
                bacId = (7000 * (idxPort)) + (QuameTix.Projects.JalvirixProjectBacnetDali.SIG_BAC_DALI_BDCAST_SET_MAXLVL * (idxECGOrGroup));
            }
            else if (signalType == DaliSignalType.GROUP)
            {
                // Groups use a fixed stride of 20 per group index; idxPort 1 with group 3 gives
                // 7000 + 60 = 7060 before the offset below is added.
                bacId = (7000 * (idxPort)) + (20 * (idxECGOrGroup));
            }
            else
            {
                // Every other signal type ignores idxECGOrGroup and starts at the port block
                // alone: port 0 starts at 0 and port 2 at 14000.
                bacId = (7000 * (idxPort));
            }

            // The case labels mix JalvirixDali constants with literal numbers. Because C# rejects
            // duplicate case labels, none of the JalvirixDali constants used here can equal 2, 4
            // or any literal from 45 to 104. Offsets are not unique per case: several signals
            // share an offset, so within one base they yield the same instance number.
            switch (idxSignal)
            {
                // This case, the control gear status update and literal 2 all keep the bare base,
                // with offset 0.
                case JalvirixDali.STATUS_INDEX:              //error (status index 0)
                    {
                        bacId = bacId + 0;
                        break;
                    }
                // Sharing offset 0 with the status case means the instance number alone does not
                // separate these two signals under the same base.
                case JalvirixDali.UPDATE_CONTROLGEAR_STATUS_INDEX:
                    {
                        bacId = bacId + 0;
                        break;
                    }
                case 2:                                     //Ballast Status
                    {
                        bacId = bacId + 0;
                        break;
                    }
                // For example, INDIVIDUAL on port 0 with ECG index 1 gives a base of
                // SIG_BAC_DALI_BDCAST_SET_MAXLVL, and this case adds 1 to it.
                case JalvirixDali.ACTUAL_LEVEL_INDEX:        //value: (status index 3)
                    {
                        bacId = bacId + 1;
                        break;
                    }
                // The per-device readings from here to the fade rate take offsets 2 to 9, rising
                // by one per case in the order written.
                case 4:                                     //Device Type
                    {
                        bacId = bacId + 2;
                        break;
                    }
                case JalvirixDali.PHYSICAL_MIN_LEVEL_INDEX:  //id = 5;  (status index 5)
                    {
                        bacId = bacId + 3;
                        break;
                    }
                case JalvirixDali.MIN_LEVEL_INDEX:           //id = 6; //-->config MIN VALUE (status index 6)
                    {
                        bacId = bacId + 4;
                        break;
                    }
                case JalvirixDali.MAX_LEVEL_INDEX:           //id = 7; //-->config MAX VALUE (status index 7)
                    {
                        bacId = bacId + 5;
                        break;
                    }
                case JalvirixDali.POWER_ON_LEVEL_INDEX:      //id = 8;   //(status index 8)
                    {
                        bacId = bacId + 6;
                        break;
                    }
                case JalvirixDali.SYSTEM_FAILURE_LEVEL_INDEX:    //id = 9; // (status index 9)
                    {
                        bacId = bacId + 7;
                        break;
                    }
                case JalvirixDali.FADE_TIME_INDEX:              //value   (status index 10)
                    {
                        bacId = bacId + 8;
                        break;
                    }
                case JalvirixDali.FADE_RATE_INDEX:              //value   (status index 11)
                    {
                        bacId = bacId + 9;
                        break;
                    }
                // The command signals restart the offset count. Arc power level and on/off reuse
                // offset 0. Step, recall min and recall max reuse 1 to 3, the same offsets as
                // actual level, device type and physical minimum level above.
                case JalvirixDali.ARC_POWER_LEVEL_INDEX:     //value   (status index 12)
                    {
                        bacId = bacId + 0;
                        break;
                    }
                case JalvirixDali.ARC_POWER_ONOFF_INDEX:     //value   (status index 13)
                    {
                        bacId = bacId + 0;
                        break;
                    }
                case JalvirixDali.STEP_UP_DOWN_INDEX:               //value   (status index 14)  
                    {
                        bacId = bacId + 1;
                        break;
                    }
                case JalvirixDali.RECALL_MIN_LEVEL_INDEX:           //value   (status index 15)
                    {
                        bacId = bacId + 2;
                        break;
                    }
                case JalvirixDali.RECALL_MAX_LEVEL_INDEX:           //value   (status index 16)
                    {
                        bacId = bacId + 3;
                        break;
                    }
                // The scene commands also reuse offsets 1 to 3, so within one base their instances
                // coincide with step and the two recall commands.
                case JalvirixDali.GOTO_SCENE_INDEX:                 //value   (status index 17)
                    {
                        bacId = bacId + 1;
                        break;
                    }
                case JalvirixDali.STORE_CURRLEVEL_ASSCENE_INDEX:    //value   (status index 18)
                    {
                        bacId = bacId + 2;
                        break;
                    }
                case JalvirixDali.CLEAR_REMOVE_SCENE_INDEX:          //value   (status index 19)
                    {
                        bacId = bacId + 3;
                        break;
                    }
                // The group membership commands take their offsets from SIG_BAC_DALI_FADETIME and
                // SIG_BAC_DALI_FADERATE, so their place in the block follows whatever values those
                // constants hold rather than a literal written here.
                case JalvirixDali.ADD_ECG_TO_GROUP_INDEX:          //value   (status index 105)
                    {
                        bacId = bacId + SIG_BAC_DALI_FADETIME;
                        break;
                    }
                case JalvirixDali.REM_ECG_FROM_GROUP_INDEX:          //value   (status index 106)
                    {
                        bacId = bacId + SIG_BAC_DALI_FADERATE;
                        break;
                    }

                //--------- CONFIGURATION PARAMETERS ---------------------
                case JalvirixDali.SET_FADE_TIME_INDEX:              //id = 20 (status index 20)
                    {
                        // The configuration setters take offsets 4 to 9. These are also the
                        // offsets of the min, max, power-on, system-failure, fade time and fade
                        // rate readings above.
                        bacId = bacId + 4;
                        break;
                    }
                case JalvirixDali.SET_FADE_RATE_INDEX:              //21 (status index 21)
                    {
                        bacId = bacId + 5;
                        break;
                    }
                case JalvirixDali.SET_MIN_LEVEL_INDEX:              //id = 22; // (status index 22)
                    {
                        bacId = bacId + 6;
                        break;
                    }
                case JalvirixDali.SET_MAX_LEVEL_INDEX:              //id = 23;        // (status index 23)
                    {
                        bacId = bacId + 7;
                        break;
                    }
                case JalvirixDali.SET_POWER_ON_LEVEL_INDEX:          //id = 24;    // (status index 24)
                    {
                        bacId = bacId + 8;
                        break;
                    }
                case JalvirixDali.SET_SYSFAILURE_LEVEL_INDEX:        //id = 25;    //(status index 25)
                    {
                        bacId = bacId + 9;
                        break;
                    }
                //-------------- Emergency status------------
                case JalvirixDali.BURN_IN_PERIOD_INDEX:                            //id = 26   (status index 26)
                    {
                        // The emergency status block starts at offset 15. Burn-in period and
                        // emergency failure status both use 15, and from emergency mode on, the
                        // offset rises by one per case up to 32 for the lamp emergency time.
                        bacId = bacId + 15;
                        break;
                    }
                case JalvirixDali.EMG_FAILURE_STATUS_INDEX:                           //id = 27    (status index 27)
                    {
                        bacId = bacId + 15;
                        break;
                    }
                case JalvirixDali.EMG_MODE_INDEX:                               //id = 28     (status index 28)
                    {
                        bacId = bacId + 16;
                        break;
                    }
                case JalvirixDali.EMG_STATUS_INDEX:                                //id = 29  (status index 29)
                    {
                        // For example, INDIVIDUAL on port 1 with ECG index 0 gives base 7000, so
                        // this case yields 7017.
                        bacId = bacId + 17;
                        break;
                    }
                case JalvirixDali.EMG_BATT_CHARGE_INDEX:                    //(status index 30)
                    {
                        bacId = bacId + 18;
                        break;
                    }
                case JalvirixDali.EMG_NEXT_FUNCTEST_TIMING_INDEX:                //id     (status index 31)
                    {
                        bacId = bacId + 19;
                        break;
                    }
                case JalvirixDali.EMG_NEXT_DURTEST_TIMING_INDEX:                  //id=32     (status index 32)
                    {
                        bacId = bacId + 20;
                        break;
                    }
                case JalvirixDali.EMG_FUNCTEST_PERIOD_INDEX:                  //id=33;     (status index 33)
                    {
                        bacId = bacId + 21;
                        break;
                    }
                case JalvirixDali.EMG_DURTEST_PERIOD_INDEX:                  //id=34 (status index 34)
                    {
                        bacId = bacId + 22;
                        break;
                    }
                case JalvirixDali.EMG_EXECUTION_TIMEOUT_INDEX:                  //id=35;     (status index 35)
                    {
                        bacId = bacId + 23;
                        break;
                    }
                case JalvirixDali.EMG_PROLONG_TIME_INDEX:                  //id=36;     (status index 36)
                    {
                        bacId = bacId + 24;
                        break;
                    }
                case JalvirixDali.EMG_DURTEST_RESULT_INDEX:                  //id=37     (status index 37)
                    {
                        bacId = bacId + 25;
                        break;
                    }
                case JalvirixDali.LAMP_TOTAL_OPERATION_TIME_INDEX:                  //id=38     (status index 38)
                    {
                        bacId = bacId + 26;
                        break;
                    }
                // Emergency level and its min and max limits continue the same sequence at 27, 28
                // and 29.
                case JalvirixDali.EMG_EMERGENCY_LEVEL_INDEX:                 //value=39  (status index 39)
                    {
                        bacId = bacId + 27;
                        break;
                    }
                case JalvirixDali.EMG_EMERGENCY_MIN_LEVEL_INDEX:             //value=40  (status index 40)
                    {
                        bacId = bacId + 28;
                        break;
                    }
                case JalvirixDali.EMG_EMERGENCY_MAX_LEVEL_INDEX:             //value=41  (status index 41)
                    {
                        bacId = bacId + 29;
                        break;
                    }
                case JalvirixDali.EMG_RATED_DURATION_INDEX:                     //value=42  (status index 42)
                    {
                        bacId = bacId + 30;
                        break;
                    }
                case JalvirixDali.EMG_FEATURES_INDEX:                           //value=43  (status index 43)
                    {
                        bacId = bacId + 31;
                        break;
                    }
                case JalvirixDali.LAMP_EMERGENCY_TIME_INDEX:                    //value=44  (status index 44)
                    {
                        bacId = bacId + 32;
                        break;
                    }
                //-------------- Emergency commands ------------
                case 45:                                                       //Rest
                    {
                        // The emergency command literals 45 to 53 map to offsets 9 to 17, one per
                        // case. They overlap the status block above: 51 to 53 land on 15 to 17,
                        // the offsets of burn-in period, emergency mode and emergency status.
                        bacId = bacId + 9;
                        break;
                    }
                case 46:                                                       //Inhibit
                    {
                        bacId = bacId + 10;
                        break;
                    }
                case 47:                                                       //Re-Light/Reset Inhibit
                    {
                        bacId = bacId + 11;
                        break;
                    }
                case 48:                                                       //Start Function Test
                    {
                        bacId = bacId + 12;
                        break;
                    }
                case 49:                                                       //Start Duration Test
                    {
                        bacId = bacId + 13;
                        break;
                    }
                case 50:                                                       //Stop Test
                    {
                        bacId = bacId + 14;
                        break;
                    }
                case 51:                                                       //Reset Function Test Done Flag
                    {
                        bacId = bacId + 15;
                        break;
                    }
                case 52:                                                       //Reset Duration Test Done Flag
                    {
                        bacId = bacId + 16;
                        break;
                    }
                case 53:                                                       //Reset Lamp Time
                    {
                        bacId = bacId + 17;
                        break;
                    }
                case 54:                                                       //Store Test Execution Timeout
                    {
                        // The store commands 54 to 58 jump to offsets 21 to 25, the values already
                        // used by the function test interval through the duration test result.
                        bacId = bacId + 21;
                        break;
                    }
                case 55:                                                       //Store Prolong Time
                    {
                        bacId = bacId + 22;
                        break;
                    }
                case 56:                                                       //Store Function Test Interval
                    {
                        bacId = bacId + 23;
                        break;
                    }
                case 57:                                                       //Store Duration Test Interval
                    {
                        bacId = bacId + 24;
                        break;
                    }
                case 58:                                                       //Store Emergency Level
                    {
                        bacId = bacId + 25;
                        break;
                    }
                //-------------- LED signals ------------
                case 59:                                                       //Failure Status
                    {
                        // The LED signals mostly sit above the emergency range, using 38 to 44 in
                        // case order. Dimming curve, reference running and current protector
                        // instead reuse offsets 1 to 3.
                        bacId = bacId + 38;
                        break;
                    }
                case 60:                                                       //Gear Type
                    {
                        bacId = bacId + 39;
                        break;
                    }
                case 61:                                                       //Dimming Curve
                    {
                        bacId = bacId + 1;
                        break;
                    }
                case 62:                                                       //Possible Operating Modes
                    {
                        bacId = bacId + 40;
                        break;
                    }
                case 63:                                                       //Features
                    {
                        bacId = bacId + 41;
                        break;
                    }
                case 64:                                                       //Reference Running
                    {
                        bacId = bacId + 2;
                        break;
                    }
                case 65:                                                       //Current Protector
                    {
                        bacId = bacId + 3;
                        break;
                    }
                case 66:                                                       //Operating Mode
                    {
                        bacId = bacId + 42;
                        break;
                    }
                case 67:                                                       //Fast Fade Time
                    {
                        bacId = bacId + 43;
                        break;
                    }
                case 68:                                                       //Min Fast Fade Time
                    {
                        bacId = bacId + 44;
                        break;
                    }
                case 69:                                                       //Reference System Power
                    {
                        // The LED setters 69 to 71 use offsets 23 to 25, and case 72 uses 31; all
                        // of these are offsets already taken by emergency signals above.
                        bacId = bacId + 23;
                        break;
                    }
                case 70:                                                       //Enable/Disable Current Protector
                    {
                        bacId = bacId + 24;
                        break;
                    }
                case 71:                                                       //Select Dimming Curve
                    {
                        bacId = bacId + 25;
                        break;
                    }
                case 72:                                                       //Store Fast Fade Time
                    {
                        bacId = bacId + 31;
                        break;
                    }
                //-------------- Group signals ------------
                case 73:                                                       //Arc Power Level
                    {
                        // Group signals 73 to 88 add offsets from 6400 upward on top of whatever
                        // base the signal type chose. With GROUP, port 1 and group 3, this case
                        // gives 7060 + 6400 = 13460.
                        bacId = bacId + 6400;
                        break;
                    }
                case 74:                                                       //Arc Power Off / On
                    {
                        bacId = bacId + 6400;
                        break;
                    }
                case 75:                                                       //Step Down / Up
                    {
                        // Step and the two recall commands use 6401 to 6403, and the scene
                        // commands below reuse the same three values.
                        bacId = bacId + 6401;
                        break;
                    }
                case 76:                                                       //Recall Min Level
                    {
                        bacId = bacId + 6402;
                        break;
                    }
                case 77:                                                       //Recall Max Level
                    {
                        bacId = bacId + 6403;
                        break;
                    }
                case 78:                                                       //Go to Scene
                    {
                        bacId = bacId + 6401;
                        break;
                    }
                case 79:                                                       //Store Current Lvl as Scene
                    {
                        bacId = bacId + 6402;
                        break;
                    }
                case 80:                                                       //Clear/Remove Scene
                    {
                        bacId = bacId + 6403;
                        break;
                    }
                case 81:                                                       //Set Fade Time
                    {
                        // The setters run from 6404 to 6409 in the same order as the individual
                        // setters at 4 to 9, so each group setter sits exactly 6400 above its
                        // per-device counterpart.
                        bacId = bacId + 6404;
                        break;
                    }
                case 82:                                                       //Set Fade Rate
                    {
                        bacId = bacId + 6405;
                        break;
                    }
                case 83:                                                       //Set Min Level
                    {
                        bacId = bacId + 6406;
                        break;
                    }
                case 84:                                                       //Set Max Level
                    {
                        bacId = bacId + 6407;
                        break;
                    }
                case 85:                                                       //Set Power-on Level
                    {
                        bacId = bacId + 6408;
                        break;
                    }
                case 86:                                                       //Set System-failure Level
                    {
                        bacId = bacId + 6409;
                        break;
                    }
                case 87:                                                       //Burn-in time Status
                    {
                        // Burn-in status and burn-in time reuse 6400 and 6404, the offsets of arc
                        // power level and the fade time setter.
                        bacId = bacId + 6400;
                        break;
                    }
                case 88:                                                       //Burn-in time
                    {
                        bacId = bacId + 6404;
                        break;
                    }
                //-------------- Broadcast signals ------------
                case 89:                                                       //Arc Power Level
                    {
                        // Broadcast signals mirror the group layout 400 higher, from 6800 to 6809,
                        // with the same reuse pattern. For example, a type other than ERROR,
                        // INDIVIDUAL or GROUP on port 2 with case 97 gives 14000 + 6804 = 20804.
                        bacId = bacId + 6800;
                        break;
                    }
                case 90:                                                       //Arc Power Off / On
                    {
                        bacId = bacId + 6800;
                        break;
                    }
                case 91:                                                       //Step Up / Down
                    {
                        bacId = bacId + 6801;
                        break;
                    }
                case 92:                                                       //Recall Min Level
                    {
                        bacId = bacId + 6802;
                        break;
                    }
                case 93:                                                       //Recall Max Level
                    {
                        bacId = bacId + 6803;
                        break;
                    }
                case 94:                                                       //Go to Scene
                    {
                        bacId = bacId + 6801;
                        break;
                    }
                case 95:                                                       //Store Current Level as Scene
                    {
                        bacId = bacId + 6802;
                        break;
                    }
                case 96:                                                       //Clear/Remove Scene
                    {
                        bacId = bacId + 6803;
                        break;
                    }
                case 97:                                                       //Set Fade Time
                    {
                        bacId = bacId + 6804;
                        break;
                    }
                case 98:                                                       //Set Fade Rate
                    {
                        bacId = bacId + 6805;
                        break;
                    }
                case 99:                                                       //Set Min Level
                    {
                        bacId = bacId + 6806;
                        break;
                    }
                case 100:                                                      //Set Max Level
                    {
                        bacId = bacId + 6807;
                        break;
                    }
                case 101:                                                      //Set Power-on Level
                    {
                        bacId = bacId + 6808;
                        break;
                    }
                case 102:                                                      //Set System-failure Level
                    {
                        bacId = bacId + 6809;
                        break;
                    }
                case 103:                                                      //Burn-in time Status
                    {
                        bacId = bacId + 6800;
                        break;
                    }
                case 104:                                                      //Burn-in time
                    {
                        bacId = bacId + 6804;
                        break;
                    }
                default:
                    {
                        // An index with no case discards the base and returns 0. A known signal
                        // also returns 0 when its base and offset are both 0, for example
                        // INDIVIDUAL on port 0 with ECG index 0 and the status case.
                        bacId = 0;
                        break;
                    }
            }
            return bacId;
        }


        /// <summary>
        /// Get BACNet Objeect Name needed for BACNet Objects
        /// </summary>
        /// <param name="ecgIndex">ECG index corresond valor : from 1 to 64</param>
        /// <param name="signalSpecIndex">idxSignal</param>
        /// <param name="port">port corresponds to port in a ECG, or DALI line</param>
        /// <param name="signalType">Signal type</param>
        /// <param name="mode">Fail signal mode</param>
        /// <returns></returns>
        private string GetBACNameFromIndex(int ecgIndex, int signalSpecIndex, DaliPortType port, DaliSignalType signalType, DALIFailSignalMode mode = DALIFailSignalMode.COMM_BALLAST)
        {
            // The name is built as a scope prefix plus a label. The first letter gives the scope:
            // U for ERROR and INDIVIDUAL, G for GROUP, and B for any other type. After it comes
            // the string from JalvirixDali.GetPortTypeString, then, except for B, ecgIndex padded
            // to two digits. Each branch of the if/else below replaces this first value.
            string bacSignalName = "U" + JalvirixDali.GetPortTypeString(port) + ecgIndex.ToString().PadLeft(2, '0');

            if (signalType == DaliSignalType.ERROR || signalType == DaliSignalType.INDIVIDUAL)
            {
                // PadLeft only pads short values: ecgIndex 5 becomes "05", 64 stays "64", a
                // three-digit value keeps all its digits, and -1 stays "-1". The trailing
                // underscore separates the prefix from the label.
                bacSignalName = "U" + JalvirixDali.GetPortTypeString(port) + ecgIndex.ToString().PadLeft(2, '0') + "_";
            }
            else if (signalType == DaliSignalType.GROUP)
            {
                // For example, GROUP with ecgIndex 3 and case 73 returns "G", the port string,
                // then "03_Arc Power Level".
                bacSignalName = "G" + JalvirixDali.GetPortTypeString(port) + ecgIndex.ToString().PadLeft(2, '0') + "_";
            }
            else
            {
                // The B prefix drops ecgIndex entirely, so all such names on one port share a
                // single prefix and differ only by their label.
                bacSignalName = "B" + JalvirixDali.GetPortTypeString(port) + "_";
            }

            // The cases cover the same signal indices as GetBACInstanceFromECG, so every signal
            // that gets a nonzero-capable instance there also gets a label here. Labels are shared
            // across scopes, and the scope shows only through the prefix.
            switch (signalSpecIndex)
            {
                case JalvirixDali.STATUS_INDEX:              //error
                    {
                        // Only the status case looks at mode. Any value other than the enum's zero
                        // value gives the short communication label, and the zero value gives the
                        // combined label. Which one the declared default COMM_BALLAST produces
                        // depends on whether it is that zero value.
                        if (mode != default(DALIFailSignalMode))
                        {
                            return bacSignalName + "Comm. Error";
                        }
                        else
                        {
                            return bacSignalName + "CommErr, Ballast/Lamp Fail";
                        }
                    }
                case JalvirixDali.UPDATE_CONTROLGEAR_STATUS_INDEX:
                    {
                        // This label does not depend on mode, even though the status case above
                        // does.
                        return bacSignalName + "Update All ECG Status";
                    }
                case 2:
                    {
                        return bacSignalName + "Ballast Status";
                    }
                case JalvirixDali.ACTUAL_LEVEL_INDEX:        //value
                    {
                        return bacSignalName + "Actual Level";
                    }
                case 4:
                    {
                        return bacSignalName + "Device Type";
                    }
                case JalvirixDali.PHYSICAL_MIN_LEVEL_INDEX:  //id = 5;
                    {
                        return bacSignalName + "Physical Minimum Level";
                    }
                case JalvirixDali.MIN_LEVEL_INDEX:           //id = 6; //-->config MIN VALUE
                    {
                        return bacSignalName + "Min Level";
                    }
                case JalvirixDali.MAX_LEVEL_INDEX:           //id = 7; //-->config MAX VALUE
                    {
                        return bacSignalName + "Max Level";
                    }
                case JalvirixDali.POWER_ON_LEVEL_INDEX:      //id = 8;
                    {
                        return bacSignalName + "Power On Level";
                    }
                case JalvirixDali.SYSTEM_FAILURE_LEVEL_INDEX:    //id = 9;
                    {
                        return bacSignalName + "System Failure Level";
                    }
                case JalvirixDali.FADE_TIME_INDEX:              //value
                    {
                        return bacSignalName + "Fade Time";
                    }
                case JalvirixDali.FADE_RATE_INDEX:              //value
                    {
                        return bacSignalName + "Fade Rate";
                    }
                // These command labels match those of the group cases 73 to 80 word for word. An
                // individual command and a group command with the same label are therefore told
                // apart only by the U or G prefix.
                case JalvirixDali.ARC_POWER_LEVEL_INDEX:     //value
                    {
                        return bacSignalName + "Arc Power Level";
                    }
                case JalvirixDali.ARC_POWER_ONOFF_INDEX:     //value
                    {
                        return bacSignalName + "Arc Power Off / On";
                    }
                case JalvirixDali.STEP_UP_DOWN_INDEX:               //value
                    {
                        return bacSignalName + "Step Down / Up";
                    }
                case JalvirixDali.RECALL_MIN_LEVEL_INDEX:           //value
                    {
                        return bacSignalName + "Recall Min Level";
                    }
                case JalvirixDali.RECALL_MAX_LEVEL_INDEX:           //value
                    {
                        return bacSignalName + "Recall Max Level";
                    }
                case JalvirixDali.GOTO_SCENE_INDEX:                 //value
                    {
                        return bacSignalName + "Go to Scene";
                    }
                case JalvirixDali.STORE_CURRLEVEL_ASSCENE_INDEX:    //value
                    {
                        return bacSignalName + "Store Current Lvl as Scene";
                    }
                case JalvirixDali.CLEAR_REMOVE_SCENE_INDEX:          //value
                    {
                        return bacSignalName + "Clear/Remove Scene";
                    }
                case JalvirixDali.ADD_ECG_TO_GROUP_INDEX:          //value   (status index 105)
                    {
                        // The prefix depends only on signalType, not on which case matches, so
                        // with a GROUP type this label reads G, the port string, the padded index
                        // and then "_Add to DALI Group".
                        return bacSignalName + "Add to DALI Group";
                    }
                case JalvirixDali.REM_ECG_FROM_GROUP_INDEX:          //value   (status index 106)
                    {
                        return bacSignalName + "Remove from DALI Group";
                    }

                //--------- CONFIGURATION PARAMETERS ---------------------
                case JalvirixDali.SET_FADE_TIME_INDEX:              //id = 20;      //--> config FADES values
                    {
                        // Setter labels are reused verbatim by the group cases 81 to 86 and the
                        // broadcast cases 97 to 102.
                        return bacSignalName + "Set Fade Time";
                    }
                case JalvirixDali.SET_FADE_RATE_INDEX:              //id = 21;
                    {
                        return bacSignalName + "Set Fade Rate";
                    }
                case JalvirixDali.SET_MIN_LEVEL_INDEX:              //id = 22; //-->config MIN VALUE
                    {
                        return bacSignalName + "Set Min Level";
                    }
                case JalvirixDali.SET_MAX_LEVEL_INDEX:              //id = 23; //-->config MAX VALUE
                    {
                        return bacSignalName + "Set Max Level";
                    }
                case JalvirixDali.SET_POWER_ON_LEVEL_INDEX:          //id = 24;
                    {
                        return bacSignalName + "Set Power-on Level";
                    }
                case JalvirixDali.SET_SYSFAILURE_LEVEL_INDEX:        //id = 25;
                    {
                        return bacSignalName + "Set System-failure Level";
                    }
                //-------------- Emergency status------------
                case JalvirixDali.BURN_IN_PERIOD_INDEX:                            //id = 26
                    {
                        return bacSignalName + "Burn-in time period";
                    }
                case JalvirixDali.EMG_FAILURE_STATUS_INDEX:                           //id = 27
                    {
                        // EMG_FAILURE_STATUS_INDEX and LED case 59 share the label Failure Status,
                        // and EMG_FEATURES_INDEX and case 63 share Features. Under the same
                        // signalType, port and ecgIndex, each pair produces identical names.
                        return bacSignalName + "Failure Status";
                    }
                case JalvirixDali.EMG_MODE_INDEX:                               //id = 28
                    {
                        return bacSignalName + "Emergency Mode";
                    }
                case JalvirixDali.EMG_STATUS_INDEX:                                //id = 29
                    {
                        return bacSignalName + "Emergency Status";
                    }
                case JalvirixDali.EMG_BATT_CHARGE_INDEX:                    //id = 30
                    {
                        return bacSignalName + "Emergency Battery Charge";
                    }
                case JalvirixDali.EMG_NEXT_FUNCTEST_TIMING_INDEX:                //id = 31
                    {
                        return bacSignalName + "Next Function Test";
                    }
                case JalvirixDali.EMG_NEXT_DURTEST_TIMING_INDEX:                  //id=32;
                    {
                        return bacSignalName + "Next Duration Test";
                    }
                case JalvirixDali.EMG_FUNCTEST_PERIOD_INDEX:                  //id=33;
                    {
                        return bacSignalName + "Function Test Interval";
                    }
                case JalvirixDali.EMG_DURTEST_PERIOD_INDEX:                  //id=34;
                    {
                        return bacSignalName + "Duration Test Interval";
                    }
                case JalvirixDali.EMG_EXECUTION_TIMEOUT_INDEX:                  //id=35;
                    {
                        return bacSignalName + "Test Execution Timeout";
                    }
                case JalvirixDali.EMG_PROLONG_TIME_INDEX:                  //id=36;
                    {
                        return bacSignalName + "Prolong Time";
                    }
                case JalvirixDali.EMG_DURTEST_RESULT_INDEX:                  //id=37
                    {
                        return bacSignalName + "Duration Test Result";
                    }
                case JalvirixDali.LAMP_TOTAL_OPERATION_TIME_INDEX:                  //id=38
                    {
                        return bacSignalName + "Lamp Total Operation Time";
                    }
                case JalvirixDali.EMG_EMERGENCY_LEVEL_INDEX:                 //value=39
                    {
                        return bacSignalName + "Emergency Level";
                    }
                case JalvirixDali.EMG_EMERGENCY_MIN_LEVEL_INDEX:             //value=40
                    {
                        return bacSignalName + "Emergency Min Level";
                    }
                case JalvirixDali.EMG_EMERGENCY_MAX_LEVEL_INDEX:             //value=41
                    {
                        return bacSignalName + "Emergency Max Level";
                    }
                case JalvirixDali.EMG_RATED_DURATION_INDEX:                     //value=42
                    {
                        return bacSignalName + "Rated Duration";
                    }
                case JalvirixDali.EMG_FEATURES_INDEX:                           //value=43
                    {
                        return bacSignalName + "Features";
                    }
                case JalvirixDali.LAMP_EMERGENCY_TIME_INDEX:                    //value=44
                    {
                        return bacSignalName + "Lamp Emergency Time";
                    }
                //-------------- Emergency commands ------------
                case 45:
                    {
                        return bacSignalName + "Rest";
                    }
                case 46:
                    {
                        return bacSignalName + "Inhibit";
                    }
                case 47:
                    {
                        return bacSignalName + "Re-Light/Reset Inhibit";
                    }
                case 48:
                    {
                        return bacSignalName + "Start Function Test";
                    }
                case 49:
                    {
                        return bacSignalName + "Start Duration Test";
                    }
                case 50:
                    {
                        return bacSignalName + "Stop Test";
                    }
                case 51:
                    {
                        // Cases 51, 52, 54, 56, 57 and 70 return the abbreviations T., Fl. and
                        // Curr. Prot. as written, so any code matching on these names must use the
                        // abbreviated text.
                        return bacSignalName + "Reset Function T. Done Fl.";
                    }
                case 52:
                    {
                        return bacSignalName + "Reset Duration T. Done Fl.";
                    }
                case 53:
                    {
                        return bacSignalName + "Reset Lamp Time";
                    }
                case 54:
                    {
                        return bacSignalName + "Store T. Execution Timeout";
                    }
                case 55:
                    {
                        return bacSignalName + "Store Prolong Time";
                    }
                case 56:
                    {
                        return bacSignalName + "Store Function T. Interval";
                    }
                case 57:
                    {
                        return bacSignalName + "Store Duration T. Interval";
                    }
                case 58:
                    {
                        return bacSignalName + "Store Emergency Level";
                    }
                //-------------- LED signals ------------
                case 59:
                    {
                        return bacSignalName + "Failure Status";
                    }
                case 60:
                    {
                        return bacSignalName + "Gear Type";
                    }
                case 61:
                    {
                        return bacSignalName + "Dimming Curve";
                    }
                case 62:
                    {
                        return bacSignalName + "Possible Operating Modes";
                    }
                case 63:
                    {
                        return bacSignalName + "Features";
                    }
                case 64:
                    {
                        return bacSignalName + "Reference Running";
                    }
                case 65:
                    {
                        return bacSignalName + "Current Protector";
                    }
                case 66:
                    {
                        return bacSignalName + "Operating Mode";
                    }
                case 67:
                    {
                        return bacSignalName + "Fast Fade Time";
                    }
                case 68:
                    {
                        return bacSignalName + "Min Fast Fade Time";
                    }
                case 69:
                    {
                        return bacSignalName + "Reference System Power";
                    }
                case 70:
                    {
                        return bacSignalName + "Enable/Disable Curr. Prot.";
                    }
                case 71:
                    {
                        return bacSignalName + "Select Dimming Curve";
                    }
                case 72:
                    {
                        return bacSignalName + "Store Fast Fade Time";
                    }
                //-------------- Group signals ------------
                case 73:
                    {
                        // The group labels repeat the individual command labels, including Step
                        // Down / Up.
                        return bacSignalName + "Arc Power Level";
                    }
                case 74:
                    {
                        return bacSignalName + "Arc Power Off / On";
                    }
                case 75:
                    {
                        return bacSignalName + "Step Down / Up";
                    }
                case 76:
                    {
                        return bacSignalName + "Recall Min Level";
                    }
                case 77:
                    {
                        return bacSignalName + "Recall Max Level";
                    }
                case 78:
                    {
                        return bacSignalName + "Go to Scene";
                    }
                case 79:
                    {
                        return bacSignalName + "Store Current Lvl as Scene";
                    }
                case 80:
                    {
                        return bacSignalName + "Clear/Remove Scene";
                    }
                case 81:
                    {
                        return bacSignalName + "Set Fade Time";
                    }
                case 82:
                    {
                        return bacSignalName + "Set Fade Rate";
                    }
                case 83:
                    {
                        return bacSignalName + "Set Min Level";
                    }
                case 84:
                    {
                        return bacSignalName + "Set Max Level";
                    }
                case 85:
                    {
                        return bacSignalName + "Set Power-on Level";
                    }
                case 86:
                    {
                        return bacSignalName + "Set System-failure Level";
                    }
                case 87:
                    {
                        return bacSignalName + "Burn-in time Status";
                    }
                case 88:
                    {
                        return bacSignalName + "Burn-in time";
                    }
                //-------------- Broadcast signals ------------
                case 89:
                    {
                        return bacSignalName + "Arc Power Level";
                    }
                case 90:
                    {
                        return bacSignalName + "Arc Power Off / On";
                    }
                case 91:
                    {
                        // Unlike the group and individual cases, the broadcast step label reads
                        // Step Up / Down, and case 95 spells out Store Current Level as Scene in
                        // full.
                        return bacSignalName + "Step Up / Down";
                    }
                case 92:
                    {
                        return bacSignalName + "Recall Min Level";
                    }
                case 93:
                    {
                        return bacSignalName + "Recall Max Level";
                    }
                case 94:
                    {
                        return bacSignalName + "Go to Scene";
                    }
                case 95:
                    {
                        return bacSignalName + "Store Current Level as Scene";
                    }
                case 96:
                    {
                        return bacSignalName + "Clear/Remove Scene";
                    }
                case 97:
                    {
                        return bacSignalName + "Set Fade Time";
                    }
                case 98:
                    {
                        return bacSignalName + "Set Fade Rate";
                    }
                case 99:
                    {
                        return bacSignalName + "Set Min Level";
                    }
                case 100:
                    {
                        return bacSignalName + "Set Max Level";
                    }
                case 101:
                    {
                        return bacSignalName + "Set Power-on Level";
                    }
                case 102:
                    {
                        return bacSignalName + "Set System-failure Level";
                    }
                case 103:
                    {
                        return bacSignalName + "Burn-in time Status";
                    }
                case 104:
                    {
                        return bacSignalName + "Burn-in time";
                    }
            }
            // An index outside every case returns an empty string rather than a prefix-only name.
            // This matches the 0 that GetBACInstanceFromECG returns for an unknown index.
            return "";

        }

        /// <summary>
        /// Creates the BACnet side and then the DALI side of one DALI group on portIndex, fourteen
        /// objects each, with matching signal constants in matching order. A configID of -1 appends
        /// after the objects already in each collection. Any other value is used as the first index
        /// of both sequences, which then run from configID to configID + 13. group.index is read on
        /// every call, so group must not be null.
        /// </summary>
        private void CreateSignalsWithParamsGroup(int portIndex, DaliGroup group, int configID)
         {
             // internalIndex is a running counter: each create call takes its current value
             // through the post-increment and leaves it one higher for the next call.
             int internalIndex = 0;

             if (configID == -1)
             {
                 // When appending, the start is the current count. If mInternal._bacObjects
                 // already holds 10 objects, the BACnet objects get indices 10 to 23.
                 internalIndex = mInternal._bacObjects.Count;
             }
             else
             {
                 // A fixed configID is not checked against the collection size or against existing
                 // entries; it goes straight to CreateDALIBacNetObject as the first index.
                 internalIndex = configID;
             }
 
             // All fourteen BACnet objects created below get the GROUP signal type.
             DaliSignalType type = DaliSignalType.GROUP;

             #region Create BACNet Objects from DALI Signal specs

             // Level-style objects are created as BacnetType.AO and pass a SIG_BAC_DALI_BDCAST
             // constant and 255 as their last two arguments.
             CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_ARCPOWER_LVL, portIndex, internalIndex++, type, QuameTix.Protocols.BAC.BacnetType.AO, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);  
             // The four BO objects pass -1 in place of that constant, and the values 2, 3, 4 and 5
             // as the last argument, in call order.
             CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_ARC_POWERONOFF, portIndex, internalIndex++, type, QuameTix.Protocols.BAC.BacnetType.BO, true, -1, 2);
             CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_STEP_UPDOWN, portIndex, internalIndex++, type, QuameTix.Protocols.BAC.BacnetType.BO, true, -1, 3);
             CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_RECALL_MINLEVEL, portIndex, internalIndex++, type, QuameTix.Protocols.BAC.BacnetType.BO, true, -1, 4);
             CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_RECALL_MAXLEVEL, portIndex, internalIndex++, type, QuameTix.Protocols.BAC.BacnetType.BO, true, -1, 5);

             // The three scene objects and the fade time and fade rate setters pass
             // SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE as the second-to-last argument. The level
             // setters from SET_MINLVL on pass SIG_BAC_DALI_BDCAST_SET_FADETIME, like the arc
             // power level object.
             CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_GOTO_SCENE, portIndex, internalIndex++, type, QuameTix.Protocols.BAC.BacnetType.AO, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);
             CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_STORE_CURRLEVAN_ASSCENE, portIndex, internalIndex++, type, QuameTix.Protocols.BAC.BacnetType.AO, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);
             CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_CLEARREMOVE_SCENE, portIndex, internalIndex++, type, QuameTix.Protocols.BAC.BacnetType.AO, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);
             CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_SET_FADETIME, portIndex, internalIndex++, type, QuameTix.Protocols.BAC.BacnetType.AO, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);
             CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_SET_FADERATE, portIndex, internalIndex++, type, QuameTix.Protocols.BAC.BacnetType.AO, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255);
             // The last four setters complete the fourteenth BACnet index. After the fourteenth
             // call, internalIndex is start + 14, but it is reset before the DALI side uses it.
             CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_SET_MINLVL, portIndex, internalIndex++, type, QuameTix.Protocols.BAC.BacnetType.AO, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);
             CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_SET_MAXLVL, portIndex, internalIndex++, type, QuameTix.Protocols.BAC.BacnetType.AO, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);
             CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_SET_POWERON_LVLTIME, portIndex, internalIndex++, type, QuameTix.Protocols.BAC.BacnetType.AO, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);
             CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_SET_SYSFAILURE_LVL, portIndex, internalIndex++, type, QuameTix.Protocols.BAC.BacnetType.AO, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255);

             #endregion

             #region M2D Commands (from BACNet to DALI)

             // The DALI sequence restarts its counter from mExternal._dlObjects.Count, independent
             // of how many BACnet objects exist, so the two collections can give different indices
             // to objects of the same signal. With a fixed configID, both sequences start at the
             // same value.
             if (configID == -1)
             {
                 internalIndex = mExternal._dlObjects.Count;
             }
             else
             {
                 internalIndex = configID;
             }

             // Each DALI object passes -1 in the third and fifth arguments, group.index in the
             // fourth, and the flags false, true, false. It also passes a code that rises by one
             // from 128 for arc power level to 141 for the system-failure setter, the signal
             // constant in the same order as the BACnet calls, GROUP, and DaliReadType.NONE.
             mExternal.CreateDaliObject(internalIndex++, portIndex, -1, group.index, -1, false, true, false, 128, SIG_BAC_DALI_GROUP_ARCPOWER_LVL, DaliSignalType.GROUP, DaliReadType.NONE); //VALUE

             //Commands params:
             mExternal.CreateDaliObject(internalIndex++, portIndex, -1, group.index, -1, false, true, false, 129, SIG_BAC_DALI_GROUP_ARC_POWERONOFF, DaliSignalType.GROUP, DaliReadType.NONE); //VALUE
             // A new group signal needs a call on both sides at the same position and the next
             // free code, so that the BACnet and DALI indices line up when configID fixes the
             // start.
             mExternal.CreateDaliObject(internalIndex++, portIndex, -1, group.index, -1, false, true, false, 130, SIG_BAC_DALI_GROUP_STEP_UPDOWN, DaliSignalType.GROUP, DaliReadType.NONE); //VALUE
             mExternal.CreateDaliObject(internalIndex++, portIndex, -1, group.index, -1, false, true, false, 131, SIG_BAC_DALI_GROUP_RECALL_MINLEVEL, DaliSignalType.GROUP, DaliReadType.NONE); //VALUE
             mExternal.CreateDaliObject(internalIndex++, portIndex, -1, group.index, -1, false, true, false, 132, SIG_BAC_DALI_GROUP_RECALL_MAXLEVEL, DaliSignalType.GROUP, DaliReadType.NONE); //VALUE
             
             // The scene commands use codes 133 to 135, directly after the recall commands with no
             // gap.
             mExternal.CreateDaliObject(internalIndex++, portIndex, -1, group.index, -1, false, true, false, 133, SIG_BAC_DALI_GROUP_GOTO_SCENE, DaliSignalType.GROUP, DaliReadType.NONE); //VALUE
             mExternal.CreateDaliObject(internalIndex++, portIndex, -1, group.index, -1, false, true, false, 134, SIG_BAC_DALI_GROUP_STORE_CURRLEVAN_ASSCENE, DaliSignalType.GROUP, DaliReadType.NONE); //VALUE
             mExternal.CreateDaliObject(internalIndex++, portIndex, -1, group.index, -1, false, true, false, 135, SIG_BAC_DALI_GROUP_CLEARREMOVE_SCENE, DaliSignalType.GROUP, DaliReadType.NONE); //VALUE

             // The setters finish the run at codes 136 to 141. After the last call, internalIndex
             // is one past the final DALI index and is neither returned nor stored.
             mExternal.CreateDaliObject(internalIndex++, portIndex, -1, group.index, -1, false, true, false, 136, SIG_BAC_DALI_GROUP_SET_FADETIME, DaliSignalType.GROUP, DaliReadType.NONE); //VALUE
             mExternal.CreateDaliObject(internalIndex++, portIndex, -1, group.index, -1, false, true, false, 137, SIG_BAC_DALI_GROUP_SET_FADERATE, DaliSignalType.GROUP, DaliReadType.NONE); //VALUE
             mExternal.CreateDaliObject(internalIndex++, portIndex, -1, group.index, -1, false, true, false, 138, SIG_BAC_DALI_GROUP_SET_MINLVL, DaliSignalType.GROUP, DaliReadType.NONE); //VALUE
             mExternal.CreateDaliObject(internalIndex++, portIndex, -1, group.index, -1, false, true, false, 139, SIG_BAC_DALI_GROUP_SET_MAXLVL, DaliSignalType.GROUP, DaliReadType.NONE); //VALUE
             mExternal.CreateDaliObject(internalIndex++, portIndex, -1, group.index, -1, false, true, false, 140, SIG_BAC_DALI_GROUP_SET_POWERON_LVLTIME, DaliSignalType.GROUP, DaliReadType.NONE); //VALUE
             mExternal.CreateDaliObject(internalIndex++, portIndex, -1, group.index, -1, false, true, false, 141, SIG_BAC_DALI_GROUP_SET_SYSFAILURE_LVL, DaliSignalType.GROUP, DaliReadType.NONE); //VALUE

             #endregion
         }
        
    }        
}
