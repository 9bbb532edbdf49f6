/*
 * Pairs a list of KNX HVAC communication objects with a list of Hisense or Hitachi objects, index
 * by index. It keeps the two lists in step while units are switched on, moved or removed, while
 * the grid is edited, and while the project is checked or prepared for export. Creates and deletes
 * always touch both lists together. IncrementIdxConfig is called on both sides with the same
 * insert point and count, the Create methods fill that range, and both lists are re-sorted by
 * config ID. DeleteObject renumbers both lists back to their positions. User-set addresses and
 * flags are kept in AddressesStorer, so regenerated objects take them back.
 */
using ClosedXML.Excel;
using QuameTix.Enums;
using QuameTix.Protocols;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.Internal.HVAC;
using QuameTix.Protocols.HS;
using QuameTix.Properties;
using SelroTor;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Resources = QuameTix.Properties.Resources;

namespace QuameTix.Projects
{
    /// <summary>
    /// KNX (HVAC) to Hisense gateway project. The Hisense side, its units and signal blocks are
    /// the ones of the BACnet-Hisense project; each Hisense object is paired by position with a
    /// KNX communication object, as in the other KNX (HVAC) projects.
    /// </summary>
    public class JalvirixProjectKnxHs : JalvirixProject
    {
        #region Constants

        /// <summary>
        /// Broadcast signals have neither a unit nor an outdoor unit, so both IDs are -1. The
        /// values 0..4 are the spec indexes used by CreateSignalsWithParamsBroadcast,
        /// GetSignalName, GetDPTString and GetAllowedValues, and GetSignalsToAddBroadcast returns
        /// their count, 5.
        /// </summary>
        private const int SIG_KNX_HI_GLOBAL_ONOFF = 0;
        private const int SIG_KNX_HI_GLOBAL_MODE = 1;
        private const int SIG_KNX_HI_GLOBAL_FANSPEED = 2;
        private const int SIG_KNX_HI_GLOBAL_VANEPOS = 3;
        private const int SIG_KNX_HI_GLOBAL_SETPOINT = 4;
        /// <summary>
        /// Outdoor unit signals, 0..7. Each outdoor unit in use gets all eight, which is why
        /// CreateOUSignals adds 8. These values overlap the broadcast and indoor ones, so a signal
        /// is identified by its spec index together with its unit and outdoor unit IDs.
        /// </summary>
        private const int SIG_KNX_HI_OU_AIRTEMP_S = 0;
        private const int SIG_KNX_HI_OU_TOPTEMP_S = 1;
        private const int SIG_KNX_HI_OU_REALFREQ_S = 2;
        private const int SIG_KNX_HI_OU_CURRENT_S = 3;
        private const int SIG_KNX_HI_OU_VALVEOPEN_S = 4;
        private const int SIG_KNX_HI_OU_DISCHPRESS_S = 5;
        private const int SIG_KNX_HI_OU_SUCTPRESS_S = 6;
        private const int SIG_KNX_HI_OU_COMERROR = 7;
        /// <summary>
        /// Indoor unit signals, 0..37. These 38 entries match the count GetSignalsToAdd returns and
        /// the number of objects CreateSignalsWithParams creates per unit. Signals ending in _S are
        /// created with isStatus true; the _C signals and FilterReset are created with isStatus
        /// false.
        /// </summary>
        private const int SIG_KNX_HI_ONOFF_S = 0;
        private const int SIG_KNX_HI_ONOFF_C = 1;
        private const int SIG_KNX_HI_MODE_S = 2;
        private const int SIG_KNX_HI_MODE_C = 3;
        private const int SIG_KNX_HI_SETPOINT_S = 4;
        private const int SIG_KNX_HI_SETPOINT_C = 5;
        private const int SIG_KNX_HI_FANSPEED_S = 6;
        private const int SIG_KNX_HI_FANSPEED_C = 7;
        private const int SIG_KNX_HI_VANEPOS_S = 8;
        private const int SIG_KNX_HI_VANEPOS_C = 9;
        private const int SIG_KNX_HI_REMOTETEMP = 10;
        private const int SIG_KNX_HI_INLETTEMP = 11;
        private const int SIG_KNX_HI_OUTLETTEMP = 12;
        private const int SIG_KNX_HI_GASPIPE = 13;
        private const int SIG_KNX_HI_LIQUIDPIPE = 14;
        private const int SIG_KNX_HI_ERRORCODE = 15;
        private const int SIG_KNX_HI_FILTERSIGN = 16;
        private const int SIG_KNX_HI_FILTERRESET = 17;
        private const int SIG_KNX_HI_COMMSTATUS = 18;
        private const int SIG_KNX_HI_ALLOW_ONOFF_RC_S = 19;
        private const int SIG_KNX_HI_ALLOW_ONOFF_RC_C = 20;
        private const int SIG_KNX_HI_ALLOW_MODE_RC_S = 21;
        private const int SIG_KNX_HI_ALLOW_MODE_RC_C = 22;
        private const int SIG_KNX_HI_ALLOW_SETPOINT_RC_S = 23;
        private const int SIG_KNX_HI_ALLOW_SETPOINT_RC_C = 24;
        private const int SIG_KNX_HI_ALLOW_FAN_RC_S = 25;
        private const int SIG_KNX_HI_ALLOW_FAN_RC_C = 26;
        private const int SIG_KNX_HI_TYPE = 27;
        private const int SIG_KNX_HI_ADDRESS = 28;
        private const int SIG_KNX_HI_SYSADDRESS = 29;
        private const int SIG_KNX_HI_DEHUM = 30;
        private const int SIG_KNX_HI_DEHUM_CORRECT_S = 31;
        private const int SIG_KNX_HI_DEHUM_CORRECT_C = 32;
        private const int SIG_KNX_HI_COMP_STOPCAUSE = 33;
        private const int SIG_KNX_HI_VALVE_OPEN = 34;
        private const int SIG_KNX_HI_OPCONDITION = 35;
        private const int SIG_KNX_HI_SW_TEMP = 36;
        private const int SIG_KNX_HI_SW_CONFIG = 37;
        #endregion

        #region Variables

        /// <summary>
        /// The KNX side and the Hisense side. Their lists _knxObjects and _hiObjects are kept the
        /// same length and order, so index i on one side is the partner of index i on the other.
        /// After every create or delete, each object's config ID equals its index.
        /// </summary>
        public QuameTix.Protocols.KNX.Internal.HVAC.InternalKnx_Hvac mInternal;
        public QuameTix.Protocols.HS.ExternalHs mExternal;

        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXUNITS = "MAXUNITS";
        private const string ERROR_MAXGA = "MAXGA";
        private const string ERROR_MAXASSOCIATIONS = "MAXASSOCIATIONS";

        /// <summary>
        /// UpdateProjectLicense applies a device licence only while this is 0.
        /// </summary>
        private int licenseType;

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// Comm object set by InitializeExternalComms and passed on by LoadExternalConfigOptions.
        /// It is null until InitializeExternalComms has run.
        /// </summary>
        private V6CommObject _mComm;
        /// <summary>
        /// True when the project was built with External_Protocol.HITACHI. It selects the
        /// compatibility ID and is passed to ExternalHs and to the licence setup of the external
        /// form.
        /// </summary>
        private bool _isHitachi;

        /// <summary>
        /// CreateBroadcastSignals starts inserting at this config ID. While the field holds its
        /// default of 0, the broadcast block goes to the top of both lists.
        /// </summary>
        private int CalculteIdToInsertBroadcast;

        #endregion

        #region Events

        /// <summary>
        /// These events are raised towards the signals tab. The handlers below forward form and
        /// protocol events through them, mostly with an empty string as sender.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumKNXColMainHandler;
        public override event EventHandler StopUpdateSignalsGridView;

        #endregion

        /// <summary>
        /// Hitachi projects report HI_AC_KNX and all others HS_AC_KNX. The choice follows
        /// _isHitachi, which is fixed in the constructor.
        /// </summary>
        public override CompId CompatibilityID
        {
            get
            {
                if (_isHitachi)
                {
                    return CompId.HI_AC_KNX;
                }
                return CompId.HS_AC_KNX;
            }
        }

        #region Constructor

