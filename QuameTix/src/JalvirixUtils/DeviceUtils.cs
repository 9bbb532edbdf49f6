/*
 * Parses a device's text information reply into DiscoveredDevice fields, spots devices already
 * known by MAC address and supplies the text for each column of a device grid.
 * ExtractRelevantInformation tests the reply for each key and passes it to GetThisInfoValue, which
 * cuts out the text after that key. ReturnCellValue later maps a column index to one of those
 * fields and substitutes "-" for missing values. IsANonHeaderLinkCell filters out grid clicks on
 * headers. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace QuameTix.JalvirixUtils
{
    public static class DeviceUtils
    {
        /// <summary>
        /// Returns value from the given information
        /// </summary>
        /// <param name="connectedDevice"></param>
        /// <param name="s"></param>
        public static void ExtractRelevantInformation(ref DiscoveredDevice connectedDevice, object s)
        {
            // The reply arrives as object and is cast to string, so a non-string argument throws
            // InvalidCastException before any field is set; each key is tested independently, so a
            // key absent from the reply leaves that field as it was.
            var information = (string)s;
            if (information.Contains("GWNAME"))
                connectedDevice.gatewayName = GetThisInfoValue(information, "GWNAME");

            if (information.Contains("SN"))
                connectedDevice.serialNumber = GetThisInfoValue(information, "SN");

            if (information.Contains("APPNAME"))
                connectedDevice.appName = GetThisInfoValue(information, "APPNAME");

            if (information.Contains("APPLIC"))
                connectedDevice.appLicense = GetThisInfoValue(information, "APPLIC");

            // Runs after the APPNAME step so the license comment uses the app name parsed from
            // this same reply; if APPNAME is absent, the device's previous appName is passed
            // instead.
            if (information.Contains("APPLIC"))
                connectedDevice.appLicenseComment = JalvirixLicense.GetLicenseComment(connectedDevice.appLicense, connectedDevice.appName);

            if (information.Contains("APPVERSION"))
                connectedDevice.appVersion = GetThisInfoValue(information, "APPVERSION");

            if (information.Contains("CFGFILEDATE"))
                connectedDevice.cfgFileDate = GetThisInfoValue(information, "CFGFILEDATE");

            if (information.Contains("CFGFILEXCHG"))
                connectedDevice.externalChanged = GetThisInfoValue(information, "CFGFILEXCHG");

            if (information.Contains("CFGERRORS"))
                connectedDevice.numXBLErrors = GetThisInfoValue(information, "CFGERRORS");

            if (information.Contains("ETHMAC"))
                connectedDevice.macAddress = GetThisInfoValue(information, "ETHMAC");

            if (information.Contains("NETIP"))
                connectedDevice.ip = GetThisInfoValue(information, "NETIP");

            if (information.Contains("NETMASK"))
                connectedDevice.netMask = GetThisInfoValue(information, "NETMASK");

            if (information.Contains("NETGW"))
                connectedDevice.netGateway = GetThisInfoValue(information, "NETGW");

            if (information.Contains("CPUID"))
                connectedDevice.cpuID = GetThisInfoValue(information, "CPUID");

            if (information.Contains("NETDHCP"))
                connectedDevice.dhcp = GetThisInfoValue(information, "NETDHCP");

            if (information.Contains("UPTIME"))
                connectedDevice.upTime = GetThisInfoValue(information, "UPTIME");

            if (information.Contains("DATETIME"))
                connectedDevice.dateTime = GetThisInfoValue(information, "DATETIME");

            if (information.Contains("RTCBATTERY"))
                connectedDevice.rtcBattery = GetThisInfoValue(information, "RTCBATTERY");

            if (information.Contains("COMPID"))
                connectedDevice.compID = GetThisInfoValue(information, "COMPID");

            if (information.Contains("PCBID"))
                connectedDevice.pcbID = GetThisInfoValue(information, "PCBID");
        }

        /// <summary>
        /// Checks if the device has already been discovered
        /// </summary>
        /// <param name="device"></param>
        /// <param name="_discoveredDevices"></param>
        /// <returns></returns>
        public static bool DeviceAlreadyDiscovered(DiscoveredDevice device,
            List<DiscoveredDevice> _discoveredDevices)
        {
            // Matches on macAddress alone and returns at the first hit; an empty list yields
            // false.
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
            try
            {
                string retorna;
                // Index is the grid column: 0 to 14 select a field, and any other index yields
                // "-".
                switch (index)
                {
                    case 0:
                        retorna = device.gatewayName;
                        break;
                    case 1:
                        retorna = device.serialNumber;
                        break;
                    case 2:
                        retorna = device.appName;
                        break;
                    case 3:
                        retorna = device.appLicense;
                        break;
                    case 4:
                        retorna = device.appLicenseComment;
                        break;
                    case 5:
                        retorna = device.appVersion;
                        break;
                    case 6:
                        retorna = device.cfgFileDate;
                        break;
                    case 7:
                        retorna = device.macAddress;
                        break;
                    case 8:
                        retorna = device.ip;
                        break;
                    case 9:
                        retorna = device.netMask;
                        break;
                    case 10:
                        retorna = device.netGateway;
                        break;
                    case 11:
                        retorna = device.dhcp;
                        break;
                    case 12:
                        // Shows "-" when there is no date time, or when the text is longer than 10
                        // characters and its seventh character is '1'; a 19-character value with
                        // '1' at index 6 is hidden, while a 10-character value is shown whatever
                        // it holds, because the length test fails first.
                        if (device.dateTime == null || (device.dateTime.Length > 10 && device.dateTime[6] == '1'))
                        {
                            retorna = "-";
                        }
                        else
                        {
                            retorna = device.dateTime;
                        }
                        break;
                    case 13:
                        retorna = device.upTime;
                        break;
                    case 14:
                        retorna = device.rtcBattery;
                        break;
                    default:
                        retorna = "-";
                        break;
                }
                // A null field falls back to "-", so the grid never receives null.
                return retorna ?? "-";
            }
            catch (Exception e)
            {
                // Any exception is logged and the cell shows "-" instead of the exception
                // propagating.
                JalvirixLog.WriteError("Unable to ReturnCellValue:", e);
                return "-";
            }
        }
        /// <summary>
        /// Checks if the user has pressed a cell that isn't a header
        /// </summary>
        /// <param name="cellEvent"></param>
        public static bool IsANonHeaderLinkCell(DataGridViewCellEventArgs cellEvent)
        {

            // DataGridView reports -1 for the header row and the header column, so only a click
            // with neither index equal to -1 counts as a body cell.
            if (cellEvent.RowIndex != -1 && cellEvent.ColumnIndex != -1)
            {
                return (true);
            }
            return false;

        }
        /// <summary>
        /// Returns the value from infomation, given the pattern
        /// </summary>
        /// <param name="information"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        public static string GetThisInfoValue(string information, string v)
        {
            // if ReturnValue has multi lines remove "\r"
            var nlines = Regex.Matches(information, "\r\n").Count;
            // First occurrence of the key; ExtractRelevantInformation only calls this after
            // Contains has found the key.
            var startPos = information.IndexOf(v);
            int endPos;
            // With more than one CRLF the reply is read as one key per line, and the value ends at
            // the next CRLF after the key; otherwise it ends at the next "INFO" after the key.
            if (nlines > 1)
            {
                endPos = information.IndexOf("\r\n", startPos);
            }
            else
            { endPos = information.IndexOf("INFO", startPos); }

            // With no terminator after the key, the value runs to the end of the string.
            if (endPos == -1) { endPos = information.Length; }
            return information.Substring(startPos + v.Length + 1, endPos - startPos - v.Length - 1);
        }
    }
}
