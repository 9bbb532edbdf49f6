using QuameTix.Projects;
using QuameTix.Properties;
using QuameTix.Enums;
using QuameTix.JalvirixUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// Procedures to create the configuration xbl file
    /// </summary>
    public static class JalvirixXBL
    {
        /// <summary>
        /// Compress a file into ZIP format to be sent to the device in an XBL.
        /// </summary>
        /// <param name="saveProjectPath">String with the .pxb file path.</param>
        /// <param name="fileName">File name of the compressed source file (to be read by the device).</param>
        /// <returns>Array of bytes with the compressed information.</returns>
        public static byte[] CompressProjectFile(string saveProjectPath, string fileName)
        {
            //Copy the .pxb file to the temporary directory with the name of the device
            string tmpPath = Path.GetTempPath() + "ZIP";
            // The whole temp ZIP directory becomes the archive, so it is removed again after
            // zipping. The copy overwrites a file with the same name.
            Directory.CreateDirectory(tmpPath);
            File.Copy(saveProjectPath, tmpPath + "\\" + fileName, true);

            //Create zip in temporary directory of file stored with the device name
            string zipPath = Path.GetTempPath() + fileName + ".zip";
            // ZipFile.CreateFromDirectory throws if the destination archive already exists.
            if (File.Exists(zipPath))
                File.Delete(zipPath);

            ZipFile.CreateFromDirectory(tmpPath, zipPath);

            //Delete temporary directory
            Directory.Delete(tmpPath, true);

            //Read ZIP file bytes
            return File.ReadAllBytes(zipPath);
        }

        /// <summary>
        /// Procedure to generate the XBL configuration file of the project
        /// </summary>
        /// <param name="project">Project to be converted.</param>
        /// <param name="connectedDevice">Connected device, or null.</param>
        /// <returns>Bytes of the XBL file, or null on error.</returns>
        public static byte[] GenerateXBLFile(JalvirixProject project, DiscoveredDevice connectedDevice = null)
        {
            // Any exception is logged and turned into a null result. Callers only ever see bytes
            // or null.
            try
            {
                string messageError;
                //List of elements to add
                List<XblElement> xblElements = new List<XblElement>();
                //Pre-actions
                if (!project.PreXBLActions(out messageError))
                {
                    JalvirixLog.WriteError(messageError);
                    return null;
                }
                //HEADER
                DateTime xblTime = new DateTime();
                XblNode xblNode;
                // Top-level order is fixed: header, IBOX, internal protocol, optional external
                // protocol, and the extra protocol only when one is selected.
                if (!CreateXBLHeaderNode(ref xblTime, project, connectedDevice, out xblNode, out messageError))
                {
                    JalvirixLog.WriteError(messageError);
                    return null;
                }
                xblElements.Add(xblNode);
                // IBOX
                if (!CreateXBLIBOXNode(project, out xblNode, out messageError))
                {
                    JalvirixLog.WriteError(messageError);
                    return null;
                }
                xblElements.Add(xblNode);
                // INTERNAL PROTOCOL
                if (!project.CreateInternalXBLNode(out xblNode, out messageError))
                {
                    JalvirixLog.WriteError(messageError);
                    return null;
                }
                xblElements.Add(xblNode);
                //  EXTERNAL PROTOCOL
                if (!project.CreateExternalXBLNode(out xblNode, out messageError))
                {
                    JalvirixLog.WriteError(messageError);
                    return null;
                }
                // A successful call may still produce no external node. In that case it is left
                // out instead of adding null.
                if (xblNode != null)
                    xblElements.Add(xblNode);
                
                //EXTRA PROTOCOL
                if (project.ExtraProtocol != Extra_Protocol.NONE)
                {
                    if (!project.CreateExtraXBLNode(out xblNode, out messageError))
                    {
                        JalvirixLog.WriteError(messageError);
                        return null;
                    }
                    if (xblNode != null)
                        xblElements.Add(xblNode);
                }

                //POST-Actions
                if (!project.PostXBLActions(out messageError))
                {
                    JalvirixLog.WriteError(messageError);
                    return null;
                }

                //GENERATE XBL FILE
                byte[] xBLBytes;
                if (!XBLParser.generate(xblElements, out xBLBytes, out messageError))
                {
                    JalvirixLog.WriteError(messageError);
                    return null;
                }
                return xBLBytes;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to generate XBLPreActions");
                JalvirixLog.WriteError("Error: " + e.Message);
                return null;
            }

        }

        /// <summary>
        /// Creates the Header Node of the XBL file
        /// </summary>
        /// <param name="project">.pxb file of the gateway selected.</param>
        /// <param name="xblTime">XBL DateTime for file naming.</param>
        /// <param name="headerNode">Output Node that has all the information about Header.</param>
        /// <returns>Boolean indicating if the process was successful or not.</returns>
        static private bool CreateXBLHeaderNode(ref DateTime xblTime, JalvirixProject project, DiscoveredDevice connectedDevice, out XblNode headerNode, out string messageError)
        {
            messageError = "";
            try
            {
                //DESCRIPTION
                byte[] data = XBLParser.ConvertStringToByteArrayNull(project.HeaderDescription, 32, 33);
                // The node length is taken from the returned array, not fixed.
                XblNode descriptionNode = new XblNode(1, (uint)data.Length, data, false);

                //VERSION
                string swVersion = VersioningUtils.GetSWVersion();
                project.HeaderVersion = new Version(swVersion);
                IPAddress ipVersion = IPAddress.Parse(swVersion);
                XblNode versionNode = new XblNode(2, 4, ipVersion.GetAddressBytes(), false);

                //COMPATIBILITY
                ipVersion = IPAddress.Parse(project.HeaderCompVersion.ToString());
                XblNode compatibilityNode = new XblNode(3, 4, ipVersion.GetAddressBytes(), false);

                //TIMESTAMP
                DateTime fechaXbl = DateTime.Now;
                xblTime = fechaXbl;
                project.HeaderTimestamp = fechaXbl.ToString();
                byte[] timestampBts = new byte[6];
                // Six bytes in the order day, month, two-digit year, hour, minute, second.
                // Example: a year ending in 07 is stored as 7.
                timestampBts[0] = Convert.ToByte(fechaXbl.Day);
                timestampBts[1] = Convert.ToByte(fechaXbl.Month);
                timestampBts[2] = Convert.ToByte(fechaXbl.ToString("yy"));
                timestampBts[3] = Convert.ToByte(fechaXbl.Hour);
                timestampBts[4] = Convert.ToByte(fechaXbl.Minute);
                timestampBts[5] = Convert.ToByte(fechaXbl.Second);
                XblNode timestampNode = new XblNode(4, 6, timestampBts, false);

                //ENDIANNESS
                byte[] endianessBts = new byte[1];
                endianessBts[0] = Convert.ToByte(project.HeaderEndianess);
                XblNode endiannessNode = new XblNode(5, 1, endianessBts, false);

                //COMPATIBILITY ID
                int compatibilityID;
                // The connected device's compID is preferred. A zero there falls back to the
                // project value.
                if (connectedDevice != null)
                    compatibilityID = Convert.ToInt32(connectedDevice.compID);
                else
                    compatibilityID = (int)project.CompatibilityID;

                if (compatibilityID == 0)
                    compatibilityID = (int)project.CompatibilityID;

                byte[] headerCompatibilityIDBts = new byte[1];
                // Values above 255 make Convert.ToByte throw. The catch then makes the header
                // fail.
                headerCompatibilityIDBts[0] = Convert.ToByte(compatibilityID);
                XblNode compatibilityIdNode = new XblNode(6, 1, headerCompatibilityIDBts, false);
                //HEADER NODE
                headerNode = new XblNode(1, descriptionNode.len + versionNode.len + compatibilityNode.len + timestampNode.len + endiannessNode.len, null, true);
                headerNode.Items.Add(descriptionNode);
                headerNode.Items.Add(versionNode);
                headerNode.Items.Add(compatibilityNode);
                headerNode.Items.Add(timestampNode);
                headerNode.Items.Add(endiannessNode);
                headerNode.Items.Add(compatibilityIdNode);

                // Called after all child nodes are added, so the header's length and data cover
                // the children.
                XBLParser.UpdateNodeLenghtAndData(ref headerNode);
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                headerNode = null;
                messageError = Resources.error_createXBLHeaderNode;
                return false;
            }
            return true;
        }
     
        /// <summary>
        /// Creates the IBOX Node of the XBL file
        /// </summary>
        /// <param name="project">.pxb file of the gateway selected.</param>
        /// <param name="iboxNode">Output Node that has all the information about IBOX.</param>
        /// <returns>Boolean indicating if the process was successful or not.</returns>
        static private bool CreateXBLIBOXNode(JalvirixProject project, out XblNode iboxNode, out string messageError)
        {
            messageError = "";
            try
            {
                //IP ADDRESS
                IPAddress ipAddress;
                ipAddress = IPAddress.Parse(project.ConfigIP);
                XblNode ipNode = new XblNode(1, 4, ipAddress.GetAddressBytes(), false);

                //IP MASK
                ipAddress = IPAddress.Parse(project.ConfigNetMask);
                XblNode maskNode = new XblNode(2, 4, ipAddress.GetAddressBytes(), false);

                //IP GATEWAY
                XblNode gatewayNode;
                // An empty gateway is encoded as 0.0.0.0. Any other text must parse as an IP
                // address.
                if (project.ConfigGateway == "")
                {
                    ipAddress = IPAddress.Parse("0.0.0.0");
                    gatewayNode = new XblNode(3, 4, ipAddress.GetAddressBytes(), false);
                }
                else
                {
                    ipAddress = IPAddress.Parse(project.ConfigGateway);
                    gatewayNode = new XblNode(3, 4, ipAddress.GetAddressBytes(), false);
                }

                //DHCP
                byte[] dhcpEnabled = new byte[1] { Convert.ToByte(project.ConfigDHCP) };
                XblNode dhcpNode = new XblNode(4, 1, dhcpEnabled, false);
                //PASSWORD
                byte[] passwordBytes = XBLParser.ConvertStringToByteArrayNull(project.ConfigPwd, 8, 9);
                XblNode passwordNode = new XblNode(5, (uint)passwordBytes.Length, passwordBytes, false);

                //DEVICE NAME
                byte[] nameBytes = XBLParser.ConvertStringToByteArrayNull(project.ConfigName, 32, 33);
                XblNode nameNode = new XblNode(6, (uint)nameBytes.Length, nameBytes, false);

                //GET CONVERSIONS
                XblElement convXBN = CreateConversionsXBLNode(project);

                //GET LINKTABLE
                XblElement linkXBN = CreateLinkTablesXBL(project);

                //GET PROJECT REMAP
                XblElement remapXBN = CreateRemappingXBLNode(project);
                
                //GET USB CONFIG
                XblElement USBConfigXBN = CreateUSBConfigXBLNode(project.usbConfig);

                //GET USB ADVANCED CONFIG
                XblElement USBAdvancedXBN = CreateUSBAdvancedXBLNode(project.usbConfig);

                // IBOX NODE
                iboxNode = new XblNode(2, (ipNode.len + maskNode.len + gatewayNode.len + dhcpNode.len + passwordNode.len), null, true);
                // Children are appended in tag order 1-6, followed by the optional sections.
                iboxNode.Items.Add(ipNode);
                iboxNode.Items.Add(maskNode);
                iboxNode.Items.Add(gatewayNode);
                iboxNode.Items.Add(dhcpNode);
                iboxNode.Items.Add(passwordNode);
                iboxNode.Items.Add(nameNode);
                // ADD CONVERSION NODE
                if (convXBN != null)
                    iboxNode.Items.Add(convXBN);
                // ADD LINKTABLE XBL
                if (linkXBN != null)
                    iboxNode.Items.Add(linkXBN);
                // ADD PROJECT REMAP
                if (remapXBN != null)
                    iboxNode.Items.Add(remapXBN);

                // CHECK USB GTW AVAILABILITY AND ADD USB XBLs
                if (JalvirixLicense.USBHostAvailable(project.CompatibilityID))
                {
                    if (USBConfigXBN != null)
                        iboxNode.Items.Add(USBConfigXBN);
                    
                    if (USBAdvancedXBN != null)
                        iboxNode.Items.Add(USBAdvancedXBN);
                }

                XBLParser.UpdateNodeLenghtAndData(ref iboxNode);
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                iboxNode = null;
                messageError = Resources.error_createXBLIBOXNode;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Create the USB configuration node
        /// </summary>
        /// <param name="usbConfig">Usb config file</param>
        /// <returns>The USB configuration node</returns>
        static private XblElement CreateUSBConfigXBLNode(UsbConfig usbConfig)
        {
            // Returns no node when USB is not available.
            if (!JalvirixOem.USBAvailable)
                return null;

            // Bit flags: log=1, get project=2, save project=4, save firmware=8. Example: log plus
            // firmware gives 9.
            int usbConfigValue = 0;
            if (usbConfig.getLogEnabled)
                usbConfigValue++;
            if (usbConfig.getProjEnabled)
                usbConfigValue += 2;
            if (usbConfig.saveProjEnabled)
                usbConfigValue += 4;
            if (usbConfig.saveFirmEnabled)
                usbConfigValue += 8;
            byte[] usbConfigBytes = new byte[1] { Convert.ToByte(usbConfigValue) };
            return new XblNode(10, 1, usbConfigBytes, false);
        }

        /// <summary>
        /// Create the USB advanced configuration node
        /// </summary>
        /// <param name="usbConfig">Usb config file</param>
        /// <returns>The USB advanced configuration node</returns>
        static private XblElement CreateUSBAdvancedXBLNode(UsbConfig usbConfig)
        {
            // The advanced node only makes sense with logging on, so it is omitted otherwise.
            if (!usbConfig.getLogEnabled)
                return null;

            if (!JalvirixOem.USBAvailable)
                return null;

            // Only the first byte of each level is kept, the low byte on a little-endian machine.
            byte verboseLevel = BitConverter.GetBytes(usbConfig.verboseLevel)[0];
            byte debugLevel = BitConverter.GetBytes(usbConfig.debugLevel)[0];
            byte spontValue = 0;
            if (usbConfig.sponsEnabled)
                spontValue++;
            if (usbConfig.commsEnabled)
                spontValue += 2;
            byte[] usbLogValue = new byte[] { verboseLevel, debugLevel, spontValue};
            // After reversing, the bytes go out as spont flags, debug level, verbose level.
            Array.Reverse(usbLogValue);

            return new XblNode(11, 3, usbLogValue, false);
        }

        /// <summary>
        /// Create the remapping node
        /// </summary>
        /// <param name="mProject">Project file</param>
        /// <returns>The XBL element that contains the remapping node</returns>
        static private XblElement CreateRemappingXBLNode(JalvirixProject mProject)
        {
            // Returns no node when there are no mappings.
            if (mProject.activeMappings.Count == 0)
                return null;
            
            int len = 0;

            foreach (RemapLut rem in mProject.activeMappings)
            {
                // Each mapping takes an 11-byte header plus 10 bytes per pair. Example: mappings
                // of 3 and 1 elements give 11+30 + 11+10 = 62.
                len += 11 + rem.numberOfElements * 10;
            }
            byte[] data = new byte[len];

            int j = 0;
            for (int i = 0; i < mProject.activeMappings.Count; i++)
            {
                // Header layout: count as 1 byte, then default input as 4 reversed bytes plus a
                // zero byte, then inverse default as 4 reversed bytes plus a zero byte.
                System.Buffer.BlockCopy(new byte[1] { BitConverter.GetBytes(mProject.activeMappings[i].numberOfElements)[0] }, 0, data, j, 1);
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)mProject.activeMappings[i].defaultInput)), 0, data, j + 1, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(0), 0, data, j + 5, 1);
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)mProject.activeMappings[i].invDefault)), 0, data, j + 6, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(0), 0, data, j + 10, 1);
                j += 11;
                // Each pair is the input as 4 reversed bytes plus a zero byte, then the output as
                // 4 reversed bytes plus a zero byte.
                for (int x = 0; x < mProject.activeMappings[i].numberOfElements; x++)
                {
                    System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)mProject.activeMappings[i].inputValues[x])), 0, data, j, 4);
                    System.Buffer.BlockCopy(BitConverter.GetBytes(0), 0, data, j + 4, 1);
                    System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)mProject.activeMappings[i].outputValues[x])), 0, data, j + 5, 4);
                    System.Buffer.BlockCopy(BitConverter.GetBytes(0), 0, data, j + 9, 1);
                    j += 10;
                }
            }
            
            XblNode remapXBN = new XblNode(9, (uint)data.Length, data, false);
            return remapXBN;
        }

        /// <summary>
        /// Create the link tale nodes
        /// </summary>
        /// <param name="mProject">Project file</param>
        /// <returns>The XBL element that contains the link tables nodes</returns>
        static private XblElement CreateLinkTablesXBL(JalvirixProject mProject)
        {
            //Check if there are links in the table
            if (mProject.mLinkTable == null || mProject.mLinkTable.ItemCount == 0)
                return null;

            byte[] linkArray = mProject.mLinkTable.GetLinkTableXBLArray();
            XblNode linkXBN = new XblNode(8, (uint)linkArray.Length, linkArray, false);
            return linkXBN;
        }

        /// <summary>
        /// Create the conversions nodes
        /// </summary>
        /// <param name="mProject">Project file</param>
        /// <returns>The XBL element that contains the conversions nodes</returns>
        static private XblElement CreateConversionsXBLNode(JalvirixProject mProject)
        {
            //Check if there are conversions in the list
            if (mProject.activeConversions.Count == 0)
                return null;

            // 17 bytes per conversion: 1 type byte followed by four 4-byte parameters.
            byte[] data = new byte[mProject.activeConversions.Count * 17];
            int j = 0;
            for (int i = 0; i < mProject.activeConversions.Count; i++)
            {
                byte convType = (byte)mProject.activeConversions[i].Type;
                // The high bit of the type byte marks the last conversion in a chain.
                if (mProject.activeConversions[i].IsLastConversion)
                    convType |= 128;
                data[0 + j] = convType;
                //Param 1
                if (mProject.activeConversions[i].Type == ConversionType.ADDITIVE || mProject.activeConversions[i].Type == ConversionType.LUT_REMAP)
                {
                    System.Buffer.BlockCopy(BitConverter.GetBytes((uint)mProject.activeConversions[i].Param1), 0, data, j + 1, 4);
                    System.Buffer.BlockCopy(BitConverter.GetBytes((uint)mProject.activeConversions[i].Param2), 0, data, j + 5, 4);
                }
                else
                {
                    System.Buffer.BlockCopy(BitConverter.GetBytes(mProject.activeConversions[i].Param1), 0, data, j + 1, 4);
                    System.Buffer.BlockCopy(BitConverter.GetBytes(mProject.activeConversions[i].Param2), 0, data, j + 5, 4);
                }
                System.Buffer.BlockCopy(BitConverter.GetBytes(mProject.activeConversions[i].Param3), 0, data, j + 9, 4);
                
                // Param4 is cast to uint only for ARITH.
                if (mProject.activeConversions[i].Type == ConversionType.ARITH)
                    System.Buffer.BlockCopy(BitConverter.GetBytes((uint)mProject.activeConversions[i].Param4), 0, data, j + 13, 4);
                else
                    System.Buffer.BlockCopy(BitConverter.GetBytes(mProject.activeConversions[i].Param4), 0, data, j + 13, 4);

                j += 17;
            }
            XblNode convXBN = new XblNode(7, (uint)data.Length, data, false);
            return convXBN;
        }

        /// <summary>
        /// Process the xbl file to take the needed information
        /// </summary>
        /// <param name="xblBytes">File to be processed</param>
        /// <param name="myProject">Jalvirix project to be returned</param>
        internal static void UpdateProjectInfoFromXBL(byte[] xblBytes, ref JalvirixProject myProject)
        {
            List<XblElement> xblElementList = XBLParser.ExtractXBLInformation(xblBytes);

            // A null parse result leaves the project unchanged without logging.
            if (xblElementList != null)
            {
                if (!myProject.UpdateProjectParametersFromXBL(xblElementList))
                {
                    //Handle error creating project
                    JalvirixLog.WriteError("Unable to UpdateProjectInfoFromXBL");
                    return;
                }
            }
        }

        /// <summary>
        /// Extract IBOX parameters from the XBL node
        /// </summary>
        /// <param name="iboxNode">IBOX Node to be processed</param>
        internal static void ExtractIBOXParametersFromXBL(XblNode iboxNode)
        {
        }

        /// <summary>
        /// Extract HEADER parameters from the XBL node
        /// </summary>
        /// <param name="headerNode">HEADER Node to be processed</param>
        internal static void ExtractHeaderParametersFromXBL(XblNode headerNode)
        {
        }

        /// <summary>
        /// Create the data bytes. Reverse the bytes for correct XBL format.
        /// </summary>
        /// <param name="intValue">Integer with the data to be converted.</param>
        /// <param name="needReverse">Bool variable to know if the bytes need to be reversed.</param>
        /// <returns>Array of bytes with the data.</returns>
        static internal byte[] CreateXBLTagData(uint intValue, bool needReverse = true, bool canResize = false, int minResize = 1)
        {
            // Byte order is reversed by default before BitConverter turns the value into four
            // bytes.
            uint auxIntValue = intValue;
            if (needReverse)
                auxIntValue = XBLParser.ReverseBytes(intValue);
            //Convert the quadword for device
            byte[] iboxLenBts = BitConverter.GetBytes(auxIntValue);

            if (canResize)
                ResizeByteArray(ref iboxLenBts, minResize);

            return iboxLenBts;
        }

        /// <summary>
        /// Strips leading zero bytes. Example: 00 00 01 2C becomes 01 2C. An all-zero array keeps a
        /// single zero byte.
        /// </summary>
        static private void ResizeByteArray(ref byte[] data, int minResize)
        {
            int indexOfNull = Array.FindIndex<byte>(data, b => { return b == 0; });
            int indexOfNotNull = Array.FindIndex<byte>(data, b => { return b != 0; });

            if (indexOfNull == 0)
            {
                if (indexOfNotNull == -1)
                {
                    List<byte> newDataList = data.ToList();
                    newDataList.RemoveRange(0, newDataList.Count - 1);
                    data = newDataList.ToArray();
                }
                else if (indexOfNotNull != -1)
                {
                    List<byte> newDataList = data.ToList();
                    newDataList.RemoveRange(0, indexOfNotNull);
                    data = newDataList.ToArray();
                }
            }
        }
    }
}
