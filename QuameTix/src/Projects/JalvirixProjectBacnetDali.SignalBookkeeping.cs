/*
 * Builds, positions and removes the paired BACnet and DALI signal entries of a BACnet–DALI
 * project, and rebuilds them all when a project is older than the running application. The
 * insert-position helpers place DALI entries by port and, within a port, ECG signals before group
 * signals before port-wide broadcast signals. Each helper returns one past the highest configID
 * that must come before the new block. The delete helpers select entries by port, ECG and group
 * index and pass them to DeleteObject from the highest configID down. RecreateSignals copies both
 * object lists, clears them, re-initialises every port and then its broadcast signals, and hands
 * the copies to RestoreUserConfig.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Protocols.DALI.External;
using QuameTix.Protocols.DALI;

using QuameTix.Forms;
using QuameTix.Common;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectBacnetDali : JalvirixProject
    {
        #region Private Methods
        /// <summary>
        /// Adds the fourteen broadcast signals of one port, first as BACnet objects and then as
        /// DALI objects in the same signal order. With configID -1, each list numbers its new
        /// entries from its own current count, so the two numberings can differ. With a given
        /// configID, both lists start from it, so the n-th BACnet entry and the n-th DALI entry
        /// share an ID; configID 40 gives IDs 40 to 53 on both sides.
        /// </summary>
        private void CreateSignalsWithParamsBroadcast(int portIndex, int configID)
        {
            int instanceIdInt;
            if (configID == -1)
            {
                instanceIdInt = mInternal._bacObjects.Count;
            }
            else
            {
                instanceIdInt = configID;
            }
            var mSgType = DaliSignalType.BDCAST;

            // Each call takes the current ID and post-increments it. AO entries pass a linked
            // signal constant and 255, while BO entries pass -1 and the values 2 to 5.
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_ARCPOWER_LVL, portIndex, instanceIdInt++, mSgType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_ARC_POWER_ONOFF, portIndex, instanceIdInt++, mSgType, BacnetType.BO, true, -1, 2, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_STEP_UPDOWN, portIndex, instanceIdInt++, mSgType, BacnetType.BO, true, -1, 3, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_RECALL_MINLEVEL, portIndex, instanceIdInt++, mSgType, BacnetType.BO, true, -1, 4, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_RECALL_MAXLEVEL, portIndex, instanceIdInt++, mSgType, BacnetType.BO, true, -1, 5, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_GOTO_SCENE, portIndex, instanceIdInt++, mSgType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, portIndex, instanceIdInt++, mSgType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_CLEARREMOVE_SCENE, portIndex, instanceIdInt++, mSgType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_SET_FADERATE, portIndex, instanceIdInt++, mSgType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_SET_FADETIME, portIndex, instanceIdInt++, mSgType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, 255, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_SET_MINLVL, portIndex, instanceIdInt++, mSgType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_SET_MAXLVL, portIndex, instanceIdInt++, mSgType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_SET_POWERON_LVL, portIndex, instanceIdInt++, mSgType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_SET_SYSFAILURE_LVL, portIndex, instanceIdInt++, mSgType, BacnetType.AO, true, SIG_BAC_DALI_BDCAST_SET_FADETIME, 255, true, true);

            // The counter is reset here, so DALI numbering starts over rather than continuing
            // after the last BACnet ID.
            if (configID == -1)
            {
                instanceIdInt = mExternal._dlObjects.Count;
            }
            else
            {
                instanceIdInt = configID;
            }

            // The ninth argument runs from 128 to 141, one value per signal, in the same order as
            // the BACnet block above.
            mExternal.CreateDaliObject(instanceIdInt++, portIndex, -1, -1, -1, false, true, false, 128, SIG_BAC_DALI_BDCAST_ARCPOWER_LVL, mSgType, DaliReadType.NONE);
            mExternal.CreateDaliObject(instanceIdInt++, portIndex, -1, -1, -1, false, true, false, 129, SIG_BAC_DALI_BDCAST_ARC_POWER_ONOFF, mSgType, DaliReadType.NONE);
            mExternal.CreateDaliObject(instanceIdInt++, portIndex, -1, -1, -1, false, true, false, 130, SIG_BAC_DALI_BDCAST_STEP_UPDOWN, mSgType, DaliReadType.NONE);
            mExternal.CreateDaliObject(instanceIdInt++, portIndex, -1, -1, -1, false, true, false, 131, SIG_BAC_DALI_BDCAST_RECALL_MINLEVEL, mSgType, DaliReadType.NONE);
            mExternal.CreateDaliObject(instanceIdInt++, portIndex, -1, -1, -1, false, true, false, 132, SIG_BAC_DALI_BDCAST_RECALL_MAXLEVEL, mSgType, DaliReadType.NONE);
            mExternal.CreateDaliObject(instanceIdInt++, portIndex, -1, -1, -1, false, true, false, 133, SIG_BAC_DALI_BDCAST_GOTO_SCENE, mSgType, DaliReadType.NONE);
            mExternal.CreateDaliObject(instanceIdInt++, portIndex, -1, -1, -1, false, true, false, 134, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, mSgType, DaliReadType.NONE);
            mExternal.CreateDaliObject(instanceIdInt++, portIndex, -1, -1, -1, false, true, false, 135, SIG_BAC_DALI_BDCAST_CLEARREMOVE_SCENE, mSgType, DaliReadType.NONE);
            mExternal.CreateDaliObject(instanceIdInt++, portIndex, -1, -1, -1, false, true, false, 136, SIG_BAC_DALI_BDCAST_SET_FADERATE, mSgType, DaliReadType.NONE);
            mExternal.CreateDaliObject(instanceIdInt++, portIndex, -1, -1, -1, false, true, false, 137, SIG_BAC_DALI_BDCAST_SET_FADETIME, mSgType, DaliReadType.NONE);
            mExternal.CreateDaliObject(instanceIdInt++, portIndex, -1, -1, -1, false, true, false, 138, SIG_BAC_DALI_BDCAST_SET_MINLVL, mSgType, DaliReadType.NONE);
            mExternal.CreateDaliObject(instanceIdInt++, portIndex, -1, -1, -1, false, true, false, 139, SIG_BAC_DALI_BDCAST_SET_MAXLVL, mSgType, DaliReadType.NONE);
            mExternal.CreateDaliObject(instanceIdInt++, portIndex, -1, -1, -1, false, true, false, 140, SIG_BAC_DALI_BDCAST_SET_POWERON_LVL, mSgType, DaliReadType.NONE);
            mExternal.CreateDaliObject(instanceIdInt++, portIndex, -1, -1, -1, false, true, false, 141, SIG_BAC_DALI_BDCAST_SET_SYSFAILURE_LVL, mSgType, DaliReadType.NONE);
        }
        /// <summary>
        /// Returns how many extra signals an ECG of this type needs on top of
        /// SIG_BAC_DALI_EMG_MODE. An EMERGENCY unit gives SIG_BAC_DALI_EMG_MODE + 32, and an LED
        /// unit gives SIG_BAC_DALI_EMG_MODE + SIG_BAC_DALI_STEP_UPDOWN.
        /// </summary>
        private int GetSignalsToAddECG(int portIndex, DaliEcg unit)
        {
            int extraSign = 0;
            extraSign += SIG_BAC_DALI_EMG_MODE;
            // FLUORESCENT and OTHER add nothing, and there is no default, so any type not listed
            // also leaves the base count unchanged.
            switch (unit.type)
            {
                case DaliTypeEcg.FLUORESCENT: extraSign += 0; break;
                case DaliTypeEcg.EMERGENCY: extraSign += 32; break;
                case DaliTypeEcg.LED: extraSign += SIG_BAC_DALI_STEP_UPDOWN; break;
                case DaliTypeEcg.OTHER: break;
            }
            return extraSign;
        }
        /// <summary>
        /// A group always needs a fixed count, independent of the group or its port.
        /// </summary>
        private int GetSignalsToAddGroup()
        {
            return SIG_BAC_DALI_STEP_UPDOWN;
        }
        /// <summary>
        /// Finds the configID at which a new ECG's DALI entries should be inserted, so that they
        /// follow every entry that must precede them.
        /// </summary>
        private int CalculteIdToInsertECG(int portIndex, DaliEcg ecg)
        {
            // Entries that precede the ECG are all entries on earlier ports, plus ECG-level
            // entries (groupIndex -1, ecgIndex not -1) on the same port with a lower ECG index.
            // Group and broadcast entries of the same port are excluded, so ECG blocks sit before
            // them.
            var list = mExternal._dlObjects.Where(x => x.portIndex < portIndex ||
                                                              ((x.groupIndex == -1) && (x.portIndex == portIndex) && (x.ecgIndex < ecg.idx)
                                                               && (x.ecgIndex != -1))).ToList();
            // With nothing before it, the new block starts at configID 0.
            if (list.Count == 0) return 0;
            // Takes the highest preceding configID plus one. If the preceding entries end at
            // configID 20, insertion starts at 21.
            return list.OrderByDescending(x => x.configID).First().configID + 1;
        }
        /// <summary>
        /// Finds the insert configID for a group's DALI entries, using the same highest-plus-one
        /// rule as the ECG variant.
        /// </summary>
        private int CalculteIdToInsertGroup(int portIndex, DaliGroup group)
        {
            // Because && binds tighter than ||, same-port entries match when they belong to any
            // ECG, or when they are group entries with a lower group index. A group block
            // therefore lands after all ECG blocks of its port and after lower-numbered groups.
            var list = mExternal._dlObjects.Where(x => (x.portIndex < portIndex) || ((x.portIndex == portIndex) &&
                                                            ((x.ecgIndex != -1) || (x.groupIndex < group.index)
                                                            && (x.groupIndex != -1)))).ToList();
            if (list.Count == 0) return 0;
            return list.OrderByDescending(x => x.configID).First().configID + 1;
        }
        private int CalculteIdToInsertBroadcast(int portIndex)
        {
            // Broadcast entries follow everything on this and every earlier port, so every entry
            // with portIndex up to this port counts as preceding.
            var list = mExternal._dlObjects.Where(x => x.portIndex <= portIndex).ToList();
            if (list.Count == 0) return 0;
            return list.OrderByDescending(x => x.configID).First().configID + 1;
        }
        /// <summary>
        /// Removes one ECG's DALI entries on a port. The ECG index comes from index, or from
        /// newECG.idx when index is -1.
        /// </summary>
        private void DeleteECGSignals(int portIndex, DaliEcg newECG, int index = -1)
        {
            // A real ECG index matches only that ECG's own entries (groupIndex -1). An index of -1
            // instead matches every group entry on the port, because group entries carry ecgIndex
            // -1 and a group index.
            bool SelectInd(int idx, DaliObject x) => ((x.portIndex == portIndex) && (x.ecgIndex == idx) && ((idx != -1 && x.groupIndex == -1) || (idx == -1 && x.groupIndex != -1)));
            int indArg = index;
            if (indArg == -1)
            {
                indArg = newECG.idx;
            }
            // The matches are materialised into a list before the loop, so the loop does not
            // enumerate _dlObjects while DeleteObject runs. Deletion proceeds from the highest
            // configID down.
            foreach (var item in mExternal._dlObjects.Where(x => SelectInd(indArg, x)).ToList().OrderByDescending(x => x.configID).ToList())
            {
                this.DeleteObject(item.configID);
            }
        }
        private void DeleteBroadcastSignals(int portIndex)
        {
            // Selects the port-wide entries (no ECG, no group) of port p, but leaves STATUS-type
            // entries in place.
            bool SelectInd(int p, DaliObject x) => ((x.ecgIndex == -1) && (x.groupIndex == -1) && !(x.type == DaliSignalType.STATUS) && (x.portIndex == p));
            int portIndexArg = portIndex;
            foreach (var item in mExternal._dlObjects.Where(x => SelectInd(portIndexArg, x)).ToList().OrderByDescending(x => x.configID).ToList())
            {
                this.DeleteObject(item.configID);
            }
        }
        private void DeleteGroupSignals(int portIndex, DaliGroup group)
        {
            // Selects only the entries of this one group on this port; ECG entries are excluded by
            // requiring ecgIndex -1.
            bool SelectInd(DaliGroup f, DaliObject x) => ((x.portIndex == portIndex) && (((x.ecgIndex == -1) && (x.groupIndex == f.index))));
            DaliGroup groupArg = group;
            foreach (var item in mExternal._dlObjects.Where(x => SelectInd(groupArg, x)).ToList().OrderByDescending(x => x.configID).ToList())
            {
                this.DeleteObject(item.configID);
            }
        }
        /// <summary>
        /// Maps a signal spec index to the range or bit-layout text of its allowed values. Any
        /// index not listed returns an empty string.
        /// </summary>
        private string GetAllowedValues(int signalSpecIndex, DALIFailSignalMode failSignalMode = DALIFailSignalMode.COMM_BALLAST)
        {
            switch (signalSpecIndex)
            {
                // Only index 0 depends on failSignalMode; for COMM_BALLAST its text also covers
                // ballast or lamp failures.
                case 0: if (failSignalMode != DALIFailSignalMode.COMM_BALLAST) return "[0-OK, 1-Comm. Error]";
                    else return "[0-OK, 1-Comm. Error or Ballast/Lamp Failure]";
                case 1: return "[0-Update Finished, 1-Trigger Update]";
                case 2: return "[b7-PwrCycle, b6-MissShAdd, b5-ResetSt, b4-FadeRun, b3-BallLimErr, b2-LampPwrOn, b1-LampFail, b0-BallFail]";
                case 3: return "[0 to 100 %]";
                case 4: return "[0-Fluorescent, 1-Emergency, 2 Discharge, 3-Halogen, 4-Incandescent, 5-Digital signal, 6-LED, 7-Switching, 8-Colour Control]";
                case 5: return "[0 to 100 %]";
                case 6: return "[0 to 100 %]";
                case 7: return "[0 to 100 %]";
                case 8: return "[0 to 100 %]";
                case 9: return "[0 to 100 %]";
                case 10: return "[0 to 15]";
                case 11: return "[1 to 15]";
                case 12: return "[0 to 100 %]";
                case 13: return "[0-Off; 1-100 %]";
                case 14: return "[0-Step Down, 1-Step Up]";
                case 15: return "[1-Recall Min Level]";
                case 16: return "[1-Recall Max Level]";
                case 17: return "[0 to 15]";
                case 18: return "[0 to 15]";
                case 19: return "[0 to 15]";
                // Indexes 105 and 106 sit out of numeric order, which has no effect on which case
                // a switch selects.
                case 105: return "[0 to 15]";
                case 106: return "[0 to 15]";
                case 20: return "[0 to 15]";
                case 21: return "[1 to 15]";
                case 22: return "[0 to 100 %]";
                case 23: return "[0 to 100 %]";
                case 24: return "[0 to 100 %]";
                case 25: return "[0 to 100 %]";
                case 26: return "[1 to 254 hours]";
                case 27: return "[b7-FunctFail, b6-DurFail, b5-DurTestDelay, b4-FunctTestDelay, b3-EmLampFail, b2-BattFail, b1-BattDurFail, b0-CircFail]";
                case 28: return "[b7-HardSwOn, b6-HardInhibit, b5-DurTestProg, b4-FunctTestProg, b3-ExtdEmMode, b2-EmMode, b1-NormMode, b0-RestMode]";
                case 29: return "[b7-PhysicSel, b6-Ident, b5-DurTestPend, b4-FunctTestPend, b3-BattFull, b2-DurTestDone, b1-FunctTestDone, b0-InhibitMode]";
                case 30: return "[0 to 100 %]";
                case 31: return "[0 to 16384 hours]";
                case 32: return "[0 to 16384 hours]";
                case 33: return "[0-Disabled, 1 to 255 days]";
                case 34: return "[0-Disabled, 1 to 97 weeks]";
                case 35: return "[0 to 255 days]";
                case 36: return "[0 to 127,5 minutes]";
                case 37: return "[0 to 510 minutes]";
                case 38: return "[0 to 1016 hours]";
                case 39: return "[0 to 100 %]";
                case 40: return "[0 to 100 %]";
                case 41: return "[0 to 100 %]";
                case 42: return "[0 to 510 minutes]";
                case 43: return "[b7-RelightRestSup, b6-PhysicSelSup, b5-HardInSup, b4-AdjsEmLvl, b3-AutoTestCap, b2-SwitchMainCG, b1-MainCG, b0-IntegralEmCG]";
                case 44: return "[0 to 254 hours]";
                case 45: return "[1-Extinguish Lamp]";
                case 46: return "[1-Start Inhibit mode]";
                case 47: return "[1-Cancel Inhibit Mode]";
                case 48: return "[1-Start Function Test]";
                case 49: return "[1-Start Duration Test]";
                case 50: return "[1-Stop Function/Duration Test]";
                case 51: return "[1-Reset Function Flag]";
                case 52: return "[1-Reset Duration Flag]";
                case 53: return "[1-Lamp Emergency Time Reset]";
                case 54: return "[0 to 255 days]";
                case 55: return "[0 to 127,5 minutes]";
                case 56: return "[0-Disabled, 1 to 255 days]";
                case 57: return "[0-Disabled, 1 to 97 weeks]";
                case 58: return "[0 to 100 %]";
                case 59: return "[b7-RefMeasurFail, b6-ThermLightLvl, b5-ThermShut, b4-CurrProtAct, b3-LoadInc, b2-LoadDec, b1-OpenC, b0-ShortC]";
                case 60: return "[b3-dcSuppPoss, b2-acSuppPoss, b1-LEDModInt, b0-LEDPowerSInt]";
                case 61: return "[0-Standard Logarithmic Dim Curve, 1-Linear Dim Curve]";
                case 62: return "[b3-HighCurrPulMod, b2-OutCurrContr, b1-AMModePoss, b0-PWMModePoss]";
                case 63: return "[b7-PhysicSelSupp, b6-LightLvlRedReq, b5-ThermShutReq, b4-CurrProtActReq, b3-LoadIncReq, b2-LoadDecReq, b1-OpenCQ, b0-ShortCQ]";
                case 64: return "[0-No, 1-Yes]";
                case 65: return "[0-Disabled, 1-Enabled]";
                case 66: return "[b4-NonLogDimCurveAct, b3-HighCurrPulModeAct, b2-OutCurrContr, b1-AMModeAct, b0-PWMModeAct]";
                case 67: return "[0 to 27]";
                case 68: return "[0 to 27]";
                case 69: return "[1-Trigger DALI Power Referencing]";
                case 70: return "[0-Disable, 1-Enable]";
                case 71: return "[0-Standard Logarithmic Dim Curve, 1-Linear Dim Curve]";
                case 72: return "[0 to 27]";
                case 73: return "[0 to 100 %]";
                case 74: return "[0-Off; 1-100 %]";
                case 75: return "[0-Step Down, 1-Step Up]";
                case 76: return "[1-Recall Min Level]";
                case 77: return "[1-Recall Max Level]";
                case 78: return "[0 to 15]";
                case 79: return "[0 to 15]";
                case 80: return "[0 to 15]";
                case 81: return "[0 to 15]";
                case 82: return "[1 to 15]";
                case 83: return "[0 to 100 %]";
                case 84: return "[0 to 100 %]";
                case 85: return "[0 to 100 %]";
                case 86: return "[0 to 100 %]";
                case 87: return "[0-Stopped, 1-Running]";
                case 88: return "[0-Stop, 1-Start]";
                case 89: return "[0 to 100 %]";
                case 90: return "[0-Off; 1-100 %]";
                case 91: return "[0-Step Down, 1-Step Up]";
                case 92: return "[1-Recall Min Level]";
                case 93: return "[1-Recall Max Level]";
                case 94: return "[0 to 15]";
                case 95: return "[0 to 15]";
                case 96: return "[0 to 15]";
                case 97: return "[0 to 15]";
                case 98: return "[1 to 15]";
                case 99: return "[0 to 100 %]";
                case 100: return "[0 to 100 %]";
                case 101: return "[0 to 100 %]";
                case 102: return "[0 to 100 %]";
                case 103: return "[0-Stopped, 1-Running]";
                case 104: return "[0-Stop, 1-Start]";
                default: return "";
            }

        }
        #endregion

        #region Public Methods
        /// <summary>
        /// objIndex is a position in _dlObjects, not a configID. The tooltip text comes from
        /// JalvirixDali.GetSignalAllowedValues for the entry's signal index and type, not from
        /// GetAllowedValues above.
        /// </summary>
        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            // Works on a DaliObject built by the copy constructor rather than on the stored entry
            // itself.
            DaliObject item = new DaliObject(mExternal._dlObjects[objIndex]);
            return JalvirixDali.GetSignalAllowedValues(item.signalIndex, item.type);
        }
        public override bool NeedRecreateSignals(Version projVersion)
        {
            if (projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion))
            {
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Rebuilds both signal lists from scratch for the current application and then re-applies
        /// the user's earlier settings.
        /// </summary>
        public override void RecreateSignals(Version projVersion)
        {
            // Conversions and state texts are set up first, before any signals are created.
            InitializeConversions();
            InitializeStateTexts();

            // The copies must be taken before the Clear calls below, or RestoreUserConfig would
            // have nothing left to restore from.
            var oldBacnetSignals = mInternal._bacObjects.ToList();
            var oldDaliSignals = mExternal._dlObjects.ToList();

            mInternal._bacObjects.Clear();
            mExternal._dlObjects.Clear();

            // Each port is initialised with its index and a true flag packed into the event
            // arguments.
            for (int i = 0; i < mExternal._portsCount; i++)
            {
                this.InitializeSinglePort(mExternal._portsList[i], new MyEventArgs(new object[] { mExternal._portsList[i].index, true }));
            }
            // Broadcast signals are added in a second pass, only after every port has been
            // initialised.
            for (int i = 0; i < mExternal._portsCount; i++)
            {
                InitializeBroadcastSignals(mExternal._portsList[i]);
            }

            // Receives the pre-rebuild copies of both lists so that earlier settings can be
            // carried over to the new entries.
            RestoreUserConfig(oldBacnetSignals, oldDaliSignals);
        }
        #endregion
    }
}
