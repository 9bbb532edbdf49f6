/*
 * Creates the signal entries of a DALI port for one group, for broadcast, or for one
 * DaliBinaryInput, writing each signal twice: once into mInternal.MbsObjects through
 * CreateDALIMBSObject and once into mExternal._dlObjects through mExternal.CreateDaliObject. Each
 * creation method fills the internal list first and then the external list. It walks the same
 * fixed signal order on both sides, so a signal keeps the same offset inside its block in both
 * lists. A configID of -1 appends each block after the entries already in its list, and any other
 * value places both blocks at configID. The GetSignalsToAdd methods return integers built from the
 * class's signal constants, plus, for a DaliEcg, an amount chosen by its type.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using QuameTix.Protocols;
using QuameTix.Protocols.DALI;
using SelroTor;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectMbsDali : JalvirixProject
    {
        #region V3 

        // SECTION 8.6. Group addressing
        // SECTION 8.7. Normal and emergency lighting control broadcast
        private void CreateSignalsWithParamsGroup(Int32 portIndex, DaliGroup group, Int32 configID)
        {
            // Running index of the next entry, advanced once per created signal, so the group's 15
            // signals land on 15 consecutive slots in a fixed order: arc power level at start+0 up
            // to the multi-command at start+14. Inserting or reordering a call shifts every later
            // slot. Internally, recall min and max level use readWrite 1 and the other thirteen
            // use 2, with isVirtual and isGeneral false for every group entry.
            Int32 signalStart;

            // -1 selects append mode. Any other value is taken as the first slot of the block and
            // is not compared with entries already present.
            if (configID == -1)
            {
                // Example: with 120 internal entries already present, the internal group block
                // takes slots 120 to 134.
                signalStart = mInternal.MbsObjects.Count;

            } else
            {
                // An explicit start is reused for the external block below, so both lists get the
                // same range. For example, configID 40 gives 40 to 54 on both sides.
                signalStart = configID;
            }

            // Arc power level
            CreateDALIMBSObject(group.index, SIG_DALI_GROUP_ARCPOWER_LVL, portIndex, signalStart++, DaliSignalType.GROUP, 2, false, false);
            // Arc power on/off
            CreateDALIMBSObject(group.index, SIG_DALI_GROUP_ARC_POWERONOFF, portIndex, signalStart++, DaliSignalType.GROUP, 2, false, false);
            // Step up/down
            CreateDALIMBSObject(group.index, SIG_DALI_GROUP_STEP_UPDOWN, portIndex, signalStart++, DaliSignalType.GROUP, 2, false, false);
            // Recall min level
            CreateDALIMBSObject(group.index, SIG_DALI_GROUP_RECALL_MINLEVEL, portIndex, signalStart++, DaliSignalType.GROUP, 1, false, false);
            // Recall max level
            CreateDALIMBSObject(group.index, SIG_DALI_GROUP_RECALL_MAXLEVEL, portIndex, signalStart++, DaliSignalType.GROUP, 1, false, false);
            // Go to scene
            CreateDALIMBSObject(group.index, SIG_DALI_GROUP_GOTO_SCENE, portIndex, signalStart++, DaliSignalType.GROUP, 2, false, false);
            // Store the current level in the scene
            CreateDALIMBSObject(group.index, SIG_DALI_GROUP_STORE_CURRLEVAN_ASSCENE, portIndex, signalStart++, DaliSignalType.GROUP, 2, false, false);
            // Remove from scene
            CreateDALIMBSObject(group.index, SIG_DALI_GROUP_CLEARREMOVE_SCENE, portIndex, signalStart++, DaliSignalType.GROUP, 2, false, false);
            // Set fade time
            CreateDALIMBSObject(group.index, SIG_DALI_GROUP_SET_FADETIME, portIndex, signalStart++, DaliSignalType.GROUP, 2, false, false);
            // Set fade rate
            CreateDALIMBSObject(group.index, SIG_DALI_GROUP_SET_FADERATE, portIndex, signalStart++, DaliSignalType.GROUP, 2, false, false);
            // Set min level
            CreateDALIMBSObject(group.index, SIG_DALI_GROUP_SET_MINLVL, portIndex, signalStart++, DaliSignalType.GROUP, 2, false, false);
            // Set max level
            CreateDALIMBSObject(group.index, SIG_DALI_GROUP_SET_MAXLVL, portIndex, signalStart++, DaliSignalType.GROUP, 2, false, false);
            // Set power on level time
            CreateDALIMBSObject(group.index, SIG_DALI_GROUP_SET_POWERON_LVLTIME, portIndex, signalStart++, DaliSignalType.GROUP, 2, false, false);
            // Set system failure level time
            CreateDALIMBSObject(group.index, SIG_DALI_GROUP_SET_SYSFAILURE_LVL, portIndex, signalStart++, DaliSignalType.GROUP, 2, false, false);
            // Normal and emergency lighting control broadcast command
            CreateDALIMBSObject(group.index, SIG_DALI_GROUP_SET_V4MULTICMD, portIndex, signalStart++, DaliSignalType.GROUP, 2, false, false);

            // The start is worked out again instead of carried over from the internal block,
            // because in append mode the external list can hold a different number of entries than
            // the internal one.
            if (configID == -1)
            {
                // Example: with 98 external entries the external group block takes 98 to 112, even
                // when the internal block took 120 to 134, so the two sides of one signal need not
                // share an index.
                signalStart = mExternal._dlObjects.Count;

            } else
            {
                // Each external entry below puts group.index in the fourth argument and -1 in the
                // third and fifth. Its flags are false, true, false and, last, false, and it reads
                // DaliReadType.NONE. The ninth argument is a hex code: 0x80 to 0x8D in the same
                // order as the internal block, then 0xA2 for the last signal. The broadcast block
                // uses the same code sequence.
                signalStart = configID;
            }

            // Arc power level
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, group.index, -1, false, true, false, 0x80, SIG_DALI_GROUP_ARCPOWER_LVL, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            // Arc power on/off
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, group.index, -1, false, true, false, 0x81, SIG_DALI_GROUP_ARC_POWERONOFF, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            // Step up/down
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, group.index, -1, false, true, false, 0x82, SIG_DALI_GROUP_STEP_UPDOWN, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            // Recall min level
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, group.index, -1, false, true, false, 0x83, SIG_DALI_GROUP_RECALL_MINLEVEL, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            // Recall max level
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, group.index, -1, false, true, false, 0x84, SIG_DALI_GROUP_RECALL_MAXLEVEL, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            // Go to scene
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, group.index, -1, false, true, false, 0x85, SIG_DALI_GROUP_GOTO_SCENE, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            // Store the current level in the scene
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, group.index, -1, false, true, false, 0x86, SIG_DALI_GROUP_STORE_CURRLEVAN_ASSCENE, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            // Remove from scene
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, group.index, -1, false, true, false, 0x87, SIG_DALI_GROUP_CLEARREMOVE_SCENE, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            // Set fade time
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, group.index, -1, false, true, false, 0x88, SIG_DALI_GROUP_SET_FADETIME, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            // Set fade rate
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, group.index, -1, false, true, false, 0x89, SIG_DALI_GROUP_SET_FADERATE, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            // Set min level
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, group.index, -1, false, true, false, 0x8A, SIG_DALI_GROUP_SET_MINLVL, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            // Set max level
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, group.index, -1, false, true, false, 0x8B, SIG_DALI_GROUP_SET_MAXLVL, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            // Set power on level time
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, group.index, -1, false, true, false, 0x8C, SIG_DALI_GROUP_SET_POWERON_LVLTIME, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            // Set system failure level time
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, group.index, -1, false, true, false, 0x8D, SIG_DALI_GROUP_SET_SYSFAILURE_LVL, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            // Normal and emergency lighting control broadcast command
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, group.index, -1, false, true, false, 0xA2, SIG_DALI_GROUP_SET_V4MULTICMD, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
        }

        /// <summary>
        /// Broadcast counterpart of the group method: the same 15 signals in the same order, with
        /// BDCAST signal constants and DaliSignalType.BDCAST. No unit is addressed, so idxECG is -1
        /// internally and the index arguments are -1 externally. Internally, recall min and max
        /// level use readWrite 1 and the rest use 2. Unlike group entries, every entry passes true
        /// for isVirtual and isGeneral.
        /// </summary>
        private void CreateSignalsWithParamsBroadcast(Int32 portIndex, Int32 configID)
        {
            // Advanced once per signal, so broadcast slots run from the start to start+14 on each
            // side.
            Int32 signalStart;

            // -1 appends after the existing internal entries; any other value fixes the block at
            // configID.
            if (configID == -1)
            {
                // Example: with 60 internal entries the broadcast block takes 60 to 74.
                signalStart = mInternal.MbsObjects.Count;

            } else
            {
                // Used for both lists, so configID 10 gives 10 to 24 internally and externally.
                signalStart = configID;
            }

            // Arc power level
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_ARCPOWER_LVL, portIndex, signalStart++, DaliSignalType.BDCAST, 2, true, true);
            // Arc power on/off
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_ARC_POWER_ONOFF, portIndex, signalStart++, DaliSignalType.BDCAST, 2, true, true);
            // Step up/down
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_STEP_UPDOWN, portIndex, signalStart++, DaliSignalType.BDCAST, 2, true, true);
            // Recall min level
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_RECALL_MINLEVEL, portIndex, signalStart++, DaliSignalType.BDCAST, 1, true, true);
            // Recall max level
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_RECALL_MAXLEVEL, portIndex, signalStart++, DaliSignalType.BDCAST, 1, true, true);
            // Go to scene
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_GOTO_SCENE, portIndex, signalStart++, DaliSignalType.BDCAST, 2, true, true);
            // Store the current level in the scene
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_STORE_CURRLVL_ASSCENE, portIndex, signalStart++, DaliSignalType.BDCAST, 2, true, true);
            // Remove from scene
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_CLEARREMOVE_SCENE, portIndex, signalStart++, DaliSignalType.BDCAST, 2, true, true);
            // Set fade time
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_SET_FADETIME, portIndex, signalStart++, DaliSignalType.BDCAST, 2, true, true);
            // Set fade rate
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_SET_FADERATE, portIndex, signalStart++, DaliSignalType.BDCAST, 2, true, true);
            // Set min level
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_SET_MINLVL, portIndex, signalStart++, DaliSignalType.BDCAST, 2, true, true);
            // Set max level
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_SET_MAXLEVEL, portIndex, signalStart++, DaliSignalType.BDCAST, 2, true, true);
            // Set power on level time
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_SET_POWERON_LVL, portIndex, signalStart++, DaliSignalType.BDCAST, 2, true, true);
            // Set system failure level time
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_SET_SYSFAILURE_LVL, portIndex, signalStart++, DaliSignalType.BDCAST, 2, true, true);
            // Normal and emergency lighting control broadcast command
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_SET_V4MULTICMD, portIndex, signalStart++, DaliSignalType.BDCAST, 2, true, true);

            // Recomputed for the external list, which in append mode keeps its own count apart
            // from the internal one.
            if (configID == -1)
            {
                // Example: with 45 external entries the external broadcast block takes 45 to 59.
                signalStart = mExternal._dlObjects.Count;

            } else
            {
                // External entries below pass -1 in the third, fourth and fifth arguments. They
                // use the same codes as the group block: 0x80 to 0x8D, then 0xA2.
                signalStart = configID;
            }

            // Arc power level
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, -1, false, true, false, 0x80, SIG_DALI_BDCAST_ARCPOWER_LVL, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            // Arc power on/off
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, -1, false, true, false, 0x81, SIG_DALI_BDCAST_ARC_POWER_ONOFF, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            // Step up/down
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, -1, false, true, false, 0x82, SIG_DALI_BDCAST_STEP_UPDOWN, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            // Recall min level
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, -1, false, true, false, 0x83, SIG_DALI_BDCAST_RECALL_MINLEVEL, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            // Recall max level
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, -1, false, true, false, 0x84, SIG_DALI_BDCAST_RECALL_MAXLEVEL, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            // Go to scene
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, -1, false, true, false, 0x85, SIG_DALI_BDCAST_GOTO_SCENE, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            // Store the current level in the scene
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, -1, false, true, false, 0x86, SIG_DALI_BDCAST_STORE_CURRLVL_ASSCENE, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            // Remove from scene
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, -1, false, true, false, 0x87, SIG_DALI_BDCAST_CLEARREMOVE_SCENE, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            // Set fade time
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, -1, false, true, false, 0x88, SIG_DALI_BDCAST_SET_FADETIME, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            // Set fade rate
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, -1, false, true, false, 0x89, SIG_DALI_BDCAST_SET_FADERATE, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            // Set min level
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, -1, false, true, false, 0x8A, SIG_DALI_BDCAST_SET_MINLVL, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            // Set max level
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, -1, false, true, false, 0x8B, SIG_DALI_BDCAST_SET_MAXLEVEL, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            // Set power on level time
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, -1, false, true, false, 0x8C, SIG_DALI_BDCAST_SET_POWERON_LVL, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            // Set system failure level time
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, -1, false, true, false, 0x8D, SIG_DALI_BDCAST_SET_SYSFAILURE_LVL, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            // Normal and emergency lighting control broadcast command
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, -1, false, true, false, 0xA2, SIG_DALI_BDCAST_SET_V4MULTICMD, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
        }

        /// <summary>
        /// Creates 19 internal and 19 external entries for one DaliBinaryInput, keyed by bi.index.
        /// There are ten read signals (status to target short address), followed by nine set
        /// signals (mode to target short address, with no set for status). Internally, read signals
        /// pass readWrite 0 and set signals pass readWrite 2, and all are virtual and general.
        /// Externally, bi.index goes in the fifth argument while the fourth stays -1. The eighth
        /// argument is true for read signals and false for set signals.
        /// </summary>
        private void CreateSignalsWithParamsBI(Int32 portIndex, DaliBinaryInput bi, Int32 configID)
        {
            // Advanced once per signal, so one binary input takes 19 consecutive slots per list.
            Int32 signalStart;

            // -1 appends after the existing internal entries; any other value fixes both blocks at
            // configID.
            if (configID == -1)
            {
                // Example: with 300 internal entries the read signals take 300 to 309 and the set
                // signals take 310 to 318.
                signalStart = mInternal.MbsObjects.Count;

            } else
            {
                // Example: configID 200 gives 200 to 218 here and again in the external list.
                signalStart = configID;
            }

            // Binary input status (uc -> -1 || 0 || 1)
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_STATUS, portIndex, signalStart++, DaliSignalType.BININPUTS, 0, true, true);
            // Binary input mode (uc -> 0 || 1)
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_MODE, portIndex, signalStart++, DaliSignalType.BININPUTS, 0, true, true);
            // Binary input switch config (uc -> 0 || 1)
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SWITCH_CONFIG, portIndex, signalStart++, DaliSignalType.BININPUTS, 0, true, true);
            // Binary input switch level
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SWITCH_LEVEL, portIndex, signalStart++, DaliSignalType.BININPUTS, 0, true, true);
            // Binary input switch scene
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SWITCH_SCENE, portIndex, signalStart++, DaliSignalType.BININPUTS, 0, true, true);
            // Binary input dimmer step mode (uc -> 0 || 1)
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_DIMMER_STEPMODE, portIndex, signalStart++, DaliSignalType.BININPUTS, 0, true, true);
            // Binary input dimmer step time
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_DIMMER_STEPTIME, portIndex, signalStart++, DaliSignalType.BININPUTS, 0, true, true);
            // Binary input target mode (uc -> 0 || 1 || 2)
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_TARGET_MODE, portIndex, signalStart++, DaliSignalType.BININPUTS, 0, true, true);
            // Binary input target group
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_TARGET_GROUP, portIndex, signalStart++, DaliSignalType.BININPUTS, 0, true, true);
            // Binary input target short address
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_TARGET_SA, portIndex, signalStart++, DaliSignalType.BININPUTS, 0, true, true);

            // Binary input set mode (uc -> 0 || 1)
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SET_MODE, portIndex, signalStart++, DaliSignalType.BININPUTS, 2, true, true);
            // Binary input set switch config (uc -> 0 || 1)
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SET_SWITCH_CONFIG, portIndex, signalStart++, DaliSignalType.BININPUTS, 2, true, true);
            // Binary input set switch level
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SET_SWITCH_LEVEL, portIndex, signalStart++, DaliSignalType.BININPUTS, 2, true, true);
            // Binary input set switch scene
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SET_SWITCH_SCENE, portIndex, signalStart++, DaliSignalType.BININPUTS, 2, true, true);
            // Binary input set dimmer step mode (uc -> 0 || 1)
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SET_DIMMER_STEPMODE, portIndex, signalStart++, DaliSignalType.BININPUTS, 2, true, true);
            // Binary input set dimmer step time
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SET_DIMMER_STEPTIME, portIndex, signalStart++, DaliSignalType.BININPUTS, 2, true, true);
            // Binary input set target mode (uc -> 0 || 1 || 2)
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SET_TARGET_MODE, portIndex, signalStart++, DaliSignalType.BININPUTS, 2, true, true);
            // Binary input set target group
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SET_TARGET_GROUP, portIndex, signalStart++, DaliSignalType.BININPUTS, 2, true, true);
            // Binary input set target short address
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SET_TARGET_SA, portIndex, signalStart++, DaliSignalType.BININPUTS, 2, true, true);

            // Started again because the external list keeps its own count in append mode. Without
            // this, the external block would continue from the internal slots.
            if (configID == -1)
            {
                // Example: with 150 external entries the external block takes 150 to 168.
                signalStart = mExternal._dlObjects.Count;

            } else
            {
                // External read entries carry 0x00 to 0x03 and 0x06 to 0x09 as the ninth argument.
                // Each matching set entry carries the same code with its top bit set (0x80 to
                // 0x83, 0x86 to 0x89). The status and target short address reads take that
                // argument from named signal constants instead, and the target short address set
                // uses 0x8A.
                signalStart = configID;
            }

            // Binary input status (uc -> -1 || 0 || 1)
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, true, SIG_DALI_POWERON_LVL, SIG_DALI_BI_STATUS, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);
            // Binary input mode (uc -> 0 || 1)
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, true, 0x00, SIG_DALI_BI_MODE, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);
            // Binary input switch config (uc -> 0 || 1)
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, true, 0x01, SIG_DALI_BI_SWITCH_CONFIG, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);
            // Binary input switch level
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, true, 0x02, SIG_DALI_BI_SWITCH_LEVEL, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);
            // Binary input switch scene
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, true, 0x03, SIG_DALI_BI_SWITCH_SCENE, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);
            // Binary input dimmer step mode (uc -> 0 || 1)
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, true, 0x06, SIG_DALI_BI_DIMMER_STEPMODE, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);
            // Binary input dimmer step time
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, true, 0x07, SIG_DALI_BI_DIMMER_STEPTIME, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);
            // Binary input target mode (uc -> 0 || 1 || 2)
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, true, 0x08, SIG_DALI_BI_TARGET_MODE, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);
            // Binary input target group
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, true, 0x09, SIG_DALI_BI_TARGET_GROUP, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);
            // Binary input target short address
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, true, SIG_DALI_MAX_LVL, SIG_DALI_BI_TARGET_SA, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);

            // Binary input set mode (uc -> 0 || 1)
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, false, 0x80, SIG_DALI_BI_SET_MODE, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);
            // Binary input set switch config (uc -> 0 || 1)
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, false, 0x81, SIG_DALI_BI_SET_SWITCH_CONFIG, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);
            // Binary input set switch level
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, false, 0x82, SIG_DALI_BI_SET_SWITCH_LEVEL, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);
            // Binary input set switch scene
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, false, 0x83, SIG_DALI_BI_SET_SWITCH_SCENE, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);
            // Binary input set dimmer step mode (uc -> 0 || 1)
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, false, 0x86, SIG_DALI_BI_SET_DIMMER_STEPMODE, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);
            // Binary input set dimmer step time
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, false, 0x87, SIG_DALI_BI_SET_DIMMER_STEPTIME, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);
            // Binary input set target mode (uc -> 0 || 1 || 2)
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, false, 0x88, SIG_DALI_BI_SET_TARGET_MODE, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);
            // Binary input set target group
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, false, 0x89, SIG_DALI_BI_SET_TARGET_GROUP, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);
            // Binary input set target short address
            mExternal.CreateDaliObject(signalStart++, portIndex, -1, -1, bi.index, false, true, false, 0x8A, SIG_DALI_BI_SET_TARGET_SA, DaliSignalType.BININPUTS, DaliReadType.NONE, -1, false);
        }

        /// <summary>
        /// Adds one internal entry for a signal by forwarding to mInternal.CreateMBSObject. The
        /// entry's slot is idxConfigOffset, passed for both of the first two arguments. Its text is
        /// the signal description, a space, then the allowed values. Both are looked up for
        /// idxSignal under the failSignalMode of mExternal._portsList[idxPort], so idxPort must be
        /// a valid index into that list.
        /// </summary>
        private void CreateDALIMBSObject(Int32 idxECG, Int32 idxSignal, Int32 idxPort, Int32 idxConfigOffset, DaliSignalType signalType,
                                         Int32 readWrite = 0, Boolean isVirtual = false, Boolean isGeneral = false, Int32 conversionID = -1, Boolean conversionInverted = false)
        {
            // The enabled flag is computed from mInternal.AddressMode as it stands when the entry
            // is created. The register comes from GetRegisterFromSpecIndex with the port, signal,
            // idxECG (-1 for broadcast) and signalType. The values 0, 255 and true between them
            // are fixed for every entry, while readWrite, isVirtual and isGeneral pass straight
            // through. No caller in this file passes conversionID or conversionInverted, so -1 and
            // false apply to all entries created here.
            mInternal.CreateMBSObject(
                idxConfigOffset,
                idxConfigOffset,
                GetSignalDescriptionFromIndex(idxSignal, mExternal._portsList[idxPort].failSignalMode) + " " + GetAllowedValues(idxSignal, mExternal._portsList[idxPort].failSignalMode),
                GetEnabledSignal(mInternal.AddressMode, idxSignal),
                SIG_DALI_ARC_POWERONOFF,
                0,
                GetRegisterFromSpecIndex(idxPort, idxSignal, idxECG, signalType, 0),
                255,
                readWrite,
                true,
                isVirtual,
                isGeneral,
                conversionID,
                conversionInverted);
        }

        /// <summary>
        /// Returns an integer for one DaliEcg: the base SIG_DALI_ADD_GROUP plus an amount chosen by
        /// unit.type. Example: an EMERGENCY unit yields SIG_DALI_ADD_GROUP + 32, and an LED unit
        /// yields SIG_DALI_ADD_GROUP + SIG_DALI_FADERATE. A FLUORESCENT, OTHER or unlisted unit
        /// yields the base alone.
        /// </summary>
        private Int32 GetSignalsToAddECG(Int32 portIndex, DaliEcg unit)
        {
            // Starts at zero so the result is exactly the base plus the type's amount.
            Int32 signalsToAdd = 0;

            // Every type gets this base, including values not named in the switch.
            signalsToAdd += SIG_DALI_ADD_GROUP;

            switch (unit.type)
            {
                case DaliTypeEcg.FLUORESCENT:
                    // Adds nothing, so FLUORESCENT gives the same result as OTHER.
                    signalsToAdd += 0;
                    break;

                case DaliTypeEcg.EMERGENCY:
                    // Fixed extra amount of 32 for emergency units.
                    signalsToAdd += 32;
                    break;

                case DaliTypeEcg.LED:
                    // LED adds the value of the SIG_DALI_FADERATE constant.
                    signalsToAdd += SIG_DALI_FADERATE;
                    break;

                // OTHER, like any value not named above, leaves the base unchanged.
                case DaliTypeEcg.OTHER:
                    break;

                default:
                    break;
            }

            return signalsToAdd;
        }

        /// <summary>
        /// Returns the constant SIG_DALI_ARC_POWERLVL, the same value for every group.
        /// </summary>
        private Int32 GetSignalsToAddGroup(DaliGroup group)
        {
            return SIG_DALI_ARC_POWERLVL;
        }

        /// <summary>
        /// Returns the constant SIG_DALI_RECALL_MAXLEVEL, the same value for every binary input.
        /// </summary>
        private Int32 GetSignalsToAddBI(DaliBinaryInput bi)
        {
            return SIG_DALI_RECALL_MAXLEVEL;
        }

        #endregion

    }
}
