/*
 * Builds and removes signal objects that pair an internal KNX table (mInternal._knxObjects) with
 * an external table (mExternal._meObjects). InitializeControllersConfig empties both tables and
 * rebuilds them. For each controller in mExternal._g50List with at least one enabled group, it
 * inserts a block of controller signals and then one block per enabled group. Every insertion
 * calls IncrementIdxConfig on both tables with the same start and count, creates the objects from
 * the chosen configID onward, and re-sorts both lists by configID. GetSignalsToAdd sizes a group's
 * block from its type and the operating-mode, fan, vane and temperature-sensor settings. Deletions
 * snapshot the matching external objects and call DeleteObject on them from the highest configID
 * down.
 */
using CSharpAnalytics;
using DataGridViewAutoFilter;
using QuameTix;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using WindowsFormsApplication1.Properties;


namespace QuameTix
{
    internal partial class JalvirixProjectKNXME : JalvirixProject
    {
        //Initialize KNX and ME objects with the selected controllers configuration
        private void InitializeControllersConfig()
        {
            //Clear both drivers tables
            mInternal._knxObjects.Clear();
            // Both tables are emptied before rebuilding, so the first controller's block is
            // requested at configID 0, and CreateControllerSignals finds no earlier objects for
            // it.
            mExternal._meObjects.Clear();

            //Create internal KNX and external ME objects
            int integrationID = 0;
            // Controllers are handled in list order, and each controller's control-signal block is
            // requested at the external table's size at that moment.
            foreach (MEController g50 in mExternal._g50List)
            {
                // bCreate only records whether any group is enabled. The loop does not stop at the
                // first hit, and a controller with an empty groups list gets no signals at all.
                bool bCreate = false;
                foreach (MEGroup group in g50.groups)
                {
                    if (group.enabled)
                    {
                        bCreate = true;
                    }
                }

                //If there is at least one group enabled, insert control signals of controller
                if (bCreate)
                {
                    // Example: if earlier controllers left 60 external objects, this controller's
                    // block is requested from configID 60.
                    integrationID = mExternal._meObjects.Count;
                    // CreateControllerSignals inserts only when no external object has this
                    // controller's index as g50ID yet; otherwise it leaves the tables untouched.
                    CreateControllerSignals(g50, integrationID);

                    //Create internal KNX and external ME objects of enabled groups
                    for (int i = 0; i < g50.groups.Count; i++)
                    {
                        if (g50.groups[i].enabled)
                        {
                            // Groups are passed as 1-based positions because CreateGroupSignals
                            // treats 0 as no group. For example, i = 0 is sent as 1 and becomes
                            // groups[0] again inside.
                            CreateGroupSignals(g50, g50.index, i + 1);
                        }
                    }
                }
            }

            // The cached counts are set only after both tables are complete, so they include the
            // controller and group signals of every controller.
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._meObjects.Count;

            // The two event-style methods are called directly with an empty-string sender and a
            // fresh EventArgs, grid update first, once the tables and counts are final.
            UpdateSignalsGridView("", new EventArgs());
            UpdateNeedSave("", new EventArgs());
        }

        //This function checks if the controller has any group marked as enabled, 
        //and, in case there's no group enabled, that controller signals will be deleted
        private void DeleteControllerSignals(MEController g50)
        {
            // Starts true and is cleared by any enabled group. With no groups at all it stays
            // true, and the controller's signals are removed.
            bool emptyController = true;
            foreach (MEGroup group in g50.groups)
            {
                if (group.enabled)
                {
                    emptyController = false;
                }
            }
            if (emptyController)
            {
                DeleteThisControllerSignals(g50);
            }
        }

        //This function inserts controller signals of selected G50 controller
        private int CreateControllerSignals(MEController g50, int configIDOffset)
        {
            // Guards against a second controller block. If any external object already carries
            // this controller's index as g50ID, nothing is inserted and configIDOffset is returned
            // unchanged.
            if (mExternal._meObjects.Where(x => x.g50ID == g50.index).ToList().Count == 0)
            {
                // 13 equals the number of objects CreateThisControllerSignals places in each table
                // when selDPT is one of its three handled values: step numbers 0 to 14, minus the
                // two DPT variants not chosen.
                int signalsToAdd = 13;//Number of controller signals
                // Both tables get the identical call, starting one below the first new ID, before
                // the objects are created at configIDOffset and the following IDs.
                mInternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
                mExternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
                // Passing the offset explicitly makes the KNX and external blocks start at the
                // same configID instead of each table's own Count.
                CreateThisControllerSignals(g50, mInternal.operatingModeConfig, configIDOffset);

                // Re-sorting by configID places the new block between the objects whose IDs
                // surround it, so list order follows configID order again in both tables.
                mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.configID).ToList();
                mExternal._meObjects = mExternal._meObjects.OrderBy(x => x.configID).ToList();

                return configIDOffset + 10;
            }
            else
            {
                return configIDOffset;
            }
        }

