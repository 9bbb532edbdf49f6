/*
 * Maintains a gateway project in which every signal exists twice: once as an MbsObject in
 * mInternal.MbsObjects and once as an FJObject at the same index in mExternal._fjObjects. Both
 * halves are shown as one grid row, with the internal columns first and the external columns after
 * them. Signals are generated in fixed blocks: 17 general ones first, then 25 for each enabled
 * indoor unit or 4 for each enabled outdoor unit. Each unit's block is placed after the blocks of
 * lower-numbered units, and its addresses are derived from the unit and signal numbers. Unit
 * events from the external form create or delete blocks, and DeleteObject renumbers configID and
 * externalID to list positions after every removal. Before export, PreXBLActions copies the
 * enabled pairs, attaches conversion ids, sorts the internal copies by address and bit, and
 * rewrites the cross references between the two sides.
 */
using QuameTix.Common;
using QuameTix.Enums;
using QuameTix.Projects;
using QuameTix.Properties;
using QuameTix.Protocols;
using QuameTix.Protocols.FJ;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MB.Internal;
using SelroTor;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using MBSReadWrite = QuameTix.Protocols.MB.MbsReadWrite;

namespace QuameTix.Projects
{
    /// <summary>
    /// Pairs an InternalMbs with an ExternalFj. The mutex, filter, operation and remapping lists
    /// used below are not declared here, so they come from JalvirixProject.
    /// </summary>
    public class JalvirixProjectMbsFj : JalvirixProject
    {

        #region CONST
        #region GENERAL

        /// <summary>
        /// Offsets of the general signals. When both unit indexes are -1, GetAddressFromSignal
        /// returns the offset unchanged, so these values are also the addresses 0 to 16 of the
        /// general block.
        /// </summary>
        private const int SIG_MBS_FJ_ALL_GATEWAYES = 0;
        private const int SIG_MBS_FJ_ALL_S_ERROR = 1;
        private const int SIG_MBS_FJ_ALL_S_ERRORCODE = 2;
        private const int SIG_MBS_FJ_ALL_C_ON = 3;
        private const int SIG_MBS_FJ_ALL_C_OFF = 4;
        private const int SIG_MBS_FJ_ALL_C_MODE_AUTO = 5;
        private const int SIG_MBS_FJ_ALL_C_MODE_HEAT = 6;
        private const int SIG_MBS_FJ_ALL_C_MODE_DRY = 7;
        private const int SIG_MBS_FJ_ALL_C_MODE_FAN = 8;
        private const int SIG_MBS_FJ_ALL_C_MODE_COOL = 9;
        private const int SIG_MBS_FJ_ALL_C_FANSPEED_AUTO = 10;
        private const int SIG_MBS_FJ_ALL_C_FANSPEED_QUIET = 11;
        private const int SIG_MBS_FJ_ALL_C_FANSPEED_LOW = 12;
        private const int SIG_MBS_FJ_ALL_C_FANSPEED_MEDLOW = 13;
        private const int SIG_MBS_FJ_ALL_C_FANSPEED_MEDHIGH = 14;
        private const int SIG_MBS_FJ_ALL_C_FANSPEED_HIGH = 15;
        private const int SIG_MBS_FJ_ALL_C_SETPOINT = 16;
        #endregion
        #region OU
        /// <summary>
        /// Offsets inside an outdoor unit's block. The same numbers start again at 0 in every
        /// group, so GetSignalName and GetAllowedValues pick the table by checking which unit index
        /// is -1, not by the number.
        /// </summary>
        private const int SIG_MBS_FJ_OU_S_CAPACITYSAVE = 0;
        private const int SIG_MBS_FJ_OU_S_FORCEDOFF = 1;
        private const int SIG_MBS_FJ_OU_S_ERROR = 2;
        private const int SIG_MBS_FJ_OU_S_ERRORCODE = 3;
        #endregion
        #region IU
        /// <summary>
        /// Offsets inside an indoor unit's block. FANSPEED and FANSPEED_MED are alternatives:
        /// CreateIndoorSignalsWithParams creates exactly one of them, so 26 offsets yield 25
        /// signals. THERMOOFF, at 25, is the highest offset and stays well below the 100-address
        /// spacing between indoor units.
        /// </summary>
        private const int SIG_MBS_FJ_IU_ONOFF = 0;
        private const int SIG_MBS_FJ_IU_MODE = 1;
        private const int SIG_MBS_FJ_IU_FANSPEED = 2;
        private const int SIG_MBS_FJ_IU_FANSPEED_MED = 3;
        private const int SIG_MBS_FJ_IU_VANEPOS_UD = 4;
        private const int SIG_MBS_FJ_IU_VANEPOS_LR = 5;
        private const int SIG_MBS_FJ_IU_SETPOINT = 6;
        private const int SIG_MBS_FJ_IU_AMBTEMP = 7;
        private const int SIG_MBS_FJ_IU_TEMPLIMIT = 8;
        private const int SIG_MBS_FJ_IU_HEAT_SETP_UPLIM = 9;
        private const int SIG_MBS_FJ_IU_HEAT_SETP_LOWLIM = 10;
        private const int SIG_MBS_FJ_IU_COOL_SETP_UPLIM = 11;
        private const int SIG_MBS_FJ_IU_COOL_SETP_LOWLIM = 12;
        private const int SIG_MBS_FJ_IU_AUTO_SETP_UPLIM = 13;
        private const int SIG_MBS_FJ_IU_AUTO_SETP_LOWLIM = 14;
        private const int SIG_MBS_FJ_IU_UNITERROR = 15;
        private const int SIG_MBS_FJ_IU_ERRORCODE = 16;
        private const int SIG_MBS_FJ_IU_FILTERALARM = 17;
        private const int SIG_MBS_FJ_IU_ALARM_RST = 18;
        private const int SIG_MBS_FJ_IU_COMMERROR = 19;
        private const int SIG_MBS_FJ_IU_EMGCY = 20;
        private const int SIG_MBS_FJ_IU_RCALLOW_FULL = 21;
        private const int SIG_MBS_FJ_IU_RCALLOW_ONOFF = 22;
        private const int SIG_MBS_FJ_IU_RCALLOW_MODE = 23;
        private const int SIG_MBS_FJ_IU_RCALLOW_SETP = 24;
        private const int SIG_MBS_FJ_IU_THERMOOFF = 25;
        #endregion
        #region AMOUNT SIGNALS
        /// <summary>
        /// Block sizes returned by GetSignalsToAdd. Each equals the number of objects the matching
        /// Create…SignalsWithParams method adds per side (4 outdoor, 25 indoor, 17 general).
        /// CreateUnitSignals and CreateBroadcastSignals pass the size to IncrementIdxConfig before
        /// the block is created.
        /// </summary>
        private const int COUNT_OU_SIGNALS = 4;
        private const int COUNT_IU_SIGNALS = 25;
        private const int COUNT_GENERAL_SIGNALS = 17;
        #endregion

        public const int MAX_LENGTH_PWD = 20;
        #endregion

        /// <summary>
        /// Internal half. MbsObjects[i] is paired with mExternal._fjObjects[i], and the create,
        /// delete and sort steps in this class act on both lists together to keep that pairing.
        /// </summary>
        public InternalMbs mInternal;
        public ExternalFj mExternal;
        private readonly int licenseType;
        /// <summary>
        /// Communication object. It is assigned only in InitializeExternalComms and then handed to
        /// the external form by LoadExternalConfigOptions, so it is null until that method has run.
        /// </summary>
        private V6CommObject _mComm;

        /// <summary>
        /// Asks the host to rebuild the whole grid. It is raised with Invoke and an empty-string
        /// sender after unit, address-mode and form changes, so a subscriber has to be attached
        /// before those form events arrive.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;

        /// <summary>
        /// Asks the host to update a single cell. The sender is a CellModificationModel, as built
        /// by ChangeObjectAddresses for each recomputed address.
        /// </summary>
        public override event EventHandler UpdateThisSignalGridView;

        public override event EventHandler UpdateNeedSave;

        /// <summary>
        /// Re-raises the internal protocol's auto-enumeration request through
        /// AutoEnumRegistersHandler.
        /// </summary>
        public override event EventHandler AutoEnumColMainHandler;

        /// <summary>
        /// Raised when the external form signals StopUpdate.
        /// </summary>
        public override event EventHandler StopUpdateSignalsGridView;

        public JalvirixProjectMbsFj(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true)
            : base(_internal, _external, initializeForm)
        {
            // Both halves get the same initializeForm flag. The internal half's three events are
            // routed to private forwarders, so the host only has to subscribe to this project's
            // events.
            mInternal = new InternalMbs(false, initializeForm);
            mInternal.UpdateSignalsGridViewInternal += new EventHandler(UpdateSignals);
            mInternal.UpdateObjectInDataGridView += new EventHandler(UpdateThisSignal);
            mInternal.AutoEnumRegistersHandler += new EventHandler(AutoEnumRegistersHandler);

            mExternal = new ExternalFj(initializeForm);

            // Registers 0 as the single OEM code of this project type.
            OemCodes.Add(0);
        }

        #region PROTOCOL_INFO
        public override CompId CompatibilityID
        {
            get
            {
                // Fixed identifier of this project type, used to match saved projects.
                return CompId.FJ_AC_MBS;
            }
        }
        #endregion

        #region XML_LOAD_SAVE

        public override void ParseInternalProtocol(XmlNode node)
        {
            // Each half reads and writes its own XML node; the project itself stores no extra
            // settings.
            mInternal.ParseProtocolXML(node);
        }

        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocolXML(node);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }
        #endregion

