/*
 * Combines a BACnet server configuration (mInternal) and an M-Bus meter configuration (mExternal)
 * into one project, in which grid row i is the BACnet object at index i of mInternal._bacObjects
 * paired with the M-Bus object at index i of mExternal._mbusObjects, followed by a conversions
 * cell. Settings and objects load from XML or from the older INI and tab-separated files.
 * PreXBLActions turns the enabled pairs into id tables, device links, read indexes and conversion
 * tables for export, and PostXBLActions sorts the BACnet list by configID again. Inserting,
 * deleting, moving, importing and scanning change both lists together and keep list position equal
 * to configID. Adding a meter also appends three virtual pairs for its comm error, forced read and
 * status, and licence tiers cap how many objects and meters are enabled; in diagnostic mode the
 * class builds "0BS:" and "1MU:" request lines and parses the replies back into a row id and a
 * value.
 */
using MetroFramework;
using MetroFramework.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using QuameTix.Properties;
using System.Xml;
using System.IO.Ports;
using static QuameTix.JalvirixMBUS;

namespace QuameTix

{
    /// <summary>
    /// Holds the two protocol halves in mInternal and mExternal and passes most single-protocol
    /// work straight to them. The methods here handle the work that needs both halves: keeping the
    /// two object lists aligned, building the combined grid rows, linking error signals to meters
    /// and producing diagnostic lines for either side.
    /// </summary>
    class JalvirixProjectBACnetMBUS : JalvirixProject
    {
        /// <summary>
        /// BACnet half; its _bacObjects list has one entry per grid row, and the events it raises
        /// are relayed to this class's own events by handlers attached in the constructor.
        /// </summary>
        private InternalBacNet mInternal = null;
        /// <summary>
        /// M-Bus half; it holds the meter list _mbusDevices and the object list _mbusObjects, whose
        /// entry at each index is the partner of the BACnet object at the same index.
        /// </summary>
        private ExternalMBUS mExternal = null;

        /// <summary>
        /// Status codes that CheckLicense returns and CheckProject turns into user messages that
        /// carry the current limit.
        /// </summary>
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXDEVICES = "MAXDEVICES";
        private Int32 licenseType;
        List<BACNetSrvObject> bacObjectsForRestore;

        public const int MAX_LENGTH_STATETEXT = 24;
        /// <summary>
        /// Within this class it is only compared with mInternal.maxBacNameLength, to choose which
        /// entry of the name-length combo box LoadInternalConfigOptions selects.
        /// </summary>
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// Communication object stored by InitializeComms and handed to the M-Bus form again each
        /// time LoadExternalConfigOptions runs; it is null until InitializeComms has been called.
        /// </summary>
        private SelroTor _mComm;

        /// <summary>
        /// Each of these events needs a subscriber before anything raises it, because the relay
        /// handlers and form handlers below invoke them directly.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumColMainHandler;
        public override event EventHandler StopUpdateSignalsGridView;

        /// <summary>
        /// Always reports IBOX_BAC_MBUS for this project type; values assigned through the setter
        /// are dropped.
        /// </summary>
        public override CompID CompatibilityID
        {
            get
            {
                return CompID.IBOX_BAC_MBUS;
            }
            set
            {
            }
        }


        //-----------------------------------------------------------------------------------------
        //------------------------------------ METHODS --------------------------------------------
        //-----------------------------------------------------------------------------------------


        #region Constructor

        public JalvirixProjectBACnetMBUS(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external) : base(_internal, _external)
        {
            // Both halves are built and wired here: three BACnet events and two M-Bus events are
            // routed through private relay handlers, so a grid listener subscribes once on this
            // project instead of on each half. The M-Bus half is given a reference to this
            // project.
            mInternal = new InternalBacNet();
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.UpdateNeedSave += UpdateNeedSaveProtocol;
            bacObjectsForRestore = new List<BACNetSrvObject>();

            mExternal = new ExternalMBUS(this);
            mExternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mExternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;

            oemCodes.Add(0);
        }
        #endregion


        #region Public_methods
        /// <summary>
        /// Parse protocol specific node
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            // Parsing is done entirely by the BACnet half; this project adds no checks of its own.
            mInternal.ParseProtocol(node);
        }


