/*
 * Validates and converts text typed into grids and forms. It covers range-checked parsing into
 * signed, unsigned, fixed-width two's-complement and zero-symmetric C1 ranges, float and double,
 * plus hex, ASCII and byte-length checks. It also converts between hex text, byte arrays and
 * IP/port forms. Most Check methods first reject limits outside the target type, then TryParse and
 * test the result against inclusive limits. The out value keeps the parsed number even when the
 * range test fails, and is 0 when a limit is rejected. The 48-bit, C1 and Float16 variants only
 * narrow the allowed limits and delegate to a wider checker; the Dash variants accept a lone
 * hyphen as 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MetroFramework.Controls;
using System.Data.OleDb;
using System.Data;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using MetroFramework;
using MetroFramework.Forms;
using Microsoft.VisualBasic.FileIO;

namespace QuameTix.JalvirixUtils
{
    public static class TypeUtils
    {
        /// <summary>
        /// Check values that can be received as booleans
        /// </summary>
        /// <param name="value">object to check</param>
        /// <param name="resBool">out received val</param>
        /// <param name="validTypes">List of valid types to check</param>
        /// <returns>True if correct match</returns>
        public static bool CheckBoolean(object value, out Boolean resBool, List<Type> validTypes)
        {
            foreach(Type item in validTypes)
            {
                if (value.GetType() == item)
                {
                    if (value.GetType() == typeof(String))
                    {
                        string resText = (string)value;
                        if (Boolean.TryParse(resText, out resBool))
                            return true;
                    }
                    else if (value.GetType() == typeof(Boolean))
                    {
                        resBool = (bool)value;
                        return true;
                    }
                }
            }
            // Assigns false to the out value and returns it, so every failure leaves resBool
            // false.
            return resBool = false;
        }

        public static bool CheckByteLength(string text, int maxLengthText)
        {
            // Counts UTF-8 bytes, not characters. "abé" is 4 bytes, so a limit of 3 fails even
            // though it has 3 characters.
            if (Encoding.UTF8.GetBytes(text).Length > maxLengthText)
                return false;

            return true;
        }

        public static bool IsValidHexByteArray(string text)
        {
            // Needs an even count of hex digits, at least two. "0A1" and the empty string fail
            // while "0a1B" passes.
            if (text.Length % 2 == 0 && Regex.IsMatch(text, @"\A\b[0-9a-fA-F]+\b\Z"))
                return true;
            return false;
        }
        public static bool CheckFloat(string value, out float valueFloat, float minAllowed = 0, float maxAllowed = (UInt16.MaxValue))
        {
            // Parses with the current culture, so the decimal separator depends on the machine.
            // The defaults allow 0 to 65535, so negative input is rejected unless minAllowed is
            // lowered.
            if (!float.TryParse(value, out valueFloat)
                        || valueFloat < minAllowed || valueFloat > maxAllowed
                    )
            {
                return false;
            }
            return true;
        }

        public static bool CheckFloatAndDash(string value, out float valueFloat, float minAllowed = 0, float maxAllowed = (UInt16.MaxValue))
        {
            // A lone hyphen is accepted as 0 even when 0 lies outside the given range.
            if (value.Equals("-"))
            {
                valueFloat = 0;
                return true;
            }
            return TypeUtils.CheckFloat(value, out valueFloat, minAllowed, maxAllowed);
        }

        /// <summary>
        /// A lone hyphen passes without looking at the list. Otherwise CheckInteger runs with its
        /// default 0 to 65535 range, so a list entry outside that range can never match: with 70000
        /// in the list, the cell 70000 still fails.
        /// </summary>
        public static bool CheckIntegerInList(string cellValue, List<int> validValues)
        {
            if (cellValue == "-")
                return true;

            int value = 0;
            if (!TypeUtils.CheckInteger(cellValue, out value))
                return false;
            return validValues.Exists(a => a == value);
        }

        public static bool CheckIntegerAndDash(string value, out int valueInt, int minAllowed = 0, int maxAllowed = (UInt16.MaxValue))
        {
            if (value.Equals("-"))
            {
                valueInt = 0;
                return true;
            }
            return TypeUtils.CheckInteger(value, out valueInt, minAllowed, maxAllowed);
        }

        /// <summary>
        /// Extension on string. Its default maximum is 65535, not UInt32.MaxValue, even though
        /// CheckUInt32 does the work.
        /// </summary>
        public static bool CheckUIntAndDash(this string value, out uint valueUInt, uint minAllowed = 0, uint maxAllowed = (UInt16.MaxValue))
        {
            if (value.Equals("-"))
            {
                valueUInt = 0;
                return true;
            }
            return TypeUtils.CheckUInt32(value, out valueUInt, minAllowed, maxAllowed);
        }

        /// <summary>
        /// int.TryParse takes only an optional sign and digits, so text such as "1.0" or "1e3"
        /// fails before the range test.
        /// </summary>
        public static bool CheckInteger(string value, out int valueInt, int minAllowed = 0, int maxAllowed = (UInt16.MaxValue))
        {
            if (!int.TryParse(value, out valueInt)
                        || valueInt < minAllowed || valueInt > maxAllowed
                    )
            {
                return false;
            }
            return true;
        }

        public static bool CheckUInt16(string stringValue, out UInt16 val, UInt64 minLimit = 0, UInt64 maxLimit = UInt16.MaxValue)
        {
            // Only a maxLimit above 65535 can trip this check, since minLimit is unsigned. A
            // minLimit above maxLimit instead makes every input fail the range test.
            if ((minLimit < 0) || (maxLimit > UInt16.MaxValue))
            {
                val = 0;
                return false;
            }
            if (UInt16.TryParse(stringValue, out val))
            {
                if ((val >= minLimit) && (val <= maxLimit))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same steps as CheckUInt16 with a 32-bit ceiling. A value such as 4294967296 fails in
        /// TryParse, not in the range test.
        /// </summary>
        public static bool CheckUInt32(string stringValue, out UInt32 val, UInt64 minLimit = 0, UInt64 maxLimit = UInt32.MaxValue)
        {

            if ((minLimit < 0) || (maxLimit > UInt32.MaxValue))
            {
                val = 0;
                return false;
            }

            if (UInt32.TryParse(stringValue, out val))
            {
                if ((val >= minLimit) && (val <= maxLimit))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        public static bool CheckUInt64(string stringValue, out UInt64 val, UInt64 minLimit = 0, UInt64 maxLimit = UInt64.MaxValue)
        {
            if ((minLimit < 0) || (maxLimit > UInt64.MaxValue))
            {
                val = 0;
                return false;
            }

            // With UInt64 limits the first check rejects nothing, so the result rests on TryParse
            // and the inclusive range test.
            if (UInt64.TryParse(stringValue, out val))
            {
                if ((val >= minLimit) && (val <= maxLimit))
                {
                    return true;
                }
                return false;
            }
            else
                return false;
        }

        public static bool CheckUInt48(string stringValue, out UInt64 val, UInt64 userMinLimit = 0, UInt64 userMaxLimit = 281474976710655)
        {
            // 281474976710655 is 2^48 - 1. User limits above it are refused before any parsing;
            // otherwise the 64-bit checker parses and bounds the text.
            UInt64 minLimit = 0, maxLimit = 281474976710655;
            if ((userMinLimit < minLimit) || (userMaxLimit > maxLimit))
            {
                val = 0;
                return false;
            }
            return CheckUInt64(stringValue, out val, userMinLimit, userMaxLimit);
        }

        public static bool CheckSignedC2_16(string stringValue, out Int16 val, Int64 minLimit = Int16.MinValue, Int64 maxLimit = Int16.MaxValue)
        {
            // Limits are taken as Int64, so callers can pass wider values. Any limit outside the
            // Int16 range makes the call return false before the text is read.
            if ((minLimit < Int16.MinValue) || (maxLimit > Int16.MaxValue))
            {
                val = 0;
                return false;
            }

            if (Int16.TryParse(stringValue, out val))
            {
                if ((val >= minLimit) && (val <= maxLimit))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        public static bool CheckSignedC2_32(string stringValue, out Int32 val, Int64 minLimit = Int32.MinValue, Int64 maxLimit = Int32.MaxValue)
        {
            if ((minLimit < Int32.MinValue) || (maxLimit > Int32.MaxValue))
            {
                val = 0;
                return false;
            }

            if (Int32.TryParse(stringValue, out val))
            {
                if ((val >= minLimit) && (val <= maxLimit))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        public static bool CheckSignedC2_64(string stringValue, out Int64 val, Int64 minLimit = Int64.MinValue, Int64 maxLimit = Int64.MaxValue)
        {
            if ((minLimit < Double.MinValue) || (maxLimit > Double.MaxValue))    //Int64 tiene menos rango que Double! En caso de haber un main limit superior, la compracion de abajo falla
            {
                val = 0;
                return false;
            }

            // Text outside the Int64 range fails here, so the full 64-bit range needs no separate
            // overflow check.
            if (Int64.TryParse(stringValue, out val))
            {
                if ((val >= minLimit) && (val <= maxLimit))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }
        
        public static bool CheckSignedC2_48(string stringValue, out Int64 val, Int64 userMinLimit = -140737488355328, Int64 userMaxLimit = 140737488355327)
        {
            // The default bounds are -2^47 and 2^47 - 1, the 48-bit two's-complement range.
            Int64 minLimit = -140737488355328, maxLimit = 140737488355327;
            if ((userMinLimit < minLimit) || (userMaxLimit > maxLimit))
            {
                val = 0;
                return false;
            }
            return CheckSignedC2_64(stringValue, out val, userMinLimit, userMaxLimit);
        }

        public static bool CheckSignedC1_16(string stringValue, out Int16 val, Int64 userMinLimit = -32767, Int64 userMaxLimit = 32767)
        {
            // Symmetric bounds drop the most negative two's-complement value. With the defaults,
            // -32767 passes and -32768 fails.
            Int64 minLimit = -32767, maxLimit = 32767;
            if ((userMinLimit < minLimit) || (userMaxLimit > maxLimit))
            {
                val = 0;
                return false;
            }

            return CheckSignedC2_16(stringValue, out val, userMinLimit, userMaxLimit);
        }

        public static bool CheckSignedC1_32(string stringValue, out Int32 val, Int64 userMinLimit = -2147483647, Int64 userMaxLimit = 2147483647)
        {
            // Same symmetric rule for 32 bits: -2147483648 parses but fails the range test in
            // CheckSignedC2_32.
            Int64 minLimit = -2147483647, maxLimit = 2147483647;
            if ((userMinLimit < minLimit) || (userMaxLimit > maxLimit))
            {
                val = 0;
                return false;
            }

            return CheckSignedC2_32(stringValue, out val, userMinLimit, userMaxLimit);
        }

        public static bool CheckSignedC1_64(string stringValue, out Int64 val, Int64 userMinLimit = -9223372036854775807, Int64 userMaxLimit = 9223372036854775807)
        {
            // The lower bound is Int64.MinValue + 1, so "-9223372036854775808" parses in the
            // 64-bit checker but fails its range test.
            Int64 minLimit = -9223372036854775807, maxLimit = 9223372036854775807;
            if ((userMinLimit < minLimit) || (userMaxLimit > maxLimit))
            {
                val = 0;
                return false;
            }
            return CheckSignedC2_64(stringValue, out val, userMinLimit, userMaxLimit);
        }

        public static bool CheckSignedC1_48(string stringValue, out Int64 val, Int64 userMinLimit = -140737488355327, Int64 userMaxLimit = 140737488355327)
        {
            // Same symmetric rule for 48 bits: -(2^47 - 1) to 2^47 - 1, checked by the 64-bit
            // parser.
            Int64 minLimit = -140737488355327, maxLimit = 140737488355327;
            if ((userMinLimit < minLimit) || (userMaxLimit > maxLimit))
            {
                val = 0;
                return false;
            }

            return CheckSignedC2_64(stringValue, out val, userMinLimit, userMaxLimit);
        }

        public static bool CheckFloat16(string stringValue, out float val, float userMinLimit = -671088.6f, float userMaxLimit = 670670.94f)
        {
            // User limits must sit inside these fixed bounds. Parsing and the range test are then
            // done as a 32-bit float.
            float minLimit = -671088.6f, maxLimit = 670670.94f;
            if ((userMinLimit < minLimit) || (userMaxLimit > maxLimit))
            {
                val = 0;
                return false;
            }
            return CheckFloat32(stringValue, out val, userMinLimit, userMaxLimit);
        }

        public static bool CheckFloat32(String stringValue, out float val, float minLimit = Single.MinValue, float maxLimit = Single.MaxValue)
        {
            if ((minLimit < Single.MinValue) || (maxLimit > Single.MaxValue))
            {
                val = 0;
                return false;
            }

            // Parses with the current culture, so on a machine using comma decimals "1.5" may be
            // read differently or rejected. ParseDoubleFromValueString uses the invariant culture
            // instead.
            if (Single.TryParse(stringValue, out val))
            {
                if ((val >= minLimit) && (val <= maxLimit))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// Same pattern as CheckFloat32 at double precision, also with the current culture.
        /// </summary>
        public static bool CheckDouble(String stringValue, out double val, double minLimit = Double.MinValue, double maxLimit = Double.MaxValue)
        {
            if ((minLimit < Double.MinValue) || (maxLimit > Double.MaxValue))
            {
                val = 0;
                return false;
            }

            if (Double.TryParse(stringValue, out val))
            {
                if ((val >= minLimit) && (val <= maxLimit))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        public static bool CheckBitfield(string value, int lenBits, out uint val) // val is out only! 
        {
            val = 0;
            // Zero bits allow no value. At 32 bits the ceiling equals UInt32.MaxValue. At 33 or
            // more it exceeds it, so CheckUInt32 rejects the limit and every input fails.
            if (lenBits == 0)
                return false;
            // The upper limit is 2^lenBits - 1, so for 8 bits the values 0 to 255 pass.
            return CheckUInt32(value, out val, 0, (UInt64)(Math.Pow(2, lenBits) - 1));
        }

        public static bool OnlyHexInString(string s, int maxChars = -1)
        {
            // -1 means no length cap. Unlike IsValidHexByteArray, an odd count of digits passes:
            // "ABC" is accepted.
            if(maxChars != -1 && s.Length > maxChars)
                return false;
            return Regex.IsMatch(s, @"\A\b[0-9a-fA-F]+\b\Z");
        }

        public static bool IsASCII(string value)
        {
            // True only when every character encodes to one UTF-8 byte, that is, is below 0x80.
            // Control characters such as tab pass, which StringIsASCII rejects.
            return Encoding.UTF8.GetByteCount(value) == value.Length;
        }

        public static bool IsValidEndPoint(string endPoint)
        {
            // Exactly one colon is required, so IPv6 text, which has several colons, fails.
            var ep = endPoint.Split(':');
            if (ep.Length != 2) return false;
            IPAddress ip;
            if (!IPAddress.TryParse(ep[0], out ip))
            {
                return false;
            }
            int port;
            if (!int.TryParse(ep[1], NumberStyles.None, NumberFormatInfo.CurrentInfo, out port))
            {
                return false;
            }
            return true;
        }

        public static string ParseParameter(string param)
        {
            // Null or empty input is logged and handed back unchanged rather than replaced by "?".
            if (String.IsNullOrEmpty(param))
            {
                JalvirixLog.WriteWarning("unable to parse param: " + param, ActionType.Communication);
                return param;
            }

            string stringValue = "";

            // The first ']' must follow the first '[', so "a]b[c]" is rejected.
            if (param.Contains("[") && param.Contains("]") && param.IndexOf("]") > param.IndexOf("["))
            {
                // Takes from just after the first '[' up to the last ']': "name[abc] R" gives "abc".
                int init = (param.IndexOf('[')) + 1;
                int length = param.LastIndexOf(']') - init;
                stringValue = param.Substring(init, length);
            }
            else
            {
                JalvirixLog.WriteWarning("unable to parse param: " + param, ActionType.Communication);
                return "?";

            }
            // The extracted text must be printable ASCII. An empty bracket pair, as in "name[]",
            // passes and returns the empty string.
            if (!StringIsASCII(stringValue))
            {
                JalvirixLog.WriteWarning("unable to parse param: " + param, ActionType.Communication);
                return "?";
            }
            else
            {
                return stringValue;
            }
        }

        public static string GetStringWithTruncate(String text, int maxByteLenght)
        {
            // -1 disables truncation.
            if (maxByteLenght == -1)
                return text;
            // Drops one character at a time and re-encodes until the UTF-8 size fits. "héllo" with
            // a limit of 2 loses four characters and becomes "h", since "hé" is 3 bytes.
            while (Encoding.UTF8.GetBytes(text).Length > maxByteLenght)
                text = text.Substring(0, text.Length - 1);
            return text;
        }

        public static bool TextBiggerThanMaximum(String text, int maxByteLenght)
        {
            // Byte-based like CheckByteLength, but with the opposite sense: true means too long.
            return (Encoding.UTF8.GetBytes(text).Length > maxByteLenght);
        }

        /// <summary>
        /// Counts UTF-16 characters, not bytes, unlike GetStringWithTruncate; -1 disables
        /// truncation.
        /// </summary>
        public static string TruncateString(String text, int maxSize = -1)
        {
            if (maxSize == -1)
                return text;

            if (text.Length > maxSize)
                return text.Substring(0, maxSize);
            else
                return text;
        }

        public static double ParseDoubleFromValueString(string s)
        {
            // Only these exact lowercase spellings map to infinity.
            if (s == "inf")
                return Double.PositiveInfinity;
            if (s == "-inf")
                return Double.NegativeInfinity;
            float val = -1;
            //We have to replace the "," exception in case the file has been edited in a version with locale settings
            //with "." as decimal separator.
            if (s.Contains(",") && !s.Contains("."))
            {
                // A comma becomes the decimal point only if no dot is present. "1,5" gives 1.5,
                // while "1,000.5" is left as is and then fails, since NumberStyles.Float allows no
                // group separators.
                s = s.Replace(",", ".");
            }
            // The text is parsed as float and widened, so the result has single precision: "0.1"
            // returns about 0.100000001. Unparsable text returns -1, the same value a valid "-1"
            // returns.
            if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out val))
            {
                val = -1;
            }
            return val;
        }

        public static byte[] StringToByteArray(this string hexString)
        {
            try
            {
                // Reads each even index and the next character as one hex byte: "FF0010" gives
                // {0xFF, 0x00, 0x10}.
                return Enumerable.Range(0, hexString.Length)
                                 .Where(x => x % 2 == 0)
                                 .Select(x => Convert.ToByte(hexString.Substring(x, 2), 16))
                                 .ToArray();
            }
            catch(Exception ex)
            {
                JalvirixLog.WriteError(ex);
                // Odd length, non-hex text or null ends here, giving a one-byte zero array rather
                // than an empty one.
                return new byte[1];
            }
            
        }

        public static string ByteArrayToString(this byte[] ba)
        {
            // Writes two lowercase digits per byte, so {0xFF, 0x0A} becomes "ff0a", which
            // StringToByteArray reads back.
            var hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        //IP:PORT to ByteArray, OR normal conversion to ByteArray, ie FF0010 to {0xFF, 0x00, 0x10}
        public static byte[] MACStringToByteArray(string stringAddress)
        {
            // An IP:port string becomes 6 bytes, 4 for the address and 2 for the port. Since
            // IsValidEndPoint allows only one colon, the address is IPv4 here. Any other text is
            // read as hex pairs.
            if (TypeUtils.IsValidEndPoint(stringAddress))
            {
                //IP es de 4 bytes, puerto de 2 bytes
                byte[] tempMAC = new byte[6];

                var ep = stringAddress.Split(':');
                Buffer.BlockCopy(IPAddress.Parse(ep[0]).GetAddressBytes(), 0, tempMAC, 0, 4);
                // Ports over 65535, which IsValidEndPoint lets through, give an empty array.
                UInt16 port;
                if (!UInt16.TryParse(ep[1], out port))
                    return new byte[] { };
                // The port goes through XBLParser.ReverseBytes before BitConverter lays it out in
                // bytes 4 and 5.
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes(port)), 0, tempMAC, 4, 2);

                return tempMAC;
            }
            else
            {
                if (stringAddress.Contains(":"))
                {
                    //Quitamos los dos puntos
                    stringAddress = stringAddress.Replace(":", "");
                }

                try
                {
                    // Colons are stripped first, so "AA:BB:CC" gives {0xAA, 0xBB, 0xCC}. Any parse
                    // error lands on the empty array below.
                    return Enumerable.Range(0, stringAddress.Length)
                                     .Where(x => x % 2 == 0)
                                     .Select(x => Convert.ToByte(stringAddress.Substring(x, 2), 16))
                                     .ToArray();
                }
                catch
                {

                }

                return new byte[] { };
            }
        }

        public static byte[] IpPortToByteArray(string recipientAddressIP, int recipientAddressPort)
        {
            // Same 6-byte layout as the endpoint branch of MACStringToByteArray.
            byte[] tempMAC = new byte[6];

            IPAddress tempIP = IPAddress.None;
            if (!IPAddress.TryParse(recipientAddressIP, out tempIP))
                tempIP = IPAddress.None;
            Buffer.BlockCopy(tempIP.GetAddressBytes(), 0, tempMAC, 0, 4);
            // Convert.ToUInt16 throws OverflowException for a port outside 0 to 65535, and nothing
            // here catches it.
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes(Convert.ToUInt16(recipientAddressPort))), 0, tempMAC, 4, 2);

            return tempMAC;
        }

        public static bool GetBitFromInt(int integer, int bitNumber)
        {
            // Binary digits are reversed so that index 0 is the least significant bit. For 5 the
            // digits are "101", so bit 0 is true, bit 1 false, and bit 7, past the last digit,
            // false. A negative number prints all 32 digits, so bit 31 of -1 is true.
            char[] charArray = Convert.ToString(integer, 2).ToCharArray();
            Array.Reverse(charArray);
            string aux = new string(charArray);
            if (bitNumber > aux.Length - 1)
                return false;
            return (aux[bitNumber] == '1');
        }

        public static bool StringIsASCII(string s)
        {
            if (string.IsNullOrEmpty(s))
                return true;

            bool isAscii = true;
            foreach (char c in s)
            {
                // Only printable characters 0x20 to 0x7E count; tab, newline and any non-ASCII
                // character fail. Null or empty counts as ASCII.
                if (c < 0x20 || c > 0x7E)
                {
                    isAscii = false;
                    break;
                }
            }
            return isAscii;
        }

        internal static bool ConvertStringToIPPort(string text, out string ipString, out int port, int defaultPort = 23)
        {
            try
            {
                if (!text.Contains(":"))
                {
                    ipString = text;
                    port = defaultPort;
                }
                else
                {
                    ipString = text.Split(':')[0];
                    // Only the first two colon-separated parts are read. A non-numeric port
                    // throws, and the catch returns false with the default port. The port is not
                    // range checked.
                    port = Convert.ToInt32(text.Split(':')[1]);
                }
                IPAddress tmpAddr;
                if (!IPAddress.TryParse(ipString, out tmpAddr))
                {
                    // An invalid IP returns false but leaves the split values in the out
                    // parameters.
                    return false;
                }
                return true;
            }
            catch(Exception e)
            {
                ipString = "";
                port = defaultPort;
                JalvirixLog.WriteError(e);
                return false;
            }
        }
    
        internal static string ConvertIPPortToString(string ipAddress, int port, int defaultPort = 23)
        {
            // Joins the parts without checking either; ConvertStringToIPPort reads the result
            // back.
            return ipAddress + ":" + port.ToString();
        }
        internal static string ConvertIPPortToString(string ipAddress, string port, int defaultPort = 23)
        {
            return ipAddress + ":" + port;
        }

        //XML IPXPort params have hexa value 
        // Hexa = FE66C0A803B7 = FE66 is the port 65126. The rest is the IP 192.168.3.183
        // IPs are in hex value by 4 bytes (appending least significant bits):
        // 192.168.3.183 hex value is: C0A803B7
        // A8 hex value is 168
        public static bool ConvertHexStringToIPPort(string hexString, out string ipString, out UInt16 port)
        {
            ipString = "-";
            port = 0;

            if(hexString.Length == 12 && TypeUtils.IsValidHexByteArray(hexString))
            {
                var ipStringRaw = hexString.Substring(0, 8);
                port = Convert.ToUInt16(hexString.Substring(8, 4), 16);
                ipString = ParseHexIPAddress(ipStringRaw).ToString();
                return true;
            }
            return false;
        }

        private static System.Net.IPAddress ParseHexIPAddress(string szIPAddress)
        {
            // The 8 digits become one number whose most significant byte is the first octet.
            UInt32 ipAddress = UInt32.Parse(szIPAddress, NumberStyles.AllowHexSpecifier);

            // The IPAddress(long) constructor reads the value's in-memory bytes as network order.
            // On little-endian hardware the bytes are reversed first, so C0 ends up as the first
            // octet.
            System.Net.IPAddress tmpIP = null;
            // check endian-ness, because IPV4 requires big-endian number... 
            if (BitConverter.IsLittleEndian)
                tmpIP = new System.Net.IPAddress(BitConverter.ToUInt32(Enumerable.Reverse(BitConverter.GetBytes(ipAddress)).ToArray(), 0));
            else
                tmpIP = new System.Net.IPAddress(ipAddress);

            return tmpIP;
        }
       

        /// <summary>
        /// Swaps in place and returns the same list for chaining; equal indices leave it unchanged.
        /// </summary>
        public static IList<T> SwapListItems<T>(IList<T> list, int indexA, int indexB)
        {
            T tmp = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = tmp;
            return list;
        }
    }
}
