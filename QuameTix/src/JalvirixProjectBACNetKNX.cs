/*
 * Manages a project that pairs BACnet server objects on the internal side with KNX communication
 * objects on the external side, plus a Modbus extra section. It moves that data between project
 * XML, V4 INI files, grid rows, imports, XBL nodes and the text lines used to read and write live
 * values. mInternal._bacObjects and mExternal._knxObjects are parallel lists: index i in one
 * belongs with index i in the other, and row inserts, moves, deletes and imports change both
 * together. Before sending, CheckProject checks parameters, license limits and object rules.
 * PreXBLActions then builds the enabled lists, conversion, alarm and state tables, with link
 * tables when Modbus is the extra protocol, and renumbers the externalID cross-references;
 * PostXBLActions re-sorts the objects by configID. Form and dialog handlers write edits straight
 * into the protocol objects and mostly raise UpdateNeedSave only after comparing the old and new
 * values.
 */
using FileDlgExtenders;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

// JALVIRIX BACnet External KNX
namespace QuameTix
{
    /// <summary>
    /// Every method here works on three section objects: BACnet as the internal section, KNX as the
    /// external section and Modbus as the extra section. Grid columns are laid out in that order,
    /// so every column index for the external or extra section is offset by the column counts of
    /// the sections before it.
    /// </summary>
    class JalvirixProjectBACNetKNX : JalvirixProject
    {
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        /// <summary>
        /// Raised through AutoEnumKNXGroupAddress when the KNX section requests group address
        /// enumeration; like the other events here, it is invoked without a null check, so a
        /// subscriber must be attached before the matching section fires.
        /// </summary>
        public override event EventHandler AutoEnumKNXColMainHandler;

        // *******************************  INTERNAL ELEMENTS  *******************************
        #region INTERNAL ELEMENTS
        /// <summary>
        /// Array with all the BACNet objects available in the project
        /// </summary>
        private InternalBacNet mInternal;
        /// <summary>
        /// Array with all the KNX objects available in the project
        /// </summary>
        private ExternalKNX mExternal;
        /// <summary>
        /// Modbus section used as the extra protocol. The constructor creates it, and
        /// ParseExtraProtocol replaces it whenever an MBS node is read. Its enabled list is filled
        /// only by PreXBLActions(bool).
        /// </summary>
        private InternalMBS mExtraMBS;

        /// <summary>
        /// Sentinel strings that CheckLicense returns and CheckProject compares to choose the
        /// license message; CheckLicense returns "OK" when every limit passes, and none of these
        /// strings leaves the class.
        /// </summary>
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXGA = "MAXGA";
        private const string ERROR_MAXASSOCIATIONS = "MAXASSOCIATIONS";

        /// <summary>
        /// UpdateProjectLicense applies its license tiers only while this value is 0.
        /// </summary>
        private int licenseType;
        /// <summary>
        /// Snapshot of the BACnet object list taken each time the multistate or binary state dialog
        /// opens.
        /// </summary>
        private List<BACNetSrvObject> bacObjectsForRestore;

        public const int MAX_LENGTH_STATETEXT = 24;
        /// <summary>
        /// Serves as the register width given to Modbus objects when formatExtra is not 0, and as
        /// the BACnet name length that selects the first entry of cb_maxNameLength in
        /// LoadInternalConfigOptions.
        /// </summary>
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;
        #endregion

        /// <summary>
        /// The compatibility ID is fixed for this project type; the setter discards any value it is
        /// given.
        /// </summary>
        public override CompID CompatibilityID { get { return CompID.IBOX_BAC_KNX; } set { } }

        /// <summary>
        /// Constructor by default of the class JalvirixProjectKNX
        /// </summary>
        public JalvirixProjectBACNetKNX(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external) : base(_internal, _external)
        {
            // The BACnet section's three events are relayed to this class's events, so the UI
            // learns of grid refreshes, single-cell updates and save-needed changes without
            // subscribing to the section itself.
            mInternal = new InternalBacNet();
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.UpdateNeedSave += UpdateNeedSaveProtocol;
            // The KNX section reports auto-enumeration and single-cell updates; the cell update
            // shares the same relay as the BACnet section.
            mExternal = new ExternalKNX();
            mExternal.AutoEnumKNXGroupAddress += AutoEnumKNXGroupAddress;
            mExternal.UpdateObjectInDataGridView += UpdateThisSignal;
            // The Modbus instance exists from the start, so GetExtraXMLNode, CreateExtraXBLNode
            // and the extra form have an object to work on even when no MBS node has been parsed.
            mExtraMBS = new InternalMBS(true);
            bacObjectsForRestore = new List<BACNetSrvObject>();
            // oemCodes is inherited from the base project; this project type registers the code 0
            // in it.
            oemCodes.Add(0);
        }

        /// <summary>
        /// Passes the KNX section's request on with its original sender, which carries the
        /// enumeration data, so the main window's handler receives it unchanged.
        /// </summary>
        private void AutoEnumKNXGroupAddress(object sender, EventArgs e)
        {
            AutoEnumKNXColMainHandler(sender, e);
        }

        // *******************************  PROTOCOL PARSING  *******************************
        #region EXTERNAL METHODS

        /// <summary>
        /// Classify the node between all the sections
        /// </summary>
        /// <param name="node">Selected protocol node</param>
        public override void ParseInternalProtocol(XmlNode node)
        {
            // All BACnet XML parsing is delegated to the internal section, which keeps its own
            // object lists.
            mInternal.ParseProtocol(node);
        }

        /// <summary>
        /// Classify the node between all the sections
        /// </summary>
        /// <param name="node">Selected protocol node</param>
        public override void ParseExternalProtocol(XmlNode node)
        {
            // All KNX XML parsing is delegated to the external section.
            mExternal.ParseProtocol(node);
        }

        /// <summary>
        /// The extra section is chosen by the node's ProtocolType attribute. Only "MBS" loads
        /// anything; "ASCII" and any other value leave the current Modbus section as it is.
        /// </summary>
        public override void ParseExtraProtocol(XmlNode node)
        {
            switch (node.Attributes["ProtocolType"].Value.ToString())
            {
                case "MBS":
                    // A new instance is created before parsing, so settings and objects from an
                    // earlier MBS node do not carry over into this one.
                    mExtraMBS = new InternalMBS(true);
                    mExtraMBS.ParseProtocol(node);
                    break;

                case "ASCII":
                    break;
            }
        }

        /// <summary>
        /// Generate internal protocol section for project
        /// </summary>
        /// <param name="node">Selected protocol node</param>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            // The node is passed on to the section, and the section's result is returned; the ref
            // parameter itself is not reassigned here.
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExtraXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            // The extra XML node always comes from the Modbus section, whatever extra protocol is
            // selected.
            return mExtraMBS.GetXMLProtocol(node, xDoc);
        }



        /// <summary>
        /// Retrieve KNX section from project file 
        /// </summary>
        /// <param name="mIniFile">Project</param>
        public override void ParseInternalProtocolFromV4(JalvirixINI iniFile, string signalsFile, string externalName)
        {
            // Imports BACnet settings from a V4 INI file. Name, device instance, port, BBMD and
            // auto-name are read from the file; password, BBMD IP, TTL and the MS/TP values get
            // fixed defaults before the objects are read from signalsFile.
            mInternal.devName = iniFile.IniReadValue("BACNET", "DevName", "");
            // true selects IP media; LoadInternalConfigOptions shows the IP panel for this value.
            mInternal.media = true;
            // Any value that contains the character '1' counts as enabled, so both "1" and "10"
            // turn auto-naming on.
            mInternal.autoBacName = iniFile.IniReadValue(externalName, "AutoBacName", "").Contains("1");
            mInternal.password = "admin";
            // A missing Device or Port key yields the default "", and Convert.ToInt32 or
            // Convert.ToUInt16 of "" throws FormatException, so a V4 file without them cannot be
            // imported.
            mInternal.devInstance = Convert.ToInt32(iniFile.IniReadValue("BACNET", "Device", ""));
            mInternal.udpPort = Convert.ToUInt16(iniFile.IniReadValue("BACNET", "Port", ""));
            mInternal.foreignDevice = false;
            mInternal.bbmdIP = "1.1.1.1";
            mInternal.registrationTTL = 300;
            mInternal.isBBMD = iniFile.IniReadValue("BACNET", "EnableBBMD", "").Contains("1");
            mInternal.maxMasters = 127;
            mInternal.maxInfoFrames = 1;
            mInternal.macAddress = 1;
            mInternal.baudRate = 0;
            mInternal.ParseBACObjectsFromV4(signalsFile, externalName);
        }

        /// <summary>
        /// Retrieve KNX section from project file 
        /// </summary>
        /// <param name="mIniFile">Project</param>
        public override void ParseExternalProtocolFromV4(JalvirixINI iniFile, string signalsFile, string externalName)
        {
            // Imports the KNX physical address from the INI file's KNX section. The three keys are
            // fixed values, and the KNX objects are read from the same signals file as the BACnet
            // objects.
            mExternal.physicalAddress = JalvirixKNX.ConvertStringToPhysicalKNXAddress(iniFile.IniReadValue("KNX", "PhyAdd", ""));
            mExternal.key1 = "0001";
            mExternal.key2 = "0002";
            mExternal.key3 = "0003";
            mExternal.ParseKNXObjectsFromBACV4(signalsFile);
        }

        /// <summary>
        ///  Create the internal project node (BACNET) to send to XBL
        /// </summary>
        public override XBLNode CreateInternalXBLNode()
        {
            // The XBL node for the BACnet section is built entirely by the internal section from
            // its enabled lists, so PreXBLActions must run before this.
            return mInternal.CreateInternalXBLNode();
        }

        public override XBLNode CreateExternalXBLNode()
        {
            return mExternal.CreateExternalXBLNode();
        }

        public override XBLNode CreateExtraXBLNode()
        {
            // The extra XBL node is built by the Modbus section's internal node builder.
            return mExtraMBS.CreateInternalXBLNode();
        }

        public override bool ExtraProtocolEnabled()
        {
            // This project type always reports the extra protocol as available.
            return true;
        }

