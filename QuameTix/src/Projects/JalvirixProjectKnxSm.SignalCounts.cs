using System;
using System.Collections.Generic;
using System.Linq;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.Internal.HVAC;
using QuameTix.Protocols.SM;
using System.Windows.Forms;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectKnxSm : JalvirixProject
    {
        #region DptStrings
        //These values are only use with data coming from the untis, signal control is fixed as 
        //  1.5.
        //  1.001 switch for binary signals
        //  5.x (8-bit, Unsigned Value) 
        //  1.100 cooling/heating
        //  5.001 percentage (0..100%)
        //  5.010 counter pulses (0..255)
        //  9.001 temperature (ºC)
        //  8.x  (2-byte, Signed Value)
        //  1.002 boolean
        //  1.015 reset

        private string GetDPTString(int iuIndex, int ouIndex, int signalSpecIndex)
        {
                 // Unit and outdoor unit indexes of -1 mark a broadcast signal. In that case the
                 // spec index is read as a BroadcastSignalSpec value.
                 if ((iuIndex == -1) && (ouIndex == -1))
                 {
                     switch (signalSpecIndex)
                     {
                         case (int)BroadcastSignalSpec.DPT5DPT20Alarm:
                             return "1.005: alarm";
                         case (int)BroadcastSignalSpec.ControllerON:
                             return "1.001: switch";
                         case (int)BroadcastSignalSpec.DPT5DPT20ControlMode:
                             return "20.105: HVAC ContrMode";
                         case (int)BroadcastSignalSpec.DPT5BroadcastFixMode:
                             return "5.x: (8-bit, Unsigned Value)";
                         case (int)BroadcastSignalSpec.DPT5BroadcastFuntionalityMode:
                             return "5.x: (8-bit, Unsigned Value)";
                         case (int)BroadcastSignalSpec.DPT5BroadcastNightMode:
                             return "5.x: (8-bit, Unsigned Value)";
                         case (int)BroadcastSignalSpec.DayNight:
                             return "1.001: switch";
                         case (int)BroadcastSignalSpec.EmergencyOverride:
                             return "1.001: switch";
                         case (int)BroadcastSignalSpec.OutdoorTemp:
                             return "9.001: temperature (ºC)";
                         case (int)BroadcastSignalSpec.ResetAlarm:
                             return "1.001: switch";
                         case (int)BroadcastSignalSpec.HumidityOverride:
                             return "1.001: switch";
                         default:
                             return "1.001: switch";
                     }
                 }
                 else if (ouIndex == -1)
                 {
                 // For unit signals the spec index is a position in a fixed table of unit signals,
                 // so the case ranges here must follow that table order. An index outside 0..122
                 // falls through and returns an empty string.
                 switch (signalSpecIndex)
                 {
                     case 0: case 1:
                         return "1.001: switch";
                     case 2: case 3:
                         return "20.105: HVAC ContrMode";
                     case 4: case 5: case 6: case 7:
                         return "5.x: (8-bit, Unsigned Value)";
                     case 8: case 9:
                         return "1.100: cooling/heating";
                     case 10: case 11:
                         return "5.001: percentage (0..100%)";
                     case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                     case 19: case 20: case 21: case 22: case 23: case 24: case 25:
                         return "1.001: switch";
                     case 26: case 27:
                         return "5.010: counter pulses (0..255)";
                     case 28: case 29:
                         return "5.001: percentage (0..100%)";
                     case 30: case 31: case 32: case 33: case 34:
                     case 35: case 36: case 37: case 38: case 39:
                         return "1.001: switch";
                     case 40: case 41: case 42: case 43: case 44: case 45: case 46:
                     case 47: case 48: case 49: case 50: case 51: case 52:
                         return "9.001: temperature (ºC)";
                     case 53: case 54: case 55:
                         return "8.x: (2-byte, Signed Value)";
                     case 56:
                         return "1.005: alarm";
                     case 57:
                         return "1.015: reset";
                     case 58:
                         return "5.x: (8-bit, Unsigned Value)";
                     case 59: case 60:
                         return "1.002: boolean";
                     case 61:
                         return "1.001: switch";
                     case 62:
                         return "5.x: (8-bit, Unsigned Value)";
                     case 63: case 64:
                         return "1.001: switch";
                     case 65: case 66: case 67: case 68:
                         return "5.x: (8-bit, Unsigned Value)";
                     case 69: case 70: case 71: case 72: case 73: case 74: case 75: case 76:
                         return "1.001: switch";
                     case 77: case 78: case 79: case 80: case 81: case 82: case 83: case 84: case 85:
                     case 86: case 87: case 88: case 89: case 90: case 91: case 92: case 93: case 94:
                         return "9.001: temperature (ºC)";
                     case 95: case 96:
                         return "1.001: switch";
                     case 97: case 98:
                         return "5.x: (8-bit, Unsigned Value)";
                     case 99: case 100: case 101: case 102: case 103: case 104: case 105: case 106:
                         return "1.001: switch";
                     case 107: case 108:
                         return "5.x: (8-bit, Unsigned Value)";
                     case 109: case 110:
                         return "5.001: percentage (0..100%)";
                     case 111: case 112: case 113: case 114: case 115:
                     case 116: case 117: case 118: case 119: case 120:
                         return "1.001: switch";
                     case 121: case 122:
                         return "5.x: (8-bit, Unsigned Value)";
                 }//switch UNIT Signal
             }
             else
             {
                 // Any signal with an outdoor unit index other than -1 is labelled as an alarm,
                 // whatever its spec index.
                 return "1.005: alarm"; //Outdoor unit signals
             }
             // This is reached only when a unit signal index matches no case in the table.
             return ""; //In case of not finding the correct internal signal ID
        }
        #endregion DptStrings

        /// <summary>
        /// Counts the KNX/SM signals that one unit will need for its type and the current operating
        /// mode, fan speed and temperature sensor settings. Callers use this count to shift IDs
        /// before the unit's objects are inserted, so every branch here must match what the
        /// creation code builds.
        /// </summary>
        private int GetSignalsToAdd(SMUnit unit, OperatingMode opMode, FanSpeed fanSpeed, KnxTempSensor knxTempSensor)
        {
            int signalsToAdd = 0;

            // ERV units get none of the setpoint or mode signals.
            if (unit.type != SmUnitType.ERV)
            {
                signalsToAdd++; //First Signal Setpoint
                signalsToAdd++; //First Signal Setpoint Status
                if(unit.type != SmUnitType.HT)
                { 
                    signalsToAdd++; //First Signal SetpointStandby
                    signalsToAdd++; //First Signal SetpointStandby Status
                    if (opMode.Dpt1100Enabled)
                    {
                        signalsToAdd++; //3 Signals Cool/Heat (DPT1.100)
                        signalsToAdd++; //3 Signals Cool/Heat (DPT1.100) Status
                    }

                }
                if (opMode.Dpt5001Enabled)
                {
                    signalsToAdd++; //Heat mode & ON (DPT5.001 %)
                    if (unit.type != SmUnitType.HT) signalsToAdd++; //Cool mode & ON (DPT5.001 %)
                }
                //In the case of 5.x, we need to insert the bits to select functionality 
                if (opMode.BitControlEnabled && opMode.BitStatusEnabled)
                {
                    if (unit.type == SmUnitType.IU || unit.type == SmUnitType.EHS || unit.type == SmUnitType.AHU ||
                        unit.type == SmUnitType.ERV_PLUS)
                    {
                        signalsToAdd++; //2 Signals Cool (DPT 1.100) //2 commands and 1 status but different DPT Sub
                        signalsToAdd++; //2 Signals Cool (DPT 1.100) //Status
                    }
                    if (unit.type != SmUnitType.HT)
                    { 
                        signalsToAdd++; //2 Signals ModeFix Cool
                        signalsToAdd++; //2 Signals ModeFix Heat
                        signalsToAdd++; //2 Signals ModeFix Dry
                        signalsToAdd++; //2 Signals ModeFix Fan
                    }
                    if ( unit.type == SmUnitType.IU ||  unit.type == SmUnitType.AHU)
                    { 
                        signalsToAdd++; //3 Signals ModeFix Cool
                        signalsToAdd++; //3 Signals ModeFix Heat
                        signalsToAdd++; //3 Signals ModeFix Dry
                        signalsToAdd++; //3 Signals ModeFix Fan
                    }
                    
                }else if (opMode.BitControlEnabled)
                {
                    if (unit.type == SmUnitType.IU || unit.type == SmUnitType.EHS || unit.type == SmUnitType.AHU ||
                        unit.type == SmUnitType.ERV_PLUS)
                    {
                        signalsToAdd++; //1 Signals Cool (1.100)
                    }
                    if (unit.type != SmUnitType.HT)
                    { 
                        signalsToAdd++; //1 Signals ModeFix Cool
                        signalsToAdd++; //1 Signals ModeFix Heat
                    }
                    if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
                    {
                        signalsToAdd++; //2 Signals ModeFix Dry
                        signalsToAdd++; //2 Signals ModeFix Fan
                    }
                }
                else if (opMode.BitStatusEnabled)
                {
                    if (unit.type == SmUnitType.IU || unit.type == SmUnitType.EHS || unit.type == SmUnitType.AHU ||
                        unit.type == SmUnitType.ERV_PLUS)
                    {
                        signalsToAdd++; //1 Signals Cool (1.100) Status
                    }
                    if (unit.type != SmUnitType.HT)
                    { 
                        signalsToAdd++; //1 Signals ModeFix Cool Status
                        signalsToAdd++; //1 Signals ModeFix Heat Status
                    }
                    if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
                    {
                        signalsToAdd++; //2 Signals ModeFix Dry Status
                        signalsToAdd++; //2 Signals ModeFix Fan Status
                    }
                }

                if(unit.type == SmUnitType.CHILLER)
                {
                    signalsToAdd += opMode.BitControlEnabled ? 2 : 0; //Cool and heat storage mode (DPT1.001)
                    signalsToAdd += opMode.BitStatusEnabled ? 2 : 0; //Cool and heat storage mode (DPT1.001) Status

                }
            }

            if (unit.type == SmUnitType.IU)
            { 
                signalsToAdd++; //2 Signal Can DPT only COOL or HEAT
                signalsToAdd++; //2 Signal Can DPT only COOL or HEAT Status
                signalsToAdd++; //2 Signal Can DPT only COOL or HEAT Changed
                signalsToAdd++; //2 Signal Can DPT only COOL or HEAT Changed Status
            }

            if (unit.type == SmUnitType.IU)
            {
                //Is DPT1.1 Fan number fixed - These commands are pointless
                if (fanSpeed.DptValue == DptFanSpeed.DPT_VALUE1)
                {
                    signalsToAdd++; //1 Signal Fan Speed 1
                    signalsToAdd++; //1 Signal Fan Speed 1 Status
                }
                if (fanSpeed.DptValue == DptFanSpeed.DPT_5001)
                {
                    signalsToAdd++; //2 Signals Fan Speed 2
                    signalsToAdd++; //2 Signals Fan Speed 2 Status
                }
                if (fanSpeed.BitControlEnabled && fanSpeed.BitStatusEnabled)
                {
                    signalsToAdd++; //2 Signals Fan Speed Up
                    signalsToAdd++; //2 Signals Fan Speed Down
                    signalsToAdd++; //2 Signals Fan Speed Up Status
                    signalsToAdd++; //2 Signals Fan Speed Down Status
                    signalsToAdd++; //4 Signal Fan Speed Auto
                    signalsToAdd++; //4 Signal Fan Speed Auto Status
                }
                else if (fanSpeed.BitControlEnabled)
                {
                    signalsToAdd++; //2 Signals Fan Speed Up
                    signalsToAdd++; //2 Signals Fan Speed Down
                    signalsToAdd++; //3 Signal Fan Speed Auto
                }
                else if (fanSpeed.BitStatusEnabled)
                {
                    signalsToAdd++; //2 Signals Fan Speed Up Status
                    signalsToAdd++; //2 Signals Fan Speed Down Status
                    signalsToAdd++; //3 Signal Fan Speed Auto Status
                }
                if (fanSpeed.AutoEnabled)
                {
                    signalsToAdd++; //Fan Speed Auto Enabled
                    // Fan Speed Auto Enabled counts two signals.
                    signalsToAdd++; 
                }

            }

            if (unit.type == SmUnitType.IU)
            { 
                signalsToAdd++; //Vane (DPT1.00) (fixed DPT, IU, FH)
                signalsToAdd++; //Vane (DPT1.00) Status (fixed DPT, IU, FH)
            }
            if (unit.type == SmUnitType.IU)
            {
                signalsToAdd++; //Vane (DPT5.X) Placeholder
                signalsToAdd++; //Vane (DPT5.X) Placeholder Status
            }

            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || (unit.type == SmUnitType.EHS && unit.tempSensor == SmTempSensor.ENABLED))
            {
                signalsToAdd++; //RIT temp
                signalsToAdd++; //OAT temp
                signalsToAdd++; //IOT temp

                if (knxTempSensor.Enabled)
                {
                    signalsToAdd++; //CIT temp
                }
            }

            if (unit.type == SmUnitType.IU)
            {
                signalsToAdd++; //Inlet temp
                signalsToAdd++; //Coil temp
            }
            else if (unit.type == SmUnitType.AHU)
            {
                signalsToAdd++; //Inlet temp
                signalsToAdd++; //Outlet temp
            }

            if (unit.type == SmUnitType.IU)
            {
                signalsToAdd++; //OU Discharge temp
                signalsToAdd++; //OU Suction temp
            }
            else if (unit.type == SmUnitType.AHU)
            {
                signalsToAdd++; //OU Discharge temp
                signalsToAdd++; //OU Suction temp
            }

            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
            {
                signalsToAdd++; //OU Outdoor temp
            }

            // Every unit type gets the general alarm, errors, both alarm groups and energy
            // signals, so the result is never below 5.
            signalsToAdd++; //General alarm

            if (unit.type == SmUnitType.CHILLER)
            {
                signalsToAdd++; //Vane nuber groups
                signalsToAdd++; //Vane broadcast fix mode
            }

            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                signalsToAdd++; //Filter cycle
            }

            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                signalsToAdd++; //External control
            }

            signalsToAdd++; //Errors
            signalsToAdd++; //ABC Alarms 
            signalsToAdd++; //OU Alarms

            if (unit.type == SmUnitType.IU)
            {
                signalsToAdd++; //Rsp coil
            }

            signalsToAdd++; //Energy

            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                signalsToAdd++; //EEV
                signalsToAdd++; //EEV Status
            }

            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT)
            {
                signalsToAdd++; //Refrigerant
                signalsToAdd++; //Refrigerant Status
            }

            if (unit.type == SmUnitType.EHS)
            {
                signalsToAdd++; //Refrigerant Target
                signalsToAdd++; //Refrigerant Target Status
            }

            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                signalsToAdd++; //Refrigerant Type
                signalsToAdd++; //Refrigerant Type Status
                signalsToAdd++; //GMP
                signalsToAdd++; //GMP Status
                signalsToAdd++; //GMP Min Speed
                signalsToAdd++; //GMP Min Speed Status
            }

            if (unit.type == SmUnitType.EHS)
            {
                signalsToAdd++; //Out tank setpoint
                signalsToAdd++; //Out tank setpoint Status
            }

            if (unit.type == SmUnitType.HE)
            {
                signalsToAdd++; //Discharge setpoint
                signalsToAdd++; //Discharge setpoint Status
            }
            else if (unit.type == SmUnitType.HT)
            {
                signalsToAdd++; //Discharge setpoint
                signalsToAdd++; //Discharge setpoint Status
            }
            else if (unit.type == SmUnitType.EHS)
            {
                signalsToAdd++; //Return setpoint
                signalsToAdd++; //Return setpoint Status
            }

            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                signalsToAdd++; //Outtank real temp 
                signalsToAdd++; //Discharge real temp 
                signalsToAdd++; //Suction real temp 
            }

            if (unit.type == SmUnitType.HE)
            {
                signalsToAdd++; //Outtank real temp 
                signalsToAdd++; //Discharge real temp 
            }
            else if (unit.type == SmUnitType.HT)
            {
                signalsToAdd++; //Outtank real temp 
                signalsToAdd++; //Discharge real temp 
            }
            else if (unit.type == SmUnitType.EHS)
            {
                signalsToAdd++; //Outtank real temp 
                signalsToAdd++; //Discharge real temp 
            }
            else if (unit.type == SmUnitType.CHILLER)
            {
                signalsToAdd++; //Outtank real temp 
                signalsToAdd++; //Discharge real temp 
                signalsToAdd++; //Suction real temp 
            }

            if (unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                // This adds a constant offset instead of a ++ count, so the total for ERV units
                // depends on the value of that constant.
                signalsToAdd += SIG_KNX_SM_IU_C_MODE_COOLSTORAGE;
            }

            return signalsToAdd;
        }

        /// <summary>
        /// Returns the ID just after the highest config ID belonging to any unit with a lower
        /// unitID, which is where the selected unit's signals go. Returns 0 if no earlier unit has
        /// objects.
        /// </summary>
        private int CalculteIdToInsert(int selectedUnit)
        {
            List<SMObject> prevIUObjects = mExternal._smObjects.Where(x => x.unitID < selectedUnit).ToList();

            if (prevIUObjects.Count == 0)
            {
                return 0; //Probably the first unit added
            }

            // Ordering by configID descending and taking the first element gives the highest ID.
            // For example, a highest ID of 41 gives 42.
            return new SMObject(prevIUObjects.OrderByDescending(x => x.configID).First()).configID+1; //get the last ID
        }

        private void UpdateOpMode(object sender, EventArgs e)
        {
            // Stores the new setting before rebuilding, because InitializeUnitsConfig reads it
            // when it creates signals.
            mInternal.operatingModeConfig = (OperatingMode)sender;
            // The old lists are copied with ToList before InitializeUnitsConfig clears them. Those
            // copies are the only source RestoreUserConfig has for the user's edits.
            List<KnxComObject> userChangedObjsFromKnx = mInternal._knxObjects.ToList();
            List<SMObject> userChangedObjsFromSm = mExternal._smObjects.ToList();

            InitializeUnitsConfig();

            //Retore the unit values
            RestoreUserConfig(userChangedObjsFromKnx,userChangedObjsFromSm);
        }

        private void UpdateFanSpeed(object sender, EventArgs e)
        {
            mInternal.fanSpeedConfig = (FanSpeed)sender;
            List<KnxComObject> userChangedObjsFromKnx = mInternal._knxObjects.ToList();
            List<SMObject> userChangedObjsFromSm = mExternal._smObjects.ToList();

            InitializeUnitsConfig();

            //Retore the unit values
            RestoreUserConfig(userChangedObjsFromKnx, userChangedObjsFromSm);
        }

        /// <summary>
        /// Follows the same save, rebuild and restore pattern as UpdateOpMode, using the vane
        /// position setting.
        /// </summary>
        private void UpdateVanePos(object sender, EventArgs e)
        {
            mInternal.vanePositionConfig = (VanePosition)sender;
            List<KnxComObject> userChangedObjsFromKnx = mInternal._knxObjects.ToList();
            List<SMObject> userChangedObjsFromSm = mExternal._smObjects.ToList();

            InitializeUnitsConfig();

            //Retore the unit values
            RestoreUserConfig(userChangedObjsFromKnx, userChangedObjsFromSm);
        }

        private void UpdateTempSensor(object sender, EventArgs e)
        {
            mInternal.tempSensorConfig = (KnxTempSensor)sender;
            List<KnxComObject> userChangedObjsFromKnx = mInternal._knxObjects.ToList();
            List<SMObject> userChangedObjsFromSm = mExternal._smObjects.ToList();

            InitializeUnitsConfig();

            //Retore the unit values
            RestoreUserConfig(userChangedObjsFromKnx, userChangedObjsFromSm);
        }

        /// <summary>
        /// Rebuilds every signal from scratch. It starts with the broadcast signals, then the
        /// outdoor unit signals, then each enabled unit in list order. Disabled units get no
        /// signals.
        /// </summary>
        private void InitializeUnitsConfig()
        {
            // Both lists are cleared, so CreateBroadcastSignals always finds no broadcast objects
            // and recreates them.
            mInternal._knxObjects.Clear();
            mExternal._smObjects.Clear();

            //Ensure the broadcast signals are always created.
            CreateBroadcastSignals();

            //Outdoor unit signals are independent of units.
            InitializeOUSignals();

            // The counts are stored before the units are added, since the unit creation code may
            // read objectsCount as its starting point.
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;

            for (int i = 0; i < mExternal._unitList.Count; i++)
            {
                if (mExternal._unitList[i].enabled)
                {
                    CreateUnitSignals(mExternal._unitList[i]);
                }
            }

            // The counts are refreshed after the units are added, so they include every unit's
            // signals.
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;

            UpdateSignalsGridView("", new EventArgs());
            UpdateNeedSave("", new EventArgs());
        }

        public void CreateBroadcastSignals(int configIDOffset = 0)
        {
            // Broadcast objects are recognised by unitID == -1 and OUid == -1. If any already
            // exist, nothing is shifted or created, so repeated calls do not duplicate the block.
            if (mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid == -1).ToList().Count == 0) //Only insert the Broadcast signal once
            {
                int signalsToAdd = 0;
                if (mInternal.fanSpeedConfig.AutoEnabled)
                {
                    // The DayNight signal is created only when fan speed auto is enabled. That
                    // makes nine broadcast signals: Alarm, ControllerON, mode, NightMode,
                    // DayNight, EmergencyOverride, OutdoorTemp, ResetAlarm and HumidityOverride.
                    signalsToAdd = 9;
                }
                else
                {
                    // Without DayNight there are eight broadcast signals. If a broadcast signal is
                    // added or removed in CreateBroadcastObjects, both counts must change with it.
                    signalsToAdd = 8;
                }
                // Shifts the config IDs of existing objects at or after the offset up by the
                // broadcast count, so the new block can take IDs starting at configIDOffset
                // without colliding. The count must match the objects CreateBroadcastObjects
                // creates below.
                mInternal.IncrementIdxConfig(configIDOffset-1, signalsToAdd);
                mExternal.IncrementIdxConfig(configIDOffset-1, signalsToAdd);

                CreateBroadcastObjects(mInternal.operatingModeConfig, mInternal.fanSpeedConfig, configIDOffset);

                //Sort them again by configID
                mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
                // The objects were created at the shifted positions, so both lists are re-sorted
                // by config ID to keep list order and ID order the same.
                mExternal._smObjects = mExternal._smObjects.OrderBy(x => x.configID).ToList();
            }
        }

        private void CreateBroadcastObjects(OperatingMode opModeConfig, FanSpeed fanSpeedConfig, int configID = -1)
        {
            int configIdx;
            if (configID == -1)
            {
                // With no explicit ID, numbering continues after the objects already in the list.
                // For example, with 0 objects and auto fan enabled, the broadcast IDs are 0..8.
                configIdx = mInternal._knxObjects.Count;
            }
            else
            {
                configIdx = configID;
            }

            CreateKNXSMObject(-1, -1, (int)BroadcastSignalSpec.DPT5DPT20Alarm,    configIdx++, true, true, 0, true, true);
            CreateKNXSMObject(-1, -1, (int)BroadcastSignalSpec.ControllerON,      configIdx++, false, true, 0, true, true);

            //Depending on the Operating mode we need different signals or DPTs commands
            if ((int)opModeConfig.OpmodeDpt == 0)
            { 
                CreateKNXSMObject(-1, -1, (int)BroadcastSignalSpec.DPT5DPT20ControlMode, configIdx++, false, true, 0, true, true, 0);
            }
            else if (opModeConfig.OpmodeDpt == Base_Dpt_Hvac.DPT_5X)
            {
                CreateKNXSMObject(-1, -1, (int)BroadcastSignalSpec.DPT5BroadcastFixMode, configIdx++, false, true, 0, true, true);
            }
            else if (opModeConfig.OpmodeDpt == Base_Dpt_Hvac.DPT_5X_LEG_ME)
            {
                CreateKNXSMObject(-1, -1, (int)BroadcastSignalSpec.DPT5BroadcastFuntionalityMode, configIdx++, false, true, 0, true, true, SIG_KNX_SM_IU_C_MODE_COOL);
            }

            CreateKNXSMObject(-1, -1, (int)BroadcastSignalSpec.DPT5BroadcastNightMode, configIdx++, false, true, 0, true, true);

            if (fanSpeedConfig.AutoEnabled)
            {
                CreateKNXSMObject(-1, -1, (int)BroadcastSignalSpec.DayNight, configIdx++, false, true, 0, true, true, 1);
            }

            CreateKNXSMObject(-1, -1, (int)BroadcastSignalSpec.EmergencyOverride, configIdx++, false, true, 0, true, true);
            CreateKNXSMObject(-1, -1, (int)BroadcastSignalSpec.OutdoorTemp, configIdx++, false, true, 0, true, true);
            CreateKNXSMObject(-1, -1, (int)BroadcastSignalSpec.ResetAlarm, configIdx++, false, true, 0, true, true);
            CreateKNXSMObject(-1, -1, (int)BroadcastSignalSpec.HumidityOverride, configIdx++, false, true, 0, true, true);

            // The SM list is numbered separately from the KNX list. configIdx is reset here so
            // both lists give the same signal the same ID when they start from the same offset.
            if (configID == -1)
            {
                configIdx = mExternal._smObjects.Count;
            }
            else
            {
                configIdx = configID;
            }

            //Create new signals
            mExternal.CreateSMObject(configIdx, configIdx++, -1, true, true, true, 0, (int)BroadcastSignalSpec.DPT5DPT20Alarm); //1.005 Alarm
            mExternal.CreateSMObject(configIdx, configIdx++, -1, true, true, false, 1, (int)BroadcastSignalSpec.ControllerON); //1.001 switch
            //Depending on the Operating mode we need different signals or DPTs commands
            if ((int)opModeConfig.OpmodeDpt == 0)
            {
                mExternal.CreateSMObject(configIdx, configIdx++, -1, true, true, false, 2, (int)BroadcastSignalSpec.DPT5DPT20ControlMode);
            }
            else if (opModeConfig.OpmodeDpt == Base_Dpt_Hvac.DPT_5X)
            {
                mExternal.CreateSMObject(configIdx, configIdx++, -1, true, true, false, 2, (int)BroadcastSignalSpec.DPT5BroadcastFixMode);
            }
            else if (opModeConfig.OpmodeDpt == Base_Dpt_Hvac.DPT_5X_LEG_ME)
            {
                mExternal.CreateSMObject(configIdx, configIdx++, -1, true, true, false, 2, (int)BroadcastSignalSpec.DPT5BroadcastFuntionalityMode);
            }

            mExternal.CreateSMObject(configIdx, configIdx++, -1, true, true, false, 3, (int)BroadcastSignalSpec.DPT5BroadcastNightMode);

            if (fanSpeedConfig.AutoEnabled)
            {
                // The fixed index 5 used here is also used by OutdoorTemp below, whereas the other
                // broadcast SM objects use distinct indexes.
                mExternal.CreateSMObject(configIdx, configIdx++, -1, true, true, false, 5, (int)BroadcastSignalSpec.DayNight);
            }

            mExternal.CreateSMObject(configIdx, configIdx++, -1, true, true, false, 4, (int)BroadcastSignalSpec.EmergencyOverride);
            mExternal.CreateSMObject(configIdx, configIdx++, -1, true, true, false, 5, (int)BroadcastSignalSpec.OutdoorTemp);
            mExternal.CreateSMObject(configIdx, configIdx++, -1, true, true, false, 6, (int)BroadcastSignalSpec.ResetAlarm);
            mExternal.CreateSMObject(configIdx, configIdx++, -1, true, true, false, 7, (int)BroadcastSignalSpec.HumidityOverride);
        }

    }//class
}//namespace