        /// <summary>
        /// Parse M-Bus specific node
        /// </summary>
        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocol(node);
        }


        /// <summary>
        /// Return protocol specific XML node for settings tab 
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            // The ref parameter is passed on by value, so the caller's node variable is never
            // reassigned; the element built by the BACnet half is what comes back.
            return mInternal.GetXMLProtocol(node, xDoc);
        }


        /// <summary>
        /// Return protocol specific XML node for settings tab
        /// </summary>
        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }


        /// <summary>
        /// Parse northbound protocol V4
        /// </summary>
        public override void ParseInternalProtocolFromV4(JalvirixINI iniFile, string signalsFile, string externalName)
        {                
            // Only the device name, device instance, UDP port and BBMD switch come from the BACNET
            // section of the old INI; every other setting gets a fixed default, and media true
            // selects IP. Convert.ToInt32 and Convert.ToUInt16 throw a FormatException on an empty
            // string, so a missing Device or Port key stops the import.
            mInternal.devName = iniFile.IniReadValue("BACNET", "DevName", "");
            mInternal.media = true;
            mInternal.autoBacName = false;
            mInternal.password = "admin";
            mInternal.devInstance = Convert.ToInt32(iniFile.IniReadValue("BACNET", "Device", ""));
            mInternal.udpPort = Convert.ToUInt16(iniFile.IniReadValue("BACNET", "Port", ""));
            mInternal.foreignDevice = false;
            mInternal.bbmdIP = "1.1.1.1";
            mInternal.registrationTTL = 300;
            // Any '1' anywhere in the value enables BBMD, so "1" and "10" both turn it on.
            // foreignDevice is fixed to false, so the imported network role is either none or
            // BBMD.
            mInternal.isBBMD = iniFile.IniReadValue("BACNET", "EnableBBMD", "").Contains("1") ? true : false;
            mInternal.maxMasters = 127;
            mInternal.maxInfoFrames = 1;
            mInternal.macAddress = 1;
            mInternal.baudRate = 0;

            mInternal.ParseBACObjectsFromV4(signalsFile, externalName);
        }


        /// <summary>
        /// Parse southbound protocol V4 from BAC file
        /// </summary>
        public override void ParseExternalProtocolFromV4(JalvirixINI iniFile, string signalsFile, string externalName)
        {
          

            // The baud rate goes through JalvirixUtils.ExtractV4Value before conversion. The
            // on/off keys are stored as numbers and converted in two steps, so any non-zero number
            // reads as true, while an empty value throws because these keys have no default.
            mExternal.baudrate = Convert.ToInt32(JalvirixUtils.ExtractV4Value(true, iniFile.IniReadValue("MBus", "Baudios", "")));
            mExternal.readOnStart = Convert.ToBoolean(Convert.ToInt32(iniFile.IniReadValue("MBus", "ReadOnStart", "")));
            mExternal.resetOnStart = Convert.ToBoolean(Convert.ToInt32(iniFile.IniReadValue("MBus", "ResetAtStart", "")));
            // The reset subcode settings have no INI keys in this format and are set to fixed
            // values here.
            mExternal.enableResetSubcode = true;
            mExternal.resetSubCode = 0x50;
            mExternal.useDefaultSubcode = true;
            // Unlike the keys above, a missing PollContinuos or TimePollCycle falls back to "1"
            // instead of throwing, which gives continuous polling and a poll time of 1.
            mExternal.continousPoll = Convert.ToBoolean(Convert.ToInt32(iniFile.IniReadValue("MBus", "PollContinuos", "1")));
            mExternal.timePolling = Convert.ToInt32(iniFile.IniReadValue("MBus", "TimePollCycle", "1"));
            mExternal.timeInterFrame = 0;
            // NKE and UD1 each get the result of their own GetDefaultTimeouts call.
            mExternal.timeoutsNKE = JalvirixMBUS.GetDefaultTimeouts();
            mExternal.timeoutsUD1 = JalvirixMBUS.GetDefaultTimeouts();

            //Meter List
            int devices = Convert.ToInt32(iniFile.IniReadValue("MBus", "Devices", ""));
            // One addressing mode applies to all imported meters: a non-zero UseSecondAdd gives
            // every meter isPrimary false, and zero makes all of them primary.
            bool useSecondary = Convert.ToBoolean(Convert.ToInt32(iniFile.IniReadValue("MBus", "UseSecondAdd", "")));

            // INI keys are numbered from 1 while the meter index counts from 0, so meter i reads
            // keys such as "D" + (i + 1) + "-Pri"; the first meter, i = 0, reads D1-Pri.
            for (int i = 0; i < devices; i++)
            {
                MBUSDevice thisDevice;
                thisDevice = new MBUSDevice();
                thisDevice.index = i;
                thisDevice.enabled = iniFile.IniReadValue("MBus", "D" + (i + 1) + "-On", "").Contains("1") ? true : false;
                thisDevice.isPrimary = !useSecondary;
                thisDevice.name = iniFile.IniReadValue("MBus", "D" + (i + 1) + "-Name", "");
                thisDevice.address = Convert.ToInt32(iniFile.IniReadValue("MBus", "D" + (i + 1) + "-Pri", ""));
                // The -Add value is either "---", meaning no secondary address, or four
                // dash-separated fields. With "---" the identifier is 0 and the other three fields
                // get filler values instead of parsed ones.
                string stringSA = iniFile.IniReadValue("MBus", "D" + (i + 1) + "-Add", "");

                if(stringSA == "---")
                {
                    thisDevice.identifier = 0;
                    thisDevice.manufacturer = "FFF";
                    thisDevice.softVersion = 0xFF;
                    thisDevice.medium = 0xFF;
                }
                else
                {
                    // Fields are identifier, manufacturer, version and medium; for example
                    // "12345678-ABC-1-7" gives identifier 12345678, manufacturer "ABC",
                    // softVersion 1 and medium 7. Fewer than four fields throws
                    // IndexOutOfRangeException, and a non-numeric identifier throws
                    // FormatException.
                    thisDevice.identifier = Convert.ToInt32(stringSA.Split('-')[0]);
                    thisDevice.manufacturer = stringSA.Split('-')[1];
                    thisDevice.softVersion = GetIntValueFromFFString(stringSA.Split('-')[2]);
                    thisDevice.medium = GetIntValueFromFFString(stringSA.Split('-')[3]);
                }


                // The default name uses the 0-based index, so a nameless first meter becomes
                // "Device 0" even though its INI keys use D1.
                if (thisDevice.name == "")
                {
                    thisDevice.name = "Device " + i;
                }

                
                // index is the loop counter, so it equals the meter's position in _mbusDevices
                // only when that list was empty before the import.
                mExternal._mbusDevices.Add(thisDevice);

            }

            mExternal.ParseMBUSObjectsFromBACV4(signalsFile);

        }

        private void ParseMBUSErrorSignalsV4(string signalsFile)
        {

            // The object count in the third line is read but not used to bound the loop; the loop
            // runs to the end of the file instead.
            string[] lines = System.IO.File.ReadAllLines(signalsFile);
            int signals = Convert.ToInt32((lines[2].Split('='))[1]);

            // Data rows start at the sixth line and are tab-separated: column 1 is the meter
            // number counted from 1, columns 2 and 5 hold a number before a dash, column 3 a
            // length, column 4 the object name and column 7 the write flag.
            for (int i = 5; i < lines.Length; i++)
            {
                string[] lineObject = (lines[i].Split('\t'));
                int config = Convert.ToInt32(lineObject[1]) - 1;
                int dataType = Convert.ToInt32(lineObject[2].Split('-')[0]);
                int BacType = Convert.ToInt32(lineObject[5].Split('-')[0]);
                int defaultValue;
                if (lineObject[6] != "")
                {
                    defaultValue = Convert.ToInt32(lineObject[6]);
                }
                // DataLen stays 255 when the length column is "-" or empty.
                int DataLen = 255;
                if (lineObject[3] != "-" && lineObject[3] != "")
                {
                    DataLen = Convert.ToInt32(lineObject[3]);
                }


                bool writeEnabled = lineObject[7].Contains("1") ? true : false;

                // && binds tighter than ||, so this reads as (code 0 with meter number 0) or code
                // 1, 2 or 3. Those rows get true as the last flag of both creators; every other
                // code except 6 gets false, and code 6 rows are not created at all.
                if (dataType == 0 /*COMM ERROR*/ && config == -1 || dataType == 1 /*FORCE READ*/ || dataType == 2 /*CYCLIC POLLING*/ || dataType == 3)  /*BUS ACTIVITY*/
                {
                    mInternal.CreateBacNetObject(lineObject[4], (BACNetType)BacType, writeEnabled, -1, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, true, true, -1, -1, true, "", -1, false);
                    mInternal.objectsCount++;
                    mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, config, (MBUSCode)dataType, DataLen, true, true, true);
                    mExternal.objectsCount++;
                }
                else if (dataType != 6)
                {
                    mInternal.CreateBacNetObject(lineObject[4], (BACNetType)BacType, writeEnabled, -1, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, true, true, -1, -1, false, "", -1, false);
                    mInternal.objectsCount++;
                    mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, config, (MBUSCode)dataType, DataLen, true, true, false);
                    mExternal.objectsCount++;
                }
            }
        }




        /// <summary>
        /// "FF" becomes 255 and anything else is read as a decimal number, so "10" gives 10, not
        /// 16. The comparison is case-sensitive, so "ff" reaches Convert.ToInt32 and throws a
        /// FormatException.
        /// </summary>
        public int GetIntValueFromFFString(string text)
        {
            if (text == "FF")
            {
                return 0xFF;
            }
            else
            {
                return Convert.ToInt32(text);
            }
        }


        public override XBLNode CreateInternalXBLNode()
        {
            return mInternal.CreateInternalXBLNode();
        }


        /// <summary>
        /// Parse southbound node by node
        /// </summary>
        public override XBLNode CreateExternalXBLNode()
        {
            return mExternal.CreateExternalXBLNode();

        }

        /// <summary>
        /// Builds the export tables in a fixed order: split rows into enabled measured pairs and
        /// enabled virtual pairs, build the enabled device list, link error signals to meters and
        /// bus-wide indexes, sort and build the BACnet id table, turn objectIDs into table
        /// positions, then assign read indexes, alarm tables, conversions and states. Each step
        /// reads the externalIDs or indexes an earlier step left behind, so the steps cannot be
        /// reordered.
        /// </summary>
        public override void PreXBLActions()
        {
            // All five lists are rebuilt from scratch on each call, so running PreXBLActions twice
            // does not duplicate entries.
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            mExternal._enabledMbusObjects = new List<MBUSObject>();
            mExternal._enabledDevices = new List<MBUSDevice>();
            mInternal._errorSignals = new List<BACNetSrvObject>();
            mExternal._enabledMbusErrorObjects = new List<MBUSObject>();

            // Walks both lists by the same position i, so the BACnet list and the M-Bus list must
            // stay aligned one to one; every insert, delete and move in this class changes both
            // lists together.
            for(int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                //1. If enabled, include it in enabled bac objects list
                if(mInternal._bacObjects[i].active && !mInternal._bacObjects[i].isVirtual && mExternal.IsEnabledDevice(mExternal._mbusObjects[i]))
                {
                    // A pair enters the measured list only when its BACnet object is active and
                    // not virtual and its M-Bus object's meter is enabled; inactive rows and rows
                    // of disabled meters are left out of every list built here.
                    BACNetSrvObject bacObject = mInternal._bacObjects[i];
                    // externalID is reused as a temporary position in the enabled list; later
                    // steps overwrite it with the final table position and then with the 32768 + i
                    // read index.
                    bacObject.externalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(bacObject);

                    // The M-Bus partner gets the same temporary position, so entry k of
                    // _enabledBacObjects and entry k of _enabledMbusObjects start out as a pair.
                    MBUSObject mbusObject = mExternal._mbusObjects[i];
                    mbusObject.externalID = (short)mExternal._enabledMbusObjects.Count;
                    mExternal._enabledMbusObjects.Add(mbusObject);
                }

                //2. If objects are virtual and its device is enabled, include on indexes for read/write
                else if (mInternal._bacObjects[i].active && mInternal._bacObjects[i].isVirtual && mExternal.IsEnabledDevice(mExternal._mbusObjects[i]))
                {
                    BACNetSrvObject bacObject = mInternal._bacObjects[i];
                    // Virtual error signals are numbered in their own list, separate from the
                    // measured objects, so the two externalID ranges both start at 0.
                    bacObject.externalID = (short)mInternal._errorSignals.Count;
                    mInternal._errorSignals.Add(bacObject);

                    // Same pairing as step 1: entry k of _errorSignals matches entry k of
                    // _enabledMbusErrorObjects.
                    MBUSObject mbusObject = mExternal._mbusObjects[i];
                    mbusObject.externalID = (short)mExternal._enabledMbusErrorObjects.Count;
                    mExternal._enabledMbusErrorObjects.Add(mbusObject);
                }
            }

            //3. Create list of enabled devices
            mExternal.CreateEnabledDevicesList();


            //4. Update Device Indexes: idxCommError, idxForceDeviceReading and idxStatus and idxCommErr if no device
            for (int i = 0; i < mInternal._errorSignals.Count; i++)
            {
                // Each error signal's externalID is rewritten according to its M-Bus code, and its
                // objectID is recorded either in a bus-wide index on mExternal or in the matching
                // enabled device; the changed copy is written back at the end of the loop.
                BACNetSrvObject bacObject = mInternal._errorSignals[i];
                // Matches by configID rather than by position, because _errorSignals and
                // _enabledMbusErrorObjects are filled in the same order but are looked up here by
                // identity.
                MBUSObject mbusObject = mExternal._enabledMbusErrorObjects.Find(x => x.configID == bacObject.configID);

                // deviceIndex is the meter's index field, not its position in _enabledDevices, and
                // FindIndex turns it into that position. For example, if _enabledDevices holds the
                // meters with index 0 and 3 in that order, deviceIndex 3 gives idxDevice 1.
                int configId = mbusObject.deviceIndex;
                // -1 when the signal belongs to no enabled device, which for COMM_ERR is what
                // marks it as the general bus communication error.
                int idxDevice = mExternal._enabledDevices.FindIndex(x => x.index == configId);


                // Codes that no case lists keep the error-list position from step 2 as their
                // externalID.
                switch(mbusObject.code)
                {
                    case MBUSCode.COMM_ERR:
                        //a) No device, index for main comm error
                        if (idxDevice == -1)
                        {
                            // Stores the BACnet objectID for now; further down it is turned into a
                            // position in _bacObjectIdTable.
                            mExternal.idxCommErr = bacObject.objectID;
                        }
                        else
                        {
                            MBUSDevice device = mExternal._enabledDevices[idxDevice];
                            device.idxCommError = bacObject.objectID;
                            // MBUSDevice is copied out, changed and written back, because changing
                            // the copy alone would leave the list unchanged.
                            mExternal._enabledDevices[idxDevice] = device;
                        }
                        // -1 marks a signal that is only reported and never read or written
                        // through an external index.
                        bacObject.externalID = -1;
                        break;

                    case MBUSCode.FORCE_BUS_READ:
                        // Unlike the general comm error, the bus-wide force-read signal also gets
                        // an external index, computed by JalvirixMBUS.GetExternalIdx from its code
                        // and deviceIndex.
                        mExternal.idxForceBusReading = bacObject.objectID;
                        bacObject.externalID = JalvirixMBUS.GetExternalIdx(mbusObject.code, mbusObject.deviceIndex);
                        break;

                    case MBUSCode.CONT_POLLING:
                        mExternal.idxContPolling = bacObject.objectID;
                        bacObject.externalID = JalvirixMBUS.GetExternalIdx(mbusObject.code, mbusObject.deviceIndex);
                        break;

                    case MBUSCode.BUS_ACTIVITY:
                        // Handled like the general comm error: only the objectID is recorded, and
                        // externalID -1 keeps it out of external reads and writes.
                        mExternal.idxBusActivity = bacObject.objectID;
                        bacObject.externalID = -1;
                        break;

                    case MBUSCode.DEV_FORCE_READ:
                        // The external index below is assigned even when the meter is not in
                        // _enabledDevices; only the link from the device to this signal is
                        // skipped.
                        if(idxDevice != -1)
                        {
                            MBUSDevice device = mExternal._enabledDevices[idxDevice];
                            device.idxForceDevReading = bacObject.objectID;
                            mExternal._enabledDevices[idxDevice] = device;
                        }
                        bacObject.externalID = JalvirixMBUS.GetExternalIdx(mbusObject.code, mbusObject.deviceIndex);
                        break;

                    case MBUSCode.DEV_STATUS:
                        if(idxDevice != -1)
                        {
                            MBUSDevice device = mExternal._enabledDevices[idxDevice];
                            device.idxStatus = bacObject.objectID;
                            // For a status signal whose device is not enabled, externalID keeps
                            // the error-list position set in step 2.
                            mExternal._enabledDevices[idxDevice] = device;
                            bacObject.externalID = JalvirixMBUS.GetExternalIdx(mbusObject.code, mbusObject.deviceIndex);
                        }
                        break;

                }

                // The entry is a copy, so without this write-back the externalID set in the switch
                // would be lost.
                mInternal._errorSignals[i] = bacObject;
            }



            //5. Re-generate enabled units list
            mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.objectID).ToList();
            // Sorting by objectID comes first, and _bacObjectIdTable is read right after this
            // call, where each entry's row number becomes the externalID of its M-Bus partner.
            mInternal.FillBacOnbjectAuxTable();


            // Converts each enabled M-Bus object's externalID from its enabled-list position into
            // its row in _bacObjectIdTable.
            for(int i = 0; i < mInternal._bacObjectIdTable.Count; i++)
            {
                // Example: if the BACnet object that got enabled-list position 4 in step 1 sits in
                // row 7 of the table, enabled M-Bus object 4 gets externalID 7. Rows holding -1
                // and virtual rows are skipped.
                int val = mInternal._bacObjectIdTable[i].externalID;
                if (val != -1 && !mInternal._bacObjectIdTable[i].isVirtual)
                {
                    // val is still the enabled-list position given in step 1, so it indexes
                    // _enabledMbusObjects directly.
                    MBUSObject mbusObject = mExternal._enabledMbusObjects[val];
                    mbusObject.externalID = (short)i;
                    mExternal._enabledMbusObjects[val] = mbusObject;
                }
            }


            // These fields held objectIDs up to here; from now on they hold table positions, or -1
            // when the object is not in the table.
            mExternal.idxBusActivity = mInternal._bacObjectIdTable.FindIndex(x => x.objectID == mExternal.idxBusActivity);
            mExternal.idxForceBusReading = mInternal._bacObjectIdTable.FindIndex(x => x.objectID == mExternal.idxForceBusReading);
            mExternal.idxContPolling = mInternal._bacObjectIdTable.FindIndex(x => x.objectID == mExternal.idxContPolling);


            for (int i = 0; i < mExternal._enabledDevices.Count; i++)
            {
                MBUSDevice device = mExternal._enabledDevices[i];
                // Same conversion from objectID to table position for each device's own error,
                // force-read and status signals.
                device.idxCommError = mInternal._bacObjectIdTable.FindIndex(x => x.objectID == device.idxCommError);
                device.idxForceDevReading = mInternal._bacObjectIdTable.FindIndex(x => x.objectID == device.idxForceDevReading);
                device.idxStatus = mInternal._bacObjectIdTable.FindIndex(x => x.objectID == device.idxStatus);
                mExternal._enabledDevices[i] = device;
            }
            mExternal.idxCommErr = mInternal._bacObjectIdTable.FindIndex(x => x.objectID == mExternal.idxCommErr);

            //Sort mbus objects
            mExternal.SortMBUSArray();

            // Runs after SortMBUSArray; the read index it hands out is each M-Bus object's
            // position in _enabledMbusObjects at that moment, so that list must not be reordered
            // after this call.
            UpdateBACNetIndexes();

            // Must be reset before CreateAlarmFaultTables so that notification class ids start
            // from 0 on every build.
            mInternal.ncProcIdGenerator = 0; //First BACnet Instance for Notification Class procID

            mInternal.CreateAlarmFaultTables();
            // Runs after UpdateBACNetIndexes, on the final enabled lists.
            CreateConversionsTable();
            mInternal.CreateStatesTable();
        }

        /// <summary>
        /// Gives each enabled BACnet object that has an M-Bus source a read index of 32768 plus the
        /// position of that source, for example 32768 + 3 = 32771 for the fourth M-Bus object.
        /// </summary>
        private void UpdateBACNetIndexes()
        {
            //6. Update BACnet Objects for reading
            for (int i = 0; i < mExternal._enabledMbusObjects.Count; i++)
            {
                // externalID is the table row set after FillBacOnbjectAuxTable: the row gives the
                // objectID, and the objectID finds the BACnet object in _enabledBacObjects. A
                // value of -1 means the M-Bus object has no table row and its BACnet object gets
                // no read index.
                int index = mExternal._enabledMbusObjects[i].externalID;
                if(index != -1)
                {
                    int objID = mInternal._bacObjectIdTable[index].objectID;
                    BACNetSrvObject thisObject = mInternal._enabledBacObjects.Find(x => x.objectID == objID);
                    // The value is a struct copy; it only takes effect through the write-back by
                    // index two lines below.
                    thisObject.externalID = 32768 + i;
                    // The object is looked up a second time by objectID to get its position for
                    // the write-back; if two enabled objects share an objectID, both lookups reach
                    // the first of them.
                    int idxObj = mInternal._enabledBacObjects.FindIndex(x => x.objectID == objID);
                    mInternal._enabledBacObjects[idxObj] = thisObject;
                }
            }
        }

        /// <summary>
        /// Builds the shared conversion table for export. 0xFF (255) in conversionID means the
        /// object has no conversion.
        /// </summary>
        private void CreateConversionsTable()
        {
            // activeConversions and activeMappings are rebuilt empty on every call.
            // CreateConversionList is handed activeConversions, and its result becomes the
            // object's conversionID; activeMappings is only reset here.
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLUT>();

            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                Int32 conversionIdx = 0xFF;
                // Input-type BACnet objects never get a conversion on the BACnet side, whatever
                // filters they carry.
                if (!JalvirixBACnet.ObjectIsInput(mInternal._enabledBacObjects[i]))
                {
                    if (mInternal._enabledBacObjects[i].filterIDs.Count > 0 || mInternal._enabledBacObjects[i].operationIDs.Count > 0)
                    {
                        conversionIdx = JalvirixConversion.CreateConversionList(mInternal._enabledBacObjects[i].filterIDs, mInternal._enabledBacObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                    }
                }
                BACNetSrvObject thisObject = mInternal._enabledBacObjects[i];
                // conversionID is an Int16, so the 0xFF default is stored as 255, not as -1.
                thisObject.conversionID = (Int16)conversionIdx;
                mInternal._enabledBacObjects[i] = thisObject;
            }

            // M-Bus objects get no input-type check, so each half of a pair can carry its own
            // conversion, and an input-type BACnet object can still have one on its M-Bus side.
            for (int i = 0; i < mExternal._enabledMbusObjects.Count; i++)
            {
                Int32 conversionIdx = 0xFF;
                if (mExternal._enabledMbusObjects[i].filterIDs.Count > 0 || mExternal._enabledMbusObjects[i].operationIDs.Count > 0)
                {
                    conversionIdx = JalvirixConversion.CreateConversionList(mExternal._enabledMbusObjects[i].filterIDs, mExternal._enabledMbusObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                MBUSObject thisObject = mExternal._enabledMbusObjects[i];
                thisObject.conversionID = (Int16)conversionIdx;
                mExternal._enabledMbusObjects[i] = thisObject;
            }
        }


        public override void PostXBLActions()
        {
            // PreXBLActions works on reordered lists, so the main list is sorted by configID again
            // to restore the grid order.
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Update BACNet Parameters for JalvirixTest from XBL
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XBLElement> XBLInfo)
        {
            try
            {
                // Positions 2 and 3 of the XBL list are taken to be the BACnet and M-Bus nodes; an
                // index or cast error is logged and reported as false.
                mInternal.UpdateBACNetParametersFromXBL((XBLNode)XBLInfo[2]);
                mExternal.UpdateMBUSParametersFromXBL((XBLNode)XBLInfo[3]);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("UpdateProjectParametersFromXBL", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only licenseType 0 (permanent) changes the limits here. Any value outside 10/20/60/120
        /// sets the limits to -1, which CheckLicense treats as unlimited.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            // Convert.ToInt32 throws on non-numeric text, while a null string converts to 0, which
            // falls to the default branch and removes the limits.
            Int32 appLicenseIdx = Convert.ToInt32(appLicense);

            if (licenseType == 0)
            {
                //Permanent License
                switch (appLicenseIdx)
                {
                    case 10: mExternal.maxDevices = 10; mInternal.maxObjects = 250; mExternal.maxObjects = 250; break;
                    case 20: mExternal.maxDevices = 20; mInternal.maxObjects = 500; mExternal.maxObjects = 500; break;
                    case 60: mExternal.maxDevices = 60; mInternal.maxObjects = 1500; mExternal.maxObjects = 1500; break;
                    case 120: mExternal.maxDevices = 120; mInternal.maxObjects = 3000; mExternal.maxObjects = 3000; break;
                    default: mExternal.maxDevices = -1; mInternal.maxObjects = -1; mExternal.maxObjects = -1; break;
                }
            }
        }

        /// <summary>
        /// selectedIndex is matched against the tier numbers themselves, not against combo
        /// positions, and the tiers are the same as in UpdateProjectLicense and GetLicenseComment,
        /// so all three tables must change together.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                // Each step allows 25 objects per meter, for example 60 meters gives 1500 objects.
                case 10: mExternal.maxDevices = 10; mInternal.maxObjects = 250;  mExternal.maxObjects = 250; break;
                case 20: mExternal.maxDevices = 20; mInternal.maxObjects = 500;  mExternal.maxObjects = 500; break;
                case 60: mExternal.maxDevices = 60; mInternal.maxObjects = 1500;  mExternal.maxObjects = 1500; break;
                case 120: mExternal.maxDevices = 120; mInternal.maxObjects = 3000;  mExternal.maxObjects = 3000; break;
                // An unknown manual choice falls back to the licence read from the device, when
                // one is given.
                default: mExternal.maxDevices = -1; mInternal.maxObjects = -1; mExternal.maxObjects = -1; if (deviceLicense != null) UpdateProjectLicense(deviceLicense); break;
            }
        }

        /// <summary>
        /// Counts every active BACnet object, virtual ones included, whether or not its meter is
        /// enabled; CheckLicense also requires an enabled meter before it counts an object.
        /// </summary>
        public override Int32 GetActiveSignals()
        {
            Int32 activeSignals = 0;
            foreach (BACNetSrvObject bacObject in mInternal._bacObjects)
            {
                if (bacObject.active) activeSignals++;
            }
            return activeSignals;
        }

        public override Int32 GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        #endregion


        /// <summary>
        /// Text for a licence tier: a number outside the four tiers gives "-", and non-numeric text
        /// throws a FormatException.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            switch (Convert.ToInt32(license))
            {
                case 10: return "Max Obj=250 / Max MBUS Meters=10";
                case 20: return "Max Obj=500 / Max MBUS Meters=20";
                case 60: return "Max Obj=1500 / Max MBUS Meters=60";
                case 120: return "Max Obj=3000 / Max MBUS Meters=120";
                default: return "-";
            }
        }

        #region RAISED_EVENTS
        /// <summary>
        /// The relays pass an empty string as sender, so listeners cannot use sender to tell which
        /// half raised the event; UpdateThisSignal and AutoEnumRegistersHandler are the exceptions.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender must be a CellModification, or the cast throws InvalidCastException; it
            // is passed to the grid as the sender of the relayed event.
            CellModification cm = (CellModification)sender;
            UpdateThisSignalGridView(cm, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Passes the original sender and arguments through unchanged.
        /// </summary>
        private void AutoEnumRegistersHandler (object sender, EventArgs e)
        {
            AutoEnumColMainHandler(sender, e);
        }
        #endregion

        #region SignalsTab Specific Methods

        /// <summary>
        /// Manages the protocol specific behaviour in the row checking
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            // Column 0 holds the configID counted from 1, so 1 is subtracted to get the list
            // index.
            int configIndex = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;

            //Don't allow to change BAC type
            dataGridViewRow.Cells[mInternal.COL_BACTYPE].ReadOnly = true;

            //a) Manage BACNet Name
            if (mInternal.autoBacName)
            {
                // Name cells are read-only while names are generated automatically and editable
                // otherwise, and the state is set on every recheck of the row.
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = true;
            }
            else
            {
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = false;
            }

            //b) Manage Units
            if (mInternal._bacObjects[configIndex].isFixed || mInternal._bacObjects[configIndex].isVirtual)
            {
                //If is fixed, it is not editable
                dataGridViewRow.Cells[mInternal.COL_UNITS].ReadOnly = true;
                // Fixed and virtual rows get their units, COV increment, meter, code and register
                // cells locked, as well as the conversions cell.
                dataGridViewRow.Cells[mInternal.COL_COVINCREMENT].ReadOnly = true;
                // External columns follow the internal ones, so their cell index is offset by
                // mInternal.columnsCount. columnsInternal + columnsExternal is the conversions
                // column.
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DEVICE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_CODE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_REGISTER].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.columnsCount].ReadOnly = true;
            }

            return dataGridViewRow;
        }

        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            string[] internalData;
            string[] externalData;
            List<string[]> extraData = new List<string[]>();
            List<DataGridViewRow> exportationList = new List<DataGridViewRow>();

            // One row is built for each index from 0 to mInternal.objectsCount - 1, so that count
            // must not exceed the length of either list. Any exception is shown in a message box
            // and the list is emptied, so the grid gets no rows rather than a partial set.
            try
            {
                //Print the observations from 0 to configIndexId
                for (int i = 0; i < mInternal.objectsCount; i++)
                {

                    internalData =new string[mInternal.columnsCount];
                    externalData =new string[mExternal.columnsCount];
                    DataGridViewRow dataGridViewRow = new DataGridViewRow();

                    //Fill rows with each protocol data
                    mInternal.PopulateRow(ref dataGridViewRow, i, _externalType, false, false, true, "");
                    // Both halves write into the same row in this order, so BACnet cells come
                    // first, M-Bus cells start at mInternal.columnsCount, and the conversions cell
                    // is last.
                    mExternal.PopulateRow(ref dataGridViewRow, i);
                    PopulateExtraParameters(ref dataGridViewRow, i);


                    Color foreColor;
                    // Rows whose meter is disabled stay in the grid but are drawn in the disabled
                    // colour.
                    if(!mExternal.IsEnabledDevice(mExternal._mbusObjects[i]))
                    {
                        foreColor = JalvirixColors.FORE_CELL_DISABLED;
                    }
                    else
                    {
                        foreColor = JalvirixColors.FORE_CELL_ENABLED;
                    }


                   

                    foreach (DataGridViewCell cell in dataGridViewRow.Cells)
                    {

                        // General rows take priority over virtual ones; any other row gets the
                        // default background only when cell 1 converts to true, and otherwise
                        // keeps the style PopulateRow gave it.
                        if (mInternal._bacObjects[i].isGeneral)
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        else if (mInternal._bacObjects[i].isVirtual)
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        else if (Convert.ToBoolean(dataGridViewRow.Cells[1].Value) == true)
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;

                        cell.Style.ForeColor = foreColor;
                    }

                    exportationList.Add(dataGridViewRow);
                }
            }
            catch (Exception ex)
            {
                // Application.OpenForms[0], the first open form, is used as the owner of the
                // message box.
                MetroMessageBox.Show(Application.OpenForms[0], Resources.message_errorDataGrid + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                exportationList.Clear();
            }
            return exportationList;
        }

        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell dgvCell = new DataGridViewTextButtonCell();

            dgvCell = new DataGridViewTextButtonCell()
            {
                ButtonClickHandler = (o, e) =>
                {
                    // The row is read at click time from column 0 of the selected row, not from
                    // the i this cell was built with.
                    int configID;
                    // The button's control is two parents below the grid, and the row is taken
                    // from the first selected cell, not from the clicked cell.
                    DataGridViewCell cell = ((DataGridView)((Control)o).Parent.Parent).SelectedCells[0];
                    configID = Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1;

                    // The dialog gets conversion views of both halves of the pair plus the map
                    // tables and the object's current map index; nothing in the project changes
                    // unless it reports saveResults.
                    ConversionObject cvInternal = JalvirixConversion.GetConversionObject(mInternal._bacObjects[configID]);
                    ConversionObject cvExt = JalvirixConversion.GetConversionObject(mExternal._mbusObjects[configID]);
                    using (frmSelectConversion myForm = new frmSelectConversion(mFilters, mOperations, cvInternal, cvExt, INTERNAL_PROTOCOLS.BACNET, EXTERNAL_PROTOCOLS.MBUS, mInternal._MAPTables, mInternal._bacObjects[configID].mapIndex))
                    {
                        myForm.ShowDialog();
                        if (myForm.saveResults)
                        {
                            //Update objs with new values
                            mInternal._bacObjects[configID] = JalvirixConversion.ReplaceConversions(mInternal._bacObjects[configID], myForm.InternalObject, myForm.MAPIndex);
                            mExternal._mbusObjects[configID] = JalvirixConversion.ReplaceConversions(mExternal._mbusObjects[configID], myForm.ExternalObject);

                            // The cell reads "Enabled" when either half has a filter or operation,
                            // or when a multistate BACnet object has a map index, and "-"
                            // otherwise.
                            if (myForm.InternalObject.filterIDs.Count != 0 || myForm.InternalObject.operationIDs.Count != 0)
                            {
                                e.Text = "Enabled";
                            }
                            else if (myForm.ExternalObject.filterIDs.Count != 0 || myForm.ExternalObject.operationIDs.Count != 0)
                            {
                                e.Text = "Enabled";
                            }
                            else if (myForm.MAPIndex != -1 && JalvirixBACnet.ObjectIsMultistate(mInternal._bacObjects[configID]))
                            {
                                e.Text = "Enabled";
                            }
                            else
                            {
                                e.Text = "-";
                            }
                            UpdateNeedSave("", e);
                        }
                    }
                    // The click is marked handled whether or not the dialog saved anything.
                    e.Handled = true;
                }
            };

            // The initial text also counts a map index on any BACnet object, while the dialog
            // handler counts it only for multistate objects.
            if (mInternal._bacObjects[i].filterIDs.Count != 0 || mInternal._bacObjects[i].operationIDs.Count != 0)
            {
                dgvCell.Value = "Enabled";
            }
            else if (mExternal._mbusObjects[i].filterIDs.Count != 0 || mExternal._mbusObjects[i].operationIDs.Count != 0)
            {
                dgvCell.Value = "Enabled";
            }
            else if (mInternal._bacObjects[i].mapIndex != -1)
            {
                dgvCell.Value = "Enabled";
            }
            else
            {
                dgvCell.Value = "-";
            }

            row.Cells.Add(dgvCell);

            // Only virtual rows are locked here; CheckThisRowSpecific also locks this cell for
            // fixed rows.
            if (mInternal._bacObjects[i].isVirtual)
                dgvCell.ReadOnly = true;
        }

        /// <summary>
        /// Updates object information with the contents of an edited row
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {

            // The edited row is split at columnsInternal: cells before it go to the BACnet half
            // and cells up to columnsInternal + columnsExternal go to the M-Bus half, so the
            // conversions cell is not saved here. Each cell is cloned because a cell can belong to
            // only one row.
            DataGridViewRow dataRowToPassInternal = new DataGridViewRow();
            Int32 configID = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;

            //Clone internal
            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell cellClone = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                // DataGridViewCell.Clone does not copy the cell's value, so the value is copied by
                // hand.
                cellClone.Value = oldDataRow.Cells[i].Value;
                dataRowToPassInternal.Cells.Add(cellClone);
            }
            mInternal.SaveThisRow(dataRowToPassInternal, configID);

            //Clone external
            DataGridViewRow dataRowToPassExternal = new DataGridViewRow();
            for (int i = columnsInternal; i < (columnsInternal + columnsExternal); i++)
            {
                DataGridViewCell cellClone = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cellClone.Value = oldDataRow.Cells[i].Value;
                dataRowToPassExternal.Cells.Add(cellClone);
            }
            mExternal.SaveThisRow(dataRowToPassExternal, configID);

        }

        public override DataGridViewRow CreateNewRow(int indexRow=-1)
        {
            DataGridViewRow row = new DataGridViewRow();
            // With no insertion point, or on an empty list, the new pair is appended at the end
            // and its row is built here; an insertion returns an empty row and relies on a later
            // full repopulate.
            if (indexRow == -1 || mInternal._bacObjects.Count == 0)
            {
                // A new pair starts as an unnamed AI BACnet object with an M-Bus MEASURE object
                // whose device 0xFF ties it to no meter.
                mInternal.CreateBacNetObject("", BACNetType.AI, false, 95, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, false, -1, -1, false, "", -1, false);
                mInternal.objectsCount++;
                mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, 0xFF, MBUSCode.MEASURE, 0, false, false, false);
                mExternal.objectsCount++;
                row = new DataGridViewRow();
                mInternal.PopulateRow(ref row, mExternal.objectsCount - 1, _externalType, false, false, false, "");
                mExternal.PopulateRow(ref row, mInternal.objectsCount - 1);
                PopulateExtraParameters(ref row, mInternal.objectsCount - 1);
            }
            else
            {
                //Set new config idx in indexRow+1
                mInternal.IncrementIdxConfig(indexRow);
                mExternal.IncrementIdxConfig(indexRow);
                // idx is read after the shift. For example, if IncrementIdxConfig leaves configID
                // 4 at indexRow, the new pair gets configID 5, and sorting by configID then places
                // it at position 5 in both lists.
                int idx = mInternal._bacObjects[indexRow].configID + 1;
                mInternal.CreateBacNetObject("", BACNetType.AI, false, 95, 255, -1, "", idx, idx, false, false, -1, -1, false, "", -1, false);
                mInternal.objectsCount++;
                mExternal.CreateMBUSObject(idx, idx, 0xFF, MBUSCode.MEASURE, 0, false, false, false);
                mExternal.objectsCount++;
                // Re-sorting both lists keeps list position equal to configID, which the
                // index-based lookups in this class depend on.
                mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
                mExternal._mbusObjects = mExternal._mbusObjects.OrderBy(o => o.configID).ToList();
            }

            return row;
        }

        public override void CreateRows(int count, int indexRow=-1)
        {
            // Only insertion is handled; with indexRow -1 nothing is created.
            if (indexRow != -1)
            {
                //Set new config idx in indexRow+1
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);
                // Example: a count of 3 inserted after configID 4 gives new pairs with configIDs
                // 5, 6 and 7.
                int idx = mInternal._bacObjects[indexRow].configID + 1;
                for(int i = idx; i < idx+count; i++)
                {
                    mInternal.CreateBacNetObject("", BACNetType.AI, false, 95, 255, -1, "", i, i, false, false, -1, -1, false, "", -1, false);
                    mInternal.objectsCount++;
                    mExternal.CreateMBUSObject(i, i, 0xFF, MBUSCode.MEASURE, 0, false, false, false);
                    mExternal.objectsCount++;
                }

                mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
                mExternal._mbusObjects = mExternal._mbusObjects.OrderBy(o => o.configID).ToList();
            }
        }

        public override void DeleteObject(int index)
        {
            // Both lists are trimmed at the same index, then configID and externalID are
            // renumbered 0..n-1 so that position, configID and externalID stay equal.
            mInternal._bacObjects.RemoveAt(index);

            mExternal._mbusObjects.RemoveAt(index);

            // The counts are taken from the list lengths rather than decremented, so they match
            // the lists after every delete.
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._mbusObjects.Count;
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject bacObject = mInternal._bacObjects[i];
                bacObject.configID = (short)i;
                bacObject.externalID = (short)i;
                mInternal._bacObjects[i] = bacObject;
            }

            for(int i = 0; i < mExternal._mbusObjects.Count; i++)
            {
                MBUSObject mbusObject = mExternal._mbusObjects[i];
                mbusObject.configID = (short)i;
                mbusObject.externalID = (short)i;
                mExternal._mbusObjects[i] = mbusObject;
            }
        }

        /// <summary>
        /// Depends only on isFixed; virtual rows that are not fixed can be removed.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            if(mInternal._bacObjects[index].isFixed == true)
                return false;
            else
                return true;
        }

        public override bool IsVirtualRow(int index)
        {
            if (mInternal._bacObjects[index].isVirtual == true)
                return true;
            else
                return false;
        }

        public override bool IsGeneralRow(int index)
        {
            if (mInternal._bacObjects[index].isGeneral == true)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Uses the same enabled-meter test as PopulateSignalsGridView to grey out rows of disabled
        /// meters.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if(!mExternal.IsEnabledDevice(mExternal._mbusObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            else
            {
                return Color.Black;
            }
        }

        public override void MoveRow(int index, bool moveDown)
        {
            // Swaps the object with its neighbour in both lists and exchanges their configIDs. The
            // caller must keep index+1 or index-1 within range.
            BACNetSrvObject tempBacObject = mInternal._bacObjects[index];
            MBUSObject tempMbusObject = mExternal._mbusObjects[index];

            if (moveDown == true)
            {
                BACNetSrvObject tempBACNextObject = mInternal._bacObjects[index + 1];
                // externalID follows configID. For example, moving index 3 down gives that pair
                // configID 4 at position 4 and its neighbour configID 3 at position 3, in both
                // lists.
                tempBacObject.configID = (short)(tempBacObject.configID + 1);
                tempBacObject.externalID = tempBacObject.configID;
                tempBACNextObject.configID = (short)(tempBACNextObject.configID - 1);
                tempBACNextObject.externalID = tempBACNextObject.configID;

                MBUSObject tempMBUSNextObject = mExternal._mbusObjects[index + 1];
                tempMbusObject.configID = (short)(tempMbusObject.configID + 1);
                tempMbusObject.externalID = (short)tempMbusObject.configID;
                tempMBUSNextObject.configID = (short)(tempMBUSNextObject.configID - 1);
                tempMBUSNextObject.externalID = (short)tempMBUSNextObject.configID;

                mInternal._bacObjects[index] = tempBACNextObject;
                mInternal._bacObjects[index + 1] = tempBacObject;

                mExternal._mbusObjects[index] = tempMBUSNextObject;
                mExternal._mbusObjects[index + 1] = tempMbusObject;
            }
            else
            {
                // Moving up mirrors the down case, using the previous entry at index - 1.
                BACNetSrvObject tempBACPrevObject = mInternal._bacObjects[index -1];
                tempBacObject.configID = (short)(tempBacObject.configID - 1);
                tempBacObject.externalID = tempBacObject.configID;
                tempBACPrevObject.configID = (short)(tempBACPrevObject.configID + 1);
                tempBACPrevObject.externalID = tempBACPrevObject.configID;

                MBUSObject tempMBUSPrevObject = mExternal._mbusObjects[index -1];
                tempMbusObject.configID = (short)(tempMbusObject.configID - 1);
                tempMbusObject.externalID = (short)tempMbusObject.configID;
                tempMBUSPrevObject.configID = (short)(tempMBUSPrevObject.configID + 1);
                tempMBUSPrevObject.externalID = (short)tempMBUSPrevObject.configID;

                mInternal._bacObjects[index] = tempBACPrevObject;
                mInternal._bacObjects[index -1] = tempBacObject;

                mExternal._mbusObjects[index] = tempMBUSPrevObject;
                mExternal._mbusObjects[index - 1] = tempMbusObject;
            }
        }

        /// <summary>
        /// Checks run in order and the first failure is returned: BACnet settings, M-Bus settings,
        /// licence limits, then per-object checks.
        /// </summary>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            if (!mInternal.CheckBacNetParams(isDHCP))
                return "Error checking BacNet parameters";


            if (!CheckMBUSParams())
                return "Error checking MBUS parameters";

            // CheckLicense rebuilds _enabledBacObjects and the M-Bus enabled lists as a side
            // effect; on success it empties the two M-Bus lists again, and PreXBLActions rebuilds
            // all of them for export.
            string license = CheckLicense();
            if (license == ERROR_MAXOBJECTS)
                return Resources.error_maxObjects + mInternal.maxObjects.ToString();

            if (license == ERROR_MAXDEVICES)
                return Resources.error_mbus_maxDevices + mExternal.maxDevices.ToString();

            // CheckObjects sets firstError only when it finds a fault, so the caller must pass -1
            // for "0" to mean success.
            license = CheckObjects(ref firstError);
            if (firstError == -1)
                return "0";

            return license;
        }

        /// <summary>
        /// Only active objects are checked: duplicate names first, then duplicate objectIDs, then
        /// each pair's own checks, stopping at the first problem and reporting its configID through
        /// firstError.
        /// </summary>
        string CheckObjects(ref int firstError)
        {

            List<BACNetSrvObject> bacObjects = mInternal._bacObjects.Where(x => x.active).ToList();
            // Selects M-Bus objects whose partner is active, so both lists keep the same order and
            // the same count and can be paired by i below.
            List<MBUSObject> mbusObjects = mExternal._mbusObjects.Where(x => mInternal._bacObjects[x.configID].active).ToList();

            // GroupBy with Skip(1) yields every extra copy of a name, compared case-sensitively.
            // For names A, B, A, A it yields the second and third A, and the second A in list
            // order is reported first.
            IEnumerable<BACNetSrvObject> repeatedNames = bacObjects.GroupBy(s => s.name).SelectMany(grp => grp.Skip(1));
            if (repeatedNames.Count() > 0)
            {
                if (mInternal.autoBacName)
                {
                    // With automatic names, a repeated name is an error only when the prefix also
                    // repeats.
                    IEnumerable<BACNetSrvObject> repeatedPrefixName = bacObjects.GroupBy(s => new { s.name, s.prefix }).SelectMany(grp => grp.Skip(1));
                    if (repeatedPrefixName.Count() > 0)
                    {
                        firstError = repeatedPrefixName.ElementAt(0).configID;
                        return "Duplicated BAC name";
                    }
                }
                else
                {
                    firstError = repeatedNames.ElementAt(0).configID;
                    return "Duplicated BAC name";
                }
            }

            //Check BAC Objects Id
            IEnumerable<BACNetSrvObject> repeatedBACObjectID = bacObjects.GroupBy(s => s.objectID).SelectMany(grp => grp.Skip(1).Take(1));
            if (repeatedBACObjectID.Count() > 0)
            {
                firstError = repeatedBACObjectID.ElementAt(0).configID;
                return "Duplicated ObjectId";
            }


            for (int i = 0; i < bacObjects.Count; i++)
            {
                string dev = mInternal.CheckProjectObjects(bacObjects[i], ref firstError);
                if (dev != "0")
                    return dev;
                // Virtual rows skip the M-Bus check, and the first answer other than "0" from
                // either half ends the loop.
                if(!bacObjects[i].isVirtual)
                {
                    dev = mExternal.CheckProjectObjects(mbusObjects[i], ref firstError);
                    if (dev != "0")
                        return dev;
                }
                
            }
            return "0";
        }

        /// <summary>
        /// Drops filter and operation references whose id is past the end of mFilters or
        /// mOperations; for example, with 3 filters left, ids 0 to 2 stay and id 3 is removed. Ids
        /// that still fit are not renumbered.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject thisObject = mInternal._bacObjects[i];
                // Runs backwards so that RemoveAt does not shift the items still to be checked;
                // drops filter ids that point past the current filter list.
                for (int j = thisObject.filterIDs.Count; j > 0; j--)
                {
                    if (thisObject.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        thisObject.filterIDs.RemoveAt(j - 1);

                    }

                }
                for (int j = thisObject.operationIDs.Count; j > 0; j--)
                {
                    if (thisObject.operationIDs[j - 1].id > mOperations.Count - 1)
                    {
                        thisObject.operationIDs.RemoveAt(j - 1);
                    }
                }
                // The object is a struct copy and is written back to keep the change; the id lists
                // themselves are shared references.
                mInternal._bacObjects[i] = thisObject;
            }

            for (int i = 0; i < mExternal._mbusObjects.Count; i++)
            {
                MBUSObject thisObject = mExternal._mbusObjects[i];
                for (int j = thisObject.filterIDs.Count; j > 0; j--)
                {
                    if (thisObject.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        thisObject.filterIDs.RemoveAt(j - 1);

                    }

                }
                for (int j = thisObject.operationIDs.Count; j > 0; j--)
                {
                    if (thisObject.operationIDs[j - 1].id > mOperations.Count - 1)
                    {
                        thisObject.operationIDs.RemoveAt(j - 1);
                    }
                }

                mExternal._mbusObjects[i] = thisObject;
            }

        }


        /// <summary>
        /// Check license restrictions
        /// </summary>
        /// <returns>"OK" if meets all requirements, else the license error code</returns>
        private string CheckLicense()
        {
            //1. Update Information Only for enabled objects (Exportable)
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            // These are the same fields PreXBLActions fills, so calling CheckLicense replaces
            // their contents.
            mExternal._enabledMbusObjects = new List<MBUSObject>();
            mExternal._enabledDevices = new List<MBUSDevice>();

            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                // Unlike PreXBLActions, virtual signals are counted here too, so error signals
                // count against the object limit.
                if (mInternal._bacObjects[i].active && mExternal.IsEnabledDevice(mExternal._mbusObjects[i]))
                {
                    BACNetSrvObject bacObject = mInternal._bacObjects[i];
                    // The temporary position set here stays in _enabledBacObjects after the method
                    // returns.
                    bacObject.externalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(bacObject);

                    mExternal._enabledMbusObjects.Add(mExternal._mbusObjects[i]);
                }
            }

            //Create device list
            for(int i = 0; i < mExternal._mbusDevices.Count; i++)
            {
                // A device counts toward the limit only when at least one enabled object
                // references it.
                if(mExternal._enabledMbusObjects.FindIndex(x => x.deviceIndex == i) != -1)
                {
                    // Device position i in _mbusDevices is matched against the objects'
                    // deviceIndex, so a meter counts once however many objects it has.
                    mExternal._enabledDevices.Add(mExternal._mbusDevices[i]);
                }

            }

            //2. Check if empty table or if exceded maxObjects
            if (mInternal.maxObjects != -1)
                if (mInternal._enabledBacObjects.Count > mInternal.maxObjects || mExternal._enabledMbusObjects.Count > mExternal.maxObjects)
                    return ERROR_MAXOBJECTS;

            //3. Check if exceded maxDevices (Only for M-BUS)
            if (mExternal.maxDevices != -1)
                if (mExternal._enabledDevices.Count > mExternal.maxDevices)
                    return ERROR_MAXDEVICES;

            // Only the M-Bus lists are emptied on success; _enabledBacObjects keeps its contents
            // until the next export or check rebuilds it.
            mExternal._enabledMbusObjects.Clear();
            mExternal._enabledDevices.Clear();


            return "OK";
        }

        private bool CheckMBUSParams()
        {
            return true;
        }

        /// <summary>
        /// Each call adds the handlers to the control again, so calling it twice on one control
        /// runs each handler twice. The auto-name checkbox is set from the project value.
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
        /// Both branches pass the new flag to UpdateBacName, and the save flag is raised even if
        /// the box was set to the state it already had.
        /// </summary>
        public void UpdateAutoBacName(object sender, EventArgs e)
        {
            CheckBox cb_autoBacName = (CheckBox)sender;
            mInternal.autoBacName = cb_autoBacName.Checked;
            if (cb_autoBacName.Checked)
            {
                //Update BACnet Objects Name, descriptions and BV NCIndexes
                mInternal.UpdateBacName(true);
            }
            else
            {
                mInternal.UpdateBacName(false);
            }
            UpdateNeedSave(sender, e);        }

        public void AutoEnumBacInstance(object sender, EventArgs e)
        {
            // The sender carries the start value and step as an AutoEnumStruct; the numbering
            // itself is done by the BACnet half.
            AutoEnumStruct autoEnum = (AutoEnumStruct)sender;
            mInternal.AutoEnumBACInstance(autoEnum.startIndex, autoEnum.increment);
            UpdateNeedSave(sender, e);
        }

        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            // Only the cells in e.Args[0] are renumbered, and mInternal.columnsCount tells the
            // M-Bus half where its columns start; a false result skips the save event.
            AutoEnumStruct autoEnum = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            if (!mExternal.AutoEnumRegisters(autoEnum.startIndex, autoEnum.increment, selectedCells, mInternal.columnsCount))
                return;
            UpdateNeedSave(sender, e);
        }

        //Manages specific changes in device for a row moved up or down.
        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow, bool move_down)
        {
            // Both branches perform the same swap, so move_down makes no difference here. For
            // example, rows showing 3 and 4 end up showing 4 and 3, both in column 0 and in the
            // first M-Bus column.
            int sw;
            if (move_down == true)
            {
                sw = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                // The first external column mirrors the row number in column 0, so both cells are
                // swapped together.
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = sw.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = sw.ToString();
            }
            else
            {

                sw = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = sw.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = sw.ToString();
            }
        }

        #endregion

        #region Form utils
        public override Form LoadInternalForm()
        {
            // GetInternalForm must return a frmInternalBacnet, or the cast throws. TopLevel false
            // lets the form be hosted as a child control that fills its container.
            frmInternalBacnet form = (frmInternalBacnet)GetInternalForm();
            form.UpdateInfo += UpdateInfoInternal;
            form.ManageMultistateValues += ManageMultistateValues;
            form.ManageBinaryValues += ManageBinaryValues;
            form.ManageNotificationClass += ManageNotificationClass;
            form.ManageCalendars += ManageCalendars;
            form.ManageSchedulers += ManageSchedulers;
            form.ManageTrendLogs += ManageTrendLogs;
            form.ShowObjectsInfo += ShowObjectsInfo;

            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;
            // The 64-character name option is enabled only when
            // JalvirixBACnet.MaxLength64Available allows it for this project.
            form.EnableBACNameLength(JalvirixBACnet.MaxLength64Available(this));
            return form;
        }

        public override Form LoadExternalForm()
        {
            // Same hosting setup as the BACnet form, with the device, register, timeout and
            // stop-update events routed to the handlers below.
            frmExternalMBUS form = (frmExternalMBUS)GetExternalForm();
            form.UpdateInfo += UpdateInfoExternal;
            form.ModifyDevice += ModifyDevice;
            form.RemoveDevice += RemoveDevice;
            form.AddDevice += AddDevice;
            form.InitializeDevices += InitializeDevices;
            form.AddRegisters += AddRegisters;
            form.StopUpdate += StopUpdate;
            form.ManageTimeouts += ManageTimeouts;

            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;
            return form;
        }

        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalBacnet form = (frmInternalBacnet)_form;

            // Copies project values into the controls. If these assignments fire the form's change
            // events, UpdateInfoInternal sees equal values and does not mark the project as
            // changed.
            form.tb_deviceName.Text = mInternal.devName;
            form.tb_pwd.Text = mInternal.password;
            form.tb_devInstance.Text = mInternal.devInstance.ToString();

            // Any length other than 32 shows as the second option.
            if(mInternal.maxBacNameLength == MAX_LENGTH_STRING)
            {
                form.cb_maxNameLength.SelectedIndex = 0;
            }
            else
            {
                form.cb_maxNameLength.SelectedIndex = 1;
            }

            form.tb_udpPort.Text = mInternal.udpPort.ToString();
            // Foreign device is checked before BBMD, so a project with both flags set shows as a
            // foreign device.
            if (mInternal.foreignDevice) form.cb_networkRole.SelectedIndex = 1;
            else if (mInternal.isBBMD) form.cb_networkRole.SelectedIndex = 2;
            else form.cb_networkRole.SelectedIndex = 0;
            form.tb_bbmdIP.Text = mInternal.bbmdIP;
            form.tb_registrationTTL.Text = mInternal.registrationTTL.ToString();

            List<DataGridViewRow> rows = mInternal.CreateBDTRows();

            //We add the list to the DGV
            form.dgv_bdt.Rows.Clear();
            foreach (DataGridViewRow row in rows)
            {
                form.dgv_bdt.Rows.Add(row);
            }

            form.tb_maxMasters.Text = mInternal.maxMasters.ToString();
            form.tb_maxInfoFrames.Text = mInternal.maxInfoFrames.ToString();
            form.tb_mac.Text = mInternal.macAddress.ToString();
            // The baud rate is stored as the combo index, not as a rate.
            form.cb_baudrate.SelectedIndex = mInternal.baudRate;

            // media true selects IP and shows the IP panel; for MS/TP the MS/TP panel is moved to
            // the IP panel's position, so both modes use the same spot.
            if (mInternal.media)
            {
                form.rb_MSTP.Checked = false;
                form.rb_IP.Checked = true;
                form.p_IP.Visible = true;
                form.p_MSTP.Visible = false;            
            }
            else
            {
                form.rb_MSTP.Checked = true;
                form.rb_IP.Checked = false;
                form.p_MSTP.Visible = true;
                form.p_IP.Visible = false;
                form.p_MSTP.Location = form.p_IP.Location;
            }

        }
        public override void LoadExternalConfigOptions(Control _form)
        {
            // The form gets the project's meter list; autoCheckNode is true only while the tree is
            // being filled and is set back to false at the end.
            frmExternalMBUS form = (frmExternalMBUS)_form;
            form.InitializeDevicesArray(mExternal._mbusDevices);
            form.autoCheckNode = true;

            form.cb_contPolling.Checked = mExternal.continousPoll;
            form.cb_readOnStart.Checked = mExternal.readOnStart;
            form.cb_resetOnStart.Checked = mExternal.resetOnStart;
            form.cb_resetSubcode.Checked = mExternal.enableResetSubcode;

            form.nb_pollPeriod.Value = (decimal)mExternal.timePolling;

            // The M-Bus baud rate is shown as combo text, while the BACnet baud rate is shown as a
            // combo index.
            form.cb_baudrate.Text = mExternal.baudrate.ToString();

            form.tv_devices.Nodes.Clear();
            form.tv_devices.Nodes.Add("M-Bus Devices");


            foreach (MBUSDevice dev in mExternal._mbusDevices)
            {
                // Each meter's node comes from GetDeviceTreeNode, goes under the single root node,
                // and has its Checked state copied into the tri-state view.
                TreeNode deviceNode = mExternal.GetDeviceTreeNode(dev);

                form.tv_devices.Nodes[0].Nodes.Add(deviceNode);

                if (deviceNode.Checked)
                    form.tv_devices.SetChecked(deviceNode, TriStateTreeView.CheckState.Checked);
                else
                    form.tv_devices.SetChecked(deviceNode, TriStateTreeView.CheckState.Unchecked);
            }

            form.tv_devices.ExpandAll();
            // Called after the devices are loaded into the form, so the comms setup sees a device
            // table that is not empty.
            form.InitializeComms(_mComm);   //Devices table is not empty when we open the form
            form.autoCheckNode = false;
        }

        /// <summary>
        /// Stores the comm object for later LoadExternalConfigOptions calls and hands it to the
        /// form at once.
        /// </summary>
        public override void InitializeComms(SelroTor commObject, Control _form)
        {
            frmExternalMBUS form = (frmExternalMBUS)_form;

            _mComm = commObject;

            form.InitializeComms(_mComm);
        }


        /*
         *  -------------------------------------------------------------------
         *  DIAGNOSTIC MODE
         *  -------------------------------------------------------------------
         */


        /// <summary>
        /// Parse Change of value received from diagnostic mode
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            // A reply is turned into a configID in id and a float in value; optParam1 is set only
            // by BACnet replies. Up to two trailing CR or LF characters are removed, so a line
            // ending "=10.5\r\n" parses as "=10.5".
            try
            {
                // Lines starting with "0" are BACnet replies; any other line is read as an M-Bus
                // reply.
                if (line.StartsWith("0"))
                {
                    // Response to read/write with BAC:00000000=32767|11 --> BAC:%04X=%d|%d;%d

                    // Check CR+LF
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);
                    // A second strip handles a CR and LF pair.
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);

                    // Example: "0BS:0000001A=21.5;0;3" splits into "0BS:0000001A" and "21.5;0;3",
                    // giving objectID 0x1A, value 21.5 and optParam1 3. A line without '=' or ':'
                    // fails the index and lands in the catch.
                    string[] tempResponse = line.Split('=');
                    // The part between ':' and '=' is the objectID in hex. A missing object
                    // produces the default struct, so id becomes its default configID instead of
                    // an error.
                    int objectID = Int32.Parse(tempResponse[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);
                    BACNetSrvObject bacObject = mInternal._bacObjects.Find(x => x.objectID == objectID);
                    id = bacObject.configID;

                    //Update value
                    if (tempResponse[1] == "f")
                    {
                        // "f" marks a failed read and is reported as 255.
                        value = 0xFF;
                    }
                    else
                    {
                        // Parsed with the invariant culture so that '.' is the decimal separator
                        // whatever the system locale.
                        value = float.Parse(tempResponse[1].Split(';')[0], CultureInfo.InvariantCulture.NumberFormat);
                    }
                    // Only a third ';' field sets optParam1; with one or two fields the caller's
                    // value is left as it was.
                    if (tempResponse[1].Split(';').Length == 3)
                    {
                        optParam1 = Convert.ToInt32(tempResponse[1].Split(';')[2]);
                    }
                }
                else
                {
                    //                        0:01234567=10.5;0;32767
                    // Response to read/write with M-BUS:0012300A=32767 --> M-BUS:%06X%02X=%d,%d

                    // Check CR+LF
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);

                     string[] tempResponse = line.Split('=');
                    int diagnosticID = Int32.Parse(tempResponse[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);
                    // The hex text after ':' is handed to the M-Bus half as text to find the row
                    // id.
                    id = mExternal.GetConfigIndexFromDiagnostic(tempResponse[0].Split(':')[1]);


                    //Update value

                    if (tempResponse[1] == "f" || tempResponse[1] =="")
                    {
                        // An empty M-Bus value counts as a failed read, while an empty BACnet
                        // value fails float.Parse and lands in the catch with id and value -1.
                        value = 0xFF;
                    }
                    else
                    {
                        // "inf" returns early and leaves id set but value unchanged.
                        if(tempResponse[1].Split(';')[0] == "inf")
                        {
                            return;
                        }
                        value = float.Parse(tempResponse[1].Split(';')[0], CultureInfo.InvariantCulture.NumberFormat);
                    }


                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("ParseChangeOfValue", e);
                // On any parse failure id and value are both -1 so the caller can ignore the line.
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Create writing line from diagnostic mode
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            // Returns "" whenever no line can be built, including after any exception, so the
            // caller has nothing to send. BACnet writes get the "0BS:" prefix and M-Bus writes
            // "1MU:", matching the leading character ParseChangeOfValue checks.
            string stringToSend = "";
            try
            {
                // Column 2 is the BACnet value column; any other column writes to the M-Bus side.
                if (columnIndex == 2)
                {
                    if (JalvirixBACnet.CreateSignalViewerLineNoPrefix(mInternal._bacObjects[id], value, priority) == "")
                        return "";
                    stringToSend = "0BS:" + JalvirixBACnet.CreateSignalViewerLineNoPrefix(mInternal._bacObjects[id], value, priority);
                }
                else
                {
                    // id indexes _mbusObjects directly, and that object's configID is turned into
                    // the diagnostic index text.
                    stringToSend = JalvirixMBUS.CreateSignalViewerLineNoPrefix(mExternal._mbusObjects[id], mExternal.GetDiagnosticIndex(mExternal._mbusObjects[id].configID), value);
                    if (stringToSend == "")
                        return "";
                    stringToSend = "1MU:" + stringToSend;
                }

                return stringToSend;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Create send diagnostic line
        /// </summary>
        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            try
            {
                string toSend;
                if (columnIndex == 2)
                {
                    BACNetSrvObject bacObject = mInternal._bacObjects[objectIndex];
                    // objectID as upper-case hex padded to 8 digits, for example 0x1A gives
                    // "0000001A".
                    string stringObjId = bacObject.objectID.ToString("X");
                    stringObjId = stringObjId.PadLeft(8, '0');
                    toSend = "0BS:" + stringObjId + "?";
                }
                else
                {
                    // objectIndex goes straight to GetDiagnosticIndex here, while
                    // CreateUpdateValueLine passes the object's configID; the two agree while list
                    // position equals configID.
                    string idxHex = mExternal.GetDiagnosticIndex(objectIndex);
                    toSend = "1MU:" + idxHex + "?";
                }

                return toSend;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return "";
            }

        }

        /// <summary>
        /// Create ask for LV + HV +  NV
        /// </summary>
        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                // Asks about both halves of one row: element 0 for the BACnet object and element 1
                // for its M-Bus partner; on failure both elements are empty strings.
                string[] lines = new string[2];
                string BACobjectID, OID;


                BACNetSrvObject bacObject;
                bacObject = mInternal._bacObjects[id];
                BACobjectID = bacObject.objectID.ToString("X");
                BACobjectID = BACobjectID.PadLeft(8, '0');
                lines[0] = "0BS:" + BACobjectID + "?";

                OID = mExternal.GetDiagnosticIndex(id);
                lines[1] = "1MU:" + OID + "?";

                return lines;
            }
            catch (Exception e)
            {
                string[] lines = new string[] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return lines;
            }
        }
        #endregion

        /// <summary>
        ///  Return if update value is enabled for this object
        /// </summary>
        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        /// <summary>
        ///  Return if update value is enabled for this object
        /// </summary>
        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        /// <summary>
        /// Omol project from DataGridView (Used in TestMode)
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            //Make copy for restore if import is not correct
            mInternal._bacObjectsForRestore = new List<BACNetSrvObject>();
            // ToList makes a new list, so later adds and clears of _bacObjects do not change the
            // restore copy; the struct items are copied too.
            mInternal._bacObjectsForRestore = mInternal._bacObjects.ToList();
            mExternal._mbusObjectsForRestore = new List<MBUSObject>();
            mExternal._mbusObjectsForRestore = mExternal._mbusObjects.ToList();
            int i = -1;     //To show error on this row
            try
            {
                //We change objects from excel
                if (addSignals)
                {
                    // Add mode appends the imported pairs after the existing rows, and their
                    // configIDs continue from the current objectsCount.
                    for (int rowExcel = 0; rowExcel < dgv_excel.Rows.Count; rowExcel++)
                    {
                        i = rowExcel;
                        bool isStatus = false;
                        bool isGeneral = false;
                        // .Value.ToString() throws on an empty cell, which sends the whole import
                        // to the restore path.
                        string stringCode = dgv_excel.Rows[rowExcel].Cells[mInternal.columnsCount + mExternal.COL_CODE].Value.ToString();
                        string stringDevice = dgv_excel.Rows[rowExcel].Cells[mInternal.columnsCount + mExternal.COL_DEVICE].Value.ToString();

                        
                        // Codes 1-3, and code 0 with no device ("-"), are bus-wide signals; code 0
                        // with a device and codes 4-5 are per-meter status signals.
                        if ((stringCode.StartsWith("0") && stringDevice == "-") ||      //Comm Err
                            stringCode.StartsWith("1") || stringCode.StartsWith("2") || stringCode.StartsWith("3"))          //Force/Cont/Bus
                        {
                            isGeneral = true;
                        }
                        else if ((stringCode.StartsWith("0") && stringDevice != "-") ||     //Dev err
                            stringCode.StartsWith("4") || stringCode.StartsWith("5"))  //Force/Status
                        {
                            isStatus = true;
                        }


                        // Both halves read the same grid row: BACnet cells from column 0 and M-Bus
                        // cells from mInternal.columnsCount, with the same isStatus and isGeneral
                        // flags.
                        BACNetSrvObject bacObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[rowExcel], 0, mInternal.objectsCount, isStatus, isGeneral);
                        mInternal._bacObjects.Add(bacObject);
                        mInternal.objectsCount++;

                        MBUSObject mbusObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[rowExcel], mInternal.columnsCount, mExternal.objectsCount, isStatus, isGeneral);
                        mExternal._mbusObjects.Add(mbusObject);
                        mExternal.objectsCount++;
                    }
                }
                else
                {
                    // Replace mode empties both lists first; the restore copies taken above bring
                    // them back if a row fails.
                    mInternal._bacObjects.Clear();
                    mExternal._mbusObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;

                    for (int j = 0; j < dgv_excel.Rows.Count; j++)
                    {
                        // In replace mode the error row number is counted from 1, while in add
                        // mode it is counted from 0.
                        i = j + 1;
                        bool isStatus = false;
                        bool isGeneral = false;
                        string stringCode = dgv_excel.Rows[j].Cells[mInternal.columnsCount + mExternal.COL_CODE].Value.ToString();
                        string stringDevice = dgv_excel.Rows[j].Cells[mInternal.columnsCount + mExternal.COL_DEVICE].Value.ToString();

                        if ((stringCode.StartsWith("0") && stringDevice == "-") ||      //Comm Err
                            stringCode.StartsWith("1") || stringCode.StartsWith("2") || stringCode.StartsWith("3"))          //Force/Cont/Bus
                        {
                            isGeneral = true;
                        }
                        else if ((stringCode.StartsWith("0") && stringDevice != "-") ||     //Dev err
                            stringCode.StartsWith("4") || stringCode.StartsWith("5"))  //Force/Status
                        {
                            isStatus = true;
                        }

                        BACNetSrvObject bacObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[j], 0, mInternal.objectsCount, isStatus, isGeneral);
                        mInternal._bacObjects.Add(bacObject);
                        mInternal.objectsCount++;

                        MBUSObject mbusObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[j], mInternal.columnsCount, mExternal.objectsCount, isStatus, isGeneral);
                        mExternal._mbusObjects.Add(mbusObject);
                        mExternal.objectsCount++;
                    }
                }


                // Counts are re-synced from the lists in case they drifted during import.
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._mbusObjects.Count;

                // The restore copies are discarded only after a complete import.
                UpdateSignalsGridView("", new EventArgs());
                mInternal._bacObjectsForRestore.Clear();
                mExternal._mbusObjectsForRestore.Clear();
            }
            catch (Exception exceptionWritting)
            {
                JalvirixLog.WriteError(exceptionWritting);
                // While i is still -1 no row has been read yet, so the message carries no row
                // number.
                if (i == -1)  MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                else MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + i.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // On any failure both lists go back to the state before the import, so a partly
                // imported file leaves nothing behind.
                mInternal._bacObjects = mInternal._bacObjectsForRestore.ToList();
                mExternal._mbusObjects=  mExternal._mbusObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._bacObjects.Count();
                mExternal.objectsCount = mExternal._mbusObjectsForRestore.Count();
                mInternal._bacObjectsForRestore.Clear();
                mExternal._mbusObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Check row integrity
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            // The row is split at columnsInternal as in UpdateObjectsFromRowInfo, and the M-Bus
            // half is checked only when the BACnet half did not return ERROR.
            RowValidation rowCheck = RowValidation.OK;

            DataGridViewRow dataRowToPassInternal = new DataGridViewRow();
            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell cellClone = (DataGridViewCell)row.Cells[i].Clone();
                cellClone.Value = row.Cells[i].Value;
                dataRowToPassInternal.Cells.Add(cellClone);
                cellClone.ReadOnly = false;
            }

            rowCheck = mInternal.CheckThisExcelRow(dataRowToPassInternal, out errorMessage);
            if (rowCheck != RowValidation.ERROR)
            {
                DataGridViewRow dataRowToPassExternal = new DataGridViewRow();
                for (int i = (0+columnsInternal); i < (columnsExternal + columnsInternal); i++)
                {
                    DataGridViewCell cellClone = (DataGridViewCell)row.Cells[i].Clone();
                    cellClone.Value = row.Cells[i].Value;
                    dataRowToPassExternal.Cells.Add(cellClone);
                    cellClone.ReadOnly = false;
                }

                RowValidation rowCheckExternal = mExternal.CheckThisExcelRow(dataRowToPassExternal, out errorMessage);
                // RowValidation values are compared by order, so the worse of the two results is
                // returned. errorMessage then comes from the external check even when that result
                // is not the worse one.
                if (rowCheckExternal > rowCheck)
                    return rowCheckExternal;
            }

            return rowCheck;

        }

       
        /// <summary>
        /// Dispatches on the sending control's Name: each case compares the control's value with
        /// the stored one, stores it and notes a change, and UpdateNeedSave is raised once at the
        /// end. Text fields go through Convert.ToInt32, so non-numeric text throws out of the
        /// handler, and unknown names are ignored.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            bool somethingChanged = false;
            bool forceUpdate = false;
            Control ctrl = (Control)sender;
            switch (ctrl.Name)
            {
                case "tb_udpPort":

                    // The ushort cast after Convert.ToInt32 wraps out-of-range input in the
                    // default unchecked context, so 70000 becomes 4464.
                    if (mInternal.udpPort != (ushort)Convert.ToInt32(ctrl.Text) ) { somethingChanged = true; }
                    mInternal.udpPort = (ushort)Convert.ToInt32(ctrl.Text);
                    // The BBMD table uses the same UDP port, so a port change is applied there
                    // too.
                    mInternal.UpdateBBMDPort(mInternal.udpPort);

                    break;

                case "tb_bbmdIP":
                    if (mInternal.bbmdIP != ctrl.Text) { somethingChanged = true; }
                    mInternal.bbmdIP = ctrl.Text;
                    break;

                case "tb_registrationTTL":
                    // registrationTTL, maxMasters and maxInfoFrames are cast to short in the same
                    // wrapping way, so 40000 becomes -25536.
                    if (mInternal.registrationTTL != (short)Convert.ToInt32(ctrl.Text) ) { somethingChanged = true; }
                    mInternal.registrationTTL = (short)Convert.ToInt32(ctrl.Text);
                    break;

                case "tb_deviceName":
                    if (mInternal.devName != ctrl.Text) { somethingChanged = true; }
                    mInternal.devName = ctrl.Text;
                    break;

                case "tb_maxMasters":
                    if (mInternal.maxMasters != (short)Convert.ToInt32(ctrl.Text) ) { somethingChanged = true; }
                    mInternal.maxMasters = (short)Convert.ToInt32(ctrl.Text);
                    break;

                case "tb_maxInfoFrames":
                    if (mInternal.maxInfoFrames != (short)Convert.ToInt32(ctrl.Text) ) { somethingChanged = true; }
                    mInternal.maxInfoFrames = (short)Convert.ToInt32(ctrl.Text);
                    break;

                case "tb_mac":
                    if (mInternal.macAddress != Convert.ToInt32(ctrl.Text) ) { somethingChanged = true; }
                    mInternal.macAddress = Convert.ToInt32(ctrl.Text);
                    break;

                case "cb_baudrate":
                    ComboBox cb_baudrate = (ComboBox)ctrl;
                    if (mInternal.baudRate != (short)cb_baudrate.SelectedIndex ) { somethingChanged = true; }
                    mInternal.baudRate = (short)cb_baudrate.SelectedIndex;
                    break;

                case "tb_pwd":
                    if (mInternal.password != ctrl.Text) { somethingChanged = true; }
                    mInternal.password = ctrl.Text;
                    break;

                case "rb_IP":
                    RadioButton rb_IP = (RadioButton)ctrl;
                    if (mInternal.media != rb_IP.Checked) { somethingChanged = true; }
                    mInternal.media = rb_IP.Checked;
                    break;

                case "rb_MSTP":
                    RadioButton rb_MSTP = (RadioButton)ctrl;
                    // The MS/TP button stores the inverse of its check, since media true means IP.
                    if (mInternal.media != !rb_MSTP.Checked) { somethingChanged = true; }
                    mInternal.media = !rb_MSTP.Checked;
                    break;

                case "tb_devInstance":
                    if (mInternal.devInstance != Convert.ToInt32(ctrl.Text)) { somethingChanged = true; }
                    mInternal.devInstance = Convert.ToInt32(ctrl.Text);
                    break;

                case "cb_networkRole":
                    ComboBox cb_networkRole = (ComboBox)ctrl;

                    // Network role indexes: 0 none, 1 foreign device, 2 BBMD; both flags are set
                    // in every branch so they never both end up true.
                    if (cb_networkRole.SelectedIndex == 2)
                    {
                        if (!mInternal.isBBMD || mInternal.foreignDevice)
                        {
                            somethingChanged = true;
                        }
                        mInternal.isBBMD = true;
                        mInternal.foreignDevice = false;
                    }
                    else if (cb_networkRole.SelectedIndex == 1)
                    {
                        if (mInternal.isBBMD || !mInternal.foreignDevice)
                        {
                            somethingChanged = true;
                        }
                        mInternal.isBBMD = false;
                        mInternal.foreignDevice = true;
                    }
                    else
                    {
                        if (mInternal.isBBMD || mInternal.foreignDevice)
                        {
                            somethingChanged = true;
                        }
                        mInternal.isBBMD = false;
                        mInternal.foreignDevice = false;
                    }
                    break;

                // The BDT grid has no change check: the BACnet half re-reads the whole table, and
                // this case raises no save event.
                case "dgv_bdt":
                    DataGridView dgv_bdt = (DataGridView)ctrl;
                    mInternal.UpdateBDTValues(dgv_bdt);
                    break;
                case "cb_maxNameLength":
                    // The combo's SelectedIndex is read as a BACnetNameSizeMode, and
                    // JalvirixBACnet turns it into a character length.
                    int stringLength = JalvirixBACnet.GetStringLengthFromMode((BACnetNameSizeMode)((ComboBox)ctrl).SelectedIndex);
                    if(stringLength != mInternal.maxBacNameLength)
                    {
                        somethingChanged = true;
                        // A change of name length can shorten names, so the grid is redrawn as
                        // well.
                        forceUpdate = true;
                    }
                    mInternal.maxBacNameLength = stringLength;
                    // Truncates names even when the length is unchanged, which does nothing if
                    // names already fit.
                    mInternal.TruncateObjectsName();
                    break;
                default:
                    break;
            }

            if (somethingChanged) UpdateNeedSave(sender, e);
            if (forceUpdate) UpdateSignalsGridView("", e);
        }


        /// <summary>
        /// Same compare, store and flag pattern as UpdateInfoInternal for the M-Bus options;
        /// control names without a case are ignored. The poll period's decimal is truncated toward
        /// zero when cast to Int32.
        /// </summary>
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            bool somethingChanged = false;

            Control ctrl = (Control)sender;
            switch (ctrl.Name)
            {
                case "nb_pollPeriod":
                    NumericUpDown nb_pollPeriod = (NumericUpDown)ctrl;
                    if ((decimal)mExternal.timePolling != nb_pollPeriod.Value) { somethingChanged = true; }
                    mExternal.timePolling = (Int32)nb_pollPeriod.Value;

                    break;

                case "cb_contPolling":
                    CheckBox cb_contPolling = (CheckBox)ctrl;
                    if (mExternal.continousPoll != cb_contPolling.Checked) { somethingChanged = true; }
                    mExternal.continousPoll = cb_contPolling.Checked;
                    break;

                case "cb_readOnStart":
                    CheckBox cb_readOnStart = (CheckBox)ctrl;
                    if (mExternal.readOnStart != cb_readOnStart.Checked) { somethingChanged = true; }
                    mExternal.readOnStart = cb_readOnStart.Checked;
                    break;

                case "cb_resetOnStart":
                    CheckBox cb_resetOnStart = (CheckBox)ctrl;
                    if (mExternal.resetOnStart != cb_resetOnStart.Checked) { somethingChanged = true; }
                    mExternal.resetOnStart = cb_resetOnStart.Checked;
                    break;

                case "cb_resetSubcode":
                    CheckBox cb_resetSubcode = (CheckBox)ctrl;
                    if (mExternal.enableResetSubcode != cb_resetSubcode.Checked) { somethingChanged = true; }
                    mExternal.enableResetSubcode = cb_resetSubcode.Checked;
                    break;

                case "cb_baudrate":
                    ComboBox cb_baudrate = (ComboBox)ctrl;
                    // The combo text must be a number, since Convert.ToInt32 throws on anything
                    // else.
                    if (mExternal.baudrate != Convert.ToInt32(cb_baudrate.Text)) { somethingChanged = true; }
                    mExternal.baudrate = Convert.ToInt32(cb_baudrate.Text);
                    break;
            }

            if (somethingChanged)
                UpdateNeedSave(sender, e);

        }