        /// <summary>
        ///  Previous process before sending the XBL (CHECKING and CLASIFYING bacobject between KNX or BACNET)
        /// </summary>
        public override void PreXBLActions()
        {
            // With Modbus as the extra protocol, the overload that also builds Modbus objects and
            // link tables runs instead. Otherwise only the BACnet and KNX enabled lists and their
            // tables are built.
            if (extraProtocol == EXTRA_PROTOCOL.MBS)
            {
                PreXBLActions(true);
            }
            else
            {
                // Both enabled lists are rebuilt from scratch on each call, so calling this again
                // before a send does not add duplicates.
                mInternal._enabledBacObjects = new List<BACNetSrvObject>();
                mExternal._enabledKnxObjects = new List<KNXComObject>();

                for (int i = 0; i < mInternal._bacObjects.Count; i++)
                {
                    // Enabled output objects have been already included before with writing on alarms
                    if (mInternal._bacObjects[i].active)
                    {
                        // Each active object's externalID becomes its position in the enabled
                        // list, which is also the position of its KNX partner. For example, if
                        // rows 0, 2 and 3 are active, they get externalIDs 0, 1 and 2, and the KNX
                        // objects from rows 0, 2 and 3 sit at enabled positions 0, 1 and 2.
                        BACNetSrvObject temp = mInternal._bacObjects[i];
                        temp.externalID = (short)mInternal._enabledBacObjects.Count;
                        mInternal._enabledBacObjects.Add(temp);
                        mExternal._enabledKnxObjects.Add(mExternal._knxObjects[i]);
                    }
                }
                // Sorting by objectID breaks the shared positions between the two enabled lists;
                // from here on, externalID is the only link from a BACnet object to its KNX
                // partner.
                mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.objectID).ToList();

                // The auxiliary id table is filled from the sorted enabled list, and the loop
                // below reads its entries.
                mInternal.FillBacOnbjectAuxTable();

                // Set new external_id
                for (int i = 0; i < mInternal._bacObjectIdTable.Count; i++)
                {
                    // Each table entry whose externalID is not -1 names a KNX enabled position,
                    // and that KNX object's externalID is set to the entry's index. For example,
                    // if entry 0 has externalID 2, KNX enabled object 2 gets externalID 0, which
                    // gives the back-reference.
                    int externalID = mInternal._bacObjectIdTable[i].externalID;
                    if (externalID != -1)
                    {
                        KNXComObject temp = mExternal._enabledKnxObjects[externalID];
                        temp.externalID = (short)i;
                        mExternal._enabledKnxObjects[externalID] = temp;
                    }
                }

                // The generator is reset before the alarm and fault tables are built, so repeated
                // sends start from the same value.
                mInternal.ncProcIdGenerator = 0;
                mInternal.CreateAlarmFaultTables();
                // Conversions are assigned only after sorting and renumbering, so conversion IDs
                // are written onto the final enabled objects. The state table is built by the
                // internal section's own CreateStatesTable.
                CreateConversionsTable();
                mInternal.CreateStatesTable();
            }
        }

        /// <summary>
        /// Modbus variant of the send preparation; the bool parameter is not read. It builds the
        /// BACnet, KNX and Modbus enabled lists side by side, assigns conversions, creates link
        /// tables, and only then sorts and renumbers.
        /// </summary>
        internal void PreXBLActions(bool extraProtocol)
        {
            mExtraMBS._enabledMbsObjects = new List<MBSObject>();
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            mExternal._enabledKnxObjects = new List<KNXComObject>();
            // mLinkTable is inherited, and it is replaced on each call so that link items from an
            // earlier send do not remain.
            mLinkTable = new LinkTable();

            // Next Modbus register to hand out. It advances by one per enabled object, or by two
            // when formatExtra is 1.
            int idxMbsObjects = 0;

            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                // Enabled output objects have been already included before with writing on alarms
                if (mInternal._bacObjects[i].active)
                {
                    BACNetSrvObject temp = mInternal._bacObjects[i];
                    temp.externalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(temp);
                    mExternal._enabledKnxObjects.Add(mExternal._knxObjects[i]);

                    // Each Modbus object takes the current register. With three active rows,
                    // registers are 0, 1, 2 when formatExtra is 0, and 0, 2, 4 when formatExtra is
                    // 1.
                    mExtraMBS._enabledMbsObjects.Add(CreateMBSObjectExtra(mInternal._bacObjects[i], mExternal._knxObjects[i], idxMbsObjects));
                    if (mExtraMBS.formatExtra == 1) idxMbsObjects++;
                    idxMbsObjects++;
                }
            }
            // Conversions must exist before CreateLinkTables, because link items are created with
            // each object's conversionID.
            CreateConversionsTable();

            // Create link tables
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                // The three enabled lists were filled in one loop, so position i in each refers to
                // the same grid row. The Modbus object therefore takes the conversion of its
                // BACnet partner.
                MBSObject tempMbs = mExtraMBS._enabledMbsObjects[i];
                tempMbs.conversionID = mInternal._enabledBacObjects[i].conversionID;
                mExtraMBS._enabledMbsObjects[i] = tempMbs;
            }

            // After this call every enabled object has useLinkTables set, and its externalID holds
            // the ID of its first link item rather than a list position.
            CreateLinkTables();

            // Sorting waits until the link tables exist, because the link items were created in
            // the unsorted order.
            mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.objectID).ToList();

            // The auxiliary id table reflects the sorted BACnet order, and the loop below walks
            // it.
            mInternal.FillBacOnbjectAuxTable();



            // Set new external_id
            for (int i = 0; i < mInternal._bacObjectIdTable.Count; i++)
            {
                if (mInternal._bacObjectIdTable[i].externalID != -1)
                {
                    // GetLinkItem with 1 gives the idxExternal of the KNX enabled object; that
                    // object's link ID is then passed to UpdateLinkTable together with the table
                    // index i. The same is done below for the Modbus object, using 2.
                    int externalID = mExternal._enabledKnxObjects[mLinkTable.GetLinkItem(mInternal._bacObjectIdTable[i].externalID, 1).idxExternal].externalID;
                    mLinkTable.UpdateLinkTable(externalID, i);
                    // In linktable configIDs are attached to internal objectid to solve deletion of rows data inconsistencies 
                    externalID = mExtraMBS._enabledMbsObjects[mLinkTable.GetLinkItem(mInternal._bacObjectIdTable[i].externalID, 2).idxExternal].externalID;
                    mLinkTable.UpdateLinkTable(externalID, i);
                }
            }

            // Ordering MBS objects
            mExtraMBS._enabledMbsObjects = mExtraMBS._enabledMbsObjects.OrderBy(x => x.bit).ToList();
            // LINQ OrderBy is a stable sort, so sorting by bit and then by address leaves the list
            // ordered by address, with bit breaking ties. For example, (5,3), (5,1), (2,255)
            // becomes (2,255), (5,1), (5,3).
            mExtraMBS._enabledMbsObjects = mExtraMBS._enabledMbsObjects.OrderBy(x => x.address).ToList();

            mInternal.CreateAlarmFaultTables();
            mInternal.CreateStatesTable();

            // CreateMBSObject appends to _mbsObjects as it builds; after the enabled list is
            // complete, that working list is emptied.
            mExtraMBS._mbsObjects.Clear();
        }

        /// <summary>
        /// Builds one Modbus object for an enabled BACnet row. Inputs get type 0 and other objects
        /// type 2; the bit is 255. When formatExtra is 0 the width is 16 with function 0; otherwise
        /// the width is MAX_LENGTH_STRING with function 3.
        /// </summary>
        private MBSObject CreateMBSObjectExtra(BACNetSrvObject bacObject, KNXComObject knxObject, int register)
        {
            // These starting values are overwritten by the format branch below.
            int enabled = 16, func = 0;
            int reg = register, bit = 255;
            int type;
 
            // The BACnet direction decides the Modbus type.
            if (JalvirixBACnet.ObjectIsInput(bacObject)) type = 0;
            else type = 2;

            if (mExtraMBS.formatExtra == 0)
            {
                enabled = 16;
                func = 0;
            }
            else
            {
                enabled = MAX_LENGTH_STRING;
                func = 3;
            }

            // Create MBS object
            mExtraMBS.CreateMBSObject(bacObject.configID, bacObject.externalID, "", bacObject.active, enabled, func, reg, bit, type, bacObject.isFixed, bacObject.isVirtual, bacObject.isGeneral, bacObject.conversionID, false);

            // The new object is read back as the last element, which relies on CreateMBSObject
            // appending to _mbsObjects.
            return mExtraMBS._mbsObjects.Last();
        }

        /// <summary>
        /// Gives every enabled object two link items and replaces its externalID with the ID of the
        /// first item. It must run after CreateConversionsTable, and before anything that still
        /// expects externalID to be a list position.
        /// </summary>
        private void CreateLinkTables()
        {
            // The table is emptied first, so running this twice does not double the items.
            mLinkTable.ClearTable();

            for(int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                BACNetSrvObject temp = mInternal._enabledBacObjects[i];
                temp.useLinkTables = true;
                // For BACnet objects, the first item is created with 1 and the object's
                // conversion, and a second item with 2 and 255.
                int bacConfig = mLinkTable.CreateNewLinkItem(1, temp.externalID, temp.conversionID, false);
                mLinkTable.CreateNewLinkItem(2, temp.externalID, 255, true);
                temp.externalID = (short)bacConfig;

                mInternal._enabledBacObjects[i] = temp;
            }

            for (int i = 0; i < mExternal._enabledKnxObjects.Count; i++)
            {
                KNXComObject temp = mExternal._enabledKnxObjects[i];
                temp.useLinkTables = true;
                // For KNX objects, the first item is created with 0 and the conversion, and the
                // second with 2, also carrying the conversion.
                int knxConfig = (short)mLinkTable.CreateNewLinkItem(0, temp.externalID, temp.conversionID, false);
                mLinkTable.CreateNewLinkItem(2, temp.externalID, temp.conversionID, true);
                temp.externalID = (short)knxConfig;

                mExternal._enabledKnxObjects[i] = temp;
            }

            for(int i=0; i<mExtraMBS._enabledMbsObjects.Count; i++)
            {
                MBSObject temp = mExtraMBS._enabledMbsObjects[i];
                temp.useLinkTables = true;
                // For Modbus objects, the first item is created with 0 and 255, and the second
                // with 1 and the object's conversion.
                int extraConfig = (short)mLinkTable.CreateNewLinkItem(0, temp.externalID, 255, false);
                mLinkTable.CreateNewLinkItem(1, temp.externalID, temp.conversionID, true);
                temp.externalID = (short)extraConfig;

                mExtraMBS._enabledMbsObjects[i] = temp;
            }
        }

        /// <summary>
        /// Create conversion tables just before to send project to the XBL
        /// </summary>
        private void CreateConversionsTable()
        {
            // Rebuilds the active conversion and mapping lists, then gives each enabled object a
            // conversionID. 255 means no conversion.
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLUT>();
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                int conversionId = 255;
                // Only non-input BACnet objects, and only those with at least one filter or
                // operation, get a conversion. For example, an output with one filter gets the ID
                // returned by CreateConversionList, while an input with filters keeps 255.
                if (!JalvirixBACnet.ObjectIsInput(mInternal._enabledBacObjects[i]))
                {
                    if (mInternal._enabledBacObjects[i].filterIDs.Count > 0 || mInternal._enabledBacObjects[i].operationIDs.Count > 0)
                    {
                        conversionId = JalvirixConversion.CreateConversionList(mInternal._enabledBacObjects[i].filterIDs, mInternal._enabledBacObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                    }
                }

                BACNetSrvObject temp = mInternal._enabledBacObjects[i];
                temp.conversionID = (short)conversionId;
                mInternal._enabledBacObjects[i] = temp;
            }

            for (int i = 0; i < mExternal._enabledKnxObjects.Count; i++)
            {
                int conversionId = 255;

                // KNX objects qualify only when their U or W flag is set and they have at least
                // one filter or operation.
                if (mExternal._enabledKnxObjects[i].U || mExternal._enabledKnxObjects[i].W)
                {
                    if (mExternal._enabledKnxObjects[i].filterIDs.Count > 0 || mExternal._enabledKnxObjects[i].operationIDs.Count > 0)
                    {
                        conversionId = JalvirixConversion.CreateConversionList(mExternal._enabledKnxObjects[i].filterIDs, mExternal._enabledKnxObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                    }
                }

                KNXComObject temp = mExternal._enabledKnxObjects[i];
                temp.conversionID = (short)conversionId;
                mExternal._enabledKnxObjects[i] = temp;
            }
        }

        /// <summary>
        /// Create multiStates tables just before to send project to the XBL
        /// </summary>
        private void CreateStatesTable()
        {
            // Keeps only the multistate tables used by enabled objects and renumbers their
            // lutIndex from 0. For example, with four tables where enabled objects use 1 and 3,
            // the list is [1,3]: lutIndex 3 becomes 1 and lutIndex 1 becomes 0.
            List<int> useStateTables = new List<int>();
            mInternal._enabledmultiStateValues = new List<MultiStatesConfigObject>();

            // First, filter only the enabled tables
            for (int i = 0; i < mInternal._multiStateValues.Count; i++)
            {
                for (int j = 0; j < mInternal._enabledBacObjects.Count; j++)
                {
                    // The break adds each table index at most once, however many objects use it.
                    if (mInternal._enabledBacObjects[j].lutIndex == i)
                    {
                        useStateTables.Add(i);
                        break;
                    }
                }
            }

            // Id from 0 to nº enabled tables
            foreach (int index in useStateTables)
            {
                mInternal._enabledmultiStateValues.Add(mInternal._multiStateValues[index]);
            }

            for (int j = 0; j < mInternal._enabledBacObjects.Count; j++)
            {
                // Objects whose lutIndex is not in the list, such as -1, keep their value
                // unchanged.
                if (useStateTables.Contains(mInternal._enabledBacObjects[j].lutIndex))
                {
                    BACNetSrvObject temp = mInternal._enabledBacObjects[j];
                    temp.lutIndex = useStateTables.IndexOf(mInternal._enabledBacObjects[j].lutIndex);
                    mInternal._enabledBacObjects[j] = temp;
                }
            }
        }

        /// <summary>
        /// Restore internal list from XBL
        /// </summary>
        public override void PostXBLActions()
        {
            // Order enabled objects
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
        }
        #endregion
        #region PRIVATE METHODS
        /// <summary>
        /// Sends a full grid refresh with an empty-string sender.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // Cell update events must carry a CellModification as sender, or this cast throws
            // InvalidCastException.
            CellModification temp = (CellModification)sender;
            UpdateThisSignalGridView(temp, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            // Relays the save-needed signal from the BACnet section with an empty-string sender.
            UpdateNeedSave("", e);
        }
        #endregion

        // *******************************  DATAGRIDVIEW AND EXCEL IMPORT  *******************************
        #region DATAGRIDVIEW and EXCEL IMPORT
        /// <summary>
        /// Adapt each row before to show it in the table. Like controls visibilitty or color
        /// </summary>
        /// <param name="dataGridViewRow">Row to poblate</param>
        /// <returns>Modified row to show</returns>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            // The BACnet type is parsed from the row's type column. For input types (AI, BI, MI)
            // the KNX R and T flag cells are blanked to "  "; for output types (AO, BO, MO) the W,
            // U and RI cells are blanked. KNX columns are addressed by their external index plus
            // the internal column count.
            BACNetType type = (BACNetType)JalvirixBACnet.ParseBacType(dataGridViewRow.Cells[mInternal.COL_BACTYPE].Value.ToString());
            switch (type)
            {
                case BACNetType.AI:
                case BACNetType.BI:
                case BACNetType.MI:
                    dataGridViewRow.Cells[mExternal.COL_R + mInternal.columnsCount].Value = "  ";
                    dataGridViewRow.Cells[mExternal.COL_T + mInternal.columnsCount].Value = "  ";
                    break;
                case BACNetType.AO:
                case BACNetType.BO:
                case BACNetType.MO:
                    dataGridViewRow.Cells[mExternal.COL_W + mInternal.columnsCount].Value = "  ";
                    dataGridViewRow.Cells[mExternal.COL_U + mInternal.columnsCount].Value = "  ";
                    dataGridViewRow.Cells[mExternal.COL_RI + mInternal.columnsCount].Value = "  ";
                    break;
            }

            // When BACnet names are generated automatically, the name cell is read-only so that
            // edits cannot conflict with the generated value.
            if (mInternal.autoBacName)
            {
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = true;
            }
            else
            {
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = false;
            }

            return dataGridViewRow;
        }

        /// <summary>
        /// Generate the datagridview and return in a list of datagridviewrows
        /// </summary>
        /// <returns>List of DataGridViewRows</returns>
        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            // Builds one row per BACnet object: BACnet cells first, then KNX cells, then the
            // conversion button cell. If any row throws, the error is logged and shown, and an
            // empty list is returned, so no partial grid is displayed.
            List<DataGridViewRow> rowList = new List<DataGridViewRow>();

            try
            {
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow gridRow = new DataGridViewRow();
                    mInternal.PopulateRow(ref gridRow, i, _externalType, false, false, false, "");
                    mExternal.PopulateRow(ref gridRow, i);
                    PopulateExtraParameters(ref gridRow, i);
                    // When cell 1 converts to true, every cell in the row gets a white background;
                    // otherwise the default style is kept.
                    foreach (DataGridViewCell cell in gridRow.Cells)
                        if (Convert.ToBoolean(gridRow.Cells[1].Value)) cell.Style.BackColor = Color.White;
                    rowList.Add(gridRow);
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteLog(Properties.Resources.message_errorDataGrid + e.Message);
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_errorDataGrid + e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                rowList.Clear();
            }

            return rowList;
        }

        /// <summary>
        /// Like PopulateSignalsGridView, but with Modbus cells in place of the conversion button.
        /// </summary>
        public override List<DataGridViewRow> PopulateSummaryGridView()
        {
            List<DataGridViewRow> rowList = new List<DataGridViewRow>();

            try
            {
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow gridRow = new DataGridViewRow();
                    mInternal.PopulateRow(ref gridRow, i, _externalType, false, false, false, "");
                    mExternal.PopulateRow(ref gridRow, i);
                    mExtraMBS.PopulateExtraRow(ref gridRow, i, false);

                    // A row is kept only if it has exactly as many cells as the three sections'
                    // column counts together; rows where a section added a different number of
                    // cells are left out.
                    if (gridRow.Cells.Count == (mInternal.columnsCount + mExternal.columnsCount + mExtraMBS.columnsCount))
                    {
                        foreach (DataGridViewCell cell in gridRow.Cells)
                            if (Convert.ToBoolean(gridRow.Cells[1].Value)) cell.Style.BackColor = Color.White;
                        rowList.Add(gridRow);
                    }
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteLog(Properties.Resources.message_errorDataGrid + e.Message);
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_errorDataGrid + e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                rowList.Clear();
            }

            return rowList;
        }

        /// <summary>
        /// Add button column with remap table information
        /// </summary>
        /// <param name="row">Row a complete</param>
        /// <param name="i">Indice associado a la misma</param>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            // Adds the conversion button cell. Its label is "Enabled" when either side has filters
            // or operations, or when a MAP index is set, and "-" otherwise. A click opens the
            // conversion dialog for the row.
            DataGridViewTextButtonCell dataGridViewTextButtonCell = new DataGridViewTextButtonCell();
            dataGridViewTextButtonCell = new DataGridViewTextButtonCell()
            {
                ButtonClickHandler = (o, e) =>
                {
                    // The clicked control sits two parents below the DataGridView, and the first
                    // selected cell identifies the row.
                    DataGridViewCell cell = ((DataGridView)((Control)o).Parent.Parent).SelectedCells[0];
                    // The row is found again from column 0, which holds a 1-based index, so the
                    // dialog acts on the row selected now and not on the index captured when the
                    // cell was built. For example, a value of 5 selects object 4.
                    i = Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1;
                    ConversionObject InternalConvObject = JalvirixConversion.GetConversionObject(mInternal._bacObjects[i]);
                    ConversionObject ExternalConvObject = JalvirixConversion.GetConversionObject(mExternal._knxObjects[i]);

                    // The dialog receives copies of both sides' conversion settings, the filter
                    // and operation pools, the MAP tables and the current MAP index.
                    using (frmSelectConversion selectMultiState = new frmSelectConversion(mFilters, mOperations, InternalConvObject, ExternalConvObject, INTERNAL_PROTOCOLS.BACNET, EXTERNAL_PROTOCOLS.KNX, mInternal._MAPTables, mInternal._bacObjects[i].mapIndex))
                    {
                        selectMultiState.ShowDialog();

                        if (selectMultiState.saveResults)
                        {
                            // Changes are written back only when the dialog reports saveResults;
                            // otherwise both objects stay as they were.
                            mInternal._bacObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._bacObjects[i], selectMultiState.InternalObject, selectMultiState.MAPIndex);
                            mExternal._knxObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._knxObjects[i], selectMultiState.ExternalObject);
                            // The label is recomputed from the dialog's results; a MAP index
                            // counts only when the BACnet object is multistate.
                            if (selectMultiState.InternalObject.filterIDs.Count != 0 || selectMultiState.InternalObject.operationIDs.Count != 0)
                                e.Text = "Enabled";
                            else if (selectMultiState.ExternalObject.filterIDs.Count != 0 || selectMultiState.ExternalObject.operationIDs.Count != 0)
                                e.Text = "Enabled";
                            else if (selectMultiState.MAPIndex != -1 && JalvirixBACnet.ObjectIsMultistate(mInternal._bacObjects[i]))
                                e.Text = "Enabled";
                            else
                                e.Text = "-";
                            UpdateNeedSave("", e);
                        }
                    }

                    // Marks the click as handled, whether the dialog was saved or not.
                    e.Handled = true;
                }
            };

            // Initial label, computed when the row is built.
            if (mInternal._bacObjects[i].filterIDs.Count != 0 || mInternal._bacObjects[i].operationIDs.Count != 0)
                dataGridViewTextButtonCell.Value = "Enabled";
            else if (mExternal._knxObjects[i].filterIDs.Count != 0 || mExternal._knxObjects[i].operationIDs.Count != 0)
                dataGridViewTextButtonCell.Value = "Enabled";
            else if (mInternal._bacObjects[i].mapIndex != -1)
                dataGridViewTextButtonCell.Value = "Enabled";
            else
                dataGridViewTextButtonCell.Value = "-";

            row.Cells.Add(dataGridViewTextButtonCell);
        }

        /// <summary>
        /// Get the updated row and save changes in the objects asociated
        /// </summary>
        /// <param name="oldDataRow">Updated row</param>
        /// <param name="rowIndex">Index of the row</param>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            // Writes an edited grid row back into both sections. The row is split into BACnet
            // cells and KNX cells, and each part is saved into the object whose index comes from
            // column 0 minus 1.
            DataGridViewRow dataRow = new DataGridViewRow();

            int index = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;

            // Internals
            for (int i = 0; i < columnsInternal; i++)
            {
                // A cell already owned by a row cannot be added to another row, so each one is
                // cloned, and its value is copied onto the clone.
                DataGridViewCell item = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                item.Value = oldDataRow.Cells[i].Value;
                dataRow.Cells.Add(item);
            }
            mInternal.SaveThisRow(dataRow, index);

            // Externals
            dataRow = new DataGridViewRow();
            // The KNX part is the next columnsExternal cells. For example, with 12 internal and 8
            // external columns, cells 12 to 19 are taken.
            for (int i = columnsInternal; i < (columnsInternal + columnsExternal); i++)
            {
                DataGridViewCell item = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                item.Value = oldDataRow.Cells[i].Value;
                dataRow.Cells.Add(item);
            }
            mExternal.SaveThisRow(dataRow, index);
        }

        /// <summary>
        /// Creates a new project row, increments de index of the objects, creates a new one from the desired position and return only the visible datagridviewrow
        /// </summary>
        /// <param name="indexRow">Index of the row. -1 for adding a new one at the end</param>
        /// <returns>DataGridViewRow</returns>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            // Adds one BACnet/KNX pair. It appends when no position is given or the list is empty;
            // otherwise it inserts after indexRow.
            DataGridViewRow newRow = new DataGridViewRow();

            if (indexRow == -1 || mInternal._bacObjects.Count == 0)
            {
                // The new object is a default BI with no name; its configID and externalID are the
                // current count, which puts it at the end.
                mInternal.CreateBacNetObject("", BACNetType.BI, false, -1, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count);
                mInternal.objectsCount++;

                mExternal.CreateKNXObject(mExternal._knxObjects.Count, mExternal._knxObjects.Count);
                mExternal.objectsCount++;

                newRow = new DataGridViewRow();
                // Both section counters were just incremented, so objectsCount - 1 is the new
                // object in either section.
                mInternal.PopulateRow(ref newRow, mExternal.objectsCount - 1, _externalType, false, false, false, "");
                mExternal.PopulateRow(ref newRow, mInternal.objectsCount - 1);
                PopulateExtraParameters(ref newRow, mInternal.objectsCount - 1);
            }
            else
            {
                // Insert path: IncrementIdxConfig is called on both sections before the new
                // configID is taken, then the new pair gets the configID at indexRow plus one. No
                // cells are filled in this path, so the row returned is empty.
                mInternal.IncrementIdxConfig(indexRow, 1);
                mExternal.IncrementIdxConfig(indexRow, 1);

                // For example, if the object at indexRow 4 has configID 4, the new pair gets
                // configID 5.
                int tempConfig = mInternal._bacObjects[indexRow].configID + 1;

                mInternal.CreateBacNetObject("", BACNetType.BI, false, -1, 255, -1, "", tempConfig, tempConfig);
                mInternal.objectsCount++;

                mExternal.CreateKNXObject(tempConfig, tempConfig);
                mExternal.objectsCount++;

                // Sorting both lists by configID places the new pair directly after indexRow and
                // keeps the two lists aligned.
                mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();

                mExternal._knxObjects = mExternal._knxObjects.OrderBy(o => o.configID).ToList();

                newRow = new DataGridViewRow();

            }

            return newRow;
        }

        /// <summary>
        /// Create n new rows from a index position
        /// </summary>
        /// <param name="count">Number of row to create</param>
        /// <param name="indexRow">Position</param>
        public override void CreateRows(int count, int indexRow = -1)
        {
            // Inserts count pairs after indexRow; with indexRow -1 nothing is created.
            if (indexRow != -1)
            {
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);

                int tempConfig = mInternal._bacObjects[indexRow].configID + 1;

                // New configIDs are consecutive from the configID at indexRow plus one. For
                // example, with configID 2 and count 3, the new pairs get 3, 4 and 5.
                for (int i = tempConfig; i < (tempConfig + count); i++)
                {
                    mInternal.CreateBacNetObject("", BACNetType.BI, false, -1, 255, -1, "", i, i);
                    mInternal.objectsCount++;

                    mExternal.CreateKNXObject(i, i);
                    mExternal.objectsCount++;
                }

                mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
                mExternal._knxObjects = mExternal._knxObjects.OrderBy(o => o.configID).ToList();
            }
        }

        /// <summary>
        /// Delete object from the datagridview
        /// </summary>
        /// <param name="index">Index of the row</param>
        public override void DeleteObject(int index)
        {
            // Both lists lose the same index, which keeps them aligned.
            mInternal._bacObjects.RemoveAt(index);
            mExternal._knxObjects.RemoveAt(index);

            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._knxObjects.Count;

            // After removal, configID and externalID are renumbered to match list positions. For
            // example, deleting index 1 from [0,1,2] leaves the remaining objects with 0 and 1.
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject temp = mInternal._bacObjects[i];
                temp.configID = (short)i;
                temp.externalID = (short)i;
                mInternal._bacObjects[i] = temp;
            }
            for (int i = 0; i < mExternal._knxObjects.Count; i++)
            {
                KNXComObject temp = mExternal._knxObjects[i];
                temp.configID = (short)i;
                temp.externalID = (short)i;
                mExternal._knxObjects[i] = temp;
            }
        }

        /// <summary>
        /// Moves a row up or down
        /// </summary>
        /// <param name="index">Index selected</param>
        /// <param name="isDown">True if the move is down</param>
        public override void MoveRow(int index, bool isDown)
        {
            // Swaps the pair at index with its neighbour in both lists and exchanges their
            // configIDs, with externalID following configID. A move down needs index + 1 to exist,
            // and a move up needs index - 1.
            BACNetSrvObject bacObject = mInternal._bacObjects[index];
            KNXComObject knxObject = mExternal._knxObjects[index];

            if (isDown)
            {
                BACNetSrvObject downLine = mInternal._bacObjects[index + 1];
                // For example, moving index 2 down gives the object configID 3 and its lower
                // neighbour configID 2, and then they trade places.
                bacObject.configID += 1;
                bacObject.externalID = bacObject.configID;
                downLine.configID -= 1;
                downLine.externalID = downLine.configID;

                KNXComObject downLineKNX = mExternal._knxObjects[index + 1];
                knxObject.configID += 1;
                knxObject.externalID = knxObject.configID;
                downLineKNX.configID -= 1;
                downLineKNX.externalID = downLineKNX.configID;


                mInternal._bacObjects[index] = downLine;
                mInternal._bacObjects[index + 1] = bacObject;
                mExternal._knxObjects[index] = downLineKNX;
                mExternal._knxObjects[index + 1] = knxObject;
            }
            else
            {
                BACNetSrvObject upLine = mInternal._bacObjects[index - 1];
                bacObject.configID -= 1;
                bacObject.externalID = bacObject.configID;
                upLine.configID += 1;
                upLine.externalID = upLine.configID;


                KNXComObject upLineKNX = mExternal._knxObjects[index - 1];
                knxObject.configID -= 1;
                knxObject.externalID = knxObject.configID;
                upLineKNX.configID += 1;
                upLineKNX.externalID = upLineKNX.configID;


                mInternal._bacObjects[index] = upLine;
                mInternal._bacObjects[index - 1] = bacObject;
                mExternal._knxObjects[index] = upLineKNX;
                mExternal._knxObjects[index - 1] = knxObject;
            }
        }
        #endregion
        // *******************************  EXCEL IMPORT  *******************************
        #region EXCEL IMPORT
        /// <summary>
        /// Check the define project calling the native classes
        /// </summary>
        /// <param name="firstError">Returns the index of the first error</param>
        /// <returns>String with error, or null without it</returns>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            // Order of checks: BACnet parameters, KNX parameters, license limits, then per-object
            // rules. The first failure returns its message; a license failure includes the
            // exceeded limit.
            if (!mInternal.CheckBacNetParams(isDHCP)) return "Error checking BacNet parameters";
            if (!CheckKNXParams()) return "Error checking KNX parameters";

            string licenseCheck = CheckLicense();
            // CheckLicense also rebuilds the enabled lists, so it runs before CheckObjects.
            if (licenseCheck == ERROR_MAXOBJECTS)
            {
                return Properties.Resources.error_maxObjects + mInternal.maxObjects.ToString();
            }
            else if (licenseCheck == ERROR_MAXGA)
            {
                return Properties.Resources.error_maxGA + mExternal.maxGAddress.ToString();
            }
            else if (licenseCheck == ERROR_MAXASSOCIATIONS)
            {
                return Properties.Resources.error_maxAssociations + mExternal.maxAssociations.ToString();
            }
            licenseCheck = CheckObjects(ref firstError);
            // The result "0" means success and is decided by firstError, so callers must pass -1
            // in, as ViewMBSSummary does.
            if (firstError == -1) return "0";
            return licenseCheck;
        }

        /// <summary>
        /// Check if the project is actually adapted to the license
        /// </summary>
        /// <returns>Error if it is not.</returns>
        private string CheckLicense()
        {
            // Create the conversions before anything
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            mExternal._enabledKnxObjects = new List<KNXComObject>();

            // Builds the enabled lists the same way PreXBLActions does, so the limits are checked
            // on what would be sent.
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if (mInternal._bacObjects[i].active)
                {
                    BACNetSrvObject tempBAC = mInternal._bacObjects[i];
                    tempBAC.externalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(tempBAC);
                    mExternal._enabledKnxObjects.Add(mExternal._knxObjects[i]);
                }
            }

            // First, check out the license
            if (mInternal.maxObjects != -1)
            {
                // A limit of -1 means unlimited. Otherwise both the BACnet and the KNX enabled
                // counts are checked against their own limits.
                if (mInternal._enabledBacObjects.Count > mInternal.maxObjects ||
                    mExternal._enabledKnxObjects.Count > mExternal.maxObjects)
                {
                    return ERROR_MAXOBJECTS;
                }
            }

            // Then mount group addresses object to check GA-License
            MountGroupAddressesObject();
            // The group address limit counts distinct addresses, which MountGroupAddressesObject
            // has just collected.
            if (mExternal.maxGAddress != -1)
            {
                if (mExternal._groupAddresses.Count > mExternal.maxGAddress)
                    return ERROR_MAXGA;
            }

            // Then mount associations object to check associations-license
            MountAssociationsObject();
            // Associations are counted after MountAssociationsObject, which needs the group
            // address list built above.
            if (mExternal.maxAssociations != -1)
            {
                if (mExternal._associations.Count > mExternal.maxAssociations)
                    return ERROR_MAXASSOCIATIONS;
            }

            // Dispose extra collections
            mExternal._enabledKnxObjects.Clear();
            // The working KNX lists are cleared only when every limit passes; an early return
            // leaves them filled.
            mExternal._groupAddresses.Clear();
            mExternal._associations.Clear();

            return "OK";
        }

        /// <summary>
        /// Collects the distinct group addresses of all enabled KNX objects, both sending and
        /// listening, and sorts them by address. For example, if A sends 0x0801 and listens to
        /// 0x0802 and B sends 0x0802, the result is [0x0801, 0x0802].
        /// </summary>
        private void MountGroupAddressesObject()
        {
            List<GroupAddress> resultGroupAddresses = new List<GroupAddress>();

            // Fill the collection of group addresses
            foreach (KNXComObject knxObject in mExternal._enabledKnxObjects)
            {
                // Addresses are compared by numeric value, so the first GroupAddress object seen
                // for a given address is the one kept.
                if (!resultGroupAddresses.Exists(x => x.address == knxObject.sendingAddress.address))
                {
                    resultGroupAddresses.Add(knxObject.sendingAddress);
                }
                foreach (GroupAddress ga in knxObject.listeningAddresses)
                {
                    if (!resultGroupAddresses.Exists(x => x.address == ga.address))
                    {
                        resultGroupAddresses.Add(ga);
                    }
                }
            }
            // The sorted order matters: CreateAssociation uses positions in this list.
            mExternal._groupAddresses = resultGroupAddresses.OrderBy(o => o.address).ToList();
        }

        /// <summary>
        /// Creates one association per pair of enabled KNX object and address (sending and
        /// listening). It must run after MountGroupAddressesObject.
        /// </summary>
        private void MountAssociationsObject()
        {
            mExternal._associations = new List<Association>();

            for (int i=0; i < mExternal._enabledKnxObjects.Count; i++)
            {
                CreateAssociation((short)i, mExternal._enabledKnxObjects[i].sendingAddress.address);

                foreach(GroupAddress ga in mExternal._enabledKnxObjects[i].listeningAddresses)
                {
                    CreateAssociation((short)i, ga.address);
                }
            }
        }

        /// <summary>
        /// Both indexes are 1-based. addressIndex is the address's position in the sorted list plus
        /// one, and goIndex is the enabled position plus one. For example, object 0 sending the
        /// second address gives (2,1).
        /// </summary>
        private void CreateAssociation(short configID, ushort address)
        {
            short iAddress = 0;
            // If the address is not in the list, FindIndex returns -1, so addressIndex becomes 0.
            iAddress = (short)mExternal._groupAddresses.FindIndex(x => x.address == address);
            {
                Association asc = new Association();

                asc.addressIndex = (short)(iAddress + 1);
                asc.goIndex = (short)(configID + 1);

                // Add new association only if it is not already added
                if (!mExternal._associations.Exists(x => x.addressIndex == asc.addressIndex && x.goIndex == asc.goIndex))
                {
                    mExternal._associations.Add(asc);
                }                   
            }
        }

        /// <summary>
        /// Returns name of the next flag in line
        /// </summary>
        /// <param name="value">flag</param>
        /// <returns>string</returns>
        public override string GetButtonValue(object value, int columnIndex)
        {
            // Only columns past the BACnet section cycle a KNX flag, using the column index offset
            // by the BACnet column count; any other column returns "  ".
            string result = "  ";
            string flag = (string)value;
            if (columnIndex > mInternal.columnsCount)
            {
                result = mExternal.GetNextFlagValue(flag, columnIndex - mInternal.columnsCount);
            }
            return result;
        }
        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }
        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }
        #endregion

        #region SIGNALS METHODS
        /// <summary>
        /// Shows the BACnet instance enumeration button, and wires the auto-name, instance
        /// enumeration and KNX enumeration events to this project. Each call adds another
        /// subscription.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.b_autoEnumBacInstance.Visible = true;
            control.AutoBacNameEnabledChanged += UpdateAutoBacName;
            control.AutoEnumBacInstance += AutoEnumBacInstance;
            // The checkbox is set to the stored flag so that the UI matches the project.
            control.cb_autoBacName.Checked = mInternal.autoBacName;

            control.AutoEnumKNX += AutoEnumKNX;

            return control;
        }

        /// <summary>
        /// Stores the checkbox state, regenerates or releases BACnet names through UpdateBacName,
        /// and always marks the project as changed.
        /// </summary>
        public void UpdateAutoBacName(object sender, EventArgs e)
        {
            CheckBox cb_autoName = ((CheckBox)sender);
            mInternal.autoBacName = cb_autoName.Checked;
            if (cb_autoName.Checked)
            {
                mInternal.UpdateBacName(true);
            }
            else
            {
                mInternal.UpdateBacName(false);
            }

            // Update widgets in form
            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// The sender carries the start value and increment for BACnet instance numbering.
        /// </summary>
        public void AutoEnumBacInstance(object sender, EventArgs e)
        {
            AutoEnumStruct temp = (AutoEnumStruct)sender;
            mInternal.AutoEnumBACInstance(temp.startIndex, temp.increment);
            // Update widgets in form
            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// The sender carries the start address, increment and level; the first event argument is
        /// the selected cells, and the BACnet column count lets the KNX section find its own
        /// columns.
        /// </summary>
        public void AutoEnumKNX(object sender, MyEventArgs e)
        {
            KNXAutoEnumStruct temp = (KNXAutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selected = (DataGridViewSelectedCellCollection)e.Args[0];

            // When enumeration reports false, the project is not marked as changed.
            if (!mExternal.AutoEnumGroupAddresses(temp.startAddress, temp.increment, temp.level, selected, mInternal.columnsCount)) return;

            // Update widgets in form
            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Counts BACnet objects whose active flag is set; KNX objects are not counted.
        /// </summary>
        public override int GetActiveSignals()
        {
            int activeCounter = 0;

            foreach (BACNetSrvObject obj in mInternal._bacObjects)
                if (obj.active)
                    activeCounter++;

            return activeCounter;
        }

        /// <summary>
        /// Returns -1 when the license is unlimited.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Exchanges the index values of two grid rows in column 0 and in the first KNX column,
        /// which also holds the index. The old value of thisRow is written back as a string. Both
        /// directions perform the same exchange.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow, bool move_down)
        {
            if (move_down)
            {
                int tempIdx = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = tempIdx.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = tempIdx.ToString();
            }
            else
            {
                int tempIdx = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = tempIdx.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = tempIdx.ToString();
            }
        }
        #endregion

        // *******************************  XBL IMPORT  *******************************
        #region XBL IMPORT

        public override bool UpdateProjectParametersFromXBL(List<XBLElement> XBLInfo)
        {
            // XBLInfo positions 2 and 3 hold the BACnet and KNX nodes. Any exception, including a
            // missing or differently typed element, is logged and returns false.
            try
            {
                mInternal.UpdateBACNetParametersFromXBL((XBLNode)XBLInfo[2]);
                mExternal.UpdateKNXParametersFromXBL((XBLNode)XBLInfo[3]);
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
            return true;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> l = new List<DataGridViewColumn>();

            DataGridViewCell cell = new DataGridViewTextBoxCell();
            // When conversions are disabled, no extra column is added.
            if (!ConversionsEnabled()) return l;

            DataGridViewTextButtonColumn column = new DataGridViewTextButtonColumn();
            column.Name = Properties.Resources.column_conversions;
            column.ReadOnly = false;
            column.Width = 80;
            column.SortMode = DataGridViewColumnSortMode.Automatic;
            // The conversion column is created hidden, with a text box template, and button cells
            // are supplied per row by PopulateExtraParameters.
            column.Visible = false;
            column.CellTemplate = cell;
            column.ToolTipText = Properties.Resources.column_conversionTooltip;
            l.Add(column);
            return l;
        }

        public override List<DataGridViewColumn> GetExtraColumnHeaders()
        {
            return mExtraMBS.GetInternalCols();
        }

        /// <summary>
        /// BACnet visible columns are reported from index 0, and KNX ones after the BACnet column
        /// count; Modbus columns are not included.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> visibleCols = new List<int>();
            int columnIndex = 0;

            mInternal.GetVisibleColumns(visibleCols, columnIndex);
            columnIndex += mInternal.columnsCount;
            mExternal.GetVisibleColumns(visibleCols, columnIndex);

            return visibleCols;
        }

        /// <summary>
        /// Removes filter and operation references whose id is past the end of the current filter
        /// or operation pool, on both sides.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject temp = mInternal._bacObjects[i];
                // The loop runs backwards so that RemoveAt does not shift entries not yet checked.
                // For example, with 3 filters, ids [0,4,2] become [0,2].
                for (int j = temp.filterIDs.Count; j > 0; j--)
                {
                    if (temp.filterIDs[j - 1].id > (mFilters.Count - 1))
                    {
                        temp.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = temp.operationIDs.Count; j > 0; j--)
                {
                    if (temp.operationIDs[j - 1].id > (mOperations.Count - 1))
                    {
                        temp.operationIDs.RemoveAt(j - 1);
                    }
                }

                mInternal._bacObjects[i] = temp;
            }

            for (int i = 0; i < mExternal._knxObjects.Count; i++)
            {
                KNXComObject temp = mExternal._knxObjects[i];
                for (int j = temp.filterIDs.Count; j > 0; j--)
                {
                    if (temp.filterIDs[j - 1].id > (mFilters.Count - 1))
                    {
                        temp.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = temp.operationIDs.Count; j > 0; j--)
                {
                    if (temp.operationIDs[j - 1].id > (mOperations.Count - 1))
                    {
                        temp.operationIDs.RemoveAt(j - 1);
                    }
                }

                mExternal._knxObjects[i] = temp;
            }
        }
        #endregion
        #region CONFIG OPTIONS
        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalBacnet form = (frmInternalBacnet)_form;

            form.tb_deviceName.Text = mInternal.devName;
            form.tb_pwd.Text = mInternal.password;
            form.tb_devInstance.Text = mInternal.devInstance.ToString();
            // A stored length of MAX_LENGTH_STRING selects entry 0; any other value selects entry
            // 1.
            if (mInternal.maxBacNameLength == MAX_LENGTH_STRING)
            {
                form.cb_maxNameLength.SelectedIndex = 0;
            }
            else
            {
                form.cb_maxNameLength.SelectedIndex = 1;
            }
            form.tb_udpPort.Text = mInternal.udpPort.ToString();
            // Foreign device takes precedence over BBMD: entry 1 is foreign device, entry 2 is
            // BBMD, and entry 0 is neither.
            if (mInternal.foreignDevice)
            {
                form.cb_networkRole.SelectedIndex = 1;
            }
            else if (mInternal.isBBMD)
            {
                form.cb_networkRole.SelectedIndex = 2;
            }
            else
            {
                form.cb_networkRole.SelectedIndex = 0;
            }
            form.tb_bbmdIP.Text = mInternal.bbmdIP;
            form.tb_registrationTTL.Text = mInternal.registrationTTL.ToString();

            // The BDT grid is cleared and filled again from the section's rows, so reloading does
            // not stack entries.
            List<DataGridViewRow> bdt = mInternal.CreateBDTRows();
            form.dgv_bdt.Rows.Clear();
            foreach (DataGridViewRow row in bdt)
            {
                form.dgv_bdt.Rows.Add(row);
            }

            form.tb_maxMasters.Text = mInternal.maxMasters.ToString();
            form.tb_maxInfoFrames.Text = mInternal.maxInfoFrames.ToString();
            form.tb_mac.Text = mInternal.macAddress.ToString();
            form.cb_baudrate.SelectedIndex = mInternal.baudRate;

            // media true means BACnet/IP; false shows the MS/TP panel, moved to the IP panel's
            // place.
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
            frmExternalKNX form = (frmExternalKNX)_form;
            // The numeric physical address is shown in string form; UpdateInfoExternal converts it
            // back.
            form.tb_physicalAddress.Text = JalvirixKNX.ConvertKNXPhysicalAddressToString(mExternal.physicalAddress);
            form.cb_useExtAddresses.Checked = mExternal.useExtendedAddresses;
        }

        public override void LoadExtraConfigOptions(Control _form)
        {
            frmInternalMBS form = (frmInternalMBS)_form;

            // The Modbus form is filled by the section itself.
            mExtraMBS.LoadFormOptions(form, false);
        }

        public override string GetExtraTabName()
        {
            return "MBS";
        }
        #endregion
        #region FORM
        public override Form LoadInternalForm()
        {
            // Wires the BACnet form's change event and its dialog buttons to this project, then
            // embeds the form as a child control that fills its container.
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
            // The 64-character name option is offered only when JalvirixBACnet allows it for this
            // project.
            form.EnableBACNameLength(JalvirixBACnet.MaxLength64Available(this));
            return form;
        }

        public override Form LoadExternalForm()
        {
            // The KNX form reports edits through UpdateInfoExternal and is embedded like the
            // BACnet form.
            frmExternalKNX form = (frmExternalKNX)GetExternalForm();
            form.UpdateInfo += UpdateInfoExternal;
            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;
            return form;
        }

        public override Form LoadExtraMBSForm()
        {
            frmInternalMBS form = (frmInternalMBS)GetExtraForm();
            form.UpdateInfo += UpdateInfoExtraMBS;
            form.ViewSummary += ViewMBSSummary;
            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;
            // The Modbus form gets its summary button and the current format; edits come back
            // through UpdateInfoExtraMBS.
            form.ApplyExtraOptions(1, mExtraMBS.formatExtra);
            return form;
        }

        private Form GetExtraForm()
        {
            return mExtraMBS.GetMyForm();
        }

        /// <summary>
        /// Each handler compares the new value with the stored one before saving, so UpdateNeedSave
        /// fires only on a real change.
        /// </summary>
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            bool changes = false;

            switch (control.Name)
            {
                case "tb_physicalAddress":
                    // Text that parses to the current address does not mark a change.
                    int knxTemp = JalvirixKNX.ConvertStringToPhysicalKNXAddress(control.Text);
                    if (mExternal.physicalAddress != knxTemp) changes = true;
                    mExternal.physicalAddress = knxTemp;
                    break;
                case "cb_useExtAddresses":
                    CheckBox cb_useExtended = (CheckBox)control;
                    if (mExternal.useExtendedAddresses != cb_useExtended.Checked) changes = true;
                    mExternal.useExtendedAddresses = cb_useExtended.Checked;
                    break;
            }

            if (changes)
            {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// Maps Modbus form controls to section fields by control name; unknown names are ignored.
        /// </summary>
        private void UpdateInfoExtraMBS(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            bool changes = false;

            switch (control.Name)
            {

                case "cb_byteOrder":
                    ComboBox cb_byteOrder = (ComboBox)control;
                    if (mExtraMBS.byteOrder != (short)cb_byteOrder.SelectedIndex) changes = true;
                    mExtraMBS.byteOrder = (short)cb_byteOrder.SelectedIndex;
                    break;
                case "cb_media":
                    ComboBox cb_media = (ComboBox)control;
                    if (mExtraMBS.media != (short)cb_media.SelectedIndex) changes = true;
                    mExtraMBS.media = (short)cb_media.SelectedIndex;
                    break;
                case "cb_conType":
                    ComboBox cb_conType = (ComboBox)control;
                    if (mExtraMBS.connectionType != (short)cb_conType.SelectedIndex) changes = true;
                    mExtraMBS.connectionType = (short)cb_conType.SelectedIndex;
                    break;
                case "cb_baudrate":
                    ComboBox cb_baudrate = (ComboBox)control;
                    // Baud rate, data bits and stop bits are parsed from the combo text, so
                    // non-numeric text throws FormatException.
                    if (mExtraMBS.baudRate != Convert.ToInt32(cb_baudrate.Text)) changes = true;
                    mExtraMBS.baudRate = Convert.ToInt32(cb_baudrate.Text);
                    break;
                case "cb_dataBits":
                    ComboBox cb_dataBits = (ComboBox)control;
                    if (mExtraMBS.dataBits != Convert.ToInt32(cb_dataBits.Text)) changes = true;
                    mExtraMBS.dataBits = Convert.ToInt32(cb_dataBits.Text);
                    break;
                case "cb_parity":
                    ComboBox cb_parity = (ComboBox)control;
                    if (mExtraMBS.parity != cb_parity.SelectedIndex) changes = true;
                    mExtraMBS.parity = cb_parity.SelectedIndex;
                    break;
                case "cb_stopBits":
                    ComboBox cb_stopBits = (ComboBox)control;
                    if (mExtraMBS.stopBits != Convert.ToInt32(cb_stopBits.Text)) changes = true;
                    mExtraMBS.stopBits = Convert.ToInt32(cb_stopBits.Text);
                    break;
                case "cb_dataType":
                    ComboBox cb_dataType = (ComboBox)control;
                    // Presets set 8 data bits. Entries 0 to 2 use 1 stop bit with parity codes 0,
                    // 2 and 1; entry 3 uses 2 stop bits with parity code 0. Other entries change
                    // nothing.
                    if (cb_dataType.SelectedIndex == 0)
                    {
                        mExtraMBS.dataBits = 8;
                        mExtraMBS.stopBits = 1;
                        mExtraMBS.parity = 0;
                    }
                    else if (cb_dataType.SelectedIndex == 1)
                    {
                        mExtraMBS.dataBits = 8;
                        mExtraMBS.stopBits = 1;
                        mExtraMBS.parity = 2;
                    }
                    else if (cb_dataType.SelectedIndex == 2)
                    {
                        mExtraMBS.dataBits = 8;
                        mExtraMBS.stopBits = 1;
                        mExtraMBS.parity = 1;
                    }
                    else if(cb_dataType.SelectedIndex == 3)
                    {
                        mExtraMBS.dataBits = 8;
                        mExtraMBS.stopBits = 2;
                        mExtraMBS.parity = 0;
                    }
                    // A preset always marks a change, even when the values are already the same.
                    changes = true;
                    break;
                case "nb_slaveNumber":
                    NumericUpDown nb_slaveNumber = (NumericUpDown)control;
                    // The NumericUpDown value is a decimal; the cast to int drops any fraction, so
                    // 2.7 becomes 2.
                    if (mExtraMBS.slaveNumber != nb_slaveNumber.Value) changes = true;
                    mExtraMBS.slaveNumber = (int)nb_slaveNumber.Value;
                    break;
                case "nb_tcpPort":
                    NumericUpDown nb_tcpPort = (NumericUpDown)control;
                    if (mExtraMBS.tcpPort != nb_tcpPort.Value) changes = true;
                    mExtraMBS.tcpPort = (int)nb_tcpPort.Value;
                    break;
                case "nb_keepAlive":
                    NumericUpDown nb_keepAlive = (NumericUpDown)control;
                    if (mExtraMBS.keepAlive != nb_keepAlive.Value) changes = true;
                    mExtraMBS.keepAlive = (int)nb_keepAlive.Value;
                    break;

                case "rb_updateCOV":
                    // Unlike the other cases, this one casts sender rather than control; both
                    // refer to the same object.
                    RadioButton rb_updateCOV = (RadioButton)sender;
                    if (mExtraMBS.isUpdateCOV != rb_updateCOV.Checked) changes = true;
                    mExtraMBS.isUpdateCOV = rb_updateCOV.Checked;
                    break;
                case "cb_analogFormat":
                    ComboBox cb_analogFormat = (ComboBox)control;
                    // formatExtra is read by PreXBLActions and CreateMBSObjectExtra, so changing
                    // it changes register steps and widths at the next send.
                    if (mExtraMBS.formatExtra != cb_analogFormat.SelectedIndex) changes = true;
                    mExtraMBS.formatExtra = cb_analogFormat.SelectedIndex;
                    break;
            }

            if (changes)
            {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// Runs the full project check without DHCP. On failure it shows the message with the
        /// 1-based object index; on success it runs PreXBLActions, which rebuilds the enabled
        /// Modbus list.
        /// </summary>
        private void ViewMBSSummary(object sender, EventArgs e)
        {
            int errorIndex = -1;
            string checkObjects = CheckProject(ref errorIndex, false);
            if (checkObjects != "0")
            {
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_projectNOK + " " + checkObjects
                + ". " + Properties.Resources.message_CheckObject + " " + (errorIndex + 1).ToString(), "",
                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            PreXBLActions();
        }

        /// <summary>
        /// Maps BACnet form controls to section fields by control name. Changing the name length
        /// also refreshes the signal grid.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            bool changes = false;
            bool refreshSignalDGV = false;

            switch (control.Name)
            {
                case "tb_udpPort":
                    // Casting the parsed int to ushort wraps values over 65535. For example, 70000
                    // becomes 4464, and non-numeric text throws FormatException.
                    if (mInternal.udpPort != (ushort)Convert.ToInt32(control.Text)) changes = true;
                    mInternal.udpPort = (ushort)Convert.ToInt32(control.Text);
                    // The BBMD settings follow the UDP port.
                    mInternal.UpdateBBMDPort(mInternal.udpPort);
                    break;
                case "tb_bbmdIP":
                    if (mInternal.bbmdIP != control.Text) changes = true;
                    mInternal.bbmdIP = control.Text;
                    break;
                case "tb_registrationTTL":
                    // The short cast wraps values over 32767. For example, 40000 becomes -25536.
                    if (mInternal.registrationTTL != (short)Convert.ToInt32(control.Text)) changes = true;
                    mInternal.registrationTTL = (short)Convert.ToInt32(control.Text);
                    break;
                case "tb_deviceName":
                    if (mInternal.devName != control.Text) changes = true;
                    mInternal.devName = control.Text;
                    break;
                case "tb_maxMasters":
                    if (mInternal.maxMasters != (short)Convert.ToInt32(control.Text)) changes = true;
                    mInternal.maxMasters = (short)Convert.ToInt32(control.Text);
                    break;
                case "tb_maxInfoFrames":
                    if (mInternal.maxInfoFrames != (short)Convert.ToInt32(control.Text)) changes = true;
                    mInternal.maxInfoFrames = (short)Convert.ToInt32(control.Text);
                    break;
                case "tb_mac":
                    if (mInternal.macAddress != Convert.ToInt32(control.Text)) changes = true;
                    mInternal.macAddress = Convert.ToInt32(control.Text);
                    break;
                case "cb_baudrate":
                    ComboBox cb_baudrate = (ComboBox)control;
                    if (mInternal.baudRate != (short)cb_baudrate.SelectedIndex) changes = true;
                    mInternal.baudRate = (short)cb_baudrate.SelectedIndex;
                    break;
                case "tb_pwd":
                    if (mInternal.password != control.Text) changes = true;
                    mInternal.password = control.Text;
                    break;
                case "rb_IP":
                    RadioButton rb_IP = (RadioButton)control;
                    if (mInternal.media != rb_IP.Checked) changes = true;
                    mInternal.media = rb_IP.Checked;
                    break;
                case "rb_MSTP":
                    RadioButton rb_MSTP = (RadioButton)control;
                    // MS/TP checked means media false, the opposite of rb_IP.
                    if (mInternal.media != !rb_MSTP.Checked) changes = true;
                    mInternal.media = !rb_MSTP.Checked;
                    break;
                case "tb_devInstance":
                    if (mInternal.devInstance != Convert.ToInt32(control.Text)) changes = true;
                    mInternal.devInstance = Convert.ToInt32(control.Text);
                    break;
                case "cb_networkRole":
                    ComboBox cb_networkRole = (ComboBox)control;
                    // Entry 2 selects BBMD and entry 1 selects foreign device; each clears the
                    // other flag. Any other entry clears both flags.
                    if (cb_networkRole.SelectedIndex == 2)
                    {
                        if (!mInternal.isBBMD || mInternal.foreignDevice) changes = true;
                        mInternal.isBBMD = true;
                        mInternal.foreignDevice = false;
                    }
                    else if (cb_networkRole.SelectedIndex == 1)
                    {
                        if (mInternal.isBBMD || !mInternal.foreignDevice) changes = true;
                        mInternal.isBBMD = false;
                        mInternal.foreignDevice = true;
                    }
                    else
                    {
                        if (mInternal.isBBMD || mInternal.foreignDevice) changes = true;
                        mInternal.isBBMD = false;
                        mInternal.foreignDevice = false;
                    }
                    break;
                case "dgv_bdt":
                    DataGridView dgv_bdt = (DataGridView)control;
                    // BDT edits are stored without raising UpdateNeedSave.
                    mInternal.UpdateBDTValues(dgv_bdt);
                    break;
                case "cb_maxNameLength":
                    ComboBox cb_maxNameLength = (ComboBox)control;
                    // The selected mode is turned into a character length by JalvirixBACnet. Names
                    // are truncated to it on every selection, even when the length is unchanged.
                    int tempBacNameLength = JalvirixBACnet.GetStringLengthFromMode((BACnetNameSizeMode)cb_maxNameLength.SelectedIndex);
                    if (tempBacNameLength != mInternal.maxBacNameLength)
                    {
                        changes = true;
                        refreshSignalDGV = true;
                    }
                    mInternal.maxBacNameLength = tempBacNameLength;
                    mInternal.TruncateObjectsName();
                    break;
            }

            if (changes)
            {
                UpdateNeedSave(sender, e);
            }
            if (refreshSignalDGV)
            {
                UpdateSignalsGridView("", e);
            }
        }

        private void ManageMultistateValues(object sender, EventArgs e)
        {
            // The dialog works on copies of both lists, so the live tables change only if it
            // returns a result.
            List<MultiStatesConfigObject> prevMultiStateValues = mInternal._multiStateValues.ToList();
            List<BACnetMAPState> prevMapStates = mInternal._MAPTables.ToList();
            using (frmMultiStateText msForm = new frmMultiStateText(prevMultiStateValues, prevMapStates))
            {
                // Keeps a snapshot of the objects as they are before the dialog opens.
                bacObjectsForRestore = mInternal._bacObjects.ToList();
                msForm.ShowDialog();

                // A null result means the multistate tables were not saved. Deleted rows are
                // passed on so that objects pointing at them get their state index updated.
                if (msForm.multiStateTables != null)
                {
                    // New multistate table
                    mInternal._multiStateValues = msForm.multiStateTables;

                    // Save info as a change
                    UpdateNeedSave(sender, e);

                    // Update LUT Idx in BACNETObjects in case they change
                    if (msForm.deletedRows.Count > 0)
                    {
                        mInternal.DeleteStateIndex(msForm.deletedRows, false);
                    }

                    // Update temporal number of states
                    mInternal.UpdateNumOfStates();
                }

                // MAP tables are accepted independently of the multistate tables.
                if (msForm.mapStateTables != null)
                {
                    // New MAP state table
                    mInternal._MAPTables = msForm.mapStateTables;
                    UpdateNeedSave(sender, e);
                }
            }

            // The grid is refreshed whether or not anything was saved.
            UpdateSignalsGridView("", e);
        }

        private void ManageBinaryValues(object sender, EventArgs e)
        {
            // Same flow as the multistate dialog, for binary state texts, with DeleteStateIndex
            // told that they are binary tables.
            List<BinaryStatesConfigObject> prevbinaryStateValues = mInternal._binaryStateValues.ToList();
            using (frmBinaryStateText msForm = new frmBinaryStateText(prevbinaryStateValues))
            {
                bacObjectsForRestore = mInternal._bacObjects.ToList();
                msForm.ShowDialog();

                if (msForm.binaryStateTables != null)
                {
                    // New binary table
                    mInternal._binaryStateValues = msForm.binaryStateTables;

                    // Save info as a change
                    UpdateNeedSave(sender, e);

                    // Update LUT Idx in BACNETObjects in case they change
                    if (msForm.deletedRows.Count > 0)
                    {
                        mInternal.DeleteStateIndex(msForm.deletedRows, true);
                    }
                }
            }

            UpdateSignalsGridView("", e);
        }

        private void ManageNotificationClass(object sender, EventArgs e)
        {
            // The list and each class's destination array are copied before the dialog opens, so a
            // cancelled dialog can restore them.
            List<NotificationClassObject> copyNClist = new List<NotificationClassObject>(mInternal._NCList.ToList());

            // Copy destination arrays as well
            for(int i = 0; i < copyNClist.Count; i++)
            {
                NotificationClassObject temp = copyNClist[i];
                temp.bacDestinationArray = new List <BACnetDestination>(mInternal._NCList[i].bacDestinationArray.ToList());
                copyNClist[i] = temp;
            }

            // The dialog receives the live list together with the BACnet name length limit.
            using (frmNC ncForm = new frmNC(mInternal._NCList, mInternal.maxBacNameLength))
            {
                ncForm.ShowDialog();

                if (ncForm._ncList != null)
                {
                    mInternal._NCList = ncForm._ncList;

                    // Update LUT Idx in BACNETObjects in case they change
                    mInternal.UpdateAllNCIndexes();
                    // Indexes are refreshed first, then references to deleted classes are cleared.
                    if (ncForm.deletedNC.Count > 0)
                    {
                        mInternal.DeleteNCIdx(ncForm.deletedNC);
                    }

                    // Save info as a change
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    // A null result restores the copy taken before the dialog opened.
                    mInternal._NCList = copyNClist;
                }

                UpdateSignalsGridView("", e);
            }
        }

        private void ManageCalendars(object sender, EventArgs e)
        {
            // Only a shallow copy of the calendar list is kept; on a null result it replaces the
            // live list, and on success only the save flag is raised.
            List<BACCalendar> copyCalendars = new List<BACCalendar>(mInternal._calendars.ToList());

            using (frmCalendars thisForm = new frmCalendars(mInternal._calendars, mInternal.maxBacNameLength))
            {
                thisForm.StartPosition = FormStartPosition.CenterParent;
                thisForm.ShowDialog();

                if (thisForm._calendars != null)
                {
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._calendars = copyCalendars;
                }
            }
        }

        private void ManageSchedulers(object sender, EventArgs e)
        {
            List<BACScheduler> copyNClist = new List<BACScheduler>(mInternal._schedulers.ToList());

            // The scheduler dialog also receives the BACnet objects and calendars. A null result
            // restores the shallow copy.
            using (frmSchedulers thisForm = new frmSchedulers(mInternal._schedulers, mInternal._bacObjects, mInternal._calendars, mInternal.maxBacNameLength))
            {
                thisForm.StartPosition = FormStartPosition.CenterParent;
                thisForm.ShowDialog();

                if (thisForm._schedulers != null)
                {
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._schedulers = copyNClist;
                }
            }
        }

        private void ManageTrendLogs(object sender, EventArgs e)
        {
            List<BACTrendLog> copyNClist = new List<BACTrendLog>(mInternal._trendLogs.ToList());

            // On success the dialog's trend log array becomes the live list; on a null result the
            // shallow copy is restored.
            using (frmTrendLogs thisForm = new frmTrendLogs(mInternal._trendLogs, mInternal._bacObjects, mInternal.maxBacNameLength))
            {
                thisForm.StartPosition = FormStartPosition.CenterParent;
                thisForm.ShowDialog();

                if (thisForm._trendLogsArray != null)
                {
                    mInternal._trendLogs = thisForm._trendLogsArray;
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._trendLogs = copyNClist;
                }
            }
        }

        private void ShowObjectsInfo(object sender, EventArgs e)
        {
            // Read-only information dialog over the whole BACnet section; nothing is saved
            // afterwards.
            using (frmObjectsInfo thisForm = new frmObjectsInfo(mInternal))
            {
                thisForm.StartPosition = FormStartPosition.CenterParent;
                thisForm.ShowDialog();
            }
        }
        #endregion
        #region NC 
        /// <summary>
        /// The sender's text is the index of a removed state table. Objects that used it get -1,
        /// and those above it shift down by one. For example, with 2 removed, 2 becomes -1, 3
        /// becomes 2, and 1 stays 1.
        /// </summary>
        private void UpdateLUTIdx(object sender, EventArgs e)
        {
            int idxRemoved = Convert.ToInt32(sender.ToString());

            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                // Need to be updated
                if (mInternal._bacObjects[i].lutIndex >= idxRemoved)
                {
                    BACNetSrvObject temp = mInternal._bacObjects[i];
                    if (temp.lutIndex == idxRemoved)
                    {
                        temp.lutIndex = -1;
                    }
                    else if (temp.lutIndex != -1)
                    {
                        temp.lutIndex--;
                    }
                    mInternal._bacObjects[i] = temp;

                }
            }
        }
        #endregion
        // *******************************  TELNET AND XML  *******************************
        #region TELNET AND XML IMPORT

        private string CheckObjects(ref int firstError)
        {
            // Rules are checked on active BACnet objects and on KNX objects with commEnabled set.
            List<BACNetSrvObject> bacObjectsActive = mInternal._bacObjects.Where(x => x.active).ToList();
            List<KNXComObject> knxObjectsActive = mExternal._knxObjects.Where(x => x.commEnabled).ToList();

            // Check repeat names
            var duplicatedBACName = bacObjectsActive.GroupBy(s => s.name)
                                         .SelectMany(grp => grp.Skip(1));
            // GroupBy with Skip(1) yields every repeat after the first of each name; the first
            // repeat's configID is reported.
            if (duplicatedBACName.Count() > 0)
            {
                // With automatic names, a repeated name counts only when the prefix repeats too,
                // so the same name under different prefixes passes.
                if (mInternal.autoBacName)
                {
                    // Ignore if they are different prefixes
                    var duplicatedBACPrefix = bacObjectsActive.GroupBy(s => new { s.name, s.prefix })
                                         .SelectMany(grp => grp.Skip(1));
                    if (duplicatedBACPrefix.Count() > 0)
                    {
                        firstError = duplicatedBACPrefix.ElementAt(0).configID;
                        return "Duplicated BAC name";
                    }
                }
                else
                {
                    firstError = duplicatedBACName.ElementAt(0).configID;
                    return "Duplicated BAC name";
                }
            }

            // Check repeat idObject
            var duplicatedBACIdObj = bacObjectsActive.GroupBy(s => s.objectID)
                                         .SelectMany(grp => grp.Skip(1).Take(1));

            if (duplicatedBACIdObj.Count() > 0)
            {
                firstError = duplicatedBACIdObj.ElementAt(0).configID;
                return "Duplicated ObjectId";
            }

            // Check other rules
            try
            {
                // Each position k is checked on the BACnet side, then on the KNX side; the first
                // result other than "0" is returned.
                for (int k = 0; k < bacObjectsActive.Count; k++)
                {
                    string result = mInternal.CheckProjectObjects(bacObjectsActive[k], ref firstError);
                    if (result != "0") return result;
                    result = mExternal.CheckProjectObjects(knxObjectsActive[k], ref firstError);
                    if (result != "0") return result;
                }

                return "0";
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                // Any exception in the per-object checks, such as an index past the end of a list,
                // returns this text.
                return "Unable to generate enabled objects collection. Please, check indexes are properly ordered.";
            }

        }

        private bool CheckKNXParams()
        {
            // The KNX parameters have no checks here; the result is always true.
            return true;
        }

        /// <summary>
        /// Parse a change of value information sent from the XBL
        /// </summary>
        /// <param name="line">string with the information</param>
        /// <param name="id">object index affected</param>
        /// <param name="value">new value</param>
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            // A line starting with "0" is a BACnet value and anything else a KNX value. For
            // example, "0BS:0000000A=21.5" gives objectID 10 and value 21.5, and id becomes that
            // object's configID.
            if (line.StartsWith("0") )
            {
                // Format 0BS70000000=0010
                // Remove last jump line
                if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);
                // Two strips handle a "\r\n" ending.
                if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);

                string[] idAndValue = line.Split('=');

                // SRV:70000000
                var objectIdSplit = idAndValue[0].Split(':');
                // The text after ':' is the objectID in hexadecimal.
                int objectID = int.Parse(objectIdSplit[1], System.Globalization.NumberStyles.HexNumber);

                // Get index of that object
                BACNetSrvObject bacObject = mInternal._bacObjects.Find(x => x.objectID == objectID);
                id = bacObject.configID;

                // "f" maps to 255; otherwise the first ';' field is parsed with invariant culture,
                // so the decimal separator is always '.'.
                if (idAndValue[1]=="f") value = (float)255;
                else value = float.Parse(idAndValue[1].Split(';')[0], CultureInfo.InvariantCulture.NumberFormat);

                // With three ';' fields, the third is returned through optParam1.
                if (idAndValue[1].Split(';').Length == 3)
                {
                    // 0BV01C0B0000=0;0;1
                    // sequence:8;status:8;action:16
                    optParam1 = Convert.ToInt32(idAndValue[1].Split(';')[2]);
                }
            }
            else
            {
                // Remove last jump line
                if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);
                if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);
                //2KXF5000BA84=-273.15

                string[] tempString = line.Split('=');
                string[] knxString = tempString[0].Split(':');
                string idString = knxString[1];
                // After ':', the first four hex digits are the 1-based config ID and the next four
                // the external ID. For example, "1KX:0003000A=1" gives id 2 and value 1.
                int objectConfigID = int.Parse(idString.Substring(0, 4), System.Globalization.NumberStyles.HexNumber);
                int objectExternalID = int.Parse(idString.Substring(4, 4), System.Globalization.NumberStyles.HexNumber);
                id = objectConfigID - 1;
                // "f" or an empty value maps to 255.
                if (tempString[1] == "f" || tempString[1] == "")
                {
                    value = 255;
                }

                else
                {
                    string val = tempString[1].Split(';')[0];
                    // "inf" returns with value unchanged, while id has already been set.
                    if (val == "inf")
                    {
                        return;
                    }
                    value = float.Parse(val, CultureInfo.InvariantCulture.NumberFormat);
                }
            }
        }

        /// <summary>
        /// Create the string to send to the XBL with changed information
        /// </summary>
        /// <param name="value">New value of the object</param>
        /// <param name="rowIndex">Index of the row</param>
        /// <param name="columnIndex">Index of the column</param>
        /// <param name="id">Index of the object</param>
        /// <returns>String</returns>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string result = "";
            try
            {
                // check if it is an internal change
                if (columnIndex == 2)
                {
                    // Column 2 is the BACnet value column, and every other column writes to KNX.
                    // An empty result from the helper means nothing is sent, and exceptions are
                    // logged and also return "".
                    result = JalvirixBACnet.CreateSignalViewerLineNoPrefix(mInternal._bacObjects[id], value, priority);
                    if (result == "")
                        return "";

                    result = "0BS:" + result;
                }
                // else, external change
                else
                {
                    result = JalvirixKNX.CreateSignalViewerLineNoPrefix(mExternal._knxObjects[id], rowIndex, value);
                    if (result == "")
                        return "";

                    // KNX write lines get the "1KX:" prefix and BACnet lines "0BS:".
                    result = "1KX:" + result;
                }
                return result;
            }
            catch(Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + e.Message);
                return "";
            }
        }

        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            try
            {
                string result;

                // check if it is an internal change
                if (columnIndex == 2)
                {
                    string internalIndex;
                    {
                        BACNetSrvObject temp = mInternal._bacObjects[objectIndex];
                        // The objectID is written as uppercase hex padded to eight digits. For
                        // example, 10 gives "0BS:0000000A?".
                        internalIndex = temp.objectID.ToString("X");
                        internalIndex = internalIndex.PadLeft(8, '0');
                    }
                    result = "0BS:" + internalIndex + "?";
                }
                // else, it is an external change
                else
                {
                    // The config index is xblRealIndex plus one, as four hex digits, followed by
                    // the sending address as four hex digits. For example, index 0 and address
                    // 2049 give "1KX:00010801?".
                    string configIndex = (xblRealIndex + 1).ToString("X");
                    configIndex = configIndex.PadLeft(4, '0');
                    string externalIndex;
                    {
                        KNXComObject temp = mExternal._knxObjects[objectIndex];
                        externalIndex = temp.sendingAddress.address.ToString("X");
                        externalIndex = externalIndex.PadLeft(4, '0');
                    }
                    result = "1KX:" + configIndex + externalIndex + "?";
                }

                return result;
            }
            catch(Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Builds both query lines for one row, BACnet first and KNX second; on error both are "".
        /// </summary>
        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                string[] result = new string[2];

                // Internal line
                string internalIndex;
                {
                    BACNetSrvObject temp = mInternal._bacObjects[id];
                    internalIndex = temp.objectID.ToString("X");
                    internalIndex = internalIndex.PadLeft(8, '0');
                }
                result[0] = "0BS:" + internalIndex + "?";

                // External line
                {
                    string configIndex = (xblRealIndex + 1).ToString("X");
                    configIndex = configIndex.PadLeft(4, '0');
                    string externalIndex;
                    {
                        KNXComObject temp = mExternal._knxObjects[id];
                        externalIndex = temp.sendingAddress.address.ToString("X");
                        externalIndex = externalIndex.PadLeft(4, '0');
                    }
                    result[1] = "1KX:" + configIndex + externalIndex + "?";
                }

                return result;
            }
            catch (Exception e)
            {
                string[] result = { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return result;
            }
        }

        /// <summary>
        /// Populate project with the datagridview information
        /// </summary>
        /// <param name="dgv_excel">Object with referente to mProject</param>
        ///  <param name="addSignals">false to replace everything, true to append signals</param>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            // Both lists are copied before the import so that any failure can restore them.
            mInternal._bacObjectsForRestore = new List<BACNetSrvObject>();
            mInternal._bacObjectsForRestore = mInternal._bacObjects.ToList();
            mExternal._knxObjectsForRestore = new List<KNXComObject>();
            mExternal._knxObjectsForRestore = mExternal._knxObjects.ToList();

            int rowIndex = -1;
            try
            {
                // Append new signals
                if (addSignals)
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // In append mode the reported row index is 0-based; in replace mode it is
                        // 1-based.
                        rowIndex = i;
                        BACNetSrvObject bacObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount);
                        mInternal._bacObjects.Add(bacObject);
                        mInternal.objectsCount++;

                        // KNX cells in the imported grid start after the BACnet column count.
                        KNXComObject knxObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount);
                        mExternal._knxObjects.Add(knxObject);
                        mExternal.objectsCount++;
                    }
                }
                // Replace everything
                else
                {
                    mInternal._bacObjects.Clear();
                    mExternal._knxObjects.Clear();

                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;

                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        rowIndex = (i + 1);
                        BACNetSrvObject bacObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount);
                        mInternal._bacObjects.Add(bacObject);
                        mInternal.objectsCount++;

                        KNXComObject knxObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount);
                        mExternal._knxObjects.Add(knxObject);
                        mExternal.objectsCount++;
                    }
                }

                // The counters are resynchronised with the list sizes, whatever the increments
                // above did.
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._knxObjects.Count;

                // The grid is refreshed before the snapshots are released.
                UpdateSignalsGridView("", new EventArgs());

                mInternal._bacObjectsForRestore.Clear();
                mExternal._knxObjectsForRestore.Clear();
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Error PopulateProjectFromDataGridView", e);
                if(rowIndex == -1)
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdate, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                else
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + rowIndex.ToString(), "",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                // Restores the lists and counters exactly as they were before the import.
                mInternal._bacObjects = mInternal._bacObjectsForRestore.ToList();
                mExternal._knxObjects = mExternal._knxObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._knxObjects.Count;
                mInternal._bacObjectsForRestore.Clear();
                mExternal._knxObjectsForRestore.Clear();
            }
        }


        /// <summary>
        /// Checks an imported row in two parts. The KNX part is checked only if the BACnet part is
        /// not ERROR, and the more severe of the two results is returned with its message.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation isCorrect = RowValidation.OK;
            DataGridViewRow tempDataRow = new DataGridViewRow();

            // Internals
            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell item = (DataGridViewCell)row.Cells[i].Clone();
                item.Value = row.Cells[i].Value;
                tempDataRow.Cells.Add(item);
                // Cells are made editable on the copies, so the checks are not affected by
                // read-only state.
                item.ReadOnly = false;
            }

            isCorrect = mInternal.CheckThisExcelRow(tempDataRow, out errorMessage);

            // Externals
            if ((isCorrect != RowValidation.ERROR))
            {
                tempDataRow = new DataGridViewRow();
                for (int i = columnsInternal; i < (columnsExternal + columnsInternal); i++)
                {
                    DataGridViewCell item = (DataGridViewCell)row.Cells[i].Clone();
                    item.Value = row.Cells[i].Value;
                    tempDataRow.Cells.Add(item);
                    item.ReadOnly = false;
                }

                RowValidation isCorrectExtra = mExternal.CheckThisExcelRow(tempDataRow, out string errorExtra);
                // When the two results are equal, the BACnet message is kept.
                if (isCorrectExtra > isCorrect) // Error has more priority
                {
                    errorMessage = errorExtra;
                    return isCorrectExtra;
                }
            }
            return isCorrect;
        }

        /// <summary>
        /// Populate project with the signals selected from a KNX project import
        /// </summary>
        /// <param name="dgv">DataGridView with the imported signals</param>
        /// <param name="replaceMode">0 to append, 1 to replace everything, 2 to replace by group address</param>
        public override void PopulateProjectFromKNXDataGridView(DataGridView dgv, int replaceMode, bool descGP, bool descGS, bool descGA, bool descObjName, string separator, bool isESF)
        {
            // Imports rows ticked in column 0. Mode 0 appends, mode 1 replaces everything, and
            // mode 2 replaces objects that share a group address and appends rows whose address is
            // new.
            mInternal._bacObjectsForRestore = new List<BACNetSrvObject>();
            mInternal._bacObjectsForRestore = mInternal._bacObjects.ToList();
            mExternal._knxObjectsForRestore = new List<KNXComObject>();
            mExternal._knxObjectsForRestore = mExternal._knxObjects.ToList();

            int rowIndex = -1;
            try
            {
                // Append new signals
                if (replaceMode == 0)
                {
                    for (int i = 0; i < dgv.Rows.Count; i++)
                    {
                        if (Convert.ToBoolean(dgv.Rows[i].Cells[0].Value))
                        {
                            rowIndex = i;
                            // The KNX section builds the BACnet description from the chosen parts
                            // and separator, limited to the BACnet name length; both objects are
                            // then added at the end of their lists.
                            mInternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mInternal._bacObjects.Count, isESF, mExternal.ExtractDescriptionFromESF(dgv.Rows[i], descGP, descGS, descGA, descObjName, separator, mInternal.maxBacNameLength));
                            mExternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mExternal._knxObjects.Count, isESF);
                        }
                    }
                }
                // Replace everything
                else if (replaceMode == 1)
                {
                    mInternal._bacObjects.Clear();
                    mExternal._knxObjects.Clear();

                    for (int i = 0; i < dgv.Rows.Count; i++)
                    {
                        if (Convert.ToBoolean(dgv.Rows[i].Cells[0].Value))
                        {
                            rowIndex = i;
                            mInternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mInternal._bacObjects.Count, isESF, mExternal.ExtractDescriptionFromESF(dgv.Rows[i], descGP, descGS, descGA, descObjName, separator, mInternal.maxBacNameLength));
                            mExternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mExternal._knxObjects.Count, isESF);
                        }
                    }
                }
                else if (replaceMode == 2)
                {
                    for (int i = 0; i < dgv.Rows.Count; i++)
                    {
                        if (Convert.ToBoolean(dgv.Rows[i].Cells[0].Value))
                        {
                            rowIndex = i;
                            // Get all ocurrences of GA object in imported row
                            List<int> enabledObjects;
                            if (isESF)
                            {
                                // The group address is in cell 4 for ESF files and in cell 5
                                // otherwise.
                                enabledObjects = mExternal.CheckIfGAExist(dgv.Rows[i].Cells[4].Value.ToString());
                            }
                            else
                            {
                                enabledObjects = mExternal.CheckIfGAExist(dgv.Rows[i].Cells[5].Value.ToString());
                            }

                            //If GA not exists, append as new row
                            if (enabledObjects.Count == 0)
                            {
                                mInternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mInternal._bacObjects.Count, isESF, mExternal.ExtractDescriptionFromESF(dgv.Rows[i], descGP, descGS, descGA, descObjName, separator, mInternal.maxBacNameLength));
                                mExternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mExternal._knxObjects.Count, isESF);
                            }
                            // else replace all ocurrences
                            else
                            {
                                // Every existing object with that address is overwritten on both
                                // sides.
                                foreach (int o in enabledObjects)
                                {
                                    mInternal.ReplaceObjectFromESFRow(dgv.Rows[i], o, isESF);
                                    mExternal.ReplaceObjectFromESFRow(dgv.Rows[i], descGP, descGS, descGA, descObjName, separator, o, isESF);
                                }
                            }
                        }
                    }
                }

                // Counters are updated from the list sizes after any mode.
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._knxObjects.Count;

                UpdateSignalsGridView("", new EventArgs());

                mInternal._bacObjectsForRestore.Clear();
                mExternal._knxObjectsForRestore.Clear();
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Error PopulateProjectFromKNXDataGridView", e);
                if (rowIndex == -1)
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdate, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                else
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + rowIndex.ToString(), "",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                // On failure the lists are restored from the snapshots.
                mInternal._bacObjects = mInternal._bacObjectsForRestore.ToList();
                mExternal._knxObjects = mExternal._knxObjectsForRestore.ToList();
                mInternal._bacObjectsForRestore.Clear();
                mExternal._knxObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Updates xml project file with the XBL values
        /// </summary>
        /// <param name="projectFile">XmlDocument to be modified</param>
        /// <param name="XBLInfo">List of elements to update de project file</param>
        /// <returns>Succeed</returns>
        public override bool UploadXMLValuesFromXBL(XmlDocument projectFile, List<XBLElement> XBLInfo, XmlDocument xDoc)
        {
            try
            {
                // The BACnet and KNX protocol nodes are found by fixed positions in the project
                // XML; a different layout throws, and that is logged as a false result.
                mInternal.UpdateXMLNodeFromXBL(projectFile.ChildNodes[1].ChildNodes[3], (XBLNode)XBLInfo[2], xDoc);
                mExternal.UpdateXMLNodeFromXBL(projectFile.ChildNodes[1].ChildNodes[4], (XBLNode)XBLInfo[3]);
            }
            catch(Exception e)
            {
                JalvirixLog.WriteError("UploadXMLValuesFromXBL", e);
                return false;
            }
            return true;
        }

        #endregion
        #region LICENSE
        public override void UpdateProjectLicense(string appLicense)
        {
            // The license text must be numeric, or Convert.ToInt32 throws FormatException.
            int license = Convert.ToInt32(appLicense);

            if (licenseType == 0)
            {
                switch (license)
                {
                    // In connects bacnet, KNX GA = 2* license
                    case 100:
                        // Each tier sets the same limit for objects and group addresses, and twice
                        // that for associations. For example, 250 gives 250, 250 and 500.
                        mInternal.maxObjects = 100;
                        mExternal.maxObjects = 100;
                        mExternal.maxGAddress = 100;
                        mExternal.maxAssociations = 200;
                        break;
                    case 250:
                        mInternal.maxObjects = 250;
                        mExternal.maxObjects = 250;
                        mExternal.maxGAddress = 250;
                        mExternal.maxAssociations = 500;
                        break;
                    case 600:
                        mInternal.maxObjects = 600;
                        mExternal.maxObjects = 600;
                        mExternal.maxGAddress = 600;
                        mExternal.maxAssociations = 1200;
                        break;
                    case 1200:
                        mInternal.maxObjects = 1200;
                        mExternal.maxObjects = 1200;
                        mExternal.maxGAddress = 1200;
                        mExternal.maxAssociations = 2400;
                        break;
                    case 3000:
                        mInternal.maxObjects = 3000;
                        mExternal.maxObjects = 3000;
                        mExternal.maxGAddress = 3000;
                        mExternal.maxAssociations = 6000;
                        break;
                    default:
                        // Any other value removes all limits, since -1 makes CheckLicense skip the
                        // check.
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        mExternal.maxGAddress = -1;
                        mExternal.maxAssociations = -1;
                        break;
                }
            }
        }

        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            // Manual selections: 1 gives 100 objects with 500 group addresses and 500
            // associations, 2 gives 500 for each, and 3 gives 3000 for each.
            switch (selectedIndex)
            {
                case 1:
                    mInternal.maxObjects = 100;
                    mExternal.maxObjects = 100;
                    mExternal.maxGAddress = 500;
                    mExternal.maxAssociations = 500;
                    break;
                case 2:
                    mInternal.maxObjects = 500;
                    mExternal.maxObjects = 500;
                    mExternal.maxGAddress = 500;
                    mExternal.maxAssociations = 500;
                    break;
                case 3:
                    mInternal.maxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    mExternal.maxGAddress = 3000;
                    mExternal.maxAssociations = 3000;
                    break;
                default:
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                    mExternal.maxGAddress = -1;
                    mExternal.maxAssociations = -1;
                    // Any other selection clears the limits and then applies the device license if
                    // one is given.
                    if (deviceLicense != null) UpdateProjectLicense(deviceLicense);
                    break;
            }
        }

        internal static string GetLicenseComment(string license)
        {
            // Returns the same tiers as UpdateProjectLicense as display text, and "-" for any
            // other value.
            switch (Convert.ToInt32(license))
            {
                // In connects bacnet, KNX GA = 2* license
                case 100:
                    return "Max GA=100 / Max Associations=200";
                case 250:
                    return "Max GA=250 / Max Associations=500";
                case 600:
                    return "Max GA=600 / Max Associations=1200";
                case 1200:
                    return "Max GA=1200 / Max Associations=2400";
                case 3000:
                    return "Max GA=3000 / Max Associations=6000";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Check if the column select can be multichanged
        /// </summary>
        /// <param name="columnIndex">Index of the column</param>
        /// <returns>Boolean</returns>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool allowMultiChange = true;

            // BACnet columns are checked by the BACnet section. The next block of columns is
            // checked by the KNX section, which receives the grid-wide index. Columns past both
            // sections allow multi-change.
            if (columnIndex < mInternal.columnsCount)
            {
                allowMultiChange = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if(columnIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                allowMultiChange = mExternal.CheckColumnMultiselect(columnIndex);
            }

            return allowMultiChange;
        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // Only the BACnet section checks values here.
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex)) return false;
            else
            {
                return true;
            }
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }
        public override bool ChangedIPDetected(string ip)
        {
            // Change BBMD address if necessary
            mInternal.UpdateBBMDIP(ip);
            // The BBMD settings take the new IP, and the result is always true.
            return true;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            // In firmware 1.0.3.0 and earlier versions exception if string lencth is 64
            try
            {
                // Parsing the device's version string throws on a malformed value, and that case
                // is treated as compatible.
                Version v = new Version(connectedDevice.appVersion);
                if (v <= new Version("1.0.3.0") && JalvirixBACnet.MaxLength64Available(this))
                {
                    return false;
                }
                return true;

            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + e.Message);
                return true;
            }
        }

        /// <summary>
        /// Revision method before finallizing cell change. 
        /// </summary>
        /// <param name="colIndex">Column index</param>
        /// <param name="formattedValue">Value to check</param>
        /// <param name="errorMessage">message with error if detected</param>
        /// <returns>true if allowed value</returns>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";

            // Columns are routed by section, with the KNX index offset. For example, with 12
            // BACnet columns, column 15 is KNX column 3. Columns past both sections are accepted.
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage);
            }
            if (colIndex >= mInternal.columnsCount && colIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);
            }

            return true;
        }

        public override bool VisibleSummaryCol(int index)
        {
            // Summary columns cover all three sections, so indexes past BACnet and KNX go to
            // Modbus with both counts subtracted.
            if (index < mInternal.columnsCount)
            {
                return mInternal.VisibleSummaryCol(index);
            }
            else if (index >= mInternal.columnsCount && index < (mInternal.columnsCount + mExternal.columnsCount))
            {
                return mExternal.VisibleSummaryCol(index - mInternal.columnsCount);
            }
            else
            {
                return mExtraMBS.VisibleSummaryCol(index - mInternal.columnsCount - mExternal.columnsCount);
            }
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            // Row checks are delegated to the BACnet section.
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }
        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            // Row checks are delegated to the KNX section, which also receives the enabled state.
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
        }
        #endregion
    }

}
