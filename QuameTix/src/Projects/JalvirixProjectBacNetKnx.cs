using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using QuameTix.Protocols;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.Internal;
using Internal = QuameTix.Protocols.BAC.Internal;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.External;
using System.Windows.Forms;
using System.Drawing;
using QuameTix.Common;
using MetroFramework;
using QuameTix.Protocols.MB.Internal;
using QuameTix.Protocols.MB;
using ClosedXML.Excel;

namespace QuameTix.Projects
{
    /// <summary>
    /// JalvirixBox compatibility with BACNET and KNX protocols 
    /// </summary>
    public class JalvirixProjectBacNetKnx : JalvirixProject
    {
        //Definition of internal class used as protocol driver
        private InternalBacNet mInternal;
        //Definition of external class used as protocol driver
        private ExternalKnx mExternal;
        //Extra mbs
        private InternalMbs mExtraMBS;

        //Attributes as constants
        #region ATTRIBUTES

        /// <summary>
        /// Error code in the XBL preXBl check out: max objects
        /// </summary>
        const string ERROR_MAXOBJECTS = "MAXOBJECTS";

        /// <summary>
        /// Error code in the XBL preXBl check out: max group address
        /// </summary>
        const string ERROR_MAXGA = "MAXGA";

        /// <summary>
        /// Error code in the XBL preXBl check out: max associations
        /// </summary>
        const string ERROR_MAXASSOCIATIONS = "MAXASSOCIATIONS";

        /// <summary>
        /// License type: XBL or manual
        /// </summary>
        private int licenseType;

        /// <summary>
        /// Max length for a state text
        /// </summary>
        public const int MAX_LENGTH_STATETEXT = 24;

        /// <summary>
        /// Max length for a string
        /// </summary>
        public const int MAX_LENGTH_STRING = 32;

        /// <summary>
        /// Max length for a password
        /// </summary>
        public const int MAX_LENGTH_PWD = 20;
        #endregion //ENDOF ATTRIBUTES

        //
        // EVENT HANDLERS
        //
        //Events available for the winform to connect for receiing notifications

        /// <summary>
        /// Notify winform that signals grid view must be updated
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;

        /// <summary>
        /// Notify winform that signals row must be updated
        /// </summary>
        public override event EventHandler UpdateThisSignalGridView;

        /// <summary>
        /// Notify winform that something in project has changed
        /// </summary>
        public override event EventHandler UpdateNeedSave;

        /// <summary>
        /// Notify winform that signals grid view must be updated
        /// </summary>
        public override event EventHandler AutoEnumKNXColMainHandler;

        //
        // PROPERTIES
        //
        //Exposed properties of this class
        public override CompId CompatibilityID
        {
            get { return CompId.IBOX_BAC_KNX; }
        }

        //Specific private members

        //Check flag for KNX parameters
        bool CheckKNXParams = true;

        //
        // CONSTRUCTOR
        //
        /// <summary>
        /// Constructor: initialice the object with internal ad external instances
        /// </summary>
        /// <param name="_internal">Internal protocol type</param>
        /// <param name="_external">External protocol type</param>
        public JalvirixProjectBacNetKnx(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) : base(_internal, _external, initializeForm)
        {
            mInternal = new InternalBacNet(initializeForm);
            mInternal.UpdateSignalsGridViewInternal += new EventHandler(UpdateSignals);
            mInternal.UpdateObjectInDataGridView += new EventHandler(UpdateThisSignal);
            mInternal.UpdateNeedSave += new EventHandler(UpdateNeedSaveProtocol);
            mInternal.UpdateSignalsGridView += new EventHandler(UpdateSignals);

            mExternal = new ExternalKnx(initializeForm, DPTSpecificSelection.INCLUDE_23_10_11_232);
            mExternal.AutoEnumKNXGroupAddress += new EventHandler(AutoEnumKNXGroupAddress);
            mExternal.UpdateObjectInDataGridView += new EventHandler(UpdateThisSignal);

            mExtraMBS = new InternalMbs(true, initializeForm);


            // Code 0 is added to the accepted OEM codes.
            OemCodes.Add(0);
        }

        /// <summary>
        /// Forward the KNX auto enumeration request to the winform
        /// </summary>
        /// <param name="sender">Object detaching the event</param>
        /// <param name="e">Arguments sent with the event</param>
        private void AutoEnumKNXGroupAddress(object sender, EventArgs e)
        {
            // This throws when no handler is attached to the forwarded event.
            AutoEnumKNXColMainHandler(sender, e);
        }

        /// <summary>
        /// Parse internal protocol
        /// </summary>
        /// <param name="node">XML node</param>
        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocolXML(node);
        }