#region InternalFormHandlers
        private void ManageMultistateValues(object sender, EventArgs e)
        {
            // Edits are made on copies; the project lists are replaced only when the dialog
            // returns tables.
            List<MultiStatesConfigObject> listOfStatesClone = mInternal._multiStateValues.ToList();
            List<BACnetMAPState> listOfMapTableClone = mInternal._MAPTables.ToList();
            using (var frm = new frmMultiStateText(listOfStatesClone, listOfMapTableClone))
            {
                frm.ShowDialog();
                if (frm.multiStateTables != null)
                {
                    mInternal._multiStateValues = frm.multiStateTables;
                    UpdateNeedSave(sender, e);
                    // deletedRows goes to DeleteStateIndex with false, where the binary handler
                    // passes true, and the state counts are recomputed afterwards.
                    if(frm.deletedRows.Count > 0)
                    {
                        mInternal.DeleteStateIndex(frm.deletedRows, false);
                    }
                    mInternal.UpdateNumOfStates();
                }
                if (frm.mapStateTables != null)
                {
                    mInternal._MAPTables = frm.mapStateTables;
                    UpdateNeedSave(sender, e);
                }                

            }
            // The grid is refreshed even when the dialog was cancelled.
            UpdateSignalsGridView("", e);
        }
        private void ManageBinaryValues(object sender, EventArgs e)
        {
            // The dialog gets a copy of the binary state list, and only a non-null
            // binaryStateTables result replaces the project list.
            using (var frm = new frmBinaryStateText(mInternal._binaryStateValues.ToList()))
            {
                bacObjectsForRestore = mInternal._bacObjects.ToList<BACNetSrvObject>();
                frm.ShowDialog();
                if (frm.binaryStateTables != null)
                {
                    mInternal._binaryStateValues = frm.binaryStateTables;
                    UpdateNeedSave(sender, e);
                    if (frm.deletedRows.Count > 0)
                    {
                        mInternal.DeleteStateIndex(frm.deletedRows, true);
                    }
                }
            }
            UpdateSignalsGridView("", e);
        }

        private void ManageNotificationClass(object sender, EventArgs e)
        {
            List<NotificationClassObject> _ncListClone = mInternal._NCList.ToList();
            // Copies each destination array as well, so the clone does not share it with the live
            // list.
            for (int i = 0; i < _ncListClone.Count; i++)
            {
                NotificationClassObject nc = _ncListClone[i];
                nc.bacDestinationArray = mInternal._NCList[i].bacDestinationArray.ToList();
                _ncListClone[i] = nc;
            }
            // The dialog gets the live list, so a cancel restores the deep clone made above.
            using (frmNC myForm = new frmNC(mInternal._NCList, mInternal.maxBacNameLength))
            {
                myForm.ShowDialog();

                if (myForm._ncList != null)
                {
                    mInternal._NCList = myForm._ncList;
                    // UpdateAllNCIndexes runs before DeleteNCIdx handles the notification classes
                    // that were deleted.
                    mInternal.UpdateAllNCIndexes();
                    if (myForm.deletedNC.Count > 0){

                        mInternal.DeleteNCIdx(myForm.deletedNC);
                    }
                    UpdateNeedSave(sender, e);
                }
                else mInternal._NCList = _ncListClone;

                UpdateSignalsGridView("", e);

            }
        }

        private void ManageCalendars(object sender, EventArgs e)
        {
            // The dialog edits mInternal._calendars directly; on accept that edited list is kept,
            // and on cancel the copy taken before the dialog is put back.
            List<BACCalendar> _ncListClone = mInternal._calendars.ToList();
            using (frmCalendars myForm = new frmCalendars(mInternal._calendars, mInternal.maxBacNameLength))
            {
                myForm.StartPosition = FormStartPosition.CenterParent;
                myForm.ShowDialog();

                if (myForm._calendars != null)
                {
                    UpdateNeedSave(sender, e);
                }
                else mInternal._calendars = _ncListClone;

            }
        }

        private void ManageSchedulers(object sender, EventArgs e)
        {
            // Same keep-or-restore pattern as calendars; the dialog also sees the BACnet objects
            // and calendars.
            List<BACScheduler> _ncListClone = mInternal._schedulers.ToList();
            using (frmSchedulers myForm = new frmSchedulers(mInternal._schedulers, mInternal._bacObjects, mInternal._calendars, mInternal.maxBacNameLength))
            {
                myForm.StartPosition = FormStartPosition.CenterParent;
                myForm.ShowDialog();

                if (myForm._schedulers != null)
                {
                    UpdateNeedSave(sender, e);
                }
                else mInternal._schedulers = _ncListClone;
            }
        }

        private void ManageTrendLogs(object sender, EventArgs e)
        {
            List<BACTrendLog> tlClone = mInternal._trendLogs.ToList();
            // Unlike calendars and schedulers, an accepted result replaces the project list with
            // the dialog's _trendLogsArray.
            using (frmTrendLogs myForm = new frmTrendLogs(mInternal._trendLogs, mInternal._bacObjects,mInternal.maxBacNameLength))
            {
                myForm.StartPosition = FormStartPosition.CenterParent;
                myForm.ShowDialog();

                if (myForm._trendLogsArray != null)
                {
                    mInternal._trendLogs = myForm._trendLogsArray;
                    UpdateNeedSave(sender, e);
                }
                else mInternal._trendLogs = tlClone;

            }
        }

        private void ShowObjectsInfo(object sender, EventArgs e)
        {
            // Only displays information; nothing is stored and no event is raised.
            using (frmObjectsInfo myForm = new frmObjectsInfo(mInternal))
            {
                myForm.StartPosition = FormStartPosition.CenterParent;
                myForm.ShowDialog();


            }
        }

        #endregion

        #region ExternalFormHandlers
        private void ModifyDevice(object sender, EventArgs e)
        {
            // The edited meter replaces the entry at its own index field, so dev.index must equal
            // its position in _mbusDevices. Args[0] decides whether the save and refresh events
            // are raised.
            MBUSDevice dev = (MBUSDevice)sender;

            bool showMessage = (bool)((MyEventArgs)e).Args[0];

            mExternal._mbusDevices[dev.index] = dev;

            if (showMessage)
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
            if (mExternal.ManageTimeoutsForm())
                UpdateNeedSave("", e);
        }

        private void AddDevice(object sender, EventArgs e)
        {
            // The meter is appended and three virtual pairs are created with dev.index as their
            // meter, so dev.index is expected to be the new meter's position.
            bool showMessage = (bool)((MyEventArgs)e).Args[0];

            MBUSDevice dev = (MBUSDevice)sender;
            mExternal._mbusDevices.Add(dev);

            int idxCreated = dev.index;

            CreateVirtualErrorSignals(idxCreated);

            if (showMessage)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }

        }

        /// <summary>
        /// Appends three pairs at the end of both lists, in this order: comm error (BI), force read
        /// (BV) and status (AI). Each is named with the meter index, so meter 2 gives "Comm Error
        /// Device 2".
        /// </summary>
        private void CreateVirtualErrorSignals(int idxCreated)
        {
            // 0. Create Comm Error BactNetSrvObject
            mInternal.CreateBacNetObject("Comm Error Device " + (idxCreated).ToString(), BACNetType.BI, true, -1, 0xFF, -1, "",
                (ushort)mInternal._bacObjects.Count, (ushort)mInternal._bacObjects.Count, true, true, -1, -1, false, "", -1, false);
            mInternal.objectsCount++;
            
            // The M-Bus partner takes the same configID as its BACnet object because both lists
            // had the same length before the pair was added.
            mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, idxCreated, MBUSCode.COMM_ERR, 0, true, true, false);

            mExternal.objectsCount++;

            // 1. Create BactNetSrvObject for Force Reading M-BUS Device
            mInternal.CreateBacNetObject("Force reading Device " + (idxCreated).ToString(), BACNetType.BV, true, -1, 0xFF, -1, "",
                (ushort)mInternal._bacObjects.Count, (ushort)mInternal._bacObjects.Count, true, true, -1, -1, false, "", -1, false);
            mInternal.objectsCount++;

            mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, idxCreated, MBUSCode.DEV_FORCE_READ, 0, true, true, false);
            mExternal.objectsCount++;

            // 2. Create bacnetsrv for Status
            mInternal.CreateBacNetObject("Status M-BUS Device " + (idxCreated).ToString(), BACNetType.AI, true, 95, 0xFF, -1, "",
                (ushort)mInternal._bacObjects.Count, (ushort)mInternal._bacObjects.Count, true, true, -1, -1, false, "", -1, false);
            mInternal.objectsCount++;
            
            mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, idxCreated, MBUSCode.DEV_STATUS, 0, true, true, false);
            mExternal.objectsCount++;
        }

        private void RemoveDevice(object sender, EventArgs e)
        {
            MBUSDevice deletedDevice = (MBUSDevice)sender;
            bool showMessage = (bool)((MyEventArgs)e).Args[0];
            // Deletes by descending configID because DeleteObject renumbers everything after the
            // removed index.
            foreach (MBUSObject mbusObject in mExternal._mbusObjects.Where(x => x.isVirtual && x.deviceIndex == deletedDevice.index).ToList().OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(mbusObject.configID);
            }


            // The meter is removed only after its virtual rows are gone.
            mExternal.DeleteDevice(deletedDevice);

            for (int i = 0; i < mExternal._mbusObjects.Count; i++)
            {
                // Example: removing meter 1 from meters 0, 1 and 2 gives objects of meter 1 device
                // 0xFF, and objects of meter 2 become meter 1.
                MBUSObject thisObject = mExternal._mbusObjects[i];
                // 0xFF means no device. Objects of the removed device become unassigned, and
                // higher device indexes move down by one to follow the shortened device list.
                if (thisObject.deviceIndex != 0xFF)
                {
                    if (thisObject.deviceIndex == deletedDevice.index)
                        thisObject.deviceIndex = 0xFF;
                    else if (thisObject.deviceIndex > deletedDevice.index)
                        thisObject.deviceIndex--;

                }
                mExternal._mbusObjects[i] = thisObject;
            }

            if (showMessage)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        private void InitializeDevices(object sender, EventArgs e)
        {
            // Replaces the meter list with the scan result and rebuilds the signals. Args[0] is
            // deleteAll, Args[1] the scanned registers and Args[2] an offset added to each
            // register's meter index.
            List<MBUSDevice> scannedDevices = (List<MBUSDevice>)sender;
            MyEventArgs args = (MyEventArgs)e;
            bool deleteAll = (bool)args.Args[0];
            List<MBUSRegister> scannedRegs = (List<MBUSRegister>)args.Args[1];
            int idOffset = (int)args.Args[2];
            

            mExternal._mbusDevices = scannedDevices.ToList();

            //1. Remove all virtual for error along with linked bacobject
            List<MBUSObject> listToRemove = mExternal._mbusObjects.Where(x => x.deviceIndex != -1 && x.isVirtual == true && x.isGeneral == false).ToList();
            // Deleting from the highest configID down keeps the lower ones valid: removing 9
            // before 5 leaves 5 pointing at the right row.
            listToRemove = listToRemove.OrderByDescending(x => x.configID).ToList();

            foreach (MBUSObject obj in listToRemove)
            {
                DeleteObject(obj.configID);
            }

            //2.Remove All/Only new signals in settings
            listToRemove = mExternal._mbusObjects.Where(x => x.deviceIndex != -1 && x.isVirtual == false && x.isGeneral == false).ToList();
            listToRemove = listToRemove.OrderByDescending(x => x.configID).ToList();

            if(deleteAll)
            {
                foreach (MBUSObject obj in listToRemove)
                {
                    DeleteObject(obj.configID);
                }
            }
            else
            {
                // Without deleteAll and with no offset, old measured objects are kept but detached
                // from any device.
                if(idOffset == 0)
                {
                    // The configIDs in listToRemove are still list positions, because nothing has
                    // been deleted since the list was built. With a non-zero idOffset, old
                    // measured objects keep their meter index.
                    for (int i = 0; i < listToRemove.Count; i++)
                    {
                        MBUSObject thisObject = mExternal._mbusObjects[listToRemove[i].configID];
                        thisObject.deviceIndex = -1;
                        mExternal._mbusObjects[listToRemove[i].configID] = thisObject;
                    }
                }                
            }

            //3. Create new objects for error
            for (int i = 0; i < mExternal._mbusDevices.Count; i++)
            {
                // Error signals are made again for every scanned device, since all the old ones
                // were removed in step 1.
                CreateVirtualErrorSignals(i);
            }

            //4. Create new objects for scanned registers
            foreach(MBUSRegister reg in scannedRegs)
            {
                // Each scanned register becomes a new AI pair at the end of both lists, named by
                // its description and reading register regNum on meter meterIndex + idOffset; for
                // example, meter 0 with offset 3 becomes meter 3.
                Int32 idxCreated = mInternal._bacObjects.Count;
                mInternal.CreateBacNetObject(reg.description, BACNetType.AI, true, -1, 0xFF, -1, "",
                    (ushort)idxCreated, (ushort)idxCreated, false, false, -1, -1, false, "", -1, false);
                mInternal.objectsCount++;

                // idOffset moves scanned meter indexes past devices that already exist.
                mExternal.CreateMBUSObject(idxCreated, idxCreated, reg.meterIndex + idOffset, MBUSCode.MEASURE, reg.regNum, false, false, false);
                mExternal.objectsCount++;
            }

            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);

        }

        private void AddRegisters(object sender, EventArgs e)
        {
            // Registers are added in regNum order, whatever order the list was given in.
            foreach (MBUSRegister reg in ((List<MBUSRegister>)sender).OrderBy(x => x.regNum).ToList())
            {
                Int32 idxCreated = mInternal._bacObjects.Count;
                mInternal.CreateBacNetObject(reg.description, BACNetType.AI, true, -1, 0xFF, -1, "",
                        (ushort)idxCreated, (ushort)idxCreated, false, false, -1, -1, false, "", -1, false);
                mInternal.objectsCount++;


                // No offset is applied here, unlike InitializeDevices, and only the save event is
                // raised; the grid is not refreshed.
                mExternal.CreateMBUSObject(idxCreated, idxCreated, reg.meterIndex, MBUSCode.MEASURE, reg.regNum, false, false, false);
                mExternal.objectsCount++;



            }

            UpdateNeedSave("", e);
        }

