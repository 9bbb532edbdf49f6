/*
 * Keeps a BACnet server object list (mInternal) and an FJ object list (mExternal) side by side, so
 * that each grid row shows one BACnet object next to its FJ partner. Entry i of one list is paired
 * with entry i of the other, and both carry the same ConfigID. Unit events from the FJ form
 * create, delete or rebuild fixed blocks of signals per air unit. They open a gap in ConfigID
 * order, fill it, and then re-sort both lists by ConfigID. Grid rows hold the BACnet columns first
 * and the FJ columns after them, so FJ column indices are shifted by the BACnet column count.
 * Before a build, PreXBLActions selects the active objects, renumbers their cross-references and
 * rebuilds the conversion, alarm and state tables; PostXBLActions puts _bacObjects back in
 * ConfigID order.
 */
using ClosedXML.Excel;
using QuameTix.Common;
using QuameTix.Properties;
using QuameTix.Protocols;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Protocols.FJ;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Resources = QuameTix.Properties.Resources;

namespace QuameTix.Projects
{
    /// <summary>
    /// Project type that pairs a BACnet server with the FJ side. Most overrides either delegate to
    /// one helper or split a row or a request between the two helpers by column position or line
    /// prefix.
    /// </summary>
    public class JalvirixProjectBacnetFj : JalvirixProject
    {
        #region Signals_Indexes
        /// <summary>
        /// The nine broadcast indices follow the same order as the names in GetBACNameFromIndex,
        /// from Gateway_ES_Setting at 0 to Batch_RC_Prohibition_Setting at 8, and the same order in
        /// which CreateGeneralSignalsWithParams creates them.
        /// </summary>
        private const int SIG_BAC_FJ_ALL_C_GATEWAYES = 0;
        private const int SIG_BAC_FJ_ALL_S_GATEWAYES = 1;
        private const int SIG_BAC_FJ_ALL_S_ERROR = 2;
        private const int SIG_BAC_FJ_ALL_S_ERRORCODE = 3;
        private const int SIG_BAC_FJ_ALL_C_ONOFF = 4;
        private const int SIG_BAC_FJ_ALL_C_MODE = 5;
        private const int SIG_BAC_FJ_ALL_C_FANSPEED = 6;
        private const int SIG_BAC_FJ_ALL_C_SETPOINT = 7;
        private const int SIG_BAC_FJ_ALL_S_DISABLE = 8;
        
        /// <summary>
        /// Indices 0 to 36 give the 37 signals of one indoor unit, matching COUNT_IU_SIGNALS.
        /// CreateIndoorSignals creates the FJ objects in exactly this index order, so the index of
        /// a signal is also its offset inside the unit's block. For the C_ indices the sixth
        /// CreateFJObject argument is false, and for the S_ indices it is true.
        /// </summary>
        private const int SIG_BAC_FJ_IU_S_EXIST = 0;
        private const int SIG_BAC_FJ_IU_C_ONOFF = 1;
        private const int SIG_BAC_FJ_IU_S_ONOFF = 2;
        private const int SIG_BAC_FJ_IU_C_OPMODE = 3;
        private const int SIG_BAC_FJ_IU_S_OPMODE = 4;
        private const int SIG_BAC_FJ_IU_C_FANSPEED = 5;
        private const int SIG_BAC_FJ_IU_S_FANSPEED = 6;
        private const int SIG_BAC_FJ_IU_C_AIRFLOWVT = 7;
        private const int SIG_BAC_FJ_IU_S_AIRFLOWVT = 8;
        private const int SIG_BAC_FJ_IU_C_AIRFLOWHZ = 9;
        private const int SIG_BAC_FJ_IU_S_AIRFLOWHZ = 10;
        private const int SIG_BAC_FJ_IU_C_SETPOINT = 11;
        private const int SIG_BAC_FJ_IU_S_SETPOINT = 12;
        private const int SIG_BAC_FJ_IU_S_AMBTEMP = 13;
        private const int SIG_BAC_FJ_IU_C_RC_PROHIBIT = 14;
        private const int SIG_BAC_FJ_IU_S_RC_PROHIBIT = 15;
        private const int SIG_BAC_FJ_IU_C_THERMOSTAT_OFF = 16;
        private const int SIG_BAC_FJ_IU_S_THERMOSTAT_OFF = 17;
        private const int SIG_BAC_FJ_IU_C_RESET_FILTER = 18;
        private const int SIG_BAC_FJ_IU_S_FILTERSIGN = 19;
        private const int SIG_BAC_FJ_IU_S_EMERGENCY = 20;
        private const int SIG_BAC_FJ_IU_S_ERROR = 21;
        private const int SIG_BAC_FJ_IU_S_ERRORCODE = 22;
        private const int SIG_BAC_FJ_IU_C_TEMPLIMVALID = 23;
        private const int SIG_BAC_FJ_IU_S_TEMPLIMVALID = 24;
        private const int SIG_BAC_FJ_IU_C_AUTOTEMP_LOWLIM = 25;
        private const int SIG_BAC_FJ_IU_S_AUTOTEMP_LOWLIM = 26;
        private const int SIG_BAC_FJ_IU_C_AUTOTEMP_HILIM = 27;
        private const int SIG_BAC_FJ_IU_S_AUTOTEMP_HILIM = 28;
        private const int SIG_BAC_FJ_IU_C_COOLTEMP_LOWLIM = 29;
        private const int SIG_BAC_FJ_IU_S_COOLTEMP_LOWLIM = 30;
        private const int SIG_BAC_FJ_IU_C_COOLTEMP_HILIM = 31;
        private const int SIG_BAC_FJ_IU_S_COOLTEMP_HILIM = 32;
        private const int SIG_BAC_FJ_IU_C_HEATTEMP_LOWLIM = 33;
        private const int SIG_BAC_FJ_IU_S_HEATTEMP_LOWLIM = 34;
        private const int SIG_BAC_FJ_IU_C_HEATTEMP_HILIM = 35;
        private const int SIG_BAC_FJ_IU_S_HEATTEMP_HILIM = 36;
        #endregion
        /// <summary>
        /// Each event is raised with Invoke directly and no null test, so a subscriber must be
        /// attached before the first BACnet or unit change reaches this object. Most handlers pass
        /// an empty string as the sender instead of the original source.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler StopUpdateSignalsGridView;

        /// <summary>
        /// mInternal owns the BACnet object list, its tables and the BACnet limits. mExternal owns
        /// the FJ object list, the air units and the unit limits. Almost every method here relies
        /// on entry i of _bacObjects and entry i of _fjObjects describing the same signal.
        /// </summary>
        private InternalBacNet mInternal;
        private ExternalFj mExternal;

        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";

        /// <summary>
        /// UpdateProjectLicense changes limits only while this holds 0. This class never assigns
        /// the field, so it keeps its default value of 0 unless other code sets it.
        /// </summary>
        private int licenseType;

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;
        /// <summary>
        /// COUNT_IU_SIGNALS and COUNT_OU_SIGNALS are the block sizes of one indoor and one outdoor
        /// unit. CreateIndoorSignals adds COUNT_IU_SIGNALS to both object counts, and the outdoor
        /// path uses the literal 8, which equals COUNT_OU_SIGNALS.
        /// </summary>
        public const int COUNT_IU_SIGNALS = 37;
        public const int COUNT_OU_SIGNALS = 8;
        public const int COUNT_GENERAL_SIGNALS = 0;

        /// <summary>
        /// Returns the same identifier for every instance of this project type, whatever units or
        /// signals it holds.
        /// </summary>
        public override CompId CompatibilityID
        {
            get
            {
                return CompId.UTY_VBGX;
            }
        }
        // CONSTRUCTOR
        public JalvirixProjectBacnetFj(Internal_Protocol _internal, External_Protocol _external, Boolean initializeForm = true) : base(_internal, _external, initializeForm)
        {
            // The helpers are built here. The _internal and _external arguments are only passed to
            // the base constructor. Both UpdateSignalsGridViewInternal and UpdateSignalsGridView
            // from mInternal go to the same UpdateSignals handler, so either one redraws the whole
            // grid. UpdateObjectInDataGridView goes to UpdateThisSignal, which expects a
            // CellModificationModel as the sender.
            this.mInternal = new InternalBacNet(initializeForm);
            this.mInternal.UpdateSignalsGridViewInternal += new EventHandler(UpdateSignals);
            this.mInternal.UpdateObjectInDataGridView += new EventHandler(UpdateThisSignal);
            this.mInternal.UpdateNeedSave += new EventHandler(UpdateNeedSaveProtocol);
            this.mInternal.UpdateSignalsGridView += new EventHandler(UpdateSignals);
            this.mInternal.forceName = true;
            this.mExternal = new ExternalFj(initializeForm);
            this.OemCodes.Add(1);
        }
        // METHODS ****************************** COMMON METHODS FOR ALL THE OVERLOADED METHODS *****************************************************
        public override void ParseInternalProtocol(System.Xml.XmlNode node)
        {
            // Each side parses its own XML node independently. Whether _bacObjects and _fjObjects
            // come out of loading the same length and index-aligned depends only on the saved
            // data.
            this.mInternal.ParseProtocolXML(node);
        }
        public override void ParseExternalProtocol(System.Xml.XmlNode node)
        {
            this.mExternal.ParseProtocolXML(node);
        }
        public override System.Xml.XmlElement GetInternalXMLNode(ref System.Xml.XmlElement node, System.Xml.XmlDocument xDoc)
        {
            // The node argument is passed by ref, but only its current value is given to the
            // helper, and the element the helper builds is returned.
            return this.mInternal.GetXMLProtocol(node, xDoc);
        }
        public override System.Xml.XmlElement GetExternalXMLNode(ref System.Xml.XmlElement node, System.Xml.XmlDocument xDoc)
        {
            return this.mExternal.GetXMLProtocol(node, xDoc);
        }
        public override bool CreateInternalXBLNode(out XblNode internalNode, out String messageError)
        {
            // Returns the helper's success flag as is and passes its error message out unchanged.
            // The same holds for the FJ node below.
            return this.mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }
        public override bool CreateExternalXBLNode(out XblNode externalNode, out String messageError)
        {
            return this.mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }
        public override bool PreXBLActions(out string messageError)
        {
            messageError = "";
            // Any exception in any step is logged and turned into one resource message. The
            // enabled lists and tables are then left in whatever partial state they had reached
            // when the exception was thrown.
            try
            {
                // Each enabled list is replaced with a new empty list rather than cleared, so
                // every build starts from nothing and keeps no entries from an earlier build.
                this.mInternal._enabledBacObjects = new List<BACNetSrvObject>();
                this.mInternal._errorSignals = new List<BACNetSrvObject>();
                this.mExternal._enabledIndoorUnits = new List<FjAirUnit>();
                this.mExternal._enabledOutdoorUnits = new List<FjAirUnit>();
                this.mExternal._enabledFJObjects = new List<FJObject>();

                // Only Active objects enter the build. Inactive ones keep their place in
                // _bacObjects but get no entry in any enabled list. For example, if objects 0, 2
                // and 5 are active, they become enabled entries 0, 1 and 2 on both sides, with
                // ExternalID 0, 1 and 2 and FJ externalID 0, 1 and 2.
                for (int i = 0; i < this.mInternal._bacObjects.Count; i++)
                {
                    if (this.mInternal._bacObjects[i].Active)
                    {
                        BACNetSrvObject itemToEnable = new BACNetSrvObject(this.mInternal._bacObjects[i]);
                        // The enabled BACnet object and its FJ partner are added in the same
                        // iteration, so both get the same position in their enabled lists.
                        // ExternalID records that position so the pair can still be found after
                        // the BACnet list is re-sorted below.
                        itemToEnable.ExternalID = (short)this.mInternal._enabledBacObjects.Count;
                        this.mInternal._enabledBacObjects.Add(itemToEnable);
                        // The FJ object is read by the same index i as the BACnet object. This
                        // relies on _bacObjects and _fjObjects being index-aligned, one FJ entry
                        // per BACnet entry.
                        FJObject fjItem = this.mExternal._fjObjects[i];
                        // The FJ object is numbered by its position in the enabled FJ list,
                        // mirroring the ExternalID given to its BACnet partner just above.
                        fjItem.externalID = (short)this.mExternal._enabledFJObjects.Count;
                        this.mExternal._enabledFJObjects.Add(fjItem);
                    }
                }
                // The first build gives every enabled object a ConversionID before the list is
                // sorted.
                this.CreateConversionsTable();

                // Called after the enabled FJ list is complete and before the BACnet list is
                // re-sorted, while both enabled lists still share the same order.
                this.mExternal.MountUnitsArray();
                // Sorting by ObjectID breaks the positional pairing with _enabledFJObjects. From
                // here on the pair is found only through ExternalID.
                this.mInternal._enabledBacObjects = this.mInternal._enabledBacObjects
                    .OrderBy(x => x.ObjectID)
                    .ToList();
                // The auxiliary ID table is built from the sorted BACnet list. The loop below
                // reads each row's externalID as a position in _enabledFJObjects and treats -1 as
                // the absence of an FJ partner.
                this.mInternal.FillBacOnbjectAuxTable();
                // Each FJ object's externalID is overwritten with its row index in the auxiliary
                // ID table. Entries with externalID -1 have no FJ partner and are skipped.
                for (int i = 0; i < this.mInternal._bacObjectIdTable.Count; i++)
                {
                    // For example, if row 4 of the table holds externalID 1, enabled FJ entry 1
                    // gets externalID 4. So after this loop each FJ entry knows its row in the
                    // auxiliary table rather than its own list position.
                    int fjIndex = mInternal._bacObjectIdTable[i].externalID;
                    if (fjIndex != -1)
                    {
                        FJObject fjObject = mExternal._enabledFJObjects[fjIndex];
                        fjObject.externalID = (short)i;
                        // The modified value is written back so that the list holds the new
                        // externalID.
                        mExternal._enabledFJObjects[fjIndex] = fjObject;
                    }
                }
                // This must run after the loop above, because ConstructFJExternalID reads the
                // renumbered FJ externalID. The BACnet ExternalID is still the enabled-list
                // position at this point and is used once as an index before it is replaced.
                for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
                {
                    // Sorting with OrderBy moves whole objects without touching their fields, so
                    // ExternalID here is still the position stored in the first loop and finds the
                    // right FJ partner even though the BACnet entry has moved.
                    BACNetSrvObject bacObjectCopy = new BACNetSrvObject(mInternal._enabledBacObjects[i]);
                    FJObject fjObject = mExternal._enabledFJObjects[bacObjectCopy.ExternalID];
                    // From here ExternalID holds the encoded FJ identifier instead of a list
                    // position. Running this loop a second time would index the FJ list with an
                    // encoded value.
                    bacObjectCopy.ExternalID = JalvirixFj.ConstructFJExternalID(fjObject, false);
                    // Each enabled entry is replaced with its updated copy, so the enabled list
                    // itself carries the encoded FJ identifiers into the alarm, conversion and
                    // state tables built next.
                    mInternal._enabledBacObjects[i] = bacObjectCopy;
                }
                // The generator is reset so that alarm and fault tables are numbered from zero on
                // every build.
                this.mInternal.ncProcIdGenerator = 0;
                this.mInternal.CreateAlarmFaultTables();
                // Rebuilt after the sort and the ExternalID rewrite, so that activeConversions
                // matches the final order of the enabled list.
                this.CreateConversionsTable();
                this.mInternal.CreateStatesTable();
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                messageError = Resources.error_preXBLActions;
                return false;
            }
            // Reaching this point means every step ran. The enabled BACnet list is now in ObjectID
            // order with encoded ExternalIDs, and both conversion and state tables match that
            // order.
            return true;
        }

