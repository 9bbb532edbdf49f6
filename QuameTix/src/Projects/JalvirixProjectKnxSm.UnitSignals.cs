/*
 * Creates and removes the paired KNX and SM signal objects that belong to one SM unit. Which
 * signals a unit gets follows from its type and tempSensor flag, plus the project-wide
 * operating-mode, fan-speed and KNX temperature-sensor settings kept in mInternal. Each signal
 * becomes a KNX object through CreateKNXSMObject and an SM object through
 * mExternal.CreateSMObject, both with the same id. CreateUnitSignals inserts a unit's block inside
 * the existing numbering: it gets the insertion id and the signal count, shifts both models' ids,
 * creates the objects, then sorts both lists by id. DeleteUnitSignals deletes the unit's SM-listed
 * ids from the highest down.
 */
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.SM;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectKnxSm : JalvirixProject
    {
        /// <summary>
        /// Removes every SM object whose unitID equals the unit's idx, with one DeleteObject call
        /// per id. Nothing is renumbered or re-sorted here, unlike the creation path; any such
        /// effect comes from inside DeleteObject.
        /// </summary>
        private void DeleteUnitSignals(QuameTix.Protocols.SM.SMUnit unit)
        {
            // Where(...).ToList() copies the matches into a separate list before any deletion
            // starts, so DeleteObject can change mExternal._smObjects without disturbing the loop
            // that follows. A unit with no SM objects gives an empty list, and the method then
            // does nothing. Only the SM list is searched; the unit's KNX objects are not looked up
            // here.
            List<QuameTix.Protocols.SM.SMObject> currentExtSignals = mExternal._smObjects.Where(x => x.unitID == unit.idx).ToList();
            // Ids are visited from highest to lowest, for example 42, 41, 40 for a unit holding
            // ids 40 to 42. If deleting an id shifts the ids above it down by one, none of the ids
            // still waiting in the list is affected, because every one of them is lower than the
            // id just removed. The extra ToList fixes that order once, before the loop begins.
            foreach (QuameTix.Protocols.SM.SMObject s in currentExtSignals.OrderByDescending(x => x.configID).ToList())
            {
                // Deletion goes by configID alone. Whatever else that id is tied to in either
                // model is left to DeleteObject.
                DeleteObject(s.configID);
            }
        }
        /// <summary>
        /// Adds a unit's signals in the middle of the existing numbering instead of at the end. The
        /// steps run in a fixed order: compute the insertion id and the count, shift the existing
        /// ids of both models, create the new objects, then re-sort. The new objects take ids
        /// starting at idxToInsert, so IncrementIdxConfig has to run on both models before any
        /// object is created.
        /// </summary>
        public void CreateUnitSignals(QuameTix.Protocols.SM.SMUnit unit)
        {
            // The first id of the new block is derived from the unit's idx by CalculteIdToInsert.
            // That same value is later handed to CreateSignalsWithParams as configID, so it is
            // never -1 on this path.
            int idxToInsert = CalculteIdToInsert(unit.idx);
            // The count comes from GetSignalsToAdd, called with the same unit and the same three
            // mInternal settings that are later passed to CreateSignalsWithParams. That method
            // numbers one object per signal from idxToInsert on, so any change to which signals it
            // creates has to be matched in GetSignalsToAdd. Otherwise the size of the shift and
            // the size of the new block no longer agree.
            int numAddedSignals = GetSignalsToAdd(unit, this.mInternal.operatingModeConfig, this.mInternal.fanSpeedConfig, this.mInternal.tempSensorConfig);

            // The first argument is one below idxToInsert. For example, with idxToInsert 40 and 29
            // new signals the call is IncrementIdxConfig(39, 29), and the new objects then take
            // ids 40 to 68 in each model.
            this.mInternal.IncrementIdxConfig(idxToInsert - 1, numAddedSignals);
            // The SM model gets the same two arguments as the KNX model. This keeps the numbering
            // of the two models in step, so a KNX object and its SM counterpart go on sharing an
            // id after the shift.
            this.mExternal.IncrementIdxConfig(idxToInsert - 1, numAddedSignals);

            // Passing idxToInsert makes both halves of CreateSignalsWithParams start numbering at
            // the same id, instead of at each list's length. The three settings are project-wide
            // values from mInternal, so every unit created here uses the same operating-mode,
            // fan-speed and temperature-sensor choices. Only unit.type and unit.tempSensor vary
            // from unit to unit.
            CreateSignalsWithParams(unit, this.mInternal.operatingModeConfig, this.mInternal.fanSpeedConfig, this.mInternal.tempSensorConfig, idxToInsert);            
            // Sorting by ConfigID moves the new objects into their id position, whatever position
            // they were added at, and leaves the list in ascending id order. LINQ OrderBy is a
            // stable sort, so objects with equal ids keep their relative order. The result
            // replaces the field with a new list.
            this.mInternal._knxObjects = this.mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
            // The same re-sort for the SM list, keyed on configID, so both lists share the same id
            // order after the insertion.
            this.mExternal._smObjects = this.mExternal._smObjects.OrderBy(x => x.configID).ToList();
        }
    
        /// <summary>
        /// Creates one unit's signals twice: first the KNX-side objects through CreateKNXSMObject,
        /// then the matching SM-side objects through mExternal.CreateSMObject. The two halves test
        /// the same conditions in the same order and create one object per signal. As a result, the
        /// n-th KNX object and the n-th SM object get the same id and name the same SIG_ constant.
        /// Any signal added, removed or reordered in one half must be changed the same way in the
        /// other half, and in GetSignalsToAdd.
        /// </summary>
        private void CreateSignalsWithParams(SMUnit unit, OperatingMode opMode, FanSpeed fanSpeed, KnxTempSensor knxTempSensor, int configID = -1)
        {
            int idx;
            // A configID of -1, the default, means append after the existing objects. Any other
            // value is used as the first id of the block, as CreateUnitSignals does after shifting
            // the existing ids.
            if (configID == -1)
            {
                // When appending, the first id equals the current number of KNX objects. For
                // example, a list of 100 objects numbered 0 to 99 gives a first id of 100. The
                // result lines up with the end of the list only when the ids run from 0 without
                // gaps.
                idx = mInternal._knxObjects.Count;
            }
            else
            {
                // With an explicit configID, the KNX objects are numbered configID, configID+1 and
                // so on, one per created signal.
                idx = configID;
            }

            //KNX
            if (unit.type != SmUnitType.ERV)
            {
                // The ON/OFF pair is the first group for every unit type except ERV, which skips
                // this whole block of mode signals. Throughout the KNX half, the fifth argument is
                // false for a command (C_) signal and true for a status (S_) signal. idx++ hands
                // each call the current id and then moves on by one.
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_ONOFF, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_ONOFF, idx++, true, true, 0, false, false);
                // HT units get no operating-mode pair, no cool/heat pair and nothing from the
                // bit-mode groups below. They still get ON/OFF and, with Dpt5001Enabled, the
                // heat-on command.
                if (unit.type != SmUnitType.HT)
                {
                    // Exactly one operating-mode pair is created, chosen by OpmodeDpt from three
                    // possibilities. If OpmodeDpt holds any other value, no operating-mode pair is
                    // created and numbering simply continues with the next group.
                    if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_20105)
                    {
                        // Some command calls pass an extra trailing number: 0 here, 16 for the
                        // legacy pair, 2 for cool/heat, and 3 to 10 in later groups. Status calls
                        // in this half never pass one. In most cases, the matching SM status call
                        // in the second half carries the same number.
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_OPMODE_HVAC, idx++, false, true, 0, false, false, 0);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_OPMODE_HVAC, idx++, true, true, 0, false, false);
                    }
                    else if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_5X)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_OPMODE_1BYTE, idx++, false, true, 0, false, false);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_OPMODE_1BYTE, idx++, true, true, 0, false, false);
                    }
                    else if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_5X_LEG_ME)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_OPMODE_LEGACY, idx++, false, true, 0, false, false, 16);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_OPMODE_LEGACY, idx++, true, true, 0, false, false);
                    }
                    // The cool/heat pair does not depend on OpmodeDpt. It is added after whichever
                    // operating-mode pair was chosen, and only for non-HT units.
                    if (opMode.Dpt1100Enabled)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_COOLHEAT, idx++, false, true, 0, false, false, 2);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_COOLHEAT, idx++, true, true, 0, false, false);
                    }
                }
                // Dpt5001Enabled adds command-only signals with no status partner: heat-on for
                // every non-ERV unit, and cool-on for all of those except HT. This test sits
                // outside the HT check above, so an HT unit still gets heat-on.
                if (opMode.Dpt5001Enabled)
                {
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODEON_HEAT, idx++, false, true, 0, false, false);
                    if (unit.type != SmUnitType.HT)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODEON_COOL, idx++, false, true, 0, false, false);
                    }
                }
                // The bit-mode groups form a three-way choice. With both flags set, each mode gets
                // a command followed by its status; with only one flag set, only that side is
                // created; with neither flag, nothing is added. For an IU with both flags this
                // adds 10 objects (the auto, heat, cool, fan and dry pairs); with a single flag it
                // adds 5.
                if (opMode.BitControlEnabled && opMode.BitStatusEnabled)
                {
                    // Auto mode is offered for IU, EHS, AHU and ERV_PLUS. CHILLER, HE and HT do
                    // not get it, and ERV never reaches this block.
                    if (unit.type == SmUnitType.IU || unit.type == SmUnitType.EHS || unit.type == SmUnitType.AHU || unit.type == SmUnitType.ERV_PLUS)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_AUTO, idx++, false, true, 0, false, false, 3);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_AUTO, idx++, true, true, 0, false, false);
                    }
                    if (unit.type != SmUnitType.HT)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_HEAT, idx++, false, true, 0, false, false, 4);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_HEAT, idx++, true, true, 0, false, false);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_COOL, idx++, false, true, 0, false, false, 5);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_COOL, idx++, true, true, 0, false, false);
                    }
                    // Fan and dry modes are created only for IU and AHU.
                    if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_FAN, idx++, false, true, 0, false, false, 6);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_FAN, idx++, true, true, 0, false, false);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_DRY, idx++, false, true, 0, false, false, 7);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_DRY, idx++, true, true, 0, false, false);
                    }
                    // A CHILLER gets the two storage modes in place of fan and dry. It therefore
                    // ends up with the heat, cool and storage pairs, but no auto.
                    if (unit.type == SmUnitType.CHILLER)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_COOLSTORAGE, idx++, false, true, 0, false, false, 8);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_COOLSTORAGE, idx++, true, true, 0, false, false);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_HEATSTORAGE, idx++, false, true, 0, false, false, 9);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_HEATSTORAGE, idx++, true, true, 0, false, false);
                    }
                }
                else if (opMode.BitControlEnabled)
                {
                    // Command-only variant. It uses the same unit-type tests as the both-flags
                    // case with each status call dropped, so the order and trailing numbers of the
                    // commands stay the same as in that case.
                    if (unit.type == SmUnitType.IU || unit.type == SmUnitType.EHS || unit.type == SmUnitType.AHU || unit.type == SmUnitType.ERV_PLUS)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_AUTO, idx++, false, true, 0, false, false, 3);
                    }
                    if (unit.type != SmUnitType.HT)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_HEAT, idx++, false, true, 0, false, false, 4);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_COOL, idx++, false, true, 0, false, false, 5);
                    }
                    if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_FAN, idx++, false, true, 0, false, false, 6);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_DRY, idx++, false, true, 0, false, false, 7);
                    }
                    if (unit.type == SmUnitType.CHILLER)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_COOLSTORAGE, idx++, false, true, 0, false, false, 8);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_HEATSTORAGE, idx++, false, true, 0, false, false, 9);
                    }
                }
                else if (opMode.BitStatusEnabled)
                {
                    // Status-only variant. It uses the same tests again with only the status
                    // calls, which carry no trailing number in this half.
                    if (unit.type == SmUnitType.IU || unit.type == SmUnitType.EHS || unit.type == SmUnitType.AHU || unit.type == SmUnitType.ERV_PLUS)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_AUTO, idx++, true, true, 0, false, false);
                    }
                    if (unit.type != SmUnitType.HT)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_HEAT, idx++, true, true, 0, false, false);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_COOL, idx++, true, true, 0, false, false);
                    }
                    if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_FAN, idx++, true, true, 0, false, false);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_DRY, idx++, true, true, 0, false, false);
                    }
                    if (unit.type == SmUnitType.CHILLER)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_COOLSTORAGE, idx++, true, true, 0, false, false);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_HEATSTORAGE, idx++, true, true, 0, false, false);
                    }
                }
            }
            // The wind-free, air-clean and all fan-speed signals are created only for IU units.
            // Every other type continues straight to the vanes test below.
            if (unit.type == SmUnitType.IU)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_WINDFREE, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_WINDFREE, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_AIRCLEAN, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_AIRCLEAN, idx++, true, true, 0, false, false);
                // DPT_VALUE1 and DPT_5001 are tested in separate if statements rather than with
                // else, so the pair created depends only on which value DptValue holds. Any other
                // value creates neither pair.
                if (fanSpeed.DptValue == DptFanSpeed.DPT_VALUE1)
                {
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FANSPEED_ENUM, idx++, false, true, 0, false, false);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FANSPEED_ENUM, idx++, true, true, 0, false, false);
                }
                if (fanSpeed.DptValue == DptFanSpeed.DPT_5001)
                {
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FANSPEED_SCALE, idx++, false, true, 0, false, false, 10);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FANSPEED_SCALE, idx++, true, true, 0, false, false);
                }
                // The fan-speed bits follow the same three-way scheme as the mode bits:
                // interleaved low, mid and high pairs, commands only, or statuses only. The
                // commands carry the trailing numbers 4, 7 and 6, in that order.
                if (fanSpeed.BitControlEnabled && fanSpeed.BitStatusEnabled)
                {
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FANSPEED_LOW, idx++, false, true, 0, false, false, 4);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FANSPEED_LOW, idx++, true, true, 0, false, false);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FANSPEED_MID, idx++, false, true, 0, false, false, 7);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FANSPEED_MID, idx++, true, true, 0, false, false);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FANSPEED_HIGH, idx++, false, true, 0, false, false, 6);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FANSPEED_HIGH, idx++, true, true, 0, false, false);
                }
                else if (fanSpeed.BitControlEnabled)
                {
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FANSPEED_LOW, idx++, false, true, 0, false, false, 4);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FANSPEED_MID, idx++, false, true, 0, false, false, 7);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FANSPEED_HIGH, idx++, false, true, 0, false, false, 6);
                }
                else if (fanSpeed.BitStatusEnabled)
                {
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FANSPEED_LOW, idx++, true, true, 0, false, false);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FANSPEED_MID, idx++, true, true, 0, false, false);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FANSPEED_HIGH, idx++, true, true, 0, false, false);
                }
                // The manual/auto pair depends only on AutoEnabled, not on the bit flags, and
                // comes last in the IU fan-speed group.
                if (fanSpeed.AutoEnabled)
                {
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FANSPEED_MANAUTO, idx++, false, true, 0, false, false, 1);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FANSPEED_MANAUTO, idx++, true, true, 0, false, false);
                }
            }
            // A second IU-only group, placed after the fan-speed signals, holding the VANES_SWING
            // and 360CST pairs.
            if (unit.type == SmUnitType.IU)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VANES_SWING, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VANES_SWING, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_360CST, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_360CST, idx++, true, true, 0, false, false);
            }
            // Setpoint signals are created for IU and AHU, and for EHS only when the unit's own
            // tempSensor is ENABLED. That per-unit flag is separate from the project-wide
            // knxTempSensor tested inside. The group holds a setpoint command/status pair plus a
            // status-only AC_TEMP signal, so it adds 3 objects, or 4 with the KNX temperature
            // command.
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || (unit.type == SmUnitType.EHS && unit.tempSensor == SmTempSensor.ENABLED))
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_SETPOINT, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_SETPOINT, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_AC_TEMP, idx++, true, true, 0, false, false);
                // The KNX temperature input is a command with no status, and it exists only inside
                // the group above. An enabled knxTempSensor therefore adds nothing for unit types
                // that skip the group.
                if (knxTempSensor.Enabled)
                {
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_KNX_TEMP, idx++, false, true, 0, false, false);
                }
            }
            // The discharge setpoints use separate signal constants for IU and AHU, and other
            // types get none. Cooling comes before heating, and each is chosen by its own
            // if/else-if on the type.
            if (unit.type == SmUnitType.IU)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_DISCH_SETPOINT_COOL_IU, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_IU, idx++, true, true, 0, false, false);
            }
            else if (unit.type == SmUnitType.AHU)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_DISCH_SETPOINT_COOL_AHU, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_AHU, idx++, true, true, 0, false, false);
            }
            if (unit.type == SmUnitType.IU)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_IU, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_DISCH_SETPOINT_HEAT_IU, idx++, true, true, 0, false, false);
            }
            else if (unit.type == SmUnitType.AHU)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_AHU, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_DISCH_SETPOINT_HEAT_AHU, idx++, true, true, 0, false, false);
            }
            // A status-only discharge current temperature, for IU and AHU only.
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_DISCH_CURRTEMP, idx++, true, true, 0, false, false);
            }
            // The error-code status is the first signal that every unit type receives, ERV
            // included.
            CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_ERROR_CODE, idx++, true, true, 0, false, false);
            // A CHILLER adds two more error statuses immediately after the code.
            if (unit.type == SmUnitType.CHILLER)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_ERROR_CHILLERERROR, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_ERROR_CHILLERNUM, idx++, true, true, 0, false, false);
            }
            // The filter-sign status goes to IU, AHU, ERV and ERV_PLUS. The reset command below
            // leaves out AHU, so an AHU gets the sign without a reset.
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FILTER_SIGN, idx++, true, true, 0, false, false);
            }
            // The filter-reset command has no status partner. It is created for IU, ERV and
            // ERV_PLUS.
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FILTER_RESET, idx++, false, true, 0, false, false);
            }
            // The communication status and the RC_DISABLED pair are unconditional, as is TYPE
            // below. Together with ERROR_CODE, they give every unit at least 5 objects per model.
            CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_COMM_STATUS, idx++, true, true, 0, false, false);
            CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_RC_DISABLED, idx++, false, true, 0, false, false);
            CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_RC_DISABLED, idx++, true, true, 0, false, false);
            // The buzzer command is IU only, has no status, and sits between the RC_DISABLED pair
            // and TYPE.
            if (unit.type == SmUnitType.IU)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_BUZZERSOUND, idx++, false, true, 0, false, false);
            }
            CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_TYPE, idx++, true, true, 0, false, false);
            // Hot-water (HW_) signals belong to HE, HT and EHS. The ON/OFF pair here and the eco,
            // standby and power pairs below are shared by all three, while the mode pair uses one
            // constant for HE and HT and another for EHS.
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_ONOFF, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_ONOFF, idx++, true, true, 0, false, false);
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_MODE_HEHT, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_MODE_HEHT, idx++, true, true, 0, false, false);
            }
            if (unit.type == SmUnitType.EHS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_MODE_EHS, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_MODE_EHS, idx++, true, true, 0, false, false);
            }
            // The eco, standby and power mode pairs carry the trailing numbers 3, 4 and 7 on their
            // commands.
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_ECOMODE, idx++, false, true, 0, false, false, 3);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_ECOMODE, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_STANDBYMODE, idx++, false, true, 0, false, false, 4);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_STANDBYMODE, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_POWERMODE, idx++, false, true, 0, false, false, 7);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_POWERMODE, idx++, true, true, 0, false, false);
            }
            // Force mode is EHS only. It comes after the three shared mode pairs and carries the
            // trailing number 6.
            if (unit.type == SmUnitType.EHS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_FORCEMODE, idx++, false, true, 0, false, false, 6);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_FORCEMODE, idx++, true, true, 0, false, false);
            }
            // The hot-water setpoint uses one constant pair per type, chosen by an if/else-if
            // chain; other types get nothing.
            if (unit.type == SmUnitType.HE)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_SETPOINT_HE, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_SETPOINT_HE, idx++, true, true, 0, false, false);
            }
            else if (unit.type == SmUnitType.HT)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_SETPOINT_HT, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_SETPOINT_HT, idx++, true, true, 0, false, false);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_SETPOINT_EHS, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_SETPOINT_EHS, idx++, true, true, 0, false, false);
            }
            // Three status-only temperature readings for the hot-water types: HW_CURRTEMP, WI_TEMP
            // and WO_TEMP.
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_CURRTEMP, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_WI_TEMP, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_WO_TEMP, idx++, true, true, 0, false, false);
            }
            // The WO setpoint chain also covers CHILLER, which additionally gets a status-only
            // AVGTEMP signal, so that branch adds 3 objects.
            if (unit.type == SmUnitType.HE)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_WO_SETPOINT_HE, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_WO_SETPOINT_HE, idx++, true, true, 0, false, false);
            }
            else if (unit.type == SmUnitType.HT)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_WO_SETPOINT_HT, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_WO_SETPOINT_HT, idx++, true, true, 0, false, false);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_WO_SETPOINT_EHS, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_WO_SETPOINT_EHS, idx++, true, true, 0, false, false);
            }
            else if (unit.type == SmUnitType.CHILLER)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_WO_SETPOINT_CHILLER, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_WO_SETPOINT_CHILLER, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_WO_SETPOINT_AVGTEMP, idx++, true, true, 0, false, false);
            }
            // ERV and ERV_PLUS get 11 command/status pairs, 22 objects in all. As a worked count,
            // an ERV skips the first block and gets ERROR_CODE 1, FILTER_SIGN 1, FILTER_RESET 1,
            // COMM_STATUS 1, RC_DISABLED 2, TYPE 1 and these 22. That makes 29 objects per model;
            // appended to 100 KNX objects, they take ids 100 to 128.
            if (unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_ONOFF, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_ONOFF, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_OPMODE, idx++, false, true, 0, false, false, 12);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_OPMODE, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_BYPASSMODE, idx++, false, true, 0, false, false, 3);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_BYPASSMODE, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_HEATEXMODE, idx++, false, true, 0, false, false, 4);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_HEATEXMODE, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_SLEEPMODE, idx++, false, true, 0, false, false, 7);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_SLEEPMODE, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_AUTOMODE, idx++, false, true, 0, false, false, 6);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_AUTOMODE, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_FS_ENUM, idx++, false, true, 0, false, false, 13);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_FS_ENUM, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_FS_SCALING, idx++, false, true, 0, false, false, 14);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_FS_SCALING, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_FS_LOW, idx++, false, true, 0, false, false, 3);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_FS_LOW, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_FS_HIGH, idx++, false, true, 0, false, false, 4);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_FS_HIGH, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_FS_TURBO, idx++, false, true, 0, false, false, 7);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_FS_TURBO, idx++, true, true, 0, false, false);
            }

            //SM
            if (configID == -1)
            {
                // The SM half restarts numbering. When appending, it starts at the SM list's own
                // length, which matches the KNX half's ids only when both lists had equal lengths
                // on entry. With an explicit configID, both halves start at the same id.
                idx = mExternal._smObjects.Count;
            }
            else
            {
                // Resetting idx here undoes the counting done in the KNX half, so the SM objects
                // reuse the ids the KNX objects just received, one for one.
                idx = configID;
            }
            if (unit.type != SmUnitType.ERV)
            {
                // C# evaluates arguments left to right, so idx++ supplies the current id as the
                // first argument and the second argument reads idx after the increment. With idx
                // at 40, the call gets 40 and 41, and the next call starts at 41. The third bool
                // is false for commands and true for statuses. The number after it (0 here) is
                // shared by each command and its status.
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 0, SIG_KNX_SM_IU_C_ONOFF, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 0, SIG_KNX_SM_IU_S_ONOFF, -1, -1, false);
                if (unit.type != SmUnitType.HT)
                {
                    if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_20105)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_OPMODE_HVAC, -1, -1, false);
                        // The last three arguments are -1, -1, false for most signals. Status
                        // signals of mode-style groups pass a number and true instead. In most
                        // pairs, that number matches the trailing number on the KNX command call,
                        // for example 0 here, 16 for the legacy operating mode and 3 for auto
                        // mode.
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_OPMODE_HVAC, -1, 0, true);
                    }
                    else if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_5X)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_OPMODE_1BYTE, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_OPMODE_1BYTE, -1, -1, false);
                    }
                    else if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_5X_LEG_ME)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_OPMODE_LEGACY, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_OPMODE_LEGACY, -1, 16, true);
                    }
                    if (opMode.Dpt1100Enabled)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_COOLHEAT, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_COOLHEAT, -1, 2, true);
                    }
                }
                if (opMode.Dpt5001Enabled)
                {
                    // Heat-on and cool-on carry their own group numbers, 29 and 30, while the mode
                    // signals around them share 1.
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 29, SIG_KNX_SM_IU_C_MODEON_HEAT, -1, -1, false);
                    if (unit.type != SmUnitType.HT)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 30, SIG_KNX_SM_IU_C_MODEON_COOL, -1, -1, false);
                    }
                }
                // The same three-way bit-mode choice as in the KNX half. The statuses carry 3 to
                // 9, in the same order as the KNX command numbers.
                if (opMode.BitControlEnabled && opMode.BitStatusEnabled)
                {
                    if (unit.type == SmUnitType.IU || unit.type == SmUnitType.EHS || unit.type == SmUnitType.AHU || unit.type == SmUnitType.ERV_PLUS)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_AUTO, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_AUTO, -1, 3, true);
                    }
                    if (unit.type != SmUnitType.HT)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_HEAT, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_HEAT, -1, 4, true);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_COOL, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_COOL, -1, 5, true);
                    }
                    if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_FAN, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_FAN, -1, 6, true);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_DRY, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_DRY, -1, 7, true);
                    }
                    if (unit.type == SmUnitType.CHILLER)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_COOLSTORAGE, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_COOLSTORAGE, -1, 8, true);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_HEATSTORAGE, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_HEATSTORAGE, -1, 9, true);
                    }
                }
                else if (opMode.BitControlEnabled)
                {
                    if (unit.type == SmUnitType.IU || unit.type == SmUnitType.EHS || unit.type == SmUnitType.AHU || unit.type == SmUnitType.ERV_PLUS)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_AUTO, -1, -1, false);
                    }
                    if (unit.type != SmUnitType.HT)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_HEAT, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_COOL, -1, -1, false);
                    }
                    if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_FAN, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_DRY, -1, -1, false);
                    }
                    if (unit.type == SmUnitType.CHILLER)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_COOLSTORAGE, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_HEATSTORAGE, -1, -1, false);
                    }
                }
                else if (opMode.BitStatusEnabled)
                {
                    if (unit.type == SmUnitType.IU || unit.type == SmUnitType.EHS || unit.type == SmUnitType.AHU || unit.type == SmUnitType.ERV_PLUS)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_AUTO, -1, 3, true);
                    }
                    if (unit.type != SmUnitType.HT)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_HEAT, -1, 4, true);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_COOL, -1, 5, true);
                    }
                    if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_FAN, -1, 6, true);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_DRY, -1, 7, true);
                    }
                    if (unit.type == SmUnitType.CHILLER)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_COOLSTORAGE, -1, 8, true);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_HEATSTORAGE, -1, 9, true);
                    }
                }
            }
            if (unit.type == SmUnitType.IU)
            {
                // IU group numbers: 33 for wind-free and 32 for air-clean; every fan-speed signal
                // uses 3, followed by 4 and 34 for the vanes and 360CST pairs below.
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 33, SIG_KNX_SM_IU_C_WINDFREE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 33, SIG_KNX_SM_IU_S_WINDFREE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 32, SIG_KNX_SM_IU_C_AIRCLEAN, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 32, SIG_KNX_SM_IU_S_AIRCLEAN, -1, -1, false);
                if (fanSpeed.DptValue == DptFanSpeed.DPT_VALUE1)
                {
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 3, SIG_KNX_SM_IU_C_FANSPEED_ENUM, -1, -1, false);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 3, SIG_KNX_SM_IU_S_FANSPEED_ENUM, -1, -1, false);
                }
                if (fanSpeed.DptValue == DptFanSpeed.DPT_5001)
                {
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 3, SIG_KNX_SM_IU_C_FANSPEED_SCALE, -1, -1, false);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 3, SIG_KNX_SM_IU_S_FANSPEED_SCALE, -1, 11, true);
                }
                if (fanSpeed.BitControlEnabled && fanSpeed.BitStatusEnabled)
                {
                    // Interleaved fan-speed pairs, with the statuses carrying 4, 7 and 6 for low,
                    // mid and high, as in the KNX half.
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 3, SIG_KNX_SM_IU_C_FANSPEED_LOW, -1, -1, false);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 3, SIG_KNX_SM_IU_S_FANSPEED_LOW, -1, 4, true);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 3, SIG_KNX_SM_IU_C_FANSPEED_MID, -1, -1, false);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 3, SIG_KNX_SM_IU_S_FANSPEED_MID, -1, 7, true);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 3, SIG_KNX_SM_IU_C_FANSPEED_HIGH, -1, -1, false);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 3, SIG_KNX_SM_IU_S_FANSPEED_HIGH, -1, 6, true);
                }
                else if (fanSpeed.BitControlEnabled)
                {
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 3, SIG_KNX_SM_IU_C_FANSPEED_LOW, -1, -1, false);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 3, SIG_KNX_SM_IU_C_FANSPEED_MID, -1, -1, false);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 3, SIG_KNX_SM_IU_C_FANSPEED_HIGH, -1, -1, false);
                }
                else if (fanSpeed.BitStatusEnabled)
                {
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 3, SIG_KNX_SM_IU_S_FANSPEED_LOW, -1, 4, true);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 3, SIG_KNX_SM_IU_S_FANSPEED_MID, -1, 7, true);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 3, SIG_KNX_SM_IU_S_FANSPEED_HIGH, -1, 6, true);
                }
                if (fanSpeed.AutoEnabled)
                {
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 3, SIG_KNX_SM_IU_C_FANSPEED_MANAUTO, -1, -1, false);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 3, SIG_KNX_SM_IU_S_FANSPEED_MANAUTO, -1, 1, true);
                }
            }
            if (unit.type == SmUnitType.IU)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 4, SIG_KNX_SM_IU_C_VANES_SWING, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 4, SIG_KNX_SM_IU_S_VANES_SWING, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 34, SIG_KNX_SM_IU_C_360CST, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 34, SIG_KNX_SM_IU_S_360CST, -1, -1, false);
            }
            // The setpoint group uses 2 for the setpoint pair, 5 for AC_TEMP and 31 for the KNX
            // temperature command, under the same type and sensor conditions as the KNX half.
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || (unit.type == SmUnitType.EHS && unit.tempSensor == SmTempSensor.ENABLED))
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 2, SIG_KNX_SM_IU_C_SETPOINT, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 2, SIG_KNX_SM_IU_S_SETPOINT, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 5, SIG_KNX_SM_IU_S_AC_TEMP, -1, -1, false);
                if (knxTempSensor.Enabled)
                {
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 31, SIG_KNX_SM_IU_C_KNX_TEMP, -1, -1, false);
                }
            }
            if (unit.type == SmUnitType.IU)
            {
                // Discharge cool uses 6 for both the IU and AHU constants, discharge heat uses 7,
                // and the current temperature status below uses 8.
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 6, SIG_KNX_SM_IU_C_DISCH_SETPOINT_COOL_IU, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 6, SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_IU, -1, -1, false);
            }
            else if (unit.type == SmUnitType.AHU)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 6, SIG_KNX_SM_IU_C_DISCH_SETPOINT_COOL_AHU, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 6, SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_AHU, -1, -1, false);
            }
            if (unit.type == SmUnitType.IU)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 7, SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_IU, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 7, SIG_KNX_SM_IU_S_DISCH_SETPOINT_HEAT_IU, -1, -1, false);
            }
            else if (unit.type == SmUnitType.AHU)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 7, SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_AHU, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 7, SIG_KNX_SM_IU_S_DISCH_SETPOINT_HEAT_AHU, -1, -1, false);
            }
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 8, SIG_KNX_SM_IU_S_DISCH_CURRTEMP, -1, -1, false);
            }
            // The error code (9) goes to every unit, followed by the chiller error statuses 10 and
            // 11.
            mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 9, SIG_KNX_SM_IU_S_ERROR_CODE, -1, -1, false);
            if (unit.type == SmUnitType.CHILLER)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 10, SIG_KNX_SM_IU_S_ERROR_CHILLERERROR, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 11, SIG_KNX_SM_IU_S_ERROR_CHILLERNUM, -1, -1, false);
            }
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 12, SIG_KNX_SM_IU_S_FILTER_SIGN, -1, -1, false);
            }
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 13, SIG_KNX_SM_IU_C_FILTER_RESET, -1, -1, false);
            }
            // The unconditional items match the KNX half: comm status 14, the RC_DISABLED pair 15
            // and TYPE 17, with the IU buzzer between them taking 16.
            mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 14, SIG_KNX_SM_IU_S_COMM_STATUS, -1, -1, false);
            mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 15, SIG_KNX_SM_IU_C_RC_DISABLED, -1, -1, false);
            mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 15, SIG_KNX_SM_IU_S_RC_DISABLED, -1, -1, false);
            if (unit.type == SmUnitType.IU)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 16, SIG_KNX_SM_IU_C_BUZZERSOUND, -1, -1, false);
            }
            mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 17, SIG_KNX_SM_IU_S_TYPE, -1, -1, false);
            // Hot-water ON/OFF uses 18. Every HW mode-style signal that follows, including eco,
            // standby, power and force, shares 19, and their statuses carry 3, 4, 7 and 6.
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 18, SIG_KNX_SM_IU_C_HW_ONOFF, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 18, SIG_KNX_SM_IU_S_HW_ONOFF, -1, -1, false);
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 19, SIG_KNX_SM_IU_C_HW_MODE_HEHT, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 19, SIG_KNX_SM_IU_S_HW_MODE_HEHT, -1, -1, false);
            }
            if (unit.type == SmUnitType.EHS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 19, SIG_KNX_SM_IU_C_HW_MODE_EHS, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 19, SIG_KNX_SM_IU_S_HW_MODE_EHS, -1, -1, false);
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 19, SIG_KNX_SM_IU_C_HW_ECOMODE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 19, SIG_KNX_SM_IU_S_HW_ECOMODE, -1, 3, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 19, SIG_KNX_SM_IU_C_HW_STANDBYMODE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 19, SIG_KNX_SM_IU_S_HW_STANDBYMODE, -1, 4, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 19, SIG_KNX_SM_IU_C_HW_POWERMODE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 19, SIG_KNX_SM_IU_S_HW_POWERMODE, -1, 7, true);
            }
            if (unit.type == SmUnitType.EHS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 19, SIG_KNX_SM_IU_C_HW_FORCEMODE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 19, SIG_KNX_SM_IU_S_HW_FORCEMODE, -1, 6, true);
            }
            if (unit.type == SmUnitType.HE)
            {
                // The hot-water setpoint uses 20; further down, the HW, WI and WO temperatures use
                // 21 to 23, the WO setpoints 24, and the chiller AVGTEMP 25.
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 20, SIG_KNX_SM_IU_C_HW_SETPOINT_HE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 20, SIG_KNX_SM_IU_S_HW_SETPOINT_HE, -1, -1, false);
            }
            else if (unit.type == SmUnitType.HT)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 20, SIG_KNX_SM_IU_C_HW_SETPOINT_HT, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 20, SIG_KNX_SM_IU_S_HW_SETPOINT_HT, -1, -1, false);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 20, SIG_KNX_SM_IU_C_HW_SETPOINT_EHS, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 20, SIG_KNX_SM_IU_S_HW_SETPOINT_EHS, -1, -1, false);
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 21, SIG_KNX_SM_IU_S_HW_CURRTEMP, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 22, SIG_KNX_SM_IU_S_WI_TEMP, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 23, SIG_KNX_SM_IU_S_WO_TEMP, -1, -1, false);
            }
            if (unit.type == SmUnitType.HE)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 24, SIG_KNX_SM_IU_C_WO_SETPOINT_HE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 24, SIG_KNX_SM_IU_S_WO_SETPOINT_HE, -1, -1, false);
            }
            else if (unit.type == SmUnitType.HT)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 24, SIG_KNX_SM_IU_C_WO_SETPOINT_HT, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 24, SIG_KNX_SM_IU_S_WO_SETPOINT_HT, -1, -1, false);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 24, SIG_KNX_SM_IU_C_WO_SETPOINT_EHS, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 24, SIG_KNX_SM_IU_S_WO_SETPOINT_EHS, -1, -1, false);
            }
            else if (unit.type == SmUnitType.CHILLER)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 24, SIG_KNX_SM_IU_C_WO_SETPOINT_CHILLER, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 24, SIG_KNX_SM_IU_S_WO_SETPOINT_CHILLER, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 25, SIG_KNX_SM_IU_S_WO_SETPOINT_AVGTEMP, -1, -1, false);
            }
            // Ventilation uses 26 for the ON/OFF pair, 27 for the five mode pairs and 28 for the
            // five fan-speed pairs. Each status except ON/OFF carries a number, for example 12 for
            // the operating mode and 13 and 15 for the enum and scaling fan speeds.
            if (unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 26, SIG_KNX_SM_IU_C_VENT_ONOFF, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 26, SIG_KNX_SM_IU_S_VENT_ONOFF, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 27, SIG_KNX_SM_IU_C_VENT_OPMODE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 27, SIG_KNX_SM_IU_S_VENT_OPMODE, -1, 12, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 27, SIG_KNX_SM_IU_C_VENT_BYPASSMODE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 27, SIG_KNX_SM_IU_S_VENT_BYPASSMODE, -1, 3, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 27, SIG_KNX_SM_IU_C_VENT_HEATEXMODE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 27, SIG_KNX_SM_IU_S_VENT_HEATEXMODE, -1, 4, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 27, SIG_KNX_SM_IU_C_VENT_SLEEPMODE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 27, SIG_KNX_SM_IU_S_VENT_SLEEPMODE, -1, 7, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 27, SIG_KNX_SM_IU_C_VENT_AUTOMODE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 27, SIG_KNX_SM_IU_S_VENT_AUTOMODE, -1, 6, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 28, SIG_KNX_SM_IU_C_VENT_FS_ENUM, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 28, SIG_KNX_SM_IU_S_VENT_FS_ENUM, -1, 13, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 28, SIG_KNX_SM_IU_C_VENT_FS_SCALING, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 28, SIG_KNX_SM_IU_S_VENT_FS_SCALING, -1, 15, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 28, SIG_KNX_SM_IU_C_VENT_FS_LOW, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 28, SIG_KNX_SM_IU_S_VENT_FS_LOW, -1, 3, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 28, SIG_KNX_SM_IU_C_VENT_FS_HIGH, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 28, SIG_KNX_SM_IU_S_VENT_FS_HIGH, -1, 4, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 28, SIG_KNX_SM_IU_C_VENT_FS_TURBO, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 28, SIG_KNX_SM_IU_S_VENT_FS_TURBO, -1, 7, true);
            }
        }
    } 
}
