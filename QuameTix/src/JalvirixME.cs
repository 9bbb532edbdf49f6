/*
 * Builds signal-viewer text lines and hint strings from signal indexes, and maps configuration
 * strings onto numeric settings. The main path runs through CreateSignalViewerLineNoPrefix. It
 * asks ConstructMEExternalID to pack an MEObject's g50ID, group, status flag and signal index into
 * one int, then writes that int as 8 hex digits. It then checks the value against the range fixed
 * for that index and joins the two with "=". GetSignalAllowedValues describes the same indexes for
 * display. The other helpers turn fan-stage, model and DPT settings into numbers, group types or
 * text. No member keeps state between calls, so they may be called in any order.
 */
using System;
using System.Linq;
using MetroFramework;

namespace QuameTix
{
    /// <summary>
    /// The class holds only constants and static methods. Each result depends on the arguments
    /// alone, and the only side effect is the error log write in CreateSignalViewerLineNoPrefix.
    /// </summary>
    internal static class JalvirixME
    {
        //SIGNALS
        public const int SIGNAL_DRIVE = 0;
        /// <summary>
        /// The indexes run without gaps from 0 to 48. They serve as the switch labels in both
        /// methods below and as the low 7 bits of the external ID. A new index has to stay below
        /// 128 to keep its own ID, and it needs a case in both switches, or it yields an empty line
        /// and a null hint.
        /// </summary>
        public const int SIGNAL_MODE = 1;
        public const int SIGNAL_FANSPEED = 2;
        public const int SIGNAL_AIRDIRECTION = 3;
        public const int SIGNAL_SETTEMP = 4;
        public const int SIGNAL_INLETTEMP = 5;
        public const int SIGNAL_VENTILATION = 6;
        public const int SIGNAL_REMOCON = 7;
        public const int SIGNAL_FANTIME = 8;
        public const int SIGNAL_ERRORSIGN = 9;
        public const int SIGNAL_ALARMCODE = 10;
        /// <summary>
        /// Both TRIGGER indexes (11 and 37) accept only the single value 1 in
        /// CreateSignalViewerLineNoPrefix.
        /// </summary>
        public const int SIGNAL_ERRORSIGN_TRIGGER = 11;
        public const int SIGNAL_MODEL = 12;
        public const int SIGNAL_DRIVEITEM = 13;
        public const int SIGNAL_MODELITEM = 14;
        public const int SIGNAL_SETTEMPITEM = 15;
        public const int SIGNAL_FILTERITEM = 16;
        public const int SIGNAL_AIRDIRITEM = 17;
        public const int SIGNAL_FAMSPEEDITEM = 18;
        public const int SIGNAL_TIMERITEM = 19;
        public const int SIGNAL_SETBACKCTRL = 20;
        public const int SIGNAL_COOLMIN = 21;
        public const int SIGNAL_COOLMAX = 22;
        public const int SIGNAL_HEATMIN = 23;
        public const int SIGNAL_HEATMAX = 24;
        public const int SIGNAL_AUTOMIN = 25;
        public const int SIGNAL_AUTOMAX = 26;
        public const int SIGNAL_SETTEMP1 = 27;
        public const int SIGNAL_SETTEMP2 = 28;
        public const int SIGNAL_SETTEMP3 = 29;
        public const int SIGNAL_SETTEMP4 = 30;
        public const int SIGNAL_SETTEMP5 = 31;
        public const int SIGNAL_ROOMHUMIDTY = 32;
        public const int SIGNAL_BRIGHTNESS = 33;
        public const int SIGNAL_OCCUPANCY = 34;
        public const int SIGNAL_OUTDOORTEMP = 35;
        public const int SIGNAL_FILTERSIGN = 36;
        public const int SIGNAL_FILTERSIGN_TRIGGER = 37;
        public const int SIGNAL_AUTOMODESWEX = 38;
        public const int SIGNAL_INT_AMBTEMP = 39;
        public const int SIGNAL_INT_SETTEMP = 40;
        /// <summary>
        /// These five indexes are per-group-type variants of MODE and FANSPEED. Their hint texts
        /// are the same strings that MODE and FANSPEED return for the matching group type: IC for
        /// the default list, LC for the LOSSNAY texts, and BU or WH for the ATW text.
        /// </summary>
        public const int SIGNAL_MODE_IC = 41;
        public const int SIGNAL_MODE_LOSSNAY = 42;
        public const int SIGNAL_MODE_ATW = 43;
        public const int SIGNAL_FANSPEED_IC = 44;
        public const int SIGNAL_FANSPEED_LOSSNAY = 45;
        public const int SIGNAL_ONOFF_COOL = 46;
        public const int SIGNAL_ONOFF_HEAT = 47;
        /// <summary>
        /// The last index is 48, so GetSignalNodeNumber returns at most 49 for a known signal.
        /// </summary>
        public const int SIGNAL_FANTIME_DIGITS = 48;

    
        /// <summary>
        /// Node numbers are one-based: index 0 gives node 1 and index 48 gives node 49. There is no
        /// range check, so -1 gives node 0. In the default unchecked context, int.MaxValue wraps to
        /// int.MinValue.
        /// </summary>
        public static int GetSignalNodeNumber(int signalIndex)
        {
            return (signalIndex+1);
        }