        /// <summary>
        /// Rebuilds activeConversions and activeMappings from scratch and stamps a ConversionID on
        /// every enabled object. The ID is 255 when the object gets no conversion. A conversion is
        /// built when an output has filters, or when any object has operations; filters on input
        /// objects alone do not trigger one.
        /// </summary>
        private void CreateConversionsTable()
        {
            // Both tables are replaced, not extended, on every call. So the second call in
            // PreXBLActions discards what the first produced and numbers conversions against the
            // final order of the enabled list.
            this.activeConversions = new List<Conversion>();
            this.activeMappings = new List<RemapLut>();
            for (int i = 0; i < this.mInternal._enabledBacObjects.Count; i++)
            {
                // 255 is the ConversionID stored for objects that get no conversion. It stays 255
                // whenever the condition below is false.
                int conversionID = 255;
                // For example, an output with one filter and no operations gets a conversion. An
                // input with one filter and no operations keeps 255. An input or output with at
                // least one operation always gets a conversion.
                if ((!JalvirixBACnet.ObjectIsInput(this.mInternal._enabledBacObjects[i]) && this.mInternal._enabledBacObjects[i].FilterIDs.Count > 0) ||
                    this.mInternal._enabledBacObjects[i].OperationIDs.Count > 0)
                {
                    // The ID comes from CreateConversionList, which is given this object's filter
                    // and operation references, the global filter and operation tables, and the
                    // shared activeConversions list that is being built.
                    conversionID = JalvirixConversion.CreateConversionList(this.mInternal._enabledBacObjects[i].FilterIDs, this.mInternal._enabledBacObjects[i].OperationIDs, this.mFilters, this.mOperations, this.activeConversions);
                }
                // The object is copied, changed and stored back, so that the list entry carries
                // the new ConversionID.
                BACNetSrvObject modifiedObject = new BACNetSrvObject(this.mInternal._enabledBacObjects[i]);
                modifiedObject.ConversionID = (short)conversionID;
                this.mInternal._enabledBacObjects[i] = modifiedObject;
            }
        }

        public override bool PostXBLActions(out String messageError)
        {
            // On success the message stays empty. The only failure is an exception during the
            // sort, which is logged and reported through the resource message.
            messageError = "";
            try
            {
                // Restores ConfigID order after the build, because the grid and DeleteObject use
                // ConfigID as a list index.
                this.mInternal._bacObjects = this.mInternal._bacObjects
                    .OrderBy(x => x.ConfigID)
                    .ToList();
                return true;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                messageError = Resources.error_postXBLActions;
                return false;
            }
        }

        public override bool UpdateProjectParametersFromXBL(List<XblElement> XBLInfo)
        {
            // Both updates run inside one try, so if the BACnet update throws, the FJ update is
            // skipped and the method returns false.
            try
            {
                // XBLInfo is expected to hold the BACnet node at position 2 and the FJ node at
                // position 3. A shorter list or a different element type throws, and the method
                // returns false.
                this.mInternal.UpdateBACNetParametersFromXBL((XblNode)XBLInfo[2]);
                this.mExternal.UpdateFJParametersFromXBL((XblNode)XBLInfo[3]);
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Applies only while licenseType is 0. A licence value of 128 sets a 10000-object limit
        /// and 128 units of each kind. Any other number stores -1 as the object limit and leaves
        /// the unit limits untouched. A string that is not a number throws from Convert.ToInt32.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            // The string is converted before licenseType is tested, so a malformed licence throws
            // even when licenseType is not 0 and no limit would change.
            int applicationLicense = Convert.ToInt32(appLicense);
            if (this.licenseType == 0)
            {
                if (applicationLicense == 128)
                {
                    this.mInternal.maxObjects = 10000;
                    this.mExternal.maxObjects = 10000;
                    this.mExternal.maxIndoorUnits = 128;
                    this.mExternal.maxOutdoorUnits = 128;
                }
                else
                {
                    // -1 stored here is also what GetMaxSignals reports afterwards, and
                    // CheckProject puts the BACnet value into its licence error message.
                    this.mInternal.maxObjects = -1;
                    this.mExternal.maxObjects = -1;
                }
            }
        }
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            // Index 1, 2 and 3 select fixed limits of 100, 500 and 3000 objects. Any other index
            // resets the limit to -1 and, when a device licence string is given, re-applies it.
            switch (selectedIndex)
            {
                case 1:
                    this.mInternal.maxObjects = 100;
                    this.mExternal.maxObjects = 100;
                    break;
                case 2:
                    this.mInternal.maxObjects = 500;
                    this.mExternal.maxObjects = 500;
                    break;
                case 3:
                    this.mInternal.maxObjects = 3000;
                    this.mExternal.maxObjects = 3000;
                    break;
                default:
                    this.mInternal.maxObjects = -1;
                    this.mExternal.maxObjects = -1;
                    if (deviceLicense != null)
                    {
                        // The licence that is applied again can raise the limit back to 10000 if
                        // it reads 128, and otherwise leaves it at -1. No case of this switch
                        // resets maxIndoorUnits or maxOutdoorUnits, so unit limits raised by an
                        // earlier 128 licence remain.
                        this.UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        /// <summary>
        /// Counts only rows marked Active, including general and virtual ones.
        /// </summary>
        public override int GetActiveSignals()
        {
            int number = 0;
            // Counts over the full _bacObjects list, not the enabled list built for XBL, so the
            // result does not depend on PreXBLActions having run.
            foreach (BACNetSrvObject signal in this.mInternal._bacObjects)
            {
                if (signal.Active)
                {
                    number += 1;
                }
            }
            return number;
        }

        public override int GetMaxSignals()
        {
            // Reports the BACnet side's limit only. Both licence methods set mExternal.maxObjects
            // to the same value at the same time.
            return this.mInternal.maxObjects;
        }

        internal static string GetLicenseComment(string appLicense)
        {
            // Returns the same text for every licence value, and appLicense is not read.
            return "-";
        }

        /// <summary>
        /// The row is checked in two halves. The first columns go to the BACnet side and the
        /// remaining ones to the FJ side. Each half is copied into a fresh row so that each side
        /// sees its own columns from index 0.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, ref bool isCorrect, int indexChanged)
        {
            // dataRow and oldDataRow refer to the same row object, so every write to dataRow below
            // changes the caller's row directly.
            DataGridViewRow dataRow = oldDataRow;
            DataGridViewRow newDataRow = new DataGridViewRow();
            Boolean _bac_Active = Convert.ToBoolean(oldDataRow.Cells[1].Value);
            for (int i = 0; i < this.mInternal.GetInternalCols().Count; i++)
            {
                // Each source cell is unlocked before cloning and the clone is unlocked after it
                // is added, so the BACnet check sees every BACnet column as editable and sets the
                // locks itself.
                oldDataRow.Cells[i].ReadOnly = false;
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                newDataRow.Cells.Add(cell);
                cell.ReadOnly = false;
            }
            // The BACnet check works on the detached copy and gets the changed column index
            // unchanged, because BACnet columns start at 0 both in the full row and in the copy.
            newDataRow = this.mInternal.CheckThisRow(newDataRow, indexChanged, ref isCorrect);
            // A failed check returns null and leaves the original row's values as they were,
            // although its ReadOnly flags have already been cleared.
            if (!isCorrect) { return null; }
            // The checked values and ReadOnly flags are copied back into the caller's row column
            // by column at the same index.
            for (int i = 0; i < this.mInternal.GetInternalCols().Count; i++)
            {
                dataRow.Cells[i].Value = newDataRow.Cells[i].Value;
                dataRow.Cells[i].ReadOnly = newDataRow.Cells[i].ReadOnly;
            }
            // A new row holds the FJ half. For example, with 12 BACnet columns and 6 FJ columns,
            // full-row columns 12 to 17 become copy columns 0 to 5.
            newDataRow = new DataGridViewRow();
            for (int i = this.mInternal.GetInternalCols().Count; i < this.mExternal.GetExternalCols().Count + this.mInternal.GetInternalCols().Count; i++)
            {
                oldDataRow.Cells[i].ReadOnly = false;
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                newDataRow.Cells.Add(cell);
                cell.ReadOnly = false;
            }
            // The changed column index is shifted into the FJ half. A change in a BACnet column
            // therefore arrives here as a negative index.
            newDataRow = this.mExternal.CheckThisRow(newDataRow, indexChanged - this.mInternal.GetInternalCols().Count, ref isCorrect);
            // A failure in the FJ check returns null after the BACnet half has already been
            // written into the caller's row, so the caller keeps the BACnet changes.
            if (!isCorrect) { return null; }
            for (int i = this.mInternal.GetInternalCols().Count; i < this.mExternal.GetExternalCols().Count + this.mInternal.GetInternalCols().Count; i++)
            {
                // Results are copied back with the same offset, so column i of the full row maps
                // to column i minus the BACnet column count of the FJ half.
                dataRow.Cells[i].Value = newDataRow.Cells[i - this.mInternal.GetInternalCols().Count].Value;
                dataRow.Cells[i].ReadOnly = newDataRow.Cells[i - this.mInternal.GetInternalCols().Count].ReadOnly;
            }

            // Applied last, so that the fixed read-only columns override whatever the protocol
            // checks set.
            dataRow = this.CheckThisRowSpecific(dataRow, indexChanged, -1);

            return dataRow;
        }

        private void UpdateSignals(object sender, EventArgs e)
        {
            // The sender is replaced by an empty string, so subscribers cannot tell which helper
            // or form raised the redraw.
            this.UpdateSignalsGridView.Invoke("", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender must be a CellModificationModel, or the cast throws. The model is passed
            // on as the sender of UpdateThisSignalGridView, unlike the other forwarders, which
            // pass an empty string.
            CellModificationModel cellModel = (CellModificationModel)sender;
            this.UpdateThisSignalGridView.Invoke(cellModel, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            this.UpdateNeedSave.Invoke("", e);
        }

        /// <summary>
        /// Locks every column that is derived from the unit and signal layout. Only the remaining
        /// columns stay editable.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            int bac_ConfigId = Convert.ToInt32(dataGridViewRow.Cells[0].Value);

            // BACnet columns are addressed by the helper's column constants directly, because the
            // BACnet half starts at column 0 of the full row.
            dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;

            dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_NUMSTATES].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_MAPVALUE].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_BACTYPE].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_UNITS].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_BACID].ReadOnly = true;