        #region PREXBLACTIONS

        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            // Delegates straight to the internal half and returns its node and error message
            // unchanged.
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            // Delegates straight to the external half and returns its node and error message
            // unchanged.
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        public override bool PreXBLActions(out string messageError)
        {
            // Preparation runs in four steps: copy the enabled pairs with matching positional
            // externalIDs, attach conversion ids, sort the internal copies, then point each side's
            // externalIDs at the other side's final positions. Any exception is logged and turned
            // into false with a resource message; by then the enabled lists may be only partly
            // built.
            messageError = "";

            try
            {
                // Contar cuántos objetos hay activos en internal
                mInternal.EnabledMbsObjects = new List<MbsObject>();
                // The enabled lists are recreated on each call, so repeated exports do not add to
                // earlier results.
                mExternal._enabledIndoorUnits = new List<FjAirUnit>();
                mExternal._enabledOutdoorUnits = new List<FjAirUnit>();
                mExternal._enabledFJObjects = new List<FJObject>();
                // Both lists are walked with the same index i, which relies on MbsObjects and
                // _fjObjects being parallel. Only the internal isEnabled flag decides whether a
                // pair is exported.
                for (int i = 0; i < mInternal.MbsObjects.Count; i++)
                {
                    if (mInternal.MbsObjects[i].isEnabled)
                    {
                        // The internal entry is stored as a copy made by the copy constructor.
                        // Both sides get the same externalID, their position k in the enabled
                        // lists. Example: if objects 0, 2 and 5 are enabled, their pairs receive
                        // 0, 1 and 2 on both sides.
                        MbsObject tempObj = new MbsObject(mInternal.MbsObjects[i]);
                        tempObj.externalID = (short)mInternal.EnabledMbsObjects.Count;
                        mInternal.EnabledMbsObjects.Add(tempObj);
                        FJObject tempFJObj = mExternal._fjObjects[i];
                        tempFJObj.externalID = (short)mExternal._enabledFJObjects.Count;
                        mExternal._enabledFJObjects.Add(tempFJObj);
                    }
                }
                // Conversions are attached while internal and external entries still share the
                // same position k. CreateConversionsTable uses that to find an external entry's
                // internal partner.
                CreateConversionsTable();
                // LINQ OrderBy is a stable sort, so sorting by bit and then by address leaves the
                // list ordered by address, with equal addresses ordered by bit. Example: (300,2),
                // (106,0), (300,1) ends as (106,0), (300,1), (300,2). Swapping the two lines would
                // produce bit-major order instead.
                mInternal.EnabledMbsObjects = mInternal.EnabledMbsObjects.OrderBy(x => x.bit).ToList();
                mInternal.EnabledMbsObjects = mInternal.EnabledMbsObjects.OrderBy(x => x.address).ToList();

                for (int i = 0; i < mInternal.EnabledMbsObjects.Count; i++)
                {
                    // j still holds the position k from before the sort, so the external partner
                    // at k learns its internal copy's new position i. The -1 check skips entries
                    // without a partner. The external element is read, changed and written back
                    // into the list.
                    int j = mInternal.EnabledMbsObjects[i].externalID;
                    if (j != -1)
                    {
                        FJObject fo = mExternal._enabledFJObjects[j];
                        fo.externalID = (short)i;
                        mExternal._enabledFJObjects[j] = fo;
                    }
                }
                // Runs after the external IDs point at the sorted internal positions and before
                // the internal IDs are rewritten below.
                mExternal.MountUnitsArray();
                // recalculamos los externalIds de los internalObjects
                for (int i = 0; i < mInternal.EnabledMbsObjects.Count; i++)
                {
                    // io.externalID still holds k here, so this finds the external partner. The ID
                    // is then replaced by the value that JalvirixFj.ConstructFJExternalID builds
                    // from that partner, and the internal copy carries that value into the export.
                    MbsObject io = new MbsObject(mInternal.EnabledMbsObjects[i]);
                    FJObject eo = mExternal._enabledFJObjects[io.externalID];
                    io.externalID = JalvirixFj.ConstructFJExternalID(eo);
                    mInternal.EnabledMbsObjects[i] = io;
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                messageError = Resources.error_preXBLActions;
                return false;
            }

            return true;
        }

        private void CreateConversionsTable()
        {
            // Assigns every enabled object a conversionID. It stays 255 when no list is built;
            // otherwise it is the id returned by JalvirixConversion.CreateConversionList, which
            // receives activeConversions, a list reset at the start of each call.
            int objIndex = 0;
            try
            {
                activeConversions = new List<Conversion>();
                // activeMappings is set to mRemappings, the table that InitializeConversions
                // fills.
                activeMappings = mRemappings;
                for (int i = 0; i < mInternal.EnabledMbsObjects.Count; i++)
                {
                    objIndex = i + 1;
                    int conversionID = 255;

                    // An internal object gets a conversion list only from its own filter and
                    // operation ids.
                    if (mInternal.EnabledMbsObjects[i].filterIDs.Count > 0 || mInternal.EnabledMbsObjects[i].operationIDs.Count > 0)
                    {
                        conversionID = JalvirixConversion.CreateConversionList(
                            mInternal.EnabledMbsObjects[i].filterIDs, mInternal.EnabledMbsObjects[i].operationIDs,
                            mFilters, mOperations, activeConversions);
                    }
                    MbsObject temp = new MbsObject(mInternal.EnabledMbsObjects[i]);
                    temp.conversionID = (short)conversionID;
                    mInternal.EnabledMbsObjects[i] = temp;
                }

                // tratamos la conversion de External
                for (int i = 0; i < mExternal._enabledFJObjects.Count; i++)
                {
                    int conversionID = 255;
                    // Before PreXBLActions sorts, an external entry's externalID equals its own
                    // position, so j selects the internal copy at the same position. An internal
                    // filter on that partner therefore also builds a list for the external entry,
                    // made from the external entry's own ids.
                    int j = mExternal._enabledFJObjects[i].externalID;
                    if (mExternal._enabledFJObjects[i].filterIDs.Count > 0 || mExternal._enabledFJObjects[i].operationIDs.Count > 0 || mInternal.EnabledMbsObjects[j].filterIDs.Count > 0)
                    {
                        conversionID = JalvirixConversion.CreateConversionList(mExternal._enabledFJObjects[i].filterIDs, mExternal._enabledFJObjects[i].operationIDs,
                         mFilters, mOperations, activeConversions);
                    }
                    // The external element is read, given its conversionID and written back into
                    // the list.
                    FJObject tOOPT = mExternal._enabledFJObjects[i];
                    tOOPT.conversionID = (short)conversionID;
                    mExternal._enabledFJObjects[i] = tOOPT;
                }
            }
            catch (Exception e)
            {
                // Errors are only logged. PreXBLActions still goes on to sort, keeping whatever
                // conversion ids were set before the failure.
                JalvirixLog.WriteError(e);
            }
        }

        public override bool PostXBLActions(out string messageError)
        {
            // Nothing runs after export; the method reports success with an empty message.
            messageError = "";

            return true;
        }

        public override bool UpdateProjectParametersFromXBL(List<XblElement> xblInfo)
        {
            // Export information is not read back into this project; the call reports success
            // without changing anything.
            return true;
        }

        public override void UpdateProjectLicense(string appLicense)
        {
            // Convert.ToInt32 throws FormatException on non-numeric text. While licenseType is 0,
            // a value of 16 limits both unit lists to 16 and both object lists to 10000. Any other
            // number sets 128 units and -1 for both object limits, and GetMaxSignals returns that
            // -1 unchanged.
            int iLicense = Convert.ToInt32(appLicense);
            if (this.licenseType == 0)
            {
                if (iLicense == 16)
                {
                    mExternal.maxIndoorUnits = 16;
                    mExternal.maxOutdoorUnits = 16;
                    mInternal.MaxObjects = 10000;
                    mExternal.maxObjects = 10000;
                }
                else
                {
                    mInternal.MaxObjects = -1;
                    mExternal.maxObjects = -1;
                    mExternal.maxIndoorUnits = 128;
                    mExternal.maxOutdoorUnits = 128;
                }
            }
        }

        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            // Manual choice 16 keeps 128 units of each kind and caps objects at 10000. Any other
            // index sets 128 units and -1 object limits, then lets a given device license override
            // them. Example: device license "16" brings both unit limits down to 16 and the object
            // limits to 10000.
            if (selectedIndex == 16)
            {
                mExternal.maxIndoorUnits = 128;
                mExternal.maxOutdoorUnits = 128;
                mInternal.MaxObjects = 10000;
                mExternal.maxObjects = 10000;
            }
            else
            {
                mExternal.maxIndoorUnits = 128;
                mExternal.maxOutdoorUnits = 128;
                this.mInternal.MaxObjects = -1;
                mExternal.maxObjects = -1;
                if (deviceLicense != null)
                {
                    UpdateProjectLicense(deviceLicense);
                }
            }
        }

        public override int GetActiveSignals()
        {
            // Counts only enabled internal objects; the external list plays no part in the total.
            int count = 0;

            foreach (MbsObject o in mInternal.MbsObjects)
            {
                if (o.isEnabled)
                {
                    count++;
                }
            }
            return count;
        }

        public override int GetMaxSignals()
        {
            // Returns the internal limit set by the license methods, including -1.
            return mInternal.MaxObjects;
        }

