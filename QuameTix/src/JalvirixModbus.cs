using MetroFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix
{
    #region Utiliy functions for Modbus and BACnet
    // Static class with static functions used to transform numbers for the UI and the JalvirixBox
    // static functions used to transform within the application 
    static class JalvirixModbus
    {
        /// <summary>
        /// Get the corresponding Format strings in the UI from index value in IB
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static string GetFormatStringFromIndex(MBMObjectType type)
        {
            switch (type)
            {
                case MBMObjectType.UNSIGNED:
                    return "0: Unsigned";
                case MBMObjectType.SIGNED_C2:
                    return "1: Signed (C2)";
                case MBMObjectType.SIGNED_C1:
                    return "2: Signed (C1)";
                case MBMObjectType.FLOAT:
                    return "3: Float";
                case MBMObjectType.BITFIELDS:
                    return "4: BitFields";
                case MBMObjectType.NO_FORMAT:
                    return "-";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Get the corresponding byte order string based on index in UI
        /// </summary>
        /// <param name="i">The index value</param>
        /// <returns></returns>
        public static string GetByteOrderFromIndex(int i)
        {
            switch (i)
            {
                case 0:
                    return "0: Big Endian";
                case 1:
                    return "1: Little Endian";
                case 2:
                    return "2: Word Inv BE";
                case 3:
                    return "3: Word Inv LE";
                case -1:
                    return "-";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Returns string representation of the specified MBM object function in the UI using the function index
        /// </summary>
        /// <param name="func">The function index</param>
        /// <returns></returns>
        public static string GetFunctionFromIndex(ModbusFunction func)
        {
            switch (func)
            {
                case ModbusFunction.READ_COILS:
                    return "1: Read Coils";
                case ModbusFunction.READ_DISC_INPUTS:
                    return "2: Read Discrete Inputs";
                case ModbusFunction.READ_HOLD_REGS:
                    return "3: Read Holding Registers";
                case ModbusFunction.READ_INPUT_REGS:
                    return "4: Read Input Registers";
                case ModbusFunction.WRITE_SINGLE_COIL:
                    return "5: Write Single Coil";
                case ModbusFunction.WRITE_SINGLE_REG:
                    return "6: Write Single Register";
                case ModbusFunction.WRITE_MULT_COILS:
                    return "15: Write Multiple Coils";
                case ModbusFunction.WRITE_MULT_REGS:
                    return "16: Write Multiple Registers";
                case ModbusFunction.NO_FUNCTION:
                    return "-";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Returns an indexing number based on the value taken from the UI
        /// </summary>
        /// <param name="s">The input string from UI</param>
        /// <returns></returns>
        public static short GetIndexFromString(string s)
        {
            try
            {
                // "-" is the UI placeholder for "not set", and it maps to -1.
                if (s == "-")
                {
                    return -1;
                }
                else
                {
                    // Only the number before ':' is used. Example: "16: Write Multiple Registers"
                    // gives 16.
                    short v = Convert.ToInt16(s.Split(':')[0]);
                    return v;
                }
            }
            catch (Exception ex)
            {
                // Unparsable text is logged and treated as "not set" (-1) instead of being thrown.
                JalvirixLog.WriteError("Unable to GetIndexFromString: " + ex.Message, 0);
                return -1;
            }
        }

        /// <summary>
        /// Gets the index from register.
        /// </summary>
        /// <param name="v">The v.</param>
        /// <returns></returns>
        public static int GetIndexFromRegister(string v)
        {
            if (v == "-")
            {
                return -1;
            }
            else
            {
                // The UI shows 1-based register numbers, and this returns the 0-based index.
                // Example: "40" gives 39. Non-numeric text other than "-" throws.
                int value = Convert.ToInt32(v);
                return --value;
            }
        }
        #endregion

        #region enum constructors by index

        /// <summary>
        /// Construct string used to add on the original UI control in the MBMs signal viewer
        /// </summary>
        /// <param name="mbsObject">The MBS object used in the creation</param>
        /// <param name="index">The index of the object in the UI so it can be highlighted</param>
        /// <param name="valueString">The value string inputed by the user</param>
        /// <returns></returns>
        public static string CreateSignalViewerLineNoPrefix(MBSObject mbsObject, int index, string valueString)
        {
            try
            {
                // For MBS objects the register ID is simply the UI index, written as 8 hex digits.
                // Example: index 26 becomes "0000001A".
                var mbsLine = GetModbusValueLine(index.ToString("X").PadLeft(8, '0'),
                    mbsObject.format,
                    mbsObject.lenbits,
                    valueString);
                return mbsLine;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Construct string used to add on the original UI control in the MBMs signal viewer
        /// </summary>
        /// <param name="mbmObject">The MBM object used in the creation</param>
        /// <param name="index">The index of the object in the UI so it can be highlighted</param>
        /// <param name="valueString">The value string inputed by the user</param>
        /// <param name="enabledDevices">The device list</param>
        /// <returns></returns>
        public static string CreateSignalViewerLineNoPrefix(MBMObject mbmObject, int index, string valueString, List<MBMDevice> enabledDevices)
        {
            try
            {
                // MBM objects may be virtual, so their ID goes through the port and device
                // encoding before it is formatted.
                int RegID = ConstructMBMExternalID(mbmObject, index, enabledDevices);

                // The ID is padded to the 8 hex characters that GetModbusValueLine expects.
                var mbmLine = GetModbusValueLine(RegID.ToString("X").PadLeft(8, '0'),
                    mbmObject.format,
                    mbmObject.dataLength,
                    valueString);
                return mbmLine;
            }
            catch(Exception e)
            {
                JalvirixLog.WriteError(e);
                return "";
            }
        }

        /// <summary>
        /// Construct the id used to select between virtual or physical modbus address in the specific modbus enabled object list.
        /// 
        /// If id is >= 0x8000 it is virtual, else physical
        /// If id in range [0x8000 - 0xaff8] then it is port or device, else ot HB
        /// 
        /// For the last bit (11 LSB's):
        /// If it is port mapped after the 5 MSB's has been pushed it will equal 0xff8.
        /// If it is device mapped after the 5 MSB's has been pushed it will equal range index of devices at that port enabled devices list + 0xff8
        /// 
        /// For the integer/float part:
        /// If it is mapped by a port, it will take the port index and left-shift it 11 and add 0xff8 to it and construct that number.
        /// If it is mapped at the device level by a node it will take the node index and left-shift it to the MSB's and add the specific index of device at node's position & 7 (0-7) and add the numbers.
        /// </summary>
        /// <param name="relatedMBMObject">The related mbm object.</param>
        /// <param name="index">The index.</param>
        /// <param name="enabledDevices">The enabled devices.</param>
        /// <returns></returns>
        public static int ConstructMBMExternalID(MBMObject relatedMBMObject, int index, List<MBMDevice> enabledDevices)
        {
            // Only virtual objects get an encoded ID; physical objects keep the index they were
            // given, so the result stays below 0x8000 only as long as that index does.
            if (!relatedMBMObject.isVirtual) // if not virtual, return original id
            {
                return index;
            }

            // Port -1 with device -1 means no mapping at all. It returns the fixed ID 0xf800,
            // which the port and device branches cannot produce for ports 0 to 5.
            if (relatedMBMObject.port == -1 && relatedMBMObject.deviceIndex == -1)
            {
                // Any mapping 0xf800
                return 0xf800;
            }

            // The port goes into bit 11 and up, leaving the low 11 bits for device information.
            // Example: port 2 gives 2 << 11 = 0x1000.
            int portInfo = relatedMBMObject.port << 11; // port<<11
            int deviceInfo;
            if (relatedMBMObject.port != -1 && relatedMBMObject.deviceIndex == -1)
            {
                // Port only mapping 0xff8
                deviceInfo = 0xff8;
                // For a port-only mapping the low bits are 0xff8. Example: port 2 gives 0x8000 +
                // 0x1000 + 0xff8 = 0x9ff8.
                return 0x8000 + deviceInfo + portInfo;
            }
            else if (relatedMBMObject.port != -1 && relatedMBMObject.deviceIndex != -1)
            {
                // Both indexes selected
                deviceInfo = GetSortedDeviceIndex(relatedMBMObject, enabledDevices);// index = 0-7 per node
                // The position is shifted left by 3, so the low 3 bits stay zero. Example: port 1
                // with the third device on its node gives 0x8000 + 0x800 + (2 << 3) = 0x8810.
                deviceInfo <<= 3;

                return 0x8000 + portInfo + deviceInfo;
            }

            // This is reached only when the device is set and the port is -1. The caller then
            // formats -1 as FFFFFFFF.
            return -1;
        }

        /// <summary>
        /// Gets the index of the sorted device in the enabled devices list by checking node and device index
        /// </summary>
        /// <param name="relatedMBMObject">The related mbm object.</param>
        /// <param name="enabledDevices">The enabled devices.</param>
        /// <returns></returns>
        private static int GetSortedDeviceIndex(MBMObject relatedMBMObject, List<MBMDevice> enabledDevices)
        {
            // If no enabled device has this index, Find returns null and the next line throws. The
            // caller catches that, logs it and returns an empty line.
            var dev = enabledDevices.Find(x => x.index == relatedMBMObject.deviceIndex);
            // The result is the zero-based rank of the device among the enabled devices sharing
            // its node, in list order. Reordering the enabled list changes the IDs.
            return enabledDevices.Where(x => x.nodeIndex == dev.nodeIndex).ToList().FindIndex(x => x.index == dev.index);
        }

        /// <summary>
        /// Creates modbus value pair that is represented in a single Line for the MBM Editor Signal Viewer or in an IBDP / IBDPF
        /// </summary>
        /// <param name="regID">The 8 character string of the register id</param>
        /// <param name="format">The format used to parse the value</param>
        /// <param name="lenbits">Length in bits</param>
        /// <param name="valueString">The value string without leading or ending characters</param>
        /// <returns></returns>
        private static string GetModbusValueLine(string regID, MBMObjectType format, int lenbits, string valueString)
        {
            string returnLine = "";
            switch (format)
            {
                case MBMObjectType.UNSIGNED:
                    // Only 16 and 32 bits are handled here. With any other length the switch
                    // breaks with returnLine still empty, so the caller gets "" and no message is
                    // shown.
                    if (lenbits == 16) // ushort
                    {
                        ushort val;
                        if (!ushort.TryParse(valueString, out val))
                        {
                            // Errors are shown against the first open form, so at least one form
                            // must be open when this runs.
                            MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_modbus_invalidUShort, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        returnLine = regID + "=" + val + ";";
                    }
                    else if (lenbits == 32)
                    {
                        uint val;
                        if (!uint.TryParse(valueString, out val))
                        {
                            MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_modbus_invalidUInt, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        returnLine = regID + "=" + val + ";";
                    }
                    break;
                case MBMObjectType.SIGNED_C2:
                    if (lenbits == 16) // short
                    {
                        short val;
                        if (!short.TryParse(valueString, out val))
                        {
                            MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_modbus_invalidShortC2, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        returnLine = regID + "=" + val + ";";
                    }
                    else if (lenbits == 32)
                    {
                        int val;
                        if (!int.TryParse(valueString, out val))
                        {
                            MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_modbus_invalidIntC2, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        returnLine = regID + "=" + val + ";";
                    }
                    break;
                case MBMObjectType.SIGNED_C1:
                    if (lenbits == 16) // short
                    {
                        short val;
                        if (!short.TryParse(valueString, out val))
                        {
                            MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_modbus_invalidShortC1, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        returnLine = regID + "=" + val + ";";
                    }
                    else if (lenbits == 32)
                    {
                        int val;
                        if (!int.TryParse(valueString, out val))
                        {
                            MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_modbus_invalidIntC1, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        returnLine = regID + "=" + val + ";";
                    }
                    break;
                case MBMObjectType.FLOAT:
                    if (lenbits == 16) // short
                    {
                        float val;
                        // A 16-bit float value is accepted only from -671088 to 670760. Anything
                        // outside that range is rejected the same way as unparsable text.
                        if (!float.TryParse(valueString, out val) || val < -671088 || val > 670760)
                        {
                            MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_modbus_invalidHalfFloat, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        returnLine = regID + "=" + val.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
                    }
                    else if (lenbits == 32)
                    {
                        float val;
                        if (!float.TryParse(valueString, out val))
                        {
                            MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_modbus_invalidFloat, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        returnLine = regID + "=" + val.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
                    }
                    else if (lenbits == 64)
                    {
                        double val;
                        if (!double.TryParse(valueString, out val))
                        {
                            MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_modbus_invalidDouble, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return "";
                        }
                        returnLine = regID + "=" + val.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
                    }
                    break;
                case MBMObjectType.BITFIELDS:
                    // Convert.ToInt32 throws on text that is not a number, unlike the TryParse
                    // checks above. The exception goes up to the caller's catch, and no message
                    // box is shown.
                    int bVal = Convert.ToInt32(valueString);
                    // Bitfield values must be exactly 0 or 1.
                    if (bVal != 0 && bVal != 1)
                    {
                        MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_modbus_invalidBool, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return "";
                    }
                    returnLine = regID + "=" + bVal + ";";
                    break;
                case MBMObjectType.NO_FORMAT:
                    uint val2;
                    if (!uint.TryParse(valueString, out val2))
                    {
                        MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_modbus_invalidUInt, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return "";
                    }
                    returnLine = regID + "=" + val2 + ";";
                    break;
                default:
                    // Formats not listed above pass the raw text through, with no trailing ';'
                    // unlike the other cases.
                    returnLine = regID + "=" + valueString; // string
                    break;
            }
            return returnLine;
        }

        /// <summary>
        /// Gets the 1st free slaveId address
        /// </summary>
        /// <param name="_devices">The _devices.</param>
        /// <param name="startingIndex">The starting index.</param>
        /// <returns></returns>
        internal static int GetFirstFreeAddress(List<MBMDevice> _devices, int startingIndex = 0)
        {
            int value = startingIndex;
            bool found = false;
            // The loop restarts the scan after each hit until a full pass finds no clash. This
            // costs O(n²) for many devices, and it ends because value only grows.
            while(!found)
            {
                found = true;
                foreach (var dev in _devices)
                {
                    if(dev.slaveIndex == value)
                    {
                        value++;
                        found = false;
                        break;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Gets the ModbusFunc matching the text in the file.
        /// </summary>
        /// <param name="innerText">The inner text.</param>
        /// <returns></returns>
        internal static ModbusFunction GetModbusFuncFromString(string innerText)
        {
            short v1;
            if(Int16.TryParse(innerText, out v1))
            {
                // A stored 255 stands for NO_FUNCTION (-1). It looks like an unsigned byte holding
                // -1.
                if (v1 == 255)
                {
                    v1 = -1; // NO_FUNCTION
                }
                // Any other number is cast without checking, so values that match no enum member
                // pass through unchanged.
                return (ModbusFunction)v1;
            }

            // Enum names are also accepted. Unknown text falls back to NO_FUNCTION.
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
        #endregion

        #region Get /Set for ConfigID

        /// <summary>
        /// Gets the v4 object bit number from the string inputted by the user in the editor
        /// </summary>
        /// <param name="inputString">The input string.</param>
        /// <returns></returns>
        internal static int GetV4BitNumber(string inputString)
        {
            // A failed TryParse sets mask to 0, so the explicit -1 below is what reports invalid
            // input.
            int mask = -1;
            if(int.TryParse(inputString, out mask))
            {
                return mask;
            }
            return -1;
        }

        /// <summary>
        /// Translates the non bit-masked v4 index for function to v5 read or read/writew
        /// </summary>
        /// <param name="rwIndex">Index of the read wite.</param>
        /// <returns></returns>
        internal static int GetV4ReadWrite(int rwIndex)
        {
            switch (rwIndex)
            {
                // v4 index 2 (both) maps to read only, because in v5 the write side is carried
                // separately by the destination index.
                case 0: // read only
                    return 0; // v5 read only
                case 1: // write
                    return 2; // v5 Read/Write ( has function to write )
                case 2: // both
                    return 0; // v5 read only and has DstIdx for a write
                default:
                    // Unknown v4 values are treated as Read/Write.
                    return 2; // v5 Read/Write ( has function to write )
            }
        }

        /// <summary>
        /// Translates the type index from v4 to lenBits (16bits or 32bits)
        /// </summary>
        /// <param name="formatIndex">Index of the format.</param>
        /// <returns></returns>
        internal static int GetV4LenBits(int formatIndex)
        {
            switch (formatIndex)
            {
                // 16bit
                case 1: // Uint16
                case 2: // Signed16
                case 3: // Float16
                case 4: // BitX16
                    return 16;
                // 32bit
                case 5: // Uint32
                case 6: // Signed32
                case 7: // Float32
                    return 32;
                default:
                    return 16; // Modbus Int16
            }
        }

        /// <summary>
        /// Gets the format index from v4 type index
        /// </summary>
        /// <param name="formatIndex">Index of the format in v4 format.</param>
        /// <returns></returns>
        internal static MBMObjectType GetV4Format(int formatIndex)
        {
            switch(formatIndex)
            {
                case 1: // Uint16
                    return MBMObjectType.UNSIGNED;
                case 2: // Signed16
                    return MBMObjectType.SIGNED_C1; // Signed C1 because that was the sign algorithm used in v4
                case 3: // Float16
                    return MBMObjectType.FLOAT;
                case 4: // BitX16 .i.e Mask
                    return MBMObjectType.BITFIELDS;
                case 5: // Uint32
                    return MBMObjectType.UNSIGNED;
                case 6: // Signed32 (not actual C1 but it had negatives)
                    return MBMObjectType.SIGNED_C1; // Signed C1 because that was the sign algorithm used in v4
                case 7: // Float32
                    return MBMObjectType.FLOAT;
                default:
                    return MBMObjectType.NO_FORMAT; // MBM Int16
            }
        }

        /// <summary>
        /// Get the 0 indexed address
        /// </summary>
        /// <param name="inputString">The input string.</param>
        /// <returns></returns>
        internal static int GetV4Address(string inputString)
        {
            int regValue = -1;
            if(Int32.TryParse(inputString, out regValue))
            {
                // Positive register numbers are 1-based and become 0-based. Zero and negative
                // numbers are returned unchanged.
                if(regValue > 0)
                {
                    return --regValue; // index from 0
                }
                return regValue; // -1
            }
            // Text that does not parse gives offset 0, not -1.
            return 0; // default to 0 offset
        }

        #endregion

        /// <summary>
        /// Parses the COV line.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="id">The idx.</param>
        /// <param name="value">The value.</param>
        /// <param name="_enabledMbsObjects">The _enabled MBS objects.</param>
        /// <returns></returns>
        internal static bool ParseCOVMBS(string line, ref int id, ref float value, List<MBSObject> _enabledMbsObjects)
        {
            try
            {
                // The expected line shape is "<tag>:<hex index>=<value>;". The hex part indexes
                // _enabledMbsObjects directly, and an index out of range throws into the catch.
                var tokenLine = line.Split('=');
                int valueAfterTag = Int32.Parse(tokenLine[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);
                id = _enabledMbsObjects[valueAfterTag].configID;
                // A value of "f" or an empty value is reported as 255.
                if (tokenLine[1] == "f" || tokenLine[1] == "")
                    value = 255;
                else
                {
                    // "inf" is rejected with false, without logging.
                    if (tokenLine[1].Split(';')[0] == "inf")
                    {
                        return false;
                    }
                    // The invariant culture makes '.' the decimal separator whatever the machine
                    // locale is.
                    value = float.Parse(tokenLine[1].Split(';')[0],
                        System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }
                return true;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to parse the line: " + line, 0);
                JalvirixLog.WriteError("Exception details: " + e.Message, 0);
                return false;
            }
        }

        /// <summary>
        /// Populates the R/W combo box for MBSs
        /// </summary>
        /// <param name="cellCombo">The cell combo.</param>
        /// <returns></returns>
        internal static DataGridViewComboBoxCell PopulateReadWriteComboBoxMBS(DataGridViewComboBoxCell cellCombo)
        {
            cellCombo.Items.Add("-");
            cellCombo.Items.Add("0: Read");
            cellCombo.Items.Add("1: Trigger");
            cellCombo.Items.Add("2: Read / Write");
            return cellCombo;
        }

        /// <summary>
        /// Gets the R/W from index MBS.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <returns></returns>
        internal static string GetRWFromIndexMBS(MBSReadWrite i)
        {
            switch (i)
            {
                case MBSReadWrite.READ:
                    return "0: Read";
                case MBSReadWrite.TRIGGER:
                    return "1: Trigger";
                case MBSReadWrite.READWRITE:
                    return "2: Read / Write";
                case MBSReadWrite.NOT_DEFINED:
                    return "-";
                default:
                    return "-";
            }
        }


        /// <summary>
        /// Gets the real index of the device based on the enabled devices list and the node / slave of the device
        /// </summary>
        /// <param name="_enabledDevices">The _enabled devices.</param>
        /// <param name="deviceIndex">Index of the device.</param>
        /// <returns></returns>
        internal static int GetRealDeviceIndex(List<MBMDevice> _enabledDevices, int deviceIndex)
        {
            int cnt = 0;
            for (int i = 0; i < deviceIndex; i++)
            {
                // This counts enabled devices before deviceIndex that share its node, giving its
                // zero-based rank on that node. deviceIndex must be a valid position in the list.
                if (_enabledDevices[i].nodeIndex == _enabledDevices[deviceIndex].nodeIndex)
                {
                    cnt++;
                }
            }
            return cnt;
        }

        /// <summary>
        /// Creates the poll record.
        /// </summary>
        /// <param name="regStart">The reg start.</param>
        /// <param name="regStop">The reg stop.</param>
        /// <returns></returns>
        internal static PollRecord CreatePollRecord(int regStart, int regStop)
        {
            return new PollRecord()
            {
                regStart = regStart,
                regStop = regStop
            };
        }

        /// <summary>
        /// Checks whether a certain register has already been selected
        /// </summary>
        /// <param name="singleObjectList">The single mbm object list.</param>
        /// <param name="register">The register.</param>
        /// <returns></returns>
        internal static bool RegisterContained(List<MBMObject> singleObjectList, int register)
        {
            foreach (var mbmObject in singleObjectList)
            {
                if (mbmObject.address == register)
                {
                    return true;
                }
                // A 32-bit object spans two registers, 48-bit three and 64-bit four. Any register
                // inside an object's span counts as taken.
                if (register == mbmObject.address + 1)
                {
                    if (mbmObject.dataLength == 32 || mbmObject.dataLength == 48 || mbmObject.dataLength == 64)
                    {
                        return true;
                    }
                }
                if (register == mbmObject.address + 2)
                {
                    if (mbmObject.dataLength == 48 || mbmObject.dataLength == 64)
                    {
                        return true;
                    }
                }
                if (register == mbmObject.address + 3)
                {
                    if (mbmObject.dataLength == 64)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Update conversion id if operationIDS or filterIDs have changed
        /// </summary>
        /// <param name="oldIndex">Old index</param>
        /// <param name="newIndex">New index</param>
        /// <param name="tempMBMObjects">Temp list of MBM Objects</param>
        /// <param name="changedObjects">List of already changed configIDs</param>
        /// <param name="isFilter">If the update is in regards to a filter (enabling is true) or operation (enabling is false)</param>
        internal static void UpdateConversionIdxObjects(int oldIndex, int newIndex, List<MBMObject> tempMBMObjects, List<int> changedObjects, bool isFilter)
        {
            for (int i = 0; i < tempMBMObjects.Count; i++)
            {
                // Objects already in changedObjects are skipped. This stops an ID that was just
                // moved from being remapped again when updates are chained, for example 1 to 2 and
                // then 2 to 3.
                if (!changedObjects.Contains(tempMBMObjects[i].configID))
                {
                    if (isFilter)
                    {
                        for (int j = 0; j < tempMBMObjects[i].filterIDs.Count; j++)
                        {
                            if (tempMBMObjects[i].filterIDs[j].id == oldIndex)
                            {
                                // The element is copied out, changed and written back. This
                                // matters if the element is a struct, because changing the list
                                // entry in place would not compile.
                                var temp = tempMBMObjects[i].filterIDs[j];

                                // The new index is truncated to short.
                                temp.id = (short)newIndex;

                                tempMBMObjects[i].filterIDs[j] = temp;
                                // The configID may be added more than once if several entries
                                // matched.
                                changedObjects.Add(tempMBMObjects[i].configID);
                            }
                        }
                    }
                    else
                    {
                        for (int j = 0; j < tempMBMObjects[i].operationIDs.Count; j++)
                        {
                            if (tempMBMObjects[i].operationIDs[j].id == oldIndex)
                            {
                                var temp = tempMBMObjects[i].operationIDs[j];

                                temp.id = (short)newIndex;

                                tempMBMObjects[i].operationIDs[j] = temp;
                                changedObjects.Add(tempMBMObjects[i].configID);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Gets the format from index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        internal static MBMObjectType GetFormatFromIndex(short index)
        {
            // A stored 255 means "no format" (-1), as with functions.
            if(index == 255)
            {
                return (MBMObjectType)(-1);
            }
            return (MBMObjectType)index;
        }

        /// <summary>
        /// Gets the length bits from BAC client.
        /// </summary>
        /// <param name="typeIndex">Index of the type.</param>
        /// <returns></returns>
        internal static int GetLenBitsFromBACClient(BACNetType typeIndex)
        {
            return 16;
        }

        /// <summary>
        /// Gets the format from BAC client.
        /// </summary>
        /// <param name="typeIndex">Index of the type.</param>
        /// <returns></returns>
        internal static int GetFormatFromBACClient(BACNetType typeIndex)
        {
            return 0;
        }

        internal static int GetRWFromBACClient(BACNetType typeIndex)
        {
            // BACnet input types are read only (0). All other types are Read/Write (2), matching
            // the v5 read/write codes.
            if(JalvirixBACnet.TypeIsInput(typeIndex))
            {
                return 0; // Read only for input
            }
            return 2; // Read/Write otherwise
        }

        /// <summary>
        /// Gets the bit length.
        /// </summary>
        /// <param name="numOfBits">The number of bits.</param>
        /// <returns></returns>
        internal static string GetBitLength(int numOfBits)
        {
            if(numOfBits == -1)
            {
                return "-";
            }
            return numOfBits.ToString();
        }

        /// <summary>
        /// Gets the length bit string from index.
        /// </summary>
        /// <param name="lenBits">The length bits.</param>
        /// <returns></returns>
        internal static string GetLenBitStringFromIndex(int lenBits)
        {
            if(lenBits == -1)
            {
                return "-";
            }
            return lenBits.ToString();
        }
    }
}