        /// <summary>
        /// Parse external protocol
        /// </summary>
        /// <param name="node">XML node</param>
        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocolXML(node);
        }

        public override void ParseExtraProtocol(XmlNode node)
        {
            string extraProtocol = node.Attributes["ProtocolType"].Value.ToString();
            switch (extraProtocol) {
                case "MBS":
                    // A new Modbus instance replaces the one made by the constructor before the
                    // stored settings are parsed.
                    mExtraMBS = new InternalMbs(true, true);
                    mExtraMBS.ParseProtocolXML(node);
                    break;

                case "ASCII":
                    break;
            }

        }

        /// <summary>
        /// Get internal protocol node in XML format
        /// </summary>
        /// <param name="node">Reference of the protocol element</param>
        /// <param name="xDoc">Reference of the parent object (document)</param>
        /// <returns>True: Everything went on fine</returns>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        /// <summary>
        /// Get external protocol node in XML format
        /// </summary>
        /// <param name="node">Reference of the protocol element</param>
        /// <param name="xDoc">Reference of the parent object (document)</param>
        /// <returns>True: Everything went on fine</returns>
        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExtraXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExtraMBS.GetXMLProtocol(node, xDoc);
        }

        public override bool ParseInternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName)
        {
            try
            {
                mInternal.devName = iniFile.IniReadValue("BACNET", "DevName", "");
                // V4 import reads only the device name, instance, port, BBMD flag and auto-name
                // flag. Every other setting gets a fixed default. A missing or non-numeric value
                // throws and the import returns false.
                mInternal.media = true;
                mInternal.autoBacName = iniFile.IniReadValue(externalName, "AutoBacName", "").Contains("1");
                mInternal.password = "admin";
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
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public override bool ParseExternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName, out List<ConversionV4> conversions)
        {
            conversions = null;
            try
            {
                mExternal.physicalAddress = JalvirixKnx.ConvertStringToPhysicalKNXAddress(iniFile.IniReadValue("KNX", "PhyAdd", ""));
                mExternal.key1 = "0001";
                mExternal.key2 = "0002";
                mExternal.key3 = "0003";

                mExternal.ParseKNXObjectsFromBACV4(signalsFile);

            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Create a internal node, ready to be serialized to S25
        /// </summary>
        /// <param name="internalNode">Internal node with S25 definition</param>
        /// <param name="messageError">If everything goes well, return ""</param>
        /// <returns>True: XBL node created. False: otherwise</returns>
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        /// <summary>
        /// Create a external node, ready to be serialized to S25
        /// </summary>
        /// <param name="externalNode">External node with S25 definition</param>
        /// <param name="messageError">If everything goes well, return ""</param>
        /// <returns>True: XBL node created. False: otherwise</returns>
        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        /// <summary>
        /// Create a extra node, ready to be serialized to S25
        /// </summary>
        /// <param name="internalNode">Extra node with S25 definition</param>
        /// <param name="messageError">If everything goes well, return ""</param>
        /// <returns>True: XBL node created. False: otherwise</returns>
        public override bool CreateExtraXBLNode(out XblNode internalNode, out string messageError)
        {
            return mExtraMBS.CreateInternalXBLNode(out internalNode, out messageError);
        }

        /// <summary>
        /// Notify if the current protocol requieres an extra protcol
        /// </summary>
        /// <returns>True: Yes. False: otherwise</returns>
        public override bool ExtraProtocolEnabled()
        {
            return true;
        }

        /// <summary>
        /// Prepare materials before the XBL generation
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            messageError = "";

            try
            {
                if (ExtraProtocol == Extra_Protocol.MBS)
                {
                    PreXBLActionsWithExtra();
                }
                else
                {
                    //*************************
                    //Create active signal list
                    //*************************
                    //Objects
                    mInternal._enabledBacObjects = new List<BACNetSrvObject>();
                    mExternal._enabledKnxObjects = new List<KnxComObject>();

                    for (int i = 0; i < mInternal._bacObjects.Count; i++)
                    {
                        if (mInternal._bacObjects[i].Active)
                        {
                            BACNetSrvObject def = new BACNetSrvObject(mInternal._bacObjects[i]);
                            // ExternalID is the object's position in the enabled list before the
                            // sort below, so the KNX object at the same position can be found
                            // again after the BACnet list is reordered by ObjectID.
                            def.ExternalID = (short)mInternal._enabledBacObjects.Count;
                            mInternal._enabledBacObjects.Add(def);

                            // The KNX list is indexed with the same i as the BACnet list.
                            // _bacObjects and _knxObjects must therefore stay the same length and
                            // in the same order, or objects get paired with the wrong partner.
                            mExternal._enabledKnxObjects.Add(mExternal._knxObjects[i]);
                        }
                    }
                    //Sort the lists by objectID
                    mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.ObjectID).ToList();

                    //Populate the BACnet Objects aux table per object      
                    mInternal.FillBacOnbjectAuxTable();

                    //Update KNX objs from BAC list indexes
                    for (int i = 0; i < mInternal._bacObjectIdTable.Count; i++)
                    {
                        // externalID is the pre-sort position in the enabled lists, and -1 marks
                        // an entry with no partner. The KNX object at that position gets i, its
                        // BACnet row in the sorted id table. For example, if the object that was
                        // second before sorting now sits at row 5, enabled KNX object 1 gets
                        // ExternalID 5.
                        int bacExtID = mInternal._bacObjectIdTable[i].externalID;
                        if (bacExtID != -1)
                        {
                            KnxComObject tempKnxObj = new KnxComObject(mExternal._enabledKnxObjects[bacExtID]);
                            tempKnxObj.ExternalID = (short)i;
                            mExternal._enabledKnxObjects[bacExtID] = tempKnxObj;
                        }
                    }

                    //******************************************************
                    //Count the GC internal objs to manage the notification ID
                    //******************************************************
                    mInternal.ncProcIdGenerator = 0;

                    mInternal.CreateAlarmFaultTables();

                    //**********************
                    //Create conversion list
                    //**********************

                    CreateConversionsTable(); ;
                    mInternal.CreateStatesTable();
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                messageError = Properties.Resources.error_preXBLActions;
                return false;
            }



            return true;
        }

        internal void PreXBLActionsWithExtra()
        {
            //*************************
            //Create active signal list
            //*************************
            //Objects
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            mExternal._enabledKnxObjects = new List<KnxComObject>();
            mExtraMBS.EnabledMbsObjects = new List<MbsObject>();

            mExtraMBS.MbsObjects = new List<MbsObject>();
            mLinkTable = new LinkTable();

            int indx = 0;

            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if (mInternal._bacObjects[i].Active)
                {
                    BACNetSrvObject def = new BACNetSrvObject(mInternal._bacObjects[i]);
                    def.ExternalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(def);
                    mExternal._enabledKnxObjects.Add(mExternal._knxObjects[i]);
                    // Each enabled object gets a Modbus object whose register index comes from
                    // indx, which advances in step with the BACnet and KNX lists.
                    mExtraMBS.EnabledMbsObjects.Add(mExtraMBS.CreateMBSObjectExtra(mInternal._bacObjects[i], indx));

                    // With FormatExtra 1 each object takes two positions instead of one. Three
                    // objects are placed at 0, 2 and 4 rather than 0, 1 and 2.
                    if (mExtraMBS.FormatExtra == 1)
                    {
                        indx++;
                    }

                    indx++;
                }
            }

            //**********************
            //Create conversion list
            //**********************
            CreateConversionsTable();

            //Update Mbs list with conversion IDs
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                // Conversion IDs are copied by position, so this must run after
                // CreateConversionsTable and before the BACnet list is sorted. After the sort,
                // position i no longer matches the Modbus list.
                MbsObject newMbs = new MbsObject(mExtraMBS.EnabledMbsObjects[i]);
                newMbs.conversionID = mInternal._enabledBacObjects[i].ConversionID;
                mExtraMBS.EnabledMbsObjects[i] = newMbs;
            }

            /*************************************
            * Create linkTables                  *
            **************************************/
            CreateLinkTables();

            //Sort the lists by objectID
            mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.ObjectID).ToList();

            //Populate the BACnet Objects aux table per object      
            mInternal.FillBacOnbjectAuxTable();

            //Update from BAC list indexes
            for (int i = 0; i < mInternal._bacObjectIdTable.Count; i++)
            {
                // Each BACnet row rewrites two link entries: link type 1 is read through the KNX
                // object and link type 2 through the Modbus object. Both are redirected to the
                // row's position in the sorted id table.
                if (mInternal._bacObjectIdTable[i].externalID != -1)
                {
                    //KNX
                    int linkID = mExternal._enabledKnxObjects[mLinkTable.GetLinkItem(mInternal._bacObjectIdTable[i].externalID, 1).idxExternal].ExternalID;
                    mLinkTable.UpdateLinkTable(linkID, i);
                    //Extra
                    linkID = mExtraMBS.EnabledMbsObjects[mLinkTable.GetLinkItem(mInternal._bacObjectIdTable[i].externalID, 2).idxExternal].externalID;

                    mLinkTable.UpdateLinkTable(linkID, i);
                }
            }

            //Sort mbs by bit and address
            mExtraMBS.EnabledMbsObjects = mExtraMBS.EnabledMbsObjects.OrderBy(x => x.bit).ToList();
            mExtraMBS.EnabledMbsObjects = mExtraMBS.EnabledMbsObjects.OrderBy(x => x.address).ToList();




            //******************************************************
            //Count the GC internal objs to manage the notification ID
            //******************************************************
            mInternal.CreateAlarmFaultTables();
            mInternal.CreateStatesTable();
            // Only the enabled Modbus list is kept. The full list created at the start of this
            // method is emptied again.
            mExtraMBS.MbsObjects.Clear();
        }

        private void CreateLinkTables()
        {
            // The table is rebuilt from scratch on every generation, so link IDs always start
            // again from the first item.
            mLinkTable.ClearTable();

            //Create link tables + Update lists
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                BACNetSrvObject newOBJBac = new BACNetSrvObject(mInternal._enabledBacObjects[i]);
                newOBJBac.UseLinkTables = true;
                // The link item returned here becomes the object's new ExternalID. A second item
                // with type 2 and conversion 255, which means no conversion, is added for the same
                // source index. Objects therefore point into the link table rather than straight
                // at a partner list.
                int linkID = mLinkTable.CreateNewLinkItem(1, newOBJBac.ExternalID, newOBJBac.ConversionID, false);
                mLinkTable.CreateNewLinkItem(2, newOBJBac.ExternalID, 255, true);
                newOBJBac.ExternalID = linkID;
                mInternal._enabledBacObjects[i] = newOBJBac;
            }

            //Update lists
            for (int i = 0; i < mExternal._enabledKnxObjects.Count; i++)
            {
                KnxComObject newOBJKnx = new KnxComObject(mExternal._enabledKnxObjects[i]);
                newOBJKnx.UseLinkTables = true;
                // KNX objects add link items of types 0 and 2. The returned ID is narrowed to
                // short, so a link table longer than short.MaxValue would wrap around.
                short linkID = (short)mLinkTable.CreateNewLinkItem(0, newOBJKnx.ExternalID, newOBJKnx.ConversionID, false);
                mLinkTable.CreateNewLinkItem(2, newOBJKnx.ExternalID, newOBJKnx.ConversionID, true);
                newOBJKnx.ExternalID = linkID;
                mExternal._enabledKnxObjects[i] = newOBJKnx;
            }

            //Update lists
            for (int i = 0; i < mExtraMBS.EnabledMbsObjects.Count; i++)
            {
                MbsObject newOBJMbs = new MbsObject(mExtraMBS.EnabledMbsObjects[i]);
                newOBJMbs.useLinkTables = true;
                // Modbus objects link towards types 0 and 1. The first item carries conversion 255
                // and the second carries the object's own conversion.
                int linkID = (short)mLinkTable.CreateNewLinkItem(0, newOBJMbs.externalID, 255, false);
                mLinkTable.CreateNewLinkItem(1, newOBJMbs.externalID, newOBJMbs.conversionID, true);
                newOBJMbs.externalID = (short)linkID;
                mExtraMBS.EnabledMbsObjects[i] = newOBJMbs;
            }
        }

        /// <summary>
        /// From text from signals grid, generates conversion tables for normal IBOX and MAPS viewer
        /// </summary>
        private void CreateConversionsTable()
        {
            //Init lists
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLut>();

            //**********************
            //For internal ( BACnet)     
            //**********************
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                // 255 means no conversion, and it is stored in a short ConversionID.
                int conversionID = 255;

                // BACnet input objects never get a conversion on this side, even when they have
                // filters or operations defined.
                if (!JalvirixBACnet.ObjectIsInput(mInternal._enabledBacObjects[i]))
                {
                    //Check if there is a conversion defined 
                    if ((mInternal._enabledBacObjects[i].FilterIDs.Count != 0) || (mInternal._enabledBacObjects[i].OperationIDs.Count != 0))
                    {
                        conversionID = JalvirixConversion.CreateConversionList(mInternal._enabledBacObjects[i].FilterIDs, mInternal._enabledBacObjects[i].OperationIDs, mFilters, mOperations, activeConversions);
                    }
                }

                //Save conversion index in the object
                BACNetSrvObject newGroupObj = new BACNetSrvObject(mInternal._enabledBacObjects[i]);
                newGroupObj.ConversionID = (short)conversionID;
                mInternal._enabledBacObjects[i] = newGroupObj;
            }

            //****************************
            //For external ( KNX) 
            //O&W to BACnet
            //U, R&T from BACnet
            //****************************
            for (int i = 0; i < mExternal._enabledKnxObjects.Count; i++)
            {
                int conversionID = 255;

                // Only objects with the U or W flag set get a conversion list, and only when they
                // have filters or operations defined.
                if ((mExternal._enabledKnxObjects[i].U || mExternal._enabledKnxObjects[i].W) && ((mExternal._enabledKnxObjects[i].FilterIDs.Count != 0) || (mExternal._enabledKnxObjects[i].OperationIDs.Count != 0)))
                {
                    //Check if there is a conversion defined 
                    conversionID = JalvirixConversion.CreateConversionList(mExternal._enabledKnxObjects[i].FilterIDs, mExternal._enabledKnxObjects[i].OperationIDs, mFilters, mOperations, activeConversions);
                }

                //Save conversion index in the object
                KnxComObject newComObj = new KnxComObject(mExternal._enabledKnxObjects[i]);
                newComObj.ConversionID = (short)conversionID;
                mExternal._enabledKnxObjects[i] = newComObj;
            }
        }

        /// <summary>
        /// Based on all the enabled BACnet objects in a project, the state values table is filtered
        /// </summary>
        private void CreateStatesTable()
        {
            List<int> activeTexts = new List<int>();

            mInternal._enabledmultiStateValues = new List<MultiStatesConfigObject>();

            for (int i = 0; i < mInternal._multiStateValues.Count; i++)
            {
                for (int j = 0; j < mInternal._enabledBacObjects.Count; j++)
                {
                    // Only multistate tables that some enabled object refers to are kept, in their
                    // original order.
                    if (mInternal._enabledBacObjects[j].LutIndex == i)
                    {
                        activeTexts.Add(i);
                        break;
                    }

                }
            }

            foreach (int idx in activeTexts)
            {
                mInternal._enabledmultiStateValues.Add(mInternal._multiStateValues[idx]);
            }

            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                if (activeTexts.Contains(mInternal._enabledBacObjects[i].LutIndex))
                {
                    BACNetSrvObject newBACObj = new BACNetSrvObject(mInternal._enabledBacObjects[i]);
                    // LutIndex is remapped to the object's position in the compacted table. If
                    // tables 1 and 4 are the only ones used, they become 0 and 1.
                    newBACObj.LutIndex = activeTexts.IndexOf(mInternal._enabledBacObjects[i].LutIndex);
                    mInternal._enabledBacObjects[i] = newBACObj;
                }
            }
        }

        /// <summary>
        /// Actions after the XBL generation
        /// </summary>
        override public bool PostXBLActions(out string messageError)
        {
            messageError = "";

            try
            {
                //#1 Sort Internal Objects by ConfigID
                mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();

                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                messageError = Properties.Resources.error_postXBLActions;
                return false;
            }
        }

        /// <summary>
        /// Notify winform that signals grid view must be updated
        /// </summary>
        /// <param name="sender">Object detaching the event</param>
        /// <param name="e">Arguments sent with the event</param>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Notify winform that this signals row must be updated
        /// </summary>
        /// <param name="sender">Object detaching the event</param>
        /// <param name="e">Arguments sent with the event</param>
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender of this event must be a CellModificationModel.
            CellModificationModel model = (CellModificationModel)sender;
            UpdateThisSignalGridView(model, e);
        }

        /// <summary>
        /// Notify winform that something in the project must be changed
        /// </summary>
        /// <param name="sender">Object detaching the event</param>
        /// <param name="e">Arguments sent with the event</param>
        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Make extra checking for this signals grid row
        /// </summary>
        /// <param name="newDataRow">The current row on checking</param>
        /// <param name="indexChanged">Modified column, 0 based</param>
        /// <param name="rowIndex">-1 for a new row, index otherwise</param>
        /// <returns>The row after the check</returns>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow newDataRow, int indexChanged, int rowIndex = -1)
        {
            //BACNet Type checking
            string bacType = newDataRow.Cells[mInternal.COL_BACTYPE].Value.ToString();

            switch ((BacnetType)JalvirixBACnet.ParseBacType(bacType))
            {
                case BacnetType.AI:
                case BacnetType.BI:
                case BacnetType.MI:
                    //Read Only, deactivate cells
                    newDataRow.Cells[mExternal.COL_R + mInternal.columnsCount].Value = "  ";
                    newDataRow.Cells[mExternal.COL_T + mInternal.columnsCount].Value = "  ";
                    break;
                case BacnetType.AO:
                case BacnetType.BO:
                case BacnetType.MO:
                    //Read Only, deactivate cells
                    newDataRow.Cells[mExternal.COL_W + mInternal.columnsCount].Value = "  ";
                    newDataRow.Cells[mExternal.COL_U + mInternal.columnsCount].Value = "  ";
                    newDataRow.Cells[mExternal.COL_RI + mInternal.columnsCount].Value = "  ";
                    break;
            }

            //Check if auto BAC is checked
            if (mInternal.autoBacName)
            {
                newDataRow.Cells[mInternal.COL_BACNAME].ReadOnly = true;
            }
            else
            {
                newDataRow.Cells[mInternal.COL_BACNAME].ReadOnly = false;
            }

            return newDataRow;
        }

        /// <summary>
        /// Fill "signals" grid in tab 3 using the protocol stored values
        /// </summary>
        /// <param name="rows">List of rows populated</param>
        /// <param name="errorMessage">Specific error message: "" for valid</param>
        /// <returns>True=> All signals stored here, has been shown in tab4. False=>otherwise</returns>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            //Datatable to populate the grid view 
            List<DataGridViewRow> tempRows = new List<DataGridViewRow>();

            try
            {
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow tempRow = new DataGridViewRow();

                    //Internal fill
                    mInternal.PopulateRow(ref tempRow, i);

                    //External fill
                    mExternal.PopulateRow(ref tempRow, i);

                    //Extra parameters
                    PopulateExtraParameters(ref tempRow, i);

                    //Remove read-only background colors: only for enabled rows
                    foreach (DataGridViewCell cell in tempRow.Cells)
                    {
                        // Column 1 holds the Active flag. Only active rows lose the read-only
                        // background.
                        if ((Convert.ToBoolean(tempRow.Cells[1].Value)) == true)
                        {
                            cell.Style.BackColor = Color.White;
                        }
                    }

                    tempRows.Add(tempRow);

                    //apply display visualization
                    ApplyRowVisualization(tempRow, i);
                }

            }
            catch (Exception ex)
            {
                errorMessage = Properties.Resources.message_errorDataGrid + ex.Message;
                rows = null;
                return false;
            }

            rows = tempRows;

            errorMessage = "";

            return true;
        }

        public override List<DataGridViewRow> PopulateSummaryGridView()
        {
            Exception returnException = null;

            //Datatable to populate the grid view 
            List<DataGridViewRow> tempRows = new List<DataGridViewRow>();

            try
            {
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow tempRow = new DataGridViewRow();

                    //Internal fill
                    mInternal.PopulateRow(ref tempRow, i);

                    //External fill
                    mExternal.PopulateRow(ref tempRow, i);

                    //MBS fill
                    mExtraMBS.PopulateExtraRow(ref tempRow, i);

                    //Check for enabled rows
                    if (tempRow.Cells.Count == (mInternal.columnsCount + mExternal.columnsCount + mExtraMBS.columnsCount))
                    {
                        //Remove read-only background colors: only for enabled rows
                        foreach (DataGridViewCell cell in tempRow.Cells)
                        {
                            if ((Convert.ToBoolean(tempRow.Cells[1].Value)) == true)
                            {
                                cell.Style.BackColor = Color.White;
                            }
                        }
                        tempRows.Add(tempRow);

                    }

                }
            }
            catch (Exception ex)
            {
                returnException = ex;
            }

            //User message notification
            if (returnException != null)
            {
                JalvirixLog.WriteError(Properties.Resources.message_errorDataGrid, returnException);
                // The message box is owned by the first open form.
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_errorDataGrid + returnException.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                tempRows.Clear();
            }

            return tempRows;
        }

        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell cellButton = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell conversionCell = new DataGridViewTextBoxCell();

            conversionCell.Value = "";
            cellButton = new DataGridViewTextButtonCell()
            {
                ButtonClickHandler = delegate (object o, TextButton.TextButtonEventArgs e)
                {
                    Control ctrl = (Control)o;
                    DataGridViewCell dgvCellButton = ((DataGridView)ctrl.Parent.Parent).SelectedCells[0];
                    // The captured i is replaced here by the value in column 0 of the clicked row.
                    // That cell holds a 1-based config number, so the dialog always edits the row
                    // that was clicked, not the row the cell was created for.
                    i = Convert.ToInt32(dgvCellButton.OwningRow.Cells[0].Value) - 1;

                    // The conversion text cell sits immediately to the left of its button cell.
                    DataGridViewCell conversionView = ((DataGridView)ctrl.Parent.Parent).Rows[i].Cells[dgvCellButton.ColumnIndex - 1];

                    ConversionObject internalConversionObj = JalvirixConversion.GetConversionObject(mInternal._bacObjects[i]);
                    ConversionObject externalConversionObj = JalvirixConversion.GetConversionObject(mExternal._knxObjects[i]);

                    using (frmSelectConversion frm = new frmSelectConversion(mFilters, mOperations, internalConversionObj, externalConversionObj,
                                Internal_Protocol.BACNET, External_Protocol.KNX, mInternal._MAPTables, mInternal._bacObjects[i].MapIndex,
                                JalvirixBACnet.ObjectIsMultistate(mInternal._bacObjects[i])))
                    {
                        frm.ShowDialog();

                        if (frm.saveResults)
                        {
                            mInternal._bacObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._bacObjects[i], frm.InternalObject, frm.MAPIndex);
                            mExternal._knxObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._knxObjects[i], frm.ExternalObject);

                            // A map index only counts as a conversion for multistate objects. When
                            // nothing is left, the text is cleared and the button shows "-".
                            if ((frm.InternalObject.filterIDs.Count != 0) ||
                                (frm.InternalObject.operationIDs.Count != 0) || (frm.ExternalObject.filterIDs.Count != 0) ||
                                (frm.ExternalObject.operationIDs.Count != 0) || (((frm.MAPIndex != -1) && JalvirixBACnet.ObjectIsMultistate(mInternal._bacObjects[i]))))
                            {
                                conversionView.Value = JalvirixConversion.CreateStringFromConversions(frm.InternalObject.filterIDs, frm.InternalObject.operationIDs,
                                           frm.ExternalObject.filterIDs, frm.ExternalObject.operationIDs, frm.MAPIndex);

                                e.Text = "Enabled";
                            }
                            else
                            {
                                conversionView.Value = "";

                                e.Text = "-";
                            }


                            UpdateNeedSave("", e);
                        }
                    }

                    e.Handled = true;


                    return;
                }
            };

            if (mInternal._bacObjects[i].FilterIDs.Count != 0 ||
                mInternal._bacObjects[i].OperationIDs.Count != 0 || mExternal._knxObjects[i].FilterIDs.Count != 0 ||
                mExternal._knxObjects[i].OperationIDs.Count != 0 || mInternal._bacObjects[i].MapIndex != -1)
            {

                conversionCell.Value = JalvirixConversion.CreateStringFromConversions(mInternal._bacObjects[i].FilterIDs, mInternal._bacObjects[i].OperationIDs,
                    mExternal._knxObjects[i].FilterIDs, mExternal._knxObjects[i].OperationIDs, mInternal._bacObjects[i].MapIndex);

                cellButton.Value = "Enabled";

            }
            else
            {
                cellButton.Value = "-";
            }

            row.Cells.Add(conversionCell);
            row.Cells.Add(cellButton);
        }

        /// <summary>
        /// Fill the needed protocol objects with the new "signals" grid values
        /// </summary>
        /// <param name="oldDataRow">row in "signals" grid</param>
        /// <param name="rowIndex">row index in the grid</param>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow tempDataRow = new DataGridViewRow();
            // Column 0 holds the 1-based config number, so idx is the 0-based object index.
            int idx = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;

            //Populate a temp row
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell tempCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                tempCell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(tempCell);
            }

            //Updates the struct from the new temp row
            mInternal.SaveThisRow(tempDataRow, idx);


            //Populate a temp row
            tempDataRow = new DataGridViewRow();
            // External columns follow directly after the internal ones in the grid row.
            for (int i = mInternal.GetInternalCols().Count; i < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; i++)
            {
                DataGridViewCell tempCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                tempCell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(tempCell);
            }

            //Updates the struct from the new temp row
            mExternal.SaveThisRow(tempDataRow, idx);
        }

        /// <summary>
        /// Creates a new protocol object an a new row in "signals" grid
        /// </summary>
        /// <param name="indexRow">Optional: Object index from where the row will be created</param>
        /// <returns>The new row created</returns>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            //New inserted row data to return
            DataGridViewRow tempDataRow = new DataGridViewRow();

            //New row in end of the list
            if ((indexRow == -1) || (mInternal._bacObjects.Count == 0))
            {
                //Internal
                mInternal.CreateBacNetObject("", BacnetType.BI, false, -1, 255, -1, -1, mInternal._bacObjects.Count,
                    mInternal._bacObjects.Count, false, false, -1, -1, false, "", -1, false);
                mInternal.objectsCount += 1;

                //External
                mExternal.CreateKNXObject(mExternal._knxObjects.Count, mExternal._knxObjects.Count, "1.001: switch", "",
                        true, false, false, true, false, true, 3, 0, 0, null, "");
                mExternal.objectsCount += 1;

                //New row
                tempDataRow = new DataGridViewRow();

                //Internal fill
                mInternal.PopulateRow(ref tempDataRow, mExternal.objectsCount - 1);

                //External fill
                mExternal.PopulateRow(ref tempDataRow, mInternal.objectsCount - 1);

                //Extra parameters
                PopulateExtraParameters(ref tempDataRow, mInternal.objectsCount - 1);

            }
            else //Insert in the middle of the list
            {
                // Config IDs after indexRow are shifted up first, so the new ConfigID (the
                // ConfigID at indexRow plus one) is free. The re-sort then puts the new objects
                // into place.
                mInternal.IncrementIdxConfig(indexRow, 1);
                mExternal.IncrementIdxConfig(indexRow, 1);

                int newConfigID = mInternal._bacObjects[indexRow].ConfigID + 1;

                //Internal
                mInternal.CreateBacNetObject("", BacnetType.BI, false, -1, 255, -1, -1, newConfigID,
                    newConfigID, false, false, -1, -1, false, "", -1, false);
                mInternal.objectsCount += 1;

                //External
                mExternal.CreateKNXObject(newConfigID, newConfigID, "1.001: switch", "",
                        true, false, false, true, false, true, 3, 0, 0, null, "");
                mExternal.objectsCount += 1;

                //New list in the correct order
                mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
                mExternal._knxObjects = mExternal._knxObjects.OrderBy(o => o.ConfigID).ToList();

                //Clean row
                tempDataRow = new DataGridViewRow();
            }

            return tempDataRow;
        }

        /// <summary>
        /// Create an array of new objects and update config indexes (ConfigID and ExternalID)
        /// ConfigID = index on the signals collection grid view
        /// ExternalID = index of the collection _enabled normally ConfigID == ExternalID
        /// </summary>
        /// <param name="count">number of new objects to create</param>
        /// <param name="indexRow">index for the new object to be inserted at. If -1 a new element is to be inserted</param>
        public override void CreateRows(int count, int indexRow = -1)
        {
            //Insert in the middle of the list
            if (indexRow != -1)
            {
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);

                int newConfigID = mInternal._bacObjects[indexRow].ConfigID + 1;

                // Creates count objects with consecutive ConfigIDs starting one after the row at
                // indexRow. With indexRow 4 and count 3, the new IDs are 5, 6 and 7.
                for (var i = newConfigID; i < newConfigID + count; i++)
                {
                    //Internal
                    mInternal.CreateBacNetObject("", BacnetType.BI, false, -1, 255, -1, -1, i, i,
                        false, false, -1, -1, false, "", -1, false);
                    mInternal.objectsCount += 1;

                    //External
                    mExternal.CreateKNXObject(i, i, "1.001: switch", "",
                        true, false, false, true, false, true, 3, 0, 0, null, "");
                    mExternal.objectsCount += 1;
                }

                //New list in the correct order
                mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
                mExternal._knxObjects = mExternal._knxObjects.OrderBy(o => o.ConfigID).ToList();
            }
        }

        /// <summary>
        /// Deletes an existing object
        /// </summary>
        /// <param name="index">Object index: 0 based</param>
        public override void DeleteObject(int index)
        {
            // Both lists lose the same index so that they stay paired position by position.
            mInternal._bacObjects.RemoveAt(index);
            mExternal._knxObjects.RemoveAt(index);

            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._knxObjects.Count;

            //Reorder internal ID config
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                // After a delete, ConfigID and ExternalID are both reset to the position in the
                // list. This keeps ConfigID usable as a list index, which CheckObjects relies on.
                BACNetSrvObject updateObj = new BACNetSrvObject(mInternal._bacObjects[i]);
                updateObj.ConfigID = (short)i;
                updateObj.ExternalID = (short)i;
                mInternal._bacObjects[i] = updateObj;
            }

            //Reorder external ID config
            for (int i = 0; i < mExternal._knxObjects.Count; i++)
            {
                KnxComObject updateObj = new KnxComObject(mExternal._knxObjects[i]);
                updateObj.ConfigID = (short)i;
                updateObj.ExternalID = (short)i;
                mExternal._knxObjects[i] = updateObj;
            }
        }

        /// <summary>
        /// Move an existing object (to be sent before Up/Down any signals grid object)
        /// </summary>
        /// <param name="index">0-Based index of the object to be moved</param>
        /// <param name="move">Move up/down</param>
        /// <returns>-1: Error moving from down-->up. -2: Error moving from up-->down. 1: Notifies that move on the grid view is OK</returns>
        public override int ModifyObjectsPosition(int index, SignalsMove move)
        {
            MoveRowByOne(index, move);
            return 1;
        }

        /// <summary>
        /// Move the specific row by one position
        /// </summary>
        /// <param name="index">Row index to move (0 based)</param>
        private void MoveRowByOne(int index, SignalsMove move)
        {
            //internal
            mInternal.MoveRowByOne(index, move);

            //External
            mExternal.MoveRowByOne(index, move);
        }

        /// <summary>
        /// Checks project before export to XBL
        /// </summary>
        /// <returns>Error message. If everything is fine: "" (empty string)</returns>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            //Suppose everything is correct
            errorMessage = "";

            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }

            //BACNet parameters
            if (!mInternal.CheckBacNetParams(isDHCP))
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking BACnet parameters";
                return false;
            }

            //KNX parameters
            if (!CheckKNXParams)
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking KNX parameters";
                return false;
            }

            //Check license to avoid passing the maximum for the right device
            if (!CheckLicense(out errorMessage))
            {
                error = ErrorCheckProject.LICENSE;
                return false;
            }

            errorMessage = CheckObjects(ref firstError);

            //No error in object checking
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
        /// Checking before upload to eweb: customized for MAPS and maximuns for all protocols
        /// </summary>
        private bool CheckLicense(out string errorMessage)
        {
            //****************************
            //Create active signal list
            //****************************
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            mExternal._enabledKnxObjects = new List<KnxComObject>();

            //Objects
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if (mInternal._bacObjects[i].Active)
                {
                    BACNetSrvObject def = new BACNetSrvObject(mInternal._bacObjects[i]);
                    def.ExternalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(def);

                    mExternal._enabledKnxObjects.Add(mExternal._knxObjects[i]);
                }
            }

            //******************************
            //Check: MAX Objects bacnet/knx
            //******************************
            if (mInternal.maxObjects != -1)
            {
                // -1 means no limit. The KNX count is only checked against its own maximum when
                // the BACnet maximum is not -1.
                if (mInternal._enabledBacObjects.Count > mInternal.maxObjects || mExternal._enabledKnxObjects.Count > mExternal.maxObjects)
                {
                    errorMessage = Properties.Resources.error_maxObjects + mInternal.maxObjects.ToString();
                    return false;
                }
            }

            //******************************
            //Check: MAX Group Address's
            //******************************
            MountGroupAddressesObject();

            // The group address list built here is the unique list that the associations below
            // index into.
            if ((mExternal.maxGAddress != -1) && mExternal._groupAddresses.Count > mExternal.maxGAddress)
            {
                errorMessage = Properties.Resources.error_maxGA + mExternal.maxGAddress.ToString();
                return false;
            }

            //******************************
            //Check: MAX Associations
            //******************************
            MountAssociationsObject();

            if ((mExternal.maxAssociations != -1) && mExternal._associations.Count > mExternal.maxAssociations)
            {
                errorMessage = Properties.Resources.error_maxAssociations + mExternal.maxAssociations.ToString();
                return false;
            }

            //Remove enabled Knx obj list, to avoid unnecessary check in XBL generation
            mExternal._enabledKnxObjects.Clear();
            mExternal._groupAddresses.Clear();
            mExternal._associations.Clear();
            //all OK
            errorMessage = "";
            return true;
        }

        private void MountGroupAddressesObject()
        {
            List<GroupAddress> groupAddressList = new List<GroupAddress>();

            foreach (KnxComObject knxObject in mExternal._enabledKnxObjects)
            {
                // Group addresses are de-duplicated by address value. An address shared by several
                // objects counts once towards the limit.
                if (!(groupAddressList.Exists(x => x.Address == knxObject.SendingGA.Address)))
                {
                    groupAddressList.Add(knxObject.SendingGA);
                }

                foreach (GroupAddress ga in knxObject.ListeningGAList)
                {
                    if (!(groupAddressList.Exists(x => x.Address == ga.Address)))
                    {
                        groupAddressList.Add(ga);
                    }
                }
            }

            //sort by address
            mExternal._groupAddresses = groupAddressList.OrderBy(o => o.Address).ToList();
        }

        private void MountAssociationsObject()
        {
            mExternal._associations = new List<Association>();

            for (int i = 0; i < mExternal._enabledKnxObjects.Count; i++)
            {
                //Create causing GA association
                CreateAssociation((short)i, mExternal._enabledKnxObjects[i].SendingGA.Address);

                foreach (GroupAddress ga in mExternal._enabledKnxObjects[i].ListeningGAList)
                {
                    CreateAssociation((short)i, ga.Address);
                }
            }
        }

        private void CreateAssociation(Int16 configID, ushort address)
        {
            Int16 index = 0;
            // Addresses are looked up in the list built by MountGroupAddressesObject, so that
            // method must run first. An address that is not found gives -1, which becomes
            // addressIndex 0.
            index = (Int16)(mExternal._groupAddresses.FindIndex(x => x.Address == address));

            Association asc = new Association();
            // Both indexes are stored 1-based. Object 0 linked to the third address gives goIndex
            // 1 and addressIndex 3.
            asc.addressIndex = (Int16)(index + 1);
            asc.goIndex = (Int16)(configID + 1);
            // Duplicate object/address pairs count only once, for example when an object listens
            // on its own sending address.
            if (!(mExternal._associations.Exists(x => x.addressIndex == asc.addressIndex && x.goIndex == asc.goIndex)))
            {
                mExternal._associations.Add(asc);
            }
        }


        /// <summary>
        /// Get the next data value for the "button cell"
        /// If external protocol use specific values
        /// If internal protocol use default
        /// </summary>
        /// <param name="value">Current value</param>
        /// <param name="columnIndex">Column index for the "button cell"</param>
        /// <returns>Next valid value</returns>
        public override string GetButtonValue(object value, int columnIndex)
        {
            string nextValue = "  ";
            string currentValue = (string)value;

            // Only columns after the first external column get a flag value. All other columns get
            // the two-space value that marks a disabled cell.
            if (columnIndex > mInternal.columnsCount)
            {
                nextValue = mExternal.GetNextFlagValue(currentValue, columnIndex - mInternal.columnsCount);
            }

            return nextValue;

        }

        /// <summary>
        /// Specific implementation for every protocol to be over-written
        /// </summary>
        /// <param name="index">Collection index of the object to check</param>
        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        /// <summary>
        /// Returns a Signals_Tab_Utils object with the specific handlers added
        /// </summary>
        /// <param name="dgv">Common Signals_Tab_Utils object from the winform</param>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils dgv)
        {
            dgv.b_autoEnumBacInstance.Visible = true;
            dgv.AutoBacNameEnabledChanged += new EventHandler(UpdateAutoBacName);
            dgv.AutoEnumBacInstance += new EventHandler(AutoEnumBacInstance);
            dgv.cb_autoBacName.Checked = mInternal.autoBacName;
            dgv.AutoEnumKNX += AutoEnumKNX;
            dgv.AutoEnumRegister += AutoEnumRegister;
            return dgv;
        }




        /// <summary>
        /// Specific post actions after modify a row of the signals grid
        /// </summary>
        /// <returns>Message for the winform</returns>

        public override bool RowModificationPostActions(out string changeMessage, Signals_Tab_Utils control = null)
        {
            changeMessage = "";

            if (mInternal.autoBacName)
            {
                mInternal.UpdateBacName(true);
            }

            if ((mInternal._trendLogs.Count > 0))
            {
                if (mInternal.UpdateTrendLogsConfig(mInternal._trendLogs, mInternal._bacObjects))
                {
                    changeMessage = Internal.Resources.message_trendLogsModified;
                    return true;
                }
            }

            if ((mInternal._schedules.Count > 0))
            {
                if (mInternal.UpdateSchedulesConfig(mInternal._schedules, mInternal._bacObjects))
                {
                    changeMessage = Internal.Resources.message_schedulesModified;
                    return true;
                }
            }

            return false;
        }

        public void UpdateAutoBacName(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            mInternal.autoBacName = cb.Checked;

            if (cb.Checked)
            {
                mInternal.UpdateBacName(true);
            }
            else
            {
                mInternal.UpdateBacName(false);
            }

            UpdateNeedSave(sender, e);
        }

        public void AutoEnumBacInstance(object sender, EventArgs e)
        {
            AutoEnumStruct autoEnumConfig = (AutoEnumStruct)sender;

            mInternal.AutoEnumBACInstance(autoEnumConfig.StartIndex, autoEnumConfig.Increment);
            UpdateNeedSave(sender, e);
        }

        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct autoEnumConfig = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];

            if (mInternal.AutoEnumRegisters(autoEnumConfig.StartIndex, autoEnumConfig.Increment, selectedCells, 0))
            {
                UpdateNeedSave(sender, e);
            }
        }

        public void AutoEnumKNX(object sender, MyEventArgs e)
        {
            KnxAutoEnumStruct autoEnumConfig = (KnxAutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];

            if (mExternal.AutoEnumGroupAddresses(autoEnumConfig.StartAddress, autoEnumConfig.Increment,
                    autoEnumConfig.Level, selectedCells, mInternal.columnsCount))
            {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// Return the number of enabled signals (BACnet in this case)
        /// </summary>
        /// <returns>Number of enabled signals in the class storage (Internal protocol)</returns>
        public override int GetActiveSignals()
        {
            int res = 0;
            foreach (var obj in mInternal._bacObjects)
            {
                if (obj.Active)
                {
                    res++;
                }
            }

            return res;
        }

        /// <summary>
        /// Return the number of max number of signals (BACnet in this case)
        /// </summary>
        /// <returns>Number of max number of signals in the class storage (Internal protocol)</returns>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        //Specific implementation of move up/down actions for rows
        public override void ModifyMoveRow(DataGridViewRow dataGridViewRow, DataGridViewRow prevRow)
        {
            //Save original value
            int originalConfig = Convert.ToInt32(dataGridViewRow.Cells[0].Value);

            //Modify Config and External IDs for main objects
            dataGridViewRow.Cells[0].Value = prevRow.Cells[0].Value;
            // The first external column also carries the config number, so it is swapped together
            // with column 0.
            dataGridViewRow.Cells[mInternal.columnsCount].Value = prevRow.Cells[0].Value;
            prevRow.Cells[0].Value = originalConfig.ToString();
            prevRow.Cells[mInternal.columnsCount].Value = originalConfig.ToString();
        }

        /// <summary>
        /// Update parameters +1.0.4.0 from modifications in XBL object
        /// </summary>
        /// <param name="xblInfo">List of XBL elements</param>
        /// <returns>True: Parameter updated. False: Error</returns>
        public override bool UpdateProjectParametersFromXBL(List<XblElement> xblInfo)
        {
            try
            {
                // Elements 2 and 3 of the XBL list are taken as the BACnet node and the KNX node.
                mInternal.UpdateBACNetParametersFromXBL((XblNode)xblInfo[2]);
                mExternal.UpdateKNXParametersFromXBL((XblNode)xblInfo[3]);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
            return true;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> res = new List<DataGridViewColumn>();
            if (ConversionsEnabled())
            {
                res.AddRange(JalvirixConversion.GetColumnHeaders());
            }

            return res;
        }
        public override List<DataGridViewColumn> GetExtraColumnHeaders()
        {
            return mExtraMBS.GetInternalCols();
        }
        /// <summary>
        /// Get visible columns in Signals_Tab tab grid column
        /// </summary>
        /// <returns>Collections of visible columns for each protocol to be used by OEM version</returns>
        public override List<int> GetListVisibleCols()
        {
            List<int> visibleCols = new List<int>();

            //Internal columns
            int currentIndex = 0;
            mInternal.GetVisibleColumns(visibleCols, currentIndex);

            //External columns
            currentIndex += mInternal.columnsCount;
            mExternal.GetVisibleColumns(visibleCols, currentIndex);

            return visibleCols;
        }

        /// <summary>
        /// Based on all the objects in a project, the filter and operation references out of range are removed
        /// </summary>
        override public void UpdateConversionIndexes()
        {

            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject newObj = new BACNetSrvObject(mInternal._bacObjects[i]);

                // The loop runs backwards so that RemoveAt does not shift entries that have not
                // been checked yet.
                for (int j = newObj.FilterIDs.Count; j > 0; j--)
                {
                    // Removes references to filters or operations whose index is past the end of
                    // the current list, for example after one was deleted.
                    if (newObj.FilterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        newObj.FilterIDs.RemoveAt(j - 1);
                    }
                }

                for (int j = newObj.OperationIDs.Count; j > 0; j--)
                {
                    if (newObj.OperationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        newObj.OperationIDs.RemoveAt(j - 1);
                    }
                }
                mInternal._bacObjects[i] = newObj;
            }

            for (int i = 0; i < mExternal._knxObjects.Count; i++)
            {
                KnxComObject newObj = new KnxComObject(mExternal._knxObjects[i]);

                for (int j = newObj.FilterIDs.Count; j > 0; j--)
                {
                    if (newObj.FilterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        newObj.FilterIDs.RemoveAt(j - 1);
                    }
                }

                for (int j = newObj.OperationIDs.Count; j > 0; j--)
                {
                    if (newObj.OperationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        newObj.OperationIDs.RemoveAt(j - 1);
                    }
                }
                mExternal._knxObjects[i] = newObj;
            }
        }

        /// <summary>
        /// Load internal protocol config options from project form
        /// </summary>
        /// <param name="_formInternal">Internal project configuration form</param>
        public override void LoadInternalConfigOptions(Control _formInternal)
        {
            mInternal.LoadFormOptions((Form)_formInternal);
        }

        /// <summary>
        /// Load external protocol config options from project form
        /// </summary>
        /// <param name="_formExternal">External project configuration form</param>
        public override void LoadExternalConfigOptions(Control _formExternal)
        {
            frmExternalKnx extForm = (frmExternalKnx)_formExternal;

            extForm.tb_physicalAddress.Text = JalvirixKnx.ConvertKNXPhysicalAddressToString(mExternal.physicalAddress);
            extForm.cb_useExtAddresses.Checked = mExternal.useExtendedAddresses;
        }

        public override void LoadExtraConfigOptions(Control _formInternal)
        {
            frmInternalMBS mipForm = (frmInternalMBS)_formInternal;
            mExtraMBS.LoadFormOptions(mipForm);
        }

        public override string GetExtraTabName()
        {
            return "MBS";
        }

        /// <summary>
        /// Load internal form
        /// </summary>
        /// <returns>The internal form</returns>
        public override Form LoadInternalForm()
        {
            frmInternalBacnet form = (frmInternalBacnet)GetInternalForm();

            form.UpdateInfo += new EventHandler(UpdateInfoInternal);
            form.ManageMultistateValues += new EventHandler(ManageMultistateValues);
            form.ManageBinaryValues += new EventHandler(ManageBinaryValues);
            form.ManageNotificationClass += new EventHandler(ManageNotificationClass);
            form.ManageCalendars += new EventHandler(ManageCalendars);
            form.ManageSchedulers += new EventHandler(ManageSchedulers);
            form.ManageTrendLogs += new EventHandler(ManageTrendLogs);
            form.ShowObjectsInfo += new EventHandler(ShowObjectsInfo);
            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;

            return form;
        }

        /// <summary>
        /// Load external form
        /// </summary>
        /// <returns>The external form</returns>
        public override Form LoadExternalForm()
        {
            frmExternalKnx form = (frmExternalKnx)GetExternalForm();

            form.UpdateInfo += new EventHandler(UpdateInfoExternal);
            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;

            return form;
        }

        /// <summary>
        /// Load the extra protocol form
        /// </summary>
        public override Form LoadExtraMBSForm()
        {
            frmInternalMBS form = (frmInternalMBS)GetExtraForm();

            form.UpdateInfo += new EventHandler(UpdateInfoExtraMBS);
            form.ViewSummary += new EventHandler(ViewMBSSummary);
            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;
            // The first argument is passed unchanged. The current FormatExtra selects the analog
            // format shown on the form.
            form.ApplyExtraOptions(1, mExtraMBS.FormatExtra);

            return form;
        }

        private Form GetExtraForm()
        {
            return mExtraMBS.GetMyForm();
        }

        #region EXTERNAL FORM EVENTS

        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control ctrl = (Control)sender;
            bool bModified = false;

            switch (ctrl.Name)
            {
                case "tb_physicalAddress":
                    int tempPhysAdd = JalvirixKnx.ConvertStringToPhysicalKNXAddress(ctrl.Text);

                    if (mExternal.physicalAddress != tempPhysAdd)
                    { bModified = true; }

                    mExternal.physicalAddress = tempPhysAdd;
                    break;

                case "cb_useExtAddresses":

                    CheckBox cbUseExtAdd = (CheckBox)ctrl;

                    if (mExternal.useExtendedAddresses != cbUseExtAdd.Checked)
                    { bModified = true; }

                    mExternal.useExtendedAddresses = cbUseExtAdd.Checked;

                    break;
            }


            if (bModified == true)
            {
                UpdateNeedSave(sender, e);
            }
        }

        #endregion

        #region EXTRA FORM EVENTS

        private void UpdateInfoExtraMBS(object sender, EventArgs e)
        {
            Control ctrl = (Control)sender;
            bool bModified = false;

            switch (ctrl.Name)
            {
                case "cb_byteOrder":
                    ComboBox cbByteOrder = (ComboBox)ctrl;

                    if (mExtraMBS.ByteOrder != (short)cbByteOrder.SelectedIndex)
                    { bModified = true; }

                    mExtraMBS.ByteOrder = (short)cbByteOrder.SelectedIndex;
                    break;

                case "cb_media":
                    ComboBox cbMedia = (ComboBox)ctrl;

                    if (mExtraMBS.Media != (short)cbMedia.SelectedIndex)
                    { bModified = true; }

                    mExtraMBS.Media = (short)cbMedia.SelectedIndex;
                    break;

                case "cb_conType":
                    ComboBox cbConType = (ComboBox)ctrl;

                    if (mExtraMBS.ConnectionType != (short)cbConType.SelectedIndex)
                    { bModified = true; }

                    mExtraMBS.ConnectionType = (short)cbConType.SelectedIndex;
                    break;

                case "cb_baudrate":
                    ComboBox cbBaudrate = (ComboBox)ctrl;

                    if (mExtraMBS.BaudRate != Convert.ToInt32(cbBaudrate.Text))
                    { bModified = true; }

                    mExtraMBS.BaudRate = Convert.ToInt32(cbBaudrate.Text);
                    break;

                case "cb_dataBits":
                    ComboBox cbBits = (ComboBox)ctrl;

                    if (mExtraMBS.DataBits != Convert.ToInt32(cbBits.Text))
                    { bModified = true; }

                    mExtraMBS.DataBits = Convert.ToInt32(cbBits.Text);
                    break;

                case "cb_parity":
                    ComboBox cbParity = (ComboBox)ctrl;

                    if (mExtraMBS.Parity != cbParity.SelectedIndex)
                    { bModified = true; }

                    mExtraMBS.Parity = cbParity.SelectedIndex;
                    break;

                case "cb_stopBits":
                    ComboBox cbStopBits = (ComboBox)ctrl;

                    if (mExtraMBS.StopBits != Convert.ToInt32(cbStopBits.Text))
                    { bModified = true; }

                    mExtraMBS.StopBits = Convert.ToInt32(cbStopBits.Text);
                    break;

                case "cb_dataType":
                    ComboBox cbDataType = (ComboBox)ctrl;

                    // Each preset fixes 8 data bits and sets stop bits and parity together. This
                    // case always marks the project modified, even when the values did not change.
                    if (cbDataType.SelectedIndex == 0)
                    {
                        mExtraMBS.DataBits = 8;
                        mExtraMBS.StopBits = 1;
                        mExtraMBS.Parity = 0;
                    }
                    else if (cbDataType.SelectedIndex == 1)
                    {
                        mExtraMBS.DataBits = 8;
                        mExtraMBS.StopBits = 1;
                        mExtraMBS.Parity = 2;
                    }
                    else if (cbDataType.SelectedIndex == 2)
                    {
                        mExtraMBS.DataBits = 8;
                        mExtraMBS.StopBits = 1;
                        mExtraMBS.Parity = 1;
                    }
                    else if (cbDataType.SelectedIndex == 3)
                    {
                        mExtraMBS.DataBits = 8;
                        mExtraMBS.StopBits = 2;
                        mExtraMBS.Parity = 0;
                    }

                    bModified = true;

                    break;

                case "nb_slaveNumber":
                    NumericUpDown nbSlaveNumber = (NumericUpDown)ctrl;

                    // This compares the stored int with the control's decimal Value before
                    // narrowing it back to int.
                    if (mExtraMBS.SlaveNumber != nbSlaveNumber.Value)
                    { bModified = true; }

                    mExtraMBS.SlaveNumber = (int)nbSlaveNumber.Value;
                    break;

                case "nb_tcpPort":
                    NumericUpDown nbTCPPort = (NumericUpDown)ctrl;

                    if (mExtraMBS.TcpPort != nbTCPPort.Value)
                    { bModified = true; }

                    mExtraMBS.TcpPort = (int)nbTCPPort.Value;
                    break;

                case "nb_keepAlive":
                    NumericUpDown nbKeepAlive = (NumericUpDown)ctrl;

                    if (mExtraMBS.KeepAlive != nbKeepAlive.Value)
                    { bModified = true; }

                    mExtraMBS.KeepAlive = (int)nbKeepAlive.Value;
                    break;

                case "rb_updateCOV":
                    // The radio button is read from sender, which is the same control as ctrl.
                    RadioButton rbUpdateCOV = (RadioButton)sender;

                    if (mExtraMBS.IsUpdateCOV != rbUpdateCOV.Checked)
                    { bModified = true; }

                    mExtraMBS.IsUpdateCOV = rbUpdateCOV.Checked;
                    break;

                case "cb_analogFormat":
                    ComboBox cbFormat = (ComboBox)ctrl;

                    if (mExtraMBS.FormatExtra != cbFormat.SelectedIndex)
                    { bModified = true; }

                    mExtraMBS.FormatExtra = cbFormat.SelectedIndex;
                    break;

            }


            if (bModified == true)
            {
                UpdateNeedSave(sender, e);
            }
        }

        private void ViewMBSSummary(object sender, EventArgs e)
        {
            int firstError = -1;
            ErrorCheckProject error;
            string errorMessage;

            //check project
            if (!CheckProject(ref firstError, false, out error, out errorMessage))
            {
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_projectNOK + " "
                        + errorMessage + ". " + Properties.Resources.message_CheckObject + " " + (firstError + 1).ToString(), "",
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                return;
            }

            // If preparation fails, the error is only logged and the summary still opens with
            // whatever lists were built.
            if (!PreXBLActions(out errorMessage))
            {
                JalvirixLog.WriteError(errorMessage, 0);
            }

            //open extra summary view
            using (var frm = new frmExtraSummary(this))
            {
                frm.ShowDialog();
            }
        }

        #endregion

        //INTERNAL FORM EVENTS
        #region INTERNAL FORM EVENTS
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            bool bModified = false;
            bool refreshGrid = false;

            //call common method
            mInternal.UpdateInfoInternal(sender, e, ref bModified, ref refreshGrid);


            if (bModified == true)
            {
                UpdateNeedSave(sender, e);
            }

            if (refreshGrid == true)
            {
                UpdateSignalsGridView("", e);
            }
        }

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

        private void ShowObjectsInfo(object sender, EventArgs e)
        {
            using (var frm = new frmObjectsInfo(mInternal))
            {
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.ShowDialog();
            }

        }

        private void UpdateLUTIdx(object sender, EventArgs e)
        {
            int delIndex = Convert.ToInt32(sender.ToString());

            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                // Removing table delIndex clears the references that point to it and moves later
                // references down by one. With delIndex 2, index 2 becomes -1 and index 3 becomes
                // 2. A value of -1 means no table.
                if (mInternal._bacObjects[i].LutIndex >= delIndex)
                {
                    BACNetSrvObject tempObj = new BACNetSrvObject(mInternal._bacObjects[i]);

                    //This index is the item container in the list, reset it
                    if (tempObj.LutIndex == delIndex)
                    {
                        tempObj.LutIndex = -1;
                    }

                    //Other index should be decremented
                    else if (tempObj.LutIndex != -1)
                    {
                        tempObj.LutIndex -= 1;
                    }

                    //Update in the collection
                    mInternal._bacObjects[i] = tempObj;
                }
            }
        }
        #endregion //END INTERNAL FORM EVENTS

        /// <summary>
        /// Check project before visualization: no BACnet library support
        /// </summary>
        /// <returns>Error message. If everything is fine: "0"</returns>
        private string CheckObjects(ref int firstError)
        {
            var enabledObjects = mInternal._bacObjects.Where(x => x.Active).ToList();
            // KNX objects are filtered by the Active flag of the BACnet object at their ConfigID.
            // This assumes ConfigID equals the list position, and it keeps both lists paired by
            // position.
            var enabledKnxObjects = mExternal._knxObjects.Where(x => mInternal._bacObjects[x.ConfigID].Active).ToList();

            //Check Bacnet name duplicated
            var duplications = enabledObjects.GroupBy(s => s.Name).SelectMany(grp => grp.Skip(1));

            if (duplications.Any())
            {
                if (mInternal.autoBacName)
                {
                    //Check for prefix duplication
                    var prefixDuplications = enabledObjects.GroupBy(s => new { s.Name, s.Prefix }).SelectMany(grp => grp.Skip(1));

                    if (prefixDuplications.Any())
                    {
                        firstError = prefixDuplications.ElementAt(0).ConfigID;
                        return "Duplicated BAC name";
                    }
                }
                else
                {
                    firstError = duplications.ElementAt(0).ConfigID;
                    return "Duplicated BAC name";
                }

            }

            //Check BACNet objectID duplicated
            duplications = enabledObjects.GroupBy(s => s.ObjectID).SelectMany(grp => grp.Skip(1).Take(1));

            if (duplications.Any())
            {
                firstError = duplications.ElementAt(0).ConfigID;
                return "Duplicated ObjectId";
            }

            try
            {
                for (int i = 0; i < enabledObjects.Count; i++)
                {
                    string error = mInternal.CheckProjectObjects(enabledObjects[i], ref firstError);

                    // The protocol checks return "0" to mean no error. Any other text is the
                    // message.
                    if (error != "0")
                        return error;

                    error = mExternal.CheckProjectObjects(enabledKnxObjects[i], ref firstError);

                    if (error != "0")
                        return error;

                    if (JalvirixBACnet.ObjectIsOutput(enabledObjects[i]))
                    {
                        if ((enabledKnxObjects[i].W) || (enabledKnxObjects[i].U))
                        {
                            firstError = enabledObjects[i].ConfigID;
                            return "Output BACnet object can not match with W/U KNX flags";
                        }
                    }

                    if (JalvirixBACnet.ObjectIsInput(enabledObjects[i]))
                    {
                        if ((enabledKnxObjects[i].T) || (enabledKnxObjects[i].R))
                        {
                            firstError = enabledObjects[i].ConfigID;
                            return "Output BACnet object can not match with R/T KNX flags";
                        }
                    }

                }
                //Everything is fine!!
                return "0";
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                firstError = enabledObjects[0].ConfigID;
                return "Unable to generate enabled objects collection. Please, check indexes are properly ordered.";
            }
        }

        /// <summary>
        /// Parse a signal viewer valid line, to export id, value and type and internal checking
        /// </summary>
        /// <param name="line">Line taken from the log</param>
        /// <param name="id">Object configuration ID</param>
        /// <param name="value">Value of the signal</param>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            try
            {
                // Up to two trailing line-break characters are removed, so "\r\n" is fully
                // stripped.
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                    line = line.Substring(0, line.Length - 1);
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                    line = line.Substring(0, line.Length - 1);

                // A line starting with "0" is treated as BACnet and anything else as KNX. On
                // failure, id and value are both set to -1.
                if (line.StartsWith("0"))
                {
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id, ref optParam);
                }
                else
                {
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id);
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
        /// Create a line to send to device with a specific object update
        /// </summary>
        /// <param name="value">Value for the object to update (in the UI format)</param>
        /// <param name="rowIndex">Row index in the datagrid (-1: received object not at UI level)</param>
        /// <param name="columnIndex">Column index in the datagrid where the value is (BAC_present_value or other external)</param>
        /// <param name="objectId">Object index in the collection to update</param>
        /// <param name="priority">Priority write used in the update</param>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objectId, string priority = "16")
        {
            string rtlLine = "";
            try
            {
                // Column 2 is the BACnet value column. Any other column is routed to KNX.
                if (columnIndex == 2)
                {
                    rtlLine = mInternal.CreateInternalUpdateValueLine(value, objectId, priority);
                }
                else //External change coming from viewer
                {
                    //Get converted value from new cell value
                    string errorMsg;
                    rtlLine = JalvirixKnx.CreateSignalViewerLineNoPrefix(mExternal._knxObjects[objectId], rowIndex, value, out errorMsg);

                    //Received value is not correct
                    if (errorMsg != "")
                    {
                        MetroMessageBox.Show(Application.OpenForms[0], errorMsg, "",
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }

                    //Value sent to device
                    if (rtlLine != "")
                    {
                        //Add prefix
                        rtlLine = "1KX:" + rtlLine;
                    }
                    else
                    {
                        return "";
                    }
                }
                return rtlLine;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Create a line to request the sigviewer the value for a specific object
        /// </summary>
        /// <param name="columnIndex">Column index for the external protocol</param>
        /// <param name="objConfigID">identificator for the object in the collection.</param>
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                string rtlLine;
                if (columnIndex == 2)
                {
                    rtlLine = mInternal.CreateInternalAskValueLine(objConfigID);
                }
                else //external signalviewer method
                {
                    rtlLine = mExternal.CreateExternalAskValueLine(objConfigID);
                }
                return rtlLine;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return "";
            }
        }

        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                string[] askLines = new string[2];
                askLines[0] = mInternal.CreateInternalAskValueLine(objConfigID);
                askLines[1] = mExternal.CreateExternalAskValueLine(objConfigID);
                return askLines;
            }
            catch (Exception ex)
            {
                string[] askLines = new string[2] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return askLines;
            }
        }

        /// <summary>
        /// Populate the project from to XLS error grid
        /// </summary>
        /// <param name="dgv_excel">Datagrid error view</param>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            // These are copies of the list references, taken so that an exception part-way through
            // restores the previous objects and counts.
            mInternal._bacObjectsForRestore = new List<BACNetSrvObject>();
            mInternal._bacObjectsForRestore = mInternal._bacObjects.ToList();
            mExternal._knxObjectsForRestore = new List<KnxComObject>();
            mExternal._knxObjectsForRestore = mExternal._knxObjects.ToList();

            int index = -1;

            try
            {
                if (addSignals)
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // When signals are added the reported index is 0-based. When the project
                        // is replaced it is 1-based.
                        index = i;
                        //just add to the end of the collection
                        BACNetSrvObject obj = new BACNetSrvObject(mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount));
                        mInternal._bacObjects.Add(obj);
                        mInternal.objectsCount += 1;

                        //External
                        KnxComObject objKNX = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount);
                        mExternal._knxObjects.Add(objKNX);
                        mExternal.objectsCount += 1;
                    }
                }
                else
                {
                    //clear old objects
                    mInternal._bacObjects.Clear();
                    mExternal._knxObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;

                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        index = i + 1;
                        //add all objects as new
                        BACNetSrvObject obj = new BACNetSrvObject(mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount));
                        mInternal._bacObjects.Add(obj);
                        mInternal.objectsCount += 1;

                        //External
                        KnxComObject objKNX = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount);
                        mExternal._knxObjects.Add(objKNX);
                        mExternal.objectsCount += 1;
                    }
                }

                //Normalize indexes
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._knxObjects.Count;

                //Refresh grid
                UpdateSignalsGridView("", new EventArgs());

                mInternal._bacObjectsForRestore.Clear();
                mExternal._knxObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Error PopulateProjectFromDataGridView", ex);
                if (index == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + index.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                mInternal._bacObjects = mInternal._bacObjectsForRestore.ToList();
                mExternal._knxObjects = mExternal._knxObjectsForRestore.ToList();

                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._knxObjects.Count;

                mInternal._bacObjectsForRestore.Clear();
                mExternal._knxObjectsForRestore.Clear();
            }
        }

        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation result = RowValidation.OK;

            //Create temp structure to be checked
            DataGridViewRow tempDataRow = new DataGridViewRow();

            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell tempCell = (DataGridViewCell)row.Cells[i].Clone();
                tempCell.Value = row.Cells[i].Value;
                tempDataRow.Cells.Add(tempCell);
                tempCell.ReadOnly = false;
            }

            int indexChanged = 0;
            result = mInternal.CheckThisExcelRow(tempDataRow, out errorMessage, out indexChanged);

            if (result != RowValidation.ERROR)
            {

                //Create temp structure to be checked
                tempDataRow = new DataGridViewRow();

                for (int i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; i++)
                {
                    DataGridViewCell tempCell = (DataGridViewCell)row.Cells[i].Clone();
                    tempCell.Value = row.Cells[i].Value;
                    tempDataRow.Cells.Add(tempCell);
                    tempCell.ReadOnly = false;
                }

                string errorMessage2;
                int indexChanged2;
                var result2 = mExternal.CheckThisExcelRow(tempDataRow, out errorMessage2, out indexChanged2);

                // The more severe validation result wins, taken as the greater enum value. The
                // BACnet message is kept unless KNX is worse.
                if (result2 > result)
                {
                    errorMessage = errorMessage2;
                    return result2;
                }

                var result3 = CheckConversionRowIntegrity(row, mInternal._MAPTables);

                // The conversion result is compared only with the KNX result, and no message is
                // set for it.
                if (result3 > result2)
                {
                    return result3;
                }
            }

            return result;
        }

        /// <summary>
        /// Populate the project from to xls full with KNX definitions
        /// </summary>
        /// <param name="dgv">Datagrid with the full excel contents</param>
        /// <param name="replaceMode">integer 0-2: 0=>add item 1=> override objects 2=> replace GA in memory</param>
        /// <param name="descGP">Update gp name to object description</param>
        /// <param name="descGS">Update GS name to object description</param>
        /// <param name="descGA">Update GA name to object description</param>
        /// <param name="descObjName">Update ObjName name to object description</param>
        /// <param name="separator">Separator for concatenated description</param>
        /// <param name="isESF">ETS file as source</param>
        public override void PopulateProjectFromKNXDataGridView(DataGridView dgv, int replaceMode, bool descGP, bool descGS, bool descGA, bool descObjName, string separator, bool isESF)
        {

            mInternal._bacObjectsForRestore = new List<BACNetSrvObject>();
            mInternal._bacObjectsForRestore = mInternal._bacObjects.ToList();
            mExternal._knxObjectsForRestore = new List<KnxComObject>();
            mExternal._knxObjectsForRestore = mExternal._knxObjects.ToList();

            int index = -1;

            try
            {
                if (replaceMode == 0)
                {
                    for (int i = 0; i < dgv.Rows.Count; i++)
                    {
                        if (Convert.ToBoolean(dgv.Rows[i].Cells[0].Value) == true)
                        {
                            index = i;
                            //just add to the end of the collection
                            mInternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mInternal._bacObjects.Count, isESF,
                                mExternal.ExtractDescriptionFromESF(dgv.Rows[i], descGP, descGS, descGA, descObjName, separator, mInternal.maxBacNameLength));
                            mExternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mExternal._knxObjects.Count, isESF);
                        }
                    }
                }
                else if (replaceMode == 1)
                {
                    //clear old objects
                    mInternal._bacObjects.Clear();
                    mExternal._knxObjects.Clear();

                    for (int i = 0; i < dgv.Rows.Count; i++)
                    {
                        if (Convert.ToBoolean(dgv.Rows[i].Cells[0].Value) == true)
                        {
                            index = i;
                            //add all objects as new
                            mInternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mInternal._bacObjects.Count, isESF,
                                mExternal.ExtractDescriptionFromESF(dgv.Rows[i], descGP, descGS, descGA, descObjName, separator, mInternal.maxBacNameLength));
                            mExternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mExternal._knxObjects.Count, isESF);
                        }
                    }
                }
                else if (replaceMode == 2)
                {
                    List<int> objectIndexes = new List<int>();

                    for (int i = 0; i < dgv.Rows.Count; i++)
                    {
                        if (Convert.ToBoolean(dgv.Rows[i].Cells[0].Value) == true)
                        {
                            index = i;
                            //replace GA for existing GA

                            if (isESF)
                            {
                                // The group address is read from column 4 for ETS files and from
                                // column 5 for spreadsheets.
                                objectIndexes = mExternal.CheckIfGAExist(dgv.Rows[i].Cells[4].Value.ToString());
                            }
                            else
                            {
                                objectIndexes = mExternal.CheckIfGAExist(dgv.Rows[i].Cells[5].Value.ToString());
                            }

                            // An unknown group address becomes a new object pair. A known one
                            // overwrites every object that already uses it.
                            if (objectIndexes.Count == 0)
                            {
                                mInternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mInternal._bacObjects.Count, isESF,
                                    mExternal.ExtractDescriptionFromESF(dgv.Rows[i], descGP, descGS, descGA, descObjName, separator, mInternal.maxBacNameLength));
                                mExternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mExternal._knxObjects.Count, isESF);
                            }
                            else
                            {
                                foreach (int externalIdx in objectIndexes)
                                {
                                    mInternal.ReplaceObjectFromESFRow(dgv.Rows[i], externalIdx, isESF);
                                    mExternal.ReplaceObjectFromESFRow(dgv.Rows[i], descGP, descGS, descGA, descObjName, separator, externalIdx, isESF);
                                }
                            }
                        }
                    }
                }

                //Normalize indexes
                mInternal.objectsCount = mInternal._bacObjects.Count;
                // The object counts are only set after all rows are processed. The rollback below
                // restores the lists but leaves the counts unchanged.
                mExternal.objectsCount = mExternal._knxObjects.Count;

                //Refresh grid
                UpdateSignalsGridView("", new EventArgs());

                mInternal._bacObjectsForRestore.Clear();
                mExternal._knxObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Error PopulateProjectFromKNXDataGridView", ex);
                if (index == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + index.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                mInternal._bacObjects = mInternal._bacObjectsForRestore.ToList();
                mExternal._knxObjects = mExternal._knxObjectsForRestore.ToList();
                mInternal._bacObjectsForRestore.Clear();
                mExternal._knxObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Parse a xbl defining an S25 and update the configuration to an XML file
        /// </summary>
        /// <param name="projectFile">XML file for the project</param>
        /// <param name="xblInfo">XBL tree in a list of XblElements</param>
        /// <param name="xDoc">XML document reference</param>
        /// <returns>True: file modified. False: Error Detected</returns>
        public override bool UploadXMLValuesFromXBL(XmlDocument projectFile, List<XblElement> xblInfo, XmlDocument xDoc)
        {
            try
            {
                // The BACnet and KNX protocol nodes are taken as children 3 and 4 of the
                // document's second child node.
                mInternal.UpdateXMLNodeFromXBL(projectFile.ChildNodes[1].ChildNodes[3], (XblNode)xblInfo[2], xDoc);
                mExternal.UpdateXMLNodeFromXBL(projectFile.ChildNodes[1].ChildNodes[4], (XblNode)xblInfo[3]);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("UploadXMLValuesFromXBL", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Update project max objects on XBL action
        /// </summary>
        /// <param name="appLicense">APP license retrieved from the device</param>
        public override void UpdateProjectLicense(string appLicense)
        {
            int license = Convert.ToInt32(appLicense);

            // Device licences only apply when licenseType is 0. Associations are allowed at twice
            // the object count, so licence 250 gives 250 objects, 250 addresses and 500
            // associations.
            if (licenseType == 0)
            {
                switch (license)
                {
                    case 100:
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

                    // An unrecognised licence value removes all limits, and -1 means unlimited.
                    default:
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        mExternal.maxGAddress = -1;
                        mExternal.maxAssociations = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// Set a manual value for the device license
        /// </summary>
        /// <param name="selectedIndex">Combobox selected index</param>
        /// <param name="deviceLicense">The device license read from XBL</param>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case 1: //100/500/500
                    mInternal.maxObjects = 100;
                    mExternal.maxObjects = 100;
                    mExternal.maxGAddress = 500;
                    mExternal.maxAssociations = 500;
                    break;

                case 2: //500/500/500
                    mInternal.maxObjects = 500;
                    mExternal.maxObjects = 500;
                    mExternal.maxGAddress = 500;
                    mExternal.maxAssociations = 500;
                    break;

                case 3: //3000/3000/3000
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
                    // The automatic choice falls back to the licence read from the device, when
                    // there is one.
                    if (deviceLicense != null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        /// <summary>
        /// Get license comment for application specific
        /// </summary>
        /// <param name="license">The form selected license</param>
        internal static string GetLicenseComment(string license)
        {
            switch (Convert.ToInt32(license))
            {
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
        /// Check if selected column is correct for multicell change
        /// </summary>
        /// <param name="columnIndex">Column index to check</param>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool result = true;

            if (columnIndex < mInternal.columnsCount)
            {
                result = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                result = mExternal.CheckColumnMultiselect(columnIndex);
            }

            return result;
        }

        /// <param name="firstRowIndex">First row checked for incremental fill</param>
        /// <param name="rowIndex">current row index</param>
        /// <param name="columnIndex">column index of the changed value</param>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {

            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }

            return true;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        /// <summary>
        /// Specific actions after the change detected in UI form
        /// </summary>
        /// <param name="ip">New LAN IP value in UI</param>
        public override bool ChangedIPDetected(string ip)
        {
            mInternal.UpdateBBMDIP(ip);
            return true;
        }
        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {

                // A version string that cannot be parsed throws, and the device is then treated as
                // compatible.
                Version f_version = new Version(connectedDevice.appVersion);

                switch (JalvirixLicense.GetCompIdFromAppName(connectedDevice.appName))
                {
                    case CompId.IBOX_BAC_KNX:
                        // Only this compatibility ID has a minimum version. Other IDs are always
                        // accepted.
                        if (f_version < new Version("1.0.5.0"))
                        {
                            return false;
                        }
                        break;

                    default:
                        return true;
                }
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + ex.Message, 0);
                //Default: error in the app version detected
                return true;
            }
        }

        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            RowValidation result;

            // Internal columns come first, then external, then extra. External column indexes are
            // made relative before validation.
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out result);
            }
            else if (colIndex < mInternal.columnsCount)
            {
                return true;
            }
            else if (colIndex >= mInternal.columnsCount + mExternal.columnsCount)
            {
                return true;
            }
            else
            {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out result);
            }
        }
        public override bool VisibleSummaryCol(int index)
        {
            if (index < mInternal.columnsCount)
            {
                return mInternal.VisibleSummaryCol(index);
            }

            if (index >= mInternal.columnsCount &&
                    index < mInternal.columnsCount + mExternal.columnsCount)
            {
                return mExternal.VisibleSummaryCol(index - mInternal.columnsCount);
            }

            // Any column past the internal and external ones is treated as a Modbus column.
            return mExtraMBS.VisibleSummaryCol(index - mInternal.columnsCount - mExternal.columnsCount);
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        internal override bool EnableCustomDGVComboBoxDrawItem(int columnIndex)
        {
            //IF KNX DTP_Specific column
            if (columnIndex == (mInternal.columnsCount + mExternal.COL_DPT))
            {
                return true;
            }

            return false;
        }

        internal override void AddSpecificExcelWorksheets(XLWorkbook _workBookClosed)
        {
            mInternal.GetExcelSheet(_workBookClosed);
            mExternal.GetExcelSheet(_workBookClosed);
        }

        internal override bool CheckLowLimitations(DiscoveredDevice connectedDevice, ref string message)
        {
            // Only compatibility ID 43 includes BACnet descriptions. A true return means the
            // description check failed and message explains why.
            if (connectedDevice != null && Convert.ToInt32(connectedDevice.compID) == 43)
            {
                mInternal.IncludeBACDescription = true;

                if (!mInternal.CheckBACnetDescriptionLimitation(out message))
                {
                    return true;
                }
            }
            else
            {
                mInternal.IncludeBACDescription = false;
            }

            return false;
        }

    }

}
