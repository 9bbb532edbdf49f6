using QuameTix.Properties;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using XModem;

namespace QuameTix
{
    public static class JalvirixUtils
    {
        /// <summary>
        /// Returns true when the settings loaded without error. Returns false whenever the file was
        /// corrupted, even when deleting it and falling back to defaults succeeded, so a caller can
        /// tell that a restore took place.
        /// </summary>
        public static bool CheckConfigFile()
        {
            // The exception is kept outside the try block so that recovery can run after the
            // catch, using the file name it carries.
            ConfigurationErrorsException configuratioExc = null;
            try
            {
                // Opening the per-user configuration and reading one setting forces the
                // user.config file to be parsed. That parsing is where a corrupted file raises
                // ConfigurationErrorsException.
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);

                // The value is never used; the read is only there to trigger loading of the
                // settings.
                string dummyConfigValue = Properties.Settings.Default.InitialLocation;
                Properties.Settings.Default.Upgrade();

            }
            catch (ConfigurationErrorsException e)
            {
                configuratioExc = e;   //we have a problem with de config file.
            }

            if (configuratioExc != null)
            {
                JalvirixLog.WriteError("Corrupted Configuration File. Trying to restore...", configuratioExc);

                //Retrieve the  error file
                var fname = configuratioExc.Filename;
                configuratioExc = null;

                // The file named by the exception is deleted only if it still exists. If it does
                // not, nothing is restored but false is still returned.
                if (File.Exists(fname))
                {
                    Exception ex = null;
                    try
                    {
                        //remove the corrupted file
                        File.Delete(fname);

                        //sanitize the configuration, force to use default settings
                        Properties.Settings.Default.Upgrade();
                        JalvirixLog.WriteAction(ActionKind.UserActionAccept, ActionType.Configuration, new string[] { "Restore succeed!" }, " ");
                    }
                    catch (Exception exc)
                    {
                        ex = exc;
                    }
                    finally
                    {
                        // A failed restore is only logged. The method returns false either way.
                        if (ex != null)
                        {
                            JalvirixLog.WriteError("Restoring configuration", ex);
                        }
                    }
                }
                return false;
            }
            return true;
        }