        //This function deletes selected controller's signals
        private void DeleteThisControllerSignals(MEController g50)
        {
            // The matches are copied with ToList before the loop, so DeleteObject may change
            // _meObjects without breaking the enumeration. They are removed from the highest
            // configID down, so each removal lies above every ID still waiting in the snapshot.
            foreach (MEObject meObject in mExternal._meObjects.Where(x => x.g50ID == g50.index).ToList().OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(meObject.configID);
            }
        }

        //This function inserts controller's group signals into list of signals and its properties
        private void CreateGroupSignals(MEController g50, int selectedController, int enabledIndex)
        {
            // enabledIndex is 1-based, and 0 means no group, so nothing happens. Example:
            // enabledIndex 3 addresses g50.groups[2].
            if (enabledIndex != 0)//In case group selected is not empty
            {
                int selectedGroup = enabledIndex - 1;

                // SYS_COMPONENT groups get no signal block. They are skipped before any IDs are
                // shifted in either table.
                if (g50.groups[selectedGroup].type == MEGroupType.SYS_COMPONENT)
                {
                    return;
                }

                // The start of the block comes from selectedController and the 0-based group
                // position. InitializeControllersConfig passes g50.index as selectedController.
                int groupConfigID = CalculteIdToInsert(selectedController, selectedGroup);
                // The count uses the same controller, group and configuration values that
                // CreateSignalsWithParams receives below. It sets the size of the shift applied to
                // both tables before the objects are created from groupConfigID onward.
                int signalsToAdd = GetSignalsToAdd(
                    g50.index, 
                    g50.model,
                    g50.compatibility,
                    g50.groups[selectedGroup], 
                    mInternal.operatingModeConfig, 
                    mInternal.fanSpeedConfig, 
                    mInternal.tempSensorConfig, 
                    mInternal.vanePositionConfig);
                // As for controller blocks, both tables receive the same start, one below
                // groupConfigID, and the same count, and this happens before creation.
                mInternal.IncrementIdxConfig(groupConfigID - 1, signalsToAdd);
                mExternal.IncrementIdxConfig(groupConfigID - 1, signalsToAdd);
                CreateSignalsWithParams(
                    g50.index, 
                    g50.model,
                    g50.compatibility,
                    g50.groups[selectedGroup], 
                    mInternal.operatingModeConfig, 
                    mInternal.fanSpeedConfig, 
                    mInternal.tempSensorConfig, 
                    mInternal.vanePositionConfig, 
                    groupConfigID);

                // As after a controller block, both lists are re-sorted by configID once the
                // group's objects exist.
                mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.configID).ToList();
                mExternal._meObjects = mExternal._meObjects.OrderBy(x => x.configID).ToList();
            }
        }

        //This function calculates how many signals will be inserted depending of the number of mapped/configured objects
        internal int GetSignalsToAdd(int g50Index, ControllerModel controllerModel, CompatibilityMode compatibility, MEGroup group, OperatingMode opMode, FanSpeed fanSpeed, KNXTempSensor tempSensor, VanePosition vanePos)
        {
            // The count is built in sections. Error and operating-mode objects depend on group
            // type. Fan speed applies to NOTSELECTED, LC and FU, and vane only to NOTSELECTED.
            // Then come ambient temperature, a shared status block and setpoints.
            int signalsToAdd = 0;

            //At least onOff and operatingMode signals need to be mapped
            signalsToAdd++;//onOff
            signalsToAdd++;//operatingMode

            // NOTSELECTED and FU share the largest error/mode set. LC and BU/WH/CEH have their own
            // sets below, and any other type adds nothing in this section.
            if (group.type == MEGroupType.NOTSELECTED || group.type == MEGroupType.FU)
            {
                //errorSetup is mandatory
                signalsToAdd++;//errorSetup
                signalsToAdd++;//errorSetup_status
                
                // Each enabled DPT flag adds its own status/switch pair on top of the mandatory
                // errorSetup pair.
                if (opMode.dpt1100Enabled)
                {
                    //errorSetup_DPT1100
                    signalsToAdd++;//errorSetup_DPT1100_status
                    signalsToAdd++;//errorSetup_DPT1100_switch
                }

                if (opMode.dpt5001Enabled)
                {
                    //errorSetup_DPT5001
                    signalsToAdd++;//errorSetup_DPT5001_status
                    signalsToAdd++;//errorSetup_DPT5001_switch
                }

                // With both 1-bit flags set, 12 objects are counted here: 5 plain and 7 auto.
                // Control-only adds 5 and status-only adds 7.
                if (opMode.bitControl && opMode.bitStatus)
                {
                    //errorSetup_1bit
                    signalsToAdd++;//errorSetup_1bit_status
                    signalsToAdd++;//errorSetup_1bit_switch
                    signalsToAdd++;//errorSetupCycling_1bit
                    signalsToAdd++;//errorSetupCycling_1bit_On
                    signalsToAdd++;//errorSetupCycling_1bit_Off

                    //errorSetup_Auto_1bit
                    signalsToAdd++;//errorSetup_Auto_1bit_status
                    signalsToAdd++;//errorSetup_Auto_1bit_switch
                    signalsToAdd++;//errorSetupAuto_Heat_1bit
                    signalsToAdd++;//errorSetupAutoCycling_Heat_1bit_On
                    signalsToAdd++;//errorSetupAutoCycling_Heat_1bit_Off
                    signalsToAdd++;//errorSetupAutoCycling_Cool_1bit_On
                    signalsToAdd++;//errorSetupAutoCycling_Cool_1bit_Off
                }
                else
                {
                    if (opMode.bitControl)
                    {
                        signalsToAdd++;//errorSetup_1bit
                        signalsToAdd++;//errorSetupCycling_1bit
                        signalsToAdd++;//errorSetupCycling_1bit_On
                        signalsToAdd++;//errorSetupCycling_1bit_Off
                        signalsToAdd++;//errorSetupAuto_1bit
                    }
                    else if (opMode.bitStatus)
                    {
                        signalsToAdd++;//errorSetup_1bit_status
                        signalsToAdd++;//errorSetup_Auto_1bit_status
                        signalsToAdd++;//errorSetup_1bit_switch
                        signalsToAdd++;//errorSetup_Auto_1bit_switch
                        signalsToAdd++;//errorSetupAutoCycling_Heat_1bit_On
                        signalsToAdd++;//errorSetupAutoCycling_Heat_1bit_Off
                        signalsToAdd++;//errorSetupAutoCycling_Cool_1bit_On
                    }
                }

                // Setback objects are counted here only on AE_200 and EB_50GU controllers. There,
                // an enabled setback gives NOTSELECTED and FU groups 4 objects here and 2 more in
                // the status block below.
                if (opMode.enableSetback && (controllerModel == ControllerModel.AE_200 || controllerModel == ControllerModel.EB_50GU))
                {
                    signalsToAdd++;//setBack_1bit
                    signalsToAdd++;//setBack_1bit_status
                    signalsToAdd++;//setBack_1bit_switch
                    signalsToAdd++;//setBack_1bit_cyclingOn
                }
            }
            else if (group.type == MEGroupType.LC)
            {
                //errorSetup is mandatory
                signalsToAdd++;//errorSetup
                signalsToAdd++;//errorSetup_status

                // LC counts fewer 1-bit objects: 6 with both flags, 3 with control only and 3 with
                // status only. It has no DPT-flag or setback extras.
                if (opMode.bitControl && opMode.bitStatus)
                {
                    //errorSetup_1bit
                    signalsToAdd++;//errorSetup_1bit_status
                    signalsToAdd++;//errorSetup_1bit_switch
                    signalsToAdd++;//errorSetupCycling_1bit
                    signalsToAdd++;//errorSetupCycling_1bit_On
                    signalsToAdd++;//errorSetupCycling_1bit_Off
                    signalsToAdd++;//errorSetupAuto_1bit
                }
                else
                {
                    if (opMode.bitControl)
                    {
                        signalsToAdd++;//errorSetup_1bit
                        signalsToAdd++;//errorSetupCycling_1bit
                        signalsToAdd++;//errorSetupCycling_1bit_On
                    }
                    else if (opMode.bitStatus)
                    {
                        signalsToAdd++;//errorSetup_1bit_status
                        signalsToAdd++;//errorSetup_1bit_switch
                        signalsToAdd++;//errorSetup_Auto_1bit_status
                    }
                }
            }
            else if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                //errorSetup is mandatory
                signalsToAdd++;//errorSetup
                signalsToAdd++;//errorSetup_status

                // For BU, WH and CEH, both 1-bit flags give 10, control-only gives 5 and
                // status-only gives 5.
                if (opMode.bitControl && opMode.bitStatus)
                {
                    //errorSetup_1bit
                    signalsToAdd++;//errorSetup_1bit_status
                    signalsToAdd++;//errorSetup_1bit_switch
                    signalsToAdd++;//errorSetupCycling_1bit
                    signalsToAdd++;//errorSetupCycling_1bit_On
                    signalsToAdd++;//errorSetupCycling_1bit_Off

                    //errorSetup_Auto_1bit
                    signalsToAdd++;//errorSetup_Auto_1bit_status
                    signalsToAdd++;//errorSetup_Auto_1bit_switch
                    signalsToAdd++;//errorSetupAuto_Heat_1bit
                    signalsToAdd++;//errorSetupAutoCycling_Heat_1bit_On
                    signalsToAdd++;//errorSetupAutoCycling_Heat_1bit_Off
                }
                else
                {
                    if (opMode.bitControl)
                    {
                        signalsToAdd++;//errorSetup_1bit
                        signalsToAdd++;//errorSetupCycling_1bit
                        signalsToAdd++;//errorSetupCycling_1bit_On
                        signalsToAdd++;//errorSetupCycling_1bit_Off
                        signalsToAdd++;//errorSetupAuto_1bit
                    }
                    else if (opMode.bitStatus)
                    {
                        signalsToAdd++;//errorSetup_1bit_status
                        signalsToAdd++;//errorSetup_Auto_1bit_status
                        signalsToAdd++;//errorSetup_1bit_switch
                        signalsToAdd++;//errorSetup_Auto_1bit_switch
                        signalsToAdd++;//errorSetupAutoCycling_Heat_1bit_On
                    }
                }
            }

            // For either DPT_VALUE1 or DPT_SCALING, the fan pair is counted only when
            // group.fanSpeed is 2, 3 or 4. Any other fanSpeed, or any other dpt value, adds
            // nothing here.
            if (group.type == MEGroupType.NOTSELECTED || group.type == MEGroupType.LC || group.type == MEGroupType.FU)
            {
                if (fanSpeed.dpt == DPTFanSpeed.DPT_VALUE1)
                {
                    if (group.fanSpeed == 4)
                    {
                        signalsToAdd++;//fanSpeedSetup
                        signalsToAdd++;//fanSpeedSetup_status
                    }
                    else if (group.fanSpeed == 3)
                    {
                        signalsToAdd++;//fanSpeedSetup
                        signalsToAdd++;//fanSpeedSetup_status
                    }
                    else if (group.fanSpeed == 2)
                    {
                        signalsToAdd++;//fanSpeedSetup
                        signalsToAdd++;//fanSpeedSetup_status
                    }
                }
                else if (fanSpeed.dpt == DPTFanSpeed.DPT_SCALING)
                {
                    if (group.fanSpeed == 4)
                    {
                        signalsToAdd++;//fanSpeedSetup
                        signalsToAdd++;//fanSpeedSetup_status
                    }
                    else if (group.fanSpeed == 3)
                    {
                        signalsToAdd++;//fanSpeedSetup
                        signalsToAdd++;//fanSpeedSetup_status
                    }
                    else if (group.fanSpeed == 2)
                    {
                        signalsToAdd++;//fanSpeedSetup
                        signalsToAdd++;//fanSpeedSetup_status
                    }
                }

                // With both fan bit flags the count grows with group.fanSpeed: 4 above 1, 2 more
                // above 2 and 2 more above 3. So fanSpeed 4 gives 8 and fanSpeed 1 gives 0. A
                // single flag always adds 4, whatever fanSpeed is.
                if (fanSpeed.bitControl && fanSpeed.bitStatus)
                {
                    if (group.fanSpeed > 1)
                    {
                        signalsToAdd++;//fanSpeedLowSetup
                        signalsToAdd++;//fanSpeedLowSetup_status
                        signalsToAdd++;//fanSpeedLowCyclingSetup
                        signalsToAdd++;//fanSpeedLowCyclingSetupStatus
                    }

                    if (group.fanSpeed > 2)
                    {
                        signalsToAdd++;//fanSpeedMediumSetup
                        signalsToAdd++;//fanSpeedMediumSetup_status
                    }

                    if (group.fanSpeed > 3)
                    {
                        signalsToAdd++;//fanSpeedHighSetup
                        signalsToAdd++;//fanSpeedHighSetup_status
                    }
                }
                else if (fanSpeed.bitControl)
                {
                    signalsToAdd++;//fanSpeedLowSetup
                    signalsToAdd++;//fanSpeedLowCyclingSetup
                    signalsToAdd++;//fanSpeedMediumSetup
                    signalsToAdd++;//fanSpeedHighSetup
                }
                else if (fanSpeed.bitStatus)
                {
                    signalsToAdd++;//fanSpeedLowSetup_status
                    signalsToAdd++;//fanSpeedLowCyclingSetupStatus
                    signalsToAdd++;//fanSpeedMediumSetup_status
                    signalsToAdd++;//fanSpeedHighSetup_status
                }

                // The auto pair needs a nonzero group.fanSpeed as well as autoEnabled.
                if (fanSpeed.autoEnabled && group.fanSpeed != 0)
                {
                    signalsToAdd++;//fanSpeedAutoSetup
                    signalsToAdd++;//fanSpeedAutoSetup_status
                }
            }

            // Vane objects are counted for NOTSELECTED groups only.
            if (group.type == MEGroupType.NOTSELECTED)
            {
                if (vanePos.dpt == DPTVanePosition.DPT_VALUE1)
                {
                    signalsToAdd++;//vaneDirSetup
                    signalsToAdd++;//vaneDirSetup_status
                }
                else if (vanePos.dpt == DPTVanePosition.DPT_SCALING)
                {
                    signalsToAdd++;//vaneDirSetup
                    signalsToAdd++;//vaneDirSetup_status
                }

                // autoEnabled is tested twice in this section, so it adds 4 objects in all: the
                // horizontal pair here and the horizontal-auto pair below.
                if (vanePos.autoEnabled)
                {
                    signalsToAdd++;//vaneHorSetup
                    signalsToAdd++;//vaneHorSetup_status
                }

                // Both vane bit flags give 10 objects. Control-only and status-only each give 5.
                if (vanePos.bitControl && vanePos.bitStatus)
                {
                    signalsToAdd++;//vaneVertSetup
                    signalsToAdd++;//vaneVertSetup_status
                    signalsToAdd++;//vaneVertCyclingSetup
                    signalsToAdd++;//vaneVertCyclingSetup_On
                    signalsToAdd++;//vaneVertCyclingSetup_Off

                    signalsToAdd++;//vaneVertAutoSetup
                    signalsToAdd++;//vaneVertAutoSetup_status
                    signalsToAdd++;//vaneVertAutoSetupCycling
                    signalsToAdd++;//vaneVertAutoSetupCycling_On
                    signalsToAdd++;//vaneVertAutoSetupCycling_Off
                }
                else if (vanePos.bitControl)
                {
                    signalsToAdd++;//vaneVertSetup
                    signalsToAdd++;//vaneVertCyclingSetup
                    signalsToAdd++;//vaneVertCyclingSetup_On
                    signalsToAdd++;//vaneVertCyclingSetup_Off
                    signalsToAdd++;//vaneVertAutoSetup
                }
                else if (vanePos.bitStatus)
                {
                    signalsToAdd++;//vaneVertSetup_status
                    signalsToAdd++;//vaneVertCyclingSetup_status
                    signalsToAdd++;//vaneVertCyclingSetup_On
                    signalsToAdd++;//vaneVertCyclingSetup_Off
                    signalsToAdd++;//vaneVertAutoSetup_status
                }

                if (vanePos.autoEnabled)
                {
                    signalsToAdd++;//vaneHorAutoSetup
                    signalsToAdd++;//vaneHorAutoSetup_status
                }
            }

            // The ambient pair is counted for NOTSELECTED, FU, BU, WH and CEH, but not for LC or
            // any other type. The timer below is counted for every type except LC.
            if (group.type == MEGroupType.NOTSELECTED || group.type == MEGroupType.FU)
            {
                signalsToAdd++;//ambientTemp
                signalsToAdd++;//ambientTempSetup_status
            }
            else if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                signalsToAdd++;//ambientTemp
                signalsToAdd++;//ambientTempSetup_status
            }
            
            if (group.type != MEGroupType.LC)
            {
                signalsToAdd++;//ambientTempTimer
            }

            //Ambient temperature sensor signal inserted in power distribution diagram
            if (group.type == MEGroupType.NOTSELECTED || group.type == MEGroupType.FU)
            {
                if (tempSensor.enabled)
                {
                    signalsToAdd++;
                }
            }

            if (group.type == MEGroupType.NOTSELECTED)
            {
                signalsToAdd++;//ambientActHumCtrl
                signalsToAdd++;//ambientActHumCtrlSetup
            }

            // These four are counted for every group type, including types that no branch above
            // matches.
            signalsToAdd++;//comm_mode
            signalsToAdd++;//comm_status
            signalsToAdd++;//SIG_ME_S_PROGRAM_STATUS
            signalsToAdd++;//SIG_ME_S_QUIET_NIGHT_MODE

            // Vane swing and bypass status are left out for LC groups only.
            if (group.type != MEGroupType.LC)
            {
                signalsToAdd++;//SIG_ME_S_VANE_SWING
                signalsToAdd++;//SIG_ME_S_BYPASS_VENT
            }

            if (group.type == MEGroupType.NOTSELECTED || group.type == MEGroupType.FU)
            {
                signalsToAdd++;//SIG_ME_S_FAN_STATUS
                signalsToAdd++;//SIG_ME_S_FROST_STAT_STATUS
            }

            // These five status objects are counted for every group type without any condition.
            signalsToAdd++;//SIG_ME_S_DEW_CONDENSATION
            signalsToAdd++;//SIG_ME_S_FAULT_Condensation
            signalsToAdd++;//SIG_ME_S_CUT_OFF_CONDENSATION
            signalsToAdd++;//SIG_ME_S_RISK_OF_CONDENSATION
            signalsToAdd++;//SIG_ME_S_CLOUDED

            // Combined with the four setback objects counted earlier, an enabled setback on AE_200
            // or EB_50GU gives NOTSELECTED and FU groups six setback objects.
            if (group.type == MEGroupType.NOTSELECTED || group.type == MEGroupType.FU)
            {
                if (opMode.enableSetback)
                {
                    if (controllerModel == ControllerModel.AE_200 || controllerModel == ControllerModel.EB_50GU)
                    {
                        signalsToAdd++;//SIG_ME_S_SETBACK_MODE
                        signalsToAdd++;//SIG_ME_S_SETBACK_MODE_STATUS
                    }
                }
            }

            // Every setpoint pair below needs group.dualSetPoint and KNX_HVAC_14. NOTSELECTED and
            // FU get 6 objects (real, relative, default), plus setback and standby pairs when
            // opMode.enableSetback is set, whatever the controller model. BU, WH and CEH get 10
            // with no setback condition.
            if (group.type == MEGroupType.NOTSELECTED || group.type == MEGroupType.FU)
            {
                if (group.dualSetPoint && compatibility == CompatibilityMode.KNX_HVAC_14)
                {
                    signalsToAdd++;//setpointReal_Cool
                    signalsToAdd++;//setpointReal_Heat
                }
            }

            if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                if (group.dualSetPoint && compatibility == CompatibilityMode.KNX_HVAC_14)
                {
                    signalsToAdd++;//setpointReal_Cool
                    signalsToAdd++;//setpointReal_Heat
                }
            }

            if (group.type == MEGroupType.NOTSELECTED || group.type == MEGroupType.FU)
            {
                if (group.dualSetPoint && compatibility == CompatibilityMode.KNX_HVAC_14)
                {
                    signalsToAdd++;//setpointRelat_Cool
                    signalsToAdd++;//setpointRelat_Heat
                }
            }

            if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                if (group.dualSetPoint && compatibility == CompatibilityMode.KNX_HVAC_14)
                {
                    signalsToAdd++;//setpointRelat_Cool
                    signalsToAdd++;//setpointRelat_Heat
                }
            }

            if (group.type == MEGroupType.NOTSELECTED || group.type == MEGroupType.FU)
            {
                if (group.dualSetPoint && compatibility == CompatibilityMode.KNX_HVAC_14)
                {
                    signalsToAdd++;//setpointDefault_Cool
                    signalsToAdd++;//setpointDefault_Heat
                }
            }

            if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                if (group.dualSetPoint && compatibility == CompatibilityMode.KNX_HVAC_14)
                {
                    signalsToAdd++;//setpointDefault_Cool
                    signalsToAdd++;//setpointDefault_Heat
                }
            }

            if (group.type == MEGroupType.NOTSELECTED || group.type == MEGroupType.FU)
            {
                if (group.dualSetPoint && compatibility == CompatibilityMode.KNX_HVAC_14 && opMode.enableSetback)
                {
                    signalsToAdd++;//setpointSetback_Cool
                    signalsToAdd++;//setpointSetback_Heat
                }
            }

            if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                if (group.dualSetPoint && compatibility == CompatibilityMode.KNX_HVAC_14)
                {
                    signalsToAdd++;//setpointDefaultSemiconfort_Cool
                    signalsToAdd++;//setpointDefaultSemiconfort_Heat
                }
            }

            if (group.type == MEGroupType.NOTSELECTED || group.type == MEGroupType.FU)
            {
                if (group.dualSetPoint && compatibility == CompatibilityMode.KNX_HVAC_14 && opMode.enableSetback)
                {
                    signalsToAdd++;//setpointStandby_Cool
                    signalsToAdd++;//setpointStandby_Heat
                }
            }

            if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                if (group.dualSetPoint && compatibility == CompatibilityMode.KNX_HVAC_14)
                {
                    signalsToAdd++;//SIG_ME_S_KNX_ANTI_FROST_SETPOINT
                    signalsToAdd++;//SIG_ME_S_KNX_OVER_HEAT_SETPOINTSummerWinter
                }
            }

            // The holiday object depends only on type CEH and the AE_200 model, not on the
            // dual-setpoint settings.
            if (group.type == MEGroupType.CEH)
            {
                if (controllerModel == ControllerModel.AE_200)
                {
                    signalsToAdd++;//SIG_ME_S_KNX_HOLIDAY
                }
            }

            // The relative setpoint pair is counted for NOTSELECTED, LC and FU regardless of
            // dualSetPoint or compatibility.
            if (group.type == MEGroupType.NOTSELECTED || group.type == MEGroupType.LC || group.type == MEGroupType.FU)
            {
                signalsToAdd++;//setpointRelat
                signalsToAdd++;//setpointRelative_status
            }

            // Example: a NOTSELECTED group with both operating-mode bit flags only, fan DPT_VALUE1
            // with fanSpeed 3, vane DPT_VALUE1, and no other flags or settings gives
            // 2+2+12+2+2+3+2+4+2+2+5+2 = 40. An LC group with no flags and fanSpeed 0 gives
            // 2+2+4+5+2 = 15.
            return signalsToAdd;
        }

        //This function deletes selected group's signals
        private void DeleteGroupSignals(MEController g50, int enabledIndex)
        {
            // enabledIndex is 1-based, as in CreateGroupSignals, and 0 deletes nothing.
            if (enabledIndex != 0)//In case group selected is not empty
            {
                int groupIndex = enabledIndex - 1;
                // Matches objects by controller index and by the channel ID that
                // GetChannelIdFromType returns for the controller type and 0-based group position.
                // The matches are snapshotted and deleted from the highest configID down, as for
                // controller signals.
                foreach (MEObject meObject in mExternal._meObjects.Where(x => x.g50ID == g50.index).ToList().Where(x => x.m_u8ChannelId == GetChannelIdFromType(g50.type, groupIndex)).ToList().OrderByDescending(x => x.configID).ToList())
                {
                    DeleteObject(meObject.configID);
                }
            }
        }

        //This function inserts selected controller's signals into list of signals and its properties
        private void CreateThisControllerSignals(MEController g50, OperatingMode opModeConfig, int configID = -1)
        {
            // With the default configID of -1, each table appends at its own current Count, so the
            // two blocks can start at different IDs. An explicit configID starts both at that
            // value. Example: configID 26 gives IDs 26 to 38 in each table.
            int ID;

            //Create APK and XML signals of KNX_ME controller
            if (configID == -1)
            {
                ID = mInternal._knxObjects.Count;
            }
            else
            {
                ID = configID;
            }
            // The third argument steps from 0 to 14 across the KNX objects. Only this first object
            // passes true in the fifth position.
            CreateKNXMEObject(-1, g50.index, 0, ID, true, true, 0, true, false, -1);
            ID++;

            CreateKNXMEObject(-1, g50.index, 1, ID, false, true, 0, true, false, -1);
            ID++;

            CreateKNXMEObject(-1, g50.index, 2, ID, false, true, 0, true, false, -1);
            ID++;

            // selDPT picks exactly one of step numbers 3, 4 or 5. ID advances after the choice
            // even if selDPT matches none of them, so the later objects keep their fixed offsets
            // from the start.
            if (opModeConfig.selDPT == Base_DPT_HVAC.DPT_1X)
            {
                CreateKNXMEObject(-1, g50.index, 3, ID, false, true, 0, true, false, 0);
            }
            else if(opModeConfig.selDPT == Base_DPT_HVAC.DPT_5X)
            {
                CreateKNXMEObject(-1, g50.index, 4, ID, false, true, 0, true, false, SIG_KNX_ME_S_SBACK_COOLMODE_IC);
            }
            else if (opModeConfig.selDPT == Base_DPT_HVAC.DPT_5X_LEG_ME)
            {
                CreateKNXMEObject(-1, g50.index, 5, ID, false, true, 0, true, false, SIG_KNX_ME_S_AUTOMODE_LS);
            }
            ID++;

            CreateKNXMEObject(-1, g50.index, 6, ID, false, true, 0, true, false, -1);
            ID++;

            CreateKNXMEObject(-1, g50.index, 7, ID, false, true, 0, true, false, -1);
            ID++;

            CreateKNXMEObject(-1, g50.index, 8, ID, false, true, 0, true, false, 1);
            ID++;

            CreateKNXMEObject(-1, g50.index, 9, ID, false, true, 0, true, false, 1);
            ID++;

            CreateKNXMEObject(-1, g50.index, 10, ID, false, true, 0, true, false, 3);
            ID++;

            CreateKNXMEObject(-1, g50.index, 11, ID, false, true, 0, true, false, 2);
            ID++;

            CreateKNXMEObject(-1, g50.index, 12, ID, false, true, 0, true, false, 3);
            ID++;

            CreateKNXMEObject(-1, g50.index, 13, ID, false, true, 0, true, false, 4);
            ID++;

            CreateKNXMEObject(-1, g50.index, 14, ID, false, true, 0, true, false, -1);
            ID++;

            //Create APK and XML signals of ME146_ATW controller
            if (configID == -1)
            {
                // The external block restarts from configID, or from the external Count, instead
                // of continuing after the KNX IDs.
                ID = mExternal._meObjects.Count;
            }
            else
            {
                ID = configID;
            }
            // The ninth argument steps from 0 to 14 in the same order as the KNX objects, with the
            // same selDPT choice among 3, 4 and 5. Each external object therefore shares a step
            // number and ID with a KNX object. Only this first object passes true in the seventh
            // position.
            mExternal.CreateMEObject(ID, ID, -1, g50.index, true, true, true, -1, 0, -1);
            ID++;

            mExternal.CreateMEObject(ID, ID, -1, g50.index, true, true, false, 11, 1, -1);
            ID++;

            mExternal.CreateMEObject(ID, ID, -1, g50.index, true, true, false, 0, 2, -1);
            ID++;

            if (opModeConfig.selDPT == Base_DPT_HVAC.DPT_1X)
            {
                mExternal.CreateMEObject(ID, ID, -1, g50.index, true, true, false, SIG_KNX_ME_S_HEATMODE_ATW, 3, -1);
            }
            else if (opModeConfig.selDPT == Base_DPT_HVAC.DPT_5X)
            {
                mExternal.CreateMEObject(ID, ID, -1, g50.index, true, true, false, SIG_KNX_ME_S_HEATMODE_ATW, 4, -1);
            }
            else if(opModeConfig.selDPT == Base_DPT_HVAC.DPT_5X_LEG_ME)
            {
                mExternal.CreateMEObject(ID, ID, -1, g50.index, true, true, false, SIG_KNX_ME_S_HEATMODE_ATW, 5, -1);
            }
            ID++;

            mExternal.CreateMEObject(ID, ID, -1, g50.index, true, true, false, SIG_KNX_ME_C_COOLMODE_ATW, 6, -1);
            ID++;

            mExternal.CreateMEObject(ID, ID, -1, g50.index, true, true, false, SIG_KNX_ME_S_COOLMODE_ATW, 7, -1);
            ID++;

            mExternal.CreateMEObject(ID, ID, -1, g50.index, true, true, false, SIG_KNX_ME_C_ECOMODE_ATW, 8, -1);
            ID++;

            mExternal.CreateMEObject(ID, ID, -1, g50.index, true, true, false, SIG_KNX_ME_S_ECOMODE_ATW, 9, -1);
            ID++;

            mExternal.CreateMEObject(ID, ID, -1, g50.index, true, true, false, SIG_KNX_ME_C_ECOMODE_ATW, 10, -1);
            ID++;

            mExternal.CreateMEObject(ID, ID, -1, g50.index, true, true, false, 3, 11, -1);
            ID++;

            mExternal.CreateMEObject(ID, ID, -1, g50.index, true, true, false, 3, 12, -1);
            ID++;

            mExternal.CreateMEObject(ID, ID, -1, g50.index, true, true, false, 3, 13, -1);
            ID++;

            // No increment follows the last object. With configID given, the block spans configID
            // to configID + 12.
            mExternal.CreateMEObject(ID, ID, -1, g50.index, true, true, false, 4, 14, -1);
        }
    }
}