        /// <summary>
        /// Both protocol objects are built with the same initializeForm flag. Grid refreshes,
        /// single-cell updates and group address enumeration from InternalKnx_Hvac are wired to
        /// this project's own events. AddressesStorer starts empty, so generated objects take
        /// default addresses until user entries are stored.
        /// </summary>
        public JalvirixProjectKnxHs(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) : base(_internal, _external, initializeForm)
        {
            AddressesStorer = new StoredHvacAddresses();
            mInternal = new InternalKnx_Hvac(initializeForm, DPTSpecificSelection.COMMON);
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumKNXGroupAddress += AutoEnumKNXGroupAddress;
            mInternal.ParseDefaultGANode += ParseDefaultGANode;
            _isHitachi = _external == External_Protocol.HITACHI;
            mExternal = new ExternalHs(_isHitachi, initializeForm);
            OemCodes.Add(0); //Default
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Forwards the internal enumeration request unchanged to the handler of the signals tab.
        /// </summary>
        private void AutoEnumKNXGroupAddress(object sender, EventArgs e)
        {
            AutoEnumKNXColMainHandler(sender, e);
        }

        private void ParseDefaultGANode(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Default sending address of a signal. Broadcast signals use their 1-based number as the
        /// raw address, outdoor unit n (0-based) uses "0/n+1/signal". Indoor units take the main
        /// group from the unit number in bands of 15 units, the middle group selecting the band.
        /// </summary>
        private string GetDefaultGAValue(int unitIndex, int ou, int signalIdx)
        {
            // The signal index is made 1-based first, so signal 0 ends with address part 1.
            signalIdx++;
            ushort defaultGA;
            if (unitIndex == -1)
            {
                // A broadcast signal keeps its 1-based number as the raw numeric address. For
                // example, spec index 2 becomes 3 before formatting.
                if (ou == -1)
                {
                    defaultGA = (ushort)signalIdx;
                }
                else
                {
                    // Outdoor unit n becomes middle group n+1 under main group 0. For example, ou
                    // 2 with signal 0 gives "0/3/1".
                    JalvirixKnx.ConvertStringToKNXAddress("0/" + (ou + 1) + "/" + signalIdx, out defaultGA);
                }
            }
            else
            {
                // Indoor units are split into bands of 15: unitIndex 0..14 is band 0 and 15..29 is
                // band 1. For unitIndex 17 with signal 4, the band is 1, the main group is 17 + 1
                // - 15 = 3 and the middle group is 2, giving "3/2/5". For unitIndex 0 with signal
                // 0 the result is "1/1/1".
                const int UNITS_PER_BAND = 15;
                int band = unitIndex / UNITS_PER_BAND;
                JalvirixKnx.ConvertStringToKNXAddress((unitIndex + 1 - band * UNITS_PER_BAND) + "/" + (band + 1) + "/" + signalIdx, out defaultGA);
            }
            // The numeric address is turned back into a string with level argument 3 and the
            // extended-address setting of the KNX side, so the default follows that setting.
            return JalvirixKnx.ConvertKNXAddressToString(defaultGA, 3, mInternal.useExtendedAddresses);
        }

        #endregion

        #region XML methods

        /// <summary>
        /// The XML load and save methods pass the whole node to the matching protocol object, and
        /// this project adds nothing of its own to either node.
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocolXML(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocolXML(node);
        }

        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }
        #endregion

        #region XBL methods

        /// <summary>
        /// XBL node creation is delegated to each side. PreXBLActions is the step in this class
        /// that prepares their enabled lists and IDs.
        /// </summary>
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        public override bool PreXBLActions(out string messageError)
        {
            messageError = "";

            // Any exception during preparation is logged and reported as error_preXBLActions with
            // false. On success messageError stays empty.
            try
            {
                // All four enabled lists are started afresh, so a repeated export does not add to
                // the entries of an earlier run.
                mInternal._enabledKnxObjects = new List<KnxComObject>();
                mExternal._enabledUnitList = new List<HsUnit>();
                mExternal._enabledOUUnits = new List<Hs_OuUnit>();
                mExternal._enabledHIObjects = new List<HsObject>();

                for (int i = 0; i < mInternal._knxObjects.Count; i++)
                {
                    if (mInternal._knxObjects[i].Enabled)
                    {
                        // The enabled KNX list and the enabled Hisense list are filled in the same
                        // pass, so position k in one pairs with position k in the other. The
                        // ExternalID starts as that shared position.
                        KnxComObject insert = new KnxComObject(mInternal._knxObjects[i]);
                        insert.ExternalID = (short)mInternal._enabledKnxObjects.Count;
                        mInternal._enabledKnxObjects.Add(insert);

                        // _hiObjects is indexed with the KNX loop index. This relies on both full
                        // lists having the same length and order.
                        HsObject hsObj = mExternal._hiObjects[i];
                        hsObj.externalID = (short)mExternal._enabledHIObjects.Count;
                        mExternal._enabledHIObjects.Add(hsObj);
                    }
                }

                // Conversion tables must be built after the enabled lists exist, because they
                // index _enabledKnxObjects and _enabledHIObjects.
                CreateConversionsTable();

                // The relative index lookups below read _enabledUnitList and _enabledOUUnits,
                // which were emptied above, so MountUnitsArray must run before them.
                mExternal.MountUnitsArray();

                for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
                {
                    // Objects are copied, changed and written back into the list rather than
                    // edited in place.
                    KnxComObject obj = new KnxComObject(mInternal._enabledKnxObjects[i]);
                    // ExternalID still holds the position in _enabledHIObjects.
                    HsObject hsObj = mExternal._enabledHIObjects[obj.ExternalID];
                    int relativeIUIndex = -1;
                    int relativeOUIndex = -1;
                    // Only unit objects get a relative indoor index, and only outdoor unit objects
                    // get a relative outdoor index. Broadcast objects pass -1 for both. The
                    // ExternalID built from these replaces the shared position that the first pass
                    // stored.
                    if (hsObj.unitID != -1)
                    {
                        relativeIUIndex = JalvirixHs.GetRelativeIUIndex(hsObj, mExternal._enabledUnitList);
                    }
                    else if (hsObj.OUid != -1)
                    {
                        relativeOUIndex = JalvirixHs.GetRelativeOUIndex(hsObj, mExternal._enabledOUUnits);
                    }
                    obj.ExternalID = JalvirixHs.ConstructHSExternalID(hsObj, relativeIUIndex, relativeOUIndex);

                    mInternal._enabledKnxObjects[i] = obj;
                }

                mExternal.idxAddressingErr = mExternal._enabledHIObjects.Find(x => x.unitID == -1 && x.signalSpecIndex == 7 && x.OUid == -1).externalID;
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
        /// Gives every enabled object on both sides a conversion ID. It stays 255 when the object
        /// has no filters and no operations; otherwise it is the ID returned by
        /// CreateConversionList, which adds entries to activeConversions. activeConversions starts
        /// empty on each call, and activeMappings refers to the same list as mRemappings.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            activeMappings = mRemappings;
            for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
            {
                int convId = 255;
                if (mInternal._enabledKnxObjects[i].FilterIDs.Count > 0 || mInternal._enabledKnxObjects[i].OperationIDs.Count > 0)
                {
                    convId = JalvirixConversion.CreateConversionList(mInternal._enabledKnxObjects[i].FilterIDs, mInternal._enabledKnxObjects[i].OperationIDs, mFilters, mOperations, activeConversions);
                }

                KnxComObject internalAux = new KnxComObject(mInternal._enabledKnxObjects[i]);
                internalAux.ConversionID = (short)convId;
                mInternal._enabledKnxObjects[i] = internalAux;
            }

            for (int i = 0; i < mExternal._enabledHIObjects.Count; i++)
            {
                int convId = 255;
                if (mExternal._enabledHIObjects[i].filterIDs.Count > 0 || mExternal._enabledHIObjects[i].operationIDs.Count > 0)
                {
                    convId = JalvirixConversion.CreateConversionList(mExternal._enabledHIObjects[i].filterIDs, mExternal._enabledHIObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }

                // The HsObject is read out, changed and stored back. Every HsObject edit in this
                // class follows this copy-and-store pattern.
                HsObject externalAux = mExternal._enabledHIObjects[i];
                externalAux.conversionID = (short)convId;
                mExternal._enabledHIObjects[i] = externalAux;
            }
        }

        /// <summary>
        /// Nothing is done after export, and success is always reported.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            return true;
        }

        public override bool UpdateProjectParametersFromXBL(List<XblElement> XBLInfo)
        {
            return true;
        }

        /// <summary>
        /// The licence string must be a number, since Convert.ToInt32 throws on other text. A value
        /// of 16 allows 16 units and 1500 objects on each side; 64 allows 64 units and 3000
        /// objects. Any other number sets all three limits to -1, which CheckLicense treats as no
        /// limit.
        /// </summary>
        public override void UpdateProjectLicense(String appLicense)
        {
            Int32 licenseValue = Convert.ToInt32(appLicense);
            if (licenseType == 0)
            {
                switch (licenseValue)
                {
                    case 16:
                        {
                            mExternal.maxUnits = 16;
                            mInternal.maxObjects = 1500;
                            mExternal.maxObjects = 1500;
                            break;
                        }
                    case 64:
                        {
                            mExternal.maxUnits = 64;
                            mInternal.maxObjects = 3000;
                            mExternal.maxObjects = 3000;
                            break;
                        }
                    default:
                        {
                            mExternal.maxUnits = -1;
                            mInternal.maxObjects = -1;
                            mExternal.maxObjects = -1;
                            break;
                        }
                }
                // With a limit of 1500 objects this gives 1500 group addresses and 3000
                // associations. With -1 the earlier group address and association limits are left
                // as they were.
                if (mInternal.maxObjects != -1)
                {
                    // Group addresses match the object limit and associations are twice it.
                    mInternal.maxGAddress = mInternal.maxObjects;
                    mInternal.maxAssociations = mInternal.maxObjects * 2;
                }
            }
        }

        /// <summary>
        /// selectedIndex is read as a unit count: 4, 8, 32 or 64 units, with 250, 500, 1500 or 3000
        /// objects. These cases leave maxGAddress and maxAssociations unchanged. Any other value
        /// clears the unit and object limits to -1 and then, if a device licence string is given,
        /// applies it through UpdateProjectLicense.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, String deviceLicense)
        {
            switch (selectedIndex)
            {
                case 4:
                    {
                        mExternal.maxUnits = 4;
                        mInternal.maxObjects = 250;
                        mExternal.maxObjects = 250;
                        break;
                    }
                case 8:
                    {
                        mExternal.maxUnits = 8;
                        mInternal.maxObjects = 500;
                        mExternal.maxObjects = 500;
                        break;
                    }
                case 32:
                    {
                        mExternal.maxUnits = 32;
                        mInternal.maxObjects = 1500;
                        mExternal.maxObjects = 1500;
                        break;
                    }
                case 64:
                    {
                        mExternal.maxUnits = 64;
                        mInternal.maxObjects = 3000;
                        mExternal.maxObjects = 3000;
                        break;
                    }
                default:
                    {
                        mExternal.maxUnits = -1;
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        if (deviceLicense != null) { UpdateProjectLicense(deviceLicense); }
                        break;
                    }
            }
        }

        /// <summary>
        /// Counts enabled objects over the full KNX list, including virtual and general ones.
        /// </summary>
        public override int GetActiveSignals()
        {
            int nSignalsEnabled = 0;
            foreach (KnxComObject knxObj in mInternal._knxObjects)
            {
                if (knxObj.Enabled)
                {
                    nSignalsEnabled++;
                }
            }
            return nSignalsEnabled;
        }

        /// <summary>
        /// Returns -1 when no object limit is set.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Gives "-" whatever licence string is passed.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            return "-";
        }

        #endregion

        #region UI methods

        /// <summary>
        /// Grid refresh requests are forwarded with an empty sender, so the original sender is not
        /// passed on.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// The sender must be a CellModificationModel, or the cast throws.
        /// </summary>
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModificationModel celda = (CellModificationModel)sender;
            UpdateThisSignalGridView(celda, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Sets the flag columns and edit rights of a row from the Hisense object it shows. A
        /// control object shows only W, and a status object shows R and T, with the other flag
        /// cells blanked as two spaces. Only the listening and sending address cells stay editable.
        /// The description, values, DPT, flag cells and the external index, unit, IU and OU cells
        /// are all made read-only.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            // The first cell holds the 1-based row number.
            var index = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;
            // For example, the row numbered 5 reads _hiObjects[4].
            var hsObjWork = mExternal._hiObjects[index];
            if (!hsObjWork.isStatus)
            {
                dataGridViewRow.Cells[mInternal.COL_R].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_T].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_W].Value = "W";
            }
            else
            {
                dataGridViewRow.Cells[mInternal.COL_W].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_U].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_RI].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_R].Value = "R";
                dataGridViewRow.Cells[mInternal.COL_T].Value = "T";
            }
            dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_VALUES].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_DPT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_U].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_T].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_RI].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_W].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_R].ReadOnly = true;

            dataGridViewRow.Cells[mInternal.COL_LISTENING].ReadOnly = false;
            dataGridViewRow.Cells[mInternal.COL_SENDING].ReadOnly = false;

            // External cells are reached by adding mInternal.columnsCount, because the external
            // block follows the internal columns in each row.
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_UNIT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_IU].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_OU].ReadOnly = true;

            return dataGridViewRow;
        }

        /// <summary>
        /// Builds one row per object index up to mInternal.objectsCount. Each row holds the
        /// internal cells first, then the external cells for the same index, then the optional
        /// conversion cells.
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            List<DataGridViewRow> rowsAux = new List<DataGridViewRow>();

            try
            {
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow tempRow = new DataGridViewRow();
                    mInternal.PopulateRow(ref tempRow, i);
                    mExternal.PopulateRow(ref tempRow, i);

                    // ConversionsEnabled returns false in this class, so the conversion cells are
                    // not added here.
                    if (ConversionsEnabled()) { PopulateExtraParameters(ref tempRow, i); }

                    // Colours are set on each cell. An object whose device is disabled gives every
                    // cell of its row the disabled fore colour.
                    Color backColor = GetRowBackColor(i);
                    Color foreColor = GetRowForeColor(i);
                    foreach (DataGridViewCell cell in tempRow.Cells)
                    {
                        cell.Style.BackColor = backColor;
                        cell.Style.ForeColor = foreColor;
                    }

                    // The row is added first; ApplyRowVisualization and CheckThisRowSpecific then
                    // change it in place, and the row index passed is its position in rowsAux.
                    rowsAux.Add(tempRow);
                    ApplyRowVisualization(tempRow, i);
                    CheckThisRowSpecific(tempRow, -1, rowsAux.Count - 1);
                }
            }
            catch (Exception ex)
            {
                // On any failure the rows built so far are discarded, and the message is
                // message_errorDataGrid followed by the exception text.
                errorMessage = Resources.message_errorDataGrid + ex.Message;
                rows = null;
                return false;
            }

            rows = rowsAux;
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Adds two cells: a text cell holding the conversion summary, then a text-button cell
        /// showing "Enabled" or "-". The button handler depends on this order, because it edits the
        /// cell one column to the left of the clicked button.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell tempCell = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
            cell.Value = "";
            tempCell = new DataGridViewTextButtonCell
            {
                ButtonClickHandler = (o, e) =>
                {
                    // The grid is reached as the grandparent of the clicked control. The object
                    // index comes from the selected cell's row number, not from the row this cell
                    // was created for.
                    Control control = (Control)o;
                    DataGridViewCell currCell = ((DataGridView)control.Parent.Parent).SelectedCells[0];
                    // The grid shows 1-based numbers in column 0, so 1 is subtracted to get the
                    // list index.
                    i = Convert.ToInt32(currCell.OwningRow.Cells[0].Value) - 1;
                    DataGridViewCell cellToModify = (((DataGridView)control.Parent.Parent).Rows[i].Cells[currCell.ColumnIndex - 1]);
                    ConversionObject conversionInternal = JalvirixConversion.GetConversionObject(mInternal._knxObjects[i]);
                    ConversionObject conversionExternal = JalvirixConversion.GetConversionObject(mExternal._hiObjects[i]);

                    // The dialog gets the current conversions of both paired objects. Nothing
                    // changes unless the dialog reports saveResults.
                    using (frmSelectConversion conversions = new frmSelectConversion(mFilters, mOperations, conversionInternal, conversionExternal, Internal_Protocol.KNX, External_Protocol.HISENSE))
                    {
                        conversions.ShowDialog();
                        if (conversions.saveResults)
                        {
                            mInternal._knxObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._knxObjects[i], conversions.InternalObject);
                            mExternal._hiObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._hiObjects[i], conversions.ExternalObject);

                            // A filter or operation on either side fills the summary and shows
                            // "Enabled". When all four lists are empty, the summary is cleared and
                            // the button shows "-".
                            if (conversions.InternalObject.filterIDs.Count != 0 || conversions.InternalObject.operationIDs.Count != 0 || conversions.ExternalObject.filterIDs.Count != 0 || conversions.ExternalObject.operationIDs.Count != 0)
                            {
                                cellToModify.Value = JalvirixConversion.CreateStringFromConversions(conversions.InternalObject.filterIDs,
                                                                                                   conversions.InternalObject.operationIDs,
                                                                                                   conversions.ExternalObject.filterIDs,
                                                                                                   conversions.ExternalObject.operationIDs,
                                                                                                   -1);

                                e.Text = "Enabled";
                            }
                            else
                            {
                                cellToModify.Value = "";
                                e.Text = "-";
                            }
                            UpdateNeedSave("", e);
                        }
                    }
                    // The click is marked handled whether or not the dialog saved.
                    e.Handled = true;
                }
            };

            // The initial cell values follow the same rule as a save: any filter or operation on
            // either paired object gives a summary and "Enabled".
            if (mInternal._knxObjects[i].FilterIDs.Count != 0 || mInternal._knxObjects[i].OperationIDs.Count != 0 || mExternal._hiObjects[i].filterIDs.Count != 0 || mExternal._hiObjects[i].operationIDs.Count != 0)
            {
                cell.Value = JalvirixConversion.CreateStringFromConversions(mInternal._knxObjects[i].FilterIDs,
                                                                            mInternal._knxObjects[i].OperationIDs,
                                                                            mExternal._hiObjects[i].filterIDs,
                                                                            mExternal._hiObjects[i].operationIDs,
                                                                            -1);
                tempCell.Value = "Enabled";
            }
            else
            {
                tempCell.Value = "-";
            }

            row.Cells.Add(cell);
            row.Cells.Add(tempCell);

            // Virtual objects get a read-only button, so their conversions cannot be edited from
            // the grid.
            if (mInternal._knxObjects[i].IsVirtual) tempCell.ReadOnly = true;
        }

        /// <summary>
        /// Copies an edited grid row back into both objects. Cells from 0 up to the internal column
        /// count go to SaveThisRow of the KNX side, and the following external columns go to the
        /// Hisense side. With 12 internal and 5 external columns, for example, these are cells
        /// 0..11 and 12..16. Each cell is cloned and its value is copied explicitly.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow row = new DataGridViewRow();
            int objIndex = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;

            for (int j = 0; j < mInternal.GetInternalCols().Count; j++)
            {
                var cell = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                cell.Value = oldDataRow.Cells[j].Value;
                row.Cells.Add(cell);
            }
            mInternal.SaveThisRow(row, objIndex);
            row = new DataGridViewRow();
            for (int j = mInternal.GetInternalCols().Count; j < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; j++)
            {
                var cell = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                cell.Value = oldDataRow.Cells[j].Value;
                row.Cells.Add(cell);
            }
            mExternal.SaveThisRow(row, objIndex);
            // The address is saved after the row so the store sees the edited addresses, flags
            // and Enabled flag.
            StoreUserAddress(objIndex);
        }

        /// <summary>
        /// Records one object's sending address, enabled flag, listening addresses and flags in
        /// AddressesStorer, keyed by spec index, unit ID and outdoor unit ID. CreateKNXHSObject and
        /// its helpers read these entries back when objects are regenerated, so user edits survive
        /// unit changes and signal recreation.
        /// </summary>
        private void StoreUserAddress(int idxConfig)
        {
            string listeningAddr = JalvirixKnx.GetListeningGAString(mInternal._knxObjects[idxConfig].ListeningGAList);
            string flagsString = JalvirixKnx.GetFlagsStringFromObject(mInternal._knxObjects[idxConfig]);
            AddressesStorer.AddItem(mExternal._hiObjects[idxConfig].signalSpecIndex, mInternal._knxObjects[idxConfig].SendingGA.AddressString, mInternal._knxObjects[idxConfig].Enabled, mExternal._hiObjects[idxConfig].unitID, mExternal._hiObjects[idxConfig].OUid, -1, false, listeningAddr, flagsString);
        }

        public override void DeleteObject(int index)
        {
            // Callers that delete several objects go in descending config ID order. That way the
            // config IDs of the objects still to delete keep matching their positions after each
            // renumbering.
            mInternal._knxObjects.RemoveAt(index);
            mExternal._hiObjects.RemoveAt(index);
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._hiObjects.Count;

            // After a removal, ConfigID and ExternalID are reset to the list position in both
            // lists, which must stay the same length and order.
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                KnxComObject insert = new KnxComObject(mInternal._knxObjects[i]);
                insert.ConfigID = (short)i;
                insert.ExternalID = (short)i;
                mInternal._knxObjects[i] = insert;
            }

            for (int i = 0; i < mExternal._hiObjects.Count; i++)
            {
                var aux = mExternal._hiObjects[i];
                aux.configID = (short)i;
                aux.externalID = (short)i;
                mExternal._hiObjects[i] = aux;
            }
        }

        /// <summary>
        /// Every row reports as not removable.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            return false;
        }

        /// <summary>
        /// The virtual and general states are read from the KNX object of the pair.
        /// </summary>
        public override bool IsVirtualRow(int index)
        {
            if (mInternal._knxObjects[index].IsVirtual) return true;
            return false;
        }

        public override bool IsGeneralRow(int index)
        {
            if (mInternal._knxObjects[index].IsGeneral) return true;
            return false;
        }

        /// <summary>
        /// The fore colour depends only on whether the Hisense object's device is enabled.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (mExternal.IsEnabledDevice(mExternal._hiObjects[objectIndex]) == false)
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            return Color.Black;
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure: enabled signals, bus
        /// parameters, Hisense parameters, licence limits, then each enabled object.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            errorMessage = "";

            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }
            if (!CheckKNXParams())
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking KNX parameters";
                return false;
            }
            // CheckHIParams and CheckLicense fill errorMessage themselves. The bus parameter check
            // uses a fixed text.
            if (!mExternal.CheckHIParams(out errorMessage))
            {
                error = ErrorCheckProject.GENERAL;
                return false;
            }
            if (!CheckLicense(out errorMessage))
            {
                error = ErrorCheckProject.LICENSE;
                return false;
            }
            // CheckObjects leaves firstError at -1 when no object fails, and that value is what
            // decides the signal error.
            errorMessage = CheckObjects(ref firstError);
            if (firstError != -1)
            {
                error = ErrorCheckProject.SIGNAL;
                return false;
            }
            error = ErrorCheckProject.NO_ERROR;
            return true;
        }

        private bool CheckKNXParams()
        {
            return true;
        }

        /// <summary>
        /// Returns "0" when every enabled object passes; otherwise the first non-"0" message.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            // Only enabled objects are checked. CheckProjectObjects may set firstError, and the
            // loop stops at the first result other than "0".
            List<KnxComObject> enabledObjs = mInternal._knxObjects.Where(x => x.Enabled == true).ToList();
            for (int i = 0; i < enabledObjs.Count; i++)
            {
                string ret = mInternal.CheckProjectObjects(enabledObjs[i], ref firstError);
                if (ret != "0") return ret;
            }
            return "0";
        }

        private bool CheckLicense(out string errorMessage)
        {
            // Enabled lists are rebuilt so the group-address and association counts cover enabled
            // objects only.
            mInternal._enabledKnxObjects = new List<KnxComObject>();
            mExternal._enabledHIObjects = new List<HsObject>();

            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                if (mInternal._knxObjects[i].Enabled)
                {
                    KnxComObject auxObj = new KnxComObject(mInternal._knxObjects[i]);
                    // Here ExternalID is only the position in the enabled list. PreXBLActions
                    // builds the final IDs.
                    auxObj.ExternalID = (short)mInternal._enabledKnxObjects.Count;
                    mInternal._enabledKnxObjects.Add(auxObj);
                    mExternal._enabledHIObjects.Add(mExternal._hiObjects[i]);
                }
            }

            // MountGroupAddressesObject runs after the enabled lists are built. Its result is then
            // compared through _groupAddresses, and the associations are built and counted the
            // same way.
            mInternal.MountGroupAddressesObject();
            // Limits are checked in order: group addresses, associations, enabled objects. The
            // first limit exceeded returns its resource text with the limit appended; for example,
            // 1501 addresses against 1500 gives error_maxGA followed by "1500". A limit of -1
            // skips that check.
            if (mInternal.maxGAddress != -1)
            {
                if (mInternal._groupAddresses.Count > mInternal.maxGAddress)
                {
                    errorMessage = Resources.error_maxGA + mInternal.maxGAddress.ToString();
                    return false;
                }
            }
            mInternal.MountAssociationsObject();
            if (mInternal.maxAssociations != -1)
            {
                if (mInternal._associations.Count > mInternal.maxAssociations)
                {
                    errorMessage = Resources.error_maxAssociations + mInternal.maxAssociations.ToString();
                    return false;
                }
            }
            if (mInternal.maxObjects != -1)
            {
                if (mInternal._enabledKnxObjects.Count > mInternal.maxObjects)
                {
                    errorMessage = Resources.error_maxObjects + mInternal.maxObjects.ToString();
                    return false;
                }
            }
            // On success both temporary enabled lists are emptied again.
            mExternal._enabledHIObjects.Clear();
            mInternal._enabledKnxObjects.Clear();
            errorMessage = "";
            return true;
        }

        public override void UpdateConversionIndexes()
        {
            // Conversion references at or above the current filter or operation count are dropped,
            // walking backwards so RemoveAt does not shift entries not yet checked.
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                KnxComObject protAux = new KnxComObject(mInternal._knxObjects[i]);
                // With three filters the valid indexes are 0..2, so a reference to 3 is dropped
                // and one to 2 is kept. Operations are checked against mOperations the same way.
                for (int j = protAux.FilterIDs.Count; j > 0; j--)
                    if (protAux.FilterIDs[j - 1].ConversionIndex > (mFilters.Count - 1)) protAux.FilterIDs.RemoveAt(j - 1);
                for (int j = protAux.OperationIDs.Count; j > 0; j--)
                    if (protAux.OperationIDs[j - 1].ConversionIndex > (mOperations.Count - 1)) protAux.OperationIDs.RemoveAt(j - 1);
                mInternal._knxObjects[i] = protAux;
            }

            // The Hisense lists are trimmed by the same rule, each HsObject being copied out and
            // stored back.
            for (int i = 0; i < mExternal._hiObjects.Count; i++)
            {
                var protAux = mExternal._hiObjects[i];
                for (int j = protAux.filterIDs.Count; j > 0; j--)
                    if (protAux.filterIDs[j - 1].ConversionIndex > (mFilters.Count - 1)) protAux.filterIDs.RemoveAt(j - 1);
                for (int j = protAux.operationIDs.Count; j > 0; j--)
                    if (protAux.operationIDs[j - 1].ConversionIndex > (mOperations.Count - 1)) protAux.operationIDs.RemoveAt(j - 1);
                mExternal._hiObjects[i] = protAux;
            }
        }

        /// <summary>
        /// Hides the BACnet naming and instance controls and b_enum, and handles the tab's
        /// AutoEnumKNX event in this project.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.b_enum.Visible = false;
            control.AutoEnumKNX += new EventHandler<MyEventArgs>(AutoEnumKNX);
            return control;
        }

        /// <summary>
        /// The sender carries the start address, increment and level, and e.Args[0] must be the
        /// selected cells. When enumeration fails, nothing is stored and no save is flagged.
        /// </summary>
        public void AutoEnumKNX(object sender, MyEventArgs e)
        {
            KnxAutoEnumStruct enumArgs = (KnxAutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            if (!mInternal.AutoEnumGroupAddresses(enumArgs.StartAddress, enumArgs.Increment, enumArgs.Level, selectedCells, mInternal.columnsCount))
            {
                return;
            }
            foreach (DataGridViewCell cell in selectedCells)
            {
                // Each selected cell's row number minus one gives the object index. A row with
                // several selected cells is stored once per cell, so the new addresses survive a
                // later regeneration.
                StoreUserAddress(Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1);
            }
            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Swaps the row numbers of two moved rows, both in column 0 and in the first external
        /// column at mInternal.columnsCount. If the row numbered 5 is moved above row 4, it ends up
        /// numbered 4 and the other row numbered 5.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow dataGridViewRow, DataGridViewRow prevRow)
        {
            int configIDa = Convert.ToInt32(dataGridViewRow.Cells[0].Value);
            dataGridViewRow.Cells[0].Value = prevRow.Cells[0].Value;
            dataGridViewRow.Cells[mInternal.columnsCount].Value = prevRow.Cells[0].Value;

            prevRow.Cells[0].Value = configIDa.ToString();
            prevRow.Cells[mInternal.columnsCount].Value = configIDa.ToString();
        }

        /// <summary>
        /// The internal form is embedded in its host: it is not top-level, it scrolls and it fills
        /// the host. Vane position options are turned off, and each HVAC option change is routed to
        /// a handler below that stores it and flags a save.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalKNX_HVAC formInternal = (frmInternalKNX_HVAC)GetInternalForm();
            formInternal.UpdateInfo += UpdateInfoInternal;
            formInternal.TopLevel = false;
            formInternal.AutoScroll = true;
            formInternal.Dock = DockStyle.Fill;
            formInternal.SetVanesPosition(false);
            formInternal.UpdateOpMode += UpdateOpMode;
            formInternal.UpdateFanSpeed += UpdateFanSpeed;
            formInternal.UpdateVanePos += UpdateVanePos;
            formInternal.UpdateTempSensor += UpdateTempSensor;
            return formInternal;
        }

        /// <summary>
        /// The external form is embedded the same way. Its unit events drive signal creation and
        /// deletion through the handlers in the units region.
        /// </summary>
        public override Form LoadExternalForm()
        {
            frmExternalHs aux = (frmExternalHs)GetExternalForm();
            aux.ModifyUnitNoUpdate += ModifyUnitNoUpdate;
            aux.AddRemoveUnit += AddRemoveUnit;
            aux.ModifyUnit += ModifyUnit;
            aux.InitializeUnits += InitializeUnits;
            aux.StopUpdate += StopUpdate;
            aux.TopLevel = false;
            aux.AutoScroll = true;
            aux.Dock = DockStyle.Fill;
            return aux;
        }

        /// <summary>
        /// Fills the internal form from the KNX side settings, with autocheckNode set true while
        /// the controls are filled and false afterwards. The setback checkbox and label20 are
        /// hidden. Each combo box takes an enum value as its item index, so that value must be a
        /// valid index of the combo box.
        /// </summary>
        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalKNX_HVAC form = (frmInternalKNX_HVAC)_form;
            form.autocheckNode = true;

            form.tb_physicalAddress.Text = JalvirixKnx.ConvertKNXPhysicalAddressToString(mInternal.physicalAddress);
            form.cb_useExtAddresses.Checked = mInternal.useExtendedAddresses;
            form.cb_opModeSetback.Visible = false;
            form.label20.Visible = false;

            form.cb_opModeBaseDPT.SelectedIndex = (int)mInternal.operatingModeConfig.OpmodeDpt;
            form.cb_opModeDPT1001.Checked = mInternal.operatingModeConfig.Dpt1100Enabled;
            form.cb_opModeDPT5001.Checked = mInternal.operatingModeConfig.Dpt5001Enabled;
            form.cb_opModeSetback.Checked = mInternal.operatingModeConfig.EnableSetback;
            form.cb_opModeBitControl.Checked = mInternal.operatingModeConfig.BitControlEnabled;
            form.cb_opModeBitStatus.Checked = mInternal.operatingModeConfig.BitStatusEnabled;

            form.cb_tempSensorEnabled.Checked = mInternal.tempSensorConfig.Enabled;

            form.cb_fanSpeedDPT.SelectedIndex = (int)mInternal.fanSpeedConfig.DptValue;
            form.cb_fanSpeedAutoEnabled.Checked = mInternal.fanSpeedConfig.AutoEnabled;
            form.cb_fanSpeedBitControl.Checked = mInternal.fanSpeedConfig.BitControlEnabled;
            form.cb_fanSpeedBitStatus.Checked = mInternal.fanSpeedConfig.BitStatusEnabled;

            form.cb_vanePositionDPT.SelectedIndex = (int)mInternal.vanePositionConfig.DptValue;
            form.cb_vanePosAutoEnabled.Checked = mInternal.vanePositionConfig.AutoEnabled;
            form.cb_vanePositionBitControl.Checked = mInternal.vanePositionConfig.BitControlEnabled;
            form.cb_vanePositionBitStatus.Checked = mInternal.vanePositionConfig.BitStatusEnabled;
            form.autocheckNode = false;
        }

        /// <summary>
        /// Needs _mComm from InitializeExternalComms; if called before it, null is passed on.
        /// </summary>
        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalHs _externalForm = (frmExternalHs)_form;
            mExternal.LoadFormOptions(_externalForm, _mComm);
        }

        public override string GetButtonValue(object value, int columnIndex)
        {
            // Columns outside the internal protocol have no flag cycle.
            string result = "  ";
            string curValue = (string)value;
            // Inside the internal block, the next flag value comes from GetNextFlagValue. value
            // must be a string or null, or the cast throws.
            if (columnIndex < mInternal.columnsCount)
            {
                result = mInternal.GetNextFlagValue(curValue, columnIndex);
            }
            return result;
        }

        /// <summary>
        /// Keeps the comm object for LoadExternalConfigOptions. It then sets up the form's comms
        /// and its licence with the current unit limit and the Hitachi flag.
        /// </summary>
        public override void InitializeExternalComms(V6CommObject commObject, Control _form)
        {
            frmExternalHs _externalForm = (frmExternalHs)_form;
            _mComm = commObject;
            _externalForm.InitializeComms(_mComm);
            _externalForm.InitializeLicense(mExternal.maxUnits, _isHitachi);
        }

        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            try
            {
                // Up to two trailing line-end characters are removed, so both "\r\n" and a single
                // "\n" are stripped before the first character is tested.
                if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);
                if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);

                // Lines starting with '0' belong to the KNX side; all others go to the external
                // side.
                if (line.StartsWith("0"))
                {
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                }
                else
                {
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id, true);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged, and the failure is reported by setting both id and
                // value to -1.
                JalvirixLog.WriteError("Unable to ParseChangeOfValue", ex);
                id = -1; value = -1;
            }
        }

        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            // Any exception is logged, and an empty string is returned instead of a command line.
            try
            {
                // Column 1 is the KNX value column; any other column writes the external value.
                if (columnIndex == 1)
                    return mInternal.CreateInternalUpdateValueLine(value, id, rowIndex);
                return mExternal.CreateExternalUpdateValueLine(value, id);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Uses the same column rule as CreateUpdateValueLine: column 1 asks the KNX side and any
        /// other column asks the Hisense side, both with the object's config ID.
        /// </summary>
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                if (columnIndex == 1)
                    return mInternal.CreateInternalAskValueLine(objConfigID);
                return mExternal.CreateExternalAskValueLine(objConfigID);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Returns the KNX request first and the Hisense request second. If either side throws,
        /// both entries are empty strings.
        /// </summary>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                return new string[2] { mInternal.CreateInternalAskValueLine(objConfigID), mExternal.CreateExternalAskValueLine(objConfigID) };
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return new string[2] { "", "" };
            }
        }

        /// <summary>
        /// Each side decides write permission for the same object index.
        /// </summary>
        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        #endregion

        #region Excel methods

        /// <summary>
        /// Validates an imported row block by block: the internal block first and, unless it
        /// returns ERROR, the external block. Before each check, cells are cloned, given their
        /// values and made editable.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation retRow = RowValidation.OK;
            DataGridViewRow currRow = new DataGridViewRow();
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell newcell = (DataGridViewCell)row.Cells[i].Clone();
                newcell.Value = row.Cells[i].Value;
                currRow.Cells.Add(newcell);
                newcell.ReadOnly = false;
            }
            retRow = mInternal.CheckThisExcelRow(currRow, out errorMessage);
            if (retRow != RowValidation.ERROR)
            {
                currRow = new DataGridViewRow();
                for (int i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; i++)
                {
                    DataGridViewCell newcell = (DataGridViewCell)row.Cells[i].Clone();
                    newcell.Value = row.Cells[i].Value;
                    currRow.Cells.Add(newcell);
                    newcell.ReadOnly = false;
                }
                string errMsg;
                RowValidation retRow2 = mExternal.CheckThisExcelRow(currRow, out errMsg);
                // The more severe result wins.
                if (retRow2 > retRow)
                {
                    errorMessage = errMsg;
                    return retRow2;
                }
                // CheckConversionRowIntegrity is given the full row rather than a block.
                RowValidation retRow3 = CheckConversionRowIntegrity(row, null);
                if (retRow3 > retRow2)
                    return retRow3;
            }
            return retRow;
        }

        #endregion

        #region UI methods

        /// <summary>
        /// Handles only the physical address text box and the extended-address checkbox. The new
        /// value is stored in any case, but a save is flagged only when it differs from the old
        /// one.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            bool update = false;
            switch (control.Name)
            {
                case "tb_physicalAddress":
                    // The text is converted to the integer form stored in physicalAddress before
                    // comparing.
                    int physical = JalvirixKnx.ConvertStringToPhysicalKNXAddress(control.Text);
                    if (mInternal.physicalAddress != physical) update = true;
                    mInternal.physicalAddress = physical;
                    break;
                case "cb_useExtAddresses":
                    CheckBox checkBox = (CheckBox)control;
                    if (mInternal.useExtendedAddresses != checkBox.Checked) update = true;
                    mInternal.useExtendedAddresses = checkBox.Checked;
                    break;
            }
            if (update) UpdateNeedSave(sender, e);
        }

        // The Hisense signal set does not depend on the KNX (HVAC) options, so these only keep
        // the chosen option in the project and mark it for saving.
        private void UpdateOpMode(object sender, EventArgs e)
        {
            // The sender must be the option object itself. It replaces the stored one as sent, and
            // a save is flagged without any change to the signals.
            mInternal.operatingModeConfig = (OperatingMode)sender;
            UpdateNeedSave("", e);
        }

        private void UpdateFanSpeed(object sender, EventArgs e)
        {
            mInternal.fanSpeedConfig = (FanSpeed)sender;
            UpdateNeedSave("", e);
        }

        private void UpdateVanePos(object sender, EventArgs e)
        {
            mInternal.vanePositionConfig = (VanePosition)sender;
            UpdateNeedSave("", e);
        }

        private void UpdateTempSensor(object sender, EventArgs e)
        {
            mInternal.tempSensorConfig = (KnxTempSensor)sender;
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Forwards the external form's stop request to StopUpdateSignalsGridView with an empty
        /// sender.
        /// </summary>
        private void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView("", e);
        }

        #region Add remove modify units

        /// <summary>
        /// e must be a MyEventArgs with Args[0] as the unit index, Args[1] as forceUpdate and
        /// Args[2] as onlyUpdateEnabled. The sender is the edited unit and is copied before use.
        /// </summary>
        private void AddRemoveUnit(object sender, EventArgs e)
        {
            MyEventArgs arg = (MyEventArgs)e;
            HsUnit auxUnit = new HsUnit((HsUnit)sender);
            int unitIndex = (int)arg.Args[0];
            bool forceUpdate = (bool)arg.Args[1];
            bool onlyUpdateEnabled = (bool)arg.Args[2];

            // The old outdoor unit and enabled state are read before the list entry is replaced.
            int oldUnitIndex = mExternal._unitList[unitIndex].outdoorUnit;
            int newUnitIndex = auxUnit.outdoorUnit;
            bool oldUnitEnabled = mExternal._unitList[unitIndex].enabled;
            bool newUnitEnabled = auxUnit.enabled;

            // An unchanged unit refreshes the grid and flags a save only when forceUpdate and
            // onlyUpdateEnabled are both set.
            if (JalvirixHs.HSUnitsEqual(auxUnit, mExternal._unitList[unitIndex]))
            {
                if (forceUpdate && onlyUpdateEnabled)
                {
                    UpdateSignalsGridView("", e);
                    UpdateNeedSave("", e);
                }
                return;
            }

            // The new unit is stored before any signals change, because UpdateOUSignals and
            // CreateUnitSignals read the unit list.
            mExternal._unitList[unitIndex] = auxUnit;


            // A disabled unit loses all its signals first. UpdateOUSignals then removes the old
            // outdoor unit signals if no other enabled unit uses that outdoor unit, and it adds
            // none because this unit is disabled.
            if (!mExternal._unitList[unitIndex].enabled)
            {
                DeleteUnitSignals(mExternal._unitList[unitIndex]);
                UpdateOUSignals(oldUnitIndex, newUnitIndex, unitIndex);
            }
            else
            {
                // A unit that is switched on gets its outdoor unit signals before its own 38. A
                // unit that was already enabled keeps its signals unchanged here.
                if (newUnitEnabled && !oldUnitEnabled)
                {
                    UpdateOUSignals(oldUnitIndex, newUnitIndex, unitIndex);
                    CreateUnitSignals(mExternal._unitList[unitIndex]);
                }
            }
            // objectsCount is synced on both sides after each change, because
            // PopulateSignalsGridView builds rows up to mInternal.objectsCount.
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._hiObjects.Count;
            if (forceUpdate)
            {
                UpdateSignalsGridView("", e);
                UpdateNeedSave("", e);
            }

            return;
        }

        /// <summary>
        /// A changed unit is stored, and if it is disabled nothing else happens. Otherwise its
        /// signals are deleted, the outdoor unit signals follow a possible change of outdoor unit,
        /// and its 38 signals are recreated with stored addresses taken back from AddressesStorer.
        /// A save is flagged even without forceUpdate.
        /// </summary>
        private void ModifyUnit(object sender, EventArgs e)
        {
            
            MyEventArgs arg = (MyEventArgs)e;
            HsUnit auxUnit = new HsUnit((HsUnit)sender);
            int unitIndex = (int)arg.Args[0];
            bool forceUpdate = (bool)arg.Args[1];


            // The previous outdoor unit is read before the list entry is overwritten.
            int lastOUIndex = mExternal._unitList[unitIndex].outdoorUnit;
            int newOUIndex = auxUnit.outdoorUnit;

            if (JalvirixHs.HSUnitsEqual(auxUnit, mExternal._unitList[unitIndex]))
            {
                return;
            }
            mExternal._unitList[unitIndex] = auxUnit;

            if (!auxUnit.enabled)
            {
                return;
            }
            DeleteUnitSignals(mExternal._unitList[unitIndex]);
            UpdateOUSignals(lastOUIndex, newOUIndex, unitIndex);
            CreateUnitSignals(mExternal._unitList[unitIndex]);
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._hiObjects.Count;

            if (forceUpdate)
            {
                UpdateSignalsGridView("", e);
            }

            UpdateNeedSave("", e);

            return;
        }
        /// <summary>
        /// Keeps one set of eight outdoor unit signals per outdoor unit in use. The old set is
        /// removed only if no other enabled unit still uses oldOUIndex. A new set is added only if
        /// the current unit is enabled and no other enabled unit already uses newOUIndex. For
        /// example, with units A and B on outdoor unit 0 and B moved to 1, the set for 0 stays
        /// because of A, and a set for 1 is created.
        /// </summary>
        private void UpdateOUSignals(int oldOUIndex, int newOUIndex, int currentUnit)
        {
            bool addNewOUSignals = true;
            bool deleteOldOUSignals = true;
            if (!mExternal._unitList[currentUnit].enabled)
                addNewOUSignals = false;

            for (int i = 0; i < mExternal._unitList.Count; i++)
            {
                if (mExternal._unitList[i].idx != currentUnit && mExternal._unitList[i].enabled)
                {
                    if (mExternal._unitList[i].outdoorUnit == oldOUIndex) deleteOldOUSignals = false;
                    if (mExternal._unitList[i].outdoorUnit == newOUIndex) addNewOUSignals = false;
                }
            }
            if (deleteOldOUSignals)
            {
                // Deletion runs from the highest config ID down, so the IDs not yet deleted still
                // match their positions after each renumbering.
                var OUObjs = mExternal._hiObjects.Where(x => x.unitID == -1 && x.OUid == oldOUIndex).ToList().OrderByDescending(x => x.configID).ToList();
                for (int i = 0; i < OUObjs.Count; i++)
                {
                    DeleteObject(OUObjs[i].configID);
                }
            }


            if (addNewOUSignals)
            {
                // The new set is placed after the last outdoor unit object whose OUid is below
                // oldOUIndex. Without one, it starts at config ID 5, the broadcast count returned
                // by GetSignalsToAddBroadcast.
                List<HsObject> OUObjs = mExternal._hiObjects.Where(x => (x.unitID == -1 && x.OUid != -1) && x.OUid < oldOUIndex).ToList();
                if (OUObjs.Count > 0)
                {
                    HsObject lastObject = OUObjs.OrderByDescending(x => x.configID).First();
                    CreateOUSignals(newOUIndex, lastObject.configID + 1);

                }
                else
                {
                    CreateOUSignals(newOUIndex, 5);

                }
            }
            return;
        }

        /// <summary>
        /// Inserts the eight signals of one outdoor unit at configIDOffset and returns the first
        /// config ID after them. For example, offset 5 gives objects 5..12 and returns 13.
        /// </summary>
        public int CreateOUSignals(int ouIndex, int configIDOffset)
        {
            int signalsToAdd = 8;
            // IncrementIdxConfig is called on both sides with the same arguments, so the two lists
            // stay aligned.
            mInternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
            CreateThisOUSignals(ouIndex, configIDOffset);

            // Sorting by config ID restores the rule that list position equals config ID.
            mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
            mExternal._hiObjects = mExternal._hiObjects.OrderBy(x => x.configID).ToList();

            return (configIDOffset + signalsToAdd);
        }

        /// <summary>
        /// With configID -1 the objects take the current list length as their first config ID. The
        /// eight KNX objects are created as status, virtual and not general.
        /// </summary>
        private void CreateThisOUSignals(int ouIndex, int configID = -1)
        {

            int insertingConfigId;
            if (configID == -1) insertingConfigId = mInternal._knxObjects.Count;
            else insertingConfigId = configID;

            CreateKNXHSObject(null, ouIndex, SIG_KNX_HI_OU_AIRTEMP_S, insertingConfigId++, true, true, 0, true, false);
            CreateKNXHSObject(null, ouIndex, SIG_KNX_HI_OU_TOPTEMP_S, insertingConfigId++, true, true, 0, true, false);
            CreateKNXHSObject(null, ouIndex, SIG_KNX_HI_OU_REALFREQ_S, insertingConfigId++, true, true, 0, true, false);
            CreateKNXHSObject(null, ouIndex, SIG_KNX_HI_OU_CURRENT_S, insertingConfigId++, true, true, 0, true, false);
            CreateKNXHSObject(null, ouIndex, SIG_KNX_HI_OU_VALVEOPEN_S, insertingConfigId++, true, true, 0, true, false);
            CreateKNXHSObject(null, ouIndex, SIG_KNX_HI_OU_DISCHPRESS_S, insertingConfigId++, true, true, 0, true, false);
            CreateKNXHSObject(null, ouIndex, SIG_KNX_HI_OU_SUCTPRESS_S, insertingConfigId++, true, true, 0, true, false);
            CreateKNXHSObject(null, ouIndex, SIG_KNX_HI_OU_COMERROR, insertingConfigId++, true, true, 0, true, false);

            // The external objects restart from the same configID so each one pairs with the
            // KNX object created at the same position.
            if (configID == -1) insertingConfigId = mExternal._hiObjects.Count;
            else insertingConfigId = configID;

            mExternal.CreateHIObject(insertingConfigId++, insertingConfigId, -1, ouIndex, true, true, true, 0, SIG_KNX_HI_OU_AIRTEMP_S, -1);
            mExternal.CreateHIObject(insertingConfigId++, insertingConfigId, -1, ouIndex, true, true, true, 1, SIG_KNX_HI_OU_TOPTEMP_S, -1);
            mExternal.CreateHIObject(insertingConfigId++, insertingConfigId, -1, ouIndex, true, true, true, 4, SIG_KNX_HI_OU_REALFREQ_S, -1);
            mExternal.CreateHIObject(insertingConfigId++, insertingConfigId, -1, ouIndex, true, true, true, 5, SIG_KNX_HI_OU_CURRENT_S, -1);
            mExternal.CreateHIObject(insertingConfigId++, insertingConfigId, -1, ouIndex, true, true, true, 6, SIG_KNX_HI_OU_VALVEOPEN_S, -1);
            mExternal.CreateHIObject(insertingConfigId++, insertingConfigId, -1, ouIndex, true, true, true, 2, SIG_KNX_HI_OU_DISCHPRESS_S, -1);
            mExternal.CreateHIObject(insertingConfigId++, insertingConfigId, -1, ouIndex, true, true, true, 3, SIG_KNX_HI_OU_SUCTPRESS_S, -1);
            mExternal.CreateHIObject(insertingConfigId++, insertingConfigId, -1, ouIndex, true, true, true, 7, SIG_KNX_HI_OU_COMERROR, -1);
        }

        /// <summary>
        /// Rebuilds all unit and outdoor unit signals from a copy of the sender's unit list.
        /// Broadcast signals, which have neither ID, are kept. Outdoor unit sets come first, one
        /// for each distinct outdoor unit of an enabled unit, then the 38 signals of each enabled
        /// unit in list order.
        /// </summary>
        private void InitializeUnits(object sender, EventArgs e)
        {
            List<HsUnit> unitsAux = (List<HsUnit>)sender;
            mExternal._unitList = unitsAux.ToList();
            // Deletes from the highest config ID down, for the same reason as in UpdateOUSignals.
            var toDeleteObjects = mExternal._hiObjects.Where(x => x.unitID != -1 || x.OUid != -1).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (HsObject obj in toDeleteObjects)
            {
                DeleteObject(obj.configID);
            }

            // Outdoor unit signals are created before unit signals. CalculteIdToInsert counts
            // objects with unitID -1, which includes the outdoor unit objects, so each unit's
            // block lands after them.
            InitializeOUSignals();
            foreach (HsUnit unit in mExternal._unitList)
            {
                if (unit.enabled == true)
                {
                    CreateUnitSignals(unit);
                    mInternal.objectsCount = mInternal._knxObjects.Count;
                    mExternal.objectsCount = mExternal._hiObjects.Count;
                }
            }

            UpdateSignalsGridView("", e);
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Deletes and recreates the five broadcast signals, syncs the counts, then flags a save
        /// and refreshes the grid.
        /// </summary>
        private void InitializeBroadcastSignals()
        {
            DeleteBroadcastSignals();
            CreateBroadcastSignals();
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._hiObjects.Count;

            UpdateNeedSave("", new EventArgs());
            UpdateSignalsGridView("", new EventArgs());
        }

        /// <summary>
        /// Inserts the broadcast block at CalculteIdToInsertBroadcast on both sides, then re-sorts
        /// both lists by config ID.
        /// </summary>
        public void CreateBroadcastSignals()
        {

            int insertConfigId = CalculteIdToInsertBroadcast;

            int signalsToAdd = GetSignalsToAddBroadcast();
            mInternal.IncrementIdxConfig(insertConfigId - 1, signalsToAdd);

            mExternal.IncrementIdxConfig(insertConfigId - 1, signalsToAdd);
            CreateSignalsWithParamsBroadcast(insertConfigId);

            mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
            mExternal._hiObjects = mExternal._hiObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Must equal the five CreateKNXHSObject calls in CreateSignalsWithParamsBroadcast.
        /// </summary>
        private int GetSignalsToAddBroadcast()
        {
            return 5;
        }

        /// <summary>
        /// Broadcast signals are the objects whose unitID and OUid are both -1.
        /// </summary>
        private void DeleteBroadcastSignals()
        {
            var toDeleteObjects = mExternal._hiObjects.Where(x => x.unitID == -1 && x.OUid == -1).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (HsObject obj in toDeleteObjects)
            {
                DeleteObject(obj.configID);
            }
        }

        /// <summary>
        /// Distinct keeps first-seen order: enabled units on outdoor units 2, 0, 2 give [2, 0].
        /// Each set is placed after the last outdoor unit object with a lower OUid, or at config ID
        /// 5 when none exists. In that example, set 2 goes to 5, then set 0 is also inserted at 5,
        /// before it.
        /// </summary>
        private void InitializeOUSignals()
        {
            List<int> ouIndexes = mExternal._unitList.Where(x => x.enabled == true).Select(x => x.outdoorUnit).Distinct().ToList();

            for (int i = 0; i < ouIndexes.Count; i++)
            {
                List<HsObject> OUObjs = mExternal._hiObjects.Where(x => (x.unitID == -1 && x.OUid != -1) && x.OUid < ouIndexes[i]).ToList();
                if (OUObjs.Count > 0)
                {
                    HsObject lastObject = OUObjs.OrderByDescending(x => x.configID).First();
                    CreateOUSignals(ouIndexes[i], lastObject.configID + 1);
                }
                else
                {
                    CreateOUSignals(ouIndexes[i], 5);
                }
            }
        }

        /// <summary>
        /// Stores a changed unit and flags a save without touching any signal.
        /// </summary>
        private void ModifyUnitNoUpdate(object sender, EventArgs e)
        {
            MyEventArgs arg = (MyEventArgs)e;
            HsUnit auxUnit = new HsUnit((HsUnit)sender);
            int unitIndex = (int)arg.Args[0];

            if (JalvirixHs.HSUnitsEqual(auxUnit, mExternal._unitList[unitIndex]))
            {
                return;
            }
            mExternal._unitList[unitIndex] = auxUnit;
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Removes every object that belongs to the unit with this idx, highest config ID first.
        /// </summary>
        private void DeleteUnitSignals(HsUnit unit)
        {
            var toDeleteObjs = mExternal._hiObjects.Where(x => x.unitID == unit.idx).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (HsObject obj in toDeleteObjs)
            {
                DeleteObject(obj.configID);
            }
        }

        /// <summary>
        /// Inserts the unit's 38 signals where CalculteIdToInsert points. IncrementIdxConfig is
        /// called on both sides before creation, and both lists are re-sorted by config ID
        /// afterwards.
        /// </summary>
        public void CreateUnitSignals(HsUnit unit)
        {
            int insertId = CalculteIdToInsert(unit.idx);

            int signalsToAdd = GetSignalsToAdd(unit);
            mInternal.IncrementIdxConfig(insertId - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(insertId - 1, signalsToAdd);
            CreateSignalsWithParams(unit, insertId);

            mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
            mExternal._hiObjects = mExternal._hiObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Creates the KNX objects of one unit, then the Hisense objects with the same config IDs.
        /// enabled is passed true for each object, and none is virtual or general. The trailing
        /// conversion IDs 0, 2 and 1 on the mode, fan speed and vane controls match the IDs of the
        /// three operations that InitializeConversions creates.
        /// </summary>
        private void CreateSignalsWithParams(HsUnit unit, int configID = -1)
        {
            int insertingConfigId;
            if (configID == -1) insertingConfigId = mInternal._knxObjects.Count;
            else insertingConfigId = configID;

            // Without stored flags, status signals get T and R, while the _C controls and
            // FilterReset get W.
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_ONOFF_S, insertingConfigId++, true, true, 0, false, false); // Onoff
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_ONOFF_C, insertingConfigId++, false, true, 0, false, false); // Onoff
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_MODE_S, insertingConfigId++, true, true, 0, false, false); //Mode
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_MODE_C, insertingConfigId++, false, true, 0, false, false, 0);//Mode
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_SETPOINT_S, insertingConfigId++, true, true, 0, false, false); //Setpoint
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_SETPOINT_C, insertingConfigId++, false, true, 0, false, false); //Setpoint
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_FANSPEED_S, insertingConfigId++, true, true, 0, false, false); //FanSpeed
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_FANSPEED_C, insertingConfigId++, false, true, 0, false, false, 2); //FanSpeed
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_VANEPOS_S, insertingConfigId++, true, true, 0, false, false); //VanePos
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_VANEPOS_C, insertingConfigId++, false, true, 0, false, false, 1); //VanePos
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_REMOTETEMP, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_INLETTEMP, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_OUTLETTEMP, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_GASPIPE, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_LIQUIDPIPE, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_ERRORCODE, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_FILTERSIGN, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_FILTERRESET, insertingConfigId++, false, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_COMMSTATUS, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_ALLOW_ONOFF_RC_S, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_ALLOW_ONOFF_RC_C, insertingConfigId++, false, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_ALLOW_MODE_RC_S, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_ALLOW_MODE_RC_C, insertingConfigId++, false, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_ALLOW_SETPOINT_RC_S, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_ALLOW_SETPOINT_RC_C, insertingConfigId++, false, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_ALLOW_FAN_RC_S, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_ALLOW_FAN_RC_C, insertingConfigId++, false, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_TYPE, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_ADDRESS, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_SYSADDRESS, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_DEHUM, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_DEHUM_CORRECT_S, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_DEHUM_CORRECT_C, insertingConfigId++, false, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_COMP_STOPCAUSE, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_VALVE_OPEN, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_OPCONDITION, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_SW_TEMP, insertingConfigId++, true, true, 0, false, false);
            CreateKNXHSObject(unit, -1, SIG_KNX_HI_SW_CONFIG, insertingConfigId++, true, true, 0, false, false);



            // The counter is reset so the external list gets the same 38 configIDs as the KNX
            // objects above, in the same order.
            if (configID == -1) insertingConfigId = mExternal._hiObjects.Count;
            else insertingConfigId = configID;

            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 0, SIG_KNX_HI_ONOFF_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, 0, SIG_KNX_HI_ONOFF_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 1, SIG_KNX_HI_MODE_S, 0, true);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, 1, SIG_KNX_HI_MODE_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 2, SIG_KNX_HI_SETPOINT_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, 2, SIG_KNX_HI_SETPOINT_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 3, SIG_KNX_HI_FANSPEED_S, 2, true);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, 3, SIG_KNX_HI_FANSPEED_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 4, SIG_KNX_HI_VANEPOS_S, 1, true);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, 4, SIG_KNX_HI_VANEPOS_C, -1);

            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 5, SIG_KNX_HI_REMOTETEMP, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 6, SIG_KNX_HI_INLETTEMP, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 7, SIG_KNX_HI_OUTLETTEMP, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 8, SIG_KNX_HI_GASPIPE, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 9, SIG_KNX_HI_LIQUIDPIPE, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_KNX_HI_REMOTETEMP, SIG_KNX_HI_ERRORCODE, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_KNX_HI_INLETTEMP, SIG_KNX_HI_FILTERSIGN, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, SIG_KNX_HI_OUTLETTEMP, SIG_KNX_HI_FILTERRESET, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_KNX_HI_GASPIPE, SIG_KNX_HI_COMMSTATUS, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_KNX_HI_LIQUIDPIPE, SIG_KNX_HI_ALLOW_ONOFF_RC_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, SIG_KNX_HI_LIQUIDPIPE, SIG_KNX_HI_ALLOW_ONOFF_RC_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_KNX_HI_ERRORCODE, SIG_KNX_HI_ALLOW_MODE_RC_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, SIG_KNX_HI_ERRORCODE, SIG_KNX_HI_ALLOW_MODE_RC_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_KNX_HI_FILTERSIGN, SIG_KNX_HI_ALLOW_SETPOINT_RC_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, SIG_KNX_HI_FILTERSIGN, SIG_KNX_HI_ALLOW_SETPOINT_RC_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_KNX_HI_FILTERRESET, SIG_KNX_HI_ALLOW_FAN_RC_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, SIG_KNX_HI_FILTERRESET, SIG_KNX_HI_ALLOW_FAN_RC_C, -1);

            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_KNX_HI_COMMSTATUS, SIG_KNX_HI_TYPE, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_KNX_HI_ALLOW_ONOFF_RC_S, SIG_KNX_HI_ADDRESS, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_KNX_HI_ALLOW_ONOFF_RC_C, SIG_KNX_HI_SYSADDRESS, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_KNX_HI_ALLOW_MODE_RC_S, SIG_KNX_HI_DEHUM, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_KNX_HI_ALLOW_MODE_RC_C, SIG_KNX_HI_DEHUM_CORRECT_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, SIG_KNX_HI_ALLOW_MODE_RC_C, SIG_KNX_HI_DEHUM_CORRECT_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_KNX_HI_ALLOW_SETPOINT_RC_S, SIG_KNX_HI_COMP_STOPCAUSE, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_KNX_HI_ALLOW_SETPOINT_RC_C, SIG_KNX_HI_VALVE_OPEN, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_KNX_HI_ALLOW_FAN_RC_S, SIG_KNX_HI_OPCONDITION, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_KNX_HI_ALLOW_FAN_RC_C, SIG_KNX_HI_SW_TEMP, -1);

            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_KNX_HI_TYPE, SIG_KNX_HI_SW_CONFIG, -1);
       }

        /// <summary>
        /// Creates the five broadcast controls. All are control signals, virtual and general. With
        /// position -1, their config IDs start at the current KNX list length.
        /// </summary>
        private void CreateSignalsWithParamsBroadcast(int position)
        {
            int insertingConfigId;
            if (position == -1) insertingConfigId = mInternal._knxObjects.Count;
            else insertingConfigId = position;

            CreateKNXHSObject(null, -1, SIG_KNX_HI_GLOBAL_ONOFF, insertingConfigId++, false, true, 0, true, true); // Onoff
            CreateKNXHSObject(null, -1, SIG_KNX_HI_GLOBAL_MODE, insertingConfigId++, false, true, 0, true, true, 0); //Mode
            CreateKNXHSObject(null, -1, SIG_KNX_HI_GLOBAL_FANSPEED, insertingConfigId++, false, true, 0, true, true, 2);//FanSpeed
            CreateKNXHSObject(null, -1, SIG_KNX_HI_GLOBAL_VANEPOS, insertingConfigId++, false, true, 0, true, true, 1); //VanePos
            CreateKNXHSObject(null, -1, SIG_KNX_HI_GLOBAL_SETPOINT, insertingConfigId++, false, true, 0, true, true); //Setpoint

            if (position == -1) insertingConfigId = mInternal._knxObjects.Count;
            else insertingConfigId = position;

            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, -1, true, true, false, 0, SIG_KNX_HI_GLOBAL_ONOFF, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, -1, true, true, false, 1, SIG_KNX_HI_GLOBAL_MODE, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, -1, true, true, false, 2, SIG_KNX_HI_GLOBAL_FANSPEED, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, -1, true, true, false, 3, SIG_KNX_HI_GLOBAL_VANEPOS, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, -1, true, true, false, 4, SIG_KNX_HI_GLOBAL_SETPOINT, -1);
        }

        private int GetSignalsToAdd(HsUnit unit)
        {
            // This must equal the number of CreateKNXHSObject calls in CreateSignalsWithParams
            // (38). IncrementIdxConfig uses it to open exactly that many configIDs.
            return 38;
        }

        /// <summary>
        /// Returns the config ID after the last object whose unitID is lower than the unit's idx.
        /// Broadcast and outdoor unit objects have unitID -1, so they always count. If the highest
        /// such object has config ID 50, the unit's signals start at 51; with no such object the
        /// result is 0.
        /// </summary>
        private int CalculteIdToInsert(int selectedUnit)
        {
            List<HsObject> toModifyObjects = mExternal._hiObjects.Where(x => (x.unitID < selectedUnit)).ToList();
            if (toModifyObjects.Count == 0) return 0;
            return toModifyObjects.OrderByDescending(x => x.configID).First().configID + 1;
        }
        #endregion

        /// <summary>
        /// Builds one KNX object from the stored user entry when one exists, and from generated
        /// defaults otherwise.
        /// </summary>
        private void CreateKNXHSObject(HsUnit unit, int ouIndex, int idxSignal, int idx, bool isStatus, bool enabled, int updateGA, bool isVirtual, bool isGeneral, int conversionID = -1, bool conversionInverted = false)
        {
            // An index of -1 marks "no unit", which is the form the address store expects.
            int idxUnit = unit != null ? unit.idx : -1;
            // The active flag comes from AddressesStorer, given enabled together with the signal,
            // unit and outdoor unit keys.
            bool active = AddressesStorer.GetActiveFromUnit(enabled, idxSignal, idxUnit, ouIndex);
            string dpt = GetDPTString(unit, ouIndex, idxSignal);
            string name = GetSignalName(unit, idxSignal, ouIndex);

            // The sending address, extra address data and flags come from AddressesStorer when it
            // holds this signal, and otherwise from generated values.
            string sendGA = GetSendingGAFromHSUnit(idxUnit, idxSignal, ouIndex);
            string extra = AddressesStorer.GetAddressExtraFromUnit("", idxSignal, idxUnit, ouIndex);

            string allowedValues = GetAllowedValues(unit, ouIndex, idxSignal);

            bool r;
            bool t;
            bool ri;
            bool w;
            bool u;
            SetFlagsFromHSUnit(isStatus, idxUnit, idxSignal, ouIndex, out u, out t, out ri, out w, out r);

            // idx is passed twice, so both IDs given to CreateKNXObject start equal to the
            // object's position.
            mInternal.CreateKNXObject(idx, idx, dpt, name, u, t, ri, w, r, active, 3, 0, updateGA, sendGA, extra, true, isVirtual, isGeneral, allowedValues, conversionID, conversionInverted);
        }

        /// <summary>
        /// A stored group address always wins; the generated default is used only when the store
        /// holds no entry for this signal.
        /// </summary>
        private string GetSendingGAFromHSUnit(int iuIndex, int signalIdx, int ouIndex = -1)
        {
            if (AddressesStorer.Contains(signalIdx, iuIndex, ouIndex))
                return AddressesStorer.GetAddress(signalIdx, iuIndex, ouIndex);
            return GetDefaultGAValue(iuIndex, ouIndex, signalIdx);
        }

        /// <summary>
        /// A stored flags string replaces all five defaults at once. A null or empty string falls
        /// back to the status-based defaults.
        /// </summary>
        private void SetFlagsFromHSUnit(bool isStatus, int iuIndex, int signalIdx, int ouIndex, out bool u, out bool t, out bool ri, out bool w, out bool r)
        {
            string flagsStr = null;
            if (AddressesStorer.Contains(signalIdx, iuIndex, ouIndex))
                flagsStr = AddressesStorer.GetAddressFlags(signalIdx, iuIndex, ouIndex);

            if (string.IsNullOrEmpty(flagsStr))
            {
                // A status signal gets T and R, a control signal gets W, U and Ri are off.
                u = false;
                t = isStatus;
                ri = false;
                w = !isStatus;
                r = isStatus;
            }
            else JalvirixKnx.GetFlagsFromString(flagsStr, out u, out t, out ri, out w, out r);
        }

        /// <summary>
        /// Unit names start with the 1-based outdoor and indoor numbers, so outdoor unit 0 with
        /// indoor unit 4 gives "O01U05_Mode_S". Outdoor unit names start with "O" and the 1-based
        /// number, such as "O03" for index 2. Broadcast names have no prefix. An unknown spec index
        /// gives an empty name.
        /// </summary>
        private string GetSignalName(HsUnit unit, int signalSpecIndex, int outdoorIndex = -1)
        {
            if (unit != null)
            {
                string s = "O" + (unit.outdoorUnit + 1).ToString("00") + "U" + (unit.indoorUnit + 1).ToString("00") + "_";
                switch (signalSpecIndex)
                {
                    case (SIG_KNX_HI_ONOFF_S):
                        return s + "On/Off_S";
                    case (SIG_KNX_HI_ONOFF_C):
                        return s + "On/Off_C";
                    case (SIG_KNX_HI_MODE_S):
                        return s + "Mode_S";
                    case (SIG_KNX_HI_MODE_C):
                        return s + "Mode_C";
                    case (SIG_KNX_HI_SETPOINT_S):
                        return s + "Setpoint_S";
                    case (SIG_KNX_HI_SETPOINT_C):
                        return s + "Setpoint_C";
                    case (SIG_KNX_HI_FANSPEED_S):
                        return s + "FanSpeed_S";
                    case (SIG_KNX_HI_FANSPEED_C):
                        return s + "FanSpeed_C";
                    case (SIG_KNX_HI_VANEPOS_S):
                        return s + "Air louver Position_S";
                    case (SIG_KNX_HI_VANEPOS_C):
                        return s + "Air louver Position_C";
                    case (SIG_KNX_HI_REMOTETEMP):
                        return s + "Remote Sensor Temp.";
                    case (SIG_KNX_HI_INLETTEMP):
                        return s + "Inlet Temp.";
                    case (SIG_KNX_HI_OUTLETTEMP):
                        return s + "Outlet Temp.";
                    case (SIG_KNX_HI_GASPIPE):
                        return s + "GasPipe Temp.";
                    case (SIG_KNX_HI_LIQUIDPIPE):
                        return s + "LiquidPipe Temp.";
                    case (SIG_KNX_HI_ERRORCODE):
                        return s + "Unit Error code";
                    case (SIG_KNX_HI_FILTERSIGN):
                        return s + "FilterSign";
                    case (SIG_KNX_HI_FILTERRESET):
                        return s + "FilterReset";
                    case (SIG_KNX_HI_COMMSTATUS):
                        return s + "Communication Status";
                    case (SIG_KNX_HI_ALLOW_ONOFF_RC_S):
                        return s + "Allow On/Off from RC_S";
                    case (SIG_KNX_HI_ALLOW_ONOFF_RC_C):
                        return s + "Allow On/Off from RC_C";
                    case (SIG_KNX_HI_ALLOW_MODE_RC_S):
                        return s + "Allow Mode from RC_S";
                    case (SIG_KNX_HI_ALLOW_MODE_RC_C):
                        return s + "Allow Mode from RC_C";
                    case (SIG_KNX_HI_ALLOW_SETPOINT_RC_S):
                        return s + "Allow Setpoint from RC_S";
                    case (SIG_KNX_HI_ALLOW_SETPOINT_RC_C):
                        return s + "Allow Setpoint from RC_C";
                    case (SIG_KNX_HI_ALLOW_FAN_RC_S):
                        return s + "Allow Fan from RC_S";
                    case (SIG_KNX_HI_ALLOW_FAN_RC_C):
                        return s + "Allow Fan from RC_C";
                    case (SIG_KNX_HI_TYPE):
                        return s + "Unit type";
                    case (SIG_KNX_HI_ADDRESS):
                        return s + "Unit Address";
                    case (SIG_KNX_HI_SYSADDRESS):
                        return s + "System Address";
                    case (SIG_KNX_HI_DEHUM):
                        return s + "Dehumidification";
                    case (SIG_KNX_HI_DEHUM_CORRECT_S):
                        return s + "Dehum. Correction_S";
                    case (SIG_KNX_HI_DEHUM_CORRECT_C):
                        return s + "Dehum. Correction_C";
                    case (SIG_KNX_HI_COMP_STOPCAUSE):
                        return s + "Comp. Stop Cause";
                    case (SIG_KNX_HI_VALVE_OPEN):
                        return s + "IDU expansion valve";
                    case (SIG_KNX_HI_OPCONDITION):
                        return s + "Operat. Condition";
                    case (SIG_KNX_HI_SW_TEMP):
                        return s + "RC SW Temp.";
                    case (SIG_KNX_HI_SW_CONFIG):
                        return s + "RC SW Config";
                }
            }
            else if (outdoorIndex != -1)
            {
                string s = "O" + (outdoorIndex + 1).ToString("00");
                switch (signalSpecIndex)
                {
                    case (SIG_KNX_HI_OU_AIRTEMP_S):
                        return s + "Outdoor Air Temp.";
                    case (SIG_KNX_HI_OU_TOPTEMP_S):
                        return s + "Comp.Top Temp.";
                    case (SIG_KNX_HI_OU_REALFREQ_S):
                        return s + "Total Real Comp. Freq.";
                    case (SIG_KNX_HI_OU_CURRENT_S):
                        return s + "Total Comp. Current";
                    case (SIG_KNX_HI_OU_VALVEOPEN_S):
                        return s + "Out Exp. Valve 1 Open";
                    case (SIG_KNX_HI_OU_DISCHPRESS_S):
                        return s + "Discharge Pressure";
                    case (SIG_KNX_HI_OU_SUCTPRESS_S):
                        return s + "Suction Pressure";
                    case (SIG_KNX_HI_OU_COMERROR):
                        return s + "Communication Status";
                }
            }
            else
            {
                switch (signalSpecIndex)
                {
                    case (SIG_KNX_HI_GLOBAL_ONOFF):
                        return "On/Off (all units)";
                    case (SIG_KNX_HI_GLOBAL_MODE):
                        return "Mode (all units)";
                    case (SIG_KNX_HI_GLOBAL_FANSPEED):
                        return "FanSpeed (all units)";
                    case (SIG_KNX_HI_GLOBAL_VANEPOS):
                        return "Air louver Position (all units)";
                    case (SIG_KNX_HI_GLOBAL_SETPOINT):
                        return "Temperature Setpoint (all units)";
                }

            }
            return "";

        }

        /// <summary>
        /// The data point type of each signal follows the kind of value it carries: on/off and
        /// alarm flags are 1-bit, enumerations and counters 1-byte, temperatures 2-byte floats.
        /// </summary>
        private string GetDPTString(HsUnit unit, int ouIndex, int signalSpecIndex)
        {
            // No unit and no outdoor unit means broadcast, no unit means outdoor unit, and
            // anything else is an indoor unit. Spec indexes not listed in a branch fall through to
            // "1.001: switch".
            if (unit == null && ouIndex == -1)
            {
                switch (signalSpecIndex)
                {
                    case (SIG_KNX_HI_GLOBAL_ONOFF):
                        return "1.001: switch";
                    case (SIG_KNX_HI_GLOBAL_MODE):
                        return "5.010: counter pulses (0..255)";
                    case (SIG_KNX_HI_GLOBAL_FANSPEED):
                        return "5.010: counter pulses (0..255)";
                    case (SIG_KNX_HI_GLOBAL_VANEPOS):
                        return "5.010: counter pulses (0..255)";
                    case (SIG_KNX_HI_GLOBAL_SETPOINT):
                        return "9.001: temperature (ºC)";
                }
            }
            else if (unit == null)
            {
                switch (signalSpecIndex)
                {
                    case (SIG_KNX_HI_OU_AIRTEMP_S):
                        return "9.001: temperature (ºC)";
                    case (SIG_KNX_HI_OU_TOPTEMP_S):
                        return "9.001: temperature (ºC)";
                    case (SIG_KNX_HI_OU_REALFREQ_S):
                        return "5.010: counter pulses (0..255)";
                    case (SIG_KNX_HI_OU_CURRENT_S):
                        return "5.010: counter pulses (0..255)";
                    case (SIG_KNX_HI_OU_VALVEOPEN_S):
                        return "5.001: percentage (0..100%)";
                    case (SIG_KNX_HI_OU_DISCHPRESS_S):
                        return "9.x: (2-byte, Float Value)";
                    case (SIG_KNX_HI_OU_SUCTPRESS_S):
                        return "9.x: (2-byte, Float Value)";
                    case (SIG_KNX_HI_OU_COMERROR):
                        return "1.001: switch";
                }
            }
            else
            {
                switch (signalSpecIndex)
                {
                    case (SIG_KNX_HI_ONOFF_S):
                        return "1.001: switch";
                    case (SIG_KNX_HI_ONOFF_C):
                        return "1.001: switch";
                    case (SIG_KNX_HI_MODE_S):
                        return "5.010: counter pulses (0..255)";
                    case (SIG_KNX_HI_MODE_C):
                        return "5.010: counter pulses (0..255)";
                    case (SIG_KNX_HI_SETPOINT_S):
                        return "9.001: temperature (ºC)";
                    case (SIG_KNX_HI_SETPOINT_C):
                        return "5.010: counter pulses (0..255)";
                    case (SIG_KNX_HI_FANSPEED_S):
                        return "5.010: counter pulses (0..255)";
                    case (SIG_KNX_HI_FANSPEED_C):
                        return "5.010: counter pulses (0..255)";
                    case (SIG_KNX_HI_VANEPOS_S):
                        return "5.010: counter pulses (0..255)";
                    case (SIG_KNX_HI_VANEPOS_C):
                        return "5.010: counter pulses (0..255)";
                    case (SIG_KNX_HI_REMOTETEMP):
                        return "9.001: temperature (ºC)";
                    case (SIG_KNX_HI_INLETTEMP):
                        return "9.001: temperature (ºC)";
                    case (SIG_KNX_HI_OUTLETTEMP):
                        return "9.001: temperature (ºC)";
                    case (SIG_KNX_HI_GASPIPE):
                        return "9.001: temperature (ºC)";
                    case (SIG_KNX_HI_LIQUIDPIPE):
                        return "9.001: temperature (ºC)";
                    case (SIG_KNX_HI_ERRORCODE):
                        return "5.010: counter pulses (0..255)";
                    case (SIG_KNX_HI_FILTERSIGN):
                        return "1.001: switch";
                    case (SIG_KNX_HI_FILTERRESET):
                        return "1.001: switch";
                    case (SIG_KNX_HI_COMMSTATUS):
                        return "1.001: switch";
                    case (SIG_KNX_HI_ALLOW_ONOFF_RC_S):
                        return "1.001: switch";
                    case (SIG_KNX_HI_ALLOW_ONOFF_RC_C):
                        return "1.001: switch";
                    case (SIG_KNX_HI_ALLOW_MODE_RC_S):
                        return "1.001: switch";
                    case (SIG_KNX_HI_ALLOW_MODE_RC_C):
                        return "1.001: switch";
                    case (SIG_KNX_HI_ALLOW_SETPOINT_RC_S):
                        return "1.001: switch";
                    case (SIG_KNX_HI_ALLOW_SETPOINT_RC_C):
                        return "1.001: switch";
                    case (SIG_KNX_HI_ALLOW_FAN_RC_S):
                        return "1.001: switch";
                    case (SIG_KNX_HI_ALLOW_FAN_RC_C):
                        return "1.001: switch";
                    case (SIG_KNX_HI_TYPE):
                        return "5.010: counter pulses (0..255)";
                    case (SIG_KNX_HI_ADDRESS):
                        return "9.001: temperature (ºC)";
                    case (SIG_KNX_HI_SYSADDRESS):
                        return "9.001: temperature (ºC)";
                    case (SIG_KNX_HI_DEHUM):
                        return "1.001: switch";
                    case (SIG_KNX_HI_DEHUM_CORRECT_S):
                        return "5.010: counter pulses (0..255)";
                    case (SIG_KNX_HI_DEHUM_CORRECT_C):
                        return "5.010: counter pulses (0..255)";
                    case (SIG_KNX_HI_COMP_STOPCAUSE):
                        return "5.010: counter pulses (0..255)";
                    case (SIG_KNX_HI_VALVE_OPEN):
                        return "9.001: temperature (ºC)";
                    case (SIG_KNX_HI_OPCONDITION):
                        return "5.010: counter pulses (0..255)";
                    case (SIG_KNX_HI_SW_TEMP):
                        return "9.001: temperature (ºC)";
                    case (SIG_KNX_HI_SW_CONFIG):
                        return "1.001: switch";
                }
            }
            return "1.001: switch";
        }
        /// <summary>
        /// Builds the allowed-values text used for new objects and for the KNX tooltip. Broadcast
        /// is tested first, then any object with an outdoor index, then indoor units. An unknown
        /// spec index gives an empty string.
        /// </summary>
        private string GetAllowedValues(HsUnit unit, int ouIndex, int signalSpecIndex)
        {

            if (unit == null && ouIndex == -1)
            {
                switch (signalSpecIndex)
                {
                    case (SIG_KNX_HI_GLOBAL_ONOFF):
                        return "0-Off,1-On";
                    case (SIG_KNX_HI_GLOBAL_MODE):
                        return "1-Heat,2-Cool,3-Fan,4-Dry,5-Auto";
                    case (SIG_KNX_HI_GLOBAL_FANSPEED):
                        return "1-Auto,2-Low,3-Mid,4-High,5-High+";
                    case (SIG_KNX_HI_GLOBAL_VANEPOS):
                        return "1-Auto,2-Pos1..8-Pos7";
                    case (SIG_KNX_HI_GLOBAL_SETPOINT):
                        return "Cool:19..30 ºC; Heat:17..30 ºC";

                }
            }
            else if (ouIndex != -1)
            {
                switch (signalSpecIndex)
                {
                    case (SIG_KNX_HI_OU_AIRTEMP_S):
                        return "-50..99 ºC";
                    case (SIG_KNX_HI_OU_TOPTEMP_S):
                        return "0..200 ºC";
                    case (SIG_KNX_HI_OU_REALFREQ_S):
                        return "0..255 Hz";
                    case (SIG_KNX_HI_OU_CURRENT_S):
                        return "0..255 A";
                    case (SIG_KNX_HI_OU_VALVEOPEN_S):
                        return "0..100 %";
                    case (SIG_KNX_HI_OU_DISCHPRESS_S):
                        return "-5.0..9.9 MPa";
                    case (SIG_KNX_HI_OU_SUCTPRESS_S):
                        return "-5.0..9.9 MPa";
                    case (SIG_KNX_HI_OU_COMERROR):
                        return "0-Not Exist, 1-Exist";
                }
            }
            else
            {
                switch (signalSpecIndex)
                {
                    case (SIG_KNX_HI_ONOFF_S):
                        return "0-Off,1-On";
                    case (SIG_KNX_HI_ONOFF_C):
                        return "0-Off,1-On";
                    case (SIG_KNX_HI_MODE_S):
                        return "1-Heat,2-Cool,3-Fan,4-Dry,5-Auto";
                    case (SIG_KNX_HI_MODE_C):
                        return "1-Heat,2-Cool,3-Fan,4-Dry,5-Auto";
                    case (SIG_KNX_HI_SETPOINT_S):
                        return "Cool:19..30 ºC; Heat:17..30 ºC";
                    case (SIG_KNX_HI_SETPOINT_C):
                        return "Cool:19..30 ºC; Heat:17..30 ºC";
                    case (SIG_KNX_HI_FANSPEED_S):
                        return "1-Auto,2-Low,3-Mid,4-High,5-High+";
                    case (SIG_KNX_HI_FANSPEED_C):
                        return "1-Auto,2-Low,3-Mid,4-High,5-High+";
                    case (SIG_KNX_HI_VANEPOS_S):
                        return "1-Auto,2-Pos1..8-Pos7";
                    case (SIG_KNX_HI_VANEPOS_C):
                        return "1-Auto,2-Pos1..8-Pos7";
                    case (SIG_KNX_HI_REMOTETEMP):
                        return "-63..63ºC";
                    case (SIG_KNX_HI_INLETTEMP):
                        return "-63..63ºC";
                    case (SIG_KNX_HI_OUTLETTEMP):
                        return "-63..63ºC";
                    case (SIG_KNX_HI_GASPIPE):
                        return "-63..63ºC";
                    case (SIG_KNX_HI_LIQUIDPIPE):
                        return "-63..63ºC";
                    case (SIG_KNX_HI_ERRORCODE):
                        return "Error code";
                    case (SIG_KNX_HI_FILTERSIGN):
                        return "0-Normal, 1-Alarm";
                    case (SIG_KNX_HI_FILTERRESET):
                        return "1-Reset";
                    case (SIG_KNX_HI_COMMSTATUS):
                        return "0-Not Exit, 1-Exist";
                    case (SIG_KNX_HI_ALLOW_ONOFF_RC_S):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_KNX_HI_ALLOW_ONOFF_RC_C):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_KNX_HI_ALLOW_MODE_RC_S):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_KNX_HI_ALLOW_MODE_RC_C):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_KNX_HI_ALLOW_SETPOINT_RC_S):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_KNX_HI_ALLOW_SETPOINT_RC_C):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_KNX_HI_ALLOW_FAN_RC_S):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_KNX_HI_ALLOW_FAN_RC_C):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_KNX_HI_TYPE):
                        return "1:Not Defined,2-SS,3-FC,4-VRF,5-IU,6-ES";
                    case (SIG_KNX_HI_ADDRESS):
                        return "0..63";
                    case (SIG_KNX_HI_SYSADDRESS):
                        return "0..63";
                    case (SIG_KNX_HI_DEHUM):
                        return "0-Disabled, 1-Enabled";
                    case (SIG_KNX_HI_DEHUM_CORRECT_S):
                        return "1-0, 2-(-1), 3-(-2)";
                    case (SIG_KNX_HI_DEHUM_CORRECT_C):
                        return "1-0, 2-(-1), 3-(-2)";
                    case (SIG_KNX_HI_COMP_STOPCAUSE):
                        return "255-Operation Off, Other-See manual";
                    case (SIG_KNX_HI_VALVE_OPEN):
                        return "0..100";
                    case (SIG_KNX_HI_OPCONDITION):
                        return "1-Off, 2-Thermo Off, 3-Thermo On, 4-Alarm";
                    case (SIG_KNX_HI_SW_TEMP):
                        return "-63..63ºC";
                    case (SIG_KNX_HI_SW_CONFIG):
                        return "0-Without RCS, 1-With RCS";
                }
            }

            return "";

        }

        public override bool NeedRecreateSignals(Version projVersion)
        {
            if (projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion))
            {
                return true;
            }
            return false;
        }

        public override void RecreateSignals(Version projVersion)
        {
            // Conversions are rebuilt first, because the recreated objects refer to them by index.
            InitializeConversions();

            // ToList copies both lists, so the old objects stay available while the lists are
            // rebuilt.
            List<KnxComObject> userKNXObjects = mInternal._knxObjects.ToList();
            List<HsObject> userHIObjects = mExternal._hiObjects.ToList();

            // Units come first, then broadcast signals. The current unit list is passed in, so
            // only the objects are regenerated.
            InitializeUnits(mExternal._unitList, new EventArgs());

            InitializeBroadcastSignals();

            RestoreUserConfig(userKNXObjects, userHIObjects);
        }

        /// <summary>
        /// _userKNXObjects[i] and _userHIObjects[i] are treated as a pair, since both snapshots
        /// come from aligned lists, and the index found in _hiObjects is used for _knxObjects too.
        /// Enabled, the sending and listening addresses and the Ri, U and T flags are restored. W,
        /// R and all other fields come from the regenerated object, and old objects with no match
        /// are dropped.
        /// </summary>
        private void RestoreUserConfig(List<KnxComObject> _userKNXObjects, List<HsObject> _userHIObjects)
        {
            for (int i = 0; i < _userKNXObjects.Count; i++)
            {
                // Matching is done by unit, outdoor unit, spec index and signal index rather than
                // by position, because rebuilding can change positions.
                int matchingRow = mExternal._hiObjects.FindIndex(x => x.unitID == _userHIObjects[i].unitID && x.OUid == _userHIObjects[i].OUid && x.signalSpecIndex == _userHIObjects[i].signalSpecIndex && x.signalIndex == _userHIObjects[i].signalIndex);
                if (matchingRow != -1)
                {
                    KnxComObject aux = new KnxComObject(mInternal._knxObjects[matchingRow]);
                    aux.Enabled = _userKNXObjects[i].Enabled;
                    aux.SendingGA = _userKNXObjects[i].SendingGA;
                    aux.ListeningGAList = _userKNXObjects[i].ListeningGAList;
                    aux.Ri = _userKNXObjects[i].Ri;
                    aux.U = _userKNXObjects[i].U;
                    aux.T = _userKNXObjects[i].T;
                    mInternal._knxObjects[matchingRow] = aux;
                }
            }
        }

        /// <summary>
        /// Rebuilds conversions from scratch: three LUT_REMAP operations with IDs 0, 1 and 2, whose
        /// third arguments 0, 1 and 2 match the remapping IDs. Remapping 1 has eight entries, while
        /// 0 and 2 have five each.
        /// </summary>
        private void InitializeConversions()
        {
            mOperations.Clear(); mFilters.Clear();
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.LUT_REMAP, 0, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.LUT_REMAP, 1, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.LUT_REMAP, 2, 0, 0, 0));

            //Mappings
            mRemappings.Clear();
            mRemappings.Add(JalvirixConversion.CreateRemapping(0, 5, 0, 0, new float[5] { 0, 1, 2, 3, 4 }, new float[5] { 0, 3, 2, 1, 4 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(1, 8, 0, 0, new float[8] { 0, 1, 2, 3, 4, 5, 6, 7 }, new float[8] { 7, 0, 1, 2, 3, 4, 5, 6 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(2, 5, 0, 0, new float[5] { 0, 1, 2, 3, 4 }, new float[5] { 4, 0, 1, 2, 3 }));
        }

        /// <summary>
        /// Returns true when the object at cfgID belongs to a different unit or outdoor unit than
        /// the one at lastIndex. It returns false past the end of the list and on any exception,
        /// which is logged.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                if (cfgID == mExternal._hiObjects.Count) return false;
                if (mExternal._hiObjects[cfgID].unitID != mExternal._hiObjects[lastIndex].unitID || mExternal._hiObjects[cfgID].OUid != mExternal._hiObjects[lastIndex].OUid) return true;
                return false;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
        }
        #endregion

        #region Grid methods

        /// <summary>
        /// External column indexes are offset by the internal column count. With 12 internal
        /// columns, external column 0 is listed as 12.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> listVisibleCols = new List<int>();
            int offset = 0;
            mInternal.GetVisibleColumns(listVisibleCols, offset);
            offset += mInternal.columnsCount;
            mExternal.GetVisibleColumns(listVisibleCols, offset);
            return listVisibleCols;
        }

        /// <summary>
        /// Conversion columns are added only when ConversionsEnabled is true, and in this class it
        /// returns false.
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> dataGridViewColumns = new List<DataGridViewColumn>();
            if (ConversionsEnabled()) { dataGridViewColumns.AddRange(JalvirixConversion.GetColumnHeaders()); }
            return dataGridViewColumns;
        }

        /// <summary>
        /// Columns beyond both the internal and external blocks allow multi-change.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool columnAllowMultiChange = true;
            if (columnIndex < mInternal.columnsCount)
            {
                columnAllowMultiChange = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                columnAllowMultiChange = mExternal.CheckColumnMultiselect(columnIndex);
            }
            return columnAllowMultiChange;
        }

        /// <summary>
        /// An object counts as enabled when its Hisense device is enabled, looked up by object
        /// index.
        /// </summary>
        public override bool IsEnabledObject(int objectID)
        {
            return mExternal.IsEnabledDevice(mExternal._hiObjects[objectID]);
        }

        /// <summary>
        /// Only the KNX side checks the value.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// These constant answers fix the project's grid behaviour: the rows are fixed and the
        /// flags are not, and import and conversions are off.
        /// </summary>
        public override bool IsFixedRows()
        {
            return true;
        }

        public override bool IsFixedFlags()
        {
            return false;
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
        /// The KNX tooltip shows the allowed-values text built by GetAllowedValues for the object's
        /// unit, outdoor unit and spec index. The external tooltip below comes from JalvirixHs by
        /// signal index instead.
        /// </summary>
        public override string GetInternalDiagnosticTooltip(int objIndex)
        {
            HsObject hiObj = mExternal._hiObjects[objIndex];
            HsUnit unit = mExternal._unitList.Find(x => x.idx == hiObj.unitID);
            return GetAllowedValues(unit, hiObj.OUid, hiObj.signalSpecIndex);
        }

        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            HsObject hiObj = mExternal._hiObjects[objIndex];
            return JalvirixHs.GetSignalAllowedValues(hiObj.signalIndex, hiObj.OUid, hiObj.unitID);
        }

        #endregion

        #region Check values methods

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        /// <summary>
        /// Internal columns are checked with their absolute index, and external columns with the
        /// index relative to their block. Columns beyond both blocks always pass.
        /// </summary>
        public override bool ValidateCell(int colIndex, Object formattedValue, out String errorMessage)
        {
            errorMessage = "";
            RowValidation resultRow;
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out resultRow, null);
            }
            else if (colIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out resultRow);
            }
            return true;
        }

        #endregion

        /// <summary>
        /// With HideDisabledRows set, rows whose device is disabled are hidden; otherwise every row
        /// is shown. objCfgId is used directly as the index into _hiObjects.
        /// </summary>
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            if (HideDisabledRows)
            {
                row.Visible = mExternal.IsEnabledDevice(mExternal._hiObjects[objCfgId]);
            }
            else
            {
                row.Visible = true;
            }
        }
    }
}
