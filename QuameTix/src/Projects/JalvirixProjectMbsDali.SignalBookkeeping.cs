/*
 * Keeps the flat list of DALI signal objects in mExternal._dlObjects in step with ECG, group and
 * binary-input edits, and supplies the label, value-range text and register number for each
 * signal. The three CalculteIdToInsert methods find where a new unit's signals belong: they take
 * one past the highest configID of the objects that must come before it, ordered by port and then
 * by kind and index. The Delete methods remove a unit's objects through DeleteObject, highest
 * configID first. GetSignalDescriptionFromIndex and GetAllowedValues map the same signal spec
 * indices to a label and a range text. GetRegisterFromSpecIndex turns a port, unit index and spec
 * index into a register number according to mInternal.AddressMode, and NeedRecreateSignals
 * compares a project's saved version with the running application's.
 */
using QuameTix.Protocols.MB.Internal;
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.DALI.External;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using QuameTix.Protocols.MB;
using System.Windows.Forms;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectMbsDali : JalvirixProject
    {
        /// <summary>
        /// Returns the configID at which a new ECG's signals should start on the given port. It is
        /// one past the highest configID among objects on lower ports and standalone (groupIndex
        /// -1) ECG objects on this port with a lower ecgIndex.
        /// </summary>
        private int CalculteIdToInsertECG(int portIndex, DaliEcg ecg)
        {
            // Because && binds tighter than ||, the ecgIndex != -1 test applies only to the
            // same-port branch; every object on a lower port counts whatever its ecgIndex or type.
            List<DaliObject> lastOn = mExternal._dlObjects
                .Where(x => x.portIndex < portIndex || (x.groupIndex == -1 && x.portIndex == portIndex
                && x.ecgIndex < ecg.idx) && x.ecgIndex != -1).ToList();
            // Nothing comes before the new ECG, for example ECG 0 on port 0 of an empty list, so
            // its signals start at 0.
            if (lastOn.Count == 0)
            {
                return 0;
            }
            // Uses the highest configID rather than the count, so gaps in the numbering don't
            // shift the result. Example: the preceding objects hold configIDs 0 to 11, the highest
            // is 11, and 12 is returned.
            return lastOn.OrderByDescending(x => x.configID).First().configID + 1;
        }
        /// <summary>
        /// Returns the starting configID for a group's signals. It is one past the highest configID
        /// of objects on lower ports, every ECG-type object on this port whatever its index, and
        /// groups on this port with a lower group index, so groups follow all of the port's ECG
        /// signals.
        /// </summary>
        private int CalculteIdToInsertGroup(int portIndex, DaliGroup group)
        {
            // On the same port only ECG objects and lower-indexed GROUP objects count; ERROR,
            // BDCAST and BININPUTS objects there are left out of this maximum.
            List<DaliObject> lastOn = mExternal._dlObjects
                .Where(x => x.portIndex < portIndex || (x.portIndex == portIndex
                && x.type == DaliSignalType.ECG) || (x.portIndex == portIndex
                && x.type == DaliSignalType.GROUP && x.groupIndex < group.index)).ToList();
            if (lastOn.Count == 0)
            {
                return 0;
            }
            return lastOn.OrderByDescending(x => x.configID).First().configID + 1;
        }
        /// <summary>
        /// Returns the starting configID for a binary input's signals, which follow every ERROR,
        /// ECG, GROUP and BDCAST object on the same port and the lower-numbered binary inputs
        /// there. Example: port 1 holds objects up to configID 40 and binary input 0 uses 41 and
        /// 42, so inserting binary input 1 yields 43.
        /// </summary>
        private int CalculteIdToInsertBI(int portIndex, DaliBinaryInput bi)
        {
            // Example: on port 2, every object on ports 0 and 1 counts, plus port 2 objects of the
            // five listed kinds, with BININPUTS limited to biIndex below bi.index.
            List<DaliObject> lastOn = mExternal._dlObjects
                .Where(x => x.portIndex < portIndex || (x.portIndex == portIndex && x.type == DaliSignalType.ERROR)
                || (x.portIndex == portIndex && x.type == DaliSignalType.ECG) || (x.portIndex == portIndex && x.type == DaliSignalType.GROUP)
                || (x.portIndex == portIndex && x.type == DaliSignalType.BDCAST) || (x.portIndex == portIndex
                && x.type == DaliSignalType.BININPUTS && x.biIndex < bi.index)).ToList();
            if (lastOn.Count == 0)
            {
                return 0;
            }
            return lastOn.OrderByDescending(x => x.configID).First().configID + 1;
        }
        /// <summary>
        /// Removes every standalone ECG object (groupIndex -1) on the port whose ecgIndex equals
        /// index. When an explicit index is passed, newECG is not read, so only the default -1
        /// needs a real ECG.
        /// </summary>
        private void DeleteECGSignals(int portIndex, DaliEcg newECG, int index = -1)
        {
            // -1 is the sentinel meaning "use the ECG's own idx".
            if (index == -1) index = newECG.idx;
            // The matches are copied into a list and sorted by configID, descending, before the
            // loop, so DeleteObject can change _dlObjects without breaking the enumeration. Higher
            // IDs are also removed before lower ones: if DeleteObject renumbers the objects above
            // the one it removes, the IDs still waiting in this list stay valid.
            foreach (DaliObject dalO in mExternal._dlObjects.Where(x => x.portIndex == portIndex && x.groupIndex == -1
                                                                        && x.ecgIndex == index)
                                                            .ToList().OrderByDescending(x => x.configID)
                                                            .ToList())
            {
                DeleteObject(dalO.configID);
            }
        }
        /// <summary>
        /// Removes the objects on the port that are bound to this group, highest configID first, in
        /// the same way as DeleteECGSignals.
        /// </summary>
        private void DeleteGroupSignals(int portIndex, DaliGroup group)
        {
            // Only port and groupIndex are tested, so every object bound to the group is removed
            // whatever its type.
            foreach (DaliObject dalO in mExternal._dlObjects.Where(x => x.portIndex == portIndex && x.groupIndex == group.index)
                                                            .ToList().OrderByDescending(x => x.configID)
                                                            .ToList())
            {
                DeleteObject(dalO.configID);
            }
        }
        /// <summary>
        /// Removes the binary input's objects on the port, highest configID first, in the same way
        /// as the other Delete methods.
        /// </summary>
        private void DeleteBISignals(int portIndex, DaliBinaryInput bi)
        {
            // Only port and biIndex are tested, so objects of any type that carry this biIndex are
            // removed.
            foreach (DaliObject dalO in mExternal._dlObjects.Where(x => x.portIndex == portIndex && x.biIndex == bi.index)
                                                            .ToList().OrderByDescending(x => x.configID)
                                                            .ToList())
            {
                DeleteObject(dalO.configID);
            }
        }

        /// <summary>
        /// Maps a signal spec index to its display label. Indices below 100 are per-ECG signals,
        /// 6400 to 6416 the group commands, 6800 to 6816 the broadcast commands and 6900 to 6918
        /// the binary-input signals. GetAllowedValues switches on the same indices, so the two
        /// lists run in parallel, and an index neither lists gives an empty string.
        /// </summary>
        private string GetSignalDescriptionFromIndex(int signalSpecIndex, DALIFailSignalMode mode = DALIFailSignalMode.COMM_BALLAST)
        {
            switch (signalSpecIndex)
            {
                // Index 1 is the only label that depends on mode. COMM reports communication
                // errors alone, and any other mode, including the default COMM_BALLAST, adds
                // ballast and lamp failure.
                case 1:
                    if (mode == DALIFailSignalMode.COMM)
                    {
                        return "DALI Comm. Error";
                    }
                    else
                    {
                        return "DALI Comm. Error, Ballast/Lamp Failure";
                    }
                case 4:
                    return "Update All ECG Status";
                case 5:
                    return "Ballast Status";
                case 6:
                    return "Actual Level";
                case 7:
                    return "Device Type";
                case 8:
                    return "Physical Minimum Level";
                case 9:
                    return "Min Level";
                case 10:
                    return "Max Level";
                case 11:
                    return "Power On Level";
                case 12:
                    return "System Failure Level";
                case 13:
                    return "Fade Time";
                case 14:
                    return "Fade Rate";
                case 15:
                    return "Arc Power Level";
                case 16:
                    return "Arc Power Off / On";
                case 17:
                    return "Step Up / Down";
                case 18:
                    return "Recall Min Level";
                case 19:
                    return "Recall Max Level";
                case 20:
                    return "Go to Scene";
                case 21:
                    return "Store Current Level as Scene";
                case 22:
                    return "Clear/Remove Scene";
                case 24:
                    return "Set Fade Rate";
                case 23:
                    return "Set Fade Time";
                case 25:
                    return "Set Min Level";
                case 26:
                    return "Set Max Level";
                case 27:
                    return "Set Power-on Level";
                case 28:
                    return "Set System-failure Level";
                case 29:
                    return "Add to DALI Group";
                case 30:
                    return "Remove from DALI Group";
                case 31:
                    return "Multicontrol";
                case 35:
                    return "Burn-in time period";
                case 42:
                    return "Failure Status";
                case 43:
                    return "Emergency Mode";
                case 44:
                    return "Emergency Status";
                case 45:
                    return "Emergency Battery Charge";
                case 46:
                    return "Next Function Test";
                case 47:
                    return "Next Duration Test";
                case 48:
                    return "Function Test Interval";
                case 49:
                    return "Duration Test Interval";
                case 50:
                    return "Test Execution Timeout";
                case 51:
                    return "Prolong Time";
                case 52:
                    return "Duration Test Result";
                case 53:
                    return "Lamp Total Operation Time";
                case 54:
                    return "Emergency Level";
                case 55:
                    return "Emergency Min Level";
                case 56:
                    return "Emergency Max Level";
                case 57:
                    return "Rated Duration";
                case 58:
                    return "Features";
                case 59:
                    return "Lamp Emergency Time";
                case 60:
                    return "Rest";
                case 61:
                    return "Inhibit";
                case 62:
                    return "Re-Light/Reset Inhibit";
                case 63:
                    return "Start Function Test";
                case 64:
                    return "Start Duration Test";
                case 65:
                    return "Stop Test";
                case 66:
                    return "Reset Function Test Done Flag";
                case 67:
                    return "Reset Duration Test Done Flag";
                case 68:
                    return "Reset Lamp Time";
                case 69:
                    return "Store Test Execution Timeout";
                case 70:
                    return "Store Prolong Time";
                case 71:
                    return "Store Function Test Interval";
                case 72:
                    return "Store Duration Test Interval";
                case 73:
                    return "Store Emergency Level";
                case 80:
                    return "LED Failure Status";
                case 81:
                    return "Gear Type";
                case 82:
                    return "Dimming Curve";
                case 83:
                    return "Possible Operating Modes";
                case 84:
                    return "Features";
                case 85:
                    return "Reference Running";
                case 86:
                    return "Current Protector";
                case 87:
                    return "Operating Mode";
                case 88:
                    return "Fast Fade Time";
                case 89:
                    return "Min Fast Fade Time";
                case 90:
                    return "Reference System Power";
                case 91:
                    return "Enable/Disable Current Protector";
                case 92:
                    return "Select Dimming Curve";
                case 93:
                    return "Store Fast Fade Time";
                // The group commands reuse the ECG labels for indices 15 to 28 and 31, renumbered
                // from 6400 (6400 matches 15, 6414 matches 31), and add burn-in at 6415 and 6416.
                case 6400:
                    return "Arc Power Level";
                case 6401:
                    return "Arc Power Off / On";
                case 6402:
                    return "Step Down / Up";
                case 6403:
                    return "Recall Min Level";
                case 6404:
                    return "Recall Max Level";
                case 6405:
                    return "Go to Scene";
                case 6406:
                    return "Store Current Level as Scene";
                case 6407:
                    return "Clear/Remove Scene";
                case 6409:
                    return "Set Fade Rate";
                case 6408:
                    return "Set Fade Time";
                case 6410:
                    return "Set Min Level";
                case 6411:
                    return "Set Max Level";
                case 6412:
                    return "Set Power-on Level Time";
                case 6413:
                    return "Set System-failure Level";
                case 6414:
                    return "Multicontrol";
                case 6415:
                    return "Burn-in time Status";
                case 6416:
                    return "Burn-in time";
                // The broadcast commands follow the group block's layout shifted by 400; for
                // example, 6814 Broadcast Multicontrol pairs with group index 6414.
                case 6800:
                    return "Broadcast Arc Power Level";
                case 6801:
                    return "Broadcast Arc Power Off / On";
                case 6802:
                    return "Broadcast Step Up / Down";
                case 6803:
                    return "Broadcast Recall Min Level";
                case 6804:
                    return "Broadcast Recall Max Level";
                case 6805:
                    return "Broadcast Go to Scene";
                case 6806:
                    return "Broadcast Store Current Level as Scene";
                case 6807:
                    return "Broadcast Clear/Remove Scene";
                case 6809:
                    return "Broadcast Set Fade Rate";
                case 6808:
                    return "Broadcast Set Fade Time";
                case 6810:
                    return "Broadcast Set Min Level";
                case 6811:
                    return "Broadcast Set Max Level";
                case 6812:
                    return "Broadcast Set Power-on Level Time";
                case 6813:
                    return "Broadcast Set System-failure Level";
                case 6814:
                    return "Broadcast Multicontrol";
                case 6815:
                    return "Broadcast Burn-in time Status";
                case 6816:
                    return "Broadcast Burn-in time";
                // Binary-input indices 6901 to 6909 name settings, and 6910 to 6918 are the
                // matching Set commands, each 9 above the setting it writes.
                case 6900:
                    return "Binary Input Status";
                case 6901:
                    return "Binary Input Mode";
                case 6902:
                    return "Switch Configuration";
                case 6903:
                    return "Switch Level";
                case 6904:
                    return "Switch Scene";
                case 6905:
                    return "Dimmer Step Mode";
                case 6906:
                    return "Dimmer Step Time";
                case 6907:
                    return "Binary Input Target";
                case 6908:
                    return "Target Group";
                case 6909:
                    return "Target Short Address";
                case 6910:
                    return "Set Binary Input Mode";
                case 6911:
                    return "Set Switch Configuration";
                case 6912:
                    return "Set Switch Level";
                case 6913:
                    return "Set Switch Scene";
                case 6914:
                    return "Set Dimmer Step Mode";
                case 6915:
                    return "Set Dimmer Step Time";
                case 6916:
                    return "Set Binary Input Target";
                case 6917:
                    return "Set Target Group";
                case 6918:
                    return "Set Target Short Address";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Returns the value-range text shown beside a signal, keyed by the same spec indices as
        /// GetSignalDescriptionFromIndex. Each text is either a numeric range with its unit or a
        /// list of value-to-meaning pairs, and an index not listed gives an empty string.
        /// </summary>
        private string GetAllowedValues(int signalSpecIndex, DALIFailSignalMode failSignalMode = DALIFailSignalMode.COMM_BALLAST)
        {
            switch (signalSpecIndex)
            {
                // As in the label method, only index 1 depends on the mode: outside COMM, the
                // value 1 also covers ballast or lamp failure.
                case 1:
                    if (failSignalMode == DALIFailSignalMode.COMM)
                    {
                        return "[0-OK, 1-Comm. Error]";
                    }
                    else
                    {
                        return "[0-OK, 1-Comm. Error or Ballast/Lamp Failure]";
                    }
                case 4:
                    return "[0-Update Finished, 1-Trigger Update]";
                case 5:
                    // Bitfield texts list the flags from b7 down to b0, naming the meaning of each
                    // bit of the status value.
                    return "[b7-PwrCycle, b6-MissShAdd, b5-ResetSt, b4-FadeRun, b3-BallLimErr, b2-LampPwrOn, b1-LampFail, b0-BallFail]";
                case 6:
                    return "[0 to 100 %]";
                case 7:
                    return "[0-Fluorescent, 1-Emergency, 2 Discharge, 3-Halogen, 4-Incandescent, 5-Digital signal, 6-LED, 7-Switching, 8-Colour Control]";
                case 8:
                    return "[0 to 100 %]";
                case 9:
                    return "[0 to 100 %]";
                case 10:
                    return "[0 to 100 %]";
                case 11:
                    return "[0 to 100 %]";
                case 12:
                    return "[0 to 100 %]";
                case 13:
                    return "[0 to 15]";
                case 14:
                    return "[1 to 15]";
                case 15:
                    return "[0 to 100 %]";
                case 16:
                    return "[0-Off; 1-100 %]";
                case 17:
                    return "[0-Step Down, 1-Step Up]";
                case 18:
                    return "[1-Recall Min Level]";
                case 19:
                    return "[1-Recall Max Level]";
                case 20:
                    return "[0 to 15]";
                case 21:
                    return "[0 to 15]";
                case 22:
                    return "[0 to 15]";
                case 24:
                    return "[1 to 15]";
                case 23:
                    return "[0 to 15]";
                case 25:
                    return "[0 to 100 %]";
                case 26:
                    return "[0 to 100 %]";
                case 27:
                    return "[0 to 100 %]";
                case 28:
                    return "[0 to 100 %]";
                case 29:
                    return "[0 to 15]";
                case 30:
                    return "[0 to 15]";
                case 31:
                    return "[0-Off, 1-100%, 2-StpUp, 3-StpDwn, 1XX-GoScn, 2XX-StoreScn, 3XX-RmvScn, 1XXX-FdRate, 2XXX-FdTime, 3XXX-MinLvl, 4XXX-MaxLvl, 5XXX-PwrOnLvl, 6XXX-SysFailLvl]";
                case 35:
                    return "[1 to 254 hours]";
                case 42:
                    return "[b7-FunctFail, b6-DurFail, b5-DurTestDelay, b4-FunctTestDelay, b3-EmLampFail, b2-BattFail, b1-BattDurFail, b0-CircFail]";
                case 43:
                    return "[b7-HardSwOn, b6-HardInhibit, b5-DurTestProg, b4-FunctTestProg, b3-ExtdEmMode, b2-EmMode, b1-NormMode, b0-RestMode]";
                case 44:
                    return "[b7-PhysicSel, b6-Ident, b5-DurTestPend, b4-FunctTestPend, b3-BattFull, b2-DurTestDone, b1-FunctTestDone, b0-InhibitMode]";
                case 45:
                    return "[0 to 100 %]";
                case 46:
                    return "[0 to 16384 hours]";
                case 47:
                    return "[0 to 16384 weeks]";
                case 48:
                    return "[0-Disabled, 1 to 255 days]";
                case 49:
                    return "[0-Disabled, 1 to 97 days]";
                case 50:
                    return "[0 to 255 days]";
                case 51:
                    return "[0 to 127,5 minutes]";
                case 52:
                    return "[0 to 510 minutes]";
                case 53:
                    return "[0 to 1016 hours]";
                case 54:
                    return "[0 to 100 %]";
                case 55:
                    return "[0 to 100 %]";
                case 56:
                    return "[0 to 100 %]";
                case 57:
                    return "[0 to 510 minutes]";
                case 58:
                    return "[b7-RelightRestSup, b6-PhysicSelSup, b5-HardInSup, b4-AdjsEmLvl, b3-AutoTestCap, b2-SwitchMainCG, b1-MainCG, b0-IntegralEmCG]";
                case 59:
                    return "[0 to 254 hours]";
                case 60:
                    return "[1-Extinguish Lamp]";
                case 61:
                    return "[1-Start Inhibit mode]";
                case 62:
                    return "[1-Cancel Inhibit Mode]";
                case 63:
                    return "[1-Start Function Test]";
                case 64:
                    return "[1-Start Duration Test]";
                case 65:
                    return "[1-Stop Function/Duration Test]";
                case 66:
                    return "[1-Reset Function Flag]";
                case 67:
                    return "[1-Reset Duration Flag]";
                case 68:
                    return "[1-Lamp Emergency Time Reset]";
                case 69:
                    return "[0 to 255 days]";
                case 70:
                    return "[0 to 127,5 minutes]";
                case 71:
                    return "[0-Disabled, 1 to 255 days]";
                case 72:
                    return "[0-Disabled, 1 to 97 weeks]";
                case 73:
                    return "[0 to 100 %]";
                case 80:
                    return "[b7-RefMeasurFail, b6-ThermLightLvl, b5-ThermShut, b4-CurrProtAct, b3-LoadInc, b2-LoadDec, b1-OpenC, b0-ShortC]";
                case 81:
                    return "[b3-dcSuppPoss, b2-acSuppPoss, b1-LEDModInt, b0-LEDPowerSInt]";
                case 82:
                    return "[0-Standard Logarithmic Dim Curve, 1-Linear Dim Curve]";
                case 83:
                    return "[b3-HighCurrPulMod, b2-OutCurrContr, b1-AMModePoss, b0-PWMModePoss]";
                case 84:
                    return "[b7-PhysicSelSupp, b6-LightLvlRedReq, b5-ThermShutReq, b4-CurrProtActReq, b3-LoadIncReq, b2-LoadDecReq, b1-OpenCQ, b0-ShortCQ]";
                case 85:
                    return "[0-No, 1-Yes]";
                case 86:
                    return "[0-Disabled, 1-Enabled]";
                case 87:
                    return "[b4-NonLogDimCurveAct, b3-HighCurrPulModeAct, b2-OutCurrContr, b1-AMModeAct, b0-PWMModeAct]";
                case 88:
                    return "[0 to 27]";
                case 89:
                    return "[0 to 27]";
                case 90:
                    return "[1-Trigger DALI Power Referencing]";
                case 91:
                    return "[0-Disable, 1-Enable]";
                case 92:
                    return "[0-Standard Logarithmic Dim Curve, 1-Linear Dim Curve]";
                case 93:
                    return "[0 to 27]";
                case 6400:
                    return "[0 to 100 %]";
                case 6401:
                    return "[0-Off; 1-100 %]";
                case 6402:
                    return "[0-Step Down, 1-Step Up]";
                case 6403:
                    return "[1-Recall Min Level]";
                case 6404:
                    return "[1-Recall Max Level]";
                case 6405:
                    return "[0 to 15]";
                case 6406:
                    return "[0 to 15]";
                case 6407:
                    return "[0 to 15]";
                case 6409:
                    return "[1 to 15]";
                case 6408:
                    return "[0 to 15]";
                case 6410:
                    return "[0 to 100 %]";
                case 6411:
                    return "[0 to 100 %]";
                case 6412:
                    return "[0 to 100 %]";
                case 6413:
                    return "[0 to 100 %]";
                case 6414:
                    return "[0-Off, 1-100%, 2-StpUp, 3-StpDwn, 1XX-GoScn, 2XX-StoreScn, 3XX-RmvScn, 1XXX-FdRate, 2XXX-FdTime, 3XXX-MinLvl, 4XXX-MaxLvl, 5XXX-PwrOnLvl, 6XXX-SysFailLvl]";
                case 6415:
                    return "[0-Stopped, 1-Running]";
                case 6416:
                    return "[0-Stop, 1-Start]";
                case 6800:
                    return "[0 to 100 %]";
                case 6801:
                    return "[0-Off; 1-100 %]";
                case 6802:
                    return "[0-Step Down, 1-Step Up]";
                case 6803:
                    return "[1-Recall Min Level]";
                case 6804:
                    return "[1-Recall Max Level]";
                case 6805:
                    return "[0 to 15]";
                case 6806:
                    return "[0 to 15]";
                case 6807:
                    return "[0 to 15]";
                case 6809:
                    return "[1 to 15]";
                case 6808:
                    return "[0 to 15]";
                case 6810:
                    return "[0 to 100 %]";
                case 6811:
                    return "[0 to 100 %]";
                case 6812:
                    return "[0 to 100 %]";
                case 6813:
                    return "[0 to 100 %]";
                case 6814:
                    return "[0-Off, 1-100%, 2-StpUp, 3-StpDwn, 1XX-GoScn, 2XX-StoreScn, 3XX-RmvScn, 1XXX-FdRate, 2XXX-FdTime, 3XXX-MinLvl, 4XXX-MaxLvl, 5XXX-PwrOnLvl, 6XXX-SysFailLvl]";
                case 6815:
                    return "[0-Stopped, 1-Running]";
                case 6816:
                    return "[0-Stop, 1-Start]";
                case 6900:
                    return "[0-Open, 1-Closed]";
                case 6901:
                    return "[0-Disabled, 1-Switching, 2-Dimmer]";
                case 6902:
                    return "[0-Level, 1-Scene]";
                case 6903:
                    return "[0 to 100 %]";
                case 6904:
                    return "[0 to 15]";
                case 6905:
                    return "[0-Step Down, 1-Step Up]";
                case 6906:
                    return "[500 to 2000 ms]";
                case 6907:
                    return "[0-Broadcast, 1-Group, 2-Short Address]";
                case 6908:
                    return "[0 to 15]";
                case 6909:
                    return "[0 to 63]";
                case 6910:
                    return "[0-Disabled, 1-Switching, 2-Dimmer]";
                case 6911:
                    return "[0-Level, 1-Scene]";
                case 6912:
                    return "[0 to 100 %]";
                case 6913:
                    return "[0 to 15]";
                case 6914:
                    return "[0-Step Down, 1-Step Up]";
                case 6915:
                    return "[500 to 2000 ms]";
                case 6916:
                    return "[0-Broadcast, 1-Group, 2-Short Address]";
                case 6917:
                    return "[0 to 15]";
                case 6918:
                    return "[0 to 63]";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Computes the register number for one signal from the port, the unit index idx and the
        /// spec index signalIndex, using the layout selected by mInternal.AddressMode. An unhandled
        /// signal type gives -1 in FIXED and V4_COMP mode, while CUSTOM mode, unlisted modes and
        /// V4_COMP signals outside its short list give 0.
        /// </summary>
        private int GetRegisterFromSpecIndex(int portIndex, int signalIndex, int idx, DaliSignalType type, int oldAddress)
        {
            // Each port gets its own block of registers, 7000 in FIXED mode and 300 in V4_COMP
            // mode, so the port term is the block's base and the rest is an offset inside it.
            switch (mInternal.AddressMode)
            {
                // In FIXED mode port 0 starts at 0, port 1 at 7000 and port 2 at 14000.
                case MBSAddressMode.FIXED:
                    switch (type)
                    {
                        case DaliSignalType.ERROR:
                            // Integer division drops any remainder of idx /
                            // SIG_DALI_ARC_POWERONOFF before it is added to the port base.
                            return (7000 * portIndex) + (idx / SIG_DALI_ARC_POWERONOFF);
                        case DaliSignalType.ECG:
                            // Each ECG gets 100 registers, and the spec index is the offset inside
                            // them; this fits because ECG spec indices stay below 100. Example:
                            // port 1, ECG 3, signal 6 gives 7000 + 300 + 6 = 7306.
                            return (7000 * portIndex) + (100 * idx) + (signalIndex);
                        case DaliSignalType.GROUP:
                            // The stride per group is SIG_DALI_GOTO_SCENE, and the group spec
                            // index (6400 and up) is added unchanged.
                            return (7000 * portIndex) + (SIG_DALI_GOTO_SCENE * idx) + (signalIndex);
                        case DaliSignalType.BDCAST:
                            // The spec index itself is the offset: broadcast Arc Power Level
                            // (6800) lands on register 6800 on port 0 and on 13800 on port 1.
                            return (7000 * portIndex) + signalIndex;
                        case DaliSignalType.BININPUTS:
                            // Binary inputs step by SIG_DALI_SET_MINLVL per input, and their
                            // 6900-range spec index is added unchanged.
                            return (7000 * portIndex) + (SIG_DALI_SET_MINLVL * idx) + (signalIndex);
                        default:
                            return -1;
                    }
                // V4_COMP packs a few chosen signals per kind into the port's 300-register block;
                // any ECG, group or broadcast signal not listed below maps to 0.
                case MBSAddressMode.V4_COMP:
                    switch (type)
                    {
                        // Same error formula as FIXED mode, on the 300-register base.
                        case DaliSignalType.ERROR:
                            return (300 * portIndex) + (idx / SIG_DALI_ARC_POWERONOFF);
                        case DaliSignalType.ECG:
                            // ECG signals 5, 6, 15 and 31 become slots 5 to 8, and each ECG takes
                            // 4 registers, so ECG 0 uses 5 to 8, ECG 1 uses 9 to 12, and so on.
                            int nSignalIndex = signalIndex;
                            switch (signalIndex)
                            {
                                case 5:
                                    nSignalIndex = 5;
                                    break;
                                case 6:
                                    nSignalIndex = 6;
                                    break;
                                case 15:
                                    nSignalIndex = 7;
                                    break;
                                case 31:
                                    nSignalIndex = 8;
                                    break;
                                // This return leaves the whole method, not just the inner switch,
                                // so any other ECG signal gets register 0.
                                default:
                                    return 0;
                            }
                            // Example: port 1, ECG 2, signal 15 (slot 7) gives 300 + 8 + 7 = 315.
                            return (300 * portIndex) + (4 * idx) + (nSignalIndex);
                        case DaliSignalType.GROUP:
                            // Group signals 6400 and 6414 become slots 261 and 262, with 2
                            // registers per group. Group 0 uses 261 and 262, group 1 uses 263 and
                            // 264, and group 15 uses 291 and 292, just below the broadcast slots.
                            nSignalIndex = signalIndex;
                            switch (signalIndex)
                            {
                                case 6400:
                                    nSignalIndex = 261;
                                    break;
                                case 6414:
                                    nSignalIndex = 262;
                                    break;
                                default:
                                    return 0;
                            }
                            return (300 * portIndex) + (2 * idx) + (nSignalIndex);
                        case DaliSignalType.BDCAST:
                            // Broadcast signals 6800 and 6814 take the fixed slots 293 and 294 of
                            // the port's block; for example, broadcast Multicontrol on port 2 is
                            // 600 + 294 = 894.
                            nSignalIndex = signalIndex;
                            switch (signalIndex)
                            {
                                case 6800:
                                    nSignalIndex = 293;
                                    break;
                                case 6814:
                                    nSignalIndex = 294;
                                    break;
                                default:
                                    return 0;
                            }
                            return (300 * portIndex) + (nSignalIndex);
                        case DaliSignalType.BININPUTS:
                            // Binary inputs keep the FIXED-mode formula on the 300 base, so their
                            // 6900-range spec index is added unchanged.
                            return (300 * portIndex) + (SIG_DALI_SET_MINLVL * idx) + (signalIndex);
                        default:
                            return -1;
                    }
                // CUSTOM mode computes no register here and returns 0.
                case MBSAddressMode.CUSTOM:
                    return 0;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// objIndex indexes _dlObjects directly, so it must lie within the list range. The tooltip
        /// text comes from JalvirixDali, not from GetAllowedValues.
        /// </summary>
        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            // Builds a DaliObject from the list entry at objIndex and passes on its signalIndex
            // and type, so the lookup depends on both.
            DaliObject dalO = new DaliObject(mExternal._dlObjects[objIndex]);
            return JalvirixDali.GetSignalAllowedValues(dalO.signalIndex, dalO.type);
        }
        public override bool NeedRecreateSignals(Version projVersion)
        {
            // The Version constructor throws if ProductVersion can't be parsed. Version compares
            // components in order and treats a missing component as lower than any present one, so
            // "1.2" counts as older than "1.2.0".
            if (projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion))
            {
                return true;   
            }
            return false;
        }
    }
}
