/*
 * Ties a KNX HVAC internal protocol (mInternal) to an SM external protocol (mExternal) as one
 * project. The constructor builds both and hooks the internal protocol's events to handlers that
 * re-raise this class's events for the main form. XML parsing, XML writing and XBL node creation
 * are passed straight through to the matching protocol object. Before XBL generation,
 * PreXBLActions does four things in order: it copies the enabled objects of both protocols into
 * parallel enabled lists paired by position, builds the conversion table, groups status objects
 * that share a unit and signal into link-table collections, and rewrites each KNX object's
 * ExternalID from its SM partner. The license methods set object, unit, group-address and
 * association limits on the two protocols. CheckThisRowSpecific marks flag cells and read-only
 * cells on one signal grid row.
 */
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.Internal.HVAC;
using QuameTix.Protocols.SM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Linq;
using System.Windows.Forms;
using System.Reflection.Emit;
using System.Net.NetworkInformation;
using QuameTix.Properties;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectKnxSm : JalvirixProject
    {
        #region FIELDS
        #region SIGNAL TYPES

        /// <summary>
        /// Signal indices for the OU group. Each group (OU, ALL, IU) counts from its own start, so
        /// the same number appears in several groups and only has meaning together with its group.
        /// </summary>
        private const int SIG_KNX_SM_OU_COMM_ERROR = 0;
        private const int SIG_KNX_SM_OU_ADDRESSING_ERROR = 0;

        /// <summary>
        /// ALL group indices 1 to 10, numbered separately from the OU and IU groups.
        /// </summary>
        private const int SIG_KNX_SM_ALL_ONOFF = 1;
        private const int SIG_KNX_SM_ALL_OPMODE_HVAC = 2;
        private const int SIG_KNX_SM_ALL_OPMODE_1BYTE = 3;
        private const int SIG_KNX_SM_ALL_OPMODE_LEGACY = 4;
        private const int SIG_KNX_SM_ALL_FANSPEED = 5;
        private const int SIG_KNX_SM_ALL_FANSPEED_AUTO = 6;
        private const int SIG_KNX_SM_ALL_VANEPOSITION = 7;
        private const int SIG_KNX_SM_ALL_SETPOINT = 8;
        private const int SIG_KNX_SM_ALL_VENT_ONOFF = 9;
        private const int SIG_KNX_SM_ALL_HOTWATER_ONOFF = 10;

        /// <summary>
        /// IU group indices 0 to 122, mostly laid out as neighbouring pairs whose names differ only
        /// in _C_ versus _S_. The pairing is not uniform: _C_ names sit on even numbers through 41
        /// and from 44 to 51, but on odd numbers from 59 onward. Entries such as 42, 43 and 52 to
        /// 58 have no partner.
        /// </summary>
        private const int SIG_KNX_SM_IU_C_ONOFF = 0;
        private const int SIG_KNX_SM_IU_S_ONOFF = 1;
        private const int SIG_KNX_SM_IU_C_OPMODE_HVAC = 2;
        private const int SIG_KNX_SM_IU_S_OPMODE_HVAC = 3;
        private const int SIG_KNX_SM_IU_C_OPMODE_1BYTE = 4;
        private const int SIG_KNX_SM_IU_S_OPMODE_1BYTE = 5;
        private const int SIG_KNX_SM_IU_C_OPMODE_LEGACY = 6;
        private const int SIG_KNX_SM_IU_S_OPMODE_LEGACY = 7;
        private const int SIG_KNX_SM_IU_C_MODE_COOLHEAT = 8;
        private const int SIG_KNX_SM_IU_S_MODE_COOLHEAT = 9;
        private const int SIG_KNX_SM_IU_C_MODEON_HEAT = 10;
        private const int SIG_KNX_SM_IU_C_MODEON_COOL = 11;
        private const int SIG_KNX_SM_IU_C_MODE_AUTO = 12;
        private const int SIG_KNX_SM_IU_S_MODE_AUTO = 13;
        private const int SIG_KNX_SM_IU_C_MODE_HEAT = 14;
        private const int SIG_KNX_SM_IU_S_MODE_HEAT = 15;
        private const int SIG_KNX_SM_IU_C_MODE_COOL = 16;
        private const int SIG_KNX_SM_IU_S_MODE_COOL = 17;
        private const int SIG_KNX_SM_IU_C_MODE_FAN = 18;
        private const int SIG_KNX_SM_IU_S_MODE_FAN = 19;
        private const int SIG_KNX_SM_IU_C_MODE_DRY = 20;
        private const int SIG_KNX_SM_IU_S_MODE_DRY = 21;
        private const int SIG_KNX_SM_IU_C_MODE_COOLSTORAGE = 22;
        private const int SIG_KNX_SM_IU_S_MODE_COOLSTORAGE = 23;
        private const int SIG_KNX_SM_IU_C_MODE_HEATSTORAGE = 24;
        private const int SIG_KNX_SM_IU_S_MODE_HEATSTORAGE = 25;
        private const int SIG_KNX_SM_IU_C_FANSPEED_ENUM = 26;
        private const int SIG_KNX_SM_IU_S_FANSPEED_ENUM = 27;
        private const int SIG_KNX_SM_IU_C_FANSPEED_SCALE = 28;
        private const int SIG_KNX_SM_IU_S_FANSPEED_SCALE = 29;
        private const int SIG_KNX_SM_IU_C_FANSPEED_LOW = 30;
        private const int SIG_KNX_SM_IU_S_FANSPEED_LOW = 31;
        private const int SIG_KNX_SM_IU_C_FANSPEED_MID = 32;
        private const int SIG_KNX_SM_IU_S_FANSPEED_MID = 33;
        private const int SIG_KNX_SM_IU_C_FANSPEED_HIGH = 34;
        private const int SIG_KNX_SM_IU_S_FANSPEED_HIGH = 35;
        private const int SIG_KNX_SM_IU_C_FANSPEED_MANAUTO = 36;
        private const int SIG_KNX_SM_IU_S_FANSPEED_MANAUTO = 37;
        private const int SIG_KNX_SM_IU_C_VANES_SWING = 38;
        private const int SIG_KNX_SM_IU_S_VANES_SWING = 39;
        private const int SIG_KNX_SM_IU_C_SETPOINT = 40;
        private const int SIG_KNX_SM_IU_S_SETPOINT = 41;
        private const int SIG_KNX_SM_IU_S_AC_TEMP = 42;
        private const int SIG_KNX_SM_IU_C_KNX_TEMP = 43;
        private const int SIG_KNX_SM_IU_C_DISCH_SETPOINT_COOL_IU = 44;
        private const int SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_IU = 45;
        private const int SIG_KNX_SM_IU_C_DISCH_SETPOINT_COOL_AHU = 46;
        private const int SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_AHU = 47;
        private const int SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_IU = 48;
        private const int SIG_KNX_SM_IU_S_DISCH_SETPOINT_HEAT_IU = 49;
        private const int SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_AHU = 50;
        private const int SIG_KNX_SM_IU_S_DISCH_SETPOINT_HEAT_AHU = 51;
        private const int SIG_KNX_SM_IU_S_DISCH_CURRTEMP = 52;
        private const int SIG_KNX_SM_IU_S_ERROR_CODE = 53;
        private const int SIG_KNX_SM_IU_S_ERROR_CHILLERERROR = 54;
        private const int SIG_KNX_SM_IU_S_ERROR_CHILLERNUM = 55;
        private const int SIG_KNX_SM_IU_S_FILTER_SIGN = 56;
        private const int SIG_KNX_SM_IU_C_FILTER_RESET = 57;
        private const int SIG_KNX_SM_IU_S_COMM_STATUS = 58;
        private const int SIG_KNX_SM_IU_C_RC_DISABLED = 59;
        private const int SIG_KNX_SM_IU_S_RC_DISABLED = 60;
        private const int SIG_KNX_SM_IU_C_BUZZERSOUND = 61;
        private const int SIG_KNX_SM_IU_S_TYPE = 62;
        private const int SIG_KNX_SM_IU_C_HW_ONOFF = 63;
        private const int SIG_KNX_SM_IU_S_HW_ONOFF = 64;
        private const int SIG_KNX_SM_IU_C_HW_MODE_HEHT = 65;
        private const int SIG_KNX_SM_IU_S_HW_MODE_HEHT = 66;
        private const int SIG_KNX_SM_IU_C_HW_MODE_EHS = 67;
        private const int SIG_KNX_SM_IU_S_HW_MODE_EHS = 68;
        private const int SIG_KNX_SM_IU_C_HW_ECOMODE = 69;
        private const int SIG_KNX_SM_IU_S_HW_ECOMODE = 70;
        private const int SIG_KNX_SM_IU_C_HW_STANDBYMODE = 71;
        private const int SIG_KNX_SM_IU_S_HW_STANDBYMODE = 72;
        private const int SIG_KNX_SM_IU_C_HW_POWERMODE = 73;
        private const int SIG_KNX_SM_IU_S_HW_POWERMODE = 74;
        private const int SIG_KNX_SM_IU_C_HW_FORCEMODE = 75;
        private const int SIG_KNX_SM_IU_S_HW_FORCEMODE = 76;
        private const int SIG_KNX_SM_IU_C_HW_SETPOINT_HE = 77;
        private const int SIG_KNX_SM_IU_S_HW_SETPOINT_HE = 78;
        private const int SIG_KNX_SM_IU_C_HW_SETPOINT_HT = 79;
        private const int SIG_KNX_SM_IU_S_HW_SETPOINT_HT = 80;
        private const int SIG_KNX_SM_IU_C_HW_SETPOINT_EHS = 81;
        private const int SIG_KNX_SM_IU_S_HW_SETPOINT_EHS = 82;
        private const int SIG_KNX_SM_IU_S_HW_CURRTEMP = 83;
        private const int SIG_KNX_SM_IU_S_WI_TEMP = 84;
        private const int SIG_KNX_SM_IU_S_WO_TEMP = 85;
        private const int SIG_KNX_SM_IU_C_WO_SETPOINT_HE = 86;
        private const int SIG_KNX_SM_IU_S_WO_SETPOINT_HE = 87;
        private const int SIG_KNX_SM_IU_C_WO_SETPOINT_HT = 88;
        private const int SIG_KNX_SM_IU_S_WO_SETPOINT_HT = 89;
        private const int SIG_KNX_SM_IU_C_WO_SETPOINT_EHS = 90;
        private const int SIG_KNX_SM_IU_S_WO_SETPOINT_EHS = 91;
        private const int SIG_KNX_SM_IU_C_WO_SETPOINT_CHILLER = 92;
        private const int SIG_KNX_SM_IU_S_WO_SETPOINT_CHILLER = 93;
        private const int SIG_KNX_SM_IU_S_WO_SETPOINT_AVGTEMP = 94;
        private const int SIG_KNX_SM_IU_C_VENT_ONOFF = 95;
        private const int SIG_KNX_SM_IU_S_VENT_ONOFF = 96;
        private const int SIG_KNX_SM_IU_C_VENT_OPMODE = 97;
        private const int SIG_KNX_SM_IU_S_VENT_OPMODE = 98;
        private const int SIG_KNX_SM_IU_C_VENT_BYPASSMODE = 99;
        private const int SIG_KNX_SM_IU_S_VENT_BYPASSMODE = 100;
        private const int SIG_KNX_SM_IU_C_VENT_HEATEXMODE = 101;
        private const int SIG_KNX_SM_IU_S_VENT_HEATEXMODE = 102;
        private const int SIG_KNX_SM_IU_C_VENT_SLEEPMODE = 103;
        private const int SIG_KNX_SM_IU_S_VENT_SLEEPMODE = 104;
        private const int SIG_KNX_SM_IU_C_VENT_AUTOMODE = 105;
        private const int SIG_KNX_SM_IU_S_VENT_AUTOMODE = 106;
        private const int SIG_KNX_SM_IU_C_VENT_FS_ENUM = 107;
        private const int SIG_KNX_SM_IU_S_VENT_FS_ENUM = 108;
        private const int SIG_KNX_SM_IU_C_VENT_FS_SCALING = 109;
        private const int SIG_KNX_SM_IU_S_VENT_FS_SCALING = 110;
        private const int SIG_KNX_SM_IU_C_VENT_FS_LOW = 111;
        private const int SIG_KNX_SM_IU_S_VENT_FS_LOW = 112;
        private const int SIG_KNX_SM_IU_C_VENT_FS_HIGH = 113;
        private const int SIG_KNX_SM_IU_S_VENT_FS_HIGH = 114;
        private const int SIG_KNX_SM_IU_C_VENT_FS_TURBO = 115;
        private const int SIG_KNX_SM_IU_S_VENT_FS_TURBO = 116;
        private const int SIG_KNX_SM_IU_C_WINDFREE = 117;
        private const int SIG_KNX_SM_IU_S_WINDFREE = 118;
        private const int SIG_KNX_SM_IU_C_AIRCLEAN = 119;
        private const int SIG_KNX_SM_IU_S_AIRCLEAN = 120;
        private const int SIG_KNX_SM_IU_C_360CST = 121;
        private const int SIG_KNX_SM_IU_S_360CST = 122;


        #endregion

        #region KNX COMMON FIELDS

        #region MAIN GRID COLUMNS
        /// <summary>
        /// INTERNAL PROTOCOL: KNX
        /// </summary>
        public Protocols.KNX.Internal.HVAC.InternalKnx_Hvac mInternal;
        #endregion

        #endregion

        #region SM FIELDS
        /// <summary>
        /// EXTERNAL PROTOCOL: SM
        /// </summary>
        public ExternalSM mExternal;
        #endregion

        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXDEVICES = "MAXDEVICES";
        private const string ERROR_MAXGA = "MAXGA";
        private const string ERROR_MAXASSOCIATIONS = "MAXASSOCIATIONS";

        /// <summary>
        /// UpdateProjectLicense applies its limits only when this holds LicenseType.V_4_0.
        /// </summary>
        private int licenseType;

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        private SelroTor.V6CommObject _mComm;

        #endregion

        #region EVENTS

        /// <summary>
        /// EVENT TO CALL FROM MAIN FORM TO UPDATE SIGNAL PANEL FROM PROTOCOL FORM.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;

        /// <summary>
        /// EVENT TO CALL FROM MAIN FORM TO UPDATE A SPECIFIC ROW IN SIGNAL PANEL FROM PROTOCOL FORM.
        /// </summary>
        public override event EventHandler UpdateThisSignalGridView;
        /// <summary>
        /// Raised by UpdateNeedSaveProtocol with an empty string as sender.
        /// </summary>
        public override event EventHandler UpdateNeedSave;
        /// <summary>
        /// Raised by AutoEnumKNXGroupAddress, which passes on the internal protocol's sender and
        /// arguments unchanged.
        /// </summary>
        public override event EventHandler AutoEnumKNXColMainHandler;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// The base constructor runs first with the same arguments; initializeForm is also handed
        /// on to both protocol objects built here.
        /// </summary>
        public JalvirixProjectKnxSm(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) : base(_internal, _external, initializeForm)
        {
            // Specific code for this project type.
            this.AddressesStorer = new StoredHvacAddresses();
            this.mInternal = new Protocols.KNX.Internal.HVAC.InternalKnx_Hvac(initializeForm, DPTSpecificSelection.COMMON);
            // These subscriptions are how internal-protocol changes reach the main form: each
            // handler below re-raises a project event, so they are attached right after mInternal
            // is created.
            this.mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            this.mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            this.mInternal.AutoEnumKNXGroupAddress += AutoEnumKNXGroupAddress;
            this.mInternal.ParseDefaultGANode += ParseDefaultGANode;
            this.mExternal = new ExternalSM(initializeForm);

            // Registers this project type for the Jalvirix OEM code.
            this.OemCodes.Add((int)OemCode.JALVIRIX);
        }
        #endregion CONSTRUCTOR

        #region EVENT HANDLERS

        /// <summary>
        /// Forwards the internal protocol's auto-enumeration request to AutoEnumKNXColMainHandler,
        /// keeping the original sender and arguments.
        /// </summary>
        private void AutoEnumKNXGroupAddress(object sender, EventArgs e)
        {
            AutoEnumKNXColMainHandler(sender, e);
        }

        private void ParseDefaultGANode(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Builds a default three-part group address string for a signal. The signal index is made
        /// 1-based first. With no unit and no OU, the raw number becomes the address. With only an
        /// OU, the address is 0/1/(ou+1) and the signal is ignored. For a unit, the unit index
        /// picks both the main and middle groups by range. Example: unitIndex 16 and signalIdx 4
        /// give 2/2/5.
        /// </summary>
        private string GetDefaultGAValue(int unitIndex, int ou, int signalIdx)
        {
            signalIdx++;
            ushort defaultGA;
            if (unitIndex == -1)
            {
                if (ou == -1)
                {
                    // Here the 1-based index itself is the 16-bit address value, so signal 0
                    // becomes address value 1 before formatting.
                    defaultGA = (ushort)signalIdx;
                }
                else
                {
                    JalvirixKnx.ConvertStringToKNXAddress("0/1/" + (ou + 1), out defaultGA);
                }
            }
            else
            {
                // The IU signal constants serve here as unit-index bounds: units 0-14 go to middle
                // group 1, 15-29 to 2, 30-43 to 3, 44-59 to 4 and 60 onward to 5. Each band
                // restarts its main group at 1 by subtracting its lower bound.
                if (unitIndex < SIG_KNX_SM_IU_S_MODE_HEAT)
                {                                     
                    // Example: unitIndex 0 and signalIdx 0 give 1/1/1.
                    JalvirixKnx.ConvertStringToKNXAddress((unitIndex + 1) + "/1/" + signalIdx, out defaultGA);
                }
                else if (unitIndex < SIG_KNX_SM_IU_C_FANSPEED_LOW)
                {                                             
                    JalvirixKnx.ConvertStringToKNXAddress((unitIndex + 1 - SIG_KNX_SM_IU_S_MODE_HEAT) + "/2/" + signalIdx, out defaultGA);
                }
                else if (unitIndex < SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_IU)
                {                                             
                    JalvirixKnx.ConvertStringToKNXAddress((unitIndex + 1 - SIG_KNX_SM_IU_C_FANSPEED_LOW) + "/3/" + signalIdx, out defaultGA);
                }
                else if (unitIndex < SIG_KNX_SM_IU_S_RC_DISABLED)
                {                                             
                    JalvirixKnx.ConvertStringToKNXAddress((unitIndex + 1 - SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_IU) + "/4/" + signalIdx, out defaultGA);
                }
                else
                {                    
                    // This band has no upper bound: unit 60 gives main group 1 and unit 70 gives
                    // main group 11.
                    JalvirixKnx.ConvertStringToKNXAddress((unitIndex + 1 - SIG_KNX_SM_IU_S_RC_DISABLED) + "/5/" + signalIdx, out defaultGA);
                }
            }
            // The numeric address is turned back into a string in the format chosen by the
            // internal protocol's useExtendedAddresses flag.
            return JalvirixKnx.ConvertKNXAddressToString(defaultGA, 3, this.mInternal.useExtendedAddresses);
        }

        #endregion



        #region ABSTRACT CLASS IMPLEMENTATION METHODS

        /// <summary>
        /// EXTERNAL RELATED: FROM LINK OBJECT
        /// </summary>
        public override CompId CompatibilityID
        {
            // Constant for this KNX/SM pairing; it does not depend on project contents.
            get { return CompId.SM_ACN_KNX; }
        }


        #region XML PARSERS
        

        /// <summary>
        /// INTERNAL
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            this.mInternal.ParseProtocolXML(node);
        }

        /// <summary>
        /// The ref parameter is not reassigned here; the caller receives the element returned by
        /// the internal protocol.
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return this.mInternal.GetXMLProtocol(node, xDoc);
        }

        /// <summary>
        /// EXTERNAL
        /// </summary>
        public override void ParseExternalProtocol(XmlNode node)
        {
            this.mExternal.ParseProtocolXML(node);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return this.mExternal.GetXMLProtocol(node, xDoc);
        }

        #endregion

        #region XBL GENERATION

        /// <summary>
        /// INTERNAL
        /// </summary>
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return this.mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        /// <summary>
        /// EXTERNAL
        /// </summary>
        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return this.mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        #endregion



        #region ACTION BEFORE && ACTION AFTER
        /// <summary>
        /// TO BE CALLED UPON GENERATING XBL: DEEP PROTOCOL(REMOVED DISABLED SIGNALS)UPDATES ITEMS FROM THIS PROJECT PROTOCOLS TO MANAGE
        /// INDEXES COHERENCES THAN "DATASOURCE" IS EASIER TO INTERPRET BY GATEWAY.
        /// </summary>
        /// <returns></returns>
        public override bool PreXBLActions(out string messageError)
        {
            // Each exit either returns true with an empty message, or logs the exception and
            // returns false with the resource error text.
            messageError = string.Empty;
            try
            {
                //NEW LINKTABLE
                mLinkTable = new LinkTable();

                // All enabled lists and the link table are rebuilt from scratch, so repeated calls
                // do not accumulate entries from earlier runs.
                this.mInternal._enabledKnxObjects = new List<KnxComObject>();
                this.mExternal._enabledUnitList = new List<SMUnit>();
                this.mExternal._enabledOUUnits = new List<SM_OUUnit>();
                this.mExternal._enabledSMObjects = new List<SMObject>();

                // _knxObjects and _smObjects are walked by the same index, so entry i of each is
                // taken to describe the same signal. If _smObjects has no entry at an enabled
                // index, the lookup throws and the method fails through the catch.
                for (int i = 0; i < this.mInternal._knxObjects.Count; i++)
                {
                    if (this.mInternal._knxObjects[i].Enabled)
                    {
                        //CommunicationObjects 
                        var obj = new KnxComObject(this.mInternal._knxObjects[i]);
                        // Both copies get their position in the enabled lists as ID, so after this
                        // loop the k-th enabled KNX object and the k-th enabled SM object are
                        // partners with ID k. Example: with objects 0, 1 and 2 and only 1
                        // disabled, objects 0 and 2 get IDs 0 and 1.
                        obj.ExternalID = (short)this.mInternal._enabledKnxObjects.Count;
                        this.mInternal._enabledKnxObjects.Add(obj);

                        //SM Objects
                        var obj2 = new SMObject(this.mExternal._smObjects[i]);
                        obj2.externalID = (short)this.mExternal._enabledSMObjects.Count;
                        this.mExternal._enabledSMObjects.Add(obj2);
                    }
                }
                // Must run at this point. It indexes _enabledKnxObjects by each SM object's
                // externalID, which equals the object's position only until the link-table step
                // below overwrites some IDs. That step in turn reads the conversionIDs set here.
                this.CreateConversionsTable();
                

                //Create possible linktable
                foreach (var item in this.mExternal._unitList)
                {
                    var objectsByUnit = this.mExternal._enabledSMObjects.Where(x => x.isStatus && x.unitID == item.idx).ToList();

                    //Create LinkTable
                    foreach (var id in objectsByUnit.Select(x => x.signalIndex).Distinct().ToList())
                    {
                        // Objects with signalIndex -1 are dropped, so the -1 group is always empty
                        // and is never linked.
                        var groupObjects = objectsByUnit.Where(x => x.signalIndex == id && x.isStatus && x.signalIndex != -1).ToList();
                        // A collection is made only when two or more status objects of the same
                        // unit share a signal index; a lone object keeps its own ID and
                        // conversion.
                        if (groupObjects.Count() > 1)
                        {
                            //Get CommObjects
                            List<int> commOjectsToLink = new List<int>();
                            List<int> conversionsIDs = new List<int>();
                            foreach (var obj in groupObjects)
                            {
                                commOjectsToLink.Add(obj.externalID);
                                conversionsIDs.Add(obj.conversionID);
                            }
                            // The collection receives the current externalIDs (positions) and
                            // conversion IDs of the grouped objects, and returns its index in the
                            // link table.
                            int newIndex = this.mLinkTable.CreateLinkTableCollection((int)DataSourceType.COMMINT_TYPE, commOjectsToLink, conversionsIDs);
                            for (int i = 0; i < groupObjects.Count; i++)
                            {
                                if (groupObjects[i].signalIndex == id)
                                {
                                    //UPDATE OBJECT FROM LIST 
                                    int idxList = this.mExternal._enabledSMObjects.FindIndex(x => x.configID == groupObjects[i].configID);
                                    if (idxList != -1)
                                    {
                                        // Each grouped object is replaced by one that points at
                                        // the link collection instead of its own position. Its
                                        // conversion now travels with the collection, so its own
                                        // conversionID is reset to 255, the same value
                                        // CreateConversionsTable leaves on objects without filters
                                        // or operations.
                                        var obsToModify = new SMObject(this.mExternal._enabledSMObjects[idxList]);
                                        obsToModify.useLinkTable = true;
                                        obsToModify.externalID = (short)newIndex;
                                        obsToModify.conversionID = 255;
                                        this.mExternal._enabledSMObjects[idxList] = obsToModify;
                                    }
                                }
                            }
                        }

                    }
                }

                //FINISHED ENABLED OBJECTS. CONSTRUCT ARRAYS
                this.mExternal.MountUnitsArray();

                // The KNX ExternalID still holds the partner's position, so it can index
                // _enabledSMObjects even though some SM externalIDs now point into the link table.
                // The lookups below read _enabledUnitList and _enabledOUUnits; those lists were
                // emptied at the start and are read only after MountUnitsArray has run.
                for (int i = 0; i < this.mInternal._enabledKnxObjects.Count; i++)
                {
                    var obj = new KnxComObject(this.mInternal._enabledKnxObjects[i]);
                    var obsO = new SMObject(this.mExternal._enabledSMObjects[obj.ExternalID]);

                    // An SM object tied to a unit yields a unit index, and one tied only to an OU
                    // yields an OU index. With neither, both stay -1 and are passed on as -1.
                    int unitIndex = -1;
                    int oUIndex = -1;
                    if (obsO.unitID != -1)
                    {
                        unitIndex = JalvirixSM.GetRelativeIUIndex(obsO, this.mExternal._enabledUnitList);
                    }
                    else if (obsO.OUid != -1)
                    {
                        oUIndex = JalvirixSM.GetRelativeOUIndex(obsO, this.mExternal._enabledOUUnits);
                    }

                    //UPDATE OLD EXTERNALID
                    obj.ExternalID = (short)JalvirixSM.ConstructSMExternalID(obsO, unitIndex, oUIndex, false);
                    // The KNX object's final ExternalID is built from its SM partner and these
                    // relative indices, replacing the positional ID used for pairing.
                    this.mInternal._enabledKnxObjects[i] = obj;
                }
            }
            catch (Exception e)
            {
                // Any failure, including an index out of range from mismatched lists, is logged
                // and reported; the lists and link table may be left partly rebuilt.
                JalvirixLog.WriteError(e);
                messageError = Properties.Resources.error_preXBLActions;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks CreateConversionList for a conversion ID for each enabled object that has filters
        /// or operations, and stores that ID on the object; objects without any keep 255. KNX
        /// objects are processed first, then SM objects, all appending to the same fresh
        /// activeConversions list.
        /// </summary>
        private void CreateConversionsTable()
        {
            //Conversion list
            this.activeConversions = new List<Conversion>();

            //Update activeMappings
            this.activeMappings = this.mRemappings;

            //COMMUNICATION OBJECTS
            for (int i = 0; i < this.mInternal._enabledKnxObjects.Count; i++)
            {
                //Get and save filter and operation conversions
                int idConversion = 255;
                if (this.mInternal._enabledKnxObjects[i].FilterIDs.Count > 0 || this.mInternal._enabledKnxObjects[i].OperationIDs.Count > 0)
                {
                    idConversion = JalvirixConversion.CreateConversionList(this.mInternal._enabledKnxObjects[i].FilterIDs, this.mInternal._enabledKnxObjects[i].OperationIDs, this.mFilters, this.mOperations, this.activeConversions);
                }
                KnxComObject obs = new KnxComObject(this.mInternal._enabledKnxObjects[i]);
                obs.ConversionID = (short)idConversion;
                this.mInternal._enabledKnxObjects[i] = obs;
            }

            //SPECIFIC OBJECTS
            for (int i = 0; i < this.mExternal._enabledSMObjects.Count; i++)
            {
                //Get and save filter and operation conversions
                int idConversion = 255;
                // externalID still equals the object's position here, because PreXBLActions calls
                // this before linking, so it selects the paired KNX object.
                int _extdID = this.mExternal._enabledSMObjects[i].externalID;
                // The KNX partner's filters also trigger a call, but only the SM object's own
                // filter and operation IDs are handed to CreateConversionList.
                if (this.mExternal._enabledSMObjects[i].filterIDs.Count > 0 || this.mExternal._enabledSMObjects[i].operationIDs.Count > 0 || this.mInternal._enabledKnxObjects[_extdID].FilterIDs.Count > 0)
                {
                    idConversion = JalvirixConversion.CreateConversionList(this.mExternal._enabledSMObjects[i].filterIDs, this.mExternal._enabledSMObjects[i].operationIDs, this.mFilters, this.mOperations, this.activeConversions);

                }
                // The list entry is replaced by a new object that carries the ID, stored as a
                // short.
                SMObject obs = new SMObject(this.mExternal._enabledSMObjects[i]);
                obs.conversionID = (short)idConversion;
                this.mExternal._enabledSMObjects[i] = obs;
            }
        }

        /// <summary>
        /// Nothing to do after generation; always succeeds.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = string.Empty;
            return true;
        }

        #endregion
        #region UpdateProject

        /// <summary>
        /// The XBL elements are ignored and the update always reports success.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XblElement> XBLInfo)
        {
            return true;
        }

        /// <summary>
        /// Sets limits from a numeric license string. Values 4, 8, 32 and 64 give 10000 objects and
        /// that many units; 16 gives 1500 objects and 16 units; any other number gives -1 objects
        /// and 64 units. Example: "16" leads to 1500 objects, 1500 group addresses and 3000
        /// associations.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            // Convert.ToInt32 throws FormatException for non-numeric text and returns 0 for null,
            // and 0 falls to the default case.
            int license = Convert.ToInt32(appLicense);
            #region VERSION_A_1_0_0
            // Without the V_4_0 license type, nothing below runs and all limits stay as they were.
            if (this.licenseType == (int)LicenseType.V_4_0)
            {
                switch (license)
                {
                    case 4:
                        this.mInternal.maxObjects = 10000;
                        this.mExternal.maxObjects = 10000;
                        this.mExternal.maxUnits = 4;

                        break;
                    case 8:
                        this.mInternal.maxObjects = 10000;
                        this.mExternal.maxObjects = 10000;
                        this.mExternal.maxUnits = 8;

                        break;
                    case 16:
                        this.mExternal.maxUnits = 16;
                        this.mInternal.maxObjects = 1500;
                        this.mExternal.maxObjects = 1500;

                        break;
                    case 32:
                        this.mInternal.maxObjects = 10000;
                        this.mExternal.maxObjects = 10000;
                        this.mExternal.maxUnits = 32;

                        break;
                    case 64:
                        this.mInternal.maxObjects = 10000;
                        this.mExternal.maxObjects = 10000;
                        this.mExternal.maxUnits = 64;

                        break;
                    default:
                        this.mInternal.maxObjects = -1;
                        this.mExternal.maxObjects = -1;
                        this.mExternal.maxUnits = 64;

                        break;
                }
                // Group-address and association limits follow the object limit only when it is not
                // -1; with -1 they keep their earlier values. mExternal gets no derived limits of
                // this kind.
                if (this.mInternal.maxObjects != -1)
                {
                    this.mInternal.maxGAddress = this.mInternal.maxObjects;
                    this.mInternal.maxAssociations = this.mInternal.maxObjects * 2;
                }
            }
            #endregion VERSION_A_1_0_0
        }

        /// <summary>
        /// Pro, Lite500 and Lite3000 set both protocols to 100, 500 or 3000 objects without
        /// touching units, group addresses or associations. Any other selection sets -1, then lets
        /// UpdateProjectLicense overwrite it if a device license string is given.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case (int)LicenseType.Pro:
                    this.mInternal.maxObjects = 100;
                    this.mExternal.maxObjects = 100;
                    break;
                case (int)LicenseType.Lite500:
                    this.mInternal.maxObjects = 500;
                    this.mExternal.maxObjects = 500;
                    break;
                case (int)LicenseType.Lite3000:
                    this.mInternal.maxObjects = 3000;
                    this.mExternal.maxObjects = 3000;
                    break;
                default:
                    this.mInternal.maxObjects = -1;
                    this.mExternal.maxObjects = -1;
                    if (deviceLicense != null)
                    {
                        // This call may replace the -1 limits and set units, group addresses and
                        // associations, but only when licenseType is V_4_0.
                        this.UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        /// <summary>
        /// Counts enabled objects in the full KNX list, so the result does not depend on
        /// PreXBLActions having run.
        /// </summary>
        public override int GetActiveSignals()
        {
            int count = 0;
            foreach (var item in this.mInternal._knxObjects)
            {
                if (item.Enabled)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns the KNX object limit as last set by the license methods, which may be -1.
        /// </summary>
        public override int GetMaxSignals()
        {
            return this.mInternal.maxObjects;
        }

        /// <summary>
        /// The license string is not read; the result is always "-".
        /// </summary>
        internal static string GetLicenseComment(string appLicense)
        {
            const string DEFAULT_COMMENT = "-";

            #region VERSION 4.0
            return DEFAULT_COMMENT;
            #endregion VERSION 4.0
        }

        #endregion UpdateProject

        #region EVENTS UPDATES GRID VIEWS

        /// <summary>
        /// Re-raises the grid refresh with an empty string as sender, so subscribers never see the
        /// internal protocol object.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            this.UpdateSignalsGridView(string.Empty, e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender must be a CellModificationModel; any other type makes this cast throw
            // InvalidCastException.
            CellModificationModel model = (CellModificationModel)sender;
            this.UpdateThisSignalGridView(model, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            // Re-raises the need-save notification with an empty string as sender.
            this.UpdateNeedSave(string.Empty, e);
        }

        #endregion

        /// <summary>
        /// Reads the 1-based index in cell 0 and finds the matching SM object. It sets the R, T and
        /// W markers according to whether that object is a status object, then applies the same
        /// read-only pattern to every row. Example: a row whose first cell holds 5 uses
        /// _smObjects[4].
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {            
            // A null cell converts to 0 and gives index -1, which throws on the list lookup below.
            var index = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;
            //USE COMMON CELLS COLUMNS FOR KNX
            var _smObjWork = mExternal._smObjects[index];
            // Non-status rows show only W, while status rows show R and T and blank W, U and RI.
            // Cells not named in a branch keep whatever they held.
            if (!_smObjWork.isStatus)
            {
                dataGridViewRow.Cells[this.mInternal.COL_R].Value = "  ";
                dataGridViewRow.Cells[this.mInternal.COL_T].Value = "  ";
                dataGridViewRow.Cells[this.mInternal.COL_W].Value = "W";
            }
            else
            {
                dataGridViewRow.Cells[this.mInternal.COL_W].Value = "  ";
                dataGridViewRow.Cells[this.mInternal.COL_U].Value = "  ";
                dataGridViewRow.Cells[this.mInternal.COL_RI].Value = "  ";
                dataGridViewRow.Cells[this.mInternal.COL_R].Value = "R";
                dataGridViewRow.Cells[this.mInternal.COL_T].Value = "T";
            }
            //READ ONLY CELLS
            dataGridViewRow.Cells[this.mInternal.COL_DESCRIPTION].ReadOnly = true;
            dataGridViewRow.Cells[this.mInternal.COL_VALUES].ReadOnly = true;
            dataGridViewRow.Cells[this.mInternal.COL_DPT].ReadOnly = true;
            dataGridViewRow.Cells[this.mInternal.COL_U].ReadOnly = true;
            dataGridViewRow.Cells[this.mInternal.COL_T].ReadOnly = true;
            dataGridViewRow.Cells[this.mInternal.COL_RI].ReadOnly = true;
            dataGridViewRow.Cells[this.mInternal.COL_W].ReadOnly = true;
            dataGridViewRow.Cells[this.mInternal.COL_R].ReadOnly = true;

            // Listening and sending are the only cells in this pattern left editable, for status
            // and non-status rows alike.
            dataGridViewRow.Cells[this.mInternal.COL_LISTENING].ReadOnly = false;
            dataGridViewRow.Cells[this.mInternal.COL_SENDING].ReadOnly = false;

            //EXTERNAL
            dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_INDEX].ReadOnly = true;

            // External columns come after all internal ones, so their grid index is the internal
            // column count plus the external column number.
            dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_UNIT].ReadOnly = true;
            dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_IU].ReadOnly = true;
            dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_OU].ReadOnly = true;
            return dataGridViewRow;
        }
        #endregion
    }
}
