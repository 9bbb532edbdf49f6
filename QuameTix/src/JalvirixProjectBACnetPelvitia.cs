/*
 * Keeps two object tables in lockstep: a BACnet server table in mInternal and a Pelvitia-side
 * table in mExternal. Entry i of mInternal._bacObjects and entry i of mExternal._fjObjects
 * describe the same signal, so adds, deletes and moves here touch both lists at the same position
 * and keep configID equal to that position. Air units edited in the external form create or remove
 * fixed blocks of 37 indoor or 8 outdoor signal pairs. Grid rows are split at columnsInternal, and
 * each half is validated and saved by its own protocol object. PreXBLActions filters and
 * cross-links the active signals before export, and PostXBLActions restores grid order afterward.
 * Form events update protocol fields and raise UpdateNeedSave or UpdateSignalsGridView so the host
 * can react.
 */
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix
{
    /// <summary>
    /// Project type that pairs a BACnet server with the Pelvitia side. Most methods assume
    /// _bacObjects and _fjObjects have the same length and order, so any new code that edits one
    /// list must make the matching edit in the other.
    /// </summary>
    class JalvirixProjectBACnetPelvitia : JalvirixProject
    {
        /// <summary>
        /// BACnet-side model. Its _bacObjects list is the master list of grid rows, indexed by
        /// configID.
        /// </summary>
        InternalBacNet mInternal;
        /// <summary>
        /// Pelvitia-side model. Its _fjObjects list runs parallel to mInternal._bacObjects, and it
        /// also owns the air unit list and the per-type unit limits.
        /// </summary>
        ExternalFJ mExternal;
        /// <summary>
        /// Sentinel compared against the CheckLicense result in CheckProject to choose the
        /// max-objects error message.
        /// </summary>
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        /// <summary>
        /// Never assigned in this class, so it keeps its default 0 and UpdateProjectLicense always
        /// applies its limits.
        /// </summary>
        int licenseType;
        /// <summary>
        /// Snapshot of the BACnet object list, taken just before the binary and multistate text
        /// dialogs open.
        /// </summary>
        List<BACNetSrvObject> bacObjectsForRestore;

        /// <summary>
        /// Besides naming a text length, this value (24) also appears as a numeric offset and
        /// signal index in CreateIndoorSignals, so changing it shifts those calls too.
        /// </summary>
        public const int MAX_LENGTH_STATETEXT = 24;
        /// <summary>
        /// Compared with mInternal.maxBacNameLength in LoadInternalConfigOptions to pick combo
        /// index 0. The value 32 also appears as a signal index and instance prefix in the signal
        /// creators.
        /// </summary>
        public const int MAX_LENGTH_STRING = 32;
        /// <summary>
        /// The value 20 is also used as an index and offset in CreateIndoorSignals, in the slot
        /// between 19 and 21.
        /// </summary>
        public const int MAX_LENGTH_PWD = 20;
        /// <summary>
        /// Size of the block created per indoor unit. Each block makes exactly 37 BACnet objects
        /// and 37 Pelvitia objects with signal indices 0 to 36, and ChangeUnitType reserves this
        /// many config slots.
        /// </summary>
        public const int COUNT_IU_SIGNALS = 37;
        /// <summary>
        /// Size of the block created per outdoor unit, with signal indices 0 to 7.
        /// CreateOutdoorSignals also adds the literal 8 to mExternal.objectsCount, so both must
        /// change together.
        /// </summary>
        public const int COUNT_OU_SIGNALS = 8;

        /// <summary>
        /// Comms object received through InitializeComms and passed on to the external form. It is
        /// null until InitializeComms has run, and LoadExternalConfigOptions passes it on as it
        /// stands.
        /// </summary>
        private SelroTor _mComm;

        /// <summary>
        /// The events below are invoked without a null check, so the host must subscribe before any
        /// form or protocol callback fires, or the call throws NullReferenceException.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;

        /// <summary>
        /// Always reports UTY_VBGX. The setter is empty, so assignments are silently ignored.
        /// </summary>
        public override CompID CompatibilityID { get => CompID.UTY_VBGX; set { } }

        /// <summary>
        /// Builds both protocol models and forwards the BACnet model's grid and save events through
        /// this project's own events. The external model is created after the internal one but does
        /// not depend on it.
        /// </summary>
        public JalvirixProjectBACnetPelvitia(INTERNAL_PROTOCOLS _internal,
                                    EXTERNAL_PROTOCOLS _external)
                                    : base(_internal, _external)
        {
            mInternal = new InternalBacNet();

            // The three subscriptions relay internal notifications outward through UpdateSignals,
            // UpdateThisSignal and UpdateNeedSaveProtocol, which replace or keep the sender as
            // those handlers define.
            mInternal.UpdateSignalsGridViewInternal += new EventHandler(UpdateSignals);
            mInternal.UpdateObjectInDataGridView += new EventHandler(UpdateThisSignal);
            mInternal.UpdateNeedSave += new EventHandler(UpdateNeedSaveProtocol);

            mInternal.forceName = true;

            // Starts empty. It is only refilled when a state-text dialog opens.
            bacObjectsForRestore = new List<BACNetSrvObject>();

            mExternal = new ExternalFJ();

            oemCodes.Add(1);
        }

        /// <summary>
        /// The XML node goes straight to the BACnet model. The parse order relative to
        /// ParseExternalProtocol is decided by the caller.
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocol(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocol(node);
        }


        /// <summary>
        /// The ref node is handed on by value, so the caller's reference is never reassigned here.
        /// The returned element is whatever GetXMLProtocol builds.
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        /// <summary>
        /// Same delegation for the Pelvitia side. The ref parameter is likewise left untouched.
        /// </summary>
        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        public override XBLNode CreateInternalXBLNode()
        {
            return mInternal.CreateInternalXBLNode();
        }

        public override XBLNode CreateExternalXBLNode()
        {
            return mExternal.CreateExternalXBLNode();
        }

        /// <summary>
        /// Prepares the export tables in stages. It filters active signals into enabled lists,
        /// compacts the air unit indexes per type, orders the BACnet objects by objectID,
        /// cross-links positions through the aux table, and then replaces each BACnet externalID
        /// with the ID built from its partner. Each stage relies on the numbers written by the one
        /// before, so the order of the blocks must be kept.
        /// </summary>
        public override void PreXBLActions()
        {
            // All six working lists are rebuilt from scratch on every call, so repeated exports
            // never pile up entries from an earlier run.
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            mInternal._errorSignals = new List<BACNetSrvObject>();
            mExternal._enabledIndoorUnits = new List<AirUnit>();
            mExternal._enabledOutdoorUnits = new List<AirUnit>();
            mExternal._enabledFJObjects = new List<FJObject>();
            mExternal._enabledErrorSignals = new List<FJObject>();


            // Walks by BACnet position and reads _fjObjects at the same index, which relies on the
            // two master lists being parallel and at least equally long.
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                // A regular signal is exported only if it is active, its air unit passes
                // EnabledAirUnit, and the BACnet object is not virtual.
                if (mInternal._bacObjects[i].active &&
                    JalvirixFJ.EnabledAirUnit(mExternal._fjObjects[i].airUnitID, mExternal._airUnits) &&
                    !mInternal._bacObjects[i].isVirtual)
                {
                    BACNetSrvObject tempObject = mInternal._bacObjects[i];
                    // For now externalID holds the object's position in the enabled list. This
                    // lets the later loops find the partner entry in _enabledFJObjects, which is
                    // filled in the same order.
                    tempObject.externalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(tempObject);

                    FJObject tempFJObject = mExternal._fjObjects[i];
                    // The Pelvitia entry gets the same temporary position, so
                    // _enabledBacObjects[k] and _enabledFJObjects[k] are partners until the BACnet
                    // list is sorted.
                    tempFJObject.externalID = (short)mExternal._enabledFJObjects.Count;
                    mExternal._enabledFJObjects.Add(tempFJObject);
                }
                // The error-signal list is chosen by the Pelvitia object's isVirtual flag.
                // Partners again share a position in _errorSignals and _enabledErrorSignals.
                if (mInternal._bacObjects[i].active && mExternal._fjObjects[i].isVirtual)
                {
                    BACNetSrvObject tempObject = mInternal._bacObjects[i];
                    tempObject.externalID = (short)mInternal._errorSignals.Count;
                    mInternal._errorSignals.Add(tempObject);

                    FJObject tempFJObject = mExternal._fjObjects[i];
                    tempFJObject.externalID = (short)mExternal._enabledErrorSignals.Count;
                    mExternal._enabledErrorSignals.Add(tempFJObject);
                }
            }

            // Populating the enabled indoor or outdoor units for the External protocol
            for (int i = 0; i < mExternal._airUnits.Count; i++)
            {
                // An air unit is kept only if at least one enabled Pelvitia object refers to it by
                // its index in _airUnits.
                if (mExternal._enabledFJObjects.FindIndex(x => x.airUnitID == i) != -1)
                {
                    if (mExternal._airUnits[i].isIndoor)
                    {
                        // Enabled units are appended in _airUnits order, so right after the append
                        // a unit's position in its per-type list is Count - 1.
                        mExternal._enabledIndoorUnits.Add(mExternal._airUnits[i]);
                    }
                    else
                    {
                        mExternal._enabledOutdoorUnits.Add(mExternal._airUnits[i]);
                    }
                    // Rewrites every enabled signal of unit i from an _airUnits index to the
                    // unit's index within the enabled indoor or outdoor list.
                    for (int j = 0; j < mExternal._enabledFJObjects.Count; j++)
                    {
                        if (mExternal._enabledFJObjects[j].airUnitID == i)
                        {
                            FJObject tempFJObject = mExternal._enabledFJObjects[j];
                            if (mExternal._airUnits[i].isIndoor)
                            {
                                tempFJObject.isIndoorSignal = true;
                                // Example: with _airUnits = [IU A, OU B, IU C], all holding
                                // enabled signals, C's signals get airUnitID 1 (the second enabled
                                // indoor unit) and B's get 0. From here on airUnitID means the
                                // per-type enabled index, which ParseChangeOfValue depends on.
                                tempFJObject.airUnitID = mExternal._enabledIndoorUnits.Count - 1;
                            }
                            else
                            {
                                tempFJObject.isIndoorSignal = false;
                                tempFJObject.airUnitID = mExternal._enabledOutdoorUnits.Count - 1;
                            }
                            mExternal._enabledFJObjects[j] = tempFJObject;
                        }
                    }
                }
            }

            // Sorting by objectID breaks the shared-position pairing, but each BACnet object still
            // carries its partner's enabled-list position in externalID.
            mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.objectID).ToList();

            // Builds _bacObjectIdTable, which the next loop reads for each row's externalID (still
            // a partner position, or -1) and isVirtual flag.
            mInternal.FillBacOnbjectAuxTable();
            for (int j = 0; j < mInternal._bacObjectIdTable.Count; j++)
            {
                // A value of -1 means the row has no Pelvitia partner and is skipped.
                int tempFJObjectIndex = mInternal._bacObjectIdTable[j].externalID;
                if(tempFJObjectIndex != -1 && !mInternal._bacObjectIdTable[j].isVirtual)
                {
                    FJObject tempFJObject = mExternal._enabledFJObjects[tempFJObjectIndex];
                    // The partner's externalID becomes the row's index j in the aux table,
                    // replacing the temporary enabled-list position it carried before.
                    tempFJObject.externalID = (short)j;
                    mExternal._enabledFJObjects[tempFJObjectIndex] = tempFJObject;
                }
                else if (tempFJObjectIndex != -1 && mInternal._bacObjectIdTable[j].isVirtual)
                {
                    // Virtual rows link to the error-signal list instead, using the same
                    // position-to-row rewrite.
                    FJObject tempFJObject = mExternal._enabledErrorSignals[tempFJObjectIndex];
                    tempFJObject.externalID = (short)j;
                    mExternal._enabledErrorSignals[tempFJObjectIndex] = tempFJObject;

                }
            }

            // Runs after the unit-index rewrite above, so ConstructFJExternalID receives Pelvitia
            // objects whose airUnitID and isIndoorSignal already hold the per-type values.
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                BACNetSrvObject tempBacObject = mInternal._enabledBacObjects[i];
                // externalID is still the partner position here. It is read before being
                // overwritten on the next line, so this loop can only run once per build.
                FJObject tempFJObject = mExternal._enabledFJObjects[tempBacObject.externalID];
                tempBacObject.externalID = JalvirixFJ.ConstructFJExternalID(tempFJObject);
                mInternal._enabledBacObjects[i] = tempBacObject;
            }

            // Same final step for error signals, using their own partner list.
            for (int i = 0; i < mInternal._errorSignals.Count; i++)
            {
                BACNetSrvObject tempBacObject = mInternal._errorSignals[i];
                FJObject tempFJObject = mExternal._enabledErrorSignals[tempBacObject.externalID];
                tempBacObject.externalID = JalvirixFJ.ConstructFJExternalID(tempFJObject);
                mInternal._errorSignals[i] = tempBacObject;
            }

            // The generator is set back to 0 on every build before the alarm and fault tables are
            // created.
            mInternal.ncProcIdGenerator = 0;
            mInternal.CreateAlarmFaultTables();

            // Must come after the objectID sort, because conversionID is written into
            // _enabledBacObjects at its final positions.
            CreateConversionsTable();

            mInternal.CreateStatesTable();
        }

        /// <summary>
        /// Gives every enabled BACnet object a conversionID and rebuilds activeConversions from
        /// scratch. activeMappings is only cleared here.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLUT>();
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                // 0xFF (255) is the default stored when no conversion applies: for inputs, and for
                // outputs that have neither filters nor operations.
                int result = 0xFF;
                if (!JalvirixBACnet.ObjectIsInput(mInternal._enabledBacObjects[i]))
                {
                    if (mInternal._enabledBacObjects[i].filterIDs.Count > 0 || mInternal._enabledBacObjects[i].operationIDs.Count > 0)
                    {
                        // For an output with filters or operations, the returned index comes from
                        // CreateConversionList, which also fills activeConversions from the
                        // object's filter and operation IDs.
                        result = JalvirixConversion.CreateConversionList(mInternal._enabledBacObjects[i].filterIDs,
                                                                            mInternal._enabledBacObjects[i].operationIDs,
                                                                            mFilters,
                                                                            mOperations,
                                                                            activeConversions);
                    }
                }
                BACNetSrvObject tempBacObject = mInternal._enabledBacObjects[i];
                // The result is stored as a short. The 0xFF default fits without loss.
                tempBacObject.conversionID = (short)result;
                mInternal._enabledBacObjects[i] = tempBacObject;
            }
        }

        /// <summary>
        /// Sorts the master BACnet list by configID, the same key used as grid position. _fjObjects
        /// is not touched here.
        /// </summary>
        public override void PostXBLActions()
        {
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Expects the BACnet node at XBLInfo[2] and the Pelvitia node at XBLInfo[3]. A short list,
        /// a failed cast or a failed update is logged and reported as false.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XBLElement> XBLInfo)
        {
            try
            {
                // If the BACnet update succeeds and the Pelvitia one throws, the BACnet changes
                // stay applied while the method still returns false.
                mInternal.UpdateBACNetParametersFromXBL((XBLNode)XBLInfo[2]);
                mExternal.UpdateFJParametersFromXBL((XBLNode)XBLInfo[3]);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// appLicense must be a numeric string. Convert.ToInt32 runs outside any try, so text such
        /// as "abc" throws FormatException to the caller.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int intValue = Convert.ToInt32(appLicense);

            if (licenseType == 0)
            {
                // A license value of 128 allows 10000 objects on each side and 128 indoor and 128
                // outdoor units. Any other value sets both object limits to -1 and leaves the unit
                // limits unchanged.
                if (intValue == 128)
                {
                    mInternal.maxObjects = 10000;
                    mExternal.maxObjects = 10000;
                    mExternal.maxIndoorUnits = 128;
                    mExternal.maxOutdoorUnits = 128;
                }
                else
                {
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                }
            }
        }

        /// <summary>
        /// Indexes 1, 2 and 3 set both object limits to 100, 500 and 3000; unit limits are left
        /// unchanged in these cases. Any other index resets to -1 and then, if a device license
        /// string is given, applies it through UpdateProjectLicense.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case 1:
                    mInternal.maxObjects = 100;
                    mExternal.maxObjects = 100;
                    break;
                case 2:
                    mInternal.maxObjects = 500;
                    mExternal.maxObjects = 500;
                    break;
                case 3:
                    mInternal.maxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    break;
                default:
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                    if (deviceLicense != null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        /// <summary>
        /// Counts every active entry in the master list, virtual and fixed objects included,
        /// regardless of whether its air unit is enabled.
        /// </summary>
        public override int GetActiveSignals()
        {
            int result = 0;
            foreach (BACNetSrvObject o in mInternal._bacObjects)
            {
                if (o.active) { result += 1; }
            }
            return result;
        }

        /// <summary>
        /// Only the BACnet limit is reported. The Pelvitia maxObjects is kept in step by the
        /// license setters.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Returns "-" whatever the license string is.
        /// </summary>
        internal static string GetLicenseComment(string appLicense)
        {
            return "-";
        }

        /// <summary>
        /// Validates an edited grid row in two halves. Columns [0, columnsInternal) go to the
        /// BACnet model and the next columnsExternal columns go to the Pelvitia model, each through
        /// a cloned scratch row. Values and ReadOnly flags are then copied back onto the original
        /// row, which is also the returned row.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, ref bool isCorrect, int indexChanged)
        {
            // realDataRow and oldDataRow are the same object, so writes to realDataRow change the
            // caller's row directly.
            DataGridViewRow realDataRow = oldDataRow;
            DataGridViewRow tempDataRow = new DataGridViewRow();

            // Column 1 is read before any checks run and passed to the external check as its
            // existingConversion argument.
            bool existingConversion = Convert.ToBoolean(oldDataRow.Cells[1].Value);

            for (int i = 0; i < columnsInternal; i++)
            {
                // ReadOnly is cleared on both the source cell and the clone, so the checks start
                // from editable cells. The final ReadOnly state is whatever the protocol check
                // returns.
                oldDataRow.Cells[i].ReadOnly = false;
                var tempCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                tempCell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(tempCell);
                tempCell.ReadOnly = false;
            }

            // indexChanged is an absolute grid column here. The internal half starts at column 0,
            // so no offset is needed.
            tempDataRow = mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
            // A failed internal check returns null before anything is copied back, leaving the row
            // as it was apart from the cleared ReadOnly flags.
            if (!isCorrect) { return null; }
            for (int i = 0; i < columnsInternal; i++)
            {
                realDataRow.Cells[i].Value = tempDataRow.Cells[i].Value;
                realDataRow.Cells[i].ReadOnly = tempDataRow.Cells[i].ReadOnly;
            }

            tempDataRow = new DataGridViewRow();
            // Second scratch row for the external half. Its cells are renumbered from 0.
            for (int i = columnsInternal; i < columnsExternal + columnsInternal; i++)
            {
                oldDataRow.Cells[i].ReadOnly = false;
                var tempCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                tempCell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(tempCell);
                tempCell.ReadOnly = false;
            }

            // The changed column is shifted into the external half. Example: with columnsInternal
            // = 14, a change in grid column 16 reaches mExternal as column 2. If this check fails,
            // the internal values already copied back remain on the row.
            tempDataRow = mExternal.CheckThisRow(tempDataRow, indexChanged - columnsInternal, ref isCorrect, existingConversion);
            if (!isCorrect) { return null; }
            for (int i = columnsInternal; i < columnsExternal + columnsInternal; i++)
            {
                // Maps scratch column i - columnsInternal back to grid column i.
                realDataRow.Cells[i].Value = tempDataRow.Cells[i - columnsInternal].Value;
                realDataRow.Cells[i].ReadOnly = tempDataRow.Cells[i - columnsInternal].ReadOnly;
            }

            // Applied last so fixed-object locks override any ReadOnly state the protocol checks
            // set.
            realDataRow = CheckThisRowSpecific(realDataRow, indexChanged);

            return realDataRow;
        }

        private void UpdateSignals(object sender, EventArgs e)
        {
            // The original sender is replaced by an empty string for the host's grid refresh.
            UpdateSignalsGridView("", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender must be a CellModification; any other type throws InvalidCastException
            // here.
            CellModification o = (CellModification)sender;
            UpdateThisSignalGridView(o, e);
            return;
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            // Relays the internal save request with an empty-string sender, the same way
            // UpdateSignals does.
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Column 0 holds the 1-based config number, so "5" maps to _bacObjects[4]. Fixed objects
        /// get columns 2 to 5, 7, 8, 11 and 12 locked. Rows that are not fixed keep their current
        /// ReadOnly flags, and rowIndex is not used.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            int confIndex = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;
            if (mInternal._bacObjects[confIndex].isFixed)
            {
                dataGridViewRow.Cells[2].ReadOnly = true;
                dataGridViewRow.Cells[3].ReadOnly = true;
                dataGridViewRow.Cells[4].ReadOnly = true;
                dataGridViewRow.Cells[5].ReadOnly = true;
                dataGridViewRow.Cells[7].ReadOnly = true;
                dataGridViewRow.Cells[8].ReadOnly = true;
                dataGridViewRow.Cells[11].ReadOnly = true;
                dataGridViewRow.Cells[12].ReadOnly = true;
            }
            return dataGridViewRow;
        }

        /// <summary>
        /// Builds one row per mInternal.objectsCount, which must not exceed the length of either
        /// master list. The internal cells come first, then the external ones, matching the column
        /// split used everywhere else.
        /// </summary>
        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            
            List<string[]> datagridView = new List<string[]>();
            List<DataGridViewRow> rowList = new List<DataGridViewRow>();

            try
            {
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    string[] InfoInternal = new string[mInternal.columnsCount];
                    string[] InfoExternal = new string[mExternal.columnsCount];

                    DataGridViewRow newRow = new DataGridViewRow();

                    // Internal cells must be added before external ones. Otherwise the
                    // columnsInternal offset used by validation and saving would point at the
                    // wrong cells.
                    mInternal.PopulateRow(ref newRow, i, _externalType, true, true, false, "");
                    mExternal.PopulateRow(ref newRow, i);

                    Color foreColor;
                    // The text colour depends only on whether the Pelvitia side considers the
                    // signal's device enabled.
                    if (!mExternal.IsEnabledDevice(mExternal._fjObjects[i])) { foreColor = JalvirixColors.FORE_CELL_DISABLED; }
                    else { foreColor = JalvirixColors.FORE_CELL_ENABLED; }

                    foreach (DataGridViewCell cell in newRow.Cells)
                    {
                        // Background priority is general, then virtual, then a true value in
                        // column 1. If none of these apply, the cell keeps its default style.
                        if (mInternal._bacObjects[i].isGeneral) { cell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL; }
                        else if (mInternal._bacObjects[i].isVirtual) { cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL; }
                        else if (Convert.ToBoolean(newRow.Cells[1].Value)) { cell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT; }
                        cell.Style.ForeColor = foreColor;
                    }

                    rowList.Add(newRow);
                }

            }
            catch (Exception ex)
            {
                // On any exception the error is shown over the first open form, and the rows built
                // before the failure are still returned, so the grid can end up partly filled.
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_errorDataGrid + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            return rowList;
        }

        /// <summary>
        /// Appends a conversion button cell to a row being built. Its label shows whether any
        /// conversion data exists for object i on either side, and its click handler opens the
        /// conversion dialog for the row's own object.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell conversionButtonCell = new DataGridViewTextButtonCell();
            conversionButtonCell = new DataGridViewTextButtonCell()
            {
                ButtonClickHandler = (o, e) =>
                    {
                        // Assumes the clicked control sits two Parent levels inside the
                        // DataGridView. The target row comes from the first selected cell, not
                        // from the button's own row.
                        DataGridViewCell cell = ((DataGridView)((Control)o).Parent.Parent).SelectedCells[0];
                        // Column 0 again gives the 1-based config number, so the dialog edits the
                        // object by identity even when the grid is sorted.
                        int confIndex = Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1;

                        ConversionObject intObject = JalvirixConversion.GetConversionObject(mInternal._bacObjects[confIndex]);
                        ConversionObject extObject = JalvirixConversion.GetConversionObject(mExternal._fjObjects[confIndex]);

                        using (frmSelectConversion frm2 = new frmSelectConversion(
                            mFilters,
                            mOperations,
                            intObject,
                            extObject,
                            INTERNAL_PROTOCOLS.BACNET,
                            EXTERNAL_PROTOCOLS.PELVITIA,
                            mInternal._MAPTables,
                            mInternal._bacObjects[confIndex].mapIndex))
                        {
                            frm2.ShowDialog();
                            // Only a confirmed dialog writes back. Cancelling leaves both objects,
                            // the label and the save flag untouched.
                            if (frm2.saveResults)
                            {
                                // Both sides are replaced together so the pair stays consistent.
                                // The BACnet side also takes the chosen MAP index.
                                mInternal._bacObjects[confIndex] = JalvirixConversion.ReplaceConversions(mInternal._bacObjects[confIndex], frm2.InternalObject, frm2.MAPIndex);
                                mExternal._fjObjects[confIndex] = JalvirixConversion.ReplaceConversions(mExternal._fjObjects[confIndex], frm2.ExternalObject);
                                // The label becomes "Enabled" if either side has filters or
                                // operations, or if a MAP index is set on a multistate object;
                                // otherwise it becomes "-".
                                if (frm2.InternalObject.filterIDs.Count != 0 || frm2.InternalObject.operationIDs.Count != 0) { e.Text = "Enabled"; }
                                else if (frm2.ExternalObject.filterIDs.Count != 0 || frm2.ExternalObject.operationIDs.Count != 0) { e.Text = "Enabled"; }
                                else if (frm2.MAPIndex != -1 && JalvirixBACnet.ObjectIsMultistate(mInternal._bacObjects[confIndex])) { e.Text = "Enabled"; }
                                else { e.Text = "-"; }
                                UpdateNeedSave("", e);
                            }
                        }
                        // Marks the click as handled whether or not the dialog was confirmed.
                        e.Handled = true;
                    }
            };
            // The initial label follows nearly the same rule as the click handler. Here, though,
            // any mapIndex other than -1 counts, with no multistate test.
            if (mInternal._bacObjects[i].filterIDs.Count != 0 || mInternal._bacObjects[i].operationIDs.Count != 0)
            {
                conversionButtonCell.Value = "Enabled";
            }
            else if (mExternal._fjObjects[i].filterIDs.Count != 0 || mExternal._fjObjects[i].operationIDs.Count != 0)
            {
                conversionButtonCell.Value = "Enabled";
            }
            else if (mInternal._bacObjects[i].mapIndex != -1)
            {
                conversionButtonCell.Value = "Enabled";
            }
            else
            {
                conversionButtonCell.Value = "-";
            }
            row.Cells.Add(conversionButtonCell);

            // Virtual rows keep the button visible but read-only.
            if(mInternal._bacObjects[i].isVirtual)
            {
                conversionButtonCell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Saves an edited grid row back into both models. The target object comes from the config
        /// number in column 0, not from rowIndex, so a sorted grid still updates the right pair.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow tempDataRow = new DataGridViewRow();

            int confIndex = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;

            for (int i = 0; i < columnsInternal; i++)
            {
                var tempCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                tempCell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(tempCell);
            }

            // The internal half is saved before the external half is copied, so a throw in the
            // external save leaves the internal change already stored.
            mInternal.SaveThisRow(tempDataRow, confIndex);

            tempDataRow = new DataGridViewRow();
            for (int i = columnsInternal; i < columnsInternal + columnsExternal; i++)
            {
                var tempCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                tempCell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(tempCell);
            }

            // The same confIndex is used for the Pelvitia side, which relies on the two lists
            // staying parallel.
            mExternal.SaveThisRow(tempDataRow, confIndex);
            return;
        }

        public override void DeleteObject(int index)
        {
            // Delete the object from the arrays of each BACnet object
            mInternal._bacObjects.RemoveAt(index);
            // Both lists lose the same position, so the pairing is kept.
            mExternal._fjObjects.RemoveAt(index);

            // objectsCount must follow the list length, because PopulateSignalsGridView loops on
            // it.
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._fjObjects.Count;

            // Update the configuration ID
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                // Every survivor's configID and externalID are reset to its new position. Example:
                // deleting index 2 of five objects turns old positions 3 and 4 into configID 2 and
                // 3.
                BACNetSrvObject tempObject = mInternal._bacObjects[i];
                tempObject.configID = (short)i;
                tempObject.externalID = (short)i;
                mInternal._bacObjects[i] = tempObject;
            }
            for (int i = 0; i < mExternal._fjObjects.Count; i++)
            {
                FJObject tempFJObject = mExternal._fjObjects[i];
                tempFJObject.configID = (short)i;
                tempFJObject.externalID = (short)i;
                mExternal._fjObjects[i] = tempFJObject;
            }
        }

        /// <summary>
        /// Rows can never be deleted one at a time from the grid. Signals are only removed through
        /// the air unit handlers.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            return false;
        }

        public override bool IsVirtualRow(int index)
        {
            // Only the BACnet flag is consulted. The Pelvitia object's isVirtual plays no part
            // here.
            if (mInternal._bacObjects[index].isVirtual)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The disabled colour comes from the Pelvitia device check. Enabled rows get plain black,
        /// which differs from the FORE_CELL_ENABLED colour used while building the grid.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if(!mExternal.IsEnabledDevice(mExternal._fjObjects[objectIndex])) {
                return JalvirixColors.FORE_CELL_DISABLED;
            }

            return Color.Black;
        }

        /// <summary>
        /// Swaps the object at index with its neighbour in both lists and adjusts configID by one
        /// so that it still equals list position. There is no bounds check: moving down needs index
        /// + 1 &lt; Count, and moving up needs index &gt;= 1, or ArgumentOutOfRangeException is
        /// thrown.
        /// </summary>
        public override void MoveRow(int index, bool moveDown)
        {
            if (moveDown)
            {
                BACNetSrvObject bacObject1 = mInternal._bacObjects[index];
                BACNetSrvObject bacObject2 = mInternal._bacObjects[index + 1];
                // Example: with index 3 moving down, object 3 gets configID 4 and object 4 gets
                // configID 3 before they trade places. externalID follows configID.
                bacObject1.configID += 1;
                bacObject1.externalID = bacObject1.configID;
                bacObject2.configID -= 1;
                bacObject2.externalID = bacObject2.configID;

                FJObject fjObject1 = mExternal._fjObjects[index];
                FJObject fjObject2 = mExternal._fjObjects[index + 1];
                fjObject1.configID += 1;
                // FJObject stores externalID as a short, so the new configID is cast.
                fjObject1.externalID = (short)fjObject1.configID;
                fjObject2.configID -= 1;
                fjObject2.externalID = (short)fjObject2.configID;


                mInternal._bacObjects[index] = bacObject2;
                mInternal._bacObjects[index + 1] = bacObject1;
                mExternal._fjObjects[index] = fjObject2;
                mExternal._fjObjects[index + 1] = fjObject1;
            }
            else
            {
                BACNetSrvObject bacObject1 = mInternal._bacObjects[index];
                BACNetSrvObject bacObject2 = mInternal._bacObjects[index - 1];
                bacObject1.configID -= 1;
                bacObject1.externalID = bacObject1.configID;
                bacObject2.configID += 1;
                bacObject2.externalID = bacObject2.configID;

                FJObject fjObject1 = mExternal._fjObjects[index];
                FJObject fjObject2 = mExternal._fjObjects[index - 1];
                fjObject1.configID -= 1;
                fjObject1.externalID = (short)fjObject1.configID;
                fjObject2.configID += 1;
                fjObject2.externalID = (short)fjObject2.configID;

                mInternal._bacObjects[index] = bacObject2;
                mInternal._bacObjects[index - 1] = bacObject1;
                mExternal._fjObjects[index] = fjObject2;
                mExternal._fjObjects[index - 1] = fjObject1;
            }
        }

        /// <summary>
        /// Runs the checks in a fixed order and returns the first failure message: network
        /// parameters, air unit limits, license, then per-object checks. A return of "0" means
        /// success. The caller should pass firstError as -1, because success is recognised only by
        /// firstError still being -1.
        /// </summary>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            // Fails when the BACnet network settings do not suit the given DHCP mode.
            if (!mInternal.CheckBacNetParams(isDHCP))
            {
                return "BBMD Mode is not supported for DHCP configurations";
            }
            if (!CheckFJParams())
            {
                return "Max number of Air Units reached!";
            }

            // The message appends the current BACnet object limit to the resource text.
            string result = CheckLicense();
            if (result == ERROR_MAXOBJECTS)
            {
                return Properties.Resources.error_maxObjects + mInternal.maxObjects.ToString();
            }

            // CheckObjects writes the configID of the first bad object into firstError when it
            // finds a problem.
            result = CheckObjects(ref firstError);

            if (firstError == -1)
            {
                return "0";
            }

            return result;
        }

        /// <summary>
        /// Removes filter and operation references whose id no longer exists after the shared
        /// filter or operation lists shrank. Each list is walked from its end, so RemoveAt never
        /// shifts an entry that has not been checked yet.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject tempBacObject = mInternal._bacObjects[i];
                for (int j = tempBacObject.filterIDs.Count; j > 0; j--)
                {
                    // An id is valid only from 0 to Count - 1. Example: with 3 filters, ids [0, 4,
                    // 2] become [0, 2].
                    if (tempBacObject.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        tempBacObject.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = tempBacObject.operationIDs.Count; j > 0; j--)
                {
                    if (tempBacObject.operationIDs[j - 1].id > mOperations.Count - 1)
                    {
                        tempBacObject.operationIDs.RemoveAt(j - 1);
                    }
                }
                // The edited value is written back to its position in the master list.
                mInternal._bacObjects[i] = tempBacObject;
            }

            // The Pelvitia side is pruned with the same rule, so both halves of a pair drop the
            // same stale IDs.
            for (int i = 0; i < mExternal._fjObjects.Count; i++)
            {
                FJObject tempFJObject = mExternal._fjObjects[i];
                for (int j = tempFJObject.filterIDs.Count; j > 0 ; j--)
                {
                    if (tempFJObject.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        tempFJObject.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = tempFJObject.operationIDs.Count; j > 0; j--)
                {
                    if (tempFJObject.operationIDs[j - 1].id > mOperations.Count - 1)
                    {
                        tempFJObject.operationIDs.RemoveAt(j - 1);
                    }
                }
                mExternal._fjObjects[i] = tempFJObject;
            }
        }

        /// <summary>
        /// Wires every internal-form event to this project, then turns off the features this
        /// project does not offer (state manager, calendars, schedules, trend logs and the IP/MSTP
        /// choice). Each call subscribes again to the form returned by GetInternalForm.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalBacnet frm = (frmInternalBacnet)GetInternalForm();
            frm.UpdateInfo += new EventHandler(UpdateInfoInternal);
            frm.ManageBinaryValues += new EventHandler(ManageBinaryValues);
            frm.ManageMultistateValues += new EventHandler(ManageMultistateValues);
            frm.ManageNotificationClass += new EventHandler(ManageNotificationClass);
            frm.ManageCalendars += new EventHandler(ManageCalendars);
            frm.ManageSchedulers += new EventHandler(ManageSchedulers);
            frm.ManageTrendLogs += new EventHandler(ManageTrendLogs);
            frm.ShowObjectsInfo += new EventHandler(ShowObjectsInfo);
            frm.TopLevel = false;
            frm.AutoScroll = true;
            frm.Dock = DockStyle.Fill;

            frm.enabled_stateManager = false;
            frm.enabled_calendars = false;
            frm.enabled_schedules = false;
            frm.enabled_trendLogs = false;

            frm.rb_IP.Enabled = false;
            frm.rb_MSTP.Enabled = false;

            // The name-length option is enabled only when JalvirixBACnet.MaxLength64Available
            // accepts this project.
            frm.EnableBACNameLength(JalvirixBACnet.MaxLength64Available(this));

            return frm;
        }

        /// <summary>
        /// Wires the air unit and general-setting events of the external form. Unit edits made
        /// there reach the master lists only through these handlers.
        /// </summary>
        public override Form LoadExternalForm()
        {
            frmExternalFJ frm = (frmExternalFJ)GetExternalForm();
            frm.UpdateInfo += new EventHandler(UpdateInfoExternal);
            frm.UpdateUnits += new EventHandler(UpdateUnits);
            frm.AddUnit += new EventHandler(AddUnit);
            frm.RemoveUnit += new EventHandler(RemoveUnit);
            frm.ModifyUnit += new EventHandler<UnitModifiedEventArgs>(ModifyUnit);
            frm.ModifyUnitType += new EventHandler<UnitModifiedEventArgs>(ModifyUnitType);
            frm.InitializeUnits += new EventHandler(InitializeUnits);
            frm.TopLevel = false;
            frm.AutoScroll = true;
            frm.Dock = DockStyle.Fill;

            return frm;
        }

        /// <summary>
        /// Counts indoor units against maxIndoorUnits and every other unit against maxOutdoorUnits.
        /// Reaching the limit is allowed; only going over it fails.
        /// </summary>
        private bool CheckFJParams()
        {
            int refrigerationCount = 0, outUnitCount = 0;
            List<int> refrigerationUnitSig = new List<int>();
            foreach (AirUnit au in mExternal._airUnits)
            {
                if (au.isIndoor)
                {
                    refrigerationCount++;
                }
                else {
                    outUnitCount++;
                }
            }
            if (refrigerationCount > mExternal.maxIndoorUnits)
            {
                return false;
            }
            if (outUnitCount > mExternal.maxOutdoorUnits)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks only active objects, in master-list order, and stops at the first problem found.
        /// It returns "0" when every check passes.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            List<BACNetSrvObject> mObjects = mInternal._bacObjects.Where(x => x.active == true).ToList();

            // Duplicated BACnet name
            var duplicatedObjects = mObjects
                .GroupBy(s => s.name)
                .SelectMany(grp => grp.Skip(1));

            if (duplicatedObjects.Count() > 0)
            {
                // With automatic naming on, two objects clash only if both name and prefix match.
                // The same name with different prefixes is accepted.
                if (mInternal.autoBacName)
                {
                    var duplicatedObjectsByRef = mObjects
                        .GroupBy(s => new { s.name, s.prefix })
                        .SelectMany(grp => grp.Skip(1));
                    if (duplicatedObjectsByRef.Count() > 0)
                    {
                        firstError = duplicatedObjectsByRef.ElementAt(0).configID;
                        return "Duplicated BAC name";
                    }
                }
                else
                {
                    firstError = duplicatedObjects.ElementAt(0).configID;
                    return "Duplicated BAC name";
                }
            }
            
            // Duplicated OBJECTID
            duplicatedObjects = mObjects
                .GroupBy(s => s.objectID)
                .SelectMany(grp => grp.Skip(1).Take(1));

            // Take(1) keeps only one extra member per repeated objectID. The first of these gives
            // the reported configID.
            if (duplicatedObjects.Count() > 0)
            {
                firstError = duplicatedObjects.ElementAt(0).configID;
                return "Duplicated ObjectId";
            }

            // Each active object is then checked by the BACnet model, which sets firstError itself
            // when it returns something other than "0".
            for (int i = 0; i < mObjects.Count; i++)
            {
                string result = mInternal.CheckProjectObjects(mObjects[i], ref firstError);
                if (result != "0")
                {
                    return result;
                }
            }

            return "0";
        }

        /// <summary>
        /// Always returns "OK", so its result never equals ERROR_MAXOBJECTS.
        /// </summary>
        private string CheckLicense()
        {
            return "OK";
        }

        /// <summary>
        /// Parses one change-of-value line of the form "prefix:HEXID=value[;x;opt]". A leading '0'
        /// marks a BACnet signal; anything else is treated as a Pelvitia signal. On success id
        /// holds the signal's configID. Any parse or lookup failure is logged and sets id and value
        /// to -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            try
            {
                if (line.StartsWith("0"))      // BACnet Signal
                {
                    // Up to two trailing characters are removed, so a line ending in "\r\n" is
                    // cleaned in two passes.
                    if (line.EndsWith("\n") || line.EndsWith("\r")) { line = line.Substring(0, line.Length - 1); }
                    if (line.EndsWith("\n") || line.EndsWith("\r")) { line = line.Substring(0, line.Length - 1); }

                    string[] linea = line.Split(new char[] { '=' });
                    // The ID after ':' is parsed as hex. Example: "0BS:0000001A=..." gives
                    // objectID 26.
                    int idLine = int.Parse(linea[0].Split(new char[] { ':' })[1], System.Globalization.NumberStyles.HexNumber);

                    // Finds the master-list object by objectID, and its configID becomes the
                    // reported id.
                    BACNetSrvObject temp = mInternal._bacObjects.Find(x => x.objectID == idLine);
                    id = temp.configID;

                    // The value "f" is mapped to 255. Any other value is the first ';' field,
                    // parsed with the invariant culture so a '.' decimal point works under any
                    // locale.
                    if (linea[1] == "f") { value = 255; }
                    else
                    {
                        value = float.Parse(linea[1].Split(new char[] { ';' })[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
                    // optParam1 is set only when the value has exactly three ';' fields, using the
                    // third. Otherwise the caller's value is kept.
                    if (linea[1].Split(new char[] { ';' }).Length == 3)
                    {
                        optParam1 = Convert.ToInt32(linea[1].Split(new char[] { ';' })[2]);
                    }
                }
                else  // FJ Signal
                {
                    if (line.EndsWith("\n") || line.EndsWith("\r")) { line = line.Substring(0, line.Length - 1); }
                    if (line.EndsWith("\n") || line.EndsWith("\r")) { line = line.Substring(0, line.Length - 1); }

                    string[] parts = line.Split(new char[] { '=' });
                    int idLine = int.Parse(parts[0].Split(new char[] { ':' })[1], System.Globalization.NumberStyles.HexNumber);

                    // Bit 15 flags an indoor unit, bits 9 to 14 hold the unit and bits 0 to 8 the
                    // signal. Example: 0x8A05 is indoor, unit (0x0A00 >> 9) = 5, signal 5.
                    bool isIndoorUnit = (idLine & 0x8000) >> 15 == 1;
                    int unitID = (idLine & 0x7E00) >> 9;
                    int signalID = (idLine & 0x1FF);

                    // Matches against _enabledFJObjects, whose airUnitID values are the per-type
                    // indexes written in PreXBLActions. That method must therefore have run for
                    // the current configuration.
                    FJObject temp = mExternal._enabledFJObjects.Find(x => x.airUnitID == unitID && x.isIndoorSignal == isIndoorUnit && x.signalIndex == signalID);
                    id = temp.configID;

                    // Pelvitia values follow the same "f" and invariant-culture rules as BACnet
                    // values. No optParam1 is read on this path.
                    if (parts[1] == "f") { value = 255; }
                    else
                    {
                        value = float.Parse(parts[1].Split(new char[] { ';' })[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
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
        /// Builds a write line for the signal viewer. Column 2 targets the BACnet object and gets
        /// the "0BS:" prefix; any other column targets the Pelvitia object and gets "1FV:". An
        /// empty result from a builder, or any exception, returns "". rowIndex is not used.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string result = "";

            try
            {
                if (columnIndex == 2) //BACnet
                {
                    result = JalvirixBACnet.CreateSignalViewerLineNoPrefix(mInternal._bacObjects[id], value, priority);
                    if (result == "") { return ""; }
                    result = "0BS:" + result;
                }
                else //Pelvitia External
                {
                    // The Pelvitia object is passed through GetSortedObject before the line is
                    // built.
                    result = JalvirixFJ.CreateSignalVieweLineNoPrefix(mExternal.GetSortedObject(mExternal._fjObjects[id]), value);
                    if (result == "") { return ""; }
                    result = "1FV:" + result;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Builds a read request for BACnet column 2 only. Other columns return null, which is
        /// distinct from the "" returned on error.
        /// </summary>
        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            string result = "";
            try
            {
                if (columnIndex == 2) //BACnet
                {
                    string oIdString;
                    BACNetSrvObject o = mInternal._bacObjects[objectIndex];
                    // objectID is written as uppercase hex padded to 8 digits. Example: 0x1A
                    // becomes "0BS:0000001A?".
                    oIdString = o.objectID.ToString("X");
                    oIdString = oIdString.PadLeft(8, '0');

                    result = "0BS:" + oIdString + "?";
                }
                else //Pelvitia External
                {
                    return null;
                }
                return result;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Returns a one-element array with the same request format as CreateAskValueLine. On
        /// failure it returns two empty strings instead, so callers can tell the cases apart by
        /// length.
        /// </summary>
        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                string[] result = new string[1];

                string oIdString;
                BACNetSrvObject o = mInternal._bacObjects[id];
                oIdString = o.objectID.ToString("X");
                oIdString = oIdString.PadLeft(8, '0');

                result[0] = "0BS:" + oIdString + "?";
                return result;
            }
            catch (Exception ex)
            {
                string[] result = new string[2] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return result;
            }
        }

        /// <summary>
        /// Loads grid rows into both models, appending when addSignals is set and replacing
        /// everything otherwise. Both master lists are snapshotted first, and any exception rolls
        /// both back to the snapshots and reports the failing row index.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            // The snapshots are copies of the lists, so clearing or appending to the live lists
            // below does not change them.
            mInternal._bacObjectsForRestore = new List<BACNetSrvObject>();
            mInternal._bacObjectsForRestore = mInternal._bacObjects.ToList();
            mExternal._fjObjectsForRestore = new List<FJObject>();
            mExternal._fjObjectsForRestore = mExternal._fjObjects.ToList();

            int errorIdx = -1;

            try
            {
                if (addSignals)
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        errorIdx = i;
                        bool existingConversion = false;
                        // The device column sits after all internal columns, so it is read at
                        // columnsCount + COL_DEVICE. A null cell value throws here and triggers
                        // the rollback.
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_DEVICE].Value.ToString() == "-") { existingConversion = true; } //Conv Enabled
                        // The next objectsCount is passed as the new object's index, keeping new
                        // entries numbered after the existing ones.
                        BACNetSrvObject tempObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, existingConversion, false);
                        mInternal._bacObjects.Add(tempObject);
                        mInternal.objectsCount += 1;

                        // Pelvitia cells are read from offset mInternal.columnsCount, matching the
                        // internal-then-external column layout.
                        FJObject fjRow = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, existingConversion);
                        mExternal._fjObjects.Add(fjRow);
                        mExternal.objectsCount += 1;
                    }
                }
                else
                {
                    // Replace mode clears both lists and counters before the row loop, so a
                    // failure mid-way relies entirely on the snapshots.
                    mInternal._bacObjects.Clear();
                    mExternal._fjObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        errorIdx = i;
                        bool existingConversion = false;
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_DEVICE].Value.ToString() == "-") { existingConversion = true; } //Conv Enabled
                        BACNetSrvObject tempObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, existingConversion, false);
                        mInternal._bacObjects.Add(tempObject);
                        mInternal.objectsCount += 1;

                        FJObject fjRow = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, existingConversion);
                        mExternal._fjObjects.Add(fjRow);
                        mExternal.objectsCount += 1;
                    }
                }

                // The counters are realigned with the actual list lengths after the loop.
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._fjObjects.Count;

                // The grid is refreshed while the snapshots still exist. They are cleared only
                // after a successful refresh.
                UpdateSignalsGridView("", new EventArgs());

                mInternal._bacObjectsForRestore.Clear();
                mExternal._fjObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                // errorIdx stays -1 only if the failure happened before the first row was
                // processed. Otherwise the message names the 0-based row that failed.
                if (errorIdx == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + errorIdx.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                // Rollback restores both lists from their snapshots, so the pairing seen before
                // the import is back in place.
                mInternal._bacObjects = mInternal._bacObjectsForRestore.ToList();
                mExternal._fjObjects = mExternal._fjObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._fjObjectsForRestore.Count;

                mInternal._bacObjectsForRestore.Clear();
                mExternal._fjObjectsForRestore.Clear();

            }

            return;
        }

        /// <summary>
        /// Checks an imported row in two halves. The external half is checked only when the
        /// internal result is not ERROR. If the external check runs, its errorMessage replaces the
        /// internal one, and its result is returned when it is the larger enum value.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation returnVal = RowValidation.OK;
            DataGridViewRow tempDataRow = new DataGridViewRow();

            for (int i = 0; i < columnsInternal; i++)
            {
                var tempCell = (DataGridViewCell)row.Cells[i].Clone();
                tempCell.Value = row.Cells[i].Value;
                tempDataRow.Cells.Add(tempCell);
                tempCell.ReadOnly = false;
            }

            // errorMessage is set here, and the external check below may overwrite it.
            returnVal = mInternal.CheckThisExcelRow(tempDataRow, out errorMessage);
            if (returnVal != RowValidation.ERROR)
            {
                tempDataRow = new DataGridViewRow();
                for (int i = columnsInternal; i < columnsExternal + columnsInternal; i++)
                {
                    var tempCell = (DataGridViewCell)row.Cells[i].Clone();
                    tempCell.Value = row.Cells[i].Value;
                    tempDataRow.Cells.Add(tempCell);
                    tempCell.ReadOnly = false;
                }

                RowValidation rowUpdated = mExternal.CheckThisExcelRow(tempDataRow, out errorMessage);
                // Returns the larger of the two RowValidation values, so the later member of the
                // enum wins.
                if (rowUpdated > returnVal) { return rowUpdated; }
            }

            return returnVal;
        }

        // ------------------------ DGV Protocol Handlers
        private void UpdateMAPIdx(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles a change in any internal-form control, chosen by the control's Name. Each case
        /// compares the new value with the stored one, sets needSave only on a real change, then
        /// stores it. Numeric text is parsed with Convert.ToInt32 without a catch, so non-numeric
        /// input throws back to the form.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control ctrl = (Control)sender;
            bool needSave = false;
            bool refreshSignals = false;

            switch (ctrl.Name)
            {
                #region IP Global
                case "tb_udpPort":
                    // The int is cast to ushort without a range check. Example: "70000" is stored
                    // as 4464 (70000 - 65536).
                    if (mInternal.udpPort != (ushort)Convert.ToInt32(ctrl.Text))
                    {
                        needSave = true;
                    }
                    mInternal.udpPort = (ushort)Convert.ToInt32(ctrl.Text);
                    // The BBMD port follows the UDP port on every event, even when the value did
                    // not change.
                    mInternal.UpdateBBMDPort(mInternal.udpPort);
                    break;
                case "tb_bbmdIP":
                    if (mInternal.bbmdIP != ctrl.Text)
                    {
                        needSave = true;
                    }
                    mInternal.bbmdIP = ctrl.Text;
                    break;
                case "tb_registrationTTL":
                    if (mInternal.registrationTTL != (short)Convert.ToInt32(ctrl.Text))
                    {
                        needSave = true;
                    }
                    mInternal.registrationTTL = (short)Convert.ToInt32(ctrl.Text);
                    break;
                #endregion
                #region COM about BACnet
                case "tb_deviceName":
                    if (mInternal.devName != ctrl.Text)
                    {
                        needSave = true;
                    }
                    mInternal.devName = ctrl.Text;
                    break;
                case "tb_maxMasters":
                    if (mInternal.maxMasters != (short)Convert.ToInt32(ctrl.Text))
                    {
                        needSave = true;
                    }
                    mInternal.maxMasters = (short)Convert.ToInt32(ctrl.Text);
                    break;
                case "tb_maxInfoFrames":
                    if (mInternal.maxInfoFrames != (short)Convert.ToInt32(ctrl.Text))
                    {
                        needSave = true;
                    }
                    mInternal.maxInfoFrames = (short)Convert.ToInt32(ctrl.Text);
                    break;
                case "tb_mac":
                    // The MAC address is kept as a full int, with no narrowing cast like the other
                    // numeric fields.
                    if (mInternal.macAddress != Convert.ToInt32(ctrl.Text))
                    {
                        needSave = true;
                    }
                    mInternal.macAddress = Convert.ToInt32(ctrl.Text);
                    break;
                case "cb_baudrate":
                    ComboBox cmb = (ComboBox)ctrl;
                    // The baud rate is stored as the combo's SelectedIndex, not as a rate value.
                    if (mInternal.baudRate != (short)cmb.SelectedIndex)
                    {
                        needSave = true;
                    }
                    mInternal.baudRate = (short)cmb.SelectedIndex;
                    break;
                #endregion
                #region COM about Pelvitia
                case "tb_pwd":
                    if (mInternal.password != ctrl.Text)
                    {
                        needSave = true;
                    }
                    mInternal.password = ctrl.Text;
                    break;
                #endregion
                #region Network Interface
                case "rb_IP":
                    RadioButton networkChoiceIP = (RadioButton)ctrl;
                    // media true means IP. The rb_MSTP case below stores the inverse of its own
                    // checked state, so either radio button can set the same flag.
                    if (mInternal.media != networkChoiceIP.Checked)
                    {
                        needSave = true;
                    }
                    mInternal.media = networkChoiceIP.Checked;
                    break;
                case "rb_MSTP":
                    RadioButton networkChoice = (RadioButton)ctrl;
                    if (mInternal.media != !networkChoice.Checked)
                    {
                        needSave = true;
                    }
                    mInternal.media = !networkChoice.Checked;
                    break;
                #endregion
                // -------------------- BACnet
                #region BACnet
                case "tb_devInstance":
                    // The device instance comes straight from the text box as an int, with no
                    // range check here.
                    if (mInternal.devInstance != Convert.ToInt32(ctrl.Text))
                    {
                        needSave = true;
                    }
                    mInternal.devInstance = Convert.ToInt32(ctrl.Text);
                    break;
                #region BBMD
                case "cb_networkRole":
                    ComboBox cmbNR = (ComboBox)ctrl;
                    // Combo index 2 sets the BBMD flag, index 1 sets the foreign device flag, and
                    // any other index clears both. The two flags are never both true after this
                    // switch.
                    if (cmbNR.SelectedIndex == 2) { //BBMD
                        if (!mInternal.isBBMD || mInternal.foreignDevice) { needSave = true; }
                        mInternal.isBBMD = true;
                        mInternal.foreignDevice = false;
                    }
                    else if (cmbNR.SelectedIndex == 1)
                    { //Foreign device
                        if (mInternal.isBBMD || !mInternal.foreignDevice) { needSave = true; }
                        mInternal.isBBMD = false;
                        mInternal.foreignDevice = true;
                    }
                    else
                    {
                        if (mInternal.isBBMD || mInternal.foreignDevice) { needSave = true; }
                        mInternal.isBBMD = false;
                        mInternal.foreignDevice = false;
                    }
                    break;
                case "dgv_bdt":
                    DataGridView dgv = (DataGridView)ctrl;
                    // BDT grid edits are pushed to the model but do not set needSave on this path.
                    mInternal.UpdateBDTValues(dgv);
                    break;
                #endregion
                #endregion
                #region BACnet about Object Name
                case "cb_maxNameLength":
                    // The selected combo index is converted to a length through
                    // GetStringLengthFromMode. A changed length also forces a grid refresh,
                    // because object names can be truncated.
                    int intValue = JalvirixBACnet.GetStringLengthFromMode((BACnetNameSizeMode)((ComboBox)ctrl).SelectedIndex);
                    if (intValue != mInternal.maxBacNameLength) { needSave = true; refreshSignals = true; }
                    mInternal.maxBacNameLength = intValue;
                    // Names are truncated on every selection, even when the length did not change.
                    mInternal.TruncateObjectsName();
                    break;
                #endregion
            }

            // Save and refresh notifications are raised after the switch, once per event at most.
            if (needSave) { UpdateNeedSave(sender, e); }
            if (refreshSignals) { UpdateSignalsGridView("", e); }
        }

        /// <summary>
        /// Opens the multistate text dialog on copies of the state and MAP tables. A null result
        /// from the dialog is treated as cancel for that table. Deleted state rows are removed from
        /// the objects before the state counts are updated, and the grid is refreshed whether or
        /// not anything changed.
        /// </summary>
        private void ManageMultistateValues(object sender, EventArgs e)
        {
            List<MultiStatesConfigObject> tempMultiStateValues = mInternal._multiStateValues.ToList();
            List<BACnetMAPState> tempMapStateValues = mInternal._MAPTables.ToList();
            using (frmMultiStateText frm = new frmMultiStateText(tempMultiStateValues, tempMapStateValues))
            {
                bacObjectsForRestore = mInternal._bacObjects.ToList();
                frm.ShowDialog();
                if (frm.multiStateTables != null)
                {
                    mInternal._multiStateValues = frm.multiStateTables;
                    UpdateNeedSave(sender, e);
                    if (frm.deletedRows.Count > 0)
                    {
                        // false selects the multistate path of DeleteStateIndex.
                        // ManageBinaryValues passes true for its own rows.
                        mInternal.DeleteStateIndex(frm.deletedRows, false);
                    }
                    mInternal.UpdateNumOfStates();
                }

                // The MAP tables are checked on their own, so either table can be accepted while
                // the other is cancelled.
                if (frm.mapStateTables != null)
                {
                    mInternal._MAPTables = frm.mapStateTables;
                    UpdateNeedSave(sender, e);
                }
            }
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Binary counterpart of ManageMultistateValues. It follows the same copy,
        /// accept-on-non-null and delete-then-refresh steps, with no state-count update afterward.
        /// </summary>
        private void ManageBinaryValues(object sender, EventArgs e)
        {
            List<BinaryStatesConfigObject> tempMultiStateValues = mInternal._binaryStateValues.ToList();
            using (frmBinaryStateText frm = new frmBinaryStateText(tempMultiStateValues))
            {
                bacObjectsForRestore = mInternal._bacObjects.ToList();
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

        /// <summary>
        /// The dialog gets the live notification-class list. To make cancel possible, each entry's
        /// destination list is copied into ncResume first, and that copy is put back when the
        /// dialog returns null.
        /// </summary>
        private void ManageNotificationClass(object sender, EventArgs e)
        {
            List<NotificationClassObject> ncResume = new List<NotificationClassObject>(mInternal._NCList.ToList());

            for (int i = 0; i < ncResume.Count; i++) {
                NotificationClassObject ncTemp = ncResume[i];
                // Each entry gets a new destination list, so edits the dialog makes to the live
                // lists do not reach the saved copy.
                ncTemp.bacDestinationArray = new List<BACnetDestination>(mInternal._NCList[i].bacDestinationArray.ToList());
                ncResume[i] = ncTemp;
            }

            using (frmNC frm = new frmNC(mInternal._NCList, mInternal.maxBacNameLength))
            {
                frm.ShowDialog();
                if (frm._ncList != null)
                {
                    mInternal._NCList = frm._ncList;
                    // Indexes are renumbered after the list is accepted and before deleted classes
                    // are processed.
                    mInternal.UpdateAllNCIndexes();
                    if (frm.deletedNC.Count > 0)
                    {
                        mInternal.DeleteNCIdx(frm.deletedNC);
                    }
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._NCList = ncResume;
                }
            }
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// The dialog receives the live calendar list. On accept, only the save flag is raised and
        /// _calendars keeps the list that was passed in; on cancel, a shallow copy taken beforehand
        /// is restored.
        /// </summary>
        private void ManageCalendars(object sender, EventArgs e)
        {
            List<BACCalendar> calendarsResume = new List<BACCalendar>(mInternal._calendars.ToList());

            using (frmCalendars frm = new frmCalendars(mInternal._calendars, mInternal.maxBacNameLength))
            {
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.ShowDialog();
                if (frm._calendars != null)
                {
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._calendars = calendarsResume;
                }
            }
        }

        /// <summary>
        /// Same accept and cancel handling as the calendars. The dialog also receives the master
        /// object list and the calendars, so schedules can refer to them.
        /// </summary>
        private void ManageSchedulers(object sender, EventArgs e)
        {
            List<BACScheduler> schedulersResume = new List<BACScheduler>(mInternal._schedulers.ToList());

            using (frmSchedulers frm = new frmSchedulers(mInternal._schedulers, mInternal._bacObjects, mInternal._calendars, mInternal.maxBacNameLength))
            {
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.ShowDialog();
                if (frm._schedulers != null)
                {
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._schedulers = schedulersResume;
                }
            }
        }

        /// <summary>
        /// Unlike the calendar and scheduler handlers, an accepted dialog's result list is assigned
        /// to _trendLogs explicitly.
        /// </summary>
        private void ManageTrendLogs(object sender, EventArgs e)
        {
            List<BACTrendLog> trendLogResume = new List<BACTrendLog>(mInternal._trendLogs.ToList());

            using (frmTrendLogs frm = new frmTrendLogs(mInternal._trendLogs, mInternal._bacObjects, mInternal.maxBacNameLength))
            {
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.ShowDialog();
                if (frm._trendLogsArray != null)
                {
                    mInternal._trendLogs = frm._trendLogsArray;
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._trendLogs = trendLogResume;
                }
            }
        }

        /// <summary>
        /// Read-only view of the BACnet model. Nothing is saved or refreshed afterward.
        /// </summary>
        private void ShowObjectsInfo(object sender, EventArgs e)
        {
            using (frmObjectsInfo frm = new frmObjectsInfo(mInternal))
            {
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Handles the two general Pelvitia settings. Only a real change sets needSave.
        /// </summary>
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control ctrl = (Control)sender;
            bool needSave = false;

            switch (ctrl.Name)
            {
                #region External common
                case "nb_sourceNumber":
                    NumericUpDown nb = (NumericUpDown)ctrl;
                    // The NumericUpDown value is truncated to int when stored.
                    if (mExternal.sourceUnitNumber != (int)nb.Value)
                    {
                        needSave = true;
                    }
                    mExternal.sourceUnitNumber = (int)nb.Value;
                    break;
                case "cb_tempMode":
                    ComboBox cb = (ComboBox)ctrl;
                    // Combo index 0 stores false and any other index stores true for
                    // temperatureCelsius.
                    if (mExternal.temperatureCelsius != Convert.ToBoolean(cb.SelectedIndex))
                    {
                        needSave = true;
                    }
                    mExternal.temperatureCelsius = Convert.ToBoolean(cb.SelectedIndex);
                    // Units are re-mapped on every selection, even when the mode did not change,
                    // followed by a grid refresh.
                    ModifyUnitsInSignals(mExternal.temperatureCelsius);
                    break;
                    #endregion
            }
            if (needSave) { UpdateNeedSave(sender, e); }
        }

        /// <summary>
        /// Switches temperature units on BACnet objects only. Index 64 becomes 62
        /// ("degrees_Celsius") when switching to Celsius, and 62 becomes 64 ("degrees_Fahrenheit")
        /// otherwise. All other unit indexes are left alone.
        /// </summary>
        private void ModifyUnitsInSignals(bool changeToCelsius)
        {
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if (mInternal._bacObjects[i].units.index == 64 && changeToCelsius)
                {
                    BACUnits bacUnits = new BACUnits();
                    bacUnits.index = 62;
                    bacUnits.description = "degrees_Celsius";

                    BACNetSrvObject tempBacObject = mInternal._bacObjects[i];
                    tempBacObject.units = bacUnits;
                    mInternal._bacObjects[i] = tempBacObject;
                }
                else if (mInternal._bacObjects[i].units.index == 62 && !changeToCelsius)
                {
                    BACUnits bacUnits = new BACUnits();
                    bacUnits.index = 64;
                    bacUnits.description = "degrees_Fahrenheit";

                    BACNetSrvObject tempBacObject = mInternal._bacObjects[i];
                    tempBacObject.units = bacUnits;
                    mInternal._bacObjects[i] = tempBacObject;
                }
            }

            // The grid is refreshed even if no object changed.
            UpdateSignalsGridView("", new EventArgs());
        }
        
        private void ModifyUnit(object sender, UnitModifiedEventArgs e)
        {
            // The unit list from the event replaces the model's list before renaming, so the new
            // refrigerant and unit numbers are used.
            mExternal._airUnits = e.airUnits;
            ModifyThisUnitSignals(e.unitIndex);
            UpdateSignalsGridView("", e);
        }

        private void ModifyUnitType(object sender, UnitModifiedEventArgs e)
        {
            // The new unit type must be in place before ChangeUnitType runs, because that method
            // reads isIndoor to choose the block size.
            mExternal._airUnits = e.airUnits;
            ChangeUnitType(e.unitIndex);
            UpdateSignalsGridView("", e);
        }

        private void UpdateUnits(object sender, EventArgs e)
        {
            // The sender must be the full List<AirUnit>. It replaces the model's list without
            // touching any signals.
            List<AirUnit> u = (List<AirUnit>)sender;
            mExternal._airUnits = u;
            UpdateSignalsGridView("", e);
        }
        /// <summary>
        /// Renames every BACnet object tied to the unit. fjo.configID is used as an index into
        /// _bacObjects, which relies on configID matching list position.
        /// </summary>
        private void ModifyThisUnitSignals(int unitIndex)
        {
            List<FJObject> listSignals = mExternal._fjObjects.Where(x => x.airUnitID == unitIndex).ToList();
            foreach (FJObject fjo in listSignals)
            {
                mInternal._bacObjects[fjo.configID] = ModifyThisObjectName(mInternal._bacObjects[fjo.configID], mExternal._airUnits[unitIndex]);
            }
        }

        private void ChangeUnitType(int unitIndex)
        {
            // Borrar todos los objetos (En orden descendente para CambiarType!)
            List<FJObject> listSignals = mExternal._fjObjects.Where(x => x.airUnitID == unitIndex).ToList().OrderByDescending(x => x.configID).ToList();

            // Deletion runs from the highest configID down, so each DeleteObject renumbering only
            // shifts entries that were already removed. The last element is the unit's lowest
            // configID, where the new block will start. A unit with no signals makes this index -1
            // and throws.
            int firstSignalIndex = listSignals[listSignals.Count - 1].configID;

            foreach (FJObject fjo in listSignals)
            {
                // Each call removes one pair and renumbers everything above it.
                DeleteObject(fjo.configID);
            }

            // IncrementIdxConfig is given firstSignalIndex - 1 and the new block size, 37 or 8
            // according to the unit's new type, to reserve config slots for the block.
            if(mExternal._airUnits[unitIndex].isIndoor) {
                mInternal.IncrementIdxConfig(firstSignalIndex - 1, COUNT_IU_SIGNALS);
                mExternal.IncrementIdxConfig(firstSignalIndex - 1, COUNT_IU_SIGNALS);
            }
            else
            {
                mInternal.IncrementIdxConfig(firstSignalIndex - 1, COUNT_OU_SIGNALS);
                mExternal.IncrementIdxConfig(firstSignalIndex - 1, COUNT_OU_SIGNALS);
            }

            // The new block is created at firstSignalIndex so the unit's signals stay in their old
            // place in the grid.
            if (mExternal._airUnits[unitIndex].isIndoor){
                // Crear un Objeto en esos nuevos indices
                CreateIndoorSignals(mExternal._airUnits[unitIndex], firstSignalIndex);
            }
            else
            {
                CreateOutdoorSignals(mExternal._airUnits[unitIndex], firstSignalIndex);
            }

            // Reordenar los indices de configId (para mantener mismo codigo que el xbl)
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
            // Both lists are sorted by configID so list position matches configID again after the
            // insert.
            mExternal._fjObjects = mExternal._fjObjects.OrderBy(o => o.configID).ToList();
        }

        /// <summary>
        /// Rebuilds the prefix and numbers of an object name from the unit and keeps the rest.
        /// Example: "IU_01_02_SetTemp_Status" for refrigerant 3, unit 4 becomes
        /// "IU_03_04_SetTemp_Status". Names shorter than three characters throw in Substring.
        /// </summary>
        private BACNetSrvObject ModifyThisObjectName(BACNetSrvObject bacObject, AirUnit airUnit)
        {
            BACNetSrvObject tempBacObject = bacObject;
            // "00" pads to at least two digits. A value of 123 is written as "123", which makes
            // the prefix longer.
            string nameEnd = bacObject.name.Substring(0, 3) + 
                            airUnit.refrigID.ToString("00") + 
                            "_" + 
                            airUnit.unitID.ToString("00");
            string[] idxFirstNameSplit = bacObject.name.Split('_');
            string newName = nameEnd;
            // Split segments 0 to 2 are the old prefix and numbers, so copying starts at segment
            // 3.
            for (int i = 3; i < idxFirstNameSplit.Length; i++)
            {
                newName = newName + "_" + idxFirstNameSplit[i];
            }

            tempBacObject.name = newName;
            return tempBacObject;
        }

        private void AddUnit(object sender, EventArgs e)
        {
            // The sender carries the new unit. Its block is appended at the end of both lists.
            AirUnit u = (AirUnit)sender;
            if (u.isIndoor) { CreateIndoorSignals(u); }
            else { CreateOutdoorSignals(u); }
            UpdateSignalsGridView("", e);
        }

        private void RemoveUnit(object sender, EventArgs e)
        {
            // The sender is the removed unit's index in _airUnits. Its signals are deleted from
            // the highest configID down, for the same reason as in ChangeUnitType.
            int idxDeleted = (int)sender;
            List<FJObject> listSignals = mExternal._fjObjects.Where(x => x.airUnitID == idxDeleted).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (FJObject fjo in listSignals)
            {
                DeleteObject(fjo.configID);
            }
            for (int i = 0; i < mExternal._fjObjects.Count; i++)
            {
                FJObject temp = mExternal._fjObjects[i];
                // Signals of later units shift down by one. Example: after removing unit 1,
                // signals of units 2 and 3 point to units 1 and 2.
                if (temp.airUnitID > idxDeleted)
                {
                    temp.airUnitID -= 1;
                }
                mExternal._fjObjects[i] = temp;
            }
            UpdateSignalsGridView("", e);
        }

        private void InitializeUnits(object sender, EventArgs e)
        {
            // Replaces the unit list, deletes every signal tied to a unit (airUnitID other than
            // -1), then creates a fresh block per unit in list order. Objects with airUnitID -1
            // are kept.
            List<AirUnit> u = (List<AirUnit>)sender;
            mExternal._airUnits = u;
            List<FJObject> listSignals = mExternal._fjObjects.Where(x => x.airUnitID != -1).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (FJObject fjo in listSignals)
            {
                DeleteObject(fjo.configID);
            }
            foreach (AirUnit airU in mExternal._airUnits)
            {
                if (airU.isIndoor) { CreateIndoorSignals(airU); }
                else { CreateOutdoorSignals(airU); }
            }

            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Creates the 37 paired objects for an indoor unit. With configID -1 the block is
        /// appended, using the current list Count for each object. Otherwise it fills configID to
        /// configID + 36, which ChangeUnitType has reserved. The temperature unit index (62 or 64,
        /// as in ModifyUnitsInSignals) is passed only to the analog objects; all others pass -1.
        /// </summary>
        private void CreateIndoorSignals(AirUnit newUnit, int configID = -1)
        {
            int mapIndex;
            if (mExternal.temperatureCelsius) { mapIndex = 62; }
            else { mapIndex = 64; }
            int newIndex;

            if (configID == -1)
            {
                // newIndex is the unit's position among indoor units of _airUnits with matching
                // numbers, or -1 if none matches. Every Pelvitia object of the block points there.
                newIndex = mExternal._airUnits.FindIndex(x => x.refrigID == newUnit.refrigID && x.unitID == newUnit.unitID && x.isIndoor == true); // Equal to the new Object ConfIndex
                // Count is read again at each call, so each new object gets the next number as
                // long as every call adds exactly one entry. The last argument comes from
                // GetFixedBacInstance.
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Exists_Status", BACNetType.BI, true, -1, 3, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(10, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Operation_Setting", BACNetType.BO, true, -1, 1, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(10, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Operation_Status", BACNetType.BI, true, -1, 1, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(11, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_OperationMode_Setting", BACNetType.MO, true, -1, 1, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(10, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_OperationMode_Status", BACNetType.MI, true, -1, 1, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(10, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_FanSpeed_Setting", BACNetType.MO, true, -1, 0, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(11, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_FanSpeed_Status", BACNetType.MI, true, -1, 0, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(11, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AirFlowDirVT_Setting", BACNetType.MO, true, -1, 3, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(12, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AirFlowDirVT_Status", BACNetType.MI, true, -1, 3, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(12, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AirFlowDirHZ_Setting", BACNetType.MO, true, -1, 4, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(13, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AirFlowDirHZ_Status", BACNetType.MI, true, -1, 4, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(13, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_SetTemp_Setting", BACNetType.AO, true, mapIndex, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(10, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_SetTemp_Status", BACNetType.AI, true, mapIndex, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(10, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_SpaceTemp_Status", BACNetType.AI, true, mapIndex, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(11, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_RC_Prohibit_Setting", BACNetType.MO, true, -1, 2, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(14, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_RC_Prohibit_Status", BACNetType.MI, true, -1, 2, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(14, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ThermostatOFF_Setting", BACNetType.BO, true, -1, 7, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(11, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ThermostatOFF_Status", BACNetType.BI, true, -1, 7, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(12, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Reset_Filter_Setting", BACNetType.BO, true, -1, 6, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(12, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_FilterSign_Status", BACNetType.BI, true, -1, 5, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(13, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Emergency_Status", BACNetType.BI, true, -1, 8, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(14, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Error_Status", BACNetType.BI, true, -1, 9, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(15, newUnit.refrigID, newUnit.unitID));
                // ErrorCode_Status is the only indoor object given the extra trailing argument
                // 239.
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ErrorCode_Status", BACNetType.MI, true, -1, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(15, newUnit.refrigID, newUnit.unitID), 239);
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_TempLimValid_Setting", BACNetType.BO, true, -1, 4, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(13, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_TempLimValid_Status", BACNetType.BI, true, -1, 4, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(16, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AutoTempLoLim_Setting", BACNetType.AO, true, mapIndex, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(11, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AutoTempLoLim_Status", BACNetType.AI, true, mapIndex, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(12, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AutoTempHiLim_Setting", BACNetType.AO, true, mapIndex, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(12, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AutoTempHiLim_Status", BACNetType.AI, true, mapIndex, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(13, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CoolTempLoLim_Setting", BACNetType.AO, true, mapIndex, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(13, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CoolTempLoLim_Status", BACNetType.AI, true, mapIndex, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(14, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CoolTempHiLim_Setting", BACNetType.AO, true, mapIndex, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(14, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CoolTempHiLim_Status", BACNetType.AI, true, mapIndex, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(15, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_HeatTempLoLim_Setting", BACNetType.AO, true, mapIndex, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(15, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_HeatTempLoLim_Status", BACNetType.AI, true, mapIndex, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(16, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_HeatTempHiLim_Setting", BACNetType.AO, true, mapIndex, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(16, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_HeatTempHiLim_Status", BACNetType.AI, true, mapIndex, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(17, newUnit.refrigID, newUnit.unitID));
                // The counter is raised once per block by the block size, rather than per created
                // object.
                mInternal.objectsCount += COUNT_IU_SIGNALS;

                // External Protocol
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 0); //IU_R_U_Exists_Status
                // The seventh argument is true for the "_Status" entries and false for the
                // "_Setting" entries. The last argument is the signal index, 0 to 36, in the same
                // order as the BACnet calls above.
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 1); //IU_R_U_Operation_Setting
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 2); //IU_R_U_Operation_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 3); //IU_R_U_OperationMode_Setting
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 4); //IU_R_U_OperationMode_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 5); //IU_R_U_FanSpeed_Setting
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 6); //IU_R_U_FanSpeed_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 7); //IU_R_U_AirFlowDirVT_Setting
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 8); //IU_R_U_AirFlowDirVT_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 9); //IU_R_U_AirFlowDirHZ_Setting
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 10); //IU_R_U_AirFlowDirHZ_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 11); //IU_R_U_SetTemp_Setting
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 12); //IU_R_U_SetTemp_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 13); //IU_R_U_SpaceTemp_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 14); //IU_R_U_RC_Prohibit_Setting
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 15); //IU_R_U_RC_Prohibit_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 16); //IU_R_U_ThermostatOFF_Setting
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 17); //IU_R_U_ThermostatOFF_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 18); //IU_R_U_Reset_Filter_Setting
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 19); //IU_R_U_FilterSign_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, MAX_LENGTH_PWD); //IU_R_U_Emergency_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 21); //IU_R_U_Error_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 22); //IU_R_U_ErrorCode_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 23); //IU_R_U_TempLimValid_Setting
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, MAX_LENGTH_STATETEXT); //IU_R_U_TempLimValid_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 25); //IU_R_U_AutoTempLoLim_Setting
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 26); //IU_R_U_AutoTempLoLim_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 27); //IU_R_U_AutoTempHiLim_Setting
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 28); //IU_R_U_AutoTempHiLim_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 29); //IU_R_U_CoolTempLoLim_Setting
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 30); //IU_R_U_CoolTempLoLim_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 31); //IU_R_U_CoolTempHiLim_Setting
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, MAX_LENGTH_STRING); //IU_R_U_CoolTempHiLim_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 33); //IU_R_U_HeatTempLoLim_Setting
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 34); //IU_R_U_HeatTempLoLim_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 35); //IU_R_U_HeatTempHiLim_Setting
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 36); //IU_R_U_HeatTempHiLim_Status
                // Keeps mExternal.objectsCount matched with the 37 Pelvitia objects just added.
                mExternal.objectsCount += COUNT_IU_SIGNALS;
            }
            else
            {
                // Insert variant, with the same unit lookup. Each object's number is configID plus
                // its signal index, so the block occupies a contiguous range.
                newIndex = mExternal._airUnits.FindIndex(x => x.refrigID == newUnit.refrigID && x.unitID == newUnit.unitID && x.isIndoor == true); // Equal to the new Object ConfIndex
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Exists_Status", BACNetType.BI, true, -1, 3, -1, "", configID, configID, false, true, GetFixedBacInstance(10, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Operation_Setting", BACNetType.BO, true, -1, 1, -1, "", configID + 1, configID + 1, false, true, GetFixedBacInstance(10, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Operation_Status", BACNetType.BI, true, -1, 1, -1, "", configID + 2, configID + 2, false, true, GetFixedBacInstance(11, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_OperationMode_Setting", BACNetType.MO, true, -1, 1, -1, "", configID + 3, configID + 3, false, true, GetFixedBacInstance(10, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_OperationMode_Status", BACNetType.MI, true, -1, 1, -1, "", configID + 4, configID + 4, false, true, GetFixedBacInstance(10, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_FanSpeed_Setting", BACNetType.MO, true, -1, 0, -1, "", configID + 5, configID + 5, false, true, GetFixedBacInstance(11, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_FanSpeed_Status", BACNetType.MI, true, -1, 0, -1, "", configID + 6, configID + 6, false, true, GetFixedBacInstance(11, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AirFlowDirVT_Setting", BACNetType.MO, true, -1, 3, -1, "", configID + 7, configID + 7, false, true, GetFixedBacInstance(12, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AirFlowDirVT_Status", BACNetType.MI, true, -1, 3, -1, "", configID + 8, configID + 8, false, true, GetFixedBacInstance(12, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AirFlowDirHZ_Setting", BACNetType.MO, true, -1, 4, -1, "", configID + 9, configID + 9, false, true, GetFixedBacInstance(13, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AirFlowDirHZ_Status", BACNetType.MI, true, -1, 4, -1, "", configID + 10, configID + 10, false, true, GetFixedBacInstance(13, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_SetTemp_Setting", BACNetType.AO, true, mapIndex, 255, -1, "", configID + 11, configID + 11, false, true, GetFixedBacInstance(10, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_SetTemp_Status", BACNetType.AI, true, mapIndex, 255, -1, "", configID + 12, configID + 12, false, true, GetFixedBacInstance(10, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_SpaceTemp_Status", BACNetType.AI, true, mapIndex, 255, -1, "", configID + 13, configID + 13, false, true, GetFixedBacInstance(11, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_RC_Prohibit_Setting", BACNetType.MO, true, -1, 2, -1, "", configID + 14, configID + 14, false, true, GetFixedBacInstance(14, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_RC_Prohibit_Status", BACNetType.MI, true, -1, 2, -1, "", configID + 15, configID + 15, false, true, GetFixedBacInstance(14, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ThermostatOFF_Setting", BACNetType.BO, true, -1, 7, -1, "", configID + 16, configID + 16, false, true, GetFixedBacInstance(11, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ThermostatOFF_Status", BACNetType.BI, true, -1, 7, -1, "", configID + 17, configID + 17, false, true, GetFixedBacInstance(12, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Reset_Filter_Setting", BACNetType.BO, true, -1, 6, -1, "", configID + 18, configID + 18, false, true, GetFixedBacInstance(12, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_FilterSign_Status", BACNetType.BI, true, -1, 5, -1, "", configID + 19, configID + 19, false, true, GetFixedBacInstance(13, newUnit.refrigID, newUnit.unitID));
                // The offset here is the constant MAX_LENGTH_PWD (20), the slot between offsets 19
                // and 21.
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Emergency_Status", BACNetType.BI, true, -1, 8, -1, "", configID + MAX_LENGTH_PWD, configID + MAX_LENGTH_PWD, false, true, GetFixedBacInstance(14, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Error_Status", BACNetType.BI, true, -1, 9, -1, "", configID + 21, configID + 21, false, true, GetFixedBacInstance(15, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ErrorCode_Status", BACNetType.MI, true, -1, 255, -1, "", configID + 22, configID + 22, false, true, GetFixedBacInstance(15, newUnit.refrigID, newUnit.unitID), 239);
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_TempLimValid_Setting", BACNetType.BO, true, -1, 4, -1, "", configID + 23, configID + 23, false, true, GetFixedBacInstance(13, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_TempLimValid_Status", BACNetType.BI, true, -1, 4, -1, "", configID + MAX_LENGTH_STATETEXT, configID + MAX_LENGTH_STATETEXT, false, true, GetFixedBacInstance(16, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AutoTempLoLim_Setting", BACNetType.AO, true, mapIndex, 255, -1, "", configID + 25, configID + 25, false, true, GetFixedBacInstance(11, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AutoTempLoLim_Status", BACNetType.AI, true, mapIndex, 255, -1, "", configID + 26, configID + 26, false, true, GetFixedBacInstance(12, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AutoTempHiLim_Setting", BACNetType.AO, true, mapIndex, 255, -1, "", configID + 27, configID + 27, false, true, GetFixedBacInstance(12, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AutoTempHiLim_Status", BACNetType.AI, true, mapIndex, 255, -1, "", configID + 28, configID + 28, false, true, GetFixedBacInstance(13, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CoolTempLoLim_Setting", BACNetType.AO, true, mapIndex, 255, -1, "", configID + 29, configID + 29, false, true, GetFixedBacInstance(13, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CoolTempLoLim_Status", BACNetType.AI, true, mapIndex, 255, -1, "", configID + 30, configID + 30, false, true, GetFixedBacInstance(14, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CoolTempHiLim_Setting", BACNetType.AO, true, mapIndex, 255, -1, "", configID + 31, configID + 31, false, true, GetFixedBacInstance(14, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CoolTempHiLim_Status", BACNetType.AI, true, mapIndex, 255, -1, "", configID + MAX_LENGTH_STRING, configID + MAX_LENGTH_STRING, false, true, GetFixedBacInstance(15, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_HeatTempLoLim_Setting", BACNetType.AO, true, mapIndex, 255, -1, "", configID + 33, configID + 33, false, true, GetFixedBacInstance(15, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_HeatTempLoLim_Status", BACNetType.AI, true, mapIndex, 255, -1, "", configID + 34, configID + 34, false, true, GetFixedBacInstance(16, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_HeatTempHiLim_Setting", BACNetType.AO, true, mapIndex, 255, -1, "", configID + 35, configID + 35, false, true, GetFixedBacInstance(16, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_HeatTempHiLim_Status", BACNetType.AI, true, mapIndex, 255, -1, "", configID + 36, configID + 36, false, true, GetFixedBacInstance(17, newUnit.refrigID, newUnit.unitID));
                mInternal.objectsCount += COUNT_IU_SIGNALS;

                // External Protocol
                mExternal.CreatePelvitiaObject(configID, configID, newIndex, false, true, true, 0); //IU_R_U_Exists_Status
                // Pelvitia objects take the same configID offsets as their BACnet partners, so
                // pairs share a position after the sort in ChangeUnitType.
                mExternal.CreatePelvitiaObject(configID + 1, configID + 1, newIndex, false, true, false, 1); //IU_R_U_Operation_Setting
                mExternal.CreatePelvitiaObject(configID + 2, configID + 2, newIndex, false, true, true, 2); //IU_R_U_Operation_Status
                mExternal.CreatePelvitiaObject(configID + 3, configID + 3, newIndex, false, true, false, 3); //IU_R_U_OperationMode_Setting
                mExternal.CreatePelvitiaObject(configID + 4, configID + 4, newIndex, false, true, true, 4); //IU_R_U_OperationMode_Status
                mExternal.CreatePelvitiaObject(configID + 5, configID + 5, newIndex, false, true, false, 5); //IU_R_U_FanSpeed_Setting
                mExternal.CreatePelvitiaObject(configID + 6, configID + 6, newIndex, false, true, true, 6); //IU_R_U_FanSpeed_Status
                mExternal.CreatePelvitiaObject(configID + 7, configID + 7, newIndex, false, true, false, 7); //IU_R_U_AirFlowDirVT_Setting
                mExternal.CreatePelvitiaObject(configID + 8, configID + 8, newIndex, false, true, true, 8); //IU_R_U_AirFlowDirVT_Status
                mExternal.CreatePelvitiaObject(configID + 9, configID + 9, newIndex, false, true, false, 9); //IU_R_U_AirFlowDirHZ_Setting
                mExternal.CreatePelvitiaObject(configID + 10, configID + 10, newIndex, false, true, true, 10); //IU_R_U_AirFlowDirHZ_Status
                mExternal.CreatePelvitiaObject(configID + 11, configID + 11, newIndex, false, true, false, 11); //IU_R_U_SetTemp_Setting
                mExternal.CreatePelvitiaObject(configID + 12, configID + 12, newIndex, false, true, true, 12); //IU_R_U_SetTemp_Status
                mExternal.CreatePelvitiaObject(configID + 13, configID + 13, newIndex, false, true, true, 13); //IU_R_U_SpaceTemp_Status
                mExternal.CreatePelvitiaObject(configID + 14, configID + 14, newIndex, false, true, false, 14); //IU_R_U_RC_Prohibit_Setting
                mExternal.CreatePelvitiaObject(configID + 15, configID + 15, newIndex, false, true, true, 15); //IU_R_U_RC_Prohibit_Status
                mExternal.CreatePelvitiaObject(configID + 16, configID + 16, newIndex, false, true, false, 16); //IU_R_U_ThermostatOFF_Setting
                mExternal.CreatePelvitiaObject(configID + 17, configID + 17, newIndex, false, true, true, 17); //IU_R_U_ThermostatOFF_Status
                mExternal.CreatePelvitiaObject(configID + 18, configID + 18, newIndex, false, true, false, 18); //IU_R_U_Reset_Filter_Setting
                mExternal.CreatePelvitiaObject(configID + 19, configID + 19, newIndex, false, true, true, 19); //IU_R_U_FilterSign_Status
                mExternal.CreatePelvitiaObject(configID + MAX_LENGTH_PWD, configID + MAX_LENGTH_PWD, newIndex, false, true, true, MAX_LENGTH_PWD); //IU_R_U_Emergency_Status
                mExternal.CreatePelvitiaObject(configID + 21, configID + 21, newIndex, false, true, true, 21); //IU_R_U_Error_Status
                mExternal.CreatePelvitiaObject(configID + 22, configID + 22, newIndex, false, true, true, 22); //IU_R_U_ErrorCode_Status
                mExternal.CreatePelvitiaObject(configID + 23, configID + 23, newIndex, false, true, false, 23); //IU_R_U_TempLimValid_Setting
                mExternal.CreatePelvitiaObject(configID + MAX_LENGTH_STATETEXT, configID + MAX_LENGTH_STATETEXT, newIndex, false, true, true, MAX_LENGTH_STATETEXT); //IU_R_U_TempLimValid_Status
                mExternal.CreatePelvitiaObject(configID + 25, configID + 25, newIndex, false, true, false, 25); //IU_R_U_AutoTempLoLim_Setting
                mExternal.CreatePelvitiaObject(configID + 26, configID + 26, newIndex, false, true, true, 26); //IU_R_U_AutoTempLoLim_Status
                mExternal.CreatePelvitiaObject(configID + 27, configID + 27, newIndex, false, true, false, 27); //IU_R_U_AutoTempHiLim_Setting
                mExternal.CreatePelvitiaObject(configID + 28, configID + 28, newIndex, false, true, true, 28); //IU_R_U_AutoTempHiLim_Status
                mExternal.CreatePelvitiaObject(configID + 29, configID + 29, newIndex, false, true, false, 29); //IU_R_U_CoolTempLoLim_Setting
                mExternal.CreatePelvitiaObject(configID + 30, configID + 30, newIndex, false, true, true, 30); //IU_R_U_CoolTempLoLim_Status
                mExternal.CreatePelvitiaObject(configID + 31, configID + 31, newIndex, false, true, false, 31); //IU_R_U_CoolTempHiLim_Setting
                mExternal.CreatePelvitiaObject(configID + MAX_LENGTH_STRING, configID + MAX_LENGTH_STRING, newIndex, false, true, true, MAX_LENGTH_STRING); //IU_R_U_CoolTempHiLim_Status
                mExternal.CreatePelvitiaObject(configID + 33, configID + 33, newIndex, false, true, false, 33); //IU_R_U_HeatTempLoLim_Setting
                mExternal.CreatePelvitiaObject(configID + 34, configID + 34, newIndex, false, true, true, 34); //IU_R_U_HeatTempLoLim_Status
                mExternal.CreatePelvitiaObject(configID + 35, configID + 35, newIndex, false, true, false, 35); //IU_R_U_HeatTempHiLim_Setting
                mExternal.CreatePelvitiaObject(configID + 36, configID + 36, newIndex, false, true, true, 36); //IU_R_U_HeatTempHiLim_Status
                mExternal.objectsCount += COUNT_IU_SIGNALS;
            }


        }

        /// <summary>
        /// Joins three numbers as decimal text: index, then refrigerant ID and unit ID padded to
        /// two digits. Example: (10, 1, 2) gives "100102", or 100102. Convert.ToInt32 throws
        /// OverflowException if the joined text goes beyond the int range.
        /// </summary>
        private int GetFixedBacInstance(int index, int refrigID, int unitID) {
            return Convert.ToInt32(index.ToString() + refrigID.ToString("00") + unitID.ToString("00"));
        }

        /// <summary>
        /// Outdoor counterpart of CreateIndoorSignals. It makes 8 pairs, with signal indices 0 to 7
        /// and the same append or insert choice based on configID. No temperature index is passed.
        /// </summary>
        private void CreateOutdoorSignals(AirUnit newUnit, int configID = -1)
        {
            int newIndex;
            if (configID == -1)
            {
                // Only units with isIndoor false are matched, so an indoor unit with the same
                // numbers is never picked.
                newIndex = mExternal._airUnits.FindIndex(x => x.refrigID == newUnit.refrigID && x.unitID == newUnit.unitID && !x.isIndoor);
                mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CapacitySave_Setting", BACNetType.MO, true, -1, 5, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(MAX_LENGTH_STRING, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CapacitySave_Status", BACNetType.MI, true, -1, 5, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(MAX_LENGTH_STRING, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ForcedOff_Setting", BACNetType.BO, true, -1, 7, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(30, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ForcedOff_Status", BACNetType.BI, true, -1, 7, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(31, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_LowNoiseOp_Setting", BACNetType.MO, true, -1, 7, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(30, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_LowNoiseOp_Status", BACNetType.MI, true, -1, 6, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(33, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Error_Status", BACNetType.BI, true, -1, 9, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(30, newUnit.refrigID, newUnit.unitID));
                // As in the indoor block, the ErrorCode object gets the extra argument 239.
                mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ErrorCode_Status", BACNetType.MI, true, -1, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, true, GetFixedBacInstance(31, newUnit.refrigID, newUnit.unitID), 239);
                mInternal.objectsCount += COUNT_OU_SIGNALS;

                // External Protocol
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 0, false); //OU_R_U_CapacitySave_Setting
                // The trailing false is the extra argument that separates these calls from the
                // indoor ones. The Status/Setting pattern of the seventh argument is the same as
                // for indoor units.
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 1, false); //OU_R_U_CapacitySave_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 2, false); //OU_R_U_ForcedOff_Setting
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 3, false); //OU_R_U_ForcedOff_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, false, 4, false); //OU_R_U_LowNoiseOp_Setting
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 5, false); //OU_R_U_LowNoiseOp_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 6, false); //OU_R_U_Error_Status
                mExternal.CreatePelvitiaObject(mExternal._fjObjects.Count, mExternal._fjObjects.Count, newIndex, false, true, true, 7, false); //OU_R_U_ErrorCode_Status
                mExternal.objectsCount += 8;
            }
            else
            {
                // Insert variant. It fills configID to configID + 7.
                newIndex = mExternal._airUnits.FindIndex(x => x.refrigID == newUnit.refrigID && x.unitID == newUnit.unitID && !x.isIndoor);
                mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CapacitySave_Setting", BACNetType.MO, true, -1, 5, -1, "", configID, configID, false, true, GetFixedBacInstance(MAX_LENGTH_STRING, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CapacitySave_Status", BACNetType.MI, true, -1, 5, -1, "", configID + 1, configID + 1, false, true, GetFixedBacInstance(MAX_LENGTH_STRING, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ForcedOff_Setting", BACNetType.BO, true, -1, 7, -1, "", configID + 2, configID + 2, false, true, GetFixedBacInstance(30, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ForcedOff_Status", BACNetType.BI, true, -1, 7, -1, "", configID + 3, configID + 3, false, true, GetFixedBacInstance(31, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_LowNoiseOp_Setting", BACNetType.MO, true, -1, 7, -1, "", configID + 4, configID + 4, false, true, GetFixedBacInstance(30, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_LowNoiseOp_Status", BACNetType.MI, true, -1, 6, -1, "", configID + 5, configID + 5, false, true, GetFixedBacInstance(33, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Error_Status", BACNetType.BI, true, -1, 9, -1, "", configID + 6, configID + 6, false, true, GetFixedBacInstance(30, newUnit.refrigID, newUnit.unitID));
                mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ErrorCode_Status", BACNetType.MI, true, -1, 255, -1, "", configID + 7, configID + 7, false, true, GetFixedBacInstance(31, newUnit.refrigID, newUnit.unitID), 239);
                mInternal.objectsCount += COUNT_OU_SIGNALS;

                // External Protocol
                mExternal.CreatePelvitiaObject(configID, configID, newIndex, false, true, false, 0, false); //OU_R_U_CapacitySave_Setting
                mExternal.CreatePelvitiaObject(configID + 1, configID + 1, newIndex, false, true, true, 1, false); //OU_R_U_CapacitySave_Status
                mExternal.CreatePelvitiaObject(configID + 2, configID + 2, newIndex, false, true, false, 2, false); //OU_R_U_ForcedOff_Setting
                mExternal.CreatePelvitiaObject(configID + 3, configID + 3, newIndex, false, true, true, 3, false); //OU_R_U_ForcedOff_Status
                mExternal.CreatePelvitiaObject(configID + 4, configID + 4, newIndex, false, true, false, 4, false); //OU_R_U_LowNoiseOp_Setting
                mExternal.CreatePelvitiaObject(configID + 5, configID + 5, newIndex, false, true, true, 5, false); //OU_R_U_LowNoiseOp_Status
                mExternal.CreatePelvitiaObject(configID + 6, configID + 6, newIndex, false, true, true, 6, false); //OU_R_U_Error_Status
                mExternal.CreatePelvitiaObject(configID + 7, configID + 7, newIndex, false, true, true, 7, false); //OU_R_U_ErrorCode_Status
                mExternal.objectsCount += 8;
            }
        }

        /// <summary>
        /// Collects visible column indexes from both models. External indexes are offset by the
        /// internal column count, so they line up with the grid.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> listVisibles = new List<int>();
            int idxCols = 0;
            mInternal.GetVisibleColumns(listVisibles, idxCols);
            idxCols += mInternal.columnsCount;
            mExternal.GetVisibleColumns(listVisibles, idxCols);

            return listVisibles;
        }

        /// <summary>
        /// ConversionsEnabled returns false in this class, so this returns an empty list before any
        /// column is built.
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> columnList = new List<DataGridViewColumn>();
            if (!ConversionsEnabled()) { return columnList; }

            DataGridViewCell cellTemplate = new DataGridViewTextBoxCell();
            //HEADER CONVERSIONS
            DataGridViewTextButtonColumn conversionColumn = new DataGridViewTextButtonColumn();
            conversionColumn.Name = Properties.Resources.column_conversions;
            conversionColumn.ReadOnly = false;
            conversionColumn.Width = 80;
            conversionColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            conversionColumn.Visible = false;
            conversionColumn.CellTemplate = cellTemplate;
            conversionColumn.ToolTipText = Properties.Resources.column_conversionTooltip;
            columnList.Add(conversionColumn);

            return columnList;
        }

        /// <summary>
        /// Copies the BACnet settings into the internal form's controls. The MSTP radio button is
        /// hidden.
        /// </summary>
        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalBacnet frmInternalBACnet = (frmInternalBacnet)_form;

            frmInternalBACnet.rb_MSTP.Visible = false;

            frmInternalBACnet.tb_deviceName.Text = mInternal.devName;
            frmInternalBACnet.tb_pwd.Text = mInternal.password;
            frmInternalBACnet.tb_devInstance.Text = mInternal.devInstance.ToString();

            // A name length of 32 selects combo index 0, and any other length selects index 1.
            if (mInternal.maxBacNameLength == MAX_LENGTH_STRING) { frmInternalBACnet.cb_maxNameLength.SelectedIndex = 0; }
            else { frmInternalBACnet.cb_maxNameLength.SelectedIndex = 1; }

            frmInternalBACnet.tb_udpPort.Text = mInternal.udpPort.ToString();
            // The foreign device flag is checked first, so if both flags were set the combo would
            // show index 1.
            if (mInternal.foreignDevice) { frmInternalBACnet.cb_networkRole.SelectedIndex = 1; }
            else if (mInternal.isBBMD) { frmInternalBACnet.cb_networkRole.SelectedIndex = 2; }
            else { frmInternalBACnet.cb_networkRole.SelectedIndex = 0; }
            frmInternalBACnet.tb_bbmdIP.Text = mInternal.bbmdIP;
            frmInternalBACnet.tb_registrationTTL.Text = mInternal.registrationTTL.ToString();
            List<DataGridViewRow> bdtRows = mInternal.CreateBDTRows();
            // The BDT grid is cleared before rows are added, so reloading does not duplicate
            // entries.
            frmInternalBACnet.dgv_bdt.Rows.Clear();
            foreach (DataGridViewRow row in bdtRows)
            {
                frmInternalBACnet.dgv_bdt.Rows.Add(row);
            }

            frmInternalBACnet.tb_maxMasters.Text = mInternal.maxMasters.ToString();
            frmInternalBACnet.tb_maxInfoFrames.Text = mInternal.maxInfoFrames.ToString();
            frmInternalBACnet.tb_mac.Text = mInternal.macAddress.ToString();
            frmInternalBACnet.cb_baudrate.SelectedIndex = mInternal.baudRate;

            // media true shows the IP panel. Otherwise the MSTP panel is shown and moved to the IP
            // panel's position.
            if (mInternal.media)
            {
                frmInternalBACnet.rb_MSTP.Checked = false;
                frmInternalBACnet.rb_IP.Checked = true;
                frmInternalBACnet.p_IP.Visible = true;
                frmInternalBACnet.p_MSTP.Visible = false;
            }
            else
            {
                frmInternalBACnet.rb_MSTP.Checked = true;
                frmInternalBACnet.rb_IP.Checked = false;
                frmInternalBACnet.p_MSTP.Visible = true;
                frmInternalBACnet.p_IP.Visible = false;
                frmInternalBACnet.p_MSTP.Location = frmInternalBACnet.p_IP.Location;
            }
        }

        /// <summary>
        /// Copies the Pelvitia settings and air units into the external form. _mComm is passed as
        /// it stands, so it may still be null here.
        /// </summary>
        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalFJ frmExternalFJ = (frmExternalFJ)_form;
            frmExternalFJ.nb_sourceNumber.Value = mExternal.sourceUnitNumber;
            // Stores the flag as combo index 0 or 1, the inverse of the mapping in
            // UpdateInfoExternal.
            frmExternalFJ.cb_tempMode.SelectedIndex = Convert.ToInt32(mExternal.temperatureCelsius);

            frmExternalFJ.InitializeUnitsArray(mExternal._airUnits, mExternal.defAirUnit);
            frmExternalFJ.InitializeComms(_mComm);
            frmExternalFJ.DrawUnitsTreeView(-1);
        }

        /// <summary>
        /// Stores the comms object for later LoadExternalConfigOptions calls and gives the form the
        /// current indoor and outdoor unit limits.
        /// </summary>
        public override void InitializeComms(SelroTor commObject, Control _form)
        {
            frmExternalFJ frmExternalFJ = (frmExternalFJ)_form;
            _mComm = commObject;
            frmExternalFJ.InitializeComms(_mComm);
            frmExternalFJ.InitializeLicense(mExternal.maxIndoorUnits, mExternal.maxOutdoorUnits);
        }

        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        /// <summary>
        /// Hides the auto-name and auto-enumerate controls but still subscribes to their events,
        /// and shows the stored auto-name state on the hidden checkbox.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.b_enum.Visible = false;
            
            control.AutoBacNameEnabledChanged += new EventHandler(UpdateAutoBacName);
            control.AutoEnumBacInstance += new EventHandler(AutoEnumBacInstance);

            control.cb_autoBacName.Checked = mInternal.autoBacName;

            return control;
        }

        /// <summary>
        /// The sender must be the auto-name CheckBox. Its state is stored, applied to all names,
        /// and flagged for save.
        /// </summary>
        public void UpdateAutoBacName(object sender, EventArgs e)
        {
            CheckBox cb_autoBacName = (CheckBox)sender;
            mInternal.autoBacName = cb_autoBacName.Checked;
            if (cb_autoBacName.Checked)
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
            // The sender must be an AutoEnumStruct, which supplies the starting value and the
            // step.
            AutoEnumStruct tempStruct = (AutoEnumStruct)sender;
            mInternal.AutoEnumBACInstance(tempStruct.startIndex, tempStruct.increment);
            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Columns below columnsCount are checked by the BACnet model. Columns in the external
        /// range are passed to the Pelvitia model with their grid index. Any column beyond both
        /// ranges allows multi-change.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool isAllowed = true;
            if(columnIndex < mInternal.columnsCount)
            {
                isAllowed = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if(columnIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                isAllowed = mExternal.CheckColumnMultiselect(columnIndex);
            }
            return isAllowed;
        }

        /// <summary>
        /// objectID is used as a position in _fjObjects. The answer comes only from the Pelvitia
        /// device check.
        /// </summary>
        public override bool IsEnabledObject(int objectID)
        {
            if (mExternal.IsEnabledDevice(mExternal._fjObjects[objectID]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the BACnet model has a say. The Pelvitia side is not consulted.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex)) { return false; }
            return true;
        }

        /// <summary>
        /// Always true here: rows are fixed, because they come only from unit blocks.
        /// </summary>
        public override bool IsFixedRows() {
            return true;
        }

        /// <summary>
        /// Always false for this project type.
        /// </summary>
        public override bool ImportAvailable()
        {
            return false;
        }

        /// <summary>
        /// Always false here, which also keeps GetSpecificColumnHeaders empty.
        /// </summary>
        public override bool ConversionsEnabled()
        {
            return false;
        }

        /// <summary>
        /// Exposes the BACnet model object itself, so callers share its state.
        /// </summary>
        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        /// <summary>
        /// The BBMD entry is updated with the new address, and the method always returns true.
        /// </summary>
        public override bool ChangedIPDetected(string ip)
        {
            mInternal.UpdateBBMDIP(ip);
            return true;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                //Index length allowed since BW 1.1.1.0 AND MaxLength64 partial definition and MSTP
                if (new Version(connectedDevice.appVersion) <= new Version("1.1.1.0") && JalvirixBACnet.MaxLength64Available(this))
                {
                    return false;
                }
                else { return true; }
            }
            catch (Exception ex) { JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + ex.Message, 0); return true; }
        }

        /// <summary>
        /// Unlike CheckThisRow, the given row goes straight to the BACnet check, with no cloning
        /// and no fixed-row locks.
        /// </summary>
        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        /// <summary>
        /// enabledRow is passed on as the external check's fourth argument.
        /// </summary>
        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
        }

        /// <summary>
        /// Routes a single-cell check to the model that owns the column. External columns are
        /// shifted by columnsCount, so grid column columnsCount + 2 reaches mExternal as 2. Columns
        /// outside both ranges pass with an empty message.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            if (colIndex < mInternal.columnsCount)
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
