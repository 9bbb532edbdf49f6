/*
 * Converts KNX group and physical addresses between their text and 16-bit forms, converts DPT
 * display texts to and from a packed value, and builds the combo lists, flag bytes and value lines
 * used when editing KNX objects. A DPT value keeps the main number in its high byte and the
 * sub-number in its low byte, with 255 standing for the generic ".x". ConvertStringToDPTValue,
 * ConvertDPTValueToString, GetDPTValueStringFromValue and GetDPTGroup all rely on that layout.
 * Address lists are split on commas and each entry goes through ConvertStringToKNXAddress. Object
 * flags pass through ConvertKNXFlagsToByte, which uses GetTypeFromDPT, into CreateComObjectsNode.
 * The static dptSpecificSelection is shared state: the combo builders, IsEnabledDPT and the
 * description table read it on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Windows.Forms;

using QuameTix.Protocols.BAC;

namespace QuameTix.Protocols.KNX
{
    /// <summary>
    /// Every member is static. The only state is dptSpecificSelection, so a change to it is seen by
    /// every later call in the process, whoever makes it.
    /// </summary>
    public static class JalvirixKnx
    {
        /// <summary>
        /// Exact combo texts for the four priorities. GetPriorityFromString accepts only these
        /// strings and reads the digit before the colon, so each prefix must stay equal to the
        /// priority it names, 0 to 3. ConvertKNXFlagsToByte ORs that number into the low bits of
        /// the first flag byte.
        /// </summary>
        private const string SYSTEM_PRIORITY_STRING = "0: System";
        private const string NORMAL_PRIORITY_STRING = "1: Normal";
        private const string URGENT_PRIORITY_STRING = "2: Urgent";
        private const string LOW_PRIORITY_STRING = "3: Low";
        /// <summary>
        /// Largest ushort value. ConvertStringToKNXAddress uses it as an upper bound. The two-byte
        /// unsigned check in CreateSignalViewerLineNoPrefix also uses it as its upper bound and
        /// puts it in that check's error text.
        /// </summary>
        private const int MAX_USHORT = 65535;

        /// <summary>
        /// Shared setting for the whole application: it decides whether types 10, 11, 23 and 232
        /// appear in the combos and descriptions. Left unset, it holds the first enum member,
        /// INCLUDE_23_10_11_232.
        /// </summary>
        public static DPTSpecificSelection dptSpecificSelection { get; set; }

        /// <summary>
        /// Texts of the set U, T, Ri, W and R flags in the signal table cells.
        /// </summary>
        public const string UFlagString = "U";
        /// <summary>
        /// These letters are the same texts that GetFlagFromBACnetClient switches on. If one is
        /// changed, the matching case label there must change with it, or that flag will always map
        /// to false.
        /// </summary>
        public const string TFlagString = "T";
        public const string RiFlagString = "Ri";
        public const string WFlagString = "W";
        public const string RFlagString = "R";

        /// <summary>
        /// Returns false if the KNX address is not the correct format.
        /// </summary>
        /// <param name="s"> Read from the config file.</param>
        /// <param name="address"> Return value: address</param>
        /// <returns></returns>
        public static bool ConvertStringToKNXAddress(string s, out ushort address)
        {
            // Returns false with address set to 0 for null, empty, zero, dotted or out-of-range
            // input; unexpected exceptions are logged and treated the same way.
            try
            {
                // Checked first so that null never reaches Contains or Split. Both null and ""
                // return false with address 0.
                if (string.IsNullOrEmpty(s))
                {
                    address = 0;
                    return false;
                }
                // address is an out parameter, so it must be assigned on every path. Setting it to
                // 0 here covers every later return false, so a caller never sees a partly computed
                // value after a failure.
                address = 0;
                Char separator;
                // dummy only receives TryParse results. In the slash branches its value is thrown
                // away, and the parts are parsed again with Convert.ToInt32 once they are known to
                // be numeric.
                ushort dummy = 0;

                // A dotted string is a physical (device) address, not a group address, so it is
                // refused here rather than read as a number.
                if (s.Contains("."))
                {
                    return false;
                }
                else
                {
                    // A slash selects either the two-level or the three-level form. Both use the
                    // same separator and are told apart only by the number of parts after Split,
                    // so "1/5" and "1/2/3" reach different branches.
                    if (s.Contains("/"))
                    {
                        separator = '/';
                    }
                    else
                    {
                        // A bare number is taken as the raw 16-bit address; zero is refused
                        // because 0 is never a valid group address in this class.
                        if (ushort.TryParse(s, out dummy) == true)
                        {
                            // For example, "2563" returns true with address 2563. "0" is refused
                            // by the zero test. "70000" already fails TryParse, because it does
                            // not fit a ushort, and returns false in the else branch.
                            if (dummy > MAX_USHORT || dummy == 0)
                            {
                                return false;
                            }
                            address = dummy;
                            return true;
                        }
                        else
                        {
                            // Text with no slash and no dot that is not a plain unsigned number
                            // ends here, for example "abc", "-5" or "1-5".
                            return false;
                        }
                    }
                }

                // Split keeps empty parts. "1//2" gives three parts with an empty middle, and "/5"
                // gives two parts with an empty first part. In both cases TryParse fails on the
                // empty text and the method returns false.
                string[] values = s.Split(separator);
                // Any other part count, such as "1/2/3/4", falls through to the final false.
                if (values.Count() == 2)
                {
                    //Check if the values are convertible to ushort
                    if (ushort.TryParse(values[0], out dummy) == false || ushort.TryParse(values[1], out dummy) == false)
                    {
                        return false;
                    }
                    // Main is limited to 31 and the sub-group to 2047, so the largest address,
                    // "31/2047", is 63488 + 2047 = 65535 and still fits a ushort.
                    if ((Convert.ToInt32(values[0]) > 31) || (Convert.ToInt32(values[1]) > 2047))
                    {
                        return false;
                    }
                    //Main-Middle.Group address.
                    string binaryValue = Convert.ToString(Convert.ToInt32(values[0]), 2);
                    // Appending eleven binary zeros to the text of main and parsing it back as
                    // base 2 multiplies main by 2048. For main 1 the text is "100000000000", which
                    // is 2048, and for main 0 it is 0.
                    binaryValue += "00000000000";
                    // Two-level form packs main into the top five bits and the sub-group into the
                    // low eleven, so "1/5" gives 1 * 2048 + 5 = 2053.
                    address = (ushort)(Convert.ToInt32(binaryValue, 2) + Convert.ToInt32(values[1]));
                    // A result of 0 can only come from "0/0" or "0/0/0", and it is refused.
                    if (address > 0) return true;

                }
                else if (values.Count() == 3)
                {
                    //Check if the values are convertible to ushort
                    if (ushort.TryParse(values[0], out dummy) == false || ushort.TryParse(values[1], out dummy) == false || ushort.TryParse(values[2], out dummy) == false)
                    {
                        return false;
                    }
                    // Main up to 31, middle up to 7 and group up to 255 keep each part inside its
                    // own bit field, so the sum never carries into a neighbouring field.
                    if ((Convert.ToInt32(values[0]) > 31) || (Convert.ToInt32(values[1]) > 7) || (Convert.ToInt32(values[2]) > 255))
                    {
                        return false;
                    }
                    //Main.Middle-Group address.
                    string strMain = Convert.ToString(Convert.ToInt32(values[0]), 2);
                    // The middle part gets eight binary zeros, which multiplies it by 256. Middle
                    // 2 becomes "1000000000", which is 512, and middle 7 becomes 1792.
                    string strMiddle = Convert.ToString(Convert.ToInt32(values[1]), 2);
                    strMain += "00000000000";
                    string strMid = strMiddle + "00000000";
                    int pMain = Convert.ToInt32(strMain, 2);
                    int pMiddle = Convert.ToInt32(strMid, 2);
                    // The group part is added without a shift. Its range has already been checked
                    // as 0 to 255, so it fits entirely in the low byte.
                    int pGroup = Convert.ToInt32(values[2]);
                    // Three-level form packs main into bits 11-15, middle into bits 8-10 and group
                    // into bits 0-7, so "1/2/3" gives 2048 + 512 + 3 = 2563.
                    address = (ushort)((pMain + pMiddle) + pGroup);
                    // With three parts, the zero check refuses only "0/0/0", because any non-zero
                    // part gives a positive sum. The largest accepted text, "31/7/255", gives
                    // 63488 + 1792 + 255 = 65535.
                    if (address > 0) return true;
                }
                // Reached when there are not two or three parts, or when the computed address is
                // 0. In both cases address is still 0.
                return false;
            }
            catch (Exception ex)
            {
                // Any exception is written to JalvirixLog and turned into the same false and 0
                // that a format error gives, so callers only need to test the return value.
                JalvirixLog.WriteError("Unable to ConvertStringToKNXAddress: " + ex.Message, 0);
                address = 0;
                return false;
            }
        }
        /// <summary>
        /// Function to pass from an int to a KNX address.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="level"></param>
        /// <param name="extended"></param>
        /// <returns></returns>
        public static string ConvertKNXAddressToString(int address, int level, bool extended = false)
        {
            // The parts are computed from the int argument, not from the parsed ushort. The guards
            // have already limited address to 1-65535, or 1-32767 without extended, so both hold
            // the same number.
            int main, middle, group;
            ushort dummy = 0;

            // Zero, negative values and values above 65535 give an empty string instead of an
            // address.
            if (!ushort.TryParse(address.ToString(), out dummy) || address == 0) return "";
            // Without the extended flag, addresses above 32767 (main above 15) give an empty
            // string.
            if (extended == false && dummy > 32767) return "";

            // level only chooses the notation; it does not change which addresses are accepted. A
            // value entered in two-level form can still be printed in three levels: 2053 at level
            // 3 gives "1/0/5".
            switch (level)
            {
                // Level 1 shows the raw number, for example "2563".
                case 1:
                    // Returns the decimal text, which is the form ConvertStringToKNXAddress
                    // accepts as a bare number, so "2563" converts back to 2563.
                    return address.ToString();
                case 2:
                    // Level 2 splits 11 bits for the sub-group, so 2053 becomes "1/5".
                    main = address / 2048;
                    // What remains after removing main * 2048 is the 11-bit sub-group, 0 to 2047.
                    // The variable named middle holds it in this case.
                    middle = (address) - (main * 2048);
                    return main + "/" + middle;
                case 3:
                    // Level 3 splits the low 11 bits into a 3-bit middle and an 8-bit group, so
                    // 2563 becomes "1/2/3".
                    main = address / 2048;
                    // Dividing the 11-bit remainder by 256 gives the 3-bit middle, 0 to 7, and
                    // what is left is the 8-bit group. With extended set, 65535 becomes 31/7/255,
                    // the same text ConvertStringToKNXAddress reads back as 65535.
                    middle = (address - (main * 2048)) / 256;
                    group = address - (main * 2048) - (middle * 256);
                    return main + "/" + middle + "/" + group;
                // Any level other than 1 or 2 is shown in the three-level form.
                default:
                    // Uses the same arithmetic as level 3, so level 0, 4 or any other unlisted
                    // level prints 2563 as "1/2/3".
                    main = address / 2048;
                    middle = (address - (main * 2048)) / 256;
                    group = address - (main * 2048) - (middle * 256);
                    return main + "/" + middle + "/" + group;
            }
        }
        /// <summary>
        /// Extract group addresses from string. Empty if something went wrong.
        /// </summary>
        /// <param name="groupAddress"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static List<GroupAddress> ExtractGroupAddress(string groupAddress, char separator = ',')
        {
            // A new list is returned on every call, including for empty input, so the caller never
            // receives null and may change the list freely.
            List<GroupAddress> auxiliarGroups = new List<GroupAddress>();

            if (string.IsNullOrEmpty(groupAddress)) return auxiliarGroups;

            // Entries that fail to parse are dropped without a message, so the list can be shorter
            // than the number of comma-separated entries.
            string[] splittedEntries = groupAddress.Split(separator);
            // Entries are converted in the order they appear in the text, so the list keeps that
            // order. Duplicates are kept: "1/5, 2053" yields two entries, both with address 2053
            // but with different AddressString texts.
            foreach (string entry in splittedEntries)
            {
                // A fresh GroupAddress is created for each entry and added only on success, so a
                // failed entry leaves nothing in the list.
                GroupAddress groupAd = new GroupAddress();
                ushort dummy;

                // Each entry is trimmed before conversion, so "1/5, 1/2/3" yields two addresses,
                // 2053 and 2563, even though the second entry starts with a space.
                if (ConvertStringToKNXAddress(entry.Trim(), out dummy))
                {
                    groupAd.Address = dummy;
                    // The trimmed text is kept as entered, so the original notation (two- or
                    // three-level, or a bare number) survives a round trip through
                    // GetListeningGAString.
                    groupAd.AddressString = entry.Trim();
                    if (groupAd.Address != 0)
                        auxiliarGroups.Add(groupAd);
                }
            }
            return auxiliarGroups;
        }
        /// <summary>
        /// Function to pass from an int to a KNX physical address.
        /// </summary>
        /// <param name="physicalAddress"></param>
        /// <returns></returns>
        public static string ConvertKNXPhysicalAddressToString(int physicalAddress)
        {
            string main, middle, group;
            string result = " ";
            ushort dummy = 0;

            // Zero, negative values and values above 65535 give an empty string.
            if (!ushort.TryParse(physicalAddress.ToString(), out dummy) || physicalAddress == 0) return "";

            // Physical addresses use 4 bits for the area, 4 bits for the line and 8 bits for the
            // device, so 4357 = 1 * 4096 + 1 * 256 + 5 gives "1.1.5".
            int intMain = physicalAddress / 4096;
            // The remainder after the area, divided by 256, is the line. For 4357: 4357 - 4096 =
            // 261, and 261 / 256 = 1.
            int intMiddle = (physicalAddress - (intMain * 4096)) / 256;

            main = intMain.ToString();
            middle = intMiddle.ToString();
            string strArea = Convert.ToString(intMain, 2) + "000000000000";
            string strLine = Convert.ToString(intMiddle, 2) + "00000000";
            int pArea = Convert.ToInt32(strArea, 2);
            int pLine = Convert.ToInt32(strLine, 2);
            // What is left after removing the area and line bits is the device number in the low
            // byte.
            result = Convert.ToString((physicalAddress - pArea - pLine));

            // Area and line never exceed 15, because 65535 / 4096 is 15, so the largest address,
            // 65535, prints as "15.15.255". There is no level choice; the dotted three-part form
            // is the only output.
            return main + "." + middle + "." + result;
        }
        /// <summary>
        /// Returns -1 if the KNX address is not the correct format.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static int ConvertStringToPhysicalKNXAddress(string s)
        {
            try
            {
                // Returns -1 for empty, "0" or invalid input; callers test for -1 instead of a
                // bool.
                if (s == "" || s == "0") return -1;
                // Only a dot separates physical address parts. Slash text such as "1/1/5" is one
                // part that int.TryParse rejects, so it returns -1.
                Char separator = '.';
                // Receives the validation text, but this method does not pass it on; only -1 tells
                // the caller that the input failed.
                string error;
                // Validation runs first, so the splits below can assume either one number or
                // exactly three numeric parts within range.
                if (!IsValidKNXPhysicalAddress(s, out error)) return -1;
                // A single number has already passed the 1-65535 check, so it is returned
                // unchanged as the raw address. "4357" and "1.1.5" therefore give the same result.
                if (!s.Contains(separator)) return Convert.ToInt32(s);
                // After validation there are exactly three numeric parts, with area and line at
                // most 15 and device at most 255, so each part stays inside its own bit field.
                string[] values = s.Split(separator);
                // Appending twelve zeros to the binary text gives area * 4096, and appending eight
                // zeros gives line * 256, matching the split done in
                // ConvertKNXPhysicalAddressToString.
                string strMain = Convert.ToString(Convert.ToInt32(values[0]), 2);
                string strMid = Convert.ToString(Convert.ToInt32(values[1]), 2);
                strMain = strMain + "000000000000";
                strMid = strMid + "00000000";
                //area address
                int pMain = Convert.ToInt32(strMain, 2);
                //line address
                int pMiddle = Convert.ToInt32(strMid, 2);
                int pGroup = Convert.ToInt32(values[2]);
                // "1.1.5" gives 4096 + 256 + 5 = 4357, the inverse of
                // ConvertKNXPhysicalAddressToString.
                return (pMain + pMiddle) + pGroup;
            }
            catch (Exception ex)
            {
                // Logged and reported as -1, the same value a format error gives. Null input never
                // reaches this point, because validation returns false for it first.
                JalvirixLog.WriteError("Unable to ConvertStringToPhysicalKNXAddress: " + ex.Message, 0);
                return -1;
            }
        }
        /// <summary>
        /// Given an input and a expected output, it checks if the output and the input are the same.
        /// An empty input is also accepted.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="expectedValue"></param>
        /// <returns></returns>
        public static bool IsValidFlag(string input, string expectedValue)
        {
            // Surrounding spaces are ignored, so " R " matches "R"; an empty or blank entry counts
            // as valid.
            if (input != null)
                input = input.Trim();
            // An empty string is accepted for every expected flag, so an empty cell counts as
            // valid for U, T, Ri, W and R alike. The comparison is case-sensitive, so "r" fails
            // against "R". A null input is not trimmed and passes only when expectedValue is also
            // null.
            if (input == expectedValue || input == "") return true;
            return false;
        }
        /// <summary>
        /// Return priority or -1.
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static int GetPriorityFromString(string v)
        {
            // Only the four exact combo texts are accepted; the priority is the number before the
            // colon, so "3: Low" gives 3 and anything else gives -1.
            if (v == SYSTEM_PRIORITY_STRING || v == NORMAL_PRIORITY_STRING || v == URGENT_PRIORITY_STRING || v == LOW_PRIORITY_STRING)
                return Convert.ToInt32(v.Substring(0, v.IndexOf(":")));
            // The comparison is exact, so " 1: Normal" with a leading space, "1:Normal" or "1:
            // normal" all return -1.
            return -1;
        }
        /// <summary>
        /// Returns True if the string is empty or the address is correct.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool ValidKNXAddresses(string input)
        {
            try
            {
                // An empty or null list is accepted, because no addresses is a valid entry.
                if (input == "" || input == null) return true;

                // Splits on commas only. "1/5,,1/6" gives an empty middle entry, which
                // ConvertStringToKNXAddress refuses, so the whole list is rejected.
                string[] addresses = input.Split(',');
                ushort value;
                foreach (string s in addresses)
                {
                    // One bad entry rejects the whole list; entries are not trimmed here, so the
                    // spaces around each address are left for ushort.TryParse to handle.
                    if (!ConvertStringToKNXAddress(s, out value)) return false;
                }

                // Reached only when every entry converted to a non-zero address. No list is built,
                // so duplicates such as "1/5,2053" are accepted here as well.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged, and the input is then treated as invalid.
                JalvirixLog.WriteError("Unable to check if ValidKNXAddresses: " + ex.Message, 0);
                return false;
            }
        }
        /// <summary>
        /// Returns True if the physical address is correct.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool IsValidKNXPhysicalAddress(string input, out string errorMessage)
        {
            try
            {
                // Null is refused before Split is reached. Every false from this method carries
                // the same resource string, so the caller cannot tell which rule failed.
                if (input == null)
                {
                    errorMessage = QuameTix.Properties.Resources.message_validKNX;
                    return false;
                }

                string[] parts = input.Split('.');
                //Only one part, greater than 0 an less than 65535
                if (parts.Length == 1)
                {
                    int iSingleAddress = 0;
                    // A single number is the raw 16-bit address and must be in 1-65535.
                    if (int.TryParse(parts[0], out iSingleAddress) == false || iSingleAddress > 65535 || iSingleAddress <= 0)
                    {
                        errorMessage = QuameTix.Properties.Resources.message_validKNX;
                        return false;
                    }
                }
                //Three elements x[4b].x[4b].x[8b] <= 65535
                else if (parts.Length == 3)
                {
                    int _main, _middle, _group;
                    // A non-numeric part makes Convert throw; the catch below turns that into
                    // false with the standard message.
                    _main = Convert.ToInt32(parts[0]);
                    _middle = Convert.ToInt32(parts[1]);
                    _group = Convert.ToInt32(parts[2]);
                    // Area and line are 4-bit fields (0-15) and the device is 8 bits (0-255);
                    // "0.0.0" is refused because all three parts are zero.
                    if (_main > 15 || _middle > 15 || _group > 255 || (_main + _middle + _group == 0))
                    {
                        errorMessage = QuameTix.Properties.Resources.message_validKNX;
                        return false;
                    }
                }
                else
                {
                    // Two parts, or four or more, end here. "1..5" has three parts, so it fails in
                    // the catch instead, when Convert.ToInt32 meets the empty middle part.
                    errorMessage = QuameTix.Properties.Resources.message_validKNX;
                    return false;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to check if IsValidKNXPhysicalAddress: " + ex.Message, 0);
                errorMessage = QuameTix.Properties.Resources.message_validKNX;
                return false;
            }

            // The message is cleared only on success, so callers may show errorMessage whenever
            // the result is false.
            errorMessage = "";
            return true;
        }
        /// <summary>
        /// Function that returns the value of the flag according to an boolean.
        /// </summary>
        /// <param name="enabled"></param>
        /// <param name="v"></param>
        /// <param name="nok"></param>
        /// <returns></returns>
        public static string ReturnFlag(bool enabled, string v, string nok)
        {
            // Returns v when enabled is true and nok otherwise, without checking either.
            // ReturnFlag(true, RFlagString, "") gives "R", and ReturnFlag(false, RFlagString, "")
            // gives "".
            if (enabled)
                return v;
            return nok;
        }
        /// <summary>
        /// Function that return the number from the DPT, cast to a int.
        /// </summary>
        /// <param name="dptValue"></param>
        /// <returns></returns>
        private static int GetTypeFromDPT(DptObject dptValue)
        {
            // Maps the main DPT number to the type code written in the second flag byte; several
            // main numbers share a code, and an unlisted number, including 0 for an empty DPT,
            // returns -1.
            switch (GetDPTIndexFromDPTValue(dptValue))
            {
                // Worked example: "9.001: temperature (ºC)" has main number 9, so the type code is
                // 8, the same code as for 7.x and 8.x. The sub-number never affects the code.
                case 1:
                    {
                        return 0; //Bit
                    }
                case 2:
                    {
                        return 1; //2 bits
                    }
                case 3:
                    {
                        return 3; //4 bits
                    }
                case 4:
                    {
                        return 7; //Character
                    }
                case 5:
                    {
                        return 7; //Unsigned value
                    }
                case 6:
                    {
                        return 7; //Signed value
                    }
                case 7:
                    {
                        return 8; //Unsigned 2 bytes
                    }
                case 8:
                    {
                        return 8; //Signed value 2 bytes
                    }
                case 9:
                    {
                        return 8; //Float 16 bits
                    }
                case 10:
                    {
                        return 9; //Time
                    }
                case 11:
                    {
                        return 9; //Date
                    }
                case 12:
                    {
                        return 10; //Unsigned 32 bits
                    }
                case 13:
                    {
                        return 10; //Signed 32 bits
                    }
                case 14:
                    {
                        return 10; //Float 32 bits
                    }
                case 15:
                    {
                        return 10; //Access control
                    }
                case 16:
                    {
                        return 14; //String (14 Bytes)
                    }
                case 17:
                    {
                        return 7; //Scene
                    }
                case 18:
                    {
                        return 7; //Scene
                    }
                case 19:
                    {
                        return 12; //Day of week, hour, ....
                    }
                case 20:
                    {
                        return 7; //DHV
                    }
                case 21:
                    {
                        return 7; //DHVM
                    }
                // Main numbers 22, 24, 25, 28 and 30 to 231 have no case and fall to the default
                // -1, which makes ConvertKNXFlagsToByte return null for such an object.
                case 23:
                    {
                        return 1; //1.2bit
                    }
                case 26:
                    {
                        return 7; //scenes
                    }
                case 27:
                    {
                        return 8; //Float 16 bits****
                    }
                case 29:
                    {
                        return 12; // Active energy
                    }
                // Main number 232 has a type code here, but GetDPTGroup has no case for it, so an
                // RGB object gets flag bytes but no value line.
                case 232:
                    {
                        return 9; //RGB
                    }
                default:
                    {
                        return -1;
                    }
            }
        }
        /// <summary>
        /// Packs the flag bytes of the given objects, in list order, behind a two-byte object
        /// count, all in one XblNode. An empty list gives a node whose data is just the two count
        /// bytes.
        /// </summary>
        public static XblNode CreateComObjectsNode(List<KnxComObject> enabledKnxObjects)
        {
            // Layout: two bytes of object count followed by two flag bytes per object, so three
            // objects give 2 + 3 * 2 = 8 bytes.
            byte[] consolidatedByteArrayFlags = new byte[2 + enabledKnxObjects.Count * 2];
            // The count is byte-swapped by ReverseBytes before it is copied into the first two
            // bytes.
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)enabledKnxObjects.Count)), 0, consolidatedByteArrayFlags, 0, 2);
            //Now length of datos is 2 (Md of device + Length field)
            for (int i = 0; i < enabledKnxObjects.Count; i++)
            {
                byte[] flagsArray = new byte[2];
                // Each object is converted on its own, and its two bytes depend only on its own
                // flags, priority and DPT.
                flagsArray = ConvertKNXFlagsToByte(enabledKnxObjects[i]);
                if (flagsArray != null)
                {
                    // Object i takes bytes 2 + 2i and 3 + 2i, in list order, so the list order
                    // must match the order the device expects.
                    Buffer.BlockCopy(flagsArray, 0, consolidatedByteArrayFlags, 2 + i * 2, 2);
                }
                else
                {
                    // If any object has no valid flags (null object, negative priority or unmapped
                    // DPT), no node is built and the caller gets null.
                    return null;
                }
            }
            // The size passed is the full array length, counting the two count bytes, so three
            // objects give 8.
            XblNode nodeFlags = new XblNode(0x0B, Convert.ToUInt32(consolidatedByteArrayFlags.Length), consolidatedByteArrayFlags, false);
            return nodeFlags;
        }
        /// <summary>
        /// Convert flags from a KNX object to a byte array.
        /// First byte contains: U //T //Ri //W //R //Enable and priority. Extended bits.
        /// Second byte contains the disposition bits, or the DPT
        /// </summary>
        /// <param name="KNXObject"></param>
        /// <returns></returns>
        public static byte[] ConvertKNXFlagsToByte(KnxComObject KNXObject)
        {
            // result starts zeroed, so each flag step can only set a bit. A false flag simply
            // leaves its bit at 0.
            byte[] result = new byte[2];
            // Null object, negative priority or a DPT with no type code all give null, and
            // CreateComObjectsNode then drops the whole node.
            if (KNXObject == null) return null;
            // A negative priority stops the conversion. GetPriorityFromString returns -1 for
            // unknown text, so such a value ends here.
            if (KNXObject.Priority < 0) return null;
            // Bits are assigned from the top down: U 0x80, T 0x40, Ri 0x20, W 0x10, R 0x08 and
            // Enabled 0x04. That leaves bits 0 and 1 for the priority.
            Byte temp = 0x80;
            if (KNXObject.U)
                result[0] |= temp;
            temp = 0x40;
            if (KNXObject.T)
                result[0] |= temp;
            temp = 0x20;
            if (KNXObject.Ri)
                result[0] |= temp;
            temp = 0x10;
            if (KNXObject.W)
                result[0] |= temp;
            temp = 0x08;
            if (KNXObject.R)
                result[0] |= temp;
            temp = 0x04;
            // Example: U, W, R and Enabled set with priority 1 give 0x80 | 0x10 | 0x08 | 0x04 |
            // 0x01 = 0x9D as the first byte.
            if (KNXObject.Enabled)
                result[0] |= temp;
            //bit 0 y 1 = priorities
            result[0] |= BitConverter.GetBytes(KNXObject.Priority)[0];

            //Second array indicates DPT
            int dptType = GetTypeFromDPT(KNXObject.Dpt);
            // Only a non-negative code is stored. For a 9.x or 9.001 DPT the code is 8, so the
            // example object becomes { 0x9D, 0x08 }. BitConverter.GetBytes(...)[0] is the low byte
            // on a little-endian host, and every code in GetTypeFromDPT fits in that byte.
            if (dptType >= 0)
                result[1] = BitConverter.GetBytes(dptType)[0];
            else result = null;
            return result;
        }
        /// <summary>
        /// Get the DPT index (first 2 DPT digits) from the DPT description selected in the combo box. Default 0 (only if DPTValue == null).
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int GetDPTIndexFromDPTValue(DptObject value)
        {
            // Works on the display text, for example "9.001: temperature (ºC)", and keeps what
            // comes before the first dot, giving 9.
            string dptString = ConvertDPTValueToString(value);
            // Empty text (null object, main number 0 or sub-number 0) gives index 0, which
            // GetTypeFromDPT does not map.
            if (dptString == "")
                return 0;
            // Keeps the digits before the first dot. A DPT whose description is missing still
            // yields its index: 9 * 256 + 99 gives "9.099: ", which still has "9" before the dot.
            dptString = dptString.Substring(0, dptString.IndexOf("."));
            // Example: "232.x: (3-Byte color RGB)" gives 232. Under NOT_INCLUDE_23_10_11_232 the
            // text is "232.x: ", which still gives 232.
            return Convert.ToInt32(dptString);
        }
        /// <summary>
        /// Builds the text shown in the DPT combo from the packed value, in the same "main.sub:
        /// description" form as the combo items, so a stored value can be matched against them.
        /// Returns "" for a null object.
        /// </summary>
        public static string ConvertDPTValueToString(DptObject dptObject)
        {
            if (dptObject == null)
                return "";
            string dptValue, dptDecimal;
            // DptObject.Value holds the main number in the high byte and the sub-number in the low
            // byte, so 2305 = 9 * 256 + 1 is "9.001".
            int dptValueInt = dptObject.Value / 256;
            // A value below 256 has main number 0 and returns "" before the low byte is read, so
            // 255 on its own is never shown as "0.x".
            if (dptValueInt == 0) return "";
            dptValue = dptValueInt.ToString();

            // x0000 is the main number shifted back up by eight bits, that is main * 256, so
            // subtracting it leaves the low byte. For 2305 that is 2305 - 2304 = 1.
            int x0000 = Convert.ToInt32(Convert.ToString(dptValueInt, 2) + "00000000", 2);
            int result = dptObject.Value - x0000;
            // A low byte of 255 marks the generic type of the group, so 2559 is "9.x".
            if (result == 255)
                return dptValue + ".x: " + GetDPTDescriptionFromValueString(dptValue + ".x");
            else if (result == 0)
                return "";
            else
            {
                // Sub-numbers are padded to three digits, so 1 becomes "001", matching the keys of
                // GetDPTDescriptionFromValueString.
                dptDecimal = Convert.ToString(result).PadLeft(3, '0');
                // The description is looked up with the same "main.sub" key that is shown. A
                // sub-number with no table entry still gives "main.sub: " with nothing after it,
                // because concatenating null adds no text.
                return dptValue + "." + dptDecimal + ": " + GetDPTDescriptionFromValueString(dptValue + "." + dptDecimal);
            }
        }
        /// <summary>
        /// For the combo box.
        /// </summary>
        /// <param name="cellCombo"></param>
        /// <returns></returns>
        public static DataGridViewComboBoxCell AddAllDPTItemsToCombo(DataGridViewComboBoxCell cellCombo)
        {
            // Items are appended to the cell's existing list without clearing it, and the cell's
            // Value is not set here. A cell that already holds items keeps them and gains these
            // after them.
            cellCombo.Items.Add("1.x: (1-bit)");
            // Each item has the form ConvertDPTValueToString produces. For example, "1.001:
            // switch" is the text for 1 * 256 + 1 = 257, so a stored 257 selects this item, and
            // ConvertStringToDPTValue turns the chosen text back into 257.
            cellCombo.Items.Add("1.001: switch");
            cellCombo.Items.Add("1.002: boolean");
            cellCombo.Items.Add("1.003: enable");
            cellCombo.Items.Add("1.004: ramp");
            cellCombo.Items.Add("1.005: alarm");
            cellCombo.Items.Add("1.006: binary value");
            cellCombo.Items.Add("1.007: step");
            cellCombo.Items.Add("1.008: up/down");
            cellCombo.Items.Add("1.009: open/close");
            cellCombo.Items.Add("1.010: start/stop");
            cellCombo.Items.Add("1.011: state");
            cellCombo.Items.Add("1.012: invert");
            cellCombo.Items.Add("1.013: dim send style");
            cellCombo.Items.Add("1.014: input source");
            cellCombo.Items.Add("1.015: reset");
            cellCombo.Items.Add("1.018: ocuppancy");
            cellCombo.Items.Add("1.019: window/door");
            cellCombo.Items.Add("1.021: logical function");
            cellCombo.Items.Add("1.022: scene");
            cellCombo.Items.Add("1.100: cooling/heating");
            // Main numbers 2 and 3 are offered only in their generic form. ConvertStringToDPTValue
            // stores that form with 255 in the low byte, so "2.x" becomes 2 * 256 + 255 = 767.
            cellCombo.Items.Add("2.x: (2-bit, 1-bit controlled)");
            cellCombo.Items.Add("3.x: (4-bit, 3-bit controlled)");
            // Main numbers 4 and 5 share the same 0-255 value check in
            // CreateSignalViewerLineNoPrefix, while 6 is checked as -127 to 127. All three get
            // type code 7 in the flag bytes.
            cellCombo.Items.Add("4.x: (8-bit, Character)");
            cellCombo.Items.Add("4.001: character (ASCII)");
            cellCombo.Items.Add("4.002: character (ISO 8859-1)");
            cellCombo.Items.Add("5.x: (8-bit, Unsigned Value)");
            cellCombo.Items.Add("5.001: percentage (0..100%)");
            cellCombo.Items.Add("5.003: angle (degrees)");
            cellCombo.Items.Add("5.004: percentage (0..255%)");
            cellCombo.Items.Add("5.006: tariff (0..255)");
            cellCombo.Items.Add("5.010: counter pulses (0..255)");
            cellCombo.Items.Add("6.x: (8-bit, Signed Value)");
            cellCombo.Items.Add("6.001: percentage (-128..127%)");
            cellCombo.Items.Add("6.010: counter pulses (-128..127)");
            cellCombo.Items.Add("7.x: (2-byte, Unsigned Value)");
            cellCombo.Items.Add("7.001: pulses");
            cellCombo.Items.Add("7.002: time (10 ms)");
            cellCombo.Items.Add("7.005: time (s)");
            cellCombo.Items.Add("7.006: time (min)");
            cellCombo.Items.Add("7.007: time (h)");
            cellCombo.Items.Add("7.011: length (mm)");
            cellCombo.Items.Add("7.012: current (mA)");
            cellCombo.Items.Add("7.013: brightness (lux)");
            cellCombo.Items.Add("8.x: (2-byte, Signed Value)");
            cellCombo.Items.Add("8.001: pulses difference");
            cellCombo.Items.Add("8.002: time lag (ms)");
            cellCombo.Items.Add("8.005: time lag (s)");
            cellCombo.Items.Add("8.006: time lag (min)");
            cellCombo.Items.Add("8.007: time lag (h)");
            cellCombo.Items.Add("8.010: percentage difference (%)");
            cellCombo.Items.Add("8.011: rotation angle (º)");
            cellCombo.Items.Add("9.x: (2-byte, Float Value)");
            cellCombo.Items.Add("9.001: temperature (ºC)");
            cellCombo.Items.Add("9.002: temperature difference (ºK)");
            cellCombo.Items.Add("9.003: kelvin/hour (ºK/h)");
            cellCombo.Items.Add("9.004: lux (Lux)");
            cellCombo.Items.Add("9.005: speed (m/s)");
            cellCombo.Items.Add("9.006: pressure (Pa)");
            cellCombo.Items.Add("9.007: percentage (%)");
            cellCombo.Items.Add("9.008: parts/million (ppm)");
            cellCombo.Items.Add("9.010: time (s)");
            cellCombo.Items.Add("9.011: time (ms)");
            cellCombo.Items.Add("9.020: voltage (mV)");
            cellCombo.Items.Add("9.021: current (mA)");
            cellCombo.Items.Add("9.022: power density (W/m2)");
            cellCombo.Items.Add("9.023: kelvin/percent (K/%)");
            cellCombo.Items.Add("9.024: power (kW)");
            cellCombo.Items.Add("9.025: volumne flow (l/h)");
            cellCombo.Items.Add("9.026: rain amount (l/m2)");
            cellCombo.Items.Add("9.027: temperature (ºF)");
            cellCombo.Items.Add("9.028: wind speed (km/h)");
            // The time, date, 2-bit set and RGB types are offered only when the shared selection
            // includes them.
            if (dptSpecificSelection == DPTSpecificSelection.INCLUDE_23_10_11_232)
                cellCombo.Items.Add("10.x: (Time)");
            // The selection test is repeated for each optional entry, so when included, 10.x and
            // 11.x sit between 9.028 and 12.x. COMMON fails the equality test, so it leaves both
            // out, as NOT_INCLUDE_23_10_11_232 does.
            if (dptSpecificSelection == DPTSpecificSelection.INCLUDE_23_10_11_232)
                cellCombo.Items.Add("11.x: (Date)");
            // 12.x and 13.x are parsed as unsigned and signed 32-bit integers in the value line,
            // and 14.x as a float. All three share type code 10 in the flag bytes.
            cellCombo.Items.Add("12.x: (4-byte, Unsigned Value)");
            cellCombo.Items.Add("12.001: counter pulses (unsigned)");
            cellCombo.Items.Add("13.x: (4-byte, Signed Value)");
            cellCombo.Items.Add("13.001: counter pulses (signed)");
            cellCombo.Items.Add("13.002: flow rate (m3/h)");
            cellCombo.Items.Add("13.010: active energy (Wh)");
            cellCombo.Items.Add("13.011: apparent energy (VAh)");
            cellCombo.Items.Add("13.012: reactive energy (VARh)");
            cellCombo.Items.Add("13.013: active energy (kWh)");
            cellCombo.Items.Add("13.014: apparent energy (kVAh)");
            cellCombo.Items.Add("13.015: reactive energy (kvARh)");
            cellCombo.Items.Add("13.100: time lag (s)");
            cellCombo.Items.Add("14.x: (4-byte, Float Value)");
            cellCombo.Items.Add("14.000: acceleration (m/s2)");
            cellCombo.Items.Add("14.001: angular acceleration (rad/s2)");
            cellCombo.Items.Add("14.002: activation energy (J/mol)");
            cellCombo.Items.Add("14.003: radioactive activity (J/mol)");
            cellCombo.Items.Add("14.004: amount of substance (mol)");
            cellCombo.Items.Add("14.005: amplitude");
            cellCombo.Items.Add("14.006: angle (radiant)");
            cellCombo.Items.Add("14.007: angle (degree)");
            cellCombo.Items.Add("14.008: angular momentum (Js)");
            cellCombo.Items.Add("14.009: angular velocity (rad/s)");
            cellCombo.Items.Add("14.010: area (m*m)");
            cellCombo.Items.Add("14.011: capacitance (F)");
            cellCombo.Items.Add("14.012: flux density (C/m2)");
            cellCombo.Items.Add("14.013: charge density (C/m3)");
            cellCombo.Items.Add("14.014: compressibility (m2/N)");
            cellCombo.Items.Add("14.015: conductance (S)");
            cellCombo.Items.Add("14.016: conductivity (S/m)");
            cellCombo.Items.Add("14.017: density (kg/m3)");
            cellCombo.Items.Add("14.018: electric charge (C)");
            cellCombo.Items.Add("14.019: electric current (A)");
            cellCombo.Items.Add("14.020: electric current density (A/m2)");
            cellCombo.Items.Add("14.021: electric dipole moment (Cm)");
            cellCombo.Items.Add("14.022: electric displacement (C/m2)");
            cellCombo.Items.Add("14.023: electric field strength (V/m)");
            cellCombo.Items.Add("14.024: electric flux (C)");
            cellCombo.Items.Add("14.025: electric flux density (C/m2)");
            cellCombo.Items.Add("14.026: electric polarization (C/m2)");
            cellCombo.Items.Add("14.027: electric potential (V)");
            cellCombo.Items.Add("14.028: electric potential difference (V)");
            cellCombo.Items.Add("14.029: electromagnetic moment (Am2)");
            cellCombo.Items.Add("14.030: electromotive force (V)");
            cellCombo.Items.Add("14.031: energy (J)");
            cellCombo.Items.Add("14.032: force (N)");
            cellCombo.Items.Add("14.033: frequency (Hz)");
            cellCombo.Items.Add("14.034: angular frequency (rad/s)");
            cellCombo.Items.Add("14.035: heat capacity (J/K)");
            cellCombo.Items.Add("14.036: heat flow rate (W)");
            cellCombo.Items.Add("14.037: heat quantity");
            cellCombo.Items.Add("14.038: impedance");
            cellCombo.Items.Add("14.039: length (m)");
            cellCombo.Items.Add("14.040: light quantity (J)");
            cellCombo.Items.Add("14.041: luminance (cd/m2)");
            cellCombo.Items.Add("14.042: luminous flux (lm)");
            cellCombo.Items.Add("14.043: luminous intesity (cd)");
            cellCombo.Items.Add("14.044: magnetic field strength (A/m)");
            cellCombo.Items.Add("14.045: magnetic flux (Wb)");
            cellCombo.Items.Add("14.046: magnetic flux density (T)");
            cellCombo.Items.Add("14.047: magnetic moment (Am2)");
            cellCombo.Items.Add("14.048: magnetic polarization (T)");
            cellCombo.Items.Add("14.049: magnetization (A/m)");
            cellCombo.Items.Add("14.050: magnetomotive force (A)");
            cellCombo.Items.Add("14.051: mass (kg)");
            cellCombo.Items.Add("14.052: mass flux (kg/s)");
            cellCombo.Items.Add("14.053: momentum (N/s)");
            cellCombo.Items.Add("14.054: phase angle (rad)");
            cellCombo.Items.Add("14.055: phase angle (º)");
            cellCombo.Items.Add("14.056: power (W)");
            cellCombo.Items.Add("14.057: power factor (cos)");
            cellCombo.Items.Add("14.058: pressure (Pa)");
            cellCombo.Items.Add("14.059: reactance (ohms)");
            cellCombo.Items.Add("14.060: resistance (ohms)");
            cellCombo.Items.Add("14.061: resistivity (ohms·m)");
            cellCombo.Items.Add("14.062: self inductance (H)");
            cellCombo.Items.Add("14.063: solid angle (H)");
            cellCombo.Items.Add("14.064: sound intensity (W/m2)");
            cellCombo.Items.Add("14.065: speed (m/s)");
            cellCombo.Items.Add("14.066: stress (Pa)");
            cellCombo.Items.Add("14.067: surface tension (N/m)");
            cellCombo.Items.Add("14.068: temperature (ºC)");
            cellCombo.Items.Add("14.069: temperature absolute (ºC)");
            cellCombo.Items.Add("14.070: temperature difference (ºK)");
            cellCombo.Items.Add("14.071: thermal capacity (J/K)");
            cellCombo.Items.Add("14.072: thermal conductivity (W/mK)");
            cellCombo.Items.Add("14.073: thermoelectric power (V/K)");
            cellCombo.Items.Add("14.074: time (s)");
            cellCombo.Items.Add("14.075: torque (Nm)");
            cellCombo.Items.Add("14.076: volume (m3)");
            cellCombo.Items.Add("14.077: volume flux (m3/s");
            cellCombo.Items.Add("14.078: weight (N)");
            cellCombo.Items.Add("14.079: work (J)");
            // 20.x and its two HVAC items follow 14.x. Main number 20 maps to group X20, which the
            // value line checks as 0 to 255.
            cellCombo.Items.Add("20.x: (1-byte)");
            cellCombo.Items.Add("20.102: HVAC mode");
            cellCombo.Items.Add("20.105: HVAC ContrMode");
            // 23.x and 232.x come last, after 20.105, and need the same INCLUDE_23_10_11_232
            // selection as 10.x and 11.x.
            if (dptSpecificSelection == DPTSpecificSelection.INCLUDE_23_10_11_232)
                cellCombo.Items.Add("23.x: (2-bit Set)");
            if (dptSpecificSelection == DPTSpecificSelection.INCLUDE_23_10_11_232)
                cellCombo.Items.Add("232.x: (3-Byte color RGB)");
            // Returns the same cell object that was passed in, so the call can be chained or its
            // result ignored.
            return cellCombo;
        }
        /// <summary>
        /// Given an string, returns the default DPT for that type. If != null, ok. Else, bad DPT
        /// </summary>
        /// <param name="objectSize"></param>
        /// <returns></returns>
        internal static string getDefaulDPTFromObjectSize(string objectSize)
        {
            // Returns null for any size text not listed; callers treat null as an unusable size.
            string result = null;

            // The size text must match exactly, including the space, the case and the plural, so
            // "1 bit" or "2 Byte" return null.
            switch (objectSize)
            {
                // The results are bare codes with no description, such as "5.x". IsValidDPT and
                // ConvertStringToDPTValue read only the text before any colon, so "5.x" converts
                // to 5 * 256 + 255 = 1535.
                case "1 Bit":
                    {
                        result = "1.x";
                        break;
                    }
                case "2 Bit":
                    {
                        result = "2.x";
                        break;
                    }
                case "4 Bit":
                    {
                        result = "3.x";
                        break;
                    }
                // A one-byte size defaults to the unsigned 5.x, not to 4.x or 6.x.
                case "1 Byte":
                    {
                        result = "5.x";
                        break;
                    }
                case "2 Bytes":
                    {
                        result = "7.x";
                        break;
                    }
                case "4 Bytes":
                    {
                        result = "12.x";
                        break;
                    }
                // This switch does not read dptSpecificSelection, so three bytes give "232.x"
                // under every selection. IsEnabledDPT("232.x") returns false under
                // NOT_INCLUDE_23_10_11_232.
                case "3 Bytes":
                    {
                        result = "232.x";
                        break;
                    }
                default:
                    {
                        result = null;
                        break;
                    }
            }

            return result;
        }
        /// <summary>
        /// Given a value, checks if the dpt is enabled.
        /// </summary>
        /// <param name="dptValue"></param>
        /// <returns></returns>
        internal static bool IsEnabledDPT(string dptValue)
        {
            // Only NOT_INCLUDE_23_10_11_232 disables anything. Under INCLUDE_23_10_11_232 and
            // COMMON every value is enabled.
            if (dptSpecificSelection == DPTSpecificSelection.NOT_INCLUDE_23_10_11_232)
            {
                // The prefixes include the dot, so the match is exact. "1.010: start/stop" does
                // not start with "10.", and "232.x" does not start with "23." because its third
                // character is '2', which is why 232 has its own test.
                if (dptValue.StartsWith("23.") ||
                    dptValue.StartsWith("10.") ||
                    dptValue.StartsWith("11.") ||
                    dptValue.StartsWith("232."))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// For the combo box.
        /// </summary>
        /// <param name="cellCombo"></param>
        /// <param name="EIStype"></param>
        /// <returns></returns>
        public static DataGridViewComboBoxCell AddSpecificDPTItemsToCombo(DataGridViewComboBoxCell cellCombo, string EIStype)
        {
            // An EIS text not listed here leaves the cell's items and value unchanged.
            switch (EIStype)
            {
                // The case texts must match the EIS text exactly. Every case that sets Value sets
                // it to an item that case has just added, so the new Value is always one of the
                // cell's items.
                case "EIS 1 'Switching' (1 Bit)":
                    {
                        cellCombo.Items.Add("1.x: (1-bit)");
                        cellCombo.Items.Add("1.001: switch");
                        cellCombo.Items.Add("1.002: boolean");
                        cellCombo.Items.Add("1.003: enable");
                        cellCombo.Items.Add("1.004: ramp");
                        cellCombo.Items.Add("1.005: alarm");
                        cellCombo.Items.Add("1.006: binary value");
                        cellCombo.Items.Add("1.007: step");
                        cellCombo.Items.Add("1.008: up/down");
                        cellCombo.Items.Add("1.009: open/close");
                        cellCombo.Items.Add("1.010: start/stop");
                        cellCombo.Items.Add("1.011: state");
                        cellCombo.Items.Add("1.012: invert");
                        cellCombo.Items.Add("1.013: dim send style");
                        cellCombo.Items.Add("1.014: input source");
                        cellCombo.Items.Add("1.015: reset");
                        cellCombo.Items.Add("1.018: ocuppancy");
                        cellCombo.Items.Add("1.019: window/door");
                        cellCombo.Items.Add("1.021: logical function");
                        cellCombo.Items.Add("1.022: scene");
                        cellCombo.Items.Add("1.100: cooling/heating");
                        cellCombo.Value = "1.x: (1-bit)";
                        break;
                    }
                case "EIS 8 'Scaling - control' (2 Bit)":
                    {
                        // With those types excluded, a 2-bit object gets no entries and no default
                        // value.
                        if (dptSpecificSelection == DPTSpecificSelection.NOT_INCLUDE_23_10_11_232)
                            break;
                        // Only NOT_INCLUDE_23_10_11_232 skips this entry. COMMON and
                        // INCLUDE_23_10_11_232 both add 23.x and select it.
                        cellCombo.Items.Add("23.x: (2-bit Set)");
                        cellCombo.Value = "23.x: (2-bit Set)";
                        break;
                    }
                case "EIS 2 'Dimming - control' (4 Bit)":
                    {
                        cellCombo.Items.Add("3.x: (4-bit, 3-bit controlled)");
                        cellCombo.Value = "3.x: (4-bit, 3-bit controlled)";
                        break;
                    }
                // The one-byte case offers the unsigned 5 and signed 6 types, but not 4.x or 20.x,
                // which AddAllDPTItemsToCombo does list.
                case "Uncertain (1 Byte)":
                    {
                        cellCombo.Items.Add("5.x: (8-bit, Unsigned Value)");
                        cellCombo.Items.Add("5.001: percentage (0..100%)");
                        cellCombo.Items.Add("5.003: angle (degrees)");
                        cellCombo.Items.Add("5.004: percentage (0..255%)");
                        cellCombo.Items.Add("5.006: tariff (0..255)");
                        cellCombo.Items.Add("5.010: counter pulses (0..255)");
                        cellCombo.Items.Add("6.x: (8-bit, Signed Value)");
                        cellCombo.Items.Add("6.001: percentage (-128..127%)");
                        cellCombo.Items.Add("6.010: counter pulses (-128..127)");
                        cellCombo.Value = "5.x: (8-bit, Unsigned Value)";
                        break;
                    }
                // The two-byte case lists 7, 8 and 9 with the same texts as AddAllDPTItemsToCombo,
                // so a value chosen in either list converts to the same DPT.
                case "Uncertain (2 Byte)":
                    {
                        cellCombo.Items.Add("7.x: (2-byte, Unsigned Value)");
                        cellCombo.Items.Add("7.001: pulses");
                        cellCombo.Items.Add("7.002: time (10 ms)");
                        cellCombo.Items.Add("7.005: time (s)");
                        cellCombo.Items.Add("7.006: time (min)");
                        cellCombo.Items.Add("7.007: time (h)");
                        cellCombo.Items.Add("7.011: length (mm)");
                        cellCombo.Items.Add("7.012: current (mA)");
                        cellCombo.Items.Add("7.013: brightness (lux)");
                        cellCombo.Items.Add("8.x: (2-byte, Signed Value)");
                        cellCombo.Items.Add("8.001: pulses difference");
                        cellCombo.Items.Add("8.002: time lag (ms)");
                        cellCombo.Items.Add("8.005: time lag (s)");
                        cellCombo.Items.Add("8.006: time lag (min)");
                        cellCombo.Items.Add("8.007: time lag (h)");
                        cellCombo.Items.Add("8.010: percentage difference (%)");
                        cellCombo.Items.Add("8.011: rotation angle (º)");
                        cellCombo.Items.Add("9.x: (2-byte, Float Value)");
                        cellCombo.Items.Add("9.001: temperature (ºC)");
                        cellCombo.Items.Add("9.002: temperature difference (ºK)");
                        cellCombo.Items.Add("9.003: kelvin/hour (ºK/h)");
                        cellCombo.Items.Add("9.004: lux (Lux)");
                        cellCombo.Items.Add("9.005: speed (m/s)");
                        cellCombo.Items.Add("9.006: pressure (Pa)");
                        cellCombo.Items.Add("9.007: percentage (%)");
                        cellCombo.Items.Add("9.008: parts/million (ppm)");
                        cellCombo.Items.Add("9.010: time (s)");
                        cellCombo.Items.Add("9.011: time (ms)");
                        cellCombo.Items.Add("9.020: voltage (mV)");
                        cellCombo.Items.Add("9.021: current (mA)");
                        cellCombo.Items.Add("9.022: power density (W/m2)");
                        cellCombo.Items.Add("9.023: kelvin/percent (K/%)");
                        cellCombo.Items.Add("9.024: power (kW)");
                        cellCombo.Items.Add("9.025: volumne flow (l/h)");
                        cellCombo.Items.Add("9.026: rain amount (l/m2)");
                        cellCombo.Items.Add("9.027: temperature (ºF)");
                        cellCombo.Items.Add("9.028: wind speed (km/h)");
                        cellCombo.Value = "7.x: (2-byte, Unsigned Value)";
                        break;
                    }
                case "Uncertain (4 Byte)":
                    {
                        // The four-byte case lists 12, 13 and 14 in the same order and wording as
                        // AddAllDPTItemsToCombo, with 12.x as the default.
                        cellCombo.Items.Add("12.x: (4-byte, Unsigned Value)");
                        cellCombo.Items.Add("12.001: counter pulses (unsigned)");
                        cellCombo.Items.Add("13.x: (4-byte, Signed Value)");
                        cellCombo.Items.Add("13.001: counter pulses (signed)");
                        cellCombo.Items.Add("13.002: flow rate (m3/h)");
                        cellCombo.Items.Add("13.010: active energy (Wh)");
                        cellCombo.Items.Add("13.011: apparent energy (VAh)");
                        cellCombo.Items.Add("13.012: reactive energy (VARh)");
                        cellCombo.Items.Add("13.013: active energy (kWh)");
                        cellCombo.Items.Add("13.014: apparent energy (kVAh)");
                        cellCombo.Items.Add("13.015: reactive energy (kvARh)");
                        cellCombo.Items.Add("13.100: time lag (s)");
                        cellCombo.Items.Add("14.x: (4-byte, Float Value)");
                        cellCombo.Items.Add("14.000: acceleration (m/s2)");
                        cellCombo.Items.Add("14.001: angular acceleration (rad/s2)");
                        cellCombo.Items.Add("14.002: activation energy (J/mol)");
                        cellCombo.Items.Add("14.003: radioactive activity (J/mol)");
                        cellCombo.Items.Add("14.004: amount of substance (mol)");
                        cellCombo.Items.Add("14.005: amplitude");
                        cellCombo.Items.Add("14.006: angle (radiant)");
                        cellCombo.Items.Add("14.007: angle (degree)");
                        cellCombo.Items.Add("14.008: angular momentum (Js)");
                        cellCombo.Items.Add("14.009: angular velocity (rad/s)");
                        cellCombo.Items.Add("14.010: area (m*m)");
                        cellCombo.Items.Add("14.011: capacitance (F)");
                        cellCombo.Items.Add("14.012: flux density (C/m2)");
                        cellCombo.Items.Add("14.013: charge density (C/m3)");
                        cellCombo.Items.Add("14.014: compressibility (m2/N)");
                        cellCombo.Items.Add("14.015: conductance (S)");
                        cellCombo.Items.Add("14.016: conductivity (S/m)");
                        cellCombo.Items.Add("14.017: density (kg/m3)");
                        cellCombo.Items.Add("14.018: electric charge (C)");
                        cellCombo.Items.Add("14.019: electric current (A)");
                        cellCombo.Items.Add("14.020: electric current density (A/m2)");
                        cellCombo.Items.Add("14.021: electric dipole moment (Cm)");
                        cellCombo.Items.Add("14.022: electric displacement (C/m2)");
                        cellCombo.Items.Add("14.023: electric field strength (V/m)");
                        cellCombo.Items.Add("14.024: electric flux (C)");
                        cellCombo.Items.Add("14.025: electric flux density (C/m2)");
                        cellCombo.Items.Add("14.026: electric polarization (C/m2)");
                        cellCombo.Items.Add("14.027: electric potential (V)");
                        cellCombo.Items.Add("14.028: electric potential difference (V)");
                        cellCombo.Items.Add("14.029: electromagnetic moment (Am2)");
                        cellCombo.Items.Add("14.030: electromotive force (V)");
                        cellCombo.Items.Add("14.031: energy (J)");
                        cellCombo.Items.Add("14.032: force (N)");
                        cellCombo.Items.Add("14.033: frequency (Hz)");
                        cellCombo.Items.Add("14.034: angular frequency (rad/s)");
                        cellCombo.Items.Add("14.035: heat capacity (J/K)");
                        cellCombo.Items.Add("14.036: heat flow rate (W)");
                        cellCombo.Items.Add("14.037: heat quantity");
                        cellCombo.Items.Add("14.038: impedance");
                        cellCombo.Items.Add("14.039: length (m)");
                        cellCombo.Items.Add("14.040: light quantity (J)");
                        cellCombo.Items.Add("14.041: luminance (cd/m2)");
                        cellCombo.Items.Add("14.042: luminous flux (lm)");
                        cellCombo.Items.Add("14.043: luminous intesity (cd)");
                        cellCombo.Items.Add("14.044: magnetic field strength (A/m)");
                        cellCombo.Items.Add("14.045: magnetic flux (Wb)");
                        cellCombo.Items.Add("14.046: magnetic flux density (T)");
                        cellCombo.Items.Add("14.047: magnetic moment (Am2)");
                        cellCombo.Items.Add("14.048: magnetic polarization (T)");
                        cellCombo.Items.Add("14.049: magnetization (A/m)");
                        cellCombo.Items.Add("14.050: magnetomotive force (A)");
                        cellCombo.Items.Add("14.051: mass (kg)");
                        cellCombo.Items.Add("14.052: mass flux (kg/s)");
                        cellCombo.Items.Add("14.053: momentum (N/s)");
                        cellCombo.Items.Add("14.054: phase angle (rad)");
                        cellCombo.Items.Add("14.055: phase angle (º)");
                        cellCombo.Items.Add("14.056: power (W)");
                        cellCombo.Items.Add("14.057: power factor (cos)");
                        cellCombo.Items.Add("14.058: pressure (Pa)");
                        cellCombo.Items.Add("14.059: reactance (ohms)");
                        cellCombo.Items.Add("14.060: resistance (ohms)");
                        cellCombo.Items.Add("14.061: resistivity (ohms·m)");
                        cellCombo.Items.Add("14.062: self inductance (H)");
                        cellCombo.Items.Add("14.063: solid angle (H)");
                        cellCombo.Items.Add("14.064: sound intensity (W/m2)");
                        cellCombo.Items.Add("14.065: speed (m/s)");
                        cellCombo.Items.Add("14.066: stress (Pa)");
                        cellCombo.Items.Add("14.067: surface tension (N/m)");
                        cellCombo.Items.Add("14.068: temperature (ºC)");
                        cellCombo.Items.Add("14.069: temperature absolute (ºC)");
                        cellCombo.Items.Add("14.070: temperature difference (ºK)");
                        cellCombo.Items.Add("14.071: thermal capacity (J/K)");
                        cellCombo.Items.Add("14.072: thermal conductivity (W/mK)");
                        cellCombo.Items.Add("14.073: thermoelectric power (V/K)");
                        cellCombo.Items.Add("14.074: time (s)");
                        cellCombo.Items.Add("14.075: torque (Nm)");
                        cellCombo.Items.Add("14.076: volume (m3)");
                        cellCombo.Items.Add("14.077: volume flux (m3/s");
                        cellCombo.Items.Add("14.078: weight (N)");
                        cellCombo.Items.Add("14.079: work (J)");
                        cellCombo.Value = "12.x: (4-byte, Unsigned Value)";
                        break;
                    }
                case "Uncertain (3 Byte)":
                    {
                        // With those types excluded, a 3-byte object gets no entries and no
                        // default value.
                        if (dptSpecificSelection == DPTSpecificSelection.INCLUDE_23_10_11_232)
                        {
                            // COMMON fails this test too, so only INCLUDE_23_10_11_232 adds these
                            // three entries. This differs from the 2-bit case, where COMMON does
                            // add 23.x.
                            cellCombo.Items.Add("232.x: (3-Byte color RGB)");
                            cellCombo.Items.Add("10.x: (Time)");
                            cellCombo.Items.Add("11.x: (Date)");
                            // The 3-byte case defaults to time even though RGB is listed first.
                            cellCombo.Value = "10.x: (Time)";
                        }
                        break;
                    }
            }
            return cellCombo;
        }
        /// <summary>
        /// Encodes the five communication flags as fixed-width text of '0' and '1', one position
        /// per flag, which GetFlagsFromString decodes. Enabled and the priority are not part of
        /// this text.
        /// </summary>
        internal static string GetFlagsStringFromObject(KnxComObject knxComObject)
        {
            // Flag text order is U, T, Ri, W, R, so U, W and R set gives "10011";
            // GetFlagsFromString reads the same positions.
            char[] characters = { '0', '0', '0', '0', '0' };
            if (knxComObject.U) characters[0] = '1';
            if (knxComObject.T) characters[1] = '1';
            if (knxComObject.Ri) characters[2] = '1';
            if (knxComObject.W) characters[3] = '1';
            if (knxComObject.R) characters[4] = '1';
            return new string(characters);
        }
        /// <summary>
        /// Reverses GetFlagsStringFromObject position by position, so "10011" sets u, w and r and
        /// clears t and ri. Characters after the fifth are ignored.
        /// </summary>
        internal static void GetFlagsFromString(string flagsString, out bool u, out bool t, out bool ri, out bool w, out bool r)
        {
            char[] characters = flagsString.ToCharArray();
            // The string must have at least five characters; any character other than '1' reads as
            // false.
            u = (flagsString[0] == '1');
            t = flagsString[1] == '1';
            ri = flagsString[2] == '1';
            w = flagsString[3] == '1';
            r = flagsString[4] == '1';
        }
        /// <summary>
        /// Joins the stored AddressString texts with commas in list order, the separator
        /// ExtractGroupAddress splits on by default. Entries "1/5" and "1/2/3" give "1/5,1/2/3",
        /// which parses back to 2053 and 2563.
        /// </summary>
        internal static string GetListeningGAString(List<GroupAddress> listeningAddresses)
        {
            string result = "";
            foreach (GroupAddress g in listeningAddresses)
            {
                // AddressString is used as stored, not rebuilt from Address, so a bare "2563"
                // stays "2563" and is not turned into "1/2/3".
                result = result + g.AddressString + ",";
            }
            // Removes the trailing comma; an empty list gives an empty string.
            if (result != "")
                result = result.Remove(result.Length - 1);
            return result;
        }
        /// <summary>
        /// Looks up the description for a "main.sub" or "main.x" code. The key has no description
        /// part and must match exactly, so "9.1" and "9.X" return null, while "9.001" returns
        /// "temperature (ºC)".
        /// </summary>
        public static string GetDPTDescriptionFromValueString(string v)
        {
            // Returns null for codes not in the table, and also for 10.x, 11.x, 23.x and 232.x
            // when those types are excluded by dptSpecificSelection.
            string result = null;
            switch (v)
            {
                // The keys and texts here mirror the combo items, which read "key: text". A new
                // DPT needs a matching entry in both places so that ConvertDPTValueToString
                // rebuilds the same item text.
                case "1.x":
                    {
                        result = "(1-bit)";
                        break;
                    }
                case "1.001":
                    {
                        result = "switch";
                        break;
                    }
                case "1.002":
                    {
                        result = "boolean";
                        break;
                    }
                case "1.003":
                    {
                        result = "enable";
                        break;
                    }
                case "1.004":
                    {
                        result = "ramp";
                        break;
                    }
                case "1.005":
                    {
                        result = "alarm";
                        break;
                    }
                case "1.006":
                    {
                        result = "binary value";
                        break;
                    }
                case "1.007":
                    {
                        result = "step";
                        break;
                    }
                case "1.008":
                    {
                        result = "up/down";
                        break;
                    }
                case "1.009":
                    {
                        result = "open/close";
                        break;
                    }
                case "1.010":
                    {
                        result = "start/stop";
                        break;
                    }
                case "1.011":
                    {
                        result = "state";
                        break;
                    }
                case "1.012":
                    {
                        result = "invert";
                        break;
                    }
                case "1.013":
                    {
                        result = "dim send style";
                        break;
                    }
                case "1.014":
                    {
                        result = "input source";
                        break;
                    }
                case "1.015":
                    {
                        result = "reset";
                        break;
                    }
                case "1.018":
                    {
                        result = "ocuppancy";
                        break;
                    }
                case "1.019":
                    {
                        result = "window/door";
                        break;
                    }
                case "1.021":
                    {
                        result = "logical function";
                        break;
                    }
                case "1.022":
                    {
                        result = "scene";
                        break;
                    }
                case "1.100":
                    {
                        result = "cooling/heating";
                        break;
                    }
                // Main numbers 2 and 3 have only generic keys, so "2.001" returns null here, and
                // ConvertDPTValueToString shows 2 * 256 + 1 as "2.001: " with no description.
                case "2.x":
                    {
                        result = "(2-bit, 1-bit controlled)";
                        break;
                    }
                case "3.x":
                    {
                        result = "(4-bit, 3-bit controlled)";
                        break;
                    }
                case "4.x":
                    {
                        result = "(8-bit, Character)";
                        break;
                    }
                case "4.001":
                    {
                        result = "character (ASCII)";
                        break;
                    }
                case "4.002":
                    {
                        result = "character (ISO 8859-1)";
                        break;
                    }
                case "5.x":
                    {
                        result = "(8-bit, Unsigned Value)";
                        break;
                    }
                case "5.001":
                    {
                        result = "percentage (0..100%)";
                        break;
                    }
                case "5.003":
                    {
                        result = "angle (degrees)";
                        break;
                    }
                case "5.004":
                    {
                        result = "percentage (0..255%)";
                        break;
                    }
                case "5.006":
                    {
                        result = "tariff (0..255)";
                        break;
                    }
                case "5.010":
                    {
                        result = "counter pulses (0..255)";
                        break;
                    }
                case "6.x":
                    {
                        result = "(8-bit, Signed Value)";
                        break;
                    }
                case "6.001":
                    {
                        result = "percentage (-128..127%)";
                        break;
                    }
                case "6.010":
                    {
                        result = "counter pulses (-128..127)";
                        break;
                    }
                case "7.x":
                    {
                        result = "(2-byte, Unsigned Value)";
                        break;
                    }
                case "7.001":
                    {
                        result = "pulses";
                        break;
                    }
                case "7.002":
                    {
                        result = "time (10 ms)";
                        break;
                    }
                case "7.005":
                    {
                        result = "time (s)";
                        break;
                    }
                case "7.006":
                    {
                        result = "time (min)";
                        break;
                    }
                case "7.007":
                    {
                        result = "time (h)";
                        break;
                    }
                case "7.011":
                    {
                        result = "length (mm)";
                        break;
                    }
                case "7.012":
                    {
                        result = "current (mA)";
                        break;
                    }
                case "7.013":
                    {
                        result = "brightness (lux)";
                        break;
                    }
                case "8.x":
                    {
                        result = "(2-byte, Signed Value)";
                        break;
                    }
                case "8.001":
                    {
                        result = "pulses difference";
                        break;
                    }
                case "8.002":
                    {
                        result = "time lag (ms)";
                        break;
                    }
                case "8.005":
                    {
                        result = "time lag (s)";
                        break;
                    }
                case "8.006":
                    {
                        result = "time lag (min)";
                        break;
                    }
                case "8.007":
                    {
                        result = "time lag (h)";
                        break;
                    }
                case "8.010":
                    {
                        result = "percentage difference (%)";
                        break;
                    }
                case "8.011":
                    {
                        result = "rotation angle (º)";
                        break;
                    }
                case "9.x":
                    {
                        result = "(2-byte, Float Value)";
                        break;
                    }
                case "9.001":
                    {
                        result = "temperature (ºC)";
                        break;
                    }
                case "9.002":
                    {
                        result = "temperature difference (ºK)";
                        break;
                    }
                case "9.003":
                    {
                        result = "kelvin/hour (ºK/h)";
                        break;
                    }
                case "9.004":
                    {
                        result = "lux (Lux)";
                        break;
                    }
                case "9.005":
                    {
                        result = "speed (m/s)";
                        break;
                    }
                case "9.006":
                    {
                        result = "pressure (Pa)";
                        break;
                    }
                case "9.007":
                    {
                        result = "percentage (%)";
                        break;
                    }
                case "9.008":
                    {
                        result = "parts/million (ppm)";
                        break;
                    }
                case "9.010":
                    {
                        result = "time (s)";
                        break;
                    }
                case "9.011":
                    {
                        result = "time (ms)";
                        break;
                    }
                case "9.020":
                    {
                        result = "voltage (mV)";
                        break;
                    }
                case "9.021":
                    {
                        result = "current (mA)";
                        break;
                    }
                case "9.022":
                    {
                        result = "power density (W/m2)";
                        break;
                    }
                case "9.023":
                    {
                        result = "kelvin/percent (K/%)";
                        break;
                    }
                case "9.024":
                    {
                        result = "power (kW)";
                        break;
                    }
                case "9.025":
                    {
                        result = "volumne flow (l/h)";
                        break;
                    }
                case "9.026":
                    {
                        result = "rain amount (l/m2)";
                        break;
                    }
                case "9.027":
                    {
                        result = "temperature (ºF)";
                        break;
                    }
                case "9.028":
                    {
                        result = "wind speed (km/h)";
                        break;
                    }
                case "10.x":
                    {
                        // Excluded types fall through with result still null, the same as an
                        // unknown code.
                        if (dptSpecificSelection == DPTSpecificSelection.NOT_INCLUDE_23_10_11_232)
                            break;
                        result = "(Time)";
                        break;
                    }
                // Same rule as 10.x: under NOT_INCLUDE_23_10_11_232 the break leaves result null,
                // while COMMON and INCLUDE_23_10_11_232 both return "(Date)".
                case "11.x":
                    {
                        if (dptSpecificSelection == DPTSpecificSelection.NOT_INCLUDE_23_10_11_232)
                            break;
                        result = "(Date)";
                        break;
                    }
                // The parentheses around these case labels do not change matching; ("12.x") is the
                // same constant as "12.x".
                case ("12.x"):
                    {
                        result = "(4-byte, Unsigned Value)";
                        break;
                    }
                case ("12.001"):
                    {
                        result = "counter pulses (unsigned)";
                        break;
                    }
                case ("13.x"):
                    {
                        result = "(4-byte, Signed Value)";
                        break;
                    }
                case ("13.001"):
                    {
                        result = "counter pulses (signed)";
                        break;
                    }
                case ("13.002"):
                    {
                        result = "flow rate (m3/h)";
                        break;
                    }
                case ("13.010"):
                    {
                        result = "active energy (Wh)";
                        break;
                    }
                case ("13.011"):
                    {
                        result = "apparent energy (VAh)";
                        break;
                    }
                case ("13.012"):
                    {
                        result = "reactive energy (VARh)";
                        break;
                    }
                case ("13.013"):
                    {
                        result = "active energy (kWh)";
                        break;
                    }
                case ("13.014"):
                    {
                        result = "apparent energy (kVAh)";
                        break;
                    }
                case ("13.015"):
                    {
                        result = "reactive energy (kvARh)";
                        break;
                    }
                case ("13.100"):
                    {
                        result = "time lag (s)";
                        break;
                    }
                case ("14.x"):
                    {
                        result = "(4-byte, Float Value)";
                        break;
                    }
                case ("14.000"):
                    {
                        result = "acceleration (m/s2)";
                        break;
                    }
                case ("14.001"):
                    {
                        result = "angular acceleration (rad/s2)";
                        break;
                    }
                case ("14.002"):
                    {
                        result = "activation energy (J/mol)";
                        break;
                    }
                case ("14.003"):
                    {
                        result = "radioactive activity (J/mol)";
                        break;
                    }
                case ("14.004"):
                    {
                        result = "amount of substance (mol)";
                        break;
                    }
                case ("14.005"):
                    {
                        result = "amplitude";
                        break;
                    }
                case ("14.006"):
                    {
                        result = "angle (radiant)";
                        break;
                    }
                case ("14.007"):
                    {
                        result = "angle (degree)";
                        break;
                    }
                case ("14.008"):
                    {
                        result = "angular momentum (Js)";
                        break;
                    }
                case ("14.009"):
                    {
                        result = "angular velocity (rad/s)";
                        break;
                    }
                case ("14.010"):
                    {
                        result = "area (m*m)";
                        break;
                    }
                case ("14.011"):
                    {
                        result = "capacitance (F)";
                        break;
                    }
                case ("14.012"):
                    {
                        result = "flux density (C/m2)";
                        break;
                    }
                case ("14.013"):
                    {
                        result = "charge density (C/m3)";
                        break;
                    }
                case ("14.014"):
                    {
                        result = "compressibility (m2/N)";
                        break;
                    }
                case ("14.015"):
                    {
                        result = "conductance (S)";
                        break;
                    }
                case ("14.016"):
                    {
                        result = "conductivity (S/m)";
                        break;
                    }
                case ("14.017"):
                    {
                        result = "density (kg/m3)";
                        break;
                    }
                case ("14.018"):
                    {
                        result = "electric charge (C)";
                        break;
                    }
                case ("14.019"):
                    {
                        result = "electric current (A)";
                        break;
                    }
                case ("14.020"):
                    {
                        result = "electric current density (A/m2)";
                        break;
                    }
                case ("14.021"):
                    {
                        result = "electric dipole moment (Cm)";
                        break;
                    }
                case ("14.022"):
                    {
                        result = "electric displacement (C/m2)";
                        break;
                    }
                case ("14.023"):
                    {
                        result = "electric field strength (V/m)";
                        break;
                    }
                case ("14.024"):
                    {
                        result = "electric flux (C)";
                        break;
                    }
                case ("14.025"):
                    {
                        result = "electric flux density (C/m2)";
                        break;
                    }
                case ("14.026"):
                    {
                        result = "electric polarization (C/m2)";
                        break;
                    }
                case ("14.027"):
                    {
                        result = "electric potential (V)";
                        break;
                    }
                case ("14.028"):
                    {
                        result = "electric potential difference (V)";
                        break;
                    }
                case ("14.029"):
                    {
                        result = "electromagnetic moment (Am2)";
                        break;
                    }
                case ("14.030"):
                    {
                        result = "electromotive force (V)";
                        break;
                    }
                case ("14.031"):
                    {
                        result = "energy (J)";
                        break;
                    }
                case ("14.032"):
                    {
                        result = "force (N)";
                        break;
                    }
                case ("14.033"):
                    {
                        result = "frequency (Hz)";
                        break;
                    }
                case ("14.034"):
                    {
                        result = "angular frequency (rad/s)";
                        break;
                    }
                case ("14.035"):
                    {
                        result = "heat capacity (J/K)";
                        break;
                    }
                case ("14.036"):
                    {
                        result = "heat flow rate (W)";
                        break;
                    }
                case ("14.037"):
                    {
                        result = "heat quantity";
                        break;
                    }
                case ("14.038"):
                    {
                        result = "impedance";
                        break;
                    }
                case ("14.039"):
                    {
                        result = "length (m)";
                        break;
                    }
                case ("14.040"):
                    {
                        result = "light quantity (J)";
                        break;
                    }
                case ("14.041"):
                    {
                        result = "luminance (cd/m2)";
                        break;
                    }
                case ("14.042"):
                    {
                        result = "luminous flux (lm)";
                        break;
                    }
                case ("14.043"):
                    {
                        result = "luminous intesity (cd)";
                        break;
                    }
                case ("14.044"):
                    {
                        result = "magnetic field strength (A/m)";
                        break;
                    }
                case ("14.045"):
                    {
                        result = "magnetic flux (Wb)";
                        break;
                    }
                case ("14.046"):
                    {
                        result = "magnetic flux density (T)";
                        break;
                    }
                case ("14.047"):
                    {
                        result = "magnetic moment (Am2)";
                        break;
                    }
                case ("14.048"):
                    {
                        result = "magnetic polarization (T)";
                        break;
                    }
                case ("14.049"):
                    {
                        result = "magnetization (A/m)";
                        break;
                    }
                case ("14.050"):
                    {
                        result = "magnetomotive force (A)";
                        break;
                    }
                case ("14.051"):
                    {
                        result = "mass (kg)";
                        break;
                    }
                case ("14.052"):
                    {
                        result = "mass flux (kg/s)";
                        break;
                    }
                case ("14.053"):
                    {
                        result = "momentum (N/s)";
                        break;
                    }
                case ("14.054"):
                    {
                        result = "phase angle (rad)";
                        break;
                    }
                case ("14.055"):
                    {
                        result = "phase angle (º)";
                        break;
                    }
                case ("14.056"):
                    {
                        result = "power (W)";
                        break;
                    }
                case ("14.057"):
                    {
                        result = "power factor (cos)";
                        break;
                    }
                case ("14.058"):
                    {
                        result = "pressure (Pa)";
                        break;
                    }
                case ("14.059"):
                    {
                        result = "reactance (ohms)";
                        break;
                    }
                case ("14.060"):
                    {
                        result = "resistance (ohms)";
                        break;
                    }
                case ("14.061"):
                    {
                        result = "resistivity (ohms·m)";
                        break;
                    }
                case ("14.062"):
                    {
                        result = "self inductance (H)";
                        break;
                    }
                case ("14.063"):
                    {
                        result = "solid angle (H)";
                        break;
                    }
                case ("14.064"):
                    {
                        result = "sound intensity (W/m2)";
                        break;
                    }
                case ("14.065"):
                    {
                        result = "speed (m/s)";
                        break;
                    }
                case ("14.066"):
                    {
                        result = "stress (Pa)";
                        break;
                    }
                case ("14.067"):
                    {
                        result = "surface tension (N/m)";
                        break;
                    }
                case ("14.068"):
                    {
                        result = "temperature (ºC)";
                        break;
                    }
                case ("14.069"):
                    {
                        result = "temperature absolute (ºC)";
                        break;
                    }
                case ("14.070"):
                    {
                        result = "temperature difference (ºK)";
                        break;
                    }
                case ("14.071"):
                    {
                        result = "thermal capacity (J/K)";
                        break;
                    }
                case ("14.072"):
                    {
                        result = "thermal conductivity (W/mK)";
                        break;
                    }
                case ("14.073"):
                    {
                        result = "thermoelectric power (V/K)";
                        break;
                    }
                case ("14.074"):
                    {
                        result = "time (s)";
                        break;
                    }
                case ("14.075"):
                    {
                        result = "torque (Nm)";
                        break;
                    }
                case ("14.076"):
                    {
                        result = "volume (m3)";
                        break;
                    }
                case ("14.077"):
                    {
                        result = "volume flux (m3/s";
                        break;
                    }
                case ("14.078"):
                    {
                        result = "weight (N)";
                        break;
                    }
                case ("14.079"):
                    {
                        result = "work (J)";
                        break;
                    }
                case ("20.x"):
                    {
                        result = "(1-byte)";
                        break;
                    }
                case ("20.102"):
                    {
                        result = "HVAC mode";
                        break;
                    }
                case ("20.105"):
                    {
                        result = "HVAC ContrMode";
                        break;
                    }
                // 23.x and 232.x follow the same selection rule as 10.x and 11.x. Like them, they
                // have no specific sub-numbers, so "23.001" is null under every selection.
                case ("23.x"):
                    {
                        if (dptSpecificSelection == DPTSpecificSelection.NOT_INCLUDE_23_10_11_232)
                            break;
                        result = "(2-bit Set)";
                        break;
                    }
                case ("232.x"):
                    {
                        if (dptSpecificSelection == DPTSpecificSelection.NOT_INCLUDE_23_10_11_232)
                            break;
                        result = "(3-Byte color RGB)";
                        break;
                    }
                default:
                    {
                        result = null;
                        break;
                    }
            }
            return result;
        }
        /// <summary>
        /// Receives a v (DPT value string) and returns the description of the default DPT for that group.
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static string GetDefaultDPTDesciption(string v)
        {
            // The group default is looked up from the main number only, so "9.001" is described as
            // "9.x".
            return JalvirixKnx.GetDPTDescriptionFromValueString(v.Split('.')[0] + ".x");
        }
        /// <summary>
        /// Decodes the packed value to its code first, so 2305 gives "9.001" and then "temperature
        /// (ºC)". A value whose code is "" gives null, because "" matches no key.
        /// </summary>
        public static string GetDPTDescriptionFromValue(int dptValue)
        {
            return GetDPTDescriptionFromValueString(GetDPTValueStringFromValue(dptValue));
        }
        /// <summary>
        /// Takes the packed value as a plain int, so a caller holding only a stored number can get
        /// the lookup key for GetDPTDescriptionFromValueString without building a DptObject.
        /// </summary>
        public static string GetDPTValueStringFromValue(int dptValue)
        {
            string dptValueString, dptDecimal;
            // Same decoding as ConvertDPTValueToString without the description: 2305 gives
            // "9.001", 2559 gives "9.x", and 0 in either byte gives "".
            int intDptValue = dptValue / 256;
            if (intDptValue == 0) return "";
            dptValueString = intDptValue.ToString();

            // main * 256 is rebuilt from binary text with eight appended zeros. For 2559 that is
            // 2304, which leaves 255 and so "9.x".
            int x0000 = Convert.ToInt32(Convert.ToString(intDptValue, 2) + "00000000", 2);
            int result = dptValue - x0000;
            if (result == 255)
                return dptValueString + ".x";
            else if (result == 0)
                return "";
            else
            {
                // PadLeft only widens, so a three-digit sub-number keeps all its digits: 100 stays
                // "100", giving "1.100" for 356.
                dptDecimal = Convert.ToString(result).PadLeft(3, '0');
                return dptValueString + "." + dptDecimal;
            }
        }
        /// <summary>
        /// Converts a nice description (String) of the dpt into a DptObject. If invalid, returns an empty DptObject.
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static DptObject ConvertStringToDPTValue(string v)
        {
            // dpt is also the failure result, so it is created before validation.
            DptObject dpt = new DptObject();
            // Invalid text returns a new, unset DptObject instead of null, so callers must check
            // the value, not the reference.
            if (!IsValidDPT(v))
            {
                return dpt;
            }

            // Leading spaces are removed before splitting, matching the TrimStart in IsValidDPT,
            // so " 9.001: temperature (ºC)" converts the same as "9.001: temperature (ºC)".
            v = v.TrimStart(' ');
            ushort result;
            // Everything after the first colon is dropped before splitting on dots, so the
            // description may contain dots of its own without affecting the value.
            string[] split = v.Split(':')[0].Split('.');
            // Only a lowercase "x" selects the generic form. IsValidDPT has already refused every
            // other non-numeric sub-part.
            if (split[1] == "x")
            {
                // The ".x" form stores 255 in the low byte, so "9.x" gives 9 * 256 + 255 = 2559.
                result = (ushort)(Convert.ToInt32(Convert.ToString(Convert.ToInt32(split[0]), 2) + "00000000", 2) + 255);
                dpt.Value = result;
                return dpt;
            }
            else
            {
                // "9.001: temperature" gives 9 * 256 + 1 = 2305; only the text before the colon is
                // used, so the description does not affect the value.
                result = (ushort)(Convert.ToInt32(Convert.ToString(Convert.ToInt32(split[0]), 2) + "00000000", 2) + Convert.ToInt32(split[1]));
                dpt.Value = result;
                return dpt;
            }
        }
        /// <summary>
        /// Checks if .x00
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static bool IsValidDPT(string v)
        {
            try
            {
                if (v == null)
                {
                    return false;
                }
                else
                {
                    // dummy is reused for both parts. For an "x" sub-part TryParse fails and sets
                    // dummy to 0, which is why the second test also checks split[1] != "x".
                    uint dummy;
                    // The text before the first colon must have the form main.sub, where main is a
                    // positive number and sub is a positive number or "x".
                    string[] split = v.Split(':')[0].TrimStart(' ').Split('.');
                    // The main number must parse as an unsigned integer and be non-zero, so
                    // "0.001" and "-1.001" are refused.
                    if (!uint.TryParse(split[0], out dummy) || dummy == 0)
                    {
                        return false;
                    }
                    // A sub-number of 0 is refused, because 0 in the low byte is read back as an
                    // empty DPT.
                    if ((!uint.TryParse(split[1], out dummy) && split[1] != "x") || (dummy == 0 && split[1] != "x"))
                    {
                        return false;
                    }

                    // The description after the colon is never read, so "9.001: anything" is as
                    // valid as "9.001".
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Text without a dot, such as "9", has no second part. Reading it throws, and the
                // exception is logged here and the text refused.
                JalvirixLog.WriteError("Unable to check if IsValidDPT: " + ex.Message, 0);
                return false;
            }
        }
        /// <summary>
        /// Types with no closer match, including the 14-byte string and unknown values, fall back
        /// to the 1-bit type.
        /// </summary>
        public static string GetDPTDefaultFromEIS(V4EisValue eisValue)
        {
            // Each case returns the exact text of a combo item, so the result can be set as a cell
            // value or passed to ConvertStringToDPTValue. SCALING_8BIT is the only case that picks
            // a specific sub-number, 5.001.
            switch (eisValue)
            {
                case V4EisValue.SWITCH_1BIT:
                    {
                        return "1.x: (1-bit)";
                    }
                case V4EisValue.DIMMING_4BIT:
                    {
                        return "3.x: (4-bit, 3-bit controlled)";
                    }
                // Time and date map to the 4-byte unsigned type 12.x, not to 10.x or 11.x, so the
                // result does not depend on dptSpecificSelection.
                case V4EisValue.TIME_4BYTE:
                    {
                        return "12.x: (4-byte, Unsigned Value)";
                    }
                case V4EisValue.DATE_4BYTE:
                    {
                        return "12.x: (4-byte, Unsigned Value)";
                    }
                case V4EisValue.FLOAT_2BYTE:
                    {
                        return "9.x: (2-byte, Float Value)";
                    }
                case V4EisValue.SCALING_8BIT:
                    {
                        return "5.001: percentage (0..100%)";
                    }
                case V4EisValue.DRIVE_1BIT:
                    {
                        return "1.x: (1-bit)";
                    }
                case V4EisValue.PRIOR_2BIT:
                    {
                        return "2.x: (2-bit, 1-bit controlled)";
                    }
                case V4EisValue.FLOATIEEE_4BYTE:
                    {
                        return "14.x: (4-byte, Float Value)";
                    }
                case V4EisValue.COUNT_2BYTE:
                    {
                        return "7.x: (2-byte, Unsigned Value)";
                    }
                case V4EisValue.COUNT_4BYTE:
                    {
                        return "12.x: (4-byte, Unsigned Value)";
                    }
                case V4EisValue.ACCESS_4BYTE:
                    {
                        return "12.x: (4-byte, Unsigned Value)";
                    }
                case V4EisValue.ASCIICHAR_1BYTE:
                    {
                        return "5.x: (8-bit, Unsigned Value)";
                    }
                case V4EisValue.COUNTER_1BYTE:
                    {
                        return "5.x: (8-bit, Unsigned Value)";
                    }
                case V4EisValue.STRING_14BYTE:
                    {
                        return "1.x: (1-bit)";
                    }
                default:
                    {
                        return "1.x: (1-bit)";
                    }
            }
        }
        /// <summary>
        /// Builds the update value line for a KNX object, or an empty string with an error message.
        /// </summary>
        /// <param name="knxObject"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public static string CreateSignalViewerLineNoPrefix(KnxComObject knxObject, int rowIndex, string valueString, out string errorMessage)
        {
            try
            {
                string result = "";
                float pFloat = 0;
                // errorMessage is set to "" at the start, so every normal return carries a defined
                // message, and only a range or parse failure replaces it.
                errorMessage = "";

                // Missing input returns an empty line with an empty error message, so the caller
                // cannot tell it apart from an unsupported group.
                if (valueString is null ||
                    valueString == "" ||
                    knxObject is null ||
                    knxObject.SendingGA is null ||
                    knxObject.Dpt is null)
                    return "";

                // The line starts with the one-based row number as four hex digits, then the
                // sending group address as four hex digits, then "=" and the value; row 0 with
                // address 2563 and value 1 gives "00010A03=1".
                string index = (rowIndex + 1).ToString("X");
                // PadLeft only widens, so rows above 0xFFFF give more than four digits.
                index = index.PadLeft(4, '0');
                // The address is formatted as uppercase hex without a prefix: 2563 is 0xA03,
                // padded to "0A03".
                string gaAddress = knxObject.SendingGA.Address.ToString("X");
                gaAddress = gaAddress.PadLeft(4, '0');
                // Main numbers not mapped by GetDPTGroup, such as 10, 11, 23 and 232, give an
                // empty line without a message.
                DptGroup? group = GetDPTGroup(knxObject.Dpt.Value);
                if (group == null)
                {
                    return "";
                }
                else
                {
                    switch (group)
                    {
                        // Each integer case parses with Convert.ToInt32 before checking its range.
                        // "1.0" or "abc" therefore throw and end in the catch with the generic
                        // text, not the range message. The float and 32-bit cases use TryParse and
                        // set their own messages.
                        case DptGroup.X1:
                            {
                                // Convert.ToInt32 throws on non-numeric text; the catch below
                                // turns that into the generic error message.
                                int x = Convert.ToInt32(valueString);
                                // A one-bit type allows only 0 or 1. "2" gives the invalid-binary
                                // message and an empty line.
                                if (x != 0 && x != 1)
                                {
                                    errorMessage = QuameTix.Properties.Resources.message_knx_invalidBinary;
                                    return "";
                                }
                                result = index + gaAddress + "=" + x.ToString();
                                break;
                            }
                        case DptGroup.X2:
                            {
                                int x = Convert.ToInt32(valueString);
                                // Two-bit values must be in 0-3.
                                if (x < 0 || x > 3)
                                {
                                    errorMessage = String.Format(QuameTix.Properties.Resources.message_knx_invalidPositiveScale, "0", "3");
                                    return "";
                                }
                                result = index + gaAddress + "=" + x.ToString();
                                break;
                            }
                        case DptGroup.X3:
                            {
                                int x = Convert.ToInt32(valueString);
                                // Four-bit values must be in 0-15.
                                if (x < 0 || x > 15)
                                {
                                    errorMessage = String.Format(QuameTix.Properties.Resources.message_knx_invalidPositiveScale, "0", "15");
                                    return "";
                                }
                                result = index + gaAddress + "=" + x.ToString();
                                break;
                            }
                        // Groups 4 and 5 share the same 0-255 range and message.
                        case DptGroup.X4:
                            {
                                int x = Convert.ToInt32(valueString);
                                if (x < 0 || x > 255)
                                {
                                    errorMessage = String.Format(QuameTix.Properties.Resources.message_knx_invalidPositiveScale, "0", "255");
                                    return "";
                                }
                                result = index + gaAddress + "=" + x.ToString();
                                break;
                            }
                        case DptGroup.X5:
                            {
                                int x = Convert.ToInt32(valueString);
                                if (x < 0 || x > 255)
                                {
                                    errorMessage = String.Format(QuameTix.Properties.Resources.message_knx_invalidPositiveScale, "0", "255");
                                    return "";
                                }
                                result = index + gaAddress + "=" + x.ToString();
                                break;
                            }
                        case DptGroup.X6:
                            {
                                int x = Convert.ToInt32(valueString);
                                // Signed one-byte values are accepted from -127 to 127, and the
                                // message names those two bounds.
                                if (x < -127 || x > 127)
                                {
                                    errorMessage = String.Format(QuameTix.Properties.Resources.message_knx_invalidPositiveScale, "-127", "127");
                                    return "";
                                }
                                result = index + gaAddress + "=" + x.ToString();
                                break;
                            }
                        case DptGroup.X7:
                            {
                                int x = Convert.ToInt32(valueString);
                                // MAX_USHORT sets the upper bound, 65535, for two-byte unsigned
                                // values, and also supplies the number shown in the message.
                                if (x < 0 || x > MAX_USHORT)
                                {
                                    errorMessage = String.Format(QuameTix.Properties.Resources.message_knx_invalidPositiveScale, "0", MAX_USHORT.ToString());
                                    return "";
                                }
                                result = index + gaAddress + "=" + x.ToString();
                                break;
                            }
                        case DptGroup.X8:
                            {
                                int x = Convert.ToInt32(valueString);
                                // val serves as both the bound and the message text, so the
                                // accepted range is -32767 to 32767.
                                int val = 32767;
                                if (x < -val || x > val)
                                {
                                    errorMessage = String.Format(QuameTix.Properties.Resources.message_knx_invalidPositiveScale, (-val).ToString(), val.ToString());
                                    return "";
                                }
                                result = index + gaAddress + "=" + x.ToString();
                                break;
                            }
                        case DptGroup.X9:
                            {
                                // Parsing uses the current culture, but the output always uses a
                                // dot as the decimal separator.
                                if (!float.TryParse(valueString, out pFloat))
                                {
                                    errorMessage = QuameTix.Properties.Resources.message_knx_invalidFloat;
                                    return "";
                                }
                                // Example: in a culture that writes "21,5", that text parses to
                                // 21.5, and the line ends with "=21.5".
                                result = index + gaAddress + "=" + pFloat.ToString().Replace(",", ".");
                                break;
                            }
                        case DptGroup.X12:
                            {
                                uint x = 0;
                                // Negative values fail the unsigned parse and are reported as an
                                // invalid integer.
                                if (!uint.TryParse(valueString, out x))
                                {
                                    errorMessage = QuameTix.Properties.Resources.message_knx_invalidInteger;
                                    return "";
                                }
                                // The parsed number is written back with ToString, so leading
                                // zeros and a plus sign are dropped: "+0042" gives "=42".
                                result = index + gaAddress + "=" + x.ToString();
                                break;
                            }
                        case DptGroup.X13:
                            {
                                int x = 0;
                                // Signed 32-bit text must fit an int, so "2147483648" is refused
                                // with the invalid-integer message instead of throwing.
                                if (!int.TryParse(valueString, out x))
                                {
                                    errorMessage = QuameTix.Properties.Resources.message_knx_invalidInteger;
                                    return "";
                                }
                                result = index + gaAddress + "=" + x.ToString();
                                break;
                            }
                        case DptGroup.X14:
                            {
                                float x = 0;
                                if (!float.TryParse(valueString, out x))
                                {
                                    errorMessage = QuameTix.Properties.Resources.message_knx_invalidFloat;
                                    return "";
                                }
                                // Handles culture the same way as the 2-byte float case: parsed
                                // with the current culture, written with a dot.
                                result = index + gaAddress + "=" + x.ToString().Replace(",", ".");
                                break;
                            }
                        case DptGroup.X20:
                            {
                                // Group 20 is checked like a one-byte unsigned value, 0 to 255.
                                int x = Convert.ToInt32(valueString);
                                if (x < 0 || x > 255)
                                {
                                    errorMessage = String.Format(QuameTix.Properties.Resources.message_knx_invalidPositiveScale, "0", "255");
                                    return "";
                                }
                                result = index + gaAddress + "=" + x.ToString();
                                break;
                            }
                        default:
                            {
                                // Groups with no case here return an empty line and an empty error
                                // message.
                                break;
                            }
                    }
                    return result;
                }
            }
            catch
            {
                // This fixed text replaces any message set before the failure. It is what a
                // non-numeric or out-of-range integer text in an integer group produces.
                errorMessage = "Error when creating the Update value line.";
                return "";
            }
        }
        /// <summary>
        /// Maps only the main numbers CreateSignalViewerLineNoPrefix can format: 1 to 9 map to X1
        /// to X9, then 12, 13, 14 and 20 have cases, and everything else gives null. Example: 2305
        /// is 0x0901, so (0x0901 &amp; 0xFF00) &gt;&gt; 8 is 9 and the group is X9.
        /// </summary>
        public static DptGroup? GetDPTGroup(ushort value)
        {
            // The group is the high byte of the DPT value, the main number, so 0x0C is group 12,
            // 0x0E is group 14 and 0x14 is group 20; the sub-number is ignored.
            switch ((value & 0xFF00) >> 8)
            {
                case (0x01):
                    {
                        return DptGroup.X1;
                    }
                case (0x02):
                    {
                        return DptGroup.X2;
                    }
                case (0x03):
                    {
                        return DptGroup.X3;
                    }
                case (0x04):
                    {
                        return DptGroup.X4;
                    }
                case (0x05):
                    {
                        return DptGroup.X5;
                    }
                case (0x06):
                    {
                        return DptGroup.X6;
                    }
                case (0x07):
                    {
                        return DptGroup.X7;
                    }
                case (0x08):
                    {
                        return DptGroup.X8;
                    }
                case (0x09):
                    {
                        return DptGroup.X9;
                    }
                case (0x0C):
                    {
                        return DptGroup.X12;
                    }
                case (0x0D):
                    {
                        return DptGroup.X13;
                    }
                case (0x0E):
                    {
                        return DptGroup.X14;
                    }
                case (0x14):
                    {
                        return DptGroup.X20;
                    }
                default:
                    {
                        return null;
                    }
            }

        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="oldIndex"></param>
        /// <param name="newIndex"></param>
        /// <param name="tempKNXObjects"></param>
        internal static void UpdateConversionIdxObjects(int oldIndex, int newIndex, List<KnxComObject> tempKNXObjects, List<int> changedObjects, bool isFilter)
        {
            // Renumbers one conversion index across all objects. Filter or operation references
            // are changed depending on isFilter.
            for (int i = 0; i < tempKNXObjects.Count; i++)
            {

                // An object already in changedObjects is skipped, so when the caller chains
                // several renumberings, such as 2 to 3 and then 3 to 4, an object moved by an
                // earlier call is not moved again.
                if (!changedObjects.Contains((int)tempKNXObjects[i].ConfigID))
                {
                    // Each call touches only one of the two reference lists. Renumbering both
                    // needs two calls, one with isFilter true and one with false.
                    if (isFilter)
                    {
                        // All matching entries of one object are renumbered in the same pass, so
                        // an object with two filters on oldIndex has both moved.
                        for (int j = 0; j < tempKNXObjects[i].FilterIDs.Count; j++)
                        {
                            if (tempKNXObjects[i].FilterIDs[j].ConversionIndex == oldIndex)
                            {
                                // The entry is copied, changed and stored back into the list, so
                                // the list holds the new index.
                                ConversionId temp = tempKNXObjects[i].FilterIDs[j];
                                temp.ConversionIndex = (short)(newIndex);
                                tempKNXObjects[i].FilterIDs[j] = temp;
                                // The ConfigID can be added more than once if several entries of
                                // one object match; only whether it is present matters.
                                changedObjects.Add((int)tempKNXObjects[i].ConfigID);
                            }
                        }
                    }
                    else
                    {
                        // Same steps as the filter branch, applied to OperationIDs.
                        for (int j = 0; j < tempKNXObjects[i].OperationIDs.Count; j++)
                        {
                            if (tempKNXObjects[i].OperationIDs[j].ConversionIndex == oldIndex)
                            {
                                ConversionId temp = tempKNXObjects[i].OperationIDs[j];
                                temp.ConversionIndex = (short)(newIndex);
                                tempKNXObjects[i].OperationIDs[j] = temp;
                                // The ConfigID is recorded just as for filters. If the same
                                // changedObjects list is passed to a later filter call, this
                                // object is skipped there as well.
                                changedObjects.Add((int)tempKNXObjects[i].ConfigID);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Output and value types can be written to (W) and updated (U); input and value types can
        /// be read (R) and transmit (T); Ri is never set from this mapping.
        /// </summary>
        internal static bool GetFlagFromBACnetClient(string flag, BacnetType typeIndex)
        {
            // The flag text is compared exactly, with case, so "u" or "RI" give false like any
            // unknown flag.
            switch (flag)
            {
                case "U":
                    {
                        // Input, output and value are tested through JalvirixBACnet. A type that
                        // is none of the three gets false for every flag.
                        if (JalvirixBACnet.TypeIsOutput(typeIndex) || JalvirixBACnet.TypeIsValue(typeIndex))
                            return true;
                        return false;
                    }
                case "T":
                    {
                        if (JalvirixBACnet.TypeIsInput(typeIndex) || JalvirixBACnet.TypeIsValue(typeIndex))
                            return true;
                        return false;
                    }
                case "Ri":
                    {
                        return false;
                    }
                case "W":
                    {
                        if (JalvirixBACnet.TypeIsOutput(typeIndex) || JalvirixBACnet.TypeIsValue(typeIndex))
                            return true;
                        return false;
                    }
                case "R":
                    {
                        if (JalvirixBACnet.TypeIsInput(typeIndex) || JalvirixBACnet.TypeIsValue(typeIndex))
                            return true;
                        return false;
                    }
                default:
                    {
                        return false;
                    }
            }
        }
        /// <summary>
        /// Chooses a combo text from a BACnet object type: AI, AO and AV give 9.x; BI, BO and BV
        /// give 1.x; LOOP, MI, MO, MV and ACCUM give 5.x; any other type gives 1.x.
        /// </summary>
        internal static string GetDPTStringFromBACType(BacnetType typeIndex)
        {
            string dptString;

            switch (typeIndex)
            {
                case BacnetType.AI:
                    {
                        dptString = "9.x: (2-byte, Float Value)";
                        break;
                    }
                case BacnetType.AO:
                    {
                        dptString = "9.x: (2-byte, Float Value)";
                        break;
                    }
                case BacnetType.AV:
                    {
                        dptString = "9.x: (2-byte, Float Value)";
                        break;
                    }
                case BacnetType.BI:
                    {
                        dptString = "1.x: (1-bit)";
                        break;
                    }
                case BacnetType.BO:
                    {
                        dptString = "1.x: (1-bit)";
                        break;
                    }
                case BacnetType.BV:
                    {
                        dptString = "1.x: (1-bit)";
                        break;
                    }
                case BacnetType.LOOP:
                    {
                        dptString = "5.x: (8-bit, Unsigned Value)";
                        break;
                    }
                case BacnetType.MI:
                    {
                        dptString = "5.x: (8-bit, Unsigned Value)";
                        break;
                    }
                case BacnetType.MO:
                    {
                        dptString = "5.x: (8-bit, Unsigned Value)";
                        break;
                    }
                case BacnetType.MV:
                    {
                        dptString = "5.x: (8-bit, Unsigned Value)";
                        break;
                    }
                case BacnetType.ACCUM:
                    {
                        dptString = "5.x: (8-bit, Unsigned Value)";
                        break;
                    }
                default:
                    {
                        dptString = "1.x: (1-bit)";
                        break;
                    }
            }
            // Every result is the exact text of an item that AddAllDPTItemsToCombo adds under any
            // selection, so it always matches an entry in that combo.
            return dptString;
        }
        /// <summary>
        /// U is ignored. Write together with read or transmit gives read/write, and an object with
        /// no flags at all also gives read/write.
        /// </summary>
        internal static V4ReadWriteMode GetV4ReadWriteMode(bool R, bool W, bool T, bool U)
        {
            // The order of the tests matters: write together with read or transmit is checked
            // first, so R and W both set give READWRITE, not READ. W alone gives WRITE, T alone
            // gives READ, and U alone reaches the last line and gives READWRITE.
            if (W && ((R | T)))
                return V4ReadWriteMode.READWRITE;
            if ((R | T))
                return V4ReadWriteMode.READ;
            if (W)
                return V4ReadWriteMode.WRITE;
            return V4ReadWriteMode.READWRITE;
        }
        /// <summary>
        /// Return 1 if no knx objects. Else, the highest sending group address plus one.
        /// </summary>
        /// <param name="_knxObjects"></param>
        /// <returns></returns>
        public static ushort GetNextGA(List<KnxComObject> _knxObjects)
        {
            // A null or empty list gives 1; otherwise the result is the highest sending address
            // plus one, and the ushort cast turns 65535 + 1 into 0.
            ushort newGA = 0;
            if (_knxObjects == null)
            {
                return (ushort)(newGA + 1);
            }
            else
            {
                // Example: sending addresses 2053 and 2563 give 2564, whatever their order in the
                // list.
                foreach (KnxComObject knx in _knxObjects)
                {
                    if (knx.SendingGA.Address >= newGA)
                    {
                        newGA = knx.SendingGA.Address;
                    }
                }
                return (ushort)(newGA + 1);
            }
        }
        /// <summary>
        /// Only the leading character of the text is tested, so "1.001: switch" gives BV and "9.x:
        /// (2-byte, Float Value)" gives AV.
        /// </summary>
        public static BacnetType GetBACTypeFromKNXEIS(string dpt)
        {
            if (dpt == null) return BacnetType.AV;
            if (dpt.ToString().StartsWith("1"))
                return BacnetType.BV;
            return BacnetType.AV;
        }
        /// <summary>
        /// Return true: 0 knx addresses.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool CheckKNXAddresses(string value)
        {
            // Null is invalid, but an empty string or "0" means no addresses and is valid.
            if (value == null) return false;
            // ValidKNXAddresses handles the same inputs differently: it accepts null and refuses
            // "0", because ConvertStringToKNXAddress refuses zero.
            if (value == "" || value == "0") return true;
            // Entries are not trimmed; each is passed to ConvertStringToKNXAddress as split, and
            // the first entry that fails ends the check.
            string[] knxAddresses = value.Split(',');
            foreach (string ga in knxAddresses)
            {
                ushort address = 0;
                if (!JalvirixKnx.ConvertStringToKNXAddress(ga, out address))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
namespace QuameTix.Protocols.KNX
{
    /// <summary>
    /// Read through JalvirixKnx.dptSpecificSelection. The code compares it for equality with one of
    /// the first two members at a time, so COMMON passes every NOT_INCLUDE test and fails every
    /// INCLUDE test. Under COMMON, 10.x, 11.x, 23.x and 232.x are enabled and described, but
    /// AddAllDPTItemsToCombo leaves them out.
    /// </summary>
    public enum DPTSpecificSelection
    {
        /// <summary>
        /// The first member is the default value of the shared selection in JalvirixKnx.
        /// </summary>
        INCLUDE_23_10_11_232, NOT_INCLUDE_23_10_11_232,
        /// <summary>
        /// Neither choice: the DPT lists are left as they are. The internal and external KNX
        /// protocols start with it.
        /// </summary>
        COMMON
    }
}