        /// <summary>
        /// func used to save the received project Data to a file and return the configuration file in it.
        /// </summary>
        /// <param name="projectData"></param>
        /// <param name="newProjectTempPath"></param>
        /// <returns>true if success</returns>
        public static bool SaveProjectFileData(byte[] projectData, ref string newProjectTempPath)
        {
            // A null or empty payload is rejected before anything on disk is touched, so earlier
            // temp files are left in place.
            if (Equals(null, projectData) || projectData.Length <= 0)
            {
                return false;
            }

            // [1] save .zip to tempPath
            string tempPath = System.IO.Path.GetTempPath() + "receivedFile.zip";

            //since the filename in the archive might be used. We create a temporaryFolder for this ones
            string tempArchivePath = System.IO.Path.GetTempPath() + "LB";
            // The path is cleared first, so a caller sees an empty string on every failure path.
            newProjectTempPath = "";

            // Stale files from a previous call are removed first. The fixed names would otherwise
            // clash, and ExtractToDirectory throws if target files already exist.
            if (File.Exists(tempPath))
                File.Delete(tempPath);

            if (Directory.Exists(tempArchivePath))
                Directory.Delete(tempArchivePath, true);

            // The bytes are written outside the try block, so an I/O failure here reaches the
            // caller as an exception rather than a false return.
            File.WriteAllBytes(tempPath, projectData);

            //Unzip
            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(tempPath))
                {
                    if (Directory.Exists(tempArchivePath))
                        Directory.Delete(tempArchivePath, true);

                    archive.ExtractToDirectory(tempArchivePath);

                    archive.Dispose();
                }
            }
            catch (Exception exc)
            {
                JalvirixLog.WriteError(exc);
                // The message is shown over OpenForms[0], so at least one form must be open when
                // this runs.
                MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], QuameTix.Properties.Resources.error_uncompressProject,"",MessageBoxButtons.OK, MessageBoxIcon.Information);

                // On a failed extract both the written zip and any partial extraction are removed,
                // so the next call starts clean.
                if (File.Exists(tempPath))
                    File.Delete(tempPath);

                if (Directory.Exists(tempArchivePath))
                    Directory.Delete(tempArchivePath, true);

                return false;
            }

            //Now pick the filenames [just one]
            foreach (string file in Directory.GetFiles(System.IO.Path.GetTempPath() + "\\LB"))
            {
                newProjectTempPath = file;
            }

            return true;
        }

        /// <summary>
        /// Returns the leading block of a combined buffer, meaning the length field plus
        /// iSizeHeader bytes plus 4 more. Returns an empty array when the buffer is null, too
        /// short, or its length field is out of range.
        /// </summary>
        public static byte[] ExtractXBLDataFromComplete(byte[] allData)
        {
            if (Equals(null, allData) || allData.Length < 4)
            {
                return new byte[0];
            }

            byte[] sizeXBLData = new byte[4];
            Buffer.BlockCopy(allData, 0, sizeXBLData, 0, 4);

            // The length prefix is stored most significant byte first. It is reversed here so that
            // BitConverter can read it on a little-endian machine.
            Array.Reverse(sizeXBLData);
            int iSizeHeader = BitConverter.ToInt32(sizeXBLData, 0);

            // The sum is widened to long so that a prefix near int.MaxValue cannot wrap around and
            // pass the bounds check. A negative or oversized prefix gives an empty array instead
            // of an exception.
            if (iSizeHeader < 0 || (long)iSizeHeader + 8 > allData.Length)
            {
                return new byte[0];
            }

            // Copies the first iSizeHeader + 8 bytes, so the result keeps the 4-byte big-endian
            // length prefix together with the header body. Example: a prefix of 00 00 01 62 reads
            // as 354, and 362 bytes are returned.
            byte[] headerData = new byte[iSizeHeader + 8];
            Buffer.BlockCopy(allData, 0, headerData, 0, iSizeHeader + 8);

            return headerData;
        }
        /// <summary>
        /// Returns what follows the header described by the leading big-endian length field, also
        /// skipping headerLength extra bytes. Returns an empty array on null input, short input or
        /// an out-of-range length.
        /// </summary>
        public static byte[] ExtractProjectData(byte[] content, int headerLength = 0)
        {
            //Remove the header from content
            //extract the configLenght

            if (Equals(null, content) || content.Length < 4)
            {
                return new byte[0];
            }

            byte[] configurationlength = new byte[4];
            Buffer.BlockCopy(content, 0, configurationlength, 0, 4);

            Array.Reverse(configurationlength);
            int iConf = BitConverter.ToInt32(configurationlength, 0);

            // All three parts are checked before allocating the buffer. Widening to long keeps
            // iConf + 8 + headerLength from overflowing, and an empty array is returned when the
            // skipped part would run past the end of content.
            if (iConf < 0 || headerLength < 0 || (long)iConf + 8 + headerLength > content.Length)
            {
                return new byte[0];
            }

            //allocate and remove it
            byte[] confFileData = new byte[content.Length - iConf - 8 - headerLength];
            // Everything after the 4-byte length field, the iConf-byte block, 4 more bytes and
            // headerLength extra bytes is the payload. Example: for a 1000-byte content with iConf
            // = 354 and headerLength = 0, 638 bytes are copied starting at offset 362.
            Buffer.BlockCopy(content, iConf + 8 + headerLength, confFileData, 0, content.Length - iConf - 8 - headerLength);

            return confFileData;
        }

        /// <summary>
        /// Builds a fixed 362-byte header. Bytes 0-3 hold the zip length, 4-67 the name, 68-99 the
        /// timestamp, 100-355 the comment, 356-359 the CRC32 of the zip, and 360-361 the CRC16 over
        /// bytes 0-359.
        /// </summary>
        public static byte[] GenerateProjectZIPHeader(Projects.JalvirixProject _mProject, byte[] zipBytes)
        {
            byte[] header = new byte[362];

            //LB CONFIG FILE TOTAL LENGTH
            Buffer.BlockCopy(BitConverter.GetBytes((uint)zipBytes.Length), 0, header, 0, 4);

            //CONFIG FILE NAME
            byte[] name = XBLParser.ConvertStringToByteArrayFixed(_mProject.ConfigName, 64);
            Buffer.BlockCopy(name, 0, header, 4, 64);

            DateTime dt = DateTime.Now;
            // DateTime.Now is read again here rather than reusing dt. The text is cut or padded to
            // 32 bytes by ConvertStringToByteArrayFixed.
            byte[] setTime = XBLParser.ConvertStringToByteArrayFixed(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), 32);
            Buffer.BlockCopy(setTime, 0, header, 68, 32);

            byte[] xblComments = XBLParser.ConvertStringToByteArrayFixed("no_comments", 256);
            Buffer.BlockCopy(xblComments, 0, header, 100, 256);

            //Calculate the zip Checksum
            Crc32 crc32 = new Crc32();

            byte[] crcOfZip = crc32.ComputeChecksumBytes(zipBytes);
            Buffer.BlockCopy(crcOfZip, 0, header, 356, 4);

            //Continue from this point CRC16 [360 bytes of size since 2 bytes are the CRC itself appended at the end]
            byte[] pCrCDate = new byte[360];
            // The CRC16 has to be computed after the CRC32 has been written at 356, because the
            // CRC32 bytes are part of the 360 bytes it covers.
            Buffer.BlockCopy(header, 0, pCrCDate, 0, 360);
            ushort crc = XModem.Crc16.CRC16_ccitt(pCrCDate, 0, pCrCDate.Length);
            // The CRC16 goes through XBLParser.ReverseBytes before being written, so that its
            // stored byte order differs from the machine order used by BitConverter.
            Buffer.BlockCopy( BitConverter.GetBytes(XBLParser.ReverseBytes(crc)), 0, header, 360, 2);

            return header;
        }
        #region Discovering

        /// <summary>
        /// Fills the device fields from a key/value text block, setting only the keys that appear.
        /// The test is by substring, so for example "SN" also matches inside other key names before
        /// GetThisInfoValue is called.
        /// </summary>
        public static void ExtractRelevantInformation(ref DiscoveredDevice connectedDevice, object s)
        {
            string info = (String)s;

            if (info.Contains("GWNAME"))
            {
                connectedDevice.gatewayName = GetThisInfoValue(info, "GWNAME");
            }
            if (info.Contains("SN"))
            {
                connectedDevice.serialNumber = GetThisInfoValue(info, "SN");
            }
            if (info.Contains("APPNAME"))
            {
                connectedDevice.appName = GetThisInfoValue(info, "APPNAME");
            }
            if (info.Contains("APPLIC"))
            {
                connectedDevice.appLicense = GetThisInfoValue(info, "APPLIC");
            }
            // The license comment is worked out only after both APPLIC and APPNAME have been read,
            // because it depends on both values.
            if (info.Contains("APPLIC"))
            {
                connectedDevice.appLicenseComment = JalvirixLicense.GetLicenseComment(connectedDevice.appLicense, connectedDevice.appName);
            }
            if (info.Contains("APPVERSION"))
            {
                connectedDevice.appVersion = GetThisInfoValue(info, "APPVERSION");
            }
            if (info.Contains("CFGFILEDATE"))
            {
                connectedDevice.cfgFileDate = GetThisInfoValue(info, "CFGFILEDATE");
            }
            if (info.Contains("CFGFILEXCHG"))
            {
                connectedDevice.externalChanged = GetThisInfoValue(info, "CFGFILEXCHG");
            }
            if (info.Contains("ETHMAC"))
            {
                connectedDevice.macAddress = GetThisInfoValue(info, "ETHMAC");
            }
            if (info.Contains("NETIP"))
            {
                connectedDevice.ip = GetThisInfoValue(info, "NETIP");
            }
            if (info.Contains("NETMASK"))
            {
                connectedDevice.netMask = GetThisInfoValue(info, "NETMASK");
            }
            if (info.Contains("NETGW"))
            {
                connectedDevice.netGateway = GetThisInfoValue(info, "NETGW");
            }
            if (info.Contains("CPUID"))
            {
                connectedDevice.cpuID = GetThisInfoValue(info, "CPUID");
            }
            if (info.Contains("NETDHCP"))
            {
                connectedDevice.dhcp = GetThisInfoValue(info, "NETDHCP");
            }
            if (info.Contains("UPTIME"))
            {
                connectedDevice.upTime = GetThisInfoValue(info, "UPTIME");
            }
            if (info.Contains("DATETIME"))
            {
                connectedDevice.dateTime = GetThisInfoValue(info, "DATETIME");
            }
            if (info.Contains("RTCBATTERY"))
            {
                connectedDevice.rtcBattery = GetThisInfoValue(info, "RTCBATTERY");
            }
            if (info.Contains("COMPID"))
            {
                connectedDevice.compID = GetThisInfoValue(info, "COMPID");
            }
        }

        /// <summary>
        /// Devices are matched on MAC address only, so two entries with the same MAC count as one
        /// device.
        /// </summary>
        public static bool DeviceAlreadyDiscovered(DiscoveredDevice device, List<DiscoveredDevice> _discoveredDevices)
        {
            foreach (DiscoveredDevice d in _discoveredDevices)
            {
                if (d.macAddress == device.macAddress)
                {
                    return true;
                }
            }

            return false;
        }

        public static string ReturnCellValue(int index, DiscoveredDevice device)
        {
            string cellVal;

            try
            {
                switch (index)
                {
                    case (int)Constants.Jalvirix.Gateway_Discovery_info.Gateway_name:
                        cellVal = device.gatewayName;
                        break;
                    case (int)Constants.Jalvirix.Gateway_Discovery_info.Serial_Number:
                        cellVal = device.serialNumber;
                        break;
                    case (int)Constants.Jalvirix.Gateway_Discovery_info.Application_Name:
                        cellVal = device.appName;
                        break;
                    case (int)Constants.Jalvirix.Gateway_Discovery_info.Application_License:
                        cellVal = device.appLicense;
                        break;
                    case (int)Constants.Jalvirix.Gateway_Discovery_info.Application_License_type:
                        cellVal = device.appLicenseComment;
                        break;
                    case (int)Constants.Jalvirix.Gateway_Discovery_info.Application_Version:
                        cellVal = device.appVersion;
                        break;
                    case (int)Constants.Jalvirix.Gateway_Discovery_info.Configuration_date:
                        cellVal = device.cfgFileDate;
                        break;
                    case (int)Constants.Jalvirix.Gateway_Discovery_info.Ethernet_mac:
                        cellVal = device.macAddress;
                        break;
                    case (int)Constants.Jalvirix.Gateway_Discovery_info.Ethernet_ip:
                        cellVal = device.ip;
                        break;
                    case (int)Constants.Jalvirix.Gateway_Discovery_info.Ethernet_mask:
                        cellVal = device.netMask;
                        break;
                    case (int)Constants.Jalvirix.Gateway_Discovery_info.Ethernet_gw:
                        cellVal = device.netGateway;
                        break;
                    case (int)Constants.Jalvirix.Gateway_Discovery_info.Ethernet_dhcp:
                        cellVal = device.dhcp;
                        break;
                    case (int)Constants.Jalvirix.Gateway_Discovery_info.Date_Time:
                        // A device time longer than 10 characters with '1' at index 6 is shown as
                        // "-" rather than the raw value.
                        if (device.dateTime == null || (device.dateTime.Length > 10 && device.dateTime[6] == '1'))
                        {
                            cellVal = "-";
                        }
                        else cellVal = device.dateTime;

                        break;
                    case (int)Constants.Jalvirix.Gateway_Discovery_info.Up_Time:
                        cellVal = device.upTime;
                        break;
                    case (int)Constants.Jalvirix.Gateway_Discovery_info.RTC_Battery:
                        cellVal = device.rtcBattery;
                        break;
                    default:
                        cellVal = "-";
                        break;
                }
            }
            catch (Exception exc)
            {
                JalvirixLog.WriteError("Unable to ReturnCellValue:", exc);
                cellVal = "-";
            }


            // Any null field is shown as "-", so the grid never receives null.
            return cellVal ?? "-";
        }

        public static bool IsANonHeaderLinkCell(DataGridViewCellEventArgs cellEvent)
        {
            // An index of -1 means a header cell, so true is returned only for cells inside the
            // data area.
            if (!cellEvent.RowIndex.Equals(-1) && !cellEvent.ColumnIndex.Equals(-1))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the text from one character past the key up to the next newline. When the block
        /// has at most one newline, the value runs instead to the next "INFO" or to the end.
        /// Example: in "SN=1234\r\nGWNAME=..." the key "SN" yields "1234".
        /// </summary>
        public static string GetThisInfoValue(string information, string v)
        {
            int nbrLines = Regex.Matches(information, Environment.NewLine).Count;
            int start = information.IndexOf(v);
            int end = 0;
            if (nbrLines > 1) end = information.IndexOf(Environment.NewLine, start);
            else end = information.IndexOf("INFO", start);

            // When no terminator is found, the value runs to the end of the string.
            if (end == -1) end = information.Length;

            // The +1 skips the single separator character after the key. If the key is missing,
            // start is -1 and Substring throws.
            return information.Substring(start + v.Length + 1, end - start - v.Length - 1);
        }
        #endregion

        #region Version Checking
        /// <summary>
        /// Returns true only when the version string ends in '0'. Any other final digit or a letter
        /// gives false. An empty string throws in Last().
        /// </summary>
        public static bool IsOfficialVersion(String v)
        {
            char lastChar = v.Last();

            if (!char.IsNumber(lastChar))
            {
                //C or UC or U or EUC is true
                return false;
            }

            if (lastChar == '0')
            {
                //S0 compiled version
                return true;
            }

            return false;
        }

        /// <summary>
        /// Obtain the entire Software version. Used to check for new updates.
        /// </summary>
        /// <returns></returns>
        public static string GetSWVersion()
        {
            try
            {

                // The file version is read from the assembly file on disk, not from the assembly
                // attributes. An empty string is returned when it cannot be read.
                var areq = Assembly.GetExecutingAssembly();
                FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(areq.Location);
                return myFileVersionInfo.FileVersion;
            }
            catch (Exception ex)
            {

                JalvirixLog.WriteError("Unable to GetSWVersion", ex);
                return "";
            }
        }

        #endregion

        /// <summary>
        /// Extract the configuration firmware value, by default it restores the previous V4 device selection behaviour.
        /// Different kind of format:
        /// V1.0.0 1.0.0
        /// 0 (S5)
        /// V2.0.0 (1.3.0) V2
        /// </summary>
        /// <param name="getBracketsValue">Pass true in case of wanting to return the brackets value in case of v2, else return  the left value</param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ExtractV4Value(bool getBracketsValue, string value)
        {
            // "0" is returned whenever no bracket value is found or parsing throws.
            string defValue = "0";

            try
            {
                if (getBracketsValue)
                {
                    if (value.Contains("("))
                    {
                        string[] v2values = value.Split(new[] { "(" }, StringSplitOptions.RemoveEmptyEntries);
                        if (v2values.Count() > 1)
                        {
                            string elem = v2values[1];

                            // The last character is dropped as the closing ")". Example: "V2.0.0
                            // (1.3.0)" gives "1.3.0".
                            defValue = elem.Substring(0, elem.Length - 1);
                        }
                    }
                }
                else
                {
                    // The non-bracket form returns the first space-separated token. Example:
                    // "V1.0.0 1.0.0" gives "V1.0.0".
                    defValue = value.Split(' ')[0];
                }

                return defValue;
            }
            catch (Exception exc)
            {
                JalvirixLog.WriteError(exc);
            }

            return defValue;
        }
        /// <summary>
        /// Extract the configuration firmware value, by default it restores the previous V4 device selection behaviour.
        /// Different kind of format:
        /// V1.0.0 1.0.0
        /// 0 (S5)
        /// V2.0.0(1.3.0) V2
        /// </summary>
        /// <param name="getBracketsValue">Pass true in case of wanting to return the brackets value in case of v2, else return  the left value</param>
        /// <param name="value"> The value obtained from device</param>
        /// <param name="defValue"></param>
        /// <returns>"0" in case of failure</returns>
        public static string ExtractV4ValueWitDefault(bool getBracketsValue, string value, string defValue = "")
        {
            try
            {

                if (getBracketsValue)
                {
                    string elem = value.Split('(')[1];
                    return elem.Substring(0, elem.Length - 1);
                }
                else
                {
                    return value.Split(' ')[0];
                }
            }
            catch (Exception exc)
            {
                JalvirixLog.WriteError(exc);
                return "0";
            }
        }

        #region CheckFields
        /// <summary>
        /// Check if the input variable has one of the valid types and if can be transformed to a boolean (Only strings and booleans allowed)
        /// </summary>
        /// <param name="value"></param>
        /// <param name="resBool"></param>
        /// <param name="validTypes"></param>
        /// <returns></returns>
        public static bool CheckBoolean(object value, out bool resBool, List<System.Type> validTypes)
        {
            // A value counts only if its exact runtime type is in validTypes and is string or
            // bool. Any other listed type falls through to false. A null value throws.
            foreach (System.Type type in validTypes)
            {
                if (value.GetType() == type)
                {
                    if (value.GetType() == typeof(string))
                    {
                        if (bool.TryParse((string)value, out resBool))
                        {
                            return true;
                        }
                    }
                    else if (value.GetType() == typeof(bool))
                    {
                        resBool = (bool)value;
                        return true;
                    }
                }
            }
            resBool = false;
            return false;
        }

        /// <summary>
        /// Check if the length in bytes is lower or equal to the valid quantity
        /// </summary>
        /// <param name="text"></param>
        /// <param name="maxLengthText"></param>
        /// <returns></returns>
        public static bool CheckByteLength(string text, int maxLengthText)
        {
            // The limit applies to UTF-8 bytes, not characters. Example: "é" is 1 character but 2
            // bytes.
            byte[] textBytes = Encoding.UTF8.GetBytes(text);
            if (textBytes.Length > maxLengthText)
            {
                return false;
            }
            return true;
        }

        public static bool IsValidHexByteArray(string text)
        {
            //Check if is a valid string and can be transformed to hex array, it is also pair
            if ((text.Length % 2 == 0) && Regex.IsMatch(text, @"\A\b[0-9a-fA-F]+\b\Z"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check if the string value can be transformed to float, and if it between the range properly set.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="valueFloat"></param>
        /// <param name="minAllowed"></param>
        /// <param name="maxAllowed"></param>
        /// <returns></returns>
        public static bool CheckFloat(string value, out float valueFloat, float minAllowed = 0, float maxAllowed = 65535)
        {
            // Parsing uses the current culture, so the decimal separator follows the user's
            // locale. Both range limits are inclusive.
            if (!float.TryParse(value, out valueFloat) || valueFloat < minAllowed || valueFloat > maxAllowed)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Check if the string value can be transformed to float, and if it between the range properly set.
        /// Also accept "-"
        /// </summary>
        /// <param name="value"></param>
        /// <param name="valueFloat"></param>
        /// <param name="minAllowed"></param>
        /// <param name="maxAllowed"></param>
        /// <returns></returns>
        public static bool CheckFloatAndDash(string value, out float valueFloat, float minAllowed = 0, float maxAllowed = 65535)
        {
            // "-" is accepted as an unset value and reported as 0, even when 0 is outside the
            // allowed range.
            if (value.Equals("-"))
            {
                valueFloat = 0;
                return true;
            }

            return CheckFloat(value, out valueFloat, minAllowed, maxAllowed);
        }


        /// <summary>
        /// Check if the cellValue is in the list of valid values.
        /// </summary>
        /// <param name="cellValue"></param>
        /// <param name="validValues"></param>
        /// <returns>If cellvalue is "-" return true </returns>
        public static bool CheckIntegerInList(string cellValue, List<int> validValues)
        {

            if (cellValue == "-")
            {
                return true;
            }

            int val;
            // CheckInteger runs with its default 0-65535 range, so a listed value outside that
            // range can never match.
            if (!CheckInteger(cellValue, out val))
            {
                return false;
            }

            return validValues.Exists(delegate (int a)
            {
                return a == val;
            });
        }
        /// <summary>
        /// Check that the value is integer and between certain ranges
        /// </summary>
        /// <param name="value"></param>
        /// <param name="valueInt"></param>
        /// <param name="minAllowed"></param>
        /// <param name="maxAllowed"></param>
        /// <returns></returns>
        public static bool CheckIntegerAndDash(string value, out int valueInt, int minAllowed = 0, int maxAllowed = 65535)
        {
            if (value.Equals("-"))
            {
                valueInt = 0;
                return true;
            }

            return CheckInteger(value, out valueInt, minAllowed, maxAllowed);
        }
        /// <summary>
        /// Check that the object is integer and between certain ranges
        /// </summary>
        /// <param name="value"></param>
        /// <param name="valueInt"></param>
        /// <param name="minAllowed"></param>
        /// <param name="maxAllowed"></param>
        /// <returns></returns>
        public static bool CheckInteger(string value, out int valueInt, int minAllowed = 0, int maxAllowed = 65535)
        {
            // Both range limits are inclusive, and the defaults cover an unsigned 16-bit value.
            if (!int.TryParse(value, out valueInt) || valueInt < minAllowed || valueInt > maxAllowed)
            {
                return false;
            }
            return true;
        }

        public static bool OnlyHexInString(string s, int maxChars = -1)
        {
            // A maxChars of -1 turns the length limit off.
            if (maxChars != -1 && s.Length > maxChars) return false;
            return System.Text.RegularExpressions.Regex.IsMatch(s, @"\A\b[0-9a-fA-F]+\b\Z");
        }

        public static bool IsASCII(string value)
        {
            // Pure ASCII is the only case where the UTF-8 byte count equals the character count,
            // because every non-ASCII character takes two or more bytes.
            return Encoding.UTF8.GetByteCount(value) == value.Length;
        }

        public static bool IsValidEndPoint(string endPoint)
        {

            // Expects exactly one ':', so IPv6 literals are always rejected here.
            string[] addressparts = endPoint.Split(':');

            if (addressparts.Length != 2) return false;

            IPAddress addr;
            if (!IPAddress.TryParse(addressparts[0], out addr)) return false;

            int port;
            // NumberStyles.None rejects signs and spaces. The port is parsed but its range is not
            // checked.
            if (!int.TryParse(addressparts[1], NumberStyles.None, NumberFormatInfo.CurrentInfo, out port)) return false;

            return true;

        }

        #endregion

        #region Parse param for Mbs knx 
        /// <summary>
        /// Parse the KNX parameter to Internal Protocol
        /// Obtain only the part between [...]
        /// </summary>
        /// <param name="param"></param>
        /// <returns>? in case on no valid string param</returns>
        public static string ParseParameter(string param)
        {
            //Obtain the ASCII Value inside the brackets
            // 1.7  Warmwater temp[°C] R-T 000039-1 CHWTMP
            //     01010101
            if (string.IsNullOrEmpty(param))
            {
                return param;
            }
            string parsed = "";
            if (param.Contains("["))
            {
                int start = param.IndexOf('[') + 1;
                // The length runs from just after '[' to the first closing ']', or to one
                // character before the end when there is none. Example: "Temp[AB] R" gives "AB".
                int close = param.IndexOf(']', start);
                int end = (close == -1 ? param.Length - 1 : close) - start;
                parsed = param.Substring(start, end);
            }
            else
            {
                return "?";
            }

            // The bracket text must be printable ASCII (0x20-0x7E). Anything else gives "?".
            if (!JalvirixUtils.StringIsASCII(parsed))
            {
                return "?";
            }

            return parsed;

        }
        #endregion
        #region String Manipulation Static Methods
        public static string GetStringWithTruncate(string text, int maxByteLenght)
        {
            // Characters are dropped from the end one at a time until the UTF-8 size fits. This
            // can split a surrogate pair.
            while (Encoding.UTF8.GetBytes(text).Length > maxByteLenght)
            {
                //just remove a character at a time until the length is valid
                text = text.Substring(0, text.Length - 1);
            }
            return text;
        }
        /// <summary>
        /// Truncate the string to the maximum size 
        /// </summary>
        /// <param name="maxSize">-1 in case of not to process</param>
        /// <returns>truncated string</returns>
        public static string TruncateString(string text, int maxSize = -1)
        {
            if (maxSize == -1) return text;
            if (text.Length > maxSize)
                return text.Substring(0, maxSize);
            return text;
        }

        /// <summary>
        /// Replacing the lacktype comma , by a proper dot . and obtain the value, if not return -1, meaning an error.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static float ParseFloatFromValueString(string s)
        {
            //In case of INF returns inf. (this is used for Analog Input)

            if (s == "inf") return float.PositiveInfinity;
            if (s == "-inf") return float.NegativeInfinity;

            float parsed = -1;


            // A comma is treated as the decimal point only when no dot is present. Example: "1,5"
            // gives 1.5, but "1.000,5" fails to parse.
            if (s.Contains(",") && !s.Contains("."))
            {
                s = s.Replace(",", ".");
            }

            bool value = float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out parsed);
            // A parse failure gives -1, which cannot be told apart from a real value of -1.
            if (!value) parsed = -1;
            return parsed;
        }
        #endregion
        #region BASIC CONVERSION
        public static byte[] StringToByteArray(String hexString)
        {
            try
            {
                // Takes two hex characters per byte. An odd length makes the last Substring throw,
                // and the catch then returns an empty array.
                byte[] array = Enumerable.Range(0, hexString.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(hexString.Substring(x, 2), 16)).ToArray();
                return array;
            }
            catch (Exception exc)
            {
                JalvirixLog.WriteError(exc);
                return new byte[0];
            }
        }

        public static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }
        /// <summary>
        /// An IP:port string becomes 6 bytes: 4 address bytes followed by the port in big-endian
        /// order. Otherwise the text is read as hex and accepted only when it gives exactly one
        /// byte.
        /// </summary>
        public static byte[] BACnetMACStringToByteArray(string stringAddress)
        {
            if (JalvirixUtils.IsValidEndPoint(stringAddress)) //correct IP:Port
            {
                byte[] _pSpBytes = new byte[6];
                string[] _pSplit = stringAddress.Split(':');
                IPAddress _pIPAddress = IPAddress.Parse(_pSplit[0]);
                Buffer.BlockCopy(_pIPAddress.GetAddressBytes(), 0, _pSpBytes, 0, 4);
                // A port above 65535 cannot be stored, so an empty array is returned for it.
                ushort port;
                if (!ushort.TryParse(_pSplit[1], out port)) return new byte[0];
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes(port)), 0, _pSpBytes, 4, 2);
                return _pSpBytes;
            }

            try
            {
                byte[] array = Enumerable.Range(0, stringAddress.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(stringAddress.Substring(x, 2), 16)).ToArray();

                //now to prove is real entered IP address we check if the array contains more than one byte
                if (array.Length > 1) return new byte[0];

                return array;
            }
            catch { }

            return new byte[0];
        }

        public static byte[] IpPortToByteArray(String recipientAddressIP, int recipientAddressPort)
        {
            byte[] _pSpBytes = new byte[6];
            IPAddress _pIPAddress = IPAddress.None;
            // An unparsable address falls back to IPAddress.None. GetAddressBytes returns 4 bytes
            // only for IPv4, so an IPv6 string makes BlockCopy throw.
            bool res = IPAddress.TryParse(recipientAddressIP, out _pIPAddress);
            if (!res)
            {
                _pIPAddress = IPAddress.None;
            }
            Buffer.BlockCopy(_pIPAddress.GetAddressBytes(), 0, _pSpBytes, 0, 4);
            ushort port = Convert.ToUInt16(recipientAddressPort);
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes(port)), 0, _pSpBytes, 4, 2);
            return _pSpBytes;
        }

        /// <summary>
        /// Reads a bit from the binary text, with bit 0 as the least significant. Example: 6 is
        /// "110", so bit 1 is true and bit 5 is false. For negative numbers the two's-complement
        /// text has 32 digits.
        /// </summary>
        public static bool GetBitFromInt(int integer, int bitNumber)
        {
            //Convert the number into binary
            string bits = Convert.ToString(integer, 2);
            char[] bitsToChar = bits.ToCharArray();
            Array.Reverse(bitsToChar); //Reversing it to have indexes correct from right to left
            string invBits = new string(bitsToChar);

            //Get value
            if (bitNumber > invBits.Length - 1)
            {
                return false; //we're dealing with a 0 bit [the length is not enough]
            }
            return invBits[bitNumber] == '1';
        }

        /// <summary>
        /// Check if all the characters of a string are printable ASCII [20-7E]
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool StringIsASCII(string s)
        {
            // Null or empty input counts as ASCII.
            if (string.IsNullOrEmpty(s))
                return true;

            bool result = true;
            foreach (char c in s)
            {
                if (c < 0x20 || c > 0x7E)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        #endregion

        public static string GetProtocolPrefix(Internal_Protocol _internalProtocol)
        {
            switch (_internalProtocol)
            {
                case Internal_Protocol.MBS: return "MS";
                case Internal_Protocol.BACNET: return "BS";
                case Internal_Protocol.KNX: return "KX";
                case Internal_Protocol.ASCII: return "AS";
                default: return "";
            }
        }
        public static string GetProtocolName(Internal_Protocol _internalProtocol)
        {
            switch (_internalProtocol)
            {
                case Internal_Protocol.MBS: return "Modbus Slave";
                case Internal_Protocol.BACNET: return "BACnet Server";
                case Internal_Protocol.KNX: return "KNX";
                case Internal_Protocol.ASCII: return "ASCII";
                default: return "";
            }
        }

        public static string GetProtocolName(External_Protocol _externalProtocol)
        {
            switch (_externalProtocol)
            {
                case External_Protocol.BACNET: return "BACnet Client";
                case External_Protocol.DALI: return "DALI";
                case External_Protocol.FUJITSU: return "Fujitsu VRF";
                case External_Protocol.KNX: return "KNX";
                case External_Protocol.MBUS: return "M-Bus";
                case External_Protocol.ME: return "Mitsubishi Electric";
                case External_Protocol.SM: return "Samsung NASA";
                case External_Protocol.MBM: return "Modbus Master";
                case External_Protocol.HISENSE: return "Hisense";
                case External_Protocol.HITACHI: return "Hitachi";
                case External_Protocol.PROFINET: return "Profinet";
                case External_Protocol.LON: return "LON";
                default: return "";
            }
        }
        public static string GetProtocolShortName(Internal_Protocol _internalProtocol)
        {
            switch (_internalProtocol)
            {
                case Internal_Protocol.MBS: return "Modbus";
                case Internal_Protocol.BACNET: return "BACnet";
                case Internal_Protocol.KNX: return "KNX";
                // KNX and KNX_HVAC share the short name "KNX".
                case Internal_Protocol.KNX_HVAC: return "KNX";
                case Internal_Protocol.ASCII: return "ASCII";
                case Internal_Protocol.BACNETROUTER: return "BACnet Router";
                default: return "";
            }
        }
        public static string GetProtocolShortName(External_Protocol _externalProtocol)
        {
            switch (_externalProtocol)
            {
                case External_Protocol.BACNET: return "BACnet";
                case External_Protocol.DALI: return "DALI";
                case External_Protocol.FUJITSU: return "Fujitsu";
                case External_Protocol.KNX: return "KNX";
                case External_Protocol.MBUS: return "M-Bus";
                case External_Protocol.ME: return "ME";
                case External_Protocol.SM: return "Samsung";
                case External_Protocol.MBM: return "Modbus";
                case External_Protocol.HISENSE: return "Hisense";
                case External_Protocol.HITACHI: return "Hitachi";
                case External_Protocol.PROFINET: return "Profinet";
                case External_Protocol.LON: return "LON";
                default: return "";
            }
        }

        /// <summary>
        /// Try to connect to the Sever specified by the URL, better to use google or another widespread network server
        /// </summary>
        /// <param name="URL"></param>
        /// <returns></returns>
        public static bool CheckConnection(String URL)
        {

            //Check if it is a valid URL
            if (Uri.IsWellFormedUriString(URL, UriKind.Absolute))
            {
                Uri formattedUri = new Uri(URL);

                //Check if the network is there
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(formattedUri);
                    HttpWebResponse httpWebResponse = null;
                    try
                    {
                        // GetResponse throws for non-success statuses and network failures. Those
                        // cases leave the response null.
                        httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                    }
                    catch (Exception ex)
                    {
                        //for sure exception is thrown, no interest
                        WebException webEx = ex as WebException;
                        if (webEx != null && webEx.Response != null) webEx.Response.Close();
                    }

                    if (httpWebResponse != null)
                    {
                        var statusCode = httpWebResponse.StatusCode;
                        httpWebResponse.Close();
                        httpWebResponse.Dispose();

                        if (statusCode == HttpStatusCode.OK) return true;
                    }

                }
            }

            return false;
        }

        /// <summary>
        /// Attaches myMethod to the change event of each supported control, recursing into nested
        /// panels. Calling it twice attaches the handler twice.
        /// </summary>
        public static void EventsChangedControlsInPanel(Panel c, EventHandler myMethod)
        {
            foreach (Control control in c.Controls)
            {
                if(control is MetroFramework.Controls.MetroCheckBox) {
                    ((MetroFramework.Controls.MetroCheckBox)control).CheckedChanged += myMethod;
                }
                else if (control is NumericBoxEx)
                {
                    ((NumericBoxEx)control).ValueChanged += myMethod;
                }
                else if (control is MetroFramework.Controls.MetroTextBox)
                {
                    ((MetroFramework.Controls.MetroTextBox)control).TextChanged += myMethod;
                }
                else if (control is MetroFramework.Controls.MetroRadioButton)
                {
                    ((MetroFramework.Controls.MetroRadioButton)control).CheckedChanged += myMethod;
                }
                else if (control is ComboBoxEx)
                {
                    ((ComboBoxEx)control).SelectedIndexChanged += myMethod;
                }
                else if(control is Panel) {
                    EventsChangedControlsInPanel((Panel)control, myMethod);
                }
            }
        }

        public static void EventsChangedOnForm(MetroFramework.Forms.MetroForm frm, EventHandler myMethod)
        {
            // Only top-level panels on the form are walked; other control types there are
            // skipped.
            foreach (Control control in frm.Controls)
            {
                if (control is Panel)
                    EventsChangedControlsInPanel((Panel)control, myMethod);
            }
        }

        public static class Files
        {
            /// <summary>
            /// Request a file from the discisk filesystem.
            /// </summary>
            /// <param name="initialDirectory">Where to start, if left blank working directory will be set</param>
            /// <param name="filter">Specifies the  DialogFilter to Apply</param>
            /// <param name="title">The Title of the Window</param>
            /// <param name="overwritePrompt">Check if the file exist</param>
            /// <param name="fileName">when specified, this values is setted to the filename (savefiledialog.filename)</param>
            /// <param name="formatValues"></param>
            /// <returns></returns>

            public static string SaveFileDialog(string initialDirectory = "" ,EDialogFilter filter = EDialogFilter.AllFiles, string title = "Save file" , bool overwritePrompt = false, string fileName = "" ,string[] formatValues = null )
            {
                String _filter = GetFilter(filter,formatValues);
                // Arguments are passed in the string overload's order, where fileName comes before
                // overwritePrompt.
                return SaveFileDialog( initialDirectory , _filter, title, fileName,overwritePrompt);
            }

            /// <summary>
            /// Request a file from the discisk filesystem.
            /// </summary>
            /// <param name="initialDirectory">Where to start, if left blank working directory will be set</param>
            /// <param name="filter">The filter to apply. Use The FilterContructor method to predefined common strings</param>
            /// <param name="title">The Title of the Window</param>
            /// <param name="fileName">when specified, this values is setted to the filename (savefiledialog.filename)</param>
            /// <param name="overwritePrompt">Check if the file exist</param>
            /// <returns>The Selected FileName</returns>
            public static string SaveFileDialog(string initialDirectory = "" ,string filter ="" , string title = "Save file" , string fileName = "" , bool overwritePrompt = true)
            {
                string filename = "";

                // An empty directory falls back to the current working directory, and an empty
                // filter falls back to All Files.
                if(string.IsNullOrEmpty(initialDirectory)) initialDirectory = Directory.GetCurrentDirectory();
                if (string.IsNullOrEmpty(filter)) filter = DialogFilter.AllFiles().Filter;

                SaveFileDialog dlg = new SaveFileDialog()
                {
                    Filter = filter,
                    InitialDirectory = initialDirectory,
                    Title = title,
                    FileName = fileName,
                    ValidateNames = true,
                    
                    OverwritePrompt = overwritePrompt
                };

                DialogResult return_result = dlg.ShowDialog();
                if (return_result == DialogResult.OK)
                {
                    filename = dlg.FileName;
                }

                dlg.Dispose();
                return filename;
            }

            public static string OpenFileDialog(string initialDirectory = "", EDialogFilter filter = EDialogFilter.AllFiles, string title = "Open file", bool checkExists = false, string fileName = "", string[] formatValues = null)
            {
                String _filter = GetFilter(filter, formatValues);
                return OpenFileDialog(initialDirectory, _filter, title, fileName, checkExists);
            }

            public static string[] OpenFilesDialog(string initialDirectory = "", EDialogFilter filter = EDialogFilter.AllFiles, string title = "Open files", bool checkExists = false, string[] formatValues = null)
            {
                String _filter = GetFilter(filter, formatValues);
                return OpenFilesDialog(initialDirectory, _filter, title, checkExists); 
            }

            /// <summary>
            /// Request a file from the discisk filesystem.
            /// </summary>
            /// <param name="initialDirectory">Where to start, if left blank working directory will be set</param>
            /// <param name="filter">The filter to apply. Use The FilterContructor method to predefined common strings</param>
            /// <param name="title">The Title of the Window</param>
            /// <param name="fileName">when specified, this values is setted to the filename (openfiledialog.filename)</param>
            /// <param name="checkExists">If True Checkfileexists is true</param>
            /// <returns>Returns the file selected</returns>
            public static string OpenFileDialog(string initialDirectory = "", string filter = "", string title = "Open file", string fileName = "" , bool checkExists = false)
            {
                string filename = "";

                if (string.IsNullOrEmpty(initialDirectory)) initialDirectory = Directory.GetCurrentDirectory();
                if (string.IsNullOrEmpty(filter)) filter = DialogFilter.AllFiles().Filter;

                OpenFileDialog dlg = new OpenFileDialog()
                {
                    Filter = filter,
                    InitialDirectory = initialDirectory,
                    Title = title,
                    FileName = fileName,
                    CheckFileExists = checkExists

                };

                DialogResult return_result = dlg.ShowDialog();
                if (return_result == DialogResult.OK)
                {
                    filename = dlg.FileName;
                }

                dlg.Dispose();
                return filename;

            }

            /// <summary>
            /// Returns an array with all strings selected
            /// </summary>
            /// <param name="initialDirectory"></param>
            /// <param name="filter"></param>
            /// <param name="title"></param>
            /// <param name="checkExists"></param>
            /// <returns></returns>
            public static string[] OpenFilesDialog(string initialDirectory ="", string filter = "", string title = "Open files", bool checkExists = false)
            {
                // Returns null when the dialog is cancelled, unlike the single-file dialogs, which
                // return an empty string.
                string[] filenames = null;

                if (string.IsNullOrEmpty(initialDirectory)) initialDirectory = Directory.GetCurrentDirectory();
                if (string.IsNullOrEmpty(filter)) filter = DialogFilter.AllFiles().Filter;

                OpenFileDialog dlg = new OpenFileDialog()
                {
                    Filter = filter,
                    InitialDirectory = initialDirectory,
                    Title = title,
                    Multiselect = true,
                    CheckFileExists = checkExists

                };

                DialogResult return_result = dlg.ShowDialog();
                if (return_result == DialogResult.OK)
                {
                    filenames = dlg.FileNames;
                }

                dlg.Dispose();
                return filenames;

            }


            /// <summary>
            /// Obtain available Filter for dialog
            /// </summary>
            /// <returns></returns>
            public static Dictionary<EDialogFilter, string> FilterValues()
            {
                return new Dictionary<EDialogFilter, string>()
            {
                {EDialogFilter.ProjectFile, "Project Files (*.{0})|*.{0}| All Files (*.*)|*.*"},
                {EDialogFilter.Excel, "Excel (*.xlsx)|*.xlsx"},
                {EDialogFilter.GSDML, "GSDML File (*.xml)|*.xml"},
                {EDialogFilter.UsbMapsProject, "USB MAPS Project (*.expmaps)|*.expmaps"},
                {EDialogFilter.ZipFile, "Zip File (*.zip)|*.zip"},
                {EDialogFilter.MbusMeterFile, "M-Bus Meter file (*.txt)|*.txt| All Files (*.*)|*.*"},
                {EDialogFilter.BacMbmTemplate, "BACnet Modbus template (*.bacmbm)|*.bacmbm"},
                {EDialogFilter.MbsKnxTemplate, "Modbus KNX Template (*.backnx)|*.backnx"},
                {EDialogFilter.MeCtrlFile, "Mitsubishi Controller file (*.txt)|*.txt| All Files (*.*)|*.*"},
                {EDialogFilter.XblFiles, "XBL Files (*.xbl)|*.xbl"},
                {EDialogFilter.BacEdeFile, "BACnet EDE file (*.xlsx)|*.xlsx"},
                {EDialogFilter.FWFile, "Firmware File |*.is6| License File|*.lic"},
                {EDialogFilter.EsfFile, "ESF(*.esf) | *.esf"},
                {EDialogFilter.KnxProjectFile, "KNXPROJ (*.knxproj)|*.knxproj"},
                 {EDialogFilter.AllFiles, "All Files (*.*)|*.*"},
            };
            }

            /// <summary>
            /// Constructs a the file filter
            /// </summary>
            /// <param name="filter"></param>
            /// <param name="formatValues">Format arguments that works only whith ProjectFile and Custom filters</param>
            /// <returns></returns>
            ///
            public static String GetFilter(EDialogFilter filter, string[] formatValues = null)
            {
                // The filter is built with formatValues given directly and with waiting on, but
                // ConstructFilter resets the wait flag at its start.
                return DialogFilter.GetBy(filter, null).ConstructFilter(formatValues, true);
            }

            #region DialogFilter Class
            public class DialogFilter
            {
                public event EventHandler GetCustomFilter;

                /// <summary>
                /// Obtains the Custom Filter by Delegate (with args) return (avoids race condition)
                /// The delegate will issue a Processing Filters and the UI between filters
                /// </summary>
                /// <param name="sender"></param>
                /// <param name="e"></param>
                private void OnGetCustomFilter(object sender, ref GetCustomFilterEventArgs e)
                {
                    GetCustomFilterEventArgs _local = new GetCustomFilterEventArgs(e.FormatValues, e.Filter);
                    e = _local;
                    EventHandler evnt = GetCustomFilter;
                }

                /// <summary>
                /// The filter returned by the CUSTOM adevent
                /// When uses the async pattern or WAIT pattern us his method to retrieve the filter custom
                /// </summary>
                private string filterCustomObtained = null;

                public  virtual GetCustomFilterEventArgs OnGettedCustomFilter(object sender, GetCustomFilterEventArgs e) {

                    //Obtained at this point the custom filter. Assign it to the class;
                    filterCustomObtained = e.Result;
                    return e;
                }

                #region Properties
                private EDialogFilter _enumV;
                private string _filter;
                private bool _format;
                private int _lengthFormat;
                private string[] _formatValues;

                public delegate GetCustomFilterEventArgs GettingCustomFilterDelegate(object sender, GetCustomFilterEventArgs e);
                public EDialogFilter EnumValue
                {
                    get
                    {
                        return _enumV;
                    }
                }

                public string[] FormatValues {get { return _formatValues; } }

                public string Filter
                {
                    get
                    {
                        return _filter;
                    }
                }
                public bool UseFormat
                {
                    get
                    {
                        return _format;
                    }
                }
                public int FormatValuesCount
                {
                    get
                    {
                        return _lengthFormat;
                    }
                }
                #endregion
                #region Methods
                /// <summary>
                /// Explicit formatValues take priority over the defaults stored at creation.
                /// ProjectFile falls back to the OEM project extension. Custom returns an empty
                /// string unless a result is found during the wait.
                /// </summary>
                public string ConstructFilter(string[] formatValues = null, bool MustWaitInCustomFiler = false)
                {
                    filterCustomObtained = null;
                    String constructedFilter = "";

                    string[] filterValues = formatValues;
                    if (MustWaitInCustomFiler)
                    {
                        // The wait flag is cleared here, so the wait loop in the Custom branch
                        // never runs.
                        MustWaitInCustomFiler = false;//Reset Status
                    }

                    if (object.Equals(filterValues, null) && !object.Equals(FormatValues, null))
                    {
                        filterValues = FormatValues; //use the defaults provided when created
                    }

                    switch (EnumValue)
                    {
                        case EDialogFilter.ProjectFile:
                            if (object.Equals(filterValues, null))
                            {
                                filterValues = new string[] { JalvirixOem.ProjectExtension };
                            }

                            // Example: with the extension "abc", the filter becomes "Project Files
                            // (*.abc)|*.abc| All Files (*.*)|*.*".
                            constructedFilter = string.Format(Filter, filterValues); //Pass the extension value to the proper place
                            break;
                        case EDialogFilter.Excel:
                        case EDialogFilter.ZipFile:
                        case EDialogFilter.GSDML:
                        case EDialogFilter.UsbMapsProject:
                        case EDialogFilter.MbusMeterFile:
                        case EDialogFilter.BacMbmTemplate:
                        case EDialogFilter.MbsKnxTemplate:
                        case EDialogFilter.MeCtrlFile:
                        case EDialogFilter.XblFiles:
                        case EDialogFilter.BacEdeFile:
                        case EDialogFilter.FWFile:
                        case EDialogFilter.EsfFile:
                        case EDialogFilter.KnxProjectFile:
                        case EDialogFilter.AllFiles:
                            constructedFilter = Filter; //Set as is
                            break;
                        case EDialogFilter.Custom:
                            //No case for this. The event must be processed at Caller
                            //Possibly in another thread. So the user must aggregate a delegate
                            // to BeginInvoke the appens on thread the GUI runs.
                            // Also, the user need to avoid this particular filters method
                            // with params, since the "Filter" member can have sime setup
                            // and params in constructor.
                            GetCustomFilterEventArgs customFilterArg = new GetCustomFilterEventArgs(filterValues, this);
                            OnGetCustomFilter(this, ref customFilterArg);

                            //[1] SYNCHR WAIT
                            if (MustWaitInCustomFiler)
                            {
                                int maxWaitSeconds = 10;
                                int seconds = 0;
                                bool getFilter = true;
                                do
                                {
                                    seconds++;

                                    if (!string.IsNullOrEmpty(filterCustomObtained))
                                    {//In case of having the arguments obtained
                                        customFilterArg.Result = filterCustomObtained;
                                        break;
                                    }
                                    if (!string.IsNullOrEmpty(customFilterArg.Result))
                                    {
                                        //without using events to obtain async can handle it
                                        break;
                                    }

                                    //Not processed by event asynchr

                                    System.Threading.Thread.Sleep(300); //Force wait ALLOW THE UI thread event to get processed
                                } while (seconds < maxWaitSeconds && getFilter != false);

                                if (!string.IsNullOrEmpty(customFilterArg.Result))
                                {
                                    constructedFilter = customFilterArg.Result;
                                }
                            }

                            break;
                    }

                    return constructedFilter;
                }


                #endregion
                #region Static
                //Different Filters
                public static DialogFilter GetBy(EDialogFilter enumValue, string[] formatValues = null)
                {
                    // An enum value with no case here, such as Custom, gives a filter whose
                    // EnumValue is 0 and whose Filter is null.
                    DialogFilter ret = new DialogFilter();
                    switch (enumValue)
                    {
                        case EDialogFilter.ProjectFile: ret = ProjectFile(); break;
                        case EDialogFilter.Excel: ret = ExcelFile(); break;
                        case EDialogFilter.GSDML: ret = GSDMLFile(); break;
                        case EDialogFilter.BacMbmTemplate: ret = BacMbmTemplateFile(); break;
                        case EDialogFilter.XblFiles: ret = XblFiles(); break;
                        case EDialogFilter.ZipFile: ret = ZipFile(); break;
                        case EDialogFilter.UsbMapsProject: ret = USBMapsProjectFile(); break;
                        case EDialogFilter.MeCtrlFile: ret = MitsubishiELectricsControllerFile(); break;
                        case EDialogFilter.MbusMeterFile: ret = MbusMeterFile(); break;
                        case EDialogFilter.MbsKnxTemplate: ret = MbsKnxTemplateFile(); break;
                        case EDialogFilter.BacEdeFile: ret = BacEdeFile(); break;
                        case EDialogFilter.FWFile: ret = FWFile(); break;
                        case EDialogFilter.EsfFile: ret = EsfFile(); break;
                        case EDialogFilter.KnxProjectFile: ret = KnxProjectFile(); break;
                        case EDialogFilter.AllFiles: ret = AllFiles(); break;
                    }

                    //Adds the requested format to be given
                    if (!object.Equals(formatValues, null)) ret._formatValues = formatValues;

                    //Return the created filter
                    return ret;
                }

                /// <summary>
                /// Overwrite the default filter to something 
                /// 
                /// </summary>
                /// <param name="enumValue"></param>
                /// <param name="filter"></param>
                /// <param name="useFormat"></param>
                /// <param name="formatValuesCount"></param>
                /// <param name="formatValuesDefaults"></param>
                /// <returns></returns>
                public static DialogFilter Create(EDialogFilter enumValue, string filter, bool useFormat = false, int formatValuesCount = 0 ,string[] formatValuesDefaults = null) {
                    // Every filter is created through this method, because the fields have no
                    // setters.
                    return new DialogFilter() {  _enumV = enumValue  ,_filter = filter   , _format = useFormat , _lengthFormat = formatValuesCount , _formatValues = formatValuesDefaults };
                }


                public static DialogFilter ProjectFile()
                {
                    return Create(EDialogFilter.ProjectFile, FilterValues()[EDialogFilter.ProjectFile], true, 1 ,new string[] { JalvirixOem.ProjectExtension });
                }

                public static DialogFilter ExcelFile()
                {
                    return Create(EDialogFilter.Excel, FilterValues()[EDialogFilter.Excel], false, 0);
                }

                public static DialogFilter GSDMLFile()
                {
                    return Create(EDialogFilter.GSDML, FilterValues()[EDialogFilter.GSDML], false, 0);
                }

                public static DialogFilter USBMapsProjectFile()
                {
                    return Create(EDialogFilter.UsbMapsProject, FilterValues()[EDialogFilter.UsbMapsProject], false, 0);
                }

                public static DialogFilter ZipFile()
                {
                    return Create(EDialogFilter.ZipFile, FilterValues()[EDialogFilter.ZipFile], false, 0);
                }

                public static DialogFilter BacMbmTemplateFile()
                {
                    return Create(EDialogFilter.BacMbmTemplate, FilterValues()[EDialogFilter.BacMbmTemplate], false, 0);
                }

                public static DialogFilter BacEdeFile()
                {
                    return Create(EDialogFilter.BacEdeFile, FilterValues()[EDialogFilter.BacEdeFile], false, 0);
                }

                public static DialogFilter EsfFile()
                {
                    return Create(EDialogFilter.EsfFile, FilterValues()[EDialogFilter.EsfFile], false, 0);

                }
                public static DialogFilter MbusMeterFile()
                {
                    return Create(EDialogFilter.MbusMeterFile, FilterValues()[EDialogFilter.MbusMeterFile], false, 0);
                }

                public static DialogFilter MbsKnxTemplateFile()
                {
                    return Create(EDialogFilter.MbsKnxTemplate, FilterValues()[EDialogFilter.MbsKnxTemplate], false, 0);
                }

                public static DialogFilter MitsubishiELectricsControllerFile()
                {
                    return Create(EDialogFilter.MeCtrlFile, FilterValues()[EDialogFilter.MeCtrlFile], false, 0);
                }


                public static DialogFilter XblFiles()
                {
                    return Create(EDialogFilter.XblFiles, FilterValues()[EDialogFilter.XblFiles], false, 0);
                }

                public static DialogFilter FWFile()
                {
                    return Create(EDialogFilter.FWFile, FilterValues()[EDialogFilter.FWFile], false, 0);
                }

                public static DialogFilter KnxProjectFile() {
                    return Create(EDialogFilter.KnxProjectFile, FilterValues()[EDialogFilter.KnxProjectFile], false, 0);
                }

                public static DialogFilter AllFiles()
                {
                    return Create(EDialogFilter.AllFiles, FilterValues()[EDialogFilter.AllFiles], false, 0);
                }
                #endregion

                public DialogFilter(DialogFilter dlgf)
                {
                }

                public DialogFilter()
                {
                }
            }
            #endregion
            #region EventArgClass
            public class GetCustomFilterEventArgs : EventArgs
            {
                public string Result { get; set; }
                public DialogFilter Filter { get; set; }
                public string[] FormatValues { get; set; }

                public GetCustomFilterEventArgs(string[] formatValues ,DialogFilter filter)
                {
                    FormatValues = formatValues;
                    Filter = filter;
                }
                public GetCustomFilterEventArgs(string[] formatValues)
                {
                    FormatValues = formatValues;
                }
                public GetCustomFilterEventArgs() { }
            }

            #endregion
            #region Enum
            /// <summary>
            /// The numbers here are stored values, so existing members must keep them. Custom sits
            /// apart at 99.
            /// </summary>
            public enum EDialogFilter : short
            {
                ProjectFile = 1,
                Excel = 2,
                ZipFile = 3,
                GSDML = 4,
                UsbMapsProject = 5,
                MbusMeterFile = 6,
                BacMbmTemplate = 7,
                MbsKnxTemplate = 8,
                MeCtrlFile = 9,
                XblFiles = 10,
                BacEdeFile = 11,
                FWFile = 12,
                EsfFile = 13,
                KnxProjectFile = 14,
                Custom = 99,
                AllFiles = 100
            }
            #endregion
        }

    }
}
