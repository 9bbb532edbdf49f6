/*
 * Defines the abstract base for a project that pairs one internal protocol with one external
 * protocol and exposes them to a Windows Forms signals grid. The constructor picks the two
 * concrete protocol objects from enum values and forwards the internal protocol's grid-refresh
 * event through this class's UpdateSignalsGridView event. Grid rows hold the internal columns
 * first and the external columns after them. The column counts that split a row are recorded only
 * when GetInternalColumnHeaders and GetExternalColumnHeaders run, so those calls must come before
 * CheckThisRow or SortByNumber-style index math. Derived projects implement the abstract members
 * and override the virtual defaults, most of which do nothing or return a neutral value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix
{
    public abstract class JalvirixProject
    {
        /// <summary>
        /// Number of internal columns at the start of each grid row; stays 0 until
        /// GetInternalColumnHeaders runs, and CheckThisRow uses it to split a row.
        /// </summary>
        public int columnsInternal;

        /// <summary>
        /// Number of external columns following the internal ones; set only by
        /// GetExternalColumnHeaders.
        /// </summary>
        public int columnsExternal;

        public string description;

        public string version;

        public string compVersion;

        public string timeStamp;

        public bool endianess;

        public int licenseMode;

        public string configName;

        public string configIP;

        public string configNetMask;

        public string configGateway;

        public bool configDHCP;

        public string configPwd;

        public EXTRA_PROTOCOL extraProtocol;

        /// <summary>
        /// Set by the constructor from the enum arguments; null when the enum value has no case in
        /// its switch.
        /// </summary>
        public USBConfig usbConfig;

        public InternalProtocol mInternal;

        public ExternalProtocol mExternal;

        public INTERNAL_PROTOCOLS _internalProtocol;

        public EXTERNAL_PROTOCOLS _externalProtocol;

        /// <summary>
        /// The constructor creates mFilters, mOperations, mRemappings, oemCodes and mLinkTable, but
        /// not activeConversions or activeMappings, which stay null until assigned elsewhere.
        /// </summary>
        public List<Conversion> mFilters;

        public List<Conversion> mOperations;

        public List<RemapLUT> mRemappings;

        public INTERNAL_PROTOCOLS _internalType;

        /// <summary>
        /// Starts as NOT_DEFINED, unlike _internalType, which keeps the enum's default value.
        /// </summary>
        public EXTERNAL_PROTOCOLS _externalType = EXTERNAL_PROTOCOLS.NOT_DEFINED;

        public LinkTable mLinkTable;

        public List<Conversion> activeConversions;

        public List<RemapLUT> activeMappings;

        public List<int> oemCodes;

        public abstract CompID CompatibilityID { get; set; }

        /// <summary>
        /// Derived projects supply the protocol-specific grid columns, forms, XML parsing and
        /// writing, device message lines, licensing and row checks.
        /// </summary>
        public abstract List<DataGridViewColumn> GetSpecificColumnHeaders();
        public abstract List<int> GetListVisibleCols();
        public abstract Form LoadInternalForm();
        public abstract Form LoadExternalForm();
        public abstract void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex);
        public abstract void PreXBLActions();
        public abstract void PostXBLActions();
        public abstract void DeleteObject(int index);
        public abstract void ParseInternalProtocol(XmlNode node);
        public abstract void ParseExternalProtocol(XmlNode node);
        public abstract void LoadInternalConfigOptions(Control _formInternal);
        public abstract void LoadExternalConfigOptions(Control _formExternal);
        public abstract List<DataGridViewRow> PopulateSignalsGridView();
        public abstract XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc);
        public abstract XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc);
        /// <summary>
        /// Reads one change-of-value line and returns the object id, value and optional parameter
        /// through the ref arguments.
        /// </summary>
        public abstract void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam);
        /// <summary>
        /// When no priority is passed, the line is built with priority "16".
        /// </summary>
        public abstract string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objectId, string priority = "16");
        public abstract string[] CreateAskValueLines(int idxConfig, int xblRealIndex);
        public abstract int GetActiveSignals();
        public abstract int GetMaxSignals();
        public abstract void UpdateProjectLicense(string appLicense);
        public abstract void SetManualLicense(int selectedIndex, string deviceLicense);
        public abstract void UpdateConversionIndexes();
        /// <summary>
        /// Returns the check result text and reports the first failing position through firstError.
        /// </summary>
        public abstract string CheckProject(ref int firstError, bool isDHCP);
        public abstract void MoveRow(int index, bool v);
        public abstract string CreateAskValueLine(int rowIndex, int columnIndex, int objectIndex);
        /// <summary>
        /// Receives only the internal cells of a row, indexed from 0, and must clear isCorrect to
        /// reject the row.
        /// </summary>
        public abstract DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect);
        /// <summary>
        /// Receives only the external cells of a row, re-indexed from 0, plus the row's enabled
        /// flag taken from cell 1.
        /// </summary>
        public abstract DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow);
        public abstract bool ValidateCell(int colIndex, object formattedValue, out string errorMessage);

        public virtual event EventHandler UpdateSignalsGridView;
        public virtual event EventHandler UpdateThisSignalGridView;
        public virtual event EventHandler SetColumnReadOnly;
        public virtual event EventHandler UpdateNeedSave;
        public virtual event EventHandler AutoEnumColMainHandler;
        public virtual event EventHandler AutoEnumKNXColMainHandler;
        public virtual event EventHandler AutoEnumASCIIColMainHandler;
        public virtual event EventHandler StopUpdateSignalsGridView;

        /// <summary>
        /// Builds the protocol pair from the two enums. An unlisted value leaves mInternal or
        /// mExternal null. Any exception is logged and thrown again, so no project is built with
        /// the collections created after the failing step left null.
        /// </summary>
        public JalvirixProject(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external)
        {
            // The enum values are stored before the switches so they are set even when a switch
            // has no matching case.
            try
            {
                _internalProtocol = _internal;
                _externalProtocol = _external;
                switch (_internal)
                {
                    case INTERNAL_PROTOCOLS.BACNET:
                        mInternal = new InternalBacNet();
                        // Each internal protocol's refresh event is routed through
                        // UpdateSignalsGrid so grid listeners subscribe only to this project;
                        // external protocols get no such subscription.
                        mInternal.UpdateSignalsGridViewInternal += UpdateSignalsGrid;
                        break;
                    case INTERNAL_PROTOCOLS.KNX:
                        mInternal = new InternalKNX();
                        mInternal.UpdateSignalsGridViewInternal += UpdateSignalsGrid;

                        break;
                    case INTERNAL_PROTOCOLS.MBS:
                        mInternal = new InternalMBS(false);
                        mInternal.UpdateSignalsGridViewInternal += UpdateSignalsGrid;

                        break;
                    case INTERNAL_PROTOCOLS.KNX_HVAC:
                        mInternal = new InternalKNX_HVAC();
                        mInternal.UpdateSignalsGridViewInternal += UpdateSignalsGrid;

                        break;
                    case INTERNAL_PROTOCOLS.ASCII:
                        mInternal = new InternalASCII(false);
                        mInternal.UpdateSignalsGridViewInternal += UpdateSignalsGrid;
                        break;
                    case INTERNAL_PROTOCOLS.BACNETROUTER:
                        mInternal = new InternalBacNetRouter();
                        mInternal.UpdateSignalsGridViewInternal += UpdateSignalsGrid;
                        break;
                }

                switch (_external)
                {
                    case EXTERNAL_PROTOCOLS.KNX:
                        mExternal = new ExternalKNX();
                        break;
                    case EXTERNAL_PROTOCOLS.MBM:
                        // MBM, DALI and BACNET externals are built with NOT_DEFINED as their
                        // internal protocol argument.
                        mExternal = new ExternalMBM(INTERNAL_PROTOCOLS.NOT_DEFINED);
                        break;
                    case EXTERNAL_PROTOCOLS.FUJITSU:
                        mExternal = new ExternalFJ();
                        break;
                    case EXTERNAL_PROTOCOLS.MBUS:
                          // ExternalMBUS receives this project while mFilters, mOperations,
                          // mRemappings, oemCodes and mLinkTable are still null, because they are
                          // created after this switch.
                          mExternal = new ExternalMBUS(this);

                        break;
                    case EXTERNAL_PROTOCOLS.ME:
                        mExternal = new ExternalME();
                        break;
                    case EXTERNAL_PROTOCOLS.SM:
                        mExternal = new ExternalSM();
                        break;
                    case EXTERNAL_PROTOCOLS.DALI:
                        mExternal = new ExternalDALI(INTERNAL_PROTOCOLS.NOT_DEFINED);
                        break;
                    case EXTERNAL_PROTOCOLS.BACNET:
                        mExternal = new ExternalBacNet(INTERNAL_PROTOCOLS.NOT_DEFINED);
                        break;
                    case EXTERNAL_PROTOCOLS.HISENSE:
                        mExternal = new ExternalHS();
                        break;
                    case EXTERNAL_PROTOCOLS.HITACHI:
                        // HITACHI uses the same class as HISENSE, told apart by the true argument.
                        mExternal = new ExternalHS(true);
                        break;
                    case EXTERNAL_PROTOCOLS.PROFINET:
                        mExternal = new ExternalPRT();
                        break;
                    case EXTERNAL_PROTOCOLS.DUMMY:
                        mExternal = new ExternalDummy();
                        break;
                }

                mFilters = new List<Conversion>();
                mOperations = new List<Conversion>();
                mRemappings = new List<RemapLUT>();
                this.oemCodes = new List<int>();
                mLinkTable = new LinkTable();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteLog(Properties.Resources.message_errorLoadProject + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Optional hooks: by default they do nothing, return null or return an empty tab name, so
        /// a project without extras needs no override.
        /// </summary>
        public virtual void RowModificationPostActions()
        {
        }

        public virtual Form LoadExtraMBSForm()
        {
            return null;
        }

        public virtual List<DataGridViewColumn> GetExtraColumnHeaders()
        {
            return null;
        }

        public virtual void LoadExtraConfigOptions(Control _formExternal)
        {
        }

        public virtual string GetExtraTabName()
        {
            return "";
        }

        #region Checks
        /// <summary>
        /// Validates a row in two parts. The internal cells are cloned into a separate row and
        /// passed to CheckInternalRow, then the external cells are passed to CheckExternalRow, and
        /// each result is copied back before CheckThisRowSpecific runs. outputRow is the same
        /// object as oldDataRow, so the grid row is changed in place and returned. A null result
        /// means one of the checks cleared isCorrect.
        /// </summary>
        public virtual DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, ref bool isCorrect, int indexChanged)
        {
            DataGridViewRow outputRow = oldDataRow;

            DataGridViewRow tempDataRow = new DataGridViewRow();

            // Cell 1 holds the row's enabled flag, which CheckExternalRow receives.
            bool isEnabled = Convert.ToBoolean(oldDataRow.Cells[1].Value);

            for (int i = 0; i < columnsInternal; i++)
            {
                // Each source cell is made editable before cloning, and the clone is made editable
                // too, so the ReadOnly values copied back afterwards come only from the checker.
                oldDataRow.Cells[i].ReadOnly = false;
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(cell);
                cell.ReadOnly = false;
            }

            tempDataRow = CheckInternalRow(tempDataRow, indexChanged, ref isCorrect);

            // Returns before anything is copied back, so a rejected internal check leaves the
            // original values, with their cells now editable.
            if (!isCorrect)
                return null;

            for (int i = 0; i < columnsInternal; i++)
            {
                outputRow.Cells[i].Value = tempDataRow.Cells[i].Value;
                outputRow.Cells[i].ReadOnly = tempDataRow.Cells[i].ReadOnly;
            }

            tempDataRow = new DataGridViewRow();
            // The external cells sit after the internal ones. With 5 internal and 4 external
            // columns, cells 5 to 8 are copied into temp cells 0 to 3.
            for (int i = columnsInternal; i < columnsExternal + columnsInternal; i++)
            {
                oldDataRow.Cells[i].ReadOnly = false;
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(cell);
                cell.ReadOnly = false;
            }


            // The changed index is shifted into external numbering. With 5 internal columns, a
            // change in column 7 becomes 2, and a change in column 3 becomes -2.
            tempDataRow = CheckExternalRow(tempDataRow, indexChanged - columnsInternal, ref isCorrect, isEnabled);

            // If the external check fails, the internal values already written to the row stay in
            // place.
            if (!isCorrect)
                return null;


            for (int i = columnsInternal; i < columnsExternal + columnsInternal; i++)
            {
                // Maps back from the temp row's 0-based cells to the row's external positions.
                outputRow.Cells[i].Value = tempDataRow.Cells[i - columnsInternal].Value;
                outputRow.Cells[i].ReadOnly = tempDataRow.Cells[i - columnsInternal].ReadOnly;
            }

            outputRow = CheckThisRowSpecific(outputRow, indexChanged);

            return outputRow;
        }

        /// <summary>
        /// By default every imported row is accepted with an empty message.
        /// </summary>
        public virtual RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            errorMessage = "";
            return RowValidation.OK;
        }

        /// <summary>
        /// Last step of CheckThisRow. By default the row passes through unchanged, and rowIndex
        /// defaults to -1.
        /// </summary>
        public virtual DataGridViewRow CheckThisRowSpecific(DataGridViewRow newDataRow, int indexChanged, int rowIndex = -1)
        {
            return newDataRow;
        }

        #endregion

        public virtual void ParseExtraProtocol(XmlNode node)
        {
        }

        public virtual void ParseInternalProtocolFromV4(JalvirixINI iniFile, string signalsFile, string externalName)
        {
            //NOT IMPLEMENTED
        }

        public virtual void ParseExternalProtocolFromV4(JalvirixINI iniFile, string signalsFile, string externalName)
        {
            //NOT IMPLEMENTED
        }


        public virtual List<DataGridViewRow> PopulateSummaryGridView()
        {
            return new List<DataGridViewRow>();
        }

        public virtual List<DataGridViewRow> PopulateEnabledSignalsGridView()
        {
            return new List<DataGridViewRow>();
        }

        public virtual XmlElement GetExtraXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return node;
        }

        /// <summary>
        /// Delegates to the current protocol object, so the XBL node follows whichever class the
        /// constructor picked.
        /// </summary>
        public virtual XBLNode CreateInternalXBLNode()
        {
            return mInternal.CreateInternalXBLNode();
        }

        public virtual XBLNode CreateExternalXBLNode()
        {
            return mExternal.CreateExternalXBLNode();
        }

        public virtual XBLNode CreateExtraXBLNode()
        {
            return null; //NOT SUPPORTED
        }

        public virtual void InitializeComms(SelroTor _formExternal, Control _frmExternal)
        {
            //NOT IMPLEMENTED
        }

        public virtual bool IsRemovableRow(int index)
        {
            return true;
        }

        public virtual bool IsVirtualRow(int index)
        {
            return false;
        }

        public virtual bool IsGeneralRow(int index)
        {
            return false;
        }

         public virtual Color GetRowForeColor(int objectIndex)
            {
                return Color.Black;
            } 


        /// <summary>
        /// General rows take priority over virtual rows when both tests return true.
        /// </summary>
        public virtual Color GetRowBackColor(int objectIndex)
        {
            if (IsGeneralRow(objectIndex)) return JalvirixColors.BACK_CELL_GENERAL;
            if (IsVirtualRow(objectIndex)) return JalvirixColors.BACK_CELL_VIRTUAL;
            return JalvirixColors.BACK_CELL_DEFAULT;
        }

        public virtual bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public virtual bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        public virtual Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils dgv)
        {
            return null;
        }

        /// <summary>
        /// By default it only tells the user, through a message box owned by the first open form,
        /// that this import is not available.
        /// </summary>
        public virtual void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_notAvailable, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Checks that the connected device's application name suits this project's
        /// CompatibilityID. Over USB, the first discovered device is used, and an empty or null
        /// list counts as a match. Over IP, the device whose ip equals connectDevice is used. Any
        /// exception during the lookup is logged and treated as a match. Other connection modes
        /// test an empty application name.
        /// </summary>
        public virtual bool CheckDeviceMatches(List<DiscoveredDevice> devices, ConnMode connMode, string connectDevice)
        {
            try
            {
                string appname = "";

                switch (connMode)
                {
                    case ConnMode.USB:
                        if (devices != null && devices.Count > 0)
                        {
                            appname = devices[0].appName;
                        }
                        else
                        {
                            return true;
                        }
                        break;
                    case ConnMode.IP:
                        appname = devices.Find(x => x.ip == connectDevice).appName;
                        break;
                }

                return JalvirixLicense.CheckDeviceAppname(this.CompatibilityID, appname);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return true;
            }
        }

        public virtual bool ColumnAllowMultiChange(int columnIndex)
        {
            return false;
        }

        public virtual bool IsFixedRows()
        {
            return false;
        }

        public virtual bool AllowCheckProject()
        {
            return true;
        }

        public virtual bool IsFixedFlags()
        {
            return false;
        }

        public virtual bool ImportAvailable()
        {
            return true;
        }

        public virtual bool IsEnabledObject(int value)
        {
            return true;
        }

        public virtual bool ConversionsEnabled()
        {
            return true;
        }


        public virtual bool ExtraProtocolEnabled()
        {
            return false;
        }


        public virtual bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            //Bool to check if we need to ask value from all similar object (except first)
            return true;
        }

        public virtual InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        public virtual bool ChangedIPDetected(string text)
        {
            return false;
        }

        public virtual string GetInternalDiagnosticTooltip(int objIndex)
        {
            return null;
        }

        public virtual string GetExternalDiagnosticTooltip(int objIndex)
        {
            return null;
        }

        public virtual bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            return true;
        }

        public virtual bool VisibleSummaryCol(int index)
        {
            return true;
        }

        public virtual bool NeedRecreateSignals(System.Version projVersion)
        {
            return false;
        }

        public virtual void RecreateSignals(System.Version projVersion)
        {
            return;
        }

        public virtual bool IncludeTableBorder(int objIndex, int lastIndex)
        {
            return false;
        }

        public virtual void PopulateProjectFromKNXDataGridView(DataGridView dgv_excel, int replaceMode, bool descGP, bool descGS, bool descGA, bool descObjName, string separator, bool isESF)
        {
            //NOT IMPLEMENTED
        }

        public virtual void ModifyMoveRow(DataGridViewRow dataGridViewRow, DataGridViewRow prevRow, bool v)
        {
            //NOT IMPLEMENTED
        }

        #region Methods for versions previous 5.3.9

        /// <summary>
        /// Kept for projects created with versions before 5.3.9, as the region name says; the
        /// default does nothing.
        /// </summary>
        public virtual void CreateRows(int count, int indexRow = 0)
        {
            //NOT IMPLEMENTED
        }
        
        #endregion

        /// <summary>
        /// Placeholders that return null, true or false until a derived project overrides them.
        /// </summary>
        public virtual string GetButtonValue(object value, int columnIndex)
        {
            return null;
        }

        public virtual DataGridViewRow CreateNewRow(int indexRow = 0)
        {
            return null;
        }

        public virtual bool UploadXMLValuesFromXBL(XmlDocument projectFile, List<XBLElement> xblInfo, XmlDocument xDoc)
        {

            return true;
        }

        public virtual bool UpdateProjectParametersFromXBL(List<XBLElement> xblInfo)
        {
            return false;
        }

        /// <summary>
        /// Forwarded to the external protocol object, so it needs mExternal to be non-null.
        /// </summary>
        public virtual string GetExternalPrefix()
        {
            return mExternal.GetPrefix();
        }

        /// <summary>
        /// By default diagnostics reuse the tab names of the two protocols.
        /// </summary>
        public virtual string GetDiagnosticInternalName()
        {
            return GetInternalTabName();
        }

        public virtual string GetDiagnosticExternalName()
        {
            return GetExternalTabName();
        }

        #region Common to all protocols

        /// <summary>
        /// Re-raises the internal protocol's refresh as this project's UpdateSignalsGridView,
        /// passing an empty string as the sender and the original event args.
        /// </summary>
        private void UpdateSignalsGrid(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e); //Throws an event
        }


        public virtual string GetInternalTabName()
        {
            return mInternal.GetTabName();

        }

        public virtual string GetExternalTabName()
        {
            return mExternal.GetTabName();
        }

        public Form GetInternalForm()
        {
            return mInternal.GetMyForm();
        }
        public Form GetExternalForm()
        {
            return mExternal.GetMyForm();
        }

        /// <summary>
        /// Besides returning the columns, this stores their count in columnsInternal, which
        /// CheckThisRow depends on.
        /// </summary>
        public List<DataGridViewColumn> GetInternalColumnHeaders()
        {
            List<DataGridViewColumn> _columns = mInternal.GetInternalCols();

            columnsInternal = _columns.Count;

            return _columns;
        }

        /// <summary>
        /// Likewise stores the external column count in columnsExternal.
        /// </summary>
        public List<DataGridViewColumn> GetExternalColumnHeaders()
        {

            List<DataGridViewColumn> _columns = mExternal.GetExternalCols();
            columnsExternal = _columns.Count;

            return _columns;
        }

        internal string GetInternalPrefix()
        {
            return mInternal.GetPrefix();
        }

        /// <summary>
        /// Any EXTRA_PROTOCOL value other than None counts as enabled.
        /// </summary>
        internal bool ExtraEnabled()
        {
            switch (extraProtocol)
            {
                case EXTRA_PROTOCOL.None:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// The index is a combined grid column. Internal indexes go to mInternal unchanged, and
        /// external ones are shifted. With 5 internal and 4 external columns, index 7 is asked of
        /// mExternal as 2. The column counts are read again from both protocol objects rather than
        /// taken from the stored fields.
        /// </summary>
        public bool SortByNumber(int index)
        {
            if (index < mInternal.GetInternalCols().Count)
            {
                if (mInternal.SortByNumber(index)) return true;
            }
            else if (index > mInternal.GetInternalCols().Count && index < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count)
            {
                if (mExternal.SortByNumber(index - mInternal.GetInternalCols().Count)) return true;
            }

            return false;
        }
        #endregion
    }
}