            // FJ column indices are relative to the FJ half and are offset by the BACnet column
            // count.
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_UNITDESC].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_REFRIG].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_UNITID].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_UNITTYPE].ReadOnly = true;
            // Only the listed columns are locked. Every other column keeps whatever ReadOnly state
            // the protocol checks or the populate calls gave it.
            return dataGridViewRow;
        }

        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            List<string[]> listSignalValues = new List<string[]>();
            // Rows are collected here and given to the caller only on success. On any exception
            // the caller receives null and a message that ends with the exception text.
            List<DataGridViewRow> fingerListRows = new List<DataGridViewRow>();
            try
            {
                // Row i of the grid is built from _bacObjects[i] and _fjObjects[i], so both lists
                // must have at least objectsCount entries and stay aligned.
                for (int i = 0; i < this.mInternal.objectsCount; i++)
                {
                    string[] theFingerValues = new string[this.mInternal.columnsCount];
                    string[] theserialValues = new string[this.mExternal.columnsCount];

                    DataGridViewRow row = new DataGridViewRow();
                    // The BACnet side fills the row before the FJ side, which gives the
                    // BACnet-then-FJ column order that CheckThisRow, ValidateCell and
                    // ColumnAllowMultiChange rely on.
                    this.mInternal.PopulateRow(ref row, i, null, false, false, "");
                    this.mExternal.PopulateRow(ref row, i);
                    Color cellForeColor;
                    // The foreground colour depends only on whether this object's FJ device is
                    // enabled, and it is the same for every cell of the row.
                    if (!this.mExternal.IsEnabledDevice(this.mExternal._fjObjects[i]))
                    {
                        cellForeColor = JalvirixColors.FORE_CELL_DISABLED;
                    }
                    else
                    {
                        cellForeColor = JalvirixColors.FORE_CELL_ENABLED;
                    }
                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        // General rows take priority over virtual rows. Only active rows that are
                        // neither get the default background.
                        if (this.mInternal._bacObjects[i].IsGeneral)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        }
                        else if (this.mInternal._bacObjects[i].IsVirtual)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(row.Cells[1].Value))
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;
                        }
                        cell.Style.ForeColor = cellForeColor;
                    }
                    // The row is added to the result before the visibility and lock changes below.
                    // Those changes still reach the stored row because the list holds a reference
                    // to the same row object.
                    fingerListRows.Add(row);

                    // Visibility is decided by index i, so _fjObjects[i] must be the FJ partner of
                    // the row just built.
                    this.ApplyRowVisualization(row, i);

                    // The return value is dropped because the method changes the row in place.
                    row = this.CheckThisRowSpecific(row, -1, fingerListRows.Count - 1);
                }
            }
            catch (Exception e1)
            {
                errorMessage = Resources.message_errorDataGrid + e1.Message;
                rows = null;
                return false;
            }
            rows = fingerListRows;
            errorMessage = "";
            return true;
        }

        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell button = new DataGridViewTextButtonCell();

            DataGridViewTextBoxCell value = new DataGridViewTextBoxCell();
            value.Value = "";

            // The handler runs later, when the button is pressed. It opens the conversion dialog
            // for the clicked row and writes the outcome into the value cell next to the button
            // and into the button label.
            button = new DataGridViewTextButtonCell
            {
                ButtonClickHandler = (o, e) =>
                {
                    // The sender's grandparent control is cast to DataGridView, and its first
                    // selected cell is taken as the clicked cell.
                    Control control = (Control)o;
                    DataGridViewCell cell = ((DataGridView)control.Parent.Parent).SelectedCells[0];
                    // Column 0 holds a one-based ConfigID. Subtracting 1 gives the list index.
                    // This replaces the captured i, so the handler follows the clicked row rather
                    // than the row it was built for.
                    i = Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1;
                    // The value cell sits immediately to the left of the button cell.
                    DataGridViewCell editModeCell = ((DataGridView)control.Parent.Parent).Rows[i].Cells[cell.ColumnIndex - 1];
                    
                    // Both sides are read at the same index, so the dialog sees the BACnet object
                    // and its FJ partner together.
                    ConversionObject internalConversionObject = JalvirixConversion.GetConversionObject(this.mInternal._bacObjects[i]);
                    ConversionObject externalConversionObject = JalvirixConversion.GetConversionObject(this.mExternal._fjObjects[i]);

                    // The dialog receives the global filter and operation tables, both conversion
                    // objects, both protocol kinds, the map tables, the object's current MapIndex
                    // and whether it is multistate. It is disposed when the using block ends.
                    using (frmSelectConversion frm = new frmSelectConversion(this.mFilters, this.mOperations, internalConversionObject, externalConversionObject, Internal_Protocol.BACNET, External_Protocol.FUJITSU, this.mInternal._MAPTables, this.mInternal._bacObjects[i].MapIndex, JalvirixBACnet.ObjectIsMultistate(this.mInternal._bacObjects[i])))
                    {
                        frm.ShowDialog();
                        // If the dialog is closed without saving, no object, cell or label
                        // changes, but e.Handled is still set below.
                        if (frm.saveResults)
                        {
                            // Both objects are replaced with the dialog's results, and only the
                            // BACnet side also takes the chosen map index.
                            this.mInternal._bacObjects[i] = JalvirixConversion.ReplaceConversions(this.mInternal._bacObjects[i], frm.InternalObject, frm.MAPIndex);
                            this.mExternal._fjObjects[i] = JalvirixConversion.ReplaceConversions(this.mExternal._fjObjects[i], frm.ExternalObject);
                            // The button shows "-" only when both sides have no filters and no
                            // operations, and the map index is either unset (-1) or irrelevant
                            // because the object is not multistate.
                            if ((frm.InternalObject.filterIDs.Count == 0) && (frm.InternalObject.operationIDs.Count == 0) &&
                                (frm.ExternalObject.filterIDs.Count == 0) && (frm.ExternalObject.operationIDs.Count == 0) &&
                                ((frm.MAPIndex == -1) || !JalvirixBACnet.ObjectIsMultistate(this.mInternal._bacObjects[i])))
                            {
                                editModeCell.Value = "";
                                e.Text = "-";
                            }
                            else
                            {
                                editModeCell.Value = JalvirixConversion.CreateStringFromConversions(frm.InternalObject.filterIDs, frm.InternalObject.operationIDs, frm.ExternalObject.filterIDs, frm.ExternalObject.operationIDs, frm.MAPIndex);
                                e.Text = "Enabled";
                            }
                            // Only a saved dialog marks the project as needing a save, and the
                            // click's own event args are passed as the event args.
                            this.UpdateNeedSave.Invoke("", e);
                        }
                    }
                    // Set on every click, saved or not, after the dialog has closed.
                    e.Handled = true;
                }
            };
            // Sets the initial label from the stored state, using the same rule as the click
            // handler above except for the multistate test.
            if (this.mInternal._bacObjects[i].FilterIDs.Count != 0 || this.mInternal._bacObjects[i].OperationIDs.Count != 0 || this.mExternal._fjObjects[i].filterIDs.Count != 0 || this.mExternal._fjObjects[i].operationIDs.Count != 0 || this.mInternal._bacObjects[i].MapIndex != -1)
            {
                value.Value = JalvirixConversion.CreateStringFromConversions(this.mInternal._bacObjects[i].FilterIDs, this.mInternal._bacObjects[i].OperationIDs, this.mExternal._fjObjects[i].filterIDs, this.mExternal._fjObjects[i].operationIDs, this.mInternal._bacObjects[i].MapIndex);
                button.Value = "Enabled";
            }
            else
            {
                button.Value = "-";
            }
            // The value cell is added before the button, which is what lets the click handler find
            // it at ColumnIndex - 1.
            row.Cells.Add(value);
            row.Cells.Add(button);
            // Virtual objects get a read-only button cell, while the value cell stays as created.
            if (this.mInternal._bacObjects[i].IsVirtual)
            {
                button.ReadOnly = true;
            }
        }
        /// <summary>
        /// Column 0 is one-based, so subtracting 1 gives the index into both object lists. Both
        /// halves are saved under the same index.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow newDataRow = new DataGridViewRow();
            // For example, a row whose column 0 reads 5 is saved to entry 4 of both _bacObjects
            // and _fjObjects.
            int bac_ConfigId = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int i = 0; i < this.mInternal.GetInternalCols().Count; i++)
            {
                // Cloned cells with their values form a detached row of BACnet columns only,
                // starting at index 0, which SaveThisRow stores into the object at bac_ConfigId.
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                newDataRow.Cells.Add(cell);
            }
            this.mInternal.SaveThisRow(newDataRow, bac_ConfigId);
            newDataRow = new DataGridViewRow();
            for (int i = this.mInternal.GetInternalCols().Count; i < this.mInternal.GetInternalCols().Count + this.mExternal.GetExternalCols().Count; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                newDataRow.Cells.Add(cell);
            }
            // The FJ half is saved under the same index, so _fjObjects must hold an entry there. A
            // shorter FJ list throws only after the BACnet half has been saved.
            this.mExternal.SaveThisRow(newDataRow, bac_ConfigId);
        }
        /// <summary>
        /// After removal every remaining BACnet and FJ object is renumbered so that ConfigID and
        /// ExternalID equal its list position. Callers that delete several rows must go from the
        /// highest ConfigID down, or later indices would point at shifted entries.
        /// </summary>
        public override void DeleteObject(int index)
        {
            // Both lists lose the entry at the same index, so positions stay aligned before
            // renumbering.
            this.mInternal._bacObjects.RemoveAt(index);
            this.mExternal._fjObjects.RemoveAt(index);
            this.mInternal.objectsCount = this.mInternal._bacObjects.Count;
            this.mExternal.objectsCount = this.mExternal._fjObjects.Count;
            for (int i = 0; i < this.mInternal._bacObjects.Count; i++)
            {
                // Each BACnet entry is replaced by a renumbered copy. For example, after deleting
                // index 2 from five entries, the old entries 3 and 4 become entries 2 and 3 with
                // ConfigID and ExternalID 2 and 3.
                BACNetSrvObject tempSignal = new BACNetSrvObject(this.mInternal._bacObjects[i]);
                tempSignal.ConfigID = (Int16)i;
                tempSignal.ExternalID = (Int16)i;
                this.mInternal._bacObjects[i] = tempSignal;
            }
            for (int i = 0; i < this.mExternal._fjObjects.Count; i++)
            {
                // The FJ entry is read, changed and written back so that the list holds the new
                // numbering.
                FJObject tempFJObject = this.mExternal._fjObjects[i];
                tempFJObject.configID = (Int16)i;
                tempFJObject.externalID = (Int16)i;
                this.mExternal._fjObjects[i] = tempFJObject;
            }
        }
        public override bool IsRemovableRow(int index)
        {
            // Returns false for every index. In this class rows are removed by the unit handlers
            // and DeleteUnitSignals, which call DeleteObject directly.
            return false;
        }

        public override bool IsVirtualRow(int index)
        {
            // index is used as a position in _bacObjects, so it must lie inside that list.
            if (this.mInternal._bacObjects[index].IsVirtual)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override Color GetRowForeColor(int objectIndex)
        {
            // Enabled devices get plain black here, while PopulateSignalsGridView paints them with
            // FORE_CELL_ENABLED.
            if (!this.mExternal.IsEnabledDevice(this.mExternal._fjObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            return Color.Black;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure wins: at least one enabled signal,
        /// BACnet parameters, unit counts, licence, and then per-signal checks. firstError stays -1
        /// only when the signal checks find nothing.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            errorMessage = "";
            if (!this.mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }
            // isDHCP is passed to the BACnet parameter check only. The FJ and licence checks do
            // not use it.
            if (!this.mInternal.CheckBacNetParams(isDHCP))
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking BACnet parameters";
                return false;
            }
            // A unit count above either limit is reported as a general error with a fixed English
            // message, not a resource string.
            if (!this.CheckFJParams())
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Max number of Air Units reached!";
                return false;
            }
            if (!this.CheckLicense())
            {
                error = ErrorCheckProject.LICENSE;
                errorMessage = Resources.error_maxObjects + this.mInternal.maxObjects.ToString();
                return false;
            }
            // CheckObjects sets firstError to the ConfigID of the first failing signal and returns
            // its message. On success it returns "0", which ends up as errorMessage. It never
            // resets firstError, so the caller must pass -1 for the success test below to work.
            errorMessage = this.CheckObjects(ref firstError);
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
        /// Removes any filter or operation reference whose index now lies beyond the current filter
        /// or operation list, for example after a list was shortened. The loops count down so that
        /// RemoveAt does not skip the next entry.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < this.mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject tempObject = new BACNetSrvObject(this.mInternal._bacObjects[i]);
                for (int j = tempObject.FilterIDs.Count; j > 0; j--)
                {
                    // For example, with three filters in mFilters, references to indices 0 to 2
                    // are kept and a reference to index 3 is removed. With an empty table, every
                    // reference is removed.
                    if (tempObject.FilterIDs[j - 1].ConversionIndex > this.mFilters.Count - 1)
                    {
                        tempObject.FilterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = tempObject.OperationIDs.Count; j > 0; j--)
                {
                    if (tempObject.OperationIDs[j - 1].ConversionIndex > this.mOperations.Count - 1)
                    {
                        tempObject.OperationIDs.RemoveAt(j - 1);
                    }
                }
                this.mInternal._bacObjects[i] = tempObject;
            }

            for (int i = 0; i < this.mExternal._fjObjects.Count; i++)
            {
                // FJ entries are read out of the list, changed and stored back at the same index,
                // as elsewhere in this class.
                FJObject tempObject = this.mExternal._fjObjects[i];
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
                this.mExternal._fjObjects[i] = tempObject;
            }
        }
        public override Form LoadInternalForm()
        {
            // GetInternalForm must return a frmInternalBacnet, or the cast throws. Handlers are
            // added every time this runs, so calling it twice on the same form attaches each
            // handler twice.
            frmInternalBacnet _form = (frmInternalBacnet)this.GetInternalForm();
            // Each form event is routed to a small handler below that forwards to mInternal.
            // UpdateInfo also decides whether to raise save and redraw events.
            _form.UpdateInfo += new EventHandler(this.UpdateInfoInternal);
            _form.ManageBinaryValues += new EventHandler(this.ManageBinaryValues);
            _form.ManageMultistateValues += new EventHandler(this.ManageMultistateValues);
            _form.ManageNotificationClass += new EventHandler(this.ManageNotificationClass);

            _form.ManageCalendars += new EventHandler(this.ManageCalendars);
            _form.ManageSchedulers += new EventHandler(this.ManageSchedulers);
            _form.ManageTrendLogs += new EventHandler(this.ManageTrendLogs);

            _form.ShowObjectsInfo += new EventHandler(this.ShowObjectsInfo);

            // The form is prepared for embedding in a container: not top-level, scrollable and
            // filling its parent. The flags and radio buttons below restrict it for this project
            // type.
            _form.TopLevel = false;
            _form.AutoScroll = true;
            _form.Dock = DockStyle.Fill;
            _form.enabled_stateManager = false;
            _form.enabled_calendars = false;
            _form.enabled_schedules = false;
            _form.enabled_trendLogs = false;
            _form.rb_IP.Enabled = false;
            _form.rb_MSTP.Enabled = false;

            return _form;
        }
        public override Form LoadExternalForm()
        {
            frmExternalFj _form = (frmExternalFj)this.GetExternalForm();
            // Each unit event of the FJ form goes to a handler below, and these handlers are what
            // create, delete and renumber unit signals. EnableUnit, ModifyUnit and StopUpdate take
            // MyEventArgs.
            _form.UpdateInfo += new EventHandler(this.UpdateInfoExternal);
            _form.AddUnit += new EventHandler(this.AddUnit);
            _form.RemoveUnit += new EventHandler(this.RemoveUnit);
            _form.EnableUnit += new EventHandler<MyEventArgs>(this.EnableUnit);
            _form.ModifyUnit += new EventHandler<MyEventArgs>(this.ModifyUnit);
            _form.InitializeUnits += new EventHandler(this.InitializeUnits);
            _form.StopUpdate += new EventHandler<MyEventArgs>(this.StopUpdate);
            _form.TopLevel = false;
            _form.AutoScroll = true;
            _form.Dock = DockStyle.Fill;
            return _form;
        }

        /// <summary>
        /// Counts every configured unit, enabled or not, against the licence limits. The limits of
        /// 128 are only set by a 128 licence.
        /// </summary>
        private bool CheckFJParams()
        {
            var nIndoors = 0;
            var nOutdoors = 0;

            var refrigList = new List<int>();

            // Any unit with isIndoor false counts as outdoor, and disabled units count the same as
            // enabled ones.
            foreach (FjAirUnit unit in mExternal._airUnits)
            {
                if (unit.isIndoor)
                {
                    nIndoors += 1;
                }
                else
                {
                    nOutdoors += 1;
                }
            }

            // A count equal to the limit passes. For example, with maxIndoorUnits at 128, 128
            // indoor units pass and 129 fail.
            if (nIndoors > mExternal.maxIndoorUnits)
            {
                return false;
            }
            if (nOutdoors > mExternal.maxOutdoorUnits)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check for duplicated Names....
        /// </summary>
        /// <param name="firstError"></param>
        /// <returns></returns>
        private string CheckObjects(ref int firstError)
        {
            // Only active signals take part in the duplicate and per-signal checks.
            var activeSignals = mInternal._bacObjects.Where(x => x.Active).ToList();

            // Check for objects with the same name.
            var existingObj = from s in activeSignals
                              group s by s.Name into grp
                              from dup in grp.Skip(1)
                              select dup;
            // The query is lazy, so each Any and ElementAt below runs the grouping again over
            // activeSignals.
            if (existingObj.Any())
            {
                // With automatic naming, a shared name is reported only when the duplicates also
                // share the same Prefix.
                if (mInternal.autoBacName)
                {
                    // Check for object with the same name if the prefix was not modified.
                    var existingPrefix = from s in activeSignals
                                         group s by new { s.Name, s.Prefix } into grp
                                         from dup in grp.Skip(1)
                                         select dup;
                    // For example, two active objects named X with prefixes P1 and P2 pass, while
                    // two named X with prefix P1 fail and report the ConfigID of the second.
                    if (existingPrefix.Any())
                    {
                        firstError = existingPrefix.ElementAt(0).ConfigID;
                        return "Duplicated BAC name";
                    }
                }
                else
                {
                    // For example, three active signals named A give the second and third as
                    // duplicates, and firstError takes the ConfigID of the second in list order.
                    firstError = existingObj.ElementAt(0).ConfigID;
                    return "Duplicated BAC name";
                }
            }
            // Check for objects with the same ObjectId
            existingObj = from s in activeSignals
                          group s by s.ObjectID into grp
                          from dup in grp.Skip(1).Take(1)
                          select dup;
            // Take(1) keeps one duplicate per ObjectID group, and only the first duplicate found
            // is reported.
            if (existingObj.Any())
            {
                firstError = existingObj.ElementAt(0).ConfigID;
                return "Duplicated ObjectId";
            }
            // Check individually
            for (int i = 0; i < activeSignals.Count; i++)
            {
                // Signals are checked in list order, so the reported signal is the first failing
                // one by position in _bacObjects.
                var sErrorMessage = mInternal.CheckProjectObjects(activeSignals[i], ref firstError);
                // "0" is the no-error result. Any other string is returned as the message of the
                // first failing signal.
                if (sErrorMessage != "0")
                {
                    return sErrorMessage;
                }
            }
            return "0";
        }
        private bool CheckLicense()
        {
            // Returns true in every case, so CheckProject does not report a licence error from
            // this check.
            return true;
        }
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            try
            {
                // Stripped twice so that a "\r\n" ending loses both characters.
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    // For example, "abc\r\n" becomes "abc\r" after this step and "abc" after the
                    // next one. A line with a single ending character loses only that character.
                    line = line.Substring(0, line.Length - 1);
                }
                // Fix \r at the end
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }
                // Lines starting with "0" belong to the BACnet side, and every other line to the
                // FJ side. A parse failure reports id -1 and value -1.0.
                if (line.StartsWith("0"))
                {
                    // The BACnet parser receives optParam by ref. The FJ parser is called with
                    // false as its last argument and is not given optParam, so it keeps the
                    // caller's value on that path.
                    this.mInternal.ParseInternalChangeOfValue(line, ref value, ref id, ref optParam);
                }
                else
                {
                    this.mExternal.PraseExternalChangeOfValue(line, ref value, ref id, false);
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                id = -1;
                value = -1.0;
            }
        }
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string line = "";
            try
            {
                // Column 2 is the BACnet value column. Any other column is treated as an FJ
                // request.
                if (columnIndex == 2)
                {
                    // priority reaches the BACnet side only and defaults to "16". The FJ side is
                    // called with false as its last argument.
                    line = this.mInternal.CreateInternalUpdateValueLine(value, id, priority);
                }
                else
                {
                    line = this.mExternal.CreateExternalUpdateValueLine(value, id, false);
                }
            }
            catch(Exception e)
            {
                JalvirixLog.WriteError(e);
                line = "";
            }
            return line;
        }
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                string line;
                // Same column rule as CreateUpdateValueLine: column 2 asks the BACnet side, and
                // every other column asks the FJ side with objConfigID.
                if (columnIndex == 2)
                {
                    line = this.mInternal.CreateInternalAskValueLine(objConfigID);
                }
                else
                {
                    line = this.mExternal.CreateExternalAskValueLine(objConfigID, false);
                }
                return line;
            }
            catch (Exception generalEx)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + generalEx.Message);
                return "";
            }
        }
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {

                // Element 0 is the BACnet request and element 1 the FJ request. If either throws,
                // both are returned empty.
                return new string[]
                {
                    this.mInternal.CreateInternalAskValueLine(objConfigID),
                    this.mExternal.CreateExternalAskValueLine(objConfigID, false)
                };
            }
            catch (Exception generalEx)
            {
                string[] lines = new string[]
                {
                    "",
                    ""
                };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + generalEx.Message);
                return lines;
            }
        }
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, Boolean addSignals)
        {
            // Snapshots are taken before any change, so that a failure on any row restores both
            // lists to their previous content.
            this.mInternal._bacObjectsForRestore = new List<BACNetSrvObject>();
            // ToList gives a separate list, so the adds and clears below on _bacObjects and
            // _fjObjects do not change the snapshots. The empty lists created on the line before
            // are replaced at once.
            this.mInternal._bacObjectsForRestore = this.mInternal._bacObjects.ToList();
            this.mExternal._fjObjectsForRestore = new List<FJObject>();
            this.mExternal._fjObjectsForRestore = this.mExternal._fjObjects.ToList();
            // rowIndex stays -1 until the first row is reached. So a failure before any row is
            // read shows the general message instead of one that names a row.
            int rowIndex = -1;
            try
            {
                if (addSignals)
                {
                    // Append mode: sheet rows are added after the existing objects, and the
                    // running objectsCount of each side is passed to its extractor for the new
                    // object.
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        rowIndex = i;
                        bool isVirtual = false;
                        // A unit description of "-" marks the row as virtual. A null cell throws
                        // here and triggers the restore.
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNITDESC].Value.ToString() == "-")
                        {
                            isVirtual = true;
                        }
                        // The BACnet extractor reads from column 0 and the FJ extractor from the
                        // BACnet column count, matching the grid's column order.
                        BACNetSrvObject o = new BACNetSrvObject(this.mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, this.mInternal.objectsCount, isVirtual, false));
                        this.mInternal._bacObjects.Add(o);
                        this.mInternal.objectsCount += 1;

                        FJObject fObj = this.mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], this.mInternal.columnsCount, this.mExternal.objectsCount, isVirtual);
                        this.mExternal._fjObjects.Add(fObj);
                        this.mExternal.objectsCount += 1;
                    }

                }//Overwrite...
                else
                {
                    // Overwrite mode: both lists and counts are emptied first, so the sheet
                    // becomes the whole object set. The snapshots taken above still allow a
                    // rollback.
                    this.mInternal._bacObjects.Clear();
                    this.mExternal._fjObjects.Clear();
                    this.mInternal.objectsCount = 0;
                    this.mExternal.objectsCount = 0;
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        rowIndex = i;
                        bool isVirtual = false;
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNITDESC].Value.ToString() == "-")
                        {
                            isVirtual = true;
                        }
                        BACNetSrvObject o = new BACNetSrvObject(this.mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, this.mInternal.objectsCount, isVirtual, false));
                        this.mInternal._bacObjects.Add(o);
                        this.mInternal.objectsCount += 1;

                        FJObject fObj = this.mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], this.mInternal.columnsCount, this.mExternal.objectsCount, isVirtual);
                        this.mExternal._fjObjects.Add(fObj);
                        this.mExternal.objectsCount += 1;
                    }
                }
                // The counts are set from the lists, whichever branch ran.
                this.mInternal.objectsCount = this.mInternal._bacObjects.Count;
                this.mExternal.objectsCount = this.mExternal._fjObjects.Count;
                this.mInternal._bacObjectsForRestore.Clear();
                this.mExternal._fjObjectsForRestore.Clear();
            }
            catch (Exception e1)
            {
                JalvirixLog.WriteError(e1);
                if (rowIndex == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + rowIndex.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                // Rollback replaces both lists with new lists built from the snapshots, sets both
                // counts from them, and then empties the snapshots.
                this.mInternal._bacObjects = this.mInternal._bacObjectsForRestore.ToList();
                this.mExternal._fjObjects = this.mExternal._fjObjectsForRestore.ToList();
                this.mInternal.objectsCount = this.mInternal._bacObjects.Count;
                this.mExternal.objectsCount = this.mExternal._fjObjectsForRestore.Count;
                this.mInternal._bacObjectsForRestore.Clear();
                this.mExternal._fjObjectsForRestore.Clear();
            }
        }
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation retVal = RowValidation.OK;
            DataGridViewRow newRow = new DataGridViewRow();
            for (int i = 0; i < this.mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                cell.Value = row.Cells[i].Value;
                newRow.Cells.Add(cell);
                cell.ReadOnly = false;
            }
            // Check internal properties
            int idxChanged = 0;
            retVal = this.mInternal.CheckThisExcelRow(newRow, out errorMessage, out idxChanged);
            // A BACnet ERROR stops here and returns at once. Any other BACnet result lets the FJ
            // half be checked on a separate copy.
            if (retVal != RowValidation.ERROR)
            {
                newRow = new DataGridViewRow();
                //Check external properties
                for (int i = this.mInternal.GetInternalCols().Count; i < this.mExternal.GetExternalCols().Count + this.mInternal.GetInternalCols().Count; i++)
                {
                    DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                    cell.Value = row.Cells[i].Value;
                    newRow.Cells.Add(cell);
                    cell.ReadOnly = false;
                }
                string fjErrorMessage;
                var fj_ret_val = this.mExternal.CheckThisExcelRow(newRow, out fjErrorMessage);
                // The FJ result replaces the BACnet result only when its enum value is greater,
                // which is treated as more severe. Its message also replaces the BACnet one.
                if (fj_ret_val > retVal)
                {
                    errorMessage = fjErrorMessage;
                    return fj_ret_val;
                }
                RowValidation conversions_valid = CheckConversionRowIntegrity(row, mInternal._MAPTables);
                // A conversion problem is returned without an error message of its own.
                if (conversions_valid > fj_ret_val)
                {
                    return conversions_valid;
                }
            }
            // Otherwise the BACnet result and its message are returned.
            return retVal;
        }
        private void UpdateMAPIdx(object sender, EventArgs e)
        {

        }
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            // The helper reports through two flags whether a save is needed and whether the grid
            // must be redrawn. Each flag raises its own event, and the save event keeps the
            // original sender.
            Boolean changeNeedSave = false;
            Boolean changeSignalsGrid = false;
            this.mInternal.UpdateInfoInternal(sender, e, ref changeNeedSave, ref changeSignalsGrid);
            if (changeNeedSave)
            {
                this.UpdateNeedSave.Invoke(sender, e);
            }
            if (changeSignalsGrid)
            {
                this.UpdateSignalsGridView.Invoke("", e);
            }
        }
        private void ManageMultistateValues(object sender, EventArgs e)
        {
            // These handlers only forward form button events to mInternal, and the sender and
            // event args are not passed on.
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
        private void ShowObjectsInfo(object sender, EventArgs e)
        {
            // The objects dialog is shown modally, centred on its parent, and disposed by the
            // using block.
            using (frmObjectsInfo objForm = new frmObjectsInfo(this.mInternal))
            {
                objForm.StartPosition = FormStartPosition.CenterParent;
                objForm.ShowDialog();
            }
        }

        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            // The sender must be a Control. Its Name decides which FJ parameter it edits, and a
            // name not listed changes nothing and raises no event.
            Control control = (Control)sender;
            Boolean changedParameter = false;
            switch (control.Name)
            {
                case "nb_sourceNumber":
                    NumericUpDown nb = (NumericUpDown)control;
                    // The parameter is written even when it is unchanged. Only a real change sets
                    // changedParameter and later asks for a save.
                    if (this.mExternal.sourceUnitNumber != (int)nb.Value)
                    {
                        changedParameter = true;
                    }
                    this.mExternal.sourceUnitNumber = (int)nb.Value;
                    break;
                case "cb_tempMode":
                    ComboBox cb = (ComboBox)control;
                    // Any non-zero combo index means Celsius.
                    if (this.mExternal.temperatureCelsius != Convert.ToBoolean(cb.SelectedIndex))
                    {
                        changedParameter = true;
                    }
                    this.mExternal.temperatureCelsius = Convert.ToBoolean(cb.SelectedIndex);
                    // Modify Units of IU_XX_XXX_SpaceTemp_Status and IU_XX_XXX_SetTemp_Setting and IU_XX_XXX_SetTemp_Status
                    if (changedParameter && this.mExternal.temperatureCelsius)
                    {
                        ModifyUnitsInSignals(true);
                    }
                    else if (changedParameter)
                    {
                        ModifyUnitsInSignals(false);
                    }
                    break;
            }
            // A save is requested only when a value actually changed, for example when the
            // temperature combo moves from index 0 to 1.
            if (changedParameter)
            {
                this.UpdateNeedSave.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Uses the BACnet engineering-unit codes 62 (degrees Celsius) and 64 (degrees Fahrenheit).
        /// Only objects already in the opposite unit are switched. Other units are left untouched.
        /// </summary>
        private void ModifyUnitsInSignals(bool changeToCelsius)
        {
            // Every BACnet object is scanned, including broadcast ones, so any object currently in
            // code 64 or 62 is switched, whatever unit it belongs to.
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if (mInternal._bacObjects[i].BacUnits.index == 64 && changeToCelsius == true)
                {
                    BACUnits newUnits = new BACUnits();
                    newUnits.index = 62;
                    newUnits.description = "degrees_Celsius";
                    BACNetSrvObject newObject = new BACNetSrvObject(mInternal._bacObjects[i]);
                    newObject.BacUnits = newUnits;
                    mInternal._bacObjects[i] = newObject;
                }
                else if (mInternal._bacObjects[i].BacUnits.index == 62 && changeToCelsius == false)
                {
                    BACUnits newUnits = new BACUnits();
                    newUnits.index = 64;
                    newUnits.description = "degrees_Fahrenheit";
                    BACNetSrvObject newObject = new BACNetSrvObject(mInternal._bacObjects[i]);
                    newObject.BacUnits = newUnits;
                    mInternal._bacObjects[i] = newObject;
                }
            }
            // The grid is redrawn even when no object changed.
            UpdateSignalsGridView.Invoke("", new System.EventArgs());
        }

        private void ModifyUnit(object sender, MyEventArgs e)
        {
            MyEventArgs args = (MyEventArgs)e;
            // The unit is copied from the sender and stored at the index passed in Args[0].
            // Args[1] tells whether the grid must be redrawn.
            FjAirUnit unit = new FjAirUnit((FjAirUnit)sender);
            int idx = (int)args.Args[0];
            bool changedParam = (bool)args.Args[1];
            // Only the unit entry is replaced. Its signals keep their names, because this method
            // does not call ModifyThisUnitSignals.
            this.mExternal._airUnits[idx] = unit;
            if (changedParam)
            {
                UpdateSignalsGridView.Invoke("", e);
            }
            // A save is requested in every case, whether or not the grid was redrawn.
            UpdateNeedSave.Invoke("", e);
        }

        private void UpdateUnits(object sender, EventArgs e)
        {
            // The unit list becomes the sender's list object itself, without ConvertAll, and the
            // grid is redrawn. No signals are created or deleted.
            List<FjAirUnit> unitList = (List<FjAirUnit>)sender;
            this.mExternal._airUnits = unitList;
            UpdateSignalsGridView.Invoke("", e);
        }

        private void ModifyThisUnitSignals(int unitIndex)
        {
            // Every FJ signal whose airUnitID equals unitIndex is matched, and its BACnet partner
            // is renamed from the unit's current refrigerant and unit numbers.
            foreach (FJObject signal in this.mExternal._fjObjects.Where(x => x.airUnitID == unitIndex).ToList())
            {
                // configID is used directly as an index into _bacObjects, which is valid only
                // while that list is ordered by ConfigID without gaps.
                this.mInternal._bacObjects[signal.configID] = this.ModifyThisObjectName(this.mInternal._bacObjects[signal.configID], this.mExternal._airUnits[unitIndex]);
            }
        }

        private void ChangeUnitType(int unitIndex)
        {
            // Deleting first and then recreating keeps the unit's block at the same place in
            // ConfigID order. The sorts afterwards restore list order by ConfigID.
            this.DeleteUnitSignals(unitIndex);
            // CreateUnitSignals reads the unit's isIndoor, so a unit switched between indoor and
            // outdoor gets a block of the new size, 37 or 8.
            this.CreateUnitSignals(this.mExternal._airUnits[unitIndex]);
            this.mInternal._bacObjects = this.mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
            this.mExternal._fjObjects = this.mExternal._fjObjects.OrderBy(o => o.configID).ToList();
        }

        private void DeleteUnitSignals(int unitIndex)
        {
            // Deleted from the highest ConfigID down, because DeleteObject renumbers the later
            // entries.
            foreach (FJObject signal in this.mExternal._fjObjects.Where(x => x.airUnitID == unitIndex).ToList().OrderByDescending(x => x.configID).ToList())
            {
                // For example, signals at ConfigIDs 9, 10 and 11 are deleted as 11, 10 and then 9,
                // so each ConfigID still points at the intended entry when it is used.
                this.DeleteObject(signal.configID);
            }
        }


        private BACNetSrvObject ModifyThisObjectName(BACNetSrvObject bacObject, FjAirUnit airUnit)
        {
            BACNetSrvObject newBACObject = new BACNetSrvObject(bacObject);
            // Keeps the first three characters, for example "IU_", and replaces the two number
            // fields. For example, "IU_01_02_Operation_Setting" with refrigID 3 and unitID 7
            // becomes "IU_03_07_Operation_Setting". Split parts from index 3 onward are kept. A
            // name shorter than three characters throws.
            string prefixString = bacObject.Name.Substring(0, 3) + airUnit.refrigID.ToString("00") + "_" + airUnit.unitID.ToString("00");
            // For example, splitting "IU_01_02_Operation_Setting" gives IU, 01, 02, Operation and
            // Setting. Parts from index 3 on are appended again with underscores.
            string[] strSplitUnit = bacObject.Name.Split('_');
            string newBacName = prefixString;
            for (int i = 3; i < strSplitUnit.Length; i++)
            {
                newBacName += "_" + strSplitUnit[i];
            }
            newBACObject.Name = newBacName;
            return newBACObject;
        }

        private void AddUnit(object sender, EventArgs e)
        {
            // A copy built from the sender is stored. No signals are created here; EnableUnit and
            // InitializeUnits create them for enabled units.
            FjAirUnit unit = new FjAirUnit((FjAirUnit)sender);
            this.mExternal._airUnits.Add(unit);
        }
        private void EnableUnit(object sender, EventArgs e)
        {
            // The sender is the changed unit, Args[0] is its list index, and Args[1] says whether
            // a save and a redraw are needed.
            MyEventArgs args = (MyEventArgs)e;
            int idx = (int)args.Args[0];
            bool changedParam = (bool)args.Args[1];
            FjAirUnit unit = new FjAirUnit((FjAirUnit)sender);
            
            // A unit whose index is past the end of the list is not stored, but its signals are
            // still created or deleted below.
            if (this.mExternal._airUnits.Count > idx)
            {
                this.mExternal._airUnits[idx] = unit;
            }

            // Enabling creates the unit's block at the position CreateUnitSignals computes from
            // the unit's idx. Disabling deletes every signal whose airUnitID equals idx.
            if (unit.enabled == true)
            {
                this.CreateUnitSignals(unit);
                this.mInternal.objectsCount = this.mInternal._bacObjects.Count;
                this.mExternal.objectsCount = this.mExternal._fjObjects.Count;
            }
            else
            {
                // Signals are found by the unit's idx, which must equal the airUnitID stored on
                // its FJ objects.
                this.DeleteUnitSignals(unit.idx);
            }
            if (changedParam)
            {
                UpdateNeedSave.Invoke("", e);
                UpdateSignalsGridView.Invoke("", e);
            }
        }

        private void StopUpdate(object sender, EventArgs e)
        {
            // Forwarded with an empty-string sender, like the other grid events.
            this.StopUpdateSignalsGridView.Invoke("", e);
        }

        /// <summary>
        /// Opens a gap in ConfigID numbering right after the signals of all lower-numbered units,
        /// creates the new block there, and re-sorts both lists by ConfigID.
        /// </summary>
        private void CreateUnitSignals(FjAirUnit unit)
        {
            // Both values depend on unit.idx, which must be the unit's position in _airUnits,
            // because GetSignalsToAdd uses it as an index into that list.
            int idToInsert = this.CalculteIdToInsert(unit.idx);
            int numberOfSignalsToAdd = this.GetSignalsToAdd(unit.idx);
            // Existing objects with a ConfigID above idToInsert - 1 are shifted up by the block
            // size, so the new block fits without collisions.
            this.mInternal.IncrementIdxConfig(idToInsert - 1, numberOfSignalsToAdd);
            this.mExternal.IncrementIdxConfig(idToInsert - 1, numberOfSignalsToAdd);

            // For example, with idToInsert 46 and an indoor unit, the shift above passes 45 and
            // 37, and CreateIndoorSignals fills ConfigIDs 46 to 82 on both sides.
            if (unit.isIndoor == true)
            {
                this.CreateIndoorSignals(unit, idToInsert);
            }
            else
            {
                this.CreateOutdoorSignals(unit, idToInsert);
            }
            this.mInternal._bacObjects = this.mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
            this.mExternal._fjObjects = this.mExternal._fjObjects.OrderBy(o => o.configID).ToList();
            this.mInternal.objectsCount = this.mInternal._bacObjects.Count;
            this.mExternal.objectsCount = this.mExternal._fjObjects.Count;

        }

        private int GetSignalsToAdd(int unitIndex)
        {
            if (!this.mExternal._airUnits[unitIndex].isIndoor)
            {
                // Outdoor units always get 8 signals, the same as COUNT_OU_SIGNALS.
                return 8;
            }
            else
            {
                return COUNT_IU_SIGNALS;
            }
        }

        /// <summary>
        /// Returns the first ConfigID after the last signal of any unit with a lower index.
        /// Broadcast signals have airUnitID -1, so they always count as lower. For example, with 9
        /// broadcast signals (0 to 8) and one indoor unit 0 with 37 signals (9 to 45), unit 1 is
        /// inserted at 46. With no lower signals the block starts at 0.
        /// </summary>
        private int CalculteIdToInsert(int selectedUnit)
        {
            // Only airUnitID is compared, so every signal of a unit with a lower index counts,
            // whether that unit is indoor or outdoor.
            List<FJObject> fjObjectListInferiors = this.mExternal._fjObjects.Where(x => x.airUnitID < selectedUnit).ToList();
            if (fjObjectListInferiors.Count == 0)
            {
                return 0;
            }
            else
            {
                return fjObjectListInferiors.OrderByDescending(x => x.configID).ToList().First().configID + 1; ;
            }
        }

        private void RemoveUnit(object sender, EventArgs e)
        {
            // The sender is the index of the removed unit as a boxed Int32, or the cast throws.
            Int32 idxDeleted = (Int32)sender;
            // The unit leaves the list first. Then its signals are deleted from the highest
            // ConfigID down, so each deletion's renumbering does not move the next target.
            mExternal.RemoveUnitFromList(idxDeleted);

            //delete unit list, after modified
            foreach (FJObject signal in this.mExternal._fjObjects.Where(x => x.airUnitID == idxDeleted).ToList().OrderByDescending(x => x.configID).ToList())
            {
                this.DeleteObject(signal.configID);
            }
            //modify the air unit id in every object of fj.
            for (int i = 0; i < mExternal._fjObjects.Count; i++)
            {
                FJObject tempFJObject = this.mExternal._fjObjects[i];
                // For example, after removing unit 2, signals of units 3 and 4 move to airUnitID 2
                // and 3, matching the shifted unit list. Broadcast signals at -1 are never
                // changed.
                if (tempFJObject.airUnitID > idxDeleted)
                {
                    tempFJObject.airUnitID--;
                }
                this.mExternal._fjObjects[i] = tempFJObject;
            }
            this.UpdateSignalsGridView.Invoke("", e);
            this.UpdateNeedSave.Invoke("", e);
        }

        private void InitializeUnits(object sender, EventArgs e)
        {
            // Each unit is rebuilt with the FjAirUnit constructor that takes a unit, so the stored
            // list is a new list object rather than the sender's.
            List<FjAirUnit> unitList = (List<FjAirUnit>)sender;
            this.mExternal._airUnits = unitList.ConvertAll(x => new FjAirUnit(x));
            // Every unit signal is removed and only broadcast signals (airUnitID -1) are kept.
            // Deletion runs from the highest ConfigID down, because DeleteObject renumbers.
            foreach (FJObject signal in this.mExternal._fjObjects.Where(x => x.airUnitID != -1).ToList().OrderByDescending(x => x.configID).ToList())
            {
                this.DeleteObject(signal.configID);
            }
            // Units are handled in list order. Each CreateUnitSignals call places its block after
            // all lower-index units, so the result is broadcast signals, then unit 0, unit 1 and
            // so on.
            foreach (FjAirUnit unit in this.mExternal._airUnits)
            {
                // Signals are created for the enabled units only.
                if (unit.enabled)
                    this.CreateUnitSignals(unit);
            }
            this.UpdateSignalsGridView.Invoke("", e);
        }

        /// <summary>
        ///Create a list of bacNet objects and FJobjects
        /// </summary>
        private void CreateIndoorSignals(FjAirUnit newUnit, int cfgID = -1)
        {
            // Temperature objects are created in the current display unit: 62 for Celsius, 64 for
            // Fahrenheit.
            Int32 units;
            if (this.mExternal.temperatureCelsius)
            {
                units = 62;
            }
            else
            {
                units = 64;
            }
            // With cfgID -1 the block is appended at the end of both lists, and each object takes
            // the current list count as its ConfigID.
            if (cfgID == -1)
            {
                int unitIndex;
                // The unit is located by refrigerant ID, unit ID and the indoor flag. The index
                // found becomes the FJ object's airUnitID and is -1 if the unit is not in the
                // list.
                unitIndex = this.mExternal._airUnits.FindIndex(delegate (FjAirUnit x)
                {
                    return x.refrigID == newUnit.refrigID && x.unitID == newUnit.unitID && x.isIndoor == true;
                });

                // The argument order matches CreateBACFJObject below: name, type, active, units,
                // state index, two -1 values, the ConfigID passed twice, isVirtual false, true,
                // the BACnet instance and -1. In this branch each object takes the list count at
                // the time of its call, so the 37 objects get consecutive ConfigIDs.
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Exists_Status", BacnetType.BI, true, -1, 3, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AIRFLOWHZ, newUnit.refrigID, newUnit.unitID), -1);
                // Names follow IU_ plus the zero-padded refrigerant and unit numbers plus the
                // signal name. For refrigID 3 and unitID 7 this object is named
                // IU_03_07_Operation_Setting.
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Operation_Setting", BacnetType.BO, true, -1, 1, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AIRFLOWHZ, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Operation_Status", BacnetType.BI, true, -1, 1, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_OperationMode_Setting", BacnetType.MO, true, -1, 1, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AIRFLOWHZ, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_OperationMode_Status", BacnetType.MI, true, -1, 1, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AIRFLOWHZ, newUnit.refrigID, newUnit.unitID), -1);
                // The fifth argument is a state-text index. For multistate objects it refers to
                // the multistate tables built in InitializeStateTexts; for example 0 is the
                // fan-speed list and 1 the operation-mode list. For binary objects it refers to
                // the binary tables, for example 1 is On/Off.
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_FanSpeed_Setting", BacnetType.MO, true, -1, 0, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_FanSpeed_Status", BacnetType.MI, true, -1, 0, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AirFlowDirVT_Setting", BacnetType.MO, true, -1, 3, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AirFlowDirVT_Status", BacnetType.MI, true, -1, 3, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AirFlowDirHZ_Setting", BacnetType.MO, true, -1, 4, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AMBTEMP, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AirFlowDirHZ_Status", BacnetType.MI, true, -1, 4, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AMBTEMP, newUnit.refrigID, newUnit.unitID), -1);
                // The analog temperature objects take the units code chosen above and 255 as the
                // state index. ModifyUnitsInSignals can later switch their code between 62 and 64.
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_SetTemp_Setting", BacnetType.AO, true, units, 255, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AIRFLOWHZ, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_SetTemp_Status", BacnetType.AI, true, units, 255, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AIRFLOWHZ, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_SpaceTemp_Status", BacnetType.AI, true, units, 255, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_RC_Prohibit_Setting", BacnetType.MO, true, -1, 2, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_RC_PROHIBIT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_RC_Prohibit_Status", BacnetType.MI, true, -1, 2, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_RC_PROHIBIT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ThermostatOFF_Setting", BacnetType.BO, true, -1, 7, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ThermostatOFF_Status", BacnetType.BI, true, -1, 7, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Reset_Filter_Setting", BacnetType.BO, true, -1, 6, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_FilterSign_Status", BacnetType.BI, true, -1, 5, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AMBTEMP, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Emergency_Status", BacnetType.BI, true, -1, 8, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_RC_PROHIBIT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Error_Status", BacnetType.BI, true, -1, 9, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_RC_PROHIBIT, newUnit.refrigID, newUnit.unitID), -1);
                // The error code uses no state table (255) and passes 239 as its last argument,
                // unlike every other signal.
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ErrorCode_Status", BacnetType.MI, true, -1, 255, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_RC_PROHIBIT, newUnit.refrigID, newUnit.unitID), 239);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_TempLimValid_Setting", BacnetType.BO, true, -1, 4, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AMBTEMP, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_TempLimValid_Status", BacnetType.BI, true, -1, 4, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_THERMOSTAT_OFF, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AutoTempLoLim_Setting", BacnetType.AO, true, units, 255, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AutoTempLoLim_Status", BacnetType.AI, true, units, 255, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AutoTempHiLim_Setting", BacnetType.AO, true, units, 255, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AutoTempHiLim_Status", BacnetType.AI, true, units, 255, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AMBTEMP, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CoolTempLoLim_Setting", BacnetType.AO, true, units, 255, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AMBTEMP, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CoolTempLoLim_Status", BacnetType.AI, true, units, 255, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_RC_PROHIBIT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CoolTempHiLim_Setting", BacnetType.AO, true, units, 255, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_RC_PROHIBIT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CoolTempHiLim_Status", BacnetType.AI, true, units, 255, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_RC_PROHIBIT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_HeatTempLoLim_Setting", BacnetType.AO, true, units, 255, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_RC_PROHIBIT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_HeatTempLoLim_Status", BacnetType.AI, true, units, 255, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_THERMOSTAT_OFF, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_HeatTempHiLim_Setting", BacnetType.AO, true, units, 255, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_THERMOSTAT_OFF, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_HeatTempHiLim_Status", BacnetType.AI, true, units, 255, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_THERMOSTAT_OFF, newUnit.refrigID, newUnit.unitID), -1);
                // The 37 objects created above must match COUNT_IU_SIGNALS, which is also used as
                // the block size when the gap is opened.
                this.mInternal.objectsCount += COUNT_IU_SIGNALS;

                // The FJ objects are created in the same order as the BACnet objects above, so
                // object k of the BACnet block and object k of the FJ block share a ConfigID.
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, SIG_BAC_FJ_IU_S_EXIST, SIG_BAC_FJ_IU_S_EXIST, true, -1);
                // The signal index is passed twice, as signal index and spec index, which
                // RestoreUserConfig later uses together to find a regenerated signal. The boolean
                // after the two true values is false for C_ signals and true for S_ signals.
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, SIG_BAC_FJ_IU_C_ONOFF, SIG_BAC_FJ_IU_C_ONOFF, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, SIG_BAC_FJ_IU_S_ONOFF, SIG_BAC_FJ_IU_S_ONOFF, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, SIG_BAC_FJ_IU_C_OPMODE, SIG_BAC_FJ_IU_C_OPMODE, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, SIG_BAC_FJ_IU_S_OPMODE, SIG_BAC_FJ_IU_S_OPMODE, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, SIG_BAC_FJ_IU_C_FANSPEED, SIG_BAC_FJ_IU_C_FANSPEED, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, SIG_BAC_FJ_IU_S_FANSPEED, SIG_BAC_FJ_IU_S_FANSPEED, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, SIG_BAC_FJ_IU_C_AIRFLOWVT, SIG_BAC_FJ_IU_C_AIRFLOWVT, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_AIRFLOWVT, (int)SIG_BAC_FJ_IU_S_AIRFLOWVT, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_AIRFLOWHZ, (int)SIG_BAC_FJ_IU_C_AIRFLOWHZ, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_AIRFLOWHZ, (int)SIG_BAC_FJ_IU_S_AIRFLOWHZ, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_SETPOINT, (int)SIG_BAC_FJ_IU_C_SETPOINT, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_SETPOINT, (int)SIG_BAC_FJ_IU_S_SETPOINT, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_AMBTEMP, (int)SIG_BAC_FJ_IU_S_AMBTEMP, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_RC_PROHIBIT, (int)SIG_BAC_FJ_IU_C_RC_PROHIBIT, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_RC_PROHIBIT, (int)SIG_BAC_FJ_IU_S_RC_PROHIBIT, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_THERMOSTAT_OFF, (int)SIG_BAC_FJ_IU_C_THERMOSTAT_OFF, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_THERMOSTAT_OFF, (int)SIG_BAC_FJ_IU_S_THERMOSTAT_OFF, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_RESET_FILTER, (int)SIG_BAC_FJ_IU_C_RESET_FILTER, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_FILTERSIGN, (int)SIG_BAC_FJ_IU_S_FILTERSIGN, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_EMERGENCY, (int)SIG_BAC_FJ_IU_S_EMERGENCY, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_ERROR, (int)SIG_BAC_FJ_IU_S_ERROR, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_ERRORCODE, (int)SIG_BAC_FJ_IU_S_ERRORCODE, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_TEMPLIMVALID, (int)SIG_BAC_FJ_IU_C_TEMPLIMVALID, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_TEMPLIMVALID, (int)SIG_BAC_FJ_IU_S_TEMPLIMVALID, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_AUTOTEMP_LOWLIM, (int)SIG_BAC_FJ_IU_C_AUTOTEMP_LOWLIM, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_AUTOTEMP_LOWLIM, (int)SIG_BAC_FJ_IU_S_AUTOTEMP_LOWLIM, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_AUTOTEMP_HILIM, (int)SIG_BAC_FJ_IU_C_AUTOTEMP_HILIM, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_AUTOTEMP_HILIM, (int)SIG_BAC_FJ_IU_S_AUTOTEMP_HILIM, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_COOLTEMP_LOWLIM, (int)SIG_BAC_FJ_IU_C_COOLTEMP_LOWLIM, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_COOLTEMP_LOWLIM, (int)SIG_BAC_FJ_IU_S_COOLTEMP_LOWLIM, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_COOLTEMP_HILIM, (int)SIG_BAC_FJ_IU_C_COOLTEMP_HILIM, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_COOLTEMP_HILIM, (int)SIG_BAC_FJ_IU_S_COOLTEMP_HILIM, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_HEATTEMP_LOWLIM, (int)SIG_BAC_FJ_IU_C_HEATTEMP_LOWLIM, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_HEATTEMP_LOWLIM, (int)SIG_BAC_FJ_IU_S_HEATTEMP_LOWLIM, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_HEATTEMP_HILIM, (int)SIG_BAC_FJ_IU_C_HEATTEMP_HILIM, true, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_HEATTEMP_HILIM, (int)SIG_BAC_FJ_IU_S_HEATTEMP_HILIM, true, -1);
                // The counts are raised by the block size here. CreateUnitSignals sets them again
                // from the list lengths afterwards.
                this.mExternal.objectsCount += COUNT_IU_SIGNALS;
            }
            else
            {
                int unitIndex;
                unitIndex = (int)this.mExternal._airUnits.FindIndex(delegate (FjAirUnit x)
                {
                    return x.refrigID == newUnit.refrigID && x.unitID == newUnit.unitID && x.isIndoor == true;
                });
                // Explicit ConfigIDs from cfgID to cfgID + 36 fill the gap opened by
                // CreateUnitSignals.
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Exists_Status", BacnetType.BI, true, -1, 3, -1, -1, cfgID, cfgID, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AIRFLOWHZ, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Operation_Setting", BacnetType.BO, true, -1, 1, -1, -1, cfgID + 1, cfgID + 1, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AIRFLOWHZ, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Operation_Status", BacnetType.BI, true, -1, 1, -1, -1, cfgID + 2, cfgID + 2, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_OperationMode_Setting", BacnetType.MO, true, -1, 1, -1, -1, cfgID + 3, cfgID + 3, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AIRFLOWHZ, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_OperationMode_Status", BacnetType.MI, true, -1, 1, -1, -1, cfgID + 4, cfgID + 4, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AIRFLOWHZ, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_FanSpeed_Setting", BacnetType.MO, true, -1, 0, -1, -1, cfgID + 5, cfgID + 5, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_FanSpeed_Status", BacnetType.MI, true, -1, 0, -1, -1, cfgID + 6, cfgID + 6, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AirFlowDirVT_Setting", BacnetType.MO, true, -1, 3, -1, -1, cfgID + 7, cfgID + 7, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AirFlowDirVT_Status", BacnetType.MI, true, -1, 3, -1, -1, cfgID + 8, cfgID + 8, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AirFlowDirHZ_Setting", BacnetType.MO, true, -1, 4, -1, -1, cfgID + 9, cfgID + 9, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AMBTEMP, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AirFlowDirHZ_Status", BacnetType.MI, true, -1, 4, -1, -1, cfgID + 10, cfgID + 10, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AMBTEMP, newUnit.refrigID, newUnit.unitID), -1);
                // For example, with cfgID 46 this object gets ConfigID 57.
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_SetTemp_Setting", BacnetType.AO, true, units, 255, -1, -1, cfgID + 11, cfgID + 11, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AIRFLOWHZ, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_SetTemp_Status", BacnetType.AI, true, units, 255, -1, -1, cfgID + 12, cfgID + 12, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AIRFLOWHZ, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_SpaceTemp_Status", BacnetType.AI, true, units, 255, -1, -1, cfgID + 13, cfgID + 13, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_RC_Prohibit_Setting", BacnetType.MO, true, -1, 2, -1, -1, cfgID + 14, cfgID + 14, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_RC_PROHIBIT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_RC_Prohibit_Status", BacnetType.MI, true, -1, 2, -1, -1, cfgID + 15, cfgID + 15, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_RC_PROHIBIT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ThermostatOFF_Setting", BacnetType.BO, true, -1, 7, -1, -1, cfgID + 16, cfgID + 16, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ThermostatOFF_Status", BacnetType.BI, true, -1, 7, -1, -1, cfgID + 17, cfgID + 17, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Reset_Filter_Setting", BacnetType.BO, true, -1, 6, -1, -1, cfgID + 18, cfgID + 18, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_FilterSign_Status", BacnetType.BI, true, -1, 5, -1, -1, cfgID + 19, cfgID + 19, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AMBTEMP, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Emergency_Status", BacnetType.BI, true, -1, 8, -1, -1, cfgID + 20, cfgID + 20, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_RC_PROHIBIT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Error_Status", BacnetType.BI, true, -1, 9, -1, -1, cfgID + 21, cfgID + 21, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_RC_PROHIBIT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ErrorCode_Status", BacnetType.MI, true, -1, 255, -1, -1, cfgID + 22, cfgID + 22, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_RC_PROHIBIT, newUnit.refrigID, newUnit.unitID), 239);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_TempLimValid_Setting", BacnetType.BO, true, -1, 4, -1, -1, cfgID + 23, cfgID + 23, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AMBTEMP, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_TempLimValid_Status", BacnetType.BI, true, -1, 4, -1, -1, cfgID + 24, cfgID + 24, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_THERMOSTAT_OFF, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AutoTempLoLim_Setting", BacnetType.AO, true, units, 255, -1, -1, cfgID + 25, cfgID + 25, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AutoTempLoLim_Status", BacnetType.AI, true, units, 255, -1, -1, cfgID + 26, cfgID + 26, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AutoTempHiLim_Setting", BacnetType.AO, true, units, 255, -1, -1, cfgID + 27, cfgID + 27, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_SETPOINT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_AutoTempHiLim_Status", BacnetType.AI, true, units, 255, -1, -1, cfgID + 28, cfgID + 28, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AMBTEMP, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CoolTempLoLim_Setting", BacnetType.AO, true, units, 255, -1, -1, cfgID + 29, cfgID + 29, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_AMBTEMP, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CoolTempLoLim_Status", BacnetType.AI, true, units, 255, -1, -1, cfgID + 30, cfgID + 30, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_RC_PROHIBIT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CoolTempHiLim_Setting", BacnetType.AO, true, units, 255, -1, -1, cfgID + 31, cfgID + 31, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_RC_PROHIBIT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CoolTempHiLim_Status", BacnetType.AI, true, units, 255, -1, -1, cfgID + 32, cfgID + 32, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_RC_PROHIBIT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_HeatTempLoLim_Setting", BacnetType.AO, true, units, 255, -1, -1, cfgID + 33, cfgID + 33, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_RC_PROHIBIT, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_HeatTempLoLim_Status", BacnetType.AI, true, units, 255, -1, -1, cfgID + 34, cfgID + 34, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_THERMOSTAT_OFF, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_HeatTempHiLim_Setting", BacnetType.AO, true, units, 255, -1, -1, cfgID + 35, cfgID + 35, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_THERMOSTAT_OFF, newUnit.refrigID, newUnit.unitID), -1);
                // The last BACnet object takes cfgID + 36, so the block covers exactly
                // COUNT_IU_SIGNALS ConfigIDs with no gap.
                this.mInternal.CreateBacNetObject("IU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_HeatTempHiLim_Status", BacnetType.AI, true, units, 255, -1, -1, cfgID + 36, cfgID + 36, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_THERMOSTAT_OFF, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.objectsCount += COUNT_IU_SIGNALS;

                // cfgID is passed as the first argument and then again, post-incremented, as the
                // second. Both receive the same value, and the counter moves on for the next call.
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, SIG_BAC_FJ_IU_S_EXIST, SIG_BAC_FJ_IU_S_EXIST, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, false, SIG_BAC_FJ_IU_C_ONOFF, SIG_BAC_FJ_IU_C_ONOFF, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, SIG_BAC_FJ_IU_S_ONOFF, SIG_BAC_FJ_IU_S_ONOFF, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, false, SIG_BAC_FJ_IU_C_OPMODE, SIG_BAC_FJ_IU_C_OPMODE, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, SIG_BAC_FJ_IU_S_OPMODE, SIG_BAC_FJ_IU_S_OPMODE, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, false, SIG_BAC_FJ_IU_C_FANSPEED, SIG_BAC_FJ_IU_C_FANSPEED, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, SIG_BAC_FJ_IU_S_FANSPEED, SIG_BAC_FJ_IU_S_FANSPEED, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, false, SIG_BAC_FJ_IU_C_AIRFLOWVT, SIG_BAC_FJ_IU_C_AIRFLOWVT, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_AIRFLOWVT, (int)SIG_BAC_FJ_IU_S_AIRFLOWVT, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_AIRFLOWHZ, (int)SIG_BAC_FJ_IU_C_AIRFLOWHZ, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_AIRFLOWHZ, (int)SIG_BAC_FJ_IU_S_AIRFLOWHZ, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_SETPOINT, (int)SIG_BAC_FJ_IU_C_SETPOINT, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_SETPOINT, (int)SIG_BAC_FJ_IU_S_SETPOINT, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_AMBTEMP, (int)SIG_BAC_FJ_IU_S_AMBTEMP, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_RC_PROHIBIT, (int)SIG_BAC_FJ_IU_C_RC_PROHIBIT, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_RC_PROHIBIT, (int)SIG_BAC_FJ_IU_S_RC_PROHIBIT, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_THERMOSTAT_OFF, (int)SIG_BAC_FJ_IU_C_THERMOSTAT_OFF, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_THERMOSTAT_OFF, (int)SIG_BAC_FJ_IU_S_THERMOSTAT_OFF, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_RESET_FILTER, (int)SIG_BAC_FJ_IU_C_RESET_FILTER, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_FILTERSIGN, (int)SIG_BAC_FJ_IU_S_FILTERSIGN, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_EMERGENCY, (int)SIG_BAC_FJ_IU_S_EMERGENCY, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_ERROR, (int)SIG_BAC_FJ_IU_S_ERROR, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_ERRORCODE, (int)SIG_BAC_FJ_IU_S_ERRORCODE, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_TEMPLIMVALID, (int)SIG_BAC_FJ_IU_C_TEMPLIMVALID, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_TEMPLIMVALID, (int)SIG_BAC_FJ_IU_S_TEMPLIMVALID, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_AUTOTEMP_LOWLIM, (int)SIG_BAC_FJ_IU_C_AUTOTEMP_LOWLIM, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_AUTOTEMP_LOWLIM, (int)SIG_BAC_FJ_IU_S_AUTOTEMP_LOWLIM, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_AUTOTEMP_HILIM, (int)SIG_BAC_FJ_IU_C_AUTOTEMP_HILIM, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_AUTOTEMP_HILIM, (int)SIG_BAC_FJ_IU_S_AUTOTEMP_HILIM, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_COOLTEMP_LOWLIM, (int)SIG_BAC_FJ_IU_C_COOLTEMP_LOWLIM, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_COOLTEMP_LOWLIM, (int)SIG_BAC_FJ_IU_S_COOLTEMP_LOWLIM, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_COOLTEMP_HILIM, (int)SIG_BAC_FJ_IU_C_COOLTEMP_HILIM, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_COOLTEMP_HILIM, (int)SIG_BAC_FJ_IU_S_COOLTEMP_HILIM, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_HEATTEMP_LOWLIM, (int)SIG_BAC_FJ_IU_C_HEATTEMP_LOWLIM, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_HEATTEMP_LOWLIM, (int)SIG_BAC_FJ_IU_S_HEATTEMP_LOWLIM, true, -1);
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, false, (int)SIG_BAC_FJ_IU_C_HEATTEMP_HILIM, (int)SIG_BAC_FJ_IU_C_HEATTEMP_HILIM, true, -1);
                // After the final call cfgID has moved on by 37, so FJ object k of the block got
                // cfgID + k, the same ConfigID as its BACnet partner.
                this.mExternal.CreateFJObject(cfgID, cfgID++, unitIndex, false, true, true, (int)SIG_BAC_FJ_IU_S_HEATTEMP_HILIM, (int)SIG_BAC_FJ_IU_S_HEATTEMP_HILIM, true, -1);
                this.mExternal.objectsCount += COUNT_IU_SIGNALS;
            }
        }

        /// <summary>
        /// Outdoor units get 8 fixed signals. Their FJ objects use signal indices 0 to 7, with -1
        /// as the spec index.
        /// </summary>
        private void CreateOutdoorSignals(FjAirUnit newUnit, int configID = -1)
        {
            if (configID == -1)
            {
                int unitIndex;
                // Matching requires isIndoor false here, so an indoor and an outdoor unit with the
                // same refrigerant and unit numbers are found separately.
                unitIndex = this.mExternal._airUnits.FindIndex(delegate (FjAirUnit x)
                {
                    return x.refrigID == newUnit.refrigID && x.unitID == newUnit.unitID && x.isIndoor == false;
                });
                // Signal List : 
                this.mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CapacitySave_Setting", BacnetType.MO, true, -1, 5, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(32, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CapacitySave_Status", BacnetType.MI, true, -1, 5, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(32, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ForcedOff_Setting", BacnetType.BO, true, -1, 7, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_COOLTEMP_LOWLIM, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ForcedOff_Status", BacnetType.BI, true, -1, 7, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_COOLTEMP_HILIM, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_LowNoiseOp_Setting", BacnetType.MO, true, -1, 7, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_COOLTEMP_LOWLIM, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_LowNoiseOp_Status", BacnetType.MI, true, -1, 6, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_HEATTEMP_LOWLIM, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Error_Status", BacnetType.BI, true, -1, 9, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_COOLTEMP_LOWLIM, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ErrorCode_Status", BacnetType.MI, true, -1, 255, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_COOLTEMP_HILIM, newUnit.refrigID, newUnit.unitID), 239);
                // Eight BACnet objects, the same number GetSignalsToAdd returns for an outdoor
                // unit.
                this.mInternal.objectsCount += 8;

                // Fj List
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, 0, -1, false, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, 1, -1, false, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, 2, -1, false, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, 3, -1, false, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, false, 4, -1, false, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, 5, -1, false, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, 6, -1, false, -1);
                this.mExternal.CreateFJObject(this.mExternal._fjObjects.Count, this.mExternal._fjObjects.Count, unitIndex, false, true, true, 7, -1, false, -1);
                this.mExternal.objectsCount += 8;
            }
            else
            {
                /***OU Only signals***/
                int unitIndex;
                unitIndex = this.mExternal._airUnits.FindIndex(delegate (FjAirUnit x)
                {
                    return x.refrigID == newUnit.refrigID && x.unitID == newUnit.unitID && x.isIndoor == false;
                });

                // Signal List:
                this.mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CapacitySave_Setting", BacnetType.MO, true, -1, 5, -1, -1, configID, configID, false, true, this.GetFixedBacInstance(32, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_CapacitySave_Status", BacnetType.MI, true, -1, 5, -1, -1, configID + 1, configID + 1, false, true, this.GetFixedBacInstance(32, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ForcedOff_Setting", BacnetType.BO, true, -1, 7, -1, -1, configID + 2, configID + 2, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_COOLTEMP_LOWLIM, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ForcedOff_Status", BacnetType.BI, true, -1, 7, -1, -1, configID + 3, configID + 3, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_COOLTEMP_HILIM, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_LowNoiseOp_Setting", BacnetType.MO, true, -1, 7, -1, -1, configID + 4, configID + 4, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_COOLTEMP_LOWLIM, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_LowNoiseOp_Status", BacnetType.MI, true, -1, 6, -1, -1, configID + 5, configID + 5, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_HEATTEMP_LOWLIM, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_Error_Status", BacnetType.BI, true, -1, 9, -1, -1, configID + 6, configID + 6, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_S_COOLTEMP_LOWLIM, newUnit.refrigID, newUnit.unitID), -1);
                this.mInternal.CreateBacNetObject("OU_" + newUnit.refrigID.ToString("00") + "_" + newUnit.unitID.ToString("00") + "_ErrorCode_Status", BacnetType.MI, true, -1, 255, -1, -1, configID + 7, configID + 7, false, true, this.GetFixedBacInstance(SIG_BAC_FJ_IU_C_COOLTEMP_HILIM, newUnit.refrigID, newUnit.unitID), 239);
                this.mInternal.objectsCount += 8;
                // Fj List
                this.mExternal.CreateFJObject(configID, configID, unitIndex, false, true, false, 0, -1, false, -1);
                // Advanced after each call, so each FJ object follows its BACnet partner's
                // ConfigID from configID to configID + 7.
                configID += 1;
                this.mExternal.CreateFJObject(configID, configID, unitIndex, false, true, true, 1, -1, false, -1);
                configID += 1;
                this.mExternal.CreateFJObject(configID, configID, unitIndex, false, true, false, 2, -1, false, -1);
                configID += 1;
                this.mExternal.CreateFJObject(configID, configID, unitIndex, false, true, true, 3, -1, false, -1);
                configID += 1;
                this.mExternal.CreateFJObject(configID, configID, unitIndex, false, true, false, 4, -1, false, -1);
                configID += 1;
                this.mExternal.CreateFJObject(configID, configID, unitIndex, false, true, true, 5, -1, false, -1);
                configID += 1;
                this.mExternal.CreateFJObject(configID, configID, unitIndex, false, true, true, 6, -1, false, -1);
                configID += 1;
                this.mExternal.CreateFJObject(configID, configID, unitIndex, false, true, true, 7, -1, false, -1);

                this.mExternal.objectsCount += 8;
            }
        }

        private void CreateBACFJObject(int unitIdx, int idxSignal, int idxConfigOffset, BacnetType type, Boolean active, Int32 units, int stateIndex, Boolean isVirtual, Boolean isGeneral, int conversionID = -1, Boolean conversionInverted = false)
        {
            // Only the BACnet object is built here. Name, instance and allowed values come from
            // the three lookups keyed by unit and signal index, and the ConfigID is passed twice.
            // The FJ partner is created separately.
            this.mInternal.CreateBacNetObject(GetBACNameFromIndex(unitIdx, idxSignal), type, active, units, stateIndex, -1, -1, idxConfigOffset, idxConfigOffset, isVirtual, true, GetBACInstanceFromFJUnit(unitIdx, idxSignal), -1, isGeneral, GetAllowedValues(unitIdx, idxSignal), conversionID, conversionInverted);
        }
        /// <summary>
        /// Gives an instance only for the broadcast signals (unitIdx -1), indices 0 to 8. Every
        /// other input returns -1.
        /// </summary>
        private int GetBACInstanceFromFJUnit(int unitIdx, int idxSignal)
        {
            if (unitIdx == -1)
            {
                // Several broadcast signals share an instance number; for example indices 0, 1, 3,
                // 5 and 7 all return 0. In CreateGeneralSignalsWithParams each of these has a
                // different object type, so no two share both type and instance.
                switch (idxSignal)
                {
                    case 0: return 0;
                    case 1: return 0;
                    case 2: return 1;
                    case 3: return 0;
                    case 4: return 1;
                    case 5: return 0;
                    case 6: return 1;
                    case 7: return 0;
                    case 8: return 2;
                    default: return -1;
                }
            }
            return -1;

        }
        private string GetAllowedValues(int unitIdx, int idxSignal)
        {
            // Returns an empty string for every unit and signal index.
            return "";
        }
        /// <summary>
        /// Names exist only for the 9 broadcast signals. Any other input gives an empty name.
        /// </summary>
        private string GetBACNameFromIndex(int unitIdx, int idxSignal)
        {
            if (unitIdx == -1)
            {
                switch (idxSignal)
                {
                    case 0: return "Gateway_ES_Setting";
                    case 1: return "Gateway_ES_Status";
                    case 2: return "Gateway_Error_Status";
                    case 3: return "Gateway_ErrorCode_Status";
                    case 4: return "Batch_Operation_Setting";
                    case 5: return "Batch_OperationMode_Setting";
                    case 6: return "Batch_Fanspeed_Setting";
                    case 7: return "Batch_SetTemp_Setting";
                    case 8: return "Batch_RC_Prohibition_Setting";
                    default: return "";
                }
            }
            return "";
        }
        /// <summary>
        /// Creates the 9 broadcast signals, all virtual and general. With configID -1 they are
        /// appended, otherwise they start at configID.
        /// </summary>
        private void CreateGeneralSignalsWithParams(int configID = -1)
        {
            // cfgObj numbers the BACnet block and is then reset to the same start for the FJ
            // block, so broadcast object k gets the same ConfigID on both sides.
            int cfgObj;
            if (configID == -1)
            {
                cfgObj = this.mInternal._bacObjects.Count;
            }
            else
            {
                cfgObj = configID;
            }
            // Each call passes unit -1, the signal index, the ConfigID, the type, active true,
            // units, state index, and true for both isVirtual and isGeneral.
            CreateBACFJObject(-1, 0, cfgObj++, BacnetType.BO, true, -1, 0, true, true, -1, false);
            CreateBACFJObject(-1, 1, cfgObj++, BacnetType.BI, true, -1, 0, true, true, -1, false);
            CreateBACFJObject(-1, 2, cfgObj++, BacnetType.BI, true, -1, 2, true, true, -1, false);
            CreateBACFJObject(-1, 3, cfgObj++, BacnetType.MI, true, -1, -1, true, true, -1, false);
            CreateBACFJObject(-1, 4, cfgObj++, BacnetType.BO, true, -1, 1, true, true, -1, false);
            CreateBACFJObject(-1, 5, cfgObj++, BacnetType.MO, true, -1, 1, true, true, -1, false);
            CreateBACFJObject(-1, 6, cfgObj++, BacnetType.MO, true, -1, 0, true, true, -1, false);
            // The broadcast set-temperature object is created with units code 62 whatever
            // temperatureCelsius holds. ModifyUnitsInSignals can switch it later.
            CreateBACFJObject(-1, 7, cfgObj++, BacnetType.AO, true, 62, -1, true, true, -1, false);
            CreateBACFJObject(-1, 8, cfgObj++, BacnetType.MO, true, -1, 2, true, true, -1, false);

            if (configID == -1)
            {
                cfgObj = this.mExternal._fjObjects.Count;
            }
            else
            {
                cfgObj = configID;
            }
            // Broadcast FJ objects have airUnitID -1. CalculteIdToInsert and InitializeUnits rely
            // on this to treat them as lying before every unit.
            this.mExternal.CreateFJObject(cfgObj, cfgObj++, -1, true, true, false, 0, 0, false, -1);
            this.mExternal.CreateFJObject(cfgObj, cfgObj++, -1, true, true, true, 1, 1, false, -1);
            this.mExternal.CreateFJObject(cfgObj, cfgObj++, -1, true, true, true, 2, 2, false, -1);
            this.mExternal.CreateFJObject(cfgObj, cfgObj++, -1, true, true, true, 3, 3, false, -1);
            this.mExternal.CreateFJObject(cfgObj, cfgObj++, -1, true, true, false, 4, 4, false, -1);
            this.mExternal.CreateFJObject(cfgObj, cfgObj++, -1, true, true, false, 5, 5, false, -1);
            this.mExternal.CreateFJObject(cfgObj, cfgObj++, -1, true, true, false, 6, 6, false, -1);
            this.mExternal.CreateFJObject(cfgObj, cfgObj++, -1, true, true, false, 7, 7, false, -1);
            this.mExternal.CreateFJObject(cfgObj, cfgObj++, -1, true, true, false, 8, 8, false, -1);
        }
        private int GetFixedBacInstance(int index, int refrigID, int unitID)
        {
            // Builds the instance by concatenating decimal text, not by arithmetic. For example
            // index 11, refrigID 3 and unitID 7 give "11"+"03"+"07" = 110307, and index 0 gives
            // "0"+"03"+"07" = 307, because the leading zero disappears on parsing. A refrigID or
            // unitID above 99 prints three digits and shifts every field, and a long result throws
            // from Convert.ToInt32 once it exceeds Int32.MaxValue.
            return Convert.ToInt32(index.ToString() + refrigID.ToString("00") + unitID.ToString("00"));
        }
        public override List<int> GetListVisibleCols()
        {
            // Both sides append to one list. The FJ side is given the BACnet column count as its
            // start, so its column indices land after the BACnet ones.
            List<int> visibleColumns = new List<int>();
            int minColIndex = 0;
            this.mInternal.GetVisibleColumns(visibleColumns, minColIndex);
            minColIndex += this.mInternal.columnsCount;
            this.mExternal.GetVisibleColumns(visibleColumns, minColIndex);
            return visibleColumns;
        }
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> _colHeaders = new List<DataGridViewColumn>();
            // ConversionsEnabled returns false in this class, so the list is returned empty.
            if (this.ConversionsEnabled())
            {
                _colHeaders.AddRange(JalvirixConversion.GetColumnHeaders());
            }
            return _colHeaders;
        }
        public override void LoadInternalConfigOptions(Control _form)
        {
            this.mInternal.LoadFormOptions((Form)_form);
        }
        public override void LoadExternalConfigOptions(Control _form)
        {
            // _mComm is whatever InitializeExternalComms stored last, and null before that call.
            frmExternalFj tmpForm = (frmExternalFj)_form;
            this.mExternal.LoadFormOptions(tmpForm, this._mComm);
        }
        /// <summary>
        /// Set by InitializeExternalComms and passed to the FJ helper when it loads its form
        /// options.
        /// </summary>
        private SelroTor.V6CommObject _mComm;
        public override void InitializeExternalComms(SelroTor.V6CommObject commObject, Control _form)
        {
            frmExternalFj tmpForm = (frmExternalFj)_form;
            // Stored first so that LoadExternalConfigOptions can pass the same object later. The
            // form also receives the current unit limits, which UpdateProjectLicense raises to 128
            // for a 128 licence.
            _mComm = commObject;
            tmpForm.InitializeComms(_mComm);
            tmpForm.InitializeLicense(this.mExternal.maxIndoorUnits, this.mExternal.maxOutdoorUnits);
        }
        public override Boolean CheckWriteEnabledInternal(int index)
        {
            return this.mInternal.GetWriteEnabled(index);
        }
        public override Boolean CheckWriteEnabledExternal(int index)
        {
            return this.mExternal.GetWriteEnabled(index);
        }
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            // The auto-name checkbox and both enumeration buttons are hidden, but their events are
            // still wired, and the checkbox mirrors autoBacName.
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.b_enum.Visible = false;
            control.AutoBacNameEnabledChanged += UpdateAutoBacName;
            control.AutoEnumBacInstance += AutoEnumBacInstance;
            control.cb_autoBacName.Checked = this.mInternal.autoBacName;
            return control;
        }
        public override Boolean RowModificationPostActions(out string changeMessage, Signals_Tab_Utils control = null)
        {
            changeMessage = "";
            // Trend logs are checked first. If they change, schedules are not checked in this call
            // and only the trend-log message is returned.
            if (this.mInternal._trendLogs.Count > 0)
            {
                if (this.mInternal.UpdateTrendLogsConfig(this.mInternal._trendLogs, this.mInternal._bacObjects))
                {
                    changeMessage = Protocols.BAC.Internal.Resources.message_trendLogsModified;
                    return true;
                }
            }
            if (this.mInternal._schedules.Count > 0)
            {
                if (this.mInternal.UpdateSchedulesConfig(this.mInternal._schedules, this.mInternal._bacObjects))
                {
                    changeMessage = Protocols.BAC.Internal.Resources.message_schedulesModified;
                    return true;
                }
            }
            return false;
        }
        public void UpdateAutoBacName(object sender, EventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            // autoBacName changes how CheckObjects treats duplicate names: while it is on, a
            // shared name is an error only when the Prefix matches too.
            this.mInternal.autoBacName = checkBox.Checked;
            this.UpdateNeedSave.Invoke(sender, e);
        }
        public void AutoEnumBacInstance(object sender, EventArgs e)
        {
            // The sender carries the start index and increment, and mInternal does the
            // renumbering.
            AutoEnumStruct autoEnumStruct = (AutoEnumStruct)sender;
            this.mInternal.AutoEnumBACInstance(autoEnumStruct.StartIndex, autoEnumStruct.Increment);
            this.UpdateNeedSave.Invoke(sender, e);
        }
        public override Boolean ColumnAllowMultiChange(int columnIndex)
        {
            bool retVal = true;
            // Column indices below the BACnet count belong to the BACnet half, the next ones to
            // the FJ half. Columns beyond both allow multi-change.
            if (columnIndex < this.mInternal.columnsCount)
            {
                retVal = this.mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < this.mInternal.columnsCount + this.mExternal.columnsCount)
            {
                // For example, with 12 BACnet columns, full column 14 is checked as FJ column 2.
                retVal = this.mExternal.CheckColumnMultiselect(columnIndex - this.mInternal.columnsCount);
            }
            return retVal;
        }
        public override Boolean IsEnabledObject(int objectID)
        {
            // objectID is used as a position in _fjObjects, so it must be a valid index there.
            if (this.mExternal.IsEnabledDevice(this.mExternal._fjObjects[objectID]))
            {
                return true;
            }
            return false;
        }
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // Only the BACnet side takes part in this value check.
            if (!this.mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }
            return true;
        }
        public override bool IsFixedRows()
        {
            // Fixed answers for this project type: fixed rows, no import, and no conversions.
            return true;
        }
        public override bool ImportAvailable()
        {
            return false;
        }
        public override Boolean ConversionsEnabled()
        {
            return false;
        }
        public override InternalProtocol GetInternalProtocol()
        {
            return this.mInternal;
        }
        public override bool ChangedIPDetected(string ip)
        {
            // The new address is given to mInternal for its BBMD setting, and the call reports
            // true in every case.
            this.mInternal.UpdateBBMDIP(ip);
            return true;
        }
        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                // appVersion is parsed with System.Version. A null or malformed string throws, and
                // the catch then reports the device as compatible.
                System.Version tempVer = new System.Version(connectedDevice.appVersion);
                if (tempVer <= new System.Version("1.1.1.0"))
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
        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return this.mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }
        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return this.mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            RowValidation retVal;
            // BACnet columns are validated at their own index. The helper's RowValidation output
            // is not used; only its boolean is returned.
            if (colIndex < this.mInternal.columnsCount)
                return this.mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out retVal);
            // The FJ column index is shifted down by the BACnet column count. Columns past both
            // halves pass validation.
            if (colIndex >= this.mInternal.columnsCount && colIndex < (this.mInternal.columnsCount + this.mExternal.columnsCount))
                return this.mExternal.CheckAllowedValue(colIndex - this.mInternal.columnsCount, formattedValue, out errorMessage, out retVal);
            return true;
        }
        internal override void AddSpecificExcelWorksheets(XLWorkbook _workBookClosed)
        {
            // Only the BACnet side adds a worksheet.
            this.mInternal.GetExcelSheet(_workBookClosed);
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
            // Conversions and state texts are reset to this project type's fixed tables before the
            // signals are regenerated and the user settings copied back.
            this.InitializeConversions();
            this.InitializeStateTexts();
            // The user's objects are snapshotted before InitializeUnitsConfig clears both lists,
            // so their settings can be copied onto the regenerated signals.
            List<BACNetSrvObject> userBACObjects = this.mInternal._bacObjects.ToList();
            List<FJObject> userFJObjects = this.mExternal._fjObjects.ToList();
            // Create new objects
            this.InitializeUnitsConfig();
            //Restore info from user
            RestoreUserConfig(userBACObjects, userFJObjects);

        }
        private void InitializeStateTexts()
        {
            // Both tables are cleared first, so each call leaves exactly these entries. The first
            // argument of each create call is the index that signals refer to through their state
            // index.
            mInternal._multiStateValues.Clear();
            mInternal._binaryStateValues.Clear();
            //Multistate Values
            this.mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(0, 7, new string[] { "Low", "High", "Med", "Auto", "Quiet", "Med-Low", "Med-High" }));
            this.mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(1, 5, new string[] { "Cool", "Heat", "Fan", "Dry", "Auto" }));
            // 65 state texts: one entry per combination of six flags (64 entries) plus a final
            // "ALL" entry.
            this.mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(2, 65, new string[] { "-/-/-/-/-/-/-", "-/-/-/-/-/-/FL", "-/-/-/-/-/ON/-", "-/-/-/-/-/ON/FL", "-/-/-/-/OP/-/-", "-/-/-/-/OP/-/FL", "-/-/-/-/OP/ON/-", "-/-/-/-/OP/ON/FL", "-/-/-/MD/-/-/-", "-/-/-/MD/-/-/FL", "-/-/-/MD/-/ON/-", "-/-/-/MD/-/ON/FL", "-/-/-/MD/OP/-/-", "-/-/-/MD/OP/-/FL", "-/-/-/MD/OP/ON/-", "-/-/-/MD/OP/ON/FL", "-/-/TP/-/-/-/-", "-/-/TP/-/-/-/FL", "-/-/TP/-/-/ON/-", "-/-/TP/-/-/ON/FL", "-/-/TP/-/OP/-/-", "-/-/TP/-/OP/-/FL", "-/-/TP/-/OP/ON/-", "-/-/TP/-/OP/ON/FL", "-/-/TP/MD/-/-/-", "-/-/TP/MD/-/-/FL", "-/-/TP/MD/-/ON/-", "-/-/TP/MD/-/ON/FL", "-/-/TP/MD/OP/-/-", "-/-/TP/MD/OP/-/FL", "-/-/TP/MD/OP/ON/-", "-/-/TP/MD/OP/ON/FL", "-/TR/-/-/-/-/-", "-/TR/-/-/-/-/FL", "-/TR/-/-/-/ON/-", "-/TR/-/-/-/ON/FL", "-/TR/-/-/OP/-/-", "-/TR/-/-/OP/-/FL", "-/TR/-/-/OP/ON/-", "-/TR/-/-/OP/ON/FL", "-/TR/-/MD/-/-/-", "-/TR/-/MD/-/-/FL", "-/TR/-/MD/-/ON/-", "-/TR/-/MD/-/ON/FL", "-/TR/-/MD/OP/-/-", "-/TR/-/MD/OP/-/FL", "-/TR/-/MD/OP/ON/-", "-/TR/-/MD/OP/ON/FL", "-/TR/TP/-/-/-/-", "-/TR/TP/-/-/-/FL", "-/TR/TP/-/-/ON/-", "-/TR/TP/-/-/ON/FL", "-/TR/TP/-/OP/-/-", "-/TR/TP/-/OP/-/FL", "-/TR/TP/-/OP/ON/-", "-/TR/TP/-/OP/ON/FL", "-/TR/TP/MD/-/-/-", "-/TR/TP/MD/-/-/FL", "-/TR/TP/MD/-/ON/-", "-/TR/TP/MD/-/ON/FL", "-/TR/TP/MD/OP/-/-", "-/TR/TP/MD/OP/-/FL", "-/TR/TP/MD/OP/ON/-", "-/TR/TP/MD/OP/ON/FL", "ALL/-/-/-/-/-/-" }));
            this.mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(3, 5, new string[] { "1", "2", "3", "4", "Swing" }));
            this.mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(4, 6, new string[] { "1", "2", "3", "4", "5", "Swing" }));
            this.mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(5, 8, new string[] { "Not Set", "100%", "90%", "80%", "70%", "60%", "50%", "40%" }));
            this.mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(6, 16, new string[] { "Not Set", "-/-/E", "-/A/-", "-/A/E", "1/-/-", "1/-/E", "1/A/-", "1/A/E", "2/-/-", "2/-/E", "2/A/-", "2/A/E", "3/-/-", "3/-/E", "3/A/-", "3/A/E" }));
            this.mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(7, 7, new string[] { "Stop", "Level1-Quiet", "Level1-Ability", "Level2-Quiet", "Level2-Ability", "Level3-Quiet", "Level3-Ability" }));

            //Binary Values
            this.mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(0, "Energy Saving", "Not Used"));
            this.mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(1, "On", "Off"));
            this.mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(2, "Abnormal", "Normal"));
            this.mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(3, "Exists", "Not Exists"));
            this.mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(4, "Valid", "Invalid"));
            this.mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(5, "Signed", "Unsigned"));
            this.mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(6, "Not Reset", "Reset"));
            this.mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(7, "Set", "Reset"));
            this.mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(8, "Stop", "Normal"));
            this.mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(8, "Stop", "Normal"));
        }
        private void InitializeUnitsConfig()
        {
            // Both lists are rebuilt from scratch: broadcast signals first at ConfigID 0, then one
            // block per enabled unit in unit order.
            this.mInternal._bacObjects.Clear();
            this.mExternal._fjObjects.Clear();
            // CreateBroadcastSignals adds signals only when none with airUnitID -1 exist, which is
            // always the case right after the clear above.
            this.CreateBroadcastSignals(0);
            this.mInternal.objectsCount = this.mInternal._bacObjects.Count;
            this.mExternal.objectsCount = this.mExternal._fjObjects.Count;
            // Enabled units are added in list order, and disabled units get no signals.
            for (int i = 0; i < this.mExternal._airUnits.Count; i++)
            {
                if (this.mExternal._airUnits[i].enabled == true)
                {
                    this.CreateUnitSignals(this.mExternal._airUnits[i]);
                }
            }
            this.mInternal.objectsCount = this.mInternal._bacObjects.Count;
            this.mExternal.objectsCount = this.mExternal._fjObjects.Count;
            this.UpdateSignalsGridView.Invoke("", new System.EventArgs());
            //We force user to save. This way, the minimum configuration will be saved.
            this.UpdateNeedSave.Invoke("", new System.EventArgs());
        }
        private void CreateBroadcastSignals(int configIDOffset = 0)
        {
            // Broadcast signals are created only if none exist yet, so a second call adds nothing.
            List<FJObject> fjObjectListBroadcast = this.mExternal._fjObjects.Where(x => x.airUnitID == -1).ToList();
            if (fjObjectListBroadcast.Count == 0)
            {
                int numberOfSignalsToAdd;
                numberOfSignalsToAdd = 0;
                // A block size of 0 shifts nothing, because the lists were just cleared.
                this.mInternal.IncrementIdxConfig(configIDOffset - 1, numberOfSignalsToAdd);
                this.mExternal.IncrementIdxConfig(configIDOffset - 1, numberOfSignalsToAdd);
                this.CreateGeneralSignalsWithParams(configIDOffset);
                this.mInternal._bacObjects = this.mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
                this.mExternal._fjObjects = this.mExternal._fjObjects.OrderBy(o => o.configID).ToList();
            }
        }
        /// <summary>
        /// Matches each old signal to a regenerated one by unit, spec index and signal index. This
        /// assumes the two user lists are index-aligned. Old signals with no match are dropped.
        /// Only user-editable settings are copied, so names, types and IDs come from the new
        /// layout.
        /// </summary>
        private void RestoreUserConfig(List<BACNetSrvObject> _userBACObjects, List<FJObject> _userFJObjects)
        {
            for (int i = 0; i < _userBACObjects.Count; i++)
            {
                // For example, an old FJ signal of unit 1 with spec and signal index 12 is matched
                // to the regenerated signal of unit 1 with the same two indices, wherever it now
                // sits in the list.
                int configIndex = this.mExternal._fjObjects.FindIndex(delegate (FJObject x)
                {
                    return x.airUnitID == _userFJObjects[i].airUnitID &&
                    x.signalSpecIndex == _userFJObjects[i].signalSpecIndex &&
                    x.signalIndex == _userFJObjects[i].signalIndex;
                });
                if (configIndex != -1)
                {
                    // The index found in the FJ list is used on the BACnet list, which relies on
                    // both regenerated lists being index-aligned.
                    BACNetSrvObject newObject = this.mInternal._bacObjects[configIndex];
                    // Name is among the copied settings, so a name the user edited survives
                    // regeneration, while the object type and IDs come from the regenerated
                    // object.
                    newObject.Active = _userBACObjects[i].Active;
                    newObject.Name = _userBACObjects[i].Name;
                    newObject.NotificationIndex = _userBACObjects[i].NotificationIndex;
                    newObject.RelinquishDefault = _userBACObjects[i].RelinquishDefault;

                    newObject.Cov = _userBACObjects[i].Cov;
                    newObject.IsEvent = _userBACObjects[i].IsEvent;
                    newObject.NotificationTimeDelay = _userBACObjects[i].NotificationTimeDelay;
                    newObject.EventEnabled = _userBACObjects[i].EventEnabled;
                    newObject.HighLimit = _userBACObjects[i].HighLimit;
                    newObject.LowLimit = _userBACObjects[i].LowLimit;
                    newObject.DeadBand = _userBACObjects[i].DeadBand;
                    newObject.HighLimitEnabled = _userBACObjects[i].HighLimitEnabled;
                    newObject.LowLimitEnabled = _userBACObjects[i].LowLimitEnabled;
                    newObject.AlarmValueActive = _userBACObjects[i].AlarmValueActive;
                    newObject.AlarmValuesId = _userBACObjects[i].AlarmValuesId;
                    newObject.FaultValuesId = _userBACObjects[i].FaultValuesId;
                    // The alarm and fault lists are copied with ToList, so the new object does not
                    // share the old list instances.
                    newObject.AlarmValues = _userBACObjects[i].AlarmValues.ToList();
                    newObject.FaultValues = _userBACObjects[i].FaultValues.ToList();

                    newObject.FeedbackValue = _userBACObjects[i].FeedbackValue;

                    this.mInternal._bacObjects[configIndex] = newObject;
                }
            }
        }
        private void InitializeConversions()
        {
            // Called first in RecreateSignals, so the regenerated signals start with empty
            // operation, filter and remapping tables.
            this.mOperations.Clear();
            this.mFilters.Clear();
            this.mRemappings.Clear();
        }
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            if (HideDisabledRows)
            {
                // With hiding on, rows whose FJ device is not enabled are hidden rather than
                // removed, so row indices still match list indices.
                row.Visible = this.mExternal.IsEnabledDevice(this.mExternal._fjObjects[objCfgId]);
            }
            else
            {
                row.Visible = true;
            }
        }
    }
}
