/*
 * Joins a BACnet server side, an M-Bus meter side and an extra Modbus slave side into one project,
 * keeping the BACnet objects and the M-Bus objects as parallel lists in which entry i of each
 * describes the same signal row. Parsing and XML writing are handed to the three protocol objects.
 * Grid edits, Excel import, templates and device changes add, move and delete entries in both
 * lists together so their indexes stay matched. Before XBL export, PreXBLActions (or
 * PreXBLActionsWithExtra when the extra protocol is MBS) builds enabled copies, sorts them and
 * rewrites their cross-indexes. License values set the limits that CheckProject enforces.
 */
#pragma warning disable 0108
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using QuameTix.JalvirixUtils;
using SelroTor;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using QuameTix.Properties;
using QuameTix.Common;
using MetroFramework;
using System.Management;
using ClosedXML.Excel;
using protocols = QuameTix.Protocols;

namespace QuameTix.Projects
{
    public class JalvirixProjectBacnetMbus : JalvirixProject
    {

        // Protocol Info
        protocols.BAC.Internal.InternalBacNet mInternal;
        /// <summary>
        /// M-Bus side. Its _mbusObjects list is kept index-aligned with mInternal._bacObjects, so
        /// grid row i uses the entry at i in both lists. IsEnabledDevice on an M-Bus entry decides
        /// whether that row counts as enabled for licensing, export, colors and visibility.
        /// </summary>
        protocols.MBUS.External.ExternalMbus mExternal;
        /// <summary>
        /// Extra Modbus side. It is created in the constructor and replaced when ParseExtraProtocol
        /// meets ProtocolType MBS. Its object lists are filled only by PreXBLActionsWithExtra, one
        /// object for each enabled BACnet object.
        /// </summary>
        protocols.MB.Internal.InternalMbs mExtraMBS;

        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXDEVICES = "MAXDEVICES";
        /// <summary>
        /// UpdateProjectLicense applies its limit table only while this value is 0.
        /// </summary>
        private int licenseType = 0;

        #region "Definitions
        public const int MAX_LENGTH_STATETEXT = 24;
        /// <summary>
        /// Also used by CreateMBSObjectExtra as the character count of Modbus names when
        /// FormatExtra is not 0.
        /// </summary>
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;
        #endregion

        #region "Main Events Definition"

        /// <summary>
        /// These are raised by the forwarding handlers below, mostly with an empty string as
        /// sender. AddTemplate is the only place that checks for subscribers first, so a subscriber
        /// must be attached before any other raise site runs.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumColMainHandler;
        public override event EventHandler StopUpdateSignalsGridView;

        #endregion

        /// <summary>
        /// Set by InitializeExternalComms and handed to the external form again each time
        /// LoadExternalConfigOptions runs. It stays null until InitializeExternalComms has been
        /// called.
        /// </summary>
        SelroTor.V6CommObject _mComm;

        #region "PROPERTIES"
        public override CompId CompatibilityID
        {
            get { return CompId.IBOX_BAC_MBUS; }
        }
        #endregion

        #region "CONSTRUCTOR"
        /// <summary>
        /// Builds the three protocol objects and wires their events to this class's forwarding
        /// handlers, so grid refreshes, single-cell updates, save flags and register auto-numbering
        /// raised inside a protocol reach the host through this class's own events. Both refresh
        /// events of the BACnet side go to UpdateSignals. initializeForm is passed on to each
        /// protocol constructor, and the Modbus object always receives true as its first argument.
        /// </summary>
        public JalvirixProjectBacnetMbus(Internal_Protocol _internal, External_Protocol _external,bool initializeForm = true)
            : base(_internal, _external, initializeForm)
        {

            mInternal = new protocols.BAC.Internal.InternalBacNet(initializeForm);
            mInternal.UpdateSignalsGridViewInternal += new EventHandler(UpdateSignals);
            mInternal.UpdateObjectInDataGridView += new EventHandler(UpdateThisSignal);
            mInternal.UpdateNeedSave += new EventHandler(UpdateNeedSaveProtocol);
            mInternal.UpdateSignalsGridView += new EventHandler(UpdateSignals);

            mExternal = new protocols.MBUS.External.ExternalMbus(this,initializeForm);
            mExternal.UpdateObjectInDataGridView += new EventHandler(UpdateThisSignal);
            mExternal.AutoEnumRegistersHandler += new EventHandler(AutoEnumRegistersHandler);

            mExtraMBS = new protocols.MB.Internal.InternalMbs(true, initializeForm);

            OemCodes.Add(0);

            
        }
        #endregion

        #region "PARSE FUNCTIONS"
        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocolXML(node);
        }
        public override void ParseExternalProtocol(XmlNode node)
        {

            mExternal.ParseProtocolXML(node);
        }
        /// <summary>
        /// Dispatches on the ProtocolType attribute. For MBS a fresh Modbus object replaces the
        /// current one before parsing, so no settings from the constructor or from an earlier parse
        /// carry over. ASCII, and any other value, leave the current object untouched. A node
        /// without the attribute makes the indexer return null, and reading Value then throws
        /// NullReferenceException.
        /// </summary>
        public override void ParseExtraProtocol(XmlNode node)
        {
            string attribute = node.Attributes["ProtocolType"].Value.ToString();
            switch (attribute)
            {
                case "MBS":
                    mExtraMBS = new protocols.MB.Internal.InternalMbs(true, true);
                    mExtraMBS.ParseProtocolXML(node);
                    break;

                case "ASCII":
                    break;
            }
        }
        #endregion

