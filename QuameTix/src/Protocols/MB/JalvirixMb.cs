/*
 * Translates Modbus configuration values to and from the "number: label" strings shown in grid
 * combo boxes, and fills those combo boxes. These values are Modbus function codes, data formats,
 * byte orders and slave read/write modes. It also builds signal-viewer lines of the form
 * "HEXID=value;": the typed value is checked against the object's format and bit length, and for
 * virtual master objects the hex id is derived from the port and the device's position on its
 * node. Further helpers pick free slave addresses and names, test which registers a multi-register
 * object covers, remap conversion indices and decode older numeric config values. The class keeps
 * no mutable state. Only the combo fillers and the conversion remappers change their arguments, so
 * the methods can be called in any order.
 */
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.MB.External;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;

namespace QuameTix.Protocols.MB
	{
	/// <summary>
	/// Every field is a constant, so each method depends only on its arguments and the results of
	/// the TypeUtils, JalvirixLog and JalvirixBACnet calls it makes.
	/// </summary>
	public static class JalvirixMb
	{
        #region Const Format Strings
        /// <summary>
        /// Function labels carry the standard Modbus function code before the colon (1–6, 15, 16).
        /// GetIndexFromString reads that number back, so each label must start with an integer
        /// followed by ':'. Both directions of each mapping switch on the same constant, so edited
        /// text stays consistent between them, but a cell already holding the old text would map to
        /// null.
        /// </summary>
        private const string READ_COILS_STRING = "1: Read Coils";
        private const string READ_DISC_INPUTS_STRING = "2: Read Discrete Inputs";
        private const string READ_HOLD_REGS_STRING = "3: Read Holding Registers";
        private const string READ_INPUT_REGS_STRING = "4: Read Input Registers";
        private const string WRITE_SINGLE_COIL_STRING = "5: Write Single Coil";
        private const string WRITE_SINGLE_REG_STRING = "6: Write Single Register";
        private const string WRITE_MULT_COILS_STRING = "15: Write Multiple Coils";
        private const string WRITE_MULT_REGS_STRING = "16: Write Multiple Registers";

        /// <summary>
        /// Format labels, offered in this order by PopulateFormatComboBox after its leading "-"
        /// entry.
        /// </summary>
        private const string UNSIGNED_STRING = "0: Unsigned";
        private const string SIGNED_C2_STRING = "1: Signed (C2)";
        private const string SIGNED_C1_STRING = "2: Signed (C1)";
        private const string FLOAT_STRING_FORMAT = "3: Float";
        private const string BITFIELDS_STRING = "4: BitFields";

        /// <summary>
        /// Byte-order labels map to plain integer codes 0–3 rather than an enum. "-" stands for -1
        /// in both GetByteOrderFromIndex and GetIndexFromByteOrder.
        /// </summary>
        private const string BIG_ENDIAN_STRING = "0: Big Endian";
        private const string LITTLE_ENDIAN_STRING = "1: Little Endian";
        private const string WORD_INV_BE_STRING = "2: Word Inv BE";
        private const string WORD_INV_LE_STRING = "3: Word Inv LE";

        /// <summary>
        /// Read/write labels for slave objects, shared by the MBS combo filler and the two MBS
        /// conversion methods.
        /// </summary>
        private const string MBS_READ_STRING = "0: Read";
        private const string MBS_TRIGGER_STRING = "1: Trigger";
        private const string MBS_READWRITE_STRING = "2: Read / Write";

        #endregion

        #region Public Methods

        /// <summary>
        /// NO_FORMAT and any value without a named case both give "-". An enum value with no case
        /// therefore comes back through GetIndexFromFormatString as NO_FORMAT, not as itself.
        /// </summary>
        public static String GetFormatStringFromIndex(MbmObjectType type)
		{
			switch (type)
				{
				case MbmObjectType.UNSIGNED:
					return UNSIGNED_STRING;
				case MbmObjectType.SIGNED_C2:
					return SIGNED_C2_STRING;
				case MbmObjectType.SIGNED_C1:
					return SIGNED_C1_STRING;
				case MbmObjectType.FLOAT:
					return FLOAT_STRING_FORMAT;
				case MbmObjectType.BITFIELDS:
					return BITFIELDS_STRING;
                case MbmObjectType.NO_FORMAT:
                    return "-";
                default:
					return "-";
				}
		}
        
		/// <summary>
		/// Matching is exact and case-sensitive. Unknown text, including the "99: Error comm" entry
		/// that PopulateFormatComboBox can add, returns null, so callers can tell it apart from
		/// "-", which maps to NO_FORMAT.
		/// </summary>
		public static MbmObjectType? 
            GetIndexFromFormatString(String line)
        {
			switch (line)
            {
				case UNSIGNED_STRING:
					return MbmObjectType.UNSIGNED;
				case SIGNED_C2_STRING:
					return MbmObjectType.SIGNED_C2;
				case SIGNED_C1_STRING:
					return MbmObjectType.SIGNED_C1;
				case FLOAT_STRING_FORMAT:
					return MbmObjectType.FLOAT;
				case BITFIELDS_STRING:
					return MbmObjectType.BITFIELDS;
                case "-":
                    return MbmObjectType.NO_FORMAT;
                default:
					return null;
			}
		}

        /// <summary>
        /// Codes 0–3 select a label; -1 and every other integer give "-".
        /// </summary>
        public static String GetByteOrderFromIndex(int i)
        {
            switch (i)
            {
                case 0:
                    return BIG_ENDIAN_STRING;

                case 1:
                    return LITTLE_ENDIAN_STRING;

                case 2:
                    return WORD_INV_BE_STRING;

                case 3:
                    return WORD_INV_LE_STRING;
                case -1:
                    return "-";
                default:
                    return "-";
            }
        }
        /// <summary>
        /// Returns 0–3 for the four labels and -1 for "-". Anything else returns null, including a
        /// null string, since a switch on a null string matches no constant case and lands in
        /// default.
        /// </summary>
        public static int? 
            GetIndexFromByteOrder(String line)
        {
			
			switch (line)
			{
				case BIG_ENDIAN_STRING:
					return 0;
				case LITTLE_ENDIAN_STRING:
					return 1;
				case WORD_INV_BE_STRING:
					return 2;
				case WORD_INV_LE_STRING:
					return 3;
                case "-":
                    return -1;
				default:
					return null;
			}
		}

		/// <summary>
		/// For example, READ_HOLD_REGS gives "3: Read Holding Registers". NO_FUNCTION and unnamed
		/// values give "-".
		/// </summary>
		public static String GetFunctionFromIndex(ModbusFunction func)
		{
			switch (func)
				{
				case ModbusFunction.READ_COILS:
					return READ_COILS_STRING;
				case ModbusFunction.READ_DISC_INPUTS:
					return READ_DISC_INPUTS_STRING;
				case ModbusFunction.READ_HOLD_REGS:
					return READ_HOLD_REGS_STRING;
				case ModbusFunction.READ_INPUT_REGS:
					return READ_INPUT_REGS_STRING;
				case ModbusFunction.WRITE_SINGLE_COIL:
					return WRITE_SINGLE_COIL_STRING;
				case ModbusFunction.WRITE_SINGLE_REG:
					return WRITE_SINGLE_REG_STRING;
                case ModbusFunction.WRITE_MULT_COILS:
                    return WRITE_MULT_COILS_STRING;
                case ModbusFunction.WRITE_MULT_REGS:
                    return WRITE_MULT_REGS_STRING;
                case ModbusFunction.NO_FUNCTION:
                    return "-";
                default:
					return "-";
				}
		}
		/// <summary>
		/// Inverse of GetFunctionFromIndex: "-" yields NO_FUNCTION and unrecognized text yields
		/// null.
		/// </summary>
		public static ModbusFunction? GetIndexFromFunction(String function)
		{
			switch (function)
				{
				case READ_COILS_STRING:
					return ModbusFunction.READ_COILS;
				case READ_DISC_INPUTS_STRING:
					return ModbusFunction.READ_DISC_INPUTS;
				case READ_HOLD_REGS_STRING:
					return ModbusFunction.READ_HOLD_REGS;
				case READ_INPUT_REGS_STRING:
					return ModbusFunction.READ_INPUT_REGS;
				case WRITE_SINGLE_COIL_STRING:
					return ModbusFunction.WRITE_SINGLE_COIL;
				case WRITE_SINGLE_REG_STRING:
					return ModbusFunction.WRITE_SINGLE_REG;
                case WRITE_MULT_COILS_STRING:
                    return ModbusFunction.WRITE_MULT_COILS;
                case WRITE_MULT_REGS_STRING:
                    return ModbusFunction.WRITE_MULT_REGS;
                case "-":
                    return ModbusFunction.NO_FUNCTION;
                default:
					return null;
				}
		}

		/// <summary>
		/// Reads the number before the first ':' of a combo label. For example, "16: Write Multiple
		/// Registers" splits to "16" and returns 16.
		/// </summary>
		public static Int16 GetIndexFromString(String s)
		{
			try
			{
                // "-" is the undefined entry and maps to -1 without parsing.
                if(s == "-")
                {
                    return -1;
                } else
                {
                    // Text without a numeric prefix, a number outside the Int16 range, or a null
                    // string throws here and is handled by the catch.
                    return Convert.ToInt16(s.Split(':')[0]);
                }
			} catch (Exception e)
			{
				// A failure is logged and reported as -1, the same value "-" produces, so the
				// caller cannot tell the two apart.
				JalvirixLog.WriteError("Unable to GetIndexFromString: " + e.Message, 0);
				return -1;
			}
		}

	    /// <summary>
	    /// Turns a one-based register number from the grid into a zero-based address: "40" gives
	    /// 39, "-" gives -1.
	    /// </summary>
	    public static int GetIndexFromRegister(String v)
	    {
	        if (v == "-")
	        {
	            return -1;
	        }
	        else
	        {
	            // Unlike GetIndexFromString, parse errors here are not caught and reach the
	            // caller.
	            return Convert.ToInt32(v)-1;
	        }
	    }

        /// <summary>
        /// For a slave object the position index itself is the id, written as at least eight
        /// uppercase hex digits. For example, index 26 gives "0000001A", and "123" on a 16-bit
        /// unsigned object gives "0000001A=123;".
        /// </summary>
        public static bool CreateMBSSignalViewerLineNoPrefix(MbsObject mbsObject, int index,string valueString, out string valueLine, out string errorMessage)
        {
            try
            {   
                string externalid = index.ToString("X").PadLeft(8, '0');
                // lenBits is fixed at 1. It only matters in the BITFIELDS branch, where the error
                // text then quotes an upper bound of 2.
                return GetModbusValueLine(externalid, mbsObject.format, mbsObject.dataLength, valueString, out valueLine, out errorMessage, 1);
            }
            catch
            {
                // Any exception yields false with empty outputs and is not logged, unlike the
                // master variant below.
                valueLine = "";
                errorMessage = "";
                return false;
            }
            
           
        }
        /// <summary>
        /// Master counterpart: the id comes from ConstructMBMExternalID, so a virtual object gets a
        /// port- and device-derived id instead of its index.
        /// </summary>
        public static bool CreateMBMSignalViewerLineNoPrefix(MbmObject mbmObject,int index,string valueString,List<MbmDevice> enabledDevices, out string valueLine, out string errorMessage)
        {
            try
            {
                // When ConstructMBMExternalID returns -1, the id formats as "FFFFFFFF", since hex
                // formatting of a negative int shows its two's-complement bits.
                int externalIdValue = ConstructMBMExternalID(mbmObject, index, enabledDevices);
                string externalid = externalIdValue.ToString("X").PadLeft(8, '0');
                return GetModbusValueLine(externalid, mbmObject.format, mbmObject.dataLength, valueString, out valueLine, out errorMessage, 1);
            }
            catch(Exception ex)
            {
                // Exceptions are logged first, then reported as false with empty outputs.
                valueLine = "";
                errorMessage = "";
                JalvirixLog.WriteError(ex);
                return false;
            }
             
        }
        /// <summary>
        /// Builds the numeric id for a master object. Non-virtual objects use the caller's index
        /// unchanged. Virtual ids start at 0x8000, add the port shifted into bits 11 and up, and
        /// add a device slot that is a multiple of 8 in the low bits.
        /// </summary>
        public static int ConstructMBMExternalID(MbmObject relatedMBMObject, int index,List<MbmDevice> enabledDevices)
        {
            if (!relatedMBMObject.isVirtual)
            {
                return index;
            }
            else
            {
                // The fixed id for a virtual object with neither port nor device equals the
                // general formula with port 15 and slot 0: 32768 + 15 * 2048.
                if (relatedMBMObject.port == -1 && relatedMBMObject.deviceIndex == -1)
                {
                    //16*2048=0xF800=63488
                    return 63488;
                }

                // For example, port 2 gives 4096. The shift runs before the port is checked, but
                // its result only reaches a return on paths where port is not -1.
                int virtualID = (int)relatedMBMObject.port << 11;
                int tmpID;
                int result;
                // Port without device uses slot 0x7F8. For example, port 2 gives 32768 + 4096 +
                // 2040 = 38904 (0x97F8).
                if(relatedMBMObject.port != -1 && relatedMBMObject.deviceIndex==-1)
                {
                    tmpID = 0x7F8;//0x7F8 == 127 * 8 = 2040
                    result = 0x8000 + tmpID + virtualID;
                    return result;
                }
                // Port and device: the device's position among enabled devices on its node, times
                // 8, fills the low part. For example, position 3 on port 1 gives 32768 + 2048 + 24
                // = 34840 (0x8818).
                if(relatedMBMObject.port!=-1 && relatedMBMObject.deviceIndex!=-1)
                {
                    tmpID=GetSortedDeviceIndex(relatedMBMObject, enabledDevices);
                    // A device that is not among the enabled devices makes the whole id -1.
                    if (tmpID == -1)
                    {
                        return -1;
                    }
                    tmpID <<= 3;
                    result = 0x8000 + virtualID + tmpID;
                    return result;
                }
                // Reached only when port is -1 but a device index is set.
                return -1;
            }
        }
        /// <summary>
        /// Finds the enabled device whose Index equals the object's deviceIndex, then returns its
        /// zero-based position among the enabled devices sharing its NodeIndex, in list order. For
        /// example, enabled devices on that node with Index 4, 7 and 9, and deviceIndex 9, give 2.
        /// </summary>
        public static int GetSortedDeviceIndex(MbmObject relatedMBMObject, List<MbmDevice> enabledDevices)
        {
            MbmDevice relatedMBMDevice = null;
            List<MbmDevice> enabledDeviceInCurrentChannel = new List<MbmDevice>();
            // With no enabled device of that Index the result is -1. enabledDevices itself must
            // not be null, since Any would throw.
            if (enabledDevices.Any(o => o.Index == relatedMBMObject.deviceIndex))
            {
                MbmDevice device = enabledDevices.FirstOrDefault(x => x.Index == relatedMBMObject.deviceIndex);
                // The match is wrapped in a new MbmDevice, and only its NodeIndex and Index are
                // read afterwards.
                relatedMBMDevice = new MbmDevice(device);

                enabledDeviceInCurrentChannel = enabledDevices.Where(x => x.NodeIndex == relatedMBMDevice.NodeIndex).ToList();
            }else
            {
                return -1;
            }

            if (enabledDeviceInCurrentChannel != null && relatedMBMDevice != null)
            {
                // FindIndex gives the position within the filtered list, which keeps the order of
                // enabledDevices.
                return enabledDeviceInCurrentChannel.FindIndex(x => x.Index == relatedMBMDevice.Index);
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// Any unparseable input, including null or empty text, returns -1 even though TryParse
        /// leaves result at 0.
        /// </summary>
        internal static int GetV4BitNumber(string inputString)
        {
            int result = -1;
            if (int.TryParse(inputString, out result))
            {
                return result;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Maps an older read/write index to the 0/2 codes that GetRWFromBACClient also returns: 0
        /// and 2 give 0, while 1 and every other value give 2.
        /// </summary>
        internal static int GetV4ReadWrite(int rwIndex)
        {
            switch (rwIndex)
            {
                case 0: // Read
                    return 0;
                case 1: // Read/Write
                    return 2;
                case 2: // Trigger
                    return 0;
                default: //  Read/Write
                    return 2;

            }
        }

        /// <summary>
        /// Bit length implied by an older combined format index: 1–4 give 16, 5–7 give 32, and
        /// anything else falls back to 16. It pairs with GetV4Format; for example, index 6 yields
        /// SIGNED_C1 with 32 bits.
        /// </summary>
        internal static int GetV4LenBits(int formatIndex)
        {
            switch (formatIndex)
            {
                case 1:  // u16
                    return 16;
                case 2: // s16C1
                    return 16;
                case 3:  // s16C2
                    return 16;
                case 4: // bits
                    return 16;
                case 5:   // u32
                    return 32;
                case 6:// s32C1
                    return 32;
                case 7:// float
                    return 32;
                default:
                    return 16;
            }
        }

        /// <summary>
        /// Format half of the same index. 1 and 5 both map to UNSIGNED and differ only in
        /// GetV4LenBits. Unlisted indices, including 0, give NO_FORMAT.
        /// </summary>
        internal static MbmObjectType GetV4Format(int formatIndex)
        {
            switch (formatIndex)
            {
                case 1:  // u16
                    return MbmObjectType.UNSIGNED;
                case 2: // s16C1
                    return MbmObjectType.SIGNED_C1;
                case 3:  // s16C2
                    return MbmObjectType.SIGNED_C2;
                case 4: // bits
                    return MbmObjectType.BITFIELDS;
                case 5:   // u32
                    return MbmObjectType.UNSIGNED;
                case 6:// s32C1
                    return MbmObjectType.SIGNED_C1;
                case 7:// float
                    return MbmObjectType.FLOAT;
                default:
                    return MbmObjectType.NO_FORMAT;
            }
        }

        /// <summary>
        /// Converts a one-based address text to zero-based: "10" gives 9. Zero and negative numbers
        /// pass through unchanged, and unparseable text gives 0, not -1.
        /// </summary>
        internal static int GetV4Address(string inputString)
        {
            int startindex = -1;
            if (int.TryParse(inputString, out startindex))
            {
                if (startindex > 0)
                {
                    return startindex - 1;
                }
                else
                {
                    return startindex;
                }
            }
            return 0;
        }

        /// <summary>
        /// Checks valueString with the TypeUtils method for the given format and length, using the
        /// bounds shown. On success it sets valueLine to regID, "=", the parsed number and ";". The
        /// number is written back from the parsed value rather than the typed text. Each failure
        /// returns false with a resource message specific to that format and length.
        /// </summary>
        public static bool GetModbusValueLine(string regID,MbmObjectType format,int dataLength,string valueString,out string valueLine,out string errorMessage,int lenBits=1)
        {
            // Both outputs start empty, so a format and length pair with no branch, such as a
            // 1-bit unsigned object, returns true with an empty line.
            errorMessage = "";
            valueLine = "";
            switch (format)
            {
                case MbmObjectType.UNSIGNED:
                    {
                        // Lengths 16, 32, 48 and 64 correspond to one to four 16-bit registers,
                        // matching the spans RegisterContained tests.
                        switch (dataLength)
                        {
                            case 16:
                                {
                                    UInt16 result16;
                                    if (!TypeUtils.CheckUInt16(valueString, out result16, 0UL, 65535UL))//0000 ~ 65535
                                    {
                                        errorMessage = Resources.message_mbm_invalidUInt16;
                                        valueLine = "";
                                        return false;
                                    }
                                    valueLine = regID + "=" + result16 + ";";
                                    break;
                                }
                            case 32:
                                {
                                    UInt32 result32;
                                    if (!TypeUtils.CheckUInt32(valueString, out result32, 0UL, 4294967295UL))//0000 ~ 4294967295
                                    {
                                        errorMessage = Resources.message_mbm_invalidUInt32;
                                        valueLine = "";
                                        return false;
                                    }
                                    valueLine = regID + "=" + result32 + ";";
                                    break;
                                }
                            case 48:
                                {
                                    UInt64 result48;
                                    // 48-bit values are held in a UInt64; the upper bound
                                    // 281474976710655 is 2^48 - 1.
                                    if (!TypeUtils.CheckUInt48(valueString, out result48, 0UL, 281474976710655UL))// 0~281474976710655
                                    {
                                        errorMessage = Resources.message_mbm_invalidUInt48;
                                        valueLine = "";
                                        return false;
                                    }
                                    valueLine = regID + "=" + result48 + ";";
                                    break;
                                }
                            case 64:
                                {
                                    UInt64 result64;
                                    if (!TypeUtils.CheckUInt64(valueString, out result64, 0UL, UInt64.MaxValue))// 0~18446744073709551615
                                    {
                                        errorMessage = Resources.message_mbm_invalidUInt64;
                                        valueLine = "";
                                        return false;
                                    }
                                    valueLine = regID + "=" + result64 + ";";
                                    break;
                                }
                            default:
                                break;
                        }
                        break;
                    }
                case MbmObjectType.SIGNED_C2:
                    {
                        switch (dataLength)
                        {
                            case 16:
                                {
                                    Int16 int16;
                                    // Two's-complement ranges are asymmetric, one more value below
                                    // zero than above: -32768 to 32767 for 16 bits.
                                    if (!TypeUtils.CheckSignedC2_16(valueString, out int16, -32768, 32767))//-32768 ~ 32767
                                    {
                                        errorMessage = Resources.message_mbm_invalidSigC216;
                                        valueLine = "";
                                        return false;
                                    }
                                    valueLine = regID + "=" + int16 + ";";
                                    break;
                                }
                            case 32:
                                {
                                    Int32 int32;
                                    if (!TypeUtils.CheckSignedC2_32(valueString, out int32, -2147483648, 2147483647))//-2147483648 ~ 2147483647
                                    {
                                        errorMessage = Resources.message_mbm_invalidSigC232;
                                        valueLine = "";
                                        return false;
                                    }
                                    valueLine = regID + "=" + int32 + ";";
                                    break;
                                }
                            case 48:
                                {
                                    Int64 int48;
                                    if (!TypeUtils.CheckSignedC2_48(valueString, out int48, -140737488355328, 140737488355327))//-140737488355328 ~ 140737488355327
                                    {
                                        errorMessage = Resources.message_mbm_invalidSigC248;
                                        valueLine = "";
                                        return false;
                                    }
                                    valueLine = regID + "=" + (int48).ToString() + ";";
                                    break;
                                }
                            case 64:
                                {
                                    Int64 int64;
                                    if (!TypeUtils.CheckSignedC2_64(valueString, out int64, Int64.MinValue, Int64.MaxValue))//-9223372036854775808 ~ 9223372036854775807
                                    {
                                        errorMessage = Resources.message_mbm_invalidSigC264;
                                        valueLine = "";
                                        return false;
                                    }
                                    valueLine = regID + "=" + (int64).ToString() + ";";
                                    break;
                                }
                            default:
                                break;
                        }
                        break;
                    }
                case MbmObjectType.SIGNED_C1:
                    {
                        switch (dataLength)
                        {
                            case 16:
                                {
                                    Int16 int16;
                                    // One's-complement ranges are symmetric because one bit
                                    // pattern is negative zero, so 16 bits cover -32767 to 32767.
                                    if (!TypeUtils.CheckSignedC1_16(valueString, out int16, -32767, 32767))//-32767~32767
                                    {
                                        errorMessage = Resources.message_mbm_invalidSigC116;
                                        valueLine = "";
                                        return false;
                                    }
                                    valueLine = regID + "=" + int16 + ";";

                                    break;
                                }
                            case 32:
                                {
                                    Int32 int32;
                                    if (!TypeUtils.CheckSignedC1_32(valueString, out int32, -2147483647, 2147483647))//-2147483647~2147483647
                                    {
                                        errorMessage = Resources.message_mbm_invalidSigC132;
                                        valueLine = "";
                                        return false;
                                    }
                                    valueLine = regID + "=" + int32 + ";";
                                    break;
                                }
                            case 48:
                                {
                                    Int64 int48;
                                    if (!TypeUtils.CheckSignedC1_48(valueString, out int48, -140737488355327, 140737488355327))//-140737488355327 ~ 140737488355327
                                    {
                                        errorMessage = Resources.message_mbm_invalidSigC148;
                                        valueLine = "";
                                        return false;
                                    }
                                    valueLine = regID + "=" + (int48).ToString() + ";";
                                    break;
                                }
                            case 64:
                                {
                                    Int64 int64;
                                    if (!TypeUtils.CheckSignedC1_64(valueString, out int64, -9223372036854775807, Int64.MaxValue))//-9223372036854775807~9223372036854775807
                                    {
                                        errorMessage = Resources.message_mbm_invalidSigC164;
                                        valueLine = "";
                                        return false;
                                    }
                                    valueLine = regID + "=" + (int64).ToString() + ";";
                                    break;
                                }
                            default:
                                break;
                        }
                        break;
                    }
                case MbmObjectType.FLOAT:
                    {
                        switch (dataLength)
                        {
                            case 16:
                                {
                                    Single float16;
                                    if (!TypeUtils.CheckFloat16(valueString, out float16, -671088.6f, 670670.94f))//-671088.6~670670.94
                                    {
                                        errorMessage = Resources.message_mbm_invalidFloat16;
                                        valueLine = "";
                                        return false;
                                    }
                                    // Floats are printed with InvariantCulture, so the decimal
                                    // separator is '.' whatever the machine's regional settings.
                                    valueLine = regID + "=" + float16.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
                                    break;
                                }
                            case 32:
                                {
                                    Single float32;
                                    if (!TypeUtils.CheckFloat32(valueString, out float32, float.MinValue, float.MaxValue))//float.MinValue~float.MaxValue
                                    {
                                        errorMessage = Resources.message_mbm_invalidFloat32;
                                        valueLine = "";
                                        return false;
                                    }
                                    valueLine = regID + "=" + float32.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
                                    break;
                                }
                            case 48:
                                {
                                    break;
                                }
                            case 64:
                                {
                                    double f64;
                                    if (!TypeUtils.CheckDouble(valueString, out f64, double.MinValue, double.MaxValue))//double.MinValue~double.MaxValue
                                    {
                                        errorMessage = Resources.message_mbm_invalidFloat64;
                                        valueLine = "";
                                        return false;
                                    }
                                    valueLine = regID + "=" + (f64).ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
                                    break;
                                }
                            default:
                                break;
                        }
                        break;
                    }
                // Bitfields ignore dataLength and are checked against lenBits instead. The error
                // message quotes 0 and 2^lenBits, for example 0 and 2 when lenBits is 1.
                case MbmObjectType.BITFIELDS:
                    {
                        uint u32;
                        if (!TypeUtils.CheckBitfield(valueString, lenBits, out u32))
                        {
                            errorMessage = string.Format(Resources.message_mbm_invalidBitfields, "0", ((uint)Math.Pow(2, lenBits)).ToString());
                            valueLine = "";
                            return false;
                        }
                        valueLine = regID + "=" + u32 + ";";
                        break;
                    }

               // NO_FORMAT accepts any plain uint from 0 to 4294967295 and uses its own resource
               // message.
               case MbmObjectType.NO_FORMAT:
                    {
                        uint u32;
                        if(!uint.TryParse(valueString,out u32))
                        {
                            errorMessage = QuameTix.Properties.Resources.message_modbus_invalidUInt;
                            valueLine = "";
                            return false;
                        }
                        valueLine = regID + "=" + u32 + ";";
                        break;
                    }
                default:
                    // Any other format value copies valueString as typed, with no ';' appended.
                    valueLine = regID + "=" + valueString;
                    break;
            }
            return true;
        }
        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Returns the smallest SlaveIndex at or above startingIndex that no device uses. The scan
        /// restarts after each hit, so list order does not matter: SlaveIndex values 0, 3 and 1
        /// with start 0 give 2. Each pass either ends the loop or raises the candidate, so a finite
        /// list always finishes.
        /// </summary>
        internal static int GetFirstFreeAddress(List<MbmDevice> _devices, int startingIndex = 0)
        {
            int tempAddress = startingIndex; //We start from startingIndex
            Boolean finished = false;

            while (!finished)
            {
                finished = true;
                foreach (MbmDevice device in _devices)
                {
                    if (device.SlaveIndex == tempAddress)
                    {
                        tempAddress++;
                        finished = false;
                        break;
                    }
                }
            }
            return tempAddress;
        }

        /// <summary>
        /// Appends an increasing number to header until the name is unused. For example, with
        /// "Device 0" and "Device 1" taken, header "Device" and slaveNum 0 give "Device 2". Names
        /// are compared with exact, case-sensitive equality.
        /// </summary>
        internal static string GetFirstFreeDeviceName(string header, List<MbmDevice> _devices, int slaveNum = 0)
        {
            int deviceNum = slaveNum;
            string devName = header + " " + slaveNum;

            while (_devices.Any(x => x.Name == devName))
            {
                deviceNum++;
                devName = header + " " + deviceNum;
            }

            return devName;
        }


        /// <summary>
        /// Same search over the Description of TCP nodes.
        /// </summary>
        internal static string GetFirstFreeTCPNodeName(string header, List<MbmTcpNode> _tcpNodes, int tcpNodeNum = 0)
        {
            int tcpNum = tcpNodeNum;
            string node = header + " " + tcpNodeNum;

            while (_tcpNodes.Any(x => x.Description == node))
            {
                tcpNum++;
                node = header + " " + tcpNum;
            }

            return node;
        }

        internal static ModbusFunction GetModbusFuncFromString(string innerText)
        {
            Int16 result;
            // Config may hold either a number or an enum name. A number is cast straight to
            // ModbusFunction with no range check, so a value with no named member still passes
            // through.
            if (Int16.TryParse(innerText, out result))
            {
                if (result == 255)
                {
                    result = -1; //Special case. Config 255 means -1
                }
                return (ModbusFunction)result; //Numeric format
            }

            // Names must match the enum spelling exactly; unknown text falls back to NO_FUNCTION
            // instead of failing.
            switch (innerText)
            {
                case "READ_COILS":
                    return ModbusFunction.READ_COILS;

                case "READ_DISC_INPUTS":
                    return ModbusFunction.READ_DISC_INPUTS;

                case "READ_HOLD_REGS":
                    return ModbusFunction.READ_HOLD_REGS;

                case "READ_INPUT_REGS":
                    return ModbusFunction.READ_INPUT_REGS;

                case "WRITE_SINGLE_COIL":
                    return ModbusFunction.WRITE_SINGLE_COIL;

                case "WRITE_SINGLE_REG":
                    return ModbusFunction.WRITE_SINGLE_REG;
                case "WRITE_MULT_COILS":
                    return ModbusFunction.WRITE_MULT_COILS;

                case "WRITE_MULT_REGS":
                    return ModbusFunction.WRITE_MULT_REGS;
                case "NO_FUNCTION":
                    return ModbusFunction.NO_FUNCTION;
                default:
                    return ModbusFunction.NO_FUNCTION;
            }
        }

        #endregion Internal Methods

        #region ComboBox Methods
        /// <summary>
        /// Appends "-" and the three MBS labels in that order to the given cell and returns the
        /// same cell. Calling it twice on one cell adds the entries twice.
        /// </summary>
        internal static DataGridViewComboBoxCell PopulateReadWriteComboBoxMBS(DataGridViewComboBoxCell cellCombo)
        {
            cellCombo.Items.Add("-");
            cellCombo.Items.Add(MBS_READ_STRING);
            cellCombo.Items.Add(MBS_TRIGGER_STRING);
            cellCombo.Items.Add(MBS_READWRITE_STRING);
            return cellCombo;
        }
        /// <summary>
        /// NOT_DEFINED and unnamed values both give "-".
        /// </summary>
        internal static string GetRWFromIndexMBS(MbsReadWrite i)
        {
            switch (i)
            {
                case MbsReadWrite.READ:
                    return MBS_READ_STRING;
                case MbsReadWrite.TRIGGER:
                    return MBS_TRIGGER_STRING;
                case MbsReadWrite.READWRITE:
                    return MBS_READWRITE_STRING;
                case MbsReadWrite.NOT_DEFINED:
                    return "-";
                default:
                    return "-";
            }
        }
        /// <summary>
        /// Unknown text returns null, while "-" gives NOT_DEFINED.
        /// </summary>
        internal static MbsReadWrite? GetMBSFromRWString(string value)
        {
            switch (value)
            {
                case MBS_READ_STRING:
                    return MbsReadWrite.READ;

                case MBS_TRIGGER_STRING:
                    return MbsReadWrite.TRIGGER;

                case MBS_READWRITE_STRING:
                    return MbsReadWrite.READWRITE;
                case "-":
                    return MbsReadWrite.NOT_DEFINED;
                default:
                    return null;
            }
        }
        #endregion ComboBox Methods

        #region Utils Methods

        /// <summary>
        /// Counts the enabled devices before list position deviceIndex that share that device's
        /// NodeIndex, which gives its zero-based rank on its node. For example, nodes A, B, A, A
        /// with deviceIndex 3 give 2. deviceIndex is a list position, not a device Index, and must
        /// lie within the list.
        /// </summary>
        internal static int GetRealDeviceIndex(List<MbmDevice> _enabledDevices, int deviceIndex)
        {
            int realIndex = 0;

            for (int i = 0; i < deviceIndex; i++)
            {
                if (_enabledDevices[i].NodeIndex == _enabledDevices[deviceIndex].NodeIndex)
                {
                    realIndex++;
                }
            }
            return realIndex;
        }

        /// <summary>
        /// Only the register range is set; every other PollRecord member stays as the constructor
        /// leaves it.
        /// </summary>
        internal static PollRecord CreatePollRecord(int regStart, int regStop)
        {
            PollRecord pr = new PollRecord(); //1st step is to construct the poll record header

            pr.regStart = regStart;
            pr.regStop = regStop;

            return pr;
        }

        /// <summary>
        /// True if register falls within any object's span. A 16-bit object covers its address, and
        /// 32, 48 and 64 bits add address+1, +2 and +3 respectively. For example, a 48-bit object
        /// at 100 covers 100–102, so 102 is contained and 103 is not. Other lengths, such as 1,
        /// cover only the address itself.
        /// </summary>
        internal static Boolean RegisterContained(List<MbmObject> singleObjectList, int register)
        {
            foreach (MbmObject mbmObj in singleObjectList)
            {
                if (mbmObj.address == register)
                {
                    return true;
                }
                else if (register == (mbmObj.address + 1))
                {
                    if (mbmObj.dataLength == 32 || mbmObj.dataLength == 48 || mbmObj.dataLength == 64) return true;
                }
                else if (register == (mbmObj.address + 2))
                {
                    if (mbmObj.dataLength == 48 || mbmObj.dataLength == 64) return true;
                }
                else if (register == (mbmObj.address + 3))
                {
                    if (mbmObj.dataLength == 64) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True if lastRegister is the final register of some object, that is address +
        /// dataLength/16 - 1. For example, a 64-bit object at 10 ends at 13. Objects of any other
        /// length never match.
        /// </summary>
        internal static Boolean IsLastRegister(List<MbmObject> singleObjectList, int lastRegister)
        {
            foreach (MbmObject mbmObj in singleObjectList)
            {
                switch (mbmObj.dataLength)
                {
                    case 16:
                        if (mbmObj.address == lastRegister) return true;
                        break;

                    case 32:
                        if ((mbmObj.address + 1) == lastRegister) return true;
                        break;

                    case 48:
                        if ((mbmObj.address + 2) == lastRegister) return true;
                        break;

                    case 64:
                        if ((mbmObj.address + 3) == lastRegister) return true;
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when register is the start address of some object, whatever its length.
        /// </summary>
        internal static Boolean IsFirstRegister(List<MbmObject> singleObjectList, int register)
        {
            foreach (MbmObject mbmObj in singleObjectList)
            {
                if (mbmObj.address == register) return true;
            }
            return false;
        }


        /// <summary>
        /// Repoints entries of master objects from conversion index oldIndex to newIndex: filterIDs
        /// when isFilter is set, operationIDs otherwise. changedObjects lists configIDs already
        /// updated and those objects are skipped. So when one list is passed through a series of
        /// calls, an object moved by an earlier call is not moved again (1→2 then 2→3 leaves it at
        /// 2).
        /// </summary>
        internal static void UpdateConversionIdxObjects(int oldIndex, int newIndex, List<MbmObject> tempMBMObjects, List<int> changedObjects, Boolean isFilter)
        {
            for (int i = 0; i < tempMBMObjects.Count; i++)
            {
                if (!changedObjects.Contains(tempMBMObjects[i].configID))
                {
                    if (isFilter)
                        for (int j = 0; j < tempMBMObjects[i].filterIDs.Count; j++)
                        {
                            if (tempMBMObjects[i].filterIDs[j].ConversionIndex == oldIndex)
                            {
                                // The entry is read out, its index edited, and the value stored
                                // back into the same list slot.
                                ConversionId filterId = tempMBMObjects[i].filterIDs[j];
                                filterId.ConversionIndex = (Int16)newIndex;
                                tempMBMObjects[i].filterIDs[j] = filterId;
                                // The configID is added once per matching entry, so an object with
                                // two matches is listed twice; Contains checks are unaffected.
                                changedObjects.Add(tempMBMObjects[i].configID);
                            }
                        }
                    else
                    {
                        for (int j = 0; j < tempMBMObjects[i].operationIDs.Count; j++)
                        {
                            if (tempMBMObjects[i].operationIDs[j].ConversionIndex == oldIndex)
                            {
                                ConversionId operationId = tempMBMObjects[i].operationIDs[j];
                                operationId.ConversionIndex = (Int16)newIndex;
                                tempMBMObjects[i].operationIDs[j] = operationId;
                                changedObjects.Add(tempMBMObjects[i].configID);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same remapping and skipping rules for slave objects.
        /// </summary>
        internal static void UpdateConversionIdxObjects(int oldIndex, int newIndex, List<MbsObject> tempMBSObjects, List<int> changedObjects, Boolean isFilter)
        {
            for (int i = 0; i < tempMBSObjects.Count; i++)
            {
                if (!changedObjects.Contains(tempMBSObjects[i].configID))
                {
                    if (isFilter)
                        for (int j = 0; j < tempMBSObjects[i].filterIDs.Count; j++)
                        {
                            if (tempMBSObjects[i].filterIDs[j].ConversionIndex == oldIndex)
                            {
                                ConversionId filterId = tempMBSObjects[i].filterIDs[j];
                                filterId.ConversionIndex = (Int16)newIndex;
                                tempMBSObjects[i].filterIDs[j] = filterId;
                                changedObjects.Add(tempMBSObjects[i].configID);
                            }
                        }
                    else
                    {
                        for (int j = 0; j < tempMBSObjects[i].operationIDs.Count; j++)
                        {
                            if (tempMBSObjects[i].operationIDs[j].ConversionIndex == oldIndex)
                            {
                                ConversionId operationId = tempMBSObjects[i].operationIDs[j];
                                operationId.ConversionIndex = (Int16)newIndex;
                                tempMBSObjects[i].operationIDs[j] = operationId;
                                changedObjects.Add(tempMBSObjects[i].configID);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Casts a stored format number to MbmObjectType. Apart from 255, any Int16 is cast without
        /// a range check, so unnamed enum values can result.
        /// </summary>
        internal static MbmObjectType GetFormatFromIndex(Int16 index)
        {
            if (index == 255)
            {
                index = -1; //Special case, index == 255 means index ==-1;
            }
            return (MbmObjectType)index;
        }

        /// <summary>
        /// Normally, when BACNet client read a MBS mapped object,it will not use length nor format,and will not need them to convert values.
        /// </summary>
        /// <param name="typeIndex"></param>
        /// <returns></returns>
        internal static int GetLenBitsFromBACClient(BacnetType typeIndex)
        {
            //we always set length=16 as default.
            return 16;
        }
        /// <summary>
        /// Normally, when BACNet client read a MBS mapped object,it will not use length nor format,and will not need them to convert values.
        /// </summary>
        /// <param name="typeIndex"></param>
        /// <returns></returns>
        internal static int GetFormatFromBACClient(BacnetType typeIndex)
        {
            return 0;
        }
        internal static int GetRWFromBACClient(BacnetType typeIndex)
        {
            // Input object types get 0 (read only); every other type gets 2, the same code
            // GetV4ReadWrite returns for its read/write case.
            if (JalvirixBACnet.TypeIsInput(typeIndex))
            {
                return 0; //BacnetInput
            }
            return 2; //BacnetOutput
        }

        /// <summary>
        /// -1 shows as "-", and any other count as its decimal text; GetLenBitStringFromIndex
        /// behaves the same way.
        /// </summary>
        internal static string GetBitLength(int numOfBits)
        {
            if (numOfBits == -1)
            {
                return "-";
            }
            else
            {
                return numOfBits.ToString();
            }
        }

        internal static string GetLenBitStringFromIndex(int lenBits)
        {
            if (lenBits == -1)
            {
                return "-";
            }
            else
            {
                return lenBits.ToString();
            }
        }

        /// <summary>
        /// Internal objects offer only 16 and 32 bits. Others offer 1, 16, 32, 48 and 64 and, when
        /// isFixed is set, a final "-" entry. Items are appended to the given cell, which is
        /// returned.
        /// </summary>
        internal static DataGridViewComboBoxCell PopulateDataLengthComboBox(DataGridViewComboBoxCell cellCombo, Boolean isInternal, Boolean isFixed = false)
        {
            if (isInternal)
            {
                cellCombo.Items.Add("16");
                cellCombo.Items.Add("32");

            }
            else
            {
                cellCombo.Items.Add("1");
                cellCombo.Items.Add("16");
                cellCombo.Items.Add("32");
                cellCombo.Items.Add("48");
                cellCombo.Items.Add("64");
                if (isFixed)
                {
                    cellCombo.Items.Add("-");

                }
            }
            return cellCombo;

        }
        /// <summary>
        /// Offers "-", then the five format labels in the order of their numeric prefixes. isFixed
        /// appends "99: Error comm", which GetIndexFromFormatString maps to null but
        /// GetIndexFromString reads as 99.
        /// </summary>
        internal static DataGridViewComboBoxCell PopulateFormatComboBox(DataGridViewComboBoxCell cellCombo, Boolean isInternal, Boolean isFixed = false)
        {
            cellCombo.Items.Add("-");
            cellCombo.Items.Add(UNSIGNED_STRING);
            cellCombo.Items.Add(SIGNED_C2_STRING);
            cellCombo.Items.Add(SIGNED_C1_STRING);
            cellCombo.Items.Add(FLOAT_STRING_FORMAT);
            cellCombo.Items.Add(BITFIELDS_STRING);
            if (isFixed)
            {
                cellCombo.Items.Add("99: Error comm");
            }
            return cellCombo;
        }
        #endregion

    }
}
