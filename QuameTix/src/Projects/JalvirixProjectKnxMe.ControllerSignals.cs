/*
 * Keeps two parallel signal lists in step with the controller configuration: KnxComObject entries
 * in mInternal._knxObjects and MeObject entries in mExternal._meObjects, both kept ordered by
 * config ID. ModifyController rebuilds one edited controller. The operating-mode, fan, vane and
 * sensor handlers first copy both lists, then rebuild every controller through
 * InitializeControllersConfig, then hand the copies to RestoreUserConfig. A rebuild creates each
 * controller's fixed block first and then one block per enabled group. Each group block is
 * inserted at a computed config ID after shifting existing IDs, and both lists are re-sorted
 * afterwards. GetSignalsToAdd counts a group's entries and CreateSignalsWithParams creates them;
 * both read the mode, fan, vane and sensor configs stored on mInternal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.ME;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectKnxMe : JalvirixProject
    {
        /// <summary>
        /// Handler for an edited controller: sender is the new MeController and the first event
        /// argument is its position in _g50List. The slot in _g50List is replaced before any check,
        /// so even a controller with no enabled group is kept there. Only when a group is enabled
        /// does the method delete that controller's external objects and recreate its controller
        /// block and enabled groups. It then refreshes both object counts and raises the grid and
        /// save updates.
        /// </summary>
        private void ModifyController(object sender, EventArgs e)
        {
            // Args[0] is unboxed straight to int, so it must hold a boxed int; a long or a string
            // throws InvalidCastException. The value also indexes _g50List, so it must lie within
            // that list's range.
            int selectedController = (int)((MyEventArgs)e).Args[0];
            QuameTix.Protocols.ME.MeController g50 = (QuameTix.Protocols.ME.MeController)sender;
            // The slot is overwritten first, so the group loop further down reads the new
            // controller's groups through _g50List, which now holds the sender.
            this.mExternal._g50List[selectedController] = g50;

            // Only if some group is activated it is necessary to perfom changes
            bool atleasOneGroupEnabled = false;
            // The loop does not stop at the first enabled group; it only sets the flag, so the
            // result equals an any-enabled test over all groups. An empty group list leaves the
            // flag false and ends the method at the next check.
            foreach (QuameTix.Protocols.ME.MeGroup group in g50.groups)
            {
                if (group.enabled)
                {
                    atleasOneGroupEnabled = true;
                }
            }
            // Returning here leaves any existing signals of this controller untouched. It also
            // skips the count refresh, the grid update and the save flag update at the end of the
            // method.
            if (!atleasOneGroupEnabled) { return; }


            // Clear controller signals
            foreach (var mObj in this.mExternal._meObjects.Where(x => x.g50ID == selectedController).ToList().OrderByDescending(x => x.configID).ToList())
            {
                // The objects to delete are selected by g50ID equal to selectedController and
                // copied into a separate list before the loop starts. So the loop never enumerates
                // _meObjects itself while DeleteObject runs. Deleting from the highest config ID
                // down means that if removing one entry renumbers entries above it, the lower IDs
                // still waiting in the copy are not affected.
                DeleteObject(mObj.configID);
            }

            // Controller 0 places its controller block at config ID 0. Any other controller
            // appends its block after the external objects left once its own were removed. For
            // example, if 40 external objects remain after the deletion, the block for controller
            // 2 starts at config ID 40.
            int referenceConfig;
            if (selectedController == 0)
            {
                referenceConfig = 0;
            }
            else
            {
                referenceConfig = this.mExternal._meObjects.Count;
            }
            // CreateControllerSignals checks g50.index, not selectedController, so it creates the
            // block only if no external object still carries this controller's index in g50ID. Its
            // return value is not kept here; each group's position is worked out separately inside
            // CreateGroupSignals.
            CreateControllerSignals(g50, referenceConfig);


            // Groups are visited in list order, and each enabled one is passed as its position
            // plus one. CreateGroupSignals treats an enabledIndex of 0 as nothing to do and
            // subtracts one to get the position back. For example, the third group, at index 2, is
            // passed as 3.
            for (int i = 0; i < this.mExternal._g50List[selectedController].groups.Count; i++)
            {
                if (this.mExternal._g50List[selectedController].groups[i].enabled)
                {
                    // selectedController, the list position, is what CreateGroupSignals hands to
                    // CalculteIdToInsert together with the zero-based group index.
                    CreateGroupSignals(this.mExternal._g50List[selectedController], selectedController, i + 1);
                }
            }

            // The cached counts are refreshed from the lists only after all deletion and creation
            // is done, so they reflect the final size of both lists.
            this.mInternal.objectsCount = this.mInternal._knxObjects.Count;
            this.mExternal.objectsCount = this.mExternal._meObjects.Count;

            // The grid and save-state updates are called directly, with an empty string as sender
            // and the original event arguments.
            UpdateSignalsGridView("", e);
            UpdateNeedSave("", e);
        }
        /// <summary>
        /// Stores the new operating-mode config, which every later controller and group block reads
        /// from mInternal. It then rebuilds all signals and restores user settings from the old
        /// lists. The sender must be an OperatingMode, or the cast throws before anything changes.
        /// </summary>
        private void UpdateOpMode(object sender, EventArgs e)
        {
            this.mInternal.operatingModeConfig = (QuameTix.Protocols.KNX.OperatingMode)sender;

            // ToList copies the current contents into new lists, so the old entries survive when
            // InitializeControllersConfig clears the live lists. RestoreUserConfig runs only after
            // the rebuild, so it works against the freshly built lists with the pre-change entries
            // still at hand.
            List<QuameTix.Protocols.KNX.KnxComObject> _oldKnxObjects = this.mInternal._knxObjects.ToList();
            List<QuameTix.Protocols.ME.MeObject> _oldMeObjects = this.mExternal._meObjects.ToList();
            InitializeControllersConfig();
            RestoreUserConfig(_oldKnxObjects, _oldMeObjects);
        }
        /// <summary>
        /// Assigns the new fan-speed config and runs the copy, rebuild and restore sequence.
        /// GetSignalsToAdd and CreateSignalsWithParams read this config for the fan-speed entries
        /// of AC, LC and FU groups.
        /// </summary>
        private void UpdateFanSpeed(object sender, EventArgs e)
        {
            this.mInternal.fanSpeedConfig = (QuameTix.Protocols.KNX.FanSpeed)sender;

            // The copies must be taken before the rebuild, because InitializeControllersConfig
            // empties both lists as its first step after taking the mutex.
            List<QuameTix.Protocols.KNX.KnxComObject> _oldKnxObjects = this.mInternal._knxObjects.ToList();
            List<QuameTix.Protocols.ME.MeObject> _oldMeObjects = this.mExternal._meObjects.ToList();
            InitializeControllersConfig();
            RestoreUserConfig(_oldKnxObjects, _oldMeObjects);
        }
        /// <summary>
        /// Vane settings only affect entries for AC groups, yet this handler still rebuilds every
        /// controller and every group before restoring user settings from the copies.
        /// </summary>
        private void UpdateVanePos(object sender, EventArgs e)
        {
            this.mInternal.vanePositionConfig = (QuameTix.Protocols.KNX.VanePosition)sender;

            // Same copy step as the other setting handlers; the order matters because the rebuild
            // below clears the live lists.
            List<QuameTix.Protocols.KNX.KnxComObject> _oldKnxObjects = this.mInternal._knxObjects.ToList();
            List<QuameTix.Protocols.ME.MeObject> _oldMeObjects = this.mExternal._meObjects.ToList();
            InitializeControllersConfig();
            RestoreUserConfig(_oldKnxObjects, _oldMeObjects);
        }
        /// <summary>
        /// The temperature sensor flag decides whether AC and FU groups get an ambient temperature
        /// command entry. On the external side it also sets the value the setpoint command entry
        /// receives. The full rebuild applies both choices to every group.
        /// </summary>
        private void UpdateTempSensor(object sender, EventArgs e)
        {
            this.mInternal.tempSensorConfig = (QuameTix.Protocols.KNX.KnxTempSensor)sender;

            List<QuameTix.Protocols.KNX.KnxComObject> _oldKnxObjects = this.mInternal._knxObjects.ToList();
            List<QuameTix.Protocols.ME.MeObject> _oldMeObjects = this.mExternal._meObjects.ToList();
            // The rebuild reads tempSensorConfig from mInternal, so the assignment above must come
            // first or the old sensor setting would be used.
            InitializeControllersConfig();
            RestoreUserConfig(_oldKnxObjects, _oldMeObjects);
        }


        /// <summary>
        /// Rebuilds both signal lists from scratch for every controller in _g50List, holding
        /// updateSignalsMutex while the lists are cleared and refilled. Controllers with no enabled
        /// group get no entries at all. Each remaining controller gets its controller block at the
        /// current external count, then one block per enabled group in group order. Counts are
        /// refreshed before the mutex is released; the grid and save updates run afterwards,
        /// outside the lock.
        /// </summary>
        private void InitializeControllersConfig()
        {
            // System.Threading.Mutex is owned by the thread that acquires it, so the ReleaseMutex
            // further down must run on this same thread. WaitOne blocks until any other holder
            // releases the mutex.
            updateSignalsMutex.WaitOne();

            // Clear signals
            this.mInternal._knxObjects.Clear();
            // Both lists are emptied together, so the first controller with an enabled group gets
            // its block starting from config ID 0.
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

                    // Using the current external count as the offset appends each controller block
                    // after everything created for earlier controllers. For example, if the first
                    // controller leaves 37 external objects, the next qualifying controller's
                    // block starts at config ID 37.
                    referenceConfigId = mExternal._meObjects.Count;
                    CreateControllerSignals(g50, referenceConfigId);

                    for (int i = 0; i < g50.groups.Count; i++)
                    {
                        if (g50.groups[i].enabled)
                        {
                            // Here the controller's own index is passed as the controller
                            // argument. ModifyController passes the list position instead, so the
                            // two callers hand CalculteIdToInsert the same number only when index
                            // equals position in _g50List.
                            CreateGroupSignals(g50, g50.index, i + 1);
                        }
                    }
                }
            }


            // Counts are taken before the mutex is released, so they match the lists exactly as
            // this rebuild left them.
            this.mInternal.objectsCount = this.mInternal._knxObjects.Count;
            this.mExternal.objectsCount = this.mExternal._meObjects.Count;

            updateSignalsMutex.ReleaseMutex();

            // New EventArgs instances are passed because this method is not driven by an incoming
            // event; both updates receive an empty string as sender.
            UpdateSignalsGridView("", new EventArgs());
            UpdateNeedSave("", new EventArgs());
        }

        #region CreateControllerSignals

        /// <summary>
        /// IsThisActive starts true and is cleared by any enabled group. So the controller's
        /// external signals are deleted only when none of its groups is enabled, and a controller
        /// with an empty group list also has its signals deleted.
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
                // Removes every external object of this controller, using the same
                // highest-ID-first deletion as the other delete paths, filtered on g50.index.
                DeleteThisControllerSignals(g50);
            }
        }

        /// <summary>
        /// Creates controller default signals only when there are no other signals for it
        /// </summary>
        public int CreateControllerSignals(QuameTix.Protocols.ME.MeController g50, int configIDOffset)
        {
            // The guard counts external objects whose g50ID equals the controller's index. An
            // existing object from any group of this controller skips creation, and the offset is
            // returned unchanged.
            if (this.mExternal._meObjects.Where(x => x.g50ID == g50.index).ToList().Count == 0)
            {
                // 13 matches the number of creation calls CreateThisControllerSignals makes on
                // each side when the operating-mode DPT is DPT_1X, DPT_5X or DPT_5X_LEG_ME. With
                // any other DPT, the mode call is skipped and only 12 are made.
                var g50SignalCount = 13;
                // The shift is requested at configIDOffset - 1, while the new entries start at
                // configIDOffset itself. For an offset of 40, both sides are called with 39 and
                // 13.
                this.mInternal.IncrementIdxConfig(configIDOffset - 1, g50SignalCount);  // Without substract 1 doesn't works
                this.mExternal.IncrementIdxConfig(configIDOffset - 1, g50SignalCount);  // Without substract 1 doesn't works
                // The controller block takes the operating-mode config stored on mInternal, so a
                // mode change must be assigned there before a rebuild, as UpdateOpMode does.
                CreateThisControllerSignals(g50, this.mInternal.operatingModeConfig, configIDOffset);

                // OrderBy is a stable sort, so entries with equal config IDs keep their relative
                // order. The sorted result is a new list assigned back to the field, so any
                // reference still held to the old list no longer sees later changes.
                this.mInternal._knxObjects = this.mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
                this.mExternal._meObjects = this.mExternal._meObjects.OrderBy(x => x.configID).ToList();
                // Returns the offset plus 10 when a block was created, and the offset itself when
                // creation was skipped; for an offset of 40 that is 50 or 40.
                return configIDOffset + 10;
            }
            return configIDOffset;
        }
        /// <summary>
        /// Deletes every external object of this controller, groups included, one config ID at a
        /// time from the highest down. The filter result is copied to a list before the loop, so
        /// any change DeleteObject makes to _meObjects does not disturb the enumeration.
        /// </summary>
        private void DeleteThisControllerSignals(QuameTix.Protocols.ME.MeController g50)
        {
            foreach (var mObj in this.mExternal._meObjects.Where(x => x.g50ID == g50.index).ToList().OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(mObj.configID);
            }
        }
        /// <summary>
        /// Inserts one group's block into both lists. enabledIndex is the group position plus one,
        /// and 0 does nothing. The steps run in a fixed order: find the insertion config ID, count
        /// the entries the group needs, and shift both sides by that count. It then creates the
        /// entries starting at the insertion ID and re-sorts both lists by config ID.
        /// </summary>
        public void CreateGroupSignals(QuameTix.Protocols.ME.MeController g50, int selectedController, int enabledIndex)
        {
            if (enabledIndex != 0)
            {
                // For an enabledIndex of 3, the group at index 2 of g50.groups is used. An
                // enabledIndex beyond the group count fails at the indexer.
                int groupIndex = enabledIndex - 1;

                // System component groups not have signals associated in this model
                if (g50.groups[groupIndex].type == QuameTix.Protocols.ME.MEGroupType.SYS_COMPONENT)
                {
                    // Returning before the ID shift means SYS_COMPONENT groups leave every
                    // existing config ID untouched and add nothing to either list.
                    return;
                }
                // The insertion point depends on the controller argument and the zero-based group
                // index. Callers supply selectedController either as a position in _g50List or as
                // the controller's own index.
                int referenceConfigId = CalculteIdToInsert(selectedController, groupIndex);
                // The count comes from GetSignalsToAdd. It is given the same group, controller
                // model, compatibility and stored configs that are then passed to
                // CreateSignalsWithParams, so the shift and the creation are driven by identical
                // inputs.
                int signalCount = GetSignalsToAdd(g50.index, g50.model, g50.compatibility, g50.groups[groupIndex],
                                                    this.mInternal.operatingModeConfig, this.mInternal.fanSpeedConfig, this.mInternal.tempSensorConfig,
                                                    this.mInternal.vanePositionConfig);
                // The shift is requested one below the insertion point: for an insertion point of
                // 25 and a count of 20, both sides are called with 24 and 20.
                this.mInternal.IncrementIdxConfig(referenceConfigId - 1, signalCount);  // Without substract 1 doesn't works
                this.mExternal.IncrementIdxConfig(referenceConfigId - 1, signalCount);  // Without substract 1 doesn't works
                // The block starts at referenceConfigId on both sides. CreateSignalsWithParams
                // restarts its counter from configID for the external pass instead of continuing
                // from where the internal pass ended.
                CreateSignalsWithParams(g50.index, g50.model, g50.compatibility, g50.groups[groupIndex], this.mInternal.operatingModeConfig,
                    this.mInternal.fanSpeedConfig, this.mInternal.tempSensorConfig, this.mInternal.vanePositionConfig, referenceConfigId);

                // Re-sorting after creation brings the new entries into config ID order wherever
                // the creation calls placed them. OrderBy is stable, so entries sharing an ID keep
                // their relative order.
                this.mInternal._knxObjects = this.mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
                this.mExternal._meObjects = this.mExternal._meObjects.OrderBy(x => x.configID).ToList();
            }
        }

        /// <summary>
        /// Counts how many entries one group needs, without creating anything. The count depends on
        /// the group's type, fan-speed steps and dual setpoint flag, plus the controller model,
        /// compatibility and the passed configs. For an AC group with one fan step, fan and vane
        /// DptValue both DPT_VALUE1, all bit, auto, setback and sensor options off and no dual
        /// setpoint, the total is 26. For an LC group with only mode bit control and a three-step
        /// DPT_VALUE1 fan, it is 20.
        /// </summary>
        internal int GetSignalsToAdd(int g50Index, QuameTix.Protocols.ME.ControllerModel controllerModel, QuameTix.Protocols.ME.CompatibilityMode compatibility,
                                    QuameTix.Protocols.ME.MeGroup group, QuameTix.Protocols.KNX.OperatingMode opMode,
                                    QuameTix.Protocols.KNX.FanSpeed fanSpeed, QuameTix.Protocols.KNX.KnxTempSensor tempSensor, QuameTix.Protocols.KNX.VanePosition vanePos)
        {
            // Starts at zero and adds the two entries every group type gets, before any
            // type-specific section.
            int signalCount = 0;

            // Always increment
            signalCount++;
            signalCount++;

            #region CreateObjectsForOperatingModeConfig

            // AC and FU share one path for the operating mode. It adds 2 fixed entries and 2 per
            // enabled DPT variant (1100 and 5001). Bit control plus bit status add 10, and either
            // option alone adds 5. Setback adds 4 on AE_200 or EB_50GU. With both bit options and
            // setback on an AE_200, that is 2 + 10 + 2 + 4 = 18 before the DPT variants.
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
                // This pair comes on top of the bit entries counted above, so bit status alone
                // gives 5 + 2 = 7 and both bit options give 10 + 2 = 12.
                if (opMode.BitStatusEnabled) signalCount += 2; // Auto heat and auto cool status
                // The setback block depends on the controller model as well as the flag; on any
                // other model, EnableSetback adds nothing here.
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
                // LC groups count 2 fixed mode entries plus 6 with both bit options or 3 with
                // either one alone. LC has no DPT-variant, auto status or setback entries in this
                // section.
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
                // BU, WH and CEH groups count 2 fixed entries plus 10 with both bit options or 5
                // with one. Unlike AC and FU, there is no extra auto status pair for these types.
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

            // Fan speed applies to AC, LC and FU, with group.fanSpeed as the step count. The DPT
            // pair is counted only for 2, 3 or 4 steps, the bit entries grow with the step count,
            // and the auto pair needs any non-zero step count. For three steps with DPT_VALUE1,
            // both bit options and auto on: 2 + 6 + 2 = 10.
            if (group.type == QuameTix.Protocols.ME.MEGroupType.AC || group.type == QuameTix.Protocols.ME.MEGroupType.LC || group.type == QuameTix.Protocols.ME.MEGroupType.FU)
            {
                // Both DPT branches add 2 for 2, 3 or 4 steps, and nothing for 0, 1 or more than 4
                // steps.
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
                // With both bit options, the first block covers steps one and two as four entries,
                // and each further step adds an out and in pair. 4 steps give 4 + 2 + 2 = 8, and a
                // single-step fan gives nothing.
                if (fanSpeed.BitControlEnabled && fanSpeed.BitStatusEnabled)
                {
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
                    // One bit option alone gives one entry per step once there are at least two
                    // steps: 2 for two steps, 3 for three, 4 for four.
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
                    // A group with fanSpeed 1 still gets this pair when auto is enabled, even
                    // though it gets no DPT or bit entries.
                    signalCount++;
                    signalCount++;
                }
            }
            #endregion

            #region CreateObjectsForVanePosition
            // Vane entries are counted only for AC groups. The auto option is tested twice, once
            // before and once after the bit entries, so it contributes 4 entries in total. Both
            // bit options give 10 and one alone gives 5. For DPT_VALUE1 with both bits and auto: 2
            // + 2 + 10 + 2 = 16.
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

            // Setpoint pair: AC and FU, and BU, WH and CEH, each add 2, so LC groups get none
            // here.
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
            // Every type except LC gets this ambient temperature entry, including types not
            // handled by the branches above.
            if (group.type != QuameTix.Protocols.ME.MEGroupType.LC)
            {
                signalCount++;
            }

            #region SpaTemps
            // An AC or FU group with the temperature sensor enabled adds one more entry here.
            if (group.type == QuameTix.Protocols.ME.MEGroupType.AC || group.type == QuameTix.Protocols.ME.MEGroupType.FU)
            {
                if (tempSensor.Enabled)
                {
                    signalCount++;
                }
            }
            // Only AC adds this pair, so FU counts 8 in this region while AC counts 10, not
            // including the sensor entry above.
            if (group.type == QuameTix.Protocols.ME.MEGroupType.AC)
            {
                signalCount++; // SpaTempAvg
                signalCount++; // SpaTempCoil     
            }
            // These four are counted for every group type. LC then skips the two tracking entries
            // that follow, and only AC and FU get the auto tracking pair, so LC totals 4 here.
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

            // Five entries are counted for every group, regardless of type or settings.
            signalCount++;
            signalCount++;
            signalCount++;
            signalCount++;
            signalCount++; // E5

            #endregion

            #region Setbacks
            // This pair needs AC or FU, the setback flag and an AE_200 or EB_50GU controller, the
            // same condition as the mode-section setback entries. Together, those settings add 4 +
            // 2 = 6.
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
            // Five dual-setpoint pairs follow, each needing the group's dualSetPoint flag and N2
            // compatibility. For BU, WH and CEH, all five apply, giving 10 entries. For AC and FU,
            // the last two also need EnableSetback, giving 6, or 10 with setback on. These AC and
            // FU pairs do not depend on the controller model, unlike the setback pair above.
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
            // A CEH group on an AE_200 controller adds one more entry; other models or types add
            // none.
            if (group.type == QuameTix.Protocols.ME.MEGroupType.CEH && controllerModel == QuameTix.Protocols.ME.ControllerModel.AE_200)
            {
                signalCount++;
            }

            #endregion

            #region Stages

            // AC, LC and FU each end with one more pair; BU, WH and CEH do not.
            if (group.type == QuameTix.Protocols.ME.MEGroupType.AC || group.type == QuameTix.Protocols.ME.MEGroupType.LC || group.type == QuameTix.Protocols.ME.MEGroupType.FU)
            {
                signalCount++;
                signalCount++;
            }

            #endregion

            // The total is a plain sum of the sections above, with no cap or range check.
            return signalCount;
        }

        /// <summary>
        /// Deletes the external objects of one group of one controller, matched on g50ID and
        /// groupID, from the highest config ID down. enabledIndex is one-based as in
        /// CreateGroupSignals, so 0 does nothing and 1 targets groupID 0.
        /// </summary>
        private void DeleteGroupSignals(QuameTix.Protocols.ME.MeController g50, int enabledIndex)
        {
            if (enabledIndex != 0)
            {
                int groupIndex = enabledIndex - 1;
                foreach (var mObj in this.mExternal._meObjects.Where(x => x.g50ID == g50.index && x.groupID == groupIndex).ToList().OrderByDescending(x => x.configID).ToList())
                {
                    DeleteObject(mObj.configID);
                }
            }
        }

        /// <summary>
        /// Adds the controller-wide block, tied to no group, to both lists. Internal entries go
        /// through CreateKNXMEObject with group -1, and external entries through
        /// mExternal.CreateMEObject, also with group -1. A configID of -1 makes each side start
        /// from its own current count; any other value makes both sides start from that config ID.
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
            // Each call takes the current id and then increments it, so the internal entries get
            // consecutive config IDs from the chosen start. For a start of 40, the 13 calls take
            // 40 to 52.
            CreateKNXMEObject(-1, g50.index, 0, id++, true, true, 0, true, false, -1, false);  // Indoor Unit Number
            CreateKNXMEObject(-1, g50.index, 1, id++, false, true, 0, true, false, -1, false); // Mode State

            CreateKNXMEObject(-1, g50.index, 2, id++, false, true, 0, true, false, -1, false);  // On/Off

            // At most one of these branches fires. An OpmodeDpt outside the three listed values
            // makes no mode call here, which moves every following config ID down by one.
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

            // With an explicit configID, the external pass starts at the same value as the
            // internal pass did. With -1, it starts from the external list's own count, which can
            // differ from the internal count.
            if (configID == -1)
            {
                id = this.mExternal._meObjects.Count; // Current Count
            }
            else
            {
                id = configID;
            }

            // The first two arguments are both the current id: C# evaluates arguments left to
            // right, so the first receives id, the post-increment passes the same value, and only
            // then is id raised by one. Each external entry therefore gets one config ID in both
            // positions.
            this.mExternal.CreateMEObject(id, id ++, -1, g50.index, true, true, true, 9, 0, -1, false);  // Indoor Unit Number
            this.mExternal.CreateMEObject(id, id ++, -1, g50.index, true, true, false, 11, 1, -1, false); //  OnOff State

            this.mExternal.CreateMEObject(id, id ++, -1, g50.index, true, true, false, 0, 2, -1, false);  // On/Off
            // As on the internal side, one mode call or none is made here. That keeps the external
            // block at 13 calls for the three handled DPTs and 12 otherwise.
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

        /// controller-side signals in the external list. Which objects appear depends on the group
        /// type and on the mode, fan, vane, sensor and controller settings. The internal and
        /// external passes test the same conditions, so each enabled feature adds entries to both
        /// lists.
        /// </summary>
        private void CreateSignalsWithParams(int g50Index, ControllerModel controllerModel, CompatibilityMode compatibility, QuameTix.Protocols.ME.MeGroup group,
            OperatingMode opMode, FanSpeed fanSpeed, KnxTempSensor tempSensor,
            VanePosition vanePos, int configID = -1)
        {
            // Creates one group's entries on both sides. First come all internal entries through
            // CreateKNXMEObject with group.idx and the controller index, then all external entries
            // through mExternal.CreateMEObject. A configID of -1 starts each side at its own list
            // count; any other value starts both at configID, which is how CreateGroupSignals
            // places the block. Each creation consumes the next ID, so a skipped section leaves no
            // gap.
            int sigID;

            if (configID == -1)
                sigID = mInternal._knxObjects.Count;
            else
                sigID = configID;

            /************************************************************************************************
            *   Add the standard signals to the JalvirixBox MAPS project
            *************************************************************************************************/
            CreateKNXMEObject(group.idx, g50Index, 0, sigID++, false, true, 0, false, false, -1, false);
            // The two leading entries are created for every group type, before any type-specific
            // section.
            CreateKNXMEObject(group.idx, g50Index, 1, sigID++, true, true, 0, false, false, -1, false);

            // For AC and FU, the mode entries come in this order: one pair for the base DPT, a
            // pair per enabled DPT variant, the bit entries, then the setback entries. Only one
            // base DPT branch can fire. A value other than DPT_20105, DPT_5X and DPT_5X_LEG_ME
            // creates no base pair.
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_20105)
                {
                    CreateKNXMEObject(group.idx, g50Index, 2, sigID++, false, true, 0, false, false, 0, false);
                    CreateKNXMEObject(group.idx, g50Index, 3, sigID++, true, true, 0, false, false, -1, false);
                }
                else if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_5X)
                {
                    CreateKNXMEObject(group.idx, g50Index, 4, sigID++, false, true, 0, false, false, SIG_KNX_ME_S_SBACK_COOLMODE_IC, false);
                    CreateKNXMEObject(group.idx, g50Index, 5, sigID++, true, true, 0, false, false, -1, false);
                }
                else if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_5X_LEG_ME)
                {
                    CreateKNXMEObject(group.idx, g50Index, 6, sigID++, false, true, 0, false, false, SIG_KNX_ME_S_AUTOMODE_LS, false);
                    CreateKNXMEObject(group.idx, g50Index, 7, sigID++, true, true, 0, false, false, -1, false);
                }
                if (opMode.Dpt1100Enabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, 8, sigID++, false, true, 0, false, false, 5, false);
                    CreateKNXMEObject(group.idx, g50Index, 9, sigID++, true, true, 0, false, false, -1, false);
                }
                if (opMode.Dpt5001Enabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, 10, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, 11, sigID++, false, true, 0, false, false, -1, false);
                }
                // Both bit options create twelve entries: six command and status pairs plus two
                // auto status entries. Bit control alone creates five and bit status alone seven.
                if (opMode.BitControlEnabled && opMode.BitStatusEnabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, 12, sigID++, false, true, 0, false, false, 6, false);
                    CreateKNXMEObject(group.idx, g50Index, 13, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, 14, sigID++, false, true, 0, false, false, 7, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_HEATMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_COOLMODE_IC, sigID++, false, true, 0, false, false, 8, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_COOLMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANMODE_IC, sigID++, false, true, 0, false, false, 9, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_DRYMODE_IC, sigID++, false, true, 0, false, false, 10, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_DRYMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_AUTOHEATMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_AUTOCOOLMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                }
                else if (opMode.BitControlEnabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, 12, sigID++, false, true, 0, false, false, 6, false);
                    CreateKNXMEObject(group.idx, g50Index, 14, sigID++, false, true, 0, false, false, 7, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_COOLMODE_IC, sigID++, false, true, 0, false, false, 8, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANMODE_IC, sigID++, false, true, 0, false, false, 9, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_DRYMODE_IC, sigID++, false, true, 0, false, false, 10, false);
                }
                else if (opMode.BitStatusEnabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, 13, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_HEATMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_COOLMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_DRYMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_AUTOHEATMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_AUTOCOOLMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                }
                // Setback entries need both the flag and an AE_200 or EB_50GU controller; when
                // both hold, four are created.
                if (opMode.EnableSetback)
                {
                    if (controllerModel == ControllerModel.AE_200 || controllerModel == ControllerModel.EB_50GU)
                    {
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SBACKMODE_IC, sigID++, false, true, 0, false, false, 13, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SBACKMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SBACK_HEATMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SBACK_COOLMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                    }
                }
            }
            // LC groups always get a mode command and status pair. Bit options add 6 with both, or
            // 3 with either one alone.
            if (group.type == MEGroupType.LC)
            {
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_MODE_LS, sigID++, false, true, 0, false, false, -1, false);
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_MODE_LS, sigID++, true, true, 0, false, false, -1, false);
                if (opMode.BitControlEnabled && opMode.BitStatusEnabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_AUTOMODE_LS, sigID++, false, true, 0, false, false, 6, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_AUTOMODE_LS, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_RECOVMODE_LS, sigID++, false, true, 0, false, false, 7, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_RECOVMODE_LS, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_BYPASSMODE_LS, sigID++, false, true, 0, false, false, 10, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_BYPASSMODE_LS, sigID++, true, true, 0, false, false, -1, false);
                }
                else if (opMode.BitControlEnabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_AUTOMODE_LS, sigID++, false, true, 0, false, false, 6, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_RECOVMODE_LS, sigID++, false, true, 0, false, false, 7, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_BYPASSMODE_LS, sigID++, false, true, 0, false, false, 10, false);
                }
                else if (opMode.BitStatusEnabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_AUTOMODE_LS, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_RECOVMODE_LS, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_BYPASSMODE_LS, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            // BU, WH and CEH groups get a mode pair plus 10 bit entries with both options, or 5
            // with one.
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_MODE_ATW, sigID++, false, true, 0, false, false, -1, false);
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_MODE_ATW, sigID++, true, true, 0, false, false, -1, false);
                if (opMode.BitControlEnabled && opMode.BitStatusEnabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_HWATERMODE_ATW, sigID++, false, true, 0, false, false, 6, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_HWATERMODE_ATW, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_HEATMODE_ATW, sigID++, false, true, 0, false, false, 7, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_HEATMODE_ATW, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_COOLMODE_ATW, sigID++, false, true, 0, false, false, 8, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_COOLMODE_ATW, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_ECOMODE_ATW, sigID++, false, true, 0, false, false, 10, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_ECOMODE_ATW, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FREEZEMODE_ATW, sigID++, false, true, 0, false, false, 9, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FREEZEMODE_ATW, sigID++, true, true, 0, false, false, -1, false);
                }
                else if (opMode.BitControlEnabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_HWATERMODE_ATW, sigID++, false, true, 0, false, false, 6, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_HEATMODE_ATW, sigID++, false, true, 0, false, false, 7, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_COOLMODE_ATW, sigID++, false, true, 0, false, false, 8, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_ECOMODE_ATW, sigID++, false, true, 0, false, false, 10, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FREEZEMODE_ATW, sigID++, false, true, 0, false, false, 9, false);
                }
                else if (opMode.BitStatusEnabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_HWATERMODE_ATW, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_HEATMODE_ATW, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_COOLMODE_ATW, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_ECOMODE_ATW, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FREEZEMODE_ATW, sigID++, true, true, 0, false, false, -1, false);
                }
            }

            // Fan entries are for AC, LC and FU. The DPT pair is chosen by the step count in
            // group.fanSpeed, and only 2, 3 and 4 steps have a pair.
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.LC) || (group.type == MEGroupType.FU))
            {
                if (fanSpeed.DptValue == DptFanSpeed.DPT_VALUE1)
                {
                    if (group.fanSpeed == 4)
                    {
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANSPEED_ENUM4, sigID++, false, true, 0, false, false, 1, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANSPEED_ENUM4, sigID++, true, true, 0, false, false, -1, false);
                    }
                    else if (group.fanSpeed == 3)
                    {
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANSPEED_ENUM3, sigID++, false, true, 0, false, false, 1, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANSPEED_ENUM3, sigID++, true, true, 0, false, false, -1, false);
                    }
                    else if (group.fanSpeed == 2)
                    {
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANSPEED_ENUM2, sigID++, false, true, 0, false, false, 1, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANSPEED_ENUM2, sigID++, true, true, 0, false, false, -1, false);
                    }
                }
                else if (fanSpeed.DptValue == DptFanSpeed.DPT_5001)
                {
                    if (group.fanSpeed == 4)
                    {
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANSPEED_SCALE4, sigID++, false, true, 0, false, false,
                                          SIG_KNX_ME_C_COOLMODE_IC, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANSPEED_SCALE4, sigID++, true, true, 0, false, false, -1, false);
                    }
                    else if (group.fanSpeed == 3)
                    {
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANSPEED_SCALE3, sigID++, false, 
                            true, 0, false, false, SIG_KNX_ME_C_FANMODE_IC, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANSPEED_SCALE3, sigID++, true, true, 0, false, false, -1, false);
                    }
                    else if (group.fanSpeed == 2)
                    {
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANSPEED_SCALE2, sigID++, false, true, 0, false, false, 
                                          SIG_KNX_ME_C_DRYMODE_IC, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANSPEED_SCALE2, sigID++, true, true, 0, false, false, -1, false);
                    }
                }
                // Bit entries grow with the step count: two pairs for more than one step, one more
                // pair above two, and another above three. A four-step fan with both options gets
                // 8 entries, and with one option 4.
                if (fanSpeed.BitControlEnabled && fanSpeed.BitStatusEnabled)
                {
                    if (group.fanSpeed > 1)
                    {
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANSPEED_1, sigID++, false, true, 0, false, false, 7, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANSPEED_1, sigID++, true, true, 0, false, false, -1, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANSPEED_2, sigID++, false, true, 0, false, false, 10, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANSPEED_2, sigID++, true, true, 0, false, false, -1, false);
                    }
                    if (group.fanSpeed > 2)
                    {
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANSPEED_3, sigID++, false, true, 0, false, false, 9, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANSPEED_3, sigID++, true, true, 0, false, false, -1, false);
                    }
                    if (group.fanSpeed > 3)
                    {
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANSPEED_4, sigID++, false, true, 0, false, false, 8, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANSPEED_4, sigID++, true, true, 0, false, false, -1, false);
                    }
                }
                else if (fanSpeed.BitControlEnabled)
                {
                    if (group.fanSpeed > 1)
                    {
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANSPEED_1, sigID++, false, true, 0, false, false, 7, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANSPEED_2, sigID++, false, true, 0, false, false, 10, false);
                    }
                    if (group.fanSpeed > 2)
                    {
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANSPEED_3, sigID++, false, true, 0, false, false, 9, false);
                    }
                    if (group.fanSpeed > 3)
                    {
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANSPEED_4, sigID++, false, true, 0, false, false, 8, false);
                    }
                }
                else if (fanSpeed.BitStatusEnabled)
                {
                    if (group.fanSpeed > 1)
                    {
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANSPEED_1, sigID++, true, true, 0, false, false, -1, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANSPEED_2, sigID++, true, true, 0, false, false, -1, false);
                    }
                    if (group.fanSpeed > 2)
                    {
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANSPEED_3, sigID++, true, true, 0, false, false, -1, false);
                    }
                    if (group.fanSpeed > 3)
                    {
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANSPEED_4, sigID++, true, true, 0, false, false, -1, false);
                    }
                }
                // The auto pair needs auto enabled and any non-zero step count, so a single-step
                // fan can still get it.
                if (fanSpeed.AutoEnabled && group.fanSpeed != 0)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANSPEED_AUTO, sigID++, false, true, 0, false, false, 3, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANSPEED_AUTO, sigID++, true, true, 0, false, false, -1, false);
                }
            }

            // Vane entries exist only for AC groups. The auto flag is checked twice, creating the
            // auto pair before the bit entries and the swing pair after them.
            if ((group.type == MEGroupType.AC))
            {
                if (vanePos.DptValue == DptVanePosition.DPT_VALUE1)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_ENUM, sigID++, false, true, 0, false, false, 2, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_ENUM, sigID++, true, true, 0, false, false, -1, false);
                }
                else if (vanePos.DptValue == DptVanePosition.DPT_5001)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_SCALE, sigID++, false, true, 0, false, false, SIG_KNX_ME_S_AUTOHEATMODE_IC, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_SCALE, sigID++, true, true, 0, false, false, -1, false);
                }
                if (vanePos.AutoEnabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_AUTO, sigID++, false, true, 0, false, false, 3, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_AUTO, sigID++, true, true, 0, false, false, -1, false);
                }
                // Both bit options create five command and status pairs. Either option alone
                // creates only its five command or five status entries.
                if (vanePos.BitControlEnabled && vanePos.BitStatusEnabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_HORIZ, sigID++, false, true, 0, false, false, 7, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_HORIZ, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_POS2, sigID++, false, true, 0, false, false, 10, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_POS2, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_POS3, sigID++, false, true, 0, false, false, 9, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_POS3, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_POS4, sigID++, false, true, 0, false, false, 8, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_POS4, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_VERT, sigID++, false, true, 0, false, false, SIG_KNX_ME_C_SBACKMODE_IC, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_VERT, sigID++, true, true, 0, false, false, -1, false);
                }
                else if (vanePos.BitControlEnabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_HORIZ, sigID++, false, true, 0, false, false, 7, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_POS2, sigID++, false, true, 0, false, false, 10, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_POS3, sigID++, false, true, 0, false, false, 9, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_POS4, sigID++, false, true, 0, false, false, 8, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_VERT, sigID++, false, true, 0, false, false, SIG_KNX_ME_C_SBACKMODE_IC, false);
                }
                else if (vanePos.BitStatusEnabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_HORIZ, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_POS2, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_POS3, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_POS4, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_VERT, sigID++, true, true, 0, false, false, -1, false);
                }
                if (vanePos.AutoEnabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_SWING, sigID++, false, true, 0, false, false, 4, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_SWING, sigID++, true, true, 0, false, false, -1, false);
                }
            }

            // Setpoint pairs use different signal numbers for AC and FU than for BU, WH and CEH;
            // LC groups get none.
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SETPOINT_IC, sigID++, false, true, 0, false, false, -1, false);
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SETPOINT_IC, sigID++, true, true, 0, false, false, -1, false);
            }
            else if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SETPOINT, sigID++, false, true, 0, false, false, -1, false);
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SETPOINT, sigID++, true, true, 0, false, false, -1, false);
            }

            // Ambient temperature status goes to every type except LC. The command entry that
            // follows is created only for AC and FU with the sensor enabled.
            if (group.type != MEGroupType.LC)
            {
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_AMBTEMP, sigID++, true, true, 0, false, false, -1, false);
            }
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                if (tempSensor.Enabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_AMBTEMP, sigID++, false, true, 0, false, false, -1, false);
                }
            }
            // The operation status pair is created on the internal side for AC groups only.
            if (group.type == MEGroupType.AC)
            {
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_OPSTATUS_LS, sigID++, false, true, 0, false, false, -1, false);
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_OPSTATUS_LS, sigID++, true, true, 0, false, false, -1, false);
            }

            // The on/off and mode pairs here, and the five entries after the filter section, are
            // created for every group type. The setpoint-disable and filter-disable pairs in
            // between are restricted by type.
            CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_ONOFF_DIS, sigID++, false, true, 0, false, false, -1, false);
            CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_ONOFF_DIS, sigID++, true, true, 0, false, false, -1, false);

            CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_OPMODE_DIS, sigID++, false, true, 0, false, false, -1, false);
            CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_OPMODE_DIS, sigID++, true, true, 0, false, false, -1, false);

            if (group.type != MEGroupType.LC)
            {
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_DIS, sigID++, false, true, 0, false, false, -1, false);
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_DIS, sigID++, true, true, 0, false, false, -1, false);
            }

            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FILTER_DIS, sigID++, false, true, 0, false, false, -1, false);
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FILTER_DIS, sigID++, true, true, 0, false, false, -1, false);
            }

            CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_OPTIME, sigID++, true, true, 0, false, false, -1, false);

            CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_GROUPERR, sigID++, true, true, 0, false, false, -1, false);
            CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_GROUPERRCODE, sigID++, true, true, 0, false, false, -1, false);
            CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_GROUPERRRST, sigID++, false, true, 0, false, false, -1, false);
            CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_MODEL, sigID++, true, true, 0, false, false, -1, false);

            // The setback pair uses the same flag and model test as the setback mode entries
            // above.
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                if (opMode.EnableSetback)
                {
                    if (controllerModel == ControllerModel.AE_200 || controllerModel == ControllerModel.EB_50GU)
                    {
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SBACK, sigID++, false, true, 0, false, false, -1, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SBACK, sigID++, true, true, 0, false, false, -1, false);
                    }
                }
            }

            // The dual setpoint pairs alternate between AC/FU blocks and BU/WH/CEH blocks. A group
            // matches only one side of each alternation, so it receives at most five pairs. For AC
            // and FU, the last two pairs also need EnableSetback, which the BU, WH and CEH blocks
            // do not check.
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.N2))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_DUAL_UPPER, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_DUAL_UPPER, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.N2))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_HEAT_ATW, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_HEAT_ATW, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.N2))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_DUAL_LOWER, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_DUAL_LOWER, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.N2))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_ECO, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_ECO, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.N2))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_AUTO, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_AUTO, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.N2))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_HWATER, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_HWATER, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                if ((group.dualSetPoint && (compatibility == CompatibilityMode.N2)) && (opMode.EnableSetback))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_SBACKU, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_SBACKU, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.N2))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_FREEZE, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_FREEZE, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.N2) && (opMode.EnableSetback))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_SBACKL, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_SBACKL, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.N2))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_COOLATW, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_COOLATW, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            // An outdoor temperature status entry is created only for CEH groups on an AE_200
            // controller.
            if ((group.type == MEGroupType.CEH) && (controllerModel == ControllerModel.AE_200))
            {
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_OUTDOOR_TEMP, sigID++, true, true, 0, false, false, -1, false);
            }

            // AC, LC and FU close the internal pass with a filter status and filter reset pair.
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.LC) || (group.type == MEGroupType.FU))
            {
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FILTER, sigID++, true, true, 0, false, false, -1, false);
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FILTER_RST, sigID++, false, true, 0, false, false, -1, false);
            }

            /************************************************************************************************
            *   Add external signals to the JalvirixBox MAPS project
            *************************************************************************************************/
            if (configID == -1)
                sigID = mExternal._meObjects.Count;
            else
                sigID = configID;

            // As in the controller block, the first two arguments both receive the current sigID
            // before it advances.
            mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 0, 0, -1, false);
            mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 0, 1, -1, false);

            #region G-50-KNXAD100
            // The AC and FU mode section follows the internal one: a base DPT pair, DPT-variant
            // pairs, bit entries and setback entries. Only one base DPT branch can fire. The
            // setback test here checks the model before the flag, the reverse of the internal
            // pass, which gives the same result.
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_20105)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, 2, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, 3, SIG_KNX_ME_S_MODE_LS, false);
                }
                else if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_5X)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, 4, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, 5, SIG_KNX_ME_C_MODE_LS, false);
                }
                else if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_5X_LEG_ME)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, 6, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, 7, SIG_KNX_ME_C_RECOVMODE_LS, false);
                }
                if (opMode.Dpt1100Enabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, 8, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, 9, 11, false);
                }
                if (opMode.Dpt5001Enabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_FREEZEMODE_ATW, 10, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_C_FREEZEMODE_ATW, 11, -1, false);
                }
                // Both bit options create twelve entries, as on the internal side; bit control
                // alone creates five and bit status alone seven.
                if (opMode.BitControlEnabled && opMode.BitStatusEnabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, 12, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, 13, SIG_KNX_ME_S_SBACKMODE_IC, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, 14, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_HEATMODE_IC, 7, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_COOLMODE_IC, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_COOLMODE_IC, 8, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_FANMODE_IC, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_FANMODE_IC, 9, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_DRYMODE_IC, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_DRYMODE_IC, 10, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_AUTOHEATMODE_IC, 11, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_AUTOCOOLMODE_IC, 12, false);
                }
                else if (opMode.BitControlEnabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, 12, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, 14, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_COOLMODE_IC, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_FANMODE_IC, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_DRYMODE_IC, -1, false);
                }
                else if (opMode.BitStatusEnabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, 13, SIG_KNX_ME_S_SBACKMODE_IC, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_HEATMODE_IC, 7, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_COOLMODE_IC, 8, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_FANMODE_IC, 9, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_DRYMODE_IC, 10, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_AUTOHEATMODE_IC, 11, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_AUTOCOOLMODE_IC, 12, false);

                }
                // Four setback entries are created for AE_200 or EB_50GU when setback is enabled.
                if (controllerModel == ControllerModel.AE_200 || controllerModel == ControllerModel.EB_50GU)
                {
                    if (opMode.EnableSetback)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_SBACKMODE_IC, -1, false);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_SBACKMODE_IC, SIG_KNX_ME_S_SBACK_HEATMODE_IC, false);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_SBACK_HEATMODE_IC, 14, true);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_SBACK_COOLMODE_IC, SIG_KNX_ME_S_HEATMODE_IC, true);
                    }
                }
            }
            #endregion
            #region LC-KNXAD100
            else if (group.type == MEGroupType.LC)
            {
                // The LC and BU/WH/CEH sections are else branches of the AC/FU test, so a group
                // enters at most one mode section. Since the types are distinct, this picks the
                // same section as the separate tests of the internal pass; other types get none.
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_MODE_LS, -1, false);
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_MODE_LS, -1, false);
                if (opMode.BitControlEnabled && opMode.BitStatusEnabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_AUTOMODE_LS, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_AUTOMODE_LS, 6, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_RECOVMODE_LS, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_RECOVMODE_LS, 7, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_BYPASSMODE_LS, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_BYPASSMODE_LS, 10, true);
                }
                else if (opMode.BitControlEnabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_AUTOMODE_LS, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_RECOVMODE_LS, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_BYPASSMODE_LS, -1, false);
                }
                else if (opMode.BitStatusEnabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_AUTOMODE_LS, 6, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_RECOVMODE_LS, 7, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_BYPASSMODE_LS, 10, true);
                }
            }
            #endregion
            #region ATW-KNXAD100
            else if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                // BU, WH and CEH get a mode pair plus ten bit entries with both options, or five
                // with one, as on the internal side.
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_MODE_ATW, -1, false);
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_MODE_ATW, -1, false);
                if (opMode.BitControlEnabled && opMode.BitStatusEnabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_HWATERMODE_ATW, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_HWATERMODE_ATW, 6, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_HEATMODE_ATW, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_HEATMODE_ATW, 7, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_COOLMODE_ATW, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_COOLMODE_ATW, 8, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_ECOMODE_ATW, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_ECOMODE_ATW, 10, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_FREEZEMODE_ATW, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_FREEZEMODE_ATW, 9, true);
                }
                else if (opMode.BitControlEnabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_HWATERMODE_ATW, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_HEATMODE_ATW, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_COOLMODE_ATW, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_ECOMODE_ATW, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_FREEZEMODE_ATW, -1, false);
                }
                else if (opMode.BitStatusEnabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_HWATERMODE_ATW, 6, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_HEATMODE_ATW, 7, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_COOLMODE_ATW, 8, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_ECOMODE_ATW, 10, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_FREEZEMODE_ATW, 9, true);
                }

            }
            #endregion
            #region G-50-KNXAD100 -- FAN SPEED
            // Fan-speed entries for AC, LC and FU follow the same step-count rules as the internal
            // pass. They get a DPT pair for 2 to 4 steps, bit entries that grow with the steps,
            // and an auto pair for any non-zero step count.
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.LC) || (group.type == MEGroupType.FU))
            {
                if (fanSpeed.DptValue == DptFanSpeed.DPT_VALUE1)
                {
                    if (group.fanSpeed == 4)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_ENUM4, -1, false);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_ENUM4, 1, true);
                    }
                    else if (group.fanSpeed == 3)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_ENUM3, -1, false);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_ENUM3, 1, true);
                    }
                    else if (group.fanSpeed == 2)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_ENUM2, -1, false);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_ENUM2, 1, true);
                    }
                }
                else if (fanSpeed.DptValue == DptFanSpeed.DPT_5001)
                {
                    if (group.fanSpeed == 4)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_SCALE4, -1, false);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_SCALE4, SIG_KNX_ME_S_COOLMODE_IC, false);
                    }
                    else if (group.fanSpeed == 3)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_SCALE3, -1, false);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_SCALE3, SIG_KNX_ME_S_FANMODE_IC, false);
                    }
                    else if (group.fanSpeed == 2)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_SCALE2, -1, false);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_SCALE2, SIG_KNX_ME_S_DRYMODE_IC, false);
                    }
                }
                if (fanSpeed.BitControlEnabled && fanSpeed.BitStatusEnabled)
                {
                    if (group.fanSpeed > 1)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_1, -1, false);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_1, 7, true);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_2, -1, false);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_2, 10, true);
                    }
                    if (group.fanSpeed > 2)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_3, -1, false);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_3, 9, true);
                    }
                    if (group.fanSpeed > 3)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_4, -1, false);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_4, 8, true);
                    }
                }
                else if (fanSpeed.BitControlEnabled)
                {
                    // The same step checks as the internal pass, so both lists get the same count.
                    if (group.fanSpeed > 1)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_1, -1, false);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_2, -1, false);
                    }
                    if (group.fanSpeed > 2)
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_3, -1, false);
                    if (group.fanSpeed > 3)
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_4, -1, false);
                }
                else if (fanSpeed.BitStatusEnabled)
                {
                    if (group.fanSpeed > 1)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_1, 7, true);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_2, 10, true);
                    }
                    if (group.fanSpeed > 2)
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_3, 9, true);
                    if (group.fanSpeed > 3)
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_4, 8, true);
                }
                if (fanSpeed.AutoEnabled && group.fanSpeed != 0)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_AUTO, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_AUTO, 3, true);
                }
            }
            #endregion
            #region G-50-KNXAD100 -- VANE POSITION
            // Vane entries are created for AC only. The auto flag again produces an auto pair
            // before the bit entries and a swing pair after them.
            if ((group.type == MEGroupType.AC))
            {
                if (vanePos.DptValue == DptVanePosition.DPT_VALUE1)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_ENUM, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_ENUM, 2, true);
                }
                else if (vanePos.DptValue == DptVanePosition.DPT_5001)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_SCALE, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_SCALE, SIG_KNX_ME_S_AUTOCOOLMODE_IC, false);
                }
                if (vanePos.AutoEnabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_AUTO, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_AUTO, 3, true);
                }
                if (vanePos.BitControlEnabled && vanePos.BitStatusEnabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_HORIZ, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_HORIZ, 7, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_POS2, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_POS2, 10, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_POS3, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_POS3, 9, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_POS4, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_POS4, 8, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_VERT, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_VERT, SIG_KNX_ME_C_SBACKMODE_IC, true);
                }
                else if (vanePos.BitControlEnabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_HORIZ, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_POS2, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_POS3, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_POS4, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_VERT, -1, false);
                }
                else if (vanePos.BitStatusEnabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_HORIZ, 7, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_POS2, 10, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_POS3, 9, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_POS4, 8, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_VERT, SIG_KNX_ME_C_SBACKMODE_IC, true);
                }
                if (vanePos.AutoEnabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_SWING, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_SWING, 4, true);
                }
            }
            #endregion
            #region G-50/FU-KNXAD100 -- SETPOINT
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                // setpt is the eighth argument of the setpoint command entry. It changes from 4 to
                // SIG_KNX_ME_C_HEATMODE_ATW when the temperature sensor is enabled, while the
                // status entry keeps 4.
                int setpt = 4;

                if (tempSensor.Enabled)
                    setpt = SIG_KNX_ME_C_HEATMODE_ATW;

                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, setpt, SIG_KNX_ME_C_SETPOINT_IC, -1, false);
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 4, SIG_KNX_ME_S_SETPOINT_IC, -1, false);
            }
            else if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                // Same sensor-dependent choice of the command entry's eighth argument, for BU, WH
                // and CEH groups.
                int setpt = 4;

                if (tempSensor.Enabled)
                    setpt = SIG_KNX_ME_C_HEATMODE_ATW;

                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, setpt, SIG_KNX_ME_C_SETPOINT, -1, false);
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 4, SIG_KNX_ME_S_SETPOINT, -1, false);
            }
            #endregion
            #region G-50-KNXAD100 -- AMBIENT TEMP
            // Ambient temperature status is created for every type except LC; AC and FU may also
            // get a sensor command entry just below.
            if (group.type != MEGroupType.LC)
            {
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 5, SIG_KNX_ME_S_AMBTEMP, -1, false);
            }
            #endregion
            #region G-50/FU-KNXAD100 -- AMBIENT TEMP
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                if (tempSensor.Enabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_HWATERMODE_ATW, SIG_KNX_ME_C_AMBTEMP, -1, false);
                }
            }
            #endregion
            #region G-50-KNXAD100 -- OP STATUS
            // The operation status pair is created on the external side for AC groups only.
            if (group.type == MEGroupType.AC)
            {
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 6, SIG_KNX_ME_C_OPSTATUS_LS, -1, false);
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 6, SIG_KNX_ME_S_OPSTATUS_LS, -1, false);
            }
            #endregion
            #region G-50/LC/FU/ATW-KNXAD100
            // These four entries and the five after the filter section are created for every
            // group. The setpoint-disable pair between them is skipped for LC.
            mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 13, SIG_KNX_ME_C_ONOFF_DIS, -1, false);
            mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 13, SIG_KNX_ME_S_ONOFF_DIS, -1, false);
            mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 14, SIG_KNX_ME_C_OPMODE_DIS, -1, false);
            mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 14, SIG_KNX_ME_S_OPMODE_DIS, -1, false);
            if (group.type != MEGroupType.LC)
            {
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_HEATMODE_IC, SIG_KNX_ME_C_SPOINT_DIS, -1, false);
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_S_HEATMODE_IC, SIG_KNX_ME_S_SPOINT_DIS, -1, false);
            }
            #endregion
            #region ATW/G-50-KNXAD100 -- FILTER
            // The filter-disable pair is created for AC and FU only.
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_C_COOLMODE_IC, SIG_KNX_ME_C_FILTER_DIS, -1, false);
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_C_COOLMODE_IC, SIG_KNX_ME_S_FILTER_DIS, -1, false);
            }
            #endregion
            #region G-50/LC/FU/ATW-KNXAD100
            mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 8, SIG_KNX_ME_S_OPTIME, SIG_KNX_ME_C_AUTOMODE_LS, false);
            mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 9, SIG_KNX_ME_S_GROUPERR, -1, false);
            mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 10, SIG_KNX_ME_S_GROUPERRCODE, -1, false);
            mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 11, SIG_KNX_ME_C_GROUPERRRST, -1, false);
            mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 12, SIG_KNX_ME_S_MODEL, -1, false);
            #endregion
            #region SETBACK-KNXAD100
            // The setback pair is created when setback is on and the controller is AE_200 or
            // EB_50GU.
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                if (opMode.EnableSetback)
                {
                    if (controllerModel == ControllerModel.AE_200 || controllerModel == ControllerModel.EB_50GU)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_C_DRYMODE_IC, SIG_KNX_ME_C_SBACK, -1, false);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_C_DRYMODE_IC, SIG_KNX_ME_S_SBACK, -1, false);
                    }
                }
            }
            #endregion
            #region G-50-KNXAD100
            // Dual setpoint pairs need the dualSetPoint flag and N2 compatibility. They alternate
            // between AC/FU and BU/WH/CEH sections in the same order as the internal pass.
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.N2))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_SBACK_COOLMODE_IC, SIG_KNX_ME_C_SPOINT_DUAL_UPPER, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_S_SBACK_COOLMODE_IC, SIG_KNX_ME_S_SPOINT_DUAL_UPPER, -1, false);
                }
            }
            #endregion
            #region ATW-KNXAD100
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.N2))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_SBACK_COOLMODE_IC, SIG_KNX_ME_C_SPOINT_HEAT_ATW, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_S_SBACK_COOLMODE_IC, SIG_KNX_ME_S_SPOINT_HEAT_ATW, -1, false);
                }
            }
            #endregion
            #region G-50-KNXAD100
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.N2))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_C_MODE_LS, SIG_KNX_ME_C_SPOINT_DUAL_LOWER, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_C_MODE_LS, SIG_KNX_ME_S_SPOINT_DUAL_LOWER, -1, false);
                }
            }
            #endregion
            #region ATW-KNXAD100
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.N2))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_C_MODE_LS, SIG_KNX_ME_C_SPOINT_ECO, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_C_MODE_LS, SIG_KNX_ME_S_SPOINT_ECO, -1, false);
                }
            }
            #endregion
            #region G-50-KNXAD100
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.N2))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_MODE_LS, SIG_KNX_ME_C_SPOINT_AUTO, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_S_MODE_LS, SIG_KNX_ME_S_SPOINT_AUTO, -1, false);
                }
            }
            #endregion
            #region ATW-KNXAD100
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.N2))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_MODE_LS, SIG_KNX_ME_C_SPOINT_HWATER, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_S_MODE_LS, SIG_KNX_ME_S_SPOINT_HWATER, -1, false);
                }
            }
            #endregion
            #region G-50-KNXAD100
            // The two AC/FU setback setpoint pairs also require EnableSetback; the BU, WH and CEH
            // pairs at the same positions do not.
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                if ((group.dualSetPoint && (compatibility == CompatibilityMode.N2)) && (opMode.EnableSetback))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_C_AUTOMODE_LS, SIG_KNX_ME_C_SPOINT_SBACKU, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_C_AUTOMODE_LS, SIG_KNX_ME_S_SPOINT_SBACKU, -1, false);
                }
            }
            #endregion
            #region ATW-KNXAD100
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.N2))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_C_AUTOMODE_LS, SIG_KNX_ME_C_SPOINT_FREEZE, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_C_AUTOMODE_LS, SIG_KNX_ME_S_SPOINT_FREEZE, -1, false);
                }
            }
            #endregion
            #region G-50-KNXAD100
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.FU))
            {
                if ((group.dualSetPoint && (compatibility == CompatibilityMode.N2)) && (opMode.EnableSetback))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_AUTOMODE_LS, SIG_KNX_ME_C_SPOINT_SBACKL, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_S_AUTOMODE_LS, SIG_KNX_ME_S_SPOINT_SBACKL, -1, false);
                }
            }
            #endregion
            #region ATW-KNXAD100
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.N2))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_AUTOMODE_LS, SIG_KNX_ME_C_SPOINT_COOLATW, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_S_AUTOMODE_LS, SIG_KNX_ME_S_SPOINT_COOLATW, -1, false);
                }
            }
            #endregion
            #region ATW-KNXAD100
            // The outdoor temperature status entry is created for CEH on AE_200 only; the single
            // statement below is the body of the if, without braces.
            if ((group.type == MEGroupType.CEH) && (controllerModel == ControllerModel.AE_200))
                 mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_S_BYPASSMODE_LS, SIG_KNX_ME_S_OUTDOOR_TEMP, -1, false);
            #endregion
            #region G-50/FU/LC-KNXAD100
            // AC, LC and FU end the external block with the filter status and filter reset pair,
            // after which sigID is not used again.
            if ((group.type == MEGroupType.AC) || (group.type == MEGroupType.LC) || (group.type == MEGroupType.FU))
            {
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_C_MODE_ATW, SIG_KNX_ME_S_FILTER, -1, false);
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_MODE_ATW, SIG_KNX_ME_S_FILTER_RST, -1, false);
            }
            #endregion
        }
    }
}