        /// <summary>
        /// Packs a signal into one int: g50ID shifted to bit 14 and up, the group number (groupID +
        /// 1) in bits 8-13, a division bit at bit 7 that is set for non-status (command) signals,
        /// and the signal index in bits 0-6.
        /// </summary>
        public static int ConstructMEExternalID(MEObject relatedMEObject)
        {
            //FORMAT: g50-grp-div-code
            //G50: bits from 14 upwards; GRP: 6 bits; DIV: 1 bit; CODE: least significant 7 bits.
            //For virtual signals GRP is left out.
            //IGNORING SUBGRPS IN THIS MODULE
            int externalID = 0;
            // This holds the one-based group number. Only the non-virtual branch reads it.
            int colGrp;
            // The group number is one-based, so groupID 0 is encoded as 1. Only its low 6 bits
            // survive the mask, so groupID 63 gives 64, which masks to 0 and collides with a
            // group-less ID.
            colGrp = relatedMEObject.groupID + 1;
            // The choice of branch affects only the layout. Both branches read g50ID, isStatus and
            // signalIndex in the same way, so a virtual and a non-virtual object with the same
            // group differ only in bits 8-13.
            if(!relatedMEObject.isVirtual)
            {
                // g50ID is not masked. Values of 2^17 or more shift into the sign bit and give a
                // negative ID, and values of 2^18 or more lose their top bits.
                int part1 = relatedMEObject.g50ID << 14;
                // The 0x3F mask keeps the group inside bits 8-13. Without it, a group number of 64
                // or more would spill into bit 14 and upward and change the g50ID part of the ID.
                int part2 = (colGrp & 0x3F) << 8;
                // The bit is the inverse of isStatus: a status signal gets 0 here and a command
                // signal gets 1.
                int part3 = Convert.ToInt32(!relatedMEObject.isStatus) << 7;
                // Signal indexes above 127 would wrap into the low 7 bits. Every SIGNAL_ constant
                // is 48 or less, so they all fit.
                int part4 = (relatedMEObject.signalIndex & 0x7F);
                // Example: g50ID 2, groupID 4, command, SIGNAL_SETTEMP gives 0x8000 | 0x500 | 0x80
                // | 0x04 = 0x8584.
                externalID = (part1 | part2 | part3 | part4);
            }
            else
            {
                // Virtual signals leave bits 8-13 at zero, so their IDs differ from group signals
                // only by that empty group field.
                int part1 = relatedMEObject.g50ID << 14;
                // The division bit sits at bit 7 here too, so status and command versions of one
                // virtual signal still get different IDs.
                int part2 = Convert.ToInt32(!relatedMEObject.isStatus) << 7;
                int part3 = (relatedMEObject.signalIndex & 0x7F);
                // Example: g50ID 1, status, SIGNAL_ERRORSIGN (9) gives 0x4000 | 0 | 0x09 = 0x4009.
                // The same object as a command gives 0x4089.
                externalID = (part1 | part2 | part3);
            }
            // The ID depends on nothing but the four or five object fields. Two objects that agree
            // on them, after masking, get the same ID.
            return externalID;
        }

