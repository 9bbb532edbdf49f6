/*
 * Holds one ME signal's settings and turns them into signal-viewer text. MeObject carries a
 * signal's controller, group and signal indexes and its flags. JalvirixMe packs g50ID, the
 * one-based zone, an inverted status bit and the signal index into one int address.
 * CreateSignalViewerLineNoPrefix writes that address as eight hex digits, checks the given value
 * against the bounds for the object's signalIndex, and returns "ADDRESS=value", or an empty string
 * when the value or index is rejected. GetSignalAllowedValues gives readable range texts for the
 * same indexes, so each of its cases should describe the bounds checked above it. The other
 * helpers parse configuration text (fan stage names, model codes, group and controller labels)
 * into numbers or MEGroupType values and keep no state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using QuameTix.Common.Models;
using QuameTix.JalvirixUtils;

namespace QuameTix.Protocols.ME
{
    /// <summary>
    /// Holds the settings of one ME signal. JalvirixMe reads only g50ID, groupID, isVirtual,
    /// isStatus and signalIndex; the other fields are only stored and copied here.
    /// </summary>
    public class MeObject : IModel<MeObject>
    {
        /// <summary>
        /// Zero-based group number. ConstructMEExternalID adds one and keeps only the low six bits
        /// of the result, so groupID 0..62 gives zones 1..63, while 63 gives zone 64, whose low six
        /// bits are 0.
        /// </summary>
        public int groupID;
        /// <summary>
        /// Shifted left by 14 into the address with no mask, so it fills every bit above the zone
        /// field.
        /// </summary>
        public int g50ID;
        /// <summary>
        /// ConstructMEExternalID does not read this field; it builds the address from the other
        /// fields on each call.
        /// </summary>
        public short externalID;
        public int configID;
        public Boolean useLinkTable;
        public List<ConversionId> operationIDs;
        public List<ConversionId> filterIDs;
        public int conversionID;
        /// <summary>
        /// When true, ConstructMEExternalID leaves the six zone bits of the address at zero.
        /// </summary>
        public Boolean isVirtual;
        public Boolean isFixed;
        /// <summary>
        /// Stored inverted in bit 7 of the address: a status signal puts 0 there, and any other
        /// signal puts 1.
        /// </summary>
        public Boolean isStatus;
        public Boolean isIndoorSignal; //Used for the Remote Controller Indoor Temperature
        /// <summary>
        /// One of the JalvirixMe SIGNAL_ constants. It picks the range check in
        /// CreateSignalViewerLineNoPrefix and fills the low seven bits of the address.
        /// </summary>
        public int signalIndex; //Associated signal index
        public int signalSpecIndex; //Individual signal index (Indoor signal, SetTemp, Etc)

        /// <summary>
        /// Leaves both lists null and every number and flag at zero or false.
        /// </summary>
        public MeObject() { }

        /// <summary>
        /// Copies field by field from baseObject. A null baseObject throws.
        /// </summary>
        public MeObject(MeObject baseObject)
        {
            // Uses the same assignments as CopyFrom, so a field missing there is also missing from
            // copies made this way.
            this.CopyFrom(baseObject);
        }

        /// <summary>
        /// Returns a new object, but operationIDs and filterIDs are list references, so the copy
        /// and the source share the same lists. Changing the lists through one object affects the
        /// other.
        /// </summary>
        public MeObject CopyTo()
        {
            // Fields are listed by hand, so a new field left out here keeps its default in the
            // copy.
            return new MeObject()
            {
                groupID = this.groupID,
                g50ID = this.g50ID,
                externalID = this.externalID,
                configID = this.configID,
                useLinkTable = this.useLinkTable,
                operationIDs = this.operationIDs,
                filterIDs = this.filterIDs,
                conversionID = this.conversionID,
                isVirtual = this.isVirtual,
                isFixed = this.isFixed,
                isStatus = this.isStatus,
                isIndoorSignal = this.isIndoorSignal,
                signalIndex = this.signalIndex,
                signalSpecIndex = this.signalSpecIndex
            };
        }

        /// <summary>
        /// As with CopyTo, the two lists are shared by reference, not duplicated.
        /// </summary>
        public void CopyFrom(MeObject baseObject)
        {
            // Assigns all fourteen fields, so nothing of this object's earlier state survives. Any
            // field added to the class must be added here and in CopyTo.
            this.groupID = baseObject.groupID;
            this.g50ID = baseObject.g50ID;
            this.externalID = baseObject.externalID;
            this.configID = baseObject.configID;
            this.useLinkTable = baseObject.useLinkTable;
            this.operationIDs = baseObject.operationIDs;
            this.filterIDs = baseObject.filterIDs;
            this.conversionID = baseObject.conversionID;
            this.isVirtual = baseObject.isVirtual;
            this.isFixed = baseObject.isFixed;
            this.isStatus = baseObject.isStatus;
            this.isIndoorSignal = baseObject.isIndoorSignal;
            this.signalIndex = baseObject.signalIndex;
            this.signalSpecIndex = baseObject.signalSpecIndex;
        }
    }

    /// <summary>
    /// Signal index constants and static helpers. The constants are switch labels in both
    /// CreateSignalViewerLineNoPrefix and GetSignalAllowedValues, so each must stay distinct. The
    /// address keeps only the low seven bits of an index, so a value above 127 would share its
    /// address bits with a lower index.
    /// </summary>
    static class JalvirixMe
    {
        //Signal Index constants
        public const int SIGNAL_DRIVE               = 0;
        public const int SIGNAL_MODE                = 1;
        public const int SIGNAL_FANSPEED            = 2;
        public const int SIGNAL_AIRDIRECTION        = 3;
        public const int SIGNAL_SETTEMP             = 4;
        public const int SIGNAL_INLETTEMP           = 5; //NOT USED
        public const int SIGNAL_VENTILATION         = 6; //NOT USED
        public const int SIGNAL_REMOCON             = 7;
        public const int SIGNAL_FANTIME             = 8; //NOT USED
        public const int SIGNAL_ERRORSIGN           = 9;
        public const int SIGNAL_ALARMCODE           = 10;
        public const int SIGNAL_ERRORSIGN_TRIGGER   = 11;
        public const int SIGNAL_MODEL               = 12; //Not Used in KNX
        //Individual Control Mode:
        public const int SIGNAL_DRIVEITEM           = 13;
        /// <summary>
        /// Its value 14 is also the shift count for g50ID in ConstructMEExternalID, so renumbering
        /// this constant moves the g50ID bits in every address.
        /// </summary>
        public const int SIGNAL_MODELITEM           = 14;
        public const int SIGNAL_SETTEMPITEM         = 15;
        public const int SIGNAL_FILTERITEM          = 16;
        public const int SIGNAL_AIRDIRITEM          = 17;
        public const int SIGNAL_FAMSPEEDITEM        = 18;
        public const int SIGNAL_TIMERITEM           = 19;
        public const int SIGNAL_SETBACKCTRL         = 20;

        //Additional signals
        public const int SIGNAL_COOLMIN             = 21;
        public const int SIGNAL_COOLMAX             = 22;
        public const int SIGNAL_HEATMIN             = 23;
        public const int SIGNAL_HEATMAX             = 24;
        public const int SIGNAL_AUTOMIN             = 25;
        public const int SIGNAL_AUTOMAX             = 26;
        /// <summary>
        /// SETTEMP1..SETTEMP5 are checked against 4.5..90, a lower floor than the 5 used for
        /// SIGNAL_SETTEMP.
        /// </summary>
        public const int SIGNAL_SETTEMP1            = 27;
        public const int SIGNAL_SETTEMP2            = 28;
        public const int SIGNAL_SETTEMP3            = 29;
        public const int SIGNAL_SETTEMP4            = 30;
        public const int SIGNAL_SETTEMP5            = 31;
        public const int SIGNAL_ROOMHUMIDTY         = 32;
        public const int SIGNAL_BRIGHTNESS          = 33;
        public const int SIGNAL_OCCUPANCY           = 34;
        public const int SIGNAL_OUTDOORTEMP         = 35;

        //Additional Signals for Building Utility
        public const int SIGNAL_FILTERSIGN          = 36;
        public const int SIGNAL_FILTERSIGN_TRIGGER  = 37;
        public const int SIGNAL_AUTOMODESWEX        = 38;

        //Additional signals for Wireless Stats
        public const int SIGNAL_INT_AMBTEMP         = 39; //NOT USED
        public const int SIGNAL_INT_SETTEMP         = 40; //NOT USED

        //Additional signals to Set mode, fan speed
        public const int SIGNAL_MODE_IC             = 41;
        public const int SIGNAL_MODE_LOSSNAY        = 42;
        public const int SIGNAL_MODE_ATW            = 43;
        public const int SIGNAL_FANSPEED_IC         = 44;
        public const int SIGNAL_FANSPEED_LOSSNAY    = 45;
        public const int SIGNAL_ONOFF_COOL          = 46;
        public const int SIGNAL_ONOFF_HEAT          = 47;
        /// <summary>
        /// The highest index, 48, so seven-bit index values up to 127 are still free.
        /// </summary>
        public const int SIGNAL_FANTIME_DIGITS      = 48;

        //Node number for signal
        public static int GetSignalNodeNumber(int signalIndex)
        {
            // Node numbers are one-based: SIGNAL_DRIVE (0) is node 1 and SIGNAL_FANTIME_DIGITS
            // (48) is node 49. The index is not checked against any range.
            return (signalIndex + 1);
        }

        //Constructs KNX external ID for ME signals
        public static int ConstructMEExternalID(MeObject relatedMEObject)
        {
            // A null relatedMEObject throws NullReferenceException when groupID is read.
            int constructedID = 0;
            // groupID is zero-based, but the zone in the address is one-based.
            int zoneID = relatedMEObject.groupID + 1;

            // The parts are joined with + but do not overlap: the signal index is in bits 0-6, the
            // inverted isStatus in bit 7, the zone in bits 8-13 and g50ID from bit 14 up. For
            // example, g50ID 1, groupID 0, isStatus false and signalIndex 4 give 16384 + 256 + 128
            // + 4 = 0x4184.
            if (relatedMEObject.isVirtual == false)
            {
                //0LLL LLLL  LLAA AAAA  APPP PPPP  SSSS SSSS
                constructedID = (relatedMEObject.g50ID << SIGNAL_MODELITEM) + ((zoneID & 0x3F) << 8) + (Convert.ToInt32(!relatedMEObject.isStatus) << 7) + (relatedMEObject.signalIndex & 0x7F);
            }
            else
            {
                // Virtual objects leave the zone bits at zero, so every virtual signal of one
                // g50ID differs only by its flag and signal index.
                constructedID = (relatedMEObject.g50ID << SIGNAL_MODELITEM) + (Convert.ToInt32(!relatedMEObject.isStatus) << 7) + (relatedMEObject.signalIndex & 0x7F);
            }

            // In C#'s default unchecked context, a g50ID of 131072 or more shifts into bit 31 and
            // makes the result negative.
            return constructedID;
        }

        //Creates a signal viewer line without the prefix and external ID
        public static string CreateSignalViewerLineNoPrefix(MeObject meObject, string value)
        {
            // Stays empty unless a case below accepts the value, so an unknown signalIndex and an
            // out-of-range value both return an empty string.
            string line = "";

            try
            {
                float floatValue = 0;
                int intValue = 0;
                string externalIDHex;

                //Get the external address first
                int externalId = ConstructMEExternalID(meObject);

                // "X" gives uppercase hex with no leading zeros. Padding to 8 characters makes
                // 0x4184 read "00004184". A negative int already prints as 8 hex digits.
                externalIDHex = externalId.ToString("X"); //Address is always 8 characters long
                externalIDHex = externalIDHex.PadLeft(8, '0');

                // Only signalIndex picks the case. The group type is not passed in, so SIGNAL_MODE
                // and SIGNAL_FANSPEED use one range for every group.
                int signalIndex = meObject.signalIndex;

                // Every case follows one pattern: check the text against that signal's bounds,
                // then write the address, "=" and the number from the out parameter rather than
                // the raw input text.
                switch (signalIndex)
                {
                    case SIGNAL_DRIVE:
                        {
                           if (TypeUtils.CheckInteger(value, out intValue, 0, 1))
                            {
                                // For g50ID 1, groupID 0, a non-status object and value "1", this
                                // gives "00004180=1".
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_MODE:
                        {
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 9))
                            {
                                // Bounds 0..9 match the ten modes in the default
                                // GetSignalAllowedValues text, whatever the group type.
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_FANSPEED:
                        {
                            // 0..4 runs from Auto to High, and this check is the same for LC
                            // groups, whose allowed-values text lists only 1 and 2.
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 4))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_AIRDIRECTION:
                        {
                            // 0..6 covers Auto, the five positions from Horizontal to Vertical,
                            // and Swing.
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 6))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_SETTEMP:
                        {
                            // Set temperature takes 5..90, and fractional values are allowed.
                            if (TypeUtils.CheckFloat(value, out floatValue, 5f, 90f))
                            {
                                // With address 00004184, a value of 22.5 writes "00004184=22.5".
                                line = externalIDHex + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                            }   
                            break;
                        }
                    case SIGNAL_INLETTEMP:
                        {
                            // Float values are written with the invariant culture, so the decimal
                            // separator is always a point. The allowed-value
                            // texts use a comma, as in "0..99,9".
                            if (TypeUtils.CheckFloat(value, out floatValue, 0, 99.90f))
                            {
                                line = externalIDHex + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case SIGNAL_VENTILATION:
                        {
                            // 0..2 covers Off, Low and High in the matching allowed-values text.
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 2))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_REMOCON:
                        {
                            // 0 permits and 1 prohibits, as in the allowed-values text for this
                            // signal.
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 1))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_FANTIME:
                        {
                            // Accepts up to six digits, so 999999 is the largest value.
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 999999))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_ERRORSIGN:
                        {
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 1))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_ALARMCODE:
                        {
                            // Accepts only 0..9999 here.
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 9999))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_ERRORSIGN_TRIGGER:
                        {
                            // Trigger signals accept only 1; 0 is rejected, so writing the trigger
                            // can only reset the error.
                            if (TypeUtils.CheckInteger(value, out intValue, 1, 1))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_MODEL:
                        {
                            // Model indexes run 0..22 (0x16), matching the list returned by
                            // GetSignalAllowedValues.
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 0x16))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_DRIVEITEM:
                        {
                            // The permission items from SIGNAL_DRIVEITEM to SIGNAL_SETBACKCTRL all
                            // take 0 or 1, which matches the Allow/Not allow text they share.
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 1))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_MODELITEM:
                        {
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 1))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_SETTEMPITEM:
                        {
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 1))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_FILTERITEM:
                        {
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 1))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_AIRDIRITEM:
                        {
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 1))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_FAMSPEEDITEM:
                        {
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 1))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_TIMERITEM:
                        {
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 1))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_SETBACKCTRL:
                        {
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 1))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }

                    #region Additional signals
                    case SIGNAL_COOLMIN:
                        {
                            // The six cool, heat and auto limits share the bounds 4.5..35 and are
                            // written with a point decimal, so 4.5 is written as "4.5".
                            if (TypeUtils.CheckFloat(value, out floatValue, 4.5f, 35f))
                            {
                                line = externalIDHex + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case SIGNAL_COOLMAX:
                        {
                            if (TypeUtils.CheckFloat(value, out floatValue, 4.5f, 35f))
                            {
                                line = externalIDHex + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case SIGNAL_HEATMIN:
                        {
                            if (TypeUtils.CheckFloat(value, out floatValue, 4.5f, 35f))
                            {
                                line = externalIDHex + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case SIGNAL_HEATMAX:
                        {
                            if (TypeUtils.CheckFloat(value, out floatValue, 4.5f, 35f))
                            {
                                line = externalIDHex + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case SIGNAL_AUTOMIN:
                        {
                            if (TypeUtils.CheckFloat(value, out floatValue, 4.5f, 35f))
                            {
                                line = externalIDHex + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case SIGNAL_AUTOMAX:
                        {
                            if (TypeUtils.CheckFloat(value, out floatValue, 4.5f, 35f))
                            {
                                line = externalIDHex + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case SIGNAL_SETTEMP1:
                        {
                            if (TypeUtils.CheckFloat(value, out floatValue, 4.5f, 90f))
                            {
                                line = externalIDHex + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case SIGNAL_SETTEMP2:
                        {
                            if (TypeUtils.CheckFloat(value, out floatValue, 4.5f, 90f))
                            {
                                line = externalIDHex + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case SIGNAL_SETTEMP3:
                        {
                            if (TypeUtils.CheckFloat(value, out floatValue, 4.5f, 90f))
                            {
                                line = externalIDHex + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case SIGNAL_SETTEMP4:
                        {
                            if (TypeUtils.CheckFloat(value, out floatValue, 4.5f, 90f))
                            {
                                line = externalIDHex + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case SIGNAL_SETTEMP5:
                        {
                            if (TypeUtils.CheckFloat(value, out floatValue, 4.5f, 90f))
                            {
                                line = externalIDHex + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case SIGNAL_ROOMHUMIDTY:
                        {
                            // A percentage, 0..100, written as an integer.
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 100))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_BRIGHTNESS:
                        {
                            // 0 is dark and 1 is bright.
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 1))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_OCCUPANCY:
                        {
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 1))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_OUTDOORTEMP:
                        {
                            // Uses the same float bounds and output format as SIGNAL_INLETTEMP.
                            if (TypeUtils.CheckFloat(value, out floatValue, 0, 99.90f))
                            {
                                line = externalIDHex + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    #endregion

                    #region Additional Signals for Building Utility
                    case SIGNAL_FILTERSIGN:
                        {
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 1))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_FILTERSIGN_TRIGGER:
                        {
                            // Like the error trigger, only 1 is accepted, which resets the filter
                            // sign.
                            if (TypeUtils.CheckInteger(value, out intValue, 1, 1))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_AUTOMODESWEX:
                        {
                            // 0..2 matches the three auto-mode options: disabled, single setpoint
                            // and dual setpoint.
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 2))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    #endregion

                    #region Additional signals for Wireless Stats
                    case SIGNAL_INT_AMBTEMP:
                        {
                            // Uses the same bounds as the other 0..99.9 temperatures.
                            if (TypeUtils.CheckFloat(value, out floatValue, 0f, 99.9f))
                            {
                                line = externalIDHex + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case SIGNAL_INT_SETTEMP:
                        {
                            // Uses the same bounds as SETTEMP1..SETTEMP5.
                            if (TypeUtils.CheckFloat(value, out floatValue, 4.5f, 90f))
                            {
                                line = externalIDHex + "=" + floatValue.ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    #endregion

                    #region Additional signals to Set mode, fan speed
                    case SIGNAL_MODE_IC: //Mode for Individual Control
                        {
                            // Uses the same range as SIGNAL_MODE.
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 9))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_MODE_LOSSNAY: //Mode for Lossnay
                        {
                            // Covers the three Lossnay modes, 0..2.
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 2))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_MODE_ATW: //Mode for ATW Unit
                        {
                            // Covers the five ATW modes, 0..4.
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 4))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_FANSPEED_IC: //Fan Speed for Individual Control
                        {
                            // Uses the same range as SIGNAL_FANSPEED.
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 4))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_FANSPEED_LOSSNAY: //Fan Speed for Lossnay
                        {
                            // Lossnay fan speed has no Auto stage, so the range starts at 1.
                            if (TypeUtils.CheckInteger(value, out intValue, 1, 2))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_ONOFF_COOL: //Unit on/off for ATW Unit cool
                        {
                            // These on/off signals take a 0..100 range rather than 0/1.
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 100))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_ONOFF_HEAT: //Unit on/off for ATW Unit heat
                        {
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 100))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    case SIGNAL_FANTIME_DIGITS:
                        {
                            // Accepts two digits, so 99 is the largest value.
                            if (TypeUtils.CheckInteger(value, out intValue, 0, 99))
                            {
                                line = externalIDHex + "=" + intValue.ToString();
                            }
                            break;
                        }
                    #endregion
                }

                // Empty when no case matched or when the range check failed.
                return line;
            }
            catch (Exception ex)
            {
                // An exception, such as one from a null meObject, is logged and also returns an
                // empty string, so the caller gets the same result as for a rejected value.
                JalvirixLog.WriteError("Unable to Create the Signal Viewer line. Line: " + line + ". Error: " + ex.Message, 0);
                return "";
            }
        }

        //Gets the signal allowed values
        internal static string GetSignalAllowedValues(int signalIndex, MEGroupType type)
        {
            // Only SIGNAL_MODE and SIGNAL_FANSPEED read type; every other index returns one fixed
            // text.
            switch (signalIndex)
            {
                case SIGNAL_DRIVE:
                    {
                        return "0-Off, 1-On";
                    }
                case SIGNAL_MODE:
                    {
                        // LC and BU/WH groups use their own mode lists. These are the same texts
                        // as SIGNAL_MODE_LOSSNAY and SIGNAL_MODE_ATW, so the two places must be
                        // kept in step.
                        if (type == MEGroupType.LC)
                        {
                            return "0-LC_Auto, 1-Heat Recovery, 2-Bypass";
                        }
                        else if (type == MEGroupType.BU || type == MEGroupType.WH)
                        {
                            return "0-Hot_Water, 1-Heating, 2-Heating_Eco, 3-Anti_Freeze, 4-Cooling";
                        }
                        else
                        {
                            // Any group type other than LC, BU and WH, including SYS_COMPONENT,
                            // gets the full ten-mode list.
                            return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Auto Heat, 6-Auto Cool, 7-Setback, 8-Setbackheat, 9-Setbackcool";
                        }
                    }
                case SIGNAL_FANSPEED:
                    {
                        // LC groups only have Low and High, which matches SIGNAL_FANSPEED_LOSSNAY.
                        if (type == MEGroupType.LC)
                        {
                            return "1-Low, 2-High";
                        }
                        else
                        {
                            // Five entries, matching the 0..4 check in
                            // CreateSignalViewerLineNoPrefix.
                            return "0-Auto, 1-Low, 2-Mid2, 3-Mid1, 4-High"; 
                        }
                    }
                case SIGNAL_AIRDIRECTION:
                    {
                        return "0-Auto, 1-Horizontal, 2-Position-2, 3-Position-3, 4-Position-4, 5-Vertical, 6-Swing";
                    }
                case SIGNAL_SETTEMP:
                    {
                        return "5..90";
                    }
                case SIGNAL_INLETTEMP:
                    {
                        return "0..99,9";
                    }
                case SIGNAL_VENTILATION:
                    {
                        return "0-Off, 1-Low, 2-High";
                    }
                case SIGNAL_REMOCON:
                    {
                        return "0-Permit, 1-Prohibit";
                    }
                case SIGNAL_FANTIME:
                    {
                        return "0..999999";
                    }
                case SIGNAL_ERRORSIGN:
                    {
                        return "0-No error; 1-Group error";
                    }
                case SIGNAL_ALARMCODE:
                    {
                        return "-1: Comm Error, 0..9999: Group Error Code";
                    }
                case SIGNAL_ERRORSIGN_TRIGGER:
                    {
                        return "1-Reset the error";
                    }
                case SIGNAL_MODEL:
                    {
                        return "0-IC, 1-KIC, 2-AIC, 3-LC, 4-FU, 5-BU, 6-WH, 7-CEh, 8-DC, 9-AHC, 10-RC, 11-ME, 12-RC, 13-URC, 14-GW, 15-TR, 16-AN, 17-GR, 18-SR, 19-ST, 20-SC, 21-??, 22-NONE";
                    }
                // All the individual-permission items share the same 0/1 meaning.
                case SIGNAL_DRIVEITEM:case SIGNAL_MODELITEM:case SIGNAL_SETTEMPITEM:case SIGNAL_FILTERITEM:case SIGNAL_AIRDIRITEM:case SIGNAL_FAMSPEEDITEM:
                case SIGNAL_TIMERITEM:
                case SIGNAL_SETBACKCTRL:
                    {
                        // Eight indexes share this text, and the same eight each have a 0/1 check
                        // above, so both switches must list them.
                        return "0-Allow, 1-Not allow";
                    }
                case SIGNAL_COOLMIN:case SIGNAL_COOLMAX:case SIGNAL_HEATMIN:case SIGNAL_HEATMAX:case SIGNAL_AUTOMIN:case SIGNAL_AUTOMAX:
                    {
                        // Uses a comma decimal, so this reads 4.5 to 35.
                        return "4,5..35";
                    }
                case SIGNAL_SETTEMP1:case SIGNAL_SETTEMP2:case SIGNAL_SETTEMP3:case SIGNAL_SETTEMP4:case SIGNAL_SETTEMP5:
                    {
                        // Reads 4.5 to 90, the bounds checked for SETTEMP1..SETTEMP5 and
                        // SIGNAL_INT_SETTEMP.
                        return "4,5..90";
                    }
                case SIGNAL_ROOMHUMIDTY:
                    {
                        return "0..100";
                    }
                case SIGNAL_BRIGHTNESS:
                    {
                        return "0: Dark, 1: Bright";
                    }
                case SIGNAL_OCCUPANCY:
                    {
                        return "0: Absence, 1:Occupancy";
                    }
                case SIGNAL_OUTDOORTEMP:
                    {
                        return "0..99,9";
                    }
                case SIGNAL_FILTERSIGN:
                    {
                        return "0-Ok, 1-Dirty";
                    }
                case SIGNAL_FILTERSIGN_TRIGGER:
                    {
                        return "1-Reset the filter";
                    }
                case SIGNAL_AUTOMODESWEX:
                    {
                        return "0-Disable; 1-Auto with single setpoint; 2-Auto with dual setpoint";
                    }
                case SIGNAL_INT_AMBTEMP:
                    {
                        return "0..99,9";
                    }
                case SIGNAL_INT_SETTEMP:
                    {
                        return "4,5..90";
                    }
                case SIGNAL_MODE_IC:
                    {
                        // Same list as the default SIGNAL_MODE text.
                        return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Auto Heat, 6-Auto Cool, 7-Setback, 8-Setbackheat, 9-Setbackcool";
                    }
                case SIGNAL_MODE_LOSSNAY:
                    {
                        return "0-LC_Auto, 1-Heat Recovery, 2-Bypass";
                    }
                case SIGNAL_MODE_ATW:
                    {
                        return "0-Hot_Water, 1-Heating, 2-Heating_Eco, 3-Anti_Freeze, 4-Cooling";
                    }
                case SIGNAL_FANSPEED_IC:
                    {
                        // Same list as the non-LC SIGNAL_FANSPEED text.
                        return "0-Auto, 1-Low, 2-Mid2, 3-Mid1, 4-High";
                    }
                case SIGNAL_FANSPEED_LOSSNAY:
                    {
                        return "1-Low, 2-High";
                    }
                case SIGNAL_ONOFF_COOL:
                    {
                        // The ON_OFF signals show 0..100, matching their integer check.
                        return "0..100";
                    }
                case SIGNAL_ONOFF_HEAT:
                    {
                        return "0..100";
                    }
                case SIGNAL_FANTIME_DIGITS:
                    {
                        return "0..99";
                    }
                default:
                    // An index with no case returns null rather than an empty string, so callers
                    // must check for null.
                    return null;
            }
        }

        //Gets the Fan speed

        internal static int GetFanSpeedFromString(string fanSpeed, string FanExLow)
        {
            // Returns a stage count: 0 for NONE or unknown text; 2, 3 or 4 for the stage names; 3
            // whenever FanExLow is "ENABLE"; and 4 when either argument is null.
            try
            {
                // ToString on a string returns the same text, and it throws when fanSpeed is null,
                // which sends control to the catch.
                string fan = fanSpeed.ToString();

                //Check is Ex Low is set
                if (FanExLow.ToString() == "ENABLE")
                    return 3;

                // Reached only when FanExLow is not exactly "ENABLE", so the ex-low check wins
                // over every stage name: "2STAGES" with "ENABLE" returns 3. Matching is
                // case-sensitive, so "2stages" falls to default.
                switch (fan)
                {
                    case "NONE":
                        return 0; //0 (Auto)

                    case "2STAGES":
                        return 2; //Low, High
                       
                    case "3STAGES":
                        return 3; //Low, Medium, High
                        
                    case "4STAGES":
                        return 4; //Low, Medium2, Medium1, High
                        
                    default:
                        // Unknown text counts as no stages, the same as NONE.
                        return 0; //0 (Auto)
                        
                }
            }
            catch
            {
                // A null fanSpeed or FanExLow ends up here and reports 4, the largest stage count.
                // fanSpeed is read first, so a null fanSpeed returns 4 even when ex-low is
                // enabled.
                return 4;
            }
        }

        //Gets the Model value from the string
        internal static MEGroupType GetModelIdxFromString(string model)
        {
            // Matching is case-sensitive, so "ic" or "Ceh" returns SYS_COMPONENT.
            try
            {
                // A null model matches no case in a string switch and goes to default,
                // SYS_COMPONENT.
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
                        return MEGroupType.IC; //KIC is the same as IC
                    case "AIC":
                        return MEGroupType.IC; //AIC is the same as IC
                    default:
                        return MEGroupType.SYS_COMPONENT;
                }
            }
            catch
            {
                return MEGroupType.IC;
            }
        }

        /// <summary>
        /// Only the legacy ME DPT has a description; every other DPT gets an empty string.
        /// </summary>
        internal static object GetDPTDescription(Protocols.KNX.Base_Dpt_Hvac dpt)
        {
            // The return type is object, but both paths return a string.
            if (dpt == Protocols.KNX.Base_Dpt_Hvac.DPT_5X_LEG_ME)
            {
                return "Legacy 5.x - (0-Cool, 1-Dry, 2-Fan, 3-Heat, 4-Auto)";
            }

            return "";
        }

        /// <summary>
        /// Turns a group label into a zero-based index, and "-" means no group and returns -1. With
        /// no dash, the first character is dropped: "G5" gives 4. With a dash, the number runs from
        /// the second character up to " -": "G12 - Office" gives IndexOf(" -") = 3, Substring(1, 2)
        /// = "12", giving 11. A non-numeric part throws FormatException. A dash without a space
        /// before it makes IndexOf return -1, and Substring then throws. A null value throws.
        /// </summary>
        public static short GetIndexFromGroupName(string value)
        {
            
            // -1 is returned for "-", and a label numbered 0, such as "G0", also gives -1.
            short index = -1;

            // Only the exact text "-" skips parsing. Any other text with a dash, such as " -",
            // goes on to the branch below.
            if (value != "-")
            {
                // A one-character label such as "G" leaves empty text, which Convert.ToInt16
                // rejects with FormatException.
                if (!value.Contains("-"))
                {
                    // Convert.ToInt16 limits the number to the short range, and a number above it
                    // throws OverflowException.
                    index = (short)(Convert.ToInt16(value.Substring(1)) - 1);
                }
                else
                {
                    index = (short)(Convert.ToInt16(value.Substring(1, value.IndexOf(" -") - 1)) - 1);
                }
            }

            return index;
        }

        /// <summary>
        /// Turns a controller label into a zero-based index from its second space-separated word:
        /// "Controller 3" gives 2. "-" returns -1. A label with no space throws
        /// IndexOutOfRangeException, and a non-numeric word throws FormatException.
        /// </summary>
        public static short GetIndexFromControllerName(string value)
        {
            // -1 is returned for "-", and also for "Controller 0".
            short index = -1;

            if (value != "-")
            {
                // The text is split on single spaces, so a double space makes word 1 empty and
                // Convert.ToInt16 throws FormatException. Words after the second, as in
                // "Controller 3 extra", are ignored. A null value throws NullReferenceException.
                index = (short)(Convert.ToInt16(value.Split(' ')[1]) - 1);
            }

            return index;
        }
    }
}