        #region "CREATE TAGS"
        /// <summary>
        /// The ref parameter is never reassigned here. The returned element is whatever the
        /// protocol object builds from node and xDoc. The two methods below follow the same pattern
        /// for the M-Bus and Modbus sides.
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            XmlElement xmlNode = mInternal.GetXMLProtocol(node, xDoc);
            return xmlNode;
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            XmlElement xmlNode = mExternal.GetXMLProtocol(node, xDoc);
            return xmlNode;
        }

        public override XmlElement GetExtraXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            XmlElement xmlNode = mExtraMBS.GetXMLProtocol(node, xDoc);
            return xmlNode;
        }
        #endregion

        #region "V4"
        /// <summary>
        /// Reads the BACnet section of a legacy INI file. Only the device name, device instance,
        /// UDP port and BBMD flag come from the file; every other setting gets a fixed value. An
        /// empty Device or Port entry makes Convert throw FormatException. Any failure returns
        /// false, possibly after some fields were already assigned, since nothing is rolled back.
        /// </summary>
        public override bool ParseInternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName)
        {
            try
            {
                mInternal.devName = iniFile.IniReadValue("BACNET", "DevName", "");
                mInternal.media = true;
                mInternal.autoBacName = false;
                mInternal.password = "admin";
                mInternal.devInstance = Convert.ToInt32(iniFile.IniReadValue("BACNET", "Device", ""));
                mInternal.udpPort = Convert.ToUInt16(iniFile.IniReadValue("BACNET", "Port", ""));
                mInternal.foreignDevice = false;
                mInternal.bbmdIP = "1.1.1.1";
                mInternal.registrationTTL = 300;
                // EnableBBMD counts as on whenever its text contains the character 1 anywhere, so
                // "1" and "10" both enable it.
                mInternal.isBBMD = iniFile.IniReadValue("BACNET", "EnableBBMD", "").Contains("1");
                mInternal.maxMasters = 127;
                mInternal.maxInfoFrames = 1;
                mInternal.macAddress = 1;
                mInternal.baudRate = 0;
                mInternal.ParseBACObjectsFromV4(signalsFile, externalName);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Reads the MBus section plus one block of keys per device. conversions is always returned
        /// as null. Devices are appended to _mbusDevices with Index equal to their zero-based
        /// position, while the INI keys count from 1, so device i reads D(i+1)-On, D(i+1)-Name,
        /// D(i+1)-Pri and D(i+1)-Add. Any failure returns false and leaves the devices already
        /// appended in the list.
        /// </summary>
        public override bool ParseExternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName, out List<ConversionV4> conversions)
        {
            conversions = null;

            try
            {
                this.mExternal.baudrate = Convert.ToInt32(QuameTix.JalvirixUtils.V4Utils.ExtractV4Value(true, iniFile.IniReadValue("MBus", "Baudios", "")));
                // These keys must hold integers. Convert.ToBoolean on an int maps 0 to false and
                // any other value to true, so "2" also enables the option. Empty text throws
                // FormatException and fails the whole import.
                this.mExternal.readOnStart = Convert.ToBoolean(Convert.ToInt32(iniFile.IniReadValue("MBus", "ReadOnStart", "")));
                this.mExternal.resetOnStart = Convert.ToBoolean(Convert.ToInt32(iniFile.IniReadValue("MBus", "ResetAtStart", "")));
                this.mExternal.enableResetSubcode = true;
                this.mExternal.resetSubCode = 80;
                this.mExternal.useDefaultSubcode = true;
                // PollContinuos and TimePollCycle are read with "1" as the third argument. The
                // other MBus keys pass empty text, which fails conversion if it comes back.
                this.mExternal.continousPoll = Convert.ToBoolean(Convert.ToInt32(iniFile.IniReadValue("MBus", "PollContinuos", "1")));
                this.mExternal.timePolling = Convert.ToInt32(iniFile.IniReadValue("MBus", "TimePollCycle", "1"));
                this.mExternal.timeInterFrame = 0;
                this.mExternal.timeoutsNKE = protocols.MBUS.JalvirixMbus.GetDefaultTimeouts();
                this.mExternal.timeoutsUD1 = protocols.MBUS.JalvirixMbus.GetDefaultTimeouts();

                int devices = Convert.ToInt32(iniFile.IniReadValue("MBus", "Devices", ""));

                // UseSecondAdd is a single global flag. Every device gets IsPrimary set to its
                // negation.
                bool useSecondaryAdd = Convert.ToBoolean(Convert.ToInt32(iniFile.IniReadValue("MBus", "UseSecondAdd", "")));


                for (int i = 0; i < devices; i++)
                {
                    protocols.MBUS.MbusDevice mbusDevice = new protocols.MBUS.MbusDevice();
                    mbusDevice.Index = i;
                    mbusDevice.Enabled = iniFile.IniReadValue("MBus", "D" + (i + 1) + "-On", "").Contains("1");
                    mbusDevice.IsPrimary = !useSecondaryAdd;
                    mbusDevice.Name = iniFile.IniReadValue("MBus", "D" + (i + 1) + "-Name", "");
                    mbusDevice.Address = Convert.ToInt32(iniFile.IniReadValue("MBus", "D" + (i + 1) + "-Pri", ""));
                    // "---" gives placeholder identifier, manufacturer, version and medium values.
                    // Any other text is split on '-' and needs at least four parts:
                    // "12345678-ABC-FF-7" gives identifier 12345678, manufacturer ABC, version 255
                    // and medium 7. Fewer parts throw IndexOutOfRangeException and fail the
                    // import.
                    string secondary_Address = iniFile.IniReadValue("MBus", "D" + (i + 1) + "-Add", "");
                    if (secondary_Address == "---")
                    {
                        mbusDevice.Identifier = "0";
                        mbusDevice.Manufacturer = "FFF";
                        mbusDevice.SoftVersion = 255;
                        mbusDevice.Medium = 255;
                    }
                    else
                    {
                        mbusDevice.Identifier = secondary_Address.Split('-')[0];
                        mbusDevice.Manufacturer = secondary_Address.Split('-')[1];
                        mbusDevice.SoftVersion = this.GetIntValueFromFFString(secondary_Address.Split('-')[2]);
                        mbusDevice.Medium = this.GetIntValueFromFFString(secondary_Address.Split('-')[3]);
                    }

                    // Empty names get "Device " plus the zero-based index. The device read from
                    // the D1 keys therefore becomes "Device 0".
                    if (mbusDevice.Name == "")
                    {
                        mbusDevice.Name = "Device " + i.ToString();
                    }


                    this.mExternal._mbusDevices.Add(mbusDevice);
                }



                this.mExternal.ParseMBUSObjectsFromBACV4(signalsFile);
            }
            catch (Exception)
            {
                return false;
            }


            return true;
        }
        /// <summary>
        /// Reads a tab-separated signals file. The text after '=' on the third line must parse as a
        /// number, and every line from the sixth on creates one BACnet object and one M-Bus object,
        /// both appended with ConfigID equal to the old list count. Column 1 is a one-based device
        /// number, columns 2 and 5 supply the number before '-', column 3 an optional register,
        /// column 4 the name, column 6 an optional index and column 7 the write flag. A line with
        /// fewer than eight columns throws.
        /// </summary>
        private void ParseMBUSErrorSignalsV4(string signalsFile)
        {
            string[] fileLines = File.ReadAllLines(signalsFile);
            int numberOfSignals = Convert.ToInt32(fileLines[2].Split('=')[1]);

            for (int i = 5; i < fileLines.Length; i++)
            {
                string[] diferentValues = fileLines[i].Split('\t');
                // A device column of 0 gives deviceIndex -1.
                int deviceIndex = Convert.ToInt32(diferentValues[1]) - 1;
                int mbusCode = Convert.ToInt32(diferentValues[2].Split('-')[0]);
                int objectType = Convert.ToInt32(diferentValues[5].Split('-')[0]);
                int objectModifyIndex = 0;
                if (diferentValues[6] != "")
                {
                    objectModifyIndex = Convert.ToInt32(diferentValues[6]);
                }

                // The register stays 255 when column 3 is "-" or empty.
                int register = 255;
                if (diferentValues[3] != "-" && diferentValues[3] != "")
                {
                    register = Convert.ToInt32(diferentValues[3]);
                }

                bool writeEnabled = diferentValues[7].Contains("1");

                // Code 6 lines are skipped. Because && binds tighter than ||, the flagged branch
                // takes code 1, 2 or 3, or code 0 with device column 0. For example, code 0 on
                // device column 2 gives deviceIndex 1 and goes to the unflagged branch. The two
                // branches differ only in one BACnet flag and the last M-Bus flag.
                switch (mbusCode)
                {

                    case 6:
                        break;

                    default:

                        if (mbusCode == 0 && deviceIndex == -1 || mbusCode == 1 || mbusCode == 2 || mbusCode == 3)
                        {
                            mInternal.CreateBacNetObject(diferentValues[4], (protocols.BAC.BacnetType)objectType, writeEnabled, -1, 255, -1, -1, 
                                mInternal._bacObjects.Count, mInternal._bacObjects.Count, true, true, -1, -1, true, "", -1, false);
                            mInternal.objectsCount++;

                            mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, deviceIndex, (protocols.MBUS.MbusCode)mbusCode, register, true, true, true);
                            mExternal.objectsCount++;
                        }
                        else
                        {
                            mInternal.CreateBacNetObject(diferentValues[4], (protocols.BAC.BacnetType)objectType, writeEnabled, -1, 255, -1, -1, 
                                mInternal._bacObjects.Count, mInternal._bacObjects.Count, true, true, -1, -1, false, "", -1, false);
                            mInternal.objectsCount++;

                            mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, deviceIndex, (protocols.MBUS.MbusCode)mbusCode, register, true, true, false);
                            mExternal.objectsCount++;
                        }

                        break;
                }

            }

        }
        /// <summary>
        /// Only the exact text "FF" maps to 255. Anything else is read as a decimal number, so "ff"
        /// or "0A" throw FormatException.
        /// </summary>
        public int GetIntValueFromFFString(string text)
        {
            if (text == "FF")
            {
                return 255;
            }
            else
            {
                return Convert.ToInt32(text);
            }
        }
        #endregion

        #region "XBL"
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }
        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);

        }
        /// <summary>
        /// The extra node comes from the Modbus object's internal-side XBL builder.
        /// </summary>
        public override bool CreateExtraXBLNode(out XblNode internalNode, out string messageError)
        {

            return mExtraMBS.CreateInternalXBLNode(out internalNode, out messageError);
        }
        public override bool ExtraProtocolEnabled()
        {
            return true;
        }
        /// <summary>
        /// Prepares the lists that XBL export reads. The link table is cleared and the four
        /// use-link-table flags are reset first, so an earlier export that used link tables leaves
        /// nothing behind. With ExtraProtocol MBS the work goes to PreXBLActionsWithExtra.
        /// Otherwise the steps run in this order: collect enabled pairs, resolve status signals,
        /// sort by ObjectID, rebuild the ID table, turn ObjectIDs into table positions, sort M-Bus,
        /// set BACnet indexes, then build the alarm, conversion and state tables. Any exception is
        /// logged and reported with one generic message.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            messageError = "";



            try
            {
                this.mLinkTable.ClearTable();
                this.mExternal.useLinkTables_idxBusActivity = false;
                this.mExternal.useLinkTables_idxCommErr = false;
                this.mExternal.useLinkTables_idxContPolling = false;
                this.mExternal.useLinkTables_idxForceBusReading = false;

                if (ExtraProtocol == Extra_Protocol.MBS)
                {
                    PreXBLActionsWithExtra();
                }
                else
                {
                    // Every call starts from empty lists, so repeated exports do not pile up
                    // entries.
                    mInternal._enabledBacObjects = new List<protocols.BAC.BACNetSrvObject>();
                    mExternal._enabledMbusObjects = new List<protocols.MBUS.MbusObject>();
                    mExternal._enabledDevices = new List<protocols.MBUS.MbusDevice>();
                    mInternal._errorSignals = new List<protocols.BAC.BACNetSrvObject>();
                    mExternal._enabledMbusErrorObjects = new List<protocols.MBUS.MbusObject>();

                    // Relies on _bacObjects and _mbusObjects being index-aligned. Active
                    // non-virtual rows on an enabled device go to the two enabled lists, active
                    // virtual rows go to the error lists, and inactive rows or rows on disabled
                    // devices are dropped. Each kept pair gets ExternalID set to its position in
                    // its new list, so both halves of a pair share one number; the third real row
                    // kept gets 2 on both sides.
                    for (int i = 0; i < mInternal._bacObjects.Count; i++)
                    {

                        if (mInternal._bacObjects[i].Active && !mInternal._bacObjects[i].IsVirtual && mExternal.IsEnabledDevice(mExternal._mbusObjects[i]) == true)
                        {
                            protocols.BAC.BACNetSrvObject bacObject = new protocols.BAC.BACNetSrvObject(mInternal._bacObjects[i]);
                            bacObject.ExternalID = (short)mInternal._enabledBacObjects.Count;
                            mInternal._enabledBacObjects.Add(bacObject);
                            protocols.MBUS.MbusObject mBusObject = new protocols.MBUS.MbusObject(mExternal._mbusObjects[i]);
                            mBusObject.ExternalID = (short)mExternal._enabledMbusObjects.Count;
                            mExternal._enabledMbusObjects.Add(mBusObject);
                        }
                        else if (mInternal._bacObjects[i].Active && mInternal._bacObjects[i].IsVirtual && mExternal.IsEnabledDevice(mExternal._mbusObjects[i]))
                        {
                            protocols.BAC.BACNetSrvObject bacObject = new protocols.BAC.BACNetSrvObject(mInternal._bacObjects[i]);
                            bacObject.ExternalID = (short)mInternal._errorSignals.Count;
                            mInternal._errorSignals.Add(bacObject);
                            protocols.MBUS.MbusObject mBusObject = new protocols.MBUS.MbusObject(mExternal._mbusObjects[i]);
                            mBusObject.ExternalID = (short)mExternal._enabledMbusErrorObjects.Count;
                            mExternal._enabledMbusErrorObjects.Add(mBusObject);
                        }

                    }
                    mExternal.CreateEnabledDevicesList();


                    // Each virtual signal is resolved through its M-Bus twin, found in the error
                    // list by ConfigID. The status fields first receive BACnet ObjectIDs, which
                    // are turned into ID-table positions further down. If the row's device is not
                    // among the enabled devices, idxDevice is -1, and a COMM_ERR signal then
                    // becomes the bus-wide communication error.
                    for (int i = 0; i < mInternal._errorSignals.Count; i++)
                    {
                        protocols.BAC.BACNetSrvObject bacObject = new protocols.BAC.BACNetSrvObject(mInternal._errorSignals[i]);
                        protocols.MBUS.MbusObject mbusObject = new protocols.MBUS.MbusObject(mExternal._enabledMbusErrorObjects.Find(x => x.ConfigID == bacObject.ConfigID));
                        int deviceIndex = mbusObject.DeviceIndex;
                        int idxDevice = mExternal._enabledDevices.FindIndex(x => x.Index == deviceIndex);

                        switch (mbusObject.Code)
                        {

                            // COMM_ERR and BUS_ACTIVITY signals get ExternalID -1. Force-read and
                            // polling signals get the index that GetExternalIdx computes from
                            // their code and device.
                            case protocols.MBUS.MbusCode.COMM_ERR:
                                if (idxDevice == -1)
                                {
                                    mExternal.idxCommErr = bacObject.ObjectID;
                                }
                                else
                                {
                                    // Device entries are rebuilt as new objects carrying the
                                    // updated field and written back into the list, not changed in
                                    // place.
                                    protocols.MBUS.MbusDevice mBusDevice = new protocols.MBUS.MbusDevice(mExternal._enabledDevices[idxDevice]);
                                    mBusDevice.IdxCommError = bacObject.ObjectID;
                                    mExternal._enabledDevices[idxDevice] = mBusDevice;
                                }
                                bacObject.ExternalID = -1;

                                break;

                            case protocols.MBUS.MbusCode.FORCE_BUS_READ:
                                mExternal.idxForceBusReading = bacObject.ObjectID;
                                bacObject.ExternalID = protocols.MBUS.JalvirixMbus.GetExternalIdx(mbusObject.Code, mbusObject.DeviceIndex);
                                break;

                            case protocols.MBUS.MbusCode.CONT_POLLING:
                                mExternal.idxContPolling = bacObject.ObjectID;
                                bacObject.ExternalID = protocols.MBUS.JalvirixMbus.GetExternalIdx(mbusObject.Code, mbusObject.DeviceIndex);
                                break;

                            case protocols.MBUS.MbusCode.BUS_ACTIVITY:
                                mExternal.idxBusActivity = bacObject.ObjectID;
                                bacObject.ExternalID = -1;
                                break;


                            case protocols.MBUS.MbusCode.DEV_FORCE_READ:
                                if (idxDevice != -1)
                                {
                                    protocols.MBUS.MbusDevice mBusDevice = new protocols.MBUS.MbusDevice(mExternal._enabledDevices[idxDevice]);
                                    mBusDevice.IdxForceDevReading = bacObject.ObjectID;
                                    mExternal._enabledDevices[idxDevice] = mBusDevice;
                                }
                                bacObject.ExternalID = protocols.MBUS.JalvirixMbus.GetExternalIdx(mbusObject.Code, mbusObject.DeviceIndex);
                                break;


                            // Unlike DEV_FORCE_READ, a status signal whose device is not enabled
                            // keeps the ExternalID it got from its error-list position, because
                            // GetExternalIdx is called only inside the check.
                            case protocols.MBUS.MbusCode.DEV_STATUS:
                                if (idxDevice != -1)
                                {
                                    protocols.MBUS.MbusDevice mBusDevice = new protocols.MBUS.MbusDevice(mExternal._enabledDevices[idxDevice]);
                                    mBusDevice.IdxStatus = bacObject.ObjectID;
                                    mExternal._enabledDevices[idxDevice] = mBusDevice;
                                    bacObject.ExternalID = protocols.MBUS.JalvirixMbus.GetExternalIdx(mbusObject.Code, mbusObject.DeviceIndex);
                                }
                                break;

                        }

                        // The resolved object is stored back at the same position so the later
                        // steps see its new ExternalID.
                        mInternal._errorSignals[i] = bacObject;
                    }

                    // The enabled BACnet objects are ordered by ObjectID before
                    // FillBacOnbjectAuxTable runs. From here on, positions in _bacObjectIdTable
                    // are the indexes that the M-Bus side stores.
                    mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.ObjectID).ToList();
                    mInternal.FillBacOnbjectAuxTable();


                    // For each ID-table entry that has an external ID and is not virtual, the
                    // M-Bus object at that external ID gets ExternalID set to the table position
                    // i. For example, if the M-Bus object at position 0 belongs to the BACnet
                    // object sorted third, its ExternalID becomes 2.
                    for (int i = 0; i < mInternal._bacObjectIdTable.Count; i++)
                    {

                        int extId = mInternal._bacObjectIdTable[i].externalID;
                        if (extId != -1 && !mInternal._bacObjectIdTable[i].isVirtual)
                        {
                            protocols.MBUS.MbusObject mbusObject = new protocols.MBUS.MbusObject(mExternal._enabledMbusObjects[extId]);
                            mbusObject.ExternalID = (short)i;
                            mExternal._enabledMbusObjects[extId] = mbusObject;
                        }

                    }


                    #region "MBUS PARAMETERS"

                    // The bus-wide indexes still hold BACnet ObjectIDs here. FindIndex turns each
                    // one into its position in the ID table, or into -1 when no entry has that
                    // ObjectID.
                    mExternal.idxBusActivity = mInternal._bacObjectIdTable.FindIndex(x => x.objectID == mExternal.idxBusActivity);
                    mExternal.idxForceBusReading = mInternal._bacObjectIdTable.FindIndex(x => x.objectID == mExternal.idxForceBusReading);
                    mExternal.idxContPolling = mInternal._bacObjectIdTable.FindIndex(x => x.objectID == mExternal.idxContPolling);

                    // The same ObjectID-to-position translation is applied to the three status
                    // fields of every enabled device.
                    for (int i = 0; i < mExternal._enabledDevices.Count; i++)
                    {
                        protocols.MBUS.MbusDevice dev = new protocols.MBUS.MbusDevice(mExternal._enabledDevices[i]);
                        dev.IdxCommError = mInternal._bacObjectIdTable.FindIndex(x => x.objectID == dev.IdxCommError);
                        dev.IdxForceDevReading = mInternal._bacObjectIdTable.FindIndex(x => x.objectID == dev.IdxForceDevReading);
                        dev.IdxStatus = mInternal._bacObjectIdTable.FindIndex(x => x.objectID == dev.IdxStatus);
                        mExternal._enabledDevices[i] = dev;
                    }

                    mExternal.idxCommErr = mInternal._bacObjectIdTable.FindIndex(x => x.objectID == mExternal.idxCommErr);

                    #endregion

                    #region "MBUS Sort"
                    // Sorting runs after the ExternalIDs are final. UpdateBACNetIndexes reads the
                    // sorted positions, so it must come after this call.
                    mExternal.SortMBUSArray();
                    #endregion

                    #region "BACNET Indexes"
                    UpdateBACNetIndexes();

                    mInternal.ncProcIdGenerator = 0;
                    mInternal.CreateAlarmFaultTables();
                    // CreateConversionsTable rebuilds activeConversions from scratch and rewrites
                    // ConversionID on the enabled objects, so it must run after the enabled lists
                    // are final.
                    this.CreateConversionsTable();

                    mInternal.CreateStatesTable();
                    #endregion
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                messageError = Resources.error_preXBLActions;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Pre-export variant used when the extra Modbus protocol is active. It builds one Modbus
        /// object per enabled BACnet object, creates the link table, and then makes several passes
        /// of UpdateLinkTable calls tying together BACnet objects, M-Bus objects, device and bus
        /// status fields and Modbus objects: first keyed by ObjectID, then by sorted position.
        /// Every FindIndex lookup here must find a match, because a result of -1 used as a list
        /// index throws.
        /// </summary>
        public void PreXBLActionsWithExtra()
        {

            // A new LinkTable replaces the one that PreXBLActions had already cleared.
            mLinkTable = new LinkTable();
            mInternal._enabledBacObjects = new List<protocols.BAC.BACNetSrvObject>();
            mExternal._enabledMbusObjects = new List<protocols.MBUS.MbusObject>();
            mExternal._enabledDevices = new List<protocols.MBUS.MbusDevice>();
            mExternal._enabledMbusErrorObjects = new List<protocols.MBUS.MbusObject>();
            mInternal._errorSignals = new List<protocols.BAC.BACNetSrvObject>();
            // Both Modbus lists start empty. CreateMBSObjectExtra appends to MbsObjects and
            // returns a new object built from that last entry, which then goes into
            // EnabledMbsObjects.
            mExtraMBS.MbsObjects = new List<protocols.MB.MbsObject>();
            mExtraMBS.EnabledMbsObjects = new List<protocols.MB.MbsObject>();

            // Modbus registers are handed out in row order: one register per object, or two when
            // FormatExtra is 1. With FormatExtra 1 the first three enabled rows get registers 0, 2
            // and 4; with any other value they get 0, 1 and 2.
            int register = 0;

            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if (mInternal._bacObjects[i].Active && mExternal.IsEnabledDevice(mExternal._mbusObjects[i]) == true)
                {


                    protocols.BAC.BACNetSrvObject bacObject = new protocols.BAC.BACNetSrvObject(mInternal._bacObjects[i]);
                    // Here virtual rows also go into the BACnet enabled list. Both halves of a
                    // pair take the BACnet object's position in that list as ExternalID. The M-Bus
                    // half goes to the error list when the row is virtual and to the enabled list
                    // otherwise.
                    bacObject.ExternalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(bacObject);

                    if (mInternal._bacObjects[i].IsVirtual)
                    {
                        protocols.MBUS.MbusObject mBusObject = new protocols.MBUS.MbusObject(mExternal._mbusObjects[i]);
                        mBusObject.ExternalID = (short)mInternal._enabledBacObjects.Count - 1;
                        mExternal._enabledMbusErrorObjects.Add(mBusObject);
                    }
                    else
                    {
                        protocols.MBUS.MbusObject mBusObject = new protocols.MBUS.MbusObject(mExternal._mbusObjects[i]);
                        mBusObject.ExternalID = (short)mInternal._enabledBacObjects.Count - 1;
                        mExternal._enabledMbusObjects.Add(mBusObject);

                    }

                    protocols.MB.MbsObject mbsObject = CreateMBSObjectExtra(mInternal._bacObjects[i], register);
                    mExtraMBS.EnabledMbsObjects.Add(mbsObject);

                    if (mExtraMBS.FormatExtra == 1)
                    {
                        register++;
                    }
                    register++;
                }
            }

            // Conversions must exist before the Modbus objects copy their ConversionIDs. Pairing
            // EnabledMbsObjects[i] with _enabledBacObjects[i] holds because both were appended
            // together in the loop above.
            this.CreateConversionsTable();

            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                mExtraMBS.EnabledMbsObjects[i].conversionID = mInternal._enabledBacObjects[i].ConversionID;
            }

            mExternal.CreateEnabledDevicesList();
            // Runs after CreateEnabledDevicesList so that device status fields receive link items
            // too. Afterwards each ExternalID and status field holds the value returned by
            // CreateNewLinkItem.
            CreateLinkTables();

            #region "Error Signals"
            // First pass, in insertion order and keyed by ObjectID. For a virtual row, the M-Bus
            // error twin supplies the device and code, and a device of 255 is treated like -1,
            // meaning bus-wide. Device codes link the device's status field, bus-wide codes link
            // the matching bus field, and every row also links its Modbus twin's index to the
            // ObjectID.
            for (int j = 0; j < mInternal._enabledBacObjects.Count; j++)
            {
                if (mInternal._enabledBacObjects[j].IsVirtual)
                {
                    int idx = mExternal._enabledMbusErrorObjects.FindIndex(x => x.ConfigID == mInternal._enabledBacObjects[j].ConfigID);
                    int idxDevice = (int)mExternal._enabledMbusErrorObjects[idx].DeviceIndex;
                    if (idxDevice == 255)
                        idxDevice = -1;

                    if (idxDevice != -1)
                    {
                        switch (mExternal._enabledMbusErrorObjects[idx].Code)
                        {
                            case protocols.MBUS.MbusCode.COMM_ERR:
                                idx = mExternal._enabledDevices[idxDevice].IdxCommError;
                                mLinkTable.UpdateLinkTable(idx, mInternal._enabledBacObjects[j].ObjectID);
                                break;

                            case protocols.MBUS.MbusCode.BUS_ACTIVITY:
                                break;

                            case protocols.MBUS.MbusCode.CONT_POLLING:
                                break;

                            case protocols.MBUS.MbusCode.FORCE_BUS_READ:
                                break;

                            case protocols.MBUS.MbusCode.DEV_FORCE_READ:
                                idx = mExternal._enabledDevices[idxDevice].IdxForceDevReading;
                                mLinkTable.UpdateLinkTable(idx, mInternal._enabledBacObjects[j].ObjectID);
                                break;

                            case protocols.MBUS.MbusCode.DEV_STATUS:
                                idx = mExternal._enabledDevices[idxDevice].IdxStatus;
                                mLinkTable.UpdateLinkTable(idx, mInternal._enabledBacObjects[j].ObjectID);
                                break;
                        }

                    }
                    else
                    { 
                        switch (mExternal._enabledMbusErrorObjects[idx].Code)
                        {
                            case protocols.MBUS.MbusCode.COMM_ERR:
                                idx = mExternal.idxCommErr;
                                mLinkTable.UpdateLinkTable(idx, mInternal._enabledBacObjects[j].ObjectID);
                                break;

                            case protocols.MBUS.MbusCode.BUS_ACTIVITY:
                                idx = mExternal.idxBusActivity;
                                mLinkTable.UpdateLinkTable(idx, mInternal._enabledBacObjects[j].ObjectID);
                                break;

                            case protocols.MBUS.MbusCode.CONT_POLLING:
                                idx = mExternal.idxContPolling;
                                mLinkTable.UpdateLinkTable(idx, mInternal._enabledBacObjects[j].ObjectID);
                                break;

                            case protocols.MBUS.MbusCode.FORCE_BUS_READ:
                                idx = mExternal.idxForceBusReading;
                                mLinkTable.UpdateLinkTable(idx, mInternal._enabledBacObjects[j].ObjectID);
                                break;
                        }
                    }

                    idx = mExtraMBS.EnabledMbsObjects.FindIndex(x => x.configID == mInternal._enabledBacObjects[j].ConfigID);
                    idx = mExtraMBS.EnabledMbsObjects[idx].externalID;
                    mLinkTable.UpdateLinkTable(idx, mInternal._enabledBacObjects[j].ObjectID);

                }
                else
                {
                        // Real rows link both their M-Bus twin's index and their Modbus twin's
                        // index to the BACnet ObjectID.
                        int idx = mExternal._enabledMbusObjects.FindIndex(x => x.ConfigID == mInternal._enabledBacObjects[j].ConfigID);
                        idx = mExternal._enabledMbusObjects[idx].ExternalID;
                        mLinkTable.UpdateLinkTable(idx, mInternal._enabledBacObjects[j].ObjectID);

                        idx = mExtraMBS.EnabledMbsObjects.FindIndex(x => x.configID == mInternal._enabledBacObjects[j].ConfigID);
                        idx = mExtraMBS.EnabledMbsObjects[idx].externalID;
                        mLinkTable.UpdateLinkTable(idx, mInternal._enabledBacObjects[j].ObjectID);

                }
            }

            // After sorting and rebuilding the ID table, the same links are made again with the
            // object's sorted position i in place of its ObjectID.
            mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.ObjectID).ToList();
            mInternal.FillBacOnbjectAuxTable();

            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                if (mInternal._enabledBacObjects[i].IsVirtual)
                {
                    int idx = mExternal._enabledMbusErrorObjects.FindIndex(x => x.ConfigID == mInternal._enabledBacObjects[i].ConfigID);
                    int idxDevice = (int)mExternal._enabledMbusErrorObjects[idx].DeviceIndex;
                    if (idxDevice == 255)
                        idxDevice = -1;

                    if (idxDevice != -1)
                    {
                        switch (mExternal._enabledMbusErrorObjects[idx].Code)
                        {
                            case protocols.MBUS.MbusCode.COMM_ERR:
                                int idxMbus = mExternal._enabledDevices[idxDevice].IdxCommError;
                                mLinkTable.UpdateLinkTable(idxMbus, i);
                                break;

                            case protocols.MBUS.MbusCode.BUS_ACTIVITY:
                                break;

                            case protocols.MBUS.MbusCode.CONT_POLLING:
                                break;

                            case protocols.MBUS.MbusCode.FORCE_BUS_READ:
                                break;

                            case protocols.MBUS.MbusCode.DEV_FORCE_READ:
                                idxMbus = mExternal._enabledDevices[idxDevice].IdxForceDevReading;
                                mLinkTable.UpdateLinkTable(idxMbus, i);
                                break;

                            case protocols.MBUS.MbusCode.DEV_STATUS:
                                idxMbus = mExternal._enabledDevices[idxDevice].IdxStatus;
                                mLinkTable.UpdateLinkTable(idxMbus, i);
                                break;
                        }
                    }
                    else
                    {
                        switch (mExternal._enabledMbusErrorObjects[idx].Code)
                        {
                            case protocols.MBUS.MbusCode.COMM_ERR:
                                int idxMbus = mExternal.idxCommErr;
                                mLinkTable.UpdateLinkTable(idxMbus, i);
                                break;

                            case protocols.MBUS.MbusCode.BUS_ACTIVITY:
                                idxMbus = mExternal.idxBusActivity;
                                mLinkTable.UpdateLinkTable(idxMbus, i);
                                break;

                            case protocols.MBUS.MbusCode.CONT_POLLING:
                                idxMbus = mExternal.idxContPolling;
                                mLinkTable.UpdateLinkTable(idxMbus, i);
                                break;

                            case protocols.MBUS.MbusCode.FORCE_BUS_READ:
                                idxMbus = mExternal.idxForceBusReading;
                                mLinkTable.UpdateLinkTable(idxMbus, i);
                                break;
                        }

                    }

                    idx = mExtraMBS.EnabledMbsObjects.FindIndex(x => x.configID == mInternal._enabledBacObjects[i].ConfigID);
                    int idxMbs = mExtraMBS.EnabledMbsObjects[idx].externalID;
                    mLinkTable.UpdateLinkTable(idxMbs, i);

                }
                else
                {
                    int idx = mExternal._enabledMbusObjects.FindIndex(x => x.ConfigID == mInternal._enabledBacObjects[i].ConfigID);
                    int idxMbus = mExternal._enabledMbusObjects[idx].ExternalID;
                    mLinkTable.UpdateLinkTable(idxMbus, i);

                    idx = mExtraMBS.EnabledMbsObjects.FindIndex(x => x.configID == mInternal._enabledBacObjects[i].ConfigID);
                    int idxMbs = mExtraMBS.EnabledMbsObjects[idx].externalID;
                    mLinkTable.UpdateLinkTable(idxMbs, i);

                }


            }

            #endregion


            #region "MBUS PARAMETERS"

            // M-Bus pass after sorting. Each enabled M-Bus object at position i links its BACnet
            // twin's stored index to i, and also its Modbus twin's stored index plus 1 to i.
            mExternal.SortMBUSArray();

            for (int i = 0; i < mExternal._enabledMbusObjects.Count; i++)
            {
                int idx = mInternal._enabledBacObjects.FindIndex(x => x.ConfigID == mExternal._enabledMbusObjects[i].ConfigID);
                int idxLink = mInternal._enabledBacObjects[idx].ExternalID;
                mLinkTable.UpdateLinkTable(idxLink, i);

                idx = mExtraMBS.EnabledMbsObjects.FindIndex(x => x.configID == mExternal._enabledMbusObjects[i].ConfigID);

                idxLink = mExtraMBS.EnabledMbsObjects[idx].externalID;
                mLinkTable.UpdateLinkTable(idxLink + 1, i);
            }

            // Error objects are linked by the GetExternalIdx result for their code and device, not
            // by their list position.
            for (int i = 0; i < mExternal._enabledMbusErrorObjects.Count; i++)
            {
                int deviceIndex = mExternal._enabledMbusErrorObjects[i].DeviceIndex;
                protocols.MBUS.MbusCode mBusCode = mExternal._enabledMbusErrorObjects[i].Code;

                int idx = mInternal._enabledBacObjects.FindIndex(x => x.ConfigID == mExternal._enabledMbusErrorObjects[i].ConfigID);
                int idxLink = mInternal._enabledBacObjects[idx].ExternalID;
                mLinkTable.UpdateLinkTable(idxLink, protocols.MBUS.JalvirixMbus.GetExternalIdx(mBusCode, deviceIndex));

                idx = mExtraMBS.EnabledMbsObjects.FindIndex(x => x.configID == mExternal._enabledMbusErrorObjects[i].ConfigID);
                idxLink = mExtraMBS.EnabledMbsObjects[idx].externalID;
                mLinkTable.UpdateLinkTable(idxLink + 1, protocols.MBUS.JalvirixMbus.GetExternalIdx(mBusCode, deviceIndex));
            }

            // Modbus pass. Each Modbus object at position i is linked from its BACnet twin's index
            // plus 1. Virtual rows are also linked from the matching device or bus status field
            // plus 1, and real rows from their M-Bus twin's ExternalID plus 1.
            for (int i = 0; i < mExtraMBS.EnabledMbsObjects.Count; i++)
            {
                int idx;
                int idxLink;

                if (mExtraMBS.EnabledMbsObjects[i].isVirtual)
                {
                    idx = mInternal._enabledBacObjects.FindIndex(x => x.ConfigID == mExtraMBS.EnabledMbsObjects[i].configID);
                    idxLink = mInternal._enabledBacObjects[idx].ExternalID;
                    mLinkTable.UpdateLinkTable(idxLink + 1, i);

                    idx = mExternal._enabledMbusErrorObjects.FindIndex(x => x.ConfigID == mExtraMBS.EnabledMbsObjects[i].configID);
                    int deviceIndex = mExternal._enabledMbusErrorObjects[idx].DeviceIndex;
                    protocols.MBUS.MbusCode mBusCode = mExternal._enabledMbusErrorObjects[idx].Code;
                    if (deviceIndex == 255)
                        deviceIndex = -1;
                    if (deviceIndex != -1)
                    {
                        switch (mBusCode)
                        {
                            case protocols.MBUS.MbusCode.COMM_ERR:
                                idxLink = mExternal._enabledDevices[deviceIndex].IdxCommError;
                                mLinkTable.UpdateLinkTable(idxLink + 1, i);
                                break;

                            case protocols.MBUS.MbusCode.BUS_ACTIVITY:
                                break;

                            case protocols.MBUS.MbusCode.CONT_POLLING:
                                break;

                            case protocols.MBUS.MbusCode.FORCE_BUS_READ:
                                break;

                            case protocols.MBUS.MbusCode.DEV_FORCE_READ:
                                idxLink = mExternal._enabledDevices[deviceIndex].IdxForceDevReading;
                                mLinkTable.UpdateLinkTable(idxLink + 1, i);
                                break;

                            case protocols.MBUS.MbusCode.DEV_STATUS:
                                idxLink = mExternal._enabledDevices[deviceIndex].IdxStatus;
                                mLinkTable.UpdateLinkTable(idxLink + 1, i);
                                break;
                        }
                    }
                    else
                    {
                        switch (mBusCode)
                        {

                            case protocols.MBUS.MbusCode.COMM_ERR:
                                idxLink = mExternal.idxCommErr;
                                mLinkTable.UpdateLinkTable(idxLink + 1, i);
                                break;

                            case protocols.MBUS.MbusCode.BUS_ACTIVITY:
                                idxLink = mExternal.idxBusActivity;
                                mLinkTable.UpdateLinkTable(idxLink + 1, i);
                                break;

                            case protocols.MBUS.MbusCode.CONT_POLLING:
                                idxLink = mExternal.idxContPolling;
                                mLinkTable.UpdateLinkTable(idxLink + 1, i);
                                break;

                            case protocols.MBUS.MbusCode.FORCE_BUS_READ:
                                idxLink = mExternal.idxForceBusReading;
                                mLinkTable.UpdateLinkTable(idxLink + 1, i);
                                break;
                        }
                    }
                }
                else
                {

                    idx = mInternal._enabledBacObjects.FindIndex(x => x.ConfigID == mExtraMBS.EnabledMbsObjects[i].configID);
                    idxLink = mInternal._enabledBacObjects[idx].ExternalID;
                    mLinkTable.UpdateLinkTable(idxLink + 1, i);

                    idx = mExternal._enabledMbusObjects.FindIndex(x => x.ConfigID == mExtraMBS.EnabledMbsObjects[i].configID);
                    idxLink = mExternal._enabledMbusObjects[idx].ExternalID;
                    mLinkTable.UpdateLinkTable(idxLink + 1, i);

                }

            }
            #endregion

            #region "BAC PARAMETERS"

            // The BACnet tables are rebuilt last. CreateConversionsTable runs a second time here,
            // so activeConversions and every ConversionID are recomputed after all the sorting.
            mInternal.ncProcIdGenerator = 0;
            mInternal.CreateAlarmFaultTables();
            this.CreateConversionsTable();
            mInternal.CreateStatesTable();

            #endregion

        }
        /// <summary>
        /// Clears the link table and creates two link items for each enabled BACnet, M-Bus and
        /// Modbus object, for each device status field and for each bus-wide field. The index
        /// returned for the first item replaces the stored ExternalID or field, and the matching
        /// use-link-tables flag is set. The arguments differ by kind: BACnet items use 1 then 2,
        /// M-Bus and status items 0 then 2, Modbus items 0 then 1.
        /// </summary>
        private void CreateLinkTables()
        {
            mLinkTable.ClearTable();

            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                int idxLink;

                protocols.BAC.BACNetSrvObject bacObject = new protocols.BAC.BACNetSrvObject(mInternal._enabledBacObjects[i]);
                bacObject.UseLinkTables = true;
                idxLink = mLinkTable.CreateNewLinkItem(1, bacObject.ExternalID, bacObject.ConversionID, false);

                mLinkTable.CreateNewLinkItem(2, bacObject.ExternalID, 255, true);
                bacObject.ExternalID = idxLink;
                mInternal._enabledBacObjects[i] = bacObject;
            }

            for (int i = 0; i < mExternal._enabledMbusObjects.Count; i++)
            {
                short idxLink;

                protocols.MBUS.MbusObject mBusObject = new protocols.MBUS.MbusObject(mExternal._enabledMbusObjects[i]);
                mBusObject.UseLinkTables = true;
                // The returned index is cast to short, so the table must stay within short range.
                idxLink = (short)mLinkTable.CreateNewLinkItem(0, mBusObject.ExternalID, mBusObject.ConversionID, false);

                mLinkTable.CreateNewLinkItem(2, mBusObject.ExternalID, mBusObject.ConversionID, true);
                mBusObject.ExternalID = (short)idxLink;
                mExternal._enabledMbusObjects[i] = mBusObject;
            }

            // Devices are updated in place through the list element, while objects above are
            // rebuilt and reassigned. Status items pass 255 for both calls.
            for (int i = 0; i < mExternal._enabledDevices.Count; i++)
            {
                mExternal._enabledDevices[i].UseLinkTables = true;

                short idxLink = (short)mLinkTable.CreateNewLinkItem(0, mExternal._enabledDevices[i].IdxCommError, 255, false);
                mLinkTable.CreateNewLinkItem(2, mExternal._enabledDevices[i].IdxCommError, 255, true);
                mExternal._enabledDevices[i].IdxCommError = (short)idxLink;

                idxLink = (short)mLinkTable.CreateNewLinkItem(0, mExternal._enabledDevices[i].IdxStatus, 255, false);
                mLinkTable.CreateNewLinkItem(2, mExternal._enabledDevices[i].IdxStatus, 255, true);
                mExternal._enabledDevices[i].IdxStatus = (short)idxLink;

                idxLink = (short)mLinkTable.CreateNewLinkItem(0, mExternal._enabledDevices[i].IdxForceDevReading, 255, false);
                mLinkTable.CreateNewLinkItem(2, mExternal._enabledDevices[i].IdxForceDevReading, 255, true);
                mExternal._enabledDevices[i].IdxForceDevReading = (short)idxLink;
            }


            // The four bus-wide fields get the same two-item treatment as device status fields,
            // each with its own use-link-tables flag.
            short mModbusIndexError;
            mExternal.useLinkTables_idxBusActivity = true;
            mModbusIndexError = (short)mLinkTable.CreateNewLinkItem(0, mExternal.idxBusActivity, 255, false);
            mLinkTable.CreateNewLinkItem(2, mExternal.idxBusActivity, 255, true);
            mExternal.idxBusActivity = (short)mModbusIndexError;


            mExternal.useLinkTables_idxCommErr = true;
            mModbusIndexError = (short)mLinkTable.CreateNewLinkItem(0, mExternal.idxCommErr, 255, false);
            mLinkTable.CreateNewLinkItem(2, mExternal.idxCommErr, 255, true);
            mExternal.idxCommErr = (short)mModbusIndexError;


            mExternal.useLinkTables_idxContPolling = true;
            mModbusIndexError = (short)mLinkTable.CreateNewLinkItem(0, mExternal.idxContPolling, 255, false);
            mLinkTable.CreateNewLinkItem(2, mExternal.idxContPolling, 255, true);
            mExternal.idxContPolling = (short)mModbusIndexError;

            mExternal.useLinkTables_idxForceBusReading = true;
            mModbusIndexError = (short)mLinkTable.CreateNewLinkItem(0, mExternal.idxForceBusReading, 255, false);
            mLinkTable.CreateNewLinkItem(2, mExternal.idxForceBusReading, 255, true);
            mExternal.idxForceBusReading = (short)mModbusIndexError;


            for (int i = 0; i < mExtraMBS.EnabledMbsObjects.Count; i++)
            {
                short idxLink;

                protocols.MB.MbsObject mbsObject = new protocols.MB.MbsObject(mExtraMBS.EnabledMbsObjects[i]);
                mbsObject.useLinkTables = true;
                idxLink = (short)mLinkTable.CreateNewLinkItem(0, mbsObject.externalID,255, false);

                mLinkTable.CreateNewLinkItem(1, mbsObject.externalID, mbsObject.conversionID, true);
                mbsObject.externalID = (short)idxLink;
                mExtraMBS.EnabledMbsObjects[i] = mbsObject;
            }


        }
        /// <summary>
        /// Builds a Modbus slave entry mirroring one BACnet object. Objects for which ObjectIsInput
        /// is true get mode 0 and all others mode 2; the unit ID is 255 and the name is empty.
        /// FormatExtra 0 gives 16 characters and naming mode 0, any other value gives
        /// MAX_LENGTH_STRING (32) and naming mode 3. The returned object is built with new from the
        /// last MbsObjects entry, so it is a separate object from the list entry.
        /// </summary>
        private protocols.MB.MbsObject CreateMBSObjectExtra(protocols.BAC.BACNetSrvObject bacObject, int register)
        {
            int numChar = 16;
            int _namingMode = 0;
            int _register = register;
            int _unitID = 255;
            int _modeRW;

            if (protocols.BAC.JalvirixBACnet.ObjectIsInput(bacObject))
            {
                _modeRW = 0;
            }
            else
            {
                _modeRW = 2;
            }

            if (mExtraMBS.FormatExtra == 0)
            {
                numChar = 16;
                _namingMode = 0;
            }
            else
            {
                numChar = MAX_LENGTH_STRING;
                _namingMode = 3;
            }

            mExtraMBS.CreateMBSObject(bacObject.ConfigID, bacObject.ExternalID, "", bacObject.Active, numChar, _namingMode, _register, _unitID, _modeRW, bacObject.IsFixed, bacObject.IsVirtual, bacObject.IsGeneral, bacObject.ConversionID, false);

            return new protocols.MB.MbsObject(mExtraMBS.MbsObjects.Last());
        }
        /// <summary>
        /// Gives each enabled BACnet object that has an M-Bus twin an ExternalID of 32768 plus the
        /// twin's sorted position. The twin's ExternalID is an ID-table position whose objectID
        /// finds the BACnet object. For example, M-Bus position 3 with ExternalID 7 gives the
        /// BACnet object of table entry 7 the ExternalID 32771. Twins with ExternalID -1 are
        /// skipped.
        /// </summary>
        private void UpdateBACNetIndexes()
        {
            for (int i = 0; i < mExternal._enabledMbusObjects.Count; i++)
            {

                int idx = mExternal._enabledMbusObjects[i].ExternalID;
                if (idx != -1)
                {
                    int objId = mInternal._bacObjectIdTable[idx].objectID;
                    protocols.BAC.BACNetSrvObject bacObject = new protocols.BAC.BACNetSrvObject(mInternal._enabledBacObjects.Find(x => x.ObjectID == objId));
                    bacObject.ExternalID = 32768 + i;
                    int idxBacObject = mInternal._enabledBacObjects.FindIndex(x => x.ObjectID == objId);
                    mInternal._enabledBacObjects[idxBacObject] = bacObject;
                }
            }

        }
        /// <summary>
        /// Rebuilds activeConversions and activeMappings from empty lists and gives every enabled
        /// object a ConversionID. That ID is 255 when the object has no conversions, otherwise the
        /// index returned by CreateConversionList, which adds to the shared list. It reads only the
        /// enabled lists, so it is meaningful only after they have been built.
        /// </summary>
        private void CreateConversionsTable()
        {
            #region "Conversiones Tabla"
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLut>();

            //BAC
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                int filterOpIdx = 255;
                // Since && binds tighter than ||, this reads as (not input and has filters) or has
                // operations. An input object gets a conversion only from operations, so an input
                // with one filter and no operations keeps 255.
                if (!protocols.BAC.JalvirixBACnet.ObjectIsInput(mInternal._enabledBacObjects[i]) && mInternal._enabledBacObjects[i].FilterIDs.Count > 0 || mInternal._enabledBacObjects[i].OperationIDs.Count > 0)
                {
                    filterOpIdx = JalvirixConversion.CreateConversionList(mInternal._enabledBacObjects[i].FilterIDs, mInternal._enabledBacObjects[i].OperationIDs, this.mFilters, this.mOperations, activeConversions);
                }
                protocols.BAC.BACNetSrvObject bacObject = new protocols.BAC.BACNetSrvObject(mInternal._enabledBacObjects[i]);
                bacObject.ConversionID = (short)filterOpIdx;
                mInternal._enabledBacObjects[i] = bacObject;
            }

            //MBUS
            for (int i = 0; i < mExternal._enabledMbusObjects.Count; i++)
            {
                int filterOpIdx = 255;
                if (mExternal._enabledMbusObjects[i].FilterIDs.Count > 0 || mExternal._enabledMbusObjects[i].OperationIDs.Count > 0)
                {
                    filterOpIdx = JalvirixConversion.CreateConversionList(mExternal._enabledMbusObjects[i].FilterIDs, mExternal._enabledMbusObjects[i].OperationIDs, this.mFilters, this.mOperations, activeConversions);
                }

                protocols.MBUS.MbusObject mBusObject = new protocols.MBUS.MbusObject(mExternal._enabledMbusObjects[i]);
                mBusObject.ConversionID = (short)filterOpIdx;
                mExternal._enabledMbusObjects[i] = mBusObject;

            }
            #endregion
        }
        #endregion


        /// <summary>
        /// Sorts _bacObjects by ConfigID. _mbusObjects is not touched here.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";

            try
            {
                mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                messageError = Resources.error_postXBLActions;
                return false;
            }
        }
        /// <summary>
        /// Expects the BACnet node at index 2 and the M-Bus node at index 3 of the XBL list. A
        /// shorter list, or elements that are not XblNode, end in the catch, which logs and returns
        /// false.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XblElement> XBLInfo)
        {
            try
            {
                mInternal.UpdateBACNetParametersFromXBL((XblNode)XBLInfo[2]);
                mExternal.UpdateMBUSParametersFromXBL((XblNode)XBLInfo[3]);
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("UpdateProjectParametersFromXBL", ex);
                return false;
            }

        }
        /// <summary>
        /// The license text must be numeric; non-numeric text throws FormatException, which is not
        /// caught here. The values 10, 20, 50, 60 and 120 set that many devices with 25 objects per
        /// device, from 250 up to 3000, as the same cap on both sides. Any other number sets -1,
        /// which CheckLicense treats as no limit.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {

            int idxComboBox = Convert.ToInt32(appLicense);
            if (licenseType == 0)
            {
                switch (idxComboBox)
                {
                    case 10:
                        mExternal.maxDevices = 10;
                        mInternal.maxObjects = 250;
                        mExternal.maxObjects = 250;
                        break;
                    case 20:
                        mExternal.maxDevices = 20;
                        mInternal.maxObjects = 500;
                        mExternal.maxObjects = 500;
                        break;
                    case 50:
                        mExternal.maxDevices = 50;
                        mInternal.maxObjects = 1250;
                        mExternal.maxObjects = 1250;
                        break;
                    case 60:
                        mExternal.maxDevices = 60;
                        mInternal.maxObjects = 1500;
                        mExternal.maxObjects = 1500;
                        break;
                    case 120:
                        mExternal.maxDevices = 120;
                        mInternal.maxObjects = 3000;
                        mExternal.maxObjects = 3000;
                        break;
                    default:
                        mExternal.maxDevices = -1;
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }
        /// <summary>
        /// Uses the same table, keyed by selectedIndex. For other values the limits are first set
        /// to -1; when a device license string is given, it is then applied through
        /// UpdateProjectLicense.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case 10:
                    mExternal.maxDevices = 10;
                    mInternal.maxObjects = 250;
                    mExternal.maxObjects = 250;
                    break;
                case 20:
                    mExternal.maxDevices = 20;
                    mInternal.maxObjects = 500;
                    mExternal.maxObjects = 500;
                    break;
                case 50:
                    mExternal.maxDevices = 50;
                    mInternal.maxObjects = 1250;
                    mExternal.maxObjects = 1250;
                    break;
                case 60:
                    mExternal.maxDevices = 60;
                    mInternal.maxObjects = 1500;
                    mExternal.maxObjects = 1500;
                    break;
                case 120:
                    mExternal.maxDevices = 120;
                    mInternal.maxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    break;

                default:
                    mExternal.maxDevices = -1;
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                    if (deviceLicense != null)
                    {
                        this.UpdateProjectLicense(deviceLicense);
                        return;
                    }
                    break;
            }
        }

        /// <summary>
        /// Counts active BACnet objects over the whole list, including virtual rows and rows on
        /// disabled devices. CheckLicense, by contrast, counts only rows on enabled devices.
        /// </summary>
        public override int GetActiveSignals()
        {
            int counter = 0;
            foreach (QuameTix.Protocols.BAC.BACNetSrvObject bacObject in mInternal._bacObjects)
            {
                if (bacObject.Active) counter++;
            }
            return counter;
        }
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Summary text for the license values 10, 20, 60 and 120. Any other number gives "-", and
        /// non-numeric text throws FormatException.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            switch (Convert.ToInt32(license))
            {
                case 10:
                    return "Max Obj=250 / Max MBUS Meters=10";
                case 20:
                    return "Max Obj=500 / Max MBUS Meters=20";
                case 60:
                    return "Max Obj=1500 / Max MBUS Meters=60";
                case 120:
                    return "Max Obj=3000 / Max MBUS Meters=120";
                default:
                    return "-";
            }
        }

        #region "PROTOCOL EVENTS"
        /// <summary>
        /// These forwarding handlers replace the protocol object with an empty string as sender,
        /// except UpdateThisSignal and AutoEnumRegistersHandler. UpdateThisSignal passes its sender
        /// on as a CellModificationModel, so any other sender type throws InvalidCastException.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModificationModel cell = (CellModificationModel)sender;
            UpdateThisSignalGridView(cell, e);
        }
        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave("", e);
        }
        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler(sender, e);
        }

        #endregion

        #region "DISPLAY INFORMATION"
        /// <summary>
        /// The row number is cell 0 minus 1, because cell 0 holds the one-based config ID; "5"
        /// addresses index 4. The type cell's ReadOnly takes BacTypeEnabled's result, so the type
        /// is locked for every code except FORCE_BUS_READ, CONT_POLLING and DEV_FORCE_READ. Fixed
        /// or virtual rows also lock the M-Bus device, code and register cells and the cell right
        /// after the M-Bus columns.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            int rowNumber = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;


            dataGridViewRow.Cells[mInternal.COL_BACTYPE].ReadOnly = BacTypeEnabled(rowNumber);
            if (mInternal.autoBacName)
            {
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = true;
            }
            else
            {
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = false;
            }
            if (mInternal._bacObjects[rowNumber].IsFixed || mInternal._bacObjects[rowNumber].IsVirtual)
            {
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DEVICE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_CODE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_REGISTER].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.columnsCount].ReadOnly = true;
            }
            return dataGridViewRow;

        }
        private bool BacTypeEnabled(int objectIndex)
        {
            bool result;
            QuameTix.Protocols.MBUS.MbusCode mbusCode = mExternal._mbusObjects[objectIndex].Code;
            switch (mbusCode)
            {
                case QuameTix.Protocols.MBUS.MbusCode.FORCE_BUS_READ:
                case QuameTix.Protocols.MBUS.MbusCode.CONT_POLLING:
                case QuameTix.Protocols.MBUS.MbusCode.DEV_FORCE_READ:
                    result = false;
                    break;
                case QuameTix.Protocols.MBUS.MbusCode.BUS_ACTIVITY:
                default:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Builds one grid row per object, up to mInternal.objectsCount: BACnet cells first, then
        /// M-Bus cells, then the two conversion cells. General rows and virtual rows get their own
        /// back colors. Rows on disabled devices get the disabled fore color. Any exception returns
        /// false with rows set to null and the exception text appended to the message.
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            List<DataGridViewRow> rowsResult = new List<DataGridViewRow>();

            try
            {
                for(int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow dataGridViewRowResult = new DataGridViewRow();


                    mInternal.PopulateRow(ref dataGridViewRowResult,i, GetBACTypesList(i));
                    mExternal.PopulateRow(ref dataGridViewRowResult, i);
                    this.PopulateExtraParameters(ref dataGridViewRowResult, i);
                    CheckThisRowSpecific(dataGridViewRowResult, -1);

                    Color defaultColor;
                    if (!mExternal.IsEnabledDevice(mExternal._mbusObjects[i]))
                    {
                        defaultColor = JalvirixColors.FORE_CELL_DISABLED;
                    }
                    else
                    {
                        defaultColor = JalvirixColors.FORE_CELL_ENABLED;
                    }



                    foreach (DataGridViewCell cell in dataGridViewRowResult.Cells)
                    {
                        if (mInternal._bacObjects[i].IsGeneral)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        }
                        else if (mInternal._bacObjects[i].IsVirtual)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else
                        {
                            // Cell 1 is read as a boolean. Ordinary rows where it is false keep
                            // whatever back color the protocol sides set.
                            if (Convert.ToBoolean(dataGridViewRowResult.Cells[1].Value))
                            {
                                cell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;
                            }

                        }

                        cell.Style.ForeColor = defaultColor;

                    }
                    rowsResult.Add(dataGridViewRowResult);
  
                    ApplyRowVisualization(dataGridViewRowResult, i);


                }
            }
            catch (Exception ex)
            {
                errorMessage = Resources.message_errorDataGrid + ex.Message;
                rows = null;
                return false;
            }
            rows = rowsResult;
            errorMessage = "";
            return true;
        }
        /// <summary>
        /// Lists the BACnet types offered for a row in analog, binary, multistate order.
        /// FORCE_BUS_READ, CONT_POLLING and DEV_FORCE_READ rows get six types, without AI, BI and
        /// MI; every other code gets all nine.
        /// </summary>
        private List<protocols.BAC.BacnetType> GetBACTypesList(int i)
        {
            bool includeInputSignals = true;
            QuameTix.Protocols.MBUS.MbusCode mbusCode = mExternal._mbusObjects[i].Code;
            switch (mbusCode)
            {
                case QuameTix.Protocols.MBUS.MbusCode.FORCE_BUS_READ:
                case QuameTix.Protocols.MBUS.MbusCode.CONT_POLLING:
                case QuameTix.Protocols.MBUS.MbusCode.DEV_FORCE_READ:
                    includeInputSignals = false;
                    break;
                case QuameTix.Protocols.MBUS.MbusCode.BUS_ACTIVITY:
                default:
                    break;
            }

            List<protocols.BAC.BacnetType> bacTypes = new List<protocols.BAC.BacnetType>();
            if (includeInputSignals)
            {
                bacTypes.Add(protocols.BAC.BacnetType.AI);
            }
            bacTypes.Add(protocols.BAC.BacnetType.AO);
            bacTypes.Add(protocols.BAC.BacnetType.AV);
            if (includeInputSignals)
            {
                bacTypes.Add(protocols.BAC.BacnetType.BI);
            }
            bacTypes.Add(protocols.BAC.BacnetType.BO);
            bacTypes.Add(protocols.BAC.BacnetType.BV);
            if (includeInputSignals)
            {
                bacTypes.Add(protocols.BAC.BacnetType.MI);
            }
            bacTypes.Add(protocols.BAC.BacnetType.MO);
            bacTypes.Add(protocols.BAC.BacnetType.MV);
            return bacTypes;
        }

        /// <summary>
        /// Builds rows from the BACnet, M-Bus and Modbus sides. A row is kept only when its cell
        /// count equals the sum of the three column counts, so any row that a side filled short is
        /// left out. On any exception the error is logged, a message box is shown over the first
        /// open form, and an empty list is returned.
        /// </summary>
        public override List<DataGridViewRow> PopulateSummaryGridView()
        {
            Exception ex = null;

            List<DataGridViewRow> rows = new List<DataGridViewRow>();

            try
            {
                for (int i = 0; i < mInternal.objectsCount; i++)
                {

                    DataGridViewRow dataGridViewRowResult = new DataGridViewRow();

                    mInternal.PopulateRow(ref dataGridViewRowResult, i, GetBACTypesList(i));
                    mExternal.PopulateRow(ref dataGridViewRowResult, i);
                    mExtraMBS.PopulateExtraRow(ref dataGridViewRowResult, i);


                    if (dataGridViewRowResult.Cells.Count == mInternal.columnsCount + mExternal.columnsCount + mExtraMBS.columnsCount)
                    {

                        foreach (DataGridViewCell cell in dataGridViewRowResult.Cells)
                        {
                            {
                                // Rows whose cell 1 is true get a white background; the other rows
                                // keep their default style.
                                if (Convert.ToBoolean(dataGridViewRowResult.Cells[1].Value))
                                {
                                    cell.Style.BackColor = Color.White;
                                }

                            }
                        }



                        rows.Add(dataGridViewRowResult);
                    }

                }
            }
            catch (Exception e)
            {
                ex = e;
            }
            if (ex != null)
            {
                JalvirixLog.WriteError(Resources.message_errorDataGrid, ex);
                MetroMessageBox.Show(Application.OpenForms[0], Resources.message_errorDataGrid + ex.Message, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                rows.Clear();
            }

            return rows;
        }
        /// <summary>
        /// Adds a conversion text cell and a button cell showing "Enabled" or "-". Clicking the
        /// button opens the conversion dialog for the row, writes any saved results back into both
        /// object lists, and updates the text cell one column to the left of the selected cell.
        /// Virtual rows get a read-only button.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell cell2 = new DataGridViewTextButtonCell();
            DataGridViewCell cell3 = new DataGridViewTextBoxCell();

            cell3.Value = "";

            cell2 = new DataGridViewTextButtonCell
            {
                ButtonClickHandler = delegate (object o, TextButton.TextButtonEventArgs e)
                {
                    Control txtBtn = (Control)o;
                    DataGridViewCell cell1;
                    // The cast requires the button control's parent's parent to be the
                    // DataGridView. The captured i is then overwritten from cell 0 of the first
                    // selected cell's row, converted from one-based to zero-based.
                    var v = (DataGridView)txtBtn.Parent.Parent;
                    cell1 = v.SelectedCells[0];
                    i = Convert.ToInt32(cell1.OwningRow.Cells[0].Value) - 1;
                    DataGridViewCell convCell = ((DataGridView)txtBtn.Parent.Parent).Rows[i].Cells[cell1.ColumnIndex - 1];

                    ConversionObject internalConversionObject = JalvirixConversion.GetConversionObject(mInternal._bacObjects[i]);
                    ConversionObject externalConversionObject = JalvirixConversion.GetConversionObject(mExternal._mbusObjects[i]);
                    using (frmSelectConversion frmselconv = new frmSelectConversion(mFilters, mOperations, internalConversionObject, externalConversionObject, Internal_Protocol.BACNET, External_Protocol.MBUS, mInternal._MAPTables, mInternal._bacObjects[i].MapIndex, protocols.BAC.JalvirixBACnet.ObjectIsMultistate(mInternal._bacObjects[i])))
                    {

                        frmselconv.ShowDialog();
                        if (frmselconv.saveResults)
                        {
                            mInternal._bacObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._bacObjects[i], frmselconv.InternalObject, frmselconv.MAPIndex);
                            mExternal._mbusObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._mbusObjects[i], frmselconv.ExternalObject);


                            // The text cell is filled when either side has any filter or
                            // operation, or when a MAP index is set on a multistate object;
                            // otherwise it is cleared.
                            if (frmselconv.InternalObject.filterIDs.Count != 0 || frmselconv.InternalObject.operationIDs.Count != 0 ||
                                frmselconv.ExternalObject.filterIDs.Count != 0 || frmselconv.ExternalObject.operationIDs.Count != 0 ||
                                (frmselconv.MAPIndex != -1 && protocols.BAC.JalvirixBACnet.ObjectIsMultistate(mInternal._bacObjects[i])))
                            {
                                convCell.Value = JalvirixConversion.CreateStringFromConversions(frmselconv.InternalObject.filterIDs, frmselconv.InternalObject.operationIDs,
                                        frmselconv.ExternalObject.filterIDs, frmselconv.ExternalObject.operationIDs, frmselconv.MAPIndex);
                                e.Text = "Enabled";
                            }
                            else
                            {
                                convCell.Value = "";
                                e.Text = "-";
                            }




                            // UpdateNeedSave fires only when the dialog saved its results.
                            // e.Handled is set in every case.
                            UpdateNeedSave("", e);
                        }
                    }

                    e.Handled = true;
                }
            };

            // Unlike the click handler, the initial state counts any MapIndex other than -1,
            // whether or not the object is multistate.
            if (mInternal._bacObjects[i].FilterIDs.Count != 0 || mInternal._bacObjects[i].OperationIDs.Count != 0
                || mExternal._mbusObjects[i].FilterIDs.Count != 0 || mExternal._mbusObjects[i].OperationIDs.Count != 0
                || mInternal._bacObjects[i].MapIndex != -1)
            {
                cell3.Value = JalvirixConversion.CreateStringFromConversions(mInternal._bacObjects[i].FilterIDs, mInternal._bacObjects[i].OperationIDs,
                    mExternal._mbusObjects[i].FilterIDs, mExternal._mbusObjects[i].OperationIDs, mInternal._bacObjects[i].MapIndex);
                cell2.Value = "Enabled";
            }
            else
            {
                cell2.Value = "-";
            }


            row.Cells.Add(cell3);
            row.Cells.Add(cell2);

            if (mInternal._bacObjects[i].IsVirtual)
            {
                cell2.ReadOnly = true;
            }
        }
        #endregion

        #region "ROW MODIFICATION"

        /// <summary>
        /// Splits a grid row by the column counts of the two sides and saves each part on its own
        /// side under the config ID from cell 0 minus 1. Each cell is cloned and its value is set
        /// explicitly on the clone, so the saved rows hold no cells of the grid row.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {


            DataGridViewRow row = new DataGridViewRow();
            int configId = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;


            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                row.Cells.Add(cell);
            }
            mInternal.SaveThisRow(row, configId);
            row = new DataGridViewRow();
            for (int i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                row.Cells.Add(cell);
            }
            mExternal.SaveThisRow(row, configId);
        }
        /// <summary>
        /// With indexRow -1 or an empty list, a default pair is appended to both lists with
        /// ConfigID equal to the old count: BACnet AI with unit index 95, M-Bus MEASURE on device
        /// 255 with register 0. A populated row is then returned. Otherwise IncrementIdxConfig runs
        /// on both sides, the pair takes indexRow's ConfigID plus 1, both lists are re-sorted by
        /// ConfigID, and an empty row is returned.
        /// </summary>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            DataGridViewRow dataGridViewRowResult = new DataGridViewRow();

            if (indexRow == -1 || mInternal._bacObjects.Count == 0)
            {
                    
                    mInternal.CreateBacNetObject("", QuameTix.Protocols.BAC.BacnetType.AI, false, 95, 255, -1, -1, mInternal._bacObjects.Count,
                        mInternal._bacObjects.Count, false, false, -1, -1, false, "", -1, false);
                    mInternal.objectsCount++;
                    mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, 255, QuameTix.Protocols.MBUS.MbusCode.MEASURE, 0, false, false, false);
                    mExternal.objectsCount++;

                    dataGridViewRowResult = new DataGridViewRow();
                    mInternal.PopulateRow(ref dataGridViewRowResult, mExternal.objectsCount - 1, GetBACTypesList(mExternal.objectsCount - 1));
                    mExternal.PopulateRow(ref dataGridViewRowResult, mInternal.objectsCount - 1);
                    this.PopulateExtraParameters(ref dataGridViewRowResult, mInternal.objectsCount - 1);

                   


            }
            else
            {
                mInternal.IncrementIdxConfig(indexRow, 1);
                mExternal.IncrementIdxConfig(indexRow, 1);
                // ConfigID is read after IncrementIdxConfig. For example, a row with ConfigID 3
                // makes the new pair 4.
                int newConfigId = ((protocols.BAC.BACNetSrvObject)mInternal._bacObjects[indexRow]).ConfigID + 1;

                mInternal.CreateBacNetObject("", QuameTix.Protocols.BAC.BacnetType.AI, false, 95, 255, -1, -1, newConfigId,
                        newConfigId, false, false, -1, -1, false, "", -1, false);
                mInternal.objectsCount++;
                mExternal.CreateMBUSObject(newConfigId, newConfigId, 255, QuameTix.Protocols.MBUS.MbusCode.MEASURE, 0, false, false, false);
                mExternal.objectsCount++;

                mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
                mExternal._mbusObjects = mExternal._mbusObjects.OrderBy(o => o.ConfigID).ToList();

                        
            }
            return dataGridViewRowResult;        
        }
        /// <summary>
        /// Inserts count default pairs after indexRow, with ConfigIDs from indexRow's ConfigID plus
        /// 1 upward; ConfigID 3 with count 2 gives 4 and 5. With indexRow -1 nothing is created.
        /// </summary>
        public override void CreateRows(int count, int indexRow = -1)
        {
            if (indexRow != -1)
            {
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);
                int newConfigId = ((protocols.BAC.BACNetSrvObject)mInternal._bacObjects[indexRow]).ConfigID + 1;


                for (int i = newConfigId; i < newConfigId + count; i++)
                {
                    mInternal.CreateBacNetObject("", QuameTix.Protocols.BAC.BacnetType.AI, false, 95, 255, -1, -1, i,
                     i, false, false, -1, -1, false, "", -1, false);
                    mInternal.objectsCount++;
                    mExternal.CreateMBUSObject(i, i, 255, QuameTix.Protocols.MBUS.MbusCode.MEASURE, 0, false, false, false);
                    mExternal.objectsCount++;
                }

                mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
                mExternal._mbusObjects = mExternal._mbusObjects.OrderBy(o => o.ConfigID).ToList();

            }
        }
        /// <summary>
        /// Removes the pair at index from both lists and renumbers every remaining entry so that
        /// ConfigID and ExternalID equal its list position again. Deleting index 2 of 5 turns
        /// ConfigIDs 3 and 4 into 2 and 3. When several rows are deleted, they must go from the
        /// highest index down so the lower indexes stay valid.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal._bacObjects.RemoveAt(index);
            mExternal._mbusObjects.RemoveAt(index);

            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._mbusObjects.Count;

            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                protocols.BAC.BACNetSrvObject bacObject = new protocols.BAC.BACNetSrvObject(mInternal._bacObjects[i]);
                bacObject.ConfigID = (short)i;
                bacObject.ExternalID = (short)i;
                mInternal._bacObjects[i] = bacObject;
            }

            for (int i = 0; i < mExternal._mbusObjects.Count; i++)
            {
                protocols.MBUS.MbusObject mbusObject = new protocols.MBUS.MbusObject(mExternal._mbusObjects[i]);
                mbusObject.ConfigID = (short)i;
                mbusObject.ExternalID = (short)i;
                mExternal._mbusObjects[i] = mbusObject;
            }



        }
        /// <summary>
        /// Fixed and virtual rows cannot be removed; all other rows can.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            if (mInternal._bacObjects[index].IsFixed || mInternal._bacObjects[index].IsVirtual)
            {
                return false;
            }

            return true;
        }
        public override bool IsVirtualRow(int index)
        {
            return (mInternal._bacObjects[index].IsVirtual);
        }
        public override bool IsGeneralRow(int index)
        {
            return (mInternal._bacObjects[index].IsGeneral);
        }
        /// <summary>
        /// Rows on enabled devices get black text; all other rows get the disabled color.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(mExternal._mbusObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            return Color.Black;
        }

        /// <summary>
        /// Moves one step and always reports 1. Both sides move the same index, so the lists stay
        /// aligned.
        /// </summary>
        public override int ModifyObjectsPosition(int index, SignalsMove move)
        {
            MoveRowByOne(index, move);
            return 1;
        }

        private void MoveRowByOne(int index, SignalsMove move)
        {
            mInternal.MoveRowByOne(index, move);
            mExternal.MoveRowByOne(index, move);
        }
        #endregion

        #region "CHECK PROJECT"
        /// <summary>
        /// Runs the checks in order and stops at the first failure: at least one enabled object,
        /// BACnet parameters, M-Bus parameters, license limits, then the per-object checks. Success
        /// is decided by firstError still being -1 after CheckObjects, so callers must pass -1 in;
        /// errorMessage then holds "0". CheckLicense also rebuilds _enabledBacObjects as a side
        /// effect.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            errorMessage = "";
            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }
            if (!mInternal.CheckBacNetParams(isDHCP))
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking BACnet parameters";
                return false;
            }
            if (!CheckMBUSParams())
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking MBUS parameters";
                return false;
            }
            if (!CheckLicense(out errorMessage))
            {
                error = ErrorCheckProject.LICENSE;
                return false;
            }
            errorMessage = CheckObjects(ref firstError);
            if (firstError == -1)
            {
                error = ErrorCheckProject.NO_ERROR;
                return true;
            }
            else
            {
                error = ErrorCheckProject.SIGNAL;
                return false;
            }

        }

        /// <summary>
        /// Checks active BACnet objects only. Names must be unique, or with automatic naming the
        /// name-and-prefix pairs must be unique; ObjectIDs must also be unique. Each active object
        /// is then checked by the BACnet side, and non-virtual objects also by the M-Bus side. The
        /// first failure sets firstError and returns a message; "0" means everything passed.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {



            #region Buscar Duplicados

            var activeSignals = mInternal._bacObjects.Where(x => x.Active == true).ToList();
            // M-Bus entries are filtered by looking up their BACnet twin at index ConfigID. The
            // two filtered lists therefore line up only while every ConfigID equals its list
            // position.
            var activeSignals2 = mExternal._mbusObjects.Where(x => mInternal._bacObjects[x.ConfigID].Active == true).ToList();

            var result = from s in activeSignals
                         group s by s.Name into grp
                         from d in grp.Skip(1)
                         select d;
            if (result.Any())
            {
                if (mInternal.autoBacName == true)
                {
                    var result2 = from s in activeSignals
                                 group s by new { s.Name, s.Prefix } into grp
                                 from d in grp.Skip(1)
                                 select d;
                    if (result2.Any())
                    {

                        firstError = (result2.ElementAt(0)).ConfigID;
                        return "Duplicated BAC name";
                    }

                }
                else
                {
                    firstError = result.ElementAt(0).ConfigID;
                    return "Duplicated BAC name";
                }
            }


            // Skip(1) leaves out the first member of each group, so firstError is the ConfigID of
            // the second object sharing an ObjectID. If ConfigIDs 4 and 9 share one ObjectID,
            // firstError becomes 9. The name checks above work the same way.
            result = from s in activeSignals
                     group s by s.ObjectID into grp
                     from d in grp.Skip(1).Take(1)
                     select d;

            if (result.Any())
            {
                firstError = result.ElementAt(0).ConfigID;
                return "Duplicated ObjectId";
            }

            #endregion

            for (int i = 0; i < activeSignals.Count; i++)
            {

                string errorMessage = mInternal.CheckProjectObjects(activeSignals[i], ref firstError);

                if (errorMessage != "0") return errorMessage;

                if (!activeSignals[i].IsVirtual)
                {
                    errorMessage = mExternal.CheckProjectObjects(activeSignals2[i], ref firstError);

                    if (errorMessage != "0") return errorMessage;
                }



            }



            return "0";
        }
        /// <summary>
        /// Drops filter and operation references whose index is past the end of mFilters or
        /// mOperations. Each list is walked backwards, so RemoveAt does not shift entries that have
        /// not been checked yet. With 3 filters left, a reference to index 3 is removed and a
        /// reference to index 2 is kept.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            #region "Updating list object conversions"
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                protocols.BAC.BACNetSrvObject bacObject = new protocols.BAC.BACNetSrvObject(mInternal._bacObjects[i]);

                for (int j = bacObject.FilterIDs.Count; j > 0; j--)
                {
                    if (bacObject.FilterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        bacObject.FilterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = bacObject.OperationIDs.Count; j > 0; j--)
                {
                    if (bacObject.OperationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        bacObject.OperationIDs.RemoveAt(j - 1);
                    }
                }

                mInternal._bacObjects[i] = bacObject;
            }

            for (int i = 0; i < mExternal._mbusObjects.Count; i++)
            {
                protocols.MBUS.MbusObject bacObject = new protocols.MBUS.MbusObject(mExternal._mbusObjects[i]);

                for (int j = bacObject.FilterIDs.Count; j > 0; j--)
                {
                    if (bacObject.FilterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        bacObject.FilterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = bacObject.OperationIDs.Count; j > 0; j--)
                {
                    if (bacObject.OperationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        bacObject.OperationIDs.RemoveAt(j - 1);
                    }
                }

                mExternal._mbusObjects[i] = bacObject;
            }
            #endregion
        }

        /// <summary>
        /// Counts active rows on enabled devices, virtual rows included, and the devices they use:
        /// device i counts when any counted M-Bus row has DeviceIndex i. With a limit of 250
        /// objects, 251 counted rows fail; a limit of -1 is skipped. On success both M-Bus lists
        /// are emptied while _enabledBacObjects keeps its entries. On failure all three lists keep
        /// theirs.
        /// </summary>
        private bool CheckLicense(out string errorMessage)
        {
            mInternal._enabledBacObjects = new List<protocols.BAC.BACNetSrvObject>();
            mExternal._enabledMbusObjects = new List<protocols.MBUS.MbusObject>();
            mExternal._enabledDevices = new List<protocols.MBUS.MbusDevice>();

            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if (mInternal._bacObjects[i].Active && mExternal.IsEnabledDevice(mExternal._mbusObjects[i]) == true)
                {
                    protocols.BAC.BACNetSrvObject bacObject = new protocols.BAC.BACNetSrvObject(mInternal._bacObjects[i]);
                    bacObject.ExternalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(bacObject);
                    // The M-Bus entry is added as it is, without building a new object or changing
                    // its ExternalID.
                    mExternal._enabledMbusObjects.Add(mExternal._mbusObjects[i]);
                }
            }

            for (int i = 0; i < mExternal._mbusDevices.Count; i++)
            {
                if (mExternal._enabledMbusObjects.FindIndex(x => x.DeviceIndex == i) != -1)
                {
                    mExternal._enabledDevices.Add(mExternal._mbusDevices[i]);
                }
            }
            #region "MBUS OBJECTS & DEVICES CHECKS"
            if (mInternal.maxObjects != -1)
            {
                if ((mInternal._enabledBacObjects.Count > mInternal.maxObjects) || (mExternal._enabledMbusObjects.Count > mExternal.maxObjects))
                {
                    errorMessage = Resources.error_maxObjects + mInternal.maxObjects;
                    return false;
                }
            }

            if (mExternal.maxDevices != -1)
            {
                if (mExternal._enabledDevices.Count > mExternal.maxDevices)
                {
                    errorMessage = Resources.error_mbus_maxDevices + mExternal.maxDevices;
                    return false;
                }
            }
            #endregion
            mExternal._enabledMbusObjects.Clear();
            mExternal._enabledDevices.Clear();

            errorMessage = "";
            return true;


        }
        private bool CheckMBUSParams()
        {

            return true;
        }
        #endregion

        #region "Specific forms"
        /// <summary>
        /// Subscribes this project's handlers to the signals tab and sets the automatic-name
        /// checkbox from the current setting. Every call adds one more subscription.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.AutoBacNameEnabledChanged += UpdateAutoBacName;
            control.AutoEnumBacInstance += AutoEnumBacInstance;
            ((CheckBox)control.cb_autoBacName).Checked = mInternal.autoBacName;
            control.AutoEnumRegister += AutoEnumRegister;
            return control;
        }
        /// <summary>
        /// Renames objects when automatic naming is on, then asks the BACnet side to update trend
        /// logs and then schedules. It returns true with a message at the first update that reports
        /// a change, so when trend logs changed, the schedule update does not run on this call.
        /// </summary>
        public override bool RowModificationPostActions(out string changeMessage, Signals_Tab_Utils control = null)
        {
            changeMessage = "";
            if (mInternal.autoBacName == true)
            {
                mInternal.UpdateBacName(true);
            }

            //Update Trend Log associated objects
            if (mInternal._trendLogs.Count > 0)
            {
                if (mInternal.UpdateTrendLogsConfig(mInternal._trendLogs, mInternal._bacObjects))
                {
                    changeMessage = protocols.BAC.Internal.Resources.message_trendLogsModified;
                    return true;
                }
            }

            //Update Scheduller associated objects
            if (mInternal._schedules.Count > 0)
            {
                if (mInternal.UpdateSchedulesConfig(mInternal._schedules, mInternal._bacObjects))
                {
                    changeMessage = protocols.BAC.Internal.Resources.message_schedulesModified;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// sender must be a CheckBox. Its state is stored and names are reapplied with that flag
        /// before the save flag is raised.
        /// </summary>
        public void UpdateAutoBacName(object sender, EventArgs e)
        {
            var cb = (CheckBox)sender;
            mInternal.autoBacName = cb.Checked;

            if (cb.Checked == true)
            {
                mInternal.UpdateBacName(true);
            }
            else
            {
                mInternal.UpdateBacName(false);
            }
            UpdateNeedSave(sender, e);
        }
        /// <summary>
        /// sender must be an AutoEnumStruct carrying the start value and the increment.
        /// </summary>
        public void AutoEnumBacInstance(object sender, EventArgs e)
        {
            var enumStruct = (AutoEnumStruct)sender;
            mInternal.AutoEnumBACInstance(enumStruct.StartIndex, enumStruct.Increment);
            UpdateNeedSave(sender, e);
        }
        /// <summary>
        /// The first event argument holds the selected cells. The M-Bus side receives
        /// mInternal.columnsCount to map grid columns onto its own. No save flag is raised when
        /// AutoEnumRegisters returns false.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            var enumStruct = (AutoEnumStruct)sender;
            var selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            if (!this.mExternal.AutoEnumRegisters(enumStruct.StartIndex, enumStruct.Increment, selectedCells, this.mInternal.columnsCount))
            {
                return;
            }
            UpdateNeedSave(sender, e);

        }

        /// <summary>
        /// Swaps the displayed ID between two rows. Cell 0 and the cell at mInternal.columnsCount
        /// of thisRow take nextRow's cell 0 value, and the same two cells of nextRow take thisRow's
        /// old number as text.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow)
        {
            int configId = Convert.ToInt32(thisRow.Cells[0].Value);
            thisRow.Cells[0].Value = (nextRow.Cells[0].Value);
            thisRow.Cells[mInternal.columnsCount].Value = (nextRow.Cells[0].Value);
            nextRow.Cells[0].Value = configId.ToString();
            nextRow.Cells[mInternal.columnsCount].Value = configId.ToString();
        }


        /// <summary>
        /// The form is used embedded: TopLevel is off and it docks to fill its host. Each call
        /// subscribes the handlers again. LoadExternalForm and LoadExtraMBSForm below follow the
        /// same pattern.
        /// </summary>
        public override Form LoadInternalForm()
        {
            var formInternal = (protocols.BAC.Internal.frmInternalBacnet)GetInternalForm();
            formInternal.UpdateInfo += this.UpdateInfoInternal;
            formInternal.ManageMultistateValues += ManageMultistateValues;
            formInternal.ManageBinaryValues += ManageBinaryValues;
            formInternal.ManageNotificationClass += ManageNotificationClass;
            formInternal.ManageCalendars += ManageCalendars;
            formInternal.ManageSchedulers += ManageSchedulers;
            formInternal.ManageTrendLogs += ManageTrendLogs;
            formInternal.ShowObjectsInfo += ShowObjectsInfo;
            formInternal.TopLevel = false;
            formInternal.AutoScroll = true;
            formInternal.Dock = DockStyle.Fill;

            return formInternal;
        }

        public override Form LoadExternalForm()
        {
            var formExternal = (protocols.MBUS.External.frmExternalMbus)GetExternalForm();
            formExternal.UpdateInfo += this.UpdateInfoExternal;
            formExternal.ModifyDevice += ModifyDevice;
            formExternal.RemoveDevice += RemoveDevice;
            formExternal.AddDevice += AddDevice;
            formExternal.CloneDevice += CloneDevice;
            formExternal.InitializeDevices += InitializeDevices;
            formExternal.StopUpdate += StopUpdate;
            formExternal.ManageTimeouts += ManageTimeouts;
            formExternal.CreateTemplate += CreateTemplate;
            formExternal.AddTemplate += AddTemplate;



            formExternal.TopLevel = false;
            formExternal.AutoScroll = true;
            formExternal.Dock = DockStyle.Fill;

            return formExternal;
        }

        public override Form LoadExtraMBSForm()
        {

            var formExtra = (protocols.MB.Internal.frmInternalMBS)GetExtraForm();

            formExtra.UpdateInfo += UpdateInfoExtraMBS;
            formExtra.ViewSummary += ViewMBSSummary;

            formExtra.TopLevel = false;
            formExtra.AutoScroll = true;
            formExtra.Dock = DockStyle.Fill;
            formExtra.ApplyExtraOptions(1, this.mExtraMBS.FormatExtra);

            return formExtra;
        }

        private Form GetExtraForm()
        {
            return this.mExtraMBS.GetMyForm();
        }

        public override void LoadInternalConfigOptions(Control _form)
        {
            mInternal.LoadFormOptions((Form)_form);

        }
        /// <summary>
        /// Copies the M-Bus settings into the form and rebuilds the device tree under a single root
        /// node, one child per device in list order.
        /// </summary>
        public override void LoadExternalConfigOptions(Control _form)
        {
            var formExternal = (protocols.MBUS.External.frmExternalMbus)_form;
            formExternal.InitializeDevicesArray(mExternal._mbusDevices);
            formExternal.InitializeInternalProtocol(this._internalProtocol);


            // autoCheckNode is set true before the tree is filled and false afterwards, bracketing
            // the check-state changes made from code here.
            formExternal.autoCheckNode = true;

            ((CheckBox)formExternal.cb_contPolling).Checked = mExternal.continousPoll;
            ((CheckBox)formExternal.cb_readOnStart).Checked = mExternal.readOnStart;
            ((CheckBox)formExternal.cb_resetOnStart).Checked = mExternal.resetOnStart;
            ((CheckBox)formExternal.cb_resetSubcode).Checked = mExternal.enableResetSubcode;
            formExternal.nb_pollPeriod.Value = mExternal.timePolling;
            formExternal.cb_baudrate.Text = mExternal.baudrate.ToString();

            formExternal.tv_devices.Nodes.Clear();
            formExternal.tv_devices.Nodes.Add("M-Bus Devices");
            foreach (var device in this.mExternal._mbusDevices)
            {
                TreeNode node1 = this.mExternal.GetDeviceTreeNode(device);
                formExternal.tv_devices.Nodes[0].Nodes.Add(node1);


                // Each device node's own Checked value is copied into the tri-state tree through
                // SetChecked.
                if (node1.Checked) formExternal.tv_devices.SetChecked(node1, TriStateTreeView.CheckState.Checked);
                else formExternal.tv_devices.SetChecked(node1, TriStateTreeView.CheckState.Unchecked);

            }
            formExternal.tv_devices.ExpandAll();



            formExternal.InitializeComms(this._mComm);


            formExternal.autoCheckNode = false;
        }

        public override void LoadExtraConfigOptions(Control _formInternal)
        {
            var formInternal = (protocols.MB.Internal.frmInternalMBS)_formInternal;

            mExtraMBS.LoadFormOptions(formInternal);

        }

        public override string GetExtraTabName()
        {
            return "MBS";
        }
        /// <summary>
        /// Stores the communication object for later LoadExternalConfigOptions calls and hands it
        /// to the form right away.
        /// </summary>
        public override void InitializeExternalComms(V6CommObject commObject, Control _form)
        {
            var formExternal = (protocols.MBUS.External.frmExternalMbus)_form;
            this._mComm = commObject;
            formExternal.InitializeComms(_mComm);
        }
        #endregion
        #region "COV"
        /// <summary>
        /// Strips up to two trailing newline or carriage-return characters, so a line ending in
        /// "\r\n" loses both. Lines starting with "0" go to the BACnet side and all other lines to
        /// the M-Bus side, which does not receive optParam. On any exception, id and value are set
        /// to -1 after logging.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            try
            {
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }





                if (line.StartsWith("0"))
                {
                    this.mInternal.ParseInternalChangeOfValue(line, ref value, ref id, ref optParam);
                }
                else
                {
                    this.mExternal.ParseExternalChangeOfValue(line, ref value, ref id);
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("ParseChangeOfValue", ex);
                id = -1;
                value = -1;
            }

        }

        /// <summary>
        /// Column index 2 selects the BACnet side, with the given priority. Every other column goes
        /// to the M-Bus side, which receives no priority. A failure is logged and returns empty
        /// text.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {

            string updateLine = "";
            try
            {
                if (columnIndex == 2)
                {
                    updateLine = mInternal.CreateInternalUpdateValueLine(value, id, priority);
                }
                else
                {
                    updateLine = mExternal.CreateExternalUpdateValueLine(value, id);
                }

                return updateLine;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message);
                return "";
            }


        }

        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {

            try
            {
                string updateLine;

                if (columnIndex == 2)
                {
                    updateLine = mInternal.CreateInternalAskValueLine(objConfigID);
                }
                else
                {
                    updateLine = mExternal.CreateExternalAskValueLine(objConfigID);
                }

                return updateLine;
            }
            catch (Exception ex)
            {

                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Returns the BACnet line, then the M-Bus line. If either call throws, both lines come
        /// back empty.
        /// </summary>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                string[] updateLines = new string[2] { mInternal.CreateInternalAskValueLine(objConfigID), mExternal.CreateExternalAskValueLine(objConfigID) };
                return updateLines;
            }
            catch (Exception ex)
            {

                string[] updateLines = new string[2] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return updateLines;
            }
        }
        #endregion

        #region "EXCEL UPDATE"
        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }
        public override bool CheckWriteEnabledExternal(int index)
        {

            return mExternal.GetWriteEnabled(index);

        }
        /// <summary>
        /// Imports Excel rows into both lists, either appending when addSignals is true or
        /// replacing every object. The previous lists are saved first; on any failure they are
        /// restored and the failing row number is shown. Each extractor receives the current object
        /// count, which serves as the new entry's config ID.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            mInternal._bacObjectsForRestore = new List<protocols.BAC.BACNetSrvObject>();
            mInternal._bacObjectsForRestore = mInternal._bacObjects.ToList();

            mExternal._mbusObjectsForRestore = new List<protocols.MBUS.MbusObject>();
            mExternal._mbusObjectsForRestore = mExternal._mbusObjects.ToList();

            int i = -1;
            int errorIndex = -1;

            try
            {
                if (addSignals)
                {
                    for (i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // The row number reported on failure is zero-based in append mode and
                        // one-based in replace mode.
                        errorIndex = i;
                        bool isInput = false;
                        bool isMultiState = false;
                        string objectCode = dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_CODE].Value.ToString();
                        string deviceIndex = dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_DEVICE].Value.ToString();
                        // The M-Bus code and device cells decide the flags for both extractors. A
                        // code starting with 1, 2 or 3, or with 0 and device "-", is multistate. A
                        // code starting with 4 or 5, or with 0 and a device, is input. For
                        // example, code 2 gives multistate and code 0 on device 3 gives input.
                        // Other codes set neither flag.
                        if ((objectCode.StartsWith("0") && deviceIndex == "-") || (objectCode.StartsWith("1")) || (objectCode.StartsWith("2")) || (objectCode.StartsWith("3")))
                        {
                            isMultiState = true;
                        }
                        else if ((objectCode.StartsWith("0") && deviceIndex != "-") || objectCode.StartsWith("4") || objectCode.StartsWith("5"))
                        {
                            isInput = true;
                        }
                        protocols.BAC.BACNetSrvObject bacObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, isInput, isMultiState);
                        mInternal._bacObjects.Add(bacObject);
                        mInternal.objectsCount++;


                        protocols.MBUS.MbusObject mbusObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isInput, isMultiState);
                        mExternal._mbusObjects.Add(mbusObject);
                        mExternal.objectsCount++;
                    }
                }
                else
                {
                    mInternal._bacObjects.Clear();
                    mExternal._mbusObjects.Clear();

                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;
                    for (i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        errorIndex = i + 1;
                        bool isInput = false;
                        bool isMultiState = false;

                        string objectCode = dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_CODE].Value.ToString();
                        string deviceIndex = dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_DEVICE].Value.ToString();
                        if ((objectCode.StartsWith("0") && deviceIndex == "-") || (objectCode.StartsWith("1")) || (objectCode.StartsWith("2")) || (objectCode.StartsWith("3")))
                        {
                            isMultiState = true;
                        } else if ((objectCode.StartsWith("0") && deviceIndex != "-") || objectCode.StartsWith("4") || objectCode.StartsWith("5"))
                        {
                            isInput = true;
                        }

                        protocols.BAC.BACNetSrvObject bacObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, isInput, isMultiState);
                        mInternal._bacObjects.Add(bacObject);
                        mInternal.objectsCount++;

                        protocols.MBUS.MbusObject mbusObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isInput, isMultiState);
                        mExternal._mbusObjects.Add(mbusObject);
                        mExternal.objectsCount++;

                    }
                }
                // Counts are taken again from the list sizes so they match after either mode.
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._mbusObjects.Count;



                UpdateSignalsGridView("", new EventArgs());
                mInternal._bacObjectsForRestore.Clear();
                mExternal._mbusObjectsForRestore.Clear();

            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                if (errorIndex == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, "", MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + errorIndex.ToString(), "", MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                }
                // Restores both lists from the saved copies and resets the counts before clearing
                // the copies.
                mInternal._bacObjects = mInternal._bacObjectsForRestore.ToList();
                mExternal._mbusObjects = mExternal._mbusObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._mbusObjectsForRestore.Count;
                mInternal._bacObjectsForRestore.Clear();
                mExternal._mbusObjectsForRestore.Clear();
            }
        }
        /// <summary>
        /// Validates an Excel row in three stages: BACnet cells, then M-Bus cells, then
        /// conversions; the greater RowValidation value wins. An ERROR from the BACnet stage ends
        /// the check. An M-Bus result greater than the BACnet one is returned with its own message.
        /// Otherwise the conversion result is returned when it is greater than the M-Bus result,
        /// and in all other cases the BACnet result and message are returned.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation rowValidation = RowValidation.OK;

            DataGridViewRow internalRow = new DataGridViewRow();
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                cell.Value = row.Cells[i].Value;
                internalRow.Cells.Add(cell);
                cell.ReadOnly = false;
            }
            int indexError = 0;
            rowValidation = mInternal.CheckThisExcelRow(internalRow, out errorMessage, out indexError);
            if (rowValidation != RowValidation.ERROR)
            {
                internalRow = new DataGridViewRow();
                for (int i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; i++)
                {
                    DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                    cell.Value = row.Cells[i].Value;
                    internalRow.Cells.Add(cell);
                    cell.ReadOnly = false;
                }

                string externalErrorMessage;
                RowValidation rowValidation2 = mExternal.CheckThisExcelRow(internalRow, out externalErrorMessage);
                if (rowValidation2 > rowValidation)
                {
                    errorMessage = externalErrorMessage;
                    return rowValidation2;
                }
                else
                {
                    RowValidation rowValidation3 = this.CheckConversionRowIntegrity(row, this.mInternal._MAPTables);

                    if (rowValidation3 > rowValidation2)
                    {
                        return rowValidation3;
                    }
                }

            }

            return rowValidation;

        }
        #endregion

        #region "EVENTS"

        #region "Update Info"
        /// <summary>
        /// The BACnet side reports through two ref flags whether the change needs saving and
        /// whether the grid must be refreshed.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            bool saveNeeded = false;
            bool filterNeeded = false;
            mInternal.UpdateInfoInternal(sender, e, ref saveNeeded, ref filterNeeded);
            if (saveNeeded == true)
            {
                UpdateNeedSave(sender, e);
            }
            if (filterNeeded == true)
            {
                UpdateSignalsGridView("", e);
            }

        }
        /// <summary>
        /// Dispatches on the sender control's Name. Each setting is written, and the save flag is
        /// raised only when the value changed. cb_baudrate text must be numeric or Convert throws.
        /// Unknown names change nothing.
        /// </summary>
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            var sen = (Control)sender;
            bool saveNeeded = false;
            string senderName = sen.Name;
            switch (senderName)
            {
                case "nb_pollPeriod":
                    var numBox = (NumericUpDown)sen;
                    if (mExternal.timePolling != (int)numBox.Value)
                        saveNeeded = true;
                    mExternal.timePolling = (int)numBox.Value;
                    break;
                case "cb_contPolling":
                    var cb = (CheckBox)sen;
                    if (mExternal.continousPoll != cb.Checked)
                        saveNeeded = true;
                    mExternal.continousPoll = cb.Checked;
                    break;
                case "cb_readOnStart":
                    var cb1 = (CheckBox)sen;
                    if (mExternal.readOnStart != cb1.Checked)
                        saveNeeded = true;
                    mExternal.readOnStart = cb1.Checked;
                    break;
                case "cb_resetOnStart":
                    var cb2 = (CheckBox)sen;
                    if (mExternal.resetOnStart != cb2.Checked)
                        saveNeeded = true;
                    mExternal.resetOnStart = cb2.Checked;
                    break;
                case "cb_resetSubcode":
                    var cb3 = (CheckBox)sen;
                    if (mExternal.enableResetSubcode != cb3.Checked)
                        saveNeeded = true;
                    mExternal.enableResetSubcode = cb3.Checked;
                    break;
                case "cb_baudrate":
                    var cb4 = (ComboBox)sen;
                    if (mExternal.baudrate != Convert.ToInt32(cb4.Text))
                        saveNeeded = true;
                    mExternal.baudrate = Convert.ToInt32(cb4.Text);
                    break;

            }
            if (saveNeeded == true)
            {
                UpdateNeedSave(sender, e);
            }

        }
        /// <summary>
        /// Same pattern for the extra Modbus settings. Text-based combo boxes must hold numbers;
        /// the index-based ones store SelectedIndex.
        /// </summary>
        private void UpdateInfoExtraMBS(object sender, EventArgs e)
        {
            var sen = (Control)sender;
            bool saveNeeded = false;
            string senderName = sen.Name;
            switch (senderName)
            {
                case "cb_byteOrder":

                    var cb = (ComboBox)sen;

                    if (mExtraMBS.ByteOrder != cb.SelectedIndex)
                    {
                        saveNeeded = true;
                    }
                    mExtraMBS.ByteOrder = (short)cb.SelectedIndex;

                    break;
                case "cb_media":

                    var cb1 = (ComboBox)sen;

                    if (mExtraMBS.Media != cb1.SelectedIndex)
                    {
                        saveNeeded = true;
                    }
                    mExtraMBS.Media = (short)cb1.SelectedIndex;

                    break;
                case "cb_conType":

                    var cb2 = (ComboBox)sen;

                    if (mExtraMBS.ConnectionType != cb2.SelectedIndex)
                    {
                        saveNeeded = true;
                    }
                    mExtraMBS.ConnectionType = (short)cb2.SelectedIndex;


                    break;
                case "cb_baudrate":

                    var cb3 = (ComboBox)sen;

                    if (mExtraMBS.BaudRate != Convert.ToInt32(cb3.Text))
                    {
                        saveNeeded = true;
                    }
                    mExtraMBS.BaudRate = Convert.ToInt32(cb3.Text);


                    break;
                case "cb_dataBits":

                    var cb4 = (ComboBox)sen;

                    if (mExtraMBS.DataBits != Convert.ToInt32(cb4.Text))
                    {
                        saveNeeded = true;
                    }
                    mExtraMBS.DataBits = Convert.ToInt32(cb4.Text);


                    break;
                case "cb_parity":

                    var cb5 = (ComboBox)sen;

                    if (mExtraMBS.Parity != cb5.SelectedIndex)
                    {
                        saveNeeded = true;
                    }
                    mExtraMBS.Parity = cb5.SelectedIndex;


                    break;
                case "cb_stopBits":

                    var cb6 = (ComboBox)sen;

                    if (mExtraMBS.StopBits != Convert.ToInt32(cb6.Text))
                    {
                        saveNeeded = true;
                    }
                    mExtraMBS.StopBits = Convert.ToInt32(cb6.Text);


                    break;
                // A data-type preset. Index 0 gives 8 data bits, 1 stop bit and parity 0; index 1
                // gives parity 2; index 2 gives parity 1; index 3 gives 2 stop bits and parity 0.
                // It always raises the save flag, even for indexes outside 0 to 3, which change
                // nothing.
                case "cb_dataType":
                    var cb7 = (ComboBox)sen;
                    if (cb7.SelectedIndex == 0)
                    {
                        mExtraMBS.DataBits = 8;
                        mExtraMBS.StopBits = 1;
                        mExtraMBS.Parity = 0;
                    }
                    else if (cb7.SelectedIndex == 1)
                    {
                        mExtraMBS.DataBits = 8;
                        mExtraMBS.StopBits = 1;
                        mExtraMBS.Parity = 2;
                    }
                    else if (cb7.SelectedIndex == 2)
                    {
                        mExtraMBS.DataBits = 8;
                        mExtraMBS.StopBits = 1;
                        mExtraMBS.Parity = 1;
                    }
                    else if (cb7.SelectedIndex == 3)
                    {
                        mExtraMBS.DataBits = 8;
                        mExtraMBS.StopBits = 2;
                        mExtraMBS.Parity = 0;
                    }
                    saveNeeded = true;
                    break;

                case "nb_slaveNumber":
                    var numBox = (NumericUpDown)sen;
                    if (mExtraMBS.SlaveNumber != (int)numBox.Value)
                    {
                        saveNeeded = true;
                    }
                    mExtraMBS.SlaveNumber = (int)numBox.Value;


                    break;
                case "nb_tcpPort":

                    var numBox1 = (NumericUpDown)sen;
                    if (mExtraMBS.TcpPort != (int)numBox1.Value)
                    {
                        saveNeeded = true;
                    }
                    mExtraMBS.TcpPort = (int)numBox1.Value;

                    break;
                case "nb_keepAlive":

                    var numBox2 = (NumericUpDown)sen;
                    if (mExtraMBS.KeepAlive != (int)numBox2.Value)
                    {
                        saveNeeded = true;
                    }
                    mExtraMBS.KeepAlive = (int)numBox2.Value;

                    break;
                case "rb_updateCOV":

                    var rb1 = (RadioButton)sender;

                    if (mExtraMBS.IsUpdateCOV != rb1.Checked)
                    {
                        saveNeeded = true;
                    }
                    mExtraMBS.IsUpdateCOV = rb1.Checked;

                    break;

                // FormatExtra controls the register spacing and name length that
                // PreXBLActionsWithExtra and CreateMBSObjectExtra use.
                case "cb_analogFormat":

                    var cb8 = (ComboBox)sen;

                    if (mExtraMBS.FormatExtra != cb8.SelectedIndex)
                    {
                        saveNeeded = true;
                    }
                    mExtraMBS.FormatExtra = cb8.SelectedIndex;


                    break;
            }
            if (saveNeeded == true)
            {
                UpdateNeedSave(sender, e);
            }
        }
        /// <summary>
        /// Runs the full project check first and stops with a message box naming the first error
        /// row, one-based. PreXBLActions must come after CheckProject, because CheckLicense leaves
        /// the M-Bus enabled lists empty. A preparation failure is only logged before the summary
        /// dialog opens.
        /// </summary>
        private void ViewMBSSummary(object sender, EventArgs e)
        {
            int firstIndex = -1;
            ErrorCheckProject error;
            string errorMessage;
            if (!CheckProject(ref firstIndex, false, out error, out errorMessage))
            {
                MetroMessageBox.Show(Application.OpenForms[0], Resources.message_projectNOK + " " + errorMessage + ". " +
                    Resources.message_CheckObject + " " + (firstIndex + 1).ToString(), "", MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                return;
            }
            if (!this.PreXBLActions(out errorMessage))
            {
                JalvirixLog.WriteError(errorMessage);
            }
            using (var frmSummary = new frmExtraSummary(this))
            {
                frmSummary.ShowDialog();
            }

        }
        #endregion

        #region "BACnet"

        private void ManageMultistateValues(object sender, EventArgs e)
        {
            mInternal.ManageMultistateValues();
        }
        private void ManageBinaryValues(object sender, EventArgs e)
        {
            mInternal.ManageBinaryValues();
        }
        private void ManageNotificationClass(object sender, EventArgs e)
        {
            mInternal.ManageNotificationClass();
        }
        private void ManageCalendars(object sender, EventArgs e)

        {
            mInternal.ManageCalendars();
        }
        private void ManageSchedulers(object sender, EventArgs e)
        {
            mInternal.ManageSchedules();
        }
        private void ManageTrendLogs(object sender, EventArgs e)
        {
            mInternal.ManageTrendLogs();
        }
        /// <summary>
        /// Opens the objects-information dialog as a modal window centred on its parent and
        /// disposes it afterwards.
        /// </summary>
        private void ShowObjectsInfo(object sender, EventArgs e)
        {
            using (var frmObjInfo = new protocols.BAC.Internal.frmObjectsInfo(mInternal))
            {
                frmObjInfo.StartPosition = FormStartPosition.CenterParent;
                frmObjInfo.ShowDialog();
            }
        }


        #endregion

        #region "MBUS"
        /// <summary>
        /// Replaces the device at the position given by its Index, so a device's Index must equal
        /// its place in _mbusDevices. Save and refresh events fire only when the first event
        /// argument is true.
        /// </summary>
        private void ModifyDevice(object sender, EventArgs e)
        {
            protocols.MBUS.MbusDevice updatedDevice = new protocols.MBUS.MbusDevice((protocols.MBUS.MbusDevice)sender);
            bool newProject = (bool)((MyEventArgs)e).Args[0];
            mExternal._mbusDevices[updatedDevice.Index] = updatedDevice;

            if (newProject == true)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }

        }
        private void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView("", e);
        }

        private void ManageTimeouts(object sender, EventArgs e)
        {
            if (this.mExternal.ManageTimeoutsForm())
            {
                UpdateNeedSave("", e);
            }
        }
        /// <summary>
        /// Appends the device and creates its three virtual status rows at the end of both object
        /// lists.
        /// </summary>
        private void AddDevice(object sender, EventArgs e)
        {
            bool newProject = (bool)((MyEventArgs)e).Args[0];

            protocols.MBUS.MbusDevice newDevice = new protocols.MBUS.MbusDevice((protocols.MBUS.MbusDevice)sender);
            mExternal._mbusDevices.Add(newDevice);

            int idxCreated = newDevice.Index;
            CreateVirtualErrorSignals(idxCreated);

            if (newProject == true)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }

        }

        /// <summary>
        /// Passes new lists made with ToList from the object, filter and operation lists to
        /// GenerateTemplate. A message box appears only on success.
        /// </summary>
        private void CreateTemplate(object sender, EventArgs e)
        {
            var newDevice = new protocols.MBUS.MbusDevice((protocols.MBUS.MbusDevice)sender);
            var template = new protocols.MBUS.External.MbusTemplate();

            if (template.GenerateTemplate(this, newDevice, mInternal._bacObjects.ToList(), mExternal._mbusObjects.ToList(),
                mFilters.ToList(), mOperations.ToList(), mInternal._binaryStateValues, mInternal._multiStateValues, mInternal._MAPTables))
            {
                MetroMessageBox.Show(Application.OpenForms[0], protocols.MB.External.Resources.export_template_success, "", MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// Adds the new device with its status rows, then duplicates every non-virtual M-Bus row of
        /// the source device named in the second event argument. Each copy gets a fresh ConfigID at
        /// the end of both lists and takes the source's name, type, units, LUT, MAP, notification,
        /// code, register and filter and operation lists. The BACnet twin of a source row is found
        /// by using its ConfigID as an index.
        /// </summary>
        private void CloneDevice(object sender, EventArgs e)
        {
            protocols.MBUS.MbusDevice updatedDevice = new protocols.MBUS.MbusDevice((protocols.MBUS.MbusDevice)sender);
            var info = (MyEventArgs)e;
            bool newProject = (bool)info.Args[0];
            protocols.MBUS.MbusDevice clonedDevice = new protocols.MBUS.MbusDevice((protocols.MBUS.MbusDevice)info.Args[1]);
            mExternal._mbusDevices.Add(updatedDevice);

            int idxCreated = updatedDevice.Index;

            CreateVirtualErrorSignals(idxCreated);



            foreach (var obj in mExternal._mbusObjects.Where(x => x.DeviceIndex == clonedDevice.Index && !x.IsVirtual).ToList())
            {
                protocols.BAC.BACNetSrvObject bacObject = new protocols.BAC.BACNetSrvObject(mInternal._bacObjects[obj.ConfigID]);
                // Read before CreateBacNetObject appends, so the value equals the new entry's
                // index and the M-Bus copy created below gets the same ConfigID.
                int newConfigId = mInternal._bacObjects.Count;
                mInternal.CreateBacNetObject(bacObject.Name, bacObject.TypeIndex, bacObject.Active, bacObject.BacUnits.index,
                bacObject.LutIndex, bacObject.MapIndex, bacObject.NotificationIndex, newConfigId, newConfigId, false, false, -1, -1, false, "", -1, false);
                mInternal.objectsCount++;
                protocols.BAC.BACNetSrvObject newObject = new protocols.BAC.BACNetSrvObject(mInternal._bacObjects[mInternal._bacObjects.Count - 1]);
                newObject.FilterIDs = bacObject.FilterIDs;
                newObject.OperationIDs = bacObject.OperationIDs;
                mInternal._bacObjects[mInternal._bacObjects.Count - 1] = newObject;

                mExternal.CreateMBUSObject(newConfigId, newConfigId, idxCreated, obj.Code, obj.Register, false, false, false);

                protocols.MBUS.MbusObject newObject2 = new protocols.MBUS.MbusObject(mExternal._mbusObjects[mExternal._mbusObjects.Count - 1]);
                newObject2.FilterIDs = obj.FilterIDs;
                newObject2.OperationIDs = obj.OperationIDs;
                mExternal._mbusObjects[mExternal._mbusObjects.Count - 1] = newObject2;

                mExternal.objectsCount++;

            }

            if (newProject == true)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }

        }
        /// <summary>
        /// Adds the device from the event with its status rows, merges the template's conversions
        /// and states into the project, then appends template rows that are active, or every row
        /// when ImportDisabled is set. Template M-Bus and BACnet rows are paired by position i. The
        /// M-Bus half is always created as MEASURE with the template's register.
        /// </summary>
        public override void AddTemplate(object sender, EventArgs e)
        {
            var template = (protocols.MBUS.External.MbusTemplate)sender;
            var newDevice = new protocols.MBUS.MbusDevice((protocols.MBUS.MbusDevice)((MyEventArgs)e).Args[0]);
            mExternal._mbusDevices.Add(newDevice);
            int idxCreated = newDevice.Index;
            CreateVirtualErrorSignals(idxCreated);
            List<protocols.MBUS.MbusObject> tempMBUSObjects = template.MBUSObjects();
            List<protocols.BAC.BACNetSrvObject> tempBacObjects = template.BACObjects;

            AddTemplateConversionsToProject(template, tempMBUSObjects, tempBacObjects);
            AddBACStatesToProject(template, tempBacObjects);

            for (int i = 0; i < tempMBUSObjects.Count; i++)
            {
                var newConfigID = mInternal._bacObjects.Count;
                if (tempBacObjects[i].Active || template.ImportDisabled)
                {
                    mInternal.CreateBacNetObject(tempBacObjects[i].Name, tempBacObjects[i].TypeIndex, tempBacObjects[i].Active, tempBacObjects[i].BacUnits.index,
                        tempBacObjects[i].LutIndex, tempBacObjects[i].MapIndex, tempBacObjects[i].NotificationIndex, newConfigID,
                        newConfigID, false, false, -1, -1, false, "", -1, false);
                    mInternal.objectsCount++;
                    protocols.BAC.BACNetSrvObject newObject = new protocols.BAC.BACNetSrvObject(mInternal._bacObjects[mInternal._bacObjects.Count - 1]);
                    newObject.FilterIDs = tempBacObjects[i].FilterIDs;
                    newObject.OperationIDs = tempBacObjects[i].OperationIDs;
                    mInternal._bacObjects[mInternal._bacObjects.Count - 1] = newObject;

                    mExternal.CreateMBUSObject(newConfigID, newConfigID, idxCreated, protocols.MBUS.MbusCode.MEASURE, tempMBUSObjects[i].Register,
                                                false, false, false);

                    protocols.MBUS.MbusObject newObject2 = new protocols.MBUS.MbusObject(mExternal._mbusObjects[mExternal._mbusObjects.Count - 1]);
                    newObject2.FilterIDs = tempMBUSObjects[i].FilterIDs;
                    newObject2.OperationIDs = tempMBUSObjects[i].OperationIDs;
                    mExternal._mbusObjects[mExternal._mbusObjects.Count - 1] = newObject2;

                    mExternal.objectsCount++;
                }
            }

            if (UpdateNeedSave != null)
            {
                UpdateNeedSave("", e);
            }

            if (UpdateSignalsGridView != null)
            {
                UpdateSignalsGridView("", e);
            }
        }
        /// <summary>
        /// Each template filter is matched against the project filters: an equal one is reused,
        /// otherwise the filter is appended. Template objects' references are then remapped from
        /// template index i to project index equalValue; template filter 0 equal to project filter
        /// 4 turns references to 0 into 4. Operations follow the same steps, with a fresh pair of
        /// tracking lists.
        /// </summary>
        private void AddTemplateConversionsToProject(protocols.MBUS.External.MbusTemplate template, List<protocols.MBUS.MbusObject> tempMBUSObjects,
            List<protocols.BAC.BACNetSrvObject> tempBacObjects)
        {
            List<int> IDsModified = new List<int>();
            List<int> IDsModified2 = new List<int>();
            for (int i = 0; i < template.Filters.Count; i++)
            {
                int equalValue = -1;
                if (JalvirixConversion.ConversionContained(template.Filters[i], mFilters, out equalValue))
                {
                    protocols.BAC.JalvirixBACnet.UpdateConversionIdxObjects(i, equalValue, tempBacObjects, IDsModified, true);
                    protocols.MBUS.JalvirixMbus.UpdateConversionIdxObjects(i, equalValue, tempMBUSObjects, IDsModified2, true);
                }
                else
                {
                    mFilters.Add(template.Filters[i]);
                    equalValue = mFilters.Count - 1;
                    protocols.BAC.JalvirixBACnet.UpdateConversionIdxObjects(i, equalValue, tempBacObjects, IDsModified, true);
                    protocols.MBUS.JalvirixMbus.UpdateConversionIdxObjects(i, equalValue, tempMBUSObjects, IDsModified2, true);
                }
            }
            IDsModified.Clear();
            IDsModified2.Clear();
            for (int i = 0; i < template.Operations.Count; i++)
            {
                int equalValue = -1;
                if (JalvirixConversion.ConversionContained(template.Operations[i], mOperations, out equalValue))
                {
                    protocols.BAC.JalvirixBACnet.UpdateConversionIdxObjects(i, equalValue, tempBacObjects, IDsModified, false);
                    protocols.MBUS.JalvirixMbus.UpdateConversionIdxObjects(i, equalValue, tempMBUSObjects, IDsModified2, false);
                }
                else
                {
                    mOperations.Add(template.Operations[i]);
                    equalValue = mOperations.Count - 1;
                    protocols.BAC.JalvirixBACnet.UpdateConversionIdxObjects(i, equalValue, tempBacObjects, IDsModified, false);
                    protocols.MBUS.JalvirixMbus.UpdateConversionIdxObjects(i, equalValue, tempMBUSObjects, IDsModified2, false);
                }
            }
        }
        /// <summary>
        /// Same merge as for conversions, applied to binary states, multistate states and MAP
        /// tables. A separate tracking list is used for each.
        /// </summary>
        private void AddBACStatesToProject(protocols.MBUS.External.MbusTemplate template, List<protocols.BAC.BACNetSrvObject> tempBacObjects)
        {
            List<int> IDsModified = new List<int>();
            for (int i = 0; i < template.BinaryStates.Count; i++)
            {
                int equalValue = -1;
                if (protocols.BAC.JalvirixBACnet.LUTContained(template.BinaryStates[i], mInternal._binaryStateValues, out equalValue))
                {
                    protocols.BAC.JalvirixBACnet.UpdateStateIndexObject(i, equalValue, tempBacObjects, IDsModified, true, false);
                }
                else
                {
                    // Appended binary and multistate entries get Index equal to their list
                    // position. MAP entries are appended unchanged.
                    mInternal._binaryStateValues.Add(new protocols.BAC.BinaryStatesConfigObject(template.BinaryStates[i]) { Index = mInternal._binaryStateValues.Count });
                    equalValue = mInternal._binaryStateValues.Count - 1;
                    protocols.BAC.JalvirixBACnet.UpdateStateIndexObject(i, equalValue, tempBacObjects, IDsModified, true, false);
                }
            }
            IDsModified = new List<int>();
            for (int i = 0; i < template.MultistateStates.Count; i++)
            {
                int equalValue = -1;
                if (protocols.BAC.JalvirixBACnet.LUTContained(template.MultistateStates[i], mInternal._multiStateValues, out equalValue))
                {
                    protocols.BAC.JalvirixBACnet.UpdateStateIndexObject(i, equalValue, tempBacObjects, IDsModified, false, false);
                }
                else
                {
                    mInternal._multiStateValues.Add(new protocols.BAC.MultiStatesConfigObject(template.MultistateStates[i])
                    { Index = mInternal._multiStateValues.Count });
                    equalValue = mInternal._multiStateValues.Count - 1;
                    protocols.BAC.JalvirixBACnet.UpdateStateIndexObject(i, equalValue, tempBacObjects, IDsModified, false, false);
                }
            }
            IDsModified = new List<int>();
            for (int i = 0; i < template.MAPTable.Count; i++)
            {
                int equalValue = -1;
                if (protocols.BAC.JalvirixBACnet.LUTContained(template.MAPTable[i], mInternal._MAPTables, out equalValue))
                {
                    protocols.BAC.JalvirixBACnet.UpdateStateIndexObject(i, equalValue, tempBacObjects, IDsModified, false, true);
                }
                else
                {
                    mInternal._MAPTables.Add(template.MAPTable[i]);

                    equalValue = mInternal._MAPTables.Count - 1;
                    protocols.BAC.JalvirixBACnet.UpdateStateIndexObject(i, equalValue, tempBacObjects, IDsModified, false, true);
                }
            }
            IDsModified.Clear();
        }
        /// <summary>
        /// Appends three virtual pairs for one device, each with matching ConfigID at the end of
        /// both lists: a BI for COMM_ERR, a BV for DEV_FORCE_READ and an AI with unit index 95 for
        /// DEV_STATUS. Names end with the device index, for example "Comm Error Device 2".
        /// </summary>
        private void CreateVirtualErrorSignals(int idxCreated)
        {


            //Comm Error Signal
            mInternal.CreateBacNetObject("Comm Error Device " + idxCreated, protocols.BAC.BacnetType.BI, true, -1, 255, -1, -1, mInternal._bacObjects.Count,
                mInternal._bacObjects.Count, true, true, -1, -1, false, "", -1, false);
            mInternal.objectsCount++;

            mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, idxCreated, QuameTix.Protocols.MBUS.MbusCode.COMM_ERR, 0,
                true, true, false);
            mExternal.objectsCount++;

            //Force Current DEV
            mInternal.CreateBacNetObject("Force reading Device " + idxCreated, protocols.BAC.BacnetType.BV, true, -1, 255, -1, -1, mInternal._bacObjects.Count,
                mInternal._bacObjects.Count, true, true, -1, -1, false, "", -1, false);
            mInternal.objectsCount++;

            mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, idxCreated, QuameTix.Protocols.MBUS.MbusCode.DEV_FORCE_READ, 0,
                true, true, false);
            mExternal.objectsCount++;

            //Status Signal
            mInternal.CreateBacNetObject("Status M-BUS Device " + idxCreated, protocols.BAC.BacnetType.AI, true, 95, 255, -1, -1, mInternal._bacObjects.Count,
                mInternal._bacObjects.Count, true, true, -1, -1, false, "", -1, false);
            mInternal.objectsCount++;

            mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, idxCreated, QuameTix.Protocols.MBUS.MbusCode.DEV_STATUS, 0,
                true, true, false);
            mExternal.objectsCount++;
        }
        /// <summary>
        /// Deletes the device's virtual rows, highest ConfigID first, since DeleteObject renumbers
        /// later rows. Remaining rows on the device move to device 255, rows on later devices shift
        /// down by one, and rows already on 255 stay put. Deleting device 1 sends its rows to 255
        /// and turns device 3 into 2.
        /// </summary>
        private void RemoveDevice(object sender, EventArgs e)
        {
            protocols.MBUS.MbusDevice deletedDevice = new protocols.MBUS.MbusDevice((protocols.MBUS.MbusDevice)sender);
            bool newProject = (bool)((MyEventArgs)e).Args[0];

            foreach (var obj in mExternal._mbusObjects.Where(x => x.IsVirtual && x.DeviceIndex == deletedDevice.Index).OrderByDescending(x => x.ConfigID).ToList())
            {
                DeleteObject(obj.ConfigID);
            }
            mExternal.DeleteDevice(deletedDevice);

            for (int i = 0; i < mExternal._mbusObjects.Count; i++)
            {
                protocols.MBUS.MbusObject mbusObject = new protocols.MBUS.MbusObject(mExternal._mbusObjects[i]);
                if (mbusObject.DeviceIndex != 255)
                {
                    if (mbusObject.DeviceIndex == deletedDevice.Index)
                        mbusObject.DeviceIndex = 255;
                    else if (mbusObject.DeviceIndex > deletedDevice.Index)
                        mbusObject.DeviceIndex--;
                }
                mExternal._mbusObjects[i] = mbusObject;
            }

            if (newProject == true)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }

        }


        /// <summary>
        /// Replaces the device list from the event and rebuilds the rows. Virtual non-general rows
        /// are deleted, highest ConfigID first. Device rows are deleted when the first argument is
        /// true, moved to device -1 when offset is 0, and left as they are otherwise. Status rows
        /// are then recreated for every device, followed by one AI MEASURE row per new register on
        /// device meterIndex plus offset; offset 2 with meterIndex 0 gives device 2.
        /// </summary>
        private void InitializeDevices(object sender, EventArgs e)
        {

            List<protocols.MBUS.MbusDevice> mbusDevices = (List<protocols.MBUS.MbusDevice>)sender;
            MyEventArgs eventArgs = (MyEventArgs)e;
            bool newProject = (bool)eventArgs.Args[0];
            List<protocols.MBUS.External.MbusRegister> newRegisters = (List<protocols.MBUS.External.MbusRegister>)eventArgs.Args[1];
            mExternal._mbusDevices = mbusDevices.ToList();
            int offset = (int)eventArgs.Args[2];

            // Rows on device -1 are excluded by both filters and are never deleted or moved here.
            var virtualMBUSObjects = mExternal._mbusObjects.Where(x => x.DeviceIndex != -1 && x.IsVirtual && !x.IsGeneral).ToList();
            virtualMBUSObjects = virtualMBUSObjects.OrderByDescending(x => x.ConfigID).ToList();
            foreach (var obj in virtualMBUSObjects)
            {
                DeleteObject(obj.ConfigID);
            }

            var tempMBSFoBACnet = mExternal._mbusObjects.Where(x => x.DeviceIndex != -1 && !x.IsVirtual && !x.IsGeneral).ToList();
            tempMBSFoBACnet = tempMBSFoBACnet.OrderByDescending(x => x.ConfigID).ToList();
            if (newProject)
            {
                foreach (var obj in tempMBSFoBACnet)
                {
                    DeleteObject(obj.ConfigID);
                }
            }
            else if (offset == 0)
            {
                for (int i = 0; i < tempMBSFoBACnet.Count; i++)
                {
                    // Indexing by ConfigID works because the deletions above left every ConfigID
                    // equal to its list position.
                    protocols.MBUS.MbusObject mbusObject = new protocols.MBUS.MbusObject(mExternal._mbusObjects[tempMBSFoBACnet[i].ConfigID]);
                    mbusObject.DeviceIndex = -1;
                    mExternal._mbusObjects[tempMBSFoBACnet[i].ConfigID] = mbusObject;
                }
            }

            for (int i = 0; i < mExternal._mbusDevices.Count; i++)
            {
                CreateVirtualErrorSignals(i);
            }

            foreach (var register in newRegisters)
            {
                int configID = mInternal._bacObjects.Count;
                mInternal.CreateBacNetObject(register.description, protocols.BAC.BacnetType.AI, true, -1, 255, -1, -1, configID,
                configID, false, false, -1, -1, false, "", -1, false);

                mInternal.objectsCount++;
                mExternal.CreateMBUSObject(configID, configID, register.meterIndex + offset, QuameTix.Protocols.MBUS.MbusCode.MEASURE,
                    register.regNum, false, false, false);
                mExternal.objectsCount++;
            }

            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        #endregion

        #endregion

        #region "VISIBLE COLUMNS"
        /// <summary>
        /// BACnet column indexes start at 0; M-Bus indexes are offset by mInternal.columnsCount,
        /// matching the grid layout.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            var listVisibleCols = new List<int>();
            int idxColumns = 0;
            mInternal.GetVisibleColumns(listVisibleCols, idxColumns);
            idxColumns += mInternal.columnsCount;
            mExternal.GetVisibleColumns(listVisibleCols, idxColumns);
            return listVisibleCols;
        }
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            var columns = new List<DataGridViewColumn>();
            if (ConversionsEnabled()) columns.AddRange(JalvirixConversion.GetColumnHeaders());
            return columns;
        }

        public override List<DataGridViewColumn> GetExtraColumnHeaders()
        {
            return mExtraMBS.GetInternalCols();
        }

        /// <summary>
        /// Columns past both protocol ranges, such as the conversion cells, always allow
        /// multi-change.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool result = true;
            if (columnIndex < mInternal.columnsCount)
            {
                result = mInternal.CheckColumnMultiselect(columnIndex);

            }
            else if (columnIndex >= mInternal.columnsCount &&
                columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                result = mExternal.CheckColumnMultiselect(columnIndex);
            }
            return result;
        }
        public override bool IsEnabledObject(int objectID)
        {
            if (mExternal.IsEnabledDevice(mExternal._mbusObjects[objectID]))
                return true;
            else
                return false;
        }

        /// <summary>
        /// The M-Bus side receives the column shifted back by mInternal.columnsCount. Both sides
        /// must accept the value.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
                return false;
            if (!mExternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex - mInternal.columnsCount))
                return false;

            return true;
        }

        #endregion

        #region "Interface Methods"
        public override QuameTix.Protocols.InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        /// <summary>
        /// Passes the new IP to the BACnet side and always reports true.
        /// </summary>
        public override bool ChangedIPDetected(string ip)
        {
            this.mInternal.UpdateBBMDIP(ip);
            return true;
        }
        #endregion

        /// <summary>
        /// Only a device whose compID converts to 37 is checked. It returns true with a message
        /// when BACnet media is off, or when the PCB parses to IBOX_V6_ETH_MBUS while the BACnet
        /// side has advanced functionality. A null device, any other compID, or an unparsable PCB
        /// ID returns false.
        /// </summary>
        internal override bool CheckLowLimitations(DiscoveredDevice connectedDevice, ref string message)
        {
            if (connectedDevice != null && Convert.ToInt32(connectedDevice.compID) == 37)
            {

                if (!mInternal.media)
                {
                    message = Resources.message_low_bacip_media;
                    return true;
                }
                int pcb;
                if (Int32.TryParse(connectedDevice.pcbID, out pcb))
                {
                    PcbId pcbId = (PcbId)pcb;
                    if (pcbId == PcbId.IBOX_V6_ETH_MBUS && mInternal.HasAdvancedFunctioanlity())
                    {
                        message = Resources.message_low_bacip_advanced;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns false only for the IBOX_BAC_MBUS app at a version below 1.0.4.0. Every other app
        /// name, and any failure while parsing the version, counts as compatible.
        /// </summary>
        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                Version appVersion = new Version(connectedDevice.appVersion);
                CompId appCompId = JalvirixLicense.GetCompIdFromAppName(connectedDevice.appName);

                switch (appCompId)
                {
                    case CompId.IBOX_BAC_MBUS:
                        if (appVersion < new Version("1.0.4.0"))
                        {
                            return false;
                        }
                        break;
                    case CompId.IBOX_BACIP_MBUS:
                        return true;
                    default:
                        return true;

                }
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + ex.Message);
                return true;
            }
        }
        /// <summary>
        /// Returns true when object cfgID is on a different device from object lastIndex. cfgID
        /// equal to the list count gives false, and an index out of range is logged and also gives
        /// false.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                if (cfgID == mExternal._mbusObjects.Count)
                {
                    return false;
                }
                if (mExternal._mbusObjects[cfgID].DeviceIndex != mExternal._mbusObjects[lastIndex].DeviceIndex)
                {
                    return true;
                }
                return false;

            }
            catch (Exception rr)
            {
                JalvirixLog.WriteError(rr);
                return false;
            }
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            DataGridViewRow processedRow = mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
            return processedRow;
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            DataGridViewRow processedRow = mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
            return processedRow;
        }

        /// <summary>
        /// BACnet columns are checked as they are and M-Bus columns are shifted back by
        /// mInternal.columnsCount. Columns past both ranges always pass.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            RowValidation temp;
            errorMessage = "";
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out temp);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                return (mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out temp));
            }
            return true;
        }
        /// <summary>
        /// Three column ranges in order (BACnet, M-Bus, extra Modbus), each queried with an index
        /// relative to the start of its own range.
        /// </summary>
        public override bool VisibleSummaryCol(int index)
        {
            if (index < mInternal.columnsCount)
            {
                return mInternal.VisibleSummaryCol(index);

            }
            else
            {
                if (index >= mInternal.columnsCount && index < mInternal.columnsCount + mExternal.columnsCount)
                {
                    return mExternal.VisibleSummaryCol(index - mInternal.columnsCount);

                }
                else
                {
                    return mExtraMBS.VisibleSummaryCol(index - mInternal.columnsCount - mExternal.columnsCount);
                }

            }

        }
        internal override void AddSpecificExcelWorksheets(XLWorkbook _workBookClosed)
        {
            mInternal.GetExcelSheet(_workBookClosed);
        }
        /// <summary>
        /// With HideDisabledRows set, rows on disabled devices are hidden; otherwise every row is
        /// shown.
        /// </summary>
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            if (this.HideDisabledRows)
            {
                row.Visible = mExternal.IsEnabledDevice(mExternal._mbusObjects[objCfgId]);

            }
            else
            {
                row.Visible = true;

            }
        }
    }
}
