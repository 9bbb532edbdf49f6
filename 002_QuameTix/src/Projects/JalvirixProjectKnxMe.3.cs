using System;
using System.Collections.Generic;
using System.Linq;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectKnxMe : JalvirixProject
    {
        private void ModifyController(object sender, EventArgs e)
        {
            // Args[0] is expected to hold the controller position as a boxed int. The cast throws
            // if it holds anything else.
            int selectedController = (int)((MyEventArgs)e).Args[0];
            QuameTix.Protocols.ME.MeController g50 = (QuameTix.Protocols.ME.MeController)sender;
            this.mExternal._g50List[selectedController] = g50;

            // Only if some group is activated it is necessary to perfom changes
            bool atleasOneGroupEnabled = false;
            foreach (QuameTix.Protocols.ME.MeGroup group in g50.groups)
            {
                if (group.enabled)
                {
                    atleasOneGroupEnabled = true;
                }
            }
            // When no group is enabled, the controller is stored but its existing signals are left
            // as they are, and the grid is not refreshed.
            if (!atleasOneGroupEnabled) { return; }


            // Clear controller signals
            foreach (var mObj in this.mExternal._meObjects.Where(x => x.g50ID == selectedController).ToList().OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(mObj.configID);
            }

            int referenceConfig;
            // Controller 0 always starts its block at config ID 0. Every other controller appends
            // its block after all objects that remain after the deletion above.
            if (selectedController == 0)
            {
                referenceConfig = 0;
            }
            else
            {
                referenceConfig = this.mExternal._meObjects.Count;
            }
            // CreateControllerSignals does nothing if this controller still has objects, so it
            // relies on the deletion above having removed all of them.
            CreateControllerSignals(g50, referenceConfig);


            for (int i = 0; i < this.mExternal._g50List[selectedController].groups.Count; i++)
            {
                if (this.mExternal._g50List[selectedController].groups[i].enabled)
                {
                    // The group number is passed 1-based, because CreateGroupSignals treats 0 as
                    // "no group".
                    CreateGroupSignals(this.mExternal._g50List[selectedController], selectedController, i + 1);
                }
            }

            // The stored counts must follow the rebuilt lists, since the grid and save logic read
            // them after this.
            this.mInternal.objectsCount = this.mInternal._knxObjects.Count;
            this.mExternal.objectsCount = this.mExternal._meObjects.Count;

            UpdateSignalsGridView("", e);
            UpdateNeedSave("", e);
        }
        private void UpdateOpMode(object sender, EventArgs e)
        {
            this.mInternal.operatingModeConfig = (QuameTix.Protocols.KNX.OperatingMode)sender;

            // ToList takes a copy of both lists before InitializeControllersConfig clears them, so
            // RestoreUserConfig can still compare against the objects as they were before the
            // change. The same three steps follow in every Update handler.
            List<QuameTix.Protocols.KNX.KnxComObject> _oldKnxObjects = this.mInternal._knxObjects.ToList();
            List<QuameTix.Protocols.ME.MeObject> _oldMeObjects = this.mExternal._meObjects.ToList();
            InitializeControllersConfig();
            RestoreUserConfig(_oldKnxObjects, _oldMeObjects);
        }
        private void UpdateFanSpeed(object sender, EventArgs e)
        {
            this.mInternal.fanSpeedConfig = (QuameTix.Protocols.KNX.FanSpeed)sender;

            List<QuameTix.Protocols.KNX.KnxComObject> _oldKnxObjects = this.mInternal._knxObjects.ToList();
            List<QuameTix.Protocols.ME.MeObject> _oldMeObjects = this.mExternal._meObjects.ToList();
            InitializeControllersConfig();
            RestoreUserConfig(_oldKnxObjects, _oldMeObjects);
        }
        private void UpdateVanePos(object sender, EventArgs e)
        {
            this.mInternal.vanePositionConfig = (QuameTix.Protocols.KNX.VanePosition)sender;

            List<QuameTix.Protocols.KNX.KnxComObject> _oldKnxObjects = this.mInternal._knxObjects.ToList();
            List<QuameTix.Protocols.ME.MeObject> _oldMeObjects = this.mExternal._meObjects.ToList();
            InitializeControllersConfig();
            RestoreUserConfig(_oldKnxObjects, _oldMeObjects);
        }
        private void UpdateTempSensor(object sender, EventArgs e)
        {
            this.mInternal.tempSensorConfig = (QuameTix.Protocols.KNX.KnxTempSensor)sender;

            List<QuameTix.Protocols.KNX.KnxComObject> _oldKnxObjects = this.mInternal._knxObjects.ToList();
            List<QuameTix.Protocols.ME.MeObject> _oldMeObjects = this.mExternal._meObjects.ToList();
            InitializeControllersConfig();
            RestoreUserConfig(_oldKnxObjects, _oldMeObjects);
        }


        /// <summary>
        /// This rebuilds every signal from scratch for all controllers that have at least one
        /// enabled group, using the current operating-mode, fan, vane and sensor settings.
        /// </summary>
        private void InitializeControllersConfig()
        {
            // The mutex is held while both lists are cleared and refilled. It is released before
            // the grid and save-state refresh, so those updates run outside the lock.
            updateSignalsMutex.WaitOne();

            // Clear signals
            this.mInternal._knxObjects.Clear();
            this.mExternal._meObjects.Clear();

            int referenceConfigId;
            foreach (QuameTix.Protocols.ME.MeController g50 in this.mExternal._g50List)
            {
                bool atleasOneGroupEnabled = false;
                foreach (QuameTix.Protocols.ME.MeGroup group in g50.groups)
                {
                    if (group.enabled)
                    {
                        atleasOneGroupEnabled = true;
                    }
                }
                // Only if some group is activated it is necessary to perfom changes
                if (atleasOneGroupEnabled)
                {

                    // Each controller's block starts right after the objects created so far, so
                    // the controllers end up laid out one after another in list order.
                    referenceConfigId = mExternal._meObjects.Count;
                    CreateControllerSignals(g50, referenceConfigId);

                    for (int i = 0; i < g50.groups.Count; i++)
                    {
                        if (g50.groups[i].enabled)
                        {
                            // g50.index is passed as the controller id here, while
                            // ModifyController passes the list position instead.
                            CreateGroupSignals(g50, g50.index, i + 1);
                        }
                    }
                }
            }


            this.mInternal.objectsCount = this.mInternal._knxObjects.Count;
            this.mExternal.objectsCount = this.mExternal._meObjects.Count;

            updateSignalsMutex.ReleaseMutex();

            UpdateSignalsGridView("", new EventArgs());
            UpdateNeedSave("", new EventArgs());
        }

        #region CreateControllerSignals

        /// <summary>
        /// IsThisActive ends up true only when no group of this controller is enabled, and only
        /// then are the controller's signals removed.
        /// </summary>
        private void DeleteControllerSignals(QuameTix.Protocols.ME.MeController g50)
        {
            bool IsThisActive = true;
            foreach (QuameTix.Protocols.ME.MeGroup group in g50.groups)
            {
                if (group.enabled)
                {
                    IsThisActive = false;
                }
            }
            // When some group is enabled there is no need for delete signals for current g50
            if (IsThisActive)
            {
                DeleteThisControllerSignals(g50);
            }
        }

        /// <summary>
        /// Creates controller default signals only when there are no other signals for it
        /// </summary>
        public int CreateControllerSignals(QuameTix.Protocols.ME.MeController g50, int configIDOffset)
        {
            // Controller signals are created only when this controller has no objects yet. When it
            // already has some, the offset is returned unchanged and nothing is shifted.
            if (this.mExternal._meObjects.Where(x => x.g50ID == g50.index).ToList().Count == 0)
            {
                // This must match the number of objects CreateThisControllerSignals adds on each
                // side. It adds 13 when OpmodeDpt is one of the three handled values: 3 fixed, 1
                // for the operating mode, 2 state objects, 6 alarms and 1 setback on the bus side.
                var g50SignalCount = 13;
                this.mInternal.IncrementIdxConfig(configIDOffset - 1, g50SignalCount);  // Without substract 1 doesn't works
                this.mExternal.IncrementIdxConfig(configIDOffset - 1, g50SignalCount);  // Without substract 1 doesn't works
                CreateThisControllerSignals(g50, this.mInternal.operatingModeConfig, configIDOffset);

                // Both lists are re-sorted by config ID after the insert, so that list order and
                // ID order agree again.
                this.mInternal._knxObjects = this.mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
                this.mExternal._meObjects = this.mExternal._meObjects.OrderBy(x => x.configID).ToList();
                return configIDOffset + 10;
            }
            return configIDOffset;
        }
        private void DeleteThisControllerSignals(QuameTix.Protocols.ME.MeController g50)
        {
            foreach (var mObj in this.mExternal._meObjects.Where(x => x.g50ID == g50.index).ToList().OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(mObj.configID);
            }
        }
        public void CreateGroupSignals(QuameTix.Protocols.ME.MeController g50, int selectedController, int enabledIndex)
        {
            // enabledIndex is 1-based, so 0 means there is no group and nothing is done.
            if (enabledIndex != 0)
            {
                int groupIndex = enabledIndex - 1;

                // System component groups not have signals associated in this model
                if (g50.groups[groupIndex].type == QuameTix.Protocols.ME.MEGroupType.SYS_COMPONENT)
                {
                    return;
                }
                int referenceConfigId = CalculteIdToInsert(selectedController, groupIndex);
                // The shift below uses this count, so it must equal the number of objects
                // CreateSignalsWithParams creates for the same settings. Otherwise the IDs that
                // follow would be left with gaps or overlaps.
                int signalCount = GetSignalsToAdd(g50.index, g50.model, g50.compatibility, g50.groups[groupIndex],
                                                    this.mInternal.operatingModeConfig, this.mInternal.fanSpeedConfig, this.mInternal.tempSensorConfig,
                                                    this.mInternal.vanePositionConfig);
                this.mInternal.IncrementIdxConfig(referenceConfigId - 1, signalCount);  // Without substract 1 doesn't works
                this.mExternal.IncrementIdxConfig(referenceConfigId - 1, signalCount);  // Without substract 1 doesn't works
                CreateSignalsWithParams(g50.index, g50.model, g50.compatibility, g50.groups[groupIndex], this.mInternal.operatingModeConfig,
                    this.mInternal.fanSpeedConfig, this.mInternal.tempSensorConfig, this.mInternal.vanePositionConfig, referenceConfigId);

                this.mInternal._knxObjects = this.mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
                this.mExternal._meObjects = this.mExternal._meObjects.OrderBy(x => x.configID).ToList();
            }
        }

        /// <summary>
        /// This counts the signals a group will need from its type, its controller model, the
        /// compatibility mode and the four settings. It mirrors the creation code and has to be
        /// changed together with it. Worked example: for an LC group with every optional setting
        /// off, the total is 2 base + 2 mode + 4 setpoints + 5 errors + 2 stages = 15.
        /// </summary>
        internal int GetSignalsToAdd(int g50Index, QuameTix.Protocols.ME.ControllerModel controllerModel, QuameTix.Protocols.ME.CompatibilityMode compatibility,
                                    QuameTix.Protocols.ME.MeGroup group, QuameTix.Protocols.KNX.OperatingMode opMode,
                                    QuameTix.Protocols.KNX.FanSpeed fanSpeed, QuameTix.Protocols.KNX.KnxTempSensor tempSensor, QuameTix.Protocols.KNX.VanePosition vanePos)
        {
            int signalCount = 0;

            // Always increment
            signalCount++;
            signalCount++;

            #region CreateObjectsForOperatingModeConfig

            // AC and FU groups get the full operating-mode set. LC, and BU/WH/CEH, each get their
            // own smaller set. Any other type adds nothing in this region.
            if (group.type == QuameTix.Protocols.ME.MEGroupType.AC || group.type == QuameTix.Protocols.ME.MEGroupType.FU)
            {
                signalCount++;
                signalCount++;
                // OperatingModeConfig
                if (opMode.Dpt1100Enabled)
                {
                    signalCount++;
                    signalCount++;
                }
                if (opMode.Dpt5001Enabled)
                {
                    signalCount++;
                    signalCount++;
                }
                // When both bit control and bit status are on, the branch adds 10 rather than 5 +
                // 5, so the combined case cannot be counted as the sum of the two single cases.
                if (opMode.BitControlEnabled && opMode.BitStatusEnabled)
                {
                    signalCount++;
                    signalCount++;
                    signalCount++;
                    signalCount++;
                    signalCount++;
                    signalCount++; // OTH Out
                    signalCount++; // OTH In
                    signalCount++; // ECO Out
                    signalCount++; // ECO In
                    signalCount++; // MasterSetback
                }
                else if (opMode.BitControlEnabled)
                {
                    signalCount++;
                    signalCount++;
                    signalCount++;
                    signalCount++;
                    signalCount++;
                }
                else if (opMode.BitStatusEnabled)
                {
                    signalCount++;
                    signalCount++;
                    signalCount++;
                    signalCount++;
                    signalCount++;
                }
                signalCount++;
                signalCount++;
                // The setback signals are added only for the AE_200 and EB_50GU models, even when
                // EnableSetback is set.
                if (opMode.EnableSetback && (controllerModel == QuameTix.Protocols.ME.ControllerModel.AE_200 || controllerModel == QuameTix.Protocols.ME.ControllerModel.EB_50GU))
                {
                    signalCount++; // MasterSetback
                    signalCount++; //MasterSetBack
                    signalCount++; //MasterSetBack
                    signalCount++; //MasterSetBack
                }
            }
            else if (group.type == QuameTix.Protocols.ME.MEGroupType.LC)
            {
                signalCount++;
                signalCount++;
                // OperatingModeConfig
                if (opMode.BitControlEnabled && opMode.BitStatusEnabled)
                {
                    signalCount++;
                    signalCount++;
                    signalCount++;
                    signalCount++; // Locked
                    signalCount++; // OnOff Out
                    signalCount++; // OnOff In
                }
                else if (opMode.BitControlEnabled)
                {
                    signalCount++;
                    signalCount++; // Locked  
                    signalCount++;    // OnOff Out       
                }
                else if (opMode.BitStatusEnabled)
                {
                    signalCount++;
                    signalCount++; // Locked
                    signalCount++; // OnOff In              
                }
            }
            else if (group.type == QuameTix.Protocols.ME.MEGroupType.BU || group.type == QuameTix.Protocols.ME.MEGroupType.WH || group.type == QuameTix.Protocols.ME.MEGroupType.CEH)
            {
                signalCount++;
                signalCount++;
                // OperatingModeConfig
                if (opMode.BitControlEnabled && opMode.BitStatusEnabled)
                {
                    signalCount++;
                    signalCount++;
                    signalCount++;
                    signalCount++;
                    signalCount++; // Locked
                    signalCount++; // OnOff Out
                    signalCount++; // OnOff In              
                    signalCount++; // HeatCool Out
                    signalCount++; // HeatCool In
                    signalCount++;
                }
                else if (opMode.BitControlEnabled)
                {
                    signalCount++;
                    signalCount++;
                    signalCount++;
                    signalCount++; // Locked
                    signalCount++; // OnOff Out
                }
                else if (opMode.BitStatusEnabled)
                {
                    signalCount++;
                    signalCount++;
                    signalCount++; // Locked
                    signalCount++; // OnOff In              
                    signalCount++; // HeatCool In
                }
            }

            #endregion

            #region CreateObjectsForFanSpeed

            if (group.type == QuameTix.Protocols.ME.MEGroupType.AC || group.type == QuameTix.Protocols.ME.MEGroupType.LC || group.type == QuameTix.Protocols.ME.MEGroupType.FU)
            {
                // Each DPT choice adds two signals for fan speed levels 2, 3 or 4. A level of 0 or
                // 1, or any other DptValue, adds none.
                if (fanSpeed.DptValue == QuameTix.Protocols.KNX.DptFanSpeed.DPT_VALUE1)
                {
                    if (group.fanSpeed == 4)
                    {
                        signalCount++;
                        signalCount++;
                    }
                    else if (group.fanSpeed == 3)
                    {
                        signalCount++;
                        signalCount++;
                    }
                    else if (group.fanSpeed == 2)
                    {
                        signalCount++;
                        signalCount++;
                    }
                }
                else if (fanSpeed.DptValue == QuameTix.Protocols.KNX.DptFanSpeed.DPT_VALUE2)
                {
                    if (group.fanSpeed == 4)
                    {
                        signalCount++;
                        signalCount++;
                    }
                    else if (group.fanSpeed == 3)
                    {
                        signalCount++;
                        signalCount++;
                    }
                    else if (group.fanSpeed == 2)
                    {
                        signalCount++;
                        signalCount++;
                    }
                }
                if (fanSpeed.BitControlEnabled && fanSpeed.BitStatusEnabled)
                {
                    // The per-speed bits grow with the group's level. Level 2 gives 4 signals when
                    // both directions are on, level 3 gives 6, and level 4 gives 8.
                    if (group.fanSpeed > 1)
                    {
                        signalCount++; //One Out
                        signalCount++; // One In
                        signalCount++; // Two Out
                        signalCount++; // Two In
                    }
                    if (group.fanSpeed > 2)
                    {
                        signalCount++; // Three Out
                        signalCount++; // Three In
                    }
                    if (group.fanSpeed > 3)
                    {
                        signalCount++; // Four Out
                        signalCount++; // Four In
                    }
                }
                else if (fanSpeed.BitControlEnabled)
                {
                    if (group.fanSpeed > 1)
                    {
                        signalCount++; // One Out
                        signalCount++; // Two Out
                    }
                    if (group.fanSpeed > 2)
                    {
                        signalCount++; // Three Out
                    }
                    if (group.fanSpeed > 3)
                    {
                        signalCount++; // Four Out
                    }
                }
                else if (fanSpeed.BitStatusEnabled)
                {
                    if (group.fanSpeed > 1)
                    {
                        signalCount++;  // One In
                        signalCount++;  // Two In
                    }
                    if (group.fanSpeed > 2)
                    {
                        signalCount++; // Three In
                    }
                    if (group.fanSpeed > 3)
                    {
                        signalCount++;  // Four In
                    }
                }

                // Only when fan speed is active create this signals
                if (fanSpeed.AutoEnabled && group.fanSpeed != 0)
                {
                    signalCount++;
                    signalCount++;
                }
            }
            #endregion

            #region CreateObjectsForVanePosition
            if (group.type == QuameTix.Protocols.ME.MEGroupType.AC)
            {
                if (vanePos.DptValue == QuameTix.Protocols.KNX.DptVanePosition.DPT_VALUE1)
                {
                    signalCount++;
                    signalCount++;
                }
                else if (vanePos.DptValue == QuameTix.Protocols.KNX.DptVanePosition.DPT_VALUE2)
                {
                    signalCount++;
                    signalCount++;
                }
                // AutoEnabled is tested here and again further down, so an enabled vane auto adds
                // 4 signals in total.
                if (vanePos.AutoEnabled)
                {
                    signalCount++;
                    signalCount++;
                }
                if (vanePos.BitControlEnabled && vanePos.BitStatusEnabled)
                {
                    signalCount++;
                    signalCount++;
                    signalCount++;
                    signalCount++;
                    signalCount++; // Up Out
                    signalCount++; // Fixed Out
                    signalCount++; // Down Out
                    signalCount++; // Swing Out
                    signalCount++; // PosResponse In
                    signalCount++;
                }
                else if (vanePos.BitControlEnabled)
                {
                    signalCount++;
                    signalCount++;
                    signalCount++; // Up Out
                    signalCount++; // Fixed Out
                    signalCount++; // Down Out
                }
                else if (vanePos.BitStatusEnabled)
                {
                    signalCount++;
                    signalCount++;
                    signalCount++; // Up Out
                    signalCount++; // Fixed Out
                    signalCount++; // Down Out
                }
                if (vanePos.AutoEnabled)
                {
                    signalCount++; // Swing Out
                    signalCount++; // PosResponse In
                }
            }
            #endregion

            if (group.type == QuameTix.Protocols.ME.MEGroupType.AC || group.type == QuameTix.Protocols.ME.MEGroupType.FU)
            {
                signalCount++;
                signalCount++;
            }
            else if (group.type == QuameTix.Protocols.ME.MEGroupType.BU || group.type == QuameTix.Protocols.ME.MEGroupType.WH || group.type == QuameTix.Protocols.ME.MEGroupType.CEH)
            {
                signalCount++;
                signalCount++;
            }
            // Every type except LC adds this signal, including types not handled in the branches
            // above.
            if (group.type != QuameTix.Protocols.ME.MEGroupType.LC)
            {
                signalCount++;
            }

            #region SpaTemps
            if (group.type == QuameTix.Protocols.ME.MEGroupType.AC || group.type == QuameTix.Protocols.ME.MEGroupType.FU)
            {
                if (tempSensor.Enabled)
                {
                    signalCount++;
                }
            }
            if (group.type == QuameTix.Protocols.ME.MEGroupType.AC)
            {
                signalCount++; // SpaTempAvg
                signalCount++; // SpaTempCoil     
            }
            // These four setpoint signals are counted for every group type.
            signalCount++; // CoolSetPoint    
            signalCount++; // HeatSetPoint    
            signalCount++; // Local Setpoint  
            signalCount++; // Temp Diference  
            if (group.type != QuameTix.Protocols.ME.MEGroupType.LC)
            {
                signalCount++; // Cool Setpoint Tracking
                signalCount++; // Heat Setpoint Tracking
            }
            if (group.type == QuameTix.Protocols.ME.MEGroupType.AC || group.type == QuameTix.Protocols.ME.MEGroupType.FU)
            {
                signalCount++; // Cool Auto Setpoint Tracking
                signalCount++; // Heat Auto Setpoint Tracking
            }
            #endregion

            #region Errors

            // The five error signals are counted for every group type.
            signalCount++;
            signalCount++;
            signalCount++;
            signalCount++;
            signalCount++; // E5

            #endregion

            #region Setbacks
            if (group.type == QuameTix.Protocols.ME.MEGroupType.AC || group.type == QuameTix.Protocols.ME.MEGroupType.FU)
            {
                if (opMode.EnableSetback)
                {
                    if (controllerModel == QuameTix.Protocols.ME.ControllerModel.AE_200 || controllerModel == QuameTix.Protocols.ME.ControllerModel.EB_50GU)
                    {
                        signalCount++;
                        signalCount++;
                    }
                }
            }
            if (group.type == QuameTix.Protocols.ME.MEGroupType.AC || group.type == QuameTix.Protocols.ME.MEGroupType.FU)
            {
                // The dual setpoint pairs are counted only when compatibility is N2. For AC and
                // FU, the last two pairs also need EnableSetback, while BU, WH and CEH do not.
                if (group.dualSetPoint && compatibility == QuameTix.Protocols.ME.CompatibilityMode.N2)
                {
                    signalCount++;
                    signalCount++;
                }
            }
            else if (group.type == QuameTix.Protocols.ME.MEGroupType.BU || group.type == QuameTix.Protocols.ME.MEGroupType.WH || group.type == QuameTix.Protocols.ME.MEGroupType.CEH)
            {
                if (group.dualSetPoint && compatibility == QuameTix.Protocols.ME.CompatibilityMode.N2)
                {
                    signalCount++;
                    signalCount++;
                }
            }

            if (group.type == QuameTix.Protocols.ME.MEGroupType.AC || group.type == QuameTix.Protocols.ME.MEGroupType.FU)
            {
                if (group.dualSetPoint && compatibility == QuameTix.Protocols.ME.CompatibilityMode.N2)
                {
                    signalCount++;
                    signalCount++;
                }
            }
            else if (group.type == QuameTix.Protocols.ME.MEGroupType.BU || group.type == QuameTix.Protocols.ME.MEGroupType.WH || group.type == QuameTix.Protocols.ME.MEGroupType.CEH)
            {
                if (group.dualSetPoint && compatibility == QuameTix.Protocols.ME.CompatibilityMode.N2)
                {
                    signalCount++;
                    signalCount++;
                }
            }

            if (group.type == QuameTix.Protocols.ME.MEGroupType.AC || group.type == QuameTix.Protocols.ME.MEGroupType.FU)
            {
                if (group.dualSetPoint && compatibility == QuameTix.Protocols.ME.CompatibilityMode.N2)
                {
                    signalCount++;
                    signalCount++;
                }
            }
            else if (group.type == QuameTix.Protocols.ME.MEGroupType.BU || group.type == QuameTix.Protocols.ME.MEGroupType.WH || group.type == QuameTix.Protocols.ME.MEGroupType.CEH)
            {
                if (group.dualSetPoint && compatibility == QuameTix.Protocols.ME.CompatibilityMode.N2)
                {
                    signalCount++;
                    signalCount++;
                }
            }

            if (group.type == QuameTix.Protocols.ME.MEGroupType.AC || group.type == QuameTix.Protocols.ME.MEGroupType.FU)
            {
                if (group.dualSetPoint && compatibility == QuameTix.Protocols.ME.CompatibilityMode.N2 && opMode.EnableSetback)
                {
                    signalCount++;
                    signalCount++;
                }
            }
            else if (group.type == QuameTix.Protocols.ME.MEGroupType.BU || group.type == QuameTix.Protocols.ME.MEGroupType.WH || group.type == QuameTix.Protocols.ME.MEGroupType.CEH)
            {
                if (group.dualSetPoint && compatibility == QuameTix.Protocols.ME.CompatibilityMode.N2)
                {
                    signalCount++;
                    signalCount++;
                }
            }

            if (group.type == QuameTix.Protocols.ME.MEGroupType.AC || group.type == QuameTix.Protocols.ME.MEGroupType.FU)
            {
                if (group.dualSetPoint && compatibility == QuameTix.Protocols.ME.CompatibilityMode.N2 && opMode.EnableSetback)
                {
                    signalCount++;
                    signalCount++;
                }
            }
            else if (group.type == QuameTix.Protocols.ME.MEGroupType.BU || group.type == QuameTix.Protocols.ME.MEGroupType.WH || group.type == QuameTix.Protocols.ME.MEGroupType.CEH)
            {
                if (group.dualSetPoint && compatibility == QuameTix.Protocols.ME.CompatibilityMode.N2)
                {
                    signalCount++;
                    signalCount++;
                }
            }
            // This extra signal is counted only for a CEH group on an AE_200 controller.
            if (group.type == QuameTix.Protocols.ME.MEGroupType.CEH && controllerModel == QuameTix.Protocols.ME.ControllerModel.AE_200)
            {
                signalCount++;
            }

            #endregion

            #region Stages

            // The stage pair is counted only for AC, LC and FU groups.
            if (group.type == QuameTix.Protocols.ME.MEGroupType.AC || group.type == QuameTix.Protocols.ME.MEGroupType.LC || group.type == QuameTix.Protocols.ME.MEGroupType.FU)
            {
                signalCount++;
                signalCount++;
            }

            #endregion

            return signalCount;
        }

        private void DeleteGroupSignals(QuameTix.Protocols.ME.MeController g50, int enabledIndex)
        {
            if (enabledIndex != 0)
            {
                int groupIndex = enabledIndex - 1;
                // groupID is compared with the 0-based index here, while the caller passes the
                // 1-based enabledIndex.
                foreach (var mObj in this.mExternal._meObjects.Where(x => x.g50ID == g50.index && x.groupID == groupIndex).ToList().OrderByDescending(x => x.configID).ToList())
                {
                    DeleteObject(mObj.configID);
                }
            }
        }

        /// <summary>
        /// A configID of -1 means each side appends after its own current count. Any other value
        /// places both sides' blocks at the same starting ID.
        /// </summary>
        private void CreateThisControllerSignals(QuameTix.Protocols.ME.MeController g50, QuameTix.Protocols.KNX.OperatingMode opModeConfig, int configID = -1)
        {
            int id;
            if (configID == -1)
            {
                id = this.mInternal._knxObjects.Count; // Current Count
            }
            else
            {
                id = configID;
            }
            // id++ hands the current value to each object and then advances, so with configID 20
            // the objects get IDs 20 through 32.
            CreateKNXMEObject(-1, g50.index, 0, id++, true, true, 0, true, false, -1, false);  // Indoor Unit Number
            CreateKNXMEObject(-1, g50.index, 1, id++, false, true, 0, true, false, -1, false); // Mode State

            CreateKNXMEObject(-1, g50.index, 2, id++, false, true, 0, true, false, -1, false);  // On/Off

            // If OpmodeDpt matches none of these three values, no operating-mode object is created
            // and the block holds 12 objects instead of the 13 that were shifted for.
            if (opModeConfig.OpmodeDpt == QuameTix.Protocols.KNX.Base_Dpt_Hvac.DPT_1X)
            {
                CreateKNXMEObject(-1, g50.index, 3, id++, false, true, 0, true, false, 0, false);   // Oper. Mode  
            }
            else if (opModeConfig.OpmodeDpt == QuameTix.Protocols.KNX.Base_Dpt_Hvac.DPT_5X)
            {
                CreateKNXMEObject(-1, g50.index, 4, id++, false, true, 0, true, false, SIG_KNX_ME_S_SBACK_COOLMODE_IC, false);   // Oper. Mode 
            }
            else if (opModeConfig.OpmodeDpt == QuameTix.Protocols.KNX.Base_Dpt_Hvac.DPT_5X_LEG_ME)
            {
                CreateKNXMEObject(-1, g50.index, 5, id++, false, true, 0, true, false, SIG_KNX_ME_S_AUTOMODE_LS, false);   // Oper. Mode  
            }

            CreateKNXMEObject(-1, g50.index, 6, id++, false, true, 0, true, false, -1, false); // FanSpeed State    
            CreateKNXMEObject(-1, g50.index, 7, id++, false, true, 0, true, false, -1, false); // Vane Pos. State

            #region AlarmSignals
            CreateKNXMEObject(-1, g50.index, 8, id++, false, true, 0, true, false, 1, false);  // AlarmE5       
            CreateKNXMEObject(-1, g50.index, 9, id++, false, true, 0, true, false, 1, false);  // Alarm01        
            CreateKNXMEObject(-1, g50.index, 10, id++, false, true, 0, true, false, 3, false); // Alarm02        
            CreateKNXMEObject(-1, g50.index, 11, id++, false, true, 0, true, false, 2, false); // Alarm04        
            CreateKNXMEObject(-1, g50.index, 12, id++, false, true, 0, true, false, 3, false); // Alarma80        
            CreateKNXMEObject(-1, g50.index, 13, id++, false, true, 0, true, false, 4, false); // Alarm98     
            #endregion

            CreateKNXMEObject(-1, g50.index, 14, id++, false, true, 0, true, false, -1, false); // Use Master Setback
            #region Masters

            // Numbering restarts from the same starting point, so each bus object lines up with a
            // controller object of the same config ID.
            if (configID == -1)
            {
                id = this.mExternal._meObjects.Count; // Current Count
            }
            else
            {
                id = configID;
            }

            // The arguments are evaluated left to right, and id++ yields the old value. So both of
            // the first two arguments get the same ID before it advances: with id = 20, the call
            // receives (20, 20) and id becomes 21.
            this.mExternal.CreateMEObject(id, id ++, -1, g50.index, true, true, true, 9, 0, -1, false);  // Indoor Unit Number
            this.mExternal.CreateMEObject(id, id ++, -1, g50.index, true, true, false, 11, 1, -1, false); //  OnOff State

            this.mExternal.CreateMEObject(id, id ++, -1, g50.index, true, true, false, 0, 2, -1, false);  // On/Off
            if (opModeConfig.OpmodeDpt == QuameTix.Protocols.KNX.Base_Dpt_Hvac.DPT_1X)
            {
                this.mExternal.CreateMEObject(id, id ++, -1, g50.index, true, true, false, SIG_KNX_ME_S_HEATMODE_ATW, 3, -1, false); // HeatMode (Default)   
            }
            else if (opModeConfig.OpmodeDpt == QuameTix.Protocols.KNX.Base_Dpt_Hvac.DPT_5X)
            {
                this.mExternal.CreateMEObject(id, id ++, -1, g50.index, true, true, false, SIG_KNX_ME_S_HEATMODE_ATW, 4, -1, false); // Sback Cool (Default)              
            }
            else if (opModeConfig.OpmodeDpt == QuameTix.Protocols.KNX.Base_Dpt_Hvac.DPT_5X_LEG_ME)
            {
                this.mExternal.CreateMEObject(id, id ++, -1, g50.index, true, true, false, SIG_KNX_ME_S_HEATMODE_ATW, 5, -1, false); // HeatMode (Default)              
            }

            this.mExternal.CreateMEObject(id, id ++, -1, g50.index, true, true, false, SIG_KNX_ME_C_COOLMODE_ATW, 6, -1, false); // Cool Mode ATW          
            this.mExternal.CreateMEObject(id, id ++, -1, g50.index, true, true, false, SIG_KNX_ME_S_COOLMODE_ATW, 7, -1, false); // Cool Mode ATW          
            this.mExternal.CreateMEObject(id, id ++, -1, g50.index, true, true, false, SIG_KNX_ME_C_ECOMODE_ATW, 8, -1, false); // ECO ON/OFF ATW         
            this.mExternal.CreateMEObject(id, id ++, -1, g50.index, true, true, false, SIG_KNX_ME_S_ECOMODE_ATW, 9, -1, false); // ECO ON/OFF ATW         
            this.mExternal.CreateMEObject(id, id ++, -1, g50.index, true, true, false, SIG_KNX_ME_C_ECOMODE_ATW, 10, -1, false); // ECO ON/OFF ATW

            this.mExternal.CreateMEObject(id, id ++, -1, g50.index, true, true, false, 3, 11, -1, false); // Fan Speed 
            this.mExternal.CreateMEObject(id, id ++, -1, g50.index, true, true, false, 3, 12, -1, false); // Vane Pos. 

            #region AlarmSignals
            this.mExternal.CreateMEObject(id, id ++, -1, g50.index, true, true, false, 3, 13, -1, false); // Alarm E5          
            this.mExternal.CreateMEObject(id, id ++, -1, g50.index, true, true, false, 4, 14, -1, false); // Alarm Air Filter  
            #endregion
            #endregion
        }
        #endregion
    }
}