        internal static string GetLicenseComment(string appLicense)
        {
            // Returns "-" whatever license text is passed.
            string comments = "-";

            return comments;
        }

        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, ref bool isCorrect, int indexChanged)
        {
            // allRow refers to the same row object as oldDataRow. Every copy-back below therefore
            // edits the caller's row in place, and the return value is that same row.
            DataGridViewRow allRow = oldDataRow;

            // Fem check individual de la primera meitat de columnes---------------------------------------------
            DataGridViewRow partRow = new DataGridViewRow();
            // The row is split at mInternal's column count. The internal half checks the first
            // cells and the external half checks the rest, with the changed column moved into the
            // external numbering. Example: with 10 internal columns, an edit in column 12 reaches
            // mExternal as column 2.
            bool enabled = Convert.ToBoolean(oldDataRow.Cells[1].Value);

            // copiem l'estat caldrà posar-lo llegible i modificable abans de modificar-lo
            for (int x = 0; x < mInternal.GetInternalCols().Count; x++)
            {
                // Original cells are unlocked and the clones left editable, so each half's checker
                // decides from scratch which cells become read-only again.
                oldDataRow.Cells[x].ReadOnly = false;
                DataGridViewCell newCell = (DataGridViewCell)oldDataRow.Cells[x].Clone();
                newCell.Value = oldDataRow.Cells[x].Value;
                partRow.Cells.Add(newCell);
                newCell.ReadOnly = false;
            }

            partRow = mInternal.CheckThisRow(partRow, indexChanged, ref isCorrect);
            // If either half rejects the row, null is returned at once. The unlocked cells keep
            // their earlier values.
            if (!isCorrect)
            {
                return null;
            }
            // Values and ReadOnly flags are copied back from the checked copy.
            for (int x = 0; x < mInternal.GetInternalCols().Count; x++)
            {
                allRow.Cells[x].Value = partRow.Cells[x].Value;
                allRow.Cells[x].ReadOnly = partRow.Cells[x].ReadOnly;
            }
            // -------------------------------------------------------------------------------------------

            // Fem check individual de la segona meitat de columnes---------------------------------------
            partRow = new DataGridViewRow();
            // Same split for the external columns. partRow starts at 0, so cell x of the full row
            // is cell x minus the internal column count in partRow.
            for (int x = mInternal.GetInternalCols().Count;
                x < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count;
                x++)
            {
                oldDataRow.Cells[x].ReadOnly = false;
                DataGridViewCell newCell = (DataGridViewCell)oldDataRow.Cells[x].Clone();
                newCell.Value = oldDataRow.Cells[x].Value;
                partRow.Cells.Add(newCell);
                newCell.ReadOnly = false;
            }

            // indexChanged is moved into the external numbering. For an internal-column edit this
            // gives a negative number.
            partRow = mExternal.CheckThisRow(partRow, indexChanged - mInternal.GetInternalCols().Count, ref isCorrect);
            if (!isCorrect)
            {
                return null;
            }
            for (int x = mInternal.GetInternalCols().Count;
                x < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count;
                x++)
            {
                allRow.Cells[x].Value = partRow.Cells[x - mInternal.GetInternalCols().Count].Value;
                allRow.Cells[x].ReadOnly = partRow.Cells[x - mInternal.GetInternalCols().Count].ReadOnly;
            }
            // -------------------------------------------------------------------------------------------

            allRow = this.CheckThisRowSpecific(allRow, indexChanged);
            return allRow;
        }

        private void UpdateSignals(object sender, EventArgs e)
        {
            // Forwards the internal half's grid-rebuild request as this project's event, with an
            // empty-string sender.
            UpdateSignalsGridView.Invoke("", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender must be a CellModificationModel; any other type makes the cast throw
            // InvalidCastException.
            CellModificationModel cellModification = (CellModificationModel)sender;
            UpdateThisSignalGridView.Invoke(cellModification, e);
        }

        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            // Passes sender and arguments on unchanged to the host's auto-enumeration handler.
            AutoEnumColMainHandler.Invoke(sender, e);
        }

        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            int internalID = Convert.ToInt32(dataGridViewRow.Cells[0].Value);

            // Locks the internal columns that the generated blocks define: description, length,
            // format, bit and read/write. Only values such as address and the enabled flag remain
            // editable.
            dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_LENBITS].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_FORMAT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_BIT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_RW].ReadOnly = true;

            // In FIXED mode the address comes from GetAddressFromSignal through
            // ChangeObjectAddresses, so the cell is locked. In the other modes the user may type
            // an address.
            if (mInternal.AddressMode == MBSAddressMode.FIXED)
            {
                dataGridViewRow.Cells[mInternal.COL_ADDRESS].ReadOnly = true;
            }
            else
            {
                dataGridViewRow.Cells[mInternal.COL_ADDRESS].ReadOnly = false;
            }

            // External column numbers are offset by mInternal.columnsCount because the external
            // cells follow the internal ones in every row.
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true; // Ref. externa
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_UNITDESC].ReadOnly = true; // Ref. externa

            return dataGridViewRow;
        }

        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            // Rows are built under updateSignalsMutex, which is released on both the success path
            // and the exception path. On an exception no rows are returned, and the message
            // carries the exception text.
            updateSignalsMutex.WaitOne();

            List<string[]> formattedData = new List<string[]>();

            string[] intDatagridTexts = new string[mInternal.columnsCount];
            string[] extDatagridTexts = new string[mExternal.columnsCount];

            List<DataGridViewRow> lRows = new List<DataGridViewRow>();

            try
            {
                for (int i = 0; i < mInternal.ObjectsCount; i++)
                {
                    DataGridViewRow nextRow = new DataGridViewRow();

                    // The internal half fills its cells first and the external half appends its
                    // own for the same index i. The column order in the grid depends on this call
                    // order.
                    mInternal.PopulateRow(ref nextRow, i, false);

                    mExternal.PopulateRow(ref nextRow, i);

                    // With this class's ConversionsEnabled, which returns false, the two
                    // conversion cells are not added.
                    if (ConversionsEnabled())
                    {
                        PopulateExtraParameters(ref nextRow, i);
                    }
                    // Colours are set after all cells exist, so external and conversion cells get
                    // them too. GetRowForeColor greys out the rows of disabled devices.
                    Color backColor = GetRowBackColor(i);
                    Color foreColor = GetRowForeColor(i);
                    foreach (DataGridViewCell nextCell in nextRow.Cells)
                    {
                        nextCell.Style.BackColor = backColor;
                        nextCell.Style.ForeColor = foreColor;
                    }                              
                    lRows.Add(nextRow);
                    // Rows are added in object order, so lRows.Count - 1 equals i. The row index
                    // passed here is therefore also the object index.
                    ApplyRowVisualization(nextRow, i);              
                    CheckThisRowSpecific(nextRow, -1, lRows.Count - 1);
                }
            }
            catch (Exception e)
            {
                errorMessage = Resources.message_errorDataGrid + e.Message;
                rows = null;

                updateSignalsMutex.ReleaseMutex();
                return false;
            }

            rows = lRows;
            errorMessage = "";

            updateSignalsMutex.ReleaseMutex();

            return true;
        }      

        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            // Adds a summary text cell and a button cell. The button shows "Enabled" when either
            // side of object i has filters or operations and "-" otherwise, and it is read-only
            // for virtual objects.
            DataGridViewTextBoxCell conversionString = new DataGridViewTextBoxCell();
            DataGridViewTextButtonCell conversionButton;
            conversionString.Value = "";

            conversionButton = new DataGridViewTextButtonCell();
            conversionButton.ButtonClickHandler = delegate (object o, TextButton.TextButtonEventArgs e)
            {
                Control p = (Control)o;
                DataGridViewCell parentCell = ((DataGridView)p.Parent.Parent).SelectedCells[0];
                // The handler does not use the captured i. It reads the object from the selected
                // row's first cell, which holds a 1-based number, so a row showing 7 edits the
                // objects at index 6. The summary cell is the one directly left of the button's
                // column.
                i = Convert.ToInt32(parentCell.OwningRow.Cells[0].Value) - 1;
                DataGridViewCell stringCell = ((DataGridView)p.Parent.Parent).Rows[i].Cells[parentCell.ColumnIndex - 1];
                ConversionObject convInternal = JalvirixConversion.GetConversionObject(mInternal.MbsObjects[i]);
                ConversionObject convExternal = JalvirixConversion.GetConversionObject(mExternal._fjObjects[i]);

                using (frmSelectConversion f = new frmSelectConversion(mFilters, mOperations, convInternal, convExternal, Internal_Protocol.KNX, External_Protocol.FUJITSU))
                {
                    f.ShowDialog();
                    // Only a saved dialog changes the objects, the summary text and the button
                    // text, and raises UpdateNeedSave. e.Handled is set whether or not the dialog
                    // was saved.
                    if (f.saveResults)
                    {
                        // The dialog results replace the conversion lists of both objects at index
                        // i, keeping the pair in step.
                        mInternal.MbsObjects[i] = JalvirixConversion.ReplaceConversions(mInternal.MbsObjects[i], f.InternalObject);
                        mExternal._fjObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._fjObjects[i], f.ExternalObject);
                        if (f.InternalObject.filterIDs.Count != 0 || f.InternalObject.operationIDs.Count != 0 ||
                            f.ExternalObject.filterIDs.Count != 0 || f.ExternalObject.operationIDs.Count != 0)
                        {
                            stringCell.Value = JalvirixConversion.CreateStringFromConversions(f.InternalObject.filterIDs, f.InternalObject.operationIDs, f.ExternalObject.filterIDs, f.ExternalObject.operationIDs);
                            e.Text = "Enabled";
                        }
                        else
                        {
                            stringCell.Value = "";
                            e.Text = "-";
                        }

                        UpdateNeedSave.Invoke("", e);
                    }

                }

                e.Handled = true;
            };

            // The initial button state mirrors the handler: any filter or operation on either side
            // shows "Enabled" together with the built summary text.
            if (mInternal.MbsObjects[i].filterIDs.Count != 0 || mInternal.MbsObjects[i].operationIDs.Count != 0 ||
                mExternal._fjObjects[i].filterIDs.Count != 0 || mExternal._fjObjects[i].operationIDs.Count != 0)
            {
                conversionString.Value = JalvirixConversion.CreateStringFromConversions(mInternal.MbsObjects[i].filterIDs, mInternal.MbsObjects[i].operationIDs, mExternal._fjObjects[i].filterIDs, mExternal._fjObjects[i].operationIDs);
                conversionButton.Value = "Enabled";
            }
            else
            {
                conversionButton.Value = "-";
            }

            row.Cells.Add(conversionString);
            row.Cells.Add(conversionButton);

            if (mInternal.MbsObjects[i].isVirtual)
            {
                conversionButton.ReadOnly = true;
            }
        }

        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {

            DataGridViewRow partRow = new DataGridViewRow();
            // The object index comes from the row's first cell minus 1, not from rowIndex. Each
            // half then saves its own slice of cloned cells into the object at that index.
            int internalID = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int x = 0; x < mInternal.GetInternalCols().Count; x++)
            {
                DataGridViewCell newCell = (DataGridViewCell)oldDataRow.Cells[x].Clone();
                newCell.Value = oldDataRow.Cells[x].Value;
                partRow.Cells.Add(newCell);
            }
            mInternal.SaveThisRow(partRow, internalID);

            partRow = new DataGridViewRow();
            // External cells follow the internal columns. The external half receives them
            // renumbered from 0, just as in CheckThisRow.
            for (int x = mInternal.GetInternalCols().Count; x < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; x++)
            {
                DataGridViewCell newCell = (DataGridViewCell)oldDataRow.Cells[x].Clone();
                newCell.Value = oldDataRow.Cells[x].Value;
                partRow.Cells.Add(newCell);
            }
            mExternal.SaveThisRow(partRow, internalID);
        }

        public override void DeleteObject(int index)
        {
            // Removes index from both parallel lists and then renumbers every remaining pair so
            // that configID and externalID equal its list position. Example: deleting index 3 of
            // 10 turns the former 4..9 into 3..8. Because of this renumbering, callers that delete
            // several objects work from the highest configID down.
            this.mInternal.MbsObjects.RemoveAt(index);
            this.mExternal._fjObjects.RemoveAt(index);
            // Recalculate indexes
            this.mInternal.ObjectsCount = this.mInternal.MbsObjects.Count;
            this.mExternal.objectsCount = this.mExternal._fjObjects.Count;

            for (int i = 0; i < this.mInternal.MbsObjects.Count; i++)
            {
                MbsObject temp = new MbsObject(this.mInternal.MbsObjects[i]);
                temp.configID = (short)i;
                temp.externalID = (short)i;
                this.mInternal.MbsObjects[i] = temp;
            }
            for (int i = 0; i < this.mExternal._fjObjects.Count; i++)
            {
                FJObject temp = this.mExternal._fjObjects[i];
                temp.configID = (short)i;
                temp.externalID = (short)i;
                this.mExternal._fjObjects[i] = temp;
            }
        }

        public override bool IsRemovableRow(int index)
        {
            // Every row is reported as not removable. In this class DeleteObject is reached from
            // the unit handlers, which remove whole blocks.
            return false;
        }

        public override bool IsVirtualRow(int index)
        {
            // The internal object's isVirtual flag decides. The general signals are created as
            // virtual.
            if (mInternal.MbsObjects[index].isVirtual)
            {
                return true;
            }
            return false;
        }

        internal bool IsControl(int index)
        {
            // An object counts as a control when its external side is not a status signal.
            if (!mExternal._fjObjects[index].isStatus)
            {
                return true;
            }
            return false;
        }

        public override bool IsGeneralRow(int index)
        {
            // Only the general block is created with isGeneral set.
            if (mInternal.MbsObjects[index].isGeneral)
            {
                return true;
            }
            return false;
        }

        public override Color GetRowForeColor(int objectIndex)
        {
            // Rows whose external device IsEnabledDevice rejects get the disabled fore colour; all
            // other rows are black.
            if (!mExternal.IsEnabledDevice(mExternal._fjObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }

            return Color.Black;
        }
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            // Checks run in a fixed order and stop at the first failure: at least one enabled
            // object, CheckKNXParams, the external parameters (whose message is passed through),
            // CheckLicense, and then the per-object checks. After CheckObjects, firstError equal
            // to -1 means success; any other value returns SIGNAL.
            errorMessage = "";
            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }
            if (!this.CheckKNXParams())
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking KNX parameters";
                return false;
            }
            if (!mExternal.CheckFJParams(out errorMessage))
            {
                error = ErrorCheckProject.GENERAL;
                return false;
            }
            if (!CheckLicense(out errorMessage))
            {
                error = ErrorCheckProject.LICENSE;
                return false;
            }
            errorMessage = this.CheckObjects(ref firstError);
            if (firstError == -1)
            {
                error = ErrorCheckProject.NO_ERROR;
                return true;
            }
            error = ErrorCheckProject.SIGNAL;
            return false;
        }

        private bool CheckKNXParams()
        {
            // Returns true with no checks.
            return true;
        }

        public override void UpdateConversionIndexes()
        {
            // Drops filter and operation references that point past the end of mFilters or
            // mOperations. Example: with three filters, any filter reference whose ConversionIndex
            // is above 2 is removed.
            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                MbsObject newMbsObject = new MbsObject(mInternal.MbsObjects[i]);
                // Each list is walked from the end, so RemoveAt never shifts an entry that has not
                // been visited yet.
                for (int j = newMbsObject.filterIDs.Count; j > 0; j--)
                {
                    if (newMbsObject.filterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        newMbsObject.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = newMbsObject.operationIDs.Count; j > 0; j--)
                {
                    if (newMbsObject.operationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        newMbsObject.operationIDs.RemoveAt(j - 1);
                    }
                }
                mInternal.MbsObjects[i] = newMbsObject;
            }
            for (int i = 0; i < mExternal._fjObjects.Count; i++)
            {
                // The external element is read, pruned and written back at the same index.
                FJObject newFJObject = mExternal._fjObjects[i];
                for (int j = newFJObject.filterIDs.Count; j > 0; j--)
                {
                    if (newFJObject.filterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        newFJObject.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = newFJObject.operationIDs.Count; j > 0; j--)
                {
                    if (newFJObject.operationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        newFJObject.operationIDs.RemoveAt(j - 1);
                    }
                }
                mExternal._fjObjects[i] = newFJObject;
            }
        }

        public override Form LoadInternalForm()
        {
            // Hooks the internal form's change and address-mode events to this project and
            // switches off byte-order and update-mode selection. The address-mode selection stays
            // enabled.
            frmInternalMBS mbsForm = (frmInternalMBS)GetInternalForm();
            mbsForm.UpdateInfo += new EventHandler(UpdateInfoInternal);
            mbsForm.AddressModeChanged += new EventHandler(AddressModeChanged);
            mbsForm.SetByteOrderEnabled(false);
            mbsForm.SetUpdateModeEnabled(false);
            mbsForm.SetAddressModeEnabled(true, false);
            return mbsForm;
        }

        public override Form LoadExternalForm()
        {
            frmExternalFj fjForm = (frmExternalFj)GetExternalForm();

            // These unit events are how blocks are created, modified, enabled and removed from the
            // external form.
            fjForm.UpdateInfo += new EventHandler(UpdateInfoExternal);
            fjForm.AddUnit += new EventHandler(AddUnit);
            fjForm.RemoveUnit += new EventHandler(RemoveUnit);
            fjForm.EnableUnit += new EventHandler<MyEventArgs>(EnableUnit);
            fjForm.ModifyUnit += new EventHandler<MyEventArgs>(ModifyUnit);
            fjForm.InitializeUnits += new EventHandler(InitializeUnits);
            fjForm.StopUpdate += new EventHandler<MyEventArgs>(StopUpdate);

            // With TopLevel false the form can sit inside another control, where it fills its host
            // and scrolls.
            fjForm.TopLevel = false;
            fjForm.AutoScroll = true;
            fjForm.Dock = DockStyle.Fill;

            return fjForm;
        }

        private string CheckObjects(ref int firstError)
        {
            // Only enabled objects are checked. IsEnabledObject in this class accepts every id, so
            // only isEnabled filters the list.
            List<MbsObject> sigToCheck = mInternal.MbsObjects.Where(x=> x.isEnabled && IsEnabledObject(x.configID)).ToList();
            string errorMessage;

            errorMessage = mInternal.CheckProjectObjects(sigToCheck, ref firstError);
            // The internal checker's text is returned as it is, with "0" standing for no error.
            if (errorMessage != "0")
            {
                return errorMessage;
            }

            return "0";
        }

        private bool CheckLicense(out string errorMessage)
        {
            errorMessage = "";

            return true;
        }

        #endregion

        #region CONSOLE_FUNC
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            try
            {
                // Remove \n
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    // Up to two trailing line-break characters are removed, which covers a "\r\n"
                    // ending: "\n" goes first, then "\r".
                    line = line.Substring(0, line.Length - 1);
                }
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }
                // A line that starts with "0" is parsed by the internal half and any other line by
                // the external half. Each fills id and value.
                if (line.StartsWith("0"))
                {
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                }
                else
                {
                    mExternal.PraseExternalChangeOfValue(line, ref value, ref id, true);
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Error Parsing console COV. Error: " + e.Message);
                // After logging, id and value are both set to -1 so the caller can tell that
                // parsing failed.
                id = -1;
                value = -1;
                return;
            }
        }

        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objectId ,string priority = "16")
        {
            string strToSend = "";
            try
            {
                // Column 1 produces an internal update line and every other column an external
                // one. A failure is logged and returns an empty string instead of throwing.
                if (columnIndex == 1)
                {
                    strToSend = mInternal.CreateInternalUpdateValueLine(value, objectId);
                }
                else
                {
                    strToSend = mExternal.CreateExternalUpdateValueLine(value, objectId, true);
                }
                return strToSend;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + e.Message);
                return "";
            }
        }

        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                string strToSend; 
                // Same column rule as CreateUpdateValueLine: column 1 asks the internal half and
                // any other column asks the external half. Errors give an empty string.
                if (columnIndex == 1)
                {
                    strToSend = mInternal.CreateInternalAskValueLine(objConfigID);
                }
                else
                {
                    strToSend = mExternal.CreateExternalAskValueLine(objConfigID, true);
                }
                return strToSend;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return "";
            }
        }

        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                // Slot 0 holds the internal line and slot 1 the external line for the same object.
                // An exception in either call yields two empty strings, even if the internal line
                // had already been built.
                string[] strToSend = new string[2];
                strToSend[0] = mInternal.CreateInternalAskValueLine(objConfigID);
                strToSend[1] = mExternal.CreateExternalAskValueLine(objConfigID, true);  
                return strToSend;
            }
            catch (Exception e)
            {
                string[] strToSend = new string[2] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return strToSend;
            }
        }
        #endregion

        #region LOAD_FROM_EXCEL

        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            mInternal.MbsObjectsForRestore = new List<MbsObject>();
            // Snapshots both lists before importing; the restore path below puts these lists back
            // if any row fails. ToList copies the list of references.
            mInternal.MbsObjectsForRestore = mInternal.MbsObjects.ToList();
            mExternal._fjObjectsForRestore = new List<FJObject>();
            mExternal._fjObjectsForRestore = mExternal._fjObjects.ToList();
            int index = -1;
            try
            {
                if (addSignals)
                {
                    // With addSignals set, imported objects are appended after the existing ones,
                    // and their indexes continue from the current counts.
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        index = i;
                        bool isGeneral = false;
                        // A unit-description cell holding "-" marks a general object on both
                        // sides. A null cell value throws here, and because this is inside the
                        // try, that leads to the restore path with the row's index.
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNITDESC].Value.ToString() == "-")
                        {
                            isGeneral = true;
                        }
                        MbsObject intObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.ObjectsCount, isGeneral);
                        mInternal.MbsObjects.Add(intObj);
                        mInternal.ObjectsCount++;

                        // External cells begin at mInternal.columnsCount, so the external half
                        // reads its columns from there on.
                        FJObject extObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isGeneral);
                        mExternal._fjObjects.Add(extObj);
                        mExternal.objectsCount++;
                    }
                    
                }
                else
                {
                    // Without addSignals, both lists and counts are cleared first and the import
                    // replaces them completely.
                    mInternal.MbsObjects.Clear();
                    mExternal._fjObjects.Clear();
                    mInternal.ObjectsCount = 0;
                    mExternal.objectsCount = 0;
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        index = i;
                        bool isGeneral = false;
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNITDESC].Value.ToString() == "-")
                        {
                            isGeneral = true;
                        }
                        MbsObject intObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.ObjectsCount, isGeneral);
                        mInternal.MbsObjects.Add(intObj);
                        mInternal.ObjectsCount++;

                        FJObject extObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isGeneral);                       
                        mExternal._fjObjects.Add(extObj);
                        mExternal.objectsCount++;
                    }
                }
                // Once every row has been imported, the counts are resynced and the snapshot
                // emptied.
                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._fjObjects.Count;
                mInternal.MbsObjectsForRestore.Clear();
                mExternal._fjObjectsForRestore.Clear();
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                // index stays -1 only when the failure came before the first row was reached.
                if (index == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + index.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                // Both lists and counts are restored from the snapshot, so a failed import leaves
                // the project as it was before.
                mInternal.MbsObjects = mInternal.MbsObjectsForRestore.ToList();
                mExternal._fjObjects = mExternal._fjObjectsForRestore.ToList();

                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._fjObjects.Count;
                mInternal.MbsObjectsForRestore.Clear();
                mExternal._fjObjectsForRestore.Clear();
            }
        }

        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation rowValidation;

            // Check internal ROW
            DataGridViewRow partRow = new DataGridViewRow();
            // Validates an imported row with the same internal/external split as CheckThisRow. An
            // internal ERROR is returned at once, without checking the external cells.
            for (int x = 0; x < mInternal.GetInternalCols().Count; x++)
            {
                      DataGridViewCell newCell = (DataGridViewCell)row.Cells[x].Clone();
                newCell.Value = row.Cells[x].Value;
                partRow.Cells.Add(newCell);
                newCell.ReadOnly = false;
            }
            rowValidation = mInternal.CheckThisExcelRow(partRow, out errorMessage, out int errorColumn);
            if (rowValidation != RowValidation.ERROR)
            {
                // External
                partRow = new DataGridViewRow();
                for (int x = mInternal.GetInternalCols().Count; x < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; x++)
                {
                    DataGridViewCell newCell = (DataGridViewCell)row.Cells[x].Clone();
                    newCell.Value = row.Cells[x].Value;
                    partRow.Cells.Add(newCell);
                    newCell.ReadOnly = false;
                }
                RowValidation fjRowValidation = mExternal.CheckThisExcelRow(partRow, out string fjErrorMessage);
                // RowValidation values are compared numerically. A worse external result is
                // returned together with its own message.
                if (fjRowValidation > rowValidation)
                {
                    errorMessage = fjErrorMessage;
                    return fjRowValidation;
                }

                RowValidation conversionRowValidation = CheckConversionRowIntegrity(row);
                // Otherwise, a conversion result worse than the external one is returned, and
                // errorMessage keeps the internal text.
                if (conversionRowValidation > fjRowValidation)
                {
                    return conversionRowValidation;
                }
            }

            return rowValidation;
        }
        #endregion

        #region INTERNAL_GUI

        #region INTERNAL_EVENTS
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            bool updateNeedSave = false;
            bool signalsChanged = false;

            // mInternal applies the form change and reports through the two flags whether the
            // project needs saving and whether the grid must be rebuilt.
            mInternal.UpdateInfoInternal(sender, e, ref updateNeedSave, ref signalsChanged);
            if (updateNeedSave)
            {
                UpdateNeedSave.Invoke(sender, e);
            }
            if (signalsChanged)
            {
                UpdateSignalsGridView.Invoke("", e);
            }
        }

        private void AddressModeChanged(object sender, EventArgs e)
        {
            // The form sends the chosen MBSAddressMode boxed as the sender. It is stored and the
            // addresses are recomputed before the need-save event.
            MBSAddressMode selected = (MBSAddressMode)sender;
            mInternal.AddressMode = selected;
            UpdateSignalsWithReadMode();
            UpdateNeedSave.Invoke(sender, e);
        }
        #endregion

        private void UpdateSignalsWithReadMode()
        {
            // FIXED recalculates every address from the unit and signal numbers. CUSTOM, and any
            // other mode, keeps the user's addresses. The grid is rebuilt in every case.
            switch (mInternal.AddressMode)
            {
                case MBSAddressMode.FIXED:
                    ChangeObjectAddresses();
                    break;
                case MBSAddressMode.CUSTOM:
                    break;
                default:
                    break;
            }
            UpdateSignals(null, new EventArgs());
        }

        private void ChangeObjectAddresses()
        {
            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                MbsObject tempMbsObject = new MbsObject(mInternal.MbsObjects[i]);
                int ouIndex, iuIndex;
                // The external airUnitID serves both as the position in _airUnits and as the unit
                // number in the address formula; -1 marks a general signal.
                int airUnitID = mExternal._fjObjects[i].airUnitID;
                if (airUnitID == -1)
                {
                    ouIndex = -1;
                    iuIndex = -1;
                }
                else
                {
                    if (mExternal._airUnits[airUnitID].isIndoor)
                    {
                        ouIndex = -1;
                        iuIndex = airUnitID;
                    }
                    else
                    {
                        ouIndex = airUnitID;
                        iuIndex = -1;
                    }
                }
                // Example: an indoor unit 2 object with offset 6 gets address 306. An outdoor unit
                // 0 object with offset 2 gets 10027. A general object keeps its offset.
                tempMbsObject.address = GetAddressFromSignal(mExternal._fjObjects[i].signalSpecIndex, iuIndex, ouIndex);
                mInternal.MbsObjects[i] = tempMbsObject;
                // Each new address is pushed into the grid cell of the row at the object's
                // configID.
                UpdateThisSignalGridView.Invoke(new CellModificationModel()
                {
                    ColIndex = mInternal.COL_ADDRESS,
                    NewValue = tempMbsObject.address.ToString(),
                    ObjIndex = -1,
                    RowIndex = tempMbsObject.configID
                }, new EventArgs());
            }
        }
        #endregion

        #region EXTERNAL_GUI

        #region EXTERNAL_EVENTS
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            // Dispatches on the sending control's Name; controls with other names are ignored.
            // UpdateNeedSave fires only when the stored value actually changed.
            Control control = (Control)sender;
            bool signalsChanged = false;

            switch (control.Name)
            {

                // A changed source unit number only marks the project as changed; unlike the
                // temperature mode, it does not rebuild the grid.
                case "nb_sourceNumber":
                    NumericUpDown selected_1 = (NumericUpDown)control;
                    if (mExternal.sourceUnitNumber != (int)selected_1.Value)
                    {
                        signalsChanged = true;
                    }
                    mExternal.sourceUnitNumber = (int)selected_1.Value;
                    break;
                case "cb_tempMode": //celsius true
                    ComboBox selected_2 = (ComboBox)control;
                    // Convert.ToBoolean maps SelectedIndex 0 to false and any other index to true.
                    // A change rebuilds the grid through ModifyUnitsInSignals.
                    if (mExternal.temperatureCelsius != Convert.ToBoolean(selected_2.SelectedIndex))
                    {
                        signalsChanged = true;
                    }
                    mExternal.temperatureCelsius = Convert.ToBoolean(selected_2.SelectedIndex);
                    if (signalsChanged) ModifyUnitsInSignals();
                    break;
            }
            if (signalsChanged)
            {

                UpdateNeedSave.Invoke(sender, e);
            }
        }

        private void ModifyUnitsInSignals()
        {
            // Only refreshes the grid; no object data changes here.
            UpdateSignalsGridView.Invoke("", new EventArgs());
        }

        private void ModifyUnit(object sender, MyEventArgs e)
        {
            MyEventArgs args = e;
            FjAirUnit unit = (FjAirUnit)sender;
            // Args[0] is the unit's position and Args[1] says whether its signals changed. The
            // unit from the sender is stored without the copy that AddUnit and EnableUnit make,
            // and no blocks are created or deleted.
            int idx = (int)args.Args[0];
            bool signalsChanged = (bool)args.Args[1];

            mExternal._airUnits[idx] = unit;

            if (signalsChanged)
            {
                UpdateSignalsGridView.Invoke("", args);
            }
            UpdateNeedSave.Invoke("", args);
        }

        private void DeleteUnitSignals(int unitIndex)
        {
            // Deletes from the highest configID down because DeleteObject renumbers the rest after
            // each removal. Example: with IDs 5, 6 and 7, deleting 5 first would shift the old 6
            // to position 5, and the captured 6 would then remove the old 7. ToList fixes the set
            // before the list changes.
            foreach (FJObject o in mExternal._fjObjects.Where(x => x.airUnitID == unitIndex).OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(o.configID);
            }
        }

        public void CreateUnitSignals(FjAirUnit unit)
        {
            // The block is inserted after the blocks of all lower-numbered units, the general
            // block (airUnitID -1) included. Example: with only the general configIDs 0..16,
            // indoor unit 0 starts at 17 and adds 25 signals.
            int idToInsert = CalculteIdToInsert(unit.idx);
            int signalsToAdd = GetSignalsToAdd(unit);
            // Both halves receive the position just before the insert point and the block size.
            // The new block is then created at idToInsert, and both lists are re-sorted by
            // configID so the new objects land between their neighbours.
            mInternal.IncrementIdxConfig(idToInsert - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(idToInsert - 1, signalsToAdd);
            
            // create new objects
            if (unit.isIndoor)
            {
                CreateIndoorSignalsWithParams(unit, idToInsert, JalvirixFj.MedFlagEnabled(unit));
            }
            else
            {
                CreateOutdoorSignalsWithParams(unit, idToInsert);
            }
            mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._fjObjects = mExternal._fjObjects.OrderBy(x => x.configID).ToList();
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._fjObjects.Count;
        }

        private int GetSignalsToAdd(FjAirUnit airUnit)
        {
            if (airUnit == null)
            {
                // A null unit stands for the general block.
                return COUNT_GENERAL_SIGNALS;
            }
            if (!airUnit.isIndoor)
                return COUNT_OU_SIGNALS;
            return COUNT_IU_SIGNALS;
        }

        private void AddUnit(object sender, EventArgs e)
        {
            // Stores a copy of the sent unit. No signals are created until the unit is enabled.
            FjAirUnit unit = new FjAirUnit((FjAirUnit)sender);
            mExternal._airUnits.Add(unit);
        }

        private void EnableUnit(object sender, EventArgs e)
        {
            MyEventArgs args = (MyEventArgs)e;
            int idx = (int)args.Args[0];
            bool signalsChanged = (bool)args.Args[1];

            // The stored unit is replaced by a copy only when idx is inside the list. Enabling
            // creates the unit's block and disabling deletes it. The grid and need-save events
            // fire only when Args[1] says signals changed.
            FjAirUnit unit = new FjAirUnit((FjAirUnit)sender);
            if (mExternal._airUnits.Count > idx)
            {
                mExternal._airUnits[idx] = unit;
            }

            if (unit.enabled)
            {
                CreateUnitSignals(unit);
                this.mInternal.ObjectsCount = this.mInternal.MbsObjects.Count;
                this.mExternal.objectsCount = this.mExternal._fjObjects.Count;
            } 
            else
            {
                DeleteUnitSignals(unit.idx);
            }


            if (signalsChanged)
            {
                UpdateNeedSave.Invoke("", e);
                UpdateSignalsGridView.Invoke("", e);
            }
        }

        private void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView.Invoke("", e);
        }

        private void RemoveUnit(object sender, EventArgs e)
        {
            // The sender is the removed unit's index. Its objects are deleted from the highest
            // configID down, for the same reason as in DeleteUnitSignals.
            int idxDeleted = (int)sender;

            mExternal.RemoveUnitFromList(idxDeleted);
            foreach (FJObject o in mExternal._fjObjects.Where(x => x.airUnitID == idxDeleted).ToList().OrderByDescending(x=>x.configID).ToList())
            {
                DeleteObject(o.configID);
            }
            // Objects of later units move down by one. Example: after removing unit 2, the signals
            // of unit 5 carry airUnitID 4.
            for (int i = 0; i < mExternal._fjObjects.Count; i++)
            {
                FJObject temp = mExternal._fjObjects[i];
                if (temp.airUnitID > idxDeleted)
                {
                    temp.airUnitID--;
                }
                mExternal._fjObjects[i] = temp;
            }
            UpdateSignalsGridView.Invoke("", e);
        }

        /// <summary>
        /// Replaces the whole unit list. Every unit signal is deleted and the blocks are rebuilt,
        /// while gateway-wide signals (airUnitID -1) are kept. Signals are created for the enabled
        /// units only.
        /// </summary>
        private void InitializeUnits(object sender, EventArgs e)
        {
            List<FjAirUnit> units = (List<FjAirUnit>)sender;
            mExternal._airUnits = units.ConvertAll(x => new FjAirUnit(x));
            // Descending configID order again protects against the renumbering in DeleteObject.
            // Objects with airUnitID -1 are left in place.
            foreach (FJObject o in mExternal._fjObjects.Where(x => x.airUnitID != -1).ToList().OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(o.configID);
            }

            // Blocks are created in list order. CreateUnitSignals positions each one after the
            // lower-numbered units.
            foreach (FjAirUnit unit in mExternal._airUnits)
            {
                if (unit.enabled)
                    CreateUnitSignals(unit);
            }
            UpdateSignalsGridView.Invoke("", e);
        }

        #endregion

        #region CREATE_SIGNALS
        private void CreateIndoorSignalsWithParams(FjAirUnit newUnit, int configID, bool medEnabled)
        {
            // Creates one indoor block of 25 pairs. A configID of -1 appends at the end of the
            // list; any other value starts the block at that configID.
            int idxConfigOffset;
            if (configID == -1)
            {
                idxConfigOffset = mInternal.MbsObjects.Count;
            }
            else
            {
                idxConfigOffset = configID;
            }


            // The unit's idx is the indoor index, so addresses are (idx + 1) * 100 + offset.
            // Example: unit 1 Mode lands at 201.
            int unitIdx = newUnit.idx;

            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_ONOFF, idxConfigOffset++, 16, 0, 255, MBSReadWrite.RW, true, false, (int)ConversionIndex.FJ_ONOFF_INT);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_MODE, idxConfigOffset++, 16, 0, 255, MBSReadWrite.RW, true, false, (int)ConversionIndex.FJ_OPMODE_INT);

            // medEnabled picks one of the two fan-speed variants, each with its own conversion, so
            // the block stays at 25 signals. The external side makes the same choice below.
            if (!medEnabled)
            {
                CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_FANSPEED, idxConfigOffset++, 16, 0, 255, MBSReadWrite.RW, true, false, (int)ConversionIndex.FJ_FANSPEED_INT);
            }
            else
            {
                CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_FANSPEED_MED, idxConfigOffset++, 16, 0, 255, MBSReadWrite.RW, true, false, (int)ConversionIndex.FJ_FANSPEED_MED_INT);
            }
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_VANEPOS_UD, idxConfigOffset++, 16, 0, 255, MBSReadWrite.RW, true, false, (int)ConversionIndex.FJ_VANEPOSUD_INT);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_VANEPOS_LR, idxConfigOffset++, 16, 0, 255, MBSReadWrite.RW, true, false, (int)ConversionIndex.FJ_VANEPOSLR_INT);
            // The setpoint and the six limit signals share FJ_SETPOINT_INT and format 1. Ambient
            // temperature uses format 1 but has no internal conversion.
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_SETPOINT, idxConfigOffset++, 16, 1, 255, MBSReadWrite.RW, true, false, (int)ConversionIndex.FJ_SETPOINT_INT);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_AMBTEMP, idxConfigOffset++, 16, 1, 255, MBSReadWrite.R, true, false);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_TEMPLIMIT, idxConfigOffset++, 16, 0, 255, MBSReadWrite.RW, true, false);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_HEAT_SETP_UPLIM, idxConfigOffset++, 16, 1, 255, MBSReadWrite.RW, true, false, (int)ConversionIndex.FJ_SETPOINT_INT);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_HEAT_SETP_LOWLIM, idxConfigOffset++, 16, 1, 255, MBSReadWrite.RW, true, false, (int)ConversionIndex.FJ_SETPOINT_INT);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_COOL_SETP_UPLIM, idxConfigOffset++, 16, 1, 255, MBSReadWrite.RW, true, false, (int)ConversionIndex.FJ_SETPOINT_INT);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_COOL_SETP_LOWLIM, idxConfigOffset++, 16, 1, 255, MBSReadWrite.RW, true, false, (int)ConversionIndex.FJ_SETPOINT_INT);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_AUTO_SETP_UPLIM, idxConfigOffset++, 16, 1, 255, MBSReadWrite.RW, true, false, (int)ConversionIndex.FJ_SETPOINT_INT);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_AUTO_SETP_LOWLIM, idxConfigOffset++, 16, 1, 255, MBSReadWrite.RW, true, false, (int)ConversionIndex.FJ_SETPOINT_INT);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_UNITERROR, idxConfigOffset++, 16, 0, 255, MBSReadWrite.R, true, false);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_ERRORCODE, idxConfigOffset++, 16, 0, 255, MBSReadWrite.R, true, false);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_FILTERALARM, idxConfigOffset++, 16, 0, 255, MBSReadWrite.R, true, false);
            // The alarm reset is write-only and uses the inverted conversion, as its external
            // partner does.
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_ALARM_RST, idxConfigOffset++, 16, 0, 255, MBSReadWrite.W, true, false, (int)ConversionIndex.FJ_INVERTED_INT);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_COMMERROR, idxConfigOffset++, 16, 0, 255, MBSReadWrite.R, true, false);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_EMGCY, idxConfigOffset++, 16, 0, 255, MBSReadWrite.R, true, false);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_RCALLOW_FULL, idxConfigOffset++, 16, 0, 255, MBSReadWrite.RW, true, false);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_RCALLOW_ONOFF, idxConfigOffset++, 16, 0, 255, MBSReadWrite.RW, true, false);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_RCALLOW_MODE, idxConfigOffset++, 16, 0, 255, MBSReadWrite.RW, true, false);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_RCALLOW_SETP, idxConfigOffset++, 16, 0, 255, MBSReadWrite.RW, true, false);
            CreateFJMBSObject(unitIdx, -1, SIG_MBS_FJ_IU_THERMOOFF, idxConfigOffset++, 16, 0, 255, MBSReadWrite.RW, true, false);
            // FJStatus

            if (configID == -1)
            {
                // The counter is reset so external configIDs repeat the internal ones pair by
                // pair. With configID -1, the external list's own count gives the start.
                idxConfigOffset = mExternal._fjObjects.Count;
            }
            else
            {
                idxConfigOffset = configID;
            }

            // One external call follows each internal call in the same order, so pairs line up by
            // configID. Ambient temperature carries a conversion only on this side.
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 1, (byte)FjInternalOrder.ON_OFF, true, ConversionIndex.FJ_ONOFF_INT, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 3, (byte)FjInternalOrder.MODE, true, ConversionIndex.FJ_OPMODE_INT, true);
            if (!medEnabled)
            {
                mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 5, (byte)FjInternalOrder.FAN, true, ConversionIndex.FJ_FANSPEED_INT, true);
            }
            else
            {
                mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 5, (byte)FjInternalOrder.FAN_MED, true, ConversionIndex.FJ_FANSPEED_MED_INT, true);
            }
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 7, (byte)FjInternalOrder.VANED_UP_DOWN, true, ConversionIndex.FJ_VANEPOSUD_INT, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 9, (byte)FjInternalOrder.VANED_LEFT_RIGHT, true, ConversionIndex.FJ_VANEPOSLR_INT, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 11, (byte)FjInternalOrder.SETPOINT, true, ConversionIndex.FJ_SETPOINT_INT, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 13, (byte)FjInternalOrder.AMBIENT_TEMPERATURE, true, ConversionIndex.FJ_SETPOINT_INT, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 23, (byte)FjInternalOrder.TEMPLIMIT_VALID, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 35, (byte)FjInternalOrder.HEAT_SETP_UPLIM, true, ConversionIndex.FJ_SETPOINT_INT, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 33, (byte)FjInternalOrder.HEAT_SETP_LOWLIM, true, ConversionIndex.FJ_SETPOINT_INT, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 31, (byte)FjInternalOrder.COOL_SETP_UPLIM, true, ConversionIndex.FJ_SETPOINT_INT, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 29, (byte)FjInternalOrder.COOL_SETP_LOWLIM, true, ConversionIndex.FJ_SETPOINT_INT, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 27, (byte)FjInternalOrder.AUTO_SETP_UPLIM, true, ConversionIndex.FJ_SETPOINT_INT, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 25, (byte)FjInternalOrder.AUTO_SETP_LOWLIM, true, ConversionIndex.FJ_SETPOINT_INT, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 21, (byte)FjInternalOrder.ERROR, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 22, (byte)FjInternalOrder.ERROR_CODE, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 19, (byte)FjInternalOrder.FILTER, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, false, 18, 18, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 0, 19, true, ConversionIndex.FJ_INVERTED_INT, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 20, 20, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 40, 21, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 41, 22, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 42, 23, true);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 43, 24, true);
            // The last call does not advance the counter, since nothing follows it.
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset, unitIdx, false, true, true, 16, SIG_MBS_FJ_IU_THERMOOFF, true);
        }

        private void CreateOutdoorSignalsWithParams(FjAirUnit newUnit, int configID = -1)
        {
            // Creates the 4-pair outdoor block with the unit's idx as the outdoor index. Addresses
            // are 10000 + (idx + 1) * 25 + offset, so outdoor unit 0's error code lands at 10028.
            int idxConfigOffset;
            if (configID == -1)
            {
                idxConfigOffset = mInternal.MbsObjects.Count;
            }
            else
            {
                idxConfigOffset = configID;
            }

            int unitIdx = newUnit.idx;

            // All four outdoor signals are read-only on the internal side and have no conversion.
            CreateFJMBSObject(-1, unitIdx, SIG_MBS_FJ_OU_S_CAPACITYSAVE, idxConfigOffset++, 16, 0, 255, MBSReadWrite.R, true, false);
            CreateFJMBSObject(-1, unitIdx, SIG_MBS_FJ_OU_S_FORCEDOFF, idxConfigOffset++, 16, 0, 255, MBSReadWrite.R, true, false);
            CreateFJMBSObject(-1, unitIdx, SIG_MBS_FJ_OU_S_ERROR, idxConfigOffset++, 16, 0, 255, MBSReadWrite.R, true, false);
            CreateFJMBSObject(-1, unitIdx, SIG_MBS_FJ_OU_S_ERRORCODE, idxConfigOffset++, 16, 0, 255, MBSReadWrite.R, true, false);

            if (configID == -1)
            {
                // Reset so the external configIDs start where the internal ones started, pairing
                // each object with its internal partner.
                idxConfigOffset = mExternal._fjObjects.Count;
            }
            else
            {
                idxConfigOffset = configID;
            }

            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 1, (byte)FjOutdoorOrder.CAPACITY_SAVE, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 3, (byte)FjOutdoorOrder.FORCED_OFF, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 6, (byte)FjOutdoorOrder.ERROR, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, unitIdx, false, true, true, 7, (byte)FjOutdoorOrder.ERROR_CODE, false);
        }

        private void CreateGeneralSignalsWithParams(int configID = -1)
        {
            // Creates the 17 general pairs with both unit indexes -1. Their addresses equal their
            // offsets 0 to 16, and they are marked virtual and general.
            int idxConfigOffset;
            if (configID == -1)
            {
                idxConfigOffset = mInternal.MbsObjects.Count;
            }
            else
            {
                idxConfigOffset = configID;
            }

            CreateFJMBSObject(-1, -1, SIG_MBS_FJ_ALL_GATEWAYES, idxConfigOffset++, 16, 0, 255, MBSReadWrite.RW, true, true);
            CreateFJMBSObject(-1, -1, SIG_MBS_FJ_ALL_S_ERROR, idxConfigOffset++, 16, 0, 255, MBSReadWrite.R, true, true);
            CreateFJMBSObject(-1, -1, SIG_MBS_FJ_ALL_S_ERRORCODE, idxConfigOffset++, 16, 0, 255, MBSReadWrite.R, true, true);
            // Apart from the first three, every general signal is a write-only command. The
            // trailing integer goes to CreateFJMBSObject as conversionID, and the setpoint command
            // uses FJ_SETPOINT_INT.
            CreateFJMBSObject(-1, -1, SIG_MBS_FJ_ALL_C_ON, idxConfigOffset++, 16, 0, 255, MBSReadWrite.W, true, true, 2);
            CreateFJMBSObject(-1, -1, SIG_MBS_FJ_ALL_C_OFF, idxConfigOffset++, 16, 0, 255, MBSReadWrite.W, true, true, 0);
            CreateFJMBSObject(-1, -1, SIG_MBS_FJ_ALL_C_MODE_AUTO, idxConfigOffset++, 16, 0, 255, MBSReadWrite.W, true, true, 1);
            CreateFJMBSObject(-1, -1, SIG_MBS_FJ_ALL_C_MODE_HEAT, idxConfigOffset++, 16, 0, 255, MBSReadWrite.W, true, true, 2);
            CreateFJMBSObject(-1, -1, SIG_MBS_FJ_ALL_C_MODE_DRY, idxConfigOffset++, 16, 0, 255, MBSReadWrite.W, true, true, 3);
            CreateFJMBSObject(-1, -1, SIG_MBS_FJ_ALL_C_MODE_FAN, idxConfigOffset++, 16, 0, 255, MBSReadWrite.W, true, true, 4);
            CreateFJMBSObject(-1, -1, SIG_MBS_FJ_ALL_C_MODE_COOL, idxConfigOffset++, 16, 0, 255, MBSReadWrite.W, true, true, 0);
            CreateFJMBSObject(-1, -1, SIG_MBS_FJ_ALL_C_FANSPEED_AUTO, idxConfigOffset++, 16, 0, 255, MBSReadWrite.W, true, true, 3);
            CreateFJMBSObject(-1, -1, SIG_MBS_FJ_ALL_C_FANSPEED_QUIET, idxConfigOffset++, 16, 0, 255, MBSReadWrite.W, true, true, 1);
            CreateFJMBSObject(-1, -1, SIG_MBS_FJ_ALL_C_FANSPEED_LOW, idxConfigOffset++, 16, 0, 255, MBSReadWrite.W, true, true, 0);
            CreateFJMBSObject(-1, -1, SIG_MBS_FJ_ALL_C_FANSPEED_MEDLOW, idxConfigOffset++, 16, 0, 255, MBSReadWrite.W, true, true, 5);
            CreateFJMBSObject(-1, -1, SIG_MBS_FJ_ALL_C_FANSPEED_MEDHIGH, idxConfigOffset++, 16, 0, 255, MBSReadWrite.W, true, true, 6);
            CreateFJMBSObject(-1, -1, SIG_MBS_FJ_ALL_C_FANSPEED_HIGH, idxConfigOffset++, 16, 0, 255, MBSReadWrite.W, true, true, 2);
            CreateFJMBSObject(-1, -1, SIG_MBS_FJ_ALL_C_SETPOINT, idxConfigOffset++, 16, 1, 255, MBSReadWrite.W, true, true, (int)ConversionIndex.FJ_SETPOINT_INT);

            if (configID == -1)
            {
                idxConfigOffset = mExternal._fjObjects.Count;
            }
            else
            {
                idxConfigOffset = configID;
            }

            // External general objects use unit -1, are flagged general and use the broadcast
            // orders. The last call does not advance the counter.
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, -1, true, true, true, 0, (byte)FjBroadcastOrder.GATEWAY_ES, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, -1, true, true, true, 2, (byte)FjBroadcastOrder.GATEWAY_ERROR, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, -1, true, true, true, 3, (byte)FjBroadcastOrder.GATEWAY_ERROR_CODE, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 4, (byte)FjBroadcastOrder.GATEWAY_ALL_ON, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 4, (byte)FjBroadcastOrder.GATEWAY_ALL_OFF, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 5, (byte)FjBroadcastOrder.GATEWAY_ALL_MODE_AUTO, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 5, (byte)FjBroadcastOrder.GATEWAY_ALL_MODE_HEAT, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 5, (byte)FjBroadcastOrder.GATEWAY_ALL_MODE_DRY, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 5, (byte)FjBroadcastOrder.GATEWAY_ALL_MODE_FAN, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 5, (byte)FjBroadcastOrder.GATEWAY_ALL_MODE_COOL, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 6, (byte)FjBroadcastOrder.GATEWAY_ALL_FAN_AUTO, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 6, (byte)FjBroadcastOrder.GATEWAY_ALL_FAN_QUIET, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 6, (byte)FjBroadcastOrder.GATEWAY_ALL_FAN_LOW, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 6, (byte)FjBroadcastOrder.GATEWAY_ALL_FAN_MEDLOW, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 6, (byte)FjBroadcastOrder.GATEWAY_ALL_FAN_MEDHIGH, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 6, (byte)FjBroadcastOrder.GATEWAY_ALL_FAN_HIGH, false);
            mExternal.CreateFJObject(idxConfigOffset, idxConfigOffset, -1, true, true, false, 7, (byte)FjBroadcastOrder.GATEWAY_ALL_SETPOINT, false);
        }

        private void CreateFJMBSObject(int unitIdx, int OUIndex, int idxSignal, int idxConfigOffset, int lenBits, int format,
           int bit, MBSReadWrite readWrite, bool isFixed, bool isVirtual, int conversionID = -1,
           bool conversionInverted = false)
        {
            // A signal is general exactly when both unit indexes are -1.
            bool isGeneral = (unitIdx == -1 && OUIndex == -1);
            // The same number goes into both leading arguments. The description joins the name and
            // the allowed values in brackets, for example "On/Off (0-Off, 1-On)", and the address
            // comes from GetAddressFromSignal.
            mInternal.CreateMBSObject(idxConfigOffset, idxConfigOffset,
                GetSignalName(unitIdx, OUIndex, idxSignal) + " (" + GetAllowedValues(unitIdx, OUIndex, idxSignal) + ")", true,
                lenBits, format, GetAddressFromSignal(idxSignal, unitIdx, OUIndex), bit, (int)readWrite, isFixed, isVirtual, isGeneral, conversionID, conversionInverted);
        }

        private int GetAddressFromSignal(int signalIndex, int unitIdx, int ouIndex)
        {
            int address;
            // The indoor index is checked first. Examples: indoor unit 0 setpoint gives 106 and
            // unit 3 on/off gives 400. Outdoor unit 1 forced off gives 10000 + 50 + 1 = 10051.
            // General signals keep their offset.
            if (unitIdx != -1)
            {
                address = ((unitIdx + 1) * 100) + signalIndex;
            }
            else if (ouIndex != -1)
            {
                address = ((ouIndex + 1) * 25) + 10000 + signalIndex;
            }
            else
            {
                address = signalIndex;
            }
            return address;
        }

        private string GetAllowedValues(int iuIndex, int ouIndex, int signalIndex)
        {
            // The table is chosen by which indexes are set: both -1 selects the general table, an
            // outdoor index the outdoor table, anything else the indoor table. Example: signal 2
            // gives "" for general, "0-No error, 1-Error" for outdoor, or the fan-speed list for
            // indoor. Unknown offsets give "".
            if (iuIndex == -1 && ouIndex == -1)
            {
                switch (signalIndex)
                {
                    case SIG_MBS_FJ_ALL_GATEWAYES:
                        return "0-Disable energy saving, 1-Enable energy saving";
                    case SIG_MBS_FJ_ALL_S_ERROR:
                        return "";
                    case SIG_MBS_FJ_ALL_S_ERRORCODE:
                        return "";
                    case SIG_MBS_FJ_ALL_C_ON:
                        return "1-Set the units On";
                    case SIG_MBS_FJ_ALL_C_OFF:
                        return "1-Set the units Off";
                    case SIG_MBS_FJ_ALL_C_MODE_AUTO:
                        return "1-Set Auto Mode";
                    case SIG_MBS_FJ_ALL_C_MODE_HEAT:
                        return "1-Set Heat Mode";
                    case SIG_MBS_FJ_ALL_C_MODE_DRY:
                        return "1-Set Dry Mode";
                    case SIG_MBS_FJ_ALL_C_MODE_FAN:
                        return "1-Set Fan Mode";
                    case SIG_MBS_FJ_ALL_C_MODE_COOL:
                        return "1-Set Cool Mode";
                    case SIG_MBS_FJ_ALL_C_FANSPEED_AUTO:
                        return "1-Set Fan Speed Auto";
                    case SIG_MBS_FJ_ALL_C_FANSPEED_QUIET:
                        return "1-Set Fan Speed Quiet";
                    case SIG_MBS_FJ_ALL_C_FANSPEED_LOW:
                        return "1-Set Fan Speed Low";
                    case SIG_MBS_FJ_ALL_C_FANSPEED_MEDLOW:
                        return "1-Set Fan Speed Med-Low";
                    case SIG_MBS_FJ_ALL_C_FANSPEED_MEDHIGH:
                        return "1-Set Fan Speed Med-High";
                    case SIG_MBS_FJ_ALL_C_FANSPEED_HIGH:
                        return "1-Set Fan Speed High";
                    case SIG_MBS_FJ_ALL_C_SETPOINT:
                        return "x10ºC/ºF";
                    default:
                        return "";
                }
            }
            if (ouIndex != -1)
            {
                switch (signalIndex)
                {
                    case SIG_MBS_FJ_OU_S_CAPACITYSAVE:
                        return "0-Not set, 1-100%,2-90%,3-80%,4-70%,5-60%,6-50%,7-40%";
                    case SIG_MBS_FJ_OU_S_FORCEDOFF:
                        return "0-Not forced, 1-Forced off";
                    case SIG_MBS_FJ_OU_S_ERROR:
                        return "0-No error, 1-Error";
                    case SIG_MBS_FJ_OU_S_ERRORCODE:
                        return "0-No error, X-Error";
                    default:
                        return "";
                }
            }
            switch (signalIndex)
            {
                case SIG_MBS_FJ_IU_ONOFF:
                    return "0-Off, 1-On";
                case SIG_MBS_FJ_IU_MODE:
                    return "0-Auto,1-Heat,2-Dry,3-Fan,4-Cool";
                case SIG_MBS_FJ_IU_FANSPEED:
                    return "0-Auto,1-Quiet,2-Low,3-Med,4-High";
                case SIG_MBS_FJ_IU_FANSPEED_MED:
                    return "0-Auto,1-Quiet,2-Low,3-Med-Low,4-Med-High,5-High";
                case SIG_MBS_FJ_IU_VANEPOS_UD:
                    return "1-Pos1,2-Pos2,3-Pos3,4-Pos4,10-Swing";
                case SIG_MBS_FJ_IU_VANEPOS_LR:
                    return "1-Pos1,2-Pos2,3-Pos3,4-Pos4,5-Pos5,10-Swing";
                case SIG_MBS_FJ_IU_SETPOINT:
                    return "x10ºC/ºF";
                case SIG_MBS_FJ_IU_AMBTEMP:
                    return "0..63.5ºC/32..147ºF";
                case SIG_MBS_FJ_IU_TEMPLIMIT:
                    return "0-Invalid, 1-Valid";
                case SIG_MBS_FJ_IU_HEAT_SETP_UPLIM:
                    return "10..30ºC/50..86ºF";
                case SIG_MBS_FJ_IU_HEAT_SETP_LOWLIM:
                    return "10..30ºC/50..86ºF";
                case SIG_MBS_FJ_IU_COOL_SETP_UPLIM:
                    return "10..30ºC/50..86ºF";
                case SIG_MBS_FJ_IU_COOL_SETP_LOWLIM:
                    return "10..30ºC/50..86ºF";
                case SIG_MBS_FJ_IU_AUTO_SETP_UPLIM:
                    return "10..30ºC/50..86ºF";
                case SIG_MBS_FJ_IU_AUTO_SETP_LOWLIM:
                    return "10..30ºC/50..86ºF";
                case SIG_MBS_FJ_IU_UNITERROR:
                    return "0-No error, 1-Error";
                case SIG_MBS_FJ_IU_ERRORCODE:
                    return "0-No Error,X-Error";
                case SIG_MBS_FJ_IU_FILTERALARM:
                    return "0-Normal,1-Alarm";
                case SIG_MBS_FJ_IU_ALARM_RST:
                    return "1-Reset";
                case SIG_MBS_FJ_IU_COMMERROR:
                    return "0-No error,1-Error";
                case SIG_MBS_FJ_IU_EMGCY:
                    return "0-Off,1-On";
                case SIG_MBS_FJ_IU_RCALLOW_FULL:
                    return "0-Allow,1-Not allow";
                case SIG_MBS_FJ_IU_RCALLOW_ONOFF:
                    return "0-Allow,1-Not allow";
                case SIG_MBS_FJ_IU_RCALLOW_MODE:
                    return "0-Allow,1-Not allow";
                case SIG_MBS_FJ_IU_RCALLOW_SETP:
                    return "0-Allow,1-Not allow";
                case SIG_MBS_FJ_IU_THERMOOFF:
                    return "0-Thermo Off,1-Thermo On";

                default:
                    return "";
            }
        }

        private string GetSignalName(int iuIndex, int ouIndex, int signalIndex)
        {
            // Uses the same table choice as GetAllowedValues. Example: signal 2 reads "Gateway
            // error code", "Error" or "Fan Speed". Both fan-speed variants share one name; only
            // their allowed values differ.
            if (iuIndex == -1 && ouIndex == -1)
            {
                switch (signalIndex)
                {
                    case SIG_MBS_FJ_ALL_GATEWAYES:
                        return "Gateway ES";
                    case SIG_MBS_FJ_ALL_S_ERROR:
                        return "Gateway error";
                    case SIG_MBS_FJ_ALL_S_ERRORCODE:
                        return "Gateway error code";
                    case SIG_MBS_FJ_ALL_C_ON:
                        return "On (all the units)";
                    case SIG_MBS_FJ_ALL_C_OFF:
                        return "Off (all the units)";
                    case SIG_MBS_FJ_ALL_C_MODE_AUTO:
                        return "Operation Mode Auto (all the units)";
                    case SIG_MBS_FJ_ALL_C_MODE_HEAT:
                        return "Operation Mode Heat (all the units)";
                    case SIG_MBS_FJ_ALL_C_MODE_DRY:
                        return "Operation Mode Dry (all the units)";
                    case SIG_MBS_FJ_ALL_C_MODE_FAN:
                        return "Operation Mode Fan (all the units)";
                    case SIG_MBS_FJ_ALL_C_MODE_COOL:
                        return "Operation Mode Cool (all the units)";
                    case SIG_MBS_FJ_ALL_C_FANSPEED_AUTO:
                        return "Fan Speed Auto (all the units)";
                    case SIG_MBS_FJ_ALL_C_FANSPEED_QUIET:
                        return "Fan Speed Quiet (all the units)";
                    case SIG_MBS_FJ_ALL_C_FANSPEED_LOW:
                        return "Fan Speed Low (all the units)";
                    case SIG_MBS_FJ_ALL_C_FANSPEED_MEDLOW:
                        return "Fan Speed Med-Low (all the units)";
                    case SIG_MBS_FJ_ALL_C_FANSPEED_MEDHIGH:
                        return "Fan Speed Med-High (all the units)";
                    case SIG_MBS_FJ_ALL_C_FANSPEED_HIGH:
                        return "Fan Speed High (all the units)";
                    case SIG_MBS_FJ_ALL_C_SETPOINT:
                        return "Temperature Setpoint (all units)";
                    default:
                        return "";
                }
            }
            if (ouIndex != -1)
            {
                switch (signalIndex)
                {
                    case SIG_MBS_FJ_OU_S_CAPACITYSAVE:
                        return "Capacity save";
                    case SIG_MBS_FJ_OU_S_FORCEDOFF:
                        return "Forced Off";
                    case SIG_MBS_FJ_OU_S_ERROR:
                        return "Error";
                    case SIG_MBS_FJ_OU_S_ERRORCODE:
                        return "Error code";
                    default:
                        return "";
                }
            }
            switch (signalIndex)
            {
                case SIG_MBS_FJ_IU_ONOFF:
                    return "On/Off";
                case SIG_MBS_FJ_IU_MODE:
                    return "Operation Mode";
                case SIG_MBS_FJ_IU_FANSPEED:
                    return "Fan Speed";
                case SIG_MBS_FJ_IU_FANSPEED_MED:
                    return "Fan Speed";
                case SIG_MBS_FJ_IU_VANEPOS_UD:
                    return "Vane Position U-D";
                case SIG_MBS_FJ_IU_VANEPOS_LR:
                    return "Vane Position L-R";
                case SIG_MBS_FJ_IU_SETPOINT:
                    return "Temperature Setpoint";
                case SIG_MBS_FJ_IU_AMBTEMP:
                    return "Ambient Temperature (x10)";
                case SIG_MBS_FJ_IU_TEMPLIMIT:
                    return "Temperature Limit Valid";
                case SIG_MBS_FJ_IU_HEAT_SETP_UPLIM:
                    return "Heat Setpoint Up Limit (x10)";
                case SIG_MBS_FJ_IU_HEAT_SETP_LOWLIM:
                    return "Heat Setpoint Low Limit (x10)";
                case SIG_MBS_FJ_IU_COOL_SETP_UPLIM:
                    return "Cool Setpoint Up Limit (x10)";
                case SIG_MBS_FJ_IU_COOL_SETP_LOWLIM:
                    return "Cool Setpoint Low Limit (x10)";
                case SIG_MBS_FJ_IU_AUTO_SETP_UPLIM:
                    return "Auto Setpoint Up Limit (x10)";
                case SIG_MBS_FJ_IU_AUTO_SETP_LOWLIM:
                    return "Auto Setpoint Low Limit (x10)";
                case SIG_MBS_FJ_IU_UNITERROR:
                    return "Unit Error";
                case SIG_MBS_FJ_IU_ERRORCODE:
                    return "Unit Error code";
                case SIG_MBS_FJ_IU_FILTERALARM:
                    return "Filter Alarm";
                case SIG_MBS_FJ_IU_ALARM_RST:
                    return "Filter Alarm Reset";
                case SIG_MBS_FJ_IU_COMMERROR:
                    return "Communication Error IU";
                case SIG_MBS_FJ_IU_EMGCY:
                    return "Emergency";
                case SIG_MBS_FJ_IU_RCALLOW_FULL:
                    return "Allow full control from RC";
                case SIG_MBS_FJ_IU_RCALLOW_ONOFF:
                    return "Allow On/Off from RC";
                case SIG_MBS_FJ_IU_RCALLOW_MODE:
                    return "Allow Mode from RC";
                case SIG_MBS_FJ_IU_RCALLOW_SETP:
                    return "Allow Setpoint from RC";
                case SIG_MBS_FJ_IU_THERMOOFF:
                    return "Thermo Off";
                default:
                    return "";
            }
        }

        public override bool NeedRecreateSignals(Version projVersion)
        {
            if (projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override void RecreateSignals(Version projVersion)
        {
            // The steps run in order: conversions are reset, the current lists are copied, all
            // blocks are rebuilt from the unit list, and then only the enabled flags of matching
            // old objects are carried over.
            InitializeConversions();

            List<MbsObject> userMBSObjects = mInternal.MbsObjects.ToList();
            List<FJObject> userFJObjects = mExternal._fjObjects.ToList();

            this.InitializeUnitsConfig();
            this.RestoreUserConfig(userMBSObjects, userFJObjects);
        }

        private void RestoreUserConfig(List<MbsObject> _userMBSObjects, List<FJObject> _userFJObjects)
        {
            for (int i = 0; i < _userMBSObjects.Count; i++)
            {
                // Old pairs are matched to rebuilt ones by unit, signalSpecIndex and signalIndex
                // of the external side. The found position is then used as the internal index,
                // which relies on the lists being parallel. Both old lists are read with the same
                // i, so they must be the same length.
                int idx = mExternal._fjObjects.FindIndex(x => x.airUnitID == _userFJObjects[i].airUnitID && x.signalSpecIndex == _userFJObjects[i].signalSpecIndex && x.signalIndex == _userFJObjects[i].signalIndex);
                if (idx != -1)
                {
                    // Only isEnabled is restored. Old pairs without a match in the rebuilt lists
                    // are dropped.
                    MbsObject tempObject = new MbsObject(this.mInternal.MbsObjects[idx])
                    {
                        isEnabled = _userMBSObjects[i].isEnabled
                    };
                    this.mInternal.MbsObjects[idx] = tempObject;
                }
            }
        }

        private void InitializeConversions()
        {
            // Both conversion tables are rebuilt from scratch. Each operation names a remapping by
            // its third argument; for example, FJ_OPMODE_INT uses remapping 7.
            mOperations.Clear();
            mFilters.Clear();

            // Operations 0 to 6 each use the single-entry remapping with the same number.
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.LUT_REMAP, 0, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.LUT_REMAP, 1, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.LUT_REMAP, 2, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(3, ConversionType.LUT_REMAP, 3, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(4, ConversionType.LUT_REMAP, 4, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(5, ConversionType.LUT_REMAP, 5, 4));
            mOperations.Add(JalvirixConversion.CreateConversion(6, ConversionType.LUT_REMAP, 6, 4));
            mOperations.Add(JalvirixConversion.CreateConversion((int)ConversionIndex.FJ_OPMODE_INT, ConversionType.LUT_REMAP, 7, 0));
            mOperations.Add(JalvirixConversion.CreateConversion((int)ConversionIndex.FJ_FANSPEED_INT, ConversionType.LUT_REMAP, 8, 0));
            mOperations.Add(JalvirixConversion.CreateConversion((int)ConversionIndex.FJ_FANSPEED_MED_INT, ConversionType.LUT_REMAP, 9, 0));
            mOperations.Add(JalvirixConversion.CreateConversion((int)ConversionIndex.FJ_VANEPOSUD_INT, ConversionType.LUT_REMAP, 10, 0));
            mOperations.Add(JalvirixConversion.CreateConversion((int)ConversionIndex.FJ_VANEPOSLR_INT, ConversionType.LUT_REMAP, 11, 0));
            // The setpoint operation is ARITH and takes -1 where the other operations take a
            // remapping number.
            mOperations.Add(JalvirixConversion.CreateConversion((int)ConversionIndex.FJ_SETPOINT_INT, ConversionType.ARITH, -1, 1));
            mOperations.Add(JalvirixConversion.CreateConversion((int)ConversionIndex.FJ_INVERTED_INT, ConversionType.LUT_REMAP, 12, 0));
            mOperations.Add(JalvirixConversion.CreateConversion((int)ConversionIndex.FJ_ONOFF_INT, ConversionType.LUT_REMAP, 13, 0));

            mRemappings.Clear();
            // A remapping pairs each value of the first array with the value at the same position
            // of the second; the second argument is the entry count. Remapping 7 pairs 0,1,2,3,4
            // with 4,1,3,2,0. Remapping 10 pairs 1,2,3,4,10 with 0..4, matching the indoor vane
            // choices. Remapping 12 swaps 0 and 1, and 13 keeps them.
            mRemappings.Add(JalvirixConversion.CreateRemapping(0, 1, 0, 0, new float[] { 1 }, new float[] { 0 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(1, 1, 0, 0, new float[] { 1 }, new float[] { 4 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(2, 1, 0, 0, new float[] { 1 }, new float[] { 1 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(3, 1, 0, 0, new float[] { 1 }, new float[] { 3 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(4, 1, 0, 0, new float[] { 1 }, new float[] { 2 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(5, 1, 0, 0, new float[] { 1 }, new float[] { 5 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(6, 1, 0, 0, new float[] { 1 }, new float[] { 6 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(7, 5, 0, 0, new float[] { 0, 1, 2, 3, 4 }, new float[] { 4, 1, 3, 2, 0 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(8, 5, 0, 0, new float[] { 0, 1, 2, 3, 4 }, new float[] { 3, 4, 0, 2, 1 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(9, 6, 0, 0, new float[] { 0, 1, 2, 3, 4, 5 }, new float[] { 3, 4, 0, 5, 6, 1 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(10, 5, 0, 0, new float[] { 1, 2, 3, 4, 10 }, new float[] { 0, 1, 2, 3, 4 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(11, 6, 0, 0, new float[] { 1, 2, 3, 4, 5, 10 }, new float[] { 0, 1, 2, 3, 4, 5 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(12, 2, 0, 0, new float[] { 0, 1 }, new float[] { 1, 0 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(13, 2, 0, 0, new float[] { 0, 1 }, new float[] { 0, 1 }));
        }

        private int CalculteIdToInsert(int selectedUnit)
        {
            // Returns one past the highest configID among objects of units numbered below
            // selectedUnit, general objects included, or 0 if there are none. Example: with
            // general 0..16 and indoor unit 0 at 17..41, unit 1 starts at 42.
            List<FJObject> sameUnits = mExternal._fjObjects.Where(x => x.airUnitID < selectedUnit).ToList();
            if (sameUnits.Count == 0)
                return 0;

            return sameUnits.OrderByDescending(x => x.configID).First().configID + 1;
        }

        private void InitializeUnitsConfig()
        {
            // Rebuilds everything under updateSignalsMutex: both lists are cleared, the general
            // block is created, then one block for each enabled unit in list order. The counts are
            // synced after each stage.
            updateSignalsMutex.WaitOne();
            mInternal.MbsObjects.Clear();
            mExternal._fjObjects.Clear();
            this.CreateBroadcastSignals();
            this.mInternal.ObjectsCount = this.mInternal.MbsObjects.Count;
            this.mExternal.objectsCount = this.mExternal._fjObjects.Count;
            for (int i = 0; i < mExternal._airUnits.Count; i++)
            {
                if (mExternal._airUnits[i].enabled)
                {
                    this.CreateUnitSignals(mExternal._airUnits[i]);
                }
            }
            this.mInternal.ObjectsCount = this.mInternal.MbsObjects.Count;
            this.mExternal.objectsCount = this.mExternal._fjObjects.Count;
            // The mutex is released before the grid and need-save events are raised.
            updateSignalsMutex.ReleaseMutex();
            UpdateSignalsGridView.Invoke("", new EventArgs());
            UpdateNeedSave.Invoke("", new EventArgs());
        }

        private void CreateBroadcastSignals(int configIDOffset = 0)
        {
            // The general block is created only when no object with airUnitID -1 exists, so a
            // second call adds nothing.
            if (this.mExternal._fjObjects.Where(x => x.airUnitID == -1).ToList().Count == 0)
            {
                int signalsToAdd = 0;
                signalsToAdd = GetSignalsToAdd(null);
                // With the default offset 0, the general block goes first. IncrementIdxConfig
                // receives the offset minus 1 and the size of 17 before the block is created and
                // both lists are sorted.
                this.mInternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
                this.mExternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
                this.CreateGeneralSignalsWithParams(configIDOffset);
                this.mInternal.MbsObjects = this.mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
                this.mExternal._fjObjects = this.mExternal._fjObjects.OrderBy(x => x.configID).ToList();
            }
        }

        public override List<int> GetListVisibleCols()
        {
            List<int> visibleCols = new List<int>();
            int j = 0;
            // Each half appends its visible column numbers from its own offset: the internal half
            // from 0 and the external half from mInternal.columnsCount.
            mInternal.GetVisibleColumns(visibleCols, j);
            j += mInternal.columnsCount;
            mExternal.GetVisibleColumns(visibleCols, j);

            return visibleCols;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> specificColumnHeaders = new List<DataGridViewColumn>();
            // Conversion headers are added only when ConversionsEnabled, which returns false in
            // this class.
            if (ConversionsEnabled())
            {
                specificColumnHeaders.AddRange(JalvirixConversion.GetColumnHeaders());
            }
            return specificColumnHeaders;
        }
        #endregion
        #endregion

        #region FORM_OPTIONS
        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalMBS formMbs = (frmInternalMBS)_form;
            mInternal.LoadFormOptions(formMbs);
        }
        public override void LoadExternalConfigOptions(Control _formExternal)
        {
            frmExternalFj formFJ = (frmExternalFj)_formExternal;
            // _mComm is still null here if InitializeExternalComms has not yet run.
            mExternal.LoadFormOptions(formFJ,_mComm);
        }

        #endregion

        public override void InitializeExternalComms(V6CommObject commObject, Control frmExternal)
        {
            frmExternalFj formFJ = (frmExternalFj)frmExternal;
            // The comm object is kept for later form loads, and the form receives the current unit
            // limits set by the license methods.
            this._mComm = commObject;
            formFJ.InitializeComms(this._mComm);
            formFJ.InitializeLicense(mExternal.maxIndoorUnits, mExternal.maxOutdoorUnits);
        }

        public override bool CheckWriteEnabledInternal(int index)
        {
            // Write permission for an internal cell is decided by mInternal for the object at
            // index.
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            // Hides two controls of the shared signals tab and routes its auto-enumeration request
            // to AutoEnumRegister.
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.AutoEnumRegister += new EventHandler<MyEventArgs>(AutoEnumRegister);
            return control;
        }

        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            // The sender carries the start index and the increment, and Args[0] carries the
            // selected grid cells. Need-save fires only when mInternal reports success.
            AutoEnumStruct autoEnumStruct = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];

            if (!mInternal.AutoEnumRegisters(autoEnumStruct.StartIndex, autoEnumStruct.Increment, selectedCells, 0))
            {
                return;
            }
            UpdateNeedSave.Invoke(sender, e);
        }

        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool ret = true;
            // Columns below the internal count ask mInternal. The next range asks mExternal with
            // the column moved into its numbering; for example, with 10 internal columns, column
            // 13 becomes 3. Any later column allows multi-change.
            if (columnIndex < mInternal.columnsCount)
            {
                ret = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                ret = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
            }
            return ret;
        }

        public override bool IsEnabledObject(int objectId)
        {
            // Every object id counts as enabled.
            return true;            
        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // Only the internal half checks cell values.
            if(!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }   
            return true;
        }

        public override bool IsFixedRows()
        {
            // Rows come from the generated blocks, not from user insertion.
            return true;
        }   

        public override bool IsFixedFlags()
        {
            return false;
        }   

        public override bool ImportAvailable()
        {
            // Import is not offered for this project type.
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

        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            // Turns the object's airUnitID into an indoor or outdoor index by looking up the unit;
            // -1 is kept for general objects. JalvirixFj then describes the external signalIndex.
            FJObject obj = mExternal._fjObjects[objIndex];
            int ou, iu;
            if (obj.airUnitID == -1)
            {
                ou = -1;
                iu = -1;
            }
            else
            {
                if (mExternal._airUnits[obj.airUnitID].isIndoor)
                {
                    ou = -1;
                    iu = obj.airUnitID;
                }
                else
                {
                    ou = obj.airUnitID;
                    iu = -1;
                }
            }
            return JalvirixFj.GetSignalAllowedValues(obj.signalIndex, iu, ou);
        }

        public override string GetInternalDiagnosticTooltip(int objIndex)
        {
            // The internal offset signalSpecIndex selects the text. Non-indoor objects pass
            // airUnitID as the outdoor index, so general objects (-1, -1) reach the general table.
            FJObject obj = mExternal._fjObjects[objIndex];
            if (obj.isIndoorSignal)
            {
                return GetAllowedValues(obj.airUnitID, -1, obj.signalSpecIndex);
            }
            return GetAllowedValues(-1, obj.airUnitID, obj.signalSpecIndex);
        }

        public override bool IncludeTableBorder(int objIndex, int lastIndex)
        {
            try
            {
                // objIndex equal to the list count means past the end and gets no border. Other
                // out-of-range indexes throw, are logged and also give false.
                if (objIndex == mExternal._fjObjects.Count)
                {
                    return false;
                }
                // A border is drawn where the unit changes, for example between the last general
                // signal and the first indoor one.
                if (mExternal._fjObjects[objIndex].airUnitID != mExternal._fjObjects[lastIndex].airUnitID)
                {
                    return true;
                }
                return false;
            }
            catch(Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
        }       

        // Returns null if error
        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        // Returns null if error
        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            RowValidation rv;
            // Routes by column range as ColumnAllowMultiChange does; the severity in rv is
            // discarded. Columns beyond both halves pass.
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out rv); ;
            }
            else if(colIndex >= mInternal.columnsCount)
            {
                if (colIndex < mInternal.columnsCount + mExternal.columnsCount)
                {
                    return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out rv);
                }                
            }
            return true;
        }

        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            // With HideDisabledRows set, rows of disabled devices are hidden; otherwise every row
            // is shown. objCfgId indexes _fjObjects directly.
            if (HideDisabledRows)
            {
                row.Visible = mExternal.IsEnabledDevice(mExternal._fjObjects[objCfgId]);
            }
            else
            {
                row.Visible = true;
            }            
        }

    }
}
