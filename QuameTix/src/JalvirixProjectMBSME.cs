/*
 * Manages a project that pairs Modbus-side objects (mInternal) with ME-side objects (mExternal) by
 * list position, and keeps configID equal to that position. Controller and group changes arrive as
 * events from the external form. EnableGroup, ModifyGroupUpdate and ModifyController then delete
 * and regenerate signal pairs through CreateControllerSignals and CreateGroupSignals, which shift
 * config IDs, insert the new pairs and re-sort both lists. The grid shows one row per pair, MBS
 * cells first, and edits come back through UpdateObjectsFromRowInfo. Before export, PreXBLActions
 * builds address-sorted enabled lists, cross-links them and assigns conversions. The "0MS:" and
 * "1ME:" value lines then address MBS signals by that sorted position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using MetroFramework;
using QuameTix.Properties;
using static QuameTix.Conversion;
using static QuameTix.CSVViewerForm;
using static QuameTix.SelroTor;
using static QuameTix.JalvirixConversion;
using static QuameTix.JalvirixKNX;
using static QuameTix.JalvirixProject;
using static QuameTix.JalvirixModbus;
using static QuameTix.MainFormMAPS;
using static QuameTix.JalvirixME;
using static QuameTix.InternalMBS;
using static QuameTix.ExternalME;
using static QuameTix.SettingsForm;

namespace QuameTix
{
    /// <summary>
    /// Holds the two protocol halves for one gateway type and answers the base project's hooks for
    /// them. Most methods act on mInternal._mbsObjects and mExternal._meObjects at the same index.
    /// Any method that adds, removes or reorders one list must do the same to the other, and must
    /// leave configID equal to list position, as DeleteObject and MoveRow do.
    /// </summary>
    class JalvirixProjectMBSME : JalvirixProject
    {
        // Constants for signal ownership in DGV
        public const int SIG_MBS_ME_ALL_COMERR = 0;
        /// <summary>
        /// Indexes 0 to 27 are the controller-wide signals. CreateThisControllerSignals creates one
        /// MBS/ME pair per index in this order and gives each a register offset equal to its index,
        /// so COMERR sits at baseFloat + 0 and SETPOINT at baseFloat + 27. CreateControllerSignals
        /// also shifts existing IDs by this count of 28 before inserting, so adding or removing an
        /// entry here means changing both methods.
        /// </summary>
        public const int SIG_MBS_ME_ALL_W_RESET = 1;
        public const int SIG_MBS_ME_ALL_W_ON = 2;
        public const int SIG_MBS_ME_ALL_W_OFF = 3;
        public const int SIG_MBS_ME_ALL_W_MODE_IC_AUTO = 4;
        public const int SIG_MBS_ME_ALL_W_MODE_IC_HEAT = 5;
        public const int SIG_MBS_ME_ALL_W_MODE_IC_DRY = 6;
        public const int SIG_MBS_ME_ALL_W_MODE_IC_FAN = 7;
        public const int SIG_MBS_ME_ALL_W_MODE_IC_COOL = 8;
        public const int SIG_MBS_ME_ALL_W_MODE_IC_SETBACK = 9;
        public const int SIG_MBS_ME_ALL_W_MODE_LC_LCAUTO = 10;
        public const int SIG_MBS_ME_ALL_W_MODE_LC_HEATREC = 11;
        public const int SIG_MBS_ME_ALL_W_MODE_LC_BYPASS = 12;
        public const int SIG_MBS_ME_ALL_W_FS_IC_AUTO = 13;
        public const int SIG_MBS_ME_ALL_W_FS_IC_LOW = 14;
        public const int SIG_MBS_ME_ALL_W_FS_IC_MID1 = 15;
        public const int SIG_MBS_ME_ALL_W_FS_IC_MID2 = 16;
        public const int SIG_MBS_ME_ALL_W_FS_IC_HIGH = 17;
        public const int SIG_MBS_ME_ALL_W_FS_LC_LOW = 18;
        public const int SIG_MBS_ME_ALL_W_FS_LC_HIGH = 19;
        public const int SIG_MBS_ME_ALL_W_VANES_AUTO = 20;
        public const int SIG_MBS_ME_ALL_W_VANES_HORIZ = 21;
        public const int SIG_MBS_ME_ALL_W_VANES_POS2 = 22;
        public const int SIG_MBS_ME_ALL_W_VANES_POS3 = 23;
        public const int SIG_MBS_ME_ALL_W_VANES_POS4 = 24;
        public const int SIG_MBS_ME_ALL_W_VANES_VERT = 25;
        public const int SIG_MBS_ME_ALL_W_VANES_SWING = 26;
        public const int SIG_MBS_ME_ALL_W_SETPOINT = 27;
        /// <summary>
        /// Per-group signal indexes restart at 0, so they overlap the controller-wide ALL_ indexes
        /// above. The isGeneral flags of GetSignalDescription and GetAllowedValues decide which
        /// table a number belongs to.
        /// </summary>
        public const int SIG_MBS_ME_ONOFF = 0;
        /// <summary>
        /// Each per-group constant is passed as the last argument of its CreateMEObject call in
        /// CreateSignalsWithParams. The same number is the key of the per-group branches of
        /// GetSignalDescription and GetAllowedValues.
        /// </summary>
        public const int SIG_MBS_ME_OPMODE_IC = 1;
        public const int SIG_MBS_ME_OPMODE_LOSS = 2;
        public const int SIG_MBS_ME_OPMODE_ATW = 3;
        public const int SIG_MBS_ME_FANSPEED_IC = 4;
        public const int SIG_MBS_ME_FANSPEED_LOSS = 5;
        public const int SIG_MBS_ME_VANEPOS = 6;
        public const int SIG_MBS_ME_SETPOINT_FU = 7;
        public const int SIG_MBS_ME_SETPOINT_OTHER = 8;
        public const int SIG_MBS_ME_AMBTEMP = 9;
        public const int SIG_MBS_ME_OPSTATUS_LOSS = 10;
        public const int SIG_MBS_ME_OPTIME_X100 = 11;
        public const int SIG_MBS_ME_OPTIME_100 = 12;
        public const int SIG_MBS_ME_ERRORSTATUS = 13;
        public const int SIG_MBS_ME_ERRORCODE = 14;
        public const int SIG_MBS_ME_ERRORRESET = 15;
        public const int SIG_MBS_ME_MODEL = 16;
        public const int SIG_MBS_ME_DRIVEITEM = 17;
        public const int SIG_MBS_ME_MODEITEM = 18;
        public const int SIG_MBS_ME_SETTEMPITEM = 19;
        public const int SIG_MBS_ME_FILTERITEM = 20;
        public const int SIG_MBS_ME_AIRDIRITEM = 21;
        public const int SIG_MBS_ME_FANSPEEDITEM = 22;
        public const int SIG_MBS_ME_TIMERITEM = 23;
        public const int SIG_MBS_ME_SETBACKCTRL = 24;
        public const int SIG_MBS_ME_COOLMIN = 25;
        /// <summary>
        /// HEATMAX, AUTOMIN, AUTOMAX, SETTEMP1, SETTEMP3 and SETTEMP3_ATW are also passed by value
        /// as the eighth CreateMEObject argument of other signals in CreateSignalsWithParams. There
        /// only the number (28 to 36) counts, so renumbering these constants changes those objects
        /// as well.
        /// </summary>
        public const int SIG_MBS_ME_COOLMAX = 26;
        public const int SIG_MBS_ME_HEATMIN = 27;
        public const int SIG_MBS_ME_HEATMAX = 28;
        public const int SIG_MBS_ME_AUTOMIN = 29;
        public const int SIG_MBS_ME_AUTOMAX = 30;
        /// <summary>
        /// The SETTEMPn and SETTEMPn_ATW constants come in pairs that share one register offset,
        /// from 27 to 31. CreateSignalsWithParams creates the plain one for IC and FU groups and
        /// the _ATW one for BU, WH and CEH groups. The branches are if/else, so a group never gets
        /// both for the same offset.
        /// </summary>
        public const int SIG_MBS_ME_SETTEMP1 = 31;
        public const int SIG_MBS_ME_SETTEMP1_ATW = 32;
        public const int SIG_MBS_ME_SETTEMP2 = 33;
        public const int SIG_MBS_ME_SETTEMP2_ATW = 34;
        public const int SIG_MBS_ME_SETTEMP3 = 35;
        public const int SIG_MBS_ME_SETTEMP3_ATW = 36;
        public const int SIG_MBS_ME_SETTEMP4 = 37;
        public const int SIG_MBS_ME_SETTEMP4_ATW = 38;
        public const int SIG_MBS_ME_SETTEMP5 = 39;
        public const int SIG_MBS_ME_SETTEMP5_ATW = 40;
        /// <summary>
        /// ROOMHUMIDTY, BRIGHTNESS, OUTDOORTEMP and FILTERSIGN are reused by value as the eighth
        /// CreateMEObject argument of several controller-wide signals in
        /// CreateThisControllerSignals. For example, every ALL_W_MODE_IC_ row passes 41 there.
        /// </summary>
        public const int SIG_MBS_ME_ROOMHUMIDTY = 41;
        public const int SIG_MBS_ME_BRIGHTNESS = 42;
        public const int SIG_MBS_ME_OCCUPANCY = 43;
        public const int SIG_MBS_ME_OUTDOORTEMP = 44;
        public const int SIG_MBS_ME_FILTERSIGN = 45;
        public const int SIG_MBS_ME_FILTERSIGN_TGR = 46;
        /// <summary>
        /// Marks a signal that has no entry in either index table.
        /// </summary>
        public const int SIG_MBS_ME_NOINDEX = -1;

        /// <summary>
        /// The two halves own the object lists, limits and column layout, and most overrides below
        /// forward to one or both of them. They are created in the constructor and never reassigned
        /// afterwards.
        /// </summary>
        private InternalMBS mInternal;
        private ExternalME mExternal;
        /// <summary>
        /// CheckProject compares the text returned by CheckLicense with this value to decide
        /// whether to report the object-limit error.
        /// </summary>
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private int licenseType;

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;
        public const int COUNT_IU_SIGNALS = 37;

        /// <summary>
        /// Set by InitializeComms and handed to the external form by LoadExternalConfigOptions.
        /// InitializeComms has to run first, or the form receives the field's default null.
        /// </summary>
        private SelroTor _mComm;

        /// <summary>
        /// The setter discards the assigned value, so this project reports ME_AC_MBS whatever a
        /// caller sets.
        /// </summary>
        public override CompID CompatibilityID { get => CompID.ME_AC_MBS; set { } }        // MBS-ME gateway compatibility

        /// <summary>
        /// The private handlers further down raise these events, mostly with an empty string as
        /// sender. UpdateThisSignalGridView gets the CellModification received from the MBS side
        /// instead.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler StopUpdateSignalsGridView;

        /// <summary>
        /// Every MBS object is paired with the ME object at the same list position. All add,
        /// delete, move and sort operations below keep both lists in step.
        /// </summary>
        public JalvirixProjectMBSME(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external) : base(_internal, _external)
        {
            // Create both aux classes
            mInternal = new InternalMBS(false);
            // Only the MBS side reports grid changes through events here. The ME side's form
            // events are wired later, in LoadExternalForm.
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mExternal = new ExternalME();

            // Registers OEM code 0 as the only code for this gateway type.
            oemCodes.Add(0);
        }

        /// <summary>
        /// The protocol parse, XML and XBL methods that follow forward straight to the side that
        /// owns the data and add no logic of their own.
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocol(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocol(node);
        }

        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }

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
        /// Builds the enabled-signal lists for export. The MBS side is sorted by register address,
        /// and the ME side is cross-linked to the sorted positions. The steps must run in this
        /// order, because each one reads the IDs written by the previous one.
        /// </summary>
        public override void PreXBLActions()
        {
            // All three lists are recreated on each call, so a second export starts from empty
            // lists instead of appending to the first.
            mInternal._enabledMbsObjects = new List<MBSObject>();
            mInternal._errorSignals = new List<MBSObject>();
            mExternal._enabledMEObjects = new List<MEObject>();

            //Order MBS objects
            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                // Disabled pairs are left out of both enabled lists. The ME partner is skipped by
                // the same test, because the enabled flag is read only from the MBS side.
                if (mInternal._mbsObjects[i].isEnabled)
                {
                    MBSObject obj = mInternal._mbsObjects[i];
                    // For now externalID holds the object's position in the enabled ME list, so
                    // the partner can be found again after the MBS list is re-sorted below.
                    obj.externalID = (short)mInternal._enabledMbsObjects.Count;
                    mInternal._enabledMbsObjects.Add(obj);
                    // The ME partner is taken from the same index i. Before sorting, both enabled
                    // lists therefore hold the pairs in the same order, and each MBS externalID
                    // equals that shared position.
                    mExternal._enabledMEObjects.Add(mExternal._meObjects[i]);
                }
            }

            // OrderBy is a stable sort. Sorting by bit first and then by address gives address
            // order, with bit order kept within the same address. For example, (addr 5, bit 1),
            // (addr 3, bit 0), (addr 5, bit 0) becomes (3,0), (5,0), (5,1).
            mInternal._enabledMbsObjects = mInternal._enabledMbsObjects.OrderBy(x => x.bit).ToList();
            mInternal._enabledMbsObjects = mInternal._enabledMbsObjects.OrderBy(x => x.address).ToList();

            // Each ME object now records the sorted position of its MBS partner.
            // CreateConversionsTable relies on this to index the enabled MBS list.
            for (int i = 0; i < mInternal._enabledMbsObjects.Count; i++)
            {
                int ids = mInternal._enabledMbsObjects[i].externalID;
                // -1 means no ME partner was recorded, so there is nothing to relink.
                if (ids != -1)
                {
                    // Worked example: enabled MBS objects A (address 10) and B (address 5) get
                    // externalIDs 0 and 1, with ME partners a and b. After sorting, the MBS list
                    // is B, A. At i = 0, B's id 1 sets b.externalID to 0; at i = 1, A's id 0 sets
                    // a.externalID to 1.
                    MEObject obj = mExternal._enabledMEObjects[ids];
                    obj.externalID = (short)i;
                    // The changed object is stored back at the same position so the list holds the
                    // updated externalID.
                    mExternal._enabledMEObjects[ids] = obj;
                }
            }

            // Once everything is sorted, create conversions table
            CreateConversionsTable();

            // Update G50 com flag for general status
            mExternal.UpdateG50CommError();

            // Complete ME external ID
            for (int i = 0; i < mInternal._enabledMbsObjects.Count; i++)
            {
                // Here each MBS externalID still holds the position from the first loop, which
                // indexes the unsorted enabled ME list; the second loop changed only the ME side.
                // Once overwritten with ConstructMEExternalID, MBS externalID is no longer an
                // index. The next call reassigns it in the first loop before using it again.
                MBSObject mbsobject = mInternal._enabledMbsObjects[i];
                MEObject meobject = mExternal._enabledMEObjects[mbsobject.externalID];
                mbsobject.externalID = JalvirixME.ConstructMEExternalID(meobject);
                mInternal._enabledMbsObjects[i] = mbsobject;
            }
        }

        /// <summary>
        /// Assigns a conversion list to each enabled object. 255 is kept as the value for "no
        /// conversion".
        /// </summary>
        private void CreateConversionsTable()
        {
            // activeConversions is rebuilt from empty and passed to every CreateConversionList
            // call, so entries from an earlier export are not carried over.
            activeConversions = new List<Conversion>();
            // The active mapping table is the project's remapping list as it stands, with nothing
            // filtered out by use.
            activeMappings = mRemappings;

            for (int i = 0; i < mInternal._enabledMbsObjects.Count; i++)
            {
                // 255 remains when the object has neither filters nor operations. It is stored in
                // the short conversionID field as it is.
                int conversionID = 255;
                if (mInternal._enabledMbsObjects[i].filterIDs.Count > 0 || mInternal._enabledMbsObjects[i].operationIDs.Count > 0)
                {
                    // CreateConversionList receives the object's chosen filter and operation IDs
                    // together with the project's full filter and operation lists. Its return
                    // value becomes the object's stored conversion ID.
                    conversionID = JalvirixConversion.CreateConversionList(mInternal._enabledMbsObjects[i].filterIDs, mInternal._enabledMbsObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                MBSObject obj = mInternal._enabledMbsObjects[i];
                obj.conversionID = (short)conversionID;
                mInternal._enabledMbsObjects[i] = obj;
            }

            for (int i = 0; i < mExternal._enabledMEObjects.Count; i++)
            {
                int conversionID = 255;

                // meMappingID is the sorted MBS position written by the second loop of
                // PreXBLActions. This method must therefore run after that loop, or the partner
                // test reads a different MBS object.
                int meMappingID = mExternal._enabledMEObjects[i].externalID;
                // An ME object also gets a conversion entry when only its MBS partner has filters.
                // That way both sides of the pair carry a conversion ID.
                if (mExternal._enabledMEObjects[i].filterIDs.Count > 0 || mExternal._enabledMEObjects[i].operationIDs.Count > 0 || mInternal._enabledMbsObjects[meMappingID].filterIDs.Count > 0)
                {
                    conversionID = JalvirixConversion.CreateConversionList(mExternal._enabledMEObjects[i].filterIDs, mExternal._enabledMEObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }

                MEObject obj = mExternal._enabledMEObjects[i];
                obj.conversionID = (short)conversionID;
                mExternal._enabledMEObjects[i] = obj;
            }
        }

        public override void PostXBLActions()
        {
        }

        public override bool UpdateProjectParametersFromXBL(List<XBLElement> XBLInfo)
        {
            // Not supported in ME-MBS
            return true;
        }

        /// <summary>
        /// The license number selects limits only while licenseType is 0. For example, "50" allows
        /// 1 controller and 50 groups, and "100" allows 2 controllers and 100 groups. Any other
        /// value sets maxObjects to -1. Convert.ToInt32 throws on text that is not a number.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            // A null string converts to 0, which is neither 50 nor 100, so with licenseType 0 it
            // lands in the default branch.
            int license = Convert.ToInt32(appLicense);
            // With licenseType other than 0 nothing below runs, and every limit keeps its current
            // value.
            if (licenseType == 0)
            {
                switch (license)
                {
                    case 50:
                        mInternal.maxObjects = 10000;
                        mExternal.maxObjects = 10000;
                        mExternal.maxControllers = 1;
                        mExternal.maxGroups = 50;
                        return;
                    case 100:
                        mInternal.maxObjects = 10000;
                        mExternal.maxObjects = 10000;
                        mExternal.maxControllers = 2;
                        mExternal.maxGroups = 100;
                        return;
                    // Unknown license values leave maxControllers and maxGroups unchanged.
                    default:
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        return;
                }
            }
        }

        /// <summary>
        /// Index 0 and any unknown index first clear the object limit to -1. A device license, if
        /// present, is then applied on top.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case 0:         // AUTO from XBL
                default:
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                    if (deviceLicense != null)
                    {
                        // With licenseType 0, a device license of 50 or 100 makes
                        // UpdateProjectLicense replace the -1 limits set just above with 10000 and
                        // set the controller and group limits. Any other number leaves the limits
                        // at -1.
                        UpdateProjectLicense(deviceLicense);
                    }
                    return;
                // Manual tiers 1 to 3 set fixed object limits of 100, 500 and 3000. The controller
                // and group limits are left unchanged.
                case 1:
                    mInternal.maxObjects = 100;
                    mExternal.maxObjects = 100;
                    return;
                case 2:
                    mInternal.maxObjects = 500;
                    mExternal.maxObjects = 500;
                    return;
                case 3:
                    mInternal.maxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    return;
            }
        }

        /// <summary>
        /// Counts the enabled MBS objects in configuration order. The enabled flag lives only on
        /// the MBS side of each pair.
        /// </summary>
        public override int GetActiveSignals()
        {
            // The result equals the length of the enabled list PreXBLActions builds, because both
            // use the same isEnabled test on the MBS objects.
            int count = 0;
            foreach (MBSObject obj in mInternal._mbsObjects)
            {
                if (obj.isEnabled)
                {
                    count++;
                }
            }
            return count;
        }

        public override int GetMaxSignals()
        {
            // Only the MBS limit is returned. Both license methods give the ME limit the same
            // value, so either side would give the same number.
            return mInternal.maxObjects;
        }

        internal static string GetLicenseComment(string appLicense)
        {
            // The license text is ignored, and "-" is returned for every input.
            return "-";
        }

        private void UpdateSignals(object sender, EventArgs e)
        {
            // Re-raises the MBS side's refresh request as this project's event, with an empty
            // string as sender.
            UpdateSignalsGridView("", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender must be a CellModification; any other type makes this cast throw.
            CellModification ev = (CellModification)sender;
            UpdateThisSignalGridView(ev, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// The grid row index is used directly as the object index, so grid rows must stay in
        /// configuration order. Fixed signals lock their addressing and ownership columns, on both
        /// the MBS and ME sides.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            int index = dataGridViewRow.Index;
            if (mInternal._mbsObjects[index].isFixed)
            {
                dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_LENBITS].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_FORMAT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_ADDRESS].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_BIT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_RW].ReadOnly = true;
                // ME column indexes are relative to the ME block, so mInternal.columnsCount is
                // added to reach them in the combined row.
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_GROUP].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_CONTROLLER].ReadOnly = true;
            }
            return dataGridViewRow;
        }

        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            List<DataGridViewRow> files = new List<DataGridViewRow>();

            try
            {
                // Builds one row per object pair. MBS cells come first, then ME cells, then the
                // optional conversion cell. Column indexes elsewhere depend on this order.
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow row = new DataGridViewRow();

                    mInternal.PopulateRow(ref row, i, true);
                    mExternal.PopulateRow(ref row, i);

                    // This class's ConversionsEnabled returns false, so rows built here get no
                    // conversion cell.
                    if (ConversionsEnabled())
                    {
                        PopulateExtraParameters(ref row, i);
                    }

                    // Every cell in the row gets the same back color from GetRowBackColor, chosen
                    // by row kind and group parity.
                    Color backColor = GetRowBackColor(i);
                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        cell.Style.BackColor = backColor;
                    }
                    files.Add(row);
                }
            }
            catch (Exception ex)
            {
                // Any exception while building rows shows the error text to the user and returns
                // an empty list, so the grid receives no partial set of rows.
                MetroMessageBox.Show(Application.OpenForms[0], Resources.message_errorDataGrid + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                files.Clear();
            }
            return files;
        }

        /// <summary>
        /// Adds a text-button cell whose caption shows whether either half of pair i has filters or
        /// operations. Clicking the cell opens the conversion dialog for that pair.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            //Add extra parameters (conversions)
            DataGridViewTextButtonCell cell = new DataGridViewTextButtonCell();
            // The click handler recomputes i from column 0 of the selected row. Column 0 holds the
            // 1-based object number. The i captured when the row was built may no longer match
            // after rows move.
            cell = new DataGridViewTextButtonCell()
            {
                ButtonClickHandler = (o, e) =>
                {
                    // The grid is reached two parents above the clicked control. Its first
                    // selected cell picks the row, and that row's column 0 identifies the pair.
                    DataGridViewCell firstCell = ((DataGridView)((Control)o).Parent.Parent).SelectedCells[0];
                    i = Convert.ToInt32(firstCell.OwningRow.Cells[0].Value) - 1;

                    // Both halves of the pair go into one dialog, so MBS and ME conversions are
                    // edited and saved together.
                    ConversionObject mbsObj = GetConversionObject(mInternal._mbsObjects[i]);
                    ConversionObject meObj = GetConversionObject(mExternal._meObjects[i]);
                    using (frmSelectConversion selectConversionForm = new frmSelectConversion(mFilters, mOperations, mbsObj, meObj, INTERNAL_PROTOCOLS.MBS, EXTERNAL_PROTOCOLS.ME))
                    {
                        selectConversionForm.ShowDialog();

                        if (selectConversionForm.saveResults)
                        {
                            // Results are stored only when the dialog reports saveResults; closing
                            // without saving leaves both objects unchanged.
                            mInternal._mbsObjects[i] = ReplaceConversions(mInternal._mbsObjects[i], selectConversionForm.InternalObject);
                            mExternal._meObjects[i] = ReplaceConversions(mExternal._meObjects[i], selectConversionForm.ExternalObject);
                            // The cell shows "Enabled" if either side of the pair has filters or
                            // operations, and "-" if neither does.
                            if (selectConversionForm.InternalObject.filterIDs.Count != 0 || selectConversionForm.InternalObject.operationIDs.Count != 0)
                            {
                                e.Text = "Enabled";
                            }
                            else if (selectConversionForm.ExternalObject.filterIDs.Count != 0 || selectConversionForm.ExternalObject.operationIDs.Count != 0)
                            {
                                e.Text = "Enabled";
                            }
                            else
                            {
                                e.Text = "-";
                            }
                            // UpdateNeedSave runs only after a saved dialog, so closing without
                            // saving does not mark the project as changed.
                            UpdateNeedSave("", e);
                        }
                    }
                    // Handled is set whether or not the dialog saved anything.
                    e.Handled = true;
                }
            };

            // The starting caption uses the same rule as the click handler: MBS conversions are
            // tested first, then ME, and "-" is shown only when both are empty.
            if (mInternal._mbsObjects[i].filterIDs.Count != 0 ||
                        mInternal._mbsObjects[i].operationIDs.Count != 0)
            {
                cell.Value = "Enabled";
            }
            else if (mExternal._meObjects[i].filterIDs.Count != 0 ||
                        mExternal._meObjects[i].operationIDs.Count != 0)
            {
                cell.Value = "Enabled";
            }
            else
            {
                cell.Value = "-";
            }
            row.Cells.Add(cell);

            // Virtual rows keep their conversion cell read-only.
            if (mInternal._mbsObjects[i].isVirtual)
            {
                cell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Splits the grid row at columnsInternal: cells before it go to the MBS object, cells from
        /// it onward go to the ME object. The value is assigned explicitly on each clone so the
        /// temporary row carries the current cell content.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        { 
            DataGridViewRow tempDataRow = new DataGridViewRow();
            // The object is found from column 0's 1-based number, not from rowIndex. For example,
            // a value of 7 saves into position 6 of both lists.
            int objectIndex = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;

            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(cell);
            }

            // The MBS half is saved first from cells 0 to columnsInternal - 1; the temporary row
            // is then rebuilt for the ME half.
            mInternal.SaveThisRow(tempDataRow, objectIndex);
            
            tempDataRow = new DataGridViewRow();

            // ME cells run from columnsInternal to columnsInternal + columnsExternal - 1. A cell
            // after that, such as a conversion cell, is not saved here.
            for (int i = columnsInternal; i < (columnsExternal + columnsInternal); i++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(cell);
            }

            mExternal.SaveThisRow(tempDataRow, objectIndex);
        }

        /// <summary>
        /// Removes the pair at the same index from both lists. All config and external IDs are then
        /// renumbered to equal list positions. Because every later ID drops by one, callers
        /// deleting several objects go in descending configID order.
        /// </summary>
        public override void DeleteObject(int index)
        {
            // Both lists lose the entry at the same index, so the remaining entries stay paired by
            // position.
            mInternal._mbsObjects.RemoveAt(index);
            mExternal._meObjects.RemoveAt(index);

            // The cached counts are reset from the list lengths, because other methods, such as
            // PopulateSignalsGridView, loop on objectsCount.
            mInternal.objectsCount = mInternal._mbsObjects.Count;
            mExternal.objectsCount = mExternal._meObjects.Count;

            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                MBSObject mbsObj = mInternal._mbsObjects[i];
                mbsObj.configID = (short)i;
                // externalID is reset to the position as well. For example, deleting index 3 from
                // 10 pairs leaves IDs 0 to 8, with the old IDs 4 to 9 each lowered by one.
                mbsObj.externalID = (short)i;
                mInternal._mbsObjects[i] = mbsObj;
            }

            for (int i = 0; i < mExternal._meObjects.Count; i++)
            {
                MEObject meObj = mExternal._meObjects[i];
                meObj.configID = (short)i;
                meObj.externalID = (short)i;
                mExternal._meObjects[i] = meObj;
            }
        }

        public override bool IsRemovableRow(int index)
        {
            // Returns false for every index. In this class, signal pairs are removed through the
            // group and controller handlers, which call DeleteObject.
            return false;
        }

        public override bool IsVirtualRow(int index)
        {
            // Only the MBS half's isVirtual flag decides; the ME half is not consulted.
            if (mInternal._mbsObjects[index].isVirtual)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rows alternate between two base colors by group parity, so neighbouring groups stand
        /// out. Controller-level and virtual rows get their own colors first.
        /// </summary>
        public override Color GetRowBackColor(int objectIndex)
        {
            // The tests run in this order, so a row that is both general and virtual gets the
            // general color.
            if (IsGeneralRow(objectIndex))
            {
                return JalvirixColors.BACK_CELL_GENERAL;
            }
            else if (IsVirtualRow(objectIndex))
            {
                return JalvirixColors.BACK_CELL_VIRTUAL;
            }
            // Group parity picks one of the two base colors. In C#, -1 % 2 is -1, so a row of
            // group -1 that reaches here gets the same color as odd groups.
            return GetColorTemplate(mExternal._meObjects[objectIndex].groupID);
        }

        private Color GetColorTemplate(int groupID)
        {
            if (groupID % 2 == 0)
            {
                return JalvirixColors.GetBaseColor(5, false);
            }
            else
            {
                return JalvirixColors.GetBaseColor(5, true);
            }
        }

        public override Color GetRowForeColor(int objectIndex)
        {
            // Rows whose ME device is not enabled are drawn with FORE_CELL_DISABLED; all other
            // rows are drawn in black.
            if (!mExternal.IsEnabledDevice(mExternal._meObjects[objectIndex]))
                return JalvirixColors.FORE_CELL_DISABLED;
            return Color.Black;
        }

        /// <summary>
        /// Swaps a pair with its neighbour on both sides and shifts both configIDs by one, so
        /// configID still equals list position. The caller must not move the first row up or the
        /// last row down.
        /// </summary>
        public override void MoveRow(int index, bool moveDown)
        {
            // Both origin objects are read before either list changes. Worked example, moveDown at
            // index 3: origin configID 3 becomes 4, the neighbour's 4 becomes 3, and the two swap
            // places, so position and configID still agree on both sides.
            MBSObject originMBSObject = mInternal._mbsObjects[index];
            MEObject originMEObject = mExternal._meObjects[index];

            if (moveDown)
            {
                MBSObject targetMBSObject = mInternal._mbsObjects[index + 1];
                originMBSObject.configID++;
                targetMBSObject.configID--;

                MEObject targetMEObject = mExternal._meObjects[index + 1];
                originMEObject.configID++;
                targetMEObject.configID--;

                mInternal._mbsObjects[index] = targetMBSObject;
                mInternal._mbsObjects[index + 1] = originMBSObject;

                mExternal._meObjects[index] = targetMEObject;
                mExternal._meObjects[index + 1] = originMEObject;
            }
            else
            {
                MBSObject targetMBSObject = mInternal._mbsObjects[index - 1];
                originMBSObject.configID--;
                targetMBSObject.configID++;

                MEObject targetMEObject = mExternal._meObjects[index - 1];
                originMEObject.configID--;
                targetMEObject.configID++;

                mInternal._mbsObjects[index] = targetMBSObject;
                mInternal._mbsObjects[index - 1] = originMBSObject;

                mExternal._meObjects[index] = targetMEObject;
                mExternal._meObjects[index - 1] = originMEObject;
            }
        }

        /// <summary>
        /// Returns "0" when the project passes every check. Otherwise it returns the first error
        /// text, checked in the order MBS parameters, ME limits, license, objects.
        /// </summary>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            // Checking MBS parameters
            if (!mInternal.CheckMBSParams())
            {
                // Each check returns at its first failure, so later checks do not run once one
                // fails.
                return ("Error checking MBS parameters");
            }

            // Checking ME parameters
            if (!CheckMEParams())
            {
                return ("Max Groups number reached!");
            }

            // Checking License level
            string license = CheckLicense();
            if (license == ERROR_MAXOBJECTS)
            {
                return (Resources.error_maxObjects + mInternal.maxObjects.ToString());
            }

            // Checking objects
            string troubleshoot = CheckObjects(ref firstError);
            // CheckObjects in this class returns "0" and leaves firstError as the caller passed
            // it. Once the earlier checks pass, both returns below therefore give "0".
            if (firstError == -1)       // No error
            {
                return ("0");
            }

            return troubleshoot;
        }

        /// <summary>
        /// Drops filter and operation IDs that point past the current filter and operation lists.
        /// For example, with 3 filters, IDs 0 to 2 stay and ID 3 is removed.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                MBSObject iuobject = mInternal._mbsObjects[i];
                // The loop runs backwards so RemoveAt does not shift entries that have not been
                // checked yet.
                for (int j = iuobject.filterIDs.Count; j > 0; j--)
                {
                    // With an empty filter list, Count - 1 is -1, so every ID of 0 or more is
                    // removed from the object.
                    if (iuobject.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        iuobject.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = iuobject.operationIDs.Count; j > 0; j--)
                {
                    if (iuobject.operationIDs[j - 1].id > mOperations.Count - 1)
                    {
                        iuobject.operationIDs.RemoveAt(j - 1);
                    }
                }
                // The modified copy is written back into the list; the value read from the list at
                // the top of the loop is only a copy.
                mInternal._mbsObjects[i] = iuobject;
            }
            // The ME objects are pruned against the same filter and operation lists, with the same
            // backward loops.
            for (int i = 0; i < mExternal._meObjects.Count; i++)
            {
                MEObject meObject = mExternal._meObjects[i];
                for (int j = meObject.filterIDs.Count; j > 0; j--)
                {
                    if (meObject.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        meObject.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = meObject.operationIDs.Count; j > 0; j--)
                {
                    if (meObject.operationIDs[j - 1].id > mOperations.Count - 1)
                    {
                        meObject.operationIDs.RemoveAt(j - 1);
                    }
                }
                mExternal._meObjects[i] = meObject;
            }
        }

        public override Form LoadInternalForm()
        {
            // GetInternalForm comes from the base project. The cast expects an frmInternalMBS and
            // throws InvalidCastException for any other form type.
            frmInternalMBS miForm = (frmInternalMBS)base.GetInternalForm();
            // Every control change on the form reaches UpdateInfoInternal, which writes the value
            // into mInternal.
            miForm.UpdateInfo += UpdateInfoInternal;
            // With TopLevel false the form can be placed inside another control, and Dock.Fill
            // makes it fill that control.
            miForm.TopLevel = false;
            miForm.AutoScroll = true;
            miForm.Dock = DockStyle.Fill;
            // The byte order and update mode controls are disabled for this gateway, although
            // UpdateInfoInternal still has cases for cb_byteOrder and rb_updateCOV.
            miForm.SetByteOrderEnabled(false);
            miForm.SetUpdateModeEnabled(false);
            return miForm;

        }

        public override Form LoadExternalForm()
        {
            frmExternalME meForm = (frmExternalME)base.GetExternalForm();
            // Each form event is routed to a handler below. EnableGroup, ModifyGroupUpdate and
            // ModifyController change the signal lists; ModifyGroup and ModifyControllerNoUpdate
            // only store the new settings; StopUpdate forwards the stop request to the grid event.
            meForm.UpdateInfo += UpdateInfoExternal;
            meForm.ModifyGroup += ModifyGroup;
            meForm.ModifyControllerNoUpdate += ModifyControllerNoUpdate;
            meForm.EnableGroup += EnableGroup;
            meForm.ModifyGroupUpdate += ModifyGroupUpdate;
            meForm.ModifyController += ModifyController;
            meForm.StopUpdate += StopUpdate;
            meForm.TopLevel = false;
            meForm.AutoScroll = true;
            meForm.Dock = DockStyle.Fill;
            return meForm;
        }

        /// <summary>
        /// Counts controllers with at least one enabled group. The break counts each controller
        /// once, however many of its groups are enabled.
        /// </summary>
        private bool CheckMEParams()
        {
            // Worked example: three controllers, two of which have enabled groups, give numG50 =
            // 2. With maxControllers 1 the check fails; with 2 it passes. Controllers whose groups
            // are all disabled are not counted.
            int numG50 = 0;
            foreach (MEController g50 in mExternal._g50List)
            {
                foreach (MEGroup group in g50.groups)
                {
                    if (group.enabled)
                    {
                        numG50++;
                        break;
                    }
                }
            }
            if (numG50 > mExternal.maxControllers)
            {
                return false;
            }

            return true;
        }

        private string CheckObjects(ref int firstError)
        {
            string result;
            return result = "0";
        }

        private string CheckLicense()
        {
            return "OK";
        }

        // Parse incoming value of a change of value event
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            try
            {
                //Remove \n from bytes
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    // The trim runs twice, so a line ending in "\r\n" loses both characters. For
                    // example, "0MS:0000000A=1\r\n" becomes "0MS:0000000A=1"; a third line-end
                    // character would remain.
                    line = line.Substring(0, line.Length - 1);
                }
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }

                // A leading "0" marks an MBS reply, matching the "0MS:" prefix of the requests
                // built below. Any other first character is parsed as an ME reply.
                if (line.StartsWith("0"))
                {
                    string[] valueSplit = line.Split('=');
                    // For example, "0MS:0000000A=21.5;x" gives index 10, and the value parsed is
                    // 21.5 from the text before ';'.
                    int intId = int.Parse(valueSplit[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);
                    // intId indexes the sorted enabled list built by PreXBLActions, and id becomes
                    // that object's configID, its position in the configuration list. An index
                    // outside the enabled list throws and ends in the catch below, which sets id
                    // and value to -1.
                    id = mInternal._enabledMbsObjects[intId].configID;

                    // Parse value
                    if (valueSplit[1] == "f" || valueSplit[1] == "")
                    {
                        // Either "f" or nothing after '=' is reported as 255 instead of a parsed
                        // number.
                        value = 255;
                    }
                    else
                    {
                        // "inf" returns early and leaves id and value as the caller passed them,
                        // although id may already hold the MBS configID.
                        if (valueSplit[1].Split(';')[0] == "inf")
                        {
                            // Ignore this signal
                            return;
                        }
                        // The invariant culture makes '.' the decimal separator whatever the
                        // Windows locale.
                        value = float.Parse(valueSplit[1].Split(';')[0], CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
                else
                {
                    string[] parameters = line.Split('=');
                    // The id for an ME reply comes from ParseMEExternalID, applied to the parts of
                    // the line split at '='.
                    id = mExternal.ParseMEExternalID(parameters, false);

                    // Parse value
                    if (parameters[1] == "f")
                    {
                        // On the ME side only "f" gives 255. An empty value reaches float.Parse,
                        // which throws, so the catch sets id and value to -1.
                        value = 255;
                    }
                    else
                    {
                        value = float.Parse(parameters[1].Split(';')[0], CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and reported as id and value -1. For example, a line
                // without '=' makes index 1 of the split throw.
                JalvirixLog.WriteError(ex);
                id = -1;
                value = -1;
            }
        }

        // Constructs the line to modify the signals connected to the app according to the changes received from communications
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string lineCommand = "";

            try
            {
                // Column 1 is the MBS side. The command uses the object's position in the sorted
                // enabled list, not its configID.
                if (columnIndex == 1)            // Internal signal (MBS)
                {
                    // Create the command line
                    lineCommand = JalvirixModbus.CreateSignalViewerLineNoPrefix(mInternal._mbsObjects[id], mInternal._enabledMbsObjects.FindIndex(x => x.configID == mInternal._mbsObjects[id].configID), value);
                    // An empty line from the MBS builder stays empty and gets no prefix, so the
                    // caller receives "" rather than a bare prefix.
                    if (lineCommand == "")
                    {
                        lineCommand = "";
                    }
                    else
                    {
                        // The "0MS:" prefix routes to the MBS side and "1ME:" to the ME side,
                        // matching the prefixes read back in ParseChangeOfValue.
                        lineCommand = "0" + "MS:" + lineCommand;
                    }
                }
                else                                // External signal (ME)
                {
                    // The ME command is built from the object GetSortedObject returns for the
                    // configuration entry at position id.
                    MEObject sortedObject = mExternal.GetSortedObject(mExternal._meObjects[id]);

                    // The line is built once to test for empty and built again for the command. An
                    // empty result returns "" with no prefix.
                    if (JalvirixME.CreateSignalViewerLineNoPrefix(sortedObject, value) == "")
                    {
                        return "";
                    }

                    lineCommand = "1" + "ME:" + JalvirixME.CreateSignalViewerLineNoPrefix(sortedObject, value);
                }
                return lineCommand;
            }
            catch (Exception ex)
            {
                // Errors, such as an id outside the object list, are logged and turned into an
                // empty command.
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message);
                return "";
            }
        }

        // Create an update request for the selected signal
        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            try
            {
                String lineCommand;

                if (columnIndex == 1) //Internal signals (MBS - must read mExternal)
                {
                    // An object that is not in the enabled list gives -1, which formats as
                    // "FFFFFFFF".
                    int sortedID = mInternal._enabledMbsObjects.FindIndex(x => x.configID == objectIndex);
                    // ToString("X") gives uppercase hex without leading zeros, so the padding
                    // below is what makes the field eight characters long.
                    string hexObjectID = sortedID.ToString("X");
                    // For example, sorted index 26 becomes "0000001A" and the request
                    // "0MS:0000001A?".
                    hexObjectID = hexObjectID.PadLeft(8, '0');
                    lineCommand = "0" + "MS:" + hexObjectID + "?";
                }
                else //External signals (ME)
                {
                    try
                    {
                        // The ME request uses the identifier from ConstructMEExternalID, padded
                        // the same way as the MBS index.
                        string hexObjectID = (ConstructMEExternalID(mExternal.GetSortedObject(mExternal._meObjects[objectIndex]))).ToString("X");
                        hexObjectID = hexObjectID.PadLeft(8, '0');

                        lineCommand = "1" + "ME:" + hexObjectID + "?";
                    }
                    catch (Exception ex)
                    {
                        JalvirixLog.WriteError(ex);
                        // If the ME identifier cannot be built, this fallback request is sent
                        // instead.
                        lineCommand = "SM:FFFFFFFF?;";
                    }
                }

                return lineCommand;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return "";
            }
        }

        // Create an update request for the associated signals (MBS + ME), returns an array of commands instead of just one
        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                // Slot 0 holds the MBS request and slot 1 the ME request. Slot 1 is empty for ME
                // objects that are not status signals.
                string[] lineCommands = new string[2];

                // Internal signals (MBS - must read mExternal)
                int sortedID = mInternal._enabledMbsObjects.FindIndex(x => x.configID == id);
                // The MBS request for pair id uses its position in the sorted enabled list, as
                // CreateAskValueLine does.
                string hexObjectID = sortedID.ToString("X");
                hexObjectID = hexObjectID.PadLeft(8, '0');
                lineCommands[0] = "0" + "MS:" + hexObjectID + "?";

                // External signals (ME)
                MEObject obj = mExternal.GetSortedObject(mExternal._meObjects[id]);
                // id indexed the configuration ME list directly just above, which relies on
                // configID matching list position.
                if (!obj.isStatus)
                {
                    lineCommands[1] = "";
                    return lineCommands;
                }
                string hexObjectID2 = (ConstructMEExternalID(obj)).ToString("X");
                hexObjectID2 = hexObjectID2.PadLeft(8, '0');
                lineCommands[1] = "1" + "ME:" + hexObjectID2 + "?";

                return lineCommands;
            }
            catch (Exception ex)
            {
                // On failure both slots hold empty strings rather than null.
                string[] exceptionCommand = new string[2] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return exceptionCommand;
            }
        }

        /// <summary>
        /// Both lists are snapshotted first, so a failing row restores the exact previous state.
        /// With addSignals, rows are appended to the current objects; otherwise the table is
        /// replaced.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            mInternal._mbsObjectsForRestore = new List<MBSObject>();
            // ToList makes a new list holding the current objects. The Add and Clear calls below
            // on the live lists therefore leave the snapshot as it was.
            mInternal._mbsObjectsForRestore = mInternal._mbsObjects.ToList();

            mExternal._meObjectsForRestore = new List<MEObject>();
            mExternal._meObjectsForRestore = mExternal._meObjects.ToList();

            int currentIndex = -1;

            try
            {
                if (addSignals) // Only add missing signals from Excel table
                {
                    // In add mode, new pairs go after the existing ones. The loop stops at the
                    // first row that throws, and the catch restores both lists.
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        currentIndex = i;

                        // Avoid virtual signals
                        bool isVirtual = false;
                        // In add mode the virtual marker is read from fixed column 12. Replace
                        // mode reads it from the ME group column.
                        if (dgv_excel.Rows[i].Cells[12].Value.ToString() == "-")
                        {
                            isVirtual = true;
                        }

                        // Internal Excel parsing
                        MBSObject mbsObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, isVirtual, false);
                        mInternal._mbsObjects.Add(mbsObj);
                        mInternal.objectsCount++;

                        // External Excel parsing
                        MEObject meObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isVirtual);
                        // MBS cells are read from column 0 and ME cells from
                        // mInternal.columnsCount, the same split the signals grid uses.
                        mExternal._meObjects.Add(meObj);
                        mExternal.objectsCount += 1;
                    }
                }
                else            // We need to update all signal ownership
                {
                    // Replace mode empties both lists and both counters first. A failure on any
                    // row brings the snapshot back in the catch below.
                    mInternal._mbsObjects.Clear();
                    mExternal._meObjects.Clear();

                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;

                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        currentIndex = i;

                        // Avoid virtual signals
                        bool isVirtual = false;
                        // A "-" in the ME group column marks the row as virtual, and the flag goes
                        // to both extract calls.
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_GROUP].Value.ToString() == "-")
                        {
                            isVirtual = true;
                        }

                        // Internal Excel parsing
                        MBSObject mbsObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, isVirtual, false);
                        mInternal._mbsObjects.Add(mbsObj);
                        mInternal.objectsCount++;

                        // External Excel parsing
                        MEObject meObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isVirtual);
                        mExternal._meObjects.Add(meObj);
                        mExternal.objectsCount += 1;
                    }
                }

                // Resync SG objects
                mInternal.objectsCount = mInternal._mbsObjects.Count;
                mExternal.objectsCount = mExternal._meObjects.Count;

                // The grid is refreshed only after every row has parsed. The failure path below
                // restores the lists without raising this event.
                UpdateSignalsGridView("", new EventArgs());

                // The snapshots are emptied once the import has succeeded and they are no longer
                // needed.
                mInternal._mbsObjectsForRestore.Clear();
                mExternal._meObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                // currentIndex is still -1 when the failure happened before the first row, so no
                // row number is shown.
                if (currentIndex == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    // currentIndex is the zero-based row of the import table that failed, so the
                    // first row shows as 0.
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + currentIndex.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                // The restore takes copies with ToList, so clearing the snapshots two steps later
                // does not empty the restored live lists.
                mInternal._mbsObjects = mInternal._mbsObjectsForRestore.ToList();
                mExternal._meObjects = mExternal._meObjectsForRestore.ToList();

                // Resync SG objects
                mInternal.objectsCount = mInternal._mbsObjects.Count;
                mExternal.objectsCount = mExternal._meObjects.Count;

                mInternal._mbsObjectsForRestore.Clear();
                mExternal._meObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Validates the MBS and ME parts of an imported row separately. RowValidation values are
        /// ordered by severity, and the larger of the two results is returned. When the ME part is
        /// checked, its message replaces the MBS message.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation rv = RowValidation.OK;

            // Copy internal columns
            DataGridViewRow tempRow = new DataGridViewRow();
            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                cell.Value = row.Cells[i].Value;
                tempRow.Cells.Add(cell);
                cell.ReadOnly = false;
            }

            // Check Internal row structure
            rv = mInternal.CheckThisExcelRow(tempRow, out errorMessage);

            // The ME part is skipped once the MBS part is already an ERROR.
            if (rv != RowValidation.ERROR)
            {
                tempRow = new DataGridViewRow();

                // Copy external columns
                for (int i = columnsInternal; i < (columnsExternal + columnsInternal); i++)
                {
                    DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                    cell.Value = row.Cells[i].Value;
                    tempRow.Cells.Add(cell);
                    cell.ReadOnly = false;
                }

                // Check external row structure
                RowValidation rvExt = mExternal.CheckThisExcelRow(tempRow, out errorMessage);

                // Worked example: MBS OK and ME ERROR returns ERROR. MBS OK and ME OK returns OK,
                // with errorMessage holding the ME check's text.
                if ((int)rvExt > (int)rv)
                {
                    return rvExt;
                }
            }

            return rv;
        }

        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control c = (Control)sender;
            bool edited = false;
            // Dispatches on the control name. edited becomes true only when the stored value
            // actually changes, so re-selecting the same item does not mark the project dirty.
            switch (c.Name)
            {
                case "cb_byteOrder":
                    ComboBox cbByteOrder = (ComboBox)c;
                    if (mInternal.byteOrder != cbByteOrder.SelectedIndex)
                    {
                        edited = true;
                    }
                    mInternal.byteOrder = (short)cbByteOrder.SelectedIndex;
                    break;
                case "cb_media":
                    ComboBox cb_media = (ComboBox)c;
                    if (mInternal.media != cb_media.SelectedIndex)
                    {
                        edited = true;
                    }
                    mInternal.media = (short)cb_media.SelectedIndex;
                    break;
                case "cb_conType":
                    ComboBox cb_conType = (ComboBox)c;
                    if (mInternal.connectionType != cb_conType.SelectedIndex)
                    {
                        edited = true;
                    }
                    mInternal.connectionType = (short)cb_conType.SelectedIndex;
                    break;
                case "cb_baudrate":
                    ComboBox cb_baudrate = (ComboBox)c;
                    // Convert.ToInt32 throws on combo text that is not a number, and nothing in
                    // this handler catches it.
                    if (mInternal.baudRate != Convert.ToInt32(cb_baudrate.Text))
                    {
                        edited = true;
                    }
                    mInternal.baudRate = Convert.ToInt32(cb_baudrate.Text);
                    break;
                case "cb_dataBits":
                    ComboBox cb_dataBits = (ComboBox)c;
                    if (mInternal.dataBits != Convert.ToInt32(cb_dataBits.Text))
                    {
                        edited = true;
                    }
                    mInternal.dataBits = Convert.ToInt32(cb_dataBits.Text);
                    break;
                case "cb_parity":
                    ComboBox cb_parity = (ComboBox)c;
                    if (mInternal.parity != cb_parity.SelectedIndex)
                    {
                        edited = true;
                    }
                    // The parity index is stored as selected. The data-type presets below write 0,
                    // 2 or 1 into the same field.
                    mInternal.parity = cb_parity.SelectedIndex;
                    break;
                case "cb_stopBits":
                    ComboBox cb_stopBits = (ComboBox)c;
                    if (mInternal.stopBits != Convert.ToInt32(cb_stopBits.Text))
                    {
                        edited = true;
                    }
                    mInternal.stopBits = Convert.ToInt32(cb_stopBits.Text);
                    break;
                // A data type preset overwrites data bits, stop bits and parity together. Presets
                // 0 to 2 differ only in the parity index, and preset 3 uses 2 stop bits. The
                // project is always marked as edited here.
                case "cb_dataType":
                    ComboBox cb_dataType = (ComboBox)c;
                    // A SelectedIndex outside 0 to 3 changes none of the three settings.
                    if (cb_dataType.SelectedIndex == 0)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 1;
                        mInternal.parity = 0;
                    }
                    else if (cb_dataType.SelectedIndex == 1)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 1;
                        mInternal.parity = 2;
                    }
                    else if (cb_dataType.SelectedIndex == 2)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 1;
                        mInternal.parity = 1;
                    }
                    else if (cb_dataType.SelectedIndex == 3)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 2;
                        mInternal.parity = 0;
                    }
                    edited = true;
                    break;
                case "nb_slaveNumber":
                    NumericUpDown nb_modbusAddr = (NumericUpDown)c;
                    // The decimal Value is compared with the stored int and then cast to int,
                    // which drops any fractional part.
                    if (mInternal.slaveNumber != nb_modbusAddr.Value)
                    {
                        edited = true;
                    }
                    mInternal.slaveNumber = (int)nb_modbusAddr.Value;
                    break;
                case "nb_tcpPort":
                    NumericUpDown nb_tcpPort = (NumericUpDown)c;
                    if (mInternal.tcpPort != nb_tcpPort.Value)
                    {
                        edited = true;
                    }
                    mInternal.tcpPort = (int)nb_tcpPort.Value;
                    break;
                case "nb_keepAlive":
                    NumericUpDown nb_keepAlive = (NumericUpDown)c;
                    if (mInternal.keepAlive != nb_keepAlive.Value)
                    {
                        edited = true;
                    }
                    mInternal.keepAlive = (int)nb_keepAlive.Value;
                    break;
                case "rb_updateCOV":
                    // The radio button is read through sender. Only its Checked state is stored,
                    // so the setting is true when this button is checked and false otherwise.
                    RadioButton rb_updateCOV = (RadioButton)sender;
                    if (mInternal.isUpdateCOV != rb_updateCOV.Checked)
                    {
                        edited = true;
                    }
                    mInternal.isUpdateCOV = rb_updateCOV.Checked;
                    break;
                default:
                    break;
            }

            if (edited)
            {
                // UpdateNeedSave gets the changed control as sender, unlike most handlers in this
                // class, which pass an empty string.
                UpdateNeedSave(sender, e);
            }
        }

        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control c = (Control)sender;
            bool edited = false;
            // A control name not listed below changes nothing and leaves the project unmarked.
            switch (c.Name)
            {
                case "nb_pollPeriod":
                    NumericUpDown nb_pollPeriod = (NumericUpDown)c;
                    if (mExternal.pollPeriod != nb_pollPeriod.Value)
                    {
                        edited = true;
                    }
                    // Poll period, answer timeout and controller timeout are stored as ints taken
                    // from the decimal control values, with any fraction dropped.
                    mExternal.pollPeriod = (int)nb_pollPeriod.Value;
                    break;
                case "nb_ansTout":
                    NumericUpDown nb_ansTout = (NumericUpDown)c;
                    if (mExternal.ansTimeout != nb_ansTout.Value)
                    {
                        edited = true;
                    }
                    mExternal.ansTimeout = (int)nb_ansTout.Value;
                    break;
                case "nb_conTout":
                    NumericUpDown nb_conTout = (NumericUpDown)c;
                    if (mExternal.controllerTimeout != nb_conTout.Value)
                    {
                        edited = true;
                    }
                    mExternal.controllerTimeout = (int)nb_conTout.Value;
                    break;
            }
            if (edited)
            {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// Enabling a group creates the controller-wide signals if the controller has none yet,
        /// then that group's signals. Disabling deletes the group's signals, and the controller's
        /// signals only when none of its groups is still enabled.
        /// </summary>
        private void EnableGroup(object sender, EventArgs e)
        {
            // Args holds the controller index, the zero-based group index and the refresh flag, in
            // that order. The sender is the controller with its updated group flags.
            MyEventArgs eventArgs = (MyEventArgs)e;
            int selectedController = (int)eventArgs.Args[0];
            int selectedGroup = (int)eventArgs.Args[1];
            bool updateSignalViewer = (bool)eventArgs.Args[2];
            MEController meController = (MEController)sender;
            if (meController.groups[selectedGroup].enabled)
            {
                // Only the enable path stores the sender in _g50List. The disable path reads the
                // group flags from the sender itself.
                mExternal._g50List[selectedController] = meController;
                int configIDOffset;
                // Controller 0 starts at config ID 0. Any other controller is placed after every
                // existing object.
                if (selectedController != 0)
                {
                    configIDOffset = mExternal._meObjects.Count;
                }
                else
                {
                    configIDOffset = 0;
                }
                // CreateControllerSignals does nothing when the controller already has signals, so
                // the offset matters only for the controller's first enabled group.
                CreateControllerSignals(meController, configIDOffset);
                // The group index is passed 1-based, because CreateGroupSignals treats 0 as "no
                // group".
                CreateGroupSignals(meController, selectedController, selectedGroup + 1);
                mInternal.objectsCount = mInternal._mbsObjects.Count;
                mExternal.objectsCount = mExternal._meObjects.Count;
            }
            else
            {
                // Group signals are deleted first. DeleteControllerSignals then removes the
                // controller-wide signals only if the sender has no enabled group left.
                DeleteGroupSignals(meController, selectedGroup + 1);
                DeleteControllerSignals(meController);
            }
            // With the flag false, neither event is raised, and refreshing the grid and the saved
            // state is left to the caller.
            if (updateSignalViewer)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// Returns the config ID just after the last signal of the same controller with a lower
        /// group index. Controller-wide signals have group -1, so once they exist the list is never
        /// empty. First() throws when it is.
        /// </summary>
        private int CalculteIdToInsert(int selectedController, int selectedGroup)
        {
            // Worked example: with controller-wide signals at 0 to 27 and group 0 at 28 to 56,
            // enabling group 2 of the same controller considers IDs up to 56 and returns 57. A
            // group 3 already present has a higher group index and is skipped, so group 2 lands
            // before it.
            List<MEObject> temp = mExternal._meObjects.Where(x => x.g50ID == selectedController && x.groupID < selectedGroup).ToList();
            temp = temp.OrderByDescending(x => x.configID).ToList();
            return temp.First().configID + 1;
        }

        private void ModifyGroup(object sender, EventArgs e)
        {
            MyEventArgs eventArgs = (MyEventArgs)e;
            MEGroup meGroup = (MEGroup)sender;
            int selectedController = (int)eventArgs.Args[0];
            int selectedGroup = (int)eventArgs.Args[1];
            // The group settings are stored and the project is marked unsaved; no signal is
            // created or removed.
            mExternal._g50List[selectedController].groups[selectedGroup] = meGroup;
            UpdateNeedSave("", e);
        }

        private void ModifyControllerNoUpdate(object sender, EventArgs e)
        {
            MyEventArgs eventArgs = (MyEventArgs)e;
            MEController meController = (MEController)sender;
            int selectedController = (int)eventArgs.Args[0];
            // The whole controller is stored without creating or removing any signal.
            mExternal._g50List[selectedController] = meController;
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Rebuilds the signals of one enabled group in place. Nothing changes in the signal list
        /// when the group is disabled.
        /// </summary>
        private void ModifyGroupUpdate(object sender, EventArgs e)
        {
            MyEventArgs eventArgs = (MyEventArgs)e;
            MEGroup meGroup = (MEGroup)sender;
            int selectedController = (int)eventArgs.Args[0];
            int selectedGroup = (int)eventArgs.Args[1];
            mExternal._g50List[selectedController].groups[selectedGroup] = meGroup;
            if (!mExternal._g50List[selectedController].groups[selectedGroup].enabled)
            {
                return;
            }
            // Deletion matches groupID against the zero-based selectedGroup, while
            // CreateGroupSignals below takes selectedGroup + 1.
            List<MEObject> deleteList = mExternal._meObjects.Where(x => x.groupID == selectedGroup && x.g50ID == selectedController).ToList();
            // Deleting from the highest configID down keeps the IDs still to be deleted valid,
            // since DeleteObject renumbers everything after the removed entry.
            deleteList = deleteList.OrderByDescending(x => x.configID).ToList();
            foreach (MEObject obj in deleteList)
            {
                // DeleteObject also removes the MBS partner at the same index.
                DeleteObject(obj.configID);
            }
            CreateGroupSignals(mExternal._g50List[selectedController], selectedController, selectedGroup + 1);
            mInternal.objectsCount = mInternal._mbsObjects.Count;
            mExternal.objectsCount = mExternal._meObjects.Count;
            UpdateSignalsGridView("", e);
            UpdateNeedSave("", e);
        }

        private void StopUpdate(object sender, EventArgs e)
        {
            // Forwards the stop request to the grid as StopUpdateSignalsGridView, with an empty
            // string as sender.
            StopUpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Rebuilds all signals of a controller: the controller-wide signals first, then those of
        /// each enabled group, in group order. A controller with no enabled group only has its
        /// settings stored.
        /// </summary>
        private void ModifyController(object sender, EventArgs e)
        {
            MyEventArgs eventArgs = (MyEventArgs)e;
            MEController meController = (MEController)sender;
            int selectedController = (int)eventArgs.Args[0];
            mExternal._g50List[selectedController] = meController;
            bool anyGroupEnabled = false;
            foreach (MEGroup group in meController.groups)
            {
                if (group.enabled)
                {
                    // One enabled group is enough. The loop keeps going, but the flag stays true
                    // once set.
                    anyGroupEnabled = true;
                }
            }
            if (!anyGroupEnabled)
            {
                return;
            }
            // Every signal of the controller is deleted, controller-wide ones included, so
            // CreateControllerSignals below finds none and recreates them.
            List<MEObject> deleteList = mExternal._meObjects.Where(x => x.g50ID == selectedController).ToList();
            deleteList = deleteList.OrderByDescending(x => x.configID).ToList();
            foreach (MEObject obj in deleteList)
            {
                DeleteObject(obj.configID);
            }
            int configIDOffset;
            if (selectedController == 0)
            {
                configIDOffset = 0;
            }
            else
            {
                // For any controller other than 0, the rebuilt signals start after all objects
                // still present, so they end up at the end of both lists.
                configIDOffset = mExternal._meObjects.Count;
            }
            CreateControllerSignals(meController, configIDOffset);
            // Groups are rebuilt in ascending order, so each insert point from CalculteIdToInsert
            // falls after the groups already rebuilt.
            for (int g = 0; g < mExternal._g50List[selectedController].groups.Count; g++)
            {
                if (mExternal._g50List[selectedController].groups[g].enabled)
                {
                    CreateGroupSignals(mExternal._g50List[selectedController], selectedController, g + 1);
                }
            }
            mInternal.objectsCount = mInternal._mbsObjects.Count;
            mExternal.objectsCount = mExternal._meObjects.Count;
            UpdateSignalsGridView("", e);
            UpdateNeedSave("", e);
        }

        private void DeleteControllerSignals(MEController g50)
        {
            // A single enabled group is enough to keep the controller-wide signals.
            bool delete = true;
            foreach (MEGroup group in g50.groups)
            {
                if (group.enabled)
                {
                    delete = false;
                }
            }
            if (delete)
            {
                DeleteThisControllerSignals(g50);
            }
        }

        /// <summary>
        /// Only creates signals when the controller has none. Existing config IDs after the offset
        /// are shifted first, and both lists are then re-sorted by configID so list position
        /// matches configID again.
        /// </summary>
        private int CreateControllerSignals(MEController g50, int configIDOffset)
        {
            // The list collects every ME object whose g50ID is this controller's index; only its
            // size is used.
            var group = mExternal._meObjects.Where(x => x.g50ID == g50.index).ToList();
            if (group.Count == 0)
            {
                //There are no signals for this controller - ensure that ids are appropriate
                int numberToIncrement = 28;
                mInternal.IncrementIdxConfig(configIDOffset - 1, numberToIncrement);
                mExternal.IncrementIdxConfig(configIDOffset - 1, numberToIncrement);
                CreateThisControllerSignals(g50, configIDOffset);
                // After the shift and the insert, sorting by configID puts each object at the
                // position its ID names, on both sides.
                mInternal._mbsObjects = mInternal._mbsObjects.OrderBy(x => x.configID).ToList();
                mExternal._meObjects = mExternal._meObjects.OrderBy(x => x.configID).ToList();
                return configIDOffset + 10;
            }
            else
            {
                //There are already signals related with this controller - do nothing
                return configIDOffset;
            }
        }

        private void DeleteThisControllerSignals(MEController g50)
        {
            List<MEObject> deleteList = mExternal._meObjects.Where(x => x.g50ID == g50.index).ToList();
            deleteList = deleteList.OrderByDescending(x => x.configID).ToList();
            foreach (MEObject obj in deleteList)
            {
                DeleteObject(obj.configID);
            }
        }

        /// <summary>
        /// System component groups get no signals.
        /// </summary>
        private void CreateGroupSignals(MEController g50, int selectedController, int enabledIndex)
        {
            if (enabledIndex != 0)
            {
                int selectedGroup = enabledIndex - 1;
                if (g50.groups[selectedGroup].type == MEGroupType.SYS_COMPONENT)
                {
                    return;
                }
                int configIDtoInsert = CalculteIdToInsert(selectedController, selectedGroup);
                // The shift size must equal the number of objects CreateSignalsWithParams adds for
                // this group. Otherwise config IDs collide or leave gaps after the re-sort.
                int numberToIncrement = GetSignalsToAdd(mExternal._g50List[selectedController], selectedGroup);
                // IncrementIdxConfig is called on both sides with the same arguments, so MBS and
                // ME config IDs move together and the pairs stay aligned.
                mInternal.IncrementIdxConfig(configIDtoInsert - 1, numberToIncrement);
                mExternal.IncrementIdxConfig(configIDtoInsert - 1, numberToIncrement);
                // The new signals are created from configIDtoInsert into the freed IDs, and the
                // sort below moves them into place.
                CreateSignalsWithParams(g50.index, g50.model, g50.compatibility, g50.groups[selectedGroup], configIDtoInsert);
                mInternal._mbsObjects = mInternal._mbsObjects.OrderBy(x => x.configID).ToList();
                mExternal._meObjects = mExternal._meObjects.OrderBy(x => x.configID).ToList();
            }
        }

        /// <summary>
        /// Counts the signals CreateSignalsWithParams adds for the same group, condition by
        /// condition. For example, an IC group on an AE_200 with compatibility 0, no dual setpoint
        /// and no URC counts 29.
        /// </summary>
        internal int GetSignalsToAdd(MEController meG50, int selectedGroup)
        {
            int numberSignalToAdd = 0;
            MEGroupType groupType = meG50.groups[selectedGroup].type;
            bool urc = meG50.groups[selectedGroup].urc;
            bool dualSetPoint = meG50.groups[selectedGroup].dualSetPoint;

            // On/off signal is added always, independently of the group type
            numberSignalToAdd++;

            // The checks below follow CreateSignalsWithParams offset by offset. This one counts
            // the operation-mode signal at +1, which IC, FU, LC, BU, WH and CEH groups get and
            // other types do not.
            if (groupType == MEGroupType.IC || groupType == MEGroupType.FU)
            {
                numberSignalToAdd++;
            }
            else if (groupType == MEGroupType.LC)
            {
                numberSignalToAdd++;
            }
            else if (groupType == MEGroupType.BU || groupType == MEGroupType.WH || groupType == MEGroupType.CEH)
            {
                numberSignalToAdd++;
            }
            // Fan speed at +2, for IC, FU and LC groups.
            if (groupType == MEGroupType.IC || groupType == MEGroupType.FU)
            {
                numberSignalToAdd++;
            }
            else if (groupType == MEGroupType.LC)
            {
                numberSignalToAdd++;
            }
            // Vane position at +3, for IC groups only.
            if (groupType == MEGroupType.IC)
            {
                numberSignalToAdd++;
            }
            // Setpoint at +4, for IC, FU, BU, WH and CEH groups; LC groups get none.
            if (groupType == MEGroupType.IC || groupType == MEGroupType.FU)
            {
                numberSignalToAdd++;
            }
            else if (groupType == MEGroupType.IC || groupType == MEGroupType.BU || groupType == MEGroupType.WH || groupType == MEGroupType.CEH)
            {
                numberSignalToAdd++;
            }
            // Ambient temperature at +5, for every type except LC. The IC check after it counts
            // operating status at +6.
            if (groupType != MEGroupType.LC)
            {
                numberSignalToAdd++;
            }
            if (groupType == MEGroupType.IC)
            {
                numberSignalToAdd++;
            }

            // General signals are always added (independently of the Group configuration - fixed checkbox)
            numberSignalToAdd++;
            numberSignalToAdd++;
            numberSignalToAdd++;
            numberSignalToAdd++;
            numberSignalToAdd++;
            numberSignalToAdd++;
            numberSignalToAdd++;
            numberSignalToAdd++;
            // The eight increments just above stand for offsets +7 to +14. This one is the
            // set-temperature item at +15 for non-LC types, and the next is the filter item at +16
            // for IC, LC and FU.
            if (groupType != MEGroupType.LC)
            {
                numberSignalToAdd++;
            }
            if (groupType == MEGroupType.IC || groupType == MEGroupType.LC || groupType == MEGroupType.FU)
            {
                numberSignalToAdd++;
            }

            // The items at +17 to +19 exist only on AE_200 or EB_50GU with compatibility 0.
            if (meG50.model == ControllerModel.AE_200 || meG50.model == ControllerModel.EB_50GU)
            {
                if (meG50.compatibility == 0)
                {
                    if (groupType == MEGroupType.IC || groupType == MEGroupType.FU)
                    {
                        numberSignalToAdd++;
                    }
                    if (groupType == MEGroupType.IC || groupType == MEGroupType.LC || groupType == MEGroupType.FU)
                    {
                        numberSignalToAdd++;
                    }
                    if (groupType == MEGroupType.IC || groupType == MEGroupType.FU)
                    {
                        numberSignalToAdd++;
                    }
                }
            }
            // Setback control at +20 needs AE_200 or EB_50GU. The six setpoint restrictions at +21
            // to +26 are counted for every IC or FU group.
            if (groupType == MEGroupType.IC || groupType == MEGroupType.FU)
            {
                if (meG50.model == ControllerModel.AE_200 || meG50.model == ControllerModel.EB_50GU)
                {
                    numberSignalToAdd++;
                }
                numberSignalToAdd++;
                numberSignalToAdd++;
                numberSignalToAdd++;
                numberSignalToAdd++;
                numberSignalToAdd++;
                numberSignalToAdd++;
            }
            // The five dual-setpoint checks stand for offsets +27 to +31, one per SETTEMP pair.
            // Each one needs dualSetPoint and one of the two controller models.
            if ((((groupType == MEGroupType.IC || groupType == MEGroupType.FU) && (meG50.model == ControllerModel.AE_200 || meG50.model == ControllerModel.EB_50GU) && (meG50.compatibility == CompatibilityMode.NEW_MODEL))) & dualSetPoint)
            {
                numberSignalToAdd++;
            }
            else
            {
                if (((groupType == MEGroupType.BU || groupType == MEGroupType.WH || groupType == MEGroupType.CEH) && (meG50.model == ControllerModel.AE_200 || meG50.model == ControllerModel.EB_50GU)) & dualSetPoint)
                {
                    numberSignalToAdd++;
                }
            }
            if ((((groupType == MEGroupType.IC || groupType == MEGroupType.FU) && (meG50.model == ControllerModel.AE_200 || meG50.model == ControllerModel.EB_50GU) && (meG50.compatibility == CompatibilityMode.NEW_MODEL))) & dualSetPoint)
            {
                numberSignalToAdd++;
            }
            else
            {
                if (((groupType == MEGroupType.BU || groupType == MEGroupType.WH || groupType == MEGroupType.CEH) && (meG50.model == ControllerModel.AE_200 || meG50.model == ControllerModel.EB_50GU)) & dualSetPoint)
                {
                    numberSignalToAdd++;
                }
            }
            if ((((groupType == MEGroupType.IC || groupType == MEGroupType.FU) && (meG50.model == ControllerModel.AE_200 || meG50.model == ControllerModel.EB_50GU))) & dualSetPoint)
            {
                numberSignalToAdd++;
            }
            else
            {
                if (((groupType == MEGroupType.BU || groupType == MEGroupType.WH || groupType == MEGroupType.CEH) && (meG50.model == ControllerModel.AE_200 || meG50.model == ControllerModel.EB_50GU)) & dualSetPoint)
                {
                    numberSignalToAdd++;
                }
            }
            if ((((groupType == MEGroupType.IC || groupType == MEGroupType.FU) && (meG50.model == ControllerModel.AE_200 || meG50.model == ControllerModel.EB_50GU))) & dualSetPoint)
            {
                numberSignalToAdd++;
            }
            else
            {
                if (((groupType == MEGroupType.BU || groupType == MEGroupType.WH || groupType == MEGroupType.CEH) && (meG50.model == ControllerModel.AE_200 || meG50.model == ControllerModel.EB_50GU)) & dualSetPoint)
                {
                    numberSignalToAdd++;
                }
            }
            if ((((groupType == MEGroupType.IC || groupType == MEGroupType.FU) && (meG50.model == ControllerModel.AE_200 || meG50.model == ControllerModel.EB_50GU))) & dualSetPoint)
            {
                numberSignalToAdd++;
            }
            else
            {
                if (((groupType == MEGroupType.BU || groupType == MEGroupType.WH || groupType == MEGroupType.CEH) && (meG50.model == ControllerModel.AE_200 || meG50.model == ControllerModel.EB_50GU)) & dualSetPoint)
                {
                    numberSignalToAdd++;
                }
            }

            // Humidity, brightness and occupancy at +32 to +34, for IC or FU groups with urc on
            // either of the two models.
            if ((((groupType == MEGroupType.IC || groupType == MEGroupType.FU) && (meG50.model == ControllerModel.AE_200 || meG50.model == ControllerModel.EB_50GU))) & urc)
            {
                numberSignalToAdd++;
                numberSignalToAdd++;
                numberSignalToAdd++;
            }
            // Outdoor temperature at +35, only for CEH groups on AE_200.
            if (meG50.model == ControllerModel.AE_200 && groupType == MEGroupType.CEH)
            {
                numberSignalToAdd++;
            }
            // Filter sign and its reset at +36 and +37, for IC, LC and FU. Worked example: an LC
            // group on AE_200 with compatibility 0 counts 1+1+1+8+1+1+2 = 15. On another model the
            // fan-speed item drops out and the count is 14.
            if (groupType == MEGroupType.IC || groupType == MEGroupType.LC || groupType == MEGroupType.FU)
            {
                numberSignalToAdd++;
                numberSignalToAdd++;
            }

            return numberSignalToAdd;
        }

        private void DeleteGroupSignals(MEController g50, int enabledIndex)
        {
            if (enabledIndex != 0)
            {
                // enabledIndex is 1-based, so this removes the objects of this controller with
                // groupID enabledIndex - 1, highest configID first.
                List<MEObject> deleteList = mExternal._meObjects.Where(x => x.groupID == enabledIndex - 1 && x.g50ID == g50.index).ToList();
                deleteList = deleteList.OrderByDescending(x => x.configID).ToList();
                foreach (MEObject obj in deleteList)
                {
                    DeleteObject(obj.configID);
                }
            }
        }

        /// <summary>
        /// Creates the 28 controller-wide signals, group -1, with register addresses baseFloat + 0
        /// to 27, where baseFloat = index × 30. For example, controller 2 uses 60 to 87. With
        /// configID -1 the signals are appended at the end of each list.
        /// </summary>
        private void CreateThisControllerSignals(MEController g50, int configID = -1)
        {
            int objectConfigID;
            int baseFloat;
            baseFloat = g50.index * 30;
            // Internal Objects first (MBS)
            if (configID == -1)
            {
                // With no offset the pairs go after every existing MBS object. The ME side below
                // uses its own count, which gives the same start while both lists have the same
                // length.
                objectConfigID = mInternal._mbsObjects.Count;
            }
            else
            {
                objectConfigID = configID;
            }
            // Arguments are evaluated left to right, so the first argument receives n and the
            // second receives n + 1 after the post-increment.
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_COMERR, true) + GetAllowedValues(SIG_MBS_ME_ALL_COMERR, true), true, 16, 0, baseFloat + 0, 255, 0, true, true, false, -1, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_RESET, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_RESET, true), true, 16, 0, baseFloat + 1, 255, 1, true, true, false, -1, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_ON, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_ON, true), true, 16, 0, baseFloat + 2, 255, 1, true, true, false, 3, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_OFF, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_OFF, true), true, 16, 0, baseFloat + 3, 255, 1, true, true, false, 2, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_MODE_IC_AUTO, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_MODE_IC_AUTO, true), true, 16, 0, baseFloat + 4, 255, 1, true, true, false, 2, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_MODE_IC_HEAT, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_MODE_IC_HEAT, true), true, 16, 0, baseFloat + 5, 255, 1, true, true, false, 3, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_MODE_IC_DRY, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_MODE_IC_DRY, true), true, 16, 0, baseFloat + 6, 255, 1, true, true, false, 4, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_MODE_IC_FAN, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_MODE_IC_FAN, true), true, 16, 0, baseFloat + 7, 255, 1, true, true, false, 5, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_MODE_IC_COOL, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_MODE_IC_COOL, true), true, 16, 0, baseFloat + 8, 255, 1, true, true, false, 6, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_MODE_IC_SETBACK, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_MODE_IC_SETBACK, true), true, 16, 0, baseFloat + 9, 255, 1, true, true, false, 9, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_MODE_LC_LCAUTO, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_MODE_LC_LCAUTO, true), true, 16, 0, baseFloat + 10, 255, 1, true, true, false, 2, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_MODE_LC_HEATREC, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_MODE_LC_HEATREC, true), true, 16, 0, baseFloat + 11, 255, 1, true, true, false, 3, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_MODE_LC_BYPASS, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_MODE_LC_BYPASS, true), true, 16, 0, baseFloat + 12, 255, 1, true, true, false, 4, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_FS_IC_AUTO, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_FS_IC_AUTO, true), true, 16, 0, baseFloat + 13, 255, 1, true, true, false, 2, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_FS_IC_LOW, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_FS_IC_LOW, true), true, 16, 0, baseFloat + 14, 255, 1, true, true, false, 3, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_FS_IC_MID1, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_FS_IC_MID1, true), true, 16, 0, baseFloat + 15, 255, 1, true, true, false, 5, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_FS_IC_MID2, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_FS_IC_MID2, true), true, 16, 0, baseFloat + 16, 255, 1, true, true, false, 4, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_FS_IC_HIGH, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_FS_IC_HIGH, true), true, 16, 0, baseFloat + 17, 255, 1, true, true, false, 6, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_FS_LC_LOW, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_FS_LC_LOW, true), true, 16, 0, baseFloat + 18, 255, 1, true, true, false, 3, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_FS_LC_HIGH, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_FS_LC_HIGH, true), true, 16, 0, baseFloat + 19, 255, 1, true, true, false, 4, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_VANES_AUTO, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_VANES_AUTO, true), true, 16, 0, baseFloat + 20, 255, 1, true, true, false, 2, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_VANES_HORIZ, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_VANES_HORIZ, true), true, 16, 0, baseFloat + 21, 255, 1, true, true, false, 3, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_VANES_POS2, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_VANES_POS2, true), true, 16, 0, baseFloat + 22, 255, 1, true, true, false, 4, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_VANES_POS3, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_VANES_POS3, true), true, 16, 0, baseFloat + 23, 255, 1, true, true, false, 5, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_VANES_POS4, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_VANES_POS4, true), true, 16, 0, baseFloat + 24, 255, 1, true, true, false, 6, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_VANES_VERT, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_VANES_VERT, true), true, 16, 0, baseFloat + 25, 255, 1, true, true, false, 7, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_VANES_SWING, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_VANES_SWING, true), true, 16, 0, baseFloat + 26, 255, 1, true, true, false, 8, false);
            // The setpoint pair is the only controller-wide MBS object whose last argument is
            // true, the same value the per-group setpoint rows use.
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ALL_W_SETPOINT, true) + GetAllowedValues(SIG_MBS_ME_ALL_W_SETPOINT, true), true, 16, 0, baseFloat + 27, 255, 1, true, true, false, 0, true);

            // External objects (ME)
            if (configID == -1)
            {
                objectConfigID = mExternal._meObjects.Count;
            }
            else
            {
                objectConfigID = configID;
            }

            // ME objects reuse the same starting config ID, so each one pairs with the MBS object
            // created at the same position above.
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, true, -1, (int)SIG_MBS_ME_ALL_COMERR);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, 11, (int)SIG_MBS_ME_ALL_W_RESET);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, 0, (int)SIG_MBS_ME_ALL_W_ON);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, 0, (int)SIG_MBS_ME_ALL_W_OFF);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, SIG_MBS_ME_ROOMHUMIDTY, (int)SIG_MBS_ME_ALL_W_MODE_IC_AUTO);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, SIG_MBS_ME_ROOMHUMIDTY, (int)SIG_MBS_ME_ALL_W_MODE_IC_HEAT);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, SIG_MBS_ME_ROOMHUMIDTY, (int)SIG_MBS_ME_ALL_W_MODE_IC_DRY);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, SIG_MBS_ME_ROOMHUMIDTY, (int)SIG_MBS_ME_ALL_W_MODE_IC_FAN);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, SIG_MBS_ME_ROOMHUMIDTY, (int)SIG_MBS_ME_ALL_W_MODE_IC_COOL);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, SIG_MBS_ME_ROOMHUMIDTY, (int)SIG_MBS_ME_ALL_W_MODE_IC_SETBACK);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, SIG_MBS_ME_BRIGHTNESS, (int)SIG_MBS_ME_ALL_W_MODE_LC_LCAUTO);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, SIG_MBS_ME_BRIGHTNESS, (int)SIG_MBS_ME_ALL_W_MODE_LC_HEATREC);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, SIG_MBS_ME_BRIGHTNESS, (int)SIG_MBS_ME_ALL_W_MODE_LC_BYPASS);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, SIG_MBS_ME_OUTDOORTEMP, (int)SIG_MBS_ME_ALL_W_FS_IC_AUTO);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, SIG_MBS_ME_OUTDOORTEMP, (int)SIG_MBS_ME_ALL_W_FS_IC_LOW);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, SIG_MBS_ME_OUTDOORTEMP, (int)SIG_MBS_ME_ALL_W_FS_IC_MID1);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, SIG_MBS_ME_OUTDOORTEMP, (int)SIG_MBS_ME_ALL_W_FS_IC_MID2);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, SIG_MBS_ME_OUTDOORTEMP, (int)SIG_MBS_ME_ALL_W_FS_IC_HIGH);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, SIG_MBS_ME_FILTERSIGN, (int)SIG_MBS_ME_ALL_W_FS_LC_LOW);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, SIG_MBS_ME_FILTERSIGN, (int)SIG_MBS_ME_ALL_W_FS_LC_HIGH);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, 3, (int)SIG_MBS_ME_ALL_W_VANES_AUTO);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, 3, (int)SIG_MBS_ME_ALL_W_VANES_HORIZ);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, 3, (int)SIG_MBS_ME_ALL_W_VANES_POS2);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, 3, (int)SIG_MBS_ME_ALL_W_VANES_POS3);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, 3, (int)SIG_MBS_ME_ALL_W_VANES_POS4);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, 3, (int)SIG_MBS_ME_ALL_W_VANES_VERT);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, 3, (int)SIG_MBS_ME_ALL_W_VANES_SWING);
            mExternal.CreateMEObject(objectConfigID++, objectConfigID, -1, g50.index, true, true, false, 4, (int)SIG_MBS_ME_ALL_W_SETPOINT);
        }

        /// <summary>
        /// Creates one group's signals. Each signal has a fixed register offset from baseFloat =
        /// (controller × 50 + group idx + 1) × 100. For example, controller 1, group idx 4 gives
        /// 5500, with offsets up to +37, so signals left out leave address gaps. The ME part must
        /// follow the same conditions in the same order to stay paired.
        /// </summary>
        private void CreateSignalsWithParams(int g50Index, ControllerModel controllerModel, CompatibilityMode compatibility, MEGroup group, int configID = -1)
        {
            int objectConfigID;
            int baseFloat = (g50Index * 50 + (group.idx + 1)) * 100;
            // Internal Objects first (MBS)
            if (configID == -1)
            {
                // With no offset the MBS objects are appended after the current list.
                objectConfigID = mInternal._mbsObjects.Count;
            }
            else
            {
                objectConfigID = configID;
            }
            // On/off at offset +0 is created for every group type. Each later signal keeps its
            // fixed offset even when signals before it are skipped.
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ONOFF) + GetAllowedValues(SIG_MBS_ME_ONOFF), true, 16, 0, baseFloat, 255, 2, true, false, false, -1, false);
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_OPMODE_IC) + GetAllowedValues(SIG_MBS_ME_OPMODE_IC), true, 16, 0, baseFloat + 1, 255, 2, true, false, false, -1, false);
            }
            else if (group.type == MEGroupType.LC)
            {
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_OPMODE_LOSS) + GetAllowedValues(SIG_MBS_ME_OPMODE_LOSS), true, 16, 0, baseFloat + 1, 255, 2, true, false, false, -1, false);
            }
            else if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_OPMODE_ATW) + GetAllowedValues(SIG_MBS_ME_OPMODE_ATW), true, 16, 0, baseFloat + 1, 255, 2, true, false, false, -1, false);
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_FANSPEED_IC) + GetAllowedValues(SIG_MBS_ME_FANSPEED_IC), true, 16, 0, baseFloat + 2, 255, 2, true, false, false, -1, false);
            }
            else if (group.type == MEGroupType.LC)
            {
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_FANSPEED_LOSS) + GetAllowedValues(SIG_MBS_ME_FANSPEED_LOSS), true, 16, 0, baseFloat + 2, 255, 2, true, false, false, -1, false);
            }
            if (group.type == MEGroupType.IC)
            {
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_VANEPOS) + GetAllowedValues(SIG_MBS_ME_VANEPOS), true, 16, 0, baseFloat + 3, 255, 2, true, false, false, -1, false);
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                // IC and FU groups get the FU setpoint text, and BU, WH and CEH groups get the
                // other one; both use offset +4.
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_SETPOINT_FU) + GetAllowedValues(SIG_MBS_ME_SETPOINT_FU), true, 16, 1, baseFloat + 4, 255, 2, true, false, false, 0, true);
            }
            else if (group.type == MEGroupType.IC || group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_SETPOINT_OTHER) + GetAllowedValues(SIG_MBS_ME_SETPOINT_OTHER), true, 16, 1, baseFloat + 4, 255, 2, true, false, false, 0, true);
            }
            if (group.type != MEGroupType.LC)
            {
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_AMBTEMP) + GetAllowedValues(SIG_MBS_ME_AMBTEMP), true, 16, 1, baseFloat + 5, 255, 0, true, false, false, -1, false);
            }
            if (group.type == MEGroupType.IC)
            {
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_OPSTATUS_LOSS) + GetAllowedValues(SIG_MBS_ME_OPSTATUS_LOSS), true, 16, 0, baseFloat + 6, 255, 2, true, false, false, -1, false);
            }
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_OPTIME_X100) + GetAllowedValues(SIG_MBS_ME_OPTIME_X100), true, 16, 0, baseFloat + 7, 255, 0, true, false, false, -1, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_OPTIME_100) + GetAllowedValues(SIG_MBS_ME_OPTIME_100), true, 16, 0, baseFloat + 8, 255, 0, true, false, false, -1, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ERRORSTATUS) + GetAllowedValues(SIG_MBS_ME_ERRORSTATUS), true, 16, 0, baseFloat + 9, 255, 0, true, false, false, -1, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ERRORCODE) + GetAllowedValues(SIG_MBS_ME_ERRORCODE), true, 16, 1, baseFloat + 10, 255, 0, true, false, false, -1, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ERRORRESET) + GetAllowedValues(SIG_MBS_ME_ERRORRESET), true, 16, 0, baseFloat + 11, 255, 1, true, false, false, -1, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_MODEL) + GetAllowedValues(SIG_MBS_ME_MODEL), true, 16, 0, baseFloat + 12, 255, 0, true, false, false, -1, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_DRIVEITEM) + GetAllowedValues(SIG_MBS_ME_DRIVEITEM), true, 16, 0, baseFloat + 13, 255, 2, true, false, false, -1, false);
            mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_MODEITEM) + GetAllowedValues(SIG_MBS_ME_MODEITEM), true, 16, 0, baseFloat + 14, 255, 2, true, false, false, -1, false);
            if (group.type != MEGroupType.LC)
            {
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_SETTEMPITEM) + GetAllowedValues(SIG_MBS_ME_SETTEMPITEM), true, 16, 0, baseFloat + 15, 255, 2, true, false, false, -1, false);
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.LC || group.type == MEGroupType.FU)
            {
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_FILTERITEM) + GetAllowedValues(SIG_MBS_ME_FILTERITEM), true, 16, 0, baseFloat + 16, 255, 2, true, false, false, -1, false);
            }
            // The three local-panel items at +17 to +19 depend on model and compatibility before
            // group type.
            if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
            {
                if (compatibility == 0)
                {
                    if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
                    {
                        mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_AIRDIRITEM) + GetAllowedValues(SIG_MBS_ME_AIRDIRITEM), true, 16, 0, baseFloat + 17, 255, 2, true, false, false, -1, false);
                    }
                    if (group.type == MEGroupType.IC || group.type == MEGroupType.FU || group.type == MEGroupType.LC)
                    {
                        mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_FANSPEEDITEM) + GetAllowedValues(SIG_MBS_ME_FANSPEEDITEM), true, 16, 0, baseFloat + 18, 255, 2, true, false, false, -1, false);
                    }
                    if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
                    {
                        mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_TIMERITEM) + GetAllowedValues(SIG_MBS_ME_TIMERITEM), true, 16, 0, baseFloat + 19, 255, 2, true, false, false, -1, false);
                    }
                }
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_SETBACKCTRL) + GetAllowedValues(SIG_MBS_ME_SETBACKCTRL), true, 16, 0, baseFloat + 20, 255, 2, true, false, false, -1, false);
                }
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_COOLMIN) + GetAllowedValues(SIG_MBS_ME_COOLMIN), true, 16, 1, baseFloat + 21, 255, 2, true, false, false, 0, true);
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_COOLMAX) + GetAllowedValues(SIG_MBS_ME_COOLMAX), true, 16, 1, baseFloat + 22, 255, 2, true, false, false, 0, true);
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_HEATMIN) + GetAllowedValues(SIG_MBS_ME_HEATMIN), true, 16, 1, baseFloat + 23, 255, 2, true, false, false, 0, true);
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_HEATMAX) + GetAllowedValues(SIG_MBS_ME_HEATMAX), true, 16, 1, baseFloat + 24, 255, 2, true, false, false, 0, true);
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_AUTOMIN) + GetAllowedValues(SIG_MBS_ME_AUTOMIN), true, 16, 1, baseFloat + 25, 255, 2, true, false, false, 0, true);
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_AUTOMAX) + GetAllowedValues(SIG_MBS_ME_AUTOMAX), true, 16, 1, baseFloat + 26, 255, 2, true, false, false, 0, true);
            }
            // For IC and FU, the first two dual setpoints also need compatibility 0, while the
            // later three need only dualSetPoint. For BU, WH and CEH, all five need only
            // dualSetPoint.
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (compatibility == 0 && group.dualSetPoint == true)
                    {
                        mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_SETTEMP1) + GetAllowedValues(SIG_MBS_ME_SETTEMP1), true, 16, 1, baseFloat + 27, 255, 2, true, false, false, 0, true);
                    }
                }
            }
            else if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (group.dualSetPoint == true)
                    {
                        mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_SETTEMP1_ATW) + GetAllowedValues(SIG_MBS_ME_SETTEMP1_ATW), true, 16, 1, baseFloat + 27, 255, 2, true, false, false, 0, true);
                    }
                }
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (compatibility == 0 && group.dualSetPoint == true)
                    {
                        mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_SETTEMP2) + GetAllowedValues(SIG_MBS_ME_SETTEMP2), true, 16, 1, baseFloat + 28, 255, 2, true, false, false, 0, true);
                    }
                }
            }
            else if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (group.dualSetPoint == true)
                    {
                        mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_SETTEMP2_ATW) + GetAllowedValues(SIG_MBS_ME_SETTEMP2_ATW), true, 16, 1, baseFloat + 28, 255, 2, true, false, false, 0, true);
                    }
                }
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (group.dualSetPoint == true)
                    {
                        mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_SETTEMP3) + GetAllowedValues(SIG_MBS_ME_SETTEMP3), true, 16, 1, baseFloat + 29, 255, 2, true, false, false, 0, true);
                    }
                }
            }
            else if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (group.dualSetPoint == true)
                    {
                        mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_SETTEMP3_ATW) + GetAllowedValues(SIG_MBS_ME_SETTEMP3_ATW), true, 16, 1, baseFloat + 29, 255, 2, true, false, false, 0, true);
                    }
                }
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (group.dualSetPoint == true)
                    {
                        mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_SETTEMP4) + GetAllowedValues(SIG_MBS_ME_SETTEMP4), true, 16, 1, baseFloat + 30, 255, 2, true, false, false, 0, true);
                    }
                }
            }
            else if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (group.dualSetPoint == true)
                    {
                        mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_SETTEMP4_ATW) + GetAllowedValues(SIG_MBS_ME_SETTEMP4_ATW), true, 16, 1, baseFloat + 30, 255, 2, true, false, false, 0, true);
                    }
                }
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (group.dualSetPoint == true)
                    {
                        mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_SETTEMP5) + GetAllowedValues(SIG_MBS_ME_SETTEMP5), true, 16, 1, baseFloat + 31, 255, 2, true, false, false, 0, true);
                    }
                }
            }
            else if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (group.dualSetPoint == true)
                    {
                        mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_SETTEMP5_ATW) + GetAllowedValues(SIG_MBS_ME_SETTEMP5_ATW), true, 16, 1, baseFloat + 31, 255, 2, true, false, false, 0, true);
                    }
                }
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (group.urc == true)
                    {
                        mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_ROOMHUMIDTY) + GetAllowedValues(SIG_MBS_ME_ROOMHUMIDTY), true, 16, 0, baseFloat + 32, 255, 0, true, false, false, -1, false);
                        mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_BRIGHTNESS) + GetAllowedValues(SIG_MBS_ME_BRIGHTNESS), true, 16, 0, baseFloat + 33, 255, 0, true, false, false, -1, false);
                        mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_OCCUPANCY) + GetAllowedValues(SIG_MBS_ME_OCCUPANCY), true, 16, 0, baseFloat + 34, 255, 0, true, false, false, -1, false);
                    }
                }
            }
            if (controllerModel == ControllerModel.AE_200 && group.type == MEGroupType.CEH)
            {
                // The outdoor temperature signal exists only for CEH groups on AE_200.
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_OUTDOORTEMP) + GetAllowedValues(SIG_MBS_ME_OUTDOORTEMP), true, 16, 1, baseFloat + 35, 255, 0, true, false, false, -1, false);
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.LC || group.type == MEGroupType.FU)
            {
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_FILTERSIGN) + GetAllowedValues(SIG_MBS_ME_FILTERSIGN), true, 16, 0, baseFloat + 36, 255, 0, true, false, false, -1, false);
                mInternal.CreateMBSObject(objectConfigID++, objectConfigID, GetSignalDescription(SIG_MBS_ME_FILTERSIGN_TGR) + GetAllowedValues(SIG_MBS_ME_FILTERSIGN_TGR), true, 16, 0, baseFloat + 37, 255, 1, true, false, false, -1, false);
            }
            // objectsCount is set to the next free config ID, which is the list length only when
            // the group was appended at the end.
            mInternal.objectsCount = objectConfigID;

            // External Objects (ME) mirroring created Internal objects
            if (configID == -1)
            {
                objectConfigID = mExternal._meObjects.Count;
            }
            else
            {
                objectConfigID = configID;
            }

            // The ME side starts again from the same config ID, so the first ME object pairs with
            // the first MBS object created above.
            mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 0, (int)SIG_MBS_ME_ONOFF);
            objectConfigID++;
            // The ME side advances objectConfigID in a separate statement after each call. Its
            // conditions match the MBS block above one for one, so both blocks add the same number
            // of objects.
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 1, (int)SIG_MBS_ME_OPMODE_IC);
                objectConfigID++;
            }
            else if (group.type == MEGroupType.LC)
            {
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 1, (int)SIG_MBS_ME_OPMODE_LOSS);
                objectConfigID++;
            }
            else if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 1, (int)SIG_MBS_ME_OPMODE_ATW);
                objectConfigID++;
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 2, (int)SIG_MBS_ME_FANSPEED_IC);
                objectConfigID++;
            }
            else if (group.type == MEGroupType.LC)
            {
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 2, (int)SIG_MBS_ME_FANSPEED_LOSS);
                objectConfigID++;
            }
            if (group.type == MEGroupType.IC)
            {
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 3, (int)SIG_MBS_ME_VANEPOS);
                objectConfigID++;
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 4, (int)SIG_MBS_ME_SETPOINT_FU, 0);
                objectConfigID++;
            }
            else if (group.type == MEGroupType.IC || group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 4, (int)SIG_MBS_ME_SETPOINT_OTHER, 0);
                objectConfigID++;
            }
            if (group.type != MEGroupType.LC)
            {
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 5, (int)SIG_MBS_ME_AMBTEMP, 0);
                objectConfigID++;
            }
            if (group.type == MEGroupType.IC)
            {
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 6, (int)SIG_MBS_ME_OPSTATUS_LOSS);
                objectConfigID++;
            }
            // For the two operation-time signals the eighth argument differs from the MBS register
            // offset: 8 and 48 here, against +7 and +8 on the MBS side.
            mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 8, (int)SIG_MBS_ME_OPTIME_X100, 1);
            objectConfigID++;
            mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 48, (int)SIG_MBS_ME_OPTIME_100);
            objectConfigID++;
            mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 9, (int)SIG_MBS_ME_ERRORSTATUS);
            objectConfigID++;
            mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 10, (int)SIG_MBS_ME_ERRORCODE);
            objectConfigID++;
            mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, false, 11, (int)SIG_MBS_ME_ERRORRESET);
            objectConfigID++;
            mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 12, (int)SIG_MBS_ME_MODEL);
            objectConfigID++;
            mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 13, (int)SIG_MBS_ME_DRIVEITEM);
            objectConfigID++;
            mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 14, (int)SIG_MBS_ME_MODEITEM);
            objectConfigID++;
            if (group.type != MEGroupType.LC)
            {
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 15, (int)SIG_MBS_ME_SETTEMPITEM);
                objectConfigID++;
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.LC || group.type == MEGroupType.FU)
            {
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 16, (int)SIG_MBS_ME_FILTERITEM);
                objectConfigID++;
            }
            if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
            {
                if (compatibility == 0)
                {
                    if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
                    {
                        mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 17, (int)SIG_MBS_ME_AIRDIRITEM);
                        objectConfigID++;
                    }
                    if (group.type == MEGroupType.IC || group.type == MEGroupType.FU || group.type == MEGroupType.LC)
                    {
                        mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 18, (int)SIG_MBS_ME_FANSPEEDITEM);
                        objectConfigID++;
                    }
                    if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
                    {
                        mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 19, (int)SIG_MBS_ME_TIMERITEM);
                        objectConfigID++;
                    }
                }
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 20, (int)SIG_MBS_ME_SETBACKCTRL);
                    objectConfigID++;
                }
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 21, (int)SIG_MBS_ME_COOLMIN, 0);
                objectConfigID++;
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 22, (int)SIG_MBS_ME_COOLMAX, 0);
                objectConfigID++;
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 23, (int)SIG_MBS_ME_HEATMIN, 0);
                objectConfigID++;
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 24, (int)SIG_MBS_ME_HEATMAX, 0);
                objectConfigID++;
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 25, (int)SIG_MBS_ME_AUTOMIN, 0);
                objectConfigID++;
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 26, (int)SIG_MBS_ME_AUTOMAX, 0);
                objectConfigID++;
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (compatibility == 0 && group.dualSetPoint == true)
                    {
                        mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 27, (int)SIG_MBS_ME_SETTEMP1, 0);
                        objectConfigID++;
                    }
                }
            }
            else if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (group.dualSetPoint == true)
                    {
                        mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 27, (int)SIG_MBS_ME_SETTEMP1_ATW, 0);
                        objectConfigID++;
                    }
                }
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (compatibility == 0 && group.dualSetPoint == true)
                    {
                        // SIG_MBS_ME_HEATMAX is used here only for its value 28, which equals this
                        // signal's MBS offset +28. AUTOMIN, AUTOMAX and SETTEMP1 below do the same
                        // for +29 to +31.
                        mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, (int)SIG_MBS_ME_HEATMAX, (int)SIG_MBS_ME_SETTEMP2, 0);
                        objectConfigID++;
                    }
                }
            }
            else if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (group.dualSetPoint == true)
                    {
                        mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, (int)SIG_MBS_ME_HEATMAX, (int)SIG_MBS_ME_SETTEMP2_ATW, 0);
                        objectConfigID++;
                    }
                }
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (group.dualSetPoint == true)
                    {
                        mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, (int)SIG_MBS_ME_AUTOMIN, (int)SIG_MBS_ME_SETTEMP3, 0);
                        objectConfigID++;
                    }
                }
            }
            else if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (group.dualSetPoint == true)
                    {
                        mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, (int)SIG_MBS_ME_AUTOMIN, (int)SIG_MBS_ME_SETTEMP3_ATW, 0);
                        objectConfigID++;
                    }
                }
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (group.dualSetPoint == true)
                    {
                        mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, (int)SIG_MBS_ME_AUTOMAX, (int)SIG_MBS_ME_SETTEMP4, 0);
                        objectConfigID++;
                    }
                }
            }
            else if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (group.dualSetPoint == true)
                    {
                        mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, (int)SIG_MBS_ME_AUTOMAX, (int)SIG_MBS_ME_SETTEMP4_ATW, 0);
                        objectConfigID++;
                    }
                }
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (group.dualSetPoint == true)
                    {
                        mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, (int)SIG_MBS_ME_SETTEMP1, (int)SIG_MBS_ME_SETTEMP5, 0);
                        objectConfigID++;
                    }
                }
            }
            else if (group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (group.dualSetPoint == true)
                    {
                        mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, (int)SIG_MBS_ME_SETTEMP1, (int)SIG_MBS_ME_SETTEMP5_ATW, 0);
                        objectConfigID++;
                    }
                }
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.FU)
            {
                if (controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200)
                {
                    if (group.urc == true)
                    {
                        mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 32, (int)SIG_MBS_ME_ROOMHUMIDTY);
                        objectConfigID++;
                        mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 33, (int)SIG_MBS_ME_BRIGHTNESS);
                        objectConfigID++;
                        mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, 34, (int)SIG_MBS_ME_OCCUPANCY);
                        objectConfigID++;
                    }
                }
            }
            if (controllerModel == ControllerModel.AE_200 && group.type == MEGroupType.CEH)
            {
                // SIG_MBS_ME_SETTEMP3 passes 35 here, the same number as the MBS offset +35 of the
                // outdoor temperature signal.
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, (int)SIG_MBS_ME_SETTEMP3, (int)SIG_MBS_ME_OUTDOORTEMP, 0);
                objectConfigID++;
            }
            if (group.type == MEGroupType.IC || group.type == MEGroupType.LC || group.type == MEGroupType.FU)
            {
                // SIG_MBS_ME_SETTEMP3_ATW passes 36, the MBS offset of the filter sign. The reset
                // that follows passes a literal 37.
                mExternal.CreateMEObject(objectConfigID, objectConfigID, group.idx, g50Index, false, true, true, (int)SIG_MBS_ME_SETTEMP3_ATW, (int)SIG_MBS_ME_FILTERSIGN);
                objectConfigID++;
                mExternal.CreateMEObject(objectConfigID, mExternal._meObjects.Count, group.idx, g50Index, false, true, false, 37, (int)SIG_MBS_ME_FILTERSIGN_TGR);
                objectConfigID++;
            }
            // objectsCount is set to the next free ID, as on the MBS side. The callers of
            // CreateGroupSignals in this class reset both counts from the list lengths afterwards.
            mExternal.objectsCount = objectConfigID;
        }

        /// <summary>
        /// Each text ends with a space because the allowed-values text from GetAllowedValues is
        /// appended directly after it.
        /// </summary>
        private string GetSignalDescription(int signalSpecIndex, bool isGeneralSignal = false)
        {
            // General indexes 0 to 27 and group indexes 0 to 46 share numbers, so the flag alone
            // picks the table. An index with no case returns an empty string.
            if (isGeneralSignal)
            {
                switch (signalSpecIndex)
                {
                    case 0:
                        return "Centralized controller communication error ";
                    case 1:
                        return "Reset errors for all the groups ";
                    case 2:
                        return "On (all the groups) ";
                    case 3:
                        return "Off (all the groups) ";
                    case 4:
                        return "Operation Mode Auto (all the IC groups) ";
                    case 5:
                        return "Operation Mode Heat (all the IC groups) ";
                    case 6:
                        return "Operation Mode Dry (all the IC groups) ";
                    case 7:
                        return "Operation Mode Fan (all the IC groups) ";
                    case 8:
                        return "Operation Mode Cool (all the IC groups) ";
                    case 9:
                        return "Operation Mode Setback (all the IC groups) ";
                    case 10:
                        return "Operation Mode LC_Auto (all the LOSSNAY groups) ";
                    case 11:
                        return "Operation Mode Heat Recovery (all the LOSSNAY groups) ";
                    case 12:
                        return "Operation Mode Bypass (all the LOSSNAY groups) ";
                    // Cases 13 to 17 share one description, and the distinct text comes from
                    // GetAllowedValues. For example, index 15 reads "Fan Speed (all the IC groups)
                    // [1-Set Fan Speed Mid-1]".
                    case 13:
                        return "Fan Speed (all the IC groups) ";
                    case 14:
                        return "Fan Speed (all the IC groups) ";
                    case 15:
                        return "Fan Speed (all the IC groups) ";
                    case 16:
                        return "Fan Speed (all the IC groups) ";
                    case 17:
                        return "Fan Speed (all the IC groups) ";
                    case 18:
                        return "Fan Speed (all the LOSSNAY groups) ";
                    case 19:
                        return "Fan Speed (all the LOSSNAY groups) ";
                    case 20:
                        return "Vane position (all the IC groups) ";
                    case 21:
                        return "Vane position (all the IC groups) ";
                    case 22:
                        return "Vane position (all the IC groups) ";
                    case 23:
                        return "Vane position (all the IC groups) ";
                    case 24:
                        return "Vane position (all the IC groups) ";
                    case 25:
                        return "Vane position (all the IC groups) ";
                    case 26:
                        return "Vane position (all the IC groups) ";
                    case SIG_MBS_ME_ALL_W_SETPOINT:
                        return "Individual Temperature Setpoint(ºC)(all the groups) ";
                    default:
                        return "";
                }
            }

            switch (signalSpecIndex)
            {
                case 0:
                    return "On/Off ";
                case 1:
                    return "Operation Mode IC ";
                case 2:
                    return "Operation Mode LOSSNAY ";
                case 3:
                    return "Operation Mode ATW & HWHP ";
                case 4:
                    return "Fan Speed IC ";
                case 5:
                    return "Fan Speed LOSSNAY ";
                case 6:
                    return "Vane position ";
                // Indexes 7 and 8 share one description; GetAllowedValues gives them different
                // ranges.
                case 7:
                    return "Temperature Setpoint (ºC) ";
                case 8:
                    return "Temperature Setpoint (ºC) ";
                case 9:
                    return "Ambient Temperature (ºC/x10ºC) ";
                case 10:
                    return "Operational Status for Lossnay or OA ";
                case 11:
                    return "Group operation time (x100 hours) ";
                case 12:
                    return "Group operation time (%100 hours) ";
                case 13:
                    return "Group error status ";
                case 14:
                    return "Group error code ";
                case 15:
                    return "Group error reset ";
                case 16:
                    return "Group model ";
                case 17:
                    return "Allow ON/OFF control from the local panel ";
                case 18:
                    return "Allow operation mode control from the local panel ";
                case 19:
                    return "Allow set point control from the local panel ";
                case 20:
                    return "Allow filter reset control from the local panel ";
                case 21:
                    return "Allow air direction control from the local panel ";
                case 22:
                    return "Allow fan speed control from the local panel ";
                case 23:
                    return "Allow timer control from the local panel ";
                case 24:
                    return "Setback control ";
                case 25:
                    return "Minimum cool setpoint restriction ";
                case 26:
                    return "Maximum cool setpoint restriction ";
                case 27:
                    return "Minimum heat setpoint restriction ";
                case 28:
                    return "Maximum heat setpoint restriction ";
                case 29:
                    return "Minimum auto setpoint restriction ";
                case 30:
                    return "Maximum auto setpoint restriction ";
                // From 31 to 40, odd indexes describe the IC and FU setpoints and even ones the
                // ATW and HWHP setpoints. These are the same pairs CreateSignalsWithParams picks
                // between.
                case 31:
                    return "Cool/dry/auto(upper) dual temperature setpoint (ºC) ";
                case 32:
                    return "Heating ATW & HWHP temperature setpoint (ºC) ";
                case 33:
                    return "Heat/auto(lower) dual temperature setpoint (ºC) ";
                case 34:
                    return "Heating ECO ATW temperature setpoint (ºC) ";
                case 35:
                    return "Auto single temperature setpoint (ºC) ";
                case 36:
                    return "Hot water ATW & HWHP temperature setpoint (ºC) ";
                case 37:
                    return "Setback upper temperature setpoint (ºC) ";
                case 38:
                    return "Anti-Freeze ATW temperature setpoint (ºC) ";
                case 39:
                    return "Setback lower temperature setpoint (ºC) ";
                case 40:
                    return "Cooling ATW temperature setpoint (ºC) ";
                case 41:
                    return "Room Humidity ";
                case 42:
                    return "Brightness status ";
                case 43:
                    return "Occupancy ";
                case 44:
                    return "Outdoor temperature ";
                case 45:
                    return "Filter status ";
                case 46:
                    return "Dirty filter indication reset ";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Ranges here are the text shown to the user. They are not checked against values.
        /// </summary>
        private string GetAllowedValues(int signalSpecIndex, bool isGeneral = false)
        {
            // The general table is used when isGeneral is true, as GetInternalDiagnosticTooltip
            // requests for group -1 objects; otherwise the per-group table below applies.
            if (isGeneral)
            {
                switch (signalSpecIndex)
                {
                    case 0:
                        return "[0-Ok, 1-Communication error]";
                    case 1:
                        return "[1-Reset the errors]";
                    case 2:
                        return "[1-Set the groups On]";
                    case 3:
                        return "[1-Set the groups Off]";
                    case 4:
                        return "[1-Set Auto Mode]";
                    case 5:
                        return "[1-Set Heat Mode]";
                    case 6:
                        return "[1-Set Dry Mode]";
                    case 7:
                        return "[1-Set Fan Mode]";
                    case 8:
                        return "[1-Set Cool Mode]";
                    case 9:
                        return "[1-Set Setback Mode]";
                    case 10:
                        return "[1-Set LC_Auto Mode]";
                    case 11:
                        return "[1-Set Heat Recovery Mode]";
                    case 12:
                        return "[1-Set Bypass Mode]";
                    case 13:
                        return "[1-Set Fan Speed Auto]";
                    case 14:
                        return "[1-Set Fan Speed Low]";
                    case 15:
                        return "[1-Set Fan Speed Mid-1]";
                    case 16:
                        return "[1-Set Fan Speed Mid-2]";
                    case 17:
                        return "[1-Set Fan Speed High]";
                    case 18:
                        return "[1-Set Fan Speed Low]";
                    case 19:
                        return "[1-Set Fan Speed High]";
                    case 20:
                        return "[1-Set Vanes Auto]";
                    case 21:
                        return "[1-Set Vanes Horizontal]";
                    case 22:
                        return "[1-Set Vanes Position-2]";
                    case 23:
                        return "[1-Set Vanes Position-3]";
                    case 24:
                        return "[1-Set Vanes Position-4]";
                    case 25:
                        return "[1-Set Vanes Vertical]";
                    case 26:
                        return "[1-Set Vanes Swing]";
                    case SIG_MBS_ME_ALL_W_SETPOINT:
                        return "[5..90 ºC]";
                    default:
                        return "";
                }
            }

            switch (signalSpecIndex)
            {
                case 0:
                    return "[0-Off, 1-On]";
                case 1:
                    return "[0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Auto Heat, 6-Auto Cool, 7-Setback, 8-Setbackheat, 9-Setbackcool]";
                case 2:
                    return "[0-LC_Auto, 1-Heat Recovery, 2-Bypass]";
                case 3:
                    return "[0-Hot_Water, 1-Heating, 2-Heating_Eco, 3-Anti_Freeze, 4-Cooling]";
                case 4:
                    return "[0-Auto, 1-Low, 2-Mid2, 3-Mid1, 4-High]";
                case 5:
                    return "[1-Mid2, 2-High]";
                case 6:
                    return "[0-Auto, 1-Horizontal, 2-Position-2, 3-Position-3, 4-Position-4, 5-Vertical, 6-Swing]";
                case 7:
                    return "[Cool or dry:19..30 ºC; Heat or Auto:17..28 ºC]";
                case 8:
                    return "[5..90 ºC]";
                case 9:
                    return "[0.0..99.9]";
                case 10:
                    return "[0-Off, 1-Low, 2-High]";
                case 11:
                    return "[0..9999]";
                case 12:
                    return "[0..99]";
                case 13:
                    return "[0-No error; 1-Group error]";
                case SIG_MBS_ME_ERRORCODE:
                    return "[Number of the error code (XXXX)]";
                case SIG_MBS_ME_ERRORRESET:
                    return "[1-Reset the error]";
                case SIG_MBS_ME_MODEL:
                    return "[Model of units connected to group ]";
                case SIG_MBS_ME_DRIVEITEM:
                    return "[0-Allow, 1-Not allow]";
                case SIG_MBS_ME_MODEITEM:
                    return "[0-Allow, 1-Not allow]";
                case SIG_MBS_ME_SETTEMPITEM:
                    return "[0-Allow, 1-Not allow]";
                case SIG_MBS_ME_FILTERITEM:
                    return "[0-Allow, 1-Not allow]";
                case SIG_MBS_ME_AIRDIRITEM:
                    return "[0-Allow, 1-Not allow]";
                case SIG_MBS_ME_FANSPEEDITEM:
                    return "[0-Allow, 1-Not allow]";
                case SIG_MBS_ME_TIMERITEM:
                    return "[0-Allow, 1-Not allow]";
                case SIG_MBS_ME_SETBACKCTRL:
                    return "[0-Disable, 1-Enable]";
                case SIG_MBS_ME_COOLMIN:
                    return "[4.5..35ºC]";
                case SIG_MBS_ME_COOLMAX:
                    return "[4.5..35ºC]";
                case SIG_MBS_ME_HEATMIN:
                    return "[4.5..35ºC]";
                case SIG_MBS_ME_HEATMAX:
                    return "[4.5..35ºC]";
                case SIG_MBS_ME_AUTOMIN:
                    return "[4.5..35ºC]";
                case SIG_MBS_ME_AUTOMAX:
                    return "[4.5..35ºC]";
                case SIG_MBS_ME_SETTEMP1:
                    return "[4.5..90ºC]";
                case 32:
                    return "[4.5..90ºC]";
                case SIG_MBS_ME_SETTEMP2:
                    return "[4.5..90ºC]";
                case 34:
                    return "[4.5..90ºC]";
                case SIG_MBS_ME_SETTEMP3:
                    return "[4.5..90ºC]";
                case 36:
                    return "[4.5..90ºC]";
                case SIG_MBS_ME_SETTEMP4:
                    return "[4.5..90ºC]";
                case 38:
                    return "[4.5..90ºC]";
                case SIG_MBS_ME_SETTEMP5:
                    return "[4.5..90ºC]";
                case 40:
                    return "[4.5..90ºC]";
                case SIG_MBS_ME_ROOMHUMIDTY:
                    return "[0..100%]";
                case SIG_MBS_ME_BRIGHTNESS:
                    return "[0: Dark, 1: Bright]";
                case SIG_MBS_ME_OCCUPANCY:
                    return "[0: Absence, 1:Occupancy]";
                case SIG_MBS_ME_OUTDOORTEMP:
                    return "[0.0..99.9]";
                case SIG_MBS_ME_FILTERSIGN:
                    return "[0-Ok, 1-Dirty]";
                case SIG_MBS_ME_FILTERSIGN_TGR:
                    return "[1: Reset the filter]";
                default:
                    return "";
            }
        }

        public override List<int> GetListVisibleCols()
        {
            List<int> listVisibleCols = new List<int>();

            // Parse starting with MBS 
            int initialIndex = 0;
            // MBS visible columns are listed from index 0 and ME columns from
            // mInternal.columnsCount, so the list uses combined-row indexes.
            mInternal.GetVisibleColumns(listVisibleCols, initialIndex);

            // Parse starting with ME
            initialIndex += mInternal.columnsCount;
            mExternal.GetVisibleColumns(listVisibleCols, initialIndex);

            return listVisibleCols;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            // This class's ConversionsEnabled returns false, so the list comes back empty here.
            List<DataGridViewColumn> listOfColumns = new List<DataGridViewColumn>();

            // If conversions are enabled, create a new column
            if (ConversionsEnabled())
            {
                DataGridViewCell cell = new DataGridViewTextBoxCell();
                DataGridViewTextButtonColumn conversionCol = new DataGridViewTextButtonColumn();
                conversionCol.Name = Resources.column_conversions;
                conversionCol.ReadOnly = false;
                conversionCol.Width = 80;
                conversionCol.SortMode = DataGridViewColumnSortMode.Automatic;
                // When the conversion column is built, it starts hidden.
                conversionCol.Visible = false;
                conversionCol.CellTemplate = cell;
                conversionCol.ToolTipText = Resources.column_conversionTooltip;
                listOfColumns.Add(conversionCol);
            }
            return listOfColumns;
        }

        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalMBS form = (frmInternalMBS)_form;
            mInternal.LoadFormOptions(form, false);
        }

        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalME form = (frmExternalME)_form;
            // _mComm is whatever InitializeComms stored last, or null before it has run.
            mExternal.LoadFormOptions(form, _mComm);
            
        }

        public override void InitializeComms(SelroTor commObject, Control _form)
        {
            frmExternalME form = (frmExternalME)_form;
            _mComm = commObject;
            form.InitializeComms(_mComm);
            // The form gets the controller and group limits from the current license settings,
            // which UpdateProjectLicense sets.
            form.InitializeLicense(mExternal.maxControllers, mExternal.maxGroups);
        }

        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            // cb_autoBacName and b_autoEnumBacInstance are hidden here, and only the register
            // auto-enumeration event is wired.
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.AutoEnumRegister += AutoEnumRegister;
            return control;
        }

        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct autoEnumData = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            // The start value and the step come from the sender. A false result from
            // AutoEnumRegisters returns without marking the project unsaved.
            if (!mInternal.AutoEnumRegisters(autoEnumData.startIndex, autoEnumData.increment, selectedCells, 0))
            {
                return;
            }
            UpdateNeedSave(sender, e);
        }

        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool result = true;
            // Columns past both protocol blocks allow multi-change. ME columns are checked with an
            // index rebased to 0.
            if (columnIndex < mInternal.columnsCount)
            {
                result = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                result = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
            }
            return result;
        }

        public override bool IsEnabledObject(int objectID)
        {
            // Every object counts as enabled here, whatever its ID.
            return true;
        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // Only the MBS side's check is applied; ME values are not tested here.
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }
            return true;
        }

        public override bool IsFixedRows()
        {
            return true;
        }

        public override bool AllowCheckProject()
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
        /// Controller-wide signals (group -1) use the IC value table.
        /// </summary>
        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            MEObject meObject = mExternal._meObjects[objIndex];
            MEGroupType type;
            if (meObject.groupID != -1)
            {
                // A group object takes its type from the controller's group list at index groupID,
                // which relies on groupID being the group's position in that list.
                type = mExternal._g50List[meObject.g50ID].groups[meObject.groupID].type;
            }
            else
            {
                type = MEGroupType.IC;
            }
            return JalvirixME.GetSignalAllowedValues(meObject.signalIndex, type);
        }

        public override string GetInternalDiagnosticTooltip(int objIndex)
        {
            MEObject meObject = mExternal._meObjects[objIndex];
            // The ME object's spec index picks the MBS-side allowed-values text. Worked example:
            // spec 27 gives "[5..90 ºC]" for a controller-wide object (group -1) and "[4.5..35ºC]"
            // for a group object.
            return GetAllowedValues(meObject.signalSpecIndex, meObject.groupID == -1);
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

        /// <summary>
        /// Conversions and all signal tables are regenerated. Only the enabled flag of each signal
        /// is carried over from the old objects.
        /// </summary>
        public override void RecreateSignals(Version projVersion)
        {
            // Create conversions
            InitializeConversions();

            // Create objects (Modbus and ME) removing old signals but preserve enabled state
            List<MBSObject> _userMBSObjects = mInternal._mbsObjects.ToList();
            // Both copies are taken before the Clear calls below, because the old objects are
            // needed afterwards to carry over the enabled flags.
            List<MEObject> _userMEObjects = mExternal._meObjects.ToList();

            mInternal._mbsObjects.Clear();
            mExternal._meObjects.Clear();

            // With both lists empty, InitializeControllers finds nothing to delete and regenerates
            // signals for every controller that has an enabled group.
            InitializeControllers();

            RestoreUserConfig(_userMBSObjects, _userMEObjects);
        }

        /// <summary>
        /// The old lists are paired by index. A new object matches an old one on group, signal
        /// index, spec index and controller. Old signals with no match in the new table are
        /// dropped.
        /// </summary>
        private void RestoreUserConfig(List<MBSObject> _userMBSObjects, List<MEObject> _userMEObjects)
        {
            for (int i = 0; i < _userMBSObjects.Count; i++)
            {
                // The ME object at position i belongs with the MBS object at i, and the match
                // found in the new ME list gives the index into the new MBS list. FindIndex takes
                // the first match, so only the first of several identical new objects receives the
                // old flag.
                var index = mExternal._meObjects.FindIndex(x => x.groupID == _userMEObjects[i].groupID && x.signalIndex == _userMEObjects[i].signalIndex && x.signalSpecIndex == _userMEObjects[i].signalSpecIndex && x.g50ID == _userMEObjects[i].g50ID);
                if (index != -1)
                {
                    MBSObject temp = mInternal._mbsObjects[index];
                    temp.isEnabled = _userMBSObjects[i].isEnabled;
                    mInternal._mbsObjects[index] = temp;
                }
            }
        }

        private void InitializeControllers()
        {
            for (int i = 0; i < mExternal._g50List.Count; i++)
            {
                bool atLeastAnEnabledGroup = false;

                foreach (MEGroup g in mExternal._g50List[i].groups)
                {
                    if (g.enabled)
                        atLeastAnEnabledGroup = true;
                }

                // Controllers with no enabled group get no signals, and any existing ones are left
                // as they are.
                if (!atLeastAnEnabledGroup)
                    continue;

                // g50ID is compared with the loop index i, so controller IDs must equal their
                // positions in _g50List.
                var deleteList = mExternal._meObjects.Where(x => x.g50ID == i).ToList();
                deleteList = deleteList.OrderByDescending(x => x.configID).ToList();
                foreach (MEObject obj in deleteList)
                {
                    DeleteObject(obj.configID);
                }

                int configIDOffset;
                // Controller 0 starts at ID 0, and every other controller goes after all objects
                // present.
                if (i == 0)
                {
                    configIDOffset = 0;
                }
                else
                {
                    configIDOffset = mExternal._meObjects.Count;
                }

                CreateControllerSignals(mExternal._g50List[i], configIDOffset);

                for (int g = 0; g < mExternal._g50List[i].groups.Count; g++)
                {
                    if (mExternal._g50List[i].groups[g].enabled)
                    {
                        CreateGroupSignals(mExternal._g50List[i], i, g + 1);
                    }
                }
                mInternal.objectsCount = mInternal._mbsObjects.Count;
                mExternal.objectsCount = mExternal._meObjects.Count;
            }
        }

        private void InitializeConversions()
        {
            // Filters are cleared and none are added back, so the filter list is empty after this
            // method.
            mOperations.Clear();
            mFilters.Clear();

            // The first argument is the operation ID. Operations with ID 2 and above are LUT
            // remaps, and the first parameter of each selects an entry of mRemappings.
            mOperations.Add(JalvirixConversion.CreateConversion(0,       // On/off (0 or 1)
                                                               Conversion.ConversionType.ARITH, 1f, 1f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(1,   // Fan speed (0,1.. or 512,1..)
                                                               Conversion.ConversionType.ARITH, -2f, 1f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(2,   // Operation mode remapping (ME)
                                                               ConversionType.LUT_REMAP, 0f, 0f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(3,   // Operation mode remapping (ME)
                                                               ConversionType.LUT_REMAP, 1f, 0f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(4,   // Operation mode remapping (ME)
                                                               ConversionType.LUT_REMAP, 2f, 0f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(5,   // Operation mode remapping (ME)
                                                               ConversionType.LUT_REMAP, 3f, 0f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(6,   // Operation mode remapping (ME)
                                                               ConversionType.LUT_REMAP, 4f, 0f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(7,   // Operation mode remapping (ME)
                                                               ConversionType.LUT_REMAP, 5f, 0f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(8,   // Operation mode remapping (ME)
                                                               ConversionType.LUT_REMAP, 6f, 0f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(9,   // Operation mode remapping (ME)
                                                               ConversionType.LUT_REMAP, 7f, 0f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(10,   // Operation mode remapping (ME)
                                                               ConversionType.LUT_REMAP, 8f, 0f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(11,   // Operation mode remapping (ME)
                                                               ConversionType.LUT_REMAP, 9f, 0f, 0f, 0f));
            mRemappings.Clear();
            // Each remapping turns the single input 1 into its own output value. For example,
            // remapping 3 outputs 3.
            mRemappings.Add(JalvirixConversion.CreateRemapping(0, 1, 0f, 0f, new float[] { 1f }, new float[] { 0f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(1, 1, 0f, 0f, new float[] { 1f }, new float[] { 1f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(2, 1, 0f, 0f, new float[] { 1f }, new float[] { 2f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(3, 1, 0f, 0f, new float[] { 1f }, new float[] { 3f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(4, 1, 0f, 0f, new float[] { 1f }, new float[] { 4f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(5, 1, 0f, 0f, new float[] { 1f }, new float[] { 5f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(6, 1, 0f, 0f, new float[] { 1f }, new float[] { 6f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(7, 1, 0f, 0f, new float[] { 1f }, new float[] { 7f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(8, 1, 0f, 0f, new float[] { 1f }, new float[] { 8f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(9, 1, 0f, 0f, new float[] { 1f }, new float[] { 9f }));
        }


        /// <summary>
        /// A border is drawn where the controller or group changes from the previous row. cfgID
        /// equal to the count means past the last row, so no border is drawn.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                // Worked example: with controller-wide rows 0 to 27 in group -1 and group 0
                // starting at 28, IncludeTableBorder(28, 27) returns true and
                // IncludeTableBorder(27, 26) returns false.
                if (cfgID == mExternal._meObjects.Count)
                {
                    return false;
                }
                if (mExternal._meObjects[cfgID].g50ID != mExternal._meObjects[lastIndex].g50ID || mExternal._meObjects[cfgID].groupID != mExternal._meObjects[lastIndex].groupID)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // An index outside the list is logged and treated as no border.
                JalvirixLog.WriteError(ex);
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

        /// <summary>
        /// ME columns are checked with an index rebased to 0 by subtracting the MBS column count.
        /// Columns past both protocols are accepted.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            // Internal
            if (colIndex < mInternal.columnsCount)
            {
                bool result = mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage);
                return result;
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                bool result = mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);
                return result;
            }
            return true;
        }
    }
}
