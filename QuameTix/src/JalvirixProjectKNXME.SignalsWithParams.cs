/*
 * Builds the full signal set for one controller group in two passes that must stay in step. The
 * first pass calls CreateKNXMEObject once for each signal that the group's type and the option
 * objects call for. The second pass calls mExternal.CreateMEObject for the same signals, in the
 * same order and under the same conditions, and passes each signal constant again as its ninth
 * argument. Both passes number their objects with one running counter, sigID, which is reset
 * between the passes, so a call's position in the sequence decides the id it gets.
 */
using System.Windows;
using System.Windows.Forms;
using MetroFramework.Controls;
using System.Xml.Serialization;
using ClosedXML;
using ClosedXML.Excel;

namespace QuameTix
{
    partial class JalvirixProjectKNXME : JalvirixProject
    {
        /// <summary>
        /// Adds every signal for group on controller index g50Index to both the internal and the
        /// external object lists, and returns nothing. Six group.type values are tested (G50, FU,
        /// LC, BU, WH, CEH). A type that matches none of them still gets every signal that is not
        /// gated on a type test. With configID left at -1, new objects are appended after the
        /// existing ones; any other value makes both passes number from that value. tempSensor is
        /// read only through its enabled flag, and compatibility is only compared with
        /// CompatibilityMode.NONE.
        /// </summary>
        private void CreateSignalsWithParams(int g50Index, ControllerModel controllerModel, CompatibilityMode compatibility, MEGroup group,
            OperatingMode opMode, FanSpeed fanSpeed, KNXTempSensor tempSensor,
            VanePosition vanePos, int configID = -1)
        {
            // Running id for the object being created. Every internal call passes sigID++, so each
            // call receives the current value and the counter then moves on by one. Adding,
            // removing or reordering any call shifts the id of every signal created after it.
            int sigID;

            // With the default configID of -1, numbering continues from the size of
            // mInternal._knxObjects. An internal list holding 40 objects makes this group's first
            // signal id 40, the second 41, and so on. Any other configID, including 0, is used as
            // the first id as given, and nothing checks it against ids already in the list.
            if (configID == -1)
                sigID = mInternal._knxObjects.Count;
            else
                sigID = configID;

            /************************************************************************************************
            *   Add the standard signals to the JalvirixBox MAPS project
            *************************************************************************************************/
            CreateKNXMEObject(group.idx, g50Index, 0, sigID++, false, true, 0, false, false, -1, false);
            // The first two signals are created for every group type, before any type test. In
            // most pairs below, the first call passes false as the fifth argument and the second
            // passes true. Within a pair, usually only the signal constant, that flag and the
            // tenth argument differ.
            CreateKNXMEObject(group.idx, g50Index, 1, sigID++, true, true, 0, false, false, -1, false);

            // Operating-mode signals for G50 and FU groups. Several independent choices add to
            // this block: the encoding in opMode.selDPT, the two extra encodings gated by
            // dpt1100Enabled and dpt5001Enabled, and the per-mode bit objects. The setback-mode
            // objects follow when the controller model allows them.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                // At most one mode pair is added, chosen by opMode.selDPT. If selDPT holds a value
                // other than the three tested, no pair is created here and the counter does not
                // move. Later blocks shift accordingly: for a G50 group starting at id 40,
                // DPT_20105 gives mode signals 42 and 43, but with no match the next block starts
                // at 42.
                if (opMode.selDPT == Base_DPT_HVAC.DPT_20105)
                {
                    CreateKNXMEObject(group.idx, g50Index, 2, sigID++, false, true, 0, false, false, 0, false);
                    CreateKNXMEObject(group.idx, g50Index, 3, sigID++, true, true, 0, false, false, -1, false);
                }
                else if (opMode.selDPT == Base_DPT_HVAC.DPT_5X)
                {
                    CreateKNXMEObject(group.idx, g50Index, 4, sigID++, false, true, 0, false, false, SIG_KNX_ME_S_SBACK_COOLMODE_IC, false);
                    CreateKNXMEObject(group.idx, g50Index, 5, sigID++, true, true, 0, false, false, -1, false);
                }
                else if (opMode.selDPT == Base_DPT_HVAC.DPT_5X_LEG_ME)
                {
                    CreateKNXMEObject(group.idx, g50Index, 6, sigID++, false, true, 0, false, false, SIG_KNX_ME_S_AUTOMODE_LS, false);
                    CreateKNXMEObject(group.idx, g50Index, 7, sigID++, true, true, 0, false, false, -1, false);
                }
                // This flag is independent of selDPT, so a group can carry both pairs. With selDPT
                // DPT_20105 and this flag set, the group has four mode signals, at ids start+2
                // through start+5.
                if (opMode.dpt1100Enabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, 8, sigID++, false, true, 0, false, false, 5, false);
                    CreateKNXMEObject(group.idx, g50Index, 9, sigID++, true, true, 0, false, false, -1, false);
                }
                // Both calls of this pair pass false as the fifth argument, where the neighbouring
                // pairs pass false and then true.
                if (opMode.dpt5001Enabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, 10, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, 11, sigID++, false, true, 0, false, false, -1, false);
                }
                // With both bitControl and bitStatus set, the objects alternate between a fifth
                // argument of false and true. The last two (S_AUTOHEATMODE_IC and
                // S_AUTOCOOLMODE_IC) are both true, which makes twelve objects in all. The
                // single-flag branches below split this set: bitControl alone creates the five
                // false-flag objects and bitStatus alone the seven true-flag ones, each in the
                // same relative order.
                if (opMode.bitControl && opMode.bitStatus)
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
                else if (opMode.bitControl)
                {
                    // bitControl without bitStatus: the false-flag half of the twelve-object set,
                    // in its original order. A group with control bits only therefore uses five
                    // ids here.
                    CreateKNXMEObject(group.idx, g50Index, 12, sigID++, false, true, 0, false, false, 6, false);
                    CreateKNXMEObject(group.idx, g50Index, 14, sigID++, false, true, 0, false, false, 7, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_COOLMODE_IC, sigID++, false, true, 0, false, false, 8, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANMODE_IC, sigID++, false, true, 0, false, false, 9, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_DRYMODE_IC, sigID++, false, true, 0, false, false, 10, false);
                }
                else if (opMode.bitStatus)
                {
                    // bitStatus without bitControl: the seven true-flag objects, including the two
                    // auto-mode objects that have no counterpart in the control-only set. If
                    // neither flag is set, none of the three branches runs and no bit objects are
                    // created.
                    CreateKNXMEObject(group.idx, g50Index, 13, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_HEATMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_COOLMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_DRYMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_AUTOHEATMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_AUTOCOOLMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                }
                // Setback-mode objects need both opMode.enableSetback and a controller model of
                // AE_200 or EB_50GU; with any other model the flag alone adds nothing. The same
                // pair of conditions gates the setback pair created after the error signals, so
                // those two objects appear or vanish together with these four.
                if (opMode.enableSetback)
                {
                    if (controllerModel == ControllerModel.AE_200 || controllerModel == ControllerModel.EB_50GU)
                    {
                        // Four objects in a row. Only the first passes false as the fifth
                        // argument, so three true-flag objects follow one false-flag object,
                        // unlike the alternating pattern above.
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SBACKMODE_IC, sigID++, false, true, 0, false, false, 13, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SBACKMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SBACK_HEATMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SBACK_COOLMODE_IC, sigID++, true, true, 0, false, false, -1, false);
                    }
                }
            }
            // LC groups get one fixed mode pair instead of the encodings above, then bit objects
            // under the same three-way bitControl/bitStatus split over three modes. That gives
            // six, three or three objects. For LC groups, opMode.selDPT, dpt1100Enabled,
            // dpt5001Enabled and enableSetback are never read.
            if (group.type == MEGroupType.LC)
            {
                // The fixed LC mode pair is created whatever the bit flags say, so an LC group
                // with both bit flags off still uses these two ids.
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_MODE_LS, sigID++, false, true, 0, false, false, -1, false);
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_MODE_LS, sigID++, true, true, 0, false, false, -1, false);
                // Same shape as the G50/FU bit objects: with both flags, each false-flag object is
                // directly followed by its true-flag partner; with one flag, only the matching
                // half is created.
                if (opMode.bitControl && opMode.bitStatus)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_AUTOMODE_LS, sigID++, false, true, 0, false, false, 6, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_AUTOMODE_LS, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_RECOVMODE_LS, sigID++, false, true, 0, false, false, 7, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_RECOVMODE_LS, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_BYPASSMODE_LS, sigID++, false, true, 0, false, false, 10, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_BYPASSMODE_LS, sigID++, true, true, 0, false, false, -1, false);
                }
                else if (opMode.bitControl)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_AUTOMODE_LS, sigID++, false, true, 0, false, false, 6, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_RECOVMODE_LS, sigID++, false, true, 0, false, false, 7, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_BYPASSMODE_LS, sigID++, false, true, 0, false, false, 10, false);
                }
                else if (opMode.bitStatus)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_AUTOMODE_LS, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_RECOVMODE_LS, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_BYPASSMODE_LS, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            // BU, WH and CEH groups share one set of mode signals: a fixed pair followed by five
            // bit modes, giving ten bit objects with both flags and five with either one. These
            // three types are treated identically throughout the method, except for the
            // outdoor-temperature signal, which only CEH can receive.
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_MODE_ATW, sigID++, false, true, 0, false, false, -1, false);
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_MODE_ATW, sigID++, true, true, 0, false, false, -1, false);
                // Same three-way split as for the other group types; the order here is HWATERMODE,
                // HEATMODE, COOLMODE, ECOMODE, FREEZEMODE.
                if (opMode.bitControl && opMode.bitStatus)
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
                else if (opMode.bitControl)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_HWATERMODE_ATW, sigID++, false, true, 0, false, false, 6, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_HEATMODE_ATW, sigID++, false, true, 0, false, false, 7, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_COOLMODE_ATW, sigID++, false, true, 0, false, false, 8, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_ECOMODE_ATW, sigID++, false, true, 0, false, false, 10, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FREEZEMODE_ATW, sigID++, false, true, 0, false, false, 9, false);
                }
                else if (opMode.bitStatus)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_HWATERMODE_ATW, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_HEATMODE_ATW, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_COOLMODE_ATW, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_ECOMODE_ATW, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FREEZEMODE_ATW, sigID++, true, true, 0, false, false, -1, false);
                }
            }

            // Fan-speed signals apply to G50, LC and FU groups, not to BU, WH or CEH. Two
            // different values share the name: the fanSpeed parameter supplies the encoding and
            // flags, while group.fanSpeed is the number compared against 0 to 4 below.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.LC) || (group.type == MEGroupType.FU))
            {
                // The encoded pair needs group.fanSpeed to be exactly 4, 3 or 2. A value of 0, 1
                // or anything above 4 creates no pair in this branch, but the bit objects and the
                // auto pair below can still appear.
                if (fanSpeed.dpt == DPTFanSpeed.DPT_VALUE1)
                {
                    // Worked count: with group.fanSpeed 4, DPT_VALUE1, both bit flags and
                    // autoEnabled, the fan block uses 2 + 8 + 2 = 12 ids. With group.fanSpeed 2
                    // and the same options, it uses 2 + 4 + 2 = 8.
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
                else if (fanSpeed.dpt == DPTFanSpeed.DPT_SCALE)
                {
                    // Same exact-match rule as the DPT_VALUE1 branch, choosing among the SCALE4,
                    // SCALE3 and SCALE2 constants. If fanSpeed.dpt is neither tested value, no
                    // encoded fan pair is created.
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
                // The bit objects grow with group.fanSpeed through cumulative thresholds, not
                // exact matches. Above 1 adds speeds 1 and 2, above 2 adds speed 3, and above 3
                // adds speed 4. With both flags, group.fanSpeed 3 gives four plus two objects, six
                // in all; 5 gives all eight, even though no encoded pair exists for 5; 1 or 0
                // gives none.
                if (fanSpeed.bitControl && fanSpeed.bitStatus)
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
                else if (fanSpeed.bitControl)
                {
                    // Control-only variant of the thresholds above: group.fanSpeed 4 gives four
                    // objects and 2 gives two.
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
                else if (fanSpeed.bitStatus)
                {
                    // Status-only variant; the thresholds and order match the control-only branch.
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
                // The auto pair needs fanSpeed.autoEnabled and a group.fanSpeed other than zero. A
                // group with group.fanSpeed 1 can therefore get the auto pair while getting no
                // encoded or bit objects, and a negative value also passes this test.
                if (fanSpeed.autoEnabled && group.fanSpeed != 0)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FANSPEED_AUTO, sigID++, false, true, 0, false, false, 3, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FANSPEED_AUTO, sigID++, true, true, 0, false, false, -1, false);
                }
            }

            // Vane-position signals exist for G50 groups only. FU, LC and the BU/WH/CEH types skip
            // the whole block, so vanePos is never read for them.
            if ((group.type == MEGroupType.G50))
            {
                // One encoded vane pair, chosen by vanePos.dpt; any other dpt value adds none.
                if (vanePos.dpt == DPTVanePosition.DPT_VALUE1)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_ENUM, sigID++, false, true, 0, false, false, 2, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_ENUM, sigID++, true, true, 0, false, false, -1, false);
                }
                else if (vanePos.dpt == DPTVanePosition.DPT_SCALE)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_SCALE, sigID++, false, true, 0, false, false, SIG_KNX_ME_S_AUTOHEATMODE_IC, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_SCALE, sigID++, true, true, 0, false, false, -1, false);
                }
                // vanePos.autoEnabled is read twice in this block. Here it adds the auto pair, and
                // after the bit objects it adds the swing pair, so enabling it costs four ids,
                // split on either side of the bit objects.
                if (vanePos.autoEnabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_AUTO, sigID++, false, true, 0, false, false, 3, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_AUTO, sigID++, true, true, 0, false, false, -1, false);
                }
                // Same three-way split as the mode and fan bit objects, over five vane positions:
                // ten objects with both flags and five with either one.
                if (vanePos.bitControl && vanePos.bitStatus)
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
                else if (vanePos.bitControl)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_HORIZ, sigID++, false, true, 0, false, false, 7, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_POS2, sigID++, false, true, 0, false, false, 10, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_POS3, sigID++, false, true, 0, false, false, 9, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_POS4, sigID++, false, true, 0, false, false, 8, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_VERT, sigID++, false, true, 0, false, false, SIG_KNX_ME_C_SBACKMODE_IC, false);
                }
                else if (vanePos.bitStatus)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_HORIZ, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_POS2, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_POS3, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_POS4, sigID++, true, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_VERT, sigID++, true, true, 0, false, false, -1, false);
                }
                // Second use of vanePos.autoEnabled. The swing pair comes after the bit objects,
                // so its ids depend on how many bit objects were created. With an encoded pair,
                // autoEnabled and both bit flags, the G50 vane block uses 2 + 2 + 10 + 2 = 16 ids.
                if (vanePos.autoEnabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_VANEPOS_SWING, sigID++, false, true, 0, false, false, 4, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_VANEPOS_SWING, sigID++, true, true, 0, false, false, -1, false);
                }
            }

            // Setpoint pair in two constant families: the _IC constants for G50 and FU, the plain
            // ones for BU, WH and CEH. LC groups and unmatched types get neither pair.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SETPOINT_IC, sigID++, false, true, 0, false, false, -1, false);
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SETPOINT_IC, sigID++, true, true, 0, false, false, -1, false);
            }
            else if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SETPOINT, sigID++, false, true, 0, false, false, -1, false);
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SETPOINT, sigID++, true, true, 0, false, false, -1, false);
            }

            // Ambient-temperature status for every type except LC, including types that match no
            // other test.
            if (group.type != MEGroupType.LC)
            {
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_AMBTEMP, sigID++, true, true, 0, false, false, -1, false);
            }
            // The second ambient-temperature object is created only when tempSensor.enabled is
            // set, and only for G50 and FU. It has no partner, so it uses a single id.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                if (tempSensor.enabled)
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_AMBTEMP, sigID++, false, true, 0, false, false, -1, false);
                }
            }
            // Operating-status pair for G50 groups only. FU shares most G50 blocks, but not this
            // one or the vane block.
            if (group.type == MEGroupType.G50)
            {
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_OPSTATUS_LS, sigID++, false, true, 0, false, false, -1, false);
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_OPSTATUS_LS, sigID++, true, true, 0, false, false, -1, false);
            }

            // These two disable pairs are created for every group type, with no condition.
            CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_ONOFF_DIS, sigID++, false, true, 0, false, false, -1, false);
            CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_ONOFF_DIS, sigID++, true, true, 0, false, false, -1, false);

            CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_OPMODE_DIS, sigID++, false, true, 0, false, false, -1, false);
            CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_OPMODE_DIS, sigID++, true, true, 0, false, false, -1, false);

            // The setpoint-disable pair follows the same rule as the ambient-temperature status:
            // every type except LC.
            if (group.type != MEGroupType.LC)
            {
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_DIS, sigID++, false, true, 0, false, false, -1, false);
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_DIS, sigID++, true, true, 0, false, false, -1, false);
            }

            // Filter-disable pair for G50 and FU only. LC still receives the filter status and
            // reset objects at the end of this pass.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_FILTER_DIS, sigID++, false, true, 0, false, false, -1, false);
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_FILTER_DIS, sigID++, true, true, 0, false, false, -1, false);
            }

            // Five objects created for every group: OPTIME, GROUPERR, GROUPERRCODE, GROUPERRRST
            // and MODEL. Only GROUPERRRST passes false as the fifth argument.
            CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_OPTIME, sigID++, true, true, 0, false, false, -1, false);

            CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_GROUPERR, sigID++, true, true, 0, false, false, -1, false);
            CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_GROUPERRCODE, sigID++, true, true, 0, false, false, -1, false);
            CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_GROUPERRRST, sigID++, false, true, 0, false, false, -1, false);
            CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_MODEL, sigID++, true, true, 0, false, false, -1, false);

            // Setback pair, gated exactly like the setback-mode objects earlier: G50 or FU,
            // opMode.enableSetback, and an AE_200 or EB_50GU controller.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                if (opMode.enableSetback)
                {
                    if (controllerModel == ControllerModel.AE_200 || controllerModel == ControllerModel.EB_50GU)
                    {
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SBACK, sigID++, false, true, 0, false, false, -1, false);
                        CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SBACK, sigID++, true, true, 0, false, false, -1, false);
                    }
                }
            }

            // The dual-setpoint pairs alternate between a G50/FU block and a BU/WH/CEH block. A
            // group matches only one family, so the alternation never mixes signals within a
            // group. A G50 or FU group gets DUAL_UPPER, DUAL_LOWER and AUTO, then the two setback
            // setpoints; a BU, WH or CEH group gets HEAT_ATW, ECO, HWATER, FREEZE and COOLATW.
            // Every block requires group.dualSetPoint together with CompatibilityMode.NONE, so any
            // other compatibility value drops them all.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.NONE))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_DUAL_UPPER, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_DUAL_UPPER, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.NONE))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_HEAT_ATW, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_HEAT_ATW, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.NONE))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_DUAL_LOWER, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_DUAL_LOWER, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.NONE))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_ECO, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_ECO, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.NONE))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_AUTO, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_AUTO, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.NONE))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_HWATER, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_HWATER, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            // The two setback setpoint pairs add opMode.enableSetback to the dual-setpoint test.
            // Unlike the setback-mode and setback pairs, they do not test the controller model, so
            // with any controller they follow the flags alone.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                if ((group.dualSetPoint && (compatibility == CompatibilityMode.NONE)) && (opMode.enableSetback))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_SBACKU, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_SBACKU, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.NONE))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_FREEZE, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_FREEZE, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.NONE) && (opMode.enableSetback))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_SBACKL, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_SBACKL, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.NONE))
                {
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_C_SPOINT_COOLATW, sigID++, false, true, 0, false, false, -1, false);
                    CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_SPOINT_COOLATW, sigID++, true, true, 0, false, false, -1, false);
                }
            }
            // Single outdoor-temperature object for CEH groups on an AE_200 controller. BU and WH
            // groups, and CEH groups on any other model, skip it.
            if ((group.type == MEGroupType.CEH) && (controllerModel == ControllerModel.AE_200))
            {
                CreateKNXMEObject(group.idx, g50Index, SIG_KNX_ME_S_OUTDOOR_TEMP, sigID++, true, true, 0, false, false, -1, false);
            }

            // Filter status and reset for G50, LC and FU close the internal pass; here the status
            // object comes first with true and the reset follows with false. Worked count: a G50
            // group with selDPT DPT_20105, group.fanSpeed 3 with DPT_VALUE1, no vane dpt match and
            // every other option off gets 2 + 2 + 2 + 2 + 1 + 2 + 4 + 2 + 2 + 5 + 2 = 26 objects,
            // ids start through start + 25.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.LC) || (group.type == MEGroupType.FU))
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

            // The external pass restarts the counter, from the size of mExternal._meObjects when
            // configID is -1, otherwise from configID again, so with a given configID both passes
            // number from the same value. Each call passes sigID twice. C# evaluates arguments
            // left to right, so both receive the value before the post-increment: with sigID 26
            // the call gets 26 and 26, and sigID becomes 27.
            mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 0, 0, -1, false);
            // Each external call passes, as its ninth argument, the same signal constant as its
            // internal counterpart (0 and 1 here, as in the first two internal calls). The blocks
            // below create objects under the same conditions and in the same order as the internal
            // pass, so both passes consume the same number of ids for a group.
            mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 0, 1, -1, false);

            #region G-50-KNXAD100
            // Operating-mode objects, mirrored from the internal pass. Here the G50/FU, LC and
            // BU/WH/CEH cases form one if/else-if chain, where the internal pass used separate
            // tests. group.type holds a single value, so the same branch is reached either way.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                // selDPT picks at most one encoded mode pair, as in the internal pass. The eighth
                // argument stays 1 across most of this mode block.
                if (opMode.selDPT == Base_DPT_HVAC.DPT_20105)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, 2, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, 3, SIG_KNX_ME_S_MODE_LS, false);
                }
                else if (opMode.selDPT == Base_DPT_HVAC.DPT_5X)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, 4, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, 5, SIG_KNX_ME_C_MODE_LS, false);
                }
                else if (opMode.selDPT == Base_DPT_HVAC.DPT_5X_LEG_ME)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, 6, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, 7, SIG_KNX_ME_C_RECOVMODE_LS, false);
                }
                // Mirrors the dpt1100Enabled pair; both ids are taken whenever the flag is set,
                // whatever selDPT chose.
                if (opMode.dpt1100Enabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, 8, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, 9, 11, false);
                }
                // Mirrors the dpt5001Enabled pair. Both calls pass false as the seventh argument,
                // where the other mode pairs pass false and then true.
                if (opMode.dpt5001Enabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_FREEZEMODE_ATW, 10, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_C_FREEZEMODE_ATW, 11, -1, false);
                }
                // Both bit flags: twelve objects in the same interleaved order as internally. The
                // seventh argument is false for the objects carrying literal 12 and 14 or a C_
                // constant, and true for the rest. The last argument is true only for the HEAT,
                // COOL, FAN and DRY mode S_ objects in the middle.
                if (opMode.bitControl && opMode.bitStatus)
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
                else if (opMode.bitControl)
                {
                    // Control-only: five objects, all with false as the seventh and last arguments
                    // and -1 as the tenth.
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, 12, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, 14, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_COOLMODE_IC, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_FANMODE_IC, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_DRYMODE_IC, -1, false);
                }
                else if (opMode.bitStatus)
                {
                    // Status-only: seven objects, with the same constants and tenth arguments as
                    // the true-flag half of the both-flags branch.
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, 13, SIG_KNX_ME_S_SBACKMODE_IC, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_HEATMODE_IC, 7, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_COOLMODE_IC, 8, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_FANMODE_IC, 9, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_DRYMODE_IC, 10, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_AUTOHEATMODE_IC, 11, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_AUTOCOOLMODE_IC, 12, false);

                }
                // Setback-mode objects. The conditions are tested in the reverse order from the
                // internal pass (controller model first, then enableSetback). Both must hold, so
                // the same groups are selected.
                if (controllerModel == ControllerModel.AE_200 || controllerModel == ControllerModel.EB_50GU)
                {
                    if (opMode.enableSetback)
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
                // LC mode objects: the fixed pair, then the bit split over three modes, giving
                // six, three or three objects as in the internal pass. In the bit split, status
                // objects pass true as the last argument and control objects false.
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_MODE_LS, -1, false);
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_MODE_LS, -1, false);
                if (opMode.bitControl && opMode.bitStatus)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_AUTOMODE_LS, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_AUTOMODE_LS, 6, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_RECOVMODE_LS, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_RECOVMODE_LS, 7, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_BYPASSMODE_LS, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_BYPASSMODE_LS, 10, true);
                }
                else if (opMode.bitControl)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_AUTOMODE_LS, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_RECOVMODE_LS, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_BYPASSMODE_LS, -1, false);
                }
                else if (opMode.bitStatus)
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
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_MODE_ATW, -1, false);
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 1, SIG_KNX_ME_S_MODE_ATW, -1, false);
                // BU, WH and CEH mode objects: the fixed pair plus five bit modes, giving ten,
                // five or five objects, matching the internal block.
                if (opMode.bitControl && opMode.bitStatus)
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
                else if (opMode.bitControl)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_HWATERMODE_ATW, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_HEATMODE_ATW, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_COOLMODE_ATW, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_ECOMODE_ATW, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 1, SIG_KNX_ME_C_FREEZEMODE_ATW, -1, false);
                }
                else if (opMode.bitStatus)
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
            // External fan-speed objects. The eighth argument is 2 for every object in this block,
            // and the exact-match and threshold rules on group.fanSpeed are the same as
            // internally, so this block's object count equals the internal fan count.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.LC) || (group.type == MEGroupType.FU))
            {
                if (fanSpeed.dpt == DPTFanSpeed.DPT_VALUE1)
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
                else if (fanSpeed.dpt == DPTFanSpeed.DPT_SCALE)
                {
                    // SCALE status objects pass a signal constant as the tenth argument and false
                    // as the last, while the ENUM status objects above pass 1 and true.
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
                // Both fan bit flags: group.fanSpeed 4 yields eight objects in four pairs. Each
                // status object carries its own tenth argument (7, 10, 9 and 8 for speeds 1 to 4),
                // and each control object carries -1.
                if (fanSpeed.bitControl && fanSpeed.bitStatus)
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
                else if (fanSpeed.bitControl)
                {
                    // In this branch, each speed signal is added only when the group has enough
                    // fan steps, matching the internal pass.
                    if (group.fanSpeed > 1)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_1, -1, false);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_2, -1, false);
                    }
                    if (group.fanSpeed > 2)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_3, -1, false);
                    }
                    if (group.fanSpeed > 3)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_4, -1, false);
                    }
                }
                else if (fanSpeed.bitStatus)
                {
                    // Status-only fan objects, with the same tenth arguments as the both-flags
                    // branch and the same thresholds as the internal pass.
                    if (group.fanSpeed > 1)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_1, 7, true);
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_2, 10, true);
                    }
                    if (group.fanSpeed > 2)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_3, 9, true);
                    }
                    if (group.fanSpeed > 3)
                    {
                        mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_4, 8, true);
                    }
                }
                // Auto pair with the same test as internally, so a group.fanSpeed of 1 is accepted
                // here too.
                if (fanSpeed.autoEnabled && group.fanSpeed != 0)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 2, SIG_KNX_ME_C_FANSPEED_AUTO, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 2, SIG_KNX_ME_S_FANSPEED_AUTO, 3, true);
                }
            }
            #endregion
            #region G-50-KNXAD100 -- VANE POSITION
            // External vane objects for G50 only, with eighth argument 3 throughout.
            // vanePos.autoEnabled again adds two pairs, one before and one after the bit objects.
            if ((group.type == MEGroupType.G50))
            {
                if (vanePos.dpt == DPTVanePosition.DPT_VALUE1)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_ENUM, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_ENUM, 2, true);
                }
                else if (vanePos.dpt == DPTVanePosition.DPT_SCALE)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_SCALE, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_SCALE, SIG_KNX_ME_S_AUTOCOOLMODE_IC, false);
                }
                if (vanePos.autoEnabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_AUTO, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_AUTO, 3, true);
                }
                if (vanePos.bitControl && vanePos.bitStatus)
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
                else if (vanePos.bitControl)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_HORIZ, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_POS2, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_POS3, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_POS4, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_VERT, -1, false);
                }
                else if (vanePos.bitStatus)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_HORIZ, 7, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_POS2, 10, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_POS3, 9, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_POS4, 8, true);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_VERT, SIG_KNX_ME_C_SBACKMODE_IC, true);
                }
                // Swing pair, the second use of autoEnabled. It is placed last, so its ids follow
                // whatever bit objects were created.
                if (vanePos.autoEnabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 3, SIG_KNX_ME_C_VANEPOS_SWING, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 3, SIG_KNX_ME_S_VANEPOS_SWING, 4, true);
                }
            }
            #endregion
            #region G-50/FU-KNXAD100 -- SETPOINT
            // Setpoint objects for G50 and FU. setpt starts at 4 and is replaced by
            // SIG_KNX_ME_C_HEATMODE_ATW when tempSensor.enabled is set. Only the first object of
            // the pair takes setpt; the second passes 4 regardless. This changes an argument, not
            // the object count, so ids stay in step with the internal pass.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                int setpt = 4;

                if (tempSensor.enabled)
                    setpt = SIG_KNX_ME_C_HEATMODE_ATW;

                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, setpt, SIG_KNX_ME_C_SETPOINT_IC, -1, false);
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 4, SIG_KNX_ME_S_SETPOINT_IC, -1, false);
            }
            else if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                // Same setpt rule for BU, WH and CEH, with the plain SETPOINT constants. Here
                // tempSensor.enabled is read for these types too, though in the internal pass it
                // affects only G50 and FU.
                int setpt = 4;

                if (tempSensor.enabled)
                    setpt = SIG_KNX_ME_C_HEATMODE_ATW;

                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, setpt, SIG_KNX_ME_C_SETPOINT, -1, false);
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 4, SIG_KNX_ME_S_SETPOINT, -1, false);
            }
            #endregion
            #region G-50-KNXAD100 -- AMBIENT TEMP
            // Ambient-temperature status with eighth argument 5, created for every type except LC.
            if (group.type != MEGroupType.LC)
            {
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 5, SIG_KNX_ME_S_AMBTEMP, -1, false);
            }
            #endregion
            #region G-50/FU-KNXAD100 -- AMBIENT TEMP
            // The second ambient-temperature object, one id, created under the same G50/FU and
            // tempSensor.enabled test as internally.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                if (tempSensor.enabled)
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_HWATERMODE_ATW, SIG_KNX_ME_C_AMBTEMP, -1, false);
                }
            }
            #endregion
            #region G-50-KNXAD100 -- OP STATUS
            // Operating-status pair with eighth argument 6, for G50 only.
            if (group.type == MEGroupType.G50)
            {
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 6, SIG_KNX_ME_C_OPSTATUS_LS, -1, false);
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 6, SIG_KNX_ME_S_OPSTATUS_LS, -1, false);
            }
            #endregion
            #region G-50/LC/FU/ATW-KNXAD100
            // Disable pairs created for every group, with eighth arguments 13 and 14. The
            // setpoint-disable pair that follows is skipped for LC, as in the internal pass.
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
            // Filter-disable pair for G50 and FU, matching the internal condition.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_C_COOLMODE_IC, SIG_KNX_ME_C_FILTER_DIS, -1, false);
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_C_COOLMODE_IC, SIG_KNX_ME_S_FILTER_DIS, -1, false);
            }
            #endregion
            #region G-50/LC/FU/ATW-KNXAD100
            // The five objects from the internal error block, in the same order, with eighth
            // arguments 8 to 12. As internally, only the reset object passes false where the
            // others pass true.
            mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 8, SIG_KNX_ME_S_OPTIME, SIG_KNX_ME_C_AUTOMODE_LS, false);
            mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 9, SIG_KNX_ME_S_GROUPERR, -1, false);
            mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 10, SIG_KNX_ME_S_GROUPERRCODE, -1, false);
            mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, 11, SIG_KNX_ME_C_GROUPERRRST, -1, false);
            mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, 12, SIG_KNX_ME_S_MODEL, -1, false);
            #endregion
            #region SETBACK-KNXAD100
            // External setback pair. The same three conditions apply as internally, nested in the
            // order G50/FU, enableSetback, controller model.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                if (opMode.enableSetback)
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
            // The dual-setpoint regions alternate between G50/FU and BU/WH/CEH exactly as the
            // internal blocks do. Every one requires group.dualSetPoint with
            // CompatibilityMode.NONE, and both ids of a pair are taken together.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.NONE))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_SBACK_COOLMODE_IC, SIG_KNX_ME_C_SPOINT_DUAL_UPPER, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_S_SBACK_COOLMODE_IC, SIG_KNX_ME_S_SPOINT_DUAL_UPPER, -1, false);
                }
            }
            #endregion
            #region ATW-KNXAD100
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.NONE))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_SBACK_COOLMODE_IC, SIG_KNX_ME_C_SPOINT_HEAT_ATW, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_S_SBACK_COOLMODE_IC, SIG_KNX_ME_S_SPOINT_HEAT_ATW, -1, false);
                }
            }
            #endregion
            #region G-50-KNXAD100
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.NONE))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_C_MODE_LS, SIG_KNX_ME_C_SPOINT_DUAL_LOWER, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_C_MODE_LS, SIG_KNX_ME_S_SPOINT_DUAL_LOWER, -1, false);
                }
            }
            #endregion
            #region ATW-KNXAD100
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.NONE))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_C_MODE_LS, SIG_KNX_ME_C_SPOINT_ECO, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_C_MODE_LS, SIG_KNX_ME_S_SPOINT_ECO, -1, false);
                }
            }
            #endregion
            #region G-50-KNXAD100
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.NONE))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_MODE_LS, SIG_KNX_ME_C_SPOINT_AUTO, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_S_MODE_LS, SIG_KNX_ME_S_SPOINT_AUTO, -1, false);
                }
            }
            #endregion
            #region ATW-KNXAD100
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.NONE))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_MODE_LS, SIG_KNX_ME_C_SPOINT_HWATER, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_S_MODE_LS, SIG_KNX_ME_S_SPOINT_HWATER, -1, false);
                }
            }
            #endregion
            #region G-50-KNXAD100
            // Setback-upper setpoint, with the extra enableSetback test and no controller-model
            // test, as in the internal pass.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                if ((group.dualSetPoint && (compatibility == CompatibilityMode.NONE)) && (opMode.enableSetback))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_C_AUTOMODE_LS, SIG_KNX_ME_C_SPOINT_SBACKU, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_C_AUTOMODE_LS, SIG_KNX_ME_S_SPOINT_SBACKU, -1, false);
                }
            }
            #endregion
            #region ATW-KNXAD100
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.NONE))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_C_AUTOMODE_LS, SIG_KNX_ME_C_SPOINT_FREEZE, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_C_AUTOMODE_LS, SIG_KNX_ME_S_SPOINT_FREEZE, -1, false);
                }
            }
            #endregion
            #region G-50-KNXAD100
            // Setback-lower setpoint, with the same test as the upper one. A G50 or FU group with
            // all dual options set uses ten dual-setpoint ids.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.FU))
            {
                if ((group.dualSetPoint && (compatibility == CompatibilityMode.NONE)) && (opMode.enableSetback))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_AUTOMODE_LS, SIG_KNX_ME_C_SPOINT_SBACKL, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_S_AUTOMODE_LS, SIG_KNX_ME_S_SPOINT_SBACKL, -1, false);
                }
            }
            #endregion
            #region ATW-KNXAD100
            if ((group.type == MEGroupType.BU) || (group.type == MEGroupType.WH) || (group.type == MEGroupType.CEH))
            {
                if (group.dualSetPoint && (compatibility == CompatibilityMode.NONE))
                {
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_AUTOMODE_LS, SIG_KNX_ME_C_SPOINT_COOLATW, -1, false);
                    mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_S_AUTOMODE_LS, SIG_KNX_ME_S_SPOINT_COOLATW, -1, false);
                }
            }
            #endregion
            #region ATW-KNXAD100
            // Single outdoor-temperature object for CEH on AE_200. The if has no braces, and the
            // region directives are not statements, so only this one call is conditional.
            if ((group.type == MEGroupType.CEH) && (controllerModel == ControllerModel.AE_200))
                 mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_S_BYPASSMODE_LS, SIG_KNX_ME_S_OUTDOOR_TEMP, -1, false);
            #endregion
            #region G-50/FU/LC-KNXAD100
            // Filter status and reset close the external pass for G50, LC and FU. sigID has now
            // advanced by the same amount as in the internal pass: for the 26-object G50 example,
            // both passes end 26 past their own starting value, and with a given configID both end
            // at configID + 26.
            if ((group.type == MEGroupType.G50) || (group.type == MEGroupType.LC) || (group.type == MEGroupType.FU))
            {
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, true, SIG_KNX_ME_C_MODE_ATW, SIG_KNX_ME_S_FILTER, -1, false);
                mExternal.CreateMEObject(sigID, sigID++, group.idx, g50Index, false, true, false, SIG_KNX_ME_S_MODE_ATW, SIG_KNX_ME_S_FILTER_RST, -1, false);
            }
            #endregion
        }
    }
}
