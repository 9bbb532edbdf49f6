/*
 * Joins a BACnet server configuration (mInternal) and a PA unit-bus configuration (mExternal) into
 * one project. Each signal has a BACnet half and a PA half: position i in _bacObjects and
 * _paObjects, the BACnet ConfigID and the PA configID all name the same signal, so every edit must
 * keep the two lists equally long and in the same order. Signals are made in blocks (eleven global
 * controls, one block per outdoor unit in use, one per enabled indoor unit) by making room with
 * IncrementIdxConfig, creating both halves with shared ids and re-sorting both lists. DeleteObject
 * removes a signal from both lists and renumbers. The grid, import, checks and XBL export all read
 * the lists by that shared index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Protocols.PA;
using QuameTix.Protocols.PA.Models;
using MetroFramework;

namespace QuameTix.Projects
{
    /// <summary>
    /// Project type reported as CompId.PA_AC_BAC. Most grid, XML and protocol requests are passed
    /// to the matching half, with PA column indexes placed after the BACnet columns. The methods
    /// here also create and delete the signal blocks when PA lines or units change on the PA form.
    /// </summary>
    public class JalvirixProjectBACnetPA : JalvirixProject
    {
        #region Constants

        /// <summary>
        /// Numbers for the eleven global control signals, whose lineIdx, unitID and ouID are all
        /// -1. The same number is stored as the PA signalSpecIndex and selects the case in
        /// GetBACInstanceFromPAUnit, GetBACNameFromIndex and GetAllowedValues.
        /// </summary>
        private const int SIG_BAC_PA_GLOBAL_OCC_COOLSETP = 0;
        private const int SIG_BAC_PA_GLOBAL_OCC_HEATSETP = 1;
        private const int SIG_BAC_PA_GLOBAL_UNOCC_COOLSETP = 2;
        private const int SIG_BAC_PA_GLOBAL_UNOCC_HEATSETP = 3;
        private const int SIG_BAC_PA_GLOBAL_OCC_CONTCHECK = 4;
        private const int SIG_BAC_PA_GLOBAL_OCC_DEADBAND = 5;
        private const int SIG_BAC_PA_GLOBAL_ONOFF = 6;
        private const int SIG_BAC_PA_GLOBAL_MODE = 7;
        private const int SIG_BAC_PA_GLOBAL_FANSPEED = 8;
        private const int SIG_BAC_PA_GLOBAL_VANEPOS = 9;
        private const int SIG_BAC_PA_GLOBAL_SETPOINT = 10;

        /// <summary>
        /// Numbers for the signals of each outdoor unit (unitID -1, ouID set). They reuse 0..6 from
        /// the global and indoor sets, so a switch on signalSpecIndex only means something after
        /// the unitID/ouID test has chosen the set.
        /// </summary>
        private const int SIG_BAC_PA_OU_COMMERROR_S = 0;
        private const int SIG_BAC_PA_OU_DEMANDLIMIT_S = 1;
        private const int SIG_BAC_PA_OU_HIGHPRESSURE_S = 2;
        private const int SIG_BAC_PA_OU_LOWPRESSURE_S = 3;
        private const int SIG_BAC_PA_OU_WORKINGTIME1_S = 4;
        private const int SIG_BAC_PA_OU_WORKINGTIME2_S = 5;
        private const int SIG_BAC_PA_OU_WORKINGTIME3_S = 6;

        /// <summary>
        /// Numbers for the signals of each indoor unit; an _S/_C pair is a status and a command on
        /// the same item. CreateSignalsWithParams creates them in this order and leaves out 13..17
        /// for PAC units, so GetSignalsToAdd returns 40 or 35.
        /// </summary>
        private const int SIG_BAC_PA_ONOFF_S = 0;
        private const int SIG_BAC_PA_ONOFF_C = 1;
        private const int SIG_BAC_PA_MODE_S = 2;
        private const int SIG_BAC_PA_MODE_C = 3;
        private const int SIG_BAC_PA_SETPOINT_S = 4;
        private const int SIG_BAC_PA_SETPOINT_C = 5;
        private const int SIG_BAC_PA_FANSPEED_S = 6;
        private const int SIG_BAC_PA_FANSPEED_C = 7;
        private const int SIG_BAC_PA_VANEPOS_S = 8;
        private const int SIG_BAC_PA_VANEPOS_C = 9;
        private const int SIG_BAC_PA_ROOMTEMP_S = 10;
        private const int SIG_BAC_PA_REMOTECONTROL_S = 11;
        private const int SIG_BAC_PA_REMOTECONTROL_C = 12;
        private const int SIG_BAC_PA_DISCH_SETP_COOL_S = 13;
        private const int SIG_BAC_PA_DISCH_SETP_COOL_C = 14;
        private const int SIG_BAC_PA_DISCH_SETP_HEAT_S = 15;
        private const int SIG_BAC_PA_DISCH_SETP_HEAT_C = 16;
        private const int SIG_BAC_PA_DISCH_CURRTEMP_S = 17;
        private const int SIG_BAC_PA_HEAT_EXCHANGTEMP_S = 18;
        private const int SIG_BAC_PA_HEAT_SETP_UPLIMIT_S =  19;
        private const int SIG_BAC_PA_HEAT_SETP_LOWLIMIT_S = 20;
        private const int SIG_BAC_PA_COOL_SETP_UPLIMIT_S = 21;
        private const int SIG_BAC_PA_COOL_SETP_LOWLIMIT_S = 22;
        private const int SIG_BAC_PA_DRY_SETP_UPLIMIT_S = 23;
        private const int SIG_BAC_PA_DRY_SETP_LOWLIMIT_S = 24;
        private const int SIG_BAC_PA_AUTO_SETP_UPLIMIT_S = 25;
        private const int SIG_BAC_PA_AUTO_SETP_LOWLIMIT_S = 26;
        private const int SIG_BAC_PA_UNIT_ERRORCODE_S = 27;
        private const int SIG_BAC_PA_FILTERSIGN_S = 28;
        private const int SIG_BAC_PA_FILTERRESET_C = 29;
        private const int SIG_BAC_PA_COMMERROR_S = 30;
        private const int SIG_BAC_PA_ALLOW_ONOFF_S = 31;
        private const int SIG_BAC_PA_ALLOW_ONOFF_C = 32;
        private const int SIG_BAC_PA_ALLOW_MODE_S = 33;
        private const int SIG_BAC_PA_ALLOW_MODE_C = 34;
        private const int SIG_BAC_PA_ALLOW_SETPOINT_S = 35;
        private const int SIG_BAC_PA_ALLOW_SETPOINT_C = 36;
        private const int SIG_BAC_PA_UNITTYPE_S = 37;
        private const int SIG_BAC_PA_OCCUPANCY_S = 38;
        private const int SIG_BAC_PA_OCCUPANCY_C = 39;
        #endregion

        /// <summary>
        /// Raised by the handlers below, mostly with an empty string as sender, to ask the host to
        /// rebuild the grid, change one cell, mark the project unsaved or stop grid updates.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler StopUpdateSignalsGridView;

        /// <summary>
        /// BACnet half of every signal; its _bacObjects list is indexed in step with
        /// mExternal._paObjects.
        /// </summary>
        public InternalBacNet mInternal;
        /// <summary>
        /// PA half of every signal. It also holds the line and unit lists, the temperature mode and
        /// the license limits read throughout this class.
        /// </summary>
        public ExternalPA mExternal;

        /// <summary>
        /// Fixed id that tells the host this project pairs BACnet with PA.
        /// </summary>
        public override CompId CompatibilityID
        {
            get
            {
                return CompId.PA_AC_BAC;
            }
        }

        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXUNITS = "MAXUNITS";
        /// <summary>
        /// Read only by UpdateProjectLicense, which applies limits only while this is zero.
        /// </summary>
        private int licenseType;

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// Communication object stored by InitializeExternalComms and passed to the PA form in
        /// LoadExternalConfigOptions; it stays null until that call.
        /// </summary>
        private SelroTor.V6CommObject _mComm = null;

        /// <summary>
        /// Builds both halves with the same initializeForm flag and sends the BACnet half's
        /// refresh, cell-change and save notifications on through this project's events. Without
        /// these subscriptions, edits made inside the BACnet forms would not reach the host grid.
        /// </summary>
        public JalvirixProjectBACnetPA(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) :base(_internal,_external, initializeForm)
        {
            // Keeps user-set instances and Active flags per signal location, so that regenerating
            // signals can apply them again.
            AddressesStorer = new StoredHvacAddresses();

            this.mInternal = new InternalBacNet(initializeForm);
            this.mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            this.mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            this.mInternal.UpdateNeedSave += UpdateNeedSaveProtocol;
            this.mInternal.UpdateSignalsGridView += UpdateSignals;

            this.mExternal = new ExternalPA(initializeForm);

            OemCodes.Add(0);
        }

        /// <summary>
        /// XML parsing and writing, and XBL node creation, go straight to the matching half; this
        /// class adds nothing to them.
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            this.mInternal.ParseProtocolXML(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            this.mExternal.ParseProtocolXML(node);
        }

        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return this.mInternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return this.mExternal.GetXMLProtocol(node, xDoc);
        }

        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return this.mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        //PA Part
        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return this.mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        /// <summary>
        /// Builds the export-only lists before XBL generation. Signals that are active on the
        /// BACnet side and whose PA device is enabled are copied into
        /// _enabledBacObjects/_enabledPAObjects and sorted by BACnet ObjectID. Then
        /// cross-references, conversion ids and PA bus addresses are filled in, and the BACnet
        /// alarm, fault and state tables are built. Any exception is logged and returns false with
        /// error_preXBLActions; by then the enabled lists may be only partly built.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            messageError = "";
            try
            {
                // Rebuilt on every export, so nothing from an earlier run is left behind.
                this.mInternal._enabledBacObjects = new List<BACNetSrvObject>();
                this.mExternal._enabledPAObjects = new List<PAObject>();
                for (int i = 0; i < this.mInternal._bacObjects.Count; i++)
                {
                    // Index i is used on both full lists, so this relies on them being parallel; a
                    // signal whose line or unit is disabled is left out even when its BACnet
                    // object is Active.
                    if (this.mInternal._bacObjects[i].Active && this.mExternal.IsEnabledDevice(mExternal._paObjects[i]))
                    {
                        var objectTemp = new BACNetSrvObject(mInternal._bacObjects[i]);
                        // ExternalID holds the object's position in _enabledPAObjects for now, so
                        // each BACnet object can still find its PA partner after the sort below.
                        // For example, the third exported pair gets 2.
                        objectTemp.ExternalID = (short)this.mInternal._enabledBacObjects.Count;
                        //Auto BACNet name in xbl
                        if (this.mInternal.autoBacName == true)
                        {
                            // With automatic naming, the exported name is generated again from the
                            // PA location, so it follows the current unit numbering even if the
                            // stored name is out of date.
                            objectTemp.Name = GetBACNameFromIndex(this.mExternal._paObjects[i].lineIdx, this.mExternal._paObjects[i].unitID, this.mExternal._paObjects[i].signalSpecIndex, this.mExternal._paObjects[i].ouID);
                        }
                        this.mInternal._enabledBacObjects.Add(objectTemp);

                        this.mExternal._enabledPAObjects.Add(mExternal._paObjects[i]);
                    }
                }
                // Export order is BACnet ObjectID order; FillBacOnbjectAuxTable then builds
                // _bacObjectIdTable from this sorted list.
                this.mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.ObjectID).ToList();
                this.mInternal.FillBacOnbjectAuxTable();
                // For every aux-table entry that has a partner (externalID not -1), the PA object
                // at that partner position stores i, its place in the table, as its own
                // externalID.
                for (int i = 0; i < this.mInternal._bacObjectIdTable.Count; i++)
                {
                    int configID = this.mInternal._bacObjectIdTable[i].externalID;
                    if (configID != -1)
                    {
                        PAObject tempObject = this.mExternal._enabledPAObjects[configID];
                        tempObject.externalID = (short)i;
                        // The changed copy must be written back into the list; the same
                        // copy-and-store pattern is used wherever a PAObject is changed in this
                        // class.
                        this.mExternal._enabledPAObjects[configID] = tempObject;
                    }
                }
                this.mExternal.MountUnitsArray();

                // Conversions
                this.CreateConversionsTable();

                // Setting external IDs to BACnet objects
                for (int i = 0; i < this.mInternal._enabledBacObjects.Count; i++)
                {
                    var objectTemp = new BACNetSrvObject(mInternal._enabledBacObjects[i]);
                    var paObject = this.mExternal._enabledPAObjects[objectTemp.ExternalID]; ;
                    int paIndex_IU = -1;
                    int paIndex_OU = -1;
                    int paIndex_Line = paObject.lineIdx;
                    // unitID set means an indoor-unit signal and ouID set means an outdoor-unit
                    // signal. When both are -1 (global signals), both relative indexes stay -1.
                    if (paObject.unitID != -1)
                    {
                        //It is an IU variable
                        paIndex_IU = JalvirixPA.GetRelativeIUIndex(paObject, this.mExternal._linesList[paIndex_Line]._enabledUnitList);
                    }
                    else if (paObject.ouID != -1)
                    {
                        //It is an OU variable
                        paIndex_OU = JalvirixPA.GetRelativeOUIndex(paObject, this.mExternal._linesList[paIndex_Line]._enabledOUUnits);
                    }
                    objectTemp.ExternalID = JalvirixPA.ConstructPAExternalID(paObject, paIndex_IU, paIndex_OU);
                    this.mInternal._enabledBacObjects[i] = objectTemp;
                }

                //BACNET LISTS
                // BACNET NOTIFICATION CLASS
                this.mInternal.ncProcIdGenerator = 0;
                this.mInternal.CreateAlarmFaultTables();
                this.mInternal.CreateStatesTable();
            }
            catch(Exception ex)
            {
                JalvirixLog.WriteError(ex);
                messageError = Properties.Resources.error_preXBLActions;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills activeConversions from the filters and operations used by each exported object and
        /// stores the index returned by CreateConversionList as that object's ConversionID.
        /// CreateConversionList receives activeConversions and decides which index to return. The
        /// BACnet pass and the PA pass share the one list.
        /// </summary>
        private void CreateConversionsTable()
        {
            //ConversionINDEX
            //CONVERSION GENERATION
            this.activeConversions = new List<Conversion>();
            // The project's remap tables become the active mappings unchanged; they are not
            // filtered by use.
            this.activeMappings = mRemappings;

            for (int i = 0; i < this.mInternal._enabledBacObjects.Count; i++)
            {
                // 255 is kept for objects that have neither filters nor operations.
                int conversionID = 255;
                if ((this.mInternal._enabledBacObjects[i].FilterIDs.Count > 0) || (this.mInternal._enabledBacObjects[i].OperationIDs.Count > 0))
                {
                    int externalID = this.mInternal._enabledBacObjects[i].ExternalID;
                    conversionID = JalvirixConversion.CreateConversionList(this.mInternal._enabledBacObjects[i].FilterIDs,
                                                                                this.mInternal._enabledBacObjects[i].OperationIDs,
                                                                                this.mFilters, this.mOperations, this.activeConversions);
                }
                BACNetSrvObject tempBacObject = mInternal._enabledBacObjects[i];
                tempBacObject.ConversionID = (short)conversionID;
                this.mInternal._enabledBacObjects[i] = tempBacObject;
            }
            //Create a list with all conversions used by the PA objects
            for (int i = 0; i < mExternal._enabledPAObjects.Count; i++)
            {
                // Same rule for the PA half: 255 unless the object has its own filters or
                // operations.
                int conversionID = 255;
                int externalID = this.mExternal._enabledPAObjects[i].externalID;
                if ((this.mExternal._enabledPAObjects[i].filterIDs.Count > 0) || (this.mExternal._enabledPAObjects[i].operationIDs.Count > 0))
                {
                    conversionID = JalvirixConversion.CreateConversionList(this.mExternal._enabledPAObjects[i].filterIDs,
                                                                                this.mExternal._enabledPAObjects[i].operationIDs,
                                                                                this.mFilters, this.mOperations, this.activeConversions);
                }

                //Temp variable to store changes since this._enabledPAObjects[i].conversionID = (short)conversionID; would not work
                PAObject tempPAObject = new PAObject(mExternal._enabledPAObjects[i]);
                tempPAObject.conversionID = (short)conversionID;
                this.mExternal._enabledPAObjects[i] = tempPAObject;
            }
        }

        /// <summary>
        /// Sorts _bacObjects by ConfigID, the order in which the rest of this class indexes it
        /// together with _paObjects. Errors are logged and reported as error_postXBLActions.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            try
            {
                //If we kept this order, XBL could work
                this.mInternal._bacObjects = this.mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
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
        /// Element 2 of XBLInfo is cast to XblNode and given to the BACnet half. A list that is too
        /// short, or of the wrong type at that place, ends in the catch, which logs it and returns
        /// false.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XblElement> XBLInfo)
        {
            try
            {
                this.mInternal.UpdateBACNetParametersFromXBL((XblNode)XBLInfo[2]);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts the license string to a number and, only while licenseType is zero, maps 16, 64
        /// and 128 to line, unit and object limits on both halves. Any other number sets every
        /// limit to -1, which CheckLicense treats as no unit limit. For example, "128" gives 2
        /// lines, MAX_128UNITS units and MAX_3000OBJS objects.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int licenseVersion = Convert.ToInt32(appLicense);
            if (this.licenseType == 0)
            {
                switch (licenseVersion)
                {
                    case 16:
                        this.mExternal.maxLines = 1;
                        this.mExternal.maxUnits = PATexas.MAX_16UNITS;
                        this.mInternal.maxObjects = PATexas.MAX_1500OBJS;
                        this.mExternal.maxObjects = PATexas.MAX_1500OBJS;
                        break;
                    case 64:
                        this.mExternal.maxLines = 1;
                        this.mExternal.maxUnits = PATexas.MAX_64UNITS;
                        this.mInternal.maxObjects = PATexas.MAX_3000OBJS;
                        this.mExternal.maxObjects = PATexas.MAX_3000OBJS;
                        break;
                    case 128:
                        this.mExternal.maxLines = 2;
                        this.mExternal.maxUnits = PATexas.MAX_128UNITS;
                        this.mInternal.maxObjects = PATexas.MAX_3000OBJS;
                        this.mExternal.maxObjects = PATexas.MAX_3000OBJS;
                        break;
                    default:
                        this.mExternal.maxLines = -1;
                        this.mExternal.maxUnits = -1;
                        this.mInternal.maxObjects = -1;
                        this.mExternal.maxObjects = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// The selected index is compared with the unit-limit constants themselves, so the caller's
        /// index values must equal PATexas.MAX_16UNITS and the others. Unlike UpdateProjectLicense,
        /// maxLines is left unchanged. Any other index clears the limits and, when a device license
        /// string is given, applies it through UpdateProjectLicense.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case (int)PATexas.MAX_16UNITS: //"16 Units"
                    this.mExternal.maxUnits = PATexas.MAX_16UNITS;
                    this.mInternal.maxObjects = PATexas.MAX_1500OBJS;
                    this.mExternal.maxObjects = PATexas.MAX_1500OBJS;
                    break;
                case (int)PATexas.MAX_64UNITS: //"64Units"
                    this.mExternal.maxUnits = PATexas.MAX_64UNITS;
                    this.mInternal.maxObjects = PATexas.MAX_3000OBJS;
                    this.mExternal.maxObjects = PATexas.MAX_3000OBJS;
                    break;
                case (int)PATexas.MAX_128UNITS: //"128Units"
                    this.mExternal.maxUnits = PATexas.MAX_128UNITS;
                    this.mInternal.maxObjects = PATexas.MAX_3000OBJS;
                    this.mExternal.maxObjects = PATexas.MAX_3000OBJS;
                    break;
                default:
                    this.mExternal.maxUnits = -1;
                    this.mInternal.maxObjects = -1;
                    this.mExternal.maxObjects = -1;
                    if (deviceLicense != null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        /// <summary>
        /// Counts every Active BACnet object, including those whose PA device is disabled. The
        /// total can therefore be larger than the number that PreXBLActions exports.
        /// </summary>
        public override int GetActiveSignals()
        {
            int count = 0;
            foreach (BACNetSrvObject obj in this.mInternal._bacObjects)
            {
                //For now cannot tell active from external because of AC's fixed variables
                if (obj.Active)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The object limit comes from the BACnet half, as set by the license methods; -1 means no
        /// limit was set.
        /// </summary>
        public override int GetMaxSignals()
        {
            return this.mInternal.maxObjects;
        }

        /// <summary>
        /// Gives "-" whatever license is passed.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            return "-";
        }

        /// <summary>
        /// Passes BACnet-side refresh requests on to the host, with the sender replaced by an empty
        /// string.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// The BACnet half sends the changed-cell description as the sender, so it is cast to
        /// CellModificationModel and passed on as the sender.
        /// </summary>
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModificationModel cell = (CellModificationModel) sender;
            UpdateThisSignalGridView(cell, e);
        }

        /// <summary>
        /// Passes BACnet-side save requests on to the host, with an empty string as sender.
        /// </summary>
        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Sets read-only flags on one grid row. The BACnet name can be edited only when automatic
        /// naming is off, and the instance only outside DEFAULT instance mode. Generated and
        /// descriptive columns on both halves are always locked. PA columns sit after the BACnet
        /// ones, so their indexes are offset by mInternal.columnsCount.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            int ObjectIndex = Convert.ToInt32(dataGridViewRow.Cells[0].Value);

            //Disable editing on these cells
            if (mInternal.autoBacName)
            {
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = true;
            }
            else
            {
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = false;
            }

            dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_NUMSTATES].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_MAPVALUE].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_BACTYPE].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_UNITS].ReadOnly = true;

            // In DEFAULT mode instances come from GetBACInstanceFromPAUnit and are overwritten
            // whenever signals are regenerated, so typing one in would be lost.
            if(mInternal.instanceMode == BACInstanceMode.DEFAULT)
            {
                dataGridViewRow.Cells[mInternal.COL_BACID].ReadOnly = true;
            }
            else
            {
                dataGridViewRow.Cells[mInternal.COL_BACID].ReadOnly = false;
            }

            // PA location columns (index, unit, IU, OU, line) come from unit generation and cannot
            // be typed in.
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_UNIT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_IU].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_OU].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_LINE].ReadOnly = true;
            return dataGridViewRow;
        }

        /// <summary>
        /// Builds one grid row per object, in list order: BACnet cells, then PA cells, then the
        /// optional conversion cells. Read-only rules, colours and visibility are applied to each
        /// row. Any exception is caught: rows becomes null and the message is message_errorDataGrid
        /// followed by the exception text.
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            List<string[]> tableRows = new List<string[]>();
            List<DataGridViewRow> tempRows = new List<DataGridViewRow>();
            try
            {
                // Runs to mInternal.objectsCount but reads _paObjects[i] and _bacObjects[i], so
                // the counts must match both list lengths. A mismatch ends in the catch.
                for (int i = 0; i < this.mInternal.objectsCount; i++)
                {
                    //Es necesario meterlos todos en la pantalla aunque el mapeo serial no este ya que de aquí sale la info del XBL
                    string[] column = new string[this.mInternal.columnsCount];
                    string[] column2 = new string[this.mExternal.columnsCount];
                    DataGridViewRow tempRow = new DataGridViewRow();

                    PAObject tempPAObject = mExternal._paObjects[i];
                    // With automatic naming, the generated name is passed to the BACnet row
                    // builder; otherwise an empty string is passed.
                    if (mInternal.autoBacName == true)
                    {
                        this.mInternal.PopulateRow(ref tempRow, i, null, false, true, GetBACNameFromIndex(tempPAObject.lineIdx, tempPAObject.unitID, tempPAObject.signalSpecIndex, tempPAObject.ouID));
                    }
                    else
                    {
                        this.mInternal.PopulateRow(ref tempRow, i, null, false, true, "");
                    }
                    this.mExternal.PopulateRow(ref tempRow, i);

                    if (this.ConversionsEnabled())
                    {
                        this.PopulateExtraParameters(ref tempRow, i);
                    }
                    // -1 as indexChanged applies the general read-only rules rather than those for
                    // one edited column.
                    this.CheckThisRowSpecific(tempRow, -1);
                    Color back = this.GetRowBackColor(i);
                    Color fore = this.GetRowForeColor(i);
                    // Back colour in order of priority: general, then virtual, then the default
                    // colour when cell 1 converts to true. Any other cell keeps its current style.
                    // The fore colour greys out rows whose PA device is disabled.
                    foreach (DataGridViewCell cell in tempRow.Cells)
                    {
                        if (this.mInternal._bacObjects[i].IsGeneral)
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        else if (this.mInternal._bacObjects[i].IsVirtual)
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        else if (Convert.ToBoolean(tempRow.Cells[1].Value))
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;

                        cell.Style.ForeColor = fore;
                    }

                    tempRows.Add(tempRow);

                    // Runs after the row is added to the list; HideDisabledRows decides whether
                    // rows of disabled devices are shown.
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

        /// <summary>
        /// Adds two cells to a row: a text cell with a summary of the conversions and a button cell
        /// reading "Enabled" or "-". The button opens frmSelectConversion, and on save writes the
        /// chosen conversions into both halves of the clicked row's object, updates both cells and
        /// asks for a save.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell cellConversion = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell cellParams = new DataGridViewTextBoxCell();
            cellParams.Value = "";
            //Cell used for edit conversions button
            cellConversion = new DataGridViewTextButtonCell();
            cellConversion.ButtonClickHandler = new EventHandler<TextButton.TextButtonEventArgs>(
                (o, e) =>
                {
                    Control btn = (Control)o;

                    DataGridViewCell actualCell = ((DataGridView)btn.Parent.Parent).SelectedCells[0];
                    // The captured i is overwritten from the clicked row's first cell, which holds
                    // a 1-based index. The dialog therefore edits the row that was clicked, not
                    // the one the cell was built for; for example, a row showing 5 edits
                    // _bacObjects[4].
                    i = Convert.ToInt32(actualCell.OwningRow.Cells[0].Value) - 1;
                    // The summary cell sits just left of the button. It is fetched from grid row
                    // i, which assumes that grid row order matches object order.
                    int realColumnIndex = actualCell.ColumnIndex - 1;
                    DataGridViewCell cell = ((DataGridView)btn.Parent.Parent).Rows[i].Cells[realColumnIndex];

                    ConversionObject intConversion = JalvirixConversion.GetConversionObject(this.mInternal._bacObjects[i]);
                    ConversionObject extConversion = JalvirixConversion.GetConversionObject(this.mExternal._paObjects[i]);
                    using (frmSelectConversion w = new frmSelectConversion(this.mFilters, this.mOperations, intConversion, extConversion, Internal_Protocol.BACNET, External_Protocol.PA))
                    {
                        w.ShowDialog();
                        if (w.saveResults)
                        {
                            this.mInternal._bacObjects[i] = JalvirixConversion.ReplaceConversions(this.mInternal._bacObjects[i], w.InternalObject, w.MAPIndex);
                            this.mExternal._paObjects[i] = JalvirixConversion.ReplaceConversions(this.mExternal._paObjects[i], w.ExternalObject);

                            // The summary is cleared only when neither half has filters or
                            // operations and either no map is chosen or the BACnet object is not
                            // multistate. On its own, a map index only counts for multistate
                            // objects.
                            if (w.InternalObject.filterIDs.Count == 0 && w.InternalObject.operationIDs.Count == 0
                                                && w.ExternalObject.filterIDs.Count == 0 && w.ExternalObject.operationIDs.Count == 0
                                                && (w.MAPIndex == -1 || JalvirixBACnet.ObjectIsMultistate(this.mInternal._bacObjects[i]) == false))
                            {
                                cell.Value = "";
                                e.Text = "-";
                            }
                            else
                            {
                                cell.Value = JalvirixConversion.CreateStringFromConversions(w.InternalObject.filterIDs,
                                                                        w.InternalObject.operationIDs,
                                                                        w.ExternalObject.filterIDs,
                                                                        w.ExternalObject.operationIDs,
                                                                        w.MAPIndex);
                                e.Text = "Enabled";
                            }
                            UpdateNeedSave("", e);
                        }
                    }
                    // Marked as handled whether or not the dialog was saved.
                    e.Handled = true;
                });

            // A map index other than -1 alone is enough to show the summary and "Enabled".
            if (this.mInternal._bacObjects[i].FilterIDs.Count > 0 || this.mInternal._bacObjects[i].OperationIDs.Count > 0
                                                || this.mExternal._paObjects[i].filterIDs.Count > 0 || this.mExternal._paObjects[i].operationIDs.Count > 0
                                                || this.mInternal._bacObjects[i].MapIndex != -1)
            {
                cellParams.Value = JalvirixConversion.CreateStringFromConversions(this.mInternal._bacObjects[i].FilterIDs,
                                                                                    this.mInternal._bacObjects[i].OperationIDs,
                                                                                    this.mExternal._paObjects[i].filterIDs,
                                                                                    this.mExternal._paObjects[i].operationIDs,
                                                                                    this.mInternal._bacObjects[i].MapIndex);
                cellConversion.Value = "Enabled";
            }
            else
            {
                cellConversion.Value = "-";
            }
            row.Cells.Add(cellParams);
            row.Cells.Add(cellConversion);

            // Virtual objects get a read-only button, so their conversions cannot be edited from
            // the grid.
            if (this.mInternal._bacObjects[i].IsVirtual == true)
            {
                //Disable buttons in virtual variables
                cellConversion.ReadOnly = true;
            }
        }

        /// <summary>
        /// Saves an edited grid row back into both halves. The first GetInternalCols().Count cells
        /// are copied to a BACnet row and the next GetExternalCols().Count cells to a PA row. Each
        /// half is saved at the position given by the 1-based value in cell 0 minus one. The
        /// signal's address and Active flag are then recorded, so later regeneration keeps them.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            //Edit row, 2 sections of update -> 1 BACnet, 2 PA
            //Section 1 of update, BACnet info
            DataGridViewRow iuDataRow = new DataGridViewRow();
            int idx = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                // A DataGridViewCell can belong to only one row, so a clone is added, and the
                // value is copied onto it explicitly.
                DataGridViewCell thisCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                thisCell.Value = oldDataRow.Cells[i].Value;
                iuDataRow.Cells.Add(thisCell);
            }
            this.mInternal.SaveThisRow(iuDataRow, idx);

            iuDataRow = new DataGridViewRow();
            for (int i = mInternal.GetInternalCols().Count; i < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; i++)
            {
                DataGridViewCell thisCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                thisCell.Value = oldDataRow.Cells[i].Value;
                iuDataRow.Cells.Add(thisCell);
            }
            this.mExternal.SaveThisRow(iuDataRow, idx);

            // Recorded only after both halves are saved, so the BACnet instance and Active flag
            // stored are the new ones.
            StoreUserAddress(idx);
        }

        /// <summary>
        /// Stores the signal's current BACnet instance and Active flag in AddressesStorer, keyed by
        /// PA signalSpecIndex, unit, outdoor unit and line. CreatePABacNetObject reads the Active
        /// flag back on regeneration.
        /// </summary>
        private void StoreUserAddress(int idxConfig)
        {
            AddressesStorer.AddItem(mExternal._paObjects[idxConfig].signalSpecIndex,
                                    mInternal._bacObjects[idxConfig].BacInstance.ToString(),
                                    mInternal._bacObjects[idxConfig].Active,
                                    mExternal._paObjects[idxConfig].unitID,
                                    mExternal._paObjects[idxConfig].ouID,
                                    mExternal._paObjects[idxConfig].lineIdx);

            // In CUSTOM mode a second entry is stored with the last argument true.
            // GetBACInstanceFromPAUnit looks for entries with that flag, and RemoveCustomItems
            // drops them when DEFAULT mode returns.
            if (mInternal.instanceMode == BACInstanceMode.CUSTOM)
            {
                AddressesStorer.AddItem(mExternal._paObjects[idxConfig].signalSpecIndex,
                                    mInternal._bacObjects[idxConfig].BacInstance.ToString(),
                                    mInternal._bacObjects[idxConfig].Active,
                                    mExternal._paObjects[idxConfig].unitID,
                                    mExternal._paObjects[idxConfig].ouID,
                                    mExternal._paObjects[idxConfig].lineIdx,
                                    true);
            }
        }

        /// <summary>
        /// Removes position index from both lists, refreshes both counts and renumbers every
        /// remaining object so its config and external ids equal its position. Every id after index
        /// moves down by one, so callers that delete several objects do it in descending configID
        /// order. Example: deleting 3 from ids 0..5 leaves 0..4, with the old 4 and 5 becoming 3
        /// and 4.
        /// </summary>
        public override void DeleteObject(int index)
        {
            this.mInternal._bacObjects.RemoveAt(index);
            this.mExternal._paObjects.RemoveAt(index);
            this.mInternal.objectsCount = this.mInternal._bacObjects.Count;
            this.mExternal.objectsCount = this.mExternal._paObjects.Count;

            //SET CONFIGIDS AGAIN
            for (int i = 0; i < this.mInternal._bacObjects.Count; i++)
            {
                // The list holds copies, so each renumbered object is assigned back to its slot.
                BACNetSrvObject tempObject = this.mInternal._bacObjects[i];
                tempObject.ConfigID = (short)i;
                tempObject.ExternalID = (short)i;
                this.mInternal._bacObjects[i] = tempObject;
            }
            //SET CONFIGIDS AGAIN
            for (int i = 0; i < this.mExternal._paObjects.Count; i++)
            {
                PAObject tempObject = new PAObject(this.mExternal._paObjects[i]);
                tempObject.configID = (short)i;
                tempObject.externalID = (short)i;
                this.mExternal._paObjects[i] = tempObject;
            }
        }

        #region Pre-Post-Commit and other methods to show the data

        /// <summary>
        /// Fixed objects cannot be removed from the grid; every other object can.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            if (this.mInternal._bacObjects[index].IsFixed)
                return false;
            else
                return true;
        }

        public override bool IsVirtualRow(int index)
        {
            if (this.mInternal._bacObjects[index].IsVirtual)
                return true;
            else
                return false;
        }

        public override bool IsGeneralRow(int index)
        {
            if (this.mInternal._bacObjects[index].IsGeneral)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Greys the text of any signal whose PA line or unit is disabled.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(this.mExternal._paObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            else
            {
                return Color.Black;
            }
        }

        #endregion

        /// <summary>
        /// Runs the checks in order and stops at the first failure: at least one enabled object,
        /// BACnet parameters, PA parameters, license limits, then the objects themselves. It
        /// returns false with the ErrorCheckProject kind of that failure. errorMessage holds
        /// whatever the last check that ran wrote; the PA and license checks write it even when
        /// they pass.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            ErrorCheckProject returnValue = ErrorCheckProject.NO_ERROR;
            errorMessage = "";
            //Check there is at least one configured row
            if (!this.mInternal.CheckMinimumObjectEnabled())
            {
                // With no enabled object, every later check is skipped, and errorMessage stays
                // empty.
                returnValue = ErrorCheckProject.NO_SIGNALS;
            }

            if (returnValue == ErrorCheckProject.NO_ERROR)
            {
                returnValue = this.mInternal.CheckBacNetParams(isDHCP) ? ErrorCheckProject.NO_ERROR : ErrorCheckProject.GENERAL;
                if (returnValue != ErrorCheckProject.NO_ERROR)
                {
                    errorMessage = "Error checking BACnet parameters";
                }
            }
            if (returnValue == ErrorCheckProject.NO_ERROR)
            {
                // The PA check supplies its own message through errorMessage.
                returnValue = this.mExternal.CheckPAParams(out errorMessage) ? ErrorCheckProject.NO_ERROR : ErrorCheckProject.GENERAL;
            }
            if (returnValue == ErrorCheckProject.NO_ERROR)
            {
                returnValue = this.CheckLicense(out errorMessage) ? ErrorCheckProject.NO_ERROR : ErrorCheckProject.LICENSE;
            }
            if (returnValue == ErrorCheckProject.NO_ERROR)
            {
                // firstError is changed only when CheckObjects finds a faulty object, so callers
                // must pass it in as -1 for this test to mean success.
                errorMessage = this.CheckObjects(ref firstError);
                returnValue = (firstError == -1) ? ErrorCheckProject.NO_ERROR : ErrorCheckProject.SIGNAL;
                if (returnValue != ErrorCheckProject.NO_ERROR)
                {
                    error = returnValue;
                    return false;
                }
            }
            else
            {
                error = returnValue;
                return false;
            }
            error = returnValue;
            return true;
        }

        /// <summary>
        /// Checks only Active objects. Names must be unique; with automatic naming a repeated Name
        /// is allowed when Prefix differs, so the (Name, Prefix) pair must be unique. Then ObjectID
        /// must be unique, and each object goes through CheckProjectObjects, where "0" means it
        /// passed. For a duplicate, firstError is the ConfigID of its second occurrence: names at
        /// ConfigIDs 4 and 9 report 9.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            List<BACNetSrvObject> activeBacObjects = this.mInternal._bacObjects.Where(x => x.Active == true).ToList(); ;
            // GroupBy keeps the order in which keys first appear, and Skip(1) leaves only the
            // repeats, so the first result is the earliest repeat.
            var results = activeBacObjects.GroupBy(s => s.Name).SelectMany(grp => grp.Skip(1));
            if (results.Count() > 0)
            {
                if (mInternal.autoBacName)
                {
                    //Focus on XBL check object names if it is an Alpha-Numeric digit
                    results = activeBacObjects.GroupBy(s => new { s.Name, s.Prefix }).SelectMany(grp => grp.Skip(1));
                    // Without automatic naming any repeated name is an error. With it, only names
                    // that also share a Prefix count.
                    if (results.Count() > 0)
                    {
                        firstError = results.ElementAt(0).ConfigID;
                        return "Duplicated BAC name";
                    }
                }
                else
                {
                    firstError = results.ElementAt(0).ConfigID;
                    return "Duplicated BAC name";
                }
            }

            // Take(1) keeps one repeat per ObjectID; only the first result is used in any case.
            results = activeBacObjects.GroupBy(s => s.ObjectID).SelectMany(grp => grp.Skip(1).Take(1));
            if (results.Count() > 0)
            {
                firstError = results.ElementAt(0).ConfigID;
                return "Duplicated ObjectId";
            }
            try
            {
                for (int i = 0; i < activeBacObjects.Count; i++)
                {
                    string message = this.mInternal.CheckProjectObjects(activeBacObjects[i], ref firstError);
                    if (message != "0")
                    {
                        return message;
                    }
                }
                return "0";
            }
            catch (Exception err)
            {
                JalvirixLog.WriteError(err);
                // An exception during the per-object checks points at the first active object and
                // returns a fixed message.
                firstError = activeBacObjects[0].ConfigID;
                return "Unable to generate enabled objects collection. Please, check indexes are properly ordered.";
            }
        }

        /// <summary>
        /// Removes filter and operation references whose ConversionIndex points past the end of the
        /// current mFilters or mOperations list. For example, with 3 filters, any reference of
        /// index 3 or more is dropped, on both halves of every object. Each loop counts down from
        /// the end, so RemoveAt never shifts an entry that is still to be checked.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < this.mInternal._bacObjects.Count; i++)
            {
                // The changed object is assigned back after both loops, keeping the list slot up
                // to date.
                BACNetSrvObject aux = this.mInternal._bacObjects[i];
                //Delete conversions not available
                for (int j = aux.FilterIDs.Count; j > 0; j--)
                {
                    if (aux.FilterIDs[j - 1].ConversionIndex > this.mFilters.Count - 1)
                    {
                        aux.FilterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = aux.OperationIDs.Count; j > 0; j--)
                {
                    if (aux.OperationIDs[j - 1].ConversionIndex > this.mOperations.Count - 1)
                    {
                        aux.OperationIDs.RemoveAt(j - 1);
                    }
                }
                this.mInternal._bacObjects[i] = aux;
            }

            for (int i = 0; i < this.mExternal._paObjects.Count; i++)
            {
                //Delete conversions not available
                PAObject tempObject = new PAObject(this.mExternal._paObjects[i]);
                for (int j = tempObject.filterIDs.Count; j > 0; j--)
                {
                    if (tempObject.filterIDs[j - 1].ConversionIndex > this.mFilters.Count - 1)
                    {
                        tempObject.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = tempObject.operationIDs.Count; j > 0; j--)
                {
                    if (tempObject.operationIDs[j - 1].ConversionIndex > this.mOperations.Count - 1)
                    {
                        tempObject.operationIDs.RemoveAt(j - 1);
                    }
                }
                this.mExternal._paObjects[i] = tempObject;
            }
        }

        private bool CheckLicense(out string errorMessage)
        {
            if (mExternal.maxLines == 1 && mExternal._linesList[1].enabled == true)
            {
                errorMessage = QuameTix.Protocols.PA.Resources.license_maxLines;
                return false;
            }
            else if (mExternal._linesList[0].unitsList.Count((x) => x.enabled == true) > mExternal.maxUnits) {
                if (mExternal.maxUnits != -1)
                {
                    errorMessage = string.Format(QuameTix.Protocols.PA.Resources.license_maxUnits, mExternal.maxUnits);
                    return false;
                }
            }
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Sets up the shared signals toolbar: instance auto-enumeration is hidden, and the
        /// automatic-naming checkbox is linked to UpdateAutoBacName and shows the current setting.
        /// Register auto-enumeration goes to AutoEnumRegister. useDefaultName follows autoBacName.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.b_autoEnumBacInstance.Visible = false;
            control.AutoBacNameEnabledChanged += UpdateAutoBacName;
            control.cb_autoBacName.Checked = mInternal.autoBacName;
            control.AutoEnumRegister += AutoEnumRegister;
            mInternal.useDefaultName = mInternal.autoBacName;
            return control;
        }

        /// <summary>
        /// sender holds the start index and the increment, and e.Args[0] holds the selected cells.
        /// Only when the BACnet half accepts the numbering is each selected cell's row recorded
        /// with StoreUserAddress, using the 1-based index in its first cell, and a save requested.
        /// Several selected cells on one row record that row several times.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            Common.AutoEnumStruct autoEnum = (Common.AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection cells = (DataGridViewSelectedCellCollection)e.Args[0];
            if (!mInternal.AutoEnumRegisters(autoEnum.StartIndex, autoEnum.Increment, cells, 0)) return;
            foreach (DataGridViewCell cell in cells)
                StoreUserAddress(Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1);
            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Executed after the signals configuration is used to modify a value in a row
        /// </summary>
        /// <returns></returns>
        public override bool RowModificationPostActions(out string changeMessage, Signals_Tab_Utils control = null)
        {
            // Returns true with a message when the trend-log references changed. In that case it
            // returns at once, so schedules are not checked in the same call. Otherwise it checks
            // schedules; false means neither changed.
            changeMessage = "";
            //Check for objects referenced in Trend Logs
            if (mInternal._trendLogs.Count > 0)
            {
                if (mInternal.UpdateTrendLogsConfig(mInternal._trendLogs, mInternal._bacObjects) == true)
                {
                    changeMessage = QuameTix.Protocols.BAC.Internal.Resources.message_trendLogsModified;
                    return true;
                }
            }
            //Check for objects referenced in Schedules
            if (mInternal._schedules.Count > 0)
            {
                if (mInternal.UpdateSchedulesConfig(mInternal._schedules, mInternal._bacObjects) == true)
                {
                    changeMessage = QuameTix.Protocols.BAC.Internal.Resources.message_schedulesModified;
                    return true;
                }
            }
            return false;
        }

        //Update the BAC names in the table
        public void UpdateAutoBacName(object sender, EventArgs e)
        {
            // Every object's name is set again from its PA location, whether the box was checked
            // or cleared. Only the last argument to SetThisBACName differs: false when checked,
            // true when cleared.
            var senderName = (CheckBox)sender;
            mInternal.autoBacName = senderName.Checked;
            mInternal.useDefaultName = mInternal.autoBacName;
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if (senderName.Checked == true)
                {
                    mInternal.SetThisBACName(i, GetBACNameFromIndex(mExternal._paObjects[i].lineIdx, mExternal._paObjects[i].unitID, mExternal._paObjects[i].signalSpecIndex, mExternal._paObjects[i].ouID), false);
                }
                else
                {
                    mInternal.SetThisBACName(i, GetBACNameFromIndex(mExternal._paObjects[i].lineIdx, mExternal._paObjects[i].unitID, mExternal._paObjects[i].signalSpecIndex, mExternal._paObjects[i].ouID), true);
                }
            }
            this.UpdateNeedSave(sender, e);
        }

        //Overriding base function to sync instances when moving rows in signals table
        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow)
        {
            // Swaps the index values of two rows, both in column 0 and in the first PA column at
            // mInternal.columnsCount, which also holds the index. Rows showing 3 and 4 end up
            // showing 4 and 3 on both halves.
            int auxIndex = Convert.ToInt32(thisRow.Cells[0].Value);
            thisRow.Cells[0].Value = nextRow.Cells[0].Value;
            thisRow.Cells[this.mInternal.columnsCount].Value = nextRow.Cells[0].Value;
            nextRow.Cells[0].Value = auxIndex.ToString();
            nextRow.Cells[this.mInternal.columnsCount].Value = auxIndex.ToString();
        }

        /// <summary>
        /// Attaches the BACnet form's management buttons and info events to this project's handlers
        /// and embeds the form as a docked, scrollable child. Instance-mode selection is turned on
        /// and the state manager is turned off for this project type.
        /// </summary>
        public override Form LoadInternalForm()
        {
            QuameTix.Protocols.BAC.Internal.frmInternalBacnet form = (QuameTix.Protocols.BAC.Internal.frmInternalBacnet)GetInternalForm();
            form.UpdateInfo += new EventHandler(UpdateInfoInternal);
            form.ManageMultistateValues += new EventHandler(ManageMultistateValues);
            form.ManageBinaryValues += new EventHandler(ManageBinaryValues);
            form.ManageNotificationClass += new EventHandler(ManageNotificationClass);
            form.ManageCalendars += new EventHandler(ManageCalendars);
            form.ManageSchedulers += new EventHandler(ManageSchedulers);
            form.ManageTrendLogs += new EventHandler(ManageTrendLogs);
            form.ShowObjectsInfo += new EventHandler(ShowObjectsInfo);
            form.InstanceModeChanged += InstanceModeChanged;
            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill; //Docked Window
            form.SetInstanceModeEnabled(true);
            form.enabled_stateManager = false;
            return form;
        }

        /// <summary>
        /// Attaches the PA form's line, unit, occupancy and temperature events, so edits there
        /// regenerate or store signals here. The form is embedded the same way as the BACnet form.
        /// </summary>
        public override Form LoadExternalForm()
        {
            QuameTix.Protocols.PA.frmExternalPA form = (QuameTix.Protocols.PA.frmExternalPA)GetExternalForm();
            form.ModifyUnitNoUpdate += ModifyUnitNoUpdate;
            form.UpdateOccupancyConfig += UpdateOccupancyConfig;
            form.ModifyLineNoUpdate += ModifyLineNoUpdate;
            form.AddRemoveUnit += AddRemoveUnit;
            form.ModifyUnit += ModifyUnit;
            form.InitializePALine += InitializePALine;
            form.UpdateTemperatureMode += UpdateTemperatureMode;
            form.StopUpdate += StopUpdate;
            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill; //Docked Window
            return form;
        }

        public override void LoadInternalConfigOptions(Control _form)
        {
            this.mInternal.LoadFormOptions((Form)_form);
        }

        /// <summary>
        /// Passes _mComm, which stays null until InitializeExternalComms has run.
        /// </summary>
        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalPA form = (frmExternalPA)_form;
            this.mExternal.LoadFormOptions(form, _mComm);
        }

        /// <summary>
        /// Stores the communication object for later form loads and gives the PA form the
        /// communication object and the current license limits (maxLines, maxUnits).
        /// </summary>
        public override void InitializeExternalComms(SelroTor.V6CommObject commObject, Control _form)
        {
            frmExternalPA form = (frmExternalPA)_form;
            _mComm = commObject;
            form.InitializeComms(_mComm);
            form.InitializeLicense(this.mExternal.maxLines, this.mExternal.maxUnits);
        }

        /// <summary>
        /// Removes up to two trailing line-break characters, so "\r\n" goes entirely, then sends
        /// the line by its first character. Lines starting with "0" go to the BACnet parser and all
        /// others to the PA parser; the parser fills id and value (and optParam1 for BACnet). Any
        /// exception is logged and sets id and value to -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam1)
        {
            try
            {
                if ((line.EndsWith("\n")) || (line.EndsWith("\r")))
                {
                    line = line.Substring(0, line.Length - 1);
                }
                if ((line.EndsWith("\n")) || (line.EndsWith("\r")))
                {
                    line = line.Substring(0, line.Length - 1);
                }
                //External protocol if it doesn't start with 0
                if (line.StartsWith("0"))
                {

                    this.mInternal.ParseInternalChangeOfValue(line, ref value, ref id, ref optParam1);
                }
                else
                {
                    this.mExternal.ParseExternalChangeOfValue(line, ref value, ref id, true);
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Column 2 selects the BACnet half, which also takes a write priority ("16" by default);
        /// any other column selects the PA half. Failures are logged and give an empty string.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objConfigId, string priority = "16")
        {
            string msg = "";
            try
            {
                if (columnIndex == 2)
                {
                    msg += this.mInternal.CreateInternalUpdateValueLine(value, objConfigId, priority);
                }
                else
                {
                    msg += this.mExternal.CreateExternalUpdateValueLine(value, objConfigId);
                }
                return msg;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Same column rule as CreateUpdateValueLine: column 2 asks the BACnet half, anything else
        /// the PA half, and an empty string on failure.
        /// </summary>
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {

                string msg;
                if (columnIndex == 2)
                {
                    msg = this.mInternal.CreateInternalAskValueLine(objConfigID);
                }
                else
                {
                    msg = this.mExternal.CreateExternalAskValueLine(objConfigID);
                }
                return msg;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Gives the BACnet request first and the PA request second. If either throws, both entries
        /// are empty.
        /// </summary>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                string[] msg = new string[2] { this.mInternal.CreateInternalAskValueLine(objConfigID),
                                               this.mExternal.CreateExternalAskValueLine(objConfigID) };
                return msg;
            }
            catch (Exception ex)
            {
                string[] tempMsg = new string[2] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return tempMsg;
            }
        }

        /// <summary>
        /// Whether the object at this position may be written is decided by the BACnet half.
        /// </summary>
        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        /// <summary>
        /// Whether the object at this position may be written is decided by the PA half.
        /// </summary>
        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        /// <summary>
        /// Imports rows from a spreadsheet grid. With addSignals the rows are appended; otherwise
        /// both lists are cleared and rebuilt. Each row gives a BACnet object from column 0 and a
        /// PA object from column mInternal.columnsCount, both numbered by the running objectsCount.
        /// On any exception both lists and counts go back to the snapshot, and a message names the
        /// failing row.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            // Snapshots of both lists, taken before any change, for the restore in the catch
            // block.
            mInternal._bacObjectsForRestore = new List<BACNetSrvObject>();
            mInternal._bacObjectsForRestore = mInternal._bacObjects.ToList();
            mExternal._paObjectsForRestore = new List<PAObject>();
            mExternal._paObjectsForRestore = mExternal._paObjects.ToList();
            int badRow = -1;
            try
            {
                //Line and OU index are also important to order them, used in the PAUpdateLinesInfo which orders units
                if(addSignals)
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // In append mode the reported row is the 0-based loop position.
                        badRow = i;
                        bool general = false;
                        bool virt = false;
                        //Override col value to find general signals
                        if(dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-")
                        {
                            // A "-" in the PA unit column marks a general signal for both
                            // extractors.
                            general = true;
                        }
                        BACNetSrvObject tempObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, general, virt);
                        mInternal._bacObjects.Add(tempObj);
                        mInternal.objectsCount++;

                        PAObject tempPAObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, general);
                        mExternal._paObjects.Add(tempPAObj);
                        mExternal.objectsCount += 1;
                    }
                }
                else //Import file directly
                {
                    // Replace mode: both halves start empty, and their counts start at zero, so
                    // the new objects are numbered from 0.
                    mInternal._bacObjects.Clear();
                    mExternal._paObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;

                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // In replace mode the reported row is 1-based.
                        badRow = i + 1;
                        bool general = false;
                        bool virt = false;
                        //Override col value to find general signals
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-")
                        {
                            general = true;
                        }
                        BACNetSrvObject tempObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, general, virt);
                        mInternal._bacObjects.Add(tempObj);
                        mInternal.objectsCount++;

                        PAObject tempPAObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, general);
                        mExternal._paObjects.Add(tempPAObj);
                        mExternal.objectsCount += 1;

                    }
                }
                // Counts are set again from the real list lengths, whatever the loop counted.
                mInternal.objectsCount = mInternal._bacObjects.Count();
                mExternal.objectsCount = mExternal._paObjects.Count;
                // The grid is rebuilt before the snapshots are dropped.
                UpdateSignalsGridView("", new EventArgs());
                mInternal._bacObjectsForRestore.Clear();
                mExternal._paObjectsForRestore.Clear();

            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                // badRow stays -1 only when the failure happened before the first row was reached.
                if (badRow == -1) //Outer exception
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + badRow.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                // Restores the lists as they were on entry and then sets the counts to match them.
                mInternal._bacObjects = mInternal._bacObjectsForRestore.ToList();   //PAObject object is used inside bacListSrv object so FMX bac and lists will restore fine
                mExternal._paObjects = mExternal._paObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._bacObjects.Count();
                mExternal.objectsCount = mExternal._paObjects.Count;
                mInternal._bacObjectsForRestore.Clear();
                mExternal._paObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Checks all the excel rows for errors
        /// </summary>
        /// <returns></returns>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            // Checks one import row in two halves, split like UpdateObjectsFromRowInfo, with every
            // copied cell made editable. An ERROR on the BACnet half stops there. Otherwise a PA
            // result greater than the BACnet one replaces it, together with its message. A
            // conversion-mapping result greater than the PA result is returned with the message
            // already set. Results are compared by RowValidation's numeric order.
            RowValidation returnValue = RowValidation.OK;
            DataGridViewRow iuDataRow = new DataGridViewRow();
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell thisCell = (DataGridViewCell)row.Cells[i].Clone();
                thisCell.Value = row.Cells[i].Value;
                iuDataRow.Cells.Add(thisCell);

                //Enable editing on these cells
                thisCell.ReadOnly = false;
            }
            int idx = 0;
            // idx is filled by the BACnet check and not used afterwards.
            returnValue = mInternal.CheckThisExcelRow(iuDataRow, out errorMessage, out idx);
            if(returnValue != RowValidation.ERROR)
            {
                iuDataRow = new DataGridViewRow();
                for (int i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; i++)
                {
                    DataGridViewCell thisCell = (DataGridViewCell)row.Cells[i].Clone();
                    thisCell.Value = row.Cells[i].Value;
                    iuDataRow.Cells.Add(thisCell);

                    //Enable editing on these cells
                    thisCell.ReadOnly = false;
                }
                string externalMessage;
                RowValidation validation = mExternal.CheckThisExcelRow(iuDataRow, out externalMessage);
                // A PA result not greater than the BACnet one leaves the BACnet result and message
                // in place, and checking goes on to the mapping.
                if (validation > returnValue)
                {
                    errorMessage = externalMessage;
                    return validation;
                }
                //else continue checking

                //Check Mapping
                RowValidation validation2 = CheckConversionRowIntegrity(row, mInternal._MAPTables);
                if (validation2 > validation) {
                    return validation2;
                }
            }
            return returnValue;
        }

        /*******************/
        /** SPECIFIC ONES  */
        /*******************/

        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            //Trigger signal grid update if the configID has also been changed.
            bool update = false;
            // The BACnet half sets two flags: one asks for a save and one asks for a full grid
            // rebuild, for example when a configuration id changed.
            bool updateGrids = false;
            this.mInternal.UpdateInfoInternal(sender, e, ref update, ref updateGrids);
            if (update)
            {
                this.UpdateNeedSave(sender, e);
            }
            if (updateGrids)
            {
                this.UpdateSignalsGridView("", e);
            }

        }

        /// <summary>
        /// Each of these button handlers opens the matching BACnet editor; the sender and event
        /// data are not passed on.
        /// </summary>
        private void ManageMultistateValues(object sender, EventArgs e)
        {
            this.mInternal.ManageMultistateValues();
        }

        private void ManageBinaryValues(object sender, EventArgs e)
        {
            this.mInternal.ManageBinaryValues();
        }

        private void ManageNotificationClass(object sender, EventArgs e)
        {
            this.mInternal.ManageNotificationClass();
        }

        private void ManageCalendars(object sender, EventArgs e)
        {
            this.mInternal.ManageCalendars();
        }

        private void ManageSchedulers(object sender, EventArgs e)
        {
            this.mInternal.ManageSchedules();
        }

        private void ManageTrendLogs(object sender, EventArgs e)
        {
            this.mInternal.ManageTrendLogs();
        }

        /// <summary>
        /// Modal object-summary window, centred on its parent and disposed when closed.
        /// </summary>
        private void ShowObjectsInfo(object sender, EventArgs e)
        {
            using (frmObjectsInfo w = new frmObjectsInfo(this.mInternal)) {
                w.StartPosition = FormStartPosition.CenterParent;
                w.ShowDialog();
            }
        }

        /// <summary>
        /// sender carries the new instance mode as a boxed BACInstanceMode. It is stored first,
        /// because the address update and the read-only rules both read it.
        /// </summary>
        private void InstanceModeChanged(object sender, EventArgs e)
        {
            BACInstanceMode newInstance = (BACInstanceMode)sender;
            this.mInternal.instanceMode = newInstance;
            UpdateSignalsWithReadMode();
            UpdateNeedSave(sender, e);
        }
        private void UpdateSignalsWithReadMode()
        {
            // Addresses are recomputed before the grid rebuild, so the rebuilt grid shows them.
            ChangeObjectAddresses();
            UpdateSignals(null, new EventArgs());
        }

        /// <summary>
        /// Acts only in DEFAULT mode. It drops custom entries from AddressesStorer, sets every
        /// object's BacInstance from its PA location and sends each new value to the grid as a
        /// COL_BACID change on row ConfigID. In CUSTOM mode current instances are left as they are.
        /// </summary>
        private void ChangeObjectAddresses()
        {
            for (int i = 0; i < this.mInternal._bacObjects.Count; i++)
            {
                // Works on copies; only the BACnet copy is stored back.
                BACNetSrvObject newObject = new BACNetSrvObject(this.mInternal._bacObjects[i]);
                PAObject oldPaObject = new PAObject(this.mExternal._paObjects[i]);
                var instance = this.mInternal.instanceMode;

                if (instance == BACInstanceMode.DEFAULT)
                {
                    AddressesStorer.RemoveCustomItems();
                    //Sync with IU ID in checkThisRow
                    newObject.BacInstance = GetBACInstanceFromPAUnit(oldPaObject.lineIdx, oldPaObject.unitID, oldPaObject.signalSpecIndex, oldPaObject.ouID);
                    this.mInternal._bacObjects[i] = newObject;
                    // ObjIndex -1 with RowIndex set to ConfigID names the row to update by its
                    // configuration id.
                    UpdateThisSignalGridView(new CellModificationModel() { ColIndex = mInternal.COL_BACID, NewValue = newObject.BacInstance.ToString(), ObjIndex = -1, RowIndex = newObject.ConfigID }, new EventArgs());
                }
            }
        }

        private void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView("", e);
        }

        private void AddRemoveUnit(object sender, EventArgs e)
        {
            // Args layout: line index, unit index, whether to refresh the grid, and a flag that is
            // needed together with it only when the unit is unchanged. The sender unit is copied
            // before it is stored.
            var intArgs = (MyEventArgs)e;
            var unit = new PAUnit((PAUnit)sender);
            var lineIndex = (int)intArgs.Args[0];
            var unitIndex = (int)intArgs.Args[1];
            var addTableRows = (bool)intArgs.Args[2];
            var updateTable = (bool)intArgs.Args[3];

            {
                //Update or add signals for OU's
                //- Remove OU signals from one outdoorUnit and add to the new one (OU data stored in each unit/row)

                //Delete OU Signals from old OU if it is not going to be used, find other units with same OU
                // if not found there then delete OU signals
                int oldOU = mExternal._linesList[lineIndex].unitsList[unitIndex].outdoorUnit;
                int newOU = unit.outdoorUnit;

                // The old outdoor unit and the old enabled flag are read before the stored unit is
                // replaced, because the replacement overwrites both.
                bool lineWasEnabled = mExternal._linesList[lineIndex].unitsList[unitIndex].enabled;
                bool lineIsEnabled = unit.enabled;

                // An unchanged unit only refreshes the grid, and only when both flags are set; no
                // signals are touched.
                if (JalvirixPA.PAUnitsEqual(unit, this.mExternal._linesList[lineIndex].unitsList[unitIndex]))
                {
                    if (addTableRows && updateTable) //Then check service is stopped
                    {
                        UpdateSignalsGridView("", e);
                        UpdateNeedSave("", e);
                    }
                    return;
                }
                // The new unit is stored before signals change, because UpdateOUSignals and
                // CreateUnitSignals read the stored list.
                this.mExternal._linesList[lineIndex].unitsList[unitIndex] = unit;

                //SECOND: Check if it is time to delete unit signals completely
                if (!mExternal._linesList[lineIndex].enabled || !this.mExternal._linesList[lineIndex].unitsList[unitIndex].enabled)
                {
                    // Disabled line or unit: its indoor signals are deleted. Its outdoor-unit
                    // block is then kept or removed depending on whether other enabled units still
                    // use it.
                    DeleteUnitSignals(lineIndex, this.mExternal._linesList[lineIndex].unitsList[unitIndex]);
                    UpdateOUSignals(lineIndex, oldOU, newOU, unitIndex);
                }
                else if (lineIsEnabled && lineWasEnabled == false) //Means it was disabled and now is enabled
                {
                    // A unit switched from disabled to enabled gets its outdoor-unit block first,
                    // then its own signals. A unit that was already enabled and stays enabled gets
                    // no signal changes here, unlike in ModifyUnit.
                    UpdateOUSignals(lineIndex, oldOU, newOU, unitIndex);
                    CreateUnitSignals(lineIndex, this.mExternal._linesList[lineIndex].unitsList[unitIndex]);
                }

                // Counts follow the lists after the inserts and deletes above.
                this.mInternal.objectsCount = mInternal._bacObjects.Count;
                this.mExternal.objectsCount = mExternal._paObjects.Count;
                if (addTableRows)
                {
                    UpdateSignalsGridView("", e);
                    UpdateNeedSave("", e);
                }
            }
        }

        /// <summary>
        /// Unlike AddRemoveUnit, stores the sender unit itself, not a copy. For an enabled unit
        /// whose settings changed, all its signals are rebuilt: deleted, the blocks for the old and
        /// new outdoor unit reconciled, then created again at the unit's insert position. A
        /// disabled unit is only stored. A save is always requested after a rebuild; the grid
        /// refresh depends on Args[2].
        /// </summary>
        private void ModifyUnit(object sender, EventArgs e)
        {
            var intArgs = (MyEventArgs)e;
            var unit = (PAUnit)sender;
            var lineIndex = (int)intArgs.Args[0];
            var unitIndex = (int)intArgs.Args[1];
            var updateTable = (bool)intArgs.Args[2];

            {
                //Update or add signals for OU's
                //- Remove OU signals from one outdoorUnit and add to the new one (OU data stored in each unit/row)

                //Delete OU Signals from old OU if it is not going to be used, find other units with same OU
                // if not found there then delete OU signals
                int oldOU = mExternal._linesList[lineIndex].unitsList[unitIndex].outdoorUnit;
                int newOU = unit.outdoorUnit;

                // Nothing is stored or rebuilt when the unit's settings are unchanged.
                if (JalvirixPA.PAUnitsEqual(unit, this.mExternal._linesList[lineIndex].unitsList[unitIndex]))
                {
                    return;
                }
                else
                {
                    this.mExternal._linesList[lineIndex].unitsList[unitIndex] = unit;
                }

                //If it is not enabled, nothing to do
                if (!unit.enabled)
                {
                    return;
                }

                // Deleting before creating lets CreateUnitSignals find the insert position without
                // the unit's old objects.
                DeleteUnitSignals(lineIndex, this.mExternal._linesList[lineIndex].unitsList[unitIndex]);
                UpdateOUSignals(lineIndex, oldOU, newOU, unitIndex);
                CreateUnitSignals(lineIndex, this.mExternal._linesList[lineIndex].unitsList[unitIndex]);

                this.mInternal.objectsCount = mInternal._bacObjects.Count;
                this.mExternal.objectsCount = mExternal._paObjects.Count;

                if (updateTable)
                {
                    UpdateSignalsGridView("", e);
                }
                UpdateNeedSave("", e);
            }
        }

        /// <summary>
        /// Keeps one block of outdoor-unit signals for each outdoor unit in use on a line. The old
        /// unit's block is deleted unless another enabled unit still points to it. A block for the
        /// new unit is created unless the line or currentUnit is disabled, or another enabled unit
        /// already uses it. Example: if oldOUIndex equals newOUIndex and no other unit uses it, the
        /// block is deleted and created again.
        /// </summary>
        private void UpdateOUSignals(int lineIdx, int oldOUIndex, int newOUIndex, int currentUnit)
        {
            //In the future OU Signals of each IU can be different depending on the min/maxband, now it is the same for all OU

            // First, delete OU variables from old OU
            // Find if another IU has that value as an OU
            bool deleteOldOU = true;
            bool createNewOU = true;

            // On a disabled line old blocks are always removed and none is created.
            if (!mExternal._linesList[lineIdx].enabled)
            {
                //Line is not enabled, won't create OU signals
                deleteOldOU = true;
                createNewOU = false;
            }
            else
            {
                //Current unit disabled, no OU signals to create for it
                if (!mExternal._linesList[lineIdx].unitsList[currentUnit].enabled)
                {
                    createNewOU = false;
                }
                    

                foreach (var unit in this.mExternal._linesList[lineIdx].unitsList)
                {
                    // unit.idx is compared with currentUnit, a position in unitsList, so this
                    // relies on idx matching the unit's place in the list.
                    if (unit.idx == currentUnit)
                        continue;
                    if (!unit.enabled)
                        continue;

                    if (unit.outdoorUnit == oldOUIndex)
                    {
                        deleteOldOU = false;
                    }
                    if (unit.outdoorUnit == newOUIndex)
                    {
                        createNewOU = false;
                    }
                }
            }
            if (deleteOldOU)
            {
                // Outdoor-unit signals are the objects on the line with unitID -1 and the matching
                // ouID.
                List<PAObject> objectsToDelete = this.mExternal._paObjects.Where((x) => x.lineIdx == lineIdx && x.unitID == -1 && x.ouID == oldOUIndex).ToList();
                // Highest configID first, so renumbering in DeleteObject never moves an id that is
                // still to be deleted.
                var ouConfigIds = objectsToDelete.OrderByDescending((x) => x.configID).ToList();
                foreach (var obj in ouConfigIds)
                {
                    DeleteObject(obj.configID);
                }
            }
            if (createNewOU)
            {
                // The insert position for the new outdoor unit's block comes from GetIdToInsert,
                // so the block lands in line order.
                int conIdToInsertOU = this.mExternal.GetIdToInsert(-1, newOUIndex, lineIdx);
                CreateOUSignals(lineIdx, newOUIndex, conIdToInsertOU);
            }
        }

        /// <summary>
        /// Inserts an outdoor-unit block at configIDOffset and returns the first id after it. The
        /// block has 5 signals when any unit on that outdoor unit, enabled or not, is PAC, and 7
        /// otherwise (two more working-time signals). Both halves are shifted with
        /// IncrementIdxConfig before the new objects are made, then sorted by config id. Example:
        /// offset 20 on a block without PAC creates 20..26 and returns 27.
        /// </summary>
        public int CreateOUSignals(int lineIdx, int ouIndex, int configIDOffset)
        {
            List<PAUnit> ouUnitsAssociatedList = mExternal._linesList[lineIdx].unitsList.Where((x) => x.outdoorUnit == ouIndex).ToList();
            bool avoidSixDigit = false;
            if (ouUnitsAssociatedList.Exists((PAUnit o) => o.type == PAUnitType.PAC))
            {
                avoidSixDigit = true;
            }
            // Must equal the number of objects that CreateThisOUSignals creates for the same
            // avoidSixDigit value.
            var signalsToAdd = avoidSixDigit ? 5 : 7;

            mInternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);

            CreateThisOUSignals(lineIdx, ouIndex, configIDOffset, avoidSixDigit);

            // The new objects were appended with ids in the middle, so sorting puts them at their
            // place and keeps position equal to config id.
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
            mExternal._paObjects = mExternal._paObjects.OrderBy(x => x.configID).ToList();

            return configIDOffset + signalsToAdd;
        }

        /// <summary>
        /// Creates the BACnet objects, then the PA objects, of one outdoor-unit block; both passes
        /// start from the same config id, so each pair shares ids. position -1 appends at the end
        /// of the BACnet list. Outdoor-unit objects are virtual and not general. isPACLine leaves
        /// out working times 2 and 3 on both halves.
        /// </summary>
        private void CreateThisOUSignals(int lineIdx, int ouIndex, int position, bool isPACLine)
        {
            int config;
            if (position == -1)
            {
                config = mInternal._bacObjects.Count;
            }
            else
            {
                config = position;
            }
            //Name, units, stateIndex, idxConfig, isVirt, isGeneral

            //BACNet creation
            CreatePABacNetObject(lineIdx, -1, ouIndex, SIG_BAC_PA_OU_COMMERROR_S, config++, BacnetType.BI, true, -1, 3, true, false);
            // Analog outdoor-unit readings are created with units code 95 and no state text; the
            // communication-error object above uses binary state text 3.
            CreatePABacNetObject(lineIdx, -1, ouIndex, SIG_BAC_PA_OU_DEMANDLIMIT_S, config++, BacnetType.AI, true, 95, 3, true, false);
            CreatePABacNetObject(lineIdx, -1, ouIndex, SIG_BAC_PA_OU_HIGHPRESSURE_S, config++, BacnetType.AI, true, 95, -1, true, false);
            CreatePABacNetObject(lineIdx, -1, ouIndex, SIG_BAC_PA_OU_LOWPRESSURE_S, config++, BacnetType.AI, true, 95, -1, true, false);
            CreatePABacNetObject(lineIdx, -1, ouIndex, SIG_BAC_PA_OU_WORKINGTIME1_S, config++, BacnetType.AI, true, 95, -1, true, false);
            if (!isPACLine)
            {
                CreatePABacNetObject(lineIdx, -1, ouIndex, SIG_BAC_PA_OU_WORKINGTIME2_S, config++, BacnetType.AI, true, 95, -1, true, false);
                CreatePABacNetObject(lineIdx, -1, ouIndex, SIG_BAC_PA_OU_WORKINGTIME3_S, config++, BacnetType.AI, true, 95, -1, true, false);
            }
            //PA creation
            if (position == -1)
            {
                // Start again from the same config id for the PA pass.
                config = mInternal._bacObjects.Count;
            }
            else
            {
                config = position;
            }
            //External(String-Enabled-Extra-IUID-OUID-SpecificExtra-SignalIndex) - n Values - SignalSpecIndex For finding MAX values
            mExternal.CreatePAObject(config, config++, lineIdx, -1, ouIndex, true, true, true, 4, SIG_BAC_PA_OU_COMMERROR_S, -1);
            // The first two arguments are config and config++; C# evaluates arguments left to
            // right, so both get the same value before config moves on.
            mExternal.CreatePAObject(config, config++, lineIdx, -1, ouIndex, true, true, true, 0, SIG_BAC_PA_OU_DEMANDLIMIT_S, -1);
            mExternal.CreatePAObject(config, config++, lineIdx, -1, ouIndex, true, true, true, 1, SIG_BAC_PA_OU_HIGHPRESSURE_S, -1);
            mExternal.CreatePAObject(config, config++, lineIdx, -1, ouIndex, true, true, true, 2, SIG_BAC_PA_OU_LOWPRESSURE_S, -1);
            mExternal.CreatePAObject(config, config++, lineIdx, -1, ouIndex, true, true, true, 3, SIG_BAC_PA_OU_WORKINGTIME1_S, -1);
            if (!isPACLine)
            {
                mExternal.CreatePAObject(config, config++, lineIdx, -1, ouIndex, true, true, true, 5, SIG_BAC_PA_OU_WORKINGTIME2_S, -1);
                mExternal.CreatePAObject(config, config++, lineIdx, -1, ouIndex, true, true, true, 6, SIG_BAC_PA_OU_WORKINGTIME3_S, -1);
            }
        }

        private void InitializeSignals(object sender, EventArgs e)
        {
            // Global signals are built before the lines, so each line's blocks are placed after
            // them.
            InitializeGlobalSignals();
            InitializePALines(sender, e);
        }

        // JalvirixPAGlobalArea

        private void InitializeGlobalSignals()
        {
            // Deletes the eleven global signals and creates them again, so they exist exactly
            // once, then syncs counts and asks for a save and a grid rebuild.
            DeleteGlobalSignals();
            CreateGlobalSignals();
            this.mInternal.objectsCount = mInternal._bacObjects.Count;
            this.mExternal.objectsCount = mExternal._paObjects.Count;
            UpdateNeedSave("", new EventArgs());
            UpdateSignalsGridView("", new EventArgs());
        }

        public void CreateGlobalSignals()
        {
            // GetIdToInsert with line, unit and outdoor unit all -1 gives the place for the global
            // block.
            int conIdToInsert = this.mExternal.GetIdToInsert(-1, -1, -1);
            // Must equal the number of objects created in CreateGlobalSignalsWithParams.
            int signalsToAdd = 11;

            mInternal.IncrementIdxConfig(conIdToInsert - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(conIdToInsert - 1, signalsToAdd);

            CreateGlobalSignalsWithParams(conIdToInsert);

            // Sorting puts the inserted global objects at their config ids on both halves.
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
            mExternal._paObjects = mExternal._paObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Creates the BACnet objects, then the PA objects, of the global block from the same
        /// starting id; position -1 appends. Global objects are virtual and general. The multistate
        /// outputs take state texts 0, 1 and 2 and conversion ids 0, 4 and 2.
        /// </summary>
        private void CreateGlobalSignalsWithParams(int position)
        {
            int config;
            if (position == -1)
            {
                config = mInternal._bacObjects.Count;
            }
            else
            {
                config = position;
            }
            //Name, type, enabled, Analog Constant, stateIndex, isVirtual, isGeneral, conversionID
            int temp = 62;
            // Temperature objects use analog units code 64 in FAHRENHEIT mode and 62 otherwise;
            // UpdateTemperatureMode regenerates all signals so this stays in step with the mode.
            if (mExternal.temperatureMode == PATemperatureMode.FAHRENHEIT)
            {
                temp = 64;
            }
            //BACnet creation
            CreatePABacNetObject(-1, -1, -1, SIG_BAC_PA_GLOBAL_OCC_COOLSETP, config++, BacnetType.AV, true, temp, -1, true, true);
            CreatePABacNetObject(-1, -1, -1, SIG_BAC_PA_GLOBAL_OCC_HEATSETP, config++, BacnetType.AV, true, temp, -1, true, true);
            CreatePABacNetObject(-1, -1, -1, SIG_BAC_PA_GLOBAL_UNOCC_COOLSETP, config++, BacnetType.AV, true, temp, -1, true, true);
            CreatePABacNetObject(-1, -1, -1, SIG_BAC_PA_GLOBAL_UNOCC_HEATSETP, config++, BacnetType.AV, true, temp, -1, true, true);
            CreatePABacNetObject(-1, -1, -1, SIG_BAC_PA_GLOBAL_OCC_CONTCHECK, config++, BacnetType.BV, true, -1, 0, true, true);
            CreatePABacNetObject(-1, -1, -1, SIG_BAC_PA_GLOBAL_OCC_DEADBAND, config++, BacnetType.BV, true, -1, 1, true, true);
            CreatePABacNetObject(-1, -1, -1, SIG_BAC_PA_GLOBAL_ONOFF, config++, BacnetType.BO, true, -1, 2, true, true);
            CreatePABacNetObject(-1, -1, -1, SIG_BAC_PA_GLOBAL_MODE, config++, BacnetType.MO, true, -1, 0, true, true, 0);
            CreatePABacNetObject(-1, -1, -1, SIG_BAC_PA_GLOBAL_FANSPEED, config++, BacnetType.MO, true, -1, 1, true, true, 4);
            CreatePABacNetObject(-1, -1, -1, SIG_BAC_PA_GLOBAL_VANEPOS, config++, BacnetType.MO, true, -1, 2, true, true, 2);
            CreatePABacNetObject(-1, -1, -1, SIG_BAC_PA_GLOBAL_SETPOINT, config++, BacnetType.AO, true, temp, -1, true, true);
            //PA creation
            if (position == -1)
            {
                config = mInternal._bacObjects.Count;
            }
            else
            {
                config = position;
            }
            //JalvirixObjectPA(Enabled-Extra-IUID-OUID-SpecificExtra-SignalIndex-SignalSpecIndex)
            mExternal.CreatePAObject(config, config++, -1, -1, -1, true, true, true, 5, SIG_BAC_PA_GLOBAL_OCC_COOLSETP);
            // As in the outdoor-unit block, the first two arguments get the same config value
            // before it moves on.
            mExternal.CreatePAObject(config, config++, -1, -1, -1, true, true, true, 6, SIG_BAC_PA_GLOBAL_OCC_HEATSETP);
            mExternal.CreatePAObject(config, config++, -1, -1, -1, true, true, true, 7, SIG_BAC_PA_GLOBAL_UNOCC_COOLSETP);
            mExternal.CreatePAObject(config, config++, -1, -1, -1, true, true, true, 8, SIG_BAC_PA_GLOBAL_UNOCC_HEATSETP);
            mExternal.CreatePAObject(config, config++, -1, -1, -1, true, true, true, 9, SIG_BAC_PA_GLOBAL_OCC_CONTCHECK);
            mExternal.CreatePAObject(config, config++, -1, -1, -1, true, true, true, 10, SIG_BAC_PA_GLOBAL_OCC_DEADBAND);
            // The last five global signals are created with the third flag false, unlike the six
            // before them.
            mExternal.CreatePAObject(config, config++, -1, -1, -1, true, true, false, 0, SIG_BAC_PA_GLOBAL_ONOFF);
            mExternal.CreatePAObject(config, config++, -1, -1, -1, true, true, false, 1, SIG_BAC_PA_GLOBAL_MODE);
            mExternal.CreatePAObject(config, config++, -1, -1, -1, true, true, false, 2, SIG_BAC_PA_GLOBAL_FANSPEED);
            mExternal.CreatePAObject(config, config++, -1, -1, -1, true, true, false, 3, SIG_BAC_PA_GLOBAL_VANEPOS);
            mExternal.CreatePAObject(config, config++, -1, -1, -1, true, true, false, 4, SIG_BAC_PA_GLOBAL_SETPOINT);
        }

        private void DeleteGlobalSignals()
        {
            // Global signals are the PA objects with line, unit and outdoor unit all -1.
            var paList = this.mExternal._paObjects.Where(x => x.lineIdx == -1 && x.unitID == -1 && x.ouID == -1)
                .ToList();
            // Deleted from the highest configID down, so renumbering does not shift ids still to
            // be deleted.
            var idxPAGlobalSignals = paList.OrderByDescending(x => x.configID).ToList();
            foreach (var paObj in idxPAGlobalSignals)
            {
                DeleteObject(paObj.configID);
            }
        }

        private void InitializePALines(object sender, EventArgs e)
        {
            // sender must be the new List<PALine> from the PA form.
            List<PALine> newLines = (List<PALine>)sender;
            // The line list, and below each line's unit list, are copied before storing, so later
            // changes to the form's lists do not change the stored ones.
            mExternal._linesList = newLines.ToList();
            for (int i = 0; i < newLines.Count; i++)
            {
                PALine temp = newLines[i];
                temp.unitsList = newLines[i].unitsList.ToList();
                mExternal._linesList[i] = temp;
                // Each line is regenerated in turn, with its position passed as the event
                // argument.
                InitializePALine(mExternal._linesList[i], new MyEventArgs(i));
            }
        }

        private void InitializePALine(object sender, EventArgs e)
        {
            // Replaces the stored line at its idx with a copy, deletes every signal on that line
            // (highest configID first), and when the line is enabled creates the outdoor-unit
            // blocks, then the signals of each enabled unit. A grid rebuild and a save are
            // requested in every case.
            var newLine = new PALine((PALine)sender);
            //first we create the unit's signals
            mExternal._linesList[newLine.idx] = newLine;

            // The filter is built into a list before the loop, so DeleteObject changing _paObjects
            // does not disturb the loop.
            foreach (var obj in this.mExternal._paObjects.Where(x => x.lineIdx == newLine.idx).ToList().OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(obj.configID);
            }

            if (mExternal._linesList[newLine.idx].enabled)
            {
                //Create OU signals first
                InitializeOUSignals(newLine.idx);

                // Units are created in unitsList order; GetIdToInsert places each block by unit
                // within the line.
                foreach (PAUnit u in this.mExternal._linesList[newLine.idx].unitsList)
                {
                    if (u.enabled)
                    {
                        CreateUnitSignals(newLine.idx, u);

                        this.mInternal.objectsCount = mInternal._bacObjects.Count;
                        this.mExternal.objectsCount = mExternal._paObjects.Count;
                    }
                }
            }
            UpdateSignalsGridView("", e);
            UpdateNeedSave("", e);
        }

        /*******************/
        /* BROADCAST SIGNALS */
        /*******************/

        private int GetSignalsToAddBroadcast()
        {
            // Fixed block size of five for this signal group.
            return 5;
        }

        /// <summary>
        /// It returns the Id from the last unit in the current line, because the general signals are always after broadcast ones
        /// </summary>
        /// <returns></returns>
        private int CalculteIdToInsertBroadcast(int lineIdx)
        {
            List<PAObject> lineSignals = mExternal._paObjects.Where((x) => x.lineIdx < lineIdx).ToList();
            if (lineSignals.Count == 0)
            {
                return 0;
            }
            return lineSignals.OrderByDescending((x) => x.configID).First().configID + 1;
        }

        /// <summary>
        /// Always 0: general signals go at the start of the list.
        /// </summary>
        private int CalculteIdToInsertGeneral()
        {
            return 0;
        }

        private void DeleteBroadcastSignals(int lineIdx)
        {
            // Signals on the given line that have neither a unit nor an outdoor unit; deleted from
            // the highest configID down.
            var paList = this.mExternal._paObjects.Where(x => x.lineIdx == lineIdx && x.unitID == -1 && x.ouID == -1)
                .ToList();
            var idxPAGlobalSignals = paList.OrderByDescending(x => x.configID).ToList();
            foreach (var paObj in idxPAGlobalSignals)
            {
                DeleteObject(paObj.configID);
            }
        }

        /*******************/
        /* OU new SIGNALS */
        /*******************/

        private void InitializeOUSignals(int lineIdx)
        {
            // One outdoor-unit block is made for each distinct outdoor unit used by the line's
            // enabled units, in the order each first appears in unitsList.
            List<int> ouIndexes = mExternal._linesList[lineIdx].unitsList
                .Where((x) => x.enabled)
                .Select((x) => x.outdoorUnit)
                .Distinct()
                .ToList();
            for (int i = 0; i < ouIndexes.Count; i++)
            {
                // The loop position i, not the outdoor-unit number, is passed as the outdoor-unit
                // argument when asking for the insert position.
                int conIdToInsert = this.mExternal.GetIdToInsert(-1, i, lineIdx);
                List<PAObject> previousSignals = mExternal._paObjects.Where((x) => x.lineIdx == -1 || x.lineIdx == lineIdx && x.unitID == -1 && x.ouID < ouIndexes[i]).ToList();

                CreateOUSignals(lineIdx, ouIndexes[i], conIdToInsert);
            }
        }

        //Stores the unit changes without updating the signals
        private void ModifyUnitNoUpdate(object sender, EventArgs e)
        {
            // Stores a unit's settings without touching any signal. A save is requested only when
            // something differs.
            var intArgs = (MyEventArgs)e;
            var unit = (PAUnit)sender;
            var lineIndex = (int)intArgs.Args[0];
            var unitIndex = (int)intArgs.Args[1];

            if (JalvirixPA.PAUnitsEqual(unit, this.mExternal._linesList[lineIndex].unitsList[unitIndex]))
            {
                return;
            }
            else
            {
                this.mExternal._linesList[lineIndex].unitsList[unitIndex] = unit;
                UpdateNeedSave("", e);
            }
        }

        private void UpdateOccupancyConfig(object sender, EventArgs e)
        {
            // A copy is stored, so later edits to the form's object do not change the project
            // until the next event.
            this.mExternal.occupConfig = new PAOccupancyConfig((PAOccupancyConfig)sender);
            this.UpdateNeedSave("", e);
        }

        private void UpdateTemperatureMode(object sender, EventArgs e)
        {
            // The mode is stored before regeneration, because the signal builders read it for
            // analog units and CreatePABacNetObject reads it for allowed-value texts.
            this.mExternal.temperatureMode = (PATemperatureMode)sender;
            //Keep old configuration
            List<BACNetSrvObject> _userBACObjects = mInternal._bacObjects.ToList();
            // ToList copies the lists as they are now, before InitializeSignals replaces their
            // contents.
            List<PAObject> _userPAObjects = mExternal._paObjects.ToList();

            // Rebuilds global and line signals from the current lines; objects get ids and
            // instances again from scratch.
            InitializeSignals(mExternal._linesList, new EventArgs());
            //This is because unit and OU signals are ordered by creation order. Global signals are created all together. Comparision must be done locating specific row and configID (internal and external id's)
            //Restore configuration which the user could have changed (active, name, and stuff)
            RestoreUserConfig(_userBACObjects, _userPAObjects);

            UpdateNeedSave("", e);
        }

        private void ModifyLineNoUpdate(object sender, EventArgs e)
        {
            // Stores line settings as a copy without regenerating signals, then asks for a save.
            var newLine = new PALine((PALine)sender);
            this.mExternal._linesList[newLine.idx] = newLine;
            UpdateNeedSave("", e);
        }

        private void DeleteUnitSignals(int lineIdx, PAUnit unit)
        {
            // All signals of one indoor unit on the given line, matched by unit.idx; deleted from
            // the highest configID down.
            var paList = this.mExternal._paObjects.Where(x => x.lineIdx == lineIdx && x.unitID == unit.idx)
                .ToList();
            var idxPAGlobalSignals = paList.OrderByDescending(x => x.configID).ToList();
            foreach (var paObj in idxPAGlobalSignals)
            {
                DeleteObject(paObj.configID);
            }
        }

        public void CreateUnitSignals(int lineIdx, PAUnit unit)
        {
            // Insert place for this unit's block within the line, from GetIdToInsert.
            int conIdToInsert = this.mExternal.GetIdToInsert(unit.idx, -1, lineIdx);
            // Block size by unit type; it must match what CreateSignalsWithParams creates.
            int signalsToAdd = GetSignalsToAdd(unit);

            // Both halves are shifted by the same amount at the same place, so BACnet and PA ids
            // stay paired.
            mInternal.IncrementIdxConfig(conIdToInsert - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(conIdToInsert - 1, signalsToAdd);

            // Objects are created at the ids made free above and then sorted into place.
            CreateSignalsWithParams(lineIdx, unit, conIdToInsert);

            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
            mExternal._paObjects = mExternal._paObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Creates the BACnet objects, then the PA objects, of one indoor unit, both starting at
        /// configID. When configID is -1, the BACnet pass appends after the end of _bacObjects and
        /// the PA pass after the end of _paObjects. Unit objects are neither virtual nor general.
        /// PAC units leave out the five discharge signals in both passes.
        /// </summary>
        private void CreateSignalsWithParams(int lineIdx, PAUnit unit, int configID = -1)
        {
            int config;
            if (configID == -1)
                config = mInternal._bacObjects.Count;
            else
                config = configID;

            int unitIndex = unit.idx;
            // Same rule as the global signals: units code 64 in FAHRENHEIT mode, 62 otherwise.
            int temp = 62;
            if (mExternal.temperatureMode == PATemperatureMode.FAHRENHEIT)
            {
                temp = 64;
            }

            //BACNET Creation
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_ONOFF_S, config++, BacnetType.BI, true, -1, 2, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_ONOFF_C, config++, BacnetType.BO, true, -1, 2, false, false);
            // Mode status uses multistate text 4 (seven states), while mode command uses text 0
            // (five states) and conversion id 0; the command and status lists differ, as
            // GetAllowedValues shows.
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_MODE_S, config++, BacnetType.MI, true, -1, 4, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_MODE_C, config++, BacnetType.MO, true, -1, 0, false, false, 0);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_SETPOINT_S, config++, BacnetType.AI, true, temp, -1, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_SETPOINT_C, config++, BacnetType.AO, true, temp, -1, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_FANSPEED_S, config++, BacnetType.MI, true, -1, 3, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_FANSPEED_C, config++, BacnetType.MO, true, -1, 1, false, false, 4);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_VANEPOS_S, config++, BacnetType.MI, true, -1, 2, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_VANEPOS_C, config++, BacnetType.MO, true, -1, 2, false, false, 2);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_ROOMTEMP_S, config++, BacnetType.AI, true, temp, -1, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_REMOTECONTROL_S, config++, BacnetType.BI, true, -1, 4, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_REMOTECONTROL_C, config++, BacnetType.BO, true, -1, 4, false, false);

            // Must match the PA pass below and GetSignalsToAdd, or the two halves drift out of
            // step.
            if (unit.type != PAUnitType.PAC)
            {
                CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_DISCH_SETP_COOL_S, config++, BacnetType.AI, true, temp, -1, false, false);
                CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_DISCH_SETP_COOL_C, config++, BacnetType.AO, true, temp, -1, false, false);
                CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_DISCH_SETP_HEAT_S, config++, BacnetType.AI, true, temp, -1, false, false);
                CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_DISCH_SETP_HEAT_C, config++, BacnetType.AO, true, temp, -1, false, false);
                CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_DISCH_CURRTEMP_S, config++, BacnetType.AI, true, temp, -1, false, false);
            }

            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_HEAT_EXCHANGTEMP_S, config++, BacnetType.AI, true, temp, -1, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_HEAT_SETP_UPLIMIT_S, config++, BacnetType.AI, true, temp, -1, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_HEAT_SETP_LOWLIMIT_S, config++, BacnetType.AI, true, temp, -1, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_COOL_SETP_UPLIMIT_S, config++, BacnetType.AI, true, temp, -1, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_COOL_SETP_LOWLIMIT_S, config++, BacnetType.AI, true, temp, -1, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_DRY_SETP_UPLIMIT_S, config++, BacnetType.AI, true, temp, -1, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_DRY_SETP_LOWLIMIT_S, config++, BacnetType.AI, true, temp, -1, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_AUTO_SETP_UPLIMIT_S, config++, BacnetType.AI, true, temp, -1, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_AUTO_SETP_LOWLIMIT_S, config++, BacnetType.AI, true, temp, -1, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_UNIT_ERRORCODE_S, config++, BacnetType.AI, true, temp, -1, false, false);

            // The allow-from-remote-control pairs all share binary state text 7.
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_FILTERSIGN_S, config++, BacnetType.BI, true, -1, 5, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_FILTERRESET_C, config++, BacnetType.BO, true, -1, 6, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_COMMERROR_S, config++, BacnetType.BI, true, -1, 3, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_ALLOW_ONOFF_S, config++, BacnetType.BI, true, -1, 7, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_ALLOW_ONOFF_C, config++, BacnetType.BO, true, -1, 7, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_ALLOW_MODE_S, config++, BacnetType.BI, true, -1, 7, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_ALLOW_MODE_C, config++, BacnetType.BO, true, -1, 7, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_ALLOW_SETPOINT_S, config++, BacnetType.BI, true, -1, 7, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_ALLOW_SETPOINT_C, config++, BacnetType.BO, true, -1, 7, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_UNITTYPE_S, config++, BacnetType.MI, true, -1, 5, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_OCCUPANCY_S, config++, BacnetType.MI, true, -1, 6, false, false);
            CreatePABacNetObject(lineIdx, unitIndex, -1, SIG_BAC_PA_OCCUPANCY_C, config++, BacnetType.MO, true, -1, 6, false, false, 3);

            // Start the PA pass again from the same starting id.
            if (configID == -1)
                config = mExternal._paObjects.Count;
            else
                config = configID;

            //External(String-Enabled-Extra-IUID-OUID-SpecificExtra-SignalIndex) - n Values - SignalSpecIndex For finding MAX values
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 0, SIG_BAC_PA_ONOFF_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, false, 0, SIG_BAC_PA_ONOFF_C);
            // Mode, vane-position and occupancy status get two extra arguments that the other PA
            // signals do not.
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 1, SIG_BAC_PA_MODE_S, 1, true);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, false, 1, SIG_BAC_PA_MODE_C);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 2, SIG_BAC_PA_SETPOINT_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, false, 2, SIG_BAC_PA_SETPOINT_C);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 3, SIG_BAC_PA_FANSPEED_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, false, 3, SIG_BAC_PA_FANSPEED_C);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 4, SIG_BAC_PA_VANEPOS_S, 2, true);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, false, 4, SIG_BAC_PA_VANEPOS_C);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 5, SIG_BAC_PA_ROOMTEMP_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 6, SIG_BAC_PA_REMOTECONTROL_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, false, 6, SIG_BAC_PA_REMOTECONTROL_C);

            if (unit.type != PAUnitType.PAC)
            {
                mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 7, SIG_BAC_PA_DISCH_SETP_COOL_S);
                mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, false, 7, SIG_BAC_PA_DISCH_SETP_COOL_C);
                mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 8, SIG_BAC_PA_DISCH_SETP_HEAT_S);
                mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, false, 8, SIG_BAC_PA_DISCH_SETP_HEAT_C);
                mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 9, SIG_BAC_PA_DISCH_CURRTEMP_S);
            }
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 10, SIG_BAC_PA_HEAT_EXCHANGTEMP_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 11, SIG_BAC_PA_HEAT_SETP_UPLIMIT_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 12, SIG_BAC_PA_HEAT_SETP_LOWLIMIT_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 13, SIG_BAC_PA_COOL_SETP_UPLIMIT_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 14, SIG_BAC_PA_COOL_SETP_LOWLIMIT_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 15, SIG_BAC_PA_DRY_SETP_UPLIMIT_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 16, SIG_BAC_PA_DRY_SETP_LOWLIMIT_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 17, SIG_BAC_PA_AUTO_SETP_UPLIMIT_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 18, SIG_BAC_PA_AUTO_SETP_LOWLIMIT_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 19, SIG_BAC_PA_UNIT_ERRORCODE_S);

            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 20, SIG_BAC_PA_FILTERSIGN_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, false, 21, SIG_BAC_PA_FILTERRESET_C);
            // Communication error uses PA signal number 26, out of step with its neighbours; the
            // numbers in this argument do not follow creation order.
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 26, SIG_BAC_PA_COMMERROR_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 22, SIG_BAC_PA_ALLOW_ONOFF_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, false, 22, SIG_BAC_PA_ALLOW_ONOFF_C);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 23, SIG_BAC_PA_ALLOW_MODE_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, false, 23, SIG_BAC_PA_ALLOW_MODE_C);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 24, SIG_BAC_PA_ALLOW_SETPOINT_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, false, 24, SIG_BAC_PA_ALLOW_SETPOINT_C);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 25, SIG_BAC_PA_UNITTYPE_S);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, true, 27, SIG_BAC_PA_OCCUPANCY_S, 3, true);
            mExternal.CreatePAObject(config, config++, lineIdx, unitIndex, -1, false, true, false, 27, SIG_BAC_PA_OCCUPANCY_C);
        }

        /// <summary>
        /// Creates one read-only BACnet object for a PA signal. Name, instance and allowed-values
        /// text come from the PA location and signal number, so the same location always gets the
        /// same defaults. The config id is used for both the config and external id, and the
        /// notification list is -1.
        /// </summary>
        private void CreatePABacNetObject(
            int lineIdx,
            int unitIdx,
            int ouIndex,
            int idxSignal,
            int cfgID,
            BacnetType type,
            bool enabled,
            int units,
            int stateIndex,
            bool isVirtual,
            bool isGeneral,
            int conversionID = -1,
            bool conversionInverted = false
            )
        {
            //Check if src defined objects config state
            bool active = AddressesStorer.GetActiveFromUnit(enabled, idxSignal, unitIdx, ouIndex, lineIdx);
            // active may differ from enabled when AddressesStorer holds a stored state for this
            // signal, unit, outdoor unit and line.
            mInternal.CreateBacNetObject(
                    GetBACNameFromIndex(lineIdx, unitIdx, idxSignal, ouIndex),               //Name
                    type,           //type
                    active,           //enabled
                    units, //analogunits  -1 not analog
                    stateIndex,    //state text -1 not needed
                    -1,
                    -1,
                    cfgID, //config id
                    cfgID, //config id
                    isVirtual, //isVirtual
                    true,       //isReadOnly
                    GetBACInstanceFromPAUnit(lineIdx, unitIdx, idxSignal, ouIndex),
                    -1,         //Notification list          
                    isGeneral, //isGeneral
                    GetAllowedValues(unitIdx, ouIndex, idxSignal, mExternal.temperatureMode), //Allowedvalues
                    conversionID,
                    conversionInverted);
        }

        private int GetBACInstanceFromPAUnit(int lineIdx, int IUIdx, int signalSpecIndex = 0, int OUIdx = -1)
        {

            // In CUSTOM mode a stored custom instance for this signal is used first, and the
            // formulas below apply only when there is none.
            if (mInternal.instanceMode == BACInstanceMode.CUSTOM && AddressesStorer.Contains(signalSpecIndex,IUIdx,OUIdx,lineIdx, true))
            {
                return Convert.ToInt32(AddressesStorer.GetAddress(signalSpecIndex, IUIdx, OUIdx, lineIdx, true));
            }
            
            int returnValue;
            // Global signals get small fixed instances. Values repeat across signals of different
            // BACnet types, for example the occupied cool setpoint (AV) and on/off (BO) both get
            // 0, so each instance is unique within its type.
            if (IUIdx == -1 && OUIdx == -1)
            {
                //GLOBAL CONTROL SIGNALS
                switch (signalSpecIndex)
                {
                    case SIG_BAC_PA_GLOBAL_OCC_COOLSETP:
                        returnValue = 0;
                        break;
                    case SIG_BAC_PA_GLOBAL_OCC_HEATSETP:
                        returnValue = 1;
                        break;
                    case SIG_BAC_PA_GLOBAL_UNOCC_COOLSETP:
                        returnValue = 2;
                        break;
                    case SIG_BAC_PA_GLOBAL_UNOCC_HEATSETP:
                        returnValue = 3;
                        break;
                    case SIG_BAC_PA_GLOBAL_OCC_CONTCHECK:
                        returnValue = 0;
                        break;
                    case SIG_BAC_PA_GLOBAL_OCC_DEADBAND:
                        returnValue = 1;
                        break;
                    case SIG_BAC_PA_GLOBAL_ONOFF:
                        returnValue = 0;
                        break;
                    case SIG_BAC_PA_GLOBAL_MODE:
                        returnValue = 0;
                        break;
                    case SIG_BAC_PA_GLOBAL_FANSPEED:
                        returnValue = 1;
                        break;
                    case SIG_BAC_PA_GLOBAL_VANEPOS:
                        returnValue = 2;
                        break;
                    case SIG_BAC_PA_GLOBAL_SETPOINT:
                        returnValue = 0;
                        break;
                    default: //No match
                        returnValue = -1;
                        break;
                }
                return returnValue;
            }
            else if (OUIdx != -1)
            {
                // Outdoor-unit offsets count separately per type: communication error is the only
                // BI (0), and the analog readings go from 0 to 5.
                string parsedOU = "O" + (OUIdx + 1).ToString("00") + "";
                switch (signalSpecIndex)
                {
                    case SIG_BAC_PA_OU_COMMERROR_S:
                        returnValue = 0;
                        break;
                    case SIG_BAC_PA_OU_DEMANDLIMIT_S:
                        returnValue = 0;
                        break;
                    case SIG_BAC_PA_OU_HIGHPRESSURE_S:
                        returnValue = 1;
                        break;
                    case SIG_BAC_PA_OU_LOWPRESSURE_S:
                        returnValue = 2;
                        break;
                    case SIG_BAC_PA_OU_WORKINGTIME1_S:
                        returnValue = 3;
                        break;
                    case SIG_BAC_PA_OU_WORKINGTIME2_S:
                        returnValue = 4;
                        break;
                    case SIG_BAC_PA_OU_WORKINGTIME3_S:
                        returnValue = 5;
                        break;
                    default: //No match
                        returnValue = -1;
                        break;
                }
                return (OUIdx + 1) * 25 + (lineIdx - 1) * 1000 + 10000 + returnValue;
            }
            else if (IUIdx != -1)
            {
                //Obtain nomenclature from unit idx
                var unit = this.mExternal._linesList[lineIdx].unitsList[IUIdx];
                // Indoor-unit offsets count separately per BACnet type: AI 0..14, AO 0..2, BI
                // 0..6, BO 0..5, MI 0..4, MO 0..3. For example, on/off status (BI) and command
                // (BO) both use 0.
                string nomenclaturePrefix = "O" +(unit.outdoorUnit + 1).ToString("00") +"" + "U" + (unit.indoorUnit + 1).ToString("00") + "_";

                switch (signalSpecIndex)
                {
                    case SIG_BAC_PA_ONOFF_S:
                        returnValue = 0;
                        break;
                    case SIG_BAC_PA_ONOFF_C:
                        returnValue = 0;
                        break;
                    case SIG_BAC_PA_MODE_S:
                        returnValue = 0;
                        break;
                    case SIG_BAC_PA_MODE_C:
                        returnValue = 0;
                        break;
                    case SIG_BAC_PA_SETPOINT_S:
                        returnValue = 0;
                        break;
                    case SIG_BAC_PA_SETPOINT_C:
                        returnValue = 0;
                        break;
                    case SIG_BAC_PA_FANSPEED_S:
                        returnValue = 1;
                        break;
                    case SIG_BAC_PA_FANSPEED_C:
                        returnValue = 1;
                        break;
                    case SIG_BAC_PA_VANEPOS_S:
                        returnValue = 2;
                        break;
                    case SIG_BAC_PA_VANEPOS_C:
                        returnValue = 2;
                        break;
                    case SIG_BAC_PA_ROOMTEMP_S:
                        returnValue = 1;
                        break;
                    case SIG_BAC_PA_REMOTECONTROL_S:
                        returnValue = 1;
                        break;
                    case SIG_BAC_PA_REMOTECONTROL_C:
                        returnValue = 1;
                        break;
                    case SIG_BAC_PA_DISCH_SETP_COOL_S:
                        returnValue = 2;
                        break;
                    case SIG_BAC_PA_DISCH_SETP_COOL_C:
                        returnValue = 1;
                        break;
                    case SIG_BAC_PA_DISCH_SETP_HEAT_S:
                        returnValue = 3;
                        break;
                    case SIG_BAC_PA_DISCH_SETP_HEAT_C:
                        returnValue = 2;
                        break;
                    case SIG_BAC_PA_DISCH_CURRTEMP_S:
                        returnValue = 4;
                        break;
                    case SIG_BAC_PA_COMMERROR_S:
                        returnValue = 3;
                        break;
                    case SIG_BAC_PA_HEAT_EXCHANGTEMP_S:
                        returnValue = 5;
                        break;
                    case SIG_BAC_PA_HEAT_SETP_UPLIMIT_S:
                        returnValue = 6;
                        break;
                    case SIG_BAC_PA_HEAT_SETP_LOWLIMIT_S:
                        returnValue = 7;
                        break;
                    case SIG_BAC_PA_COOL_SETP_UPLIMIT_S:
                        returnValue = 8;
                        break;
                    case SIG_BAC_PA_COOL_SETP_LOWLIMIT_S:
                        returnValue = 9;
                        break;
                    case SIG_BAC_PA_DRY_SETP_UPLIMIT_S:
                        returnValue = 10;
                        break;
                    case SIG_BAC_PA_DRY_SETP_LOWLIMIT_S:
                        returnValue = 11;
                        break;
                    case SIG_BAC_PA_AUTO_SETP_UPLIMIT_S:
                        returnValue = 12;
                        break;
                    case SIG_BAC_PA_AUTO_SETP_LOWLIMIT_S:
                        returnValue = 13;
                        break;
                    case SIG_BAC_PA_UNIT_ERRORCODE_S:
                        returnValue = 14;
                        break;
                    case SIG_BAC_PA_FILTERSIGN_S:
                        returnValue = 2;
                        break;
                    case SIG_BAC_PA_FILTERRESET_C:
                        returnValue = 2;
                        break;
                    case SIG_BAC_PA_ALLOW_ONOFF_S:
                        returnValue = 4;
                        break;
                    case SIG_BAC_PA_ALLOW_ONOFF_C:
                        returnValue = 3;
                        break;
                    case SIG_BAC_PA_ALLOW_MODE_S:
                        returnValue = 5;
                        break;
                    case SIG_BAC_PA_ALLOW_MODE_C:
                        returnValue = 4;
                        break;
                    case SIG_BAC_PA_ALLOW_SETPOINT_S:
                        returnValue = 6;
                        break;
                    case SIG_BAC_PA_ALLOW_SETPOINT_C:
                        returnValue = 5;
                        break;
                    case SIG_BAC_PA_UNITTYPE_S:
                        returnValue = 3;
                        break;
                    case SIG_BAC_PA_OCCUPANCY_S:
                        returnValue = 4;
                        break;
                    case SIG_BAC_PA_OCCUPANCY_C:
                        returnValue = 3;
                        break;
                    default: //No match
                        returnValue = -1;
                        break;
                }
                return (IUIdx + 1) * 100 + lineIdx * 20000 + returnValue;
            }
            else
            {
                // Only reached when IUIdx is -1 and OUIdx is set to a value that -1 does not
                // match, which the branches above rule out.
                return -1;
            }
        }

        private string GetBACNameFromIndex(int lineIdx, int IUIdx, int signalSpecIndex, int OUIdx = -1)
        {
            // Names are chosen like instances: global signals get fixed names; unknown signal
            // numbers in any set give an empty string.
            if (IUIdx == -1 && OUIdx == -1)
            {
                //GLOBAL CONTROL SIGNALS
                switch (signalSpecIndex)
                {
                    case SIG_BAC_PA_GLOBAL_ONOFF:
                        return "On/Off (all units)";
                    case SIG_BAC_PA_GLOBAL_MODE:
                        return "Mode (all units)";
                    case SIG_BAC_PA_GLOBAL_FANSPEED:
                        return "FanSpeed (all units)";
                    case SIG_BAC_PA_GLOBAL_VANEPOS:
                        return "Vane Position (all units)";
                    case SIG_BAC_PA_GLOBAL_SETPOINT:
                        return "Temperature Setpoint (all units)";
                    case SIG_BAC_PA_GLOBAL_OCC_COOLSETP:
                        return "Occupancy Cool Setpoint";
                    case SIG_BAC_PA_GLOBAL_OCC_HEATSETP:
                        return "Occupancy Heat Setpoint";
                    case SIG_BAC_PA_GLOBAL_UNOCC_COOLSETP:
                        return "Unoccupancy Cool Setpoint";
                    case SIG_BAC_PA_GLOBAL_UNOCC_HEATSETP:
                        return "Unoccupancy Heat Setpoint";
                    case SIG_BAC_PA_GLOBAL_OCC_CONTCHECK:
                        return "Occupancy Continuous Check";
                    case SIG_BAC_PA_GLOBAL_OCC_DEADBAND:
                        return "Unoccupancy Deadband Action";
                    default:
                        return "";
                }
            }
            else if (OUIdx != -1)
            {
                // The outdoor-unit prefix is "O" plus the 1-based number in two digits, joined to
                // the name with no space: outdoor unit 0 gives "O01High Pressure Sensor".
                string stringOU = "O" + (OUIdx + 1).ToString("00");
                switch (signalSpecIndex)
                {
                    case SIG_BAC_PA_OU_COMMERROR_S:
                        return stringOU + "Communication Error OU";
                    case SIG_BAC_PA_OU_DEMANDLIMIT_S:
                        return stringOU + "Demand Limit. Ratio";
                    case SIG_BAC_PA_OU_HIGHPRESSURE_S:
                        return stringOU + "High Pressure Sensor";
                    case SIG_BAC_PA_OU_LOWPRESSURE_S:
                        return stringOU + "Low Pressure Sensor";
                    case SIG_BAC_PA_OU_WORKINGTIME1_S:
                        return stringOU + "Working Time 1";
                    case SIG_BAC_PA_OU_WORKINGTIME2_S:
                        return stringOU + "Working Time 2";
                    case SIG_BAC_PA_OU_WORKINGTIME3_S:
                        return stringOU + "Working Time 3";
                    default:
                        return "";
                }
            }
            else if (IUIdx != -1)
            {
                //Obtain nomenclature from unit idx
                var unit = this.mExternal._linesList[lineIdx].unitsList[IUIdx];
                // The prefix comes from the unit's own outdoorUnit and indoorUnit, not from its
                // list position. Values 1 and 2 give "O02U03_". The line does not appear in the
                // name, so units on two lines with the same numbers get the same names.
                string nomenclaturePrefix = "O" + (unit.outdoorUnit + 1).ToString("00") + "" + "U" + (unit.indoorUnit + 1).ToString("00") + "_";
                switch (signalSpecIndex)
                {
                    case SIG_BAC_PA_ONOFF_S:
                        return nomenclaturePrefix + "On/Off_S";
                    case SIG_BAC_PA_ONOFF_C:
                        return nomenclaturePrefix + "On/Off_C";
                    case SIG_BAC_PA_MODE_S:
                        return nomenclaturePrefix + "Mode_S";
                    case SIG_BAC_PA_MODE_C:
                        return nomenclaturePrefix + "Mode_C";
                    case SIG_BAC_PA_SETPOINT_S:
                        return nomenclaturePrefix + "Setpoint_S";
                    case SIG_BAC_PA_SETPOINT_C:
                        return nomenclaturePrefix + "Setpoint_C";
                    case SIG_BAC_PA_FANSPEED_S:
                        return nomenclaturePrefix + "FanSpeed_S";
                    case SIG_BAC_PA_FANSPEED_C:
                        return nomenclaturePrefix + "FanSpeed_C";
                    case SIG_BAC_PA_VANEPOS_S:
                        return nomenclaturePrefix + "Vane Position_S";
                    case SIG_BAC_PA_VANEPOS_C:
                        return nomenclaturePrefix + "Vane Position_C";
                    case SIG_BAC_PA_ROOMTEMP_S:
                        return nomenclaturePrefix + "Room Temperature";
                    case SIG_BAC_PA_REMOTECONTROL_S:
                        return nomenclaturePrefix + "Wired Remote Controller_S";
                    case SIG_BAC_PA_REMOTECONTROL_C:
                        return nomenclaturePrefix + "Wired Remote Controller_C";
                    case SIG_BAC_PA_DISCH_SETP_COOL_S:
                        return nomenclaturePrefix + "Disch.Setpoint Cool_S";
                    case SIG_BAC_PA_DISCH_SETP_COOL_C:
                        return nomenclaturePrefix + "Disch.Setpoint Cool_C";
                    case SIG_BAC_PA_DISCH_SETP_HEAT_S:
                        return nomenclaturePrefix + "Disch.Setpoint Heat_S";
                    case SIG_BAC_PA_DISCH_SETP_HEAT_C:
                        return nomenclaturePrefix + "Disch.Setpoint Heat_C";
                    case SIG_BAC_PA_DISCH_CURRTEMP_S:
                        return nomenclaturePrefix + "Disch.Current Temp. ";
                    case SIG_BAC_PA_HEAT_EXCHANGTEMP_S:
                        return nomenclaturePrefix + "Heat Exchanger Temp. ";
                    case SIG_BAC_PA_HEAT_SETP_UPLIMIT_S:
                        return nomenclaturePrefix + "Heat Setpoint Up Limit";
                    case SIG_BAC_PA_HEAT_SETP_LOWLIMIT_S:
                        return nomenclaturePrefix + "Heat Setpoint Low Limit";
                    case SIG_BAC_PA_COOL_SETP_UPLIMIT_S:
                        return nomenclaturePrefix + "Cool Setpoint Up Limit";
                    case SIG_BAC_PA_COOL_SETP_LOWLIMIT_S:
                        return nomenclaturePrefix + "Cool Setpoint Low Limit";
                    case SIG_BAC_PA_DRY_SETP_UPLIMIT_S:
                        return nomenclaturePrefix + "Dry Setpoint Up Limit";
                    case SIG_BAC_PA_DRY_SETP_LOWLIMIT_S:
                        return nomenclaturePrefix + "Dry Setpoint Low Limit";
                    case SIG_BAC_PA_AUTO_SETP_UPLIMIT_S:
                        return nomenclaturePrefix + "Auto Setpoint Up Limit";
                    case SIG_BAC_PA_AUTO_SETP_LOWLIMIT_S:
                        return nomenclaturePrefix + "Auto Setpoint Low Limit";
                    case SIG_BAC_PA_UNIT_ERRORCODE_S:
                        return nomenclaturePrefix + "Unit Error Code";
                    case SIG_BAC_PA_FILTERSIGN_S:
                        return nomenclaturePrefix + "Filter Sign";
                    case SIG_BAC_PA_COMMERROR_S:
                        return nomenclaturePrefix + "Communication Error IU";
                    case SIG_BAC_PA_FILTERRESET_C:
                        return nomenclaturePrefix + "Filter Reset";
                    case SIG_BAC_PA_ALLOW_ONOFF_S:
                        return nomenclaturePrefix + "Allow On/Off from RC_S  ";
                    case SIG_BAC_PA_ALLOW_ONOFF_C:
                        return nomenclaturePrefix + "Allow On/Off from RC_C";
                    case SIG_BAC_PA_ALLOW_MODE_S:
                        return nomenclaturePrefix + "Allow Mode from RC_S";
                    case SIG_BAC_PA_ALLOW_MODE_C:
                        return nomenclaturePrefix + "Allow Mode from RC_C";
                    case SIG_BAC_PA_ALLOW_SETPOINT_S:
                        return nomenclaturePrefix + "Allow Setpoint from RC_S";
                    case SIG_BAC_PA_ALLOW_SETPOINT_C:
                        return nomenclaturePrefix + "Allow Setpoint from RC_C";
                    case SIG_BAC_PA_UNITTYPE_S:
                        return nomenclaturePrefix + "Unit Type";
                    case SIG_BAC_PA_OCCUPANCY_S:
                        return nomenclaturePrefix + "Occupancy_S";
                    case SIG_BAC_PA_OCCUPANCY_C:
                        return nomenclaturePrefix + "Occupancy_C";
                    default:
                        return "";
                }
            }
            else
            {
                return "";
            }
        }

        private int GetSignalsToAdd(PAUnit unit)
        {
            // Counts the objects made by CreateSignalsWithParams: 40 in all, minus the five
            // discharge signals for PAC.
            if (unit.type != PAUnitType.PAC)
            {
                return 40;
            }
            else
            {
                // PAC units have no discharge signals
                return 35;
            }
        }

        private int CalculteIdToInsert(int lineIdx, int selectedUnit)
        {
            // Gives one past the highest configID among the line's signals with a lower unitID, or
            // 0 if there is none. Outdoor-unit signals (unitID -1) always count as lower.
            List<PAObject> lineSignals = mExternal._paObjects.Where((x) => x.lineIdx == lineIdx && x.unitID < selectedUnit).ToList();
            if (lineSignals.Count == 0)
            {
                return 0;
            }
            // Example: if the line's outdoor-unit and earlier unit signals end at configID 120,
            // the block for this unit starts at 121.
            return lineSignals.OrderByDescending((x) => x.configID).First().configID + 1;
        }

        #region PA Protocol
        public override List<int> GetListVisibleCols()
        {
            List<int> visibleCols = new List<int>();
            // BACnet column numbers come first; PA numbers are shifted by the BACnet column count,
            // matching the row layout.
            int index = 0;
            mInternal.GetVisibleColumns(visibleCols, index);
            index += mInternal.columnsCount;
            mExternal.GetVisibleColumns(visibleCols, index);
            return visibleCols;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> specificCols = new List<DataGridViewColumn>();
            // Conversion columns are added only when conversions are enabled, which they are not
            // in this class.
            if (ConversionsEnabled())
                specificCols.AddRange(JalvirixConversion.GetColumnHeaders());
            return specificCols;
        }

        /// <summary>
        /// BACnet columns ask the BACnet half and the next block of columns asks the PA half.
        /// Columns after both, such as conversion cells, always allow changing several rows at
        /// once.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool allow = true;
            if (columnIndex < this.mInternal.columnsCount)
            {
                allow = this.mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < this.mInternal.columnsCount + this.mExternal.columnsCount)
            {
                allow = this.mExternal.CheckColumnMultiselect(columnIndex);
            }
            return allow;
        }

        /// <summary>
        /// objectID is used as a list position; the answer is whether that signal's PA line and
        /// unit are enabled.
        /// </summary>
        public override bool IsEnabledObject(int objectID)
        {
            if (mExternal.IsEnabledDevice(this.mExternal._paObjects[objectID]))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #region Cell value validation

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // Only the BACnet half validates a typed cell value here.
            if (!this.mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }
            return true;
        }
        #endregion
        #region External Protocol Updates (e.g. signal grid actions)

        public override bool IsFixedRows()
        {
            // The signal table is generated from lines and units, so rows are fixed, not
            // user-added.
            return true;
        }

        public override bool ImportAvailable()
        {
            // Spreadsheet import is not offered for this project type.
            return false;
        }

        public override bool ConversionsEnabled()
        {
            // False here, so grid rows get no conversion cells and no conversion column headers.
            return false;
        }

        public override QuameTix.Protocols.InternalProtocol GetInternalProtocol()
        {
            return this.mInternal;
        }

        //Hook coming from ProjectJalvirix (form) when IP has been changed, due to activeadapter function
        public override bool ChangedIPDetected(string ip)
        {
            // Passes a detected IP change to the BACnet BBMD settings and always reports it as
            // handled.
            this.mInternal.UpdateBBMDIP(ip);
            return true;
        }

        /// <summary>
        /// The BACnet tooltip uses this class's own allowed-value texts, keyed by the PA location
        /// and signalSpecIndex.
        /// </summary>
        public override string GetInternalDiagnosticTooltip(int objIndex)
        {
            PAObject paObject = this.mExternal._paObjects[objIndex];
            return GetAllowedValues(paObject.unitID, paObject.ouID, paObject.signalSpecIndex, mExternal.temperatureMode);
        }

        /// <summary>
        /// The PA tooltip asks the PA helper, keyed by the PA signalIndex instead of
        /// signalSpecIndex.
        /// </summary>
        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            PAObject paObject = this.mExternal._paObjects[objIndex];
            return JalvirixPA.GetSignalAllowedValues(paObject.signalIndex, paObject.ouID, paObject.unitID, mExternal.temperatureMode);
        }

        /// <summary>
        /// Picks the signal set from unit and outdoor-unit indexes, as the name and instance
        /// methods do. Temperature texts depend on tempMode; any mode other than CELSIUS or
        /// FAHRENHEIT leaves the inner switch and reaches the final empty string. Multistate texts
        /// number their states from 1, binary ones from 0.
        /// </summary>
        private string GetAllowedValues(int iuIndex, int ouIndex, int signalSpecIndex, PATemperatureMode tempMode)
        {
            if (iuIndex == -1 && ouIndex == -1)
            {
                //GLOBAL CONTROL SIGNALS
                switch (signalSpecIndex)
                {
                    case SIG_BAC_PA_GLOBAL_ONOFF:
                        return "0-Off,1-On";
                    case SIG_BAC_PA_GLOBAL_MODE:
                        return "1-Heat,2-Cool,3-Fan,4-Dry,5-Auto";
                    case SIG_BAC_PA_GLOBAL_FANSPEED:
                        return "1-Auto,2-Low,3-Med,4-High";
                    case SIG_BAC_PA_GLOBAL_VANEPOS:
                        return "1-Stop,2-Pos1,3-Pos2,4-Pos3,5-Pos4,6-Pos5,7-Swing";
                    case SIG_BAC_PA_GLOBAL_SETPOINT:
                        switch (tempMode)
                        {
                            case PATemperatureMode.CELSIUS:
                                return "16..30 ºC";
                            case PATemperatureMode.FAHRENHEIT:
                                return "61..86 ºF";
                        }
                        // Reached only when tempMode matched neither case; the method then gives
                        // the final empty string.
                        break;
                    case SIG_BAC_PA_GLOBAL_OCC_COOLSETP:
                    case SIG_BAC_PA_GLOBAL_OCC_HEATSETP:
                    case SIG_BAC_PA_GLOBAL_UNOCC_COOLSETP:
                    case SIG_BAC_PA_GLOBAL_UNOCC_HEATSETP:
                        switch (tempMode)
                        {
                            case PATemperatureMode.CELSIUS:
                                return "-15..60 ºC";
                            case PATemperatureMode.FAHRENHEIT:
                                return "4..140 ºF";
                        }
                        break;
                    case SIG_BAC_PA_GLOBAL_OCC_CONTCHECK:
                        return "0-Disabled, 1-Enabled";
                    case SIG_BAC_PA_GLOBAL_OCC_DEADBAND:
                        return "0-Off, 1-Current mode";
                    default:
                        return "";
                }
            }
            else if (ouIndex != -1)
            {
                switch (signalSpecIndex)
                {
                    case SIG_BAC_PA_OU_COMMERROR_S:
                        return "0-No Error, 1-Error";
                    case SIG_BAC_PA_OU_DEMANDLIMIT_S:
                        return "0..200 % (255-No limit)";
                    case SIG_BAC_PA_OU_HIGHPRESSURE_S:
                        return "bar";
                    case SIG_BAC_PA_OU_LOWPRESSURE_S:
                        return "bar";
                    case SIG_BAC_PA_OU_WORKINGTIME1_S:
                        return "0..16777215 hours";
                    case SIG_BAC_PA_OU_WORKINGTIME2_S:
                        return "0..16777215 hours";
                    case SIG_BAC_PA_OU_WORKINGTIME3_S:
                        return "0..16777215 hours";
                    default:
                        return "";
                }
            }
            else if (iuIndex != -1)
            {
                switch (signalSpecIndex)
                {
                    case SIG_BAC_PA_ONOFF_S:
                        return "0-Off,1-On";
                    case SIG_BAC_PA_ONOFF_C:
                        return "0-Off,1-On";
                    case SIG_BAC_PA_MODE_S:
                        return "1-Heat,2-Cool,3-Fan,4-Dry,5-Auto,6-AutoHeat,7-AutoCool";
                    case SIG_BAC_PA_MODE_C:
                        return "1-Heat,2-Cool,3-Fan,4-Dry,5-Auto";
                    case SIG_BAC_PA_SETPOINT_S:
                    case SIG_BAC_PA_SETPOINT_C:
                        switch (tempMode)
                        {
                            case PATemperatureMode.CELSIUS:
                                return "ºC";
                            case PATemperatureMode.FAHRENHEIT:
                                return "ºF";
                        }
                        break;
                    case SIG_BAC_PA_FANSPEED_S:
                        return "1-Auto,2-Low,3-Low+,4-Med,5-Med+,6-High";
                    case SIG_BAC_PA_FANSPEED_C:
                        return "1-Auto,2-Low,3-Med,4-High";
                    case SIG_BAC_PA_VANEPOS_S:
                        return "1-Stop,2-Pos1,3-Pos2,4-Pos3,5-Pos4,6-Pos5,7-Swing";
                    case SIG_BAC_PA_VANEPOS_C:
                        return "1-Stop,2-Pos1,3-Pos2,4-Pos3,5-Pos4,6-Pos5,7-Swing";
                    case SIG_BAC_PA_ROOMTEMP_S:
                        switch (tempMode)
                        {
                            case PATemperatureMode.CELSIUS:
                                return "-35..92,5 ºC";
                            case PATemperatureMode.FAHRENHEIT:
                                return "-31..198,5 ºF";
                        }
                        break;
                    case SIG_BAC_PA_REMOTECONTROL_S:
                        return "0-Body sensor,1-Remote control sensor";
                    case SIG_BAC_PA_REMOTECONTROL_C:
                        return "0-Body sensor,1-Remote control sensor";
                    case SIG_BAC_PA_DISCH_SETP_COOL_S:
                    case SIG_BAC_PA_DISCH_SETP_COOL_C:
                    case SIG_BAC_PA_DISCH_SETP_HEAT_S:
                    case SIG_BAC_PA_DISCH_SETP_HEAT_C:
                        switch (tempMode)
                        {
                            case PATemperatureMode.CELSIUS:
                                return "-10..10 ºC";
                            case PATemperatureMode.FAHRENHEIT:
                                return "13..50 ºF";
                        }
                        break;
                    case SIG_BAC_PA_DISCH_CURRTEMP_S:
                        switch (tempMode)
                        {
                            case PATemperatureMode.CELSIUS:
                                return "-35..92,5 ºC";
                            case PATemperatureMode.FAHRENHEIT:
                                return "-31..198,5 ºF";
                        }
                        break;
                    case SIG_BAC_PA_HEAT_EXCHANGTEMP_S:
                        switch (tempMode)
                        {
                            case PATemperatureMode.CELSIUS:
                                return "-1..26 ºC";
                            case PATemperatureMode.FAHRENHEIT:
                                return "30..79 ºF";
                        }
                        break;
                    case SIG_BAC_PA_HEAT_SETP_UPLIMIT_S:
                    case SIG_BAC_PA_HEAT_SETP_LOWLIMIT_S:
                    case SIG_BAC_PA_COOL_SETP_UPLIMIT_S:
                    case SIG_BAC_PA_COOL_SETP_LOWLIMIT_S:
                    case SIG_BAC_PA_DRY_SETP_UPLIMIT_S:
                    case SIG_BAC_PA_DRY_SETP_LOWLIMIT_S:
                    case SIG_BAC_PA_AUTO_SETP_UPLIMIT_S:
                    case SIG_BAC_PA_AUTO_SETP_LOWLIMIT_S:
                        switch (tempMode)
                        {
                            case PATemperatureMode.CELSIUS:
                                return "-35..92,5 ºC";
                            case PATemperatureMode.FAHRENHEIT:
                                return "-31..198,5 ºF";
                        }
                        break;
                    case SIG_BAC_PA_UNIT_ERRORCODE_S:
                        return "0-No Error, X-Error(0..255)";
                    case SIG_BAC_PA_FILTERSIGN_S:
                        return "0-Normal, 1-Alarm";
                    case SIG_BAC_PA_FILTERRESET_C:
                        return "0-No reset, 1-Reset";
                    case SIG_BAC_PA_COMMERROR_S:
                        return "0-No Error, 1-Error";
                    case SIG_BAC_PA_ALLOW_ONOFF_S:
                        return "0-Not allow, 1-Allow";
                    case SIG_BAC_PA_ALLOW_ONOFF_C:
                        return "0-Not allow, 1-Allow";
                    case SIG_BAC_PA_ALLOW_MODE_S:
                        return "0-Not allow, 1-Allow";
                    case SIG_BAC_PA_ALLOW_MODE_C:
                        return "0-Not allow, 1-Allow";
                    case SIG_BAC_PA_ALLOW_SETPOINT_S:
                        return "0-Not allow, 1-Allow";
                    case SIG_BAC_PA_ALLOW_SETPOINT_C:
                        return "0-Not allow, 1-Allow";
                    case SIG_BAC_PA_UNITTYPE_S:
                        return "1:Not Defined, 2-TBD, 3-GHP, 4-PAC, 5-VRF";
                    case SIG_BAC_PA_OCCUPANCY_S:
                        return "1-Occupied, 2-Unoccupied, 3-Disable";
                    case SIG_BAC_PA_OCCUPANCY_C:
                        return "1-Occupied, 2-Unoccupied, 3-Disable";
                    default:
                        return "";
                }
            }
            else
            {
                return "";
            }
            // Reached only through the inner temperature switches when no mode matched.
            return "";
        }
        #endregion

        public override bool NeedRecreateSignals(Version projVersion)
        {
            if (projVersion == new Version("0.0.0.0")
                                || projVersion < new Version(Application.ProductVersion))
            {
                return true;
            }
            return false;
        }

        public override void RecreateSignals(Version projVersion)
        {
            // Conversion and state tables go back to their built-in contents first, because the
            // new objects refer to them by index.
            InitializeConversions();
            InitializeStateTexts();

            //Keep old configuration
            List<BACNetSrvObject> _userBACObjects = mInternal._bacObjects.ToList();
            // The old lists are kept so that user changes can be copied onto the regenerated
            // objects.
            List<PAObject> _userPAObjects = mExternal._paObjects.ToList();

            //Recreate table
            InitializeSignals(mExternal._linesList, new EventArgs());

            //Restore configuration which the user could have changed (active, name, and stuff)
            RestoreUserConfig(_userBACObjects, _userPAObjects);
        }

        private void RestoreUserConfig(List<BACNetSrvObject> _userBACObjects, List<PAObject> _userPAObjects)
        {
            // The old lists are read as pairs by position i, so both must have come from parallel
            // lists. Each old signal is found among the new ones by line, unit, outdoor unit,
            // signalSpecIndex and signalIndex. User settings are copied onto the BACnet object at
            // the position found. Old signals with no match are dropped, for example discharge
            // signals after a unit became PAC.
            for (int i = 0; i < _userBACObjects.Count; i++)
            {
                int idx = mExternal._paObjects.FindIndex((PAObject x) => x.lineIdx == _userPAObjects[i].lineIdx && x.unitID == _userPAObjects[i].unitID && x.ouID == _userPAObjects[i].ouID && x.signalSpecIndex == _userPAObjects[i].signalSpecIndex && x.signalIndex == _userPAObjects[i].signalIndex);
                if (idx != -1)
                {
                    // Config ids, type and instance stay as regenerated; only the fields below are
                    // restored.
                    BACNetSrvObject tempBAC = mInternal._bacObjects[idx];
                    tempBAC.Active = _userBACObjects[i].Active;
                    tempBAC.Name = _userBACObjects[i].Name;
                    tempBAC.NotificationIndex = _userBACObjects[i].NotificationIndex;
                    tempBAC.RelinquishDefault = _userBACObjects[i].RelinquishDefault;
                    tempBAC.Cov = _userBACObjects[i].Cov;
                    tempBAC.IsEvent = _userBACObjects[i].IsEvent;
                    tempBAC.NotificationTimeDelay = _userBACObjects[i].NotificationTimeDelay;
                    tempBAC.EventEnabled = _userBACObjects[i].EventEnabled;
                    tempBAC.HighLimit = _userBACObjects[i].HighLimit;
                    tempBAC.LowLimit = _userBACObjects[i].LowLimit;
                    tempBAC.DeadBand = _userBACObjects[i].DeadBand;
                    tempBAC.HighLimitEnabled = _userBACObjects[i].HighLimitEnabled;
                    tempBAC.LowLimitEnabled = _userBACObjects[i].LowLimitEnabled;
                    tempBAC.AlarmValueActive = _userBACObjects[i].AlarmValueActive;
                    tempBAC.AlarmValuesId = _userBACObjects[i].AlarmValuesId;
                    tempBAC.FaultValuesId = _userBACObjects[i].FaultValuesId;
                    // Alarm and fault lists are copied with ToList, so the new object does not
                    // share the old object's lists.
                    tempBAC.AlarmValues = _userBACObjects[i].AlarmValues.ToList();
                    tempBAC.FaultValues = _userBACObjects[i].FaultValues.ToList();
                    tempBAC.FeedbackValue = _userBACObjects[i].FeedbackValue;
                    mInternal._bacObjects[idx] = tempBAC;
                }                
            }
        }

        /*******************/
        /** CONVERSIONS   **/
        /*******************/

        private void InitializeConversions()
        {
            // Replaces all operations with five LUT_REMAP entries with ids 0..4, each also passed
            // its own number as the third argument. Then the five remap tables are rebuilt. In
            // each table, PA entries and BACnet entries pair by position, and the count argument
            // equals each array's length.
            this.mOperations.Clear();
            this.mFilters.Clear();
            //MIn, Max, Mult, Offset, Base, Change, Start, End, HystStart, HystEnd, TimebaseFactor, InvalidInput, InvalidOutput
            this.mOperations.Add(JalvirixConversion.CreateConversion(0, Enums.ConversionType.LUT_REMAP, 0));
            this.mOperations.Add(JalvirixConversion.CreateConversion(1, Enums.ConversionType.LUT_REMAP, 1));
            this.mOperations.Add(JalvirixConversion.CreateConversion(2, Enums.ConversionType.LUT_REMAP, 2));
            this.mOperations.Add(JalvirixConversion.CreateConversion(3, Enums.ConversionType.LUT_REMAP, 3));
            this.mOperations.Add(JalvirixConversion.CreateConversion(4, Enums.ConversionType.LUT_REMAP, 4));

            // Example from table 0: PA 0 maps to BACnet 1 and PA 4 to BACnet 0; in table 3, PA 2
            // maps to BACnet 0.
            this.mRemappings.Clear();
            //BoxIN, BoxOUT, preMult etc, Entries: 
            //Modes: COOL,WATER,FAN,AUTO,HEAT
            // --- 0 OFF, 1 WARM, 2 COOL, 3 FAN, 4 DRY, 5 AUTO
            mRemappings.Add(JalvirixConversion.CreateRemapping(0, 5, 0, 0,   // 1 HEAT, 2 COOL, 3 FAN, 4 DRY, 5 AUTO
                                                        new float[] { 0, 1, 2, 3, 4 }, //Entries PA
                                                        new float[] { 1, 4, 3, 2, 0 })); //Entries BACNET

            //--- 1 HEAT, 2 COOL, 3 FAN, 4 DRY, 5 AUTO
            //Modes: ALL MODES
            mRemappings.Add(JalvirixConversion.CreateRemapping(1, 7, 0, 0,   // 0 OFF, 1 HEAT, 2 COOL, 3 FAN, 4 DRY, 5 AUTO, 6 AUTOFAN
                                                        new float[] { 0, 1, 2, 3, 4, 5, 6 }, //Entries PA
                                                        new float[] { 1, 4, 3, 2, 0, 5, 6 })); //Entries BACNET
            //Modes: MODE CONFIG
            mRemappings.Add(JalvirixConversion.CreateRemapping(2, 7, 0, 0,   // 0 OFF, 1 HEAT, 2 COOL, 3 FAN, 4 DRY, 5 AUTO, 6 AUTO+FAN
                                                        new float[] { 0, 1, 2, 3, 4, 5, 6 }, //Entries PA
                                                        new float[] { 0, 2, 3, 4, 5, 6, 1 })); //Entries BACNET

            //FANSPEED 
            //--- 1 AUTO, 2 LOW, 3 MED, 4 HIGH
            mRemappings.Add(JalvirixConversion.CreateRemapping(3, 3, 0, 0,   //1 AUTO, 2 LOW, 3 LOW+, 4 MED, 5 MED+, 6 HIGH
                                                        new float[] { 0, 1, 2 }, //Entries PA
                                                        new float[] { 1, 2, 0 })); //Entries BACNET
            //Modes: MODE CONFIG
            mRemappings.Add(JalvirixConversion.CreateRemapping(4, 4, 0, 0,   //1 AUTO, 2 LOW, 3 LOW+, 4 MED, 5 MED+, 6 HIGH
                                         new float[] { 0, 1, 2, 3 }, //Entries PA
                                         new float[] { 0, 1, 3, 5 })); //Entries BACNET
        }

        private void InitializeStateTexts()
        {
            mInternal._multiStateValues.Clear();
            mInternal._binaryStateValues.Clear();
            // Multistate texts 0..6 and binary texts 0..7 are the tables that the stateIndex
            // arguments in the signal builders point to; each count argument equals the number of
            // texts.
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(0, 5, new string[] { "Heat", "Cool", "Fan", "Dry", "Auto" }, ""));
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(1, 4, new string[] { "Auto", "Low", "Med", "High" }, ""));
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(2, 7, new string[] { "Stop", "Pos1", "Pos2", "Pos3", "Pos4", "Pos5", "Swing" }, ""));
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(3, 6, new string[] { "Auto", "Low", "Low+", "Med", "Med+", "High" }, ""));
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(4, 7, new string[] { "Heat", "Cool", "Fan", "Dry", "Auto", "AutoHeat", "AutoCool" }, ""));
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(5, 5, new string[] { "Not Defined", "TBD", "GHP", "PAC", "VRF" }, ""));
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(6, 3, new string[] { "Occupied", "Unoccupied", "Disable" }, ""));

            // For example, binary 3 ("No error"/"Error") is used by both communication-error
            // signals, and binary 7 by every allow-from-remote-control signal.
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(0, "Disabled", "Enabled", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(1, "Off", "Current mode", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(2, "Off", "On", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(3, "No error", "Error", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(4, "Body sensor", "Remote control sensor", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(5, "Normal", "Alarm", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(6, "No reset", "Reset", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(7, "Not allow", "Allow", ""));
        }
        #endregion

        #region DrawTable Cell Region

        /// <summary>
        /// First, last or more than 2 matching row
        /// </summary>
        /// <returns></returns>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            // Draws a border when the object at cfgID belongs to a different unit or outdoor unit
            // than lastIndex, so each unit's signals form one block; the line is not compared.
            // cfgID equal to the list count, one past the end, gives no border. Other out-of-range
            // indexes are caught, logged and give false.
            try
            {
                //First case, less than 2 unit elements existing
                if (cfgID == mExternal._paObjects.Count)
                {
                    return false;
                }

                //Second case, index i contains different unit or ou ID
                if (mExternal._paObjects[cfgID].unitID != mExternal._paObjects[lastIndex].unitID
                    || mExternal._paObjects[cfgID].ouID != mExternal._paObjects[lastIndex].ouID)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
            //Index i just contains the same stuff than last index, no border in there
            return false;
        }
        #endregion DrawTable Cell Region

        /// <summary>
        /// Verifies a single internal protocol row to verify that the data inserted is correct (diff between BACnet & JBT)
        /// </summary>
        /// <param name="tempDataRow"></param>
        /// <param name="indexChanged"></param>
        /// <returns>Returns null if it is not correct, or the modified row if it is correct</returns>
        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            // Row checks go to the half that owns the edited columns; this one goes to BACnet.
            return this.mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return this.mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        /// <summary>
        /// A BACnet column is checked as it is. A PA column is first turned into a PA-relative
        /// index by subtracting the BACnet column count. Columns after both always pass.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            RowValidation temp;
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out temp);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out temp);
            }
            else
            {
                return true;
            }
        }

        //This is used to add limits depending on the connected device
        internal override bool CheckLowLimitations(DiscoveredDevice connectedDevice, ref string message)
        {
            // Gives true with message_low_bacip_media only when a device is connected, the
            // two-line license limit is in force and the BACnet media flag is false.
            if(connectedDevice != null && mExternal.maxLines == PATexas.MAX_TWO_LINES && mInternal.media == false)
            {
                message = Properties.Resources.message_low_bacip_media;
                return true;
            }
            return false;
        }

        internal override void AddSpecificExcelWorksheets(ClosedXML.Excel.XLWorkbook _workBookClosed)
        {
            // Only the BACnet half adds a worksheet to the spreadsheet export.
            mInternal.GetExcelSheet(_workBookClosed);
        }

        /// <summary>
        /// objCfgId is used as a list position. When HideDisabledRows is set, rows of disabled PA
        /// devices are hidden; otherwise every row is shown.
        /// </summary>
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            if (HideDisabledRows == true)
            {
                row.Visible = this.mExternal.IsEnabledDevice(this.mExternal._paObjects[objCfgId]);
            }
            else
            {
                row.Visible = true;
            }
        }
    }
}
