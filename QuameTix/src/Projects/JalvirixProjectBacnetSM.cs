/*
 * Builds and maintains a BACnet server project whose BACnet objects (mInternal._bacObjects) and SM
 * unit signals (mExternal._smObjects) are kept index-aligned, so entry i of each list describes
 * the same signal and carries the same config ID. Unit edits from the SM form delete or generate
 * whole signal blocks: eight broadcast signals at the front, one OU communication signal per
 * outdoor unit in use, and a per-unit block whose contents depend on the unit type. Every
 * insertion first shifts existing config IDs, then creates objects in the gap, then re-sorts both
 * lists, so that list position equals config ID again. Grid rows hold the BACnet cells first and
 * the SM cells after them, offset by mInternal.columnsCount. Before the binary configuration is
 * generated, PreXBLActions copies only active signals into enabled lists and re-links their IDs;
 * PostXBLActions then re-sorts the full list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using System.Linq;
using SelroTor;
using ClosedXML.Excel;
using QuameTix.Protocols;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Protocols.SM;
using QuameTix.Enums;
using QuameTix.Forms;
using MetroFramework;

namespace QuameTix.Projects
{
    /// <summary>
    /// Reports CompId.SM_ACN_BAC and fills the JalvirixProject hooks. Protocol work is delegated to
    /// the InternalBacNet and ExternalSM instances, and this class adds the generation of names,
    /// instances, allowed-value texts and state texts for SM units.
    /// </summary>
    public class JalvirixProjectBacnetSm : JalvirixProject
    {
        //Database Signals

        //Global offsets
        private const int SIG_BAC_SM_GLOBAL_ONOFF = 0;
        /// <summary>
        /// The eight broadcast ("all units") signals use these values as their signal index. With a
        /// null unit, that index selects the general branches of GetBACNameFromIndex,
        /// GetBACInstanceFromSMUnit and GetAllowedValues. GetSignalsToAddBroadcast counts exactly
        /// these eight.
        /// </summary>
        private const int SIG_BAC_SM_GLOBAL_MODE = 1;
        private const int SIG_BAC_SM_GLOBAL_FANSPEED = 2;
        private const int SIG_BAC_SM_GLOBAL_VANEPOS = 3;
        private const int SIG_BAC_SM_GLOBAL_SETPOINT = 4;
        private const int SIG_BAC_SM_GLOBAL_VENT = 5;
        private const int SIG_BAC_SM_GLOBAL_HOTWATER = 6;
        private const int SIG_BAC_SM_GLOBAL_OU_ADDR_ERR = 7;

        //OU offsets
        private const int SIG_BAC_SM_OU_COMMERR = 0;

        //Unit Signals

        //IU offsets
        private const int SIG_BAC_SM_ONOFF_S = 0;
        /// <summary>
        /// A per-unit signal with an _S suffix is a status object created as BI, AI or MI; one with
        /// _C is a command created as BO, AO or MO. The values are case labels in the name,
        /// instance and allowed-value switches. Some calls also use them purely as numbers:
        /// SIG_BAC_SM_VENT_MODE_S is passed as units 62, and several appear as SM group numbers in
        /// CreateSignalsWithParams. Renumbering one therefore changes those calls as well.
        /// </summary>
        private const int SIG_BAC_SM_ONOFF_C = 1;
        private const int SIG_BAC_SM_MODE_IUAHU_S = 2;
        private const int SIG_BAC_SM_MODE_HE_S = 3;
        private const int SIG_BAC_SM_MODE_EHSERVPLUS_S = 4;
        private const int SIG_BAC_SM_MODE_CHL_S = 5;
        private const int SIG_BAC_SM_MODE_IUAHU_C = 6;
        private const int SIG_BAC_SM_MODE_HE_C = 7;
        private const int SIG_BAC_SM_MODE_EHSERVPLUS_C = 8;
        private const int SIG_BAC_SM_MODE_CHL_C = 9;
        private const int SIG_BAC_SM_SETPOINT_S = 10;
        private const int SIG_BAC_SM_SETPOINT_C = 11;
        private const int SIG_BAC_SM_FANSPEED_S = 12;
        private const int SIG_BAC_SM_FANSPEED_C = 13;
        private const int SIG_BAC_SM_AIRDIRECTIONUD_S = 14;
        private const int SIG_BAC_SM_AIRDIRECTIONUD_C = 15;
        private const int SIG_BAC_SM_ROOMTEMP = 16;
        private const int SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_S = 17;
        private const int SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_C = 18;
        private const int SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_S = 19;
        private const int SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_C = 20;
        private const int SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_S = 21;
        private const int SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_C = 22;
        private const int SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_S = 23;
        private const int SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_C = 24;
        private const int SIG_BAC_SM_DISCH_SETPOINT_CURRTEMP = 25;
        private const int SIG_BAC_SM_UNITERRORCODE = 26;
        private const int SIG_BAC_SM_ERROR_SLAVE_CHILLER = 27;
        private const int SIG_BAC_SM_SLAVE_CHILLER_INERROR = 28;
        private const int SIG_BAC_SM_FILTERSIGN = 29;
        private const int SIG_BAC_SM_FILTERRESET = 30;
        private const int SIG_BAC_SM_COMMSTATUS = 31;
        private const int SIG_BAC_SM_RCRESTRICTION_S = 32;
        private const int SIG_BAC_SM_RCRESTRICTION_C = 33;
        private const int SIG_BAC_SM_BUZZERSOUND = 34;
        private const int SIG_BAC_SM_UNIT_TYPE = 35;
        private const int SIG_BAC_SM_HOTWATER_ONOFF_S = 36;
        private const int SIG_BAC_SM_HOTWATER_ONOFF_C = 37;
        private const int SIG_BAC_SM_HOTWATER_MODE_HEHT_S = 38;
        private const int SIG_BAC_SM_HOTWATER_MODE_EHS_S = 39;
        private const int SIG_BAC_SM_HOTWATER_MODE_HEHT_C = 40;
        private const int SIG_BAC_SM_HOTWATER_MODE_EHT_C = 41;
        private const int SIG_BAC_SM_HOTWATER_SETPOINT_HE_S = 42;
        private const int SIG_BAC_SM_HOTWATER_SETPOINT_HT_S = 43;
        private const int SIG_BAC_SM_HOTWATER_SETPOINT_EHS_S = 44;
        private const int SIG_BAC_SM_HOTWATER_SETPOINT_HE_C = 45;
        private const int SIG_BAC_SM_HOTWATER_SETPOINT_HT_C = 46;
        private const int SIG_BAC_SM_HOTWATER_SETPOINT_EHS_C = 47;
        private const int SIG_BAC_SM_HOTWATER_CURRTEMP = 48;
        private const int SIG_BAC_SM_WATERIN_TEMP = 49;
        private const int SIG_BAC_SM_WATEROUT_TEMP = 50;
        private const int SIG_BAC_SM_WATEROUT_SETPOINT_HE_S = 51;
        private const int SIG_BAC_SM_WATEROUT_SETPOINT_HT_S = 52;
        private const int SIG_BAC_SM_WATEROUT_SETPOINT_EHS_S = 53;
        private const int SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_S = 54;
        private const int SIG_BAC_SM_WATEROUT_SETPOINT_HE_C = 55;
        private const int SIG_BAC_SM_WATEROUT_SETPOINT_HT_C = 56;
        private const int SIG_BAC_SM_WATEROUT_SETPOINT_EHS_C = 57;
        private const int SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_C = 58;
        private const int SIG_BAC_SM_WATEROUT_AVERAGE_TEMP = 59;
        private const int SIG_BAC_SM_VENT_ONOFF_S = 60;
        private const int SIG_BAC_SM_VENT_ONOFF_C = 61;
        private const int SIG_BAC_SM_VENT_MODE_S = 62;
        private const int SIG_BAC_SM_VENT_MODE_C = 63;
        private const int SIG_BAC_SM_VENT_FANSPEED_S = 64;
        private const int SIG_BAC_SM_VENT_FANSPEED_C = 65;
        private const int SIG_BAC_SM_WINDFREE_S = 66;
        private const int SIG_BAC_SM_WINDFREE_C = 67;
        private const int SIG_BAC_SM_AIRCLEAN_S = 68;
        private const int SIG_BAC_SM_AIRCLEAN_C = 69;
        private const int SIG_BAC_SM_360CST_S = 70;
        private const int SIG_BAC_SM_360CST_C = 71;

        /// <summary>
        /// These events are raised by the private forwarding handlers further down without a null
        /// check. Each one needs a subscriber before the protocol objects or forms raise their own
        /// events.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumColMainHandler;

        /// <summary>
        /// Holds the BACnet side of the project. Its _bacObjects list must keep the same count and
        /// order as mExternal._smObjects, because most methods here read both lists with one index.
        /// </summary>
        public InternalBacNet mInternal;
        /// <summary>
        /// Holds the SM side of the project. Its _unitList decides which signal blocks exist, and
        /// its _smObjects list is the partner of mInternal._bacObjects, entry for entry.
        /// </summary>
        public ExternalSM mExternal;

        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXUNITS = "MAXUNITS";

        /// <summary>
        /// UpdateProjectLicense applies a device license only while this is 0. Nothing in this
        /// class assigns it.
        /// </summary>
        private int licenseType = 0;

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// InitializeExternalComms stores this object, and LoadExternalConfigOptions passes it on
        /// to the SM form options. Loading those options before comms are initialised therefore
        /// passes null.
        /// </summary>
        private SelroTor.V6CommObject _mComm;

        /// <summary>
        /// Sets the config ID at which CreateBroadcastSignals inserts the broadcast block. Nothing
        /// in this class assigns it, so it keeps its default of 0 and the eight broadcast signals
        /// go to the front. UpdateOUSignals and InitializeOUSignals match that by placing the first
        /// OU signal at config ID 8.
        /// </summary>
        private int CalculteIdToInsertBroadcast;

        public override CompId CompatibilityID
        {
            get
            {
                return CompId.SM_ACN_BAC;
            }
        }

        /// <summary>
        /// Subscribes this project's forwarding handlers to the grid, single-cell and save
        /// notifications of mInternal, so changes made inside the BACnet object reach the signals
        /// tab through this class's events. No handler is attached to mExternal here; SM unit
        /// changes arrive through the form events hooked in LoadExternalForm. A single OEM code, 0,
        /// is registered.
        /// </summary>
        public JalvirixProjectBacnetSm(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true):base(_internal, _external, initializeForm)
        {
            // The address store records, per signal index, unit and OU, the instance and active
            // flag a user set. Later lookups in CreateSMBacNetObject and GetBACInstanceFromSMUnit
            // read them back, so user settings survive signal regeneration.
            this.AddressesStorer = new StoredHvacAddresses();

            this.mInternal = new InternalBacNet(initializeForm);
            this.mInternal.UpdateSignalsGridViewInternal += new EventHandler(this.UpdateSignals);
            this.mInternal.UpdateObjectInDataGridView += new EventHandler(this.UpdateThisSignal);
            this.mInternal.UpdateNeedSave += this.UpdateNeedSaveProtocol;
            this.mInternal.UpdateSignalsGridView += this.UpdateSignals;

            this.mExternal = new ExternalSM(initializeForm);

            this.OemCodes.Add(0);
        }

        #region XML

        /// <summary>
        /// The XML load and save hooks hand the node to the protocol object that owns that part of
        /// the project. This class parses and writes no XML itself.
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            this.mInternal.ParseProtocolXML(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            this.mExternal.ParseProtocolXML(node);
        }

        /// <summary>
        /// Only the current value of the ref node is passed on. What the caller receives is the
        /// element returned by the protocol object.
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return this.mInternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return this.mExternal.GetXMLProtocol(node, xDoc);
        }

        #endregion

        #region XBL

        /// <summary>
        /// Each XBL node is built by the protocol object that owns the data, and the success flag
        /// and error text come back unchanged.
        /// </summary>
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
           return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        /// <summary>
        /// Creates fresh enabled lists on every call, so repeated builds do not accumulate entries.
        /// Each active object is copied together with the SM object at the same index. The copies
        /// are then sorted by BACnet ObjectID, re-linked through the auxiliary ID table and given
        /// conversion IDs, and finally each gets its SM external ID from the relative unit or OU
        /// position. An exception is logged and reported as error_preXBLActions with false, and the
        /// enabled lists stay as far as they got.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            messageError = "";
            try
            {
                mInternal._enabledBacObjects = new List<BACNetSrvObject>();
                mInternal._errorSignals = new List<BACNetSrvObject>();

                mExternal._enabledUnitList = new List<SMUnit>();
                mExternal._enabledOUUnits = new List<SM_OUUnit>();
                mExternal._enabledSMObjects = new List<SMObject>();

                //Only active signals are added to the arraysorted by unit
                for (int i = 0; i < mInternal._bacObjects.Count; i++)
                {
                    // One i indexes both _bacObjects and _smObjects, so the two lists must be
                    // equally long and aligned. ExternalID is the position in the enabled list.
                    // Example: of objects 0 to 4, with 0, 2 and 3 active, the copies get
                    // ExternalID 0, 1 and 2, and the enabled SM list holds SM objects 0, 2 and 3
                    // in that order.
                    if (mInternal._bacObjects[i].Active == true)
                    {
                        BACNetSrvObject newObj = new BACNetSrvObject(mInternal._bacObjects[i]);
                        newObj.ExternalID = (short)mInternal._enabledBacObjects.Count;
                        // Broadcast and OU signals carry unitID -1, which finds no unit as long as
                        // unit idx values are not negative. A null unit makes GetBACNameFromIndex
                        // fall back to the OU name or the general name.
                        SMUnit unit = mExternal._unitList.Find(x => x.idx == mExternal._smObjects[i].unitID);

                        if (mInternal.autoBacName)
                        {
                            string name = GetBACNameFromIndex(unit, mExternal._smObjects[i].signalSpecIndex, mExternal._smObjects[i].OUid);
                            newObj.Name = name;
                        }

                        mInternal._enabledBacObjects.Add(newObj);
                        mExternal._enabledSMObjects.Add(mExternal._smObjects[i]);
                    }
                }

                // Sorting by ObjectID breaks the positional pairing of the two enabled lists. From
                // here on, ExternalID is the only link from a BACnet copy to its SM object.
                mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.ObjectID).ToList();

                // The loop below reads _bacObjectIdTable, which this call fills. For each table
                // position it gives the index of an enabled SM object, or -1.
                mInternal.FillBacOnbjectAuxTable();

                //We move the signals table to adapt the external IDs to mInternal.bacnetObject
                for (int i = 0; i < mInternal._bacObjectIdTable.Count; i++)
                {
                    // An SM object named by a table entry gets that table position as its
                    // externalID. Entries holding -1 change no SM object.
                    int externalID = mInternal._bacObjectIdTable[i].externalID;

                    if (externalID != -1)
                    {
                        SMObject smObject = new SMObject(mExternal._enabledSMObjects[externalID]);
                        smObject.externalID = (short)i;
                        mExternal._enabledSMObjects[externalID] = smObject;
                    }
                }

                // This runs before the loop below, which looks up relative unit and OU positions
                // in mExternal._enabledUnitList and _enabledOUUnits. Both lists were replaced by
                // empty ones at the start of this method.
                mExternal.MountUnitsArray();
                
                //Create Conversions
                CreateConversionsTable();

                //Modify not supported signals in order to avoid unnecessary polling
                for (int id = 0; id < mInternal._enabledBacObjects.Count; id++)
                {
                    // At this point ExternalID still holds the position in _enabledSMObjects set
                    // in the first loop. It is used once to fetch the SM object and is then
                    // overwritten with the value built by ConstructSMExternalID.
                    BACNetSrvObject currObj = new BACNetSrvObject(mInternal._enabledBacObjects[id]);
                    SMObject smObject = new SMObject(mExternal._enabledSMObjects[currObj.ExternalID]);

                    int relIUid = -1;
                    int relOUid = -1;

                    // A unit signal is numbered relative to the enabled units, and an OU signal
                    // relative to the enabled OUs. A broadcast signal has both IDs at -1, so both
                    // relative indexes stay -1.
                    if (smObject.unitID != -1)
                    {
                        relIUid = JalvirixSM.GetRelativeIUIndex(smObject, mExternal._enabledUnitList);
                    }
                    else if(smObject.OUid != -1)
                    {
                        relOUid = JalvirixSM.GetRelativeOUIndex(smObject, mExternal._enabledOUUnits);
                    }

                    currObj.ExternalID = JalvirixSM.ConstructSMExternalID(smObject, relIUid, relOUid, false);

                    mInternal._enabledBacObjects[id] = currObj;
                }

                // The generator is reset to 0 immediately before the alarm and fault tables are
                // built, so every XBL build starts it from the same value.
                mInternal.ncProcIdGenerator = 0;
                mInternal.CreateAlarmFaultTables();

                mInternal.CreateStatesTable();
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                messageError = Properties.Resources.error_preXBLActions;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces activeConversions with a new list and points activeMappings at mRemappings. It
        /// then gives every enabled BACnet object, and after them every enabled SM object, a
        /// ConversionID. BACnet and SM entries therefore share one conversion list, and an SM
        /// object's conversion index comes after those created for BACnet objects.
        /// </summary>
        private void CreateConversionsTable()
        {
            //Convert strings to conversionID/OperationID
            this.activeConversions = new List<Conversion>();
            this.activeMappings = mRemappings;

            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                int conversionID = 255;
                // The value 255 marks an object with no filter and no operation. Otherwise the ID
                // is whatever CreateConversionList returns after it updates activeConversions.
                if (mInternal._enabledBacObjects[i].FilterIDs.Count > 0 || mInternal._enabledBacObjects[i].OperationIDs.Count > 0)
                {
                    conversionID = JalvirixConversion.CreateConversionList(mInternal._enabledBacObjects[i].FilterIDs, mInternal._enabledBacObjects[i].OperationIDs, this.mFilters, this.mOperations, this.activeConversions);
                }

                BACNetSrvObject newObj = new BACNetSrvObject(mInternal._enabledBacObjects[i]);
                newObj.ConversionID = (short)conversionID;

                mInternal._enabledBacObjects[i] = newObj;
            }

            for (int i = 0; i < mExternal._enabledSMObjects.Count; i++)
            {
                int conversionID = 255;

                if (mExternal._enabledSMObjects[i].filterIDs.Count > 0 || mExternal._enabledSMObjects[i].operationIDs.Count > 0)
                {
                    conversionID = JalvirixConversion.CreateConversionList(mExternal._enabledSMObjects[i].filterIDs, mExternal._enabledSMObjects[i].operationIDs, this.mFilters, this.mOperations, this.activeConversions);
                }

                SMObject newObj = new SMObject(mExternal._enabledSMObjects[i]);
                newObj.conversionID = (short)conversionID;

                mExternal._enabledSMObjects[i] = newObj;
            }
        }

        /// <summary>
        /// Re-sorts the full BACnet list by ConfigID once the XBL is built. Grid rows and most
        /// methods here read objects by position, and they rely on position and config ID agreeing.
        /// An exception is logged and reported as error_postXBLActions.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            try
            {
                //Orderedsignals by configid
                this.mInternal._bacObjects = this.mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();

                return true;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                messageError = Properties.Resources.error_postXBLActions;
                return false;
            }
        }

        /// <summary>
        /// The third XBL element is taken as the BACnet node. A list with fewer than three
        /// elements, or an element that is not an XblNode, throws; the exception is logged and the
        /// method returns false.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XblElement> XBLInfo)
        {
            try
            {
                //Update BACnet parameters from XBL (instance change might be there, with the defined bacnet name or instance)
                mInternal.UpdateBACNetParametersFromXBL((XblNode)XBLInfo[2]);
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
            
            return true;
        }
        #endregion

        /// <summary>
        /// Maps the numeric license to limits: 4 gives 4 units and 250 objects, 8 gives 8 units and
        /// 500 objects, 16 and 32 both give 1500 objects, and 64 gives 3000. Any other number sets
        /// all three limits to -1, and so does a null string, which Convert.ToInt32 turns into 0.
        /// Text that is not a number makes Convert.ToInt32 throw, and nothing here catches it.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int appLic = Convert.ToInt32(appLicense);
            if (this.licenseType == 0)
            {
                switch (appLic)
                {
                    case 4:
                        this.mExternal.maxUnits = 4;
                        this.mInternal.maxObjects = 250;
                        this.mExternal.maxObjects = 250;
                        break;
                    case 8:
                        this.mExternal.maxUnits = 8;
                        this.mInternal.maxObjects = 500;
                        this.mExternal.maxObjects = 500;
                        break;
                    case 16:
                        this.mExternal.maxUnits = 16;
                        this.mInternal.maxObjects = 1500;
                        this.mExternal.maxObjects = 1500;
                        break;
                    case 32:
                        this.mExternal.maxUnits = 32;
                        this.mInternal.maxObjects = 1500;
                        this.mExternal.maxObjects = 1500;
                        break;
                    case 64:
                        this.mExternal.maxUnits = 64;
                        this.mInternal.maxObjects = 3000;
                        this.mExternal.maxObjects = 3000;
                        break;
                    default: this.mExternal.maxUnits = -1;
                        this.mInternal.maxObjects = -1;
                        this.mExternal.maxObjects = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// Applies the same table, keyed by the chosen value. For any other value the limits drop
        /// to -1, and if a device license string is given, UpdateProjectLicense derives them from
        /// it instead. So a manual choice of 32 always gives 32 units and 1500 objects, while an
        /// unrecognised choice falls back to the device's license.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case 4:
                    this.mExternal.maxUnits = 4;
                    this.mInternal.maxObjects = 250;
                    this.mExternal.maxObjects = 250;
                    break;
                case 8:
                    this.mExternal.maxUnits = 8;
                    this.mInternal.maxObjects = 500;
                    this.mExternal.maxObjects = 500;
                    break;
                case 16:
                    this.mExternal.maxUnits = 16;
                    this.mInternal.maxObjects = 1500;
                    this.mExternal.maxObjects = 1500;
                    break;
                case 32:
                    this.mExternal.maxUnits = 32;
                    this.mInternal.maxObjects = 1500;
                    this.mExternal.maxObjects = 1500;
                    break;
                case 64:
                    this.mExternal.maxUnits = 64;
                    this.mInternal.maxObjects = 3000;
                    this.mExternal.maxObjects = 3000;
                    break;
                default:
                    this.mExternal.maxUnits = -1;
                    this.mInternal.maxObjects = -1;
                    this.mExternal.maxObjects = -1;
                    if (deviceLicense != null) UpdateProjectLicense(deviceLicense);
                    break;
            }
        }

        /// <summary>
        /// The count covers every active object, including general and virtual ones. GetMaxSignals
        /// returns the BACnet object limit, which is -1 when no license value was recognised.
        /// </summary>
        public override int GetActiveSignals()
        {
            int signalsActive = 0;
            foreach (BACNetSrvObject obj in this.mInternal._bacObjects)
            {
                if (obj.Active) signalsActive++;
            }
            return signalsActive;
        }

        public override int GetMaxSignals()
        {
            return this.mInternal.maxObjects;
        }

        internal static string GetLicenseComment(string license)
        {
            return "-";
        }

        /// <summary>
        /// These handlers forward mInternal events to this project's events. The grid refresh and
        /// save events pass an empty string as sender. UpdateThisSignal casts the sender to
        /// CellModificationModel and passes it on, so any other sender type makes the cast throw.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            this.UpdateSignalsGridView("", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModificationModel cell = (CellModificationModel)sender;

            this.UpdateThisSignalGridView(cell, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            this.UpdateNeedSave("", e);
        }

        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            this.AutoEnumColMainHandler(sender, e);
        }

        /// <summary>
        /// Sets which cells of one row are editable, changing the row in place and returning it.
        /// The BACnet name is editable only when names are not generated, and the instance is
        /// editable in every mode except FIXED. SM cells are addressed as mInternal.columnsCount
        /// plus the SM column index, because they follow the BACnet cells in the row.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            int _objectID = Convert.ToInt32(dataGridViewRow.Cells[0].Value);

            if (this.mInternal.autoBacName == true)
            {
                dataGridViewRow.Cells[this.mInternal.COL_BACNAME].ReadOnly = true;          //BACnet Name
            }
            else
            {
                dataGridViewRow.Cells[this.mInternal.COL_BACNAME].ReadOnly = false;          //BACnet Name
            }
            dataGridViewRow.Cells[this.mInternal.COL_DESCRIPTION].ReadOnly = true;      //BACnet Description
            dataGridViewRow.Cells[this.mInternal.COL_CONFIGID].ReadOnly = true;         //Config ID         
            dataGridViewRow.Cells[this.mInternal.COL_NUMSTATES].ReadOnly = true;        //Number of states
            dataGridViewRow.Cells[this.mInternal.COL_MAPVALUE].ReadOnly = true;         //Mapping Index
            dataGridViewRow.Cells[this.mInternal.COL_BACTYPE].ReadOnly = true;          //BACnet Type

          
            dataGridViewRow.Cells[this.mInternal.COL_UNITS].ReadOnly = true;            //Units

            if (this.mInternal.instanceMode == BACInstanceMode.FIXED)
            {
                dataGridViewRow.Cells[this.mInternal.COL_BACID].ReadOnly = true;        //BACnet Instance
            }
            else
            {
                dataGridViewRow.Cells[this.mInternal.COL_BACID].ReadOnly = false;       //BACnet Instance
            }
            //SMnet cells

            dataGridViewRow.Cells[this.mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;  //Index
            dataGridViewRow.Cells[this.mInternal.columnsCount + mExternal.COL_UNIT].ReadOnly = true;   //Unit
            dataGridViewRow.Cells[this.mInternal.columnsCount + mExternal.COL_IU].ReadOnly = true;    //IU
            dataGridViewRow.Cells[this.mInternal.columnsCount + mExternal.COL_OU].ReadOnly = true;    //OU

            return dataGridViewRow;
        }

        /// <summary>
        /// Builds one row per BACnet object, with the SM cells appended after the BACnet cells.
        /// Both lists must therefore hold at least mInternal.objectsCount entries. Any exception
        /// stops the build and returns false, a null row list and the message.
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            List<DataGridViewRow> listDataGridViewRow = new List<DataGridViewRow>();

            try
            {
                for (int i = 0; i < this.mInternal.objectsCount; i++)
                {
                    DataGridViewRow dataGridViewRow = new DataGridViewRow();

                    SMUnit unit = mExternal._unitList.Find(x => x.idx == mExternal._smObjects[i].unitID);

                    //Edit the BAC name signal depending on the unit
                    if (mInternal.autoBacName == true)
                    {
                        mInternal.PopulateRow(ref dataGridViewRow, i, null, false, true, GetBACNameFromIndex(unit, mExternal._smObjects[i].signalSpecIndex, mExternal._smObjects[i].OUid));
                    }
                    else
                    {
                        mInternal.PopulateRow(ref dataGridViewRow, i, null, false, true, "");
                    }

                    mExternal.PopulateRow(ref dataGridViewRow, i);

                    // ConversionsEnabled is overridden in this class to return false, so the
                    // conversion cells are not added unless a subclass changes that.
                    if (this.ConversionsEnabled() == true)
                    {
                        PopulateExtraParameters(ref dataGridViewRow, i);
                    }

                    CheckThisRowSpecific(dataGridViewRow, -1);

                    Color backColor = GetRowBackColor(i);
                    Color foreColor = GetRowForeColor(i);

                    foreach (DataGridViewCell dataGridViewCell in dataGridViewRow.Cells)
                    {
                        // Back colour precedence: general rows first, then virtual rows, then the
                        // default colour only when cell 1 converts to true. A row matching none of
                        // these keeps its cell style unchanged. The fore colour is set on every
                        // cell.
                        if (this.mInternal._bacObjects[i].IsGeneral == true)
                        {
                            dataGridViewCell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        }
                        else if (this.mInternal._bacObjects[i].IsVirtual == true)
                        {
                            dataGridViewCell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(dataGridViewRow.Cells[1].Value) == true)
                        {
                            dataGridViewCell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;
                        }

                        dataGridViewCell.Style.ForeColor = foreColor;
                    }

                    listDataGridViewRow.Add(dataGridViewRow);
                    // This runs after the row is already in the list. When HideDisabledRows is
                    // set, the row is hidden if its SM device is disabled.
                    ApplyRowVisualization(dataGridViewRow, i);
                }
            }
            catch (Exception e)
            {
                errorMessage = Properties.Resources.message_errorDataGrid + e.Message;
                rows = null;
                return false;
            }

            rows = listDataGridViewRow;
            errorMessage = "";

            return true;
        }

        /// <summary>
        /// Adds a text cell showing the conversion summary and a button cell that opens
        /// frmSelectConversion. The click handler does not use the i the row was built with. It
        /// reassigns the captured i from the first cell of the selected row minus one, so that
        /// column must hold the 1-based object number: a row showing 5 edits the objects at index
        /// 4. The text cell it updates is the column just left of the clicked cell.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell dataGridViewButtonCell = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell dataGridViewTextCell = new DataGridViewTextBoxCell();
            dataGridViewTextCell.Value = "";

            dataGridViewButtonCell = new DataGridViewTextButtonCell()
            {
                ButtonClickHandler = (s, e) =>
                {
                    Control control = (Control)s;
                    DataGridViewCell cell = ((DataGridView)control.Parent.Parent).SelectedCells[0];
                    i = Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1;
                    DataGridViewCell textBoxCell = ((DataGridView)control.Parent.Parent).Rows[i].Cells[cell.ColumnIndex - 1];
                    ConversionObject currBACObject = JalvirixConversion.GetConversionObject(mInternal._bacObjects[i]);
                    ConversionObject currSMObject = JalvirixConversion.GetConversionObject(mExternal._smObjects[i]);

                    using (frmSelectConversion form = new frmSelectConversion(this.mFilters, this.mOperations, currBACObject, currSMObject, Internal_Protocol.BACNET, External_Protocol.SM, this.mInternal._MAPTables, mInternal._bacObjects[i].MapIndex, JalvirixBACnet.ObjectIsMultistate(this.mInternal._bacObjects[i])))
                    {
                        form.ShowDialog();

                        // Both objects' conversions are replaced only when the dialog was
                        // confirmed. The summary is rebuilt when any filter or operation remains,
                        // or when a map index is set on a multistate object. Otherwise the text is
                        // cleared and the button shows "-". The project is marked dirty only on
                        // confirmation, while e.Handled is set in every case.
                        if (form.saveResults == true)//User selected ok in window
                        {
                            currBACObject = form.InternalObject;
                            currSMObject = form.ExternalObject;

                            this.mInternal._bacObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._bacObjects[i], currBACObject, form.MAPIndex);
                            this.mExternal._smObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._smObjects[i], currSMObject);

                            if (currBACObject.filterIDs.Count != 0 || currBACObject.operationIDs.Count != 0 || currSMObject.filterIDs.Count != 0 || currSMObject.operationIDs.Count != 0 || (form.MAPIndex != -1 && JalvirixBACnet.ObjectIsMultistate(this.mInternal._bacObjects[i])))
                            {
                                string conversionString = JalvirixConversion.CreateStringFromConversions(currBACObject.filterIDs, currBACObject.operationIDs, currSMObject.filterIDs, currSMObject.operationIDs, form.MAPIndex);

                                textBoxCell.Value = conversionString;
                                e.Text = "Enabled";
                            }
                            else
                            {
                                textBoxCell.Value = "";
                                e.Text = "-";
                            }
                            UpdateNeedSave("", e);
                        }
                    }
                    e.Handled = true;
                }
            };

            // For the initial display, the button reads "Enabled" when either side has filters or
            // operations or when the map index is not -1.
            if (this.mInternal._bacObjects[i].FilterIDs.Count != 0 || this.mInternal._bacObjects[i].OperationIDs.Count != 0 || this.mExternal._smObjects[i].filterIDs.Count != 0 || this.mExternal._smObjects[i].operationIDs.Count != 0 || mInternal._bacObjects[i].MapIndex != -1)
            {
                string conversionString = JalvirixConversion.CreateStringFromConversions(this.mInternal._bacObjects[i].FilterIDs, this.mInternal._bacObjects[i].OperationIDs, this.mExternal._smObjects[i].filterIDs, this.mExternal._smObjects[i].operationIDs, mInternal._bacObjects[i].MapIndex);

                dataGridViewTextCell.Value = conversionString;
                dataGridViewButtonCell.Value = "Enabled";
            }
            else
            {
                dataGridViewButtonCell.Value = "-";
            }

            row.Cells.Add(dataGridViewTextCell);
            row.Cells.Add(dataGridViewButtonCell);

            // On a virtual row the button is made read-only, so its conversions can only be shown,
            // not edited.
            if (mInternal._bacObjects[i].IsVirtual == true)
                dataGridViewButtonCell.ReadOnly = true;
        }

        /// <summary>
        /// Writes an edited row back into both lists. The first BACnet-column-count cells go to
        /// mInternal.SaveThisRow and the next SM-column-count cells go to mExternal.SaveThisRow,
        /// both with the object index taken from the first cell minus one. The cells are cloned
        /// with their values, so the protocol objects receive cells that are not part of the grid.
        /// The user's instance and active flag are then stored so that regeneration can restore
        /// them.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow dataGridViewRow = new DataGridViewRow();

            int _objectID = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;

            for (int i = 0; i < this.mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell col = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                col.Value = oldDataRow.Cells[i].Value;
                dataGridViewRow.Cells.Add(col);
            }

            this.mInternal.SaveThisRow(dataGridViewRow, _objectID);

            dataGridViewRow = new DataGridViewRow();

            for (int i = this.mInternal.GetInternalCols().Count; i < this.mInternal.GetInternalCols().Count + this.mExternal.GetExternalCols().Count; i++)
            {
                DataGridViewCell col = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                col.Value = oldDataRow.Cells[i].Value;
                dataGridViewRow.Cells.Add(col);
            }

            this.mExternal.SaveThisRow(dataGridViewRow, _objectID);

            StoreUserAddress(_objectID);
        }

        /// <summary>
        /// Records the object's instance as text, its active flag, and its signal index, unit and
        /// OU. In CUSTOM mode a second entry is added with the extra arguments -1 and true.
        /// GetBACInstanceFromSMUnit looks up exactly that flagged form, so only entries saved in
        /// CUSTOM mode can override a computed instance.
        /// </summary>
        private void StoreUserAddress(int idxConfig)
        {
            AddressesStorer.AddItem(mExternal._smObjects[idxConfig].signalSpecIndex, mInternal._bacObjects[idxConfig].BacInstance.ToString(), mInternal._bacObjects[idxConfig].Active, mExternal._smObjects[idxConfig].unitID, mExternal._smObjects[idxConfig].OUid);
            if (mInternal.instanceMode == BACInstanceMode.CUSTOM)
            {
                AddressesStorer.AddItem(mExternal._smObjects[idxConfig].signalSpecIndex, mInternal._bacObjects[idxConfig].BacInstance.ToString(), mInternal._bacObjects[idxConfig].Active, mExternal._smObjects[idxConfig].unitID, mExternal._smObjects[idxConfig].OUid, -1, true);
            }
        }

        /// <summary>
        /// Removes the entry at index from both lists, then renumbers every remaining object so
        /// that all four ID fields equal the new position. Example: deleting index 2 out of five
        /// objects turns old positions 3 and 4 into 2 and 3. Callers that delete several objects by
        /// configID therefore go from the highest down, as every caller here does, so IDs still
        /// waiting for deletion are not shifted first.
        /// </summary>
        public override void DeleteObject(int index)
        {
            this.mInternal._bacObjects.RemoveAt(index);
            this.mExternal._smObjects.RemoveAt(index);

            this.mInternal.objectsCount = this.mInternal._bacObjects.Count;
            this.mExternal.objectsCount = this.mExternal._smObjects.Count;

            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject bo = new BACNetSrvObject(mInternal._bacObjects[i]);
                bo.ConfigID = (short)i;
                bo.ExternalID = (short)i;
                mInternal._bacObjects[i] = bo;
            }

            for (int i = 0; i < mExternal._smObjects.Count; i++)
            {
                SMObject so = new SMObject(mExternal._smObjects[i]);
                so.configID = (short)i;
                so.externalID = (short)i;
                mExternal._smObjects[i] = so;
            }
        }

        /// <summary>
        /// A row backed by a fixed BACnet object cannot be removed. The two methods below report
        /// the virtual and general flags of the object at the same index.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            if (this.mInternal._bacObjects[index].IsFixed)
            {
                return false;
            }
            return true;
        }

        public override bool IsVirtualRow(int index)
        {
            if (this.mInternal._bacObjects[index].IsVirtual == true)
            {
                return true;
            }
            return false;
        }

        public override bool IsGeneralRow(int index)
        {
            if (this.mInternal._bacObjects[index].IsGeneral == true)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Rows whose SM device is not enabled get the disabled fore colour. The back colour is
        /// chosen separately in PopulateSignalsGridView.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            SMObject smObject = mExternal._smObjects[objectIndex];

            if (!mExternal.IsEnabledDevice(smObject))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            return Color.Black;
        }

        /*
         * Check if project is compliant with current internal and external protocol and parameters
         * If an error occurs, firstError will contain the index of first signal with the error
         */
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            // The checks run in a fixed order and stop at the first failure: minimum enabled
            // objects, BACnet parameters for the given DHCP setting, SM parameters, license, and
            // then per-signal duplicates. CheckObjects writes firstError only when it finds a
            // duplicate, so the caller must pass -1 in for a passing project to be recognised.
            errorMessage = "";
            //Check for minimum object active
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

            // The message filled in by CheckSMParams is passed back as is.
            if (!mExternal.CheckSMParams(out errorMessage))
            {
                error = ErrorCheckProject.GENERAL;
                return false;
            }

            // CheckLicense always returns true in this class, so this method never reports a
            // LICENSE error.
            if (!this.CheckLicense())
            {
                error = ErrorCheckProject.LICENSE;
                errorMessage = Properties.Resources.error_maxObjects + mInternal.maxObjects.ToString();
                return false;
            }

            errorMessage = this.CheckObjects(ref firstError);
            if (firstError == -1)//Check passed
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
        /// Looks only at active objects. GroupBy followed by Skip(1) yields every object after the
        /// first in its group, so a name used three times gives two hits, and firstError becomes
        /// the ConfigID of the second user. With generated names, a repeated Name alone is not an
        /// error; only objects that share both Name and Prefix are reported. A passing check
        /// returns "0" and leaves firstError untouched.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            List<BACNetSrvObject> bacnetObj = mInternal._bacObjects.Where(x => x.Active == true).ToList();

            IEnumerable<BACNetSrvObject> query = bacnetObj.GroupBy(s => s.Name).SelectMany(grp => grp.Skip(1));

            //Duplicated Bacnet name
            if (query.Any())
            {
                if (mInternal.autoBacName == true)
                {
                    // If every repeated name differs in Prefix, nothing is returned here and the
                    // ObjectID check below still runs.
                    IEnumerable<BACNetSrvObject> query2 = bacnetObj.GroupBy(s => new { s.Name, s.Prefix }).SelectMany(grp => grp.Skip(1));
                    if (query2.Any())
                    {
                        firstError = query2.ElementAt(0).ConfigID;
                        return "Duplicated BAC name";
                    }
                }
                else
                {
                    firstError = query.ElementAt(0).ConfigID;
                    return "Duplicated BAC name";
                }
            }

            // Take(1) reports at most one extra object per ObjectID group. Only the first of all
            // groups decides firstError.
            query = bacnetObj.GroupBy(s => s.ObjectID).SelectMany(grp => grp.Skip(1).Take(1));

            //Duplicated ObjectID
            if (query.Any())
            {
                firstError = query.ElementAt(0).ConfigID;
                return "Duplicated ObjectId";
            }

            return "0";
        }

        /// <summary>
        /// Removes filter and operation references whose ConversionIndex no longer fits the current
        /// mFilters or mOperations list. Example: with three filters left, any filter index of 3 or
        /// more is removed. Each list is walked from its end, so RemoveAt never shifts an entry
        /// that has not been checked yet. BACnet and SM objects are treated the same way and
        /// written back into their lists.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject bo = new BACNetSrvObject(mInternal._bacObjects[i]);
                for (int j = bo.FilterIDs.Count; j > 0; j--)
                {
                    if (bo.FilterIDs[j - 1].ConversionIndex > this.mFilters.Count - 1)
                    {
                        bo.FilterIDs.RemoveAt(j - 1);
                    }
                }

                for (int j = bo.OperationIDs.Count; j > 0; j--)
                {
                    if (bo.OperationIDs[j - 1].ConversionIndex > this.mOperations.Count - 1)
                    {
                        bo.OperationIDs.RemoveAt(j - 1);
                    }
                }

                mInternal._bacObjects[i] = bo;
            }

            for (int i = 0; i < mExternal._smObjects.Count; i++)
            {
                SMObject sm = new SMObject(mExternal._smObjects[i]);
                for (int j = sm.filterIDs.Count; j > 0; j--)
                {
                    if (sm.filterIDs[j - 1].ConversionIndex > this.mFilters.Count - 1)
                    {
                        sm.filterIDs.RemoveAt(j - 1);
                    }
                }

                for (int j = sm.operationIDs.Count; j > 0; j--)
                {
                    if (sm.operationIDs[j - 1].ConversionIndex > this.mOperations.Count - 1)
                    {
                        sm.operationIDs.RemoveAt(j - 1);
                    }
                }

                mExternal._smObjects[i] = sm;
            }
        }

        private bool CheckLicense()
        {
            //All the configurations are valid with any license
            return true;
        }

        /// <summary>
        /// Hides the instance discovery button, shows the current auto-name flag, and hooks the
        /// tab's auto-name and auto-enumeration events to this project. useDefaultName is set equal
        /// to autoBacName here, as it is whenever the checkbox changes.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            //Discover BACnet instance is removed
            control.b_autoEnumBacInstance.Visible = false;

            control.AutoBacNameEnabledChanged += new EventHandler(this.UpdateAutoBacName);
            control.cb_autoBacName.Checked = this.mInternal.autoBacName;
            control.AutoEnumRegister += this.AutoEnumRegister;
            this.mInternal.useDefaultName = this.mInternal.autoBacName;

            return control;
        }

        /// <summary>
        /// The sender carries the start index and increment, and the first event argument holds the
        /// selected grid cells. If mInternal accepts the enumeration, the new instance of each
        /// selected row is stored as a user address, using the row's first cell minus one as the
        /// object index. A rejected enumeration stores nothing and does not mark the project dirty.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            Common.AutoEnumStruct autoEnum = (Common.AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection cells = (DataGridViewSelectedCellCollection)e.Args[0];
            if (!this.mInternal.AutoEnumRegisters(autoEnum.StartIndex, autoEnum.Increment, cells, 0)) return;
            foreach (DataGridViewCell cell in cells)
                this.StoreUserAddress(Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1);
            this.UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Lets mInternal adjust trend logs and schedules after row edits. The checks stop at the
        /// first one that reports a change. So when trend logs change, schedules are not checked in
        /// the same call, and only the trend-log message is returned.
        /// </summary>
        public override bool RowModificationPostActions(out string changeMessage, Signals_Tab_Utils control = null)
        {
            changeMessage = "";

            if (mInternal._trendLogs.Count > 0 && mInternal.UpdateTrendLogsConfig(mInternal._trendLogs, mInternal._bacObjects))
            {
                changeMessage = Protocols.BAC.Internal.Resources.message_trendLogsModified;
                return true;
            }

            if (mInternal._schedules.Count > 0 && mInternal.UpdateSchedulesConfig(mInternal._schedules, mInternal._bacObjects))
            {
                changeMessage = Protocols.BAC.Internal.Resources.message_schedulesModified;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stores the checkbox state, then passes every object its generated name through
        /// SetThisBACName. The generated name is passed even when generation was turned off; in
        /// that case only the third argument differs, set to true.
        /// </summary>
        public void UpdateAutoBacName(object sender, EventArgs e)
        {
            CheckBox ctrl = (CheckBox)sender;

            this.mInternal.autoBacName = ctrl.Checked;
            mInternal.useDefaultName = mInternal.autoBacName;

            for (int i = 0; i < this.mInternal._bacObjects.Count; i++)
            {
                SMUnit unit = mExternal._unitList.Find(x => x.idx == mExternal._smObjects[i].unitID);
                if (ctrl.Checked)
                {
                    mInternal.SetThisBACName(i, GetBACNameFromIndex(unit, mExternal._smObjects[i].signalSpecIndex, mExternal._smObjects[i].OUid), false);
                }
                else
                {
                    mInternal.SetThisBACName(i, GetBACNameFromIndex(unit, mExternal._smObjects[i].signalSpecIndex, mExternal._smObjects[i].OUid), true);
                }
            }

            UpdateNeedSave(sender, e);     
        }

        /// <summary>
        /// Swaps the index values of two rows being moved. Cell 0 and the first SM cell, at
        /// mInternal.columnsCount, take the other row's cell 0 value, and the moving row's old
        /// number is written back as a string.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow dataGridViewRow, DataGridViewRow prevRow)
        {
            int ObjectID = Convert.ToInt32(dataGridViewRow.Cells[0].Value);
            dataGridViewRow.Cells[0].Value = prevRow.Cells[0].Value;
            dataGridViewRow.Cells[this.mInternal.columnsCount].Value = prevRow.Cells[0].Value;
            prevRow.Cells[0].Value = ObjectID.ToString();
            prevRow.Cells[this.mInternal.columnsCount].Value = ObjectID.ToString();
        }

        /// <summary>
        /// Hooks this project's handlers to the BACnet configuration form and prepares the form for
        /// embedding in a parent control, as a non-top-level window that fills its container. Each
        /// call adds the handlers again, so if GetInternalForm returns a form that already has
        /// them, every event would run them twice.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalBacnet form = (frmInternalBacnet)GetInternalForm();

            form.UpdateInfo += this.UpdateInfoInternal;
            form.ManageMultistateValues += this.ManageMultistateValues;
            form.ManageBinaryValues += this.ManageBinaryValues;
            form.ManageNotificationClass += this.ManageNotificationClass;
            form.ManageCalendars += this.ManageCalendars;
            form.ManageSchedulers += this.ManageSchedulers;
            form.ManageTrendLogs += this.ManageTrendLogs;
            form.ShowObjectsInfo += this.ShowObjectsInfo;

            form.InstanceModeChanged += this.InstanceModeChanged;
            form.SetInstanceModeEnabled(true);

            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;
            form.enabled_stateManager = false;

            return form;
        }

        /// <summary>
        /// The SM form reports unit edits through four events. AddRemoveUnit, ModifyUnit and
        /// InitializeUnits rebuild signals, while ModifyUnitNoUpdate only stores the unit.
        /// </summary>
        public override Form LoadExternalForm()
        {
            frmExternalSM form = (frmExternalSM)GetExternalForm();

            form.ModifyUnitNoUpdate += this.ModifyUnitNoUpdate;
            form.AddRemoveUnit += this.AddRemoveUnit;
            form.ModifyUnit += this.ModifyUnit;
            form.InitializeUnits += this.InitializeUnits;

            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;

            return form;
        }

        public override void LoadInternalConfigOptions(Control _form)
        {
            mInternal.LoadFormOptions((Form)_form);
        }

        /// <summary>
        /// The comm object passed here is the one stored by InitializeExternalComms, or null if
        /// that has not run yet.
        /// </summary>
        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalSM externalConfigForm = (frmExternalSM)_form;

            mExternal.LoadFormOptions(externalConfigForm, this._mComm);
        }

        /// <summary>
        /// Keeps the comm object for later option loading and gives the form the unit limit from
        /// the last license call, which is -1 if the license was not recognised.
        /// </summary>
        public override void InitializeExternalComms(SelroTor.V6CommObject commObject, Control _form)
        {
            frmExternalSM externalConfigForm = (frmExternalSM)_form;
            this._mComm = commObject;

            externalConfigForm.InitializeComms(this._mComm);
            externalConfigForm.InitializeLicense(mExternal.maxUnits);
        }

        /// <summary>
        /// Removes up to two trailing line-end characters, then routes the line by its first
        /// character: a line starting with "0" goes to the BACnet parser, and every other line goes
        /// to the SM parser. Any exception is logged and reported to the caller as id -1 and value
        /// -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            try
            {
                if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);
                // Only runs when a second line end is left, for example "\r\n". One character is
                // cut here.
                if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);

                if (line.StartsWith("0"))
                {
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id, ref optParam);
                }
                else
                {
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id, true);
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Column index 2 stands for the BACnet value column and builds a BACnet write line with
        /// the given priority, 16 by default. Any other column builds an SM write line, which
        /// receives no priority. Errors are logged and give an empty string.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string updLine = "";
            try
            {
                if (columnIndex == 2)
                {
                    updLine = mInternal.CreateInternalUpdateValueLine(value, id, priority);
                }
                else
                {
                    updLine = mExternal.CreateExternalUpdateValueLine(value, id);
                }

                return updLine;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + e.Message);
                return "";
            }
        }

        /// <summary>
        /// The same column rule applies to read requests: column 2 asks the BACnet side and every
        /// other column asks the SM side.
        /// </summary>
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            string askLine;
            try
            {
                if (columnIndex == 2)
                {
                    askLine = mInternal.CreateInternalAskValueLine(objConfigID);
                }
                else
                {
                    askLine = mExternal.CreateExternalAskValueLine(objConfigID);
                }

                return askLine;
            }
            catch (Exception e)
            {

                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Returns both read requests for one object, BACnet first and SM second. If either throws,
        /// both entries are returned empty.
        /// </summary>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                return new string[2] { mInternal.CreateInternalAskValueLine(objConfigID), mExternal.CreateExternalAskValueLine(objConfigID) };
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return new string[2] { "", "" };
            }
        }

        /// <summary>
        /// Write permission is decided separately by each protocol object for the object at the
        /// given index.
        /// </summary>
        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        /// <summary>
        /// Fills the project signals from the rows of an imported spreadsheet grid
        /// </summary>
        /// <param name="dgv_excel">the grid that contains the data</param>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            // Snapshots both lists first so that a failure partway through can restore them. With
            // addSignals the imported rows are appended after the current objects; otherwise both
            // lists are emptied and rebuilt from the rows. row tracks the row being processed for
            // the error message. It is the plain index when appending, the index plus one (for the
            // header) when replacing, and -1 if the failure comes before any row.
            int row = -1;
            mInternal._bacObjectsForRestore = new List<BACNetSrvObject>();
            mInternal._bacObjectsForRestore = mInternal._bacObjects.ToList();

            mExternal._smObjectsForRestore = new List<SMObject>();
            mExternal._smObjectsForRestore = mExternal._smObjects.ToList();

            try
            {
                if (addSignals)//Add new signals
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        row = i;
                        bool isVirtual = false;
                        bool isGeneral = false;

                        // A unit cell reading "-" makes the row virtual, and no imported row is
                        // created as general. An empty unit cell makes ToString on its null value
                        // throw, which leads to the restore path.
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-") isVirtual = true;

                        // Each new BACnet object takes objectsCount as its position, and the
                        // counter rises after every add so the next row gets the next position.
                        // The SM object is read from the same row, starting at the first SM
                        // column.
                        BACNetSrvObject newObjBAC = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, this.mInternal.objectsCount, isVirtual, isGeneral);
                        this.mInternal._bacObjects.Add(newObjBAC);
                        this.mInternal.objectsCount++;

                        //SMnet
                        SMObject newObjSM = new SMObject(mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isVirtual));


                        this.mExternal._smObjects.Add(newObjSM);
                        this.mExternal.objectsCount += 1;
                    }
                }
                else
                {
                    // In replace mode both lists and counters start from zero, so the imported
                    // rows take positions 0, 1, 2 and so on.
                    mInternal._bacObjects.Clear();
                    mExternal._smObjects.Clear();

                    this.mInternal.objectsCount = 0;
                    this.mExternal.objectsCount = 0;

                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        row = i + 1;//Header

                        bool isVirtual = false;
                        bool isGeneral = false;

                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-") isVirtual = true;

                        BACNetSrvObject newObjBAC = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, this.mInternal.objectsCount, isVirtual, isGeneral);
                        this.mInternal._bacObjects.Add(newObjBAC);
                        this.mInternal.objectsCount++;

                        //SMnet
                        SMObject newObjSM = new SMObject(mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isVirtual));

                        this.mExternal._smObjects.Add(newObjSM);
                        this.mExternal.objectsCount += 1;

                    }
                }

                // The counters are re-synced from the list lengths whatever the increments above
                // produced.
                this.mInternal.objectsCount = this.mInternal._bacObjects.Count;
                this.mExternal.objectsCount = this.mExternal._smObjects.Count;

                // The grid is refreshed only on success, and the snapshots are cleared afterwards.
                this.UpdateSignalsGridView("", new EventArgs());
                mInternal._bacObjectsForRestore.Clear();
                mExternal._smObjectsForRestore.Clear();
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);

                if (row == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + row.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                // On failure, copies of the snapshots are put back and the counters re-synced. No
                // grid refresh is raised on this path.
                mInternal._bacObjects = mInternal._bacObjectsForRestore.ToList();
                mExternal._smObjects = mExternal._smObjectsForRestore.ToList();

                this.mInternal.objectsCount = this.mInternal._bacObjects.Count;
                this.mExternal.objectsCount = this.mExternal._smObjects.Count;

                mInternal._bacObjectsForRestore.Clear();
                mExternal._smObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Checks an imported row in two parts, cloning the cells with their values and clearing
        /// ReadOnly on the clones. The SM check and the conversion check run only when the BACnet
        /// result is not ERROR. RowValidation values are compared with &gt;, so a later enum value
        /// counts as more severe. The SM result wins with its message if it is above the BACnet
        /// result; the conversion result wins if it is above the SM result. Otherwise the BACnet
        /// result and message are returned.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation check = RowValidation.OK;

            DataGridViewRow internalRow = new DataGridViewRow();

            for (int i = 0; i < this.mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell col = (DataGridViewCell)row.Cells[i].Clone();
                col.Value = row.Cells[i].Value;
                internalRow.Cells.Add(col);
                col.ReadOnly = false;
            }

            int col3;
            check = this.mInternal.CheckThisExcelRow(internalRow, out errorMessage, out col3);

            if (check != RowValidation.ERROR)
            {
                internalRow = new DataGridViewRow();

                for (int i = this.mInternal.GetInternalCols().Count; i < this.mInternal.GetInternalCols().Count + this.mExternal.GetExternalCols().Count; i++)
                {
                    DataGridViewCell col = (DataGridViewCell)row.Cells[i].Clone();
                    col.Value = row.Cells[i].Value;
                    internalRow.Cells.Add(col);
                    col.ReadOnly = false;
                }
                
                string extErrorMessage;
                RowValidation extCheck = this.mExternal.CheckThisExcelRow(internalRow, out extErrorMessage);

                //In case the external value reports a higher error, the message is changed.
                if (extCheck > check)
                {
                    errorMessage = extErrorMessage;
                    return extCheck;
                }

                //In case the conversions have invalid values
                RowValidation convCheck = CheckConversionRowIntegrity(row, mInternal._MAPTables);
                if (convCheck > extCheck)
                {
                    return convCheck;
                }
            }

            return check;
        }

        //Eventhandlers for connection and forms

        #region InternalEventHandlers
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            // mInternal decides, through the two ref flags, whether the change needs saving and
            // whether the grid must be rebuilt. This handler only raises the matching events.
            bool updateNeedSave = false;
            bool updateSignalsGridView = false;

            this.mInternal.UpdateInfoInternal(sender, e, ref updateNeedSave, ref updateSignalsGridView);

            if (updateNeedSave)
                this.UpdateNeedSave(sender, e);

            if (updateSignalsGridView)
                this.UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Each of these handlers opens the matching editor inside mInternal. None of them marks
        /// the project dirty here.
        /// </summary>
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
        /// The object information dialog is modal, centred on its parent, and disposed when it
        /// closes.
        /// </summary>
        private void ShowObjectsInfo(object sender, EventArgs e)
        {
            using (var form = new frmObjectsInfo(mInternal))
            {
                form.StartPosition = FormStartPosition.CenterParent;
                ((Form)form).ShowDialog();
            }
        }

        /// <summary>
        /// The form sends the new BACInstanceMode as the sender, so the sender must be that enum
        /// value boxed. The mode is stored before UpdateSignalsWithReadMode runs, because
        /// GetBACInstanceFromSMUnit reads it.
        /// </summary>
        private void InstanceModeChanged(object sender, EventArgs e)
        {
            BACInstanceMode mode = (BACInstanceMode)sender;
            mInternal.instanceMode = mode;

            UpdateSignalsWithReadMode();

            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Switching to FIXED replaces the address store, dropping every saved instance and active
        /// flag, and recomputes every instance. Switching to CUSTOM keeps stored values and
        /// existing instances and only refreshes the grid.
        /// </summary>
        private void UpdateSignalsWithReadMode()
        {
            switch (mInternal.instanceMode)
            {
                case (BACInstanceMode.FIXED):
                    this.AddressesStorer = new StoredHvacAddresses();
                    ChangeObjectAddresses();
                    break;
                case (BACInstanceMode.CUSTOM):
                    break;
            }

            UpdateSignals(null, new EventArgs());
        }

        /// <summary>
        /// Recomputes the instance of every object from its unit, signal index and OU, and sends
        /// each new value to the grid's instance column. The row is addressed by the object's
        /// ConfigID, which relies on list position and ConfigID agreeing. Example: unit idx 0 with
        /// signal 12 gets 101, an OU signal gets its OU index, and broadcast signals get the fixed
        /// general values.
        /// </summary>
        private void ChangeObjectAddresses()
        {
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject currObj = new BACNetSrvObject(mInternal._bacObjects[i]);
                SMObject currSMObj = new SMObject(mExternal._smObjects[i]);
                SMUnit unit = mExternal._unitList.Find(x => x.idx == mExternal._smObjects[i].unitID);

                currObj.BacInstance = GetBACInstanceFromSMUnit(unit, currSMObj.signalSpecIndex, currSMObj.OUid);
                mInternal._bacObjects[i] = currObj;
                this.UpdateThisSignalGridView(new CellModificationModel()
                {
                    ColIndex = this.mInternal.COL_BACID,
                    NewValue = currObj.BacInstance.ToString(),
                    ObjIndex = -1,//ViewIndex of the unit
                    RowIndex = currObj.ConfigID
                }, new EventArgs());
            }
        }

        #endregion
        #region ExternalEventHandlers
        /// <summary>
        /// Handles the enable checkbox of one unit. The sender is the edited unit, Args[0] is its
        /// position in _unitList, Args[1] says whether to refresh the grid, and Args[2] says
        /// whether to mark the project dirty; Args[2] is read only when the unit is unchanged. The
        /// old OU index and enabled state are read before the unit is replaced, since the
        /// comparisons below need both the old and the new values.
        /// </summary>
        private void AddRemoveUnit(object sender, EventArgs e)
        {
            MyEventArgs evt = (MyEventArgs)e;

            SMUnit unit = new SMUnit((SMUnit)sender);
            int currentUnit = (int)evt.Args[0];
            bool updateSignals = (bool)evt.Args[1];
            bool needSave = (bool)evt.Args[2];

            int oldOUIndex = mExternal._unitList[currentUnit].outdoorUnit;
            int newOUIndex = unit.outdoorUnit;

            bool oldStatus = mExternal._unitList[currentUnit].enabled;
            bool newStatus = unit.enabled;

            if (JalvirixSM.SMUnitsEqual(unit, mExternal._unitList[currentUnit]))
            {
                if (updateSignals == true && needSave == true)
                {
                    this.UpdateSignalsGridView("", e);
                    this.UpdateNeedSave("", e);
                }

                return;
            }

            // The new unit is stored before any signal work, because DeleteUnitSignals,
            // UpdateOUSignals and CreateUnitSignals read its state from _unitList. Disabling
            // deletes the unit's block and then its OU signal if no other enabled unit uses that
            // OU. Enabling adds the OU signal if needed and then the unit block. A change that
            // keeps the unit enabled only stores it.
            mExternal._unitList[currentUnit] = unit;

            //No signals saving changes... This is an if/else with the state of the enabled unit. Only called on checkbox change unit state
            if (!mExternal._unitList[currentUnit].enabled)
            {
                DeleteUnitSignals(mExternal._unitList[currentUnit]);
                UpdateOUSignals(oldOUIndex, newOUIndex, currentUnit);
            }
            else if (newStatus && !oldStatus)
            {
                UpdateOUSignals(oldOUIndex, newOUIndex, currentUnit);
                CreateUnitSignals(mExternal._unitList[currentUnit]);//Recreate signals
            }

            // After deletes and inserts, both counters are re-synced from the list lengths so the
            // grid builds the right number of rows.
            this.mInternal.objectsCount = this.mInternal._bacObjects.Count;
            this.mExternal.objectsCount = this.mExternal._smObjects.Count;

            if (updateSignals == true)
            {
                this.UpdateSignalsGridView("", e);
                this.UpdateNeedSave("", e);
            }

        }

        /// <summary>
        /// An edit to an enabled unit deletes its whole block, moves the OU signal if the outdoor
        /// unit changed, and generates a new block for the new type and options. Active flags and
        /// CUSTOM instances return through the address lookups in CreateSMBacNetObject. An
        /// unchanged unit returns before anything is marked dirty.
        /// </summary>
        private void ModifyUnit(object sender, EventArgs e)
        {
            MyEventArgs evt = (MyEventArgs)e;

            SMUnit unit = new SMUnit((SMUnit)sender);
            int currentUnit = (int)evt.Args[0];
            bool updateSignals = (bool)evt.Args[1];

            int oldOUIndex = mExternal._unitList[currentUnit].outdoorUnit;
            int newOUIndex = unit.outdoorUnit;

            if (JalvirixSM.SMUnitsEqual(unit, mExternal._unitList[currentUnit]))
            {
                return;
            }

            mExternal._unitList[currentUnit] = unit;

            // A disabled unit is stored without touching signals, and this return also skips
            // UpdateNeedSave.
            if (!unit.enabled)
            {
                return;
            }

            DeleteUnitSignals(mExternal._unitList[currentUnit]);
            UpdateOUSignals(oldOUIndex, newOUIndex, currentUnit);
            CreateUnitSignals(mExternal._unitList[currentUnit]);


            this.mInternal.objectsCount = this.mInternal._bacObjects.Count;
            this.mExternal.objectsCount = this.mExternal._smObjects.Count;

            if (updateSignals == true)
            {
                this.UpdateSignalsGridView("", e);
            }
            this.UpdateNeedSave("", e);
        }

        /// <summary>
        /// Replaces the unit list with a copy of the form's list and rebuilds every unit and OU
        /// signal from scratch. Only broadcast signals, whose unitID and OUid are both -1, are
        /// kept. RecreateSignals also calls this with the current unit list as the sender.
        /// </summary>
        private void InitializeUnits(object sender, EventArgs e)
        {
            List<SMUnit> newUnitList = (List<SMUnit>)sender;
            mExternal._unitList = newUnitList.ToList();

            // Deletion runs from the highest configID down, because DeleteObject renumbers every
            // object after the one it removes.
            List<SMObject> unitSigs = mExternal._smObjects.Where(x => x.unitID != -1 || x.OUid != -1).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (var obj in unitSigs)
            {
                DeleteObject(obj.configID);
            }

            // OU signals are created before the unit blocks. CalculteIdToInsert counts OU signals
            // (unitID -1) as lower than any unit, so each unit block lands after them. Only
            // enabled units get a block.
            InitializeOUSignals();

            foreach (SMUnit unit in mExternal._unitList)
            {
                if (unit.enabled)
                {
                    CreateUnitSignals(unit);
                    this.mInternal.objectsCount = this.mInternal._bacObjects.Count;
                    this.mExternal.objectsCount = this.mExternal._smObjects.Count;
                }
            }
            this.UpdateSignalsGridView("", e);
            this.UpdateNeedSave("", e);
        }

        /// <summary>
        /// Rebuilds the broadcast block in place by deleting all broadcast signals and inserting
        /// them again at CalculteIdToInsertBroadcast. It then re-syncs the counters, marks the
        /// project dirty and refreshes the grid.
        /// </summary>
        private void InitializeBroadcastSignals()
        {
            DeleteBroadcastSignals();
            CreateBroadcastSignals();

            this.mInternal.objectsCount = this.mInternal._bacObjects.Count;
            this.mExternal.objectsCount = this.mExternal._smObjects.Count;

            this.UpdateNeedSave("", new EventArgs());
            this.UpdateSignalsGridView("", new EventArgs());
        }

        /// <summary>
        /// Follows the same pattern as CreateUnitSignals: shift existing config IDs to open a gap
        /// of GetSignalsToAddBroadcast entries, create the objects inside the gap, then sort both
        /// lists so that position equals config ID. With the insertion point at 0, every existing
        /// object moves up by 8.
        /// </summary>
        public void CreateBroadcastSignals()
        {
            int configStart = this.CalculteIdToInsertBroadcast;

            int addsignalsToAdd = GetSignalsToAddBroadcast();

            this.mInternal.IncrementIdxConfig(configStart - 1, addsignalsToAdd);//configStart is position to add, Decrement 1 as we are checking greater objects
            this.mExternal.IncrementIdxConfig(configStart - 1, addsignalsToAdd);

            CreateSignalsWithParamsBroadcast(configStart);

            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
            mExternal._smObjects = mExternal._smObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Fixed at 8, one for each object created in CreateSignalsWithParamsBroadcast; the two
        /// must change together.
        /// </summary>
        private int GetSignalsToAddBroadcast()
        {
            int signals = 0;

            signals += 8;

            return signals;
        }

        /// <summary>
        /// Broadcast signals are the SM objects with neither a unit nor an OU. They are removed
        /// from the highest configID down, for the renumbering reason given in DeleteObject.
        /// </summary>
        private void DeleteBroadcastSignals()
        {
            List<SMObject> unitSigs = mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid == -1).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (var obj in unitSigs)
            {
                DeleteObject(obj.configID);
            }
        }

        #endregion

        //Facility methods

        private void ModifyUnitNoUpdate(object sender, EventArgs e)
        {
            // Stores a unit edit without touching signals or the grid. The project is marked dirty
            // only when the unit differs from the stored one.
            MyEventArgs evt = (MyEventArgs)e;

            SMUnit unit = new SMUnit((SMUnit)sender);
            int currentUnit = (int)evt.Args[0];

            if (JalvirixSM.SMUnitsEqual(unit, mExternal._unitList[currentUnit]))
            {
                return;
            }

            mExternal._unitList[currentUnit] = unit;

            this.UpdateNeedSave("", e);
        }

        /// <summary>
        /// Selects signals by unitID only, so the unit's OU signal (unitID -1) stays;
        /// UpdateOUSignals handles it.
        /// </summary>
        private void DeleteUnitSignals(SMUnit unit)
        {
            int unitIndex = unit.idx;

            List<SMObject> unitSigs = mExternal._smObjects.Where(x => x.unitID == unitIndex).ToList().OrderByDescending(x => x.configID).ToList();

            foreach (var obj in unitSigs)
            {
                DeleteObject(obj.configID);
            }
        }

        public void CreateUnitSignals(SMUnit unit)
        {
            // Example: an IU block inserted at 20 needs 30 objects. The shift is called with 19
            // and 30, moving the existing objects from 20 up to 50 and above.
            // CreateSignalsWithParams fills 20 to 49, and the sort restores position equal to
            // config ID.
            int configStart = this.CalculteIdToInsert(unit.idx);

            int addsignalsToAdd = GetSignalsToAdd(unit);

            this.mInternal.IncrementIdxConfig(configStart - 1, addsignalsToAdd);//configStart is position to add, Decrement 1 as we are checking greater objects
            this.mExternal.IncrementIdxConfig(configStart - 1, addsignalsToAdd);

            CreateSignalsWithParams(unit, configStart);

            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
            mExternal._smObjects = mExternal._smObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Creates one unit's BACnet objects, then its SM objects, both starting at configID, or at
        /// the current list count when it is -1. The two passes make the same sequence of type
        /// checks, so the nth BACnet object and the nth SM object of the block share a config ID. A
        /// signal added, removed or reordered on one side must be mirrored on the other, and in
        /// GetSignalsToAdd, GetBACNameFromIndex, GetBACInstanceFromSMUnit and GetAllowedValues.
        /// </summary>
        private void CreateSignalsWithParams(SMUnit unit, int configID = -1)
        {
            int i;
            if (configID == -1)
            {
                i = this.mInternal._bacObjects.Count;
            }
            else
            {
                i = configID;
            }

            //On/Off
            if (unit.type != SmUnitType.ERV)
            {
                // After the object type come the default enabled flag, the units (-1 for none),
                // the state-text index and the virtual flag, then optionally the general flag, the
                // conversion ID and inversion. Each state index equals an id created in
                // InitializeStateTexts for that kind of object: binary 2 is Off/On and binary 3 is
                // the swing texts, while multistate 0 is the modes and multistate 2 the unit
                // types. Analog objects pass 255.
                CreateSMBacNetObject(unit, SIG_BAC_SM_ONOFF_S, -1, i++, BacnetType.BI, true, -1, 2, false);
                CreateSMBacNetObject(unit, SIG_BAC_SM_ONOFF_C, -1, i++, BacnetType.BO, true, -1, 2, false);

                //Mode
                if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
                {
                    CreateSMBacNetObject(unit, SIG_BAC_SM_MODE_IUAHU_S, -1, i++, BacnetType.MI, true, -1, 0, false);
                }
                else if (unit.type == SmUnitType.HE)
                {
                    CreateSMBacNetObject(unit, SIG_BAC_SM_MODE_HE_S, -1, i++, BacnetType.MI, true, -1, 0, false);
                }
                else if (unit.type == SmUnitType.EHS || unit.type == SmUnitType.ERV_PLUS)
                {
                    CreateSMBacNetObject(unit, SIG_BAC_SM_MODE_EHSERVPLUS_S, -1, i++, BacnetType.MI, true, -1, 0, false);
                }
                else if (unit.type == SmUnitType.CHILLER)
                {
                    CreateSMBacNetObject(unit, SIG_BAC_SM_MODE_CHL_S, -1, i++, BacnetType.MI, true, -1, 0, false);
                }

                if (unit.type == SmUnitType.IU)
                {
                    // The mode commands pass conversion ID 0 and the fan-speed command passes 1.
                    // These are the ids of the two remappings created in InitializeConversions.
                    CreateSMBacNetObject(unit, SIG_BAC_SM_MODE_IUAHU_C, -1, i++, BacnetType.MO, true, -1, 0, false, false, 0);
                }
                else if (unit.type == SmUnitType.AHU)
                {
                    CreateSMBacNetObject(unit, SIG_BAC_SM_MODE_IUAHU_C, -1, i++, BacnetType.MO, true, -1, 0, false, false, 0);
                }
                else if (unit.type == SmUnitType.HE)
                {
                    CreateSMBacNetObject(unit, SIG_BAC_SM_MODE_HE_C, -1, i++, BacnetType.MO, true, -1, 0, false, false, 0);
                }
                else if (unit.type == SmUnitType.EHS || unit.type == SmUnitType.ERV_PLUS)
                {
                    CreateSMBacNetObject(unit, SIG_BAC_SM_MODE_EHSERVPLUS_C, -1, i++, BacnetType.MO, true, -1, 0, false, false, 0);
                }
                else if (unit.type == SmUnitType.CHILLER)
                {
                    CreateSMBacNetObject(unit, SIG_BAC_SM_MODE_CHL_C, -1, i++, BacnetType.MO, true, -1, 0, false, false, 0);
                }
            }

            //Setpoint
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || (unit.type == SmUnitType.EHS && unit.tempSensor == SmTempSensor.ENABLED))
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_SETPOINT_S, -1, i++, BacnetType.AI, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
                CreateSMBacNetObject(unit, SIG_BAC_SM_SETPOINT_C, -1, i++, BacnetType.AO, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }

            //Fan Speed and Vane
            if (unit.type == SmUnitType.IU)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_FANSPEED_S, -1, i++, BacnetType.MI, true, -1, 1, false);
                CreateSMBacNetObject(unit, SIG_BAC_SM_FANSPEED_C, -1, i++, BacnetType.MO, true, -1, 1, false, false, 1);
                CreateSMBacNetObject(unit, SIG_BAC_SM_AIRDIRECTIONUD_S, -1, i++, BacnetType.BI, true, -1, 3, false);
            
                CreateSMBacNetObject(unit, SIG_BAC_SM_AIRDIRECTIONUD_C, -1, i++, BacnetType.BO, true, -1, 3, false);

            }


            //Room Temperature
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || (unit.type == SmUnitType.EHS && unit.tempSensor == SmTempSensor.ENABLED))
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_ROOMTEMP, -1, i++, BacnetType.AI, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }

            //Discharge setpoint temperature
            if (unit.type == SmUnitType.IU)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_S, -1, i++, BacnetType.AI, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
                CreateSMBacNetObject(unit, SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_C, -1, i++, BacnetType.AO, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }
            else if (unit.type == SmUnitType.AHU)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_S, -1, i++, BacnetType.AI, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
                CreateSMBacNetObject(unit, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_C, -1, i++, BacnetType.AO, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }

            if (unit.type == SmUnitType.IU)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_S, -1, i++, BacnetType.AI, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
                CreateSMBacNetObject(unit, SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_C, -1, i++, BacnetType.AO, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }
            else if (unit.type == SmUnitType.AHU)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_S, -1, i++, BacnetType.AI, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
                CreateSMBacNetObject(unit, SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_C, -1, i++, BacnetType.AO, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }

            //Discharge current temperature
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_DISCH_SETPOINT_CURRTEMP, -1, i++, BacnetType.AI, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }


            //Unit Error Code
            CreateSMBacNetObject(unit, SIG_BAC_SM_UNITERRORCODE, -1, i++, BacnetType.AI, true, 95, 255, false);

            //Error Slave and Chiller in Error
            if (unit.type == SmUnitType.CHILLER)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_ERROR_SLAVE_CHILLER, -1, i++, BacnetType.AI, true, 95, 255, false);
                CreateSMBacNetObject(unit, SIG_BAC_SM_SLAVE_CHILLER_INERROR, -1, i++, BacnetType.AI, true, 95, 255, false);
            }

            //Filter status
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_FILTERSIGN, -1, i++, BacnetType.BI, true, -1, 4, false);
            }
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_FILTERRESET, -1, i++, BacnetType.BO, true, -1, 5, false);
            }

            //Comm Status
            CreateSMBacNetObject(unit, SIG_BAC_SM_COMMSTATUS, -1, i++, BacnetType.MI, true, -1, 7, false);

            //Restriction Status
            CreateSMBacNetObject(unit, SIG_BAC_SM_RCRESTRICTION_S, -1, i++, BacnetType.BI, true, -1, 6, false);
            CreateSMBacNetObject(unit, SIG_BAC_SM_RCRESTRICTION_C, -1, i++, BacnetType.BO, true, -1, 6, false);

            //Buzzer Sound
            if (unit.type == SmUnitType.IU)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_BUZZERSOUND, -1, i++, BacnetType.BO, true, -1, 7, false);
            }
            //Unit type
            CreateSMBacNetObject(unit, SIG_BAC_SM_UNIT_TYPE, -1, i++, BacnetType.MI, true, -1, 2, false);

            //HotWater
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_HOTWATER_ONOFF_S, -1, i++, BacnetType.BI, true, -1, 2, false);
                CreateSMBacNetObject(unit, SIG_BAC_SM_HOTWATER_ONOFF_C, -1, i++, BacnetType.BO, true, -1, 2, false);
            }

            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_HOTWATER_MODE_HEHT_S, -1, i++, BacnetType.MI, true, -1, 3, false);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_HOTWATER_MODE_EHS_S, -1, i++, BacnetType.MI, true, -1, 4, false);
            }

            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_HOTWATER_MODE_HEHT_C, -1, i++, BacnetType.MO, true, -1, 3, false);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_HOTWATER_MODE_EHT_C, -1, i++, BacnetType.MO, true, -1, 4, false);
            }

            if (unit.type == SmUnitType.HE)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_HOTWATER_SETPOINT_HE_S, -1, i++, BacnetType.AI, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }
            else if (unit.type == SmUnitType.HT)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_HOTWATER_SETPOINT_HT_S, -1, i++, BacnetType.AI, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_HOTWATER_SETPOINT_EHS_S, -1, i++, BacnetType.AI, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }

            if (unit.type == SmUnitType.HE)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_HOTWATER_SETPOINT_HE_C, -1, i++, BacnetType.AO, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }
            else if (unit.type == SmUnitType.HT)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_HOTWATER_SETPOINT_HT_C, -1, i++, BacnetType.AO, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_HOTWATER_SETPOINT_EHS_C, -1, i++, BacnetType.AO, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }

            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_HOTWATER_CURRTEMP, -1, i++, BacnetType.AI, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }

            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_WATERIN_TEMP, -1, i++, BacnetType.AI, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }

            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_WATEROUT_TEMP, -1, i++, BacnetType.AI, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }

            if (unit.type == SmUnitType.HE)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_WATEROUT_SETPOINT_HE_S, -1, i++, BacnetType.AI, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }
            else if (unit.type == SmUnitType.HT)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_WATEROUT_SETPOINT_HT_S, -1, i++, BacnetType.AI, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_WATEROUT_SETPOINT_EHS_S, -1, i++, BacnetType.AI, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }
            else if (unit.type == SmUnitType.CHILLER)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_S, -1, i++, BacnetType.AI, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }

            if (unit.type == SmUnitType.HE)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_WATEROUT_SETPOINT_HE_C, -1, i++, BacnetType.AO, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }
            else if (unit.type == SmUnitType.HT)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_WATEROUT_SETPOINT_HT_C, -1, i++, BacnetType.AO, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_WATEROUT_SETPOINT_EHS_C, -1, i++, BacnetType.AO, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }
            else if (unit.type == SmUnitType.CHILLER)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_C, -1, i++, BacnetType.AO, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
                CreateSMBacNetObject(unit, SIG_BAC_SM_WATEROUT_AVERAGE_TEMP, -1, i++, BacnetType.AI, true, SIG_BAC_SM_VENT_MODE_S, 255, false);
            }

            // ERV Signals
            if (unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_VENT_ONOFF_S, -1, i++, BacnetType.BI, true, -1, 2, false);
                CreateSMBacNetObject(unit, SIG_BAC_SM_VENT_ONOFF_C, -1, i++, BacnetType.BO, true, -1, 2, false);
                CreateSMBacNetObject(unit, SIG_BAC_SM_VENT_MODE_S, -1, i++, BacnetType.MI, true, -1, 5, false);
                CreateSMBacNetObject(unit, SIG_BAC_SM_VENT_MODE_C, -1, i++, BacnetType.MO, true, -1, 5, false);
                CreateSMBacNetObject(unit, SIG_BAC_SM_VENT_FANSPEED_S, -1, i++, BacnetType.MI, true, -1, 6, false);
                CreateSMBacNetObject(unit, SIG_BAC_SM_VENT_FANSPEED_C, -1, i++, BacnetType.MO, true, -1, 6, false);
            }

            //Signals that only apply to IU type
            if (unit.type == SmUnitType.IU)
            {
                CreateSMBacNetObject(unit, SIG_BAC_SM_WINDFREE_S, -1, i++, BacnetType.BI, true, -1, 2, false);
                CreateSMBacNetObject(unit, SIG_BAC_SM_WINDFREE_C, -1, i++, BacnetType.BO, true, -1, 2, false);

                CreateSMBacNetObject(unit, SIG_BAC_SM_AIRCLEAN_S, -1, i++, BacnetType.BI, true, -1, 2, false);
                CreateSMBacNetObject(unit, SIG_BAC_SM_AIRCLEAN_C, -1, i++, BacnetType.BO, true, -1, 2, false);

                CreateSMBacNetObject(unit, SIG_BAC_SM_360CST_S, -1, i++, BacnetType.MI, true, -1, 1, false);
                CreateSMBacNetObject(unit, SIG_BAC_SM_360CST_C, -1, i++, BacnetType.MO, true, -1, 1, false);
            }


            //SMNET
            if (configID == -1)
            {
                // The SM pass restarts at the same config ID as the BACnet pass, so each SM object
                // gets the config ID of its BACnet partner.
                i = this.mExternal._smObjects.Count;
            }
            else
            {
                i = configID;
            }

            //On/Off
            if (unit.type != SmUnitType.ERV)
            {
                // The first argument reads i before i++ advances it, so both ID arguments get the
                // same value (for example 20 and 20) and i becomes 21. Next come the unit index,
                // false for general, enabled, and then true for status objects and false for
                // commands. The seventh argument is a group number (0 on/off, 1 mode, 2 setpoint
                // and so on), the eighth is the same signal index the BACnet pass used for this
                // position, and the ninth is the OU index.
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, 0, 0, -1, -1);
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, 0, 1, -1, -1);

                //Mode
                if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
                {
                    this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, 1, 2, -1, 0, true);
                }
                else if (unit.type == SmUnitType.HE)
                {
                    this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, 1, 3, -1, 0, true);
                }
                else if (unit.type == SmUnitType.EHS || unit.type == SmUnitType.ERV_PLUS)
                {
                    this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, 1, 4, -1, 0, true);
                }
                else if (unit.type == SmUnitType.CHILLER)
                {
                    this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, 1, 5, -1, 0, true);
                }

                // The mode command is skipped here for HT units; the BACnet pass has no HT branch
                // for it either, so the two sides stay in step.
                if (unit.type != SmUnitType.HT)
                {
                    if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
                    {
                        this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, 1, 6, -1, -1);
                    }
                    else if (unit.type == SmUnitType.HE)
                    {
                        this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, 1, 7, -1, -1);
                    }
                    else if (unit.type == SmUnitType.EHS || unit.type == SmUnitType.ERV_PLUS)
                    {
                        this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, 1, 8, -1, -1);
                    }
                    else if (unit.type == SmUnitType.CHILLER)
                    {
                        this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, 1, 9, -1, -1);
                    }
                }
            }

            //Setpoint
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || (unit.type == SmUnitType.EHS && unit.tempSensor == SmTempSensor.ENABLED))
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, 2, SIG_BAC_SM_SETPOINT_S, -1, -1);
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, 2, SIG_BAC_SM_SETPOINT_C, -1, -1);
            }

            //Fan speed and Vane
            if (unit.type == SmUnitType.IU)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, 3, SIG_BAC_SM_FANSPEED_S, -1, 1, true);//PV type IU
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, 3, SIG_BAC_SM_FANSPEED_C, -1, -1);
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, 4, SIG_BAC_SM_AIRDIRECTIONUD_S, -1, -1);
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, 4, SIG_BAC_SM_AIRDIRECTIONUD_C, -1, -1);
            }

            //Room Temperature
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || (unit.type == SmUnitType.EHS && unit.tempSensor == SmTempSensor.ENABLED))
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, 5, SIG_BAC_SM_ROOMTEMP, -1, -1);
            }

            //Disch Setpoint Cool
            if (unit.type == SmUnitType.IU)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, 6, SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_S, -1, -1);
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, 6, SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_C, -1, -1);
            }
            else if (unit.type == SmUnitType.AHU)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, 6, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_S, -1, -1);
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, 6, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_C, -1, -1);
            }

            //Disch Setpoint Heat
            if (unit.type == SmUnitType.IU)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, 7, SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_S, -1, -1);
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, 7, SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_C, -1, -1);
            }
            else if (unit.type == SmUnitType.AHU)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, 7, SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_S, -1, -1);
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, 7, SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_C, -1, -1);
            }

            //Disch Current Temperature
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, 8, SIG_BAC_SM_DISCH_SETPOINT_CURRTEMP, -1, -1);
            }

            //Unit Error Code
            this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, 9, SIG_BAC_SM_UNITERRORCODE, -1, -1);

            //Error Slave and Chiller in Error
            if (unit.type == SmUnitType.CHILLER)
            {
                // From here on the group number is written with IU-offset constants used only for
                // their value. SIG_BAC_SM_SETPOINT_S and _C stand for 10 and 11,
                // SIG_BAC_SM_FANSPEED_S and _C for 12 and 13, and so on through the end of the
                // method.
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_SETPOINT_S, SIG_BAC_SM_ERROR_SLAVE_CHILLER, -1, -1);
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_SETPOINT_C, SIG_BAC_SM_SLAVE_CHILLER_INERROR, -1, -1);
            }

            //Filter status
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_FANSPEED_S, SIG_BAC_SM_FILTERSIGN, -1, -1);
            }
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_FANSPEED_C, SIG_BAC_SM_FILTERRESET, -1, -1);
            }

            //Comm Status
            this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_AIRDIRECTIONUD_S, SIG_BAC_SM_COMMSTATUS, -1, -1);

            //Restriction Status
            this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_AIRDIRECTIONUD_C, SIG_BAC_SM_RCRESTRICTION_S, -1, -1);
            this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_AIRDIRECTIONUD_C, SIG_BAC_SM_RCRESTRICTION_C, -1, -1);

            //Buzzer Status
            if (unit.type == SmUnitType.IU)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_ROOMTEMP, SIG_BAC_SM_BUZZERSOUND, -1, -1);
            }

            //Unit Type
            this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_S, SIG_BAC_SM_UNIT_TYPE, -1, -1);

            //HotWater
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_C, SIG_BAC_SM_HOTWATER_ONOFF_S, -1, -1);
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_C, SIG_BAC_SM_HOTWATER_ONOFF_C, -1, -1);
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_S, SIG_BAC_SM_HOTWATER_MODE_HEHT_S, -1, -1);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_S, SIG_BAC_SM_HOTWATER_MODE_EHS_S, -1, -1);
            }

            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_S, SIG_BAC_SM_HOTWATER_MODE_HEHT_C, -1, -1);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_S, SIG_BAC_SM_HOTWATER_MODE_EHT_C, -1, -1);
            }

            if (unit.type == SmUnitType.HE)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_C, SIG_BAC_SM_HOTWATER_SETPOINT_HE_S, -1, -1);
            }
            else if (unit.type == SmUnitType.HT)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_C, SIG_BAC_SM_HOTWATER_SETPOINT_HT_S, -1, -1);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_C, SIG_BAC_SM_HOTWATER_SETPOINT_EHS_S, -1, -1);
            }

            if (unit.type == SmUnitType.HE)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_C, SIG_BAC_SM_HOTWATER_SETPOINT_HE_C, -1, -1);
            }
            else if (unit.type == SmUnitType.HT)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_C, SIG_BAC_SM_HOTWATER_SETPOINT_HT_C, -1, -1);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_C, SIG_BAC_SM_HOTWATER_SETPOINT_EHS_C, -1, -1);
            }

            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_S, SIG_BAC_SM_HOTWATER_CURRTEMP, -1, -1);

            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_C, SIG_BAC_SM_WATERIN_TEMP, -1, -1);
            }

            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_S, SIG_BAC_SM_WATEROUT_TEMP, -1, -1);

            if (unit.type == SmUnitType.HE)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_C, SIG_BAC_SM_WATEROUT_SETPOINT_HE_S, -1, -1);
            }
            else if (unit.type == SmUnitType.HT)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_C, SIG_BAC_SM_WATEROUT_SETPOINT_HT_S, -1, -1);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_C, SIG_BAC_SM_WATEROUT_SETPOINT_EHS_S, -1, -1);
            }
            else if (unit.type == SmUnitType.CHILLER)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_C, SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_S, -1, -1);
            }

            if (unit.type == SmUnitType.HE)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_C, SIG_BAC_SM_WATEROUT_SETPOINT_HE_C, -1, -1);
            }
            else if (unit.type == SmUnitType.HT)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_C, SIG_BAC_SM_WATEROUT_SETPOINT_HT_C, -1, -1);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_C, SIG_BAC_SM_WATEROUT_SETPOINT_EHS_C, -1, -1);
            }
            else if (unit.type == SmUnitType.CHILLER)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_C, SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_C, -1, -1);
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_CURRTEMP, SIG_BAC_SM_WATEROUT_AVERAGE_TEMP, -1, -1);
            }

            //Vent
            if (unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_UNITERRORCODE, SIG_BAC_SM_VENT_ONOFF_S, -1, -1);
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_UNITERRORCODE, SIG_BAC_SM_VENT_ONOFF_C, -1, -1);

                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_ERROR_SLAVE_CHILLER, SIG_BAC_SM_VENT_MODE_S, -1, -1);
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_ERROR_SLAVE_CHILLER, SIG_BAC_SM_VENT_MODE_C, -1, -1);

                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_SLAVE_CHILLER_INERROR, SIG_BAC_SM_VENT_FANSPEED_S, -1, -1);
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_SLAVE_CHILLER_INERROR, SIG_BAC_SM_VENT_FANSPEED_C, -1, -1);
            }

            //Windfree, Aircleiin and 360CST
            if (unit.type == SmUnitType.IU)
            {
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_RCRESTRICTION_C, SIG_BAC_SM_WINDFREE_S, -1, -1);
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_RCRESTRICTION_C, SIG_BAC_SM_WINDFREE_C, -1, -1);

                // SIG_BAC_SM_COMMSTATUS + 1 evaluates to 32, the same group number as
                // SIG_BAC_SM_RCRESTRICTION_S.
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_COMMSTATUS + 1, SIG_BAC_SM_AIRCLEAN_S, -1, -1);
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_COMMSTATUS + 1, SIG_BAC_SM_AIRCLEAN_C, -1, -1);

                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, true, SIG_BAC_SM_BUZZERSOUND, SIG_BAC_SM_360CST_S, -1, -1);
                this.mExternal.CreateSMObject(i, i++, unit.idx, false, true, false, SIG_BAC_SM_BUZZERSOUND, SIG_BAC_SM_360CST_C, -1, -1);
            }
        }

        /// <summary>
        /// Creates the eight broadcast objects with a null unit, so names and instances come from
        /// the general branches. All eight are virtual and general. Both passes restart from the
        /// same position, so the nth BACnet and the nth SM object share a config ID.
        /// </summary>
        private void CreateSignalsWithParamsBroadcast(int position)
        {
            int i;
            if (position == -1)
            {
                i = this.mInternal._bacObjects.Count;
            }
            else
            {
                i = position;
            }

            CreateSMBacNetObject(null, SIG_BAC_SM_GLOBAL_ONOFF, -1, i++, BacnetType.BO, true, -1, 2, true, true);
            CreateSMBacNetObject(null, SIG_BAC_SM_GLOBAL_MODE, -1, i++, BacnetType.MO, true, -1, 0, true, true, 0);
            CreateSMBacNetObject(null, SIG_BAC_SM_GLOBAL_FANSPEED, -1, i++, BacnetType.MO, true, -1, 1, true, true, 1);
            CreateSMBacNetObject(null, SIG_BAC_SM_GLOBAL_VANEPOS, -1, i++, BacnetType.BO, true, -1, 3, true, true);
            CreateSMBacNetObject(null, SIG_BAC_SM_GLOBAL_SETPOINT, -1, i++, BacnetType.AO, true, SIG_BAC_SM_VENT_MODE_S, 255, true, true);
            CreateSMBacNetObject(null, SIG_BAC_SM_GLOBAL_VENT, -1, i++, BacnetType.BO, true, -1, 2, true, true);
            CreateSMBacNetObject(null, SIG_BAC_SM_GLOBAL_HOTWATER, -1, i++, BacnetType.BO, true, -1, 2, true, true);
            CreateSMBacNetObject(null, SIG_BAC_SM_GLOBAL_OU_ADDR_ERR, -1, i++, BacnetType.BI, true, -1, -1, true, true);

            if (position == -1)
            {
                i = this.mInternal._bacObjects.Count;
            }
            else
            {
                i = position;
            }

            // On the SM side, the group numbers run from 1 to 7 for the seven commands and 0 for
            // the addressing-error input. That input is the only one created with the status flag
            // true, matching its BI type on the BACnet side.
            this.mExternal.CreateSMObject(i, i++, -1, true, true, false, 1, 0, -1, -1);
            this.mExternal.CreateSMObject(i, i++, -1, true, true, false, 2, 1, -1, -1);
            this.mExternal.CreateSMObject(i, i++, -1, true, true, false, 3, 2, -1, -1);
            this.mExternal.CreateSMObject(i, i++, -1, true, true, false, 4, 3, -1, -1);
            this.mExternal.CreateSMObject(i, i++, -1, true, true, false, 5, 4, -1, -1);
            this.mExternal.CreateSMObject(i, i++, -1, true, true, false, 6, 5, -1, -1);
            this.mExternal.CreateSMObject(i, i++, -1, true, true, false, 7, 6, -1, -1);
            this.mExternal.CreateSMObject(i, i++, -1, true, true, true, 0, 7, -1, -1);
        }

        /// <summary>
        /// Wraps mInternal.CreateBacNetObject for unit signals and broadcast signals; a null unit
        /// gives unit index -1. The active flag is looked up in the address store with the given
        /// default, so a flag saved by StoreUserAddress outlives regeneration. The name and
        /// instance are computed without the OU index, which only selects the allowed-value text;
        /// every caller here passes -1 for it. The config position serves as both config ID and
        /// external ID.
        /// </summary>
        private void CreateSMBacNetObject(SMUnit unit, int idxSignal, int ouIndex, int idxConfigOffset, BacnetType type, bool enabled, int units, int stateIndex, bool isVirtual, bool isGeneral = false, int conversionID = -1, bool conversionInverted = false)
        {
            int unitIndex = unit != null ? unit.idx : -1;
            bool objEnabled = AddressesStorer.GetActiveFromUnit(enabled, idxSignal, unitIndex, ouIndex);


            mInternal.CreateBacNetObject(GetBACNameFromIndex(unit, idxSignal, -1), type, objEnabled, units, stateIndex, -1, -1, idxConfigOffset, idxConfigOffset, isVirtual, true, GetBACInstanceFromSMUnit(unit, idxSignal), -1, isGeneral, GetAllowedValues(isGeneral, (ouIndex != -1), idxSignal), conversionID, conversionInverted);
        }

        /// <summary>
        /// Chooses a BACnet instance in this order. First, a CUSTOM-mode address saved for this
        /// signal, unit and OU. Otherwise, for a unit, (idx + 1) * 100 plus a per-signal offset.
        /// Otherwise the OU index itself for an OU signal, and for a broadcast signal a fixed
        /// value. A stored address that is not a number makes Convert.ToInt32 throw.
        /// </summary>
        private int GetBACInstanceFromSMUnit(SMUnit unit, int signalIndex = 0, int ouIndex = -1)
        {
            int unitIndex = unit == null ? -1 : unit.idx;

            if (mInternal.instanceMode == BACInstanceMode.CUSTOM && AddressesStorer.Contains(signalIndex, unitIndex, ouIndex, -1, true))
            {
                return Convert.ToInt32(AddressesStorer.GetAddress(signalIndex, unitIndex, ouIndex, -1, true));
            }
            if (unit != null)
            {
                int instanceOffset = 0;
                // Offsets repeat across signal indexes because a BACnet object is identified by
                // its object type together with its instance. The status and command halves of a
                // pair are different types (BI and BO, AI and AO, MI and MO) and can share an
                // offset; for example, both on/off objects get offset 0.
                switch (signalIndex)
                {
                    case 0:
                        instanceOffset = 0;
                        break;
                    case 1:
                        instanceOffset = 0;
                        break;
                    case 2:
                        instanceOffset = 0;
                        break;
                    case 3:
                        instanceOffset = 0;
                        break;
                    case 4:
                        instanceOffset = 0;
                        break;
                    case 5:
                        instanceOffset = 0;
                        break;
                    case 6:
                        instanceOffset = 0;
                        break;
                    case 7:
                        instanceOffset = 0;
                        break;
                    case 8:
                        instanceOffset = 0;
                        break;
                    case 9:
                        instanceOffset = 0;
                        break;
                    case 10:
                        instanceOffset = 0;
                        break;
                    case 11:
                        instanceOffset = 0;
                        break;
                    case 12:
                        instanceOffset = 1;
                        break;
                    case 13:
                        instanceOffset = 1;
                        break;
                    case 14:
                        instanceOffset = 1;
                        break;
                    case 15:
                        instanceOffset = 1;
                        break;
                    case 16:
                        instanceOffset = 1;
                        break;
                    case 17:
                        instanceOffset = 2;
                        break;
                    case 18:
                        instanceOffset = 1;
                        break;
                    case 19:
                        instanceOffset = 2;
                        break;
                    case 20:
                        instanceOffset = 1;
                        break;
                    case 21:
                        instanceOffset = 3;
                        break;
                    case 22:
                        instanceOffset = 2;
                        break;
                    case 23:
                        instanceOffset = 3;
                        break;
                    case 24:
                        instanceOffset = 2;
                        break;
                    case 25:
                        instanceOffset = 4;
                        break;
                    case 26:
                        instanceOffset = 5;
                        break;
                    case 27:
                        instanceOffset = 6;
                        break;
                    case 28:
                        instanceOffset = 7;
                        break;
                    case 29:
                        instanceOffset = 2;
                        break;
                    case 30:
                        instanceOffset = 2;
                        break;
                    case 31:
                        instanceOffset = 2;
                        break;
                    case 32:
                        instanceOffset = 3;
                        break;
                    case 33:
                        instanceOffset = 3;
                        break;
                    case 34:
                        instanceOffset = 4;
                        break;
                    case 35:
                        instanceOffset = 3;
                        break;
                    case 36:
                        instanceOffset = 4;
                        break;
                    case 37:
                        instanceOffset = 5;
                        break;
                    case 38:
                        instanceOffset = 4;
                        break;
                    case 39:
                        instanceOffset = 4;
                        break;
                    case 40:
                        instanceOffset = 2;
                        break;
                    case 41:
                        instanceOffset = 2;
                        break;
                    case 42:
                        instanceOffset = 8;
                        break;
                    case 43:
                        instanceOffset = 8;
                        break;
                    case 44:
                        instanceOffset = 8;
                        break;
                    case 45:
                        instanceOffset = 3;
                        break;
                    case 46:
                        instanceOffset = 3;
                        break;
                    case 47:
                        instanceOffset = 3;
                        break;
                    case 48:
                        instanceOffset = 9;
                        break;
                    case 49:
                        instanceOffset = 10;
                        break;
                    case 50:
                        instanceOffset = 11;
                        break;
                    case 51:
                        instanceOffset = 12;
                        break;
                    case 52:
                        instanceOffset = 12;
                        break;
                    case 53:
                        instanceOffset = 12;
                        break;
                    case 54:
                        instanceOffset = 12;
                        break;
                    case 55:
                        instanceOffset = 4;
                        break;
                    case 56:
                        instanceOffset = 4;
                        break;
                    case 57:
                        instanceOffset = 4;
                        break;
                    case 58:
                        instanceOffset = 4;
                        break;
                    case 59:
                        instanceOffset = 13;
                        break;
                    case 60:
                        instanceOffset = 5;
                        break;
                    case 61:
                        instanceOffset = 6;
                        break;
                    case 62:
                        instanceOffset = 5;
                        break;
                    case 63:
                        instanceOffset = 3;
                        break;
                    case 64:
                        instanceOffset = 6;
                        break;
                    case 65:
                        instanceOffset = 4;
                        break;
                    case 66:
                        instanceOffset = 6;
                        break;
                    case 67:
                        instanceOffset = 7;
                        break;
                    case 68:
                        instanceOffset = 7;
                        break;
                    case 69:
                        instanceOffset = 8;
                        break;
                    case 70:
                        instanceOffset = 7;
                        break;
                    case 71:
                        instanceOffset = 5;
                        break;
                }

                // Example: unit idx 2 with SIG_BAC_SM_FANSPEED_S (12, offset 1) gives (2 + 1) *
                // 100 + 1 = 301, and the block of unit idx 0 starts at 100. An unlisted signal
                // index keeps offset 0.
                return (unit.idx + 1) * 100 + instanceOffset;
            }
            else if (ouIndex != -1)
            {
                return ouIndex;
            }
            else
            {
                // The broadcast instances are 0 for on/off (BO), mode (MO) and setpoint (AO), 1
                // for fan speed (MO) and vane (BO), 2 for vent, 3 for hot water and 16 for the
                // addressing error (BI). The type and instance pair differs for each of the eight
                // objects created in CreateSignalsWithParamsBroadcast.
                switch (signalIndex)
                {
                    case SIG_BAC_SM_GLOBAL_ONOFF:
                        return 0;
                    case SIG_BAC_SM_GLOBAL_MODE:
                        return 0;
                    case SIG_BAC_SM_GLOBAL_FANSPEED:
                        return 1;
                    case SIG_BAC_SM_GLOBAL_VANEPOS:
                        return 1;
                    case SIG_BAC_SM_GLOBAL_SETPOINT:
                        return 0;
                    case SIG_BAC_SM_GLOBAL_VENT:
                        return 2;
                    case SIG_BAC_SM_GLOBAL_HOTWATER:
                        return 3;
                    case SIG_BAC_SM_GLOBAL_OU_ADDR_ERR:
                        return 16;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Builds the generated BACnet name. A unit signal gets the prefix O + outdoor unit + U +
        /// indoor unit, each formatted with at least two digits; for example, outdoor 1, indoor 5
        /// and SIG_BAC_SM_FANSPEED_S give "O01U05_FanSpeed_S". With no unit but an OU index, the
        /// only name is the OU communication error. With neither, the broadcast names are used. An
        /// index without a case falls through to an empty string.
        /// </summary>
        private string GetBACNameFromIndex(SMUnit unit, int signalSpecIndex, int outdoorIndex = -1)
        {
            if (unit != null)
            {
                string unitPrefix = "O" + unit.outdoorUnit.ToString("00") + "U" + unit.indoorUnit.ToString("00");

                switch (signalSpecIndex)
                {
                    case 0:
                        return unitPrefix + "_On/Off_S";
                    case 1:
                        return unitPrefix + "_On/Off_C";
                    case 2:
                        return unitPrefix + "_Mode IU/AHU_S";
                    case 3:
                        return unitPrefix + "_Mode HE_S";
                    case 4:
                        return unitPrefix + "_Mode EHS/ERV+_S";
                    case 5:
                        return unitPrefix + "_Mode CHILLER_S";
                    case 6:
                        return unitPrefix + "_Mode IU/AHU_C";
                    case 7:
                        return unitPrefix + "_Mode HE_C";
                    case 8:
                        return unitPrefix + "_Mode EHS/ERV+_C";
                    case 9:
                        return unitPrefix + "_Mode CHILLER_C";
                    case 10:
                        return unitPrefix + "_Setpoint_S";
                    case 11:
                        return unitPrefix + "_Setpoint_C";
                    case 12:
                        return unitPrefix + "_FanSpeed_S";
                    case 13:
                        return unitPrefix + "_FanSpeed_C";
                    case 14:
                        return unitPrefix + "_Vane position swing_S";
                    case 15:
                        return unitPrefix + "_Vane position swing_C";
                    case 16:
                        return unitPrefix + "_Room_Temperature";
                    case 17:
                        return unitPrefix + "_Disch.Setpoint Cool IU_S";
                    case 18:
                        return unitPrefix + "_Disch.Setpoint Cool IU_C";
                    case 19:
                        return unitPrefix + "_Disch.Setpoint Cool AHU_S";
                    case 20:
                        return unitPrefix + "_Disch.Setpoint Cool AHU_C";
                    case 21:
                        return unitPrefix + "_Disch.Setpoint Heat IU_S";
                    case 22:
                        return unitPrefix + "_Disch.Setpoint Heat IU_C";
                    case 23:
                        return unitPrefix + "_Disch.Setpoint Heat AHU_S";
                    case 24:
                        return unitPrefix + "_Disch.Setpoint Heat AHU_C";
                    case 25:
                        return unitPrefix + "_Disch. Current Temp.";
                    case 26:
                        return unitPrefix + "_Unit Error code";
                    case 27:
                        return unitPrefix + "_Error Slave Chiller Unit";
                    case 28:
                        return unitPrefix + "_Slave Chiller in Error";
                    case 29:
                        return unitPrefix + "_FilterSign";
                    case 30:
                        return unitPrefix + "_FilterReset";
                    case 31:
                        return unitPrefix + "_Communication Status";
                    case 32:
                        return unitPrefix + "_RC Restriction_S";
                    case 33:
                        return unitPrefix + "_RC Restriction_C";
                    case 34:
                        return unitPrefix + "_Buzzer Sound";
                    case 35:
                        return unitPrefix + "_Unit type";
                    case 36:
                        return unitPrefix + "_HotWater On/Off_S";
                    case 37:
                        return unitPrefix + "_HotWater On/Off_C";
                    case 38:
                        return unitPrefix + "_HotWater Mode HE/HT_S";
                    case 39:
                        return unitPrefix + "_HotWater Mode EHS_S";
                    case 40:
                        return unitPrefix + "_HotWater Mode HE/HT_C";
                    case 41:
                        return unitPrefix + "_HotWater Mode EHS_C";
                    case 42:
                        return unitPrefix + "_HotWater Setpoint HE_S";
                    case 43:
                        return unitPrefix + "_HotWater Setpoint HT_S";
                    case 44:
                        return unitPrefix + "_HotWater Setpoint EHS_S";
                    case 45:
                        return unitPrefix + "_HotWater Setpoint HE_C";
                    case 46:
                        return unitPrefix + "_HotWater Setpoint HT_C";
                    case 47:
                        return unitPrefix + "_HotWater Setpoint EHS_C";
                    case 48:
                        return unitPrefix + "_HotWater Current Temp.";
                    case 49:
                        return unitPrefix + "_WaterIn Temperature";
                    case 50:
                        return unitPrefix + "_WaterOut Temperature";
                    case 51:
                        return unitPrefix + "_WaterOut Setpoint HE_S";
                    case 52:
                        return unitPrefix + "_WaterOut Setpoint HT_S";
                    case 53:
                        return unitPrefix + "_WaterOut Setpoint EHS_S";
                    case 54:
                        return unitPrefix + "_WaterOut Setpoint CHILL_S";
                    case 55:
                        return unitPrefix + "_WaterOut Setpoint HE_C";
                    case 56:
                        return unitPrefix + "_WaterOut Setpoint HT_C";
                    case 57:
                        return unitPrefix + "_WaterOut Setpoint EHS_C";
                    case 58:
                        return unitPrefix + "_WaterOut Setpoint CHILL_C";
                    case 59:
                        return unitPrefix + "_Water Out Average Temp.";
                    case 60:
                        return unitPrefix + "_Vent. On/Off_S";
                    case 61:
                        return unitPrefix + "_Vent. On/Off_C";
                    case 62:
                        return unitPrefix + "_Vent. Mode_S";
                    case 63:
                        return unitPrefix + "_Vent. Mode_C";
                    case 64:
                        return unitPrefix + "_Vent. FanSpeed_S";
                    case 65:
                        return unitPrefix + "_Vent. FanSpeed_C";
                    case 66:
                        return unitPrefix + "_WindFree_S";
                    case 67:
                        return unitPrefix + "_WindFree_C";
                    case 68:
                        return unitPrefix + "_Air Clean_S";
                    case 69:
                        return unitPrefix + "_Air Clean_C";
                    case 70:
                        return unitPrefix + "_360 CST Air Flow_S";
                    case 71:
                        return unitPrefix + "_360 CST Air Flow_C";
                    default:
                        break;
                }
            }
            else if (outdoorIndex != -1)
            {
                string ouPrefix = "O" + outdoorIndex.ToString("00");

                switch (signalSpecIndex)
                {
                    case SIG_BAC_SM_OU_COMMERR:
                        return ouPrefix + "_Communication Error OU";
                }
            }
            else
            {
                switch (signalSpecIndex)
                {
                    case 0:
                        return "On/Off (all units)";
                    case 1:
                        return "Mode (all units)";
                    case 2:
                        return "FanSpeed (all units)";
                    case 3:
                        return "Vane position swing (all units)";
                    case 4:
                        return "Temperature Setpoint (all units)";
                    case 5:
                        return "Vent. On/Off (all units)";
                    case 6:
                        return "Hot Water On/Off (all units)";
                    case 7:
                        return "OU Addressing Error";
                }
            }
            return "";
        }

        /// <summary>
        /// Counts how many objects CreateSignalsWithParams will create for the unit, so
        /// CreateUnitSignals can open a gap of that size first. The increments are grouped under
        /// different headings from the creation code, but for each type handled there the totals
        /// agree, e.g. 30 for IU, 18 for AHU, 20 for HE and 13 for ERV. Any change to the creation
        /// code must change this count as well.
        /// </summary>
        private int GetSignalsToAdd(SMUnit unit)
        {
            int signalsToAdd = 0;

            //On/Off, Mode
            if (unit.type != SmUnitType.ERV)
            {
                signalsToAdd++;
                signalsToAdd++;

                if (unit.type == SmUnitType.IU)
                {
                    signalsToAdd++;
                }
                else if (unit.type == SmUnitType.AHU)
                {
                    signalsToAdd++;
                }
                else if (unit.type == SmUnitType.HE)
                {
                    signalsToAdd++;
                }
                else if (unit.type == SmUnitType.EHS)
                {
                    signalsToAdd++;
                }
                else if (unit.type == SmUnitType.ERV_PLUS)
                {
                    signalsToAdd++;
                }
                else if (unit.type == SmUnitType.CHILLER)
                {
                    signalsToAdd++;
                }

                if (unit.type == SmUnitType.IU)
                {
                    signalsToAdd++;
                }
                else if (unit.type == SmUnitType.AHU)
                {
                    signalsToAdd++;
                }
                else if (unit.type == SmUnitType.HE)
                {
                    signalsToAdd++;
                }
                else if (unit.type == SmUnitType.EHS)
                {
                    signalsToAdd++;
                }
                else if (unit.type == SmUnitType.ERV_PLUS)
                {
                    signalsToAdd++;
                }
                else if (unit.type == SmUnitType.CHILLER)
                {
                    signalsToAdd++;
                }
            }

            //Fanspeed & Vane
            if (unit.type == SmUnitType.IU)
            {
                signalsToAdd++;
                signalsToAdd++;
                signalsToAdd++;
                signalsToAdd++;
            }

            //Room Temperature, SetPoint
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || (unit.type == SmUnitType.EHS && unit.tempSensor == SmTempSensor.ENABLED))
            {
                signalsToAdd++;
                signalsToAdd++;
            }

            //Disch current Temperature, Disch Cool Setpoint
            if (unit.type == SmUnitType.IU)
            {
                signalsToAdd++;
                signalsToAdd++;
                signalsToAdd++;
                signalsToAdd++;
                signalsToAdd++;
                signalsToAdd++;
            }

            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || (unit.type == SmUnitType.EHS && unit.tempSensor == SmTempSensor.ENABLED))
            {
                signalsToAdd++;
            }

            //Disch Heat Setpoint
            if (unit.type == SmUnitType.IU)
            {
                signalsToAdd++;
                signalsToAdd++;
            }
            else if (unit.type == SmUnitType.AHU)
            {
                signalsToAdd++;
                signalsToAdd++;
            }

            //Disch Current temperature
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
            {
                signalsToAdd++;
                signalsToAdd++;
            }

            //Water In, Water out
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
            {
                signalsToAdd++;
            }

            signalsToAdd++;//Error Code

            //Error Slave + Chiller in Error
            if (unit.type == SmUnitType.CHILLER)
            {
                signalsToAdd++;
                signalsToAdd++;
            }

            //Filter sign
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                signalsToAdd++;
            }
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                signalsToAdd++;
            }

            signalsToAdd++;//RCControl Status
            signalsToAdd++;//RCControl  Status
            signalsToAdd++;//restriction status

            //Buzzer Sound
            if (unit.type == SmUnitType.IU)
            {
                signalsToAdd++;
            }

            //Unit Type
            signalsToAdd++;

            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                signalsToAdd++;
                signalsToAdd++;
            }

            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT)
            {
                signalsToAdd++;
            }
            else if (unit.type == SmUnitType.EHS)
            {
                signalsToAdd++;
            }

            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT)
            {
                signalsToAdd++;
            }
            else if (unit.type == SmUnitType.EHS)
            {
                signalsToAdd++;
            }

            if (unit.type == SmUnitType.HE)
            {
                signalsToAdd++;
            }
            else if (unit.type == SmUnitType.HT)
            {
                signalsToAdd++;
            }
            else if (unit.type == SmUnitType.EHS)
            {
                signalsToAdd++;
            }

            if (unit.type == SmUnitType.HE)
            {
                signalsToAdd++;
            }
            else if (unit.type == SmUnitType.HT)
            {
                signalsToAdd++;
            }
            else if (unit.type == SmUnitType.EHS)
            {
                signalsToAdd++;
            }

            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                signalsToAdd++;
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                signalsToAdd++;
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                signalsToAdd++;
            }

            if (unit.type == SmUnitType.HE)
            {
                signalsToAdd++;
            }
            else if (unit.type == SmUnitType.HT)
            {
                signalsToAdd++;
            }
            else if (unit.type == SmUnitType.EHS)
            {
                signalsToAdd++;
            }
            else if (unit.type == SmUnitType.CHILLER)
            {
                signalsToAdd++;
            }

            if (unit.type == SmUnitType.HE)
            {
                signalsToAdd++;
            }
            else if (unit.type == SmUnitType.HT)
            {
                signalsToAdd++;
            }
            else if (unit.type == SmUnitType.EHS)
            {
                signalsToAdd++;
            }
            else if (unit.type == SmUnitType.CHILLER)
            {
                signalsToAdd++;
                signalsToAdd++;
            }

            //ERV Signals
            if (unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                signalsToAdd++;
                signalsToAdd++;
                signalsToAdd++;
                signalsToAdd++;
                signalsToAdd++;
                signalsToAdd++;
            }

            return signalsToAdd;
        }

        /// <summary>
        /// Returns the config ID just after the last signal whose unitID is below the given unit
        /// index, or 0 when there is none. Broadcast and OU signals carry unitID -1, so they always
        /// count as lower. Example: with eight broadcast signals at 0 to 7, two OU signals at 8 and
        /// 9, and no lower unit, unit 0 starts at 10.
        /// </summary>
        private int CalculteIdToInsert(int selectedUnit)
        {
            List<SMObject> _smObjBeforeUnit = mExternal._smObjects.Where(x => x.unitID < selectedUnit).ToList();
            if (_smObjBeforeUnit.Count == 0)
            {
                return 0;
            }
            return _smObjBeforeUnit.OrderByDescending(x => x.configID).First().configID + 1;
        }

        /// <summary>
        /// Decides whether the unit's old outdoor unit loses its OU signal and whether the new
        /// outdoor unit gains one, by looking at every other enabled unit. The old signal is
        /// deleted only if no other enabled unit uses that OU. A new one is added only when the
        /// current unit is enabled and no other enabled unit already uses the new OU. If old and
        /// new OU are the same and the unit is alone on it, the signal is deleted and created
        /// again.
        /// </summary>
        private void UpdateOUSignals(int oldOUIndex, int newOUIndex, int currentUnit)
        {
            bool addNew = true;
            bool deleteOld = true;

            //On disable value, we check if exists enabled units in the origin ou
            if (!mExternal._unitList[currentUnit].enabled)
            {
                addNew = false;
            }

            //On the arrive check if there's other unit in this OU
            foreach (SMUnit unit in mExternal._unitList)
            {
                if (unit.idx != currentUnit && unit.enabled)
                {
                    if (unit.outdoorUnit == oldOUIndex) deleteOld = false;
                    if (unit.outdoorUnit == newOUIndex) addNew = false;
                }
            }

            // The old OU signal is removed from the highest configID down, so DeleteObject's
            // renumbering does not shift IDs still to be deleted.
            if (deleteOld)
            {
                List<SMObject> oldOUObjects = mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid == oldOUIndex).ToList().OrderByDescending(x => x.configID).ToList();
                foreach (var obj in oldOUObjects)
                {
                    DeleteObject(obj.configID);
                }
            }
            if (addNew)
            {
                // The insertion point is computed from the OU signals whose OU index is below
                // oldOUIndex. The new signal goes right after the last of them, or at config ID 8,
                // just after the eight broadcast signals, when there is none.
                List<SMObject> prevOU = mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid != -1 && x.OUid < oldOUIndex).ToList();//Creates all IUs and OUs in the same order

                if (prevOU.Count > 0)
                {
                    SMObject prevObj = new SMObject(prevOU.OrderByDescending(x => x.configID).First());

                    CreateOUSignals(newOUIndex, prevObj.configID + 1);
                }
                else
                {
                    CreateOUSignals(newOUIndex, 8);
                }
            }
        }

        //Returns newDepositionIndex for new signals
        public int CreateOUSignals(int ouIndex, int configIDOffset)
        {
            int totalSignals = 1;

            mInternal.IncrementIdxConfig(configIDOffset - 1, totalSignals);
            mExternal.IncrementIdxConfig(configIDOffset - 1, totalSignals);

            CreateThisOUSignals(ouIndex, configIDOffset);

            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
            mExternal._smObjects = mExternal._smObjects.OrderBy(x => x.configID).ToList();

            return configIDOffset + totalSignals;
        }

        /// <summary>
        /// Creates one OU signal for each distinct outdoor unit among the enabled units, in the
        /// order those OUs first appear in _unitList. Each goes after the last existing OU signal
        /// with a lower OU index, or at 8 when there is none.
        /// </summary>
        private void InitializeOUSignals()
        {
            List<int> ouIndexes = mExternal._unitList.Where(x => x.enabled == true).Select(x => x.outdoorUnit).Distinct().ToList();

            for (int i = 0; i < ouIndexes.Count; i++)
            {
                List<SMObject> prevOU = mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid != -1 && x.OUid < ouIndexes[i]).ToList();//Creates all IUs and OUs in the same order

                if (prevOU.Count > 0)
                {
                    SMObject prevObj = new SMObject(prevOU.OrderByDescending(x => x.configID).First());

                    CreateOUSignals(ouIndexes[i], prevObj.configID + 1);
                }
                else
                {
                    CreateOUSignals(ouIndexes[i], 8);
                }
            }
        }

        /// <summary>
        /// Creates the BACnet binary input named O + two-digit OU index + "_Communication Error
        /// OU". It is virtual and non-general, uses state index 255, and takes the OU index as its
        /// instance through GetBACInstanceFromSMUnit. Its SM partner is created with the same
        /// config ID.
        /// </summary>
        private void CreateThisOUSignals(int ouIndex, int configID = -1)
        {
            int i;
            if (configID == -1)
            {
                i = this.mInternal._bacObjects.Count;
            }
            else
            {
                i = configID;
            }

            mInternal.CreateBacNetObject("O" + ouIndex.ToString("00") + "_Communication Error OU", BacnetType.BI, true, -1, 255, -1, -1, i, i, true, true, GetBACInstanceFromSMUnit(null, 0, ouIndex), -1, false, GetAllowedValues(false, true, 0), -1);
            i++;

            if (configID == -1)
            {
                i = this.mExternal._smObjects.Count;
            }
            else
            {
                i = configID;
            }

            // The SM object carries the OU index and no unit, with the status flag true, which is
            // how DeleteUnitSignals, UpdateOUSignals and IncludeTableBorder tell OU signals apart.
            this.mExternal.CreateSMObject(i, i, -1, true, true, true, 0, 0, ouIndex, -1);
            i++;
        }

        /// <summary>
        /// Collects visible column indexes, BACnet columns from 0 and SM columns offset by the
        /// BACnet column count, matching the row layout built in PopulateSignalsGridView.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> listCols = new List<int>();
            int startOffset = 0;

            mInternal.GetVisibleColumns(listCols, startOffset);
            startOffset += this.mInternal.columnsCount;
            mExternal.GetVisibleColumns(listCols, startOffset);

            return listCols;
        }

        /// <summary>
        /// Conversion headers are added only when ConversionsEnabled is true, which it is not in
        /// this class.
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> listPars = new List<DataGridViewColumn>();
            if (ConversionsEnabled())
            {
                listPars.AddRange(JalvirixConversion.GetColumnHeaders());
            }
            return listPars;
        }

        /// <summary>
        /// Columns are assigned by position: those below the BACnet count are checked by mInternal,
        /// those below the BACnet count plus the SM count by mExternal, and anything beyond allows
        /// changing several rows at once.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool allowMultiChange = true;

            //Signals Tab
            if (columnIndex < mInternal.columnsCount)//Protocol Internal
            {
                allowMultiChange = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)//Protocol External
            {
                allowMultiChange = mExternal.CheckColumnMultiselect(columnIndex);
            }
            //else Conversions
            return allowMultiChange;
        }

        /// <summary>
        /// objectID indexes the SM list directly, so it is a list position, not a 1-based row
        /// number.
        /// </summary>
        public override bool IsEnabledObject(int objectID)
        {
            if (mExternal.IsEnabledDevice(mExternal._smObjects[objectID]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the BACnet side is consulted; the SM side has no check here.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
                return false;
            return true;
        }

        /// <summary>
        /// The project reports fixed rows, no import and no conversions; other code can use these
        /// flags to enable or hide the matching actions.
        /// </summary>
        public override bool IsFixedRows()
        {
            return true;
        }

        public override bool ImportAvailable()
        {
            return false;
        }

        public override bool ConversionsEnabled()
        {
            return false;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        /// <summary>
        /// A new IP address only updates the BBMD address held by mInternal, and the method always
        /// returns true.
        /// </summary>
        public override bool ChangedIPDetected(string ip)
        {
            this.mInternal.UpdateBBMDIP(ip);
            return true;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                if (new Version(connectedDevice.appVersion) < new Version("1.0.7.0"))
                {
                    return false;
                }
                return true;
            }
            catch(Exception e)
            {
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + e.Message);
                return true;
            }
        }

        /// <summary>
        /// The SM tooltip comes from the SM object's signal index, OU and unit. The BACnet tooltip
        /// uses GetAllowedValues with the BACnet general flag and the OU and signal index of the SM
        /// object at the same position.
        /// </summary>
        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            SMObject obj = new SMObject(mExternal._smObjects[objIndex]);
            return JalvirixSM.GetSignalAllowedValues(obj.signalIndex, obj.OUid, obj.unitID);
        }

        public override string GetInternalDiagnosticTooltip(int objIndex)
        {
            SMObject smObj = new SMObject(mExternal._smObjects[objIndex]);
            BACNetSrvObject obj = new BACNetSrvObject(mInternal._bacObjects[objIndex]);
            return GetAllowedValues(obj.IsGeneral, (smObj.OUid != -1), smObj.signalSpecIndex);
        }

        /// <summary>
        /// Returns the display range for the diagnostic tooltips. The general flag is checked
        /// first, then the OU flag, then the per-unit signal index. An index with no case gives an
        /// empty string, and nothing in this class enforces these ranges on values.
        /// </summary>
        private string GetAllowedValues(bool isGeneral, bool isOU, int signalSpecIndex)
        {
            if (isGeneral)
            {
                switch (signalSpecIndex)
                {
                    case 0: //OnOff
                        return "0-Off,1-On";
                    case 1: //Mode
                        return "1-Heat,2-Cool,3-Fan,4-Dry,5-Auto,6-Cool Storage,7-Hot Water";
                    case 2: //FanSpeed
                        return "1-Low,2-Mid,3-High,4-Auto";
                    case 3: //VanePos
                        return "0-Swing Off, 1-Swing On";
                    case 4: //Setpt
                        return "Cool:18..30 ºC; Heat:16..30 ºC";
                    case 5: //Vent On Off
                        return "0-Off, 1-On";
                    case 6: //HotWater
                        return "0-Off, 1-On";
                    case 7: //OU Addressing Error
                        return "0-OU Addressing OK; 1-Manual Addr in OU required";
                    default:
                        return "";
                }
            }
            else if (isOU)
            {
                // Every OU signal gets this single text, whatever its signal index.
                return "0-No error,1-Error";
            }
            else
            {
                switch (signalSpecIndex)
                {
                    case 0:
                        return "0-Off,1-On";//OnOff_S
                    case 1:
                        return "0-Off,1-On";//OnOff_C
                    case 2:
                        return "1-Heat,2-Cool,3-Fan,4-Dry,5-Auto";//Mode IU AHU_S
                    case 3:
                        return "1-Heat,4-Dry";//Mode HE _S
                    case 4:
                        return "1-Heat,2-Cool,5-Auto";//Mode EHS ERV+_S
                    case 5:
                        return "1-Heat,4-Dry,6-Cool Storage,7-Heat Storage";//Mode CHILLER_S
                    case 6:
                        return "1-Heat,2-Cool,3-Fan,4-Dry,5-Auto";//Mode IU AHU_C
                    case 7:
                        return "1-Heat,4-Dry";//Mode HE_C
                    case 8:
                        return "1-Heat,2-Cool,5-Auto";//Mode EHS ERV+_C
                    case 9:
                        return "1-Heat,4-Dry,6-Cool Storage,7-Heat Storage";//Mode CHILLER_C
                    case 10:
                        return "Cool: 18..30 ºC; Heat: 16..30 ºC";//Setpoint_S
                    case 11:
                        return "Cool: 18..30 ºC; Heat: 16..30 ºC";//Setpoint_C
                    case 12:
                        return "1-Low,2-Mid,3-High,4-Auto";//FanSpeed_S
                    case 13:
                        return "1-Low,2-Mid,3-High,4-Auto";//FanSpeed_C
                    case 14:
                        return "0-Swing Off, 1-Swing On"; //Vane position swing_S
                    case 15:
                        return "0-Swing Off, 1-Swing On"; //Vane position swing_C
                    case 16:
                        return " -41..100 ºC";//Room_Temperature
                    case 17:
                        return "8..18 ºC";//Disch.Setpoint Cool IU_S
                    case 18:
                        return "8..18 ºC";//Disch.Setpoint Cool IU_C
                    case 19:
                        return "8..25 ºC";//Disch.Setpoint Cool AHU_S
                    case 20:
                        return "8..25 ºC";//Disch.Setpoint Cool AHU_C
                    case 21:
                        return "30..43 ºC";//Disch.Setpoint Heat IU_S
                    case 22:
                        return "30..43 ºC";//Disch.Setpoint Heat IU_C
                    case 23:
                        return "18..43 ºC";//Disch.Setpoint Heat AHU_S
                    case 24:
                        return "18..43 ºC";//Disch.Setpoint Heat AHU_C
                    case 25:
                        return "ºC";//Disch. Current Temp
                    case 26:
                        return "0-No Error,X-Error (100..999)";//Unit Error code
                    case 27:
                        return "0-No error,X-Error (100..999)";//Error Slave Chiller Unit
                    case 28:
                        return "bX: 1-Error in Unit X (b15..b0)";//Slave Chiller in Error
                    case 29:
                        return "0-Normal, 1-Alarm";//FilterSign
                    case 30:
                        return "0-No reset,1-Reset";//FilterReset
                    case 31:
                        return "b0-Exist,b1-Ready,b2-Data updated,b3-Type OK";//Communication Status
                    case 32:
                        return "0-No restriction,1-Restriction";//RC Restriction_S
                    case 33:
                        return "0-No restriction,1-Restriction";//RC Restriction_C
                    case 34:
                        return "0-Buzzer On,1-Buzzer Off";//Buzzer Sound
                    case 35:
                        return "1:Not Defined,2-IU,3-HE,4-HT,5-AHU,6-ERV,7-ERV+,8-EHS,9-CHILLER";//Unit Type
                    case 36:
                        return "0-Off,1-On";//HotWater On/Off_S
                    case 37:
                        return "0-Off,1-On";//HotWater On/Off_C
                    case 38:
                        return "1-Eco;2-Standb.;3-Power";//HotWater Mode HE/HT_S
                    case 39:
                        return "1-Eco;2-Standb.;3-Power;4-Force";//HotWater Mode EHS_S
                    case 40:
                        return "1-Eco;2-Standb.;3-Power";//HotWater Mode HE/HT_C
                    case 41:
                        return "1-Eco;2-Standb.;3-Power;4-Force";//HotWater Mode EHS_C
                    case 42:
                        return "30..75 ºC";//HotWater Setpoint HE_S
                    case 43:
                        return "35..75 ºC";//HotWater Setpoint HT_S
                    case 44:
                        return "30..70 ºC";//HotWater Setpoint EHS_S
                    case 45:
                        return "30..75 ºC";//HotWater Setpoint HE_C
                    case 46:
                        return "35..75 ºC";//HotWater Setpoint HT_C
                    case 47:
                        return "30..70 ºC";//HotWater Setpoint EHS_C
                    case 48:
                        return "ºC";//HotWater Current Temp
                    case 49:
                        return "ºC";//WaterIn Temperature
                    case 50:
                        return "ºC";//WaterOut Temperature
                    case 51:
                        return "Cool (5..25 ºC) Heat(15..50 ºC)";//WaterOut Setpoint HE_S
                    case 52:
                        return "25..80 ºC";//WaterOut Setpoint HT_S
                    case 53:
                        return "Cool(5..25 ºC) Heat(15..55ºC) ";//WaterOut Setpoint EHS_S
                    case 54:
                        return "CHILLER-Cool/Cool Storage (-10..25ºC) CHILLER-Heat/Hot Water (25..55ºC)";//WaterOut Setpoint CHILL_S
                    case 55:
                        return "Cool (5..25 ºC) Heat(15..50 ºC)";//WaterOut Setpoint HE_C
                    case 56:
                        return "25..80 ºC";//WaterOut Setpoint HT_C
                    case 57:
                        return "Cool(5..25 ºC) Heat(15..55ºC)";//WaterOut Setpoint EHS_C
                    case 58:
                        return "CHILLER-Cool/Cool Storage (-10..25ºC) CHILLER-Heat/Hot Water (25..55ºC)";//WaterOut Setpoint CHILL_C
                    case 59:
                        return "ºC";//Water Out Average Temp
                    case 60:
                        return "0-Off,1-On";//Vent On/Off_S
                    case 61:
                        return "0-Off,1-On";//Vent On/Off_C
                    case 62:
                        return "1-Bypass,2-HeatEx,3-Sleep,4-Auto";//Vent Mode_S
                    case 63:
                        return "1-Bypass,2-HeatEx,3-Sleep,4-Auto";//Vent Mode_C
                    case 64:
                        return "1-Low,2-High,3-Turbo";//Vent FanSpeed_S
                    case 65:
                        return "1-Low,2-High,3-Turbo";//Vent FanSpeed_C
                    case 66:
                        return "0-Disable,1-Enable";//WindFree_S
                    case 67:
                        return "0-Disable,1-Enable";//WindFree_C
                    case 68:
                        return "0-Disable,1-Enable";//Air Clean_S 
                    case 69:
                        return "0-Disable,1-Enable";//Air Clean_C
                    case 70:
                        return "1-Spot,2-Mid,3-Wide,4-Swing";//360 CST Air Flow_S
                    case 71:
                        return "1-Spot,2-Mid,3-Wide,4-Swing";//360 CST Air Flow_C
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Check if project is older than the current software.
        /// </summary>
        public override bool NeedRecreateSignals(Version projVersion)
        {
            if (projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion))//Newer projects 
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the conversion and state tables first, since the regenerated objects refer to
        /// their ids. It then snapshots both lists, regenerates unit, OU and broadcast signals from
        /// the unit list, and copies user settings back from the snapshot.
        /// </summary>
        public override void RecreateSignals(Version projVersion)
        {
            InitializeConversions();
            InitializeStateTexts();

            List<BACNetSrvObject> _userBACObjects = mInternal._bacObjects.ToList();
            List<SMObject> _userSMObjects = mExternal._smObjects.ToList();

            // The current unit list is passed as the sender, so the units themselves stay as they
            // are and only their signals are rebuilt.
            InitializeUnits(mExternal._unitList, new EventArgs());
            InitializeBroadcastSignals();

            RestoreUserConfig(_userBACObjects, _userSMObjects);
        }

        /// <summary>
        /// Checks every signal and restores the desired user values
        /// </summary>
        private void RestoreUserConfig(List<BACNetSrvObject> _userBACObjects, List<SMObject> _userSMObjects)
        {
            // Matches each saved object to its regenerated counterpart by unit, OU, signal spec
            // index and signal index, taking the first match, and copies the user-editable
            // settings below. Saved objects with no counterpart are dropped, and instance, type
            // and config ID stay as regenerated. The two saved lists are read with one index, so
            // they must be equally long and aligned.
            for (int i = 0; i < _userBACObjects.Count; i++)
            {
                int idx = mExternal._smObjects.FindIndex(x => x.unitID == _userSMObjects[i].unitID && x.OUid == _userSMObjects[i].OUid && x.signalSpecIndex == _userSMObjects[i].signalSpecIndex && x.signalIndex == _userSMObjects[i].signalIndex);
                if (idx != -1)
                {
                    BACNetSrvObject objBac = new BACNetSrvObject(mInternal._bacObjects[idx]);


                    objBac.Active = _userBACObjects[i].Active;
                    objBac.Name = _userBACObjects[i].Name;
                    objBac.NotificationIndex = _userBACObjects[i].NotificationIndex;
                    objBac.RelinquishDefault = _userBACObjects[i].RelinquishDefault;
                    objBac.Cov = _userBACObjects[i].Cov;
                    objBac.IsEvent = _userBACObjects[i].IsEvent;
                    objBac.NotificationTimeDelay = _userBACObjects[i].NotificationTimeDelay;

                    objBac.EventEnabled = _userBACObjects[i].EventEnabled;
                    objBac.HighLimit = _userBACObjects[i].HighLimit;
                    objBac.LowLimit = _userBACObjects[i].LowLimit;
                    objBac.DeadBand = _userBACObjects[i].DeadBand;
                    objBac.HighLimitEnabled = _userBACObjects[i].HighLimitEnabled;
                    objBac.LowLimitEnabled = _userBACObjects[i].LowLimitEnabled;

                    objBac.AlarmValueActive = _userBACObjects[i].AlarmValueActive;
                    objBac.AlarmValuesId = _userBACObjects[i].AlarmValuesId;
                    objBac.FaultValuesId = _userBACObjects[i].FaultValuesId;
                    // Alarm and fault values are copied into new lists with ToList, so the
                    // restored object does not share those lists with the snapshot.
                    objBac.AlarmValues = _userBACObjects[i].AlarmValues.ToList();
                    objBac.FaultValues = _userBACObjects[i].FaultValues.ToList();
                    objBac.FeedbackValue = _userBACObjects[i].FeedbackValue;

                    mInternal._bacObjects[idx] = objBac;
                }
            }
        }

        /// <summary>
        /// Replaces the filter, operation and remapping lists with fixed entries. Remapping 0
        /// (seven states) and remapping 1 (four states) are the conversion IDs passed with the mode
        /// and fan-speed commands in CreateSignalsWithParams and CreateSignalsWithParamsBroadcast.
        /// </summary>
        private void InitializeConversions()
        {
            mOperations.Clear();
            mFilters.Clear();

            //Operations
            //Invert
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.LUT_REMAP, 0, 0, 0, 0));
            //OFF_ON Filter
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.LUT_REMAP, 1, 0, 0, 0));

            //Remaps
            mRemappings.Clear();
            //Mode IU AHU, 7 states
            mRemappings.Add(JalvirixConversion.CreateRemapping(0, 7, 0, 0, new float[] { 0, 1, 2, 3, 4, 5, 6 },
                                                                           new float[] { 1, 4, 3, 2, 0, 5, 6 }));
            //FanSpeed IU, 4 states
            mRemappings.Add(JalvirixConversion.CreateRemapping(1, 4, 0, 0, new float[] { 0, 1, 2, 3 },
                                                                           new float[] { 1, 2, 3, 0 }));
        }

        /// <summary>
        /// Rebuilds both state-text tables. The first argument of each entry is the id that callers
        /// of CreateSMBacNetObject pass as state index: binary 2 Off/On for on/off objects,
        /// multistate 2 the nine unit types for the unit-type input. Multistate 7 lists all 16
        /// combinations of four status bits, with the lowest bit written last; for example, entry 5
        /// (bits 0 and 2 set) is "/-/DTUP/-/EXST".
        /// </summary>
        private void InitializeStateTexts()
        {
            mInternal._multiStateValues.Clear();
            mInternal._binaryStateValues.Clear();

            //Modes
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(0, 7, new string[] { "Heat", "Dry", "Fan", "Cool", "Auto", "Cool Storage", "Hot Water" }));
            //Fan Speed
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(1, 4, new string[] { "Low", "Mid", "High", "Auto" }));
            //Units
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(2, 9, new string[] { "Not Defined", "IU", "HE", "HT", "AHU", "ERV", "ERV+", "EHS", "CHILLER" }));
            //HW MODE HE HT
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(3, 3, new string[] { "Eco", "Standby", "Power" }));
            //HW MODE EHS
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(4, 4, new string[] { "Eco", "Standby", "Power", "Force" }));
            //VENT MODE
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(5, 4, new string[] { "Bypass", "HeatEx", "Sleep", "Auto" }));
            //VENT FAN SPEED
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(6, 3, new string[] { "Low", "High", "Turbo" }));

            //COMMUNICATION TESTING
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(7, 16, new string[] { "/-/-/-/-", "/-/-/-/EXST", "/-/-/RDY/-", "/-/-/RDY/EXST", "/-/DTUP/-/-", "/-/DTUP/-/EXST", "/-/DTUP/RDY/-",
                                                                                                                            "/-/DTUP/RDY/EXST", "/TPOK/-/-/-", "/TPOK/-/-/EXST", "/TPOK/-/RDY/-", "/TPOK/-/RDY/EXST", "/TPOK/DTUP/-/-", "/TPOK/DTUP/-/EXST",
                                                                                                                            "/TPOK/DTUP/RDY/-", "/TPOK/DTUP/RDY/EXST" }));

            //Address error
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(0, "No Error", "Error"));

            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(1, "OU Addressing OK", "Man. Addr in OU required"));

            //ONOFF States
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(2, "Off", "On"));

            //Swing States
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(3, "Swing Off", "Swing On"));

            //Alarm Test
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(4, "Normal", "Alarm"));

            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(5, "No Reset", "Reset"));

            //Restriction
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(6, "No Restriction", "Restriction"));

            //Buzzer
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(7, "Buzzer On", "Buzzer OFF"));
        }

        /// <summary>
        /// Asks for a border between two rows when the unit or the OU changes from lastIndex to
        /// cfgID, so each unit's and each OU's block is framed. A cfgID equal to the list count,
        /// one past the end, gives no border. Any other out-of-range index throws; the exception is
        /// logged and the method returns false.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                if (cfgID == mExternal._smObjects.Count)
                {
                    return false;
                }
                else if (mExternal._smObjects[cfgID].unitID != mExternal._smObjects[lastIndex].unitID || mExternal._smObjects[cfgID].OUid != mExternal._smObjects[lastIndex].OUid)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
        }

        /// <summary>
        /// Row checks are split by protocol; each side validates its own cells and reports through
        /// isCorrect.
        /// </summary>
        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        /// <summary>
        /// SM columns are checked by their index relative to the first SM column; for example, with
        /// 12 BACnet columns, grid column 14 is SM column 2. Columns beyond both sets are accepted
        /// without a check.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            RowValidation rowValidation = RowValidation.OK;

            if (colIndex < mInternal.columnsCount)//Internal Columns
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out rowValidation);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount)//External Columns
            {
                return mExternal.CheckAllowedValue((colIndex - mInternal.columnsCount), formattedValue, out errorMessage, out rowValidation);
            }

            return true;
        }

        /// <summary>
        /// Only the BACnet side contributes extra worksheets to the exported workbook.
        /// </summary>
        internal override void AddSpecificExcelWorksheets(XLWorkbook _workBookClosed)
        {
            this.mInternal.GetExcelSheet(_workBookClosed);
        }

        /// <summary>
        /// Hides a row only when HideDisabledRows is set and its SM device is disabled. Otherwise
        /// the row is made visible, so turning the option off shows hidden rows again on the next
        /// call.
        /// </summary>
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            if (HideDisabledRows)
            {
                row.Visible = mExternal.IsEnabledDevice(mExternal._smObjects[objCfgId]);
            }
            else
            {
                row.Visible = true;
            }
        }
    }
}