        /// <summary>
        /// Builds "XXXXXXXX=value", with the ID in upper-case hex padded to 8 digits. Returns an
        /// empty string when the value fails its range check, when the signal index has no case, or
        /// when an exception is thrown. Callers have to treat an empty string as a rejected value.
        /// </summary>
        public static string CreateSignalViewerLineNoPrefix(MEObject meObject, string value)
        {
            //Template: FFC000BA?=VALUE

            string sigviewermessage = "";
            // These are pre-set so the catch block and every switch branch can read them without a
            // definite-assignment error.
            float valueFloat = 0;
            // valueInt and valueFloat are out targets for the range checks. Only the one matching
            // the signal's type is read in each branch.
            int valueInt = 0;
            try
            {
                string code;
                int externalID;

                // Any exception thrown while the ID is built or the value is checked goes to the
                // catch below. It becomes a logged empty string instead of reaching the caller.
                externalID = JalvirixME.ConstructMEExternalID(meObject);
                // ToString("X") gives minimal upper-case hex, for example 8584. A negative ID
                // gives all 8 digits in two's complement, so the padding only matters for IDs that
                // are not negative.
                code = externalID.ToString("X");
                // Example: 0x8584 becomes "00008584".
                code = code.PadLeft(8, '0');
                // The switch uses the unmasked signalIndex, not the masked code bits. An index of
                // 128 or more would share its low 7 bits with a known signal, but it has no case
                // here, so it yields an empty line.
                switch (meObject.signalIndex)
                {
                    case (int)JalvirixME.SIGNAL_DRIVE:  //DRIVE
                        // The text after "=" is built from the parsed valueInt, not copied from
                        // the raw input string.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 1))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_MODE:  //MODE
                        // The 0..9 range applies whatever the group's type. This method receives
                        // only the MEObject and the text, so the group type cannot narrow it.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 9))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_FANSPEED:  //FANSPEED
                        // The 0..4 range is used for every group type, LC included.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 4))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_AIRDIRECTION:  //AIRDIR
                        // The seven accepted values, 0 through 6, line up with the seven entries
                        // in the AIRDIRECTION hint text.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 6))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    // SETTEMP is checked as an integer. The five SETTEMP1..5 signals and
                    // INT_SETTEMP further down use float checks with a 4.5 lower bound.
                    case (int)JalvirixME.SIGNAL_SETTEMP:  //SETTEMP
                        // The range accepted here is 5..90, the same as GetSignalAllowedValues shows
                        // for this signal. Changing one does not change the other.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 5, 90))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_INLETTEMP:  //INLETTEMP
                        // Float values are written with the current culture's ToString(), so the
                        // decimal separator follows the machine's locale.
                        if (JalvirixUtils.CheckFloat(value, out valueFloat, 0, 99.9f))
                        {
                            sigviewermessage = code + "=" + valueFloat.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_VENTILATION:  //VENTILATION
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 2))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_REMOCON:  //REMOCON
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 1))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_FANTIME:  //FANTIME
                        // FANTIME accepts up to six digits (999999). The separate FANTIME_DIGITS
                        // signal at index 48 is limited to 0..99.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 999999))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_ERRORSIGN:  //ERRORSIGN
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 1))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_ALARMCODE:  //ALARMCODE
                        // ALARMCODE accepts four digits, 0..9999, and sends the parsed integer
                        // with no padding.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 9999))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_ERRORSIGN_TRIGGER:  //ERRORSIGN_TRIGGER
                        // A trigger only accepts 1. Writing it sets off the action, and there is
                        // no value for clearing it.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 1, 1))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_MODEL:  //MODEL
                        // The upper bound of 22 matches the 23 model entries, 0 through 22, in the
                        // MODEL hint text.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 22))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_DRIVEITEM:  //DRIVEITEM
                        // The eight permission signals from DRIVEITEM (13) to SETBACKCTRL (20) all
                        // share the 0/1 range. Each has its own case with an identical check.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 1))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_MODELITEM:  //MODELITEM
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 1))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_SETTEMPITEM:  //SETTEMPITEM
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 1))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_FILTERITEM:  //FILTERITEM
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 1))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_AIRDIRITEM:  //AIRDIRITEM
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 1))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_FAMSPEEDITEM:  //FAMSPEEDITEM
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 1))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_TIMERITEM:  //TIMERITEM
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 1))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_SETBACKCTRL:  //SETBACKCTRL
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 1))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_COOLMIN:  //COOLMIN
                        // All six limit signals share the 4.5..35 range. The allowed-values text
                        // uses a comma as the decimal separator ("4,5..35").
                        if (JalvirixUtils.CheckFloat(value, out valueFloat, 4.5f, 35))
                        {
                            sigviewermessage = code + "=" + valueFloat.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_COOLMAX:  //COOLMAX
                        if (JalvirixUtils.CheckFloat(value, out valueFloat, 4.5f, 35))
                        {
                            sigviewermessage = code + "=" + valueFloat.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_HEATMIN:  //HEATMIN
                        if (JalvirixUtils.CheckFloat(value, out valueFloat, 4.5f, 35))
                        {
                            sigviewermessage = code + "=" + valueFloat.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_HEATMAX:  //HEATMAX
                        if (JalvirixUtils.CheckFloat(value, out valueFloat, 4.5f, 35))
                        {
                            sigviewermessage = code + "=" + valueFloat.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_AUTOMIN:  //AUTOMIN
                        if (JalvirixUtils.CheckFloat(value, out valueFloat, 4.5f, 35))
                        {
                            sigviewermessage = code + "=" + valueFloat.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_AUTOMAX:  //AUTOMAX
                        if (JalvirixUtils.CheckFloat(value, out valueFloat, 4.5f, 35))
                        {
                            sigviewermessage = code + "=" + valueFloat.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_SETTEMP1:  //SETTEMP1
                        // All five SETTEMP1..5 cases use the same 4.5..90 float range. A value
                        // such as 22.5 is written back through the current culture's float
                        // formatting.
                        if (JalvirixUtils.CheckFloat(value, out valueFloat, 4.5f, 90))
                        {
                            sigviewermessage = code + "=" + valueFloat.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_SETTEMP2:  //SETTEMP2
                        if (JalvirixUtils.CheckFloat(value, out valueFloat, 4.5f, 90))
                        {
                            sigviewermessage = code + "=" + valueFloat.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_SETTEMP3:  //SETTEMP3
                        if (JalvirixUtils.CheckFloat(value, out valueFloat, 4.5f, 90))
                        {
                            sigviewermessage = code + "=" + valueFloat.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_SETTEMP4:  //SETTEMP4
                        if (JalvirixUtils.CheckFloat(value, out valueFloat, 4.5f, 90))
                        {
                            sigviewermessage = code + "=" + valueFloat.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_SETTEMP5:  //SETTEMP5
                        if (JalvirixUtils.CheckFloat(value, out valueFloat, 4.5f, 90))
                        {
                            sigviewermessage = code + "=" + valueFloat.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_ROOMHUMIDTY:  //ROOMHUMIDITY
                        // Humidity is checked as a whole number from 0 to 100.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 100))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_BRIGHTNESS:  //BRIGHTNESS
                        // BRIGHTNESS and OCCUPANCY are both two-state signals that accept only 0
                        // or 1.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 1))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_OCCUPANCY:  //OCCUPANCY
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 1))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_OUTDOORTEMP:  //OUTDOORTEMP
                        // Outdoor temperature shares the 0..99.9 float range with INLETTEMP and
                        // INT_AMBTEMP. Negative readings fall outside it and yield an empty line.
                        if (JalvirixUtils.CheckFloat(value, out valueFloat, 0, 99.9f))
                        {
                            sigviewermessage = code + "=" + valueFloat.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_FILTERSIGN:  //FILTERSIGN
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 1))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_FILTERSIGN_TRIGGER:  //FILTERSIGN_TRIGGER
                        // Like ERRORSIGN_TRIGGER, the filter trigger accepts only 1. A 0 yields an
                        // empty line.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 1, 1))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_AUTOMODESWEX:  //AUTOMODE
                        // The accepted values 0..2 match the three entries listed for
                        // AUTOMODESWEX.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 2))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_INT_AMBTEMP:  //INTERNAL AMBIENT TEMP
                        // This uses the same float range as INLETTEMP.
                        if (JalvirixUtils.CheckFloat(value, out valueFloat, 0, 99.9f))
                        {
                            sigviewermessage = code + "=" + valueFloat.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_INT_SETTEMP:  //INTERNAL SETTEMP
                        // This uses the same 4.5..90 float range as SETTEMP1..5, not the integer
                        // 5..90 range of SETTEMP.
                        if (JalvirixUtils.CheckFloat(value, out valueFloat, 4.5f, 90))
                        {
                            sigviewermessage = code + "=" + valueFloat.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_MODE_IC:  //SIGNAL_MODE_IC
                        // The range is the same as the generic MODE case, 0..9.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 9))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_MODE_LOSSNAY:  //SIGNAL_MODE_LOSSNAY
                        // Values 0..2 match the three LC mode texts.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 2))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_MODE_ATW:  //SIGNAL_MODE_ATW
                        // Values 0..4 match the five hot-water mode texts.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 4))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_FANSPEED_IC:  //SIGNAL_FANSPEED_IC
                        // The range is the same as the generic FANSPEED case, 0..4.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 4))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_FANSPEED_LOSSNAY:  //SIGNAL_FANSPEED_LOSSNAY
                        // This range starts at 1 because the allowed-values text for this signal
                        // lists no Auto (0) speed.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 1, 2))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_ONOFF_COOL:  //SIGNAL_ONOFF_COOL
                        // ONOFF_COOL and ONOFF_HEAT both take integers from 0 to 100.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 100))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_ONOFF_HEAT:  //SIGNAL_ONOFF_HEAT
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 100))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    case (int)JalvirixME.SIGNAL_FANTIME_DIGITS:  //SIGNAL_FANTIME_DIGITS
                        // This is the last case. Index 48 accepts two digits, 0..99.
                        if (JalvirixUtils.CheckInteger(value, out valueInt, 0, 99))
                        {
                            sigviewermessage = code + "=" + valueInt.ToString();
                        }
                        break;
                    // Unknown indexes are not logged. They simply produce an empty line.
                    default:
                        break;
                }
                // A failed range check leaves sigviewermessage at "", so a rejected value and an
                // unknown index return the same empty string.
                return (sigviewermessage);
            }
            catch(Exception _e)
            {
                // The line in the message may be empty or only partly built, because the exception
                // can happen before it is assigned.
                JalvirixLog.WriteError("Unable to Create the Signal Viewer line. Line: "+sigviewermessage+". Error: "+_e.Message,0);
                // A caller cannot tell this empty result from a rejected value. Only the log entry
                // shows that an exception occurred.
                return ("");
            }
        }

        /// <summary>
        /// Returns the hint text for the allowed values, or null for an unknown index. For MODE and
        /// FANSPEED the text depends on the group type. The ranges shown here are kept separately
        /// from the checks in CreateSignalViewerLineNoPrefix.
        /// </summary>
        internal static string GetSignalAllowedValues(int signalIndex, MEGroupType type)
        {
            // The type argument is read only for MODE and FANSPEED. Every other index returns
            // fixed text. Unknown indexes return null, while CreateSignalViewerLineNoPrefix
            // returns "" for them, so callers have to handle both.
            switch (signalIndex)
            {
                case JalvirixME.SIGNAL_DRIVE:
                    return "0-Off, 1-On";
                case JalvirixME.SIGNAL_MODE:
                    // LC is tested first. BU and WH share the hot-water list, and any other type,
                    // such as IC, FU, CEH or SYS_COMPONENT, gets the default nine-entry list.
                    if(type == MEGroupType.LC)
                    {
                        return "0-LC_Auto, 1-Heat Recovery, 2-Bypass";
                    }
                    else if(type == MEGroupType.BU || type == MEGroupType.WH)
                    {
                        return "0-Hot_Water, 1-Heating, 2-Heating_Eco, 3-Anti_Freeze, 4-Cooling";
                    }
                    return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Auto Heat, 6-Auto Cool, 7-Setback, 8-Setbackheat, 9-Setbackcool";
                case JalvirixME.SIGNAL_FANSPEED:
                    // For fan speed only LC gets its own list. BU, WH and the other types all get
                    // the five-entry list that includes Auto.
                    if (type == MEGroupType.LC)
                    {
                        return "1-Low, 2-High";
                    }
                    return "0-Auto, 1-Low, 2-Mid2, 3-Mid1, 4-High";
                case JalvirixME.SIGNAL_AIRDIRECTION:
                    return "0-Auto, 1-Horizontal, 2-Position-2, 3-Position-3, 4-Position-4, 5-Vertical, 6-Swing";
                case JalvirixME.SIGNAL_SETTEMP:
                    return "5..90";
                case JalvirixME.SIGNAL_INLETTEMP:
                    // These hint texts always show a comma as the decimal separator, whatever the
                    // locale. The values themselves are formatted with the current culture.
                    return "0..99,9";
                case JalvirixME.SIGNAL_VENTILATION:
                    return "0-Off, 1-Low, 2-High";
                case JalvirixME.SIGNAL_REMOCON:
                    return "0-Permit, 1-Prohibit";
                case JalvirixME.SIGNAL_FANTIME:
                    return "0..999999";
                case JalvirixME.SIGNAL_ERRORSIGN:
                    return "0-No error; 1-Group error";
                case JalvirixME.SIGNAL_ALARMCODE:
                    // This text lists -1 along with 0..9999.
                    return "-1: Comm Error, 0..9999: Group Error Code";
                case JalvirixME.SIGNAL_ERRORSIGN_TRIGGER:
                    return "1-Reset the error";
                case JalvirixME.SIGNAL_MODEL:
                    return "0-IC, 1-KIC, 2-AIC, 3-LC, 4-FU, 5-BU, 6-WH, 7-CEh, 8-DC, 9-AHC, 10-RC, 11-ME, 12-RC, 13-URC, 14-GW, 15-TR, 16-AN, 17-GR, 18-SR, 19-ST, 20-SC, 21-??, 22-NONE";
                case JalvirixME.SIGNAL_DRIVEITEM:
                    return "0-Allow, 1-Not allow";
                case JalvirixME.SIGNAL_MODELITEM:
                    return "0-Allow, 1-Not allow";
                case JalvirixME.SIGNAL_SETTEMPITEM:
                    return "0-Allow, 1-Not allow";
                case JalvirixME.SIGNAL_FILTERITEM:
                    return "0-Allow, 1-Not allow";
                case JalvirixME.SIGNAL_AIRDIRITEM:
                    return "0-Allow, 1-Not allow";
                case JalvirixME.SIGNAL_FAMSPEEDITEM:
                    return "0-Allow, 1-Not allow";
                case JalvirixME.SIGNAL_TIMERITEM:
                    return "0-Allow, 1-Not allow";
                case JalvirixME.SIGNAL_SETBACKCTRL:
                    return "0-Allow, 1-Not allow";
                case JalvirixME.SIGNAL_COOLMIN:
                    // The six limit signals from COOLMIN to AUTOMAX return identical text.
                    return "4,5..35";
                case JalvirixME.SIGNAL_COOLMAX:
                    return "4,5..35";
                case JalvirixME.SIGNAL_HEATMIN:
                    return "4,5..35";
                case JalvirixME.SIGNAL_HEATMAX:
                    return "4,5..35";
                case JalvirixME.SIGNAL_AUTOMIN:
                    return "4,5..35";
                case JalvirixME.SIGNAL_AUTOMAX:
                    return "4,5..35";
                case JalvirixME.SIGNAL_SETTEMP1:
                    // The five setpoints SETTEMP1..5 return identical text, and INT_SETTEMP
                    // returns it as well.
                    return "4,5..90";
                case JalvirixME.SIGNAL_SETTEMP2:
                    return "4,5..90";
                case JalvirixME.SIGNAL_SETTEMP3:
                    return "4,5..90";
                case JalvirixME.SIGNAL_SETTEMP4:
                    return "4,5..90";
                case JalvirixME.SIGNAL_SETTEMP5:
                    return "4,5..90";
                case JalvirixME.SIGNAL_ROOMHUMIDTY:
                    return "0..100";
                case JalvirixME.SIGNAL_BRIGHTNESS:
                    return "0: Dark, 1: Bright";
                case JalvirixME.SIGNAL_OCCUPANCY:
                    return "0: Absence, 1:Occupancy";
                case JalvirixME.SIGNAL_OUTDOORTEMP:
                    return "0..99,9";
                case JalvirixME.SIGNAL_FILTERSIGN:
                    return "0-Ok, 1-Dirty";
                case JalvirixME.SIGNAL_FILTERSIGN_TRIGGER:
                    return "1-Reset the filter";
                case JalvirixME.SIGNAL_AUTOMODESWEX:
                    return "0-Disable; 1-Auto with single setpoint; 2-Auto with dual setpoint";
                case JalvirixME.SIGNAL_INT_AMBTEMP:
                    return "0..99,9";
                case JalvirixME.SIGNAL_INT_SETTEMP:
                    return "4,5..90";
                case JalvirixME.SIGNAL_MODE_IC:
                    // The texts for MODE_IC, MODE_LOSSNAY, MODE_ATW, FANSPEED_IC and
                    // FANSPEED_LOSSNAY are separate literals. Editing the MODE or FANSPEED text
                    // leaves these unchanged.
                    return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Auto Heat, 6-Auto Cool, 7-Setback, 8-Setbackheat, 9-Setbackcool";
                case JalvirixME.SIGNAL_MODE_LOSSNAY:
                    return "0-LC_Auto, 1-Heat Recovery, 2-Bypass";
                case JalvirixME.SIGNAL_MODE_ATW:
                    return "0-Hot_Water, 1-Heating, 2-Heating_Eco, 3-Anti_Freeze, 4-Cooling";
                case JalvirixME.SIGNAL_FANSPEED_IC:
                    return "0-Auto, 1-Low, 2-Mid2, 3-Mid1, 4-High";
                case JalvirixME.SIGNAL_FANSPEED_LOSSNAY:
                    return "1-Low, 2-High";
                case JalvirixME.SIGNAL_ONOFF_COOL:
                    return "0..100";
                case JalvirixME.SIGNAL_ONOFF_HEAT:
                    return "0..100";
                case JalvirixME.SIGNAL_FANTIME_DIGITS:
                    return "0..99";
                default:
                    // Null, not "", marks an index with no hint text.
                    return null;
            }
        }
        /// <summary>
        /// Maps a configuration string to a number of fan stages. FanExLow set to "ENABLE"
        /// overrides everything and gives 3. Unknown strings give 0.
        /// </summary>
        internal static int GetFanSpeedFromString(string fanSpeed, string FanExLow)
        {
            // The switch assigns fanspeedR on every path, including default, so it is always set
            // before the return.
            int fanspeedR;
            try
            {
                // ToString() on a null string throws. That lands in the catch block, which returns
                // 4, unlike the 0 returned for unknown text.
                string fanspeedIN = fanSpeed.ToString();
                // This runs after fanSpeed has been read. A null FanExLow throws even when
                // fanSpeed is valid, so ("2STAGES", null) returns 4 rather than 2.
                string fanExLow = FanExLow.ToString();
                // The comparison is ordinal and case-sensitive: "ENABLE" returns 3 whatever
                // fanSpeed says, while "enable" or "Enable" falls through to the switch.
                if (fanExLow == "ENABLE")
                {
                    return 3;
                }
                // Matching is exact and case-sensitive. Only "2STAGES", "3STAGES" and "4STAGES"
                // give a non-zero count, so "NONE", "2stages" or an empty string all give 0.
                switch (fanspeedIN)
                {
                    case "NONE":
                        fanspeedR = 0;
                        break;
                    case "2STAGES":
                        fanspeedR = 2;
                        break;
                    case "3STAGES":
                        fanspeedR = 3;
                        break;
                    case "4STAGES":
                        fanspeedR = 4;
                        break;
                    default:
                        fanspeedR = 0;
                        break;
                }
                // The non-exception results are 0, 2, 3 or 4. A 3 can come either from "3STAGES"
                // or from FanExLow being "ENABLE".
                return fanspeedR;
            }
            catch
            {
                // Both null and failing inputs fall back to 4 stages.
                return 4;
            }
        }

        /// <summary>
        /// KIC and AIC are folded into IC. Any model that is not listed becomes SYS_COMPONENT.
        /// </summary>
        internal static MEGroupType GetModelIdxFromString(string model)
        {
            // The switch is case-sensitive, so "CEH" or "ic" gives SYS_COMPONENT. A null model
            // matches no case and goes to default, also SYS_COMPONENT.
            try
            {
                // Only six strings map to a group type. Codes such as "DC", "AHC" or "RC" that the
                // MODEL hint text lists also end up as SYS_COMPONENT.
                switch (model)
                {
                    case "IC":
                        return MEGroupType.IC;
                    case "LC":
                        return MEGroupType.LC;
                    case "FU":
                        return MEGroupType.FU;
                    case "BU":
                        return MEGroupType.BU;
                    case "WH":
                        return MEGroupType.WH;
                    case "CEh":
                        return MEGroupType.CEH;
                    case "KIC":
                        return MEGroupType.IC;
                    case "AIC":
                        return MEGroupType.IC;
                    default:
                        return MEGroupType.SYS_COMPONENT;
                }
            }
            catch
            {
                // The catch returns IC, not the SYS_COMPONENT that the default branch gives.
                return MEGroupType.IC;
            }
        }
        /// <summary>
        /// The return type is object, but the value is always a string. Every DPT other than the
        /// legacy one gets an empty string.
        /// </summary>
        internal static object GetDPTDescription(Base_DPT_HVAC dpt)
        {
            // Only the single value DPT_5X_LEG_ME gets a description. Callers receive object, so
            // they need a cast or ToString() to use the result as text.
            if(dpt == Base_DPT_HVAC.DPT_5X_LEG_ME)
            {
                return "Legacy 5.x - (0-Cool, 1-Dry, 2-Fan, 3-Heat, 4-Auto)";
            }
            return "";
        }
    }
}