#endregion
        /// <summary>
        /// Returns list of columns visible/invisible
        /// </summary>
        public override List<Int32> GetListVisibleCols()
        {
            // Each half appends its visible column indexes starting at its own offset: 0 for
            // BACnet and mInternal.columnsCount for M-Bus.
            List<Int32> listCols = new List<Int32>();

            //Internal Visible
            int lastIndex = 0;

            mInternal.GetVisibleColumns(listCols, lastIndex);

            lastIndex += mInternal.columnsCount;

            mExternal.GetVisibleColumns(listCols, lastIndex);

            return listCols;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> listTextButtonCols = new List<DataGridViewColumn>();

            // Returns an empty list when conversions are disabled, so the grid then has no
            // conversions column; otherwise the column starts hidden.
            DataGridViewCell cellTemplate = new DataGridViewTextBoxCell();
            if (!ConversionsEnabled())
                return listTextButtonCols;


            DataGridViewTextButtonColumn textButtonExtra = new DataGridViewTextButtonColumn();
            textButtonExtra.Name = Resources.column_conversions;
            textButtonExtra.ReadOnly = false;
            textButtonExtra.Width = 80;
            textButtonExtra.SortMode = DataGridViewColumnSortMode.Automatic;
            textButtonExtra.Visible = false;
            textButtonExtra.CellTemplate = cellTemplate;
            textButtonExtra.ToolTipText = Resources.column_conversionTooltip;
            listTextButtonCols.Add(textButtonExtra);

            return listTextButtonCols;

        }

        /// <summary>
        /// Columns past both halves, such as the conversions column, allow multi-change.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool value = true;
            if (columnIndex < mInternal.columnsCount)
            {
                value = mInternal.CheckColumnMultiselect(columnIndex);
            }else if (columnIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                value = mExternal.CheckColumnMultiselect(columnIndex);
            }
            return value;
        }

        /// <summary>
        /// objectID is used here as an index into _mbusObjects, not as a BACnet objectID.
        /// </summary>
        public override bool IsEnabledObject(int objectID)
        {
            if (mExternal.IsEnabledDevice(mExternal._mbusObjects[objectID]))
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // The M-Bus half receives the column index shifted by mInternal.columnsCount, which is
            // negative for BACnet columns.
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
                return false;

            if (!mExternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex - mInternal.columnsCount))
                return false;

            return true;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        /// <summary>
        /// What to do if ip of the device changes
        /// </summary>
        public override bool ChangedIPDetected(string ip)
        {
            // Only the BBMD entry is updated with the new address, and the method returns true in
            // every case.
            mInternal.UpdateBBMDIP(ip);
            return true;
        }

        /*
        * Checks if BACnet client device version is compatible with as BACnet server
        */
        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            // Versions at or below the version shown are refused. An appVersion that Version
            // cannot parse is logged and then accepted.
            try
            {
                if (new Version(connectedDevice.appVersion) <= new Version("1.0.3.0"))
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + e.Message);
            }

            return true;
        }

        /// <summary>
        /// A cfgID equal to the object count means past the end; any other out-of-range index
        /// throws, is logged and draws no border.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                // Past the last object no border is drawn; a border marks where the device changes
                // between cfgID and lastIndex.
                if(cfgID == mExternal._mbusObjects.Count)
                {
                    return false;
                }
                else if(mExternal._mbusObjects[cfgID].deviceIndex != mExternal._mbusObjects[lastIndex].deviceIndex)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch(Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
        }

        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            // Column indexes are split at columnsCount; columns past both protocols are always
            // accepted.
            if(colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);
            }
            return true;
        }
    }
}
